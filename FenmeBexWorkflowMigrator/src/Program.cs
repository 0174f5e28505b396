/*
 * Starts the workflow migrator's Windows Forms desktop console after installing handlers for
 * unhandled exceptions. Both handlers show an ExceptionDialog, log the exception as fatal through
 * NLog, and then call Application.Exit.
 */
using System;
using System.Windows.Forms;
using System.Diagnostics;
using System.Threading;
using FenmeBex.DesktopConsole;
using FenmeBex.WorkflowMigrator;
using NLog;
using Trace = System.Diagnostics.Trace;
using FenmeBex.SharePoint.Common;
using FenmeBex.Network;

namespace FenmeBex.WorkflowMigrator
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            // Handle unhandled exceptions alerts in the application.
            AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(CurrentDomain_UnhandledException);
            // Handle exceptions in main thread. These exceptions are not handled by the event above.
            Application.ThreadException += new ThreadExceptionEventHandler(Application_ThreadException);
            // CatchException sends UI-thread exceptions to Application_ThreadException; this mode
            // must be set before any window is created, so it comes before the console is run.
            Application.SetUnhandledExceptionMode(UnhandledExceptionMode.CatchException);
            FenmeBexDesktopConsole.Run(new MigratorConsole(new RetryHandlerFactory(new RetrySupportFactory())));
        }

        static void Application_ThreadException(object sender, ThreadExceptionEventArgs e)
        {
            if (e.Exception != null)
            {
                // Traces the full exception text including the stack trace, whereas the domain
                // handler traces only the message.
                Trace.WriteLine(e.Exception.ToString(), "Application_ThreadException");

                ExceptionDialog dialog = new ExceptionDialog(e.Exception);
                dialog.ShowDialog();

                Logger logger = LogManager.GetCurrentClassLogger();
                logger.Fatal(e.Exception);
            }

            Application.Exit();
        }

        static void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            // ExceptionObject need not be an Exception; in that case no dialog or log entry is
            // produced and the application only exits.
            Exception ex = e.ExceptionObject as Exception;
            if (ex != null)
            {
                Trace.WriteLine(ex.Message, "CurrentDomain_UnhandledException");

                ExceptionDialog dialog = new ExceptionDialog(ex);
                dialog.ShowDialog();

                Logger logger = LogManager.GetCurrentClassLogger();
                logger.Fatal(ex);
            }

           // For exceptions on threads other than the UI thread, the runtime still terminates the
           // process after this event returns.
           Application.Exit();
        }
    }
}
