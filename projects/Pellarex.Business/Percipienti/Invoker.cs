using System.Threading;
using System.Windows.Forms;

namespace Pellarex.Percipienti
{
    /// <summary>
    /// Used to invoke Common Dialogs.
    /// </summary>
    public class Invoker
    {
        /// <summary>
        /// The Common Dialog to invoce
        /// </summary>
        public CommonDialog InvokeDialog;

        /// <summary>
        /// The Thread used to invoke the Dialog
        /// </summary>
        private Thread InvokeThread;

        /// <summary>
        /// The result, can be gotten from the parent
        /// </summary>
        private DialogResult InvokeResult;
		
        /// <summary>
        /// Initialize a new instance of the Invoker class
        /// </summary>
        /// <param name="dialog">The Common Dialog to invoke</param>
        public Invoker(CommonDialog dialog)
        {
            // Common dialogs need a single-threaded apartment, so the dialog runs on its own STA
            // thread while the caller blocks in Join. A Thread can be started only once, so each
            // Invoker supports a single Invoke call.
            InvokeDialog = dialog;

            //this is the thread that the dialog will be called on
            InvokeThread = new Thread(InvokeMethod);
			
            //VERY IMPORTANT!
            InvokeThread.SetApartmentState(ApartmentState.STA);
			
            // None is returned if the dialog never sets a result.
            InvokeResult = DialogResult.None;
        }
		
        /// <summary>
        /// Invoke the dialog
        /// </summary>
        public DialogResult Invoke()
        {
            //invoke the dialog on its own thread
            InvokeThread.Start();

            //wait for it to finnish
            InvokeThread.Join();
			
            //return the result
            return InvokeResult;
        }
		
        /// <summary>
        /// The method that will be called from the thread
        /// </summary>
        private void InvokeMethod()
        {
            //Invoke The Common Dialog
            InvokeResult = InvokeDialog.ShowDialog();
        }
    }
}
