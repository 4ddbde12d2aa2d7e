/*
 * Shows a filterable, sortable list of templates with tabs for all, company, personal and
 * per-category views, a search box and a big/small item toggle. Assigning Templates rebuilds both
 * the list, as a fresh observable copy, and the tab set. Once the list has generated its item
 * containers, a filter and a name sort are attached to its default collection view through the
 * dispatcher. From then on, tab changes and searches only refresh that view, which reruns
 * FilterItem for each item, and Dispose detaches the handlers and clears Templates.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.WPF;

namespace Pellarex.EstroAF.WPF.Core
{
    /// <summary>
    /// Interaction logic for SelectTemplateUC.xaml
    /// </summary>
    public partial class SelectTemplateUC : UserControl, IDisposable
    {
        /// <summary>
        /// Copy of Templates bound to the list; RefreshTemplates replaces it, so the collection
        /// view and its filter belong to whichever copy is current.
        /// </summary>
        private ObservableCollection<TemplateEntity> mFilteredTemplates = new ObservableCollection<TemplateEntity>();

        public static readonly DependencyProperty TemplatesProperty =
           DependencyProperty.Register("Templates", typeof(IEnumerable<TemplateEntity>), typeof(SelectTemplateUC),
               new PropertyMetadata(null, OnTemplatesPropertyChanged));

        /// <summary>
        /// Runs on each change of Templates, including the constructor's empty list and the null
        /// set in Dispose, and rebuilds the list items and the filter tabs.
        /// </summary>
        static void OnTemplatesPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            SelectTemplateUC selectTemplate = (SelectTemplateUC)d;
            selectTemplate.RefreshTemplates();
            selectTemplate.EnsureTemplateHeaders();
        }

        public IEnumerable<TemplateEntity> Templates
        {
            get { return (IEnumerable<TemplateEntity>)GetValue(TemplatesProperty); }
            set { SetValue(TemplatesProperty, value); }
        }

        public SelectTemplateUC()
        {
            InitializeComponent();
            // Set after InitializeComponent because the change callback touches lstTemplates and
            // tabHeaders, which exist only once the XAML is loaded.
            Templates = new List<TemplateEntity>();
        }

        /// <summary>
        /// Rebinds the list to a new copy of Templates; with null Templates it only detaches the
        /// status handler. The status handler is attached again before rebinding so the new copy
        /// gets its filter and sort once its containers are generated.
        /// </summary>
        public void RefreshTemplates()
        {
            lstTemplates.ItemContainerGenerator.StatusChanged -= ItemContainerGenerator_StatusChanged;
            if (Templates != null)
            {
                lstTemplates.ItemContainerGenerator.StatusChanged += ItemContainerGenerator_StatusChanged;
                mFilteredTemplates = new ObservableCollection<TemplateEntity>(Templates);
                // A one-shot handler marks the selection change caused by rebinding or clearing
                // the selection as handled, so routed listeners that skip handled events, such as
                // TemplatePopup, do not treat it as a user choice; it is removed again in case no
                // change fired.
                lstTemplates.SelectionChanged += LstTemplates_BlockSelectionChanged;
                lstTemplates.ItemsSource = mFilteredTemplates;
                lstTemplates.SelectedIndex = -1;
                lstTemplates.SelectionChanged -= LstTemplates_BlockSelectionChanged;
            }
        }

        /// <summary>
        /// Removes itself on its first call, so only the first selection change after rebinding is
        /// suppressed.
        /// </summary>
        private void LstTemplates_BlockSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            lstTemplates.SelectionChanged -= LstTemplates_BlockSelectionChanged;
            e.Handled = true;
        }

        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);

            // Handlers are wired only at run time, while the visual state below is applied in
            // design mode too.
            if (!WpfUtility.IsDesignMode(this))
            {
                lstTemplates.ItemContainerGenerator.StatusChanged += ItemContainerGenerator_StatusChanged;
                lstTemplates.ItemsSource = mFilteredTemplates;
                lstTemplates.SelectedIndex = -1;
                searchCtrl.Search += SearchCtrl_Search;
                tabHeaders.SelectionChanged += TabHeaders_SelectionChanged;
                btnBigItem.Click += BtnBigItem_Click;
                btnSmallItem.Click += BtnSmallItem_Click;
            }
            EnsureVisualState();
        }

        /// <summary>
        /// The two item-size buttons act as a pair: clicking one unchecks the other and switches
        /// the list's view type.
        /// </summary>
        private void BtnSmallItem_Click(object sender, RoutedEventArgs e)
        {
            btnBigItem.IsChecked = false;
            lstTemplates.ViewType = ViewType.SmallItems;
        }

        private void BtnBigItem_Click(object sender, RoutedEventArgs e)
        {
            btnSmallItem.IsChecked = false;
            lstTemplates.ViewType = ViewType.BigItems;
        }

        /// <summary>
        /// Rebuilds the filter tabs from the current Templates whenever the control template is
        /// applied.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            EnsureTemplateHeaders();
        }

        /// <summary>
        /// Waits for ContainersGenerated, then unsubscribes so the view setup runs once per
        /// binding, and defers that setup through the dispatcher.
        /// </summary>
        private void ItemContainerGenerator_StatusChanged(object sender, EventArgs e)
        {
            if (lstTemplates.ItemContainerGenerator.Status == System.Windows.Controls.Primitives.GeneratorStatus.ContainersGenerated)
            {
                lstTemplates.ItemContainerGenerator.StatusChanged -= ItemContainerGenerator_StatusChanged;

                DispatcherExt.SafeBeginInvoke(Dispatcher, InitializeTemplatesView);
            }
        }

        /// <summary>
        /// Sets the filter and sort on the default view of the current ItemsSource; the filter
        /// casts each item to TemplateEntity and the sort uses a property named Name.
        /// </summary>
        private void InitializeTemplatesView()
        {
            ICollectionView collectionView = CollectionViewSource.GetDefaultView(lstTemplates.ItemsSource);
            collectionView.Filter = new Predicate<object>(x=>FilterItem((TemplateEntity)x));

            // Clearing first keeps a single sort description when this runs again for the same
            // view.
            collectionView.SortDescriptions.Clear();
            collectionView.SortDescriptions.Add(new SortDescription("Name", ListSortDirection.Ascending));
        }

        private void TabHeaders_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Ignores changes that leave no tab selected, such as when the tab source is replaced.
            if ((TemplateFilterType)(tabHeaders.SelectedItem) == null) return;
            RefreshTemplatesView();
        }

        private void SearchCtrl_Search(object sender, RoutedEventArgs arg)
        {
            RefreshTemplatesView();
        }

        private void RefreshTemplatesView()
        {
            // Refresh reruns FilterItem for each template; GetDefaultView returns null when the
            // list has no ItemsSource, hence the null check.
            CollectionViewSource.GetDefaultView(lstTemplates.ItemsSource)?.Refresh();
        }

        /// <summary>
        /// Without a selected tab every template passes. A template with no User counts as a
        /// company template, and User is matched to the current user case-insensitively through
        /// ToLower. All shows company templates plus the user's own, Company only those without a
        /// User, User only the user's, and Category those whose Category equals the tab text. With
        /// search text the same rule also requires the template name to contain that text ignoring
        /// case, so searching "fatt" keeps a company template named "Fattura A" under All or
        /// Company.
        /// </summary>
        private bool FilterItem(TemplateEntity entity)
        {
            TemplateFilterType filtroSeleccionado = (TemplateFilterType)tabHeaders.SelectedItem;
            if (filtroSeleccionado == null) return true;

            if (string.IsNullOrEmpty(searchCtrl.Text))
            {
                if (filtroSeleccionado.FilterType == TemplateFilterTypeEnum.All)
                    return string.IsNullOrEmpty(entity.User) || (!string.IsNullOrEmpty(entity.User) && entity.User.ToLower() == UserContext.Current.User.ToLower());
                else
                {
                    switch (filtroSeleccionado.FilterType)
                    {
                        case TemplateFilterTypeEnum.Company:
                            return string.IsNullOrEmpty(entity.User);
                        case TemplateFilterTypeEnum.User:
                            return !string.IsNullOrEmpty(entity.User) && entity.User.ToLower() == UserContext.Current.User.ToLower();
                        case TemplateFilterTypeEnum.Category:
                            return entity.Category == filtroSeleccionado.Text;
                        // Filter types not handled in this switch let every template through.
                        default:
                            return true;
                    }
                }
            }
            else
            {
                if (filtroSeleccionado.FilterType == TemplateFilterTypeEnum.All)
                    return (string.IsNullOrEmpty(entity.User) && entity.TemplateName.ToLower().Contains(searchCtrl.Text.ToLower()))
                        || (!string.IsNullOrEmpty(entity.User) && entity.User.ToLower() == UserContext.Current.User.ToLower() && entity.TemplateName.ToLower().Contains(searchCtrl.Text.ToLower()));
                else
                {
                    switch (filtroSeleccionado.FilterType)
                    {
                        case TemplateFilterTypeEnum.Company:
                            return string.IsNullOrEmpty(entity.User) && entity.TemplateName.ToLower().Contains(searchCtrl.Text.ToLower());
                        case TemplateFilterTypeEnum.User:
                            return !string.IsNullOrEmpty(entity.User) && entity.User.ToLower() == UserContext.Current.User.ToLower() && entity.TemplateName.ToLower().Contains(searchCtrl.Text.ToLower());
                        case TemplateFilterTypeEnum.Category:
                            return entity.Category == filtroSeleccionado.Text && entity.TemplateName.ToLower().Contains(searchCtrl.Text.ToLower());
                        default:
                            return true;
                    }
                }
            }
        }

        /// <summary>
        /// Uses fixed gray brushes in design mode and theme resources at run time; the foreground
        /// comes from the theme in both cases.
        /// </summary>
        private void EnsureVisualState()
        {
            if (WpfUtility.IsDesignMode(this))
            {
                border.Background = Brushes.WhiteSmoke;
                border.BorderBrush = Brushes.DarkGray;
            }
            else
            {
                border.Background = ControlTheme.ThemedResources.ApplicationBackground;
                border.BorderBrush = ControlTheme.ThemedResources.ApplicationBorder;

                lstTemplates.IconBrush = ControlTheme.ThemedResources.IconColorBlue;
                lstTemplates.BorderBrush = ControlTheme.ThemedResources.ControlBorder;
                lstTemplates.Background = ControlTheme.ThemedResources.ControlBackground;
                lstTemplates.BigFontSize = ControlTheme.ThemedResources.FontSize;
                lstTemplates.SmallFontSize = ControlTheme.ThemedResources.FontSize;
            }
            Foreground = ControlTheme.ThemedResources.FontColor;
        }

        /// <summary>
        /// With null Templates the tab source is cleared, leaving no filter tabs.
        /// </summary>
        private void EnsureTemplateHeaders()
        {
            if (Templates != null)
            {
                tabHeaders.ItemsSource = FetchFilterTypes(Templates);
            }
            else
            {
                tabHeaders.ItemsSource = null;
            }
        }

        /// <summary>
        /// Returns the three fixed tabs All, Company and User, followed by one Category tab per
        /// distinct category name in alphabetical order. Templates with a null or empty category
        /// share the empty key and that group is dropped. Example: categories B, A, null, A give
        /// groups B, A and empty, leaving tabs All, Company, User, A, B.
        /// </summary>
        private List<TemplateFilterType> FetchFilterTypes(IEnumerable<TemplateEntity> templateEntities)
        {
            List<TemplateFilterType> filterTypes = new List<TemplateFilterType>()
            {
                new TemplateFilterType { FilterType=TemplateFilterTypeEnum.All, Text = new TextItem("Tutti", -1).Text },
                new TemplateFilterType { FilterType=TemplateFilterTypeEnum.Company, Text = new TextItem("Aziendale", -1).Text },
                new TemplateFilterType { FilterType=TemplateFilterTypeEnum.User, Text = new TextItem("Personale", -1).Text }
            };

            if (templateEntities != null)
            {
                // Grouping uses the untrimmed category, while the tab text is the trimmed key.
                List<TemplateFilterType> categories = templateEntities.GroupBy(a => string.IsNullOrEmpty(a.Category) ? string.Empty : a.Category).Select(b =>
                    new TemplateFilterType { Text = b.Key.Trim(), FilterType = TemplateFilterTypeEnum.Category }).ToList();
                categories.RemoveAll(a => a.Text == string.Empty);
                categories = categories.OrderBy(a => a.Text).ToList();
                
                filterTypes.AddRange(categories);
            }
            
            return filterTypes;
        }

        #region IDisposable Support
        private bool disposedValue = false;

        /// <summary>
        /// Detaches the handlers wired in OnInitialized, clears bindings, then sets Templates to
        /// null, which through the change callback clears the tab source; a second call does
        /// nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    lstTemplates.ItemContainerGenerator.StatusChanged -= ItemContainerGenerator_StatusChanged;
                    searchCtrl.Search -= SearchCtrl_Search;
                    tabHeaders.SelectionChanged -= TabHeaders_SelectionChanged;
                    btnBigItem.Click -= BtnBigItem_Click;
                    btnSmallItem.Click -= BtnSmallItem_Click;
                    BindingOperations.ClearAllBindings(this);
                    this.VisualTreeRemoveAllEventHandlers();
                    Templates = null;
                }
                disposedValue = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
