/*
 * Checks that a profile can be turned into barcode JSON, split into barcodes and printed, and then
 * read back whole. Each test sets shared options on the SettingManager.Me singleton and builds a
 * BarcodePrinter or BarcodePanel. Contents then scans the printer's barcode images with ZXing and
 * reverses the pipeline: it checks each header, undoes the id transform, joins the parts, decrypts
 * them and unzips them. Dispose puts the shared options back after every test so the next one
 * starts from the same state. Other tests cover the barcode JSON rows, the reboot and staging
 * options, page turning, the password barcode and printing.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.IO.Compression;
using System.Json;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Lorvolin.RapidConfiguration.Barcode;
using Lorvolin.RapidConfiguration.Common;
using Lorvolin.RapidConfiguration.Profile;
using Xunit;
using static Lorvolin.RapidConfiguration.Tests.TestSupport;
using JsonType = Lorvolin.RapidConfiguration.Profile.JsonType;
using Symbol = Lorvolin.RapidConfiguration.Common.SettingManager.BarcodeSymbolType;

namespace Lorvolin.RapidConfiguration.Tests
{
    public class BarcodeTests : IDisposable
    {
        /// <summary>
        /// Both fields read the process-wide singleton, so a value set here is seen by every later
        /// test. oldSymbol is captured in the constructor, which xUnit runs once per test.
        /// </summary>
        private readonly SettingManager settings = SettingManager.Me;
        private readonly Symbol oldSymbol = SettingManager.Me.BarcodeSymbol;

        /// <summary>
        /// Only the symbol goes back to its captured value. The other options are reset to fixed
        /// values, so a test that needs a different starting value must set it itself.
        /// </summary>
        public void Dispose()
        {
            settings.BarcodeSymbol = oldSymbol;
            settings.BarcodeLevel = SettingManager.BarcodeCapacity.Large;
            settings.NeedInputBarcodePassword = false;
            settings.CanUseDefaultBarcodePassword = false;
            settings.DefaultBarcodePassword = null;
            settings.DeviceReboot = SettingManager.DeviceRebootType.None;
            settings.StagingOrder = null;
        }

        /// <summary>
        /// Builds a printer outside any panel, using BarcodePanel's resources and a new
        /// PrintDocument.
        /// </summary>
        private static BarcodePrinter NewPrinter()
        {
            return new BarcodePrinter(new ComponentResourceManager(typeof(BarcodePanel)), new PrintDocument());
        }

        private static List<BarcodeInfo> Barcodes(BarcodePrinter printer)
        {
            // The barcode list lives on the printer's BarcodeMaker and is reached through two
            // Field lookups by field name.
            return Field<List<BarcodeInfo>>(Field<BarcodeMaker>(printer, "barcodeMaker"), "barcodeList");
        }

        /// <summary>
        /// Reads a barcode image back to its bytes, as a scanner would.
        /// </summary>
        private static byte[] Scan(Image image, Symbol symbol)
        {
            // The image is drawn three times larger onto a white canvas with a 20-pixel margin on
            // every side. For example, a 100 by 60 image becomes a 340 by 220 bitmap with the
            // barcode starting at (20, 20).
            using (var padded = new Bitmap(image.Width * 3 + 40, image.Height * 3 + 40))
            {
                using (Graphics g = Graphics.FromImage(padded))
                {
                    g.Clear(Color.White);
                    // Nearest-neighbour scaling with a half-pixel offset copies each module as a
                    // solid block instead of blurring its edges into grey.
                    g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.NearestNeighbor;
                    g.PixelOffsetMode = System.Drawing.Drawing2D.PixelOffsetMode.Half;
                    g.DrawImage(image, 20, 20, image.Width * 3, image.Height * 3);
                }
                var reader = new ZXing.BarcodeReader();
                reader.Options.TryHarder = true;
                // PureBarcode tells ZXing the image holds only a barcode. Limiting PossibleFormats
                // to the symbol under test keeps the image from being read as another format.
                reader.Options.PureBarcode = true;
                // ISO-8859-1 maps each byte from 0 to 255 to exactly one character, so the text of
                // a QR or PDF417 result turns back into the exact encoded bytes.
                reader.Options.CharacterSet = "ISO-8859-1";
                reader.Options.PossibleFormats = new[] { symbol == Symbol.QRCode ? ZXing.BarcodeFormat.QR_CODE
                    : symbol == Symbol.PDF417 ? ZXing.BarcodeFormat.PDF_417 : ZXing.BarcodeFormat.CODE_128 };
                ZXing.Result result = reader.Decode(padded);
                Assert.NotNull(result);
                // CODE128 results carry the bytes as Base64 text, so only they go through
                // Convert.FromBase64String; the other symbols are converted back character by
                // character.
                return symbol == Symbol.CODE128 ? Convert.FromBase64String(result.Text) : Encoding.GetEncoding("ISO-8859-1").GetBytes(result.Text);
            }
        }

        /// <summary>
        /// Scans every barcode of one kind, checks the part count in each header, undoes the id
        /// transform, joins the parts in their numbered order and decrypts them.
        /// </summary>
        private static string Contents(BarcodePrinter printer, Symbol symbol, BarcodeType type, string password)
        {
            BarcodeMaker maker = Field<BarcodeMaker>(printer, "barcodeMaker");
            var parts = new SortedDictionary<int, byte[]>();
            var counts = new List<int>();
            bool zipped = false;
            // Every barcode in the list is scanned, including those of other types, which are
            // skipped once their header has been read.
            for (int i = 0; i < Barcodes(printer).Count; i++)
            {
                byte[] data = Scan((Image)Call(maker, "GetBarcodeImage", i), symbol);
                // Every barcode, whatever its type, must start with the byte 5.
                Assert.Equal(5, data[0]);
                // The low four bits of the second byte give the barcode type. For example, the
                // password barcode is skipped while the Settings parts are being collected.
                if ((data[1] & 0x0f) != (int)type)
                {
                    continue;
                }
                // Bit 0x40 marks the short header and must be set exactly when the symbol is
                // CODE128. Bit 0x20 is set only on Settings barcodes printed alongside a password
                // barcode. Bit 0x10 marks gzip data, and the flag from the last part read is the
                // one that is used.
                bool micro = (data[1] & 0x40) != 0;
                Assert.Equal(symbol == Symbol.CODE128, micro);
                Assert.Equal(type == BarcodeType.Settings && maker.HasPasswordBarcode, (data[1] & 0x20) != 0);
                zipped = (data[1] & 0x10) != 0;
                // A short header has a 2-byte id at offsets 4 and 5, with the body from offset 6.
                // A long header has an 8-byte id at offsets 4 to 11, with the body from offset 12.
                // Either id is copied into the start of a 16-byte buffer.
                int bodyOffset = micro ? 6 : 12;
                var id = new byte[16];
                Array.Copy(data, 4, id, 0, bodyOffset - 4);
                // Running the id transform over the body a second time restores it, as CommonTests
                // checks; the header before bodyOffset is left unchanged.
                CryptoUtils.EncryptDataById(data, bodyOffset, data.Length - 1, id);
                // The third byte is the total part count and the fourth is the part number.
                // SortedDictionary orders the bodies by number, and Add throws if a number
                // repeats.
                parts.Add(data[3], data.Skip(bodyOffset).ToArray());
                counts.Add(data[2]);
            }
            // Part numbers must run 1, 2, 3 and so on with no gap, and every header must state how
            // many parts were found; three parts must all carry 3.
            Assert.Equal(Enumerable.Range(1, parts.Count), parts.Keys);
            Assert.All(counts, count => Assert.Equal(parts.Count, count));
            // The bodies are joined in number order and decrypted as one block with a CryptoUtils
            // built in barcode mode. Callers read the password barcode with a null password.
            byte[] plain = (byte[])Call(new CryptoUtils(password, false), "Decrypt", parts.Values.SelectMany(p => p).ToArray());
            if (zipped)
            {
                using (var zip = new GZipStream(new MemoryStream(plain), CompressionMode.Decompress))
                using (var output = new MemoryStream())
                {
                    zip.CopyTo(output);
                    plain = output.ToArray();
                }
            }
            // The result is the profile JSON for Settings parts, or the password text itself for
            // the password barcode.
            return Encoding.UTF8.GetString(plain);
        }

        [Theory]
        [InlineData("QRCode", 1)]
        [InlineData("PDF417", 1)]
        [InlineData("CODE128", 2)]
        public void ProfileGoesIntoBarcodesThatScanBackToItsJson(string symbolName, int pages)
        {
            // The same filled profile is expected to take two pages in CODE128 and one page in the
            // other symbols. The empty password means no password barcode is made.
            var symbol = (Symbol)Enum.Parse(typeof(Symbol), symbolName);
            settings.BarcodeSymbol = symbol;
            string json = ProfileTests.FilledProfile().ToJson(JsonType.Barcode).ToString();
            BarcodePrinter printer = NewPrinter();

            printer.Initial(BarcodeType.Settings, json, "");

            Assert.Equal(pages, printer.PageCount);
            Assert.Equal(json, Contents(printer, symbol, BarcodeType.Settings, ""));
        }

        [Fact]
        public void PasswordBarcodeComesFirstOnAPageOfItsOwn()
        {
            settings.BarcodeSymbol = Symbol.QRCode;
            string json = ProfileTests.FilledProfile().ToJson(JsonType.Barcode).ToString();
            BarcodePrinter printer = NewPrinter();

            // With a password, the first barcode carries the password itself on a page of its own,
            // which gives two pages with QR codes.
            printer.Initial(BarcodeType.Settings, json, "pw");

            Assert.Equal(2, printer.PageCount);
            Assert.Equal(BarcodeType.UserPassword, Barcodes(printer)[0].ParcType);
            Assert.Equal("pw", Contents(printer, Symbol.QRCode, BarcodeType.UserPassword, null));
            Assert.Equal(json, Contents(printer, Symbol.QRCode, BarcodeType.Settings, "pw"));
        }

        [Fact]
        public void BarcodeJsonUsesDictionaryIndexesAndGroupNumbers()
        {
            JsonObject json = ProfileTests.FilledProfile().ToJson(JsonType.Barcode);
            // Each Device row is kept as an array so its whole JSON text can be compared.
            var device = ((JsonArray)json["Device"]).Cast<JsonArray>().ToList();
            // LANGUAGES is index 7 of the names; sub-group 2's shortcut is in an array of its own
            // and carries its number.
            Assert.Contains(device, r => r.ToString() == "[7, \"en,de\"]");
            Assert.Contains(device, r => r.ToString() == "[[9, \"web\", 2]]");
            Assert.Contains(device, r => r.ToString().StartsWith("[8, ") && r.ToString().EndsWith(", \"file\"]"));
            var network = ((JsonArray)json["Network"]).Cast<JsonArray>().ToList();
            // DHCP "Off" is converted to "0", which is index 3 of the values.
            Assert.Contains(network, r => r.ToString() == "[3, 3]");
        }

        [Fact]
        public void RebootFlagFollowsTheSetting()
        {
            ProfileData profile = ProfileTests.FilledProfile();
            settings.DeviceReboot = SettingManager.DeviceRebootType.None;
            Assert.False(profile.ToJson(JsonType.Barcode).ContainsKey("_PARC_OPTION_"));

            settings.DeviceReboot = SettingManager.DeviceRebootType.Auto;
            // Under Auto the option carries KITTING_REBOOT true while the filled profile has a
            // VOLUME value. With VOLUME cleared the option is left out, whereas Always adds it
            // regardless.
            Assert.True((bool)profile.ToJson(JsonType.Barcode)["_PARC_OPTION_"]["KITTING_REBOOT"]);
            Item(profile, "VOLUME").InputData = null;
            Assert.False(profile.ToJson(JsonType.Barcode).ContainsKey("_PARC_OPTION_"));

            settings.DeviceReboot = SettingManager.DeviceRebootType.Always;
            Assert.True(profile.ToJson(JsonType.Barcode).ContainsKey("_PARC_OPTION_"));
        }

        [Fact]
        public void StagingOrderGoesIntoTheStagingTable()
        {
            // "Missing" names no table and is dropped from the stored order, while the other names
            // keep their order.
            settings.StagingOrder = "Device,Missing,StagingSettings,Network";
            JsonObject json = ProfileTests.FilledProfile().ToJson(JsonType.Barcode);
            JsonArray order = ((JsonArray)json["StagingSettings"]).Cast<JsonArray>().Last();
            Assert.Equal("STAGING_ORDER", (string)order[0]);
            Assert.Equal("Device,StagingSettings,Network", (string)order[1]);
        }

        [Fact]
        public void PagesTurnAndEachIsDrawn()
        {
            settings.BarcodeSymbol = Symbol.CODE128;
            BarcodePrinter printer = NewPrinter();
            // CODE128 with a password gives three pages: the password page plus the two settings
            // pages seen in the theory above.
            printer.Initial(BarcodeType.Settings, ProfileTests.FilledProfile().ToJson(JsonType.Barcode).ToString(), "pw");
            Assert.Equal(3, printer.PageCount);
            Assert.Equal(1, printer.PageNumber);

            for (int page = 1; page <= printer.PageCount; page++)
            {
                Assert.Equal(page, printer.PageNumber);
                using (var bitmap = new Bitmap(420, 594))
                using (Graphics g = Graphics.FromImage(bitmap))
                {
                    g.Clear(Color.White);
                    printer.DrawPage(g, -1);
                    // Index i maps to pixel (10 + i % 400, 150 + i / 400). The page passes if any
                    // pixel in that 400 by 300 area is dark, meaning its red value is below 128.
                    Assert.Contains(Enumerable.Range(0, 400 * 300), i => bitmap.GetPixel(10 + i % 400, 150 + i / 400).R < 128);
                }
                // Next on the last page leaves the printer on page 3, as the check after the loop
                // shows.
                printer.Next();
            }
            Assert.Equal(3, printer.PageNumber);
            printer.Previous();
            Assert.Equal(2, printer.PageNumber);
        }

        [Fact]
        public void TooManyBarcodesAreReported()
        {
            settings.BarcodeSymbol = Symbol.CODE128;
            settings.BarcodeLevel = SettingManager.BarcodeCapacity.Small;
            // The fixed seed gives the same 1000 eight-digit hex strings on every run. At the
            // Small capacity with CODE128 the panel refuses them and shows a message titled with
            // the BarcodeTitle resource.
            var random = new Random(1);
            string json = new JsonArray(Enumerable.Range(0, 1000).Select(i => (JsonValue)random.Next().ToString("x8"))).ToString();
            var panel = new BarcodePanel();
            string title = null;

            Answer("OK", d => title = d.Text);
            Assert.False(panel.InitBarcodePanel(json, BarcodeType.Settings, true));
            Assert.Equal(new ComponentResourceManager(typeof(BarcodePanel)).GetString("BarcodeTitle"), title);
        }

        [Fact]
        public void BarcodePasswordComesFromTheDialogOrTheDefault()
        {
            var panel = new BarcodePanel();
            string json = ProfileTests.FilledProfile().ToJson(JsonType.Barcode).ToString();
            BarcodePrinter printer = Field<BarcodePrinter>(panel, "barcodePrinter");

            // While the dialog is required, Cancel makes InitBarcodePanel return false, and OK
            // uses the typed text as the barcode password.
            settings.NeedInputBarcodePassword = true;
            Answer("Cancel");
            Assert.False(panel.InitBarcodePanel(json, BarcodeType.Settings, false));
            Answer("OK", d => All<TextBox>(d).Single().Text = "typed");
            Assert.True(panel.InitBarcodePanel(json, BarcodeType.Settings, false));
            Assert.Equal("typed", Contents(printer, settings.BarcodeSymbol, BarcodeType.UserPassword, null));

            // Without the dialog, the default password is used only while
            // CanUseDefaultBarcodePassword is on; with it off, no password barcode is made.
            settings.NeedInputBarcodePassword = false;
            settings.CanUseDefaultBarcodePassword = true;
            settings.DefaultBarcodePassword = "default";
            Assert.True(panel.InitBarcodePanel(json, BarcodeType.Settings, false));
            Assert.Equal("default", Contents(printer, settings.BarcodeSymbol, BarcodeType.UserPassword, null));

            settings.CanUseDefaultBarcodePassword = false;
            Assert.True(panel.InitBarcodePanel(json, BarcodeType.Settings, false));
            Assert.False(Field<BarcodeMaker>(printer, "barcodeMaker").HasPasswordBarcode);
        }

        [Fact]
        public void PrintSendsThePagesToThePrinter()
        {
            // The system's printer is the CUPS PDF printer, which writes each job to ~/PDF.
            string output = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "PDF");
            Directory.CreateDirectory(output);
            // Files already in the folder are listed so that the new job's file can be told apart
            // from them.
            var before = Directory.GetFiles(output);
            settings.BarcodeSymbol = Symbol.QRCode;
            var panel = new BarcodePanel();
            Assert.True(panel.InitBarcodePanel(ProfileTests.FilledProfile().ToJson(JsonType.Barcode).ToString(), BarcodeType.Settings, false));

            Answer("OK");
            panel.Print();

            Func<string> printed = () => Directory.GetFiles(output).Except(before).FirstOrDefault();
            // Print returns before the job file is complete, so the test waits until a new file
            // exists and is not empty.
            WaitFor(() => printed() != null && new FileInfo(printed()).Length > 0);
            Assert.NotNull(printed());
            // A page without its barcode image is about 1 KB.
            Assert.True(new FileInfo(printed()).Length > 5000);
        }
    }
}
