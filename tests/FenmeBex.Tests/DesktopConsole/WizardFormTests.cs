/*
 * Checks WizardForm's forward step with a TestPage whose validity is a plain field, and checks
 * GradientPanel's painting and its resizing to zero width.
 */
using System.Drawing;
using PelriRia.ExchangeSearch.Controls;
using Xunit;

namespace FenmeBex.Tests.DesktopConsole
{
	/// <summary>
	/// The wizard base the program's wizards derive from, and the framework's gradient panel.
	/// </summary>
	[Collection("WinForms")]
	public class WizardFormTests
	{
		private class TestPage : WizardPage
		{
			public bool Valid;
			public int Activations;

			public override bool IsDataValid { get { return Valid; } }

			/// <summary>
			/// Counts activations, so the test can see which page the wizard moved to.
			/// </summary>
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

				// The page is still invalid, so forward leaves the wizard on the first page with
				// one activation and the second not yet activated.
				wizard.MoveForwardPage();
				Assert.Equal(1, first.Activations);
				Assert.Equal(0, second.Activations);

				first.Valid = true;
				// The page is made valid and ValidatePage is called; forward then activates the
				// second page.
				first.ValidatePage();
				wizard.MoveForwardPage();
				Assert.Equal(1, second.Activations);
				Assert.Same(wizard, second.Wizard);
			}
		}

		[Fact]
		public void GradientPanelPaintsItsGradientAndTakesAnEmptySize()
		{
			using (var panel = new GradientPanel { Size = new Size(40, 20) })
			using (var bitmap = new Bitmap(40, 20))
			{
				panel.GradientFill.ColorA = Color.Red;
				panel.GradientFill.ColorB = Color.Blue;
				panel.DrawToBitmap(bitmap, new Rectangle(0, 0, 40, 20));
				// Reads the edge pixels of the middle row; the loose bounds allow for blending at
				// the edges.
				Color left = bitmap.GetPixel(0, 10), right = bitmap.GetPixel(39, 10);
				Assert.True(left.R > 200 && left.B < 60 && right.B > 200 && right.R < 60, left + " to " + right);

				// A zero width followed by the normal size must go through without an exception.
				panel.Size = new Size(0, 20);
				panel.Size = new Size(40, 20);
			}
		}
	}
}
