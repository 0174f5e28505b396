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
                // Also matches fields typed as a base of ColumnHeader, such as object, so the
                // dynamic access below fails at run time if such a field holds another type or
                // null.
                if (field.FieldType.IsAssignableFrom(columnHeaderType))
                {
                    dynamic currentValue = field.GetValue(container);
                    if (string.IsNullOrEmpty(currentValue.Name))
                    {
                        currentValue.Name = field.Name;
                    }
                }
            }
        }
    }
}
