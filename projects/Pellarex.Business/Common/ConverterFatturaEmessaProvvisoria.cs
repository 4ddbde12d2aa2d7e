using DocumentoVenditaEntity = Pellarex.Vendite.DocumentoVenditaEntity;
using DDTClienteEntity = Pellarex.Vendite.DDTEmessoEntity;
using FatturaEmessaProvvisoriaEntity = Pellarex.Vendite.FatturaEmessaProvvisoriaEntity;
using OrdineDaClienteEntity = Pellarex.Vendite.OrdineDaClienteEntity;


using RigaDocumentoFatturaEmessaProvvisoria = Pellarex.Vendite.RigaDocumentoFatturaEmessaProvvisoria;
using RigaDocumentoRicevutaFiscale = Pellarex.Vendite.RigaDocumentoRicevutaFiscale;

using DataParameters = Pellarex.EstroAF.DataParameters;
using RichiestaDiOffertaFornitoreEntity = Pellarex.Acquisti.RichiestaDiOffertaFornitoreEntity;
using DocumentoAcquistoEntity = Pellarex.Acquisti.DocumentoAcquistoEntity;
using OrdineAFornitoreEntity = Pellarex.Acquisti.OrdineAFornitoreEntity;

using RigaDocumentoOrdineAFornitore = Pellarex.Acquisti.RigaDocumentoOrdineAFornitore;
using Pellarex.Operativi;
using Pellarex.Enum;
using Pellarex.EstroAF;
using System.Linq;
using System.Xml.XPath;
using Pellarex.Terzisti;
using System;
using Pellarex.Magazzino;
using Pellarex.Vendite;

namespace Pellarex.Common
{
    /// <summary>
    /// Builds a provisional invoice from a customer order or a delivery note. Rows carry agent
    /// commission details, and a full conversion also adds transport expense rows.
    /// </summary>
    public class ConverterFatturaEmessaProvvisoria : ConverterDocumentoVendita
    {
        #region ================== COSTRUTTORI ==============

        public ConverterFatturaEmessaProvvisoria
            (OrdineDaClienteEntity entitySorgente, FatturaEmessaProvvisoriaEntity entityDestinazione)
            : base(entitySorgente, entityDestinazione)
        {
        }

        public ConverterFatturaEmessaProvvisoria
            (DDTClienteEntity entitySorgente, FatturaEmessaProvvisoriaEntity entityDestinazione)
            : base(entitySorgente, entityDestinazione)
        {
        }

        #endregion

        #region ================== METODI ==================

        public FatturaEmessaProvvisoriaEntity Convert(DataParameters param)
        {
            // Parameters are applied before any stage, so each stage sees them.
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

                // Spese Trasporto
                ConvertRigheTrasporto();
            }

            // Returns null instead of throwing if the destination is of another type.
            return mEntityDestinazione as FatturaEmessaProvvisoriaEntity;
        }

        /// <summary>
        /// The base header conversion runs first. The overrides below apply only when
        /// importaDatiTestaCodaDocumento is set, so they replace whatever the base assigned.
        /// </summary>
        public override void ConvertTesta()
        {
            // Metodo della classe Base
            base.ConvertTesta();

            if (importaDatiTestaCodaDocumento)
            {
                // Se fattura accompagnatoria imposto soggetto di origine
                if (mEntitySorgente.TipoDocumento == TipologiaDocumento.DDTEmesso && mEntityDestinazione.Accompagnatoria)
                {
                    // An accompanying invoice made from a delivery note keeps that note's
                    // warehouse causal and depot. CausaleMagazzino is set before
                    // SetCausaleMagazzinoTesta is called with the source causal.
                    mEntityDestinazione.CausaleMagazzino = mEntitySorgente.CausaleMagazzino;
                    mEntityDestinazione.SetCausaleMagazzinoTesta(mEntitySorgente.CausaleMagazzinoEDI, true);
                    mEntityDestinazione.Deposito = mEntitySorgente.Deposito;
                }
                // The invoicing type is copied for any source type, not only for delivery notes.
                mEntityDestinazioneVendita.TipologiaFatturazione = mEntitySorgenteVendita.TipologiaFatturazione;
            }
        }

        /// <summary>
        /// base.ConvertRighe runs first, then one invoice row is added per source row. First()
        /// throws on a source with no rows.
        /// </summary>
        public override void ConvertRighe()
        {
            // Metodo della classe Base
            base.ConvertRighe();

            // Salvo il documento precedente della prima riga
            RigaDocumentoOperativo riga = mEntitySorgente.GetRigheDocumento<RigaDocumentoOperativo>().First();
            int idDocumentoPrecedente = riga.IdDocumento;
            string numeroDocumentoPrecedente = riga.ImportatoreNumeroDocumento;
            DateTime dataDocumentoPrecedente = riga.ImportatoreDataDocumento;
            string codiceNumerazionePrecendente = riga.ImportatoreCodiceNumerazione;

            // Memorizzo il documento di origine per inserire le note
            switch (posizioneNoteRiferimento)
            {
                // Basso: references are only collected here and written after all rows.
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
            RigaDocumentoFatturaEmessaProvvisoria nuovaRiga = null;
            foreach (RigaDocumentoOperativo rigaCorrente in mEntitySorgente.GetRigheDocumento<RigaDocumentoOperativo>())
            {
                // Documenti Multipli e memorizzo il documento di origine per inserire le note
                if (idDocumentoPrecedente != rigaCorrente.IdDocumento)
                {
                    switch (posizioneNoteRiferimento)
                    {
                        // A change is detected only between consecutive rows, so rows of one
                        // document must be contiguous. SottoOgniDocumento writes the finished
                        // document's reference, then tracks the new one.
                        case TipoPosizioneNote.RigheFine:
                            // Scrivo la nota subito dopo le righe precedenti
                            InserisciCommento(numeroDocumentoPrecedente, dataDocumentoPrecedente, codiceNumerazionePrecendente);

                            // Memorizzo il documento di origine per inserire le note
                            numeroDocumentoPrecedente = rigaCorrente.ImportatoreNumeroDocumento;
                            dataDocumentoPrecedente = rigaCorrente.ImportatoreDataDocumento;
                            codiceNumerazionePrecendente = rigaCorrente.ImportatoreCodiceNumerazione;
                            break;
                        // Basso and TutteInPrima take the reference straight from the current row.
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
                nuovaRiga = (RigaDocumentoFatturaEmessaProvvisoria)mEntityDestinazione.GetRigheDocumento<RigaDocumentoFatturaEmessaProvvisoria>().CreateRow();
                mEntityDestinazione.GetRigheDocumento<RigaDocumentoFatturaEmessaProvvisoria>().Add(nuovaRiga);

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
                    // Cross-area: every row is copied as a note row, whatever its type.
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

                // This comes after RicalcoliRiga, so agent shares and commission totals use the
                // recalculated row. In cross-area mode agent details are still assigned above but
                // not recalculated.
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
                // The last document has no following change, so its reference is written here.
                case TipoPosizioneNote.RigheFine:
                    // Scrivo la nota subito dopo le righe del documento convertito
                    InserisciCommento(numeroDocumentoPrecedente, dataDocumentoPrecedente, codiceNumerazionePrecendente);
                    break;
                // Writes all collected references at the end, after the expense rows.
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
