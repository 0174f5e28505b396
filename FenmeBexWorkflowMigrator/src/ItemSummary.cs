using FenmeBex.WorkflowManagement;

namespace FenmeBex.WorkflowMigrator
{
    /// <summary>
    /// Provide title and item for selection list.
    /// </summary>
    public class ItemSummary
    {
        public ItemSummary(MigrationItem item, string title)
        {
            Item = item;
            Title = title;
            // A blank or whitespace title falls back to the item's own text, so the list never
            // shows an empty entry.
            if (string.IsNullOrWhiteSpace(Title))
            {
                //keep item name
                Title = Item.ToString();
            }
        }

        public MigrationItem Item { get; set; }

        public string Title { get; set; }
    }
}
