/*
 * Builds a packing list from an operational source document, either a customer order or a work
 * order, by copying header data and then creating one destination row per source row. Convert
 * reads two flags from the parameters, runs ConvertTesta unless only rows are wanted, always runs
 * ConvertRighe, and returns the destination entity held by ConverterBase. ConvertRighe fills each
 * new row and passes it to the inherited ConvertDettagliMovimentazione. RicalcoliRiga then
 * replaces the row's quantities with the source's outstanding quantity, and
 * AggiornaQuantitaDettagli applies the same rule to movement-detail rows. Parent links are
 * refreshed only after every row has been added.
 */
using System;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.Operativi;
using Pellarex.Vendite;
using System.Linq;

namespace Pellarex.Common
{
    /// <summary>
    /// The source and destination are stored by ConverterBase as mEntitySorgenteBase and
    /// mEntityDestinazioneBase and read back through the typed properties below; both constructors
    /// pass straight to the base.
    /// </summary>
    public class ConverterPackingList : ConverterBase
    {
        /// <summary>
        /// Se true, copia solo le righe da sorgente a destinazione.
        /// </summary>
        private bool soloRighe;

        /// <summary>
        /// True when AggiornaSoloRighe is false; unless it is set, ConvertTesta copies nothing from
        /// the source header or footer.
        /// </summary>
        private bool importaDatiTestaCodaDocumento;

        /// <summary>
        /// Inizializza le variabili d'istanza.
        /// </summary>
        public ConverterPackingList(OrdineDaClienteEntity entitySorgente, PackingListEntity entityDestinazione) :
            base(entitySorgente, entityDestinazione)
        {
        }

        /// <summary>
        /// For a work-order source, ConvertRighe casts each row to
        /// RigaDocumentoOrdineDiLavorazione, choosing that cast from the source TipoDocumento.
        /// </summary>
        public ConverterPackingList(Pellarex.Terzisti.OrdineDiLavorazioneEntity entitySorgente, PackingListEntity entityDestinazione) :
            base(entitySorgente, entityDestinazione)
        {
        }

        /// <summary>
        /// ConvertTesta and ConvertRighe read the source, whichever constructor supplied it,
        /// through this cast to DocumentoOperativoEntity.
        /// </summary>
        protected DocumentoOperativoEntity mEntitySorgenteOrdCliente
        {
            get { return (DocumentoOperativoEntity)this.mEntitySorgenteBase; }
        }

        protected PackingListEntity mEntityDestinazione
        {
            get { return (PackingListEntity)this.mEntityDestinazioneBase; }
        }

        /// <summary>
        /// Metodo di interfaccia che avvia la conversione.
        /// </summary>
        public PackingListEntity Convert(DataParameters param)
        {
            // Both entries are unboxed directly to bool, so each must hold a boolean Value.
            this.soloRighe = (bool)param["SoloRighe"].Value;
            // The flag is inverted here: AggiornaSoloRighe = true leaves
            // importaDatiTestaCodaDocumento false, so ConvertTesta changes nothing even when it is
            // called.
            this.importaDatiTestaCodaDocumento = !(bool)param["AggiornaSoloRighe"].Value;

            // Example: SoloRighe = false runs the header copy and then the rows; SoloRighe = true
            // skips ConvertTesta and only adds rows to the destination.
            if (!soloRighe)
            {
                this.ConvertTesta();
                this.ConvertRighe();
            }
            else
            {
                this.ConvertRighe();
            }

            return (PackingListEntity)this.mEntityDestinazioneBase;
        }

        /// <summary>
        /// Converte i dati di testata.
        /// </summary>
        public virtual void ConvertTesta()
        {
            if (importaDatiTestaCodaDocumento)
            {
                // IdAnagrafica is copied only while the destination has none (0); a counterparty
                // already on the packing list is kept.
                if (this.mEntityDestinazioneBase.IdAnagrafica == 0)
                {
                    //Serve per creare il valore vecchio prima di aggiornarlo
                    this.mEntityDestinazioneBase.IdAnagrafica = mEntitySorgenteOrdCliente.IdAnagrafica;
                }

                // The goods address and first carrier are always overwritten from the source
                // footer (CodaDocumento). The fields below are filled only when they are blank.
                this.mEntityDestinazione.IndirizzoMerce = this.mEntitySorgenteOrdCliente.CodaDocumento.IndirizzoMerce;
              
                this.mEntityDestinazione.Vettore1 = this.mEntitySorgenteOrdCliente.CodaDocumento.Vettore1;


                // Blank means null, empty or whitespace only, so a value already present on the
                // packing list is not replaced by the import.
                if (string.IsNullOrWhiteSpace(this.mEntityDestinazione.Aspetto))
                {
                    this.mEntityDestinazione.Aspetto = this.mEntitySorgenteOrdCliente.CodaDocumento.Aspetto;
                }

                if (string.IsNullOrWhiteSpace(this.mEntityDestinazione.RagioneSocialeSpedizione))
                {
                    this.mEntityDestinazione.RagioneSocialeSpedizione = this.mEntitySorgenteOrdCliente.CodaDocumento.RagioneSocialeSpedizione;
                }

                // The shipping street address comes only from customer-order sources, and for a
                // work order it is left as it is. Postcode, city, province and country below are
                // filled from either source type.
                if (this.mEntitySorgenteBase.TipoDocumento == Enum.TipologiaDocumento.OrdineDaCliente)
                {
                    if (string.IsNullOrWhiteSpace(this.mEntityDestinazione.IndirizzoSpedizione))
                    {
                        this.mEntityDestinazione.IndirizzoSpedizione = this.mEntitySorgenteOrdCliente.CodaDocumento.IndirizzoSpedizione;
                    }
                }
                if (string.IsNullOrWhiteSpace(this.mEntityDestinazione.CapSpedizione))
                {
                    this.mEntityDestinazione.CapSpedizione = this.mEntitySorgenteOrdCliente.CodaDocumento.CapSpedizione;
                }

                if (string.IsNullOrWhiteSpace(this.mEntityDestinazione.CittaSpedizione))
                {
                    this.mEntityDestinazione.CittaSpedizione = this.mEntitySorgenteOrdCliente.CodaDocumento.CittaSpedizione;
                }

                if (string.IsNullOrWhiteSpace(this.mEntityDestinazione.ProvinciaSpedizione))
                {
                    this.mEntityDestinazione.ProvinciaSpedizione = this.mEntitySorgenteOrdCliente.CodaDocumento.ProvinciaSpedizione;
                }

                if (string.IsNullOrWhiteSpace(this.mEntityDestinazione.NazioneSpedizione))
                {
                    this.mEntityDestinazione.NazioneSpedizione = this.mEntitySorgenteOrdCliente.CodaDocumento.NazioneSpedizione;
                }
            }
        }

        public override void ConvertRighe()
        {
            // First needs at least one source row; with none it throws before any destination row
            // is created.
            var firstOrdineDaClienteRow = this.mEntitySorgenteOrdCliente.GetRigheDocumento<RigaDocumentoOperativo>().First();
            int currentIdDocumento = firstOrdineDaClienteRow.IdDocumento;
            string currentNumeroDocumento = firstOrdineDaClienteRow.ImportatoreNumeroDocumento;
            DateTime currentDataDocumento = firstOrdineDaClienteRow.ImportatoreDataDocumento;
            string currentCodiceNumerazione = firstOrdineDaClienteRow.ImportatoreCodiceNumerazione;

            RigaDocumentoPackingList newRiga = null;

            // Each source row, note rows included, yields exactly one new row added to the packing
            // list.
            foreach (var rigaOrdCli in this.mEntitySorgenteOrdCliente.GetRigheDocumento<RigaDocumentoOperativo>())
            {
                if (currentIdDocumento != rigaOrdCli.IdDocumento)
                {
                    currentIdDocumento = rigaOrdCli.IdDocumento;
                }

                // The new row is created by the destination's row collection and added at once,
                // before any of its fields are set.
                newRiga = (RigaDocumentoPackingList)this.mEntityDestinazione.GetRigheDocumento<RigaDocumentoPackingList>().CreateRow();

                this.mEntityDestinazione.GetRigheDocumento<RigaDocumentoPackingList>().Add(newRiga);

                // A source row with IdRiga > 0 passes on its RigaCollegata, and one with IdRiga of
                // 0 or less gets -1. For note rows this value is later overwritten with the source
                // link whatever IdRiga is.
                if (rigaOrdCli.IdRiga > 0)
                {
                    newRiga.RigaCollegata = rigaOrdCli.RigaCollegata;
                }
                else
                {
                    newRiga.RigaCollegata = -1;
                }

                // Non-note rows copy the article, units, quantities, both cause/deposit pairs with
                // their flags, and the lot and serial settings. Note rows copy only the type,
                // description, link, counterparty, address and document reference.
                if (rigaOrdCli.TipoRiga != TipoRigaDocumento.Nota)
                {
                    newRiga.TipoRiga = rigaOrdCli.TipoRiga;
                    newRiga.Articolo = rigaOrdCli.Articolo;
                    newRiga.Descrizione = rigaOrdCli.Descrizione;
                    newRiga.UnitaMisura = rigaOrdCli.UnitaMisura;
                    newRiga.UnitaMisuraBase = rigaOrdCli.UnitaMisuraBase;
                    newRiga.Quantita = rigaOrdCli.Quantita;
                    newRiga.QuantitaBase = rigaOrdCli.QuantitaBase;
                    newRiga.FattoreConversione = rigaOrdCli.FattoreConversione;
                    newRiga.GestitoLotti = rigaOrdCli.GestitoLotti;
                    newRiga.GestitoMatricole = rigaOrdCli.GestitoMatricole;
                    newRiga.GestitoVarianti = rigaOrdCli.GestitoVarianti;
                    
                    newRiga.Causale1 = rigaOrdCli.Causale1;
                    newRiga.Causale1_FlagQtaDisponibile = rigaOrdCli.Causale1_FlagQtaDisponibile;
                    newRiga.Causale1_MovimentoAValore = rigaOrdCli.Causale1_MovimentoAValore;
                    newRiga.Causale1_MovimentoDaDepositoADeposito = rigaOrdCli.Causale1_MovimentoDaDepositoADeposito;
                    newRiga.Deposito1 = rigaOrdCli.Deposito1;
                    newRiga.Deposito1_GestisceUbicazioni = rigaOrdCli.Deposito1_GestisceUbicazioni;
                    newRiga.Deposito1_NumeroCoordinate = rigaOrdCli.Deposito1_NumeroCoordinate;
                    newRiga.Deposito1_UbicazioniFacoltative = rigaOrdCli.Deposito1_UbicazioniFacoltative;

                    newRiga.Causale2 = rigaOrdCli.Causale2;
                    newRiga.Causale2_FlagQtaDisponibile = rigaOrdCli.Causale2_FlagQtaDisponibile;
                    newRiga.Causale2_MovimentoDaDepositoADeposito = rigaOrdCli.Causale2_MovimentoDaDepositoADeposito;
                    newRiga.Deposito2 = rigaOrdCli.Deposito2;
                    newRiga.Deposito2_GestisceUbicazioni = rigaOrdCli.Deposito2_GestisceUbicazioni;
                    newRiga.Deposito2_NumeroCoordinate = rigaOrdCli.Deposito2_NumeroCoordinate;
                    newRiga.Deposito2_UbicazioniFacoltative = rigaOrdCli.Deposito2_UbicazioniFacoltative;

                    newRiga.GestitoLotti = rigaOrdCli.GestitoLotti;
                    newRiga.GestitoVarianti = rigaOrdCli.GestitoVarianti;
                    newRiga.NumeroVarianti = rigaOrdCli.NumeroVarianti;
                    newRiga.LottiAutomatici = rigaOrdCli.LottiAutomatici;
                    newRiga.LottiCaricoAutomatico = rigaOrdCli.LottiCaricoAutomatico;
                    newRiga.LottiScaricoAutomatico = rigaOrdCli.LottiScaricoAutomatico;
                    newRiga.GeneraCodiceLottoPreSalvataggio = rigaOrdCli.GeneraCodiceLottoPreSalvataggio;
                    newRiga.ClasseNumerazioneLotti = rigaOrdCli.ClasseNumerazioneLotti;

                    newRiga.GestitoMatricole = rigaOrdCli.GestitoMatricole;
                    newRiga.MatricoleAutomatiche = rigaOrdCli.MatricoleAutomatiche;
                    newRiga.MatricoleCaricoAutomatico = rigaOrdCli.MatricoleCaricoAutomatico;
                    newRiga.MatricoleScaricoAutomatico = rigaOrdCli.MatricoleScaricoAutomatico;
                    newRiga.GeneraCodiceMatricolaPreSalvataggio = rigaOrdCli.GeneraCodiceMatricolaPreSalvataggio;
                    newRiga.ClasseNumerazioneMatricole = rigaOrdCli.ClasseNumerazioneMatricole;

                    // The cast is chosen by the source TipoDocumento and throws if the row is not
                    // of that type. Work-order rows give no goods address or address label here,
                    // while customer-order rows give both.
                    if (this.mEntitySorgenteBase.TipoDocumento == Enum.TipologiaDocumento.OrdineLavorazione)
                    {
                        newRiga.IdAnagrafica = ((Terzisti.RigaDocumentoOrdineDiLavorazione)(object)rigaOrdCli).ImportatoreIdAnagrafica;
                        newRiga.RagioneSociale = ((Terzisti.RigaDocumentoOrdineDiLavorazione)(object)rigaOrdCli).ImportatoreRagioneSociale;
                        newRiga.Volume = ((Terzisti.RigaDocumentoOrdineDiLavorazione)(object)rigaOrdCli).ImportatoreVolume;
                        newRiga.CodTipologiaConfezione = ((Terzisti.RigaDocumentoOrdineDiLavorazione)(object)rigaOrdCli).ImportatoreConfezione;
                    }
                    else
                    {
                        newRiga.IdAnagrafica = ((RigaDocumentoOrdineDaCliente)(object)rigaOrdCli).ImportatoreIdAnagrafica;
                        newRiga.RagioneSociale = ((RigaDocumentoOrdineDaCliente)(object)rigaOrdCli).ImportatoreRagioneSociale;
                        newRiga.IndirizzoMerce = ((RigaDocumentoOrdineDaCliente)(object)rigaOrdCli).ImportatoreIndirizzoMerce;
                        newRiga.LabelIndirizzo = ((RigaDocumentoOrdineDaCliente)(object)rigaOrdCli).ImportatoreLabelIndirizzo;
                        newRiga.Volume = ((RigaDocumentoOrdineDaCliente)(object)rigaOrdCli).ImportatoreVolume;
                        newRiga.CodTipologiaConfezione = ((RigaDocumentoOrdineDaCliente)(object)rigaOrdCli).ImportatoreConfezione;
                    }
                    // NumeroDocumento and DataDocumento record the source document for each row
                    // and are taken from the row's Importatore fields, not from the source header.
                    newRiga.NumeroDocumento = rigaOrdCli.ImportatoreNumeroDocumento;
                    newRiga.DataDocumento = rigaOrdCli.ImportatoreDataDocumento;
                    newRiga.PesoLordo = rigaOrdCli.PesoLordo;
                    newRiga.PesoNetto = rigaOrdCli.PesoNetto;

                    // RigaImportata is set to true on every row, note or not.
                    newRiga.RigaImportata = true;
                }
                else
                {
                    newRiga.TipoRiga = rigaOrdCli.TipoRiga;
                    newRiga.Descrizione = rigaOrdCli.Descrizione;
                    newRiga.RigaImportata = true;
                    newRiga.RigaCollegata = rigaOrdCli.RigaCollegata;

                    // Unlike the non-note branch, work-order note rows do carry the goods address
                    // and its label.
                    if (this.mEntitySorgenteBase.TipoDocumento == Enum.TipologiaDocumento.OrdineLavorazione)
                    {
                        newRiga.IdAnagrafica = ((Terzisti.RigaDocumentoOrdineDiLavorazione)(object)rigaOrdCli).ImportatoreIdAnagrafica;
                        newRiga.RagioneSociale = ((Terzisti.RigaDocumentoOrdineDiLavorazione)(object)rigaOrdCli).ImportatoreRagioneSociale;
                        newRiga.IndirizzoMerce = ((Terzisti.RigaDocumentoOrdineDiLavorazione)(object)rigaOrdCli).ImportatoreIndirizzoMerce;
                        newRiga.LabelIndirizzo = ((Terzisti.RigaDocumentoOrdineDiLavorazione)(object)rigaOrdCli).ImportatoreLabelIndirizzo;
                    }
                    else
                    {
                        newRiga.IdAnagrafica = ((RigaDocumentoOrdineDaCliente)(object)rigaOrdCli).ImportatoreIdAnagrafica;
                        newRiga.RagioneSociale = ((RigaDocumentoOrdineDaCliente)(object)rigaOrdCli).ImportatoreRagioneSociale;
                        newRiga.IndirizzoMerce = ((RigaDocumentoOrdineDaCliente)(object)rigaOrdCli).ImportatoreIndirizzoMerce;
                        newRiga.LabelIndirizzo = ((RigaDocumentoOrdineDaCliente)(object)rigaOrdCli).ImportatoreLabelIndirizzo;
                    }
                    newRiga.NumeroDocumento = rigaOrdCli.ImportatoreNumeroDocumento;
                    newRiga.DataDocumento = rigaOrdCli.ImportatoreDataDocumento;
                }
                // After the details are converted, RicalcoliRiga replaces the Quantita and
                // QuantitaBase copied above for non-note rows.
                ConvertDettagliMovimentazione(newRiga, rigaOrdCli);
                this.RicalcoliRiga(newRiga, rigaOrdCli);
            }

            var righeOrdineDaCliente = this.mEntitySorgenteOrdCliente.GetRigheDocumento<RigaDocumentoOperativo>();
            // This runs after the loop, once every destination row exists. Each source row that
            // points to a parent (RigaCollegata > 0) is passed to AggiornaLinkPadre together with
            // the destination entity.
            var righeCollegate = righeOrdineDaCliente.Where(a => a.RigaCollegata > 0);
            foreach (var row in righeCollegate)
            {
                this.AggiornaLinkPadre(mEntityDestinazione, row);
            }
        }

        /// <summary>
        /// Sets a new detail row to the source row's outstanding quantity, not its ordered
        /// quantity. Example: QuantitaDaEvadere 4 with FattoreConversione 12 gives QtaDettaglio 4
        /// and QtaDettaglioBase 48 after ArrotondaQuantita. riga must be a RigaDocumentoOperativo
        /// or the cast throws.
        /// </summary>
        protected override void AggiornaQuantitaDettagli(RigaDocumentoBase riga, RigaDettaglioMovimentazioneBase nuovaRigheDettaglioMovimentazione)
        {
            nuovaRigheDettaglioMovimentazione.QtaDettaglio = ((RigaDocumentoOperativo)(object)riga).QuantitaDaEvadere;
            nuovaRigheDettaglioMovimentazione.QtaDettaglioBase = ProdottiBase.ArrotondaQuantita(((RigaDocumentoOperativo)(object)riga).QuantitaDaEvadere * riga.FattoreConversione); 
        }

        /// <summary>
        /// Non-note rows get Quantita = QuantitaDaEvadere and QuantitaBase =
        /// ArrotondaQuantita(QuantitaDaEvadere × the source FattoreConversione). For example, 2.5
        /// outstanding with factor 6 gives 15. Note rows are left unchanged.
        /// </summary>
        protected void RicalcoliRiga(RigaDocumentoPackingList rigaDest, RigaDocumentoOperativo riga)
        {
            if (riga.TipoRiga != TipoRigaDocumento.Nota)
            {
                rigaDest.Quantita = riga.QuantitaDaEvadere;
                rigaDest.QuantitaBase = ProdottiBase.ArrotondaQuantita(riga.QuantitaDaEvadere * riga.FattoreConversione);
            }

        }
    }
}
