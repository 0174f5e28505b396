/*
 * Sorts ListView items by the text of one column, in ascending or descending order. Compare
 * handles nulls and the direction, then passes the two cell texts to CompareValues. The base class
 * compares those texts as strings, and the subclasses override CompareValues to parse them as
 * integers or dates first.
 */
using System;
using System.Collections;
using System.Windows.Forms;

namespace FenmeBex.WorkflowMigrator
{
    public class NumberListItemItemComparer : ListViewItemComparer
    {
        public NumberListItemItemComparer(int columnIndex, bool ascending)
            : base(columnIndex, ascending)
        { }

        public override int CompareValues(string a, string b)
        {
            // Numeric order puts "9" before "10", unlike text order; text that is not an integer,
            // including an empty cell, throws FormatException.
            int n1 = Int32.Parse(a);
            int n2 = Int32.Parse(b);
            return n1.CompareTo(n2);
        }
    }

    public class DateTimeListItemItemComparer : ListViewItemComparer
    {
        public DateTimeListItemItemComparer(int columnIndex, bool ascending)
            : base(columnIndex, ascending)
        { }

        public override int CompareValues(string a, string b)
        {
            // Parses using the current culture, so text in another culture's date format can parse
            // wrongly or throw.
            DateTime dt1 = DateTime.Parse(a);
            DateTime dt2 = DateTime.Parse(b);
            return dt1.CompareTo(dt2);
        }
    }

    public class ListViewItemComparer : IComparer
    {
        protected int _columnIndex;
        protected bool _ascending;

        public ListViewItemComparer(int columnIndex, bool ascending)
        {
            _columnIndex = columnIndex;
            _ascending = ascending;
        }

        public int ColumnIndex
        {
            get
            {
                return _columnIndex;
            }
        }

        public bool IsAscending
        {
            get
            {
                return _ascending;
            }

            set
            {
                _ascending = value;
            }
        }

        public int Compare(object x, object y)
        {
            // Reference equality, which also covers the case where both items are null.
            if (x == y)
                return 0;

            // Nulls go first when ascending and last when descending.
            if (x == null)
            {
                if (!_ascending)
                    return 1;

                return -1;
            }

            if (y == null)
            {
                if (!_ascending)
                    return -1;

                return 1;
            }

            ListViewItem lvi1 = (ListViewItem)x;
            ListViewItem lvi2 = (ListViewItem)y;

            // Throws if an item has fewer subitems than _columnIndex + 1.
            string a = lvi1.SubItems[_columnIndex].Text;
            string b = lvi2.SubItems[_columnIndex].Text;

            // Descending negates the result, so "a" against "b" gives 1 instead of -1.
            if (!_ascending)
                return -CompareValues(a, b);

            return CompareValues(a, b);
        }

        public virtual int CompareValues(string a, string b)
        {
            // String.CompareTo is culture-sensitive, not ordinal.
            return a.CompareTo(b);
        }
    }
}
