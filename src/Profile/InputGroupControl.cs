using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Lorvolin.RapidConfiguration.Profile
{
    /// <summary>
    /// The input rows of one data group under its title: an InputItemControl per item, or for a
    /// repeat group one child group control per sub-group, each numbered and, past MinCount,
    /// turned on and off by its check box.
    /// </summary>
    internal class InputGroupControl : UserControl
    {
        private const int RowIndent = 16;
        private const int BottomMargin = 8;

        private readonly InputGroupControl parentGroup;
        private readonly bool top;
        private readonly List<Control> rows = new List<Control>();
        private DataGroup groupData;
        private Label labelTitle;
        private CheckBox checkBoxUse;
        private int subGroupIndex;

        internal InputGroupControl(InputGroupControl parent, DataGroup group, bool top)
        {
            this.parentGroup = parent;
            this.top = top;
            this.BackColor = Color.White;
            this.Width = parent != null ? parent.Width - RowIndent : 640;
            InitInputForm(group);
        }

        /// <summary>
        /// Builds the rows for the group, dropping those of an earlier group.
        /// </summary>
        internal void InitInputForm(DataGroup group)
        {
            this.groupData = group;
            SuspendLayout();
            foreach (Control ctrl in Controls.Cast<Control>().ToList())
            {
                ctrl.Dispose();
            }
            Controls.Clear();
            rows.Clear();
            checkBoxUse = null;

            if (top)
            {
                labelTitle = new Label { AutoSize = true, Location = new Point(4, 6), Text = group.SchemeData.Title, UseMnemonic = false };
                labelTitle.Font = new Font(Font, FontStyle.Bold);
                Controls.Add(labelTitle);
            }
            else
            {
                // A sub-group is numbered from StartIndex; those up to MinCount are always on.
                subGroupIndex = parentGroup.groupData.SubGroups.IndexOf(group);
                group.ViewIndex = subGroupIndex;
                checkBoxUse = new CheckBox { AutoSize = true, Location = new Point(4, 4), UseMnemonic = false };
                checkBoxUse.Text = group.SchemeData.Title + " " + (subGroupIndex + group.SchemeData.StartIndex);
                checkBoxUse.Checked = group.CanInput;
                checkBoxUse.CheckedChanged += (sender, e) => LayoutRows();
                Controls.Add(checkBoxUse);
            }

            if (top && group.SchemeData.Repeat)
            {
                foreach (DataGroup sub in group.SubGroups)
                {
                    AddRow(new InputGroupControl(this, sub, false));
                }
            }
            else
            {
                var items = group.DataItems.Select(item => new InputItemControl(item)).ToList();
                items.ForEach(AddRow);
                items.ForEach(item => item.InitInput());
                UpdateDepends();
                foreach (InputItemControl item in items)
                {
                    item.SetInitStateDone();
                    item.OptionEventHandler = (sender, e) => { UpdateDepends(); LayoutRows(); };
                }
            }

            LayoutRows();
            ResumeLayout(false);
        }

        private void AddRow(Control row)
        {
            row.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            row.Left = RowIndent;
            row.Width = Width - RowIndent;
            rows.Add(row);
            Controls.Add(row);
        }

        /// <summary>
        /// An item with Depends is shown only while each key item of the group holds one of the
        /// listed values.
        /// </summary>
        private void UpdateDepends()
        {
            var items = rows.OfType<InputItemControl>().ToList();
            foreach (InputItemControl item in items)
            {
                var depends = item.InputItemData.SchemeData.Depends;
                if (depends.Count == 0)
                {
                    continue;
                }
                item.IgnoreInput = !depends.Keys.Cast<string>().All(key =>
                {
                    InputItemControl keyItem = items.FirstOrDefault(i => i.InputItemData.SchemeData.Name == key);
                    var values = (IEnumerable<string>)depends[key];
                    return keyItem != null && values.Contains(keyItem.RetrieveInput() ?? string.Empty);
                });
            }
        }

        /// <summary>
        /// Stacks the shown rows under the title and fits the height to them. A sub-group past
        /// MinCount turns on only after the one before it and off only before the one after it:
        /// the save-format JSON holds the sub-groups that are on in order, without their numbers.
        /// </summary>
        private void LayoutRows()
        {
            var checks = rows.OfType<InputGroupControl>().Select(sub => sub.checkBoxUse).ToList();
            for (int i = 0; i < checks.Count; i++)
            {
                checks[i].Enabled = i >= groupData.SchemeData.MinCount && (checks[i].Checked
                    ? i + 1 == checks.Count || !checks[i + 1].Checked
                    : i == 0 || checks[i - 1].Checked);
            }
            bool collapsed = checkBoxUse != null && !checkBoxUse.Checked;
            int y = (checkBoxUse != null ? (Control)checkBoxUse : labelTitle).Bottom + 4;
            foreach (Control row in rows)
            {
                var item = row as InputItemControl;
                bool shown = !collapsed && (item == null || !item.IgnoreInput);
                row.Visible = shown;
                if (shown)
                {
                    row.Top = y;
                    y += row.Height;
                }
            }
            Height = y + BottomMargin;
            parentGroup?.LayoutRows();
        }

        internal void ResetInput()
        {
            if (checkBoxUse != null)
            {
                checkBoxUse.Checked = subGroupIndex < groupData.SchemeData.MinCount;
            }
            foreach (Control row in rows)
            {
                (row as InputItemControl)?.InitInput();
                (row as InputGroupControl)?.ResetInput();
            }
            UpdateDepends();
            LayoutRows();
        }

        internal bool IsDirty()
        {
            return (checkBoxUse != null && checkBoxUse.Checked != groupData.CanInput)
                || rows.Any(row => row is InputItemControl ? ((InputItemControl)row).IsDirty() : ((InputGroupControl)row).IsDirty());
        }

        /// <summary>
        /// Stores every row's input; true when a stored value changed.
        /// </summary>
        internal bool SaveInputData()
        {
            bool changed = false;
            if (checkBoxUse != null)
            {
                changed = checkBoxUse.Checked != groupData.CanInput;
                groupData.CanInput = checkBoxUse.Checked;
            }
            foreach (Control row in rows)
            {
                var item = row as InputItemControl;
                changed = (item != null ? item.SaveInputData() : ((InputGroupControl)row).SaveInputData()) || changed;
            }
            return changed;
        }

        internal bool HasInputData()
        {
            if (checkBoxUse != null && !checkBoxUse.Checked)
            {
                return false;
            }
            return rows.Any(row => row is InputItemControl ? ((InputItemControl)row).HasInputData() : ((InputGroupControl)row).HasInputData());
        }
    }
}
