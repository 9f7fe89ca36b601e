/*
 * A modal options dialog that copies the values held by SettingManager.Me into controls on four
 * tabs: barcode, logging, reboot and table order. OK copies them back and closes. Cancel closes
 * without saving anything. The constructor must run InitializeComponent before any field is used,
 * because that method creates every control and wires every event handler. The order tab keeps a
 * list box of SchemeManager's scheme tables that the user reorders with arrow buttons. On save,
 * that order becomes a comma-separated staging order string, and the scheme tables are re-sorted
 * only when the string differs from the stored one.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;
using System.Windows.Forms;
using log4net;
using Lorvolin.RapidConfiguration.Common;
using Lorvolin.RapidConfiguration.Profile;

namespace Lorvolin.RapidConfiguration.Main
{
    public class SettingForm : Form
    {
        /// <summary>
        /// Container handed to Dispose; it is disposed only when it is non-null.
        /// </summary>
        private IContainer components;
        private Panel panelButtons;
        private RoundedButton roundedButtonOK;
        private Panel panelCancel;
        private RoundedButton roundedButtonCancel;
        private TabControl tabControlOption;
        private TabPage barcode;
        private GroupBox groupBoxPassword;
        private CheckBox checkBoxBarcodeInputPass;
        private CheckBox checkBoxBarcodeUseDefault;
        private TextBox textBoxBarcodeDefaultPass;
        private CheckBox checkBoxBarcodeShowPass;
        private TabPage reboot;
        private TabPage logging;
        private GroupBox groupBoxLogOutput;
        private CheckBox checkBoxEnableLog;
        private GroupBox groupBoxShowLog;
        private Label labelShowLog;
        private TextBox textBoxLogViewer;
        private Button buttonLogViewer;
        private Button buttonShowLog;
        private GroupBox groupBoxReboot;
        private Label labelReboot;
        private RadioButton radioButtonNoReboot;
        private RadioButton radioButtonAutoReboot;
        private RadioButton radioButtonAlwaysReboot;
        private OpenFileDialog openFileDialogLogViewer;
        /// <summary>
        /// One static logger, named after the class, shared by every handler for both load and save
        /// messages.
        /// </summary>
        private static readonly ILog LOG = LogManager.GetLogger(typeof(SettingForm).Name);

        private TabPage order;
        /// <summary>
        /// Holds the SchemeTable objects themselves, so the save handler can cast each item back
        /// and read its Name.
        /// </summary>
        private ListBox listBoxTables;
        private ArrowButton arrowButtonUp;
        private ArrowButton arrowButtonDown;
        private CheckBox checkBoxUseStagingOrder;
        private Label labelOrderDes;
        private GroupBox groupBoxStagingOrder;

        private GroupBox groupCapacity;
        private Label labelCapacity;
        private RadioButton radioButtonCapacityMiddle;
        private RadioButton radioButtonCapacityLarge;
        private RadioButton radioButtonCapacitySmall;
        private GroupBox groupBarcodeType;
        private RadioButton radioButtonTypeCode128;
        private RadioButton radioButtonTypePDF417;
        private RadioButton radioButtonTypeQRCode;
        public SettingForm()
        {
            InitializeComponent();
            // Escape presses the cancel button, which has DialogResult.Cancel, so the form closes
            // without running roundedButtonOK_Click.
            CancelButton = roundedButtonCancel;

            SettingManager sm = SettingManager.Me;

            checkBoxBarcodeInputPass.Checked = sm.NeedInputBarcodePassword;
            checkBoxBarcodeUseDefault.Checked = sm.CanUseDefaultBarcodePassword;
            textBoxBarcodeDefaultPass.Text = sm.DefaultBarcodePassword;
            // The password box and the show-password box are usable only while a default password
            // is allowed; checkBoxBarcodeUseDefault_Click keeps them in step later.
            textBoxBarcodeDefaultPass.Enabled = checkBoxBarcodeUseDefault.Checked;
            checkBoxBarcodeShowPass.Enabled = checkBoxBarcodeUseDefault.Checked;
            LOG.InfoFormat("Show barcode settings: Show input password form={0}, Use default password={1}",
                sm.NeedInputBarcodePassword, sm.CanUseDefaultBarcodePassword);

            SettingManager.BarcodeSymbolType symbol = sm.BarcodeSymbol;
			// Any symbol value other than PDF417 or CODE128 selects QR Code, so exactly one radio
			// button ends up checked.
			switch (symbol) {
			case SettingManager.BarcodeSymbolType.PDF417:
				radioButtonTypePDF417.Checked = true;
				break;
			case SettingManager.BarcodeSymbolType.CODE128:
				radioButtonTypeCode128.Checked = true;
				break;
			default:
                radioButtonTypeQRCode.Checked = true;
                break;
            }
			LOG.InfoFormat ("Show barcode symbol type settings: {0}", symbol);

			SettingManager.BarcodeCapacity level = sm.BarcodeLevel;
			// Any capacity other than Middle or Small selects Large.
			switch (level) {
			case SettingManager.BarcodeCapacity.Middle:
				radioButtonCapacityMiddle.Checked = true;
				break;
			case SettingManager.BarcodeCapacity.Small:
				radioButtonCapacitySmall.Checked = true;
				break;
			default:
				radioButtonCapacityLarge.Checked = true;
				break;
			}
			LOG.InfoFormat ("Show barcode capacity settings: {0}", level);

            checkBoxEnableLog.Checked = sm.IsLoggingEnabled;
            textBoxLogViewer.Text = sm.LoggingViewerProgram;
            // Show-log is enabled only when LoggingManager reports an existing log.
            buttonShowLog.Enabled = LoggingManager.HasLog();
            // The file dialog opens in the configured viewer's folder, or in Common Program Files
            // when no viewer is set.
            if (!CryptoUtils.IsEmpty(sm.LoggingViewerProgram))
            {
                openFileDialogLogViewer.InitialDirectory = Path.GetDirectoryName(sm.LoggingViewerProgram);
            }
            else
            {
                openFileDialogLogViewer.InitialDirectory = Environment.GetFolderPath(
                    Environment.SpecialFolder.CommonProgramFiles);
            }
            LOG.InfoFormat("Show logging settings: Enable log output={0}, Log viewer={1}",
                checkBoxEnableLog.Checked, sm.LoggingViewerProgram);

			SettingManager.DeviceRebootType reboot = sm.DeviceReboot;
			// Any reboot value other than Auto or Always selects the no-reboot button.
			switch (reboot) {
			case SettingManager.DeviceRebootType.Auto:
				radioButtonAutoReboot.Checked = true;
				break;
			case SettingManager.DeviceRebootType.Always:
                radioButtonAlwaysReboot.Checked = true;
                break;
            default:
                radioButtonNoReboot.Checked = true;
                break;
            }
			LOG.InfoFormat ("Show device reboot settings: {0}", sm.DeviceReboot);

			arrowButtonUp.HorizontalArrow = false;
			arrowButtonUp.UpArrow = true;
			arrowButtonDown.HorizontalArrow = false;
			arrowButtonDown.UpArrow = false;
			// List order starts as the scheme's current table order, which is also the order saved
			// if the user moves nothing.
			foreach (SchemeTable table in SchemeManager.Scheme.SchemeTables) {
				listBoxTables.Items.Add (table);
			}
			// Sets the arrow buttons for the initial selection. It must come before the call
			// below, which may then disable the list and both arrows.
			listBoxTables_SelectedIndexChanged (null, null);

			checkBoxUseStagingOrder.Checked = 
                !CryptoUtils.IsEmpty (sm.StagingOrder);
			// Called directly because setting Checked fires CheckedChanged only when the value
			// actually changes.
			checkBoxUseStagingOrder_CheckedChanged (null, null);

            // Recomputed last because assigning the password text above fires TextChanged, which
            // judges only the text length. OK stays disabled only when a default password is
            // allowed but empty.
            roundedButtonOK.Enabled = !checkBoxBarcodeUseDefault.Checked || 
                textBoxBarcodeDefaultPass.Text.Length > 0;
        }

		/// <summary>
		/// Writes each control back to SettingManager.Me in the same group order the constructor
		/// read them, then closes the form.
		/// </summary>
		void roundedButtonOK_Click(object sender, EventArgs e)
		{
			SettingManager sm = SettingManager.Me;
            sm.NeedInputBarcodePassword = checkBoxBarcodeInputPass.Checked;
            sm.CanUseDefaultBarcodePassword = checkBoxBarcodeUseDefault.Checked;
            if (checkBoxBarcodeUseDefault.Checked)
            {
                sm.DefaultBarcodePassword = textBoxBarcodeDefaultPass.Text;
            }
            else
            {
                // With the default password not allowed, the stored password is cleared to null
                // rather than kept.
                sm.DefaultBarcodePassword = null;
            }
            LOG.InfoFormat("Save barcode settings: Show input password form={0}, Use default password={1}",
                sm.NeedInputBarcodePassword, sm.CanUseDefaultBarcodePassword);

			// Radio buttons are tested in a fixed order; when none is checked, QR Code is the
			// fallback.
			if (radioButtonTypeCode128.Checked) {
				sm.BarcodeSymbol = SettingManager.BarcodeSymbolType.CODE128;
			} else if (radioButtonTypePDF417.Checked) {
                sm.BarcodeSymbol = SettingManager.BarcodeSymbolType.PDF417;
            }
            else
            {
                sm.BarcodeSymbol = SettingManager.BarcodeSymbolType.QRCode;
            }
			LOG.InfoFormat ("Save barcode symbol type settings: {0}", sm.BarcodeSymbol);

			if (radioButtonCapacitySmall.Checked) {
				sm.BarcodeLevel = SettingManager.BarcodeCapacity.Small;
			} else if (radioButtonCapacityMiddle.Checked) {
                sm.BarcodeLevel = SettingManager.BarcodeCapacity.Middle;
            }
            else
            {
                sm.BarcodeLevel = SettingManager.BarcodeCapacity.Large;
            }
			LOG.InfoFormat ("Save barcode capacity settings: {0}", sm.BarcodeLevel);

            // Logging is switched through LoggingManager, not through a SettingManager property.
            LoggingManager.Me.EnableLogging(checkBoxEnableLog.Checked);
            sm.LoggingViewerProgram = textBoxLogViewer.Text;
            LOG.InfoFormat("Save logging settings: Enable log output={0}, Log viewer={1}",
                checkBoxEnableLog.Checked, sm.LoggingViewerProgram);

			if (radioButtonAlwaysReboot.Checked) {
				sm.DeviceReboot = SettingManager.DeviceRebootType.Always;
			} else if (radioButtonAutoReboot.Checked) {
                sm.DeviceReboot = SettingManager.DeviceRebootType.Auto;
            }
            else
            {
                sm.DeviceReboot = SettingManager.DeviceRebootType.None;
            }
            LOG.InfoFormat("Save device reboot settings: {0}", sm.DeviceReboot);

            // Stays empty when the staging order is off. Otherwise it holds table names in list
            // order; for example, tables A, C, B in the list give "A,C,B".
            string staging_order = "";
            if (checkBoxUseStagingOrder.Checked)
            {
                StringBuilder sb = new StringBuilder();
                foreach (object item in listBoxTables.Items) {
                    SchemeTable table = item as SchemeTable;
                    if (sb.Length > 0) {
                        sb.Append (',');
                    }
                    sb.Append (table.Name);
                }
                staging_order = sb.ToString ();
            }
            // Scheme tables are re-sorted only when the new string differs from the stored one, so
            // an unchanged order costs no sort.
            if (CryptoUtils.Equals (staging_order, sm.StagingOrder)) {
                LOG.InfoFormat("The staging order not changed: {0}", staging_order);
            } else {
                sm.StagingOrder = staging_order;
                SchemeManager.Scheme.SortSchemeTables ();
                LOG.InfoFormat("The staging order changed: {0}", staging_order);
            }
            Close();
        }

        /// <summary>
        /// Enables or disables the password controls and OK to match the check box. OK is blocked
        /// only when a default password is required but empty.
        /// </summary>
        void checkBoxBarcodeUseDefault_Click(object sender, EventArgs e)
        {
            textBoxBarcodeDefaultPass.Enabled = checkBoxBarcodeUseDefault.Checked;
            checkBoxBarcodeShowPass.Enabled = checkBoxBarcodeUseDefault.Checked;
            roundedButtonOK.Enabled = !checkBoxBarcodeUseDefault.Checked || 
                textBoxBarcodeDefaultPass.Text.Length > 0;
        }

        void checkBoxBarcodeShowPass_Click(object sender, EventArgs e)
        {
            // The password is masked unless show-password is ticked.
            textBoxBarcodeDefaultPass.UseSystemPasswordChar = !checkBoxBarcodeShowPass.Checked;
        }

        void textBoxBarcodeDefaultPass_TextChanged(object sender, EventArgs e)
        {
            // Only text length decides here. The box can be edited only while it is enabled, that
            // is, while a default password is allowed.
            roundedButtonOK.Enabled = textBoxBarcodeDefaultPass.Text.Length > 0;
        }

		[SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
		void buttonLogViewer_Click(object sender, EventArgs e)
        {
            // Pre-fills the file dialog from the text box before showing it.
            string path = textBoxLogViewer.Text;
            if (!CryptoUtils.IsEmpty(path))
            {
                try
                {
                    // Path methods can throw on a malformed path. That error is logged and the
                    // dialog still opens with its previous folder.
                    string folder = Path.GetDirectoryName(path);
                    string file = Path.GetFileName(path);

                    openFileDialogLogViewer.InitialDirectory = folder;
                    openFileDialogLogViewer.FileName = file;
                }
                catch (Exception ex)
                {
                    LOG.Error("Can not access folder: " + path, ex);
                }
            }
            else
            {
                openFileDialogLogViewer.InitialDirectory = Environment.GetFolderPath(
                    Environment.SpecialFolder.CommonProgramFiles);
                openFileDialogLogViewer.FileName = "";
            }

            // Only an OK result replaces the text box, so cancelling the dialog keeps the old
            // viewer path.
            try
            {
                DialogResult result = openFileDialogLogViewer.ShowDialog(this);
                if (result == DialogResult.OK)
                {
                    textBoxLogViewer.Text = openFileDialogLogViewer.FileName;
                }
            }
            catch (Exception ex)
            {
                LOG.Error("Can not select viewer program", ex);
            }
        }

		[SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
		void buttonShowLog_Click(object sender, EventArgs e)
        {
            string path = null;
            try
            {
                path = textBoxLogViewer.Text;
                // An empty or missing viewer path falls back to the default viewer, with the log
                // file as the argument, quoted so a path with spaces stays one argument.
                if (CryptoUtils.IsEmpty(path) || !File.Exists(path))
                {
                    path = LoggingManager.GetDefaultLogViewer();
                }
                // If the viewer program cannot start, the failure is logged and the form stays
                // open.
                Process.Start(path, "\"" + LoggingManager.GetLogFile() + "\"");
            }
            catch (Exception ex)
            {
                LOG.Error("Failed to open the log file", ex);
            }
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            // The base call runs first so that Closing handlers can set Cancel; the message is
            // logged only if the close was cancelled.
            base.OnClosing(e);
            if (e != null && e.Cancel) {
                LOG.Info ("Canceled");
            }
        }


		private void listBoxTables_SelectedIndexChanged(object sender, EventArgs e)
		{
			// Up needs an item above and Down needs an item below. For example, with 3 items,
			// index 0 enables only Down, index 2 enables only Up, and no selection (-1) enables
			// neither.
			int index = listBoxTables.SelectedIndex;
			arrowButtonUp.Enabled = index > 0;
			arrowButtonDown.Enabled = index >= 0 && index < listBoxTables.Items.Count - 1;
		}

		private void arrowButtonUp_Click(object sender, EventArgs e)
		{
			int index = listBoxTables.SelectedIndex;
			if (index > 0) {
				moveOrderListItem (index, index - 1, true);
			}
			// Focus goes back to the list so keyboard navigation continues on the moved item.
			listBoxTables.Focus ();
		}

		private void arrowButtonDown_Click(object sender, EventArgs e)
		{
			int index = listBoxTables.SelectedIndex;
			if (index >= 0 && index < listBoxTables.Items.Count - 1) {
				moveOrderListItem (index, index + 1, true);
			}
			listBoxTables.Focus ();
		}

		/// <summary>
		/// Removes the item, then re-inserts it at destIndex, clamped to 0 at the bottom. An index
		/// past the shortened list appends the item instead. For example, with 3 items, moving 1 to
		/// 2 leaves 2 items after removal, so Add appends the item at index 2. Setting
		/// SelectedIndex fires SelectedIndexChanged, which updates the arrows.
		/// </summary>
		private void moveOrderListItem(int srcIndex, int destIndex, bool select)
		{
			object item = listBoxTables.Items [srcIndex];
			listBoxTables.Items.RemoveAt (srcIndex);
			int newIndex = destIndex;
			if (newIndex < 0) {
				newIndex = 0;
			}
			if (newIndex > listBoxTables.Items.Count - 1) {
				newIndex = listBoxTables.Items.Add (item);
			} else {
				listBoxTables.Items.Insert (newIndex, item);
			}
			if (select) {
				listBoxTables.SelectedIndex = newIndex;
			}
		}

		private void checkBoxUseStagingOrder_CheckedChanged(object sender, EventArgs e)
		{
			// Disabling grays the list and both arrows. Re-enabling recomputes the arrows from the
			// current selection rather than leaving both on.
			bool enabled = checkBoxUseStagingOrder.Checked;
			listBoxTables.Enabled = enabled;
			arrowButtonUp.Enabled = enabled;
			arrowButtonDown.Enabled = enabled;
			if (enabled) {
				listBoxTables_SelectedIndexChanged (null, null);
			}
		}

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates every control, nests them into panels, tabs and group boxes, applies the
        /// localized layout and text from resources, and attaches the event handlers. Layout stays
        /// suspended until all controls are added.
        /// </summary>
        private void InitializeComponent()
        {
			ComponentResourceManager resources = new ComponentResourceManager (typeof(SettingForm));
			this.panelButtons = new System.Windows.Forms.Panel ();
			this.roundedButtonOK = new Lorvolin.RapidConfiguration.Common.RoundedButton ();
			this.panelCancel = new System.Windows.Forms.Panel ();
			this.roundedButtonCancel = new Lorvolin.RapidConfiguration.Common.RoundedButton ();
			this.tabControlOption = new System.Windows.Forms.TabControl ();
			this.barcode = new System.Windows.Forms.TabPage ();
			this.groupBarcodeType = new System.Windows.Forms.GroupBox ();
			this.groupCapacity = new System.Windows.Forms.GroupBox ();
			this.radioButtonCapacitySmall = new System.Windows.Forms.RadioButton ();
			this.radioButtonCapacityMiddle = new System.Windows.Forms.RadioButton ();
			this.radioButtonCapacityLarge = new System.Windows.Forms.RadioButton ();
			this.labelCapacity = new System.Windows.Forms.Label ();
			this.groupBoxPassword = new System.Windows.Forms.GroupBox ();
			this.checkBoxBarcodeShowPass = new System.Windows.Forms.CheckBox ();
			this.textBoxBarcodeDefaultPass = new System.Windows.Forms.TextBox ();
			this.checkBoxBarcodeUseDefault = new System.Windows.Forms.CheckBox ();
			this.checkBoxBarcodeInputPass = new System.Windows.Forms.CheckBox ();
			this.logging = new System.Windows.Forms.TabPage ();
			this.groupBoxShowLog = new System.Windows.Forms.GroupBox ();
			this.textBoxLogViewer = new System.Windows.Forms.TextBox ();
			this.buttonLogViewer = new System.Windows.Forms.Button ();
			this.buttonShowLog = new System.Windows.Forms.Button ();
			this.labelShowLog = new System.Windows.Forms.Label ();
			this.groupBoxLogOutput = new System.Windows.Forms.GroupBox ();
			this.checkBoxEnableLog = new System.Windows.Forms.CheckBox ();
			this.reboot = new System.Windows.Forms.TabPage ();
			this.groupBoxReboot = new System.Windows.Forms.GroupBox ();
			this.radioButtonAlwaysReboot = new System.Windows.Forms.RadioButton ();
			this.radioButtonAutoReboot = new System.Windows.Forms.RadioButton ();
			this.radioButtonNoReboot = new System.Windows.Forms.RadioButton ();
			this.labelReboot = new System.Windows.Forms.Label ();
			this.order = new System.Windows.Forms.TabPage ();
			this.groupBoxStagingOrder = new System.Windows.Forms.GroupBox ();
			this.checkBoxUseStagingOrder = new System.Windows.Forms.CheckBox ();
			this.arrowButtonDown = new Lorvolin.RapidConfiguration.Common.ArrowButton ();
			this.labelOrderDes = new System.Windows.Forms.Label ();
			this.arrowButtonUp = new Lorvolin.RapidConfiguration.Common.ArrowButton ();
			this.listBoxTables = new System.Windows.Forms.ListBox ();
			this.openFileDialogLogViewer = new System.Windows.Forms.OpenFileDialog ();
			this.radioButtonTypeQRCode = new System.Windows.Forms.RadioButton ();
			this.radioButtonTypePDF417 = new System.Windows.Forms.RadioButton ();
			this.radioButtonTypeCode128 = new System.Windows.Forms.RadioButton ();
			this.panelButtons.SuspendLayout ();
			this.panelCancel.SuspendLayout ();
			this.tabControlOption.SuspendLayout ();
			this.barcode.SuspendLayout ();
			this.groupBarcodeType.SuspendLayout ();
			this.groupCapacity.SuspendLayout ();
			this.groupBoxPassword.SuspendLayout ();
			this.logging.SuspendLayout ();
			this.groupBoxShowLog.SuspendLayout ();
			this.groupBoxLogOutput.SuspendLayout ();
			this.reboot.SuspendLayout ();
			this.groupBoxReboot.SuspendLayout ();
			this.order.SuspendLayout ();
			this.groupBoxStagingOrder.SuspendLayout ();
			this.SuspendLayout ();
			// 
			// panelButtons
			// 
			this.panelButtons.Controls.Add (this.roundedButtonOK);
			this.panelButtons.Controls.Add (this.panelCancel);
			resources.ApplyResources (this.panelButtons, "panelButtons");
			this.panelButtons.Name = "panelButtons";
			// 
			// roundedButtonOK
			// 
			resources.ApplyResources (this.roundedButtonOK, "roundedButtonOK");
			this.roundedButtonOK.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb (((int)(((byte)(0)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
			this.roundedButtonOK.FlatAppearance.BorderSize = 0;
			this.roundedButtonOK.ForeColor = System.Drawing.Color.White;
			this.roundedButtonOK.Name = "roundedButtonOK";
			this.roundedButtonOK.UseVisualStyleBackColor = true;
			this.roundedButtonOK.Click += new System.EventHandler (this.roundedButtonOK_Click);
			// 
			// panelCancel
			// 
			this.panelCancel.Controls.Add (this.roundedButtonCancel);
			resources.ApplyResources (this.panelCancel, "panelCancel");
			this.panelCancel.Name = "panelCancel";
			// 
			// roundedButtonCancel
			// 
			resources.ApplyResources (this.roundedButtonCancel, "roundedButtonCancel");
			this.roundedButtonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.roundedButtonCancel.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb (((int)(((byte)(0)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
			this.roundedButtonCancel.FlatAppearance.BorderSize = 0;
			this.roundedButtonCancel.ForeColor = System.Drawing.Color.White;
			this.roundedButtonCancel.Name = "roundedButtonCancel";
			this.roundedButtonCancel.UseVisualStyleBackColor = true;
			// 
			// tabControlOption
			// 
			this.tabControlOption.Controls.Add (this.barcode);
			this.tabControlOption.Controls.Add (this.logging);
			this.tabControlOption.Controls.Add (this.reboot);
			this.tabControlOption.Controls.Add (this.order);
			resources.ApplyResources (this.tabControlOption, "tabControlOption");
			this.tabControlOption.Name = "tabControlOption";
			this.tabControlOption.SelectedIndex = 0;
			// 
			// barcode
			// 
			this.barcode.Controls.Add (this.groupBarcodeType);
			this.barcode.Controls.Add (this.groupCapacity);
			this.barcode.Controls.Add (this.groupBoxPassword);
			resources.ApplyResources (this.barcode, "barcode");
			this.barcode.Name = "barcode";
			this.barcode.UseVisualStyleBackColor = true;
			// 
			// groupBarcodeType
			// 
			this.groupBarcodeType.Controls.Add (this.radioButtonTypeCode128);
			this.groupBarcodeType.Controls.Add (this.radioButtonTypePDF417);
			this.groupBarcodeType.Controls.Add (this.radioButtonTypeQRCode);
			resources.ApplyResources (this.groupBarcodeType, "groupBarcodeType");
			this.groupBarcodeType.Name = "groupBarcodeType";
			this.groupBarcodeType.TabStop = false;
			// 
			// groupCapacity
			// 
			this.groupCapacity.Controls.Add (this.radioButtonCapacitySmall);
			this.groupCapacity.Controls.Add (this.radioButtonCapacityMiddle);
			this.groupCapacity.Controls.Add (this.radioButtonCapacityLarge);
			this.groupCapacity.Controls.Add (this.labelCapacity);
			resources.ApplyResources (this.groupCapacity, "groupCapacity");
			this.groupCapacity.Name = "groupCapacity";
			this.groupCapacity.TabStop = false;
			// 
			// radioButtonCapacitySmall
			// 
			resources.ApplyResources (this.radioButtonCapacitySmall, "radioButtonCapacitySmall");
			this.radioButtonCapacitySmall.Name = "radioButtonCapacitySmall";
			this.radioButtonCapacitySmall.TabStop = true;
			this.radioButtonCapacitySmall.UseVisualStyleBackColor = true;
			// 
			// radioButtonCapacityMiddle
			// 
			resources.ApplyResources (this.radioButtonCapacityMiddle, "radioButtonCapacityMiddle");
			this.radioButtonCapacityMiddle.Name = "radioButtonCapacityMiddle";
			this.radioButtonCapacityMiddle.TabStop = true;
			this.radioButtonCapacityMiddle.UseVisualStyleBackColor = true;
			// 
			// radioButtonCapacityLarge
			// 
			resources.ApplyResources (this.radioButtonCapacityLarge, "radioButtonCapacityLarge");
			this.radioButtonCapacityLarge.Name = "radioButtonCapacityLarge";
			this.radioButtonCapacityLarge.TabStop = true;
			this.radioButtonCapacityLarge.UseVisualStyleBackColor = true;
			// 
			// labelCapacity
			// 
			resources.ApplyResources (this.labelCapacity, "labelCapacity");
			this.labelCapacity.Name = "labelCapacity";
			// 
			// groupBoxPassword
			// 
			this.groupBoxPassword.Controls.Add (this.checkBoxBarcodeShowPass);
			this.groupBoxPassword.Controls.Add (this.textBoxBarcodeDefaultPass);
			this.groupBoxPassword.Controls.Add (this.checkBoxBarcodeUseDefault);
			this.groupBoxPassword.Controls.Add (this.checkBoxBarcodeInputPass);
			this.groupBoxPassword.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			resources.ApplyResources (this.groupBoxPassword, "groupBoxPassword");
			this.groupBoxPassword.Name = "groupBoxPassword";
			this.groupBoxPassword.TabStop = false;
			// 
			// checkBoxBarcodeShowPass
			// 
			resources.ApplyResources (this.checkBoxBarcodeShowPass, "checkBoxBarcodeShowPass");
			this.checkBoxBarcodeShowPass.Name = "checkBoxBarcodeShowPass";
			this.checkBoxBarcodeShowPass.UseVisualStyleBackColor = true;
			this.checkBoxBarcodeShowPass.Click += new System.EventHandler (this.checkBoxBarcodeShowPass_Click);
			// 
			// textBoxBarcodeDefaultPass
			// 
			resources.ApplyResources (this.textBoxBarcodeDefaultPass, "textBoxBarcodeDefaultPass");
			this.textBoxBarcodeDefaultPass.Name = "textBoxBarcodeDefaultPass";
			this.textBoxBarcodeDefaultPass.UseSystemPasswordChar = true;
			this.textBoxBarcodeDefaultPass.TextChanged += new System.EventHandler (this.textBoxBarcodeDefaultPass_TextChanged);
			// 
			// checkBoxBarcodeUseDefault
			// 
			resources.ApplyResources (this.checkBoxBarcodeUseDefault, "checkBoxBarcodeUseDefault");
			this.checkBoxBarcodeUseDefault.Name = "checkBoxBarcodeUseDefault";
			this.checkBoxBarcodeUseDefault.UseVisualStyleBackColor = true;
			this.checkBoxBarcodeUseDefault.Click += new System.EventHandler (this.checkBoxBarcodeUseDefault_Click);
			// 
			// checkBoxBarcodeInputPass
			// 
			resources.ApplyResources (this.checkBoxBarcodeInputPass, "checkBoxBarcodeInputPass");
			this.checkBoxBarcodeInputPass.Name = "checkBoxBarcodeInputPass";
			this.checkBoxBarcodeInputPass.UseVisualStyleBackColor = true;
			// 
			// logging
			// 
			this.logging.Controls.Add (this.groupBoxShowLog);
			this.logging.Controls.Add (this.groupBoxLogOutput);
			resources.ApplyResources (this.logging, "logging");
			this.logging.Name = "logging";
			this.logging.UseVisualStyleBackColor = true;
			// 
			// groupBoxShowLog
			// 
			resources.ApplyResources (this.groupBoxShowLog, "groupBoxShowLog");
			this.groupBoxShowLog.Controls.Add (this.textBoxLogViewer);
			this.groupBoxShowLog.Controls.Add (this.buttonLogViewer);
			this.groupBoxShowLog.Controls.Add (this.buttonShowLog);
			this.groupBoxShowLog.Controls.Add (this.labelShowLog);
			this.groupBoxShowLog.Name = "groupBoxShowLog";
			this.groupBoxShowLog.TabStop = false;
			// 
			// textBoxLogViewer
			// 
			resources.ApplyResources (this.textBoxLogViewer, "textBoxLogViewer");
			this.textBoxLogViewer.Name = "textBoxLogViewer";
			// 
			// buttonLogViewer
			// 
			resources.ApplyResources (this.buttonLogViewer, "buttonLogViewer");
			this.buttonLogViewer.Name = "buttonLogViewer";
			this.buttonLogViewer.UseVisualStyleBackColor = true;
			this.buttonLogViewer.Click += new System.EventHandler (this.buttonLogViewer_Click);
			// 
			// buttonShowLog
			// 
			resources.ApplyResources (this.buttonShowLog, "buttonShowLog");
			this.buttonShowLog.Name = "buttonShowLog";
			this.buttonShowLog.UseVisualStyleBackColor = true;
			this.buttonShowLog.Click += new System.EventHandler (this.buttonShowLog_Click);
			// 
			// labelShowLog
			// 
			resources.ApplyResources (this.labelShowLog, "labelShowLog");
			this.labelShowLog.Name = "labelShowLog";
			// 
			// groupBoxLogOutput
			// 
			resources.ApplyResources (this.groupBoxLogOutput, "groupBoxLogOutput");
			this.groupBoxLogOutput.Controls.Add (this.checkBoxEnableLog);
			this.groupBoxLogOutput.Name = "groupBoxLogOutput";
			this.groupBoxLogOutput.TabStop = false;
			// 
			// checkBoxEnableLog
			// 
			resources.ApplyResources (this.checkBoxEnableLog, "checkBoxEnableLog");
			this.checkBoxEnableLog.Name = "checkBoxEnableLog";
			this.checkBoxEnableLog.UseVisualStyleBackColor = true;
			// 
			// reboot
			// 
			this.reboot.Controls.Add (this.groupBoxReboot);
			resources.ApplyResources (this.reboot, "reboot");
			this.reboot.Name = "reboot";
			this.reboot.UseVisualStyleBackColor = true;
			// 
			// groupBoxReboot
			// 
			this.groupBoxReboot.Controls.Add (this.radioButtonAlwaysReboot);
			this.groupBoxReboot.Controls.Add (this.radioButtonAutoReboot);
			this.groupBoxReboot.Controls.Add (this.radioButtonNoReboot);
			this.groupBoxReboot.Controls.Add (this.labelReboot);
			resources.ApplyResources (this.groupBoxReboot, "groupBoxReboot");
			this.groupBoxReboot.Name = "groupBoxReboot";
			this.groupBoxReboot.TabStop = false;
			// 
			// radioButtonAlwaysReboot
			// 
			resources.ApplyResources (this.radioButtonAlwaysReboot, "radioButtonAlwaysReboot");
			this.radioButtonAlwaysReboot.Name = "radioButtonAlwaysReboot";
			this.radioButtonAlwaysReboot.TabStop = true;
			this.radioButtonAlwaysReboot.UseVisualStyleBackColor = true;
			// 
			// radioButtonAutoReboot
			// 
			resources.ApplyResources (this.radioButtonAutoReboot, "radioButtonAutoReboot");
			this.radioButtonAutoReboot.Name = "radioButtonAutoReboot";
			this.radioButtonAutoReboot.TabStop = true;
			this.radioButtonAutoReboot.UseVisualStyleBackColor = true;
			// 
			// radioButtonNoReboot
			// 
			resources.ApplyResources (this.radioButtonNoReboot, "radioButtonNoReboot");
			this.radioButtonNoReboot.Name = "radioButtonNoReboot";
			this.radioButtonNoReboot.TabStop = true;
			this.radioButtonNoReboot.UseVisualStyleBackColor = true;
			// 
			// labelReboot
			// 
			resources.ApplyResources (this.labelReboot, "labelReboot");
			this.labelReboot.Name = "labelReboot";
			// 
			// order
			// 
			this.order.Controls.Add (this.groupBoxStagingOrder);
			resources.ApplyResources (this.order, "order");
			this.order.Name = "order";
			this.order.UseVisualStyleBackColor = true;
			// 
			// groupBoxStagingOrder
			// 
			this.groupBoxStagingOrder.Controls.Add (this.checkBoxUseStagingOrder);
			this.groupBoxStagingOrder.Controls.Add (this.arrowButtonDown);
			this.groupBoxStagingOrder.Controls.Add (this.labelOrderDes);
			this.groupBoxStagingOrder.Controls.Add (this.arrowButtonUp);
			this.groupBoxStagingOrder.Controls.Add (this.listBoxTables);
			resources.ApplyResources (this.groupBoxStagingOrder, "groupBoxStagingOrder");
			this.groupBoxStagingOrder.Name = "groupBoxStagingOrder";
			this.groupBoxStagingOrder.TabStop = false;
			// 
			// checkBoxUseStagingOrder
			// 
			resources.ApplyResources (this.checkBoxUseStagingOrder, "checkBoxUseStagingOrder");
			this.checkBoxUseStagingOrder.Name = "checkBoxUseStagingOrder";
			this.checkBoxUseStagingOrder.UseVisualStyleBackColor = true;
			this.checkBoxUseStagingOrder.CheckedChanged += new System.EventHandler (this.checkBoxUseStagingOrder_CheckedChanged);
			// 
			// arrowButtonDown
			// 
			this.arrowButtonDown.BackgroundImage = global::Lorvolin.RapidConfiguration.Properties.Resources.DownArrowFace;
			resources.ApplyResources (this.arrowButtonDown, "arrowButtonDown");
			this.arrowButtonDown.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb (((int)(((byte)(0)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
			this.arrowButtonDown.FlatAppearance.BorderSize = 0;
			this.arrowButtonDown.ForeColor = System.Drawing.Color.White;
			this.arrowButtonDown.Name = "arrowButtonDown";
			this.arrowButtonDown.UseVisualStyleBackColor = true;
			this.arrowButtonDown.Click += new System.EventHandler (this.arrowButtonDown_Click);
			// 
			// labelOrderDes
			// 
			resources.ApplyResources (this.labelOrderDes, "labelOrderDes");
			this.labelOrderDes.Name = "labelOrderDes";
			// 
			// arrowButtonUp
			// 
			this.arrowButtonUp.BackgroundImage = global::Lorvolin.RapidConfiguration.Properties.Resources.UpArrowFace;
			resources.ApplyResources (this.arrowButtonUp, "arrowButtonUp");
			this.arrowButtonUp.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb (((int)(((byte)(0)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
			this.arrowButtonUp.FlatAppearance.BorderSize = 0;
			this.arrowButtonUp.ForeColor = System.Drawing.Color.White;
			this.arrowButtonUp.Name = "arrowButtonUp";
			this.arrowButtonUp.UseVisualStyleBackColor = true;
			this.arrowButtonUp.Click += new System.EventHandler (this.arrowButtonUp_Click);
			// 
			// listBoxTables
			// 
			resources.ApplyResources (this.listBoxTables, "listBoxTables");
			this.listBoxTables.FormattingEnabled = true;
			this.listBoxTables.Name = "listBoxTables";
			this.listBoxTables.SelectedIndexChanged += new System.EventHandler (this.listBoxTables_SelectedIndexChanged);
			// 
			// openFileDialogLogViewer
			// 
			resources.ApplyResources (this.openFileDialogLogViewer, "openFileDialogLogViewer");
			// 
			// radioButtonTypeQRCode
			// 
			resources.ApplyResources (this.radioButtonTypeQRCode, "radioButtonTypeQRCode");
			this.radioButtonTypeQRCode.Name = "radioButtonTypeQRCode";
			this.radioButtonTypeQRCode.TabStop = true;
			this.radioButtonTypeQRCode.UseVisualStyleBackColor = true;
			// 
			// radioButtonTypePDF417
			// 
			resources.ApplyResources (this.radioButtonTypePDF417, "radioButtonTypePDF417");
			this.radioButtonTypePDF417.Name = "radioButtonTypePDF417";
			this.radioButtonTypePDF417.TabStop = true;
			this.radioButtonTypePDF417.UseVisualStyleBackColor = true;
			// 
			// radioButtonTypeCode128
			// 
			resources.ApplyResources (this.radioButtonTypeCode128, "radioButtonTypeCode128");
			this.radioButtonTypeCode128.Name = "radioButtonTypeCode128";
			this.radioButtonTypeCode128.TabStop = true;
			this.radioButtonTypeCode128.UseVisualStyleBackColor = true;
			// 
			// $this
			// 
			resources.ApplyResources (this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add (this.tabControlOption);
			this.Controls.Add (this.panelButtons);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "SettingForm";
			this.panelButtons.ResumeLayout (false);
			this.panelCancel.ResumeLayout (false);
			this.tabControlOption.ResumeLayout (false);
			this.barcode.ResumeLayout (false);
			this.groupBarcodeType.ResumeLayout (false);
			this.groupBarcodeType.PerformLayout ();
			this.groupCapacity.ResumeLayout (false);
			this.groupCapacity.PerformLayout ();
			this.groupBoxPassword.ResumeLayout (false);
			this.groupBoxPassword.PerformLayout ();
			this.logging.ResumeLayout (false);
			this.groupBoxShowLog.ResumeLayout (false);
			this.groupBoxShowLog.PerformLayout ();
			this.groupBoxLogOutput.ResumeLayout (false);
			this.groupBoxLogOutput.PerformLayout ();
			this.reboot.ResumeLayout (false);
			this.groupBoxReboot.ResumeLayout (false);
			this.groupBoxReboot.PerformLayout ();
			this.order.ResumeLayout (false);
			this.groupBoxStagingOrder.ResumeLayout (false);
			this.groupBoxStagingOrder.PerformLayout ();
			this.ResumeLayout (false);
		}
	}
}
