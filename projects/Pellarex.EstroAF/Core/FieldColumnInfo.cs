/*
 * Serializable column description holding a name, a maximum length and a type. The type travels as
 * its full name string and is resolved back by Type.GetType on each read of ColumnType.
 */
using System;
using System.Runtime.Serialization;

namespace Pellarex.EstroAF.Core
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class FieldColumnInfo : ICloneable
    {
        public FieldColumnInfo(string name, Type columnType, int maxLenght)
        {
            Name = name;
            MaxLength = maxLenght;
            if (columnType != null) mType = columnType.FullName;
        }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public int MaxLength { get; set; }

        [DataMember]
        private string mType;

        /// <summary>
        /// Type.GetType with a bare full name resolves only types in mscorlib or the calling
        /// assembly; for other types it returns null.
        /// </summary>
        public Type ColumnType => Type.GetType(mType);

        public object Clone()
        {
            return new FieldColumnInfo(Name, ColumnType, MaxLength);
        }
    }
}
