/*
 * Draws a borderless flat button whose whole face is an arrow image. The image is one of four
 * directions and one of four looks (plain, hover, pressed, disabled) taken from the resource set.
 * HorizontalArrow chooses between the left/right and up/down axes, and then only RightArrow or
 * only UpArrow is consulted. Every focus, mouse and Enabled event rebuilds BackgroundImage from
 * those flags plus Enabled, Focused and, on mouse-up, the cursor position, so the look is worked
 * out again on each event rather than kept as state. While disabled, the events shown pick the
 * Disable variant whatever the other inputs are.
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
    class ArrowButton : Button
    {
        /// <summary>
        /// Direction flags: only the one that matches horizontalArrow affects the image, and the
        /// other keeps its value for when the axis is switched.
        /// </summary>
        bool rightArrow;
        bool upArrow;
        bool horizontalArrow;

        internal bool RightArrow
        {
            get { return rightArrow; }
            // Repaints only while the button is on the horizontal axis, and always with the Hover
            // variant whether or not the pointer is over it. The plain face comes back on the next
            // focus loss, mouse leave, mouse-up outside the button or Enabled change.
            set
            {
                rightArrow = value;
                if (HorizontalArrow) this.BackgroundImage = value ?
                    Resources.RightArrowFaceHover : Resources.LeftArrowFaceHover;
            }
        }
        internal bool UpArrow
        {
            get { return upArrow; }
            // Works like RightArrow for the vertical axis, so nothing is repainted while
            // HorizontalArrow is true.
            set
            {
                upArrow = value;
                if (!HorizontalArrow) this.BackgroundImage = value ?
                    Resources.UpArrowFaceHover : Resources.DownArrowFaceHover;
            }
        }
        internal bool HorizontalArrow
        {
            get { return horizontalArrow; }
            // Switching the axis repaints at once, using the flag of the new axis and again the
            // Hover variant.
            set
            {
                horizontalArrow = value;
                if (value) this.BackgroundImage = RightArrow ?
                    Resources.RightArrowFaceHover : Resources.LeftArrowFaceHover;
                else this.BackgroundImage = UpArrow ?
                    Resources.UpArrowFaceHover : Resources.DownArrowFaceHover;
            }
        }

        System.ComponentModel.IContainer components = null;

        public ArrowButton() : base()
        {
            InitializeComponent();

            // HorizontalArrow = true replaces this face straight away. Because rightArrow still
            // holds its default of false at that point, a new button ends up showing
            // LeftArrowFaceHover.
            this.BackgroundImage = Resources.RightArrowFace;
            // An alpha of 0 makes the flat border colour fully transparent.
            this.FlatAppearance.BorderColor = Color.FromArgb(0, 255, 255, 255);

            HorizontalArrow = true;
        }

        /// <summary>
        /// Hides the dotted focus rectangle, because focus is shown by the Hover face set in
        /// OnGotFocus instead.
        /// </summary>
        protected override bool ShowFocusCues { get { return false; } }

        protected override void OnGotFocus(EventArgs e)
        {
            // Every event handler uses the same nesting: Enabled chooses between that event's face
            // and the Disable face, and then the axis flag chooses the direction.
            if (HorizontalArrow) this.BackgroundImage = this.Enabled ? RightArrow ?
                Resources.RightArrowFaceHover : Resources.LeftArrowFaceHover : RightArrow ?
                Resources.RightArrowFaceDisable : Resources.LeftArrowFaceDisable;
            else this.BackgroundImage = this.Enabled ? UpArrow ?
                    Resources.UpArrowFaceHover : Resources.DownArrowFaceHover : UpArrow ?
                    Resources.UpArrowFaceDisable : Resources.DownArrowFaceDisable;

            base.OnGotFocus(e);
        }
        protected override void OnLostFocus(EventArgs e)
        {
            if (HorizontalArrow) this.BackgroundImage = this.Enabled ? RightArrow ?
                Resources.RightArrowFace : Resources.LeftArrowFace : RightArrow ?
                Resources.RightArrowFaceDisable : Resources.LeftArrowFaceDisable;
            else this.BackgroundImage = this.Enabled ? UpArrow ?
                Resources.UpArrowFace : Resources.DownArrowFace : UpArrow ?
                Resources.UpArrowFaceDisable : Resources.DownArrowFaceDisable;

            base.OnLostFocus(e);
        }
        protected override void OnMouseDown(MouseEventArgs mevent)
        {
            // Pressed look, which OnMouseUp replaces when the button is released.
            if (HorizontalArrow) this.BackgroundImage = this.Enabled ? RightArrow ?
                Resources.RightArrowFaceDown : Resources.LeftArrowFaceDown : RightArrow ?
                Resources.RightArrowFaceDisable : Resources.LeftArrowFaceDisable;
            else this.BackgroundImage = this.Enabled ? UpArrow ?
                Resources.UpArrowFaceDown : Resources.DownArrowFaceDown : UpArrow ?
                Resources.UpArrowFaceDisable : Resources.DownArrowFaceDisable;

            base.OnMouseDown(mevent);
        }
        protected override void OnMouseEnter(EventArgs eventargs)
        {
            if (HorizontalArrow) this.BackgroundImage = this.Enabled ? RightArrow ?
                Resources.RightArrowFaceHover : Resources.LeftArrowFaceHover : RightArrow ?
                Resources.RightArrowFaceDisable : Resources.LeftArrowFaceDisable;
            else this.BackgroundImage = this.Enabled ? UpArrow ?
                Resources.UpArrowFaceHover : Resources.DownArrowFaceHover : UpArrow ?
                Resources.UpArrowFaceDisable : Resources.DownArrowFaceDisable;

            base.OnMouseEnter(eventargs);
        }
        protected override void OnMouseLeave(EventArgs eventargs)
        {
            // Keeps the Hover face while the button has focus, because focus and hover share one
            // look; otherwise it falls back to the plain face.
            if (HorizontalArrow) this.BackgroundImage = this.Focused ? this.Enabled ? RightArrow ?
                        Resources.RightArrowFaceHover : Resources.LeftArrowFaceHover : RightArrow ?
                        Resources.RightArrowFaceDisable : Resources.LeftArrowFaceDisable :
                        this.Enabled ? RightArrow ? Resources.RightArrowFace : Resources.LeftArrowFace :
                        RightArrow ? Resources.RightArrowFaceDisable : Resources.LeftArrowFaceDisable;
            else this.BackgroundImage = this.Focused ? this.Enabled ? UpArrow ?
                    Resources.UpArrowFaceHover : Resources.DownArrowFaceHover : UpArrow ?
                    Resources.UpArrowFaceDisable : Resources.DownArrowFaceDisable :
                    this.Enabled ? UpArrow ? Resources.UpArrowFace : Resources.DownArrowFace :
                    UpArrow ? Resources.UpArrowFaceDisable : Resources.DownArrowFaceDisable;

            base.OnMouseLeave(eventargs);
        }
        protected override void OnMouseUp(MouseEventArgs mevent)
        {
            // Control.MousePosition is in screen coordinates, so it is converted to client
            // coordinates before the test against ClientRectangle. Example: if the mouse is
            // dragged off the button and released there, the point falls outside the rectangle,
            // and an unfocused, enabled right arrow shows RightArrowFace rather than the hover
            // face.
            Point p = this.PointToClient(Control.MousePosition);
            bool isControlHover = ClientRectangle.Contains(p);

            if (HorizontalArrow) this.BackgroundImage = (isControlHover || this.Focused) ? (this.Enabled ?
                RightArrow ? Resources.RightArrowFaceHover : Resources.LeftArrowFaceHover : RightArrow ?
                Resources.RightArrowFaceDisable : Resources.LeftArrowFaceDisable) : this.Enabled ?
                RightArrow ? Resources.RightArrowFace : Resources.LeftArrowFace : RightArrow ?
                Resources.RightArrowFaceDisable : Resources.LeftArrowFaceDisable;
            else this.BackgroundImage = (isControlHover || this.Focused) ? (this.Enabled ? UpArrow ?
                Resources.UpArrowFaceHover : Resources.DownArrowFaceHover : UpArrow ?
                Resources.UpArrowFaceDisable : Resources.DownArrowFaceDisable) : this.Enabled ?
                UpArrow ? Resources.UpArrowFace : Resources.DownArrowFace : UpArrow ?
                Resources.UpArrowFaceDisable : Resources.DownArrowFaceDisable;

            base.OnMouseUp(mevent);
        }
        protected override void OnEnabledChanged(EventArgs e)
        {
            // Resets to the plain or Disable face whenever Enabled flips, which drops any hover or
            // pressed look.
            if (HorizontalArrow) this.BackgroundImage = this.Enabled ? RightArrow ?
                        Resources.RightArrowFace : Resources.LeftArrowFace : RightArrow ?
                        Resources.RightArrowFaceDisable : Resources.LeftArrowFaceDisable;
            else this.BackgroundImage = this.Enabled ? UpArrow ? Resources.UpArrowFace : Resources.DownArrowFace :
                UpArrow ? Resources.UpArrowFaceDisable : Resources.DownArrowFaceDisable;

            base.OnEnabledChanged(e);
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

        /// <summary>
        /// Stretch scales each face image to the button's size, and the zero border with Flat style
        /// leaves only the image visible.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // ArrowButton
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
