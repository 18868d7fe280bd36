/*
 * Paints and drives a vertical slider on the MiniTracker base: a thin groove runs down the
 * control's centre and the _tracker thumb moves along it. Drawing uses the Trackbar theme when
 * Win32.OpenThemeData2 returns a handle and otherwise falls back to ControlPaint. SetValue turns
 * mouse positions into values, and UpdateTrackerPosition turns values back into thumb positions.
 */
using System;
using System.Windows.Forms;

namespace SYTAREX.UI.Misc
{
	public class VMiniTracker : MiniTracker
	{
		public VMiniTracker()
		{
            // The thumb is 20 px wide and 11 px high.
            _tracker.Bounds.Size = new System.Drawing.Size(20,11);
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			
			IntPtr handle = Win32.OpenThemeData2(this.Handle, "Trackbar");
			if (handle != IntPtr.Zero)
			{
				IntPtr hdc = e.Graphics.GetHdc();

                Win32.RECT rect = new Win32.RECT(this.Width / 2 - 2, _tracker.Bounds.Height / 2, 4, this.Height - _tracker.Bounds.Height);
				Win32.DrawThemeBackground2(handle, hdc, EmbossDepth.Confirmed, 1, ref rect);

				rect = (Win32.RECT)_tracker.Bounds;
				Win32.DrawThemeBackground2(handle, hdc, EmbossDepth.Dynamic, (int)(1 + _tracker.State), ref rect);

				Win32.CloseThemeData2(handle);
				e.Graphics.ReleaseHdc(hdc);
			}
			else
			{
				// The groove is 4 px wide, centred, and inset by half the thumb height at both
				// ends; with Height 100 and an 11 px thumb it starts at y 5 and is 89 px tall.
				System.Windows.Forms.ControlPaint.DrawBorder3D(e.Graphics, this.Width / 2 - 2, _tracker.Bounds.Height / 2, 4, this.Height - _tracker.Bounds.Height, Border3DStyle.SunkenOuter, Border3DSide.All);
				ControlPaint.DrawButton(e.Graphics, _tracker.Bounds, System.Windows.Forms.ButtonState.Normal);

			}
		}

		protected override void OnSizeChanged(EventArgs e)
		{
            _tracker.Bounds.X = (this.Width - _tracker.Bounds.Width) / 2;

			base.OnSizeChanged(e);
		}

		protected override bool SetValue(int x, int y)
		{
			// The thumb travels over the height minus twice its own height, so with no travel left
			// this returns false and sets nothing.
			if (this.Height <= _tracker.Bounds.Height * 2)
				return false;

            if (SetPercentage(y - _tracker.Bounds.Height / 2 + 1,
                this.Height - _tracker.Bounds.Height * 2))
            {
                RaiseValueChanged();
            }
			return true;
		}

        /// <summary>
        /// Puts the thumb at half its height plus one, plus the stored value scaled to the same
        /// travel that SetValue uses.
        /// </summary>
        protected override void UpdateTrackerPosition()
		{
            _tracker.Bounds.Y = _tracker.Bounds.Height / 2 + 1 +
                GetPercentage(Height - _tracker.Bounds.Height * 2);
		}
	}
}
