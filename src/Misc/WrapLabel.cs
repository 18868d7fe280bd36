/*
 * Draws its text in ForeColor, wrapped to the control's width, and keeps the control's height
 * fitted to that wrapped text. Both a change of text and a resize measure the text again at the
 * current width.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace SYTAREX.UI.Misc
{
    internal class WrapLabel:Control
    {
        /// <summary>
        /// This caption is shown until Text is set.
        /// </summary>
        string _Text = "Caption";

        public WrapLabel()
        {
            // ResizeRedraw repaints the whole control after a resize, because the wrapping depends
            // on the width.
            this.SetStyle(
                ControlStyles.ResizeRedraw |
                ControlStyles.SupportsTransparentBackColor |
                    ControlStyles.AllPaintingInWmPaint |
                     ControlStyles.OptimizedDoubleBuffer, true);
        }

        #region Text Property

        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.Description("The caption that will appear on the tool button.")]
        [System.ComponentModel.Category("Appearance")]
        [System.ComponentModel.DesignerSerializationVisibilityAttribute(System.ComponentModel.DesignerSerializationVisibility.Visible)]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Always)]
        public override string Text
        {
            get { return _Text; }
            // Setting the text resizes the height; the width stays as it is. The repaint covers a
            // text of the same height.
            set { _Text = value; AutoSize(); Invalidate(); }
        }

        private void AutoSize()
        {
            using (Graphics g = this.CreateGraphics())
            {
                using (StringFormat format = new StringFormat())
                {
                    format.Trimming = StringTrimming.Word;
                    // The width limit makes MeasureString wrap the text just as DrawString does in
                    // OnPaint. The height it reports is cut to a whole number, so a measured
                    // height of 29.7 sets Height to 29.
                    SizeF size = g.MeasureString(_Text, this.Font, this.ClientRectangle.Width);
                    // Changing Height raises OnResize, which calls this method again. With the
                    // width unchanged, the second measurement gives the same height.
                    this.Height = (int)size.Height;
                }

            }

        }

        #endregion

        #region Overrides

        /// <summary>
        /// Paint the control
        /// </summary>
        /// <param name="e"></param>
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            Graphics g = e.Graphics;
            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
            using (SolidBrush brush = new SolidBrush(this.ForeColor))
                g.DrawString(_Text, this.Font, brush, this.ClientRectangle);
        }



        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            // A new width can change the number of wrapped lines, so the height is fitted again.
            AutoSize();
        }

        #endregion
    }
}
