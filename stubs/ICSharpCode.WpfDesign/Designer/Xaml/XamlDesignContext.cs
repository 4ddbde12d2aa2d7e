// Stand-in for ICSharpCode.WpfDesign.Designer.Xaml.XamlDesignContext (ICSharpCode WpfDesigner, not
// served by any package registry): the design context of a XAML document.
using System;
using System.Windows.Markup;
using System.Xml;
using ICSharpCode.WpfDesign.Designer.Services;
using ICSharpCode.WpfDesign.Extensions;
using ICSharpCode.WpfDesign.XamlDom;

namespace ICSharpCode.WpfDesign.Designer.Xaml
{
    public class XamlDesignContext : DesignContext
    {
        /// <summary>
        /// Reads the document with the WPF XAML reader; its root object becomes the root item.
        /// </summary>
        public XamlDesignContext(XmlReader xamlReader, XamlLoadSettings loadSettings)
        {
            if (xamlReader == null)
                throw new ArgumentNullException(nameof(xamlReader));
            if (loadSettings == null)
                throw new ArgumentNullException(nameof(loadSettings));

            var extensionManager = new ExtensionManager();
            foreach (var assembly in loadSettings.DesignerAssemblies)
            {
                extensionManager.RegisterAssembly(assembly);
            }
            Services.AddService(typeof(ExtensionManager), extensionManager);
            Services.AddService(typeof(IToolService), new DefaultToolService());
            Services.AddService(typeof(SelectionService), new SelectionService());
            var componentService = new XamlComponentService(Services);
            Services.AddService(typeof(IComponentService), componentService);

            object root = XamlReader.Load(xamlReader);
            RootItem = new XamlDesignItem(new XamlObject(root, null), Services);
            componentService.Register(RootItem);

            foreach (var register in loadSettings.CustomServiceRegisterFunctions)
            {
                register(this);
            }
        }
    }
}
