/*
 * Extends ParametriDettagli with a relation string, a sequence number and a TipoMasterSlave value,
 * all serialized under their property names.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using Pellarex.Enum;

namespace Pellarex.Common
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class ParametriDettagliGenerazioneOrdini : ParametriDettagli
    {
        [DataMember]
        public String RelationInfo { get; set; }

        [DataMember]
        public int Sequenza { get; set; }

        [DataMember]
        public TipoMasterSlave TipoMasterSlave { get; set; }
    }
}
