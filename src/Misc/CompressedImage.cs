/*
 * Stores an image as encoded bytes in a MemoryStream and decodes it into a cached Bitmap only when
 * Image is first read. The Image, Blob and Base64 setters and FileLoad each replace the stream,
 * drop the cached bitmap, and pass through CheckImageCompression, which may swap the bytes for a
 * smaller PNG. A separate rectangle carries placement and size: it is set to the decoded pixel
 * size by ResetSize and can then be moved or resized through Left, Right, Top, Bottom, Width and
 * Height.
 */
using System;
using System.Drawing;
using System.IO;
using System.Drawing.Imaging;

namespace SYTAREX.UI.Misc
{
    public class CompressedImage
    {
        /// <summary>
        /// Cached decode of _stream. It is cleared whenever the stream is replaced, so Image
        /// decodes the new bytes on the next read.
        /// </summary>
        private Image _decompressed;
        /// <summary>
        /// Placement rectangle, independent of the pixel size once set.
        /// </summary>
        private Rectangle _rect;
        private MemoryStream _stream;
        private ImageFormat format = ImageFormat.Png;
        public CompressedImage() { }
        public Image Image
        {
            get
            {
                // A missing or zero-length stream means no image. Setting Image to null leaves an
                // empty stream, so this returns null.
                if (_stream == null)
                    return null;
                if (_stream.Length == 0)
                    return null;
                if (_decompressed == null)
                {
                    // The stream is rewound before decoding because writers leave its position at
                    // the end.
                    _stream.Seek(0, SeekOrigin.Begin);
                    _decompressed = new Bitmap(_stream);
                }
                return _decompressed;
            }
            set
            {
                _decompressed = null;
                _stream = new MemoryStream();
                if (value != null)
                {
                    // The image is always encoded as PNG here, regardless of its source format.
                    value.Save(_stream, ImageFormat.Png);
                    CheckImageCompression();
                }
                ResetSize();
            }
        }
        public byte[] Blob
        {
            get
            {
                // Returns an empty array, not null, when nothing is stored.
                if (_stream == null)
                    return new byte[0];
                return _stream.ToArray();
            }
            set
            {
                _decompressed = null;
                if (value != null)
                {
                    _stream = new MemoryStream(value);
                    CheckImageCompression();
                }
                ResetSize();
            }
        }
        public string Base64
        {
            get
            {
                if (_stream == null)
                    return null;
                return Convert.ToBase64String(_stream.ToArray());
            }
            set
            {
                // Null clears both the stream and the cache, so Base64 then reads back as null.
                if (value == null)
                {
                    _decompressed = null;
                    _stream = null;
                }
                else
                {
                    _decompressed = null;
                    _stream = new MemoryStream(Convert.FromBase64String(value));
                    CheckImageCompression();
                }
                ResetSize();
            }
        }

        public int Left
        {
            get { return _rect.X; }
            set { _rect.X = value; }
        }
        public int Right
        {
            get { return _rect.Right; }
            // Moves the rectangle while keeping its width. With Width 100, setting Right to 250
            // puts X at 150.
            set { _rect.X = value - _rect.Width; }
        }
        public int Top
        {
            get { return _rect.Y; }
            set { _rect.Y = value; }
        }
        public int Bottom
        {
            get { return _rect.Bottom; }
            // Moves the rectangle while keeping its height, like Right.
            set { _rect.Y = value - _rect.Height; }
        }
        public int Width
        {
            get { return _rect.Width; }
            set { _rect.Width = value; }
        }
        public int Height
        {
            get { return _rect.Height; }
            set { _rect.Height = value; }
        }
        public Rectangle ScaleRectangle
        {
            get { return _rect; }
        }
        public Rectangle ImageRectangle
        {
            get
            {
                // Reading Image forces the decode, so _decompressed is filled before its size is
                // read.
                if (this.Image == null)
                    return new Rectangle();
                return new Rectangle(0, 0, _decompressed.Width, _decompressed.Height);
            }
        }
        public void FileLoad(string FileName)
        {
            _decompressed = null;
            FileStream fs = File.OpenRead(FileName);
            _stream = new MemoryStream();
            // The stream is sized to the file length, and the file is read straight into its
            // buffer.
            _stream.SetLength(fs.Length);
            fs.Read(_stream.GetBuffer(), 0, (int)fs.Length);
            _stream.Flush();
            fs.Close();
            CheckImageCompression();
        }
        public void FileSave(string FileName)
        {
            this.Image.Save(FileName, GetImageFormat(FileName));
        }

        private static ImageFormat GetImageFormat(string FileName)
        {
            // No dot, or a dot only at index 0, falls back to BMP.
            if (FileName.LastIndexOf(".") <= 0)
                return ImageFormat.Bmp;
            // The extension is taken from the last dot and lowercased, so "photo.JPG" gives ".jpg"
            // and Jpeg. Unlisted extensions such as ".tiff" also fall back to BMP.
            string Ext = FileName.Substring(FileName.LastIndexOf(".")).ToLower();
            switch (Ext)
            {
                case ".bmp":
                    return ImageFormat.Bmp;
                case ".emf":
                    return ImageFormat.Emf;
                case ".exif":
                    return ImageFormat.Exif;
                case ".gif":
                    return ImageFormat.Gif;
                case ".ico":
                    return ImageFormat.Icon;
                case ".jpeg":
                case ".jpg":
                    return ImageFormat.Jpeg;
                case ".png":
                    return ImageFormat.Png;
                case ".tif":
                    return ImageFormat.Tiff;
                case ".wmf":
                    return ImageFormat.Wmf;
            }
            return ImageFormat.Bmp;
        }


        private int RAWImageSize()
        {
            // Reading Image decodes and caches the current stream.
            Image i = this.Image;
            // Formats not listed below, such as indexed ones, count as one byte per pixel.
            int bpp = 1;
            if (i == null)
                return 0;
            if (i.PixelFormat == PixelFormat.Format16bppArgb1555
             || i.PixelFormat == PixelFormat.Format16bppGrayScale
             || i.PixelFormat == PixelFormat.Format16bppRgb555
             || i.PixelFormat == PixelFormat.Format16bppRgb565)
                bpp = 2;
            if (i.PixelFormat == PixelFormat.Format24bppRgb)
                bpp = 3;
            if (i.PixelFormat == PixelFormat.Format32bppArgb
             || i.PixelFormat == PixelFormat.Format32bppPArgb
             || i.PixelFormat == PixelFormat.Format32bppRgb)
                bpp = 4;
            if (i.PixelFormat == PixelFormat.Format48bppRgb)
                bpp = 6;
            if (i.PixelFormat == PixelFormat.Format64bppArgb
             || i.PixelFormat == PixelFormat.Format64bppPArgb)
                bpp = 8;
            // For example, 800 x 600 at 32 bpp gives 800 * 600 * 4 = 1,920,000 bytes.
            return i.Width * i.Height * bpp;
        }

        /// <summary>
        /// Re-encodes as PNG only when the stored bytes exceed 40% of the raw estimate. With a raw
        /// size of 1,440,000 the limit is 576,000. A 700,000-byte stream is re-encoded, and a
        /// 500,000-byte PNG replaces it because it is smaller; a larger PNG does not.
        /// </summary>
        private void CheckImageCompression()
        {
            // Assumes _stream is already set; each caller assigns it first.
            if (_stream.Length > (RAWImageSize() * 0.4f))
            {
                // The cached bitmap decoded from the old bytes still shows the same picture, so it
                // stays valid when the stream is swapped.
                Image srcImg = Image;
                MemoryStream ms = new MemoryStream();
                srcImg.Save(ms, ImageFormat.Png);
                if (_stream.Length > ms.Length)
                    _stream = ms;
            }
        }
        public void ResetSize()
        {
            // Reading Image decodes the stream if needed. Without an image, the rectangle is left
            // as it was.
            if (Image != null)
                _rect = new Rectangle(0, 0, _decompressed.Width, _decompressed.Height);
        }
        public CompressedImage Clone()
        {
            CompressedImage cpy = new CompressedImage();
            // State is copied only when a decoded bitmap is cached; otherwise the new instance
            // starts empty. The copy gets its own stream bytes and a cloned bitmap.
            if (_decompressed != null)
            {
                cpy._decompressed = (Image)_decompressed.Clone();
                cpy._stream = new MemoryStream(this._stream.ToArray());
                cpy._rect = new Rectangle(0, 0, _decompressed.Width, _decompressed.Height);
                cpy.format = this.format;
            }
            return cpy;
        }
        public void RotateFlip(RotateFlipType rotateFlipType)
        {
            // Works on the cached bitmap, so Image must have been decoded first. The result is
            // re-encoded as PNG into a new stream.
            _decompressed.RotateFlip(rotateFlipType);
            _stream = new System.IO.MemoryStream();
            _decompressed.Save(_stream, System.Drawing.Imaging.ImageFormat.Png);
        }
    }
}
