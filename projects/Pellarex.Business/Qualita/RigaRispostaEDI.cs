/*
 * Holds one serialized, column-mapped answer row with its code, row identifier, score, a semaphore
 * type and a BloccaChiusura flag.
 */
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using Pellarex.Enum;

namespace Pellarex.Qualita
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class RigaRispostaEDI : AbstractUpdatableEntity
    {

        [DataMember]
        [Column(Name = "CodRisposta")] public string CodRisposta { get; set; }

        [DataMember]
        [Column(Name = "IdRiga")] public int IdRiga { get; set; }

        [DataMember]
        [Column(Name = "Punteggio")] public int Punteggio { get; set; }

        /// <summary>
        /// Here the property name TipoSemaforo differs from its column name, Semaforo, which any
        /// mapping or query must use.
        /// </summary>
        [DataMember]
        [Column(Name = "Semaforo")] public Pellarex.Enum.TipoSemaforo TipoSemaforo { get; set; }

        [DataMember]
        [Column(Name = "BloccaChiusura")] public bool BloccaChiusura { get; set; }
    }
}
