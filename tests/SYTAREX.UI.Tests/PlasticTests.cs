/*
 * Tests for the Plastic controls and gallery lists send presses, clicks, moves and wheel turns
 * through Ui calls, then check events, state flags, layout positions and pixels. Many drawing
 * checks compare one pixel with the matching cell of a resource strip image. Others compare whole
 * bitmaps with SameImage against Face, which applies a state to a fresh 60-wide ToolButton. The
 * designer test builds a DesignSurface, and the WndProc test relies on a Timer firing while a
 * message box blocks, so these tests need a running Windows Forms environment.
 */
using System;
using System.ComponentModel.Design;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using SYTAREX.UI.Plastic;
using SYTAREX.UI.Plastic.Gallery;
using Xunit;

namespace SYTAREX.UI.Tests
{
    public class PlasticTests
    {
        /// <summary>
        /// Loops over a's size only, so b must be at least as large, or GetPixel throws. Returns
        /// false at the first pixel that differs.
        /// </summary>
        static bool SameImage(Bitmap a, Bitmap b)
        {
            for (int x = 0; x < a.Width; x++)
                for (int y = 0; y < a.Height; y++)
                    if (a.GetPixel(x, y) != b.GetPixel(x, y)) return false;
            return true;
        }

        /// <summary>
        /// Builds a fresh 60-wide button, lets the caller set its state, and returns the bitmap
        /// from Ui.Render.
        /// </summary>
        static Bitmap Face(Action<ToolButton> state)
        {
            var b = new ToolButton { Width = 60 };
            state(b);
            return Ui.Render(b);
        }

        [Fact]
        public void ToolButton_ClickToggleAndRightClick()
        {
            // For a toggle button, Checked flips before Click is raised, so the handler already
            // sees true.
            var b = new ToolButton { ButtonType = ToolButton.ToolButtonType.Toggle };
            bool checkedInClick = false; int clicks = 0, right = 0;
            b.Click += (s, e) => { clicks++; checkedInClick = b.Checked; };
            b.RightClick += (s, e) => right++;
            Ui.Click(b, 5, 5);
            Assert.Equal(1, clicks);
            Assert.True(checkedInClick);
            // A right-button click raises only RightClick.
            Ui.Click(b, 5, 5, MouseButtons.Right);
            Assert.Equal(1, right);
            Assert.Equal(1, clicks);
            b.PerformClick();   // reuses the last press: still the right button
            Assert.Equal(2, right);
            // A new left press and release replaces the remembered button, so PerformClick raises
            // Click again.
            Ui.Down(b, 5, 5); Ui.Up(b, 5, 5);
            b.PerformClick();
            Assert.Equal(2, clicks);
        }

        [Fact]
        public void ToolButton_DropDownMenuOpensOnPressAndShowsCheckedUntilClosed()
        {
            var menu = new ContextMenuStrip();
            menu.Items.Add("One");
            var b = new ToolButton { DropDownMenu = menu, Width = 60 };
            bool before = false;
            // BeforeDropDownMenu runs on the press, before the menu is shown.
            b.BeforeDropDownMenu += (s, e) => before = true;
            using (var f = Ui.Host(b))
            {
                Bitmap idle = Ui.Render(b);
                Ui.Down(b, 5, 5);
                Assert.True(before);
                Assert.True(menu.Visible);
                Bitmap open = Ui.Render(b);
                // While the menu is open, the button must look exactly like one with an arrow and
                // Checked set.
                Assert.True(SameImage(open, Face(x => { x.ShowArrow = true; x.Checked = true; })));
                menu.Close();
                // DoEvents lets the queued close be handled before the face is compared with the
                // idle image again.
                Application.DoEvents();
                Assert.True(SameImage(Ui.Render(b), idle));
            }
        }

        [Fact]
        public void ToolButton_OnArrowOpensOnlyFromTheArrowZone()
        {
            var content = new Panel { Size = new Size(80, 40) };
            var b = new ToolButton { DropDownControl = content, DropArrowBehaviour = ToolButton.ToolButtonDropStyle.OnArrow, Width = 60 };
            int clicks = 0;
            b.Click += (s, e) => clicks++;
            using (var f = Ui.Host(b))
            {
                // ArrowX is 60 - 10 = 50: the zone starts at 46.
                Ui.Click(b, 20, 5);
                Assert.Equal(1, clicks);
                Assert.False(content.Parent.Visible);
                // A click inside the zone opens the popup and raises no Click.
                Ui.Click(b, 47, 5);
                Assert.Equal(1, clicks);
                Assert.True(content.Parent.Visible);
                // The popup opens at the button's bottom-left corner, in screen coordinates.
                Assert.Equal(b.PointToScreen(new Point(0, b.Height)), content.Parent.Location);
                b.CloseDropDown();
                Application.DoEvents();
                Assert.False(content.Parent.Visible);
                b.DropDownMenu = null;   // no menu: the drop-down control keeps its popup
                Ui.Click(b, 47, 5);
                Assert.True(content.Parent.Visible);
                b.CloseDropDown();
            }
        }

        [Fact]
        public void ToolButton_AutoSizeAndPosition()
        {
            var glyph = new Bitmap(16, 16);
            var b = new ToolButton { AutoSize = true };
            b.Image = glyph;
            // A 16-pixel image gives a minimum width of 6 + 16 + 3 = 25 and a height of 22. The
            // arrow adds 8, and a caption widens the button further.
            Assert.Equal(new Size(6 + 16 + 3, 22), b.MinimumSize);
            b.ShowArrow = true;
            Assert.Equal(6 + 16 + 3 + 8, b.MinimumSize.Width);
            b.Text = "Caption";
            Assert.True(b.MinimumSize.Width > 6 + 16 + 3 + 8);

            var first = new ToolButton { Left = 10, Width = 40, ButtonStyle = ToolButton.ToolButtonStyle.RowStart };
            var second = new ToolButton();
            // A RowStart button at 10 with width 40 places the next button right after it, at 50.
            // After a RowEnd there is a 6-pixel gap, so the next button is at 56.
            second.Position(first);
            Assert.Equal(50, second.Left);
            first.ButtonStyle = ToolButton.ToolButtonStyle.RowEnd;
            second.Position(first);
            Assert.Equal(56, second.Left);
        }

        [Fact]
        public void ToolButton_DisabledAndInvisibleBackgrounds()
        {
            Bitmap plain = Face(x => x.BackgroundStyle = ToolButton.ToolButtonBackground.Normal);
            Bitmap invisible = Face(x => x.BackgroundStyle = ToolButton.ToolButtonBackground.Invisible);
            Bitmap disabled = Face(x => x.Enabled = false);
            Bitmap disabledBare = Face(x => { x.Enabled = false; x.ShowDisabledBackground = false; });
            Assert.False(SameImage(plain, invisible));
            Assert.False(SameImage(plain, disabled));
            Assert.False(SameImage(disabled, disabledBare));
            // An invisible background paints the same as a disabled button without its disabled
            // background, so neither draws a background.
            Assert.True(SameImage(invisible, disabledBare));
        }

        [Fact]
        public void Dock_LayoutToolsPlacesButtonsLeftToRight()
        {
            var dock = new Plastic.Dock { Width = 300 };
            var a = new ToolButton { Left = 100, Top = 3, Width = 30, ButtonStyle = ToolButton.ToolButtonStyle.RowStart };
            var b = new ToolButton { Left = 10, Top = 3, Width = 40, ButtonStyle = ToolButton.ToolButtonStyle.RowFull };
            var c = new ToolButton { Left = 200, Top = 3, Width = 30 };
            var right = new ToolButton { Left = 250, Top = 3, Anchor = AnchorStyles.Right | AnchorStyles.Top };
            var twin = new ToolButton { Left = 100, Top = 3, Width = 30, ButtonStyle = ToolButton.ToolButtonStyle.RowMiddle };   // same Left as a: after a, as in Controls
            dock.Controls.AddRange(new Control[] { a, b, c, right, twin });
            // Buttons are laid out in order of Left from x 3: b first, then a after a 6-pixel gap
            // (3 + 40 + 6 = 49). twin shares a's Left, follows it in Controls order and abuts it,
            // and c abuts twin. The right-anchored button keeps its Left of 250.
            dock.LayoutTools();
            Assert.Equal(3, b.Left);
            Assert.Equal(3 + 40 + 6, a.Left);
            Assert.Equal(a.Right, twin.Left);
            Assert.Equal(twin.Right, c.Left);
            Assert.Equal(250, right.Left);
        }

        [Fact]
        public void Dock_PaintsPlasticGradientAndSeparator()
        {
            var dock = new Plastic.Dock { Size = new Size(50, 30), ColorFrom = Color.Red, ColorTo = Color.Blue };
            Bitmap gradient = Ui.Render(dock);
            // The gradient runs from ColorFrom at the top to ColorTo at the bottom.
            Assert.True(gradient.GetPixel(10, 1).R > 200);
            Assert.True(gradient.GetPixel(10, 28).B > 200);
            dock.ShowSeperator = true;
            // The separator has no effect until the dock is docked to the top.
            Assert.Equal(gradient.GetPixel(10, 29), Ui.Render(dock).GetPixel(10, 29));   // not docked top
            dock.Dock = DockStyle.Top;
            dock.Size = new Size(50, 30);
            // Once docked to the top and sized 50 by 30, the bottom row is black.
            Assert.Equal(Color.FromArgb(0, 0, 0), Ui.Render(dock).GetPixel(10, 29));
            dock.Plastic = true;
            Bitmap plastic = Ui.Render(dock);
            // In the plastic style, the top row is SlateGray and the body follows the
            // PlasticDockBG resource within 15 on blue.
            Assert.Equal(Color.SlateGray.ToArgb(), plastic.GetPixel(10, 0).ToArgb());
            Color bar = Properties.Resources.PlasticDockBG.GetPixel(0, 30);
            Assert.InRange(plastic.GetPixel(10, 10).B, bar.B - 15, bar.B + 15);
        }

        [Fact]
        public void CustomButton_DrawsTheCellOfItsState()
        {
            var b = new CustomButton();
            Bitmap strip = Properties.Resources.CustomButton;
            // The default strip holds five 22-pixel cells, sampled 2 pixels in.
            Func<int, Color> cell = i => strip.GetPixel(2, i * 22 + 2);
            // The cells in order are normal, hot, pressed, checked and disabled: checked gives
            // cell 3, entering gives 1, pressing gives 2, and disabled wins over all.
            Assert.Equal(cell(0), Ui.Render(b).GetPixel(2, 2));
            b.Checked = true;
            Assert.Equal(cell(3), Ui.Render(b).GetPixel(2, 2));
            Ui.Enter(b);
            Assert.Equal(cell(1), Ui.Render(b).GetPixel(2, 2));
            Ui.Down(b, 2, 2);
            Assert.Equal(cell(2), Ui.Render(b).GetPixel(2, 2));
            b.Enabled = false;
            Assert.Equal(cell(4), Ui.Render(b).GetPixel(2, 2));
            b.ButtonImage = new Bitmap(30, 100);
            // The size comes from the strip: 30 wide and 100 / 5 = 20 high.
            Assert.Equal(new Size(30, 20), b.Size);
            b.ButtonImage = null;   // sized as the default strip it falls back to
            Assert.Equal(new Size(strip.Width, strip.Height / 5), b.Size);
        }

        [Fact]
        public void LockBar_PressAndReleaseOnTheLockToggle()
        {
            var bar = new LockBar();   // 90x109: the lock is at (76, 47) 14x15 on the right
            int changed = 0;
            bar.Changed += (s, e) => changed++;
            // A press and release both on the lock toggle Checked and raise Changed once.
            Ui.Down(bar, 80, 50); Ui.Up(bar, 80, 50);
            Assert.True(bar.Checked);
            Assert.Equal(1, changed);
            // A release away from the lock leaves Checked and the count unchanged.
            Ui.Down(bar, 80, 50); Ui.Up(bar, 20, 50);
            Assert.True(bar.Checked);
            Assert.Equal(1, changed);
            // Moving the lock to the left makes the old spot inert; a click at x 5 toggles it
            // back.
            bar.LockSide = LockBar.LockSides.Left;
            Ui.Down(bar, 80, 50); Ui.Up(bar, 80, 50);
            Assert.Equal(1, changed);
            Ui.Down(bar, 5, 50); Ui.Up(bar, 5, 50);
            Assert.False(bar.Checked);
            Assert.Equal(2, changed);
        }

        [Fact]
        public void LockBar_DrawsTheCellOfItsState()
        {
            var bar = new LockBar();
            Bitmap strip = Properties.Resources.LockButton;
            // The lock cells are 15 pixels high. (83, 54) is 7 pixels into the lock at (76, 47),
            // matching the (7, 7) offset sampled in each cell.
            Func<int, Color> cell = i => strip.GetPixel(7, i * 15 + 7);
            Assert.Equal(cell(0), Ui.Render(bar).GetPixel(83, 54));
            // The cells in order are normal, hot, hot while checked, and checked with the pointer
            // away.
            Ui.Move(bar, 80, 50);
            Assert.Equal(cell(1), Ui.Render(bar).GetPixel(83, 54));
            bar.Checked = true;
            Assert.Equal(cell(2), Ui.Render(bar).GetPixel(83, 54));
            Ui.Move(bar, 20, 50);
            Assert.Equal(cell(3), Ui.Render(bar).GetPixel(83, 54));
        }

        [Fact]
        public void PictureButton_FramesGlyphCaptionAndAutoSize()
        {
            var b = new PictureButton { Size = new Size(40, 30), BackColor = Color.White, Picture = MakeGlyph(Color.Green) };
            Bitmap strip = Properties.Resources.PlasticPictureButtonBG;
            // When idle, the frame shows BackColor. Entering uses the strip's top cell, and
            // pressing uses the cell at row 67.
            Assert.Equal(Color.White.ToArgb(), Ui.Render(b).GetPixel(1, 1).ToArgb());
            Ui.Enter(b);
            Assert.Equal(strip.GetPixel(1, 1), Ui.Render(b).GetPixel(1, 1));
            Ui.Down(b, 5, 5);
            Bitmap pressed = Ui.Render(b);
            Assert.Equal(strip.GetPixel(1, 67), pressed.GetPixel(1, 1));
            // The green glyph is drawn at the centre, (20, 15).
            Assert.Equal(Color.Green.ToArgb(), pressed.GetPixel(20, 15).ToArgb());
            b.Enabled = false;
            Bitmap disabled = Ui.Render(b);
            // When disabled, the glyph is no longer plain green and the frame returns to
            // BackColor.
            Assert.NotEqual(Color.Green.ToArgb(), disabled.GetPixel(20, 15).ToArgb());
            Assert.Equal(Color.White.ToArgb(), disabled.GetPixel(1, 1).ToArgb());

            b.AutoSize = true;
            b.Caption = "Caption";
            // AutoSize with a caption widens the button past the glyph width, with a minimum
            // height of 23.
            Assert.True(b.MinimumSize.Width > 6 + 16 + 3);
            Assert.Equal(23, b.MinimumSize.Height);
        }

        /// <summary>
        /// Returns a 16 by 16 bitmap filled with c.
        /// </summary>
        static Bitmap MakeGlyph(Color c)
        {
            var glyph = new Bitmap(16, 16);
            using (var g = Graphics.FromImage(glyph)) g.Clear(c);
            return glyph;
        }

        [Fact]
        public void PictureButton_DesignerSizesFromTheRightEdgeOnly()
        {
            using (var surface = new DesignSurface(typeof(UserControl)))
            {
                var host = (IDesignerHost)surface.GetService(typeof(IDesignerHost));
                var button = (PictureButton)host.CreateComponent(typeof(PictureButton));
                var designer = (ControlDesigner)host.GetDesigner(button);
                // PictureButton reuses the Misc designer, so only its right edge can be resized.
                Assert.IsType<Misc.SquaredControlDesigner>(designer);
                SelectionRules rules = designer.SelectionRules;
                Assert.Equal(SelectionRules.RightSizeable, rules & SelectionRules.AllSizeable);
            }
        }

        [Fact]
        public void PlasticMenuStrip_RendererFontAndShowButtonAlways()
        {
            var strip = new PlasticMenuStrip { Size = new Size(120, 24) };
            Assert.IsType<PlasticToolStripRenderer>(strip.Renderer);
            Assert.True(strip.ClickThrough);
            string[] fonts = { "Calibri", "Segoe UI", "Arial Unicode MS", "Tahoma" };
            Font best = PlasticMenuStrip.BestMenuUnicodeFont();
            // A font whose family is not installed comes back under a substitute name, so a match
            // on Name shows which family is installed; Tahoma's resolved name is the fallback.
            string installed = fonts.FirstOrDefault(n => new Font(n, 10).Name == n);
            Assert.Equal(installed ?? new Font("Tahoma", 10).Name, best.Name);
            Assert.Equal(FontStyle.Bold, best.Style);

            strip.Items.Add(new ToolStripButton("Item") { AutoSize = false, Size = new Size(40, 20) });
            using (var f = Ui.Host(strip))
            {
                // Points 20 pixels right and 2 pixels down inside the item's bounds.
                Point inItem = new Point(strip.Items[0].Bounds.X + 20, strip.Items[0].Bounds.Y + 2);
                Bitmap bare = Ui.Render(strip);
                strip.ShowButtonAlways = true;
                Assert.True(strip.ShowButtonAlways);
                // With ShowButtonAlways set, the item's button is painted even without hover.
                Assert.NotEqual(bare.GetPixel(inItem.X, inItem.Y), Ui.Render(strip).GetPixel(inItem.X, inItem.Y));
            }
        }

        [Fact]
        public void PlasticMenuStrip_ExceptionInWndProcGoesToErrorMessage()
        {
            // Suppressed highlighting reads TopLevelControl, which a strip on no form lacks.
            var strip = new PlasticMenuStrip { SuppressHighlighting = true };
            string shown = null;
            // Every 200 ms the timer looks for the message box form, collects its private string
            // fields, stops itself and closes the form so that Invoke can return.
            var timer = new Timer { Interval = 200 };
            timer.Tick += (s, e) =>
            {
                foreach (Form f in Application.OpenForms)
                {
                    if (!f.GetType().FullName.Contains("MessageBox")) continue;
                    // Mono's message box paints its text: read it from the form's string fields.
                    foreach (var fi in f.GetType().GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic))
                        if (fi.FieldType == typeof(string)) shown += fi.GetValue(f);
                    timer.Stop();
                    f.Close();
                    return;
                }
            };
            timer.Start();
            object[] m = { Message.Create(strip.Handle, 0x0200, IntPtr.Zero, IntPtr.Zero) };
            // WndProc is protected, so it is invoked through reflection with the message built on
            // the strip's handle.
            typeof(PlasticMenuStrip).GetMethod("WndProc", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(strip, m);
            Assert.Contains("support@vendor.example", shown);
        }

        [Fact]
        public void GalleryItem_HeightIsTextOrPaddedImage()
        {
            var item = new GalleryItem("k", "Caption", "Description") { Width = 200 };
            // Without an image, the height comes from the text.
            Assert.True(item.Client.Height > 12);
            item.ImagePad = new Size(2, 30);
            item.Image = MakeGlyph(Color.Green);
            // ImagePad (2, 30) around a 16-pixel image gives 16 + 2 * 30 = 76.
            Assert.Equal(16 + 60, item.Client.Height);
        }

        [Fact]
        public void GalleryList_StacksItemsAtItsWidthPaintsAndClickSelects()
        {
            var list = new GalleryList { Size = new Size(200, 300), SeperatorColor = Color.Red };
            GalleryItem a = new GalleryItem("a", "First", "Description");
            GalleryItem b = new GalleryItem("b", "Second", "Description", MakeGlyph(Color.Green)) { ImagePad = new Size(2, 30) };
            list.Items.AddRange(new[] { a, b });
            GalleryItem picked = null; int events = 0;
            list.ItemSelected += (s, e) => { events++; picked = list.SelectedItem; };
            // The real pointer, left anywhere by another test, must not hover an item.
            Cursor.Position = new Point(0, 0);
            using (Ui.Host(list))
            {
                Bitmap plain = Ui.Render(list);
                // Items stack at the full 200-pixel width, and b is 76 high.
                Assert.Equal(new Rectangle(0, 0, 200, a.Client.Height), a.Client);
                Assert.Equal(new Rectangle(0, a.Client.Bottom, 200, 76), b.Client);
                Assert.Equal(Color.White.ToArgb(), plain.GetPixel(150, b.Client.Top + 40).ToArgb());
                // The glyph sits 30 pixels down from b's top, so y + 35 falls inside it. a's
                // bottom row is the red separator.
                Assert.Equal(Color.Green.ToArgb(), plain.GetPixel(5, b.Client.Top + 35).ToArgb());
                Assert.Equal(Color.Red.ToArgb(), plain.GetPixel(150, a.Client.Bottom - 1).ToArgb());
                // Hovering over a turns its background away from white.
                Ui.Move(list, 100, 5);
                Assert.NotEqual(Color.White.ToArgb(), Ui.Render(list).GetPixel(150, 5).ToArgb());

                // A click on b selects it and raises ItemSelected once.
                Ui.Click(list, 100, b.Client.Top + 5);
                Assert.Equal(1, events);
                Assert.Same(b, picked);
                Ui.Leave(list);
                Bitmap selected = Ui.Render(list);
                // After the pointer leaves, the selected b is RoyalBlue and a is white again.
                Assert.Equal(Color.RoyalBlue.ToArgb(), selected.GetPixel(150, b.Client.Top + 40).ToArgb());
                Assert.Equal(Color.White.ToArgb(), selected.GetPixel(150, 5).ToArgb());

                // At 50 pixels high the items overflow, so the scroll bar in _scroll shows and the
                // items narrow.
                list.Height = 50;
                Ui.Render(list);
                Assert.True(((Control)Ui.Field(list, "_scroll")).Visible);
                Assert.True(b.Client.Width < 200);
            }
        }

        [Fact]
        public void BlockList_LaysOutSelectsAndScrolls()
        {
            var list = new BlockList { Size = new Size(200, 100) };
            for (int i = 0; i < 5; i++)
                list.Items.Add(new BlockListItem("Title " + i, "Description", i.ToString()));
            BlockListItem picked = null; int events = 0;
            list.ItemSelected += (s, e) => { events++; picked = list.SelectedItem; };
            using (var f = Ui.Host(list))
            {
                Ui.Render(list);
                // Blocks stack without overlap and span most of the 200-pixel width.
                Assert.True(list.Items[1]._rectBlock.Top >= list.Items[0]._rectBlock.Bottom);
                Assert.True(list.Items[0]._rectBlock.Width > 150);
                Ui.Down(list, 20, list.Items[1]._rectBlock.Top + 5);
                Assert.Equal(1, events);
                Assert.Same(list.Items[1], picked);
                // Selection is exclusive: picking item 0 clears item 1.
                Ui.Down(list, 20, list.Items[0]._rectBlock.Top + 5);
                Assert.True(list.Items[0]._IsSelected);
                Assert.False(list.Items[1]._IsSelected);

                // A wheel delta of -120 scrolls down, so OffsetY grows.
                Ui.Call(list, "OnMouseWheel", Ui.At(20, 20, MouseButtons.None, -120));
                Assert.True(list.OffsetY > 0);
                // BlockOnScreen shifts the block by OffsetY, giving the on-screen point used to
                // press item 3.
                int top = list.Items[3].BlockOnScreen(list.OffsetY).Top + 5;
                Ui.Down(list, 20, top);
                Assert.Same(list.Items[3], list.SelectedItem);
            }
        }
    }
}
