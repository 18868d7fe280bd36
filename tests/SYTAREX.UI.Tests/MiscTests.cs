/*
 * Tests for the Misc controls and helpers check pointer-driven values, event counts, drawn pixels,
 * image encoding and designer rules. Most tests size a control, pass it pointer coordinates or
 * settings through Ui calls, and compare the resulting state or bitmap pixels with values worked
 * out from the control's geometry. The two static helpers are shared by all tests: one compares
 * colours by ARGB value, the other forwards a method name and arguments to Ui.Call. The file-based
 * test works in its own temporary folder and deletes it in a finally block.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using SYTAREX.UI.Misc;
using Xunit;

namespace SYTAREX.UI.Tests
{
    public class MiscTests
    {
        /// <summary>
        /// Comparing ToArgb values rather than the Color structs makes a named colour such as
        /// Color.Black equal to a pixel read back with the same channels, because Color equality
        /// also compares the name.
        /// </summary>
        static bool Same(Color a, Color b) { return a.ToArgb() == b.ToArgb(); }
        /// <summary>
        /// Lets a test name a protected handler such as OnMouseMove as a string; the params array
        /// is passed on unchanged.
        /// </summary>
        static object Call(object o, string m, params object[] a) { return Ui.Call(o, m, a); }

        // AngleHeightButton: 104 wide, so the centre is (52, 52) and 50 pixels out is π/2.
        [Fact]
        public void AngleHeightButton_PressAndDragSetRoll_ScrollOnChange_MarkerAtMapToCircle()
        {
            var b = new AngleHeightButton { Size = new Size(104, 104) };
            int scrolls = 0;
            b.Scroll += (s, e) => scrolls++;
            Ui.Down(b, 102, 52);
            // A second press at the same point leaves the roll as it is, and Scroll is not raised
            // again, so the count stays at 1.
            Ui.Down(b, 102, 52);
            Assert.Equal(1, scrolls);
            Assert.Equal(0, (double)b.Roll.RollDirection, 6);
            Assert.Equal(Math.PI / 2, (double)b.Roll.RollAmount, 6);
            // (52, 77) is 25 pixels straight below the centre, giving direction π/2 and half the
            // 50-pixel radius, so amount π/4.
            Ui.Move(b, 52, 77);
            Assert.Equal(2, scrolls);
            Assert.Equal(Math.PI / 2, (double)b.Roll.RollDirection, 6);
            Assert.Equal(Math.PI / 4, (double)b.Roll.RollAmount, 6);
            // 148 pixels below the centre is past the radius, so the amount stays capped at π/2.
            Ui.Move(b, 52, 200);
            Assert.Equal(Math.PI / 2, (double)b.Roll.RollAmount, 6);
            Call(b, "OnMouseMove", Ui.At(10, 10, MouseButtons.None));   // no button: no change
            // The count of 3 comes from the press and the two dragged moves; the buttonless move
            // adds nothing.
            Assert.Equal(3, scrolls);

            // Setting Roll directly to the dragged value puts the marker at (52, 77), the point
            // the earlier drag reached.
            b.Roll = new Roll((Angle)(Math.PI / 2), (Angle)(Math.PI / 4));
            using (Bitmap bmp = Ui.Render(b))
            {
                // The marker is a cross around (52, 77) that leaves its centre open.
                Assert.True(Same(Color.Black, bmp.GetPixel(52, 75)));
                // Two pixels left of the centre is the cross's left arm.
                Assert.True(Same(Color.Black, bmp.GetPixel(50, 77)));
                Assert.False(Same(Color.Black, bmp.GetPixel(52, 77)));
            }
        }

        [Theory]
        [InlineData(80, 30)]
        [InlineData(20, 90)]
        [InlineData(52, 52)]
        [InlineData(3, 52)]
        public void Roll_MapToCircle_InvertsSetValueToPosition(int x, int y)
        {
            var b = new AngleHeightButton { Size = new Size(104, 104) };
            // Each point is stored as a roll; mapping it back with radius Width / 2 - 2 = 50 must
            // give a point 2 pixels up and left of it, within one pixel of rounding. (52, 52) is
            // the centre, with amount 0, and (3, 52) lies 49 pixels left, just inside the radius.
            b.SetValueToPosition(new Point(x, y));
            Point p = b.Roll.MapToCircle(b.Width / 2d - 2);
            Assert.InRange(p.X + 2, x - 1, x + 1);
            Assert.InRange(p.Y + 2, y - 1, y + 1);
        }

        [Theory]
        [InlineData(0.3, 0)]
        [InlineData(0.5, 1)]
        [InlineData(2.0, 3)]
        [InlineData(-0.5, -1)]
        public void Angle_GetNearestEigth_RoundsToQuarterPi(double radians, int eighths)
        {
            // The angle is divided by π/4 (about 0.785) and rounded: 0.3 gives 0.38, so 0; 0.5
            // gives 0.64, so 1; 2.0 gives 2.55, so 3; -0.5 gives -0.64, so -1.
            Assert.Equal(eighths * Math.PI / 4, Angle.GetNearestEigth(radians), 9);
        }

        // The travel is 100 - 2 * thumb (78 pixels); the pointer maps to position - thumb / 2 + 1.
        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void MiniTrackers_PressAndDragSetValue_RaiseValueChanged_ShortKeepsValue(bool vertical)
        {
            MiniTracker t = vertical ? new VMiniTracker { Size = new Size(30, 100) } : new MiniTracker { Size = new Size(100, 30) };
            int changes = 0;
            t.ValueChanged += (s, e) => changes++;
            Action<int> press = p => { if (vertical) Ui.Down(t, 15, p); else Ui.Down(t, p, 15); };
            // With an 11-pixel thumb, a press at 43 maps to 43 - 11 / 2 + 1 = 39 using integer
            // halving. That is half of the 78-pixel travel, so Value is 50.
            press(43);
            Assert.Equal(50f, t.Value);
            Rectangle thumb = ((ElementInfo)Ui.Field(t, "_tracker")).Bounds;
            Assert.Equal(vertical ? new Point(5, 45) : new Point(45, 5), thumb.Location);
            // A press at the same spot changes nothing, so ValueChanged has fired only once.
            press(43);
            Assert.Equal(1, changes);
            // A drag far past the end caps Value at 100 and raises the second change.
            if (vertical) Ui.Move(t, 15, 300); else Ui.Move(t, 300, 15);
            Assert.Equal(100f, t.Value);
            Assert.Equal(2, changes);

            // A length of 22 leaves a travel of 22 - 2 * 11 = 0. A press must then keep Value at
            // 100 and raise no event.
            t.Size = vertical ? new Size(30, 22) : new Size(22, 30);
            press(0);
            Assert.Equal(100f, t.Value);
            Assert.Equal(2, changes);
        }

        [Fact]
        public void MiniTracker_ThumbState_PushedHotNormal()
        {
            var t = new MiniTracker { Size = new Size(100, 30) };
            // The state is read from the private _tracker field each time, so it reflects the
            // latest event.
            Func<ElementState> state = () => ((ElementInfo)Ui.Field(t, "_tracker")).State;
            // A move with no button held makes the thumb hot without changing the value.
            Call(t, "OnMouseMove", Ui.At(50, 15, MouseButtons.None));
            Assert.Equal(ElementState.hot, state());
            Ui.Down(t, 50, 15);
            Assert.Equal(ElementState.pushed, state());
            Ui.Up(t, 50, 15);
            // The release leaves the pointer over the thumb, so the thumb returns to hot rather
            // than normal.
            Assert.Equal(ElementState.hot, state());
            Ui.Leave(t);
            Assert.Equal(ElementState.normal, state());
        }

        [Fact]
        public void VMiniTracker_ClassicDrawing_VerticalGrooveAndThumbOnly()
        {
            var t = new VMiniTracker { Size = new Size(30, 100) };
            using (Form f = Ui.Host(t))
            using (Bitmap bmp = Ui.Render(t))
            {
                Color back = t.BackColor;
                Assert.False(Same(back, bmp.GetPixel(13, 70)));   // groove, x 13 to 16
                Assert.False(Same(back, bmp.GetPixel(5, 6)));     // thumb at (5, 6), 20 by 11
                Assert.True(Same(back, bmp.GetPixel(11, 48)));    // no horizontal groove
                Assert.True(Same(back, bmp.GetPixel(5, 70)));
            }
        }

        [Theory]
        [InlineData(ElementState.hot, ButtonState.Normal)]
        [InlineData(ElementState.pushed, ButtonState.Pushed)]
        [InlineData(ElementState.disabled, ButtonState.Inactive)]
        public void ElementInfo_ToButtonState(ElementState state, ButtonState expected)
        {
            // ButtonState has no hot member, so hot maps to Normal, while pushed and disabled map
            // to Pushed and Inactive.
            Assert.Equal(expected, new ElementInfo(state).ToButtonState());
        }

        [Fact]
        public void Rating_PressAndDragSetValue_StarsUpToValueThenDots()
        {
            var r = new Rating();
            using (Form f = Ui.Host(r))
            {
                // _sizeMax holds the width of one cell. A width of zero would collapse every cell
                // boundary checked below.
                float w = ((SizeF)Ui.Field(r, "_sizeMax")).Width;
                Assert.True(w > 0);
                // A cell counts once the pointer is past its first quarter.
                Ui.Down(r, (int)Math.Ceiling(w / 4) - 1, 5);
                Assert.Equal(0, r.Value);
                // Math.Ceiling(w / 4) is the first pixel past the quarter of cell 0, so that cell
                // counts and Value becomes 1.
                Ui.Down(r, (int)Math.Ceiling(w / 4), 5);
                Assert.Equal(1, r.Value);
                // 3.5 * w is halfway into cell 3, past its quarter, so four cells count.
                Ui.Move(r, (int)(3.5 * w), 5);
                Assert.Equal(4, r.Value);

                r.Font = new Font(FontFamily.GenericSansSerif, 12);
                r.Star = "\u2588";
                r.Dot = ".";
                // The new font and glyphs change the cell size, so w is read again before the
                // cells are measured.
                w = ((SizeF)Ui.Field(r, "_sizeMax")).Width;
                using (Bitmap bmp = Ui.Render(r))
                    for (int i = 0; i < 5; i++)
                    {
                        int dark = 0;
                        // Each cell spans i * w to (i + 1) * w; pixels with brightness below 0.3
                        // count as dark.
                        for (int x = (int)(i * w); x < (int)((i + 1) * w); x++)
                            for (int y = 0; y < r.Height; y++)
                                if (bmp.GetPixel(x, y).GetBrightness() < 0.3f) dark++;
                        // With Value 4, cells 0 to 3 show the full-block star and must be dark,
                        // and cell 4 shows the dot and must be mostly light.
                        Assert.True(i < 4 ? dark > 40 : dark < 20, "cell " + i + ": " + dark);
                    }
            }
        }

        /// <summary>
        /// The 24-bit format has no alpha channel, so every encoder receives opaque pixels of
        /// colour c.
        /// </summary>
        static Bitmap Flat(int w, int h, Color c)
        {
            var bmp = new Bitmap(w, h, PixelFormat.Format24bppRgb);
            using (Graphics g = Graphics.FromImage(bmp)) g.Clear(c);
            return bmp;
        }

        /// <summary>
        /// Returns the bytes img produces when saved in the given format.
        /// </summary>
        static byte[] Encode(Image img, ImageFormat format)
        {
            using (var ms = new MemoryStream()) { img.Save(ms, format); return ms.ToArray(); }
        }

        [Fact]
        public void CompressedImage_RoundTrips_Rectangle_Clone_RotateFlip()
        {
            var ci = new CompressedImage { Image = Flat(8, 6, Color.Red) };
            Assert.Equal(0x89, ci.Blob[0]);   // PNG
            Assert.Equal(new Rectangle(0, 0, 8, 6), ci.ImageRectangle);
            // Base64 and Blob both rebuild the image: the Base64 round trip keeps the bytes
            // identical, and the Blob round trip decodes back to red.
            var fromBase64 = new CompressedImage { Base64 = ci.Base64 };
            var fromBlob = new CompressedImage { Blob = ci.Blob };
            Assert.Equal(ci.Blob, fromBase64.Blob);
            Assert.True(Same(Color.Red, ((Bitmap)fromBlob.Image).GetPixel(3, 3)));

            ci.Right = 20;
            ci.Bottom = 10;
            // Right 20 and Bottom 10 with an 8 by 6 image place it at (20 - 8, 10 - 6) = (12, 4),
            // keeping its size.
            Assert.Equal(new Rectangle(12, 4, 8, 6), ci.ScaleRectangle);
            ci.ResetSize();
            Assert.Equal(new Rectangle(0, 0, 8, 6), ci.ScaleRectangle);

            CompressedImage copy = ci.Clone();
            // The clone holds its own Image object but equal bytes and the same placement.
            Assert.NotSame(ci.Image, copy.Image);
            Assert.Equal(ci.Blob, copy.Blob);
            Assert.Equal(ci.ScaleRectangle, copy.ScaleRectangle);

            // Rotating the copy by 90 degrees swaps it to 6 by 8, while the original stays 8 by 6.
            copy.RotateFlip(RotateFlipType.Rotate90FlipNone);
            Assert.Equal(new Rectangle(0, 0, 6, 8), copy.ImageRectangle);
            Assert.Equal(0x89, copy.Blob[0]);   // PNG, as the image is stored elsewhere
            Assert.Equal(new Rectangle(0, 0, 8, 6), ci.ImageRectangle);
            var clear = new CompressedImage { Image = new Bitmap(4, 2) };   // transparent
            Assert.Equal(new Rectangle(0, 0, 4, 2), clear.ImageRectangle);
            clear.RotateFlip(RotateFlipType.Rotate90FlipNone);
            // After rotation the 4 by 2 image is 2 by 4; pixel (1, 3), decoded from the stored
            // bytes, must still have alpha 0.
            Assert.Equal(0, ((Bitmap)new CompressedImage { Blob = clear.Blob }.Image).GetPixel(1, 3).A);

            // Clearing Image empties Blob but leaves the reset ScaleRectangle of 8 by 6 in place.
            ci.Image = null;
            Assert.Null(ci.Image);
            Assert.Empty(ci.Blob);
            Assert.Equal(new Rectangle(0, 0, 8, 6), ci.ScaleRectangle);
        }

        // Bytes over 40% of width * height * bytes per pixel are re-encoded as PNG.
        [Fact]
        public void CompressedImage_ReencodesOnlyPoorlyCompressedBytes()
        {
            // 40 by 40 at 3 bytes per pixel is 4800 bytes, so the limit is 1920. A flat blue JPEG
            // falls far below it and is kept byte for byte. A BMP stores all 4800 pixel bytes plus
            // a header, so it exceeds the limit and is stored as PNG.
            Bitmap bmp = Flat(40, 40, Color.Blue);
            byte[] jpeg = Encode(bmp, ImageFormat.Jpeg);
            Assert.Equal(jpeg, new CompressedImage { Blob = jpeg }.Blob);
            byte[] stored = new CompressedImage { Blob = Encode(bmp, ImageFormat.Bmp) }.Blob;
            Assert.Equal(0x89, stored[0]);
        }

        [Fact]
        public void WrapLabel_WrapsTextAtItsWidthAndRepaintsNewText()
        {
            // The width stays fixed at 60 and the height follows the wrapped text.
            var label = new WrapLabel { Width = 60 };
            using (Ui.Host(label))
            {
                label.Text = "One";
                // The height for one short word is the one-line baseline the other heights are
                // compared with.
                int line = label.Height, repaints = 0;
                label.Text = "One two three four five six";
                Assert.True(label.Height > line);
                label.Text = "Two";
                Assert.Equal(line, label.Height);
                // The handler is attached only after the height changes, so it counts repaints
                // from the last assignment alone.
                label.Invalidated += (s, e) => repaints++;
                label.Text = "Six";   // same height: no resize, but the new text is painted
                Assert.Equal(line, label.Height);
                Assert.True(repaints > 0);
            }
        }

        /// <summary>
        /// The extension picks the format regardless of case (.JPG). An unknown or missing
        /// extension yields a file whose first byte is 'B', as in a bitmap.
        /// </summary>
        [Theory]
        [InlineData("a.JPG", 0xFF)]
        [InlineData("a.gif", (int)'G')]
        [InlineData("a.png", 0x89)]
        [InlineData("a.xyz", (int)'B')]
        [InlineData("noext", (int)'B')]
        public void CompressedImage_FileSaveByExtension_FileLoad(string name, int firstByte)
        {
            // Each case gets a unique folder, removed recursively in finally even when an
            // assertion fails.
            string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(dir);
            try
            {
                string path = Path.Combine(dir, name);
                new CompressedImage { Image = Flat(8, 6, Color.Lime) }.FileSave(path);
                Assert.Equal(firstByte, File.ReadAllBytes(path)[0]);
                var ci = new CompressedImage();
                ci.FileLoad(path);
                Assert.Equal(new Rectangle(0, 0, 8, 6), ci.ImageRectangle);
                // Checking only that green is above 200 tolerates colour shifts from lossy or
                // palette formats.
                Assert.True(((Bitmap)ci.Image).GetPixel(4, 3).G > 200);
            }
            finally { Directory.Delete(dir, true); }
        }

        [Fact]
        public void VerticalTabControl_OwnerDrawnLeftTabs_SelectedJoined_CustomDrawAfterEachTab()
        {
            var tc = new VerticalTabControl { Size = new Size(300, 150) };
            tc.TabPages.Add("One");
            tc.TabPages.Add("Two");
            tc.TabPages.Add("Three");
            // ItemSize is not serialized while it keeps its default.
            Assert.False(TypeDescriptor.GetProperties(tc)["ItemSize"].ShouldSerializeValue(tc));
            tc.TabSize = new Size(110, 24);
            // TabSize is given as 110 by 24, and ItemSize holds the same values swapped.
            Assert.Equal(new Size(24, 110), tc.ItemSize);
            using (Form f = Ui.Host(tc))
            {
                Assert.Equal(TabAlignment.Left, tc.Alignment);
                Assert.Equal(TabDrawMode.OwnerDrawFixed, tc.DrawMode);
                Rectangle r0 = tc.GetTabRect(0), r1 = tc.GetTabRect(1);
                int x0 = r0.Right, y0 = r0.Top + r0.Height / 2, y1 = r1.Top + r1.Height / 2;
                Ui.Render(tc).Dispose();   // paints with the default white brush
                tc.TabBackColor = Color.Red;
                var drawn = new System.Collections.Generic.List<int>();
                // The handler records each index and draws a 4 by 4 blue square at x 20, two
                // pixels below each tab's top. The recorded order must be 0, 1, 2.
                tc.CustomDrawTab += (g, i) => { drawn.Add(i); g.FillRectangle(Brushes.Blue, 20, tc.GetTabRect(i).Top + 2, 4, 4); };
                using (Bitmap bmp = Ui.Render(tc))
                {
                    Assert.Equal(new[] { 0, 1, 2 }, drawn);
                    Assert.True(Same(Color.Blue, bmp.GetPixel(21, r1.Top + 3)));
                    // ItemSize.Height, 110, is the tab column width, so x 130 lies inside the
                    // page.
                    Assert.True(Same(Color.Red, bmp.GetPixel(tc.ItemSize.Height + 20, 60)));   // page
                    // The selected tab is red right at its Right edge, where it meets the page.
                    // Tab 1, which is not selected, is not red near its right edge.
                    Assert.True(Same(Color.Red, bmp.GetPixel(x0, y0)));    // selected tab, widened
                    Assert.False(Same(Color.Red, bmp.GetPixel(r1.Right - 5, y1)));
                }
                // In the Plastic style, 5 pixels inside the selected tab's edge is no longer plain
                // red.
                tc.RenderStyle = VerticalTabControl.RenderStyles.Plastic;
                using (Bitmap bmp = Ui.Render(tc))
                    Assert.False(Same(Color.Red, bmp.GetPixel(x0 - 5, y0)));
            }
        }

        [Fact]
        public void VerticalTabControl_TabImage_KeyBeforeIndex()
        {
            var images = new ImageList { ImageSize = new Size(8, 8) };
            images.Images.Add("blue", Flat(8, 8, Color.Blue));
            images.Images.Add("lime", Flat(8, 8, Color.Lime));
            var tc = new VerticalTabControl { Size = new Size(300, 150), ImageList = images };
            // Tab One has both index 0 (blue) and key "lime"; the key must win. Tab Two has only
            // the index, and tab Three has neither.
            tc.TabPages.Add(new TabPage("One") { ImageIndex = 0, ImageKey = "lime" });
            tc.TabPages.Add(new TabPage("Two") { ImageIndex = 0 });
            tc.TabPages.Add(new TabPage("Three"));
            using (Form f = Ui.Host(tc))
            using (Bitmap bmp = Ui.Render(tc))
            {
                // Samples x 9 at the vertical middle of tab i.
                Func<int, Color> image = i => bmp.GetPixel(9, tc.GetTabRect(i).Top + tc.GetTabRect(i).Height / 2);
                Assert.True(Same(Color.Lime, image(0)));
                Assert.True(Same(Color.Blue, image(1)));
                Assert.False(Same(Color.Blue, image(2)) || Same(Color.Lime, image(2)));
            }
        }

        [Fact]
        public void NullableCalendarHost_PickedDateRaisesDateSelected_SelectionStartIsTheCalendars()
        {
            var host = new NullableCalendarHost();
            var picked = new System.Collections.Generic.List<DateTime>();
            host.DateSelected += (s, e) => picked.Add(e.Start);
            using (Form f = Ui.Host(host))
            {
                var cal = (MonthCalendar)Ui.Field(host, "calendar");
                // The scan moves down from the top until x 60 hits a day cell, so the test does
                // not depend on the header height.
                int y = 0;
                while (cal.HitTest(60, y).HitArea != MonthCalendar.HitArea.Date) y++;
                DateTime day = cal.HitTest(60, y).Time;
                Ui.Down(cal, 60, y);
                Ui.Up(cal, 60, y);
                Assert.Equal(new[] { day }, picked);
                // SelectionStart is forwarded both ways to the calendar held in the private
                // calendar field.
                Assert.Equal(day, host.SelectionStart);
                host.SelectionStart = day.AddDays(3);
                Assert.Equal(day.AddDays(3), cal.SelectionStart);
            }
        }

        /// <summary>
        /// A bare nested control lets the designer attribute be checked apart from any real
        /// control.
        /// </summary>
        [Designer(typeof(SquaredControlDesigner))]
        public class Squared : Control { }

        [Fact]
        public void SquaredControlDesigner_OnlyRightEdgeSizeable()
        {
            using (var surface = new DesignSurface(typeof(Form)))
            {
                var host = (IDesignerHost)surface.GetService(typeof(IDesignerHost));
                // CreateComponent sites the control on the design surface, so GetDesigner returns
                // the designer named in its attribute.
                var c = (Control)host.CreateComponent(typeof(Squared));
                ((Form)host.RootComponent).Controls.Add(c);
                var designer = Assert.IsType<SquaredControlDesigner>(host.GetDesigner(c));
                // Masking with AllSizeable leaves only RightSizeable, while Moveable stays set.
                Assert.Equal(SelectionRules.RightSizeable, designer.SelectionRules & SelectionRules.AllSizeable);
                Assert.True((designer.SelectionRules & SelectionRules.Moveable) != 0);
            }
        }
    }
}
