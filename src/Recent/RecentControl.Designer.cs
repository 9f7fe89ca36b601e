using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
namespace Lorvolin.RapidConfiguration.Recent
{
    partial class RecentControl
    {
        /// <summary>
        /// 必要なデザイナ変数です。
        /// </summary>
        private IContainer components = null;

        private ComponentResourceManager myResources = null;

        #region コンポーネント デザイナで生成されたコード

        /// <summary>
        /// デザイナ サポートに必要なメソッドです。このメソッドの内容を
        /// コード エディタで変更しないでください。
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(RecentControl));
            linkFileName = new LinkLabel();
            linkDelete = new LinkLabel();
            panelBottomLine = new Panel();
            textBoxFullPath = new TextBox();
            labelTimestamp = new Label();
            labelLineNumber = new Label();
            tableLayoutPanel = new TableLayoutPanel();
            tableLayoutPanel.SuspendLayout();
            SuspendLayout();
            //
            // linkFileName
            //
            linkFileName.AutoEllipsis = true;
            resources.ApplyResources(linkFileName, "linkFileName");
            linkFileName.Name = "linkFileName";
            linkFileName.TabStop = true;
            linkFileName.LinkClicked += linkFileName_LinkClicked;
            //
            // linkDelete
            //
            resources.ApplyResources(linkDelete, "linkDelete");
            linkDelete.Name = "linkDelete";
            linkDelete.TabStop = true;
            linkDelete.LinkClicked += linkDelete_LinkClicked;
            //
            // panelBottomLine
            //
            panelBottomLine.BackColor = SystemColors.ButtonFace;
            tableLayoutPanel.SetColumnSpan(panelBottomLine, 4);
            resources.ApplyResources(panelBottomLine, "panelBottomLine");
            panelBottomLine.Name = "panelBottomLine";
            //
            // textBoxFullPath
            //
            textBoxFullPath.BackColor = SystemColors.Control;
            textBoxFullPath.BorderStyle = BorderStyle.None;
            tableLayoutPanel.SetColumnSpan(textBoxFullPath, 3);
            resources.ApplyResources(textBoxFullPath, "textBoxFullPath");
            textBoxFullPath.ForeColor = Color.DimGray;
            textBoxFullPath.Name = "textBoxFullPath";
            textBoxFullPath.ReadOnly = true;
            //
            // labelTimestamp
            //
            resources.ApplyResources(labelTimestamp, "labelTimestamp");
            labelTimestamp.ForeColor = Color.DimGray;
            labelTimestamp.Name = "labelTimestamp";
            //
            // labelLineNumber
            //
            resources.ApplyResources(labelLineNumber, "labelLineNumber");
            labelLineNumber.Name = "labelLineNumber";
            tableLayoutPanel.SetRowSpan(labelLineNumber, 3);
            //
            // tableLayoutPanel
            //
            resources.ApplyResources(tableLayoutPanel, "tableLayoutPanel");
            tableLayoutPanel.Controls.Add(labelLineNumber, 0, 0);
            tableLayoutPanel.Controls.Add(linkFileName, 1, 1);
            tableLayoutPanel.Controls.Add(labelTimestamp, 2, 1);
            tableLayoutPanel.Controls.Add(linkDelete, 3, 1);
            tableLayoutPanel.Controls.Add(textBoxFullPath, 1, 2);
            tableLayoutPanel.Controls.Add(panelBottomLine, 0, 3);
            tableLayoutPanel.Name = "tableLayoutPanel";
            //
            // RecentControl
            //
            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(tableLayoutPanel);
            Name = "RecentControl";
            tableLayoutPanel.ResumeLayout(false);
            tableLayoutPanel.PerformLayout();
            ResumeLayout(false);
        }
        #endregion

        private LinkLabel linkDelete;
        private Panel panelBottomLine;
        private Label labelTimestamp;
        private TextBox textBoxFullPath;
        private LinkLabel linkFileName;
        private Label labelLineNumber;
        private TableLayoutPanel tableLayoutPanel;
    }
}
