// The stand-in SharePoint server (these machines have no SharePoint): a list's permissions (role assignments).
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace SharePointServer.Model
{
	internal sealed partial class ListModel
	{
		private RoleAssignmentModelCollection roleAssignments = new RoleAssignmentModelCollection();

		/// <summary>
		/// Whether the list's inheritance of the web's permissions is broken.
		/// </summary>
		public bool HasUniqueRoleAssignments { get; set; }

		public RoleAssignmentModelCollection RoleAssignments
		{
			get
			{
				roleAssignments.List = this;
				return roleAssignments;
			}
			set => roleAssignments = value;
		}

		public bool ShouldSerializeRoleAssignments() => roleAssignments.Count > 0;

		/// <summary>
		/// The stand-in web keeps no role assignments of its own, so there are none to copy.
		/// </summary>
		public void BreakRoleInheritance(bool copyRoleAssignments, bool clearSubscopes)
		{
			HasUniqueRoleAssignments = true;
			Web.Save();
		}
	}

	/// <summary>
	/// A principal ({"LoginName", "Title"}) with the names of its role definitions ([{"Name"}]).
	/// </summary>
	internal sealed class RoleAssignmentModel
	{
		public JObject Member { get; set; }

		public JArray RoleDefinitionBindings { get; set; }
	}

	internal sealed class RoleAssignmentModelCollection : List<RoleAssignmentModel>
	{
		private static readonly string[] RoleNames = { "Full Control", "Design", "Edit", "Contribute", "Read", "Limited Access", "View Only" };

		[JsonIgnore]
		internal ListModel List { get; set; }

		/// <summary>
		/// Gives a farm user the roles named, added to those the user has here.
		/// </summary>
		public void Add(string loginName, string[] roleNames)
		{
			if (!List.HasUniqueRoleAssignments)
				throw new InvalidOperationException($"The list '{List.Title}' inherits its permissions.");
			var user = List.Web.FarmUsers.FirstOrDefault(u => u.LoginName.Equals(loginName, StringComparison.OrdinalIgnoreCase))
				?? throw new ArgumentException($"The user '{loginName}' does not exist.");
			string unknown = roleNames.FirstOrDefault(r => !RoleNames.Contains(r, StringComparer.OrdinalIgnoreCase));
			if (unknown != null)
				throw new ArgumentException($"The role definition '{unknown}' does not exist.");
			var assignment = this.FirstOrDefault(a => ((string)a.Member["LoginName"]).Equals(user.LoginName, StringComparison.OrdinalIgnoreCase));
			if (assignment == null)
				Add(assignment = new RoleAssignmentModel { Member = new JObject { ["LoginName"] = user.LoginName, ["Title"] = user.Title }, RoleDefinitionBindings = new JArray() });
			foreach (string name in roleNames.Where(r => !assignment.RoleDefinitionBindings.Any(b => ((string)b["Name"]).Equals(r, StringComparison.OrdinalIgnoreCase))))
				assignment.RoleDefinitionBindings.Add(new JObject { ["Name"] = RoleNames.First(r => r.Equals(name, StringComparison.OrdinalIgnoreCase)) });
			List.Web.Save();
		}
	}
}
