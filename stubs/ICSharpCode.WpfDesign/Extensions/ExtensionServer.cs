// Stand-in for ICSharpCode.WpfDesign.Extensions.ExtensionServer (ICSharpCode WpfDesigner, not
// served by any package registry): decides for which design items an extension is created.
using System;

namespace ICSharpCode.WpfDesign.Extensions
{
    public abstract class ExtensionServer
    {
        public abstract bool ShouldApplyExtensions(DesignItem extendedItem);

        public abstract Extension CreateExtension(Type extensionType, DesignItem extendedItem);
    }
}
