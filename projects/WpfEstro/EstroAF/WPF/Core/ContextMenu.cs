/*
 * A themed context menu. Outside design mode it takes its background, border and font colour from
 * ControlTheme once it is initialized. Each MenuItem container is disposed as it is cleared, and
 * Dispose releases the menu's own bindings, items and template.
 */
namespace Pellarex.EstroAF.WPF.Core
{
   using System;
   using System.Windows;
   using System.Windows.Controls;
   using System.Windows.Data;

   public class ContextMenu : System.Windows.Controls.ContextMenu, IDisposable
   {
      private Style mMenuItemStyle;

      public ContextMenu()
      {
         this.DefaultStyleKey = typeof(ContextMenu);
      }


      protected override void OnInitialized(System.EventArgs e)
      {
         base.OnInitialized(e);
         // Theme resources are applied only at run time, so the designer keeps the values from the
         // default style.
         if (WpfUtility.IsDesignMode(this) == false)
         {
            this.InitResources();
         }
      }

      private void InitResources()
      {
         this.Background = ControlTheme.ThemedResources.ControlBackground;
         this.BorderBrush = ControlTheme.ThemedResources.ControlBorder;
         this.Foreground = ControlTheme.ThemedResources.FontColor;

         this.mMenuItemStyle = WpfUtility.SafeFindResource<Style>(this, "ContextMenu.MenuItem", false);

         WpfUtility.InitFontProperties(this);
      }


      /// <summary>
      /// Only containers of the Core MenuItem type are disposed here, which detaches their
      /// data-context listeners and bindings. Any other container type passes through untouched.
      /// </summary>
      protected override void ClearContainerForItemOverride(DependencyObject element, object item)
      {
         base.ClearContainerForItemOverride(element, item);

         var e = element as MenuItem;
         e?.Dispose();
      }

      /// <summary>
      /// Clears bindings, the item source and the template so the menu drops its references to data
      /// and visuals.
      /// </summary>
      public void Dispose()
      {
         BindingOperations.ClearAllBindings(this);
         this.ItemsSource = null;
         this.Template = null;
      }
   }
}
