/*
 * Writes log messages into a Windows Forms text box by posting each append through an
 * AsyncOperation captured at construction, so code on another thread can log.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;


namespace OnlineGateway
{
    public class TextBoxLog : IHubClientLog
    {
        private System.ComponentModel.AsyncOperation mAsyncOperation;
        private System.Windows.Forms.TextBox mTextBox;

        public TextBoxLog(System.Windows.Forms.TextBox textbox)
        {
            // Captures the synchronization context current at construction, so build the logger on
            // the UI thread for posts to land there.
            mAsyncOperation = AsyncOperationManager.CreateOperation(null);
            mTextBox = textbox;
        }

        public void Write(string message)
        {
            mAsyncOperation.Post(x => { mTextBox.AppendText(message + System.Environment.NewLine); }, null);
        }    
    }
}
