/*
 * Draws a 16 by 14 grid of character cells, codes 32 to 255, in the chosen font below a font
 * drop-down, and marks the cell of SelectedChar. A click is turned from pixels into a cell and a
 * character, sets SelectedChar through its property and raises Changed. A font change from the
 * drop-down or SelectedFont only stores the name and repaints, so Changed comes from clicks alone.
 * OnPaint builds its font from _SelectedFont on each paint, so the grid always shows the stored
 * font name.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace SYTAREX.UI.Style
{
    /// <summary>
    /// The grid StyleSymbolCombo shows in its popup: a list of FontNames on top and, below it,
    /// the characters 32 to 255 of SelectedFont, 16 to a row. A click on a cell sets SelectedChar
    /// and raises Changed; choosing another font only shows that font's characters.
    /// </summary>
    [DefaultEvent("Changed")]
    public class sytarexSymbolPicker : UserControl
    {
        /// <summary>
        /// Cells are 18 pixels square, so 16 columns make the grid and the drop-down 288 pixels
        /// wide.
        /// </summary>
        private const int CELL_SIZE = 18;
        private const int COLUMNS = 16;
        /// <summary>
        /// 16 × 14 = 224 cells, which covers codes 32 through 32 + 223 = 255.
        /// </summary>
        private const int ROWS = 14;
        private const int FIRST_CHAR = 32;
        /// <summary>
        /// The grid starts 24 pixels down, leaving the top strip to the drop-down.
        /// </summary>
        private const int GRID_TOP = 24;

        private ComboBox cboFonts;
        /// <summary>
        /// Starts as an empty array, so the getter never hands out null before a list is set.
        /// </summary>
        private string[] _FontNames = new string[0];
        private string _SelectedFont;
        private char _SelectedChar = 'A';

        public event EventHandler Changed;

        public sytarexSymbolPicker()
        {
            SetStyle(ControlStyles.ResizeRedraw | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
            cboFonts = new ComboBox();
            cboFonts.DropDownStyle = ComboBoxStyle.DropDownList;
            cboFonts.Location = new Point(0, 0);
            cboFonts.Width = COLUMNS * CELL_SIZE;
            cboFonts.SelectedIndexChanged += cboFonts_SelectedIndexChanged;
            Controls.Add(cboFonts);
            BackColor = Color.White;
            // The extra pixel keeps the right and bottom edges of the last cells inside the
            // control: 289 × (24 + 14 × 18 + 1) = 289 × 277.
            Size = new Size(COLUMNS * CELL_SIZE + 1, GRID_TOP + ROWS * CELL_SIZE + 1);
            // Gives OnPaint a font name before any list is set.
            _SelectedFont = Font.Name;
        }

        public string[] FontNames
        {
            get { return _FontNames; }
            set
            {
                _FontNames = value;
                // Clearing leaves SelectedIndex at -1. A current font missing from the new list
                // keeps it there, and the handler's guard then keeps _SelectedFont.
                cboFonts.Items.Clear();
                cboFonts.Items.AddRange(value);
                cboFonts.SelectedItem = _SelectedFont;
            }
        }

        public string SelectedFont
        {
            get { return _SelectedFont; }
            set
            {
                _SelectedFont = value;
                cboFonts.SelectedItem = value;
                Invalidate();
            }
        }

        public char SelectedChar
        {
            get { return _SelectedChar; }
            // Only repaints; Changed is raised by clicks, not by this setter.
            set { _SelectedChar = value; Invalidate(); }
        }

        private void cboFonts_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Skips the -1 index that clearing the items produces.
            if (cboFonts.SelectedIndex < 0) return;
            _SelectedFont = (string)cboFonts.SelectedItem;
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Graphics grfx = e.Graphics;
            // The font is 9 points (18 × 0.5) and is disposed after each paint.
            using (Font objFont = new Font(_SelectedFont, CELL_SIZE * 0.5F))
            using (StringFormat sf = new StringFormat())
            {
                sf.Alignment = StringAlignment.Center;
                sf.LineAlignment = StringAlignment.Center;
                for (int i = 0; i < COLUMNS * ROWS; i++)
                {
                    // Cell i sits at column i % 16 and row i / 16. For i = 33 that is column 1,
                    // row 2, so the rectangle starts at (18, 60); the cell holds code 65.
                    Rectangle r = new Rectangle(i % COLUMNS * CELL_SIZE, GRID_TOP + i / COLUMNS * CELL_SIZE, CELL_SIZE, CELL_SIZE);
                    char chr = (char)(FIRST_CHAR + i);
                    // The fill comes first so the border and glyph are drawn over it.
                    if (chr == _SelectedChar) grfx.FillRectangle(Brushes.Lavender, r);
                    grfx.DrawRectangle(Pens.Silver, r);
                    grfx.DrawString(chr.ToString(), objFont, Brushes.Black, r, sf);
                }
            }
        }

        protected override void OnMouseClick(MouseEventArgs e)
        {
            base.OnMouseClick(e);
            int intColumn = e.X / CELL_SIZE;
            int intRow = (e.Y - GRID_TOP) / CELL_SIZE;
            // Y is tested on its own because integer division truncates toward zero: Y = 10 gives
            // (10 − 24) / 18 = 0, which would look like row 0. A click at (40, 70) gives column 2,
            // row 2, code 32 + 32 + 2 = 66.
            if (e.Y < GRID_TOP || intColumn >= COLUMNS || intRow >= ROWS) return;
            // Going through the property repaints the grid before Changed is raised.
            SelectedChar = (char)(FIRST_CHAR + intRow * COLUMNS + intColumn);
            if (Changed != null) Changed(this, EventArgs.Empty);
        }
    }
}
