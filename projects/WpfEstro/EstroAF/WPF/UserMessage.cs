/*
 * Shows exceptions and text messages in a WindowHostMessage dialog and returns the user's choice
 * as a UserMessageResult. The text overloads build a UserMessageUC with buttons and icon set from
 * the requested UserMessageButton. They size the host window to that control before showing it.
 * Exception display falls back to a Windows Forms message box on a thread-pool thread if the WPF
 * dialog throws.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Pellarex.EstroAF.WPF.UserControls;

namespace Pellarex.EstroAF.WPF
{
    /// <summary> A user Message. </summary>
    public static class UserMessage
    {        
        /// <summary>
        /// Returns OK whether the dialog showed the exception or failed. The owner is attached only
        /// when one is given.
        /// </summary>
        public static UserMessageResult Show(Exception exception, Window owner)
        {
            try
            {
                WindowHostMessage w = new WindowHostMessage();
                
                if (owner != null)
                {
                    w.Owner = owner;                                        
                }

                
                w.ShowException(exception);

                return UserMessageResult.OK;
            }
            catch 
            {
                // Fallback runs on the thread pool and shows the message plus stack trace, so the
                // caller gets OK without waiting for that box.
                EstroAF.Core.ThreadPoolHelper.QueueUserWorkItem(new System.Threading.WaitCallback((o) =>
                {
                    System.Windows.Forms.MessageBox.Show(exception.Message + System.Environment.NewLine + exception.StackTrace);
                }), null);
                return UserMessageResult.OK;
            }
        }

        public static UserMessageResult Show(Exception exception)
        {
            return Show(exception, null);                        
        }

        /// <summary> Shows a message in modal windows. </summary>
        /// <param name="message"> The message. </param>
        /// <returns> UserMessageResult. </returns>
        public static UserMessageResult Show(string message)
        {                     
            UserMessageUC dlgYesNo = new UserMessageUC()
            {
                Message = null,
                MessageButtons = MessageBoxButton.OK,
                MessageIcon = MessageBoxImage.Information,                                
            };

            dlgYesNo.UserMessageText = message;
            WindowHostMessage w = new WindowHostMessage();
            PrepareWindowFormUserMessageUC(dlgYesNo, w);
            
            return w.ShowUserMessage(dlgYesNo);            
        }        

        /// <summary> Shows a message in modal windows. </summary>
        /// <param name="message"> The message. </param>
        /// <param name="btn"> btn UserMessageButton. </param>
        /// <returns> UserMessageResult. </returns>
        public static UserMessageResult Show(string message, UserMessageButton btn)
        {            
            // Only YesNo gets its own Question-icon form; every other button value falls back to
            // the OK information message.
            if (btn == UserMessageButton.YesNo)
            {
                UserMessageUC dlgYesNo = new UserMessageUC()
                {
                    Message = null,
                    MessageButtons = MessageBoxButton.YesNo,
                    MessageIcon = MessageBoxImage.Question
                };

                dlgYesNo.UserMessageText = message;
                WindowHostMessage w = new WindowHostMessage();
                PrepareWindowFormUserMessageUC(dlgYesNo, w);

                return w.ShowUserMessage(dlgYesNo);
            }
            else
            {
                return Show(message);
            }            
        }

        /// <summary>
        /// Fixes the window to the control's size plus chrome, for example control height 150,
        /// caption 23 and borders 1 and 1 give Height and MinHeight 175. SizeToContent is set to
        /// Manual so these sizes are kept.
        /// </summary>
        private static void PrepareWindowFormUserMessageUC(UserMessageUC dlgYesNo, WindowHostMessage w )
        {
            dlgYesNo.ParentContainer = w;                          
            w.Height = dlgYesNo.Height + SystemParameters.CaptionHeight + w.BorderThickness.Top + w.BorderThickness.Bottom;
            w.MinHeight = w.Height;
            w.Width = dlgYesNo.Width + w.BorderThickness.Left + w.BorderThickness.Right;
            w.MinWidth = w.Width;
            w.SizeToContent = SizeToContent.Manual;              
        }
    }
}
