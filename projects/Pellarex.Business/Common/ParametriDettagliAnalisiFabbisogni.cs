/*
 * Extends ParametriDettagli with two table names, both serialized under their property names.
 */
using System.Runtime.Serialization;
using Pellarex.Enum;
using Pellarex.EstroAF;

namespace Pellarex.Common
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class ParametriDettagliAnalisiFabbisogni : ParametriDettagli
    {
        [DataMember]
        public string TabellaDettagliFabbisogni { get; set; }

        [DataMember()]
        public string TabellaDettagliProposte{ get; set; }
    }
}
