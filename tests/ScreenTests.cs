/*
 * Opens each screen of the application, either alone or hosted in a plain form, and checks its
 * texts, enabled states and the placement of its controls. Show runs the layout and checks each
 * visible control. Host docks a panel into a fixed-size form so that panels are laid out like
 * forms. Texts collects the visible texts of one control type. Private controls are reached by
 * their field names, so renaming a designer field breaks these tests.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Lorvolin.RapidConfiguration.About;
using Lorvolin.RapidConfiguration.Barcode;
using Lorvolin.RapidConfiguration.Common;
using Lorvolin.RapidConfiguration.Main;
using Lorvolin.RapidConfiguration.Profile;
using Lorvolin.RapidConfiguration.Recent;
using Xunit;
using static Lorvolin.RapidConfiguration.Tests.TestSupport;

namespace Lorvolin.RapidConfiguration.Tests
{
    /// <summary>
    /// Each screen opens from its resources with its texts, every shown control inside its parent.
    /// </summary>
    public class ScreenTests
    {
        private static Form Show(Form form)
        {
            form.Show();
            // DoEvents lets the shown form finish creating handles and laying out before sizes are
            // read.
            System.Windows.Forms.Application.DoEvents();
            // Controls placed directly in a TabControl are its pages, which the tab control
            // positions itself, so they are skipped.
            foreach (Control ctrl in All<Control>(form).Where(c => c.Visible && !(c.Parent is TabControl)))
            {
                Assert.True(ctrl.Width > 0 && ctrl.Height > 0, ctrl.Name + " has no size");
                // A control passes when its top-left corner lies inside its parent's client area,
                // or when the parent auto-scrolls. For example, a control at Left 1000 in a parent
                // 1000 pixels wide fails unless that parent has AutoScroll.
                Assert.True(ctrl.Left >= 0 && ctrl.Top >= 0 && ctrl.Left < ctrl.Parent.ClientSize.Width && ctrl.Top < ctrl.Parent.ClientSize.Height
                    || ctrl.Parent is ScrollableControl && ((ScrollableControl)ctrl.Parent).AutoScroll, ctrl.Name + " is outside " + ctrl.Parent.Name);
            }
            return form;
        }

        private static Form Host(Control panel)
        {
            // A 1000 by 700 client area gives hosted panels a fixed size for the placement checks.
            var form = new Form { ClientSize = new Size(1000, 700) };
            panel.Dock = DockStyle.Fill;
            form.Controls.Add(panel);
            return form;
        }

        private static string[] Texts<T>(Control root) where T : Control
        {
            return All<T>(root).Where(c => c.Visible).Select(c => c.Text).ToArray();
        }

        [Fact]
        public void MainFrameOpensWithItsMenu()
        {
            var frame = new MainFrame();
            var menu = Field<ToolStrip>(frame, "toolStripMenu");
            Assert.Equal("Rapid Configuration", frame.Text);
            Assert.Equal(new[] { "Recent profiles", "New profile", "Load profile", "Settings", "About" },
                menu.Items.OfType<ToolStripButton>().Select(b => b.Text));
            Assert.All(menu.Items.OfType<ToolStripButton>(), b => Assert.NotNull(b.Image));
            Assert.NotNull(frame.Icon);
        }

        [Fact]
        public void AuthFormOpensWithItsTexts()
        {
            using (Form form = Show(new AuthForm()))
            {
                // The button texts are sorted, so their order on the form does not matter.
                Assert.Equal(new[] { "Create", "Unlock" }, Texts<Button>(form).OrderBy(t => t));
                Assert.All(Texts<Label>(form), t => Assert.NotEmpty(t));
                var unlock = Field<RoundedButton>(form, "roundedButtonAuth");
                Assert.False(unlock.Enabled);
                // Unlock starts disabled and is switched on once a 16-character password is typed.
                Field<TextBox>(form, "textBoxPassword").Text = new string('x', 16);
                Assert.True(unlock.Enabled);
            }
        }

        [Fact]
        public void SettingFormOpensWithItsTabsAndTables()
        {
            using (Form form = Show(new SettingForm()))
            {
                var tabs = Field<TabControl>(form, "tabControlOption");
                Assert.Equal(4, tabs.TabCount);
                Assert.All(tabs.TabPages.Cast<TabPage>(), p => Assert.NotEmpty(p.Text));
                // The list shows table titles, so StagingSettings appears as Staging.
                Assert.Equal(new[] { "Network", "Device", "Staging" }, Field<ListBox>(form, "listBoxTables").Items.Cast<object>().Select(o => o.ToString()));
                Assert.Contains("OK", Texts<Button>(form));
                Assert.Contains("Cancel", Texts<Button>(form));
            }
        }

        [Fact]
        public void AboutPanelShowsTheVersionAndLicenceLinks()
        {
            using (Form form = Show(Host(new AboutPanel())))
            {
                Assert.Contains(Texts<Label>(form), t => t.Contains(FileManager.AppVersion));
                // Six links are expected, and the licence text file must be in the application
                // folder.
                Assert.Equal(6, Texts<LinkLabel>(form).Length);
                Assert.True(File.Exists(Path.Combine(FileManager.AppDir, "ProfileSettingItems.rtf")));
            }
        }

        [Fact]
        public void PasswordDialogOpensWithItsPrompt()
        {
            using (var dialog = new PasswordDialog(null))
            {
                // The type is set before the dialog is shown, and the prompt in its single label
                // must then contain "open".
                dialog.SetPasswordType(PasswordType.DecryptSqlDb);
                Show(dialog);
                Assert.NotEmpty(dialog.Text);
                Assert.Contains("open", All<Label>(dialog).Single().Text);
                Assert.Equal(new[] { "Cancel", "OK" }, Texts<Button>(dialog).OrderBy(t => t));
            }
        }

        [Fact]
        public void RecentPanelListsTwoProfiles()
        {
            string dir = NewFolder();
            string[] files = { Path.Combine(dir, "first.json"), Path.Combine(dir, "second.db3") };
            foreach (string file in files)
            {
                Assert.Equal(SaveProfileResult.Succeeded, FileManager.SaveInputData(ProfileTests.FilledProfile(), file, null));
            }
            // RecentManager hands each change on a second later: those of these saves and of earlier
            // tests reach the panels that are there before the new panel is built in full.
            DateTime notified = DateTime.Now.AddSeconds(1.5);
            WaitFor(() => DateTime.Now > notified);
            var panel = new RecentPanel();
            RecentManager.Me.ProfilesListChanged = true;
            panel.LoadRecentProfiles();
            using (Form form = Show(Host(panel)))
            {
                var rows = All<RecentControl>(panel).Where(r => r.Visible).ToList();
                // Other tests save profiles too, so only these two names are compared. The count
                // label still has to match all visible rows, and the links show names without
                // extensions.
                Assert.Equal(new[] { "first", "second" }, rows.Select(r => Field<LinkLabel>(r, "linkFileName").Text).Intersect(new[] { "first", "second" }).OrderBy(t => t));
                Assert.Equal(rows.Count + " profiles", Field<Label>(panel, "labelCount").Text);
                // The newest is on top as line 1.
                RecentControl newest = rows.OrderBy(r => r.Top).First();
                // second.db3 was saved last, so it is the newest; the row's Text holds the full
                // path.
                Assert.Equal(files[1], newest.Text);
                Assert.Equal("1", Field<Label>(newest, "labelLineNumber").Text);
            }
        }

        [Fact]
        public void ProfilePanelOpensANewProfile()
        {
            var panel = new ProfilePanel();
            // Loading null opens a new profile, whose name label shows Untitled in red.
            Assert.True(panel.LoadProfile(null));
            using (Form form = Show(Host(panel)))
            {
                var name = Field<Label>(panel, "labelFileName");
                Assert.Equal("Untitled", name.Text);
                Assert.Equal(Color.Red, name.ForeColor);
                Assert.Equal(new[] { "Barcode", "Discard", "Save" }, Texts<Button>(panel).OrderBy(t => t));
                Assert.Equal(5, All<InputItemControl>(panel).Count());
            }
        }

        [Fact]
        public void BarcodePanelShowsAProfilesBarcodes()
        {
            var panel = new BarcodePanel();
            using (Form form = Show(Host(panel)))
            {
                // The panel gets the barcode JSON of a new profile. DoEvents then lets the preview
                // paint before the page label and pixels are read.
                Assert.True(panel.InitBarcodePanel(ProfileData.FromScheme().ToJson(Profile.JsonType.Barcode).ToString(), BarcodeType.Settings, false));
                System.Windows.Forms.Application.DoEvents();
                Assert.Equal("1 / 1", Field<Label>(panel, "labelPageInfo").Text);
                var preview = Field<Panel>(panel, "panelContents");
                using (var bitmap = new Bitmap(preview.Width, preview.Height))
                {
                    preview.DrawToBitmap(bitmap, new Rectangle(Point.Empty, bitmap.Size));
                    // The barcode is centred between the page's side margins.
                    var dark = Enumerable.Range(0, bitmap.Width).Where(x => Enumerable.Range(bitmap.Height / 4, bitmap.Height / 2).Any(y => bitmap.GetPixel(x, y).R < 128)).ToList();
                    // When the barcode is centred, the first and last dark columns add up to the
                    // width. For a 400-pixel preview with dark columns from 150 to 250, the sum is
                    // 400; six pixels either way are allowed.
                    Assert.InRange(dark.First() + dark.Last(), bitmap.Width - 6, bitmap.Width + 6);
                }
            }
        }
    }
}
