/*
 * A themed list box item for SelectableList that draws its selection state through template parts.
 * The selected border, triangle and image path are shown only while the item is selected, and a
 * fixed border's stroke marks focus. Every change of selection, focus or enabled state recomputes
 * all colours and visibilities. Selection changes are written back to the data item through the
 * owner's IsSelectedPropertyInfo. BorderThickness and Padding are forwarded to template parts
 * rather than applied to the item itself.
 */
namespace Pellarex.EstroAF.WPF.Core
{
   using System;
   using System.Threading;
   using System.Windows;
   using System.Windows.Controls;
   using System.Windows.Data;
   using System.Windows.Shapes;

   public class SelectableListItem : ListBoxItem, IDisposable
   {
      private Panel mPartPanel;
      private Path mSelectedTrianglePath;
      private Path mSelectedImagePath;
      private Rectangle mPartFixedBorder;
      private Border mPartSelectedBorder;

      static SelectableListItem()
      {
         var thisType =  typeof(SelectableListItem);
         FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(thisType, new FrameworkPropertyMetadata(thisType));
         // For this type, BorderThickness and Padding both default to 4 on every side. Their
         // change callbacks push new values into the selected border and the panel.
         Control.BorderThicknessProperty.OverrideMetadata(thisType, new FrameworkPropertyMetadata(new Thickness(4.0), OnBorderThicknessChanged));
         Control.PaddingProperty.AddOwner(thisType, new FrameworkPropertyMetadata(new Thickness(4.0), OnPaddingPropertyChanged));
      }


      /// <summary>
      /// Set by the owning list. While it is null, selection is not written back and the
      /// cancellation token is None.
      /// </summary>
      internal SelectableList Owner { get; set; }


      /// <summary>
      /// Uses the owner's token, or CancellationToken.None when the item has no owner.
      /// </summary>
      private CancellationToken CancellationToken
      {
         get
         {
            if (this.Owner != null)
            {
               return this.Owner.CancellationToken;
            }

            return CancellationToken.None;
         }
      }


      private static void OnBorderThicknessChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
      {
         var item = (SelectableListItem)d;
         item.EnsureBorderThickness();
      }


      private static void OnPaddingPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
      {
         var item = (SelectableListItem)d;
         item.EnsurePadding();
      }


      protected override void OnInitialized(System.EventArgs e)
      {
         base.OnInitialized(e);
         this.InitResources();
      }


      public override void OnApplyTemplate()
      {
         base.OnApplyTemplate();

         // Any part missing from the template stays null, and each Ensure method checks its part
         // before use.
         this.mPartPanel = Template.FindName("PART_Panel", this) as Panel;
         this.mPartSelectedBorder = Template.FindName("PART_SelectedBorder", this) as Border;
         this.mPartFixedBorder = Template.FindName("PART_FixedBorder", this) as Rectangle;
         this.mSelectedTrianglePath = Template.FindName("SelectedTrianglePath", this) as Path;
         this.mSelectedImagePath = Template.FindName("SelectedImagePath", this) as Path;


         // The enabled-state listener is attached only at run time.
         if (WpfUtility.IsDesignMode(this) == false)
         {
            this.IsEnabledChanged += SelectableListItem_IsEnabledChanged;
         }

         // With the parts now known, the visual state, padding and border thickness are reapplied.
         // Values set before the template existed had no part to reach.
         this.EnsureVisualState();
         this.EnsurePadding();
         this.EnsureBorderThickness();
      }

      private void SelectableListItem_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
      {
         this.EnsureVisualState();
      }


      protected override void OnSelected(System.Windows.RoutedEventArgs e)
      {
         base.OnSelected(e);
         this.EnsureVisualState();

         // Selection is written back after the visuals are updated, so the data item's flag
         // matches IsSelected.
         this.SyncListItemWithContext();
      }


      protected override void OnUnselected(System.Windows.RoutedEventArgs e)
      {
         base.OnUnselected(e);
         this.EnsureVisualState();

         this.SyncListItemWithContext();
      }


      protected override void OnGotFocus(System.Windows.RoutedEventArgs e)
      {
         base.OnGotFocus(e);
         this.EnsureVisualState();
      }


      protected override void OnLostFocus(System.Windows.RoutedEventArgs e)
      {
         base.OnLostFocus(e);
         this.EnsureVisualState();
      }


      private void SyncListItemWithContext()
      {
         // Nothing is written when there is no owner, no data context or no property to write to.
         if (this.Owner == null || this.DataContext == null || (this.Owner != null && this.Owner.IsSelectedPropertyInfo == null))
         {
            return;
         }

         // Reflection sets the data item's selection property; for example, selecting the item
         // stores true into it.
         this.Owner.IsSelectedPropertyInfo.SetValue(this.DataContext, this.IsSelected);
      }


      private void EnsurePadding()
      {
         if (this.mPartPanel != null)
         {
            // Padding becomes the panel's margin. With the default of 4, the content gets a 4-unit
            // gap on each side.
            this.mPartPanel.Margin = this.Padding;
         }
      }


      private void EnsureBorderThickness()
      {
         if (this.mPartSelectedBorder != null)
         {
            // The thickness applies to the selection border, not to the item's own border.
            this.mPartSelectedBorder.BorderThickness = this.BorderThickness;
         }
      }


      private void EnsureVisualState()
      {
         // Does nothing until the item is initialized.
         if (this.IsInitialized == false)
         {
            return;
         }

         // Each call first resets the parts to the unselected, unfocused look. The focus and
         // selection checks below then override that, so the result depends only on the current
         // state.
         if (this.mPartFixedBorder != null)
         {
            this.mPartFixedBorder.Fill = ControlTheme.ThemedResources.ControlBackground;
            this.mPartFixedBorder.Stroke = ControlTheme.ThemedResources.ControlBorderAlternative;
         }

         if (this.mPartSelectedBorder != null)
         {
            this.mPartSelectedBorder.BorderBrush = ControlTheme.ThemedResources.ControlBorderFocused;
            // Hidden rather than Collapsed keeps the border's layout space, so selecting an item
            // does not change its size.
            this.mPartSelectedBorder.Visibility = Visibility.Hidden;
         }

         if (this.mSelectedTrianglePath != null)
         {
            this.mSelectedTrianglePath.Fill = ControlTheme.ThemedResources.ControlBorderFocused;
         }

         if (this.mSelectedImagePath != null)
         {
            this.mSelectedImagePath.Fill = ControlTheme.ThemedResources.FontColorAlternative;
         }

         // Focus on the item itself, or on any element inside it, switches the fixed border's
         // stroke to the focused brush.
         if (this.IsFocused || this.IsKeyboardFocused || this.IsKeyboardFocusWithin)
         {
            if (this.mPartFixedBorder != null)
            {
               this.mPartFixedBorder.Stroke = ControlTheme.ThemedResources.ControlBorderFocused;
            }
         }


         if (this.IsSelected)
         {
            if (this.mPartSelectedBorder != null)
            {
               this.mPartSelectedBorder.Visibility = Visibility.Visible;
            }

            if (this.mSelectedTrianglePath != null)
            {
               this.mSelectedTrianglePath.Visibility = Visibility.Visible;
            }

            if (this.mSelectedImagePath != null)
            {
               this.mSelectedImagePath.Visibility = Visibility.Visible;
            }
         }
         else
         {
            // When the item is not selected, the selected border keeps the Hidden value set above.
            if (this.mSelectedTrianglePath != null)
            {
               this.mSelectedTrianglePath.Visibility = Visibility.Hidden;
            }

            if (this.mSelectedImagePath != null)
            {
               this.mSelectedImagePath.Visibility = Visibility.Hidden;
            }
         }

         // Disabled items are drawn at half opacity.
         this.Opacity = this.IsEnabled == true ? 1.0 : 0.5;
      }


      private void InitResources()
      {
         WpfUtility.InitFontProperties(this);
      }

      public void Dispose()
      {
         // Releases bindings, handlers, the owner reference and the template, so the item no
         // longer holds references to the list or its visuals.
         BindingOperations.ClearAllBindings(this);
         WpfUtility.VisualTreeRemoveAllEventHandlers(this);

         this.Owner = null;

         this.Template = null;

         this.IsEnabledChanged -= SelectableListItem_IsEnabledChanged;
      }
   }
}
