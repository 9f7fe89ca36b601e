/*
 * Runs the main window: a vertical toolbar whose buttons carry a MenuType in their Tag, and a
 * content panel that holds the recent, profile and About panels with one shown at a time. Toolbar
 * clicks and the recent list's open requests go through SelectMenu, which applies the leave guard
 * and resolves a file name. ShowMenu picks the panel, and ShowPanel records the result in
 * currentMenu, which SelectMenu and OnFormClosing read back to decide whether ProfilePanel.CanExit
 * must be asked. OnShown runs the unlock check once the window is on screen.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using log4net;
using Lorvolin.RapidConfiguration.About;
using Lorvolin.RapidConfiguration.Common;
using Lorvolin.RapidConfiguration.Profile;
using Lorvolin.RapidConfiguration.Properties;
using Lorvolin.RapidConfiguration.Recent;

namespace Lorvolin.RapidConfiguration.Main
{
    /// <summary>
    /// The main window: a menu of the MenuType entries and a content area that shows the recent
    /// profiles, the profile view or About. The unlock dialog comes first when the stored auth
    /// password does not check.
    /// </summary>
    internal class MainFrame : Form
    {
        private static readonly ILog LOG = LogManager.GetLogger(typeof(MainFrame).Name);

        /// <summary>
        /// The window that the panels' dialogs take as their owner.
        /// </summary>
        internal static MainFrame Me { get; private set; }

        /// <summary>
        /// Written only by ShowPanel. It starts at None, so the first SelectMenu skips the CanExit
        /// guard.
        /// </summary>
        private MenuType currentMenu = MenuType.None;

        private IContainer components = null;
        private ToolStrip toolStripMenu;
        private ToolStripLabel toolStripLabelLogo;
        private ToolStripButton toolStripButtonRecent;
        private ToolStripButton toolStripButtonProfile;
        private ToolStripButton toolStripButtonLoadProfile;
        private ToolStripButton toolStripButtonOption;
        private ToolStripButton toolStripButtonAbout;
        private Panel panelContents;
        private RecentPanel recentPanel;
        private ProfilePanel profilePanel;
        private AboutPanel aboutPanel;

        internal MainFrame()
        {
            // Set first, ahead of InitializeComponent and the first SelectMenu, so MainFrame.Me
            // already points to this window during both.
            Me = this;
            InitializeComponent();
            Icon = Icon.FromHandle(Resources.LancherIcon.GetHicon());

            // Opening from the recent list goes through SelectMenu, so it gets the CanExit guard
            // and the LoadProfile file lookup as a toolbar click does.
            recentPanel.OpenFileHandler += (sender, e) => SelectMenu(e.Menu, e.FileName);
            // The profile view asked CanExit itself before it raises EventExit.
            profilePanel.EventExit += (sender, e) => ShowMenu(e.Menu, e.FileName);
            // currentMenu is still None, so no CanExit is asked, and ShowMenu reloads the recent
            // list before showing it.
            SelectMenu(MenuType.Recent, null);
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            // The licence check: without a password that AuthIf accepts, the program ends.
            if (!AuthIf.checkPassword(SettingManager.Me.AuthPassword))
            {
                using (var authForm = new AuthForm())
                {
                    authForm.ShowDialog(this);
                }
                // The check runs again on the stored setting, whatever the dialog returned; only
                // that value decides whether the window stays open.
                if (!AuthIf.checkPassword(SettingManager.Me.AuthPassword))
                {
                    LOG.Warn("The application is not unlocked");
                    Close();
                }
            }
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            // The same guard as in SelectMenu: while the profile view is shown and refuses to be
            // left, the window stays open.
            if (currentMenu == MenuType.Profile && !profilePanel.CanExit())
            {
                e.Cancel = true;
            }
            base.OnFormClosing(e);
        }

        private void toolStripMenu_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            // Only the five menu buttons carry a MenuType; the logo label has no Tag, so a click
            // on it does nothing.
            if (e.ClickedItem.Tag is MenuType)
            {
                SelectMenu((MenuType)e.ClickedItem.Tag, null);
            }
        }

        /// <summary>
        /// Leaving the profile view asks ProfilePanel.CanExit first; the settings dialog opens over
        /// the current view.
        /// </summary>
        internal void SelectMenu(MenuType menu, string fileName)
        {
            // The settings dialog is modal and returns before the CanExit guard, so the shown
            // panel and currentMenu stay unchanged.
            if (menu == MenuType.Option)
            {
                using (var settingForm = new SettingForm())
                {
                    settingForm.ShowDialog(this);
                }
                return;
            }

            if (currentMenu == MenuType.Profile && !profilePanel.CanExit())
            {
                return;
            }

            // The file comes from recentPanel.LoadProfile after CanExit has passed; a null name
            // leaves the current view as it is.
            if (menu == MenuType.LoadProfile)
            {
                fileName = recentPanel.LoadProfile();
                if (fileName == null)
                {
                    return;
                }
            }
            ShowMenu(menu, fileName);
        }

        private void ShowMenu(MenuType menu, string fileName)
        {
            LOG.InfoFormat("Show menu: {0}", menu);
            // Profile and LoadProfile both end in the profile view, or in the recent list when the
            // load fails; every other menu, None included, reloads and shows the recent list.
            switch (menu)
            {
                case MenuType.Profile:
                case MenuType.LoadProfile:
                    if (!profilePanel.LoadProfile(fileName))
                    {
                        ShowMenu(MenuType.Recent, null);
                        return;
                    }
                    ShowPanel(MenuType.Profile, profilePanel);
                    break;
                case MenuType.About:
                    ShowPanel(menu, aboutPanel);
                    break;
                default:
                    recentPanel.LoadRecentProfiles();
                    ShowPanel(MenuType.Recent, recentPanel);
                    break;
            }
        }

        private void ShowPanel(MenuType menu, Control panel)
        {
            // LoadProfile arrives here as Profile, so after a load the Profile button is the one
            // checked, not the LoadProfile button.
            currentMenu = menu;
            foreach (Control ctrl in panelContents.Controls)
            {
                ctrl.Visible = ctrl == panel;
            }
            foreach (ToolStripItem item in toolStripMenu.Items)
            {
                var button = item as ToolStripButton;
                if (button != null)
                {
                    // Equals on the boxed Tag is false for a null Tag, so only a button whose Tag
                    // is this exact MenuType is checked.
                    button.Checked = menu.Equals(button.Tag);
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(MainFrame));
            toolStripMenu = new ToolStrip();
            toolStripLabelLogo = new ToolStripLabel();
            toolStripButtonRecent = new ToolStripButton();
            toolStripButtonProfile = new ToolStripButton();
            toolStripButtonLoadProfile = new ToolStripButton();
            toolStripButtonOption = new ToolStripButton();
            toolStripButtonAbout = new ToolStripButton();
            panelContents = new Panel();
            recentPanel = new RecentPanel();
            profilePanel = new ProfilePanel();
            aboutPanel = new AboutPanel();
            toolStripMenu.SuspendLayout();
            panelContents.SuspendLayout();
            SuspendLayout();

            // toolStripMenu
            resources.ApplyResources(toolStripMenu, "toolStripMenu");
            toolStripMenu.BackColor = Color.White;
            toolStripMenu.GripStyle = ToolStripGripStyle.Hidden;
            toolStripMenu.LayoutStyle = ToolStripLayoutStyle.VerticalStackWithOverflow;
            toolStripMenu.ImageScalingSize = new Size(48, 48);
            toolStripMenu.Items.AddRange(new ToolStripItem[] {
                toolStripLabelLogo, toolStripButtonRecent, toolStripButtonProfile,
                toolStripButtonLoadProfile, toolStripButtonOption, toolStripButtonAbout });
            toolStripMenu.Name = "toolStripMenu";
            toolStripMenu.ItemClicked += toolStripMenu_ItemClicked;

            toolStripLabelLogo.Image = Resources.Logo;
            toolStripLabelLogo.ImageScaling = ToolStripItemImageScaling.None;
            toolStripLabelLogo.Name = "toolStripLabelLogo";

            InitMenuButton(resources, toolStripButtonRecent, "toolStripButtonRecent", MenuType.Recent, Resources.ProfileRecents);
            InitMenuButton(resources, toolStripButtonProfile, "toolStripButtonProfile", MenuType.Profile, Resources.NewProfile);
            InitMenuButton(resources, toolStripButtonLoadProfile, "toolStripButtonLoadProfile", MenuType.LoadProfile, Resources.LoadProfiles);
            InitMenuButton(resources, toolStripButtonOption, "toolStripButtonOption", MenuType.Option, Resources.Option);
            InitMenuButton(resources, toolStripButtonAbout, "toolStripButtonAbout", MenuType.About, Resources.About);

            // panelContents
            resources.ApplyResources(panelContents, "panelContents");
            panelContents.BackColor = Color.White;
            panelContents.Controls.Add(recentPanel);
            panelContents.Controls.Add(profilePanel);
            panelContents.Controls.Add(aboutPanel);
            panelContents.Name = "panelContents";

            recentPanel.Dock = DockStyle.Fill;
            recentPanel.Name = "recentPanel";
            profilePanel.Dock = DockStyle.Fill;
            profilePanel.Name = "profilePanel";
            aboutPanel.Dock = DockStyle.Fill;
            aboutPanel.Name = "aboutPanel";

            // MainFrame
            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(panelContents);
            Controls.Add(toolStripMenu);
            Name = "MainFrame";
            toolStripMenu.ResumeLayout(false);
            toolStripMenu.PerformLayout();
            panelContents.ResumeLayout(false);
            ResumeLayout(false);
            PerformLayout();
        }

        private static void InitMenuButton(ComponentResourceManager resources, ToolStripButton button, string name, MenuType menu, Image image)
        {
            // ApplyResources comes first, so the image, layout, name and Tag set after it take the
            // place of any resource values; the Tag is the MenuType that toolStripMenu_ItemClicked
            // and ShowPanel read back.
            resources.ApplyResources(button, name);
            button.Image = image;
            button.ImageScaling = ToolStripItemImageScaling.None;
            button.TextImageRelation = TextImageRelation.ImageAboveText;
            button.Name = name;
            button.Tag = menu;
        }
    }
}
