// Replaces the list view of ComponentOwl (BetterListView), which no registry serves, with a WinForms
// ListView in details view; an item's Image goes into the small image list. It has only the members
// the migration wizard's summary page and its actions use.
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace ComponentOwl.BetterListView
{
    public class BetterListView : ListView, ISupportInitialize
    {
        public BetterListView()
        {
            View = View.Details;
            FullRowSelect = true;
            SmallImageList = new ImageList { ColorDepth = ColorDepth.Depth32Bit };
            Items = new BetterListViewItemCollection(this);
            Columns = new BetterListViewColumnHeaderCollection(this);
        }

        public new BetterListViewItemCollection Items { get; private set; }

        public new BetterListViewColumnHeaderCollection Columns { get; private set; }

        public new BetterListViewGridLines GridLines
        {
            set { base.GridLines = value == BetterListViewGridLines.Grid; }
        }

        void ISupportInitialize.BeginInit()
        {
        }

        void ISupportInitialize.EndInit()
        {
        }
    }

    public class BetterListViewItemCollection
    {
        private readonly ListView listView;

        internal BetterListViewItemCollection(ListView listView)
        {
            this.listView = listView;
        }

        public BetterListViewItem Add(string text)
        {
            var item = new BetterListViewItem(text);
            listView.Items.Add(item);
            return item;
        }

        public void Clear()
        {
            listView.Items.Clear();
            listView.SmallImageList.Images.Clear();
        }
    }

    public class BetterListViewColumnHeaderCollection
    {
        private readonly ListView listView;

        internal BetterListViewColumnHeaderCollection(ListView listView)
        {
            this.listView = listView;
        }

        public void AddRange(object[] columns)
        {
            foreach (ColumnHeader column in columns)
                listView.Columns.Add(column);
        }
    }

    public class BetterListViewItem : ListViewItem
    {
        public BetterListViewItem(string text)
            : base(text)
        {
        }

        /// <summary>
        /// Works once the item is in a list view.
        /// </summary>
        public Image Image
        {
            set
            {
                if (value == null)
                {
                    ImageIndex = -1;
                    return;
                }
                ListView.SmallImageList.Images.Add(value);
                ImageIndex = ListView.SmallImageList.Images.Count - 1;
            }
        }
    }

    public class BetterListViewColumnHeader : ColumnHeader
    {
        public BetterListViewSortMethod SortMethod { get; set; }
        public BetterListViewColumnHeaderStyle Style { get; set; }
    }

    public enum BetterListViewGridLines { None, Grid }

    public enum BetterListViewSortMethod { Text }

    public enum BetterListViewColumnHeaderStyle { Clickable }
}

namespace BetterListViewExpress
{
    /// <summary>
    /// Carries the namespace of the library's free edition, which a file imports but does not use.
    /// </summary>
    internal class Placeholder
    {
    }
}
