/*
 * Draws one dashboard tile from the DashboardPartConfig in DataContext: a chart, a row list and an
 * optional detail list. OnApplyTemplate finds the PART_ elements and, for an enabled part, wires
 * their events and then shows either the add placeholder or calls ConfigurePart, which starts
 * LoadPartData. Data comes back through DashboardBehaviour callbacks and is applied inside
 * Dispatcher.SafeInvoke. Chart and list selections follow each other, and a 200 ms timer delays
 * the detail load after a chart selection. EnsureLayoutMode sets visibility and where the lists
 * sit, while MeasureOverride and ArrangeOverride size and place every part by hand.
 */
using Pellarex.EstroAF.ControlBehaviours;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.WPF.Core;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Threading;
using System.Xml;
using MenuItem = Pellarex.EstroAF.WPF.Core.MenuItem;
using TabControl = Pellarex.EstroAF.WPF.Core.TabControl;
using TabItem = Pellarex.EstroAF.WPF.Core.TabItem;
using Timer = System.Timers.Timer;
using Border = System.Windows.Controls.Border;

namespace Pellarex.EstroAF.WPF.Dashboard
{
    /// <summary>
    /// Implements IDisposable so the owner can unhook event handlers and dispose the child parts;
    /// the part fields below stay null until OnApplyTemplate looks them up.
    /// </summary>
    public class DashboardPartControl : Control, IDisposable
    {
        #region Fields

        /// <summary>
        /// Template parts, assigned in OnApplyTemplate by their PART_ name; each stays null when
        /// the template has no element of that name and type.
        /// </summary>
        private ToggleButton mPartOptions;
        private MenuItem mPartFullScreenButton;
        private InnerToggleButton mPartFilterButton;
        private MenuItem mPartRefreshButton;
        private MenuItem mPartDeleteButton;
        private BusyIndicator mPartBusyIndicator;
        private Shape mPartBounds;
        private Panel mPartChartPanel;
        private ESChart mPartChart;
        private Panel mPartToolbar;
        private Panel mPartFilterToolbarPanel;
        private TextBlock mPartFilterText;
        private TextBlock mPartTitle;
        private ESListView mPartValues;
        private ESListView mPartDetailValues;
        private Border mPartUndefinedDshPart;
        private TabControl mPartTabControl;
        private Grid mPartNotEnabled;
        /// <summary>
        /// True while the tile has no chart (empty Name, or after a delete); MeasureOverride,
        /// ArrangeOverride and EnsureLayoutMode then handle only the title, the bounds and the add
        /// placeholder.
        /// </summary>
        private bool mIsEmpty;
        /// <summary>
        /// Fetched from the behaviour in OnApplyTemplate; it supplies the token for every
        /// Dispatcher.SafeInvoke call through the CancellationToken property.
        /// </summary>
        private ContainerSettings mContainerSettings;
        /// <summary>
        /// 200 ms delay between a chart selection and the detail load; each new selection stops and
        /// restarts it, so several quick selections load the detail only once.
        /// </summary>
        private Timer mSelectionClickTimer = new Timer(200);
        private DashboardBehaviour mBehaviour;
        /// <summary>
        /// Themed background from resources, used when no Background was set on the control.
        /// </summary>
        private Brush mBackground;
        /// <summary>
        /// Background set on the control itself; when non-null it wins over mBackground in
        /// EnsureVisualState.
        /// </summary>
        private Brush mXamlBackground;
        private Brush mBorder;
        /// <summary>
        /// Title foreground, taken from the Font.Color resource.
        /// </summary>
        private Brush mAlternativeForeground;

        #endregion Fields

        #region Constructors

        /// <summary>
        /// Makes this type an extra owner of StackPanel.OrientationProperty with Horizontal as
        /// default, and hooks Background changes so a brush set later still reaches the bounds
        /// shape and the chart.
        /// </summary>
        static DashboardPartControl()
        {
            OrientationProperty = StackPanel.OrientationProperty.AddOwner(typeof(DashboardPartControl), new FrameworkPropertyMetadata(Orientation.Horizontal));

            Control.BackgroundProperty.OverrideMetadata(typeof(DashboardPartControl), new FrameworkPropertyMetadata(null, OnBackgroundPropertyChanged));
        }

        public DashboardPartControl()
        {
            // Lets the default style keyed on this type supply the template whose PART_ elements
            // OnApplyTemplate looks up.
            DefaultStyleKey = typeof(DashboardPartControl);

            Focusable = false;

            // Margin between the tile edge and its parts and between parts; the layout arithmetic
            // uses it in multiples of 2, 3 and 4.
            Spacing = 8;
        }

        #endregion Constructors

        #region Private properties

        /// <summary>
        /// Until OnApplyTemplate has fetched container settings, and always in design mode, this
        /// falls back to CancellationToken.None, so queued dispatcher work cannot be cancelled.
        /// </summary>
        private CancellationToken CancellationToken
        {
            get
            {
                return (mContainerSettings != null) ? mContainerSettings.CancellationToken : CancellationToken.None;
            }
        }

        #endregion Private properties

        #region Internal properties

        /// <summary>
        /// Owning presenter, used for full screen switching, opening linked cards, messages and
        /// reading the dashboard config.
        /// </summary>
        internal DashboardPresenter Presenter { get; set; }

        private PartLayoutMode mLayoutMode;
        /// <summary>
        /// Assigning a different mode reapplies visibility and list placement through
        /// EnsureLayoutMode; assigning the same value does nothing. No measure pass is triggered
        /// here.
        /// </summary>
        internal PartLayoutMode LayoutMode
        {
            get
            {
                return mLayoutMode;
            }
            set
            {
                if (mLayoutMode != value)
                {
                    mLayoutMode = value;

                    EnsureLayoutMode();
                }
            }
        }

        /// <summary>
        /// Filter parameters picked through the filter button; null until the user picks one, and
        /// passed on every LoadPartData call.
        /// </summary>
        private DataParameters Filters { get; set; }

        private double Spacing { get; set; }

        #endregion Internal properties

        #region Public properties

        public static readonly DependencyProperty OrientationProperty;
        public Orientation Orientation
        {
            get
            {
                return (Orientation)GetValue(OrientationProperty);
            }
            set
            {
                SetValue(OrientationProperty, value);
            }
        }

        #endregion Public properties

        #region Protected events handler

        /// <summary>
        /// Stores the new brush (null when cleared or not a Brush) and repaints; with null,
        /// EnsureVisualState falls back to the themed mBackground.
        /// </summary>
        private static void OnBackgroundPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            DashboardPartControl polygonEditorControl = (DashboardPartControl)d;

            polygonEditorControl.mXamlBackground = e.NewValue as Brush;

            polygonEditorControl.EnsureVisualState();
        }

        /// <summary>
        /// Captures a Background already set in XAML before the template is applied, and creates
        /// the behaviour here because OnApplyTemplate and the handlers use it. The timer handler is
        /// attached only at run time, so a designer never starts detail loads.
        /// </summary>
        protected override void OnInitialized(EventArgs e)
        {
            mXamlBackground = Background;
            mBehaviour = new DashboardBehaviour();
            base.OnInitialized(e);

            // Reads the themed brushes and font settings once; EnsureVisualState applies them
            // later.
            InitResources();

            if (!WpfUtility.IsDesignMode(this))
            {
                mSelectionClickTimer.Elapsed += SelecionClickTimer_Elapsed;
            }
        }

        /// <summary>
        /// Each FindName result is cast with as, so a missing or differently typed element leaves
        /// its field null; the event wiring below checks each field before use.
        /// </summary>
        public override void OnApplyTemplate()
        {
            mPartOptions = this.Template.FindName("PART_Options", this) as ToggleButton;
            mPartFullScreenButton = this.Template.FindName("PART_FullscreenButton", this) as MenuItem;
            mPartFilterButton = this.Template.FindName("PART_FilterButton", this) as InnerToggleButton;
            mPartRefreshButton = this.Template.FindName("PART_RefreshButton", this) as MenuItem;
            mPartDeleteButton = this.Template.FindName("PART_DeleteButton", this) as MenuItem;
            mPartFilterToolbarPanel = this.Template.FindName("PART_FilterToolbar", this) as Panel;
            mPartFilterText = this.Template.FindName("PART_FilterText", this) as TextBlock;
            mPartBounds = this.Template.FindName("PART_RectangleBounds", this) as Shape;
            mPartChartPanel = this.Template.FindName("PART_ChartPanel", this) as Panel;
            mPartChart = this.Template.FindName("PART_Chart", this) as ESChart;
            mPartValues = this.Template.FindName("PART_Values", this) as ESListView;
            mPartDetailValues = this.Template.FindName("PART_DetailValues", this) as ESListView;
            mPartToolbar = this.Template.FindName("PART_Toolbar", this) as Panel;
            mPartBusyIndicator = this.Template.FindName("PART_BusyIndicator", this) as BusyIndicator;
            mPartTitle = this.Template.FindName("PART_Title", this) as TextBlock;
            mPartUndefinedDshPart = this.Template.FindName("PART_UndefinedDshPart", this) as Border;
            mPartNotEnabled = this.Template.FindName("PART_NotEnabled", this) as Grid;
            mPartTabControl = this.Template.FindName("PART_TabControl", this) as TabControl;
            base.OnApplyTemplate();

            if (!WpfUtility.IsDesignMode(this))
            {
                // Connects the behaviour to this control as command receiver before asking it for
                // the container settings.
                WpfUtility.InitCommandReceiver(this, mBehaviour);
                mContainerSettings = mBehaviour.GetContainerSettings();

                // When DataContext is not a DashboardPartConfig no handlers are attached; only the
                // visual state and layout calls at the end still run.
                DashboardPartConfig part = DataContext as DashboardPartConfig;

                if (part != null)
                {
                    // The placeholder click and the delete entry are wired for disabled parts too,
                    // because EnsureLayoutMode still shows the delete entry for a disabled part in
                    // the personal area.
                    if (mPartUndefinedDshPart != null)
                    {
                        mPartUndefinedDshPart.Cursor = System.Windows.Input.Cursors.Hand;
                        mPartUndefinedDshPart.MouseLeftButtonUp += mPartUndefinedDshPart_MouseLeftButtonUp;
                    }

                    if(mPartDeleteButton!=null)
                    {
                        mPartDeleteButton.Click += mPartDeleteButton_Click;
                    }
                    
                    if (part.Enabled)
                    {
                        if (mPartOptions != null)
                        {
                            mPartOptions.Click += PartOptions_Click;
                        }

                        if (mPartFullScreenButton != null)
                        {
                            mPartFullScreenButton.Checked += PartFullScreenButton_CheckedOrUnchecked;
                            mPartFullScreenButton.Unchecked += PartFullScreenButton_CheckedOrUnchecked;
                        }

                        if (mPartRefreshButton != null)
                        {
                            mPartRefreshButton.Click += mPartRefreshButton_Click;
                        }

                        if (mPartChart != null)
                        {
                            // SerieMember names the DashboardValue.Serie property filled in
                            // GenerateDataForChart; it stays null when the part has no serie
                            // column, so all points form one series.
                            mPartChart.SerieMember = String.IsNullOrEmpty(part.SerieColumn) ? null : "Serie";
                            mPartChart.SelectionChanged += mPartChart_SelectionChanged;
                        }

                        if (mPartValues != null)
                        {
                            // The host parent is set through reflection, then the columns, and
                            // only then is binding marked as initialized.
                            SetHostParent(mPartValues);

                            // A null result (empty or unparsable XML) keeps the list's current
                            // columns; LoadPartData builds them from the data when the config has
                            // none.
                            var columnsDefinition = CreateColumnDefinitions(part.ColumnDefinitions);
                            if (columnsDefinition != null)
                            {
                                ((IListBinding)mPartValues).SetColumnDefinitions(columnsDefinition);
                            }
                            mPartValues.IsDataBindingInitialized = true;

                            mPartValues.SelectionChanged += mPartValues_SelectionChanged;
                            mPartValues.UserSelect += mPartValues_UserSelect;
                        }

                        if (mPartDetailValues != null)
                        {
                            SetHostParent(mPartDetailValues);

                            var colDefinition = CreateColumnDefinitions(part.DetailColumnDefinitions);
                            if (colDefinition != null)
                            {
                                mPartDetailValues.ColumnDefinitions = colDefinition;
                            }

                            mPartDetailValues.IsDataBindingInitialized = true;

                            // Detail rows open a linked card only when both the card and its key
                            // column are configured.
                            if (!String.IsNullOrEmpty(part.DetailLinkedCard) && !String.IsNullOrEmpty(part.DetailLinkValue))
                            {
                                mPartDetailValues.UserSelect += mPartDetailValues_UserSelect;
                            }
                        }

                        if (mPartFilterButton != null)
                        {
                            mPartFilterButton.Click += mPartFilterButton_Click;
                        }

                        if (mPartFilterText != null)
                        {
                            mPartFilterText.Text = string.Empty;
                        }

                        // An unnamed part has no chart yet and gets the add placeholder; otherwise
                        // ConfigurePart sets it up and starts loading its data.
                        if (String.IsNullOrEmpty(part.Name))
                        {
                            ConfigureEmptyPart();
                        }
                        else
                        {
                            ConfigurePart(part);
                        }
                    }
                }
            }
            // Run in every case, including design mode and a missing config, so colours and
            // visibility match the state set above.
            EnsureVisualState();
            EnsureLayoutMode();
        }

        private void PartOptions_Click(object sender, RoutedEventArgs e)
        {
            // The options toggle only opens its context menu.
            mPartOptions.ContextMenu.IsOpen = true;
        }

        /// <summary>
        /// Checked: the presenter shows this tile alone and, if a chart value is selected, its
        /// detail loads at once rather than through the timer. Unchecked: the presenter returns to
        /// the tile grid.
        /// </summary>
        private void PartFullScreenButton_CheckedOrUnchecked(object sender, RoutedEventArgs e)
        {
            if (mPartFullScreenButton != null && Presenter != null)
            {
                if (mPartFullScreenButton.IsChecked)
                {
                    Presenter.ShowFullScreen(this);
                    if (mPartChart.SelectedItem != null)
                    {
                        LoadDetailFromSelectedItem();
                    }
                }
                else
                {
                    Presenter.ShowParts();
                }
            }
        }

        /// <summary>
        /// Opens the card named in DetailLinkedCard for the selected detail row, passing that row's
        /// DetailLinkValue column as key. DataColumnCollection returns null for an unknown column
        /// name, so a key column missing from the loaded data shows a configuration message
        /// instead.
        /// </summary>
        private void mPartDetailValues_UserSelect(object sender, EventArgs e)
        {
            DashboardPartConfig part = DataContext as DashboardPartConfig;
            ESListView list = (ESListView)sender;
            if (part != null && Presenter != null && list != null && list.SelectedItem != null)
            {
                DataRowView rv = (DataRowView)list.SelectedItem;
                if (rv.Row.Table.Columns[part.DetailLinkValue] != null)
                {
                    // Field<object> turns DBNull into null, so an empty key cell is passed on as
                    // null.
                    object value = rv.Row.GetField<object>(part.DetailLinkValue);
                    Presenter.OpenItem(part.DetailLinkedCard, value);
                }
                else 
                {
                    Presenter.ShowMessage(new TextItem("Configurazione dettaglio errata, la colonna chiave deve essere presente tra i dati estratti per aprire il card associato", -1));
                }
            }
        }

        /// <summary>
        /// Writes this control into the non-public instance field mHostParent of ESListView through
        /// reflection.
        /// </summary>
        private void SetHostParent(ESListView list)
        {
            typeof(ESListView).GetField("mHostParent", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(list, this);
        }

        /// <summary>
        /// Parses an XML column definition string. Returns null for an empty string, and also when
        /// loading or converting throws, after the exception has been shown through the behaviour.
        /// </summary>
        private ColumnDefinitions CreateColumnDefinitions(string columnDefinitionAsString)
        {
            ColumnDefinitions colDefinition;
            if (!string.IsNullOrEmpty(columnDefinitionAsString))
            {
                try
                {
                    XmlDocument xmlDoc = new XmlDocument();
                    xmlDoc.LoadXml(columnDefinitionAsString);

                    colDefinition = Builder.ColumnDefinitionBuilder.ConvertToColumnDefinition(xmlDoc.DocumentElement, true);
                }
                catch (Exception ex)
                {
                    mBehaviour.ShowMessage(ex);
                    colDefinition = null;
                }
            }
            else
            {
                return null;
            }

            return colDefinition;
        }

        /// <summary>
        /// Asks the behaviour for a filter on this part; its callback stores the parameters, shows
        /// the label and reloads data with the new Filters.
        /// </summary>
        private void mPartFilterButton_Click(object sender, RoutedEventArgs e)
        {
            DashboardPartConfig part = (DashboardPartConfig)DataContext;

            mBehaviour.SelectPartFilter(part.Name, (parameters, filterLabel) =>
            {
                Filters = parameters;
                mPartFilterText.Text = filterLabel;
                LoadPartData(part);
            });
        }

        /// <summary>
        /// Puts the tile in empty mode with the placeholder title and no filter text. Visibility is
        /// not changed here; callers follow with EnsureLayoutMode.
        /// </summary>
        private void ConfigureEmptyPart()
        {
            mIsEmpty = true;

            if (mPartTitle != null)
            {
                mPartTitle.Text = new TextItem("Aggiungi grafico", -1).Text;
            }

            if (mPartFilterText != null)
            {
                mPartFilterText.Text = string.Empty;
            }
        }

        /// <summary>
        /// Applies a named part's settings to the template parts and then starts the data load.
        /// </summary>
        private void ConfigurePart(DashboardPartConfig part)
        {
            if (mPartDeleteButton != null)
            {
                // Same rule as PartCanBeRemoved: the part must be in the personal area, and a part
                // chosen by the superuser may be removed only when the current user name,
                // lowercased, equals superuser.
                mPartDeleteButton.IsEnabled = part.IncludedInPersonalArea && ((part.ChoosedBySuperUser && UserContext.Current.User.ToLower() == "superuser") || (!part.ChoosedBySuperUser));
            }

            if (mPartTitle != null)
            {
                mPartTitle.Text = part.Description;
            }

            if (mPartChart != null)
            {
                // Labels are shown for pie, donut, column and bar; these four types also get the
                // side-by-side chart and list layout in MeasureOverride and ArrangeOverride.
                mPartChart.ShowLabel = part.ChartType == ChartType.Pie || part.ChartType == ChartType.Donut
                    || part.ChartType == ChartType.Column || part.ChartType == ChartType.Bar;
                mPartChart.ChartType = part.ChartType;
                mPartChart.ShowLegend = true;
                mPartChart.FormatInfoName = part.FormatInfoName;
            }

            if (mPartDetailValues != null)
            {
                // The detail list stays hidden until LoadDetailFromSelectedItem receives rows for
                // it.
                mPartDetailValues.Visibility = Visibility.Collapsed;
            }

            if (mPartFilterToolbarPanel != null)
            {
                mPartFilterToolbarPanel.Visibility = part.IsFilterEnabled ?
                    Visibility.Visible : Visibility.Collapsed;
            }

            LoadPartData(part);
        }

        /// <summary>
        /// Clicking the empty placeholder asks the behaviour to add a part to the current
        /// dashboard. A non-null new config replaces DataContext, is configured and laid out, and
        /// the measure and arrange overrides are called directly with RenderSize so the parts are
        /// placed at once.
        /// </summary>
        private void mPartUndefinedDshPart_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            DashboardConfig dsh = Presenter.Container.GetDashboardConfig();
            mBehaviour.AddPart(dsh, DataContext as DashboardPartConfig, (newPartConfig) =>
            {
                if (newPartConfig != null)
                {
                    mIsEmpty = false;

                    // DataContext is replaced first because ConfigurePart's data load,
                    // EnsureLayoutMode and the layout overrides all read the config from it.
                    DataContext = newPartConfig;
                    ConfigurePart(newPartConfig);

                    EnsureLayoutMode();
                
                    MeasureOverride(RenderSize);
                    ArrangeOverride(RenderSize);
                }
            });
        }

        /// <summary>
        /// A user selection in the row list loads the detail directly; LoadDetailFromSelectedItem
        /// also stops any pending timer.
        /// </summary>
        private void mPartValues_UserSelect(object sender, EventArgs e)
        {
            LoadDetailFromSelectedItem();
        }

        /// <summary>
        /// Confirms with a yes/no message that includes the part description. On Yes the behaviour
        /// removes the part; its callback clears the part Name so the tile becomes the empty
        /// placeholder, leaves full screen or re-lays out in place, and lets the container check
        /// the current dashboard.
        /// </summary>
        private void mPartDeleteButton_Click(object sender, RoutedEventArgs e)
        {
            DashboardPartConfig part = (DashboardPartConfig)DataContext;
            DashboardConfig dsh = Presenter.Container.GetDashboardConfig();

            TextItem messageTxt = new TextItem("'{0}' sarà rimosso dalla dashboard.\nSi vuole procedere?", -1, new string[] { part.Description });
            mBehaviour.ShowMessage(messageTxt, UserMessageButton.YesNo, (r) =>
            {
                if (r == UserMessageResult.Yes)
                {
                    mIsEmpty = true;

                    mBehaviour.RemovePart(dsh, part.Name, () =>
                    {
                        // Clearing Name on the config object marks it as having no chart, the same
                        // test OnApplyTemplate uses.
                        part.Name = string.Empty;
                        mIsEmpty = true;
                        ConfigureEmptyPart();
                        EnsureLayoutMode();

                        if (Presenter.InFullScreenMode)
                        {
                            Presenter.ShowParts();
                        }
                        else
                        {
                            MeasureOverride(RenderSize);
                            ArrangeOverride(RenderSize);
                        }

                        Presenter.Container.CheckCurrentDashbard();
                    });
                }
            });
        }

        /// <summary>
        /// Keeps the chart in step with a single selected row: when the selected chart value does
        /// not already hold that row, the value whose Data holds it is selected, which may be an
        /// aggregated value. The Contains check stops this handler and mPartChart_SelectionChanged
        /// from reselecting each other once they agree.
        /// </summary>
        private void mPartValues_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.AddedItems.Count == 1)
            {
                // Nothing changes when the chart selection is null or not a DashboardValue.
                DashboardValue serieValue = mPartChart.SelectedItem as DashboardValue;
                DataRowView rowView = (DataRowView)e.AddedItems[0];
                if (serieValue != null && rowView != null)
                {
                    if (!serieValue.Data.Contains(rowView.Row))
                    {
                        // FirstOrDefault selects null when no chart value holds the row.
                        List<DashboardValue> values = (List<DashboardValue>)mPartChart.ItemsSource;
                        mPartChart.SelectedItem = values.FirstOrDefault((a) => a.Data.Contains(rowView.Row));
                    }
                }
            }
        }

        #endregion Protected events handler

        #region Private methods

        /// <summary>
        /// Busy changes go through Dispatcher.SafeInvoke so behaviour callbacks can call them as
        /// well.
        /// </summary>
        private void SetBusyIndicator()
        {
            Dispatcher.SafeInvoke(() =>
            {
                mPartBusyIndicator.IsBusy = true;
            }, CancellationToken);
        }

        private void UnsetBusyIndicator()
        {
            Dispatcher.SafeInvoke(() =>
            {
                mPartBusyIndicator.IsBusy = false;
            }, CancellationToken);
        }

        /// <summary>
        /// Loads the part's table through the behaviour with the current Filters. While loading,
        /// the busy indicator is on and the full screen and delete entries are disabled; the
        /// callback rebuilds chart values and list rows on the dispatcher and re-enables those
        /// entries. isRefreshingData skips the forced measure and arrange done on a first load.
        /// </summary>
        private void LoadPartData(DashboardPartConfig part, bool isRefreshingData = false)
        {
            SetBusyIndicator();

            mPartValues.HoldFields = false;
            mPartDetailValues.HoldFields = false;
            mPartFullScreenButton.IsEnabled = false;
            mPartFullScreenButton.IsChecked = false;
            mPartDeleteButton.IsEnabled = false;

            mBehaviour.LoadData(part.Name, Filters, (table, filter) =>
            {
                Dispatcher.SafeInvoke(() =>
                {
                    // The parts can be gone when the callback runs, since Dispose sets mPartChart
                    // and mPartValues to null.
                    if (mPartValues == null || mPartChart == null)
                    {
                        return;
                    }

                    if (!isRefreshingData)
                    {
                        // Measuring at a zero size is skipped while the tile has not been rendered
                        // yet.
                        if (RenderSize.Width > 0 && RenderSize.Height > 0)
                        {
                            MeasureOverride(RenderSize);
                            ArrangeOverride(RenderSize);
                        }
                    }

                    if (table != null)
                    {
                        // Chart values are rebuilt from the whole table on every load, with series
                        // longer than 15 folded.
                        List<DashboardValue> dataChart = GenerateDataForChart(part, table);

                        mPartChart.ItemsSource = dataChart;

                        // Without a configured definition, the list columns are generated from the
                        // table's own columns on each load.
                        if (String.IsNullOrEmpty(part.ColumnDefinitions))
                        {
                            ((IListBinding)mPartValues).SetColumnDefinitions(Pellarex.EstroAF.Builder.ColumnDefinitionBuilder.CreateDefinitions(table.Columns));
                        }

                        // A list that is not Visible does not get its rows now: the table waits in
                        // _pendingData and mPartValues_IsVisibleChanged binds it when visibility
                        // changes. A visible list is bound straight to table.DefaultView.
                        if (mPartValues.Visibility == Visibility.Visible)
                        {
                            mPartValues.ItemsSource = table.DefaultView;
                        }
                        else
                        {
                            _pendingData = table;
                            mPartValues.ItemsSource = null;

                            mPartValues.IsVisibleChanged += mPartValues_IsVisibleChanged;
                        }

                        // A filter returned by the behaviour is shown; with none returned and no
                        // user Filters the filter bar is hidden. With user Filters but no returned
                        // filter, the current label stays.
                        if (filter != null)
                        {
                            mPartFilterToolbarPanel.Visibility = Visibility.Visible;
                            mPartFilterText.Text = Convert.ToString(filter);
                        }
                        else if(Filters == null)
                        {
                            mPartFilterToolbarPanel.Visibility = Visibility.Collapsed;
                            mPartFilterText.Text = string.Empty;
                        }

                        // Selects the first chart value, or null for an empty table, so the row
                        // list and, in the detail layout, the timer follow it when the chart
                        // raises SelectionChanged.
                        mPartChart.SelectedItem = dataChart.FirstOrDefault();
                    }

                    // Reached whether or not a table came back, so a load without data still
                    // clears the busy state.
                    UnsetBusyIndicator();
                    mPartFullScreenButton.IsEnabled = true;
                    // Delete availability is recomputed rather than restored, since it was
                    // disabled at the start of the load.
                    mPartDeleteButton.IsEnabled = PartCanBeRemoved(part);

                }, CancellationToken);
            });
        }

        /// <summary>
        /// True when the part is in the personal area and either was not chosen by the superuser or
        /// the current user name, compared lowercased, is superuser. For example, a part chosen by
        /// the superuser gives false for any other user.
        /// </summary>
        private static bool PartCanBeRemoved(DashboardPartConfig part)
        {
            return part.IncludedInPersonalArea && ((part.ChoosedBySuperUser && UserContext.Current.User.ToLower() == "superuser") || (!part.ChoosedBySuperUser));
        }

        /// <summary>
        /// Turns each row into one DashboardValue with label, value, optional serie and the source
        /// row in Data. Per serie, more than 15 values are cut to the first 14 plus one aggregated
        /// value for the rest. Example: a serie of 20 rows keeps rows 1 to 14 and adds one value
        /// holding rows 15 to 20 with their sum, 15 entries in all; a serie of exactly 15 stays as
        /// is.
        /// </summary>
        private static List<DashboardValue> GenerateDataForChart(DashboardPartConfig part, DataTable table)
        {
            List<DashboardValue> data;
            if (string.IsNullOrEmpty(part.SerieColumn))
            {
                // Without a serie column every Serie is null, so GroupBy below yields one group
                // with key null.
                data = table.Rows.OfType<DataRow>().Select(a =>
                {
                    DashboardValue value = new DashboardValue();
                    value.Label = Convert.ToString(a.Field<object>(part.LabelColumn));
                    value.Value = a.Field<object>(part.ValueColumn);
                    value.Serie = null;
                    value.Data = new List<DataRow> { a };
                    return value;
                }).ToList();
            }
            else
            {
                data = table.Rows.OfType<DataRow>().Select(a =>
                {
                    DashboardValue value = new DashboardValue();
                    value.Label = Convert.ToString(a.Field<object>(part.LabelColumn));
                    value.Value = a.Field<object>(part.ValueColumn);
                    value.Serie = a.Field<object>(part.SerieColumn);
                    value.Data = new List<DataRow> { a };
                    return value;
                }).ToList();
            }

            // GroupBy is materialized only to get the distinct serie keys; each serie's values are
            // read again from data, which the loop changes.
            var groups = data.GroupBy(a => a.Serie).ToList();
            foreach (IGrouping<object, DashboardValue> group in groups)
            {
                // object.Equals compares boxed serie values by value and treats two nulls as
                // equal.
                List<DashboardValue> valuesForSerie = data.Where(a => object.Equals(a.Serie, group.Key)).ToList();

                int elementCount = valuesForSerie.Count;
                if (elementCount > 15)
                {
                    // Skip(14) keeps the first 14 values in row order and folds the rest.
                    List<DashboardValue> otherValues = valuesForSerie.Skip(14).ToList();

                    // Removed by reference from the flat list; the aggregated value is appended at
                    // the end of data, after the values of every other serie.
                    otherValues.ForEach(a => data.Remove(a));

                    // The aggregated value keeps the group's serie and lists the single row of
                    // each folded value, so the detail load gets all of them; its Value depends on
                    // the value column's DataType through GetSum.
                    var otherValue = new DashboardValue()
                    {
                        Label = new TextItem("Altri valori", -1).Text,
                        Value = GetSum(otherValues, table.Columns[part.ValueColumn].DataType),
                        Data = otherValues.Select(a => a.Data.First()).ToList(),
                        Serie = group.Key
                    };

                    data.Add(otherValue);
                }
            }

            return data;
        }

        /// <summary>
        /// Combines the folded values by the value column's type: numeric types are summed, Boolean
        /// gives true when any value is true, DateTime keeps the latest and String gives a TextItem
        /// label. Int16 values are summed as int, so that result is a boxed int.
        /// </summary>
        private static object GetSum(List<DashboardValue> otherValues, Type dataType)
        {
            object sum = null;
            // The switch uses the lowercased CLR type name, so Int32 becomes int32; unlisted types
            // such as Byte leave the sum null.
            switch (dataType.Name.ToLower())
            {
                case "int16":
                    sum = otherValues.Sum(a => (Int16)a.Value);
                    break;
                case "int32":
                    sum = otherValues.Sum(a => (Int32)a.Value);
                    break;
                case "int64":
                    sum = otherValues.Sum(a => (Int64)a.Value);
                    break;
                case "decimal":
                    sum = otherValues.Sum(a => (Decimal)a.Value);
                    break;
                case "double":
                    sum = otherValues.Sum(a => (Double)a.Value);
                    break;
                case "single":
                    sum = otherValues.Sum(a => (float)a.Value);
                    break;
                case "boolean":
                    sum = otherValues.Select(a => (Boolean)a.Value).Contains(true);
                    break;
                case "datetime":
                    sum = otherValues.Max(a => (DateTime)a.Value);
                    break;
                case "string":
                    sum = new TextItem("Altri dati", -1);
                    break;
            }

            return sum;
        }

        /// <summary>
        /// Table waiting for the row list to become visible; set in LoadPartData and cleared once
        /// bound.
        /// </summary>
        private DataTable _pendingData;

        /// <summary>
        /// The handler detaches itself before binding, so a waiting table is bound once; a later
        /// load that parks a new table attaches it again.
        /// </summary>
        private void mPartValues_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (mPartValues != null && _pendingData != null)
            {
                mPartValues.IsVisibleChanged -= mPartValues_IsVisibleChanged;
                mPartValues.ItemsSource = _pendingData.DefaultView;
                _pendingData = null;
            }
        }

        /// <summary>
        /// Reloads with the same Filters; as a refresh it skips the forced measure and arrange.
        /// </summary>
        private void mPartRefreshButton_Click(object sender, RoutedEventArgs e)
        {
            DashboardPartConfig part = DataContext as DashboardPartConfig;
            if (part != null)
            {
                LoadPartData(part, true);
            }
        }

        /// <summary>
        /// Stops any pending detail load, selects in the row list the row whose DataRow is the
        /// first in the chosen value's Data (compared by reference), and restarts the 200 ms timer
        /// only when the part shows details in the ChartAndDataAndDetail layout. A row missing from
        /// the list's current DataView leaves the list selection as it was.
        /// </summary>
        private void mPartChart_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            mSelectionClickTimer.Stop();

            DashboardPartConfig part = DataContext as DashboardPartConfig;

            DashboardValue serieValue = (DashboardValue)mPartChart.SelectedItem;
            if (serieValue != null)
            {
                DataView view = mPartValues.ItemsSource as DataView;
                DataRow row = serieValue.Data.First();
                if (view != null && serieValue != null)
                {
                    foreach (DataRowView rw in view)
                    {
                        if (rw.Row == row)
                        {
                            mPartValues.SelectedItem = rw;
                            break;
                        }
                    }
                }
            }

            if (part.IsDetailEnabled && LayoutMode == PartLayoutMode.ChartAndDataAndDetail)
            {
                mSelectionClickTimer.Start();
            }
        }

        /// <summary>
        /// Stops the timer first: with AutoReset at its default it would keep firing every 200 ms.
        /// The work is queued through the dispatcher because, with no SynchronizingObject set,
        /// Elapsed is raised on a thread-pool thread.
        /// </summary>
        private void LoadDetailFromSelectedItem()
        {
            mSelectionClickTimer.Stop();
            Dispatcher.SafeInvoke(() =>
            {
                DashboardPartConfig part = DataContext as DashboardPartConfig;

                if (part != null && part.IsDetailEnabled && LayoutMode == PartLayoutMode.ChartAndDataAndDetail)
                {
                    // Busy state and the disabled entries last until the LoadDetail callback runs.
                    SetBusyIndicator();

                    DashboardValue serieValue = (DashboardValue)mPartChart.SelectedItem;
                    // Clone copies only the schema, so the new table holds exactly the imported
                    // rows of the selected value; for an aggregated value that is every folded
                    // row.
                    DataTable table = serieValue.Data.First().Table.Clone();
                    table.Rows.Clear();
                    foreach (DataRow r in serieValue.Data)
                    {
                        table.ImportRow(r);
                    }

                    // Marks the imported rows as unchanged before the table is handed to the
                    // behaviour.
                    table.AcceptChanges();

                    mPartFullScreenButton.IsEnabled = false;
                    mPartDeleteButton.IsEnabled = false;

                    mBehaviour.LoadDetail(part.Name, table, (pagerSource) =>
                    {
                        Dispatcher.SafeInvoke(() =>
                        {
                            UnsetBusyIndicator();
                            // A null pager source only clears the detail list.
                            if (pagerSource == null)
                            {
                                mPartDetailValues.PagerSource = null;
                                return;
                            }
                            else
                            {
                                mPartDetailValues.Visibility = Visibility.Visible;
                                // Without configured detail columns they come from the paged
                                // table, minus the helper columns GetColumnDefinitions drops.
                                if (String.IsNullOrEmpty(part.DetailColumnDefinitions))
                                {
                                    mPartDetailValues.ColumnDefinitions = GetColumnDefinitions(pagerSource.PagedData.DataTable);
                                }
                                mPartDetailValues.PagerSource = pagerSource;

                                // LayoutMode is checked again because it may have changed while
                                // the detail loaded; outside ChartAndDataAndDetail the detail
                                // takes over the tile by hiding the chart, the row list and the
                                // toolbar entries.
                                if (mLayoutMode != PartLayoutMode.ChartAndDataAndDetail)
                                {
                                    mPartFullScreenButton.Visibility = Visibility.Collapsed;
                                    mPartRefreshButton.Visibility = Visibility.Collapsed;
                                    mPartDeleteButton.Visibility = Visibility.Collapsed;

                                    mPartChart.Visibility = Visibility.Collapsed;
                                    mPartValues.Visibility = Visibility.Collapsed;
                                }

                                // Laid out at once because the detail list has just become
                                // visible.
                                MeasureOverride(RenderSize);
                                ArrangeOverride(RenderSize);
                            }

                            mPartFullScreenButton.IsEnabled = true;
                            mPartDeleteButton.IsEnabled = PartCanBeRemoved(part);
                        }, CancellationToken);
                    });
                }
            }, CancellationToken);
        }

        /// <summary>
        /// Builds definitions from the table's columns and removes the N°, IdColumn, IsSelected and
        /// TempTableColumnState entries when present, so they do not appear as detail columns.
        /// </summary>
        private EstroAF.Core.ColumnDefinitions GetColumnDefinitions(DataTable dataTable)
        {
            var result = Pellarex.EstroAF.Builder.ColumnDefinitionBuilder.CreateDefinitions(dataTable.Columns);

            if (result.ContainsKey("N°"))
            {
                result.Remove("N°");
            }

            if (result.ContainsKey("IdColumn"))
            {
                result.Remove("IdColumn");
            }

            if (result.ContainsKey("IsSelected"))
            {
                result.Remove("IsSelected");
            }

            if (result.ContainsKey("TempTableColumnState"))
            {
                result.Remove("TempTableColumnState");
            }

            return result;
        }

        /// <summary>
        /// Measures each part by hand and reports the bounds shape's desired size as the tile's
        /// size; without bounds, chart panel or toolbar it defers to the base. A toolbar row sits
        /// above a content area inset by Spacing, and every size below derives from the incoming
        /// constraint.
        /// </summary>
        protected override Size MeasureOverride(Size constraint)
        {
            if (mPartBounds == null || mPartChartPanel == null || mPartToolbar == null)
            {
                return base.MeasureOverride(constraint);
            }

            // Empty tile: measures the title, the bounds below the toolbar row and the
            // placeholder, and returns the bounds size.
            if (mIsEmpty)
            {
                mPartTitle.Measure(constraint);
                // The bounds height subtracts the toolbar's desired height from its previous
                // measure.
                mPartBounds.Measure(new Size(constraint.Width, constraint.Height - mPartToolbar.DesiredSize.Height));
                mPartUndefinedDshPart.Measure(constraint);
                base.MeasureOverride(constraint);
                return mPartBounds.DesiredSize;
            }

            DashboardPartConfig part = DataContext as DashboardPartConfig;

            if (part.Enabled)
            {
                mPartFilterToolbarPanel.Measure(constraint);
                mPartTitle.Measure(constraint);
                mPartBounds.Measure(new Size(constraint.Width, constraint.Height - mPartToolbar.DesiredSize.Height));
                mPartToolbar.Measure(constraint);
                // Content area below the toolbar, used for the chart panel.
                Size basicSize = new Size(constraint.Width, constraint.Height - mPartToolbar.DesiredSize.Height);
                mPartChartPanel.Measure(basicSize);

                switch (mLayoutMode)
                {
                    case PartLayoutMode.ChartAndData:
                        // Horizontal splits the width left after three spacings 60/40. Example:
                        // width 500 and Spacing 8 give (500 - 24) * 0.6 = 285.6 for the chart and
                        // 190.4 for the list, both 16 shorter than the constraint.
                        if (Orientation == Orientation.Horizontal)
                        {
                            mPartChart.Measure(new Size((constraint.Width - Spacing * 3) * 0.6, constraint.Height - Spacing * 2));
                            mPartValues.Measure(new Size((constraint.Width - Spacing * 3) * 0.4, constraint.Height - Spacing * 2));
                            mPartDetailValues.Measure(new Size(constraint.Width - Spacing * 2, constraint.Height - Spacing * 2));
                        }
                        else
                        {
                            // Vertical stacks chart and list, each getting half of the height left
                            // after two spacings.
                            mPartChart.Measure(new Size(constraint.Width - Spacing * 3, (constraint.Height - Spacing * 2) / 2));
                            mPartValues.Measure(new Size(constraint.Width - Spacing * 3, (constraint.Height - Spacing * 2) / 2));
                            mPartDetailValues.Measure(new Size(constraint.Width - Spacing * 2, constraint.Height - Spacing * 2));
                        }
                        break;
                    case PartLayoutMode.ChartAndDataAndDetail:
                        // Half height for parts without detail; recomputed below when the detail
                        // is enabled.
                        double halfHeight = (constraint.Height - Spacing * 3) / 2;
                        if (part.IsDetailEnabled)
                        {
                            halfHeight = (constraint.Height - Spacing * 2) / 2;
                            // Pie, donut, column and bar put chart and list side by side above a
                            // full-width detail list; other types stack the chart over the tab
                            // control, whose lists lose the tab control's desired height and four
                            // spacings of width.
                            if (part.ChartType == ChartType.Pie || part.ChartType == ChartType.Donut
                                || part.ChartType == ChartType.Column || part.ChartType == ChartType.Bar)
                            {
                                mPartChart.Measure(new Size((constraint.Width - Spacing * 3) * 0.6, halfHeight));
                                mPartValues.Measure(new Size((constraint.Width - Spacing * 3) * 0.4, halfHeight));
                                mPartDetailValues.Measure(new Size(constraint.Width - Spacing * 2, halfHeight));
                            }
                            else
                            {
                                mPartChart.Measure(new Size(constraint.Width - Spacing * 2, halfHeight));
                                mPartTabControl.Measure(new Size(constraint.Width - Spacing * 2, halfHeight));
                                mPartValues.Measure(new Size(constraint.Width - Spacing * 4, halfHeight - mPartTabControl.DesiredSize.Height));
                                mPartDetailValues.Measure(new Size(constraint.Width - Spacing * 4, halfHeight - mPartTabControl.DesiredSize.Height));
                            }
                        }
                        else
                        {
                            if (part.ChartType == ChartType.Pie || part.ChartType == ChartType.Donut
                                || part.ChartType == ChartType.Column || part.ChartType == ChartType.Bar)
                            {
                                mPartChart.Measure(new Size((constraint.Width - Spacing * 3) * 0.6, halfHeight));
                                mPartValues.Measure(new Size((constraint.Width - Spacing * 3) * 0.4, halfHeight));
                            }
                            else
                            {
                                // Other chart types without detail measure chart and list at a
                                // quarter of the height left after three spacings.
                                mPartChart.Measure(new Size(constraint.Width - Spacing * 3, halfHeight / 2));
                                mPartValues.Measure(new Size(constraint.Width - Spacing * 3, halfHeight / 2));
                            }
                        }
                        break;
                    case PartLayoutMode.OnlyChart:
                        // Chart and detail list are measured for the same full inner area.
                        mPartChart.Measure(new Size(constraint.Width - Spacing * 2, constraint.Height - Spacing * 2));
                        mPartDetailValues.Measure(new Size(constraint.Width - Spacing * 2, constraint.Height - Spacing * 2));
                        break;
                    default:
                        break;
                }

                mPartBusyIndicator.Measure(constraint);
            }
            else
            {
                // A disabled part measures only its bounds and the not-enabled panel.
                mPartBounds.Measure(constraint);
                mPartNotEnabled.Measure(constraint);
            }

            base.MeasureOverride(constraint);
            return mPartBounds.DesiredSize;
        }

        /// <summary>
        /// Places parts with explicit rectangles and also sets their Width, Height and Canvas Top
        /// and Left, so a Canvas parent puts them at the same spot. The top row holds the filter
        /// bar at left, the centred title and the toolbar at right; the content panel starts below
        /// the toolbar.
        /// </summary>
        protected override Size ArrangeOverride(Size arrangeBounds)
        {
            if (mPartBounds == null || mPartChartPanel == null || mPartToolbar == null)
            {
                return base.ArrangeOverride(arrangeBounds);
            }

            if (mIsEmpty)
            {
                // Empty tile: title centred on top, bounds below it, and the placeholder centred
                // using its Width and Height.
                mPartTitle.Arrange(new Rect(new Point((arrangeBounds.Width - mPartTitle.DesiredSize.Width) / 2, 0), mPartTitle.DesiredSize));
                mPartBounds.Arrange(new Rect(new Point(0, mPartTitle.DesiredSize.Height), new Size(arrangeBounds.Width, arrangeBounds.Height - mPartTitle.DesiredSize.Height)));
                mPartUndefinedDshPart.Arrange(new Rect(new Point((arrangeBounds.Width - mPartUndefinedDshPart.Width) / 2, (arrangeBounds.Height - mPartUndefinedDshPart.Height) / 2),
                                                  mPartUndefinedDshPart.DesiredSize));
                base.ArrangeOverride(arrangeBounds);
                return arrangeBounds;
            }

            DashboardPartConfig part = DataContext as DashboardPartConfig;

            if (part.Enabled)
            {
                mPartFilterToolbarPanel.Arrange(new Rect(new Point(Spacing, 0), mPartFilterToolbarPanel.DesiredSize));

                // The title is capped at the width left after the filter bar, the toolbar and two
                // spacings; in full screen it takes all of that width. Example: width 500, filter
                // bar 40, toolbar 60 and Spacing 8 leave 384.
                Size titleSize = new Size(Math.Min(mPartTitle.DesiredSize.Width, arrangeBounds.Width - mPartFilterToolbarPanel.DesiredSize.Width - mPartToolbar.DesiredSize.Width - Spacing - Spacing),
                                                         mPartTitle.DesiredSize.Height);

                if (Presenter.InFullScreenMode)
                {
                    titleSize = new Size(arrangeBounds.Width - mPartFilterToolbarPanel.DesiredSize.Width - mPartToolbar.DesiredSize.Width - Spacing - Spacing,
                                         mPartTitle.DesiredSize.Height);
                }

                mPartTitle.Width = titleSize.Width;
                // Title x is the filter bar width plus half of the free width, so it is centred
                // and shifted right by the filter bar.
                mPartTitle.Arrange(new Rect(new Point(mPartFilterToolbarPanel.DesiredSize.Width + (arrangeBounds.Width - titleSize.Width) / 2, 0), titleSize));
                mPartBounds.Arrange(new Rect(new Point(0, mPartTitle.DesiredSize.Height), new Size(arrangeBounds.Width, arrangeBounds.Height - titleSize.Height)));
                // Right-aligned toolbar with its top at y = -2.
                mPartToolbar.Arrange(new Rect(new Point(arrangeBounds.Width - mPartToolbar.DesiredSize.Width, -2), mPartToolbar.DesiredSize));
                mPartChartPanel.Arrange(new Rect(new Point(0, mPartToolbar.DesiredSize.Height), new Size(arrangeBounds.Width, arrangeBounds.Height - mPartToolbar.DesiredSize.Height - 1)));

                // Content height is the tile height less the toolbar height and 2 more; every
                // layout below insets by Spacing within it.
                double maxHeight = arrangeBounds.Height - mPartToolbar.DesiredSize.Height - 2;
                double maxWidth = arrangeBounds.Width;
                double currentWidth = 0;
                double currentWidth2 = 0;
                double currentHeight = 0;
                switch (LayoutMode)
                {
                    case PartLayoutMode.ChartAndData:
                        if (Orientation == Orientation.Horizontal)
                        {
                            // Horizontal: chart on the left, list after the chart plus two
                            // spacings. With width 500 and Spacing 8 the chart spans 8 to 293.6
                            // and the list 301.6 to 492, leaving 8 on the right.
                            currentWidth = (maxWidth - Spacing * 3) * 0.6;
                            currentHeight = maxHeight - Spacing * 2;
                            mPartChart.Width = currentWidth;
                            mPartChart.Height = currentHeight;
                            Canvas.SetTop(mPartChart, Spacing);
                            Canvas.SetLeft(mPartChart, Spacing);
                            mPartChart.Arrange(new Rect(new Point(Spacing, Spacing), new Size(currentWidth, currentHeight)));

                            currentWidth2 = (maxWidth - Spacing * 3) * 0.4;
                            mPartValues.Width = currentWidth2;
                            mPartValues.Height = currentHeight;
                            Canvas.SetTop(mPartValues, Spacing);
                            Canvas.SetLeft(mPartValues, currentWidth + Spacing * 2);
                            mPartValues.Arrange(new Rect(new Point(currentWidth + Spacing * 2, Spacing), new Size(currentWidth2, currentHeight)));
                        }
                        else
                        {
                            // Vertical: two equal rows after three spacings; the list row starts
                            // at currentHeight + 2 * Spacing.
                            currentWidth = maxWidth - Spacing * 2;
                            currentHeight = (maxHeight - Spacing * 3) / 2;

                            mPartChart.Width = currentWidth;
                            mPartChart.Height = currentHeight;
                            Canvas.SetTop(mPartChart, Spacing);
                            Canvas.SetLeft(mPartChart, Spacing);
                            mPartChart.Arrange(new Rect(new Point(Spacing, Spacing), new Size(currentWidth, currentHeight)));

                            mPartValues.Width = currentWidth;
                            mPartValues.Height = currentHeight;
                            Canvas.SetTop(mPartValues, currentHeight + Spacing * 2);
                            Canvas.SetLeft(mPartValues, Spacing);
                            mPartValues.Arrange(new Rect(new Point(Spacing, currentHeight + Spacing * 2), new Size(currentWidth, currentHeight)));
                        }

                        // The detail list covers the whole inner area in this layout.
                        mPartDetailValues.Width = maxWidth - Spacing * 2;
                        mPartDetailValues.Height = maxHeight - Spacing * 2;
                        Canvas.SetTop(mPartDetailValues, Spacing);
                        Canvas.SetLeft(mPartDetailValues, Spacing);
                        mPartDetailValues.Arrange(new Rect(new Point(Spacing, Spacing), new Size(mPartDetailValues.Width, mPartDetailValues.Height)));
                        break;

                    case PartLayoutMode.ChartAndDataAndDetail:
                        if (part.IsDetailEnabled)
                        {
                            if (part.ChartType == ChartType.Pie || part.ChartType == ChartType.Donut
                                || part.ChartType == ChartType.Column || part.ChartType == ChartType.Bar)
                            {
                                // Chart and list side by side on top, each row half of the content
                                // height after three spacings, with the detail list spanning the
                                // full width below.
                                currentWidth = (maxWidth - Spacing * 3) * 0.6;
                                currentHeight = (maxHeight - Spacing * 3) * 0.5;
                                mPartChart.Width = currentWidth;
                                mPartChart.Height = currentHeight;
                                Canvas.SetTop(mPartChart, Spacing);
                                Canvas.SetLeft(mPartChart, Spacing);
                                mPartChart.Arrange(new Rect(new Point(Spacing, Spacing), new Size(currentWidth, currentHeight)));

                                currentWidth2 = (maxWidth - Spacing * 3) * 0.4;
                                mPartValues.Width = currentWidth2;
                                mPartValues.Height = currentHeight;
                                Canvas.SetTop(mPartValues, Spacing);
                                Canvas.SetLeft(mPartValues, currentWidth + Spacing * 2);
                                mPartValues.Arrange(new Rect(new Point(currentWidth + Spacing * 2, Spacing), new Size(currentWidth2, currentHeight)));

                                mPartDetailValues.Width = maxWidth - Spacing * 2;
                                mPartDetailValues.Height = currentHeight;
                                Canvas.SetTop(mPartDetailValues, currentHeight + Spacing * 2);
                                Canvas.SetLeft(mPartDetailValues, Spacing);
                                mPartDetailValues.Arrange(new Rect(new Point(Spacing, currentHeight + Spacing * 2), new Size(mPartDetailValues.Width, currentHeight)));
                            }
                            else
                            {
                                // Chart on top, tab control below; the two lists sit in the tab
                                // canvases.
                                currentWidth = maxWidth - Spacing * 2;
                                currentHeight = (maxHeight - Spacing * 3) * 0.5;
                                mPartChart.Width = currentWidth;
                                mPartChart.Height = currentHeight;
                                Canvas.SetTop(mPartChart, Spacing);
                                Canvas.SetLeft(mPartChart, Spacing);
                                mPartChart.Arrange(new Rect(new Point(Spacing, Spacing), new Size(currentWidth, currentHeight)));

                                mPartTabControl.Width = currentWidth;
                                mPartTabControl.Height = currentHeight;
                                Canvas.SetTop(mPartTabControl, currentHeight + Spacing * 2);
                                Canvas.SetLeft(mPartTabControl, Spacing);
                                mPartTabControl.Arrange(new Rect(new Point(Spacing, currentHeight + Spacing * 2), new Size(currentWidth, currentHeight)));

                                // List size inside a tab: two spacings narrower, and two spacings
                                // plus 25 shorter, than the tab control, at Spacing within its
                                // canvas. They are not arranged here; their canvas arranges them.
                                currentWidth = currentWidth - Spacing * 2;
                                currentHeight = (currentHeight - Spacing - Spacing) - 25;

                                mPartValues.Width = currentWidth;
                                mPartValues.Height = currentHeight;
                                Canvas.SetTop(mPartValues, Spacing);
                                Canvas.SetLeft(mPartValues, Spacing);

                                mPartDetailValues.Width = currentWidth;
                                mPartDetailValues.Height = currentHeight;
                                Canvas.SetTop(mPartDetailValues, Spacing);
                                Canvas.SetLeft(mPartDetailValues, Spacing);
                            }
                        }
                        else
                        {
                            if (part.ChartType == ChartType.Pie || part.ChartType == ChartType.Donut
                                || part.ChartType == ChartType.Column || part.ChartType == ChartType.Bar)
                            {
                                // Without detail, pie, donut, column and bar use the full content
                                // height side by side.
                                currentWidth = (maxWidth - Spacing * 3) * 0.6;
                                currentHeight = maxHeight - Spacing * 2;

                                mPartChart.Width = currentWidth;
                                mPartChart.Height = currentHeight;
                                Canvas.SetTop(mPartChart, Spacing);
                                Canvas.SetLeft(mPartChart, Spacing);
                                mPartChart.Arrange(new Rect(new Point(Spacing, Spacing), new Size(currentWidth, currentHeight)));

                                currentWidth2 = (maxWidth - Spacing * 3) * 0.4;
                                mPartValues.Width = currentWidth2;
                                mPartValues.Height = currentHeight;
                                Canvas.SetTop(mPartValues, Spacing);
                                Canvas.SetLeft(mPartValues, currentWidth + Spacing * 2);
                                mPartValues.Arrange(new Rect(new Point(currentWidth + Spacing * 2, Spacing), new Size(currentWidth2, currentHeight)));
                            }
                            else
                            {
                                // Other chart types stack chart and list in two equal rows after
                                // three spacings.
                                currentWidth = maxWidth - Spacing * 2;
                                currentHeight = (maxHeight - Spacing * 3) / 2;
                                mPartChart.Width = currentWidth;
                                mPartChart.Height = currentHeight;
                                Canvas.SetTop(mPartChart, Spacing);
                                Canvas.SetLeft(mPartChart, Spacing);
                                mPartChart.Arrange(new Rect(new Point(Spacing, Spacing), new Size(currentWidth, currentHeight)));

                                currentWidth2 = maxWidth - Spacing * 2;
                                mPartValues.Width = currentWidth2;
                                mPartValues.Height = currentHeight;
                                Canvas.SetTop(mPartValues, Spacing * 2 + currentHeight);
                                Canvas.SetLeft(mPartValues, Spacing);
                                // The list is arranged below the chart, matching Canvas.SetTop.
                                mPartValues.Arrange(new Rect(new Point(Spacing, Spacing * 2 + currentHeight), new Size(currentWidth2, currentHeight)));
                            }
                        }
                        break;

                    case PartLayoutMode.OnlyChart:
                        // Chart fills the content area inset by Spacing; the detail list gets the
                        // same rectangle.
                        currentWidth = maxWidth - Spacing * 2;
                        currentHeight = maxHeight - Spacing * 2;
                        mPartChart.Width = currentWidth;
                        mPartChart.Height = currentHeight;
                        Canvas.SetTop(mPartChart, Spacing);
                        Canvas.SetLeft(mPartChart, Spacing);
                        mPartChart.Arrange(new Rect(new Point(Spacing, Spacing), new Size(currentWidth, currentHeight)));

                        mPartDetailValues.Width = currentWidth;
                        mPartDetailValues.Height = currentHeight;
                        Canvas.SetTop(mPartDetailValues, Spacing);
                        Canvas.SetLeft(mPartDetailValues, Spacing);
                        mPartDetailValues.Arrange(new Rect(new Point(Spacing, Spacing), new Size(currentWidth, currentHeight)));
                        break;

                    default:
                        break;
                }

                // The busy indicator covers the whole tile.
                mPartBusyIndicator.Arrange(new Rect(new Point(0, 0), arrangeBounds));
            }
            else
            {
                // A disabled part shows only the bounds and the not-enabled panel over the full
                // area.
                mPartBounds.Arrange(new Rect(new Point(0, 0), arrangeBounds));
                mPartNotEnabled.Arrange(new Rect(new Point(0, 0), arrangeBounds));
            }

            // The base arrange still runs for the template root, and the tile always claims the
            // full size given.
            base.ArrangeOverride(arrangeBounds);
            return arrangeBounds;
        }

        /// <summary>
        /// Raised 200 ms after a chart selection; LoadDetailFromSelectedItem stops the timer and
        /// hands the work to the dispatcher.
        /// </summary>
        private void SelecionClickTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            LoadDetailFromSelectedItem();
        }

        private void InitResources()
        {
            // Themed brushes are read at initialization; a BorderBrush set on the control is kept
            // instead of the themed border.
            mBackground = this.SafeFindResource<Brush>("Control.Background");

            if (this.IsSystemDefaultOrNull(BorderBrushProperty))
            {
                mBorder = this.SafeFindResource<Brush>("Control.Border");
            }
            else
            {
                mBorder = BorderBrush;
            }

            mAlternativeForeground = this.SafeFindResource<Brush>("Font.Color");

            this.InitFontProperties();
        }

        /// <summary>
        /// Pushes background, border, title font and icon colours onto the template parts; called
        /// after the template is applied and whenever Background changes. A Background set on the
        /// control wins over mBackground for both the bounds and the chart.
        /// </summary>
        private void EnsureVisualState()
        {
            if (mPartBounds != null)
            {
                mPartBounds.Fill = (mXamlBackground != null) ? mXamlBackground : mBackground;
                mPartBounds.Stroke = mBorder;
            }

            if (mPartTitle != null)
            {
                mPartTitle.Foreground = mAlternativeForeground;
                mPartTitle.FontSize = ControlTheme.ThemedResources.HeaderFontSize;
                mPartTitle.FontWeight = FontWeights.Normal;
            }

            if (mPartChart != null)
            {                
                mPartChart.Background = (mXamlBackground != null) ? mXamlBackground : mBackground;
            }

            if (mPartFilterButton != null)
            {
                mPartFilterButton.Foreground = ControlTheme.ThemedResources.IconColor;
            }

            if (mPartFilterText!=null)
            {
                mPartFilterText.Foreground = ControlTheme.ThemedResources.IconColor;
            }
        }

        /// <summary>
        /// Sets which parts are visible for the current state and moves the row and detail lists
        /// between the chart panel and the tab canvases. It returns early until the template parts
        /// exist, and OnApplyTemplate calls it once they do.
        /// </summary>
        private void EnsureLayoutMode()
        {
            if (mPartChart == null || mPartValues == null || mPartDetailValues == null || mPartToolbar == null ||
                mPartUndefinedDshPart == null || mPartNotEnabled == null)
            {
                return;
            }

            // Empty tile: only the placeholder shows; toolbar, filter bar, chart panel, tab
            // control and not-enabled panel are collapsed.
            if (mIsEmpty)
            {
                mPartFilterToolbarPanel.Visibility = Visibility.Collapsed;
                mPartToolbar.Visibility = Visibility.Collapsed;
                mPartChartPanel.Visibility = Visibility.Collapsed;
                mPartUndefinedDshPart.Visibility = Visibility.Visible;
                mPartNotEnabled.Visibility = Visibility.Collapsed;
                mPartTabControl.Visibility = Visibility.Collapsed;
            }
            else
            {
                // Since the part fields were checked at the top, the else branch below handles
                // exactly the disabled parts.
                DashboardPartConfig part = DataContext as DashboardPartConfig;
                if (part.Enabled && mPartChart != null && mPartValues != null && mPartDetailValues != null)
                {
                    mPartFilterToolbarPanel.Visibility = part.IsFilterEnabled ?
                        Visibility.Visible : Visibility.Collapsed;

                    mPartToolbar.Visibility = Visibility.Visible;
                    mPartChartPanel.Visibility = Visibility.Visible;
                    mPartUndefinedDshPart.Visibility = Visibility.Collapsed;
                    mPartNotEnabled.Visibility = Visibility.Collapsed;

                    mPartFullScreenButton.Visibility = Visibility.Visible;
                    mPartRefreshButton.Visibility = Visibility.Visible;
                    // Delete availability is recomputed from PartCanBeRemoved on every layout
                    // change.
                    mPartDeleteButton.IsEnabled = PartCanBeRemoved(part);

                    // Highlighting starts off and is turned on only for chart types other than
                    // pie, donut, column and bar.
                    mPartChart.HighlightSelectedItem = false;

                    switch (mLayoutMode)
                    {
                        case PartLayoutMode.ChartAndData:
                            mPartChart.Visibility = Visibility.Visible;
                            mPartValues.Visibility = Visibility.Visible;
                            mPartDetailValues.Visibility = Visibility.Collapsed;
                            mPartTabControl.Visibility = Visibility.Collapsed;

                            if(part.ChartType == ChartType.Pie || part.ChartType == ChartType.Donut 
                                || part.ChartType == ChartType.Column || part.ChartType == ChartType.Bar)
                            {
                                mPartChart.HighlightSelectedItem = false;
                            }
                            else
                            {                                
                                mPartChart.HighlightSelectedItem = true;
                            }

                            // Going back from the tabbed layout moves the row list from the first
                            // tab's canvas into the chart panel.
                            var cvm1 = (((mPartTabControl.Items[0] as TabItem).Content as ContentControl).Content as Canvas);
                            if (cvm1.Children.Contains(mPartValues))
                            {
                                cvm1.Children.Remove(mPartValues);
                                mPartChartPanel.Children.Add(mPartValues);
                            }
                            break;

                        case PartLayoutMode.ChartAndDataAndDetail:
                            mPartChart.Visibility = Visibility.Visible;
                            mPartValues.Visibility = Visibility.Visible;
                            // In this layout the detail list shows only when the part enables
                            // details.
                            mPartDetailValues.Visibility = part.IsDetailEnabled ? Visibility.Visible : Visibility.Collapsed;

                            if(part.ChartType == ChartType.Pie || part.ChartType == ChartType.Donut
                                || part.ChartType == ChartType.Column || part.ChartType == ChartType.Bar)
                            {
                                // Pie, donut, column and bar keep both lists in the chart panel,
                                // so the tab control stays hidden.
                                mPartTabControl.Visibility = Visibility.Collapsed;
                            }
                            else
                            { 
                                // For other chart types with detail, the row list moves into the
                                // first tab's canvas and the detail list into the second, whose
                                // tab is selected. IndexOf guards each move so repeated calls do
                                // not add a list twice; column sizes are unfixed once in a tab.
                                if (part.IsDetailEnabled)
                                {
                                    mPartChart.HighlightSelectedItem = true;
                                    mPartTabControl.Visibility = Visibility.Visible;
                                    if (mPartChartPanel.Children.IndexOf(mPartValues) != -1)
                                    {
                                        mPartChartPanel.Children.Remove(mPartValues);
                                        mPartValues.IsColumnSizeFixed = false;
                                        var tabItem1 = ((mPartTabControl.Items[0] as TabItem).Content as ContentControl);                                        
                                        var cvm = tabItem1.Content as Canvas;
                                        cvm.Children.Add(mPartValues);
                                        tabItem1.Content = cvm;                                        
                                    }

                                    if (mPartChartPanel.Children.IndexOf(mPartDetailValues) != -1)
                                    {
                                        mPartChartPanel.Children.Remove(mPartDetailValues);
                                        mPartDetailValues.IsColumnSizeFixed = false;
                                        var tabItem2 = (mPartTabControl.Items[1] as TabItem);                                        
                                        var cvm = ((tabItem2.Content as ContentControl).Content as Canvas);
                                        cvm.Children.Add(mPartDetailValues);
                                        (tabItem2.Content as ContentControl).Content = cvm;
                                        tabItem2.IsSelected = true;
                                    }
                                }
                            }
                            break;

                        case PartLayoutMode.OnlyChart:
                            mPartChart.Visibility = Visibility.Visible;
                            mPartValues.Visibility = Visibility.Collapsed;
                            mPartDetailValues.Visibility = Visibility.Collapsed;
                            mPartTabControl.Visibility = Visibility.Collapsed;
                            break;

                        default:
                            break;
                    }
                }
                else
                {
                    mPartToolbar.Visibility = Visibility.Collapsed;
                    mPartChartPanel.Visibility = Visibility.Collapsed;
                    mPartUndefinedDshPart.Visibility = Visibility.Collapsed;
                    mPartChart.Visibility = Visibility.Collapsed;
                    mPartValues.Visibility = Visibility.Collapsed;
                    mPartDetailValues.Visibility = Visibility.Collapsed;                    
                    // Enabled is false in this branch, so the not-enabled panel is shown.
                    mPartNotEnabled.Visibility = part.Enabled ? Visibility.Collapsed : Visibility.Visible;
                    mPartTabControl.Visibility = Visibility.Collapsed;
                    mPartFullScreenButton.Visibility = Visibility.Collapsed;
                    mPartRefreshButton.Visibility = Visibility.Collapsed;
                    mPartDeleteButton.Visibility = Visibility.Collapsed;

                    // A disabled part in the personal area keeps its toolbar and delete entry so
                    // it can still be removed.
                    if (part.IncludedInPersonalArea && !part.Enabled)
                    {
                        mPartToolbar.Visibility = Visibility.Visible;
                        mPartDeleteButton.Visibility = Visibility.Visible;
                    }
                }
            }
        }

        #endregion Private methods

        #region Implementation of IDisposable

        /// <summary>
        /// Unhooks the handlers attached by OnApplyTemplate and LoadPartData, disposes the parts
        /// and the timer, clears bindings and drops references, including the template. A load
        /// callback still pending then finds mPartChart and mPartValues null and returns early.
        /// </summary>
        public void Dispose()
        {
            if (mPartChart != null)
            {
                mPartChart.SelectionChanged -= mPartChart_SelectionChanged;
                ((IDisposable)mPartChart).Dispose();
            }
            mPartChart = null;

            if (mPartValues != null)
            {
                // The visibility handler is detached too, in case a waiting table was never bound.
                mPartValues.IsVisibleChanged -= mPartValues_IsVisibleChanged;
                mPartValues.UserSelect -= mPartValues_UserSelect;
                mPartValues.SelectionChanged -= mPartValues_SelectionChanged;
                mPartValues.Dispose();
                mPartValues = null;
            }

            if (mPartOptions != null)
            {
                mPartOptions.Click -= PartOptions_Click;
                mPartOptions.DisposeIfPossible();
            }
            mPartOptions = null;

            if (mPartFullScreenButton != null)
            {
                mPartFullScreenButton.Checked -= PartFullScreenButton_CheckedOrUnchecked;
                mPartFullScreenButton.Unchecked -= PartFullScreenButton_CheckedOrUnchecked;
                mPartFullScreenButton.Dispose();                
            }
            mPartFullScreenButton = null;

            if (mPartFilterButton != null)
            {
                mPartFilterButton.Click -= mPartFilterButton_Click;
                mPartFilterButton.Dispose();
            }
            mPartFilterButton = null;

            if (mPartRefreshButton != null)
            {
                mPartRefreshButton.Click -= mPartRefreshButton_Click;
                mPartRefreshButton.Dispose();
            }
            mPartRefreshButton = null;

            if (mPartDeleteButton != null)
            {
                mPartDeleteButton.Click -= mPartDeleteButton_Click;
                mPartDeleteButton.Dispose();
            }
            mPartDeleteButton = null;

            if (mPartDetailValues != null)
            {
                mPartDetailValues.UserSelect -= mPartDetailValues_UserSelect;
                mPartDetailValues.Dispose();
                mPartDetailValues = null;
            }

            if (mPartUndefinedDshPart != null)
            {
                mPartUndefinedDshPart.MouseLeftButtonUp -= mPartUndefinedDshPart_MouseLeftButtonUp;
            }
            mPartUndefinedDshPart = null;

            // Elapsed is detached before disposal so the timer no longer refers to this control.
            if (mSelectionClickTimer != null)
            {
                mSelectionClickTimer.Stop();
                mSelectionClickTimer.Elapsed -= SelecionClickTimer_Elapsed;
                mSelectionClickTimer.Dispose();
            }
            mSelectionClickTimer = null;

            BindingOperations.ClearAllBindings(this);

            this.VisualTreeRemoveAllEventHandlers();

            Presenter = null;
            mBackground = null;
            mBorder = null;
            // Clearing Template releases the visual tree built from it.
            Template = null;
        }

        #endregion Implementation of IDisposable
    }
}
