/*
 * Builds a DDT emesso a fornitore from a lavorazione order or a customer order. Convert applies
 * the parameters first. It then either runs the head, the rows and, when mImportaCampiNCPCrossArea
 * is set, the extension fields, or in soloRighe mode runs the rows followed by the tail's note and
 * extension fields. ConvertRighe walks the source rows in order and creates one destination row
 * for each. It places reference notes according to posizioneNoteRiferimento. ConvertTesta copies
 * only the extension values whose names exist on both entities.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.Enum;
using Pellarex.Operativi;
using Pellarex.Vendite;
using Pellarex.Terzisti;
using Pellarex.Acquisti;
using Pellarex.Common;

namespace Pellarex.Common
{
    public class ConverterDDTEmessoAFornitore : ConverterDocumentoVendita
    {
        public ConverterDDTEmessoAFornitore(OrdineDiLavorazioneEntity entitySorgente, DDTEmessoAFornitoreEntity entityDestinazione) : base(entitySorgente, entityDestinazione)
        {
            // Both constructors mark the conversion as cross-area, which ConvertTesta tests before
            // it copies extension fields.
            crossArea = true;
        }

        public ConverterDDTEmessoAFornitore(OrdineDaClienteEntity entitySorgente, DDTEmessoAFornitoreEntity entityDestinazione) : base(entitySorgente, entityDestinazione)
        {
            crossArea = true;
        }

        public DDTEmessoAFornitoreEntity Convert(DataParameters param)
        {
            // Applied before soloRighe and the other converter flags are read below.
            SetParametriCoverter(param);

            if (!soloRighe)
            {
                ConvertTesta();
                ConvertRighe();
                // Outside soloRighe mode, the tail's extension fields are converted only with the
                // cross-area import flag; in soloRighe mode they are always converted, together
                // with the tail notes.
                if (mImportaCampiNCPCrossArea)
                    ConvertCodaExtension();
            }
            else
            {
                ConvertRighe();
                ConvertCodaNote();
                ConvertCodaExtension();
            }

            return (DDTEmessoAFornitoreEntity)mEntityDestinazione;
        } 


        public override void ConvertRighe()
        {
            // The source must have at least one row, because First throws on an empty sequence.
            // That first row's document id and its importer number, date and numbering seed the
            // reference note for the first source document.
            Int32 idDoc = mEntitySorgente.GetRigheDocumento<RigaDocumentoOperativo>().First().IdDocumento;
            String noteDocNum = mEntitySorgente.GetRigheDocumento<RigaDocumentoOperativo>().FirstOrDefault().ImportatoreNumeroDocumento;
            DateTime noteDocData = mEntitySorgente.GetRigheDocumento<RigaDocumentoOperativo>().FirstOrDefault().ImportatoreDataDocumento;
            String noteNumerazione = mEntitySorgente.GetRigheDocumento<RigaDocumentoOperativo>().FirstOrDefault().ImportatoreCodiceNumerazione;
            // Before any row is created, InFondo stores the note for the end and RigheInizio
            // inserts it ahead of the first row; RigheFine waits until that document's rows are
            // done.
            switch (posizioneNoteRiferimento)
            {
                case TipoPosizioneNote.InFondo:
                    MemorizzaCommento(noteDocNum, noteDocData, noteNumerazione);
                    break;
                case TipoPosizioneNote.RigheInizio:
                    InserisciCommento(noteDocNum, noteDocData, noteNumerazione);
                    break;
            }

            RigaDocumentoDDTEmessoAFornitore rigadest = null;

            foreach (RigaDocumentoOperativo riga in mEntitySorgente.GetRigheDocumento<RigaDocumentoOperativo>())
            {
                // A change of IdDocumento means the rows now come from another source document.
                // For rows from documents 10, 10 and 12, RigheInizio gives note 10, row, row, note
                // 12, row. RigheFine gives row, row, note 10, row, and then note 12 after the
                // loop.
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
                            MemorizzaCommento(riga.ImportatoreNumeroDocumento,riga.ImportatoreDataDocumento, riga.ImportatoreCodiceNumerazione);
                            break;
                        case TipoPosizioneNote.RigheInizio:
                            InserisciCommento(riga.ImportatoreNumeroDocumento, riga.ImportatoreDataDocumento, riga.ImportatoreCodiceNumerazione);
                            break;
                    }
                    // Updated in every mode, so later rows from the same document do not trigger
                    // the note again.
                    idDoc = riga.IdDocumento;
                }

                // Every source row, notes included, produces exactly one new destination row,
                // which is added before it is filled.
                rigadest = (RigaDocumentoDDTEmessoAFornitore)((DocumentoVenditaEntity)mEntityDestinazione).GetRigheDocumento<RigaDocumentoDDTEmessoAFornitore>().CreateRow();
                ((DocumentoVenditaEntity)mEntityDestinazione).GetRigheDocumento<RigaDocumentoDDTEmessoAFornitore>().Add(rigadest);

                AggiornaLinkRigaMovimentoCdcCollegato(riga, rigadest);
                AggiornaLinkRigaMovimentoCommessaCollegato(riga, rigadest);
                AggiornaLinkRigaMovimentoCdcDettagliCollegato(riga, rigadest);

                if (riga.TipoRiga != TipoRigaDocumento.Nota)
                {
                    // Row identity, numbering, delivery dates, evaded and to-evade quantities, the
                    // parent link and NonStampa are not copied. The dates are set below from the
                    // destination head, and the parent links by AggiornaLinkPadre after the loop.
                    List<String> listaEscludi = new List<String>() { "IdDocumento", "IdRiga", "NumeroRiga", "DataPresConsegnaRichiesta", "DataPresConsegnaConfermata", "DataConsegna", "QuantitaEvasa", "QuantitaDaEvadere", "RigaCollegata", "NonStampa" };
                    EntityMapper.Copy(riga, rigadest, listaEscludi);
                    ((RigaDocumentoOperativo)rigadest).ChiudiRigaCollegata = false;
                    rigadest.RigaImportata = true;
                    // Cost, descriptive and text rows get no warehouse reasons or deposits. Other
                    // rows take them from the destination head, and Deposito1 falls back to the
                    // head deposit only when the source row has none.
                    if(rigadest.TipoRiga != TipoRigaDocumento.Costo && rigadest.TipoRiga != TipoRigaDocumento.Descrittiva && rigadest.TipoRiga != TipoRigaDocumento.Testo)
                    {
                        rigadest.Causale1 = ((DocumentoCommonEntity)mEntityDestinazione).CausaleMagazzino;
                        rigadest.Causale2 = ((DocumentoCommonEntity)mEntityDestinazione).CausaleMagazzinoEDI.Causale2;
                        if (String.IsNullOrWhiteSpace(riga.Deposito1))
                            rigadest.Deposito1 = ((DocumentoCommonEntity)mEntityDestinazione).Deposito;
                        rigadest.Deposito2 = ((DocumentoCommonEntity)mEntityDestinazione).CausaleMagazzinoEDI.Deposito2;
                    }

                    // The head delivery dates are written to the row only when they are set.
                    if (!mEntityDestinazione.DataPresConsConfermata.IsNullDate())
                        ((RigaDocumentoOperativo)rigadest).DataPresConsegnaConfermata = mEntityDestinazione.DataPresConsConfermata;
                    if (!mEntityDestinazione.DataPresConsRichiesta.IsNullDate())
                        ((RigaDocumentoOperativo)rigadest).DataPresConsegnaRichiesta = mEntityDestinazione.DataPresConsRichiesta;
                }
                else
                    CopiaRigaNota(rigadest, riga);

                RicalcoliRiga(rigadest, riga);
                ConvertDettagliMovimentazione(rigadest, riga);
            }

            AggiungiRigheSpeseMovimentoCdcDettagliCollegato();
            AggiungiRigheSpeseMovimentoCommessaCollegato();
            // Runs after every destination row exists, for the source rows whose RigaCollegata is
            // positive.
            foreach (RigaDocumentoOperativo riga in mEntitySorgente.GetRigheDocumento<RigaDocumentoOperativo>().Where(a => a.RigaCollegata > 0))
                AggiornaLinkPadre(mEntityDestinazione, riga);

            // Closing step: RigheFine inserts the note of the last source document, and InFondo
            // writes every note stored during the loop.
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

        public override void ConvertTesta()
        {
            // Does not call the base head conversion and copies only extension values, matched by
            // column name. Names the destination lacks are skipped.
            if (crossArea && mImportaCampiNCPCrossArea && mEntityDestinazione.Extensions != null && mEntitySorgente.Extensions != null)
            {
                foreach (FieldColumnInfo column in mEntitySorgente.Extensions.Definitions)
                {
                    if (mEntityDestinazione.Extensions.Contains(column.Name))
                        mEntityDestinazione.Extensions[column.Name] = mEntitySorgente.Extensions[column.Name];
                }
            }
        } 
    } 
}
