using System.ComponentModel;
using System.Windows.Forms;

namespace PelriRia.ExchangeSearch.Controls
{
    /// <summary>
    /// One step of a WizardForm. Title and Description show in the wizard's header while the page is
    /// current.
    /// </summary>
    public class WizardPage : UserControl
    {
        public WizardPage()
        {
        }

        public WizardPage(WizardForm wizard)
        {
            Wizard = wizard;
        }

        /// <summary>
        /// The page area of a WizardForm, so that anchored controls keep their designed bounds.
        /// </summary>
        protected override System.Drawing.Size DefaultSize => new System.Drawing.Size(470, 380);

        [Browsable(false)]
        public WizardForm Wizard { get; internal set; }

        /// <summary>
        /// Set by WizardForm.AddPage(page, parent): the page is skipped while its parent is.
        /// </summary>
        [Browsable(false)]
        public WizardPage ParentPage { get; internal set; }

        public string Title { get; set; }

        public string Description { get; set; }

        /// <summary>
        /// Has the wizard read IsDataValid again, which enables or disables Next.
        /// </summary>
        public void ValidatePage()
        {
            if (Wizard != null)
                Wizard.ValidatePage(this);
        }

        /// <summary>
        /// Called after the page is shown; Wizard.MoveForward tells from which side it was reached.
        /// </summary>
        public virtual void Activated()
        {
        }

        /// <summary>
        /// Called before the page is left by Next, Back or Finish; false keeps the page.
        /// </summary>
        public virtual bool Deactivated()
        {
            return true;
        }

        /// <summary>
        /// Next (or Finish) is enabled only while this is true.
        /// </summary>
        [Browsable(false)]
        public virtual bool IsDataValid
        {
            get { return true; }
        }
    }
}
