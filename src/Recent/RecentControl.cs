/*
 * Displays one recent-profile entry as a row with a line number, file-name link, timestamp,
 * directory path and delete link. Setting Text to a full path fills the name link and directory
 * box, while LineNumber and LastWriteTime fill their labels. Clicking delete asks for confirmation
 * and then raises NotifyAccessProfile with Delete. Clicking the name raises Open when the file
 * exists, and otherwise shows a notice and raises Delete. The event args carry only the event
 * type, and the control itself is passed as sender.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Lorvolin.RapidConfiguration.Common;
using Lorvolin.RapidConfiguration.Properties;

namespace Lorvolin.RapidConfiguration.Recent
{
    internal partial class RecentControl : UserControl
    {
        private static readonly log4net.ILog LOG = log4net.LogManager.GetLogger(typeof(RecentControl).Name);

        private int lineNumber;

        // Notification event 
        internal event EventHandler<ProfileEventArgs> NotifyAccessProfile;

        internal String ProfileId { get; set; } = null;

        public override String Text
        {
            get { return base.Text; }
            set
            {
                base.Text = value;
                // An empty value clears all three display fields, including the timestamp, which
                // is otherwise set only through LastWriteTime.
                if (CryptoUtils.IsEmpty(value))
                {
                    linkFileName.Text = value;
                    textBoxFullPath.Text = value;
                    labelTimestamp.Text = value;
                    return;
                }
                linkFileName.Text = FileManager.GetProfileNameWithoutExtension(value);
                // The directory gets a trailing separator, so C:\a\b.txt yields "C:\a" plus "\"
                // giving "C:\a\".
                textBoxFullPath.Text = Path.GetDirectoryName(value) + Path.DirectorySeparatorChar;
            }
        }

        internal int LineNumber
        {
            get { return lineNumber; }
            set
            {
                lineNumber = value;
                // Concatenating with an empty string turns the number into label text, so 3 shows
                // as "3".
                labelLineNumber.Text = "" + value;
            }
        }

        internal DateTime LastWriteTime
        {
            // Write-only: the time is formatted with the DateFormat resource string and is not
            // kept.
            set { labelTimestamp.Text = value.ToString(Resources.DateFormat); }
        }

        internal void SetBackColor(Color newColor)
        {
            tableLayoutPanel.BackColor = newColor;
            // The path text stays DimGray on whatever background is given.
            textBoxFullPath.ForeColor = Color.DimGray;
            textBoxFullPath.BackColor = newColor;
        }

        /// <summary>
        /// The resource manager is created after InitializeComponent and supplies the confirmation
        /// and notice strings used by both click handlers.
        /// </summary>
        internal RecentControl()
        {
            //
            //Designer
            //
            InitializeComponent();

            //
            //Resources
            //
            myResources = new ComponentResourceManager(typeof(RecentControl));
        }

        private void linkDelete_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            var message = string.Format(null, myResources.GetString("ConfirmDelMessage"), Text);
            // Button2 (No) is the default, so pressing Enter does not delete.
            var option = MessageBox.Show(
                    this,
                    message,
                    myResources.GetString("ConfirmDelTitle"),
                    MessageBoxButtons.YesNo,
                    MessageBoxIcon.Warning,
                    MessageBoxDefaultButton.Button2,
                    0
            );

            if (option == DialogResult.Yes)
            {
                LOG.InfoFormat("Delete profile: {0}", Text);
                NotifyAccessProfile?.Invoke(this, new ProfileEventArgs(RecentEventType.Delete)
                );
            }
        }

        private void linkFileName_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            if (!File.Exists(Text))
            {
                LOG.WarnFormat("File does not exist: {0}", Text);
                var message = string.Format(
                        null, myResources.GetString("NoticeInvalidFile"), Text);
                MessageBox.Show(
                        this,
                        message,
                        myResources.GetString("NoticeTitle"),
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Asterisk,
                        MessageBoxDefaultButton.Button1,
                        0
                );
                // A missing file raises Delete rather than Open, after the notice is closed.
                NotifyAccessProfile?.Invoke(this, new ProfileEventArgs(RecentEventType.Delete));
                return;
            }
            LOG.InfoFormat("Open profile: {0}", Text);
            NotifyAccessProfile?.Invoke(this, new ProfileEventArgs(RecentEventType.Open));
        }

        protected override void Dispose(bool disposing)
        {
            // The container is disposed only on an explicit dispose and only when it exists.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
