/*
 * Carries the filters for a price-history request: item, registry id and type, date range, unit of
 * measure, number of discounts, document type and quantity.
 */
using Pellarex.EstroAF;
using Pellarex.Enum;
using System;
using System.Runtime.Serialization;

namespace Pellarex.Operativi
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    [Serializable]
    public class StoricoPrezziParamEntity : GenericParamEntity
    {
        public StoricoPrezziParamEntity()
        {
        }

        [DataMember]
        public string Articolo { get; set; }
        [DataMember]
        public int IdAnagrafica { get; set; }
        [DataMember]
        public TipoAnagrafica TipoAnagrafica { get; set; }
        /// <summary>
        /// DataDa and DataA are stored as given, with no check that DataDa comes before DataA; if
        /// unset they stay at DateTime.MinValue.
        /// </summary>
        [DataMember]
        public DateTime DataDa { get; set; }
        [DataMember]
        public DateTime DataA { get; set; }
        [DataMember]
        public string UnitaMisura { get; set; }
        [DataMember]
        public short NumeroSconti { get; set; }
        [DataMember]
        public TipologiaDocumento TipoDocumento { get; set; }
        [DataMember]
        public decimal Quantita { get; set; }

    }
}
