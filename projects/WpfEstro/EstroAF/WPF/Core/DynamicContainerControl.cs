/*
 * A list item container for DynamicContentItem data. When clicked with Ctrl and Alt both held, it
 * shows a message box listing the item's Name and Text.
 */
namespace Pellarex.EstroAF.WPF.Core
{
   using System;
   using System.Windows;
   using System.Windows.Input;
   using Pellarex.EstroAF.Core;

   public class DynamicContainerControl : CollapsibleGenericListBoxItem
   {
      protected override void OnPreviewMouseLeftButtonDown(System.Windows.Input.MouseButtonEventArgs e)
      {
         base.OnPreviewMouseLeftButtonDown(e);

         // Both modifiers must be down and the data context must be a DynamicContentItem;
         // otherwise only the base handling runs.
         if ((Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control && (Keyboard.Modifiers & ModifierKeys.Alt) == ModifierKeys.Alt)
         {
            var container = this.DataContext as DynamicContentItem;
            if (container != null)
            {
               MessageBox.Show("Tab:" + Environment.NewLine + "Nome = " + container.Name + Environment.NewLine + "Descrizione = " + container.Text);
            }
         }
      }
   }
}
