/*
 * Shows a filterable list of templates with a category picker, a name-search box and four template
 * commands: select, save, delete and make default. Init must run first: it stores the config and
 * the parent's command handlers, fills both lists through UIInitControls and binds the buttons'
 * routed commands. Category changes and search text both go through ApplyTemplateFilter, which
 * swaps the filter predicate on the list's default view. Select is handled here by passing the
 * selected template to the callback. The other commands go to the parent's handler, and their
 * enabled state is the parent's answer narrowed by per-user rules.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.WPF;

namespace Pellarex.EstroAF.WPF.Core
{
    /// <summary> 
    /// Interaction logic for UCTemplates.xaml  
    /// </summary>
    public partial class UCTemplates : UserControl, IDisposable, IUIApplicationMenuContent
    {
        /// <summary>
        /// Source of the template entities; read by UIInitControls, ReadCategories and
        /// ApplyTemplateFilter, so it must be set by Init before any of them run.
        /// </summary>
        private ITemplateConfig mConfig;
        /// <summary>
        /// Handler for every bound command except SelectTemplate; called without a null check and
        /// cleared in Dispose.
        /// </summary>
        private ExecutedRoutedEventHandler mParentCommandExecuted;
        /// <summary>
        /// Parent's can-execute handler; it is asked first, and UICommandCanExecute only narrows a
        /// true answer.
        /// </summary>
        private CanExecuteRoutedEventHandler mParentCommandCanExcecute;
        /// <summary>
        /// Receives the selected template (null if nothing is selected) when SelectTemplate
        /// executes.
        /// </summary>
        private Action<TemplateEntity> mSelectedTemplateCallback;

        public string SelectedTemplateName
        {
            get
            {
                // The selection is read inside a delegate passed to Dispatcher.SafeInvoke, and the
                // result is cast with as string, so any non-string result comes back as null.
                return this.Dispatcher.SafeInvoke(() =>
                {
                    var template = this.templateList.SelectedItem as TemplateEntity;
                    if (template != null)
                    {
                        return template.TemplateName;
                    }
                    else
                    {
                        return null;
                    }

                }) as string;
            }
        }

        public UCTemplates()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Read-only dependency property; only code holding this key can set it, which
        /// UIInitControls does on every refresh.
        /// </summary>
        public static readonly DependencyPropertyKey TemplateEntitiesKey =
            DependencyProperty.RegisterReadOnly("TemplateEntities", typeof(IEnumerable<TemplateEntity>), typeof(UCTemplates),
                                                new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsArrange));

        public static readonly DependencyProperty TemplateEntitiesProperty = UCTemplates.TemplateEntitiesKey.DependencyProperty;

        public IEnumerable<TemplateEntity> TemplateEntities => (IEnumerable<TemplateEntity>)this.GetValue(UCTemplates.TemplateEntitiesProperty);

        /// <summary>
        /// Holds the three fixed filter entries followed by the sorted categories from
        /// ReadCategories; set only through this key.
        /// </summary>
        public static readonly DependencyPropertyKey CategoriesKey =
            DependencyProperty.RegisterReadOnly("Categories", typeof(IEnumerable), typeof(UCTemplates),
                                                new FrameworkPropertyMetadata(null));
        public static readonly DependencyProperty CategoriesProperty = UCTemplates.CategoriesKey.DependencyProperty;

        public IEnumerable Categories => (IEnumerable)this.GetValue(UCTemplates.CategoriesProperty);

        /// <summary>
        /// OnInitialized
        /// </summary>
        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);
            // Runs after base initialization so the font settings apply to the XAML content that
            // InitializeComponent built.
            this.InitResources();
        }

        /// <summary>
        /// Inits the resources.
        /// </summary>
        private void InitResources()
        {
            WpfUtility.InitFontProperties(this);
        }

        /// <summary>
        /// Returns the action names of the four commands this control binds, always in the order
        /// select, save, delete, make default.
        /// </summary>
        public static List<string> GetActions()
        {
            return new List<string>(new string[] { EstroAppCommands.SelectTemplateCommand.GetActionFromCommand(), EstroAppCommands.SaveTemplateCommand.GetActionFromCommand(), EstroAppCommands.DeleteTemplateCommand.GetActionFromCommand(), EstroAppCommands.MakeDefaultTemplate.GetActionFromCommand() });
        }

        public void Init(ITemplateConfig config, ExecutedRoutedEventHandler commandExecuted,
                        CanExecuteRoutedEventHandler commandCanExcecute, Action<TemplateEntity> selectedTemplateCallback)
        {
            mConfig = config;
            mParentCommandExecuted = commandExecuted;
            mParentCommandCanExcecute = commandCanExcecute;
            mSelectedTemplateCallback = selectedTemplateCallback;
            // Runs before the buttons get their commands, so the lists are filled and a template
            // is selected when the bindings are first queried.
            this.UIInitControls();

            this.btnNew.ImageIcon = RibbonHelper.GetImageSource("SelectTemplate");
            this.btnSave.ImageIcon = RibbonHelper.GetImageSource("SaveTemplate");
            this.btnDelete.ImageIcon = RibbonHelper.GetImageSource("DeleteTemplate");
            this.btnMakeDefault.ImageIcon = RibbonHelper.GetImageSource("MakeDefaultTemplate");
            this.btnNew.Command = EstroAppCommands.SelectTemplateCommand;
            this.btnSave.Command = EstroAppCommands.SaveTemplateCommand;
            this.btnDelete.Command = EstroAppCommands.DeleteTemplateCommand;
            this.btnMakeDefault.Command = EstroAppCommands.MakeDefaultTemplate;

            // All four commands share the same two handlers, which tell the commands apart by
            // e.Command or by its action name.
            this.CommandBindings.Add(new CommandBinding(this.btnNew.Command, this.UITemplateCommandExecuted, this.UICommandCanExecute));
            this.CommandBindings.Add(new CommandBinding(this.btnSave.Command, this.UITemplateCommandExecuted, this.UICommandCanExecute));
            this.CommandBindings.Add(new CommandBinding(this.btnDelete.Command, this.UITemplateCommandExecuted, this.UICommandCanExecute));
            this.CommandBindings.Add(new CommandBinding(this.btnMakeDefault.Command, this.UITemplateCommandExecuted, this.UICommandCanExecute));

            this.Loaded += UCTemplates_Loaded;
        }

        /// <summary>
        /// Rebuilds the categories and the template list from mConfig and restores a selection; it
        /// is also the refresh path behind UpdateTemplateList.
        /// </summary>
        private void UIInitControls()
        {
            // Detached so that setting the initial category below does not run the
            // reset-and-filter handler.
            this.categoryList.SelectionChanged -= CategoryList_SelectionChanged;
            // The three fixed entries come before any category from ReadCategories, so
            // categories[0] is always the All filter.
            var categories = new List<TemplateFilterType> { new TemplateFilterType { FilterType = TemplateFilterTypeEnum.All, Text = new TextItem("Tutti").Text }
                                                          , new TemplateFilterType { FilterType = TemplateFilterTypeEnum.Company, Text = new TextItem("Aziendali").Text }
                                                          , new TemplateFilterType { FilterType = TemplateFilterTypeEnum.User, Text = new TextItem("Personali").Text } };
            categories.AddRange(this.ReadCategories());
            this.categoryList.SelectedItem = categories[0];
            this.categoryList.SelectionChanged += CategoryList_SelectionChanged;

            this.SetValue(UCTemplates.CategoriesKey, categories);

            // Detached and re-attached around the list refresh so repeated calls leave one
            // subscription.
            this.templateList.MouseDoubleClick -= this.TemplateList_MouseDoubleClick;
            this.templateList.SelectedIndex = -1;

            // The list gets a new collection copied from the config. A new collection has its own
            // default view, so a filter set by ApplyTemplateFilter on the previous one does not apply
            // to it.
            this.SetValue(UCTemplates.TemplateEntitiesKey, new ObservableCollection<TemplateEntity>(this.mConfig.Templates));
            this.ApplyTemplateFilter();
            // The new collection holds the same entity references as mConfig.Templates
            // (TemplateEntity is used with as, so it is a reference type), so an entity found
            // there can be selected in the list. The default template is tried first, then the
            // template named "Base", otherwise the selection stays null.
            this.templateList.SelectedItem = this.mConfig.Templates.FirstOrDefault(template => template.TemplateDefault);
            if (this.templateList.SelectedItem == null) { this.templateList.SelectedItem = this.mConfig.Templates.FirstOrDefault(template => template.TemplateName == "Base"); }

            this.templateList.MouseDoubleClick += this.TemplateList_MouseDoubleClick;

            this.txtFilterTemplate.TextChanged += txtFilterTemplate_TextChanged;

            // The toggle buttons start from the list's current ViewType instead of a fixed value.
            this.btnBigItem.IsChecked = this.templateList.ViewType == ViewType.BigItems;
            this.btnSmallItem.IsChecked = this.templateList.ViewType == ViewType.SmallItems;

            this.btnBigItem.Click += this.BtnBigItem_Click;
            this.btnSmallItem.Click += this.BtnSmallItem_Click;
        }

        /// <summary>
        /// Each size button unchecks the other, so at most one of the two appears checked.
        /// </summary>
        private void BtnSmallItem_Click(object sender, RoutedEventArgs e)
        {
            this.btnBigItem.IsChecked = false;
            this.templateList.ViewType = ViewType.SmallItems;
        }

        private void BtnBigItem_Click(object sender, RoutedEventArgs e)
        {
            this.btnSmallItem.IsChecked = false;
            this.templateList.ViewType = ViewType.BigItems;
        }

        /// <summary>
        /// Looks up the element named "imgDefaultTemplate" in the item's control template and
        /// paints each Path directly inside its Panel child with the theme font color. If the
        /// element is missing, is not a Viewbox, or its child is not a Panel, nothing changes.
        /// </summary>
        private void EnusureVisualOnDefaultTemplateIcon(SelectableListItem listItem)
        {
            var viewBox = listItem.Template.FindName("imgDefaultTemplate", listItem) as Viewbox;
            if (viewBox != null)
            {
                var panel = viewBox.Child as Panel;
                if (panel != null)
                {
                    foreach (var path in panel.Children.OfType<System.Windows.Shapes.Path>())
                    {
                        path.Fill = ControlTheme.ThemedResources.FontColor;
                    }
                }
            }
        }

        /// <summary>
        /// A double-click runs SelectTemplateCommand through its routed binding, which ends in
        /// UITemplateCommandExecuted.
        /// </summary>
        private void TemplateList_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            this.btnNew.Command.Execute(null);
        }

        private void CategoryList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Clearing the selection before the filter changes and then selecting index 0 leaves
            // the first item that passes the new filter selected.
            this.templateList.SelectedIndex = -1;
            this.ApplyTemplateFilter();
            this.templateList.SelectedIndex = 0;
        }

        private void UITemplateCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // Only selection is handled locally; save, delete and make default are passed on with
            // the same sender and arguments.
            if (e.Command == EstroAppCommands.SelectTemplateCommand)
            {
                var selTemplate = this.templateList.SelectedItem as TemplateEntity;
                this.mSelectedTemplateCallback(selTemplate);
            }
            else
            {
                this.mParentCommandExecuted(sender, e);
            }
        }

        private void UICommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // A hidden control disables all four commands, whatever the parent would answer.
            if (this.IsVisible)
            {
                // When the "IsConfigurator" entry is present in the user context and the tenant id
                // is not 1, every command is disabled before the parent is asked.
                if (UserContext.Current.GetData("IsConfigurator") != null && UserContextCore.Current.IdTenant != 1)
                {
                    e.CanExecute = false;
                    return;
                }

                // Action names such as "DeleteTemplate" come from the command, and the switch
                // below keys on them. SaveTemplate has no case, so the parent's answer stands for
                // it.
                var actionName = RibbonHelper.GetActionFromCommand(e.Command);
                this.mParentCommandCanExcecute(sender, e);
                if (e.CanExecute)
                {
                    var template = this.templateList.SelectedItem as TemplateEntity;
                    switch (actionName)
                    {
                        case "SelectTemplate":
                            e.CanExecute = this.templateList.SelectedItem != null;
                            break;
                        case "DeleteTemplate":
                            // A template with no User is treated as a company template and needs
                            // the superuser account or the CompanyTemplateAllow right. A personal
                            // template can be deleted only by its owner, compared
                            // case-insensitively, so owner "Alpha" matches current user "ALPHA".
                            if (template != null)
                                if (String.IsNullOrEmpty(template.User))
                                {
                                    e.CanExecute = UserContext.Current.User.ToLower().Equals("superuser") || UserContextCore.Current.UserSecurity.CompanyTemplateAllow;
                                }
                                else
                                {
                                    e.CanExecute = UserContext.Current.User.ToLower().Equals(template.User.ToLower());
                                }
                            else
                            {
                                e.CanExecute = false;
                            }
                            break;
                        case "MakeDefaultTemplate":
                            // Only a company template that is not already the default can be made
                            // default, and only with the same rights that delete requires.
                            if (template != null && String.IsNullOrEmpty(template.User) && !template.TemplateDefault)
                            {
                                e.CanExecute = UserContext.Current.User.ToLower().Equals("superuser") || UserContextCore.Current.UserSecurity.CompanyTemplateAllow;
                            }
                            else
                            {
                                e.CanExecute = false;
                            }
                            break;
                    }
                }
            }
            else
            {
                e.CanExecute = false;
            }
        }

        /// <summary>
        /// Search box gets focus on load so the user can type a filter right away.
        /// </summary>
        private void UCTemplates_Loaded(object sender, RoutedEventArgs e)
        {
            this.txtFilterTemplate.Focus();
        }

        /// <summary>
        /// Groups templates by category, with null treated as empty, then trims each key, drops
        /// empty results and sorts by text. For example, categories null, "" and "  " all trim to
        /// empty and are removed, while "Sales" yields one entry. Returns an empty list when
        /// Templates is null.
        /// </summary>
        private List<TemplateFilterType> ReadCategories()
        {
            var categorylist = new List<TemplateFilterType>();
            if (this.mConfig.Templates != null)
            {
                categorylist = this.mConfig.Templates
                                   .GroupBy(template => (String.IsNullOrEmpty(template.Category) ? String.Empty : template.Category))
                                   .Select(group => new TemplateFilterType { Text = group.Key.Trim(), FilterType = TemplateFilterTypeEnum.Category })
                                   .ToList<TemplateFilterType>();
                categorylist.RemoveAll(filterType => filterType.Text == String.Empty);
                categorylist = categorylist.OrderBy(filterType => filterType.Text).ToList<TemplateFilterType>();
            }
            return categorylist;
        }

        private void txtFilterTemplate_TextChanged(object sender, TextChangedEventArgs e)
        {
            this.templateList.SelectedIndex = -1;
            this.ApplyTemplateFilter();
            this.templateList.SelectedIndex = 0;
        }

        private void ApplyTemplateFilter()
        {
            // Filters the default view of whatever the list currently shows; with no ItemsSource
            // there is no view and nothing changes.
            var collection = CollectionViewSource.GetDefaultView(this.templateList.ItemsSource);
            if (collection == null)
                return;

            Predicate<object> filter = null;
            // With no Templates the current filter is left unchanged. Otherwise filter is always
            // replaced, including by null (show everything) for a filter type the switches do not
            // handle.
            if (this.mConfig.Templates != null)
            {
                var categoryFilter = this.categoryList.SelectedItem as TemplateFilterType;

                if (String.IsNullOrEmpty(this.txtFilterTemplate.Text))
                {
                    // All, or no category selected, shows company templates plus the current
                    // user's own templates. Other users' personal templates stay hidden.
                    if (categoryFilter == null || categoryFilter.FilterType == TemplateFilterTypeEnum.All)
                    {
                        filter = obj =>
                        {
                            var entity = (TemplateEntity)obj;
                            return (String.IsNullOrEmpty(entity.User))
                                    || (!String.IsNullOrEmpty(entity.User) && entity.User.ToLower() == UserContext.Current.User.ToLower());
                        };
                    }
                    else
                    {
                        switch (categoryFilter.FilterType)
                        {
                            case TemplateFilterTypeEnum.Company:
                                filter = obj =>
                                {
                                    var entity = (TemplateEntity)obj;
                                    return (String.IsNullOrEmpty(entity.User));
                                };
                                break;

                            case TemplateFilterTypeEnum.User:
                                filter = obj =>
                                {
                                    var entity = (TemplateEntity)obj;
                                    return (!String.IsNullOrEmpty(entity.User) && entity.User.ToLower() == UserContext.Current.User.ToLower());
                                };
                                break;

                            // Category matches the exact category text alone, with no check on the
                            // owning user.
                            case TemplateFilterTypeEnum.Category:
                                filter = obj =>
                                {
                                    var entity = (TemplateEntity)obj;
                                    return entity.Category == categoryFilter.Text;
                                };
                                break;
                        }
                    }
                }
                else
                {
                    // With search text, each branch adds a case-insensitive substring test on
                    // TemplateName. For example, "bas" keeps "Base". The text is read from the box
                    // each time an item is tested, while categoryFilter is captured when the
                    // predicate is built.
                    if (categoryFilter == null || categoryFilter.FilterType == TemplateFilterTypeEnum.All)
                    {
                        filter = obj =>
                        {
                            var entity = (TemplateEntity)obj;
                            return  (String.IsNullOrEmpty(entity.User) && entity.TemplateName.ToLower().Contains(this.txtFilterTemplate.Text.ToLower()))
                                    || (!String.IsNullOrEmpty(entity.User) && entity.User.ToLower() == UserContext.Current.User.ToLower() && entity.TemplateName.ToLower().Contains(this.txtFilterTemplate.Text.ToLower()));
                        };
                    }
                    else
                    {
                        switch (categoryFilter.FilterType)
                        {
                            case TemplateFilterTypeEnum.Company:
                                filter = obj =>
                                {
                                    var entity = (TemplateEntity)obj;
                                    return ((String.IsNullOrEmpty(entity.User) && entity.TemplateName.ToLower().Contains(this.txtFilterTemplate.Text.ToLower())));
                                };
                                break;

                            case TemplateFilterTypeEnum.User:
                                filter = obj =>
                                {
                                    var entity = (TemplateEntity)obj;
                                    return (!String.IsNullOrEmpty(entity.User) && entity.User.ToLower() == UserContext.Current.User.ToLower() && entity.TemplateName.ToLower().Contains(this.txtFilterTemplate.Text.ToLower()));
                                };
                                break;

                            case TemplateFilterTypeEnum.Category:
                                filter = obj =>
                                {
                                    var entity = (TemplateEntity)obj;
                                    return (entity.Category == categoryFilter.Text && entity.TemplateName.ToLower().Contains(this.txtFilterTemplate.Text.ToLower()));
                                };
                                break;
                        }
                    }
                }

                // Assigning Filter makes the view re-evaluate every item, so no separate Refresh
                // call is needed.
                collection.Filter = filter;
            }
        }

        /// <summary>
        /// Undoes the subscriptions and bindings made by Init and UIInitControls, drops the parent
        /// handlers and clears Content. The control is not meant to be shown again after this.
        /// </summary>
        public void Dispose()
        {
            this.Loaded -= UCTemplates_Loaded;

            this.categoryList.SelectionChanged -= CategoryList_SelectionChanged;
            this.categoryList.DisposeIfPossible();

            this.txtFilterTemplate.TextChanged -= txtFilterTemplate_TextChanged;
            this.txtFilterTemplate.DisposeIfPossible();

            this.CommandBindings.Clear();

            this.btnBigItem.Click -= this.BtnBigItem_Click;
            this.btnSmallItem.Click -= this.BtnSmallItem_Click;

            this.btnBigItem.DisposeIfPossible();
            this.btnSmallItem.DisposeIfPossible();

            this.templateList.MouseDoubleClick -= this.TemplateList_MouseDoubleClick;
            this.templateList.DisposeIfPossible();
            this.mParentCommandExecuted = null;
            this.mParentCommandCanExcecute = null;

            BindingOperations.ClearAllBindings(this);
            WpfUtility.VisualTreeRemoveAllEventHandlers(this);
            this.Content = null;
        }

        /// <summary>
        /// Used to refresh the lists from mConfig after templates have changed.
        /// </summary>
        internal void UpdateTemplateList()
        {
            this.UIInitControls();
        }

        /// <summary>
        /// Returns false without a user context. The superuser or the CompanyTemplateAllow right
        /// returns true even with nothing selected. Otherwise it returns true only when the
        /// selected template's owner matches the current user, compared case-insensitively.
        /// </summary>
        public bool CanDeleteTemplate()
        {
            if (UserContext.Current != null)
            {
                if (UserContext.Current.User.ToLower() == "superuser" || UserContextCore.Current.UserSecurity.CompanyTemplateAllow)
                {
                    return true;
                }
                else
                {
                    var template = this.templateList.SelectedItem as TemplateEntity;
                    return template != null &&
                            ((String.IsNullOrEmpty(template.User) && UserContext.Current.User.ToLower() == "superuser")
                            || (!String.IsNullOrEmpty(template.User) && UserContext.Current.User.ToLower() == template.User.ToLower()));
                }
            }
            return false;
        }

        protected override void OnRenderSizeChanged(SizeChangedInfo sizeInfo)
        {
            base.OnRenderSizeChanged(sizeInfo);
            // The list is capped at 90% of the control's width, e.g. 800 gives 720. A zero width
            // is skipped so MaxWidth never becomes 0.
            if (this.ActualWidth > 0)
            {
                double newWidth = this.ActualWidth * 0.9;
                this.templateList.MaxWidth = (newWidth);
            }
        }
        
        /// <summary>
        /// Called when this control becomes the active menu content; it moves focus to the control.
        /// </summary>
        void IUIApplicationMenuContent.Activate()
        {
            this.Focus();
        }

        /// <summary>
        /// Gives the same result as SelectedTemplateName by the same route: null when no
        /// TemplateEntity is selected.
        /// </summary>
        internal string GetSelectedTemplateName()
        {
            return this.Dispatcher.SafeInvoke(() =>
            {
                var template = this.templateList.SelectedItem as TemplateEntity;
                if (template != null)
                {
                    return template.TemplateName;
                }
                else
                {
                    return null;
                }

            }) as string;
        }
    }

    /// <summary>
    /// Entry in the category list. Text is what is shown and, for Category entries, the value
    /// matched against TemplateEntity.Category. FilterType chooses the predicate in
    /// ApplyTemplateFilter.
    /// </summary>
    public class TemplateFilterType
    {
        public string Text { get; set; }

        public TemplateFilterTypeEnum FilterType { get; set; }

        public TemplateFilterType() { }
    }
}
