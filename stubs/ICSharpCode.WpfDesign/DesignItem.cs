// Stand-in for ICSharpCode.WpfDesign.DesignItem (ICSharpCode WpfDesigner, not served by any package
// registry): the designer's wrapper around one object placed on the design surface.
using System;
using System.Collections.Generic;
using System.Linq;

namespace ICSharpCode.WpfDesign
{
    public abstract class DesignItem
    {
        private DesignItemPropertyCollection mProperties;

        /// <summary>
        /// The designed object itself.
        /// </summary>
        public abstract object Component { get; }

        public Type ComponentType
        {
            get { return Component?.GetType(); }
        }

        /// <summary>
        /// The services of the design context the item belongs to.
        /// </summary>
        public abstract ServiceContainer Services { get; }

        /// <summary>
        /// The collection property of the parent item that holds this item, null for the root.
        /// </summary>
        public DesignItemProperty ParentProperty { get; internal set; }

        /// <summary>
        /// The properties of the component, by name.
        /// </summary>
        public DesignItemPropertyCollection Properties
        {
            get { return mProperties ?? (mProperties = new DesignItemPropertyCollection(this)); }
        }

        /// <summary>
        /// The properties whose value was set through the designer.
        /// </summary>
        public IEnumerable<DesignItemProperty> AllSetProperties
        {
            get { return Properties.CreatedProperties.Where(a => a.IsSet).ToList(); }
        }
    }
}
