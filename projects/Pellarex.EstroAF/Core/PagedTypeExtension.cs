/*
 * Serializable record naming an extra field and its data type for a row type given by qualified
 * name.
 */
using System.Runtime.Serialization;

namespace Pellarex.EstroAF.Core
{
    [DataContract]
    public class PagedTypeExtension
    {
        [DataMember]//Namespace riferimento su cui stiamo lavorando
        public string RowQualifiedName { get; set; }

        [DataMember]
        public string FieldName { get; set; }

        [DataMember]
        public DataType DataType { get; set; }
    }
}
