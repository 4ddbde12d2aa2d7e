/*
 * Holds the result for one contract fee line: the fee code, its description and periodicity, the
 * article, units and quantities, row type, and VAT and account codes. Prices and discounts sit in
 * a separate PrezziScontiProdottoRigaDocumento. The constructor creates that object and marks the
 * row valid, so a new result is ready for prices to be filled in.
 */
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using Pellarex.Enum;
using Pellarex.Common;

namespace Pellarex.CRM
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class RigaContrattiCanoneArticoloResult : EntityDataInfoBase
    {
        #region Costruttori
        public RigaContrattiCanoneArticoloResult() : base()
        {
            // Created at construction, so a new instance carries a price block without any null
            // check.
            PrezziProdotto = new PrezziScontiProdottoRigaDocumento();
            // IsValid is inherited from the base class and starts true; nothing in this class
            // clears it.
            IsValid = true;
        }
        #endregion

        #region Proprietà
        [DataMember]
        public string Canone { get; set; }

        [DataMember]
        public string DescrizioneCanone { get; set; }

        /// <summary>
        /// Periodicita is a plain int, and this class does not fix its unit.
        /// </summary>
        [DataMember]
        public int Periodicita { get; set; }
        
        [DataMember]
        public string Articolo { get; set; }

        [DataMember]
        public string Descrizione { get; set; }

        [DataMember]
        public string UnitaMisura { get; set; }

        [DataMember]
        public string UnitaMisuraBase { get; set; }

        [DataMember]
        public int IdPromozione { get; set; }

        [DataMember]
        public decimal Quantita { get; set; }

        /// <summary>
        /// QuantitaBase, QuantitaTotale and QuantitaPagata are stored as given; nothing here
        /// derives them from Quantita or FattoreConversione.
        /// </summary>
        [DataMember]
        public decimal QuantitaBase { get; set; }

        [DataMember]
        public decimal FattoreConversione { get; set; }

        [DataMember]
        public decimal QuantitaTotale { get; set; }

        [DataMember]
        public decimal QuantitaPagata { get; set; }

        [DataMember]
        public TipoRigaDocumento TipoRiga { get; set; }

        [DataMember]
        public string Iva { get; set; }

        [DataMember]
        public string ContoContabile { get; set; }
        #endregion

        #region Strutture
        [DataMember]
        public PrezziScontiProdottoRigaDocumento PrezziProdotto { get; set; }
        #endregion
    }
}
