/*
 * Shows a modal password prompt. SetPasswordType picks the prompt text from this form's resources,
 * then Show fills the box with the last password, selects it and runs the dialog over the owner
 * given to the constructor; the caller reads Password after an OK.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Lorvolin.RapidConfiguration.Common;

namespace Lorvolin.RapidConfiguration.Main
{
    /// <summary>
    /// Asks for a password: to open or save an encrypted profile, or for the barcodes. OK returns
    /// OK with the typed text in Password; Cancel returns Cancel.
    /// </summary>
    internal class PasswordDialog : Form
    {
        private readonly IWin32Window owner;
        private readonly ComponentResourceManager myResources;

        private IContainer components = null;
        private Label labelPrompt;
        private TextBox textBoxPassword;
        private RoundedButton roundedButtonOK;
        private RoundedButton roundedButtonCancel;

        internal string Password
        {
            get { return textBoxPassword.Text; }
        }

        internal PasswordDialog(IWin32Window owner)
        {
            InitializeComponent();
            this.owner = owner;
            myResources = new ComponentResourceManager(typeof(PasswordDialog));
            // Enter presses OK and Escape presses Cancel; the DialogResult set on each button ends
            // the dialog with that result.
            AcceptButton = roundedButtonOK;
            CancelButton = roundedButtonCancel;
        }

        internal void SetPasswordType(PasswordType type)
        {
            // The prompt is the string named after the type, e.g. "PromptDecryptSqlDb".
            labelPrompt.Text = myResources.GetString("Prompt" + type);
        }

        internal DialogResult Show(string lastPassword)
        {
            // A null password gives an empty box, and selecting the whole text lets typing replace
            // a filled-in password at once.
            textBoxPassword.Text = lastPassword ?? string.Empty;
            textBoxPassword.SelectAll();
            return ShowDialog(owner);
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
            ComponentResourceManager resources = new ComponentResourceManager(typeof(PasswordDialog));
            labelPrompt = new Label();
            textBoxPassword = new TextBox();
            roundedButtonOK = new RoundedButton();
            roundedButtonCancel = new RoundedButton();
            SuspendLayout();

            resources.ApplyResources(labelPrompt, "labelPrompt");
            labelPrompt.Name = "labelPrompt";

            resources.ApplyResources(textBoxPassword, "textBoxPassword");
            textBoxPassword.Name = "textBoxPassword";
            textBoxPassword.UseSystemPasswordChar = true;

            resources.ApplyResources(roundedButtonOK, "roundedButtonOK");
            roundedButtonOK.DialogResult = DialogResult.OK;
            roundedButtonOK.FlatAppearance.BorderSize = 0;
            roundedButtonOK.ForeColor = System.Drawing.Color.White;
            roundedButtonOK.Name = "roundedButtonOK";

            resources.ApplyResources(roundedButtonCancel, "roundedButtonCancel");
            roundedButtonCancel.DialogResult = DialogResult.Cancel;
            roundedButtonCancel.FlatAppearance.BorderSize = 0;
            roundedButtonCancel.ForeColor = System.Drawing.Color.White;
            roundedButtonCancel.Name = "roundedButtonCancel";

            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(labelPrompt);
            Controls.Add(textBoxPassword);
            Controls.Add(roundedButtonOK);
            Controls.Add(roundedButtonCancel);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            Name = "PasswordDialog";
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
