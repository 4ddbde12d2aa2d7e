/*
 * Runs the editing screen of a packing list document. OnInit wires lookup views and browser
 * filters to the header and row controls, and OnDataLoaded resets read-only flags, view names and
 * hidden row types from the loaded entity. Actions open modal windows (order importers, parcel
 * assignment, parcel maintenance, article dashboard), feed their results back through the entity's
 * own methods, and then recalculate totals. Two flags, mSplitRiga and mModificaQuantitaRiga,
 * record unsaved row splits and quantity edits; they are cleared on load, Save and Cancel, and
 * they stop or warn the parcel actions. mOldProprieta keeps the last accepted property code so
 * that a change can be reverted once document rows exist.
 */
namespace Pellarex.Vendite
{
    #region References
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Pellarex.EstroAF;
    using Pellarex.EstroAF.Factories;
    using Pellarex.Enum;
    using Pellarex.EstroAF.Core;
    using Pellarex.Vendite;
    using Pellarex.Magazzino;
    using Pellarex.Common;
    using Pellarex.Tabelle;
    using Pellarex.Operativi;
    using Pellarex.Importatore;
    #endregion

    public class PackingListManager : UIManagerBase
	{
		#region Fields
		/// <summary>
		/// Created in OnInit before any handler runs. Its GetEntity loads the dashboard data, and
		/// the helpers cast it to ServerCommandBase to pass its AlbeTor to table and numbering
		/// lookups.
		/// </summary>
		protected CardCommand mServerCommand;
        /// <summary>
        /// Set when a parcel action adds split rows or split details. It is cleared by
        /// OnDataLoaded, Save and Cancel. While it is true, parcel assignment and parcel
        /// maintenance stop and ask the user to save first.
        /// </summary>
        protected bool mSplitRiga;
        /// <summary>
        /// Set by a row quantity edit. Parcel assignment then only warns, because the quantities it
        /// shows may differ from the rows until the document is saved.
        /// </summary>
        protected bool mModificaQuantitaRiga;
        /// <summary>
        /// Property code last accepted. It is captured on load, on Modify and after a valid change,
        /// and ControlloRigheDocumentoProprieta writes it back when a change is refused.
        /// </summary>
        protected string mOldProprieta;
        #endregion

		#region Constructors
		public PackingListManager() : base()
		{
		}
		#endregion

		#region Properties

        /// <summary>
        /// Typed view of the base entity. Every handler here reads and writes the document through
        /// this cast.
        /// </summary>
        public PackingListEntity Entity { get { return (PackingListEntity)mEntity; } }

        /// <summary>
        /// Counterpart lookup. ImpostaESCodeAnagrafica swaps its view and description with
        /// TipologiaAnagrafica, and AbilitaAnagrafica locks it once rows exist.
        /// </summary>
        public CodeControlDescriptor IdAnagrafica { get; protected set; }

        /// <summary>
        /// Locked on load when any packing list row exists, and unlocked again when deletions leave
        /// no rows.
        /// </summary>
        public CodeControlDescriptor CodProprieta { get; protected set; }

        public CodeControlDescriptor CodClasse { get; protected set; }

        public CodeControlDescriptor IdIndirizzoMerce { get; protected set; }

        public CodeControlDescriptor IdVettore { get; protected set; }

        public ControlDescriptor StatoDocumento { get; protected set; }

        /// <summary>
        /// Rows grid. Direct add-new is disabled in OnInit, and its callbacks guard edits and
        /// deletions.
        /// </summary>
        public GridControlDescriptor RigheDocumento { get; protected set; }

        /// <summary>
        /// ImpostaTipoRiga fills its hidden values on every load.
        /// </summary>
        public GraphicComboControlDescriptor RigheDocumento_TipoRiga { get; protected set; }

        /// <summary>
        /// The view of this lookup follows the current row's type (see ImpostaViewNameProdotto).
        /// </summary>
        public CodeControlDescriptor RigheDocumento_Articolo { get; protected set; }

        public CodeControlDescriptor RigheDocumento_CausaleMagazzino { get; protected set; }

        public CodeControlDescriptor RigheDocumento_CausaleMagazzino2 { get; protected set; }

        public CodeControlDescriptor RigheDocumento_Deposito1 { get; protected set; }

        public CodeControlDescriptor RigheDocumento_Deposito2 { get; protected set; }

        public CodeControlDescriptor RigheDocumento_UnMis { get; protected set; }

        /// <summary>
        /// Its view is chosen on each load from the counterpart type, the same way as IdAnagrafica.
        /// </summary>
        public CodeControlDescriptor RigheDocumento_RagioneSociale { get; protected set; }

        public CodeControlDescriptor RigheDocumento_IndirizzoMerce { get; protected set; }

        #endregion

        #region Methods

        public override void OnInit()
        {
            // The base runs first, so the descriptor properties are available before their views
            // and filters are assigned below.
            base.OnInit();

            // Must exist before the handlers that query tables through it run.
            mServerCommand = CreateCommand<CardCommand>();

            IdAnagrafica.ViewName = "AnagraficaClienti";
            IdAnagrafica.BrowserStart = UIUtility.BrowserStartAnagrafiche;
            IdAnagrafica.BrowserFilter = IdAnagrafica_BrowserFilter;

            CodProprieta.ViewName = "ProprietaPackingList";

            CodClasse.BrowserFilter = CodClasse_BrowserFilter;
            CodClasse.ViewName = "CodClassePackingList";

            IdVettore.ViewName = "AnagraficaVettori";
            IdVettore.BrowserStart = UIUtility.BrowserStartAnagrafiche;
            IdVettore.BrowserFilter = IdVettore_BrowserFilter;

            // IdIndirizzoMerce gets no fixed view here. ImpostaESCodeAnagrafica chooses a customer
            // or supplier address view on each load.
            IdIndirizzoMerce.BrowserFilter = IdIndirizzoMerce_BrowserFilter;

            // Rows cannot be typed in as new grid lines. They come from the importer and parcel
            // actions handled in OnAction.
            RigheDocumento.AllowAddNew = false;

            // These callbacks refuse edits and deletions of rows tied to parcels or linked
            // documents, and they refresh state after a deletion.
            RigheDocumento.BeforeDataEdit = RigheDocumento_BeforeDataEdit;
            RigheDocumento.BeforeDelete = RigheDocumento_BeforeDelete;
            RigheDocumento.AfterDelete = RigheDocumento_AfterDelete;
            RigheDocumento.CurrentPositionChanged = RigheDocumento_CurrentPositionChanged;

            RigheDocumento_Articolo.ViewName = "AnagraficaArticoliServizi";
            RigheDocumento_Articolo.BrowserFilter = RigheDocumento_Articolo_BrowserFilter;

            // Both warehouse causal lookups share one view and an identical filter that excludes
            // movements with value.
            RigheDocumento_CausaleMagazzino.ViewName = "CausaliMagMovimentiNODepToDep";
            RigheDocumento_CausaleMagazzino.BrowserFilter = RigheDocumento_CausaleMagazzino_BrowserFilter;

            RigheDocumento_CausaleMagazzino2.ViewName = "CausaliMagMovimentiNODepToDep";
            RigheDocumento_CausaleMagazzino2.BrowserFilter = RigheDocumento_CausaleMagazzino2_BrowserFilter;

            // The two deposit lookups share one view but use separate filters, because each one
            // checks its own causal's sign.
            RigheDocumento_Deposito1.ViewName = "Depositi";
            RigheDocumento_Deposito1.BrowserFilter = RigheDocumento_Deposito1_BrowserFilter;

            RigheDocumento_Deposito2.ViewName = "Depositi";
            RigheDocumento_Deposito2.BrowserFilter = RigheDocumento_Deposito2_BrowserFilter;

            RigheDocumento_UnMis.ViewName = "UnitaMisura";

            RigheDocumento_IndirizzoMerce.BrowserFilter = RigheDocumento_IndirizzoMerce_BrowserFilter;
        }

        /// <summary>
        /// Recomputes every piece of UI state from the freshly loaded entity and clears the
        /// pending-change flags.
        /// </summary>
        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();

            // The property code can only change while the document has no rows. Otherwise
            // ControlloRigheDocumentoProprieta would revert the change anyway.
            if (Entity.GetRigheDocumento<RigaDocumentoPackingList>().Count() > 0)
            {
                CodProprieta.IsReadOnly = true;
            }
            else
            {
                CodProprieta.IsReadOnly = false;
            }

            // The class drives numbering, so it is frozen once a number has been assigned.
            CodClasse.IsReadOnly = Entity.NumerazioneGiaAssegnata;

            AbilitaAnagrafica();

            // A document that is closed or commercial has its status frozen. OnDataChanged also
            // refuses these two states when they are set by hand.
            StatoDocumento.IsReadOnly = Entity.StatoDocumento == StatoPackingList.Chiuso || Entity.StatoDocumento == StatoPackingList.Commerciale;

            // Sets the counterpart lookup views before the row lookup below is given the matching
            // customer or subcontractor view.
            ImpostaESCodeAnagrafica();
            RigheDocumento_RagioneSociale.ViewName = GetViewNameAnagrafica();
            RigheDocumento_RagioneSociale.BrowserFilter = RigheDocumento_RagioneSociale_BrowserFilter;

            ImpostaTipoRiga();

            // Freshly loaded data has no pending splits or quantity edits.
            mSplitRiga = false;
            mModificaQuantitaRiga = false;

            mOldProprieta = Entity.CodiceProprieta;
        }

        /// <summary>
        /// Enables the document's own actions from its edit state, licences and rows. Every other
        /// action is left to the base.
        /// </summary>
        protected override bool OnAllowAction(string action)
        {
            switch (action)
            {
                case "ImportatoreOrdiniDaCliente":
                    {
                        // Importing customer orders needs the card in Added or Modified state, the
                        // OrdiniCliente licence, and a customer counterpart.
                        if ((Entity.EntityState == CardEntityState.Added || Entity.EntityState == CardEntityState.Modified) && LicenseHelper.IsEnabled(ModuliGestionali.OrdiniCliente) && Entity.TipologiaAnagrafica == TipoAnagrafica.Cliente)
                        {
                            return true;
                        }
                        return false;
                    }
                case "ImportatoreOrdLavorazioneDDTEmessoAFornitore":
                    {
                        // Same rule for the subcontractor importer, with the Terzisti licence and
                        // a supplier counterpart.
                        if ((Entity.EntityState == CardEntityState.Added || Entity.EntityState == CardEntityState.Modified) && LicenseHelper.IsEnabled(ModuliGestionali.Terzisti) && Entity.TipologiaAnagrafica == TipoAnagrafica.Fornitore)
                        {
                            return true;
                        }
                        return false;
                    }
                case "AssegnazioneColliPackingList":
                    {
                        // Assigning parcels needs edit mode and at least one row.
                        if ((Entity.EntityState == CardEntityState.Added || Entity.EntityState == CardEntityState.Modified) && Entity.GetRigheDocumento<RigaDocumentoPackingList>().Count() > 0)
                        {
                            return true;
                        }
                        return false;
                    }
                case "ManutenzioneColliPackingList":
                    {
                        // Maintenance only needs one parcel row, in any state. OnAction then opens
                        // the window read-only when the card is not being edited.
                        if (Entity.GetRigheDocumento<RigaDocumentoPackingList>().Where(a => a.ArticoloCollo).Count() > 0)
                        {
                            return true;
                        }
                        return false;
                    }
                case "CMCruscottoArticoli":
                    {
                        // The dashboard needs rows and a current row whose type is article,
                        // parcel, note or variation. A null current row gives false.
                        RigaDocumentoPackingList CurrentRow = this.RigheDocumento.CurrentItem as RigaDocumentoPackingList;

                        if (Entity.GetRigheDocumento<RigaDocumentoPackingList>().Count() == 0)
                        {
                            return false;
                        }

                        if (CurrentRow != null)
                        {
                            if (CurrentRow.TipoRiga == TipoRigaDocumento.Articolo || CurrentRow.TipoRiga == TipoRigaDocumento.Collo || CurrentRow.TipoRiga == TipoRigaDocumento.Nota || CurrentRow.TipoRiga == TipoRigaDocumento.VariazioneDistinta)
                            {
                                return true;
                            }
                            return false;
                        }
                        return false;
                    }
                default:
                    return base.OnAllowAction(action);
            }
        }
        /// <summary>
        /// Runs after the base has handled the action, to refresh the state that depends on it.
        /// </summary>
        protected override void OnAfterAction(string action)
        {
            base.OnAfterAction(action);

            switch (action)
            {
                case "ImportatoreOrdiniDaCliente":
                case "ImportatoreOrdLavorazioneDDTEmessoAFornitore":
                    {
                        // An import may have added rows, which can lock the counterpart.
                        AbilitaAnagrafica();
                        break;
                    }
                case "Modify":
                    {
                        // Entering edit mode makes the current property code the baseline for
                        // later reverts.
                        mOldProprieta = Entity.CodiceProprieta;
                        break;
                    }
                case "Save":
                case "Cancel":
                    {
                        // After Save or Cancel the pending split and quantity changes are either
                        // stored or discarded, so the warnings no longer apply.
                        mSplitRiga = false;
                        mModificaQuantitaRiga = false;
                        break;
                    }
            }
        }

        /// <summary>
        /// For template saving and duplication it returns a warning list in place of the base
        /// result. Every other action goes to the base.
        /// </summary>
        protected override MessageList OnBeforeAction(string action)
        {
            MessageList messageList = new MessageList();

            switch (action)
            {
                case "SaveTemplate":
                    {
                        messageList.Add(new MessageItem("Non è possibile salvare il modello di un Packing List", -1, MessageType.Warning));
                        return messageList;
                    }
                case "Duplicate":
                    {
                        messageList.Add(new MessageItem("Non è possibile effettuare la duplicazione di un Packing List", -1, MessageType.Warning));
                        return messageList;
                    }
            }

            return base.OnBeforeAction(action);
        }

        protected override void OnAction(string action)
        {
            // The base action runs first for every action. The cases below only add packing list
            // behaviour.
            base.OnAction(action);

            ImportatoreParamEntity paramEntity = new ImportatoreParamEntity();

            switch (action)
            {
                case "ImportatoreOrdiniDaCliente":
                    {
                        // The importer is told to read customer orders into this document type,
                        // using the document's current property code.
                        paramEntity.Source = TipologiaDocumento.OrdineDaCliente;
                        paramEntity.Destination = Entity.TipoDocumento;
                        paramEntity.ProprietaDestinazione = Entity.CodiceProprieta;
                        paramEntity.EntrataProdottiTerzista = false;

                        // The entity itself is passed to the modal, so the importer works on this
                        // document.
                        ClientCommand.ShowModal("ImportatoreOrdiniDaCliente", null, Entity, paramEntity, false);
                        break;
                    }
                case "ImportatoreOrdLavorazioneDDTEmessoAFornitore":
                    {
                        paramEntity.Source = TipologiaDocumento.OrdLavorazioniDaFornitoreToPackingList;
                        paramEntity.Destination = Entity.TipoDocumento;
                        paramEntity.ProprietaDestinazione = Entity.CodiceProprieta;
                        paramEntity.EntrataProdottiTerzista = false;

                        ClientCommand.ShowModal("ImportatoreOrdLavorazioneDDTEmessoAFornitore", null, Entity, paramEntity, false);
                        break;
                    }
                case "AssegnazioneColliPackingList":
                    {
                        // A pending split would make the generated details out of date, so the
                        // action stops until the document is saved.
                        if (mSplitRiga)
                        {
                            ClientCommand.ShowUserMessage(new TextItem("E' stato eseguito lo split di una riga.\nSalvare il documento prima di effettuare l'Assegnazione Colli.", -1));
                            return;
                        }

                        // A quantity edit only produces a warning, and the action goes on.
                        if (mModificaQuantitaRiga)
                        {
                            ClientCommand.ShowUserMessage(new TextItem("E' stata modificata la quantità di riga, potrebbero esserci differenze con i quantitativi visualizzati da associare a colli. \nPer ottenere valori aggiornati è consigliabile salvare il documento", -1));
                        }

                        // Copies header data into the modal parameters. The generated detail rows
                        // are built once and also decide which window opens.
                        AssegnazioneColliPackingListParamEntity param = new AssegnazioneColliPackingListParamEntity();
                        param.NumeroPackingList= Entity.NumeroDocumento;
                        param.UtilizzaBarCodePerColli = Entity.UtilizzaBarCodePerColli;
                        param.NumeroColliPackingList = Entity.TotaleNumeroColli;
                        param.AbilitaGestioneDateValidita = Entity.Impostazioni.AbilitaGestioneDateValidita;
                        param.DataRegistrazione = Entity.DataRegistrazione;
                        param.RigheDettagliPackingList = this.Entity.GeneraRigheDettagliAssegnazioneColli();
                        param.IdDocumentoPackingList = Entity.IdDocumento;
                        param.ControlloRiempimentoColloSuNumeroConfezioni = Entity.ControlloRiempimentoColloSuNumeroConfezioni;
                        param.TipoAnagrafica = Entity.TipologiaAnagrafica;

                        string viewName = string.Empty;

                        // The entity picks the simplified window from the generated details.
                        if (Entity.ApriMascheraAssegnazioneColliSemplificata(param.RigheDettagliPackingList))
                        {
                            viewName = "AssegnazioneColliPackingListSemplificata";
                        }
                        else
                        {
                            viewName = "AssegnazioneColliPackingList";
                        }

                        // The final argument is true only when the card is not in edit mode.
                        AssegnazioneColliResult resultModal = ClientCommand.ShowModal<AssegnazioneColliResult>(viewName, null, null, param, Entity.EntityState == CardEntityState.None);

                        // A null result changes no details. Totals are recalculated either way.
                        if (resultModal != null)
                        {
                            AggiornaDettagliMovimentazioneDaAssegnazioneColli(resultModal);
                        }

                        Entity.CalcolaTotali();
                        break;
                    }
                case "ManutenzioneColliPackingList":
                    {
                        if (mSplitRiga)
                        {
                            ClientCommand.ShowUserMessage(new TextItem("E' stato eseguito lo split di una riga.\nSalvare il documento prima di effettuare la Manutenzione Colli.", -1));
                            return;
                        }

                        ManutenzioneColliPackingListParamEntity parametro = new ManutenzioneColliPackingListParamEntity();
                        parametro.NumeroPackingList = Entity.NumeroDocumento;
                        parametro.NumeroColliPackingList = Entity.TotaleNumeroColli;
                        parametro.DataRegistrazione = Entity.DataRegistrazione;
                        parametro.RigheDettagliPackingList = this.Entity.GeneraRigheDettagliAssegnazioneColli();
                        parametro.IdDocumentoPackingList = Entity.IdDocumento;
                        // Read-only when not editing, or when the status value is numerically
                        // above Aperto. The same expression is passed to ShowModal below.
                        parametro.IsReadOnly = (Entity.EntityState == CardEntityState.None || (int)Entity.StatoDocumento > (int)StatoPackingList.Aperto);
                        parametro.ControlloRiempimentoColloSuNumeroConfezioni = Entity.ControlloRiempimentoColloSuNumeroConfezioni;

                        ManutenzioneColliResult resultModal = ClientCommand.ShowModal<ManutenzioneColliResult>("ManutenzioneColliPackingList", null, null, parametro, (Entity.EntityState == CardEntityState.None || (int)Entity.StatoDocumento > (int)StatoPackingList.Aperto));

                        if (resultModal != null)
                        {
                            // Non-parcel details whose NrDettaglioMovimentazione is -1 are new
                            // split details. Adding them sets mSplitRiga, which blocks further
                            // parcel actions until the document is saved.
                            if (resultModal.DettagliMovimentazionePacking.Where(a => !a.ArticoloCollo && a.NrDettaglioMovimentazione == -1).Count() > 0)
                            {
                                Entity.AggiungiRigaDettaglioMovimentazioneSplit(resultModal.DettagliMovimentazionePacking);
                                mSplitRiga = true;
                            }

                            // Details that already have a detail number are updated in place.
                            if (resultModal.DettagliMovimentazionePacking.Where(a => a.NrDettaglioMovimentazione != -1).Count() > 0)
                            {
                                Entity.AggiornaDettagliDaManutenzione(resultModal);
                            }

                            // Removing parcel rows can empty the document. If so, the property is
                            // unlocked, the counterpart lock is re-evaluated and totals are
                            // recalculated, in that branch only.
                            if (resultModal.RigheColliDaEliminare.Count > 0)
                            {
                                Entity.EliminaRigheCollo(resultModal);
                                if (CodProprieta.IsReadOnly == true && this.Entity.GetRigheDocumento<RigaDocumentoPackingList>().Count() == 0)
                                {
                                    CodProprieta.IsReadOnly = false;
                                }

                                AbilitaAnagrafica();
                                Entity.CalcolaTotali();
                            }
                        }

                        break;
                    }

                case "CMCruscottoArticoli":
                    {
                        // OnAllowAction has already required a current row. The dashboard is
                        // queried for its article and first deposit.
                        RigaDocumentoPackingList rigaCorrente = this.RigheDocumento.CurrentItem as RigaDocumentoPackingList;

                        CruscottoArticoliParamEntity param = new CruscottoArticoliParamEntity();
                        param.Articolo = rigaCorrente.Articolo;
                        param.Deposito = rigaCorrente.Deposito1;
                        // The calculation date comes from the entity, using the document date and
                        // the registration date.
                        param.DataCalcolo = Entity.DeterminaDataCalcolo(Entity.DataDocumento, Entity.DataRegistrazione);

                        CruscottoArticoliEntity entity = mServerCommand.GetEntity<CruscottoArticoliEntity>("MonitorArticoli", param);
                        ClientCommand.ShowDataView("MonitorArticoli", entity, null, null);
                        break;
                    }

                //Cambio Cliente - Terzista
                case "FornitoreCliente":
                    {
                        // The toggle works only with the Terzisti licence. Fornitore becomes
                        // Cliente, and any other type becomes Fornitore.
                        if (LicenseHelper.IsEnabled(ModuliGestionali.Terzisti))
                        {
                            if (this.Entity.TipologiaAnagrafica == TipoAnagrafica.Fornitore)
                            {
                                Entity.TipologiaAnagrafica = TipoAnagrafica.Cliente;
                            }
                            else
                            {
                                Entity.TipologiaAnagrafica = TipoAnagrafica.Fornitore;
                            }

                            // A cast between enums keeps the numeric value, so the operative
                            // counterpart type mirrors the number of TipologiaAnagrafica.
                            Entity.TipologiaControparte = (TipoAnagraficaOperativa)Entity.TipologiaAnagrafica;

                            // Refreshes the lookup views, the description and the address column
                            // for the new type.
                            ImpostaESCodeAnagrafica();
                        }
                        break;
                    }
            }
        }

        /// <summary>
        /// Applies the parcel assignment result through four independent checks, in order: new
        /// parcel rows (ArticoloCollo with IdRiga -1), new split details of existing rows (IdRiga
        /// &gt; 0 with no detail number), new split rows (non-parcel with IdRiga -1), and finally
        /// updates to numbered details. For example, one new parcel plus two existing numbered
        /// details calls AggiungiRigaCollo and then AggiornaDettagli, and leaves mSplitRiga
        /// unchanged.
        /// </summary>
        protected virtual void AggiornaDettagliMovimentazioneDaAssegnazioneColli(AssegnazioneColliResult result)
        {
            // The parcel count from the modal replaces the header total before any row is added.
            this.Entity.TotaleNumeroColli = result.TotaleNumeroColli;

            if (result.DettagliMovimentazione.Where(a => a.ArticoloCollo && a.IdRiga == -1).Count() > 0)
            {
                this.Entity.AggiungiRigaCollo(result);
            }

            if (result.DettagliMovimentazione.Where(a => !a.ArticoloCollo && a.IdRiga > 0 && a.NrDettaglioMovimentazione == -1).Count() > 0)
            {
                this.Entity.AggiungiRigaDettaglioMovimentazioneSplit(result.DettagliMovimentazione);
                mSplitRiga = true;
            }

            if (result.DettagliMovimentazione.Where(a => !a.ArticoloCollo && a.IdRiga == -1).Count() > 0)
            {
                this.Entity.AggiungiRigaSplit(result.DettagliMovimentazione);
                mSplitRiga = true;
            }

            if (result.DettagliMovimentazione.Where(a => a.NrDettaglioMovimentazione != -1).Count() > 0)
            {
                this.Entity.AggiornaDettagli(result);
            }
        }

        /// <summary>
        /// Reacts to header edits. The base runs first, then each property gets its own follow-up.
        /// </summary>
        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            base.OnDataChanged(e);

            switch (e.Property)
            {
                case "IdAnagrafica":
                    {
                        // A new counterpart, together with existing rows, decides whether the
                        // field locks.
                        AbilitaAnagrafica();
                        break;
                    }
                case "StatoDocumento":
                    {
                        // Closing is refused by hand. The user sees an error and the previous
                        // status is restored from e.OldValue.
                        if (Entity.StatoDocumento == StatoPackingList.Chiuso || Entity.StatoDocumento == StatoPackingList.Commerciale)
                        {
                            MessageList messaggi = new MessageList();
                            messaggi.Add(new MessageItem("Non è possibile chiudere manualmente il Packing List.", -1, "StatoDocumento"));
                            ClientCommand.ShowUserMessage(new TextItem("Errore", -1), messaggi);

                            Entity.StatoDocumento = (StatoPackingList)e.OldValue;
                        }

                        // Required details are reset for whichever status is left in place,
                        // including a restored one.
                        Entity.ImpostaDettagliObbligatori();

                        if (!LicenseHelper.IsEnabled(ModuliGestionali.Terzisti))
                        {
                            IdAnagrafica.Description = "Cliente";
                        }

                        break;
                    }
                case "CodiceProprieta":
                    {
                        OnDataChanged_CodProprieta(e);
                        break;
                    }
            }
        }

        /// <summary>
        /// Keeps derived row fields in step with edits in the rows grid only.
        /// </summary>
        protected override void OnDataSlaveChanged(DataSlaveChangedEventArgs e)
        {
            base.OnDataSlaveChanged(e);

            if (e.DataSlave == "RigheDocumento")
            {
                RigaDocumentoPackingList riga = e.CurrentItem as RigaDocumentoPackingList;
                switch (e.Property)
                {
                    case "Quantita":
                        {
                            // Base quantity is the rounded product of quantity and conversion
                            // factor. For example, 3 with factor 12 gives 36 before
                            // ArrotondaQuantita.
                            riga.QuantitaBase = ProdottiBase.ArrotondaQuantita(riga.Quantita * riga.FattoreConversione);
                            mModificaQuantitaRiga = true;
                            break;
                        }
                    case "CodTipologiaConfezione":
                        {
                            // A blank packaging code clears the volume. A valid code copies its
                            // volume, and an invalid code leaves the volume unchanged.
                            if (!string.IsNullOrWhiteSpace(riga.CodTipologiaConfezione))
                            {
                                TipologiaConfezione tipologiaConfezione = AlbeTorTabelle.GetTipologiaConfezione(((ServerCommandBase)mServerCommand).AlbeTor, riga.CodTipologiaConfezione);
                                if (tipologiaConfezione.IsValid)
                                {
                                    riga.Volume = tipologiaConfezione.Volume;
                                }
                            }
                            else
                            {
                                riga.Volume = 0;
                            }
                            break;
                        }
                }
            }
        }

        /// <summary>
        /// The counterpart browser uses the shared validity-date filter.
        /// </summary>
        protected virtual void IdAnagrafica_BrowserFilter(BrowserFilterArg arg)
        {
            FiltraDataValiditaAnagrafica(arg);
        }

        private void CodClasse_BrowserFilter(BrowserFilterArg filters)
        {
            if (Entity != null)
            {
                // Only classes whose Anno equals the year of DataRegistrazione are offered.
                filters.Filters.Add(new DataParameter("Anno", "Anno", null, DataType.Int, Operator.Equal, Entity.DataRegistrazione.Year));
            }
        }

        protected virtual void IdIndirizzoMerce_BrowserFilter(BrowserFilterArg arg)
        {
            // Addresses are filtered on the SedeAmministrativa type and, when an entity is loaded,
            // on the document's anagrafica.
            arg.Filters.Add(new DataParameter("TipoIndirizzo", "TipoIndirizzo", null, DataType.Int, Operator.Equal, TipoIndirizzo.SedeAmministrativa));

            if (Entity != null)
            {
                arg.Filters.Add(new DataParameter("IdAnagrafica", "IdAnagrafica", null, DataType.Int, Operator.Equal, Entity.IdAnagrafica));
            }
        }

        private void IdVettore_BrowserFilter(BrowserFilterArg arg)
        {
            // With validity dates enabled, the named pattern ORs the two parameters. A carrier is
            // shown when its FineValidita is on or after the registration date, or when it is
            // null.
            if (Entity.Impostazioni.AbilitaGestioneDateValidita)
            {
                arg.Filters.ForceWherePattern = "(DataFineValidita OR FineValiditaNulla)";
                arg.Filters.Add(new DataParameter("DataFineValidita", "FineValidita", "STDAnagraficaVettori", DataType.Date, Operator.GreatEqual, Entity.DataRegistrazione));
                arg.Filters.Add(new DataParameter("FineValiditaNulla", "FineValidita", "STDAnagraficaVettori", DataType.Date, Operator.Equal, null));
            }
        }

        /// <summary>
        /// Base-variant articles are always excluded. Keys 3 and 4 filter by the document's
        /// anagrafica; the other keys may add the validity-date filter.
        /// </summary>
        protected virtual void RigheDocumento_Articolo_BrowserFilter(BrowserFilterArg arg)
        {
            arg.Filters.Add(new DataParameter("BaseVariante", "BaseVariante", "MAGAnagraficaArticoli", DataType.Boolean, Operator.Equal, false));

            if (arg.CurrentKey == 3 || arg.CurrentKey == 4)
            {
                if (Entity.IdAnagrafica != 0)
                {
                    arg.Filters.Add(new DataParameter("IdAnagrafica", "IdAnagrafica", "STDAnagrafiche", DataType.Int, Operator.Equal, Entity.IdAnagrafica));
                }
                else
                {
                    // With no anagrafica chosen (IdAnagrafica 0), the filter compares against
                    // TipoAnagrafica.Nessuno.
                    arg.Filters.Add(new DataParameter("IdAnagrafica", "IdAnagrafica", "STDAnagrafiche", DataType.Int, Operator.Equal, TipoAnagrafica.Nessuno));
                }
            }
            else
            {
                if (Entity.Impostazioni.AbilitaGestioneDateValidita)
                {
                    // The pattern refers by name to the BaseVariante parameter added above and to
                    // the two date parameters below. It is appended to an existing pattern or set
                    // fresh.
                    if (!string.IsNullOrWhiteSpace(arg.Filters.ForceWherePattern))
                    {
                        arg.Filters.ForceWherePattern += "AND BaseVariante AND (DataFineValidita OR FineValiditaNulla) ";
                    }
                    else
                    {
                        arg.Filters.ForceWherePattern = "BaseVariante AND (DataFineValidita OR FineValiditaNulla) ";
                    }

                    arg.Filters.Add(new DataParameter("DataFineValidita", "FineValidita", "MAGAnagraficaArticoli", DataType.Date, Operator.GreatEqual, Entity.DataRegistrazione));
                    arg.Filters.Add(new DataParameter("FineValiditaNulla", "FineValidita", "MAGAnagraficaArticoli", DataType.Date, Operator.Equal, null));
                }
            }
        }

        protected virtual void RigheDocumento_CausaleMagazzino_BrowserFilter(BrowserFilterArg arg)
        {
            // Only causals whose MovimentoAValore is false can be chosen.
            arg.Filters.Add(new DataParameter("MovimentoAValore", "MovimentoAValore", null, DataType.Boolean, Operator.Equal, false));
        }

        protected virtual void RigheDocumento_CausaleMagazzino2_BrowserFilter(BrowserFilterArg arg)
        {
            arg.Filters.Add(new DataParameter("MovimentoAValore", "MovimentoAValore", null, DataType.Boolean, Operator.Equal, false));
        }

        private void RigheDocumento_RagioneSociale_BrowserFilter(BrowserFilterArg arg)
        {
            // Same validity rule as the counterpart browser, without the edit-state check.
            if (Entity.Impostazioni.AbilitaGestioneDateValidita)
            {
                arg.Filters.ForceWherePattern = "(FineValidita OR FineValiditaNulla)";
                arg.Filters.Add(new DataParameter("FineValidita", "FineValidita", null, DataType.Date, Operator.GreatEqual, Entity.DataRegistrazione));
                arg.Filters.Add(new DataParameter("FineValiditaNulla", "FineValidita", null, DataType.Date, Operator.Equal, null));
            }
        }

        protected virtual void RigheDocumento_IndirizzoMerce_BrowserFilter(BrowserFilterArg arg)
        {
            // Same filter as the header address, but keyed on the current row's anagrafica.
            arg.Filters.Add(new DataParameter("TipoIndirizzo", "TipoIndirizzo", null, DataType.Int, Operator.Equal, TipoIndirizzo.SedeAmministrativa));

            RigaDocumentoPackingList riga = this.RigheDocumento.CurrentItem as RigaDocumentoPackingList;

            if (riga != null)
            {
                arg.Filters.Add(new DataParameter("IdAnagrafica", "IdAnagrafica", null, DataType.Int, Operator.Equal, riga.IdAnagrafica));
            }
        }

        /// <summary>
        /// Whitelists the row fields that can be edited. Any property not listed gets a
        /// CancelMessage saying the field cannot be edited.
        /// </summary>
        protected virtual void RigheDocumento_BeforeDataEdit(BeforeDataEditArg args)
        {
            RigaDocumentoPackingList riga = args.CurrentItem as RigaDocumentoPackingList;

            switch (args.Property)
            {
                case "Quantita":
                    {
                        if (riga != null)
                        {
                            // Parcel rows cannot change quantity. Neither can rows with any detail
                            // whose ColloPadre is set, meaning the row is already inside a parcel.
                            if (riga.ArticoloCollo)
                            {
                                TextItem errore = new TextItem("Non è possibile modificare la quantità di un articolo di tipo collo.", -1);
                                args.CancelMessage = errore;
                            }
                            else if (this.Entity.DettagliMovimentazione.Where(a => a.IdRiga == riga.IdRiga && !string.IsNullOrWhiteSpace(a.ColloPadre)).Count() > 0)
                            {
                                TextItem errore = new TextItem("Non è possibile modificare la quantità in quanto l'articolo è già stato assegnato ad un collo.", -1);
                                args.CancelMessage = errore;
                            }
                        }
                        break;
                    }
                case "Volume":
                case "CodTipologiaConfezione":
                    {
                        // Volume and packaging are frozen by the same parcel-assignment test used
                        // for quantity.
                        if (this.Entity.DettagliMovimentazione.Where(a => a.IdRiga == riga.IdRiga && !string.IsNullOrWhiteSpace(a.ColloPadre)).Count() > 0)
                        {
                            TextItem errore = new TextItem("Non è possibile modificare il volume o la confezione in quanto l'articolo è già stato assegnato ad un collo.", -1);
                            args.CancelMessage = errore;
                        }
                        break;
                    }
                case "AddebitaArticolo":
                    {
                        // Charging applies only to parcel rows.
                        if (!riga.ArticoloCollo)
                        {
                            TextItem errore = new TextItem("Campo non editabile. L'articolo non è di tipo collo.", -1);
                            args.CancelMessage = errore;
                        }
                        break;
                    }
                default:
                    {
                        TextItem errore = new TextItem("Campo non editabile.", -1);
                        args.CancelMessage = errore;
                        break;
                    }
            }
        }

        /// <summary>
        /// With the Qualita licence and a row that has an IdClasseCollaudo, the deposit choice
        /// depends on the sign of the first causal. A positive sign excludes ZonaInCarico deposits;
        /// any other sign allows only those deposits.
        /// </summary>
        protected virtual void RigheDocumento_Deposito1_BrowserFilter(BrowserFilterArg arg)
        {        
            if (LicenseHelper.IsEnabled(ModuliGestionali.Qualita))
            {
                RigaDocumentoPackingList rigaCorrente = this.RigheDocumento.CurrentItem as RigaDocumentoPackingList;

                if (rigaCorrente != null)
                {
                    if (rigaCorrente.IdClasseCollaudo != 0)
                    {
                        if (rigaCorrente.Causale1_FlagQtaDisponibile == Segno.Positivo)
                        {
                            arg.Filters.Add(new DataParameter("TipologiaDepositoQualita", "TipologiaDepositoQualita", null, DataType.Int, Operator.NotEqual, TipoDepositoQualita.ZonaInCarico));
                        }
                        else
                        {
                            arg.Filters.Add(new DataParameter("TipologiaDepositoQualita", "TipologiaDepositoQualita", null, DataType.Int, Operator.Equal, TipoDepositoQualita.ZonaInCarico));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Like the Deposito1 filter but based on the second causal. It also limits rows with no
        /// IdClasseCollaudo to ZonaInCarico deposits.
        /// </summary>
        protected virtual void RigheDocumento_Deposito2_BrowserFilter(BrowserFilterArg arg)
        {
            if (LicenseHelper.IsEnabled(ModuliGestionali.Qualita))
            {
                RigaDocumentoPackingList rigaCorrente = this.RigheDocumento.CurrentItem as RigaDocumentoPackingList;

                if (rigaCorrente != null)
                {
                    if (rigaCorrente.IdClasseCollaudo != 0)
                    {
                        if (rigaCorrente.Causale2_FlagQtaDisponibile == Segno.Positivo)
                        {
                            arg.Filters.Add(new DataParameter("TipologiaDepositoQualita", "TipologiaDepositoQualita", null, DataType.Int, Operator.NotEqual, TipoDepositoQualita.ZonaInCarico));
                        }
                        else
                        {
                            arg.Filters.Add(new DataParameter("TipologiaDepositoQualita", "TipologiaDepositoQualita", null, DataType.Int, Operator.Equal, TipoDepositoQualita.ZonaInCarico));
                        }
                    }
                    else
                    {
                        arg.Filters.Add(new DataParameter("TipologiaDepositoQualita", "TipologiaDepositoQualita", null, DataType.Int, Operator.Equal, TipoDepositoQualita.ZonaInCarico));
                    }
                }
            }
        }

        /// <summary>
        /// Refuses to delete a row that is linked to another document's row or that serves as a
        /// parcel for other rows.
        /// </summary>
        protected virtual void RigheDocumento_BeforeDelete(BeforeDeleteArg arg)
        {
            RigaDocumentoPackingList riga = ((Slave1NArgBase)arg).CurrentItem as RigaDocumentoPackingList;

            // Asks for the links of this row within the CicloAttivo family. A valid result means a
            // link exists, and its row and document numbers are put in the message.
            CancellaRigaDocumentoCheck checkCollegamenti = AlbeTorOperativo.GetCancellaRigaDocumentoCheck(this.mServerCommand.AlbeTor, TipoFamigliaDocumento.CicloAttivo, Entity.TipoDocumento, Entity.IdDocumento, riga.IdRiga);

            if (checkCollegamenti.IsValid)
            {
                arg.CancelMessage = new TextItem("Impossibile cancellare, la riga {0} è collegata alla riga numero {1} del  {2} numero {3}", -1, new string[] { riga.NumeroRiga.ToString(), checkCollegamenti.NumeroRigaLink.ToString(), checkCollegamenti.DescrizioneDocumentoLink, checkCollegamenti.NumeroDocumentoLink });
            }

            // For a parcel row, its first detail (NrDettaglio 1) identifies the parcel. If a
            // detail of any other row has its ColloFiglio as ColloPadre, the parcel is in use.
            // When both checks match, the parcel message is the one left in CancelMessage.
            if (riga.ArticoloCollo)
            {
                RigaDettaglioMovimentazioneBase rigaDettaglio = this.Entity.DettagliMovimentazione.Where(a => a.IdRiga == riga.IdRiga && a.NrDettaglio == 1).FirstOrDefault();

                if (rigaDettaglio != null && !string.IsNullOrWhiteSpace(rigaDettaglio.ColloFiglio) && this.Entity.DettagliMovimentazione.Where(a => a.IdRiga != riga.IdRiga && a.ColloPadre == rigaDettaglio.ColloFiglio).Count() > 0)
                {
                    arg.CancelMessage = new TextItem("Impossibile cancellare, la riga {0} è utilizzata come collo.", -1, new string[] { riga.NumeroRiga.ToString() });
                }
            }
        }

        /// <summary>
        /// Each move in the grid re-targets the article lookup to the new row's type.
        /// </summary>
        protected virtual void RigheDocumento_CurrentPositionChanged(CurrentPositionArg arg)
        {
            RigaDocumentoPackingList riga = arg.CurrentItem as RigaDocumentoPackingList;

            ImpostaViewNameProdotto(riga);
        }
        /// <summary>
        /// Runs after a row has gone. It removes linked rows and the row's movement details, then
        /// refreshes the locks and totals.
        /// </summary>
        protected virtual void RigheDocumento_AfterDelete(AfterDeleteArg arg)
        {
            if (arg.CurrentItem != null)
            {
                RigaDocumentoPackingList riga = arg.CurrentItem as RigaDocumentoPackingList;

                // Rows linked to the deleted row are removed with TipoRigaDocumento.Nessuno as the
                // type argument, and its movement details are dropped next.
                Entity.EliminaRigheCollegate(riga.IdRiga, TipoRigaDocumento.Nessuno);

                Entity.CancellaDettagliMovimentazione(riga);

                MessageList messageList = new MessageList();

                if (messageList.HasInfos)
                {
                    this.ClientCommand.ShowUserMessage(new TextItem("Attenzione", -1), messageList);
                }
            }

            // Deleting the last row unlocks the property code again.
            if (CodProprieta.IsReadOnly == true && this.Entity.GetRigheDocumento<RigaDocumentoPackingList>().Count() == 0)
            {
                CodProprieta.IsReadOnly = false;
            }

            AbilitaAnagrafica();
            Entity.CalcolaTotali();
        }

        /// <summary>
        /// Adds the validity filter only when an entity is loaded and being edited, and validity
        /// dates are enabled, so browsing in view mode shows all records. Records are kept when
        /// FineValidita is on or after DataRegistrazione or is null.
        /// </summary>
        private void FiltraDataValiditaAnagrafica(BrowserFilterArg arg)
        {
            if (Entity != null && Entity.EntityState != CardEntityState.None && Entity.Impostazioni.AbilitaGestioneDateValidita)
            {
                arg.Filters.ForceWherePattern = "(FineValidita OR FineValiditaNulla)";
                arg.Filters.Add(new DataParameter("FineValidita", "FineValidita", null, DataType.Date, Operator.GreatEqual, Entity.DataRegistrazione));
                arg.Filters.Add(new DataParameter("FineValiditaNulla", "FineValidita", null, DataType.Date, Operator.Equal, null));
            }
        }

        /// <summary>
        /// Cliente maps to the customer view. Any other type, Nessuno included, maps to the
        /// subcontractor view.
        /// </summary>
        private string GetViewNameAnagrafica()
        {
            if (Entity.TipologiaAnagrafica == TipoAnagrafica.Cliente)
            {
                return "AnagraficaClienti";
            }
            else
            {
                return "AnagraficaTerzisti";
            }
        }

        /// <summary>
        /// Switches the counterpart lookup, its caption and the address lookups between the
        /// customer and subcontractor variants, and shows the LabelIndirizzo row column only for
        /// customers.
        /// </summary>
        private void ImpostaESCodeAnagrafica()
        {
            IdAnagrafica.ViewName = GetViewNameAnagrafica();

            if (Entity.TipologiaAnagrafica == TipoAnagrafica.Cliente)
            {
                // The caption mentions CTRL-O only when the Terzisti licence makes the switch
                // possible.
                if (LicenseHelper.IsEnabled(ModuliGestionali.Terzisti))
                {
                    IdAnagrafica.Description = "Cliente (CTRL-O Terzista)";
                }
                else
                {
                    IdAnagrafica.Description = "Cliente";
                }
                IdIndirizzoMerce.ViewName = "AnagraficaIndirizziClienti";
                RigheDocumento_IndirizzoMerce.ViewName = "AnagraficaIndirizziClienti2";
                RigheDocumento.HiddenColumns.Remove("LabelIndirizzo");
            }
            else
            {
                IdAnagrafica.Description = "Terzista (CTRL-O Cliente)";
                IdIndirizzoMerce.ViewName = "AnagraficaIndirizziFornitori";
                RigheDocumento_IndirizzoMerce.ViewName = "AnagraficaIndirizziFornitori2";
                RigheDocumento.HiddenColumns.Add("LabelIndirizzo");
            }
        }

        /// <summary>
        /// The validation may restore the old code. Only an accepted change goes on: a blank code
        /// becomes the default, the property is applied, the baseline moves, and numbering is
        /// refreshed.
        /// </summary>
        protected virtual void OnDataChanged_CodProprieta(DataChangedEventArgs e)
        {
            if (ControlloRigheDocumentoProprieta(e))
            {
                if (string.IsNullOrWhiteSpace(Entity.CodiceProprieta))
                {
                    Entity.CodiceProprieta = Entity.ImpostaProprietaDefault();
                }

                ProprietaDocumentoOperativo proprietaDocumento = AlbeTorCommon.GetProprietaDocumentoVendita(((ServerCommandBase)mServerCommand).AlbeTor, Entity.CodiceProprieta);

                Entity.SetProprieta(proprietaDocumento, true);
                mOldProprieta = Entity.CodiceProprieta;

                // New documents take the fresh number. Existing ones only have their numbering
                // data refreshed on the entity, and NumeroDocumento is kept.
                if (Entity.EntityState == CardEntityState.Added)
                {
                    Entity.NumeroDocumento = GetNumeroDocumento();
                }
                else
                {
                    GetNumeroDocumento();
                }
            }
        }

        /// <summary>
        /// Numbering is looked up from the document type, the registration date, the family, the
        /// register and the numbering code. It is applied to the entity and its full number is
        /// returned.
        /// </summary>
        protected string GetNumeroDocumento()
        {
            NumerazioneDocumento infoNumerazione = AlbeTorCommon.GetNumerazioneDocumento(((ServerCommandBase)mServerCommand).AlbeTor, Entity.TipoDocumento, Entity.DataRegistrazione, Entity.TipoFamiglia, Entity.TipoRegistro, Entity.CodiceNumerazione);
            Entity.SetNumerazioneDocumento(infoNumerazione, true);
            return infoNumerazione.NumeroCompleto;
        }

        /// <summary>
        /// Refuses a property change while rows of any type other than Nessuno exist. For example,
        /// changing from A to B with one article row shows the message, puts A back and returns
        /// false.
        /// </summary>
        protected bool ControlloRigheDocumentoProprieta(DataChangedEventArgs e)
        {
            bool isValid = true;

            if (Entity.CodiceProprieta != mOldProprieta && Entity.GetRigheDocumento<RigaDocumentoPackingList>().Where(a => a.TipoRiga != TipoRigaDocumento.Nessuno).Count() > 0)
            {
                MessageList messageInformazione = new MessageList();
                messageInformazione.Add(new MessageItem("Non è possibile modificare la proprietà in quanto sono già state inserite delle righe documento", -1));
                this.ClientCommand.ShowUserMessage(new TextItem("Attenzione", 1), messageInformazione);
                Entity.CodiceProprieta = mOldProprieta;
                isValid = false;
            }

            return isValid;
        }

        protected virtual void ImpostaTipoRiga()
        {
            // The hidden set is cleared first so that repeated loads do not pile up values.
            RigheDocumento_TipoRiga.HiddenValues.Clear();
            RigheDocumento_TipoRiga.HiddenValues.Clear();

            //Sempre nascosti
            RigheDocumento_TipoRiga.HiddenValues.Add((int)TipoRigaDocumento.Nota);
            RigheDocumento_TipoRiga.HiddenValues.Add((int)TipoRigaDocumento.Cespite);

            // The phase row type stays available if either the Terzisti or the DistintaBase
            // licence is active.
            if (!Pellarex.EstroAF.LicenseHelper.IsEnabled(Pellarex.Enum.ModuliGestionali.Terzisti) && !LicenseHelper.IsEnabled(ModuliGestionali.DistintaBase))
            {
                RigheDocumento_TipoRiga.HiddenValues.Add((int)TipoRigaDocumento.Fase);
            }
        }

        /// <summary>
        /// Locks the counterpart only when rows exist and an anagrafica is chosen. Rows with
        /// IdAnagrafica 0 leave it editable.
        /// </summary>
        protected virtual void AbilitaAnagrafica()
        {
            if (this.Entity.GetRigheDocumento<RigaDocumentoPackingList>().Count() > 0 && Entity.IdAnagrafica > 0)
            {
                IdAnagrafica.IsReadOnly = true;
            }
            else
            {
                IdAnagrafica.IsReadOnly = false;
            }
        }
        /// <summary>
        /// Picks the article lookup view from the row type. Article and parcel rows share one view.
        /// A null row or any type not listed gets the combined view.
        /// </summary>
        protected virtual void ImpostaViewNameProdotto(RigaDocumentoPackingList riga)
        {
            if (riga != null)
            {
                switch (riga.TipoRiga)
                {
                    case TipoRigaDocumento.Servizio:
                        {
                            RigheDocumento_Articolo.ViewName = "AnagraficaServizi";
                            break;
                        }
                    case TipoRigaDocumento.Articolo:
                    case TipoRigaDocumento.Collo:
                        {
                            RigheDocumento_Articolo.ViewName = "AnagraficaArticoli";
                            break;
                        }
                    case TipoRigaDocumento.Cespite:
                        {
                            RigheDocumento_Articolo.ViewName = "AnagraficaCespiti";
                            break;
                        }
                    case TipoRigaDocumento.Fase:
                        {
                            RigheDocumento_Articolo.ViewName = "AnagraficaFasi";
                            break;
                        }
                    default:
                        {
                            RigheDocumento_Articolo.ViewName = "AnagraficaArticoliServiziLav";
                            break;
                        }
                }
            }
            else
            {
                RigheDocumento_Articolo.ViewName = "AnagraficaArticoliServiziLav";
            }
        }

        #endregion
    }
}
