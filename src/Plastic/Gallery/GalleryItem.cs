/*
 * Holds one gallery entry's key, caption, description, image, tag and colours, and lays out and
 * paints it inside the Client rectangle. The owner places Client and sets Width; SetHeight
 * recomputes only Client.Height and runs whenever Image, ImagePad or Width changes. Paint fills
 * the background for the hover, pressed or selected state, then draws the image, the bold caption,
 * the description beneath it and an optional separator on the bottom row.
 */
using System.Drawing;

namespace SYTAREX.UI.Plastic.Gallery
{
    using Drawing = System.Drawing;

    public class GalleryItem
    {
        object _tag;
        string _strKey = "";
        string _strCaption = "";
        string _strDesciption = "";
        Image _imgImage = null;
        Drawing.Size _sizeImagePad = new Drawing.Size(0, 0);
        /// <summary>
        /// Internal so the owning gallery can set its position and width; SetHeight overwrites only
        /// Height.
        /// </summary>
        internal Drawing.Rectangle Client = new Drawing.Rectangle(0, 0, 32, 32);
        /// <summary>
        /// Wrap width for measuring and drawing the caption; it does not change Client.Width.
        /// </summary>
        int _width = 32;
        /// <summary>
        /// When false, the hover and pressed gradients are skipped and the item paints as selected
        /// or plain.
        /// </summary>
        bool _blnActive = true;
        Drawing.Color _BackColor = Drawing.Color.White;

        public GalleryItem() { }

        /// <summary>
        /// Image is assigned after the caption and description, so the SetHeight it triggers
        /// measures the final text, even when the image is null.
        /// </summary>
        public GalleryItem(string Key, string Caption, string Descrtiption, Image Image = null, bool Active = true, object Tag = null)
        {
            _strKey = Key;
            _strCaption = Caption;
            _strDesciption = Descrtiption;
            this.Image = Image;
            _BackColor = BackColor;
            _blnActive = Active;
            _tag = Tag;
        }

        public object Tag
        {
            get
            {
                return _tag;
            }
            set
            {
                _tag = value;
            }
        }

        public Image Image
        {
            get
            {
                return _imgImage;
            }
            set
            {
                _imgImage = value;
                SetHeight();
            }
        }
        public string Caption
        {
            get
            {
                return _strCaption;
            }
            set
            {
                _strCaption = value;
            }
        }

        public string Desciption
        {
            get
            {
                return _strDesciption;
            }
            set
            {
                _strDesciption = value;
            }
        }
        public Drawing.Size ImagePad
        {
            get
            {
                return _sizeImagePad;
            }
            set
            {
                _sizeImagePad = value;
                SetHeight();
            }
        }
        public string Key
        {
            get
            {
                return _strKey;
            }
            set
            {
                _strKey = value;
            }
        }
        public int Width
        {
            get
            {
                return _width;
            }
            set
            {
                _width = value;
                SetHeight();
            }
        }
        public Drawing.Color BackColor
        {
            get
            {
                return _BackColor;
            }
            set
            {
                _BackColor = value;
            }
        }
        internal void SetHeight()
        {
            int iImageHeight = 0, iTextHeight = 0;
            // The vertical pad counts twice, above and below: a 32-pixel image with a pad height
            // of 4 needs 40 pixels.
            if (_imgImage != null)
                iImageHeight = _imgImage.Height + _sizeImagePad.Height*2;

            using (Drawing.Font font = new Drawing.Font("Tahoma", 8F))
            {
                using (Drawing.Font fontBold = new Drawing.Font(font, Drawing.FontStyle.Bold))
                {
                    // A temporary Label only supplies a Graphics for measuring; both are disposed
                    // straight away.
                    using (System.Windows.Forms.Label l = new System.Windows.Forms.Label())
                    using (Drawing.Graphics g = l.CreateGraphics())
                    {
                        Drawing.SizeF s1 = g.MeasureString(_strCaption, fontBold, _width);
                        Drawing.SizeF s2 = g.MeasureString(_strDesciption, font, _width);

                        // Bold caption and description are each wrapped at _width and stacked,
                        // plus 6 pixels; for example 13 + 26 + 6 gives 45.
                        iTextHeight = (int)(s1.Height + s2.Height) + 6;
                    }
                }

            }

            // The taller of text and image wins, so with the 40 and 45 above Client.Height becomes
            // 45.
            Client.Height = (iTextHeight > iImageHeight) ? iTextHeight : iImageHeight;
        }
        public void Paint(System.Windows.Forms.PaintEventArgs e, bool MouseOver, bool MouseDown, Drawing.Color BackColor, Drawing.Color SeperatorColor, bool Selected, bool ShowSelectionHilight)
        {
            Drawing.Brush brTextColor = Drawing.Brushes.Black;
            // The hover highlight needs an active item and ShowSelectionHilight, and takes
            // priority over the selected fill.
            if (MouseOver == true && _blnActive && ShowSelectionHilight != false)
            {
                if (MouseDown == true)
                    PlasticGradientRenderer.DrawGradientRectangle(e.Graphics, Client, PlasticGradientRenderer.ColorsPressed, ButtonBorders.Full);
                else
                    PlasticGradientRenderer.DrawGradientRectangle(e.Graphics, Client, PlasticGradientRenderer.ColorsSelected, ButtonBorders.Full);
            }
            else if (Selected == true)
            {
                // Selection uses a fixed blue fill, so the text brush switches to white.
                e.Graphics.FillRectangle(Drawing.Brushes.RoyalBlue, Client);
                brTextColor = Drawing.Brushes.White;
            }
            else
            {
                using (Drawing.Brush brBack = new Drawing.SolidBrush(BackColor))
                    e.Graphics.FillRectangle(brBack, Client);
            }

            int iImagePad = 0;
            if (_imgImage != null)
            {
                e.Graphics.DrawImage(_imgImage, Client.X + _sizeImagePad.Width, Client.Y + _sizeImagePad.Height);
                // Text starts right of the image plus its horizontal pad on both sides; with no
                // image it starts at Client.X.
                iImagePad = _imgImage.Width + _sizeImagePad.Width * 2;
            }


            using (Drawing.Font font = new Drawing.Font("Tahoma", 8F))
            {
                using (Drawing.Font fontBold = new Drawing.Font(font, Drawing.FontStyle.Bold))
                {
                    Drawing.SizeF sizeCaption = e.Graphics.MeasureString(_strCaption, fontBold, _width);

                    // The description is drawn only when a caption exists, and always just below
                    // the caption's measured height.
                    if (_strCaption.Length > 0)
                    {
                        // Wrapped at the width it was measured at.
                        e.Graphics.DrawString(_strCaption, fontBold, brTextColor, new Drawing.RectangleF(Client.X + iImagePad, Client.Y + 2, _width, sizeCaption.Height));

                        if (_strDesciption.Length > 0)
                        {
                            // The description wraps at the Client width less the image area and 4
                            // pixels, and is clipped to the height left under the caption.
                            Drawing.Rectangle rectDesc = new Drawing.Rectangle(Client.X + iImagePad, Client.Y + 2, Client.Width - iImagePad - 4, Client.Height - 4);
                            rectDesc.Y += (int)sizeCaption.Height;
                            rectDesc.Height -= (int)sizeCaption.Height;

                            e.Graphics.DrawString(_strDesciption, font, brTextColor, rectDesc);
                        }
                    }
                }
            }

            // Color.Empty means no separator; otherwise a one-pixel line spans the bottom row of
            // Client.
            if (SeperatorColor != Drawing.Color.Empty)
            {
                using (Drawing.Pen penSeperator = new Drawing.Pen(SeperatorColor))
                    e.Graphics.DrawLine(penSeperator, Client.X, Client.Bottom - 1, Client.Right, Client.Bottom - 1);
            }
        }
    }
}
