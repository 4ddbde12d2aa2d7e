/*
 * Hosts a list of query filter rows as a Selector, generating one container per item. It creates a
 * DataQueryDynamicFilterItem, or an ExcelDataQueryDynamicFilterItem when Excel mode is on.
 * Prepared containers get a back reference to this control and the entity's FilterType, and
 * cleared containers are disposed. Add and remove requests coming back from rows edit ItemsSource
 * directly when it is an IList<DataQueryFilterEntity>, setting each entity's State. The
 * IListBinding implementation is mostly inert: auto-properties, empty methods and fixed return
 * values, with OverrideIsReadOnly the only member that feeds another.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Markup;
using Pellarex.EstroAF.Core;
using System.Windows.Data;
namespace Pellarex.EstroAF.WPF.Core
{
    public class DataQueryDynamicFilters : Selector, IListBinding, IDisposable
    {
        #region Init logic
        public DataQueryDynamicFilters()
        {
            DefaultStyleKey = typeof(DataQueryDynamicFilters);
        }
        /// <summary>
        /// None after template application unless the hosting window is an ItemWindowBase, whose
        /// token is then taken.
        /// </summary>
        public CancellationToken CancellationToken { get; private set; }

        /// <summary>
        /// Read each time a container is generated, so changing it affects only containers created
        /// afterwards.
        /// </summary>
        public bool UseExcelDataQueryDynamicFilters { get; set; } = false;

        /// <summary>
        /// Both scroll bar properties default to Auto.
        /// </summary>
        public static readonly DependencyProperty HorizontalScrollBarVisibilityProperty =
            DependencyProperty.Register(nameof(HorizontalScrollBarVisibility), typeof(ScrollBarVisibility), typeof(DataQueryDynamicFilters), new FrameworkPropertyMetadata(ScrollBarVisibility.Auto));



        public static readonly DependencyProperty VerticalScrollBarVisibilityProperty =
           DependencyProperty.Register(nameof(VerticalScrollBarVisibility), typeof(ScrollBarVisibility), typeof(DataQueryDynamicFilters), new FrameworkPropertyMetadata(ScrollBarVisibility.Auto));

        public ScrollBarVisibility HorizontalScrollBarVisibility
        {
            get { return (ScrollBarVisibility)GetValue(HorizontalScrollBarVisibilityProperty); }
            set { SetValue(HorizontalScrollBarVisibilityProperty, value); }
        }
        public ScrollBarVisibility VerticalScrollBarVisibility
        {
            get { return (ScrollBarVisibility)GetValue(VerticalScrollBarVisibilityProperty); }
            set { SetValue(VerticalScrollBarVisibilityProperty, value); }
        }
        public string ControlDescriptorName { get; set; }
        #endregion Init logic

        #region Overrides
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // Reset first so the token is None in design mode or when the window is not an
            // ItemWindowBase.
            this.CancellationToken = CancellationToken.None;
            if (!WpfUtility.IsDesignMode(this))
            {
                if (Window.GetWindow(this) is ItemWindowBase mainContainer)
                {
                    this.CancellationToken = mainContainer.CancellationToken;
                }
            }
        }
        protected override void OnItemsSourceChanged(IEnumerable oldValue, IEnumerable newValue)
        {
            base.OnItemsSourceChanged(oldValue, newValue);
        }

        protected override DependencyObject GetContainerForItemOverride()
        {
            if (UseExcelDataQueryDynamicFilters)
            {
                return new ExcelDataQueryDynamicFilterItem();
            }
            return new DataQueryDynamicFilterItem();
        }
        /// <summary>
        /// Each check pairs a container type with its own entity type. A mismatched pair, such as
        /// an Excel container with a plain DataQueryFilterEntity, gets no Owner and keeps the
        /// default FilterType.
        /// </summary>
        protected override void PrepareContainerForItemOverride(DependencyObject element, object item)
        {
            base.PrepareContainerForItemOverride(element, item);
            if (element is DataQueryDynamicFilterItem filterItem &&
                item is DataQueryFilterEntity dataQueryFilterEntity)
            {
                filterItem.Owner = this;
                filterItem.FilterType = dataQueryFilterEntity.FilterType;
            }
            if (element is ExcelDataQueryDynamicFilterItem excelDataQueryFilterItem &&
                item is ExcelDataQueryFilterEntity excelDataQueryFilterEntity)
            {
                excelDataQueryFilterItem.Owner = this;
                excelDataQueryFilterItem.FilterType = excelDataQueryFilterEntity.FilterType;
            }
        }

        /// <summary>
        /// Disposal happens here, when a container is released, so row controls drop their handlers
        /// and bindings as rows leave.
        /// </summary>
        protected override void ClearContainerForItemOverride(DependencyObject element, object item)
        {
            base.ClearContainerForItemOverride(element, item);
            if (element is IDisposable iDisposable)
            {
                iDisposable.Dispose();
            }
        }
        #endregion Overrides

        #region Buttons logic
        /// <summary>
        /// Does nothing unless ItemsSource is an IList&lt;DataQueryFilterEntity&gt;. The source is
        /// cloned, reset to defaults and flagged as user-added with State Added. It is then
        /// inserted just after the source, so adding from index 2 of 5 puts the new row at index 3.
        /// If the source is not found, the clone is not inserted.
        /// </summary>
        internal void AddSimilarItem(DataQueryFilterEntity source)
        {
            IList<DataQueryFilterEntity> iList = this.ItemsSource as IList<DataQueryFilterEntity>;
            if (iList != null)
            {
                DataQueryFilterEntity newItem = source.Clone() as DataQueryFilterEntity;
                newItem.ResetToDefaultValues();
                newItem.AddedByUser = true;
                newItem.State = EntityState.Added;
                int index = iList.IndexOf(source);
                if (index >= 0)
                {
                    iList.Insert(index + 1, newItem);
                }
            }
        }

        /// <summary>
        /// State is set to Deleted before removal, so the entity still carries the deletion after
        /// leaving the list. If ItemsSource is not an IList&lt;DataQueryFilterEntity&gt;, the
        /// entity is left untouched.
        /// </summary>
        internal void RemoveItem(DataQueryFilterEntity source)
        {
            IList<DataQueryFilterEntity> iList = this.ItemsSource as IList<DataQueryFilterEntity>;
            if (iList != null)
            {
                source.State = EntityState.Deleted;
                iList.Remove(source);
            }
        }
        #endregion Buttons logic

        #region Cleaning

        private bool disposedValue;
        /// <summary>
        /// Runs once. Detaching ItemsSource first releases the items before handlers and bindings
        /// are stripped from this control.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    this.ItemsSource = null;
                    WpfUtility.VisualTreeRemoveAllEventHandlers(this);
                    BindingOperations.ClearAllBindings(this);
                }
                disposedValue = true;
            }
        }
        void IDisposable.Dispose()
        {
            Dispose(disposing: true);
        }
        #endregion Cleaning

        #region Interface

        /// <summary>
        /// Shortcut for reaching the explicit interface members from inside the class.
        /// </summary>
        IListBinding iThis => this;
        #region Interface

        string IListBinding.AutoProperty { get; set; }
        bool IListBinding.IsDataBindingInitialized { get; set; }
        /// <summary>
        /// The column definition getters return fresh empty collections rather than null.
        /// </summary>
        EstroAF.Core.ColumnDefinitions IListBinding.GetCurrentColumnDefinitions()
        {
            return new EstroAF.Core.ColumnDefinitions();
        }
        EstroAF.Core.ColumnDefinitions IListBinding.GetOriginalColumnDefinitions()
        {
            return new EstroAF.Core.ColumnDefinitions();
        }
        List<string> IListBinding.GetHiddenDefinitions()
        {
            return new List<string>(); ;
        }
        void IListBinding.SetColumnDefinitions(EstroAF.Core.ColumnDefinitions definitions)
        {
        }
        EstroAF.Core.ColumnDefinitions IListBinding.OverrideColumnDefinitions { get; set; }
        /// <summary>
        /// Null, because this control exposes no descriptor property to the binding layer.
        /// </summary>
        DependencyProperty IListBinding.ControlDescriptorPropertyName
        {
            get { return null; }
        }
        void IListBinding.AddListener(IWeakEventListener listener)
        {
        }
        bool IListBinding.IsReadonly { get; set; }
        bool IListBinding.IsBrowsing { get; set; }
        string IListBinding.PropertyPath { get; set; }
        EstroAF.Core.IPagerSource IListBinding.PagerSource { get; set; }
        ComplexBindingObjectEnum IListBinding.ComplexBindingObjectEnum { get; set; }
        bool IListBinding.IsDetailPanelOpen { get; set; }
        bool IListBinding.IsFilterOperatorPanelVisibile { get; set; }
        List<MessageItem> IListBinding.Errors { get { return 
                    null; } }
        void IListBinding.CloseOpenedRowDetails(Action callback, Action<Exception> errorCallback)
        {
        }
        bool IListBinding.OpenDetailInModalWindow { get; set; }
        /// <summary>
        /// Always reads as a single space; assignments are ignored.
        /// </summary>
        string IListBinding.Description { get { return " "; } set { } }
        private bool mOverrideIsReadOnly;
        /// <summary>
        /// Stores the value and copies it into IsReadonly only when the two differ, so setting true
        /// also makes IsReadonly true.
        /// </summary>
        bool IListBinding.OverrideIsReadOnly
        {
            get
            {
                return mOverrideIsReadOnly;
            }
            set
            {
                mOverrideIsReadOnly = value;
                if (value != iThis.IsReadonly)
                {
                    iThis.IsReadonly = value;
                }
            }
        }
        void IListBinding.SetOverrideFormatConditions(List<EstroAF.Core.UserFormatCondition> userConditions)
        {
        }
        List<EstroAF.Core.AbstractEvaluateCondition> IListBinding.CurrentFormatConditions { get { return null; } }
        List<ScriptAction> IListBinding.ScriptGridActions { get; set; }
        List<ScriptAction> IListBinding.ScriptRowActions { get; set; }
        #endregion Interface

        #endregion Interface

        /// <summary>
        /// Forwards to the hosting WindowDataQueryBase; under any other window, or none, the item
        /// gets no descriptions.
        /// </summary>
        internal void SetDescriptionOnControls(DataQueryDynamicFilterItem item)
        {
            if (Window.GetWindow(this) is WindowDataQueryBase windowBase)
            {
                windowBase.SetDescriptionOnControls(item);
            }
        }
    }
}
