using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using SYTAREX.UI.Properties;

namespace SYTAREX.UI.Style
{
    /// <summary>
    /// A horizontal slider from Min to Max. GradientImage is drawn stretched as the track, between
    /// the handle's half widths, and the handle (LevelSliderHandle2) is centred on Value. Change is
    /// raised when the user presses or drags the handle, not when Value is set in code.
    /// </summary>
    [DefaultEvent("Change")]
    public class StyleLevelSlider : UserControl
    {
        private Bitmap _GradientImage;
        private float _Min;
        private float _Max = 100F;
        private float _Value;
        private bool _blnDragging;

        public event EventHandler Change;

        public StyleLevelSlider()
        {
            SetStyle(ControlStyles.ResizeRedraw | ControlStyles.SupportsTransparentBackColor | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
        }

        public Bitmap GradientImage
        {
            get { return _GradientImage; }
            set { _GradientImage = value; Invalidate(); }
        }

        public float Min
        {
            get { return _Min; }
            set { _Min = value; Invalidate(); }
        }

        public float Max
        {
            get { return _Max; }
            set { _Max = value; Invalidate(); }
        }

        public float Value
        {
            get { return _Value; }
            set { _Value = value; Invalidate(); }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics grfx = e.Graphics;
            Bitmap bmpHandle = Resources.LevelSliderHandle2;
            int intTravel = Width - bmpHandle.Width;
            grfx.DrawImage(Resources.LevelSliderBG, new Rectangle(0, 0, Width, Height));
            if (_GradientImage != null)
                grfx.DrawImage(_GradientImage, new Rectangle(bmpHandle.Width / 2, (Height - 8) / 2, intTravel, 8));
            int intX = 0;
            if (_Max != _Min)
                intX = (int)((_Value - _Min) / (_Max - _Min) * intTravel);
            grfx.DrawImage(bmpHandle, intX, (Height - bmpHandle.Height) / 2);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            if (e.Button != MouseButtons.Left) return;
            _blnDragging = true;
            SetValueAt(e.X);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (_blnDragging) SetValueAt(e.X);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            _blnDragging = false;
        }

        /// <summary>
        /// Puts the handle's centre under x, kept within Min and Max, and raises Change.
        /// </summary>
        private void SetValueAt(int x)
        {
            int intHandle = Resources.LevelSliderHandle2.Width;
            float fltPart = (float)(x - intHandle / 2) / Math.Max(1, Width - intHandle);
            fltPart = Math.Max(0F, Math.Min(1F, fltPart));
            Value = _Min + fltPart * (_Max - _Min);
            if (Change != null) Change(this, EventArgs.Empty);
        }
    }
}
