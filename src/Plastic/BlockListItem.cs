/*
 * Holds one entry of a BlockList (title, description, optional image and a selection flag) and
 * paints it as a rounded block. Paint takes the parent BlockList for its block colours, border
 * colour and font, plus a vertical scroll offset. Position is stored unscrolled and shifted only
 * when drawn.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace SYTAREX.UI.Plastic {
    public class BlockListItem {

        #region VARIABLES
        private const int PAD = 2;
        /// <summary>
        /// Bounds in unscrolled list coordinates, 64x32 at the origin until reassigned.
        /// </summary>
        internal Rectangle _rectBlock = new Rectangle(0, 0, 64, 32);
        internal string _UUID;
        internal string _Title;
        internal string _Description;
        internal Bitmap _Image;
        internal bool _IsSelected = false;
        #endregion

        public BlockListItem(string Title, string Description, string UUID = "", Bitmap Image = null) {
            _UUID = UUID;
            _Title = Title;
            _Description = Description;
            _Image = Image;
        }

        #region PROPERTIES
        public string UUID {
            get { return _UUID; }
            set { _UUID = value; }
        }

        public string Title {
            get { return _Title; }
            set { _Title = value; }
        }

        public string Description {
            get { return _Description; }
            set { _Description = value; }
        }

        public Bitmap Image {
            get { return _Image; }
            set { _Image = value; }
        }
        #endregion

        #region PAINT
        /// <summary>
        /// Only Y is shifted; a block at Y=100 with OffsetY 40 is drawn at Y=60.
        /// </summary>
        internal Rectangle BlockOnScreen(int OffsetY) {
            return new Rectangle(_rectBlock.X, _rectBlock.Y - OffsetY, _rectBlock.Width, _rectBlock.Height);
        }

        internal void Paint(BlockList Parent, Graphics g, int OffsetY) {
            var rect = BlockOnScreen(OffsetY);
            GraphicsPath myPath = GraphicsHelper.GetRoundedRect(rect, PAD);
            // Selected blocks use the shared selected gradient on a rectangle one pixel larger,
            // others a top-to-bottom (90 degree) fill of the rounded path.
            if (_IsSelected) {
                PlasticGradientRenderer.DrawGradientRectangle(g
                    , new Rectangle(rect.X, rect.Y, rect.Width + 1, rect.Height + 1)
                    , PlasticGradientRenderer.ColorsSelected, ButtonBorders.Full);

            } else {
                using (var myBrushGrey = new LinearGradientBrush(rect, Parent._colorBlockTop, Parent._colorBlockBottom, 90.0f))
                    g.FillPath(myBrushGrey, myPath);

            }
            // Clipping to the rounded path keeps the image and text inside the corners.
            g.SetClip(myPath);
            var textRect = new RectangleF(rect.X + PAD, rect.Y + PAD, rect.Width - PAD * 2, rect.Height);
            if (_Image != null) {
                g.DrawImage(_Image, rect.X + PAD, rect.Y + PAD);
                textRect.X += _Image.Width;
            }
            using (var titleFont = new Font(Parent.Font, FontStyle.Bold))
            using (var titleBrush = new SolidBrush(Color.FromArgb(20, 20, 20))) {
                g.DrawString(_Title, titleFont, titleBrush, textRect.X, textRect.Y);
                var sz = g.MeasureString(_Title, titleFont);
                // The description starts just below the measured bold title height.
                textRect.Y += sz.Height;
                g.DrawString(_Description, Parent.Font, Brushes.Black, textRect);
            }
            // Reset before the border so its stroke is not clipped.
            g.ResetClip();
            using (var p = new Pen(Parent._colorBlockBorder, 1.0f)) {
                g.DrawPath(p, myPath);
            }
            // Freed by hand because the path was not created in a using block.
            myPath.Dispose();
        }
        #endregion
    }
}
