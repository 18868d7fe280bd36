/*
 * Hosts one FilterBuilderItem row per filter criterion, plus one add-new row with no field, built
 * over a name-keyed set of fields. Fields are registered through AddField. Rows are added from a
 * field, a field name or an XML element, and each AddCriteria or RemoveCriteria call runs
 * UpdateListState. That call keeps the add-new row last, shows it only while some field is unused,
 * and raises FilterHightChanged. Rows report edits through FilterItemChanged, which raises
 * Changed. Where joins the rows' conditions with AND, and XML saves and restores rows in the
 * FilterBuilderCriteria format or reads the simpler Criteria format.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.Windows.Forms.Layout;
using System.Drawing;
using System.Drawing.Design;
using System.ComponentModel.Design;
using System.Xml;
using System.Data;
using System.Data.SqlClient;
using System.Resources;
using SYTAREX.UI.Properties;
using SYTAREX.Services;

namespace SYTAREX.UI.Graphite
{
    public class FilterBuilder : UserControl
    {   internal Dictionary<string, FilterBuilderField> _colFields = new Dictionary<string, FilterBuilderField>();
        /// <summary>
        /// Operator definitions parsed once from the OperatorsXML resource. It is internal, so code
        /// elsewhere in the assembly can read it.
        /// </summary>
        internal XmlDocument _docOperators;
        /// <summary>
        /// Root element name of the full XML format, used by both XmlNodeSave and XmlNodeLoad.
        /// </summary>
        const string XML_NODE_NAME = "FilterBuilderCriteria";

        public event SimpleEventHandler Changed;
        public event SimpleEventHandler EnterPressed;
        /// <summary>
        /// Raised after the set of rows changes; FilterHeight gives the height that matches the new
        /// row count.
        /// </summary>
        public event SimpleEventHandler FilterHightChanged;


        public FilterBuilder()
        {
            InitializeComponent();
            _docOperators = new XmlDocument();
            _docOperators.LoadXml(Resources.OperatorsXML);
            // Creates the add-new row, so the control never starts with an empty child collection.
            ClearCriteria();

        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // FilterBuilder2
            // 
            this.BackColor = System.Drawing.Color.Silver;
            this.Name = "FilterBuilder2";
            this.Padding = new System.Windows.Forms.Padding(1);
            this.Size = new System.Drawing.Size(1011, 150);
            this.ResumeLayout(false);
        }
        protected override void Dispose(bool disposing)
        {   ClearCriteria(true);
            base.Dispose(disposing);
        }
        LayoutEngine _layoutEngine;
        /// <summary>
        /// Replaces the default layout with a single StackLayoutEngine, created on first access and
        /// reused afterwards.
        /// </summary>
        public override LayoutEngine LayoutEngine
        {
            get
            {
                if (_layoutEngine == null)
                    _layoutEngine = new StackLayoutEngine();
                return _layoutEngine;
            }
        }
        /// <summary>
        /// Maps the column type to a FieldTypes value in this order. DateTime becomes Date. An int
        /// or short column whose name contains "date" in any case becomes DateValue, so "OrderDate"
        /// as int is DateValue but as Int64 is Number. bool becomes Bool, the listed numeric types
        /// become Number, and anything else, such as decimal or string, becomes Text.
        /// </summary>
        public FilterBuilderField AddField(System.Data.DataColumn Column, string Caption = "")
        {   FieldTypes Type;

            if (Column.DataType == typeof(System.DateTime))
            {
                Type = FieldTypes.Date;
            }
            else if (Column.ColumnName.ToLower().Contains("date") && 
                    (Column.DataType == typeof(int) ||
                     Column.DataType == typeof(short) ||
                     Column.DataType == typeof(System.Int32)))
            {
                Type = FieldTypes.DateValue;
            }
            else if (Column.DataType == typeof(bool))
            {
                Type = FieldTypes.Bool;
            }
            else if (Column.DataType == typeof(int) ||
                     Column.DataType == typeof(short) ||
                     Column.DataType == typeof(Int32) ||
                     Column.DataType == typeof(Int64) ||
                     Column.DataType == typeof(float) ||
                     Column.DataType == typeof(double))
            {
                Type = FieldTypes.Number;
            }
            else
            {
                Type = FieldTypes.Text;
            }
            return AddField(Column.ColumnName, Type, Caption);
        }
        public FilterBuilderField AddField(string Name, FieldTypes Type = FieldTypes.Text, string Caption="", List<string> ListItems = null)
        {   FilterBuilderField Item;
            // With no caption given, the field name is shown, so AddField("Qty") displays "Qty".
            if (Caption.Length==0) Caption=Name;
            Item = new FilterBuilderField(Name, Caption, Type, ListItems);
            _colFields.Add(Item.Name, Item);

            return Item;
        }
        internal List<FilterBuilderField> GetAvailableFields()
        {   List<FilterBuilderField> Items = new List<FilterBuilderField>();

            foreach (FilterBuilderField item in _colFields.Values)
            {
                // A field is offered only while no row uses it, which is why each field can appear
                // in at most one row added through the picker.
                if (FieldInUse(item) == false)
                {
                    Items.Add(item);
                }
            }
            return Items;
        }
        internal bool FieldInUse(FilterBuilderField Field)
        {
            // Every child is cast to FilterBuilderItem and compared by reference. The add-new row
            // has a null field, so it never matches a real field.
            foreach (FilterBuilderItem Item in this.Controls)
            {
                if (Item.Field == Field)
                {
                    return true;
                }
            }
            return false;
        }
        public void ClearFields()
        {
            _colFields.Clear();
        }

        public FilterBuilderItem AddCriteria(FilterBuilderField Field)
        {   FilterBuilderItem Item;

            Item = new FilterBuilderItem(this, Field);
            this.Controls.Add(Item);
            // Runs after the row is in Controls, so the visibility count and the raised height
            // include it.
            UpdateListState();
            // Only this overload focuses the new row. The name and XML overloads leave focus where
            // it was.
            Item.Focus();

            return Item;
        }
        public FilterBuilderItem AddCriteria(string FieldName)
        {   FilterBuilderField Field;

            // An unknown name returns null and adds nothing; XmlNodeLoadSimpleFilter relies on
            // this to skip such entries.
            if (_colFields.TryGetValue(FieldName, out Field))
            {
                FilterBuilderItem Item;
                Item = new FilterBuilderItem(this, Field);
                this.Controls.Add(Item);
                UpdateListState();
                return Item;
            }
            return null;
        }
        public FilterBuilderItem AddCriteria(System.Xml.XmlElement node)
        {   FilterBuilderField Field;

            if (_colFields.TryGetValue(node.GetAttribute("FieldName"), out Field))
            {   FilterBuilderItem Item;
                Item = new FilterBuilderItem(this, Field);
                // The row's state is restored from the element before it joins Controls and before
                // UpdateListState runs.
                Item.XmlLoad(node);
                this.Controls.Add(Item);
                UpdateListState();
                return Item;
            }
            return null;
        }


        public bool SetCriteria(string fieldName, string fieldValue)
        {
            // Returns false and adds no row when the name is unknown; otherwise it adds a focused
            // row and sets its value.
            if ( !_colFields.ContainsKey(fieldName))
            {
                return false;   
            }

            FilterBuilderField field = _colFields[fieldName];
            FilterBuilderItem item = AddCriteria(field);
            item.Value = fieldValue;
            return true;
        }


        public void RemoveCriteria(FilterBuilderItem filterBuilderItem)
        {
            this.Controls.Remove(filterBuilderItem);
            // The row is removed before it is disposed, so the control never keeps a disposed
            // child.
            filterBuilderItem.Dispose();
            UpdateListState();
        }
        
        public void UpdateListState()
        {   _itemAddNew.SendToBack();
            // The count excludes the add-new row itself. For example, with 3 fields and 3 criteria
            // there are 4 controls; 4 - 1 = 3 is not less than 3, so the row is hidden.
            _itemAddNew.Visible = (this.Controls.Count - 1) < _colFields.Count;
            RaiseFilterHightChanged();
        }
        internal void FilterItemChanged(object sender)
        {
            RaiseChanged();
        }

        FilterBuilderItem _itemAddNew;
        public void ClearCriteria(bool Disposing = false)
        {
            // Clears each row's back-reference before the rows are removed and disposed.
            foreach (FilterBuilderItem item in this.Controls)
                item._filterBuilder = null;
            // The rows are copied out first so they can be disposed after Controls.Clear, not
            // while that collection is being walked.
            FilterBuilderItem[] items = new FilterBuilderItem[this.Controls.Count];
            this.Controls.CopyTo(items, 0);
            this.Controls.Clear();
            foreach (FilterBuilderItem item in items)
                item.Dispose();
            if (!Disposing)
            {
                // The replacement add-new row has no field.
                _itemAddNew = new FilterBuilderItem(this, null);
                this.Controls.Add(_itemAddNew);
                RaiseFilterHightChanged();
            }
        }
        public void ClearValues()
        {
            // This also blanks the add-new row, since it is one of the children.
            foreach (FilterBuilderItem Item in this.Controls)
            { Item.Value = ""; }
        }
        internal void RaiseChanged()
        {
            if (Changed != null)
            {
                Changed(this);
            }
        }
        internal void RaiseFilterHightChanged()
        {
            if (FilterHightChanged != null)
            {
                FilterHightChanged(this);
            }
        }
        internal void RaiseEnterPressed()
        {
            if (EnterPressed != null)
            {
                EnterPressed(this);
            }
        }
        public string Where
        {
            get
            {
                StringBuilder sb = new StringBuilder();
                string Join = "\r\n  AND ";
                foreach (FilterBuilderItem Item in this.Controls)
                {
                    // A trimmed condition of two characters or fewer is skipped, which drops empty
                    // rows. For example, rows "A = 1", "" and "B = 2" give "A = 1\r\n  AND B = 2".
                    string Where = Item.Where.Trim();
                    if (Where.Length > 2)
                    {
                        if (sb.Length > 0) sb.Append(Join);
                        sb.Append(Where);
                    }
                }
                return sb.ToString();
            }
        }
        public int FilterHeight
        {   get
            {
                // 24 pixels per child plus vertical padding, minus one. For example, 2 children
                // with padding 1 give 2*24 + 1 + 1 - 1 = 49.
                int H = (this.Controls.Count * 24) + this.Padding.Top + this.Padding.Bottom - 1;
                // When every field is in use, the add-new row is hidden, so its height is taken
                // off.
                if ((this.Controls.Count - 1) >= _colFields.Count)
                {
                    H -= _itemAddNew.Height;
                }
                return H;
            }
        }
        public string XML
        {
            get
            {
                XmlDocument doc = new XmlDocument();
                doc.AppendChild(this.XmlNodeSave(doc));
                return doc.OuterXml;
            }
            set
            {
                XmlDocument doc = new XmlDocument();
                // Malformed XML throws here. If the root is neither FilterBuilderCriteria nor
                // Criteria, the existing rows stay and only UpdateListState runs.
                doc.LoadXml(value);
                XmlElement node = (XmlElement)doc.SelectSingleNode(XML_NODE_NAME);
                if (node != null)
                {  XmlNodeLoad(node);
                }
                else
                {
                    node = (XmlElement)doc.SelectSingleNode("Criteria");
                    if (node != null)
                    {  XmlNodeLoadSimpleFilter(node);
                    }
                }
                UpdateListState();
            }
        }
        
        public void XmlNodeLoadSimpleFilter(XmlElement node)
        {   if (node==null) return;
            if (node.Name!="Criteria") return;
            this.SuspendLayout();
            this.ClearCriteria();
            foreach (XmlElement child in node.SelectNodes("Field"))
            {   FilterBuilderItem Item;
                // Reads the Name attribute, defaulting to "". A name that matches no field yields
                // null and the entry is skipped.
                Item = this.AddCriteria(sytarexXML.GetAttribute(child, "Name", ""));
                if (Item != null)
                {   Item.Operator = sytarexXML.GetAttribute(child, "Operator", "");
                    // Both "&&" and "||" in the stored value become ";", so "a&&b" loads as "a;b".
                    Item.Value = sytarexXML.GetAttribute(child, "Value", "").Replace("&&",";").Replace("||",";");
                    // SendToBack moves each loaded row to the end of Controls, so rows keep the
                    // order of the XML.
                    Item.SendToBack();
                }
            }
            // Moves the add-new row behind the loaded rows so it stays last.
            _itemAddNew.SendToBack();
            this.ResumeLayout();
        }

        public void XmlNodeLoad(XmlElement node)
        {   if (node==null) return;
            if (node.Name!= XML_NODE_NAME) return;
            this.SuspendLayout();
            this.ClearCriteria();
            foreach (XmlElement child in node.SelectNodes("Field"))
            {   FilterBuilderItem Item;
                Item = this.AddCriteria(child);
                if (Item != null)
                    Item.SendToBack();
            }
            _itemAddNew.SendToBack();
            this.ResumeLayout();
        }
        public XmlElement XmlNodeSave(XmlDocument doc)
        {   XmlElement node;
            
            node = doc.CreateElement(XML_NODE_NAME);

            foreach (FilterBuilderItem item in this.Controls)
            {
                // Rows with an empty FieldName are not written.
                if (item.FieldName.Length > 0)
                {   XmlElement child = doc.CreateElement("Field");
                    item.XmlSave(child);
                    node.AppendChild(child);
                }
            }
            return node;
        }

    }
}
