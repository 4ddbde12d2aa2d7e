/*
 * Holds the result of assigning contropartite as DataContract members on top of ResultEntity: a
 * contropartita list, a list of nature rows, a registry id and an accounting causale code.
 */
using Pellarex.EstroAF;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace Pellarex.Common
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class AssegnaContropartiteResult : ResultEntity
    {
        [DataMember]
        public List<TELContropartitaEntity> listContropartite { get; set;}
        [DataMember]
        public List<AssegnaNaturaFattElRiga> listNature { get; set; }
        [DataMember]
        public int IdAnagrafica { get; set; }
        [DataMember]
        public string CausaleContabile { get; set; }
    }
}
