/*
 * Draws tooltip content: a framed gradient panel with a bold title, an optional image under it and
 * a wrapped description beside the image. Each property setter calls AutoSize, which sets
 * MinimumSize, MaximumSize and Size to one computed size, and then invalidates. Paint reads that
 * width back through MinimumSize to wrap the description.
 */
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace SYTAREX.UI.Popups
{
    internal partial class SuperTipContent : UserControl
    {
        string _strDescription = "Description";
        string _strTitle = "Title";
        /// <summary>
        /// Margin around the content; PAD_IMG is the height AutoSize requires beyond the image
        /// height.
        /// </summary>
        private const int PAD = 6;
        private const int PAD_IMG = 28;
        private Bitmap _bmpImage;

        public SuperTipContent()
        {
            this.SetStyle(
                ControlStyles.ResizeRedraw |
                ControlStyles.AllPaintingInWmPaint |
                ControlStyles.OptimizedDoubleBuffer
                , true);
            InitializeComponent();    
        }

        public string Title
        {
            get
            {
                return _strTitle;
            }
            set
            {
                _strTitle = value;
                AutoSize();
                this.Invalidate();
            }
        }

        public string Description
        {
            get
            {
                return _strDescription;
            }
            set
            {
                _strDescription = value;
                AutoSize();
                this.Invalidate();
            }
        }

        public Bitmap Image
        {
            get
            {
                return _bmpImage;
            }
            set
            {
                _bmpImage = value;
                AutoSize();
                this.Invalidate();
            }
        }

        private void SuperTipContent_Paint(object sender, PaintEventArgs e)
        {
            Rectangle RectFill = this.ClientRectangle;
            // Shrunk by one pixel because DrawRectangle covers the right and bottom edge too,
            // which keeps the border inside the client area.
            RectFill.Width--;
            RectFill.Height--;

            using (LinearGradientBrush br = new LinearGradientBrush(new Point(0, 0), new Point(0, this.Height), Color.White, Color.FromArgb(228, 228, 240)))
                e.Graphics.FillRectangle(br, RectFill);
            using (Pen pen = new Pen(Color.FromArgb(118, 118, 118)))
                e.Graphics.DrawRectangle(pen, RectFill);
            using (SolidBrush brInk = new SolidBrush(Color.FromArgb(50, 50, 50)))
            {
                using (Font ftTitle = new System.Drawing.Font("Tahoma", 8, FontStyle.Bold))
                    e.Graphics.DrawString(_strTitle, ftTitle, brInk, PAD, PAD);

                // Starts 16 pixels below the title; its width comes from MinimumSize, which
                // AutoSize set to the full control width.
                RectangleF RectDesc = new RectangleF(PAD, PAD + 16, this.MinimumSize.Width - (PAD * 2), this.MinimumSize.Height);
                if (_bmpImage != null)
                {
                    // The text moves right by the image width plus 3 and narrows by the image
                    // width plus PAD, while the image sits at (6, 22).
                    RectDesc.X += _bmpImage.Width + 3;
                    RectDesc.Width -= _bmpImage.Width + PAD;

                    e.Graphics.DrawImage(_bmpImage, PAD, PAD + 16);
                }

                using (Font ftDesc = new System.Drawing.Font("Tahoma", 8))
                    e.Graphics.DrawString(_strDescription, ftDesc, brInk, RectDesc);
            }
        }

        /// <summary>
        /// -1 stands for no parent width, since a width only applies when it exceeds the starting
        /// width.
        /// </summary>
        public void AutoSize()
        {
            AutoSize(-1);
        }
        public void AutoSize(int ParentSize)
        {
            // The starting width is 50, or 200 with a description; a larger ParentSize replaces
            // it.
            Size sz = new Size(50, 50);
            if (_strDescription.Length > 0)
                sz = new Size(200, 50);

            if (ParentSize > sz.Width)
                sz.Width = ParentSize;

            using (Font ftTitle = new System.Drawing.Font("Tahoma", 8, FontStyle.Bold))
            {
                Size szText = TextRenderer.MeasureText(_strTitle, ftTitle);
                // The title width plus a margin on each side; the height is reset from the title
                // alone, so an 80x13 title gives width 92 and height 25.
                szText.Width += PAD*2;

                if (sz.Width < szText.Width)
                    sz.Width = szText.Width;

                // Set heihgt
                sz.Height = szText.Height + (PAD * 2);
            }

            if (_strDescription.Length > 0)
            {
                // With a description the width is at least 255, and the text wraps at that width
                // less two margins, or less three margins and the image width when there is an
                // image.
                if (sz.Width < 255)
                    sz.Width = 255;

                using (Font ft = new System.Drawing.Font("Tahoma", 8))
                {
                    using (Graphics g = this.CreateGraphics())
                    {
                        SizeF dim;
                        if (_bmpImage != null)
                        { 
                            dim = g.MeasureString(_strDescription, ft, sz.Width - ((PAD*3) + _bmpImage.Width));
                        }
                        else
                        {
                            dim = g.MeasureString(_strDescription, ft, sz.Width - (PAD * 2));
                        }
                        // For example, a description 39 pixels high at width 243 raises height 25
                        // to 25 + 39 + 6 = 70.
                        sz.Height += (int)dim.Height + (PAD);
                    }
                }
            }

            // An image forces at least its height plus 28, so a 42-pixel image needs 70.
            if (_bmpImage != null && sz.Height < _bmpImage.Height + PAD_IMG)
                sz.Height = _bmpImage.Height + PAD_IMG;

            // Minimum, maximum and current size are made equal, pinning the control to this size
            // until AutoSize runs again.
            this.MinimumSize = sz;
            this.MaximumSize = sz;
            this.Size = sz;
        }
    }
}
