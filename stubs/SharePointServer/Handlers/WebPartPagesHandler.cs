// The stand-in SharePoint server (these machines have no SharePoint): the webpartpages.asmx operations
// that publish a 2010 declarative workflow, as SharePoint Designer uses them.
using System;
using System.Linq;
using System.Security;
using System.Text;
using System.Xml;
using System.Xml.Linq;

namespace SharePointServer.Handlers
{
	internal static class WebPartPagesHandler
	{
		/// <summary>
		/// Compiles the markup, rules and configuration (here: reads each as XML); the answer is the
		/// errors found, one a line, or nothing.
		/// </summary>
		public static string ValidateWorkflowMarkup(ServerRequest request)
		{
			var errors = new[] { "workflowMarkupText", "rulesText", "configBlob" }
				.Select(name => Argument(request, name))
				.Where(text => !string.IsNullOrEmpty(text))
				.Select(Error).Where(e => e != null);
			return SecurityElement.Escape(string.Join("\n", errors));
		}

		/// <summary>
		/// Publishes the workflow whose wfconfig.xml the web holds at configUrl.
		/// </summary>
		public static string AssociateWorkflowMarkup(ServerRequest request)
		{
			request.LoadWeb().PublishWorkflow(Argument(request, "configUrl"));
			return "";
		}

		private static string Error(string xml)
		{
			try
			{
				XDocument.Parse(xml);
				return null;
			}
			catch (XmlException e)
			{
				return e.Message;
			}
		}

		private static string Argument(ServerRequest request, string name)
		{
			return (string)XDocument.Parse(Encoding.UTF8.GetString(request.Body)).Descendants().FirstOrDefault(e => e.Name.LocalName == name);
		}
	}
}
