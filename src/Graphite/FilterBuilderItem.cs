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
    /// One criterion row of FilterBuilder, 24 px high: the field's caption, the operators
    /// _docOperators lists for its type, a value box and a remove button. With a null field it is
    /// the "add new" row, whose list offers the fields not yet in use.
    /// </summary>
    public class FilterBuilderItem : UserControl
    {
        internal FilterBuilder _filterBuilder;
        FilterBuilderField _field;
        List<XmlElement> _operators = new List<XmlElement>();
        Label lblCaption;
        ComboBox cboField;
        ComboBox cboOperator;
        Control txtValue;
        Button btnRemove;

        public FilterBuilderItem(FilterBuilder filterBuilder, FilterBuilderField Field)
        {
            _filterBuilder = filterBuilder;
            _field = Field;
            this.BackColor = Color.White;
            this.Size = new Size(500, 24);

            lblCaption = new Label();
            lblCaption.AutoEllipsis = true;
            lblCaption.SetBounds(4, 5, 150, 16);
            this.Controls.Add(lblCaption);

            if (Field == null)
            {
                lblCaption.Text = "Add criteria";
                cboField = new ComboBox();
                cboField.DropDownStyle = ComboBoxStyle.DropDownList;
                cboField.DisplayMember = "Caption";
                cboField.SetBounds(158, 1, 150, 21);
                cboField.DropDown += new EventHandler(cboField_DropDown);
                cboField.SelectedIndexChanged += new EventHandler(cboField_SelectedIndexChanged);
                this.Controls.Add(cboField);
                return;
            }

            lblCaption.Text = Field.Caption;
            cboOperator = new ComboBox();
            cboOperator.DropDownStyle = ComboBoxStyle.DropDownList;
            cboOperator.SetBounds(158, 1, 90, 21);
            foreach (XmlElement op in filterBuilder._docOperators.SelectNodes("Operators/CompareOperators/" + Field.Type + "/Operator"))
            {
                _operators.Add(op);
                cboOperator.Items.Add(op.GetAttribute("Caption"));
            }
            if (cboOperator.Items.Count > 0) cboOperator.SelectedIndex = 0;

            if (Field.ListItems != null)
            {
                ComboBox cboValue = new ComboBox();
                cboValue.Items.AddRange(Field.ListItems.ToArray());
                txtValue = cboValue;
            }
            else
            {
                txtValue = new TextBox();
            }
            txtValue.SetBounds(252, 1, this.Width - 252 - 28, 21);
            txtValue.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;

            btnRemove = new Button();
            btnRemove.Text = "X";
            btnRemove.SetBounds(this.Width - 26, 1, 22, 21);
            btnRemove.Anchor = AnchorStyles.Top | AnchorStyles.Right;

            cboOperator.SelectedIndexChanged += new EventHandler(Item_Changed);
            txtValue.TextChanged += new EventHandler(Item_Changed);
            txtValue.KeyDown += new KeyEventHandler(txtValue_KeyDown);
            btnRemove.Click += new EventHandler(btnRemove_Click);
            this.Controls.AddRange(new Control[] { cboOperator, txtValue, btnRemove });
        }

        public FilterBuilderField Field
        {
            get { return _field; }
        }

        public string FieldName
        {
            get { return _field == null ? "" : _field.Name; }
        }

        /// <summary>
        /// The caption of one of the field type's operators; an unknown one keeps the current.
        /// </summary>
        public string Operator
        {
            get { return cboOperator == null ? "" : cboOperator.Text; }
            set
            {
                if (cboOperator == null) return;
                int index = cboOperator.Items.IndexOf(value);
                if (index >= 0) cboOperator.SelectedIndex = index;
            }
        }

        /// <summary>
        /// One value, or several separated by ';'. The "add new" row has none.
        /// </summary>
        public string Value
        {
            get { return txtValue == null ? "" : txtValue.Text; }
            set { if (txtValue != null) txtValue.Text = value; }
        }

        /// <summary>
        /// The operator's expression for each value, written as a literal: text and dates quoted
        /// with a single quote doubled, numbers and dates re-written from their parsed value (a
        /// value that does not parse is left out). Several values are joined in parentheses with
        /// the operator's Join (AND under "<>", so each value is excluded), else OR; no value gives "".
        /// </summary>
        public string Where
        {
            get
            {
                if (_field == null || cboOperator.SelectedIndex < 0) return "";
                string expression = _operators[cboOperator.SelectedIndex].GetAttribute("Expression");
                string join = _operators[cboOperator.SelectedIndex].GetAttribute("Join");
                List<string> parts = new List<string>();
                foreach (string value in Value.Split(';'))
                {
                    string literal = Literal(value.Trim());
                    if (literal != null) parts.Add(String.Format(expression, _field.Name, literal));
                }
                if (parts.Count > 1) return "(" + String.Join(join.Length > 0 ? " " + join + " " : " OR ", parts.ToArray()) + ")";
                return parts.Count == 1 ? parts[0] : "";
            }
        }

        string Literal(string value)
        {
            DateTime date;
            decimal number;
            bool flag;

            if (value.Length == 0) return null;
            switch (_field.Type)
            {
                case FieldTypes.Number:
                    return decimal.TryParse(value, NumberStyles.Number, CultureInfo.CurrentCulture, out number) ? number.ToString(CultureInfo.InvariantCulture) : null;
                case FieldTypes.Date:
                    return DateTime.TryParse(value, out date) ? date.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture) : null;
                case FieldTypes.DateValue:
                    return DateTime.TryParse(value, out date) ? date.ToString("yyyyMMdd", CultureInfo.InvariantCulture) : null;
                case FieldTypes.Bool:
                    return bool.TryParse(value, out flag) ? flag.ToString() : null;
                default:
                    return value.Replace("'", "''");
            }
        }

        public void XmlLoad(XmlElement node)
        {
            Operator = sytarexXML.GetAttribute(node, "Operator", "");
            Value = sytarexXML.GetAttribute(node, "Value", "");
        }

        public void XmlSave(XmlElement node)
        {
            node.SetAttribute("FieldName", FieldName);
            node.SetAttribute("Operator", Operator);
            node.SetAttribute("Value", Value);
        }

        void cboField_DropDown(object sender, EventArgs e)
        {
            cboField.Items.Clear();
            if (_filterBuilder != null)
                cboField.Items.AddRange(_filterBuilder.GetAvailableFields().ToArray());
        }

        void cboField_SelectedIndexChanged(object sender, EventArgs e)
        {
            FilterBuilderField field = cboField.SelectedItem as FilterBuilderField;
            if (field == null || _filterBuilder == null) return;
            cboField.SelectedIndex = -1;
            _filterBuilder.AddCriteria(field);
        }

        void Item_Changed(object sender, EventArgs e)
        {
            if (_filterBuilder != null)
                _filterBuilder.FilterItemChanged(this);
        }

        void txtValue_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter && _filterBuilder != null)
                _filterBuilder.RaiseEnterPressed();
        }

        /// <summary>
        /// Removing a row changes the filter, so Changed follows.
        /// </summary>
        void btnRemove_Click(object sender, EventArgs e)
        {
            FilterBuilder filterBuilder = _filterBuilder;
            if (filterBuilder == null) return;
            filterBuilder.RemoveCriteria(this);
            filterBuilder.FilterItemChanged(this);
        }
    }
}
