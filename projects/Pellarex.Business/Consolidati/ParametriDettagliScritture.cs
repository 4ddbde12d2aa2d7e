/*
 * Serializable parameter object carrying an integer IdCespite and a table name. Both are plain
 * auto-properties that default to 0 and null.
 */
using Pellarex.EstroAF;
using System.Runtime.Serialization;
using Pellarex.Common;

namespace Pellarex.Consolidati
{
    [DataContract]
    public class ParametriDettagliScritture : GenericParamEntity
    {
        public ParametriDettagliScritture(): base() { }
        [DataMember]
        public int IdCespite { get; set; }
        [DataMember]
        public string Tabella { get; set; }
    }
}
