/*
 * Runs a WPF data-query window. Init creates a DataQueryServiceClient for the menu item and
 * registers it as the service manager, and ShowItem then reads the DataQueryConfig asynchronously
 * into mConfig before showing or re-activating the window. When the results container is bound,
 * the result list view is captured and its columns are built from the returned data table; picking
 * a row can raise OnSelectItem with a linked card's key value. Menu actions are allowed by
 * AllowAction and run by ExecuteActionOnManagerAsync, while grid and filter controls send
 * string-keyed commands to OnUICommandExecute with positional object[] parameters. Excel export,
 * action execution, detail rows, autocomplete and grid customization all go through the one
 * service client, which Dispose releases together with the list view.
 */
using Pellarex.EstroAF.Builder;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.WPF.Core;
using Pellarex.EstroAF.CommandPattern;
using Pellarex.EstroAF.WPF.UserControls;
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Threading;
using Pellarex.EstroAF;

namespace Pellarex.EstroAF.WPF
{
    /// <summary>
    /// Interaction logic for WindowDataQueryBase.xaml
    /// </summary>
    public partial class WindowDataQueryBase : ItemWindowBase, IDatalistDetailReader
    {
        /// PROPERTIES
        string IDatalistDetailReader.ListName => null;

        // FIELDS
        ESListView mResultListView;
        /// <summary>
        /// Query configuration stored by the ReadConfigAsync callback in ShowItem. AllowAction,
        /// settings loading, the ribbon, templates, grid definitions and detail lookup all
        /// dereference it without a null check, so they assume that callback has already run. Only
        /// the format-condition members and the card-opening path test it for null first.
        /// </summary>
        DataQueryConfig mConfig;
        /// <summary>
        /// Created in Init from the menu item name and shared by every server call in this class:
        /// export, actions, details, autocomplete and grid settings. Dispose disposes it and sets
        /// it to null.
        /// </summary>
        DataQueryServiceClient mDataQueryItemServiceClient;

        // CONSTRUCTORS

        public WindowDataQueryBase()
        {
            // Pointing DefaultStyleKey at this type makes WPF resolve the style and template keyed
            // on WindowDataQueryBase rather than the one for the base window class.
            DefaultStyleKey = typeof(WindowDataQueryBase);
            InitializeComponent();
        }

        #region OVERRIDES

        public override void OnApplyTemplate()
        {
            // The base template is applied first. The additions below run only at runtime, so the
            // designer never touches the validation command list or the container manager.
            base.OnApplyTemplate();

            if (!WpfUtility.IsDesignMode(this))
            {

                ////
                mValidationCommands.Add("Refresh");

                ////
                UIManager.DynamicContainers.HiddenContainers.Add("Results");
            }
        }
        #endregion OVERRIDES

        #region EXTRACT TO EXCEL

        /// <summary>
        /// Begins the server-side Excel export. The busy indicator set here is cleared only in the
        /// finally block of GenerateExportFile, which the service client calls back with the binary
        /// result and the same target path.
        /// </summary>
        private void GetExportedFileAsync(string excellFilePath, string columnDefinitions, int maxRowNumber, Dictionary<string, List<EnumEntry>> enumDefinitions, string ExcelTemplateName, DataParameters filters)
        {
            SetBusyIndicator(-1);

            _ = GetEntity<DataQueryEntity>().Data;

            mDataQueryItemServiceClient.GetExportedFileAsync(excellFilePath, columnDefinitions, maxRowNumber, filters, MenuItemConfig.Description, enumDefinitions, ExcelTemplateName, callback: GenerateExportFile);
        }

        private void GenerateExportFile(BinaryResultEntity result, string excellFilePath)
        {
            try
            {
                // Writes the returned bytes to the chosen path. A failure here, for example a file
                // already open in another program, is reported with the original exception wrapped
                // inside.
                result.BytesToFile(excellFilePath);
            }
            catch (Exception ex2)
            {
                ShowUserMessage(new Exception("Non è stato possibile salvare il file in quanto aperto da un'altra applicazione.", ex2));
                // Returning from the catch still runs the finally block, so the busy indicator is
                // cleared. However, no warnings are shown and the file is not opened after a
                // failed write.
                return;
            }
            finally
            {
                UnsetBusyIndicator();
            }

            if (result.MessageList.HasWarnings)
            {
                // Only messages of type Warning are shown here. The list is shown only when
                // HasWarnings reports that there are any.
                ShowUserMessage(new TextItem("Esportazione Excel", -1), result.MessageList.Where(a => a.Type == MessageType.Warning));
            }

            // The file is launched only when the path is non-empty and the file now exists on
            // disk. The path becomes the process FileName, so the system decides which program
            // opens it.
            if (!String.IsNullOrEmpty(excellFilePath) && File.Exists(excellFilePath))
            {
                try
                {
                    Process process = new Process { StartInfo = { FileName = excellFilePath } };
                    process.Start();
                }
                catch (Exception)
                {
                    // A launch failure becomes a new exception whose text names the exported path.
                    // It leaves this callback for whatever invoked it.
                    throw new Exception(new TextItem("Non è stato possibile avviare Excel per la visualizzazione del file esportato \"{0}\" ! Verificare che l'applicativo od un viewer Microsoft sia correttamente installato !", -1, excellFilePath).Text);
                }
            }
        }
        #endregion EXTRACT TO EXCEL

        /// <summary>
        /// Decides whether each menu action is enabled. Refresh needs both the area's ActionExecute
        /// right and the menu's "Execute" permission. SelectTemplate needs the insert rights and a
        /// config with templates. SaveTemplate is blocked only by TemplateDeny, while
        /// DeleteTemplate and MakeDefaultTemplate also need HasTemplate. Clean is always allowed,
        /// and unknown actions go to the base class.
        /// </summary>
        protected override bool AllowAction(string action)
        {
            try
            {
                switch (action)
                {
                    #region WINDOW MENU

                    #region REFRESH
                    case "Refresh":
                        return (UserContextCore.Current.GetSecurity(mMenuItemConfig.Area).ActionExecute && UserContextCore.Current.GetUserMenuSecurity(mMenuItemConfig.Name, "Execute"));
                    #endregion REFRESH

                    #region SELECT TEMPLATE
                    case "SelectTemplate":
                        if (!UserContextCore.Current.GetSecurity(mMenuItemConfig.Area).ActionInsert || !UserContextCore.Current.GetUserMenuSecurity(mMenuItemConfig.Name, "Insert") || !mConfig.HasTemplate)
                            return false;
                        return true;

                    #endregion SELECT TEMPLATE

                    #region SAVE TEMPLATE
                    case "SaveTemplate":
                        if (UserContextCore.Current.UserSecurity.TemplateDeny)
                            return false;
                        return true;

                    #endregion SAVE TEMPLATE

                    #region DELETE TEMPLATE
                    case "DeleteTemplate":
                        if (UserContextCore.Current.UserSecurity.TemplateDeny || !mConfig.HasTemplate)
                            return false;

                        return true;

                    #endregion DELETE TEMPLATE

                    #region MAKE DEFAULT TEMPLATE

                    case "MakeDefaultTemplate":
                        if (UserContextCore.Current.UserSecurity.TemplateDeny || !mConfig.HasTemplate)
                            return false;
                        return true;
                    #endregion MAKE DEFAULT TEMPLATE

                    #region SHOW TEMPLATE'S MODEL

                    case "ShowModel":
                        return mConfig.HasTemplate;

                    #endregion SHOW TEMPLATE'S MODEL

                    #region CLEAN

                    case "Clean":
                        return true;

                    #endregion CLEAN
                    #endregion WINDOW MENU

                    #region LIST MENU

                    #region OPEN CLOSE CARD
                    case "Open":
                        // Open is refused in one case only: neither CardLinkValue nor LinkedCard
                        // is configured and a row is selected. In every other combination it
                        // returns true.
                        if (string.IsNullOrEmpty(mConfig.CardLinkValue) && string.IsNullOrEmpty(mConfig.LinkedCard))
                        {
                            if (mResultListView != null && mResultListView.SelectedItem != null)
                                return false;
                        }
                        return true;
                    #endregion OPEN CLOSE CARD
                    #endregion LIST MENU

                    default:
                        return base.AllowAction(action);
                }
            }
            catch (Exception ex)
            {
                // Any exception, such as one raised by reading mConfig before it is loaded, is
                // reported with the action name attached and disables the action.
                ex.AddInfo("action", action);
                ShowUserMessage(ex);
                return false;
            }
        }

        protected override void Dispose()
        {
            // Event handlers and bindings are removed before the client and list view are
            // disposed. The base Dispose runs last, after this class's own resources are released.
            WpfUtility.VisualTreeRemoveAllEventHandlers(this);
            BindingOperations.ClearAllBindings(this);

            if (mDataQueryItemServiceClient != null)
                mDataQueryItemServiceClient.Dispose();
            mDataQueryItemServiceClient = null;

            if (mResultListView != null)
            {
                // Unsubscribing before disposing the list view drops the handler that was attached
                // when the results container was bound.
                mResultListView.UserSelect -= ResultListView_UserSelect;
                mResultListView.Dispose();
            }
            mResultListView = null;

            base.Dispose();
        }

        /// <summary>
        /// Aborting the window simply closes it.
        /// </summary>
        public void Abort()
        {
            Close();
        }

        /// <summary>
        /// Handles control commands by key. Each case reads command.Params as an object[] whose
        /// positions have a fixed meaning for that key, and most cases mark the command Processed.
        /// Only the ExecuteAction, grid-designer, description and default branches return something
        /// other than the shared result variable.
        /// </summary>
        protected override object OnUICommandExecute(IUICommand command)
        {
            Exception lastServerException = null;
            object result = null;

            switch (command.Key)
            {
                case ("ExecuteAction"):
                    {
                        CheckWCFCallConditionsFromManager();
                        SetBusyIndicator(-1);

                        // Utilizza un lock per sincronizzare il metodo di ricezione del dato al termine
                        // del calcolo, perchè sfrutta un client proxy che non è multi-thread e quindi potrebbe
                        // provocare un blocco del processo qualora venissero eseguite più chiamate consecutive (es. checkselectedrow in durata)
                        ResultEntity actionResult = null;

                        // The calling thread blocks on this manual-reset handle until one of the
                        // two service callbacks sets it. The success callback clears the busy
                        // indicator and stores the result, and the error callback stores the
                        // exception. Params[0] is the action name and Params[1] the
                        // DataQueryEntity.
                        System.Threading.EventWaitHandle wh = new System.Threading.EventWaitHandle(false, System.Threading.EventResetMode.ManualReset);
                        mDataQueryItemServiceClient.ExecuteActionAsync((string)((Object[])command.Params)[0], (DataQueryEntity)((Object[])command.Params)[1],
                            (ResultEntity r) => { UnsetBusyIndicator(); actionResult = r; wh.Set(); }, (Exception ex) => { lastServerException = ex; wh.Set(); });

                        wh.WaitOne();
                        // A server error is rethrown wrapped in StopCallingThreadException.
                        // Otherwise the result goes through ResultErrorManagement, and whatever
                        // that returns becomes the command's result.
                        if (lastServerException != null)
                            throw new StopCallingThreadException(lastServerException);

                        command.Processed = true;
                        return ResultErrorManagement(actionResult);
                    }
                case ("CtrlGetExportedGridFile"):
                    {
                        // Params[1] must be an IPagedData, Params[2] holds the column definitions
                        // and Params[3] an optional column filter. Params[0] is not read in this
                        // branch.
                        object pagedData = ((Object[])command.Params)[1];
                        ColumnDefinitions columnDefinitions = ((Object[])command.Params)[2] as ColumnDefinitions;
                        Dictionary<string, List<EnumEntry>> enumDefinitions = new Dictionary<string, List<EnumEntry>>();
                        DataParameters columnFilter = ((Object[])command.Params)[3] as DataParameters;

                        IPagedData l_pagedData = (IPagedData)pagedData;

                        //Gestione filtri di Export
                        DataParameters exportFilters = new DataParameters();
                        // The export filter set is a new collection holding the list's own filters
                        // followed by any column filters. The two source collections are read, not
                        // added to.
                        l_pagedData.Filters.Cast<DataParameter>().ToList().ForEach(a => exportFilters.Add(a));
                        if (columnFilter != null)
                            columnFilter.Cast<DataParameter>().ToList().ForEach(a => exportFilters.Add(a));

                        ColumnDefinitionBuilder.ToXml(columnDefinitions);

                        // Gestione del caso in cui le colonne siano di tipo enum
                        // La gestione degli enum deve avvenire tramite un dizionario di liste di enumerati (enum, lista di enumerati)
                        // Il dizionario viene utilizzato dal ColumnDefinitionBuilder per valorizzare gli enumerati anzichè gestirli tramite indironzzamento
                        // a liste ( ListBoxDefinition a cui viene assegnato come itemsource una lista di EnumEntry )
                        // Questo perchè nelle prestazioni lato server viene realizzato in ADO.NET per evitare problemi di performances, pur avendo a
                        // disposizione entity framework. Viene quindi creata la lista di enumerati che poi valorizzata nella griglia durante esportazione
                        // tramite interrogazione del dizionario ed esportata poi in Excel, senza avere indirizzamenti.

                        foreach (AbstractDefinition definition in columnDefinitions)
                        {
                            // For every combo column bound to an enum, the enum's entries are
                            // loaded into a dictionary keyed by enum name. Columns that share an
                            // enum name simply write the same key again.
                            ComboDefinition colDefinition = (definition as ComboDefinition);
                            if (colDefinition != null)
                            {
                                if (!String.IsNullOrWhiteSpace(colDefinition.EnumName))
                                {
                                    enumDefinitions[colDefinition.EnumName] = EnumHelper.GetEnums(colDefinition.EnumName);
                                }

                            }
                        }

                        var exportSelector = new ExcelColumnSelector();
                        // A saved row limit is used only when it is above
                        // ExcelColumnSelector.MAX_ROWNUMBER. A stored 0 leaves the selector on its
                        // own default.
                        if (mSettings != null && mSettings.ExcelMaxRowNumber > ExcelColumnSelector.MAX_ROWNUMBER)
                            exportSelector.MaxRowNumber = mSettings.ExcelMaxRowNumber;

                        exportSelector.Init(columnDefinitions, MenuItemConfig.Description, mConfig.ExportExcelTemplates.Select(a => a.Name).ToList(), mConfig.DefaultTemplateSelected);

                        this.ShowChildWindowAsync(exportSelector, () =>
                        {
                            string toFilePath = exportSelector.FilePath;

                            // After the dialog closes, a chosen limit above the constant is
                            // remembered in the settings, and any other value resets the setting
                            // to 0. That 0 is then ignored by the check above on the next export.
                            int maxRowNumber = exportSelector.MaxRowNumber;
                            if (mSettings != null)
                            {
                                if (maxRowNumber > ExcelColumnSelector.MAX_ROWNUMBER)
                                    mSettings.ExcelMaxRowNumber = maxRowNumber;
                                else
                                    mSettings.ExcelMaxRowNumber = 0;
                            }

                            ColumnDefinitions displayColumns = exportSelector.CurrentDefinitions;

                            // The export starts only when the user confirmed the dialog. The
                            // column list sent is the selector's current definitions serialized to
                            // XML, not the grid's original ones.
                            if (exportSelector.Continue)
                            {
                                string ColumnDefinitions = ColumnDefinitionBuilder.ToXml(displayColumns);
                                GetExportedFileAsync(toFilePath, ColumnDefinitions, maxRowNumber, enumDefinitions, exportSelector.ExcelTemplateName, filters: exportFilters);
                                // The result is assigned inside the dialog callback. Whether it is
                                // set before this method returns depends on when
                                // ShowChildWindowAsync runs that callback.
                                result = toFilePath;
                            }
                        }, ServiceExceptionHandler);

                        command.Processed = true;
                        break;
                    }
                case ("CtrlGetDetailContent"):
                    {
                        // Params[0] is the detail name, Params[3] the selected row, Params[5] a
                        // column filter and Params[6] the completion callback. Params[1] and
                        // Params[2] are cast to bool, so they must be booleans, but their values
                        // are discarded.
                        string detailName = ((Object[])command.Params)[0] as string;
                        _ = (bool)((Object[])command.Params)[1];
                        _ = (bool)((Object[])command.Params)[2];

                        DataRowView rowView = ((Object[])command.Params)[3] as DataRowView;
                        object columnFilter = ((Object[])command.Params)[5];
                        Action<object> detailCallback = ((Object[])command.Params)[6] as Action<object>;

                        // The factory's container must also be a DatalistDetailUC, because it is
                        // cast to that type to make this window its pager source.
                        IDetailContainer detailContainer = DetailContainerFactory.Create(detailName);
                        detailContainer.CommandReceiver = this;
                        detailContainer.ExceptionCallback = ServiceExceptionHandler;
                        (detailContainer as DatalistDetailUC).PagerSource = this;
                        // The row's key is read through a property descriptor named by
                        // mConfig.PrimaryKey. The container is shown with that key, and the
                        // caller's callback then receives the container itself.
                        var pkValue = TypeHelper.GetPropertyDescriptor(rowView, mConfig.PrimaryKey).GetValue(rowView);
                        detailContainer.Show(pkValue, columnFilter, () => { detailCallback(detailContainer); });
                        command.Processed = true;
                        break;
                    }
                case ("CtrlCloseDetailContent"):
                    {
                        IDetailContainer detailContainer = ((Object[])command.Params)[0] as IDetailContainer;
                        Action<bool, object> closeDetailCallback = ((Object[])command.Params)[1] as Action<bool, object>;
                        // The container's close result is passed back on this window's dispatcher,
                        // using the window's cancellation token. The caller's callback is optional
                        // and is skipped when null.
                        detailContainer.Close((bool b, object r) =>
                        {
                            DispatcherExt.SafeInvoke(this.Dispatcher, () =>
                            {
                                if (closeDetailCallback != null)
                                    closeDetailCallback(b, r);
                            }, CancellationToken);
                        }, ServiceExceptionHandler);

                        command.Processed = true;
                        break;
                    }
                case ("CtrlPrepareWindowForGridDesigner"):
                    {
                        try
                        {
                            // Only Params[1], the callback that opens the designer, is read here.
                            Action<GrigDesignerOpenParameters> openDesignerCallback = ((Object[])command.Params)[1] as Action<GrigDesignerOpenParameters>;

                            String listPropertyPathForLock = mConfig.ItemName;

                            // The designer opens only when the window is not already busy. The
                            // busy indicator set here stays on until the designer-closed command
                            // clears it. If the window is busy, nothing opens and the finally
                            // block still marks the command processed.
                            if (!IsBusy())
                            {
                                SetBusyIndicator(-1);
                                EstroApplication.Current.UnsetWaitCursor();

                                // The user's grid definition is matched on PropertyPath equal to
                                // mConfig.ItemName. When one exists, its owner and delete right
                                // are passed on; in both branches changing the modal-detail option
                                // is disabled.
                                GridDefinitionInfo foundDefInfo = GetUserGridDefinitions()?.GridDefinitionInfoList.FirstOrDefault(a => a.PropertyPath == listPropertyPathForLock);
                                if (foundDefInfo != null)
                                {
                                    openDesignerCallback(new GrigDesignerOpenParameters() { CustomizationOwner = foundDefInfo.Owner, CanDelete = foundDefInfo.CanDelete, CanChangeOpenDetailInModalWin = false });
                                }
                                else
                                {
                                    openDesignerCallback(new GrigDesignerOpenParameters() { CanChangeOpenDetailInModalWin = false });
                                }
                                mIsGridDesignerVisibile = true;
                                command.Processed = true;
                                return null;
                            }
                            break;
                        }
                        catch (Exception ex)
                        {
                            ShowUserMessage(ex, null, DialogWindowMode.OnlyExternal);
                            break;
                        }
                        finally
                        {
                            command.Processed = true;
                        }
                    }
                case ("CtrlNotifyWindowGridDesignerClosed"):
                    {
                        // The busy flag and mIsGridDesignerVisibile are reset only when the window
                        // is busy, which pairs this command with the SetBusyIndicator call made
                        // when the designer opened.
                        if (IsBusy())
                        {
                            UnsetBusyIndicator();
                            mIsGridDesignerVisibile = false;
                        }
                        command.Processed = true;
                        break;
                    }
                case ("CtrlOpenColumnSelector"):
                    {
                        try
                        {
                            var uiControl = ((Object[])command.Params)[0] as IListBinding;
                            Action<DataListViewCustomizationResult> openCSCallback = ((Object[])command.Params)[1] as Action<DataListViewCustomizationResult>;

                            // The factory-built selector is initialized with an empty container
                            // list, and its errors are shown in an external window. Params[0] is
                            // the bound control and Params[1] the callback that receives the
                            // customization result.
                            IGridDesignerColumnSelector gridColumnSelector = GridDesignerColumnSelectorFactory.Create(this);
                            IDialogControl window = gridColumnSelector as IDialogControl;
                            gridColumnSelector.Init(uiControl, new List<UIGridContainer>(), ShowExceptionInExternalWindow);
                            ShowChildWindowAsync(window, () =>
                            {
                                try
                                {
                                    // The caller gets the selector's Result, or null when there is
                                    // none or when handing the result over throws. The finally
                                    // block then sets the busy indicator to 0 and clears the wait
                                    // cursor.
                                    if (gridColumnSelector.Result != null)
                                        openCSCallback(gridColumnSelector.Result);
                                    else
                                        openCSCallback(null);
                                }
                                catch (Exception ex)
                                {
                                    ShowUserMessage(ex, null, DialogWindowMode.OnlyExternal);
                                    openCSCallback(null);
                                }
                                finally
                                {
                                    SetBusyIndicator(0);
                                    EstroApplication.Current.UnsetWaitCursor();
                                }

                            }, (Exception ex) => { ShowUserMessage(ex, null, DialogWindowMode.OnlyExternal); }, DialogWindowMode.OnlyExternal);

                            break;
                        }
                        catch (Exception ex)
                        {
                            ShowUserMessage(ex, null, DialogWindowMode.OnlyExternal);
                            break;
                        }
                        finally
                        {
                            command.Processed = true;
                        }
                    }
                case ("CtrlSaveUserGridCustomDefinition"):
                    {
                        try
                        {
                            // Params[2] to Params[5] are hard casts, so a wrong type throws. That
                            // exception is caught below and shown in an external window rather
                            // than passed to the save error callback.
                            var designUIControl = ((Object[])command.Params)[0] as IListBinding;
                            var uiControl = ((Object[])command.Params)[1] as IListBinding;
                            bool openDetailInModalWindow = (bool)((Object[])command.Params)[2];
                            List<string> userNameList = (List<string>)((Object[])command.Params)[3];
                            Action saveCallback = (Action)((Object[])command.Params)[4];
                            Action<Exception> saveExceptionCallback = (Action<Exception>)((Object[])command.Params)[5];

                            SaveGridCustomDefinition(designUIControl, uiControl, openDetailInModalWindow, userNameList, saveCallback, saveExceptionCallback);

                            break;
                        }
                        catch (Exception ex)
                        {
                            ShowUserMessage(ex, null, DialogWindowMode.OnlyExternal);
                            break;
                        }
                        finally
                        {
                            command.Processed = true;
                        }
                    }
                case ("CtrlRemoveUserGridCustomDefinition"):
                    {
                        // Params[0] is the bound control, Params[1] the user whose customization
                        // is removed, and Params[2] a callback told whether removal went ahead.
                        IListBinding uiRemoveGridDefList = ((Object[])command.Params)[0] as IListBinding;
                        string remGridDefUserName = ((Object[])command.Params)[1] as string;
                        Action<bool> uiRemoveCallback = ((Object[])command.Params)[2] as Action<bool>;

                        var question = new TextItem("La personalizzazione delle colonne sarà rimossa, si vuole procedere con l'operazione?", -1);
                        // The question names the target user only when a user context exists and
                        // the target differs from the current user, ignoring letter case.
                        if ((UserContext.Current != null) && (UserContext.Current.User.ToLower() != remGridDefUserName.ToLower()))
                            question = new TextItem("La personalizzazione delle colonne per l'utente {0} sarà rimossa, si vuole procedere con l'operazione?", -1, remGridDefUserName);
                        ShowUserMessage(question, UserMessageButton.YesNo, (UserMessageResult gridDesignerRemoveResult) =>
                        {
                            // SetBusyIndicator(0) runs for both answers. After a Yes, the
                            // indicator is cleared only once removal completes, just before the
                            // callback reports true.
                            SetBusyIndicator(0);
                            EstroApplication.Current.UnsetWaitCursor();
                            if (gridDesignerRemoveResult == UserMessageResult.Yes)
                            {
                                RemoveGridCustomDefinition(uiRemoveGridDefList, remGridDefUserName, () =>
                                {
                                    UnsetBusyIndicator();
                                    uiRemoveCallback(true);
                                });
                            }
                            else
                            {
                                // A No answer, or an error shown by the message box, reports false
                                // to the caller.
                                uiRemoveCallback(false);
                            }
                        },
                          (Exception ex) =>
                          {
                              ShowUserMessage(ex, null, DialogWindowMode.OnlyExternal);
                              uiRemoveCallback(false);
                          }, DialogWindowMode.OnlyExternal);
                        command.Processed = true;
                        break;
                    }

                case ("CtrlGetUserGridSettings"):
                    {
                        var userName = ((Object[])command.Params)[0] as string;
                        var callback = ((Object[])command.Params)[1] as Action<Dictionary<string, UserGridDefinitions>>;
                        var exCallback = ((Object[])command.Params)[2] as Action<Exception>;

                        // Grid settings are read through the service client's Grid sub-client.
                        // Params[0] is the user name, Params[1] the result callback and Params[2]
                        // the error callback.
                        GetUserGridSettings(mDataQueryItemServiceClient.Grid, userName, callback, exCallback);

                        command.Processed = true;
                        break;
                    }

                case ("CtrlApplyUserGridDefinitions"):
                    {
                        IListBinding uiControl = ((Object[])command.Params)[0] as IListBinding;
                        var userGridDefinitions = (UserGridDefinitions)((Object[])command.Params)[1];

                        var messages = new MessageList();
                        // Definitions are applied to the control with messages collected into a
                        // local list. Only errors are shown; warnings in that list are dropped.
                        WindowUtility.ApplyUserGridDefinitions(userGridDefinitions, uiControl, this, messages, false);
                        if (messages.HasErrors)
                            ShowUserMessage(new TextItem("Personalizzazione utente", -1), messages);

                        command.Processed = true;

                        break;
                    }
                case ("ImpostaDescrizioneControlli"):
                    {
                        // The filter entity is handed to SetDescription on this window's
                        // dispatcher, and the command returns null straight away without waiting
                        // for it.
                        var filter = ((Object[])command.Params)[0] as DataQueryFilterEntity;

                        this.Dispatcher.SafeInvoke(() =>
                        {
                            this.SetDescription(filter);
                        }, CancellationToken);

                        command.Processed = true;

                        return null;
                    }
                case ("Ctrl_AutoCompleteAsync"):
                    {
                        // The five positional parameters are passed straight through as search
                        // key, text, extra parameters, result callback and error callback. The
                        // first two are cast to string and the last three to their delegate types.
                        mDataQueryItemServiceClient.Controls.ESAutoCompleteReadAsync((string)((Object[])command.Params)[0], (string)((Object[])command.Params)[1], (DataParameters)((Object[])command.Params)[2], (Action<List<AutoCompleteItem>>)((Object[])command.Params)[3], (Action<Exception>)((Object[])command.Params)[4]);
                        command.Processed = true;
                        break;
                    }
                default:
                    {
                        // Any key not handled here goes to the base window, and its return value
                        // becomes this method's result.
                        result = base.OnUICommandExecute(command);
                        break;
                    }
            }
            return result;
        }


        /// <summary>
        /// Builds the removal request for a user's column customization. ItemName is "QR@" plus the
        /// menu name and PropertyPath the menu name, which are the same keys
        /// SaveGridCustomDefinition uses, so both address the same stored definition.
        /// </summary>
        private void RemoveGridCustomDefinition(IListBinding uiControl, string userName, Action callback)
        {
            try
            {
                // Inizializzo oggetto di lavoro
                GridCustomDefinitionParameters parameters = new GridCustomDefinitionParameters()
                {
                    ItemName = @"QR@" + mMenuItemConfig.Name,
                    PropertyPath = mMenuItemConfig.Name,
                    UserName = userName,
                    UIControl = uiControl,
                    SaveCallback = callback,
                    SaveExceptionCallback = (Exception ex) =>
                    {
                        // Errors raised during removal are shown in an external window, and the
                        // success callback is not invoked for them.
                        ShowUserMessage(ex, null, DialogWindowMode.OnlyExternal);
                    },
                    GridServiceClient = mDataQueryItemServiceClient.Grid,
                    UpdateConfigDelegate = UpdateConfig,
                    UnboundWindow = true //sto gestendo una finestra senza collegamento
                };

                // Delego l'operazione vera e pripria alla classe astratta condivisa
                RemoveGridCustomDefinition(parameters);
            }
            catch (Exception ex)
            {
                // Exceptions raised while building the request get the data list name attached
                // when a menu config exists, and are then shown.
                if (mMenuItemConfig != null)
                {
                    ex.AddInfo("DataList", mMenuItemConfig.Name);
                }
                ShowUserMessage(ex, null, DialogWindowMode.OnlyExternal);
            }
        }

        /// <summary>
        /// Builds the save request for the grid customization. Unlike removal, UserName is left
        /// null and the target users travel separately in userNameList; the XAML column definitions
        /// come from the result list view.
        /// </summary>
        private void SaveGridCustomDefinition(IListBinding designUIControl, IListBinding uiControl,
           bool openDetailInModalWindow, List<string> userNameList, Action saveCallback, Action<Exception> saveExceptionCallback)
        {
            try
            {
                // Inizializzo oggetto di lavoro
                GridCustomDefinitionParameters parameters = new GridCustomDefinitionParameters()
                {
                    ItemName = @"QR@" + mMenuItemConfig.Name,
                    PropertyPath = mMenuItemConfig.Name,
                    UserName = null,
                    DesignUIControl = designUIControl,
                    UIControl = uiControl,
                    OpenDetailInModalWindow = openDetailInModalWindow,
                    SaveCallback = saveCallback,
                    SaveExceptionCallback = saveExceptionCallback,
                    XamlColumnDefitions = mResultListView.ColumnDefinitions,
                    GridServiceClient = mDataQueryItemServiceClient.Grid,
                    userGridDefinitions = mConfig.UserGridDefinitions,
                    UpdateConfigDelegate = UpdateConfig,
                    UnboundWindow = true //sto gestendo una finestra senza collegamento
                };

                // Delego l'operazione vera e pripria alla classe astratta condivisa
                SaveGridCustomDefinition(userNameList, parameters);
            }
            catch (Exception ex)
            {
                // A caller-supplied error callback takes precedence. Only when it is null is the
                // exception shown here.
                if (saveExceptionCallback != null)
                {
                    saveExceptionCallback(ex);
                }
                else {
                    ShowUserMessage(ex, null, DialogWindowMode.OnlyExternal);
                }
            }
        }

        /// <summary>
        /// Used as the column selector's error handler, so its failures appear in an external
        /// window.
        /// </summary>
        private void ShowExceptionInExternalWindow(Exception ex)
        {
            ShowUserMessage(ex, null, DialogWindowMode.OnlyExternal);
        }

        /// <summary>
        /// Sets the Description of each bound filter control from the filter entity's field name.
        /// For Between, the control bound to "value" gets "Da " plus the name and the one bound to
        /// "othervalue" gets "A " plus the name, so a field named Price becomes "Da Price" and "A
        /// Price".
        /// </summary>
        internal void SetDescriptionOnControls(DataQueryDynamicFilterItem item)
        {
            var filterEntity = (item.DataContext as DataQueryFilterEntity);
            // Items whose DataContext is not a DataQueryFilterEntity are left untouched.
            if (filterEntity == null)
                return;

            // The controls are the IControlBinding children of the element named "FilterGrid"
            // inside the item's template.
            var controls = (item.Template.FindName("FilterGrid", item) as Grid).Children.OfType<IControlBinding>();
            foreach (var control in controls)
            {
                var combo = control as ESComboBox;
                // A combo box named "cbo", in any letter case, is skipped and keeps its own
                // description.
                if (combo != null)
                    if (combo.Name.ToLower() == "cbo")
                        continue;

                if (filterEntity.Operator == Operator.Between)
                {
                    // The binding is read for the property named by the control's
                    // DataPropertyName, and its path decides which end of the range the control
                    // edits.
                    var bindinExpr = BindingOperations.GetBindingExpression(control as System.Windows.DependencyObject, control.DataPropertyName);

                    if (bindinExpr.ParentBinding.Path.Path.ToLower() == "value")
                        control.Description = "Da " + filterEntity.FieldName; //Valore di inzio intervallo
                    if (bindinExpr.ParentBinding.Path.Path.ToLower() == "othervalue")
                        control.Description = "A " + filterEntity.FieldName; //Valore di fine intervallo
                }
                else
                {
                    control.Description = filterEntity.FieldName;
                }
            }
        }

        private void SetDescription(DataQueryFilterEntity filter)
        {
            // Finds the dynamic filter list inside mDynamicContent and the container item
            // generated for the given filter, then labels that item's controls.
            DataQueryDynamicFilters dynamicFilters = WpfUtility.FindVisualChild<DataQueryDynamicFilters>(mDynamicContent) as DataQueryDynamicFilters;

            DataQueryDynamicFilterItem item = dynamicFilters.ItemContainerGenerator.ContainerFromItem(filter) as DataQueryDynamicFilterItem;

            //Cerco la grid all'interno del template per poter poi scorrere tutti i controlli
            SetDescriptionOnControls(item);
        }

        public void ShowItem()
        {
            bool errorHappen = true;
            try
            {
                // The window is shown only after the configuration arrives. The callback stores it
                // in mConfig, shows a hidden window or restores a minimized one and activates it,
                // then clears the wait cursor.
                mDataQueryItemServiceClient.ReadConfigAsync((DataQueryConfig c) =>
                {
                    mConfig = c;
                    if (Visibility != System.Windows.Visibility.Visible)
                        Show();
                    else
                    {
                        if (WindowState == System.Windows.WindowState.Minimized)
                            WindowState = System.Windows.WindowState.Normal;

                        Activate();
                    }
                    EstroApplication.Current.UnsetWaitCursor();
                });
            }
            catch (Exception ex)
            {
                // Exceptions thrown while starting the read are rethrown to the caller; errors
                // reported later by the service go to the handler given in Init.
                if (errorHappen == false)
                    ShowUserMessage(ex, () => { }, DialogWindowMode.OnlyExternal);
                else
                    throw;
            }
        }

        #region ------------------ CONFIGURE BEHAVIOURS ---------------------

        /// <summary>
        /// The base Init runs first. Then the service client is created from the menu item name,
        /// the window's cancellation token and its exception handler, and registered as the service
        /// manager. Anything that uses mDataQueryItemServiceClient must come after this call.
        /// </summary>
        public override void Init(MenuItemConfig menuItemConfig)
        {
            base.Init(menuItemConfig);

            mDataQueryItemServiceClient = new DataQueryServiceClient(menuItemConfig.Name, CancellationToken, ServiceExceptionHandler);
            SetServiceManager(mDataQueryItemServiceClient);
        }

        protected override void ReadEntityAsync(Action<AbstractBindableEntity> callback)
        {
            // The first delegate reads the entity from the service. The second receives an entity
            // from the default or base template and, after passing it on, schedules a Refresh on
            // the dispatcher when it has no filters, so a query without filters runs as soon as it
            // loads.
            ReadEntityFromDefaulTemplateOrBaseTemplate(mConfig, () =>
            {
                mDataQueryItemServiceClient.ReadAsync(callback);
            },(ent) => {
                callback(ent);
                var entity = (DataQueryEntity)ent;
                if (entity.Filters == null || entity.Filters.Count == 0)
                {
                    Dispatcher.SafeInvoke(() => { ExecuteActionAsync("Refresh", null); }, CancellationToken);
                }
            });
        }

        /// <summary>
        /// Widgets are not offered by this window: config and catalog requests are answered with
        /// empty lists.
        /// </summary>
        protected override List<WidgetConfig> GetWidgetConfig()
        {
            return new List<WidgetConfig>();
        }

        protected override void SetWidgetConfig(List<WidgetConfig> list)
        {
        }

        protected override void GetWidgetCatalog(Action<List<WidgetConfig>> callback)
        {
            callback(new List<WidgetConfig>());
        }

        protected override void SaveWidgetSelections(List<string> selectedWidget, Action<bool> callback)
        {

        }
        /// <summary>
        /// Reports that no widgets are available.
        /// </summary>
        protected override bool HaveWidgetsAvailable()
        {
            return false;
        }

        protected override void GetWidgetConfig(string widgetName, Action<WidgetConfig> uiCallback)
        {
            // Requests for a single widget's configuration get null.
            uiCallback(null);
        }

        #endregion ------------------ CONFIGURE BEHAVIOURS ---------------------

        #region GRID CUSTOMIZATION

        /// <summary>
        /// Grid customization code in the base class reaches the server through this window's
        /// data-query client.
        /// </summary>
        internal override AbstractServiceClient GetAbstractServiceClient()
        {
            return mDataQueryItemServiceClient;
        }

        /// <summary>
        /// Returns the user grid definitions held in the loaded config, or null when there are
        /// none.
        /// </summary>
        internal override UserGridDefinitions GetUserGridDefinitions()
        {
            if (mConfig.UserGridDefinitions != null)
                return mConfig.UserGridDefinitions;
            return null;
        }
        internal override void DiscardUserGridDefinitions()
        {
            // Discarding and updating both act directly on mConfig.UserGridDefinitions, which is
            // what GetUserGridDefinitions returns afterwards.
            mConfig.UserGridDefinitions = null;
        }
        internal override void UpdateConfig(UserGridDefinitions extensions)
        {
            mConfig.UserGridDefinitions = extensions;
        }
        #endregion GRID CUSTOMIZATION

        #region SETTINGS


        protected override void OnSettingsLoad()
        {
            // Settings are stored under the config's item name. When nothing is stored yet, a new
            // DataQuerySettings with that name is created, so mSettings is non-null before the
            // base handler runs.
            mSettings = UserSettings.Current.Load<DataQuerySettings>(mConfig.ItemName);
            if (mSettings == null)
                mSettings = new DataQuerySettings { Name = mConfig.ItemName };
            base.OnSettingsLoad();
        }


        protected override void OnSettingsSave()
        {
            // Saving adds nothing to the base behaviour.
            base.OnSettingsSave();
        }
        #endregion SETTINGS

        #region RIBBON

        protected override void OnRibbonInitialized()
        {
            //Per le query dati, sulla parte delle configurazioni, metto il numero di 
            //di elementi che sono presenti nel menù
            //In questo caso per le query dati il valore è fisso altrimenti ci diventa complicato
            //andare a vedere il menù delle configurazioni, in quanto i vari menù sono caricate per ultemi
            //Ad ogni modo il fatto che nella configurazione ci vadano solo 10 elementi mi aiuta in questo caso
            //Per problemi dati da certicatori i vari menù che oltrepassano il numero massimo delle configurazioni
            //sono posizionati come ULTMIP DUE elementi
            mRibbonApplicationMenuItems = 10;

            // The count of application menu items is set to a fixed 10 before the base initializes
            // the ribbon.
            base.OnRibbonInitialized();
        }

        /// <summary>
        /// Metodo richiamato per ogni singolo controllo definito nei "Menu Group", consente l'inizializzazione
        /// tramite codice dei singoli controlli grafici. Utile per comandi che richiedono una gestione <br/>
        /// dinamica in base al tipo di cursore o altre condizioni di visualizzazione
        /// </summary>
        /// <param name="uiControl">E' il preflight del controllo grafico, consente di intercettarne la sua creazione e 
        /// modificarne le proprietà di visualizzazione (Etichetta, ecc.)</param>
        protected override void OnInitializeRibbonApplicationMenuItem(int ribbonApplicationMenuItem, Object uiControl)
        {
            // After the base setup, the templates panel gets the config, the command delegates and
            // the template selection delegate. The info panel gets the config and a getter for the
            // current entity.
            base.OnInitializeRibbonApplicationMenuItem(ribbonApplicationMenuItem, uiControl);

            switch (ribbonApplicationMenuItem)
            {
                case (RibbonApplicationMenuItems_Templates):
                    if (uiControl is UCTemplates templates)
                        templates.Init(config: mConfig, CommandExecuted, CommandCanExecute, SelectTemplateDelegate);
                    break;
                case (RibbonApplicationMenuItems_Info):
                    if (uiControl is UCConfig config)
                        config.Init(configuration: mConfig, GetEntity<AbstractBindableEntity>);
                    break;
                default:
                    break;
            }
        }

        #endregion RIBBON

        #region DATA CONTAINERS

        /// <summary>
        /// Metodo richiamato prima del collegamento con l'oggetto di contenimento dei dati 
        /// </summary>
        /// <param name="dynamicControl">Controllo di contenimento dei dati</param>
        internal override void OnLoadingBeforeBindDynamicContent(DynamicContainerBase dynamicControl)
        {
            if (dynamicControl is DataQuery_Results drs)
            {
                // The result list view is captured only when the results container is bound. The
                // other members test it for null until then.
                mResultListView = drs.lvResult;

                IPagedData data = GetEntity<DataQueryEntity>().Data;
                // Column definitions are built from the returned data table, excluding any column
                // named "N°".
                mResultListView.ColumnDefinitions = ColumnDefinitionBuilder.CreateDefinitions(data.DataTable.Columns, (a) => a.ColumnName != "N°");
                mResultListView.AllowDetail = mConfig.HasDetail;

                // The UserSelect subscription made here is removed in Dispose.
                mResultListView.UserSelect += ResultListView_UserSelect;
                mResultListView.EnableExcelExport = !UserContextCore.Current.UserSecurity.ExportDeny; //se il flag è uguale a false, l'utente può fare l'export
            }
        }

        private void ResultListView_UserSelect(object sender, EventArgs e)
        {
            // A user selection on the result list tries to open the linked card for the selected
            // row.
            OpenCardOrActiveCardFromSelectedItem();
        }

        private void OpenCardOrActiveCardFromSelectedItem()
        {
            //la selected item corrisponde ad un data row view
            if (mResultListView != null && mResultListView.SelectedItem != null)
                if (mConfig != null && !String.IsNullOrEmpty(mConfig.CardLinkValue)) //caso selectedCard_CardLinkValue (work normally)
                {
                    //recupero il valore della chiave primaria del card selezionato
                    var colIndex = ((DataRowView)mResultListView.SelectedItem).Row.Table.Columns.IndexOf(mConfig.CardLinkValue);
                    // The link column is looked up by name in the selected row's table. If it is
                    // missing, a configuration message is shown and no event is raised.
                    if (colIndex == -1)
                    {
                        ShowUserMessage(new TextItem("Controllare la configurazione del collegamento al card associato: '{0}' non presente tra i campi estratti.", -1, mConfig.CardLinkValue), () => { });
                        return;
                    }
                    DataQuerySelectedItemArg arg = new DataQuerySelectedItemArg();
                    arg.ItemName = mConfig.LinkedCard;
                    // Example: if CardLinkValue is "ID" and that column is at index 2, the key
                    // sent with LinkedCard is Row.ItemArray[2].
                    arg.PrimaryKeyValue = ((DataRowView)mResultListView.SelectedItem).Row.ItemArray[colIndex];
                    OnSelectItem(this, arg);
                }
        }

        #endregion DATA CONTAINERS

        #region MENU'S EXECUTION

        /// <summary>
        /// Runs menu actions. Open and Clean call the callback when they finish, template actions
        /// start their own asynchronous flows, and Refresh and unknown actions go to the base
        /// class.
        /// </summary>
        protected override void ExecuteActionOnManagerAsync(string action, Action callback)
        {
            switch (action)
            {
                case "Open":
                    {
                        OpenCardOrActiveCard(callback);
                        break;
                    }
                case "Clean":
                    {
                        // Clean resets the entity, then runs the base Clean, then selects the
                        // "Filters" container and clears the busy indicator. If that final step
                        // throws, the error is shown and the callback is not called.
                        SetBusyIndicator(-1);
                        ResetEntityAsync(() =>
                        {
                            base.ExecuteActionOnManagerAsync(action, () =>
                            {
                                try
                                {
                                    mUIManager.DynamicContainers["Filters"].IsSelected = true;
                                    UnsetBusyIndicator();
                                    callback();
                                }
                                catch (Exception ex)
                                {
                                    ShowUserMessage(ex);
                                }
                            });
                        });
                        break;
                    }
                case ("SelectTemplate"):
                    {
                        ReadFromTemplateAsync();
                        break;
                    }
                case ("SaveTemplate"):
                    {
                        SaveTemplateAsync();
                        break;
                    }
                case ("DeleteTemplate"):
                    {
                        DeleteTemplateAsync();
                        break;
                    }
                case ("MakeDefaultTemplate"):
                    {
                        MakeDefaultTemplateAsync();
                        break;
                    }
                case ("Refresh"):
                    {
                        base.ExecuteActionOnManagerAsync(action, callback);

                        break;
                    }
                default:
                    {
                        base.ExecuteActionOnManagerAsync(action, callback);
                        break;
                    }
            }
        }

        /// <summary>
        /// Asks for confirmation with the selected template's name, then makes that template the
        /// default. The optional callback runs after the core operation reports completion.
        /// </summary>
        private void MakeDefaultTemplateAsync(Action callback = null)
        {
            string templateName = GetSelectedTemplateName();

            MakeDefaultTemplateAsyncCore(new TextItem("Sei sicuro di voler rendere il modello '{0}' come predefinito?", -1, templateName), null, () =>
            {
                if (callback != null)
                    callback();
            });
        }


        private void ReadFromTemplateAsync()
        {
            this.ReadFromTemplateAsyncCore<DataQueryEntity>((ent) =>
            {
                //Se ent è null sono semplicemente uscito dal dialog senza scegliere alcun template
                if (ent != null)
                {
                    // Per risolvere bug sulla grid che non viene aggiornata
                    // qualora venga selezionato un template, anzichè premere sul pulsante pulisci
                    ReBind(ent);

                    // After rebinding, focus moves to the first element of the refreshed form.
                    FocusFirstElement(false, true);
                }
            });
        }

        private void SaveTemplateAsync()
        {
            // Saves the current DataQueryEntity as a template.
            this.SaveTemplateAsyncCore<DataQueryEntity>();

        }

        private void DeleteTemplateAsync()
        {
            // Deletes the selected template.
            DeleteTemplateAsyncCore();
        }

        /// <summary>
        /// Opening the card is synchronous, so the callback runs right after the selection has been
        /// processed.
        /// </summary>
        private void OpenCardOrActiveCard(Action callback)
        {
            OpenCardOrActiveCardFromSelectedItem();
            callback();
        }
        #endregion MENU'S EXECUTION

        internal override ITemplateConfig GetTemplateConfig()
        {
            // The loaded query configuration also serves as the template configuration.
            return mConfig;
        }

        #region DETAIL LIST CURRENT SELECTED ROW READER

        void IDatalistDetailReader.ReadDetailAsync(object pkValue, Action<DataTable> callback, Action<Exception> exceptionCallback)
        {
            // Detail rows for a primary key value are read through the data-query client and
            // returned as a DataTable.
            mDataQueryItemServiceClient.ReadDetailAsync(pkValue, callback, exceptionCallback);
        }
        #endregion DETAIL LIST CURRENT SELECTED ROW READER

        /// <summary>
        /// Recupero le format conditions presenti negli UserGridDefinitions, nel caso la libreria UIComponentModel non abbia 
        /// nulla di valorizzato per le grid in questione, se però le GridDef sono quelle di configurazione
        /// queste userGridDefinitions nel service side sono state intercetteate per le format condition
        /// vedi : ApplyFormatConditionFromESConfiguration
        /// </summary>
        internal override List<UserFormatCondition> GetUserFormatConditions()
        {
            // Format conditions come from the loaded configuration when there is one, and from the
            // base class otherwise.
            if (mConfig != null)
                return mConfig.FormatConditions;

            return base.GetUserFormatConditions();
        }

        internal override void SetUserFormatConditions(List<UserFormatCondition> condition)
        {
            //Se invoco il dispistch server/client per le format condition non valorizzo le grid user defintiion 
            //ma la proprietà FormatConditions di questa classe
            if (mConfig != null)
                mConfig.FormatConditions = condition;

            // When a configuration is loaded the conditions are stored on it, and in every case
            // they are also passed to the base class.
            base.SetUserFormatConditions(condition);
        }


        // PUBLIC EVENT

        public delegate void SelectRowEventHandler(Object source, DataQuerySelectedItemArg e);
        /// <summary>
        /// Raised with this window as the source when a selected row resolves to a linked card key.
        /// </summary>
        public event SelectRowEventHandler OnSelectItem;


    }
}
