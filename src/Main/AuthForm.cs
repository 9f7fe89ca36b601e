/*
 * Runs the form's two actions. The first button gets auth data from AuthIf, writes it to
 * FileManager.AuthDataFile and shows that path in the read-only box. The second button checks the
 * typed password with AuthIf.checkPassword; on a match it stores the password in SettingManager.Me
 * and closes the form. Each edit of the password box enables the second button only when the
 * length rule passes.
 */
using System;
using System.Data;
using System.Text;
using System.Windows.Forms;
using System.Resources;

using Lorvolin.RapidConfiguration.Common;

namespace Lorvolin.RapidConfiguration.Main
{
    public partial class AuthForm : Form
    {
        /// <summary>
        /// A password is made of blocks of this many characters.
        /// </summary>
        private const int PASSWORD_LENGTH = 16;
        /// <summary>
        /// At most this many blocks, so the allowed lengths are 16, 32 or 48.
        /// </summary>
        private const int PASSWORD_COUNT = 3;

        public AuthForm()
        {
            InitializeComponent();
        }

        private void roundedButtonMakeAuth_Click(object sender, EventArgs e)
        {
            ResourceManager rm = new ResourceManager(typeof(AuthForm));

            byte[] buf = AuthIf.getAuthdata();

            // A null or empty buffer ends the action here, so no file is written.
            if ((buf == null) || (buf.Length == 0))
            {
                MessageBox.Show(this, rm.GetString("NoEthernetAdapter"), rm.GetString("CreatingAuthFileTitle"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            if (FileManager.CommonWriteFile(FileManager.AuthDataFile, buf) == true)
            {
                this.textBoxCertFile.Text = FileManager.AuthDataFile;

                string msg1 = rm.GetString("SucceededCreatingAuthFile");
                // The file path fills the resource message's format placeholder.
                string msg2 = string.Format(msg1, FileManager.AuthDataFile);

                MessageBox.Show(this, msg2, rm.GetString("CreatingAuthFileTitle"), MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            else
            {
                string msg1 = rm.GetString("FailedCreatingAuthFile");
                string msg2 = string.Format(msg1, FileManager.AuthDataFile);

                MessageBox.Show(this, msg2, rm.GetString("CreatingAuthFileTitle"), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void roundedButtonAuth_Click(object sender, EventArgs e)
        {
            // On a failed check the form stays open and nothing is stored.
            if (AuthIf.checkPassword(textBoxPassword.Text) == true)
            {
                SettingManager.Me.AuthPassword = textBoxPassword.Text;
                this.Close();
            }
            else
            {
                ResourceManager rm = new ResourceManager(typeof(AuthForm));
                MessageBox.Show(this, rm.GetString("FailedAuthenticatingPassword"), rm.GetString("AuthencatingErrorTitle"), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void textBoxPassword_TextChanged(object sender, EventArgs e)
        {
            // This is only a length check; checkPassword makes the real decision.
            roundedButtonAuth.Enabled = IsValidAuthPassword(textBoxPassword.Text);
        }

        internal static bool IsValidAuthPassword(string authPassword)
        {
            if (CryptoUtils.IsEmpty(authPassword) == true)
                return false;

            // For example, length 32 gives remainder 0 and 2 blocks, so it is valid. Length 20
            // leaves a remainder of 4, and length 64 makes 4 blocks, so both fail.
            if ((authPassword.Length % PASSWORD_LENGTH != 0) || ((authPassword.Length / PASSWORD_LENGTH) > PASSWORD_COUNT))
                return false;

            return true;
        }
    }
}
