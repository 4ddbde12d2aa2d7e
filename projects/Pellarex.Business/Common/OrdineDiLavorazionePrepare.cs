/*
 * Prepares processing orders as purchase documents. The header gets the supplier as counterparty,
 * a currency and exchange rate, and the order class from the document properties. Rows are built
 * from needs-analysis proposals: a finished-product row, a raw-material row linked to it, and one
 * processing row per matching proposal phase, each with movement and fulfilment detail rows.
 * Exploding a finished product's bill of materials sets its unit value and appends the component
 * rows. Every override runs the base step first, and every lookup goes through this.AlbeTor.
 */
using System;
using System.Text;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.Operativi;
using Pellarex.Contabilita;
using Pellarex.DistintaBase;
using Pellarex.Terzisti;
using Pellarex.Vendite;
using Pellarex.Magazzino;
using Pellarex.Acquisti;
using Pellarex.Analitica;
using Pellarex.Enum;
using Pellarex.EstroAF.Factories;
using Pellarex.ProduzioneAvanzata;
using Pellarex.Qualita;

namespace  Pellarex.Common
{
    /// <summary>
    /// Specialises the purchase-document preparation for entities that must be
    /// OrdineDiLavorazioneEntity, with rows of type RigaDocumentoOrdineDiLavorazione, because
    /// several members cast to these types.
    /// </summary>
    public class OrdineDiLavorazionePrepare : DocumentoAcquistoPrepare
    {
        /// <summary>
        /// Protected, so instances come only from subclasses or factories; itemName is passed
        /// straight to the base.
        /// </summary>
        protected OrdineDiLavorazionePrepare(string itemName) 
            : base(itemName)
        {
        }
        /// <summary>
        /// Short overload that forwards with annullaAnalitica set to false, so analytics generation
        /// is never switched off on this path.
        /// </summary>
        protected override void CompilaTesta(ref DocumentoAcquistoEntity documentoEntity, string codiceProprieta, bool numeraDocumento, bool registraDocumento, string commessa, string sottocommessa, int idFornitore)
        {
            this.CompilaTesta(ref documentoEntity, codiceProprieta, numeraDocumento, registraDocumento, false, commessa, sottocommessa, idFornitore);
        }
        protected override void CompilaTesta(ref DocumentoAcquistoEntity documentoEntity, string codiceProprieta, bool numeraDocumento, bool registraDocumento, bool annullaAnalitica, string commessa, string sottocommessa, int idFornitore)
        {
            // The base fills the generic header first; the steps below then overwrite the
            // supplier, counterparty, currency and rate it may have set.
            base.CompilaTesta(ref documentoEntity, codiceProprieta, numeraDocumento, registraDocumento, annullaAnalitica, commessa, sottocommessa, idFornitore);
            ParametriAzienda parametriAzienda = AlbeTorCommon.GetParametriAzienda(this.AlbeTor);
            // IdAnagrafica must be set before GetControparteResult, which receives the entity and
            // resolves the counterparty from it.
            documentoEntity.IdAnagrafica = idFornitore;
            ControparteResult cp = AlbeTorOperativo.GetControparteResult(this.AlbeTor, documentoEntity, true);
            documentoEntity.SetControparte(cp, true);
            // Only when annullaAnalitica is true is GeneraAnaliticaComTerz forced to false;
            // otherwise the value left by the base or by SetControparte stays.
            if (annullaAnalitica)
            {
                ((OrdineDiLavorazioneEntity)documentoEntity).GeneraAnaliticaComTerz = false;
            }
            // The currency always comes from the counterparty, replacing whatever the base set.
            documentoEntity.Divisa = cp.Divisa;
            // A blank currency or the company base currency uses the parameterless rate. Any other
            // currency, e.g. a supplier billing in a foreign currency, gets the rate for that
            // currency at DataRegistrazione.
            if (String.IsNullOrWhiteSpace(documentoEntity.Divisa) || documentoEntity.Divisa == parametriAzienda.DivisaBase)
            {
                Cambio cambio = AlbeTorCommon.GetCambio(this.AlbeTor);
                documentoEntity.SetCambio(cambio, true);
            }
            else
            {
                Cambio cambio = AlbeTorCommon.GetCambio(this.AlbeTor, documentoEntity.Divisa, documentoEntity.DataRegistrazione);
                documentoEntity.SetCambio(cambio, true);
            }
            // Properties are read by the CodiceProprieta now on the entity, so the order class
            // follows the property code the base applied.
            ProprietaDocumentoAcquisto proprietaDocumentoAcq = AlbeTorCommon.GetProprietaDocumentoAcquisto(this.AlbeTor, documentoEntity.CodiceProprieta);
            (documentoEntity as OrdineDiLavorazioneEntity).ClasseOrdine = proprietaDocumentoAcq.ClasseOrdine;
        }

  
        /// <summary>
        /// Same sequence as the overload above. The only difference is that centroDiCosto and
        /// sottoCentroDiCosto are passed to the base; all later steps are identical, so a change to
        /// one overload usually belongs in both.
        /// </summary>
        protected override void CompilaTesta(ref DocumentoAcquistoEntity documentoEntity, string codiceProprieta, bool numeraDocumento, bool registraDocumento, bool annullaAnalitica, string commessa, string sottocommessa, string centroDiCosto, string sottoCentroDiCosto, int idFornitore)
        {
            base.CompilaTesta(ref documentoEntity, codiceProprieta, numeraDocumento, registraDocumento, annullaAnalitica, commessa, sottocommessa, centroDiCosto, sottoCentroDiCosto, idFornitore);
            ParametriAzienda parametriAzienda = AlbeTorCommon.GetParametriAzienda(this.AlbeTor);
            documentoEntity.IdAnagrafica = idFornitore;
            ControparteResult cp = AlbeTorOperativo.GetControparteResult(this.AlbeTor, documentoEntity, true);
            documentoEntity.SetControparte(cp, true);
            if (annullaAnalitica)
            {
                ((OrdineDiLavorazioneEntity)documentoEntity).GeneraAnaliticaComTerz = false;
            }
            documentoEntity.Divisa = cp.Divisa;
            if (String.IsNullOrWhiteSpace(documentoEntity.Divisa) || documentoEntity.Divisa == parametriAzienda.DivisaBase)
            {
                Cambio cambio = AlbeTorCommon.GetCambio(this.AlbeTor);
                documentoEntity.SetCambio(cambio, true);
            }
            else
            {
                Cambio cambio = AlbeTorCommon.GetCambio(this.AlbeTor, documentoEntity.Divisa, documentoEntity.DataRegistrazione);
                documentoEntity.SetCambio(cambio, true);
            }
            ProprietaDocumentoAcquisto proprietaDocumentoAcq = AlbeTorCommon.GetProprietaDocumentoAcquisto(this.AlbeTor, documentoEntity.CodiceProprieta);
            (documentoEntity as OrdineDiLavorazioneEntity).ClasseOrdine = proprietaDocumentoAcq.ClasseOrdine;
        }
        /// <summary>
        /// Values a finished-product row from its bill-of-materials explosion, valued with
        /// TipoValorizzazioneProdottoFinitoSemilavoratiReport.Tutti, then appends its components.
        /// When the explosion returns null the row keeps what the base gave it.
        /// </summary>
        protected override void EsplodiProdottoFinito(DocumentoAcquistoEntity documentoEntity, RigaDocumentoAcquisto riga)
        {
            base.EsplodiProdottoFinito(documentoEntity, riga);
            EsplosioneDistintaBaseEntityDataInfoAcquisto esplosioneDistintaBase =
            AlbeTorAcquisti.GetEsplosioneDistintaBase(this.AlbeTor, documentoEntity, riga, documentoEntity.GeneraParametriEsplosioneDistinta(riga), TipoValorizzazioneProdottoFinitoSemilavoratiReport.Tutti, documentoEntity.CodiceProprieta);
            if (esplosioneDistintaBase != null)
            {
                // Unit value is total value over quantity. For example, a value of 120 for
                // quantity 4 gives 30. With quantity zero the whole value is used, which avoids a
                // division by zero.
                riga.ValoreUnitario = esplosioneDistintaBase.Quantita != decimal.Zero ?
                    esplosioneDistintaBase.ValoreProdottoFinito / esplosioneDistintaBase.Quantita : esplosioneDistintaBase.ValoreProdottoFinito;
                // Row totals are recalculated right after the new unit value, before the component
                // rows are added.
                documentoEntity.CalcolaTotaliRiga(riga);
                // Cast throws if any explosion result is not a RigaDocumentoOperativoResult. The
                // finished-product row is passed so the components inherit its job and sub-job.
                this.ImportaRigheDaFileAsync((OrdineDiLavorazioneEntity)documentoEntity, esplosioneDistintaBase.RigheDocumentoResult.Cast<RigaDocumentoOperativoResult>().ToList(), riga);
            }
        }
        /// <summary>
        /// Order matters here. The base fills the finished-product row, then the raw-material row
        /// is added, then the processing rows; each added row links back to rigaDocumento through
        /// RigaCollegata.
        /// </summary>
        protected override void CompilaRighePerPropostaGenerataDaLavorazioneEsterna(DocumentoAcquistoEntity documentoEntity, RigaDocumentoAcquisto rigaDocumento, RigaPropostaAnalisiFabbisogni rigaMaterialiDocumento, List<RigaPropostaAnalisiFabbisogniDettaglio> righeMaterialiDettagliTotali, List<RigaPropostaAnalisiFabbisogniLavorazione> righeProposteLavorazioni, string tempTableProposte, int idDocOP)
        {
            base.CompilaRighePerPropostaGenerataDaLavorazioneEsterna(documentoEntity, rigaDocumento, rigaMaterialiDocumento, righeMaterialiDettagliTotali, righeProposteLavorazioni, tempTableProposte, idDocOP);
            // The returned raw-material row is not kept; it is already added to the entity.
            CompilaRigaDocumentoProdottoFinitoComeMateriale(documentoEntity, rigaDocumento, rigaMaterialiDocumento, righeMaterialiDettagliTotali);
            // Only phases whose IdProposta matches this proposal are used, so one proposal with no
            // phases adds no processing rows.
            foreach (RigaPropostaAnalisiFabbisogniLavorazione lavorazione in righeProposteLavorazioni.Where(a => a.IdProposta == rigaMaterialiDocumento.IdProposta).ToList())
            {
                CompilaRigaDocumentoLavorazione(documentoEntity, rigaDocumento, rigaMaterialiDocumento, lavorazione, idDocOP);
            }
        }
        /// <summary>
        /// After the base fills the row, a row still typed Articolo becomes ProdottoFinito and
        /// takes both revision ids from the proposal. Any other type is left unchanged.
        /// </summary>
        protected override void CompilaRiga(RigaDocumentoAcquisto rigaDocumento, RigaPropostaAnalisiFabbisogni rigaMaterialiDocumento)
        {
            base.CompilaRiga(rigaDocumento, rigaMaterialiDocumento);
            if (rigaDocumento.TipoRiga == TipoRigaDocumento.Articolo)
            {
                // The cast to RigaDocumentoOrdineDiLavorazione requires the row to be that type.
                rigaDocumento.TipoRiga = TipoRigaDocumento.ProdottoFinito;
                rigaDocumento.IdRevisioneSemilavorato = rigaMaterialiDocumento.IdRevisioneSemilavorato;
                ((RigaDocumentoOrdineDiLavorazione)rigaDocumento).IdRevisioneDistintaBase = rigaMaterialiDocumento.IdRevisione;
            }
        }
        protected virtual RigaDocumentoAcquisto CompilaRigaDocumentoProdottoFinitoComeMateriale(DocumentoAcquistoEntity documentoEntity, RigaDocumentoAcquisto rigaDocumentoProdottoFinito, RigaPropostaAnalisiFabbisogni rigaMaterialiDocumento, List<RigaPropostaAnalisiFabbisogniDettaglio> righeMaterialiDettagliTotali)
        {
            // A new row is added to the entity and typed MateriaPrima before CompilaRiga, so the
            // Articolo branch there does not turn it into a finished product.
            RigaDocumentoAcquisto rigaDocumento = this.AggiungiRigaDocumento(documentoEntity);
            rigaDocumento.TipoRiga = TipoRigaDocumento.MateriaPrima;
            this.CompilaRiga(rigaDocumento, rigaMaterialiDocumento);
            // The prepared result is computed before the job fields are set and applied afterwards
            // by SetRigaDocumento.
            RigaDocumentoAcquistoResult resultRiga = AlbeTorAcquisti.GetRigaDocumentoAcquistoResultPrepare(this.AlbeTor, rigaDocumento, documentoEntity);
            ((RigaDocumentoOrdineDiLavorazione)rigaDocumento).DataInvioMateriePrime = rigaMaterialiDocumento.DataInizioApprovvigionamento;
            rigaDocumento.Commessa = rigaMaterialiDocumento.Commessa;
            rigaDocumento.Sottocommessa = rigaMaterialiDocumento.SottoCommessa;
            documentoEntity.SetRigaDocumento(rigaDocumento, resultRiga);
            // The link to the finished-product row is written after SetRigaDocumento, so it is the
            // last value assigned.
            rigaDocumento.RigaCollegata = rigaDocumentoProdottoFinito.IdRiga;
            // Detail rows are filtered to this proposal; with none, the loop adds no detail rows.
            List<RigaPropostaAnalisiFabbisogniDettaglio> righeMaterialiDettagli = righeMaterialiDettagliTotali.Where(a => a.IdProposta == rigaMaterialiDocumento.IdProposta).ToList();
            // Sequence numbers follow the detail order from 1. For example, three details get 1, 2
            // and 3.
            int sequenza = 1;
            //Aggiungo le righe di movimentaizioni
            foreach (RigaPropostaAnalisiFabbisogniDettaglio rigaMaterialiDettaglio in righeMaterialiDettagli)
            {
                // For each detail, four calls run in this order: movement 1, fulfilment 1,
                // movement 2, fulfilment 2, all with the same sequence.
                CompilaRigaDettaglioMovimentazione(documentoEntity, rigaDocumento, rigaMaterialiDocumento, rigaMaterialiDettaglio, 1, sequenza);
                CompilaRigaDettaglioEvasione(documentoEntity, rigaDocumento, rigaMaterialiDocumento, rigaMaterialiDettaglio, 1, sequenza);
                CompilaRigaDettaglioMovimentazione(documentoEntity, rigaDocumento, rigaMaterialiDocumento, rigaMaterialiDettaglio, 2, sequenza);
                CompilaRigaDettaglioEvasione(documentoEntity, rigaDocumento, rigaMaterialiDocumento, rigaMaterialiDettaglio, 2, sequenza);
                sequenza++;
            }
            return rigaDocumento;
        }
        /// <summary>
        /// Builds one processing-phase row whose article code is the phase code. It is tied to the
        /// external document idDocOP and linked to the finished-product row.
        /// </summary>
        protected virtual RigaDocumentoAcquisto CompilaRigaDocumentoLavorazione(DocumentoAcquistoEntity documentoEntity, RigaDocumentoAcquisto rigaDocumentoProdottoFinito, RigaPropostaAnalisiFabbisogni rigaMaterialiDocumento, RigaPropostaAnalisiFabbisogniLavorazione rigaPropostaLavorazione, int idDocOP)
        {
            RigaDocumentoAcquisto rigaDocumento = this.AggiungiRigaDocumento(documentoEntity);
            rigaDocumento.TipoRiga = TipoRigaDocumento.MATERIALE_DI_LAVORAZIONE;
            rigaDocumento.Articolo = rigaPropostaLavorazione.CodiceFase;
            ProdottiLavorazioni prodLav = AlbeTorCommon.GetProdottiLavorazioni(this.AlbeTor, rigaPropostaLavorazione.CodiceFase);
            FattoreConversioneResult fc = AlbeTorCommon.GetFattoreConversioneResult(this.AlbeTor, rigaPropostaLavorazione.CodiceFase, rigaPropostaLavorazione.UnitaMisura);
            // A zero conversion factor is stored as 1, so the row never carries a zero factor.
            rigaDocumento.FattoreConversione = fc.FattoreConversione != decimal.Zero ? fc.FattoreConversione : decimal.One;
            rigaDocumento.UnitaMisura = rigaPropostaLavorazione.UnitaMisura;
            // The base unit comes from the processing-product record when it is not blank;
            // otherwise it falls back to the proposal's unit.
            rigaDocumento.UnitaMisuraBase = !String.IsNullOrWhiteSpace(prodLav.UnitaMisuraBase) ? prodLav.UnitaMisuraBase : rigaPropostaLavorazione.UnitaMisura;
            rigaDocumento.Quantita = rigaPropostaLavorazione.Quantita;
            rigaDocumento.QuantitaBase = rigaPropostaLavorazione.QuantitaBase;
            rigaDocumento.IdDocFaseEsterna = idDocOP;
            // OrdId of the proposal phase is used as the phase sequence in the lookup; the result
            // is 0 when nothing matches.
            rigaDocumento.IdRigaFaseEsterna = LeggiRigaFaseEsterna(idDocOP, rigaPropostaLavorazione.OrdId);
            rigaDocumento.DataPresConsegnaRichiesta = rigaMaterialiDocumento.DataPresuntaConsegna;
            RigaDocumentoAcquistoResult resultRiga = AlbeTorAcquisti.GetRigaDocumentoAcquistoResultPrepare(this.AlbeTor, rigaDocumento, documentoEntity);
            rigaDocumento.Commessa = rigaMaterialiDocumento.Commessa;
            rigaDocumento.Sottocommessa = rigaMaterialiDocumento.SottoCommessa;
            documentoEntity.SetRigaDocumento(rigaDocumento, resultRiga);
            rigaDocumento.RigaCollegata = rigaDocumentoProdottoFinito.IdRiga;
            // A phase row gets exactly one movement and one fulfilment detail. Both are built from
            // an empty proposal detail with argument 1 and sequence 1.
            CompilaRigaDettaglioMovimentazione(documentoEntity, rigaDocumento, rigaMaterialiDocumento, new RigaPropostaAnalisiFabbisogniDettaglio(), 1, 1);
            CompilaRigaDettaglioEvasione(documentoEntity, rigaDocumento, rigaMaterialiDocumento, new RigaPropostaAnalisiFabbisogniDettaglio(), 1, 1);
            return rigaDocumento;
        }
        /// <summary>
        /// Returns the IdRiga of the PRDDocFasi row matching both the document id and the sequence.
        /// It returns 0 when idDocOP is 0 (no query is run), when no row matches, or when IdRiga is
        /// null (through ISNULL). With several matches, the first row read wins.
        /// </summary>
        private int LeggiRigaFaseEsterna(int idDocOP, int sequenza)
        {
            System.Text.StringBuilder strSelect = new StringBuilder();
            Pellarex.EstroAF.DataDB datadb = Pellarex.EstroAF.DataDBFactory.DBCreate();
            Pellarex.EstroAF.DataParameters parameters = new Pellarex.EstroAF.DataParameters();
            int idRiga = 0;
            // Values are bound as parameters rather than concatenated into the SQL text.
            parameters.Add(new Pellarex.EstroAF.DataParameter("@IdDoc", Pellarex.EstroAF.DataType.Int, idDocOP));
            parameters.Add(new Pellarex.EstroAF.DataParameter("@Sequenza", Pellarex.EstroAF.DataType.Int, sequenza));
            if (idDocOP != 0)
            {
                strSelect.Clear();
                strSelect.Append("SELECT IdRiga = ISNULL(F.IdRiga, 0) ");
                strSelect.Append("FROM PRDDocFasi F ");
                strSelect.Append("WHERE F.IdDoc = @IdDoc ");
                strSelect.Append("AND F.Sequenza = @Sequenza ");
                System.Data.DataTable dt = new System.Data.DataTable();
                datadb.ExecuteRead(dt, strSelect.ToString(), parameters);
                if (dt.Rows.Count > 0)
                {
                    idRiga = Pellarex.EstroAF.DataTableHelper.GetField<int>(dt.Rows[0], "IdRiga");
                }
            }
            return idRiga;
        }
        /// <summary>
        /// Replaces the base quantity logic entirely; the base is not called here.
        /// </summary>
        protected override void CompilaQuantita(RigaDocumentoAcquisto rigaDocumento, RigaPropostaAnalisiFabbisogni rigaMaterialiDocumento)
        {
            FattoreConversioneResult fcResult = AlbeTorCommon.GetFattoreConversioneResult(this.AlbeTor, rigaMaterialiDocumento.CodiceFiglio, rigaMaterialiDocumento.UnitaMisura);
            rigaDocumento.FattoreConversione = fcResult.FattoreConversione;
            rigaDocumento.UnitaMisura = rigaMaterialiDocumento.UnitaMisura;
            // Quantity is proposed quantity over factor. For example, 24 base units with factor 12
            // give 2. A zero factor divides by 1 here, yet FattoreConversione is still stored as
            // zero, unlike the phase rows.
            rigaDocumento.Quantita = rigaMaterialiDocumento.QuantitaProposta / (fcResult.FattoreConversione != decimal.Zero ? fcResult.FattoreConversione : decimal.One);
            rigaDocumento.QuantitaBase = rigaMaterialiDocumento.QuantitaProposta;
        }
        /// <summary>
        /// Appends explosion result rows after the current last row, numbering them from the
        /// highest NumeroRiga plus one.
        /// </summary>
        protected void ImportaRigheDaFileAsync(OrdineDiLavorazioneEntity documentoEntity, List<RigaDocumentoOperativoResult> righeResult, RigaDocumentoBase rigaCorrente)
        {
            MessageList messageListRows = new MessageList();
            RigaDocumentoOperativo rigaOp = null;
            // Max throws on an empty row set, so at least one operational row must already exist;
            // in EsplodiProdottoFinito the finished-product row is there.
            int numeroRigaImportazione = documentoEntity.GetRigheDocumento<RigaDocumentoOperativo>().Max(a => a.NumeroRiga) + 1;
            // Every result, valid or not, advances the row number by one after its branch, so
            // invalid results leave gaps in the numbering.
            for (int i = 0; i <= righeResult.Count() - 1; i++)
            {
                ///
                /// Se la riga e' marcata come non valida e' perche' devo solo 
                /// visualizzarne il messaggio che le informazioni non sono presenti
                ///
                if (righeResult[i].IsValid)
                {
                    // Each valid result gets a new row added under the current import number
                    // before it is filled.
                    rigaOp = (RigaDocumentoOperativo)documentoEntity.GetRigheDocumento<RigaDocumentoOperativo>().CreateRow();
                    documentoEntity.GetRigheDocumento<RigaDocumentoOperativo>().Add(rigaOp, numeroRigaImportazione);
                    ///
                    /// Associo la riga del contributo RAEE alla riga dell'articolo
                    ///
                    if (righeResult[i].ContributiRaee != null)
                    {
                        // RAEE contribution results point to the new row's IdRiga, which assumes
                        // it is already assigned by Add.
                        foreach (RigaDocumentoOperativoResult rigaContributoRaee in righeResult[i].ContributiRaee)
                        {
                            rigaContributoRaee.RigaCollegata = rigaOp.IdRiga;
                        }
                    }
                    // Note rows copy only type and description; no job data is set on them.
                    if (righeResult[i].TipoRiga == TipoRigaDocumento.Nota)
                    {
                        rigaOp.TipoRiga = TipoRigaDocumento.Nota;
                        rigaOp.Descrizione = righeResult[i].Descrizione;
                    }
                    else
                    {
                        // Passed by reference, so SetRigaDocumento may advance the number, for
                        // example after adding contribution rows.
                        documentoEntity.SetRigaDocumento(rigaOp, righeResult[i], ref numeroRigaImportazione);
                        // Job and sub-job come from the row being exploded, not from the result.
                        rigaOp.Commessa = ((RigaDocumentoOrdineDiLavorazione)rigaCorrente).Commessa;
                        rigaOp.Sottocommessa = ((RigaDocumentoOrdineDiLavorazione)rigaCorrente).Sottocommessa;
                    }
                }
                else
                {
                    // Invalid results add no row; only their import error messages, when present,
                    // are collected into messageListRows.
                    if (righeResult[i].MessaggiErroreImportazione != null)
                    {
                        messageListRows.AddRange(righeResult[i].MessaggiErroreImportazione);
                    }
                }
                ///
                /// Incremento il numero riga
                ///
                numeroRigaImportazione++;
            }
            // Document totals are recalculated once, after all rows are added, with false passed.
            documentoEntity.CalcolaTotali(false);
        }
    }
}
