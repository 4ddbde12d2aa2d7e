/*
 * UI contract opened with a field name, slave and data types, exposing a FieldName string.
 */
using Pellarex.EstroAF.Core;
using System.Collections.Generic;

namespace Pellarex.EstroAF.Designer
{
    public interface IUIFieldEditor
    {
        string FieldName { get; }

        void Open(string fieldName, string slave, List<DataType> dataType);
    }
}
