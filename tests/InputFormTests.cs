/*
 * Drives the profile input form built from the scheme: InputPanel, its tab pages, the
 * InputTableControl and InputGroupControl inside them, and each InputItemControl. Every test gets
 * a new profile and panel from the constructor and types into controls through their text boxes
 * and combo boxes. It then reads values back with RetrieveInput, SaveInputData or the profile's
 * JSON. Tabs after the first are filled only once selected, so tests that use them create the tab
 * control's handle first.
 */
using System.Collections.Generic;
using System.Json;
using System.Linq;
using System.Windows.Forms;
using Lorvolin.RapidConfiguration.Profile;
using Xunit;
using static Lorvolin.RapidConfiguration.Tests.TestSupport;
using JsonType = Lorvolin.RapidConfiguration.Profile.JsonType;

namespace Lorvolin.RapidConfiguration.Tests
{
    public class InputFormTests
    {
        private readonly ProfileData profile = ProfileData.FromScheme();
        private readonly InputPanel panel = new InputPanel();
        private readonly TabControl tabs;

        public InputFormTests()
        {
            // The panel is filled from the profile before the tab control is looked up, so tabs
            // refers to the populated control.
            panel.InitInputForm(profile);
            tabs = TestSupport.Field<TabControl>(panel, "tabControl");
        }

        private InputItemControl ItemControl(string name, int page = 0)
        {
            // Returns the first item control on the given tab whose scheme name matches; page 0 is
            // the Network tab.
            return All<InputItemControl>(tabs.TabPages[page]).First(i => i.InputItemData.SchemeData.Name == name);
        }

        private static void Type(InputItemControl item, string text)
        {
            // Sets the item's text box directly, as typing into it would.
            TestSupport.Field<TextBox>(item, "textBox").Text = text;
        }

        [Fact]
        public void FormShowsEveryItemOfTheFirstTable()
        {
            Assert.Equal(new[] { "Network", "Device", "Staging" }, tabs.TabPages.Cast<TabPage>().Select(p => p.Text));
            var names = All<InputItemControl>(tabs.TabPages[0]).Select(i => i.InputItemData.SchemeData.Name).OrderBy(n => n);
            Assert.Equal(new[] { "DHCP", "IP_ADDRESS", "PASSPHRASE", "SECURITY", "SSID" }, names);
            Assert.Equal("parc", ItemControl("SSID").RetrieveInput());
            // The Device tab has no item controls until it is selected.
            Assert.Empty(All<InputItemControl>(tabs.TabPages[1]));
        }

        [Fact]
        public void DependItemShowsOnlyForAListedValueOfItsKeyItem()
        {
            InputItemControl security = ItemControl("SECURITY"), passphrase = ItemControl("PASSPHRASE");
            Assert.True(passphrase.IgnoreInput);

            // Index 1 of SECURITY shows PASSPHRASE, and index 0 hides it again.
            security.comboBox.SelectedIndex = 1;
            Assert.False(passphrase.IgnoreInput);
            Type(passphrase, "secret123");
            Assert.Equal("secret123", passphrase.RetrieveInput());

            security.comboBox.SelectedIndex = 0;
            Assert.True(passphrase.IgnoreInput);
            // A hidden item returns null even though text was typed into it earlier.
            Assert.Null(passphrase.RetrieveInput());
        }

        [Fact]
        public void OnlySubGroupsTurnedOnGoIntoTheJsonWithTheirNumber()
        {
            // Choosing the tab builds its form.
            Assert.NotEqual(System.IntPtr.Zero, tabs.Handle);
            // Reading Handle above creates the window, so this selection acts as it would on a
            // shown form.
            tabs.SelectedIndex = 1;
            // Only the sub-groups have a checkBoxUse, and the three found are the Shortcut
            // sub-groups.
            var subGroups = All<InputGroupControl>(tabs.TabPages[1]).Where(g => TestSupport.Field<CheckBox>(g, "checkBoxUse") != null).ToList();
            Assert.Equal(3, subGroups.Count);
            var checks = subGroups.Select(g => TestSupport.Field<CheckBox>(g, "checkBoxUse")).ToList();
            Assert.Equal(new[] { "Shortcut 1", "Shortcut 2", "Shortcut 3" }, checks.Select(c => c.Text));
            // The first sub-group is always on, and its box is disabled.
            Assert.False(checks[0].Enabled);
            Assert.True(checks[0].Checked);
            Assert.False(checks[1].Checked);
            // Sub-group 3 turns on only after 2, and 2 turns off only before 3.
            Assert.False(checks[2].Enabled);

            checks[1].Checked = true;
            Assert.True(checks[2].Enabled);
            checks[2].Checked = true;
            Assert.False(checks[1].Enabled);
            // Sub-group 3 is turned off again, so the text typed into it must not reach the JSON.
            checks[2].Checked = false;
            for (int i = 0; i < 3; i++)
            {
                // Each sub-group holds exactly one item; sub-group i receives "shortcut" followed
                // by i.
                Type(All<InputItemControl>(subGroups[i]).Single(), "shortcut" + i);
            }
            panel.SaveInputData();

            // Database JSON rows are name and value pairs, with each sub-group's item named by its
            // number, as in SHORTCUT_1 and SHORTCUT_2.
            var rows = ((JsonArray)profile.ToJson(JsonType.Database)["Device"]).Cast<JsonArray>().ToDictionary(r => (string)r[0], r => (string)r[1]);
            Assert.Equal("shortcut0", rows["SHORTCUT_1"]);
            Assert.Equal("shortcut1", rows["SHORTCUT_2"]);
            Assert.False(rows.ContainsKey("SHORTCUT_3"));
            // Through a JSON save and reload each value keeps its sub-group.
            string file = System.IO.Path.Combine(NewFolder(), "shortcuts.json");
            Assert.Equal(Common.SaveProfileResult.Succeeded, Common.FileManager.SaveInputData(profile, file, null));
            ProfileData loaded = Common.FileManager.LoadProfile(file, null);
            // Item's last argument counts from zero: 1 is Shortcut 2, and 2 is the switched-off
            // Shortcut 3.
            Assert.Equal("shortcut1", Item(loaded, "SHORTCUT", 1).InputData);
            Assert.Null(Item(loaded, "SHORTCUT", 2).InputData);
        }

        [Fact]
        public void ResetPutsTheSchemeDefaultsBack()
        {
            var table = All<InputTableControl>(tabs.TabPages[0]).Single();
            Type(ItemControl("SSID"), "changed");
            ItemControl("SECURITY").comboBox.SelectedIndex = 1;
            Assert.True(table.HasInputData());

            // Reset undoes both the typed SSID and the SECURITY choice, which hides PASSPHRASE
            // again.
            table.ResetInput();

            Assert.Equal("parc", ItemControl("SSID").RetrieveInput());
            Assert.Equal("NONE", ItemControl("SECURITY").RetrieveInput());
            Assert.True(ItemControl("PASSPHRASE").IgnoreInput);
        }

        [Fact]
        public void ChangedItemMakesTheFormDirtyAndSaveStoresIt()
        {
            Assert.False(panel.IsDirty());
            Type(ItemControl("SSID"), "lab");
            Assert.True(panel.IsDirty());

            // Saving copies the typed text into the profile item and sets InputDataChanged.
            panel.SaveInputData();

            Assert.Equal("lab", TestSupport.Item(profile, "SSID").InputData);
            Assert.True(panel.InputDataChanged);
        }
        [Fact]
        public void IntegerIpAndFileInputsFollowTheirRules()
        {
            Assert.NotEqual(System.IntPtr.Zero, tabs.Handle);
            tabs.SelectedIndex = 1;
            InputItemControl volume = ItemControl("VOLUME", 1), wallpaper = ItemControl("WALLPAPER", 1);
            // "0-0x7" reads back as 7, and a value too large for the integer comes back as "0".
            Type(volume, "0-0x7");
            Assert.Equal("7", volume.RetrieveInput());
            Type(volume, "99999999999");
            Assert.Equal("0", volume.RetrieveInput());

            InputItemControl dhcp = ItemControl("DHCP"), ip = ItemControl("IP_ADDRESS");
            // Index 1 of DHCP shows IP_ADDRESS, which returns null until an address is entered.
            dhcp.comboBox.SelectedIndex = 1;
            Assert.False(ip.IgnoreInput);
            Assert.Null(ip.RetrieveInput());
            TestSupport.Field<IPAddressControlLib.IPAddressControl>(ip, "ipAddressCtrl").Text = "10.0.0.1";
            Assert.Equal("10.0.0.1", ip.RetrieveInput());

            string dir = NewFolder(), small = System.IO.Path.Combine(dir, "small.png"), large = System.IO.Path.Combine(dir, "large.png");
            System.IO.File.WriteAllBytes(small, new byte[] { 1, 2, 3 });
            System.IO.File.WriteAllBytes(large, new byte[200 * 1024]);
            // The three bytes 1, 2 and 3 are stored as their Base64 text "AQID".
            ChooseFile(small);
            Call(wallpaper, "buttonAction_Click", null, null);
            Assert.Equal("AQID", wallpaper.RetrieveInput());
            // A file over 128 KB is refused and the earlier one kept.
            ChooseFile(large);
            Call(wallpaper, "buttonAction_Click", null, null);
            Assert.Equal("AQID", wallpaper.RetrieveInput());
        }

        [Fact]
        public void TableWithoutGroupsIsTurnedOnAndOffByItsHeadline()
        {
            // A scheme table with a headline but no groups gets a checkBoxUse labelled with that
            // headline. The box starts checked, and the table starts clean.
            var scheme = new SchemeTable { Name = "Switch", Title = "Switch", Headline = "Use the switch", UseForBarcode = true };
            DataTable data = DataTable.FromScheme(scheme);
            var table = new InputTableControl(data);
            table.InitInputForm();
            var use = TestSupport.Field<CheckBox>(table, "checkBoxUse");
            Assert.Equal("Use the switch", use.Text);
            Assert.False(table.IsDirty());

            use.Checked = false;
            Assert.True(table.IsDirty());
            table.SaveInputData();

            // A switched-off table drops out of the barcode JSON entirely, while the Save JSON
            // keeps only its false flag.
            Assert.False(data.Enabled);
            Assert.Null(data.ToJson(profile, JsonType.Barcode));
            Assert.Equal("[false]", data.ToJson(profile, JsonType.Save).ToString());

            // A reused page names the table it is given now.
            table.SetDataTable(DataTable.FromScheme(new SchemeTable { Name = "Switch", Title = "Relay" }));
            // Without a headline, the box reads "Use " followed by the table's title.
            Assert.Equal("Use Relay", use.Text);
            table.SetDataTable(DataTable.FromScheme(new SchemeTable { Name = "Switch", Title = "Light" }));
            Assert.Equal("Use Light", use.Text);
        }

        [Fact]
        public void FormBuiltGroupByGroupStopsWhenItsPageIsDisposed()
        {
            // With UseTimerForMakingControls, groups are added one by one on timer ticks instead
            // of all at once.
            var table = new InputTableControl(profile.DataTables[0]) { UseTimerForMakingControls = true };
            var contents = TestSupport.Field<Panel>(table, "panelContents");
            table.InitInputForm();
            table.Dispose();

            // Pumping messages for about 1.5 seconds gives pending timer ticks a chance to run;
            // none of them may add controls after Dispose.
            for (int i = 0; i < 15; i++)
            {
                System.Windows.Forms.Application.DoEvents();
                System.Threading.Thread.Sleep(100);
            }
            Assert.Empty(contents.Controls);
        }
    }
}
