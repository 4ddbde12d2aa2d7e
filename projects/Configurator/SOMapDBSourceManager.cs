/*
 * Manages a grid that maps local company databases (premise DB sources) to online databases, and
 * controls what the user may edit or run on it. On load, the license state, the SuperUser password
 * strength and the tenant kind decide read-only state and hidden columns. OnAllowAction repeats
 * those rules per action. OnBeforeAction asks for confirmation before removals. OnAction sends
 * Execute, removals and custom table sync to server actions. Edits to some row properties are
 * saved at once through SaveMappingProperty. That call uses Entity.CurrentOnlineDbSourceSeleceted,
 * set just before it and cleared just after, to tell the server which row changed.
 */
namespace Configurator
{
    using Pellarex.EstroAF;
    using Pellarex.EstroAF.Core;
    using Pellarex.EstroAF.Online;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    public class SOMapDBSourceManager : UIManagerBase
    {
        #region Proprietà
        /// <summary>
        /// Created in OnInit and used for every server call below, so OnInit must run before any
        /// action or row edit.
        /// </summary>
        private ActionViewCommand mServerCommand;


        #region TextControlDescriptor
        public TextControlDescriptor Ditte_OnlineDBSourceFriendlyName { get; set; }
        #endregion
        #region CodeControlDescriptor
        public CodeControlDescriptor Ditte_PremiseDBSource { get; set; }
        #endregion
        #region GridControlDescriptor
        public GridControlDescriptor Righe { get; set; }
        #endregion
        #region NumericControlDescriptor
        public NumericControlDescriptor SyncYears { get; set; }
        #endregion
        #region ModalControlDescriptor
        public ModalControlDescriptor SolSyncTableDescriptor { get; set; }
        #endregion
        #region ComboControlDescriptor
        public ComboControlDescriptor UpdateFrequencyDescriptor { get; set; }
        #endregion
        #region NumericControlDescriptor
        public NumericControlDescriptor CommandTimeoutDescriptor { get; set; }

        private TextItem mLabel;

        /// <summary>
        /// Raises the change notification only when a different instance is assigned, so the bound
        /// label refreshes once per new text.
        /// </summary>
        public TextItem Label
        {
            get { return mLabel; }
            set
            {
                if (mLabel != value)
                {
                    mLabel = value;
                    RaiseNotifyPropertyChanged("Label");
                }
            }
        }

        #endregion


        #endregion

        #region Init

        public override void OnInit()
        {
            base.OnInit();

            // Must come after base.OnInit, and before the descriptor setup below, which is used as
            // soon as rows load.
            mServerCommand = CreateCommand<ActionViewCommand>();

            Ditte_PremiseDBSource.ViewName = "DBSources";
            // The browser for picking a premise company lists only DBSources of the current
            // tenant; see the filter method below.
            Ditte_PremiseDBSource.BrowserFilter = Ditte_PremiseDBSource_BrowserFilter;

            // Rows come from the server mapping list, so the user can only edit existing rows,
            // never add or delete them.
            Righe.AllowAddNew = false;
            Righe.AllowDelete = false;
            Righe.CurrentPositionChanged = Righe_CurrentPositionChanged;

        }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();

            // With no active online license, the grid is read-only and both remove actions are
            // hidden, whatever the tenant.
            if (!Entity.IsActive)
            {
                Righe.IsReadOnly = true;

                Label = new TextItem("La licenza Onda Vision utilizzata non è associata ad alcuna licenza Servizi Online");

                var list = new MessageList();
                list.Add(new MessageItem("Per utilizzare i Servizi Online è necessario acquistare una licenza"));

                ClientCommand.ShowUserMessage(
                    new TextItem("Attenzione"),
                    list);

                Righe.HiddenColumns.Add("Action_RemoveMappingCloud");
                Righe.HiddenColumns.Add("Action_RemoveMapping");
            }
            else
            {
                Label = new TextItem("Associando una azienda viene effettuato un controllo di compatibilità e, in caso di esito positivo, viene attivata la sincronizzazione dei dati.\nAl termine della prima sincronizzazione sarà possibile accedere al sito:", -1, new string[] { Entity.NumberOfDatabase.ToString() });


                // A SuperUser without a strong password gets a read-only grid; OnAllowAction also
                // returns this flag, so mapping actions stay disabled.
                if (!Entity.SuperUserHasStrongPassword)
                {
                    Righe.IsReadOnly = true;
                    ClientCommand.ShowUserMessage(new TextItem("Per pubblicare Aziende in cloud l'utente SuperUser deve utilizzare una password " +
                        "che rispecchi i criteri di strong password"));
                }

                // Ordinary tenants outside a private cloud lose the sync-tuning columns and use
                // RemoveMappingCloud. Tenant 1 and private clouds use RemoveMapping instead.
                // Exactly one of the two remove actions stays visible.
                if (UserContextCore.Current.IdTenant != 1 && !UserContextCore.Current.IsPrivateCloud)
                {
                    Righe.HiddenColumns.Add("UpdateFrequency");
                    Righe.HiddenColumns.Add("SyncYears");
                    Righe.HiddenColumns.Add("CommandTimeout");
                    Righe.HiddenColumns.Add("Action_OnlineCustomSyncTable");

                    Righe.HiddenColumns.Add("Action_RemoveMapping");
                }
                else
                {
                    Righe.HiddenColumns.Add("Action_RemoveMappingCloud");
                }
            }
        }

        protected override bool OnAllowAction(string action)
        {
            // An inactive license blocks every action here, including those the base class would
            // allow.
            if (Entity != null && !Entity.IsActive)
                return false;

            switch (action)
            {
                case "RemoveMapping":
                case "RemoveMappingCloud":
                case "OnlineCustomSyncTable":
                    var riga = Righe.CurrentItem as SOMapDBSourceRiga;
                    // Row actions need a selected row that is already mapped (IsToMap false), and
                    // then depend only on the SuperUser password strength.
                    if (riga != null && !riga.IsToMap && Entity.IsActive)
                    {
                        return Entity.SuperUserHasStrongPassword;
                    }
                    return false;
                case "Execute":
                    var currentRiga = Righe.CurrentItem as SOMapDBSourceRiga;
                    // Execute is refused when the current row is already mapped to a premise
                    // company. Otherwise it falls through to the password check at the end.
                    if (currentRiga != null && !string.IsNullOrEmpty(currentRiga.PremiseDBSource) && !currentRiga.IsToMap)
                        return false;
                    break;
                default:
                    return base.OnAllowAction(action);
            }
            return Entity.SuperUserHasStrongPassword;
        }

        protected override MessageList OnBeforeAction(string action)
        {
            if (action == "RemoveMapping" || action == "RemoveMappingCloud")
            {
                // confermo la rimozione del mapping
                if (Righe.CurrentItem is SOMapDBSourceRiga riga)
                {
                    // Tenant 1 is warned that online data will be deleted, other tenants that it
                    // will only stop being visible. Answering No returns a warning list, which
                    // cancels the action.
                    if (UserContextCore.Current.IdTenant == 1)
                    {
                        if (ClientCommand.ShowUserMessage(
                            new TextItem("L'associazione di {0} sarà rimossa, i dati nel database Servizi Online saranno cancellati.\nVuoi procedere con l'operazione?", -1, new string[] { riga.PremiseDBSource }),
                            UserMessageButton.YesNo) == UserMessageResult.No)
                            return new MessageList() { new MessageItem("Operazione annullata", -1, MessageType.Warning) };
                    }
                    else
                    {
                        if (ClientCommand.ShowUserMessage(
                            new TextItem("L'associazione di {0} sarà rimossa, i dati non saranno più visibili dal portal Servizi Online.\nVuoi procedere con l'operazione?", -1, new string[] { riga.PremiseDBSource }),
                            UserMessageButton.YesNo) == UserMessageResult.No)
                            return new MessageList() { new MessageItem("Operazione annullata", -1, MessageType.Warning) };
                    }

                    // Marks the row so Execute's filter skips it and the server knows this row is
                    // being unmapped.
                    riga.RemoveMapping = true;
                }
                return base.OnBeforeAction(action);
            }
            return base.OnBeforeAction(action);
        }
        #endregion

        #region Public Entity accessor
        /// <summary>
        /// Restituisce il tipo di oggetto Entity corretto
        /// </summary>
        public new SOMapDBSourceEntity Entity
        {
            get { return (SOMapDBSourceEntity)mEntity; }
        }

        #endregion

        #region Personalizzazioni su azioni

        protected override void OnAction(string action)
        {
            switch (action)
            {
                // Runs only when at least one row changed. Rows needing a compatibility check are
                // those with a premise company that differs from the one read at load and that are
                // not being removed. For tenant 1 with such rows, the server analysis is shown in
                // a check form and saving happens only if the user proceeds. In every other case
                // the changes are saved directly without a check.
                case "Execute":
                    // controllo se sto aggiungendo o modificando un valore
                    if (Entity.Righe.Any(a => a.State != EntityState.Unchanged))
                    {
                        // nessuna selezione di riga, analizzo tutte le righe
                        Entity.DBSourceToCheck = Entity.Righe.Where(a => a.State != EntityState.Unchanged && !string.IsNullOrEmpty(a.PremiseDBSource) && a.PremiseDBSource != a.PremiseDBSourceOnRead && !a.RemoveMapping)
                            .Select(a => a.PremiseDBSource).ToList();

                        CheckDbResult checkDbSourceResult = null;
                        if (Entity.DBSourceToCheck.Count > 0 && UserContextCore.Current.IdTenant == 1)
                        {
                            // apro il form per il controllo di migrazione
                            ClientCommand.CustomCommand<List<SyncObjectToExclude>>("OpenCheckDatabaseForSync", Entity);

                            // eseguo la chiamata per analizzare
                            var analizeResult = mServerCommand.ExecuteAction("AnalizeDBSource", Entity);

                            // passo la chiamata per visualizzare i dati 
                            checkDbSourceResult = ClientCommand.CustomCommand<CheckDbResult>("CheckDatabaseForSync", analizeResult);

                            // da checkDbSourceResult posso capire se devo continuare l'associazione
                            if (Entity.DBSourceToCheck.Count == 0 || checkDbSourceResult.Procede)
                            {
                                // do esito positivo continuo l'associazione
                                mServerCommand.ExecuteAction("SaveMapping", Entity);
                            }
                        }
                        else if (Entity.Righe.Any(a => a.State != EntityState.Unchanged))
                        {
                            mServerCommand.ExecuteAction("SaveMapping", Entity);
                        }
                    }
                    else
                    {
                        ClientCommand.ShowUserMessage(
                            new TextItem("Operazione esegui..."),
                            new MessageList() { new MessageItem("Nessuna azione eseguita", -1, MessageType.Warning) });
                    }
                    break;
                case "RemoveMapping":
                    // richiamo il metodo su server per rimuovere il mapping
                    mServerCommand.ExecuteAction("RemoveMapping", Entity);
                    break;
                case "RemoveMappingCloud":
                    mServerCommand.ExecuteAction("RemoveMappingCloud", Entity);
                    break;
                case "GoToServiziOnline":
                    ProcessHelper.RunProcess(@"https://servizionline.pellarex.it");
                    break;
                case "OnlineCustomSyncTable":
                    var riga = Righe.CurrentItem as SOMapDBSourceRiga;
                    // Assumes a current row, which OnAllowAction ensures by allowing this action
                    // only with a mapped row selected.
                    var param = new OnlineCustomSyncTableParamEntity()
                    {
                        IDTenant = riga.IDOnline,
                        DBSource = riga.PremiseDBSource,
                        OnlineDBSource = riga.OnlineDBSource
                    };

                    // Reset before the modal so a cancelled dialog cannot leave an earlier forced
                    // structure update on the row.
                    riga.ForceUpdateStructure = false;

                    var result = ClientCommand.ShowModal<OnlineCustomSyncTableResultEntity>(
                        "OnlineCustomSyncTable", serverParam: param);

                    // An empty or null result means the dialog was cancelled or nothing was
                    // chosen, and nothing is saved.
                    if (result?.RigheTabelle != null && result.RigheTabelle.Any())
                    {
                        riga.SyncImportTable = result.RigheTabelle;
                        riga.SyncTablesChaneged = true;
                        riga.ForceUpdateStructure = result.ForceUpdateStructure;
                        
                        Entity.CurrentOnlineDbSourceSeleceted = riga.OnlineDBSource;
                        // salvo la modifica di proprietà
                        var saveResult = mServerCommand.ExecuteAction("SaveMappingProperty", Entity);
                        Entity.CurrentOnlineDbSourceSeleceted = string.Empty;

                        // se l'operazione è andata a buon fine reimposto la lista temporanea di tabelle da inviare in sync
                        if (!saveResult.MessageList.HasErrors)
                        {
                            // After a successful save the pending table list and force flag are
                            // reset, so the next property save does not resend them. On errors
                            // they are kept for a retry.
                            riga.SyncImportTable = new List<ImportTableEntity>();
                            riga.ForceUpdateStructure = false;
                        }
                    }
                    break;
                default:
                    base.OnAction(action);
                    break;
            }
        }

        private void Ditte_PremiseDBSource_BrowserFilter(BrowserFilterArg arg)
        {
            // Restricts the DBSources browser to rows whose IdTenant equals the current user's
            // tenant.
            arg.Filters.Add(new DataParameter("IdTenant", "IdTenant", "DBSources",
                DataType.Int, Operator.Equal, UserContextCore.Current.IdTenant));
        }

        /// <summary>
        /// Sets editability from the selected row. The online friendly name needs a premise
        /// company. The premise company and sync years lock once the mapping was saved
        /// (PremiseDBSourceOnRead set). Sync tables, update frequency and timeout unlock only after
        /// that save.
        /// </summary>
        private void Righe_CurrentPositionChanged(CurrentPositionArg arg)
        {
            if (arg.CurrentItem is SOMapDBSourceRiga riga)
            {
                // 27/01/2022 dopo aver concordato che l'utente deve poter digitare liberamente il riferimento tra premise ed online
                // le colonne Online devono fungere da descrizione dei dati di sincronizzazione e non un riferimento vincolante
                // mentre tutte le colonne premise devono essere in sola lettura se il mapping è peso
                Ditte_OnlineDBSourceFriendlyName.IsReadOnly = String.IsNullOrEmpty(riga.PremiseDBSource);
                Ditte_PremiseDBSource.IsReadOnly = !string.IsNullOrEmpty(riga.PremiseDBSourceOnRead);
                SyncYears.IsReadOnly = !string.IsNullOrEmpty(riga.PremiseDBSourceOnRead);
                SolSyncTableDescriptor.IsReadOnly = string.IsNullOrEmpty(riga.PremiseDBSourceOnRead);
                UpdateFrequencyDescriptor.IsReadOnly = string.IsNullOrEmpty(riga.PremiseDBSourceOnRead);
                CommandTimeoutDescriptor.IsReadOnly = string.IsNullOrEmpty(riga.PremiseDBSourceOnRead);
            }
        }

        /// <summary>
        /// Same friendly-name rule as on row change, reused after the premise company is edited in
        /// place.
        /// </summary>
        private void SetOnlineDBSourceIsReadOnly(SOMapDBSourceRiga riga)
        {
            Ditte_OnlineDBSourceFriendlyName.IsReadOnly = String.IsNullOrEmpty(riga.PremiseDBSource);
        }


        /// <summary>
        /// Grid edits on Righe are handled here and never reach the base class; other data slaves
        /// go to the base implementation.
        /// </summary>
        protected override void OnDataSlaveChanged(DataSlaveChangedEventArgs e)
        {
            if (e.DataSlave == "Righe")
            {
                var current = (SOMapDBSourceRiga)e.CurrentItem;
                switch (e.Property)
                {
                    // Clearing the premise company clears the friendly name too. Setting it fills
                    // an empty friendly name, so premise "A" with friendly "" becomes "A", while
                    // an existing friendly "X" is kept.
                    case "PremiseDBSource" :
                        // se ho cambiato la PremiseDBSource allora 
                        // il campo OnlineDBSouceName assume lo stesso valore
                        if (string.IsNullOrEmpty(current.PremiseDBSource)) 
                        {
                            current.OnlineDBSourceFriendlyName = current.PremiseDBSource;
                        } else if (string.IsNullOrEmpty(current.OnlineDBSourceFriendlyName))
                        {
                            current.OnlineDBSourceFriendlyName = current.PremiseDBSource;
                        }
                        SetOnlineDBSourceIsReadOnly(current);
                        break;
                    case "UpdateFrequency":
                    case "CommandTimeout":
                    case "OnlineDBSourceFriendlyName":
                    // These properties are saved right away, but only on mapped rows; on unmapped
                    // rows they travel with the next Execute.
                    if (!current.IsToMap)
                        {
                            Entity.CurrentOnlineDbSourceSeleceted = current.OnlineDBSource;
                            mServerCommand.ExecuteAction("SaveMappingProperty", Entity);
                            Entity.CurrentOnlineDbSourceSeleceted = string.Empty;
                        }
                        break;
                }
            }
            else
            {
                base.OnDataSlaveChanged(e);
            }
        }

        #endregion
    }

    /// <summary>
    /// The result read back from the client's CheckDatabaseForSync command. Only Procede is read
    /// here, to decide whether SaveMapping runs.
    /// </summary>
    public class CheckDbResult
    {
        public bool Procede { get; set; }
        public List<SyncObjectToExclude> SyncObjectToExcludes { get; set; }
    }
}
