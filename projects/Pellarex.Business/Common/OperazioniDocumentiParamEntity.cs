/*
 * Bundles one TipologiaDocumento with fifteen independent boolean switches into a single
 * serializable parameter object. It has no logic, and nothing here checks whether the switches are
 * consistent with one another.
 */
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using Pellarex.Enum;

namespace Pellarex.Common
{
    /// <summary>
    /// The members carry no explicit Name, so each serialized element is named after its property.
    /// Renaming a property changes the contract seen by the other side of the exchange.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class OperazioniDocumentiParamEntity : GenericParamEntity
    {

        [DataMember]
        public TipologiaDocumento TipoDocumento { get; set; }

        /// <summary>
        /// Booleans default to false, so any switch left out of an incoming payload reads as off.
        /// </summary>
        [DataMember]
        public bool Accompagnatoria { get; set; }

        [DataMember]
        public bool DocumentoEmesso { get; set; }

        [DataMember]
        public bool DocumentoRegistrato { get; set; }

        [DataMember]
        public bool DocumentoRegistratoMagazzino { get; set; }

        [DataMember]
        public bool DocumentoStampato { get; set; }

        [DataMember]
        public bool NumeraDocumento { get; set; }

        [DataMember]
        public bool RegistraDocumento { get; set; }

        [DataMember]
        public bool RegistraMagazzino { get; set; }

        [DataMember]
        public bool AggiornaValoriMagazzino { get; set; }

        [DataMember]
        public bool StampaDocumento { get; set; }

        [DataMember]
        public bool StampaSchedaTrasporto { get; set; }

        [DataMember]
        public bool FromPickingFatturazione { get; set; }

        [DataMember]
        public bool FromOperazioniDifferite { get; set; }

        [DataMember]
        public bool OrdineQuadro { get; set; }

        [DataMember]
        public bool RDAAutorizzazione { get; set; }
    }
}
