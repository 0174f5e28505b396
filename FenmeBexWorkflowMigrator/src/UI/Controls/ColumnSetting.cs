using System;

namespace FenmeBex.WorkflowMigrator.UI.Controls
{
    public class ColumnSetting
    {
        /// <summary>
        /// A null name throws, because the name is the key into the list view's settings
        /// dictionary.
        /// </summary>
        public ColumnSetting(string columnName)
        {
            Name = columnName ?? throw new ArgumentNullException(nameof(columnName));
        }
    
        public string Name { get; }
        public string DisplayProperty { get; set; }
        /// <summary>
        /// Columns start visible until hidden from the header menu or by restored settings.
        /// </summary>
        public bool IsVisible { get; set; } = true;
        /// <summary>
        /// A converter which is used to convert the value of the <see cref="DisplayProperty"/> to be diplayed in a list.
        /// </summary>
        public Func<object, string> DisplayValueConverter { get; set; }
    }
}
