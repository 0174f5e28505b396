/*
 * Lets a view restore which columns are hidden, given their names, and report each column
 * visibility change through an event.
 */
using FenmeBex.WorkflowMigrator.UI.Controls;
using System;
using System.Collections.Generic;

namespace FenmeBex.WorkflowMigrator
{
    public interface INodeSiteColumnView
    {
        void RestoreVisibility(IEnumerable<string> hiddenColumnNames);
        event EventHandler<ColumnHeaderVisibilityChangedEventArgs> ColumnVisibilityChanged;
    }
}
