using System;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.ComponentModel.Design;
using System.ComponentModel;
using System.Security.Permissions;
using System.Drawing.Design;
using System.Drawing;

namespace SYTAREX.UI.Popups
{
	/// <summary>
	/// ParentControlDesigner lets child controls be dropped onto the Popover in the designer.
	/// </summary>
	[Designer(typeof(ParentControlDesigner), typeof(IDesigner))]
	public class Popover : UserControl
	{
		ToolStripControlHost _host;
		internal ToolStripDropDown _dropDown;
		PopoverContent _content;
		
		/// <summary>
		/// Default constructor
		/// </summary>
		public Popover()
		{
			SetStyle(ControlStyles.ContainerControl | 
			         ControlStyles.SupportsTransparentBackColor | 
			         ControlStyles.OptimizedDoubleBuffer, true);
			
			InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if( disposing && (components != null) )
			{
				components.Dispose();
			}
			if (disposing)
			{
				if (_dropDown != null)
					_dropDown.Dispose();
				if (_host != null)
					_host.Dispose();
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// The PopoverContent object containing the controls that should be displayed
		/// in the popup.
		/// </summary>
		public PopoverContent Content {
			get {
				return _content;
			}
			set {
				// Setting null keeps the previous host. Each non-null value replaces the host,
				// disposing the old one first.
				_content = value;
				if (_content != null) {
					if (_host != null)
						_host.Dispose();
					_host = new ToolStripControlHost(_content);
					
					// Zero padding and margin make the hosted content fill the drop-down exactly,
					// with no border gap.
					_host.Padding = _host.Margin = Padding.Empty;
				}
			}
		}

		/// <summary>
		/// The method is called when the mouse cursor enters the control's boundaries
		/// <param name="e">Empty event</param>
		/// </summary>
		protected override void OnMouseEnter(System.EventArgs e)
		{
			base.OnMouseEnter(e);
			
			if (_content == null)
				return;
			
			// A new drop-down is built on every enter. PopoverOnLeave needs this field to be
			// non-null.
			_dropDown = new ToolStripDropDown();
			
			// With AutoClose off, the popup does not close on outside clicks or focus loss. It
			// closes only through PopoverOnLeave.
			_dropDown.AutoClose = false;
			
			// Must be set before Show, because the content's OnMouseLeave reads _Parent._dropDown.
			_content._Parent = this;
			
			// Raised before sizing, so handlers can change the state that GetPopupSize reads.
			OnBeforePopoverOpen();
			
			// Setting the size, minimum and maximum to the same value pins the popup to that size.
			_content.Size = _content.MinimumSize = _content.MaximumSize = _content.GetPopupSize(this);
			
			_dropDown.Items.Add(_host);
			_dropDown.Padding = _dropDown.Margin = Padding.Empty;
			// Location is in parent coordinates, so this shows the popup over the Popover's own
			// top-left corner. Parent must be non-null.
			_dropDown.Show(Parent.PointToScreen(this.Location));
			
			OnAfterPopoverOpen();
		}

		// Fires when the mouse cursor leaves the Popover (either the content or the popup itself)
		internal void PopoverOnLeave(EventArgs e)
		{
			// Valid only while a popup is open, since _dropDown is dereferenced.
			OnBeforePopoverClose();
			_dropDown.Close();
			// The host is taken out first, so that disposing the drop-down leaves it for the next one.
			_dropDown.Items.Remove(_host);
			_dropDown.Dispose();
			_dropDown = null;
			OnAfterPopoverClose();
		}

		/// <summary>
		/// Explicit backing delegates. The dispatchers below skip invocation when no handler is
		/// attached.
		/// </summary>
		SimpleEventHandler _BeforePopoverOpen;

		/// <summary>
		/// BeforePopoverOpen event.  Fires before the popup is opened.
		/// </summary>
		public event SimpleEventHandler BeforePopoverOpen {
			add { _BeforePopoverOpen += value; }
			remove { _BeforePopoverOpen -= value; }
		}

		SimpleEventHandler _AfterPopoverOpen;

		/// <summary>
		/// AfterPopoverOpen event.  Fires after the popup is opened.
		/// </summary>
		public event SimpleEventHandler AfterPopoverOpen {
			add { _AfterPopoverOpen += value; }
			remove { _AfterPopoverOpen -= value; }
		}

		SimpleEventHandler _BeforePopoverClose;

		/// <summary>
		/// BeforePopoverClose event.  Fires before the popup is closed.
		/// </summary>
		public event SimpleEventHandler BeforePopoverClose {
			add { _BeforePopoverClose += value; }
			remove { _BeforePopoverClose -= value; }
		}

		SimpleEventHandler _AfterPopoverClose;

		/// <summary>
		/// AfterPopoverClose event.  Fires after the popup is closed.
		/// </summary>
		public event SimpleEventHandler AfterPopoverClose {
			add { _AfterPopoverClose += value; }
			remove { _AfterPopoverClose -= value; }
		}

		// Dispatchers
		private void OnBeforePopoverOpen()
		{
			if (_BeforePopoverOpen != null)
				_BeforePopoverOpen(this);
		}

		private void OnAfterPopoverOpen()
		{
			if (_AfterPopoverOpen != null)
				_AfterPopoverOpen(this);
		}

		private void OnBeforePopoverClose()
		{
			if (_BeforePopoverClose != null)
				_BeforePopoverClose(this);
		}

		private void OnAfterPopoverClose()
		{
			if (_AfterPopoverClose != null)
				_AfterPopoverClose(this);
		}
		
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.SuspendLayout();
			// 
			// Popover
			// 
			this.Name = "Popover";
			this.Size = new System.Drawing.Size(331, 82);
			this.ResumeLayout(false);
		}
	}
}
