/*
 * Turns a purchase order or a received DDT into a provisional received invoice, filling the
 * destination entity kept by the ConverterDocumentoAcquisto base. Convert drives the steps: after
 * SetParametriCoverter it runs header, rows, tail and transport rows in that order, or rows alone
 * when soloRighe is set. ConvertTesta adds warehouse data or the VAT date on top of the base
 * header copy. ConvertRighe rebuilds every source row in the destination and places a reference
 * note for each originating document according to posizioneNoteRiferimento. Both constructors only
 * pass the two entities to the base.
 */
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.Enum;
using Pellarex.Acquisti;
using Pellarex.Operativi;
using System;
using System.Linq;

namespace Pellarex.Common
{
    /// <summary>
    /// Converter che si occupa di convertire un Documento da Acquisto di tipo Ordine o DDT ricevuto a Fattura ricevuta provvisoria
    /// </summary>
    public class ConverterFatturaRicevutaProvvisoria : ConverterDocumentoAcquisto
    {
        #region Costruttore

        /// <summary>
        /// Costruttore per la conversione da OrdineAFornitoreEntity a FatturaRicevutaProvvisoriaEntity
        /// </summary>
        /// <param name="entitySorgente">Documento sorgente</param>
        /// <param name="entityDestinazione">Documento destinazione</param>
        public ConverterFatturaRicevutaProvvisoria(OrdineAFornitoreEntity entitySorgente, FatturaRicevutaProvvisoriaEntity entityDestinazione)
            : base(entitySorgente, entityDestinazione)
        {
        }

        /// <summary>
        /// Costruttore per la conversione da DDTRicevutoEntity a FatturaRicevutaProvvisoriaEntity
        /// </summary>
        /// <param name="entitySorgente">Documento sorgente</param>
        /// <param name="entityDestinazione">Documento destinazione</param>
        public ConverterFatturaRicevutaProvvisoria(DDTRicevutoEntity entitySorgente, FatturaRicevutaProvvisoriaEntity entityDestinazione)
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
        public FatturaRicevutaProvvisoriaEntity Convert(DataParameters param)
        {
            // Runs ahead of every conversion step; the flags read afterwards, such as soloRighe,
            // importaDatiTestaCodaDocumento and posizioneNoteRiferimento, are base-class fields.
            SetParametriCoverter(param);
            // With soloRighe true only the rows are converted, and header, tail and transport rows
            // of the destination are not touched.
            if (!this.soloRighe)
            {
                // The header goes first, so rows, tail and transport rows are built after the
                // header values are in place.
                ConvertTesta();
                ConvertRighe();
                ConvertCoda();
                ConvertRigheTrasporto();
            }
            else
            {
                ConvertRighe();
            }
            
            return (FatturaRicevutaProvvisoriaEntity)mEntityDestinazione;
        }

        /// <summary>
        /// Converte la testata del documento
        /// </summary>
        public override void ConvertTesta()
        {
            // The base header copy runs first, and the branches below set further fields on top of
            // it.
            base.ConvertTesta();

            // Extra header data is copied only when importaDatiTestaCodaDocumento is set;
            // otherwise the header is exactly what the base produced.
            if (importaDatiTestaCodaDocumento)
            {
                // For a source of type PAT0 whose destination is marked Accompagnatoria, the
                // warehouse causal (value and EDI form) and the deposit come from the source; in
                // every other case only the VAT date may be copied.
                if (((DocumentoEntityBase)this.mEntitySorgente).TipoDocumento == TipologiaDocumento.PAT0 && this.mEntityDestinazione.Accompagnatoria)
                {
                    ((DocumentoCommonEntity)this.mEntityDestinazione).CausaleMagazzino = ((DocumentoCommonEntity)this.mEntitySorgente).CausaleMagazzino;
                    ((DocumentoCommonEntity)this.mEntityDestinazione).SetCausaleMagazzinoTesta(((DocumentoCommonEntity)this.mEntitySorgente).CausaleMagazzinoEDI, true);
                    ((DocumentoCommonEntity)this.mEntityDestinazione).Deposito = ((DocumentoCommonEntity)this.mEntitySorgente).Deposito;
                }
                else
                {
                    // The source VAT date is copied only when the destination does not compute
                    // competence dates automatically, so automatic dates are not overwritten.
                    if (!this.mEntityDestinazione.Impostazioni.DateCompetenzaAutomatiche)
                    {
                        mEntityDestinazione.DataIva = mEntitySorgente.DataIva;
                    }
                }
            }
        }

        /// <summary>
        /// Converte le righe del documento
        /// </summary>
        public override void ConvertRighe()
        {
            // LINQ First throws when the source has no rows, so at least one source row is
            // required. The first row's document id and its import number, date and numbering code
            // seed the tracking of the current originating document.
            RigaDocumentoOperativo first = ((DocumentoOperativoEntity)this.mEntitySorgente).GetRigheDocumento<RigaDocumentoOperativo>().First();
            int idDocumentoCommenti = first.IdDocumento;
            string numeroDocumentoCommenti = first.ImportatoreNumeroDocumento;
            DateTime dataDocumentoCommenti = first.ImportatoreDataDocumento;
            string codiceNumerazioneCommenti = first.ImportatoreCodiceNumerazione;
            // RigheInizio puts the first document's reference note before any row, and InFondo
            // only stores it for RegistraCommenti at the end; RigheFine waits until that
            // document's rows are written.
            switch (this.posizioneNoteRiferimento)
            {
                case TipoPosizioneNote.InFondo: this.MemorizzaCommento(numeroDocumentoCommenti, dataDocumentoCommenti, codiceNumerazioneCommenti); break;
                case TipoPosizioneNote.RigheInizio: this.InserisciCommento(numeroDocumentoCommenti, dataDocumentoCommenti, codiceNumerazioneCommenti); break;
            }

            RigaDocumentoFatturaRicevutaProvvisoria rigaDoc = null;
            foreach (RigaDocumentoOperativo rigaSor in ((DocumentoOperativoEntity)this.mEntitySorgente).GetRigheDocumento<RigaDocumentoOperativo>())
            {
                // Rows are grouped by consecutive IdDocumento, and a change starts another
                // originating document. With ids 5, 5, 8, RigheInizio gives note 5, row, row, note
                // 8, row; RigheFine gives row, row, note 5, row, note 8; InFondo stores 5 then 8.
                // Ids 5, 8, 5 make three groups and two notes for 5.
                if (idDocumentoCommenti != rigaSor.IdDocumento)
                {
                    switch (this.posizioneNoteRiferimento)
                    {
                        // RigheFine closes the previous group with its note and only then switches
                        // the tracked values to the new row; the call after the loop uses them for
                        // the last group.
                        case TipoPosizioneNote.RigheFine: this.InserisciCommento(numeroDocumentoCommenti, dataDocumentoCommenti, codiceNumerazioneCommenti); numeroDocumentoCommenti = rigaSor.ImportatoreNumeroDocumento; dataDocumentoCommenti = rigaSor.ImportatoreDataDocumento; codiceNumerazioneCommenti = rigaSor.ImportatoreCodiceNumerazione; break;
                        case TipoPosizioneNote.InFondo: this.MemorizzaCommento(rigaSor.ImportatoreNumeroDocumento, rigaSor.ImportatoreDataDocumento, rigaSor.ImportatoreCodiceNumerazione); break;
                        case TipoPosizioneNote.RigheInizio: this.InserisciCommento(rigaSor.ImportatoreNumeroDocumento, rigaSor.ImportatoreDataDocumento, rigaSor.ImportatoreCodiceNumerazione); break;
                    }
                    idDocumentoCommenti = rigaSor.IdDocumento;
                }
                // Each destination row is created from the destination's row collection and added
                // before it is filled, so the link, copy and recalculation calls below work on a
                // row already in the destination.
                rigaDoc = (RigaDocumentoFatturaRicevutaProvvisoria)((DocumentoOperativoEntity)mEntityDestinazione).GetRigheDocumento<RigaDocumentoFatturaRicevutaProvvisoria>().CreateRow();
                ((DocumentoOperativoEntity)mEntityDestinazione).GetRigheDocumento<RigaDocumentoFatturaRicevutaProvvisoria>().Add(rigaDoc);

                AggiornaLinkRigaMovimentoCdcCollegato(rigaSor, rigaDoc);
                AggiornaLinkRigaMovimentoCommessaCollegato(rigaSor, rigaDoc);
                AggiornaLinkRigaMovimentoCdcDettagliCollegato(rigaSor, rigaDoc);
                AggiornaLinkRigaParcella(rigaSor, rigaDoc);

                // RigaCollegata is carried over only from source rows with a positive IdRiga.
                if (rigaSor.IdRiga > 0)
                    rigaDoc.RigaCollegata = rigaSor.RigaCollegata;

                switch (rigaSor.TipoRiga)
                {
                    // Note rows are copied as notes, and every other row type goes through the
                    // full entity copy.
                    case TipoRigaDocumento.Nota:
                        base.CopiaRigaNota(rigaDoc, rigaSor);
                        break;
                    default:
                        base.CopiaRigaEntity((RigaDocumentoOperativo)rigaDoc, rigaSor);
                        break;
                }

                // Recalculation follows the copy, and movement details are converted last for the
                // same pair of rows.
                RicalcoliRiga(rigaDoc, rigaSor);

                ConvertDettagliMovimentazione(rigaDoc, rigaSor);
            }
            // Called once, after every source row has its destination row.
            this.AggiungiRigheSpeseMovimentoCdcDettagliCollegato();
            this.AggiungiRigheSpeseMovimentoCommessaCollegato();

            // Second pass over the source: parent links are updated only for rows with
            // RigaCollegata above zero, and only once all destination rows exist.
            foreach (RigaDocumentoOperativo rigaSor in ((DocumentoOperativoEntity)this.mEntitySorgente).GetRigheDocumento<RigaDocumentoOperativo>().Where(a => a.RigaCollegata > 0))
            {
                this.AggiornaLinkPadre(this.mEntityDestinazione, rigaSor);
            }

            // Closing step: RigheFine writes the note for the last group, InFondo writes all
            // stored notes at once, and RigheInizio needs nothing more.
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
            // Tail conversion is left entirely to the base class.
            base.ConvertCoda();
        }
        #endregion
    }
}
