/*
 * Handles the string-keyed commands that this window's UI controls send up, and answers them from
 * window, UI manager and service state. Each case reads command.Params as an object array by
 * position and sets Processed to show the window took the command. Simple queries return their
 * answer. Longer work runs on the dispatcher, on a thread-pool item or through the UI manager's
 * SafePost, and reports back through callbacks passed in the params. The helpers further down
 * export grids to Excel, open modal forms, build client commands, assemble grid customization
 * parameters and fill the container settings.
 */
using Pellarex.EstroAF.Builder;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.CommandPattern;
using Pellarex.EstroAF.WPF.Core;
using Pellarex.EstroAF.WPF.Core.ClassExtensions;
using Pellarex.EstroAF.WPF.UserControls;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;

namespace Pellarex.EstroAF.WPF
{
    public abstract partial class ItemWindowBase : WindowBase, IWeakEventListener, IScriptEditorHost
    {
        /// <summary>
        /// Receives one control command and switches on its key; callers read the return value only
        /// for query keys. A key that no case matches leaves Processed untouched and returns null,
        /// so the sender can tell it was not handled.
        /// </summary>
        private object OnUIControlCommands(IUICommand command)
        {
            // Fetched once up front because several cases use it, including the thread-pool lambda
            // of the quick insert case, which captures this instance.
            var serviceClient = GetAbstractServiceClient();
            switch (command.Key)
            {
                case "CtrlCanExecuteAction":
                    // Params [actionName]: the action is allowed only when both the window and the
                    // UI manager allow it; either one refusing gives false.
                    bool isCheck0 =
                        AllowAction(((object[])command.Params)[0] as string)
                        && mUIManager.AllowAction(((object[])command.Params)[0] as string);
                    command.Processed = true;
                    return isCheck0;

                case "CtrlExecuteAction": //IUIControl
                    // Params [actionName, rowData, completion]: the row data is passed through
                    // untouched, so the action runs against that grid row and the completion
                    // action is handed on to run when it ends.
                    var d0 = ((object[])command.Params)[1];

                    ExecuteActionOnGridRowAsync(((object[])command.Params)[0] as string, d0, ((object[])command.Params)[2] as System.Action);
                    command.Processed = true;
                    break;
                case "CtrlExecuteActionGrid": //IUIControl
                    // Params [actionName, completion]: the same call as the row case, but without
                    // row data.
                    ExecuteActionAsync(((object[])command.Params)[0] as string, ((object[])command.Params)[1] as System.Action);
                    command.Processed = true;
                    break;
                case "CtrlCloseWindow": //IUIControl
                    Close();
                    command.Processed = true;
                    break;
                case "CtrlSetFocusOnFirstElement":
                    // The single boolean parameter is unboxed with a direct cast, so it must be a
                    // real bool, not null.
                    FocusFirstElement((bool)((object[])command.Params)[0]);
                    command.Processed = true;
                    break;
                case "CtrlGetFormatInfo":
                    // Looked up by name through FormatInfoList's indexer and returned to the
                    // control for formatting its values.
                    FormatInfo fi = FormatInfoList[((object[])command.Params)[0] as string];
                    command.Processed = true;
                    return fi;
                case "CtrlIsWindowShortcut":
                    // A shortcut matches when the Key enum's name equals a stored key string;
                    // Key.F5, for example, is compared as "F5". The answer is true when any entry
                    // matches.
                    bool isShortcutCheck = mWindowShortcutList.FirstOrDefault(m => m.Key == ((Key)((object[])command.Params)[0]).ToString()) != null;
                    command.Processed = true;
                    return isShortcutCheck;
                case "CtrlIsWindowActive":
                    command.Processed = true;
                    // A window that shows a child window counts as inactive, so controls don't act
                    // on keys meant for the dialog on top.
                    return IsActive && !IsChildWindowVisible;
                case "CtrlRegisterContent":
                    // Params [ESAccordionItem]: a parameter of another type reaches
                    // RegisterContent as null.
                    RegisterContent(((object[])command.Params)[0] as ESAccordionItem);
                    command.Processed = true;
                    break;
                case "CtrlRunBindingActionRoutine":
                    #region CtrlRunBindingActionRoutine                            
                    MessageList list = new MessageList();
                    // The hard cast requires the parameter to be an ESAccordionItem; anything else
                    // throws here instead of giving null.
                    FrameworkElement bindingHostElement = (ESAccordionItem)((object[])command.Params)[0];
                    // The DataContext is set before the walk so that bindings created by the
                    // binding delegate resolve against the UI manager.
                    bindingHostElement.DataContext = this.UIManager;
                    // Every descendant of the host element gets the binding delegate with this
                    // object array as context: entity, error list, UI manager, settings, tooltips
                    // and the window. Errors collect in the list instead of stopping the walk.
                    WindowUtility.RecursiveActionOnChildren(bindingHostElement, mBindingActionDelegate, new object[] { this.UIManager.Entity, list, this.UIManager, this.Settings, TooltipList, this });

                    // All binding errors found during the walk are shown together in one message,
                    // and only when at least one occurred.
                    if (list.HasErrors)
                    {
                        ShowUserMessage(new TextItem("Errore in binding"), list);
                    }
                    command.Processed = true;
                    #endregion
                    break;
                case "Ctrl_Code_GetPagerSource":
                    // A new pager source wraps the service client's code pager each time; the
                    // control later passes it back in Ctrl_Code_ShowBrowserAsync.
                    CodePagerSource source = new CodePagerSource(serviceClient.Pager.ESCode);
                    command.Processed = true;
                    return source;
                case "Ctrl_Code_ShowBrowserAsync":
                    // Params [config, pagerSource, string, rowSelected(DataRow, bool), parameter,
                    // onError]; each one is a direct cast, so a value of the wrong type throws
                    // here.
                    ShowCodeBrowserAsync(
                        (CodeConfig)((object[])command.Params)[0],
                        (CodePagerSource)((object[])command.Params)[1],
                        (String)((object[])command.Params)[2],
                        (Action<DataRow, bool>)((object[])command.Params)[3],
                        (DataParameter)((object[])command.Params)[4],
                        (Action<Exception>)((object[])command.Params)[5]
                        );
                    command.Processed = true;
                    break;
                case "Ctrl_Code_DecodeLabelAsync":

                    // The decode request joins the code queue manager's queue instead of running
                    // now; the DataTable reaches the control's callback when the queue processes
                    // it.
                    mCodeQueueManager.AddDecodeLabel(
                        (string)((object[])command.Params)[0],
                        (DataParameters)((object[])command.Params)[1],
                        (Action<DataTable>)((object[])command.Params)[2]
                        );

                    command.Processed = true;
                    break;
                case "Ctrl_AutoCompleteAsync":

                    // Params [string, string, parameters, onItems, onError]: the read runs
                    // asynchronously and its suggestions come back only through the callbacks.
                    ajf.Controls.ESAutoCompleteReadAsync(
                        (string)((object[])command.Params)[0],
                        (string)((object[])command.Params)[1],
                        (DataParameters)((object[])command.Params)[2],
                        (Action<List<AutoCompleteItem>>)((object[])command.Params)[3],
                        (Action<Exception>)((object[])command.Params)[4]);

                    command.Processed = true;
                    break;
                case "CtrlGetExportedGridFile":
                    // The busy indicator raised here is cleared in ExportExcelData's finally block
                    // once the export ends.
                    SetBusyIndicator(-1);

                    string title = ((object[])command.Params)[0] as string;
                    // Cast later with "as", so a list that is not a DataTable reaches the export
                    // as null and nothing is written.
                    object genericList = ((object[])command.Params)[1];
                    ColumnDefinitions gridColumnDefinition = ((object[])command.Params)[2] as ColumnDefinitions;

                    Dictionary<string, List<EnumEntry>> enumDefinitions = new Dictionary<string, List<EnumEntry>>();
                    DataParameters filters = ((object[])command.Params)[3] as DataParameters;
                    ColumnDefinitionBuilder.ToXml(gridColumnDefinition);
                    // Only combo columns carry enums. Each distinct, non-blank enum name is loaded
                    // once; two combo columns both bound to enum "Status" give a single "Status"
                    // entry.
                    foreach (AbstractDefinition definition in gridColumnDefinition)
                    {
                        ComboDefinition combo = definition as ComboDefinition;
                        if (combo == null)
                            continue;
                        string enumName = combo.EnumName;
                        if (!string.IsNullOrWhiteSpace(enumName) && !enumDefinitions.ContainsKey(enumName))
                        {
                            enumDefinitions.Add(enumName, EnumHelper.GetEnums(enumName));
                        }
                    }

                    ExcelColumnSelector editor = new ExcelColumnSelector();

                    // The row limit is raised above the selector's default only when settings
                    // exist and ask for more; a lower setting leaves the default in place.
                    if (mSettings != null && mSettings.ExcelMaxRowNumber > ExcelColumnSelector.MAX_ROWNUMBER)
                    {
                        editor.MaxRowNumber = mSettings.ExcelMaxRowNumber;
                    }
                    editor.Init(gridColumnDefinition, title, null, "");
                    // The export lambda runs only when the selector completes; it reads the chosen
                    // path from the selector's dependency property at that moment. Errors go to
                    // ServiceExceptionHandler and the dialog opens as an external window.
                    ShowChildWindowAsync(
                        editor,
                        () =>
                        {
                            string fileName = editor.GetValue(ExcelColumnSelector.FilePathProperty) as string;
                            ExportExcelData(genericList as System.Data.DataTable, gridColumnDefinition, fileName, enumDefinitions, title, filters);
                        },
                        ServiceExceptionHandler,
                        DialogWindowMode.OnlyExternal
                        );

                    command.Processed = true;
                    break;
                case "CtrlCurrentChanged":
                    // Widgets are updated only when the widget list has items and the new current
                    // item implements IWidgetUsableEntity; otherwise only the command requery
                    // below runs.
                    if (mWidgetList != null && mWidgetList.Items.Count > 0)
                    {
                        var obj = ((object[])command.Params)[0];
                        IWidgetUsableEntity wEntity = obj as IWidgetUsableEntity;
                        if (wEntity != null)
                        {
                            // The update is queued to the thread pool and then marshalled back to
                            // the dispatcher, so it runs after this handler has returned. Both
                            // steps use mCTS.Token, so cancelling the window's token drops updates
                            // that are still pending.
                            ThreadPoolHelper.QueueUserWorkItem((o) =>
                            {
                                // A null Application.Current means there is no WPF application to
                                // dispatch to, so the update is skipped.
                                if (System.Windows.Application.Current == null)
                                    return;
                                base.Dispatcher.SafeInvoke(() =>
                                {
                                    foreach (IWidget currentWidget in mWidgetList.Items)
                                    {
                                        // The first widget that fails ends the loop; its exception
                                        // is wrapped in a WindowBaseException and rethrown, and
                                        // the widgets after it keep their old item.
                                        try
                                        {
                                            currentWidget.UpdateWidget(wEntity);
                                        }
                                        catch (Exception ex)
                                        {
                                            throw new WindowBaseException(APPLICATION_ERROR_WID_NOT_UPD_TEXT, ex);
                                        }
                                    }
                                }, mCTS.Token);
                            }, mCTS.Token, null);
                        }
                    }
                    // Runs whatever the branch above did, so that WPF asks every command's
                    // CanExecute again for the new current item.
                    CommandManager.InvalidateRequerySuggested();
                    command.Processed = true;
                    break;
                case "CtrlDefineWidget":
                    WidgetConfig widgetConfig = ((object[])command.Params)[0] as WidgetConfig;

                    List<IWidget> wList = new List<IWidget>();
                    // CreateWidget builds the widget from its config. It is registered with the UI
                    // manager as a one-element list and then returned to the control that asked.
                    wList.Add((IWidget)CreateWidget(widgetConfig));
                    mUIManager.RegisterWidget(wList);
                    command.Processed = true;
                    return wList[0];
                case "CtrlRemoveWidget":
                    IWidget widget = ((object[])command.Params)[0] as IWidget;
                    RemoveWidgetControl(widget);
                    command.Processed = true;
                    break;
                case "CtrlShowWidgetGallery":
                    Action widgetSelectedAction = ((object[])command.Params)[0] as Action;
                    ShowWidgetGallery(widgetSelectedAction);
                    command.Processed = true;
                    break;
                case "CtrlSaveWidgetPosition":
                    SaveWidgetPosition();
                    command.Processed = true;
                    break;
                case "CtrlWidgetGetOrCreateListViewCD":
                    string propertyPath = ((object[])command.Params)[0] as string;


                    // The name lookup runs on the dispatcher because it walks the visual tree. The
                    // result is null when no element has that name or when the element is not a
                    // ListView.
                    object result = this.Dispatcher.SafeInvoke(
                        () =>
                        {
                            return WindowUtility.GetElementFromName(this, propertyPath) as ListView;
                        }, mCTS.Token);


                    command.Processed = true;
                    return result;
                case "CtrlQueryAllowAction":
                    command.Processed = true;
                    break;
                case "CtrlDeclareActions":
                    IEnumerable<string> actions = ((object[])command.Params)[0] as IEnumerable<string>;
                    // A null or non-string sequence is ignored; each name in the list is declared
                    // to the UI manager.
                    if (actions != null)
                    {
                        foreach (string action in actions)
                        {
                            mUIManager.DeclareAction(action);
                        }
                    }
                    command.Processed = true;
                    break;
                case "CtrlShowCardOrActiveCard":
                    // The whole command goes to the core method. Its error callback casts the
                    // exception to WindowBaseException to show the message items, so it expects
                    // only that type.
                    ShowCardOrActiveCardCore(
                        command,
                        null,
                        (ex) =>
                        {
                            ShowUserMessage(new TextItem(ex.Message), ((WindowBaseException)ex).MessageItems);
                        }
                        );
                    command.Processed = true;
                    break;
                case "CtrlSelectDynamicContainer":
                    mDynamicContainerHelper.SelectDynamicContent((string)((object[])command.Params)[0]);
                    command.Processed = true;
                    break;
                case "CtrlRegisterAction":
                    string actionName = (string)((object[])command.Params)[0];

                    // Gets a routed command for the action bound into this window's
                    // CommandBindings with its CommandExecuted and CommandCanExecute handlers; the
                    // action is also declared and the command is returned to the control.
                    RoutedCommand cmd = WindowUtility.GetActionCommandBinding(actionName, GetType(), CommandBindings, CommandExecuted, CommandCanExecute);

                    mUIManager.DeclareAction(actionName);
                    command.Processed = true;
                    return cmd;

                case "CtrlGetDetailContent":
                    // Params [itemName, returnNull, showAsGridContent, entity, row, hostElement,
                    // uiCallback, optional resultCallback]; the eighth entry is read only when the
                    // array is longer than seven.
                    string detailItemName = ((object[])command.Params)[0] as string;
                    bool isDetailReturnNull = (bool)((object[])command.Params)[1];

                    bool showAsGridContent = (bool)((object[])command.Params)[2];
                    AbstractModalEntity detailEntity = ((object[])command.Params)[3] as AbstractModalEntity;
                    object detailRow = ((object[])command.Params)[4];
                    FrameworkElement uiHostElement = ((object[])command.Params)[5] as FrameworkElement;
                    Action<object> detailUICallback = ((object[])command.Params)[6] as Action<object>;
                    Action<object> resultCallback = null;
                    if (((object[])command.Params).Length > 7)
                    {
                        resultCallback = ((object[])command.Params)[7] as Action<object>;
                    }

                    // With the return-null flag the UI gets null at once and the detail opens as a
                    // modal; without it, a detail container is built and handed back to the UI
                    // once it has shown.
                    if (isDetailReturnNull)
                    {
                        detailUICallback(null);

                        ShowModalAsync(detailItemName, detailEntity, detailRow, null, null, showAsGridContent, (actualDetailRow) =>
                        {
                            if (resultCallback != null)
                                resultCallback(actualDetailRow);
                        },
                        (ex) =>
                        {
                            // A cancelled modal is not an error: the busy indicator is cleared and
                            // the host element is sent "LockCustomizedUI"; any other exception is
                            // shown to the user.
                            if (ex is OperationCanceledException)
                            {
                                UnsetBusyIndicator();
                                this.RunCommand(uiHostElement, new Command(uiHostElement, "LockCustomizedUI"));
                                return;
                            }
                            ShowUserMessage(new TextItem(ex.Message), UserMessageButton.OK, null, null, DialogWindowMode.OnlyExternal);
                        }, false);
                    }
                    else
                    {
                        var detailContainer = DetailContainerFactory.Create(detailItemName);
                        // The container sends its own commands back to this window, and its errors
                        // appear in an external message window.
                        detailContainer.CommandReceiver = this;
                        detailContainer.ExceptionCallback = (ex) =>
                        {
                            ShowUserMessage(new TextItem(ex.Message), UserMessageButton.OK, null, null, DialogWindowMode.OnlyExternal);
                        };
                        detailContainer.IsBrowsing = showAsGridContent;
                        // The raw fourth parameter is passed as the entity, not the cast
                        // detailEntity, so a non-AbstractModalEntity value still reaches Show.
                        detailContainer.Show(((object[])command.Params)[3], detailRow, () =>
                        {
                            if (detailUICallback != null)
                                detailUICallback(detailContainer);
                        });
                    }
                    command.Processed = true;
                    break;
                case "CtrlCloseDetailContent":
                    IDetailContainer detailContainerSave = ((object[])command.Params)[0] as IDetailContainer;
                    Action<bool, object> uiCloseDetailCallback = ((object[])command.Params)[1] as Action<bool, object>;
                    Action<Exception> detailContainerSaveSaveExceptionCallback = ((object[])command.Params)[2] as Action<Exception>;

                    // A container in browsing mode is left open, and then the close callback is
                    // never called.
                    if (!detailContainerSave.IsBrowsing)
                    {
                        // The callback receives whether the container saved and its result; save
                        // failures go to the exception callback taken from the params.
                        detailContainerSave.Close((saved, detailResult) =>
                        {
                            if (uiCloseDetailCallback != null)
                                uiCloseDetailCallback(saved, detailResult);
                        }, detailContainerSaveSaveExceptionCallback);
                    }
                    command.Processed = true;
                    break;
                case "CtrlIsNestedModalOpened":
                    command.Processed = true;
                    return IsChildWindowVisible;
                case "CtrlCancelRowDetail":
                    IDetailContainer detailContainerCancel = ((object[])command.Params)[0] as IDetailContainer;
                    Action uiCancelDetailCallback = ((object[])command.Params)[1] as Action;
                    // As with close, a browsing container is not cancelled, and then the UI
                    // callback does not run.
                    if (!detailContainerCancel.IsBrowsing)
                    {
                        detailContainerCancel.Cancel(() =>
                        {
                            if (uiCancelDetailCallback != null)
                                uiCancelDetailCallback();
                        });
                    }
                    command.Processed = true;
                    break;
                case "CtrlSendMail":

                    string toAddress = ((object[])command.Params)[0] as string;

                    // The empty lambda fills SendMail's completion argument; the control gets no
                    // notice when sending ends.
                    SendMail(toAddress, () => { });
                    command.Processed = true;
                    break;
                case "CtrlGetItemName":
                    // Processed is set before the null check, so with no menu item config the
                    // command counts as handled yet returns null from the end of the method.
                    command.Processed = true;
                    if (MenuItemConfig != null)
                        return MenuItemConfig.Name;
                    break;
                case "CtrlPrepareWindowForGridDesigner":
                    try
                    {
                        var uiControl = ((object[])command.Params)[0] as IListBinding;
                        var openDetailAsModalCallback = ((object[])command.Params)[1] as Action<GrigDesignerOpenParameters>;

                        var listPropertyPathForLock = uiControl.PropertyPath;
                        // While the window is busy the designer is not prepared and the callback
                        // is not called; Processed is still set in finally.
                        if (!IsBusy())
                        {
                            // The busy indicator is raised only when no child window is open; the
                            // wait cursor is removed so that the designer can be used.
                            if (!IsChildWindowVisible)
                            {
                                SetBusyIndicator(-1);
                                EstroApplication.Current.UnsetWaitCursor();
                            }
                            // The grid's saved definition is found by the control's property path.
                            // When one exists, its owner and delete right go to the designer;
                            // otherwise it gets null.
                            var gridDef = GetUserGridDefinitions().GridDefinitionInfoList.FirstOrDefault((a) => { return a.PropertyPath == listPropertyPathForLock; });
                            if (gridDef != null)
                            {
                                openDetailAsModalCallback(new GrigDesignerOpenParameters() { CustomizationOwner = gridDef.Owner, CanDelete = gridDef.CanDelete, CanChangeOpenDetailInModalWin = true });
                            }
                            else
                                openDetailAsModalCallback(null);



                            // The flag is set after the callback returns; if the callback throws,
                            // the catch shows the error and the flag stays as it was.
                            mIsGridDesignerVisibile = true;
                        }
                    }
                    catch (Exception ex)
                    {
                        ShowUserMessage(ex);
                    }
                    finally
                    {
                        command.Processed = true;
                    }
                    break;
                case "CtrlNotifyWindowGridDesignerClosed":
                    command.Processed = true;
                    // Acts only while busy, which pairs it with the busy state raised when the
                    // designer was prepared. The indicator is cleared only when no child window
                    // still needs it.
                    if (IsBusy())
                    {
                        if (!IsChildWindowVisible)
                        {
                            UnsetBusyIndicator();
                        }
                        mIsGridDesignerVisibile = false;
                    }
                    break;
                case "CtrlOpenColumnSelector":

                    try
                    {
                        var uiControl = ((object[])command.Params)[0] as IListBinding;
                        var openCSCallback = ((object[])command.Params)[1] as Action<DataListViewCustomizationResult>;

                        // The selector is created for this window and initialised with the grid
                        // control, the advanced-column overrides and the external error display.
                        // Its Result is read only after the dialog completes.
                        var gridColumnSelector = GridDesignerColumnSelectorFactory.Create(this);
                        IDialogControl cs = gridColumnSelector as IDialogControl;
                        gridColumnSelector.Init(uiControl, GetOverrideGridsAdvancedColumns(), ShowExceptionInExternalWindow);
                        ShowChildWindowAsync(cs, () =>
                        {
                            #region Callback
                            DataListViewCustomizationResult csResult = gridColumnSelector.Result;

                            openCSCallback(csResult);
                            #endregion

                        }, ServiceExceptionHandler, DialogWindowMode.OnlyExternal);

                    }
                    catch (Exception ex)
                    {
                        ShowUserMessage(ex);
                    }
                    finally
                    {
                        command.Processed = true;
                    }
                    break;
                case "CtrlSaveUserGridCustomDefinition":
                    try
                    {
                        // Params [designControl, gridControl, detailInModal, userNames, onSaved,
                        // onError]; the direct casts throw for a wrong type, and the catch below
                        // then shows the error.
                        var designUIControl = ((object[])command.Params)[0] as IListBinding;
                        var uiControl = ((object[])command.Params)[1] as IListBinding;
                        bool isAdvancedDetailInModalWindow = (bool)((object[])command.Params)[2];
                        List<string> selectedUserNameList = (List<string>)((object[])command.Params)[3];
                        Action saveCallback = (Action)((object[])command.Params)[4];
                        Action<Exception> saveExceptionCallback = (Action<Exception>)((object[])command.Params)[5];

                        SaveGridCustomDefinition(designUIControl, uiControl, isAdvancedDetailInModalWindow, selectedUserNameList, saveCallback, saveExceptionCallback);



                    }
                    catch (Exception ex)
                    {
                        ShowUserMessage(ex);
                    }
                    finally
                    {
                        command.Processed = true;
                    }
                    break;
                case "CtrlRemoveUserGridCustomDefinition":

                    IListBinding uiRemoveGridDefList = ((object[])command.Params)[0] as IListBinding;
                    string remGridDefUserName = ((object[])command.Params)[1] as string;
                    Action<bool> uiRemoveCallback = ((object[])command.Params)[2] as Action<bool>;

                    var message = new TextItem("La personalizzazione delle colonne sarà rimossa, si vuole procedere con l'operazione?");
                    // User names are compared case-insensitively; removing another user's
                    // customization uses the message that names that user. When there is no user
                    // context, the generic text is used.
                    if (UserContext.Current != null && UserContext.Current.User.ToLower() != remGridDefUserName.ToLower())
                        message = new TextItem("La personalizzazione delle colonne per l'utente {0} sarà rimossa, si vuole procedere con l'operazione?", -1, remGridDefUserName);

                    // The callback gets true only after a confirmed removal completes, and false
                    // when the user answers No or the dialog fails.
                    ShowUserMessage(message, UserMessageButton.YesNo,
                        (messageResult) =>
                        {
                            if (messageResult == UserMessageResult.Yes)
                            {
                                RemoveGridCustomDefinition(uiRemoveGridDefList, remGridDefUserName, () =>
                                {
                                    if (uiRemoveCallback != null)
                                        uiRemoveCallback(true);
                                });
                            }
                            else if (uiRemoveCallback != null)
                                uiRemoveCallback(false);
                        },
                        (ex) =>
                        {
                            if (uiRemoveCallback != null)
                                uiRemoveCallback(false);
                            ServiceExceptionHandler(ex);
                        },
                        DialogWindowMode.OnlyExternal);
                    command.Processed = true;
                    break;

                case "CtrlGetUserGridSettings":
                    string gridPropertyPath = ((object[])command.Params)[0] as string;
                    var getSettingsAction = ((object[])command.Params)[1] as Action<Dictionary<string, UserGridDefinitions>>;
                    var getGridSettingsExceptionAction = ((object[])command.Params)[2] as Action<Exception>;
                    GetUserGridSettings(GetAbstractServiceClient().Grid, gridPropertyPath, getSettingsAction, getGridSettingsExceptionAction);
                    command.Processed = true;
                    break;
                case "CtrlApplyUserGridDefinitions":

                    var uiControl1 = ((object[])command.Params)[0] as IListBinding;
                    var userGridDefinition = (UserGridDefinitions)((object[])command.Params)[1];

                    MessageList errorContainer = new MessageList();
                    // The definitions are applied to the grid control; problems collect in the
                    // list and are shown together in one message.
                    WindowUtility.ApplyUserGridDefinitions(userGridDefinition, uiControl1, this, errorContainer);
                    if (errorContainer.HasErrors)
                    {
                        ShowUserMessage(new TextItem("Personalizzazione utente"), errorContainer);
                    }
                    command.Processed = true;
                    break;
                case "CtrlReplaceDetailWrapUpArea":
                    // The wrap-up area is replaced only while a row detail is open and has a host
                    // element; otherwise the command is just acknowledged.
                    if (mRowDetailInfo != null &&
                        mRowDetailInfo.IsRowDetailOpened &&
                        mRowDetailInfo.HostElement != null)
                    {
                        WrapUpExcept(mRowDetailInfo.HostElement);
                    }
                    command.Processed = true;
                    break;
                case "CtrlShowConditionalFormattingEditor":
                    var listControl = ((object[])command.Params)[0] as IListBinding;
                    var conditions = GetUserFormatConditions();
                    var propPath = listControl.PropertyPath;
                    // A binding expression in AutoProperty takes the place of the property path
                    // once its markup is stripped; "{Binding Items}" becomes "Items".
                    if (!String.IsNullOrEmpty(listControl.AutoProperty))
                    {
                        propPath = listControl.AutoProperty.Replace("{Binding ", "").Replace("}", "");
                    }

                    ShowConditionalFormattingEditor(
                        GetAbstractServiceClient().Grid,
                        propPath,
                        listControl,
                        conditions,
                        (formatConditions)=> 
                        {
                            // Conditions saved in the editor are stored through the virtual
                            // setter, which does nothing unless a derived window overrides it.
                            SetUserFormatConditions(formatConditions);
                        },
                        ServiceExceptionHandler
                    );
                    command.Processed = true;
                    break;
                case "CtrlValidateFocusedControl":
                    Action<bool> validateCallback = (Action<bool>)((object[])command.Params)[0];
                    // Passing null asks for validation of whatever control has focus, and the
                    // outcome goes to the callback.
                    WindowUtility.ValidateCurrentControl(null, validateCallback);
                    command.Processed = true;
                    break;
                case "CtrlVerifySql":
                    string sqlClause = ((object[])command.Params)[0] as string;
                    // The clause is checked locally and the resulting message list is returned to
                    // the control to show.
                    MessageList results = SqlSelectHelper.ValidateSql(sqlClause, "");
                    command.Processed = true;
                    return results;
                case "CtrlCalculateRangeConditionBounds":
                    IPagedData pagedData = ((object[])command.Params)[0] as IPagedData;
                    List<string> fields = ((object[])command.Params)[1] as List<string>;
                    DataParameters findParameters = ((object[])command.Params)[2] as DataParameters;
                    Action<List<RangeConditionBound>> actionApply = ((object[])command.Params)[3] as Action<List<RangeConditionBound>>;

                    // The later checks override the earlier ones. A PagedData source uses its
                    // Name, and in a data query window the name becomes "QR@" plus the item name
                    // whatever the source; item "Orders" there gives "QR@Orders" with DataQuery.
                    RangeConditionPagedData pagedDataType = RangeConditionPagedData.None;
                    string name = MenuItemConfig.Name;
                    if (pagedData is TempTable)
                    {
                        name = pagedData.TableName;
                        pagedDataType = RangeConditionPagedData.TempTable;
                    }
                    if (pagedData is PagedData)
                    {
                        name = pagedData.Name;
                        pagedDataType = RangeConditionPagedData.PagedData;
                    }
                    if (typeof(WindowDataQueryBase).IsAssignableFrom(GetType()))
                    {
                        name = "QR@" + MenuItemConfig.Name;
                        pagedDataType = RangeConditionPagedData.DataQuery;
                    }
                    ajf.Grid.CalculateRangeBounds(name, pagedDataType, pagedData.ListItemType, fields, findParameters, actionApply, ServiceExceptionHandler);
                    command.Processed = true;
                    break;
                case "CtrlAdvancedPasteOperation":

                    string jsonToPaste = ((object[])command.Params)[0] as string;
                    if (!string.IsNullOrEmpty(jsonToPaste))
                    {
                        // Kept in a local so that the null check and the post use the same manager
                        // even if the field changes later.
                        var currentUIManager = this.mUIManager;
                        if (currentUIManager != null)
                        {
                            // The paste runs later on the UI manager's context with the manager as
                            // state, and is dropped if CancellationToken is cancelled first.
                            currentUIManager.SafePost((uiManagerState) =>
                            {
                                ExecuteAdvancedPasteOperation(uiManagerState, jsonToPaste);
                            }, currentUIManager, CancellationToken);
                        }
                    }
                    command.Processed = true;
                    break;
                case "Ctrl_ShowBusyIndicator":
                    SetBusyIndicator(-1);
                    command.Processed = true;
                    return null;
                case "Ctrl_HideBusyIndicator":
                    UnsetBusyIndicator();
                    command.Processed = true;
                    return null;
                case "CtrlShowModal":
                    // The whole command is posted as state; OnShowModal reads its params on the UI
                    // manager's context.
                    mUIManager.SafePost(OnShowModal, command, CancellationToken);
                    command.Processed = true;
                    return null;
                case "CtrlGetHttpAppServerUrl":
                    command.Processed = true;
                    return serviceClient.Image.GetHttpAppServerUrl();
                case "Ctrl_QuickInsertValue":
                    // Processed is set before the work is queued, because the insert's outcome
                    // goes out as a separate command and is not this method's return value.
                    command.Processed = true;
                    // Created here on the calling thread, before the work item starts, and reused
                    // for both the success and the failure result.
                    ClientCommand quickInsertClientCommand = CreateClientCommand();


                    // The command's params array is passed as work item state: [dataItemName,
                    // List<DataParameter>].
                    ThreadPoolHelper.QueueUserWorkItem(
                        (p) =>
                        {
                            object[] values = (object[])p;
                            string dataItemName = (string)values[0];
                            List<DataParameter> param = (List<DataParameter>)values[1];
                            ClientCommand opRes = null;
                            try
                            {
                                ESResult insResult;

                                object retval = serviceClient.Controls.ESQuickInsertValue(dataItemName, param, out insResult);
                                // The status maps to the result aspect: ERROR gives Error, WARNING
                                // gives Warning, and any other status gives Ok. The service's
                                // result, item name and params go along in each case.
                                if (insResult.ProcessStatus == StatusCode.ERROR)
                                {
                                    opRes = new ClientCommand { Key = "CtrlQuickInsertResult", Priority = CommandPriority.Medium, Aspect = OperationAspect.Error, Params = new object[] { insResult.Result, dataItemName, param } };
                                }
                                else
                                {
                                    if (insResult.ProcessStatus == StatusCode.WARNING)
                                    {
                                        opRes = new ClientCommand { Key = "CtrlQuickInsertResult", Priority = CommandPriority.Medium, Aspect = OperationAspect.Warning, Params = new object[] { insResult.Result, dataItemName, param } };
                                    }
                                    else
                                        opRes = new ClientCommand { Key = "CtrlQuickInsertResult", Priority = CommandPriority.Medium, Aspect = OperationAspect.Ok, Params = new object[] { insResult.Result, dataItemName, param } };
                                }

                                // The value the insert returned travels with the result command so
                                // that the receiver can use the new value.
                                quickInsertClientCommand.Process(opRes, retval);


                            }
                            catch (Exception ex)
                            {
                                // Exceptions get the reverse of what their type suggests: a
                                // WindowBaseException is sent as Exception and any other as Error,
                                // with the exception itself in the params and null as the value.
                                if ((ex as WindowBaseException) == null)
                                {
                                    opRes = new ClientCommand { Key = "CtrlQuickInsertResult", Aspect = OperationAspect.Error, Params = new object[] { ex, dataItemName, param } };
                                }
                                else
                                {
                                    opRes = new ClientCommand { Key = "CtrlQuickInsertResult", Aspect = OperationAspect.Exception, Params = new object[] { ex, dataItemName, param } };
                                }
                                quickInsertClientCommand.Process(opRes, null);
                            }
                        }, CancellationToken, (object[])command.Params);

                    return null;
            }

            return null;
        }


        private ClientCommand CreateClientCommand()
        {
            // ClientCommand's constructor that takes the invoker is not public, so reflection
            // creates the instance with an invoker built for this window.
            UICommandInvoker invoker = UICommandInvokerFactory.Create(this);
            return (ClientCommand)System.Activator.CreateInstance(
                typeof(ClientCommand),
                System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic,
                null,
                new object[] { invoker },
                System.Globalization.CultureInfo.CurrentCulture);
        }


        /// <summary>
        /// Message of the WindowBaseException thrown when a widget fails to follow the current item.
        /// </summary>
        private const string APPLICATION_ERROR_WID_NOT_UPD_TEXT = "Impossibile aggiornare il widget con l'elemento corrente";

        /// <summary>
        /// Writes the table to the Excel file chosen in the column selector, with the grid's
        /// columns, enum texts and title, then clears the busy indicator raised before the selector
        /// opened. No file name or no table means nothing to export.
        /// </summary>
        private void ExportExcelData(DataTable table, ColumnDefinitions columnDefinitions, string fileName, Dictionary<string, List<EnumEntry>> enumDefinitions, string title, DataParameters filters)
        {
            try
            {
                if (table == null || string.IsNullOrEmpty(fileName))
                    return;

                // The table is already in memory, so all its rows are written (no row limit: the
                // engine would otherwise drop rows from the caller's table).
                Pellarex.EstroAF.Engines.ExcelExportResult package = new Pellarex.EstroAF.Engines.ExcelExportEngine().CreatePackageExcelDataQuery(
                    title, table, ColumnDefinitionBuilder.ToXml(columnDefinitions), enumDefinitions, 0, Pellarex.EstroAF.Engines.ExcelExportEngine.STANDARD_TEMPLATE);
                // An empty package means nothing was produced; the caller's file is not created,
                // and finally still clears the busy indicator.
                if (package.IsEmpty)
                    return;

                // The engine writes to its own file; that file is copied over any file at the
                // chosen path and then deleted.
                System.IO.File.Copy(package.FileName, fileName, true);
                System.IO.File.Delete(package.FileName);
            }
            catch (Exception ex)
            {
                // Export errors are shown in an external window here and not passed on, so the
                // column selector's callback doesn't see them.
                ShowUserMessage(ex, null, DialogWindowMode.OnlyExternal);
            }
            finally
            {
                // Runs on every path, including the early returns, so the indicator raised by
                // CtrlGetExportedGridFile is always cleared once the export is called.
                UnsetBusyIndicator();
            }
        }

        /// <summary>
        /// Runs on the UI manager's context with the whole "CtrlShowModal" command as state.
        /// Params: [itemName, inputEntity, clientParam, serverParam, isReadonly, resultCallback].
        /// </summary>
        private void OnShowModal(object state)
        {
            object[] modalParams = ((IUICommand)state).Params;
            Action<object> resultCallback = modalParams[5] as Action<object>;
            // The fifth modal argument is null, and modalParams[4] is unboxed straight to bool, so
            // it must be a boolean. Errors go to ServiceExceptionHandler.
            ShowModalAsync(modalParams[0] as string, modalParams[1] as AbstractModalEntity, modalParams[2], modalParams[3] as GenericParamEntity, null, (bool)modalParams[4], (modalResult) =>
            {
                if (resultCallback != null)
                    resultCallback(modalResult);
            }, ServiceExceptionHandler);
        }

        /// <summary>
        /// Runs on the UI manager's context (the state is the manager itself) and hands the
        /// clipboard JSON to its paste handling.
        /// </summary>
        private void ExecuteAdvancedPasteOperation(object uiManagerState, string json)
        {
            ((Pellarex.EstroAF.Core.IUIManager)uiManagerState).Paste(json);
        }

        /// <summary>
        /// Sends a command to a UI element that receives commands. Elements that don't receive
        /// commands ignore it, and null is returned.
        /// </summary>
        private object RunCommand(FrameworkElement target, IUICommand command)
        {
            // The receiver's result is returned unchanged; the detail cancel case ignores it.
            IUICommandReceiver receiver = target as IUICommandReceiver;
            return receiver != null ? receiver.Execute(command) : null;
        }

        /// <summary>
        /// Matches the Action&lt;Exception&gt; shape that the column selector's Init expects for
        /// showing its errors.
        /// </summary>
        private void ShowExceptionInExternalWindow(Exception ex)
        {
            ShowUserMessage(ex);
        }
        /// <summary>
        /// Returns null unless overridden; the conditional formatting editor then opens without
        /// saved conditions.
        /// </summary>
        internal virtual List<UserFormatCondition> GetUserFormatConditions()
        {
            return null;
        }
        /// <summary>
        /// Does nothing unless a derived window overrides it to keep the conditions.
        /// </summary>
        internal virtual void SetUserFormatConditions(List<UserFormatCondition> condition)
        {
        }


        /// <summary>
        /// Builds the parameter set for the shared save with UserName left null; the target users
        /// come in the name list instead. The UpdateConfig delegate lets the save update this
        /// window's configuration.
        /// </summary>
        private void SaveGridCustomDefinition(IListBinding designUIControl, IListBinding uiControl, bool openDetailInModalWindow, List<string> userNameList,Action saveCallback, Action<Exception> saveExceptionCallback)
        {
            try
            {

                GridCustomDefinitionParameters parameters = new GridCustomDefinitionParameters()
                {
                    ItemName = mMenuItemConfig.Name,
                    PropertyPath = uiControl.PropertyPath,
                    UserName = null,
                    DesignUIControl = designUIControl,
                    UIControl = uiControl,
                    OpenDetailInModalWindow = openDetailInModalWindow,
                    SaveCallback = saveCallback,
                    SaveExceptionCallback = saveExceptionCallback,
                    XamlColumnDefitions = uiControl.GetXamlColumnDefinitionWithAdvancedColumn(GetOverrideGridsAdvancedColumns()),
                    GridServiceClient = GetAbstractServiceClient().Grid,
                    userGridDefinitions = GetUserGridDefinitions(),
                    UpdateConfigDelegate = UpdateConfig
                };
                // Errors thrown while building the parameters or starting the save go to the
                // exception callback, or to a message when no callback was given.
                SaveGridCustomDefinition(userNameList, parameters);
            }
            catch (Exception ex)
            {
                if (saveExceptionCallback != null)
                {
                    saveExceptionCallback(ex);
                }
                else
                {
                    this.ShowUserMessage(ex);
                }
            }
        }

        /// <summary>
        /// Removal targets one named user. The callback runs through SaveCallback when removal
        /// succeeds, and failures during removal are shown to the user.
        /// </summary>
        private void RemoveGridCustomDefinition(IListBinding uiControl, string userName, Action callback)
        {
            try
            {

                GridCustomDefinitionParameters parameters = new GridCustomDefinitionParameters()
                {
                    ItemName = mMenuItemConfig.Name,
                    PropertyPath = uiControl.PropertyPath,
                    UserName = userName,
                    UIControl = uiControl,
                    SaveCallback =callback,
                    SaveExceptionCallback = (ex)=> { this.ShowUserMessage(ex); },
                    GridServiceClient = GetAbstractServiceClient().Grid,
                    UpdateConfigDelegate = UpdateConfig
                };

                RemoveGridCustomDefinition(parameters);

            }
            catch (Exception ex)
            {
                this.ShowUserMessage(ex);
            }
        }

        /// <summary>
        /// Lets code outside this class clear or set the designer flag that the designer commands
        /// above maintain.
        /// </summary>
        internal void SetIsGridDesignerVisibile(bool value)
        {
            mIsGridDesignerVisibile = value;
        }

        protected override void OnErrorOccurred(bool errorOccurred)
        {
            // Only records the flag; this method does not show anything.
            mErrorOccured = errorOccurred;
        }
        /// <summary>
        /// Fills the settings that content containers receive from this window. Without a menu item
        /// config the item name is "not defined" and no manager is set.
        /// </summary>
        protected override ContainerSettings OnCreateContainerSettings()
        {
            ContainerSettings containerSettings = new ContainerSettings();
            // The token is copied only when the cancellation source exists; otherwise the settings
            // keep their default token.
            if (mCTS != null)
                containerSettings.CancellationToken = mCTS.Token;
            containerSettings.FormatInfoList = FormatInfoList;
            // True for card, active card and auto card windows and their subclasses, checked
            // against the runtime type.
            containerSettings.IsCardOrActiveCard = typeof(WindowCardBase).IsAssignableFrom(GetType()) ||
                typeof(WindowActiveCardBase).IsAssignableFrom(GetType()) || typeof(WindowAutoCard).IsAssignableFrom(GetType());
            if (mMenuItemConfig != null)
            {
                containerSettings.ItemName = mMenuItemConfig.Name;
                containerSettings.IsCustom = mMenuItemConfig.IsCustomized();
                containerSettings.Manager = mUIManager;
            }
            else
            {
                containerSettings.ItemName = "not defined";
            }
            return containerSettings;
        }
    }
}
