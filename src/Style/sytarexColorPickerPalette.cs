/*
 * A drop-down color picker. Moving the mouse over the palette image copies the pixel under the
 * pointer into PreviewColor and raises MoveOverColor. Clicking the palette raises Changed and
 * closes the hosting Popup, and a "None" label offers Color.Empty instead. A slider above the
 * palette sets transparency, stored inverted so that slider value v gives alpha 255 - v, and each
 * hover redraws the slider's gradient for the hovered color. ShowAlpha and ShowNone hide those
 * parts, and a static helper turns an embedded cursor resource into a Cursor by way of a temporary
 * file.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.IO;
using System.Reflection;
using SYTAREX.UI.Popups;
using SYTAREX.UI.Properties;

namespace SYTAREX.UI.Style
{
    [ToolboxBitmap(@"P:\SYTAREX\Library\UI\Style\Resources\Toolbar\ToolBoxColorPalette.png")]
    public class sytarexColorPickerPalette : UserControl
    {
        private IContainer components;
        private System.Windows.Forms.PictureBox picPalette;
        internal StyleLevelSlider Alpha;
        private System.Windows.Forms.ToolTip toolTips;
        private System.Windows.Forms.Label lblNone;
        public event EventHandler Changed;
        public event EventHandler AlphaChanged;
        /// <summary>
        /// MoveOverColor is also raised over the None label, with PreviewColor set to Color.Empty.
        /// </summary>
        public event EventHandler MoveOverColor;
        public event EventHandler MoveOutColor;
        /// <summary>
        /// PreviewColor follows both the mouse and the slider, while SelectedColor is written in
        /// this class only by the None click.
        /// </summary>
        public Color PreviewColor;
        public Color SelectedColor;

        [DllImport("user32.dll", EntryPoint = "LoadCursorFromFileW", CharSet = CharSet.Unicode)]
        public static extern IntPtr LoadCursorFromFile(string fileName);

        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
                this.components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
        	this.components = new System.ComponentModel.Container();
        	System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(sytarexColorPickerPalette));
        	this.picPalette = new System.Windows.Forms.PictureBox();
        	this.toolTips = new System.Windows.Forms.ToolTip(this.components);
        	this.lblNone = new System.Windows.Forms.Label();
        	this.Alpha = new SYTAREX.UI.Style.StyleLevelSlider();
        	((System.ComponentModel.ISupportInitialize)(this.picPalette)).BeginInit();
        	this.SuspendLayout();
        	// 
        	// picPalette
        	// 
        	this.picPalette.BackColor = System.Drawing.Color.Red;
        	this.picPalette.Image = global::SYTAREX.UI.Properties.Resources.ColorPickerPalette;
        	this.picPalette.Location = new System.Drawing.Point(0, 15);
        	this.picPalette.Name = "picPalette";
        	this.picPalette.Size = new System.Drawing.Size(238, 101);
        	this.picPalette.TabIndex = 1;
        	this.picPalette.TabStop = false;
        	this.picPalette.MouseLeave += new System.EventHandler(this.picPalette_MouseLeave);
        	this.picPalette.MouseMove += new System.Windows.Forms.MouseEventHandler(this.picPalette_MouseMove);
        	this.picPalette.Click += new System.EventHandler(this.picPalette_Click);
        	// 
        	// lblNone
        	// 
        	this.lblNone.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
        	            | System.Windows.Forms.AnchorStyles.Right)));
        	this.lblNone.Location = new System.Drawing.Point(0, 136);
        	this.lblNone.Name = "lblNone";
        	this.lblNone.Size = new System.Drawing.Size(238, 13);
        	this.lblNone.TabIndex = 2;
        	this.lblNone.Text = "None";
        	this.lblNone.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
        	this.lblNone.MouseLeave += new System.EventHandler(this.lblNone_MouseLeave);
        	this.lblNone.MouseMove += new System.Windows.Forms.MouseEventHandler(this.lblNone_MouseMove);
        	this.lblNone.Click += new System.EventHandler(this.lblNone_Click);
        	this.lblNone.MouseEnter += new System.EventHandler(this.lblNone_MouseEnter);
        	// 
        	// Alpha
        	// 
        	this.Alpha.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
        	            | System.Windows.Forms.AnchorStyles.Right)));
        	this.Alpha.BackColor = System.Drawing.Color.Transparent;
        	this.Alpha.GradientImage = ((System.Drawing.Bitmap)(resources.GetObject("Alpha.GradientImage")));
        	this.Alpha.Location = new System.Drawing.Point(1, 0);
        	this.Alpha.Max = 255F;
        	this.Alpha.MaximumSize = new System.Drawing.Size(500, 15);
        	this.Alpha.Min = 0F;
        	this.Alpha.MinimumSize = new System.Drawing.Size(25, 15);
        	this.Alpha.Name = "Alpha";
        	this.Alpha.Size = new System.Drawing.Size(234, 15);
        	this.Alpha.TabIndex = 0;
        	this.toolTips.SetToolTip(this.Alpha, "Alpha (transparancy of color)");
        	this.Alpha.Value = 0F;
        	this.Alpha.Change += new System.EventHandler(this.Alpha_Change);
        	// 
        	// sytarexColorPickerPalette
        	// 
        	this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
        	this.BackColor = System.Drawing.Color.White;
        	this.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
        	this.Controls.Add(this.lblNone);
        	this.Controls.Add(this.picPalette);
        	this.Controls.Add(this.Alpha);
        	this.Margin = new System.Windows.Forms.Padding(0);
        	this.Name = "sytarexColorPickerPalette";
        	this.Size = new System.Drawing.Size(238, 151);
        	((System.ComponentModel.ISupportInitialize)(this.picPalette)).EndInit();
        	this.ResumeLayout(false);
        }

        public sytarexColorPickerPalette()
            : base()
        {
            this.InitializeComponent();
        }

        private bool _blnShowAlpha;
        public bool ShowAlpha
        {
            get
            {
                return _blnShowAlpha;
            }
            set
            {
                // Hiding the slider moves the palette up to the top edge and showing it puts the
                // palette just below the slider; the gradient is then redrawn for the current
                // preview color.
                _blnShowAlpha = value;
                Alpha.Visible = _blnShowAlpha;
                if (_blnShowAlpha)
                {
                    picPalette.Top = Alpha.Height;
                }
                else
                {
                    picPalette.Top = 0;
                }
                UpdateAlphaSlider(PreviewColor);
            }
        }

        private bool _blnShowNone;
        public bool ShowNone
        {
            get
            {
                return _blnShowNone;
            }
            set
            {
                _blnShowNone = value;
                lblNone.Visible = value;
            }
        }
        /// <summary>
        /// Reads the resource into memory and writes it to a randomly named file in the current
        /// directory, because GetRandomFileName returns a bare name. It then loads that file with
        /// LoadCursorFromFileW, wraps the handle in a Cursor, and deletes the file only after the
        /// handle exists.
        /// </summary>
        public static Cursor CreateCursorFromFile(string cursorResourceName)
        {
            Stream rstream = GetEmbeddedResourceStream(cursorResourceName);
            byte[] data = new byte[rstream.Length];
            rstream.Read(data, 0, data.Length);
            rstream.Close();
            string cfile = Path.GetRandomFileName();
            FileInfo fi = new FileInfo(cfile);
            FileStream fs = fi.Create();
            fs.Write(data, 0, data.Length);
            fs.Close();
            IntPtr ptr = LoadCursorFromFile(cfile);
            Cursor ret = new Cursor(ptr);
            fi.Delete();
            return ret;
        }

        private static Stream GetEmbeddedResourceStream(string resourceName)
        {
            return Assembly.GetExecutingAssembly().GetManifestResourceStream(resourceName);
        }

        private void Alpha_Change(object sender, EventArgs e)
        {
            // The slider is inverted: value 0 gives alpha 255 (opaque), 55 gives alpha 200 and 255
            // gives alpha 0, while the RGB of PreviewColor is kept.
            PreviewColor = Color.FromArgb(255 - (int)Alpha.Value, PreviewColor);
            if (AlphaChanged != null) AlphaChanged(this, e);
        }

        private void picPalette_MouseMove(object sender, MouseEventArgs e)
        {
            try
            {
                // GetPixel throws when the point is outside the bitmap or the image is not a
                // Bitmap; the empty catch then leaves the preview as it was.
                Color color = (this.picPalette.Image as Bitmap).GetPixel(e.X, e.Y);
                PreviewColor = Color.FromArgb(255 - (int)Alpha.Value, color);
                if (MoveOverColor != null) MoveOverColor(this, e);
                // Passes the raw pixel at full alpha, so the gradient always runs from opaque to
                // transparent of that hue, whatever the slider is set to.
                UpdateAlphaSlider(color);
            }
            catch { }
        }

        /// <summary>
        /// The parameter hides the PreviewColor field. Paints a 152x8 strip of the slider's
        /// GradientImage, first with the tiled TransPat pattern and then with a horizontal gradient
        /// from opaque on the left to fully transparent on the right.
        /// </summary>
        private void UpdateAlphaSlider(Color PreviewColor)
        {
            try
            {
                Graphics grp = Graphics.FromImage(this.Alpha.GradientImage);
                Rectangle r = new Rectangle(0, 0, 152, 8);
                Color leftColor = Color.FromArgb(255, PreviewColor);
                Color rightColor = Color.FromArgb(0, PreviewColor);
                using (Bitmap pattern = Resources.TransPat)
                using (TextureBrush tb = new TextureBrush(pattern))
                {
                    grp.FillRectangle(tb, r);
                    using (Brush br = new System.Drawing.Drawing2D.LinearGradientBrush(r, leftColor, rightColor, System.Drawing.Drawing2D.LinearGradientMode.Horizontal))
                        grp.FillRectangle(br, r);
                }
                // The slider must repaint to show the changed image.
                this.Alpha.Invalidate();
                grp.Dispose();
            }
            catch { }
        }

        private void picPalette_MouseLeave(object sender, EventArgs e)
        {
            if (MoveOutColor != null) MoveOutColor(this, e);
        }

        private void picPalette_Click(object sender, EventArgs e)
        {
            // Expects Parent to be a Popup; otherwise the cast yields null and the Close call
            // throws.
            if (Changed != null) Changed(this, e);
            (Parent as Popup).Close();
        }

        private void lblNone_MouseEnter(object sender, EventArgs e)
        {
            lblNone.BackColor = Color.Lavender;
        }

        private void lblNone_MouseLeave(object sender, EventArgs e)
        {
            lblNone.BackColor = Color.White;
        }

        private void lblNone_Click(object sender, EventArgs e)
        {
            SelectedColor = Color.Empty;
            // Sets the slider back to 0, which means fully opaque, before listeners are told.
            Alpha.Value = 0;
            if (Changed != null) Changed(this, e);
            (Parent as Popup).Close();
        }

        private void lblNone_MouseMove(object sender, MouseEventArgs e)
        {
            PreviewColor = Color.Empty;
            if (MoveOverColor != null) MoveOverColor(this, e);
        }

    }
}
