using System;
using System.Data;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using SYTAREX.UI.Graphite;
using SYTAREX.UI.HTML;
using SYTAREX.UI.Plastic;
using SYTAREX.UI.Style;

namespace SYTAREX.UI.Example
{
    /// <summary>
    /// A caller's form: a Dock with ToolButtons (one opens a drop-down menu), a FilterBuilder over
    /// a DataTable's columns whose Where shows in a label, and a StyleAlignment. Save writes an
    /// HTMLBuilder page of the same table.
    /// </summary>
    static class Program
    {
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();

            DataTable orders = new DataTable("Orders");
            orders.Columns.Add("Customer", typeof(string));
            orders.Columns.Add("Amount", typeof(decimal));
            orders.Columns.Add("Ordered", typeof(DateTime));
            orders.Rows.Add("Miller", 120.5m, new DateTime(2026, 11, 2));
            orders.Rows.Add("O'Brien", 80m, new DateTime(2026, 12, 1));

            Form form = new Form { Text = "SYTAREX.UI example", Size = new Size(520, 320) };
            Label where = new Label { Dock = DockStyle.Bottom, Height = 40, Text = "Where: " };
            Label status = new Label { Dock = DockStyle.Bottom, Height = 20 };

            FilterBuilder filter = new FilterBuilder { Location = new Point(10, 45), Width = 330 };
            foreach (DataColumn column in orders.Columns)
                filter.AddField(column);
            filter.Changed += sender => where.Text = "Where: " + filter.Where;
            filter.FilterHightChanged += sender => where.Text = "Where: " + filter.Where;

            StyleAlignment alignment = new StyleAlignment { Location = new Point(360, 45) };
            alignment.Changed += (s, e) => status.Text = "Alignment: " + alignment.Alignment;

            ContextMenuStrip menu = new ContextMenuStrip();
            menu.Items.Add("Clear criteria", null, (s, e) => filter.ClearCriteria());
            menu.Items.Add("Clear values", null, (s, e) => filter.ClearValues());

            Plastic.Dock dock = new Plastic.Dock { Dock = DockStyle.Top, Height = 30, Plastic = true };
            dock.Controls.Add(new ToolButton("Save page", null, (s, e) => status.Text = "Saved " + SavePage(orders)) { Top = 4, Left = 0, Width = 80, ButtonStyle = ToolButton.ToolButtonStyle.RowStart });
            dock.Controls.Add(new ToolButton { Text = "Filter", DropDownMenu = menu, Top = 4, Left = 1, Width = 70, ButtonStyle = ToolButton.ToolButtonStyle.RowEnd });
            dock.LayoutTools();

            form.Controls.AddRange(new Control[] { filter, alignment, where, status, dock });
            Application.Run(form);
        }

        static string SavePage(DataTable table)
        {
            HTMLBuilder page = new HTMLBuilder();
            page.HTMLStart(table.TableName);
            page.H1(table.TableName);
            page.AddTable(table);
            page.HTMLEnd();
            string file = Path.Combine(Path.GetTempPath(), table.TableName + ".html");
            page.Save(file);
            return file;
        }
    }
}
