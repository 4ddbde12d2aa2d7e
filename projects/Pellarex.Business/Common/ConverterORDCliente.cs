/*
 * Turns an OffertaDiVendita, an OrdineDaCliente or a DDTRicevutoDaCliente entity into an
 * OrdineDaCliente entity, building on ConverterDocumentoVendita. Convert applies the parameters,
 * then runs header, rows, tail and transport rows in that order, or only the rows when soloRighe
 * is set. The DDTRicevutoDaCliente constructor sets crossArea, which makes ConvertRighe copy a
 * fixed list of row fields instead of CopiaRigaEntity and makes ConvertCoda copy only the two note
 * fields. ConvertRighe also treats each run of source rows with the same IdDocumento as one source
 * document and places a reference comment for it according to posizioneNoteRiferimento.
 */
namespace Pellarex.Common
{
    using System;
    using System.Linq;
    using Pellarex.Acquisti;
    using Pellarex.Enum;
    using Pellarex.EstroAF;
    using Pellarex.EstroAF.Core;
    using Pellarex.Magazzino;
    using Pellarex.Operativi;
    using Pellarex.Vendite;

    /// <summary>
    /// The converter ORD cliente.
    /// </summary>
    public class ConverterORDCliente : ConverterDocumentoVendita
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ConverterORDCliente"/> class.
        /// </summary>
        /// <param name="entitySorgente">The entity sorgente.</param>
        /// <param name="entityDestinazione">The entity destinazione.</param>
        public ConverterORDCliente(OffertaDiVenditaEntity entitySorgente, OrdineDaClienteEntity entityDestinazione)
            : base(entitySorgente, entityDestinazione)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ConverterORDCliente"/> class.
        /// </summary>
        /// <param name="entitySorgente">The entity sorgente.</param>
        /// <param name="entityDestinazione">The entity destinazione.</param>
        public ConverterORDCliente(OrdineDaClienteEntity entitySorgente, OrdineDaClienteEntity entityDestinazione)
            : base(entitySorgente, entityDestinazione)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ConverterORDCliente"/> class.
        /// </summary>
        /// <param name="entitySorgente">The entity sorgente.</param>
        /// <param name="entityDestinazione">The entity destinazione.</param>
        public ConverterORDCliente(DDTRicevutoDaClienteEntity entitySorgente, OrdineDaClienteEntity entityDestinazione)
            : base(entitySorgente, entityDestinazione)
        {
            // Only this constructor sets crossArea, so only DDTRicevutoDaCliente sources take the
            // cross-area paths in ConvertRighe and ConvertCoda.
            this.crossArea = true;
        }

        /// <summary>
        /// Converter: Conversione dell'entity.
        /// </summary>
        /// <param name="param">
        /// The param.
        /// </param>
        /// <returns>
        /// Ritorna la nuova entity destinazione convertita.
        /// </returns>
        public OrdineDaClienteEntity Convert(DataParameters param)
        {
            // Runs before any conversion step, so the steps below see the settings taken from
            // param.
            this.SetParametriCoverter(param);

            // testo solo le righe e converto le righe, anche se la testa è in errore.
            if (!this.soloRighe)
            {
                // Header first, then rows, tail and transport rows; the steps all write into the
                // same destination entity.
                this.ConvertTesta();
                this.ConvertRighe();
                this.ConvertCoda();
                this.ConvertRigheTrasporto();
                if (this.mImportaCampiNCPCrossArea)
                {
                    // The tail extension fields are converted only when mImportaCampiNCPCrossArea
                    // is set, the same flag that enables the row extension copy in ConvertRighe.
                    this.ConvertCodaExtension();
                }
            }
            else
            {
                // In rows-only mode the destination header and tail are left as they are.
                this.ConvertRighe();
            }

            return (OrdineDaClienteEntity)this.mEntityDestinazione;
        }

        /// <summary>
        /// Converte A L_ OFF C_ ORD.
        /// </summary>
        public override void ConvertTesta()
        {
            base.ConvertTesta();
            // TipologiaFatturazione is copied only when header and tail data are imported and the
            // source is itself a customer order.
            if (this.importaDatiTestaCodaDocumento && this.mEntitySorgente.TipoDocumento == TipologiaDocumento.OrdineDaCliente)
            {
                this.mEntityDestinazioneVendita.TipologiaFatturazione = this.mEntitySorgenteVendita.TipologiaFatturazione;
            }
        }

        /// <summary>
        /// Converte A L_ OFF C_ ORD.
        /// </summary>
        public override void ConvertRighe()
        {
            base.ConvertRighe();
            // First() throws InvalidOperationException when the source has no rows, so this method
            // needs at least one source row.
            RigaDocumentoOperativo firstRow = ((DocumentoCommonEntity)this.mEntitySorgente).GetRigheDocumento<RigaDocumentoOperativo>().First();
            int idDocument = firstRow.IdDocumento;
            string preNumeroDocumento = firstRow.ImportatoreNumeroDocumento;
            DateTime preDataDocumento = firstRow.ImportatoreDataDocumento;
            string preCodiceNumerazione = firstRow.ImportatoreCodiceNumerazione;

            // Handles the first source document before the loop: InFondo stores its comment for
            // the end, RigheInizio inserts it now so it comes before its rows, and Nessuna waits
            // until the rows of that document have been added.
            switch (this.posizioneNoteRiferimento)
            {
                case TipoPosizioneNote.InFondo:
                    this.MemorizzaCommento(preNumeroDocumento, preDataDocumento, preCodiceNumerazione);
                    break;
                case TipoPosizioneNote.RigheInizio:
                    this.InserisciCommento(preNumeroDocumento, preDataDocumento, preCodiceNumerazione);
                    break;
            }

            RigaDocumentoOrdineDaCliente newRow = null;
            foreach (RigaDocumentoOperativo row in ((DocumentoCommonEntity)this.mEntitySorgente).GetRigheDocumento<RigaDocumentoOperativo>())
            {
                // A change of IdDocumento starts a new group, so with source rows from documents
                // 5, 5, 8, at the first row of 8 Nessuna inserts the comment for 5 after its rows
                // and then tracks 8's values, InFondo stores 8's comment, and RigheInizio inserts
                // 8's comment before its rows. Rows 5, 8, 5 would make three groups.
                if (idDocument != row.IdDocumento)
                {
                    switch (this.posizioneNoteRiferimento)
                    {
                        case TipoPosizioneNote.Nessuna:
                            this.InserisciCommento(preNumeroDocumento, preDataDocumento, preCodiceNumerazione);
                            preNumeroDocumento = row.ImportatoreNumeroDocumento;
                            preDataDocumento = row.ImportatoreDataDocumento;
                            preCodiceNumerazione = row.ImportatoreCodiceNumerazione;
                            break;
                        case TipoPosizioneNote.InFondo:
                            this.MemorizzaCommento(row.ImportatoreNumeroDocumento, row.ImportatoreDataDocumento, row.ImportatoreCodiceNumerazione);
                            break;
                        case TipoPosizioneNote.RigheInizio:
                            this.InserisciCommento(row.ImportatoreNumeroDocumento, row.ImportatoreDataDocumento, row.ImportatoreCodiceNumerazione);
                            break;
                    }

                    idDocument = row.IdDocumento;
                }

                // The new row is created and added to the destination before the link updates
                // below, which receive it together with the source row.
                newRow = (RigaDocumentoOrdineDaCliente)this.mEntityDestinazione.GetRigheDocumento<RigaDocumentoOrdineDaCliente>().CreateRow();
                this.mEntityDestinazione.GetRigheDocumento<RigaDocumentoOrdineDaCliente>().Add(newRow);
                this.AggiornaLinkRigaMovimentoCdcCollegato(row, newRow);
                this.AggiornaLinkRigaMovimentoCommessaCollegato(row, newRow);
                this.AggiornaLinkRigaMovimentoCdcDettagliCollegato(row, newRow);
                // RigaCollegata is carried over only for source rows with a positive IdRiga.
                if (row.IdRiga > 0)
                {
                    newRow.RigaCollegata = row.RigaCollegata;
                }

                // Outside cross-area mode, note rows go through CopiaRigaNota and every other row
                // through CopiaRigaEntity.
                if (!this.crossArea)
                {
                    if (row.TipoRiga != TipoRigaDocumento.Nota)
                    {
                        this.CopiaRigaEntity(newRow, row);
                    }
                    else
                    {
                        this.CopiaRigaNota(newRow, row);
                    }
                }
                else if (row.TipoRiga == TipoRigaDocumento.Nota)
                {
                    this.CopiaRigaNota(newRow, row);
                }
                else
                {
                    // Cross-area copy: the listed fields are taken from the source row, while
                    // RigaChiusa and RigaChiusaManuale are reset to false and RigaImportata is set
                    // to true.
                    newRow.TipoRiga = row.TipoRiga;
                    newRow.Articolo = row.Articolo;
                    newRow.Descrizione = row.Descrizione;
                    newRow.UnitaMisura = row.UnitaMisura;
                    newRow.UnitaMisuraBase = row.UnitaMisuraBase;
                    newRow.IdRevisioneSemilavorato = row.IdRevisioneSemilavorato;
                    newRow.Causale1 = row.Causale1;
                    newRow.Deposito1 = row.Deposito1;
                    newRow.Causale1_FlagQtaDisponibile = row.Causale1_FlagQtaDisponibile;
                    newRow.Causale1_MovimentoDaDepositoADeposito = row.Causale1_MovimentoDaDepositoADeposito;
                    newRow.Causale1_MovimentoAValore = row.Causale1_MovimentoAValore;
                    newRow.FattoreConversione = row.FattoreConversione;
                    newRow.Quantita = row.Quantita;
                    // QuantitaBase is recomputed, not copied: for example Quantita 3 with
                    // FattoreConversione 12 gives 36, then rounded by
                    // ProdottiBase.ArrotondaQuantita.
                    newRow.QuantitaBase = ProdottiBase.ArrotondaQuantita(row.Quantita * row.FattoreConversione);
                    newRow.ValoreUnitario = row.ValoreUnitario;
                    newRow.Sconto1 = row.Sconto1;
                    newRow.Sconto2 = row.Sconto2;
                    newRow.Sconto3 = row.Sconto3;
                    newRow.Sconto4 = row.Sconto4;
                    newRow.Iva = row.Iva;
                    newRow.ContoContabile = row.ContoContabile;
                    newRow.NumeroColli = row.NumeroColli;
                    newRow.PesoNetto = row.PesoNetto;
                    newRow.PesoLordo = row.PesoLordo;
                    newRow.Cubaggio = row.Cubaggio;
                    newRow.NonStampa = row.NonStampa;
                    newRow.RigaChiusa = false;
                    newRow.RigaChiusaManuale = false;
                    newRow.RigaImportata = true;
                    newRow.IsRigaDiMagazzino = row.IsRigaDiMagazzino;
                    newRow.PercentualeEsenzioneConai = row.PercentualeEsenzioneConai;
                    newRow.ImportoContributoConaiTONEURO = row.ImportoContributoConaiTONEURO;
                    newRow.ImportoConai = row.ImportoConai;
                    newRow.ImportoConaiVB = row.ImportoConaiVB;
                    newRow.QuantitaConai = row.QuantitaConai;
                    newRow.GestitoLotti = row.GestitoLotti;
                    newRow.GestitoMatricole = row.GestitoMatricole;
                    newRow.IsContributoRAEE = row.IsContributoRAEE;
                    newRow.Commessa = row.Commessa;
                    newRow.Sottocommessa = row.Sottocommessa;
                    newRow.CentroDiCosto = row.CentroDiCosto;
                    newRow.Sottocentro = row.Sottocentro;
                    newRow.UnitaBusiness = row.UnitaBusiness;
                    newRow.LineaProdotto = row.LineaProdotto;
                    // An analytic movement is flagged only when the row carries a Commessa or a
                    // CentroDiCosto; a null or empty value leaves the flag false.
                    newRow.GeneraMovimentoAnaliticoCom = !String.IsNullOrEmpty(row.Commessa);
                    newRow.GeneraMovimentoAnaliticoCDC = !String.IsNullOrEmpty(row.CentroDiCosto);

                    // Extension values are copied only when the cross-area extension flag is set
                    // and both rows have extensions, and only for fields whose name the
                    // destination row also defines.
                    if (this.mImportaCampiNCPCrossArea && newRow.Extensions != null && row.Extensions != null)
                    {
                        foreach (FieldColumnInfo extensioinField in row.Extensions.Definitions)
                        {
                            if (newRow.Extensions.Contains(extensioinField.Name))
                            {
                                newRow.Extensions[extensioinField.Name] = row.Extensions[extensioinField.Name];
                            }
                        }
                    }
                }

                // After the copy, every row gets its movement details, agent details and
                // recalculation; agent totals are updated only outside cross-area mode.
                this.ConvertDettagliMovimentazione(newRow, row);
                this.AssegnaDettagliAgenti(row.IdDocumento, row.IdRiga);
                this.AggiornaIdRigaDettaglioAgenti(newRow, row.IdDocumento, row.IdRiga);
                this.RicalcoliRiga(newRow, row);
                if (!this.crossArea)
                {
                    this.AggiornaDettaglioAgenti(newRow);
                    this.mEntityDestinazioneVendita.CalcolaTotaliProvvigioniSconti(newRow, ((DocumentoOperativoEntity)this.mEntityDestinazioneVendita).DettaglioAgentiEDI);
                }
            }

            // The expense rows are added only once all source rows have been converted.
            this.AggiungiRigheSpeseMovimentoCdcDettagliCollegato();
            this.AggiungiRigheSpeseMovimentoCommessaCollegato();

            // A second pass over source rows that have RigaCollegata runs after every destination
            // row exists, so AggiornaLinkPadre works on the complete destination row set.
            foreach (RigaDocumentoOperativo row in ((DocumentoCommonEntity)this.mEntitySorgente).GetRigheDocumento<RigaDocumentoOperativo>().Where(a => a.RigaCollegata > 0))
            {
                this.AggiornaLinkPadre(this.mEntityDestinazione, row);
            }

            // The loop never emits the Nessuna comment for the last group, so it is inserted here;
            // InFondo writes all stored comments at the end, and RigheInizio has already inserted
            // each one.
            switch (this.posizioneNoteRiferimento)
            {
                case TipoPosizioneNote.Nessuna:
                    this.InserisciCommento(preNumeroDocumento, preDataDocumento, preCodiceNumerazione);
                    break;
                case TipoPosizioneNote.InFondo:
                    this.RegistraCommenti();
                    break;
                case TipoPosizioneNote.RigheInizio:
                    break;
            }
        }

        /// <summary>
        /// Converte A L_ OFF C_ ORD.
        /// </summary>
        public override void ConvertCoda()
        {
            // In cross-area mode only NoteTesta and NoteCoda are taken from the source tail.
            if (this.crossArea)
            {
                this.mEntityDestinazione.CodaDocumento.NoteTesta = this.mEntitySorgente.CodaDocumento.NoteTesta;
                this.mEntityDestinazione.CodaDocumento.NoteCoda = this.mEntitySorgente.CodaDocumento.NoteCoda;
            }
            else
            {
                base.ConvertCoda();
            }
        }
    }
}
