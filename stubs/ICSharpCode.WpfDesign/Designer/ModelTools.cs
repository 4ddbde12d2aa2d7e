// Stand-in for ICSharpCode.WpfDesign.Designer.ModelTools (ICSharpCode WpfDesigner, not served by any
// package registry): helpers that change the designed model.
using System.Collections.Generic;
using System.Linq;

namespace ICSharpCode.WpfDesign.Designer
{
    public static class ModelTools
    {
        /// <summary>
        /// Removes each item from the collection of its parent; an item without a parent stays.
        /// </summary>
        public static void DeleteComponents(ICollection<DesignItem> deleteItems)
        {
            foreach (var item in deleteItems.ToList())
            {
                item.ParentProperty?.CollectionElements.Remove(item);
            }
        }
    }
}
