using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Net;
using System.Text;
using System.Windows.Forms;

using SYTAREX.Services;

using SYTAREX.UI;
using SYTAREX.UI.Plastic;

namespace SYTAREX.UI.HTML
{
    [ToolboxBitmap(@"P:\SYTAREX\Library\UI\HTML\HTMLBrowser.toolbox.png")]
    public class HTMLBrowser : UserControl {
        /// <summary>
        /// Receives a clicked link's payload with the scheme removed and every '/' stripped.
        /// </summary>
        public delegate void LinkClickedDelegate(string Param);
        public event LinkClickedDelegate FindLinkClicked;
        public event LinkClickedDelegate CMDLinkClicked;
        /// <summary>
        /// Written into the title element by HTMLStart, turned into the temp file name by Render
        /// and used as the mail subject by SendMail.
        /// </summary>
        public string Title = "HTML";

        /// <summary>
        /// Used by AddTable for DateTime columns and for integer columns whose name contains
        /// "date".
        /// </summary>
        private string _strDateFormat = "yyyy.MM.dd";                  //default date formatting
        /// <summary>
        /// Spaces per nesting level; at depth 3 with the default of 2, a line gets 6 leading
        /// spaces.
        /// </summary>
        public int IndentSpaces = 2;
        /// <summary>
        /// Used only by the TableCell overloads that take attributes; AddTable writes its own fixed
        /// row colours.
        /// </summary>
        public Color AlternateRowColor = Color.FromArgb(0xF7, 0xF3, 0xF7);
        

        /// <summary>
        /// All output collects here; HTMLStart replaces it, and ToString, GetHTML, Save and Render
        /// read it.
        /// </summary>
        private StringBuilder strHTML = new StringBuilder("");
        
        public HTMLBrowser() {
            InitializeComponent();
        }

        #region ToolbarProperties
        public bool ShowToolbar {
            get {
                return toolbar.Visible;
            }
            set {
                toolbar.Visible = value;
            }
        }
        #endregion

        public string DateFormat {
            get {
                return _strDateFormat;
            }
            set
            {
                _strDateFormat = value;
            }
        }

        #region HTML Utilities
        /// <summary>
        /// Resets buffer and depth, then opens html, writes the head with the built-in stylesheet
        /// resource and opens body, leaving depth at 2. Pair it with HTMLEnd.
        /// </summary>
        public void HTMLStart(string Title) {
            mintIndent = 0;
            strHTML = new StringBuilder("");
            this.Title = Title;
            this.HTML();
            Head(Title, global::SYTAREX.UI.Properties.Resources.Stylesheet);
            Body();
        }
        /// <summary>
        /// Same as the other overload, but puts the caller's CSS text in the style element instead
        /// of the built-in stylesheet.
        /// </summary>
        public void HTMLStart(string Title, string Styles) {
            mintIndent = 0;
            strHTML = new StringBuilder("");
            this.Title = Title;
            this.HTML();
            Head(Title, Styles);
            Body();
        }
        /// <summary>
        /// Clears only the buffer; mintIndent and Title keep their old values, so depth left from
        /// earlier output carries over.
        /// </summary>
        public void HTMLStart() {
            strHTML = new StringBuilder("");
        }
        /// <summary>
        /// Closes body, then html, each lowering depth by one. It assumes all inner elements are
        /// already closed.
        /// </summary>
        public void HTMLEnd() {
            Body_();
            HTML_();
        }
        #endregion
        #region HTML 
        public void HTML() {
            WriteLine("<HTML>", 1);
        }
        public void HTML_() {
            WriteLine("</HTML>", -1);
        }

        /// <summary>
        /// Title and Styles are inserted as given, without HTMLEncodeSpecialChars.
        /// </summary>
        public void Head(string Title, string Styles) {
            Head();
                WriteLine("<title>" + Title + "</title>");
                WriteLine("<style type=\"text/css\">" + Styles + "</style>");
            Head_();
        }

        #region Anchor
        /// <summary>
        /// Opens an anchor without changing depth; close it with A_.
        /// </summary>
        public void A(string URL) {
            WriteLine(string.Format("<a href=\"{0}\">", URL));
        }
        /// <summary>
        /// Writes a complete anchor on one line; the formatted text is not encoded.
        /// </summary>
        public void A(string URL, string Format, params object[] args) {
            WriteLine(string.Format("<a href=\"{0}\">{1}</a>", URL, string.Format(Format, args)));
        }
        public void A_() {
            WriteLine("</a>");
        }
        #endregion
        public void Head() {
            WriteLine("<HEAD>", 1);
        }
        public void Head_() {
            WriteLine("</HEAD>", -1);
        }

        public void Body() {
            WriteLine("<BODY>", 1);
        }
        public void Body_() {
            WriteLine("</BODY>", -1);
        }
        #endregion
        #region Div
        /// <summary>
        /// Backticks in Attributes become double quotes, so "class=`note`" is written as
        /// class="note".
        /// </summary>
        public void Div(string Attributes) {
            WriteLine(string.Format("<DIV {0}>", CleanAttributes(Attributes)), 1);
        }
        public void Div_() {
            WriteLine("</DIV>", -1);
        }
        #endregion
        #region P 
        /// <summary>
        /// Writes the whole element on one line with characters above 127 encoded, and leaves depth
        /// unchanged. A call with only one string binds here rather than to the params overload.
        /// </summary>
        public void P(string Text) {
            WriteLine(TextTag("P", Text));
        }
        public void P(string Format, params object[] args) {
            WriteLine(TextTag("P", string.Format(Format, args)));
        }
        /// <summary>
        /// Opens a paragraph for nested content; P_ closes it and restores the depth.
        /// </summary>
        public void P() {
            WriteLine("<P>", 1);
        }
        public void P_() {
            WriteLine("</P>", -1);
        }
        #endregion
        #region H1
        public void H1(string Text) {
            WriteLine(TextTag("H1", Text));
        }
        public void H1(string Format, params object[] args) {
            WriteLine(TextTag("H1", string.Format(Format, args)));
        }

        public void H1() {
            WriteLine("<H1>", 1);
        }
        public void H1_() {
            WriteLine("</H1>", -1);
        }
        #endregion
        #region H2
        public void H2(string Text) {
            WriteLine(TextTag("H2", Text));
        }
        public void H2(string Format, params object[] args) {
            WriteLine(TextTag("H2", string.Format(Format, args)));
        }

        public void H2() {
            WriteLine("<H2>", 1);
        }
        public void H2_() {
            WriteLine("</H2>", -1);
        }
        #endregion
        #region H3
        public void H3(string Text) {
            WriteLine(TextTag("H3", Text));
        }
        public void H3(string Format, params object[] args) {
            WriteLine(TextTag("H3", string.Format(Format, args)));
        }
        public void H3() {
            WriteLine("<H3>", 1);
        }
        public void H3_() {
            WriteLine("</H3>", -1);
        }
        #endregion
        #region HD1 - HD2
        /// <summary>
        /// HD1 to HD3 write span elements with a class the stylesheet can style; each closer writes
        /// a plain &lt;/span&gt;.
        /// </summary>
        public void HD1(string Text) {
            WriteLine(TextTag("span class='HD1'", Text));
        }
        public void HD1(string Format, params object[] args) {
            WriteLine(TextTag("span class='HD1'", string.Format(Format, args)));
        }
        public void HD1() {
            WriteLine("<span class='HD1'>", 1);
        }
        public void HD1_() {
            WriteLine("</span>", -1);
        }

        public void HD2(string Text) {
            WriteLine(TextTag("span class='HD2'", Text));
        }
        public void HD2(string Format, params object[] args) {
            WriteLine(TextTag("span class='HD2'", string.Format(Format, args)));
        }
        public void HD2() {
            WriteLine("<span class='HD2'>", 1);
        }
        public void HD2_() {
            WriteLine("</span>", -1);
        }

        public void HD3(string Text)
        {
            WriteLine(TextTag("span class='HD3'", Text));
        }
        public void HD3(string Format, params object[] args)
        {
            WriteLine(TextTag("span class='HD3'", string.Format(Format, args)));
        }

        public void HD3()
        {
            WriteLine("<span class='HD3'>", 1);
        }
        public void HD3_()
        {
            WriteLine("</span>", -1);
        }
        #endregion
        #region ListItem 
        /// <summary>
        /// Writes a one-line list item with its text encoded.
        /// </summary>
        public void ListItem(string Text) {
            WriteLine("<LI>" + HTMLEncodeSpecialChars(Text) + "</LI>");
        }
        public void ListItem(string Format, params object[] args) {
            WriteLine("<LI>" + HTMLEncodeSpecialChars(string.Format(Format, args)) + "</LI>");
        }
        
        /// <summary>
        /// Unlike the list containers, these item markers leave depth unchanged.
        /// </summary>
        public void ListItem() {
            WriteLine("<LI>");
        }
        public void ListItem_() {
            WriteLine("</LI>");
        }
        #endregion
        #region List
        /// <summary>
        /// Lists raise depth so that their items are indented under them.
        /// </summary>
        public void ListOrdered() {
            WriteLine("<OL>", 1);
        }
        public void ListOrdered_() {
            WriteLine("</OL>", -1);
        }

        public void ListUnOrdered() {
            WriteLine("<UL>", 1);
        }
        public void ListUnOrdered_() {
            WriteLine("</UL>", -1);
        }
        #endregion

        
        #region String appending
        //all write functions should go through these functions

        //use when Appending simple data
        //dont use when appending previously created html
        private void Append(string HTML) {
            // Adds text with no indent and no newline.
            strHTML.Append(HTML);
        }
        //use WriteLine depending on whether Indenting is going to be done
        public void WriteLine(string Line) {
            // Writes at the current depth without changing it.
            WriteLine(Line, 0);
        }
        //use WriteLine depending on whether Indenting is going to be done
        public void WriteLine(string Format, params object[] args) {
            // A single int argument binds to the (string, int) overload instead, and is taken as a
            // depth change.
            WriteLine(string.Format(Format, args), 0);
        }

        /// <summary>
        /// A negative change is applied before writing, so a closer lines up with its opener; a
        /// positive change is applied after, so children sit one level deeper. At depth 1,
        /// ("&lt;TABLE&gt;", 1) writes 2 spaces and moves to depth 2; ("&lt;/TABLE&gt;", -1) first
        /// drops to 1, then writes 2 spaces.
        /// </summary>
        public void WriteLine(string Line, int Indent) {
            if (Indent < 0) {
                mintIndent += Indent;
            }
            // Keeps the depth at zero or above, because new string(' ', n) throws when n is
            // negative.
            if (mintIndent < 0) {
                mintIndent = 0;
            }
            strHTML.AppendLine(new string(' ', mintIndent * IndentSpaces) + Line);
            if (Indent > 0) {
                mintIndent += Indent;
            }
        }
        /// <summary>
        /// Adds " &lt;br&gt;" after the line at the current depth.
        /// </summary>
        public void WriteLineBreak(string Line) {
            WriteLine(Line + " <br>", 0);
        }
        /// <summary>
        /// Applies the depth change after writing for either sign, so a negative value affects the
        /// following lines, not this one.
        /// </summary>
        public void WriteLineBreak(string Line, int Indent) {
            strHTML.AppendLine(new string(' ', mintIndent * IndentSpaces) + Line + " <br>");
            mintIndent += Indent;
        }
        #endregion
        #region HTML Private Utilities 
        /// <summary>
        /// Returns the name unchanged; Image passes src through it.
        /// </summary>
        private string FixFileName(string FileName) {
            return FileName;
        }
        /// <summary>
        /// Uses the same Tag string in both the opening and the closing tag, with the text encoded
        /// between them.
        /// </summary>
        private string TextTag(string Tag, string Text) {
            return string.Format("<{0}>{1}</{0}>", Tag, HTMLEncodeSpecialChars(Text));
        }
        private string TextTag(string Tag, string Attributes, string Text) {
           return string.Format("<{0} {1}>{2}</{0}>", Tag, CleanAttributes(Attributes), HTMLEncodeSpecialChars(Text)); 
        }
        /// <summary>
        /// Lets callers write attribute values in backticks inside C# strings; every backtick
        /// becomes a double quote.
        /// </summary>
        private string CleanAttributes(string Attributes) {
            return Attributes.Replace('`', '"');
        }
        #endregion
        #region Table  
        /// <summary>
        /// Clears the alternate flag, so the first TableRow after this sets it to true.
        /// </summary>
        public void Table() {
            WriteLine("<TABLE>", 1);
            _blnAlternateRow = false;
        }
        public void Table(string Attributes) {
            WriteLine(string.Format("<TABLE {0}>", CleanAttributes(Attributes)), 1);
            _blnAlternateRow = false;
        }
        public void Table_() {
            WriteLine("</TABLE>", -1);
        }
        /// <summary>
        /// Each row flips the flag: rows 1, 3 and 5 after Table are alternate, rows 2 and 4 are
        /// not.
        /// </summary>
        public void TableRow() {
            _blnAlternateRow = !_blnAlternateRow;
            WriteLine("<TR>", 1);
        }
        public void TableRow(string Attributes) {
            _blnAlternateRow = !_blnAlternateRow;
            WriteLine(string.Format("<TR {0}>", CleanAttributes(Attributes)), 1);
        }
        public void TableRow_() {
            WriteLine("</TR>", -1);
        }
        /// <summary>
        /// When colouring is on and the row is alternate, adds bgcolor from ColorTranslator.ToHtml;
        /// the default colour gives "#F7F3F7".
        /// </summary>
        public void TableCell(string Attributes) {
            if (DoAlternateRowColoring && _blnAlternateRow) {
                Attributes = string.Format("{0} bgcolor=\"{1}\"",Attributes,ColorTranslator.ToHtml(AlternateRowColor));    
            }    
            WriteLine(string.Format("<TD {0}>", CleanAttributes(Attributes)), 1);
        }
        /// <summary>
        /// Writes a complete cell on one line without changing depth. The encoding touches only
        /// characters above 127, so markup in Text, such as AddTable's font tags, still renders as
        /// markup.
        /// </summary>
        public void TableCell(string Attributes, string Text) {
            
            if (DoAlternateRowColoring && _blnAlternateRow) {
                Attributes = string.Format("{0} bgcolor=\"{1}\"",Attributes,ColorTranslator.ToHtml(AlternateRowColor));    
            }
            WriteLine(TextTag("TD", Attributes, HTMLEncodeSpecialChars(Text)));
        }
        /// <summary>
        /// Backticks in the format string become quotes before formatting.
        /// </summary>
        public void TableCell(string Attributes, string Format, params object[] args) {
            if (DoAlternateRowColoring && _blnAlternateRow) {
                Attributes = string.Format("{0} bgcolor=\"{1}\"",Attributes,ColorTranslator.ToHtml(AlternateRowColor));    
            }
            WriteLine(TextTag("TD", Attributes, HTMLEncodeSpecialChars(string.Format(CleanAttributes(Format), args))));
        }
        /// <summary>
        /// Passes empty attributes, so the cell is written as "&lt;TD &gt;" with no alternate
        /// colour.
        /// </summary>
        public void TableCellText(string Format, params object[] args) {
            WriteLine(TextTag("TD", "", HTMLEncodeSpecialChars(string.Format(CleanAttributes(Format), args))));
        }

        /// <summary>
        /// Text is encoded; no attributes and no alternate colour are applied.
        /// </summary>
        public void TableCellText(string Text) {
            WriteLine(TextTag("TD", Text));
        }

        /// <summary>
        /// Opens a cell for nested content without alternate colouring; TableCell_ closes it.
        /// </summary>
        public void TableCell() {
            WriteLine("<TD>", 1);
        }
        public void TableCell_() {
            WriteLine("</TD>", -1);
        }
        #endregion
        #region Horizontal Line 
        /// <summary>
        /// Self-closing tags; depth does not change.
        /// </summary>
        public void BR() {
            WriteLine("<br />", 0);
        }
        public void HR() {
            WriteLine("<hr />", 0);
        }
        #endregion
        #region Blockquote 
        /// <summary>
        /// Raises depth for the quoted content; Blockquote_ lowers it again.
        /// </summary>
        public void Blockquote() {
            WriteLine("<blockquote>", 1);
        }
        public void Blockquote_() {
            WriteLine("</blockquote>", -1);
        }
        #endregion
        /// <summary>
        /// Replaces each UTF-16 code unit above 127 with a decimal numeric entity; for example 'é'
        /// (233) becomes "&amp;#233;". The characters &lt;, &gt;, &amp; and quotes pass through
        /// unchanged, so markup in the text stays markup. Text must not be null, since foreach over
        /// null throws.
        /// </summary>
        public string HTMLEncodeSpecialChars(string text) {
            StringBuilder sb = new StringBuilder();
            foreach (char c in text) {
                if (c > 127) {
                    //this is a non-ascii char. Encode it as an HTML entity
                    sb.Append(string.Format("&#{0};", (int)c));
                }
                else {
                    sb.Append(c);
                }
            }
            return sb.ToString();
        }
        /// <summary>
        /// Works on the whole buffer, including markup that is already written.
        /// </summary>
        public void Replace(string Find, string Replace) {
            strHTML.Replace(Find, Replace);
        }
        #region File Local functions
        /// <summary>
        /// FileMode.OpenOrCreate creates an empty file when none exists. Any IOException, such as a
        /// sharing violation, is reported as in use.
        /// </summary>
        private static bool IsFileInUse(string path) {
            try {
                using (FileStream fs = new FileStream(path, FileMode.OpenOrCreate)) {}
                return false;
            }
            catch (IOException) {
                return true;
            }
        }
        #endregion
        /// <summary>
        /// Returns the raw buffer, the same text as GetHTML.
        /// </summary>
        public override string ToString() {
            return strHTML.ToString();
        }
        /// <summary>
        /// Overwrites the file with UTF-8 text; Encoding.UTF8 writes a byte order mark first.
        /// </summary>
        public void Save(string FileName) {
            System.IO.StreamWriter objStreamWriter;
            objStreamWriter = new System.IO.StreamWriter(FileName, false, System.Text.Encoding.UTF8);
            objStreamWriter.Write(strHTML.ToString());
            objStreamWriter.Flush();
            objStreamWriter.Close();
        }
        public string GetHTML() {
            return strHTML.ToString();
        }
        /// <summary>
        /// Width and Height are written only when non-empty, and Attributes is added as given
        /// without backtick conversion. Image("a.png", "100") writes &lt;img src="a.png"
        /// width="100" &gt;.
        /// </summary>
        public void Image(string FileName, string Width = "", string Height = "",string Attributes = "") {
            string Style = "<img src=\"" + FixFileName(FileName) + "\"";
            if(!string.IsNullOrEmpty(Width)) {
                Style += " width=\"" + Width + "\"";
            }
            if(!string.IsNullOrEmpty(Height)) {
                Style += " height=\"" + Height + "\"";
            }
            if (!string.IsNullOrEmpty(Attributes))
            {
                Style += " " + Attributes;
            }  
            WriteLine(Style + " >");
        }

        /// <summary>
        /// Embeds the image in the page as a PNG data URI; the caller must supply base64 PNG bytes.
        /// </summary>
        public void ImageBase64(string Base64) {
            WriteLine(string.Format("<img src=\"data:image/png;base64,{0}\" />", Base64));
        }
        /// <summary>
        /// Encodes the image as PNG in memory and embeds it, so the page needs no separate image
        /// file.
        /// </summary>
        public void Image(Image Bitmap) {
            System.IO.MemoryStream Stream = new System.IO.MemoryStream();
            Bitmap.Save(Stream, ImageFormat.Png);
            ImageBase64(Convert.ToBase64String(Stream.ToArray()));
        }

        /// <summary>
        /// Saves the built-in busy animation to a temp file and references it. Any failure is
        /// swallowed, and then no tag is written.
        /// </summary>
        public void BusyImage() {
            try {
                var FileName = Utility.FormatTempFileName("Busy.gif");
                global::SYTAREX.UI.Properties.Resources.Busy.Save(FileName);
                Image(FileName, "", "", "");
            }
            catch {
            }
        }
        /// <summary>
        /// Current nesting depth; only WriteLine, WriteLineBreak and HTMLStart change it.
        /// </summary>
        private int mintIndent = 0;

        #region Tables
        /// <summary>
        /// Read by the TableCell overloads that take attributes; when true, alternate rows get
        /// AlternateRowColor.
        /// </summary>
        public bool DoAlternateRowColoring = false;
        private bool _blnAlternateRow = false;
        /// <summary>
        /// Data Table, Linkfields comma separated, UniqueFields will only unique values in these fields
        /// </summary>
        public void AddTable(DataTable source, string LinkFields = "", string UniqueFields = "") {
            // Wraps the table in a new DataView, so rows come in the table's default view order.
            AddTable(new DataView(source), LinkFields, UniqueFields);
        }
        /// <summary>
        /// Data View, Linkfields comma separated, UniqueFields will only unique values in these fields
        /// </summary>
        public void AddTable(DataView source, string LinkFields = "", string UniqueFields = "")
        {
            // Any exception stops output where it happens and is swallowed, so elements already
            // opened may stay open and the depth stays raised.
            try
            {
                // Field names are split on commas and not trimmed, so "A, B" registers " B". A
                // name given twice makes Dictionary.Add throw, and the table is dropped.
                var unique = new Dictionary<string, List<string>>();
                if (UniqueFields.Trim().Length > 0)
                {
                    foreach (var f in UniqueFields.Split(','))
                    {
                        unique.Add(f, new List<string>());
                    }
                }
                var bgcolor = "";
                int Count = 0;
                var style = "";
                bool firstCol = true;
                // Link names are also untrimmed and compared exactly with column names.
                var links = new List<string>(LinkFields.Split(','));

                // A width of 1% together with nowrap cells makes the table shrink to its content.
                Table("border=\"0\" cellSpacing=\"0\" cellPadding=\"5\" width=\"1%\"");
                // Header row: one navy cell per column with the HTML-encoded name in bold white.
                TableRow();
                foreach (DataColumn c in source.Table.Columns)
                {
                    TableCell("nowrap bgcolor=\"#000080\"", string.Format("<font color=\"#FFFFFF\"><b>{0}</b></font>", WebUtility.HtmlEncode(c.ColumnName)));
                }
                TableRow_();

                // Filtering is done first, so Count below counts only the rows that are shown.
                var filteredRows = new List<DataRowView>();

                // A row is dropped when any unique column's value was seen before, but its new
                // values in other unique columns are still recorded. With "A,B" and rows (1,x),
                // (1,y), (2,y): row 2 is dropped for A=1 but records y, so row 3 is dropped for y.
                // Values compare as strings, so a null becomes "&nbsp;" and every null after the
                // first counts as a duplicate.
                foreach (DataRowView row in source)
                {
                    var doadd = true;
                    foreach (DataColumn c in source.Table.Columns)
                    {
                        if (unique.ContainsKey(c.ColumnName))
                        {
                            var data = SafeToString(row[c.ColumnName]);
                            if (unique[c.ColumnName].Contains(data))
                            {
                                doadd = false;
                            }
                            else
                            {
                                unique[c.ColumnName].Add(data);
                            }
                        }
                    }

                    if (doadd)
                    {
                        filteredRows.Add(row);
                    }
                }

                foreach (DataRowView row in filteredRows)
                {
                    firstCol = true;
                    TableRow();
                    foreach (DataColumn c in source.Table.Columns)
                    {
                        var val = SafeToString(row[c.ColumnName]);
                        // Count is the index of the shown row, not the TableRow flag. Even rows,
                        // starting with the first, are shaded #F7F3F7; odd rows are white.
                        if (Count % 2 == 0) { bgcolor = "bgcolor=\"#F7F3F7\""; }
                        else { bgcolor = "bgcolor=\"#FFFFFF\""; }

                        // Any value that parses as a number is right-aligned, including numeric
                        // text in string columns and link columns.
                        if (IsNumeric(val)) {
                            bgcolor += " align=\"right\"";
                        }
                        // Top borders on every row but the first and left borders on every column
                        // but the first draw only inner grid lines. The second row's third cell
                        // gets both.
                        style = " style=\"";
                        if (Count > 0) {   //top all below first should have line
                            style += "border-top-style: solid; border-top-width: 1px; ";
                        }
                        if (firstCol) {     //left on first nly
                            firstCol = false;
                        }
                        else {              //everything that is not first then needs a line on left
                            style += "border-left-style: solid; border-left-width: 1px;";
                        }
                        style += "\"";
                        
                        style += " nowrap";                      
                        
                        // DateTime columns are converted with SafeDataCaster.ToDateTime and
                        // formatted with DateFormat.
                        if(c.DataType == typeof(DateTime)) { //is date
                            TableCell(bgcolor + style, SafeDataCaster.ToDateTime(row[c.ColumnName]).ToString(_strDateFormat));
                        }
                        else {
                            //char auto date detection
                            if (c.ColumnName.ToLower().Contains("date")) {
                                //find numerical storage
                                if (c.DataType == typeof(int) || c.DataType == typeof(short) || c.DataType == typeof(long)) {
                                    TableCell(bgcolor + style, SafeDataCaster.ToDateTime(row[c.ColumnName]).ToString(_strDateFormat));    
                                    continue;
                                }
                            }
                            
                            // Numeric values outside link columns are parsed again in the current
                            // culture and shown with group separators and up to two decimals. In
                            // en-US, 1234567.891 shows as "1,234,567.89" and 0 as "0".
                            if(IsNumeric(val) && !links.Contains(c.ColumnName)) {
                                TableCell(bgcolor + style, string.Format("{0:###,###,###,##0.##}", double.Parse(val, NumberStyles.Any, CultureInfo.CurrentCulture)));
                            }
                            else {
                                // Non-null values are HTML-encoded; a null keeps "&nbsp;"
                                // unencoded, so it shows as a blank.
                                var cellValue = row[c.ColumnName];
                                if (!(cellValue is System.DBNull || cellValue == null)) {
                                    val = WebUtility.HtmlEncode(val);
                                }
                                if (links.Contains(c.ColumnName)) {
                                    val = string.Format("<a href=\"find://{0}\">{0}</a>", val);
                                }
                                TableCell(bgcolor + style, val);
                            }
                        }
                    }
                    TableRow_();
                    Count += 1;
                }
                Table_();
            }
            catch (Exception) {
            }
        }

        /// <summary>
        /// NumberStyles.Any also accepts currency symbols, group separators, exponents and
        /// parentheses, so in en-US "(1,000)" parses as -1000. "&amp;nbsp;" is not numeric.
        /// </summary>
        public bool IsNumeric(string val) {
            double d;
            return double.TryParse(val, NumberStyles.Any, CultureInfo.CurrentCulture, out d);
        }
        /// <summary>
        /// Null, DBNull and a throwing ToString all give "&amp;nbsp;", so table cells never come
        /// out empty.
        /// </summary>
        internal static string SafeToString(object Value) {
            if (Value is System.DBNull || Value == null) {
                return "&nbsp;";
            }
            try {
                return Value.ToString();
            }
            catch { }
            return "&nbsp;";
        }
        #endregion
        #region BrowserControlUtilities
        /// <summary>
        /// Path of the last rendered file, used by DoPrint and SendMail; it is null until Render
        /// runs.
        /// </summary>
        private string _strFileName;
        public void Render() {
            // Invalid file name characters are replaced with '_': "Sales: Q1/Q2" becomes "Sales_
            // Q1_Q2.html" before Utility.FormatTempFileName builds the temp path.
            _strFileName = Utility.FormatTempFileName(string.Join("_", Title.Split(Path.GetInvalidFileNameChars())) + ".html");
            StreamWriter f = new StreamWriter(_strFileName);
            f.Write(strHTML.ToString());
            f.Close();
            // Shows the written file, not the buffer, so later writes appear only after another
            // Render.
            browser.Navigate(_strFileName);
        }

        /// <summary>
        /// These four dialogs act on the document loaded in the browser.
        /// </summary>
        public void ShowPageSetupDialog() {
            browser.ShowPageSetupDialog();
        }

        public void ShowPrintPreviewDialog() {
            browser.ShowPrintPreviewDialog();
        }

        public void ShowSaveAsDialog() {
            browser.ShowSaveAsDialog();
        }

        public void ShowPrintDialog() {
            browser.ShowPrintDialog();
        }

        /// <summary>
        /// Prints the last rendered file through rundll32 and mshtml's PrintHTML entry point.
        /// Quotes are removed from the path because it is wrapped in quotes; before Render the path
        /// is empty. The process is started and not awaited.
        /// </summary>
        public void DoPrint() {
            using (var p = new System.Diagnostics.Process()) {
                string Root = Environment.GetFolderPath(Environment.SpecialFolder.System);
                p.StartInfo.FileName = Root + @"\rundll32.exe";
                p.StartInfo.Arguments = Root + @"\mshtml.dll,PrintHTML """ + (_strFileName ?? "").Replace("\"", "") + @"""";
                p.Start();
            }
        }
        #endregion

        #region Email
        /// <summary>
        /// Copies the date as a HTML onto the clipboard.
        /// </summary>
        public void CopyReportToClipboard() {
            var sb = new StringBuilder();

            // Copies the page loaded in the browser, not the current buffer.
            var HTMLData = browser.DocumentText;
           
            string result;
            // Removes anchor tags and keeps their text. Because '.' does not match newlines, each
            // match stays within one line; AddTable writes each link cell on its own line.
            string pattern = "<a.*>(.*)</a>";
            result = System.Text.RegularExpressions.Regex.Replace(HTMLData, pattern, "$1");

            // Header of the Windows clipboard HTML format. Each offset placeholder is 8 characters
            // long, so putting 8-digit numbers in its place leaves all the offsets unchanged.
            string clipHeader =
                "Version:1.0\r\n" +
                "                            StartHTML:<<<<<<<1\r\n" +
                "                            EndHTML:<<<<<<<2\r\n" +
                "                            StartFragment:<<<<<<<3\r\n" +
                "                            EndFragment:<<<<<<<4";

            sb.Append(clipHeader);
            // i marks where the document starts and f where it ends; the same pair serves as both
            // the HTML and the fragment range, so the fragment is the whole document.
            int i = sb.Length;
            sb.Append(result);
            int f = sb.Length;

            // To8CharsString always gives 8 digits for values below 100,000,000, so each
            // replacement keeps the same length.
            sb.Replace("<<<<<<<1", To8CharsString(i));
            sb.Replace("<<<<<<<2", To8CharsString(f));
            sb.Replace("<<<<<<<3", To8CharsString(i));
            sb.Replace("<<<<<<<4", To8CharsString(f));

            Clipboard.Clear();
            // TextDataFormat.Html places the text on the clipboard in the HTML format.
            Clipboard.SetText(sb.ToString(), TextDataFormat.Html);
        }

        /// <summary>
        /// Toolbar buttons forward to the matching public methods.
        /// </summary>
        private void cmdPrintSetup_Click(object sender, System.EventArgs e) {
            ShowPageSetupDialog();
        }

        private void cmdPrintPreview_Click(object sender, System.EventArgs e) {
            ShowPrintPreviewDialog();
        }

        private void cmdPrint_Click(object sender, System.EventArgs e) {
            ShowPrintDialog();
        }

        private void cmdFileSave_Click(object sender, System.EventArgs e) {
            ShowSaveAsDialog();
        }

        private void cmdCopy_Click(object sender, System.EventArgs e) {
            CopyReportToClipboard();
        }

        private void cmdFileSendMail_Click(object sender, System.EventArgs e) {
            SendMail();
        }

        /// <summary>
        /// Creates a mail through the helper with an empty recipient and body, Title as subject and
        /// the last rendered file attached. Any exception is shown in a message box.
        /// </summary>
        public void SendMail() {
            try {
                string To = "";
                string Body = "";
                SYTAREX.Services.OutlookHelper.NewEMailWithAttachment(To, Title, Body, _strFileName);
            }
            catch(Exception Exception) {
                System.Windows.Forms.MessageBox.Show(Exception.Message);
            }   
        }
        /// <summary>
        /// The leading '0' pads the number to 8 digits: 97 becomes "00000097".
        /// </summary>
        private static string To8CharsString(int x) {
            return x.ToString("0#######");
        }
        #endregion

        /// <summary>
        /// Goes through the virtual OnRefresh, so a derived control can rebuild the report instead
        /// of reloading it.
        /// </summary>
        private void cmdRefresh_Click(object sender, EventArgs e) {
            OnRefresh();
        }

        /// <summary>
        /// By default, reloads the current document in the browser.
        /// </summary>
        protected virtual void OnRefresh() {
            browser.Refresh();
        }

        private void browser_Navigating(object sender, WebBrowserNavigatingEventArgs e) {
           var URL = e.Url.OriginalString;

            if(URL.ToLower().Contains("find://")) {
                URL = URL.Substring(URL.ToLower().IndexOf("find://"));
            }
            if (URL.ToLower().Contains("cmd://"))
            {
                URL = URL.Substring(URL.ToLower().IndexOf("cmd://"));
            }
            if (URL.ToLower().StartsWith("find://")) {
                e.Cancel = true;
                if (FindLinkClicked != null) {
                    FindLinkClicked(URL.Substring("find://".Length).Replace("/",""));    
                }
                // Returning here keeps find links out of the cmd check below.
                return;
            }

        

            // Any URL other than these two schemes navigates normally.
            if (URL.ToLower().StartsWith("cmd://"))
            {
                e.Cancel = true;
                if (CMDLinkClicked != null)
                {
                    CMDLinkClicked(URL.Substring("cmd://".Length).Replace("/", ""));
                }
            }
        }

        #region Designer
        /// <summary>
        /// Disposed in Dispose when not null.
        /// </summary>
        private IContainer components = null;
        private ToolStripButton cmdPrintSetup;
        private ToolStripButton cmdPrintPreview;
        private ToolStripButton cmdPrint;
        private ToolStripLabel toolStripLabel1;
        private ToolStripButton cmdFileSave;
        private ToolStripLabel toolStripLabel2;
        private ToolStripButton cmdCopy;
        private ToolStripLabel toolStripLabel3;
        private ToolStripButton cmdFileSendMail;
        /// <summary>
        /// Public, so callers can change the toolbar and browser directly.
        /// </summary>
        public PlasticToolStrip toolbar;
        public WebBrowser browser;
        private ToolStripButton cmdRefresh;

        /// <summary>
        /// Frees the designer container when disposing, then runs the base disposal.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates the toolbar buttons, wires each Click to its handler, docks the browser to fill
        /// the control and hooks Navigating for the link schemes.
        /// </summary>
        private void InitializeComponent() {
            this.toolbar = new PlasticToolStrip();
            this.cmdPrintSetup = new ToolStripButton();
            this.cmdPrintPreview = new ToolStripButton();
            this.cmdPrint = new ToolStripButton();
            this.toolStripLabel1 = new ToolStripLabel();
            this.cmdFileSave = new ToolStripButton();
            this.toolStripLabel2 = new ToolStripLabel();
            this.cmdCopy = new ToolStripButton();
            this.toolStripLabel3 = new ToolStripLabel();
            this.cmdFileSendMail = new ToolStripButton();
            this.cmdRefresh = new ToolStripButton();
            this.browser = new WebBrowser();
            this.toolbar.SuspendLayout();
            this.SuspendLayout();
            // 
            // toolbar
            // 
            this.toolbar.AutoSize = false;
            this.toolbar.ClickThrough = true;
            this.toolbar.Font = new Font("Segoe UI", 9F);
            this.toolbar.GripMargin = new Padding(0, 0, 2, 0);
            this.toolbar.GripStyle = ToolStripGripStyle.Hidden;
            this.toolbar.Items.AddRange(new ToolStripItem[] {
                this.cmdPrintSetup,
                this.cmdPrintPreview,
                this.cmdPrint,
                this.toolStripLabel1,
                this.cmdFileSave,
                this.toolStripLabel2,
                this.cmdCopy,
                this.toolStripLabel3,
                this.cmdFileSendMail,
                this.cmdRefresh});
            this.toolbar.Location = new Point(0, 0);
            this.toolbar.Name = "toolbar";
            this.toolbar.OfficeRendererStyle = OfficeRendererStyles.Office2010;
            this.toolbar.Padding = new Padding(3, 3, 3, 2);
            this.toolbar.ShowButtonAlways = false;
            this.toolbar.ShowDropButtonAlways = false;
            this.toolbar.Size = new Size(702, 30);
            this.toolbar.SuppressHighlighting = false;
            this.toolbar.TabIndex = 0;
            this.toolbar.Text = "plasticToolStrip1";
            // 
            // cmdPrintSetup
            // 
            this.cmdPrintSetup.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.cmdPrintSetup.Image = global::SYTAREX.UI.Properties.Resources.FilePageSetup;
            this.cmdPrintSetup.ImageScaling = ToolStripItemImageScaling.None;
            this.cmdPrintSetup.ImageTransparentColor = Color.Magenta;
            this.cmdPrintSetup.Name = "cmdPrintSetup";
            this.cmdPrintSetup.Size = new Size(23, 22);
            this.cmdPrintSetup.Text = "Page Setup";
            this.cmdPrintSetup.Click += new EventHandler(this.cmdPrintSetup_Click);
            // 
            // cmdPrintPreview
            // 
            this.cmdPrintPreview.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.cmdPrintPreview.Image = global::SYTAREX.UI.Properties.Resources.FilePreview;
            this.cmdPrintPreview.ImageScaling = ToolStripItemImageScaling.None;
            this.cmdPrintPreview.ImageTransparentColor = Color.Magenta;
            this.cmdPrintPreview.Name = "cmdPrintPreview";
            this.cmdPrintPreview.Size = new Size(23, 22);
            this.cmdPrintPreview.Text = "Print Preview";
            this.cmdPrintPreview.Click += new EventHandler(this.cmdPrintPreview_Click);
            // 
            // cmdPrint
            // 
            this.cmdPrint.Image = global::SYTAREX.UI.Properties.Resources.FilePrint;
            this.cmdPrint.ImageScaling = ToolStripItemImageScaling.None;
            this.cmdPrint.ImageTransparentColor = Color.Magenta;
            this.cmdPrint.Name = "cmdPrint";
            this.cmdPrint.Size = new Size(52, 22);
            this.cmdPrint.Text = "Print";
            this.cmdPrint.Click += new EventHandler(this.cmdPrint_Click);
            // 
            // toolStripLabel1
            // 
            this.toolStripLabel1.ImageScaling = ToolStripItemImageScaling.None;
            this.toolStripLabel1.Name = "toolStripLabel1";
            this.toolStripLabel1.Size = new Size(10, 22);
            this.toolStripLabel1.Text = " ";
            // 
            // cmdFileSave
            // 
            this.cmdFileSave.Image = global::SYTAREX.UI.Properties.Resources.FileSave;
            this.cmdFileSave.ImageScaling = ToolStripItemImageScaling.None;
            this.cmdFileSave.ImageTransparentColor = Color.Magenta;
            this.cmdFileSave.Name = "cmdFileSave";
            this.cmdFileSave.Size = new Size(51, 22);
            this.cmdFileSave.Text = "Save";
            this.cmdFileSave.Click += new EventHandler(this.cmdFileSave_Click);
            // 
            // toolStripLabel2
            // 
            this.toolStripLabel2.ImageScaling = ToolStripItemImageScaling.None;
            this.toolStripLabel2.Name = "toolStripLabel2";
            this.toolStripLabel2.Size = new Size(10, 22);
            this.toolStripLabel2.Text = " ";
            // 
            // cmdCopy
            // 
            this.cmdCopy.Image = global::SYTAREX.UI.Properties.Resources.EditCopy;
            this.cmdCopy.ImageScaling = ToolStripItemImageScaling.None;
            this.cmdCopy.ImageTransparentColor = Color.Magenta;
            this.cmdCopy.Name = "cmdCopy";
            this.cmdCopy.Size = new Size(55, 22);
            this.cmdCopy.Text = "Copy";
            this.cmdCopy.Click += new EventHandler(this.cmdCopy_Click);
            // 
            // toolStripLabel3
            // 
            this.toolStripLabel3.ImageScaling = ToolStripItemImageScaling.None;
            this.toolStripLabel3.Name = "toolStripLabel3";
            this.toolStripLabel3.Size = new Size(10, 22);
            this.toolStripLabel3.Text = " ";
            // 
            // cmdFileSendMail
            // 
            this.cmdFileSendMail.Image = global::SYTAREX.UI.Properties.Resources.FileMail;
            this.cmdFileSendMail.ImageScaling = ToolStripItemImageScaling.None;
            this.cmdFileSendMail.ImageTransparentColor = Color.Magenta;
            this.cmdFileSendMail.Name = "cmdFileSendMail";
            this.cmdFileSendMail.Size = new Size(79, 22);
            this.cmdFileSendMail.Text = "Send Mail";
            this.cmdFileSendMail.Click += new EventHandler(this.cmdFileSendMail_Click);
            // 
            // cmdRefresh
            // 
            this.cmdRefresh.Alignment = ToolStripItemAlignment.Right;
            this.cmdRefresh.Image = global::SYTAREX.UI.Properties.Resources.Refresh;
            this.cmdRefresh.ImageScaling = ToolStripItemImageScaling.None;
            this.cmdRefresh.ImageTransparentColor = Color.Magenta;
            this.cmdRefresh.Name = "cmdRefresh";
            this.cmdRefresh.Size = new Size(66, 22);
            this.cmdRefresh.Text = "Refresh";
            this.cmdRefresh.Click += new EventHandler(this.cmdRefresh_Click);
            // 
            // browser
            // 
            this.browser.Dock = DockStyle.Fill;
            this.browser.Location = new Point(0, 30);
            this.browser.MinimumSize = new Size(20, 20);
            this.browser.Name = "browser";
            this.browser.Size = new Size(702, 325);
            this.browser.TabIndex = 1;
            this.browser.Navigating += new WebBrowserNavigatingEventHandler(this.browser_Navigating);
            // 
            // HTMLBrowser
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.browser);
            this.Controls.Add(this.toolbar);
            this.Name = "HTMLBrowser";
            this.Size = new Size(702, 355);
            this.toolbar.ResumeLayout(false);
            this.toolbar.PerformLayout();
            this.ResumeLayout(false);
        }
        #endregion

    }
}
