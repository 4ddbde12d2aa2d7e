/*
 * Prints a file by starting it through the shell with the print verb.
 */
using System.Diagnostics;

namespace OndaSetup.Helpers
{
    internal static class PrintHelper
    {
        public static void Print(string filePath)
        {
            ProcessStartInfo processInfo = new ProcessStartInfo
            {
                FileName = filePath,
                CreateNoWindow = false,
                Verb = "print",
                WindowStyle = ProcessWindowStyle.Hidden
            };
            // The started process is not awaited, so Print returns before printing finishes.
            Process.Start(processInfo);
        }
    }
}
