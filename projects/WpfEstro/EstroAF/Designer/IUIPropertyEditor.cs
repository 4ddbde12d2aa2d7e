/*
 * Contract for an editor opened with a property name, a slave and a list of data types, exposing a
 * PropertieEntity.
 */
using System.Collections.Generic;

namespace Pellarex.EstroAF.Designer
{
    public interface IUIPropertyEditor
    {
        PropertieEntity PropertiesEntity { get; }

        void Open(string propertyName, string slave, List<DataType> dataType);
    }
}
