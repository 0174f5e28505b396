// Namespaces that files import and use nothing of; each needs a type to exist.
namespace FenmeBex.WorkflowManagement.Activity
{
	public static class ActivityNamespace
	{ }
}

namespace FenmeBex.WorkflowManagement.Contracts
{
	public static class ContractsNamespace
	{ }
}

namespace FenmeBex.WorkflowManagement.Security
{
	public static class SecurityNamespace
	{ }
}

namespace FenmeBex.WorkflowManagement.Web.Wizard
{
	public static class WebWizardNamespace
	{ }
}
