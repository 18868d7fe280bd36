/*
 * Draws a thick grey bracket along the top, right and bottom edges plus a lock icon, and toggles
 * Checked when a mouse press and its release both land on the icon. The event handlers are wired
 * in InitializeComponent; mouse movement tracks whether the pointer is over the icon, so Paint can
 * pick one of four icon cells, and each toggle raises Changed.
 */
using System;
using System.Windows.Forms;

namespace SYTAREX.UI.Plastic
{
    [System.Drawing.ToolboxBitmap("P:\\SYTAREX\\Library\\UI\\Plastic\\LockBar\\LockBar.toolBox.png")]
    [System.ComponentModel.DefaultEvent("Changed")]
    public partial class LockBar : UserControl
    {
        
        /// <summary>
        /// Only chooses the side the icon sits on; the bracket is drawn the same way for both.
        /// </summary>
        public enum LockSides
        {
            Right=0,
            Left=1
        }

        /// <summary>
        /// Inset of the top and bottom bracket lines, added to the fixed 4 pixels.
        /// </summary>
        private int _intOffset = 7;
        private LockSides _LockSide;
        private bool _blnChecked;
        private bool _blnMouseOver;
        private bool _blnMouseDownOnLock;

        public event EventHandler Changed;

        public LockBar()
        {
            InitializeComponent();
        }

        public int OffsetPad
        {
            get
            {
                return _intOffset;
            }
            set
            {
                _intOffset = value;
                this.Invalidate();
            }
        }
        public LockSides LockSide
        {
            get
            {
                return _LockSide;
            }
            set
            {
                _LockSide = value;
                this.Invalidate();
            }
        }
        public bool Checked
        {
            get
            {
                return _blnChecked;
            }
            set
            {
                _blnChecked = value;
                this.Invalidate();
            }
        }

        private void sytarexLockBar_Paint(object sender, PaintEventArgs e)
        {
            const int BMP_WIDTH = 14;
            const int BMP_HEIGHT = 15;

            System.Drawing.Graphics g = e.Graphics;
            using (System.Drawing.Pen p = new System.Drawing.Pen(System.Drawing.Color.DarkGray, 4))
            {
                System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath();
                // The path is open on the left edge: top line, right side 7 pixels in, bottom
                // line. At the default 90x109 with offset 7 the corners are (0,11), (83,11),
                // (83,98), (0,98).
                path.AddLines(
                    new System.Drawing.Point[]{
                        new System.Drawing.Point(0, 4 + _intOffset),
                        new System.Drawing.Point(this.Width - 7, 4 + _intOffset),
                        new System.Drawing.Point(this.Width - 7, this.Height - 4 - _intOffset),
                        new System.Drawing.Point(0, this.Height - 4 - _intOffset)
                    }
                );

                g.DrawPath(p, path); 
                path.Dispose();

                // Row in the 14x15 icon strip: 0 plain, 1 hovered, 2 checked and hovered, 3
                // checked.
                int intImagePos = 0;

                if (_blnChecked == true && _blnMouseOver == true)
                    intImagePos = 2;

                else if (_blnChecked == true)
                    intImagePos = 3;

                else if (_blnMouseOver == true)
                    intImagePos = 1;


                g.DrawImage(
                    SYTAREX.UI.Properties.Resources.LockButton,
                    LockPosition(),
                    new System.Drawing.Rectangle(0, (intImagePos * BMP_HEIGHT), BMP_WIDTH, BMP_HEIGHT),
                    System.Drawing.GraphicsUnit.Pixel
                );
            }   
        }

        /// <summary>
        /// Bounds are inclusive on every side, so the hit area is one pixel wider and taller than
        /// the drawn icon.
        /// </summary>
        private bool MouseOverLock(MouseEventArgs e)
        {
            System.Drawing.Rectangle rectLock = LockPosition();

            return (e.X >= rectLock.Left && e.X <= rectLock.Right && e.Y >= rectLock.Top && e.Y <= rectLock.Bottom);
        }
        private System.Drawing.Rectangle LockPosition()
        {
            System.Drawing.Rectangle rectLock;

            // Centred vertically: at height 109 the icon top is 54 - 7 = 47; on the right side the
            // icon touches the right edge.
            if (_LockSide == LockSides.Right)
                rectLock = new System.Drawing.Rectangle(this.Width - 14, (this.Height / 2) - 7, 14, 15);
            else
                rectLock = new System.Drawing.Rectangle(0, (this.Height / 2) - 7, 14, 15);

            return rectLock;
        }

        private void sytarexLockBar_MouseEnter(object sender, EventArgs e)
        {
        }

        private void sytarexLockBar_MouseMove(object sender, MouseEventArgs e)
        {
            bool blnMouseOver = MouseOverLock(e);
            // Repaints only when the hover state flips, not on every move.
            if (blnMouseOver != _blnMouseOver)
            {
                _blnMouseOver = blnMouseOver;
                this.Invalidate();
            }
        }

        private void sytarexLockBar_MouseLeave(object sender, EventArgs e)
        {
            _blnMouseOver = false;
            this.Invalidate();
        }

        private void sytarexLockBar_MouseDown(object sender, MouseEventArgs e)
        {
            // Stored so the release can require that both press and release are on the icon;
            // moving off and back before releasing still counts.
            _blnMouseDownOnLock = MouseOverLock(e);
        }

        private void sytarexLockBar_MouseUp(object sender, MouseEventArgs e)
        {
            if (_blnMouseDownOnLock == true && MouseOverLock(e) == true)
            {
                _blnChecked = !_blnChecked;
                // Raised with null event args, after the checked state has already flipped.
                Changed?.Invoke(this, null);
                this.Invalidate();
            }
        }
    }
}
