using Lorvolin.RapidConfiguration.Common;

namespace Lorvolin.RapidConfiguration.Main
{
    partial class AuthForm
    {
        /// <summary>
        /// 必要なデザイナー変数です。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 使用中のリソースをすべてクリーンアップします。
        /// </summary>
        /// <param name="disposing">マネージド リソースを破棄する場合は true を指定し、その他の場合は false を指定します。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region コンポーネント デザイナーで生成されたコード

        /// <summary>
        /// デザイナー サポートに必要なメソッドです。このメソッドの内容を
        /// コード エディターで変更しないでください。
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AuthForm));
            this.labelDescription = new System.Windows.Forms.Label();
            this.labelUnlock = new System.Windows.Forms.Label();
            this.panelHeader = new System.Windows.Forms.Panel();
            this.groupBoxUnlock = new System.Windows.Forms.GroupBox();
            this.roundedButtonAuth = new RoundedButton();
            this.textBoxPassword = new System.Windows.Forms.TextBox();
            this.groupBoxCert = new System.Windows.Forms.GroupBox();
            this.roundedButtonMakeAuth = new RoundedButton();
            this.textBoxCertFile = new System.Windows.Forms.TextBox();
            this.labelMakeCert = new System.Windows.Forms.Label();
            this.panelSpace = new System.Windows.Forms.Panel();
            this.panelHeader.SuspendLayout();
            this.groupBoxUnlock.SuspendLayout();
            this.groupBoxCert.SuspendLayout();
            this.SuspendLayout();
            // 
            // labelDescription
            // 
            resources.ApplyResources(this.labelDescription, "labelDescription");
            this.labelDescription.Name = "labelDescription";
            // 
            // labelUnlock
            // 
            resources.ApplyResources(this.labelUnlock, "labelUnlock");
            this.labelUnlock.Name = "labelUnlock";
            // 
            // panelHeader
            // 
            this.panelHeader.Controls.Add(this.labelDescription);
            resources.ApplyResources(this.panelHeader, "panelHeader");
            this.panelHeader.Name = "panelHeader";
            // 
            // groupBoxUnlock
            // 
            this.groupBoxUnlock.Controls.Add(this.roundedButtonAuth);
            this.groupBoxUnlock.Controls.Add(this.textBoxPassword);
            this.groupBoxUnlock.Controls.Add(this.labelUnlock);
            resources.ApplyResources(this.groupBoxUnlock, "groupBoxUnlock");
            this.groupBoxUnlock.Name = "groupBoxUnlock";
            this.groupBoxUnlock.TabStop = false;
            // 
            // roundedButtonAuth
            // 
            resources.ApplyResources(this.roundedButtonAuth, "roundedButtonAuth");
            this.roundedButtonAuth.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.roundedButtonAuth.FlatAppearance.BorderSize = 0;
            this.roundedButtonAuth.ForeColor = System.Drawing.Color.White;
            this.roundedButtonAuth.Name = "roundedButtonAuth";
            this.roundedButtonAuth.UseVisualStyleBackColor = true;
            this.roundedButtonAuth.Click += new System.EventHandler(this.roundedButtonAuth_Click);
            // 
            // textBoxPassword
            // 
            resources.ApplyResources(this.textBoxPassword, "textBoxPassword");
            this.textBoxPassword.Name = "textBoxPassword";
            this.textBoxPassword.TextChanged += new System.EventHandler(this.textBoxPassword_TextChanged);
            // 
            // groupBoxCert
            // 
            this.groupBoxCert.Controls.Add(this.roundedButtonMakeAuth);
            this.groupBoxCert.Controls.Add(this.textBoxCertFile);
            this.groupBoxCert.Controls.Add(this.labelMakeCert);
            resources.ApplyResources(this.groupBoxCert, "groupBoxCert");
            this.groupBoxCert.Name = "groupBoxCert";
            this.groupBoxCert.TabStop = false;
            // 
            // roundedButtonMakeAuth
            // 
            resources.ApplyResources(this.roundedButtonMakeAuth, "roundedButtonMakeAuth");
            this.roundedButtonMakeAuth.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.roundedButtonMakeAuth.FlatAppearance.BorderSize = 0;
            this.roundedButtonMakeAuth.ForeColor = System.Drawing.Color.White;
            this.roundedButtonMakeAuth.Name = "roundedButtonMakeAuth";
            this.roundedButtonMakeAuth.UseVisualStyleBackColor = true;
            this.roundedButtonMakeAuth.Click += new System.EventHandler(this.roundedButtonMakeAuth_Click);
            // 
            // textBoxCertFile
            // 
            resources.ApplyResources(this.textBoxCertFile, "textBoxCertFile");
            this.textBoxCertFile.Name = "textBoxCertFile";
            this.textBoxCertFile.ReadOnly = true;
            // 
            // labelMakeCert
            // 
            resources.ApplyResources(this.labelMakeCert, "labelMakeCert");
            this.labelMakeCert.Name = "labelMakeCert";
            // 
            // panelSpace
            // 
            resources.ApplyResources(this.panelSpace, "panelSpace");
            this.panelSpace.Name = "panelSpace";
            // 
            // AuthForm
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.groupBoxCert);
            this.Controls.Add(this.panelSpace);
            this.Controls.Add(this.groupBoxUnlock);
            this.Controls.Add(this.panelHeader);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.Name = "AuthForm";
            this.panelHeader.ResumeLayout(false);
            this.panelHeader.PerformLayout();
            this.groupBoxUnlock.ResumeLayout(false);
            this.groupBoxUnlock.PerformLayout();
            this.groupBoxCert.ResumeLayout(false);
            this.groupBoxCert.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion
        private System.Windows.Forms.Label labelDescription;
        private System.Windows.Forms.Label labelUnlock;
        private System.Windows.Forms.GroupBox groupBoxUnlock;
        private System.Windows.Forms.Panel panelHeader;
        private System.Windows.Forms.TextBox textBoxPassword;
        private RoundedButton roundedButtonAuth;
        private System.Windows.Forms.GroupBox groupBoxCert;
        private System.Windows.Forms.Panel panelSpace;
        private System.Windows.Forms.Label labelMakeCert;
        private RoundedButton roundedButtonMakeAuth;
        private System.Windows.Forms.TextBox textBoxCertFile;
    }
}
