/*
 * Shows the chosen symbol character in its chosen font on a skinned button and opens a symbol
 * picker in a popup when clicked. The picker holds all the state: FontNames, SelectedChar and
 * SelectedFont only forward to it and then repaint. When the picker reports a change, this control
 * raises its own Changed event, closes the popup and repaints. Painting uses only the hover flag
 * plus the picker's current font and character.
 */
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace SYTAREX.UI.Style {
    [ToolboxBitmap("P:\\SYTAREX\\Library\\UI\\Style\\Resources\\Toolbar\\ToolBoxSymbol.png")]
    public class StyleSymbolCombo : System.Windows.Forms.UserControl {
        private const int BUTTON_HEIGHT = 15;
        private const int BUTTON_LEFT = 3;
        private const int BUTTON_RIGHT = 9;
        private const int BUTTON_WIDTH = 14;
        private sytarexSymbolPicker ctlSymbolPicker;
        private bool mblnMouseOver;
        private SYTAREX.UI.Popups.Popup mobjPopup;
        private System.ComponentModel.IContainer components;

        public StyleSymbolCombo() {
            InitializeComponent();
            ctlSymbolPicker = new sytarexSymbolPicker();
            // The picker must exist before the popup is built around it. Both live as long as the
            // control and are released in Dispose.
            mobjPopup = new SYTAREX.UI.Popups.Popup(ctlSymbolPicker);
            mobjPopup.Closed += popup_Closed;
            ctlSymbolPicker.Changed += SymbolChanged;
        }
        
        public event System.EventHandler Changed;

        /// <summary>
        /// Handlers see this control as the sender but get the picker's event arguments unchanged.
        /// The popup is still open while they run and is closed afterwards.
        /// </summary>
        private void SymbolChanged(object sender, System.EventArgs e) {
            if (Changed != null) {
                Changed(this, e);
            }
            mobjPopup.Close();
            Invalidate();
        }

        /// <summary>
        /// Repaints whenever the popup closes, whatever closed it.
        /// </summary>
        private void popup_Closed(object sender, System.EventArgs e) {
            Invalidate();
        }
        
        /// <summary>
        /// Draws a nine-slice frame from a sprite whose rows are BUTTON_HEIGHT (15) pixels tall,
        /// with row 0 normal and row 1 hovered. Fixed 4-pixel corners and edges surround a
        /// stretched centre.
        /// </summary>
        private void sytarexSymbolCombo_Paint(object sender, System.Windows.Forms.PaintEventArgs e) {
            var graphics = e.Graphics;
            var row = 0;
            if (mblnMouseOver) {
                row = 1;
            }
            // Any exception while drawing is caught and discarded, which leaves whatever was
            // already painted.
            try {
                var bmpBackground = SYTAREX.UI.Properties.Resources.MetalColorSquarePicker;
                var intWidth = Width - 4 - 4;
                var intHeight = Height - 4 - 4;
                // The centre fill stretches a 1 × 7 strip from the middle of the sprite row over
                // the whole interior. When hovered, that strip is read from (2, 19).
                graphics.DrawImage(bmpBackground, new System.Drawing.Rectangle(4, 4, intWidth, intHeight), new System.Drawing.Rectangle(2, BUTTON_HEIGHT * row + 4, 1, 7), GraphicsUnit.Pixel);
                graphics.DrawImage(bmpBackground, new System.Drawing.Rectangle(0, 4, 4, intHeight), new System.Drawing.Rectangle(0, BUTTON_HEIGHT * row + 4, 4, 7), GraphicsUnit.Pixel);
                graphics.DrawImage(bmpBackground, new System.Drawing.Rectangle(Width - 4, 4, 4, intHeight), new System.Drawing.Rectangle(11, BUTTON_HEIGHT * row + 4, 4, 7), GraphicsUnit.Pixel);
                // The top and bottom edges stretch 1-pixel-wide columns at x = 3. The bottom strip
                // starts 4 pixels above the row's end, at y = 11 for row 0 or y = 26 for row 1.
                graphics.DrawImage(bmpBackground, new System.Drawing.Rectangle(4, 0, intWidth, 4), new System.Drawing.Rectangle(3, BUTTON_HEIGHT * row, 1, 4), GraphicsUnit.Pixel);
                graphics.DrawImage(bmpBackground, new System.Drawing.Rectangle(4, Height - 4, intWidth, 4), new System.Drawing.Rectangle(3, BUTTON_HEIGHT * row + BUTTON_HEIGHT - 4, 1, 4), GraphicsUnit.Pixel);
                // The corners copy unscaled 4 × 4 blocks from x = 0 and x = 11 of the current row.
                graphics.DrawImage(bmpBackground, new System.Drawing.Rectangle(0, 0, 4, 4), new System.Drawing.Rectangle(0, BUTTON_HEIGHT * row, 4, 4), GraphicsUnit.Pixel);
                graphics.DrawImage(bmpBackground, new System.Drawing.Rectangle(Width - 4, 0, 4, 4), new System.Drawing.Rectangle(11, BUTTON_HEIGHT * row, 4, 4), GraphicsUnit.Pixel);
                graphics.DrawImage(bmpBackground, new System.Drawing.Rectangle(0, Height - 4, 4, 4), new System.Drawing.Rectangle(0, BUTTON_HEIGHT * row + BUTTON_HEIGHT - 4, 4, 4), GraphicsUnit.Pixel);
                graphics.DrawImage(bmpBackground, new System.Drawing.Rectangle(Width - 4, Height - 4, 4, 4), new System.Drawing.Rectangle(11, BUTTON_HEIGHT * row + BUTTON_HEIGHT - 4, 4, 4), GraphicsUnit.Pixel);
                bmpBackground.Dispose();
                using (var ArrowBmp = SYTAREX.UI.Properties.Resources.PickerArrow) {
                    // The arrow sits in the bottom-right corner with a 2-pixel margin.
                    graphics.DrawImage(ArrowBmp, Width - ArrowBmp.Width - 2, Height - ArrowBmp.Height - 2);
                }
                // The font size is half the control height in points, so a 30-pixel-high control
                // uses 15. The string is measured first so it can be centred both ways.
                using (var objFont = new Font(ctlSymbolPicker.SelectedFont, Height * 0.5F)) {
                    var sizfBox = graphics.MeasureString(ctlSymbolPicker.SelectedChar.ToString(), objFont);
                    graphics.DrawString(ctlSymbolPicker.SelectedChar.ToString(), objFont, Brushes.Black, Width / 2 - sizfBox.Width / 2F, Height / 2 - sizfBox.Height / 2F);
                }
            } catch {
            }
        }

        private void sytarexSymbolCombo_MouseEnter(object sender, System.EventArgs e) {
            mblnMouseOver = true;
            Invalidate();
        }

        private void sytarexSymbolCombo_MouseLeave(object sender, System.EventArgs e) {
            mblnMouseOver = false;
            Invalidate();
        }

        private void sytarexSymbolCombo_Click(object sender, System.EventArgs e) {
            // Opens the picker popup anchored to this control; picking a symbol closes it again
            // through SymbolChanged.
            mobjPopup.ShowBelow(this);
        }
        
        /// <summary>
        /// Each forwarding property repaints after updating the picker, because the button face is
        /// drawn from the picker's values.
        /// </summary>
        public string[] FontNames {
            get { return ctlSymbolPicker.FontNames; }
            set {
                ctlSymbolPicker.FontNames = value;
                Invalidate();
            }
        }
        
        public char SelectedChar {
            get { return ctlSymbolPicker.SelectedChar; }
            set {
                ctlSymbolPicker.SelectedChar = value;
                Invalidate();
            }
        }

        public string SelectedFont {
            get { return ctlSymbolPicker.SelectedFont; }
            set {
                ctlSymbolPicker.SelectedFont = value;
                Invalidate();
            }
        }

        protected override void Dispose(bool disposing) {
            if (disposing && components != null) {
                components.Dispose();
            }
            // The popup's host disposes the picker with it.
            if (disposing) {
                // The popup is released only when disposing, after the designer components.
                mobjPopup.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer setup. AutoScaleMode None keeps the control from being rescaled, since its
        /// frame is painted at fixed pixel offsets.
        /// </summary>
        private void InitializeComponent() {
            SuspendLayout();
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.None;
            Name = "sytarexSymbolCombo";
            Click += sytarexSymbolCombo_Click;
            MouseEnter += sytarexSymbolCombo_MouseEnter;
            Paint += sytarexSymbolCombo_Paint;
            MouseLeave += sytarexSymbolCombo_MouseLeave;
            ResumeLayout(false);
        }
    }
}
