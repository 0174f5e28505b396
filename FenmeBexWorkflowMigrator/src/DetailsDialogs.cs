/*
 * Read-only dialogs that list an object's properties, plus a picker for the target site's content
 * types. DetailsDialog reflects over the item's public, readable, non-indexed properties whose
 * types are simple, sorts them by name and shows each value as text. The term store, group, set
 * and term dialogs only pass a title and, for the term store, a link to its manager page.
 * ContentTypeDialog loads content types on a thread-pool thread after the form loads, holding a
 * lock on the client context, and marshals the list and status text back to the UI thread.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using FenmeBex.WorkflowManagement.ContentTypes;
using FenmeBex.WorkflowManagement.Taxonomy;
using FenmeBex.WorkflowMigrator.Common.ClaimsAuth;
using FenmeBex.WorkflowMigrator.Config;
using FenmeBex.WorkflowMigrator.Properties;

namespace FenmeBex.WorkflowMigrator
{
    /// <summary>
    /// The readable simple-valued properties of an item as name and value rows, with an optional
    /// link below.
    /// </summary>
    public class DetailsDialog : Form
    {
        public DetailsDialog(string title, object item, string linkText = null, string linkUrl = null)
        {
            ClientSize = new Size(524, 358);
            var listView = new ListView { View = View.Details, FullRowSelect = true, HeaderStyle = ColumnHeaderStyle.Nonclickable };
            listView.Columns.Add("Property", 150);
            listView.Columns.Add("Value", 330);
            // Indexers are excluded because GetValue without index arguments cannot read them.
            // Complex types are excluded because Convert.ToString would mostly print only a type
            // name for them.
            foreach (var property in item.GetType().GetProperties().Where(p => p.CanRead && p.GetIndexParameters().Length == 0 && IsSimple(p.PropertyType)).OrderBy(p => p.Name))
            {
                object value;
                try
                {
                    value = property.GetValue(item);
                }
                catch (Exception ex)
                {
                    // A getter that throws surfaces from PropertyInfo.GetValue as a
                    // TargetInvocationException. Showing the inner exception's message puts the
                    // real error in the Value column instead of failing the whole dialog.
                    value = (ex.InnerException ?? ex).Message;
                }
                listView.Items.Add(new ListViewItem(new[] { property.Name, Convert.ToString(value) }));
            }
            listView.SetBounds(12, 12, 500, 300);
            listView.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            var buttonClose = new Button { Text = "Close", DialogResult = DialogResult.OK, Anchor = AnchorStyles.Bottom | AnchorStyles.Right };
            buttonClose.SetBounds(437, 322, 75, 24);
            Controls.AddRange(new Control[] { listView, buttonClose });
            if (linkUrl != null)
            {
                var link = new LinkLabel { Text = linkText, AutoSize = true, Location = new Point(12, 327), Anchor = AnchorStyles.Bottom | AnchorStyles.Left };
                // The link exists only when a URL is given; clicking opens it with this dialog's
                // window handle as owner.
                link.LinkClicked += (s, e) => Interop.OpenUrl(Handle, linkUrl);
                Controls.Add(link);
            }
            AcceptButton = CancelButton = buttonClose;
            MinimizeBox = ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = title;
        }

        private static bool IsSimple(Type type)
        {
            // Unwrapping Nullable<T> lets an int? or DateTime? property be listed like its
            // underlying type.
            type = Nullable.GetUnderlyingType(type) ?? type;
            return type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(Guid) || type == typeof(DateTime) || type == typeof(decimal);
        }
    }

    public class TermStoreDetailsDialog : DetailsDialog
    {
        public TermStoreDetailsDialog(TermStore termStore, string termStoreManagerUrl)
            : base(termStore.Title, termStore, "Term Store Manager", termStoreManagerUrl)
        {
        }
    }

    public class TermGroupDetailsDialog : DetailsDialog
    {
        public TermGroupDetailsDialog(TermGroup termGroup)
            : base(termGroup.Title, termGroup)
        {
        }
    }

    public class TermSetDetailsDialog : DetailsDialog
    {
        public TermSetDetailsDialog(TermSet termSet)
            : base(termSet.Title, termSet)
        {
        }
    }

    public class TermDetailsDialog : DetailsDialog
    {
        public TermDetailsDialog(Term term)
            : base(term.Title, term)
        {
        }
    }
}

namespace FenmeBex.WorkflowMigrator.MigrateWorkflowWizard
{
    /// <summary>
    /// Picks one of the target site's content types, read when the dialog opens.
    /// </summary>
    public class ContentTypeDialog : Form
    {
        /// <summary>
        /// DisplayMember makes each ContentTypeItem show its Title in the list.
        /// </summary>
        private readonly ListBox listBox = new ListBox { DisplayMember = "Title" };
        private readonly Label labelStatus = new Label { Text = Resources.StrRefreshing, AutoSize = true, Location = new Point(12, 12) };
        private readonly ClientContextEx targetContext;

        public ContentTypeDialog(ClientContextEx targetContext)
        {
            this.targetContext = targetContext;
            var buttonOk = new Button { Text = "OK", DialogResult = DialogResult.OK };
            var buttonCancel = new Button { Text = Resources.StrCancel, DialogResult = DialogResult.Cancel };
            listBox.SetBounds(12, 34, 360, 260);
            buttonOk.SetBounds(216, 304, 75, 24);
            buttonCancel.SetBounds(297, 304, 75, 24);
            listBox.SelectedIndexChanged += (s, e) => buttonOk.Enabled = listBox.SelectedItem != null;
            listBox.DoubleClick += (s, e) => { if (listBox.SelectedItem != null) DialogResult = DialogResult.OK; };
            buttonOk.Enabled = false;
            Controls.AddRange(new Control[] { labelStatus, listBox, buttonOk, buttonCancel });
            AcceptButton = buttonOk;
            CancelButton = buttonCancel;
            ClientSize = new Size(384, 340);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = Resources.StrContentType;
        }

        /// <summary>
        /// Both return null until an item is selected; OK stays disabled until then, and
        /// double-click accepts only when something is selected.
        /// </summary>
        public string ContentTypeId => (listBox.SelectedItem as ContentTypeItem)?.ContentTypeId;

        public string ContentTypeTitle => (listBox.SelectedItem as ContentTypeItem)?.Title;

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            ThreadPool.QueueUserWorkItem(o =>
            {
                ContentTypeItem[] items = null;
                string error = null;
                try
                {
                    // Locking the context serializes this request with any other code that locks
                    // the same instance; the progress callback is ignored.
                    lock (targetContext)
                        items = ContentTypeManager.GetContentTypes(targetContext, p => { }).OrderBy(c => c.Title).ToArray();
                }
                catch (Exception ex)
                {
                    error = ex.Message;
                }
                // If the dialog was closed while loading, the result is dropped instead of calling
                // BeginInvoke on a disposed form.
                if (!IsDisposed)
                    BeginInvoke((Action)(() =>
                    {
                        // On failure the label shows the error message and the list stays empty;
                        // on success it shows the content-types caption.
                        labelStatus.Text = error ?? Resources.StrContentTypes;
                        if (items != null)
                            listBox.Items.AddRange(items);
                    }));
            });
        }
    }
}
