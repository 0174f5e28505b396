/*
 * Provides a DataGridView column whose cells choose how a content type is handled: copy it, do not
 * copy it, or replace it with a content type picked on the target site. Cells store
 * ContentTypeCellItem values and display their DisplayName. Editing uses a drop-down-list combo
 * box, which receives the column's TargetClientContext when editing starts. Choosing the Replace
 * entry opens ContentTypeDialog; the picked content type is kept in Item while the combo keeps
 * showing Replace, and cancelling the dialog restores the previous selection. The isSkipDialog
 * flag keeps selections set from code, through the formatted value, from opening the dialog.
 */
using FenmeBex.WorkflowMigrator.Common.ClaimsAuth;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using FenmeBex.WorkflowMigrator.Properties;
using FenmeBex.WorkflowManagement;
using System.Linq;

namespace FenmeBex.WorkflowMigrator.MigrateWorkflowWizard
{
    /// <summary>
    /// Id is either one of the fixed option ids or a content type id returned by the dialog; both
    /// ToString overloads return DisplayName, so the grid and the combo show the name.
    /// </summary>
    class ContentTypeCellItem
    {
        public string Id;
        public string DisplayName;
        public override string ToString()
        {
            return DisplayName;
        }
        public string ToString(string format)
        {
            return DisplayName;
        }
    }
    class ContentTypeColumn : DataGridViewColumn
    {
        public ContentTypeColumn()
            : base(new ContentTypeCell())
        {
        }

        public override DataGridViewCell CellTemplate
        {
            get
            {
                return base.CellTemplate;
            }
            set
            {
                // Ensure that the cell used for the template is a ContentTypeCell.
                if (value != null &&
                    !value.GetType().IsAssignableFrom(typeof(ContentTypeCell)))
                {
                    throw new InvalidCastException("Must be a ContentTypeCell");
                }
                base.CellTemplate = value;
            }
        }

        /// <summary>
        /// Handed to every editing control in InitializeEditingControl and from there to
        /// ContentTypeDialog, so it must be set before cells are edited.
        /// </summary>
        public ClientContextEx TargetClientContext { get; set; }
    }

    class ContentTypeCell : DataGridViewTextBoxCell
    {
        /// <summary>
        /// Fixed ids that mark the built-in options; elsewhere they are compared with Id to tell an
        /// option apart from a picked content type id.
        /// </summary>
        public const string ContentTypeOptionCopy = "{5B8914F9-01D8-4447-A404-57F5318F2117}";
        public const string CopyContentOptionDoNotCopy = "{0685B61A-86BE-4E96-8D81-F9CF93883BAA}";
        public const string CopyContentOptionReplace = "{CD87CF56-2F24-404B-A210-266D1F43A496}";
        /// <summary>
        /// This id and its value are not among the combo entries; they exist only as a cell value.
        /// </summary>
        public const string NotApplicable2013Id = "{BA021CD4-12D4-4076-9A89-31E4E2C3A090}";

        /// <summary>
        /// This single instance is also put into every combo's item list, so Items.Contains
        /// recognises it; ContentTypeCellItem does not override Equals, so Contains compares by
        /// reference.
        /// </summary>
        public static readonly ContentTypeCellItem DefaultValue = new ContentTypeCellItem
        {
            Id = ContentTypeOptionCopy,
            DisplayName = Resources.StrContentTypeOptionCopy
        };

        public static readonly ContentTypeCellItem NotApplicable2013Value = new ContentTypeCellItem
        {
            Id = NotApplicable2013Id,
            DisplayName = Resources.StrNaWf2013
        };

        public ContentTypeCell()
            : base()
        {
        }

        /// <summary>
        /// The grid's editing control is cast to the custom combo; it receives the column's context
        /// and then the cell value, whose setter chooses the visible entry.
        /// </summary>
        public override void InitializeEditingControl(int rowIndex, object initialFormattedValue,
            DataGridViewCellStyle dataGridViewCellStyle)
        {
// ReSharper disable once PossibleNullReferenceException
            base.InitializeEditingControl(rowIndex, initialFormattedValue, dataGridViewCellStyle);

            var ctrl = DataGridView.EditingControl as ContentTypeCellEditingControl;
            ctrl.TargetClientContext = (OwningColumn as ContentTypeColumn).TargetClientContext;
            ctrl.EditingControlFormattedValue = Value;
        }

        public override Type EditType
        {
            get
            {
                return typeof(ContentTypeCellEditingControl);
            }
        }

        public override Type ValueType
        {
            get
            {
                return typeof(ContentTypeCellItem);
            }
        }

        /// <summary>
        /// New rows start with a null value, which shows as empty.
        /// </summary>
        public override object DefaultNewRowValue
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// Produces the DisplayName string for an item and null for anything else.
        /// </summary>
        protected override object GetFormattedValue(object value, int rowIndex,
            ref DataGridViewCellStyle cellStyle,
            TypeConverter valueTypeConverter, TypeConverter formattedValueTypeConverter,
            DataGridViewDataErrorContexts context)
        {
            var val = value as ContentTypeCellItem;
            if (val != null)
                return val.ToString();
            return null;
        }

        /// <summary>
        /// Returns the object unchanged; because the editing control hands back a
        /// ContentTypeCellItem as its formatted value, that item becomes the cell Value.
        /// </summary>
        public override object ParseFormattedValue(object formattedValue,
            DataGridViewCellStyle cellStyle, TypeConverter formattedValueTypeConverter,
            TypeConverter valueTypeConverter)
        {
            return formattedValue;
        }
    }

    class ContentTypeCellEditingControl : ComboBox, IDataGridViewEditingControl
    {
        private DataGridView dataGridView;
        /// <summary>
        /// Reported to the grid through EditingControlValueChanged and set after each user-driven
        /// selection change.
        /// </summary>
        private bool valueChanged = false;
        private int rowIndex;
        /// <summary>
        /// A one-shot flag set by the formatted-value setter so the next SelectedIndexChanged skips
        /// the dialog.
        /// </summary>
        private bool isSkipDialog;
        /// <summary>
        /// The last accepted selection, restored when the content type dialog is cancelled.
        /// </summary>
        private object prevItem;

        public ClientContextEx TargetClientContext { get; set; }

        /// <summary>
        /// Non-null only while the Replace entry stands for a content type picked in the dialog.
        /// </summary>
        public ContentTypeCellItem Item { get; set; }

        public ContentTypeCellEditingControl()
        {
            Items.AddRange(new object[]{ContentTypeCell.DefaultValue, 
                new ContentTypeCellItem{
                        Id=ContentTypeCell.CopyContentOptionDoNotCopy,
                        DisplayName=Resources.StrCopyContentOptionDoNotCopy
                },new ContentTypeCellItem{
                        Id=ContentTypeCell.CopyContentOptionReplace,
                        DisplayName=Resources.StrCopyContentOptionReplace
                }});
            this.DropDownStyle = ComboBoxStyle.DropDownList;
        }

        public object EditingControlFormattedValue
        {
            get
            {
                // Item takes priority, so after a pick the cell receives the picked content type
                // rather than the Replace entry.
                if (Item != null)
                    return Item;
                return this.SelectedItem;
            }
            set
            {
                var val = value as ContentTypeCellItem;

                object newSelectedItem = null;
                // A null value selects nothing. Other values not in the fixed list are picked
                // content types, shown by selecting the Replace entry while Item keeps the real
                // value.
                if (val == null || Items.Contains(value))
                {
                    newSelectedItem = value;
                    Item = null;
                }
                else
                {
                    Item = val;
                    newSelectedItem = (from ContentTypeCellItem i in Items
                                       where i.Id == ContentTypeCell.CopyContentOptionReplace
                                       select i).First();
                }

                // The flag is set only when the selection actually changes, because only then does
                // SelectedIndexChanged fire to consume it. For example, loading a picked content
                // type while None is selected switches to Replace without opening the dialog.
                if (newSelectedItem != SelectedItem)
                    isSkipDialog = true;
                SelectedItem = newSelectedItem;
                prevItem = SelectedItem;
            }
        }

        public object GetEditingControlFormattedValue(DataGridViewDataErrorContexts context)
        {
            return EditingControlFormattedValue;
        }

        public void ApplyCellStyleToEditingControl(DataGridViewCellStyle dataGridViewCellStyle)
        {
            this.Font = dataGridViewCellStyle.Font;
            using (Graphics g = this.CreateGraphics())
            {
                string maxStr = string.Empty;
                foreach (ContentTypeCellItem item in Items)
                {
                    if (item.ToString().Length > maxStr.Length)
                    {
                        maxStr = item.ToString();
                    }
                }
                // The longest name is chosen by character count, then measured in the current
                // font; the drop-down width is that measured width, capped at 250 pixels.
                this.DropDownWidth = Math.Min((int)g.MeasureString(maxStr, this.Font).Width, 250);
            }
        }

        public int EditingControlRowIndex
        {
            get
            {
                return rowIndex;
            }
            set
            {
                rowIndex = value;
            }
        }

        /// <summary>
        /// Navigation keys always stay with the combo; other keys go to the combo only when the
        /// grid does not want them.
        /// </summary>
        public bool EditingControlWantsInputKey(Keys key, bool dataGridViewWantsInputKey)
        {
            // Let the combo box handle the keys listed.
            switch (key & Keys.KeyCode)
            {
                case Keys.Left:
                case Keys.Up:
                case Keys.Down:
                case Keys.Right:
                case Keys.Home:
                case Keys.End:
                case Keys.PageDown:
                case Keys.PageUp:
                    return true;
                default:
                    return !dataGridViewWantsInputKey;
            }
        }

        public void PrepareEditingControlForEdit(bool selectAll)
        {
            // No preparation needs to be done.
        }

        public bool RepositionEditingControlOnValueChange
        {
            get
            {
                return false;
            }
        }

        public DataGridView EditingControlDataGridView
        {
            get
            {
                return dataGridView;
            }
            set
            {
                dataGridView = value;
            }
        }

        public bool EditingControlValueChanged
        {
            get
            {
                return valueChanged;
            }
            set
            {
                valueChanged = value;
            }
        }

        public Cursor EditingPanelCursor
        {
            get
            {
                return base.Cursor;
            }
        }

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            // Text changes are forwarded to OnSelectedItemChanged, which here only calls the base
            // implementation.
            this.OnSelectedItemChanged(e);
        }

        protected override void OnSelectedIndexChanged(EventArgs e)
        {
            // Consumes the flag and returns, so a selection set from code neither opens the dialog
            // nor marks the cell dirty.
            if (isSkipDialog)
            {
                isSkipDialog = false;
                return;
            }
            if (this.SelectedItem != null &&
                (this.SelectedItem as ContentTypeCellItem).Id == ContentTypeCell.CopyContentOptionReplace)
            {
                var dialog = new ContentTypeDialog(TargetClientContext);
                if (dialog.ShowDialog() == DialogResult.OK)
                {
                    Item = new ContentTypeCellItem
                    {
                        Id = dialog.ContentTypeId,
                        DisplayName = dialog.ContentTypeTitle
                    };
                }
                else
                {
                    // Restoring a different entry re-enters this handler for that entry. If the
                    // previous entry was Replace, the selection does not change and the earlier
                    // pick stays in Item.
                    SelectedItem = prevItem;
                    if (prevItem == null ||
                        (prevItem as ContentTypeCellItem).Id != ContentTypeCell.CopyContentOptionReplace)
                    {
                        Item = null;
                    }
                }
                dialog.Dispose();
            }
            else
            {
                Item = null;
            }

            // Every user-driven change reaches this point and marks the cell dirty, including a
            // cancelled dialog.
            valueChanged = true;
            this.EditingControlDataGridView.NotifyCurrentCellDirty(true);
            prevItem = SelectedItem;
        }

        protected override void OnSelectedItemChanged(EventArgs e)
        {
            base.OnSelectedItemChanged(e);
        }
    }
}
