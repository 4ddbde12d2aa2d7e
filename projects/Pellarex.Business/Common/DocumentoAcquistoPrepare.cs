/*
 * Builds a purchase document entity for one supplier from a list of requirement-analysis
 * proposals: the header, one product row per proposal, movement and fulfilment details, and
 * optional note rows. Each public FillDocumentoEntity overload first stores the supplier in
 * idFornitoreCorrente. It then takes the header job and cost-centre values from the first proposal
 * that has one, fills the header through CompilaTesta, and calls CompilaRigaDocumento for each
 * proposal in list order. CompilaRigaDocumento adds the row and writes its IdRiga back to the
 * proposals temp table. It fills article, warehouse and quantity through CompilaRiga, then adds
 * one movement and one fulfilment detail per proposal detail with the same IdProposta. Some
 * overloads also add reference or linked-article notes and pass each row to virtual hooks, which
 * are empty here. CompilaTesta must run before any row, because row filling receives the filled
 * header.
 */
using Pellarex.Acquisti;
using Pellarex.Analitica;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.Operativi;
using Pellarex.ProduzioneAvanzata;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace Pellarex.Common
{
    /// <summary>
    /// Base data layer for turning proposals into a purchase document. Most steps are protected
    /// virtual, so a derived class can replace row, warehouse, quantity, detail or hook handling
    /// without rewriting the flow.
    /// </summary>
    public class DocumentoAcquistoPrepare : DataLayerBase
    {
        /// <summary>
        /// Supplier of the document being filled. Every FillDocumentoEntity overload sets it first,
        /// and the obsolete CompilaTesta overloads, which take no supplier id, read it.
        /// </summary>
        protected int idFornitoreCorrente;
        /// <summary>
        /// Protected, so instances come only from derived types; itemName is passed to the
        /// DataLayerBase constructor.
        /// </summary>
        protected DocumentoAcquistoPrepare(string itemName) : base(itemName)
        {
        }

        /// <summary>
        /// Shortest overload. It delegates with an empty processing-proposal list and idDocOP 0, so
        /// the external-processing hook gets no processing lines and no operative document id.
        /// </summary>
        public virtual void FillDocumentoEntity(List<RigaPropostaAnalisiFabbisogniDettaglio> righeMaterialiDettagliTotali, int idFornitore, List<RigaPropostaAnalisiFabbisogni> righeMaterialiDocumento, DocumentoAcquistoEntity documentoEntity, List<RigaDettaglioUtilizzatiInNettifica> righeDettagliUtilizzatiInNettifica, List<RigaDettaglioEvasioneProduzione> righeProdottiFinitiDettagliEvasione, string codiceProprieta, bool numeraDocumento, bool registraDocumento, string tempTableProposte)
        {
            this.FillDocumentoEntity(righeMaterialiDettagliTotali, idFornitore, righeMaterialiDocumento, documentoEntity, righeDettagliUtilizzatiInNettifica, righeProdottiFinitiDettagliEvasione, new List<RigaPropostaAnalisiFabbisogniLavorazione>(), codiceProprieta, numeraDocumento, registraDocumento, tempTableProposte, 0);
        }

        /// <summary>
        /// Flow with hooks but no notes. An empty righeMaterialiDocumento leaves documentoEntity
        /// untouched, header included. Rows are added in list order, so the document's row order
        /// follows the proposal order.
        /// </summary>
        public virtual void FillDocumentoEntity(List<RigaPropostaAnalisiFabbisogniDettaglio> righeMaterialiDettagliTotali, int idFornitore, List<RigaPropostaAnalisiFabbisogni> righeMaterialiDocumento, DocumentoAcquistoEntity documentoEntity,
            List<RigaDettaglioUtilizzatiInNettifica> righeDettagliUtilizzatiInNettifica, List<RigaDettaglioEvasioneProduzione> righeProdottiFinitiDettagliEvasione,
            List<RigaPropostaAnalisiFabbisogniLavorazione> righeProposteLavorazioni, string codiceProprieta, bool numeraDocumento, bool registraDocumento, string tempTableProposte, int idDocOP)
        {
            // Stored before anything else so that overridden steps called below can read the
            // current supplier.
            this.idFornitoreCorrente = idFornitore;
            // FirstOrDefault on an empty list gives null, so with no proposals neither the header
            // nor any row is filled.
            if (righeMaterialiDocumento.FirstOrDefault() != null)
            {
                // The first proposal with a non-blank Commessa supplies the header job and its
                // SottoCommessa. For example, proposals with Commessa "", "C1", "C2" give the
                // header C1 and the sub-job of that proposal.
                var commessaDocOperativo = righeMaterialiDocumento.Where(a => !string.IsNullOrWhiteSpace(a.Commessa)).FirstOrDefault();
                // Passed to CompilaTesta as annullaAnalitica. It stays true, which clears the
                // header job fields, only when no proposal carries a job.
                var propagaCommessaSuRigheOpperativo = true;
                var commessaTesta = string.Empty;
                var sottCommessaTesta = string.Empty;
                if (commessaDocOperativo != null)
                {
                    propagaCommessaSuRigheOpperativo = false;
                    commessaTesta = commessaDocOperativo.Commessa;
                    sottCommessaTesta = commessaDocOperativo.SottoCommessa;
                }

                // The header is filled before any row because row filling receives
                // documentoEntity, and the calculator and detail steps work from it.
                this.CompilaTesta(ref documentoEntity, codiceProprieta, numeraDocumento, registraDocumento, propagaCommessaSuRigheOpperativo, commessaTesta, sottCommessaTesta, idFornitore);

                foreach (RigaPropostaAnalisiFabbisogni riga in righeMaterialiDocumento)
                {

                    // The four-argument CompilaRigaDocumento copies the proposal's Commessa onto
                    // the row even when it is blank.
                    RigaDocumentoAcquisto rigaDocumento = this.CompilaRigaDocumento(righeMaterialiDettagliTotali, documentoEntity, tempTableProposte, riga);


                    // Proposals generated by external processing go to the processing hook, and
                    // all others go to the finished-product explosion hook. Both hooks run after
                    // the product row and its details exist.
                    if (riga.IsPropostaGenerataDaLavorazioneEsterna)
                    {
                        this.CompilaRighePerPropostaGenerataDaLavorazioneEsterna(documentoEntity, rigaDocumento, riga, righeMaterialiDettagliTotali, righeProposteLavorazioni, tempTableProposte, idDocOP);
                    }
                    else
                    {
                        // Receives the product row just compiled, so an override can add rows
                        // after it.
                        EsplodiProdottoFinito(documentoEntity, rigaDocumento);
                    }
                }
            }
        }

        /// <summary>
        /// Full overload. generaNoteRiferimentoDocumenti adds reference notes, and
        /// generaNoteCollegateArticoli copies notes linked to customer-order rows. Both act per
        /// proposal, inside the loop.
        /// </summary>
        public virtual void FillDocumentoEntity(List<RigaPropostaAnalisiFabbisogniDettaglio> righeMaterialiDettagliTotali, int idFornitore, List<RigaPropostaAnalisiFabbisogni> righeMaterialiDocumento, DocumentoAcquistoEntity documentoEntity,
            List<RigaDettaglioUtilizzatiInNettifica> righeDettagliUtilizzatiInNettifica, List<RigaDettaglioEvasioneProduzione> righeProdottiFinitiDettagliEvasione,
            List<RigaPropostaAnalisiFabbisogniLavorazione> righeProposteLavorazioni, string codiceProprieta, bool numeraDocumento, bool registraDocumento, string tempTableProposte, int idDocOP,
            bool generaNoteRiferimentoDocumenti, bool generaNoteCollegateArticoli)
        {
            idFornitoreCorrente = idFornitore;
            if (righeMaterialiDocumento.FirstOrDefault() != null)
            {
                var commessaDocOperativo = righeMaterialiDocumento.Where(a => !string.IsNullOrWhiteSpace(a.Commessa)).FirstOrDefault();
                var propagaCommessaSuRigheOpperativo = true;
                var commessaTesta = string.Empty;
                var sottCommessaTesta = string.Empty;
                if (commessaDocOperativo != null)
                {
                    propagaCommessaSuRigheOpperativo = false;
                    commessaTesta = commessaDocOperativo.Commessa;
                    sottCommessaTesta = commessaDocOperativo.SottoCommessa;
                }
                // Header analytics are cleared only when the caller left CodCausaleCommessa blank
                // and no proposal carries a job. A causale already on documentoEntity therefore
                // keeps CompilaTesta from clearing it.
                this.CompilaTesta(ref documentoEntity, codiceProprieta, numeraDocumento, registraDocumento, string.IsNullOrWhiteSpace(documentoEntity.CodCausaleCommessa) && propagaCommessaSuRigheOpperativo, commessaTesta, sottCommessaTesta, idFornitore);

                foreach (var riga in righeMaterialiDocumento)
                {
                    // Per proposal the order is: product row, commessa override, processing or
                    // explosion, linked notes, then reference notes for DA documents (other
                    // documents get them above the product row).
                    var rigaDocumento = this.CompilaRigaDocumento(righeMaterialiDettagliTotali, documentoEntity, tempTableProposte, riga, generaNoteRiferimentoDocumenti);

                    // Re-applies the proposal's job after the row is fully compiled. A non-blank
                    // Commessa replaces any value set during row filling, and a blank one leaves
                    // the row's job as computed.
                    if (!String.IsNullOrWhiteSpace(riga.Commessa))
                    {
                        rigaDocumento.Commessa = riga.Commessa;
                        rigaDocumento.Sottocommessa = riga.SottoCommessa;
                    }

                    if (riga.IsPropostaGenerataDaLavorazioneEsterna)
                    {
                        this.CompilaRighePerPropostaGenerataDaLavorazioneEsterna(documentoEntity, rigaDocumento, riga, righeMaterialiDettagliTotali, righeProposteLavorazioni, tempTableProposte, idDocOP);
                    }
                    else
                    {
                        EsplodiProdottoFinito(documentoEntity, rigaDocumento);
                    }

                    // Linked notes are added after the product row and the hooks, so they follow
                    // any rows an override added.
                    if(generaNoteCollegateArticoli)
                    {
                        // Receives the whole details list and filters it to this proposal's
                        // IdProposta itself.
                        this.InserisciNoteCollegateArticoli(documentoEntity, riga, righeMaterialiDettagliTotali);
                    }

                    // This TipoDocumento test is the complement of the one in
                    // CompilaRigaDocumento. With the flag on, each proposal's reference notes are
                    // added exactly once, whatever the document type.
                    if (generaNoteRiferimentoDocumenti && documentoEntity.TipoDocumento == TipologiaDocumento.DA)
                    {
                        this.CompilaRigheNotaRiferimento(documentoEntity, riga, righeMaterialiDettagliTotali);
                    }
                }
            }
        }

        /// <summary>
        /// Overload without hooks or notes. It fills the header and one row per proposal and adds
        /// no processing, explosion or note rows.
        /// </summary>
        public virtual void FillDocumentoEntity(List<RigaPropostaAnalisiFabbisogniDettaglio> righeMaterialiDettagliTotali, int idFornitore, List<RigaPropostaAnalisiFabbisogni> righeMaterialiDocumento, DocumentoAcquistoEntity documentoEntity,
            List<RigaDettaglioUtilizzatiInNettifica> righeDettagliUtilizzatiInNettifica, string codiceProprieta, bool numeraDocumento, bool registraDocumento, string tempTableProposte)
        {
            this.idFornitoreCorrente = idFornitore;
            if (righeMaterialiDocumento.FirstOrDefault() != null)
            {
                var commessaDocOperativo = righeMaterialiDocumento.Where(a => !string.IsNullOrWhiteSpace(a.Commessa)).FirstOrDefault();
                var propagaCommessaSuRigheOpperativo = true;
                var commessaTesta = string.Empty;
                var sottCommessaTesta = string.Empty;
                if (commessaDocOperativo != null)
                {
                    propagaCommessaSuRigheOpperativo = false;
                    commessaTesta = commessaDocOperativo.Commessa;
                    sottCommessaTesta = commessaDocOperativo.SottoCommessa;
                }

                this.CompilaTesta(ref documentoEntity, codiceProprieta, numeraDocumento, registraDocumento, propagaCommessaSuRigheOpperativo, commessaTesta, sottCommessaTesta, idFornitore);

                foreach (var riga in righeMaterialiDocumento)
                {

                    // Same row filling as the hook overloads, so the proposal's job is copied onto
                    // the row even when blank.
                    RigaDocumentoAcquisto rigaDocumento = this.CompilaRigaDocumento(righeMaterialiDettagliTotali, documentoEntity, tempTableProposte, riga);

                }
            }
        }
        /// <summary>
        /// Overload that also chooses a header cost centre and uses the note-aware row filling. It
        /// runs no hooks and adds no linked-article notes.
        /// </summary>
        public virtual void FillDocumentoEntity(List<RigaPropostaAnalisiFabbisogniDettaglio> righeMaterialiDettagliTotali, int idFornitore, List<RigaPropostaAnalisiFabbisogni> righeMaterialiDocumento, DocumentoAcquistoEntity documentoEntity,
            List<RigaDettaglioUtilizzatiInNettifica> righeDettagliUtilizzatiInNettifica, string codiceProprieta, bool numeraDocumento, bool registraDocumento, string tempTableProposte, bool generaNoteRiferimentoDocumenti,
            bool propagaCommessaSuRighe = true, bool propagaCentroDiCostoRigheOF = false)
        {
            this.idFornitoreCorrente = idFornitore;
            if (righeMaterialiDocumento.FirstOrDefault() != null)
            {
                var commessaDocOperativo = righeMaterialiDocumento.Where(a => !string.IsNullOrWhiteSpace(a.Commessa)).FirstOrDefault();
                var propagaCommessaSuRigheOperativo = true;
                var commessaTesta = string.Empty;
                var sottoCommessaTesta = string.Empty;
                if (commessaDocOperativo != null)
                {
                    propagaCommessaSuRigheOperativo = false;
                    commessaTesta = commessaDocOperativo.Commessa;
                    sottoCommessaTesta = commessaDocOperativo.SottoCommessa;
                }

                // The cost centre follows the same first-non-blank rule as the job, so header job
                // and header centre can come from different proposals.
                var cdcDocOperativo = righeMaterialiDocumento.Where(a => !string.IsNullOrWhiteSpace(a.CentroDiCosto)).FirstOrDefault();
                var propagaCDCSuRigheOpperativo = true;
                var cdcTesta = string.Empty;
                var sottoCdcTesta = string.Empty;
                if (cdcDocOperativo != null)
                {
                    propagaCDCSuRigheOpperativo = false;
                    cdcTesta = cdcDocOperativo.CentroDiCosto;
                    sottoCdcTesta = cdcDocOperativo.SottoCentroDiCosto;
                }

                // Header analytics are cleared only if the header has no causale and no proposal
                // carries a job or a cost centre. A single proposal with a cost centre is enough
                // to keep them.
                this.CompilaTesta(ref documentoEntity, codiceProprieta, numeraDocumento, registraDocumento, string.IsNullOrWhiteSpace(documentoEntity.CodCausaleCommessa) && propagaCommessaSuRigheOperativo && propagaCDCSuRigheOpperativo, commessaTesta, sottoCommessaTesta, cdcTesta, sottoCdcTesta, idFornitore);

                foreach (var riga in righeMaterialiDocumento)
                {

                    // Reference notes for non-DA documents come from inside this call. This
                    // overload never adds them for DA documents, because it has no after-row step.
                    var rigaDocumento = this.CompilaRigaDocumento(righeMaterialiDettagliTotali, documentoEntity, tempTableProposte, riga, generaNoteRiferimentoDocumenti);

                }
            }
        }

        /// <summary>
        /// Hook for exploding a finished product into further rows. It is empty in this class, so
        /// nothing is added.
        /// </summary>
        protected virtual void EsplodiProdottoFinito(DocumentoAcquistoEntity documentoEntity, RigaDocumentoAcquisto riga)
        {
        }

        /// <summary>
        /// Hook for proposals generated by external processing; it receives the processing lines
        /// and idDocOP. It is empty in this class.
        /// </summary>
        protected virtual void CompilaRighePerPropostaGenerataDaLavorazioneEsterna(DocumentoAcquistoEntity documentoEntity, RigaDocumentoAcquisto rigaDocumento, RigaPropostaAnalisiFabbisogni rigaMaterialiDocumento,
            List<RigaPropostaAnalisiFabbisogniDettaglio> righeMaterialiDettagliTotali, List<RigaPropostaAnalisiFabbisogniLavorazione> righeProposteLavorazioni, string tempTableProposte, int idDocOP)
        {
        }

        /// <summary>
        /// Marked obsolete. It forwards with annullaAnalitica false and the supplier held in
        /// idFornitoreCorrente, which is set only once a FillDocumentoEntity overload has run.
        /// </summary>
        [System.Obsolete("")]
        protected virtual void CompilaTesta(ref DocumentoAcquistoEntity documentoEntity, string codiceProprieta, bool numeraDocumento, bool registraDocumento, string commessa, string sottocommessa)
        {
            this.CompilaTesta(ref documentoEntity, codiceProprieta, numeraDocumento, registraDocumento, false, commessa, sottocommessa, this.idFornitoreCorrente);
        }
        /// <summary>
        /// Also obsolete. It forwards to the supplier-aware overload using the stored
        /// idFornitoreCorrente.
        /// </summary>
        [System.Obsolete("")]
        protected virtual void CompilaTesta(ref DocumentoAcquistoEntity documentoEntity, string codiceProprieta, bool numeraDocumento, bool registraDocumento, bool annullaAnalitica, string commessa, string sottocommessa)
        {
            this.CompilaTesta(ref documentoEntity, codiceProprieta, numeraDocumento, registraDocumento, false, commessa, sottocommessa, this.idFornitoreCorrente);
        }

        /// <summary>
        /// Shortcut that never clears the header analytics, because it forwards with
        /// annullaAnalitica false.
        /// </summary>
        protected virtual void CompilaTesta(ref DocumentoAcquistoEntity documentoEntity, string codiceProprieta, bool numeraDocumento, bool registraDocumento, string commessa, string sottocommessa, int idFornitore)
        {
            this.CompilaTesta(ref documentoEntity, codiceProprieta, numeraDocumento, registraDocumento, false, commessa, sottocommessa, idFornitore);
        }

        /// <summary>
        /// Header filling with cost-centre support. The order is: dates, property code and
        /// SetProprieta, then the analytics decision, then caller options, numbering, and finally
        /// the warehouse causali.
        /// </summary>
        protected virtual void CompilaTesta(ref DocumentoAcquistoEntity documentoEntity, string codiceProprieta, bool numeraDocumento, bool registraDocumento, bool annullaAnalitica, string commessa, string sottocommessa, string centroDiCosto, string sottoCentroDiCosto, int idFornitore)
        {
            AlbeTorCommon.GetParametriAziendaContabili(AlbeTor);

            // Registration and document date both take the application date of the current user
            // context, not the system clock.
            documentoEntity.DataRegistrazione = EstroAF.UserContext.Current.DataApplicazione;
            documentoEntity.DataDocumento = EstroAF.UserContext.Current.DataApplicazione;
            documentoEntity.IdScadenza = -1;

            // The caller's property code wins; a blank one falls back to ImpostaProprietaDefault.
            documentoEntity.CodiceProprieta = codiceProprieta;
            //proprietà di default
            if (string.IsNullOrWhiteSpace(documentoEntity.CodiceProprieta))
            {
                documentoEntity.CodiceProprieta = documentoEntity.ImpostaProprietaDefault();
            }

            // Properties are looked up by the final code, so a default chosen just above is used
            // too.
            ProprietaDocumentoAcquisto proprietaDocumento = AlbeTorCommon.GetProprietaDocumentoAcquisto(AlbeTor, documentoEntity.CodiceProprieta);

            // SetProprieta is applied before GeneraMovimentoCommessa and
            // GeneraMovimentoCentroDiCosto are tested below.
            documentoEntity.SetProprieta(proprietaDocumento, true);

            // When true, it blanks causale, job, sub-job, cost centre and sub-centre on the
            // header, overriding whatever SetProprieta or the caller set.
            if (annullaAnalitica)
            {
                documentoEntity.CodCausaleCommessa = string.Empty;
                documentoEntity.Commessa = string.Empty;
                documentoEntity.Sottocommessa = string.Empty;
                documentoEntity.CentroDiCosto = string.Empty;
                documentoEntity.SottocentroDiCosto = string.Empty;
            }
            else
            {

                //Se il documento movimenta la commessa e se esiste una commessa si va a prendere
                //la causale della commessa che mi servirà poi per le righe
                if (documentoEntity.GeneraMovimentoCommessa && !string.IsNullOrWhiteSpace(commessa))
                {
                    // The causale comes from the document properties, not from the job. It is set
                    // only when the document moves jobs and a job was found.
                    documentoEntity.CodCausaleCommessa = proprietaDocumento.CodCausaleCommessa;
                }

                // A cost centre sets the same property causale and turns DettagliCdc on. With both
                // a job and a centre, the causale is assigned twice with the same value.
                if (documentoEntity.GeneraMovimentoCentroDiCosto && !string.IsNullOrWhiteSpace(centroDiCosto))
                {
                    documentoEntity.CodCausaleCommessa = proprietaDocumento.CodCausaleCommessa;
                    documentoEntity.DettagliCdc = true;
                }
            }
            documentoEntity.OpzioniDocumento.RegistraDocumento = registraDocumento;
            documentoEntity.OpzioniDocumento.NumeraDocumento = numeraDocumento;

            //recupera numerazione
            NumerazioneDocumentoDataLayer numerazioneDocumentoDataLayer = this.CreateDataLayer<NumerazioneDocumentoDataLayer>("NumerazioneDocumentoDataLayer");
            // Numbering is requested only after dates and properties are on the header, since
            // GetNumerazioneDocumento receives the whole entity.
            NumerazioneDocumento numerazioneDocumento = numerazioneDocumentoDataLayer.GetNumerazioneDocumento(documentoEntity);

            documentoEntity.SetNumerazioneDocumento(numerazioneDocumento, true, false);

            documentoEntity.AccontoInCassa = true;
            // Within this method the header is always created open, with the cash-deposit flag and
            // automatic packaging switched on.
            documentoEntity.StatoChiusura = StatoChiusuraDocumento.Aperto;
            documentoEntity.CodaDocumento.ImballaggioAutomatico = true;

            // If the EDI properties name a first warehouse causale, it is applied to the header.
            // SetCausaleMagazzinoTesta is then called again with the header's own
            // CausaleMagazzino, so that call always comes last.
            if (!string.IsNullOrWhiteSpace(documentoEntity.ProprietaEDI.CausaleMagazzino1))
            {
                CausaliMagazzino causaliMagazzino = AlbeTorCommon.GetCausaliMagazzino(AlbeTor, documentoEntity.ProprietaEDI.CausaleMagazzino1);
                documentoEntity.SetCausaleMagazzinoTesta(causaliMagazzino, true);
            }

            CausaliMagazzino causaliMagazzino1 = AlbeTorCommon.GetCausaliMagazzino(AlbeTor, documentoEntity.CausaleMagazzino);
            documentoEntity.SetCausaleMagazzinoTesta(causaliMagazzino1, true);
        }

        /// <summary>
        /// Same steps as the cost-centre overload, but it clears and sets only job fields. Cost
        /// centre, sub-centre and DettagliCdc stay as SetProprieta or the caller left them.
        /// </summary>
        protected virtual void CompilaTesta(ref DocumentoAcquistoEntity documentoEntity, string codiceProprieta, bool numeraDocumento, bool registraDocumento, bool annullaAnalitica, string commessa, string sottocommessa, int idFornitore)
        {
            AlbeTorCommon.GetParametriAziendaContabili(AlbeTor);

            documentoEntity.DataRegistrazione = EstroAF.UserContext.Current.DataApplicazione;
            documentoEntity.DataDocumento = EstroAF.UserContext.Current.DataApplicazione;
            documentoEntity.IdScadenza = -1;

            documentoEntity.CodiceProprieta = codiceProprieta;
            //proprietà di default
            if (string.IsNullOrWhiteSpace(documentoEntity.CodiceProprieta))
            {
                documentoEntity.CodiceProprieta = documentoEntity.ImpostaProprietaDefault();
            }

            ProprietaDocumentoAcquisto proprietaDocumento = AlbeTorCommon.GetProprietaDocumentoAcquisto(AlbeTor, documentoEntity.CodiceProprieta);

            documentoEntity.SetProprieta(proprietaDocumento, true);

            if (annullaAnalitica)
            {
                documentoEntity.CodCausaleCommessa = string.Empty;
                documentoEntity.Commessa = string.Empty;
                documentoEntity.Sottocommessa = string.Empty;
            }
            else
            {

                //Se il documento movimenta la commessa e se esiste una commessa si va a prendere
                //la causale della commessa che mi servirà poi per le righe
                if (documentoEntity.GeneraMovimentoCommessa && !string.IsNullOrWhiteSpace(commessa))
                {
                    documentoEntity.CodCausaleCommessa = proprietaDocumento.CodCausaleCommessa;
                }
            }

            documentoEntity.OpzioniDocumento.RegistraDocumento = registraDocumento;
            documentoEntity.OpzioniDocumento.NumeraDocumento = numeraDocumento;


            //recupera numerazione
            NumerazioneDocumentoDataLayer numerazioneDocumentoDataLayer = this.CreateDataLayer<NumerazioneDocumentoDataLayer>("NumerazioneDocumentoDataLayer");
            NumerazioneDocumento numerazioneDocumento = numerazioneDocumentoDataLayer.GetNumerazioneDocumento(documentoEntity);

            documentoEntity.SetNumerazioneDocumento(numerazioneDocumento, true, false);

            documentoEntity.AccontoInCassa = true;
            documentoEntity.StatoChiusura = StatoChiusuraDocumento.Aperto;
            documentoEntity.CodaDocumento.ImballaggioAutomatico = true;

            if (!string.IsNullOrWhiteSpace(documentoEntity.ProprietaEDI.CausaleMagazzino1))
            {
                CausaliMagazzino causaliMagazzino = AlbeTorCommon.GetCausaliMagazzino(AlbeTor, documentoEntity.ProprietaEDI.CausaleMagazzino1);
                documentoEntity.SetCausaleMagazzinoTesta(causaliMagazzino, true);
            }

            CausaliMagazzino causaliMagazzino1 = AlbeTorCommon.GetCausaliMagazzino(AlbeTor, documentoEntity.CausaleMagazzino);
            documentoEntity.SetCausaleMagazzinoTesta(causaliMagazzino1, true);
        }

        /// <summary>
        /// Row filling without notes or cost centre. It adds the row, links it to the proposal in
        /// the temp table, fills article, warehouse and quantity, and completes the row through
        /// SetRigaDocumento before building details. It returns the row for the hooks.
        /// </summary>
        protected virtual RigaDocumentoAcquisto CompilaRigaDocumento(List<RigaPropostaAnalisiFabbisogniDettaglio> righeMaterialiDettagliTotali, DocumentoAcquistoEntity documentoEntity, string tempTableProposte, RigaPropostaAnalisiFabbisogni rigaMaterialiDocumento)
        {
            // AggiornaIdRigaLinkProposta reads rigaDocumento.IdRiga right after the row is created
            // and added, before CompilaRiga and SetRigaDocumento run.
            RigaDocumentoAcquisto rigaDocumento = this.AggiungiRigaDocumento(documentoEntity);
            AggiornaIdRigaLinkProposta(tempTableProposte, rigaMaterialiDocumento.IdProposta, rigaDocumento.IdRiga);
            this.CompilaRiga(rigaDocumento, rigaMaterialiDocumento);

            // The calculator is built from the row after CompilaRiga has set its article,
            // warehouse and quantity.
            var rigaDocumentoOperativoCalculator = AlbeTorAcquisti.GetRigaDocumentoAcquistoResultPrepare(this.AlbeTor, rigaDocumento, documentoEntity);
            rigaDocumento.DataPresConsegnaRichiesta = rigaMaterialiDocumento.DataPresuntaConsegna;
            // Here the job is copied even when blank. The note-aware overload copies only
            // non-blank values, and only after SetRigaDocumento.
            rigaDocumento.Commessa = rigaMaterialiDocumento.Commessa;
            rigaDocumento.Sottocommessa = rigaMaterialiDocumento.SottoCommessa;
            // NumeroRiga goes through a local because a property cannot be passed by ref.
            int numeroRiga = rigaDocumento.NumeroRiga;

            documentoEntity.SetRigaDocumento(rigaDocumento, rigaDocumentoOperativoCalculator, ref numeroRiga);

            // Only this proposal's details are used. For example, details with IdProposta 5, 7, 5
            // give two details for proposal 5, numbered 1 and 2.
            List<RigaPropostaAnalisiFabbisogniDettaglio> righeMaterialiDettagliPropostaSelezionata = righeMaterialiDettagliTotali
                .Where(a => a.IdProposta == rigaMaterialiDocumento.IdProposta).ToList();

            int nrDettaglioMovimentazione = 1;

            foreach (var rigaMaterialiDettagliItem in righeMaterialiDettagliPropostaSelezionata)
            {
                this.CompilaRigaDettaglioMovimentazione(documentoEntity, rigaDocumento, rigaMaterialiDocumento, rigaMaterialiDettagliItem, nrDettaglioMovimentazione);

                // A detail linked to another document row (IdRigaDocumentoCollegata > 0) also gets
                // a second movement detail, with NrDettaglio 2 and the same
                // NrDettaglioMovimentazione. The fulfilment detail is still added only once.
                if (rigaMaterialiDettagliItem.IdRigaDocumentoCollegata > 0)
                {
                    this.CompilaRigaDettaglioMovimentazione(documentoEntity, rigaDocumento, rigaMaterialiDocumento, rigaMaterialiDettagliItem, 2, nrDettaglioMovimentazione);
                }

                this.CompilaRigaDettaglioEvasione(documentoEntity, rigaDocumento, rigaMaterialiDocumento, rigaMaterialiDettagliItem, nrDettaglioMovimentazione);

                nrDettaglioMovimentazione++;
            }

            return rigaDocumento;
        }

        /// <summary>
        /// Note-aware row filling. Unlike the other overload, it may add reference notes first. It
        /// copies job and cost centre only when non-blank and after SetRigaDocumento, recomputes
        /// analytics when licensed and the row has no job, and adds no second movement detail for
        /// linked rows.
        /// </summary>
        protected virtual RigaDocumentoAcquisto CompilaRigaDocumento(List<RigaPropostaAnalisiFabbisogniDettaglio> righeMaterialiDettagliTotali, DocumentoAcquistoEntity documentoEntity, string tempTableProposte, RigaPropostaAnalisiFabbisogni rigaMaterialiDocumento,
            bool generaNoteRiferimentoDocumenti)
        {
            // For non-DA documents the reference notes are added before the product row, so they
            // precede it. DA documents get them from FillDocumentoEntity after the row.
            if(generaNoteRiferimentoDocumenti && documentoEntity.TipoDocumento != TipologiaDocumento.DA)
            {
                this.CompilaRigheNotaRiferimento(documentoEntity, rigaMaterialiDocumento, righeMaterialiDettagliTotali);
            }

            RigaDocumentoAcquisto rigaDocumento = this.AggiungiRigaDocumento(documentoEntity);
            AggiornaIdRigaLinkProposta(tempTableProposte, rigaMaterialiDocumento.IdProposta, rigaDocumento.IdRiga);
            this.CompilaRiga(rigaDocumento, rigaMaterialiDocumento);

            var rigaDocumentoOperativoCalculator = AlbeTorAcquisti.GetRigaDocumentoAcquistoResultPrepare(this.AlbeTor, rigaDocumento, documentoEntity);
            rigaDocumento.DataPresConsegnaRichiesta = rigaMaterialiDocumento.DataPresuntaConsegna;
            int numeroRiga = rigaDocumento.NumeroRiga;

            documentoEntity.SetRigaDocumento(rigaDocumento, rigaDocumentoOperativoCalculator, ref numeroRiga);

            if (!string.IsNullOrWhiteSpace(rigaMaterialiDocumento.Commessa))
            {
                rigaDocumento.Commessa = rigaMaterialiDocumento.Commessa;
                rigaDocumento.Sottocommessa = rigaMaterialiDocumento.SottoCommessa;
            }

            // The cost centre follows the same rule: only a non-blank value from the proposal
            // replaces the row's.
            if (!string.IsNullOrWhiteSpace(rigaMaterialiDocumento.CentroDiCosto))
            {
                rigaDocumento.CentroDiCosto = rigaMaterialiDocumento.CentroDiCosto;
                rigaDocumento.Sottocentro = rigaMaterialiDocumento.SottoCentroDiCosto;
            }

            // Runs only with the Analitica module licensed and no job on the row after the copies
            // above.
            if (LicenseHelper.IsEnabled(ModuliGestionali.Analitica) && string.IsNullOrWhiteSpace(rigaDocumento.Commessa))
            {
                // The causale is saved before it is cleared, because its Segno is read below and
                // it is passed to SetCausaleAnaliticaRiga.
                var causaleMovimentoAnaliticoOriginale = rigaDocumento.CausaleAnalitica;

                rigaDocumento.CausaleAnalitica = string.Empty;
                rigaDocumento.ContoAnaliticoCOM = string.Empty;
                //Recupero info sull'articolo per valorizzare i dati dei conti analitici
                ProdottiArticoli prodotto = AlbeTorCommon.GetProdottiArticoli(AlbeTor, rigaDocumento.Articolo);
                CausaleMovimentoAnalitico causaleMovimentoAnalitico = AlbeTorAnalitica.GetCausaleMovimentoAnalitico(AlbeTor, rigaDocumento.CausaleAnalitica);
                PianoDeiConti pianoDeiConti = AlbeTorCommon.GetPianoDeiConti(AlbeTor, rigaDocumento.ContoContabile);
                CausaleMovimentoAnalitico causaleGenerale = new CausaleMovimentoAnalitico();
                DefaultAnaliticaCdcCom defaultCDC = new DefaultAnaliticaCdcCom();

                if (!string.IsNullOrWhiteSpace(rigaDocumento.CausaleAnalitica))
                {
                    causaleGenerale = AlbeTorAnalitica.GetCausaleMovimentoAnalitico(AlbeTor, rigaDocumento.CausaleAnalitica);
                    defaultCDC = AlbeTorOperativo.GetDefaultCDC(AlbeTor, rigaDocumento, documentoEntity.CodCausaleCommessa, documentoEntity.DettagliCdc, rigaDocumento.Articolo, documentoEntity.DataDocumento, documentoEntity.Commessa, documentoEntity.Sottocommessa, documentoEntity.CentroDiCosto, documentoEntity.SottocentroDiCosto);
                }

                // Segno comes from the saved original causale, not from the row's current value.
                Segno segno = AlbeTorAnalitica.GetCausaleMovimentoAnalitico(AlbeTor, causaleMovimentoAnaliticoOriginale).Segno;

                // SetCausaleAnaliticaRiga receives default cost-centre and job analytic accounts.
                // These are derived from the row's ledger account, counterpart type, register, the
                // supplier, category, product type and article, together with the looked-up
                // causali and the saved original.
                documentoEntity.SetCausaleAnaliticaRiga(rigaDocumento, prodotto, AlbeTorCommon.GetDefaultContoAnaliticoCDC(AlbeTor, rigaDocumento.ContoContabile, documentoEntity.TipologiaControparte, (documentoEntity.TipoRegistro), string.Empty, documentoEntity.IdAnagrafica, rigaDocumento.CategoriaMerceologica, prodotto.TipoProdotto, rigaDocumento.Articolo),
                    AlbeTorCommon.GetDefaultContoAnaliticoCOM(AlbeTor, rigaDocumento.ContoContabile, documentoEntity.TipologiaControparte, (documentoEntity.TipoRegistro), string.Empty, documentoEntity.IdAnagrafica, rigaDocumento.CategoriaMerceologica, prodotto.TipoProdotto, rigaDocumento.Articolo),
                    causaleMovimentoAnalitico, pianoDeiConti, causaleGenerale, defaultCDC, segno, causaleMovimentoAnaliticoOriginale);
            }

            // Same per-proposal filter and numbering as the other overload, but each detail yields
            // exactly one movement and one fulfilment detail.
            List<RigaPropostaAnalisiFabbisogniDettaglio> righeMaterialiDettagliPropostaSelezionata = righeMaterialiDettagliTotali.Where(a => a.IdProposta == rigaMaterialiDocumento.IdProposta).ToList();

            int nrDettaglioMovimentazione = 1;

            foreach (var rigaMaterialiDettagliItem in righeMaterialiDettagliPropostaSelezionata)
            {
                this.CompilaRigaDettaglioMovimentazione(documentoEntity, rigaDocumento, rigaMaterialiDocumento, rigaMaterialiDettagliItem, nrDettaglioMovimentazione);

                this.CompilaRigaDettaglioEvasione(documentoEntity, rigaDocumento, rigaMaterialiDocumento, rigaMaterialiDettagliItem, nrDettaglioMovimentazione);

                nrDettaglioMovimentazione++;
            }

            return rigaDocumento;
        }

        /// <summary>
        /// Adds one note row per distinct linked document row of the proposal. For example, three
        /// details of which two share the same order row give two notes. Numbering of these rows is
        /// left to AggiungiRigaDocumento and the entity.
        /// </summary>
        protected virtual void CompilaRigheNotaRiferimento(DocumentoAcquistoEntity documentoEntity, RigaPropostaAnalisiFabbisogni rigaMaterialiDocumento, List<RigaPropostaAnalisiFabbisogniDettaglio> righeMaterialiDettagliTotali)
        {
            List<RigaPropostaAnalisiFabbisogniDettaglio> righeMaterialiDettagliGroupedNota = righeMaterialiDettagliTotali.Where(a => a.IdProposta == rigaMaterialiDocumento.IdProposta)
                .GroupBy(a => new { a.TipoDocumento, a.IdDoc, a.IdRiga })
                .Select(b => new RigaPropostaAnalisiFabbisogniDettaglio { TipoDocumentoCollegato = b.First().TipoDocumento, IdDocumentoCollegato = b.First().IdDoc, IdRigaDocumentoCollegata = b.First().IdRiga })
                .ToList();

            foreach (var righeMaterialiDettagliNota in righeMaterialiDettagliGroupedNota)
            {
                RigaDocumentoBase rigaDocumentoBase = (RigaDocumentoBase)this.AggiungiRigaDocumento(documentoEntity);
                rigaDocumentoBase.TipoRiga = TipoRigaDocumento.Nota;
                // The text comes from DeterminaNotaRiferimento, using the linked document type
                // and, when found, its number and row number.
                rigaDocumentoBase.Descrizione = DeterminaNotaRiferimento(righeMaterialiDettagliNota);
                
            }
        }
                /// <summary>
                /// Copies note rows attached to linked customer-order rows into this document. Only
                /// OrdineDaCliente links are considered. Notes whose text already exists as a note
                /// row are skipped, and each new note gets NumeroRiga and IdRiga one above the
                /// current maxima.
                /// </summary>
                private void InserisciNoteCollegateArticoli(DocumentoAcquistoEntity documentoEntity, RigaPropostaAnalisiFabbisogni rigaMaterialiDocumento, List<RigaPropostaAnalisiFabbisogniDettaglio> righeMaterialiDettagliTotali)
        {
            List<RigaPropostaAnalisiFabbisogniDettaglio> righeMaterialiDettagliGroupedNota = righeMaterialiDettagliTotali.Where(a => a.IdProposta == rigaMaterialiDocumento.IdProposta)
                .GroupBy(a => new { a.TipoDocumento, a.IdDoc, a.IdRiga })
                .Select(b => new RigaPropostaAnalisiFabbisogniDettaglio { TipoDocumentoCollegato = b.First().TipoDocumento, IdDocumentoCollegato = b.First().IdDoc, IdRigaDocumentoCollegata = b.First().IdRiga })
                .Where(o => o.TipoDocumentoCollegato == TipologiaDocumento.OrdineDaCliente)
                .ToList();

            foreach (var righeMaterialiDettagliNota in righeMaterialiDettagliGroupedNota)
            {
                List<string> listaNote = this.GetNoteCollegate(righeMaterialiDettagliNota.IdDocumentoCollegato, righeMaterialiDettagliNota.IdRigaDocumentoCollegata);
                foreach (var nota in listaNote)
                {
                    // The duplicate check is an exact description match across all note rows of
                    // the document, so the same text reached from two proposals is added once.
                    if (documentoEntity.GetRigheDocumento<RigaDocumentoAcquisto>().Where(a => a.TipoRiga == TipoRigaDocumento.Nota && a.Descrizione == nota).Count() == 0)
                    {
                        // The maxima are read before the new row is added, so it is not counted;
                        // for example, rows numbered 1, 2, 5 give NumeroRiga 6. The zero defaults
                        // cover an empty document, where Max would throw.
                        int maxNumeroRiga = 0;
                        int maxIdRiga = 0;
                        if(documentoEntity.GetRigheDocumento<RigaDocumentoAcquisto>().Count()>0)
                        {
                            maxNumeroRiga = documentoEntity.GetRigheDocumento<RigaDocumentoAcquisto>().Max(a => a.NumeroRiga);
                            maxIdRiga = documentoEntity.GetRigheDocumento<RigaDocumentoAcquisto>().Max(a => a.IdRiga);
                        }
                        RigaDocumentoBase rigaDocumentoBase = (RigaDocumentoBase)this.AggiungiRigaDocumento(documentoEntity);
                        rigaDocumentoBase.NumeroRiga = maxNumeroRiga + 1;
                        rigaDocumentoBase.IdRiga = maxIdRiga + 1;
                        rigaDocumentoBase.TipoRiga = TipoRigaDocumento.Nota;
                        rigaDocumentoBase.Descrizione = nota;
                    }
                }
            }
        }

        /// <summary>
        /// Reads the descriptions of ATTDocRighe rows of the given IdDoc whose LinkCodArtPadre
        /// equals the given row id and whose TipoRiga is 3. Both ids are bound as parameters. There
        /// is no ORDER BY, so the order of the notes is whatever the database returns.
        /// </summary>
        private List<string> GetNoteCollegate(int idDocLink, int idRigaLink)
        {
            List<string> retVal = new List<string>();

            DataDB dataDB = DataDBFactory.DBCreate();
            DataParameters dataParameters = new DataParameters();
            DataTable dataTable = new DataTable();

            dataParameters.Add(new DataParameter("IdDoc", DataType.Int, idDocLink));
            dataParameters.Add(new DataParameter("IdRiga", DataType.Int, idRigaLink));


            string sqlStm = $@"SELECT Descrizione FROM ATTDocRighe 
                           WHERE TipoRiga = 3 AND LinkCodArtPadre = @IdRiga AND IdDoc = @IdDoc";

            dataDB.ExecuteRead(dataTable, sqlStm, dataParameters);

            foreach (DataRow dataRow in dataTable.Rows)
            {
                retVal.Add(DataTableHelper.GetField<string>(dataRow, "Descrizione"));
            }
            return retVal;
        }

        /// <summary>
        /// Builds text such as "Rif. Impegno Cliente Nr. 123 Riga Nr.4 ". Any other linked type
        /// gives "Rif. Approvvigionamento Scorte ". The number part is appended only when the
        /// lookup returns a row with a non-empty NumeroDocumento.
        /// </summary>
        private string DeterminaNotaRiferimento(RigaPropostaAnalisiFabbisogniDettaglio rigaDettagliMaterialiGrouped)
        {
            StringBuilder sbNota = new StringBuilder();
            sbNota.Clear();
            sbNota.Append("Rif. ");

            switch (rigaDettagliMaterialiGrouped.TipoDocumentoCollegato)
            {
                case TipologiaDocumento.OrdineDaCliente:
                    sbNota.Append("Impegno Cliente ");

                    break;
                case TipologiaDocumento.Mps:
                    sbNota.Append("Piano MPS ");

                    break;
                case TipologiaDocumento.OrdineProduzione:
                    sbNota.Append("Ordine Produzione ");

                    break;
                default:
                    sbNota.Append("Approvvigionamento Scorte ");

                    break;
            }

            // For types other than the three handled, GetInfoDocumento runs no query and returns
            // an empty table, so the note keeps just its prefix.
            DataTable dataTable = this.GetInfoDocumento(rigaDettagliMaterialiGrouped.TipoDocumentoCollegato, rigaDettagliMaterialiGrouped.IdDocumentoCollegato, rigaDettagliMaterialiGrouped.IdRigaDocumentoCollegata);

            if (dataTable.Rows.Count > 0 && !string.IsNullOrEmpty(DataTableHelper.GetField<string>(dataTable.Rows[0], "NumeroDocumento")))
            {
                // NrRiga is read as short. The MPS and production queries alias their columns to
                // NumeroDocumento and NrRiga so that these reads work for all three types.
                sbNota.AppendFormat("Nr. {0} Riga Nr.{1} ", DataTableHelper.GetField<string>(dataTable.Rows[0], "NumeroDocumento"),
                DataTableHelper.GetField<short>(dataTable.Rows[0], "NrRiga").ToString()
                );

            }
            return sbNota.ToString();
        }

        /// <summary>
        /// Returns number, date and row number of a linked row for customer orders, MPS plans and
        /// production orders. For any other type the builder stays empty and an empty table comes
        /// back.
        /// </summary>
        private DataTable GetInfoDocumento(TipologiaDocumento tipoDocumento, int idDoc, int idRiga)
        {
            DataTable dataTable = new DataTable();
            StringBuilder sbSelect = new StringBuilder();

            DataDB dataDB = DataDBFactory.DBCreate();
            DataParameters dataParameters = new DataParameters();

            // TipoDocumento is bound for every type, but only the customer-order query uses it;
            // the MPS and production queries match on ids alone.
            dataParameters.Add(new DataParameter("TipoDocumento", DataType.String, tipoDocumento));
            dataParameters.Add(new DataParameter("IdDoc", DataType.Int, idDoc));
            dataParameters.Add(new DataParameter("IdRiga", DataType.Int, idRiga));

            sbSelect.Clear();

            switch (tipoDocumento)
            {
                case TipologiaDocumento.OrdineDaCliente:
                    sbSelect.Append("SELECT T.NumeroDocumento, T.DataDocumento, R.NrRiga FROM ATTDocTeste T " +
                                    "INNER JOIN ATTDocRighe R ON T.IdDoc = R.IdDoc WHERE T.TipoDocumento = @TipoDocumento " +
                                    "AND T.IdDoc = @IdDoc AND R.IdRiga = @IdRiga ");
                    break;
                case TipologiaDocumento.Mps:
                    sbSelect.Append("SELECT NumeroDocumento = T.NumeroMPS, DataDocumento =T.DataRegistrazione, R.NrRiga FROM PRDMPSTeste T " +
                                     "INNER JOIN PRDMPSRighe R ON T.IdMPS = R.IdMPS WHERE T.IdMPS = @IdDoc " +
                                     "AND R.IdRiga = @IdRiga ");
                    break;
                case TipologiaDocumento.OrdineProduzione:
                    // Sequenza is exposed as NrRiga, and DataRegistrazione as DataDocumento, to
                    // match the shape of the other queries.
                    sbSelect.Append("SELECT T.NumeroDocumento, DataDocumento = T.DataRegistrazione, NrRiga = R.Sequenza FROM PRDDocTeste T " +
                                    "INNER JOIN PRDDocRighe R ON T.IdDoc = R.IdDoc WHERE T.IdDoc = @IdDoc " +
                                    "AND R.IdRiga = @IdRiga ");

                    break;
            }

            // An unhandled type leaves the builder empty, and this check keeps ExecuteRead from
            // being called with empty SQL.
            if (!string.IsNullOrEmpty(sbSelect.ToString()))
            {
                dataDB.ExecuteRead(dataTable, sbSelect.ToString(), dataParameters);
            }

            return dataTable;
        }

        /// <summary>
        /// Creates a row from the document's row collection and adds it at once, so every row,
        /// notes included, is already in the document when returned.
        /// </summary>
        protected virtual RigaDocumentoAcquisto AggiungiRigaDocumento(DocumentoAcquistoEntity documentoEntity)
        {
            RigaDocumentoAcquisto retVal = (RigaDocumentoAcquisto)documentoEntity.GetRigheDocumento<RigaDocumentoAcquisto>().CreateRow();
            documentoEntity.GetRigheDocumento<RigaDocumentoAcquisto>().Add(retVal);
            return retVal;
        }

        /// <summary>
        /// Each step is virtual, so a derived class can replace only the warehouse or only the
        /// quantity filling.
        /// </summary>
        protected virtual void CompilaRiga(RigaDocumentoAcquisto rigaDocumento, RigaPropostaAnalisiFabbisogni rigaMaterialiDocumento)
        {
            rigaDocumento.Articolo = rigaMaterialiDocumento.CodiceFiglio;

            this.CompilaDeposito(rigaDocumento, rigaMaterialiDocumento);

            this.CompilaQuantita(rigaDocumento, rigaMaterialiDocumento);
        }

        /// <summary>
        /// Only warehouse 1 is set, together with its location flags, so location handling follows
        /// the proposal's warehouse.
        /// </summary>
        protected virtual void CompilaDeposito(RigaDocumentoAcquisto rigaDocumento, RigaPropostaAnalisiFabbisogni rigaMaterialiDocumento)
        {
            rigaDocumento.Deposito1 = rigaMaterialiDocumento.Deposito;
            rigaDocumento.Deposito1_GestisceUbicazioni = rigaMaterialiDocumento.Deposito_GestisceUbicazioni;
            rigaDocumento.Deposito1_NumeroCoordinate = rigaMaterialiDocumento.Deposito_NumeroCoordinate;
            rigaDocumento.Deposito1_UbicazioniFacoltative = rigaMaterialiDocumento.Deposito_UbicazioniFacoltative;
        }

        /// <summary>
        /// Quantity in the purchase unit is the proposed base quantity divided by the conversion
        /// factor. For example, 120 base units with factor 12 give 10, while QuantitaBase stays
        /// 120. A factor of 0 is treated as 1, so the quantity equals the base quantity.
        /// </summary>
        protected virtual void CompilaQuantita(RigaDocumentoAcquisto rigaDocumento, RigaPropostaAnalisiFabbisogni rigaMaterialiDocumento)
        {
            ProdottiArticoli prodotto = AlbeTorCommon.GetProdottiArticoli(AlbeTor, rigaMaterialiDocumento.CodiceFiglio);
            FattoreConversioneResult fatorreConversione = AlbeTorCommon.GetFattoreConversioneResult(AlbeTor, rigaMaterialiDocumento.CodiceFiglio, prodotto.UnitaMisuraAcquisto);

            rigaDocumento.FattoreConversione = fatorreConversione.FattoreConversione;
            rigaDocumento.UnitaMisura = prodotto.UnitaMisuraAcquisto;
            rigaDocumento.Quantita = rigaMaterialiDocumento.QuantitaProposta / (fatorreConversione.FattoreConversione == 0 ? 1 : fatorreConversione.FattoreConversione);
            rigaDocumento.QuantitaBase = rigaMaterialiDocumento.QuantitaProposta;
        }

        /// <summary>
        /// Shortcut for the primary movement detail, with NrDettaglio 1.
        /// </summary>
        protected virtual void CompilaRigaDettaglioMovimentazione(DocumentoAcquistoEntity documentoEntity, RigaDocumentoOperativo rigaDocumento, RigaPropostaAnalisiFabbisogni rigaMaterialiDocumento, RigaPropostaAnalisiFabbisogniDettaglio rigaDettagliMateriali, int nrDettaglioMovimentazione)
        {
            this.CompilaRigaDettaglioMovimentazione(documentoEntity, rigaDocumento, rigaMaterialiDocumento, rigaDettagliMateriali, 1, nrDettaglioMovimentazione);
        }

        /// <summary>
        /// Builds one movement detail marked Added and appends it to DettagliMovimentazione.
        /// NrDettaglio 1 carries the location coordinates and the first causale's availability
        /// flag. Any other value links to the same NrDettaglioMovimentazione and takes the second
        /// causale's flag.
        /// </summary>
        protected virtual void CompilaRigaDettaglioMovimentazione(DocumentoAcquistoEntity documentoEntity, RigaDocumentoOperativo rigaDocumento, RigaPropostaAnalisiFabbisogni rigaMaterialiDocumento,
            RigaPropostaAnalisiFabbisogniDettaglio rigaDettagliMateriali, int nrDettaglio, int nrDettaglioMovimentazione)
        {
            RigaDettaglioMovimentazioneBase rigaDettaglioMovimentazioneBase = new RigaDettaglioMovimentazioneBase();
            rigaDettaglioMovimentazioneBase.State = EntityState.Added;
            rigaDettaglioMovimentazioneBase.IdDocumento = rigaDocumento.IdDocumento;
            rigaDettaglioMovimentazioneBase.IdRiga = rigaDocumento.IdRiga;
            rigaDettaglioMovimentazioneBase.NrDettaglio = nrDettaglio;
            rigaDettaglioMovimentazioneBase.NrDettaglioMovimentazione = nrDettaglioMovimentazione;
            rigaDettaglioMovimentazioneBase.Articolo = rigaMaterialiDocumento.CodiceFiglio;
            rigaDettaglioMovimentazioneBase.QtaDettaglio = rigaDettagliMateriali.QtaDettaglio;
            rigaDettaglioMovimentazioneBase.QtaDettaglioBase = rigaDettagliMateriali.QtaDettaglioBase;
            rigaDettaglioMovimentazioneBase.FattoreConversione = rigaDettagliMateriali.FattoreConversione;
            rigaDettaglioMovimentazioneBase.IdLotto = rigaDettagliMateriali.IdLotto;
            rigaDettaglioMovimentazioneBase.Lotto = rigaDettagliMateriali.Lotto;
            rigaDettaglioMovimentazioneBase.IdMatricola = rigaDettagliMateriali.IdMatricola;
            rigaDettaglioMovimentazioneBase.Matricola = rigaDettagliMateriali.Matricola;

            // When automatic lot or serial loading is on both for the row and in the document
            // settings, placeholder text replaces the proposal's lot or serial. The IdLotto and
            // IdMatricola copied above are left as they are.
            if (rigaDocumento.LottiCaricoAutomatico && documentoEntity.Impostazioni.CaricaDettagliAutomatici)
            {
                rigaDettaglioMovimentazioneBase.Lotto = "<Da Assegnare>";
            }

            if (rigaDocumento.MatricoleCaricoAutomatico && documentoEntity.Impostazioni.CaricaDettagliAutomatici)
            {
                rigaDettaglioMovimentazioneBase.Matricola = "<Da Assegnare>";
            }
            if (nrDettaglio == 1)
            {
                rigaDettaglioMovimentazioneBase.IdCoordinataX = rigaDettagliMateriali.IdCoordinataX;
                rigaDettaglioMovimentazioneBase.IdCoordinataY = rigaDettagliMateriali.IdCoordinataY;
                rigaDettaglioMovimentazioneBase.IdCoordinataZ = rigaDettagliMateriali.IdCoordinataZ;
                rigaDettaglioMovimentazioneBase.IdCoordinataW = rigaDettagliMateriali.IdCoordinataW;
                rigaDettaglioMovimentazioneBase.FlagQtaDisponibile = rigaDocumento.Causale1_FlagQtaDisponibile;
            }
            else
            {
                rigaDettaglioMovimentazioneBase.NrDettaglioMovimentazioneLink = nrDettaglioMovimentazione;
                rigaDettaglioMovimentazioneBase.FlagQtaDisponibile = rigaDocumento.Causale2_FlagQtaDisponibile;
            }

            rigaDettaglioMovimentazioneBase.IdVariante1 = rigaDettagliMateriali.IdVariante1;
            rigaDettaglioMovimentazioneBase.IdVariante2 = rigaDettagliMateriali.IdVariante2;
            rigaDettaglioMovimentazioneBase.IdVariante3 = rigaDettagliMateriali.IdVariante3;
            rigaDettaglioMovimentazioneBase.IdVariante4 = rigaDettagliMateriali.IdVariante4;
            rigaDettaglioMovimentazioneBase.IdVariante5 = rigaDettagliMateriali.IdVariante5;
            rigaDettaglioMovimentazioneBase.Attributo = rigaDettagliMateriali.Attributo;
            rigaDettaglioMovimentazioneBase.Commessa = rigaDettagliMateriali.Commessa;
            rigaDettaglioMovimentazioneBase.SottoCommessa = rigaDettagliMateriali.SottoCommessa;
            rigaDettaglioMovimentazioneBase.RigaSostituita = rigaDettagliMateriali.RigaSostituita;
            rigaDettaglioMovimentazioneBase.DettaglioSostituzione = rigaDettagliMateriali.DettaglioSostituzione;
            rigaDettaglioMovimentazioneBase.DettaglioFittizioDaImportazione = rigaDettagliMateriali.DettaglioFittizioDaImportazione;
            // Precompilato is the inverse of IsDettaglioFittizio, so fictitious details are not
            // marked as prefilled.
            rigaDettaglioMovimentazioneBase.Precompilato = !rigaDettagliMateriali.IsDettaglioFittizio;

            //assegna legami tra prodotto finito e attrezzaggio a RDM generato da una lavorazione
            if (rigaMaterialiDocumento.TipoFiglio == TipoRigaLegameDistintaBase.Legame
            && rigaMaterialiDocumento.Livello == 0)
            {
                // For proposals that are not level-0 Legame rows, these link fields stay at their
                // defaults.
                rigaDettaglioMovimentazioneBase.IdDocumentoCollegato = rigaDettagliMateriali.IdDocumentoCollegato;
                rigaDettaglioMovimentazioneBase.IdRigaDocumentoCollegata = rigaDettagliMateriali.IdRigaDocumentoCollegata;
                rigaDettaglioMovimentazioneBase.TipoDocumentoCollegato = rigaDettagliMateriali.TipoDocumentoCollegato;
            }

            documentoEntity.DettagliMovimentazione.Add(rigaDettaglioMovimentazioneBase);
        }

        /// <summary>
        /// Shortcut for the fulfilment detail of the primary movement detail, with NrDettaglio 1.
        /// </summary>
        protected virtual void CompilaRigaDettaglioEvasione(DocumentoAcquistoEntity documentoEntity, RigaDocumentoOperativo rigaDocumento, RigaPropostaAnalisiFabbisogni rigaMaterialiDocumento, RigaPropostaAnalisiFabbisogniDettaglio rigaDettagliMateriali, int nrDettaglioMovimentazione)
        {
            this.CompilaRigaDettaglioEvasione(documentoEntity, rigaDocumento, rigaMaterialiDocumento, rigaDettagliMateriali, 1, nrDettaglioMovimentazione);
        }

        /// <summary>
        /// Builds one fulfilment detail marked Added, always with NrDettaglioEvasione 1. It carries
        /// the row id, NrDettaglio and NrDettaglioMovimentazione, so it matches the movement detail
        /// with the same numbers.
        /// </summary>
        protected virtual void CompilaRigaDettaglioEvasione(DocumentoAcquistoEntity documentoEntity, RigaDocumentoOperativo rigaDocumento, RigaPropostaAnalisiFabbisogni rigaMaterialiDocumento, RigaPropostaAnalisiFabbisogniDettaglio rigaDettagliMateriali,
            int nrDettaglio, int nrDettaglioMovimentazione)
        {

            RigaDettaglioEvasioneCommon rigaDettaglioEvasionCommon = new RigaDettaglioEvasioneCommon();
            rigaDettaglioEvasionCommon.IdRiga = (rigaDocumento).IdRiga;
            rigaDettaglioEvasionCommon.NrDettaglio = nrDettaglio;
            rigaDettaglioEvasionCommon.NrDettaglioMovimentazione = nrDettaglioMovimentazione;
            rigaDettaglioEvasionCommon.NrDettaglioEvasione = 1;
            rigaDettaglioEvasionCommon.QtaDettaglio = rigaDettagliMateriali.QtaDettaglio;
            rigaDettaglioEvasionCommon.QtaDettaglioBase = rigaDettagliMateriali.QtaDettaglioBase;
            rigaDettaglioEvasionCommon.State = EntityState.Added;

            //assegna legami tra prodotto finito e attrezzaggio a RDM generato da una lavorazione
            if (rigaMaterialiDocumento.TipoFiglio == TipoRigaLegameDistintaBase.Legame
            && rigaMaterialiDocumento.Livello == 0)
            {
                rigaDettaglioEvasionCommon.TipoDocumentoCollegato = rigaDettagliMateriali.TipoDocumentoCollegato;
                rigaDettaglioEvasionCommon.IdDocumentoCollegato = rigaDettagliMateriali.IdDocumentoCollegato;
                rigaDettaglioEvasionCommon.IdRigaDocumentoCollegato = rigaDettagliMateriali.IdRigaDocumentoCollegata;
                rigaDettaglioEvasionCommon.NrDettaglioDocumentoCollegato = rigaDettagliMateriali.NrDettaglioCollegato;
                rigaDettaglioEvasionCommon.NrDettaglioMovimentazioneDocumentoCollegato = rigaDettagliMateriali.NrDettaglioMovCollegato;
                // Under the same level-0 Legame condition, the linked document's fulfilment detail
                // number is fixed at 1.
                rigaDettaglioEvasionCommon.NrDettaglioEvasioneDocumentoCollegato = 1;
            }

            documentoEntity.DettaglioEvasione.Add(rigaDettaglioEvasionCommon);
        }

        /// <summary>
        /// Writes the new row id back to the proposals temp table. Only proposals whose IdRigaLink
        /// is null or 0 are updated, so a proposal already linked keeps its first row. A blank
        /// table name, or one with characters other than letters, digits, underscore, #, dot or
        /// brackets, skips the update without error, because the name goes into the SQL text while
        /// the ids are parameters.
        /// </summary>
        private void AggiornaIdRigaLinkProposta(string tempTableProposte, int idProposta, int idRIga)
        {
            if (string.IsNullOrWhiteSpace(tempTableProposte) || !Regex.IsMatch(tempTableProposte, @"^[A-Za-z0-9_#\.\[\]]+$"))
            {
                return;
            }

            DataDB dataDB = DataDBFactory.DBCreate();
            string sqlStm = $"UPDATE {tempTableProposte} SET IdRigaLink = @IdRigaLink WHERE IdProposta = @IdProposta AND ISNULL(IdRigaLink,0) = 0 ";

            DataParameters dataParameters = new DataParameters();
            dataParameters.Add(new DataParameter("@IdRigaLink", DataType.Int, idRIga));
            dataParameters.Add(new DataParameter("@IdProposta", DataType.Int, idProposta));

            dataDB.ExecuteCommand(sqlStm, dataParameters);
        }
    }
}
