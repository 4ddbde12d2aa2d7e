/*
 * A ListBox that shows WidgetRow items, picks one of three data templates per row, splits its
 * width into label and value columns, and derives a minimum height from a row count. Styling and
 * ItemsSource coercion are set once per type. OnInitialized hooks size and enabled handlers
 * outside design mode. OnApplyTemplate then creates the ListViewBehaviour and its container
 * settings, which the internal action and format lookups and CancellationToken read. Each item
 * container is a WidgetRowItem that holds a reference back to this view and is disposed when
 * released, and Dispose unhooks handlers and drops bindings, items and template.
 */
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.ControlBehaviours;
using Pellarex.EstroAF.WPF.Core;
using ScrollViewer = System.Windows.Controls.ScrollViewer;

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Data;
using System.Threading;


namespace Pellarex.EstroAF.WPF
{
    public class WidgetRowView : ListBox, IDisposable
    {
        #region Members
        private ScrollViewer mPartScrollViewer;
        private TextBlock mNoDataElement;
        private BusyIndicator mPartBusyIndicator;
        private ListViewBehaviour mBehaviour;
        private ContainerSettings mContainerSettings;
        #endregion
        #region Constructor
        static WidgetRowView()
        {
            Type type = typeof(WidgetRowView);
            DefaultStyleKeyProperty.OverrideMetadata(type, new FrameworkPropertyMetadata(type));
            // Every ItemsSource assignment passes through OnItemsSourcePropertyCorce; the default
            // value stays null.
            ItemsSourceProperty.OverrideMetadata(type, new FrameworkPropertyMetadata(null, null, OnItemsSourcePropertyCorce));
        }
        /// <summary>
        /// Sources that already raise collection-change notifications pass through unchanged.
        /// Otherwise an IEnumerable&lt;WidgetRow&gt; is copied into an ObservableCollection, so later
        /// changes to the original list do not show.
        /// </summary>
        static private object OnItemsSourcePropertyCorce(DependencyObject d, object baseValue)
        {
            INotifyCollectionChanged result = baseValue as INotifyCollectionChanged;

            if (baseValue != null)
            {
                // A List<WidgetRow> of three rows becomes a new ObservableCollection with those
                // three rows, while a non-notifying source of other element types falls through
                // unchanged.
                if (result == null && baseValue is IEnumerable<Pellarex.EstroAF.WidgetRow> rows)
                {
                    return new ObservableCollection<Pellarex.EstroAF.WidgetRow>(rows);
                }
            }
            return baseValue;
        }
        public WidgetRowView()
        {
            // Two alternation slots give containers an AlternationIndex of 0, 1, 0, 1, so styles
            // can stripe rows.
            AlternationCount = 2;
        }
        /// <summary>
        /// This stays CancellationToken.None until OnApplyTemplate has built container settings,
        /// which never happens in design mode.
        /// </summary>
        public CancellationToken CancellationToken { get { return mContainerSettings == null ? CancellationToken.None : mContainerSettings.CancellationToken; } }

        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);

            // In design mode no handlers are attached, so column widths keep their 0.0 default and
            // opacity is only set when the template is applied.
            if (!WpfUtility.IsDesignMode(this))
            {
                SizeChanged += WidgetRowView_SizeChanged;
                IsEnabledChanged += WidgetRowView_IsEnabledChanged;
            }
            // This uses the MinRow value current at initialization; later MinRow changes recompute
            // through MinRowPropertyChanged.
            CalculateMinHeight();
        }

        public override void OnApplyTemplate()
        {
            // Missing template parts leave these fields null because of the as casts.
            mPartScrollViewer = Template.FindName("PART_MainScrollViewer", this) as ScrollViewer;
            mPartBusyIndicator = Template.FindName("PART_BusyIndicator", this) as BusyIndicator;
            mNoDataElement = Template.FindName("NoDataElement", this) as TextBlock;

            base.OnApplyTemplate();

            if (!WpfUtility.IsDesignMode(this))
            {
                // Each template application creates a new behaviour and replaces the container
                // settings that CallExecute, CallCanExecute and GetFormatInfo use.
                mBehaviour = new ListViewBehaviour();
                WpfUtility.InitCommandReceiver(this, mBehaviour);
                mContainerSettings = mBehaviour.GetContainerSettings();

                CalculateColumnWidth();
            }
            EnsureVisualState();
        }

        private void EnsureVisualState()
        {
            // A disabled view is drawn at half opacity; this also runs from the IsEnabledChanged
            // handler.
            Opacity = IsEnabled ? 1.0 : 0.5;
        }
        #endregion
        #region Overrides
        protected override DependencyObject GetContainerForItemOverride()
        {
            return new WidgetRowItem() { Owner = this };
        }

        protected override void PrepareContainerForItemOverride(System.Windows.DependencyObject element, object item)
        {
            base.PrepareContainerForItemOverride(element, item);

            WidgetRowItem container = element as WidgetRowItem;
            WidgetRow row = item as WidgetRow;
            // Items that are not WidgetRow keep whatever template the base preparation assigned.
            if (container != null && row != null)
            {
                // Order matters: a Button action wins even when a Label exists, and only then does
                // a missing Label select one column. For example, a labelled row with no action
                // gets TwoColumns, and the same row with a Button action gets Button.
                if (row.Action?.Template == WidgetActionTemplate.Button)
                {
                    container.ContentTemplate = WpfUtility.SafeFindResource<DataTemplate>(this, "WidgetRowItem.Button");
                    return;
                }

                if (row.Label == null)
                {
                    container.ContentTemplate = WpfUtility.SafeFindResource<DataTemplate>(this, "WidgetRowItem.OneColumn");
                    return;
                }

                container.ContentTemplate = WpfUtility.SafeFindResource<DataTemplate>(this, "WidgetRowItem.TwoColumns");
            }
        }

        protected override void ClearContainerForItemOverride(System.Windows.DependencyObject element, object item)
        {
            base.ClearContainerForItemOverride(element, item);

            WidgetRowItem container = element as WidgetRowItem;
            if (container != null)
            {
                // The container is disposed as soon as the generator releases it for its item.
                container.Dispose();
            }
        }
        protected override void OnSelectionChanged(SelectionChangedEventArgs e)
        {
            // Only newly selected rows reach the controller; a pure deselection leaves CurrentRow
            // unchanged, and with several added items the first one is used.
            if (e.AddedItems.Count > 0)
            {
                if (DataContext is IUIWidgetController controller)
                    controller.CurrentRow = e.AddedItems[0] as WidgetRow;
            }

            // The controller is updated before the base raises SelectionChanged, so handlers
            // already see the new CurrentRow.
            base.OnSelectionChanged(e);
        }
        #endregion
        #region Private Methods
        private void WidgetRowView_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            EnsureVisualState();
        }
        private void WidgetRowView_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            CalculateColumnWidth();
        }
        private void CalculateColumnWidth()
        {
            // Four pixels are held back before splitting. For example, ActualWidth 204 gives 200,
            // so LabelWidth is 95 and ValueWidth 105; before layout ActualWidth 0 gives -4, which
            // becomes NaN for both.
            var actualWidth = ActualWidth - 4;

            if (actualWidth < 0)
                actualWidth = double.NaN;

            SetValue(LabelWidthKey, actualWidth * 0.475);
            SetValue(ValueWidthKey, actualWidth * 0.525);
        }

        #region MinRow DP
        /// <summary>
        /// The default is 6 rows; changes recompute MinHeight immediately.
        /// </summary>
        public static readonly DependencyProperty MinRowProperty = DependencyProperty.Register("MinRow", typeof(int), typeof(WidgetRowView), new FrameworkPropertyMetadata(6, new PropertyChangedCallback(MinRowPropertyChanged), null));

        public int MinRow
        {
            get { return (int)GetValue(MinRowProperty); }
            set { SetValue(MinRowProperty, value); }
        }

        private static void MinRowPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {

            ((WidgetRowView)d).CalculateMinHeight();
        }

        private void CalculateMinHeight()
        {
            // With MinRow 6 and ContentHeight 24, MinHeight is 144; a negative product is clamped
            // to 0.
            MinHeight = Math.Max(0, MinRow * ControlTheme.ThemedResources.ContentHeight);
        }
        #endregion MinRow DP
        #region LabelWidth DP
        /// <summary>
        /// This is a read-only property: only this class can set it, through the key in
        /// CalculateColumnWidth, and templates bind to LabelWidth.
        /// </summary>
        private static readonly DependencyPropertyKey LabelWidthKey =
            DependencyProperty.RegisterReadOnly("LabelWidth", typeof(double), typeof(WidgetRowView), new PropertyMetadata(0.0));

        public double LabelWidth
        {
            get { return (double)GetValue(LabelWidthKey.DependencyProperty); }
        }
        #endregion LabelWidth DP
        #region ValueWidth DP
        private static readonly DependencyPropertyKey ValueWidthKey =
            DependencyProperty.RegisterReadOnly("ValueWidth", typeof(double), typeof(WidgetRowView), new PropertyMetadata(0.0));

        public double ValueWidth
        {
            get { return (double)GetValue(ValueWidthKey.DependencyProperty); }
        }
        #endregion ValueWidth DP

        public void Dispose()
        {
            SizeChanged -= WidgetRowView_SizeChanged;
            IsEnabledChanged -= WidgetRowView_IsEnabledChanged;

            // Handlers are removed first so that clearing bindings and content below does not
            // trigger width or opacity updates.
            BindingOperations.ClearAllBindings(this);
            WpfUtility.VisualTreeRemoveAllEventHandlers(this);

            // Clearing ItemsSource and Template drops the row collection and the template parts
            // held by this view.
            ItemsSource = null;
            Template = null;

        }
        #endregion

        #region Internal Methods
        internal bool CallCanExecute(string action)
        {
            // This returns false until a behaviour exists, so actions report themselves as
            // unavailable in design mode or before the template is applied.
            if (mBehaviour != null)
                return mBehaviour.CanExecuteAction(action);

            return false;
        }
        internal void CallExecute(string action)
        {
            // Without a behaviour this does nothing; the action always runs with a null parameter.
            if (mBehaviour != null)
                mBehaviour.ExecuteAction(action, null);
        }

        internal FormatInfo GetFormatInfo(string formatInfoName)
        {
            FormatInfo result = null;
            // This returns null when settings are not yet available; how a missing name is handled
            // depends on the FormatInfoList indexer.
            if (mContainerSettings != null)
            {
                result = mContainerSettings.FormatInfoList[formatInfoName];
            }
            return result;
        }
        #endregion
    }
}
