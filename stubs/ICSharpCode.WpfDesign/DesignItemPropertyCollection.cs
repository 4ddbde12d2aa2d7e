// Stand-in for ICSharpCode.WpfDesign.DesignItemPropertyCollection (ICSharpCode WpfDesigner, not
// served by any package registry): the properties of one design item, by name.
using System.Collections.Generic;

namespace ICSharpCode.WpfDesign
{
    public class DesignItemPropertyCollection
    {
        private readonly DesignItem mDesignItem;
        private readonly Dictionary<string, DesignItemProperty> mProperties = new Dictionary<string, DesignItemProperty>();

        internal DesignItemPropertyCollection(DesignItem designItem)
        {
            mDesignItem = designItem;
        }

        /// <summary>
        /// The property of that name; the same object is returned on every call.
        /// </summary>
        public DesignItemProperty this[string name]
        {
            get
            {
                DesignItemProperty property;
                if (!mProperties.TryGetValue(name, out property))
                {
                    property = new DesignItemProperty(mDesignItem, name);
                    mProperties.Add(name, property);
                }
                return property;
            }
        }

        internal IEnumerable<DesignItemProperty> CreatedProperties
        {
            get { return mProperties.Values; }
        }
    }
}
