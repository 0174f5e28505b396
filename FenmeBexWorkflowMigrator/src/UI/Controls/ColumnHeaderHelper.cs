using System.Reflection;
using System.Windows.Forms;

namespace FenmeBex.WorkflowMigrator.UI.Controls
{
    public static class ColumnHeaderHelper
    {
        /// <summary>
        /// Gives every ColumnHeader field of the container a Name equal to its field name, unless a
        /// Name is already set. ListViewEx keys column settings by Name, so unnamed headers would
        /// share one setting.
        /// </summary>
        public static void SetupColumnHeaderNames(object container)
        {
            var type = container.GetType();
            var columnHeaderType = typeof(ColumnHeader);

            foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                // Also matches fields typed as a base of ColumnHeader, such as object, so only a
                // value that is a ColumnHeader is named; another type or null is passed over.
                if (field.FieldType.IsAssignableFrom(columnHeaderType))
                {
                    if (field.GetValue(container) is ColumnHeader currentValue && string.IsNullOrEmpty(currentValue.Name))
                    {
                        currentValue.Name = field.Name;
                    }
                }
            }
        }
    }
}
