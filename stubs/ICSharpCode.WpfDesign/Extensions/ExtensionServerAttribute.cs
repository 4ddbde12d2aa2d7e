// Stand-in for ICSharpCode.WpfDesign.Extensions.ExtensionServerAttribute (ICSharpCode WpfDesigner,
// not served by any package registry): names the extension server that decides when an extension
// is applied.
using System;

namespace ICSharpCode.WpfDesign.Extensions
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = true)]
    public sealed class ExtensionServerAttribute : Attribute
    {
        public ExtensionServerAttribute(Type extensionServerType)
        {
            if (extensionServerType == null)
                throw new ArgumentNullException(nameof(extensionServerType));
            if (!typeof(ExtensionServer).IsAssignableFrom(extensionServerType))
                throw new ArgumentException("The type must derive from ExtensionServer.", nameof(extensionServerType));
            ExtensionServerType = extensionServerType;
        }

        public Type ExtensionServerType { get; }
    }
}
