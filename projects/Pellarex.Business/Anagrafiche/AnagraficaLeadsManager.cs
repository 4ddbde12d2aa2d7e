/*
 * Drives the edit card for a lead record: it wires the lookup browsers for agents, ledger
 * accounts, VAT rates and price-list rows, decides which toolbar actions are enabled, and
 * dispatches lead-specific actions. When the lead-to-customer modal returns without errors, the
 * shared flag mDisabilitaModificaCancellazione turns off most actions until the next data load
 * resets it. When validity-date management is enabled, the browser filters show only records whose
 * end date is after the application date or empty. Changes to detail data copy the list type onto
 * price-list rows and keep the second agent tied to the first.
 */
using System;

using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.Enum;
using Pellarex.CRM;
using Pellarex.Listini;
using Pellarex.Common;

namespace Pellarex.Anagrafiche
{
    public class AnagraficaLeadsManager : AnagraficaManager
    {
        #region Membri privati

        /// <summary>
        /// Only ConvertiInCliente sets this to true, and only when the conversion returns no
        /// errors; OnDataLoaded resets it to false on every load, and OnAllowAction reads it to
        /// deny most actions.
        /// </summary>
        protected bool mDisabilitaModificaCancellazione;

        #endregion

        #region Proprietà publiche

        public ControlDescriptor ConvertitoInCliente { get; protected set; }
        public ControlDescriptor DataConversione { get; protected set; }
        public CodeControlDescriptor IdAgente { get; protected set; }
        public CodeControlDescriptor IdAgente2 { get; protected set; }
        public CodeControlDescriptor CodContropartita { get; protected set; }
        public CodeControlDescriptor CodConto { get; protected set; }
        public CodeControlDescriptor IvaDefault { get; protected set; }
        //Listini
        public GridControlDescriptor RigheListino { get; protected set; }
        public CodeControlDescriptor RigheListino_Descrizione { get; protected set; }
        public ComboControlDescriptor UsaScaglioni { get; protected set; }
        #endregion

        #region Costruttore

        public AnagraficaLeadsManager()
        {
        }

        #endregion

        #region Proprietà pubbliche ridefinite

        /// <summary>
        /// Casts the base mEntity, so any access throws InvalidCastException if the loaded entity
        /// is not an AnagraficaLeadsEntity.
        /// </summary>
        public new AnagraficaLeadsEntity Entity
        {
            get
            {
                return (AnagraficaLeadsEntity)mEntity;
            }
        }

        #endregion

        #region Viste

        /// <summary>
        /// Runs base initialization first, then assigns views, start points and filters, so every
        /// descriptor property must already be non-null at this point.
        /// </summary>
        public override void OnInit()
        {
            base.OnInit();

            IdAgente.ViewName = "AnagraficaAgenti";
            IdAgente.BrowserStart = UIUtility.BrowserStartAnagrafiche;
            IdAgente.BrowserFilter = Agenti_BrowserFilter;

            IdAgente2.ViewName = "AnagraficaAgenti";
            IdAgente2.BrowserStart = UIUtility.BrowserStartAnagrafiche;
            IdAgente2.BrowserFilter = Agenti_BrowserFilter;

            // Both account lookups use the same sub-account view but different filters: this one
            // keeps accounts whose TipoCliFor is Nessuna, while CodConto keeps customer accounts.
            CodContropartita.ViewName = "PianoDeiContiSoloSottoconti";
            CodContropartita.BrowserStart = UIUtility.BrowserStartPDC;
            CodContropartita.BrowserFilter = CodContropartita_BrowserFilter;

            CodConto.ViewName = "PianoDeiContiSoloSottoconti";
            CodConto.BrowserFilter = CodConto_BrowserFilter;
            CodConto.BrowserStart = UIUtility.BrowserStartPDC;

            RigheListino.BeforeDataEdit = RigheListino_BeforeDataEdit;
            RigheListino.CurrentPositionChanged = RigheListino_CurrentPositionChanged;
            RigheListino_Descrizione.ViewName = "ListinoGriglia";
            RigheListino_Descrizione.BrowserFilter = RigheListino_Descrizione_BrowserFilter;

            // Unlike the other lookups, no BrowserStart is set here.
            IvaDefault.ViewName = "AliquoteIvaNonIndetraibili";
            IvaDefault.BrowserFilter = IvaDefault_BrowseFilter;
        }

        #endregion

        #region Gestione Eventi Manager

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();

            // The conversion date is read-only after every load; only the conversion process fills
            // it.
            this.DataConversione.IsReadOnly = true;
            this.mDisabilitaModificaCancellazione = false;

            // The second agent is editable only when a first agent is set and agents are managed
            // in the header; for example, Agente = 0 locks it even if GestioneAgentiinTesta is
            // true.
            IdAgente2.IsReadOnly = Entity.AltriDati.Agente == 0 || !Entity.AltriDati.GestioneAgentiinTesta;

            // This only hides the control and never shows it again, so it stays hidden for the
            // session when the CRM module is not licensed.
            if (!LicenseHelper.IsEnabled(ModuliGestionali.CRM))
            {
                UsaScaglioni.IsVisible = false;
            }
        }

        protected override bool OnAllowAction(string action)
        {
            // Conversion needs a record with no pending changes (state None) that has not already
            // been converted since the last load; unlike the standard actions, it does not ask the
            // base class.
            if (action == "ConvertiInCliente")
                return Entity.EntityState == CardEntityState.None && !mDisabilitaModificaCancellazione;
            else if (action == "VisualizzaAttivita" || action == "ImpostaInvioMail")
                return !mDisabilitaModificaCancellazione;
            else if (action == "InserisciAttivita"
                || action == "VerificaAnagrafica"
                || action == "Insert"
                || action == "Modify"
                || action == "Delete"
                || action == "Search"
                || action == "Duplicate"
                || action == "Refresh"
                || action == "Print"
                || action == "MovePrevious"
                || action == "MoveNext")
                return base.OnAllowAction(action) && !mDisabilitaModificaCancellazione;
            else if (action == "RicercaPartitaIVA")
            {
                // The VAT-number lookup is allowed only while the record is being inserted or
                // modified, whatever the flag or the base rules say.
                if (Entity.EntityState == CardEntityState.Added || Entity.EntityState == CardEntityState.Modified)
                {
                    return true;
                }
                return false;
            }
            else
                return base.OnAllowAction(action);
        }

        protected override void OnAction(string action)
        {
            // The base handler runs first for every action; the branches below add only the
            // lead-specific actions, and any other action reaches only the base.
            base.OnAction(action);
            if (action == "ConvertiInCliente")
            {
                ConvertiInCliente();
            }
            else if (action == "CruscottoLead")
            {
                // The dashboard covers the calendar month of the application date; for example, an
                // application date of 15 March gives 1 March to 31 March.
                ParametriAperturaCruscottoAttivitaOpportunita param = new ParametriAperturaCruscottoAttivitaOpportunita();
                param.IdAnagrafica = Entity.IdAnagrafica;
                param.DataInizio = DateUtility.PrimoGiornoMese(UserContext.Current.DataApplicazione);
                param.DataFine = DateUtility.UltimoGiornoMese(UserContext.Current.DataApplicazione);
                param.Divisa = Entity.Divisa;
                ClientCommand.ShowDataView("CruscottoLead", null, param, null);
            }
            else if (action == "RicercaPartitaIVA")
            {
                OnAction_RicercaPartitaIVA();
            }
            else if (action == "RicercaAnagraficaAnticipay")
            {
                OnAction_AggiornaAnagraficaAnticipay();
            }
            else if (action == "RichiediCreditCheck")
            {
                OnAction_CreditCheck_Report(false);
            }
            else if (action == "RichiediCreditReport")
            {
                OnAction_CreditCheck_Report(true);
            }
            
        }

        protected override void OnDataSlaveChanged(DataSlaveChangedEventArgs e)
        {
            base.OnDataSlaveChanged(e);

            if (e.Property == "IdListino")
            {
                // Aggiorno il tipo di listino
                RigaListinoAnagrafica rigaListino = e.CurrentItem as RigaListinoAnagrafica;

                // The current item is expected to be a RigaListinoAnagrafica; the row keeps its
                // TipoListino unless the looked-up list is valid.
                Listino listino = AlbeTorListini.GetListino(mServerCommand.AlbeTor, rigaListino.IdListino);

                if (listino.IsValid)
                {
                    rigaListino.TipoListino = listino.TipoListino;
                }
            }
            else if (e.Property == "Agente")
            {
                // Applies the same rule as OnDataLoaded, and clearing the first agent also clears
                // the second, so no second agent is left without a first.
                IdAgente2.IsReadOnly = Entity.AltriDati.Agente == 0 || !Entity.AltriDati.GestioneAgentiinTesta;
                if (Entity.AltriDati.Agente == 0)
                {
                    Entity.AltriDati.Agente2 = 0;
                }
            }
            else if (e.Property == "AddebitaSpeseTrasporto")
            {
                // This can only hide the control again; it never makes it visible.
                if (!LicenseHelper.IsEnabled(ModuliGestionali.CRM))
                {
                    UsaScaglioni.IsVisible = false;
                }
            }
        }

        protected override void OnAfterAction(string action)
        {
            base.OnAfterAction(action);

            // Locks the converted flag after the action whatever the modal returned, because this
            // runs regardless of ConvertiInCliente's outcome.
            if (action == "ConvertiInCliente")
            {
                ConvertitoInCliente.IsReadOnly = true;
            }
        }

        #endregion

        #region Browser

        /// <summary>
        /// The named parameters are joined by the where pattern: a rate passes if its FineValidita
        /// is after the application date or is null; without validity management no filter is
        /// added.
        /// </summary>
        private void IvaDefault_BrowseFilter(BrowserFilterArg filter)
        {
            if (Entity.Impostazioni.AbilitaGestioneDateValidita)
            {
                filter.Filters.ForceWherePattern = "(DataFineValidita OR FineValiditaNulla)";
                filter.Filters.Add(new DataParameter("DataFineValidita", "FineValidita", "STDIva", DataType.Date, Operator.Greater, UserContext.Current.DataApplicazione));
                filter.Filters.Add(new DataParameter("FineValiditaNulla", "FineValidita", "STDIva", DataType.Date, Operator.Equal, null));
            }
        }

        protected void CodContropartita_BrowserFilter(BrowserFilterArg filter)
        {
            // The type filter is always added, but it only appears in a where pattern inside the
            // validity branch, where the pattern is appended to with += instead of being replaced.
            filter.Filters.Add(new DataParameter("TipoCliForNullo", "TipoCliFor", "STDPianoDeiConti", DataType.Int, Operator.Equal, TipoAnagraficaOperativa.Nessuna));
            if (Entity.Impostazioni.AbilitaGestioneDateValidita)
            {
                filter.Filters.ForceWherePattern += "(FineValidita OR FineValiditaNulla) AND TipoCliForNullo";
                filter.Filters.Add(new DataParameter("FineValidita", "FineValidita", "STDPianoDeiConti", DataType.Date, Operator.Greater, UserContext.Current.DataApplicazione));
                filter.Filters.Add(new DataParameter("FineValiditaNulla", "FineValidita", "STDPianoDeiConti", DataType.Date, Operator.Equal, null));
            }
        }

        private void CodConto_BrowserFilter(BrowserFilterArg filter)
        {
            // The table name is null here, while the date parameters below name STDPianoDeiConti;
            // the pattern ANDs the customer type with the two validity alternatives.
            filter.Filters.Add(new DataParameter("TipoCliFor", "TipoCliFor", null, DataType.Int, Operator.Equal, TipoAnagrafica.Cliente));
            if (Entity.Impostazioni.AbilitaGestioneDateValidita)
            {
                filter.Filters.ForceWherePattern = "((DataFineValidita OR FineValiditaNulla) AND TipoCliFor)";
                filter.Filters.Add(new DataParameter("DataFineValidita", "FineValidita", "STDPianoDeiConti", DataType.Date, Operator.Greater, UserContext.Current.DataApplicazione));
                filter.Filters.Add(new DataParameter("FineValiditaNulla", "FineValidita", "STDPianoDeiConti", DataType.Date, Operator.Equal, null));
            }
        }

        private void RigheListino_BeforeDataEdit(BeforeDataEditArg arg)
        {
            if (arg.Property == "TipoListino")
            {
                // TipoListino cannot be edited by hand because OnDataSlaveChanged copies it from
                // the selected list whenever IdListino changes.
                arg.CancelMessage = new TextItem("Campo non editabile");
            }
        }

        private void RigheListino_CurrentPositionChanged(CurrentPositionArg arg)
        {
            // Runs on every grid move so that the description lookup's view matches whether a row
            // is selected.
            RigaListinoAnagrafica riga = arg.CurrentItem as RigaListinoAnagrafica;
            ImpostaViewNameListino(riga);
        }

        private void OnAction_AggiornaAnagraficaAnticipay()
        {
            MessageList messageList = new MessageList();
            // On a failed VAT-number check, the freshly created messageList is still empty when it
            // is shown.
            if (this.CheckPartitaIva())
            {
                OnAction_AggiornaCreditScore(Entity.DatiAnticipay, this.PunteggioRischio);
            }
            else
            {
                this.ClientCommand.ShowUserMessage(new TextItem("Errore: "), messageList);
            }
        }

        /// <summary>
        /// The flag chooses between the two requests: true asks for the full credit report, false
        /// for the credit check; both need a valid VAT number first.
        /// </summary>
        private void OnAction_CreditCheck_Report(bool isCreditReport)
        {
            MessageList messageList = new MessageList();
            if (this.CheckPartitaIva())
            {
                OnAction_CreditCheck_Report(isCreditReport, Entity.ParametriAnticipay);
            }
            else
            {
                this.ClientCommand.ShowUserMessage(new TextItem("Errore: "), messageList);
            }
        }

        private void OnAction_RicercaPartitaIVA()
        {
            // Passes the Lead type so the shared base lookup treats the result as a lead.
            OnAction_RicercaPartitaIVA(TipoAnagrafica.Lead);
        }
        private void ImpostaViewNameListino(RigaListinoAnagrafica riga)
        {
            // With no current row the generic grid view is used; any row switches to the
            // company-customer list view, which matches the TipoListino filter applied by
            // RigheListino_Descrizione_BrowserFilter.
            if (riga == null)
            {
                this.RigheListino_Descrizione.ViewName = "ListinoGriglia";
                return;
            }
            this.RigheListino_Descrizione.ViewName = "ListinoAziendaleCliente";
        }

        private void Agenti_BrowserFilter(BrowserFilterArg arg)
        {
            if (Entity.Impostazioni.AbilitaGestioneDateValidita)
            {
                // Same validity rule as the other filters, applied to the agents table: the end
                // date is after the application date or is null.
                arg.Filters.ForceWherePattern = "(FineValidita OR FineValiditaNulla)";
                arg.Filters.Add(new DataParameter("FineValidita", "FineValidita", "STDAnagraficaAgenti", DataType.Date, Operator.Greater, UserContext.Current.DataApplicazione));
                arg.Filters.Add(new DataParameter("FineValiditaNulla", "FineValidita", "STDAnagraficaAgenti", DataType.Date, Operator.Equal, null));
            }
        }

        private void RigheListino_Descrizione_BrowserFilter(BrowserFilterArg arg)
        {
            // Always limits the lookup to company-customer lists, with or without validity
            // management.
            arg.Filters.ForceWherePattern = "TipoListinoAziendale";
            arg.Filters.Add(new DataParameter("TipoListinoAziendale", "TipoListino", null, DataType.Int, Operator.Equal, TipoListino.AziendaleCliente));
        }

        #endregion

        #region Metodi gestione azioni

        /// <summary>
        /// The modal works from the parameters built by the entity; its ResultEntity decides
        /// whether the card is locked against further edits.
        /// </summary>
        protected virtual void ConvertiInCliente()
        {
            // Recupero i parametri necessarie per la conversione
            TrasformazioneLeadsParamEntity param = Entity.GetTrasformazioneLeadsParam();

            // Modale di trasformazione del lead
            ResultEntity result = this.ClientCommand.ShowModal<ResultEntity>("TrasformazioneLeads", null, null, param, false);

            // A null result means the modal returned nothing, and errors mean the conversion
            // failed; in both cases the flag stays false, so editing remains possible.
            if (result != null)
            {
                if (result.MessageList.HasErrors)
                {
                    mDisabilitaModificaCancellazione = false;
                    return;
                }

                // Leads Trasformato 
                mDisabilitaModificaCancellazione = true;

                // Info messages are shown only after a successful conversion; a success with no
                // infos gives no message.
                if (result.MessageList.HasInfos)
                {
                    this.ClientCommand.ShowUserMessage(new TextItem("Operazione Terminata"), result.MessageList);
                }
            }
            else
            {
                mDisabilitaModificaCancellazione = false;
            }
        }

        #endregion
    }
}
