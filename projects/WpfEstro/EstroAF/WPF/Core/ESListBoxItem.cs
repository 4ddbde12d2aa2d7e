/*
 * A list box item that mirrors selection, visibility and a check state from its data item through
 * reflected properties held by its owning ESListBox, and paints its own focus and selection look
 * onto a named shape in its template. OnInitialized captures the brushes set in markup, loads
 * resources and subscribes to the data item's PropertyChanged. OnApplyTemplate then finds the
 * template parts, wires the remove button and checkbox, and paints the first state. Selection,
 * focus and enabled changes repaint through EnsureVisualState and EnsureAllowRemove, checkbox
 * changes are written back to the data item, and Dispose detaches what was wired.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Shapes;
using System.ComponentModel;

namespace Pellarex.EstroAF.WPF.Core {
    public class ESListBoxItem : ListBoxItem, IDisposable {

        /// <summary>
        /// Brushes captured in OnInitialized; the constructor nulls them first, so they hold only
        /// what markup or style set, and null means use the theme value.
        /// </summary>
        protected Brush mXamlForeground;
        protected Brush mXamlBackground;
        protected Brush mXamlBorderBrush;
        /// <summary>
        /// Fill for a selected item, looked up by InitResources.
        /// </summary>
        protected Brush mBackgroundSelected;
        /// <summary>
        /// Template parts found in OnApplyTemplate; each stays null until then, or if the template
        /// lacks it, so every use checks for null.
        /// </summary>
        protected ContentPresenter mPartContentPresenter;
        protected Shape mPartFocusBound;
        protected InnerToggleButton mPartRemoveButton;
        protected TristateCheckBox mPartCheckbox;

        static ESListBoxItem() {
            Type t = typeof(ESListBoxItem);
            // Keys the default style by this type and re-registers IsEnabled with a callback, so
            // enabling or disabling repaints the item (opacity 0.5 when disabled).
            FrameworkElement.DefaultStyleKeyProperty.AddOwner(t, new FrameworkPropertyMetadata(t));
            UIElement.IsEnabledProperty.AddOwner(t, new FrameworkPropertyMetadata(UIElement.IsEnabledProperty.DefaultMetadata.DefaultValue, OnIsEnabledPropertyChanged));
        }

        public ESListBoxItem() {
            // Arrow-key navigation enters the item only once and Tab order inside it is resolved
            // locally.
            KeyboardNavigation.SetDirectionalNavigation(this, KeyboardNavigationMode.Once);
            KeyboardNavigation.SetTabNavigation(this, KeyboardNavigationMode.Local);
            // Nulling the brushes lets OnInitialized tell markup-set brushes from defaults.
            this.Background = null;
            this.BorderBrush = null;
            this.Foreground = null;
        }

        /// <summary>
        /// Holds the reference to the control instance.
        /// </summary>
        public ESListBox Owner { get; internal set; }

        /// <summary>
        /// Write-only; it only affects parts already found, so before the template is applied it
        /// does nothing. It also writes the remove button's IsEnabled, as ToggleDeleteButtonState
        /// does, and the later call wins.
        /// </summary>
        internal bool IsReadOnly {
            set {
                if (mPartCheckbox != null) {
                    mPartCheckbox.IsReadOnly = value;
                }
                if (mPartRemoveButton != null) {
                    this.mPartRemoveButton.IsEnabled = !value;
                }
            }
        }

        #region Private Methods

        private static void OnIsEnabledPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            ((ESListBoxItem)d).EnsureVisualState();
        }

        protected override void OnInitialized(EventArgs e) {
            // Brushes are read before InitResources and the data context work. If DataContext
            // implements INotifyPropertyChanged, Owner must already be set, because
            // EnsureDataContext reads it.
            this.mXamlBackground = this.Background;
            this.mXamlForeground = this.Foreground;
            this.mXamlBorderBrush = this.BorderBrush;

            base.OnInitialized(e);
            this.InitResources();

            if (!WpfUtility.IsDesignMode(this)) {
                this.EnsureDataContext();
                this.DataContextChanged += Item_DataContextChanged;
            }
        }

        public override void OnApplyTemplate() {
            this.mPartContentPresenter = this.Template.FindName("PART_ContentPresenter", this) as ContentPresenter;
            this.mPartFocusBound = this.Template.FindName("PART_FocusBound", this) as Shape;
            this.mPartRemoveButton = this.Template.FindName("PART_ButtonRemove", this) as InnerToggleButton;
            mPartCheckbox = this.Template.FindName("PART_Checkbox", this) as TristateCheckBox;
            base.OnApplyTemplate();

            if (!WpfUtility.IsDesignMode(this)) {
                if (this.mPartRemoveButton != null) {
                    // Handlers are attached each time a template is applied.
                    this.mPartRemoveButton.Click += mPartRemoveButton_Click;
                }
                if (this.mPartCheckbox != null) {
                    if (Owner.IsCheckedPropertyInfo != null) {
                        // The initial value is set before Checked and Unchecked are subscribed, so
                        // loading it does not write back to the data item. The cast throws if the
                        // property does not return a bool.
                        this.mPartCheckbox.IsChecked = (bool)Owner.IsCheckedPropertyInfo.GetValue(this.DataContext);
                    }
                    this.mPartCheckbox.Checked += mPartCheckbox_CheckedOrUnchecked;
                    this.mPartCheckbox.Unchecked += mPartCheckbox_CheckedOrUnchecked;
                    this.mPartCheckbox.Visibility = Owner.ShowCheckbox ? Visibility.Visible : Visibility.Collapsed;
                    this.mPartCheckbox.IsReadOnly = Owner.IsReadOnly;
                }
            }

            this.EnsureVisualState();
            this.EnsureAllowRemove();
        }

        /// <summary>
        /// If the item is already selected, the state is written at once. Otherwise the item is
        /// selected first. During an owner-wide check operation the write follows directly;
        /// otherwise it is handed to Dispatcher.SafeSleep with 200 and the owner's cancellation
        /// token.
        /// </summary>
        void mPartCheckbox_CheckedOrUnchecked(object sender, RoutedEventArgs e) {
            if (this.IsSelected) {
                this.SetIsCheckedOrdUncheckedCore();
            } else {
                this.IsSelected = true;
                if (Owner.RunningMassiveIsCheckedOperation) {
                    this.SetIsCheckedOrdUncheckedCore();
                } else {
                    this.Dispatcher.SafeSleep(200, this.SetIsCheckedOrdUncheckedCore, this.Owner.CancellationToken);
                }
            }
        }

        private void SetIsCheckedOrdUncheckedCore() {
            if (Owner != null && Owner.IsCheckedPropertyInfo != null && mPartCheckbox != null) {
                // IsChecked is a nullable bool, so an indeterminate checkbox writes null into the
                // data property.
                Owner.IsCheckedPropertyInfo.SetValue(this.DataContext, this.mPartCheckbox.IsChecked);
                if (!Owner.RunningMassiveIsCheckedOperation) {
                    // Owner.SetMassiveCheckBoxValue is called only outside an owner-wide check
                    // operation.
                    Owner.SetMassiveCheckBoxValue();
                }
            }
        }

        void mPartRemoveButton_Click(object sender, RoutedEventArgs e) {
            if (Owner != null && Owner.AllowDelete) {
                // Removes the data item, not this container, through the owner.
                Owner.RemoveItem(this.DataContext);
            }
        }

        //Methods below are overriden to update the visual state.
        protected override void OnSelected(RoutedEventArgs e) {
            base.OnSelected(e);
            EnsureVisualState();
            // The remove button depends on selection and on whether selection is active, so every
            // selection and focus change recomputes it.
            this.EnsureAllowRemove();
        }

        protected override void OnUnselected(RoutedEventArgs e) {
            base.OnUnselected(e);
            EnsureVisualState();
            this.EnsureAllowRemove();
        }

        protected override void OnGotKeyboardFocus(KeyboardFocusChangedEventArgs e) {
            base.OnGotKeyboardFocus(e);
            EnsureVisualState();
            this.EnsureAllowRemove();
        }

        protected override void OnLostKeyboardFocus(KeyboardFocusChangedEventArgs e) {
            base.OnLostKeyboardFocus(e);
            EnsureVisualState();
            this.EnsureAllowRemove();
        }

        protected override void OnKeyDown(KeyEventArgs e) {
            base.OnKeyDown(e);
            if (e.Key == Key.Space && Owner != null && !this.Owner.IsReadOnly && this.mPartCheckbox != null) {
                // Negating a nullable bool leaves null as null. True becomes false and false
                // becomes true, which raises Checked or Unchecked and so the write-back.
                this.mPartCheckbox.IsChecked = !this.mPartCheckbox.IsChecked;
            }
        }

        /// <summary>
        /// Initials the resources needed for ESListBoxItem.
        /// </summary>
        private void InitResources() {
            this.mBackgroundSelected = WpfUtility.SafeFindResource<Brush>(this, "Control.Background.Focused", true);
            if (!this.Focusable) {
                // Non-focusable items use the selected fill at 0.4 opacity.
                this.mBackgroundSelected.Opacity = 0.4;
            }
            WpfUtility.InitFontProperties(this);
        }

        private void EnsureDataContext() {
            // Only data items that implement INotifyPropertyChanged are read or watched; any other
            // item leaves IsSelected and Visibility untouched.
            INotifyPropertyChanged dataItem = this.DataContext as INotifyPropertyChanged;
            if (dataItem != null) {
                if (Owner.IsSelectedPropertyInfo != null) {
                    this.IsSelected = (bool)Owner.IsSelectedPropertyInfo.GetValue(dataItem);
                }
                if (Owner.IsVisiblePropertyInfo != null) {
                    this.Visibility = (bool)Owner.IsVisiblePropertyInfo.GetValue(dataItem) ? Visibility.Visible : Visibility.Collapsed;
                }
                dataItem.PropertyChanged += item_PropertyChanged;
            }
        }

        private void item_PropertyChanged(object sender, PropertyChangedEventArgs e) {
            INotifyPropertyChanged item = sender as INotifyPropertyChanged;
            if (item != null) {
                // The event may come from any thread, so the update runs through the dispatcher
                // with the owner's cancellation token. The property name is matched against the
                // owner's three configured names, and names that match none are ignored.
                this.Dispatcher.SafeInvoke(() => {
                    if (e.PropertyName == this.Owner.IsSelectedPropertyName) {
                        if (Owner.IsSelectedPropertyInfo != null) {
                            this.IsSelected = (bool)Owner.IsSelectedPropertyInfo.GetValue(item);
                        }
                        this.EnsureVisualState();
                    } else if (e.PropertyName == Owner.IsVisiblePropertyName) {
                        if (Owner.IsVisiblePropertyInfo != null) {
                            this.Visibility = (bool)Owner.IsVisiblePropertyInfo.GetValue(item) ? Visibility.Visible : Visibility.Collapsed;
                        }
                    } else if (e.PropertyName == Owner.IsCheckedPropertyName) {
                        if (Owner.IsCheckedPropertyInfo != null && mPartCheckbox != null) {
                            this.mPartCheckbox.IsChecked = (bool)Owner.IsCheckedPropertyInfo.GetValue(item);
                        }
                    }
                }, this.Owner.CancellationToken);
            }
        }

        private void EnsureVisualState() {
            //If not initalized or if PART_FocusBound is null, means that VisualState is not ready to be handled.
            if (!this.IsInitialized || this.mPartFocusBound == null)
                return;

            //Sets Cursor of the PART_FocusBound and the PART_FocusBound when applicable.
            this.Cursor = null;
            // Fill and stroke are reset first and then layered: a focus stroke, a hand cursor when
            // focusable, then the fill.
            this.mPartFocusBound.Fill = Brushes.Transparent;
            this.mPartFocusBound.Stroke = Brushes.Transparent;
            this.mPartFocusBound.StrokeThickness = 1;
            if (this.mPartFocusBound != null && this.IsKeyboardFocused) {
                this.mPartFocusBound.Stroke = ControlTheme.ThemedResources.ControlBorderFocused;
            }
            if (this.Focusable) {
                this.Cursor = Cursors.Hand;
            }

            //Sets background when applicable.
            if (this.IsSelected) {
                this.mPartFocusBound.Fill = this.mBackgroundSelected;
            } else {
                // An unselected item shows the markup background, or transparent when none was
                // set.
                this.mPartFocusBound.Fill = this.mXamlBackground ?? Brushes.Transparent;
            }

            //Sets background when selected but not focused more accurately
            if (this.IsSelected) {
                // This overrides the selected fill. For example, a selected item whose list has
                // lost focus gets ListItemSelectionInactiveBackground instead of
                // mBackgroundSelected.
                if (!Selector.GetIsSelectionActive(this) || !this.IsKeyboardFocusWithin)//selector is not focused and another control is focused
                {
                    this.mPartFocusBound.Fill = ControlTheme.ThemedResources.ListItemSelectionInactiveBackground;
                }
            }
            if (mPartContentPresenter != null) {
                this.mPartContentPresenter.MinHeight = ControlTheme.ThemedResources.ContentHeight;
            }
            if (mPartRemoveButton != null && mPartRemoveButton.Content is Path) {
                (mPartRemoveButton.Content as Path).Fill = ControlTheme.ThemedResources.PagerBackground;
            }
            this.Opacity = this.IsEnabled ? 1 : 0.5;
            EnsureForeground();
        }

        private void EnsureForeground() {
            if (!this.IsInitialized) {
                return;
            }
            if (this.mPartContentPresenter != null) {
                if (this.IsFocused || this.IsKeyboardFocusWithin || this.IsKeyboardFocused) {
                    // The foreground is set as an inherited TextElement value on the presenter, so
                    // text inside the content picks it up.
                    TextElement.SetForeground(this.mPartContentPresenter, ControlTheme.ThemedResources.FontColorFocused);
                } else {

                    // Unfocused content uses the markup foreground, or the theme FontColor when
                    // markup set none.
                    TextElement.SetForeground(this.mPartContentPresenter, this.mXamlForeground ?? ControlTheme.ThemedResources.FontColor);
                }
            }
        }

        void Item_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e) {
            INotifyPropertyChanged ino = e.OldValue as INotifyPropertyChanged;
            if (ino != null) {
                // The handler is removed from the old item before EnsureDataContext subscribes to
                // the new one, so changes on the old item no longer reach this container.
                ino.PropertyChanged -= this.item_PropertyChanged;
            }
            this.EnsureDataContext();
            if (this.mPartCheckbox != null && Owner != null && Owner.IsCheckedPropertyInfo != null && e.NewValue != null) {
                // Handlers are removed around the assignment so loading the new item's value is
                // not written back to it through mPartCheckbox_CheckedOrUnchecked.
                this.mPartCheckbox.Checked -= mPartCheckbox_CheckedOrUnchecked;
                this.mPartCheckbox.Unchecked -= mPartCheckbox_CheckedOrUnchecked;
                this.mPartCheckbox.IsChecked = (bool)Owner.IsCheckedPropertyInfo.GetValue(e.NewValue);
                this.mPartCheckbox.Checked += mPartCheckbox_CheckedOrUnchecked;
                this.mPartCheckbox.Unchecked += mPartCheckbox_CheckedOrUnchecked;
            }
        }

        #endregion

        #region IDisposable Members

        public void Dispose() {
            // DataContextChanged is detached before DataContext is nulled below, so clearing it
            // does not run Item_DataContextChanged.
            this.DataContextChanged -= Item_DataContextChanged;
            INotifyPropertyChanged ino = this.DataContext as INotifyPropertyChanged;
            if (ino != null) {
                ino.PropertyChanged -= this.item_PropertyChanged;
            }
            if (this.mPartRemoveButton != null) {
                mPartRemoveButton.Click -= mPartRemoveButton_Click;
            }
            this.mPartRemoveButton = null;
            if (this.mPartCheckbox != null) {
                this.mPartCheckbox.Checked -= this.mPartCheckbox_CheckedOrUnchecked;
                this.mPartCheckbox.Unchecked -= this.mPartCheckbox_CheckedOrUnchecked;
            }
            this.mPartCheckbox = null;
            // After handlers are removed, bindings are cleared and the data context and template
            // dropped.
            BindingOperations.ClearAllBindings(this);
            this.VisualTreeRemoveAllEventHandlers();
            this.DataContext = null;
            this.Template = null;
        }

        #endregion

        internal void EnsureAllowRemove() {
            if (this.mPartRemoveButton != null) {
                // Visible only when the item is selected, its selection is active and the owner
                // allows deletion; Owner must be set.
                this.mPartRemoveButton.Visibility = this.IsSelected && this.Owner.AllowDelete && Selector.GetIsSelectionActive(this) ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        internal void ToggleDeleteButtonState(bool canDelete) {
            if (this.mPartRemoveButton != null) {
                // Changes only IsEnabled; visibility is still decided by EnsureAllowRemove.
                this.mPartRemoveButton.IsEnabled = canDelete;
            }
        }

    }
}
