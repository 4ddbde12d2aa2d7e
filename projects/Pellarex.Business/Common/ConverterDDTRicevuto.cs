/*
 * Converts a supplier order or a lavorazione order into a received DDT on top of the purchase
 * converter. Convert applies the parameters, then runs head, rows, tail and transport rows in that
 * order, or only the rows in soloRighe mode. The row loop creates one destination row per source
 * row and places reference notes by posizioneNoteRiferimento. It carries over cost-centre, job and
 * parcel links, and resolves parent links once every row exists.
 */
using System;
using System.Linq;

using Pellarex.EstroAF;
using Pellarex.Enum;
using Pellarex.Operativi;
using Pellarex.Vendite;
using Pellarex.Terzisti;
using Pellarex.Acquisti;
using Pellarex.Common;

namespace Pellarex.Common
{
    public class ConverterDDTRicevuto : ConverterDocumentoAcquisto
    {
        public ConverterDDTRicevuto(OrdineAFornitoreEntity entitySorgente, DDTRicevutoEntity entityDestinazione) : base(entitySorgente, entityDestinazione)
        {
        }

        public ConverterDDTRicevuto(OrdineDiLavorazioneEntity entitySorgente, DDTRicevutoEntity entityDestinazione) : base(entitySorgente, entityDestinazione)
        {
        }

        public DDTRicevutoEntity Convert(DataParameters param)
        {
            SetParametriCoverter(param);
            if (!soloRighe)
            {
                // The head goes first, because the base ConvertTesta creates the destination
                // parcel data that AggiornaLinkRigaParcella adds rows to.
                ConvertTesta();
                ConvertRighe();
                ConvertCoda();
                ConvertRigheTrasporto();
            }
            else
                ConvertRighe();

            return (DDTRicevutoEntity)mEntityDestinazione;
        } 

        public override void ConvertTesta()
        {
            base.ConvertTesta();
            // Runs after the base purchase head conversion. The warehouse reason and deposit are
            // copied from the source head only when head and tail data import is enabled.
            if (importaDatiTestaCodaDocumento)
            {
                mEntityDestinazione.CausaleMagazzino = mEntitySorgente.CausaleMagazzino;
                mEntityDestinazione.SetCausaleMagazzinoTesta(mEntitySorgente.CausaleMagazzinoEDI, true);
                mEntityDestinazione.Deposito = mEntitySorgente.Deposito;
            }
        } 

        public override void ConvertRighe()
        {
            // First throws when the source has no rows, so at least one is required. That row
            // seeds the document id and the first reference note.
            RigaDocumentoOperativo rigaOrigine = mEntitySorgente.GetRigheDocumento<RigaDocumentoOperativo>().First();
            Int32 idDoc = rigaOrigine.IdDocumento;
        
            String noteDocNum = rigaOrigine.ImportatoreNumeroDocumento;
            DateTime noteDocData = rigaOrigine.ImportatoreDataDocumento;
            String noteNumerazione = rigaOrigine.ImportatoreCodiceNumerazione;
           
            switch (posizioneNoteRiferimento)
            {
                case TipoPosizioneNote.InFondo:
                    MemorizzaCommento(noteDocNum, noteDocData, noteNumerazione);
                    break;
                case TipoPosizioneNote.RigheInizio:
                    InserisciCommento(noteDocNum, noteDocData, noteNumerazione);
                    break;
            }

            RigaDocumentoDDTRicevuto rigadest = null;

            // Each time IdDocumento changes, notes are handled as in ConverterDDTEmessoAFornitore.
            // RigheInizio inserts a note before the new document's rows, RigheFine inserts one
            // after the previous document's rows, and InFondo collects them for the end.
            foreach (RigaDocumentoOperativo riga in mEntitySorgente.GetRigheDocumento<RigaDocumentoOperativo>())
            {
                 if (idDoc != riga.IdDocumento)
                 {
                     switch (posizioneNoteRiferimento)
                     {
                         case TipoPosizioneNote.RigheFine:
                             InserisciCommento(noteDocNum, noteDocData, noteNumerazione);
                             noteDocNum = riga.ImportatoreNumeroDocumento;
                             noteDocData = riga.ImportatoreDataDocumento;
                             noteNumerazione = riga.ImportatoreCodiceNumerazione;
                             break;
                         case TipoPosizioneNote.InFondo:
                             MemorizzaCommento(riga.ImportatoreNumeroDocumento, riga.ImportatoreDataDocumento, riga.ImportatoreCodiceNumerazione);
                             break;
                         case TipoPosizioneNote.RigheInizio:
                             InserisciCommento(riga.ImportatoreNumeroDocumento, riga.ImportatoreDataDocumento, riga.ImportatoreCodiceNumerazione);
                             break;
                     }
                     idDoc = riga.IdDocumento;
                 }

                rigadest = (RigaDocumentoDDTRicevuto)((DocumentoCommonEntity)mEntityDestinazione).GetRigheDocumento<RigaDocumentoDDTRicevuto>().CreateRow();
                ((DocumentoCommonEntity)mEntityDestinazione).GetRigheDocumento<RigaDocumentoDDTRicevuto>().Add(rigadest);

                AggiornaLinkRigaMovimentoCdcCollegato(riga, rigadest);
                AggiornaLinkRigaMovimentoCommessaCollegato(riga, rigadest);
                AggiornaLinkRigaMovimentoCdcDettagliCollegato(riga, rigadest);
                
                // Copies the parcel rows linked to this source row and points them to the new row;
                // nothing happens in cross-area conversions.
                AggiornaLinkRigaParcella(riga, rigadest);

                // The parent link is copied only for source rows with a positive IdRiga.
                if (riga.IdRiga > 0)
                    rigadest.RigaCollegata = riga.RigaCollegata;

                // Non-note rows go through CopiaRigaEntity. For a supplier order source, it can
                // replace the unit value with one derived from the evaded value.
                if (riga.TipoRiga != TipoRigaDocumento.Nota)
                    CopiaRigaEntity(rigadest, riga);
                else
                    CopiaRigaNota(rigadest, riga);

                RicalcoliRiga(rigadest, riga);
                ConvertDettagliMovimentazione(rigadest, riga);
            }
           
            AggiungiRigheSpeseMovimentoCdcDettagliCollegato();
            AggiungiRigheSpeseMovimentoCommessaCollegato();
            foreach (RigaDocumentoOperativo riga in mEntitySorgente.GetRigheDocumento<RigaDocumentoOperativo>().Where(a => a.RigaCollegata > 0))
                AggiornaLinkPadre(mEntityDestinazione, riga);

            // Closes the notes: RigheFine inserts the last source document's note, and InFondo
            // writes all the stored notes.
            switch (posizioneNoteRiferimento)
            {
                case TipoPosizioneNote.RigheFine:
                    InserisciCommento(noteDocNum, noteDocData, noteNumerazione);
                    break;
                case TipoPosizioneNote.InFondo:
                    RegistraCommenti();
                    break;
            }
        } 

        public override void ConvertCoda()
        {
           base.ConvertCoda();
        }
    } 
} 
