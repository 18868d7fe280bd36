/*
 * A small button-like control for choosing a line cap. It paints a three-part metal background
 * from a resource strip, an icon for the previewed end or ends, and a thick sample line with the
 * chosen cap. A click opens a context menu that is built on its first opening, with one item and
 * preview image per usable LineCap value. Picking an item sets the cap, repaints and raises
 * Changed. PreviewStyle decides which ends carry the cap, both on the sample line and in the menu
 * previews.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace SYTAREX.UI.Style
{
    [ToolboxBitmap(@"P:\SYTAREX\Library\UI\Style\Resources\Toolbar\ToolBoxLineEnd.png")]
    [DefaultEvent("Changed")]
    public class StyleLineEnd : Control
    {
        /// <summary>
        /// The background strip holds stacked 15-pixel rows for the normal, hover and disabled
        /// states. The left and right caps are 3 and 9 pixels wide.
        /// </summary>
        private const int BUTTON_HEIGHT = 15;
        private const int BUTTON_LEFT = 3;
        private const int BUTTON_RIGHT = 9;
        private const int BUTTON_WIDTH = 14;
        private const int PREVIEW_WEIGHT = 7;

        private System.Drawing.Drawing2D.LineCap _LineCapStyle = System.Drawing.Drawing2D.LineCap.RoundAnchor;
        public System.Drawing.Drawing2D.LineCap LineCapStyle
        {
            get { return _LineCapStyle; }
            // Setting the property repaints but raises no Changed; only a menu pick raises it.
            set { _LineCapStyle = value; Invalidate(); }
        }
        private LineCapModes _PreviewStyle = LineCapModes.Both;
        public LineCapModes PreviewStyle
        {
            get { return _PreviewStyle; }
            // The menu's previews are drawn for the preview style: they are built anew on the next opening.
            set { _PreviewStyle = value; menuPopup.Items.Clear(); Invalidate(); }
        }
        private bool mblnMouseOver;

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.ContextMenuStrip menuPopup;
        #region Constructors

        public StyleLineEnd()
        {
            SetStyle(ControlStyles.ResizeRedraw | ControlStyles.SupportsTransparentBackColor | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
            InitializeComponent();
        }
        #endregion Constructors

        #region Component Designer generated code
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.menuPopup = new System.Windows.Forms.ContextMenuStrip(components);
            this.SuspendLayout();
            // 
            // menuPopup
            // 
            this.menuPopup.ImageScalingSize = new System.Drawing.Size(60, 16);
            this.menuPopup.Name = "menuPopup";
            this.menuPopup.Size = new System.Drawing.Size(61, 4);
            this.menuPopup.Opening += new System.ComponentModel.CancelEventHandler(this.menuPopup_Opening);
            // 
            // StyleLineEnd
            // 
            this.BackColor = System.Drawing.Color.Transparent;
            this.DoubleBuffered = true;
            this.MaximumSize = new System.Drawing.Size(200, 15);
            this.MinimumSize = new System.Drawing.Size(18, 15);
            this.Name = "StyleLineEnd";
            this.Size = new System.Drawing.Size(40, 15);
            this.Click += new System.EventHandler(this.sytarexMetalLineStyle_Click);
            this.ResumeLayout(false);

        }
        #endregion Component Designer generated code

        public event EventHandler Changed;

        protected override void OnPaint(System.Windows.Forms.PaintEventArgs e)
        {
            Graphics grfx = e.Graphics;

            int offY = 0;

            // Disabled wins over hover: offY picks strip row 0, 1 or 2, e.g. the disabled source
            // rows start at y 30.
            if (mblnMouseOver)  offY = 1;
            if (!Enabled) offY = 2;

            Image Icon;

            if (_PreviewStyle == LineCapModes.End)
            {
                Icon = SYTAREX.UI.Properties.Resources.SMStyleCapEnd;
            }
            else if (_PreviewStyle == LineCapModes.Start)
            {
                Icon = SYTAREX.UI.Properties.Resources.SMStyleCapStart;
            }
            else
            {
                Icon = SYTAREX.UI.Properties.Resources.SMStyleCapBoth;
            }

            try
            {
                Bitmap bmpBackground = SYTAREX.UI.Properties.Resources.MetalColorPickerBG;
    
                // Stretches the one-pixel column at x 2 across the middle. With Width 40 it fills
                // x 3 to 30, and the 9-pixel right cap is copied from x 5 to 14 into x 31 to 39.
                grfx.DrawImage(bmpBackground, new Rectangle(BUTTON_LEFT, 0, Width - BUTTON_LEFT - BUTTON_RIGHT, BUTTON_HEIGHT), new Rectangle(2, offY * BUTTON_HEIGHT, 1, BUTTON_HEIGHT), GraphicsUnit.Pixel);
                grfx.DrawImage(bmpBackground, new Rectangle(0, 0, BUTTON_LEFT, BUTTON_HEIGHT), new Rectangle(0, offY * BUTTON_HEIGHT, BUTTON_LEFT, BUTTON_HEIGHT), GraphicsUnit.Pixel);
                grfx.DrawImage(bmpBackground, new Rectangle(Width - BUTTON_RIGHT, 0, BUTTON_RIGHT, BUTTON_HEIGHT), new Rectangle(5, offY * BUTTON_HEIGHT, BUTTON_RIGHT, BUTTON_HEIGHT), GraphicsUnit.Pixel);

                if (Enabled)
                {
                    grfx.DrawImage(Icon, 2, 2);
                    grfx.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                    Pen pen = new Pen(Color.Black, 5);
                    if (_PreviewStyle == LineCapModes.Start || _PreviewStyle == LineCapModes.Both)
                    {
                        pen.StartCap = LineCapStyle;
                    }
                    if (_PreviewStyle == LineCapModes.End || _PreviewStyle == LineCapModes.Both)
                    {
                        pen.EndCap = LineCapStyle;
                    }
                    // The sample runs from x 18 to Width minus 17, so a 40-pixel control draws
                    // only 5 pixels of line between the caps.
                    grfx.DrawLine(pen, 18, 7, this.Width - 10 - 7, 7);
                    pen.Dispose();
                }
                else
                    ControlPaint.DrawImageDisabled(grfx, Icon, 2, 2, Color.Gray);
                bmpBackground.Dispose();
            }
            catch
            {
            }
            Icon.Dispose();

        }

        private void sytarexMetalLineStyle_Load(object sender, EventArgs e)
        {
        }
        private void AddStyleToMenu(System.Drawing.Drawing2D.LineCap LineCapStyle)
        {
            // These two LineCap values are skipped because no preview is built for them.
            if (LineCapStyle == System.Drawing.Drawing2D.LineCap.Custom) return;
            if (LineCapStyle == System.Drawing.Drawing2D.LineCap.AnchorMask) return;

            // The preview matches the menu's 60-pixel image width. The line from x 7 to 46 at y 8
            // leaves room for the 7-pixel-wide caps.
            Image img = new Bitmap(menuPopup.ImageScalingSize.Width, 16, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
            Graphics grpx = Graphics.FromImage(img);
            Pen pen = new Pen(Color.Black, PREVIEW_WEIGHT);
            if (_PreviewStyle == LineCapModes.Start || _PreviewStyle == LineCapModes.Both)
            {
                pen.StartCap = LineCapStyle;
            }
            if (_PreviewStyle == LineCapModes.End || _PreviewStyle == LineCapModes.Both)
            {
                pen.EndCap = LineCapStyle;
            }
            grpx.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
            
            grpx.DrawLine(pen, 7, 8, this.menuPopup.ImageScalingSize.Width - 14, 8);
            pen.Dispose();
            grpx.Dispose();

            ToolStripItem item = menuPopup.Items.Add(LineCapStyle.ToString(), img, LineStyle_Click);
            item.Tag = LineCapStyle;
        }

        private void LineStyle_Click(object sender, EventArgs e)
        {
            // Writes the field directly, so the property setter does not run, and then repaints.
            // Changed is raised with null event arguments.
            this._LineCapStyle = (System.Drawing.Drawing2D.LineCap)(((ToolStripItem)sender).Tag);
            Invalidate();
            if (Changed != null)
            {
                Changed(this, null);
            }
        }

        private void sytarexMetalLineStyle_Click(object sender, EventArgs e)
        {
            // Takes the control's bottom-left corner in parent coordinates and moves it 2 pixels
            // up. In client coordinates that is about (0, 13), so the menu opens just under the
            // control's face.
            Point p = Parent.PointToScreen(new Point(this.Left, this.Bottom));
            p.Y -= 2;
            p = this.PointToClient(p);
            menuPopup.Show(this, p, ToolStripDropDownDirection.BelowRight);
        }

        protected override void OnMouseEnter(EventArgs e)
        {
            base.OnMouseEnter(e);
            mblnMouseOver = true;
            Invalidate();
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            mblnMouseOver = false;
            Invalidate();
        }

        private void menuPopup_Opening(object sender, CancelEventArgs e)
        {
            // Items persist between openings and are built again only after PreviewStyle clears
            // them.
            if (menuPopup.Items.Count > 0) return;
            Type oT = _LineCapStyle.GetType();
            // GetFields also returns the enum's instance value field, on which GetRawConstantValue
            // throws. The empty catch skips that field.
            foreach (System.Reflection.FieldInfo fi in oT.GetFields())
            {
                try
                {
                    this.AddStyleToMenu((System.Drawing.Drawing2D.LineCap)fi.GetRawConstantValue());
                }
                catch
                {
                }
            }
        }

        public enum LineCapModes
        {
            Start,
            End,
            Both
        }
    }
}
