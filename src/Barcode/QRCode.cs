using System.Drawing;

namespace Lorvolin.RapidConfiguration.Barcode
{
    /// <summary>
    /// QR code barcode tool
    /// </summary>
    internal class QRCode : BarcodeMaker
    {
        /// <summary>
        /// Pixel per module
        /// </summary>
        private static readonly int[] PixelPerCell = new[] { 4, 5, 6 };

        /// <summary>
        /// Module size
        /// </summary>
        private static readonly Size[] CellSize = new[]
        {
            new Size(65, 65),
            new Size(85, 85),
            new Size(101, 101),
            new Size(117, 117),
            new Size(129, 129),
            new Size(141, 141),
            new Size(153, 153),
            new Size(165, 165),
            new Size(177, 177)
        };

        /// <summary>
        /// Data capacity per bar code
        /// </summary>
        private static readonly int[] Capacity = new[]
        {
            155,
            280,
            403,
            535,
            658,
            790,
            958,
            1093,
            1273
        };

        /// <summary>
        /// image ratio on PPI300
        /// </summary>
        private static readonly float[] ImageRatio = new[]
        {
            4.0f,
            4.0f,
            3.9f,
            3.8f,
            3.5f,
            3.2f,
            2.9f,
            2.7f,
            2.5f
        };

        /// <summary>
        /// Error correction level
        /// </summary>
        private static readonly int[] Level = new[] { 8, 4, 2 };

        /// <inheritdoc />
        protected override int[] CapacityList
        {
            get { return Capacity; }
        }

        /// <inheritdoc />
        protected override Size[] ModuleCountList
        {
            get { return CellSize; }
        }

        /// <inheritdoc />
        protected override float[] PrintScaleList
        {
            get { return ImageRatio; }
        }

        /// <inheritdoc />
        protected override int[] CapacityIndexList
        {
            get { return Level; }
        }

        /// <inheritdoc />
        protected override int[] PixelPerModule
        {
            get { return PixelPerCell; }
        }

        /// <inheritdoc />
        protected override int[] BarcodeCountPerPage
        {
            get { return new[] { 1, 1, 1 }; }
        }

        /// <inheritdoc />
        protected override bool UseMicroHeader
        {
            get { return false; }
        }

        /// <summary>
        /// Initialize objects
        /// </summary>
        internal QRCode()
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
            ZXing.BarcodeWriter barcodeWriter = new ZXing.BarcodeWriter();
            barcodeWriter.Format = ZXing.BarcodeFormat.QR_CODE;
            // Width and height are passed crossed over into the writer options. The matrix below
            // is encoded with them in the right order, so the options only affect rendering.
            barcodeWriter.Options = new ZXing.Common.EncodingOptions()
            {
                Height = width,
                Width = height,
            };

            ZXing.QrCode.QRCodeWriter qrCodeWriter = new ZXing.QrCode.QRCodeWriter();
            System.Collections.Generic.Dictionary<ZXing.EncodeHintType, object> hints =
                                            new System.Collections.Generic.Dictionary<ZXing.EncodeHintType, object>();
            // Highest error correction and no quiet zone; any margin needed for scanning has to
            // come from the layout.
            hints.Add(ZXing.EncodeHintType.ERROR_CORRECTION, ZXing.QrCode.Internal.ErrorCorrectionLevel.H);
            hints.Add(ZXing.EncodeHintType.MARGIN, 0);
            // The writer takes text only, so each raw byte is handed over as one ISO-8859-1 char, as
            // PDF417 does, and encoded back to the same byte in the matrix.
            var message = System.Text.Encoding.GetEncoding("ISO8859-1").GetString(data);
            var matrix = qrCodeWriter.encode(message, ZXing.BarcodeFormat.QR_CODE, width, height, hints);
            return barcodeWriter.Write(matrix);
        }
    }
}
