/*
 * Describes filterable fields in a sorted, name-keyed collection. FilterField holds a name, a
 * caption, a FieldTypes value and optional list items, and each of its constructors defaults the
 * caption to the name. FilterFieldList maps column types the same way FilterBuilder.AddField does,
 * looks fields up by name or caption, and raises Cleared after Clear.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using System.Drawing.Imaging;
using System.Data.SqlClient;
using SYTAREX.Services;


namespace SYTAREX.UI.Graphite
{   public class FilterField
    {
        public List<string> ListItems;
        public FieldTypes Type;
        public string WhereName
        {
            // Formatting with "{0}" returns the name unchanged, or an empty string when Name is
            // null.
            get { return String.Format("{0}",Name); }
        }
        public string Caption = "";
        public string Name = "";
        public FilterField(string Name, FieldTypes Type)
        {
            this.Name = Name;
            this.Caption = Name;
            this.Type = Type;
        }
        public FilterField(string Name, string Caption, FieldTypes Type)
        {
            this.Name = Name;
            this.Caption = Caption;
            this.Type = Type;
        }
        public FilterField(string Name, FieldTypes Type, List<string> ListItems)
        {
            this.Name = Name;
            this.Caption = Name;
            this.Type = Type;
            this.ListItems = ListItems;
        }
        public FilterField(string Name, string Caption, FieldTypes Type, List<string> ListItems)
        {
            this.Name = Name;
            this.Caption = Caption;
            this.Type = Type;
            this.ListItems = ListItems;
        }

    }
    /// <summary>
    /// Keyed by field name and kept in sorted key order, so enumeration and caption lookup run in
    /// name order, not insertion order.
    /// </summary>
    public class FilterFieldList : SortedDictionary<string, FilterField>
    {
        
        /// <summary>
        /// An int or short column whose name contains "date" becomes DateValue, while an Int64 one
        /// becomes Number. bool becomes Bool, DateTime becomes Date, and unlisted types fall back
        /// to Text.
        /// </summary>
        public FilterField AddField(System.Data.DataColumn Column)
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
            return AddField( Column.ColumnName, Type);
        }
        public FilterField AddField(string Name, FieldTypes Type)
        {
            FilterField Item;
            Item = new FilterField(Name, Type);
            // Any exception from Add is swallowed. With a duplicate name the earlier entry stays
            // stored, and the returned FilterField is not the one in the list.
            try { this.Add(Name, Item); }
            catch { }
            return Item;
        }

        public FilterField AddField(string Name, string Caption, FieldTypes Type)
        {
            FilterField Item;
            Item = new FilterField(Name, Caption, Type);
            try { this.Add(Name, Item); }
            catch { }
            return Item;
        }
        public FilterField AddField(string Name, FieldTypes Type, List<string> ListItems)
        {
            FilterField Item;
            Item = new FilterField(Name, Type, ListItems);
            try { this.Add(Name, Item); }
            catch { }
            return Item;
        }
        public FilterField AddField(string Name, string Caption, FieldTypes Type, List<string> ListItems)
        {
            FilterField Item;
            Item = new FilterField(Name, Caption, Type, ListItems);
            try { this.Add(Name, Item); }
            catch { }
            return Item;
        }
        public FilterField GetFieldInfoByName(string FieldName)
        {
            // Returns null rather than throwing when the name is absent.
            if (this.ContainsKey(FieldName))
                return this[FieldName];
            else
                return null;
        }
        public FilterField GetFieldInfoByCaption(string Caption)
        {
            // Caption comparison ignores case and returns the first match in key order, so
            // "amount" finds a field captioned "Amount".
            foreach (FilterField item in this.Values)
            {
                if (String.Compare(item.Caption, Caption, true) ==0)
                    return item;
            }
            return null;
        }

        public event BasicEventHandler Cleared;
        /// <summary>
        /// This hides the base Clear rather than overriding it. Cleared therefore fires only when
        /// Clear is called through a FilterFieldList reference, and it fires after the entries are
        /// gone.
        /// </summary>
        public new void Clear()
        {
            base.Clear();

            if (Cleared != null)
                Cleared();
            
        }
    }
}
