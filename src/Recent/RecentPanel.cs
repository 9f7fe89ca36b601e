/*
 * Shows the recent-profile list as RecentControl rows docked to the top of panelContents, where
 * the last child in the control collection sits topmost and LineNumber 1 marks the top row. Rows
 * are never removed: a deleted profile's row is emptied, hidden and moved to child index 0, and
 * NewProfile reuses such an empty row before creating another. One handler, AccessProfile,
 * receives events both from RecentManager.Me and from every row, and tells the two sources apart
 * by the sender. ProfilesCount tracks the listed rows, and UpdateViews uses it to switch between
 * the list and the no-data message. LoadRecentProfiles rebuilds the list only when the manager
 * flags a change, while the other paths adjust LineNumber and child order in place.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using log4net;
using Lorvolin.RapidConfiguration.Common;
using Lorvolin.RapidConfiguration.Main;
using Lorvolin.RapidConfiguration.Profile;

namespace Lorvolin.RapidConfiguration.Recent
{
    internal class RecentPanel : UserControl
    {
        /// <summary>
        /// Raised with MenuType.Profile and the row's Text, which NewProfile sets to the file's
        /// full path, when a row asks to be opened.
        /// </summary>
        internal event EventHandler<MenuSelectedEventArgs> OpenFileHandler;
        private static readonly ILog LOG = LogManager.GetLogger(typeof(RecentPanel).Name);

        /// <summary>
        /// Shared scratch reference set by NewProfile, HideRecent, BringTopRecent and the clearing
        /// loop; it carries no meaning between calls.
        /// </summary>
        private RecentControl tempRecentCtrl;
        private ComponentResourceManager myResources = null;

        /// <summary>
        /// Number of listed rows: NewProfile adds one, HideRecent removes one, and
        /// LoadRecentProfiles resets it before rebuilding.
        /// </summary>
        private int ProfilesCount { get; set; }

        /// <summary>
        /// One delegate instance, attached both to the manager and to each row NewProfile creates.
        /// </summary>
        private EventHandler<ProfileEventArgs> profileEventhandler;

        private IContainer components = null;
        private Label labelNoData;
        private Label recentProfileLabel;
        private Panel panelTitle;
        private Panel panelTopLine;
        private Panel panelContents;
        private Label labelCount;
        private Panel panelLabel;
        private OpenFileDialog openFileDialog;
        private TableLayoutPanel tableLayoutPanel;

        internal RecentPanel()
        {
            InitializeComponent();

            myResources = new ComponentResourceManager(typeof(RecentPanel));
            ComponentResourceManager resources = new ComponentResourceManager(typeof(ProfilePanel));

            openFileDialog.InitialDirectory = FileManager.ProfileDir;
            // The filter comes from ProfilePanel's save-dialog entry, so opening offers the same
            // file types as saving.
            openFileDialog.Filter = resources.GetString("saveFileDialog.Filter");
            openFileDialog.FilterIndex = 1;

            profileEventhandler = AccessProfile;
            RecentManager.Me.RecentEventHandler += profileEventhandler;
        }

        internal void LoadRecentProfiles()
        {
            // BringTopRecent sets this flag when its row no longer matches, forcing the next call
            // to rebuild.
            if (!RecentManager.Me.ProfilesListChanged) return;
            panelContents.TabIndex = 1; //Reset tabstop after access recent profile.

            KeyValuePair<FileInfo, string>[] profiles = RecentManager.Me.MakeManagedProfilesList();
            ProfilesCount = 0;

            //Update views.
            for (int i = 0; i < profiles.Length; i++)
            {
                NewProfile(profiles[i], i, profiles.Length - i);
            }
            // The listed profiles now fill the first rows. Rows past them hold profiles that are no
            // longer listed, and are emptied for reuse as HideRecent does.
            for (int i = profiles.Length; i < panelContents.Controls.Count; i++)
            {
                tempRecentCtrl = (RecentControl)panelContents.Controls[i];
                tempRecentCtrl.LineNumber = -1;
                tempRecentCtrl.Text = "";
                tempRecentCtrl.ProfileId = "";
                tempRecentCtrl.Visible = false;
            }
            tempRecentCtrl = null;
            UpdateViews();
        }

        /// <summary>
        /// Matching ignores case; failing a match, the last empty row in child order is returned
        /// for reuse, and null tells NewProfile to create a row.
        /// </summary>
        private RecentControl FindExistRecentControl(KeyValuePair<FileInfo, string> file)
        {
            RecentControl emptyCtrl = null;
            for (int i = 0; i < panelContents.Controls.Count; i++)
            {
                RecentControl recentCtrl = (RecentControl)panelContents.Controls[i];
                if (CryptoUtils.EqualsIgnoreCase(recentCtrl.ProfileId, file.Value))
                    return recentCtrl;
                if (CryptoUtils.IsEmpty(recentCtrl.ProfileId))
                    emptyCtrl = recentCtrl;
            }
            return emptyCtrl;
        }

        private RecentControl FindExistRecentControl(String profileId)
        {
            for (int i = 0; i < panelContents.Controls.Count; i++)
            {
                RecentControl recentCtrl = (RecentControl)panelContents.Controls[i];
                if (CryptoUtils.EqualsIgnoreCase(recentCtrl.ProfileId, profileId))
                    return recentCtrl;
            }
            return null;
        }

        private void UpdateViews()
        {
            // Counts of 0 and 1 both take the singular format.
            string countFormatString = myResources.GetString((ProfilesCount <= 1) ? "CoutFormatSingle" : "CoutFormatMulti");
            labelCount.Text = string.Format(null, countFormatString, ProfilesCount);

            // The no-data table and the row list are never visible together.
            tableLayoutPanel.Visible = (ProfilesCount == 0);
            panelContents.Visible = (ProfilesCount != 0);
            labelCount.Visible = (ProfilesCount != 0);

            LOG.InfoFormat("Recent profiles count: {0}", ProfilesCount);
        }

        private void AccessProfile(object sender, ProfileEventArgs e)
        {
            // A RecentControl sender means the row raised the event; any other sender is treated
            // as a change reported through RecentManager.Me.
            RecentControl recentCtrl = sender as RecentControl;
            switch (e.RecentType)
            {
                case RecentEventType.Open:
                    if (recentCtrl != null)
                    {
                        // Opening the file is left to subscribers of OpenFileHandler.
                        OpenFileHandler?.Invoke(this, new MenuSelectedEventArgs(MenuType.Profile, recentCtrl.Text));
                    }
                    else
                    {
                        BringTopRecent(e.FileDetail, e.RecentIndex);
                    }
                    break;

                case RecentEventType.Delete:
                    // A deletion from a row must also remove the profile from the manager, while a
                    // deletion from the manager only needs its row hidden.
                    if (recentCtrl != null)
                    {
                        DeleteRecent(recentCtrl);
                    }
                    else
                    {
                        DeleteRecent(e.FileDetail.Value);
                    }
                    break;

                case RecentEventType.New:
                    AddNewRecent(e.FileDetail);
                    break;
            }
        }

        private void DeleteRecent(RecentControl recentCtrl)
        {
            RecentManager.Me.DelRecentProfile(recentCtrl.ProfileId);
            HideRecent(recentCtrl);
        }

        private void DeleteRecent(String profileId)
        {
            RecentControl recentCtrl = FindExistRecentControl(profileId);
            if (recentCtrl == null)
            {
                LOG.WarnFormat("Not found profile control: {0}", profileId);
                return;
            }
            HideRecent(recentCtrl);
        }

        private void HideRecent(RecentControl recentCtrl)
        {
            ProfilesCount--;

            int removeLineNumber = recentCtrl.LineNumber;
            for (int i = 0; i < panelContents.Controls.Count; i++)
            {
                tempRecentCtrl = (RecentControl)panelContents.Controls[i];
                if (tempRecentCtrl.LineNumber > removeLineNumber)
                {
                    tempRecentCtrl.LineNumber--;
                }
            }

            recentCtrl.LineNumber = -1;
            recentCtrl.Text = "";
            recentCtrl.ProfileId = "";
            recentCtrl.Visible = false;
            // At child index 0 the hidden row stays out of the last positions that hold the
            // visible rows, and its empty ProfileId lets FindExistRecentControl reuse it.
            panelContents.Controls.SetChildIndex(recentCtrl, 0);

            UpdateViews();
        }

        /// <summary>
        /// The index is a child position in panelContents; the count does not change, so
        /// UpdateViews is not called.
        /// </summary>
        private void BringTopRecent(KeyValuePair<FileInfo, string> detail, int index)
        {
            int lastIndex = panelContents.Controls.Count;
            if (index >= panelContents.Controls.Count) return;

            tempRecentCtrl = (RecentControl)panelContents.Controls[index];
            // A row that holds another profile means the view is out of step, so the whole list is
            // rebuilt on the next load instead.
            if (!CryptoUtils.Equals(tempRecentCtrl.ProfileId, detail.Value))
            {
                RecentManager.Me.ProfilesListChanged = true; //Force update list.
                return;
            }

            tempRecentCtrl.LastWriteTime = detail.Key.LastWriteTime;
            tempRecentCtrl.LineNumber = 1;
            panelContents.Controls.SetChildIndex(tempRecentCtrl, lastIndex - 1);
            for (int i = index; i < lastIndex - 1; i++)
            {
                ((RecentControl)panelContents.Controls[i]).LineNumber++;
            }
        }
        private void AddNewRecent(KeyValuePair<FileInfo, string> detail)
        {
            NewProfile(detail, panelContents.Controls.Count, 1);

            for (int i = 0; i < panelContents.Controls.Count - 1; i++)
            {
                ((RecentControl)panelContents.Controls[i]).LineNumber++;
            }

            UpdateViews();
        }

        /// <summary>
        /// The index is the child position to move the row to; line becomes both its LineNumber and
        /// its TabIndex.
        /// </summary>
        private void NewProfile(KeyValuePair<FileInfo, string> detail, int index, int line)
        {
            ProfilesCount++;

            tempRecentCtrl = FindExistRecentControl(detail);
            if (tempRecentCtrl == null)
            {
                tempRecentCtrl = new RecentControl();
                tempRecentCtrl.Dock = DockStyle.Top;
                tempRecentCtrl.SetBackColor(Color.White);
                // Only new rows need the handler, since reused rows were created here and already
                // carry it.
                tempRecentCtrl.NotifyAccessProfile += profileEventhandler;
                panelContents.Controls.Add(tempRecentCtrl);
            }
            // Text and ProfileId are rewritten only when the row held a different profile or none.
            if (!CryptoUtils.EqualsIgnoreCase(tempRecentCtrl.ProfileId, detail.Value))
            {
                tempRecentCtrl.Text = detail.Key.FullName;
                tempRecentCtrl.ProfileId = detail.Value;
            }

            tempRecentCtrl.TabIndex = line;
            tempRecentCtrl.LineNumber = line;
            tempRecentCtrl.LastWriteTime = detail.Key.LastWriteTime;

            tempRecentCtrl.Visible = true;
            panelContents.Controls.SetChildIndex(tempRecentCtrl, index);

            tempRecentCtrl = null;
        }

        /// <summary>
        /// Returns the chosen path without opening it, or null when the dialog is cancelled.
        /// </summary>
        internal String LoadProfile()
        {
            if (openFileDialog.FileName.Length > 0)
            {
                // A previously chosen file name is pre-filled through
                // FileManager.GetProfileNameWithoutExtension.
                openFileDialog.FileName = FileManager.GetProfileNameWithoutExtension(openFileDialog.FileName);
            }

            if (openFileDialog.ShowDialog(MainFrame.Me) != DialogResult.OK)
                return null;

            string path = openFileDialog.FileName;
            // The chosen folder becomes the starting folder for the next call.
            openFileDialog.InitialDirectory = Path.GetDirectoryName(path);
            return path;
        }

        /// <summary>
        /// components stays null after InitializeComponent, so only the base disposal does work
        /// here.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the title, count label, divider, row container and no-data table, taking texts
        /// and layout from the RecentPanel resources; UpdateViews later shows either the row
        /// container or the no-data table.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(RecentPanel));
            labelNoData = new Label();
            recentProfileLabel = new Label();
            panelTitle = new Panel();
            panelLabel = new Panel();
            labelCount = new Label();
            panelTopLine = new Panel();
            panelContents = new Panel();
            tableLayoutPanel = new TableLayoutPanel();
            openFileDialog = new OpenFileDialog();
            panelTitle.SuspendLayout();
            panelLabel.SuspendLayout();
            tableLayoutPanel.SuspendLayout();
            SuspendLayout();

            resources.ApplyResources(labelNoData, "labelNoData");
            labelNoData.Name = "labelNoData";

            resources.ApplyResources(recentProfileLabel, "recentProfileLabel");
            recentProfileLabel.ForeColor = SystemColors.ControlText;
            recentProfileLabel.Name = "recentProfileLabel";

            panelTitle.Controls.Add(panelLabel);
            panelTitle.Controls.Add(recentProfileLabel);
            resources.ApplyResources(panelTitle, "panelTitle");
            panelTitle.Name = "panelTitle";

            resources.ApplyResources(panelLabel, "panelLabel");
            panelLabel.Controls.Add(labelCount);
            panelLabel.Name = "panelLabel";

            resources.ApplyResources(labelCount, "labelCount");
            labelCount.ForeColor = Color.DimGray;
            labelCount.Name = "labelCount";

            panelTopLine.BackColor = Color.Gainsboro;
            resources.ApplyResources(panelTopLine, "panelTopLine");
            panelTopLine.Name = "panelTopLine";

            resources.ApplyResources(panelContents, "panelContents");
            panelContents.BackColor = Color.White;
            panelContents.Name = "panelContents";
            panelContents.TabStop = true;

            tableLayoutPanel.BackColor = Color.White;
            resources.ApplyResources(tableLayoutPanel, "tableLayoutPanel");
            tableLayoutPanel.Controls.Add(labelNoData, 1, 1);
            tableLayoutPanel.Name = "tableLayoutPanel";

            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(tableLayoutPanel);
            Controls.Add(panelContents);
            Controls.Add(panelTopLine);
            Controls.Add(panelTitle);
            DoubleBuffered = true;
            Name = "RecentPanel";
            panelTitle.ResumeLayout(false);
            panelTitle.PerformLayout();
            panelLabel.ResumeLayout(false);
            panelLabel.PerformLayout();
            tableLayoutPanel.ResumeLayout(false);
            tableLayoutPanel.PerformLayout();
            ResumeLayout(false);
        }
    }
}
