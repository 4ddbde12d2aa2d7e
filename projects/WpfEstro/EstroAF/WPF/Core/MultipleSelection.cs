/*
 * Shows a separator-delimited string as a row of removable chips. DataValue is the single source
 * of truth. Each change to it, and each template application, splits it by Separators and rebuilds
 * the MultipleSelectionItem children of the template's "ItemsPanel", disposing the old chips. When
 * a chip asks to be removed, the remaining chip texts are joined with commas back into DataValue.
 * That value is then pushed through this control's binding, and one level further when the binding
 * source is itself an IControlBinding. The IControlBinding members let the framework bind it with
 * a LostFocus trigger, and validation always succeeds.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows;
using System.Windows.Media;

namespace Pellarex.EstroAF.WPF.Core
{
    public class MultipleSelection : Control, IControlBinding, IDisposable
    {
        #region - Dependency Properties -
        /// <summary>
        /// Dependency property của <see cref="MultipleSelection.DataValue"/>
        /// </summary>
        public static readonly DependencyProperty DataValueProperty = DependencyProperty.Register("DataValue", typeof(string), typeof(MultipleSelection), new FrameworkPropertyMetadata(null, OnDataValuePropertyChanged));
        /// <summary>
        /// Registered with no change callback. It is exposed to the binding framework through
        /// ControlDescriptorPropertyName.
        /// </summary>
        public static readonly DependencyProperty ControlDescriptorProperty =
            DependencyProperty.Register(
                "ControlDescriptor",
                typeof(ControlDescriptor),
                typeof(MultipleSelection),
                new PropertyMetadata(null));
        #endregion

        #region - Variable -
        /// <summary>
        /// Found in OnApplyTemplate. While it is null, SetValues does nothing, so a DataValue set
        /// before the template exists is shown only when OnApplyTemplate calls EnsureDataValue.
        /// </summary>
        private Panel mItemsPanel;
        private IValueConverter mConverter;
        private bool mIsBrowsing;
        private bool mIsReadonly;
        #endregion

        #region - Constructor -
        /// <summary>
        /// Khởi tạo
        /// </summary>
        public MultipleSelection()
        {
            // Comma is the default split character. RemoveItem always rejoins with a comma
            // whatever Separators holds.
            Separators = new char[] { ',' };
            DefaultStyleKey = typeof(MultipleSelection);
        }
        #endregion

        #region - Properties -
        /// <summary>
        /// Ký tự phân cách giá trị
        /// </summary>
        public char[] Separators { get; set; }
        public string DataValue
        {
            get { return (string)GetValue(DataValueProperty); }
            set { SetValue(DataValueProperty, value); }
        }
        /// <summary>
        /// Tối đa số lượng phần tử
        /// </summary>
        public int MaxItems { get; set; }
        #endregion

        #region - IControlBinding -
        string IControlBinding.AutoProperty { get; set; }
        DependencyProperty IControlBinding.DataPropertyName => DataValueProperty;
        IValueConverter IControlBinding.Converter
        {
            get { return mConverter; }
            set { mConverter = value; }
        }
        object IControlBinding.ConverterParameter => null;
        bool IControlBinding.IsBrowsing
        {
            get { return mIsBrowsing; }
            set
            {
                mIsBrowsing = value;
                // Read-only is worked out only when IsBrowsing is set. Changing OverrideIsReadOnly
                // afterwards has no effect until IsBrowsing is assigned again.
                mIsReadonly = value || iThis.OverrideIsReadOnly;
            }
        }

        bool IControlBinding.IsReadonly => mIsReadonly;
        UpdateSourceTrigger IControlBinding.UpdateSourceTrigger => UpdateSourceTrigger.LostFocus;
        string IControlBinding.ErrorMessage { get; set; }
        bool IControlBinding.IsRequired { get; set; }
        string IControlBinding.Description { get; set; }
        string IControlBinding.RealBindingName { get; set; }
        DependencyProperty IControlBinding.ControlDescriptorPropertyName => ControlDescriptorProperty;
        string IControlBinding.ControlDescriptorName { get; set; }
        string IControlBinding.ToolTip { get; set; }
        string IControlBinding.PropertyPath { get; set; }
        bool IControlBinding.IsDataBindingInitialized { get; set; }
        bool IControlBinding.OverrideIsReadOnly { get; set; }
        bool IControlBinding.OverrideIsRequired { get; set; }
        private IControlBinding iThis => this;
        /// <summary>
        /// Always reports success, and Errors returns a fresh empty list on each read.
        /// </summary>
        void IControlBinding.Validate(Action<bool> callback)
        {
            callback(true);
        }
        void IControlBinding.RejectChanges()
        {
        }
        bool IControlBinding.IsInputKey(Key key)
        {
            return false;
        }
        void IDisposable.Dispose()
        {
            Dispose();
        }
        List<MessageItem> IControlBinding.Errors => new List<MessageItem>();
        #endregion

        #region - Private -
        /// <summary>
        /// Fires for every DataValue change, including the SetCurrentValue in RemoveItem, so each
        /// removal rebuilds every chip from the joined string.
        /// </summary>
        private static void OnDataValuePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((MultipleSelection)d).EnsureDataValue();
        }
        #endregion

        #region - Properties -
        public ControlDescriptor ControlDescriptor
        {
            get { return (ControlDescriptor)GetValue(ControlDescriptorProperty); }
            set
            {
                SetValue(ControlDescriptorProperty, value);
            }
        }
        #endregion

        #region - Override -
        /// <summary>
        /// The panel is looked up before base.OnApplyTemplate. In design mode the chips are not
        /// built and the MinHeight is not applied.
        /// </summary>
        public override void OnApplyTemplate()
        {
            mItemsPanel = Template.FindName("ItemsPanel", this) as Panel;
            base.OnApplyTemplate();
            if (!WpfUtility.IsDesignMode(this))
            {
                if (mItemsPanel is not null)
                {
                    mItemsPanel.MinHeight = ControlTheme.ThemedResources.ContentHeight;
                }
                EnsureDataValue();
            }
            EnsureVisualState();
        }
        protected override void OnMouseUp(System.Windows.Input.MouseButtonEventArgs e)
        {
            base.OnMouseUp(e);
            if (!IsKeyboardFocused)
            {
                Focus();
            }
        }
        #endregion

        #region - Private -
        private void EnsureVisualState()
        {
            if (mItemsPanel is not null)
            {
                mItemsPanel.Background = Brushes.Transparent;
            }
        }
        /// <summary>
        /// Thiết lập giá trị mới cho list
        /// </summary>
        private void EnsureDataValue()
        {
            // A null or empty DataValue clears and disposes every chip.
            if (string.IsNullOrEmpty(DataValue))
            {
                SetValues(null);
            }
            else
            {
                // Empty pieces are dropped but spaces are kept. For example, "a,,b" gives "a" and
                // "b", while "a, b" gives "a" and " b".
                SetValues(DataValue.Split(Separators, StringSplitOptions.RemoveEmptyEntries));
            }
        }
        private void SetValues(string[] values)
        {
            if (mItemsPanel is not null)
            {
                // The chips are copied out first so they can be disposed after being detached by
                // Clear.
                var l = mItemsPanel.Children.OfType<MultipleSelectionItem>().ToList();
                mItemsPanel.Children.Clear();
                foreach (var a in l)
                {
                    a.Dispose();
                }
                if (values is not null)
                {
                    var shownValues = values.ToList();
                    // A MaxItems of zero or less means no cap. With MaxItems 2 and "a,b,c", only
                    // chips a and b are shown, and DataValue itself keeps all three.
                    if (MaxItems > 0)
                    {
                        shownValues = shownValues.Take(MaxItems).ToList();
                    }
                    foreach (var v in shownValues)
                    {
                        mItemsPanel.Children.Add(new MultipleSelectionItem()
                        {
                            Content = v,
                            Owner = this
                        });
                    }
                }
            }
        }
        #endregion

        #region - Internal -
        /// <summary>
        /// For example, with chips a, b and c, removing b sets DataValue to "a,c". The change
        /// callback then replaces the chips with new ones for a and c.
        /// </summary>
        internal void RemoveItem(MultipleSelectionItem item)
        {
            if (mItemsPanel is not null)
            {
                mItemsPanel.Children.Remove(item);
                // SetCurrentValue changes the value without replacing the binding on
                // DataValueProperty, so the UpdateSource below still has a binding to push
                // through.
                SetCurrentValue(DataValueProperty, string.Join(",", mItemsPanel.Children.OfType<MultipleSelectionItem>().Select(a => a.Content.ToString())));
                //Update source
                BindingExpression binding = BindingOperations.GetBindingExpression(this, DataValueProperty);
                if (binding is not null)
                {
                    binding.UpdateSource();
                    // When this control is bound to another IControlBinding, that control's own
                    // data binding is pushed as well, so the removal reaches the outer source at
                    // once rather than waiting for LostFocus.
                    var c = binding.ResolvedSource as IControlBinding;
                    if (c is not null)
                    {
                        binding = BindingOperations.GetBindingExpression((DependencyObject)c, c.DataPropertyName);
                        if (binding is not null)
                        {
                            binding.UpdateSource();
                        }
                    }
                }
            }
        }
        #endregion

        #region - IDispose -
        private bool disposedValue;
        /// <summary>
        /// Guarded by disposedValue, so a second call does nothing. SetValues(null) runs before the
        /// panel reference is cleared so the chips get disposed.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    WpfUtility.VisualTreeRemoveAllEventHandlers(this);
                    BindingOperations.ClearAllBindings(this);
                    SetValues(null);
                    (mItemsPanel as IDisposable)?.Dispose();
                    mItemsPanel = null;
                }
                disposedValue = true;
            }
        }
        public void Dispose()
        {
            Dispose(true);
        }
        #endregion
    }
}
