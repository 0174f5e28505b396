// Namespaces that files import but take no type from.
namespace FenmeBex.WorkflowMigrator.Extension { internal class ExtensionNamespace { } }
namespace FenmeBex.WorkflowMigrator.MigrateSiteWizard { internal class MigrateSiteWizardNamespace { } }
namespace FenmeBex.WorkflowMigrator.MigrateServerWizard { internal class MigrateServerWizardNamespace { } }
namespace FenmeBex.WorkflowMigrator.Controller { internal class ControllerNamespace { } }
namespace FenmeBex.WorkflowMigrator.Common.Shared.Extensions { internal class SharedExtensionsNamespace { } }
namespace FenmeBex.WorkflowMigrator.Common.Workflow.Exporter { internal class WorkflowExporterNamespace { } }
namespace FenmeBex.SharePointModel { internal class SharePointModelNamespace { } }
