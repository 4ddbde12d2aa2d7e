// Stand-in for ICSharpCode.WpfDesign.Extensions.ExtensionAttribute (ICSharpCode WpfDesigner, not
// served by any package registry): options of an extension, such as the order it runs in.
using System;

namespace ICSharpCode.WpfDesign.Extensions
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
    public sealed class ExtensionAttribute : Attribute
    {
        /// <summary>
        /// Extensions with a lower order run first.
        /// </summary>
        public int Order { get; set; }
    }
}
