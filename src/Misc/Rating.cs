/*
 * Five-cell rating control drawn with characters from its font. Cells up to Value show the Star
 * string and the rest show the Dot string. Every cell is as wide as the larger of the two measured
 * strings. A left click or drag turns the pointer's X position back into a Value.
 */
using System;
using System.ComponentModel;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Drawing;

namespace SYTAREX.UI.Misc
{
	[System.Drawing.ToolboxBitmap(@"P:\SYTAREX\Library\UI\Misc\Rating\Rating.toolbox.png")]
	public class Rating : UserControl
	{
		private int _intValue;
		private SizeF _sizeMax;
		private System.ComponentModel.IContainer components = null;
		private string _chrDot = "\u0096";
		private string _chrStar = "ê";

		public Rating()
		{
			SetStyle(ControlStyles.ResizeRedraw | ControlStyles.OptimizedDoubleBuffer | ControlStyles.SupportsTransparentBackColor, true);

			InitializeComponent();
			UpdateMaxCharSize();
		}

		public string Dot
		{
			get { return _chrDot; }
			set
			{
				_chrDot = value;
				UpdateMaxCharSize();
			}
		}

		public string Star
		{
			get { return _chrStar; }
			set
			{
				_chrStar = value;
				UpdateMaxCharSize();
			}
		}

		public int Value
		{
			get
			{
				return _intValue;
			}
			set
			{
				_intValue = value;
				UpdateMaxCharSize();
			}
		}


		/// <summary>
		/// Called whenever Dot, Star or Value changes, so the cell width follows the current
		/// strings; it also triggers a repaint.
		/// </summary>
		private void UpdateMaxCharSize()
		{
			using (Graphics g = CreateGraphics())
			{
				// get the size of the star and hold that value as the tallest
				SizeF tempStar = g.MeasureString(_chrStar, Font);

				// get the size of the block, it will eventully be the _sizeMax        
				SizeF tempDot = g.MeasureString(_chrDot, Font);

				//asssume that the star is the tallest 
				_sizeMax = tempStar;

				// get the width of the block 
				if (tempDot.Width > _sizeMax.Width) _sizeMax.Width = tempDot.Width;
				// get the height of the block 
				if (tempDot.Height > _sizeMax.Height) _sizeMax.Height = tempDot.Height;
			}

			Invalidate();
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			Graphics g = e.Graphics;

			string chrPrint;
			StringFormat sFormat = new StringFormat();
			SolidBrush brush = new SolidBrush(ForeColor);

			try
			{
				sFormat.Alignment = StringAlignment.Center;
				// Values above 5 paint as five stars, and values below 1 paint as five dots.
				for (int i = 1; i < 6; i++)
				{
					if (_intValue >= i)
						chrPrint = _chrStar;
					else
						chrPrint = _chrDot;

					g.DrawString(chrPrint, Font, brush, ((i - 1) * _sizeMax.Width) + (_sizeMax.Width / 2), 0, sFormat);
				}
			}
			finally
			{
				if (sFormat != null) sFormat.Dispose();
				brush.Dispose();
			}
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);

			if (e.Button == MouseButtons.Left)
			{
				// The boundary between values sits a quarter of the way into each cell. With a
				// cell width of 20, X from 5 up to 24 gives 1, and X 25 gives 2. Writing the field
				// directly skips UpdateMaxCharSize.
				_intValue = (int)((e.X + (_sizeMax.Width * .75f)) / _sizeMax.Width);
				Invalidate();
			}
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			// A press sets the value at once, using the same left-button check as a drag.
			OnMouseMove(e);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.SuspendLayout();
			//
			// Rating
			//
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.DoubleBuffered = true;
			this.Font = new System.Drawing.Font("Wingdings 2", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(2)));
			this.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
			this.Name = "Rating";
			this.Size = new System.Drawing.Size(288, 42);
			this.ResumeLayout(false);
		}
	}
}
