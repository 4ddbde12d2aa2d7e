using DocumentoAcquistoEntity = Pellarex.Acquisti.DocumentoAcquistoEntity;
using OrdineAFornitoreEntity = Pellarex.Acquisti.OrdineAFornitoreEntity;
using RichiestaDiOffertaFornitoreEntity = Pellarex.Acquisti.RichiestaDiOffertaFornitoreEntity;
using RigaDocumentoOrdineAFornitore = Pellarex.Acquisti.RigaDocumentoOrdineAFornitore;
using DocumentoVenditaEntity = Pellarex.Vendite.DocumentoVenditaEntity;
using OrdineDaClienteEntity = Pellarex.Vendite.OrdineDaClienteEntity;
using EntityMapper = Pellarex.EstroAF.EntityMapper;
using DataParameters = Pellarex.EstroAF.DataParameters;
using ModuliGestionali = Pellarex.Enum.ModuliGestionali;
using System.Collections.Generic;
using System.Linq;
using System.Xml.XPath;
using Pellarex.EstroAF;
using Pellarex.Operativi;
using Pellarex.Vendite;
using Pellarex.Enum;
using System;
using Pellarex.Acquisti;

namespace Pellarex.Common
{
    /// <summary>
    /// Builds a supplier order from a request for quotation, a customer order or a purchase
    /// request. The constructor used sets the mode: a customer order turns on cross-area handling,
    /// a purchase request turns on rows-only conversion, and a quotation uses neither.
    /// </summary>
    public class ConverterORDFornitore : ConverterDocumentoAcquisto
    {
        #region ================== COSTRUTTORI ==============

        public ConverterORDFornitore
                (RichiestaDiOffertaFornitoreEntity entitySorgente, OrdineAFornitoreEntity entityDestinazione)
            : base(entitySorgente, entityDestinazione)
        {
        }

        public ConverterORDFornitore
                (OrdineDaClienteEntity entitySorgente, OrdineAFornitoreEntity entityDestinazione)
            : base(entitySorgente, entityDestinazione)
        {
            // A customer order comes from the sales area. In this mode rows keep only link fields,
            // and the tail and transport rows are not imported.
            crossArea = true;
        }

        /// <summary>
        /// A purchase request contributes rows only. ConvertTesta is never called in this mode, so
        /// ConvertRighe copies the cost-centre and job header fields itself.
        /// </summary>
        public ConverterORDFornitore
                (RichiestaDiAcquistoEntity entitySorgente, OrdineAFornitoreEntity entityDestinazione)
            : base(entitySorgente, entityDestinazione)
        {
            // Tipo di conversione
            soloRighe = true;
        }

        #endregion

        #region ================== METODI ==================

        public OrdineAFornitoreEntity Convert(DataParameters param)
        {
            // Parameters are applied before any stage runs, so every stage below sees them.
            SetParametriCoverter(param);

            // Dalla riga
            if (soloRighe)
            {
                // In rows-only mode only the note and extension parts of the tail are converted.
                // The full tail and transport rows are skipped.
                ConvertRighe();
                ConvertCodaNote();
                ConvertCodaExtension();
            }
            else
            {
                // Testa
                ConvertTesta();

                // Righe
                ConvertRighe();

                // Se cross area non importo ne i riferimenti alla coda (che non legge record) 
                // ne le righe trasporto
                if (!crossArea)
                {
                    // Coda
                    ConvertCoda();

                    // Spese Trasporto
                    ConvertRigheTrasporto();
                }
                else if (mImportaCampiNCPCrossArea)
                    ConvertCodaExtension();
            }

            // "as" yields null rather than throwing if the destination is not a supplier order.
            return mEntityDestinazione as OrdineAFornitoreEntity;
        }

        public override void ConvertTesta()
        {
            // Metodo della classe Base
            base.ConvertTesta();
        }

        public override void ConvertRighe()
        {
            // Salvo il documento precedente della prima riga
            RigaDocumentoOperativo riga = mEntitySorgente.GetRigheDocumento<RigaDocumentoOperativo>().First();
            // First() throws InvalidOperationException when the source has no rows, so a
            // conversion needs at least one row. The first row's document seeds the tracking of
            // reference notes.
            int idDocumentoPrecedente = riga.IdDocumento;
            string numeroDocumentoPrecedente = riga.ImportatoreNumeroDocumento;
            DateTime dataDocumentoPrecedente = riga.ImportatoreDataDocumento;
            string codiceNumerazionePrecendente = riga.ImportatoreCodiceNumerazione;

            // Memorizzo il documento di origine per inserire le note
            switch (posizioneNoteRiferimento)
            {
                // Basso: references are only collected here. RegistraCommenti writes them all
                // after the rows.
                case TipoPosizioneNote.InFondo:
                    // Idea: salvo gli attributi del documento che è stato convertito e lo scrivo alla fine

                    // Memorizzo il puntamento al documento originale
                    MemorizzaCommento(numeroDocumentoPrecedente, dataDocumentoPrecedente, codiceNumerazionePrecendente);
                    break;
                // TutteInPrima: the reference is written at once, before any row is added.
                case TipoPosizioneNote.RigheInizio:
                    // Scrivo subito il commento
                    InserisciCommento(numeroDocumentoPrecedente, dataDocumentoPrecedente, codiceNumerazionePrecendente);
                    break;
            }

            // ---------------------------
            // Scorro le righe del documento a cui attingere
            RigaDocumentoOrdineAFornitore nuovaRiga = null;
            foreach (RigaDocumentoOperativo rigaCorrente in mEntitySorgente.GetRigheDocumento<RigaDocumentoOperativo>())
            {
                // Documenti Multipli e memorizzo il documento di origine per inserire le note
                if (idDocumentoPrecedente != rigaCorrente.IdDocumento)
                {
                    switch (posizioneNoteRiferimento)
                    {
                        // A document change is detected only between consecutive rows. Rows of one
                        // document must be contiguous, or that document gets one reference per
                        // run.
                        case TipoPosizioneNote.RigheFine:
                            // Scrivo la nota subito dopo le righe precedenti
                            InserisciCommento(numeroDocumentoPrecedente, dataDocumentoPrecedente, codiceNumerazionePrecendente);

                            // Memorizzo il documento di origine per inserire le note
                            numeroDocumentoPrecedente = rigaCorrente.ImportatoreNumeroDocumento;
                            // Only SottoOgniDocumento needs the tracked number, date and numbering
                            // code. The other modes read them straight from the current row.
                            dataDocumentoPrecedente = rigaCorrente.ImportatoreDataDocumento;
                            codiceNumerazionePrecendente = rigaCorrente.ImportatoreCodiceNumerazione;
                            break;
                        case TipoPosizioneNote.InFondo:
                            // Idea: salvo gli attributi del documento che è stato convertito e lo scrivo alla fine

                            // Memorizzo il puntamento al documento originale
                            MemorizzaCommento(rigaCorrente.ImportatoreNumeroDocumento, rigaCorrente.ImportatoreDataDocumento, rigaCorrente.ImportatoreCodiceNumerazione);
                            break;
                        case TipoPosizioneNote.RigheInizio:
                            // Scrivo subito il commento
                            InserisciCommento(rigaCorrente.ImportatoreNumeroDocumento, rigaCorrente.ImportatoreDataDocumento, rigaCorrente.ImportatoreCodiceNumerazione);
                            break;
                    }

                    // Memorizzo il documento di origine per inserire le note
                    idDocumentoPrecedente = rigaCorrente.IdDocumento;
                }

                // Creazione Riga Destinazione
                nuovaRiga = (RigaDocumentoOrdineAFornitore)mEntityDestinazione.GetRigheDocumento<RigaDocumentoOrdineAFornitore>().CreateRow();
                mEntityDestinazione.GetRigheDocumento<RigaDocumentoOrdineAFornitore>().Add(nuovaRiga);

                // Aggiorna il link del Movimento Cdc Collegato
                AggiornaLinkRigaMovimentoCdcCollegato(rigaCorrente, nuovaRiga);

                // Aggiorna il link del Movimento Commessa Collegato
                AggiornaLinkRigaMovimentoCommessaCollegato(rigaCorrente, nuovaRiga);

                // Aggiorna il link del Movimento Cdc Dettagli Collegato
                AggiornaLinkRigaMovimentoCdcDettagliCollegato(rigaCorrente, nuovaRiga);

                // Se non cross area gestisco il link della riga parcella
                if (!crossArea)
                    AggiornaLinkRigaParcella(rigaCorrente, nuovaRiga);

                // ------------------------------
                // Copio la riga sorgente nella destinazione

                // *** Caso importazione dal Documento
                // Mantengo i riferimento sul destinazione
                if (rigaCorrente.IdRiga > 0)
                    nuovaRiga.RigaCollegata = rigaCorrente.RigaCollegata; // altrimenti viene copiata la riga

                // *** Righe di Nota
                if (rigaCorrente.TipoRiga != TipoRigaDocumento.Nota)
                {
                    // Copia riga articolo e strutturato
                    if (!crossArea)
                    {
                        // Same-area rows are copied in full. Note rows go through CopiaRigaNota
                        // below in either mode.
                        CopiaRigaEntity(nuovaRiga, rigaCorrente);
                    }
                    else
                    {
                        // Copio solo i campi di Link
                        List<string> campi = new List<string>(new string[]
                        { "IdDocumento", "IdRiga", "NumeroRiga",
                            "DataPresConsegnaRichiesta", "DataPresConsegnaConfermata", "DataConsegna",
                            "QuantitaEvasa", "QuantitaDaEvadere"});
                        // Cross-area copies only the link, delivery-date and quantity fields
                        // listed. Nothing else from the sales row is copied here.
                        EntityMapper.Copy(rigaCorrente, nuovaRiga, campi);

                        // The linked row is not marked for closing, and the new row is flagged as
                        // imported.
                        nuovaRiga.ChiudiRigaCollegata = false;
                        nuovaRiga.RigaImportata = true;

                        // Verifico se è da confermare
                        if (nuovaRiga.TipoRiga != TipoRigaDocumento.Costo &&
                            nuovaRiga.TipoRiga != TipoRigaDocumento.Nota &&
                            nuovaRiga.TipoRiga != TipoRigaDocumento.Articolo)
                        {
                            // Rows other than expense, descriptive and goods rows take the
                            // warehouse causals and depots from the destination header.
                            nuovaRiga.Causale1 = mEntityDestinazione.CausaleMagazzino;
                            nuovaRiga.Causale2 = mEntityDestinazione.CausaleMagazzinoEDI.Causale2;
                            if (string.IsNullOrWhiteSpace(rigaCorrente.Deposito1))
                            {
                                nuovaRiga.Deposito1 = mEntityDestinazione.Deposito;
                            }
                            nuovaRiga.Deposito2 = mEntityDestinazione.CausaleMagazzinoEDI.Deposito2;
                        }
                    }

                    //STAMPAO/SCADENZARIO
                    if (!DBHelper.IsNullDate(this.mEntityDestinazione.DataPresConsConfermata))
                    {
                        // Header delivery dates, when not null, override the row dates just
                        // copied. A null header date leaves the row value. This applies to every
                        // non-note row, in both same-area and cross-area mode.
                        nuovaRiga.DataPresConsegnaConfermata = this.mEntityDestinazione.DataPresConsConfermata;
                    }

                    if (!DBHelper.IsNullDate(this.mEntityDestinazione.DataPresConsRichiesta))
                    {
                        nuovaRiga.DataPresConsegnaRichiesta = this.mEntityDestinazione.DataPresConsRichiesta;
                    }
                }
                else
                    CopiaRigaNota(nuovaRiga, rigaCorrente);

                // Ricalcoli riga
                RicalcoliRiga(nuovaRiga, rigaCorrente);

                // Conversione dei Dettagli movimentazione
                ConvertDettagliMovimentazione(nuovaRiga, rigaCorrente);
            } // End for righe

            //  Aggiungi righe SPese del movimento centro di costo dettagli collegato
            AggiungiRigheSpeseMovimentoCdcDettagliCollegato();

            // Aggiungi righe SPese del movimento commessa collegato
            AggiungiRigheSpeseMovimentoCommessaCollegato();

            // Aggiorno il link sulla riga padre di documenti trasporto
            foreach (RigaDocumentoOperativo rigaCollegata in mEntitySorgente.GetRigheDocumento<RigaDocumentoOperativo>().Where(a => a.RigaCollegata > 0))
            {
                // This runs after every destination row exists, once for each source row with
                // RigaCollegata > 0.
                AggiornaLinkPadre(mEntityDestinazione, rigaCollegata);
            }

            // Memorizzo il documento di origine per inserire le note
            switch (posizioneNoteRiferimento)
            {
                // The last document has no following change, so its reference is written here,
                // after its rows and after the expense rows.
                case TipoPosizioneNote.RigheFine:
                    // Scrivo la nota subito dopo le righe del documento convertito
                    InserisciCommento(numeroDocumentoPrecedente, dataDocumentoPrecedente, codiceNumerazionePrecendente);
                    break;
                // Writes every reference collected above, after all rows.
                case TipoPosizioneNote.InFondo:
                    // Idea: salvo gli attributi del documento che è stato convertito e lo scrivo alla fine
                    RegistraCommenti();
                    break;
            }

            // Rows-only mode never converts the header. With the single-job licence, the
            // cost-centre and job fields are therefore copied from the source header here.
            if (this.soloRighe && LicenseHelper.IsEnabled(ModuliGestionali.Commesse))
            {
                this.mEntityDestinazione.CentroDiCosto = this.mEntitySorgente.CentroDiCosto;
                this.mEntityDestinazione.GeneraMovimentoCentroDiCosto = this.mEntitySorgente.GeneraMovimentoCentroDiCosto;
                this.mEntityDestinazione.SottocentroDiCosto = this.mEntitySorgente.SottocentroDiCosto;
                this.mEntityDestinazione.DettagliCdc = this.mEntitySorgente.DettagliCdc;
                this.mEntityDestinazione.CodCausaleCommessa = this.mEntitySorgente.CodCausaleCommessa;
                this.mEntityDestinazione.GeneraMovimentoCommessa = this.mEntitySorgente.GeneraMovimentoCommessa;
                this.mEntityDestinazione.Commessa = this.mEntitySorgente.Commessa;
                this.mEntityDestinazione.Sottocommessa = this.mEntitySorgente.Sottocommessa;
            }
        }

        public override void ConvertCoda()
        {
            // Metodo della classe Base
            base.ConvertCoda();
        }

        #endregion
    }
}
