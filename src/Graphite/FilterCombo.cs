using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using SYTAREX.UI.Properties;

namespace SYTAREX.UI.Graphite
{
    /// <summary>
    /// A small drop-down: shows Text beside the FilterCombo arrow. A click lists ListItems; a pick
    /// sets Text, which raises TextChanged.
    /// </summary>
    public class FilterCombo : UserControl
    {
        List<string> _listItems = new List<string>();
        ContextMenuStrip _menu = new ContextMenuStrip();

        public FilterCombo()
        {
            SetStyle(ControlStyles.SupportsTransparentBackColor
                    | ControlStyles.OptimizedDoubleBuffer
                    | ControlStyles.ResizeRedraw, true);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                _menu.Dispose();
            base.Dispose(disposing);
        }

        public List<string> ListItems
        {
            get { return _listItems; }
        }

        /// <summary>
        /// The Click event comes first, so a handler can refill ListItems before they are listed.
        /// </summary>
        protected override void OnClick(EventArgs e)
        {
            base.OnClick(e);
            _menu.Items.Clear();
            foreach (string item in _listItems)
                _menu.Items.Add(item).Click += new EventHandler(menuItem_Click);
            _menu.Show(this, new Point(0, this.Height));
        }

        void menuItem_Click(object sender, EventArgs e)
        {
            this.Text = ((ToolStripItem)sender).Text;
        }

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Bitmap bmpArrow = Resources.FilterCombo;
            Rectangle r = new Rectangle(0, 0, this.Width - bmpArrow.Width, this.Height);

            using (StringFormat s = new StringFormat())
            using (Brush b = new SolidBrush(this.ForeColor))
            {
                s.LineAlignment = StringAlignment.Center;
                s.Trimming = StringTrimming.EllipsisCharacter;
                s.FormatFlags = StringFormatFlags.NoWrap;
                e.Graphics.DrawString(this.Text, this.Font, b, r, s);
            }
            e.Graphics.DrawImage(bmpArrow, r.Right, (this.Height - bmpArrow.Height) / 2, bmpArrow.Width, bmpArrow.Height);
        }
    }
}
