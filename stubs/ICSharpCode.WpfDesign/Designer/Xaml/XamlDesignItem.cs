// Stand-in for ICSharpCode.WpfDesign.Designer.Xaml.XamlDesignItem (ICSharpCode WpfDesigner, not
// served by any package registry): the design item of an object read from XAML.
using System;
using ICSharpCode.WpfDesign.XamlDom;

namespace ICSharpCode.WpfDesign.Designer.Xaml
{
    public sealed class XamlDesignItem : DesignItem
    {
        private readonly ServiceContainer mServices;

        public XamlDesignItem(XamlObject xamlObject, ServiceContainer services)
        {
            if (xamlObject == null)
                throw new ArgumentNullException(nameof(xamlObject));
            XamlObject = xamlObject;
            mServices = services ?? new ServiceContainer();
        }

        public XamlObject XamlObject { get; }

        public override object Component
        {
            get { return XamlObject.Instance; }
        }

        public override ServiceContainer Services
        {
            get { return mServices; }
        }
    }
}
