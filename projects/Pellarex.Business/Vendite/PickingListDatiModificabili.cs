/*
 * Editable values of a picking list, split into detail and header columns. Each value is tied to a
 * column name, and the text fields carry StringLen limits. Unlike the temporary-table rows here,
 * the class carries no data-contract attributes.
 */
using System;

using Pellarex.EstroAF;
using Pellarex.Common;

namespace Pellarex.Vendite
{
    public class PickingListDatiModificabili : DocumentMorphingDatiModificabili
    {
        #region Colonne DETTAGLIO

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

        [Column(Name = "DataTrasporto")]
        public DateTime DataTrasporto { get; set; }

        /// <summary>
        /// OraTrasporto is text capped by StringLen at 5 characters, kept apart from the
        /// DataTrasporto DateTime.
        /// </summary>
        [Column(Name = "OraTrasporto")]
        [StringLen(5)]
        public string OraTrasporto { get; set; }

        [Column(Name = "IdIndirizzoMerce")]
        public int IdIndirizzoMerce { get; set; }

        /// <summary>
        /// Vettore1 to Vettore3 hold ids from the IdVettore columns; as ints, an unset one reads 0.
        /// </summary>
        [Column(Name = "IdVettore1")]
        public int Vettore1 { get; set; }

        [Column(Name = "IdVettore2")]
        public int Vettore2 { get; set; }

        [Column(Name = "IdVettore3")]
        public int Vettore3 { get; set; }

        [Column(Name = "ImballaggioAutomatico")]
        public bool ImballaggioAutomatico { get; set; }

        #endregion

        #region Colonne TESTA

        /// <summary>
        /// The header totals are plain settable values, and nothing in this class computes them
        /// from rows.
        /// </summary>
        [Column(Name = "TotaleNrColli")]
        public int TotaleNumeroColli { get; set; }

        [Column(Name = "TotalePesoNetto")]
        public decimal TotalePesoNetto { get; set; }

        [Column(Name = "TotalePesoLordo")]
        public decimal TotalePesoLordo { get; set; }

        [Column(Name = "TotaleCubaggio")]
        public decimal TotaleCubaggio { get; set; }

        #endregion
    }
}
