/*
 * A user control for building a list of filter conditions, one FilterItem row per condition, that
 * turns them into a WHERE text or an XML document. Rows live in panelFields, docked Top and
 * ordered by z-order. The constructor adds the first row, and ResetCriteria always leaves one.
 * Each FilterItem calls back into the internal methods here for field lookups, list items, value
 * changes, Enter presses and removal. The control raises Changed, EnterPressed and
 * FilterHightChanged to its host, and the header combo picks whether rows are joined by AND or OR.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Text;
using System.Data;
using System.Windows.Forms;
using System.Xml;


namespace SYTAREX.UI.Graphite
{
    [ToolboxBitmap(@"P:\SYTAREX\Library\Data\UI\FilterBuilder\Resources\Toolbox.png")]
    public class FilterBuilderOLD : UserControl
    {
        /// <summary>
        /// Field definitions the rows choose from. Clearing this list resets all rows through
        /// _Fields_Cleared.
        /// </summary>
        internal FilterFieldList _Fields = new FilterFieldList();
        const string XML_NODE_NAME = "FilterBuilderCriteria";
        /// <summary>
        /// While true, OnChanged raises nothing, so ResetCriteria's removals produce no Changed
        /// events.
        /// </summary>
        bool _blnSuspended;
        /// <summary>
        /// The trailing row, the one new criteria are inserted in front of. It is null until the
        /// first AddFilterItem.
        /// </summary>
        FilterItem _LastFilterItem;
        SQLModes _SQLMode;
        public FilterBuilderOLD()
        {
            InitializeComponent();
            // "All" joins conditions with AND and "Any" joins them with OR in Where.
            cboAND.ListItems.Add("All");
            cboAND.ListItems.Add("Any");
            cboAND.Text = "All";
            _Fields.Cleared +=new BasicEventHandler(_Fields_Cleared);
            AddFilterItem();
        }

        /// <summary>
        /// Lays out the control's own children, the header and the fields panel, with a lazily
        /// created StackLayoutEngine, not the panel rows.
        /// </summary>
        public override System.Windows.Forms.Layout.LayoutEngine LayoutEngine
        {
            get
            {
                if (_layoutEngine == null)
                {
                    _layoutEngine = new StackLayoutEngine();
                }
                return _layoutEngine;
            }
        }
        private System.Windows.Forms.Layout.LayoutEngine _layoutEngine;

        public new event SimpleEventHandler Changed;
        public event SimpleEventHandler EnterPressed;
        public event SimpleEventHandler FilterHightChanged;
        
        void _Fields_Cleared()
        {
            ResetCriteria();
        }

        internal void FilterItemEnterPressed(object sender)
        {
            if (EnterPressed != null)
                EnterPressed(this);
        }

        public delegate void GetListItemsHandler(string FieldName, out string[] Items);
        public event GetListItemsHandler GetListItems;

        public FilterFieldList Fields
        {
            get { return _Fields; }
        }
        /// <summary>
        /// Each row counts as 24 pixels, plus vertical padding and 1. For example, 3 rows with no
        /// padding give 73.
        /// </summary>
        public int FilterHeight
        {
            get
            {
                
                    return (panelFields.Controls.Count * 24) + this.Padding.Top + this.Padding.Bottom + 1;
            }
        }
        /// <summary>
        /// Joins the rows' Where texts in control-collection order. A row whose text is 2
        /// characters or fewer is skipped, with no separator for it. For example, rows "A=1", ""
        /// and "B=2" under "Any" give "A=1\r\n   OR B=2", and no usable row gives an empty string.
        /// </summary>
        public string Where
        {
            get
            {
                StringBuilder SQL = new StringBuilder("");
                string anyall = "\r\n  AND ";

                if (cboAND.Text=="Any")
                    anyall = "\r\n   OR ";
                string WHERE;
                bool blnFirstLine = true;
                foreach (FilterItem Item in panelFields.Controls)
                {
                    WHERE = Item.Where;
                    if (WHERE.Length > 2)
                    {
                        if (blnFirstLine)
                        {
                            blnFirstLine = false;
                            
                        }
                        else
                        {
                            
                            SQL.Append(anyall);
                        }
                        SQL.Append(WHERE);
                    }
                }
                return SQL.ToString();
            }
        }

        public bool ShowHeader
        {
            get
            {
                return panelHeader.Visible;
            }
            set
            {
                panelHeader.Visible=value;
            }
        }

        
        
        private System.ComponentModel.IContainer components;

        private Panel panelFields;
        private FilterCombo cboAND;
        private Panel panelHeader;

        /// <summary>
        /// Inserts a filled row in front of the trailing row. The new row is brought to front and
        /// then the old trailing row is brought to front again. That puts the trailing row back at
        /// index 0, so with Top docking it stays below the new one, and it is kept as
        /// _LastFilterItem.
        /// </summary>
        public void AddCriteria(string Field, string Value="")
        {
           
            FilterItem lastItem=LastFilterItem();
            FilterItem newItem=AddFilterItem();
            newItem.FieldName=Field;
            newItem.Value1=Value;
            newItem.BringToFront();
            lastItem.BringToFront();
            _LastFilterItem=lastItem;
        }
        /// <summary>
        /// Removes rows from the highest index down until one remains, then clears that row at
        /// index 0 and makes it the trailing row.
        /// </summary>
        public void ResetCriteria()
        {
            _blnSuspended = true;
            while (panelFields.Controls.Count > 1)
            {

                RemoveFilterItem((FilterItem)panelFields.Controls[panelFields.Controls.Count - 1]);
            }
            _LastFilterItem  =FirstFilterItem();
            _LastFilterItem.Clear();
            _blnSuspended = false;
        }

        #region Criteria Field Items

        private FilterItem LastFilterItem()
        {
            if (_LastFilterItem == null)
            {
            _LastFilterItem = (FilterItem)panelFields.Controls[0];
            }
            return _LastFilterItem;
        }
        private FilterItem FirstFilterItem()
        {
            return (FilterItem)panelFields.Controls[0];
        }
        void AddFilterItem(object sender, EventArgs e)
        {
            AddFilterItem();
        }
        
        /// <summary>
        /// A new row goes to index 0, which with Top docking places it at the bottom, and becomes
        /// _LastFilterItem. When exactly one row existed, that row now shows its remove button,
        /// because a second row is arriving. The first row ever added has ShowRemove false.
        /// </summary>
        FilterItem AddFilterItem()
        {
            panelFields.SuspendLayout();
            if (panelFields.Controls.Count == 1)
            {
                _LastFilterItem = (FilterItem)panelFields.Controls[0];
                _LastFilterItem.ShowRemove = true;
            }
            _LastFilterItem = new FilterItem(this);
            _LastFilterItem.ShowRemove = panelFields.Controls.Count > 0;
            _LastFilterItem.UpdateCriteria();
            _LastFilterItem.Dock = DockStyle.Top;
            panelFields.Controls.Add(_LastFilterItem);
            _LastFilterItem.BringToFront();
            if (FilterHightChanged != null)
                FilterHightChanged(this);
            panelFields.ResumeLayout();
            return _LastFilterItem;
        }
        internal FilterField GetFieldInfoByName(string key)
        {
            return _Fields.GetFieldInfoByName(key);
        }
        internal FilterField GetFieldInfoByCaption(string key)
        {
            return _Fields.GetFieldInfoByCaption(key);
        }
        /// <summary>
        /// Items stays null when the host handles no GetListItems event.
        /// </summary>
        internal void GetFieldListItems(string FieldName, out string[] Items)
        {
            Items = null;
            if (GetListItems != null)
            {
                GetListItems(FieldName, out Items);
            }
        }

        internal void FilterItemChanged(object sender)
        {
            OnChanged();
        }

        /// <summary>
        /// Keeps only fields whose caption no row uses yet, keyed and sorted by field name. Two
        /// fields with the same name would make Add throw.
        /// </summary>
        internal void GetAvailableFields(out SortedDictionary<string,FilterField> Fields)
        {
            Fields = new SortedDictionary<string, FilterField>();
            foreach (FilterField field in _Fields.Values)
            {
                if (GetFilterItemByCaption(field.Caption) == null)
                {
                    Fields.Add(field.Name, field);
                }
            }
        }

        internal FilterItem GetFilterItemByCaption(string Caption)
        {
            foreach (FilterItem itm in panelFields.Controls)
            {
                if (itm.Caption == Caption)
                    return itm;
            }
            return null;
        }
        /// <summary>
        /// When one row remains, its remove button is hidden. The row is terminated and disposed
        /// after it leaves the panel, and the height event fires only after layout resumes.
        /// </summary>
        internal void RemoveFilterItem(FilterItem Item)
        {
            panelFields.SuspendLayout();
            panelFields.Controls.Remove(Item);
            if (panelFields.Controls.Count == 1) ((FilterItem)panelFields.Controls[0]).ShowRemove = false;
            Item.Terminate();
            Item.Dispose();
            OnChanged();
            panelFields.ResumeLayout();
            if (FilterHightChanged != null)
                FilterHightChanged(this);
        }
        private void panelHeader_Paint(object sender, PaintEventArgs e)
        {
            // The gradient fills the header, and a dark line marks its top edge. The sentence is
            // drawn in two parts around cboAND, which sits at x 164 with width 42, so the second
            // part starts at 208.
            using (LinearGradientBrush br = new LinearGradientBrush(new Point(0, 0), new Point(0, panelHeader.Height), Color.FromArgb(249, 249, 249), Color.FromArgb(200, 200, 200)))
                e.Graphics.FillRectangle(br, panelHeader.ClientRectangle);
            e.Graphics.DrawLine(Pens.DarkGray, 0, 0, this.Width, 0);
            using (Font fnt = new Font("Arial", 8.25f, FontStyle.Bold))
            {
                e.Graphics.DrawString("Display records which match", fnt, Brushes.Black, 4, 5);
                e.Graphics.DrawString("of the following conditions", fnt, Brushes.Black, 208, 5);
            }
        }


        /// <summary>
        /// Only the first value typed into an empty row adds a new empty row. Other edits change
        /// nothing here.
        /// </summary>
        internal void FilterItemValueChanged(FilterItem sender, string OldText, string NewText)
        {
            if (OldText.Length == 0 && NewText.Length > 0)
            {
                AddFilterItem();
                return;
            }
        }

        #endregion Criteria Field Items

        #region Events and Properties
        /// <summary>
        /// Raised for row changes and removals unless a reset is running.
        /// </summary>
        void OnChanged()
        {
            if (Changed != null && !_blnSuspended)
                this.Changed(this);
        }

        public string XML
        {
            get
            {
                
                XmlDocument docXML = new XmlDocument();
                docXML.AppendChild(XmlNodeSave(docXML));
                return docXML.OuterXml;
            }
            set
            {
                XmlDocument doc;
                XmlElement root;

                doc = new XmlDocument();
                // With no resolver, loading resolves no external DTDs or entities.
                doc.XmlResolver = null;
                doc.LoadXml(value);
                // A document whose root is not FilterBuilderCriteria gives null here, and
                // XmlNodeLoad then leaves the rows as they are.
                root = (XmlElement)doc.SelectSingleNode(XML_NODE_NAME);
                XmlNodeLoad(root);
            }
        }

        public SQLModes SqlMode
        {
            get
            {
                return _SQLMode;
            }
            set
            {
                _SQLMode = value;
            }
        }

        public void XmlNodeLoad(XmlElement node)
        {
            if (node == null) return;

            if (node.Name != XML_NODE_NAME) return;

            this.SuspendLayout();
            // Leaves one cleared row at index 0. Each loaded Field row is then sent to back,
            // behind the rows already added.
            ResetCriteria();
            FilterItem itm;
            foreach (XmlNode child in node.SelectNodes("Field"))
            {
                itm= AddFilterItem();
                itm.XmlLoad((XmlElement)child);
                itm.SendToBack();
            }
                    
            this.ResumeLayout();
            
        }
        public XmlElement XmlNodeSave(XmlDocument doc)
        {
            XmlElement node;

            node = doc.CreateElement(XML_NODE_NAME);

            XmlElement child;
            foreach (FilterItem itm in panelFields.Controls)
            {
                // Rows without a chosen field are not saved, so a round trip drops empty rows.
                if (itm.FieldName.Length>0)
                {
                    child = doc.CreateElement("Field");
                    itm.XmlSave(child);
                    node.AppendChild(child);
                }
            }

            return node;
        }


        #endregion Events and Properties

        #region Designer generated code

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.panelFields = new System.Windows.Forms.Panel();
            this.cboAND = new SYTAREX.UI.Graphite.FilterCombo();
            this.panelHeader = new System.Windows.Forms.Panel();
            this.panelHeader.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelFields
            // 
            this.panelFields.AutoScroll = true;
            this.panelFields.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelFields.Location = new System.Drawing.Point(0, 24);
            this.panelFields.Margin = new System.Windows.Forms.Padding(0);
            this.panelFields.Name = "panelFields";
            this.panelFields.Padding = new System.Windows.Forms.Padding(1);
            this.panelFields.Size = new System.Drawing.Size(898, 130);
            this.panelFields.TabIndex = 1;
            // 
            // cboAND
            // 
            this.cboAND.BackColor = System.Drawing.Color.Transparent;
            this.cboAND.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cboAND.Location = new System.Drawing.Point(164, 4);
            this.cboAND.MaximumSize = new System.Drawing.Size(43227, 17);
            this.cboAND.Name = "cboAND";
            this.cboAND.Size = new System.Drawing.Size(42, 17);
            this.cboAND.TabIndex = 0;
            // 
            // panelHeader
            // 
            this.panelHeader.BackColor = System.Drawing.Color.FromArgb(232, 232, 232);
            this.panelHeader.Controls.Add(this.cboAND);
            this.panelHeader.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelHeader.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.panelHeader.Location = new System.Drawing.Point(0, 0);
            this.panelHeader.Name = "panelHeader";
            this.panelHeader.Size = new System.Drawing.Size(898, 24);
            this.panelHeader.TabIndex = 2;
            this.panelHeader.Visible = false;
            this.panelHeader.Paint += new System.Windows.Forms.PaintEventHandler(this.panelHeader_Paint);
            // 
            // FilterBuilder
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.Silver;
            this.Controls.Add(this.panelHeader);
            this.Controls.Add(this.panelFields);
            this.Name = "FilterBuilder";
            this.Size = new System.Drawing.Size(898, 154);
            this.panelHeader.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion Designer generated code

        public enum SQLModes
        {
            SQL,
            DataView
        };
    }
}
