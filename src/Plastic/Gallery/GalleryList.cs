using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace SYTAREX.UI.Plastic.Gallery
{
    /// <summary>
    /// The owner of GalleryItems: stacks them top to bottom, each as wide as the list and at its
    /// own height, and paints each into its Client. A left click selects the item under the pointer
    /// and raises ItemSelected.
    /// </summary>
    [System.ComponentModel.DefaultEvent("ItemSelected")]
    public class GalleryList : Control
    {
        private readonly List<GalleryItem> _items = new List<GalleryItem>();
        private readonly VScrollBar _scroll = new VScrollBar();
        private GalleryItem _selected;
        private GalleryItem _hover;
        private bool _mouseDown;
        private Color _seperatorColor = Color.Empty;
        private bool _showSelectionHilight = true;

        public event EventHandler ItemSelected;

        public GalleryList()
        {
            SetStyle(ControlStyles.ResizeRedraw | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.UserPaint, true);
            BackColor = Color.White;
            _scroll.Dock = DockStyle.Right;
            _scroll.Visible = false;
            _scroll.ValueChanged += (s, e) => Invalidate();
            Controls.Add(_scroll);
        }

        public List<GalleryItem> Items
        {
            get { return _items; }
        }

        public GalleryItem SelectedItem
        {
            get { return _selected; }
        }

        /// <summary>
        /// The line drawn along the bottom of each item; Color.Empty draws none.
        /// </summary>
        public Color SeperatorColor
        {
            get { return _seperatorColor; }
            set { _seperatorColor = value; Invalidate(); }
        }

        /// <summary>
        /// Highlights the item under the pointer.
        /// </summary>
        public bool ShowSelectionHilight
        {
            get { return _showSelectionHilight; }
            set { _showSelectionHilight = value; Invalidate(); }
        }

        /// <summary>
        /// Gives each item the list's width, which re-measures its height, and places its Client
        /// below the one before, less the scroll offset. The scroll bar shows when the items are
        /// taller than the list.
        /// </summary>
        private void LayoutItems()
        {
            int total = 0;
            foreach (GalleryItem item in _items)
                total += item.Client.Height;
            bool scroll = total > ClientSize.Height;
            if (_scroll.Visible != scroll)
                _scroll.Visible = scroll;
            int width = ClientSize.Width - (scroll ? _scroll.Width : 0);
            int offset = scroll ? _scroll.Value : 0;
            int y = -offset;
            foreach (GalleryItem item in _items)
            {
                if (item.Width != width)
                    item.Width = width;
                item.Client = new Rectangle(0, y, width, item.Client.Height);
                y += item.Client.Height;
            }
            if (scroll)
            {
                total = y + offset;
                _scroll.Maximum = total;
                _scroll.LargeChange = Math.Max(1, ClientSize.Height);
                _scroll.SmallChange = 16;
                if (_scroll.Value > total - _scroll.LargeChange)
                    _scroll.Value = Math.Max(0, total - _scroll.LargeChange);
            }
        }

        private GalleryItem ItemAt(Point p)
        {
            LayoutItems();
            return _items.Find(item => item.Client.Contains(p));
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            LayoutItems();
            foreach (GalleryItem item in _items)
                item.Paint(e, item == _hover, item == _hover && _mouseDown, BackColor, _seperatorColor, item == _selected, _showSelectionHilight);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            GalleryItem hover = ItemAt(e.Location);
            if (hover == _hover)
                return;
            _hover = hover;
            Invalidate();
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            _hover = null;
            _mouseDown = false;
            Invalidate();
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            if (e.Button != MouseButtons.Left)
                return;
            _mouseDown = true;
            _hover = ItemAt(e.Location);
            Invalidate();
            if (_hover == null)
                return;
            _selected = _hover;
            if (ItemSelected != null)
                ItemSelected(this, EventArgs.Empty);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            _mouseDown = false;
            Invalidate();
        }
    }
}
