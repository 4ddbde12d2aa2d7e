/*
 * Holds the editable shipping and packing values for order invoicing: transport data, the goods
 * address id, up to three carrier ids, the automatic packing flag, and totals for packages, net
 * and gross weight and volume. Each property carries a Column attribute, and each string also has
 * a StringLen limit. FatturazioneOrdiniEntity keeps a list of these objects in its
 * DatiModificabili property.
 */
using System;
using Pellarex.Common;
using Pellarex.EstroAF;

namespace Pellarex.Vendite
{
    public class FatturazioneOrdiniDatiModificabili : DocumentMorphingDatiModificabili
    {
        [Column(Name = "Aspetto")]
        [StringLen(40)]
        public String Aspetto { get; set; }

        /// <summary>
        /// The Column name CodPorto differs from the property name Porto, so renaming the property
        /// leaves the attribute's name as it is. Trasporto, the three Vettore ids and
        /// TotaleNumeroColli are in the same situation.
        /// </summary>
        [Column(Name = "CodPorto")]
        [StringLen(10)]
        public String Porto { get; set; }

        [Column(Name = "CausaleTrasporto")]
        [StringLen(10)]
        public String CausaleTrasporto { get; set; }

        [Column(Name = "CodTrasporto")]
        [StringLen(10)]
        public String Trasporto { get; set; }

        /// <summary>
        /// Not nullable, so an unset transport date is DateTime.MinValue rather than null.
        /// </summary>
        [Column(Name = "DataTrasporto")]
        public DateTime DataTrasporto { get; set; }

        [Column(Name = "OraTrasporto")]
        [StringLen(5)]
        public String OraTrasporto { get; set; }

        [Column(Name = "IdIndirizzoMerce")]
        public Int32 IdIndirizzoMerce { get; set; }

        [Column(Name = "IdVettore1")]
        public Int32 Vettore1 { get; set; }

        [Column(Name = "IdVettore2")]
        public Int32 Vettore2 { get; set; }

        [Column(Name = "IdVettore3")]
        public Int32 Vettore3 { get; set; }

        [Column(Name = "ImballaggioAutomatico")]
        public Boolean ImballaggioAutomatico { get; set; }

        [Column(Name = "TotaleNrColli")]
        public Int32 TotaleNumeroColli { get; set; }

        [Column(Name = "TotalePesoNetto")]
        public Decimal TotalePesoNetto { get; set; }

        [Column(Name = "TotalePesoLordo")]
        public Decimal TotalePesoLordo { get; set; }

        [Column(Name = "TotaleCubaggio")]
        public Decimal TotaleCubaggio { get; set; }
    }
}
