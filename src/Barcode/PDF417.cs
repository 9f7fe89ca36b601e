/*
 * Supplies the PDF417 size tables for BarcodeMaker and renders each header-plus-body buffer with
 * ZXing. The three capacity levels map to tiers 7, 4 and 1 of the eight-tier tables, so a level
 * caps each barcode at 950, 561 or 240 bytes. MakeBarcode picks the tier that fits its buffer and
 * sets the error correction and matrix dimensions from it before encoding.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using ZXing;
using ZXing.Common;
using ZXing.PDF417;
using ZXing.PDF417.Internal;
using static System.Math;
using System;
using Lorvolin.RapidConfiguration.Common;

namespace Lorvolin.RapidConfiguration.Barcode
{
    internal class PDF417 : BarcodeMaker
    {
        // Size of the barcode grouped by error level (16^2 to 34^2) in pixels (Type: System.Drawing.Size)
        private static readonly Size[] ModuleSize = {
            new Size(205, 60), new Size(261, 87), new Size(306, 102), new Size(324, 108),
            new Size(342, 114), new Size(396, 132), new Size(405, 135), new Size(414, 138)};

        // Matrix size grouped by error level (16^2 to 34^2) (Type: System.Drawing.Size)
        private static readonly Size[] MatrixSize = {
            new Size(8, 20), new Size(8, 29), new Size(10, 34), new Size(12, 36),
            new Size(14, 38), new Size(16, 44), new Size(18, 45), new Size(20, 46)};

        // Capacities(bytes) for binary-sized data by error level (16^2 to 34^2) 
        private static readonly int[] Capacity = {
            153, 240, 330, 441, 561, 690, 818, 950 };

        // Image ratio grouped by error level (16^2 to 34^2)
        private static readonly float[] ImageRatio = { 2.3f, 1.9f, 1.6f, 1.5f, 1.4f, 1.2f, 1.2f, 1.2f };

        // Error correction level grouped by error level (16^2 to 34^2)
        private static readonly PDF417ErrorCorrectionLevel[] ErrorLevel =
        {
            PDF417ErrorCorrectionLevel.L4,
            PDF417ErrorCorrectionLevel.L4,
            PDF417ErrorCorrectionLevel.L5,
            PDF417ErrorCorrectionLevel.L5,
            PDF417ErrorCorrectionLevel.L5,
            PDF417ErrorCorrectionLevel.L6,
            PDF417ErrorCorrectionLevel.L6,
            PDF417ErrorCorrectionLevel.L6
        };

        // Barcode error correction level (16^2 to 34^2)
        private static readonly int[] Level = { 7, 4, 1 };

        /// <summary>
        /// ISO-8859-1 maps each byte to one character, so the binary buffer survives the string
        /// conversion and message.Length equals the byte count.
        /// </summary>
        private const string Character = "ISO8859-1";
        /// <summary>
        /// The upper row limit passed to Dimensions.
        /// </summary>
        private const int MaxRowCount = 90; // Max row count

        protected override int[] CapacityList
        {
            get { return Capacity; }
        }

        protected override Size[] ModuleCountList
        {
            get { return ModuleSize; }
        }

        protected override float[] PrintScaleList
        {
            get { return ImageRatio; }
        }

        protected override int[] CapacityIndexList
        {
            get { return Level; }
        }

        /// <summary>
        /// Indexed by CapacityLevel: levels 0 and 1 use 2 pixels per module, and level 2 uses 3.
        /// </summary>
        protected override int[] PixelPerModule
        {
            get { return new[] { 2, 2, 3 }; }
        }

        /// <summary>
        /// Three barcodes per page at every level.
        /// </summary>
        protected override int[] BarcodeCountPerPage
        {
            get { return new[] { 3, 3, 3 }; }
        }

        /// <summary>
        /// PDF417 uses the full 12-byte header with the 8-byte id.
        /// </summary>
        protected override bool UseMicroHeader
        {
            get { return false; }
        }

        internal PDF417()
        {
        }

        protected override Image MakeBarcode(byte[] data, int width, int height)
        {
            var message = Encoding.GetEncoding(Character).GetString(data);
            var barcodeWriter = new BarcodeWriter();
            barcodeWriter.Format = BarcodeFormat.PDF_417;

            barcodeWriter.Options = new EncodingOptions()
            {
                Height = width,
                Width = height
            };

            //Encode data
            var encoder = new PDF417Writer();
            var options = new Dictionary<EncodeHintType, object>() { };
            // Byte compaction encodes each character as one byte, matching the ISO-8859-1 string.
            options.Add(EncodeHintType.PDF417_COMPACTION, Compaction.BYTE);
            // No quiet zone is added around the symbol.
            options.Add(EncodeHintType.MARGIN, 0);
            // The tier is chosen from the buffer length; for example, 300 bytes give tier 2, error
            // level L5 and a 10-column matrix.
            var level = GetCapacityIndex(message.Length);
            var ecLevel = ErrorLevel[level];
            options.Add(EncodeHintType.ERROR_CORRECTION, ecLevel);
            var sz = MatrixSize[level];
            // ZXing Dimensions takes minimum and maximum columns, then minimum and maximum rows.
            // The columns are fixed at the tier's width, and the rows range from the tier's height
            // up to 90.
            options.Add(EncodeHintType.PDF417_DIMENSIONS, new Dimensions(sz.Width, sz.Width, sz.Height, MaxRowCount));
            var matrix = encoder.encode(message, BarcodeFormat.PDF_417, width, height, options);
            // Renders the encoded matrix to an image.
            return barcodeWriter.Write(matrix);
        }
    }
}
