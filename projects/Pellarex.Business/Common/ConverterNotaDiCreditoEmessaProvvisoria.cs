/*
 * Turns an issued invoice into a provisional issued credit note, filling the destination kept by
 * the ConverterDocumentoVendita base. Convert runs SetParametriCoverter, then header, rows, tail
 * and transport rows, or rows alone when soloRighe is set. ConvertTesta borrows the VAT section
 * and numbering from the source when the destination has none. ConvertRighe runs the base row step
 * and then rebuilds each source row with reference notes per originating document, agent details
 * and commission totals. A final pass restores parent links between rows.
 */
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.Enum;
using Pellarex.Operativi;
using Pellarex.Vendite;
using System;
using System.Linq;

namespace Pellarex.Common
{
    /// <summary>
    /// Converter che si occupa di convertire un Documento da Vendita di tipo fattura emessa a nota di credito emessa provvisoria
    /// </summary>
    public class ConverterNotaDiCreditoEmessaProvvisoria : ConverterDocumentoVendita
    {
        #region Costruttore

        /// <summary>
        /// Costruttore per la conversione da FatturaEmessaEntity a NotaDiCreditoEmessaProvvisoriaEntity
        /// </summary>
        /// <param name="entitySorgente">Documento sorgente</param>
        /// <param name="entityDestinazione">Documento destinazione</param>
        public ConverterNotaDiCreditoEmessaProvvisoria(Pellarex.Vendite.FatturaEmessaEntity entitySorgente, Pellarex.Vendite.NotaDiCreditoEmessaProvvisoriaEntity entityDestinazione)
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
        public Pellarex.Vendite.NotaDiCreditoEmessaProvvisoriaEntity Convert(Pellarex.EstroAF.DataParameters param)
        {
            // Runs ahead of every conversion step; the flags checked later, such as soloRighe,
            // crossArea and posizioneNoteRiferimento, are base-class fields.
            SetParametriCoverter(param);
            // soloRighe true skips the header, tail and transport rows and converts only the rows.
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
            return (NotaDiCreditoEmessaProvvisoriaEntity)mEntityDestinazione;
        }

        /// <summary>
        /// Converte la testata del documento
        /// </summary>
        public override void ConvertTesta()
        {
            // The base header copy runs first; the section and numbering below are set on top of
            // it.
            base.ConvertTesta();

            // The source VAT section is considered only when importaDatiTestaCodaDocumento is set.
            if (importaDatiTestaCodaDocumento)
            {
                // A VAT section already on the destination (not null, empty or blank) is kept, and
                // its numbering is left as it is.
                if (string.IsNullOrWhiteSpace(mEntityDestinazione.SezionaleIva))
                {
                    mEntityDestinazione.SezionaleIva = mEntitySorgente.SezionaleIva;
                    // Numbering follows the source's, with assegnaProtocollo false, so this
                    // call assigns no protocol number.
                    mEntityDestinazione.SetNumerazioneDocumento(mEntitySorgente.NumerazioneDocumentoEDI, true, false);
                }
            }
        }

        /// <summary>
        /// Converte le righe del documento
        /// </summary>
        public override void ConvertRighe()
        {
            // The base row step runs before this class adds its own rows.
            base.ConvertRighe();

            // LINQ First throws when the source has no rows. The first row's document id and its
            // import number, date and numbering code seed the tracking of the current originating
            // document.
            RigaDocumentoOperativo first = ((DocumentoOperativoEntity)this.mEntitySorgente).GetRigheDocumento<RigaDocumentoOperativo>().First();
            int idDocumentoCommenti = first.IdDocumento;
            string numeroDocumentoCommenti = first.ImportatoreNumeroDocumento;
            DateTime dataDocumentoCommenti = first.ImportatoreDataDocumento;
            string codiceNumerazioneCommenti = first.ImportatoreCodiceNumerazione;
            // RigheInizio emits the first document's note before any row, and InFondo stores it
            // for RegistraCommenti; RigheFine waits for the end of the group.
            switch (this.posizioneNoteRiferimento)
            {
                case TipoPosizioneNote.InFondo:
                    this.MemorizzaCommento(numeroDocumentoCommenti, dataDocumentoCommenti, codiceNumerazioneCommenti);
                    break;
                case TipoPosizioneNote.RigheInizio:
                    this.InserisciCommento(numeroDocumentoCommenti, dataDocumentoCommenti, codiceNumerazioneCommenti);
                    break;
            }

            RigaDocumentoNotaDiCreditoEmessaProvvisoria rigaDoc = null;
            foreach (RigaDocumentoOperativo rigaSor in ((DocumentoOperativoEntity)this.mEntitySorgente).GetRigheDocumento<RigaDocumentoOperativo>())
            {
                // A change of IdDocumento between consecutive rows starts a new group. With ids 4,
                // 4, 9, RigheInizio yields note 4, row, row, note 9, row, and RigheFine yields
                // row, row, note 4, row, note 9. Ids 4, 9, 4 form three groups.
                if (idDocumentoCommenti != rigaSor.IdDocumento)
                {
                    switch (this.posizioneNoteRiferimento)
                    {
                        // The previous group's note is written before the tracked values move to
                        // the new row; the call after the loop writes the last group's note from
                        // them.
                        case TipoPosizioneNote.RigheFine:
                            this.InserisciCommento(numeroDocumentoCommenti, dataDocumentoCommenti, codiceNumerazioneCommenti);
                            numeroDocumentoCommenti = rigaSor.ImportatoreNumeroDocumento;
                            dataDocumentoCommenti = rigaSor.ImportatoreDataDocumento;
                            codiceNumerazioneCommenti = rigaSor.ImportatoreCodiceNumerazione;
                            break;
                        case TipoPosizioneNote.InFondo:
                            this.MemorizzaCommento(rigaSor.ImportatoreNumeroDocumento, rigaSor.ImportatoreDataDocumento, rigaSor.ImportatoreCodiceNumerazione);
                            break;
                        case TipoPosizioneNote.RigheInizio:
                            this.InserisciCommento(rigaSor.ImportatoreNumeroDocumento, rigaSor.ImportatoreDataDocumento, rigaSor.ImportatoreCodiceNumerazione);
                            break;
                    }
                    idDocumentoCommenti = rigaSor.IdDocumento;
                }
                // The destination row is created and added to the collection before any field is
                // set, so every call below works on a row already in the destination.
                rigaDoc = (RigaDocumentoNotaDiCreditoEmessaProvvisoria)((DocumentoOperativoEntity)mEntityDestinazione).GetRigheDocumento<RigaDocumentoNotaDiCreditoEmessaProvvisoria>().CreateRow();
                ((DocumentoOperativoEntity)mEntityDestinazione).GetRigheDocumento<RigaDocumentoNotaDiCreditoEmessaProvvisoria>().Add(rigaDoc);

                AggiornaLinkRigaMovimentoCdcCollegato(rigaSor, rigaDoc);
                AggiornaLinkRigaMovimentoCommessaCollegato(rigaSor, rigaDoc);
                AggiornaLinkRigaMovimentoCdcDettagliCollegato(rigaSor, rigaDoc);

                // Only source rows with a positive IdRiga pass their RigaCollegata on.
                if (rigaSor.IdRiga > 0)
                    rigaDoc.RigaCollegata = rigaSor.RigaCollegata;

                // With crossArea every source row, whatever its type, becomes a note row;
                // otherwise notes stay notes and the other rows get the full entity copy.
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
                            base.CopiaRigaEntity(rigaDoc, rigaSor);
                            break;
                    }
                }

                // Movement details are converted before the agent steps and the recalculation.
                ConvertDettagliMovimentazione(rigaDoc, rigaSor);

                // Agent details are taken by source document id and row id, then pointed at the
                // new destination row.
                AssegnaDettagliAgenti(rigaSor.IdDocumento, rigaSor.IdRiga);
                AggiornaIdRigaDettaglioAgenti(rigaDoc, rigaSor.IdDocumento, rigaSor.IdRiga);

                // Recalculation runs after agent details are in place and before commission totals
                // are computed.
                RicalcoliRiga(rigaDoc, rigaSor);

                // Outside crossArea, agent details are refreshed and commissions and discounts are
                // totalled for the row against the destination's agent detail collection.
                if (!crossArea)
                {
                    AggiornaDettaglioAgenti(rigaDoc);
                    mEntityDestinazioneVendita.CalcolaTotaliProvvigioniSconti(rigaDoc, ((DocumentoOperativoEntity)mEntityDestinazioneVendita).DettaglioAgentiEDI);
                }
            }

            // Called once, after every source row has its destination row.
            this.AggiungiRigheSpeseMovimentoCdcDettagliCollegato();
            this.AggiungiRigheSpeseMovimentoCommessaCollegato();

            // Parent links are restored in a second pass, only for source rows with RigaCollegata
            // above zero, once all destination rows exist.
            foreach (RigaDocumentoOperativo rigaSor in ((DocumentoOperativoEntity)this.mEntitySorgente).GetRigheDocumento<RigaDocumentoOperativo>().Where(a => a.RigaCollegata > 0))
            {
                this.AggiornaLinkPadre(this.mEntityDestinazione, rigaSor);
            }

            // RigheFine writes the last group's note, and InFondo writes every stored note at
            // once; RigheInizio has already placed all of its notes.
            switch (this.posizioneNoteRiferimento)
            {
                case TipoPosizioneNote.RigheFine:
                    this.InserisciCommento(numeroDocumentoCommenti, dataDocumentoCommenti, codiceNumerazioneCommenti);
                    break;
                case TipoPosizioneNote.InFondo:
                    this.RegistraCommenti();
                    break;
            }
        }

        /// <summary>
        /// Converte la coda del documento
        /// </summary>
        public override void ConvertCoda()
        {
            // The tail is converted only by the base class.
            base.ConvertCoda();
        }
        #endregion
    }
}
