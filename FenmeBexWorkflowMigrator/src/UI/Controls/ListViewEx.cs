/*
 * Extends the WinForms list view into a details list bound to an object collection: each cell is
 * read by reflection from a property named per column, columns sort on click, and a right-click on
 * the header opens a menu that hides or shows columns. A ColumnSetting per header name holds the
 * display property, converter and visibility. ColumnHeaders keeps every defined column, hidden
 * ones included, while Columns holds only the visible ones; Redraw rebuilds Columns from
 * ColumnHeaders and re-creates every item. EnableHideColumns must run after the columns are added
 * and before Content is set or the header menu opens, since those paths read ColumnHeaders.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace FenmeBex.WorkflowMigrator.UI.Controls
{
    public class ListViewEx : ListView
    {
        /// <summary>
        /// Win32 message numbers and list-view style values used in WndProc.
        /// </summary>
        private const int WM_PAINT = 0x000F;
        private const int WM_CONTEXTMENU = 0x007B;
        private const int LVM_SETEXTENDEDLISTVIEWSTYLE = 0x1036;
        private const int LVS_EX_DOUBLEBUFFER = 0x10000;

        /// <summary>
        /// Set on the first handled WM_PAINT, so the theme and native double buffering are applied
        /// once per instance.
        /// </summary>
        private bool aeroStyleEnabled = false;
        /// <summary>
        /// Last value assigned to Content; only an IEnumerable produces items.
        /// </summary>
        private object content = null;
        /// <summary>
        /// Column and direction of the last Sort call, reapplied whenever Content is replaced; null
        /// before any sort, so the first assignment leaves items unsorted.
        /// </summary>
        private ColumnHeader sortColumnHeader = null;
        private bool sortOrderAscending = false;

        /// <summary>
        /// One setting per header name, created on first lookup and never removed, so a hidden
        /// column keeps its setting while out of Columns.
        /// </summary>
        protected readonly Dictionary<string, ColumnSetting> columnSettings = new Dictionary<string, ColumnSetting>();

        /// <summary>
        /// When false, Sort, column clicks and Content replacement leave item order unchanged.
        /// </summary>
        public bool AutoSort { get; set; } = true;

        /// <summary>
        /// When false, WM_CONTEXTMENU still reaches the base control but no column menu opens.
        /// </summary>
        public bool EnableHeaderMenu { get; set; } = true;

        public ListViewEx()
        {
            // Details view, because each item gets one subitem per visible column.
            View = View.Details;
            DoubleBuffered = true;
        }

        /// <summary>
        /// Occurs, when one <see cref="ColumnHeader"/> is hidden or shown
        /// </summary>
        public event EventHandler<ColumnHeaderVisibilityChangedEventArgs> ColumnVisibilityChanged;

        /// <summary>
        /// Visible columns in on-screen order; it reads ColumnHeaders, so it throws while
        /// EnableHideColumns has not run.
        /// </summary>
        protected IEnumerable<ColumnHeader> VisibleColumnHeaders
        {
            get
            {
                return ColumnHeaders
                    .Where(c => ColumnSetting(c).IsVisible)
                    .OrderBy(c => c.DisplayIndex);
            }
        }

        /// <summary>
        /// Called, when the visibility of a <see cref="ColumnHeader" /> is changed.
        /// Use <see cref="ColumnVisibilityChanged" /> event to get notified about such a change.
        /// </summary>
        /// <param name="columnHeader">The <see cref="ColumnHeader"/> which visibility was changed.</param>
        protected virtual void OnColumnVisibilityChanged(ColumnHeader columnHeader)
        {
            if (columnHeader == null)
            {
                throw new ArgumentNullException(nameof(columnHeader));
            }
            // IsVisible is read from the setting at raise time, so the setting must be updated
            // before this call, as the menu handler does.
            ColumnVisibilityChanged?.Invoke(this, new ColumnHeaderVisibilityChangedEventArgs(columnHeader, ColumnSetting(columnHeader).IsVisible));
        }

        public void Sort(ColumnHeader columnHeader, bool ascending)
        {
            // Only a header sitting in Columns at its own Index is sorted; a null header or one
            // not in Columns, whose Index is below 0, is ignored without error.
            if (AutoSort && columnHeader != null && columnHeader.Index >= 0 && columnHeader == Columns[columnHeader.Index])
            {
                try
                {
                    // Painting is suspended while the sorter and icon change; finally restores it
                    // even if the sorter constructor or a comparison throws.
                    BeginUpdate();

                    // Remembered so that assigning Content re-sorts the same way.
                    sortColumnHeader = columnHeader;
                    sortOrderAscending = ascending;

                    // An empty DisplayProperty falls back to the column name, as when items are
                    // built.
                    var displayProperty = ColumnSetting(columnHeader).DisplayProperty;
                    // The sorter compares the Tag objects' property values, not the shown text, so
                    // a DisplayValueConverter does not affect order; e.g. dates shown as formatted
                    // text still sort as dates.
                    ListViewItemSorter = new ListViewItemSorter(string.IsNullOrWhiteSpace(displayProperty) ? columnHeader.Name : displayProperty)
                    {
                        Ascending = ascending
                    };

                    Sort();
                    ShowSortIcon(columnHeader, ascending);
                }
                finally
                {
                    EndUpdate();
                }
            }
        }

        /// <summary>
        /// Builds a new menu with one checkable entry per column in ColumnHeaders, in display
        /// order; hidden columns have an Index of -1, so they appear unchecked, while the column at
        /// Index 0, which supplies each item's Text, is left out and cannot be hidden.
        /// </summary>
        protected ContextMenuStrip CreateContextMenu()
        {
            var contextMenu = new ContextMenuStrip();

            foreach (var columnHeader in ColumnHeaders.OrderBy(i => i.DisplayIndex))
            {
                if (columnHeader.Index != 0)
                {
                    var menuItem = new ToolStripMenuItem(columnHeader.Text)
                    {
                        CheckOnClick = true,
                        Checked = ColumnSetting(columnHeader).IsVisible
                    };
                    // Updates the setting first, then rebuilds columns and items, then raises the
                    // event, which reads the new IsVisible.
                    menuItem.CheckedChanged += (object e, EventArgs a) =>
                    {
                        ColumnSetting(columnHeader).IsVisible = menuItem.Checked;
                        Redraw();
                        OnColumnVisibilityChanged(columnHeader);
                    };

                    contextMenu.Items.Add(menuItem);
                }
            }

            return contextMenu;
        }

        public void SetupColumn(ColumnHeader columnHeader, string columnName, string displayProperty)
        {
            SetupColumn(columnHeader, columnName, displayProperty, null);
        }

        /// <summary>
        /// Names the header and stores how its cells are produced; the name is also the settings
        /// key, so a setting looked up under the old name is not carried over.
        /// </summary>
        public void SetupColumn(ColumnHeader columnHeader, string columnName, string displayProperty, Func<object, string> displayPropertyConverter)
        {
            if (columnHeader == null)
            {
                throw new ArgumentNullException(nameof(columnHeader));
            }
            if (string.IsNullOrEmpty(columnName))
            {
                throw new ArgumentException("message", nameof(columnName));
            }
            if (displayProperty == null)
            {
                throw new ArgumentNullException(nameof(displayProperty));
            }

            columnHeader.Name = columnName;
            var columnSetting = ColumnSetting(columnHeader);
            columnSetting.DisplayProperty = displayProperty;
            columnSetting.DisplayValueConverter = displayPropertyConverter;
        }

        private void ShowSortIcon(ColumnHeader columnHeader, bool ascending)
        {
            ListViewExtensions.SetSortIcon(this, columnHeader.Index, ascending ? SortOrder.Ascending : SortOrder.Descending);
        }


        /// <summary>
        /// Replacing Content clears and rebuilds all items inside one update, then reapplies the
        /// last sort; null or a non-enumerable value leaves the list empty, and changes inside the
        /// objects show only after another assignment or Redraw.
        /// </summary>
        public object Content
        {
            get => content;
            set
            {
                content = value;
                try
                {
                    BeginUpdate();
                    Items.Clear();
                    RedrawItems();
                }
                finally
                {
                    EndUpdate();
                }
                // Outside the update block because Sort opens its own.
                Sort(sortColumnHeader, sortOrderAscending);
            }
        }

        /// <summary>
        /// This event is called when you create each ListViewItem allowing you to add some formatting to it.
        /// </summary>
        public event EventHandler<ListItemFormatEventArgs> ListItemFormat;

        /// <summary>
        /// Takes the current Columns as the full column set used by Redraw, the header menu and
        /// RestoreVisibility; a column added later is not in that set and is dropped by the next
        /// Redraw.
        /// </summary>
        public void EnableHideColumns(Control listViewContainer)
        {
            ColumnHeaders = Columns.OfType<ColumnHeader>().ToArray();
            CreateContextMenu();
        }

        /// <summary>
        /// The direction flips on every click whichever column is clicked, so the first click sorts
        /// ascending; e.g. after column A sorted ascending, clicking column B sorts B descending.
        /// </summary>
        protected override void OnColumnClick(ColumnClickEventArgs e)
        {
            base.OnColumnClick(e);

            if (AutoSort)
            {
                var ascending = true;
                if (ListViewItemSorter is ListViewItemSorter itemSorter)
                {
                    ascending = !itemSorter.Ascending;
                }

                // e.Column indexes Columns, which holds only visible headers.
                Sort(Columns[e.Column], ascending);
            }
        }

        protected override void OnColumnReordered(ColumnReorderedEventArgs e)
        {
            base.OnColumnReordered(e);

            // Dragging the first column's header is cancelled; other headers can still be dropped
            // in front of it.
            if (e.Header.Index == 0)
            {
                e.Cancel = true;
            }
        }

        protected override void WndProc(ref Message m)
        {
            switch (m.Msg)
            {
                case WM_PAINT:
                    {
                        // On the first paint on Windows NT, applies the explorer visual style and
                        // sets LVS_EX_DOUBLEBUFFER, passed as both the mask and the value, so only
                        // that extended style changes.
                        if (!aeroStyleEnabled && Environment.OSVersion.Platform == PlatformID.Win32NT)
                        {
                            NativeMethods.SetWindowTheme(Handle, "explorer", null);
                            NativeMethods.SendMessage(
                                Handle,
                                LVM_SETEXTENDEDLISTVIEWSTYLE,
                                LVS_EX_DOUBLEBUFFER,
                                LVS_EX_DOUBLEBUFFER);
                            aeroStyleEnabled = true;
                        }
                        break;
                    }
                case WM_CONTEXTMENU:
                    // Opened before base.WndProc, which still receives the message.
                    if (EnableHeaderMenu)
                    {
                        OpenHeaderContextMenu();
                    }
                    break;
            }

            base.WndProc(ref m);
        }

        /// <summary>
        /// Shows the column menu only when the pointer is over the header and over one of its
        /// columns; otherwise the menu is disposed without being shown.
        /// </summary>
        private void OpenHeaderContextMenu()
        {
            var contextMenu = CreateContextMenu();
            if (contextMenu == null)
            {
                return;
            }

            // A new HeaderRect each time, so a failed lookup returns Rectangle.Empty, which
            // contains no point and leads to disposal.
            var headerRectangle = new HeaderRect().GetHeaderRectangle(this);
            if (headerRectangle.Contains(Control.MousePosition))
            {
                // location in the list view client coordinates
                var relativeLocation = Control.MousePosition.X - headerRectangle.Left;

                // Adds widths in display order until the running right edge passes the pointer;
                // e.g. widths 100 and 150 with the pointer 180 px from the header's left stop at
                // the second column (250 > 180), while a point past all columns shows nothing.
                var columnRight = 0;
                foreach (var column in Columns.Cast<ColumnHeader>().OrderBy(h=>h.DisplayIndex))
                {
                    columnRight += column.Width;
                    if (columnRight > relativeLocation)
                    {
                        // Released once it has closed, after any click on its items.
                        contextMenu.Closed += (s, e) => BeginInvoke((Action)contextMenu.Dispose);
                        contextMenu.Show(Control.MousePosition);
                        return;
                    }
                }
            }
            contextMenu.Dispose();
        }

        /// <summary>
        /// Creates and caches a setting under the header's current Name on first use; headers with
        /// equal names share one setting.
        /// </summary>
        public ColumnSetting ColumnSetting(ColumnHeader header)
        {
            if (header == null)
            {
                throw new ArgumentNullException(nameof(header));
            }

            if (!columnSettings.TryGetValue(header.Name, out ColumnSetting setting))
            {
                // create if not there
                setting = new ColumnSetting(header.Name);
                columnSettings.Add(header.Name, setting);
            }
            return setting;
        }

        /// <summary>
        /// Null until EnableHideColumns; then the fixed, full set of columns, including hidden
        /// ones.
        /// </summary>
        public IEnumerable<ColumnHeader> ColumnHeaders { get; private set; }

        public void Redraw()
        {
            try
            {
                BeginUpdate();

                // ListView.Clear removes items and columns alike, so every visible column is
                // re-added by RedrawColumns.
                Clear();
                Columns.Clear();

                RedrawColumns();
                RedrawItems();
            }
            finally
            {
                EndUpdate();
            }
        }

        /// <summary>
        /// Re-adds visible headers in their earlier display order and renumbers DisplayIndex from 0
        /// without gaps; e.g. DisplayIndex 0, 1, 2 with the middle one hidden become 0 and 1, and
        /// each header's Index then matches its position in Columns.
        /// </summary>
        protected void RedrawColumns()
        {
            var index = 0;
            foreach (var columnDefinition in ColumnHeaders.OrderBy(c => c.DisplayIndex))
            {
               if (ColumnSetting(columnDefinition).IsVisible)
                {
                    columnDefinition.DisplayIndex = index++;
                    Columns.Add(columnDefinition);
                }
            }
        }

        /// <summary>
        /// Appends one item per element of Content without clearing; Content and Redraw clear
        /// beforehand.
        /// </summary>
        protected void RedrawItems()
        {
            if (content is IEnumerable collectionContent)
            {
                foreach (var obj in collectionContent)
                {
                    CreateAndAddListItem(obj);
                }
            }
        }

        private IEnumerable<object> SelectedObjects
        {
            get
            {
                return from i in SelectedItems.Cast<ListViewItem>() select i.Tag;
            }
        }

        /// <summary>
        /// Builds one item whose Tag is the source object and whose cells follow column Index
        /// order, so the Index 0 column gives the item Text and each later column a subitem at its
        /// position in Columns.
        /// </summary>
        protected ListViewItem CreateAndAddListItem(object obj)
        {
            var result = new ListViewItem
            {
                Tag = obj
            };

            foreach (var column in VisibleColumnHeaders.OrderBy(i => i.Index))
            {
                var displayProperty = ColumnSetting(column).DisplayProperty;
                if (string.IsNullOrWhiteSpace(displayProperty))
                {
                    // A blank DisplayProperty falls back to the column name, the same rule Sort
                    // uses.
                    displayProperty = column.Name;
                }

                // A missing property or a null value gives null, which is passed to the converter
                // or left as a null string.
                var propertyValue = GetPropertyValue(obj, displayProperty);
                string displayValue = null;
                if (ColumnSetting(column).DisplayValueConverter != null)
                {
                    displayValue = ColumnSetting(column).DisplayValueConverter(propertyValue);
                }
                else
                {
                    displayValue = propertyValue?.ToString();
                }

                if (column.Index == 0)
                {
                    result.Text = displayValue;
                }
                else
                {
                    result.SubItems.Add(displayValue);
                }
            }

            Items.Add(result);
            // Raised after the item is in the list, so handlers can restyle it in place.
            OnListItemFormat(result, obj);
            return result;
        }

        /// <summary>
        /// Finds a public property by its exact name on the runtime type; an unknown name gives
        /// null instead of throwing.
        /// </summary>
        private static object GetPropertyValue(object obj, string propertyName)
        {
            return obj.GetType()
                      .GetProperty(propertyName)
                      ?.GetValue(obj);
        }

        protected virtual void OnListItemFormat(ListViewItem listViewItem, object item)
        {
            ListItemFormat?.Invoke(this, new ListItemFormatEventArgs(listViewItem, item));
        }

        /// <summary>
        /// Makes every column visible except those named in hiddenColumnNames and redraws only if a
        /// setting changed; e.g. with A, B and C visible and hidden names [B], only B flips and one
        /// Redraw runs. No ColumnVisibilityChanged event is raised here.
        /// </summary>
        public void RestoreVisibility(IEnumerable<string> hiddenColumnNames)
        {
            bool hasColumnsToRedraw = false;
            foreach (var columnHeader in ColumnHeaders)
            {
                var shouldBeVisible = !hiddenColumnNames.Contains(columnHeader.Name);
                var columnSetting = ColumnSetting(columnHeader);
                if (columnSetting.IsVisible != shouldBeVisible)
                {
                    columnSetting.IsVisible = shouldBeVisible;
                    hasColumnsToRedraw = true;
                }
            }
            if (hasColumnsToRedraw)
            {
                Redraw();
            }
        }
    }
}
