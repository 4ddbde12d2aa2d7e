/*
 * Holds one agent mandate record as a serializable entity listed under the AnagraficaAgenti cache
 * item: mandate and agent types, a fixed amount, and the Dal–Al validity range.
 */
using Pellarex.Enum;
using Pellarex.EstroAF;
using System;
using System.Runtime.Serialization;

namespace Pellarex.Common
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    [EDICachable(CardItemNames = new string[] { "AnagraficaAgenti" })]
    public class AnagraficaAgenteMandato : EntityDataInfoBase
    {
        public AnagraficaAgenteMandato() { }

        [DataMember()]
        [Column(Name = "IdAnagrafica")]
        public Int32 IdAnagrafica { get; set; }

        [DataMember()]
        [Column(Name = "IdValidita")]
        public Int32 IdValidita { get; set; }

        // Dal and Al are non-nullable DateTime, so an unset bound reads as DateTime.MinValue
        // rather than null.
        [DataMember()]
        [Column(Name = "Dal")]
        public DateTime Dal { get; set; }

        [DataMember()]
        [Column(Name = "Al")]
        public DateTime Al { get; set; }

        [DataMember()]
        [Column(Name = "TipoMandato")]
        public TipologiaMandatoAgente TipoMandato { get; set; }

        [DataMember()]
        [Column(Name = "TipoAgente")]
        public TipologiaAgente TipoAgente { get; set; }

        [DataMember()]
        [Column(Name = "FissoSpettante")]
        public Decimal FissoSpettante { get; set; }
    }
}
