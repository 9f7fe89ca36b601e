/*
 * Exercises the main window's menu flow. MainFrame switches between the recent list and the
 * profile view, and the profile view loads, edits, saves and discards profiles and turns them into
 * barcodes. Each test builds a new MainFrame, which becomes MainFrame.Me, and reaches its panels
 * and current menu through Field. Dialogs that appear during a call are answered in advance with
 * Answer, ChooseFile or OnNextDialog. The last tests drive the password and unlock dialogs and the
 * length rule for the stored auth password.
 */
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Lorvolin.RapidConfiguration.Common;
using Lorvolin.RapidConfiguration.Main;
using Lorvolin.RapidConfiguration.Profile;
using Lorvolin.RapidConfiguration.Recent;
using Xunit;
using static Lorvolin.RapidConfiguration.Tests.TestSupport;

namespace Lorvolin.RapidConfiguration.Tests
{
    public class MainFrameTests
    {
        /// <summary>
        /// xUnit constructs this once per test, and MainFrame.Me then refers to this frame.
        /// </summary>
        private readonly MainFrame frame = new MainFrame();
        private readonly ProfilePanel profilePanel;
        private readonly RecentPanel recentPanel;

        public MainFrameTests()
        {
            profilePanel = Field<ProfilePanel>(frame, "profilePanel");
            recentPanel = Field<RecentPanel>(frame, "recentPanel");
        }

        /// <summary>
        /// The menu the frame is currently showing, read from its currentMenu field on each access.
        /// </summary>
        private MenuType Current => Field<MenuType>(frame, "currentMenu");

        /// <summary>
        /// Saves a scheme profile with SSID "lab" into a fresh folder, encrypted when a password is
        /// given, and returns its path.
        /// </summary>
        private static string SavedProfile(string name, string password = null)
        {
            ProfileData profile = ProfileData.FromScheme();
            Item(profile, "SSID").InputData = "lab";
            string file = Path.Combine(NewFolder(), name);
            Assert.Equal(SaveProfileResult.Succeeded, FileManager.SaveInputData(profile, file, password));
            return file;
        }

        /// <summary>
        /// A saved profile opened in the profile view, with "edited" typed into its SSID.
        /// </summary>
        private string OpenedWithSsidEdited(string name)
        {
            string file = SavedProfile(name);
            frame.SelectMenu(MenuType.Profile, file);
            // Edits the SSID of the opened profile without saving, so the profile view holds
            // unsaved input.
            var ssid = All<InputItemControl>(profilePanel).First(i => i.InputItemData.SchemeData.Name == "SSID");
            Field<TextBox>(ssid, "textBox").Text = "edited";
            return file;
        }

        private static string Ssid(ProfilePanel panel)
        {
            // Reads the SSID from the panel's loaded profile rather than from its controls.
            return Item(Field<ProfileData>(panel, "inputProfileData"), "SSID").InputData;
        }

        [Fact]
        public void LockedProgramShowsTheUnlockDialogAndEnds()
        {
            string dialog = null;
            // The dialog's type name is recorded and the dialog is closed at once, which ends the
            // locked program.
            OnNextDialog(d => { dialog = d.GetType().Name; d.Close(); });
            frame.Show();
            WaitFor(() => frame.IsDisposed);

            Assert.Equal("AuthForm", dialog);
            Assert.True(frame.IsDisposed);
            // The panels' dialogs take MainFrame.Me as their owner: a live window for later tests.
            new MainFrame();
        }

        [Fact]
        public void RecentIsShownFirstAndNewProfileShowsTheInputForm()
        {
            Assert.Same(MainFrame.Me, frame);
            // A new frame shows the recent list first.
            Assert.Equal(MenuType.Recent, Current);

            frame.SelectMenu(MenuType.Profile, null);

            Assert.Equal(MenuType.Profile, Current);
            // A new profile has the scheme's three tabs and the scheme's default SSID "parc".
            Assert.Equal(3, Field<TabControl>(Field<InputPanel>(profilePanel, "inputPanel"), "tabControl").TabCount);
            Assert.Equal("parc", Ssid(profilePanel));
        }

        [Fact]
        public void OpeningARecentProfileLoadsIt()
        {
            string file = SavedProfile("recent.json");
            // Setting ProfilesListChanged makes LoadRecentProfiles rebuild the list, so the file
            // saved just before appears as a row titled with its full path.
            RecentManager.Me.ProfilesListChanged = true;
            recentPanel.LoadRecentProfiles();
            RecentControl row = All<RecentControl>(recentPanel).First(r => r.Text == file);

            Call(row, "linkFileName_LinkClicked", null, null);

            Assert.Equal(MenuType.Profile, Current);
            Assert.Equal(file, profilePanel.ProfileFullName);
            Assert.Equal("lab", Ssid(profilePanel));
        }

        [Fact]
        public void DiscardGoesBackToRecentAfterConfirmingUnsavedInput()
        {
            frame.SelectMenu(MenuType.Profile, null);
            // Answering "No" to the discard question keeps the profile view. "Yes" returns to the
            // recent list, even for a profile that was never saved.
            Answer("No");
            Call(profilePanel, "buttonDiscard_Click", null, null);
            Assert.Equal(MenuType.Profile, Current);

            Answer("Yes");
            Call(profilePanel, "buttonDiscard_Click", null, null);
            Assert.Equal(MenuType.Recent, Current);
        }

        [Fact]
        public void EncryptedProfileAsksItsPasswordAndReportsAWrongOne()
        {
            string file = SavedProfile("secret.db3.enc", "pass");

            // The first answer types a wrong password and the second dismisses the error, so the
            // frame stays on the recent list.
            Answer("OK", d => All<TextBox>(d).Single().Text = "wrong");
            Answer("OK");
            frame.SelectMenu(MenuType.Profile, file);
            Assert.Equal(MenuType.Recent, Current);

            Answer("OK", d => All<TextBox>(d).Single().Text = "pass");
            frame.SelectMenu(MenuType.Profile, file);
            Assert.Equal(MenuType.Profile, Current);
            Assert.Equal("lab", Ssid(profilePanel));
        }

        [Fact]
        public void SaveWritesTheEditedProfileToItsFile()
        {
            string file = OpenedWithSsidEdited("edit.db3");

            // Save writes to the file the profile was opened from, so loading that file again
            // gives the edited SSID.
            Call(profilePanel, "buttonSave_Click", null, null);

            Assert.Equal("edited", Item(FileManager.LoadProfile(file, null), "SSID").InputData);
        }

        [Fact]
        public void BarcodeShowsNothingWhenTheNamedProfileCannotBeSaved()
        {
            string file = OpenedWithSsidEdited("gone.db3");
            // Deleting the profile's folder makes the save that comes before barcode making fail.
            Directory.Delete(Path.GetDirectoryName(file), true);
            string title = null;

            Answer("OK", d => title = d.Text);
            Call(profilePanel, "buttonBarcode_Click", null, null);

            Assert.Equal("Saving failed", title);
            // No barcodes were made: the input form stays, and leaving it asks about the edit.
            Assert.Null(Field<Barcode.BarcodeMaker>(Field<Barcode.BarcodePrinter>(Field<Barcode.BarcodePanel>(profilePanel, "barcodePanel"), "barcodePrinter"), "barcodeMaker"));
            Assert.True(Field<InputPanel>(profilePanel, "inputPanel").IsDirty());
        }

        [Fact]
        public void PasswordDialogHandsBackWhatWasTyped()
        {
            using (var dialog = new PasswordDialog(null))
            {
                dialog.SetPasswordType(PasswordType.EncryptBarcode);
                string shown = null;
                // Show("last") puts its argument into the text box before the answer replaces it
                // with "typed".
                Answer("OK", d => { shown = All<TextBox>(d).Single().Text; All<TextBox>(d).Single().Text = "typed"; });
                Assert.Equal(DialogResult.OK, dialog.Show("last"));
                Assert.Equal("last", shown);
                Assert.Equal("typed", dialog.Password);
                Assert.Equal("Enter the password for the barcodes.", All<Label>(dialog).Single().Text);

                Answer("Cancel");
                Assert.Equal(DialogResult.Cancel, dialog.Show(null));
            }
        }
        [Fact]
        public void MenuOpensSettingsOverTheViewAndShowsAbout()
        {
            string dialog = null;
            Answer("Cancel", d => dialog = d.GetType().Name);
            // Option shows SettingForm as a dialog without changing the view, while About switches
            // to its own view.
            frame.SelectMenu(MenuType.Option, null);
            Assert.Equal("SettingForm", dialog);
            Assert.Equal(MenuType.Recent, Current);

            frame.SelectMenu(MenuType.About, null);
            Assert.Equal(MenuType.About, Current);
        }

        [Fact]
        public void LoadProfileOpensTheChosenFile()
        {
            string file = SavedProfile("chosen.db3");
            Answer("Cancel");
            // Cancelling the file dialog leaves the view unchanged; choosing a file opens it in
            // the profile view.
            frame.SelectMenu(MenuType.LoadProfile, null);
            Assert.Equal(MenuType.Recent, Current);

            ChooseFile(file);
            frame.SelectMenu(MenuType.LoadProfile, null);
            Assert.Equal(MenuType.Profile, Current);
            Assert.Equal(file, profilePanel.ProfileFullName);
            Assert.Equal("lab", Ssid(profilePanel));
        }

        [Fact]
        public void SaveAsWritesANewProfileAndNamesIt()
        {
            frame.SelectMenu(MenuType.Profile, null);
            // The file goes into the shared ProfileDir, so a GUID keeps its name unique, and the
            // file is deleted at the end.
            string name = Path.Combine(FileManager.ProfileDir, "saved" + System.Guid.NewGuid().ToString("N"));
            string file = name + ".db3.enc";

            // The encrypted type is chosen in the dialog and the name typed without extension.
            ChooseFile(name, d =>
            {
                All<ComboBox>(d).First(c => c.DropDownStyle == ComboBoxStyle.DropDownList).SelectedIndex = 1;
                Answer("OK", p => All<TextBox>(p).Single().Text = "pass");
            });
            // Save As adds .db3.enc to the typed name, and the label shows the name without its
            // folder or extension.
            Call(profilePanel, "buttonSaveAs_Click", null, null);

            Assert.Equal(file, profilePanel.ProfileFullName);
            Assert.Equal(Path.GetFileName(name), Field<Label>(profilePanel, "labelFileName").Text);
            Assert.Equal("parc", Item(FileManager.LoadProfile(file, "pass"), "SSID").InputData);
            // After a restart the recent list finds the file again.
            Assert.Contains(new RecentManager().MakeManagedProfilesList(), p => p.Key.FullName == file);
            File.Delete(file);
        }

        [Fact]
        public void UnlockDialogWritesTheAuthFileAndRefusesThePassword()
        {
            using (var auth = new AuthForm())
            {
                // With the auth file removed, the make button writes the bytes returned by
                // AuthIf.getAuthdata and shows the file's path in the dialog.
                File.Delete(FileManager.AuthDataFile);
                Answer("OK");
                Call(auth, "roundedButtonMakeAuth_Click", null, null);
                Assert.Equal(AuthIf.getAuthdata(), File.ReadAllBytes(FileManager.AuthDataFile));
                Assert.Equal(FileManager.AuthDataFile, Field<TextBox>(auth, "textBoxCertFile").Text);

                // A 32-character password is refused: AuthPassword stays unset and the dialog
                // stays open.
                Field<TextBox>(auth, "textBoxPassword").Text = new string('a', 32);
                Answer("OK");
                Call(auth, "roundedButtonAuth_Click", null, null);
                Assert.Null(SettingManager.Me.AuthPassword);
                Assert.False(auth.IsDisposed);
            }
        }

        [Fact]
        public void OnlyAWellShapedAuthPasswordIsReadBack()
        {
            try
            {
                // Of the lengths tried, only 48 characters is kept; 20 and 64 both read back as
                // null.
                SettingManager.Me.AuthPassword = new string('a', 20);
                Assert.Null(SettingManager.Me.AuthPassword);
                SettingManager.Me.AuthPassword = new string('a', 48);
                Assert.Equal(new string('a', 48), SettingManager.Me.AuthPassword);
                SettingManager.Me.AuthPassword = new string('a', 64);
                Assert.Null(SettingManager.Me.AuthPassword);
            }
            finally
            {
                // Cleared so that later tests start without an auth password.
                SettingManager.Me.AuthPassword = null;
            }
        }
    }
}
