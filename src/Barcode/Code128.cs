/*
 * Code 128 flavour of the barcode maker: the overrides hand the base class fixed lookup tables,
 * and MakeBarcode turns raw bytes into a one-dimensional barcode image. MakeBarcode Base64-encodes
 * the bytes into text, has ZXing's Code 128 writer build a bar matrix with code set B forced and
 * no margin, and renders that matrix through a BarcodeWriter.
 */
using System;
using System.Drawing;

namespace Lorvolin.RapidConfiguration.Barcode
{
    /// <summary>
    /// 1D barcode tool
    /// </summary>
    internal class Code128 : BarcodeMaker
    {
        /// <summary>
        /// Module size
        /// </summary>
        private static readonly Size[] ModuleSize = new[]
        {
            new Size(167, 26),
            new Size(211, 32),
            new Size(255, 40),
            new Size(299, 45),
            new Size(343, 52),
            new Size(387, 60),
            new Size(431, 65),
            new Size(475, 72)
        };

        /// <summary>
        /// Data capacity per bar code
        /// </summary>
        private static readonly int[] Capacity = new[]
        {
            9,
            12,
            15,
            18,
            21,
            24,
            27,
            30
        };

        /// <summary>
        /// image ratio on PPI300
        /// </summary>
        private static readonly float[] ImageRatio = new[]
        {
            2.9f,
            2.3f,
            1.9f,
            1.6f,
            1.4f,
            1.2f,
            1.1f,
            1.1f
        };

        /// <summary>
        /// Error correction level
        /// </summary>
        private static readonly int[] Level = new[] { 7, 5, 2 };

        /// <inheritdoc />
        protected override int[] CapacityList
        {
            // The capacity, module size and print ratio tables each hold eight entries, so one
            // index into them gives a matching capacity, size and ratio.
            get { return Capacity; }
        }

        /// <inheritdoc />
        protected override Size[] ModuleCountList
        {
            get { return ModuleSize; }
        }

        /// <inheritdoc />
        protected override float[] PrintScaleList
        {
            get { return ImageRatio; }
        }

        /// <inheritdoc />
        protected override int[] CapacityIndexList
        {
            // Level has three entries, as do the PixelPerModule and BarcodeCountPerPage lists
            // below.
            get { return Level; }
        }

        /// <inheritdoc />
        protected override int[] PixelPerModule
        {
            // A new array is built on each read, so changing the returned array has no lasting
            // effect.
            get { return new[] { 1, 1, 1 }; }
        }

        /// <inheritdoc />
        protected override int[] BarcodeCountPerPage
        {
            // Six barcodes per page for each of the three levels, against one for QR codes.
            get { return new[] { 6, 6, 6 }; }
        }

        /// <inheritdoc />
        protected override bool UseMicroHeader
        {
            // True here, while the QR code maker returns false.
            get { return true; }
        }

        /// <summary>
        /// Initialize objects
        /// </summary>
        internal Code128()
        {
        }

        /// <summary>
        /// Make bar code as image
        /// </summary>
        /// <param name="data">binary data</param>
        /// <param name="width">barcode width</param>
        /// <param name="height">barcode height</param>
        /// <returns>barcode</returns>
        protected override Image MakeBarcode(byte[] data, int width, int height)
        {
            // Code 128 carries text, so the bytes go in as Base64, which grows them by a third
            // rounded up to whole groups of four: 9 bytes become 12 characters.
            var data4Code128 = Convert.ToBase64String(data);
            ZXing.BarcodeWriter barcodeWriter = new ZXing.BarcodeWriter();
            barcodeWriter.Format = ZXing.BarcodeFormat.CODE_128;
            // Options only shape how the matrix from the separate writer below is rendered.
            barcodeWriter.Options = new ZXing.Common.EncodingOptions()
            {
                Height = width,
                Width = height,
            };

            ZXing.OneD.Code128Writer code128Writer = new ZXing.OneD.Code128Writer();
            System.Collections.Generic.Dictionary<ZXing.EncodeHintType, object> hints =
                                            new System.Collections.Generic.Dictionary<ZXing.EncodeHintType, object>();
            // Every Base64 character is printable ASCII, which code set B covers, so forcing it
            // keeps the writer from switching code sets.
            hints.Add(ZXing.EncodeHintType.CODE128_FORCE_CODESET_B, true);
            // Zero margin leaves no quiet zone around the bars.
            hints.Add(ZXing.EncodeHintType.MARGIN, 0);
            // The encoder gets the width and height as passed and returns a bit matrix of bars.
            var matrix = code128Writer.encode(data4Code128, ZXing.BarcodeFormat.CODE_128, width, height, hints);
            // Write renders the prepared matrix as an image instead of encoding text again.
            return barcodeWriter.Write(matrix);
        }
    }
}
