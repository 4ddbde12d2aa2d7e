/*
 * Wraps a Crystal Reports WPF viewer with its toolbar and side panel hidden, and exposes loading,
 * page navigation, search, printing, export and cleanup through IReportViewer. The constructor
 * builds and themes the inner viewer. OnApplyTemplate reaches into the viewer's ReportAlbum
 * through reflection to get its tab control, then hides the first tab and restyles the page once
 * containers exist. It also wires the go-to-page box and a preview command handler that keeps that
 * box in step with the viewer. Printing with left Ctrl held and a landscape first page takes a
 * custom PrintControl path that retries while the document isn't ready. Dispose unhooks handlers,
 * disposes the core and deletes the report file and every exported file.
 */
using CrystalDecisions.CrystalReports.Engine;
using CrystalDecisions.CrystalReports.ViewerObjectModel;
using CrystalDecisions.Shared;
using Pellarex.EstroAF.Core;
using SAPBusinessObjects.WPF.Viewer;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Printing;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Shapes;
using Transitionals.Controls;
using ControlTheme = Pellarex.EstroAF.WPF.Core.ControlTheme;

namespace Pellarex.EstroAF.WPF
{
	public partial class ReportViewer : UserControl, IDisposable, IReportViewer
	{
		#region Class Members
		/// <summary>
		/// Created in the constructor and added to contentGrid; all navigation, search and zoom
		/// delegate to its ViewerCore.
		/// </summary>
		private CrystalReportsViewer mReportViewer;
		/// <summary>
		/// Read from the album's private "tabViews" field in OnApplyTemplate; it is null before
		/// that and after Dispose, and the custom print path is skipped while it is null.
		/// </summary>
		private System.Windows.Controls.TabControl mReportTabControl;
		/// <summary>
		/// Ten-digit mask holding the last accepted text of the page box, so TextChanged can put it
		/// back when an edit is rejected.
		/// </summary>
		private System.ComponentModel.MaskedTextProvider mGoToProvider = new System.ComponentModel.MaskedTextProvider("0000000000");
		/// <summary>
		/// Paths written by ExportToPdf and ExportTo, deleted in Dispose.
		/// </summary>
		private List<string> mExportedFiles = new List<string>();
		#endregion
		/// <summary>
		/// Gets or sets the report title.
		/// This is used for direct printing.
		/// </summary>
		/// <value>
		/// The report title.
		/// </value>
		public string ReportTitle { get; set; }

		public ICommand GoToPageCommand { get; set; }

		#region Constructors
		public ReportViewer()
		{
			// Must run first: contentGrid and txtGoToPage come from the XAML it loads.
			InitializeComponent();

			mReportViewer = new SAPBusinessObjects.WPF.Viewer.CrystalReportsViewer();
			mReportViewer.ShowRefreshButton = false;
			mReportViewer.ShowToolbar = false;
			mReportViewer.ViewerCore.SelectionMode = Constants.ObjectSelectionMode.Cell;
			mReportViewer.ViewerCore.DisplayBackgroundEdge = false;
			mReportViewer.ViewerCore.ToggleSidePanel = SAPBusinessObjects.WPF.Viewer.Constants.SidePanelKind.None;
			mReportViewer.ViewerCore.Background = ControlTheme.ThemedResources.AreaEmptyOpposite;
			mReportViewer.ViewerCore.BackgroundBrush = ControlTheme.ThemedResources.AreaEmptyOpposite;
			contentGrid.Children.Add(mReportViewer);

			// Stays disabled until a WorkingDone command reports more than one page.
			txtGoToPage.IsEnabled = false;
			// Owner is set on Loaded because Window.GetWindow only finds a window once the control
			// is in its tree.
			Loaded += this.ReportViewer_Loaded;
			mReportViewer.ViewerCore.Error += ViewerCore_Error;
			mReportViewer.ViewerCore.EnableDrillDown = false;
		}

		private void ViewerCore_Error(object source, ExceptionEventArgs e)
		{
			// Any error raised by the core sets this flag; nothing in this class resets it.
			this.HasError = true;
		}

		public bool HasError { get; private set; }

		private void ReportViewer_Loaded(object sender, RoutedEventArgs e)
		{
			// Unsubscribing makes the owner assignment happen on the first load only.
			Loaded -= this.ReportViewer_Loaded;
			mReportViewer.Owner = Window.GetWindow(this);
		}

		/// <summary>
		/// Gestisciamo delle anomalie legate alla sap.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void SAPCommandPreviewExecuted(object sender, ExecutedRoutedEventArgs e)
		{
			// Only WorkingDone is handled. The mask is set before the text so that the TextChanged
			// raised by the assignment sees the current page as its last good value. For example,
			// with TotalPageNumber 1 the box is filled but stays disabled.
			if (e.Command == Commands.WorkingDone)
			{
				mGoToProvider.Set(mReportViewer.ViewerCore.GetCurrentPageNumber().ToString());
				txtGoToPage.Text = mReportViewer.ViewerCore.GetCurrentPageNumber().ToString();
				txtGoToPage.IsEnabled = mReportViewer.ViewerCore.TotalPageNumber > 1;
			}
		}

		/// <summary>
		/// Gets a value indicating whether this instance is the report loading complete.
		/// </summary>
		/// <value>
		///   <c>true</c> if this instance is report loading complete; otherwise, <c>false</c>.
		/// </value>
		public bool IsLoadingComplete
		{
			get
			{
				// Returns false only when the core shows a panel whose first child is a
				// ReportAlbum without a MainDoc; any other content, including an empty panel,
				// counts as complete.
				if (mReportViewer.ViewerCore.Content is Panel panel && panel.Children.Count > 0)
				{
					if (panel.Children[0] is ReportAlbum album)
					{
						return album.MainDoc != null;
					}
				}

				return true;
			}
		}

		#endregion

		#region GestoriEvento

		/// <summary>
		/// Gets/Sets the report Source
		/// </summary>
		#region ReportSource
		private string mReportSource;
		public string ReportSource
		{
			get { return mReportSource; }
			set
			{
				// LoadReport assigns the core's source only while it is still null, so only the
				// first non-empty value takes effect.
				mReportSource = value;
				LoadReport();
			}
		}
		#endregion

		public void PreviewFile(string fileName, int userZoom = 0)
		{

			// With no explicit zoom, a one-shot handler fits the page to width after the first
			// view change; it is hooked before the source is set so that change isn't missed.
			if (userZoom <= 0)
			{
				mReportViewer.ViewChange += mReportViewer_ViewChange;
			}

			ReportSource = fileName;
			if (userZoom > 0)
			{
				// A positive zoom is applied right after loading, e.g. PreviewFile(f, 150) calls
				// Zoom(150).
				mReportViewer.ViewerCore.Zoom(userZoom);
			}
		}


		private void mReportViewer_ViewChange(object sender, RoutedEventArgs e)
		{
			// Removes itself so fit-to-width runs once per PreviewFile call.
			mReportViewer.ViewChange -= mReportViewer_ViewChange;
			// Queued at Background priority so it runs after pending layout and render work on the
			// dispatcher.
			Dispatcher.InvokeAsync(() =>
			{
				Commands.FitToWidthCommand.Execute(null, mReportViewer);
			}, System.Windows.Threading.DispatcherPriority.Background);
		}

		/// <summary>
		/// Stampa.
		/// </summary>
		public void Print()
		{
			// One buffer per Print call; any deferred retries keep appending to this same
			// instance.
			var logString = new StringBuilder();
			PrintCore(logString);
			logString.Clear();
		}

		private void PrintCore(StringBuilder logString)
		{
			// Records how far the method got, written into the exception by logException.
			int debugStep = 0;
			try
			{
				if (mReportViewer is null || mReportViewer.ViewerCore is null)
					return;

				debugStep = 1;
				// The check is repeated on each retry, so the custom path needs left Ctrl still
				// held when the deferred attempt runs.
				if ((mReportViewer.ViewerCore.Content as Panel) is Panel panel && panel.Children.Count > 0 && Keyboard.IsKeyDown(Key.LeftCtrl))
				{
					var album = panel.Children[0] as ReportAlbum;
					debugStep = 2;
					logString.AppendLine($"T{mPrintRetry}");
					if (album != null && mReportTabControl is not null)
					{
						// While MainDoc is missing, printing is retried up to 30 times about a
						// second apart; after that it returns without printing and without
						// resetting the counter.
						if (album.MainDoc == null && mPrintRetry < 30)
						{
							debugStep = 99;
							mPrintRetry++;
							PrintLater(logString);
							return;
						}
						else if (album.MainDoc == null)
						{
							return;
						}

						logString.AppendLine($"Esecuzione a T{mPrintRetry}");
						mPrintRetry = 0;

						debugStep = 3;
						var view = mReportTabControl.SelectedItem as DocumentView;
						debugStep = 4;
						// The orientation of page 1 alone decides the path: landscape goes through
						// PrintControl, anything else falls through to the viewer's own
						// PrintReport.
						PageObject page = album.MainDoc.GetPage(1);
						debugStep = 5;
						if (view != null && page?.PageOrientation == PaperOrientation.Landscape)
						{
							//Do Custom Printing
							if (mPrintControl == null)
							{
								mPrintControl = new PrintControl();
							}
							mPrintControl.Owner = album;
							mPrintControl.CurrentDoc = view.Doc;
							// If the dialog is not confirmed, the return below ends printing with
							// nothing sent.
							bool? showDialog = mPrintControl.ShowPrintDialog();
							if (showDialog == true)
							{
								// PrintControl keeps the confirmed dialog in its private
								// m_printDlg field; it is read by reflection to reuse the chosen
								// queue and settings.
								FieldInfo fieldInfoEvents = typeof(PrintControl).GetField("m_printDlg", BindingFlags.NonPublic | BindingFlags.Instance);
								if (fieldInfoEvents != null)
								{
									
									PrintDialog printDlg = (PrintDialog)fieldInfoEvents.GetValue(mPrintControl);
									if (printDlg == null)
									{
										throw new Exception("Impossibile recuperare printDlg");
									}
									if (printDlg.PageRangeSelection == PageRangeSelection.UserPages)
									{
										int intPageFrom = printDlg.PageRange.PageFrom;
									}

									debugStep = 10;
									// The XPS writer queue is handled by PrintControl's own
									// non-public PrintToLandscapeXPS method instead of the
									// paginator.
									if (printDlg.PrintQueue != null && printDlg.PrintQueue.FullName.Contains("Microsoft XPS Document Writer"))
									{
										typeof(PrintControl).GetMethod("PrintToLandscapeXPS", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(mPrintControl, null);
										return;
									}

									debugStep = 11;
									// Other printers get the main document paged by
									// LandscapeReportPaginator and sent through the same dialog.
									ReportPaginator paginator = new LandscapeReportPaginator(printDlg, album.MainDoc);
									debugStep = 12;

									printDlg.PrintDocument(paginator, "WPFCRViewerReport");
									debugStep = 13;
									return;
								}
								else
								{
									throw new Exception("Impossibile recuperare fieldInfo per accedere a printDlg");
								}

							}
							return;
						}
					}
					else
					{
						logString.AppendLine("No album");
					}
				}

				// Reached without Ctrl, without panel content, without an album or tab control,
				// without a selected DocumentView, or when page 1 is not landscape.
				debugStep = 20;
				mReportViewer.ViewerCore.PrintReport();
				debugStep = 21;
			}
			catch (PrintingCanceledException)
			{
				System.Windows.MessageBox.Show("Stampa annullata");
			}
			catch (TargetInvocationException ecc)
			{
				// Cancellation raised inside the reflected XPS call arrives wrapped; unwrapping it
				// gives the same message as a direct cancel.
				if (ecc.InnerException is not null && ecc.InnerException.GetType() == typeof(PrintingCanceledException))
				{
					System.Windows.MessageBox.Show("Stampa annullata");
					return;
				}
				logException(logString, debugStep, ecc);
				throw;
			}
			catch (Exception ex)
			{
				logException(logString, debugStep, ex);
				throw;
			}
		}
		/// <summary>
		/// Appends the step and which viewer parts are null, then attaches the text to the
		/// exception. If that fails, the secondary exception is attached under "ExceptionDebug"
		/// instead, and the caller still rethrows the original.
		/// </summary>
		private void logException(StringBuilder logString, int debugStep, Exception ex)
		{
			try
			{
				logString.AppendLine("debugStep " + debugStep);
				logString.AppendLine("mReportViewer " + (mReportViewer != null ? "ok" : "null"));
				if (mReportViewer != null)
				{
					logString.AppendLine("mReportViewer.ViewerCore " + (mReportViewer.ViewerCore != null ? "ok" : "null"));
					if (mReportViewer.ViewerCore != null)
					{
						logString.AppendLine("mReportViewer.ViewerCore.Content " + (mReportViewer.ViewerCore.Content != null ? "ok " + mReportViewer.ViewerCore.Content.GetType().Name : "null"));
					}
				}

				ex.AddDebugData(logString.ToString());
			}
			catch (Exception e)
			{
				ex.AddInfo("ExceptionDebug", ExceptionHelper.ToString(e));
			}
		}

		/// <summary>
		/// Counts deferred print attempts; reset to 0 only when printing proceeds with a loaded
		/// MainDoc.
		/// </summary>
		private int mPrintRetry = 0;
		/// <summary>
		/// Created on first custom print and reused afterwards.
		/// </summary>
		private PrintControl mPrintControl;

		/// <summary>
		/// Questa funzione è stata aggiunta per gestire le anomalie della SAP che ogni tanto complica la vita.
		/// In pratica non funziona e quindi bisogna eseguire la stampa in secondo tempo.
		/// </summary>
		/// <param name="logString"></param>
		private void PrintLater(StringBuilder logString)
		{
			// The wait runs on a pool thread so the UI thread stays free, then PrintCore is
			// marshalled back to the dispatcher because it touches WPF objects.
			ThreadPoolHelper.QueueUserWorkItem(() =>
			{
				Thread.Sleep(1000);
				Dispatcher.SafeBeginInvoke(() =>
				{
					PrintCore(logString);
				});
			});
		}

		public void Export()
		{
			mReportViewer.ViewerCore.ExportReport();
		}

		/// <summary>
		/// Loads a separate ReportDocument from the source path and writes a PDF named by a new
		/// GUID into the source's directory. It needs ReportSource set, since Path.Combine throws
		/// on a null directory.
		/// </summary>
		public string ExportToPdf()
		{
			ReportDocument doc = new ReportDocument();
			string fileName = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(mReportSource), Guid.NewGuid().ToString() + ".pdf");
			doc.Load(this.mReportSource);
			doc.ExportToDisk(CrystalDecisions.Shared.ExportFormatType.PortableDocFormat, fileName);
			doc.Dispose();
			doc.Close();

			mExportedFiles.Add(fileName);
			return fileName;
		}
		/// <summary>
		/// Maps the caller's format onto the Crystal export type; the extension is taken as given,
		/// e.g. ExportTo(Excel, "xls") writes "&lt;guid&gt;.xls". An unmapped format throws
		/// NotSupportedException before anything is written or recorded.
		/// </summary>
		public string ExportTo(ExportFormatType format, string extention)
		{
			ReportDocument doc = new ReportDocument();
			string fileName = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(mReportSource), Guid.NewGuid().ToString() + "." + extention);
			doc.Load(this.mReportSource);
			switch (format)
			{
				case ExportFormatType.Pdf:
					doc.ExportToDisk(CrystalDecisions.Shared.ExportFormatType.PortableDocFormat, fileName);
					break;

				case ExportFormatType.Excel:
					doc.ExportToDisk(CrystalDecisions.Shared.ExportFormatType.Excel, fileName);
					break;
				case ExportFormatType.Word:
					doc.ExportToDisk(CrystalDecisions.Shared.ExportFormatType.WordForWindows, fileName);
					break;
				case ExportFormatType.Rpt:
					doc.ExportToDisk(CrystalDecisions.Shared.ExportFormatType.CrystalReport, fileName);
					break;
				default:
					throw new NotSupportedException(format.ToString());

			}

			doc.Dispose();
			doc.Close();
			mExportedFiles.Add(fileName);
			return fileName;

		}

		#endregion
		#region Navigazione
		/// <summary>
		/// Shows the last page.
		/// </summary>
		#region ShowLastPage
		public void ShowLastPage()
		{
			mReportViewer.ViewerCore.ShowLastPage();
		}
		#endregion

		#region ShowFirstPage
		public void ShowFirstPage()
		{
			mReportViewer.ViewerCore.ShowFirstPage();
		}
		#endregion

		public int GetLastPageNumber()
		{
			// Stays 0 if the core throws, e.g. when nothing is loaded.
			int lastPage = 0;
			try
			{
				lastPage = mReportViewer.ViewerCore.GetLastPageNumber();
			}
			catch
			{
			}
			return lastPage;
		}

		/// <summary>
		/// Clamps the request. With 12 pages: 0 shows the first page and returns 1, 40 shows the
		/// last and returns 12, and 5 returns 5. If GetLastPageNumber fails and yields 0, any
		/// positive number goes to the last page and returns 0.
		/// </summary>
		public int GoToPage(int pageNumber)
		{
			// intercetto le eccezioni troppo al di fuori da cosa viene richiesto
			if (pageNumber < 1)
			{
				ShowFirstPage();
				return 1;
			}
			if (pageNumber > GetLastPageNumber())
			{
				ShowLastPage();
				return GetLastPageNumber();
			}

			ShowNthPage(pageNumber);
			return pageNumber;
		}

		#region ToogleGroupTree
		public void ToogleGroupTree()
		{
			// Switches between the group tree and no side panel; the constructor starts it at
			// None.
			if (mReportViewer.ViewerCore.ToggleSidePanel == SAPBusinessObjects.WPF.Viewer.Constants.SidePanelKind.GroupTree)
				mReportViewer.ViewerCore.ToggleSidePanel = SAPBusinessObjects.WPF.Viewer.Constants.SidePanelKind.None;
			else
				mReportViewer.ViewerCore.ToggleSidePanel = SAPBusinessObjects.WPF.Viewer.Constants.SidePanelKind.GroupTree;
		}
		#endregion
		#region ShowPreviousPage
		public void ShowPreviousPage()
		{
			mReportViewer.ViewerCore.ShowPreviousPage();
		}
		#endregion

		#region ShowNextPage
		public void ShowNextPage()
		{
			mReportViewer.ViewerCore.ShowNextPage();
		}
		#endregion

		#region ShowNthPage
		public void ShowNthPage(int pageNumber)
		{
			mReportViewer.ViewerCore.ShowNthPage(pageNumber);
		}
		#endregion
		#endregion

		#region SearchForText
		public void SearchForText(string text)
		{
			try
			{
				// If no match is found from the current position, the search restarts at page 1
				// once. Errors are swallowed, so callers get no result either way.
				if (!mReportViewer.ViewerCore.SearchForText(text, false, false))
				{
					this.mReportViewer.ViewerCore.ShowNthPage(1);
					this.mReportViewer.ViewerCore.SearchForText(text, false, false);
				}
			}
			catch (System.Exception)
			{
			}
			return;
		}
		#endregion

		public int GetCurrentPageNumber()
		{
			return mReportViewer.ViewerCore.GetCurrentPageNumber();
		}

		#region Dispose
		/// <summary>
		/// Handler removal always runs. Core disposal and file deletion run only when a source was
		/// set, each in its own try so one failure doesn't stop the rest.
		/// </summary>
		void IDisposable.Dispose()
		{
			// se chiamo Dispose su un ReportAlbum (SAPBusinessObject.WPF.Viewer) singolo, cerca di porre a null un
			// campo privato m_threadWorkingItem che in quella occasione  privato (tipo di campo) come 
			// WindowsFormsSynchronizationContext e non come SynchronizationContext, quindi va in errore

			// Chiamo cmq  mReportViewer.ViewerCore.Dispose() perchè cosi viene chiamata la Dispose nel core che pone a
			// null un membro (m_threadWorkingItem) della classe Temporary privata che tra l'altro eredita le seguenti interfacce 
			// SAPBusinessObjects.CrystalReports.Viewer.Core
			//  IAnimationControl,IDispose, IReportSource
			Loaded -= this.ReportViewer_Loaded;
			this.txtGoToPage.PreviewKeyDown -= txtGoToPage_PreviewKeyDown;
			this.txtGoToPage.TextChanged -= txtGoToPage_TextChanged;
			this.txtGoToPage.GotFocus -= txtGoToPage_GotFocus;
			this.txtGoToPage.MouseUp -= txtGoToPage_MouseUp;

			CommandManager.RemovePreviewExecutedHandler(this, SAPCommandPreviewExecuted);
			if (mReportTabControl != null)
			{
				// Clearing the field also makes any late StatusChanged callback detach itself.
				mReportTabControl.ItemContainerGenerator.StatusChanged -= ItemContainerGenerator_StatusChanged;
				mReportTabControl = null;
			}
			if (mReportSource != null)
			{
				mReportViewer.ViewerCore.PreviewMouseLeftButtonDown -= ViewerCore_PreviewMouseLeftButtonDown;

				try
				{
					mReportViewer.ViewerCore.Dispose();
					mReportViewer.Owner = null;
					// The report file is deleted as a temporary owned by this control.
					DeleteTmpFile(this.ReportSource);
				}
				catch (System.Exception)
				{
				}
				try
				{
					foreach (var item in mExportedFiles)
					{
						DeleteTmpFile(item);
					}
				}
				catch (System.Exception)
				{
				}

				this.RemoveAllEventHandlers();
				mReportViewer.ViewerCore.RemoveAllEventHandlers();
				mReportViewer.RemoveAllEventHandlers();
			}
		}
		#endregion

		public override void OnApplyTemplate()
		{
			base.OnApplyTemplate();
			if (DesignerProperties.GetIsInDesignMode(this))
				return;


			mReportViewer.ViewerCore.PreviewMouseLeftButtonDown += ViewerCore_PreviewMouseLeftButtonDown;

			// Assumes the core's content is a Panel whose first child is a ReportAlbum; otherwise
			// this line throws.
			ReportAlbum album = (mReportViewer.ViewerCore.Content as Panel).Children[0] as ReportAlbum;

			var fieldInfo = typeof(ReportAlbum).GetField("tabViews", BindingFlags.NonPublic | BindingFlags.Instance);
			mReportTabControl = fieldInfo.GetValue(album) as System.Windows.Controls.TabControl;
			if (mReportTabControl != null)
			{
				// Removing before adding keeps a repeated template application from subscribing
				// twice.
				mReportTabControl.ItemContainerGenerator.StatusChanged -= ItemContainerGenerator_StatusChanged;
				mReportTabControl.ItemContainerGenerator.StatusChanged += ItemContainerGenerator_StatusChanged;
			}

			txtGoToPage.PreviewKeyDown += txtGoToPage_PreviewKeyDown;
			txtGoToPage.TextChanged += txtGoToPage_TextChanged;
			txtGoToPage.GotFocus += txtGoToPage_GotFocus;
			txtGoToPage.MouseUp += txtGoToPage_MouseUp;

			CommandManager.AddPreviewExecutedHandler(this, SAPCommandPreviewExecuted);
		}

		/// <summary>
		/// Acts once, when containers are generated and at least one tab exists. It detaches
		/// itself, hides the first tab's header, and defers restyling its content to Background
		/// priority so the visual tree is built first.
		/// </summary>
		private void ItemContainerGenerator_StatusChanged(object sender, EventArgs e)
		{
			TabItem item;
			int debugStep = 0;
			try
			{
				// If the control was disposed, the handler detaches from whichever generator
				// raised it.
				if (mReportTabControl == null || mReportTabControl.ItemContainerGenerator == null)
				{
					if (sender is ItemContainerGenerator generator)
					{
						generator.StatusChanged -= ItemContainerGenerator_StatusChanged;
					}
					return;
				}
				debugStep = 1;
				if (mReportTabControl.ItemContainerGenerator.Status == GeneratorStatus.ContainersGenerated)
				{
					debugStep = 2;
					if (mReportTabControl.Items.Count > 0)
					{
						debugStep = 3;
						mReportTabControl.ItemContainerGenerator.StatusChanged -= ItemContainerGenerator_StatusChanged;
						debugStep = 4;
						item = mReportTabControl.ItemContainerGenerator.ContainerFromIndex(0) as TabItem;
						debugStep = 5;
						if (item != null)
						{
							item.Visibility = Visibility.Collapsed;
							debugStep = 6;
							this.Dispatcher.SafeBeginInvoke(() =>
							{
								debugStep = 8;
								if (item != null)
									SetBackgroundAccordingTheme(item.Content as DependencyObject);
							}, System.Windows.Threading.DispatcherPriority.Background);
						}
					}
				}

				debugStep = 7;

			}
			catch (Exception ex)
			{
				// The step reached is attached and the exception rethrown unchanged.
				ex.AddDebugData("debugStep = " + debugStep);
				throw;
			}

		}

		/// <summary>
		/// Imposta lo sfondo secondo il tema e nasconde l'ombra della pagina.
		/// </summary>
		/// <param name="item"></param>
		private void SetBackgroundAccordingTheme(DependencyObject item)
		{
			// Walks TransitionElement, then ScrollContentPresenter, then Border; a missing link
			// anywhere stops silently. It sets the themed background and hides the first Rectangle
			// under the border as the page shadow.
			try
			{
				var container = WpfUtility.FindVisualChild<TransitionElement>(item);
				if (container != null)
				{
					var scrollView = WpfUtility.FindVisualChild<ScrollContentPresenter>(container.Content as DependencyObject);
					if (scrollView != null)
					{
						var borderView = scrollView.Content as Border;
						if (borderView != null)
						{
							borderView.Background = ControlTheme.ThemedResources.AreaEmptyOpposite;
							var shadow = WpfUtility.FindVisualChild<Rectangle>(borderView.Child);
							if (shadow != null)
								shadow.Visibility = Visibility.Collapsed;
						}
					}
				}

			}
			catch (Exception)
			{
				// non eseguirlo è solo un problema visivo quindi non segnalarlo come bloccante
			}
		}

		private void txtGoToPage_PreviewKeyDown(object sender, KeyEventArgs e)
		{
			// Enter navigates through GoToPage, which clamps the number; it is marked handled even
			// when the text doesn't parse.
			if (e.Key == Key.Return)
			{
				var pageNumber = 0;
				if (int.TryParse(this.txtGoToPage.Text, out pageNumber))
					this.GoToPage(pageNumber);

				e.Handled = true;
			}
		}

		/// <summary>
		/// Quando carico la pagina elimino le interazioni col mouse
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The <see cref="System.Windows.Input.MouseButtonEventArgs" /> instance containing the event data.</param>
		private void ViewerCore_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			// While AllowMouseClick is false, left clicks on report content are swallowed, but
			// clicks inside a ScrollBar still pass so scrolling keeps working.
			if (!AllowMouseClick)
			{
				if (GetVisualParent<ScrollBar>(e.OriginalSource as DependencyObject) == null)
					e.Handled = true;
			}
		}

		private void txtGoToPage_MouseUp(object sender, MouseButtonEventArgs e)
		{
			// Selecting everything makes typing replace the shown page number.
			txtGoToPage.SelectAll();
		}

		private void txtGoToPage_GotFocus(object sender, RoutedEventArgs e)
		{
			txtGoToPage.SelectAll();
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public bool AllowMouseClick { get; set; }
		/// <summary>
		/// Empty text is accepted with the mask cleared. Otherwise the text must be up to ten
		/// digits and in 1..TotalPageNumber, or the old value is restored with the caret at the
		/// end. For example, with 8 pages and "5" shown, typing "59" reverts to "5". The restoring
		/// assignment raises this handler again, which then accepts the old value.
		/// </summary>
		private void txtGoToPage_TextChanged(object sender, TextChangedEventArgs e)
		{
			var oldPhoneValue = mGoToProvider.ToString();
			mGoToProvider.Clear();

			if (string.IsNullOrEmpty(txtGoToPage.Text.Trim()))
				return;

			if (!mGoToProvider.VerifyString(txtGoToPage.Text))
			{
				mGoToProvider.Clear();
				mGoToProvider.Set(oldPhoneValue);
				txtGoToPage.Text = oldPhoneValue;
				txtGoToPage.SelectionStart = txtGoToPage.Text.Length;
				return;
			}

			int ris = 0;
			if (int.TryParse(txtGoToPage.Text, out ris) && ris > 0 && ris <= mReportViewer.ViewerCore.TotalPageNumber)
			{
				mGoToProvider.Set(this.txtGoToPage.Text);
				return;
			}

			mGoToProvider.Clear();
			mGoToProvider.Set(oldPhoneValue);
			txtGoToPage.Text = oldPhoneValue;
			txtGoToPage.SelectionStart = txtGoToPage.Text.Length;

		}

		private void LoadReport()
		{
			// Ignores empty paths and any later source once the core already has one.
			if (!string.IsNullOrEmpty(ReportSource) && mReportViewer.ViewerCore.ReportSource == null) {
				mReportViewer.ViewerCore.ReportSource = ReportSource;
			}
		}

		/// <summary>
		/// Silently skips empty names and missing files, and ignores delete errors.
		/// </summary>
		private void DeleteTmpFile(string fileName)
		{
			try
			{
				if (string.IsNullOrEmpty(fileName))
					return;
				if (!System.IO.File.Exists(fileName))
					return;

				System.IO.File.Delete(fileName);
			}
			catch
			{

			}
		}

		/// <summary>
		/// Actual Zoom
		/// </summary>
		public int ActualViewZoom
		{
			get
			{
				return mReportViewer.ViewerCore.ZoomFactor;
			}
		}

		public ReportViewerType ViewerType
		{
			get
			{
				return ReportViewerType.CR;
			}
		}

		/// <summary>
		/// Ritorna il primo genitore visuale di tipo T dell'oggetto passato come paramentro
		/// </summary>
		/// <typeparam name="T">Tipo del genitore cercato</typeparam>
		/// <param name="startObject">Oggetto da cui parte la ricerca</param>
		/// <returns></returns>
		public T GetVisualParent<T>(DependencyObject startObject) where T : DependencyObject
		{
			// Returns the start object itself if it is already a T. Otherwise it climbs through
			// VisualTreeHelper.GetParent and returns null at the root or at any non-Visual object,
			// such as a text element.
			DependencyObject currentObject = startObject;
			while (currentObject != null)
			{
				if (currentObject is T)
					break;
				if (currentObject is Visual visual)
				{
					currentObject = VisualTreeHelper.GetParent(currentObject);
					return this.GetVisualParent<T>(currentObject);
				}
				else
					return null;
			}

			return (T)currentObject;
		}

		protected override void OnRenderSizeChanged(SizeChangedInfo sizeInfo)
		{
			base.OnRenderSizeChanged(sizeInfo);
		}
	}
}
