/*
 * Carries the input for one opportunity line. It holds the article, unit and conversion factor,
 * quantity, unit value, four numbered discounts plus a value discount and a discount amount. It
 * also holds the customer, opportunity date, price list, currency and exchange, and a category.
 * Every member is a DataMember auto-property with no logic, and the constructor adds nothing to
 * GenericParamEntity. It matches the contract fee parameters except for the date name, the
 * narrower TipoAnagrafica enum, and Categoria in place of the VAT, account and fee codes.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using Pellarex.Common;
using Pellarex.Enum;


namespace Pellarex.CRM
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class RigaOpportunitaParamEntity : GenericParamEntity
    {
        #region Costruttori
        public RigaOpportunitaParamEntity() : base()
        {

        }


        #endregion

        #region Proprietà

        [DataMember]
        public string UnitaMisura { get; set; }

        [DataMember]
        public string CodiceProprieta { get; set; }

        [DataMember]
        public string Articolo { get; set; }

        [DataMember]
        public string Descrizione { get; set; }

        [DataMember]
        public decimal Quantita { get; set; }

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
        /// DataOpportunita is a non-nullable DateTime, so it is DateTime.MinValue until it is set.
        /// </summary>
        [DataMember]
        public DateTime DataOpportunita { get; set; }

        [DataMember]
        public int IdListino { get; set; }

        /// <summary>
        /// Typed as TipoAnagraficaClienteFornitoreLeads, not the general TipoAnagrafica used by the
        /// contract fee parameters.
        /// </summary>
        [DataMember]
        public TipoAnagraficaClienteFornitoreLeads TipoAnagrafica { get; set; }

        [DataMember]
        public TipoRigaDocumento TipoRiga { get; set; }

        [DataMember]
        public int IdRiga { get; set; }

        /// <summary>
        /// Proprieta and CodiceProprieta are two separate strings, and this class does not relate
        /// them.
        /// </summary>
        [DataMember]
        public string Proprieta { get; set; }

        [DataMember]
        public string Divisa { get; set; }

        [DataMember]
        public Cambio CambioDocumentoEDI { get; set; }

        [DataMember]
        public bool ValoreUnitarioIvato { get; set; }

        [DataMember]
        public string Categoria { get; set; }
        #endregion
    }
}
