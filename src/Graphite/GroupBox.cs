/*
 * Draws a container panel whose caption band and frame are painted by hand in one of several looks
 * chosen by Style, with child controls laid out below a 20-pixel top padding. Caption,
 * ClientColor, Style and Glyph each store a value and call Invalidate, so each change leads to a
 * repaint through OnPaint, which reads those fields plus Width, Height, Font and ForeColor. The
 * Classic, Plastic and Toolbar looks stretch small bitmap resources: fixed-size cap or corner
 * pieces are copied at their own size, and one-pixel strips are scaled across the remaining
 * length. Any exception raised while painting is caught and the paint simply ends.
 */
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;

using SYTAREX.UI.Properties;
using System.ComponentModel.Design;

namespace SYTAREX.UI.Graphite
{
    /// <summary>
    /// The designer attribute below uses ParentControlDesigner so that controls can be dropped into
    /// the box on a design surface and become its children.
    /// </summary>
    [ToolboxBitmap(@"P:\SYTAREX\Library\UI\Graphite\GroupBox\GroupBox.toolbox.png")]
    [Designer(typeof(ParentControlDesigner), typeof(IDesigner))]

    public class GroupBox : UserControl
    {
        private string mstrCaption = "Caption";
        /// <summary>
        /// Fill colour for the client area in the Classic, Plastic and Toolbar styles, exposed as
        /// ClientColor; the control's own BackColor stays Transparent.
        /// </summary>
        private Color mclrBackground = SystemColors.Control;
        private IContainer components;
        /// <summary>
        /// Selects the drawing branch in OnPaint; a value that none of its branches tests paints
        /// nothing.
        /// </summary>
        private GroupBoxStyles _Style;
        /// <summary>
        /// Optional icon drawn left of the caption in the Plastic and Toolbar styles only; the
        /// caption text is moved right by its width.
        /// </summary>
        private Bitmap _bmpGlyph;

        public GroupBox()
        {
            InitializeComponent();

            // ResizeRedraw is needed because every stretched piece is sized from Width and Height,
            // so a resize must repaint the whole surface and not only the newly exposed strip;
            // SupportsTransparentBackColor lets the Transparent BackColor set in
            // InitializeComponent show the parent through the unpainted areas.
            SetStyle(ControlStyles.SupportsTransparentBackColor
                    | ControlStyles.OptimizedDoubleBuffer 
                    | ControlStyles.AllPaintingInWmPaint 
                    | ControlStyles.ResizeRedraw 
                    | ControlStyles.ContainerControl, true);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Shown and serialized by the designer, so a caption typed in the property grid is saved
        /// with the form.
        /// </summary>
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [EditorBrowsable(EditorBrowsableState.Always)]
        public string Caption
        {
            get { return mstrCaption; }
            set { mstrCaption = value; Invalidate(); }
        }

        public Color ClientColor
        {
            get { return mclrBackground; }
            set { mclrBackground = value; Invalidate(); }
        }

        public GroupBoxStyles Style
        {
            get { return _Style; }
            set { _Style = value; Invalidate(); }
        }

        public Bitmap Glyph
        {
            get { return _bmpGlyph; }
            set { _bmpGlyph = value; Invalidate(); }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics G = e.Graphics;

            try
            {
                if (_Style == GroupBoxStyles.Classic)
                {
                    // Classic draws a three-piece header 20 pixels tall: the source bitmap
                    // supplies a 6-pixel left cap at x 0, a one-pixel middle column at x 6 and a
                    // 6-pixel right cap starting at x 7.
                    Bitmap bmpBG = Resources.MetalGroupBoxBG;

                    G.DrawImage(bmpBG, new Rectangle(0, 0, 6, 20), new Rectangle(0, 0, 6, 20), GraphicsUnit.Pixel);
                    // For Width 100 the middle column is stretched over x 6 to 94 (88 pixels) and
                    // the right cap lands at x 94, so the caps keep their shape at any width.
                    G.DrawImage(bmpBG, new Rectangle(6, 0, this.Width - 12, 20), new Rectangle(6, 0, 1, 20), GraphicsUnit.Pixel);
                    G.DrawImage(bmpBG, new Rectangle(this.Width - 6, 0, 6, 20), new Rectangle(7, 0, 6, 20), GraphicsUnit.Pixel);
                    bmpBG.Dispose();

                    Brush brsClient = new SolidBrush(mclrBackground);

                    // The fill starts at y 20, directly under the header; its height of Height
                    // overshoots the bottom and is clipped to the control.
                    G.FillRectangle(brsClient, 0, 20, this.Width, this.Height);
                    brsClient.Dispose();
                    // The border ends at Height - 1 because DrawRectangle includes its right and
                    // bottom edges.
                    using (Pen pen = new Pen(Color.FromArgb(148, 148, 148)))
                        G.DrawRectangle(pen, 0, 20, this.Width - 1, this.Height - 21);

                    using (Brush brsText = new SolidBrush(this.ForeColor))
                        G.DrawString(mstrCaption, this.Font, brsText, 5, 4, StringFormat.GenericTypographic);
                }
                else if (_Style == GroupBoxStyles.UnderlineCaption)
                {
                    using (Brush brsText = new SolidBrush(this.ForeColor))
                        G.DrawString(mstrCaption, this.Font, brsText, 0, 0, StringFormat.GenericTypographic);

                    // The underline starts 4 pixels left of and above the measured bottom-right
                    // corner of the text and runs on to the right edge, where it is clipped.
                    SizeF sz = G.MeasureString(mstrCaption, this.Font);

                    G.FillRectangle(Brushes.SlateGray, sz.Width - 4, sz.Height - 4, this.Width, 1);
                }
                else if (_Style == GroupBoxStyles.Office2007)
                {
                    // A flat 18-pixel bar with a dividing line at y 18; the caption colour is
                    // fixed and does not follow ForeColor.
                    using (Brush brsBar = new SolidBrush(Color.FromArgb(235, 235, 235)))
                        G.FillRectangle(brsBar, 0, 0, this.Width, 18);
                    G.DrawLine(Pens.DarkGray, 0, 18, this.Width, 18);
                    using (Brush brsText = new SolidBrush(Color.FromArgb(76, 83, 92)))
                        G.DrawString(mstrCaption, this.Font, brsText, 5, 2, StringFormat.GenericTypographic);
                }
                else if (_Style == GroupBoxStyles.Plastic || _Style == GroupBoxStyles.Toolbar)
                {
                    // Plastic and Toolbar share a framed body whose 3-pixel border comes from a
                    // bitmap with 3 by 3 corner pieces at x 0 or 6 and y 0 or 9, the edges being
                    // stretched between them.
                    Bitmap bmpBG = Resources.PlasticBoxBG;

                    // DrWidth and DrHeight are the lengths left between two 3-pixel corners, e.g.
                    // Width 120 gives 114.
                    int DrWidth = this.Width - 3 - 3;
                    int DrHeight = this.Height - 3 - 3;

                    // The body is filled first so the border pieces drawn next sit on top of its
                    // outer pixels.
                    using (Brush brsClient = new SolidBrush(mclrBackground))
                        G.FillRectangle(brsClient, new Rectangle(2, 2, this.Width - 3, this.Height - 3));

                    G.DrawImage(bmpBG, new Rectangle(0, 3, 3, this.Height - 6), new Rectangle(0, 3, 3, 3), GraphicsUnit.Pixel);
                    G.DrawImage(bmpBG, new Rectangle(this.Width - 3, 3, 3, DrHeight), new Rectangle(6, 5, 3, 2), GraphicsUnit.Pixel);
                    G.DrawImage(bmpBG, new Rectangle(3, 0, DrWidth, 3), new Rectangle(3, 0, 1, 2), GraphicsUnit.Pixel);
                    G.DrawImage(bmpBG, new Rectangle(3, this.Height - 3, DrWidth, 3), new Rectangle(3, 9, 1, 3), GraphicsUnit.Pixel);

                    // Corners are drawn after the edges so they cover the ends of the stretched
                    // edge strips.
                    G.DrawImage(bmpBG, new Rectangle(0, 0, 3, 3), new Rectangle(0, 0, 3, 3), GraphicsUnit.Pixel);
                    G.DrawImage(bmpBG, new Rectangle(this.Width - 3, 0, 3, 3), new Rectangle(6, 0, 3, 3), GraphicsUnit.Pixel);
                    G.DrawImage(bmpBG, new Rectangle(0, this.Height - 3, 3, 3), new Rectangle(0, 9, 3, 3), GraphicsUnit.Pixel);
                    G.DrawImage(bmpBG, new Rectangle(this.Width - 3, this.Height - 3, 3, 3), new Rectangle(6, 9, 3, 3), GraphicsUnit.Pixel);
                    bmpBG.Dispose();

                    // With an empty caption no caption bar, glyph or text is drawn, only the
                    // frame.
                    if (mstrCaption.Length > 0)
                    {
                        if (_Style == GroupBoxStyles.Plastic)
                        {
                            int x = 5;

                            // A caption bar 20 pixels tall at y 1, built like the Classic header
                            // from source columns 0, 1 (stretched) and 3.
                            Bitmap bmpCap = Resources.GroupCaptionBar;

                            G.DrawImage(bmpCap, new Rectangle(1, 1, 1, 20), new Rectangle(0, 0, 1, 20), GraphicsUnit.Pixel);
                            G.DrawImage(bmpCap, new Rectangle(2, 1, this.Width - 3, 20), new Rectangle(1, 0, 1, 20), GraphicsUnit.Pixel);
                            G.DrawImage(bmpCap, new Rectangle(this.Width - 2, 1, 1, 20), new Rectangle(3, 0, 1, 20), GraphicsUnit.Pixel);
                            bmpCap.Dispose();

                            if (_bmpGlyph != null)
                            {
                                // The glyph is centred on y 10, the middle of the bar: a 16-pixel
                                // glyph is drawn at y 2 and moves the text start from x 5 to 25.
                                e.Graphics.DrawImage(_bmpGlyph, 4, 10 - (_bmpGlyph.Height / 2));

                                x += _bmpGlyph.Width + 4;
                            }

                            using (Brush brsText = new SolidBrush(this.ForeColor))
                                G.DrawString(mstrCaption, this.Font, brsText, x, 3, StringFormat.GenericTypographic);
                        }
                        else
                        {
                            // Toolbar replaces the bitmap bar with a 26-pixel gradient band, and
                            // the caption is vertically centred inside that band.
                            Rectangle r = new Rectangle(2, 2, this.Width - 4, 26);
                            Brush b = new System.Drawing.Drawing2D.LinearGradientBrush(r, 
                                                                                        Color.FromArgb(239, 239, 239), 
                                                                                        Color.Gainsboro, 
                                                                                        System.Drawing.Drawing2D.LinearGradientMode.Vertical);
                            e.Graphics.FillRectangle(b, r);
                            b.Dispose();

                            if (_bmpGlyph != null)
                            {
                                // The glyph is centred near the band's middle, and r.X moves right
                                // by the glyph width plus 6 so the text starts beside it, e.g. a
                                // 16-pixel glyph moves it from 2 to 24.
                                e.Graphics.DrawImage(_bmpGlyph, 4, 14 - (_bmpGlyph.Height / 2));

                                r.X += _bmpGlyph.Width + 6;
                            }

                            using (StringFormat s = new StringFormat())
                            using (Brush brsText = new SolidBrush(this.ForeColor))
                            {
                                s.LineAlignment = StringAlignment.Center;
                                e.Graphics.DrawString(mstrCaption, this.Font, brsText, r, s);
                            }
                        }
                    }
                }
                else if (_Style == GroupBoxStyles.Aperature)
                {
                    Rectangle r;

                    // Aperature starts the rectangle at x -1 and makes it Width + 1 wide, so the
                    // left and right sides of the outline drawn below fall outside the control and
                    // only its top and bottom lines show.
                    r = new Rectangle(-1, 0, this.Width + 1, 18);

                    // An angle of 90 degrees runs the gradient from the light colour at the top to
                    // the darker one at the bottom.
                    using (Brush brsBG = new System.Drawing.Drawing2D.LinearGradientBrush(r,
                                                                                            Color.FromArgb(240, 240, 240),
                                                                                            Color.FromArgb(193, 193, 193),
                                                                                            90F))
                    {
                        G.FillRectangle(brsBG, r);
                    }

                    G.DrawRectangle(Pens.DimGray, r);
                    using (Brush brsText = new SolidBrush(Color.FromArgb(76, 83, 92)))
                        G.DrawString(mstrCaption, this.Font, brsText, 5, 3, StringFormat.GenericTypographic);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Sets the starting defaults; the top padding of 20 keeps docked or laid-out children
        /// below the caption band.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // GroupBox
            // 
            this.BackColor = Color.Transparent;
            this.DoubleBuffered = true;
            this.Name = "GroupBox";
            this.Padding = new Padding(2, 20, 2, 2);
            this.ResumeLayout(false);

        }

    }
}
