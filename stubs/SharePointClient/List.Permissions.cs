// Replacement of the SharePoint client library (Microsoft.SharePoint.Client), which no registry serves:
// the members of a list that copying its permissions reads and calls.
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace Microsoft.SharePoint.Client
{
	public partial class List
	{
		public bool HasUniqueRoleAssignments => GetProperty<bool>(nameof(HasUniqueRoleAssignments));

		public RoleAssignmentCollection RoleAssignments => GetChild(nameof(RoleAssignments), (c, p) => new RoleAssignmentCollection(c, p));

		public void BreakRoleInheritance(bool copyRoleAssignments, bool clearSubscopes)
		{
			Invoke(nameof(BreakRoleInheritance), copyRoleAssignments, clearSubscopes);
		}
	}

	public class RoleAssignmentCollection : ClientObjectCollection<RoleAssignment>
	{
		internal RoleAssignmentCollection(ClientRuntimeContext context, JArray path) : base(context, path, (c, p) => new RoleAssignment(c, p))
		{
		}

		/// <summary>
		/// Gives the user of the login name the role definitions of those names, which the server resolves.
		/// </summary>
		public void Add(string loginName, IEnumerable<string> roleDefinitionNames)
		{
			// Unlike the client library, whose Add takes a Principal and a
			// RoleDefinitionBindingCollection and returns the new RoleAssignment, this stub takes
			// a login name and role definition names and returns nothing.
			Invoke(nameof(Add), loginName, roleDefinitionNames);
		}
	}

	public class RoleAssignment : ClientObject
	{
		internal RoleAssignment(ClientRuntimeContext context, JArray path) : base(context, path)
		{
		}

		public Principal Member => GetChild(nameof(Member), (c, p) => new Principal(c, p));

		public RoleDefinitionBindingCollection RoleDefinitionBindings => GetChild(nameof(RoleDefinitionBindings), (c, p) => new RoleDefinitionBindingCollection(c, p));
	}

	public class Principal : ClientObject
	{
		internal Principal(ClientRuntimeContext context, JArray path) : base(context, path)
		{
		}

		public string LoginName => GetProperty<string>(nameof(LoginName));

		public string Title => GetProperty<string>(nameof(Title));
	}

	public class RoleDefinitionBindingCollection : ClientObjectCollection<RoleDefinition>
	{
		internal RoleDefinitionBindingCollection(ClientRuntimeContext context, JArray path) : base(context, path, (c, p) => new RoleDefinition(c, p))
		{
		}
	}

	public class RoleDefinition : ClientObject
	{
		internal RoleDefinition(ClientRuntimeContext context, JArray path) : base(context, path)
		{
		}

		public string Name => GetProperty<string>(nameof(Name));
	}
}
