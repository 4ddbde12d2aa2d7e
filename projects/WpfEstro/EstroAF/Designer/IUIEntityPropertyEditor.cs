/*
 * UI contract opened with a property name, slave, entity type and data types, exposing an entity
 * property name.
 */
using Pellarex.EstroAF.Core;
using System.Collections.Generic;

namespace Pellarex.EstroAF.Designer
{
    public interface IUIEntityPropertyEditor
    {
        string EntityPropertyName { get; }

        void Open(string propertyName, string slave, System.Type entityType, List<DataType> dataType);
    }
}
