/*
 * Contract for a report viewer control covering paging, text search, zoom, printing and export,
 * plus load and error state; ExportTo takes a format and a file extension and, like ExportToPdf,
 * returns a string.
 */
using System.Xml.XPath;
using Pellarex.EstroAF;
using System.Xml.Serialization;
using System.Windows;

namespace Pellarex.EstroAF.Core
{
	public interface IReportViewer
	{
		ReportViewerType ViewerType { get; }
		void Export();
		string ExportToPdf();
        string ExportTo(ExportFormatType format, string extention);
		void ShowLastPage();
		void ShowFirstPage();
		int GetLastPageNumber();
		int GoToPage(int pageNumber);
		void ToogleGroupTree();
		void ShowPreviousPage();
		void ShowNextPage();
		void ShowNthPage(int pageNumber);
		void SearchForText(string text);

		int GetCurrentPageNumber();
		bool AllowMouseClick { get; set; }
		void Print();
		object Content { get; }
		int ActualViewZoom { get; }
		string ReportTitle { get; set; }
		/// <summary>
		/// userZoom defaults to 0 when a caller omits it.
		/// </summary>
		void PreviewFile(string fileName, int userZoom = 0);
		bool IsLoadingComplete { get; }
		bool HasError { get ; }
		string ReportSource { get; set; }
		bool Focus();
	}
}
