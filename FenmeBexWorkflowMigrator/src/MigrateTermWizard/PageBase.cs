namespace FenmeBex.WorkflowMigrator.MigrateTermWizard
{
	/// <summary>
	/// Wizard page base.
	/// </summary>
	public class PageBase : MigrateWizard.PageBase
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="PageBase"/> class.
		/// </summary>
		public PageBase() { }

		/// <summary>
		/// Initializes a new instance of the <see cref="PageBase"/> class with the specified wizard.
		/// </summary>
		/// <param name="wizard">The wizard that hosts the page.</param>
		public PageBase(Wizard wizard)
			: base(wizard)
		{ }

		/// <summary>
		/// Gets the wizard.
		/// </summary>
		public new Wizard Wizard
		{
			get
			{
				// This is null when the host is not this namespace's Wizard, yet the pages
				// dereference it directly.
				return base.Wizard as Wizard;
			}
		}
	}
}
