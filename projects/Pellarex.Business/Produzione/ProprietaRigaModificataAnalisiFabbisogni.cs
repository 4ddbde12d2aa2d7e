/*
 * Holds one row's values as a plain data contract, so every property marked DataMember is included
 * when the object is serialized; the class adds no behaviour of its own beyond its base entity.
 */
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using Pellarex.Enum;

namespace Pellarex.Produzione
{
    /// <summary>
    /// The namespace is part of the serialized contract, so changing it breaks compatibility with
    /// peers that expect the current one.
    /// </summary>
    [DataContract(Namespace = "http://www.gestionale.example/entity")]
    public class ProprietaRigaModificataAnalisiFabbisogni : AbstractParamEntity
    {
        #region Chiave

        /// <summary>
        /// This is the only property in the Chiave region; every other property sits under
        /// Proprietà.
        /// </summary>
        [DataMember]
        public int NumeroDistinta { get; set; }

        #endregion

        #region Proprietà

        [DataMember]
        public string RelationInfo { get; set; }

        [DataMember]
        public string OrdNode { get; set; }

        [DataMember]
        public decimal Quantita { get; set; }

        [DataMember]
        public decimal QuantitaBase { get; set; }

        [DataMember]
        public decimal FattoreConversione { get; set; }

        [DataMember]
        public TempTableColumnIsSelected IsSelected { get; set; }

        [DataMember]
        public bool GestitoLotti { get; set; }

        [DataMember]
        public bool GestitoMatricole { get; set; }
        
        [DataMember]
        public int IdDocumento { get; set; }
        
        [DataMember]
        public int IdRiga { get; set; }

        [DataMember]
        public TipologiaDocumento TipoDocumento { get; set; }

        #endregion
    }
}
