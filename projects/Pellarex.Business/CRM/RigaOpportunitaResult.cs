/*
 * Holds the result for one opportunity line: the article, units, quantities, row type and a linked
 * row number. Prices and discounts sit in a PrezziScontiProdottoRigaDocumento. RighePromozioni is
 * a list of further results of this same type, so a row can nest other rows. The constructor
 * creates both the price block and an empty list, and marks the row valid.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using Pellarex.Enum;
using Pellarex.Common;

namespace Pellarex.CRM
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class RigaOpportunitaResult : EntityDataInfoBase
    {
        #region Costruttori
        public RigaOpportunitaResult() : base()
        {
            // Created here so a new result always starts with a price block.
            PrezziProdotto = new PrezziScontiProdottoRigaDocumento();
            // Starts empty rather than null, so callers can add nested rows or iterate the list
            // without a null check.
            RighePromozioni = new List<RigaOpportunitaResult>();
            // IsValid is inherited from the base class and starts true; this class never clears
            // it.
            IsValid = true;
        }
        #endregion

        #region Proprietà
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

        /// <summary>
        /// RigaCollegata holds an int row reference, and nothing in this class resolves it.
        /// </summary>
        [DataMember]
        public int RigaCollegata { get; set; }
        #endregion

        #region Strutture
        [DataMember]
        public PrezziScontiProdottoRigaDocumento PrezziProdotto { get; set; }

        /// <summary>
        /// Nested results of the same type; each one again has its own list, so the rows can form a
        /// tree.
        /// </summary>
        [DataMember]
        public List<RigaOpportunitaResult> RighePromozioni { get; set; }
        #endregion
    }
}
