/*
 * Drives the editing screen for customer orders on top of the shared sales-document manager. It
 * sets up browsers and filters on init and adjusts visible columns and read-only fields after load
 * or a change of document properties. It blocks edits and deletes on rows already sent to
 * production, reprices rows when delivery dates change and rounds quantities up to the customer's
 * ordering multiple. It chooses the save operations and runs transformation into other documents
 * through modal views. It also generates or closes production orders for the current row. Most
 * members read the shared order through Entity and the selected row through
 * RigheDocumento.CurrentItem, and OnAllowAction decides which of the actions handled by OnAction
 * are enabled.
 */
using Pellarex.Analitica;
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Factories;
using Pellarex.Operativi;
using Pellarex.Produzione;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Pellarex.Vendite
{
    /// <summary>
    /// Screen manager for customer orders; the base class drives the events and this class adds
    /// order-specific rules through its overrides.
    /// </summary>
    public class OrdineDaClienteManager : DocumentoVenditaManager
    {
        /// <summary>
        /// Fixed name handed to the base manager for the document-properties view.
        /// </summary>
        protected override string GetViewNameProprietaDocumento
        {
            get { return "ProprietaOrdineDaCliente"; }

        }

        /// <summary>
        /// Fixed report item name handed to the base manager for printing orders.
        /// </summary>
        protected override string GetItemNameStampa
        {
            get { return "RptStampaOrdiniCliente"; }

        }
        /// <summary>
        /// Fixed name handed to the base manager for the customer master-data view.
        /// </summary>
        protected override string GetViewNameAnagrafica
        {
            get { return "AnagraficaClienti"; }

        }

        /// <summary>
        /// Rows built here are of the order-specific type, which the edit, delete and production
        /// handlers below cast CurrentItem to.
        /// </summary>
        protected override RigaDocumentoVendita CreateRiga()
        {
            return new RigaDocumentoOrdineDaCliente();
        }

        #region Properties

        /// <summary>
        /// Combo for the prepaid document type; OnInit adds the Prepagato value to its hidden
        /// values.
        /// </summary>
        public ComboControlDescriptor TipoDocumentoPrepagati { get; protected set; }
        /// <summary>
        /// Code control for the prepaid service column of the rows; OnInit gives it its view and
        /// browser filter.
        /// </summary>
        public CodeControlDescriptor RigheDocumento_ServizioPrepagato { get; protected set; }
        #endregion

        public OrdineDaClienteManager() : base()
        {

        }

        /// <summary>
        /// Hides the base Entity with a typed view of mEntity; the direct cast throws
        /// InvalidCastException if mEntity holds another entity type.
        /// </summary>
        public new OrdineDaClienteEntity Entity
        {
            get
            {
                return (OrdineDaClienteEntity)this.mEntity;
            }
        }

        #region SlaveFiltering

        /// <summary>
        /// Limits the prepaid service browser to services whose TipoServizioPrepagato equals the
        /// Prepagato enum value, compared as an int.
        /// </summary>
        private void RigheDocumento_ServizioPrepagato_BrowserFilter(BrowserFilterArg filters)
        {
            filters.Filters.Add(new DataParameter("TipoServizioPrepagato", "TipoServizioPrepagato", null, DataType.Int, Operator.Equal, (int)Pellarex.Enum.TipoServizioPrepagato.Prepagato));
        }
        #endregion

        /// <summary>
        /// Limits the document class browser to the year of the registration date; with no entity
        /// loaded no filter is added and every year is listed.
        /// </summary>
        private void CodClasse_BrowserFilter(BrowserFilterArg filters)
        {
            if (this.Entity != null)
            {
                filters.Filters.Add(
                    new DataParameter("Anno", "Anno", null, DataType.Int,
                    Operator.Equal, this.Entity.DataRegistrazione.Year));
            }
        }

        #region OnEvents

        /// <summary>
        /// Runs three independent checks that all write CancelMessage, so a later matching check
        /// replaces the message set by an earlier one. For example, a fully produced order row that
        /// is also checked by the lock setting ends with the second message.
        /// </summary>
        protected override void RigheDocumento_BeforeDataEdit(BeforeDataEditArg args)
        {
            base.RigheDocumento_BeforeDataEdit(args);
            RigaDocumentoOrdineDaCliente dc = args.CurrentItem as RigaDocumentoOrdineDaCliente;
            // With the lock setting on, any produced quantity blocks every property except
            // RigaChiusaManuale, so the user can still close the row by hand.
            if (dc.QtaProdotta > 0 && this.Entity.Impostazioni.BloccaModificaRigaOrdineProdotta)
            {
                if (args.Property != "RigaChiusaManuale")
                {
                    args.CancelMessage =
                          new TextItem("Impossibile modificare, la riga {0} è stata importata in un Ordine di Produzione",
                             -1, new string[] { dc.NumeroRiga.ToString() });
                }
            }
            // Applies even with the lock setting off: a row with 10 ordered and 10 produced cannot
            // change article, quantity or units, while 6 of 10 produced passes this check.
            if (dc.QtaProdotta > 0 && dc.QtaProdotta == dc.Quantita)
            {
                if (args.Property == "Articolo" || args.Property == "FattoreConversione" || args.Property == "Quantita" || args.Property == "QuantitaBase" || args.Property == "UnitaMisuraBase" || args.Property == "UnitaMisura")
                {
                    args.CancelMessage = new TextItem("Campo non editabile: alla riga potrebbe essere stata forzata la chiusura in produzione", -1);
                }

            }
            // Rows of a framework order (OrdineQuadro) cannot be closed manually.
            if (this.Entity.ProprietaVenditaEDI.OrdineQuadro && args.Property == "RigaChiusaManuale")
            {
                args.CancelMessage = new TextItem("Campo non editabile: la riga {0} appartiene ad un ordine quadro", -1,
                    new string[] { dc.NumeroRiga.ToString() });
            }


        }
        /// <summary>
        /// Deletion uses the same produced-quantity rule and message as editing; with the lock
        /// setting off, produced rows pass this check.
        /// </summary>
        protected override void RigheDocumento_BeforeDelete(BeforeDeleteArg arg)
        {
            base.RigheDocumento_BeforeDelete(arg);
            RigaDocumentoOrdineDaCliente dc = arg.CurrentItem as RigaDocumentoOrdineDaCliente;
            if (dc.QtaProdotta > 0 && this.Entity.Impostazioni.BloccaModificaRigaOrdineProdotta)
            {
                arg.CancelMessage =
                     new TextItem("Impossibile modificare, la riga {0} è stata importata in un Ordine di Produzione",
                        -1, new string[] { dc.NumeroRiga.ToString() });
            }
        }

        /// <summary>
        /// Runs after base initialization, then points the class browser at its view and year
        /// filter and sets up the prepaid service browser.
        /// </summary>
        public override void OnInit()
        {
            base.OnInit();

            this.CodClasse.BrowserFilter = CodClasse_BrowserFilter;
            this.CodClasse.ViewName = "CodClasseOrdiniAttivi";


            RigheDocumento_ServizioPrepagato.ViewName = "AnagraficaServizi";
            RigheDocumento_ServizioPrepagato.BrowserFilter = RigheDocumento_ServizioPrepagato_BrowserFilter;


            // Adds Prepagato to the hidden values of the prepaid type combo.
            TipoDocumentoPrepagati.HiddenValues.Add((int)Enum.TipoOrdinePrepagati.Prepagato);
        }

        /// <summary>
        /// After base loading, hides module-specific options and locks the document class once a
        /// number has been assigned.
        /// </summary>
        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();
            this.ImpostaVisibilitaCampiOrdineDaCliente();
            //Protezione alla modifica della classe documento numero gia emesso
            this.CodClasse.IsReadOnly = this.Entity.NumerazioneGiaAssegnata;

            // The ServizioPrepagato column is hidden for Ordinario and
            // PrepagatiOrdinarioSenzaProvvigioni and shown for other types;
            // OnDataChanged_CodProprieta repeats this rule and the two must stay in step.
            if (this.Entity.TipoDocumentoPrepagati == Pellarex.Enum.TipoOrdinePrepagati.Ordinario || this.Entity.TipoDocumentoPrepagati == Pellarex.Enum.TipoOrdinePrepagati.PrepagatiOrdinarioSenzaProvvigioni)
                this.RigheDocumento.HiddenColumns.Add("ServizioPrepagato");
            else if (this.RigheDocumento.HiddenColumns.Contains("ServizioPrepagato"))
                this.RigheDocumento.HiddenColumns.Remove("ServizioPrepagato");
        }

        /// <summary>
        /// Only a change of ClasseOrdine adds behaviour here; every other property goes only to the
        /// base handler.
        /// </summary>
        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            base.OnDataChanged(e);

            // A new class may need a new number, which OnDataChanged_CodClasse assigns only to new
            // documents.
            if (e.Property == "ClasseOrdine")
                this.OnDataChanged_CodClasse();

        }

        /// <summary>
        /// Every branch calls the base handler exactly once. For delivery dates it runs before
        /// repricing, and for Quantita it runs after rounding, so the row already holds the rounded
        /// quantity by then.
        /// </summary>
        protected override void OnDataSlaveChanged(DataSlaveChangedEventArgs e)
        {
            #region "Se viene importato da un documento o viene modificato qualcosa chiamo il CalcolaTotali
            if (e.DataSlave == "RigheDocumento")
            {
                RigaDocumentoOrdineDaCliente righe = e.CurrentItem as RigaDocumentoOrdineDaCliente;

                switch (e.Property)
                {
                    case "DataPresConsegnaConfermata":
                    case "DataPresConsegnaRichiesta":
                        base.OnDataSlaveChanged(e);
                        //Ripropongo il prezzo Riga al cambiamento della data di consegna
                        if (Entity.ProprietaEDI.DataListinoDaDataConsegna && righe.RigaImportata == false)
                        {
                            // The order matters: fetch prices for the row, write them to the row,
                            // recompute the row totals with currency, VAT rate of the row's Iva
                            // code and discount settings, then recompute document totals.
                            PrezziScontiProdottoRigaDocumento prezzi = Operativi.AlbeTorOperativo.GetPrezziScontiProdottoRigaDocumento(this.mServerCommand.AlbeTor, this.Entity, righe);
                            this.Entity.SetPrezziArticolo(righe, prezzi);
                            this.Entity.CalcolaTotaliRiga(righe,
                               this.Entity.CambioDocumentoEDI,
                                this.Entity.Impostazioni.NoScontoSuOmaggio,
                                this.Entity.TipoDocumento,
                                this.Entity.CastellettoIvaEDI.LeggiAliquotaIva(righe.Iva),
                                this.Entity.ValoreUnitarioIvato,
                                this.Entity.QuadraImpostaInValuta,
                                this.Entity.DettaglioAgentiEDI, this.Entity.Impostazioni.TipoScontoListino, this.Entity.Impostazioni.ScontoAValoreUnitario); //Aggiorno Prezzo
                            this.CalcolaTotali(false);
                        }
                        break;
                    case "Quantita":
                        #region Gestisci Multipli
                        // The warning is shown whenever the row manages multiples, even when the
                        // entered quantity is already a multiple and stays unchanged.
                        if (righe.GestisciMultipli)
                        {
                            MessageList ml = new MessageList();
                            ml.Add(new MessageItem("Esiste la Gestione Multipli per questo articolo. E' stata cambiata la quantità al multiplo superiore", -1, MessageType.Warning));
                            ClientCommand.ShowUserMessage(new TextItem("Attenzione:", -1), ml);
                            // Rounds up to the customer's minimum orderable multiple, for example
                            // 10 entered with a multiple of 6 becomes 12.
                            righe.Quantita = CalcoloMultiplo(righe.Articolo, this.Entity.IdAnagrafica, righe.Quantita);
                        }
                        #endregion
                        base.OnDataSlaveChanged(e);
                        break;
                    default:

                        base.OnDataSlaveChanged(e);
                        break;

                }
            }
            #endregion
            else
            {
                base.OnDataSlaveChanged(e);
            }
        }

        /// <summary>
        /// Starts from the base operations and overrides them for orders: numbering on unless
        /// already emitted, registration off for framework orders, and printing and stock updates
        /// always off.
        /// </summary>
        protected override OperazioniDocumentiParamEntity ImpostaOperazioniDocumentiParamEntity()
        {
            OperazioniDocumentiParamEntity operazioni = base.ImpostaOperazioniDocumentiParamEntity();

            //N.b.
            //Documento già emesso non viene rinumerato.
            operazioni.NumeraDocumento = true;

            // Framework orders are not registered; every other order is.
            if (Entity.ProprietaVenditaEDI.OrdineQuadro)
            {
                operazioni.RegistraDocumento = false;
            }
            else
            {
                operazioni.RegistraDocumento = true;
            }
            if (this.Entity.Emesso)
            {
                operazioni.NumeraDocumento = false;
            }

            operazioni.StampaDocumento = false;
            operazioni.RegistraMagazzino = false;
            operazioni.AggiornaValoriMagazzino = false;
            // Passes the framework-order flag on so the later save steps know the document type.
            operazioni.OrdineQuadro = this.Entity.ProprietaVenditaEDI.OrdineQuadro;

            return operazioni;
        }
        /// <summary>
        /// Runs the base action first, then dispatches by name; riga is the current row as
        /// RigaDocumentoOperativo and is null when no row is selected.
        /// </summary>
        protected override void OnAction(string action)
        {
            base.OnAction(action);
            RigaDocumentoOperativo riga = this.RigheDocumento.CurrentItem as RigaDocumentoOperativo;
            switch (action)
            {
                case "ImportatoreOfferteInOrdiniClienti":
                    // Each importer gets the view name, the source document type and a false flag;
                    // the DDT importer opens a view whose name differs from the action name.
                    this.ApriImportatore("ImportatoreOfferteInOrdiniClienti", TipologiaDocumento.OffertaDiVendita, false);
                    break;
                case "ImportatoreOrdiniInOrdiniClienti":
                    this.ApriImportatore("ImportatoreOrdiniInOrdiniClienti", TipologiaDocumento.OrdineDaCliente, false);
                    break;
                case "ImportatoreDDTRicevutiDaClienteInOrdiniClienti":
                    this.ApriImportatore("ImportatoreDDTRicevutiDaCliente", TipologiaDocumento.DDTRicevutoDaCliente, false);
                    break;
                case "TrasformazioneOrdineClienteinDdtEmesso":
                case "TrasformazioneOrdineClienteinFatturaEmessa":
                case "TrasformazioneOrdineClienteinRicevutaFiscale":


                    // The DDT view is the default; the invoice and receipt actions set their own
                    // flag and view name, and the flags travel to the server as parameters
                    // alongside the properties code.
                    bool isFattura = false;
                    bool isRicevutaFiscale = false;

                    //Default
                    string viewName = "TrasformazioneOrdineClienteinDdtEmesso";

                    if (action == "TrasformazioneOrdineClienteinFatturaEmessa")
                    {
                        //Sono dopo stampato Ordine quindi il documento è emesso.
                        isFattura = true;

                        viewName = "TrasformazioneOrdineClienteinFatturaEmessa";
                    }
                    if (action == "TrasformazioneOrdineClienteinRicevutaFiscale")
                    {
                        //Sono dopo stampato Ordine quindi il documento è emesso.
                        isRicevutaFiscale = true;

                        viewName = "TrasformazioneOrdineClienteinRicevutaFiscale";
                    }

                    GenericParamEntity paramEntity = new GenericParamEntity();
                    paramEntity.Parameters.Add(new DataParameter("ProprietaDocumento", DataType.String, this.Entity.CodiceProprieta));
                    paramEntity.Parameters.Add(new DataParameter("IsFattura", DataType.Boolean, isFattura));
                    paramEntity.Parameters.Add(new DataParameter("IsRicevutaFiscale", DataType.Boolean, isRicevutaFiscale));
                    // The server builds the transformation model for the chosen view, and the
                    // modal receives it with the current document as origin.
                    Operativi.TrasformazioneDocumentiEntity model = mServerCommand.GetEntity<Operativi.TrasformazioneDocumentiEntity>(viewName, paramEntity);
                    model.IdDocumentoOrigine = Entity.IdDocumento;
                    ResultEntity result = this.ClientCommand.ShowModal<ResultEntity>(viewName, model);
                    // Only a result that carries info messages marks the order as closed and shows
                    // the messages; a cancelled modal or a result without infos leaves the status
                    // unchanged.
                    if (result != null && result.MessageList.HasInfos)
                    {
                        Entity.StatoChiusura = Enum.StatoChiusuraDocumento.Chiuso;
                        ClientCommand.ShowUserMessage(new TextItem("Operazione Terminata"), result.MessageList);
                    }
                    break;

                case "CMGeneraOrdineProduzione":
                    // OnAllowAction enables this only through AbilitaGeneraOrdineProduzione, which
                    // returns false for a null row, so the cast in GeneraOrdineProduzione receives
                    // a selected row.
                    GeneraOrdineProduzione(riga);
                    break;
                case "CMChiudiProduzione":
                    ChiudiProduzione(riga);
                    break;
            }
        }
        /// <summary>
        /// Some cases return without calling the base method (row-type shortcuts, transformations,
        /// production actions), so base restrictions do not apply to them.
        /// </summary>
        protected override bool OnAllowAction(string action)
        {
            RigaDocumentoOperativo riga = this.RigheDocumento.CurrentItem as RigaDocumentoOperativo;
            switch (action)
            {
                case "ImportatoreOfferteInOrdiniClienti":
                    return base.OnAllowAction(action) && LicenseHelper.IsEnabled(Enum.ModuliGestionali.Vendite);
                case "ImportatoreOrdiniInOrdiniClienti":
                    return base.OnAllowAction(action);
                case "ImportatoreDDTRicevutiDaClienteInOrdiniClienti":
                    return base.OnAllowAction(action) && LicenseHelper.IsEnabled(Enum.ModuliGestionali.Vendite);

                // Gift rows can be added only while the document is new or modified and only when
                // the prepaid type is Ordinario.
                case "SKTipoRigaOmaggio":

                    //Metto abilitazione solo in inserimento e modifica
                    if (this.Entity.EntityState == CardEntityState.Added || this.Entity.EntityState == CardEntityState.Modified)
                    {
                        //Consenta di inserire le righe Omaggi solo nei documenti con Applicazione = Ordinario e Prepagati
                        if (this.Entity.TipoDocumentoPrepagati == (Enum.TipoOrdinePrepagati)Enum.TipoOrdinePrepagati.Ordinario)
                        {
                            return true;
                        }
                    }
                    return false;
                // Article rows can be added while the document is new or modified for any prepaid
                // type except PrepagatiOrdinarioSenzaProvvigioni.
                case "SKTipoRigaArticolo":
                    //Metto abilitazione solo in inserimento e modifica
                    if (this.Entity.EntityState == CardEntityState.Added || this.Entity.EntityState == CardEntityState.Modified)
                    {
                        //Consenta di inserire le righe Articolo in tutte le applicazioni tranne che Prepagati
                        if (this.Entity.TipoDocumentoPrepagati != (Enum.TipoOrdinePrepagati)Enum.TipoOrdinePrepagati.PrepagatiOrdinarioSenzaProvvigioni)
                        {
                            return true;
                        }
                    }
                    return false;

                // Transformation needs a saved, unmodified, numbered order still to be closed, not
                // fully paid, not a framework order and with no row already in transformation.
                case "TrasformazioneOrdineClienteinDdtEmesso":
                case "TrasformazioneOrdineClienteinRicevutaFiscale":
                    if (this.Entity.EntityState == CardEntityState.None
                        && this.Entity.StatoChiusura == Enum.StatoChiusuraDocumento.DaChiudere
                        && Entity.NumerazioneGiaAssegnata
                        && this.Entity.SituazionePagamentoOrdine != Enum.TipoSituazionePagamentoOrdini.Saldo
                        && this.Entity.ProprietaVenditaEDI.OrdineQuadro == false
                         && Entity.GetRigheDocumento<RigaDocumentoVendita>().Where(a => a.InTrasformazione).Count() == 0)
                        return true;
                    else
                        return false;
                // Same conditions as the DDT and receipt transformation, plus the order must be
                // flagged SegueFattura.
                case "TrasformazioneOrdineClienteinFatturaEmessa":
                    if (this.Entity.EntityState == CardEntityState.None
                       && this.Entity.StatoChiusura == Enum.StatoChiusuraDocumento.DaChiudere
                        && Entity.NumerazioneGiaAssegnata
                        && this.Entity.SituazionePagamentoOrdine != Enum.TipoSituazionePagamentoOrdini.Saldo
                       && this.Entity.SegueFattura
                       && this.Entity.ProprietaVenditaEDI.OrdineQuadro == false
                       && Entity.GetRigheDocumento<RigaDocumentoVendita>().Where(a => a.InTrasformazione).Count() == 0)
                        return true;
                    else
                        return false;
                case "CMGeneraOrdineProduzione":
                    return AbilitaGeneraOrdineProduzione(riga);
                case "CMChiudiProduzione":
                    return AbilitaChiudiProduzione(riga);
                // With no row selected the action is off, and with no evasion details or no first
                // detail for the row it is on.
                case "CMEsplosioneDistintaBase":
                case "SKEsplosioneDistintaBase":
                    bool res = true;
                    if (riga != null)
                    {
                        if (this.Entity.DettaglioEvasione.Count > 0)
                        {
                            if (this.Entity.DettaglioEvasione.Where(a => a.IdRiga == riga.IdRiga && a.NrDettaglio == 1).FirstOrDefault() != null)
                            {
                                // When the row has a first detail, the action stays on only while
                                // some of it is not fully produced; for example 10 ordered with 4
                                // produced enables it, and 10 with 10 disables it.
                                res = this.Entity.DettaglioEvasione.Where(a => a.IdRiga == riga.IdRiga && a.NrDettaglio == 1 && a.QtaProdottaBase < a.QtaDettaglioBase).Count() > 0;
                            }
                            else
                                res = true;

                        }
                        else
                            res = true;
                    }
                    else
                        res = false;
                    // The base rule still applies to the distinta-base explosion, combined with
                    // res.
                    return base.OnAllowAction(action) && res;
                default:
                    return base.OnAllowAction(action);
            }
        }

        /// <summary>
        /// After the base handles a change of properties, reapplies the ServizioPrepagato column
        /// rule used in OnDataLoaded, then resets the row type and the product view.
        /// </summary>
        protected override void OnDataChanged_CodProprieta(DataChangedEventArgs e)
        {
            base.OnDataChanged_CodProprieta(e);

            if (this.Entity.TipoDocumentoPrepagati == Pellarex.Enum.TipoOrdinePrepagati.Ordinario || this.Entity.TipoDocumentoPrepagati == Pellarex.Enum.TipoOrdinePrepagati.PrepagatiOrdinarioSenzaProvvigioni)
                this.RigheDocumento.HiddenColumns.Add("ServizioPrepagato");
            else if (this.RigheDocumento.HiddenColumns.Contains("ServizioPrepagato"))
                this.RigheDocumento.HiddenColumns.Remove("ServizioPrepagato");

            ImpostaTipoRiga();
            ImpostaViewNameProdotto(null);
        }

        /// <summary>
        /// Only documents still being added get a new number; existing documents keep theirs when
        /// the class changes.
        /// </summary>
        private void OnDataChanged_CodClasse()
        {
            if (this.Entity.EntityState == CardEntityState.Added)
            {
                this.Entity.NumeroDocumento = GetNumeroDocumento();
            }
        }
        #endregion
        /// <summary>
        /// Imposta la visibilitá dei campi specifici del modulo
        /// </summary>
        private void ImpostaVisibilitaCampiOrdineDaCliente()
        {
            this.OperazioniDocumento.HiddenValues.Add("Magazzino"); //L'ordine di Produzione è detto anche di Avanzamento della Produzione, per non impoegnare le materie ho deciso di non farlo. In questo modo è tutto incapsulato e se in futuro volessimo impiegare le materie ad Avanzamento sarà da togliere questa riga di codice

            // Hides the SegueFattura and Accompagnatoria choices among the accounting options of
            // the order screen.
            this.OpzioniContabili.HiddenValues.Add("SegueFattura");
            this.OpzioniContabili.HiddenValues.Add("Accompagnatoria");

            // ControlliPA is editable only when the settings mark the customer as a public body;
            // StatoDocumentoPA is always read-only here.
            this.ControlliPA.IsReadOnly = !this.Entity.Impostazioni.IsEntePubblico;
            this.StatoDocumentoPA.IsReadOnly = true;
        }

        /// <summary>
        /// In caso di multipli in base alla qta inserita ricalcolo la qta della riga
        /// </summary>
        /// <param name="articolo"></param>
        /// <param name="idAnagrafica"></param>
        /// <param name="qtaInserita"></param>
        /// <returns></returns>
        private decimal CalcoloMultiplo(string articolo, int idAnagrafica, decimal qtaInserita)
        {
            // Returns the entered quantity unchanged when the multiple is 0, the quantity is 0 or
            // it is already a multiple. Otherwise it adds the gap to the next multiple, for
            // example 10 with multiple 4 has remainder 2 and gives 10 + 4 - 2 = 12.
            decimal multiploA = 1;
            ProdottiClientiFornitori pc = Pellarex.Common.AlbeTorCommon.GetProdottiClientiFornitori(this.mServerCommand.AlbeTor, articolo, idAnagrafica, Enum.TipoAnagrafica.Cliente);
            multiploA = pc.QuantitaMinimaOrdinabile;
            if (multiploA == 0 || qtaInserita % multiploA == 0 || qtaInserita == 0) return qtaInserita;
            decimal resto = qtaInserita % multiploA;
            return qtaInserita + multiploA - resto;
        }

        #region Produzione

        private void GeneraOrdineProduzione(RigaDocumentoOperativo riga)
        {
            // The server builds the generation entity from the row's parameters, and the modal
            // edits and runs it.
            GeneraOrdineProduzioneEntity paramEntity = this.mServerCommand.GetEntity<GeneraOrdineProduzioneEntity>("GeneraOrdineProduzione",
                              this.GeneraParametriGeneraOrdineProduzione((RigaDocumentoOrdineDaCliente)riga));
            // A non-null result means the modal completed, so the data is reloaded from the server
            // before the message appears; a cancelled modal changes nothing.
            if (this.ClientCommand.ShowModal<ResultEntity>("GeneraOrdineProduzione", paramEntity) != null)
            {
                this.mServerCommand.Refresh();
                this.ClientCommand.ShowUserMessage(new TextItem("Operazione Terminata"));
            }
        }

        /// <summary>
        /// Same pattern as generation: build the entity, show the modal, reload and notify only on
        /// a non-null result; virtual so derived managers can replace it.
        /// </summary>
        protected virtual void ChiudiProduzione(RigaDocumentoOperativo riga)
        {
            ChiudiProduzioneEntity paramEntity = this.mServerCommand.GetEntity<ChiudiProduzioneEntity>("ChiudiProduzione",
                              this.GeneraParametriChiudiProduzione((RigaDocumentoOrdineDaCliente)riga));
            if (this.ClientCommand.ShowModal<ResultEntity>("ChiudiProduzione", paramEntity) != null)
            {
                this.mServerCommand.Refresh();
                this.ClientCommand.ShowUserMessage(new TextItem("Operazione Terminata"));
            }
        }


        /// <summary>
        /// QuantitaBase is what is still to produce on the row's first detail, e.g. 10 ordered and
        /// 3 produced gives 7. The delivery date is the confirmed one unless it is a null date,
        /// otherwise the requested one.
        /// </summary>
        protected virtual GeneraOrdineProduzioneParamEntity GeneraParametriGeneraOrdineProduzione(RigaDocumentoOrdineDaCliente riga)
        {
            return new GeneraOrdineProduzioneParamEntity()
            {
                TipoFamigliaDocumento = Entity.TipoFamiglia,
                TipoDocumento = this.Entity.TipoDocumento,
                DataRegistrazione = this.Entity.DataRegistrazione,
                DataDocuemnto = this.Entity.DataDocumento,
                IdDocumento = this.Entity.IdDocumento,
                IdRiga = riga.IdRiga,
                TipoDistintaBase = Enum.TipoDistintaBase.OrdineDiLavoro,
                ProdottoFinito = riga.Articolo,
                IdRevisione = riga.IdRevisioneSemilavorato,
                IdConfigurazione = ((RigaDocumentoVendita)riga).IdConfigurazione,
                UnitaMisuraBase = riga.UnitaMisuraBase,
                QuantitaBase = Entity.DettaglioEvasione.Where(a => a.IdRiga == riga.IdRiga && a.NrDettaglio == 1).Sum(a => a.QtaDettaglioBase - a.QtaProdottaBase),
                DataPresuntaConsegna = !riga.DataPresConsegnaConfermata.IsNullDate() ? riga.DataPresConsegnaConfermata : riga.DataPresConsegnaRichiesta,
                Commessa = riga.Commessa,
                SottoCommessa = riga.Sottocommessa,
                RigheDettaglioMovimentazione = this.Entity.DettagliMovimentazione.Where(a => a.IdRiga == riga.IdRiga && a.NrDettaglio == 1).ToList(),
                RigheDettaglioEvasione = this.Entity.DettaglioEvasione.Where(a => a.IdRiga == riga.IdRiga && a.NrDettaglio == 1).ToList()
            };
        }

        /// <summary>
        /// Identifies the row to close by document type, document id and row id only.
        /// </summary>
        protected virtual ChiudiProduzioneParamEntity GeneraParametriChiudiProduzione(RigaDocumentoOrdineDaCliente riga)
        {
            return new ChiudiProduzioneParamEntity()
            {
                TipoFamigliaDocumento = Entity.TipoFamiglia,
                TipoDocumento = this.Entity.TipoDocumento,
                IdDocumento = this.Entity.IdDocumento,
                IdRiga = riga.IdRiga
            };
        }

        /// <summary>
        /// Enabled only for a saved, unmodified document with the production license, a non-blank
        /// article marked as distinta base of type OrdineDiLavoro or Prototipo.
        /// </summary>
        protected virtual bool AbilitaGeneraOrdineProduzione(RigaDocumentoOperativo riga)
        {
            if (this.Entity.EntityState != CardEntityState.None)
                return false;
            if (riga != null)
            {
                // Collects non-note rows linked to this one through RigaCollegata; any such row
                // disables generation.
                List<RigaDocumentoOperativo> igd = Entity.GetRigheDocumento<RigaDocumentoOperativo>().Where(a => a.RigaCollegata == riga.IdRiga && a.TipoRiga != Enum.TipoRigaDocumento.Nota).ToList();
                if (LicenseHelper.IsEnabled(Enum.ModuliGestionali.Produzione) && !string.IsNullOrWhiteSpace(riga.Articolo) && riga.IsDistintaBase == true)
                {
                    if (riga.TipoDistinta == Enum.TipoDistintaBase.OrdineDiLavoro || riga.TipoDistinta == Enum.TipoDistintaBase.Prototipo)
                    {
                        // Generation is allowed only while nothing has been produced on the first
                        // detail, so a sum of 0 enables it and any production moves the row to the
                        // closing action.
                        if (igd.Count == 0)
                            return this.Entity.DettaglioEvasione.Where(a => a.IdRiga == riga.IdRiga && a.NrDettaglio == 1).Sum(a => a.QtaProdottaBase) == 0;
                    }
                }
                return false;
            }
            return false;
        }
        /// <summary>
        /// Uses the same document, license and article gates as generation, without the linked-row
        /// check.
        /// </summary>
        protected virtual bool AbilitaChiudiProduzione(RigaDocumentoOperativo riga)
        {
            if (this.Entity.EntityState != CardEntityState.None)
                return false;
            if (riga != null)
            {
                if (LicenseHelper.IsEnabled(Enum.ModuliGestionali.Produzione) && !string.IsNullOrWhiteSpace(riga.Articolo) && riga.IsDistintaBase == true)
                {
                    if (riga.TipoDistinta == Enum.TipoDistintaBase.OrdineDiLavoro || riga.TipoDistinta == Enum.TipoDistintaBase.Prototipo)
                    {
                        // Enabled while some first detail is not fully produced; for example 3 of
                        // 10 enables it and 10 of 10 disables it. With 0 produced both this and
                        // generation can be enabled.
                        return this.Entity.DettaglioEvasione.Where(a => a.IdRiga == riga.IdRiga && a.NrDettaglio == 1 && a.QtaProdottaBase < a.QtaDettaglioBase).Count() > 0;
                    }
                }
                return false;
            }
            return false;
        }
        #endregion
    }
}
