// Stand-in for the IP address input control that no package registry serves, written from the
// members that the program calls: four number fields of 0 to 255 joined by dots.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace IPAddressControlLib
{
    public class IPAddressControl : UserControl
    {
        private const int FieldCount = 4;
        private readonly TextBox[] fields = new TextBox[FieldCount];
        private readonly FlowLayoutPanel panel = new FlowLayoutPanel();

        public IPAddressControl()
        {
            panel.Dock = DockStyle.Fill;
            panel.WrapContents = false;
            panel.Margin = Padding.Empty;
            for (int i = 0; i < FieldCount; i++)
            {
                if (i > 0)
                {
                    panel.Controls.Add(new Label { Text = ".", AutoSize = true, Margin = Padding.Empty });
                }
                var field = new TextBox { Width = 32, MaxLength = 3, BorderStyle = BorderStyle.None, TextAlign = HorizontalAlignment.Center, Margin = Padding.Empty };
                field.KeyPress += Field_KeyPress;
                field.TextChanged += Field_TextChanged;
                fields[i] = field;
                panel.Controls.Add(field);
            }
            Controls.Add(panel);
        }

        /// <summary>
        /// In this stub AllowInternalTab and AutoHeight are only stored and change nothing, whereas
        /// the library's control uses them to let Tab move between its fields and to fit its height
        /// to the font.
        /// </summary>
        public bool AllowInternalTab { get; set; }

        public bool AutoHeight { get; set; }

        public bool ReadOnly
        {
            get { return fields[0].ReadOnly; }
            set { foreach (var field in fields) field.ReadOnly = value; }
        }

        public new BorderStyle BorderStyle
        {
            get { return base.BorderStyle; }
            set { base.BorderStyle = value; }
        }

        /// <summary>
        /// The four fields joined by dots; a blank control gives "...".
        /// </summary>
        public override string Text
        {
            get { return string.Join(".", Array.ConvertAll(fields, f => f.Text)); }
            set
            {
                string[] parts = (value ?? string.Empty).Split('.');
                for (int i = 0; i < FieldCount; i++)
                {
                    fields[i].Text = i < parts.Length ? parts[i].Trim() : string.Empty;
                }
            }
        }

        private static void Field_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (!char.IsControl(e.KeyChar) && !char.IsDigit(e.KeyChar))
            {
                e.Handled = true;
            }
        }

        private static void Field_TextChanged(object sender, EventArgs e)
        {
            var field = (TextBox)sender;
            int value;
            if (field.Text.Length > 0 && (!int.TryParse(field.Text, out value) || value > 255))
            {
                field.Text = "255";
            }
        }
    }
}
