/*
 * Serializable parameters for defect reporting on one report row. They carry report and row ids,
 * total samples, article and unit of measure, report number and date, inspection type and origin,
 * a registry id, operator, department and quantity, all as plain auto-properties.
 */
#define  Debug


using System;
using Pellarex.Enum;

using System.Runtime.Serialization;

using Pellarex.EstroAF;
namespace Pellarex.Qualita
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class SegnalazioneDifettiParamEntity : GenericParamEntity
    {
        [DataMember()]
        public int IdRapporto { get; set; }
        [DataMember()]
        public int IdRigaRapporto { get; set; }
        [DataMember()]
        public int NrTotaleCampioni { get; set; }
        [DataMember()]
        public string Articolo { get; set; }
        [DataMember()]
        public string UnitaMisura { get; set; }
        [DataMember()]
        public string NumeroRapporto { get; set; }
        /// <summary>
        /// DataRapporto is a non-nullable DateTime, so if it is never set it holds
        /// DateTime.MinValue rather than null.
        /// </summary>
        [DataMember()]
        public DateTime DataRapporto { get; set; }
        [DataMember()]
        public TipoRapportoCollaudo TipoCollaudo { get; set; }
        [DataMember()]
        public TipoProvenienzaRapportoCollaudo Provenienza { get; set; }
        [DataMember()]
        public int IdAnagrafica { get; set; }
        [DataMember()]
        public string Operatore { get; set; }
        [DataMember()]
        public string Reparto { get; set; }
        [DataMember()]
        public decimal Quantita { get; set; }

    }
}
