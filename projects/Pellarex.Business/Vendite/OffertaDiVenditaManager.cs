/*
 * Manages the card for a sales offer on top of DocumentoVenditaManager, where the counterpart can
 * be a lead or a client and many fields and lookups follow that choice. OnInit wires lookup views
 * and year filters, while OnDataLoaded, OnAfterAction and the LeadsCliente action reapply the
 * read-only rules whenever the document or its counterpart type changes. Row edits reprice a row
 * when delivery dates drive the price list, and round quantities up to the client's orderable
 * multiple. On save the offer state is stamped from the document properties, and the
 * TrasformaOfferta action converts the offer through a server-prepared modal. Document operations
 * are set to number the offer, but not to register, print or touch stock.
 */
using System;
using System.Linq;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Factories;
using Pellarex.EstroAF.Core;
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.Operativi;
using Pellarex.Magazzino;
using Pellarex.Analitica;
using Pellarex.Agenti;

namespace Pellarex.Vendite
{
    public class OffertaDiVenditaManager : DocumentoVenditaManager
    {

        public OffertaDiVenditaManager()
        { }

        public OffertaDiVenditaEntity Entity
        {
            get { return (OffertaDiVenditaEntity)mEntity; }

        }

        //controlli
        public CodeControlDescriptor CodClasseOfferta { get; protected set; }
        /// <summary>
        /// Both control descriptors are dereferenced in OnInit, so they must already be assigned
        /// when it runs.
        /// </summary>
        public CodeControlDescriptor RigheDocumento_StatoOfferta { get; protected set; }

        protected override String GetViewNameProprietaDocumento
        {
            get
            {
                return "ProprietaOfferteDiVendita";
            }
        }

        protected override String GetItemNameStampa
        {
            get { return "RptStampaOfferteDiVendita"; }
        }

        protected override RigaDocumentoVendita CreateRiga()
        {
            return new RigaDocumentoOfferteDiVendita();
        }


        /// <summary>
        /// Picks the counterpart lookup view from the current type, leads or clients; OnDataChanged
        /// and the LeadsCliente action reassign it after the type can change.
        /// </summary>
        protected override string GetViewNameAnagrafica
        {
            get
            {
                if (Entity.TipologiaAnagrafica == TipoAnagrafica.Lead)
                {
                    return "AnagraficaLeads";
                }
                else
                {
                    return "AnagraficaClienti";
                }
            }
        }


        /// <summary>
        /// Limits the offer-class lookup to classes whose Anno equals the registration year, for
        /// example only 2024 classes for an offer registered in 2024; with no entity loaded no
        /// filter is added.
        /// </summary>
        private void CodClasseOfferta_BrowserFilter(Pellarex.EstroAF.BrowserFilterArg filters)
        {
            if (Entity != null)
            {
                filters.Filters.Add(new DataParameter("Anno", "Anno", null, DataType.Int, Operator.Equal, Entity.DataRegistrazione.Year));
            }
        }

        /// <summary>
        /// Same year filter as for the offer class, applied to the order-class lookup.
        /// </summary>
        private void CodClasse_BrowserFilter(Pellarex.EstroAF.BrowserFilterArg filters)
        {
            if (Entity != null)
            {


                filters.Filters.Add(new DataParameter("Anno", "Anno", null, DataType.Int, Operator.Equal, Entity.DataRegistrazione.Year));

            }
        }


        /// <summary>
        /// Runs after base initialisation so the descriptors exist; it attaches the year filters,
        /// the lookup views and the browser-start hook for the row offer-state column.
        /// </summary>
        public override void OnInit()
        {
            base.OnInit();

            CodClasseOfferta.BrowserFilter = CodClasseOfferta_BrowserFilter;
            CodClasseOfferta.ViewName = "CodClasseOfferteVendita";

            CodClasse.BrowserFilter = CodClasse_BrowserFilter;
            CodClasse.ViewName = "CodClasseOrdiniAttivi";

            IdStatoOfferta.ViewName = "StatoOfferta";
            RigheDocumento_StatoOfferta.ViewName = "StatoOffertaGriglia";

            RigheDocumento_StatoOfferta.BrowserStart = RigheDocumento_StatoOfferta_BrowserStart;
        }

        
        /// <summary>
        /// Field rules run after the base load so they see the loaded entity; the offer class is
        /// locked once a number is assigned, because the number is derived from it.
        /// </summary>
        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();

            ImpostaOffertaLeads(false);
            ImpostaVisibilitaCampiOffertaDiVendita();
            ImpostaAbilitazioneCampiOffertaDiVendita();

            AbilitaIndirizziAlternativi();
            CodClasseOfferta.IsReadOnly = this.Entity.NumerazioneGiaAssegnata;

            this.RiferimentoDocumento.IsReadOnly = true;
        }

        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            // The type is read before the base handler runs so a change of property code that
            // switches between lead and client can be detected afterwards.
            TipoAnagrafica tipoAssocitoPrecedente = Entity.TipologiaAnagrafica;
            base.OnDataChanged(e);

            switch (e.Property)
            {
                case "ClasseOfferta":
                    OnDataChanged_CodClasseOfferta();
                    break;

                case "CodiceProprieta":
                    IdAnagrafica.ViewName = GetViewNameAnagrafica;

                    if (tipoAssocitoPrecedente != Entity.TipologiaAnagrafica)
                    {
                        // A counterpart chosen from the other view no longer matches the new type,
                        // so it is cleared.
                        Entity.IdAnagrafica = 0;
                    }

                    ImpostaOffertaLeads(false);
                    break;

            }

        }

        /// <summary>
        /// Handles changes inside the rows and the offer tail; rows fall through to the base
        /// handler, while offer-tail state changes are handled here only.
        /// </summary>
        protected override void OnDataSlaveChanged(DataSlaveChangedEventArgs e)
        {
            switch (e.DataSlave)
            {
                case "RigheDocumento":
                    RigaDocumentoOfferteDiVendita riga = e.CurrentItem as RigaDocumentoOfferteDiVendita;
                    switch (e.Property)
                    {

                        case "DataPresConsegnaRichiesta":
                        case "DataPresConsegnaConfermata":

                            base.OnDataSlaveChanged(e);
                            // Repricing happens only when the property says the price-list date
                            // follows the delivery date, and never for imported rows. Prices are
                            // read again, the row totals recomputed with the document's currency,
                            // VAT and discount settings, then the document totals.
                            if (this.Entity.ProprietaEDI.DataListinoDaDataConsegna && !riga.RigaImportata)
                            {
                                PrezziScontiProdottoRigaDocumento prezziSconti = AlbeTorOperativo.GetPrezziScontiProdottoRigaDocumento(this.mServerCommand.AlbeTor, this.Entity, riga);
                                this.Entity.SetPrezziArticolo(riga, prezziSconti);
                                this.Entity.CalcolaTotaliRiga(riga, this.Entity.CambioDocumentoEDI, this.Entity.Impostazioni.NoScontoSuOmaggio, this.Entity.TipoDocumento,
                                    this.Entity.CastellettoIvaEDI.LeggiAliquotaIva(riga.Iva), this.Entity.ValoreUnitarioIvato, this.Entity.QuadraImpostaInValuta,
                                    this.Entity.DettaglioAgentiEDI, this.Entity.Impostazioni.TipoScontoListino, this.Entity.Impostazioni.ScontoAValoreUnitario);
                                this.CalcolaTotali(false);
                            }
                            break;

                        case "Quantita":
                            // For an article managed in multiples the user is warned first, then
                            // the quantity is rounded up, e.g. 12 with a minimum of 5 becomes 15,
                            // and only then does the base handler process the new quantity.
                            if (riga.GestisciMultipli)
                            {
                                MessageList messages = new MessageList();
                                messages.Add(new Pellarex.EstroAF.MessageItem("Esiste la Gestione Multipli per questo articolo. E' stata cambiata la quantità al multiplo superiore"));
                                this.ClientCommand.ShowUserMessage(new TextItem("Attenzione:"), messages);

                                riga.Quantita = CalcoloMultiplo(riga.Articolo, Entity.IdAnagrafica, riga.Quantita);

                            }

                            base.OnDataSlaveChanged(e);
                            break;

                        default:
                            base.OnDataSlaveChanged(e);
                            break;
                    }

                    break;

                case "CodaOfferta":
                    // A new offer state in the tail is copied as a description onto the rows;
                    // clearing the lookup writes an empty description.
                    if (e.Property == "IdStatoOfferta")
                    {
                        if (this.IdStatoOfferta.LastBrowserResult != null)
                        {
                            this.Entity.SetStatoOffertaRighe(this.IdStatoOfferta.LastBrowserResult.Description);
                            break;
                        }
                        else
                        {
                            this.Entity.SetStatoOffertaRighe(string.Empty);
                            break;
                        }
                    }
                    break;

                default:
                    base.OnDataSlaveChanged(e);
                    break;
            }


        }



        protected override void OnAction(string action)
        {
            base.OnAction(action);

            switch (action)
            {
                case "LeadsCliente":
                    // Toggles the counterpart between lead and client, then clears the
                    // counterpart, both addresses and the withholding-tax settings, since they
                    // belonged to the previous counterpart. Lookup view and field locks are
                    // refreshed to match.
                    if (Entity.TipologiaAnagrafica == TipoAnagrafica.Lead)
                    {
                        Entity.TipologiaAnagrafica = TipoAnagrafica.Cliente;
                    }
                    else
                    {
                        Entity.TipologiaAnagrafica = TipoAnagrafica.Lead;
                    }
                    Entity.IdAnagrafica = 0;
                    this.Entity.CodaDocumento.IndirizzoFattura = 0;
                    this.Entity.CodaDocumento.IndirizzoMerce = 0;
                    IdAnagrafica.ViewName = GetViewNameAnagrafica;
                    ImpostaAbilitazioneCampiOffertaDiVendita();

                    this.Entity.CodaDocumento.SoggettoARitenutaAccontoAttiva = false;
                    this.Entity.CodaDocumento.PercentualeRitenutaAccontoAttiva = 0;
                    this.Entity.CodaDocumento.RitenutaAccontoManuale = false;
                    AbilitaControlliRitenutaAcconto();

                    AbilitaIndirizziAlternativi();

                    break;

                case "ImportatoreOfferteDiVendita":
                    ApriImportatore("ImportatoreOfferteDiVendita", TipologiaDocumento.OffertaDiVendita, false);
                    break;

                case "TrasformaOfferta":

                    // The conversion parameters are fetched from the server by the offer's
                    // property code and order class, then the source offer id is set before the
                    // modal opens.
                    GenericParamEntity filter = new GenericParamEntity();
                    filter.Parameters.Add(new DataParameter("ProprietaOfferta", DataType.String, this.Entity.CodiceProprieta));
                    filter.Parameters.Add(new DataParameter("ClasseOrdine", DataType.String, this.Entity.ClasseOrdine));

                    var par = this.mServerCommand.GetEntity<TrasformaOffertaClienteEntity>("TrasformaOffertaCliente", filter);
                    par.IdOfferta = this.Entity.IdDocumento;

                    var trasformaResult = this.ClientCommand.ShowModal<ResultEntity>("TrasformaOffertaCliente", par);
                    if (trasformaResult != null && trasformaResult.MessageList.HasInfos)
                    {
                        // The offer is closed on success only if the sales properties say
                        // quantities are fulfilled from the offer; the messages are shown either
                        // way.
                        if (this.Entity.ProprietaVenditaEDI.EvasioneQtaOfferta == true)
                            this.Entity.StatoChiusura = Enum.StatoChiusuraDocumento.Chiuso;

                        this.ClientCommand.ShowUserMessage(new TextItem("Operazione Terminata"), trasformaResult.MessageList);
                    }

                    break;

            }
        }

        protected override void OnAfterAction(string action)
        {
            base.OnAfterAction(action);
            switch (action)
            {
                // After insert or modify the lead-dependent field locks are reapplied.
                case "Insert":
                case "Modify":
                    ImpostaAbilitazioneCampiOffertaDiVendita();
                    break;
                case "ImportatoreOfferteDiVendita":
                    // Imported offers may carry a different counterpart type, so the lookup view
                    // is re-chosen and the counterpart id reapplied.
                    ImpostaOffertaLeads(true);
                    break;
            }

        }

        protected override bool OnAllowAction(string action)
        {
            switch (action)
            {
                case "LeadsCliente":
                    // Switching between lead and client is allowed only while the card is being
                    // inserted or edited; in that state the request falls through to the base
                    // rule.
                    if (this.Entity.EntityState == CardEntityState.None)
                    {
                        return false;
                    }
                    break;

                case "TrasformaOfferta":

                    // Transformation needs a saved, open, numbered offer with no row already
                    // flagged InTrasformazione.
                    if (this.Entity.EntityState != CardEntityState.None ||
                        this.Entity.StatoChiusura != StatoChiusuraDocumento.Aperto ||
                        !this.Entity.NumerazioneGiaAssegnata ||
                        this.Entity.GetRigheDocumento<RigaDocumentoOperativo>().Where(a => a.InTrasformazione).Count() > 0)
                    {
                        return false;
                    }

                    // It is also refused while the authorisation is sent, closed or rejected.
                    if (this.Entity.StatoAutorizzazione == StatoAutorizzazione.Inviato ||
                        this.Entity.StatoAutorizzazione == StatoAutorizzazione.Chiuso ||
                        this.Entity.StatoAutorizzazione == StatoAutorizzazione.Rifiutato)
                    {
                        return false;
                    }


                    // Once these checks pass the base rule is not consulted.
                    return true;

            }

            return base.OnAllowAction(action);
        }

        protected override MessageList OnBeforeAction(string action)
        {
            // The offer state is stamped before the base pre-save steps run, so they see the
            // updated values.
            if (action == "Save")
            {
                AggiornaStatoOfferta();
            }

            return base.OnBeforeAction(action);
        }

        protected override OperazioniDocumentiParamEntity ImpostaOperazioniDocumentiParamEntity()
        {
            OperazioniDocumentiParamEntity opParameter = base.ImpostaOperazioniDocumentiParamEntity();

            // An offer is numbered unless it is already issued, and is never registered, printed
            // or posted to stock.
            opParameter.NumeraDocumento = true;
            opParameter.RegistraDocumento = false;
            if (Entity.Emesso)
            {
                opParameter.NumeraDocumento = false;
            }
            opParameter.StampaDocumento = false;
            opParameter.RegistraMagazzino = false;
            opParameter.AggiornaValoriMagazzino = false;

            return opParameter;
        }


        private void RigheDocumento_StatoOfferta_BrowserStart(BrowserStartArg arg)
        {
            UIUtility.BrowserStartStatoOfferte(arg);
        }

        /// <summary>
        /// Reference and shipping counterparts make sense only for a client: for any other type
        /// they are locked and reset to 0.
        /// </summary>
        private void AbilitaIndirizziAlternativi()
        {
            if (Entity.TipologiaAnagrafica != TipoAnagrafica.Cliente)
            {
                this.IdAnagraficaRiferimento.IsReadOnly = true;
                this.IdAnagraficaSpedizione.IsReadOnly = true;
                this.Entity.CodaDocumento.IdAnagraficaRiferimento = 0;
                this.Entity.CodaDocumento.IdAnagraficaSpedizione = 0;
            }
            else
            {
                this.IdAnagraficaRiferimento.IsReadOnly = false;
                this.IdAnagraficaSpedizione.IsReadOnly = false;
            }
        }

        #region Proprieta Documento Precollegate

        private void OnDataChanged_CodClasseOfferta()
        {
            if (this.Entity.EntityState == CardEntityState.Added)
            {
                // On a new card a change of offer class takes a fresh number, since numbering
                // depends on the class.
                Entity.NumeroDocumento = GetNumeroDocumento();
            }

        }

        #endregion

        #region Funzioni per impostare la visibilità o meno dei campi in base ad Offerta/Leads

        private void ImpostaOffertaLeads(bool daImportazione)
        {
            // From import, the id is cleared, the view for the current type is chosen, and the id
            // is written back, so it is set again against the matching lookup.
            if (daImportazione)
            {
                int idAnagrafica = Entity.IdAnagrafica;
                this.Entity.IdAnagrafica = 0;

                if (Entity.TipologiaAnagrafica == TipoAnagrafica.Lead)
                {
                    this.IdAnagrafica.ViewName = "AnagraficaLeads";
                }
                else
                {
                    this.IdAnagrafica.ViewName = "AnagraficaClienti";
                }
                this.Entity.IdAnagrafica = idAnagrafica;
            }

            // A lead has no billing or delivery address and no bank, so these are locked for
            // leads.
            this.idIndirizzoFattura.IsReadOnly = Entity.TipologiaAnagrafica == TipoAnagrafica.Lead;
            this.IdIndirizzoMerce.IsReadOnly = Entity.TipologiaAnagrafica == TipoAnagrafica.Lead;
            this.IdBanca.IsReadOnly = Entity.TipologiaAnagrafica == TipoAnagrafica.Lead;
        }
        #endregion

        #region Funzioni per impostare i campi in base alle impostazioni di Offerta di Vendita

        /// <summary>
        /// Hides operations and options that an offer never carries, like stock, registration and
        /// accompanying invoice, and locks accounting fields; public-administration checks stay
        /// editable only for a public entity.
        /// </summary>
        private void ImpostaVisibilitaCampiOffertaDiVendita()
        {
            this.StatoOrdine.IsReadOnly = true;

            // disabilito alcune voci nei check "Oprazioni svolte" ed "Opzioni contabili"
            OperazioniDocumento.HiddenValues.Add("Magazzino");
            OperazioniDocumento.HiddenValues.Add("Registrato");
            OperazioniDocumento.HiddenValues.Add("Stampato");
            OpzioniContabili.HiddenValues.Add("SegueFattura");
            OpzioniContabili.HiddenValues.Add("Accompagnatoria");
            OpzioniScadenze.HiddenValues.Add("ScadenzeManuali");
            OpzioniScadenze.HiddenValues.Add("ScadenzeModificate");

            this.Riferimento.IsReadOnly = true;
            this.Partita.IsReadOnly = true;
            this.DataIva.IsReadOnly = true;
            this.DataCompetenza.IsReadOnly = true;
            Priorita.IsReadOnly = true;
            this.ControlliPA.IsReadOnly = !this.Entity.Impostazioni.IsEntePubblico;
            this.StatoDocumentoPA.IsReadOnly = true;

        }

        private void ImpostaAbilitazioneCampiOffertaDiVendita()
        {
            // Repeats the lead locks of ImpostaOffertaLeads and also locks the customer account
            // for leads.
            this.IdBanca.IsReadOnly = Entity.TipologiaAnagrafica == TipoAnagrafica.Lead;

            this.idIndirizzoFattura.IsReadOnly = Entity.TipologiaAnagrafica == TipoAnagrafica.Lead;
            this.IdIndirizzoMerce.IsReadOnly = Entity.TipologiaAnagrafica == TipoAnagrafica.Lead;
            this.ContoClienteFornitore.IsReadOnly = Entity.TipologiaAnagrafica == TipoAnagrafica.Lead;
        }

        #endregion

        #region Funzione per aggiornare lo stato dell'offerta

        void AggiornaStatoOfferta()
        {
            // Applies only to a new offer with at least one row. The header state is set from the
            // property's emission state only when one is configured and the header has none, while
            // the rows always receive the emission description.
            if (this.Entity.EntityState == CardEntityState.Added && this.Entity.RigheDocumento.Count > 0)
            {
                if (this.Entity.ProprietaEDI.StatoOffertaEmissione > 0 && this.Entity.CodaOfferta.IdStatoOfferta <= 0)
                {
                    this.Entity.CodaOfferta.IdStatoOfferta = this.Entity.ProprietaEDI.StatoOffertaEmissione;
                }

                this.Entity.SetStatoOffertaRighe(this.Entity.ProprietaEDI.DescrizioneStatoOffertaEmissione);
            }

        }


        #endregion

        #region Funzione per il calcolo della quantità al multiplo ordinabile

        /// <summary>
        /// Rounds the quantity up to the next multiple of the client's minimum orderable quantity.
        /// For example, 7 with a minimum of 5 gives resto 2 and a result of 10. 10 stays 10. A
        /// minimum of 0 returns the quantity unchanged.
        /// </summary>
        private decimal CalcoloMultiplo(string articolo, int idAnagrafica, decimal qtaInserita)
        {
            // The minimum orderable quantity is read for the article and counterpart looked up as
            // a client.
            decimal qtaMinima =
            AlbeTorCommon.GetProdottiClientiFornitori(this.mServerCommand.AlbeTor, articolo, idAnagrafica, TipoAnagrafica.Cliente).QuantitaMinimaOrdinabile;

            // qtaMinima is tested first so the modulo never divides by zero, which for decimal
            // throws DivideByZeroException.
            if (qtaMinima == 0 || qtaInserita % qtaMinima == 0 || qtaInserita == 0)
                return qtaInserita;
            else
            {
                decimal resto = qtaInserita % qtaMinima;
                return qtaInserita + qtaMinima - resto;
            }
        }
        #endregion
    }
}
