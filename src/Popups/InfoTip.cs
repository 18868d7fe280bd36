/*
 * A 16×16 bulb icon that shows HTML content in a popup below itself. Hovering lights the bulb and
 * starts a one-second timer; a tick or a click calls ActivateBulb, which raises PopupOpening and
 * then ShowTooltip. ShowTooltip copies InfoSize and InfoHTML into the shared InfoTipContent before
 * showing the popup, so PopupOpening handlers can still change them. The popup's Closed event only
 * repaints the bulb.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using SYTAREX.UI.Properties;
namespace SYTAREX.UI.Popups
{
	//
	// Info Tip with Popup
	//

	[System.ComponentModel.DefaultEvent("PopupOpening")]
	[System.Drawing.ToolboxBitmap("P:\\SYTAREX\\Library\\UI\\Popups\\InfoTip\\Toolbox.png")]
	public class InfoTip : System.Windows.Forms.UserControl
	{
		// Designer variable
		private System.ComponentModel.IContainer components;
		/// <summary>
		/// Hover delay before the tip opens on its own.
		/// </summary>
		private System.Windows.Forms.Timer timer;

		private bool _blnBulbLit;
		/// <summary>
		/// One popup and one content object are created in the constructor and reused for every
		/// showing.
		/// </summary>
		private Popup _tipPopup;
		private InfoTipContent _tipContent;

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			// The popup's host disposes the content, and its web browser, with it.
			if (disposing && _tipPopup != null)
			{
				_tipPopup.Dispose();
			}
			
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
			timer = new System.Windows.Forms.Timer(components);
			this.SuspendLayout();
			// 
			// timer
			// 
			timer.Interval = 1000;
			timer.Tick += new System.EventHandler(this.timer_Tick);
			// 
			// InfoTip
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.MaximumSize = new System.Drawing.Size(16, 16);
			this.MinimumSize = new System.Drawing.Size(16, 16);
			this.Name = "InfoTip";
			this.Size = new System.Drawing.Size(16, 16);
			this.MouseLeave += new System.EventHandler(this.InfoTip_MouseLeave);
			this.Paint += new System.Windows.Forms.PaintEventHandler(this.InfoTip_Paint);
			this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.InfoTip_MouseDown);
			this.MouseEnter += new System.EventHandler(this.InfoTip_MouseEnter);
			this.ResumeLayout(false);
		}

		// Global defines
		private System.Drawing.Size _sizeInfo = new System.Drawing.Size(150, 150);
		private string _strInfoHTML = "<h2>Info Tip</h2>";

		public event System.EventHandler PopupOpening = null;

		public InfoTip()
		{
			InitializeComponent();
			this.SetStyle(ControlStyles.DoubleBuffer, true);
			this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
			this.SetStyle(ControlStyles.UserPaint, true);
			this.SetStyle(ControlStyles.ResizeRedraw, true);
			this.SetStyle(ControlStyles.SupportsTransparentBackColor, true);
			_tipContent = new InfoTipContent();
			_tipPopup = new Popup(_tipContent);
			_tipPopup.FocusOnOpen = true;
			_tipPopup.AutoClose = true;
			_tipPopup.Closed += new ToolStripDropDownClosedEventHandler(PopupClosed);
		}

		void PopupClosed(object sender, ToolStripDropDownClosedEventArgs e)
		{
			Invalidate();
		}

		public Size InfoSize
		{
			get { return _sizeInfo; }
			set { _sizeInfo = value; }
		}

		public string InfoHTML
		{
			get { return _strInfoHTML; }
			// Only stores the text; the content is updated at the next ShowTooltip, so an open tip
			// keeps the old HTML.
			set
			{
				try
				{
					_strInfoHTML = value;
				}
				catch
				{
				}
			}
		}

		//
		// Designer functions
		//

		private void InfoTip_Paint(System.Object sender, System.Windows.Forms.PaintEventArgs e)
		{
		    Image img;
			// The bulb stays lit while the popup is open, even after the pointer leaves.
			if (_blnBulbLit || _tipPopup.Visible)
			{
				img = SYTAREX.UI.Properties.Resources.BulbOn;
			}
			else
			{
				img = SYTAREX.UI.Properties.Resources.BulbOff;
			}
			e.Graphics.DrawImage(img, 0, 0);
		}

		private void InfoTip_MouseEnter(System.Object sender, System.EventArgs e)
		{
			_blnBulbLit = true;
			timer.Enabled = true;
			this.Invalidate();
		}

		private void InfoTip_MouseLeave(System.Object sender, System.EventArgs e)
		{
			// Stops a pending timer so the tip does not open after the pointer has left; a tip
			// that is already open stays open.
			timer.Enabled = false;
			_blnBulbLit = false;
			this.Invalidate();
		}

		private void InfoTip_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			ActivateBulb();
		}

		private void timer_Tick(System.Object sender, System.EventArgs e)
		{
			ActivateBulb();
		}

		private void ActivateBulb()
		{
			_blnBulbLit = true;
			// Disabling the timer keeps it from reopening the tip every second while the pointer
			// rests on the bulb.
			timer.Enabled = false;
			this.Invalidate();
			if (PopupOpening != null)
			{
				PopupOpening(this, null);
			}
			ShowTooltip();
		}

		private void ShowTooltip()
		{
			_tipContent.ChangeSize(_sizeInfo);
			_tipContent.HTMLBody = _strInfoHTML;
			_tipPopup.ShowBelow(this);
		}

		private void HideTooltip()
		{
			if ((_tipPopup != null) && _tipPopup.Visible)
			{
				_tipPopup.Hide();
				_tipPopup.Close();
			}
		}
	}
}
