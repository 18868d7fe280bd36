/*
 * Accumulates an HTML page as text in one StringBuilder through small calls that each write a tag
 * or a line, and hands it back through ToString or GetHTML or writes it out with Save. Opening
 * calls raise a shared indent level and the matching closing calls lower it, so the output is
 * nested correctly only when each open is paired with its close in order. HTMLStart clears the
 * buffer and writes the html and head sections and the opening body tag, and HTMLEnd writes the
 * closing body and html tags. AddTable turns a DataView into a striped table, formatting dates,
 * numbers and link columns cell by cell.
 */
using System;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Imaging;
using System.Data;
using System.Collections.Generic;
using SYTAREX.Services;

namespace SYTAREX.UI.HTML
{
    public class HTMLBuilder
    {
        /// <summary>
        /// Placeholder that SafeToString returns for null or DBNull values; AddTable writes it
        /// unencoded so the cell renders as a space.
        /// </summary>
        public const string NBSP = "&nbsp;";

        /// <summary>
        /// Changing it partway through a build affects only the lines written afterward.
        /// </summary>
        public int IndentSpaces = 2; // indent 2 spaces at each vertical indent level

        /// <summary>
        /// Holds the whole page built so far; HTMLStart and the Start overloads replace it with an
        /// empty builder.
        /// </summary>
        private StringBuilder strHTML = new StringBuilder("");

        /// <summary>
        /// Set by HTMLStart; the title written into the head comes from that call's argument.
        /// </summary>
        public string Title = "HTML";

        public string DateFormat
        {
            get
            {
                return _strDateFormat; 
            }
            set
            {
                _strDateFormat = value; 
            }
        }

        /// <summary>
        /// Format used by AddTable for DateTime cells and for integer columns whose name contains
        /// "date".
        /// </summary>
        private string _strDateFormat = "yyyy.MM.dd"; 

        /// <summary>
        /// Starts a page from scratch with the built-in stylesheet; afterward the indent level is
        /// 2, so body content is indented by 4 spaces.
        /// </summary>
        public void HTMLStart(string Title)
        {
            mintIndent = 0;
            strHTML = new StringBuilder("");
            this.Title = Title;
            HTML();
            Head(Title, SYTAREX.UI.Properties.Resources.Stylesheet);
            Body(); 
        }

        public void HTMLStart(string Title, string Styles)
        {
            mintIndent = 0;
            strHTML = new StringBuilder("");
            this.Title = Title;
            HTML();
            Head(Title, Styles);
            Body();
        }

        /// <summary>
        /// Only clears the buffer: the indent level is kept and no html, head or body tags are
        /// written.
        /// </summary>
        public void HTMLStart()
        {
            strHTML = new StringBuilder(""); 
        }

        /// <summary>
        /// Closes what HTMLStart opened; the indent returns to 0 only if every other open call was
        /// closed as well.
        /// </summary>
        public void HTMLEnd()
        {
            Body_(); 
            HTML_(); 
        }

        public void HTML()         { WriteLine("<HTML>", 1); }
        public void HTML_()        { WriteLine("</HTML>", -1); }
        
        /// <summary>
        /// Title and Styles are inserted exactly as given, without encoding.
        /// </summary>
        public void Head(string Title, string Styles)
        {
            Head();                WriteLine("<title>" + Title + "</title>");
            WriteLine("<style type=\"text/css\">" + Styles + "</style>");
            Head_(); 
        }
        /// <summary>
        /// Uses Append, which adds no indent or line break, so the anchor joins the text of the
        /// next written line; A_ closes it the same way.
        /// </summary>
        public void A(string URL)  { Append(string.Format("<a href=\"{0}\">", URL)); }

        /// <summary>
        /// The formatted link text is not encoded.
        /// </summary>
        public void A(string URL, string Format, params object[] args)  { Append(string.Format("<a href=\"{0}\">{1}</a>", URL, string.Format(Format, args))); }

        public void A_()           { Append("</a>");  }
        public void Head()         { WriteLine("<HEAD>", 1);      }
        public void Head_()        { WriteLine("</HEAD>", -1);    }
        public void Body()         { WriteLine("<BODY>", 1);      }
        public void Body_()        { WriteLine("</BODY>", -1);    }
        /// <summary>
        /// Text overloads write the opening tag, the encoded text and the closing tag on one line
        /// with no indent change, while the no-argument overloads open a block and indent what
        /// follows.
        /// </summary>
        public void P(string Text)  { WriteLine(TextTag("P", Text)); }
        public void P(string Format, params object[] args)  { WriteLine(TextTag("P", string.Format(Format, args))); }
        public void P()            { WriteLine("<P>", 1);         }
        public void P_()           { WriteLine("</P>", -1);       }
        public void H1(string Text)  { WriteLine(TextTag("H1", Text)); }
        public void H1(string Format, params object[] args)  { WriteLine(TextTag("H1", string.Format(Format, args))); }
        public void H1()           { WriteLine("<H1>", 1);        }
        public void H1_()          { WriteLine("</H1>", -1);      }
        public void H2(string Text)  { WriteLine(TextTag("H2", Text)); }
        public void H2(string Format, params object[] args)  { WriteLine(TextTag("H2", string.Format(Format, args))); }
        public void H2()           { WriteLine("<H2>", 1);        }
        public void H2_()          { WriteLine("</H2>", -1);      }
        public void H3(string Text)  { WriteLine(TextTag("H3", Text)); }
        public void H3(string Format, params object[] args)  { WriteLine(TextTag("H3", string.Format(Format, args))); }
        public void H3()           { WriteLine("<H3>", 1);        }
        public void H3_()          { WriteLine("</H3>", -1);      }
        /// <summary>
        /// HD1 to HD3 produce span elements carrying those class names, and all three close with a
        /// plain span end tag.
        /// </summary>
        public void HD1(string Text)  { WriteLine(TextTag("span class='HD1'", Text)); }
        public void HD1(string Format, params object[] args)  { WriteLine(TextTag("span class='HD1'", string.Format(Format, args))); }
        public void HD1()          { WriteLine("<span class='HD1'>", 1);        }
        public void HD1_()         { WriteLine("</span>", -1);      }
        public void HD2(string Text)  { WriteLine(TextTag("span class='HD2'", Text)); }
        public void HD2(string Format, params object[] args)  { WriteLine(TextTag("span class='HD2'", string.Format(Format, args))); }
        public void HD2()           { WriteLine("<span class='HD2'>", 1);        }
        public void HD2_()          { WriteLine("</span>", -1);      }
        public void HD3(string Text)  { WriteLine(TextTag("span class='HD3'", Text)); }
        public void HD3(string Format, params object[] args)  { WriteLine(TextTag("span class='HD3'", string.Format(Format, args))); }
        public void HD3()           { WriteLine("<span class='HD3'>", 1);        }
        public void HD3_()          { WriteLine("</span>", -1);      }

        /// <summary>
        /// Neither these overloads nor ListItem() and ListItem_() change the indent, so item
        /// content stays at the list's level.
        /// </summary>
        public void ListItem(string Text)   { WriteLine("<LI>" + HTMLEncodeSpecialChars(Text) + "</LI>"); }

        public void ListItem(string Format, params object[] args)   { WriteLine("<LI>" +
                                                                                HTMLEncodeSpecialChars(string.Format(Format, args))
                                                                                + "</LI>"); }

        public void ListItem()              { WriteLine("<LI>");           }
        public void ListItem_()             { WriteLine("</LI>");          }
        public void ListOrdered()           { WriteLine("<OL>", 1);        }
        public void ListOrdered_()          { WriteLine("</OL>", -1);      }
        public void ListUnOrdered()         { WriteLine("<UL>", 1);        }
        public void ListUnOrdered_()        { WriteLine("</UL>", -1);      }
            
        private void Append(string HTML)    { strHTML.Append(HTML); }

        public void WriteLine(string Line)  { WriteLine(Line, 0); }

        public void WriteLine(string Format, params object[] args)  { WriteLine(string.Format(Format, args), 0); }
   
        /// <summary>
        /// A negative Indent is applied before writing so a closing tag lines up with its opening
        /// tag, and a positive one after writing so only the enclosed lines move in; e.g. at level
        /// 1, "&lt;BODY&gt;" with Indent 1 is written after 2 spaces and leaves the level at 2. The
        /// clamp at 0 keeps extra closes from asking new string for a negative count.
        /// </summary>
        public void WriteLine(string Line, int Indent)
        {
            if (Indent < 0) mintIndent += Indent;
            if (mintIndent < 0) mintIndent = 0;
            strHTML.AppendLine(new string(' ', mintIndent * IndentSpaces) + Line);
            if (Indent > 0) mintIndent += Indent;
        }

        public void WriteLineBreak(string Line)  { WriteLine(Line + " <br>", 0); }

        /// <summary>
        /// Unlike WriteLine, the Indent is applied after writing whatever its sign, and the level
        /// is not clamped here.
        /// </summary>
        public void WriteLineBreak(string Line, int Indent)
        {
            strHTML.AppendLine(new string(' ', mintIndent * IndentSpaces) + Line + " <br>");
            mintIndent += Indent;
        }

        /// <summary>
        /// Only spaces are escaped, as %20; every other character in the path is written unchanged.
        /// </summary>
        private string FixFileName(string FileName)
        {
            return FileName.Replace(" ", "%20");
        }

        /// <summary>
        /// Text passes through HTMLEncodeSpecialChars, which leaves ASCII such as &lt; and &amp;
        /// untouched, so markup inside Text stays markup.
        /// </summary>
        private string TextTag(string Tag, string Text)
        {
            return string.Format("<{0}>{1}</{0}>", Tag, HTMLEncodeSpecialChars(Text));
        }

        /// <summary>
        /// Attributes go through CleanAttributes, so backticks become double quotes; with empty
        /// Attributes the tag keeps a trailing space, e.g. "&lt;TD &gt;".
        /// </summary>
        private string TextTag(string Tag, string Attributes, string Text)
        {
            return string.Format("<{0} {1}>{2}</{0}>", Tag, CleanAttributes(Attributes), HTMLEncodeSpecialChars(Text));
        }

        /// <summary>
        /// Lets callers write attribute values in backticks in place of escaped quotes:
        /// "width=`50%`" becomes width="50%".
        /// </summary>
        private string CleanAttributes(string Attributes)
        {
            return Attributes.Replace('`', '"');
        }
        public void Table()
        {
            WriteLine("<TABLE>", 1);
        }
        public void Table(string Attributes)
        {
            WriteLine(string.Format("<TABLE {0}>", CleanAttributes(Attributes)), 1);
        }
        public void Table_()
        {
            WriteLine("</TABLE>", -1);
        }
        public void TableRow()
        {
            WriteLine("<TR>", 1);
        }
        public void TableRow(string Attributes)
        {
            WriteLine(string.Format("<TR {0}>", CleanAttributes(Attributes)), 1);
        }
        public void TableRow_()
        {
            WriteLine("</TR>", -1);
        }
        public void TableCell(string Attributes)
        {
            WriteLine(string.Format("<TD {0}>", CleanAttributes(Attributes)), 1);
        }
        public void TableCell(string Attributes, string Text)
        {
            // The text is encoded here and again in TextTag; the second pass changes nothing
            // because the first leaves only ASCII characters.
            WriteLine(TextTag("TD", Attributes, HTMLEncodeSpecialChars(Text)));
        }
        public void TableCell(string Attributes, string Format, params object[] args)
        {
            // CleanAttributes is also applied to the format string, so backticks in the cell text
            // become double quotes too.
            WriteLine(TextTag("TD", Attributes, 
                                HTMLEncodeSpecialChars(string.Format(CleanAttributes(Format), args))));
        }
        public void TableCellText(string Format, params object[] args)
        {
            WriteLine(TextTag("TD", "",
                                HTMLEncodeSpecialChars(string.Format(CleanAttributes(Format), args))));
        }
        public void TableCellText(string Text)
        {
            WriteLine(TextTag("TD", Text));
        }
        public void TableCell()
        {
            WriteLine("<TD>", 1);
        }
        public void TableCell_()
        {
            WriteLine("</TD>", -1);
        }
        public void Blockquote()
        {
            WriteLine("<blockquote>", 1);
        }
        public void Blockquote_()
        {
            WriteLine("</blockquote>", -1);
        }
        /// <summary>
        /// Replaces each character above 127 with a decimal character reference and copies ASCII as
        /// it is, e.g. "café" becomes "caf&amp;#233;".
        /// </summary>
        public string HTMLEncodeSpecialChars(string text)
        {
            StringBuilder b = new StringBuilder();

            foreach(char charSpecial in text)
            {
                if (charSpecial > 127)
                {
                    b.Append(string.Format("&#{0};", (int)charSpecial));
                }
                else
                {
                    b.Append(charSpecial);
                }
            }
            return b.ToString();
        } 
        /// <summary>
        /// Applies to everything written so far; StringBuilder.Replace edits the builder in place.
        /// </summary>
        public void Replace(string Find, string Replace)
        {
            this.strHTML = this.strHTML.Replace(Find, Replace);
        }

        /// <summary>
        /// Treats a file as in use when opening it for reading and writing raises an IOException;
        /// OpenOrCreate creates the file if it does not exist.
        /// </summary>
        private static bool IsFileInUse(string path)
        {
            FileStream fs;

            try
            {
                using(fs = new FileStream(path, FileMode.OpenOrCreate)) {}
                return false;
            }
            catch (IOException)
            {
                return true;
            }
        }

        public override string ToString()
        {
            return strHTML.ToString();
        }

        /// <summary>
        /// Overwrites FileName with the whole buffer, written as UTF-8.
        /// </summary>
        public void Save(string FileName)
        {
            StreamWriter sw = new StreamWriter(FileName, false, Encoding.UTF8);
            sw.Write(strHTML.ToString());
            sw.Flush(); 
            sw.Close();
        }

        public string GetHTML()
        {
            return strHTML.ToString();
        }

        public void Image(string FileName)  { Image(FileName, "", ""); }

        /// <summary>
        /// Width and Height are copied as strings, so values such as "50%" pass through unchanged,
        /// and an empty value leaves that attribute out.
        /// </summary>
        public void Image(string FileName, string Width = "", string Height = "")
        {
            string Tag = "<img src=\"" + FixFileName(FileName) + "\"";
            if (Width.Length > 0)
            {
                Tag = Tag +  " width=\"" + Width + "\"";
            }
            if (Height.Length > 0)
            {
                Tag = Tag + " height=\"" + Height + "\"";
            }

            WriteLine(Tag + " >");
        }

        public void ImageBase64(string Base64)
        {
            WriteLine(string.Format("<img src=\"data:image/png;base64,{0}\" />", Base64));
        }

        /// <summary>
        /// Embeds the image as a PNG data URI, so the page needs no separate image file.
        /// </summary>
        public void Image(Image Bitmap)
        {
            using (MemoryStream ms = new MemoryStream())
            {
                // Convert Image to byte[]

                Bitmap.Save(ms, System.Drawing.Imaging.ImageFormat.Png);

                ImageBase64(System.Convert.ToBase64String(ms.ToArray()));
            }
        }

        /// <summary>
        /// Saves the Busy resource under a path from Utility.FormatTempFileName and links to it by
        /// file name; any failure leaves no tag.
        /// </summary>
        public void BusyImage()
        {
            try
            {
                string FileName = Utility.FormatTempFileName("Busy.gif", "");
                SYTAREX.UI.Properties.Resources.Busy.Save(FileName);
                Image(FileName);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Wraps the table in a new DataView with no sort or filter set.
        /// </summary>
        public void AddTable(DataTable source, string LinkFields = "")
        {
            AddTable(new DataView(source), LinkFields);
        }

        public void AddTable(DataView source, string LinkFields = "")
        {
            try
            {
                string strClass;
                int Row = 0;
                string strStyle;
                bool FirstCell = true;
                List<string> Links = new List<string>(LinkFields.Split(','));

                Table("border=\"0\" cellSpacing=\"0\" cellPadding=\"5\" width=\"1%\"");

                TableRow();
                foreach (DataColumn Column in source.Table.Columns)
                {
                    // The column name is HTML-encoded before the font and bold tags are added, and
                    // TextTag keeps those tags because it escapes only non-ASCII characters.
                    TableCell(string.Format("nowrap bgcolor=\"{0}\"", TABLE_BACKCOLOR), 
                              string.Format("<font color=\"{1}\"><b>{0}</b></font>", System.Net.WebUtility.HtmlEncode(Column.ColumnName), TABLE_FORECOLOR));
                }
                TableRow_();
                foreach (DataRowView DataRow in source)
                {
                    FirstCell = true;
                    TableRow();

                    foreach (DataColumn Column in source.Table.Columns)
                    {
                        string Value = SafeToString(DataRow[Column.ColumnName]);

                        // Even rows, starting with Row 0, get #F7F3F7 and odd rows get white,
                        // which produces the stripes.
                        if (Row % 2 == 0)
                        {
                            strClass = "bgcolor=\"#F7F3F7\"";
                        }
                        else
                        {
                            strClass = "bgcolor=\"#FFFFFF\"";
                        }

                        if (IsNumeric(Value))
                        {
                            strClass += " align=\"right\"";
                        }

                        // Top borders on each row after the first and left borders on each cell
                        // after the first draw lines only between cells, with no outer frame.
                        strStyle = " style=\"";
                        if (Row > 0)
                        {
                            strStyle += "border-top-style: solid; border-top-width: 1px; ";
                        }
                        if (FirstCell)
                        {
                            FirstCell = false;
                        }
                        else
                        {
                            strStyle += "border-left-style: solid; border-left-width: 1px;";
                        }

                        strStyle += "\"";

                        if (TABLE_NOWRAP)
                        {
                            strClass += " nowrap";
                        }
                        
                        // DateTime columns, and integer columns whose lowercased name contains
                        // "date", are converted by SafeDataCaster.ToDateTime and printed with
                        // DateFormat.
                        if (Column.DataType == typeof(DateTime)) {
                            TableCell(strClass + strStyle, SafeDataCaster.ToDateTime(DataRow[Column.ColumnName]).ToString(_strDateFormat));
                        } else 
                        if (Column.ColumnName.ToLower().Contains("date") && (Column.DataType == typeof(int) || Column.DataType == typeof(short) || Column.DataType == typeof(long) ))
                        {
                            TableCell(strClass + strStyle, SafeDataCaster.ToDateTime(DataRow[Column.ColumnName]).ToString(_strDateFormat));
                        }
                        else
                        {                            
                            // The numeric test runs on the text, so string columns that hold
                            // digits are reformatted too: "00123" prints as 123, and under a
                            // comma-grouping culture 1234567.891 prints as 1,234,567.89.
                            if (IsNumeric(Value) && !Links.Contains(Column.ColumnName))
                            {
                                TableCell(strClass + strStyle, string.Format("{0:###,###,###,##0.##}", double.Parse(Value, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.CurrentCulture)));
                            }
                            else
                            {
                                // The NBSP placeholder is left raw so empty cells render as a
                                // space and not as literal "&nbsp;" text.
                                if (Value != NBSP)
                                {
                                    Value = System.Net.WebUtility.HtmlEncode(Value);
                                }

                                if (Links.Contains(Column.ColumnName))
                                {
                                    Value = string.Format("<a href=\"find://{0}\">{0}</a>", Value);

                                }

                                TableCell(strClass + strStyle, Value);
                            }
                        }
                    }
                    TableRow_();

                    Row++;
                }
                Table_();
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// NumberStyles.Any accepts currency symbols, group separators, exponents and parentheses,
        /// so "(1,000)" counts as numeric, as -1000, under a comma-grouping culture.
        /// </summary>
        public bool IsNumeric(string val)
        {
            double d;
            return double.TryParse(val, System.Globalization.NumberStyles.Any,
                                                    System.Globalization.CultureInfo.CurrentCulture, out d);
        }

        /// <summary>
        /// Null and DBNull map to NBSP so empty cells still render; if ToString throws, the same
        /// placeholder is returned.
        /// </summary>
        internal static string SafeToString(object Value)
        {
            if (Value is DBNull || Value == null)
            {
                return NBSP;
            }

            try
            {
                return Value.ToString();
            }
            catch
            {
            }

            return NBSP;
        }


        /// <summary>
        /// These are the header cell background and text colours used by AddTable, and TABLE_NOWRAP
        /// adds nowrap to each data cell.
        /// </summary>
        public string TABLE_BACKCOLOR = "#000080";
        public string TABLE_FORECOLOR = "#FFFFFF";
        public bool TABLE_NOWRAP = true;

        public void AppendLine(string HTML)
        {
            WriteLine(HTML);

        }

        /// <summary>
        /// The single string argument binds to the params overload of WriteLine, so Format is
        /// filled from one value, e.g. "&lt;b&gt;{0}&lt;/b&gt;" with "x" gives
        /// "&lt;b&gt;x&lt;/b&gt;".
        /// </summary>
        public void AppendLine(string Format, string args)
        {
            WriteLine(Format, args);

        }

        /// <summary>
        /// Current nesting level; each level indents a line by IndentSpaces spaces.
        /// </summary>
        private int mintIndent;
    }
}
