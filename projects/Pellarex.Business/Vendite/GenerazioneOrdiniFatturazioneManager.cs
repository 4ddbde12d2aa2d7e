using Pellarex.Analitica;
using Pellarex.Common;
using Pellarex.Entity;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Factories;
using Pellarex.Operativi;
using Pellarex.Trasporti;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Pellarex.Vendite
{
    /// <summary>
    /// Manager di Generazione Ordini di Fatturazione
    /// </summary>
    public class GenerazioneOrdiniFatturazioneManager : UIManagerBase
    {
        protected ProprietaDocumentoVendita mProprietaDocumento;
        protected WizardCommand mServerCommand;
        protected bool mLeggiDatiModificabili = false;

        /// <summary>
        /// Descrittore di controllo della proprietà di origine
        /// </summary>
        public CodeControlDescriptor ProprietaOrigine { get; protected set; }

        /// <summary>
        /// Descrittore di controllo della proprietà di destinazione
        /// </summary>
        public CodeControlDescriptor ProprietaDestinazione { get; protected set; }

        /// <summary>
        /// Descrittore di controllo della proprietà di destinazione di input
        /// </summary>
        public CodeControlDescriptor ProprietaDestinazioneInput { get; protected set; }

        /// <summary>
        /// Descrittore di controllo della tipologia di contratto
        /// </summary>
        public CodeControlDescriptor TipologiaContratto { get; protected set; }

        /// <summary>
        /// Descrittore di controllo della classe di contratto
        /// </summary>
        public CodeControlDescriptor ClasseContratto { get; protected set; }

        /// <summary>
        /// Descrittore di controllo del capoArea
        /// </summary>
        public CodeControlDescriptor IdAgenteCapoArea { get; protected set; }

        /// <summary>
        /// Descrittore di controllo per il tipo documento
        /// </summary>
        public ComboControlDescriptor TipoDocumentoPrepagati { get; protected set; }

        /// <summary>
        /// Descrittore di controllo della classe di numerazione
        /// </summary>
        public CodeControlDescriptor ClasseNumerazioneDefault { get; protected set; }

        /// <summary>
        /// Descrittore di controllo della classe di numerazione di input
        /// </summary>
        public CodeControlDescriptor ClasseNumerazioneDefaultInput { get; protected set; }

        /// <summary>
        /// Descrittore di controllo per la generazione dei documenti
        /// </summary>
        public ControlDescriptor GeneraDocumento { get; protected set; }

        /// <summary>
        /// Descrittore di controllo per la numerazione dei documenti
        /// </summary>
        public ControlDescriptor NumeraDocumento { get; protected set; }

        /// <summary>
        /// Descrittore di controllo per la registrazione del documento
        /// </summary>
        public ControlDescriptor RegistraDocumento { get; protected set; }

        /// <summary>
        /// Descrittore di controllo per la stampa dei documenti
        /// </summary>
        public ControlDescriptor StampaDocumento { get; protected set; }

        /// <summary>
        /// Descrittore di controllo del clienti fatturazione
        /// </summary>
        public GridControlDescriptor ClientiFatturazione { get; protected set; }

        /// <summary>
        /// Descrittore di controllo della testa contratti
        /// </summary>
        public GridControlDescriptor TesteContratti { get; protected set; }

        /// <summary>
        /// Descrittore di controllo della testa simulazione
        /// </summary>
        public ListViewControlDescriptor TesteSimulazione { get; protected set; }

        /// <summary>
        /// Descrittore di controllo delle righe simulazione
        /// </summary>
        public ListViewControlDescriptor RigheSimulazione { get; protected set; }

        public OperationResultControlDescriptor EsitoResult { get; protected set; }
        public OperationResultControlDescriptor ListaControlloResult { get; protected set; }
        /// <summary>
        /// Descrittore di controllo Sotto Commessa
        /// </summary>
        public CodeControlDescriptor SottoCommessa { get; protected set; }

        /// <summary>
        /// Costruttore della classe
        /// </summary>
        public GenerazioneOrdiniFatturazioneManager()
        {
        }

        /// <summary>
        /// Ottiene l'entità del manager
        /// </summary>
        public GenerazioneOrdiniFatturazioneEntity Entity
        {
            get
            {
                return this.mEntity as GenerazioneOrdiniFatturazioneEntity;

            }
        }

        /// <summary>
        /// Inizializza il manager corrente
        /// </summary>
        public override void OnInit()
        {
            base.OnInit();

            // Creazione del comando associato al manager
            this.mServerCommand = this.CreateCommand<WizardCommand>();

            // Impostazioni per il descrittore di controllo della proprietà di origine
            ProprietaOrigine.ViewName = "ProprietaContratti";

            // Impostazioni per il descrittore di controllo della proprietà di destinazione
            ProprietaDestinazione.ViewName = "ProprietaOrdineDaCliente";
            // The destination property and its per-order input share one filter, so both follow
            // the current mProprietaDocumento.
            ProprietaDestinazione.BrowserFilter = ProprietaDestinazione_BrowserFilter;

            // Impostazioni per il descrittore di controllo della proprietà di destinazione di input
            ProprietaDestinazioneInput.ViewName = "ProprietaOrdineDaCliente";
            ProprietaDestinazioneInput.BrowserFilter = ProprietaDestinazione_BrowserFilter;

            // Impostazioni per il descrittore di controllo della classe di contratto
            ClasseContratto.ViewName = "CodClasseContratti";

            // Impostazioni per il descrittore di controllo della classe di numerazione
            ClasseNumerazioneDefault.ViewName = "CodClasseOrdiniAttivi";
            // Both numbering class controls share the filter on the application date's year.
            ClasseNumerazioneDefault.BrowserFilter = ClasseNumerazione_BrowserFilter;

            // Impostazioni per il descrittore di controllo della classe di numerazione di input
            ClasseNumerazioneDefaultInput.ViewName = "CodClasseOrdiniAttivi";
            ClasseNumerazioneDefaultInput.BrowserFilter = ClasseNumerazione_BrowserFilter;

            // Impostazioni per il descrittore di controllo della tipologia di contratto
            TipologiaContratto.ViewName = "TipologieContratti";

            // Impostazioni per il descrittore di controllo del capo area
            IdAgenteCapoArea.BrowserStart = UIUtility.BrowserStartAnagrafiche;
            IdAgenteCapoArea.BrowserFilter = IdAgenteCapoArea_BrowserFilter;
            IdAgenteCapoArea.ViewName = "AnagraficaAgenti";

            // Impostazioni per il combo di controllo per il tipo documento
            TipoDocumentoPrepagati.HiddenValues.Add(2);
            TipoDocumentoPrepagati.HiddenValues.Add(3);

            // Impostazioni per il controllo dei clienti per fatturazione
            ClientiFatturazione.AllowAddNew = false;
            ClientiFatturazione.AllowDelete = false;

            // Impostazioni per il controllo delle testate dei contratti  da generare
            TesteContratti.AllowAddNew = false;
            TesteContratti.AllowDelete = false;

            // Impostazioni per il controllo delle testate simulazioni
            TesteSimulazione.CurrentPositionChanged = TesteSimulazione_CurrentPositionChanged;

            // Impostazioni per il controllo del risultato dell'operazioni
            EsitoResult.PositiveControlDescriptor.UserSelect = PositiveControlDescriptor_UserSelect;

            // Inizializzazione Commesse
            OnInit_Commesse();
        }

        /// <summary>
        /// Avviene al caricamento della entity
        /// </summary>
        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();

            // Leggo i dati dalla uiparam per vedere se ho passato un idAnagrafica
            if (this.ClientParam != null)
            {
                ParametriAperturaGenerazioneOrdiniFatturazione uiParam = this.ClientParam as ParametriAperturaGenerazioneOrdiniFatturazione;

                Entity.IdAnagrafica = uiParam.IdAnagrafica;
                // The same number for "from" and "to" limits the selection to the single contract
                // passed by the caller. The registration date range below works the same way.
                Entity.NumeroContrattoDa = uiParam.NumeroContratto;
                Entity.NumeroContrattoA = uiParam.NumeroContratto;
                Entity.DataRegistrazioneDa = uiParam.DataRegistrazione;
                Entity.DataRegistrazioneA = uiParam.DataRegistrazione;
                Entity.TipologiaContratto = uiParam.TipologiaContratto;
                Entity.ClasseContratto = uiParam.ClasseContratto;
                Entity.ProprietaOrigine = uiParam.ProprietaContratto;
                // A property passed by the caller is used directly, without being looked up from
                // the origin property.
                this.mProprietaDocumento = uiParam.ProprietaEDI;
            }

            // Imposto ulteriori informazioni
            ImpostaVisibilitaColonneDocumento();
            // The sub-job can only be edited when a job is set.
            this.SottoCommessa.IsReadOnly = string.IsNullOrWhiteSpace(Entity.Commessa);
        }

        /// <summary>
        /// Avviene all'autorizzazione dell'azione
        /// </summary>
        /// <param name="action">Azione</param>
        protected override bool OnAllowAction(string action)
        {
            // The jump to the last phase is always refused, so the wizard can only be advanced one
            // phase at a time.
            if (action == ActionCommands.LastPhase)
                return false;
            else
                return base.OnAllowAction(action);
        }

        /// <summary>
        /// Avviene dopo l'azione
        /// </summary>
        /// <param name="action">Azione</param>
        protected override void OnAfterAction(string action)
        {
            base.OnAfterAction(action);

            if (action == ActionCommands.NextPhase)
            {
                switch (Entity.CurrentState)
                {
                    case "Simulazione":
                        // Inserisco la lettura dei dati modificabili
                        Entity.DatiModificabili = SerializeHelper.DataContractDeserialize(Entity.DatiCreazioneDocumentoGenerazioneOrdiniFatturazione) as List<GenerazioneOrdiniFatturazioneDatiModificabili>;

                        // On entering the simulation phase, the first order's editable values are
                        // shown. LeggiDatiTrasporto does nothing when the deserialized list is
                        // null.
                        LeggiDatiTrasporto(0);
                        break;

                    case "ListaControllo":
                        ListaControlloResult.ShowPositiveResult = false;

                        // The confirmation message is shown only when the control list produced no
                        // negative entries. A null list counts as empty.
                        if (Entity.ListaControlloNegativo == null || Entity.ListaControlloNegativo.Master.IsEmpty)
                        {
                            MessageList ml = new MessageList();
                            ml.Add(new MessageItem("Lista di Controllo eseguita senza errori.", -1, MessageType.Info));
                            ClientCommand.ShowUserMessage(new TextItem("Generazione Ordini di Fatturazione", -1), ml);
                        }
                        break;

                    case "Esito":
                        // imposto i controlli per la visualizzazione
                        if (Entity.EsitoPositivo != null)
                            EsitoResult.PositiveControlDescriptor.AllowFilterBar = true;

                        if (Entity.EsitoNegativo == null || Entity.EsitoNegativo.Master.IsEmpty)
                            EsitoResult.ShowNegativeResult = false;
                        else
                            EsitoResult.ShowNegativeResult = true;

                        // se non ho la lista di stampa popolata
                        // eseguo le regole di stampa sui documenti generati.
                        if (!string.IsNullOrWhiteSpace(Entity.ElencoIdDocGenerati))
                        {
                            Entity.ElencoIdDocDaStampare = SerializeHelper.DataContractDeserialize(Entity.ElencoIdDocGenerati) as List<ElencoDocumentiDaStampare>;
                        }

                        if (Entity.ElencoIdDocDaStampare != null && Entity.ElencoIdDocDaStampare.Count > 0)
                        {
                            // The report is sent straight to print instead of being shown as a
                            // preview.
                            StampaElencoDocumentiEsito(Entity.GeneraElencoIdDocDaStampare(Entity.ElencoIdDocDaStampare));
                        }
                        break;
                }

            }
        }

        /// <summary>
        /// Avviene prima l'azione
        /// </summary>
        /// <param name="action">Azione</param>
        protected override MessageList OnBeforeAction(string action)
        {
            MessageList messageList = base.OnBeforeAction(action);

            return messageList;
        }

        /// <summary>
        /// Avviene all'esecuzione dell'azione
        /// </summary>
        /// <param name="action">Azione</param>
        protected override void OnAction(string action)
        {
            base.OnAction(action);

            switch (action)
            {
                case ContextMenuActions.CMVisualizzaAnagrafica:
                    ClientiGenerazioneOrdineFatturazione clienteGenerato = ClientiFatturazione.CurrentItem as ClientiGenerazioneOrdineFatturazione;
                    if (clienteGenerato != null)
                        VisualizzaAnagrafica(clienteGenerato.IdAnagrafica);
                    break;

                case ContextMenuActions.CMVisualizzaContratto:
                    TesteDocumentoGenerazioneOrdineFatturazione testaDocumentoGenerazione = TesteContratti.CurrentItem as TesteDocumentoGenerazioneOrdineFatturazione;
                    if (testaDocumentoGenerazione != null)
                        VisualizzaDocumento(testaDocumentoGenerazione.IdDocumento, TipologiaDocumento.Contratto);
                    break;

                    // Se non trovo nulla non faccio nulla.
            }
        }

        /// <summary>
        /// Avviene al cambio del dato nella entity
        /// </summary>
        /// <param name="e">Argomenti dell'evento di dato cambaito</param>
        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            base.OnDataChanged(e);

            int recordSelezionato = 0;

            #region SIMULA
            // Effettuo i controlli relativi ai documenti da importare
            if (TesteSimulazione.CurrentItem != null)
            {
                // IdDocRelationInfo is 1-based, while DatiModificabili is a 0-based list. For
                // example, IdDocRelationInfo 3 maps to DatiModificabili[2]. Every edit below
                // writes to that slot, so the list must hold an entry for each simulated header.
                recordSelezionato = (TesteSimulazione.CurrentItem as TestaSimulazioneOrdineFatturazione).IdDocRelationInfo - 1;
                switch (e.Property)
                {
                    case "DataDocumentoInput":
                        Entity.DatiModificabili[recordSelezionato].DataDocumento = Entity.DataDocumentoInput;
                        break;

                    case "ClasseNumerazioneInput":
                        Entity.DatiModificabili[recordSelezionato].ClasseNumerazione = Entity.ClasseNumerazioneInput;
                        break;

                    case GenerazioneOrdiniFatturazioneEntity.PropProprietaInput:
                        // controllo se sono in caricamento proprietà dai dati modificabili
                        if (this.mLeggiDatiModificabili == false)
                        {
                            // Picking a new property proposes its order numbering class. This also
                            // replaces mProprietaDocumento, which the destination property browser
                            // filters on.
                            Entity.ClasseNumerazioneInput = GetNumerazioneDaProprieta(Entity.ProprietaInput);
                        }
                        else
                            this.mLeggiDatiModificabili = false;

                        Entity.DatiModificabili[recordSelezionato].Proprieta = Entity.ProprietaInput;
                        break;
                }

            }
            #endregion SIMULA

            switch (e.Property)
            {
                // Leggo le proprietà per settare il controllo di lettura o modifica degli stati
                case GenerazioneOrdiniFatturazioneEntity.PropProprietaOrigine:
                    // The origin property is kept in mProprietaDocumento. The destination property
                    // browsers filter on it.
                    if (!string.IsNullOrWhiteSpace(Entity.ProprietaOrigine))
                        this.mProprietaDocumento = AlbeTorCommon.GetProprietaDocumentoVendita(mServerCommand.AlbeTor, Entity.ProprietaOrigine);
                    break;

                case GenerazioneOrdiniFatturazioneEntity.PropProprietaDestinazione:
                    // In questo caso posso cambiare la classe di numerazione
                    if (!string.IsNullOrWhiteSpace(Entity.ProprietaDestinazione))
                    {
                        var proprieta = AlbeTorCommon.GetProprietaDocumentoVendita(this.mServerCommand.AlbeTor, Entity.ProprietaDestinazione);

                        // The destination numbering class is replaced only when the property is
                        // valid and defines an order class. Otherwise the current class is kept.
                        if (proprieta.IsValid && !string.IsNullOrWhiteSpace(proprieta.ClasseOrdine))
                            Entity.ClasseNumerazioneDestinazione = proprieta.ClasseOrdine;
                    }
                    break;

                case GenerazioneOrdiniFatturazioneEntity.PropGeneraDocumento:
                    // Numbering, registering and printing only apply to generated documents. When
                    // generation is turned off, they are cleared and locked.
                    if (Entity.GeneraDocumento == true)
                    {
                        NumeraDocumento.IsReadOnly = false;
                        RegistraDocumento.IsReadOnly = false;
                        StampaDocumento.IsReadOnly = false;
                    }
                    else
                    {
                        NumeraDocumento.IsReadOnly = true;
                        Entity.NumeraDocumento = false;
                        RegistraDocumento.IsReadOnly = true;
                        Entity.RegistraDocumento = false;
                        StampaDocumento.IsReadOnly = true;
                        Entity.StampaDocumento = false;
                    }
                    break;

                case GenerazioneOrdiniFatturazioneEntity.PropRegistraDocumento:
                    // Imposta recalculates the allowed operations for the changed flag and
                    // SetOperazioniDocumenti copies them back to the entity. Only after that does
                    // ImpostaReadOnlyValue read the updated ReadOnlyValues. Keep this order.
                    Entity.OperazioniDocumenti.Imposta(ImpostaOperazioniDocumentiParamEntity(), TipoDataChanged.RegistraDocumento);
                    Entity.SetOperazioniDocumenti(Entity.OperazioniDocumenti);
                    ImpostaReadOnlyValue();
                    break;

                case GenerazioneOrdiniFatturazioneEntity.PropStampaDocumento:
                    Entity.OperazioniDocumenti.Imposta(ImpostaOperazioniDocumentiParamEntity(), TipoDataChanged.StampaDocumento);
                    Entity.SetOperazioniDocumenti(Entity.OperazioniDocumenti);
                    ImpostaReadOnlyValue();
                    break;

                // The lock on the sub-job follows the job. Clearing the job also clears the
                // sub-job, and setting it proposes that job's default sub-job.
                case GenerazioneOrdiniFatturazioneEntity.PropCommessa:
                    this.SottoCommessa.IsReadOnly = string.IsNullOrWhiteSpace(Entity.Commessa);
                    if (!string.IsNullOrWhiteSpace(Entity.Commessa))
                    {
                        var commessa = AlbeTorAnalitica.GetCommessa(this.mServerCommand.AlbeTor, Entity.Commessa);
                        OnDataChanged_Commessa(commessa);
                    }
                    else
                        Entity.Sottocommessa = String.Empty;
                    break;
            }
        }

        /// <summary>
        /// Avviene quando cambiano i dati dell'entity slave
        /// </summary>
        /// <param name="e">Argomenti dell'evento</param>
        protected override void OnDataSlaveChanged(DataSlaveChangedEventArgs e)
        {
            base.OnDataSlaveChanged(e);
        }

        private void OnDataChanged_Commessa(Commessa commessa)
        {
            // A job without a default sub-job resets the field to empty instead of keeping the
            // earlier value.
            if (!string.IsNullOrWhiteSpace(commessa.SottoCommessaDefault))
                Entity.Sottocommessa = commessa.SottoCommessaDefault;
            else
                Entity.Sottocommessa = String.Empty;

        }

        private void OnInit_Commesse()
        {
            // The sub-job view and filter are configured only when this license module is enabled.
            if (LicenseHelper.IsEnabled(ModuliGestionali.Commesse))
            {
                this.SottoCommessa.ViewName = "SottoCommesse";
                this.SottoCommessa.BrowserFilter = this.Sottocommessa_BrowserFilter;
            }
        }

        /// <summary>
        /// In questo metodo dovrò andare a nascondere di default tutte le colonne sconti e visualizzare successivamente solo quelle valorizzate
        /// </summary>
        private void ImpostaVisibilitaColonneDocumento()
        {
            // nascondo tutte le colonne
            for (int i = 1; i <= 4; i++)
            {
                RigheSimulazione.HiddenColumns.Add("Sconto" + i.ToString());
            }

            // visualizzo le colonne degli sconti gestiti
            for (int j = 1; j <= Entity.NumeroSconti; j++)
            {
                RigheSimulazione.HiddenColumns.Remove("Sconto" + j.ToString());
            }
        }
        /// <summary>
        /// Imposta l'entità parametriche da versare agli operazioni documenti
        /// </summary>
        /// <returns></returns>
        private OperazioniDocumentiParamEntity ImpostaOperazioniDocumentiParamEntity()
        {
            OperazioniDocumentiParamEntity operazioniDocumentiParam = new OperazioniDocumentiParamEntity
            {
                TipoDocumento = TipologiaDocumento.OrdineDaCliente,
                DocumentoEmesso = false,
                DocumentoRegistrato = false,
                DocumentoRegistratoMagazzino = false,
                DocumentoStampato = false,
                AggiornaValoriMagazzino = false,
                NumeraDocumento = Entity.NumeraDocumento,
                RegistraDocumento = Entity.RegistraDocumento,
                StampaDocumento = Entity.StampaDocumento,
                FromPickingFatturazione = true,
                FromOperazioniDifferite = false
            };

            return operazioniDocumentiParam;
        }

        /// <summary>
        /// Imposta i valori dei campi in lettura o non in lettura
        /// </summary>
        private void ImpostaReadOnlyValue()
        {
            // All three controls are unlocked first, so that a lock left from an earlier pass does
            // not persist. Then only the entries now listed in ReadOnlyValues are locked.
            RegistraDocumento.IsReadOnly = false;
            NumeraDocumento.IsReadOnly = false;
            StampaDocumento.IsReadOnly = false;

            foreach (string entry in Entity.OperazioniDocumenti.ReadOnlyValues)
            {
                switch (entry)
                {
                    case GenerazioneOrdiniFatturazioneEntity.PropRegistraDocumento:
                        RegistraDocumento.IsReadOnly = true;
                        break;

                    case GenerazioneOrdiniFatturazioneEntity.PropNumeraDocumento:
                        NumeraDocumento.IsReadOnly = true;
                        break;

                    case GenerazioneOrdiniFatturazioneEntity.PropStampaDocumento:
                        StampaDocumento.IsReadOnly = true;
                        break;
                }
            }
        }

        /// <summary>
        /// Visualizza l'anagrafica del cliente selezionato
        /// </summary>
        /// <param name="idAnagrafica">Id anagrafica selezionata</param>
        private void VisualizzaAnagrafica(Int32 idAnagrafica)
        {
            this.ClientCommand.ShowCard("AnagraficaClienti", idAnagrafica);
        }

        /// <summary>
        /// Visualizza il documento selezionato
        /// </summary>
        /// <param name="idDocumento">Id documento sel</param>
        /// <param name="tipoDocumento">Tipo documento</param>
        private void VisualizzaDocumento(Int32 idDocumento, TipologiaDocumento tipoDocumento)
        {
            this.ClientCommand.ShowCard(ItemName.GetItemName(tipoDocumento), idDocumento);
        }

        private void LeggiDatiTrasporto(Int32 index)
        {
            if (Entity.DatiModificabili != null)
            {
                // The flag must be set before ProprietaInput is assigned, because that assignment
                // fires OnDataChanged. ClasseNumerazioneInput is assigned after ProprietaInput, so
                // the saved class always wins over any value derived from the property.
                this.mLeggiDatiModificabili = (Entity.ProprietaInput ?? string.Empty) != (Entity.DatiModificabili[index].Proprieta ?? string.Empty);
                Entity.ProprietaInput = Entity.DatiModificabili[index].Proprieta;
                Entity.ClasseNumerazioneInput = Entity.DatiModificabili[index].ClasseNumerazione;
                Entity.DataDocumentoInput = Entity.DatiModificabili[index].DataDocumento;
            }
        }

        private String GetNumerazioneDaProprieta(string proprieta)
        {
            // This replaces the shared mProprietaDocumento as a side effect. After this call,
            // ProprietaDestinazione_BrowserFilter filters on this property's TipoValoreUnitario.
            this.mProprietaDocumento = AlbeTorCommon.GetProprietaDocumentoVendita(this.mServerCommand.AlbeTor, proprieta);

            return this.mProprietaDocumento.ClasseOrdine;
        }

        private void StampaElencoDocumentiEsito(string elencoIdDocGenerati)
        {
            FincatoOrdineDaClienteEntity reportEntity = this.mServerCommand.GetEntity<FincatoOrdineDaClienteEntity>("RptStampaOrdiniCliente");
            reportEntity.ElencoIdDocumento = elencoIdDocGenerati;
            this.ClientCommand.ShowReport("RptStampaOrdiniCliente", reportEntity, null, null, PrintAction.Print);
        }

        /// <summary>
        /// Sottocommessa browser filter
        /// </summary>
        /// <param name="arg"></param>
        private void Sottocommessa_BrowserFilter(BrowserFilterArg arg)
        {
            // Without a job the browser shows sub-jobs unfiltered. With a job it shows only that
            // job's sub-jobs.
            if (!string.IsNullOrWhiteSpace(Entity.Commessa))
            {
                arg.Filters.Add(new DataParameter("CodCommessa", "CodCommessa", "ANAMatriceCommesse", DataType.String, Operator.Equal, Entity.Commessa));
            }
        }

        private void IdAgenteCapoArea_BrowserFilter(BrowserFilterArg arg)
        {
            if (Entity.AbilitaGestioneDateValidita)
            {
                // The pattern joins the two parameters below by their names with OR. Agents whose
                // end of validity is on or after the application date, or who have no end of
                // validity, are listed. The names in the pattern must match the first argument of
                // each DataParameter.
                arg.Filters.ForceWherePattern = "(FineValidita OR FineValiditaNulla)";
                arg.Filters.Add(new DataParameter("FineValidita", "FineValidita", "STDAnagraficaAgenti", DataType.Date, Operator.GreatEqual, UserContext.Current.DataApplicazione));
                arg.Filters.Add(new DataParameter("FineValiditaNulla", "FineValidita", "STDAnagraficaAgenti", DataType.Date, Operator.Equal, null));
            }
        }

        private void ProprietaDestinazione_BrowserFilter(BrowserFilterArg arg)
        {
            // Destination properties are limited to the same unit value type as the loaded source
            // property. The list is unfiltered while no property has been loaded.
            if (this.mProprietaDocumento != null)
                arg.Filters.Add(new DataParameter("ValoreUnitario", "TipoValoreUnitario", "ATTProprieta", DataType.Int, Operator.Equal, this.mProprietaDocumento.TipoValoreUnitario));

        }

        private void ClasseNumerazione_BrowserFilter(BrowserFilterArg filters)
        {
            UserContext up = UserContext.Current;

            // Only numbering classes for the year of the user's application date are offered, not
            // for the system clock's year.
            filters.Filters.Add(new DataParameter("Anno", "Anno", null, DataType.Int, Operator.Equal, up.DataApplicazione.Year));
        }
        /// <summary>
        /// In questo metodo cambio le formattazioni sui record caricati a seconda dei valori effettivi della entity sul record corrente.
        /// </summary>
        /// <param name="arg"></param>
        protected void TesteSimulazione_CurrentPositionChanged(CurrentPositionArg arg)
        {
            if (arg.CurrentItem != null)
            {
                TestaSimulazioneOrdineFatturazione testaSimulazioneOrdiniFatturazione = arg.CurrentItem as TestaSimulazioneOrdineFatturazione;
                if (Entity.ListaFormatInfo.Count > 0)
                {
                    // Format info is matched to the header by IdDocRelationInfo. When no entry
                    // matches, the previous formats stay in place.
                    var formatInfo = Entity.ListaFormatInfo.Where(a => a.IdDocRelationInfo == testaSimulazioneOrdiniFatturazione.IdDocRelationInfo).FirstOrDefault();

                    if (formatInfo != null)
                    {
                        FormatInfoList["Valuta"] = formatInfo.FormatInfoValuta;
                        FormatInfoList["ValoreUnitario"] = formatInfo.FormatInfoValoreUnitario;
                        // The discount amount uses the currency format, not a format of its own.
                        FormatInfoList["ImportoSconto"] = formatInfo.FormatInfoValuta;
                    }
                }

                // A non-zero IdDocOrdine means the order already exists. Its property and
                // numbering class can no longer be changed, so both inputs are locked. Otherwise
                // they are unlocked again.
                if (testaSimulazioneOrdiniFatturazione.IdDocOrdine != 0)
                {
                    ProprietaDestinazioneInput.IsReadOnly = true;
                    ClasseNumerazioneDefaultInput.IsReadOnly = true;
                }
                else
                {
                    ProprietaDestinazioneInput.IsReadOnly = false;
                    ClasseNumerazioneDefaultInput.IsReadOnly = false;
                }

                // Same 1-based to 0-based mapping as in OnDataChanged. It loads the selected
                // order's saved date, property and numbering class into the input fields.
                var recordSelezionato = testaSimulazioneOrdiniFatturazione.IdDocRelationInfo - 1;
                LeggiDatiTrasporto(recordSelezionato);
            }
        }

        private void PositiveControlDescriptor_UserSelect(Pellarex.EstroAF.UserSelectArg arg)
        {
            if (arg.CurrentItem != null)
            {
                // The result window stays open while the selected document's card is shown.
                arg.CloseWindow = false;
                TestaEsitoPositivoGenerazioneOrdiniFatturazione testaEsitoPositivo = arg.CurrentItem as TestaEsitoPositivoGenerazioneOrdiniFatturazione;
                if (testaEsitoPositivo != null)
                {
                    // The card opened depends on the document type of the result row, not on a
                    // fixed type.
                    this.VisualizzaDocumento(testaEsitoPositivo.IdDocumento, testaEsitoPositivo.TipoDocumento);
                }
            }
        }
    }
}
