using PelriRia.ExchangeSearch.Controls;
using Xunit;

namespace FenmeBex.Tests.DesktopConsole
{
	/// <summary>
	/// The wizard base the program's wizards derive from.
	/// </summary>
	[Collection("WinForms")]
	public class WizardFormTests
	{
		private class TestPage : WizardPage
		{
			public bool Valid;
			public int Activations;

			public override bool IsDataValid { get { return Valid; } }

			public override void Activated() { Activations++; }
		}

		[Fact]
		public void GoesForwardOnlyWhenThePageIsValid()
		{
			var first = new TestPage();
			var second = new TestPage();
			using (var wizard = new WizardForm())
			{
				wizard.AddPage(first);
				wizard.AddPage(second);
				wizard.Show();

				wizard.MoveForwardPage();
				Assert.Equal(1, first.Activations);
				Assert.Equal(0, second.Activations);

				first.Valid = true;
				first.ValidatePage();
				wizard.MoveForwardPage();
				Assert.Equal(1, second.Activations);
				Assert.Same(wizard, second.Wizard);
			}
		}
	}
}
