/*
 * Recomputes the cost, revenue, margin and tax totals of a job-order quote from its detail rows.
 * CalcolaTotali first runs the base computation. For each SAL row it sums the cost and revenue of
 * every detail category whose IdSAL matches that row, derives the row's revenue, margin and tax
 * through CalcolaTotaleRiga, and then rolls the SAL rows up into the quote totals. It then resets
 * and rebuilds per-category cost, revenue, hour, difference and margin-percentage totals over all
 * detail rows, without regard to SAL. AggiornaDettagli swaps a SAL row's billing-plan details for
 * a supplied list.
 */
namespace Pellarex.Analitica
{
    using Pellarex.Common;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// Rappresenta il Preventivo
    /// </summary>
    public partial class PreventiviPerCommessaEntity : PreventivazioneEntityBase
    {
        /// <summary>
        /// Calcolo totali preventivo
        /// </summary>
        public override void CalcolaTotali()
        {
            // The base computation runs before anything here, so every value this override assigns
            // below is the one left on the entity.
            base.CalcolaTotali();

            #region Calcolo righe
            // Each SAL row gathers only the detail rows whose IdSAL equals its IdRiga. A detail
            // row that matches no SAL row still counts in the category totals further down but in
            // no SAL row. Two SAL rows with the same IdRiga would each receive the same sums.
            foreach (RigaPreventivoSAL riga in this.RigheSAL)
            {
                // Both accumulators restart at zero for every SAL row, so no amount carries over
                // from the previous row. Sum over an empty match yields 0.
                decimal costo = 0;
                decimal ricavi = 0;

                #region righegenerico
                // This first category assigns with = rather than +=, and every later category adds
                // to it. Costs always come from the cost lists via CostoVB, and revenues from the
                // revenue lists via RicavoVB.
                costo = this.RighePreventivoGenericoCosto.Where(a => a.IdSAL == riga.IdRiga).Sum(r => r.CostoVB);
                ricavi = this.RighePreventivoGenericoRicavo.Where(a => a.IdSAL == riga.IdRiga).Sum(r => r.RicavoVB);
                #endregion

                #region Righe Manodopera
                costo += this.RighePreventivoManodopera.Where(a => a.IdSAL == riga.IdRiga).Sum(r => r.CostoVB);
                ricavi += this.RighePreventivoManodoperaRic.Where(a => a.IdSAL == riga.IdRiga).Sum(r => r.RicavoVB);
                #endregion

                #region Righe Manodopera Esterne
                costo += this.RighePreventivoManodEsterna.Where(a => a.IdSAL == riga.IdRiga).Sum(r => r.CostoVB);
                ricavi += this.RighePreventivoManodEsternaRic.Where(a => a.IdSAL == riga.IdRiga).Sum(r => r.RicavoVB);
                #endregion

                #region Righe Materiali
                costo += this.RighePreventivoMaterialiCosto.Where(a => a.IdSAL == riga.IdRiga).Sum(r => r.CostoVB);
                ricavi += this.RighePreventivoMaterialiRicavo.Where(a => a.IdSAL == riga.IdRiga).Sum(r => r.RicavoVB);
                #endregion

                #region Righe Materiali Rilevati
                costo += this.RighePreventivoMatRilevCosto.Where(a => a.IdSAL == riga.IdRiga).Sum(r => r.CostoVB);
                ricavi += this.RighePreventivoMatRilevRicavo.Where(a => a.IdSAL == riga.IdRiga).Sum(r => r.RicavoVB);
                #endregion

                #region Righe Servizi
                costo += this.RighePreventivoServiziCosto.Where(a => a.IdSAL == riga.IdRiga).Sum(r => r.CostoVB);
                ricavi += this.RighePreventivoServiziRicavo.Where(a => a.IdSAL == riga.IdRiga).Sum(r => r.RicavoVB);
                #endregion

                #region Righe Lavorazioni Interna
                costo += this.RighePreventivoLavIntCosto.Where(a => a.IdSAL == riga.IdRiga).Sum(r => r.CostoVB);
                ricavi += this.RighePreventivoLavIntRicavo.Where(a => a.IdSAL == riga.IdRiga).Sum(r => r.RicavoVB);
                #endregion

                #region Righe Lavorazioni Esterna
                costo += this.RighePreventivoLavEstCosto.Where(a => a.IdSAL == riga.IdRiga).Sum(r => r.CostoVB);
                ricavi += this.RighePreventivoLavEstRicavo.Where(a => a.IdSAL == riga.IdRiga).Sum(r => r.RicavoVB);
                #endregion

                // The SAL row's cost is always the sum of the matched detail costs. Its revenue
                // depends on the markup percentage below.
                riga.CostoVB = costo;
                // With no markup, revenue is the sum of the matched revenue rows plus the row's
                // rounding adjustment.
                if (riga.PercentualeRicarico == 0)
                {
                    riga.RicavoVB = ricavi + riga.Arrotondamento;
                }
                else
                {
                    // With a markup, the matched revenue rows are ignored and revenue is cost plus
                    // the markup on cost plus rounding. For example, cost 1000,
                    // PercentualeRicarico 20 and Arrotondamento 5 give 1000 + 200 + 5 = 1205.
                    riga.RicavoVB = ((riga.CostoVB) + ((riga.CostoVB * riga.PercentualeRicarico) / 100)) + riga.Arrotondamento;
                }

                // Margin is revenue minus cost. In the example above it is 1205 - 1000 = 205.
                riga.Margine = riga.RicavoVB - riga.CostoVB;

                // This call must come after RicavoVB is set, because it reads it. It must also
                // stay inside the loop, because the Imposta and Totale sums just after the loop
                // read what it writes on each row.
                this.CalcolaTotaleRiga(riga);
            }
            #endregion

            // The quote totals come only from the SAL rows. Differenza, as the sum of the row
            // margins, equals TotRicavo minus TotCosto.
            this.TotCosto = this.RigheSAL.Sum(r => r.CostoVB);
            this.TotRicavo = this.RigheSAL.Sum(r => r.RicavoVB);
            this.Imposta = this.RigheSAL.Sum(r => r.Imposta);
            this.TotalePreventivo = this.RigheSAL.Sum(r => r.Totale);
            this.Differenza = this.RigheSAL.Sum(r => r.Margine);
            // The percentage is cleared first and only recalculated when total cost is positive. A
            // zero or negative cost therefore leaves 0 instead of dividing by zero.
            this.PercentualeMargine = 0;

            if (this.TotCosto > 0)
            {
                // With Differenza 205 and TotCosto 1000, the result is 205 * 100 / 1000 = 20.5,
                // rounded to two decimals.
                this.PercentualeMargine = Math.Round((this.Differenza * 100) / this.TotCosto, 2);
            }

            // Every category total is zeroed because the loops below add with +=. Without the
            // reset, a second call to CalcolaTotali would add onto the previous results.
            this.TotGenericoCosto = 0;
            this.TotGenericoRicavo = 0;
            this.TotManodoperaCosto = 0;
            this.TotManodoperaRicavo = 0;
            this.TotManodoperaEsternaCosto = 0;
            this.TotManodoperaEsternaRicavo = 0;
            this.TotMaterialiCosto = 0;
            this.TotMaterialiRicavo = 0;
            this.TotMaterialiRilevatiCosto = 0;
            this.TotMaterialiRilevatiRicavo = 0;
            this.TotServiziCosto = 0;
            this.TotServiziRicavo = 0;
            this.TotLavIntCosto = 0;
            this.TotLavIntRicavo = 0;
            this.TotLavEstCosto = 0;
            this.TotLavEstRicavo = 0;

            this.TotOreManodoperaCosto = 0;
            this.TotOreManodoperaRicavo = 0;
            this.TotOreManodoperaEsternaCosto = 0;
            this.TotOreManodoperaEsternaRicavo = 0;
            this.TotOreLavIntCosto = 0;
            this.TotOreLavIntRicavo = 0;
            this.TotOreLavEstCosto = 0;
            this.TotOreLavEstRicavo = 0;

            this.DifferenzaGenerico = 0;
            this.DifferenzaManodopera = 0;
            this.DifferenzaManodoperaEsterna = 0;
            this.DifferenzaMateriali = 0;
            this.DifferenzaMaterialiRilevati = 0;
            this.DifferenzaServizi = 0;
            this.DifferenzaLavInt = 0;
            this.DifferenzaLavEst = 0;

            this.DifferenzaOreManodopera = 0;
            this.DifferenzaOreManodoperaEsterna = 0;
            this.DifferenzaOreLavInt = 0;
            this.DifferenzaOreLavEst = 0;

            // The display strings are emptied here and rebuilt later from the hour differences.
            this.DifferenzaOreManodoperaBinding = string.Empty;
            this.DifferenzaOreManodoperaEsternaBinding = string.Empty;
            this.DifferenzaOreLavIntBinding = string.Empty;
            this.DifferenzaOreLavEstBinding = string.Empty;

            // These percentages are set later only when the matching cost is positive. Resetting
            // them keeps a value from an earlier call from staying when the cost has since dropped
            // to zero.
            this.PercentualeMargineGenerico = 0;
            this.PercentualeMargineManodopera = 0;
            this.PercentualeMargineManodoperaEsterna = 0;
            this.PercentualeMargineMateriali = 0;
            this.PercentualeMargineMaterialiRilevati = 0;
            this.PercentualeMargineServizi = 0;
            this.PercentualeMargineLavInt = 0;
            this.PercentualeMargineLavEst = 0;

            this.PercentualeMargineOreManodopera = 0;
            this.PercentualeMargineOreManodoperaEsterna = 0;
            this.PercentualeMargineOreLavInt = 0;
            this.PercentualeMargineOreLavEst = 0;

            #region Totali righe
            // The category totals run over every detail row in each list, whichever SAL row it
            // belongs to, if any.
            foreach (RigaMovimentoAnaliticoPreventivoGenericoCosto r in this.RighePreventivoGenericoCosto)
            {
                this.TotGenericoCosto += r.CostoVB;
            }

            foreach (RigaMovimentoAnaliticoPreventivoGenericoRicavo r in this.RighePreventivoGenericoRicavo)
            {
                this.TotGenericoRicavo += r.RicavoVB;
            }

            foreach (RigaMovimentoAnaliticoPreventivoManodopera r in this.RighePreventivoManodopera)
            {
                this.TotManodoperaCosto += r.CostoVB;
            }

            foreach (RigaMovimentoAnaliticoPreventivoManodoperaRicavo r in this.RighePreventivoManodoperaRic)
            {
                this.TotManodoperaRicavo += r.RicavoVB;
            }

            foreach (RigaMovimentoAnaliticoPreventivoManodoperaEsterna r in this.RighePreventivoManodEsterna)
            {
                this.TotManodoperaEsternaCosto += r.CostoVB;
            }

            foreach (RigaMovimentoAnaliticoPreventivoManodoperaEsternaRicavo r in this.RighePreventivoManodEsternaRic)
            {
                this.TotManodoperaEsternaRicavo += r.RicavoVB;
            }

            foreach (RigaMovimentoAnaliticoPreventivoMaterialiCosto r in this.RighePreventivoMaterialiCosto)
            {
                this.TotMaterialiCosto += r.CostoVB;
            }

            foreach (RigaMovimentoAnaliticoPreventivoMaterialiRicavo r in this.RighePreventivoMaterialiRicavo)
            {
                this.TotMaterialiRicavo += r.RicavoVB;
            }

            foreach (RigaMovimentoAnaliticoPreventivoMaterialiRilevatiCosto r in this.RighePreventivoMatRilevCosto)
            {
                this.TotMaterialiRilevatiCosto += r.CostoVB;
            }

            foreach (RigaMovimentoAnaliticoPreventivoMaterialiRilevatiRicavo r in this.RighePreventivoMatRilevRicavo)
            {
                this.TotMaterialiRilevatiRicavo += r.RicavoVB;
            }

            foreach (RigaMovimentoAnaliticoPreventivoServiziCosto r in this.RighePreventivoServiziCosto)
            {
                this.TotServiziCosto += r.CostoVB;
            }

            foreach (RigaMovimentoAnaliticoPreventivoServiziRicavo r in this.RighePreventivoServiziRicavo)
            {
                this.TotServiziRicavo += r.RicavoVB;
            }

            foreach (RigaMovimentoAnaliticoPreventivoLavInterneCosto r in this.RighePreventivoLavIntCosto)
            {
                this.TotLavIntCosto += r.CostoVB;
            }

            foreach (RigaMovimentoAnaliticoPreventivoLavInterneRicavo r in this.RighePreventivoLavIntRicavo)
            {
                this.TotLavIntRicavo += r.RicavoVB;                 
            }

            foreach (RigaMovimentoAnaliticoPreventivoLavEsterneCosto r in this.RighePreventivoLavEstCosto)
            {
                this.TotLavEstCosto += r.CostoVB;
            }

            foreach (RigaMovimentoAnaliticoPreventivoLavEsterneRicavo r in this.RighePreventivoLavEstRicavo)
            {
                this.TotLavEstRicavo += r.RicavoVB;
            }

            // Hour totals reuse the manodopera, manodopera esterna and internal and external
            // lavorazioni cost and revenue lists, summing Ore instead of the money amounts.
            foreach (RigaMovimentoAnaliticoPreventivoManodopera r in this.RighePreventivoManodopera)
            {
                this.TotOreManodoperaCosto += r.Ore;
            }

            foreach (RigaMovimentoAnaliticoPreventivoManodoperaRicavo r in this.RighePreventivoManodoperaRic)
            {
                this.TotOreManodoperaRicavo += r.Ore;
            }

            foreach (RigaMovimentoAnaliticoPreventivoManodoperaEsterna r in this.RighePreventivoManodEsterna)
            {
                this.TotOreManodoperaEsternaCosto += r.Ore;
            }

            foreach (RigaMovimentoAnaliticoPreventivoManodoperaEsternaRicavo r in this.RighePreventivoManodEsternaRic)
            {
                this.TotOreManodoperaEsternaRicavo += r.Ore;
            }

            foreach (RigaMovimentoAnaliticoPreventivoLavInterneCosto r in this.RighePreventivoLavIntCosto)
            {
                this.TotOreLavIntCosto += r.Ore;
            }

            foreach (RigaMovimentoAnaliticoPreventivoLavInterneRicavo r in this.RighePreventivoLavIntRicavo)
            {
                this.TotOreLavIntRicavo += r.Ore;
            }

            foreach (RigaMovimentoAnaliticoPreventivoLavEsterneCosto r in this.RighePreventivoLavEstCosto)
            {
                this.TotOreLavEstCosto += r.Ore;
            }

            foreach (RigaMovimentoAnaliticoPreventivoLavEsterneRicavo r in this.RighePreventivoLavEstRicavo)
            {
                this.TotOreLavEstRicavo += r.Ore;
            }

            #endregion

            // Each category difference is revenue minus cost. For example, materials revenue 1500
            // and cost 1200 give 300.
            this.DifferenzaGenerico = this.TotGenericoRicavo - this.TotGenericoCosto;
            this.DifferenzaManodopera = this.TotManodoperaRicavo - this.TotManodoperaCosto;
            this.DifferenzaManodoperaEsterna = this.TotManodoperaEsternaRicavo - this.TotManodoperaEsternaCosto;
            this.DifferenzaMateriali = this.TotMaterialiRicavo - this.TotMaterialiCosto;
            this.DifferenzaMaterialiRilevati = this.TotMaterialiRilevatiRicavo - this.TotMaterialiRilevatiCosto;
            this.DifferenzaServizi = this.TotServiziRicavo - this.TotServiziCosto;
            this.DifferenzaLavInt = this.TotLavIntRicavo - this.TotLavIntCosto;
            this.DifferenzaLavEst = this.TotLavEstRicavo - this.TotLavEstCosto;

            // Hour differences follow the same pattern: revenue hours minus cost hours for each
            // category.
            this.DifferenzaOreManodopera = this.TotOreManodoperaRicavo - this.TotOreManodoperaCosto;
            this.DifferenzaOreManodoperaEsterna = this.TotOreManodoperaEsternaRicavo - this.TotOreManodoperaEsternaCosto;
            this.DifferenzaOreLavInt = this.TotOreLavIntRicavo - this.TotOreLavIntCosto;
            this.DifferenzaOreLavEst = this.TotOreLavEstRicavo - this.TotOreLavEstCosto;

            // Each hour difference is turned into a string with
            // UtilityGestionale.ConvertToTempoProduzioneFormat and stored in the matching Binding
            // property.
            this.DifferenzaOreManodoperaBinding = UtilityGestionale.ConvertToTempoProduzioneFormat(this.DifferenzaOreManodopera);
            this.DifferenzaOreManodoperaEsternaBinding = UtilityGestionale.ConvertToTempoProduzioneFormat(this.DifferenzaOreManodoperaEsterna);
            this.DifferenzaOreLavIntBinding = UtilityGestionale.ConvertToTempoProduzioneFormat(this.DifferenzaOreLavInt);
            this.DifferenzaOreLavEstBinding = UtilityGestionale.ConvertToTempoProduzioneFormat(this.DifferenzaOreLavEst);

            #region Percentuali
            // Every category percentage is the difference over the category cost times 100,
            // rounded to two decimals, and is computed only when that cost is positive. With
            // difference 300 on cost 1200, the result is 25.00.
            if (this.TotGenericoCosto > 0)
            {
                this.PercentualeMargineGenerico = Math.Round((this.DifferenzaGenerico * 100) / this.TotGenericoCosto, 2);
            }

            if (this.TotManodoperaCosto > 0)
            {
                this.PercentualeMargineManodopera = Math.Round((this.DifferenzaManodopera * 100) / this.TotManodoperaCosto, 2);
            }

            if (this.TotManodoperaEsternaCosto > 0)
            {
                this.PercentualeMargineManodoperaEsterna = Math.Round((this.DifferenzaManodoperaEsterna * 100) / this.TotManodoperaEsternaCosto, 2);
            }

            if (this.TotMaterialiCosto > 0)
            {
                this.PercentualeMargineMateriali = Math.Round((this.DifferenzaMateriali * 100) / this.TotMaterialiCosto, 2);
            }

            if (this.TotMaterialiRilevatiCosto > 0)
            {
                this.PercentualeMargineMaterialiRilevati = Math.Round((this.DifferenzaMaterialiRilevati * 100) / this.TotMaterialiRilevatiCosto, 2);
            }

            if (this.TotServiziCosto > 0)
            {
                this.PercentualeMargineServizi = Math.Round((this.DifferenzaServizi * 100) / this.TotServiziCosto, 2);
            }

            if (this.TotLavIntCosto > 0)
            {
                this.PercentualeMargineLavInt = Math.Round((this.DifferenzaLavInt * 100) / this.TotLavIntCosto, 2);
            }

            if (this.mTotLavEstCosto > 0)
            {
                this.PercentualeMargineLavEst = Math.Round((this.DifferenzaLavEst * 100) / this.TotLavEstCosto, 2);
            }

            // Hour percentages use hour differences over cost hours. The quotient is converted to
            // decimal before rounding to two places.
            if (this.TotOreManodoperaCosto > 0)
            {
                this.PercentualeMargineOreManodopera = Math.Round(Convert.ToDecimal((this.DifferenzaOreManodopera * 100) / this.TotOreManodoperaCosto), 2);
            }

            if (this.TotOreManodoperaEsternaCosto > 0)
            {
                this.PercentualeMargineOreManodoperaEsterna = Math.Round(Convert.ToDecimal((this.DifferenzaOreManodoperaEsterna * 100) / this.TotOreManodoperaEsternaCosto), 2);
            }
                        
            if (this.TotOreLavIntCosto > 0)
            {
                this.PercentualeMargineOreLavInt = Math.Round(Convert.ToDecimal((this.DifferenzaOreLavInt * 100) / this.TotOreLavIntCosto), 2);
            }

            if (this.mTotOreLavEstCosto > 0)
            {
                this.PercentualeMargineOreLavEst = Math.Round(Convert.ToDecimal((this.DifferenzaOreLavEst * 100) / this.TotOreLavEstCosto), 2);
            }
            #endregion
        }

        /// <summary>
        /// Calcola i totali di righa (imposta, imponibile e totare)
        /// </summary>
        /// <param name="riga">Righa da calcolare</param>
        public virtual void CalcolaTotaleRiga(RigaPreventivoSAL riga)
        {
            // totale starts as the row's revenue. Both branches then produce a net amount, a tax
            // and a gross amount from it.
            decimal imponibile = 0;
            decimal imposta = 0;
            // The locals end up crossed: totale finally holds the net amount and imponibile the
            // gross one, and the assignments at the end map them back.
            decimal totale = riga.RicavoVB;

            // When the quote is VAT-inclusive, RicavoVB is read as a gross amount. It is rounded
            // in the base currency of CambioEDI, and the tax at the row's AliquotaIva is taken out
            // of it.
            if (this.PreventivoIvato)
            {
                // Arrotondo il totale se il prezzo è con iva inclusa
                imponibile = this.CambioEDI.ValutaBase.Arrotonda(totale);

                // Poi scorporo l'imposta inclusa nel totale
                imposta = this.CambioEDI.ValutaBase.ScorporaImposta(imponibile, riga.AliquotaIva);

                // Calcolo l'imponibile
                totale = imponibile - imposta;
            }
            else
            {
                // Se il prezzo è senza iva calcolo l'imposta partendo dall'imponibile
                imposta = this.CambioEDI.ValutaBase.CalcolaImposta(totale, riga.AliquotaIva);

                // Poi calcolo il totale sommando imponibile e imposta
                imponibile = totale + imposta;
            }

            // In both branches, riga.Imponibile gets the net amount, riga.Imposta the tax, and
            // riga.Totale the gross amount. CalcolaTotali later sums Imposta and Totale across the
            // SAL rows.
            riga.Imponibile = totale;
            riga.Imposta = imposta;
            riga.Totale = imponibile;
        }

        /// <summary>
        /// Replaces the billing-plan detail of a SAL row. The clearing call runs before AddRange,
        /// so the entries in dettagliInseriti are added afterwards and are not touched by it. The
        /// supplied list is appended as it is, with no check for duplicates, and a null list makes
        /// AddRange throw.
        /// </summary>
        public void AggiornaDettagli(RigaPreventivoSAL riga, List<RigaPreventivoPianoFatturazione> dettagliInseriti)
        {
            this.CancellaDettagloPianoFatturazione(riga);
            this.DettaglioPianoFatturazione.AddRange(dettagliInseriti);
        }
    }
}
