/*
 * Shows one data table as a header check box, a reset link, a description, a no-data message and a
 * panel that holds one InputGroupControl per data group. SetDataTable loads the table and sets the
 * header, dropping all group controls when the Repeat setting of groups matched from the end
 * changes; InitInputForm then builds or reuses group controls and disposes surplus ones. Groups
 * are built in one pass or, when UseTimerForMakingControls is set, one per timer tick, with
 * InputFormInited turning true only once all exist. Reset, dirty check, save and has-data check
 * each combine the check box with the same calls on every group control.
 */
using System;
using System.Windows.Forms;
using Lorvolin.RapidConfiguration.Common;
using log4net;

namespace Lorvolin.RapidConfiguration.Profile
{
	internal partial class InputTableControl : UserControl
	{
		private static readonly ILog LOG = LogManager.GetLogger(typeof(InputTableControl).Name);

		/// <summary>
		/// Milliseconds between timer ticks; each tick builds one group and one more tick ends the
		/// build, so 3 groups finish after about 4 seconds.
		/// </summary>
		private const int MakingTimerInterval = 1000;

		/// <summary>
		/// Holds a group control only during one CreateGroupControls call and is cleared again
		/// before that call returns.
		/// </summary>
		private InputGroupControl tempGroupCtrl = null;
		private DataTable inputTableData = null;

		private System.ComponentModel.ComponentResourceManager myResources;
		/// <summary>
		/// Slot in panelContents being built; slot k holds data group Count-1-k, so with 3 groups
		/// slots 0, 1, 2 hold groups 2, 1, 0.
		/// </summary>
		private int makingGroupIndex;

		/// <summary>
		/// Non-null only while a timed build runs; the designer's Dispose also disposes it.
		/// </summary>
		private Timer makingGroupTimer = null;
		
		////////////////////////////////////////////////////////
		// 
		//   Properites
		//
		internal DataTable InputTableData
		{
			get
			{
				return this.inputTableData;
			}
			set
			{
				this.inputTableData = value;
			}
		}

		/// <summary>
		/// False from SetDataTable until every group has a control; InitInputForm does nothing
		/// while it is true.
		/// </summary>
		internal bool InputFormInited { get; private set; }

		internal bool UseTimerForMakingControls { get; set; }


		////////////////////////////////////////////////////////
		// 
		//   Public methods
		//
		internal InputTableControl(DataTable inputData)
		{
			InitializeComponent();

			myResources = new System.ComponentModel.ComponentResourceManager(typeof(InputTableControl));
			SetDataTable(inputData);
		}

		internal void InitInputForm()
		{
			if (this.InputFormInited)
			{
				return;
			}

			CreateSubControls();
			// Controls beyond the new group count remain from a larger earlier table; they are
			// removed from the end and disposed, e.g. 5 controls and 3 groups remove slots 4 and
			// 3.
			for (int i = panelContents.Controls.Count - 1; i >= this.inputTableData.DataGroups.Count; i--)
			{
				Control ctrl = panelContents.Controls[i];
				panelContents.Controls.RemoveAt(i);

				ctrl.Dispose();
			}

			// Tab order runs check box, then reset link, then the groups.
			this.checkBoxUse.TabIndex = 1;
			this.linkLabelReset.TabIndex = 2;
			this.panelContents.TabIndex = 3;
		}

		internal void SetDataTable(DataTable inputData)
		{
			this.InputFormInited = false;
			if (this.inputTableData != null)
			{
				// Group controls are reused by slot, and slot i-1 holds the i-th group from the
				// end, so groups are compared from the end; any Repeat mismatch in the shared
				// range drops all controls so they are rebuilt, while extra groups on either side
				// are not compared.
				int minCount = Math.Min(this.inputTableData.DataGroups.Count, inputData.DataGroups.Count);
				for (int i = 1; i <= minCount; i++)
				{
					if (this.inputTableData.DataGroups[this.inputTableData.DataGroups.Count - i].SchemeData.Repeat != inputData.DataGroups[inputData.DataGroups.Count - i].SchemeData.Repeat)
					{
						DestroyAllSubControls();
						break;
					}
				}
			}
			this.inputTableData = inputData;
			
			// Switch of control
			this.checkBoxUse.Checked = this.inputTableData.Enabled;
			if (this.inputTableData.ShowEnabled && !CryptoUtils.IsEmpty(this.inputTableData.SchemeData.Headline))
			{
				// Headline
				this.checkBoxUse.Text = this.inputTableData.SchemeData.Headline;
			}
			else
			{
				// Use {0} as table name; the pattern comes from the resources, as the text already
				// holds an earlier table's name.
				this.checkBoxUse.Text = String.Format(null, this.myResources.GetString("checkBoxUse.Text"), this.inputTableData.SchemeData.Title);
			}
			this.checkBoxUse.Visible = this.inputTableData.ShowEnabled;

			// Description
			this.labelDescription.Text = this.inputTableData.SchemeData.Description;
			// The description is hidden when the scheme gives an empty text.
			this.labelDescription.Visible = (this.labelDescription.Text.Length > 0);

			// Reset
			this.linkLabelReset.Visible = true;

			// Message and Contents
			this.tableLayoutPanel.Visible = (this.inputTableData.DataGroups.Count == 0);
			// With no groups the no-data message is shown in place of the panel.
			this.panelContents.Visible = (this.inputTableData.DataGroups.Count > 0);
		}


		private void DestroyAllSubControls()
		{
			for (int i = panelContents.Controls.Count - 1; i >= 0; i--)
			{
				panelContents.Controls[i].Dispose();
			}
			panelContents.Controls.Clear();
		}

		private void CreateSubControls()
		{
			this.Cursor = Cursors.WaitCursor;

			// Built at once unless timed building is on; in the timed case the wait cursor stays
			// until the last group exists.
			if (this.InputFormInited || !this.UseTimerForMakingControls)
			{
				for (int groupIdx = 0; groupIdx < this.inputTableData.DataGroups.Count; groupIdx++)
				{
					this.makingGroupIndex = groupIdx;
					CreateGroupControls();
				}
				this.InputFormInited = true;
				this.Cursor = Cursors.Arrow;
			}
			else
			{
				this.makingGroupIndex = 0;
				// A build still running for an earlier table is stopped before the new one starts.
				this.makingGroupTimer?.Dispose();
				this.makingGroupTimer = new Timer();
				this.makingGroupTimer.Tick += (obj, events) => 
					{
						CreateGroupControls();
					};
				this.makingGroupTimer.Interval = InputTableControl.MakingTimerInterval;
				this.makingGroupTimer.Start();
			}
		}

		private void CreateGroupControls()
		{
			if (this.makingGroupIndex >= this.inputTableData.DataGroups.Count)
			{
				if (!this.InputFormInited)
				{
					this.InputFormInited = true;
					this.Cursor = Cursors.Arrow;

					if (this.makingGroupTimer != null)
					{
						this.makingGroupTimer.Stop();
						this.makingGroupTimer.Dispose();
						this.makingGroupTimer = null;
					}
				}
				return;
			}

			// Groups are added from last to first because Dock Top places each newly added control
			// above the earlier ones, so group 0 ends up at the top.
			int realGroupIdx = (this.inputTableData.DataGroups.Count - 1 - this.makingGroupIndex);
			DataGroup groupData = this.inputTableData.DataGroups[realGroupIdx];
			this.tempGroupCtrl = null;
			// A control already in this slot is reinitialised with the new group data rather than
			// replaced.
			if (this.makingGroupIndex < panelContents.Controls.Count)
			{
				this.tempGroupCtrl = (InputGroupControl)panelContents.Controls[this.makingGroupIndex];
				this.tempGroupCtrl.InitInputForm(groupData);
			}
			else
			{
				this.tempGroupCtrl = new InputGroupControl(null, groupData, true);
				this.tempGroupCtrl.Dock = DockStyle.Top;
				// TabIndex follows the data order, not the slot order.
				this.tempGroupCtrl.TabIndex = realGroupIdx;
				panelContents.Controls.Add(this.tempGroupCtrl);
			}
			this.tempGroupCtrl = null;

			// Only the timed path advances the index here; the synchronous loop sets it itself.
			if (!this.InputFormInited)
			{
				this.makingGroupIndex++;
			}
		}

		private void linkLabelReset_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			// Asks only when something differs from the scheme defaults, with No as the default
			// button.
			if (HasInputData() && DialogResult.Yes == MessageBox.Show(this, this.myResources.GetString("ConfirmResetMessage"), this.myResources.GetString("ConfirmResetTitle"), MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2))
			{
				ResetInput();
			}
		}

		internal void ResetInput()
		{
			InputTableControl.LOG.InfoFormat("Clear all input data for table: {0}", this.inputTableData.SchemeData.Name);

			// Resets to the scheme default UseForBarcode, not to the saved Enabled value.
			this.checkBoxUse.Checked = this.inputTableData.SchemeData.UseForBarcode;
			for (int i = 0; i < panelContents.Controls.Count; i++)
			{
				((InputGroupControl)panelContents.Controls[i]).ResetInput();
			}
		}

		/// <summary>
		/// Compares with the saved state in Enabled, whereas HasInputData compares with the scheme
		/// default.
		/// </summary>
		internal bool IsDirty()
		{
			if (this.checkBoxUse.Checked != this.inputTableData.Enabled)
			{
				return true;
			}

			for (int i = 0; i < panelContents.Controls.Count; i++)
			{
				if (((InputGroupControl)panelContents.Controls[i]).IsDirty())
				{
					return true;
				}
			}
			return false;
		}

		internal  bool SaveInputData()
		{
			bool hasError = false;
			this.inputTableData.Enabled = this.checkBoxUse.Checked;
			for (int i = 0; i < panelContents.Controls.Count; i++)
			{
				// The save call comes first so every group is saved even after an earlier group
				// reported an error; the result is true if any group did.
				hasError = ((InputGroupControl)panelContents.Controls[i]).SaveInputData() || hasError;
			}
			return hasError;
		}

		internal bool HasInputData()
		{
			if (this.checkBoxUse.Checked != this.inputTableData.SchemeData.UseForBarcode)
			{
				return true;
			}

			for (int i = 0; i < panelContents.Controls.Count; i++)
			{
				if (((InputGroupControl)panelContents.Controls[i]).HasInputData())
				{
					return true;
				}
			}

			return false;
		}
	}
}
