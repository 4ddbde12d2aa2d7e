/*
 * Manages the finished-product (header) side of a production order. It covers the header row's
 * movement details and their evasion links, the cost and time totals rolled up from
 * bill-of-materials link rows and production phase rows, and the parameter objects built for the
 * product or a row. Header movement details are created either one per serial unit or as a single
 * entry. AggiornaDettagliTesta rebuilds them by deleting the row's entries through
 * CancellaDettagliMovimentazioneTesta, then re-creating the evasion links whose keys still match.
 * CalcolaTotali first sums phase and link rows into local buckets, then lets
 * TipoValorizzazioneProdottoFinito decide which buckets reach the header totals and the order
 * cost. The two Set methods replace the shared lists that every other detail method here reads and
 * changes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.Anagrafiche;
using Pellarex.Tabelle;
using Pellarex.DistintaBase;
using System.Data;

namespace Pellarex.Produzione
{
    public partial class OrdineProduzioneEntity : DocumentoCommonEntity
    {
        #region Metodi per la gestione dei dettagli movimentazione testata

        /// <summary>
        /// Replaces the header movement details of one row with the non-empty entries of
        /// dettagliNuovi and rebuilds its evasion links, returning true when riga.Quantita differs
        /// from QuantitaDaProdurre afterwards. For example, riga.Quantita 10 with details of 4 and
        /// 5 on a detail-managed row sets QuantitaDaProdurre to 9 and returns true. When
        /// aggiornaQuantitaRiga is false, or the row uses neither details, locations nor variants,
        /// QuantitaDaProdurre is left as is but the comparison still runs.
        /// </summary>
        public virtual bool AggiornaDettagliTesta(RigaDocumentoBase riga, List<RigaDettaglioMovimentazioneBase> dettagliNuovi, bool aggiornaQuantitaRiga)
        {
            // Taken before the deletion below, because CancellaDettagliMovimentazioneTesta removes
            // every evasion entry of the row; without this snapshot no link could be carried over.
            // Only entries not yet tied to a document (IdDocumento 0) or tied to this one are
            // kept.
            List<RigaDettaglioEvasioneCommon> dettagliEvasioneVecchi = DettaglioEvasioneTesta.Where(a => (a.IdDocumento == 0 || a.IdDocumento == this.IdDocumento) && a.IdRiga == riga.IdRiga).ToList();

            CancellaDettagliMovimentazioneTesta(riga);
            // Read before QuantitaDaProdurre may change; this method never writes the row's own
            // quantity.
            var quantitaIniziale = riga.Quantita;
            if (aggiornaQuantitaRiga)
            {
                if (riga.GestitoDettagliOrUbicazioni || riga.GestitoVarianti)
                {
                    // The sum runs over every entry passed in, before the filter below, so an
                    // entry with a negative QtaDettaglio lowers the quantity even if it is then
                    // dropped.
                    QuantitaDaProdurre = dettagliNuovi.Sum(a => a.QtaDettaglio);
                }
            }

            // Keeps entries with a positive quantity or base quantity, or marked as replaced; the
            // rest are discarded. Each kept entry goes through Clone, and the result, not the
            // caller's instance, is marked Added and stamped with this document's id.
            List<RigaDettaglioMovimentazioneBase> dettagliNuoviFiltrati = dettagliNuovi.Where(a => a.QtaDettaglio > 0 || a.QtaDettaglioBase > 0 || a.RigaSostituita).Select(a => a.Clone() as RigaDettaglioMovimentazioneBase).ToList();
            dettagliNuoviFiltrati.ForEach(a =>
            {
                a.State = EstroAF.EntityState.Added;
                a.IdDocumento = this.IdDocumento;
            });
            // The row's old entries were already removed above, so after this the list holds only
            // the new set for this row.
            DettagliMovimentazioneTesta.AddRange(dettagliNuoviFiltrati);

            // An old link survives only if a new movement detail of the same row has the same
            // NrDettaglio and NrDettaglioMovimentazione; an old link on 1/2 is dropped when the
            // new set has no 1/2 entry. A surviving link keeps its linked-document keys, evaded
            // quantities and Chiusa flag but takes QtaDettaglio and QtaDettaglioBase from the new
            // detail. If several new details share a key, one link is created per match.
            var dettagliEvasioneNuovi = (from dettagliMovimentazioneEvasione in dettagliEvasioneVecchi.Cast<RigaDettaglioEvasioneCommon>()
                                         join dettagliMovimentazione in DettagliMovimentazioneTesta.Cast<RigaDettaglioMovimentazioneBase>() on dettagliMovimentazioneEvasione.IdRiga equals dettagliMovimentazione.IdRiga
                                         where dettagliMovimentazioneEvasione.NrDettaglio == dettagliMovimentazione.NrDettaglio && dettagliMovimentazioneEvasione.NrDettaglioMovimentazione == dettagliMovimentazione.NrDettaglioMovimentazione
                                         select new
                                         {
                                             dettagliMovimentazioneEvasione,
                                             dettagliMovimentazione
                                         }).Select(a => new RigaDettaglioEvasioneCommon
                                         {
                                             IdDocumento = a.dettagliMovimentazioneEvasione.IdDocumento,
                                             IdRiga = a.dettagliMovimentazioneEvasione.IdRiga,
                                             NrDettaglio = a.dettagliMovimentazioneEvasione.NrDettaglio,
                                             NrDettaglioMovimentazione = a.dettagliMovimentazioneEvasione.NrDettaglioMovimentazione,
                                             NrDettaglioEvasione = a.dettagliMovimentazioneEvasione.NrDettaglioEvasione,
                                             TipoDocumentoCollegato = a.dettagliMovimentazioneEvasione.TipoDocumentoCollegato,
                                             IdDocumentoCollegato = a.dettagliMovimentazioneEvasione.IdDocumentoCollegato,
                                             IdRigaDocumentoCollegato = a.dettagliMovimentazioneEvasione.IdRigaDocumentoCollegato,
                                             NrDettaglioDocumentoCollegato = a.dettagliMovimentazioneEvasione.NrDettaglioDocumentoCollegato,
                                             NrDettaglioMovimentazioneDocumentoCollegato = a.dettagliMovimentazioneEvasione.NrDettaglioMovimentazioneDocumentoCollegato,
                                             NrDettaglioEvasioneDocumentoCollegato = a.dettagliMovimentazioneEvasione.NrDettaglioEvasioneDocumentoCollegato,
                                             QtaDettaglio = a.dettagliMovimentazione.QtaDettaglio,
                                             QtaDettaglioBase = a.dettagliMovimentazione.QtaDettaglioBase,
                                             QtaEvasa = a.dettagliMovimentazioneEvasione.QtaEvasa,
                                             QtaEvasaBase = a.dettagliMovimentazioneEvasione.QtaEvasaBase,
                                             QtaCrossAreaEvasa = a.dettagliMovimentazioneEvasione.QtaCrossAreaEvasa,
                                             QtaCrossAreaEvasaBase = a.dettagliMovimentazioneEvasione.QtaCrossAreaEvasaBase,
                                             Chiusa = a.dettagliMovimentazioneEvasione.Chiusa,
                                             
                                         });

            DettaglioEvasioneTesta.AddRange(dettagliEvasioneNuovi.ToList());

            // Compares against the row's quantity read at the start, not against the previous
            // QuantitaDaProdurre.
            return quantitaIniziale != QuantitaDaProdurre;
        }

        /// <summary>
        /// With serial numbers, creates one header entry per base unit numbered from 1, so
        /// QuantitaBase 3 yields entries 1, 2 and 3 and QuantitaBase 0 yields none; otherwise
        /// creates a single entry numbered 1. Entries are appended without removing existing ones.
        /// </summary>
        public void AggiungiDettagliTesta(RigaDocumentoBase riga)
        {
            if (riga.GestitoMatricole)
            {
                for (int idMovimentazione = 1; idMovimentazione <= riga.QuantitaBase; idMovimentazione++)
                {
                    SetDettaglioMovimentazioneTesta(riga, idMovimentazione);
                }
            }
            else
            {
                SetDettaglioMovimentazioneTesta(riga, 1);
            }
        }

        /// <summary>
        /// Removes every movement and evasion entry of the row, whatever document id they carry.
        /// Each query is materialized with ToList first because changing a standard List&lt;T&gt;
        /// while a Where query is still enumerating it throws InvalidOperationException.
        /// </summary>
        public virtual void CancellaDettagliMovimentazioneTesta(RigaDocumentoBase riga)
        {
            foreach (RigaDettaglioMovimentazioneBase dettagliMovimentazione in DettagliMovimentazioneTesta.Where(a => a.IdRiga == riga.IdRiga).ToList())
            {
                DettagliMovimentazioneTesta.Remove(dettagliMovimentazione);
            }
            foreach (RigaDettaglioEvasioneCommon dettaglioEvasione in DettaglioEvasioneTesta.Where(a => a.IdRiga == riga.IdRiga).ToList())
            {
                DettaglioEvasioneTesta.Remove(dettaglioEvasione);
            }
        }

        #endregion

        #region Calcoli

        /// <summary>
        /// Sets Totale = ValoreUnitario × Quantita only for semi-finished, raw-material and other
        /// warehouse children, e.g. 2.50 × 4 = 10.00; for any other child type Totale keeps its
        /// current value. CalcolaTotali only sums Totale, so link totals are current there only
        /// after this has run on them.
        /// </summary>
        public void CalcolaTotaleRigaLegame(RigaLegamiDocumentoOrdineProduzione rigaLegame)
        {
            if (rigaLegame.TipoFiglio == Enum.TipoRigaLegameDistintaBase.Magazzino_SemilavoratoInterno || rigaLegame.TipoFiglio == Enum.TipoRigaLegameDistintaBase.Magazzino_MTi_MateriaPrima || rigaLegame.TipoFiglio == Enum.TipoRigaLegameDistintaBase.Magazzino_Altro)
            {
                rigaLegame.Totale = rigaLegame.ValoreUnitario * rigaLegame.Quantita;
            }
        }

        /// <summary>
        /// Step one sums local buckets. Step two, the switch on TipoValorizzazioneProdottoFinito,
        /// copies some buckets into the header totals and zeroes the local buckets that must not
        /// count. Step three derives TotaleCostoOrdine and the estimate and actual totals from what
        /// is left. A mode value not listed in the switch changes no header total there, but
        /// TotaleCostoOrdine still becomes the sum of all buckets.
        /// </summary>
        public void CalcolaTotali(ValoreUnitarioMaterialeResult valoreUnitarioMaterialeResult = null)
        {
            // Links of type Nessuno or PDAUB and phases still Inizializzata are left out of every
            // total.
            IEnumerable<RigaLegamiDocumentoOrdineProduzione> righeLegami = GetRigheDocumento<RigaLegamiDocumentoOrdineProduzione>().Where(righeDocumento => righeDocumento.TipoFiglio != Enum.TipoRigaLegameDistintaBase.Nessuno && righeDocumento.TipoFiglio != Enum.TipoRigaLegameDistintaBase.PDAUB);
            IEnumerable<RigaFaseOrdineProduzione> righeFasi = GetRigheFasi<RigaFaseOrdineProduzione>().Where(righeFase => righeFase.TipoRiga != Enum.TipoFaseProduzione.Inizializzata);

            // The NonFattura cost buckets are cleared per mode below; the time buckets and the
            // actual (Consuntivo) labour and processing cost buckets are never cleared.
            decimal TotaleCostoMateriePrimeNonFattura = 0;
            decimal TotaleCostoSemiLavoratiNonFattura = 0;
            decimal TotaleCostoGenericiNonFattura = 0;
            decimal TotaleCostoManodoperaNonFattura = 0;
            int TotaleTempoManodoperaNonFattura = 0;
            decimal TotaleCostoLavorazioneNonFattura = 0;
            int TotaleTempoLavorazioneNonFattura = 0;
            decimal TotaleCostoManodoperaConsuntivoNonFattura = 0;
            int TotaleTempoManodoperaConsuntivoNonFattura = 0;
            decimal TotaleCostoLavorazioneConsuntivoNonFattura = 0;
            int TotaleTempoLavorazioneConsuntivoNonFattura = 0;
            decimal TotaleCostoFasiGenericheNonFattura = 0;

            // Each link adds its precomputed Totale to one of three material buckets by child
            // type; other types add nothing.
            foreach (RigaLegamiDocumentoOrdineProduzione righeDocumentoRow in righeLegami)
            {
                if (righeDocumentoRow.TipoFiglio == Enum.TipoRigaLegameDistintaBase.Magazzino_MTi_MateriaPrima)
                {
                    TotaleCostoMateriePrimeNonFattura += righeDocumentoRow.Totale;
                }
                if (righeDocumentoRow.TipoFiglio == Enum.TipoRigaLegameDistintaBase.Magazzino_SemilavoratoInterno)
                {
                    TotaleCostoSemiLavoratiNonFattura += righeDocumentoRow.Totale;
                }
                if (righeDocumentoRow.TipoFiglio == Enum.TipoRigaLegameDistintaBase.Magazzino_Altro)
                {
                    TotaleCostoGenericiNonFattura += righeDocumentoRow.Totale;
                }
            }

            foreach (RigaFaseOrdineProduzione righeFaseRow in righeFasi)
            {
                // Odp phases count as internal labour and Esterna phases as processing; each sums
                // both its processing and labour components, for estimated and actual cost and
                // time alike.
                if (righeFaseRow.TipoRiga == Enum.TipoFaseProduzione.Odp)
                {
                    TotaleCostoManodoperaNonFattura += righeFaseRow.CostoLavorazionePreventivo + righeFaseRow.CostoManodoperaPreventivo;
                    TotaleCostoManodoperaConsuntivoNonFattura += righeFaseRow.CostoLavorazioneConsuntivo + righeFaseRow.CostoManodoperaConsuntivo;
                    TotaleTempoManodoperaNonFattura += righeFaseRow.TempoLavorazionePreventivo + righeFaseRow.TempoManodoperaPreventivo;
                    TotaleTempoManodoperaConsuntivoNonFattura += righeFaseRow.TempoLavorazioneConsuntivo + righeFaseRow.TempoManodoperaConsuntivo;
                }
                if (righeFaseRow.TipoRiga == Enum.TipoFaseProduzione.Esterna)
                {
                    TotaleCostoLavorazioneNonFattura += righeFaseRow.CostoLavorazionePreventivo + righeFaseRow.CostoManodoperaPreventivo;
                    TotaleCostoLavorazioneConsuntivoNonFattura += righeFaseRow.CostoLavorazioneConsuntivo + righeFaseRow.CostoManodoperaConsuntivo;
                    TotaleTempoLavorazioneNonFattura += righeFaseRow.TempoLavorazionePreventivo + righeFaseRow.TempoManodoperaPreventivo;
                    TotaleTempoLavorazioneConsuntivoNonFattura += righeFaseRow.TempoLavorazioneConsuntivo + righeFaseRow.TempoManodoperaConsuntivo;
                }
                // Generic phases are valued only as unit cost × quantity to process, e.g. 12 × 5 =
                // 60; this single bucket feeds both the estimate and the actual cost totals at the
                // end.
                if (righeFaseRow.TipoRiga == Enum.TipoFaseProduzione.Generica)
                {
                    TotaleCostoFasiGenericheNonFattura += righeFaseRow.CostoUnitario * righeFaseRow.QuantitaDaLavorare;
                }
            }

            switch (TipoValorizzazioneProdottoFinito)
            {
                // Every cost bucket and header cost total is zeroed, so the final sum below sets
                // TotaleCostoOrdine to 0.
                case Enum.TipoValorizzazioneProdottoFinitoSemilavorati.NessunCalcoloVeloce:
                    TotaleCostoMateriePrime = 0;
                    TotaleCostoSemiLavorati = 0;
                    TotaleCostoMateriali = 0;
                    TotaleCostoGenerici = 0;
                    TotaleCostoProduzione = 0;
                    TotaleCostoMateriePrimeNonFattura = 0;
                    TotaleCostoSemiLavoratiNonFattura = 0;
                    TotaleCostoGenericiNonFattura = 0;
                    TotaleCostoManodoperaNonFattura = 0;
                    TotaleCostoLavorazioneNonFattura = 0;
                    TotaleCostoFasiGenericheNonFattura = 0;
                    break;
                // These modes zero the same values as NessunCalcoloVeloce but take the order cost
                // from the supplied unit-value result. When that result is null or not valid,
                // TotaleCostoOrdine keeps its previous value, because the final sum below skips
                // these four modes.
                case Enum.TipoValorizzazioneProdottoFinitoSemilavorati.CostoInternoUltimoCosto:
                case Enum.TipoValorizzazioneProdottoFinitoSemilavorati.CostoInternoUltimoCostoMedioArticolo:
                case Enum.TipoValorizzazioneProdottoFinitoSemilavorati.CostoDistinta:
                case Enum.TipoValorizzazioneProdottoFinitoSemilavorati.CostoDistintaArticolo:
                    TotaleCostoMateriePrime = 0;
                    TotaleCostoSemiLavorati = 0;
                    TotaleCostoMateriali = 0;
                    TotaleCostoGenerici = 0;
                    TotaleCostoProduzione = 0;
                    TotaleCostoMateriePrimeNonFattura = 0;
                    TotaleCostoSemiLavoratiNonFattura = 0;
                    TotaleCostoGenericiNonFattura = 0;
                    TotaleCostoManodoperaNonFattura = 0;
                    TotaleCostoLavorazioneNonFattura = 0;
                    TotaleCostoFasiGenericheNonFattura = 0;
                    if (valoreUnitarioMaterialeResult != null && valoreUnitarioMaterialeResult.IsValid)
                    {
                        TotaleCostoOrdine = valoreUnitarioMaterialeResult.ValoreUnitario;
                    }
                    break;
                // Only materials are reported; with raw materials 100 and semi-finished 50,
                // TotaleCostoMateriali and TotaleCostoOrdine are both 150.
                case Enum.TipoValorizzazioneProdottoFinitoSemilavorati.TotaleCosti:
                    TotaleCostoMateriePrime = TotaleCostoMateriePrimeNonFattura;
                    TotaleCostoSemiLavorati = TotaleCostoSemiLavoratiNonFattura;
                    TotaleCostoMateriali = TotaleCostoMateriePrimeNonFattura + TotaleCostoSemiLavoratiNonFattura;
                    TotaleCostoGenerici = 0;
                    TotaleCostoProduzione = 0;
                    TotaleCostoGenericiNonFattura = 0;
                    TotaleCostoManodoperaNonFattura = 0;
                    TotaleCostoLavorazioneNonFattura = 0;
                    TotaleCostoFasiGenericheNonFattura = 0;
                    break;
                // Materials plus generic phases: production cost is the generic-phase bucket, the
                // only non-material bucket left for the order total.
                case Enum.TipoValorizzazioneProdottoFinitoSemilavorati.RiportaProduzione:
                    TotaleCostoMateriePrime = TotaleCostoMateriePrimeNonFattura;
                    TotaleCostoSemiLavorati = TotaleCostoSemiLavoratiNonFattura;
                    TotaleCostoMateriali = TotaleCostoMateriePrimeNonFattura + TotaleCostoSemiLavoratiNonFattura;
                    TotaleCostoGenerici = 0;
                    TotaleCostoProduzione = TotaleCostoFasiGenericheNonFattura;
                    TotaleCostoGenericiNonFattura = 0;
                    TotaleCostoManodoperaNonFattura = 0;
                    TotaleCostoLavorazioneNonFattura = 0;
                    TotaleCostoManodoperaNonFattura = 0;
                    break;
                // Materials plus generic materials. With raw 100, semi 50, generic 20, labour 30,
                // processing 10 and generic phases 5, TotaleCostoOrdine is 170 and
                // TotaleCostoProduzione 0.
                case Enum.TipoValorizzazioneProdottoFinitoSemilavorati.RiportaStampante:
                    TotaleCostoMateriePrime = TotaleCostoMateriePrimeNonFattura;
                    TotaleCostoSemiLavorati = TotaleCostoSemiLavoratiNonFattura;
                    TotaleCostoMateriali = TotaleCostoMateriePrimeNonFattura + TotaleCostoSemiLavoratiNonFattura;
                    TotaleCostoGenerici = TotaleCostoGenericiNonFattura;
                    TotaleCostoProduzione = 0;
                    TotaleCostoManodoperaNonFattura = 0;
                    TotaleCostoLavorazioneNonFattura = 0;
                    TotaleCostoFasiGenericheNonFattura = 0;
                    break;
                // Nothing is zeroed; with the figures above TotaleCostoProduzione is 45 and
                // TotaleCostoOrdine 215.
                case Enum.TipoValorizzazioneProdottoFinitoSemilavorati.RipartisciProduzione:
                    TotaleCostoMateriePrime = TotaleCostoMateriePrimeNonFattura;
                    TotaleCostoSemiLavorati = TotaleCostoSemiLavoratiNonFattura;
                    TotaleCostoMateriali = TotaleCostoMateriePrimeNonFattura + TotaleCostoSemiLavoratiNonFattura;
                    TotaleCostoGenerici = TotaleCostoGenericiNonFattura;
                    TotaleCostoProduzione = TotaleCostoFasiGenericheNonFattura + TotaleCostoManodoperaNonFattura + TotaleCostoLavorazioneNonFattura;
                    break;
                // Like RiportaProduzione, but generic materials also stay in TotaleCostoGenerici
                // and in the order total.
                case Enum.TipoValorizzazioneProdottoFinitoSemilavorati.ProduzioneLibera:
                    TotaleCostoMateriePrime = TotaleCostoMateriePrimeNonFattura;
                    TotaleCostoSemiLavorati = TotaleCostoSemiLavoratiNonFattura;
                    TotaleCostoMateriali = TotaleCostoMateriePrimeNonFattura + TotaleCostoSemiLavoratiNonFattura;
                    TotaleCostoGenerici = TotaleCostoGenericiNonFattura;
                    TotaleCostoProduzione = TotaleCostoFasiGenericheNonFattura;
                    TotaleCostoManodoperaNonFattura = 0;
                    TotaleCostoLavorazioneNonFattura = 0;
                    break;
                // TotaleCostoProduzione is assigned before labour and processing are zeroed, so it
                // still holds their sum. The order total is left with materials plus generic
                // phases; moving this line after the zeroing would make production cost 0.
                case Enum.TipoValorizzazioneProdottoFinitoSemilavorati.RiportaLavorazioniGeneriche:
                    TotaleCostoMateriePrime = TotaleCostoMateriePrimeNonFattura;
                    TotaleCostoSemiLavorati = TotaleCostoSemiLavoratiNonFattura;
                    TotaleCostoMateriali = TotaleCostoMateriePrimeNonFattura + TotaleCostoSemiLavoratiNonFattura;
                    TotaleCostoGenerici = 0;
                    TotaleCostoProduzione = TotaleCostoManodoperaNonFattura + TotaleCostoLavorazioneNonFattura;
                    TotaleCostoGenericiNonFattura = 0;
                    TotaleCostoManodoperaNonFattura = 0;
                    TotaleCostoLavorazioneNonFattura = 0;
                    break;
                // Generic materials are excluded; production cost combines generic phases, labour
                // and processing, all of which also reach the order total.
                case Enum.TipoValorizzazioneProdottoFinitoSemilavorati.RipariscElementiIndirettiLavorazioni:
                    TotaleCostoMateriePrime = TotaleCostoMateriePrimeNonFattura;
                    TotaleCostoSemiLavorati = TotaleCostoSemiLavoratiNonFattura;
                    TotaleCostoMateriali = TotaleCostoMateriePrimeNonFattura + TotaleCostoSemiLavoratiNonFattura;
                    TotaleCostoGenerici = 0;
                    TotaleCostoProduzione = TotaleCostoFasiGenericheNonFattura + TotaleCostoManodoperaNonFattura + TotaleCostoLavorazioneNonFattura;
                    TotaleCostoGenericiNonFattura = 0;
                    break;
                // Generic phases are excluded from production cost, the order total and the
                // estimate cost total; labour, processing and generic materials stay.
                case Enum.TipoValorizzazioneProdottoFinitoSemilavorati.RipariscElementiIndiretti:
                    TotaleCostoMateriePrime = TotaleCostoMateriePrimeNonFattura;
                    TotaleCostoSemiLavorati = TotaleCostoSemiLavoratiNonFattura;
                    TotaleCostoMateriali = TotaleCostoMateriePrimeNonFattura + TotaleCostoSemiLavoratiNonFattura;
                    TotaleCostoGenerici = TotaleCostoGenericiNonFattura;
                    TotaleCostoProduzione = TotaleCostoManodoperaNonFattura + TotaleCostoLavorazioneNonFattura;
                    TotaleCostoFasiGenericheNonFattura = 0;
                    break;

            }

            // For the four cost-based modes TotaleCostoOrdine was set, or left alone, in the
            // switch; every other mode gets the sum of the buckets that survived it.
            if (TipoValorizzazioneProdottoFinito != Enum.TipoValorizzazioneProdottoFinitoSemilavorati.CostoInternoUltimoCosto && 
                TipoValorizzazioneProdottoFinito != Enum.TipoValorizzazioneProdottoFinitoSemilavorati.CostoInternoUltimoCostoMedioArticolo && 
                TipoValorizzazioneProdottoFinito != Enum.TipoValorizzazioneProdottoFinitoSemilavorati.CostoDistinta &&
                TipoValorizzazioneProdottoFinito != Enum.TipoValorizzazioneProdottoFinitoSemilavorati.CostoDistintaArticolo)
                TotaleCostoOrdine = TotaleCostoMateriePrimeNonFattura + TotaleCostoSemiLavoratiNonFattura + TotaleCostoGenericiNonFattura + TotaleCostoManodoperaNonFattura + TotaleCostoLavorazioneNonFattura + TotaleCostoFasiGenericheNonFattura;
            // Calcoli totali tempi/costo da preventivo
            TotaleTempoPreventivo = TotaleTempoLavorazioneNonFattura + TotaleTempoManodoperaNonFattura;
            // Uses the buckets after the switch, so estimate costs depend on the mode (0 under
            // NessunCalcoloVeloce), while time totals never do.
            TotaleCostiPreventivo = TotaleCostoLavorazioneNonFattura + TotaleCostoManodoperaNonFattura + TotaleCostoFasiGenericheNonFattura;

            // Calcoli totali tempi/costo da consuntivo
            TotaleTempoConsuntivo = TotaleTempoLavorazioneConsuntivoNonFattura + TotaleTempoManodoperaConsuntivoNonFattura;
            // The actual labour and processing costs are never zeroed by the mode, but the
            // generic-phase amount added here is in several modes.
            TotaleCostiConsuntivo = TotaleCostoLavorazioneConsuntivoNonFattura + TotaleCostoManodoperaConsuntivoNonFattura + TotaleCostoFasiGenericheNonFattura;
        }
        #endregion
        #region Metodi per la gestione di messaggi e stati
        /// <summary>
        /// Adds one warning for each header detail whose optional details are incomplete; three
        /// incomplete details give three identical warnings, since the text carries no row number.
        /// </summary>
        public void CheckDettagliFacoltativiIncompletiTesta(MessageList messageList)
        {
            // NumeroRiga is fixed to 1 for header details in GetRigheDettagliateTesta, so every
            // selected value is 1.
            IEnumerable<int> righeDettagliTesta = GetRigheDettagliateTesta().Where(righe => !DettagliFacoltativiCompleti(righe)).Select(righe => righe.NumeroRiga);
            foreach (int righeDettagliRow in righeDettagliTesta)
            {
                messageList.Add(new MessageItem("I dettagli del prodotto finito non sono completi", -1, MessageType.Warning));
            }
        }
        #endregion
        #region Metodi di servizio
        /// <summary>
        /// Pairs each header detail's lot, serial, variant, location and quantity values with
        /// order-level depot, causal and management flags. The header is always presented as row 1,
        /// loading into one depot with positive sign and not as a depot-to-depot move; both row
        /// quantities equal QuantitaDaProdurre. The result is a new list, so adding to or removing
        /// from it leaves the header details unchanged.
        /// </summary>
        public List<RigaDocumentoDettagliata> GetRigheDettagliateTesta()
        {
            return DettagliMovimentazioneTesta.Select(dettagliTesta => new RigaDocumentoDettagliata
            {
                IdRiga = dettagliTesta.IdRiga,
                NumeroRiga = 1,
                Articolo = dettagliTesta.Articolo,
                Deposito1 = Deposito,
                Causale1 = CausaleMagazzino,
                Causale1_MovimentoDaDepositoADeposito = false,
                Causale1_FlagQtaDisponibile = Enum.Segno.Positivo,
                Deposito1_GestisceUbicazioni = Deposito_GestisceUbicazioni,
                Deposito1_UbicazioniFacoltative = Deposito_UbicazioniFacoltative,
                Deposito1_NumeroCoordinate = Deposito_NumeroCoordinate,
                GestisceUbicazioni = GestisceUbicazioni,
                GestitoMatricole = GestitoMatricole,
                MatricoleAutomatiche = MatricoleAutomatiche,
                GestitoLotti = GestitoLotti,
                LottiAutomatici = LottiAutomatici,
                LottiCaricoAutomatico = LottiCaricoAutomatico,
                LottiScaricoAutomatico = LottiScaricoAutomatico,
                MatricoleCaricoAutomatico = MatricoleCaricoAutomatico,
                MatricoleScaricoAutomatico = MatricoleScaricoAutomatico,
                GestitoVarianti = GestitoVarianti,
                NumeroVarianti = (int)NumeroVarianti,
                UnitaMisura = UnitaMisura,
                QuantitaRiga = QuantitaDaProdurre,
                QuantitaRigaBase = QuantitaDaProdurre,
                NrDettaglio = dettagliTesta.NrDettaglio,
                NrDettaglioMovimentazione = dettagliTesta.NrDettaglioMovimentazione,
                IdLotto = dettagliTesta.IdLotto,
                Lotto = dettagliTesta.Lotto,
                IdMatricola = dettagliTesta.IdMatricola,
                Matricola = dettagliTesta.Matricola,
                IdVariante1 = dettagliTesta.IdVariante1,
                IdVariante2 = dettagliTesta.IdVariante2,
                IdVariante3 = dettagliTesta.IdVariante3,
                IdVariante4 = dettagliTesta.IdVariante4,
                IdVariante5 = dettagliTesta.IdVariante5,
                IdCoordinataX = dettagliTesta.IdCoordinataX,
                IdCoordinataZ = dettagliTesta.IdCoordinataZ,
                IdCoordinataY = dettagliTesta.IdCoordinataY,
                IdCoordinataW = dettagliTesta.IdCoordinataW,
                Attributo = dettagliTesta.Attributo,
                Commessa = dettagliTesta.Commessa,
                SottoCommessa = dettagliTesta.SottoCommessa,
                QuantitaDettaglio = dettagliTesta.QtaDettaglio,
                QuantitaDettaglioBase = dettagliTesta.QtaDettaglioBase,
                RigaSostituita = dettagliTesta.RigaSostituita,
                State = dettagliTesta.State
            }).ToList();
        }
        #endregion

        #region Metodi Abstract

        #region Allocazione dettagli ODP

        /// <summary>
        /// Stores the caller's list object itself, so later additions and removals in this class
        /// act on that same list.
        /// </summary>
        public virtual void SetDettaglioMovimentazioneTesta(List<RigaDettaglioMovimentazioneBase> dettagliMovimentazioneTesta)
        {
            DettagliMovimentazioneTesta = dettagliMovimentazioneTesta;
        }

        /// <summary>
        /// A null argument is replaced by an empty list, so the Where, Remove and AddRange calls
        /// elsewhere in this class have a list to work on.
        /// </summary>
        public void SetDettaglioEvasioneTesta(List<RigaDettaglioEvasioneCommon> dettaglioEvasioneTesta)
        {
            if (dettaglioEvasioneTesta == null)
            {
                DettaglioEvasioneTesta = new List<RigaDettaglioEvasioneCommon>();
                return;
            }
            DettaglioEvasioneTesta = dettaglioEvasioneTesta;
        }
        #endregion
        #endregion

        #region Numerazione
        /// <summary>
        /// Numbering counts as assigned once the order is registered.
        /// </summary>
        public override bool NumerazioneGiaAssegnata
        {
            get
            {
                return this.Registrato;
            }
        }

        /// <summary>
        /// True only for an unregistered order whose document options ask for registration.
        /// </summary>
        public override bool NumerazioneDaAssegnare
        {
            get
            {
                if (NumerazioneGiaAssegnata)
                {
                    return false;
                }
                if (this.OpzioniDocumento.RegistraDocumento && !this.Registrato)
                {
                    return true;
                }
                return false;
            }
        }
        #endregion

        #region Results
        /// <summary>
        /// Parameters for the finished product itself: the product code doubles as
        /// bill-of-materials code, with row id 1 and the quantity to produce.
        /// </summary>
        private RigaOrdineProduzioneParamEntity GeneraParametriOrdineProduzioneResultList()
        {
            RigaOrdineProduzioneParamEntity paramEntity = new RigaOrdineProduzioneParamEntity();
            CompilaRigaParamEntity(paramEntity);
            return paramEntity;
        }

        /// <summary>
        /// Same shape for a given row: the row's article serves as bill-of-materials code, but the
        /// revision still comes from the order's finished product.
        /// </summary>
        public RigaOrdineProduzioneParamEntity GeneraParametriRigaMovimentoResultList(RigaDocumentoBase rigaDocumentoBase)
        {
            RigaOrdineProduzioneParamEntity paramEntity = new RigaOrdineProduzioneParamEntity();
            CompilaRigaParamEntity(paramEntity, rigaDocumentoBase);
            return paramEntity;
        }

        /// <summary>
        /// Quantity and unit come from the row; the registration date and revision come from the
        /// order.
        /// </summary>
        void CompilaRigaParamEntity(RigaOrdineProduzioneParamEntity rigaParamEntity, RigaDocumentoBase rigaDocumentoBase)
        {
            rigaParamEntity.Articolo = rigaDocumentoBase.Articolo;
            rigaParamEntity.CodiceDistintaBase = rigaDocumentoBase.Articolo;
            rigaParamEntity.IdRiga = rigaDocumentoBase.IdRiga;
            rigaParamEntity.DataRegistrazione = this.DataRegistrazione;
            rigaParamEntity.Quantita = rigaDocumentoBase.Quantita;
            rigaParamEntity.UnitaMisura = rigaDocumentoBase.UnitaMisura;
            rigaParamEntity.IdRevisioneDistintaBase = IdRevisioneProdottoFinito;
        }

        void CompilaRigaParamEntity(RigaOrdineProduzioneParamEntity rigaParamEntity)
        {
            rigaParamEntity.Articolo = ProdottoFinito;
            rigaParamEntity.CodiceDistintaBase = ProdottoFinito;
            rigaParamEntity.IdRiga = 1;
            rigaParamEntity.DataRegistrazione = this.DataRegistrazione;
            rigaParamEntity.Quantita = QuantitaDaProdurre;
            rigaParamEntity.UnitaMisura = UnitaMisura;
            rigaParamEntity.IdRevisioneDistintaBase = IdRevisioneProdottoFinito;
        }


        #endregion

        #region Metodi per la gestione della creazione dei dettagli testa
        /// <summary>
        /// Builds one detail with the given number and appends it; AggiungiDettagliTesta calls this
        /// once per number.
        /// </summary>
        void SetDettaglioMovimentazioneTesta(RigaDocumentoBase riga, int numeroDettaglioMovimentazione)
        {
            RigaDettaglioMovimentazioneBase dettaglioTesta = GetNuovaRigaDettaglioMovimentazioneTesta(riga, numeroDettaglioMovimentazione);
            DettagliMovimentazioneTesta.Add(dettaglioTesta);
        }

        /// <summary>
        /// Starts from the base class detail. For a loading row (positive sign) whose lots or
        /// serials are assigned automatically on load, it writes the "&lt;Da Assegnare&gt;"
        /// placeholder when the order's CaricaDettagliAutomaticiTestaOP flag is on. Otherwise the
        /// base values stand; overrides can change this.
        /// </summary>
        protected virtual RigaDettaglioMovimentazioneBase GetNuovaRigaDettaglioMovimentazioneTesta(RigaDocumentoBase riga, int numeroDettaglioMovimentazione)
        {

            RigaDettaglioMovimentazioneBase dettaglioTesta = base.GetNuovaRigaDettaglioMovimentazione(riga, numeroDettaglioMovimentazione);

            if (riga.Causale1_FlagQtaDisponibile == Enum.Segno.Positivo)
            {
                if (riga.LottiCaricoAutomatico && this.CaricaDettagliAutomaticiTestaOP)
                {
                    dettaglioTesta.Lotto = "<Da Assegnare>";
                }
                if (riga.MatricoleCaricoAutomatico && this.CaricaDettagliAutomaticiTestaOP)
                {
                    dettaglioTesta.Matricola = "<Da Assegnare>";
                }
            }
            return dettaglioTesta;
        }
        #endregion

        #region Proprietà

        #region Righe ODP
        /// <summary>
        /// Bill-of-materials link rows of the order, serialized with it as a data member.
        /// </summary>
        [DataMember]
        public ObservableSlave1N<RigaLegamiDocumentoOrdineProduzione> RigheDocumento { get; set; }
        /// <summary>
        /// Metodo usato dalle classi ereditiere per ottenere la prop tramite interfaccia generica
        /// </summary>
        public override IList GetRigheDocumento()
        {
            // Returns the same collection object, so changes made through the IList reach
            // RigheDocumento.
            return this.RigheDocumento;
        }
        
        /// <summary>
        /// Righe di fasi di produzione
        /// </summary>
        [DataMember]
        public ObservableSlave1N<RigaFaseOrdineProduzione> RigheFasi { get; set; }

        /// <summary>
        /// Non-generic access to the same phase collection object.
        /// </summary>
        public IList GetRigheFasi()
        {
            return this.RigheFasi;
        }

        /// <summary>
        /// Cast is deferred: enumerating throws InvalidCastException at the first element that is
        /// not a T. CalcolaTotali uses it with RigaFaseOrdineProduzione.
        /// </summary>
        public IEnumerable<T> GetRigheFasi<T>()
        {
            return GetRigheFasi().Cast<T>();
        }
        #endregion
        #endregion
    }
}
