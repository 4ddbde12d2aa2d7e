// Stand-in for the SAP Crystal Reports viewer for WPF (assembly SAPBusinessObjects.WPF.Viewer),
// which no package registry serves. Only the members the project calls are here, written from
// those calls; the viewer keeps the report source and the page position but draws no pages.

using System;
using System.IO;
using System.Printing;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using CrystalDecisions.CrystalReports.Engine;
using CrystalDecisions.CrystalReports.ViewerObjectModel;
using CrystalDecisions.Shared;

namespace SAPBusinessObjects.WPF.Viewer
{
    /// <summary>
    /// Page area of the viewer. Its Content is a panel whose first child is the ReportAlbum of
    /// the open report. Page numbers run from 1; with no pages the current page is 0.
    /// </summary>
    public class ViewerCore : ContentControl, IDisposable
    {
        private readonly ReportAlbum mAlbum = new ReportAlbum();
        private object mReportSource;
        private int mCurrentPage;
        private int mZoomFactor = 100;

        public ViewerCore()
        {
            Grid panel = new Grid();
            panel.Children.Add(mAlbum);
            Content = panel;
        }

        internal event EventHandler ViewChanged;

        public event ExceptionEventHandler Error;

        public Constants.ObjectSelectionMode SelectionMode { get; set; }

        public bool DisplayBackgroundEdge { get; set; }

        public Constants.SidePanelKind ToggleSidePanel { get; set; }

        public Brush BackgroundBrush { get; set; }

        public bool EnableDrillDown { get; set; }

        /// <summary>
        /// The path of the .rpt file shown. A path that does not exist raises Error and leaves
        /// the viewer empty.
        /// </summary>
        public object ReportSource
        {
            get { return mReportSource; }
            set
            {
                mReportSource = value;
                string path = value as string;
                if (path != null && !File.Exists(path))
                {
                    mAlbum.SetMainDoc(null);
                    OnError(new FileNotFoundException(path, path));
                }
                else
                {
                    mAlbum.SetMainDoc(value == null ? null : new DocumentControl(path));
                }
                mCurrentPage = TotalPageNumber > 0 ? 1 : 0;
                OnViewChanged();
            }
        }

        public int TotalPageNumber
        {
            get { return mAlbum.MainDoc == null ? 0 : mAlbum.MainDoc.Pages.Count; }
        }

        /// <summary>
        /// Zoom in percent; 100 is the real size.
        /// </summary>
        public int ZoomFactor
        {
            get { return mZoomFactor; }
        }

        public int GetCurrentPageNumber()
        {
            return mCurrentPage;
        }

        public int GetLastPageNumber()
        {
            return TotalPageNumber;
        }

        public void Zoom(int zoomFactor)
        {
            mZoomFactor = zoomFactor;
            mAlbum.LayoutTransform = new ScaleTransform(zoomFactor / 100.0, zoomFactor / 100.0);
            OnViewChanged();
        }

        public void ShowFirstPage()
        {
            ShowNthPage(1);
        }

        public void ShowLastPage()
        {
            ShowNthPage(TotalPageNumber);
        }

        public void ShowPreviousPage()
        {
            ShowNthPage(mCurrentPage - 1);
        }

        public void ShowNextPage()
        {
            ShowNthPage(mCurrentPage + 1);
        }

        /// <summary>
        /// A number outside 1..TotalPageNumber is clamped into it.
        /// </summary>
        public void ShowNthPage(int pageNumber)
        {
            mCurrentPage = TotalPageNumber == 0 ? 0 : Math.Max(1, Math.Min(pageNumber, TotalPageNumber));
            OnViewChanged();
        }

        /// <summary>
        /// True when the text is found from the current page on; the stand-in holds no page text,
        /// so nothing is ever found.
        /// </summary>
        public bool SearchForText(string text, bool matchCase, bool matchWholeWord)
        {
            return false;
        }

        /// <summary>
        /// Asks for a printer and prints every page of the report.
        /// </summary>
        public void PrintReport()
        {
            PrintControl printControl = new PrintControl { Owner = mAlbum, CurrentDoc = mAlbum.MainDoc };
            PrintDialog dialog = new PrintDialog();
            if (dialog.ShowDialog() != true)
            {
                throw new PrintingCanceledException();
            }
            dialog.PrintDocument(new ReportPaginator(mAlbum.MainDoc, new Size(dialog.PrintableAreaWidth, dialog.PrintableAreaHeight)), "WPFCRViewerReport");
        }

        /// <summary>
        /// Asks for a file and exports the report to it, in the format of the chosen type.
        /// </summary>
        public void ExportReport()
        {
            string path = mReportSource as string;
            if (string.IsNullOrEmpty(path))
            {
                return;
            }
            Microsoft.Win32.SaveFileDialog dialog = new Microsoft.Win32.SaveFileDialog
            {
                Filter = "PDF (*.pdf)|*.pdf|Excel (*.xls)|*.xls|Word (*.doc)|*.doc|Crystal Reports (*.rpt)|*.rpt",
                FileName = Path.GetFileNameWithoutExtension(path)
            };
            if (dialog.ShowDialog() != true)
            {
                return;
            }
            ExportFormatType[] formats = { ExportFormatType.PortableDocFormat, ExportFormatType.Excel, ExportFormatType.WordForWindows, ExportFormatType.CrystalReport };
            using (ReportDocument document = new ReportDocument())
            {
                document.Load(path);
                document.ExportToDisk(formats[dialog.FilterIndex - 1], dialog.FileName);
                document.Close();
            }
        }

        /// <summary>
        /// WPF gives ExceptionEventArgs no public constructor, so the arguments are built through
        /// its internal one.
        /// </summary>
        private void OnError(Exception exception)
        {
            ExceptionEventHandler handler = Error;
            if (handler != null)
            {
                ExceptionEventArgs args = (ExceptionEventArgs)Activator.CreateInstance(typeof(ExceptionEventArgs), BindingFlags.NonPublic | BindingFlags.Instance, null, new object[] { exception }, null);
                handler(this, args);
            }
        }

        private void OnViewChanged()
        {
            ViewChanged?.Invoke(this, EventArgs.Empty);
            // Tells the container the viewer has finished, so it can read the current page.
            Commands.WorkingDone.Execute(null, this);
        }

        public void Dispose()
        {
            mAlbum.SetMainDoc(null);
            mReportSource = null;
            Error = null;
            ViewChanged = null;
        }
    }
}
