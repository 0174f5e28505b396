/*
 * Extension methods that run a delegate on a WinForms control's UI thread and do nothing when the
 * control is disposed or has no handle yet. InvokeHelper waits for the delegate and rethrows its
 * exception on the calling thread. BeginInvokeHelper queues it and returns at once.
 */
using System;
using System.Windows.Forms;

namespace FenmeBex.WorkflowMigrator.UI
{
    static class ControlInvokeHelper
    {
        public static void InvokeHelper(this Control control, Action method)
        {
            if (control == null) { throw new ArgumentNullException("control"); }
            if (method == null) { throw new ArgumentNullException("method"); }
            if (control.IsDisposed || !control.IsHandleCreated) { return; }

            Exception invokeException = null;

            control.Invoke((Action)delegate
            {
                // The check is repeated because the control can be disposed between queueing and
                // running.
                if (control.IsDisposed || !control.IsHandleCreated) { return; }
                try
                {
                    method.Invoke();
                }
                catch (Exception ex)
                {
                    // Captured here and thrown after Invoke returns, so the caller sees the
                    // delegate's exception directly.
                    invokeException = ex;
                }
            });

            if (invokeException != null) { throw invokeException; }
        }

        public static IAsyncResult BeginInvokeHelper(this Control control, Action method)
        {
            if (control == null) { throw new ArgumentNullException("control"); }
            if (method == null) { throw new ArgumentNullException("method"); }

            // Callers must accept null when nothing was queued.
            if (control.IsDisposed || !control.IsHandleCreated) { return null; }

            return control.BeginInvoke((Action)delegate
            {
                if (control.IsDisposed || !control.IsHandleCreated) { return; }

                // Unlike InvokeHelper, exceptions here are not captured and surface on the UI
                // thread.
                method.Invoke();
            });
        }
    }
}
