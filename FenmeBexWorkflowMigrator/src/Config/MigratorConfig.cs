/*
 * Supplies the migrator's desktop settings: a DesktopConfig rooted at Globals.CommonAppDataFolder,
 * plus a settable static Default read through a JSON file repository at Globals.MigratorConfigFile
 * with IgnoreIfNotExists set.
 */
using FenmeBex.Migrator.UI.AppConfig;
using FenmeBex.Migrator.UI.Config;

namespace FenmeBex.WorkflowMigrator.Config
{
    public class MigratorConfig : DesktopConfig
    {
        public MigratorConfig(IConfigRepository<DesktopConfigKeys> configRepository) : base(configRepository, Globals.CommonAppDataFolder)
        {
        }

        public static MigratorConfig Default { get; set; } = new MigratorConfig(
            new JsonFileConfigRepository<DesktopConfigKeys>(Globals.MigratorConfigFile)
            {
                IgnoreIfNotExists = true
            });
    }
}
