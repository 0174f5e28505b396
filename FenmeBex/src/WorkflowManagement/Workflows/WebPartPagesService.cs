using System.Web.Services;
using System.Web.Services.Protocols;
using FenmeBex.WorkflowManagement.WebServiceWrappers;
using FenmeBex.WorkflowMigrator.Common.ClaimsAuth;

namespace FenmeBex.WorkflowManagement.Workflows
{
	/// <summary>
	/// The web's /_vti_bin/webpartpages.asmx operations that publish a 2010 declarative workflow.
	/// </summary>
	[WebServiceBinding(Name = "WebPartPagesWebServiceSoap", Namespace = SoapNamespace)]
	internal class WebPartPagesService : SharePointSoapClient
	{
		public WebPartPagesService(ClientContextEx context) : base(context, "webpartpages.asmx")
		{
		}

		/// <summary>
		/// Compiles the workflow; the answer holds the compiler's errors, and is empty without any.
		/// </summary>
		[SoapDocumentMethod(SoapNamespace + "ValidateWorkflowMarkupAndCreateSupportObjects", RequestNamespace = SoapNamespace, ResponseNamespace = SoapNamespace)]
		public string ValidateWorkflowMarkupAndCreateSupportObjects(string workflowMarkupText, string rulesText, string configBlob, string flag)
		{
			return (string)this.Invoke("ValidateWorkflowMarkupAndCreateSupportObjects", new object[] { workflowMarkupText, rulesText, configBlob, flag })[0];
		}

		/// <summary>
		/// Publishes the workflow whose configuration file the web holds at the (web-relative) URL, with the association it describes.
		/// </summary>
		[SoapDocumentMethod(SoapNamespace + "AssociateWorkflowMarkup", RequestNamespace = SoapNamespace, ResponseNamespace = SoapNamespace)]
		public string AssociateWorkflowMarkup(string configUrl, string configVersion)
		{
			return (string)this.Invoke("AssociateWorkflowMarkup", new object[] { configUrl, configVersion })[0];
		}
	}
}
