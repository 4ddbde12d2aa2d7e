/*
 * A templated WPF pager control that drives an IPagerSource. Navigation commands (first, previous,
 * next, last, go-to, refresh) and their key gestures all go through one pair of
 * CanExecute/Executed handlers, which call the source's async page loads wrapped by the parent
 * ListViewBase's BeforeChangePage/AfterChangePage. OnApplyTemplate looks up the named template
 * parts. UpdatePageNumber then refreshes the page box and row label on the dispatcher, and infers
 * the last page while the page count is still unknown. Brushes and sizes come from themed
 * resources unless markup set Background or Foreground. After Dispose every command reports not
 * executable and the input handlers return early.
 */
using System;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Text.RegularExpressions;

namespace Pellarex.EstroAF.WPF.Core
{
    public class ListViewPager : Control, IDisposable
    {
        /// <summary>
        /// Template parts, filled by OnApplyTemplate. A part the template lacks stays null, and
        /// EnsureVisualState does nothing until all of them are present.
        /// </summary>
        protected Border mPartBounds;
        protected TextBox mPartPage;
        protected TextBlock mPageLabel;
        protected ButtonBase mPartBtnFirst;
        protected ButtonBase mPartBtnPrevious;
        protected ButtonBase mPartBtnNext;
        protected ButtonBase mPartBtnLast;
        protected TextBlock mPartRowLabel;
        protected TextBlock mPartRowCount;
        /// <summary>
        /// Brushes captured in OnInitialized. Because the constructor nulls Background and
        /// Foreground, these are non-null only when markup set them; null falls back to the themed
        /// pager colours.
        /// </summary>
        protected Brush mXamlBackground;
        protected Brush mXamlForeground;

        /// <summary>
        /// Backing field for PagerSource, read directly by several handlers as well as through the
        /// property.
        /// </summary>
        protected Pellarex.EstroAF.Core.IPagerSource mPagerSource;


        /// <summary>
        /// The default style key lets the theme's template apply. Re-registering IsEnabled with a
        /// change callback means every change is mirrored onto the text box and the four buttons
        /// through EnsureIsEnabled.
        /// </summary>
        static ListViewPager()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ListViewPager), new FrameworkPropertyMetadata(typeof(ListViewPager)));
            IsEnabledProperty.AddOwner(typeof(ListViewPager),
                                       new FrameworkPropertyMetadata(true, new PropertyChangedCallback(OnIsEnabledPropertyChanged), null));
        }

        public ListViewPager()
        {
            if (!WpfUtility.IsDesignMode(this))
            {
                // Each of the six navigation commands gets the same two handlers; they tell the
                // commands apart by RoutedCommand.Name.
                CommandBinding cb = new CommandBinding(NavigationCommands.PreviousPage);
                cb.CanExecute += new CanExecuteRoutedEventHandler(cb_CanExecute);
                cb.Executed += new ExecutedRoutedEventHandler(cb_Executed);
                this.CommandBindings.Add(cb);

                cb = new CommandBinding(NavigationCommands.NextPage);
                cb.CanExecute += new CanExecuteRoutedEventHandler(cb_CanExecute);
                cb.Executed += new ExecutedRoutedEventHandler(cb_Executed);
                this.CommandBindings.Add(cb);

                cb = new CommandBinding(NavigationCommands.FirstPage);
                cb.CanExecute += new CanExecuteRoutedEventHandler(cb_CanExecute);
                cb.Executed += new ExecutedRoutedEventHandler(cb_Executed);
                this.CommandBindings.Add(cb);

                cb = new CommandBinding(NavigationCommands.LastPage);
                cb.CanExecute += new CanExecuteRoutedEventHandler(cb_CanExecute);
                cb.Executed += new ExecutedRoutedEventHandler(cb_Executed);
                this.CommandBindings.Add(cb);

                cb = new CommandBinding(NavigationCommands.GoToPage);
                cb.CanExecute += new CanExecuteRoutedEventHandler(cb_CanExecute);
                cb.Executed += new ExecutedRoutedEventHandler(cb_Executed);
                this.CommandBindings.Add(cb);

                cb = new CommandBinding(NavigationCommands.Refresh);
                cb.CanExecute += new CanExecuteRoutedEventHandler(cb_CanExecute);
                cb.Executed += new ExecutedRoutedEventHandler(cb_Executed);
                this.CommandBindings.Add(cb);

                // Key.Next is PageDown and Key.Prior is PageUp, so PageDown, PageUp, Home and End
                // page through the data while the pager has keyboard focus.
                InputBinding ib = new InputBinding(NavigationCommands.NextPage, new KeyGesture(Key.Next));
                this.InputBindings.Add(ib);
                ib = new InputBinding(NavigationCommands.PreviousPage, new KeyGesture(Key.Prior));
                this.InputBindings.Add(ib);
                ib = new InputBinding(NavigationCommands.FirstPage, new KeyGesture(Key.Home));
                this.InputBindings.Add(ib);
                ib = new InputBinding(NavigationCommands.LastPage, new KeyGesture(Key.End));
                this.InputBindings.Add(ib);
            }

            // Cleared here so that OnInitialized can tell whether markup supplied its own brushes.
            this.Background = null;
            this.Foreground = null;

        }

        public Pellarex.EstroAF.Core.IPagerSource PagerSource
        {
            get
            {
                return mPagerSource;
            }
            set
            {
                // Assigning the same source again does nothing. A new non-null source with
                // PagedData gets its page number refreshed through the dispatcher, under the
                // container's cancellation token.
                if (this.mPagerSource != value)
                {
                    this.mPagerSource = value;
                    this.Dispatcher.SafeBeginInvoke(() =>
                        {
                            if (this.mPagerSource != null && this.mPagerSource.PagedData != null)
                            {
                                this.UpdatePageNumber();
                            }
                        }, this.CancellationToken);
                }
            }
        }
        /// <summary>
        /// Optional; when unset, dispatched work runs with CancellationToken.None.
        /// </summary>
        internal Pellarex.EstroAF.Core.ContainerSettings ContainerSettings
        {
            get; set;
        }

        protected CancellationToken CancellationToken
        {
            get
            {
                if (this.ContainerSettings != null)
                {
                    return this.ContainerSettings.CancellationToken;
                }
                return CancellationToken.None;
            }
        }

        protected override void OnInitialized(EventArgs e)
        {
            // Read before base.OnInitialized, after markup has applied its property values.
            mXamlBackground = this.Background;
            mXamlForeground = this.Foreground;

            base.OnInitialized(e);


            this.InitResources();
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // Lookups use "as", so a missing part gives null. Outside design mode the block below
            // uses PART_Page, the four buttons, PART_RowCount and PART_RowsLabel without null
            // checks, so the template must provide them.
            mPartBounds = this.Template.FindName("PART_Bounds", this) as Border;
            mPartPage = this.Template.FindName("PART_Page", this) as TextBox;
            mPageLabel = this.Template.FindName("PART_PageLabel", this) as TextBlock;
            mPartBtnFirst = this.Template.FindName("PART_First", this) as ButtonBase;
            mPartBtnPrevious = this.Template.FindName("PART_Previous", this) as ButtonBase;
            mPartBtnNext = this.Template.FindName("PART_Next", this) as ButtonBase;
            mPartBtnLast = this.Template.FindName("PART_Last", this) as ButtonBase;
            mPartRowLabel = this.Template.FindName("PART_RowsLabel", this) as TextBlock;
            mPartRowCount = this.Template.FindName("PART_RowCount", this) as TextBlock;

            if (!WpfUtility.IsDesignMode(this))
            {
                mPartPage.LostFocus += new RoutedEventHandler(mPartPage_LostFocus);
                mPartPage.PreviewKeyDown += new KeyEventHandler(mPartPage_PreviewKeyDown);

                mPartPage.ToolTip = new Pellarex.EstroAF.TextItem("Inserisce la pagina da caricare", -1).Text;
                mPartBtnFirst.ToolTip = new Pellarex.EstroAF.TextItem("Vai alla prima pagina (Home)", -1).Text;
                mPartBtnPrevious.ToolTip = new Pellarex.EstroAF.TextItem("Vai alla pagina precedente (PageUp)", -1).Text;
                mPartBtnNext.ToolTip = new Pellarex.EstroAF.TextItem("Vai alla prossima pagina (PageDown)", -1).Text;
                mPartBtnLast.ToolTip = new Pellarex.EstroAF.TextItem("Vai all'ultima pagina (End)", -1).Text;

                mPartRowCount.ToolTip = new Pellarex.EstroAF.TextItem("N° righe", -1).Text;
                mPartRowCount.PreviewMouseLeftButtonUp += new MouseButtonEventHandler(partRowCounter_PreviewMouseLeftButtonUp);
                mPartRowCount.Cursor = Cursors.Hand;

                // Starts with the row total hidden and the clickable counter shown; the total is
                // fetched only when the user clicks the counter.
                this.mPartRowLabel.Visibility = Visibility.Collapsed;
                this.mPartRowCount.Visibility = Visibility.Visible;

                this.UpdatePageNumber();
            }
            else
            {
                // In the designer the pager is shown disabled, with the fixed design-time colours
                // from EnsureVisualState.
                this.IsEnabled = false;
            }

            // EnsureIsEnabled also calls EnsureVisualState, so visual state is applied twice here.
            EnsureIsEnabled();
            EnsureVisualState();
        }


        /// <summary>
        /// Loads the record count only when the current page has data. When the count arrives, the
        /// label and counter swap visibility and UpdatePageNumber writes the new total.
        /// </summary>
        private void partRowCounter_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (this.mPagerSource != null && this.mPagerSource.PagedData != null && !this.mPagerSource.PagedData.IsEmpty)
            {
                // The callback is marshalled back through the dispatcher before the template parts
                // are touched.
                this.mPagerSource.GetRecordCountAsync(() =>
                    {
                        this.Dispatcher.SafeBeginInvoke(() =>
                        {
                            this.mPartRowLabel.Visibility = Visibility.Visible;
                            this.mPartRowCount.Visibility = Visibility.Collapsed;
                            this.UpdatePageNumber();
                        }, this.CancellationToken);
                    });
            }
        }

        /// <summary>
        /// All work runs in a dispatcher callback. It is skipped while any needed part or the
        /// source's PagedData is missing, and in design mode.
        /// </summary>
        internal void UpdatePageNumber()
        {
            this.Dispatcher.SafeBeginInvoke(() =>
                {
                    if (this.mPartPage != null && this.PagerSource != null && this.PagerSource.PagedData != null && this.mPartRowLabel != null && this.mPartRowCount != null && !WpfUtility.IsDesignMode(this))
                    {
                        // A non-empty page with fewer than 30 records is taken as the last page.
                        // For example, page 3 holding 12 records sets Pages to 3, so NextPage then
                        // reports Page < Pages as false.
                        if (!this.PagerSource.PagedData.IsEmpty && this.PagerSource.PagedData.RecordInPage < 30)
                        {
                            this.PagerSource.PagedData.Pages = this.PagerSource.PagedData.Page;
                        }

                        // Pages == Int32.MaxValue is treated as "no known last page". An empty
                        // page past the first then sets Pages to the page before it and loads that
                        // page, so page 5 coming back empty requests page 4. The return leaves the text
                        // box and labels untouched on this pass.
                        if (this.PagerSource.PagedData.IsEmpty && this.PagerSource.PagedData.Page > 1 &&
                            this.PagerSource.PagedData.Pages == System.Int32.MaxValue)
                        {
                            this.PagerSource.PagedData.Pages = this.PagerSource.PagedData.Page - 1;
                            this.PagerSource.GetPageAsync(this.PagerSource.PagedData.Page - 1, null, null);
                            return;
                        }

                        // An empty first page while the page count is unknown fixes Pages at 1 and
                        // shows the row label in place of the counter.
                        if (this.PagerSource.PagedData.Page == 1 && this.PagerSource.PagedData.Pages == System.Int32.MaxValue &&
                            this.PagerSource.PagedData.RecordInPage == 0)
                        {
                            this.PagerSource.PagedData.Pages = 1;
                            this.mPartRowLabel.Visibility = Visibility.Visible;
                            this.mPartRowCount.Visibility = Visibility.Collapsed;
                        }

                        // While either total is still unknown, the row label is collapsed again
                        // and the clickable counter shown.
                        if (this.mPagerSource.PagedData.Records == System.Int32.MaxValue || this.mPagerSource.PagedData.Pages == System.Int32.MaxValue)
                        {
                            this.HideRowsNumber();
                        }

                        this.mPartPage.Text = this.PagerSource.PagedData.Page.ToString();

                        // Records above 1 uses the plural format; 0 and 1 use the singular one.
                        if (this.PagerSource.PagedData.Records > 1)
                        {
                            this.mPartRowLabel.Text = new Pellarex.EstroAF.TextItem("{0} righe", -1, this.PagerSource.PagedData.Records.ToString()).Text;
                        }
                        else
                        {
                            this.mPartRowLabel.Text = new Pellarex.EstroAF.TextItem("{0} riga", -1, this.PagerSource.PagedData.Records.ToString()).Text;
                        }


                        // Forces WPF to re-query CanExecute so the buttons reflect the new Page
                        // and Pages at once.
                        CommandManager.InvalidateRequerySuggested();
                        this.EnsureVisualState();
                    }

                }, this.CancellationToken);
        }

        /// <summary>
        /// Moves keyboard focus to the container of the parent ListView's selected item. Nothing
        /// happens when there is no selection or no container has been generated for it.
        /// </summary>
        private void FocusParentFirstElement()
        {
            ListView lv = WpfUtility.GetVisualParent<ListView>(this);
            if (lv != null && lv.SelectedIndex >= 0)
            {
                ListViewItem lvi = lv.ItemContainerGenerator.ContainerFromIndex(lv.SelectedIndex) as ListViewItem;
                if (lvi != null)
                {
                    lvi.Focus();
                }
            }
        }

        /// <summary>
        /// Ignored after Dispose. With a parent ListViewBase, the page change is handed to
        /// BeforeChangePage as a continuation, so the parent decides when (or whether) it runs.
        /// </summary>
        void cb_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            if (mDisposed)
            {
                return;
            }

            ListViewBase parentList = WpfUtility.GetVisualParent<ListViewBase>(this);
            if (parentList != null)
            {
                parentList.BeforeChangePage(() =>
                {
                    this.CommandExecutedCore(e);
                });
            }
            else
            {
                this.CommandExecutedCore(e);
            }
        }

        /// <summary>
        /// Maps the command name to a PagerSource load. The first argument of each load is the
        /// completion action, which reports the command name to the parent's AfterChangePage, or is
        /// null when there is no parent.
        /// </summary>
        private void CommandExecutedCore(ExecutedRoutedEventArgs e)
        {
            RoutedCommand com = (RoutedCommand)e.Command;
            Action goPageAction = null;
            ListViewBase parentList = WpfUtility.GetVisualParent<ListViewBase>(this);
            if (parentList != null)
            {
                goPageAction = new Action(
                    () =>
                    {
                        parentList?.AfterChangePage(com.Name);
                    }
                    );
            }

            switch (com.Name)
            {
                case "FirstPage":
                    PagerSource.GetFirstPageAsync(goPageAction, null);
                    break;
                case "PreviousPage":
                    PagerSource.GetPrevPageAsync(goPageAction, null);
                    break;
                case "NextPage":
                    PagerSource.GetNextPageAsync(goPageAction, null);
                    break;
                case "LastPage":
                    PagerSource.GetLastPageAsync(goPageAction, null);
                    break;
                // Only a boxed int parameter is honoured. With a known page count the target must
                // lie in 1..Pages (Pages 10 and p 12 is ignored); with an unknown count any
                // positive page is requested.
                case "GoToPage":
                    if (e.Parameter is int)
                    {
                        int p = (int)e.Parameter;
                        if (PagerSource.PagedData.Pages != System.Int32.MaxValue)
                        {
                            if (p > 0 && p <= PagerSource.PagedData.Pages)
                            {
                                PagerSource.GetPageAsync((int)e.Parameter, goPageAction, null);
                            }
                        }
                        else if (p > 0)
                        {
                            PagerSource.GetPageAsync(p, goPageAction, null);
                        }
                    }
                    break;
                // Resets the label/counter pair before reloading the current page.
                case "Refresh":
                    this.HideRowCount();
                    PagerSource.GetPageAsync(PagerSource.PagedData.Page, goPageAction, null);
                    break;
            }
        }

        /// <summary>
        /// Every command is disabled after Dispose or while there is no source or no PagedData.
        /// GoToPage has no case of its own, so it stays enabled whenever data exists.
        /// </summary>
        void cb_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            if (mDisposed)
            {
                e.CanExecute = false;
                return;
            }

            e.CanExecute = (this.PagerSource != null && this.PagerSource.PagedData != null);

            if (e.CanExecute)
            {
                // Holding Shift disables the four move commands, so shifted
                // Home/End/PageUp/PageDown are not taken as paging.
                Boolean hasShift = (Keyboard.Modifiers & ModifierKeys.Shift) == ModifierKeys.Shift;

                switch (((RoutedCommand)e.Command).Name)
                {
                    case "FirstPage":
                        e.CanExecute = (PagerSource.PagedData.Page != 1) && !hasShift;
                        break;
                    case "PreviousPage":
                        e.CanExecute = (PagerSource.PagedData.Page > 1) && !hasShift;
                        break;
                    case "NextPage":
                        // While Pages is Int32.MaxValue this stays true for any real page, letting
                        // the user page forward until an empty page reveals the end.
                        e.CanExecute = (PagerSource.PagedData.Page < PagerSource.PagedData.Pages) && !hasShift;
                        break;
                    case "LastPage":
                        e.CanExecute = (PagerSource.PagedData.Page != PagerSource.PagedData.Pages) && !hasShift;
                        break;
                    case "Refresh":
                        e.CanExecute = true;
                        break;
                }
            }
        }

        /// <summary>
        /// Filters keys in the page text box so that, besides digits, only editing and caret keys
        /// reach it.
        /// </summary>
        void mPartPage_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Digit keys are left unhandled so they are typed into the box.
            if ((e.Key >= Key.NumPad0 && e.Key <= Key.NumPad9) || (e.Key >= Key.D0 && e.Key <= Key.D9) || mDisposed)
            {
                return;
            }

            // Without Shift, Enter commits the typed page and the paging keys run their commands
            // with the text box as target, from where they reach this control's bindings.
            if ((Keyboard.Modifiers & ModifierKeys.Shift) != ModifierKeys.Shift)
            {
                switch (e.Key)
                {
                    case Key.Enter:
                        this.ChangePage();
                        e.Handled = true;
                        break;
                    case Key.Home:
                        System.Windows.Input.NavigationCommands.FirstPage.Execute(null, this.mPartPage);
                        e.Handled = true;
                        break;
                    case Key.Prior:
                        System.Windows.Input.NavigationCommands.PreviousPage.Execute(null, this.mPartPage);
                        e.Handled = true;
                        break;
                    case Key.Next:
                        System.Windows.Input.NavigationCommands.NextPage.Execute(null, this.mPartPage);
                        e.Handled = true;
                        break;
                    case Key.End:
                        System.Windows.Input.NavigationCommands.LastPage.Execute(null, this.mPartPage);
                        e.Handled = true;
                        break;
                }
            }

            // Cancel, Delete and Backspace reach the text box for editing.
            if (e.Key == Key.Cancel || e.Key == Key.Delete || e.Key == Key.Back)
            {
                return;
            }
            // Caret movement is allowed. Home and End get here unhandled only with Shift held, so
            // they then extend the selection.
            if (e.Key == Key.Left || e.Key == Key.Right || e.Key == Key.NumPad4 || e.Key == Key.NumPad6 ||
                e.Key == Key.Home || e.Key == Key.End)
            {
                return;
            }
            // Every other key is swallowed.
            e.Handled = true;
        }

        /// <summary>
        /// True when the trimmed text parses to a page in 1..Pages; with Pages at Int32.MaxValue,
        /// any positive number passes.
        /// </summary>
        bool IsValidPageNumber(string text)
        {
            // IsMatch is not anchored, so this only checks that a digit appears somewhere;
            // Int32.TryParse does the real validation.
            string RegexPattern = @"\s*\d+";
            if (Regex.IsMatch(text.Trim(), RegexPattern, RegexOptions.IgnoreCase))
            {
                int pageNum = 0;
                if (Int32.TryParse(text.Trim(), out pageNum) && this.PagerSource != null && pageNum <= this.PagerSource.PagedData.Pages && pageNum >= 1)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Leaving the box commits the typed page the same way Enter does.
        /// </summary>
        void mPartPage_LostFocus(object sender, RoutedEventArgs e)
        {
            this.ChangePage();
        }

        /// <summary>
        /// Commits the text box. Text with no digit is left as typed. Otherwise a valid new page
        /// runs GoToPage.
        /// </summary>
        private void ChangePage()
        {
            if (this.mPartPage != null && this.mPartPage.Text.Length > 0 && this.PagerSource != null && this.PagerSource.PagedData != null && !mDisposed)
            {
                string RegexPattern = @"\s*\d+";
                if (Regex.IsMatch(this.mPartPage.Text.Trim(), RegexPattern, RegexOptions.IgnoreCase))
                {
                    int p = 0;
                    string pageStr = this.mPartPage.Text.Trim();

                    // With Pages 10 and current page 2, "7" runs GoToPage 7, while "12" or "2"
                    // fall through and restore "2". With an unknown page count only the lower
                    // bound and a change of page are checked.
                    if (PagerSource.PagedData.Pages != System.Int32.MaxValue)
                    {
                        if (Int32.TryParse(pageStr, out p) && p >= 1 && p <= PagerSource.PagedData.Pages && PagerSource.PagedData.Page != p)
                        {
                            if (p > 0)
                            {
                                System.Windows.Input.NavigationCommands.GoToPage.Execute(p, this.mPartPage);

                                return;
                            }
                        }
                    }
                    else if (Int32.TryParse(pageStr, out p) && p >= 1 && PagerSource.PagedData.Page != p)
                    {
                        System.Windows.Input.NavigationCommands.GoToPage.Execute(p, this.mPartPage);

                        return;
                    }

                    // ripristina il valore corrente
                    if (this.PagerSource != null && this.PagerSource.PagedData != null)
                    {
                        // Text is restored from the current page and selected, so the next digits
                        // replace it.
                        this.mPartPage.Text = this.PagerSource.PagedData.Page.ToString();
                        this.mPartPage.SelectAll();
                    }
                }
            }
        }

        /// <summary>
        /// Focus given to the pager itself is passed on to the page text box, with its text
        /// selected.
        /// </summary>
        protected override void OnGotFocus(RoutedEventArgs e)
        {
            base.OnGotFocus(e);

            if (this.mPartPage != null)
            {
                this.mPartPage.Focus();
                this.mPartPage.SelectAll();
            }

            EnsureVisualState();
        }

        /// <summary>
        /// A press inside the text box's horizontal span, with no text selected and the pager not
        /// focused, focuses the box and selects all instead of placing the caret. Handling the
        /// event stops it there.
        /// </summary>
        protected override void OnPreviewMouseDown(MouseButtonEventArgs e)
        {
            base.OnPreviewMouseDown(e);

            if (this.mPartPage != null && !WpfUtility.IsDesignMode(this) && !mDisposed)
            {
                // Only X is compared, so the vertical position of the press is not checked.
                Point p = e.GetPosition(this.mPartPage);
                if (p.X >= 0 && p.X <= this.mPartPage.ActualWidth && this.mPartPage.SelectedText.Length == 0 && !IsFocused)
                {
                    this.mPartPage.Focus();
                    this.mPartPage.SelectAll();
                    e.Handled = true;
                }
            }
        }

        #region Resources
        /// <summary>
        /// Checked by the command and input handlers so they stop acting once Dispose has run.
        /// </summary>
        bool mDisposed = false;
        /// <summary>
        /// Only the first call does work. It detaches this control's handlers, lets the buttons
        /// dispose if they can, clears bindings and command bindings, drops the source and removes
        /// the template.
        /// </summary>
        public void Dispose()
        {
            if (mDisposed)
            {
                return;
            }
            mDisposed = true;

            // These handlers are detached before the field is nulled, because they were attached
            // in OnApplyTemplate.
            if (this.mPartPage != null)
            {
                this.mPartPage.LostFocus -= this.mPartPage_LostFocus;
                this.mPartPage.PreviewKeyDown -= this.mPartPage_PreviewKeyDown;
            }
            this.mPartPage = null;


            if (this.mPartBtnFirst != null)
            {
                this.mPartBtnFirst.DisposeIfPossible();
                this.mPartBtnFirst = null;
            }
            if (this.mPartBtnPrevious != null)
            {
                this.mPartBtnPrevious.DisposeIfPossible();
                this.mPartBtnPrevious = null;
            }
            if (this.mPartBtnNext != null)
            {
                this.mPartBtnNext.DisposeIfPossible();
                this.mPartBtnNext = null;
            }
            if (this.mPartBtnLast != null)
            {
                this.mPartBtnLast.DisposeIfPossible();
                this.mPartBtnLast = null;
            }

            if (this.mPartRowCount != null)
            {
                this.mPartRowCount.PreviewMouseLeftButtonUp -= this.partRowCounter_PreviewMouseLeftButtonUp;
                this.mPartRowCount = null;
            }

            BindingOperations.ClearAllBindings(this);

            // Each binding's handlers are removed before the collection is cleared.
            foreach (CommandBinding cb in this.CommandBindings)
            {
                cb.Executed -= this.cb_Executed;
                cb.CanExecute -= this.cb_CanExecute;
            }
            this.CommandBindings.Clear();

            WpfUtility.VisualTreeRemoveAllEventHandlers(this);
            // Goes through the setter. The refresh it dispatches finds a null source and does
            // nothing.
            this.PagerSource = null;
            this.Template = null;
        }


        /// <summary>
        /// Applies the shared font settings to the control; called from OnInitialized, after
        /// base.OnInitialized.
        /// </summary>
        private void InitResources()
        {
            WpfUtility.InitFontProperties(this);
        }

        /// <summary>
        /// Returns early until the control is initialized and all nine template parts exist. In
        /// design mode fixed colours and heights are used; otherwise themed resources are used.
        /// </summary>
        private void EnsureVisualState()
        {
            if ((this.IsInitialized == false) ||
                this.mPartPage == null || this.mPageLabel == null || this.mPartBounds == null || 
                this.mPartRowLabel == null || this.mPartBtnFirst == null || this.mPartBtnNext == null || this.mPartBtnPrevious == null || this.mPartBtnLast == null ||
                this.mPartRowCount == null)
            {
                return;
            }

            if (WpfUtility.IsDesignMode(this))
            {
                this.mPartBounds.Background = System.Windows.Media.Brushes.Transparent;
                this.mPartPage.Background = System.Windows.Media.Brushes.White;
                this.mPartPage.BorderBrush = new SolidColorBrush(System.Windows.Media.Color.FromRgb(53, 89, 126));

                this.mPageLabel.MinHeight = 18;
                this.mPartRowCount.MinHeight = 18;
            }
            else
            {
                // A markup Background overrides the themed pager background only on the outer
                // border.
                this.mPartBounds.Background = this.mXamlBackground ?? Core.ControlTheme.ThemedResources.PagerBackground;
                this.mPartPage.Background = Core.ControlTheme.ThemedResources.ControlBackground;
                this.mPartPage.BorderBrush = Core.ControlTheme.ThemedResources.PagerIconColor;

                this.mPageLabel.MinHeight = Core.ControlTheme.ThemedResources.ContentHeight;
                this.mPartRowCount.MinHeight = Core.ControlTheme.ThemedResources.ContentHeight;
            }

            EnsureForeground();
        }

        /// <summary>
        /// A markup Foreground is used for the page label, the row label, the counter and the icon
        /// brush; otherwise the themed pager icon colour is used. The page text box always takes
        /// the themed font colour.
        /// </summary>
        private void EnsureForeground()
        {
            if (WpfUtility.IsDesignMode(this))
            {
                if (this.mPageLabel != null)
                {
                    this.mPageLabel.Foreground = new SolidColorBrush(System.Windows.Media.Color.FromRgb(53, 89, 126));
                    this.mPageLabel.FontSize = 16;
                }
                if (this.mPartPage != null)
                {
                    this.mPartPage.Foreground = System.Windows.Media.Brushes.Black;
                }
                if (this.mPartRowLabel != null)
                {
                    this.mPartRowLabel.Foreground = new SolidColorBrush(System.Windows.Media.Color.FromRgb(53, 89, 126));
                }
                if (this.mPartRowCount != null)
                {
                    this.mPartRowCount.FontSize = 16;
                    this.mPartRowCount.Foreground = new SolidColorBrush(System.Windows.Media.Color.FromRgb(53, 89, 126));
                }

                ImageIconElement.SetIconBrush(this, new SolidColorBrush(System.Windows.Media.Color.FromRgb(53, 89, 126)));
            }
            else
            {
                if (this.mPageLabel != null)
                {
                    // Labels are drawn two points larger than the themed font size.
                    this.mPageLabel.Foreground = this.mXamlForeground ?? Core.ControlTheme.ThemedResources.PagerIconColor;
                    this.mPageLabel.FontSize = Core.ControlTheme.ThemedResources.FontSize + 2;
                }
                if (this.mPartPage != null)
                {
                    this.mPartPage.Foreground = Core.ControlTheme.ThemedResources.FontColor;
                }
                if (this.mPartRowLabel != null)
                {
                    this.mPartRowLabel.Foreground = this.mXamlForeground ?? Core.ControlTheme.ThemedResources.PagerIconColor;
                }
                if (this.mPartRowCount != null)
                {
                    this.mPartRowCount.FontSize = Core.ControlTheme.ThemedResources.FontSize + 2;
                    this.mPartRowCount.Foreground = this.mXamlForeground ?? Core.ControlTheme.ThemedResources.PagerIconColor;
                }

                ImageIconElement.SetIconBrush(this, this.mXamlForeground ?? Core.ControlTheme.ThemedResources.PagerIconColor);
            }
        }

        /// <summary>
        /// Change callback registered in the static constructor; it re-applies the enabled state to
        /// the template parts.
        /// </summary>
        private static void OnIsEnabledPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ListViewPager pager = (ListViewPager)d;
            pager.EnsureIsEnabled();
        }

        /// <summary>
        /// Copies IsEnabled to the page box and the four buttons; the row label and counter are
        /// left as they are.
        /// </summary>
        private void EnsureIsEnabled()
        {
            if (this.mPartPage != null)
            {
                this.mPartPage.IsEnabled = this.IsEnabled;
            }

            if (this.mPartBtnFirst != null)
            {
                this.mPartBtnFirst.IsEnabled = this.IsEnabled;
            }
            if (this.mPartBtnPrevious != null)
            {
                this.mPartBtnPrevious.IsEnabled = this.IsEnabled;
            }
            if (this.mPartBtnNext != null)
            {
                this.mPartBtnNext.IsEnabled = this.IsEnabled;
            }
            if (this.mPartBtnLast != null)
            {
                this.mPartBtnLast.IsEnabled = this.IsEnabled;
            }

            EnsureVisualState();
        }
        #endregion

        /// <summary>
        /// Nasconde il counter delle righe
        /// </summary>
        private void HideRowCount()
        {
            // Restores the starting layout: the total hidden and the clickable counter shown, so a
            // later click fetches the count again.
            if (this.mPartRowLabel != null)
            {
                this.mPartRowLabel.Visibility = Visibility.Collapsed;
            }
            if (this.mPartRowCount != null)
            {
                this.mPartRowCount.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Internal entry point to HideRowCount, also used by UpdatePageNumber when a total is
        /// still unknown.
        /// </summary>
        internal void HideRowsNumber()
        {
            this.HideRowCount();
        }
    }
}
