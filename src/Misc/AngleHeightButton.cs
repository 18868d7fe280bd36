/*
 * Control that lets the user pick a Roll by pointing at it. The pointer's direction from the
 * control's centre gives the roll direction, and its distance gives the amount. Clicks and drags
 * go through SetValueToPosition, which calls RaiseScroll only when the value actually changes.
 * Painting marks the current Roll with a small cross.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;

namespace SYTAREX.UI.Misc
{
	[DefaultProperty("Roll")]
	public class AngleHeightButton : AngleButtonBase
	{

		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);

			if (SetValueToPosition(new Point(e.X, e.Y)))
			{
				RaiseScroll();
			}
		}


		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);

			// Dragging with any held button updates the value; hovering with no button does not.
			if (e.Button != MouseButtons.None)
				if (SetValueToPosition(new Point(e.X, e.Y)))
				{
					RaiseScroll();
				}
		}


		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);

			Point pos = _roll.MapToCircle(Width / 2d - 2);
			pos.Offset(2, 2);

			e.Graphics.DrawLine(Pens.Black, pos.X - 3, pos.Y, pos.X - 1, pos.Y);
			e.Graphics.DrawLine(Pens.Black, pos.X + 1, pos.Y, pos.X + 3, pos.Y);
			e.Graphics.DrawLine(Pens.Black, pos.X, pos.Y - 3, pos.X, pos.Y - 1);
			e.Graphics.DrawLine(Pens.Black, pos.X, pos.Y + 1, pos.X, pos.Y + 3);
		}


		public bool SetValueToPosition(Point pos)
		{
			// The amount is pi times the distance from the centre divided by Width − 4 (at least
			// 1), capped at pi/2. With Width 104, a point 25 px out gives pi/4, and 50 px or more
			// gives pi/2.
			Roll value = new Roll((Angle)Math.Atan2(pos.Y - Height / 2, pos.X - Width / 2), (Angle)Math.Min(Math.PI / 2, Math.PI * Math.Sqrt(Roll.Square(pos.X - Width / 2) + Roll.Square(pos.Y - Height / 2)) / Math.Max(1, Width - 4)));

			if ((ModifierKeys & System.Windows.Forms.Keys.Shift) != 0)
			{
				value.RollDirection = (Angle)Angle.GetNearestEigth((double)value.RollDirection);
				value.RollAmount = (Angle)Angle.GetNearestEigth((double)value.RollAmount);
			}

			if (value != _roll)
			{
				_roll = value;
				Refresh();
				return true;
			}

			return false;
		}


		[Category("Geometry"), Description("gets or sets the three-dimensional rotation"), DefaultValue(typeof(Roll), "0°,0°")]
		public Roll Roll
		{
			get { return _roll; }
			set
			{
				if (value != _roll)
				{
					_roll = value;
					Refresh();
				}
			}
		}

		Roll _roll = Roll.Empty;
	}
}
