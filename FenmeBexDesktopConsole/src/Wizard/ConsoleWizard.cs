/*
 * A WizardForm that keeps a window handle passed at construction in ConsoleHandle; without one,
 * the handle stays IntPtr.Zero.
 */
using PelriRia.ExchangeSearch.Controls;
using System;
using System.Windows.Forms;
using System.Security.Cryptography;

namespace FenmeBex.DesktopConsole.Wizard
{
    public class ConsoleWizard : WizardForm
    {
        public IntPtr ConsoleHandle { get; private set; }

        public ConsoleWizard()
        {
        }

        public ConsoleWizard(IntPtr consoleHandle)
        {
            ConsoleHandle = consoleHandle;
        }
    }
}
