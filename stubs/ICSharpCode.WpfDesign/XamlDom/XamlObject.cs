// Stand-in for ICSharpCode.WpfDesign.XamlDom.XamlObject (ICSharpCode WpfDesigner, not served by any
// package registry): one object element of a XAML document.
namespace ICSharpCode.WpfDesign.XamlDom
{
    public sealed class XamlObject
    {
        public XamlObject(object instance, XamlObject parentObject)
        {
            Instance = instance;
            ParentObject = parentObject;
        }

        /// <summary>
        /// The object the element creates.
        /// </summary>
        public object Instance { get; }

        /// <summary>
        /// The element that holds this one, null for the root element.
        /// </summary>
        public XamlObject ParentObject { get; }
    }
}
