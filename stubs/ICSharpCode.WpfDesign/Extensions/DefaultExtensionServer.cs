// Stand-in for ICSharpCode.WpfDesign.Extensions.DefaultExtensionServer (ICSharpCode WpfDesigner,
// not served by any package registry): applies an extension to every item, creating it with its
// parameterless constructor.
using System;

namespace ICSharpCode.WpfDesign.Extensions
{
    public class DefaultExtensionServer : ExtensionServer
    {
        public override bool ShouldApplyExtensions(DesignItem extendedItem)
        {
            return true;
        }

        public override Extension CreateExtension(Type extensionType, DesignItem extendedItem)
        {
            return (Extension)Activator.CreateInstance(extensionType);
        }
    }
}
