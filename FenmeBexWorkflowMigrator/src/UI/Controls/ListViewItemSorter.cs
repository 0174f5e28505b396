using System;
using System.Collections;
using System.Windows.Forms;

namespace FenmeBex.WorkflowMigrator.UI.Controls
{
    /// <summary>
    /// Compares ListViewItems by a named property of their Tag objects.
    /// </summary>
    public class ListViewItemSorter : IComparer
    {
        private readonly string displayProperty;

        public ListViewItemSorter(string displayProperty)
        {
            if (string.IsNullOrWhiteSpace(displayProperty))
            {
                throw new ArgumentException("The argument 'displayProperty' cannot be null or empty.", nameof(displayProperty));
            }

            this.displayProperty = displayProperty;
        }

        public bool Ascending { get; set; } = true;

        public int Compare(object x, object y)
        {
            // Handle the nulls - even if you sort in descending order, you still need nulls to sort out at the end.
            if (x == y)
            {
                return 0;
            }

            // sort the null item at the begining (if ascending mode) or at the end (in descending mode)
            if (x == null)
            {
                // In ascending order a null item comes first; in descending order it comes last.
                return Ascending ? -1 : 1;
            }
            if (y == null)
            {
                return Ascending ? 1 : -1;
            }

            var itemX = (ListViewItem)x;
            var itemY = (ListViewItem)y;

            var objectX = itemX.Tag;
            var objectY = itemY.Tag;

            var valueX = GetPropertyValue(objectX, displayProperty);
            var valueY = GetPropertyValue(objectY, displayProperty);

            // A null value, or a missing property, sorts like a null item.
            if (valueX == null)
            {
                return valueY == null ? 0 : (Ascending ? -1 : 1);
            }

            if (valueX is IComparable comparableX)
            {
                // Needs the value of x to be IComparable. A null valueY goes to CompareTo.
                return Ascending ? comparableX.CompareTo(valueY) : -comparableX.CompareTo(valueY);
            }
            else
            {
                throw new InvalidOperationException("The object must be IComparable.");
            }
        }

        private static object GetPropertyValue(object obj, string propertyName)
        {
            // Throws if a Tag is null, because its type cannot be read.
            return obj.GetType()
                    .GetProperty(propertyName)
                    ?.GetValue(obj);
        }
    }
}
