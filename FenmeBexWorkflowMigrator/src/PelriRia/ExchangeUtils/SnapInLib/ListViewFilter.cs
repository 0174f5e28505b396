using System.Drawing;
using System.Windows.Forms;

namespace PelriRia.ExchangeUtils.SnapInLib
{
    /// <summary>
    /// List view of the snap-in library: a details list with a sort arrow in the sorted column's
    /// header and optional shading of the sorted column.
    /// </summary>
    public class ListViewFilter : ListView
    {
        public Color ShadeColor { get; set; } = SystemColors.ControlLight;

        public bool Shaded { get; set; }

        /// <summary>
        /// True for ascending order of the sorted column.
        /// </summary>
        public new bool SortOrder { get; set; } = true;

        public LVFDataType SortType { get; set; }

        public void SetSortIcon(int column, System.Windows.Forms.SortOrder order)
        {
            FenmeBex.WorkflowMigrator.ListViewExtensions.SetSortIcon(this, column, order);
        }
    }
}
