/*
 * Round-trips profiles through each supported file form and checks how loading handles wrong
 * passwords, foreign or unreadable databases and unknown files. FilledProfile builds one profile
 * from the current scheme with a value in each item, and the recent-list and screen tests use it
 * too. Database writes a raw SQLite file so a test can shape its contents by hand. A test that
 * adds a scheme file waits for the scheme to reload, then removes the file and waits again so
 * later tests see the scheme they started with.
 */
using System;
using System.IO;
using System.Json;
using System.Linq;
using Lorvolin.RapidConfiguration.Common;
using Lorvolin.RapidConfiguration.Profile;
using Xunit;
using JsonType = Lorvolin.RapidConfiguration.Profile.JsonType;

namespace Lorvolin.RapidConfiguration.Tests
{
    public class ProfileTests
    {
        /// <summary>
        /// Base64 text gives the binary WALLPAPER item a value that the round-trip test compares
        /// after each file form.
        /// </summary>
        private static readonly string Wallpaper = Convert.ToBase64String(new byte[] { 1, 2, 3, 0, 255 });

        /// <summary>
        /// A new profile with a value in every item, two of three shortcut sub-groups on.
        /// </summary>
        internal static ProfileData FilledProfile()
        {
            ProfileData profile = ProfileData.FromScheme();
            TestSupport.Item(profile, "SSID").InputData = "office";
            TestSupport.Item(profile, "SECURITY").InputData = "WPA2";
            TestSupport.Item(profile, "PASSPHRASE").InputData = "secret123";
            // DHCP is entered as text; the database form stores it converted, as the database test
            // shows with "0".
            TestSupport.Item(profile, "DHCP").InputData = "Off";
            TestSupport.Item(profile, "IP_ADDRESS").InputData = "10.1.2.3";
            // The quotes check that such characters come back unchanged through each file form.
            TestSupport.Item(profile, "DEVICE_NAME").InputData = "dev 'one'";
            TestSupport.Item(profile, "VOLUME").InputData = "7";
            TestSupport.Item(profile, "LANGUAGES").InputData = "en,de";
            TestSupport.Item(profile, "WALLPAPER").InputData = Wallpaper;
            // Shortcut values go by index into the first two sub-groups of the repeating group.
            TestSupport.Item(profile, "SHORTCUT", 0).InputData = "mail";
            TestSupport.Item(profile, "SHORTCUT", 1).InputData = "web";
            // Only the second shortcut sub-group is switched on here. The round-trip test expects
            // the sub-groups as on, on, off, so the third holds no value and stays off.
            TestSupport.Table(profile, "Device").DataGroups[1].SubGroups[1].CanInput = true;
            TestSupport.Item(profile, "STAGING_MODE").InputData = "QUICK";
            return profile;
        }

        /// <summary>
        /// The cases are plain JSON, an unencrypted SQLite database, and encrypted databases with a
        /// password and with an empty password.
        /// </summary>
        [Theory]
        [InlineData("p.json", null)]
        [InlineData("p.db3", null)]
        [InlineData("p.db3.enc", "pass")]
        [InlineData("q.db3.enc", "")]
        public void SavedProfileLoadsBackWithEveryValue(string fileName, string password)
        {
            // A new folder for each case keeps the files of the theory's runs apart.
            string file = Path.Combine(TestSupport.NewFolder(), fileName);
            ProfileData profile = FilledProfile();

            Assert.Equal(SaveProfileResult.Succeeded, FileManager.SaveInputData(profile, file, password));
            ProfileData loaded = FileManager.LoadProfile(file, password);

            Assert.NotNull(loaded);
            var expected = TestSupport.Items(profile);
            var actual = TestSupport.Items(loaded);
            // Items left without a value are skipped, because the check is only that every entered
            // value comes back.
            foreach (var pair in expected.Where(p => p.Value.InputData != null))
            {
                // Assert.True with a message names the failing item and the value it loaded.
                Assert.True(pair.Value.InputData == actual[pair.Key].InputData, pair.Key + ": " + actual[pair.Key].InputData);
            }
            // Sub-group on/off states are saved as well; the Device table's second group holds the
            // three shortcut sub-groups.
            var shortcuts = TestSupport.Table(loaded, "Device").DataGroups[1].SubGroups;
            Assert.Equal(new[] { true, true, false }, shortcuts.Select(s => s.CanInput));
        }

        [Fact]
        public void DatabaseLoadsItemsBackUnderTheNamesTheSaveWrote()
        {
            // The file goes into the watched scheme folder, so finally must remove it even when an
            // assertion fails.
            string scheme = Path.Combine(FileManager.SchemeDir, "printer.xml");
            try
            {
                // Two items have multi_key names joined by '|', one of them inside a repeating
                // group, and HOST_NAME has an inter_name that differs from its name. The test
                // checks that each comes back under the name it was saved with.
                File.WriteAllText(scheme, "<R><T name=\"Printer\" title=\"Printer\"><G title=\"Slot\" repeat=\"true\"><I name=\"PA|PB\" title=\"Pair\" type=\"string\" multi_key=\"true\"/></G>"
                    + "<G title=\"Main\"><I name=\"QA|QB\" title=\"Plain pair\" type=\"string\" multi_key=\"true\"/>"
                    + "<I name=\"HOST_NAME\" inter_name=\"HN\" title=\"Host name\" type=\"string\"/></G></T></R>");
                // The scheme reloads in the background after the file appears, so the test polls
                // until the Printer table is present.
                TestSupport.WaitFor(() => SchemeManager.Scheme.SchemeTables.Any(t => t.Name == "Printer"));
                ProfileData profile = ProfileData.FromScheme();
                // The first Slot sub-group is switched on so that its item is saved like the
                // enabled shortcuts.
                TestSupport.Table(profile, "Printer").DataGroups[0].SubGroups[0].CanInput = true;
                TestSupport.Item(profile, "PA|PB", 0).InputData = "x|y";
                TestSupport.Item(profile, "QA|QB").InputData = "p|q";
                TestSupport.Item(profile, "HOST_NAME").InputData = "front";
                string file = Path.Combine(TestSupport.NewFolder(), "p.db3");

                Assert.Equal(SaveProfileResult.Succeeded, FileManager.SaveInputData(profile, file, null));
                ProfileData loaded = FileManager.LoadProfile(file, null);

                Assert.Equal("x|y", TestSupport.Item(loaded, "PA|PB", 0).InputData);
                Assert.Equal("p|q", TestSupport.Item(loaded, "QA|QB").InputData);
                Assert.Equal("front", TestSupport.Item(loaded, "HOST_NAME").InputData);
            }
            finally
            {
                File.Delete(scheme);
                // Waiting until Printer is gone again keeps later tests from seeing the extra
                // table.
                TestSupport.WaitFor(() => SchemeManager.Scheme.SchemeTables.All(t => t.Name != "Printer"));
            }
        }

        [Fact]
        public void EncryptedProfileRefusesAWrongPassword()
        {
            string file = Path.Combine(TestSupport.NewFolder(), "p.db3.enc");
            Assert.Equal(SaveProfileResult.Succeeded, FileManager.SaveInputData(FilledProfile(), file, "pass"));
            // A failed unlock shows up as a null profile rather than an exception, both for a
            // different password and for none.
            Assert.Null(FileManager.LoadProfile(file, "other"));
            Assert.Null(FileManager.LoadProfile(file, null));
        }

        [Fact]
        public void DatabaseKeepsConvertedValuesAndNumbersSubGroups()
        {
            // The database JSON holds one array per table, and each row is an array that starts
            // with the item name, so rows are keyed by element 0.
            JsonObject json = FilledProfile().ToJson(JsonType.Database);
            var device = ((JsonArray)json["Device"]).Cast<JsonArray>().ToDictionary(r => (string)r[0], r => r);
            // Repeating sub-groups get their number appended, counting from 1, so the first
            // shortcut becomes SHORTCUT_1. The third sub-group is off and empty and writes no row.
            Assert.Equal("mail", (string)device["SHORTCUT_1"][1]);
            Assert.Equal("web", (string)device["SHORTCUT_2"][1]);
            Assert.False(device.ContainsKey("SHORTCUT_3"));
            // The wallpaper row has a third element, "file", beside its name and value.
            Assert.Equal("file", (string)device["WALLPAPER"][2]);
            var network = ((JsonArray)json["Network"]).Cast<JsonArray>().ToDictionary(r => (string)r[0], r => (string)r[1]);
            // The value "Off" entered for DHCP is stored converted as "0".
            Assert.Equal("0", network["DHCP"]);
        }

        /// <summary>
        /// Builds a SQLite file from raw SQL so tests can make databases that the save code would
        /// not write. Several statements separated by semicolons run in one ExecuteNonQuery, and
        /// the using blocks close the file before the profile loader opens it.
        /// </summary>
        private static string Database(string sql)
        {
            string file = Path.Combine(TestSupport.NewFolder(), "p.db3");
            var builder = new System.Data.SQLite.SQLiteConnectionStringBuilder { DataSource = file };
            using (var connection = new System.Data.SQLite.SQLiteConnection(builder.ToString()))
            {
                connection.Open();
                using (var command = connection.CreateCommand())
                {
                    command.CommandText = sql;
                    command.ExecuteNonQuery();
                }
            }
            return file;
        }

        [Fact]
        public void DatabaseWithATableTheSchemeLacksLoadsTheRest()
        {
            string file = Database("CREATE TABLE Unknown (ITEM_NAME TEXT, ITEM_VALUE TEXT); INSERT INTO Unknown VALUES ('X', 'y');"
                + "CREATE TABLE Network (ITEM_NAME TEXT, ITEM_VALUE TEXT); INSERT INTO Network VALUES ('SSID', 'lab');");

            // The Unknown table has no counterpart in the scheme and is passed over, while Network
            // still loads.
            ProfileData loaded = FileManager.LoadProfile(file, null);

            Assert.Equal("lab", TestSupport.Item(loaded, "SSID").InputData);
        }

        [Fact]
        public void DatabaseThatCannotBeReadWholeDoesNotLoad()
        {
            // The NULL value in the middle row makes the whole load fail: LoadProfile returns null
            // instead of a profile holding the readable rows.
            string file = Database("CREATE TABLE Network (ITEM_NAME TEXT, ITEM_VALUE TEXT); INSERT INTO Network VALUES ('SSID', 'lab');"
                + "INSERT INTO Network VALUES ('PASSPHRASE', NULL); INSERT INTO Network VALUES ('SECURITY', 'WPA2');");

            Assert.Null(FileManager.LoadProfile(file, null));
        }

        [Fact]
        public void EmptyOrUnknownFilesDoNotLoad()
        {
            string dir = TestSupport.NewFolder();
            File.WriteAllText(Path.Combine(dir, "e.json"), "");
            File.WriteAllText(Path.Combine(dir, "p.txt"), "{}");
            // An empty JSON file does not load. A .txt file is refused both for loading and for
            // saving, even when it holds valid JSON.
            Assert.Null(FileManager.LoadProfile(Path.Combine(dir, "e.json"), null));
            Assert.Null(FileManager.LoadProfile(Path.Combine(dir, "p.txt"), null));
            Assert.Equal(SaveProfileResult.Failed, FileManager.SaveInputData(ProfileData.FromScheme(), Path.Combine(dir, "p.txt"), null));
        }
    }
}
