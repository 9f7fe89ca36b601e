namespace Lorvolin.RapidConfiguration.Profile
{
  partial class ProfilePanel
  {
    private System.ComponentModel.IContainer components;
    private System.Windows.Forms.Panel panelContents;
    private System.Windows.Forms.Panel panelTitle;
    private System.Windows.Forms.Label labelEditTitle;
    private System.Windows.Forms.Panel panelTitleLine;
    private System.Windows.Forms.SaveFileDialog saveFileDialog;
    private System.Windows.Forms.Label labelFileName;
    private System.Windows.Forms.Label labelBarcodeTitle;
    private System.Windows.Forms.Panel panelButtons;
    private System.Windows.Forms.Panel panelBottomLine;
    private Common.RoundedButton buttonBarcode;
    private Common.RoundedButton buttonEdit;
    private System.Windows.Forms.TableLayoutPanel tableLayoutPanel;
    private System.Windows.Forms.Label labelNoData;
    private Barcode.BarcodePanel barcodePanel;
    private InputPanel inputPanel;
    private System.Windows.Forms.FlowLayoutPanel flowLayoutPanelLeft;
    private System.Windows.Forms.FlowLayoutPanel flowLayoutPanelRight;
    private Common.RoundedButton buttonPrint;
    private Common.RoundedButton buttonSaveAs;
    private Common.RoundedButton buttonSave;
    private Common.RoundedButton buttonDiscard;

    /// <summary> 
    /// 使用中のリソースをすべてクリーンアップします。
    /// </summary>
    /// <param name="disposing">マネージリソースを破棄する場合は true を指定し、その他の場合は false を指定します。</param>
    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #region コンポーネント デザイナで生成されたコード

    /// <summary> 
    /// デザイナ サポートに必要なメソッドです。このメソッドの内容を 
    /// コード エディタで変更しないでください。
    /// </summary>
    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ProfilePanel));
      this.panelContents = new System.Windows.Forms.Panel();
      this.barcodePanel = new Lorvolin.RapidConfiguration.Barcode.BarcodePanel();
      this.inputPanel = new Lorvolin.RapidConfiguration.Profile.InputPanel();
      this.panelTitle = new System.Windows.Forms.Panel();
      this.labelFileName = new System.Windows.Forms.Label();
      this.labelBarcodeTitle = new System.Windows.Forms.Label();
      this.labelEditTitle = new System.Windows.Forms.Label();
      this.panelTitleLine = new System.Windows.Forms.Panel();
      this.saveFileDialog = new System.Windows.Forms.SaveFileDialog();
      this.panelButtons = new System.Windows.Forms.Panel();
      this.flowLayoutPanelRight = new System.Windows.Forms.FlowLayoutPanel();
      this.buttonDiscard = new Lorvolin.RapidConfiguration.Common.RoundedButton();
      this.buttonSave = new Lorvolin.RapidConfiguration.Common.RoundedButton();
      this.buttonSaveAs = new Lorvolin.RapidConfiguration.Common.RoundedButton();
      this.buttonPrint = new Lorvolin.RapidConfiguration.Common.RoundedButton();
      this.flowLayoutPanelLeft = new System.Windows.Forms.FlowLayoutPanel();
      this.buttonEdit = new Lorvolin.RapidConfiguration.Common.RoundedButton();
      this.buttonBarcode = new Lorvolin.RapidConfiguration.Common.RoundedButton();
      this.panelBottomLine = new System.Windows.Forms.Panel();
      this.tableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
      this.labelNoData = new System.Windows.Forms.Label();
      this.panelContents.SuspendLayout();
      this.panelTitle.SuspendLayout();
      this.panelButtons.SuspendLayout();
      this.flowLayoutPanelRight.SuspendLayout();
      this.flowLayoutPanelLeft.SuspendLayout();
      this.tableLayoutPanel.SuspendLayout();
      this.SuspendLayout();
      // 
      // panelContents
      // 
      this.panelContents.Controls.Add(this.barcodePanel);
      this.panelContents.Controls.Add(this.inputPanel);
      resources.ApplyResources(this.panelContents, "panelContents");
      this.panelContents.Name = "panelContents";
      this.panelContents.TabStop = true;
      // 
      // barcodePanel
      // 
      this.barcodePanel.BackColor = System.Drawing.Color.White;
      resources.ApplyResources(this.barcodePanel, "barcodePanel");
      this.barcodePanel.Name = "barcodePanel";
      // 
      // inputPanel
      // 
      resources.ApplyResources(this.inputPanel, "inputPanel");
      this.inputPanel.Name = "inputPanel";
      // 
      // panelTitle
      // 
      this.panelTitle.Controls.Add(this.labelFileName);
      this.panelTitle.Controls.Add(this.labelBarcodeTitle);
      this.panelTitle.Controls.Add(this.labelEditTitle);
      resources.ApplyResources(this.panelTitle, "panelTitle");
      this.panelTitle.Name = "panelTitle";
      // 
      // labelFileName
      // 
      resources.ApplyResources(this.labelFileName, "labelFileName");
      this.labelFileName.ForeColor = System.Drawing.Color.DimGray;
      this.labelFileName.Name = "labelFileName";
      // 
      // labelBarcodeTitle
      // 
      resources.ApplyResources(this.labelBarcodeTitle, "labelBarcodeTitle");
      this.labelBarcodeTitle.ForeColor = System.Drawing.SystemColors.ControlText;
      this.labelBarcodeTitle.Name = "labelBarcodeTitle";
      // 
      // labelEditTitle
      // 
      resources.ApplyResources(this.labelEditTitle, "labelEditTitle");
      this.labelEditTitle.ForeColor = System.Drawing.SystemColors.ControlText;
      this.labelEditTitle.Name = "labelEditTitle";
      // 
      // panelTitleLine
      // 
      this.panelTitleLine.BackColor = System.Drawing.Color.Gainsboro;
      resources.ApplyResources(this.panelTitleLine, "panelTitleLine");
      this.panelTitleLine.Name = "panelTitleLine";
      // 
      // saveFileDialog
      // 
      resources.ApplyResources(this.saveFileDialog, "saveFileDialog");
      this.saveFileDialog.SupportMultiDottedExtensions = true;
      // 
      // panelButtons
      // 
      this.panelButtons.Controls.Add(this.flowLayoutPanelRight);
      this.panelButtons.Controls.Add(this.flowLayoutPanelLeft);
      resources.ApplyResources(this.panelButtons, "panelButtons");
      this.panelButtons.Name = "panelButtons";
      this.panelButtons.TabStop = true;
      // 
      // flowLayoutPanelRight
      // 
      this.flowLayoutPanelRight.Controls.Add(this.buttonDiscard);
      this.flowLayoutPanelRight.Controls.Add(this.buttonSave);
      this.flowLayoutPanelRight.Controls.Add(this.buttonSaveAs);
      this.flowLayoutPanelRight.Controls.Add(this.buttonPrint);
      resources.ApplyResources(this.flowLayoutPanelRight, "flowLayoutPanelRight");
      this.flowLayoutPanelRight.Name = "flowLayoutPanelRight";
      // 
      // buttonDiscard
      // 
      resources.ApplyResources(this.buttonDiscard, "buttonDiscard");
      this.buttonDiscard.FlatAppearance.BorderSize = 0;
      this.buttonDiscard.ForeColor = System.Drawing.Color.White;
      this.buttonDiscard.Name = "buttonDiscard";
      this.buttonDiscard.UseVisualStyleBackColor = true;
      this.buttonDiscard.Click += new System.EventHandler(this.buttonDiscard_Click);
      // 
      // buttonSave
      // 
      resources.ApplyResources(this.buttonSave, "buttonSave");
      this.buttonSave.FlatAppearance.BorderSize = 0;
      this.buttonSave.ForeColor = System.Drawing.Color.White;
      this.buttonSave.Name = "buttonSave";
      this.buttonSave.UseVisualStyleBackColor = true;
      this.buttonSave.Click += new System.EventHandler(this.buttonSave_Click);
      // 
      // buttonSaveAs
      // 
      resources.ApplyResources(this.buttonSaveAs, "buttonSaveAs");
      this.buttonSaveAs.FlatAppearance.BorderSize = 0;
      this.buttonSaveAs.ForeColor = System.Drawing.Color.White;
      this.buttonSaveAs.Name = "buttonSaveAs";
      this.buttonSaveAs.UseVisualStyleBackColor = true;
      this.buttonSaveAs.Click += new System.EventHandler(this.buttonSaveAs_Click);
      // 
      // buttonPrint
      // 
      resources.ApplyResources(this.buttonPrint, "buttonPrint");
      this.buttonPrint.FlatAppearance.BorderSize = 0;
      this.buttonPrint.ForeColor = System.Drawing.Color.White;
      this.buttonPrint.Name = "buttonPrint";
      this.buttonPrint.UseVisualStyleBackColor = true;
      this.buttonPrint.Click += new System.EventHandler(this.buttonPrint_Click);
      // 
      // flowLayoutPanelLeft
      // 
      this.flowLayoutPanelLeft.Controls.Add(this.buttonEdit);
      this.flowLayoutPanelLeft.Controls.Add(this.buttonBarcode);
      resources.ApplyResources(this.flowLayoutPanelLeft, "flowLayoutPanelLeft");
      this.flowLayoutPanelLeft.Name = "flowLayoutPanelLeft";
      // 
      // buttonEdit
      // 
      resources.ApplyResources(this.buttonEdit, "buttonEdit");
      this.buttonEdit.FlatAppearance.BorderSize = 0;
      this.buttonEdit.ForeColor = System.Drawing.Color.White;
      this.buttonEdit.Name = "buttonEdit";
      this.buttonEdit.UseVisualStyleBackColor = true;
      this.buttonEdit.Click += new System.EventHandler(this.buttonEdit_Click);
      // 
      // buttonBarcode
      // 
      resources.ApplyResources(this.buttonBarcode, "buttonBarcode");
      this.buttonBarcode.FlatAppearance.BorderSize = 0;
      this.buttonBarcode.ForeColor = System.Drawing.Color.White;
      this.buttonBarcode.Name = "buttonBarcode";
      this.buttonBarcode.UseVisualStyleBackColor = true;
      this.buttonBarcode.Click += new System.EventHandler(this.buttonBarcode_Click);
      // 
      // panelBottomLine
      // 
      this.panelBottomLine.BackColor = System.Drawing.Color.Gainsboro;
      resources.ApplyResources(this.panelBottomLine, "panelBottomLine");
      this.panelBottomLine.Name = "panelBottomLine";
      // 
      // tableLayoutPanel
      // 
      this.tableLayoutPanel.BackColor = System.Drawing.Color.White;
      resources.ApplyResources(this.tableLayoutPanel, "tableLayoutPanel");
      this.tableLayoutPanel.Controls.Add(this.labelNoData, 1, 1);
      this.tableLayoutPanel.Name = "tableLayoutPanel";
      // 
      // labelNoData
      // 
      resources.ApplyResources(this.labelNoData, "labelNoData");
      this.labelNoData.Name = "labelNoData";
      // 
      // ProfilePanel
      // 
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this.tableLayoutPanel);
      this.Controls.Add(this.panelContents);
      this.Controls.Add(this.panelBottomLine);
      this.Controls.Add(this.panelButtons);
      this.Controls.Add(this.panelTitleLine);
      this.Controls.Add(this.panelTitle);
      this.Name = "ProfilePanel";
      this.panelContents.ResumeLayout(false);
      this.panelContents.PerformLayout();
      this.panelTitle.ResumeLayout(false);
      this.panelTitle.PerformLayout();
      this.panelButtons.ResumeLayout(false);
      this.flowLayoutPanelRight.ResumeLayout(false);
      this.flowLayoutPanelLeft.ResumeLayout(false);
      this.flowLayoutPanelLeft.PerformLayout();
      this.tableLayoutPanel.ResumeLayout(false);
      this.tableLayoutPanel.PerformLayout();
      this.ResumeLayout(false);

    #endregion
    }
  }
}
