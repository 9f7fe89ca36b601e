/*
 * A user control where the operator edits a profile's input data, switches to a barcode view of
 * it, and can save, print or discard it. LoadProfile is the entry point. With a path,
 * TryLoadProfile reads the file, asking for a decryption password when needed. Without one, empty
 * data is built from the loaded scheme. Either way the input form is then shown, or a blank
 * placeholder when the data has no tables. ShowInputForm and ShowBarcodeForm swap which child
 * panel and which buttons are visible. ProfileFullName, firstShow and lastEncPassword are shared
 * state: they decide the visible buttons, whether the input form is rebuilt, and which password
 * later loads and saves reuse.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using log4net;
using Lorvolin.RapidConfiguration.Main;
using Lorvolin.RapidConfiguration.Common;

namespace Lorvolin.RapidConfiguration.Profile
{
  /// <summary>
  /// プロフィールビューメイン画面
  /// </summary>
  internal partial class ProfilePanel : System.Windows.Forms.UserControl
  {
    private static readonly ILog LOG = LogManager.GetLogger(typeof(ProfilePanel).Name);

    private string profileFullName;
    /// <summary>
    /// Null means an unsaved new profile; a non-null value is the path that loads and saves use.
    /// </summary>
    internal string ProfileFullName
    {
      get { return profileFullName; }
      set
      {
        profileFullName = value;
        barcodePanel.DataFileName = value;
        // The setter also refreshes buttons for the current view: in the barcode view Save appears
        // only for an unnamed profile, and in the input view Save As appears only for a named one.
        if (BarcodeShowing)
        {
          buttonSave.Visible = profileFullName == null;
        }
        else
        {
          buttonSaveAs.Visible = profileFullName != null;
        }
      }
    }

    /// <summary>
    /// Holds the data shared by the input and barcode views. It stays null unless the scheme was
    /// loaded at construction or a load or new-profile call set it, and it is reset to null after a
    /// failed load.
    /// </summary>
    private ProfileData inputProfileData = null;

    private Color defaultFileNameLabelColor; // ファイル名ラベルの背景色
    private String defaultNotSavedFileName; // 未保存ファイルのファイル名
    // メッセージボックス表示文言読み込みのためにResourceMangerをメンバとして定義しておく
    private ComponentResourceManager myResources;
    // 初回表示かどうか
    private bool firstShow = false;
    // 暗号化パスワードダイアログ
    private PasswordDialog passwordDialog;
    // 最後に使った暗号化パスワード
    private String lastEncPassword = null;

    /// <summary>
    /// True in the barcode view and also while the blank no-data placeholder is shown, since both
    /// hide the input panel.
    /// </summary>
    private bool BarcodeShowing { get { return tableLayoutPanel.Visible || barcodePanel.Visible; } }

    /// <summary>
    /// exitイベントを登録するイベントハンドラ。
    /// </summary>
    internal event EventHandler<MenuSelectedEventArgs> EventExit;

    /// <summary>
    /// プロフィールパネルコンストラクタ
    /// </summary>
    internal ProfilePanel()
    {
      // Must run first, because the next lines read the designer's label colour and text.
      InitializeComponent();
      //リソースマネージャ
      this.myResources = new ComponentResourceManager(typeof(ProfilePanel));

      defaultFileNameLabelColor = labelFileName.ForeColor;
      // The designer's label text becomes the display name for a profile that has never been
      // saved.
      defaultNotSavedFileName = labelFileName.Text;
      saveFileDialog.InitialDirectory = FileManager.ProfileDir;

      PrepareInputForm();
    }

    /// <summary>
    /// Returns false only when an existing profile's password prompt is cancelled or its load
    /// fails; a new profile always yields true. Setting firstShow makes the next ShowInputForm
    /// rebuild the input panel.
    /// </summary>
    internal bool LoadProfile(String profile)
    {
      firstShow = true;

      // Assigned before branching so the setter already updates the barcode panel's file name and
      // the buttons.
      ProfileFullName = profile;

      bool requestResult = true;
      if (ProfileFullName != null)
      {
        requestResult = LoadExistsProfile();
      }
      else
      {
        LoadNewProfile();
      }

      return requestResult;
    }

    /// <summary>
    /// On failure the data and name are cleared, so the panel falls back to the unsaved state
    /// before the error box appears. On success the file name label and the save dialog are seeded
    /// from the loaded path.
    /// </summary>
    private bool LoadExistsProfile()
    {
      LOG.Info("Show input form for existing profile");
      bool canceled = false;
      bool loaded = TryLoadProfile(ref canceled);
      if (canceled)
      {
        LOG.Info("It is canceled by operator");
        return false;
      }
      else if (false == loaded)
      {
        LOG.ErrorFormat("Failed to load profile: {0}", ProfileFullName);

        inputProfileData = null;
        ProfileFullName = null;
        NoticeFailedLoadingFile();

        return false;
      }

      labelFileName.Text = FileManager.GetProfileNameWithoutExtension(ProfileFullName);
      labelFileName.ForeColor = defaultFileNameLabelColor;
      saveFileDialog.InitialDirectory = System.IO.Path.GetDirectoryName(ProfileFullName);
      saveFileDialog.FileName = labelFileName.Text;
      // The filter index comes from the profile type that FileManager derives from the file name,
      // so Save As offers the same format by default.
      saveFileDialog.FilterIndex = (int)FileManager.GetProfileNameFilterIndex(ProfileFullName);

      if (inputProfileData.DataTables.Count > 0)
      {
        ShowInputForm(false);
      }
      else
      {
        ShowBlankForm();
      }

      return true;
    }

    private void LoadNewProfile()
    {
      LOG.Info("Show input form for a new profile");

      // A red placeholder name marks the profile as not yet saved until Save As succeeds.
      labelFileName.Text = defaultNotSavedFileName;
      labelFileName.ForeColor = Color.Red;

      inputProfileData = ProfileData.FromScheme();
      if (inputProfileData.DataTables.Count > 0)
      {
        ShowInputForm(false);
      }
      else
      {
        ShowBlankForm();
      }
    }

    /// <summary>
    /// First retries the password from the previous load or save, if one is non-empty. Only when
    /// that yields no data, or no password was kept, does it go through GetEncPassword. For
    /// example, with "abc" kept and accepted, it returns true with no dialog; with a wrong one, the
    /// dialog opens prefilled with "abc". For files that are not encrypted, GetEncPassword returns
    /// Ignore without a dialog, and the load proceeds with whatever password is kept.
    /// </summary>
    private bool TryLoadProfile(ref bool canceled)
    {
      canceled = false;
      bool loadControl = true;

      if (false == FileManager.CanReadFile(ProfileFullName))
      {
        LOG.InfoFormat("Can not read profile: {0}", ProfileFullName);
        return false;
      }

      // パスワード入力されている場合、指定パスワードで開きなおしてみる。
      if (loadControl && null != lastEncPassword && lastEncPassword.Length > 0)
      {
        inputProfileData = FileManager.LoadProfile(ProfileFullName, lastEncPassword);
        if (null == inputProfileData)
        {
          loadControl = true;
        }
        else
        {
          loadControl = false;
        }
      }

      // パスワード入力ぜんぜんしてないなら 又は 入力されたパスワードで開けない場合、
      // ダイアログ出してもう一回
      if (loadControl)
      {
        // Only Cancel aborts. OK stores a new password and Ignore keeps the old one before the
        // second load attempt.
        DialogResult dlg = GetEncPassword(this.ProfileFullName, true);
        if (DialogResult.Cancel == dlg)
        {
          canceled = true;
          return false;
        }
        inputProfileData = FileManager.LoadProfile(ProfileFullName, lastEncPassword);
        if (null == inputProfileData)
        {
          return false;
        }
        else
        {
          return true;
        }
      }

      return true; // loadControl = falseの時ここに来る。
    }

    private void PrepareInputForm()
    {
      if (SchemeManager.Scheme.SchemeLoaded)
      {
        inputProfileData = ProfileData.FromScheme();
      }
    }

    /// <summary>
    /// Hides every action button except Discard, and clears the file name label even for a named
    /// profile.
    /// </summary>
    private void ShowBlankForm()
    {
      LOG.Warn("Can not show input form because there is no any table");

      panelContents.Visible = false;
      tableLayoutPanel.Visible = true;

      labelBarcodeTitle.Visible = ProfileFullName != null;
      labelEditTitle.Visible = ProfileFullName == null;

      labelFileName.Text = null;
      buttonEdit.Visible = false;
      buttonBarcode.Visible = false;
      buttonPrint.Visible = false;
      buttonSaveAs.Visible = false;
      buttonSave.Visible = false;
    }

    /// <summary>
    /// The input panel is rebuilt from inputProfileData only on first show or when reshow is false.
    /// The Edit button passes true, so returning from the barcode view keeps the existing form and
    /// its edits. Buttons that can show are then set to tab indexes 1 to 4 in left-to-right order.
    /// </summary>
    private void ShowInputForm(bool reshow)
    {
      panelContents.Visible = true;
      tableLayoutPanel.Visible = false;

      bool isInputValid = inputProfileData.DataTables.Count > 0;

      this.labelBarcodeTitle.Visible = false;
      this.labelEditTitle.Visible = true;
      this.buttonBarcode.Visible = isInputValid;
      this.buttonBarcode.TabIndex = 1;
      this.buttonPrint.Visible = false;
      this.buttonEdit.Visible = false;
      this.buttonSaveAs.Visible = isInputValid && ProfileFullName != null;
      this.buttonSaveAs.TabIndex = 2;
      this.buttonSave.Visible = isInputValid;
      this.buttonSave.TabIndex = 3;

      this.buttonDiscard.TabIndex = 4;

      if (firstShow || false == reshow)
      {
        // Rebuilding the form can take time, so a wait cursor covers it.
        this.Cursor = Cursors.WaitCursor;

        inputPanel.InitInputForm(inputProfileData);

        this.Cursor = Cursors.Arrow;
      }

      inputPanel.Visible = true;
      barcodePanel.Visible = false;

      panelContents.TabIndex = 1;
      inputPanel.TabIndex = 2;
      panelButtons.TabIndex = 3;

      firstShow = false;

      LOG.Info("Input form is showed");
    }

    /// <summary>
    /// Serializes the data to barcode JSON and hands it to the barcode panel. If that fails with
    /// JSON present, the current view stays and false is returned. If it fails because there is no
    /// JSON, a first show falls back to the input form and reports true; otherwise it returns
    /// false.
    /// </summary>
    private bool ShowBarcodeForm()
    {
      var jsonRoot = inputProfileData.ToJson(JsonType.Barcode);
      string inputJson = jsonRoot == null ? null : jsonRoot.ToString();
      barcodePanel.DataFileName = ProfileFullName;

      if (false == barcodePanel.InitBarcodePanel(inputJson, Barcode.BarcodeType.Settings, firstShow == false))
      {
        if (null != inputJson)
        {
          return false;
        }

        if (firstShow)
        {
          ShowInputForm(false);
          return true;
        }

        return false;
      }

      panelContents.Visible = true;
      tableLayoutPanel.Visible = false;

      this.labelBarcodeTitle.Visible = true;
      this.labelEditTitle.Visible = false;
      this.buttonBarcode.Visible = false;
      this.buttonEdit.Visible = true;
      this.buttonEdit.TabIndex = 1;
      this.buttonPrint.Visible = true;
      this.buttonPrint.TabIndex = 2;
      this.buttonSaveAs.Visible = false;
      this.buttonSave.Visible = ProfileFullName == null;
      this.buttonSave.TabIndex = 3;

      this.buttonDiscard.TabIndex = 4;

      panelContents.TabIndex = 1;

      barcodePanel.Visible = true;
      inputPanel.Visible = false;

      return true;
    }

    #region Exit

    /// <summary>
    /// Leaving is reported to the owner with MenuType.Recent, only after CanExit allows it.
    /// </summary>
    private void buttonDiscard_Click(object sender, EventArgs e)
    {
      if (CanExit())
      {
        EventExit?.Invoke(this, new MenuSelectedEventArgs(MenuType.Recent));
      }
    }

    /// <summary>
    /// Confirmation is asked only when something could be lost. That means an unnamed profile with
    /// input or with barcodes shown, or a named profile in the input view, past its first show,
    /// whose input is dirty. Data without tables exits at once. The dialog defaults to its second
    /// button, so pressing Enter keeps the data.
    /// </summary>
    internal bool CanExit()
    {
      if (inputProfileData.DataTables.Count == 0)
      {
        return true;
      }
      if ((ProfileFullName == null && (inputPanel.HasInputData() || barcodePanel.Visible)) ||
          (ProfileFullName != null && false == BarcodeShowing && false == firstShow && inputPanel.IsDirty()))
      {
        if (DialogResult.Yes != MessageBox.Show(this,
                                        myResources.GetString("ConfirmDiscardMessage"),
                                        myResources.GetString("ConfirmDiscardTitle"),
                                        MessageBoxButtons.YesNo,
                                        MessageBoxIcon.Exclamation,
                                        MessageBoxDefaultButton.Button2))
        {
          return false;
        }
        LOG.InfoFormat("Discart all input for profile: {0}", null == ProfileFullName ? defaultNotSavedFileName : ProfileFullName);
      }
      return true;
    }

    #endregion

    #region Save

    /// <summary>
    /// An unnamed profile is routed to Save As. Otherwise the panel's input is committed to
    /// inputProfileData and written with the kept password. Only a success clears InputDataChanged,
    /// which buttonBarcode_Click reads to tell whether the save went through.
    /// </summary>
    private void buttonSave_Click(object sender, EventArgs e)
    {
      if (ProfileFullName == null)
      {
        buttonSaveAs_Click(sender, e);
        return;
      }

      inputPanel.SaveInputData();

      SaveProfileResult saveResult = SaveProfileResult.Failed;
      // An unwritable path leaves the result at Failed, so the operator still gets the failure
      // notice.
      if (false == FileManager.CanWriteFile(this.ProfileFullName))
      {
        LOG.InfoFormat("Can not write profile: {0}", ProfileFullName);
      }
      else
      {
        saveResult = FileManager.SaveInputData(inputProfileData, ProfileFullName, lastEncPassword);
      }

      switch (saveResult)
      {
        case SaveProfileResult.Succeeded:
          inputPanel.InputDataChanged = false;
          break;
        case SaveProfileResult.Failed:
          NoticeFailedSavingFile();
          break;
        case SaveProfileResult.NoData:
          NoticeNoDataSavingFile();
          break;
      }
    }

    /// <summary>
    /// ロード失敗のお知らせ
    /// </summary>
    private void NoticeFailedLoadingFile()
    {
      LOG.Error("Failed to load profile");

      // エラーダイアログはメインウィンドウからだす
      MessageBox.Show(MainFrame.Me,
                      myResources.GetString("NoticeLoadingFailedMessage"),
                      myResources.GetString("NoticeLoadingFailedTitle"),
                      MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
    }

    /// <summary>
    /// セーブ失敗のお知らせ
    /// </summary>
    private void NoticeFailedSavingFile()
    {
      LOG.Error("Failed to save profile");

      MessageBox.Show(this,
                      myResources.GetString("NoticeSavingFailedMessage"),
                      myResources.GetString("NoticeSavingFailedTitle"),
                      MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
    }

    private void NoticeNoDataSavingFile()
    {
      LOG.Error("There is no data to save");

      MessageBox.Show(this,
                      myResources.GetString("NoticeSavingNoDataMessage"),
                      myResources.GetString("NoticeSavingNoDataTitle"),
                      MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
    }
    #endregion

    /// <summary>
    /// Prompts only when the file name maps to the encrypted SQLite type; otherwise it returns
    /// Ignore with no dialog and no change to the kept password. The dialog is created once and
    /// reused, and isOpen picks decrypt or encrypt mode. Only OK replaces lastEncPassword.
    /// </summary>
    private DialogResult GetEncPassword(String profileName, bool isOpen)
    {
      if (ProfileType.EncSQLite != FileManager.GetProfileNameFilterIndex(profileName))
      {
        return DialogResult.Ignore;
      }

      if (null == passwordDialog)
      {
        passwordDialog = new PasswordDialog(this);
      }
      passwordDialog.SetPasswordType((isOpen) ? PasswordType.DecryptSqlDb : PasswordType.EncryptSqlDb);
      DialogResult dlg = passwordDialog.Show(lastEncPassword);
      if (DialogResult.OK == dlg)
      {
        lastEncPassword = passwordDialog.Password;
      }

      return dlg;
    }

    /// <summary>
    /// Picks a target file, then asks for an encryption password if its type needs one, and saves
    /// there. On success the new path becomes the current profile, whose setter updates the buttons
    /// and barcode file name, and the label loses its unsaved colour.
    /// </summary>
    private void buttonSaveAs_Click(object sender, EventArgs e)
    {
      if (DialogResult.OK != GetSaveFile())
      {
        return;
      }

      DialogResult passDlg = GetEncPassword(this.saveFileDialog.FileName, false);
      if (DialogResult.Cancel == passDlg)
      {
        return;
      }

      inputPanel.SaveInputData();

      SaveProfileResult saveResult = SaveProfileResult.Failed;
      if (false == FileManager.CanWriteFile(this.saveFileDialog.FileName))
      {
        LOG.InfoFormat("Can not write profile: {0}", this.saveFileDialog.FileName);
      }
      else
      {
        saveResult = FileManager.SaveInputData(inputProfileData, saveFileDialog.FileName, lastEncPassword);
      }
      switch (saveResult)
      {
        case SaveProfileResult.Succeeded:
          ProfileFullName = saveFileDialog.FileName;
          labelFileName.Text = FileManager.GetProfileNameWithoutExtension(ProfileFullName);
          labelFileName.ForeColor = defaultFileNameLabelColor;
          inputPanel.InputDataChanged = false;
          break;
        case SaveProfileResult.Failed:
          NoticeFailedSavingFile();
          break;
        case SaveProfileResult.NoData:
          NoticeNoDataSavingFile();
          break;
      }
    }

    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
    private DialogResult GetSaveFile()
    {
      // ダイアログ起動前に、拡張子のないファイル名を再セットしておく。
      // 拡張子付きのままだと、フィルタ処理なしに拡張子が重なる。
      string orgFileName = saveFileDialog.FileName;
      // An empty name is left as is, so the dialog opens without a suggested name.
      if (orgFileName.Length > 0)
      {
        orgFileName = FileManager.GetProfileNameWithoutExtension(orgFileName);
        saveFileDialog.FileName = orgFileName;
      }

      DialogResult dlgResult = DialogResult.OK;
      do {
        try
        {
          // Any result other than an exception returns at once; an exception drops the name and
          // shows the dialog again, and one without a name gives Cancel.
          return saveFileDialog.ShowDialog(MainFrame.Me);
        }
        catch (Exception ex)
        {
          // For example, a suggested name that makes the dialog throw gives Retry, and it is shown
          // again with an empty name. If that second call also throws, the empty name gives Cancel
          // and the loop ends.
          dlgResult = orgFileName.Length > 0 ? DialogResult.Retry : DialogResult.Cancel;
          orgFileName = String.Empty;
          saveFileDialog.FileName = orgFileName;
          LOG.Error("Invalid file name", ex);
          continue;
        }
      } while (DialogResult.Retry == dlgResult);

      return dlgResult;
    }

    #region Print

    private void buttonPrint_Click(object sender, EventArgs e)
    {
      // Printing is delegated entirely to the barcode panel, the only view where this button is
      // visible.
      barcodePanel.Print();
    }

    #endregion

    #region Edit

    private void buttonEdit_Click(object sender, EventArgs e)
    {
      // Passing true keeps the already built input form instead of rebuilding it.
      ShowInputForm(true);
    }
    #endregion

    #region Barcode

    private void buttonBarcode_Click(object sender, EventArgs e)
    {
      // A named profile is written to its file before barcodes are shown, and a failed save
      // keeps the input view; an unnamed one is only committed from the form.
      if (ProfileFullName != null)
      {
        buttonSave_Click(sender, e);
        // A failed save leaves InputDataChanged set, which keeps the operator in the input view
        // with the error shown.
        if (inputPanel.InputDataChanged)
        {
          return;
        }
      }
      else
      {
        inputPanel.SaveInputData();
      }

      ShowBarcodeForm();
    }

    #endregion
  }
}
