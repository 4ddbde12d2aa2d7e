// Stand-in for the component service of ICSharpCode.WpfDesign.Designer.Xaml (ICSharpCode
// WpfDesigner, not served by any package registry): one design item per designed object.
using System.Collections.Generic;
using ICSharpCode.WpfDesign.XamlDom;

namespace ICSharpCode.WpfDesign.Designer.Xaml
{
    public class XamlComponentService : IComponentService
    {
        private readonly ServiceContainer mServices;
        private readonly Dictionary<object, DesignItem> mItems = new Dictionary<object, DesignItem>();

        public XamlComponentService(ServiceContainer services)
        {
            mServices = services;
        }

        public DesignItem RegisterComponentForDesigner(DesignItem parent, object component)
        {
            DesignItem item;
            if (!mItems.TryGetValue(component, out item))
            {
                var parentObject = (parent as XamlDesignItem)?.XamlObject;
                item = new XamlDesignItem(new XamlObject(component, parentObject), mServices);
                mItems.Add(component, item);
            }
            return item;
        }

        /// <summary>
        /// Records an item made elsewhere (the root, a newly placed control) as the item of its
        /// component.
        /// </summary>
        internal void Register(DesignItem item)
        {
            mItems[item.Component] = item;
        }
    }
}
