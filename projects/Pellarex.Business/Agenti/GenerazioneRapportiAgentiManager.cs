/*
 * Runs a wizard that generates agent commission reports. The user picks filters such as agent
 * category and agent, reviews document detail rows, and adjusts the recognised and contested
 * commission per document, which is checked against the agent commission. Row commands open the
 * related document, accounting entry, customer situation report or commission schedule. Each time
 * an action leaves the wizard in the Esito state, reports are printed if StampaDocumenti is set;
 * StampaDefinitiva can be set only while StampaDocumenti is on. Selecting a row on the result
 * opens that report's card.
 */
namespace Pellarex.Agenti
{
    using System;
    using Pellarex.EstroAF;
    using Pellarex.EstroAF.Core;
    using Pellarex.Enum;
    using Pellarex.EstroAF.Factories;
    using Pellarex.Common;
    using Pellarex.Scadenziari;

    /// <summary>
    /// GenerazioneRapportiAgenti (Manager component of GenerazioneRapportiAgenti)
    ///</summary>
    public class GenerazioneRapportiAgentiManager : UIManagerBase
    {
        /// <summary>
        /// Entity (Main entity)
        ///</summary>
        public GenerazioneRapportiAgentiEntity Entity => 
            this.mEntity as GenerazioneRapportiAgentiEntity;
        
        /// <summary>
        /// CategoriaAgenti 
        ///</summary>
        public CodeControlDescriptor CategoriaAgenti 
        { 
            get;
            protected set;
        }
        /// <summary>
        /// Agente 
        ///</summary>
        public CodeControlDescriptor Agente 
        { 
            get;
            protected set;
        }
        /// <summary>
        /// StampaDefinitiva 
        ///</summary>
        public ControlDescriptor StampaDefinitiva 
        { 
            get;
            protected set;
        }
        /// <summary>
        /// StampaDocumenti 
        ///</summary>
        public ControlDescriptor StampaDocumenti 
        { 
            get;
            protected set;
        }

        /// <summary>
        /// Esito 
        ///</summary>
        public OperationResultControlDescriptor Esito 
        { 
            get;
            protected set;
        }
        /// <summary>
        /// RigheDettaglioDocumenti 
        ///</summary>
        public GridControlDescriptor RigheDettaglioDocumenti 
        { 
            get;
            protected set;
        }
        /// <summary>
        /// RigheRapporto 
        ///</summary>
        public GridControlDescriptor RigheRapporto 
        { 
            get;
            protected set;
        }
  
        /// <summary>
        /// mServerCommand
        ///</summary>
        protected WizardCommand mServerCommand;
        
        /// <summary>
        /// OnInit (AF internal method)
        ///</summary>
        public override void OnInit()
        {
            // Base initialisation runs before the command and the lookups are set up.
            base.OnInit();
            // mServerCommand is automatic created
            mServerCommand = CreateCommand<WizardCommand>();

            // The category and agent lookups read from these views; the agent browser also gets a
            // start mode and the filter built by Agente_BrowserFilter.
            CategoriaAgenti.ViewName = "CategorieAgenti";
            Agente.ViewName = "AnagraficaAgenti";
            Agente.BrowserStart = Common.UIUtility.BrowserStartAnagrafiche;
            this.Agente.BrowserFilter = this.Agente_BrowserFilter;

            // Both grids only show generated rows, so the user can't add rows.
            RigheDettaglioDocumenti.AllowAddNew = false;
            RigheRapporto.AllowAddNew = false;
            // Selecting the positive control on the result opens the chosen report card.
            this.Esito.PositiveControlDescriptor.UserSelect = this.Esito_PositiveControlDescriptor_UserSelect;
        }

        /// <summary>
        /// OnDataLoaded 
        ///</summary>
        protected override void OnDataLoaded()
        {
            // Please, don't remove the call to base.OnDataLoaded();
            base.OnDataLoaded();
            // StampaDocumenti stays editable; StampaDefinitiva is editable only while
            // StampaDocumenti is true, the same rule OnDataChanged keeps afterwards.
            this.StampaDocumenti.IsReadOnly = false;
            this.StampaDefinitiva.IsReadOnly = !this.Entity.StampaDocumenti;
        }
		
        /// <summary>
        /// Decides which actions are enabled, from the current detail row and the wizard state.
        /// </summary>
        protected override bool OnAllowAction(string action)
        {
            var rigaDettaglioDocumento = this.RigheDettaglioDocumenti.CurrentItem as RigaDettaglioDocumento;

            switch (action)
            {
                case "CMVisualizzaDocumento":
                case "CMVisualizzaPN":
                case "CMVisualizzaSituazioneClienti":
                case "CMVisualizzaScadenzeProvvigioni":
                    if (rigaDettaglioDocumento != null)
                    {
                        // The four row commands are enabled only on a row whose document id
                        // differs from its accounting-entry id; with no current row they are
                        // disabled.
                        return rigaDettaglioDocumento.IdDoc != rigaDettaglioDocumento.IdPrimaNota;
                    }
                    return false;
                // LastPhase is allowed only outside the ListaControllo, Filtri and
                // DettaglioDocumenti states; every action not listed is allowed.
                case "LastPhase":
                    if ((this.Entity.CurrentState != "ListaControllo") &&
                        (this.Entity.CurrentState != "Filtri") &&
                             (this.Entity.CurrentState != "DettaglioDocumenti"))
                    {
                        return true;
                    }
                    return false;
                default:
                    break;
            }
            return true;
        }
        protected override void OnAfterAction(string action)
        {
            // Base runs first so CurrentState already holds the state reached by the action.
            base.OnAfterAction(action);

            // Printing happens each time an action leaves the wizard in the Esito state.
            if (this.Entity.CurrentState == "Esito")
            {
                StampaRapporti();
            }
        }
        protected override void OnAction(string action)
        {
            // Base handling runs first; the row commands below then act on the current detail row.
            base.OnAction(action);

            var rigaDettaglioDocumento = this.RigheDettaglioDocumenti.CurrentItem as RigaDettaglioDocumento;
            switch (action)
            {
                case "CMVisualizzaDocumento":
                    // A FatturaEmessa opens the FattureEmesse card; any other document type opens
                    // NoteAccreditoEmesse.
                    if (rigaDettaglioDocumento != null)
                        this.ClientCommand.ShowCard((rigaDettaglioDocumento.TipoDocumento ==
                            TipologiaDocumento.FatturaEmessa ? "FattureEmesse" : "NoteAccreditoEmesse"),
                            rigaDettaglioDocumento.IdDoc);                    
                    break;
                case "CMVisualizzaPN":
                    if (rigaDettaglioDocumento != null)
                        this.ClientCommand.ShowCard("PrimeNoteDocumenti", rigaDettaglioDocumento.IdPrimaNota);
                    break;
                case "CMVisualizzaSituazioneClienti":
                    // Builds the customer situation report for the row's customer: open items
                    // only, analysed by partita, printed in summary form, with all effects
                    // included.
                    SituazioneClientiEntity scEntity = mServerCommand.GetEntity<SituazioneClientiEntity>("RptSituazioneClienti");
                    scEntity.IdAnagrafica = rigaDettaglioDocumento.IdAnagrafica;

                    // The company name shown on the report is read from the customer's registry
                    // record.
                    Anagrafica anagrafica = AlbeTorCommon.GetAnagrafica(this.mServerCommand.AlbeTor, rigaDettaglioDocumento.IdAnagrafica);
                    scEntity.RagioneSociale = anagrafica.RagioneSociale;

                    scEntity.TipoAnalisi = Pellarex.Scadenziari.TipoAnalisiSituazione.Partite;
                    scEntity.TipologiaScadenze = Pellarex.Scadenziari.TipoScadenze.SoloAperte;
                    scEntity.TipoStampa = TipoStampaSinteticaDettagliata.Sintetica;
                    scEntity.RiepilogoEffetti = true;
                    scEntity.ConsideraEffetti = ConsideraEffetti.Tutti;
                    scEntity.Partita = scEntity.Partita;

                    // Open instalments are included up to 31 December of the year after the
                    // application date's year, e.g. application year Y gives 31 December of Y+1.
                    int anno = EstroAF.UserContext.Current.DataApplicazione.Year;
                    DateTime data = new DateTime(anno + 1, 12, 31);
                    scEntity.RateAperteFinoAl = data;

                    // With ConsideraRischio the same date is used for risk; otherwise risk is off
                    // and its date is DateTime.MinValue.
                    if (Entity.ConsideraRischio)
                    {
                        scEntity.ValutaRischio = true;
                        scEntity.DataRischio = data;
                    }
                    else
                    {
                        scEntity.ValutaRischio = false;
                        scEntity.DataRischio = DateTime.MinValue;
                    }

                    // Ordering by ledger account is set only when the accounting module is
                    // licensed; otherwise the entity keeps its value.
                    if (EstroAF.LicenseHelper.IsEnabled(ModuliGestionali.Contabilita))
                        scEntity.OrdinaContoAnagrafico = true;

                    ClientCommand.ShowReport("RptSituazioneClienti", scEntity);
                    break;
                case "CMVisualizzaScadenzeProvvigioni":
                    if (rigaDettaglioDocumento != null)
                    {
                        // Opens the commission schedule modally for the current document and for
                        // the agent on the current report row.
                        var ritornoModalità = base.ClientCommand.ShowModal<ResultEntity>("ScadenzeProvvigioni", null, null, new ScadenzeProvvigioniParamEntity()
                        {
                            TipoDocumento = rigaDettaglioDocumento.TipoDocumento,
                            IdDocumento = rigaDettaglioDocumento.IdDoc,
                            IdAgente = ((RigaRapportoAgente)RigheRapporto.CurrentItem).IdAnagrafica
                        });
                    }
                    break;
            }
        }
		
        /// <summary>
        /// OnDataChanged (AF internal method)
        ///</summary>
        /// <param name="e"></param>
        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            base.OnDataChanged(e);

            // Turning StampaDocumenti off also clears and locks StampaDefinitiva, so a final print
            // can't be requested without printing the documents.
            if (e.Property == "StampaDocumenti")
            {
                this.StampaDefinitiva.IsReadOnly = !this.Entity.StampaDocumenti;
                if (!this.Entity.StampaDocumenti)
                {
                    this.Entity.StampaDefinitiva = false;
                }
            }
        }

        /// <summary>
        /// OnDataSlaveChanged (AF internal method)
        ///</summary>
        /// <param name="e"></param>
        protected override void OnDataSlaveChanged(DataSlaveChangedEventArgs e)
        {
            // Only edits on the RapportiAgentiSlave detail are checked.
            if (e.DataSlave == "RapportiAgentiSlave")
            {
                var rigaDettaglioDocumento = e.CurrentItem as RigaDettaglioDocumento;
                switch (e.Property)
                {
                    case "ProvvigioneFatturata":
                        // Recognised, contested, already contested and already recognised
                        // commission together must not exceed the agent commission. Example: agent
                        // 100, contested 10, already recognised 20, already contested 0; setting
                        // recognised to 80 gives 110 and is rejected.
                        if (rigaDettaglioDocumento != null && rigaDettaglioDocumento.ProvvigioneFatturata + rigaDettaglioDocumento.ProvvigioneContestata +
                            rigaDettaglioDocumento.ProvvigioneGiaContestata + rigaDettaglioDocumento.ProvvigioneGiaFatturata >
                            rigaDettaglioDocumento.ProvvigioneAgente)
                        { 
                            MessageList message = new MessageList();
                            message.Add(new MessageItem("La provvigione impostata (Riconosciuta), sommando la provvigione Contestata, Già riconosciuta e Già Contestata,supera la provvigione agente per questo documento", -1, MessageType.Warning));
                            base.ClientCommand.ShowUserMessage(new TextItem("Attenzione:", -1), message);
                            // After the warning, the edit is undone by restoring the value it had
                            // before the change.
                            rigaDettaglioDocumento.ProvvigioneFatturata = (decimal)e.OldValue;
                        }
                        break;
                    case "ProvvigioneContestata":
                        // The same check runs when the contested amount changes; on overflow the
                        // contested value is restored.
                        if (rigaDettaglioDocumento != null && rigaDettaglioDocumento.ProvvigioneFatturata + rigaDettaglioDocumento.ProvvigioneContestata +
                            rigaDettaglioDocumento.ProvvigioneGiaContestata + rigaDettaglioDocumento.ProvvigioneGiaFatturata >
                            rigaDettaglioDocumento.ProvvigioneAgente)
                        { 
                            MessageList message = new MessageList();
                            message.Add(new MessageItem("La provvigione impostata(Contestata), sommando la provvigione Riconosciuta, Già Riconosciuta e Già Contestata, supera la provvigione agente per questo documento", -1, MessageType.Warning));
                            base.ClientCommand.ShowUserMessage(new TextItem("Attenzione:", -1), message);
                            rigaDettaglioDocumento.ProvvigioneContestata = (decimal)e.OldValue;
                        }
                        break;

                    default:
                        break;
                }                
            }
        }
        /// <summary>
        /// Prints the commission report for the selected agent, and only when StampaDocumenti is
        /// set.
        /// </summary>
        private void StampaRapporti()
        {
            if (Entity.StampaDocumenti)
            {                
                RapportiProvvigioniEntity info = mServerCommand.GetEntity<RapportiProvvigioniEntity>("RptRapportoProvvigioni");
                info.StampaDaMenu = false;
                // Both ends of each range get the same date, so the report covers exactly this
                // run's reference date and report date.
                info.DataRiferimentoDa = Entity.DataRiferimento; 
                info.DataRiferimentoA = Entity.DataRiferimento;
                info.DataRapportoDa = Entity.DataRapporti;
                info.DataRapportoA = Entity.DataRapporti;
                info.IdAnagrafica = Entity.Agente;
                // The report gets the final-print flag and is sent straight to print rather than
                // shown.
                info.StampaDefinitiva = Entity.StampaDefinitiva;
                base.ClientCommand.ShowReport("RptRapportoProvvigioni", info, null, null, PrintAction.Print);

            }
        }
        /// <summary>
        /// Esito_PositiveControlDescriptor_UserSelect
        ///</summary>
        private void Esito_PositiveControlDescriptor_UserSelect(UserSelectArg arg)
        {
            if (arg.CurrentItem != null)
            {
                // Keeps the window open while the report card is shown.
                arg.CloseWindow = false;
                RigaRapportoAgente rigaRapporto = arg.CurrentItem as RigaRapportoAgente;
                base.ClientCommand.ShowCard("RapportoProvvigioneAgente", rigaRapporto.IdRapporto);
            }
        }

        /// <summary>
        /// Limits the agent browser to agents whose periodicity matches the wizard's: Trimestrale
        /// selects quarterly agents, and any other value selects monthly ones.
        /// </summary>
        private void Agente_BrowserFilter(BrowserFilterArg arg)
        {
            if (Entity.Periodicita == TipoPeriodicitaIntrastat.Trimestrale)
            {
                arg.Filters.Add(new DataParameter("Periodicita", "Periodicita", "STDAnagraficaAgenti", DataType.Int, Operator.Equal, (int)TipoPeriodicitaIntrastat.Trimestrale));
            }
            else
            {
                arg.Filters.Add(new DataParameter("Periodicita", "Periodicita", "STDAnagraficaAgenti", DataType.Int, Operator.Equal, (int)TipoPeriodicitaIntrastat.Mensile));
            }
        }
    }
}
