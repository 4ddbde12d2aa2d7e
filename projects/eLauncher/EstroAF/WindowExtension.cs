/*
 * Shows the exception in an ErrorMessageWindow owned by the progress window. If creating or
 * showing that dialog throws, it falls back to a plain message box with the formatted exception
 * text.
 */
using System;
using System.Net.NetworkInformation;
using System.Windows;

namespace Pellarex.EstroAF
{
    public static class WindowExtension
    {
        public static void ShowErrorMessage(this Window istance, Window progressWindow, Exception ex)
        {
            try
            {
                var w = new ErrorMessageWindow
                {
                    Exception = ex,
                    Owner = progressWindow
                };
                w.ShowDialog();
            }
            catch
            {
                MessageBox.Show(ExceptionHelper.ToString(ex));
            }
        }
    }
}
