/*
 * Holds the header fields plus the optional transport, carrier and packaging fields for generating
 * documents from a packing list, as plain auto-properties that raise no change notifications. Each
 * Column attribute ties a property to a column whose name can differ from the property, such as
 * Porto to CodPorto or TotaleNumeroColli to TotaleNrColli, so code working by column must use the
 * attribute value. Unset members keep their CLR defaults: 0 for ids and totals, null for strings,
 * false for the flag and DateTime.MinValue for dates.
 */
using Pellarex.Enum;
using Pellarex.EstroAF;
using System;

namespace Pellarex.Vendite
{
    public class GenerazineDocumentiDaPackingListDatiModificabili : EntityDataInfoBase
    {
        #region Intestazione

        [Column(Name = "IdDocRelationInfo")]
        public int IdDocRelationInfo { get; set; }

        [Column(Name = "IdAnagrafica")]
        public int IdAnagrafica { get; set; }

        [Column(Name = "DataDocumento")]
        public DateTime DataDocumento { get; set; }

        [Column(Name = "DataRegistrazione")]
        public DateTime DataRegistrazione { get; set; }

        [Column(Name = "ClasseNumerazione")]
        public string ClasseNumerazione { get; set; }

        [Column(Name = "Proprieta")]
        public string Proprieta { get; set; }

        [Column(Name = "SezionaleIva")]
        public string SezionaleIva { get; set; }

        [Column(Name = "TipoDocumento")]
        public TipologiaDocumento TipoDocumento { get; set; }

        #endregion

        #region Campi Opzionali

        #region Macro sezione: Trasporto

        /// <summary>
        /// StringLen declares a maximum length of 40 here, 10 for the codes below and 5 for
        /// OraTrasporto, but these auto-properties neither trim nor reject longer values.
        /// </summary>
        [Column(Name = "Aspetto")]
        [StringLen(40)]
        public string Aspetto { get; set; }

        [Column(Name = "CodPorto")]
        [StringLen(10)]
        public string Porto { get; set; }

        [Column(Name = "CausaleTrasporto")]
        [StringLen(10)]
        public string CausaleTrasporto { get; set; }

        [Column(Name = "CodTrasporto")]
        [StringLen(10)]
        public string Trasporto { get; set; }

        /// <summary>
        /// DataTrasporto is not nullable, so an unset transport date reads as DateTime.MinValue
        /// rather than null.
        /// </summary>
        [Column(Name = "DataTrasporto")]
        public DateTime DataTrasporto { get; set; }

        [Column(Name = "OraTrasporto")]
        [StringLen(5)]
        public string OraTrasporto { get; set; }

        [Column(Name = "IdIndirizzoMerce")]
        public int IdIndirizzoMerce { get; set; }
        #endregion

        #region Macro sezione: Vettori

        /// <summary>
        /// The three carrier slots are independent ints under IdVettore1 to IdVettore3, and nothing
        /// here stops one id from appearing in more than one slot.
        /// </summary>
        [Column(Name = "IdVettore1")]
        public int Vettore1 { get; set; }

        [Column(Name = "IdVettore2")]
        public int Vettore2 { get; set; }

        [Column(Name = "IdVettore3")]
        public int Vettore3 { get; set; }
        #endregion

        #region Macro sezione: Imballi

        [Column(Name = "ImballaggioAutomatico")]
        public bool ImballaggioAutomatico { get; set; }

        [Column(Name = "TotaleNrColli")]
        public int TotaleNumeroColli { get; set; }

        [Column(Name = "TotalePesoNetto")]
        public decimal TotalePesoNetto { get; set; }

        [Column(Name = "TotalePesoLordo")]
        public decimal TotalePesoLordo { get; set; }

        [Column(Name = "TotaleCubaggio")]
        public decimal TotaleCubaggio { get; set; }
        #endregion

        #endregion
    }
}
