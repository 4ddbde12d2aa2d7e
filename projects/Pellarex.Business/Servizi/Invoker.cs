/*
 * Shows a common dialog on a new single-threaded-apartment thread, blocking the caller until the
 * dialog closes and then returning its result. Each instance wraps one thread that can start only
 * once, so Invoke works once per instance.
 */
using System.Threading;
using System.Windows.Forms;

namespace Pellarex.Servizi
{
    /// <summary>
    /// Thread con SetApartmentState = STA
    /// </summary>
    public class Invoker
    {
        public CommonDialog InvokeDialog;
        private Thread InvokeThread;
        private DialogResult InvokeResult;
        public Invoker(CommonDialog dialog)
        {
            InvokeDialog = dialog;
            InvokeThread = new Thread(InvokeMethod);
            InvokeThread.SetApartmentState(ApartmentState.STA);
            InvokeResult = DialogResult.None;
        }
        public DialogResult Invoke()
        {
            InvokeThread.Start();
            InvokeThread.Join();
            return InvokeResult;
        }
        //the thread
        private void InvokeMethod()
        {
            InvokeResult = InvokeDialog.ShowDialog();
        }
    }
}
