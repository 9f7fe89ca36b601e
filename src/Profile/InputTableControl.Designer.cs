namespace Lorvolin.RapidConfiguration.Profile
{
  partial class InputTableControl
  {
    /// <summary> 
    /// 必要なデザイナー変数です。
    /// </summary>
    private System.ComponentModel.IContainer components = null;

    /// <summary> 
    /// 使用中のリソースをすべてクリーンアップします。
    /// </summary>
    /// <param name="disposing">マネージ リソースを破棄する場合は true を指定し、その他の場合は false を指定します。</param>
    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      if (disposing && (makingGroupTimer != null))
      {
        makingGroupTimer.Dispose();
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
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(InputTableControl));
      this.panelHeader = new System.Windows.Forms.Panel();
      this.linkLabelReset = new System.Windows.Forms.LinkLabel();
      this.checkBoxUse = new System.Windows.Forms.CheckBox();
      this.labelDescription = new System.Windows.Forms.Label();
      this.labelNoData = new System.Windows.Forms.Label();
      this.tableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
      this.panelContents = new System.Windows.Forms.Panel();
      this.panelHeader.SuspendLayout();
      this.tableLayoutPanel.SuspendLayout();
      this.SuspendLayout();
      // 
      // panelHeader
      // 
      resources.ApplyResources(this.panelHeader, "panelHeader");
      this.panelHeader.Controls.Add(this.linkLabelReset);
      this.panelHeader.Controls.Add(this.checkBoxUse);
      this.panelHeader.Name = "panelHeader";
      this.panelHeader.TabStop = true;
      // 
      // linkLabelReset
      // 
      resources.ApplyResources(this.linkLabelReset, "linkLabelReset");
      this.linkLabelReset.Name = "linkLabelReset";
      this.linkLabelReset.TabStop = true;
      this.linkLabelReset.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabelReset_LinkClicked);
      // 
      // checkBoxUse
      // 
      resources.ApplyResources(this.checkBoxUse, "checkBoxUse");
      this.checkBoxUse.Checked = true;
      this.checkBoxUse.CheckState = System.Windows.Forms.CheckState.Checked;
      this.checkBoxUse.Name = "checkBoxUse";
      this.checkBoxUse.UseVisualStyleBackColor = true;
      // 
      // labelDescription
      // 
      this.labelDescription.AutoEllipsis = true;
      resources.ApplyResources(this.labelDescription, "labelDescription");
      this.labelDescription.Name = "labelDescription";
      this.labelDescription.UseMnemonic = false;
      // 
      // labelNoData
      // 
      resources.ApplyResources(this.labelNoData, "labelNoData");
      this.labelNoData.Name = "labelNoData";
      // 
      // tableLayoutPanel
      // 
      resources.ApplyResources(this.tableLayoutPanel, "tableLayoutPanel");
      this.tableLayoutPanel.Controls.Add(this.labelNoData, 1, 1);
      this.tableLayoutPanel.Name = "tableLayoutPanel";
      // 
      // panelContents
      // 
      resources.ApplyResources(this.panelContents, "panelContents");
      this.panelContents.Name = "panelContents";
      this.panelContents.TabStop = true;
      // 
      // InputTableControl
      // 
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.BackColor = System.Drawing.Color.White;
      this.Controls.Add(this.panelContents);
      this.Controls.Add(this.tableLayoutPanel);
      this.Controls.Add(this.panelHeader);
      this.Controls.Add(this.labelDescription);
      this.Name = "InputTableControl";
      this.panelHeader.ResumeLayout(false);
      this.panelHeader.PerformLayout();
      this.tableLayoutPanel.ResumeLayout(false);
      this.tableLayoutPanel.PerformLayout();
      this.ResumeLayout(false);
      this.PerformLayout();

    }

		#endregion

    private System.Windows.Forms.Panel panelHeader;
    private System.Windows.Forms.Label labelDescription;
    private System.Windows.Forms.CheckBox checkBoxUse;
    private System.Windows.Forms.LinkLabel linkLabelReset;
    private System.Windows.Forms.TableLayoutPanel tableLayoutPanel;
    private System.Windows.Forms.Label labelNoData;
    private System.Windows.Forms.Panel panelContents;
  }
}
