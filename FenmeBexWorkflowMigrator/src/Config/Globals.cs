using System;
using System.IO;
using System.Reflection;

namespace FenmeBex.WorkflowMigrator.Config
{
    public class Globals
    {
        protected Globals()
        {
        }

        public const string CompanyName = "PelriRia";
        public const string ProductName = "FenmeBex Workflow Migrator";
        public const string ProductShortName = "Workflow Migrator";
        public const string MigratorWizardLogFileName = "WorkflowMigrator.log";
        public const string ExportedListExtension = "fbl";
        public const string ExportedWorkflowExtension = "fbw";
        public const string ExportedContentTypeExtension = "fbc";
        public const string ExportedTermSetExtension = "fbt";

        /// <summary>
        /// Lock name shared by the actions that must not run at the same time.
        /// </summary>
        public const string ActionSingleThread = "ActionSingleThread";

        public static string CommonAppDataFolder { get; } =
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), CompanyName, ProductName);

        public static string MigratorConfigFile { get; } = Path.Combine(CommonAppDataFolder, "Settings.json");

        public static Version GetProductVersion()
        {
            return typeof(Globals).Assembly.GetName().Version;
        }
    }
}

namespace FenmeBex.WorkflowMigrator
{
    /// <summary>
    /// Makes Globals reachable from files that do not import the Config namespace.
    /// </summary>
    public class Globals : Config.Globals
    {
        private Globals()
        {
        }
    }
}
