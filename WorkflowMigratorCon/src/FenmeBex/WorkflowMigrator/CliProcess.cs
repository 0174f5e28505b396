/*
 * Dispatches a parsed command line by method: save lists or workflows to a package, upload a
 * package, save library files to a folder, or upload a folder into a library. Each path checks
 * names, target file and trial limits, mostly before Connect fills the shared context field, which
 * Run disposes however it ends. Engine uploads are called directly with their options. Package
 * saves and folder uploads go through RunAction, which runs a console action on this thread while
 * another thread polls its progress. Progress and PrintMessages share one lock so lines from both
 * threads do not interleave.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Runtime.ExceptionServices;
using System.Text.RegularExpressions;
using System.Threading;
using FenmeBex.Network;
using FenmeBex.WorkflowManagement;
using FenmeBex.WorkflowManagement.Lists;
using FenmeBex.WorkflowManagement.Workflows;
using FenmeBex.WorkflowManagement.ZipPackage;
using FenmeBex.WorkflowMigrator.Common;
using FenmeBex.WorkflowMigrator.Common.ClaimsAuth;
using FenmeBex.WorkflowMigrator.CommandLine;
using FenmeBex.WorkflowMigrator.FilesUploadWizard;
using FenmeBex.WorkflowMigrator.SaveListWizard;
using FenmeBex.WorkflowMigrator.SaveWorkflowWizard;
using WorkflowMigratorCon;
using ListItem = FenmeBex.WorkflowManagement.Lists.ListItem;
using Texts = FenmeBex.WorkflowMigrator.Properties.Resources;

namespace FenmeBex.WorkflowMigrator
{
  /// <summary>
  /// Runs one parsed command line against its site through the engine and the console's headless
  /// actions. An item or file that exists is answered by /overwrite or /rename, never by a window;
  /// errors are thrown for Program to print.
  /// </summary>
  public class CliProcess
  {
    private readonly CommandLineArgs cla;
    private readonly bool isLicensed;
    private readonly IRetryHandlerFactory retryFactory;
    /// <summary>
    /// Guards lastMessage and console writes from both the polling thread and the event handlers.
    /// </summary>
    private readonly object consoleLock = new object();
    private ClientContextEx context;
    private string lastMessage;

    public CliProcess(CommandLineArgs cla, bool isLicensed, IRetryHandlerFactory retryFactory)
    {
      this.cla = cla;
      this.isLicensed = isLicensed;
      this.retryFactory = retryFactory;
    }

    public void Run()
    {
      try
      {
        switch (cla.Method)
        {
          case Method.Save:
            // Any /list name selects a list save. Any /workflow names given alongside are then
            // ignored.
            if (Names(Target.List).Any())
              SaveLists();
            else
              SaveWorkflows();
            break;
          case Method.Upload:
            Upload();
            break;
          case Method.SaveFiles:
            SaveFiles();
            break;
          case Method.UploadFiles:
            UploadFiles();
            break;
        }
      }
      finally
      {
        // context is null when Connect never reached CreateClientContext, hence the
        // null-conditional.
        context?.Dispose();
      }
    }

    /// <summary>
    /// As the console's site node connects: the given user, else the current Windows user.
    /// </summary>
    private void Connect()
    {
      Console.WriteLine("Connecting to {0}.", cla.SiteUrl);
      var auth = new SharePointClientAuthenticator(cla.SiteUrl, retryFactory.Create());
      string user;
      if (cla.Parameters.TryGetValue(Parameter.User, out user))
        auth.Login(new NetworkCredential(user, cla.Parameters[Parameter.Password]));
      else
        auth.Login();
      auth.TestConnection();
      // The field is set before Execute, so Run still disposes the context if loading the web or
      // user fails.
      var ctx = context = auth.CreateClientContext();
      ctx.Execute(() =>
      {
        ctx.Load(ctx.Web);
        ctx.Load(ctx.Web.CurrentUser);
      });
    }

    private void SaveLists()
    {
      // The target file is resolved before connecting, so an existing file without /overwrite or
      // /rename fails without a network round trip.
      string file = PackageFile();
      Connect();
      var all = ListManager.GetLists(context).ToArray();
      // The action adds the lists the chosen ones look up.
      RunAction(new SaveListAction(Find(all, Names(Target.List), l => l.Title, Resources.StrCliErrorListNotFound), all, file, null));
      Console.WriteLine("Saved {0}.", file);
    }

    private void SaveWorkflows()
    {
      string file = PackageFile();
      Connect();
      IEnumerable<WorkflowItemBase> all = WorkflowManager.GetWorkflows(context);
      // Major version 15 and above also lists the second engine's workflows. Union drops any item
      // that both managers return as equal.
      if (context.ServerVersion.Major >= 15)
        all = all.Union(WorkflowManager13.GetWorkflows(context));
      RunAction(new SaveWorkflowAction(Find(all.ToArray(), Names(Target.Workflow), w => w.Title, Resources.StrCliErrorWorkflowNotFound), file, null));
      Console.WriteLine("Saved {0}.", file);
    }

    /// <summary>
    /// Without /list or /workflow the whole package goes up: its lists first, then its workflows.
    /// </summary>
    private void Upload()
    {
      using (var package = new Package(Path.GetFullPath(cla.Filename)))
      {
        // With no targets at all, every list is taken. Otherwise Find on an empty name list
        // returns nothing, so /list alone uploads no workflows, and /workflow alone uploads no
        // lists.
        bool all = cla.Targets.Count == 0;
        var lists = all ? package.Lists.ToArray() : Find(package.Lists, Names(Target.List), l => l.Title, Resources.StrCliErrorListNotFound);
        var workflows = package.Workflows.Concat<WorkflowItemBase>(package.Workflows13).ToArray();
        if (!all)
          workflows = Find(workflows, Names(Target.Workflow), w => w.Title, Resources.StrCliErrorWorkflowNotFound);
        // Trial checks happen before connecting and only for the kinds actually being uploaded.
        if (lists.Length > 0)
          CheckTrial(TrialLimitations.EnableListMigration, Texts.StrTrialListDisabled);
        if (workflows.Length > 0)
          CheckTrial(TrialLimitations.EnableWorkflowMigration, Texts.StrTrialWorkflowDisabled);
        Connect();
        // The whole package list set is passed so that lookup targets not chosen by name can still
        // be pulled in.
        if (lists.Length > 0)
          UploadLists(package.Lists, lists);
        if (workflows.Length > 0)
          UploadWorkflows(workflows);
      }
    }

    /// <summary>
    /// As the console's list copy: with the lists they look up, those looked up first, sharing the
    /// renames and item ids; in trial each list stops at the item cap.
    /// </summary>
    private void UploadLists(List<ListItem> packageLists, ListItem[] chosen)
    {
      // Closing the chosen lists over their lookups. For example, choosing Orders, which looks up
      // Customers, yields both, and the dependency sort then uploads Customers first.
      var lists = new List<ListItem>();
      foreach (var list in chosen)
        AddWithLookups(list, packageLists, lists);
      // Shared by every list in this run, so later lists can map lookups to the renamed titles and
      // new item ids of earlier ones.
      var renames = new ListRenameMappingDictionary();
      var itemIds = new ItemIdCacheCollection();
      TrialNotice(TrialLimitations.MaxListItems, Texts.StrTrialListItemLimit);
      foreach (var list in new ListItemDependencySort(lists).GetSorted())
      {
        Console.WriteLine(Resources.StrCliUploadingList, list.Title);
        // Each list gets its own cloned context, and the options are disposed after that list.
        using (var options = new ListItemUploadOptions(context.Clone(), list.Title, null)
        {
          AlreadyExistsAction = ExistsAction(MigrationItemAlreadyExists.Cancel),
          ListRenameMapping = renames,
          ItemIdCaches = itemIds,
          IsCopyFileVersions = cla.Parameters.ContainsKey(Parameter.IncludeVersionHistory),
        })
        {
          options.UpdateProgress += (s, e) => Progress(e.PercentDone, e.Message);
          // |= keeps a stop already requested by another handler. An unlicensed run stops once the
          // processed count reaches the cap.
          options.ItemProcessed += (s, e) => e.StopProcessing |= !isLicensed && e.ItemsProcessed >= TrialLimitations.MaxListItems;
          try
          {
            list.Upload(options);
          }
          catch (MigrationItemAlreadyExistsException)
          {
            // Raised only when neither /overwrite nor /rename was given, since ExistsAction then
            // yields Cancel.
            throw new IOException(list.Title + ": " + Resources.StrCliErrorSharePointItemExists);
          }
          if (options.NewListTitle != list.Title)
            Console.WriteLine(Texts.StrItemHasBeenRenamed, Texts.StrList.ToLower(), options.NewListTitle);
          PrintMessages(options.Messages);
        }
      }
    }

    private static void AddWithLookups(ListItem list, List<ListItem> all, List<ListItem> result)
    {
      // The id check ends recursion on cyclic lookups. If A looks up B and B looks up A, the
      // second visit to A returns at once. Lookup names with no matching package list are ignored.
      if (result.Any(l => l.Id == list.Id))
        return;
      result.Add(list);
      foreach (var name in list.LookupListNames)
      {
        var lookup = all.FirstOrDefault(l => l.Title.EqualsNoCase(name));
        if (lookup != null)
          AddWithLookups(lookup, all, result);
      }
    }

    /// <summary>
    /// As the console's workflow copy with its defaults: the source's start options, the target's
    /// default task and history lists; a list workflow goes to /associatedList, else to the list of
    /// its source's name.
    /// </summary>
    private void UploadWorkflows(WorkflowItemBase[] workflows)
    {
      var targetLists = ListManager.GetLists(context);
      // Title match is case-insensitive. A missing list throws, which aborts the whole upload
      // rather than skipping the workflow.
      Func<string, Guid> listId = name => targetLists.FirstOrDefault(l => l.Title.EqualsNoCase(name))?.Id
        ?? throw new ArgumentException(Resources.StrCliErrorNoAssociatedList);
      var associated = Guid.Empty;
      string associatedName;
      if (cla.Parameters.TryGetValue(Parameter.AssociatedList, out associatedName))
      {
        Console.WriteLine(Resources.StrCliGetAssociatedListId);
        associated = listId(associatedName);
      }
      foreach (var workflow in workflows)
      {
        Console.WriteLine(Resources.StrCliUploadingWorkflow, workflow.Title);
        // Start-on-create and start-on-change are forced off for this platform, while manual start
        // is copied as is.
        bool is13 = workflow.Platform == WorkflowEngineKind.SP2013;
        var options = new WorkflowItemUploadOptions(context, null, Guid.Empty, Guid.Empty)
        {
          AlreadyExistsAction = ExistsAction(MigrationItemAlreadyExists.Cancel),
          WorkflowTitle = workflow.Title,
          IsStartManually = workflow.IsStartManually,
          IsStartOnCreate = workflow.IsStartOnCreate && !is13,
          IsStartOnChange = workflow.IsStartOnChange && !is13,
        };
        if (workflow.WorkflowType == WorkflowTemplateType.List)
          options.AssociatedListId = associated != Guid.Empty ? associated : listId(workflow.AssociatedListTitle);
        // Subscription lists are matched by name on the target. Names with no match are dropped
        // silently rather than failing.
        if (is13 && workflow.WorkflowType == WorkflowTemplateType.Reusable)
          options.SubscriptionListIds.AddRange(((WorkflowItem13)workflow).SubscriptionLists
            .Select(s => targetLists.FirstOrDefault(l => l.Title.EqualsNoCase(s.Name))).Where(l => l != null).Select(l => l.Id));
        options.UpdateProgress += (s, e) => Progress(e.PercentDone, e.Message);
        try
        {
          workflow.Upload(options);
        }
        catch (MigrationItemAlreadyExistsException)
        {
          throw new IOException(workflow.Title + ": " + Resources.StrCliErrorSharePointItemExists);
        }
        if (options.WorkflowTitle != workflow.Title)
          Console.WriteLine(Texts.StrItemHasBeenRenamed, Texts.StrWorkflow.ToLower(), options.WorkflowTitle);
        PrintMessages(options.Messages);
      }
    }

    /// <summary>
    /// Each library into /folder (the current one when not given), into a subfolder of its name when
    /// there are several; in trial each library stops at the file cap.
    /// </summary>
    private void SaveFiles()
    {
      // Only /list may name libraries here. Any /workflow name is rejected before the trial check
      // or connecting.
      if (Names(Target.Workflow).Any())
        throw new ArgumentException(Resources.StrCliErrorSaveFilesDoclibOnly);
      CheckTrial(TrialLimitations.EnableFilesDownload, Texts.StrTrialFilesDownloadDisabled);
      string folder, filter;
      if (!cla.Parameters.TryGetValue(Parameter.Folder, out folder))
        folder = Directory.GetCurrentDirectory();
      cla.Parameters.TryGetValue(Parameter.Filter, out filter);
      Connect();
      var lists = Libraries(Resources.StrCliErrorSaveFilesDoclibOnly);
      TrialNotice(TrialLimitations.MaxDownloadFiles, Texts.StrTrialFileDownloadLimit);
      foreach (var list in lists)
      {
        Console.WriteLine(Resources.StrSavingFiles, list.Title);
        var saver = new ItemFilesDownloader
        {
          ExistingAction = ExistsAction(MigrationItemAlreadyExists.Cancel),
          SaveHistory = cla.Parameters.ContainsKey(Parameter.IncludeVersionHistory) ? SaveDocumentHistoryOption.AllVersions
            : cla.Parameters.ContainsKey(Parameter.IncludeMajorVersionHistory) ? SaveDocumentHistoryOption.MajorVersions
            : SaveDocumentHistoryOption.CurrentVersionOnly,
          Filter = filter,
        };
        saver.ReportProgress += (s, e) => Progress(e.PercentDone, e.Message);
        saver.FileDownloadFailed += (s, e) =>
        {
          // Marking the event handled with Skip prints the failure and lets the download continue
          // with the next file.
          e.Handled = true;
          e.Result = Skipped(e.Filename, e.Error);
        };
        saver.ItemProcessed += (s, e) => e.StopProcessing |= !isLicensed && e.ItemsProcessed >= TrialLimitations.MaxDownloadFiles;
        // With several libraries, each gets its own subfolder. For example, folder C:\out with
        // Docs and Specs writes to C:\out\Docs and C:\out\Specs. A single library writes straight
        // into the folder.
        saver.SaveItems(list, null, lists.Length > 1 ? Path.Combine(folder, StringUtils.RemoveInvalidFilenameChars(list.Title)) : folder);
      }
    }

    /// <summary>
    /// The folder's files and subfolders into the library (only the files /filter names), with the
    /// console's upload action; a file the library has is kept unless /overwrite or /rename.
    /// </summary>
    private void UploadFiles()
    {
      string folder, filter;
      if (!cla.Parameters.TryGetValue(Parameter.Folder, out folder))
        throw new ArgumentException(string.Format(Resources.StrCliErrorParameterMissing, Parameter.Folder));
      if (!Directory.Exists(folder))
        throw new DirectoryNotFoundException(Resources.StrCliErrorFolderNotFound);
      CheckTrial(TrialLimitations.EnableFilesUpload, Texts.StrTrialFilesUploadDisabled);
      Connect();
      // Only the first named library receives the upload; any others are still checked to be
      // document libraries.
      var library = Libraries(Resources.StrUploadFilesDoclibOnly)[0];
      bool history = cla.Parameters.ContainsKey(Parameter.IncludeVersionHistory);
      // With /filter, the subclass below limits which files the action sees. Folders always pass.
      var source = cla.Parameters.TryGetValue(Parameter.Filter, out filter) ? new FilteredFilesSource(filter) : new LocalFilesSource();
      source.SetFolder(Path.GetFullPath(folder), EnumSubfolders.AllFoldersAndFiles);
      source.ParseVersionHistory = history;
      TrialNotice(TrialLimitations.MaxUploadFiles, Texts.StrTrialFileUploadLimit);
      RunAction(new UploadFilesAction(context, source, isLicensed, null)
      {
        DocumentLibraryName = library.Title,
        IsUseExisting = true,
        ExistingAction = ExistsAction(MigrationItemAlreadyExists.NoOverwrite),
        UploadHistory = history ? UploadDocumentHistoryOption.Overwrite : UploadDocumentHistoryOption.NoVersions,
      });
      Console.WriteLine("Uploaded {0} into {1}.", source.SourceString, library.Title);
    }

    private ListItem[] Libraries(string libraryOnly)
    {
      var lists = Find(ListManager.GetLists(context), Names(Target.List), l => l.Title, Resources.StrCliErrorListNotFound);
      // The first non-library among the matches is named in the error.
      var other = lists.FirstOrDefault(l => l.Type != ListItemType.DocumentLibrary);
      if (other != null)
        throw new ArgumentException(other.Title + ": " + libraryOnly);
      return lists;
    }

    private string[] Names(Target target)
    {
      return cla.Targets.Where(t => t.Key == target).Select(t => t.Value).ToArray();
    }

    /// <summary>
    /// The items of each name, case-insensitively; a name that matches none is an error.
    /// </summary>
    private static T[] Find<T>(IEnumerable<T> all, string[] names, Func<T, string> title, string notFound)
    {
      // Each name must match at least one item. Several items sharing a title are all returned.
      // Distinct removes an item reached twice, for example by Tasks and tasks.
      return names.SelectMany(name =>
      {
        var found = all.Where(i => title(i).EqualsNoCase(name)).ToArray();
        if (found.Length == 0)
          throw new ArgumentException(name + ": " + notFound);
        return found;
      }).Distinct().ToArray();
    }

    /// <summary>
    /// The /filename to write; one that exists is replaced with /overwrite, or gets a free
    /// "name (n).ext" with /rename.
    /// </summary>
    private string PackageFile()
    {
      string file = Path.GetFullPath(cla.Filename);
      // /overwrite wins over /rename, leaving the existing path to be replaced.
      if (File.Exists(file) && !cla.IsOverwrite)
      {
        if (!cla.IsRename)
          throw new IOException(Resources.StrCliErrorFileExists);
        string name = Path.Combine(Path.GetDirectoryName(file), Path.GetFileNameWithoutExtension(file));
        // Probes upward from 1. If pkg.zip and pkg (1).zip exist, the result is pkg (2).zip in the
        // same folder.
        for (int n = 1; File.Exists(file); n++)
          file = string.Format("{0} ({1}){2}", name, n, Path.GetExtension(cla.Filename));
      }
      return file;
    }

    private MigrationItemAlreadyExists ExistsAction(MigrationItemAlreadyExists neither)
    {
      // Overwrite takes precedence over rename. The caller's fallback applies only when neither
      // flag is set.
      return cla.IsOverwrite ? MigrationItemAlreadyExists.Overwrite : cla.IsRename ? MigrationItemAlreadyExists.Rename : neither;
    }

    private void CheckTrial(bool enabled, string disabledText)
    {
      // A licensed run passes regardless of the feature flag.
      if (!isLicensed && !enabled)
        throw new InvalidOperationException(string.Format(disabledText, Globals.ProductName));
    }

    private void TrialNotice(int? cap, string text)
    {
      if (!isLicensed && cap.HasValue)
        Console.WriteLine(text, cap.Value);
    }

    /// <summary>
    /// Runs the action here, printing its progress meanwhile; a file it cannot copy is reported and
    /// skipped, and its failure is thrown.
    /// </summary>
    private void RunAction(PageActionBase action)
    {
      // Only file-copy failures are answered, and they become Skip. Other dialog requests are left
      // unanswered.
      action.UserDialogRequested += (s, e) =>
      {
        var failed = e.Dialog as FileCopyFailedDialogAbstract;
        if (failed != null)
        {
          e.HasDialogResult = true;
          failed.Result = Skipped(failed.Filename, failed.Error);
        }
      };
      using (var done = new ManualResetEvent(false))
      {
        // Polls every 200 ms until done is set. WaitOne returns true on Set, which ends the loop
        // without a further progress line.
        var poll = new Thread(() =>
        {
          while (!done.WaitOne(200))
            Progress(action.PercentDone, action.StatusMessage);
        });
        poll.Start();
        try
        {
          action.Run();
        }
        finally
        {
          // Set then Join in finally stops and waits for the poller before the event is disposed,
          // even when Run throws.
          done.Set();
          poll.Join();
        }
      }
      if (!action.IsDetailedMessageEmpty)
        PrintMessages(action.DetailedMessage.Trim().Split('\n').Select(m => m.TrimEnd()));
      if (action.RunResult == PageActionState.Failed)
        ExceptionDispatchInfo.Capture(action.Error).Throw();
      if (!string.IsNullOrEmpty(action.Error?.Message))
        Console.WriteLine(action.Error.Message);
    }

    private FileCopyFailedDialogResult Skipped(string filename, Exception error)
    {
      PrintMessages(new[] { filename + ": " + error.Message });
      return FileCopyFailedDialogResult.Skip;
    }

    private void Progress(int percent, string message)
    {
      lock (consoleLock)
      {
        // Empty messages and repeats of the previous one are dropped, so the 200 ms poll prints
        // only changes.
        if (string.IsNullOrEmpty(message) || message == lastMessage)
          return;
        lastMessage = message;
        // The percent is right-aligned to four characters, for example "  42% Saving".
        Console.WriteLine("{0,4}% {1}", percent, message);
      }
    }

    private void PrintMessages(IEnumerable<string> messages)
    {
      lock (consoleLock)
      {
        foreach (string message in messages)
          Console.WriteLine("  " + message);
      }
    }

    /// <summary>
    /// The folder's entries with only the files whose names match the wildcards of /filter
    /// ("*.txt;*.png"); the upload reads them through the interface, which this re-implements.
    /// </summary>
    private sealed class FilteredFilesSource : LocalFilesSource, IEnumerable<LocalFileOrFolder>
    {
      private readonly Regex[] masks;

      public FilteredFilesSource(string filter)
      {
        // Each wildcard becomes an anchored, case-insensitive pattern. "*.txt" escapes to \*\.txt,
        // and the \* becomes .*, giving ^.*\.txt$. A ? becomes a single-character match. Empty
        // pieces between semicolons are skipped.
        masks = filter.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries)
          .Select(m => new Regex("^" + Regex.Escape(m.Trim()).Replace(@"\*", ".*").Replace(@"\?", ".") + "$", RegexOptions.IgnoreCase)).ToArray();
      }

      /// <summary>
      /// Listing the interface again in this class's base list maps its GetEnumerator to this
      /// method, so callers going through the interface get the filtered sequence.
      /// </summary>
      public new IEnumerator<LocalFileOrFolder> GetEnumerator()
      {
        return Matching(base.GetEnumerator());
      }

      private IEnumerator<LocalFileOrFolder> Matching(IEnumerator<LocalFileOrFolder> all)
      {
        while (all.MoveNext())
          if (all.Current.FileInfo == null || masks.Any(m => m.IsMatch(all.Current.FileInfo.Name)))
            yield return all.Current;
      }
    }
  }
}
