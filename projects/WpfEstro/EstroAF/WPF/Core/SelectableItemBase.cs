/*
 * Base for list item containers that select themselves on a left click, or on Enter or Space
 * without modifiers. Selecting clears IsSelected on the sibling containers of the owning
 * ItemsControl and sets it here. When the owner is a SelectableListBase, it also updates that
 * owner's SelectedItem. Changes of IsSelected are passed to the overridable OnSelected and
 * OnUnselected hooks.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;

namespace Pellarex.EstroAF.WPF.Core
{
    public class SelectableItemBase : ContentControl, IDisposable
    {
        #region static members
        /// <summary>
        /// Binds two-way by default, so a binding on IsSelected receives the value set by
        /// SelectItem.
        /// </summary>
        public static readonly DependencyProperty IsSelectedProperty = DependencyProperty.Register("IsSelected", typeof(bool), typeof(SelectableItemBase),
            new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.AffectsRender | FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnIsSelectedChanged));
        #endregion

        #region instance members
        private bool mHasMouseLeftButtonDown;

        private bool disposedValue;

        public bool IsSelected
        {
            get { return (bool)GetValue(IsSelectedProperty); }
            set { SetValue(IsSelectedProperty, value); }
        }

        private static void OnIsSelectedChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            SelectableItemBase item = (SelectableItemBase)d;

            if (item.IsSelected)
                item.OnSelected();
            else
                item.OnUnselected();
        }

        protected virtual void OnSelected()
        {
        }

        protected virtual void OnUnselected()
        {
        }

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);

            SetIsMouseLeftButtonDown();
        }

        /// <summary>
        /// Selects only when the button went down on this item and the item is enabled; the flag is
        /// cleared only after a selection.
        /// </summary>
        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonUp(e);

            if (this.IsEnabled && mHasMouseLeftButtonDown)
            {
                SelectItem(this.DataContext);

                mHasMouseLeftButtonDown = false;
            }
        }

        /// <summary>
        /// Virtual so subclasses can decide when a press counts toward selection; while the flag is
        /// unset, mouse up does nothing.
        /// </summary>
        protected virtual void SetIsMouseLeftButtonDown()
        {
            mHasMouseLeftButtonDown = true;
        }

        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            base.OnPreviewKeyDown(e);

            if (this.IsEnabled)
            {
                if (e.Key == Key.Return || e.Key == Key.Space)
                    if (Keyboard.Modifiers == ModifierKeys.None)
                    {
                        SelectItem(this.DataContext);
                    }
            }
        }

        /// <summary>
        /// Expects the visual parent to be the items host of an ItemsControl. Containers not
        /// currently generated return null from ContainerFromItem and are skipped. If the owner's
        /// SelectedItem already is this item, setting it again would raise no change. In that case
        /// the item takes focus and a SelectionChanged is raised by hand, listing the item as
        /// added.
        /// </summary>
        private void SelectItem(object item)
        {
            #region dirty imiplementations, but it works
            ItemsControl lb = ItemsControl.GetItemsOwner(System.Windows.Media.VisualTreeHelper.GetParent(this));

            foreach (var i in lb.Items.OfType<object>().ToList())
            {
                SelectableItemBase lbi = lb.ItemContainerGenerator.ContainerFromItem(i) as SelectableItemBase;

                if (lbi != null && lbi != this)
                {
                    lbi.IsSelected = false;
                }
            }

            IsSelected = true;

            if (lb is SelectableListBase slb)
            {
                if (slb.SelectedItem == item)
                {
                    FocusManager.SetFocusedElement(slb, this);

                    // refresh to load custom data template            
                    slb.RaiseEvent(new SelectionChangedEventArgs(Selector.SelectionChangedEvent, new List<object>(), new List<object>(new object[] { item })));
                }
                else
                    slb.SelectedItem = item;
            }
            #endregion
        }

        protected virtual void OnDispose()
        {
            // for child classes to implment
        }

        /// <summary>
        /// Runs OnDispose at most once. Dispose is implemented explicitly, so callers must go
        /// through IDisposable.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    OnDispose();
                }
                disposedValue = true;
            }
        }

        void IDisposable.Dispose()
        {
            // 請勿變更此程式碼。請將清除程式碼放入 'Dispose(bool disposing)' 方法
            Dispose(disposing: true);
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
