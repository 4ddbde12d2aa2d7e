// Stand-in for ICSharpCode.WpfDesign.Designer.Xaml.XamlLoadSettings (ICSharpCode WpfDesigner, not
// served by any package registry): what DesignSurface.LoadDesigner needs besides the XAML.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace ICSharpCode.WpfDesign.Designer.Xaml
{
    public sealed class XamlLoadSettings
    {
        /// <summary>
        /// Assemblies whose designer extensions are registered with the new context.
        /// </summary>
        public IList<Assembly> DesignerAssemblies { get; } = new List<Assembly>();

        /// <summary>
        /// Run on the new context, once its own services are in place, to add more services.
        /// </summary>
        public IList<Action<XamlDesignContext>> CustomServiceRegisterFunctions { get; } = new List<Action<XamlDesignContext>>();
    }
}
