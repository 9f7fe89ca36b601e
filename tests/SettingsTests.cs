/*
 * Sets options on the settings form, presses its buttons through their click handlers and checks
 * what SettingManager keeps afterwards. The manager is a shared instance whose values outlive a
 * test. For that reason Dispose, which xUnit calls after each test, restores those values and
 * sorts the scheme tables again. Each test gets its own form from the field initializer.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Lorvolin.RapidConfiguration.Common;
using Lorvolin.RapidConfiguration.Main;
using Lorvolin.RapidConfiguration.Profile;
using Xunit;
using static Lorvolin.RapidConfiguration.Tests.TestSupport;

namespace Lorvolin.RapidConfiguration.Tests
{
    public class SettingsTests : IDisposable
    {
        private readonly SettingManager settings = SettingManager.Me;
        private readonly SettingForm form = new SettingForm();

        public void Dispose()
        {
            form.Dispose();
            // Each value is put back because the tests change it through the form and the shared
            // manager keeps it.
            settings.BarcodeSymbol = SettingManager.BarcodeSymbolType.QRCode;
            settings.BarcodeLevel = SettingManager.BarcodeCapacity.Large;
            settings.DeviceReboot = SettingManager.DeviceRebootType.None;
            settings.NeedInputBarcodePassword = false;
            settings.CanUseDefaultBarcodePassword = false;
            settings.DefaultBarcodePassword = null;
            settings.LoggingViewerProgram = null;
            LoggingManager.Me.EnableLogging(false);
            // Clearing the staging order and sorting the tables again undoes the order that the
            // staging test sets in the live scheme.
            settings.StagingOrder = null;
            SchemeManager.Scheme.SortSchemeTables();
        }

        private void Check(string name)
        {
            // The named field may be a check box or a radio button, and either one is switched on
            // by setting Checked.
            var button = Field<ButtonBase>(form, name);
            if (button is CheckBox)
            {
                ((CheckBox)button).Checked = true;
            }
            else
            {
                ((RadioButton)button).Checked = true;
            }
        }

        [Fact]
        public void OkStoresEverySettingAndTheStagingOrder()
        {
            Check("radioButtonTypePDF417");
            Check("radioButtonCapacitySmall");
            Check("radioButtonAlwaysReboot");
            Check("checkBoxBarcodeInputPass");
            Check("checkBoxUseStagingOrder");
            // Index 1 is Device in the default order, so moving it up gives Device, Network,
            // StagingSettings.
            Field<ListBox>(form, "listBoxTables").SelectedIndex = 1;
            Call(form, "arrowButtonUp_Click", null, null);

            // OK stores the choices, and the Load methods read them back from the stored settings
            // rather than from the form.
            Call(form, "roundedButtonOK_Click", null, null);

            Assert.Equal(SettingManager.BarcodeSymbolType.PDF417, SettingManager.LoadBarcodeSymbolType());
            Assert.Equal(SettingManager.BarcodeCapacity.Small, SettingManager.LoadBarcodeCapacity());
            Assert.Equal(SettingManager.DeviceRebootType.Always, SettingManager.LoadDeviceBootType());
            Assert.True(SettingManager.LoadRegistryBool("bpUserInput"));
            // The order is stored as table names joined by commas, and the live scheme is
            // reordered to match.
            Assert.Equal("Device,Network,StagingSettings", settings.StagingOrder);
            Assert.Equal(new[] { "Device", "Network", "StagingSettings" }, SchemeManager.Scheme.SchemeTables.Select(t => t.Name));
        }

        [Fact]
        public void DefaultBarcodePasswordMustBeFilledIn()
        {
            var ok = Field<RoundedButton>(form, "roundedButtonOK");
            Check("checkBoxBarcodeUseDefault");
            // Setting Checked does not raise Click, so the handler that disables OK is called by
            // hand.
            Call(form, "checkBoxBarcodeUseDefault_Click", null, null);
            Assert.False(ok.Enabled);
            // Typing a password enables OK again.
            Field<TextBox>(form, "textBoxBarcodeDefaultPass").Text = "secret";
            Assert.True(ok.Enabled);

            Call(form, "roundedButtonOK_Click", null, null);
            Assert.Equal("secret", settings.DefaultBarcodePassword);
            Assert.True(settings.CanUseDefaultBarcodePassword);
        }

        [Fact]
        public void ShowLogOpensTheLogInTheChosenViewer()
        {
            string dir = NewFolder();
            string viewer = Path.Combine(dir, "viewer.sh"), opened = Path.Combine(dir, "opened");
            // The viewer is a shell script that writes its first argument to a file, so the test
            // can see which path it was started with.
            File.WriteAllText(viewer, "#!/bin/sh\necho \"$1\" > " + opened + "\n");
            // The script gets the execute bit so that it can be started as a program.
            System.Diagnostics.Process.Start("chmod", "+x " + viewer).WaitForExit();
            Check("checkBoxEnableLog");
            Field<TextBox>(form, "textBoxLogViewer").Text = viewer;
            Call(form, "roundedButtonOK_Click", null, null);
            Assert.True(settings.IsLoggingEnabled);
            Assert.Equal(viewer, settings.LoggingViewerProgram);

            // A new form is opened from the saved settings, and its Show log button must be
            // enabled.
            using (var again = new SettingForm())
            {
                Assert.True(Field<Button>(again, "buttonShowLog").Enabled);
                Call(again, "buttonShowLog_Click", null, null);
            }
            // The viewer runs as its own process, so the test waits until the path has been
            // written.
            WaitFor(() => File.Exists(opened) && new FileInfo(opened).Length > 0);
            // The viewer must have been given the log file's path.
            Assert.Equal(LoggingManager.GetLogFile(), File.ReadAllText(opened).Trim());
        }
    }
}
