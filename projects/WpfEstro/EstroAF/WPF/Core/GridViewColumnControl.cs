/*
 * A grid column header control. Once its template is applied, it shows the help icon only when the
 * column definition has a tooltip, and sets the open-card icon from whether the column's code view
 * has a linked card. Outside design mode, a click opens the card when that icon is visible, unless
 * the click landed on the help icon. Ticks on the select-column checkbox are forwarded to the
 * column, or reverted when the parent list is read-only or disabled.
 */
namespace Pellarex.EstroAF.WPF.Core
{
   using System.Threading;
   using System.Windows;
   using System.Windows.Input;
   using System.Windows.Media;
   using System.Windows.Shapes;
   using Pellarex.EstroAF.Core;
   using UIMode = Pellarex.EstroAF.WPF.UIMode;

   public class GridViewColumnControl : BaseListColumnControl
   {
      /// <summary>
      /// Template parts found in OnApplyTemplate. Each stays null if the template has no element
      /// with that name.
      /// </summary>
      protected Path mPartHelp;
      protected Path mOpenCardImagePath;


      static GridViewColumnControl()
      {
         var thisType = typeof(GridViewColumnControl);
         FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(thisType, new FrameworkPropertyMetadata(thisType));
      }


      public GridViewColumnControl()
      {
         this.Focusable = false;
         this.Background = null;
         this.Foreground = null;
      }


      /// <summary>
      /// Null when the base column is not a GridColumn, which makes OnClick return early and
      /// GetCancellationToken fall back to None.
      /// </summary>
      private GridColumn Column => this.mColumn as GridColumn;


      protected override CancellationToken GetCancellationToken()
      {
         // Falls back to CancellationToken.None when there is no column or parent list.
         if (this.Column != null && this.Column.ParentList != null)
         {
            return this.Column.ParentList.CancellationToken;
         }

         return CancellationToken.None;
      }


      public override void OnApplyTemplate()
      {
         base.OnApplyTemplate();

         this.mPartHelp = this.Template.FindName("PART_Help", this) as Path;
         this.mOpenCardImagePath = this.Template.FindName("OpenCardPathImage", this) as Path;

         if (this.mColumnHeader != null && this.mColumnHeader.Column != null)
         {
            var c = this.mColumnHeader.Column as GridColumn;
            if (c != null)
            {
               if (c != null)
               {
                  var def = c.Definition as CodeDefinition;
                  if (def != null)
                  {
                     // When a CodeControlDescriptor is present, its ViewName overrides the
                     // definition's own ViewName.
                     var viewName = def.ViewName;
                     var descriptor = def.ControlDescriptor as CodeControlDescriptor;
                     if (descriptor != null)
                     {
                        viewName = descriptor.ViewName;
                     }

                     if (!string.IsNullOrEmpty(viewName))
                     {
                        var grid = this.mItemsOwner as ESGrid;
                        // The card lookup runs only inside an ESGrid at run time. Otherwise the
                        // open-card icon keeps the visibility given by its template.
                        if (grid != null && WpfUtility.IsDesignMode(this) == false)
                        {
                           var ccfg = grid.GetCodeConfig(viewName);
                           this.SetOpenCardButtonVisibility(!string.IsNullOrEmpty(ccfg.LinkedCard));
                        }
                     }
                  }

                  this.mPartHelp.Visibility = c.Definition.Tooltip == null ? Visibility.Collapsed : Visibility.Visible;
                  this.mPartHelp.ToolTip = c.Definition.Tooltip;
               }
            }
         }

         this.EnsureVisualState();
      }


      protected override void OnClick()
      {
         base.OnClick();

         if (this.Column == null || this.mUIMode == UIMode.Design)
         {
            return;
         }
           
         var cd = this.Column.Definition as CodeDefinition;
         if (cd != null)
         {
            if (this.mPartHeader != null)
            {
               // Hit-tests the mouse position so that a click on the help path, which carries the
               // tooltip, does not also open the card.
               Point p = Mouse.GetPosition(this);
               var elem = this.InputHitTest(p) as System.Windows.Shapes.Path;

               if (elem != null && elem == this.mPartHelp)
               {
                  return;
               }
            }

            // Se col. Cod apri card
            if (this.mOpenCardImagePath.Visibility == Visibility.Visible)
            {
               // The icon's visibility, set from the linked-card lookup, decides whether the click
               // opens the card.
               this.Column.ShowCardOrActiveCard();
            }
         }
      }


      private void EnsureVisualState()
      {
         // Does nothing until the control is initialized.
         if (this.IsInitialized == false)
         {
            return;
         }

         this.Opacity = 1.0;

         if (!WpfUtility.IsDesignMode(this))
         {
            if (this.IsEnabled == true)
            {
               if (this.mPartHelp != null)
               {
                  // mXamlForeground, when set, takes priority over the themed opposite font colour
                  // for both icons.
                  this.mPartHelp.Fill = this.mXamlForeground ?? ControlTheme.ThemedResources.FontColorOpposite;
               }

               if (this.mOpenCardImagePath != null)
               {
                  this.mOpenCardImagePath.Fill = this.mXamlForeground ?? ControlTheme.ThemedResources.FontColorOpposite;
               }
            }
            else
            {
               // A disabled control is drawn at half opacity, and the icon fills keep their
               // previous brushes.
               this.Opacity = 0.5;
            }
         }
         else
         {
            if (this.mPartHelp != null)
            {
               // Design mode uses fixed brushes instead of theme resources, but mXamlForeground
               // still takes priority.
               this.mPartHelp.Fill = this.mXamlForeground ?? new SolidColorBrush(Color.FromRgb(53, 89, 126));
            }

            if (this.mOpenCardImagePath != null)
            {
               this.mOpenCardImagePath.Fill = this.mXamlForeground ?? Brushes.White;
            }
         }
      }

      protected override void OnSelectColumnHeaderChecked()
      {
         base.OnSelectColumnHeaderChecked();

         if (this.Column.ParentList.IsReadOnly == true || this.Column.ParentList.IsEnabled == false)
         {
            // The handler is detached while the checkbox is forced back to unchecked, so reverting
            // the tick does not run the unchecked logic.
            this.mPartSelectColumn.Unchecked -= this.mPartSelectColumn_Unchecked;
            this.mPartSelectColumn.IsChecked = false;
            this.mPartSelectColumn.Unchecked += this.mPartSelectColumn_Unchecked;
            return;
         }

         this.Column.OnSelectionStateChanged(true);
      }


      protected override void OnSelectColumnHeaderUnchecked()
      {
         base.OnSelectColumnHeaderUnchecked();
         if (this.Column.ParentList.IsReadOnly == true || this.Column.ParentList.IsEnabled == false)
         {
            // The same revert in the other direction: the checked handler is detached while the
            // box is set back to checked.
            this.mPartSelectColumn.Checked -= this.mPartSelectColumn_Checked;
            this.mPartSelectColumn.IsChecked = true;
            this.mPartSelectColumn.Checked += this.mPartSelectColumn_Checked;
            return;
         }

         this.Column.OnSelectionStateChanged(false);
      }

      internal void SetOpenCardButtonVisibility(bool visible)
      {
         if (this.mOpenCardImagePath != null)
         {
            this.mOpenCardImagePath.Visibility = visible ? Visibility.Visible : Visibility.Collapsed;
            // The hand cursor shows that a click will open the card. The cursor is changed only
            // when the icon part exists.
            Cursor = visible ? Cursors.Hand : Cursors.Arrow;
         }
      }
   }
}
