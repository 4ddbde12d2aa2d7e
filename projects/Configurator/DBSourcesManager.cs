/*
 * Drives the configuration card for a company database source (DBSourcesEntity). OnInit sets up
 * the card's descriptors once, OnDataLoaded adjusts visibility and read-only states after each
 * load, and the change handlers keep dependent fields and child collections in step with each
 * edit. OnAction dispatches the user actions: connection test, database selection, upgrade or fix,
 * rename, test mail, predefined mail settings and restore. Most of them build a parameter entity
 * through mServerCommand and show it in a modal or action view. OnAllowAction decides which
 * actions are enabled, OnBeforeAction returns validation messages for them, and OnAfterAction
 * switches the modules list between editable and read-only. mServerCommand is created in OnInit,
 * so that must run before any action that uses it.
 */
using System;
using System.Linq;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;

namespace Configurator
{
    public class DBSourcesManager : CommonUIManager
    {
        /// <summary>
        /// Receiver used by the last DoTestMail call, which pre-fills the next TestMail dialog. It
        /// stays null until a test mail is first sent during this manager's lifetime.
        /// </summary>
        string mLastTestEmailReceiver = null;
        /// <summary>
        /// Created in OnInit. Its GetEntity calls build the parameter entities for the modal views,
        /// and its AlbeTor member is passed to the AlbeTorConfigurator test helpers.
        /// </summary>
        CardCommand mServerCommand;

        #region "Prop e var"
        public TextControlDescriptor PasswordConfirmDescriptor { get; protected set; }
        public AutoCompleteControlDescriptor ServerDescriptor { get; protected set; }
        public RadiolistControlDescriptor DMSTypeDescriptor { get; protected set; }
        public NumericControlDescriptor DMSMaxFileSizeDescriptor { get; protected set; }
        public ListBoxControlDescriptor ModulesListViewDescriptor { get; protected set; }
        public ListBoxControlDescriptor FunctionalityListViewDescriptor { get; protected set; }
        public ControlDescriptor EmailLayout { get; protected set; }
        public CodeControlDescriptor DBSourceSlaveDescriptor { get; protected set; }
        public CodeControlDescriptor CodSyncProfileDescriptor { get; protected set; }

        /// <summary>
        /// Hides the base Entity behind a typed view. The cast throws an InvalidCastException if
        /// the loaded entity is not a DBSourcesEntity, and every handler in this class reads the
        /// card through it.
        /// </summary>
        public new DBSourcesEntity Entity
        {
            get { return (DBSourcesEntity)mEntity; }
        }

        /// <summary>
        /// Read once in OnInit. ResetEmailLayout restores it, and Save validation and OnAllowAction
        /// compare against it to tell a customised layout from the default.
        /// </summary>
        string mDefaultEmailLayout;
        TextItem mDMSTypeDescription;
        /// <summary>
        /// Text shown with the DMS type selector. It is set on every load and on each DMSType
        /// change, and PropertyChanged fires only when the new value differs from the stored one by
        /// the != operator.
        /// </summary>
        public TextItem DMSTypeDescription
        {
            get { return mDMSTypeDescription; }
            set
            {
                if (mDMSTypeDescription != value)
                {
                    mDMSTypeDescription = value;
                    RaiseNotifyPropertyChanged("DMSTypeDescription");
                }
            }
        }

        TextItem mDMSDefinitionWarning;
        /// <summary>
        /// Fixed warning assigned in OnInit. OnDataLoaded backs it up by locking the DMS type
        /// selector whenever a type other than None is stored.
        /// </summary>
        public TextItem DMSDefinitionWarning
        {
            get { return mDMSDefinitionWarning; }
            set
            {
                if (mDMSDefinitionWarning != value)
                {
                    mDMSDefinitionWarning = value;
                    RaiseNotifyPropertyChanged("DMSDefinitionWarning");
                }
            }
        }

        TextItem mNotaMirrorTables;
        /// <summary>
        /// Note about mirror tables, reassigned on every load. Like the other TextItem properties,
        /// it notifies only when the assigned value actually changes.
        /// </summary>
        public TextItem NotaMirrorTables
        {
            get { return mNotaMirrorTables; }
            set
            {
                if (mNotaMirrorTables != value)
                {
                    mNotaMirrorTables = value;
                    RaiseNotifyPropertyChanged("NotaMirrorTables");
                }
            }
        }
        #endregion

        #region "Eventi"
        /// <summary>
        /// base.OnInit runs first. Every descriptor used below is dereferenced without a null
        /// check, so each must already be set when this runs.
        /// </summary>
        public override void OnInit()
        {
            base.OnInit();

            mServerCommand = CreateCommand<CardCommand>();
            PasswordConfirmDescriptor.IsReadOnly = true;
            // The server autocomplete draws its entries from the query named DisposableServer.
            ServerDescriptor.QueryName = "DisposableServer";
            // When the selected module row changes, the functionality list is filtered to that
            // module and made read-only unless the module is checked. If the current item is not a
            // DBSourcesModule, the cast yields null and the filter stays as it was.
            ModulesListViewDescriptor.CurrentPositionChanged += (arg) =>
            {
                DBSourcesModule rowModules = arg.CurrentItem as DBSourcesModule;
                if (rowModules == null)
                    return;

                //Sul listbox secondario vengono visualizzate solo le funzionalità associate al modulo del listbox primario
                Entity.ModulesFilter = rowModules.Module;
                FunctionalityListViewDescriptor.IsReadOnly = !(rowModules.IsChecked);
            };
            // Both lists show a fixed set of rows: the user can check and uncheck entries but
            // cannot add or delete them.
            ModulesListViewDescriptor.AllowAddNew = false;
            ModulesListViewDescriptor.AllowDelete = false;
            FunctionalityListViewDescriptor.AllowAddNew = false;
            FunctionalityListViewDescriptor.AllowDelete = false;
            DMSDefinitionWarning = new TextItem("Una volta definita, la definizione del tipo di database della Gestione Documentale utilizzato non è modificabile");
            // A value of 0 is treated as unset by the DMSType handler in OnDataChanged, which
            // replaces it with DMSMaxFileSizeDefault.
            DMSMaxFileSizeDescriptor.MinValue = 0;
            DMSMaxFileSizeDescriptor.MaxValue = 10; //10 MB, la massima memoria utilizzabile dalle tabelle varbinary del sql server express
            mDefaultEmailLayout = EMailHelper.GetDefaultMailLayout();
            //Per gestire lo slave
            DBSourceSlaveDescriptor.ViewName = "DBSources";
            // Sync profile codes are looked up in the ProfiliSincronizzazione view.
            CodSyncProfileDescriptor.ViewName = "ProfiliSincronizzazione";
            // The browser for the slave company gets an extra filter so that it does not list the
            // company being edited.
            DBSourceSlaveDescriptor.BrowserFilter = DBSourceSlave_BrowserFilter;
        }

        /// <summary>
        /// Re-applies state that depends on the loaded entity and the user context, after every
        /// load. The DMS type is locked once any type other than None is stored, and the maximum
        /// size is editable only when a type is set.
        /// </summary>
        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();

            SetEnabledEmailLayoutFromModuleMail();
            DMSTypeDescriptor.IsReadOnly = Entity.DMSType != DMSType.None;
            DMSMaxFileSizeDescriptor.IsReadOnly = Entity.DMSType == DMSType.None;
            // When IsCloudPremise returns true, the SQL login container is hidden and ExternalDB
            // is dropped from the DMS choices. The hidden option is identified by its enum value
            // converted to an integer string.
            if(IsCloudPremise())
            {
                DynamicContainers.HiddenContainers.Add("SqlLogin");
                DMSTypeDescriptor.HiddenValues.Add(((int)DMSType.ExternalDB).ToString());
            }
            // Private cloud also hides ExternalDB. The Contains check stops the same value from
            // being added again, for example when a previous load of this card already added it.
            if (UserContextCore.Current.IsPrivateCloud && !DMSTypeDescriptor.HiddenValues.Contains(((int)DMSType.ExternalDB).ToString()))
            {
                DMSTypeDescriptor.HiddenValues.Add(((int)DMSType.ExternalDB).ToString());
            }
            // The DMS container stays visible only if module 95 or module 92 is active.
            if (!UserContextCore.Current.IsModuleActive(95) && !UserContextCore.Current.IsModuleActive(92))
                DynamicContainers.HiddenContainers.Add("DMS");

            // The DBSource fills the {0} placeholder. For example, DBSource demo yields the text
            // naming the database demo_DMS.
            DMSTypeDescription = new TextItem("Utilizzando 'Base di dati esterna' i documenti sono ospitati nel database con nome '{0}_DMS' sullo stesso database server in cui è definita l'azienda", -1, new[] { Entity.DBSource });
            // A new company beyond the licence database limit triggers a warning on load.
            // OnAllowAction also disables Save in that state.
            if (Entity.EntityState == CardEntityState.Added && Entity.DBLimitReached)
                ClientCommand.ShowUserMessage(new TextItem("Non è possible creare nuove aziende in quanto si supera il numero dei database indicati nella licenza"));
            if (Entity.HasToBeOptimazed)
                ClientCommand.ShowUserMessage(new TextItem("L'Azienda risulta in uno stato non ottimale, si consiglia di effettuare l'Ottimizzazione Azienda per non intercorrere in problemi di lentezza"));

            NotaMirrorTables = new TextItem("Nota: alla prima configurazione del sistema di sincronizzazione le tabelle interessate devono essere vuote");
        }

        /// <summary>
        /// True only when the tenant id is not 1, the entity is not flagged CloudPremise and the
        /// context is not private cloud. Insert, DisposableDB, UpgradeDB and the template actions
        /// are disabled when it returns true, and Delete falls back to CanDelete.
        /// </summary>
        bool IsCloudPremise()
        {
            return UserContextCore.Current.IdTenant != 1 && !Entity.CloudPremise && !UserContextCore.Current.IsPrivateCloud;
        }

        /// <summary>
        /// Keeps dependent fields in step after a single property edit, with base handling running
        /// first.
        /// </summary>
        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            base.OnDataChanged(e);
            switch (e.Property)
            {
                // Description and Database are filled only while they are empty, so values the
                // user typed are never overwritten. For example, setting DBSource to demo with an
                // empty Database makes Database demo, and a later DBSource change leaves it as
                // demo.
                case "DBSource":
                    if (string.IsNullOrEmpty(Entity.Description))
                        Entity.Description = Entity.DBSource;
                    if (string.IsNullOrEmpty(Entity.Database))
                        Entity.Database = Entity.DBSource;
                    break;
                // Choosing ExternalDB or ApplicationDB unlocks the maximum size and, while it is
                // still 0, seeds it from DMSMaxFileSizeDefault. ExternalDB keeps the description
                // set on load. None or any other value blanks the description and locks the size
                // again.
                case "DMSType":
                    switch (Entity.DMSType)
                    {
                        case DMSType.ExternalDB:
                            DMSMaxFileSizeDescriptor.IsReadOnly = false;
                            if (Entity.DMSMaxFileSize == 0)
                                Entity.DMSMaxFileSize = Entity.DMSMaxFileSizeDefault;
                            break;
                        case DMSType.ApplicationDB:
                            DMSTypeDescription = new TextItem("I documenti saranno ospitati nel database applicativo");
                            DMSMaxFileSizeDescriptor.IsReadOnly = false;
                            if (Entity.DMSMaxFileSize == 0)
                                Entity.DMSMaxFileSize = Entity.DMSMaxFileSizeDefault;
                            break;
                        case DMSType.None:
                        default:
                            DMSTypeDescription = new TextItem(" ");
                            DMSMaxFileSizeDescriptor.IsReadOnly = true;
                            break;
                    }
                    break;
                case "Database":
                    //Solo in private cloud il nome ha dei vincoli facendo parte dell'url su azure
                    if (UserContextCore.Current.IsPrivateCloud)
                    {
                        // Validation writes its findings into a fresh list. A message appears only
                        // when that list holds errors, and the entered name is kept either way.
                        MessageList privateMessageList = new MessageList();
                        Entity.CheckPrivateCloudDatabaseName(privateMessageList);
                        if (privateMessageList.HasErrors)
                            ClientCommand.ShowUserMessage(new TextItem("Nome database non valido"), privateMessageList);
                    }
                    break;

            }
        }

        /// <summary>
        /// Handles edits inside the entity's child settings and collections. The four slaves listed
        /// here do not call the base handler; any other slave goes to base.OnDataSlaveChanged.
        /// </summary>
        protected override void OnDataSlaveChanged(DataSlaveChangedEventArgs e)
        {
            switch (e.DataSlave)
            {
                //Se l'utente imposta solo l'user di SMTP, imposto anche il mittente così non deve passare del tempo a riempire più campi
                case "EmailSettings":
                    if (e.Property == "SmtpUser" && string.IsNullOrEmpty(Entity.EmailSettings.SenderEmail) && !string.IsNullOrEmpty(Entity.EmailSettings.SmtpUser))
                        Entity.EmailSettings.SenderEmail = Entity.EmailSettings.SmtpUser;
                    break;
                case "PecEmailSettings":
                    // Applies the same sender default as EmailSettings, this time to the PEC
                    // settings block.
                    if (e.Property == "SmtpUser" && string.IsNullOrEmpty(Entity.PecEmailSettings.SenderEmail) && !string.IsNullOrEmpty(Entity.PecEmailSettings.SmtpUser))
                        Entity.PecEmailSettings.SenderEmail = Entity.PecEmailSettings.SmtpUser;
                    break;
                // Checking or unchecking a module cascades to its linked functionalities. For
                // example, unchecking module X sets IsChecked to false on every row that has
                // Funzionalita true and ModuleLink X.
                case "AreaModules":
                    if (e.Property == "IsChecked")
                    {
                        DBSourcesModule rowModule = e.CurrentItem as DBSourcesModule;
                        if (rowModule == null)
                            break;
                        //Eventuali funzionalità collegate vengono selezionate o deselezionate
                        Entity.AreaFunctionalities.Where(a => a.Funzionalita == true && a.ModuleLink == rowModule.Module).ToList().ForEach(b =>
                        {
                            b.IsChecked = rowModule.IsChecked;
                        });
                        // The email module controls whether the mail layout is editable, so a
                        // change to it re-evaluates that flag. The ToLower call makes the
                        // comparison case-insensitive.
                        if (rowModule.Module.ToLower() == "email")
                            SetEnabledEmailLayoutFromModuleMail();
                        FunctionalityListViewDescriptor.IsReadOnly = !(rowModule.IsChecked);
                    }
                    break;
                // Checking a functionality while the current module is unchecked is undone on the
                // current functionality row. If there is no current module, nothing is reverted.
                case "AreaFunctionalities":
                    if (e.Property == "IsChecked")
                    {
                        DBSourcesModule rowModule = ModulesListViewDescriptor.CurrentItem as DBSourcesModule;
                        if (rowModule != null && !rowModule.IsChecked)
                        {
                            //Se il modulo è deselezionato non posso selezionare le funzionalità collegate
                            DBSourcesModule rowFunctionality = FunctionalityListViewDescriptor.CurrentItem as DBSourcesModule;
                            if (rowFunctionality != null)
                                rowFunctionality.IsChecked = false;
                        }
                    }
                    
                    break;
                default:
                    base.OnDataSlaveChanged(e);
                    break;
            }

        }

        /// <summary>
        /// Dispatches card actions, and names not handled here go to the base. Most cases follow
        /// one pattern: get a parameter entity from mServerCommand, copy fields from Entity into
        /// it, show a modal, and copy values back only when the modal returns a result.
        /// </summary>
        protected override void OnAction(string action)
        {
            switch (action)
            {
                case "ConnectionTest":
                    // Runs with the card's current credentials; the password may be empty because
                    // OnAllowAction does not require it.
                    ConnectionTest result = AlbeTorConfigurator.GetTestConnectionResult(mServerCommand.AlbeTor, Entity.Database, Entity.Server, Entity.User, Entity.Password);

                    MessageList messages = new MessageList();
                    if (!result.Success)
                        messages.Add(new MessageItem("Connessione fallita. Verificare i dati di collegamento !", -1, MessageType.Error));
                    else
                    {
                        messages.Add(new MessageItem("Connessione avvenuta correttamente.", -1, MessageType.Info));
                        // A working connection to a database that does not exist is reported as
                        // Info, not as an error, as is a connection to an existing one.
                        if (!result.DataBaseAvailable)
                            messages.Add(new MessageItem("L'Azienda \"{0}\" fa riferimento alla Base Dati \"{1}\" inesistente sul Server \"{2}\" !", -1, MessageType.Info, new String[] { Entity.DBSource, Entity.Database, Entity.Server }));
                        else
                            messages.Add(new MessageItem("L'Azienda \"{0}\" fa riferimento alla Base Dati \"{1}\" già esistente sul Server \"{2}\" !", -1, MessageType.Info, new String[] { Entity.DBSource, Entity.Database, Entity.Server }));
                    }
                    ClientCommand.ShowUserMessage(new TextItem("Risultati Test Connessione"), messages);
                    break;
                case "DisposableDB":
                    //Apro la maschera di selezione DB
                    ChooseDataBaseEntity chooseDataBaseEntity = mServerCommand.GetEntity<ChooseDataBaseEntity>("ChooseDataBase");
                    chooseDataBaseEntity.Server = Entity.Server;
                    chooseDataBaseEntity.User = Entity.User;
                    chooseDataBaseEntity.Password = Entity.Password;

                    // A null result means the dialog was cancelled. The method then returns at
                    // once and the card keeps its connection data.
                    chooseDataBaseEntity = ClientCommand.ShowModal<ChooseDataBaseEntity>("ChooseDataBase", chooseDataBaseEntity);
                    if (chooseDataBaseEntity == null)
                        return;
                    //Riporto parametri
                    Entity.Database = chooseDataBaseEntity.Database;
                    Entity.Server = chooseDataBaseEntity.Server;
                    Entity.User = chooseDataBaseEntity.User;
                    Entity.Password = chooseDataBaseEntity.Password;
                    break;
                case "UpgradeDB":
                    // Release updates go through the UpdateDBStructure action view after a
                    // confirmation. Fix and any other value apply fixes in a modal instead.
                    switch (Entity.UpdateType)
                    {
                        case VersionEnum.Release:
                            // Any answer other than Yes leaves this case without doing anything.
                            if (ClientCommand.ShowUserMessage(new TextItem("Attenzione, Il database {0} sarà aggiornato alla nuova versione,\nSi vuole procedere con l'aggiornamento?", -1, new String[] { Entity.Database }), UserMessageButton.YesNo) != UserMessageResult.Yes)
                                break;
                            GenericParamEntity param = new GenericParamEntity();
                            param.Parameters.Add(new DataParameter("DBSource", DataType.String, Entity.DBSource));
                            UpdateDBStructureEntity upgradeDB = mServerCommand.GetEntity<UpdateDBStructureEntity>("UpdateDBStructure", param);
                            // Marks the target as a company database rather than the application
                            // database.
                            upgradeDB.IsApplicationDatabase = false;
                            ClientCommand.ShowActionView("UpdateDBStructure", upgradeDB);
                            break;
                        case VersionEnum.Fix:
                        default:
                            ApplyFixEntity applyFixEntity = mServerCommand.GetEntity<ApplyFixEntity>("ApplyFix");
                            applyFixEntity.DBSource = Entity.DBSource;
                            applyFixEntity.DBRealease = Entity.Release;
                            applyFixEntity.FixVersion = Entity.ApplicationRelease;
                            // Null means the modal was cancelled. Otherwise any messages are
                            // shown, and Release is aligned with ApplicationRelease only if the
                            // result has no errors.
                            MessageList upgradeResult = ClientCommand.ShowModal<MessageList>("ApplyFix", applyFixEntity);
                            if (upgradeResult == null)
                                break;
                            if (!upgradeResult.IsEmpty)
                                ClientCommand.ShowUserMessage(new TextItem("Esito aggiornamento"), upgradeResult);
                            if (upgradeResult.HasErrors)
                                break;
                            Entity.Release = Entity.ApplicationRelease;
                            break;
                    }
                    break;
                case "RenameDBSource":
                    RenameDBSourceEntity renameEntity = mServerCommand.GetEntity<RenameDBSourceEntity>("RenameDBSource");
                    renameEntity.DBSource = Entity.DBSource;
                    // The modal returns the new name. A null or empty result leaves DBSource
                    // unchanged.
                    string newDbSource = ClientCommand.ShowModal<string>("RenameDBSource", renameEntity);
                    if (!string.IsNullOrEmpty(newDbSource))
                        Entity.DBSource = newDbSource;
                    break;

                case "TestMail":
                    TestSendMailEntity parameter = mServerCommand.GetEntity<TestSendMailEntity>("TestSendMail");
                    parameter.EmailLayout = Entity.EmailLayout;
                    // Pre-fills the receiver from the last test that was actually sent.
                    if (!string.IsNullOrEmpty(mLastTestEmailReceiver))
                        parameter.Receiver = mLastTestEmailReceiver;
                    // This is a direct cast, so a non-null result of another type would throw. A
                    // null result or an empty receiver is reported as cancelled.
                    TestSendMailResultEntity testMailResult = (TestSendMailResultEntity) ClientCommand.ShowModal("TestSendMail", parameter);
                    if (testMailResult != null && !string.IsNullOrEmpty(testMailResult.Receiver))
                    {
                        DoTestMail(testMailResult.MailType, testMailResult.Receiver);
                    }
                    else
                    {
                        ClientCommand.ShowUserMessage(new TextItem("Test invio mail"), new MessageList() { new MessageItem("Operazione annullata", -1, MessageType.Info) });
                    }
                    break;

                case "PredefinedEmailSettings":
                    // The mail type in the result decides which settings block is overwritten. A
                    // MailType other than Normal or Pec changes nothing.
                    PredefinedMailSettingResult rePreMail = ClientCommand.ShowModal<PredefinedMailSettingResult>("PredefinedMailSetting");
                    if (rePreMail != null)
                    {
                        switch (rePreMail.MailType)
                        {
                            case MailType.Normal:
                                ConfigureMailSettings(Entity.EmailSettings, rePreMail.Provider);
                                break;
                            case MailType.Pec:
                                ConfigureMailSettings(Entity.PecEmailSettings, rePreMail.Provider);
                                break;
                        }

                    }
                    else
                    {
                        ClientCommand.ShowUserMessage(new TextItem("Configurazione Email"), new MessageList() { new MessageItem("Operazione annullata da utente") });

                    }
                    break;

                case "ResetEmailLayout":
                    // Discards any custom layout in favour of the default read in OnInit.
                    Entity.EmailLayout = mDefaultEmailLayout;
                    break;

                case "ReconstructIndex":
                    // Rigenera indici
                    ReconstructIndexEntity recIndex = mServerCommand.GetEntity<ReconstructIndexEntity>("ReconstructIndex");
                    recIndex.DBSource = Entity.DBSource;
                    // The modal's result is not inspected, and the card state is left unchanged.
                    ClientCommand.ShowModal<ResultEntity>("ReconstructIndex", recIndex);
                    break;

                // Both restore variants pass this card's connection data. They set Release to
                // ApplicationRelease only when the modal returns data with Success set to true.
                case "RestoreZalnolio":
                    RestoreZalnolioEntity freeResEntity = mServerCommand.GetEntity<RestoreZalnolioEntity>("RestoreZalnolio");
                    freeResEntity.DBSource = Entity.DBSource;
                    freeResEntity.Database = Entity.Database;
                    freeResEntity.Server = Entity.Server;
                    freeResEntity.UserName = Entity.User;
                    freeResEntity.Password = Entity.Password;

                    ResultEntity freeResResult = ClientCommand.ShowModal<ResultEntity>("RestoreZalnolio", freeResEntity);
                    if (freeResResult != null && freeResResult.Data.Get<bool>("Success"))
                        Entity.Release = Entity.ApplicationRelease;
                    break;
                case "DownloadAndRestoreZalnolio":
                    RestoreZalnolioEntity freeResEntityDownload = mServerCommand.GetEntity<RestoreZalnolioEntity>("RestoreZalnolio");
                    freeResEntityDownload.DBSource = Entity.DBSource;
                    freeResEntityDownload.Database = Entity.Database;
                    freeResEntityDownload.Server = Entity.Server;
                    freeResEntityDownload.UserName = Entity.User;
                    freeResEntityDownload.Password = Entity.Password;
                    // This differs from RestoreZalnolio only by this flag and the view name.
                    freeResEntityDownload.DownloadZalnolio = true;

                    ResultEntity freeResResultDownload = ClientCommand.ShowModal<ResultEntity>("DownloadAndRestoreZalnolio", freeResEntityDownload);
                    if (freeResResultDownload != null && freeResResultDownload.Data.Get<bool>("Success"))
                        Entity.Release = Entity.ApplicationRelease;
                    break;

                default:
                    base.OnAction(action);
                    break;
            }
        }

        /// <summary>
        /// Fills server, port, encryption type and timeout for a known provider and leaves
        /// credentials and sender as they are. A provider not listed leaves the settings untouched.
        /// All three listed providers get port 587, SmtpEncryptionType.SSL and a timeout of 100.
        /// </summary>
        private void ConfigureMailSettings(DBSourceMailConfig emailSettings, SMTPProviderEnum provider)
        {
            switch (provider)
            {
                case SMTPProviderEnum.Gmail:
                    emailSettings.SmtpServer = "smtp.gmail.com";
                    emailSettings.SmtpPort = 587;
                    emailSettings.SmtpEncryptionType = SmtpEncryptionType.SSL;
                    emailSettings.SmtpTimeout = 100;
                    break;
                case SMTPProviderEnum.Outlook:
                    emailSettings.SmtpServer = "smtp-mail.outlook.com";
                    emailSettings.SmtpPort = 587;
                    emailSettings.SmtpEncryptionType = SmtpEncryptionType.SSL;
                    emailSettings.SmtpTimeout = 100;
                    break;
                case SMTPProviderEnum.Yahoo:
                    emailSettings.SmtpServer = "smtp.mail.yahoo.com";
                    emailSettings.SmtpPort = 587;
                    emailSettings.SmtpEncryptionType = SmtpEncryptionType.SSL;
                    emailSettings.SmtpTimeout = 100;
                    break;
            }
        }

        /// <summary>
        /// Stores the receiver before sending, so the next dialog remembers it even if sending
        /// fails. The chosen settings block is sent together with the current layout and DBSource.
        /// </summary>
        private void DoTestMail(MailType mailType, string receiverMail)
        {
            mLastTestEmailReceiver = receiverMail;

            EmailTest result = null;
            TestMailParamEntity values = new TestMailParamEntity();
            values.Receiver = receiverMail;
            values.MailSettings = null;
            values.EmailLayout = Entity.EmailLayout;
            values.DBSource = Entity.DBSource;

            switch (mailType)
            {
                case MailType.Normal:
                    values.MailSettings = Entity.EmailSettings;
                    result = AlbeTorConfigurator.GetTestEmailResult(mServerCommand.AlbeTor, values);
                    break;
                case MailType.Pec:
                    values.MailSettings = Entity.PecEmailSettings;
                    result = AlbeTorConfigurator.GetTestEmailResult(mServerCommand.AlbeTor, values);
                    break;
                default:
                    break;
            }

            // An unknown mail type leaves result null, so nothing is sent and no message appears.
            if (result != null)
            {
                ClientCommand.ShowUserMessage(new TextItem("Invio mail di prova"), result.Messages);
            }
        }

        /// <summary>
        /// Cases that return decide on their own. Cases that break, and names not listed, fall
        /// through to the base rule. Only the two restore actions combine their own check with the
        /// base result.
        /// </summary>
        protected override bool OnAllowAction(string action)
        {
            switch (action)
            {
                case "Insert":
                    if (IsCloudPremise())
                       return false;
                    return true;
                case "Delete":
                    // In the IsCloudPremise case, the entity's CanDelete flag decides. Otherwise
                    // any DBSource except zalnolio may be deleted, compared case-insensitively
                    // with null treated as empty.
                    if (IsCloudPremise())
                        return Entity.CanDelete;
                    else
                        return (Entity.DBSource ?? "").ToLower() != "zalnolio";
                case "ConnectionTest":
                    // Only Database, Server and User are required; the password may be empty.
                    return !string.IsNullOrEmpty(Entity.Database) && !string.IsNullOrEmpty(Entity.Server) && !string.IsNullOrEmpty(Entity.User);
                case "DisposableDB":
                    if (IsCloudPremise())
                        return false;
                    else
                        return Entity.State == Pellarex.EstroAF.EntityState.Added;
                case "OpenMemo":
                    return true;
                case "UpgradeDB":
                    if (IsCloudPremise())
                        return false;
                    // Upgrade needs an unmodified saved card (EntityState None) with CanUpgrade
                    // set.
                    return Entity.EntityState == CardEntityState.None && Entity.CanUpgrade;

                case "SelectTemplate":
                case "DeleteTemplate":
                case "SaveTemplate":
                    if (IsCloudPremise())
                        return false;
                    break;
                case "RenameDBSource":
                    //Non si rinomina se nuovo
                    if (Entity.EntityState != CardEntityState.None || string.IsNullOrWhiteSpace(Entity.DBSource) || Entity.DBSource.ToLower() == "zalnolio")
                        return false;
                    return true;
                case "Save":
                    // Save is disabled for a new record beyond the licence limit; in every other
                    // case the base rule decides.
                    if (Entity.EntityState == CardEntityState.Added && Entity.DBLimitReached)
                        return false;
                    break;
                case "TestMail":
                    // Needs a server and a positive port. A missing settings object disables the
                    // action instead of throwing.
                    if (Entity.EmailSettings != null && !string.IsNullOrEmpty(Entity.EmailSettings.SmtpServer) && Entity.EmailSettings.SmtpPort > 0)
                        return true;
                    return false;
                case "TestPecMail":
                    if (Entity.PecEmailSettings != null && !string.IsNullOrEmpty(Entity.PecEmailSettings.SmtpServer) && Entity.PecEmailSettings.SmtpPort > 0)
                        return true;
                    return false;
                case "PredefinedEmailSettings":
                    // Offered only while the card is being added or edited, meaning EntityState is
                    // not None.
                    if (Entity.EntityState != CardEntityState.None)
                        return true;
                    return false;
                case "ResetEmailLayout":
                    // The reset is also offered only when the layout differs from the default, so
                    // a no-op reset is never enabled.
                    if (Entity.EntityState != CardEntityState.None && mDefaultEmailLayout != Entity.EmailLayout)
                        return true;
                    return false;
                case "ReconstructIndex":
                    if (Entity.EntityState == CardEntityState.Added)
                        return false;
                    break;

                case "RestoreZalnolio":
                case "DownloadAndRestoreZalnolio":
                    // Blank names and new records are rejected before ToLower is called, so the
                    // comparison below never sees null.
                    if (string.IsNullOrWhiteSpace(Entity.DBSource))
                        return false;
                    if (Entity.State == Pellarex.EstroAF.EntityState.Added)
                        return false;
                    // Restore needs a saved company named "zalnolio", and the base rule must also
                    // allow it.
                    return Entity.DBSource.ToLower() == "zalnolio" && base.OnAllowAction(action);
                // Duplicate is disabled in every state.
                case "Duplicate":
                    return false;
            }
            return base.OnAllowAction(action);
        }

        /// <summary>
        /// Collects validation messages for the action, replacing a null list from the base so that
        /// messages can always be added. Several checks return early, which skips the later checks
        /// for the same action.
        /// </summary>
        protected override MessageList OnBeforeAction(string action)
        {
            MessageList messageList = base.OnBeforeAction(action);
            if (messageList == null)
                messageList = new MessageList();

            if (action == "Delete")
            {
                if (Entity.IsTemplateDBSource)
                {
                    messageList.Add(new MessageItem("Impossibile cancellare la azienda è utilizzata come Database per i Metadati nei Parametri.", -1, MessageType.Error));
                    return messageList; // annullo l' operazione.
                }

                if (Entity.IsSlaveDBMirrorTables)
                {
                    messageList.Add(new MessageItem("Impossibile cancellare l'azienda perchè è utilizzata come slave per il Database {0}", -1, MessageType.Error, new[] { Entity.DBMasterMirrorTables }));
                    return messageList; // annullo l' operazione.
                }

                // The answer sets DeleteDB, which decides whether the SQL Server database is
                // deleted as well. Any answer other than Yes leaves it false.
                UserMessageResult result = ClientCommand.ShowUserMessage(new TextItem("Vuoi cancellare anche il database su SQL SERVER? Rispondendo affermativamente la azienda verrà eliminata irreversibilmente."), UserMessageButton.YesNo);
                if (result == UserMessageResult.Yes)
                    Entity.DeleteDB = true;
                else
                    Entity.DeleteDB = false;
            }
            if (action == "Save" && Entity.EntityState == CardEntityState.Added)
            {
                // For an invalid company name, Description and Database are cleared only while
                // they still equal DBSource, which is what the DBSource handler copies into them.
                // Values the user typed are kept.
                if (!IsValidName(Entity.DBSource))
                {
                    messageList.Add(new MessageItem("Il nome azienda è composto da caratteri non validi", -1, "DBSource", MessageType.Error));
                    if (Entity.Description.Equals(Entity.DBSource))
                        Entity.Description = string.Empty;
                    if (Entity.Database.Equals(Entity.DBSource))
                        Entity.Database = string.Empty;
                    return messageList;
                }
                if (!IsValidName(Entity.Database))
                {
                    messageList.Add(new MessageItem("Il nome della base dati è composto da caratteri non validi", -1, "Database", MessageType.Error));
                    return messageList;
                }
            }
            if (action == "Save")
            {
                // A custom layout must contain CONTENUTO in any letter case; an empty or default
                // layout skips the check. For example, a layout containing "contenuto" passes
                // because it is upper-cased first.
                if (!string.IsNullOrEmpty(Entity.EmailLayout) && Entity.EmailLayout != mDefaultEmailLayout && !Entity.EmailLayout.ToUpper().Contains("CONTENUTO"))
                {
                    messageList.Add(new MessageItem("La grafica delle mail deve contenere la parola 'CONTENUTO'", -1, "EmailLayout", MessageType.Error));
                    return messageList;
                }
                // Each mirror table without a sync profile adds its own error naming its slave, so
                // all missing profiles are reported together rather than only the first.
                foreach (MirrorTables tableSaved in Entity.AreaMirrorTables)
                {
                    if (string.IsNullOrEmpty(tableSaved.CodSyncProfile))
                    {
                        messageList.Add(new MessageItem("Attenzione compilare il profilo per la ditta impostata come slave: {0} ", -1, "MirrorTables", MessageType.Error, new[] { tableSaved.DBSourceSlave }));
                    }
                }
            }

            if (action == "UpgradeDB")
            {
                if (Entity.EntityState == CardEntityState.Added)
                    messageList.Add(new MessageItem("La azienda deve essere prima creata", -1, MessageType.Info));
                // Answering No to rerunning the scripts adds an Info message, while Yes adds
                // nothing and lets the action continue.
                if (!Entity.NeedUpdate)
                {
                    if (ClientCommand.ShowUserMessage(new TextItem("L'azienda non richiede aggiornamento, vuoi eseguire nuovamente gli script sql di aggiornamento?"), UserMessageButton.YesNo) == UserMessageResult.No)
                        messageList.Add(new MessageItem("Operazione annullata", -1, MessageType.Info));
                }
            }

            if (action == "RenameDBSource" && Entity.IsTemplateDBSource)
                messageList.Add(new MessageItem("Impossibile rinominare l'azienda utilizzata come Database per i Metadati nei Parametri.", -1, MessageType.Error));

            if (action == "Insert" && Entity.DBLimitReached)
                messageList.Add(new MessageItem("Non è possible creare nuove aziende in quanto si supera il numero dei database indicati nella licenza", -1, MessageType.Error));
            return messageList;
        }

        /// <summary>
        /// After Save, any fix messages stored on the entity are shown in one list. The modules
        /// list is editable only right after Modify and read-only after every other action.
        /// </summary>
        protected override void OnAfterAction(string action)
        {
            base.OnAfterAction(action);

            if (action == "Save" && Entity.FixMessages != null && Entity.FixMessages.Count > 0)
            {
                MessageList msgList = new MessageList();
                msgList.AddRange(Entity.FixMessages);
                ClientCommand.ShowUserMessage(new TextItem("Nuovo database"), msgList);
            }
            if (action == "Modify")
                ModulesListViewDescriptor.IsReadOnly = false;
            else
                ModulesListViewDescriptor.IsReadOnly = true;
        }

        #endregion

        #region "Utility"

        /// <summary>
        /// The layout is editable only when module 96 is active and the module row named email
        /// (compared case-insensitively) is checked. It is called on load and whenever that module
        /// row changes.
        /// </summary>
        private void SetEnabledEmailLayoutFromModuleMail()
        {
            if (!UserContextCore.Current.IsModuleActive(96))
            {
                EmailLayout.IsReadOnly = true;
            }
            else
            {
                EmailLayout.IsReadOnly = !Entity.AreaModules.Any(x => x.Module.ToLower()== "email" && x.IsChecked == true);
            }
        }
        #endregion

        #region Eventi GPM
        /// <summary>
        /// Reads Entity.DBSource each time the browser opens, so the filter follows the current
        /// name rather than the name at initialisation.
        /// </summary>
        private void DBSourceSlave_BrowserFilter(Pellarex.EstroAF.BrowserFilterArg arg)
        {
            // The browser for the slave company gets a parameter on DBSource that excludes this
            // company's DBSource.
            arg.Filters.Add(new DataParameter("pDBSources", "DBSource", "DBSources", DataType.String, Operator.NotEqual, Entity.DBSource));
        }
        #endregion
    }
}
