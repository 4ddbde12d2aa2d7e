/*
 * Carries the input for one contract fee line. It holds the article, unit and conversion factor,
 * quantity, unit value, four numbered discounts plus a value discount and a discount amount. It
 * also holds the customer and contract date, price list, currency and exchange, VAT, account and
 * fee codes. Every member is a DataMember auto-property with no logic, and the constructor adds
 * nothing to GenericParamEntity.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using Pellarex.Common;
using Pellarex.Enum;


namespace Pellarex.CRM
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class RigaContrattiCanoneArticoloParamEntity : GenericParamEntity
    {
        #region Costruttori
        public RigaContrattiCanoneArticoloParamEntity() : base()
        {

        }


        #endregion

        #region Proprietà

        [DataMember]
        public string UnitaMisura { get; set; }

        /// <summary>
        /// CodiceProprieta and Proprieta are two separate strings, and this class does not relate
        /// them.
        /// </summary>
        [DataMember]
        public string CodiceProprieta { get; set; }

        [DataMember]
        public string Articolo { get; set; }

        [DataMember]
        public string Descrizione { get; set; }

        [DataMember]
        public decimal Quantita { get; set; }

        /// <summary>
        /// Quantita and FattoreConversione are independent inputs; no base quantity is computed
        /// here.
        /// </summary>
        [DataMember]
        public decimal FattoreConversione { get; set; }

        [DataMember]
        public decimal ValoreUnitario { get; set; }

        [DataMember]
        public decimal Sconto1 { get; set; }

        [DataMember]
        public decimal Sconto2 { get; set; }

        [DataMember]
        public decimal Sconto3 { get; set; }

        [DataMember]
        public decimal Sconto4 { get; set; }

        [DataMember]
        public decimal ScontoAValore { get; set; }

        [DataMember]
        public decimal ImportoSconto { get; set; }

        [DataMember]
        public int NumeroRiga { get; set; }

        [DataMember]
        public int IdAnagrafica { get; set; }

        /// <summary>
        /// DataContratto is a non-nullable DateTime, so it is DateTime.MinValue until it is set.
        /// </summary>
        [DataMember]
        public DateTime DataContratto { get; set; }

        [DataMember]
        public int IdListino { get; set; }

        /// <summary>
        /// This uses the general TipoAnagrafica enum, whereas RigaOpportunitaParamEntity restricts
        /// the same member to TipoAnagraficaClienteFornitoreLeads.
        /// </summary>
        [DataMember]
        public TipoAnagrafica TipoAnagrafica { get; set; }

        [DataMember]
        public TipoRigaDocumento TipoRiga { get; set; }

        [DataMember]
        public int IdRiga { get; set; }

        [DataMember]
        public string Proprieta { get; set; }

        [DataMember]
        public string Divisa { get; set; }

        [DataMember]
        public Cambio CambioDocumentoEDI { get; set; }

        [DataMember]
        public bool ValoreUnitarioIvato { get; set; }

        [DataMember]
        public string Iva { get; set; }

        [DataMember]
        public string ContoContabile { get; set; }

        [DataMember]
        public string Canone { get; set; }
        #endregion
    }
}
