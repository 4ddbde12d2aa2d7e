using DocumentoVenditaEntity = Pellarex.Vendite.DocumentoVenditaEntity;
using DDTClienteEntity = Pellarex.Vendite.DDTEmessoEntity;
using FatturaEmessaProvvisoriaEntity = Pellarex.Vendite.FatturaEmessaProvvisoriaEntity;
using OrdineDaClienteEntity = Pellarex.Vendite.OrdineDaClienteEntity;
using RicevutaFiscaleEntity = Pellarex.Vendite.RicevutaFiscaleEntity;
using RicevutaFiscaleProvvisoriaEntity = Pellarex.Vendite.RicevutaFiscaleProvvisoriaEntity;

using DataParameters = Pellarex.EstroAF.DataParameters;

using RigaDocumentoFatturaEmessaProvvisoria = Pellarex.Vendite.RigaDocumentoFatturaEmessaProvvisoria;
using RigaDocumentoRicevutaFiscale = Pellarex.Vendite.RigaDocumentoRicevutaFiscale;
using Pellarex.Operativi;
using Pellarex.Enum;
using Pellarex.EstroAF;
using System.Linq;
using System.Xml.XPath;
using Pellarex.Vendite;
using System;

namespace Pellarex.Common
{
    /// <summary>
    /// Builds a receipt from a customer order or a provisional receipt. Each row also carries over
    /// its agent commission details.
    /// </summary>
    public class ConverterRicevutaFiscale : ConverterDocumentoVendita
    {
        #region ================== COSTRUTTORI ==============

        public ConverterRicevutaFiscale
            (OrdineDaClienteEntity entitySorgente, RicevutaFiscaleEntity entityDestinazione)
            : base(entitySorgente, entityDestinazione)
        {
        }

        public ConverterRicevutaFiscale
            (RicevutaFiscaleProvvisoriaEntity entitySorgente, RicevutaFiscaleEntity entityDestinazione)
            : base(entitySorgente, entityDestinazione)
        {
        }

        #endregion

        #region ================== METODI ==================

        /// <summary>
        /// Rows-only mode skips the header and the tail. Unlike the invoice and supplier-order
        /// conversions, no transport expense rows are added.
        /// </summary>
        public RicevutaFiscaleEntity Convert(DataParameters param)
        {
            SetParametriCoverter(param);

            if (soloRighe)
            {
                ConvertRighe();
            }
            else
            {
                // Testa
                ConvertTesta();

                // Righe
                ConvertRighe();

                // Coda
                ConvertCoda();
            }

            return mEntityDestinazione as RicevutaFiscaleEntity;
        }

        public override void ConvertTesta()
        {
            // Metodo della classe Base
            base.ConvertTesta();
        }

        /// <summary>
        /// base.ConvertRighe runs first, then this loop adds one receipt row per source row. Per
        /// row, agent details are assigned and linked by source document and row id, and
        /// RicalcoliRiga then recalculates the row. Only outside cross-area are the agent shares
        /// and commission totals recalculated afterwards, so they use the recalculated row.
        /// </summary>
        public override void ConvertRighe()
        {
            // Metodo della classe Base
            base.ConvertRighe();

            // Salvo il documento precedente della prima riga
            RigaDocumentoOperativo riga = mEntitySorgente.GetRigheDocumento<RigaDocumentoOperativo>().First();
            // The First() call above throws on a source with no rows. The first row's document
            // seeds the reference-note tracking.
            int idDocumentoPrecedente = riga.IdDocumento;
            string numeroDocumentoPrecedente = riga.ImportatoreNumeroDocumento;
            DateTime dataDocumentoPrecedente = riga.ImportatoreDataDocumento;
            string codiceNumerazionePrecendente = riga.ImportatoreCodiceNumerazione;

            // Memorizzo il documento di origine per inserire le note
            switch (posizioneNoteRiferimento)
            {
                // Basso: references are collected now and written after all rows.
                case TipoPosizioneNote.InFondo:
                    // Idea: salvo gli attributi del documento che è stato convertito e lo scrivo alla fine

                    // Memorizzo il puntamento al documento originale
                    MemorizzaCommento(numeroDocumentoPrecedente, dataDocumentoPrecedente, codiceNumerazionePrecendente);
                    break;
                // TutteInPrima: the first reference is written before any row.
                case TipoPosizioneNote.RigheInizio:
                    // Scrivo subito il commento
                    InserisciCommento(numeroDocumentoPrecedente, dataDocumentoPrecedente, codiceNumerazionePrecendente);
                    break;
            }

            // -----------------------------------
            // GESTIONE PROVVIGIONI//SCONTI ENASARCO

            // ---------------------------
            RigaDocumentoRicevutaFiscale nuovaRiga = null;
            foreach (RigaDocumentoOperativo rigaCorrente in mEntitySorgente.GetRigheDocumento<RigaDocumentoOperativo>())
            {
                // Documenti Multipli e memorizzo il documento di origine per inserire le note
                if (idDocumentoPrecedente != rigaCorrente.IdDocumento)
                {
                    switch (posizioneNoteRiferimento)
                    {
                        // A change is seen only between consecutive rows, so each document's rows
                        // must be contiguous. SottoOgniDocumento closes the previous document here
                        // and then tracks the new one; the other modes read the current row
                        // directly.
                        case TipoPosizioneNote.RigheFine:
                            // Scrivo la nota subito dopo le righe precedenti
                            InserisciCommento(numeroDocumentoPrecedente, dataDocumentoPrecedente, codiceNumerazionePrecendente);

                            // Memorizzo il documento di origine per inserire le note
                            numeroDocumentoPrecedente = rigaCorrente.ImportatoreNumeroDocumento;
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
                nuovaRiga = (RigaDocumentoRicevutaFiscale)mEntityDestinazione.GetRigheDocumento<RigaDocumentoRicevutaFiscale>().CreateRow();
                mEntityDestinazione.GetRigheDocumento<RigaDocumentoRicevutaFiscale>().Add(nuovaRiga);


                // Aggiorna il link del Movimento Cdc Collegato
                AggiornaLinkRigaMovimentoCdcCollegato(rigaCorrente, nuovaRiga);

                // Aggiorna il link del Movimento Commessa Collegato
                AggiornaLinkRigaMovimentoCommessaCollegato(rigaCorrente, nuovaRiga);

                // Aggiorna il link del Movimento Cdc Dettagli Collegato
                AggiornaLinkRigaMovimentoCdcDettagliCollegato(rigaCorrente, nuovaRiga);

                // ------------------------------
                // Copio la riga sorgente nella destinazione

                // *** Caso importazione dal Documento
                // Mantengo il riferimento sulla destinazione
                if (rigaCorrente.IdRiga > 0)
                    nuovaRiga.RigaCollegata = rigaCorrente.RigaCollegata; // altrimenti viene copiata la riga

                // *** Righe di Nota
                if (!crossArea)
                {
                    // Same-area: article rows are copied in full and note rows as notes.
                    if (rigaCorrente.TipoRiga != TipoRigaDocumento.Nota)
                        CopiaRigaEntity(nuovaRiga, rigaCorrente);
                    else
                        CopiaRigaNota(nuovaRiga, rigaCorrente);
                }
                else
                {
                    // Cross-area: every row, whatever its type, is copied as a note row.
                    CopiaRigaNota(nuovaRiga, rigaCorrente);
                }

                // Conversione dei Dettagli movimentazione
                ConvertDettagliMovimentazione(nuovaRiga, rigaCorrente);

                // Assegnazione dei DettaglioAgenti dalla riga;
                AssegnaDettagliAgenti(rigaCorrente.IdDocumento, rigaCorrente.IdRiga);

                // Assegnazione dell'id del dettaglio agente alla riga per riferimento
                AggiornaIdRigaDettaglioAgenti(nuovaRiga, rigaCorrente.IdDocumento, rigaCorrente.IdRiga);

                // Ricalcoli riga
                RicalcoliRiga(nuovaRiga, rigaCorrente);

                // Cross Area
                if (!crossArea)
                {
                    // Sistemazione delle quote assegnate in DettaglioAgenti
                    AggiornaDettaglioAgenti(nuovaRiga);
                    // Ricalcolo degli scontoprovv e totaleProvv,
                    mEntityDestinazioneVendita.CalcolaTotaliProvvigioniSconti(nuovaRiga, mEntityDestinazioneVendita.DettaglioAgentiEDI);
                }
            } // End for righe

            //  Aggiungi righe SPese del movimento centro di costo dettagli collegato
            AggiungiRigheSpeseMovimentoCdcDettagliCollegato();

            // Aggiungi righe SPese del movimento commessa collegato
            AggiungiRigheSpeseMovimentoCommessaCollegato();

            // Aggiorno il link sulla riga padre di documenti trasporto
            foreach (RigaDocumentoOperativo rigaCollegata in mEntitySorgente.GetRigheDocumento<RigaDocumentoOperativo>().Where(a => a.RigaCollegata > 0))
            {
                // This runs after all rows exist, once for each source row with RigaCollegata > 0.
                AggiornaLinkPadre(mEntityDestinazione, rigaCollegata);
            }

            // Memorizzo il documento di origine per inserire le note
            switch (posizioneNoteRiferimento)
            {
                // The last document is never followed by a change, so its reference is written
                // here.
                case TipoPosizioneNote.RigheFine:
                    // Scrivo la nota subito dopo le righe del documento convertito
                    InserisciCommento(numeroDocumentoPrecedente, dataDocumentoPrecedente, codiceNumerazionePrecendente);
                    break;
                // Writes every reference collected above, after the expense rows.
                case TipoPosizioneNote.InFondo:
                    // Idea: salvo gli attributi del documento che è stato convertito e lo scrivo alla fine
                    RegistraCommenti();
                    break;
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
