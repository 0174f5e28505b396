using PelriRia.ExchangeSearch.Controls;

namespace FenmeBex.WorkflowMigrator.MigrateContentTypeWizard
{
    /// <summary>
    /// Base class of all wizard pages of migrate content type wizard.
    /// </summary>
    public class PageBase : FenmeBex.WorkflowMigrator.MigrateWizard.PageBase
    {
        #region Constructors (2)

        /// <summary>
        /// The parameterless constructor leaves no wizard attached.
        /// </summary>
        public PageBase()
            : base()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PageBase"/> class.
        /// </summary>
        /// <param name="wizard">The wizard.</param>
        public PageBase(Wizard wizard) :
            base(wizard)
        {
        }

        #endregion Constructors

        #region Properties (1)

        /// <summary>
        /// Gets the wizard.
        /// </summary>
        /// <value>The wizard.</value>
        public new Wizard Wizard
        {
            // The cast gives null when the page belongs to a wizard of another type.
            get { return base.Wizard as Wizard; }
        }

        #endregion Properties
    }
}
