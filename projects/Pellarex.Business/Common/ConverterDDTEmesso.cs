/*
 * Builds an issued DDT (DDTEmessoEntity) from either a customer order or a DDT received from a
 * customer, on top of the shared sales-document converter. Convert first calls
 * SetParametriCoverter with the parameters, then runs the header, row, tail and transport-row
 * steps, or only the row step when soloRighe is set. A source received from a customer turns on
 * crossArea, which skips tail and transport rows and makes rows copy field by field. Rows may come
 * from several source documents, and a reference comment to each one is placed according to
 * posizioneNoteRiferimento. Links to other rows and to cost-centre and job movements are rebuilt
 * once all rows exist.
 */
using System;
using System.Data;
using System.Linq;
using Pellarex.Enum;
using Pellarex.Anagrafiche;
using Pellarex.Vendite;
using Pellarex.Operativi;
using Pellarex.Acquisti;

namespace Pellarex.Common
{
    /// <summary>
    /// Converter whose target is always an issued DDT, with sources limited to the two types
    /// accepted by its constructors.
    /// </summary>
    public class ConverterDDTEmesso : ConverterDocumentoVendita
    {
        /// <summary>
        /// An order source leaves crossArea at the value the base class gives it.
        /// </summary>
        public ConverterDDTEmesso(OrdineDaClienteEntity entitySorgente, DDTEmessoEntity entityDestinazione)
            : base(entitySorgente, entityDestinazione)
        { }

        /// <summary>
        /// A DDT received from a customer is treated as a cross-area source.
        /// </summary>
        public ConverterDDTEmesso(DDTRicevutoDaClienteEntity entitySorgente, DDTEmessoEntity entityDestinazione)
            : base(entitySorgente, entityDestinazione)
        {
            // With crossArea on, Convert skips ConvertCoda and ConvertRigheTrasporto, ConvertTesta
            // skips its own header copy, and rows use the explicit field copy instead of
            // CopiaRigaEntity.
            crossArea = true;
        }

        /// <summary>
        /// Returns the same destination entity passed to the constructor, filled in place.
        /// </summary>
        public DDTEmessoEntity Convert(EstroAF.DataParameters param)
        {
            SetParametriCoverter(param);
            // When soloRighe is set, only rows are appended, and the header and tail of the
            // destination stay as they are.
            if (!soloRighe)
            {
                ConvertTesta();
                ConvertRighe();
                if (!crossArea)
                {
                    ConvertCoda();
                    ConvertRigheTrasporto();
                }
                else
                {
                    // Cross-area tail fields are copied only through the extension step, and only
                    // when mImportaCampiNCPCrossArea is set.
                    if (mImportaCampiNCPCrossArea)
                        ConvertCodaExtension();
                }
            }
            else
            {
                ConvertRighe();
            }

            return (DDTEmessoEntity)mEntityDestinazione;
        }

        /// <summary>
        /// After the base header copy, this adds the warehouse causal, deposit and, for orders, the
        /// billing fields, but only for same-area conversions with header import enabled.
        /// </summary>
        public override void ConvertTesta()
        {
            base.ConvertTesta();

            if (importaDatiTestaCodaDocumento && !crossArea)
            {
                mEntityDestinazione.CausaleMagazzino = mEntitySorgente.CausaleMagazzino;
                // The EDI causal is applied only when the source has one, so an existing
                // destination value is not replaced by null.
                if (mEntitySorgente.CausaleMagazzinoEDI != null)
                    mEntityDestinazione.SetCausaleMagazzinoTesta(mEntitySorgente.CausaleMagazzinoEDI, true);
                mEntityDestinazione.Deposito = mEntitySorgente.Deposito;

                // Billing type and prepaid document type are copied only when the source is a
                // customer order.
                if (mEntitySorgente.TipoDocumento == TipologiaDocumento.OrdineDaCliente)
                {
                    mEntityDestinazioneVendita.TipologiaFatturazione = mEntitySorgenteVendita.TipologiaFatturazione;
                    mEntityDestinazioneVendita.TipoDocumentoPrepagati = mEntitySorgenteVendita.TipoDocumentoPrepagati;
                }
            }
        }

        #region ConvertRighe

        public override void ConvertRighe()
        {
            base.ConvertRighe();
            // First() throws when the source has no rows, so at least one source row is required.
            RigaDocumentoOperativo firstRow = mEntitySorgente.GetRigheDocumento<RigaDocumentoOperativo>().First();

            // docPrec tracks which source document the loop is in, so a reference comment is
            // emitted once per document; rows from documents 10, 10, 12 trigger a switch only at
            // the third row.
            int docPrec = firstRow.IdDocumento;
            string numeroDocumento = firstRow.ImportatoreNumeroDocumento;
            DateTime dataDocumento = firstRow.ImportatoreDataDocumento;
            string codiceNumerazione = firstRow.ImportatoreCodiceNumerazione;

            // Before the loop, InFondo stores the first document's reference for RegistraCommenti
            // at the end, and RigheInizio writes it as a row ahead of the first copied row.
            switch (posizioneNoteRiferimento)
            {
                case TipoPosizioneNote.InFondo:
                    MemorizzaCommento(numeroDocumento, dataDocumento, codiceNumerazione);
                    break;

                case TipoPosizioneNote.RigheInizio:
                    InserisciCommento(numeroDocumento, dataDocumento, codiceNumerazione);
                    break;
            }

            RigaDocumentoDDTEmesso newRow = null;
            foreach (RigaDocumentoOperativo riga in mEntitySorgente.GetRigheDocumento<RigaDocumentoOperativo>())
            {
                if (docPrec != riga.IdDocumento)
                {
                    // RigheFine writes the comment of the document just finished, then keeps the
                    // new document's reference; the last one is written after the loop.
                    switch (posizioneNoteRiferimento)
                    {
                        case TipoPosizioneNote.RigheFine:
                            InserisciCommento(numeroDocumento, dataDocumento, codiceNumerazione);
                            numeroDocumento = riga.ImportatoreNumeroDocumento;
                            dataDocumento = riga.ImportatoreDataDocumento;
                            codiceNumerazione = riga.ImportatoreCodiceNumerazione;
                            break;

                        case TipoPosizioneNote.InFondo:
                            MemorizzaCommento(riga.ImportatoreNumeroDocumento, riga.ImportatoreDataDocumento, riga.ImportatoreCodiceNumerazione);
                            break;

                        case TipoPosizioneNote.RigheInizio:
                            InserisciCommento(riga.ImportatoreNumeroDocumento, riga.ImportatoreDataDocumento, riga.ImportatoreCodiceNumerazione);
                            break;
                    }
                    docPrec = riga.IdDocumento;
                }

                // The row is created by the destination's row collection and then added to it, so
                // it is already in the document while its fields are set below.
                newRow = (RigaDocumentoDDTEmesso)mEntityDestinazione.GetRigheDocumento<RigaDocumentoDDTEmesso>().CreateRow();
                mEntityDestinazione.GetRigheDocumento<RigaDocumentoDDTEmesso>().Add(newRow);

                AggiornaLinkRigaMovimentoCdcCollegato(riga, newRow);
                AggiornaLinkRigaMovimentoCommessaCollegato(riga, newRow);
                AggiornaLinkRigaMovimentoCdcDettagliCollegato(riga, newRow);

                // Source rows with IdRiga 0 or less get RigaCollegata -1 instead of the source
                // link.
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
                    if (!crossArea)
                    {
                        CopiaRigaEntity(newRow, riga);
                    }
                    else
                    {
                        #region Copia campi
                        // Causal and deposit come from the destination header, not from the source
                        // row, so every cross-area row uses the header's warehouse movement.
                        newRow.TipoRiga = riga.TipoRiga;
                        newRow.Articolo = riga.Articolo;
                        newRow.Descrizione = riga.Descrizione;
                        newRow.UnitaMisura = riga.UnitaMisura;
                        newRow.Causale1 = mEntityDestinazione.CausaleMagazzino;
                        newRow.Deposito1 = mEntityDestinazione.Deposito;
                        mEntityDestinazione.SetCausale1Magazzino(newRow, mEntityDestinazione.CausaleMagazzinoEDI);
                        newRow.FattoreConversione = riga.FattoreConversione;
                        newRow.Quantita = riga.Quantita;
                        // Base quantity is already in base units, so it is copied from the source
                        // row and then rounded.
                        newRow.QuantitaBase = ProdottiBase.ArrotondaQuantita(riga.QuantitaBase);
                        newRow.ValoreUnitario = riga.ValoreUnitario;
                        newRow.Sconto1 = riga.Sconto1;
                        newRow.Sconto2 = riga.Sconto2;
                        newRow.Sconto3 = riga.Sconto3;
                        newRow.Sconto4 = riga.Sconto4;
                        newRow.Iva = riga.Iva;
                        newRow.ContoContabile = riga.ContoContabile;
                        newRow.NumeroColli = riga.NumeroColli;
                        newRow.PesoNetto = riga.PesoNetto;
                        newRow.PesoLordo = riga.PesoLordo;
                        newRow.Cubaggio = riga.Cubaggio;
                        newRow.NonStampa = riga.NonStampa;
                        // Imported rows always start open, with no manual close, and flagged as
                        // imported.
                        newRow.RigaChiusa = false;
                        newRow.RigaChiusaManuale = false;
                        newRow.RigaImportata = true;
                        newRow.IsRigaDiMagazzino = riga.IsRigaDiMagazzino;
                        newRow.PercentualeEsenzioneConai = riga.PercentualeEsenzioneConai;
                        newRow.ImportoContributoConaiTONEURO = riga.ImportoContributoConaiTONEURO;
                        newRow.ImportoConai = riga.ImportoConai;
                        newRow.ImportoConaiVB = riga.ImportoConaiVB;
                        newRow.QuantitaConai = riga.QuantitaConai;
                        newRow.GestitoLotti = riga.GestitoLotti;
                        newRow.GestitoMatricole = riga.GestitoMatricole;
                        newRow.IsContributoRAEE = riga.IsContributoRAEE;
                        newRow.Commessa = riga.Commessa;
                        newRow.Sottocommessa = riga.Sottocommessa;
                        newRow.CentroDiCosto = riga.CentroDiCosto;
                        newRow.Sottocentro = riga.Sottocentro;
                        newRow.UnitaBusiness = riga.UnitaBusiness;
                        newRow.LineaProdotto = riga.LineaProdotto;
                        // Analytic movements are flagged only when a job or cost centre is filled;
                        // an empty string counts as missing.
                        newRow.GeneraMovimentoAnaliticoCom = !string.IsNullOrEmpty(riga.Commessa);
                        newRow.GeneraMovimentoAnaliticoCDC = !string.IsNullOrEmpty(riga.CentroDiCosto);

                        // Only extension fields defined on the source and also present on the new
                        // row are copied, and unknown names are skipped.
                        if (mImportaCampiNCPCrossArea && newRow.Extensions != null && riga.Extensions != null)
                        {
                            foreach (EstroAF.Core.FieldColumnInfo fieldInfo in riga.Extensions.Definitions)
                            {
                                if (newRow.Extensions.Contains(fieldInfo.Name))
                                {
                                    newRow.Extensions[fieldInfo.Name] = riga.Extensions[fieldInfo.Name];
                                }
                            }
                        }
                        #endregion
                    }
                }
                else
                {
                    // Note rows only take the note content through CopiaRigaNota.
                    CopiaRigaNota(newRow, riga);
                }
                // These steps run for every row, note rows included: movement details, agent
                // details keyed by source document and row id, then row recalculation.
                ConvertDettagliMovimentazione(newRow, riga);
                AssegnaDettagliAgenti(riga.IdDocumento, riga.IdRiga);
                AggiornaIdRigaDettaglioAgenti(newRow, riga.IdDocumento, riga.IdRiga);
                RicalcoliRiga(newRow, riga);

                // Agent details and commission totals are updated per row only for same-area
                // conversions.
                if (!crossArea)
                {
                    AggiornaDettaglioAgenti(newRow);
                    mEntityDestinazioneVendita.CalcolaTotaliProvvigioniSconti(newRow, mEntityDestinazioneVendita.DettaglioAgentiEDI);
                }

            }
			
			// Expense rows tied to linked cost-centre and job movements are added after all source
			// rows are copied.
			AggiungiRigheSpeseMovimentoCdcDettagliCollegato();
			AggiungiRigheSpeseMovimentoCommessaCollegato();
			
            // Parent links are fixed in a second pass so that each linked row's parent already
            // exists in the destination.
            foreach (RigaDocumentoOperativo riga in mEntitySorgente.GetRigheDocumento<RigaDocumentoOperativo>().Where(a => a.RigaCollegata > 0))
            {
                AggiornaLinkPadre(mEntityDestinazione, riga);
            }

            // RigheFine writes the last document's comment, and InFondo writes all stored comments
            // together at the end.
            switch (posizioneNoteRiferimento)
            {
                case TipoPosizioneNote.RigheFine:
                    InserisciCommento(numeroDocumento, dataDocumento, codiceNumerazione);
                    break;

                case TipoPosizioneNote.InFondo:
                    RegistraCommenti();
                    break;
            }
        }
        #endregion

        /// <summary>
        /// Adds nothing to the base tail conversion; Convert calls it only for same-area sources.
        /// </summary>
        public override void ConvertCoda()
        {
            base.ConvertCoda();
        }
    }
}
