/*
 * A themed menu item that mirrors a ContextItem data context. On a data-context change it copies
 * the item's text into the header, turns its icon into an image, and listens for property changes
 * to update enabled state and visibility. Colours follow the theme and switch between normal and
 * focused brushes as the mouse enters and leaves. Dispose detaches listeners, bindings, data and
 * template, and the ContextMenu calls it when it clears the container.
 */
namespace Pellarex.EstroAF.WPF.Core
{
   using System;
   using System.ComponentModel;
   using System.Windows;
   using System.Windows.Controls;
   using System.Windows.Data;
   using System.Windows.Documents;
   using System.Windows.Input;
   using System.Windows.Media;
   using System.Windows.Media.Imaging;
   using System.Windows.Shapes;
   using Pellarex.EstroAF.Core;

   public class MenuItem : System.Windows.Controls.MenuItem, IDisposable
   {
      /// <summary>
      /// Template parts found in OnApplyTemplate. Each may be null and is checked before use.
      /// </summary>
      private Shape mBackgroundElement;
      private ContentPresenter mHeaderPresenter;
      private ContentPresenter mIcon;

      public MenuItem()
      {
         this.DefaultStyleKey = typeof(MenuItem);

         if (WpfUtility.IsDesignMode(this) == false)
         {
            // The data-context listener is attached only at run time, so design mode gets no
            // ContextItem syncing.
            this.DataContextChanged += MenuItem_DataContextChanged;
         }

         this.MinWidth = 180;
      }

      private void MenuItem_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
      {
         // Only a ContextItem data context is handled. Any other value, including null, leaves the
         // header, icon and listeners as they were.
         var ci = e.NewValue as ContextItem;
         if (ci != null)
         {
            // The property listener moves from the old context to the new one, so the item stops
            // reacting to its previous data object.
            var oldNotifyer = e.OldValue as INotifyPropertyChanged;
            if (oldNotifyer != null)
            {
               oldNotifyer.PropertyChanged -= this.DataContext_PropertyChanged;
            }

            var notifyer = e.NewValue as INotifyPropertyChanged;
            if (notifyer != null)
            {
               notifyer.PropertyChanged += this.DataContext_PropertyChanged;
            }

            this.Header = ci.Text;
            // When the item has no icon, the existing Icon and its presenter's visibility are left
            // unchanged.
            if (ci.Icon != null)
            {
               var bitmapImage = ImageHelper.Convert(ci.Icon) as BitmapImage;
               if (bitmapImage != null)
               {
                  var img = new System.Windows.Controls.Image { Source = bitmapImage };
                  img.Width = bitmapImage.PixelWidth;
                  img.Height = bitmapImage.Height;
                  // The image is sized from the bitmap and drawn with high-quality scaling.
                  RenderOptions.SetBitmapScalingMode(img, BitmapScalingMode.HighQuality);
                  this.Icon = img;
               }

               this.EnsureIconVisibility();
            }
         }
      }

      private void DataContext_PropertyChanged(object sender, PropertyChangedEventArgs e)
      {
         var ci = sender as ContextItem;

         // Only IsReadOnly and IsVisible changes are mirrored; other property names are ignored.
         switch (e.PropertyName)
         {
            case nameof(ContextItem.IsReadOnly):
               this.IsEnabled = ci.IsReadOnly == true;
               break;
            case nameof(ContextItem.IsVisible):
               // Items that are not visible are collapsed, so they take no space in the menu.
               this.Visibility = ci.IsVisible == true ? Visibility.Visible : Visibility.Collapsed;
               break;
            default:
               break;
         }


      }

      protected override void OnInitialized(System.EventArgs e)
      {
         base.OnInitialized(e);
         this.InitResources();
      }

      public override void OnApplyTemplate()
      {
         // Parts are looked up first, so the icon visibility and colours below are applied to the
         // new template's elements.
         this.mBackgroundElement = this.Template.FindName("BackgroundGradient", this) as Shape;
         this.mHeaderPresenter = this.Template.FindName("HeaderHost", this) as ContentPresenter;
         this.mIcon = this.Template.FindName("Icon", this) as ContentPresenter;

         base.OnApplyTemplate();
         this.EnsureIconVisibility();
         this.EnsureVisualState();
      }


      private void EnsureIconVisibility()
      {
         if (this.mIcon != null)
         {
            // The icon presenter is collapsed when there is no Icon, so text-only items show no
            // empty icon area.
            this.mIcon.Visibility = this.Icon != null ? Visibility.Visible : Visibility.Collapsed;
         }
      }


      private void EnsureVisualState()
      {
         if (WpfUtility.IsDesignMode(this) == false)
         {
            // IsHighlighted selects the focused brushes. OnMouseEnter and OnMouseLeave call this
            // method to refresh them.
            this.Background = this.IsHighlighted == true ? ControlTheme.ThemedResources.ControlBackgroundFocused : ControlTheme.ThemedResources.ControlBackground;
            this.BorderBrush = this.IsHighlighted == true ? ControlTheme.ThemedResources.ControlBorderFocused : ControlTheme.ThemedResources.ControlBorder;
            this.Foreground = this.IsHighlighted == true ? ControlTheme.ThemedResources.FontColorSelected : ControlTheme.ThemedResources.FontColor;

            if (this.mBackgroundElement != null)
            {
               // The template's background shape always gets the focused brush, whatever the
               // highlight state.
               this.mBackgroundElement.Fill = ControlTheme.ThemedResources.ControlBackgroundFocused;
            }

            if (this.mHeaderPresenter != null)
            {
               this.mHeaderPresenter.MinHeight = ControlTheme.ThemedResources.ContentHeight;
               TextElement.SetFontSize(this.mHeaderPresenter, ControlTheme.ThemedResources.FontSize);
            }
         }
         else
         {
            // Design mode uses fixed colours and does not consult the theme resources.
            this.Background = Brushes.White;
            this.BorderBrush = Brushes.WhiteSmoke;
            this.Foreground = Brushes.Black;
         }
      }

      protected override void OnMouseEnter(MouseEventArgs e)
      {
         base.OnMouseEnter(e);
         this.EnsureVisualState();
      }

      protected override void OnMouseLeave(MouseEventArgs e)
      {
         base.OnMouseLeave(e);
         this.EnsureVisualState();
      }


      private void InitResources()
      {
         WpfUtility.InitFontProperties(this);
      }


      public void Dispose()
      {
         // Handlers are detached before DataContext is set to null, so clearing it does not run
         // MenuItem_DataContextChanged.
         this.DataContextChanged -= MenuItem_DataContextChanged;
         var notifyer = this.DataContext as INotifyPropertyChanged;
         if (notifyer != null)
         {
            notifyer.PropertyChanged -= this.DataContext_PropertyChanged;
         }


         BindingOperations.ClearAllBindings(this);
         WpfUtility.VisualTreeRemoveAllEventHandlers(this);

         this.ItemsSource = null;
         this.DataContext = null;

         this.Template = null;
      }
   }
}
