using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel.Design;
using System.ComponentModel;
using System.Drawing.Drawing2D;
using SYTAREX.UI.Properties;

namespace SYTAREX.UI.Plastic
{
    /// <summary>
    /// The parent control designer lets tool buttons be dropped onto the dock at design time.
    /// </summary>
    [Designer("System.Windows.Forms.Design.ParentControlDesigner, System.Design", typeof(IDesigner))]
    [ToolboxBitmap(@"P:\SYTAREX\Library\UI\Plastic\Dock\Dock.toolbox.png")]
    public class Dock : Control
    {
        bool _blnLookPlastic;
        bool _blnShowSeperator;
        Color _colorFrom = Color.FromArgb(197, 197, 197);
        Color _colorTo = Color.FromArgb(150, 150, 150);

        public Dock()
        {
            // ContainerControl lets the dock act as a container for its tool buttons.
            this.SetStyle(ControlStyles.ContainerControl | ControlStyles.ResizeRedraw | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.DoubleBuffered = true;
            this.Name = "sytarexMetalDock";
            this.Size = new System.Drawing.Size(269, 68);
            this.ResumeLayout(false);

        }

        public Color ColorFrom
        {
            get { return _colorFrom; }
            set { _colorFrom = value; this.Invalidate(); }
        }

        public bool Plastic
        {
            get { return _blnLookPlastic; }
            set { _blnLookPlastic = value; this.Invalidate(); }
        }

        public Color ColorTo
        {
            get { return _colorTo; }
            set { _colorTo = value; this.Invalidate(); }
        }

        public bool ShowSeperator
        {
            get { return _blnShowSeperator; }
            set { _blnShowSeperator = value; this.Invalidate(); }
        }

        #region Method: LayoutTools

        /// <summary>
        /// Layout the tool buttons
        /// </summary>
        /// <remarks>
        /// If any tool button is anchored to the right hand side they will
        /// not be arranged and instead just left to their current setting. The 
        /// other buttons will be placed in the available space
        /// </remarks>
        public void LayoutTools()
        {
            ToolButton previous = null; //reference to the previous button
            ToolButton current = null;
            //cycle through the collection and space them - Sort the collection of tools by Left

            List<ToolButton> buttons = new List<ToolButton>();

            foreach (Control control in this.Controls)
            {
                // Buttons anchored right keep their position and are skipped.
                if (control is ToolButton && (control.Anchor & AnchorStyles.Right) != AnchorStyles.Right)
                {

                    current = (ToolButton)control;

                    //sorted by the left position below so the buttons keep their current order;
                    //buttons at the same left keep their order in Controls
                    buttons.Add(current);

                }
            }

            //go through each tool button - align
            foreach (ToolButton button in buttons.OrderBy(b => b.Left))
            {
                // Null check against the first tool button
                if (previous == null)
                {
                    //The first button always starts at the top left
                    button.Left = button.Top;
                }
                else
                {
                    // Every later button is placed by Position from the one before it, so the
                    // order of the sorted list matters.
                    button.Position(previous);
                }

                previous = button; //store this so the next button knows its previous is the current
            }

        }

        #endregion

        #region Overrides

        protected override void OnPaint(PaintEventArgs e)
        {

            try
            {
                Graphics g = e.Graphics;

                if (_blnLookPlastic)
                {
                    Bitmap bmp = (Resources.PlasticDockBG);
                    // A 1 by 88 pixel column of the bitmap is stretched over the whole control, so
                    // the glossy look only varies from top to bottom.
                    g.DrawImage(bmp,
                        new Rectangle(0, 0, this.Width, this.Height),
                        new Rectangle(0, 0, 1, 88), GraphicsUnit.Pixel);

                    // The top and bottom border lines are drawn after the background so that they
                    // stay visible on top of it.
                    g.DrawLine(Pens.SlateGray, 0, 0, this.Width, 0);
                    g.DrawLine(Pens.SlateGray, 0, this.Height - 1, this.Width, this.Height - 1);
                }
                else
                {
                    Rectangle rct = new Rectangle(0, 0, this.Width, this.Height);
                    using (Brush b = new LinearGradientBrush(rct, _colorFrom, _colorTo, LinearGradientMode.Vertical))
                        e.Graphics.FillRectangle(b, rct);

                    // The separator is drawn only in gradient mode, and only when the control is
                    // docked to the top.
                    if (this.Dock == DockStyle.Top && _blnShowSeperator)
                        g.DrawLine(Pens.Black, 0, rct.Height - 1, rct.Width, rct.Height - 1);

                }
            }
            catch
            { }
        }
        #endregion


    }

}
