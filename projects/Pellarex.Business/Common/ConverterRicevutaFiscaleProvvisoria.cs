/*
 * Turns a customer order into a provisional fiscal receipt on top of ConverterDocumentoVendita.
 * Convert calls SetParametriCoverter and then header, rows and tail, or only rows when soloRighe
 * is set; no transport-row step runs here. The header is the plain base conversion. ConvertRighe
 * runs the base row step, then rebuilds each source row with reference notes per originating
 * document, agent details and commission totals, and restores parent links in a final pass.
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
    /// Converter che si occupa di convertire un Documento da Vendita di tipo Ordine ricevuto a Ricevuta Fiscale provvisoria
    /// </summary>
    public class ConverterRicevutaFiscaleProvvisoria : ConverterDocumentoVendita
    {

        #region Costruttore

        /// <summary>
        /// Costruttore per la conversione da OrdineDaClienteEntity a RicevutaFiscaleProvvisoriaEntity
        /// </summary>
        /// <param name="entitySorgente">Documento sorgente</param>
        /// <param name="entityDestinazione">Documento destinazione</param>
        public ConverterRicevutaFiscaleProvvisoria(OrdineDaClienteEntity entitySorgente, RicevutaFiscaleProvvisoriaEntity entityDestinazione)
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
        public RicevutaFiscaleProvvisoriaEntity Convert(DataParameters param)
        {
            // Runs before any step; soloRighe, crossArea and posizioneNoteRiferimento read later
            // are base-class fields.
            SetParametriCoverter(param);
            // soloRighe true converts rows only, leaving header and tail alone.
            if (!this.soloRighe)
            {
                ConvertTesta();
                ConvertRighe();
                // The tail is the last step; Convert calls no transport-row conversion here.
                ConvertCoda();
            }
            else
            {
                ConvertRighe();
            }
            return (RicevutaFiscaleProvvisoriaEntity)mEntityDestinazione;
        }

        /// <summary>
        /// Converte la testata del documento
        /// </summary>
        public override void ConvertTesta()
        {
            // No header data beyond the base conversion is set here.
            base.ConvertTesta();
        }

        /// <summary>
        /// Converte le righe del documento
        /// </summary>
        public override void ConvertRighe()
        {
            // The base row step runs before the rows below are added.
            base.ConvertRighe();

            // LINQ First throws when the order has no rows. The first row's document id and its
            // import number, date and numbering code start the tracking of the current originating
            // document.
            RigaDocumentoOperativo first = ((DocumentoOperativoEntity)this.mEntitySorgente).GetRigheDocumento<RigaDocumentoOperativo>().First();
            int idDocumentoCommenti = first.IdDocumento;
            string numeroDocumentoCommenti = first.ImportatoreNumeroDocumento;
            DateTime dataDocumentoCommenti = first.ImportatoreDataDocumento;
            string codiceNumerazioneCommenti = first.ImportatoreCodiceNumerazione;
            // RigheInizio places the first note ahead of all rows, and InFondo keeps it for
            // RegistraCommenti; RigheFine acts only when a group ends.
            switch (this.posizioneNoteRiferimento)
            {
                case TipoPosizioneNote.InFondo:
                    this.MemorizzaCommento(numeroDocumentoCommenti, dataDocumentoCommenti, codiceNumerazioneCommenti);
                    break;
                case TipoPosizioneNote.RigheInizio:
                    this.InserisciCommento(numeroDocumentoCommenti, dataDocumentoCommenti, codiceNumerazioneCommenti);
                    break;
            }

            RigaDocumentoRicevutaFiscaleProvvisoria rigaDoc = null;
            foreach (RigaDocumentoOperativo rigaSor in ((DocumentoOperativoEntity)this.mEntitySorgente).GetRigheDocumento<RigaDocumentoOperativo>())
            {
                // A new group starts whenever IdDocumento differs from the previous row's. With
                // ids 3, 6, 6, RigheInizio yields note 3, row, note 6, row, row, and RigheFine
                // yields row, note 3, row, row, note 6. Ids 3, 6, 3 make three groups.
                if (idDocumentoCommenti != rigaSor.IdDocumento)
                {
                    switch (this.posizioneNoteRiferimento)
                    {
                        // The note for the finished group is inserted before the tracked values
                        // switch to the new row; the call after the loop uses them for the last
                        // group.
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
                // The row is created and added to the destination first, and the calls below fill
                // it in place.
                rigaDoc = (RigaDocumentoRicevutaFiscaleProvvisoria)((DocumentoOperativoEntity)mEntityDestinazione).GetRigheDocumento<RigaDocumentoRicevutaFiscaleProvvisoria>().CreateRow();
                ((DocumentoOperativoEntity)mEntityDestinazione).GetRigheDocumento<RigaDocumentoRicevutaFiscaleProvvisoria>().Add(rigaDoc);

                AggiornaLinkRigaMovimentoCdcCollegato(rigaSor, rigaDoc);
                AggiornaLinkRigaMovimentoCommessaCollegato(rigaSor, rigaDoc);
                AggiornaLinkRigaMovimentoCdcDettagliCollegato(rigaSor, rigaDoc);

                if (rigaSor.IdRiga > 0)
                    rigaDoc.RigaCollegata = rigaSor.RigaCollegata;

                // With crossArea every source row becomes a note row; otherwise Nota rows stay
                // notes and the rest are copied as full entities.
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

                // Movement details are converted before agent handling and recalculation.
                ConvertDettagliMovimentazione(rigaDoc, rigaSor);

                // Agent details are selected by source document id and row id, then pointed at the
                // new destination row.
                AssegnaDettagliAgenti(rigaSor.IdDocumento, rigaSor.IdRiga);
                AggiornaIdRigaDettaglioAgenti(rigaDoc, rigaSor.IdDocumento, rigaSor.IdRiga);

                // Recalculation runs once agent details are attached and before commission totals.
                RicalcoliRiga(rigaDoc, rigaSor);

                // Only outside crossArea are agent details refreshed and commissions and discounts
                // totalled against the destination's agent detail collection.
                if (!crossArea)
                {
                    AggiornaDettaglioAgenti(rigaDoc);
                    mEntityDestinazioneVendita.CalcolaTotaliProvvigioniSconti(rigaDoc, ((DocumentoOperativoEntity)mEntityDestinazioneVendita).DettaglioAgentiEDI);
                }
            }

            // Runs once, after all source rows are converted.
            this.AggiungiRigheSpeseMovimentoCdcDettagliCollegato();
            this.AggiungiRigheSpeseMovimentoCommessaCollegato();

            // Parent links are updated in a second pass for rows with RigaCollegata above zero,
            // when all destination rows already exist.
            foreach (RigaDocumentoOperativo rigaSor in ((DocumentoOperativoEntity)this.mEntitySorgente).GetRigheDocumento<RigaDocumentoOperativo>().Where(a => a.RigaCollegata > 0))
            {
                this.AggiornaLinkPadre(this.mEntityDestinazione, rigaSor);
            }

            // RigheFine writes the note for the last group, and InFondo writes every stored note
            // at once.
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
            // The tail comes only from the base conversion.
            base.ConvertCoda();
        }
        #endregion
    }
}
