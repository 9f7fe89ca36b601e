/*
 * Builds one tab page per data table of a ProfileData, each holding an InputTableControl, and
 * reuses the pages from the previous build whose scheme name still appears while disposing the
 * rest. Only the first page's form is built when the panel is initialized; every other page builds
 * its form the first time its tab is selected. IsDirty, SaveInputData and HasInputData walk every
 * page and consult only tables whose form has been built. InputDataChanged records that a change
 * has been seen. InitInputForm has to run before those queries see any pages.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Lorvolin.RapidConfiguration.Profile
{
    /// <summary>
    /// Profile input panel
    /// </summary>
    internal partial class InputPanel : System.Windows.Forms.UserControl
    {
        /// <summary>
        /// Scratch slot for MakeInputPages, which sets it to null at the start and again at the
        /// end.
        /// </summary>
        private TabPage tempTabPage = null;

        /// <summary>
        /// Also written by InitInputForm and tabControl_Selecting, where it keeps pointing at the
        /// last table control that was built.
        /// </summary>
        private InputTableControl tempTableCtrl = null;

        /// <summary>
        /// Profile whose DataTables decide the number, order and content of the pages.
        /// </summary>
        private ProfileData inputProfileData = null;

        /// <summary>
        /// Shows whether the input data has been changed.
        /// </summary>
        /// <remarks>
        /// Continuance of data input may be checked.
        /// </remarks>
        internal bool InputDataChanged
        {
            // IsDirty sets this to true and SaveInputData ORs into it, but nothing in this class
            // sets it back to false.
            get;
            set;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="InputPanel"/> class.
        /// </summary>
        internal InputPanel()
        {
            InitializeComponent();
        }
        #region Initialize

        /// <summary>
        /// Creates an input panel for the specified profile data.
        /// </summary>
        /// <param name="data">Profile data</param>
        internal void InitInputForm(ProfileData data)
        {
            this.inputProfileData = data;
            // Existing pages are collected by scheme name before the clear, so MakeInputPages can
            // take them back instead of creating new ones.
            Hashtable preControls = RetrieveTabPages();

            // Clearing only detaches the pages; they stay alive through preControls.
            tabControl.Controls.Clear();
            tabControl.TabIndex = 1;

            // Pages are added in table order, and each page that is reused is removed from
            // preControls.
            for (int tableIndex = 0; tableIndex < inputProfileData.DataTables.Count; tableIndex++)
            {
                MakeInputPages(preControls, tableIndex);
            }

            // Whatever is left has no matching table. For example, with old pages A, B and C and
            // new tables B and D, B is reused, D is created, and A and C are disposed here.
            foreach (Control pageCtrl in preControls.Values)
            {
                pageCtrl.Dispose();
            }

            preControls.Clear();

            // Only the first page is built now. If that page was reused, its already-built form is
            // initialized again.
            if (tabControl.Controls.Count > 0)
            {
                TabPage tabPage = tabControl.Controls[0] as TabPage;
                this.tempTableCtrl = (InputTableControl)tabPage.Controls[0];
                this.tempTableCtrl.InitInputForm();
            }
        }
        #endregion


        /// <summary>
        /// Create an input form for a profile data item in <see cref="TabControl"/> pages.
        /// </summary>
        /// <param name="oldPages">Old pages for reuse</param>
        /// <param name="makingPageIndex">Index of the profile data item for a new page</param>
        #region MakeInputPages
        private void MakeInputPages(Hashtable oldPages, int makingPageIndex)
        {
            this.tempTabPage = null;
            DataTable inputTable          = this.inputProfileData.DataTables[makingPageIndex];
            SchemeTable profileSchemeData = inputTable.SchemeData;

            // Pages are matched by scheme name, and the title is rewritten because it can differ
            // between builds.
            if (oldPages != null &&
                oldPages.ContainsKey(profileSchemeData.Name))
            {
                //再生成時、Dispose()されていないページ
                this.tempTabPage = (TabPage)oldPages[profileSchemeData.Name];
                this.tempTabPage.Text = profileSchemeData.Title;
                // Taking the entry out keeps this page away from the disposal loop in
                // InitInputForm.
                oldPages.Remove(profileSchemeData.Name);
                this.tempTableCtrl = (InputTableControl)this.tempTabPage.Controls[0];
                // The reused control is given the new table, and its form is built later, either
                // in InitInputForm or on tab selection.
                this.tempTableCtrl.SetDataTable(inputTable);
            }

            if (this.tempTabPage == null)
            {
                //ページ新規生成
                this.tempTabPage = new TabPage(profileSchemeData.Title);
                this.tempTabPage.UseVisualStyleBackColor = false;
                this.tempTabPage.AutoScroll = false;

                // The new control fills its page with no border, padding or margin.
                this.tempTableCtrl = new InputTableControl(inputTable);
                this.tempTableCtrl.Padding = new System.Windows.Forms.Padding(0);
                this.tempTableCtrl.BorderStyle = System.Windows.Forms.BorderStyle.None;
                this.tempTableCtrl.Margin = new System.Windows.Forms.Padding(0);
                this.tempTableCtrl.AutoScroll = false;
                this.tempTableCtrl.Dock = System.Windows.Forms.DockStyle.Fill;
                this.tempTabPage.Controls.Add(this.tempTableCtrl);
            }

            this.tabControl.Controls.Add(this.tempTabPage);

            // Both scratch fields are cleared so they do not keep a reference to the page that was
            // just added.
            this.tempTabPage = null;
            this.tempTableCtrl = null;
        }
        #endregion

        /// <summary>
        /// Collect tab pages
        /// </summary>
        /// <returns>tab pages</returns>
        #region RetrieveTabPages

        private Hashtable RetrieveTabPages()
        {
            Hashtable tablePageTable = new Hashtable();

            for (int i = 0; i < tabControl.Controls.Count; i++)
            {
                Control pageCtrl = tabControl.Controls[i];
                // Each page is expected to hold an InputTableControl as its first child.
                // Hashtable.Add throws ArgumentException if two pages share a scheme name.
                InputTableControl table = pageCtrl.Controls[0] as InputTableControl;
                tablePageTable.Add(table.InputTableData.SchemeData.Name, pageCtrl);
            }

            return tablePageTable;
        }
        #endregion

        #region OperateInputData

        /// <summary>
        /// Check if the input data you have entered is continuing.
        /// </summary>
        /// <returns>Has the entered data been changed?</returns>
        internal bool IsDirty()
        {
            // Once a change has been recorded, the pages are not scanned again.
            if (this.InputDataChanged)
            {
                return true;
            }
            for (int i = 0; i < this.tabControl.Controls.Count; i++)
            {
                //一ページ分
                Control pageCtrl = this.tabControl.Controls[i];
                for (int j = 0; j < pageCtrl.Controls.Count; j++)
                {
                    InputTableControl table = (InputTableControl)pageCtrl.Controls[j];
                    // A table whose form was never built counts as unchanged, and the first
                    // changed table is cached into InputDataChanged.
                    if (table.InputFormInited && table.IsDirty())
                    {
                        this.InputDataChanged = true;
                        return true;
                    }
                }
            }
            return false;
        }

        internal void SaveInputData()
        {
            for (int i = 0; i < this.tabControl.Controls.Count; i++)
            {
                //一ページ分
                Control pageCtrl = this.tabControl.Controls[i];
                for (int j = 0; j < pageCtrl.Controls.Count; j++)
                {
                    InputTableControl table = (InputTableControl)pageCtrl.Controls[j];
                    if (table.InputFormInited)
                    {
                        // The OR means a true result from an earlier table is kept even when later
                        // tables return false.
                        this.InputDataChanged |= table.SaveInputData();
                    }
                }
            }
        }

        /// <summary>
        /// Is there an input on this screen?
        /// </summary>
        /// <returns>
        /// true=Something was entered
        /// </returns>
        internal bool HasInputData()
        {
            for (int i = 0; i < this.tabControl.Controls.Count; i++)
            {
                //一ページ分
                Control pageCtrl = this.tabControl.Controls[i];
                for (int j = 0; j < pageCtrl.Controls.Count; j++)
                {
                    InputTableControl table = (InputTableControl)pageCtrl.Controls[j];
                    // The method returns at the first built table that reports input. Unbuilt
                    // tables are ignored.
                    if (table.InputFormInited && table.HasInputData())
                    {
                        return true;
                    }
                }
            }
            return false;
        }
        #endregion

        #region Tab Selecting
        private void tabControl_Selecting(object sender, TabControlCancelEventArgs e)
        {
            // Tabs that are missing or empty are passed over, and the selection is never
            // cancelled.
            if (e.TabPage == null || e.TabPage.Controls.Count == 0)
            {
                return;
            }

            tempTableCtrl = (InputTableControl)e.TabPage.Controls[0];

            // The form is built on first selection, with a wait cursor shown while InitInputForm
            // runs.
            if (!tempTableCtrl.InputFormInited)
            {
                this.Cursor = Cursors.WaitCursor;
                tempTableCtrl.InitInputForm();
                this.Cursor = Cursors.Arrow;
            }
        }

        #endregion
    }
}
