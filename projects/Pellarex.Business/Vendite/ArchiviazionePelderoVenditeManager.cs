/*
 * Sets up the batch filter screen that archives sales documents, adapting every lookup, hidden
 * panel and status default to the chosen document type. OnDataLoaded and a change of TipoDocumento
 * run the same five setup steps, and a change of Proprieta redoes only the counterpart lookup. The
 * numbering view chosen for the type also decides which year column the numbering browser filters
 * on. "Execute" sends the entity to the server only when OnAllowAction finds the sales module
 * licensed. "Contact" switches the counterpart of a quote between leads and customers.
 */
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.Vendite;

namespace Pellarex.Vendite
{
    public class ArchiviazionePelderoVenditeManager : UIManagerBase
    {
        /// <summary>
        /// Created in OnInit; the Execute action goes through it, and its AlbeTor reference is used
        /// to read a document property when resolving the receipt counterpart.
        /// </summary>
        protected ActionViewCommand mServerCommand;

        public ArchiviazionePelderoVenditeEntity Entity
        {
            get { return (ArchiviazionePelderoVenditeEntity)this.mEntity; }
        }

        /// <summary>
        /// Virtual so a derived manager can supply its own value. Numerazione_BrowserFilter passes
        /// it as the table of every year filter it adds.
        /// </summary>
        protected virtual string mTabellaNumerazione
        {
            get
            {
                return "";
            }
        }

        /// <summary>
        /// Virtual like the other two, so a derived manager can supply a value; this class never
        /// reads it.
        /// </summary>
        protected virtual string mViewNumerazione
        {
            get
            {
                return "";
            }
        }

        /// <summary>
        /// Virtual like the other two, so a derived manager can supply a value; this class never
        /// reads it.
        /// </summary>
        protected virtual string mViewAnagrafica
        {
            get
            {
                return "";
            }
        }

        public ComboControlDescriptor TipoDocumento { get; protected set; }

        public CodeControlDescriptor IdAnagrafica { get; protected set; }

        public CodeControlDescriptor Proprieta { get; protected set; }

        public CodeControlDescriptor Numerazione { get; protected set; }

        public ControlDescriptor NumeroDocumentoDa { get; protected set; }

        public ControlDescriptor NumeroDocumentoA { get; protected set; }

        public ControlDescriptor DataDocumentoDa { get; protected set; }

        public ControlDescriptor DataDocumentoA { get; protected set; }

        public ComboControlDescriptor StatoStampa { get; protected set; }

        public ComboControlDescriptor StatoInvio { get; protected set; }

        public ControlDescriptor AllegaPDFInDocumento { get; protected set; }

        #region ManagerBase Members

        public override void OnInit()
        {
            base.OnInit();
            mServerCommand = this.CreateCommand<ActionViewCommand>();

            // The counterpart lookup takes its starting browser from the shared UI helper, and the
            // numbering lookup gets its year filters from Numerazione_BrowserFilter each time it
            // opens.
            this.IdAnagrafica.BrowserStart = UIUtility.BrowserStartAnagrafiche;
            this.Numerazione.BrowserFilter = this.Numerazione_BrowserFilter;
            // Hiding the combo values once at init is enough, since the list of offered types does
            // not depend on the data.
            this.ImpostaComboTipoDocumento();        
        }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();

            // The property view must be set before the counterpart view, because for receipts
            // ImpostaViewNameAnagrafica reads the chosen property to pick the counterpart.
            ImpostaViewNameProprieta();
            ImpostaViewNameAnagrafica();
            ImpostaViewNameNumerazione();
            ImpostaDynamicContainer();
            // Resets all six status filters to 2, so any status values that came with the loaded
            // entity are replaced.
            ImpostaValorCombo();

            // Attaching the PDF is offered only for issued invoices and issued credit notes; every
            // other type locks the field.
            this.AllegaPDFInDocumento.IsReadOnly = Entity.TipoDocumento != TipologiaDocumento.FatturaEmessa && Entity.TipoDocumento != TipologiaDocumento.NotaDiCreditoEmessa;
        }

        /// <summary>
        /// Limits the numbering lookup to the years implied by the date range.
        /// </summary>
        protected virtual void Numerazione_BrowserFilter(BrowserFilterArg filter)
        {
            string field;
            // Only the provisional ledger view, used for commission invoices, provisional credit
            // notes and commission receipts, keeps its year in the fiscal year column.
            if (Numerazione.ViewName == "SezionaliContabiliProvv")
                field = "CodEsercizio";
            else
                field = "Anno";
            // Each bound of the date range that is set adds its own year bound. For example, a
            // range from 15/03/2023 with no end date gives only "year >= 2023".
            if (!DBHelper.IsNullDate(Entity.DataDocumentoDa))
                filter.Filters.Add(new DataParameter("AnnoDa", field, mTabellaNumerazione, DataType.Int, Operator.GreatEqual, Entity.DataDocumentoDa.Year));

            if (!DBHelper.IsNullDate(Entity.DataDocumentoA))
                filter.Filters.Add(new DataParameter("AnnoA", field, mTabellaNumerazione, DataType.Int, Operator.LessEqual, Entity.DataDocumentoA.Year));

            // With both dates empty, the lookup shows only numberings of the year of the
            // application date, so it is never left unfiltered.
            if (DBHelper.IsNullDate(Entity.DataDocumentoDa) & DBHelper.IsNullDate(Entity.DataDocumentoA))
                filter.Filters.Add(new DataParameter("Anno", field, mTabellaNumerazione, DataType.Int, Operator.Equal, UserContext.Current.DataApplicazione.Year));
        }

        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            base.OnDataChanged(e);
            switch (e.Property)
            {
                // A new document type changes every type-dependent view, panel and default, so the
                // same steps as OnDataLoaded run again in the same order.
                case nameof(Entity.TipoDocumento):
                    this.ImpostaViewNameProprieta();
                    this.ImpostaViewNameAnagrafica();
                    this.ImpostaViewNameNumerazione();
                    this.ImpostaDynamicContainer();
                    this.ImpostaValorCombo();
                    this.AllegaPDFInDocumento.IsReadOnly = Entity.TipoDocumento != TipologiaDocumento.FatturaEmessa && Entity.TipoDocumento != TipologiaDocumento.NotaDiCreditoEmessa;
                    break;
                // Only the counterpart depends on the property, and only for fiscal receipts.
                case nameof(Entity.Proprieta):
                    this.ImpostaViewNameAnagrafica();
                    break;
                default:
                    break;
            }
        }

        protected override void OnAction(string action)
        {
            ResultEntity result = null;
            switch (action)
            {
                case "Execute":
                    // The server outcome is shown in all cases, together with any messages it
                    // returned.
                    result = this.mServerCommand.ExecuteAction("Execute", this.Entity);
                    this.ClientCommand.ShowUserMessage(new TextItem("Elaborazione Terminata"), result.MessageList);
                    break;
                case "Contact":
                    // Toggles the counterpart list of a quote between leads and customers.
                    this.CambiaLeadsCliente();
                    break;
                default:
                    break;
            }
        }

        protected override bool OnAllowAction(string action)
        {
            // Checks run only for Execute; any other action returns true.
            base.OnAllowAction(action);

            if (action == "Execute")
            {
                MessageList errori = new MessageList();

                // The Execute action needs the sales module license; without it the user sees the
                // reason and the action does not run.
                if (!LicenseHelper.IsEnabled(ModuliGestionali.Vendite))
                    errori.Add(new MessageItem("Non è presente il modulo Vendite", -1, MessageType.Error));

                if (errori.Count > 0)
                {
                    this.ClientCommand.ShowUserMessage(new TextItem("Attenzione:"), errori);
                    return false;
                }

                return true;
            }

            return true;
        }

        #endregion ManagerBase Members

        /// <summary>
        /// Points the property lookup at the property view for the current document type. Types not
        /// listed fall back to the customer order properties.
        /// </summary>
        private void ImpostaViewNameProprieta()
        {
            switch (Entity.TipoDocumento)
            {
                case TipologiaDocumento.Preventivo:
                    Proprieta.ViewName = "ProprietaOfferteDiVendita";
                    break;

                case TipologiaDocumento.OrdineDaCliente:
                    Proprieta.ViewName = "ProprietaOrdineDaCliente";
                    break;

                case TipologiaDocumento.DDTEmesso:
                    Proprieta.ViewName = "ProprietaDdtEmessi";
                    break;

                case TipologiaDocumento.FatturaEmessa:
                    Proprieta.ViewName = "ProprietaFattureEmesse";
                    break;

                case TipologiaDocumento.FatturaProvvigioni:
                    Proprieta.ViewName = "ProprietaFattureEmesseProvv";
                    break;

                case TipologiaDocumento.NotaDiCreditoEmessa:
                    Proprieta.ViewName = "ProprietaNoteDiCreditoEmesse";
                    break;

                case TipologiaDocumento.NotaDiCreditoEmessaProvvisoria:
                    Proprieta.ViewName = "ProprietaNoteDiCreditoEmeProvv";
                    break;

                case TipologiaDocumento.RicevutaFiscale:
                    Proprieta.ViewName = "ProprietaRicevuteFiscali";
                    break;

                case TipologiaDocumento.RicevutaFiscaleProvvigione:
                    Proprieta.ViewName = "ProprietaRicevuteFiscaliProvv";

                    break;

                case TipologiaDocumento.DDTEmessoAFornitore:
                    Proprieta.ViewName = "ProprietaDdtEmessiAFornitore";
                    break;

                default:
                    Proprieta.ViewName = "ProprietaOrdineDaCliente";
                    break;
            }
        }

        /// <summary>
        /// Sets both the counterpart type held on the entity and the lookup view that matches it,
        /// so the two always change together.
        /// </summary>
        private void ImpostaViewNameAnagrafica()
        {
            switch (Entity.TipoDocumento)
            {
                case TipologiaDocumento.OrdineDaCliente:
                case TipologiaDocumento.Preventivo:
                case TipologiaDocumento.DDTEmesso:
                case TipologiaDocumento.FatturaEmessa:
                case TipologiaDocumento.NotaDiCreditoEmessa:
                case TipologiaDocumento.FatturaProvvigioni:
                case TipologiaDocumento.NotaDiCreditoEmessaProvvisoria:
                    Entity.TipologiaControparte = TipoAnagraficaOperativa.Cliente;
                    this.IdAnagrafica.ViewName = "AnagraficaClienti";
                    break;

                // Delivery notes to a supplier are the only type here that looks up suppliers.
                case TipologiaDocumento.DDTEmessoAFornitore:
                    Entity.TipologiaControparte = TipoAnagraficaOperativa.Fornitore;
                    this.IdAnagrafica.ViewName = "AnagraficaFornitori";
                    break;

                case TipologiaDocumento.RicevutaFiscale:
                case TipologiaDocumento.RicevutaFiscaleProvvigione:
                    // For commission receipts this test fails, so neither the counterpart type nor
                    // the view is changed and the earlier values remain.
                    if (Entity.TipoDocumento == TipologiaDocumento.RicevutaFiscale)
                    {
                        if (!string.IsNullOrWhiteSpace(this.Entity.Proprieta))
                        {
                            // The counterpart depends on the accounting reason linked to the
                            // chosen receipt property: a cash register account means the receipt
                            // is booked to a register, otherwise to a customer.
                            Common.ProprietaDocumentoOperativo prop = (Common.ProprietaDocumentoOperativo)AlbeTorCommon.GetProprietaDocumentoVendita(this.mServerCommand.AlbeTor, this.Entity.Proprieta);
                            if (prop.CausaleContabileEDI.TipoAnagrafica == TipoAnagraficaOperativa.CassaCorrispettivi)
                            {
                                Entity.TipologiaControparte = TipoAnagraficaOperativa.CassaCorrispettivi;
                                this.IdAnagrafica.ViewName = "CasseCorrispettivi";
                            }
                            else
                            {
                                Entity.TipologiaControparte = TipoAnagraficaOperativa.Cliente;
                                this.IdAnagrafica.ViewName = "AnagraficaClienti";

                            }
                        }
                        else
                        {
                            // With no property chosen yet, a fiscal receipt defaults to a cash
                            // register.
                            Entity.TipologiaControparte = TipoAnagraficaOperativa.CassaCorrispettivi;
                            this.IdAnagrafica.ViewName = "CasseCorrispettivi";
                        }
                    }
                    break;
                default:
                    Entity.TipologiaControparte = TipoAnagraficaOperativa.Cliente;
                    this.IdAnagrafica.ViewName = "AnagraficaClienti";
                    break;
            }
        }

        /// <summary>
        /// Points the numbering lookup at the numbering source of the current type: quote and order
        /// classes, delivery note books, VAT registers, or provisional ledgers for the commission
        /// and provisional types. The view name set here is what Numerazione_BrowserFilter tests to
        /// choose the year column.
        /// </summary>
        private void ImpostaViewNameNumerazione()
        {
            switch (Entity.TipoDocumento)
            {
                case TipologiaDocumento.Preventivo:
                    Numerazione.ViewName = "CodClasseOfferteVendita";
                    break;

                case TipologiaDocumento.OrdineDaCliente:
                    Numerazione.ViewName = "CodClasseOrdiniAttivi";
                    break;

                case TipologiaDocumento.DDTEmesso:
                    Numerazione.ViewName = "CodBollettariVendita";
                    break;

                case TipologiaDocumento.FatturaEmessa:
                    Numerazione.ViewName = "SezionaliIvaAttivi";
                    break;

                case TipologiaDocumento.FatturaProvvigioni:
                case TipologiaDocumento.NotaDiCreditoEmessaProvvisoria:
                case TipologiaDocumento.RicevutaFiscaleProvvigione:
                    Numerazione.ViewName = "SezionaliContabiliProvv";
                    break;

                case TipologiaDocumento.NotaDiCreditoEmessa:
                    Numerazione.ViewName = "SezionaliIvaAttivi";
                    break;

                case TipologiaDocumento.RicevutaFiscale:
                    Numerazione.ViewName = "SezionaliIvaAttivi";
                    break;

                case TipologiaDocumento.DDTEmessoAFornitore:
                    Numerazione.ViewName = "CodBollettariVendita";

                    break;

                default:
                    Numerazione.ViewName = "SezionaliIvaAttivi";
                    break;
            }
        }

        private void ImpostaComboTipoDocumento()
        {
            // Clearing first lets the method run again without adding the same hidden value twice.
            this.TipoDocumento.HiddenValues.Clear();
            this.TipoDocumento.HiddenValues.Add((int)TipologiaDocumento.DocumentoGenericoReso);
            this.TipoDocumento.HiddenValues.Add((int)TipologiaDocumento.MovimentoDiMagazzino);
            this.TipoDocumento.HiddenValues.Add((int)TipologiaDocumento.MovimentoCespite);
            this.TipoDocumento.HiddenValues.Add((int)TipologiaDocumento.DocumentoRiepilogoVendita);
            this.TipoDocumento.HiddenValues.Add((int)TipologiaDocumento.ControOrdine);
            this.TipoDocumento.HiddenValues.Add((int)TipologiaDocumento.MOVIMENTODAELANAVTEVA);
            this.TipoDocumento.HiddenValues.Add((int)TipologiaDocumento.IncassoAmazonBEA);
            this.TipoDocumento.HiddenValues.Add((int)TipologiaDocumento.ChiusuraFiscaleGiornaliera);
            this.TipoDocumento.HiddenValues.Add((int)TipologiaDocumento.MOVIMENTODAMARCA);
            this.TipoDocumento.HiddenValues.Add((int)TipologiaDocumento.MovimentoDaAgenzia);
            this.TipoDocumento.HiddenValues.Add((int)TipologiaDocumento.MovimentoContabileDiversoAcquisti);
            this.TipoDocumento.HiddenValues.Add((int)TipologiaDocumento.MovimentoContabileDiversoVendite);
            this.TipoDocumento.HiddenValues.Add((int)TipologiaDocumento.CreazioneDistintaDiBonifico);
            this.TipoDocumento.HiddenValues.Add((int)TipologiaDocumento.OrdineProduzioneCT);

            this.TipoDocumento.HiddenValues.Add((int)TipologiaDocumento.ConsuntivoProduzione);
            this.TipoDocumento.HiddenValues.Add((int)TipologiaDocumento.Tesoreria);
            this.TipoDocumento.HiddenValues.Add((int)TipologiaDocumento.Tesoreria_Partita);
            this.TipoDocumento.HiddenValues.Add((int)TipologiaDocumento.MovimenteContabileHR_BuoniPasto);
            this.TipoDocumento.HiddenValues.Add((int)TipologiaDocumento.MovimentoContabileHR_Stipendi);
            this.TipoDocumento.HiddenValues.Add((int)TipologiaDocumento.MovimentoContabilePartitario);
        }

        /// <summary>
        /// Sets the six status filters on the entity to the same value; it runs on load and on
        /// every change of document type, so earlier status choices are overwritten.
        /// </summary>
        private void ImpostaValorCombo()
        {
            this.Entity.StatoDocumento = 2;
            this.Entity.StatoEmissione = 2;
            this.Entity.StatoInvio = 2;
            this.Entity.StatoMagazzino = 2;
            this.Entity.StatoRegistrazione = 2;
            this.Entity.StatoStampa = 2;
        }

        /// <summary>
        /// Leaves exactly one of the four advanced filter panels visible: the one for delivery
        /// notes, quotes, orders or other issued documents. Types not listed use the issued
        /// documents panel.
        /// </summary>
        private void ImpostaDynamicContainer()
        {
            // Clears every hidden container, not only these four, so the set is rebuilt from
            // scratch for each type.
            this.DynamicContainers.HiddenContainers.Clear();
            switch (Entity.TipoDocumento)
            {
                case TipologiaDocumento.DDTEmessoAFornitore:
                case TipologiaDocumento.DDTEmesso:
                    this.DynamicContainers.HiddenContainers.Add("FincatoDocumentiEmessiAvanzate");
                    this.DynamicContainers.HiddenContainers.Add("FincatoOffertaDiVenditaAvanzate");
                    this.DynamicContainers.HiddenContainers.Add("FincatoOrdineDaClienteAvanzate");
                    // The container removed is the one to show; after the Clear it was not in the
                    // hidden list anyway.
                    this.DynamicContainers.HiddenContainers.Remove("FincatoDDTEmessoAvanzate");
                    break;
                case TipologiaDocumento.Preventivo:
                    this.DynamicContainers.HiddenContainers.Add("FincatoDDTEmessoAvanzate");
                    this.DynamicContainers.HiddenContainers.Add("FincatoDocumentiEmessiAvanzate");
                    this.DynamicContainers.HiddenContainers.Add("FincatoOrdineDaClienteAvanzate");
                    this.DynamicContainers.HiddenContainers.Remove("FincatoOffertaDiVenditaAvanzate");
                    break;
                case TipologiaDocumento.OrdineDaCliente:
                    this.DynamicContainers.HiddenContainers.Add("FincatoDDTEmessoAvanzate");
                    this.DynamicContainers.HiddenContainers.Add("FincatoDocumentiEmessiAvanzate");
                    this.DynamicContainers.HiddenContainers.Add("FincatoOffertaDiVenditaAvanzate");
                    this.DynamicContainers.HiddenContainers.Remove("FincatoOrdineDaClienteAvanzate");
                    break;
                case TipologiaDocumento.FatturaEmessa:
                case TipologiaDocumento.NotaDiCreditoEmessa:
                case TipologiaDocumento.RicevutaFiscale:
                    this.DynamicContainers.HiddenContainers.Add("FincatoDDTEmessoAvanzate");
                    this.DynamicContainers.HiddenContainers.Add("FincatoOffertaDiVenditaAvanzate");
                    this.DynamicContainers.HiddenContainers.Add("FincatoOrdineDaClienteAvanzate");
                    this.DynamicContainers.HiddenContainers.Remove("FincatoDocumentiEmessiAvanzate");
                    break;
                default:
                    this.DynamicContainers.HiddenContainers.Add("FincatoDDTEmessoAvanzate");
                    this.DynamicContainers.HiddenContainers.Add("FincatoOffertaDiVenditaAvanzate");
                    this.DynamicContainers.HiddenContainers.Add("FincatoOrdineDaClienteAvanzate");
                    this.DynamicContainers.HiddenContainers.Remove("FincatoDocumentiEmessiAvanzate");
                    break;
            }
        }

        /// <summary>
        /// Has effect only for quotes, the one type that can be addressed to a lead.
        /// </summary>
        protected void CambiaLeadsCliente()
        {
            if (this.Entity.TipoDocumento == TipologiaDocumento.Preventivo)
            {
                // The chosen counterpart is cleared first, because its id belongs to the list the
                // user is leaving.
                this.Entity.IdAnagrafica = 0;
                if (this.Entity.TipologiaControparte != TipoAnagraficaOperativa.Leads)
                {
                    this.IdAnagrafica.ViewName = "AnagraficaLeads";
                    this.Entity.TipologiaControparte = TipoAnagraficaOperativa.Leads;
                }
                else
                {
                    this.IdAnagrafica.ViewName = "AnagraficaClienti";
                    this.Entity.TipologiaControparte = TipoAnagraficaOperativa.Cliente;
                }
            }
        }
    }
}
