/*
 * Describes an answer with a code, a description, a maximum score and a UsaPunteggio flag, plus
 * the list of RigaRispostaEDI rows serialized with it.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using Pellarex.Enum;

namespace Pellarex.Qualita
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class Risposta : EntityDataInfoBase
    {
        public Risposta() { }

        [DataMember]
        [Column(Name = "CodRisposta")] public string CodRisposta { get; set; }

        [DataMember]
        [Column(Name = "Descrizione")] public string Descrizione { get; set; }

        [DataMember]
        [Column(Name = "PunteggioMassimo")] public int PunteggioMassimo { get; set; }

        [DataMember]
        [Column(Name = "UsaPunteggio")] public bool UsaPunteggio { get; set; }

        /// <summary>
        /// Righe has no Column attribute, and the empty constructor leaves it null, so callers must
        /// assign a list before adding rows.
        /// </summary>
        [DataMember]
        public List<RigaRispostaEDI> Righe { get; set; }
    }
}
