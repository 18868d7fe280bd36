/*
 * Paints a toolbar-style button from a background strip, with an optional centered picture and a
 * caption. The mouse enter, leave, down and up handlers set two flags and invalidate. OnPaint
 * reads those flags and Enabled to pick a state, draws a nine-slice frame only for hover and
 * pressed, then draws the glyph and the text. Setting Picture, Caption or Enabled through this
 * class repaints, and Caption can raise MinimumSize when AutoSize is on.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Text;
using System.Security.Permissions;
using System.Windows.Forms;
using System.Windows.Forms.Design;

using SYTAREX.UI.Properties;

namespace SYTAREX.UI.Plastic
{
	[ToolboxBitmap("P:\\SYTAREX\\Library\\UI\\Plastic\\PictureButton\\PictureButton.toolbox.png"), DefaultEvent("Click")]
	[Designer(typeof(SYTAREX.UI.Misc.SquaredControlDesigner))]
	
	public class PictureButton : Control
	{
		/// <summary>
		/// Multiplied by 66 to find the state's tile row in the strip: Hilight at y 0 and Pressed
		/// at y 66. The negative values mark states that draw no frame.
		/// </summary>
		private enum ImageStateEnum
		{
			Disabled = -2,
			Normal = -1,
			Hilight = 0,
			Pressed = 1
		}

		/// <summary>
		/// Constant pad between left edge of glyph and left edge of caption
		/// </summary>
		private const int PAD_GLYPH_CAPTION = 3;

		/// <summary>
		/// The image that goes in the main face of the button.
		/// </summary>
		private Bitmap mButtonGlyph = null;

		private bool mblnMouseOver = false;
		private bool mblnMouseDown = false;

		private string mstrCaption = "";

		/// <summary>
		/// Basic construction and setup.
		/// </summary>
		public PictureButton()
		{
			// SupportsTransparentBackColor must be set before InitializeComponent assigns
			// Color.Transparent to BackColor, which the control otherwise refuses.
			SetStyle(ControlStyles.ResizeRedraw |
			         ControlStyles.Selectable |
			         ControlStyles.SupportsTransparentBackColor |
			         ControlStyles.AllPaintingInWmPaint |
			         ControlStyles.OptimizedDoubleBuffer, true);
			InitializeComponent();
		}

		private void InitializeComponent()
		{
			this.SuspendLayout();
			
			this.BackColor = Color.Transparent;
			this.DoubleBuffered = true;
			this.MinimumSize = new Size(24, 22);
			this.Name = "sytarexPlasticPictureButton";
			this.Size = new Size(24, 22);
			
			this.ResumeLayout(false);
		}

		[Description("The image that will appear on the tool button."), Category("Appearance")]
		public Bitmap Picture {
			get {
				return mButtonGlyph;
			}
			set {
				mButtonGlyph = value;
				Invalidate();
			}
		}

		[Description("The caption that will appear on the tool button."), Category("Appearance")]
		public string Caption {
			get { return mstrCaption; }
			set {
				mstrCaption = value;
				// Only caption changes resize the control, so a later Picture change leaves the
				// minimum width as it was.
				if (this.AutoSize)
					AutoSizeToolbutton();
				Invalidate();
			}
		}

		public new bool Enabled {
			get { return base.Enabled; }
			set {
				base.Enabled = value;
				Invalidate();
			}
		}

		/// <summary>
		/// OWP.  Draw the control.
		/// </summary>
		protected override void OnPaint(PaintEventArgs e)
		{
			Graphics g = e.Graphics;
			Bitmap bg = Resources.PlasticPictureButtonBG;
			int x = 4;
			ImageStateEnum imageState = ImageStateEnum.Normal;

			if (!this.Enabled)
				imageState = ImageStateEnum.Disabled;
			else if (mblnMouseOver) {
				// Pressed also needs the pointer over the button, so dragging off while the button
				// is held shows the normal face.
				if (mblnMouseDown)
					imageState = ImageStateEnum.Pressed;
				else
					imageState = ImageStateEnum.Hilight;
			}

			if (imageState >= ImageStateEnum.Hilight) {
				// Draw the frame, center fill
				g.DrawImage(bg, new Rectangle(3, 0, Width - 6, Height),
				            new Rectangle(3, 66 * (int)imageState, 1, 66),
				            GraphicsUnit.Pixel);

				// Draw the sides
				g.DrawImage(bg, new Rectangle(0, 3, 3, Height - 6),
				            new Rectangle(0, 66 * (int)imageState + 3, 3, 60), GraphicsUnit.Pixel);
				// Source columns 0 to 2 hold the left edge, column 3 the stretched center and
				// columns 4 to 6 the right edge. Each edge is 60 rows between 3-pixel corners.
				g.DrawImage(bg, new Rectangle(Width - 3, 3, 3, Height - 6),
				            new Rectangle(4, 66 * (int)imageState + 3, 3, 60), GraphicsUnit.Pixel);

				// Draw the corners
				g.DrawImage(bg, new Rectangle(0, 0, 3, 3),
				            new Rectangle(0, 66 * (int)imageState, 3, 3), GraphicsUnit.Pixel);
				g.DrawImage(bg, new Rectangle(Width - 3, 0, 3, 3),
				            new Rectangle(4, 66 * (int)imageState, 3, 3), GraphicsUnit.Pixel);
				// Bottom corners come from the tile's last three rows; for example, Pressed reads
				// from y 129.
				g.DrawImage(bg, new Rectangle(0, Height - 3, 3, 3),
				            new Rectangle(0, 66 * (int)imageState + 66 - 3, 3, 3), GraphicsUnit.Pixel);
				g.DrawImage(bg, new Rectangle(Width - 3, Height - 3, 3, 3),
				            new Rectangle(4, 66 * (int)imageState + 66 - 3, 3, 3), GraphicsUnit.Pixel);
			}
			bg.Dispose();

			// Draw the icon, if one is available
			if (mButtonGlyph != null) {
				// The glyph is centered by integer halves, so a 16-pixel glyph in a 24-wide button
				// lands at x 4.
				int imgX = Width / 2 - mButtonGlyph.Width / 2, imgY = Height / 2 - mButtonGlyph.Height / 2;
				if (Enabled)
					g.DrawImage(mButtonGlyph, imgX, imgY);
				else
					ControlPaint.DrawImageDisabled(g, mButtonGlyph, imgX, imgY, Color.Gray);
				// The caption starts 4 pixels in, or after the glyph width plus the pad, so a
				// 16-pixel glyph puts it at x 23.
				x += mButtonGlyph.Width + PAD_GLYPH_CAPTION;
			}

			// Draw the caption
			if (imageState == ImageStateEnum.Disabled)
				g.DrawString(mstrCaption, Font, Brushes.Gray, x, 4, StringFormat.GenericTypographic);
			else
				g.DrawString(mstrCaption, Font, Brushes.Black, x, 4, StringFormat.GenericTypographic);
		}


		protected override void OnMouseEnter(EventArgs e)
		{
			base.OnMouseEnter(e);
			mblnMouseOver = true;
			Invalidate();
		}

		protected override void OnMouseLeave(EventArgs e)
		{
			base.OnMouseLeave(e);
			mblnMouseOver = false;
			Invalidate();
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);
			mblnMouseDown = true;
			Invalidate();
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp(e);
			mblnMouseDown = false;
			Invalidate();
		}

		private void AutoSizeToolbutton()
		{
			// Six covers both 3-pixel borders, so a 16-pixel glyph and a 40-pixel caption give a
			// minimum width of 65, with the height fixed at 23.
			int nWidth = 6;
			if (mButtonGlyph != null)
				nWidth += mButtonGlyph.Width + PAD_GLYPH_CAPTION;
			if (mstrCaption.Length > 0) {
				Graphics g = CreateGraphics();
				nWidth += (int)g.MeasureString(mstrCaption, Font).Width;
				g.Dispose();
			}
			MinimumSize = new Size(nWidth, 23);
		}
	}
}
