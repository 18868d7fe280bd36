using System;
using System.Windows.Forms;
using System.Drawing;
using SYTAREX.UI.Dialogs;

namespace SYTAREX.UI.Plastic
{
	[ToolboxBitmap(@"P:\SYTAREX\Library\UI\Plastic\Renderer\Resources\ToolboxPlasticMenuStrip.png")]
	public class PlasticMenuStrip : MenuStrip
	{
		private const int WM_MOUSEMOVE = 0x0200;
		private const int WM_MOUSEACTIVATE = 0x0021;
		private const int MA_ACTIVATE = 1;
		private const int MA_ACTIVATEANDEAT = 2;

		private bool suppressHighlighting;
		private bool clickThrough = true;

		public PlasticMenuStrip()
		{
			this.Renderer = new PlasticToolStripRenderer();
			this.Font = BestMenuUnicodeFont();
		}

		public void SetBestUnicodeFont()
		{
			this.Font = BestMenuUnicodeFont();
		}

		/// <summary>
		/// The Font constructor substitutes another family when the requested one is not installed.
		/// Comparing Name shows whether the requested family really loaded. If none match, the font
		/// from the last attempt is returned.
		/// </summary>
		public static Font BestMenuUnicodeFont()
		{
			// set up fall back list of menu fonts
			string[] fonts;
			fonts = new string[] { "Calibri", "Segoe UI", "Arial Unicode MS", "Tahoma" };


			// we want the first available font in the list and not the generic sans serif font
			Font bestFont = null;
			for (int i = 0; i < fonts.Length; i++)
			{
				bestFont = new Font(fonts[i], 10, FontStyle.Bold);
				if (bestFont.Name == fonts[i])
					break;
				// A substitute is let go, but the last attempt is kept to be returned.
				if (i < fonts.Length - 1)
					bestFont.Dispose();
			}
			return bestFont;
		}

		public bool ClickThrough
		{
			set { this.clickThrough = value; }
			get { return this.clickThrough; }
		}

		public bool SuppressHighlighting
		{
			set { this.suppressHighlighting = value; }
			get { return this.suppressHighlighting; }
		}

		public bool ShowButtonAlways
		{
			get { return ((this.Renderer as PlasticToolStripRenderer) != null && (this.Renderer as PlasticToolStripRenderer).ShowButtonAlways); }
			set
			{
				if ((this.Renderer as PlasticToolStripRenderer) != null)
				{
					(this.Renderer as PlasticToolStripRenderer).ShowButtonAlways = value;
					this.Invalidate();
				}
			}
		}

		protected override void WndProc(ref Message m)
		{
			try
			{
				// If we are suppressing highlighting as a result of a deactivate window event 
				// do not enable highlighting again because a mouse move has been detected.
				// The user can only reactivate the highlighting by moving off the toolstrip 
				// control and then back on again.
				if ((m.Msg == WM_MOUSEMOVE) && this.suppressHighlighting && !this.TopLevelControl.ContainsFocus)
					return;

				// Let real window procedure process message first
				base.WndProc(ref m);

				// The base procedure answers first. Its MA_ACTIVATEANDEAT is then turned into
				// MA_ACTIVATE, so the click that activates the window also reaches the menu item.
				if ((m.Msg == WM_MOUSEACTIVATE) && this.ClickThrough)
				{
					if (m.Result == (IntPtr)MA_ACTIVATEANDEAT)
						m.Result = (IntPtr)MA_ACTIVATE;
				}
			}
			catch (Exception ex)
			{
				// Exceptions are shown to the user instead of escaping the window procedure.
				ErrorMessage.ShowException(ex, "", "support@vendor.example");
			}

		}
	}
}
