using System.Printing;
using SAPBusinessObjects.WPF.Viewer;

namespace Pellarex.EstroAF.WPF.Core
{
    /// <summary>
    /// Prints a Crystal report file (.rpt, as the server produced it) without showing it: the file
    /// is opened in a viewer that is never displayed and all its pages go to the printer the user
    /// picks. Cancelling the printer choice prints nothing.
    /// </summary>
    internal static class CrystalPrintHelper
    {
        public static void PrintReport(string reportFilePath)
        {
            using (ViewerCore viewer = new ViewerCore())
            {
                viewer.ReportSource = reportFilePath;
                try
                {
                    viewer.PrintReport();
                }
                catch (PrintingCanceledException)
                {
                }
            }
        }
    }
}
