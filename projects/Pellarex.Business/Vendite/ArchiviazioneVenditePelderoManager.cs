/*
 * Drives a screen that archives sales documents. The user picks a document type, a counterpart, a
 * property, a numbering series, number and date ranges and status filters, and the Execute action
 * sends the whole entity to a server-side WizardCommand. The document type drives everything else:
 * on load and on each change of TipoDocumento, the manager points the property, counterpart and
 * numbering lookups at matching views, shows the matching accordion section, resets the status
 * fields and sets whether the PDF-attachment option can be edited. Changing Proprieta only
 * re-resolves the counterpart view. Rows in the positive-result list open the card of each
 * processed document.
 */
using System;
using System.Collections.Generic;
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.Vendite;
using Pellarex.Enum;


namespace Pellarex.Vendite
{
    /// <summary>
    /// Screen manager whose Entity is an ArchiviazioneVenditePelderoEntity. The control descriptors
    /// below are bound by the base class and configured in the lifecycle methods.
    /// </summary>
    public class ArchiviazioneVenditePelderoManager : UIManagerBase
    {
        protected WizardCommand mServerCommand;

        /// <summary>
        /// Hides the base Entity with a typed view of the same mEntity instance, so the cast fails
        /// if the base holds any other entity type.
        /// </summary>
        public new ArchiviazioneVenditePelderoEntity Entity => (ArchiviazioneVenditePelderoEntity)mEntity;

        /// <summary>
        /// Table name attached to every year filter built in Numerazione_BrowserFilter. A derived
        /// class overrides it to point those filters at its own numbering table.
        /// </summary>
        protected virtual string mTabellaNumerazione => "";
        protected virtual string mViewNumerazione => "";
        protected virtual string mViewAnagrafica => "";

        #region Control Descriptors

        public ComboControlDescriptor TipoDocumento { get; protected set; }
        public CodeControlDescriptor IdAnagrafica { get; protected set; }
        public CodeControlDescriptor Proprieta { get; protected set; }
        public CodeControlDescriptor Numerazione { get; protected set; }
        public ControlDescriptor IdDoc { get; protected set; }
        public ControlDescriptor NumeroDocumentoDa { get; protected set; }
        public ControlDescriptor NumeroDocumentoA { get; protected set; }
        public ControlDescriptor DataDocumentoDa { get; protected set; }
        public ControlDescriptor DataDocumentoA { get; protected set; }
        public ComboControlDescriptor StatoStampa { get; protected set; }
        public ComboControlDescriptor StatoInvio { get; protected set; }
        public ControlDescriptor AllegaPDFInDocumento { get; protected set; }
        public OperationResultControlDescriptor EsitoResult { get; protected set; }
        public AccordionControlDescriptor AccordionControlDescriptor  { get; protected set; }
        #endregion


        #region LifeCycle methods

        /// <summary>
        /// Runs once before any data is loaded. It wires the browser callbacks and fills the
        /// hidden-values list of the type combo, so OnDataLoaded can rely on all of them being in
        /// place.
        /// </summary>
        public override void OnInit()
        {
            base.OnInit();
            // ImpostaViewNameAnagrafica reads mServerCommand.AlbeTor for receipts, so the
            // command must exist before data is loaded or the type changes.
            mServerCommand = CreateCommand<WizardCommand>();
            IdAnagrafica.BrowserStart = Common.UIUtility.BrowserStartAnagrafiche;
            Numerazione.BrowserFilter = Numerazione_BrowserFilter;
            EsitoResult.PositiveControlDescriptor.UserSelect = PositiveControlDescriptor_UserSelect;
            // The combo is filtered here, not on data load, because the hidden list does not
            // depend on the entity.
            ImpostaComboTipoDocumento();
        }

        /// <summary>
        /// Brings every dependent control in line with the loaded TipoDocumento. It runs the same
        /// steps as the TipoDocumento branch of OnDataChanged.
        /// </summary>
        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();
            // Only successful rows are shown in the result panel. IdDoc stays hidden because it is
            // only read from a selected result row.
            EsitoResult.ShowNegativeResult = false;
            IdDoc.IsVisible = false;
            ImpostaViewNameProprieta();
            ImpostaViewNameAnagrafica();
            ImpostaViewNameNumerazione();
            ImpostaDynamicContainer();
            // Runs after the view setters, so on each load the status filters go back to their
            // fixed starting values whatever the stored entity held.
            ImpostaValorCombo();
            // The attach-PDF option can be edited only for issued invoices and issued credit
            // notes. Every other type, including the provisional ones, leaves it read-only.
            AllegaPDFInDocumento.IsReadOnly = ((Entity.TipoDocumento != Enum.TipologiaDocumento.FatturaEmessa) && (Entity.TipoDocumento != Enum.TipologiaDocumento.NotaDiCreditoEmessa));
        }

        /// <summary>
        /// Limits the numbering browser to the years covered by the chosen date range. Provisional
        /// accounting sections key their year as CodEsercizio, and every other view uses Anno.
        /// </summary>
        protected virtual void Numerazione_BrowserFilter(BrowserFilterArg filter)
        {
            string nomeCampo;
            if (Numerazione.ViewName == "SezionaliContabiliProvv")
            {
                nomeCampo = "CodEsercizio";
            }
            else
            {
                nomeCampo = "Anno";
            }
            // Each end of the range adds its own bound. With only DataDocumentoDa set, only the
            // AnnoDa (>=) condition is added, and the list stays open-ended upward.
            if (!EstroAF.DBHelper.IsNullDate(Entity.DataDocumentoDa))
            {
                filter.Filters.Add(new EstroAF.DataParameter("AnnoDa", nomeCampo, mTabellaNumerazione, EstroAF.DataType.Int, EstroAF.Operator.GreatEqual, Entity.DataDocumentoDa.Year));
            }
            if (!EstroAF.DBHelper.IsNullDate(Entity.DataDocumentoA))
            {
                filter.Filters.Add(new EstroAF.DataParameter("AnnoA", nomeCampo, mTabellaNumerazione, EstroAF.DataType.Int, EstroAF.Operator.LessEqual, Entity.DataDocumentoA.Year));
            }
            // With no dates at all, the list falls back to the single year of the application
            // date, instead of showing every year.
            if ((EstroAF.DBHelper.IsNullDate(Entity.DataDocumentoDa)) && (EstroAF.DBHelper.IsNullDate(Entity.DataDocumentoA)))
            {
                filter.Filters.Add(new EstroAF.DataParameter("Anno", nomeCampo, mTabellaNumerazione, EstroAF.DataType.Int, EstroAF.Operator.Equal, EstroAF.UserContext.Current.DataApplicazione.Year));
            }
        }

        /// <summary>
        /// A change of TipoDocumento rebuilds all type-dependent views and also resets the status
        /// filters, so choosing a new type discards any status values the user had set.
        /// </summary>
        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            base.OnDataChanged(e);

            switch (e.Property)
            {
                case "TipoDocumento":
                    ImpostaViewNameProprieta();
                    ImpostaViewNameAnagrafica();
                    ImpostaViewNameNumerazione();
                    ImpostaDynamicContainer();
                    ImpostaValorCombo();
                    AllegaPDFInDocumento.IsReadOnly = ((Entity.TipoDocumento != Enum.TipologiaDocumento.FatturaEmessa) && (Entity.TipoDocumento != Enum.TipologiaDocumento.NotaDiCreditoEmessa));
                    break;
                // Proprieta matters only for fiscal receipts, where it decides between the
                // customer and cash-register registries.
                case "Proprieta":
                    ImpostaViewNameAnagrafica();
                    break;
            }
        }

        /// <summary>
        /// Execute sends the entity to the server command and shows the messages it returns under a
        /// completion title. Contact toggles the counterpart registry for sales offers.
        /// </summary>
        protected override void OnAction(string action)
        {
            ResultEntity result = null;
            switch (action)
            {
                case "Execute":
                    result = mServerCommand.ExecuteAction("Execute", Entity);
                    ClientCommand.ShowUserMessage(new TextItem("Elaborazione Terminata", -1), result.MessageList);                    
                    break;
                case "Contact":
                    CambiaLeadsCliente();
                    break;
            }
        }

        /// <summary>
        /// Execute is allowed only when the Vendite module is licensed. Otherwise the user sees an
        /// error message and the action is refused. NextPhase is always refused, and any other
        /// action is allowed.
        /// </summary>
        protected override bool OnAllowAction(string action)
        {
            base.OnAllowAction(action);
            switch (action)
            {
                case "Execute":
                    // Errors are collected into a list and shown together, so more checks can be
                    // added before the single Count test.
                    var msgList = new MessageList();
                    if (!LicenseHelper.IsEnabled(ModuliGestionali.Vendite))
                    {
                        msgList.Add(new MessageItem("Non è presente il modulo Vendite", -1, MessageType.Error));
                    }
                    if (msgList.Count > 0)
                    {
                        ClientCommand.ShowUserMessage(new TextItem("Attenzione:", -1), msgList);
                        return false;
                    }                  
                    return true;
                case "NextPhase":
                    return false;
                default:
                    return true;
            }
        }

        /// <summary>
        /// Handles a click on a successful result row. The window is kept open so the user can open
        /// several documents one after another.
        /// </summary>
        protected virtual void PositiveControlDescriptor_UserSelect(UserSelectArg arg)
        {
            if ((arg as Slave1NArgBase).CurrentItem != null)
            {
                arg.CloseWindow = false;
                // The row only holds IdDoc. The card type comes from the TipoDocumento currently
                // on the screen, so it is right only while that type matches the one the rows were
                // produced with.
                VisualizzaDocumento(Entity.TipoDocumento, ((RigaEsitoPositivo)(arg as Slave1NArgBase).CurrentItem).IdDoc);
            }

        }

        /// <summary>
        /// Maps the document type to its item name and opens that card for the given id.
        /// </summary>
        protected void VisualizzaDocumento(Enum.TipologiaDocumento tipoDocumento, int idDocumento)
        {
            ClientCommand.ShowCard(Common.ItemName.GetItemName(tipoDocumento), (int)idDocumento);
        }
        #endregion


        #region Metodi di utilità
        /// <summary>
        /// Points the property lookup at the property view of the selected document type. Any type
        /// not listed, Nessuno included, falls back to the customer-order properties.
        /// </summary>
        private void ImpostaViewNameProprieta()
        {

            switch (Entity.TipoDocumento)
            {
                case Enum.TipologiaDocumento.OffertaDiVendita:
                    Proprieta.ViewName = "ProprietaOfferteDiVendita";
                    break;
                case Enum.TipologiaDocumento.OrdineDaCliente:
                    Proprieta.ViewName = "ProprietaOrdineDaCliente";
                    break;
                case Enum.TipologiaDocumento.DDTEmesso:
                    Proprieta.ViewName = "ProprietaDdtEmessi";
                    break;
                case Enum.TipologiaDocumento.FatturaEmessa:
                    Proprieta.ViewName = "ProprietaFattureEmesse";
                    break;
                case Enum.TipologiaDocumento.FatturaEmessaProvvisoria:
                    Proprieta.ViewName = "ProprietaFattureEmesseProvv";
                    break;
                case Enum.TipologiaDocumento.NotaDiCreditoEmessa:
                    Proprieta.ViewName = "ProprietaNoteDiCreditoEmesse";
                    break;
                case Enum.TipologiaDocumento.NotaDiCreditoEmessaProvvisoria:
                    Proprieta.ViewName = "ProprietaNoteDiCreditoEmeProvv";
                    break;
                case Enum.TipologiaDocumento.RicevutaFiscale:
                   
                    Proprieta.ViewName = "ProprietaRicevuteFiscali";
                    break;
                case Enum.TipologiaDocumento.RicevutaFiscaleProvvisoria:
                    Proprieta.ViewName = "ProprietaRicevuteFiscaliProvv";
                    break;
                case Enum.TipologiaDocumento.DDTEmessoAFornitore:
                    Proprieta.ViewName = "ProprietaDdtEmessiAFornitore";
                    break;
                default:
                    Proprieta.ViewName = "ProprietaOrdineDaCliente";
                    break;
            }
        }

        /// <summary>
        /// Chooses the counterpart registry and sets TipologiaControparte to match. Sales documents
        /// and the default use customers, DDTs sent to suppliers use suppliers, and receipts need
        /// extra logic.
        /// </summary>
        private void ImpostaViewNameAnagrafica()
        {
            switch (Entity.TipoDocumento)
            {
                case Enum.TipologiaDocumento.OffertaDiVendita:
                case Enum.TipologiaDocumento.OrdineDaCliente:
                case Enum.TipologiaDocumento.DDTEmesso:
                case Enum.TipologiaDocumento.FatturaEmessa:
                case Enum.TipologiaDocumento.NotaDiCreditoEmessa:
                case Enum.TipologiaDocumento.FatturaEmessaProvvisoria:
                case Enum.TipologiaDocumento.NotaDiCreditoEmessaProvvisoria:
                // The default label shares this group, so any unlisted type also resets the
                // counterpart to customers, including a Leads choice made through Contact.
                default:
                    Entity.TipologiaControparte = Enum.TipoAnagraficaOperativa.Cliente;
                    IdAnagrafica.ViewName = "AnagraficaClienti";
                    break;
                case Enum.TipologiaDocumento.RicevutaFiscale:
                case Enum.TipologiaDocumento.RicevutaFiscaleProvvisoria:
                    Entity.TipologiaControparte = Enum.TipoAnagraficaOperativa.Cliente;
                    IdAnagrafica.ViewName = "AnagraficaClienti";
                    // Only the final fiscal receipt can switch to cash registers. The provisional
                    // receipt keeps the customer settings set just above.
                    if(Entity.TipoDocumento == Enum.TipologiaDocumento.RicevutaFiscale)
                    {
                        if (!string.IsNullOrWhiteSpace(Entity.Proprieta))
                        {
                            // Loads the selected property through the server command's AlbeTor and
                            // reads the registry type of its EDI accounting reason. This is why
                            // mServerCommand must exist before the first data load.
                            if (((ProprietaDocumentoOperativo)Common.AlbeTorCommon.GetProprietaDocumentoVendita(mServerCommand.AlbeTor, Entity.Proprieta)).CausaleContabileEDI.TipoAnagrafica == Enum.TipoAnagraficaOperativa.CassaCorrispettivi)
                            {
                                Entity.TipologiaControparte = Enum.TipoAnagraficaOperativa.CassaCorrispettivi;
                                IdAnagrafica.ViewName = "CasseCorrispettivi";
                                // This break leaves the whole switch, so the customer assignment
                                // that follows runs only when the reason is not a cash-register
                                // one.
                                break;
                            }
                            Entity.TipologiaControparte = Enum.TipoAnagraficaOperativa.Cliente;
                            IdAnagrafica.ViewName = "AnagraficaClienti";
                        }
                        else
                        {
                            // A fiscal receipt without a property defaults to cash registers
                            // rather than customers.
                            Entity.TipologiaControparte = Enum.TipoAnagraficaOperativa.CassaCorrispettivi;
                            IdAnagrafica.ViewName = "CasseCorrispettivi";
                        }
                    }
                 
                    break;
                case Enum.TipologiaDocumento.DDTEmessoAFornitore:
                    Entity.TipologiaControparte = Enum.TipoAnagraficaOperativa.Fornitore;
                    IdAnagrafica.ViewName = "AnagraficaFornitori";
                    break;
            }
        }
        /// <summary>
        /// Chooses the numbering view searched by the Numerazione browser. The three provisional
        /// types share SezionaliContabiliProvv, and that name also switches the year field in
        /// Numerazione_BrowserFilter to CodEsercizio.
        /// </summary>
        private void ImpostaViewNameNumerazione()
        {
            switch (Entity.TipoDocumento)
            {
                case Enum.TipologiaDocumento.OffertaDiVendita:
                    Numerazione.ViewName = "CodClasseOfferteVendita";
                    break;
                case Enum.TipologiaDocumento.OrdineDaCliente:
                    Numerazione.ViewName = "CodClasseOrdiniAttivi";
                    break;
                case Enum.TipologiaDocumento.DDTEmesso:
                    Numerazione.ViewName = "CodBollettariVendita";
                    break;
                case Enum.TipologiaDocumento.FatturaEmessa:
                    Numerazione.ViewName = "SezionaliIvaAttivi";
                    break;
                case Enum.TipologiaDocumento.NotaDiCreditoEmessa:
                    Numerazione.ViewName = "SezionaliIvaAttivi";
                    break;
                case Enum.TipologiaDocumento.RicevutaFiscale:
                    Numerazione.ViewName = "SezionaliIvaAttivi";
                    break;
                case Enum.TipologiaDocumento.DDTEmessoAFornitore:
                    Numerazione.ViewName = "CodBollettariVendita";
                    break;
                case Enum.TipologiaDocumento.FatturaEmessaProvvisoria:
                case Enum.TipologiaDocumento.NotaDiCreditoEmessaProvvisoria:
                case Enum.TipologiaDocumento.RicevutaFiscaleProvvisoria:
                    Numerazione.ViewName = "SezionaliContabiliProvv";
                    break;
                default:
                    Numerazione.ViewName = "SezionaliIvaAttivi";
                    break;
            }
        }

        /// <summary>
        /// Removes 20 production, pick-list and warehouse types from the type combo. Clearing first
        /// keeps the list free of duplicates if the method is called again.
        /// </summary>
        private void ImpostaComboTipoDocumento()
        {
            TipoDocumento.HiddenValues.Clear();
            TipoDocumento.HiddenValues.Add((int)TipologiaDocumento.MovimentazioneMagazzinoEntrambi);
            TipoDocumento.HiddenValues.Add((int)TipologiaDocumento.ProduzioneComponente);
            TipoDocumento.HiddenValues.Add((int)TipologiaDocumento.ProduzioneFinito);
            TipoDocumento.HiddenValues.Add((int)TipologiaDocumento.ProduzioneUmaFinita);
            TipoDocumento.HiddenValues.Add((int)TipologiaDocumento.ProduzioneFase);
            TipoDocumento.HiddenValues.Add((int)TipologiaDocumento.CommessaIndustrialeImpegnato);
            TipoDocumento.HiddenValues.Add((int)TipologiaDocumento.ProduzioneRigaPianoOrdine);
            TipoDocumento.HiddenValues.Add((int)TipologiaDocumento.BuoniPrelievoGenerato);
            TipoDocumento.HiddenValues.Add((int)TipologiaDocumento.BuoniPrelievoVerificato);
            TipoDocumento.HiddenValues.Add((int)TipologiaDocumento.GeneraBuono);
            TipoDocumento.HiddenValues.Add((int)TipologiaDocumento.MessaInDisponibilitaAlimentatiDaProduzioneInLavorazione);
            TipoDocumento.HiddenValues.Add((int)TipologiaDocumento.CaricoMateriaPrimaLavorazione);
            TipoDocumento.HiddenValues.Add((int)TipologiaDocumento.MessaInDisponibilitaAlimentatiDaProduzione);
            TipoDocumento.HiddenValues.Add((int)TipologiaDocumento.OrdineDiProduzioneLavorazione);
            TipoDocumento.HiddenValues.Add((int)TipologiaDocumento.OrdineMMPLavorazione);
            TipoDocumento.HiddenValues.Add((int)TipologiaDocumento.OrdineMMP);
            TipoDocumento.HiddenValues.Add((int)TipologiaDocumento.ReportProduzioneCommessaCliente);
            TipoDocumento.HiddenValues.Add((int)TipologiaDocumento.ReportProduzioneNonConforme);
            TipoDocumento.HiddenValues.Add((int)TipologiaDocumento.ReportProduzioneComputo);
            TipoDocumento.HiddenValues.Add((int)TipologiaDocumento.ReportProduzioneNonConformeCliente);


        }
        /// <summary>
        /// Sets all six status filters to the same fixed code. It runs on load and on each type
        /// change, so earlier choices in these combos are overwritten.
        /// </summary>
        private void ImpostaValorCombo()
        {
            Entity.StatoDocumento = 2;
            Entity.StatoEmissione = 2;
            Entity.StatoInvio = 2;
            Entity.StatoMagazzino = 2;
            Entity.StatoRegistrazione = 2;
            Entity.StatoStampa = 2;
        }

        /// <summary>
        /// Shows only the advanced accordion section for the selected type: offers, customer
        /// orders, DDTs (issued or sent to suppliers), or issued documents, which is also the
        /// default. Nessuno hides all four sections.
        /// </summary>
        private void ImpostaDynamicContainer()
        {
            // The clear works on DynamicContainers, while the branches below add to and remove
            // from the accordion's own HiddenContainers list.
            DynamicContainers.HiddenContainers.Clear();
            switch (Entity.TipoDocumento)
            {
                case Enum.TipologiaDocumento.Nessuno:
                    AccordionControlDescriptor.HiddenContainers.Add("FincatoDocumentiEmessiAvanzate");
                    AccordionControlDescriptor.HiddenContainers.Add("FincatoOffertaDiVenditaAvanzate");
                    AccordionControlDescriptor.HiddenContainers.Add("FincatoOrdineDaClienteAvanzate");
                    AccordionControlDescriptor.HiddenContainers.Add("FincatoDDTEmessoAvanzate");

                    break;
                case Enum.TipologiaDocumento.OffertaDiVendita:
                    AccordionControlDescriptor.HiddenContainers.Add("FincatoDocumentiEmessiAvanzate");
                    AccordionControlDescriptor.HiddenContainers.Add("FincatoDDTEmessoAvanzate");
                    AccordionControlDescriptor.HiddenContainers.Add("FincatoOrdineDaClienteAvanzate");
                    // Removing the section of the current type makes it visible again after an
                    // earlier type had hidden it.
                    AccordionControlDescriptor.HiddenContainers.Remove("FincatoOffertaDiVenditaAvanzate");
                    break;
                case Enum.TipologiaDocumento.OrdineDaCliente:
                    AccordionControlDescriptor.HiddenContainers.Add("FincatoDDTEmessoAvanzate");
                    AccordionControlDescriptor.HiddenContainers.Add("FincatoOffertaDiVenditaAvanzate");
                    AccordionControlDescriptor.HiddenContainers.Add("FincatoDocumentiEmessiAvanzate");
                    AccordionControlDescriptor.HiddenContainers.Remove("FincatoOrdineDaClienteAvanzate");
                    break;
                case Enum.TipologiaDocumento.DDTEmesso:
                case Enum.TipologiaDocumento.DDTEmessoAFornitore:
                    AccordionControlDescriptor.HiddenContainers.Add("FincatoDocumentiEmessiAvanzate");
                    AccordionControlDescriptor.HiddenContainers.Add("FincatoOffertaDiVenditaAvanzate");
                    AccordionControlDescriptor.HiddenContainers.Add("FincatoOrdineDaClienteAvanzate");
                    AccordionControlDescriptor.HiddenContainers.Remove("FincatoDDTEmessoAvanzate");
                    break;
                case Enum.TipologiaDocumento.FatturaEmessa:
                case Enum.TipologiaDocumento.NotaDiCreditoEmessa:
                case Enum.TipologiaDocumento.RicevutaFiscale:
                case Enum.TipologiaDocumento.FatturaEmessaProvvisoria:
                case Enum.TipologiaDocumento.NotaDiCreditoEmessaProvvisoria:
                case Enum.TipologiaDocumento.RicevutaFiscaleProvvisoria:
                default:
                    AccordionControlDescriptor.HiddenContainers.Add("FincatoDDTEmessoAvanzate");
                    AccordionControlDescriptor.HiddenContainers.Add("FincatoOffertaDiVenditaAvanzate");
                    AccordionControlDescriptor.HiddenContainers.Add("FincatoOrdineDaClienteAvanzate");
                    AccordionControlDescriptor.HiddenContainers.Remove("FincatoDocumentiEmessiAvanzate");
                    break;
            }
        }

        /// <summary>
        /// Switches a sales offer's counterpart between leads and customers each time Contact runs.
        /// Other document types are left unchanged.
        /// </summary>
        protected void CambiaLeadsCliente()
        {
            if (Entity.TipoDocumento == Enum.TipologiaDocumento.OffertaDiVendita)
            {
                // Clears the selected counterpart, because its code belongs to the registry being
                // left and would not resolve in the other one.
                Entity.IdAnagrafica = 0;
                // A later change of TipoDocumento or Proprieta calls ImpostaViewNameAnagrafica,
                // which turns an offer's counterpart back to customers. So a Leads choice lasts
                // only until one of those fields changes.
                if (Entity.TipologiaControparte != Enum.TipoAnagraficaOperativa.Leads)
                {
                    IdAnagrafica.ViewName = "AnagraficaLeads";
                    Entity.TipologiaControparte = Enum.TipoAnagraficaOperativa.Leads;
                }
                else
                {
                    IdAnagrafica.ViewName = "AnagraficaClienti";
                    Entity.TipologiaControparte = Enum.TipoAnagraficaOperativa.Cliente;
                }
            }

        }
        #endregion
    }
}
