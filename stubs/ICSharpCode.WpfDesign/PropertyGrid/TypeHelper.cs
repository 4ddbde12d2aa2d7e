// Stand-in for ICSharpCode.WpfDesign.PropertyGrid.TypeHelper (ICSharpCode WpfDesigner, not served
// by any package registry): the properties of a component that the property grid shows.
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace ICSharpCode.WpfDesign.PropertyGrid
{
    public static class TypeHelper
    {
        /// <summary>
        /// The browsable, writable properties of the element, in the order TypeDescriptor gives.
        /// </summary>
        public static IEnumerable<PropertyDescriptor> GetAvailableProperties(object element)
        {
            return TypeDescriptor.GetProperties(element)
                .Cast<PropertyDescriptor>()
                .Where(p => p.IsBrowsable && !p.IsReadOnly);
        }
    }
}
