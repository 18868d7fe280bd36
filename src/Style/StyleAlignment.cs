/*
 * Draws a three-by-three alignment picker and lets the user choose one of the nine cells with the
 * mouse. The mouse handlers only record hover, press and the hovered cell in fields, then call
 * Invalidate. The Paint handler reads those fields to pick sprite rows from a background bitmap,
 * and it marks the current Alignment with a dot. Painting and hit-testing share CELL_SIZE and
 * FULL_SIZE, so InitSize must refresh them whenever the size mode changes. Releasing a mouse
 * button commits the hovered cell and raises Changed.
 */
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace SYTAREX.UI.Style {
    [DefaultEvent("Changed"), ToolboxBitmap("P:\\SYTAREX\\Library\\UI\\Style\\Resources\\Toolbar\\ToolBoxAlignment.png")]
    public class StyleAlignment : System.Windows.Forms.UserControl {

        private bool _blnMouseDown;
        private bool _blnMouseOver;
        private System.ComponentModel.IContainer components;
        private StyleAlignmentSize _Size = StyleAlignmentSize.Big;
        private StyleAlignments _styleAlignment;
        private StyleAlignments _styleMouseOver;
        /// <summary>
        /// These are not constants: InitSize rewrites both and keeps FULL_SIZE at three cells plus
        /// one pixel (3 × 11 + 1 = 34, 3 × 7 + 1 = 22).
        /// </summary>
        private int CELL_SIZE = 11;
        private int FULL_SIZE = 34;

        public StyleAlignment() {
            InitializeComponent();
            // Runs after InitializeComponent, so the 22 × 22 designer size is replaced by the size
            // of the default Big mode, 34 × 34.
            InitSize();
        }

        public StyleAlignments Alignment {
            get { return _styleAlignment; }
            set { _styleAlignment = value; Invalidate(); }
        }

        public StyleAlignmentSize CellSize {
            get { return _Size; }
            // Changing the mode resizes the control, because InitSize pins Minimum, Maximum and
            // Size to FULL_SIZE.
            set { _Size = value; InitSize(); Invalidate(); }
        }

        public event System.EventHandler Changed;

        private void InitSize() {
            if ((_Size == StyleAlignmentSize.Small)) {
                FULL_SIZE = 22;
                CELL_SIZE = 7;
            } else {
                FULL_SIZE = 34;
                CELL_SIZE = 11;
            }
            var sizFull = new Size(FULL_SIZE, FULL_SIZE);
            // Minimum and maximum are set to the same value so that layout cannot stretch the
            // control off the bitmap's cell grid.
            MinimumSize = sizFull;
            MaximumSize = sizFull;
            Size = sizFull;
        }

        /// <summary>
        /// The background bitmap stacks four FULL_SIZE-tall copies of the grid, chosen by intState:
        /// row 0 normal, 1 hovered, 2 pressed, 3 disabled.
        /// </summary>
        private void StyleAlignment_Paint(object sender, System.Windows.Forms.PaintEventArgs e) {
            var intState = 0;
            if (!Enabled) intState = 3;
            System.Drawing.Bitmap bmpBackground;
            if ((_Size == StyleAlignmentSize.Small)) bmpBackground = SYTAREX.UI.Properties.Resources.AlignmentBG; else bmpBackground = SYTAREX.UI.Properties.Resources.AlignmentBGBig;
            var grfx = e.Graphics;
            grfx.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
            grfx.DrawImage(bmpBackground, new System.Drawing.Rectangle(0, 0, FULL_SIZE, FULL_SIZE), new System.Drawing.Rectangle(0, intState * FULL_SIZE, FULL_SIZE, FULL_SIZE), GraphicsUnit.Pixel);
            if ((Enabled)) {
                System.Drawing.Point pntRegion;
                if ((_blnMouseOver)) {
                    pntRegion = GetAlignmentRegion(_styleMouseOver);
                    intState = 1;
                    if ((_blnMouseDown)) intState = 2;
                    // Only the hovered cell is copied from the hover or pressed row, at the same
                    // offset inside that row. For example, when Big and pressed, cell CR at (22,
                    // 11) is read from (22, 79).
                    grfx.DrawImage(bmpBackground, new System.Drawing.Rectangle(pntRegion.X, pntRegion.Y, CELL_SIZE, CELL_SIZE), new System.Drawing.Rectangle(pntRegion.X, intState * FULL_SIZE + pntRegion.Y, CELL_SIZE, CELL_SIZE), GraphicsUnit.Pixel);
                }
                // The dot is drawn last so it stays visible over the highlighted cell. Its inset
                // centres it in the cell: 1 px in and 5 px wide when small, 2 px in and 7 px wide
                // when big.
                pntRegion = GetAlignmentRegion(_styleAlignment);
                if ((_Size == StyleAlignmentSize.Small))
                    grfx.FillEllipse(Brushes.DarkBlue, pntRegion.X + 1, pntRegion.Y + 1, 5, 5);
                else
                    grfx.FillEllipse(Brushes.DarkBlue, pntRegion.X + 2, pntRegion.Y + 2, 7, 7);
            }
            // The bitmap is fetched and disposed within each paint.
            bmpBackground.Dispose();
        }
        
        /// <summary>
        /// Maps a pointer position to a cell by comparing each axis with one and two cell widths.
        /// Anything past 2 × CELL_SIZE falls in the last column or row, so the extra pixel of
        /// FULL_SIZE needs no special case.
        /// </summary>
        private StyleAlignments MouseStyleAlignment(System.Windows.Forms.MouseEventArgs e) {
            var intXAlign = 0;
            var intYAlign = 0;
            // The middle band ends where the drawn third cell starts. When big, x = 21 still maps
            // to the centre column and x = 22 maps to the right one.
            if (e.X >= CELL_SIZE && e.X < CELL_SIZE * 2)
                intXAlign = 1;
            else if (e.X >= CELL_SIZE * 2)
                intXAlign = 2;
            if (e.Y >= CELL_SIZE && e.Y < CELL_SIZE * 2)
                intYAlign = 1;
            else if (e.Y >= CELL_SIZE * 2)
                intYAlign = 2;
            // Row-major index matching the enum order TL … BR. For example, Small at (15, 3) gives
            // column 2, row 0, index 2, which is TR.
            return (StyleAlignments)(intYAlign * 3 + intXAlign);
        }
        
        private System.Drawing.Point GetAlignmentRegion(StyleAlignments Alignment) {
            // Inverse of MouseStyleAlignment: index 5 (CR) gives column 5 % 3 = 2 and row 5 / 3 =
            // 1, which is (22, 11) when big.
            return new System.Drawing.Point((int)Alignment % 3 * CELL_SIZE, (int)Alignment / 3 * CELL_SIZE);
        }

        private void StyleAlignment_MouseEnter(object sender, System.EventArgs e) {
            _blnMouseOver = true;
            Invalidate();
        }

        private void StyleAlignment_MouseLeave(object sender, System.EventArgs e) {
            _blnMouseOver = false;
            Invalidate();
        }

        private void StyleAlignment_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e) {
            // The hovered cell is also tracked while a button is held, so the pressed highlight
            // follows the pointer.
            _styleMouseOver = MouseStyleAlignment(e);
            Invalidate();
        }

        private void StyleAlignment_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e) {
            _blnMouseDown = true;
            Invalidate();
        }

        private void StyleAlignment_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e) {
            _blnMouseDown = false;
            if ((_blnMouseOver)) _styleAlignment = MouseStyleAlignment(e);
            // Changed is raised on every release with null event arguments, even when the pointer
            // has left the control. In that case Alignment keeps its previous value.
            if (Changed != null) Changed(this, null);
            Invalidate();
        }

        /// <summary>
        /// Small selects the 22-pixel grid with 7-pixel cells; Big selects the 34-pixel grid with
        /// 11-pixel cells.
        /// </summary>
        public enum StyleAlignmentSize {
            Small = 0,
            Big = 1
        }

        /// <summary>
        /// The values 0 to 8 are in row-major order. GetAlignmentRegion and MouseStyleAlignment
        /// compute cells from these values, so the members must keep this order.
        /// </summary>
        public enum StyleAlignments {
            TL,
            TC,
            TR,
            CL,
            CC,
            CR,
            BL,
            BC,
            BR
        }

        protected override void Dispose(bool disposing) {
            if (disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer setup. InitSize overwrites the 22 × 22 sizes set here, and double buffering
        /// keeps the frequent repaints from mouse moves from flickering.
        /// </summary>
        private void InitializeComponent() {
            SuspendLayout();
            AutoScaleMode = AutoScaleMode.None;
            DoubleBuffered = true;
            MaximumSize = new System.Drawing.Size(22, 22);
            MinimumSize = new System.Drawing.Size(22, 22);
            Name = "StyleAlignment";
            Size = new System.Drawing.Size(22, 22);
            MouseLeave += StyleAlignment_MouseLeave;
            Paint += StyleAlignment_Paint;
            MouseMove += StyleAlignment_MouseMove;
            MouseDown += StyleAlignment_MouseDown;
            MouseUp += StyleAlignment_MouseUp;
            MouseEnter += StyleAlignment_MouseEnter;
            ResumeLayout(false);
        }
    }
}
