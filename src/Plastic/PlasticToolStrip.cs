using System;
using System.Windows.Forms;
using SYTAREX.UI.Dialogs;

namespace SYTAREX.UI.Plastic
{
	/// <summary>
	/// A tool strip drawn by PlasticToolStripRenderer, with PlasticMenuStrip's ClickThrough and
	/// SuppressHighlighting handling.
	/// </summary>
	public class PlasticToolStrip : ToolStrip
	{
		private const int WM_MOUSEMOVE = 0x0200;
		private const int WM_MOUSEACTIVATE = 0x0021;
		private const int MA_ACTIVATE = 1;
		private const int MA_ACTIVATEANDEAT = 2;

		private readonly PlasticToolStripRenderer _renderer = new PlasticToolStripRenderer();

		public PlasticToolStrip()
		{
			this.Renderer = _renderer;
			this.ClickThrough = true;
		}

		public bool ClickThrough { get; set; }

		public bool SuppressHighlighting { get; set; }

		public bool ShowButtonAlways
		{
			get { return _renderer.ShowButtonAlways; }
			set { _renderer.ShowButtonAlways = value; this.Invalidate(); }
		}

		public bool ShowDropButtonAlways
		{
			get { return _renderer.ShowDropButtonAlways; }
			set { _renderer.ShowDropButtonAlways = value; this.Invalidate(); }
		}

		public OfficeRendererStyles OfficeRendererStyle
		{
			get { return _renderer.OfficeRendererStyle; }
			set { _renderer.OfficeRendererStyle = value; this.Invalidate(); }
		}

		protected override void WndProc(ref Message m)
		{
			try
			{
				// While highlighting is suppressed, mouse moves are ignored until the window has the focus again.
				if ((m.Msg == WM_MOUSEMOVE) && this.SuppressHighlighting && !this.TopLevelControl.ContainsFocus)
					return;

				base.WndProc(ref m);

				// The click that activates the window also reaches the button.
				if ((m.Msg == WM_MOUSEACTIVATE) && this.ClickThrough && m.Result == (IntPtr)MA_ACTIVATEANDEAT)
					m.Result = (IntPtr)MA_ACTIVATE;
			}
			catch (Exception ex)
			{
				ErrorMessage.ShowException(ex, "", "support@vendor.example");
			}
		}
	}
}
