/*
 * Validates configuration data, turns it into barcode pages through BarcodePrinter, previews one
 * page at a time and prints them all. InitBarcodePanel runs the chain: check the input, get a
 * password from settings or a dialog, then have BarcodePrinter build the pages and refresh the
 * arrows, page label and preview. Print opens the print dialog, and the PrintPage handler walks a
 * 1-based printPageNumber through DrawPage until PageCount is reached. The barcodeInited flag
 * links the two paths: while it is false, a print event only runs A4 setup and cancels the job.
 * Resizing keeps the preview at BarcodePrinter.PrintAspect.
 */
using System;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;

using log4net;

using Lorvolin.RapidConfiguration.Common;
using Lorvolin.RapidConfiguration.Main;
using Lorvolin.RapidConfiguration.Properties;

namespace Lorvolin.RapidConfiguration.Barcode
{
    /// <summary>
    /// バーコードパネル。印刷の初期化、設定も行う
    /// </summary>
    internal class BarcodePanel : UserControl
    {
        #region members
        // ロガー。
        private static readonly ILog LOG = LogManager.GetLogger(typeof(BarcodePanel).Name);

        /// <summary>
        /// 一辺余白
        /// </summary>
        private const int SideEdge = 200;

        /// <summary>リソース</summary>
        private System.ComponentModel.ComponentResourceManager myResources;

        /// <summary>バーコード印刷部品</summary>
        private BarcodePrinter barcodePrinter;

        /// <summary>パスワードダイアログ</summary>
        private PasswordDialog passwordDialog;

        /// <summary>バーコード初期化されたかどうか</summary>
        private bool barcodeInited;

        /// <summary>現在印刷対象となっているページ</summary>
        private int printPageNumber = 0;

        /// <summary>ページ情報表示フォーマット</summary>
        private string pageInfoFormat;

        /// <summary>直前に入力されたバーコードパスワード</summary>
        private string lastPassword;

        /// <summary>
        /// Designer-created controls; InitializeComponent builds and wires them, and the
        /// constructor needs them to exist before it runs.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Panel panelContents;
        private System.Drawing.Printing.PrintDocument printDocument;
        private System.Windows.Forms.PrintDialog printDialog;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanelAll;
        private Lorvolin.RapidConfiguration.Common.ArrowButton arrowButtonPrev;
        private Lorvolin.RapidConfiguration.Common.ArrowButton arrowButtonNext;
        private System.Windows.Forms.Label labelPageInfo;
        #endregion

        #region properties
        /// <summary>
        /// データファイル名。拡張子を除いた名前がバーコード名として使われる。
        /// </summary>
        internal string DataFileName
        {
            get
            {
                // Reads back the name stored in BarcodePrinter, so the value has already been
                // reduced by the setter below.
                return this.barcodePrinter.BarcodeName;
            }
            set
            {
                // An empty value is stored as "" rather than passed to FileManager; any other
                // value becomes the profile name without its extension.
                this.barcodePrinter.BarcodeName = CryptoUtils.IsEmpty(value)
                    ? ""
                    : FileManager.GetProfileNameWithoutExtension(value);
            }
        }
        #endregion

        #region コンストラクタ
        /// <summary>
        /// 構築する。
        /// </summary>
        internal BarcodePanel()
        {
            // Must run first: every control field below is null until it has created them.
            InitializeComponent();

            // 前後の方向を正しく表示するフラグ。
            this.arrowButtonNext.RightArrow = true;
            // Both arrow buttons are the same ArrowButton type, so only this flag decides which
            // way each one points.
            this.arrowButtonPrev.RightArrow = false;

            // リソース取得。
            this.myResources = new System.ComponentModel.ComponentResourceManager(typeof(BarcodePanel));

            // 印刷オブジェクト構築。
            this.barcodePrinter = new BarcodePrinter(this.myResources, this.printDocument);

            // Saves the designer text of the label as the format string before ShowPage overwrites
            // it; read later, the format would be lost and the label would keep its first
            // formatted text.
            this.pageInfoFormat = this.labelPageInfo.Text;
        }
        #endregion

        #region Initial the print dialog
        /// <summary>
        /// Returns false at the first failing step: bad data, a cancelled password dialog, or a
        /// failed barcode build. Only a successful build shows a page.
        /// </summary>
        internal bool InitBarcodePanel(string data, BarcodeType dataType, bool showErrMsg)
        {
            //check inputing data validation first
            if (!this.CheckInputData(data, dataType, showErrMsg))
            {
                return false;
            }

            // get the password
            string password = null;
            // Only null stops here; an empty string goes on as "no password".
            if ((password = this.GetPassword()) == null)
            {
                //user has canceled the barcode print dialog
                return false;
            }

            // create barcodes and initialize the print panel
            return this.InitBarcode(data, dataType, password);
        }

        /// <summary>
        /// Check inputing data validation
        /// </summary>
        /// <returns></returns>
        private bool CheckInputData(string data, BarcodeType dataType, bool showErrMsg)
        {
            // Null data gives null bytes and is then treated like empty data.
            var bytes = data != null ? System.Text.Encoding.UTF8.GetBytes(data) : null;
            // Passes only when the type is Settings and the data encodes to at least one UTF-8
            // byte. Anything else logs a warning and shows the no-data message only when
            // showErrMsg is set.
            if (dataType != BarcodeType.Settings
                || !(bytes != null && bytes.Length > 0))
            {
                //データが無かったらここで終了
                if (showErrMsg)
                {
                    MessageBox.Show(
                        this,
                        this.myResources.GetString("BarcodeNoData", null),
                        this.myResources.GetString("BarcodeTitle", null),
                        MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1, 0);
                }

                LOG.Warn("No input data");
                return false;
            }
            return true;
        }

        /// <summary>
        /// Get Barcode input password from settings and password dialog input
        /// </summary>
        /// <returns>バーコードパスワードが取得できない時はnullが返される </returns>
        private string GetPassword()
        {
            // The settings decide whether the user is asked at all. If not, the default password
            // is used only when it is both allowed and non-null; otherwise "" is returned.
            if (!SettingManager.Me.NeedInputBarcodePassword)
            {
                if (SettingManager.Me.CanUseDefaultBarcodePassword
                    && SettingManager.Me.DefaultBarcodePassword != null)
                {
                    // 画面にパスワード指定項目はない、かつ共通パスワードがBarcodeConfig.xmlで指定されているならそのパスワードとする。
                    return SettingManager.Me.DefaultBarcodePassword;
                }
                // 画面にパスワード指定項目はなく、共通パスワードが指定されていないならパスワードなしと考える。
                return "";
            }
            // The dialog is created once and reused for later calls.
            if (this.passwordDialog == null)
            {
                this.passwordDialog = new PasswordDialog(MainFrame.Me);
                this.passwordDialog.SetPasswordType(PasswordType.EncryptBarcode);
            }

            // Pre-fills the dialog with the last accepted password, which is null on the first
            // call.
            DialogResult result = this.passwordDialog.Show(this.lastPassword);

            if (DialogResult.OK == result)
            {
                // Remembered only on OK, so a cancelled dialog keeps the earlier password for next
                // time.
                this.lastPassword = this.passwordDialog.Password;
                return this.lastPassword;
            }
            else
            {
                // キャンセルの時はnullを返す。
                return null;
            }
        }

        /// <summary>
        /// バーコードを作成する。
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        private bool InitBarcode(string data, BarcodeType dataType, string password)
        {
            // barcodeInited is cleared first and set again only after a successful build, so any
            // failure leaves it false.
            try
            {
                // バーコード初期化フラグ落とす。
                this.barcodeInited = false;

                // ファイルへの印刷を許可しない。
                this.printDialog.AllowPrintToFile = false;

                // TooManyBarcodesException is the only failure that shows a message. Any other
                // exception falls to the outer catch, which only logs it and returns false.
                try
                {
                    // 初期化。
                    this.barcodePrinter.Initial(dataType, data, password);
                }
                catch (TooManyBarcodesException ee)
                {
                    LOG.Error("Can not create barcodes", ee);
                    // ユーザーに起きた出来事を伝える。
                    MessageBox.Show(
                        this,
                        this.myResources.GetString("TooManyBarcodes", null),
                        this.myResources.GetString("BarcodeTitle", null),
                        MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1, 0);

                    // ここで終了。
                    return false;
                }

                // バーコード初期化された。
                this.barcodeInited = true;

                // ページを出力して終了。
                this.ShowPage();
            }
            catch (Exception fatal)
            {
                // Reached as well when ShowPage throws after a successful build, and barcodeInited
                // then stays true.
                LOG.Fatal("Failed to initialize printer page", fatal);

                return false;
            }
            finally
            {
                this.printDialog.AllowPrintToFile = true;
            }

            return true;
        }
        #endregion

        #region Print
        /// <summary>
        /// Open print dialog
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        internal void Print()
        {
            // 印刷ダイアログ表示。
            DialogResult dr = this.printDialog.ShowDialog(MainFrame.Me);

            // Any result other than OK leaves the counter and the document untouched.
            if (DialogResult.OK == dr)
            {
                // 印刷開始。
                this.printPageNumber = 1;
                // A failure while printing is only logged and is not passed to the caller.
                try
                {
                    this.printDocument.Print();
                }
                catch (Exception fatal)
                {
                    LOG.Error("Fatal errors occurred", fatal);
                }
            }
        }
        #endregion

        #region イベントハンドラ
        /// <summary>
        /// 印刷する。
        /// </summary>
        private void printDocument_PrintPage(object sender, PrintPageEventArgs e)
        {
            // 印刷初期化してないなら。
            if (!this.barcodeInited)
            {
                // 初期化してみる。
                this.barcodePrinter.InitForA4Paper(e.Graphics);

                // Marks setup done so the next print event draws pages. Setting Cancel stops this
                // print job, so nothing is printed on this pass.
                this.barcodeInited = true;

                e.Cancel = true;
                return;
            }

            // 印刷の初回に一度だけプリンタとペーパーの情報を出力する。
            if (this.printPageNumber == 1)
            {
                // Gated on page 1 so the printer and paper are logged once per job, not on every
                // page.
                PrinterSettings ps = this.printDocument.PrinterSettings;
                PageSettings pgs = this.printDocument.DefaultPageSettings;
                LOG.InfoFormat(
                    "Print all barcodes with printer {0} using paper {1} {2}",
                    ps.PrinterName, pgs.Landscape ? "Landscape" : "portrait", pgs.PaperSize.Kind);
            }
            // ページの印刷とページ送り。
            this.PrintPage(e);
        }

        /// <summary>
        /// バーコードのページを印刷しページ送りをする。
        /// </summary>
        private void PrintPage(PrintPageEventArgs e)
        {
            // printPageNumber is 1-based and is set to 1 by Print before the job starts.
            LOG.InfoFormat(
                "Print barcode: PageNumber={0}, PageCount={1}", this.printPageNumber, this.barcodePrinter.PageCount);
            // ページをそのまま印刷。
            this.barcodePrinter.DrawPage(e.Graphics, this.printPageNumber);

            // ページを送るか否か。
            if (this.barcodePrinter.PageCount > this.printPageNumber)
            {
                // With PageCount 3, pages 1 and 2 ask for more pages and advance the counter; on
                // page 3, 3 > 3 is false, so the job ends and the counter goes back to 0.
                e.HasMorePages = true;
                this.printPageNumber++;
            }
            else
            {
                e.HasMorePages = false;
                this.printPageNumber = 0;
            }
        }

        /// <summary>
        /// パネルのサイズ変更時。画面に対して最適サイズになるべく寄せる。
        /// </summary>
        private void BarcodePanel_SizeChanged(object sender, EventArgs e)
        {
            // Local copy of the class margin used by the shape test below.
            const int SideEdge = BarcodePanel.SideEdge;

            // 変化後のサイズで計算。
            if (this.Size.Height <= 0 || this.Size.Width <= 0)
            {
                // A zero or negative size, as while the control is collapsed, would give a zero
                // cell and a broken aspect calculation.
                return;
            }

            // Measures the actual table cell that holds the preview, which is the space the
            // preview is fitted into.
            TableLayoutPanelCellPosition posr = this.tableLayoutPanelAll.GetCellPosition(this.panelContents);
            int colw = this.tableLayoutPanelAll.GetColumnWidths()[posr.Column];
            // With SideEdge 200, a 300x600 control gives 300 + 400 = 700 > 600, so the
            // height-first branch is taken; at 300x800 the width-first branch runs.
            int rowh = this.tableLayoutPanelAll.GetRowHeights()[posr.Row];

            // 縦幅は横幅の倍弱。
            if (this.Size.Width + (SideEdge * 2) > this.Size.Height)
            {
                // 横に長いので高さ優先。
                Size bc = new Size((int)(rowh * BarcodePrinter.PrintAspect), rowh);
                // PrintAspect is the width-to-height ratio used for A4 paper. A 400 px row gives a
                // 282 px wide column, fixed as Absolute so the table keeps it.
                this.tableLayoutPanelAll.ColumnStyles[posr.Column]
                    = new ColumnStyle(SizeType.Absolute, bc.Width);
                this.panelContents.Size = bc;
            }
            else
            {
                // 縦に長いので横幅優先。
                Size bc = new Size(colw, (int)(colw / BarcodePrinter.PrintAspect));
                // Fixes the row height from the column width so the preview keeps the print aspect
                // when the panel is tall.
                this.tableLayoutPanelAll.RowStyles[posr.Row]
                    = new RowStyle(SizeType.Absolute, bc.Height);
                this.panelContents.Size = bc;
            }

            // パネルを引き直し。
            this.panelContents.Refresh();
        }

        /// <summary>
        /// リサイズもある。再描画する。
        /// </summary>
        private void panelContents_Paint(object sender, PaintEventArgs e)
        {
            // Uses the same DrawPage as printing, but with -1 in place of a print page number.
            this.barcodePrinter.DrawPage(e.Graphics, -1);
        }

        /// <summary>
        /// バーコードの次へ。
        /// </summary>
        private void arrowButtonNext_Click(object sender, EventArgs e)
        {
            // Moves the printer's own current page, then ShowPage rereads PageNumber to update the
            // buttons and label.
            this.barcodePrinter.Next();
            this.ShowPage();
        }

        /// <summary>
        /// バーコードの前へ。
        /// </summary>
        private void arrowButtonPrev_Click(object sender, EventArgs e)
        {
            this.barcodePrinter.Previous();
            this.ShowPage();
        }
        #endregion

        /// <summary>
        /// ページを表示する。
        /// </summary>
        private void ShowPage()
        {
            // ページが存在するなら移動ボタンを表示する。
            this.arrowButtonPrev.Visible = this.barcodePrinter.PageCount > 1;
            // With 3 pages on page 1, both arrows are visible, Prev is disabled and Next is
            // enabled. With a single page, both are hidden.
            this.arrowButtonPrev.Enabled = this.barcodePrinter.PageNumber > 1;
            this.arrowButtonNext.Visible = this.barcodePrinter.PageCount > 1;
            this.arrowButtonNext.Enabled = this.barcodePrinter.PageNumber < this.barcodePrinter.PageCount;
            this.labelPageInfo.Text = string.Format(null, this.pageInfoFormat,
                this.barcodePrinter.PageNumber, this.barcodePrinter.PageCount);

            // 描画更新。
            this.panelContents.Refresh();
        }

        /// <summary>
        /// Disposes resources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // components is only disposed when not null.
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Places Prev, preview and Next in columns 1 to 3 and the page label in column 4 of row 1,
        /// and hooks Paint, PrintPage, Click and SizeChanged to the handlers above.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources =
                new System.ComponentModel.ComponentResourceManager(typeof(BarcodePanel));
            this.panelContents = new System.Windows.Forms.Panel();
            this.printDocument = new System.Drawing.Printing.PrintDocument();
            this.printDialog = new System.Windows.Forms.PrintDialog();
            this.tableLayoutPanelAll = new System.Windows.Forms.TableLayoutPanel();
            this.arrowButtonNext = new Lorvolin.RapidConfiguration.Common.ArrowButton();
            this.arrowButtonPrev = new Lorvolin.RapidConfiguration.Common.ArrowButton();
            this.labelPageInfo = new System.Windows.Forms.Label();
            this.tableLayoutPanelAll.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelContents
            // 
            resources.ApplyResources(this.panelContents, "panelContents");
            this.panelContents.BackColor = System.Drawing.Color.White;
            this.panelContents.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panelContents.Name = "panelContents";
            this.panelContents.Paint += new System.Windows.Forms.PaintEventHandler(this.panelContents_Paint);
            // 
            // printDocument
            // 
            this.printDocument.PrintPage += new System.Drawing.Printing.PrintPageEventHandler(this.printDocument_PrintPage);
            // 
            // printDialog
            // 
            this.printDialog.Document = this.printDocument;
            this.printDialog.UseEXDialog = true;
            // 
            // tableLayoutPanelAll
            // 
            resources.ApplyResources(this.tableLayoutPanelAll, "tableLayoutPanelAll");
            this.tableLayoutPanelAll.Controls.Add(this.panelContents, 2, 1);
            this.tableLayoutPanelAll.Controls.Add(this.arrowButtonNext, 3, 1);
            this.tableLayoutPanelAll.Controls.Add(this.arrowButtonPrev, 1, 1);
            this.tableLayoutPanelAll.Controls.Add(this.labelPageInfo, 4, 1);
            this.tableLayoutPanelAll.Name = "tableLayoutPanelAll";
            // 
            // arrowButtonNext
            // 
            resources.ApplyResources(this.arrowButtonNext, "arrowButtonNext");
            this.arrowButtonNext.BackgroundImage = global::Lorvolin.RapidConfiguration.Properties.Resources.RightArrowFace;
            this.arrowButtonNext.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.arrowButtonNext.FlatAppearance.BorderSize = 0;
            this.arrowButtonNext.ForeColor = System.Drawing.Color.White;
            this.arrowButtonNext.Name = "arrowButtonNext";
            this.arrowButtonNext.UseVisualStyleBackColor = true;
            this.arrowButtonNext.Click += new System.EventHandler(this.arrowButtonNext_Click);
            // 
            // arrowButtonPrev
            // 
            resources.ApplyResources(this.arrowButtonPrev, "arrowButtonPrev");
            this.arrowButtonPrev.BackgroundImage = global::Lorvolin.RapidConfiguration.Properties.Resources.LeftArrowFace;
            this.arrowButtonPrev.FlatAppearance.BorderSize = 0;
            this.arrowButtonPrev.ForeColor = System.Drawing.Color.White;
            this.arrowButtonPrev.Name = "arrowButtonPrev";
            this.arrowButtonPrev.UseVisualStyleBackColor = true;
            this.arrowButtonPrev.Click += new System.EventHandler(this.arrowButtonPrev_Click);
            // 
            // labelPageInfo
            // 
            resources.ApplyResources(this.labelPageInfo, "labelPageInfo");
            this.labelPageInfo.Name = "labelPageInfo";
            // 
            // BarcodePanel
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.tableLayoutPanelAll);
            this.Name = "BarcodePanel";
            this.SizeChanged += new System.EventHandler(this.BarcodePanel_SizeChanged);
            this.tableLayoutPanelAll.ResumeLayout(false);
            this.tableLayoutPanelAll.PerformLayout();
            this.ResumeLayout(false);

        }
    }
}
