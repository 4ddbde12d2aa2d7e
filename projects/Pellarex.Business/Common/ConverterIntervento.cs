/*
 * Converts a customer order or an issued delivery note into an intervention document. Convert
 * applies the parameters, then runs ConvertTesta, ConvertRighe and, unless crossArea is set,
 * ConvertCoda; with soloRighe set only ConvertRighe runs. ConvertRighe copies each source row with
 * its movement and fulfilment details, places a reference comment for each source document
 * according to the note position, and re-links parent rows once all destination rows exist.
 */
#region Converter Intervento
#region
using System;
using System.Linq;

using Pellarex.Enum;
using Pellarex.Vendite;
using Pellarex.Common;
using Pellarex.Operativi;
using Pellarex.EstroAF;
#endregion

namespace Pellarex.Common
{
    /// <summary>
    /// Oggetto per la conversione da un documento ad un altro.
    /// </summary>
    public class ConverterIntervento : ConverterDocumentoVendita
    {
        #region Methods

        /// <summary>
        /// Both constructors pass straight to the base and differ only in the accepted source type.
        /// </summary>
        public ConverterIntervento(OrdineDaClienteEntity entitySorgente, InterventoEntity entityDestinazione)
            : base(entitySorgente, entityDestinazione)
        {
        }

        public ConverterIntervento(DDTEmessoEntity entitySorgente, InterventoEntity entityDestinazione)
            : base(entitySorgente, entityDestinazione)
        {
        }

        /// <summary>
        /// soloRighe and crossArea are read only after SetParametriCoverter has run.
        /// </summary>
        public InterventoEntity Convert(DataParameters param)
        {
            SetParametriCoverter(param);
            if (!this.soloRighe)
            {
                ConvertTesta();
                ConvertRighe();
                if (!this.crossArea)
                {
                    ConvertCoda();
                }
            }
            else
            {
                ConvertRighe();
            }
            return (InterventoEntity)mEntityDestinazione;
        }

        public override void ConvertTesta()
        {
            base.ConvertTesta();
            // Header data is copied only when importing header and footer data is enabled and the
            // conversion is not cross-area.
            if (this.importaDatiTestaCodaDocumento && !this.crossArea)
            {
                this.mEntityDestinazione.CausaleMagazzino = this.mEntitySorgente.CausaleMagazzino;
                // The EDI warehouse causale is applied only when the source has one.
                if (this.mEntitySorgente.CausaleMagazzinoEDI != null)
                    this.mEntityDestinazione.SetCausaleMagazzinoTesta(this.mEntitySorgente.CausaleMagazzinoEDI, true);
                this.mEntityDestinazione.Deposito = this.mEntitySorgente.Deposito;
                // Billing type and prepaid document type are carried over only from a
                // final-balance customer order.
                if (this.mEntitySorgente.TipoDocumento == TipologiaDocumento.OrdineClienteConsuntivo)
                {
                    this.mEntityDestinazioneVendita.TipologiaFatturazione = this.mEntitySorgenteVendita.TipologiaFatturazione;
                    this.mEntityDestinazioneVendita.TipoDocumentoPrepagati = this.mEntitySorgenteVendita.TipoDocumentoPrepagati;
                }
            }
        }

        public override void ConvertRighe()
        {
            base.ConvertRighe();

            // First() throws when the source has no rows, so at least one row is required.
            var rigaDoc = mEntitySorgente.GetRigheDocumento<RigaDocumentoOperativo>().First();
            var _lastIdDoc = (int)rigaDoc.IdDocumento;

            string _lastNumeroDoc = rigaDoc.ImportatoreNumeroDocumento;
            DateTime _lastData = rigaDoc.ImportatoreDataDocumento;
            string _lastCodNum = rigaDoc.ImportatoreCodiceNumerazione;
            // Before any row, the first source document's comment is stored for the end or
            // inserted at the top; the RigheFine case waits until its rows are done.
            switch (this.posizioneNoteRiferimento)
            {
                case TipoPosizioneNote.InFondo:
                    {
                        this.MemorizzaCommento(_lastNumeroDoc, _lastData, _lastCodNum);
                        break;
                    }
                case TipoPosizioneNote.RigheInizio:
                    {
                        this.InserisciCommento(_lastNumeroDoc, _lastData, _lastCodNum);
                        break;
                    }
            }

            RigaDocumentoIntervento newRow = null;
            foreach (RigaDocumentoOperativo riga in mEntitySorgente.GetRigheDocumento<RigaDocumentoOperativo>())
            {
                // A change of IdDocumento marks the start of another merged source document. With
                // RigheFine and documents A and B the result is: rows of A, comment A, rows of B,
                // comment B.
                if (_lastIdDoc != riga.IdDocumento)
                {
                    switch (this.posizioneNoteRiferimento)
                    {
                        case TipoPosizioneNote.RigheFine:
                            {
                                InserisciCommento(_lastNumeroDoc, _lastData, _lastCodNum);
                                _lastNumeroDoc = riga.ImportatoreNumeroDocumento;
                                _lastData = riga.ImportatoreDataDocumento;
                                _lastCodNum = riga.ImportatoreCodiceNumerazione;
                                break;
                            }
                        case TipoPosizioneNote.InFondo:
                            {
                                MemorizzaCommento(riga.ImportatoreNumeroDocumento, riga.ImportatoreDataDocumento, riga.ImportatoreCodiceNumerazione);
                                break;
                            }
                        case TipoPosizioneNote.RigheInizio:
                            {
                                InserisciCommento(riga.ImportatoreNumeroDocumento, riga.ImportatoreDataDocumento, riga.ImportatoreCodiceNumerazione);
                                break;
                            }
                    }

                    _lastIdDoc = riga.IdDocumento;
                }

                // The new row is added to the destination before links, copying and details are
                // applied to it.
                newRow = (RigaDocumentoIntervento)mEntityDestinazione.GetRigheDocumento<RigaDocumentoIntervento>().CreateRow();
                mEntityDestinazione.GetRigheDocumento<RigaDocumentoIntervento>().Add(newRow);
                AggiornaLinkRigaMovimentoCdcCollegato(riga, newRow);
                AggiornaLinkRigaMovimentoCommessaCollegato(riga, newRow);
                AggiornaLinkRigaMovimentoCdcDettagliCollegato(riga, newRow);
                // Rows without a positive IdRiga get RigaCollegata -1.
                if (riga.IdRiga > 0)
                {
                    newRow.RigaCollegata = riga.RigaCollegata;
                }
                else
                {
                    newRow.RigaCollegata = -1;
                }

                if (riga.TipoRiga != TipoRigaDocumento.Nota)
                {
                    CopiaRigaEntity(newRow, riga);
                    // Rows taken from an issued delivery note are not marked as warehouse rows.
                    if (this.mEntitySorgente.TipoDocumento == TipologiaDocumento.DDTEmesso)
                    {
                        newRow.IsRigaDiMagazzino = false;
                    }
                }
                else
                {
                    CopiaRigaNota(newRow, riga);
                }

                // Movement and fulfilment details are copied before the row is recalculated.
                ConvertDettagliMovimentazione(newRow, (RigaDocumentoBase)riga);
                RicalcoliRiga(newRow, riga);

            }

            AggiungiRigheSpeseMovimentoCdcDettagliCollegato();
            AggiungiRigheSpeseMovimentoCommessaCollegato();
            // Parent links are rewritten only after every row and fulfilment detail exists in the
            // destination, and only for source rows that have a parent.
            foreach (RigaDocumentoOperativo riga in from righe in mEntitySorgente.GetRigheDocumento<RigaDocumentoOperativo>() where righe.RigaCollegata > 0 select righe)
            {
                base.AggiornaLinkPadre(this.mEntityDestinazione, riga);
            }
            // Closes the last document's RigheFine comment or writes all comments stored for the
            // end.
            switch (this.posizioneNoteRiferimento)
            {
                case TipoPosizioneNote.RigheFine:
                    {
                        InserisciCommento(_lastNumeroDoc, _lastData, _lastCodNum);
                        break;
                    }
                case TipoPosizioneNote.InFondo:
                    {
                        RegistraCommenti();
                        break;
                    }
            }
        }

        public override void ConvertCoda()
        {
            // Reference and shipping addresses are copied only when the source id is positive, so
            // a destination value is not cleared.
            if (mEntitySorgenteVendita.CodaDocumento.IdAnagraficaRiferimento > 0)
            {
                mEntityDestinazioneVendita.CodaDocumento.IdAnagraficaRiferimento = mEntitySorgenteVendita.CodaDocumento.IdAnagraficaRiferimento;
            }
            if (mEntitySorgenteVendita.CodaDocumento.IdAnagraficaSpedizione > 0)
            {
                mEntityDestinazioneVendita.CodaDocumento.IdAnagraficaSpedizione = mEntitySorgenteVendita.CodaDocumento.IdAnagraficaSpedizione;
            }
            // Header notes are copied only when the destination has none, while their print flag
            // is always copied.
            if (string.IsNullOrWhiteSpace(mEntityDestinazione.CodaDocumento.NoteTesta))
            {
                mEntityDestinazione.CodaDocumento.NoteTesta = mEntitySorgente.CodaDocumento.NoteTesta;
            }
            mEntityDestinazione.CodaDocumento.StampaNoteTesta = mEntitySorgente.CodaDocumento.StampaNoteTesta;
            // Copies each source extension value into the destination column with the same name;
            // if either side has no extensions, nothing is copied.
            if (mEntityDestinazione.CodaDocumento.Extensions != null)
            {
                if (mEntitySorgente.CodaDocumento.Extensions != null)
                {
                    foreach (var Column in mEntitySorgente.CodaDocumento.Extensions.Definitions)
                    {
                        if (mEntityDestinazione.CodaDocumento.Extensions.Contains(Column.Name))
                        {
                            mEntityDestinazione.CodaDocumento.Extensions[Column.Name] = mEntitySorgente.CodaDocumento.Extensions[Column.Name];
                        }
                    }
                }
            }
        }

        #endregion
    } 
    #endregion
}
