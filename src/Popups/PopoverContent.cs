using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace SYTAREX.UI.Popups
{
	public class PopoverContent : UserControl
	{
		/// <summary>
		/// GetPopupSize() is overridden to return a value that determines the size of the popup
		/// </summary>
		/// <param name="Parent">Reference to the Popover instance that the Content is attached to</param>
		public virtual Size GetPopupSize(Popover Parent)
		{
			return Parent.Size;
		}

		internal Popover _Parent;
		/// <summary>
		/// When the mouse leaves the Popover Content, the popup closes
		/// </summary>
		protected override void OnMouseLeave(System.EventArgs e)
		{
			base.OnMouseLeave(e);
			if (_Parent == null) return;
			// MouseLeave also fires when the cursor moves onto a child control. Closing only when
			// the cursor is outside the drop-down, inset by one pixel, keeps the popup open in
			// that case.
			if (Cursor.Position.X < _Parent._dropDown.Left + 1 || Cursor.Position.X > _Parent._dropDown.Right - 1 || Cursor.Position.Y < _Parent._dropDown.Top + 1 || Cursor.Position.Y > _Parent._dropDown.Bottom - 1)
			{
				_Parent.PopoverOnLeave(e);
				// The link is cleared here and set again by the next Popover.OnMouseEnter.
				_Parent = null;
			}
		}

		/// <summary>
		/// A child takes the pointer from the content, so leaving the popup over a child raises
		/// only the child's MouseLeave: it makes the same check while the popup is open.
		/// </summary>
		protected override void OnControlAdded(ControlEventArgs e)
		{
			base.OnControlAdded(e);
			e.Control.MouseLeave += delegate(object sender, EventArgs args) { if (_Parent != null) OnMouseLeave(args); };
		}
	}
}
