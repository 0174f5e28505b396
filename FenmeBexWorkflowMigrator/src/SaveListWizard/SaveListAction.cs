using System.Drawing;
using System.Collections.Generic;
using System.Linq;
using FenmeBex.WorkflowMigrator.Common;
using FenmeBex.WorkflowManagement.ZipPackage;
using FenmeBex.WorkflowManagement.Lists;
using System;
using FenmeBex.WorkflowMigrator.Properties;

namespace FenmeBex.WorkflowMigrator.SaveListWizard
{
	    /// <summary>
	    /// Saves the chosen lists, together with every list they look up, into a single package
	    /// file.
	    /// </summary>
	    internal sealed class SaveListAction : PageActionBase
    {
        private readonly ListItem[] _lists;
        private readonly ListItem[] _allLists;
        private readonly string _targetFile;

        /// <summary>
        /// allLists is the pool searched for lookup targets by title; a lookup whose list is not in
        /// it is skipped.
        /// </summary>
        public SaveListAction(ListItem[] lists, ListItem[] allLists, string targetFile, LogFile logFile)
            : base(Properties.Resources.StrDownloadListButton, logFile)
        {
            _lists = lists;
            _allLists = allLists;
            _targetFile = targetFile;
        }

        protected override void RunInternal()
        {
            EventHandler<WorkflowManagement.UpdateProgressEventArgs> packageProgress = (sender, e) =>
                {
                    PercentDone = e.PercentDone;
                    StatusMessage = !string.IsNullOrEmpty(e.Message) ? e.Message : Properties.Resources.StrSaving;
                };

            // Per-list serialize progress goes only to the log, while package progress drives the
            // bar.
            EventHandler<WorkflowManagement.UpdateProgressEventArgs> listProgress = (sender, e) =>
                {
                    WriteLog(e.Message);
                };

            //get the list selected and their dependencies, this should be lookuped lists at least.
            IEnumerable<ListItem> listsToSave = AddLookupLists(_lists);

            try
            {
                // Lists reached from several selected lists are kept once, by Id, in first-seen
                // order.
                listsToSave = RemoveDuplicates(listsToSave);

                //hook event handler for lists selected and lookup lists
                foreach (ListItem l in listsToSave)
                {
                    l.FileSaveFailed += FileSaveFailed;
                    l.SerializeProgress += listProgress;

                    //Only save will raise FileSaveFailed
                    if (l.Context != null)
                    {
                        //Both save and saveSingle will raise RetryLimitExceeded
                        SubscribeRetryLimitExceeded(l.Context.RetryHandler);
                    }
                }

                Package package = new Package();
                package.SaveProgress += packageProgress;

                //add the lists to the package before save the package content.
                package.Lists.AddRange(listsToSave);
                package.Save(_targetFile);
                package.SaveProgress -= packageProgress;
                // Cleared so the finished row shows no leftover progress text.
                StatusMessage = string.Empty;
            }
            finally
            {
                //unhook to prevent memory leak.
                foreach (ListItem l in listsToSave)
                {
                    l.FileSaveFailed -= FileSaveFailed;
                    l.SerializeProgress -= listProgress;
                    //Only save will raise RetryLimitExceeded
                    if (l.Context != null)
                    {
                        UnsubscribeRetryLimitExceeded(l.Context.RetryHandler);
                    }
                }
            }
        }

        /// <summary>
        /// Keeps the first item for each Id; the output order follows the input order.
        /// </summary>
        private IEnumerable<ListItem> RemoveDuplicates(IEnumerable<ListItem> lists)
        {
            //list of lists that will be return to save
            List<ListItem> toSave = new List<ListItem>();
            //list the exist id,to check if the list has been exist in toSave collection already
            HashSet<Guid> alreadyExist = new HashSet<Guid>();

            foreach (ListItem list in lists)
            {
                //if the list has not been exist yet, then add it to the toSave collection and the alreadyExist collection,
                //or if the list has been exist, then while won't be process and returned.
                if (!alreadyExist.Contains(list.Id))
                {
                    toSave.Add(list);
                    alreadyExist.Add(list.Id);
                }
            }

            return toSave;
        }

        /// <summary>
        /// Each selected list gets its own visited set, so a lookup shared by two lists is added
        /// twice; RemoveDuplicates drops those copies.
        /// </summary>
        private ListItem[] AddLookupLists(ListItem[] lists)
        {
            List<ListItem> result = new List<ListItem>();

            foreach (var l in lists)
                AddLookupListRecurse(l, _allLists, result, new HashSet<Guid>());

            return result.ToArray();
        }

        /// <summary>
        /// Depth first: a list comes before the lists it looks up, and the visited set stops lookup
        /// cycles.
        /// </summary>
        private static void AddLookupListRecurse(ListItem item, ListItem[] all, List<ListItem> result, HashSet<Guid> alreadyAdded)
        {
            if (alreadyAdded.Contains(item.Id))
                return;

            result.Add(item);
            alreadyAdded.Add(item.Id);

            foreach (var lookupListName in item.LookupListNames)
            {
                // SingleOrDefault throws if two lists in all share a title under a
                // case-insensitive match.
                var l = all.SingleOrDefault(i => i.Title.EqualsNoCase(lookupListName));
                if (l != null)
                    AddLookupListRecurse(l, all, result, alreadyAdded);
            }
        }
        
        public override Image GetImage()
        {
            return Properties.Resources.ImgListDownload16;
        }

        /// <summary>
        /// Name used by the base class to lock this kind of action.
        /// </summary>
        public override string GetLockName()
        {
            return "SaveListAction";
        }

        /// <summary>
        /// Asks the user how to go on after a file save fails; if no dialog result comes back, the
        /// event is left unhandled.
        /// </summary>
        private void FileSaveFailed(object sender, FileUploadFailedEventArgs e)
        {
            var dialog = new AutoRetryFileSaveDialog(e.Filename, e.Error);

            var args = new UserDialogEventArgs(dialog);
            RaiseUserDialogRequested(args);
            if (args.HasDialogResult)
            {
                e.Handled = true;
                e.Result = ((IFileCopyFailedDialog)dialog).Result;
            }
        }
    }
}
