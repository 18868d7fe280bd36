using System.Collections.Generic;
using SYTAREX.Services;

namespace SYTAREX.UI.Graphite
{
    /// <summary>
    /// A field FilterBuilder offers for criteria. ListItems, when set, are the values a row offers
    /// to pick from.
    /// </summary>
    public class FilterBuilderField
    {
        public FilterBuilderField(string Name, string Caption, FieldTypes Type, List<string> ListItems)
        {
            this.Name = Name;
            this.Caption = Caption;
            this.Type = Type;
            this.ListItems = ListItems;
        }

        public string Name { get; set; }
        public string Caption { get; set; }
        public FieldTypes Type { get; set; }
        public List<string> ListItems { get; set; }
    }
}
