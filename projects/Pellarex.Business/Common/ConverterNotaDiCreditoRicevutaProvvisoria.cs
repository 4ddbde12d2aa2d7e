/*
 * Turns a received invoice into a provisional received credit note on top of
 * ConverterDocumentoAcquisto. Convert calls SetParametriCoverter and then header, rows, tail and
 * transport rows, or only rows when soloRighe is set. ConvertTesta takes the source VAT section
 * and numbering when the destination has none. ConvertRighe copies each source row into a new
 * destination row, with reference notes placed per originating document as
 * posizioneNoteRiferimento says, and restores parent links in a closing pass.
 */
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.Acquisti;
using Pellarex.Operativi;
using Pellarex.Enum;
using System;
using System.Linq;

namespace Pellarex.Common
{
    /// <summary>
    /// Converter che si occupa di convertire un Documento da Acquisto di tipo Fattura ricevuta a Nota di credito ricevuta provvisoria
    /// </summary>
    public class ConverterNotaDiCreditoRicevutaProvvisoria : ConverterDocumentoAcquisto
    {
        #region Costruttore

        /// <summary>
        /// Costruttore per la conversione da FatturaRicevutaEntity a NotaDiCreditoRicevutaProvvisoriaEntity
        /// </summary>
        /// <param name="entitySorgente">Documento sorgente</param>
        /// <param name="entityDestinazione">Documento destinazione</param>
        public ConverterNotaDiCreditoRicevutaProvvisoria(Pellarex.Acquisti.FatturaRicevutaEntity entitySorgente, Pellarex.Acquisti.NotaDiCreditoRicevutaProvvisoriaEntity entityDestinazione)
            : base(entitySorgente, entityDestinazione)
        {
        }
        #endregion

        #region Methods : Convert
        /// <summary>
        /// Converte il Documento e ritorna il Documento convertito
        /// </summary>
        /// <param name="param">Dati accesso database</param>
        /// <returns>Ritorna il Documento convertito</returns>
        public NotaDiCreditoRicevutaProvvisoriaEntity Convert(Pellarex.EstroAF.DataParameters param)
        {
            // Runs before any step; soloRighe, crossArea, importaDatiTestaCodaDocumento and
            // posizioneNoteRiferimento read later are base-class fields.
            SetParametriCoverter(param);
            // When soloRighe is set, header, tail and transport rows are skipped.
            if (!this.soloRighe)
            {
                ConvertTesta();
                ConvertRighe();
                ConvertCoda();
                ConvertRigheTrasporto();
            }
            else
            {
                ConvertRighe();
            }
            return (NotaDiCreditoRicevutaProvvisoriaEntity)mEntityDestinazione;
        }

        /// <summary>
        /// Converte la testata del documento
        /// </summary>
        public override void ConvertTesta()
        {
            // The base header is copied first, and the VAT section logic below only adds to it.
            base.ConvertTesta();
            if (importaDatiTestaCodaDocumento)
            {
                // A destination that already has a non-blank VAT section keeps it, together with
                // its numbering; only a null, empty or blank one is filled from the source.
                if (string.IsNullOrWhiteSpace(mEntityDestinazione.SezionaleIva))
                {
                    mEntityDestinazione.SezionaleIva = mEntitySorgente.SezionaleIva;
                    mEntityDestinazione.SetNumerazioneDocumento(mEntitySorgente.NumerazioneDocumentoEDI, true, false);
                }
            }
        }

        /// <summary>
        /// Converte le righe del documento
        /// </summary>
        public override void ConvertRighe()
        {
            // LINQ First throws on a source with no rows. The first row seeds the tracked
            // originating document: its id and its import number, date and numbering code.
            RigaDocumentoOperativo first = ((DocumentoOperativoEntity)this.mEntitySorgente).GetRigheDocumento<RigaDocumentoOperativo>().First();
            int idDocumentoCommenti = first.IdDocumento;
            string numeroDocumentoCommenti = first.ImportatoreNumeroDocumento;
            DateTime dataDocumentoCommenti = first.ImportatoreDataDocumento;
            string codiceNumerazioneCommenti = first.ImportatoreCodiceNumerazione;
            // RigheInizio writes the first note before any row, and InFondo stores it for
            // RegistraCommenti at the end.
            switch (this.posizioneNoteRiferimento)
            {
                case TipoPosizioneNote.InFondo: this.MemorizzaCommento(numeroDocumentoCommenti, dataDocumentoCommenti, codiceNumerazioneCommenti); break;
                case TipoPosizioneNote.RigheInizio: this.InserisciCommento(numeroDocumentoCommenti, dataDocumentoCommenti, codiceNumerazioneCommenti); break;
            }

            RigaDocumentoNotaDiCreditoRicevutaProvvisoria rigaDoc = null;
            foreach (RigaDocumentoOperativo rigaSor in ((DocumentoOperativoEntity)this.mEntitySorgente).GetRigheDocumento<RigaDocumentoOperativo>())
            {
                // Consecutive rows sharing IdDocumento form one group. With ids 2, 7, 7,
                // RigheInizio gives note 2, row, note 7, row, row, and RigheFine gives row, note
                // 2, row, row, note 7. Ids 2, 7, 2 give three groups.
                if (idDocumentoCommenti != rigaSor.IdDocumento)
                {
                    switch (this.posizioneNoteRiferimento)
                    {
                        // For RigheFine the previous group's note is written first, then the
                        // tracked values move to the new row for the note written after the loop.
                        case TipoPosizioneNote.RigheFine: this.InserisciCommento(numeroDocumentoCommenti, dataDocumentoCommenti, codiceNumerazioneCommenti); numeroDocumentoCommenti = rigaSor.ImportatoreNumeroDocumento; dataDocumentoCommenti = rigaSor.ImportatoreDataDocumento; codiceNumerazioneCommenti = rigaSor.ImportatoreCodiceNumerazione; break;
                        case TipoPosizioneNote.InFondo: this.MemorizzaCommento(rigaSor.ImportatoreNumeroDocumento, rigaSor.ImportatoreDataDocumento, rigaSor.ImportatoreCodiceNumerazione); break;
                        case TipoPosizioneNote.RigheInizio: this.InserisciCommento(rigaSor.ImportatoreNumeroDocumento, rigaSor.ImportatoreDataDocumento, rigaSor.ImportatoreCodiceNumerazione); break;
                    }
                    idDocumentoCommenti = rigaSor.IdDocumento;
                }
                // The row is added to the destination collection right after creation, before
                // links, copy and recalculation fill it.
                rigaDoc = (RigaDocumentoNotaDiCreditoRicevutaProvvisoria)((DocumentoOperativoEntity)mEntityDestinazione).GetRigheDocumento<RigaDocumentoNotaDiCreditoRicevutaProvvisoria>().CreateRow();
                ((DocumentoOperativoEntity)mEntityDestinazione).GetRigheDocumento<RigaDocumentoNotaDiCreditoRicevutaProvvisoria>().Add(rigaDoc);

                AggiornaLinkRigaMovimentoCdcCollegato(rigaSor, rigaDoc);
                AggiornaLinkRigaMovimentoCommessaCollegato(rigaSor, rigaDoc);
                AggiornaLinkRigaMovimentoCdcDettagliCollegato(rigaSor, rigaDoc);
                AggiornaLinkRigaParcella(rigaSor, rigaDoc);

                // RigaCollegata is copied only from rows with a positive IdRiga.
                if (rigaSor.IdRiga > 0)
                    rigaDoc.RigaCollegata = rigaSor.RigaCollegata;

                // With crossArea every row is copied as a note; otherwise only Nota rows are, and
                // the rest get the full entity copy.
                if (crossArea)
                    base.CopiaRigaNota(rigaDoc, rigaSor);
                else
                {
                    switch (rigaSor.TipoRiga)
                    {
                        case TipoRigaDocumento.Nota:
                            base.CopiaRigaNota(rigaDoc, rigaSor);
                            break;
                        default:
                            base.CopiaRigaEntity((RigaDocumentoOperativo)rigaDoc, rigaSor);
                            break;
                    }
                }

                // The row is recalculated after the copy, and its movement details are converted
                // afterwards.
                RicalcoliRiga(rigaDoc, rigaSor);

                ConvertDettagliMovimentazione(rigaDoc, rigaSor);
            }
            // Runs once, after every source row has been converted.
            this.AggiungiRigheSpeseMovimentoCdcDettagliCollegato();
            this.AggiungiRigheSpeseMovimentoCommessaCollegato();

            // Only rows with RigaCollegata above zero get their parent link updated, and only
            // after the whole destination row set exists.
            foreach (RigaDocumentoOperativo rigaSor in ((DocumentoOperativoEntity)this.mEntitySorgente).GetRigheDocumento<RigaDocumentoOperativo>().Where(a => a.RigaCollegata > 0))
            {
                this.AggiornaLinkPadre(this.mEntityDestinazione, rigaSor);
            }

            // RigheFine closes the last group with its note, and InFondo writes all stored notes;
            // RigheInizio needs no closing step.
            switch (this.posizioneNoteRiferimento)
            {
                case TipoPosizioneNote.RigheFine: this.InserisciCommento(numeroDocumentoCommenti, dataDocumentoCommenti, codiceNumerazioneCommenti); break;
                case TipoPosizioneNote.InFondo: this.RegistraCommenti(); break;
            }
        }

        /// <summary>
        /// Converte la coda del documento
        /// </summary>
        public override void ConvertCoda()
        {
            // The tail is entirely the base conversion.
            base.ConvertCoda();
        }
        #endregion
    }
}
