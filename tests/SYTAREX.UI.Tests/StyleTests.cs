/*
 * Tests the style editors: the colour palette with its alpha slider and None label, the symbol
 * combo and picker, the nine-cell alignment grid, and the line-style and line-end menu buttons.
 * Each test drives pointer input at chosen pixel positions and then checks the selected values,
 * how often and in what order change events fire, where popups and menus open and whether they
 * close, and rendered pixels. Palette tests open the palette inside a Popup so they can check that
 * a pick closes it.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using SYTAREX.UI.Popups;
using SYTAREX.UI.Style;
using Xunit;

namespace SYTAREX.UI.Tests
{
    public class StyleTests
    {
        /// <summary>
        /// Casts the result for the named private field to T; a wrong type throws and fails the
        /// test.
        /// </summary>
        static T F<T>(object o, string name) { return (T)Ui.Field(o, name); }
        /// <summary>
        /// The palette's private alpha slider.
        /// </summary>
        static StyleLevelSlider Al(sytarexColorPickerPalette p) { return F<StyleLevelSlider>(p, "Alpha"); }

        /// <summary>
        /// Opens a palette showing both the alpha slider and None inside a Popup anchored to a
        /// hosted button; DoEvents lets the popup finish showing before the caller asserts. The
        /// form is returned so the caller disposes it.
        /// </summary>
        static (Form, sytarexColorPickerPalette, Popup) PalettePopup()
        {
            Button anchor = new Button();
            Form f = Ui.Host(anchor);
            sytarexColorPickerPalette pal = new sytarexColorPickerPalette { ShowAlpha = true, ShowNone = true };
            Popup popup = new Popup(pal);
            popup.Show(anchor);
            Application.DoEvents();
            return (f, pal, popup);
        }

        [Fact]
        public void Palette_HoverPreviewsLeaveAndClickPicksAndCloses()
        {
            var (f, pal, popup) = PalettePopup();
            using (f)
            {
                PictureBox pic = F<PictureBox>(pal, "picPalette");
                string log = "";
                pal.MoveOverColor += (s, e) => log += "over ";
                pal.MoveOutColor += (s, e) => log += "out ";
                // Records whether the popup is still open when Changed fires.
                pal.Changed += (s, e) => log += "changed:" + popup.Visible + " ";
                Ui.Move(pic, 120, 50);
                Color under = ((Bitmap)pic.Image).GetPixel(120, 50);
                // The preview is the hovered palette pixel made opaque: same RGB, alpha 255.
                Assert.Equal(Color.FromArgb(255, under).ToArgb(), pal.PreviewColor.ToArgb());
                // the alpha slider's track is repainted in the hovered colour, opaque at its left
                Color track = Al(pal).GradientImage.GetPixel(0, 4);
                // A summed channel difference under 8 allows for rounding in the slider's gradient
                // at its left edge.
                Assert.True(Math.Abs(track.R - under.R) + Math.Abs(track.G - under.G) + Math.Abs(track.B - under.B) < 8, track.ToString());
                Ui.Leave(pic);
                Ui.Click(pic, 120, 50);
                // Move, leave, then the click's own over before Changed, with the popup still open
                // while Changed runs.
                Assert.Equal("over out over changed:True ", log);
                Assert.False(popup.Visible);
            }
        }

        [Fact]
        public void Palette_NoneClearsColourResetsSliderAndCloses()
        {
            var (f, pal, popup) = PalettePopup();
            using (f)
            {
                pal.SelectedColor = Color.Red;
                Al(pal).Value = 100;
                bool changed = false;
                // True only if the colour is empty and the slider back at 0 by the time Changed
                // fires.
                pal.Changed += (s, e) => changed = pal.SelectedColor.IsEmpty && Al(pal).Value == 0;
                Ui.Click(F<Label>(pal, "lblNone"), 5, 5);
                Assert.True(changed);
                Assert.False(popup.Visible);
            }
        }

        [Fact]
        public void Palette_ShowAlphaAndShowNoneShowAndHideTheirParts()
        {
            sytarexColorPickerPalette pal = new sytarexColorPickerPalette();
            using (Ui.Host(pal))
            {
                PictureBox pic = F<PictureBox>(pal, "picPalette");
                Label none = F<Label>(pal, "lblNone");
                pal.ShowAlpha = false; pal.ShowNone = false;
                Assert.False(Al(pal).Visible); Assert.Equal(0, pic.Top); Assert.False(none.Visible);
                pal.ShowAlpha = true; pal.ShowNone = true;
                // With the slider shown, the palette picture starts just below it; hidden, it
                // moves to the top.
                Assert.True(Al(pal).Visible); Assert.Equal(Al(pal).Height, pic.Top); Assert.True(none.Visible);
            }
        }

        [Fact]
        public void Palette_DraggingTheSliderSetsPreviewAlpha()
        {
            var (f, pal, popup) = PalettePopup();
            using (f)
            {
                // Hovering sets a preview colour whose RGB is kept for the final check.
                Ui.Move(F<PictureBox>(pal, "picPalette"), 30, 30);
                Color rgb = pal.PreviewColor;
                int raised = 0;
                pal.AlphaChanged += (s, e) => raised++;
                Al(pal).Value = 55;   // set in code: nothing raised
                Assert.Equal(0, raised);
                StyleLevelSlider a = Al(pal);
                Ui.Down(a, 0, 7);
                // Slider value 0, at the left end, is full opacity; alpha runs opposite to the
                // value.
                Assert.Equal(255, pal.PreviewColor.A);
                Ui.Move(a, a.Width / 2, 7);
                Ui.Move(a, a.Width + 50, 7);   // past the end: held at Max
                Ui.Up(a, a.Width + 50, 7);
                Ui.Move(a, 10, 7);             // released: no drag
                // The press, drags and release raise three events between them; the move after
                // release adds none.
                Assert.Equal(3, raised);
                Assert.Equal(255F, a.Value);
                // The value held at 255 gives alpha 0 while the hovered RGB is kept.
                Assert.Equal(Color.FromArgb(0, rgb).ToArgb(), pal.PreviewColor.ToArgb());
            }
        }

        [Fact]
        public void SymbolCombo_ClickOpensPickerBelowAndAPickShowsOnTheFace()
        {
            StyleSymbolCombo combo = new StyleSymbolCombo { Size = new Size(40, 24) };
            using (Form f = Ui.Host(combo))
            {
                sytarexSymbolPicker picker = F<sytarexSymbolPicker>(combo, "ctlSymbolPicker");
                combo.FontNames = new[] { "DejaVu Sans", "DejaVu Serif" };
                combo.SelectedFont = "DejaVu Serif";
                // Character 32 is the picker's first cell.
                combo.SelectedChar = ' ';
                Assert.Equal("DejaVu Serif", picker.SelectedFont);
                // Font names and selection are passed through to the embedded picker.
                Assert.Equal(combo.FontNames, picker.FontNames);
                Bitmap before = Ui.Render(combo);
                Popup popup = F<Popup>(combo, "mobjPopup");
                Ui.Click(combo, 5, 5);
                Application.DoEvents();
                Assert.True(popup.Visible);
                // The picker opens at the combo's bottom-left in screen coordinates.
                Assert.Equal(combo.PointToScreen(new Point(0, combo.Height)), popup.Location);
                bool openAtChange = false;
                combo.Changed += (s, e) => openAtChange = popup.Visible;
                // Cells are 18 px square in 16 columns starting 24 px down, so (23, 65) is column
                // 1, row 2.
                Ui.Click(picker, 18 * 1 + 5, 24 + 18 * 2 + 5);   // row 2, column 1
                Assert.True(openAtChange);
                Assert.False(popup.Visible);
                // Character 32 + row × 16 + column: 32 + 32 + 1 = 65.
                Assert.Equal((char)(32 + 2 * 16 + 1), combo.SelectedChar);
                Assert.NotEqual(Pixels(before), Pixels(Ui.Render(combo)));
            }
        }

        [Fact]
        public void SymbolPicker_ChoosingAFontShowsItAndPicksOnlyOnCells()
        {
            sytarexSymbolPicker picker = new sytarexSymbolPicker { FontNames = new[] { "DejaVu Sans", "DejaVu Serif" } };
            using (Ui.Host(picker))
            {
                int changed = 0;
                picker.Changed += (s, e) => changed++;
                Bitmap before = Ui.Render(picker);
                F<ComboBox>(picker, "cboFonts").SelectedIndex = 1;
                Assert.Equal("DejaVu Serif", picker.SelectedFont);
                Assert.NotEqual(Pixels(before), Pixels(Ui.Render(picker)));
                // (5, 5) is above the 24 px grid top, in the font list, so no pick is made.
                Ui.Click(picker, 5, 5);   // on the font list, not a cell
                Assert.Equal(0, changed);
                // Column 15, row 13 gives 32 + 13 × 16 + 15 = 255, the last character.
                Ui.Click(picker, 18 * 15 + 5, 24 + 18 * 13 + 5);   // last cell
                Assert.Equal(1, changed);
                Assert.Equal((char)255, picker.SelectedChar);
            }
        }

        /// <summary>
        /// Joins every pixel's ARGB value row by row, so two renders give equal strings only if all
        /// pixels match.
        /// </summary>
        static string Pixels(Bitmap b)
        {
            var sb = new System.Text.StringBuilder();
            for (int y = 0; y < b.Height; y++) for (int x = 0; x < b.Width; x++) sb.Append(b.GetPixel(x, y).ToArgb()).Append(',');
            return sb.ToString();
        }

        [Fact]
        public void Alignment_ClickSetsTheCellUnderThePointer()
        {
            StyleAlignment al = new StyleAlignment();
            using (Ui.Host(al))
            {
                int changed = 0;
                al.Changed += (s, e) => changed++;
                al.Alignment = StyleAlignment.StyleAlignments.BL;
                // Setting Alignment in code raises no Changed.
                Assert.Equal(0, changed);
                Ui.Enter(al);
                Ui.Click(al, 25, 5);
                Assert.Equal(StyleAlignment.StyleAlignments.TR, al.Alignment);
                Assert.Equal(1, changed);
            }
        }

        [Theory]
        [InlineData(StyleAlignment.StyleAlignmentSize.Big, 34, 0, 0, StyleAlignment.StyleAlignments.TL)]
        [InlineData(StyleAlignment.StyleAlignmentSize.Big, 34, 11, 21, StyleAlignment.StyleAlignments.CC)]
        [InlineData(StyleAlignment.StyleAlignmentSize.Big, 34, 22, 22, StyleAlignment.StyleAlignments.BR)]
        [InlineData(StyleAlignment.StyleAlignmentSize.Small, 22, 13, 14, StyleAlignment.StyleAlignments.BC)]
        [InlineData(StyleAlignment.StyleAlignmentSize.Small, 22, 6, 7, StyleAlignment.StyleAlignments.CL)]
        public void Alignment_CellsAndSizes(StyleAlignment.StyleAlignmentSize size, int full, int x, int y, StyleAlignment.StyleAlignments cell)
        {
            // Starts at Small so the Big cases exercise a resize.
            StyleAlignment al = new StyleAlignment { CellSize = StyleAlignment.StyleAlignmentSize.Small };
            al.CellSize = size;
            using (Ui.Host(al))
            {
                // The cases fit cells 11 px apart for Big and 7 px apart for Small: (11, 21) is
                // column 1, row 1, and (13, 14) at Small is column 1, row 2.
                Assert.Equal(new Size(full, full), al.Size);
                Ui.Enter(al);
                Ui.Click(al, x, y);
                Assert.Equal(cell, al.Alignment);
            }
        }

        /// <summary>
        /// The control's private context menu.
        /// </summary>
        static ContextMenuStrip Menu(Control c) { return F<ContextMenuStrip>(c, "menuPopup"); }

        [Fact]
        public void LineStyle_MenuOpensBelowAndAPickSetsTheStyle()
        {
            StyleLineStyle ls = new StyleLineStyle { Location = new Point(10, 20) };
            using (Ui.Host(ls))
            {
                ContextMenuStrip menu = Menu(ls);
                Assert.Equal(new[] { "Solid", "Dot", "Dash", "DashDot", "DashDotDot" }, Array.ConvertAll(Items(menu), i => i.Text));
                Ui.Click(ls, 5, 5);
                Application.DoEvents();
                Assert.True(menu.Visible);
                // The menu's top is two pixels above the control's bottom edge, in screen
                // coordinates.
                Assert.Equal(ls.PointToScreen(new Point(0, ls.Height - 2)).Y, menu.Top);
                int changed = 0;
                ls.Changed += (s, e) => changed++;
                ls.LineStyle = DashStyle.Dot;
                // Index 3 is DashDot; only one Changed is counted across the assignment above and
                // this click.
                menu.Items[3].PerformClick();
                Assert.Equal(DashStyle.DashDot, ls.LineStyle);
                Assert.Equal(1, changed);
                menu.Close();
            }
        }

        /// <summary>
        /// Copies the items into an array so Array.ConvertAll can map them.
        /// </summary>
        static ToolStripItem[] Items(ToolStrip m)
        {
            ToolStripItem[] a = new ToolStripItem[m.Items.Count];
            m.Items.CopyTo(a, 0);
            return a;
        }

        [Fact]
        public void LineStyle_DisabledDrawsGreyWithoutTheLine()
        {
            StyleLineStyle ls = new StyleLineStyle();
            using (Ui.Host(ls))
            {
                // (7, 7) lies on the icon and (20, 7) on the preview line.
                Color icon = Ui.Render(ls).GetPixel(7, 7);
                Assert.Equal(Color.Black.ToArgb(), Ui.Render(ls).GetPixel(20, 7).ToArgb());
                ls.Enabled = false;
                Bitmap off = Ui.Render(ls);
                Color grey = off.GetPixel(7, 7);
                Assert.NotEqual(icon.ToArgb(), grey.ToArgb());
                // Disabled, the icon turns grey, with equal channels, and the line is no longer
                // drawn black.
                Assert.True(grey.R == grey.G && grey.G == grey.B, grey.ToString());
                Assert.NotEqual(Color.Black.ToArgb(), off.GetPixel(20, 7).ToArgb());
            }
        }

        [Fact]
        public void LineEnd_FirstOpeningFillsTheMenuAndAPickSetsTheCap()
        {
            StyleLineEnd le = new StyleLineEnd();
            using (Ui.Host(le))
            {
                ContextMenuStrip menu = Menu(le);
                // The menu starts empty and is filled on first opening.
                Assert.Empty(menu.Items);
                Ui.Click(le, 5, 5);
                Application.DoEvents();
                // Every LineCap name except Custom and AnchorMask, in enum order.
                string[] expected = Array.FindAll(Enum.GetNames(typeof(LineCap)), n => n != "Custom" && n != "AnchorMask");
                Assert.Equal(expected, Array.ConvertAll(Items(menu), i => i.Text));
                menu.Close();
                Ui.Click(le, 5, 5);
                Application.DoEvents();
                // Opening again does not add the items a second time.
                Assert.Equal(expected.Length, menu.Items.Count);
                int changed = 0;
                le.Changed += (s, e) => changed++;
                menu.Items[Array.IndexOf(expected, "Triangle")].PerformClick();
                Assert.Equal(LineCap.Triangle, le.LineCapStyle);
                Assert.Equal(1, changed);
                menu.Close();
            }
        }

        [Theory]
        [InlineData(StyleLineEnd.LineCapModes.Start, "SMStyleCapStart", true)]
        [InlineData(StyleLineEnd.LineCapModes.End, "SMStyleCapEnd", false)]
        [InlineData(StyleLineEnd.LineCapModes.Both, "SMStyleCapBoth", true)]
        public void LineEnd_PreviewStyleChoosesIconAndCappedEnd(StyleLineEnd.LineCapModes mode, string icon, bool startCapped)
        {
            StyleLineEnd le = new StyleLineEnd { LineCapStyle = LineCap.Square, PreviewStyle = mode };
            using (Ui.Host(le))
            {
                Bitmap b = Ui.Render(le);
                // The icon bitmap comes from the non-public static resource property named by the
                // case.
                Bitmap art = (Bitmap)typeof(StyleLineEnd).Assembly.GetType("SYTAREX.UI.Properties.Resources")
                    .GetProperty(icon, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).GetValue(null);
                // Icon pixel (5, 5) shows at (7, 7), consistent with the icon drawn 2 px in from
                // the corner.
                Assert.Equal(art.GetPixel(5, 5).ToArgb(), b.GetPixel(7, 7).ToArgb());
                // libgdiplus draws a pen's StartCap at both ends and ignores EndCap, so only the
                // start end (square cap reaching 2.5 px before x 18) can be checked here.
                Assert.Equal(startCapped, b.GetPixel(16, 7).R < 80);
            }
        }
    }
}
