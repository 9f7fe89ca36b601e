/*
 * Gives a borderless flat button an image face that switches between plain, hover and pressed
 * images as focus and the mouse change. It follows the same event pattern as ArrowButton, but with
 * a single face set and no direction or disabled variants.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;
using Lorvolin.RapidConfiguration.Properties;
using Lorvolin.RapidConfiguration.Main;

namespace Lorvolin.RapidConfiguration.Common
{
    class RoundedButton : Button
    {
        System.ComponentModel.IContainer components = null;

        public RoundedButton() : base()
        {
            InitializeComponent();

            this.BackgroundImage = Resources.ButtonFace;
            this.FlatAppearance.BorderColor = Color.FromArgb(0, 255, 255, 255);
        }

        /// <summary>
        /// Hides the focus rectangle, because focus is shown by the hover image instead.
        /// </summary>
        protected override bool ShowFocusCues { get { return false; } }

        protected override void OnGotFocus(EventArgs e)
        {
            this.BackgroundImage = Resources.ButtonFaceHover;
            base.OnGotFocus(e);
        }
        protected override void OnLostFocus(EventArgs e)
        {
            this.BackgroundImage = Resources.ButtonFace;
            base.OnLostFocus(e);
        }
        protected override void OnMouseDown(MouseEventArgs mevent)
        {
            this.BackgroundImage = Resources.ButtonFaceDown;
            base.OnMouseDown(mevent);
        }
        protected override void OnMouseEnter(EventArgs eventargs)
        {
            this.BackgroundImage = Resources.ButtonFaceHover;
            base.OnMouseEnter(eventargs);
        }
        protected override void OnMouseLeave(EventArgs eventargs)
        {
            // A focused button keeps the hover image after the pointer leaves, which matches what
            // OnGotFocus shows.
            this.BackgroundImage = this.Focused ?
                Resources.ButtonFaceHover : Resources.ButtonFace;
            base.OnMouseLeave(eventargs);
        }
        protected override void OnMouseUp(MouseEventArgs mevent)
        {
            // The screen position is converted to client coordinates, so releasing the mouse after
            // dragging off the button restores the plain face unless the button is focused.
            Point p = this.PointToClient(Control.MousePosition);
            bool isControlHover = ClientRectangle.Contains(p);

            this.BackgroundImage = (isControlHover || this.Focused) ?
                Resources.ButtonFaceHover : Resources.ButtonFace;

            base.OnMouseUp(mevent);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // RoundedButton
            // 
            this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.FlatAppearance.BorderSize = 0;
            this.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.Font = new System.Drawing.Font("Verdana", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ForeColor = System.Drawing.Color.White;
            this.ResumeLayout(false);

        }

        #endregion
    }
}
