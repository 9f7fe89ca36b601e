/*
 * Builds and reads one input row of a profile form for a single DataItem, showing one editor that
 * depends on the scheme category: a text box for strings and integers, a read-only text box plus
 * browse button for files, an IP address box, or a combo box or multi-select list for option
 * lists. The constructor and InitInputForm load the item, and InitInput then hides the unused
 * editors and fills the chosen one from initValue. After SetInitStateDone has recorded a baseline,
 * InitInput resets the editor to the scheme default instead of laying it out again. RetrieveInput,
 * SaveInputData and IsDirty read the editor back as a trimmed string, or null for no data, and
 * compare it with the item's stored InputData.
 */
using Lorvolin.RapidConfiguration.Common;
using Lorvolin.RapidConfiguration.Main;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace Lorvolin.RapidConfiguration.Profile
{
    /// <summary>
    /// Class InputItemControl
    /// </summary>
    internal class InputItemControl : UserControl
    {
        /// <summary>
        /// The file size maximum
        /// </summary>
        private const int FileSizeMax = 128 * 1024;

        /// <summary>
        /// The show text maximum
        /// </summary>
        private const int ShowTextMax = 128;

        /// <summary>
        /// The multiple separator
        /// </summary>
        private const char MultiSeparator = ',';

        /// <summary>
        /// The initial value
        /// </summary>
        private string initValue;

        /// <summary>
        /// The initialize state done
        /// </summary>
        private bool initStateDone;

        /// <summary>
        /// The file path name
        /// </summary>
        private string filePathName;

        /// <summary>
        /// The file base64 data
        /// </summary>
        private string fileBase64Data;

        /// <summary>
        /// The ignore input
        /// </summary>
        private bool ignoreInput;

        /// <summary>
        /// The initial height
        /// </summary>
        private int initHeight;

        /// <summary>
        /// The initial input panel height
        /// </summary>
        private int initInputPanelHeight;

        /// <summary>
        /// The initial textbox width
        /// </summary>
        private int initTextboxWidth;

        /// <summary>
        /// The option event handler
        /// </summary>
        private EventHandler optionEventHandler;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private IContainer components;

        private Label labelDescription;
        private Label labelTitle;
        private TextBox textBox;
        private Label labelStatus;
        private IPAddressControlLib.IPAddressControl ipAddressCtrl;
        internal ComboBox comboBox;
        private OpenFileDialog openFileDialog;
        private Button buttonAction;
        private ListBox listBox;

        /// <summary>
        /// Gets a value indicating whether this instance is initialize state done.
        /// </summary>
        /// <value><c>true</c> if this instance is initialize state done; otherwise, <c>false</c>.</value>
        internal bool IsInitStateDone => initStateDone;

        /// <summary>
        /// Gets or sets the input data of the item.
        /// </summary>
        /// <value>The input data of the item.</value>
        internal DataItem InputItemData { get; set; }

        /// <summary>
        /// Gets or sets the option event handler.
        /// </summary>
        /// <value>The option event handler.</value>
        internal EventHandler OptionEventHandler
        {
            get
            {
                return optionEventHandler;
            }

            set
            {
                // The old handler is detached before the new one is attached, so reassigning never
                // leaves two handlers on SelectedIndexChanged; assigning null only detaches.
                if (comboBox != null)
                {
                    if (optionEventHandler != null)
                    {
                        comboBox.SelectedIndexChanged -= optionEventHandler;
                    }

                    if (value != null)
                    {
                        comboBox.SelectedIndexChanged += value;
                    }
                }

                optionEventHandler = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [ignore input].
        /// </summary>
        /// <value><c>true</c> if [ignore input]; otherwise, <c>false</c>.</value>
        internal bool IgnoreInput
        {
            get
            {
                return ignoreInput;
            }

            set
            {
                // An ignored item is hidden, and RetrieveInput then reports null for it whatever
                // its editor holds.
                ignoreInput = value;
                Visible = !ignoreInput;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="InputItemControl"/> class.
        /// </summary>
        /// <param name="item">The item.</param>
        internal InputItemControl(DataItem item)
        {
            InitializeComponent();

            // Sizes must be read before InitInputForm and any InitInput call, because
            // InitInputForList changes Height and the list heights from these values.
            initHeight = Height;
            initInputPanelHeight = comboBox.Height;
            initTextboxWidth = textBox.Width;
            InitInputForm(item);
        }

        /// <summary>
        /// Initializes the input form.
        /// </summary>
        /// <param name="item">The item.</param>
        internal void InitInputForm(DataItem item)
        {
            // Clearing IgnoreInput first makes the row visible again when a control is reused for
            // a new item; it is hidden again below when the scheme lists dependencies.
            IgnoreInput = false;
            InputItemData = item;
            initValue = InputItemData.InputData == null ? InputItemData.SchemeData.Default : InputItemData.InputData;
            labelTitle.Text = InputItemData.SchemeData.Title;
            labelDescription.Text = InputItemData.SchemeData.Description;
            labelDescription.Visible = labelDescription.Text.Length > 0;
            labelStatus.Visible = InputItemData.SchemeData.Must;
            IgnoreInput = InputItemData.SchemeData.Depends.Count > 0;
            initStateDone = false;
            // Detaches any option handler left over from an earlier item.
            OptionEventHandler = null;
        }

        /// <summary>
        /// Sets the initial state done.
        /// </summary>
        internal void SetInitStateDone()
        {
            // Runs only once: the current editor content becomes both the baseline initValue and
            // the item's InputData, so IsDirty compares against what the user saw after layout,
            // not the raw saved value.
            if (!initStateDone)
            {
                initValue = RetrieveInput();
                InputItemData.InputData = initValue;
                initStateDone = true;
            }
        }

        /// <summary>
        /// Initializes the input.
        /// </summary>
        internal void InitInput()
        {
            // Categories other than the four named ones fall through to the string editor.
            switch (InputItemData.SchemeData.Category)
            {
                case Category.File:
                    InitInputForFile();
                    break;

                case Category.IP:
                    InitInputForIp();
                    break;

                case Category.List:
                    InitInputForList();
                    break;

                case Category.Integer:
                    InitInputForInt();
                    break;

                default:
                case Category.String:
                    InitInputForString();
                    break;
            }
        }

        /// <summary>
        /// Initializes the input for file.
        /// </summary>
        private void InitInputForFile()
        {
            if (initStateDone)
            {
                // After SetInitStateDone this resets the file data to the scheme default; it is
                // copied into fileBase64Data below like any loaded value.
                textBox.Text = InputItemData.SchemeData.Default;
            }
            else
            {
                RemoveNoUseCtrl(ipAddressCtrl);
                RemoveNoUseCtrl(comboBox);
                RemoveNoUseCtrl(listBox);
                buttonAction.Visible = true;
                textBox.ReadOnly = true;
                textBox.Visible = true;
                // The text box is narrowed by the button width so the browse button fits beside
                // it.
                textBox.Width = initTextboxWidth - buttonAction.Width;
                textBox.Text = initValue;
            }

            // The full text is saved first, then the box is cut to the first ShowTextMax (128)
            // characters; a 300-character value keeps all 300 in fileBase64Data but shows 128.
            fileBase64Data = textBox.Text;
            textBox.Text = fileBase64Data.Substring(0, (fileBase64Data.Length > ShowTextMax) ? ShowTextMax : fileBase64Data.Length);
        }

        /// <summary>
        /// Initializes the input for ip.
        /// </summary>
        private void InitInputForIp()
        {
            if (initStateDone)
            {
                ipAddressCtrl.Text = InputItemData.SchemeData.Default;
            }
            else
            {
                // Passing openFileDialog does nothing, because an OpenFileDialog is not a Control
                // and RemoveNoUseCtrl skips non-controls.
                RemoveNoUseCtrl(comboBox);
                RemoveNoUseCtrl(textBox);
                RemoveNoUseCtrl(buttonAction);
                RemoveNoUseCtrl(listBox);
                RemoveNoUseCtrl(openFileDialog);
                ipAddressCtrl.Visible = true;
                ipAddressCtrl.Text = initValue;
            }
        }

        /// <summary>
        /// Initializes the input for int.
        /// </summary>
        private void InitInputForInt()
        {
            // The string layout runs first and sets MaxLength and the status text, which this
            // method then narrows and replaces.
            InitInputForString();

            string minValText = InputItemData.SchemeData.MinValue.ToString(System.Globalization.CultureInfo.CurrentCulture);
            string maxValText = InputItemData.SchemeData.MaxValue.ToString(System.Globalization.CultureInfo.CurrentCulture);
            // MaxLength becomes the smaller of the string limit and the longer bound text. With
            // MinValue -100 and MaxValue 5000 both texts have length 4, so at most 4 characters
            // can be typed.
            int maxLen = (minValText.Length > maxValText.Length) ? minValText.Length : maxValText.Length;
            textBox.MaxLength = (maxLen > textBox.MaxLength) ? textBox.MaxLength : maxLen;
            // An empty optional box is left empty. An empty required box also stays empty, because
            // ParseInt falls back to MinValue, which is neither below nor above the range.
            if (textBox.Text.Length > 0 || InputItemData.SchemeData.Must)
            {
                // Out-of-range text is clamped to the nearest bound: with range 1 to 10, "0"
                // becomes "1" and "42" becomes "10".
                int valInt = ParseInt(textBox.Text);
                if (valInt < InputItemData.SchemeData.MinValue)
                {
                    textBox.Text = minValText;
                }
                else if (valInt > InputItemData.SchemeData.MaxValue)
                {
                    textBox.Text = maxValText;
                }
            }

            labelStatus.Text = string.Format(System.Globalization.CultureInfo.CurrentCulture, Properties.Resources.IntRange, minValText, maxValText);
            // Red marks a required item, black an optional one.
            labelStatus.ForeColor = InputItemData.SchemeData.Must ? Color.Red : Color.Black;
            labelStatus.Visible = true;
            labelStatus.PerformLayout();
        }

        /// <summary>
        /// Removes the no use control.
        /// </summary>
        /// <param name="ctrl">The control.</param>
        private static void RemoveNoUseCtrl(object ctrl)
        {
            // Only Controls are hidden; any other object passed in is ignored.
            var visibleCtrl = ctrl as Control;

            if (visibleCtrl != null)
            {
                visibleCtrl.Visible = false;
            }
        }

        /// <summary>
        /// Initializes the input for string.
        /// </summary>
        private void InitInputForString()
        {
            if (initStateDone)
            {
                textBox.Text = InputItemData.SchemeData.Default;
            }
            else
            {
                RemoveNoUseCtrl(ipAddressCtrl);
                RemoveNoUseCtrl(comboBox);
                RemoveNoUseCtrl(buttonAction);
                RemoveNoUseCtrl(listBox);
                RemoveNoUseCtrl(openFileDialog);
                textBox.ReadOnly = false;
                textBox.Visible = true;
                // MaxLength is set from the scheme before the text is assigned; the integer layout
                // narrows it further after this returns.
                textBox.MaxLength = InputItemData.SchemeData.MaxLength;
                textBox.Text = initValue;

                labelStatus.Text = string.Format(System.Globalization.CultureInfo.CurrentCulture, Properties.Resources.StringRange, InputItemData.SchemeData.MinLength, textBox.MaxLength);
                labelStatus.ForeColor = InputItemData.SchemeData.Must ? Color.Red : Color.Black;
                labelStatus.Visible = true;
                labelStatus.PerformLayout();
            }
        }

        /// <summary>
        /// Initializes the input for list.
        /// </summary>
        [SuppressMessage("Maintainability", "CA1502:Avoid excessive complexity", Justification = "Reviewed.")]
        private void InitInputForList()
        {
            // The selection text is initValue on first layout and the scheme Default on later
            // resets.
            string selText = initValue;

            if (initStateDone)
            {
                selText = InputItemData.SchemeData.Default;
            }
            else
            {
                RemoveNoUseCtrl(ipAddressCtrl);
                RemoveNoUseCtrl(textBox);
                RemoveNoUseCtrl(buttonAction);
                RemoveNoUseCtrl(openFileDialog);
                if (InputItemData.SchemeData.MultiSelect)
                {
                    // A multi-select list gets three times the designer row height, and the list
                    // box three times the combo box height, so several options are visible at
                    // once.
                    Height = initHeight * 3;
                    listBox.Height = initInputPanelHeight * 3;
                    RemoveNoUseCtrl(comboBox);
                }
                else
                {
                    Height = initHeight;
                    comboBox.Height = initInputPanelHeight;
                    RemoveNoUseCtrl(listBox);
                    comboBox.Visible = true;
                }
            }

            // Filling the items runs on every call, so a reset rebuilds the list and reapplies the
            // selection.
            if (InputItemData.SchemeData.MultiSelect)
            {
                InitListBoxForList(selText);
            }
            else
            {
                InitComboxForList(selText);
            }
        }

        /// <summary>
        /// Initializes the combox for list.
        /// </summary>
        /// <param name="selText">The sel text.</param>
        [SuppressMessage("Maintainability", "CA1502:Avoid excessive complexity", Justification = "Reviewed.")]
        private void InitComboxForList(string selText)
        {
            // Stays -1 until a match is found, which selects the first option.
            int targetIndex = -1;

            comboBox.Visible = true;
            comboBox.Items.Clear();

            for (int i = 0; i < InputItemData.SchemeData.Options.Count; i++)
            {
                string option = InputItemData.SchemeData.Options[i];
                comboBox.Items.Add(option);
                // Display options are matched first, with ordinal case-sensitive Equals; empty
                // options never match.
                if (selText != null && option.Length > 0 && option.Equals(selText))
                {
                    targetIndex = i;
                }
            }

            // Stored option values are searched only when no display option matched, and their
            // index is used directly as the combo box index. With Options Low and High,
            // OptionsValues 1 and 2, and selText "2", the first loop finds nothing and this loop
            // picks index 1.
            for (int i = 0; targetIndex < 0 && i < InputItemData.SchemeData.OptionsValues.Count; i++)
            {
                string optionsValues = InputItemData.SchemeData.OptionsValues[i];
                if (selText != null && optionsValues.Length > 0 && optionsValues.Equals(selText))
                {
                    targetIndex = i;
                }
            }

            comboBox.SelectedIndex = targetIndex < 0 ? 0 : targetIndex;
        }

        /// <summary>
        /// Initializes the list box for list.
        /// </summary>
        /// <param name="selText">The sel text.</param>
        [SuppressMessage("Maintainability", "CA1502:Avoid excessive complexity", Justification = "Reviewed.")]
        private void InitListBoxForList(string selText)
        {
            listBox.Visible = true;
            listBox.Items.Clear();
            listBox.SelectedItems.Clear();
            // The stored text is a comma-separated list: "a,b" splits into a and b, and a null
            // value becomes one empty entry, which selects nothing because empty options and
            // values are skipped.
            selText = selText == null ? string.Empty : selText;
            var collection = new Collection<string>(selText.Split(MultiSeparator));

            for (int i = 0; i < InputItemData.SchemeData.Options.Count; i++)
            {
                string option = InputItemData.SchemeData.Options[i];
                listBox.Items.Add(option);
                if (option.Length > 0 && collection.Contains(option))
                {
                    listBox.SelectedItems.Add(option);
                }
            }

            // A matched stored value selects the display option at the same index, so "1" in
            // OptionsValues selects Options[0].
            for (int i = 0; i < InputItemData.SchemeData.OptionsValues.Count; i++)
            {
                string optionsValues = InputItemData.SchemeData.OptionsValues[i];
                if (optionsValues.Length > 0 && collection.Contains(optionsValues))
                {
                    listBox.SelectedItems.Add(InputItemData.SchemeData.Options[i]);
                }
            }
        }

        /// <summary>
        /// Saves the input data.
        /// </summary>
        /// <returns><c>true</c> if data is dirty, <c>false</c> otherwise.</returns>
        internal bool SaveInputData()
        {
            // The value is stored before the comparison, so after this call IsDirty reports false
            // until the editor changes again.
            string oldValue = InputItemData.InputData;
            InputItemData.InputData = RetrieveInput();

            // Two nulls count as unchanged; otherwise the values are compared by string Equals.
            // Old "a" and new null gives true, and old null and new null gives false.
            return !(oldValue == null && InputItemData.InputData == null || (oldValue != null && oldValue.Equals(InputItemData.InputData)));
        }

        /// <summary>
        /// Determines whether the item is dirty.
        /// </summary>
        /// <returns><c>true</c> if data is dirty, <c>false</c> otherwise.</returns>
        internal bool IsDirty()
        {
            // Same comparison as SaveInputData, but InputData is left unchanged.
            string oldValue = InputItemData.InputData;
            string newValue = RetrieveInput();

            return !(oldValue == null && newValue == null || (oldValue != null && oldValue.Equals(newValue)));
        }

        /// <summary>
        /// Retrieves the input.
        /// </summary>
        /// <returns>System.String.</returns>
        internal string RetrieveInput()
        {
            // ignored no data
            if (IgnoreInput)
            {
                return null;
            }

            // Everything below applies only when the item is not ignored.
            return RetrieveInputForce();
        }

        /// <summary>
        /// Retrieves the input force.
        /// </summary>
        /// <returns>System.String.</returns>
        internal string RetrieveInputForce()
        {
            // Each category returns a trimmed string, or null when nothing usable is entered.
            string val = null;

            switch (InputItemData.SchemeData.Category)
            {
                case Category.File:
                    val = FixValue(fileBase64Data);
                    break;

                case Category.IP:
                    val = FixValueIp(ipAddressCtrl.Text);
                    break;

                case Category.List:
                    // The joined list text goes through FixValue as well, so an empty selection
                    // ends up null.
                    val = FixValue(FixValueList());
                    break;

                case Category.Integer:
                    val = FixValueInt(textBox.Text);
                    break;

                default:
                case Category.String:
                    val = FixValue(textBox.Text);
                    break;
            }

            return val;
        }

        /// <summary>
        /// Fixes the integer value.
        /// </summary>
        /// <param name="val">The value.</param>
        /// <returns>System.String.</returns>
        private string FixValueInt(string val)
        {
            val = FixValue(val);

            // Reformatting through int.Parse removes leading zeros and signs: " 007 " becomes "7".
            // Text that cannot be parsed, such as a lone "-", becomes MinValue.
            return val != null ? ParseInt(val).ToString(System.Globalization.CultureInfo.CurrentCulture) : null;
        }

        /// <summary>
        /// Parses the int.
        /// </summary>
        /// <param name="val">The value.</param>
        /// <returns>System.Int32.</returns>
        private int ParseInt(string val)
        {
            try
            {
                // A null format provider makes int.Parse use the current culture.
                return int.Parse(val, null);
            }
            catch (ArgumentNullException)
            {
                // Each failure (null, bad format, or a number outside the int range such as
                // "99999999999") yields MinValue instead of an exception.
                return InputItemData.SchemeData.MinValue;
            }
            catch (FormatException)
            {
                return InputItemData.SchemeData.MinValue;
            }
            catch (OverflowException)
            {
                return InputItemData.SchemeData.MinValue;
            }
        }

        /// <summary>
        /// Fixes the IP value.
        /// </summary>
        /// <param name="val">The value.</param>
        /// <returns>System.String.</returns>
        private static string FixValueIp(string val)
        {
            val = FixValue(val);
            // Leading and trailing dots are trimmed unless CryptoUtils.IsEmpty accepts the value,
            // so a partly typed "10.0.." becomes "10.0"; a value it calls empty after trimming
            // becomes null.
            val = CryptoUtils.IsEmpty(val) ? val : val.Trim('.');
            val = !CryptoUtils.IsEmpty(val) ? val : null;

            return val;
        }

        /// <summary>
        /// Fixes the list value.
        /// </summary>
        /// <returns>System.String.</returns>
        private string FixValueList()
        {
            string val = null;

            if (InputItemData.SchemeData.MultiSelect)
            {
                // Indices come in list order, and each selected entry adds its stored value, or
                // its display text when OptionsValues is shorter. Selecting indices 0 and 1 with
                // values 1 and 2 gives "1,2".
                for (int i = 0; i < listBox.SelectedIndices.Count; i++)
                {
                    int index = listBox.SelectedIndices[i];

                    // The comma is added before the next entry, so no separator goes in front of
                    // the first one.
                    if (val != null && val.Length > 0)
                    {
                        val += MultiSeparator;
                    }

                    if (index >= 0 && index < InputItemData.SchemeData.OptionsValues.Count)
                    {
                        val = (val == null ? string.Empty : val) + InputItemData.SchemeData.OptionsValues[index];
                    }
                    else if (index >= 0 && index < InputItemData.SchemeData.Options.Count)
                    {
                        val = (val == null ? string.Empty : val) + InputItemData.SchemeData.Options[index];
                    }
                }
            }
            else
            {
                int idx = comboBox.SelectedIndex;

                // A single selection returns its stored value when one exists at that index,
                // otherwise the displayed item text; with nothing selected, SelectedItem is null.
                if (idx >= 0 && idx < InputItemData.SchemeData.OptionsValues.Count)
                {
                    val = InputItemData.SchemeData.OptionsValues[idx];
                }
                else
                {
                    val = (string)comboBox.SelectedItem;
                }
            }

            return val;
        }

        /// <summary>
        /// Fixes the value.
        /// </summary>
        /// <param name="val">The value.</param>
        /// <returns>System.String.</returns>
        private static string FixValue(string val)
        {
            // Surrounding whitespace is trimmed and an empty result becomes null, so "   " and
            // null both mean no input.
            val = (val != null) ? val.Trim() : null;
            val = (val != null && val.Length != 0) ? val : null;

            return val;
        }

        /// <summary>
        /// Handles the Click event of the buttonAction control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs" /> instance containing the event data.</param>
        private void buttonAction_Click(object sender, EventArgs e)
        {
            // The dialog opens on the last chosen file, or else in the directory of
            // FileManager.AppDataFile.
            openFileDialog.FileName = (filePathName != null) ? Path.GetFileName(filePathName) : null;
            openFileDialog.InitialDirectory = Path.GetDirectoryName(filePathName != null ? filePathName : FileManager.AppDataFile);
            if (openFileDialog.ShowDialog(MainFrame.Me) == DialogResult.OK)
            {
                filePathName = openFileDialog.FileName;

                // FileSizeMax (128 KiB) is passed as the read limit. A null or empty result keeps
                // the previous file data and display text.
                byte[] data = FileManager.CommonReadFile(filePathName, FileSizeMax, false) as byte[];
                if (data != null && data.Length != 0)
                {
                    // The whole file is stored as Base64 text, and the box shows only its first
                    // ShowTextMax characters.
                    fileBase64Data = Convert.ToBase64String(data);

                    textBox.Text = fileBase64Data.Substring(0, (fileBase64Data.Length > ShowTextMax) ? ShowTextMax : fileBase64Data.Length);
                }
            }
        }

        /// <summary>
        /// Determines whether this instance has input data.
        /// </summary>
        /// <returns><c>true</c> if this instance has input data; otherwise, <c>false</c>.</returns>
        internal bool HasInputData()
        {
            // An ignored item, or one whose editor trims to empty, counts as having no data.
            return (RetrieveInput() != null);
        }

        /// <summary>
        /// Handles the KeyPress event of the textBox control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="KeyPressEventArgs" /> instance containing the event data.</param>
        private void textBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Keys are filtered only for integer items. Backspace (8), Delete (127), '-', digits
            // and control characters below space pass; any other key is replaced by '\0', so
            // nothing is inserted.
            if (InputItemData.SchemeData.Category == Category.Integer)
            {
                if (e.KeyChar != 8 &&
                    e.KeyChar != 127 &&
                    e.KeyChar != '-' &&
                    e.KeyChar >= ' ' &&
                    (e.KeyChar > '9' ||
                    e.KeyChar < '0'))
                {
                    e.KeyChar = '\0';
                }
            }
        }

        /// <summary>
        /// Handles the TextChanged event of the textBox control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs" /> instance containing the event data.</param>
        private void textBox_TextChanged(object sender, EventArgs e)
        {
            // Pasted text bypasses KeyPress, so the text is cleaned again here: non-digits are
            // removed, and minus signs are removed too when MinValue is zero or more. With
            // MinValue 0, "1a-2" becomes "12".
            if (InputItemData.SchemeData.Category == Category.Integer)
            {
                string text = textBox.Text;
                // The scan runs backwards so that removing a character does not shift the
                // positions still to be checked.
                for (int i = text.Length - 1; i >= 0; i--)
                {
                    if (((text[i] == '-') && (InputItemData.SchemeData.MinValue >= 0)) ||
                        ((text[i] != '-') && (text[i] < '0' || text[i] > '9')))
                    {
                        text = text.Remove(i, 1);
                    }
                }

                // Writing Text raises TextChanged again, but the second pass finds nothing to
                // remove, so the loop stops; the caret is moved to the end of the cleaned text.
                if (text != textBox.Text)
                {
                    textBox.Text = text;
                    textBox.SelectionStart = text.Length;
                }
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // The designer container is disposed only during explicit disposal, not during
            // finalization.
            if (disposing && components != null)
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(InputItemControl));
            labelDescription = new Label();
            listBox = new ListBox();
            comboBox = new ComboBox();
            buttonAction = new Button();
            ipAddressCtrl = new IPAddressControlLib.IPAddressControl();
            textBox = new TextBox();
            labelStatus = new Label();
            labelTitle = new Label();
            openFileDialog = new OpenFileDialog();
            SuspendLayout();

            // labelDescription
            labelDescription.AutoEllipsis = true;
            resources.ApplyResources(labelDescription, "labelDescription");
            labelDescription.Name = "labelDescription";
            labelDescription.UseMnemonic = false;

            // listBox
            resources.ApplyResources(listBox, "listBox");
            listBox.FormattingEnabled = true;
            listBox.Name = "listBox";
            listBox.SelectionMode = SelectionMode.MultiSimple;

            // comboBox
            resources.ApplyResources(comboBox, "comboBox");
            comboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            comboBox.FormattingEnabled = true;
            comboBox.Name = "comboBox";

            // buttonAction
            resources.ApplyResources(buttonAction, "buttonAction");
            buttonAction.Name = "buttonAction";
            buttonAction.UseVisualStyleBackColor = true;
            buttonAction.Click += new EventHandler(buttonAction_Click);

            // ipAddressCtrl
            ipAddressCtrl.AllowInternalTab = false;
            ipAddressCtrl.AutoHeight = true;
            ipAddressCtrl.BackColor = SystemColors.Window;
            ipAddressCtrl.BorderStyle = BorderStyle.Fixed3D;
            ipAddressCtrl.Cursor = Cursors.IBeam;
            resources.ApplyResources(ipAddressCtrl, "ipAddressCtrl");
            ipAddressCtrl.Name = "ipAddressCtrl";
            ipAddressCtrl.ReadOnly = false;

            // textBox
            resources.ApplyResources(textBox, "textBox");
            textBox.Name = "textBox";
            textBox.TextChanged += new EventHandler(textBox_TextChanged);
            textBox.KeyPress += new KeyPressEventHandler(textBox_KeyPress);

            // labelStatus
            resources.ApplyResources(labelStatus, "labelStatus");
            labelStatus.ForeColor = Color.Red;
            labelStatus.Name = "labelStatus";
            labelStatus.UseMnemonic = false;

            // labelTitle
            resources.ApplyResources(labelTitle, "labelTitle");
            labelTitle.Name = "labelTitle";
            labelTitle.UseMnemonic = false;

            // openFileDialog
            resources.ApplyResources(openFileDialog, "openFileDialog");

            // InputItemControl
            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(labelDescription);
            Controls.Add(labelStatus);
            Controls.Add(listBox);
            Controls.Add(comboBox);
            Controls.Add(buttonAction);
            Controls.Add(ipAddressCtrl);
            Controls.Add(textBox);
            Controls.Add(labelTitle);
            Name = "InputItemControl";
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
