/*
 * Tab control that paints its own tabs stacked down the left edge. The setters of Alignment,
 * Appearance, DrawMode, Multiline and SizeMode ignore the value given and write a fixed one, so
 * the layout OnPaint assumes stays in place. OnPaint fills the page area, then for each tab draws
 * its button, image and text, and then raises CustomDrawTab.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using SYTAREX.UI.Plastic;

namespace SYTAREX.UI.Misc
{
    public class VerticalTabControl : TabControl
    {
        #region "Private Fields"
        private SolidBrush _BackBrush;
        #endregion

        #region "Extension"

        public enum RenderStyles : int { Normal, Plastic }

        private RenderStyles _RenderStyle;
        #endregion

        #region "Delegates/Events"
        /// <summary>
        /// Raised once per tab during OnPaint, after that tab's button and text are drawn, with the
        /// tab's index.
        /// </summary>
        public delegate void CustomDrawTabDelegate(Graphics g, int TabPageIndex);
        public event CustomDrawTabDelegate CustomDrawTab;
        #endregion

        #region "Properties"
        [System.ComponentModel.Browsable(false)]
        public new TabAlignment Alignment
        {
            get { return base.Alignment; }
            // The value given is ignored; tabs stay on the left, which OnPaint's page rectangle
            // depends on.
            set { base.Alignment = TabAlignment.Left; }
        }

        [System.ComponentModel.Browsable(false)]
        public new TabAppearance Appearance
        {
            get { return base.Appearance; }
            set { base.Appearance = TabAppearance.Normal; }
        }

        /// <summary>
        /// Created on first use from TabBackColor and cached. TabBackColor disposes and clears it,
        /// so the next paint rebuilds it in the new colour.
        /// </summary>
        private SolidBrush BackBrush
        {
            get
            {
                if (_BackBrush == null)
                {
                    _BackBrush = new SolidBrush(_BackColor);
                }
                return _BackBrush;
            }
        }

        internal Pen HeaderPen
        {
            get { return Pens.Gray; }
        }

        private bool _blnShowTopSeperator = true;
        /// <summary>
        /// Setting this repaints; when true, OnPaint draws a gray line along the control's top row.
        /// </summary>
        public bool ShowTopSeperator
        {
            get { return _blnShowTopSeperator; }
            set
            {
                _blnShowTopSeperator = value;
                Invalidate();
            }
        }

        private Color _BackColor = Color.White;

        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.DefaultValue(typeof(Color), "White")]
        public Color TabBackColor
        {
            get { return this._BackColor; }
            set
            {
                if (_BackColor != value)
                {
                    this._BackColor = value;
                    if (_BackBrush != null)
                    {
                        _BackBrush.Dispose();
                        _BackBrush = null;
                    }
                    this.Invalidate();
                }
            }
        }

        [System.ComponentModel.Browsable(false)]
        public new TabDrawMode DrawMode
        {
            get { return base.DrawMode; }
            set { base.DrawMode = TabDrawMode.OwnerDrawFixed; }
        }

        [System.ComponentModel.Browsable(false)]
        [System.ComponentModel.DefaultValue(typeof(Size), "22, 120")]
        public new Size ItemSize
        {
            get { return base.ItemSize; }
            set { base.ItemSize = value; }
        }
        [System.ComponentModel.Browsable(false)]
        public new bool Multiline
        {
            get { return base.Multiline; }
            set { base.Multiline = true; }
        }

        [System.ComponentModel.Browsable(false)]
        public new TabSizeMode SizeMode
        {
            get { return base.SizeMode; }
            set { base.SizeMode = TabSizeMode.Fixed; }
        }

        public Size TabSize
        {
            get
            {
                // With Alignment Left, ItemSize is stored with width and height swapped. The
                // default ItemSize of 22 by 120 reads here as a TabSize 120 wide and 22 tall.
                return new Size(base.ItemSize.Height, base.ItemSize.Width);
            }
            set
            {
                // Swapped back into ItemSize order, so setting a TabSize of 150 by 30 stores an
                // ItemSize of 30 by 150.
                base.ItemSize = new Size(value.Height, value.Width);
                this.Invalidate();
            }
        }

        public RenderStyles RenderStyle
        {
            get { return this._RenderStyle; }
            set { this._RenderStyle = value; }
        }
        #endregion

        public VerticalTabControl()
            : base()
        {
            // UserPaint with AllPaintingInWmPaint routes all drawing through OnPaint, double
            // buffered, and ResizeRedraw repaints on every resize.
            this.SetStyle(ControlStyles.UserPaint | ControlStyles.ResizeRedraw | ControlStyles.SupportsTransparentBackColor | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
            // These assignments go through the forcing setters, so only ItemSize actually takes
            // the value given here.
            this.SizeMode = TabSizeMode.Fixed;
            this.ItemSize = new Size(22, 120);
            this.DrawMode = TabDrawMode.OwnerDrawFixed;
            this.Alignment = TabAlignment.Left;
        }

        #region Hot Track
        private int hotTrackTab = -1;

        /// <summary>
        /// Called to determine the current mouse over tab
        /// </summary>
        /// <returns></returns>
        private int GetTabUnderCursor()
        {
            Point mouseLoc = this.PointToClient(Cursor.Position);

            for (int indx = 0; indx < this.TabPages.Count; indx++)
            {
                if (this.GetTabRect(indx).Contains(mouseLoc))
                    return indx;
            }

            return -1;
        }

        /// <summary>
        /// Update the control following a mouse move
        /// </summary>
        private void UpdateHotTrack()
        {
            // Get the tab currently under the cursor
            int hotTab = this.GetTabUnderCursor();

            // Is it a change from the currently hot tab?
            if (hotTab != hotTrackTab)
            {
                // Are we removing highlight from a tab?
                if (hotTrackTab != -1)
                    this.Invalidate(this.GetTabRect(hotTrackTab));

                // Save new tab as being the new hot tab
                hotTrackTab = hotTab;

                // Are we adding highlight to a new tab?
                if (hotTrackTab != -1)
                    this.Invalidate(this.GetTabRect(hotTrackTab));

                // Force and update so we look snappy
                this.Update();
            }
        }
        #endregion

        #region "Owner Draw"
        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics g = e.Graphics;

            Rectangle tabPageRect;

            // This is the page area to the right of the tab strip. With Width 400, Height 300 and
            // ItemSize.Height 120, it is X 122, Y 2, 275 wide and 297 tall, so the outline ends at
            // X 397 and Y 299.
            tabPageRect = new Rectangle(this.ItemSize.Height + 2, 2, this.Width - this.ItemSize.Height - 4 - 1, this.Height - 4 + 1);

            g.FillRectangle(this.BackBrush, tabPageRect);
            g.DrawRectangle(Pens.Gray, tabPageRect);

            if (_blnShowTopSeperator)
            {
                g.DrawLine(Pens.Gray, 0, 0, this.Width, 0);
            }

            int LastTabIndex = TabPages.Count - 1;
            // Each tab's button is drawn before its text, so the text lands on the filled
            // background. CustomDrawTab comes last, so handlers draw over both.
            for (int i = 0; i <= LastTabIndex; i++)
            {
                DrawTabButton(g, i);
                DrawTabText(g, i);
                if (CustomDrawTab != null)
                {
                    CustomDrawTab(g, i);
                }
            }
        }
        private void DrawTabButton(Graphics g, int TabPageIndex)
        {
            Rectangle TabRect = this.GetTabRect(TabPageIndex);
            // The tab is moved one pixel left. The selected case also widens it by two, so its
            // fill reaches one pixel past the tab's original right edge.
            TabRect.X -= 1;
            Rectangle TabButtonRect;

            // The selected tab is filled with the same TabBackColor brush as the page area. Other
            // tabs get a vertical WhiteSmoke to Gainsboro gradient.
            if (this.SelectedIndex == TabPageIndex)
            {
                /* fill button background */
                TabRect.Width += 2;
                g.FillRectangle(this.BackBrush, TabRect);

                if (_RenderStyle == RenderStyles.Plastic)
                {
                    // The gradient rectangle reaches one pixel above and below the tab, so the
                    // clip keeps it inside TabRect. ResetClip then frees the border lines drawn
                    // next.
                    g.SetClip(TabRect);
                    TabButtonRect = new Rectangle(TabRect.X, TabRect.Y - 1, TabRect.Width, TabRect.Height + 2);
                    PlasticGradientRenderer.DrawGradientRectangle(g, TabButtonRect, PlasticGradientRenderer.ColorsSelected, ButtonBorders.Start);
                    g.ResetClip();

                }

                // Only the first tab gets a top line, and no tab gets a right-hand line.
                if (TabPageIndex == 0)//draw top 
                    g.DrawLine(this.HeaderPen, TabRect.Left, TabRect.Top, TabRect.Right, TabRect.Top);

                g.DrawLine(this.HeaderPen, TabRect.Left, TabRect.Top, TabRect.Left, TabRect.Bottom - 1); /* Draw Left */
                // The selected tab's bottom line stops at Right − 1, whereas the unselected branch
                // runs it to Right.
                g.DrawLine(this.HeaderPen, TabRect.Left, TabRect.Bottom - 1, TabRect.Right - 1, TabRect.Bottom - 1); /* Bottom */

            }
            else
            {
                using (Brush tabBrush = new System.Drawing.Drawing2D.LinearGradientBrush(TabRect, Color.WhiteSmoke, Color.Gainsboro, System.Drawing.Drawing2D.LinearGradientMode.Vertical))
                {
                    g.FillRectangle(tabBrush, TabRect);

                    if (TabPageIndex == 0)//draw top 
                        g.DrawLine(this.HeaderPen, TabRect.Left, TabRect.Top, TabRect.Right, TabRect.Top);

                    g.DrawLine(this.HeaderPen, TabRect.Left, TabRect.Top, TabRect.Left, TabRect.Bottom - 1); /* Draw Left */
                    g.DrawLine(this.HeaderPen, TabRect.Left, TabRect.Bottom - 1, TabRect.Right, TabRect.Bottom - 1); /* Bottom */
                }
            }
        }

        private void DrawTabText(Graphics g, int TabPageIndex)
        {
            TabPage TabPg = this.TabPages[TabPageIndex];
            Image TabImage = this.GetPageImage(TabPageIndex);

            Rectangle TabRect = this.GetTabRect(TabPageIndex);

            TabRect.X += 2;
            TabRect.Width -= 2;

            if (!object.ReferenceEquals(TabImage, null))
            {
                // The image sits at a fixed X of 6 and is centred vertically. For example, a tab
                // at Top 22 that is 22 tall, with a 16 px image, draws the image at Y 25.
                g.DrawImage(TabImage, 6, TabRect.Top + TabRect.Height / 2 - TabImage.Height / 2);
                // The text rectangle then starts the image width plus 3 further right and loses
                // the image width plus 10 from its width.
                TabRect.X += TabImage.Width + 3;
                TabRect.Width -= TabImage.Width + 10;
            }

            using (StringFormat stringFormat = new StringFormat())
            {
                stringFormat.LineAlignment = StringAlignment.Center;

                if (this.SelectedIndex == TabPageIndex)
                {
                    // The selected tab's text is bold; the derived font is created for this one
                    // draw and disposed straight after.
                    using (Font Font_Bold = new Font(this.Font, FontStyle.Bold))
                    {
                        g.DrawString(TabPg.Text, Font_Bold, Brushes.Black, TabRect, stringFormat);
                    }
                }
                else
                {
                    g.DrawString(TabPg.Text, this.Font, Brushes.Black, TabRect, stringFormat);
                }
            }
        }

        private Image GetPageImage(int TabPageIndex)
        {
            TabPage TabPg = this.TabPages[TabPageIndex];

            if (!object.ReferenceEquals(this.ImageList, null))
            {
                // An ImageKey takes precedence over ImageIndex. Null is returned when no ImageList
                // is assigned or when the page sets neither.
                if (!string.IsNullOrEmpty(TabPg.ImageKey))
                {
                    return ImageList.Images[TabPg.ImageKey];

                }
                else if (TabPg.ImageIndex > -1)
                {
                    return ImageList.Images[TabPg.ImageIndex];
                }
            }

            return null;
        }
        #endregion
    }
}
