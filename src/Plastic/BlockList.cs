using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace SYTAREX.UI.Plastic
{
    /// <summary>
    /// A scrolling list of BlockListItem blocks, each as wide as the list, stacked top to bottom.
    /// A click selects the block under the pointer and raises ItemSelected.
    /// </summary>
    [System.ComponentModel.DefaultEvent("ItemSelected")]
    public class BlockList : Control
    {
        private const int GAP = 2;

        internal Color _colorBlockTop = Color.FromArgb(250, 250, 250);
        internal Color _colorBlockBottom = Color.FromArgb(222, 222, 222);
        internal Color _colorBlockBorder = Color.FromArgb(160, 160, 160);

        private readonly List<BlockListItem> _items = new List<BlockListItem>();
        private readonly VScrollBar _scroll = new VScrollBar();
        private BlockListItem _selected;

        public event EventHandler ItemSelected;

        public BlockList()
        {
            SetStyle(ControlStyles.ResizeRedraw | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.UserPaint, true);
            BackColor = Color.White;
            _scroll.Dock = DockStyle.Right;
            _scroll.Visible = false;
            _scroll.ValueChanged += (s, e) => Invalidate();
            Controls.Add(_scroll);
        }

        public List<BlockListItem> Items
        {
            get { return _items; }
        }

        public BlockListItem SelectedItem
        {
            get { return _selected; }
        }

        /// <summary>
        /// The scroll offset in pixels: the layout Y that shows at the top of the list.
        /// </summary>
        public int OffsetY
        {
            get { return _scroll.Visible ? _scroll.Value : 0; }
        }

        /// <summary>
        /// Stacks the blocks under each other, each keeping its height, and shows the scroll bar
        /// when they are taller than the list.
        /// </summary>
        private void LayoutBlocks()
        {
            int total = GAP;
            foreach (BlockListItem item in _items)
                total += item._rectBlock.Height + GAP;
            bool scroll = total > ClientSize.Height;
            if (_scroll.Visible != scroll)
                _scroll.Visible = scroll;
            int width = ClientSize.Width - (scroll ? _scroll.Width : 0) - 1;
            int y = GAP;
            foreach (BlockListItem item in _items)
            {
                item._rectBlock = new Rectangle(0, y, width, item._rectBlock.Height);
                y += item._rectBlock.Height + GAP;
            }
            if (scroll)
            {
                _scroll.Maximum = total;
                _scroll.LargeChange = Math.Max(1, ClientSize.Height);
                _scroll.SmallChange = 16;
                if (_scroll.Value > total - _scroll.LargeChange)
                    _scroll.Value = Math.Max(0, total - _scroll.LargeChange);
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            LayoutBlocks();
            foreach (BlockListItem item in _items)
                item.Paint(this, e.Graphics, OffsetY);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            LayoutBlocks();
            BlockListItem hit = _items.Find(item => item.BlockOnScreen(OffsetY).Contains(e.Location));
            if (hit == null)
                return;
            foreach (BlockListItem item in _items)
                item._IsSelected = item == hit;
            _selected = hit;
            Invalidate();
            if (ItemSelected != null)
                ItemSelected(this, EventArgs.Empty);
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            base.OnMouseWheel(e);
            if (!_scroll.Visible)
                return;
            int max = _scroll.Maximum - _scroll.LargeChange;
            _scroll.Value = Math.Max(0, Math.Min(max, _scroll.Value - e.Delta / 120 * _scroll.SmallChange * 3));
        }
    }
}
