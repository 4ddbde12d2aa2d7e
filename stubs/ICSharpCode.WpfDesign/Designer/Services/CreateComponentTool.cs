// Stand-in for ICSharpCode.WpfDesign.Designer.Services.CreateComponentTool (ICSharpCode WpfDesigner,
// not served by any package registry): the tool that places a new control of one type on the
// design panel, by a click or by a drop.
using System;

namespace ICSharpCode.WpfDesign.Designer.Services
{
    public class CreateComponentTool : ITool
    {
        public CreateComponentTool(Type componentType)
        {
            if (componentType == null)
                throw new ArgumentNullException(nameof(componentType));
            ComponentType = componentType;
        }

        /// <summary>
        /// The type of the control the tool creates.
        /// </summary>
        public Type ComponentType { get; }

        /// <summary>
        /// A new instance, made with the type's parameterless constructor.
        /// </summary>
        public object CreateComponent()
        {
            return Activator.CreateInstance(ComponentType);
        }
    }
}
