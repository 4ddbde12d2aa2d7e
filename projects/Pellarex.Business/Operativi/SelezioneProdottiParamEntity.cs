/*
 * Carries the parameters for selecting products for a document. These include the registry id,
 * several dates, the document type and family, Proprieta, currency and exchange data, the
 * CodCausale and CodDeposito codes, product classification filters, the calling card type, and the
 * product ids already associated. It has no behaviour beyond starting IdProdottiAssociati as an
 * empty list.
 */
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Pellarex.Operativi
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class SelezioneProdottiParamEntity : GenericParamEntity
    {
        /// <summary>
        /// Starts the list empty, so code that builds the object with new can add ids without a
        /// null check. DataContractSerializer does not run this constructor, so a deserialized
        /// instance gets the list only from the payload.
        /// </summary>
        public SelezioneProdottiParamEntity() : base()
        {
            IdProdottiAssociati = new List<int>();
        }

        [DataMember]
        public int IdAnagrafica { get; set; }

        [DataMember]
        public DateTime DataElaborazione { get; set; }

        [DataMember]
        public int IdDocContratto { get; set; }

        [DataMember]
        public DateTime DataRegistrazione { get; set; }

        [DataMember]
        public DateTime DataDocumento { get; set; }

        [DataMember]
        public TipologiaDocumento TipoDocumento { get; set; }

        [DataMember]
        public TipoFamigliaDocumento TipoFamiglia { get; set; }

        [DataMember]
        public string Proprieta { get; set; }

        [DataMember]
        public Cambio CambioDocumentoEDI { get; set; }

        [DataMember]
        public string Divisa { get; set; }

        [DataMember]
        public DateTime DataListino { get; set; }

        [DataMember]
        public string CodCausale { get; set; }

        [DataMember]
        public string CodDeposito { get; set; }

        [DataMember]
        public string TipologiaProdotto { get; set; }

        [DataMember]
        public string Famiglia { get; set; }

        [DataMember]
        public string Classe { get; set; }

        [DataMember]
        public string TipoCardChiamante { get; set; }

        /// <summary>
        /// Ids of products already associated. Serialized as a DataMember like every other property
        /// here.
        /// </summary>
        [DataMember]
        public List<int> IdProdottiAssociati { get; set; }

        [DataMember]
        public int IdProdotto { get; set; }
    }
}
