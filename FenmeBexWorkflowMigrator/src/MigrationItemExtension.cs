/*
 * Chooses the 16-pixel icon shown for a migration item from its runtime type, with the site icon
 * as the fallback for anything unmatched.
 */
using System.Drawing;
using FenmeBex.WorkflowManagement;
using FenmeBex.WorkflowManagement.ContentTypes;
using FenmeBex.WorkflowManagement.Lists;
using FenmeBex.WorkflowManagement.Taxonomy;
using FenmeBex.WorkflowManagement.Workflows;
using FenmeBex.WorkflowMigrator.Properties;

namespace FenmeBex.WorkflowMigrator
{
    public static class MigrationItemExtension
    {
        public static Image GetIcon(this MigrationItem item)
        {
            if (item is ListItem)
            {
                // A document library gets its own icon; every other list type uses the generic
                // list icon.
                if ((item as ListItem).Type == ListItemType.DocumentLibrary)
                    return Resources.ImgDocumentLibrary16;
                else
                    return Resources.ImgList16;
            }
            else if (item is ContentTypeItem)
            {
                return Resources.ImgContentType16;

            }
            else if (item is WorkflowItemBase)
            {
                // A workflow type outside these cases leaves the switch without returning and
                // falls to the checks below, ending with the site icon unless the item is also a
                // TermItem.
                switch ((item as WorkflowItemBase).WorkflowType)
                {
                    case WorkflowTemplateType.Resource:
                    case WorkflowTemplateType.Variation:
                        return Resources.ImgReusableWorkflow16;
                    case WorkflowTemplateType.Site:
                        return Resources.ImgSiteWorkflow16;
                    case WorkflowTemplateType.List:
                        return Resources.ImgListWorkflow16;
                }
            }

            if (item is TermItem)
            {
                // Subtypes are tested in order; a Term shows the deprecated icon only when
                // IsDeprecated is set, and any other TermItem gets the plain term icon.
                if (item is TermStore)
                    return Resources.ImgTermStore16;
                else if (item is TermGroup)
                    return Resources.ImgTermGroup16;
                else if (item is TermSet)
                    return Resources.ImgTermSet16;
                else if (item is Term && (item as Term).IsDeprecated)
                    return Resources.ImgTermDeprecated16;
                else
                    return Resources.ImgTerm16;
            }
            else
                return Resources.ImgSite16;
        }
    }
}
