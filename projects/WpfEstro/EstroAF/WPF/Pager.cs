/*
 * Builds a paging bar in code: the constructor creates four navigation buttons and a page text,
 * lays them in a horizontal panel and installs a template whose ContentPresenter shows that panel.
 * Each button click, and GoToPage, raises the bubbling PageChanged event with an action and a
 * page, and nothing here changes CurrentPage. Whenever CurrentPage or TotalNumberOfPage changes,
 * EnsureState recomputes the text and which buttons are enabled.
 */
using System.Windows;
using System.Windows.Controls;

namespace Pellarex.EstroAF.WPF
{
    /// <summary>
    /// First, previous, next and last page buttons with the "page / pages" text. The pager only
    /// asks for pages through PageChangedEvent; the owner loads the page and then sets CurrentPage
    /// and TotalNumberOfPage. A TotalNumberOfPage of -1 means the number of pages is not known.
    /// </summary>
    public class Pager : Control
    {
        /// <summary>
        /// Bubble routing lets a handler on any ancestor of the pager receive the page requests.
        /// </summary>
        public static readonly RoutedEvent PageChangedEvent = EventManager.RegisterRoutedEvent("PageChanged", RoutingStrategy.Bubble, typeof(PageChangedEventHandler), typeof(Pager));

        public static readonly DependencyProperty CurrentPageProperty = DependencyProperty.Register("CurrentPage", typeof(int), typeof(Pager),
            new FrameworkPropertyMetadata(1, OnPagesChanged));

        /// <summary>
        /// EnsureState treats any negative total as unknown, not only the default -1.
        /// </summary>
        public static readonly DependencyProperty TotalNumberOfPageProperty = DependencyProperty.Register("TotalNumberOfPage", typeof(int), typeof(Pager),
            new FrameworkPropertyMetadata(-1, OnPagesChanged));

        private readonly Button mBtnFirst;
        private readonly Button mBtnPrev;
        private readonly Button mBtnNext;
        private readonly Button mBtnLast;
        private readonly TextBlock mTbxPages;

        public Pager()
        {
            mBtnFirst = CreateButton("|<", PageChangedAction.First);
            mBtnPrev = CreateButton("<", PageChangedAction.Prev);
            mBtnNext = CreateButton(">", PageChangedAction.Next);
            mBtnLast = CreateButton(">|", PageChangedAction.Last);
            mTbxPages = new TextBlock { VerticalAlignment = VerticalAlignment.Center, Margin = new Thickness(6, 0, 6, 0) };

            var panel = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Center };
            panel.Children.Add(mBtnFirst);
            panel.Children.Add(mBtnPrev);
            panel.Children.Add(mTbxPages);
            panel.Children.Add(mBtnNext);
            panel.Children.Add(mBtnLast);

            // The template is one ContentPresenter whose content is the panel built above, so the
            // control shows its buttons without any theme style.
            var content = new FrameworkElementFactory(typeof(ContentPresenter));
            content.SetValue(ContentPresenter.ContentProperty, panel);
            this.Template = new ControlTemplate(typeof(Pager)) { VisualTree = content };
            // Called directly because OnPagesChanged does not fire for the defaults 1 and -1;
            // without it the text would start empty and every button enabled.
            EnsureState();
        }

        public event PageChangedEventHandler PageChanged
        {
            add { AddHandler(PageChangedEvent, value); }
            remove { RemoveHandler(PageChangedEvent, value); }
        }

        public int CurrentPage
        {
            get { return (int)GetValue(CurrentPageProperty); }
            set { SetValue(CurrentPageProperty, value); }
        }

        public int TotalNumberOfPage
        {
            get { return (int)GetValue(TotalNumberOfPageProperty); }
            set { SetValue(TotalNumberOfPageProperty, value); }
        }

        /// <summary>
        /// Asks for the given page.
        /// </summary>
        public void GoToPage(int page)
        {
            // Raises the same event as the buttons, with Action GoToPage and the requested page;
            // the page is not checked against TotalNumberOfPage.
            RaiseEvent(new PageChangedEventArg(PageChangedEvent) { Action = PageChangedAction.GoToPage, Page = page });
        }

        private Button CreateButton(string text, PageChangedAction action)
        {
            var button = new Button { Content = text, MinWidth = 24, Margin = new Thickness(2) };
            // The lambda captures action and reads CurrentPage when the click happens, so the
            // event carries the page shown at that moment, not the page being asked for.
            button.Click += (s, e) => RaiseEvent(new PageChangedEventArg(PageChangedEvent) { Action = action, Page = CurrentPage });
            return button;
        }

        private static void OnPagesChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((Pager)d).EnsureState();
        }

        private void EnsureState()
        {
            // Example: page 3 of 5 shows "3 / 5" with all four buttons enabled; page 5 of 5
            // disables next and last; with a total of -1 the text is just "3" and next and last
            // stay enabled because the end is not known. First and previous depend only on
            // CurrentPage being above 1.
            bool known = TotalNumberOfPage >= 0;
            mTbxPages.Text = known ? $"{CurrentPage} / {TotalNumberOfPage}" : CurrentPage.ToString();
            mBtnFirst.IsEnabled = CurrentPage > 1;
            mBtnPrev.IsEnabled = CurrentPage > 1;
            mBtnNext.IsEnabled = !known || CurrentPage < TotalNumberOfPage;
            mBtnLast.IsEnabled = !known || CurrentPage < TotalNumberOfPage;
        }
    }
}
