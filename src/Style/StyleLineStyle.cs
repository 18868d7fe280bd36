/*
 * Provides a small skinned button that shows the current DashStyle as a sample line. Clicking it
 * opens a popup menu of five dash styles, each with a preview image. Picking one stores the style,
 * repaints the control and raises Changed. The background comes from a skin bitmap with one 15 px
 * row per state. InitializeComponent must run before Load, because it creates the menu and sets
 * the image size that the previews read.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using SYTAREX.UI.Properties;

namespace SYTAREX.UI.Style
{
    [DefaultEvent("Changed")]
    [ToolboxBitmap(@"P:\SYTAREX\Library\UI\Style\Resources\Toolbar\ToolBoxLineStyle.png")]
    public class StyleLineStyle : UserControl
    {
        /// <summary>
        /// BUTTON_HEIGHT is both the drawn height and the height of one state row in the skin
        /// bitmap. BUTTON_LEFT and BUTTON_RIGHT are the widths of the left and right end caps.
        /// </summary>
        private const int BUTTON_HEIGHT = 15;
        private const int BUTTON_LEFT = 3;
        private const int BUTTON_RIGHT = 9;
        private const int BUTTON_WIDTH = 14;

        /// <summary>
        /// The field starts at DashStyle.Solid, the enum's zero value.
        /// </summary>
        private DashStyle _LineStyle;

        private IContainer components;
        private ContextMenuStrip menuPopup;

        public StyleLineStyle()
        {
            this.SetStyle(ControlStyles.ResizeRedraw |
                ControlStyles.SupportsTransparentBackColor |
                 ControlStyles.AllPaintingInWmPaint |
                  ControlStyles.OptimizedDoubleBuffer, true);
            InitializeComponent();
        }

        public DashStyle LineStyle
        {
            get { return _LineStyle; }
            // Setting the property here only repaints. Changed is raised only when a style is
            // picked from the menu.
            set
            {
                _LineStyle = value;
                this.Invalidate();
            }
        }

        public event EventHandler Changed;

        protected override void OnPaint(PaintEventArgs e)
        {
            //draw the background
            Graphics g = e.Graphics;

            //figure out which row from the buttons background picture should be used
            int intRow = 0;
            // A disabled control takes row 2 even while hovered, because that check comes last.
            // The source rows start at row times 15, so the hover row is read from y 15.
            if ( mblnMouseOver)
                intRow = 1;
            if (!this.Enabled)
                intRow = 2;

            try
            {
                //bitmap to hold the image of the button background
                Bitmap bmp = (Properties.Resources.MetalColorPickerBG);

                //in the format | start cap | Main | End Cap |

                //draw the main body
                g.DrawImage(bmp,
                    new Rectangle(BUTTON_LEFT, 0, Width - BUTTON_LEFT - BUTTON_RIGHT, BUTTON_HEIGHT),
                    new Rectangle(2, intRow * BUTTON_HEIGHT, 1, BUTTON_HEIGHT), GraphicsUnit.Pixel);

                //draw the first cap
                g.DrawImage(bmp,
                    new Rectangle(0, 0, BUTTON_LEFT, BUTTON_HEIGHT),
                    new Rectangle(0, intRow * BUTTON_HEIGHT, BUTTON_LEFT, BUTTON_HEIGHT), GraphicsUnit.Pixel);

                //draw the second cap
                g.DrawImage(bmp,
                    new Rectangle(Width - BUTTON_RIGHT, 0, BUTTON_RIGHT, BUTTON_HEIGHT),
                    new Rectangle(5, intRow * BUTTON_HEIGHT, BUTTON_RIGHT, BUTTON_HEIGHT), GraphicsUnit.Pixel);

                //draw the icon representing the style
                Bitmap icon = Resources.SMStyleDashes;

                // The sample line runs at y 7 from x 16 to 12 px short of the right edge, so at
                // Width 40 it ends at x 28.
                if (this.Enabled)
                {
                    //draw the little icon that shows the dash style
                    g.DrawImage(icon, 2, 2);

                    Pen p = new Pen(Color.Black, 2);	//create the pen
                    p.DashStyle = _LineStyle;			//set which dash style to use

                    //draw the line
                    g.DrawLine(p, 16, 7, Width - 12, 7);
                    p.Dispose();
                }
                else
                    ControlPaint.DrawImageDisabled(g, icon, 2, 2, Color.Gray);
                icon.Dispose();
                bmp.Dispose();

            }
            catch { }
        }

        /// <summary>
        /// Fills the menu in this order when the control loads, so the popup lists Solid first.
        /// </summary>
        private void sytarexMetalLineStyle_Load(object sender, EventArgs e)
        {
            AddStyleToMenu(DashStyle.Solid);
            AddStyleToMenu(DashStyle.Dot);
            AddStyleToMenu(DashStyle.Dash);
            AddStyleToMenu(DashStyle.DashDot);
            AddStyleToMenu(DashStyle.DashDotDot);
        }

        private void AddStyleToMenu(DashStyle LineStyle)
        {
            //create an image to represent the style
            Image image = new Bitmap(this.menuPopup.ImageScalingSize.Width, 16, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
            Graphics g = Graphics.FromImage(image);
            Pen p = new Pen(Color.Black, 2);	//create the pen
            p.DashStyle = LineStyle;			//set which dash style to use
            g.DrawLine(p, 1, 8, 100, 8);
            p.Dispose();
            g.Dispose();

            // The menu text is the enum name, for example "DashDot", and the Tag holds the style's
            // int value.
            ToolStripItem item = this.menuPopup.Items.Add(LineStyle.ToString(), image, LineStyle_Click);
            item.Tag = (int)LineStyle;

        }

        private void LineStyle_Click(object sender, EventArgs e)
        {
            // The Tag is unboxed from int straight to DashStyle, which works because int is the
            // enum's underlying type. The field is set directly, so the property setter is not
            // involved, and Changed is raised with null event data.
            _LineStyle = (DashStyle)(sender as ToolStripItem).Tag;
            this.Invalidate();

            //fire the changed event
            if (Changed != null)
                Changed(this, null);

        }

        private void sytarexMetalLineStyle_Click(object sender, EventArgs e)
        {
            // Takes the control's bottom-left corner in parent coordinates, converts it to screen
            // and then to this control's own coordinates, which gives (0, Height). Lifting it by 2
            // px opens the menu at y 13 for the 15 px height.
            Point p = this.Parent.PointToScreen(new Point(this.Left, this.Bottom));
            p.Y -= 2;
            p = this.PointToClient(p);
            menuPopup.Show(this, p, ToolStripDropDownDirection.BelowRight);
        }

        /// <summary>
        /// This hover flag picks row 1 of the skin when OnPaint runs.
        /// </summary>
        private bool mblnMouseOver;
        private void sytarexMetalLineStyle_MouseEnter(object sender, EventArgs e)
        {
            mblnMouseOver = true;
            this.Invalidate();
        }

        private void sytarexMetalLineStyle_MouseLeave(object sender, EventArgs e)
        {
            mblnMouseOver = false;
            this.Invalidate();
        }

        protected override void Dispose(bool disposing)
        {
            // The menu was created with components as its container, so disposing components also
            // disposes the menu.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Besides building the menu, this sets the 60×16 image size that AddStyleToMenu reads. It
        /// fixes the height at 15 and the width between 18 and 200, and it wires the Load, Click
        /// and hover handlers.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.menuPopup = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.SuspendLayout();
            // 
            // menuPopup
            // 
            this.menuPopup.ImageScalingSize = new System.Drawing.Size(60, 16);
            this.menuPopup.Name = "menuPopup";
            this.menuPopup.Size = new System.Drawing.Size(61, 4);
            // 
            // StyleLineStyle
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.Transparent;
            this.DoubleBuffered = true;
            this.MaximumSize = new System.Drawing.Size(200, 15);
            this.MinimumSize = new System.Drawing.Size(18, 15);
            this.Name = "StyleLineStyle";
            this.Size = new System.Drawing.Size(40, 15);
            this.Load += new System.EventHandler(this.sytarexMetalLineStyle_Load);
            this.Click += new System.EventHandler(this.sytarexMetalLineStyle_Click);
            this.MouseEnter += new System.EventHandler(this.sytarexMetalLineStyle_MouseEnter);
            this.MouseLeave += new System.EventHandler(this.sytarexMetalLineStyle_MouseLeave);
            this.ResumeLayout(false);

        }


    }


}
