using System.Windows.Forms;

namespace AdvancedDataGridView
{
    /// <summary>
    /// A row of the tree grid; the expand and collapse event args carry it.
    /// </summary>
    public class TreeGridNode : DataGridViewRow
    {
    }
}
