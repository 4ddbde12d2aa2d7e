/*
 * Shows a report file in a ReportViewer that is created as the window content when the template is
 * applied. Ribbon commands are routed through one handler pair. It maps each command to an action
 * name, enables it through AllowAction and runs it through ExecuteAction. Init must supply the
 * file path before the content is rendered, because the ContentRendered handler previews
 * mFilePath. On load the window is maximized, and Ctrl+PageDown and Ctrl+PageUp move between
 * pages.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Ribbon;
using System.Windows.Input;

namespace Pellarex.EstroAF.WPF
{
    public class WindowCrystalPreview : WindowBase
    {
        private string mFilePath;
        private ReportViewer mRptViewer;

        public WindowCrystalPreview()
        {
            DefaultStyleKey = typeof(WindowCrystalPreview);
            // The window and render handlers are attached only outside design mode. In the
            // designer the window neither maximizes nor loads a file.
            if (!WpfUtility.IsDesignMode(this))
            {
                this.ContentRendered += new EventHandler(WindowCrystalPreview_ContentRendered);
                this.Loaded += new RoutedEventHandler(WindowCrystalPreview_Loaded);
            }
        }

        public void Init(string filePath)
        {
            // The path is only stored here. It is read when the window content is first rendered.
            mFilePath = filePath;
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            mRptViewer = new ReportViewer();
            // The viewer replaces whatever content the template produced. It must exist before
            // ContentRendered fires, since the handler calls PreviewFile on it.
            this.Content = mRptViewer;
            // Without a ribbon, no commands are bound and keyboard paging is not hooked up.
            if (mMainRibbon != null && !WpfUtility.IsDesignMode(this)) {
                mRptViewer.KeyDown += new KeyEventHandler(rptViewer_KeyDown);
                RibbonHelper.AttachCommandDelegate(mMainRibbon, this.CommandBindings, this.OnCommandExecuted, this.OnCommandCanExecute);
            }
        }

        private void OnCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            string action = RibbonHelper.GetActionFromCommand(e.Command);
            e.CanExecute = AllowAction(action);
        }

        private void OnCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            string action = RibbonHelper.GetActionFromCommand(e.Command);
            ExecuteAction(action);
        }

        /// <summary>
        /// Decides whether each ribbon action is enabled. For a report with 5 pages shown at page
        /// 1, FirstPage and PreviousPage are disabled while NextPage and LastPage are enabled. A
        /// single-page report disables all navigation. Unknown actions are enabled.
        /// </summary>
        private bool AllowAction(string action)
        {
            switch (action)
            {
                case "Print":
                case "Close":
                    return (mRptViewer != null);

                case "FirstPage":
                case "PreviousPage":
                    return (mRptViewer != null && mRptViewer.GetLastPageNumber() > 1 && mRptViewer.GetCurrentPageNumber() != 1);

                case "NextPage":
                case "LastPage":
                    return (mRptViewer != null && mRptViewer.GetLastPageNumber() > 1 && mRptViewer.GetCurrentPageNumber() != mRptViewer.GetLastPageNumber());

                case "GoToPage":
                case "PageNumber":
                    return (mRptViewer != null && mRptViewer.GetLastPageNumber() > 1);

                default:
                    return true;
            }
        }

        private void ExecuteAction(string action)
        {
            // Action names not listed here do nothing.
            switch (action)
            {
                case "Close":
                    this.Close();
                    break;

                case "Print":
                    mRptViewer.Print();
                    break;

                case "FirstPage":
                    mRptViewer.ShowFirstPage();
                    break;

                case "PreviousPage":
                    mRptViewer.ShowPreviousPage();
                    break;
                
                case "NextPage":
                    mRptViewer.ShowNextPage();
                    break;

                case "LastPage":
                    mRptViewer.ShowLastPage();
                    break;

                case "GoToPage":
                case "PageNumber":
                    GoToPage();
                    break;
            }
        }

        /// <summary>
        /// Reads the PageNumber text box on the currently selected ribbon tab. The box then shows
        /// the page number that the viewer's GoToPage returns. Text that is not an integer is
        /// cleared, and empty text changes nothing.
        /// </summary>
        private void GoToPage()
        {
            int pageNumber = 1;
            RibbonTextBox txt = ((System.Windows.Controls.Ribbon.RibbonTab)mMainRibbon.SelectedItem).FindName("PageNumber") as RibbonTextBox;

            if (txt != null && !String.IsNullOrEmpty(txt.Text))
            {
                if (Int32.TryParse(txt.Text, out pageNumber))
                {
                    txt.Text = mRptViewer.GoToPage(pageNumber).ToString();
                }
                else
                {
                    txt.Text = "";
                }
            }
        }

        private void WindowCrystalPreview_Loaded(object sender, RoutedEventArgs e)
        {
            // Manual sizing is set before maximizing so that the size-to-content setting does not
            // govern the window size.
            this.SizeToContent = System.Windows.SizeToContent.Manual;
            this.WindowState = WindowState.Maximized;
        }

        private void WindowCrystalPreview_ContentRendered(object sender, EventArgs e)
        {
            mRptViewer.PreviewFile(mFilePath, 0);
        }

        private void rptViewer_KeyDown(object sender, KeyEventArgs e)
        {
            // Key.Next is PageDown and Key.Prior is PageUp, so Ctrl+PageDown and Ctrl+PageUp map
            // to NextPage and PreviousPage.
            if (e.Key == Key.Next && (Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control)
            {
                ExecuteAction("NextPage");
            }

            if (e.Key == Key.Prior && (Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control)
            {
                ExecuteAction("PreviousPage");
            }
        }
    }
}
