// Stand-in for ICSharpCode.WpfDesign.PropertyGrid.PropertyEditorAttribute (ICSharpCode WpfDesigner,
// not served by any package registry): marks a control as the property grid editor of one property
// of one type.
using System;

namespace ICSharpCode.WpfDesign.PropertyGrid
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = false)]
    public sealed class PropertyEditorAttribute : Attribute
    {
        public PropertyEditorAttribute(Type propertyDeclaringType, string propertyName)
        {
            if (propertyDeclaringType == null)
                throw new ArgumentNullException(nameof(propertyDeclaringType));
            if (propertyName == null)
                throw new ArgumentNullException(nameof(propertyName));
            PropertyDeclaringType = propertyDeclaringType;
            PropertyName = propertyName;
        }

        public Type PropertyDeclaringType { get; }

        public string PropertyName { get; }
    }
}
