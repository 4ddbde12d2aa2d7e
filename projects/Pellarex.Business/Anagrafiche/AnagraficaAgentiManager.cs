/*
 * Manages the agent master-data card. OnInit creates the server command and configures the lookup
 * controls and the mandate-validity grid handlers. Loading the data then applies phone masks, the
 * commission-license state and the catalogue classification, and edits to detail rows refresh
 * their descriptions through AlbeTor lookups. The validity grid opens a quote detail built on the
 * server and merges its returned rows back into the entity. Actions open related cards for the
 * same IdAnagrafica. Every handler reads the typed Entity and most use mServerCommand, so OnInit
 * has to run before data loads or edits are handled.
 */
using System;
using System.Collections.Generic;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.Enum;
using Pellarex.Common;
using System.Net.Http;


namespace Pellarex.Anagrafiche
{
    /// <summary>
    /// The descriptor properties are not created here. OnInit dereferences them directly, so they
    /// must already be assigned when it runs.
    /// </summary>
    public class AnagraficaAgentiManager : AnagraficaManager
    {
        public CodeControlDescriptor IdCapoArea { get; protected set; }
        public ControlDescriptor ProvvigioneFatturato { get; protected set; }
        public GridControlDescriptor GrigliaValiditaMandati { get; set; }
        public GridControlDescriptor GrigliaVisibilitaCatalogo { get; set; }

        public CodeControlDescriptor IdFornitore { get; protected set; }
        public CodeControlDescriptor IdAgenteConsolidamento { get; protected set; }
        
        public CodeControlDescriptor RigheDepositi_Deposito { get; protected set; }

        public ComboControlDescriptor TipoClassificazioneArticoli { get; protected set; }
        public CodeControlDescriptor RigheVisibilitaCatalogo_Valore { get; protected set; }

        public CodeControlDescriptor Operatore { get; protected set; }
        public CodeControlDescriptor InvioMailAttivita { get; protected set; }
        public CodeControlDescriptor InvioMailOpportunita { get; protected set; }
       
        /// <summary>
        /// Hides the base Entity with a typed view of mEntity. The cast throws InvalidCastException
        /// if the loaded entity is not an AnagraficaAgentiEntity.
        /// </summary>
        public new AnagraficaAgentiEntity Entity
        {
            get
            {
                return (AnagraficaAgentiEntity)base.mEntity;
            }
        }

        public AnagraficaAgentiManager()
        {
        }

        #region OnInit
        public override void OnInit()
        {
            // mServerCommand is created here before any handler that needs it. The AlbeTor lookups
            // in OnDataSlaveChanged and the GetEntity call for the mandate detail both depend on
            // it.
            base.mServerCommand = CreateCommand<CardCommand>();

            IdCapoArea.ViewName = "AnagraficaCapoArea";
            IdCapoArea.BrowserStart = Common.UIUtility.BrowserStartAnagrafiche;
            // When validity dates are enabled in the settings, this filter hides expired agents
            // from the area-manager lookup.
            IdCapoArea.BrowserFilter = IdCapoArea_BrowserFilter;
            GrigliaValiditaMandati.DetailItemName = "DettaglioQuoteMandati";
            // These handlers work as a set. OnDetailGetEntity builds the quote detail input,
            // OnDetailClose merges the returned rows into the entity, and BeforeDataEdit blocks
            // type changes on rows that already have documents.
            GrigliaValiditaMandati.OnDetailGetEntity = GrigliaValiditaMandati_OnDetailGetEntity;
            GrigliaValiditaMandati.OnDetailClose = GrigliaValiditaMandati_OnDetailClose;
            GrigliaValiditaMandati.BeforeDataEdit = GrigliaValiditaMandati_BeforeDataEdit;

            IdFornitore.ViewName = "AnagraficaFornitori";
            IdFornitore.BrowserStart = Common.UIUtility.BrowserStartAnagrafiche;

            IdAgenteConsolidamento.ViewName = "AnagraficaAgenti";
            IdAgenteConsolidamento.BrowserStart = Common.UIUtility.BrowserStartAnagrafiche;
            
            RigheDepositi_Deposito.ViewName = "Depositi";

            // Famiglie is only the starting view. ImpostaClassificazioneArticoli switches it to
            // match the saved classification type once data is loaded.
            RigheVisibilitaCatalogo_Valore.ViewName = "Famiglie";

            RigheVisibilitaCatalogo_Valore.BrowserFilter = RigheVisibilitaCatalogo_BrowserFilter;


            Operatore.ViewName = "OperatoriCalendario";
            Operatore.BrowserFilter = Operatore_BrowserFilter;
            // The operator lookup can be edited only when the CRM module license is enabled.
            Operatore.IsReadOnly = !LicenseHelper.IsEnabled(ModuliGestionali.CRM);


            InvioMailAttivita.ViewName = "ModelliInvioMail";
            // Both mail-template lookups use the same view. Their browser filters tell them apart
            // by ItemName.
            InvioMailAttivita.BrowserFilter = InvioMailAttivita_BrowserFilter;

            InvioMailOpportunita.ViewName = "ModelliInvioMail";
            InvioMailOpportunita.BrowserFilter = InvioMailOpportunita_BrowserFilter;
        }

        

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();
            if (Entity.Impostazioni.UtilizzaFormattazioneCampiTelefonici)
            {
                // The same mask is set on all four phone fields, and only when phone formatting is
                // enabled in the settings. Otherwise this method leaves the masks as they are.
                this.Telefono.Mask = "#00000000000000";
                this.Telefono2.Mask = "#00000000000000";
                this.Portatile.Mask = "#00000000000000";
                this.Fax.Mask = "#00000000000000";
            }
            // On every load, whether ProvvigioneFatturato can be edited follows the Provvigioni
            // module license.
            if (!LicenseHelper.IsEnabled(ModuliGestionali.Provvigioni))
            {
                ProvvigioneFatturato.IsReadOnly = true;
            }
            else
            {
                ProvvigioneFatturato.IsReadOnly = false;
            }

            // Runs after loading so the grid's read-only state and the value lookup view match the
            // classification type stored on the record.
            ImpostaClassificazioneArticoli();
        }
        protected override void OnDataSlaveChanged(DataSlaveChangedEventArgs e)
        {
            base.OnDataSlaveChanged(e);
            switch (e.DataSlave)
            {
                case "RigheDepositi":
                    var rigaDeposito = e.CurrentItem as RigaDepositiAgenti;
                    if (e.Property == "Deposito")
                    {
                        // A changed warehouse code refreshes the row's description from the
                        // warehouse lookup.
                        var deposito = AlbeTorCommon.GetDeposito(mServerCommand.AlbeTor, rigaDeposito.Deposito);
                        rigaDeposito.Descrizione = deposito.Descrizione;
                    }
                    break;
                case "AltriDati":
                    switch (e.Property)
                    {
                        case "TipoClassificazioneArticoli":
                            ImpostaClassificazioneArticoli();
                           
                            // Changing the classification type empties the visibility rows,
                            // because their values were picked from the previous type's view.
                            Entity.RigheVisibilitaCatalogo.Clear();
                            
                            break;
                        case "Operatore":
                            if (!string.IsNullOrWhiteSpace(Entity.AltriDati.Operatore))
                            {
                                // Picking an operator copies its ScheduleID into AltriDati. A
                                // blank or whitespace operator resets ScheduleID to 0.
                                var op = Pellarex.CRM.AlbeTorCRM.GetOperatore(mServerCommand.AlbeTor, Entity.AltriDati.Operatore, false, true);
                                Entity.AltriDati.ScheduleID = op.ScheduleID;

                            }
                            else
                                Entity.AltriDati.ScheduleID = 0;
                            break;
                        default:
                            break;
                    }
                    
                    break;
               
                case "RigheVisibilitaCatalogo":
                    var riga = e.CurrentItem as RigaVisibilitaCatalogo;
                    if (e.Property == "Valore")
                    { 
                        // The row's value is looked up in the table that matches the current
                        // classification type. With Nessuno the description is left untouched.
                        switch (Entity.AltriDati.TipoClassificazioneArticoli)
                        {
                            case Pellarex.Enum.TipoClassificazioneArticoli.Nessuno:
                                break;
                            case Pellarex.Enum.TipoClassificazioneArticoli.Famiglia:
                                var famiglia = Pellarex.Common.AlbeTorCommon.GetFamiglieProdotto(mServerCommand.AlbeTor, riga.Valore);
                                riga.Descrizione = famiglia.Descrizione;
                                break;
                            case Pellarex.Enum.TipoClassificazioneArticoli.Marca:
                                var marca = Pellarex.Common.AlbeTorCommon.GetMArcaArticolo(mServerCommand.AlbeTor, riga.Valore);
                                riga.Descrizione = marca.Descrizione;
                                break;
                            case Pellarex.Enum.TipoClassificazioneArticoli.CategoriaMerceologica:
                                var categoriaMerceologica = Pellarex.Common.AlbeTorCommon.GetCategoriaMerceologica(mServerCommand.AlbeTor, riga.Valore);
                                riga.Descrizione = categoriaMerceologica.Descrizione;
                                break;
                        }
                    }
                    break;                
                default:
                    break;
            }
        }

        private void InvioMailAttivita_BrowserFilter(BrowserFilterArg arg)
        {
            // Only templates whose ItemName is GestioneEventi are offered. The opportunity lookup
            // below uses "Opportunita" instead.
            arg.Filters.Add(new DataParameter("ItemName", "ItemName", "SysMailTemplateView", DataType.String, Operator.Equal, "GestioneEventi"));
        }
        private void InvioMailOpportunita_BrowserFilter(BrowserFilterArg arg)
        {
            arg.Filters.Add(new DataParameter("ItemName", "ItemName", "SysMailTemplateView", DataType.String, Operator.Equal, "Opportunita"));
        }
        private void Operatore_BrowserFilter(BrowserFilterArg arg)
        {
            // Only calendar operators with no login user and without activities for others are
            // offered.
            arg.Filters.Add(new DataParameter("OperatoreCalendario", "OperatoreCalendario", "PRDOperai", DataType.Boolean, Pellarex.EstroAF.Operator.Equal, true));
            arg.Filters.Add(new DataParameter("UtenteLogin", "UtenteLogin", "PRDOperai", DataType.String, Pellarex.EstroAF.Operator.Equal, null));
            arg.Filters.Add(new DataParameter("AttivitaPerAltri", "AttivitaPerAltri", "PRDOperai", DataType.Boolean, Pellarex.EstroAF.Operator.Equal, false));
        }

            private void IdCapoArea_BrowserFilter(BrowserFilterArg arg)
        {
            if (Entity.Impostazioni.AbilitaGestioneDateValidita)
            {
                // ForceWherePattern ORs the two named parameters, so an agent qualifies if its end
                // of validity falls on or after the application date or is empty. For example, an
                // agent whose validity ended the day before the application date is hidden, while
                // one ending on that date or open-ended is shown.
                arg.Filters.ForceWherePattern = "(FineValidita OR FineValiditaNulla)";
                arg.Filters.Add(new DataParameter("FineValidita", "FineValidita", "STDAnagraficaAgenti", DataType.Date, Pellarex.EstroAF.Operator.GreatEqual, UserContext.Current.DataApplicazione));
                arg.Filters.Add(new DataParameter("FineValiditaNulla", "FineValidita", "STDAnagraficaAgenti", DataType.Date, Pellarex.EstroAF.Operator.Equal, null));
            }
        }

        private void GrigliaValiditaMandati_OnDetailGetEntity(OpenDetailArg arg)
        {

            var currentItem = this.GrigliaValiditaMandati.CurrentItem as RigaValiditaMandati;
            // Quote details are refused for rows whose agent type is SocietaDiCapitali or
            // AgenzieConsorzi. Setting CancelMessage and returning leaves InputEntity unset.
            if (currentItem.TipoAgente == TipologiaAgente.SocietaDiCapitali || currentItem.TipoAgente == TipologiaAgente.AgenzieConsorzi)
            {
                arg.CancelMessage = new EstroAF.MessageItem("Non è possibile inserire un dettaglio di riga se la tipologia agente è Società di Capitali", -1);
                return;
            }
            var agenteLoaderParams = new DettaglioQuoteParametri();
            agenteLoaderParams.IdAnagrafica = Entity.IdAnagrafica;
            agenteLoaderParams.IdValidita = currentItem.IdValidita;
            // A new list copies the entity's current quote rows, so the detail receives its own
            // list rather than the entity's collection.
            agenteLoaderParams.DettaglioQuoteMandati = new List<RigaQuoteMandati>(Entity.DettaglioQuoteMandati);
            // The detail entity is built on the server from the agent id, the row's IdValidita and
            // the current quotes, and becomes the input of the DettaglioQuoteMandati detail.
            var entity = mServerCommand.GetEntity<DettaglioQuoteMandatiEntity>("DettaglioQuoteMandati", agenteLoaderParams);
            arg.InputEntity = entity;            
        }

        private void GrigliaValiditaMandati_OnDetailClose(object result)
        {
            var currentItem = this.GrigliaValiditaMandati.CurrentItem;
            // Only a List<RigaQuoteMandati> result is merged through AggiornaDettagli. A null
            // result or one of any other type leaves the entity unchanged.
            var dettagli = result as List<RigaQuoteMandati>;

            if(dettagli != null)
            {
                Entity.AggiornaDettagli(dettagli);
            }
            
        }

        private void GrigliaValiditaMandati_BeforeDataEdit(BeforeDataEditArg args)
        {
            var currentItem = args.CurrentItem as RigaValiditaMandati;
            if (args.Property == "TipoMandato" || args.Property == "TipoAgente")
            {                
                // Once a distinta or proforma exists for the row's validity dates, its mandate
                // type and agent type can no longer be changed. Other columns stay editable.
                if (currentItem.EsisteDistinta || currentItem.EsisteProforma)
                {
                    args.CancelMessage = new EstroAF.TextItem("Campo non editabile: esistono documenti enasarco per le date di validità indicate", -1);
                }
            }
        }

        #endregion


        private void ImpostaClassificazioneArticoli()
        {
            // The visibility grid is read-only when the type is Nessuno. The switch then points
            // the value lookup at the view for the chosen type, and for Nessuno the previous view
            // stays.
            GrigliaVisibilitaCatalogo.IsReadOnly = Entity.AltriDati.TipoClassificazioneArticoli == Pellarex.Enum.TipoClassificazioneArticoli.Nessuno;
            switch (Entity.AltriDati.TipoClassificazioneArticoli)
            {
                case Pellarex.Enum.TipoClassificazioneArticoli.Nessuno:
                    break;
                case Pellarex.Enum.TipoClassificazioneArticoli.Famiglia:
                    RigheVisibilitaCatalogo_Valore.ViewName = "Famiglie";
                    break;
                case Pellarex.Enum.TipoClassificazioneArticoli.Marca:
                    RigheVisibilitaCatalogo_Valore.ViewName = "Marche";
                    break;
                case Pellarex.Enum.TipoClassificazioneArticoli.CategoriaMerceologica:
                    RigheVisibilitaCatalogo_Valore.ViewName = "CategorieMerceologiche";
                    break;
            }
        }
        #region OnAction


        /// <summary>
        /// gestisce l'abilitazione dei tasti
        /// </summary>
        protected override bool OnAllowAction(string action)
        {
            // RicercaPartitaIVA is allowed only while the record is added or modified. Each
            // open-card action is enabled only if the record also has that role, and any other
            // action defers to the base class.
            switch (action)
            {
                case "RicercaPartitaIVA":
                    if (Entity.EntityState == CardEntityState.Added ||
                        Entity.EntityState == CardEntityState.Modified)
                        return true;
                    else
                        return false;
                case "ApriAnagraficaCliente":
                    return Entity.IsCliente;
                case "ApriAnagraficaFornitore":
                    return Entity.IsFornitore;
                case "ApriAnagraficaAgente":
                    return Entity.IsAgente;
                case "ApriAnagraficaVettore":
                    return Entity.IsVettore;
            }
            return base.OnAllowAction(action);
        }
        protected override void OnAction(string action)
        {
            // The base handler runs first, then the agent-specific actions. Each open-card action
            // passes the current IdAnagrafica to a different card.
            base.OnAction(action);
            switch (action)
            {
                case "RicercaPartitaIVA":
                    OnAction_RicercaPartitaIVA();
                    break;
                case "ApriAnagraficaCliente":
                    ApriAnagraficaCliente(base.Entity.IdAnagrafica);
                    break;
                case "ApriAnagraficaFornitore":
                    ApriAnagraficaFornitore(base.Entity.IdAnagrafica);
                    break;
                case "ApriAnagraficaAgente":
                    ApriAnagraficaAgente(base.Entity.IdAnagrafica);
                    break;
                case "ApriAnagraficaVettore":
                    ApriAnagraficaVettore(base.Entity.IdAnagrafica);
                    break;
            }
        }
        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            base.OnDataChanged(e);

            // Changing E_mail on an agent enabled for online services asks for confirmation. Yes
            // disables that access, and No puts back the previous value from e.OldValue.
            if (e.Property == "E_mail" && Entity.AltriDati.AbilitatoSOL)
            {
                var answer = ClientCommand.ShowUserMessage(new TextItem("Cambiando l'indirizzo email l'utente verrà disabilitato dall'accesso ai Servizi Online. Continuare?", -1), UserMessageButton.YesNo);
                if (answer == UserMessageResult.Yes)
                    Entity.AltriDati.AbilitatoSOL = false;
                else
                    Entity.E_mail = e.OldValue.ToString();
            }
        }
        private void OnAction_RicercaPartitaIVA()
        {
            // Delegates to the overload that takes a record type, passing Agente.
            OnAction_RicercaPartitaIVA(TipoAnagrafica.Agente);
        }
        #endregion


        #region ApriAnagrafiche
        private void ApriAnagraficaCliente(int idAnagrafica)
        {
            // With an id of 0 no card is opened. The same guard is used by all four open-card
            // methods.
            if (idAnagrafica != 0)
                ClientCommand.ShowCard("AnagraficaClienti", idAnagrafica);
        }

        private void ApriAnagraficaFornitore(int idAnagrafica)
        {
            if (idAnagrafica != 0)
                ClientCommand.ShowCard("AnagraficaFornitori", idAnagrafica);
        }

        private void ApriAnagraficaAgente(int idAnagrafica)
        {
            if (idAnagrafica != 0)
                ClientCommand.ShowCard("AnagraficaAgenti", idAnagrafica);
        }

        private void ApriAnagraficaVettore(int idAnagrafica)
        {
            if (idAnagrafica != 0)
                ClientCommand.ShowCard("AnagraficaVettori", idAnagrafica);
        }
        #endregion

        private void RigheVisibilitaCatalogo_BrowserFilter(BrowserFilterArg arg)
        {
            // Adds a FlagAzure = true filter on the table that matches the classification type.
            // The three conditions test distinct values, so at most one filter is added, and none
            // for Nessuno.
            if (Entity.AltriDati.TipoClassificazioneArticoli == Pellarex.Enum.TipoClassificazioneArticoli.Famiglia)
                arg.Filters.Add(new DataParameter("FlagAzure1", "FlagAzure", "MAGFamiglie", DataType.Boolean, Pellarex.EstroAF.Operator.Equal, true));
            if (Entity.AltriDati.TipoClassificazioneArticoli == Pellarex.Enum.TipoClassificazioneArticoli.Marca)
                arg.Filters.Add(new DataParameter("FlagAzure1", "FlagAzure", "MAGMarche", DataType.Boolean, Pellarex.EstroAF.Operator.Equal, true));
            if (Entity.AltriDati.TipoClassificazioneArticoli == Pellarex.Enum.TipoClassificazioneArticoli.CategoriaMerceologica)
                arg.Filters.Add(new DataParameter("FlagAzure1", "FlagAzure", "MAGCategorieMerceologiche", DataType.Boolean, Pellarex.EstroAF.Operator.Equal, true));
        }
    }
}
