/*
 * Exercises the two filter editors, FilterBuilder and FilterBuilderOLD, by driving their inner
 * combo boxes, text boxes and buttons as a user would. The tests then check the generated Where
 * text, its row layout and heights, the XML round trip and the events. The DataTable helper lets
 * several tests feed Where into a DataView RowFilter and count the matching rows.
 * FilterFieldList's type mapping and lookups are tested directly. GroupBox styles are checked by
 * rendering to bitmaps and comparing pixels.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using SYTAREX.Services;
using SYTAREX.UI.Graphite;
using Xunit;
using GroupBox = SYTAREX.UI.Graphite.GroupBox;

namespace SYTAREX.UI.Tests
{
    public class GraphiteTests
    {
        /// <summary>
        /// The apostrophe in O'Brien tests quote doubling; two rows share Age 30 so that AND and OR
        /// give different counts.
        /// </summary>
        static DataTable Table()
        {
            DataTable t = new DataTable();
            t.Columns.Add("Name", typeof(string));
            t.Columns.Add("Age", typeof(int));
            t.Columns.Add("Born", typeof(DateTime));
            t.Rows.Add("O'Brien", 40, new DateTime(1984, 5, 1));
            t.Rows.Add("Smith", 30, new DateTime(1994, 5, 1));
            t.Rows.Add("Jones", 30, new DateTime(1994, 6, 1));
            return t;
        }

        /// <summary>
        /// Field A is added with AddField's default type, field N as a number.
        /// </summary>
        static FilterBuilder Builder()
        {
            FilterBuilder fb = new FilterBuilder();
            fb.AddField("A");
            fb.AddField("N", FieldTypes.Number);
            return fb;
        }

        static FilterBuilderOLD Old()
        {
            FilterBuilderOLD fb = new FilterBuilderOLD();
            fb.Fields.AddField("A", FieldTypes.Text);
            fb.Fields.AddField("N", FieldTypes.Number);
            return fb;
        }

        /// <summary>
        /// FilterBuilderOLD keeps its rows inside a panel, not directly in its own Controls.
        /// </summary>
        static Control.ControlCollection Rows(FilterBuilderOLD fb)
        {
            return ((Panel)Ui.Field(fb, "panelFields")).Controls;
        }

        /// <summary>
        /// Works on the last control, the blank row for new criteria, and raises the drop-down
        /// first, as a user opening the list would, before looking up the caption.
        /// </summary>
        static void Pick(FilterBuilder fb, string caption)
        {
            ComboBox c = (ComboBox)Ui.Field(fb.Controls[fb.Controls.Count - 1], "cboField");
            Ui.Call(c, "OnDropDown", EventArgs.Empty);
            c.SelectedIndex = c.FindStringExact(caption);
        }

        /// <summary>
        /// A FilterCombo opens a menu on click; the item is chosen by its text and the menu is
        /// closed again.
        /// </summary>
        static void Choose(FilterCombo c, string item)
        {
            Ui.Click(c, 2, 2);
            ContextMenuStrip m = (ContextMenuStrip)Ui.Field(c, "_menu");
            m.Items.Cast<ToolStripItem>().First(i => i.Text == item).PerformClick();
            m.Close();
        }

        static void Type(Control row, string field, string text)
        {
            ((Control)Ui.Field(row, field)).Text = text;
        }

        [Fact]
        public void FilterBuilder_RowsPickedAndTypedGiveWhereOnChanged()
        {
            DataTable t = Table();
            FilterBuilder fb = new FilterBuilder { Width = 400 };
            foreach (DataColumn c in t.Columns) fb.AddField(c);
            Label label = new Label();
            fb.Changed += s => label.Text = ((FilterBuilder)s).Where;
            using (Ui.Host(fb))
            {
                // Age is picked first, so it is Controls[0]; operator index 4 is the one that
                // writes ">".
                Pick(fb, "Age");
                Pick(fb, "Name");
                Control age = fb.Controls[0], name = fb.Controls[1];
                ((ComboBox)Ui.Field(age, "cboOperator")).SelectedIndex = 4;
                Type(age, "txtValue", "35");
                // Semicolon-separated values become OR terms grouped in parentheses.
                Type(name, "txtValue", "O'Brien;Jones");
                Application.DoEvents();
                // Rows start at 1 and are 24 pixels apart; the third control is the blank row for
                // new criteria.
                Assert.Equal(new[] { 1, 25, 49 }, fb.Controls.Cast<Control>().Select(c => c.Top));
            }
            // Changed copied Where into the label, so it can be read after the host is gone. Only
            // O'Brien, age 40, passes Age > 35, which leaves one row.
            Assert.Equal("Age > 35\r\n  AND (Name = 'O''Brien' OR Name = 'Jones')", label.Text);
            t.DefaultView.RowFilter = label.Text;
            Assert.Single(t.DefaultView);
        }

        /// <summary>
        /// An empty value, or a number value that is not a number, gives no clause at all. Blank
        /// items between semicolons are skipped. Dates are quoted, DateValue is written as bare
        /// digits, and Bool is quoted as 'True'.
        /// </summary>
        [Theory]
        [InlineData(FieldTypes.Text, "=", "O'B", "F = 'O''B'")]
        [InlineData(FieldTypes.Text, "contains", "a; ;b", "(F LIKE '%a%' OR F LIKE '%b%')")]
        [InlineData(FieldTypes.Text, "=", "", "")]
        [InlineData(FieldTypes.Number, "<=", "15", "F <= 15")]
        [InlineData(FieldTypes.Number, "=", "1 OR 1=1", "")]
        [InlineData(FieldTypes.Date, ">", "2024-01-31", "F > '2024-01-31'")]
        [InlineData(FieldTypes.DateValue, "=", "2024-01-31", "F = 20240131")]
        [InlineData(FieldTypes.Bool, "<>", "true", "F <> 'True'")]
        public void FilterBuilder_WhereWritesLiteralsByType(FieldTypes type, string op, string value, string where)
        {
            FilterBuilder fb = new FilterBuilder();
            fb.AddField("F", type);
            FilterBuilderItem row = fb.AddCriteria("F");
            row.Operator = op;
            row.Value = value;
            Assert.Equal(where, fb.Where);
        }

        [Fact]
        public void FilterBuilder_XmlRoundTripSimpleCriteriaAndUnknownFields()
        {
            FilterBuilder a = Builder(), b = Builder();
            // AddCriteria gives N > 2, and SetCriteria adds N = 7 and A = 'x''y'; Where lists them
            // in row order.
            FilterBuilderItem n = a.AddCriteria("N");
            n.Operator = ">";
            n.Value = "2";
            a.SetCriteria("N", "7");
            a.SetCriteria("A", "x'y");
            b.XML = a.XML;
            Assert.Equal(a.XML, b.XML);
            Assert.Equal("N > 2\r\n  AND N = 7\r\n  AND A = 'x''y'", a.Where);
            Assert.Equal(a.Where, b.Where);

            // Inside the value, && and || split like semicolons, and <> joins the terms with AND.
            // The unknown field Nope is dropped, so there are two controls: one row plus the blank
            // row.
            b.XML = "<Criteria><Field Name=\"A\" Operator=\"&lt;&gt;\" Value=\"x&amp;&amp;y||z\"/><Field Name=\"Nope\" Value=\"1\"/></Criteria>";
            Assert.Equal("(A <> 'x' AND A <> 'y' AND A <> 'z')", b.Where);
            Assert.Equal(2, b.Controls.Count);
            // Unknown names give null and false and add no rows.
            Assert.Null(b.AddCriteria("Nope"));
            Assert.False(b.SetCriteria("Nope", "1"));
            Assert.Equal(2, b.Controls.Count);
        }

        [Fact]
        public void FilterBuilder_RowsHeightAndEvents()
        {
            FilterBuilder fb = Builder();
            int heights = 0, enters = 0, changes = 0;
            fb.FilterHightChanged += s => heights++;
            fb.Changed += s => changes++;
            fb.EnterPressed += s => enters++;
            Control addNew = (Control)Ui.Field(fb, "_itemAddNew");
            FilterBuilderItem a = fb.AddCriteria("A");
            Assert.True(addNew.Visible);
            // 2 × 24 + 2 − 1 = 49. The height stays 49 with two rows, because the add-new row is
            // hidden once rows exist for both fields; the height event still fired once per
            // addition.
            Assert.Equal(2 * 24 + 2 - 1, fb.FilterHeight);
            fb.AddCriteria("N").Value = "3";
            Assert.False(addNew.Visible);
            Assert.Equal(2 * 24 + 2 - 1, fb.FilterHeight);
            Assert.Equal(2, heights);

            // Enter in a value box raises EnterPressed.
            Ui.Call(Ui.Field(a, "txtValue"), "OnKeyDown", new KeyEventArgs(Keys.Enter));
            Assert.Equal(1, enters);
            fb.ClearValues();
            Assert.Equal("", fb.Where);
            changes = 0;
            // Removing a row raises Changed once and shows the add-new row again.
            Ui.Click((Control)Ui.Field(a, "btnRemove"), 2, 2);
            Assert.DoesNotContain(a, fb.Controls.Cast<Control>());
            Assert.Equal(1, changes);
            Assert.True(addNew.Visible);
            FilterBuilderItem n = (FilterBuilderItem)fb.Controls[0];
            // ClearCriteria disposes the old rows and the old add-new row, leaving one fresh
            // control.
            fb.ClearCriteria();
            Assert.Single(fb.Controls);
            Assert.True(n.IsDisposed);
            Assert.True(addNew.IsDisposed);
        }

        [Fact]
        public void FilterBuilderOld_TypingAddsRowsAndHeaderPicksAllOrAny()
        {
            DataTable t = Table();
            FilterBuilderOLD fb = new FilterBuilderOLD { Width = 400, ShowHeader = true };
            foreach (DataColumn c in t.Columns) fb.Fields.AddField(c);
            using (Ui.Host(fb))
            {
                Assert.Single(Rows(fb));
                Control first = Rows(fb)[0];
                // The only row, which is blank, offers no remove button.
                Assert.False(((FilterItem)first).ShowRemove);
                Choose((FilterCombo)Ui.Field(first, "cboField"), "Name");
                Type(first, "txtValue1", "J");
                // Typing a value into the blank row adds a new blank row, and it lands at index 0
                // of the panel.
                Assert.Equal(2, Rows(fb).Count);
                Control second = Rows(fb)[0];
                Choose((FilterCombo)Ui.Field(second, "cboField"), "Age");
                Type(second, "txtValue1", "30");
                Assert.Equal(3, Rows(fb).Count);
                // Where lists the newest row first, and a Text value becomes a prefix LIKE. Only
                // Jones has age 30 and a name starting with J.
                Assert.Equal("Age = 30\r\n  AND Name LIKE 'J%'", fb.Where);
                t.DefaultView.RowFilter = fb.Where;
                Assert.Single(t.DefaultView);
                Choose((FilterCombo)Ui.Field(fb, "cboAND"), "Any");
                // "Any" joins with OR, padded to line up with AND. Smith and Jones both match.
                Assert.Equal("Age = 30\r\n   OR Name LIKE 'J%'", fb.Where);
                t.DefaultView.RowFilter = fb.Where;
                Assert.Equal(2, t.DefaultView.Count);
                Assert.Equal(0, fb.Controls[0].Top);
                // With the header shown, the two direct children sit at 0 and 24.
                Assert.Equal(24, fb.Controls[1].Top);
            }
        }

        [Theory]
        [InlineData(FieldTypes.Text, "x'y", "F LIKE 'x''y%'", "F LIKE 'x''y%'")]
        [InlineData(FieldTypes.Date, "2024-01-31", "F = '2024-01-31'", "F = #2024-01-31#")]
        [InlineData(FieldTypes.DateValue, "2024-01-31", "F = 20240131", "F = 20240131")]
        [InlineData(FieldTypes.Bool, "true", "F = 1", "F = true")]
        [InlineData(FieldTypes.Number, "1;2", "", "")]
        public void FilterBuilderOld_WhereFollowsSqlMode(FieldTypes type, string value, string sql, string dataView)
        {
            FilterBuilderOLD fb = new FilterBuilderOLD();
            fb.Fields.AddField("F", type);
            fb.AddCriteria("F", value);
            // AddCriteria fills a row and leaves a blank one, so there are two.
            Assert.Equal(2, Rows(fb).Count);
            Assert.Equal(sql, fb.Where);
            // DataView mode changes only the Date and Bool literals: dates go in # marks, and Bool
            // becomes true instead of 1. A Number value with a semicolon gives nothing in either
            // mode.
            fb.SqlMode = FilterBuilderOLD.SQLModes.DataView;
            Assert.Equal(dataView, fb.Where);
        }

        [Fact]
        public void FilterBuilderOld_XmlResetAndClearLeaveOneRowSilently()
        {
            FilterBuilderOLD a = Old(), b = Old();
            a.AddCriteria("A", "x");
            a.AddCriteria("N", "1");
            // Two filled rows plus the blank row: 3 × 24 + 1 = 73.
            Assert.Equal(3 * 24 + 1, a.FilterHeight);
            a.ShowHeader = true;
            // Turning the header on and off must put the panel back at the top.
            a.ShowHeader = false;
            Control panel = (Control)Ui.Field(a, "panelFields");
            Assert.Equal(0, panel.Top);
            a.Height = a.FilterHeight;
            Assert.Equal(a.Height, panel.Bottom);
            Assert.True(Rows(a).Cast<Control>().Max(row => row.Bottom) <= panel.Height);
            b.XML = a.XML;
            Assert.Equal(a.XML, b.XML);
            // The copy keeps newest-first order.
            Assert.Equal("N = 1\r\n  AND A LIKE 'x%'", b.Where);

            int changes = 0;
            a.Changed += s => changes++;
            // ResetCriteria leaves one blank row with no remove button and raises no Changed.
            a.ResetCriteria();
            Assert.Single(Rows(a));
            Assert.Equal("", a.Where);
            Assert.Equal(0, changes);
            Assert.False(((FilterItem)Rows(a)[0]).ShowRemove);
            // Clearing the field list also leaves b with a single row that has no field.
            b.Fields.Clear();
            Assert.Single(Rows(b));
            Assert.Equal("", ((FilterItem)Rows(b)[0]).FieldName);
        }

        [Fact]
        public void FilterBuilderOld_ValueListFromListItemsOrGetListItems()
        {
            FilterBuilderOLD fb = new FilterBuilderOLD();
            fb.Fields.AddField("L", FieldTypes.Text, new List<string> { "a", "b" });
            fb.Fields.AddField("G", FieldTypes.Text);
            // A field with its own list shows that list; a field without one gets its items from
            // the handler, called with the field's name.
            fb.GetListItems += (string name, out string[] items) => items = new[] { name + "1" };
            FilterItem row = (FilterItem)Rows(fb)[0];
            ComboBox values = (ComboBox)Ui.Field(row, "txtValue1");
            row.FieldName = "G";
            Assert.Equal(new object[] { "G1" }, values.Items.Cast<object>());
            row.FieldName = "L";
            Assert.Equal(new object[] { "a", "b" }, values.Items.Cast<object>());
        }

        /// <summary>
        /// In these cases DateTime maps to Date; int or short with "Date" in the name, in any case,
        /// maps to DateValue; long stays Number; double is Number; bool is Bool; decimal falls to
        /// Text. Both field lists must agree.
        /// </summary>
        [Theory]
        [InlineData(typeof(DateTime), "When", FieldTypes.Date)]
        [InlineData(typeof(int), "OrderDate", FieldTypes.DateValue)]
        [InlineData(typeof(short), "DATEKEY", FieldTypes.DateValue)]
        [InlineData(typeof(long), "UpdateDate", FieldTypes.Number)]
        [InlineData(typeof(double), "Price", FieldTypes.Number)]
        [InlineData(typeof(bool), "Ok", FieldTypes.Bool)]
        [InlineData(typeof(decimal), "Price", FieldTypes.Text)]
        public void AddField_MapsColumnTypes(System.Type type, string name, FieldTypes expected)
        {
            DataColumn c = new DataColumn(name, type);
            Assert.Equal(expected, new FilterFieldList().AddField(c).Type);
            Assert.Equal(expected, new FilterBuilder().AddField(c).Type);
        }

        [Fact]
        public void FilterFieldList_KeepsFirstLooksUpAndClears()
        {
            FilterFieldList list = new FilterFieldList();
            int cleared = 0;
            list.Cleared += () => cleared++;
            // The duplicate "Name" is ignored and the first field kept. Caption lookup ignores
            // case, and Clear raises Cleared once.
            FilterField f = list.AddField("Name", "Full name", FieldTypes.Text);
            list.AddField("Name", FieldTypes.Number);
            Assert.Same(f, list.GetFieldInfoByName("Name"));
            Assert.Null(list.GetFieldInfoByName("Other"));
            Assert.Same(f, list.GetFieldInfoByCaption("FULL NAME"));
            Assert.Null(list.GetFieldInfoByCaption("Other"));
            list.Clear();
            Assert.Empty(list);
            Assert.Equal(1, cleared);
        }

        /// <summary>
        /// True when f holds for any pixel in r.
        /// </summary>
        static bool Any(Rectangle r, Func<int, int, bool> f)
        {
            return Enumerable.Range(r.Left, r.Width).Any(x => Enumerable.Range(r.Top, r.Height).Any(y => f(x, y)));
        }

        static bool Inked(Bitmap b, Rectangle r)
        {
            // The pixel at (60, 60), the centre of the 120 × 80 box, is taken as the background.
            return Any(r, (x, y) => b.GetPixel(x, y) != b.GetPixel(60, 60));
        }

        /// <summary>
        /// Each row gives a rectangle where that style must draw something; the caption must also
        /// change the top-left 60 × 20 area.
        /// </summary>
        [Theory]
        [InlineData(GroupBoxStyles.Classic, 50, 78, 20, 2)]
        [InlineData(GroupBoxStyles.UnderlineCaption, 110, 0, 10, 20)]
        [InlineData(GroupBoxStyles.Office2007, 100, 17, 20, 2)]
        [InlineData(GroupBoxStyles.Plastic, 0, 40, 2, 20)]
        [InlineData(GroupBoxStyles.Toolbar, 0, 40, 2, 20)]
        [InlineData(GroupBoxStyles.Aperature, 100, 0, 20, 2)]
        public void GroupBox_PaintsFrameAndCaption(GroupBoxStyles style, int x, int y, int w, int h)
        {
            GroupBox box = new GroupBox { Style = style, Size = new Size(120, 80), Caption = "Caption", ClientColor = Color.White };
            Bitmap withCaption = Ui.Render(box);
            box.Caption = "";
            Bitmap without = Ui.Render(box);
            Assert.True(Inked(withCaption, new Rectangle(x, y, w, h)));
            Assert.True(Any(new Rectangle(0, 0, 60, 20), (px, py) => withCaption.GetPixel(px, py) != without.GetPixel(px, py)));
        }

        [Theory]
        [InlineData(GroupBoxStyles.Plastic, 10)]
        [InlineData(GroupBoxStyles.Toolbar, 14)]
        public void GroupBox_GlyphBesideCaptionOnlyWithCaption(GroupBoxStyles style, int glyphY)
        {
            // A solid red 16 × 16 glyph is easy to find by one pixel at x 12.
            Bitmap glyph = new Bitmap(16, 16);
            using (Graphics g = Graphics.FromImage(glyph)) g.Clear(Color.Red);
            GroupBox box = new GroupBox { Style = style, Size = new Size(120, 80), Caption = "Caption", Glyph = glyph };
            Assert.Equal(Color.Red.ToArgb(), Ui.Render(box).GetPixel(12, glyphY).ToArgb());
            box.Caption = "";
            Bitmap frameOnly = Ui.Render(box);
            Assert.NotEqual(Color.Red.ToArgb(), frameOnly.GetPixel(12, glyphY).ToArgb());
            // Without a caption the glyph disappears but the frame is still drawn in the corner.
            Assert.True(Inked(frameOnly, new Rectangle(0, 0, 3, 3)));
        }
    }
}
