/*
 * A flat toolbar-style button that paints its own gradient background, glyph, caption and optional
 * drop arrow, and can open either a context menu or a popup-hosted control below itself. Mouse
 * handlers record the pressed button, the last pointer X and the hover and press flags. OnPaint
 * turns these flags into one visual state, and PaintBackground maps that state to a
 * PlasticGradientRenderer color set. With DropArrowBehaviour set to OnArrow, a press right of
 * ArrowX - 4 opens the drop-down and a press left of it raises Click; with Always, any press opens
 * it. Setting Image, Text or ShowArrow while AutoSize is on recomputes MinimumSize through
 * AutoSizeToolbutton.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using SYTAREX.UI.Popups;
using SYTAREX.UI.Properties;

namespace SYTAREX.UI.Plastic
{
	[DefaultEvent("Click"),
	ToolboxBitmap("P:\\_Net\\SYTAREX\\sytarexLibrary\\sytarexPlastic\\ToolButton\\Toolbox.png")]
	public class ToolButton : Control, IButtonControl
	{
		public enum TextAlignments
		{
			Left,
			Center,
			Right
		}

		private enum ImageStateEnum
		{
			Normal,
			Hilight,
			Pressed,
			Checked,
			Disabled
		}

		/// <summary>
		/// PaintBackground casts these numbers to ButtonBorders, so changing a value changes which
		/// borders are drawn.
		/// </summary>
		public enum ToolButtonStyle
		{
			RowStart = 1,
			RowMiddle = 0,
			RowEnd = 2,
			RowFull = 3
		}

		public enum ToolButtonBackground
		{
			Normal,
			Invisible
		}

		public enum ToolButtonType
		{
			Normal,
			Toggle
		}

		public enum ToolButtonDropStyle
		{
			Always,
			OnArrow
		}

		/// <summary>
		/// Used as the height in AutoSizeToolbutton; InitializeComponent fixes the same 22 px
		/// height through both the minimum and maximum size.
		/// </summary>
		private const int BUTTON_HEIGHT = 22;

		private const int PAD_GLYPH_CAPTION = 3;

		private const int SIDE_WIDTH = 3;

		private const int START_END = 16;

		private const int START_MIDDLE = 8;

		private bool _blnShowDisabledBackground = true;

		private ToolButtonBackground _BackgroundStyle;

		private bool _blnChecked;

		private bool _blnMouseDown;

		private bool _blnMouseOver;

		/// <summary>
		/// Set when a press opens the menu or popup, and cleared by DropDownClosed; while set, the
		/// button is painted in the Checked state.
		/// </summary>
		private bool _blnPopupVisible;

		private bool _blnShowArrow;

		private Bitmap _bmpButtonGlyph;

		private Bitmap _bmpCustomDraw;

		private ToolButtonStyle _ButtonStyle = ToolButtonStyle.RowFull;

		private ToolButtonType _ButtonType;

		private DialogResult _dialogResult;

		private ToolButtonDropStyle _DropArrowBehaviour;

		private Control _DropDownControl;

		private ContextMenuStrip _DropDownMenu;

		private string _strCaption = "";

		private TextAlignments _TextAlignment;

		/// <summary>
		/// Last pointer X from OnMouseMove. OnPaint and OnClick compare it with ArrowX - 4 to tell
		/// a press on the main part from a press on the arrow.
		/// </summary>
		private int _LastX;

		/// <summary>
		/// Button of the latest mouse down; OnClick reads it to route right clicks to RightClick.
		/// </summary>
		private MouseButtons _MouseButton;

		/// <summary>
		/// Wraps DropDownControl; only the DropDownControl setter creates or disposes it.
		/// </summary>
		private Popup _Popup;

		public event EventHandler RightClick;

		/// <summary>
		/// OnClick raises this event and does not call base.OnClick, so handlers attached through a
		/// plain Control reference are not run.
		/// </summary>
		public new event EventHandler Click;

		public event EventHandler BeforeDropDownMenu;

		public event EventHandler BeforeDropDownControl;

		[Category("Appearance"),
		Description("The image that will appear on the tool button.")]
		public Bitmap Image
		{
			get
			{
				return this._bmpButtonGlyph;
			}
			set
			{
				this._bmpButtonGlyph = value;
				if (this.AutoSize)
				{
					this.AutoSizeToolbutton();
				}
				this.Invalidate();
			}
		}

		[Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), EditorBrowsable(EditorBrowsableState.Always), Category("Appearance"),
		Description("The caption that will appear on the tool button.")]
		public override string Text
		{
			get
			{
				return this._strCaption;
			}
			set
			{
				this._strCaption = value;
				if (this.AutoSize)
				{
					this.AutoSizeToolbutton();
				}
				this.Invalidate();
			}
		}

		/// <summary>
		/// Hides the base property so the disabled look is painted at once; setting Enabled through
		/// a Control reference skips this Invalidate.
		/// </summary>
		public new bool Enabled
		{
			get
			{
				return base.Enabled;
			}
			set
			{
				base.Enabled = value;
				this.Invalidate();
			}
		}

		[Category("Appearance"),
		Description("Specifies is the button should appear checked.")]
		public bool Checked
		{
			get
			{
				return this._blnChecked;
			}
			set
			{
				this._blnChecked = value;
				this.Invalidate();
			}
		}

		[Category("Appearance"),
		Description("Specifies the appearance of the button style.")]
		public ToolButtonStyle ButtonStyle
		{
			get
			{
				return this._ButtonStyle;
			}
			set
			{
				this._ButtonStyle = value;
				this.Invalidate();
			}
		}

		[Category("Appearance"),
		Description("Specifies is the button should appear checked.")]
		public ToolButtonType ButtonType
		{
			get
			{
				return this._ButtonType;
			}
			set
			{
				this._ButtonType = value;
			}
		}

		public bool ShowArrow
		{
			get
			{
				return this._blnShowArrow;
			}
			set
			{
				this._blnShowArrow = value;
				if (this.AutoSize)
				{
					this.AutoSizeToolbutton();
				}
				this.Invalidate();
			}
		}

		public bool ShowDisabledBackground
		{
			get
			{
				return this._blnShowDisabledBackground;
			}
			set
			{
				this._blnShowDisabledBackground = value;
			}
		}

		public Bitmap CustomDraw
		{
			get
			{
				return this._bmpCustomDraw;
			}
			set
			{
				this._bmpCustomDraw = value;
				this.Invalidate();
			}
		}

		public ToolButtonBackground BackgroundStyle
		{
			get
			{
				return this._BackgroundStyle;
			}
			set
			{
				this._BackgroundStyle = value;
				this.Invalidate();
			}
		}

		public Control DropDownControl
		{
			get
			{
				return this._DropDownControl;
			}
			set
			{
				if (this._Popup != null)
				{
					// The control is taken out first: it is the caller's, and may be set again.
					this._Popup.Items.Clear();
					this._Popup.Dispose();
				}
				this._DropDownControl = value;
				// Goes through the ShowArrow property so that AutoSize also makes room for the
				// arrow.
				this.ShowArrow = (this._DropDownControl != null);
				// Cleared so the Checked look of an earlier open drop-down does not carry over.
				this._blnPopupVisible = false;
				if (this._DropDownControl != null)
				{
					this._Popup = new Popup(this._DropDownControl);
					this._Popup.Closed += new ToolStripDropDownClosedEventHandler(this.DropDownClosed);
				}
				else
				{
					this._Popup = null;
				}
				this.Invalidate();
			}
		}

		public ContextMenuStrip DropDownMenu
		{
			get
			{
				return this._DropDownMenu;
			}
			set
			{
				this._DropDownMenu = value;
				this.ShowArrow = (this._DropDownMenu != null);
				this._blnPopupVisible = false;
				if (this._DropDownMenu != null)
				{
					this._DropDownMenu.Closed += new ToolStripDropDownClosedEventHandler(this.DropDownClosed);
				}
				else if (this._DropDownControl == null)
				{
					// The popup belongs to the drop-down control: it stays while that is set.
					this._Popup = null;
				}
				this.Invalidate();
			}
		}

		public ToolButtonDropStyle DropArrowBehaviour
		{
			get
			{
				return this._DropArrowBehaviour;
			}
			set
			{
				this._DropArrowBehaviour = value;
			}
		}

		/// <summary>
		/// Places this button right after RelativeTo on the same row; only Left changes. When
		/// RelativeTo ends a row (RowFull or RowEnd) a 6 px gap is left; otherwise the segments
		/// touch. Example: RelativeTo.Right = 100 with RowEnd gives Left = 106.
		/// </summary>
		public void Position(ToolButton RelativeTo)
		{
			int gap = 0;
			if (RelativeTo._ButtonStyle == ToolButtonStyle.RowFull || RelativeTo._ButtonStyle == ToolButtonStyle.RowEnd)
			{
				gap = 6;
			}
			base.Left = RelativeTo.Right + gap;
		}

		/// <summary>
		/// X of the drop arrow image. For a width of 60 this is 50, and the divider and split point
		/// used elsewhere are at 46.
		/// </summary>
		private int ArrowX
		{
			get
			{
				return this.Width - 3 - 7;
			}
		}

		public ToolButton()
		{
			base.SetStyle(ControlStyles.ResizeRedraw | ControlStyles.SupportsTransparentBackColor | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
			this.InitializeComponent();
		}

		/// <summary>
		/// Caption and image go straight into the fields, so no auto-size or repaint runs here; the
		/// handler is added to the new Click event.
		/// </summary>
		public ToolButton(string Text, Bitmap Image, EventHandler ClickHandler)
		{
			base.SetStyle(ControlStyles.ResizeRedraw | ControlStyles.SupportsTransparentBackColor | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
			this.InitializeComponent();
			this._strCaption = Text;
			this._bmpButtonGlyph = Image;
			this.Click += ClickHandler;
		}

		/// <summary>
		/// Height is pinned at 22 by equal minimum and maximum heights; width may range from 24 to
		/// 200.
		/// </summary>
		private void InitializeComponent()
		{
			base.SuspendLayout();
			base.DoubleBuffered = true;
			this.Font = new Font("Tahoma", 8.25f);
			this.Margin = new Padding(2);
			base.MaximumSize = new Size(200, 22);
			base.MinimumSize = new Size(24, 22);
			base.Name = "ToolButton";
			base.Size = new Size(24, 22);
			base.ResumeLayout(false);
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			Graphics dc = e.Graphics;
			// Glyph starts 4 px in; x_text tracks where the caption starts, and both are shifted
			// by the alignment below.
			int x = 4;
			int x_text = x;
			// State priority: disabled first, then hover (pressed or highlight), then checked.
			ImageStateEnum requiredState = ImageStateEnum.Normal;
			if (!this.Enabled)
			{
				requiredState = ImageStateEnum.Disabled;
			}
			else if (this._blnMouseOver)
			{
				requiredState = (this._blnMouseDown ? ImageStateEnum.Pressed : ImageStateEnum.Hilight);
			}
			else if (this._blnChecked)
			{
				requiredState = ImageStateEnum.Checked;
			}
			// An open drop-down overrides every other state, including disabled.
			if (this._blnPopupVisible)
			{
				requiredState = ImageStateEnum.Checked;
			}
			// Split press: the whole button is first highlighted, then only the area left of the
			// divider is repainted as pressed.
			if (requiredState == ImageStateEnum.Pressed && this._LastX < this.ArrowX - 4 && this._DropArrowBehaviour == ToolButtonDropStyle.OnArrow)
			{
				this.PaintBackground(dc, ImageStateEnum.Hilight);
				dc.SetClip(new Rectangle(0, 0, this.ArrowX - 4, base.Height));
				this.PaintBackground(dc, ImageStateEnum.Pressed);
				dc.ResetClip();
			}
			else
			{
				this.PaintBackground(dc, requiredState);
			}
			SizeF sz = dc.MeasureString(this._strCaption, this.Font);
			int glyphWidth = 0;
			if (this._bmpButtonGlyph != null)
			{
				glyphWidth = this._bmpButtonGlyph.Width;
			}
			int p = 0;
			if (this._TextAlignment == TextAlignments.Center)
			{
				p = (int)(this.Width / 2 - (glyphWidth + PAD_GLYPH_CAPTION + sz.Width) / 2f);
				x = p;
				x_text += p;
			}
			else if (this._TextAlignment == TextAlignments.Right)
			{
				// Ends glyph, 3 px pad and caption 4 px short of the right edge, as Left starts 4 px in.
				p = (int)(this.Width - 8 - (glyphWidth + PAD_GLYPH_CAPTION + sz.Width));
				x += p;
				x_text += p;
			}
			if (this._bmpButtonGlyph != null)
			{
				if (this.Enabled)
				{
					// The glyph is drawn 3 px from the top; a disabled button draws a grayed copy
					// instead.
					dc.DrawImage(this._bmpButtonGlyph, x, 3);
				}
				else
				{
					ControlPaint.DrawImageDisabled(dc, this._bmpButtonGlyph, x, 3, Color.Gray);
				}
				x_text += this._bmpButtonGlyph.Width + PAD_GLYPH_CAPTION;
			}
			// Centres the caption on the 11 px midline of the 22 px button and moves it 1 px down;
			// a 13 px caption height gives (int)(11 - 6.5) + 1 = 5.
			int y = (int)(11 - sz.Height / 2f) + 1;
			if (requiredState == ImageStateEnum.Disabled)
			{
				dc.DrawString(this._strCaption, this.Font, Brushes.Gray, x_text, y, StringFormat.GenericTypographic);
			}
			else
			{
				dc.DrawString(this._strCaption, this.Font, Brushes.Black, x_text, y, StringFormat.GenericTypographic);
			}
			if (this._blnShowArrow)
			{
				Bitmap bmpArrow = Resources.PlasticToolButtonDropArrow;
				dc.DrawImage(bmpArrow, this.ArrowX, 9);
				// The divider line marks the split point and is only drawn in OnArrow mode.
				if (this._DropArrowBehaviour == ToolButtonDropStyle.OnArrow)
				{
					dc.DrawLine(Pens.LightGray, this.ArrowX - 4, 2, this.ArrowX - 4, base.Height - 3);
				}
			}
		}

		private void PaintBackground(Graphics dc, ImageStateEnum State)
		{
			// Nothing is painted for an invisible Normal background, or for the Disabled state
			// when ShowDisabledBackground is false.
			if ((State == ImageStateEnum.Normal && this._BackgroundStyle == ToolButtonBackground.Invisible) || (State == ImageStateEnum.Disabled && !this._blnShowDisabledBackground))
			{
				return;
			}
			PlasticGradientRenderer.GradientItemColors colors;
			switch (State)
			{
			// Normal falls to this default branch.
			default:
				colors = PlasticGradientRenderer.ColorsEnabledNormal;
				break;
			case ImageStateEnum.Hilight:
				colors = PlasticGradientRenderer.ColorsSelected;
				break;
			case ImageStateEnum.Pressed:
				colors = PlasticGradientRenderer.ColorsPressed;
				break;
			case ImageStateEnum.Checked:
				colors = PlasticGradientRenderer.ColorsChecked;
				break;
			case ImageStateEnum.Disabled:
				colors = PlasticGradientRenderer.ColorsDisabled;
				break;
			}
			PlasticGradientRenderer.DrawGradientRectangle(dc, base.ClientRectangle, colors, (ButtonBorders)this._ButtonStyle);
		}

		/// <summary>
		/// Handles the Closed event of both the menu and the popup.
		/// </summary>
		private void DropDownClosed(object sender, EventArgs e)
		{
			this._blnPopupVisible = false;
			this.Invalidate();
		}

		protected override void OnClick(EventArgs e)
		{
			// Toggle flips before routing, so a right click also toggles.
			if (this._ButtonType == ToolButtonType.Toggle)
			{
				this._blnChecked = !this._blnChecked;
				this.Invalidate();
			}
			// A right click goes to RightClick only when it has a handler; otherwise it takes the
			// normal Click path below.
			if (this._MouseButton == MouseButtons.Right && this.RightClick != null)
			{
				this.RightClick(this, null);
			}
			else
			{
				// In split mode Click fires only when the last pointer X is left of the divider;
				// arrow presses are handled in OnMouseDown.
				if (this._blnShowArrow && this._DropArrowBehaviour == ToolButtonDropStyle.OnArrow)
				{
					if (this._LastX < this.ArrowX - 4 && this.Click != null)
					{
						this.Click(this, null);
					}
				}
				else if (this.Click != null)
				{
					this.Click(this, null);
				}
				this.ValidateState();
			}
		}

		protected override void OnMouseEnter(EventArgs e)
		{
			base.OnMouseEnter(e);
			this._blnMouseOver = true;
			this.Invalidate();
		}

		protected override void OnMouseLeave(EventArgs e)
		{
			base.OnMouseLeave(e);
			this._blnMouseOver = false;
			this.Invalidate();
		}

		/// <summary>
		/// Records the button and shows the pressed look first; a drop-down opens only when
		/// ValidDropLocation accepts the press, and this applies to any mouse button.
		/// </summary>
		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);
			this._MouseButton = e.Button;
			this._blnMouseDown = true;
			this.Invalidate();
			if (!this.ValidDropLocation(e))
			{
				return;
			}
			if (this._DropDownMenu != null)
			{
				if (this.BeforeDropDownMenu != null)
				{
					this.BeforeDropDownMenu(this, e);
				}
				this._blnPopupVisible = true;
				// The bottom-left corner is found in parent coordinates, raised 2 px, then
				// converted to client coordinates because Show takes a point relative to this
				// control. Parent must not be null here.
				Point pt = this.Parent.PointToScreen(new Point(base.Left, base.Bottom));
				pt.Y -= 2;
				pt = base.PointToClient(pt);
				// Raises MouseLeave for outside handlers only; it calls the base method, not the
				// override, so _blnMouseOver stays set.
				base.OnMouseLeave(null);
				this._DropDownMenu.Show(this, pt, ToolStripDropDownDirection.BelowRight);
				this._DropDownMenu.Focus();
			}
			else if (this._DropDownControl != null)
			{
				if (this.BeforeDropDownControl != null)
				{
					this.BeforeDropDownControl(this, e);
				}
				base.OnMouseLeave(null);
				this._blnPopupVisible = true;
				base.OnMouseLeave(null);
				// _Popup is not null here, because the DropDownControl setter creates it whenever
				// a control is set.
				this._Popup.Show(this);
				this._Popup.Focus();
			}
		}

		public void CloseDropDown()
		{
			if (this._Popup != null)
			{
				this._Popup.Close();
			}
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);
			this._LastX = e.X;
		}

		public void Leave()
		{
			base.OnMouseLeave(null);
		}

		/// <summary>
		/// Always accepts any X. OnArrow accepts X at or right of the divider, for example X ≥ 46
		/// when the width is 60.
		/// </summary>
		private bool ValidDropLocation(MouseEventArgs e)
		{
			return this._DropArrowBehaviour == ToolButtonDropStyle.Always || e.X >= this.ArrowX - 4;
		}

		/// <summary>
		/// Hover is recomputed from the actual cursor position rather than from the enter and leave
		/// flags.
		/// </summary>
		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp(e);
			this._blnMouseDown = false;
			base.OnMouseLeave(null);
			this.ValidateState();
		}

		public virtual void NotifyDefault(bool value)
		{
		}

		public void PerformClick()
		{
			this.OnClick(EventArgs.Empty);
		}

		public virtual DialogResult DialogResult
		{
			get
			{
				return this._dialogResult;
			}
			set
			{
				this._dialogResult = value;
			}
		}

		private void ValidateState()
		{
			// Starts false, so if the screen conversion throws the exception is swallowed and the
			// button is drawn as not hovered.
			this._blnMouseOver = false;
			try
			{
				this._blnMouseOver = base.RectangleToScreen(base.ClientRectangle).Contains(Control.MousePosition);
			}
			catch
			{
			}
			this.Invalidate();
		}

		public TextAlignments TextAlignment
		{
			get
			{
				return this._TextAlignment;
			}
			// No Invalidate here; a new alignment shows on the next repaint.
			set
			{
				this._TextAlignment = value;
			}
		}

		/// <summary>
		/// Width is 6 px, plus the glyph and its 3 px pad, plus the measured caption, plus 8 px for
		/// an arrow. For example a 16 px glyph, a 40 px caption and an arrow give 73. Only
		/// MinimumSize is set, and MaximumSize still caps the width at 200.
		/// </summary>
		public void AutoSizeToolbutton()
		{
			int width = 6;
			if (this._bmpButtonGlyph != null)
			{
				width += this._bmpButtonGlyph.Width + PAD_GLYPH_CAPTION;
			}
			if (this._strCaption.Length > 0)
			{
				Graphics g = base.CreateGraphics();
				width += (int)g.MeasureString(this._strCaption, this.Font).Width;
				g.Dispose();
			}
			if (this._blnShowArrow)
			{
				width += 8;
			}
			base.MinimumSize = new Size(width, BUTTON_HEIGHT);
		}
	}
}
