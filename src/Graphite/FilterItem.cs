using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using System.Xml;
using SYTAREX.Services;

namespace SYTAREX.UI.Graphite
{
    /// <summary>
    /// One row of FilterBuilderOLD: a list of the field captions, a value box (listing the field's
    /// ListItems, or the values the owner's GetListItems supplies) and a remove button.
    /// </summary>
    public class FilterItem : UserControl
    {
        FilterBuilderOLD _owner;
        FilterField _field;
        string _oldValue = "";
        bool _showRemove;
        FilterCombo cboField;
        ComboBox txtValue1;
        Button btnRemove;

        public FilterItem(FilterBuilderOLD Owner)
        {
            _owner = Owner;
            this.BackColor = Color.White;

            cboField = new FilterCombo();
            cboField.SetBounds(4, 3, 150, 17);
            cboField.Click += new EventHandler(cboField_Click);
            cboField.TextChanged += new EventHandler(cboField_TextChanged);

            txtValue1 = new ComboBox();
            txtValue1.SetBounds(158, 1, 500 - 158 - 28, 21);
            txtValue1.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            txtValue1.TextChanged += new EventHandler(txtValue1_TextChanged);
            txtValue1.KeyDown += new KeyEventHandler(txtValue1_KeyDown);

            btnRemove = new Button();
            btnRemove.Text = "X";
            btnRemove.SetBounds(500 - 26, 1, 22, 21);
            btnRemove.Visible = false;
            btnRemove.Click += new EventHandler(btnRemove_Click);

            this.Size = new Size(500, 24);
            this.Controls.AddRange(new Control[] { cboField, txtValue1, btnRemove });
        }

        /// <summary>
        /// Places the remove button here rather than by anchor: Mono does not move a hidden anchored
        /// control, so a button shown later would stay where it was.
        /// </summary>
        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            btnRemove.Left = this.Width - 26;
        }

        public bool ShowRemove
        {
            get { return _showRemove; }
            set { _showRemove = value; btnRemove.Visible = value; }
        }

        /// <summary>
        /// Lists the captions of the fields no row uses yet.
        /// </summary>
        public void UpdateCriteria()
        {
            SortedDictionary<string, FilterField> fields;

            _owner.GetAvailableFields(out fields);
            cboField.ListItems.Clear();
            foreach (FilterField field in fields.Values)
                cboField.ListItems.Add(field.Caption);
        }

        /// <summary>
        /// Setting picks the field by name; an unknown name clears the field.
        /// </summary>
        public string FieldName
        {
            get { return _field == null ? "" : _field.Name; }
            set
            {
                FilterField field = _owner.GetFieldInfoByName(value);
                cboField.Text = field == null ? "" : field.Caption;
            }
        }

        public string Caption
        {
            get { return _field == null ? "" : _field.Caption; }
        }

        /// <summary>
        /// Setting the value does not count as typing, so it adds no row.
        /// </summary>
        public string Value1
        {
            get { return txtValue1.Text; }
            set
            {
                _oldValue = value;
                txtValue1.Text = value;
            }
        }

        public void Clear()
        {
            cboField.Text = "";
            Value1 = "";
        }

        public void Terminate()
        {
            _owner = null;
        }

        /// <summary>
        /// Text starts with the value, numbers and dates equal it, in the owner's SqlMode: SQL
        /// writes dates as 'yyyy-MM-dd' and booleans as 1 or 0, DataView as #yyyy-MM-dd# and true
        /// or false. Text is quoted with a single quote doubled; a number, date or boolean that
        /// does not parse gives "", as does an empty value.
        /// </summary>
        public string Where
        {
            get
            {
                string value = Value1.Trim();
                bool dataView = _owner != null && _owner.SqlMode == FilterBuilderOLD.SQLModes.DataView;
                DateTime date;
                decimal number;
                bool flag;

                if (_field == null || value.Length == 0) return "";
                switch (_field.Type)
                {
                    case FieldTypes.Number:
                        if (!decimal.TryParse(value, NumberStyles.Number, CultureInfo.CurrentCulture, out number)) return "";
                        return String.Format("{0} = {1}", _field.WhereName, number.ToString(CultureInfo.InvariantCulture));
                    case FieldTypes.Date:
                        if (!DateTime.TryParse(value, out date)) return "";
                        return String.Format(dataView ? "{0} = #{1}#" : "{0} = '{1}'", _field.WhereName, date.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture));
                    case FieldTypes.DateValue:
                        if (!DateTime.TryParse(value, out date)) return "";
                        return String.Format("{0} = {1}", _field.WhereName, date.ToString("yyyyMMdd", CultureInfo.InvariantCulture));
                    case FieldTypes.Bool:
                        if (!bool.TryParse(value, out flag)) return "";
                        return String.Format("{0} = {1}", _field.WhereName, dataView ? (flag ? "true" : "false") : (flag ? "1" : "0"));
                    default:
                        return String.Format("{0} LIKE '{1}%'", _field.WhereName, value.Replace("'", "''"));
                }
            }
        }

        public void XmlLoad(XmlElement node)
        {
            FieldName = sytarexXML.GetAttribute(node, "FieldName", "");
            Value1 = sytarexXML.GetAttribute(node, "Value1", "");
        }

        public void XmlSave(XmlElement node)
        {
            node.SetAttribute("FieldName", FieldName);
            node.SetAttribute("Value1", Value1);
        }

        void cboField_Click(object sender, EventArgs e)
        {
            if (_owner != null)
                UpdateCriteria();
        }

        /// <summary>
        /// A picked field fills the value list from its ListItems, or else from the owner's
        /// GetListItems.
        /// </summary>
        void cboField_TextChanged(object sender, EventArgs e)
        {
            if (_owner == null) return;
            _field = _owner.GetFieldInfoByCaption(cboField.Text);
            txtValue1.Items.Clear();
            if (_field != null)
            {
                string[] items = null;
                if (_field.ListItems != null)
                    items = _field.ListItems.ToArray();
                else
                    _owner.GetFieldListItems(_field.Name, out items);
                if (items != null)
                    txtValue1.Items.AddRange(items);
            }
            _owner.FilterItemChanged(this);
        }

        void txtValue1_TextChanged(object sender, EventArgs e)
        {
            string oldValue = _oldValue;

            _oldValue = txtValue1.Text;
            if (_owner != null)
            {
                _owner.FilterItemValueChanged(this, oldValue, _oldValue);
                _owner.FilterItemChanged(this);
            }
        }

        void txtValue1_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter && _owner != null)
                _owner.FilterItemEnterPressed(this);
        }

        void btnRemove_Click(object sender, EventArgs e)
        {
            if (_owner != null)
                _owner.RemoveFilterItem(this);
        }
    }
}
