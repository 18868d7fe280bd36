/*
 * Draws a tool button by copying one cell from a bitmap strip of five equal-height cells stacked
 * vertically, one cell per ImageStateEnum value. The mouse overrides and the Enabled and Checked
 * setters only update flags and call Invalidate, so OnPaint alone decides which cell is shown.
 * Setting ButtonImage resizes the control to exactly one cell; until then the size from
 * InitializeComponent is kept.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;

namespace SYTAREX.UI.Plastic
{
    [System.Drawing.ToolboxBitmap("P:\\SYTAREX\\Library\\UI\\Plastic\\CustomButton\\CustomButton.toolbox.png"),
    DefaultEvent("Click")]
    public partial class CustomButton : Control
    {

        bool _blnChecked;
        bool _blnMouseDown;
        bool _blnMouseOver;
        ToolButtonType _ButtonType;
        /// <summary>
        /// May be null; OnPaint and AutoSizeToolbutton then both fall back to the same resource
        /// strip.
        /// </summary>
        Bitmap _bmpCustomDraw = global::SYTAREX.UI.Properties.Resources.CustomButton;

        public enum ToolButtonType
        {
            Normal,
            Toggle
        }

        /// <summary>
        /// Member order must match the cell order in the strip, because OnPaint multiplies the
        /// value by the cell height to find the source row: Pressed (2) in a 22-pixel cell starts
        /// at y 44.
        /// </summary>
        private enum ImageStateEnum
        {
            Normal,
            Hilight,
            Pressed,
            Checked,
            Disabled,
        }
        /// <summary>
        /// Fixes the control to one cell. For example, a 24x110 strip gives 24x22; integer division
        /// drops any leftover rows. With no image it is a cell of the default strip OnPaint draws.
        /// </summary>
        private void AutoSizeToolbutton()
        {
            Bitmap bmp = this._bmpCustomDraw ?? global::SYTAREX.UI.Properties.Resources.CustomButton;
            this.MaximumSize = new Size(bmp.Width, (bmp.Height / 5));
            this.MinimumSize = this.MaximumSize;
            this.Size = this.MaximumSize;
        }

        public CustomButton()
        {
            InitializeComponent();
            
            // Buffered painting done entirely in WM_PAINT, with a full repaint on every resize.
            this.SetStyle(
                ControlStyles.ResizeRedraw | 
                ControlStyles.AllPaintingInWmPaint | 
                ControlStyles.OptimizedDoubleBuffer
                , true);
        }

        [Description("The image that will appear on the tool button."), Category("Appearance")]
        public Bitmap ButtonImage
        {
            get
            {
                return _bmpCustomDraw;
            }
            set
            {
                _bmpCustomDraw = value;
                AutoSizeToolbutton();
                Invalidate();
            }
        }
        /// <summary>
        /// Hides the base property, so setting it through this type also invalidates and the
        /// disabled cell appears at once.
        /// </summary>
        public new bool Enabled
        {
            get
            {
                return base.Enabled;
            }
            set
            {
                base.Enabled = value;

                Invalidate();
            }
        }
        [Description(@"Specifies is the button should appear checked."), Category("Appearance")]
        public bool Checked
        {
            get
            {
                return _blnChecked;
            }
            set
            {
                _blnChecked = value;
                Invalidate();
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            Bitmap bmpDraw;
            if (_bmpCustomDraw == null)
                bmpDraw = global::SYTAREX.UI.Properties.Resources.CustomButton;
            else
                bmpDraw = _bmpCustomDraw;

            // Same five-way split as AutoSizeToolbutton, so the drawn cell matches the control
            // size.
            int iStateHeight = bmpDraw.Height / 5;
            ImageStateEnum ImageState = ImageStateEnum.Normal;
            // Priority is disabled first, then hover (pressed while a button is down), and the
            // checked cell only when the pointer is not over the control.
            if (this.Enabled == false)
                ImageState = ImageStateEnum.Disabled;
            else if (_blnMouseOver == true)
            {
                if (_blnMouseDown == true)
                    ImageState = ImageStateEnum.Pressed;
                else
                    ImageState = ImageStateEnum.Hilight;
            }
            else
            {
                if (_blnChecked == true)
                    ImageState = ImageStateEnum.Checked;
            }


            // The destination is always the top-left cell-sized area; only the source row changes
            // with the state.
            g.DrawImage(bmpDraw,
                new Rectangle(0, 0, bmpDraw.Width, iStateHeight),
                new Rectangle(0, ((int)ImageState * iStateHeight), bmpDraw.Width, iStateHeight),
                GraphicsUnit.Pixel);
        }

        protected override void OnMouseEnter(EventArgs e)
        {
            base.OnMouseEnter(e);
            _blnMouseOver = true;
            Invalidate();
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            _blnMouseOver = false;
            Invalidate();
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            // Cleared in OnMouseUp; the pressed cell is drawn only while the pointer is also over
            // the control.
            _blnMouseDown = true;
            Invalidate();
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            _blnMouseDown = false;
            Invalidate();
        }
    }
}
