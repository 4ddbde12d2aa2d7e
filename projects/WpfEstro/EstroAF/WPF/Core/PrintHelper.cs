/*
 * Sends a file to its associated application with the shell "print" verb and, when no application
 * is associated with that operation for the file, opens the file through Explorer instead.
 */
using System.ComponentModel;
using System.Diagnostics;

namespace Pellarex.EstroAF.WPF.Core
{
    internal static class PrintHelper
    {
        public static void Print(string filePath)
        {
            ProcessStartInfo info = new ProcessStartInfo { FileName = filePath, CreateNoWindow = false, Verb = "print", WindowStyle = ProcessWindowStyle.Hidden };
            try
            {
                Process.Start(info);
            }
            catch (Win32Exception win32Ex) when (NoAppAssociated(win32Ex))
            {
                // The path is wrapped in quotes so a path containing spaces reaches Explorer as
                // one argument.
                info = new ProcessStartInfo { FileName = "explorer", Arguments = "\"" + filePath + "\"" };
                Process.Start(info);
            }
        }

        private static bool NoAppAssociated(Win32Exception win32Ex)
        {
            // The exception message is compared with its Italian and English text, so any other
            // Win32Exception propagates out of Print.
            return win32Ex.Message == "Nessuna applicazione associata al file specificato per questa operazione"
                || win32Ex.Message == "No application is associated with the specified file for this operation";
        }
    }
}
