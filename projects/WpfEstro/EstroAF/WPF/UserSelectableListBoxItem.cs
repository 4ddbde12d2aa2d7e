/*
 * A content container that selects its data item on a left click, or on Return or Space, and keeps
 * selection single within its owning items control. Selecting clears IsSelected on the other
 * containers and sets it on the item and on itself. It then updates the owner's SelectedItem when
 * the owner is a UserSelectableListBox<T>. Changes to IsSelected, from code or a two-way binding,
 * call the OnSelected and OnUnselected hooks.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;

namespace Pellarex.EstroAF.WPF
{
    public class UserSelectableListBoxItem<T> : ContentControl where T : class
    {
        public UserSelectableListBoxItem()
        {
        }

        /// <summary>
        /// Defaults to false and binds two-way by default, so a binding to a model flag writes
        /// back. AffectsRender redraws the item when it flips.
        /// </summary>
        public static readonly DependencyProperty IsSelectedProperty =
            DependencyProperty.Register(nameof(IsSelected), typeof(bool), typeof(UserSelectableListBoxItem<T>),
                new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.AffectsRender | FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnIsSelectedChanged));

        public bool IsSelected
        {
            set { SetValue(IsSelectedProperty, value); }
            get { return (bool)(GetValue(IsSelectedProperty)); }
        }

        /// <summary>
        /// Runs only when the value actually changes, so setting true twice calls OnSelected once.
        /// </summary>
        private static void OnIsSelectedChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            UserSelectableListBoxItem<T> selectableListBoxItem = (UserSelectableListBoxItem<T>)d;
            if (selectableListBoxItem.IsSelected)
                selectableListBoxItem.OnSelected();
            else
                selectableListBoxItem.OnUnselected();
        }

        protected virtual void OnSelected()
        {
        }

        protected virtual void OnUnselected()
        {
        }

        /// <summary>
        /// Set by a press on this item and consumed by the release, so a release after a press that
        /// began elsewhere doesn't select.
        /// </summary>
        private bool mHasMouseLeftButtonDown;
        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            SetIsMouseLeftButtonDown();
        }

        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonUp(e);
            // The flag is cleared only when DataContext is a T; otherwise it stays set for the
            // next release.
            if (IsEnabled && mHasMouseLeftButtonDown)
            {
                var item = DataContext as T;
                if (item != null)
                {
                    SelectItem(item);
                    mHasMouseLeftButtonDown = false;
                }
            }
        }

        protected virtual void SetIsMouseLeftButtonDown()
        {
            mHasMouseLeftButtonDown = true;
        }

        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            // the following handling allows the items to be selected with the
            // space and return keys when navigating using the keyboard

            base.OnPreviewKeyDown(e);

            // A handler earlier in the tunnel that marked the key handled prevents selection.
            if (e.Handled)
                return;

            if (IsEnabled)
            {
                if (e.Key == Key.Return || e.Key == Key.Space)
                {
                    // Only unmodified keys select; Shift+Space or Ctrl+Return do nothing here.
                    if (Keyboard.Modifiers == ModifierKeys.None)
                        SelectItem((T)DataContext);
                }
            }
        }

        private void SelectItem(T item)
        {
            // The owner is the items control whose items panel is this container's visual parent.
            var parent = ItemsControl.GetItemsOwner(VisualTreeHelper.GetParent(this));

            // Only containers are cleared here, this one excepted. The ToList copy keeps the loop
            // independent of anything the cleared containers trigger.
            foreach (var other in parent.Items.OfType<T>().ToList())
            {
                var tabItem = parent.ItemContainerGenerator.ContainerFromItem(other) as UserSelectableListBoxItem<T>;
                if (tabItem != null && tabItem != this)
                {
                    tabItem.IsSelected = false;
                }
            }

            var usItem = item as UserSelectableItem;
            // Setting the model flag can reach UserSelectableListBox's weak listener, which clears
            // the other model items.
            if (usItem != null)
                usItem.IsSelected = true;

            IsSelected = true;

            var userSelectableListBox = parent as UserSelectableListBox<T>;
            if (userSelectableListBox != null)
            {
                if (userSelectableListBox.SelectedItem == item)
                {
                    // the change preview will not be triggered since the sources are the same

                    // focus manually
                    FocusManager.SetFocusedElement(userSelectableListBox, this);

                    // raise the change event manually
                    userSelectableListBox.RaiseEvent(new SelectionChangedEventArgs(
                        UserSelectableListBox<T>.SelectionChangedEvent, new List<T>(), new List<T>() { item }));
                }
                else
                {
                    // Assigning a new SelectedItem makes the Selector raise SelectionChanged, and
                    // the list's OnSelectionChanged then updates the added and removed items.
                    userSelectableListBox.SelectedItem = item;
                }
            }
        }
    }
}
