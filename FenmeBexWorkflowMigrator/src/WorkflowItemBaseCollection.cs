using System;
using System.Collections.Generic;

using FenmeBex.WorkflowManagement.Workflows;

namespace FenmeBex.WorkflowMigrator
{
    /// <summary>
    /// Collection of WorkflowItemBase objects.
    /// </summary>
    /// <remarks>
    /// Needed mainly to perform XML serialization of WMT project.
    /// For deserialization use Well-Defined Type (WellDefinedTypeWorkflowConvertingCollection).
    /// </remarks>
    class WorkflowItemBaseCollection : List<WorkflowItemBase>
    {
        /// <summary>
        /// Parameterless constructor is required by XmlSerializer, which creates an empty list and
        /// then adds items one by one.
        /// </summary>
        public WorkflowItemBaseCollection()
        {
        }

        /// <summary>
        /// Copies the given items into a new list; a null source throws from the List constructor.
        /// </summary>
        public WorkflowItemBaseCollection(IEnumerable<WorkflowItemBase> items) : base (items)
        {
        }
    }
}
