/*
 * A group box whose caption is a check box that gates every other child. Each child is disabled on
 * arrival while the box is unchecked. Every toggle re-applies the state to all children and then
 * raises this class's CheckedChanged.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace UIToolbox
{
    /// <summary>
    /// A group box whose caption is a check box; its other controls are enabled only while it is
    /// checked.
    /// </summary>
    public class CheckGroupBox : GroupBox
    {
        private readonly CheckBox checkBox = new CheckBox { AutoSize = true, Location = new Point(10, 0) };

        public CheckGroupBox()
        {
            // The check box goes through OnControlAdded too, but that override skips it, so it
            // stays enabled while the rest follow its state.
            Controls.Add(checkBox);
            checkBox.CheckedChanged += (s, e) =>
            {
                EnableChildren();
                // Raised after the children are updated, so handlers already see the new Enabled
                // states.
                CheckedChanged?.Invoke(this, EventArgs.Empty);
            };
        }

        /// <summary>
        /// The caption lives in the check box. The setter does not pass the value on to the
        /// GroupBox.
        /// </summary>
        public override string Text
        {
            get => checkBox?.Text ?? base.Text;
            set
            {
                if (checkBox != null)
                    checkBox.Text = value;
            }
        }

        public bool Checked
        {
            get => checkBox.Checked;
            set => checkBox.Checked = value;
        }

        public CheckState CheckState
        {
            get => checkBox.CheckState;
            set => checkBox.CheckState = value;
        }

        public event EventHandler CheckedChanged;

        protected override void OnControlAdded(ControlEventArgs e)
        {
            base.OnControlAdded(e);
            // A child added later takes the current state immediately. While unchecked, a newly
            // added control starts disabled.
            if (e.Control != checkBox)
                e.Control.Enabled = Checked;
        }

        private void EnableChildren()
        {
            foreach (Control control in Controls)
                if (control != checkBox)
                    control.Enabled = Checked;
        }
    }
}
