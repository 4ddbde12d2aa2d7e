// Stand-in for ICSharpCode.WpfDesign.Extensions.ExtensionForAttribute (ICSharpCode WpfDesigner, not
// served by any package registry): names a type of designed object that an extension applies to.
using System;

namespace ICSharpCode.WpfDesign.Extensions
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = false)]
    public sealed class ExtensionForAttribute : Attribute
    {
        public ExtensionForAttribute(Type designedItemType)
        {
            if (designedItemType == null)
                throw new ArgumentNullException(nameof(designedItemType));
            DesignedItemType = designedItemType;
        }

        public Type DesignedItemType { get; }
    }
}
