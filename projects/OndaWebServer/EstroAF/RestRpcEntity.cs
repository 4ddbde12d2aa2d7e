/*
 * Data shapes for a remote service call: a service name, a timeout and a list of typed parameters.
 * Each parameter has a name, an optional field and table, an operator, a type and a value.
 */
using System;
using System.Collections.Generic;

namespace Pellarex.EstroAF
{
    public class RestRpcEntity
    {
        public string ServiceName { get; set; }
        public List<DTODataParameter> Parameters { get; set; }
        public int Timeout { get; set; }
    }

    public class DTODataParameter
    {
        public DTODataParameter()
        {
            
        }

        /// <summary>
        /// Sets only Name, Type and Value. DataType, which is hidden from IntelliSense, is left at
        /// its default.
        /// </summary>
        public DTODataParameter(string name, DTODataType dataType, object value)
        {
            Name = name;
            Type = dataType;
            Value = value;
        }

        public string Name { get; set; }
        public string FieldName { get; set; }
        public string TableName { get; set; }
        public Operator Operator { get; set; }

        public DTODataType Type { get; set; }

        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public DTODataType DataType { get; set; }
        public Object Value { get; set; }
    }
}
