using Lorvolin.RapidConfiguration.Common;
using System;
using System.Diagnostics;
using System.IO;
using System.IO.IsolatedStorage;
using System.Runtime.CompilerServices;
using System.Runtime.Remoting.Messaging;
using System.Windows.Forms;

namespace Lorvolin.RapidConfiguration.About {
    class AboutPanel : UserControl {
        internal AboutPanel() {
            InitializeComponent();
            labelVersion.Text = string.Format(labelVersion.Text, FileManager.AppVersion);
            myResources  = new System.ComponentModel.ComponentResourceManager(typeof(AboutPanel));
        }

        private void linkLabelLog4net_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e) {
            Process.Start(linkLabelLog4net.Text);
        }

        private void linkLabelSystemJson_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e) {
            Process.Start(linkLabelSystemJson.Text);
        }

        private void linkLableBarcodeLic_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e) {
            Process.Start(linkLableBarcodeLic.Text);
        }

        private void linkLabelIPAddress_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e) {
            Process.Start(linkLabelIPAddress.Text);
        }

        private void linkLabelSQLite_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e) {
            Process.Start(linkLabelSQLite.Text);
        }

#if CODE_ANALYSIS
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
#endif
        private void linkLabelDiff_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e) {
            string file = string.Empty;
            try {
                file = Path.Combine(FileManager.AppDir , ReadmeFile);
                if (File.Exists(file)) {
                    Process.Start(file);
                } else {
                    LOG.ErrorFormat("Not found the file: {0}", file);
                    MessageBox.Show(this, myResources.GetString("NotFoundReadmeMessage"),myResources.GetString("NotFoundReadmeTitle"), MessageBoxButtons.OK, MessageBoxIcon.Hand);
                }
            } catch (Exception exception) {
                LOG.Error("Failed to open the file: " + file, exception);
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

#region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AboutPanel));
            this.panelTitle = new System.Windows.Forms.Panel();
            this.aboutTitle = new System.Windows.Forms.Label();
            this.panelTitleLine = new System.Windows.Forms.Panel();
            this.labelVersion = new System.Windows.Forms.Label();
            this.labelPsnMobCom = new System.Windows.Forms.Label();
            this.labelToughpadKitting = new System.Windows.Forms.Label();
            this.linkLableBarcodeLic = new System.Windows.Forms.LinkLabel();
            this.labelOpenLicens = new System.Windows.Forms.Label();
            this.labelBarcodeLicense = new System.Windows.Forms.Label();
            this.labelLog4net = new System.Windows.Forms.Label();
            this.linkLabelLog4net = new System.Windows.Forms.LinkLabel();
            this.labelIPAddress = new System.Windows.Forms.Label();
            this.linkLabelIPAddress = new System.Windows.Forms.LinkLabel();
            this.tableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.panelContents = new System.Windows.Forms.Panel();
            this.linkLabelSQLite = new System.Windows.Forms.LinkLabel();
            this.labelSQLite = new System.Windows.Forms.Label();
            this.linkLabelSystemJson = new System.Windows.Forms.LinkLabel();
            this.labelSystemJson = new System.Windows.Forms.Label();
            this.linkLabelDiff = new System.Windows.Forms.LinkLabel();
            this.panelTitle.SuspendLayout();
            this.tableLayoutPanel.SuspendLayout();
            this.panelContents.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelTitle
            // 
            this.panelTitle.Controls.Add(this.aboutTitle);
            this.panelTitle.Controls.Add(this.panelTitleLine);
            resources.ApplyResources(this.panelTitle, "panelTitle");
            this.panelTitle.Name = "panelTitle";
            // 
            // aboutTitle
            // 
            resources.ApplyResources(this.aboutTitle, "aboutTitle");
            this.aboutTitle.ForeColor = System.Drawing.SystemColors.ControlText;
            this.aboutTitle.Name = "aboutTitle";
            // 
            // panelTitleLine
            // 
            this.panelTitleLine.BackColor = System.Drawing.Color.Gainsboro;
            resources.ApplyResources(this.panelTitleLine, "panelTitleLine");
            this.panelTitleLine.Name = "panelTitleLine";
            // 
            // labelVersion
            // 
            resources.ApplyResources(this.labelVersion, "labelVersion");
            this.labelVersion.Name = "labelVersion";
            // 
            // labelPsnMobCom
            // 
            resources.ApplyResources(this.labelPsnMobCom, "labelPsnMobCom");
            this.labelPsnMobCom.Name = "labelPsnMobCom";
            // 
            // labelToughpadKitting
            // 
            resources.ApplyResources(this.labelToughpadKitting, "labelToughpadKitting");
            this.labelToughpadKitting.Name = "labelToughpadKitting";
            // 
            // linkLableBarcodeLic
            // 
            resources.ApplyResources(this.linkLableBarcodeLic, "linkLableBarcodeLic");
            this.linkLableBarcodeLic.Name = "linkLableBarcodeLic";
            this.linkLableBarcodeLic.TabStop = true;
            this.linkLableBarcodeLic.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLableBarcodeLic_LinkClicked);
            // 
            // labelOpenLicens
            // 
            resources.ApplyResources(this.labelOpenLicens, "labelOpenLicens");
            this.labelOpenLicens.Name = "labelOpenLicens";
            // 
            // labelBarcodeLicense
            // 
            resources.ApplyResources(this.labelBarcodeLicense, "labelBarcodeLicense");
            this.labelBarcodeLicense.Name = "labelBarcodeLicense";
            // 
            // labelLog4net
            // 
            resources.ApplyResources(this.labelLog4net, "labelLog4net");
            this.labelLog4net.Name = "labelLog4net";
            // 
            // linkLabelLog4net
            // 
            resources.ApplyResources(this.linkLabelLog4net, "linkLabelLog4net");
            this.linkLabelLog4net.Name = "linkLabelLog4net";
            this.linkLabelLog4net.TabStop = true;
            this.linkLabelLog4net.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabelLog4net_LinkClicked);
            // 
            // labelIPAddress
            // 
            resources.ApplyResources(this.labelIPAddress, "labelIPAddress");
            this.labelIPAddress.Name = "labelIPAddress";
            // 
            // linkLabelIPAddress
            // 
            resources.ApplyResources(this.linkLabelIPAddress, "linkLabelIPAddress");
            this.linkLabelIPAddress.Name = "linkLabelIPAddress";
            this.linkLabelIPAddress.TabStop = true;
            this.linkLabelIPAddress.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabelIPAddress_LinkClicked);
            // 
            // tableLayoutPanel
            // 
            this.tableLayoutPanel.BackColor = System.Drawing.Color.White;
            resources.ApplyResources(this.tableLayoutPanel, "tableLayoutPanel");
            this.tableLayoutPanel.Controls.Add(this.panelContents, 1, 1);
            this.tableLayoutPanel.Name = "tableLayoutPanel";
            // 
            // panelContents
            // 
            this.panelContents.Controls.Add(this.linkLabelSQLite);
            this.panelContents.Controls.Add(this.labelSQLite);
            this.panelContents.Controls.Add(this.linkLabelSystemJson);
            this.panelContents.Controls.Add(this.labelSystemJson);
            this.panelContents.Controls.Add(this.linkLabelIPAddress);
            this.panelContents.Controls.Add(this.labelIPAddress);
            this.panelContents.Controls.Add(this.linkLabelLog4net);
            this.panelContents.Controls.Add(this.labelLog4net);
            this.panelContents.Controls.Add(this.linkLableBarcodeLic);
            this.panelContents.Controls.Add(this.labelBarcodeLicense);
            this.panelContents.Controls.Add(this.labelOpenLicens);
            this.panelContents.Controls.Add(this.linkLabelDiff);
            this.panelContents.Controls.Add(this.labelPsnMobCom);
            this.panelContents.Controls.Add(this.labelVersion);
            this.panelContents.Controls.Add(this.labelToughpadKitting);
            resources.ApplyResources(this.panelContents, "panelContents");
            this.panelContents.Name = "panelContents";
            // 
            // linkLabelSQLite
            // 
            resources.ApplyResources(this.linkLabelSQLite, "linkLabelSQLite");
            this.linkLabelSQLite.Name = "linkLabelSQLite";
            this.linkLabelSQLite.TabStop = true;
            this.linkLabelSQLite.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabelSQLite_LinkClicked);
            // 
            // labelSQLite
            // 
            resources.ApplyResources(this.labelSQLite, "labelSQLite");
            this.labelSQLite.Name = "labelSQLite";
            // 
            // linkLabelSystemJson
            // 
            resources.ApplyResources(this.linkLabelSystemJson, "linkLabelSystemJson");
            this.linkLabelSystemJson.Name = "linkLabelSystemJson";
            this.linkLabelSystemJson.TabStop = true;
            this.linkLabelSystemJson.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabelSystemJson_LinkClicked);
            // 
            // labelSystemJson
            // 
            resources.ApplyResources(this.labelSystemJson, "labelSystemJson");
            this.labelSystemJson.Name = "labelSystemJson";
            // 
            // linkLabelDiff
            // 
            resources.ApplyResources(this.linkLabelDiff, "linkLabelDiff");
            this.linkLabelDiff.Name = "linkLabelDiff";
            this.linkLabelDiff.TabStop = true;
            this.linkLabelDiff.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabelDiff_LinkClicked);
            // 
            // AboutPanel
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tableLayoutPanel);
            this.Controls.Add(this.panelTitle);
            this.Name = "AboutPanel";
            this.panelTitle.ResumeLayout(false);
            this.panelTitle.PerformLayout();
            this.tableLayoutPanel.ResumeLayout(false);
            this.panelContents.ResumeLayout(false);
            this.panelContents.PerformLayout();
            this.ResumeLayout(false);

        }
        #endregion

        private static readonly log4net.ILog LOG = log4net.LogManager.GetLogger(typeof(AboutPanel).Name);

        private const string ReadmeFile = "ProfileSettingItems.rtf";

        private System.ComponentModel.ComponentResourceManager myResources;
        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.Panel panelTitle;
        private System.Windows.Forms.Label aboutTitle;
        private System.Windows.Forms.Panel panelTitleLine;
        private System.Windows.Forms.Label labelVersion;
        private System.Windows.Forms.Label labelPsnMobCom;
        private System.Windows.Forms.Label labelToughpadKitting;
        private System.Windows.Forms.LinkLabel linkLableBarcodeLic;
        private System.Windows.Forms.Label labelOpenLicens;
        private System.Windows.Forms.Label labelBarcodeLicense;
        private System.Windows.Forms.Label labelLog4net;
        private System.Windows.Forms.LinkLabel linkLabelLog4net;
        private System.Windows.Forms.Label labelIPAddress;
        private System.Windows.Forms.LinkLabel linkLabelIPAddress;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel;
        private System.Windows.Forms.Panel panelContents;
        private System.Windows.Forms.LinkLabel linkLabelSystemJson;
        private System.Windows.Forms.Label labelSystemJson;
        private System.Windows.Forms.LinkLabel linkLabelSQLite;
        private System.Windows.Forms.Label labelSQLite;
        private System.Windows.Forms.LinkLabel linkLabelDiff;
    }
}
