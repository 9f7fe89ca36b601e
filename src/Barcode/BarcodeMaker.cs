/*
 * Turns a settings or password string into one or more barcode images and lays them out on printed
 * pages. Initial runs the whole pipeline: the optional password goes first into its own barcodes,
 * then the contents are compressed if that helps, encrypted, and split into parts that fit the
 * chosen capacity. Each part gets a header holding type flags, part count, part number and a
 * shared id. Subclasses supply the per-level size tables and MakeBarcode, which renders one
 * buffer. The shared commonHeader and barcodeData fields describe only the latest stream, so
 * images of an earlier stream must be rendered before the next stream is prepared; the rest are
 * built lazily by PreparePage and DrawPage.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text;
using System.IO.Compression;
using System.IO;
using log4net;
using Lorvolin.RapidConfiguration.Common;

namespace Lorvolin.RapidConfiguration.Barcode
{
    /// <summary>
    /// Barcode creation
    /// </summary>
    internal abstract class BarcodeMaker
    {
        private static readonly ILog LOG = LogManager.GetLogger(typeof(BarcodeMaker).Name);

        private const byte BarcodeVersion = 5;
        /// <summary>
        /// The full header is the four common bytes followed by an 8-byte id (4 + 8 = 12). The
        /// micro header keeps only a 2-byte id (4 + 2 = 6), matching OffsetBody and
        /// OffsetBodyMicro.
        /// </summary>
        private const byte HeaderLength = 12;
        private const byte HeaderLengthMicro = 6;

        private const byte OffsetType = 1;
        private const byte OffsetCount = 2;
        private const byte OffsetNumber = 3;
        private const int OffsetId = 4;
        private const int OffsetBody = 12;
        private const int OffsetBodyMicro = 6;

        private const int IdLength = 8;
        private const int IdLengthMicro = 2;

        /// <summary>
        /// Flag bits ORed into the type byte at OffsetType: compressed body, password barcodes
        /// present, and micro header in use.
        /// </summary>
        private const byte HeaderMaskZip = 0x10;
        private const byte HeaderMaskQrPass = 0x20;
        private const byte HeaderMaskMicroId = 0x40;

        /// <summary>
        /// Part count and part number are each stored in one header byte, so a stream may split
        /// into at most 255 barcodes.
        /// </summary>
        private const byte MaxCount = 255;

        /// <summary>
        /// Template for header bytes 0-3 (version, type and flags, count, number). The type byte is
        /// rewritten for each stream, and count and number are filled per barcode in GenerateData.
        /// </summary>
        private readonly byte[] commonHeader = new byte[] { BarcodeVersion, 0, 0, 0 };
        /// <summary>
        /// Holds the id from GenerateHeaderId. Only its first IdLength or IdLengthMicro bytes go
        /// into headers, while the whole array is passed to EncryptDataById.
        /// </summary>
        private readonly byte[] cryptoData = new byte[16];
        /// <summary>
        /// Encrypted bytes of the stream currently being split; each barcode's body is the slice
        /// selected by its DataOffset and DataLen.
        /// </summary>
        private byte[] barcodeData = null;

        /// <summary>
        /// Password barcodes occupy the first PasswordBarcodeCount entries, and the data barcodes
        /// follow them in order.
        /// </summary>
        protected readonly List<BarcodeInfo> barcodeList = new List<BarcodeInfo>();
        private BarcodeType barcodeType = BarcodeType.Settings;

        /// <summary>
        /// CapacityList, ModuleCountList and PrintScaleList are parallel, indexed by capacity tier
        /// in ascending capacity. CapacityIndexList, PixelPerModule and BarcodeCountPerPage are
        /// indexed by CapacityLevel.
        /// </summary>
        protected abstract int[] CapacityList { get; }
        protected abstract Size[] ModuleCountList { get; }
        protected abstract float[] PrintScaleList { get; }
        protected abstract int[] CapacityIndexList { get; }
        protected abstract int[] PixelPerModule { get; }
        protected abstract int[] BarcodeCountPerPage { get; }
        protected abstract bool UseMicroHeader { get; }

        protected BarcodeMaker()
        {
        }

        protected int CapacityLevel { get; private set; }
        internal int PasswordBarcodeCount { get; private set; }
        internal int BarcodePageCount { get; private set; }

        internal bool HasPasswordBarcode
        {
            get
            {
                return PasswordBarcodeCount > 0;
            }
        }

        /// <summary>
        /// Cleanup and a fresh id come first, so every barcode of this run shares one id. The
        /// password stream is built first because the contents header reads HasPasswordBarcode,
        /// which the first split sets. The password is encrypted with a null password, while the
        /// contents are encrypted with the given password.
        /// </summary>
        internal void Initial(BarcodeType dataType, string contents, string password)
        {
            Cleanup();

            GenerateHeaderId();

            // The configured level must be a valid index into CapacityIndexList, PixelPerModule
            // and BarcodeCountPerPage; for PDF417 that means 0 to 2.
            CapacityLevel = (int)SettingManager.Me.BarcodeLevel;

            if (password != null && password.Length > 0)
            {
                LOG.Info("Create a barcode of password");
                barcodeType = BarcodeType.UserPassword;
                PrepareBarcodeData(password, null);
                ParseDataForBarcode();
            }

            LOG.Info("Create barcode of settings data");
            barcodeType = dataType;
            PrepareBarcodeData(contents, password);
            ParseDataForBarcode();
            // Runs last because it needs both the final list and PasswordBarcodeCount.
            CalBarcodePageCount();
        }

        /// <summary>
        /// Settings data is gzip-compressed when that shrinks it; any other type is sent as raw
        /// UTF-8. The type byte is rebuilt from scratch here, so its flags describe only this
        /// stream. While the password stream is prepared HasPasswordBarcode is still false, so only
        /// the data stream carries the password flag.
        /// </summary>
        private void PrepareBarcodeData(string contents, string password)
        {
            var zipResult = false;
            var barcodeSrcData = barcodeType == BarcodeType.Settings
                ? ZipData(contents, out zipResult)
                : Encoding.UTF8.GetBytes(contents);

            commonHeader[OffsetType] = (byte)barcodeType;
            commonHeader[OffsetType] |= (byte)(zipResult ? HeaderMaskZip : 0);
            commonHeader[OffsetType] |= (byte)(HasPasswordBarcode ? HeaderMaskQrPass : 0);
            commonHeader[OffsetType] |= (byte)(UseMicroHeader ? HeaderMaskMicroId : 0);

            using (var encrypted = new MemoryStream())
            {
                var crypto = new CryptoUtils(password, false);
                crypto.Encrypt(barcodeSrcData, encrypted);
                barcodeData = encrypted.ToArray();
                LOG.InfoFormat("The barcode data info : {0} -> {1} bytes", barcodeSrcData.Length, barcodeData.Length);
            }
        }

        /// <summary>
        /// Splits barcodeData into parts whose header-plus-body fits the largest tier allowed at
        /// this level. It appends one BarcodeInfo per part and renders the first images at once.
        /// </summary>
        private void ParseDataForBarcode()
        {
            var headerLen = UseMicroHeader
                ? HeaderLengthMicro
                : HeaderLength;
            var capacityMax = GetMaxCapacity();
            var barcodeLen = barcodeData.Length + headerLen;

            if (barcodeLen <= capacityMax)
            {
                LOG.Info("The data barcode count : 1");
                barcodeList.Add(new BarcodeInfo(barcodeType, "1/1"));
                var barcode = barcodeList[barcodeList.Count - 1];
                barcode.DataOffset = 0;
                barcode.DataLen = barcodeData.Length;
                barcode.FullDataLen = barcodeLen;
                barcode.ScaleMax = GetMaxPrintScale(barcodeLen);
                barcode.Size = GetModuleCount(barcodeLen);
                // The count is set before the image, because GenerateData writes it into the
                // password barcode's header.
                if (barcodeType == BarcodeType.UserPassword)
                {
                    PasswordBarcodeCount = 1;
                }
                barcode.Picture = GetBarcodeImage(barcodeList.Count - 1);
                return;
            }

            // Parts are sized evenly instead of filling all but the last. Example: 2000 bytes with
            // capacity 950 and a 12-byte header gives 938 per part. The count is 2 with remainder
            // 124, so count becomes 3, the adjustment is (938 - 124) / 3 = 271 and partLen is 667;
            // the parts are 667, 667 and 666 bytes.
            capacityMax -= headerLen;
            var count = barcodeData.Length / capacityMax;
            var partLen = capacityMax;
            var mod = barcodeData.Length % capacityMax;
            if (mod > 0)
            {
                count++;
                var partLenAdj = (capacityMax - mod) / count;
                partLen = capacityMax - partLenAdj;
            }

            LOG.InfoFormat("The data barcode count : {0}", count);
            if (count > MaxCount)
            {
                throw new TooManyBarcodesException("The barcodes is too many :" + count);
            }

            var idx = 0;
            var fullPartLen = partLen + headerLen;
            var maxScale = GetMaxPrintScale(fullPartLen);
            var moduleSize = GetModuleCount(fullPartLen);

            for (var i = 0; i < count; i++)
            {
                barcodeList.Add(new BarcodeInfo(barcodeType, (i + 1) + "/" + count));
                var barcode = barcodeList[barcodeList.Count - 1];
                barcode.DataOffset = idx;
                // The last part takes whatever remains, so its scale and grid are computed from
                // its own length rather than reused.
                if (i == count - 1)
                {
                    barcode.DataLen = barcodeData.Length - idx;
                    barcode.FullDataLen = barcode.DataLen + headerLen;
                    barcode.ScaleMax = GetMaxPrintScale(barcode.FullDataLen);
                    barcode.Size = GetModuleCount(barcode.FullDataLen);
                }
                else
                {
                    barcode.DataLen = partLen;
                    barcode.FullDataLen = fullPartLen;
                    barcode.ScaleMax = maxScale;
                    barcode.Size = moduleSize;
                }
                idx += barcode.DataLen;
            }
            // Every password barcode is rendered now, since the next stream overwrites the
            // commonHeader and barcodeData that GenerateData reads. For the data stream, only two
            // pages' worth after the password entries are rendered up front, and the rest on
            // demand.
            var passCnt = PasswordBarcodeCount;
            var perPage = BarcodeCountPerPage[CapacityLevel];
            if (barcodeType == BarcodeType.UserPassword)
            {
                PasswordBarcodeCount = count;
                perPage = count;
                passCnt = 0;
            }
            else
            {
                perPage *= 2;
            }
            var barcodeCnt = passCnt + perPage;

            // The list bound stops the loop early when there are fewer barcodes than the
            // pre-render window.
            for (var i = passCnt; i < barcodeCnt && i < barcodeList.Count; i++)
            {
                barcodeList[i].Picture = GetBarcodeImage(i);
            }
        }

        /// <summary>
        /// The micro flag selects the id form, and the result is copied into the start of the
        /// 16-byte cryptoData.
        /// </summary>
        private void GenerateHeaderId()
        {
            CryptoUtils.GenerateId(UseMicroHeader).CopyTo(cryptoData, 0);
        }

        /// <summary>
        /// Picks the grid of the smallest tier whose capacity fits length, searching only up to the
        /// level's top tier and falling back to that tier. Example with the PDF417 tables at level
        /// 0: a 300-byte buffer stops at tier 2 (330 bytes) and gets a 306 x 102 grid.
        /// </summary>
        private Size GetModuleCount(int length)
        {
            var max = CapacityIndexList[CapacityLevel];
            var module = ModuleCountList[max];
            for (var i = 0; i <= max; i++)
            {
                if (length <= CapacityList[i])
                {
                    module = ModuleCountList[i];
                    break;
                }
            }
            return module;
        }

        /// <summary>
        /// Returns the raw UTF-8 bytes when gzip output is not strictly smaller. zipResult reports
        /// whether the body is compressed, so the header flag matches it.
        /// </summary>
        private static byte[] ZipData(string contents, out bool zipResult)
        {
            var tmpBuff = Encoding.UTF8.GetBytes(contents);
            byte[] result;
            using (var outputStream = new MemoryStream())
            {
                ZipData(tmpBuff, outputStream);
                result = outputStream.ToArray();
            }

            if (result.Length >= tmpBuff.Length)
            {
                zipResult = false;
                return tmpBuff;
            }

            zipResult = true;
            return result;
        }

        /// <summary>
        /// Disposing the GZipStream flushes the final compressed block into os. The caller reads os
        /// only after this returns, and ToArray still works on a closed MemoryStream.
        /// </summary>
        private static void ZipData(byte[] data, MemoryStream os)
        {
            using (var gzip = new GZipStream(os, CompressionMode.Compress))
            {
                gzip.Write(data, 0, data.Length);
            }
        }

        /// <summary>
        /// Returns null for an index outside the list. Otherwise it returns the cached picture,
        /// rendering it first when needed.
        /// </summary>
        private Image GetBarcodeImage(int index)
        {
            if (index < 0 || index >= barcodeList.Count)
            {
                return null;
            }

            if (barcodeList[index].Picture != null)
            {
                return barcodeList[index].Picture;
            }

            GenerateBarcode(index);
            return barcodeList[index].Picture;
        }

        /// <summary>
        /// Pixel size is the grid size times PixelPerModule at the current level; for example, a
        /// 306 x 102 grid at 2 pixels becomes 612 x 204.
        /// </summary>
        private void GenerateBarcode(int index)
        {
            var data = GenerateData(index);
            var bi = barcodeList[index];
            var ppm = PixelPerModule[CapacityLevel];
            var width = bi.Size.Width * ppm;
            var height = bi.Size.Height * ppm;
            bi.Picture = MakeBarcode(data, width, height);
        }

        /// <summary>
        /// Builds the header plus this part's body. Count and number are relative to the barcode's
        /// own stream: password barcodes number from 1 to PasswordBarcodeCount, and data barcodes
        /// restart at 1. Example: with 2 password and 5 data barcodes, index 2 gets count 5 and
        /// number 1.
        /// </summary>
        private byte[] GenerateData(int index)
        {
            var bi = barcodeList[index];
            var headerLen = UseMicroHeader
                ? HeaderLengthMicro
                : HeaderLength;
            var bufLen = headerLen + bi.DataLen;
            var buffer = new byte[bufLen];
            commonHeader.CopyTo(buffer, 0);
            if (barcodeType == BarcodeType.UserPassword)
            {
                buffer[OffsetCount] = (byte)PasswordBarcodeCount;
                buffer[OffsetNumber] = (byte)(index + 1);
            }
            else
            {
                buffer[OffsetCount] = (byte)(barcodeList.Count - PasswordBarcodeCount);
                buffer[OffsetNumber] = (byte)(index - PasswordBarcodeCount + 1);
            }
            var idLen = UseMicroHeader ? IdLengthMicro : IdLength;
            Array.Copy(cryptoData, 0, buffer, OffsetId, idLen);

            var bodyOffset = UseMicroHeader 
                ? OffsetBodyMicro 
                : OffsetBody;
            Array.Copy(barcodeData, bi.DataOffset, buffer, bodyOffset, bi.DataLen);

            // Runs on the fully assembled buffer, given the body start, the buffer's last index
            // and the full id array.
            CryptoUtils.EncryptDataById(buffer, bodyOffset, buffer.Length - 1, cryptoData);

            return buffer;
        }

        protected abstract Image MakeBarcode(byte[] data, int width, int height);

        /// <summary>
        /// When password barcodes exist, page 1 holds all of them; every other page holds up to
        /// BarcodeCountPerPage data barcodes. Example with 2 password barcodes and 3 per page: page
        /// 1 draws indexes 0-1, page 2 starts at 2 + (2 - 1 - 1) * 3 = 2, and page 3 starts at 5.
        /// </summary>
        internal void DrawPage(Graphics graphics, float scale, Brush brush, Font font, int pageNumber, RectangleF area)
        {
            var barcodePerPage = BarcodeCountPerPage[CapacityLevel];
            // The normal slot height, taken from the regular per-page count before the password
            // page changes barcodePerPage.
            var rectHeight = area.Height / barcodePerPage;

            var start = pageNumber == 1
                ? 0
                : PasswordBarcodeCount + (((pageNumber - 1) - (HasPasswordBarcode ? 1 : 0))) * barcodePerPage;
            if (HasPasswordBarcode && (pageNumber == 1))
            {
                barcodePerPage = PasswordBarcodeCount;
                // Moves the drawing area down one font line on the password page without reducing
                // its height.
                area.Y += font.Height;
            }

            var end = Math.Min(start + barcodePerPage, barcodeList.Count);
            var count = end - start;

            // Rows split the area evenly but never exceed twice a normal slot, and the block is
            // centred vertically. Example: a height of 900 with 3 per page gives a slot of 300, so
            // a lone barcode gets 600 with 150 above it.
            var parcRectHeight = Math.Min(area.Height / count, rectHeight * 2);
            var areaY = area.Y + (area.Height - (parcRectHeight * count)) / 2;

            var parcArea = new RectangleF(area.X, areaY, area.Width, parcRectHeight);
            for (var i = start; i < end; i++)
            {
                DrawBarcode(graphics, scale, brush, font, i, count, parcArea);
                parcArea.Y += parcRectHeight;
            }
        }

        /// <summary>
        /// Fits the image into its row, scaled uniformly by the smaller of the width and height
        /// ratios and capped at the barcode's ScaleMax. The image is centred horizontally, with an
        /// optional title above it.
        /// </summary>
        private void DrawBarcode(Graphics gc, float scale, Brush brush, Font font, int index, int count, RectangleF area)
        {
            var bmp = GetBarcodeImage(index);
            if (bmp == null)
            {
                LOG.Error("Not found barcode image at index " + index);
                return;
            }

            var bc = barcodeList[index];
            var isSettings = bc.ParcType == BarcodeType.Settings;
            var dataBcCount = barcodeList.Count - PasswordBarcodeCount;
            var barcodesPerPage  = BarcodeCountPerPage[CapacityLevel];
            // Titles appear when the page holds several barcodes, or for settings data split into
            // several barcodes when a page can hold more than one.
            var dispTitle = (count > 1) || (isSettings && (barcodesPerPage > 1) && (dataBcCount > 1));

            var width = bc.Size.Width * scale;
            var height = bc.Size.Height * scale;
            var areaShift = area.X * 0.5;
            // The row is shifted right by half of area.X and narrowed by area.X.
            var parcArea = new RectangleF((float)(area.X + areaShift), area.Y, area.Width - area.X, area.Height);
            var titleSize = dispTitle
                ? gc.MeasureString(bc.Title, font)
                : SizeF.Empty;
            var titleHeight = dispTitle
                ? titleSize.Height * 1.5f
                : 0;
            var areaH = parcArea.Height - titleHeight;
            var aratio = parcArea.Width / width;
            var bratio = (parcArea.Height - titleHeight) / height;
            var ratio = Math.Min(Math.Min(aratio, bratio), bc.ScaleMax);
            width *= ratio;
            height *= ratio;

            var x = parcArea.X + (parcArea.Width - width) * 0.5f;
            var y = parcArea.Y + (areaH - height) * 0.5f + titleHeight;
            // The title starts left of the image by 60% of the title width, clamped to the row's
            // left edge, and sits one title band above the image, clamped to the row's top.
            var titleX = Math.Max(x - titleSize.Width * 0.60f, area.X);
            var titleY = Math.Max(y - titleHeight, area.Y);

            gc.DrawImage(bmp, Math.Max(titleX, x), y, width, height);
            if (dispTitle)
            {
                gc.DrawString(bc.Title, font, brush, titleX, titleY);
            }
        }

        /// <summary>
        /// Renders the images a page will draw ahead of time, using the same start and end rules as
        /// DrawPage.
        /// </summary>
        internal void PreparePage(int pageNumber)
        {
            var barcodePerPage = BarcodeCountPerPage[CapacityLevel];

            var start = (pageNumber == 1)
                ? 0
                : PasswordBarcodeCount + (((pageNumber - 1) - (HasPasswordBarcode ? 1 : 0))) * barcodePerPage;
            if (HasPasswordBarcode && (pageNumber == 1))
            {
                barcodePerPage = PasswordBarcodeCount;
            }

            var end = Math.Min(start + barcodePerPage, barcodeList.Count);
            for (var i = start; i < end; i++)
            {
                GetBarcodeImage(i);
            }
        }

        /// <summary>
        /// Drops images, data and counts so Initial can rebuild. The id and CapacityLevel are
        /// replaced by Initial itself.
        /// </summary>
        internal void Cleanup()
        {
            PasswordBarcodeCount = 0;
            BarcodePageCount = 0;
            barcodeData = null;
            foreach (var info in barcodeList)
            {
                if (info != null)
                {
                    info.Picture = null;
                }
            }

            barcodeList.Clear();
        }

        /// <summary>
        /// The page count is the ceiling of data barcodes over the per-page count, plus one page
        /// when password barcodes exist. Example: 7 data barcodes at 3 per page give 3 pages, or 4
        /// with a password.
        /// </summary>
        private void CalBarcodePageCount()
        {
            var barcodePerPage = BarcodeCountPerPage[CapacityLevel];
            var dataBcCount = barcodeList.Count - PasswordBarcodeCount;
            var dataBcPageCnt = dataBcCount / barcodePerPage;
            dataBcPageCnt += (dataBcCount % barcodePerPage) > 0 ? 1 : 0;
            BarcodePageCount = dataBcPageCnt + (HasPasswordBarcode ? 1 : 0);
        }

        /// <summary>
        /// The largest capacity allowed at the current level; for PDF417, level 0 maps to tier 7,
        /// which is 950 bytes.
        /// </summary>
        private int GetMaxCapacity()
        {
            var max = CapacityIndexList[CapacityLevel];
            return CapacityList[max];
        }

        /// <summary>
        /// Returns the first tier whose capacity is at least len; longer lengths get the last tier.
        /// </summary>
        protected int GetCapacityIndex(int len)
        {
            for (var i = 0; i < CapacityList.Length; i++)
            {
                if (len <= CapacityList[i])
                {
                    return i;
                }
            }

            return CapacityList.Length - 1;
        }

        private float GetMaxPrintScale(int len)
        {
            var idx = GetCapacityIndex(len);
            return PrintScaleList[idx];
        }
    }
}
