using System;
using System.IO;
using FenmeBex.Migrator.UI.AppConfig;
using FenmeBex.Migrator.UI.Config;
using FenmeBex.WorkflowMigrator.Config;

// Windows Forms under Mono is not safe for windows made on several threads at once, so test classes run one after another.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace FenmeBex.Tests
{
	/// <summary>
	/// The whole run logs and keeps its settings in a temporary folder of its own; the test command gives it a
	/// temporary HOME, where the trial is kept.
	/// </summary>
	internal static class TestRun
	{
		[System.Runtime.CompilerServices.ModuleInitializer]
		internal static void Start()
		{
			string folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "fenmebex-run-" + Guid.NewGuid().ToString("N"))).FullName;
			NLog.GlobalDiagnosticsContext.Set("LogFolder", folder);
			MigratorConfig.Default = new MigratorConfig(new JsonFileConfigRepository<DesktopConfigKeys>(Path.Combine(folder, "Settings.json")) { IgnoreIfNotExists = true }) { LogFolderPath = folder };
		}
	}
}

namespace System.Runtime.CompilerServices
{
	internal sealed class ModuleInitializerAttribute : Attribute
	{
	}
}
