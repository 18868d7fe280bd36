/*
 * Event argument types for a tree grid's node expand and collapse notifications. Collapsing and
 * Expanding derive from CancelEventArgs, so a handler can set Cancel before the change happens.
 * Collapsed and Expanded only carry the affected node.
 */
using System.ComponentModel;

namespace AdvancedDataGridView
{
    public class TreeGridNodeEventBase
    {
        private TreeGridNode _node;

        public TreeGridNodeEventBase(TreeGridNode node)
        {
            _node = node;
        }

        public TreeGridNode Node
        {
            get { return _node; }
        }
    }

    public class CollapsingEventArgs : CancelEventArgs
    {
        private TreeGridNode _node;

        /// <summary>
        /// Private so that cancelable collapse arguments can only be built with a node.
        /// </summary>
        private CollapsingEventArgs()
        {
        }

        public CollapsingEventArgs(TreeGridNode node)
        {
            _node = node;
        }

        public TreeGridNode Node
        {
            get { return _node; }
        }
    }

    public class CollapsedEventArgs : TreeGridNodeEventBase
    {
        public CollapsedEventArgs(TreeGridNode node)
            : base(node)
        {
        }
    }

    public class ExpandingEventArgs : CancelEventArgs
    {
        private TreeGridNode _node;

        /// <summary>
        /// Private for the same reason as the collapsing arguments: a node must be supplied.
        /// </summary>
        private ExpandingEventArgs()
        {
        }

        public ExpandingEventArgs(TreeGridNode node)
        {
            _node = node;
        }

        public TreeGridNode Node
        {
            get { return _node; }
        }
    }

    public class ExpandedEventArgs : TreeGridNodeEventBase
    {
        public ExpandedEventArgs(TreeGridNode node)
            : base(node)
        {
        }
    }
}
