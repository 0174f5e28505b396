/*
 * Turns the lists the user picked into an ordered set of ActionMigrateList actions. AddItem
 * registers each pick with options that share one rename mapping and one id cache. GetActions then
 * adds lookup lists where requested and orders the set by references through
 * ListItemDependencySort. It creates one action per list, all sharing one set of already-copied
 * workflow ids, and turns on the keeper's apply-to-all option only when more than one list action
 * results.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using FenmeBex.WorkflowMigrator.Common;
using FenmeBex.WorkflowMigrator.Common.ClaimsAuth;
using FenmeBex.WorkflowMigrator.MigrateListWizard;
using FenmeBex.WorkflowMigrator.MigrateWorkflowWizard;
using FenmeBex.WorkflowManagement;
using FenmeBex.WorkflowManagement.Lists;
using FenmeBex.WorkflowManagement.Taxonomy;

namespace FenmeBex.WorkflowMigrator.MigrateListWizard
{
    internal class MigrateListActionFactory
    {
        private readonly IEnumerable<ListItem> _allItems;
        private readonly OverwriteOptionKeeper _keeper;
        private readonly LogFile _logFile;
        private readonly bool _isLicensed;
        private readonly ClientContextEx _context;

        /// <summary>
        /// Lists added through AddItem, keyed by list id. Adding the same id twice throws, as
        /// Dictionary.Add does.
        /// </summary>
        private readonly Dictionary<Guid, ItemOptions> _items = new Dictionary<Guid, ItemOptions>();

        private readonly ListRenameMappingDictionary _listRenameMapping = new ListRenameMappingDictionary();

        private readonly ItemIdCacheCollection _itemIdCache =
                new ItemIdCacheCollection();

        public MigrateListActionFactory(
            ClientContextEx targetSiteContext,
            IEnumerable<ListItem> allItems,
            OverwriteOptionKeeper keeper,
            LogFile logFile,
            bool isLicensed)
        {
            _context = targetSiteContext;
            _allItems = allItems;
            _keeper = keeper;
            _logFile = logFile;
            _isLicensed = isLicensed;
        }

        public IEnumerable<TermSet> AllTermSets { get; set; }

        public void AddItem(ListItem item, ListItemUploadOptions options)
        {
            // Every registered list's options get the same mapping and cache objects, so all
            // uploads in the run share that state.
            options.ListRenameMapping = _listRenameMapping;
            options.ItemIdCaches = _itemIdCache;
            _items.Add(item.Id, new ItemOptions(item, options));
        }

        public IEnumerable<PageActionBase> GetActions()
        {
            var itemsToCopy = BuildItemsToCopyCollection();
            IEnumerable<ListItem> sortedItems = SortListItemsByReferences(itemsToCopy);
            var actions = CreateMigrationActions(itemsToCopy, sortedItems);

            // This is set after all actions exist, so it overrides the value the ActionMigrateList
            // constructors set.
            _keeper.EnableApplyToAllOption = actions.OfType<ActionMigrateList>().Count() > 1;

            return actions;
        }

        private List<PageActionBase> CreateMigrationActions(Dictionary<Guid, ItemOptions> itemsToCopy,
                                                            IEnumerable<ListItem> sortedItems)
        {
            var actions = new List<PageActionBase>();

            // One set for the whole run, handed to every list action.
            HashSet<Guid> workflowsAlreadyCopied = new HashSet<Guid>();

            foreach (var item in sortedItems)
            {
                AddItemAction(actions, item, itemsToCopy[item.Id].Options, workflowsAlreadyCopied);
            }

            return actions;
        }

        private Dictionary<Guid, ItemOptions> BuildItemsToCopyCollection()
        {
            var itemsToCopy = new Dictionary<Guid, ItemOptions>();
            foreach (var item in _items)
            {
                // If an earlier item already pulled this list in as a lookup list, that entry with
                // cloned options is kept and this item's own options are not used.
                if (!itemsToCopy.ContainsKey(item.Key))
                {
                    itemsToCopy.Add(item.Key, item.Value);
                }

                var options = item.Value.Options;
                if (options.IsCopyLookupLists)
                {
                    AddLookupLists(itemsToCopy, item.Value.Item, options);
                }
            }
            return itemsToCopy;
        }

        private void AddLookupLists(Dictionary<Guid, ItemOptions> itemsToCopy, ListItem item, ListItemUploadOptions options)
        {
            foreach (var listName in item.LookupListNames)
            {
                var list = GetListByName(listName);
                if (list != null && !itemsToCopy.ContainsKey(list.Id))
                {
                    // A lookup list gets a clone of the options of the item that referenced it.
                    // The ContainsKey test before recursing keeps lookup cycles from looping
                    // forever.
                    itemsToCopy.Add(list.Id, new ItemOptions(list, (ListItemUploadOptions)options.Clone()));
                    AddLookupLists(itemsToCopy,list,options);
                }
            }
        }

        private IEnumerable<ListItem> SortListItemsByReferences(Dictionary<Guid, ItemOptions> itemsToCopy)
        {
            if (itemsToCopy == null)
            {
                throw new ArgumentNullException("itemsToCopy");
            }

            var depSort = new ListItemDependencySort(itemsToCopy.Values.Select(i => i.Item));

            // Reference cycles found during the sort are only written to the log at Info level.
            EventHandler<LogMessageEventArgs> handler = (e, a) => _logFile.Write(Common.LogLevel.Info, a.Message);

            depSort.CycleReferenceDetected += handler;

            IEnumerable<ListItem> result = depSort.GetSorted();

            depSort.CycleReferenceDetected -= handler;

            return result;
        }

        private ListItem GetListByName(string title)
        {
            // An empty lookup list name therefore aborts GetActions with this exception.
            if (string.IsNullOrEmpty(title))
            {
                throw new ArgumentException("The list title cannot be null or empty.", "title");
            }
            // The title match ignores case and the first match wins. When nothing matches it
            // returns null, which AddLookupLists skips.
            return _allItems.FirstOrDefault(l => l.Title.Equals(title, StringComparison.OrdinalIgnoreCase));
        }

        private void AddItemAction(List<PageActionBase> actions, ListItem item, ListItemUploadOptions options,
            HashSet<Guid> workflowsAlreadyCopied)
        {
            if (actions == null) throw new ArgumentNullException("actions");
            if (item == null) throw new ArgumentNullException("item");
            if (options == null) throw new ArgumentNullException("options");
            if (workflowsAlreadyCopied == null) throw new ArgumentNullException("workflowsAlreadyCopied");

            // Without an explicit new title, the list keeps its source title on the target.
            if (string.IsNullOrEmpty(options.NewListTitle))
            {
                options.NewListTitle = item.Title;
            }

            var listAction = new ActionMigrateList(item, _keeper, options, _isLicensed)
            {
                WorkflowsAlreadyCopied =
                    workflowsAlreadyCopied
            };
            actions.Add(listAction);
        }

        /// <summary>
        /// Pairs a list with the upload options it will be migrated with.
        /// </summary>
        private class ItemOptions
        {
            public ItemOptions(ListItem item, ListItemUploadOptions options)
            {
                Item = item;
                Options = options;
            }

            public ListItem Item { get; private set; }

            public ListItemUploadOptions Options { get; private set; }
        }
    }
}
