/*
 * A serializable data contract with three plain auto-properties (a month number, a selection flag
 * and a periodicity value) and no logic or validation of its own.
 */
using System;
using System.Runtime.Serialization;

namespace Pellarex.Intrastat
{
    /// <summary>
    /// dati periodi intrastat da interrogare
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class PeriodiIntrastat
    {
        [DataMember]
        public short Mese { get; set; }

        [DataMember]
        public bool Selezione { get; set; }

        [DataMember]
        public Pellarex.Enum.TipoPeriodicitaIntrastat Periodicita { get; set; }
    }
}
