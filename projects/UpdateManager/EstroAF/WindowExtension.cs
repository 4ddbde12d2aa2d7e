/*
 * Shows an exception in a modal error window owned by the given progress window, and falls back to
 * a plain message box with the exception text if that fails.
 */
using Pellarex.EstroAF.Core;
using System;
using System.Windows;

namespace Pellarex.EstroAF
{
    public static class WindowExtension
    {
        public static void ShowErrorMessage(this Window istance, Window progressWindow, Exception ex)
        {
            try
            {
                ErrorMessageWindow errorMessage = new ErrorMessageWindow
                {
                    Exception = ex,
                    Owner = progressWindow
                };
                errorMessage.ShowDialog();
            }
            catch
            {
                MessageBox.Show(ExceptionHelper.ToString(ex));
            }
        }
    }
}
