/*
 * Renders one filter row inside a DataQueryDynamicFilters list and lets the user add or remove
 * rows through that owner. The owner sets Owner and FilterType when it prepares the container.
 * OnApplyTemplate then finds the template parts and wires the buttons according to the bound
 * DataQueryFilterEntity. It also gives the modal part a control descriptor, read by reflection
 * from the hosting window's UI manager. Clicks call back into the owner, which edits its items
 * source, and disposal unwires and releases the parts when the owner clears this container.
 */
using System;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using Pellarex.EstroAF.Core;

namespace Pellarex.EstroAF.WPF.Core
{
    public class DataQueryDynamicFilterItem : ContentControl, IDisposable
    {
        /// <summary>
        /// Defaults to Text until the owner copies the entity's FilterType into it in
        /// PrepareContainerForItemOverride.
        /// </summary>
        public static readonly DependencyProperty FilterTypeProperty =
            DependencyProperty.Register(nameof(FilterType), typeof(DataQueryFilterType), typeof(DataQueryDynamicFilterItem),
                new PropertyMetadata(DataQueryFilterType.Text));

        private SystemButton mButtonAdd;
        private SystemButton mButtonMinus;
        /// <summary>
        /// Template part named ModalControl; its ControlDescriptorName picks which property of the
        /// window's UIManager supplies its descriptor.
        /// </summary>
        private WPF.ESModal mModalControl;

        #region Init logic
        /// <summary>
        /// Assigned by DataQueryDynamicFilters when the container is prepared and null before that,
        /// which is why the click handlers and the description call check it.
        /// </summary>
        internal DataQueryDynamicFilters Owner { get; set; }

        public DataQueryDynamicFilterItem()
        {
            DefaultStyleKey = typeof(DataQueryDynamicFilterItem);
        }
        public DataQueryFilterType FilterType
        {
            get { return (DataQueryFilterType)GetValue(FilterTypeProperty); }
            set { SetValue(FilterTypeProperty, value); }
        }

        #endregion Init logic

        #region Overrides
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            mButtonAdd = Template.FindName("buttonAdd", this) as SystemButton;
            mButtonMinus = Template.FindName("buttonMinus", this) as SystemButton;
            mModalControl = Template.FindName("ModalControl", this) as ESModal;
            // Skipped in design mode, so the designer neither wires handlers nor reaches into a
            // hosting window.
            if (!WpfUtility.IsDesignMode(this))
            {
                if (this.DataContext is DataQueryFilterEntity dataContext)
                {
                    if (mButtonAdd != null)
                    {
                        mButtonAdd.Click += ButtonAdd_Click;
                        // The add button gets its handler but is hidden here.
                        mButtonAdd.Visibility = Visibility.Hidden;
                    }
                    if (mButtonMinus != null)
                    {
                        // Only rows the user added can be removed; rows that came with the query
                        // collapse the minus button and get no handler.
                        mButtonMinus.Visibility = dataContext.AddedByUser ? Visibility.Visible : Visibility.Collapsed;
                        if (mButtonMinus.Visibility == Visibility.Visible)
                        {
                            mButtonMinus.Click += ButtonMinus_Click;
                        }
                    }
                    if (mModalControl != null)
                    {
                        // Both window base types are tried and whichever the owner's window is
                        // supplies its UIManager; if neither matches, the descriptor stays unset.
                        var mainContainer = Window.GetWindow(Owner) as WindowDataQueryBase;
                        if (mainContainer != null)
                        {
                            SetControlDescriptor(mainContainer.UIManager);
                        }
                        var mainContainer2 = Window.GetWindow(Owner) as WindowPivotDataQueryBase;
                        if (mainContainer2 != null)
                        {
                            SetControlDescriptor(mainContainer2.UIManager);
                        }
                    }
                }
                this.Owner?.SetDescriptionOnControls(this);
            }
        }

        private void SetControlDescriptor(UIManagerBase UIManager)
        {
            // Looks up the property named by the modal's ControlDescriptorName on the manager's
            // runtime type; if none is found nothing is assigned.
            PropertyInfo ci = ReflectionHelper.GetProperty(UIManager.GetType(), mModalControl.ControlDescriptorName, -1);
            if (ci != null)
            {
                mModalControl.ControlDescriptor = (ControlDescriptor)ci.GetValue(UIManager);
                // HostParent is set through reflection and points the modal at the owning filter
                // list, not at this item.
                ReflectionHelper.GetProperty(typeof(WPF.ESModal), "HostParent", -1).SetValue(mModalControl, Owner);
            }
        }
        #endregion Overrides

        #region Button logic
        private void ButtonMinus_Click(object sender, RoutedEventArgs e)
        {
            if (this.Owner != null)
            {
                // The owner marks the entity Deleted and removes it from its list.
                this.Owner.RemoveItem(this.DataContext as DataQueryFilterEntity);
            }
        }

        private void ButtonAdd_Click(object sender, RoutedEventArgs e)
        {
            if (this.Owner != null)
            {
                // The owner inserts a reset copy of this row's entity right after it.
                this.Owner.AddSimilarItem(this.DataContext as DataQueryFilterEntity);
            }
        }
        #endregion Button logic

        #region Cleaning

        private bool disposedValue;
        /// <summary>
        /// Guarded by disposedValue so it runs once. It unhooks each button's handler before
        /// disposing it, and clears the modal's descriptor and HostParent so the modal no longer
        /// refers to the owner. Only then are event handlers and bindings stripped from this
        /// control.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    if (mButtonAdd != null)
                    {
                        mButtonAdd.Click -= ButtonAdd_Click;
                        mButtonAdd.Dispose();
                    }
                    mButtonAdd = null;
                    if (mButtonMinus != null)
                    {
                        mButtonMinus.Click -= ButtonMinus_Click;
                        mButtonMinus.Dispose();
                    }
                    mButtonMinus = null;
                    if (mModalControl != null)
                    {
                        mModalControl.ControlDescriptor = null;
                        ReflectionHelper.GetProperty(typeof(WPF.ESModal), "HostParent", -1).SetValue(mModalControl, null);
                        ((IDisposable)mModalControl).Dispose();
                    }
                    mModalControl = null;

                    WpfUtility.VisualTreeRemoveAllEventHandlers(this);
                    System.Windows.Data.BindingOperations.ClearAllBindings(this);
                }

                disposedValue = true;
            }
        }
        /// <summary>
        /// Explicit implementation, so callers go through IDisposable, as the owner does in
        /// ClearContainerForItemOverride.
        /// </summary>
        void IDisposable.Dispose()
        {
            Dispose(disposing: true);
        }
        #endregion Cleaning
    }
}
