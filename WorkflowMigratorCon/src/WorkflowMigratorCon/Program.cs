/*
 * Console entry point that turns command-line arguments into a SharePoint list, workflow or file
 * migration run and reports the outcome as an exit code. Main first installs a last-resort
 * exception reporter and prints usage when no arguments are given. It then builds CommandLineArgs
 * and passes it to CliProcess along with the licence state and a retry handler factory. Parsing
 * failures and run failures are caught separately, so each gets its own exit code.
 */
using FenmeBex.WorkflowMigrator;
using FenmeBex.WorkflowMigrator.CommandLine;
using FenmeBex.DesktopConsole.Licensing;
using FenmeBex.Network;
using FenmeBex.SharePoint.Common;
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;

namespace WorkflowMigratorCon
{
    internal class Program
    {
        /// <returns>0 if execution succeeded, 1 if usage printed, 2 if cli args caused error, 3 if execution error occured</returns>
        private static int Main(string[] cliArguments)
        {
            // Registered first so that exceptions escaping any later step, including those outside
            // the try blocks, are still reported before the process ends.
            AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;

            // GetCommandLineArgs includes the program path as its first element, so a length of
            // one or less means no user arguments; running the executable alone gives length 1 and
            // returns 1 after the usage text.
            if (Environment.GetCommandLineArgs().Length <= 1)
            {
                PrintUsage();
                return 1;
            }

            // Declared outside the try so the second catch can read IsDebug; it cannot be null
            // there because a failed construction already returned 2.
            CommandLineArgs cla = null;

            try
            {
                cla = new CommandLineArgs();
            }
            catch (Exception ex)
            {
                Console.WriteLine(Resources.StrCliError + ": " + ex.Message);
                Console.WriteLine();
                PrintUsage();
                return 2;
            }
            try
            {
                // IsLicensed runs before Run and may end the process with exit code -1 instead of
                // returning, which bypasses the documented codes.
                var cliProcess = new CliProcess(cla, IsLicensed(), new RetryHandlerFactory(new RetrySupportFactory()));
                cliProcess.Run();
            }
            catch (Exception ex)
            {
                Console.WriteLine(Resources.StrCliError + ": " + ex.Message);
                // The stack trace is printed only in debug mode, so normal error output stays at
                // one message line.
                if (cla.IsDebug)
                    Console.WriteLine(ex.StackTrace);
                Console.WriteLine();
                return 3;
            }
            return 0;
        }

        private static void PrintUsage()
        {
            // The program name comes from the executing assembly's CodeBase, so a renamed
            // executable shows its actual file name.
            string prgName = Path.GetFileName(Assembly.GetExecutingAssembly().CodeBase);
            Console.WriteLine("{0} [save | upload] http://siteurl /list:listname1 [/list:listname2] /filename:export.zip [/user] [/password]", prgName);
            Console.WriteLine("{0} [save | upload] http://siteurl /workflow:workflow1 [/workflow:workflow2] /filename:export.zip [/user] [/password]", prgName);
            Console.WriteLine("{0} [save-files | upload-files] http://siteurl /list:listname1 [/list:listname2] /folder:c:\\exportfolder [/user] [/password]", prgName);
            Console.WriteLine("");
            Console.WriteLine("Methods:");
            Console.WriteLine("  save\t\tSave SharePoint lists or workflows to the specified file.");
            Console.WriteLine("  upload\tUpload SharePoint lists or workflows from file to the specified site.");
            Console.WriteLine("  save-files\t\tSave files from SharePoint document library the specified folder.");
            Console.WriteLine("  upload-files\tUpload files from folder to the specified SharePoint document library.");
            Console.WriteLine("");
            Console.WriteLine("Parameters:");
            Console.WriteLine("  /user:username\tUsername to authenticate against SharePoint website.");
            Console.WriteLine("  /password:password\tPassword to authenticate against SharePoint website.");
            Console.WriteLine("  /filename:c:\\file.zip\tPath to the file where SharePoint lists and workflows{0}\t\t\twill be saved or loaded from.", Environment.NewLine);
            Console.WriteLine("  /folder:c:\\folder\tPath to the folder where files from document library{0}\t\t\twill be saved or loaded from.", Environment.NewLine);
            Console.WriteLine("  /overwrite\t\tOverwrite existing file or SharePoint object.");
            Console.WriteLine("  /rename\t\tRename if the file already exists.");
            Console.WriteLine("  /associatedList:name\tList workflows will be associated with this list when upload completes.{0}\t\t\tApplies only to list workflows.", Environment.NewLine);
            Console.WriteLine("  /filter\t\tFilters files using the supplied wildcards, for example /filter:*.jpg;*.png", Environment.NewLine);
            Console.WriteLine("  /includeVersionHistory\tInclude document version history when copying or saving files.", Environment.NewLine);
            Console.WriteLine("  /includeMajorVersionHistory\tInclude major document versions when copying or saving files.", Environment.NewLine);
        }

        static void CurrentDomain_UnhandledException(object sender,
            UnhandledExceptionEventArgs e)
        {
            // ExceptionObject is typed as object, so anything that is not an Exception is ignored.
            // This handler only reports and cannot stop the process from terminating.
            var ex = e.ExceptionObject as Exception;
            if (ex != null)
            {
                Trace.WriteLine(ex.Message,
                    "CurrentDomain_UnhandledException");
                Console.WriteLine("UnhandledException: " + ex.Message);
            }
        }

        private static bool IsLicensed()
        {
            var re = new MigratorLicenseFileManager();
            var trialMode = new MigratorLicenseChecker().GetTrial(re);
            // An expired trial ends the process here, before any migration work starts.
            if ((trialMode.IsTrialMode) && (trialMode.IsExpired))
            {
                Console.WriteLine("You trial period has expired.");
                Environment.Exit(-1);
            }

            if (trialMode.IsTrialMode)
                Console.WriteLine("You are using the trial version of " + Globals.ProductName + ".");
            // Returns true only for a non-trial licence; a running trial still proceeds but is
            // passed to CliProcess as unlicensed.
            return !trialMode.IsTrialMode;
        }
    }
}
