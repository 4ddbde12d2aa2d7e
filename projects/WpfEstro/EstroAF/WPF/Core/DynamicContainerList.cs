/*
 * A collapsible list box of DynamicContentItem entries. It creates DynamicContainerControl
 * containers capped at the list width and lets callers add or remove items directly on its
 * EnumCollection source.
 */
namespace Pellarex.EstroAF.WPF.Core
{
   using System.Windows;
   using Pellarex.EstroAF.Builder;
   using Pellarex.EstroAF.Core;

   public class DynamicContainerList : CollapsibleGenericListBox
   {
      protected override void OnInitialized(System.EventArgs e)
      {
         base.OnInitialized(e);
         if (WpfUtility.IsDesignMode(this) == false)
         {
            this.CollapsedItemTemplate = WpfUtility.SafeFindResource<DataTemplate>(this, "CollapsedDynamicContentItemDataTemplate", false);
         }
      }


      protected override DependencyObject GetContainerForItemOverride()
      {
         return new DynamicContainerControl { Owner = this, MaxWidth = this.ListWidth };
      }


      public void Add(DynamicContentItem containerInfo)
      {
         // If ItemsSource is null or of another type, a new empty EnumCollection replaces it
         // before the item is added, and the previous source is dropped.
         var ds = this.ItemsSource as EnumCollection<DynamicContentItem>;
         if (ds == null)
         {
            var list = new System.Collections.Generic.List<DynamicContentItem>();
            ds = EnumCollectionBuilder.ConvertList(list);
            this.ItemsSource = ds;
         }
         ds.Add(containerInfo);
      }


      public void Remove(DynamicContentItem dynamicContentItem)
      {
         // Remove does nothing when the source is not an EnumCollection.
         var ds = this.ItemsSource as EnumCollection<DynamicContentItem>;
         if (ds == null)
         {
            return;
         }

         ds.Remove(dynamicContentItem);
      }
   }
}
