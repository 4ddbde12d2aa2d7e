/*
 * One commission entry from the ProvvigioneAgente lookups. SetProvvigioniAgenti uses
 * PercentualeAgente as a row's Provvigione. An IdLinkAgente of 0 bases the commission on the line
 * amounts; any other value bases it on the row whose IdAnagrafica matches.
 */
using Pellarex.EstroAF;
using Pellarex.Common;
using System.Runtime.Serialization;
using Pellarex.Enum;

namespace Pellarex.Agenti
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class ProvvigioneAgente : EntityDataInfoBase
    {
        public ProvvigioneAgente() { }

        [DataMember(Name = "A1"), Column(Name = "IdAnagrafica")]
        public int IdAnagrafica{ get; set; }

        [DataMember(Name = "A2"), Column(Name = "RagioneSociale")]
        public string RagioneSociale { get; set; }

        [DataMember(Name = "A3"), Column(Name = "Percentuale")]
        public decimal PercentualeAgente { get; set; }

        [DataMember(Name = "A4"), Column(Name = "IdLinkAgente")]
        public int IdLinkAgente { get; set; }
    }
}
