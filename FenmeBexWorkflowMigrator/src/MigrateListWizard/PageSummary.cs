/*
 * A summary page for the list wizard that adds trial limits on unlicensed runs. When a maximum
 * item count is set, it shows a one-time dialog if any summarized list has more items than the
 * maximum. The limit warning itself appears on every activation.
 */
namespace FenmeBex.WorkflowMigrator.MigrateListWizard
{
    using System.Linq;

    using FenmeBex.WorkflowManagement.Lists;
    using FenmeBex.WorkflowMigrator.Properties;

    class PageSummary : MigrateWizard.PageSummary
    {
        public PageSummary()
            : base()
        {

        }

        public PageSummary(Wizard wizard)
            : base(wizard)
        {

        }

        public override void Activated()
        {
            base.Activated();

            if (!Wizard.IsLicensed)
            {
                if (TrialLimitations.MaxListItems != null)
                {
                    // Only summary entries whose item is a ListItem are checked. With a limit of
                    // 100, a list of 150 items triggers the dialog, and one of exactly 100 does
                    // not.
                    var hasItemCountMore =
                        this.SummaryItems.Where(i => i.Item is ListItem).Select(i => (ListItem)i.Item).Any(l => l.ItemCount > TrialLimitations.MaxListItems);
                    if (!TrialSettings.TrialWarningDisplayedForList && hasItemCountMore)
                    {
                        ShowTrialDialog(string.Format(
                            Resources.StrTrialListItemLimitWarning,
                            TrialLimitations.MaxListItems,
                            Globals.ProductName));
                        // Setting the flag keeps the dialog from being shown again while the flag
                        // stays set.
                        TrialSettings.TrialWarningDisplayedForList = true;
                    }
                    // Shown whenever a limit is set, whether or not any list exceeds it.
                    ShowTrialWarning(string.Format(Resources.StrTrialListItemLimit, TrialLimitations.MaxListItems));
                }
            }
        }
    }
}
