/*
 * Plain data holders for the UI's lists, content types, users and workflows, with no behaviour
 * beyond Principal. Principal shows and orders itself by Title alone, so two principals with the
 * same Title but different login names compare as equal. ModelNamespace has no members.
 */
using System;
using FenmeBex.WorkflowManagement.Lists;
using FenmeBex.WorkflowManagement.Workflows;

namespace FenmeBex.Migrator.UI.Model.Lists
{
    /// <summary>
    /// Property names double as list view column and export field names.
    /// </summary>
    public class ListModel
    {
        public Guid Id { get; set; }
        public string Title { get; set; }
        public ListType ListType { get; set; }
        public DateTime Modified { get; set; }
        public int ItemCount { get; set; }
        public string Description { get; set; }
        public bool Hidden { get; set; }
    }
}

namespace FenmeBex.Migrator.UI.Model.ContentTypes
{
    public class ContentTypeModel
    {
        public string Id { get; set; }
        public string Title { get; set; }
        public string Group { get; set; }
        public string ParentContentTypeName { get; set; }
        public string Source { get; set; }
        public string Description { get; set; }
    }
}

namespace FenmeBex.Migrator.UI.Model.Users
{
    /// <summary>
    /// Sorts by the name it shows.
    /// </summary>
    public class Principal : IComparable
    {
        public string Title { get; set; }
        public string LoginName { get; set; }

        public override string ToString() => Title;

        /// <summary>
        /// If obj is not a Principal, the comparison is against a null Title. string.Compare sorts
        /// null before any string, so "Ann" compared with a non-Principal gives a positive result.
        /// Two null Titles give zero.
        /// </summary>
        public int CompareTo(object obj) => string.Compare(Title, (obj as Principal)?.Title, StringComparison.CurrentCulture);
    }
}

namespace FenmeBex.Migrator.UI.Model.Workflows
{
    /// <summary>
    /// The UI's own platform enum with two values; WorkflowModel.Platform uses this type rather
    /// than the engine's kind.
    /// </summary>
    public enum WorkflowEngine { SharePoint2007, SharePoint2010 }

    public class WorkflowModel
    {
        public Guid Id { get; set; }
        public string Title { get; set; }
        public WorkflowTemplateType WorkflowType { get; set; }
        public Users.Principal ModifiedBy { get; set; }
        public DateTime Created { get; set; }
        public DateTime Modified { get; set; }
        public WorkflowEngine Platform { get; set; }
        /// <summary>
        /// Two separate flags, set independently by whoever fills the model.
        /// </summary>
        public bool HasFenmeBexActions { get; set; }
        public bool HasCustomActions { get; set; }
    }
}

namespace FenmeBex.Migrator.UI.Model
{
    /// <summary>
    /// Carries a namespace that files import but do not use.
    /// </summary>
    internal class ModelNamespace
    {
    }
}
