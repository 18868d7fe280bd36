/*
 * Tests HTMLBuilder's page skeleton, indenting, character encoding, table output from DataTable
 * and DataView, images and saving. It also tests HTMLBrowser's temp-file rendering, link
 * interception, clipboard copy, mail draft, refresh and toolbar. Each test runs under the
 * invariant culture, and the previous culture is restored afterwards. Most checks split the output
 * into table rows and look for exact cell markup.
 */
using System;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using SYTAREX.UI.HTML;
using Xunit;

namespace SYTAREX.UI.Tests
{
    public class HTMLTests : IDisposable
    {
        /// <summary>
        /// xUnit creates a class instance per test, so the constructor and Dispose wrap each test;
        /// the invariant culture fixes separators such as 1,234,567.89.
        /// </summary>
        readonly CultureInfo culture = Thread.CurrentThread.CurrentCulture;
        public HTMLTests() { Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture; }
        public void Dispose() { Thread.CurrentThread.CurrentCulture = culture; }

        /// <summary>
        /// Name holds markup to test encoding. PayDate is an int that must be shown as a date. Id
        /// and OrderNo are the link columns, and one Id is DBNull.
        /// </summary>
        static DataTable Data()
        {
            var t = new DataTable();
            t.Columns.Add("Name"); t.Columns.Add("Amount", typeof(double)); t.Columns.Add("Created", typeof(DateTime));
            t.Columns.Add("PayDate", typeof(int)); t.Columns.Add("Id"); t.Columns.Add("OrderNo", typeof(int));
            t.Rows.Add("<b>A&B</b>", 1234567.891, new DateTime(2024, 1, 31), 20240229, "K7", 4711);
            t.Rows.Add("Zed", 5, new DateTime(2023, 5, 6), 20230101, DBNull.Value, 1);
            t.Rows.Add("Zed", 6, new DateTime(2023, 5, 7), 20230102, "K9", 2);
            // Text that IsNumeric accepts and a PayDate of 0 ("no date"): neither may cut the table.
            t.Rows.Add("(42)", 5.5, new DateTime(2023, 5, 8), 0, "K10", 3);
            return t;
        }

        /// <summary>
        /// The same embedded resources the library uses, for comparing the stylesheet and the Busy
        /// image.
        /// </summary>
        static readonly System.Resources.ResourceManager Res = new System.Resources.ResourceManager("SYTAREX.UI.Properties.Resources", typeof(HTMLBuilder).Assembly);
        /// <summary>
        /// Index 0 is the text before the first row, then one entry per row.
        /// </summary>
        static string[] Rows(string html) { return Regex.Split(html, "<TR>"); }

        [Fact]
        public void Builder_PageHasStylesheetInHead_TagsNestAndCloseAligned_NonAsciiEncoded()
        {
            var b = new HTMLBuilder();
            b.HTMLStart("Report");
            b.H1("Größe");
            b.Table(); b.TableRow(); b.TableCellText("x"); b.TableRow_(); b.Table_();
            b.HTMLEnd();
            string html = b.ToString();
            // The style body has to sit inside HEAD with no '<' in it.
            string css = Regex.Match(html, "<HEAD>\\s*<title>Report</title>\\s*<style type=\"text/css\">([^<]*)</style>\\s*</HEAD>").Groups[1].Value;
            Assert.Matches("\\.HD1 *\\{[^}]+\\}", css);
            Assert.Matches("\\.HD2 *\\{[^}]+\\}", css);
            Assert.Matches("\\.HD3 *\\{[^}]+\\}", css);
            Assert.Matches("(^|\\n)body *\\{[^}]*font", css);
            Assert.Matches("(^|\\n)table *\\{", css);
            // Newlines are normalised so the check holds on any platform. Each nesting level adds
            // two spaces, and ö and ß become &#246; and &#223;.
            Assert.EndsWith("</style>\r\n  </HEAD>\r\n  <BODY>\r\n    <H1>Gr&#246;&#223;e</H1>\r\n    <TABLE>\r\n      <TR>\r\n        <TD>x</TD>\r\n"
                + "      </TR>\r\n    </TABLE>\r\n  </BODY>\r\n</HTML>\r\n", html.Replace(Environment.NewLine, "\r\n"));
        }

        [Fact]
        public void Builder_AddTable_HeaderRowsInViewOrder_TintNumbersDatesLinksEmptyAndEncoding()
        {
            var b = new HTMLBuilder();
            // Amount DESC orders the rows A&B, the Zed with 6, "(42)", then the Zed with 5, so
            // there are 6 parts: prefix, header and four rows.
            b.AddTable(new DataView(Data(), "", "Amount DESC", DataViewRowState.CurrentRows), "Id,OrderNo");
            string[] r = Rows(b.ToString());
            Assert.Equal(6, r.Length);
            Assert.Contains("<TD nowrap bgcolor=\"#000080\"><font color=\"#FFFFFF\"><b>Name</b></font></TD>", r[1]);
            // Data rows alternate between #F7F3F7 and #FFFFFF, starting with the tint.
            Assert.Contains("bgcolor=\"#F7F3F7\"", r[2]);
            Assert.DoesNotContain("#FFFFFF", r[2]);
            Assert.Contains("bgcolor=\"#FFFFFF\"", r[3]);
            Assert.Contains("bgcolor=\"#F7F3F7\"", r[4]);
            Assert.Contains(">&lt;b&gt;A&amp;B&lt;/b&gt;</TD>", r[2]);
            // Numbers are right-aligned with two decimals and group separators.
            Assert.Matches("align=\"right\"[^>]*>1,234,567.89</TD>", r[2]);
            Assert.Contains(">2024.01.31</TD>", r[2]);
            Assert.Contains(">2024.02.29</TD>", r[2]);
            Assert.Contains("><a href=\"find://K7\">K7</a></TD>", r[2]);
            Assert.Contains("><a href=\"find://4711\">4711</a></TD>", r[2]);
            Assert.Contains(">6</TD>", r[3]);
            // "(42)" is shown as -42, and PayDate 0 as the smallest date.
            Assert.Contains(">-42</TD>", r[4]);
            Assert.Contains(">0001.01.01</TD>", r[4]);
            // The null Id still gets a link, showing a non-breaking space that is not encoded.
            Assert.Contains(">&nbsp;</a></TD>", r[5]);
            Assert.DoesNotContain("&amp;nbsp;", r[5]);
            Assert.Contains("</TABLE>", r[5]);
        }

        [Fact]
        public void Builder_Images_AsDataUriOrLink_BusyImageWrittenToTemp()
        {
            var b = new HTMLBuilder();
            b.Image(new Bitmap(3, 2));
            b.Image("my pic.png", "10", "");
            b.BusyImage();
            string[] l = b.ToString().Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
            // The bitmap goes in as a PNG data URI; decoding it gives back 3 × 2.
            var png = new Bitmap(new MemoryStream(Convert.FromBase64String(Regex.Match(l[0], "^<img src=\"data:image/png;base64,([^\"]+)\" />$").Groups[1].Value)));
            Assert.Equal(new Size(3, 2), png.Size);
            // The space is percent-encoded and the empty height is left out.
            Assert.Equal("<img src=\"my%20pic.png\" width=\"10\" >", l[1]);
            string busy = Regex.Match(l[2], "^<img src=\"(.+)\" >$").Groups[1].Value;
            // BusyImage writes Busy.gif to the temp folder and links its full path.
            Assert.Equal(Path.Combine(Path.GetTempPath(), "Busy.gif"), busy);
            Assert.Equal(((Image)Res.GetObject("Busy")).Size, new Bitmap(busy).Size);
        }

        [Fact]
        public void Builder_Save_Utf8_Replace_WriteLineBreak()
        {
            var b = new HTMLBuilder();
            b.WriteLineBreak("a", 1);
            b.WriteLineBreak("b");
            // Replace acts only on text written so far, so the later "a" stays.
            b.Replace("a", "ä");
            b.WriteLine("a");
            string file = Path.Combine(Path.GetTempPath(), "HtmlTest Save.html");
            b.Save(file);
            byte[] bytes = File.ReadAllBytes(file);
            // Save writes UTF-8 with the EF BB BF byte-order mark.
            Assert.Equal(new byte[] { 0xEF, 0xBB, 0xBF }, new[] { bytes[0], bytes[1], bytes[2] });
            Assert.Equal(string.Format("ä <br>{0}  b <br>{0}  a{0}", Environment.NewLine), Encoding.UTF8.GetString(bytes, 3, bytes.Length - 3));
        }

        [Fact]
        public void Browser_BuildsPage_RenderWritesTempTitleFile()
        {
            var b = new HTMLBrowser();
            b.HTMLStart("HtmlTest Render");
            b.Div("id=`x`"); b.HD2("é"); b.BR(); b.HR(); b.Div_();
            b.HTMLEnd();
            // Render writes <title>.html to the temp folder, holding exactly GetHTML.
            b.Render();
            string html = File.ReadAllText(Path.Combine(Path.GetTempPath(), "HtmlTest Render.html"));
            Assert.Equal(b.GetHTML(), html);
            Assert.Contains(string.Format("<style type=\"text/css\">{0}</style>", Res.GetString("Stylesheet")), html);
            // Backticks in attributes become double quotes, and é becomes &#233;.
            Assert.Matches("  <BODY>\n    <DIV id=\"x\">\n      <span class='HD2'>&#233;</span[^>]*>\n      <br />\n      <hr />\n    </DIV>\n  </BODY>\n</HTML>\n$", html.Replace("\r", ""));
        }

        [Fact]
        public void Browser_AlternateRowColoring_TintsEveryOtherRow()
        {
            var b = new HTMLBrowser { DoAlternateRowColoring = true };
            b.Table();
            for (int i = 0; i < 3; i++) { b.TableRow(); b.TableCell("x", "c"); b.TableRow_(); }
            b.Table_();
            string[] r = Rows(b.ToString());
            // The first and third rows are tinted and the second is not.
            Assert.Contains("<TD x bgcolor=\"#F7F3F7\">c</TD>", r[1]);
            Assert.Contains("<TD x>c</TD>", r[2]);
            Assert.Contains("<TD x bgcolor=\"#F7F3F7\">c</TD>", r[3]);
        }

        [Fact]
        public void Browser_AddTable_UniqueFieldsDropRepeatedValues()
        {
            var b = new HTMLBrowser();
            // Unique on Name drops the second Zed, leaving three data rows; the kept Zed is the
            // one with the null Id.
            b.AddTable(Data(), "Id,OrderNo", "Name");
            string[] r = Rows(b.ToString());
            Assert.Equal(5, r.Length);
            Assert.Contains(">1,234,567.89</TD>", r[2]);
            Assert.Contains("<a href=\"find://K7\">K7</a>", r[2]);
            Assert.Contains("<a href=\"find://4711\">4711</a>", r[2]);
            Assert.Contains(">5</TD>", r[3]);
            Assert.Contains(">&nbsp;</a></TD>", r[3]);
            Assert.Contains(">-42</TD>", r[4]);
            Assert.Contains("</TABLE>", r[4]);
        }

        [Theory]
        [InlineData("FIND://Ab12/", "Ab12", null)]
        [InlineData("file:///tmp/find://K7", "K7", null)]
        [InlineData("Cmd://Refresh/x", null, "Refreshx")]
        [InlineData("file:///tmp/page.html", null, null)]
        public void Browser_Navigating_LinksCancelledAndRaised(string url, string find, string cmd)
        {
            var b = new HTMLBrowser();
            string found = null, command = null;
            b.FindLinkClicked += p => found = p;
            b.CMDLinkClicked += p => command = p;
            var e = new WebBrowserNavigatingEventArgs(new Uri(url), "");
            // The handler is called directly with the inner browser as sender.
            Ui.Call(b, "browser_Navigating", b.browser, e);
            Assert.Equal(find, found);
            Assert.Equal(cmd, command);
            Assert.Equal(find != null || cmd != null, e.Cancel);
        }

        static void Press(HTMLBrowser b, string button) { ((ToolStripButton)Ui.Field(b, button)).PerformClick(); }

        [Fact]
        public void Browser_Copy_PutsHtmlWithHeaderOffsets()
        {
            var b = new HTMLBrowser();
            // Clearing first makes sure the text read back comes from this copy.
            Clipboard.Clear();
            Press(b, "cmdCopy");
            string clip = Clipboard.GetText(TextDataFormat.Html);
            Assert.StartsWith("Version:1.0\r\n", clip);
            int start = int.Parse(Regex.Match(clip, "StartHTML:(\\d{8})").Groups[1].Value);
            int end = int.Parse(Regex.Match(clip, "EndHTML:(\\d{8})").Groups[1].Value);
            // The header gives 8-digit offsets; HTML starts right after it and ends at the text's
            // length, and the fragment spans the same range.
            Assert.Equal(clip.IndexOf("EndFragment:") + "EndFragment:".Length + 8, start);
            Assert.Equal(clip.Length, end);
            Assert.Equal(start, int.Parse(Regex.Match(clip, "StartFragment:(\\d{8})").Groups[1].Value));
            Assert.Equal(end, int.Parse(Regex.Match(clip, "EndFragment:(\\d{8})").Groups[1].Value));
        }

        [Fact]
        public void Browser_SendMail_DraftHoldsRenderedFile()
        {
            var b = new HTMLBrowser();
            b.HTMLStart("HtmlTest Mail"); b.P("x"); b.HTMLEnd();
            // Rendering first creates the HTML file that the draft attaches.
            b.Render();
            string eml = Path.Combine(Path.GetTempPath(), "HtmlTest Mail.eml");
            // Deleting an earlier draft makes sure the file read was written by this click.
            File.Delete(eml);
            Press(b, "cmdFileSendMail");
            string mail = File.ReadAllText(eml);
            Assert.Contains("Subject: HtmlTest Mail\r\n", mail);
            Assert.Contains("filename=\"HtmlTest Mail.html\"", mail);
            Assert.Contains(Convert.ToBase64String(Encoding.UTF8.GetBytes(b.GetHTML()), Base64FormattingOptions.InsertLineBreaks), mail);
        }

        /// <summary>
        /// Counts OnRefresh calls and still runs the base refresh.
        /// </summary>
        class CountingBrowser : HTMLBrowser
        {
            public int Refreshed;
            protected override void OnRefresh() { Refreshed++; base.OnRefresh(); }
        }

        [Fact]
        public void Browser_RefreshButton_CallsOnRefresh_ShowToolbarHidesIt()
        {
            var b = new CountingBrowser { Dock = DockStyle.Fill };
            // The refresh button works before the control is hosted.
            Press(b, "cmdRefresh");
            Assert.Equal(1, b.Refreshed);
            using (Ui.Host(b))
            {
                Assert.True(b.ShowToolbar);
                // The browser sits right below the toolbar and moves to the top when the toolbar
                // is hidden.
                Assert.Equal(b.toolbar.Bottom, b.browser.Top);
                b.ShowToolbar = false;
                Assert.False(b.toolbar.Visible);
                Assert.Equal(0, b.browser.Top);
            }
        }
    }
}
