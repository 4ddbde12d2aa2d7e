/*
 * Turns script-side command requests into actions on the hosting window and into round trips
 * through a script service client. Execute switches on the command key and unpacks positional
 * arguments from the object array in Params. For service calls it starts the client's asynchronous
 * method and then blocks on a manual-reset wait handle until the success or failure callback
 * signals it. UI work goes through the host's dispatcher with SafeInvoke. The remaining methods
 * walk the window's element tree to reconcile control descriptors, and merge script-defined column
 * info, grid actions and row actions into the column definitions of list controls. Many commands
 * depend on the runtime type of the receiver (WindowBase, ItemWindowBase, WindowCardBase,
 * WindowReportBase); when it does not match, they return null or do nothing.
 */
using Pellarex.EstroAF.Builder;
using Pellarex.EstroAF.CommandPattern;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Designer;
using Pellarex.EstroAF.VBScript;
using Pellarex.EstroAF.WPF;
using Pellarex.EstroAF.WPF.UserControls;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Threading;
using MessageBox = System.Windows.MessageBox;

namespace Pellarex.EstroAF.WPF.Core
{
    /// <summary>
    /// La classe realizza un wrapper sui comandi nella command pattern in modo da rendere disponibile lo script
    /// E' supportata un interfaccia 
    /// Script_GetCardConfig
    ///     object OnScriptGetCardConfig()
    ///  per il supporto a Card, 
    /// Script_GetScriptControl
    /// </summary>
    public class ScriptEditorWrapper : IUICommandReceiver
    {
        /// <summary>
        /// The window or navigator this wrapper stands in front of. Each command casts it to the
        /// type it needs. Script_ShowModal also forwards commands back to its Execute.
        /// </summary>
        IUICommandReceiver mReceiver;
        /// <summary>
        /// Every server round trip in Execute goes through this client. Its success and failure
        /// callbacks are the only code that signals the wait handles Execute blocks on.
        /// </summary>
        ScriptServiceClient mScriptServiceClient;

        /// <summary>
        /// Fetched once in the constructor and only when the receiver is an IScriptEditorHost. When
        /// it is null, the console commands still dispatch, but the null-conditional calls do
        /// nothing.
        /// </summary>
        IScriptConsole mScriptConsole;
        /// <summary>
        /// Used only when the descriptor-reconciling methods dispatch to the item window's
        /// dispatcher. The other dispatched work uses the host's own CancellationToken instead.
        /// </summary>
        CancellationToken mCancellationToken = CancellationToken.None;

        /// <summary>
        /// The receiver cast once to WindowBase, used only by the busy-indicator helpers. When the
        /// receiver is not a WindowBase, both helpers do nothing.
        /// </summary>
        WindowBase mWindow;
        /// <summary>
        /// All casts here run once. A receiver that later replaces its script console will not be
        /// seen, because mScriptConsole keeps the instance read at construction.
        /// </summary>
        public ScriptEditorWrapper(IUICommandReceiver receiver, ScriptServiceClient scriptServiceClient, CancellationToken cancellationToken)
        {
            mReceiver = receiver;
            mScriptServiceClient = scriptServiceClient;
            mCancellationToken = cancellationToken;
            mWindow = receiver as WindowBase; 
            // A receiver that is not an IScriptEditorHost leaves mScriptConsole null rather than
            // failing.
            var scriptEditorHost = receiver as IScriptEditorHost;
            if (scriptEditorHost != null)
                mScriptConsole = scriptEditorHost.GetScriptConsole();
        }

        /// <summary>
        /// Returns the result for the command's key, or null. Handled paths set command.Processed
        /// to true so the caller can tell the key was recognised. Unknown keys reach the final
        /// return without touching Processed. Params is assumed to be an object[] whose positions
        /// are fixed per key. Direct casts throw InvalidCastException on a wrong type, while the
        /// "as" casts yield null.
        /// </summary>
        public object Execute(IUICommand command)
        {
            // May be null when the receiver is not an IScriptEditorHost. The console and dialog
            // cases use its Dispatcher and CancellationToken, and Script_HideTab reads its
            // UIManager.
            var scriptEditorHost = mReceiver as IScriptEditorHost;

            switch (command.Key)
            {
                #region Parte Card Script
                // Delegates to OnScriptGetCardConfig, which returns null unless the receiver is an
                // ItemWindowBase.
                case "Script_GetCardConfig":
                    command.Processed = true;
                    return OnScriptGetCardConfig();

                #region ControlDescriptor della finestra attuale
                case "Script_GetScriptControl":
                    // Params[0] is the property path to look for and Params[1] is the fallback
                    // descriptor. The fallback is returned as is when the window is not an
                    // initialised ItemWindowBase.
                    string propControl = (string)((object[])command.Params)[0];
                    ControlDescriptor cd = (ControlDescriptor)((object[])command.Params)[1];
                    // Besides returning the reconciled descriptor, the call writes it back onto
                    // the matching bound control in the window and its loaded dynamic containers.
                    cd = RecursiveSetScriptControlDescriptor(propControl, cd);
                    command.Processed = true;
                    return cd;
                #endregion

                #region ControlDescriptor dello slave1N
                case "Script_GetScriptColumn":
                    // Params[0] is a column path in the form "Slave.Property" or
                    // "Entity.Slave.Property". Params[1] is returned unchanged when no list
                    // control takes the path.
                    string propColumn = (string)((object[])command.Params)[0];
                    ControlDescriptor cdColumn = (ControlDescriptor)((object[])command.Params)[1];
                    cdColumn = RecursiveSetScriptColumnDescriptor(propColumn, cdColumn);
                    command.Processed = true;
                    return cdColumn;
                #endregion

                #region ControlDescriptor StandardSQLGrid
                case "Script_OnInitGrid":
                    // Passes no control, so script columns, grid actions and row actions are
                    // applied to every grid they name. The boolean saying whether column
                    // definitions changed is not used here.
                    RecursiveScriptOnInitGrid();
                    command.Processed = true;
                    return null;
                #endregion
                #endregion

                #region Script console
                case "Script_SqlTestResult":
                    {
                        // Params[0] is the SQL text. On failure the error is shown and null is
                        // returned. Unlike the data-table commands, this case shows no busy
                        // indicator.
                        string sqlText = (string)((object[])command.Params)[0];

                        ScriptSQLEditorResult scripSqlTestResult = null;

                        // Every service case uses this pattern. The handle starts unsignaled, and
                        // each of the two callbacks sets it. If either callback left it unset, the
                        // WaitOne below would wait indefinitely, because it has no timeout.
                        EventWaitHandle ewhScriptTestSQL = new EventWaitHandle(false, EventResetMode.ManualReset);
                        mScriptServiceClient.GetSQLEditorResultAsync(sqlText,
                        (dt) =>
                        {
                            scripSqlTestResult = dt;
                            ewhScriptTestSQL.Set();
                        },
                        (ex) =>
                        {
                            ShowUserMessage(ex, null, DialogWindowMode.OnlyExternal);
                            ewhScriptTestSQL.Set();
                        });
                        // Blocks this thread until one of the callbacks has run. After that,
                        // scripSqlTestResult holds the server's result or is still null.
                        ewhScriptTestSQL.WaitOne();
                        command.Processed = true;
                        return scripSqlTestResult;
                    }

                // Failures are not shown here. The exception is captured and rethrown after the
                // indicator is cleared, so a failed query still removes the busy indicator before
                // the script sees the StopCallingThreadException.
                case "Script_GetDataTable":
                    {
                        string selectText = (string)((object[])command.Params)[0];

                        DataTable dtResult = null;
                        Exception dtEx = null;
                        // The default of -1 milliseconds is passed on unchanged to the window's
                        // CallSetBusyIndicator.
                        SetBusyIndicator();
                        EventWaitHandle ewhScriptGetDataTable = new EventWaitHandle(false, EventResetMode.ManualReset);
                        mScriptServiceClient.GetDataTableAsync(selectText,
                        (dt) =>
                        {
                            dtResult = dt;
                            ewhScriptGetDataTable.Set();
                        },
                        (ex) =>
                        {
                            dtEx = ex;
                            ewhScriptGetDataTable.Set();
                        });
                        ewhScriptGetDataTable.WaitOne();
                        UnsetBusyIndicator();
                        // Wraps the captured exception. Processed is not set on this path, because
                        // the throw happens before it.
                        if (dtEx != null)
                            throw new StopCallingThreadException(dtEx);
                        command.Processed = true;
                        return dtResult;
                    }

                case "Script_GetDataTableWithParameters":
                    {
                        string selectText = (string)((object[])command.Params)[0];
                        // Params[1] carries the query parameters and goes to the client unchanged.
                        // The error handling matches Script_GetDataTable.
                        DataParameters parameter = (DataParameters)((object[])command.Params)[1];

                        DataTable dtResultDTWP = null;
                        Exception dtExDTWP = null;
                        SetBusyIndicator();
                        EventWaitHandle ewhScriptGetDataTableDTWP = new EventWaitHandle(false, EventResetMode.ManualReset);
                        mScriptServiceClient.GetDataTableWithParametersAsync(selectText, parameter,
                        (dtDTWP) =>
                        {
                            dtResultDTWP = dtDTWP;
                            ewhScriptGetDataTableDTWP.Set();
                        },
                        (ex) =>
                        {
                            dtExDTWP = ex;
                            ewhScriptGetDataTableDTWP.Set();
                        });
                        ewhScriptGetDataTableDTWP.WaitOne();
                        UnsetBusyIndicator();
                        if (dtExDTWP != null)
                            throw new StopCallingThreadException(dtExDTWP);
                        command.Processed = true;
                        return dtResultDTWP;
                    }

                case "Script_UpdateDataTable":
                    {
                        // Params[0] is the table to save and Params[1] is the target table name.
                        // Errors the server reports in its MessageList are only shown and do not
                        // throw. Only a failed call raises StopCallingThreadException. The result
                        // is null in both cases.
                        DataTable dt = (DataTable)((object[])command.Params)[0];
                        string tableName = (string)((object[])command.Params)[1];

                        Exception updDtEx = null;
                        SetBusyIndicator();
                        EventWaitHandle ewhScriptUpdDataTable = new EventWaitHandle(false, EventResetMode.ManualReset);
                        mScriptServiceClient.UpdateDataTableAsync(dt, tableName,
                        (r) =>
                        {
                            // A server-side validation error still releases the wait and lets the
                            // command complete normally.
                            if (r.MessageList.HasErrors)
                            {
                                ShowUserMessage(new TextItem("UpdateDataTable"), r.MessageList);
                            }
                            ewhScriptUpdDataTable.Set();
                        },
                        (ex) =>
                        {
                            updDtEx = ex;
                            ewhScriptUpdDataTable.Set();
                        });
                        ewhScriptUpdDataTable.WaitOne();
                        UnsetBusyIndicator();
                        if (updDtEx != null)
                            throw new StopCallingThreadException(updDtEx);
                        command.Processed = true;
                        return null;
                    }

                case "Script_ExecuteSP":
                    {
                        // Params[0] is the procedure name and Params[1] its parameters. The
                        // returned table comes from the "SPResult" entry of the result data, and
                        // only when the server reported no errors. Otherwise the messages are
                        // shown and null is returned.
                        string spName = (string)((object[])command.Params)[0];
                        DataParameters parameter = (DataParameters)((object[])command.Params)[1];

                        DataTable dtExecuteSP = null;
                        Exception exSpEx = null;
                        SetBusyIndicator();
                        EventWaitHandle ewhScriptExecuteSp = new EventWaitHandle(false, EventResetMode.ManualReset);
                        mScriptServiceClient.ExecuteSPAsync(spName, parameter,
                        (r) =>
                        {
                            if (r.MessageList.HasErrors)
                            {
                                ShowUserMessage(new TextItem("ExecuteSp"), r.MessageList);
                            }
                            else
                            {
                                dtExecuteSP = r.Data.Get<DataTable>("SPResult");
                            }
                            ewhScriptExecuteSp.Set();
                        },
                        (ex) =>
                        {
                            exSpEx = ex;
                            ewhScriptExecuteSp.Set();
                        });
                        ewhScriptExecuteSp.WaitOne();
                        UnsetBusyIndicator();
                        if (exSpEx != null)
                            throw new StopCallingThreadException(exSpEx);
                        command.Processed = true;
                        return dtExecuteSP;
                    }

                case "Script_ExecuteCommand":
                    {
                        // Params[0] is the command text and Params[1] its parameters. No data
                        // comes back: server errors are shown, a failed call throws after the busy
                        // indicator is cleared, and the command itself returns null.
                        string commandText = (string)((object[])command.Params)[0];
                        DataParameters parameter = (DataParameters)((object[])command.Params)[1];

                        Exception ecEx = null;
                        // Here the wait handle is created before the indicator is set. Either
                        // order works, because nothing can signal the handle until the client call
                        // starts.
                        EventWaitHandle ewhScriptExecuteCommand = new EventWaitHandle(false, EventResetMode.ManualReset);
                        SetBusyIndicator();
                        mScriptServiceClient.ExecuteCommandAsync(commandText, parameter,
                        (r) =>
                        {
                            if (r.MessageList.HasErrors)
                            {
                                ShowUserMessage(new TextItem("ExecuteCommand"), r.MessageList);
                            }
                            ewhScriptExecuteCommand.Set();
                        },
                        (ex) =>
                        {
                            ecEx = ex;
                            ewhScriptExecuteCommand.Set();
                        });
                        ewhScriptExecuteCommand.WaitOne();
                        UnsetBusyIndicator();
                        if (ecEx != null)
                            throw new StopCallingThreadException(ecEx);
                        command.Processed = true;
                        return null;
                    }
                case "Script_ReadViewNames":
                    {
                        EventWaitHandle ewhScriptReadViewNamesCommand = new EventWaitHandle(false, EventResetMode.ManualReset);

                        // Starts as an empty list, so a failed call returns an empty list rather
                        // than null. On success the server's list replaces it.
                        List<ViewNameEntity> allViewNames = new List<ViewNameEntity>();

                        mScriptServiceClient.ReadViewNamesAsync(
                        (list) =>
                        {
                            allViewNames = list;
                            ewhScriptReadViewNamesCommand.Set();
                        },
                        (ex) =>
                        {
                            ShowUserMessage(ex, null, DialogWindowMode.OnlyExternal);
                            ewhScriptReadViewNamesCommand.Set();
                        });
                        ewhScriptReadViewNamesCommand.WaitOne();

                        command.Processed = true;
                        return allViewNames;
                    }

                case "Script_UpdateViewNames":
                    {
                        EventWaitHandle ewhScriptUpdateViewNamesCommand = new EventWaitHandle(false, EventResetMode.ManualReset);

                        // The "as" cast turns a wrong type into null. A null or empty list skips
                        // the server call, and a fresh empty ResultEntity is returned.
                        var updateList = ((object[])command.Params)[0] as List<ViewNameEntity>;

                        ResultEntity updViewNamesResult = new ResultEntity();
                        if (updateList != null && updateList.Count > 0)
                        {
                            mScriptServiceClient.UpdateViewNamesAsync(updateList,
                             (r) =>
                             {
                                 updViewNamesResult = r;
                                 ewhScriptUpdateViewNamesCommand.Set();
                             },
                             (ex) =>
                             {
                                 ShowUserMessage(ex, null, DialogWindowMode.OnlyExternal);
                                 // The failure callback writes into the pre-created result, so the
                                 // returned ResultEntity carries a NoClose entry set to true
                                 // whenever the update call fails.
                                 updViewNamesResult.Data.Add("NoClose", true);
                                 ewhScriptUpdateViewNamesCommand.Set();
                             });
                            ewhScriptUpdateViewNamesCommand.WaitOne();
                        }
                        command.Processed = true;
                        return updViewNamesResult;
                    }

                case "Script_GetStandardSQLView":
                    {
                        var leftSegment = ((object[])command.Params)[0] as string;
                        var targetEntityName = ((object[])command.Params)[1] as string;
                        string getStdSqlResult = null;

                        // Both arguments must be non-empty. Otherwise no call is made and null is
                        // returned. With them, the "StandardSQL" string is read from the result
                        // data only when the server reported no errors.
                        if (!string.IsNullOrEmpty(leftSegment) && !string.IsNullOrEmpty(targetEntityName))
                        {
                            EventWaitHandle ewhScriptGetStandardSQLView = new EventWaitHandle(false, EventResetMode.ManualReset);
                            mScriptServiceClient.GetViewNameStandardSQLAsync(leftSegment, targetEntityName,
                             (r) =>
                             {
                                 if (r.MessageList.HasErrors)
                                 {
                                     ShowUserMessage(new TextItem("Recupero dati fallito"), r.MessageList);
                                 }
                                 else
                                 {
                                     getStdSqlResult = r.Data.Get<string>("StandardSQL");
                                 }
                                 ewhScriptGetStandardSQLView.Set();
                             },
                             (ex) =>
                             {
                                 ShowUserMessage(ex, null, DialogWindowMode.OnlyExternal);
                                 getStdSqlResult = null;
                                 ewhScriptGetStandardSQLView.Set();
                             });
                            ewhScriptGetStandardSQLView.WaitOne();
                        }

                        command.Processed = true;
                        return getStdSqlResult;
                    }


                case "Script_ReadEnumNames":
                    {
                        EventWaitHandle ewhScriptReadEnumNamesCommand = new EventWaitHandle(false, EventResetMode.ManualReset);

                        // Same contract as Script_ReadViewNames: the result is an empty list on
                        // failure, otherwise the server's list.
                        List<EnumEntity> allEnumNames = new List<EnumEntity>();

                        mScriptServiceClient.ReadEnumNamesAsync(
                        (list) =>
                        {
                            allEnumNames = list;
                            ewhScriptReadEnumNamesCommand.Set();
                        },
                        (ex) =>
                        {
                            ShowUserMessage(ex, null, DialogWindowMode.OnlyExternal);
                            ewhScriptReadEnumNamesCommand.Set();
                        });
                        ewhScriptReadEnumNamesCommand.WaitOne();

                        command.Processed = true;
                        return allEnumNames;
                    }

                case "Script_UpdateEnumNames":
                    {

                        // A direct cast, unlike the view-name variant. A failed call shows the
                        // error and returns the empty ResultEntity created below, with no NoClose
                        // marker.
                        var updateList = (List<EnumEntity>)((object[])command.Params)[0];

                        ResultEntity updEnumResult = new ResultEntity();

                        if (updateList != null && updateList.Count > 0)
                        {
                            EventWaitHandle ewhScriptUpdateEnumNamesCommand = new EventWaitHandle(false, EventResetMode.ManualReset);

                            mScriptServiceClient.UpdateEnumNamesAsync(updateList,
                             (r) =>
                             {
                                 updEnumResult = r;
                                 ewhScriptUpdateEnumNamesCommand.Set();
                             },
                             (ex) =>
                             {
                                 ShowUserMessage(ex, null, DialogWindowMode.OnlyExternal);
                                 ewhScriptUpdateEnumNamesCommand.Set();
                             }
                            );
                            ewhScriptUpdateEnumNamesCommand.WaitOne();
                        }
                        command.Processed = true;
                        return updEnumResult;
                    }

                case "Script_OnInitRibbon":
                    {
                        // Adds ribbon commands built from the UI manager's script menu info. It
                        // returns null whether or not anything was added.
                        ScriptOnInitRibbon();
                        command.Processed = true;
                        return null;
                    }

                case "Script_ReadSlave1NSource":
                    {
                        // Params[0] names the source to read. The result is the server's entity,
                        // or null after a failure has been shown.
                        var readSlave1NSource = ((object[])command.Params)[0] as string;
                        ScriptAutoSlave1NEntity slave1NReadSourceEntity = null;

                        EventWaitHandle ewhScriptReadSourceCommand = new EventWaitHandle(false, EventResetMode.ManualReset);

                        mScriptServiceClient.ReadSlaveSourceAsync(readSlave1NSource, (r) =>
                        {
                            slave1NReadSourceEntity = r;
                            ewhScriptReadSourceCommand.Set();
                        }, (ex) =>
                        {
                            ShowUserMessage(ex, null, DialogWindowMode.OnlyExternal);
                            ewhScriptReadSourceCommand.Set();
                        });
                        ewhScriptReadSourceCommand.WaitOne();

                        command.Processed = true;
                        return slave1NReadSourceEntity;
                    }

                case "Script_UpdateSlave1NSource":
                    {
                        ResultEntity resUpdateSlave1NSource = new ResultEntity();

                        // The entity is passed to the client without a null check, and no call is
                        // skipped. After a failure the empty ResultEntity created above is
                        // returned.
                        var scriptAutoSlave1N = ((object[])command.Params)[0] as ScriptAutoSlave1NEntity;

                        EventWaitHandle ewhScriptUpdateSourceCommand = new EventWaitHandle(false, EventResetMode.ManualReset);

                        mScriptServiceClient.UpdateSlaveSourceAsync(scriptAutoSlave1N
                             , (r) =>
                             {
                                 resUpdateSlave1NSource = r;
                                 ewhScriptUpdateSourceCommand.Set();
                             },
                             (ex) =>
                             {
                                 ShowUserMessage(ex, null, DialogWindowMode.OnlyExternal);
                                 ewhScriptUpdateSourceCommand.Set();
                             }
                        );
                        ewhScriptUpdateSourceCommand.WaitOne();

                        command.Processed = true;
                        return resUpdateSlave1NSource;
                    }

                case "Script_CardServiceRead":
                    {
                        // Starts empty, so a failed read yields an empty list.
                        List<CardItemEntity> resScriptCardList = new List<CardItemEntity>();
                        EventWaitHandle ewhScriptCardServiceRead = new EventWaitHandle(false, EventResetMode.ManualReset);
                        mScriptServiceClient.ReadCardListAsync(
                            (r) =>
                            {
                                resScriptCardList = r;
                                ewhScriptCardServiceRead.Set();
                            },
                            (ex) =>
                            {
                                ShowUserMessage(ex, null, DialogWindowMode.OnlyExternal);
                                ewhScriptCardServiceRead.Set();
                            }
                        );
                        ewhScriptCardServiceRead.WaitOne();
                        command.Processed = true;
                        return resScriptCardList;
                    }

                case "Script_ConsoleWrite":
                    {
                        // Params[0] is written with a newline appended. Unlike the other console
                        // cases, Processed is set inside the dispatched delegate rather than after
                        // SafeInvoke.
                        scriptEditorHost.Dispatcher.SafeInvoke(() =>
                        {
                            mScriptConsole?.Write((string)((object[])command.Params)[0] + Environment.NewLine);
                            command.Processed = true;
                        }, scriptEditorHost.CancellationToken);

                    }
                    return null;

                case "Script_ConsoleAssert":
                    {
                        // Params[0] is the asserted condition and Params[1] the message. Both are
                        // read on the calling thread before dispatch, so the delegate only
                        // captures the values.
                        var cnsAssertExp = (bool)((object[])command.Params)[0];
                        var cnsAssertMessage = (string)((object[])command.Params)[1];

                        scriptEditorHost.Dispatcher.SafeInvoke(() =>
                        {
                            mScriptConsole?.Assert(cnsAssertExp, cnsAssertMessage);
                        }, scriptEditorHost.CancellationToken);
                    }
                    command.Processed = true;
                    return null;

                case "Script_ConsoleClear":
                    {
                        // The console calls are marshalled to the host dispatcher because the
                        // console is a UI element.
                        scriptEditorHost.Dispatcher.SafeInvoke(() =>
                        {
                            mScriptConsole?.Clear();
                        }, scriptEditorHost.CancellationToken);

                    }
                    command.Processed = true;
                    return null;

                case "Script_ConsoleTime":
                    {
                        // Time and TimeEnd form a pair on the same console instance. Any timing
                        // state lives in the console, not in this wrapper.
                        scriptEditorHost.Dispatcher.SafeInvoke(() =>
                        {
                            mScriptConsole?.Time();
                        }, scriptEditorHost.CancellationToken);
                    }
                    command.Processed = true;
                    return null;

                case "Script_ConsoleTimeEnd":
                    {
                        scriptEditorHost.Dispatcher.SafeInvoke(() =>
                        {
                            mScriptConsole?.TimeEnd();
                        }, scriptEditorHost.CancellationToken);
                    }
                    command.Processed = true;
                    return null;
                #endregion

                #region altro

                case "Script_GetMenuItemConfig":
                    command.Processed = true;
                    // Null when the receiver is not a WindowBase.
                    return (mReceiver as WindowBase)?.MenuItemConfig;

                case "Script_SaveAsDialog":
                    {
                        // Params[0] is the initial path and Params[1] the filter. A null path
                        // falls back to the "LastDialogPath" value held in UserContext.Current.
                        // The dialog is owned by the receiver window, and its result is what
                        // SafeInvoke returns.
                        var scriptSaveAsDialogPath = ((object[])command.Params)[0] as string;
                        var scriptSaveAsDialogFilter = ((object[])command.Params)[1] as string;
                        return scriptEditorHost.Dispatcher.SafeInvoke(() =>
                        {
                            var scriptEditorResult = WindowUtility.SaveFileDialog(
                                mReceiver as WindowBase,
                                scriptSaveAsDialogPath ?? (string)UserContext.Current.GetData("LastDialogPath"), 
                                scriptSaveAsDialogFilter
                            );
                            command.Processed = true;
                            return scriptEditorResult;
                        }, scriptEditorHost.CancellationToken);
                    }

                case "Script_OpenFileDialog":
                    {
                        // Same path fallback as the save dialog, but no owner window is passed.
                        // Processed is set both before and inside the dispatched delegate.
                        var scriptOpenFileDialogPath = ((object[])command.Params)[0] as string;
                        var scriptOpenFileDialogFilter = ((object[])command.Params)[1] as string;
                        command.Processed = true;
                        return scriptEditorHost.Dispatcher.SafeInvoke(() =>
                        {
                            var outPath = WindowUtility.OpenFileDialog(scriptOpenFileDialogPath ?? (string)UserContext.Current.GetData("LastDialogPath"),
                               scriptOpenFileDialogFilter);
                            command.Processed = true;
                            return outPath;
                        }, scriptEditorHost.CancellationToken);
                    }

                case "Script_ReadModalItems":
                    {
                        // Starts empty, so a failed read returns an empty list.
                        var resScriptModalList = new List<MenuItemEntity>();
                        var ewhScriptModalServiceRead = new EventWaitHandle(false, EventResetMode.ManualReset);
                        mScriptServiceClient.ReadModalItemsAsync(
                            (r) =>
                            {
                                resScriptModalList = r;
                                ewhScriptModalServiceRead.Set();
                            },
                            (ex) =>
                            {
                                ShowUserMessage(ex, null, DialogWindowMode.OnlyExternal);
                                ewhScriptModalServiceRead.Set();
                            }
                        );
                        ewhScriptModalServiceRead.WaitOne();
                        command.Processed = true;
                        return resScriptModalList;
                    }

                case "Script_UpdateModalItem":
                    {
                        // A null item skips the server call and returns an empty ResultEntity.
                        // After a failed call the same empty result is returned.
                        var modalItem = (MenuItemEntity)((object[])command.Params)[0];
                        var modalItemsResult = new ResultEntity();

                        if (modalItem != null)
                        {
                            EventWaitHandle ewhScriptUpdateModalItemCommand = new EventWaitHandle(false, EventResetMode.ManualReset);

                            mScriptServiceClient.UpdateModalItemAsync(modalItem,
                             (r) =>
                             {
                                 modalItemsResult = r;
                                 ewhScriptUpdateModalItemCommand.Set();
                             },
                             (ex) =>
                             {
                                 ShowUserMessage(ex, null, DialogWindowMode.OnlyExternal);
                                 ewhScriptUpdateModalItemCommand.Set();
                             }
                            );
                            ewhScriptUpdateModalItemCommand.WaitOne();
                        }
                        command.Processed = true;
                        return modalItemsResult;
                    }

                case "Script_ShowModal":
                    {
                        // A non-empty Params[0] renames the key to "ShowModalAndScriptEditor" and
                        // hands the same command object to the receiver. The rename stays visible
                        // to the caller, and Processed is left to the receiver. An empty or
                        // non-string Params[0] just marks the command processed.
                        if (!string.IsNullOrEmpty(((object[])command.Params)[0] as string))
                        {
                            command.Key = "ShowModalAndScriptEditor";
                            return mReceiver.Execute(command);
                        }
                        command.Processed = true;
                        return null;
                    }

                case "Script_GetCardStatus":
                    command.Processed = true;
                    // Returns the card window's status, or CardStatus.Invalid for any other
                    // receiver.
                    return GetCardStatus();

                case "Script_SetCardStatus":
                    // Params[0] is the status as an int. Params[1] is an optional MessageList,
                    // read only when the array has a second element.
                    int cardStatus = (int)((object[])command.Params)[0];
                    MessageList messageList = ((object[])command.Params).Length > 1 ? (MessageList)((object[])command.Params)[1] : null;
                    // The status is applied first. The error messages are then shown only when the
                    // list has errors and the receiver is an ItemWindowBase.
                    SetCardStatus(cardStatus);
                    if (messageList?.HasErrors == true)
                    {
                        (mReceiver as ItemWindowBase)?.ShowUserMessage(new TextItem("Non è possibile continuare", -1), messageList);
                    }
                    command.Processed = true;
                    return null;

                case "Script_DBStructureInfoService_GetTables":
                    {
                        // Stays null on a server error or a failed call. On success it is set to
                        // the "TableList" entry of the result data.
                        List<string> tableListDBStructInfo = null;
                        EventWaitHandle ewhReadDBStrunctInfoGetTables = new EventWaitHandle(false, EventResetMode.ManualReset);
                        mScriptServiceClient.ReadDBStrunctInfoGetTablesAsync(
                            (x) =>
                            {
                                if (x.MessageList.HasErrors)
                                {
                                    ShowUserMessage(new TextItem("Recupero elenco tabelle fallito"), x.MessageList);
                                }
                                else
                                {
                                    List<string> resultTableList = x.Data.Get<List<string>>("TableList");
                                    tableListDBStructInfo = resultTableList;
                                }
                                ewhReadDBStrunctInfoGetTables.Set();
                            },
                            (ex) =>
                            {
                                tableListDBStructInfo = null;
                                ShowUserMessage(ex, null, DialogWindowMode.OnlyExternal);
                                ewhReadDBStrunctInfoGetTables.Set();
                            }
                        );
                        ewhReadDBStrunctInfoGetTables.WaitOne();
                        command.Processed = true;
                        return tableListDBStructInfo;
                    }
                case "Script_DBStructureInfoService_GetColumn":
                    {
                        List<FieldColumnInfo> columnListDBStructInfo = null;
                        // Params[0] names the table whose columns are read. The result is the
                        // "ColumnList" entry, or null after a server error or a failed call.
                        var outerName = (string)((object[])command.Params)[0];
                        EventWaitHandle ewhReadDBStrunctInfoGetColumns = new EventWaitHandle(false, EventResetMode.ManualReset);
                        mScriptServiceClient.ReadDBStrunctInfoGetColumnsAsync(
                            outerName,
                            (x) =>
                            {
                                if (x.MessageList.HasErrors)
                                {
                                    ShowUserMessage(new TextItem("Recupero elenco colonne fallito"), x.MessageList);
                                }
                                else
                                {
                                    List<FieldColumnInfo> resultColumnList = x.Data.Get<List<FieldColumnInfo>>("ColumnList");
                                    columnListDBStructInfo = resultColumnList;
                                }
                                ewhReadDBStrunctInfoGetColumns.Set();
                            },
                            (ex) =>
                            {
                                columnListDBStructInfo = null;
                                ShowUserMessage(ex, null, DialogWindowMode.OnlyExternal);
                                ewhReadDBStrunctInfoGetColumns.Set();
                            }
                        );
                        ewhReadDBStrunctInfoGetColumns.WaitOne();
                        command.Processed = true;
                        return columnListDBStructInfo;
                    }

                case "Script_HideTab":
                    {
                        // Params[0] is the group label and Params[1] the flag. Report windows get
                        // the label and flag passed to HideTab. For other windows, true removes
                        // the label from HiddenContainers and false adds it. Nothing happens
                        // unless the host has a UIManager, even for report windows.
                        string lblGruppo = (string)((object[])command.Params)[0];
                        bool isSet = (bool)((object[])command.Params)[1];
                        if (scriptEditorHost?.UIManager != null)
                        {
                            var reportWindow = mReceiver as WindowReportBase;
                            if (reportWindow != null)
                                reportWindow.HideTab(lblGruppo, isSet);
                            else if (isSet)
                                scriptEditorHost.UIManager.DynamicContainers.HiddenContainers.Remove(lblGruppo);
                            else
                                scriptEditorHost.UIManager.DynamicContainers.HiddenContainers.Add(lblGruppo);
                        }
                        command.Processed = true;
                        return null;
                    }

                case "Script_ReportSourcesUpdated":
                    (mReceiver as WindowReportBase)?.RefreshReportSourceList();
                    command.Processed = true;
                    return null;

                case "Script_ReadModulesVBScript":
                    {
                        // Starts empty, so a failed read returns an empty list.
                        var moduleVbscriptEntityList = new List<ModuleVBScriptEntity>();
                        EventWaitHandle ewhScriptReadModulesVBScript = new EventWaitHandle(false, EventResetMode.ManualReset);
                        mScriptServiceClient.ReadModulesVBScriptAsync(
                            (r) =>
                            {
                                moduleVbscriptEntityList = r;
                                ewhScriptReadModulesVBScript.Set();
                            },
                            (ex) =>
                            {
                                ShowUserMessage(ex, null, DialogWindowMode.OnlyExternal);
                                ewhScriptReadModulesVBScript.Set();
                            }
                        );
                        ewhScriptReadModulesVBScript.WaitOne();
                        command.Processed = true;
                        return moduleVbscriptEntityList;
                    }
                case "Script_ReadModulesVBScriptBody":
                    {
                        // Starts as string.Empty, so a failed read returns an empty string rather
                        // than null.
                        string moduleVBScriptBody = string.Empty;
                        var moduleVBScriptEntityName = ((object[])command.Params)[0] as string;
                        EventWaitHandle ewhScriptReadModulesVBScriptBody = new EventWaitHandle(false, EventResetMode.ManualReset);
                        mScriptServiceClient.ReadModulesVBScriptBodyAsync(moduleVBScriptEntityName,
                            (r) =>
                            {
                                moduleVBScriptBody = r;
                                ewhScriptReadModulesVBScriptBody.Set();
                            },
                            (ex) =>
                            {
                                ShowUserMessage(ex, null, DialogWindowMode.OnlyExternal);
                                ewhScriptReadModulesVBScriptBody.Set();
                            }
                        );
                        ewhScriptReadModulesVBScriptBody.WaitOne();
                        command.Processed = true;
                        return moduleVBScriptBody;
                    }
                case "Script_SaveModulesVBScript":
                    {
                        // After the server accepts the module, the local module file is mirrored:
                        // deleted when the entity's State is Deleted, otherwise saved with its
                        // Body. If the server call itself fails, the result stays null.
                        var moduleVBScriptEntity = (ModuleVBScriptEntity)((object[])command.Params)[0];
                        var ewhModuleVBScriptEntity = new EventWaitHandle(false, EventResetMode.ManualReset);
                        ResultEntity updateModuleEntityResult = null;
                        mScriptServiceClient.UpdateModuleVBScriptAsync(moduleVBScriptEntity,
                          (r) =>
                          {
                              if (!r.MessageList.HasErrors)
                              {
                                  ResultEntity resultModFile = null;
                                  // A local failure replaces the server result with a new
                                  // ResultEntity that holds only the local error, so the server's
                                  // own messages are not returned on that path.
                                  try
                                  {
                                      if (moduleVBScriptEntity.State == EntityState.Deleted)
                                      {
                                          resultModFile = EstroAF.Core.ScriptEditorDefinition.DeleteModuleFile(moduleVBScriptEntity.Name);
                                      }
                                      else
                                      {
                                          resultModFile = EstroAF.Core.ScriptEditorDefinition.SaveModuleFile(moduleVBScriptEntity.Name, moduleVBScriptEntity.Body);
                                      }
                                  }
                                  catch (Exception efx)
                                  {
                                      ShowUserMessage(efx, null, DialogWindowMode.OnlyExternal);
                                      resultModFile = new ResultEntity();
                                      resultModFile.MessageList.Add(new MessageItem("Save locale del modulo fallita: {0}", -1, MessageType.Error, efx.Message));
                                      updateModuleEntityResult = resultModFile;
                                      ewhModuleVBScriptEntity.Set();
                                      // Returns from the callback only. The handle has already
                                      // been set, so Execute continues with the local-error
                                      // result.
                                      return;
                                  }
                                  // Local errors are appended to the server's message list, so the
                                  // caller receives both in one result.
                                  if (resultModFile != null && resultModFile.MessageList.HasErrors)
                                  {
                                      r.MessageList.AddRange(resultModFile.MessageList);
                                  }
                              }
                              updateModuleEntityResult = r;
                              ewhModuleVBScriptEntity.Set();
                          },
                          (ex) =>
                          {
                              ShowUserMessage(ex, null, DialogWindowMode.OnlyExternal);
                              ewhModuleVBScriptEntity.Set();
                          }
                        );
                        ewhModuleVBScriptEntity.WaitOne();

                        command.Processed = true;
                        return updateModuleEntityResult;
                    }

                case "Script_CheckScriptModuleBody":
                    {
                        // A throwaway UIManagerBase wired to this receiver is initialised just for
                        // the check. The using block disposes it after the result has been
                        // computed and returned.
                        var scriptEditorDefinition = ((object[])command.Params)[0] as EstroAF.Core.ScriptEditorDefinition;

                        using (var uiManager = new UIManagerBase())
                        {
                            uiManager.CommandReceiver = mReceiver;
                            ((IUIManager)uiManager).Init();
                            var scriptCheckResult = ((IUIManager)uiManager).CheckScriptEditorResult(scriptEditorDefinition);
                            command.Processed = true;
                            return scriptCheckResult;
                        }
                    }

                case "Script_GetCodeConfig":
                    {
                        CodeConfig codeConfig = null;
                        // A code configuration can only be read through an ItemWindowBase and a
                        // non-empty context string in Params[0]. An exception is shown and yields
                        // null.
                        ItemWindowBase winBase = mReceiver as ItemWindowBase;
                        if (winBase != null)
                        {
                            var ctx = ((object[])command.Params)[0] as string;
                            if (!string.IsNullOrEmpty(ctx))
                            {
                                try
                                {
                                    codeConfig = winBase.GetAbstractServiceClient().Pager.ESCode.ESCodeGetConfig(ctx);
                                }
                                catch (Exception e)
                                {
                                    ShowUserMessage(e, null, DialogWindowMode.OnlyExternal);
                                }
                            }
                        }
                        command.Processed = true;
                        return codeConfig;
                    }

                case "CtrlShowModal":
                    {
                        // Only the "ScriptChooseParent" request is handled, and only for
                        // WindowBase receivers. Any other request returns null without setting
                        // Processed. Params[2] is the item to open and Params[5] the callback that
                        // receives the choice.
                        if ((string)((object[])command.Params)[0] == "ScriptChooseParent")
                        {
                            var winBaseShowModal = mReceiver as WindowBase;
                            if (winBaseShowModal != null)
                            {
                                var scriptChooseParentCallback = (Action<object>)((object[])command.Params)[5];
                                var entOpen = (string)((object[])command.Params)[2];

                                ScriptChooseParent scrChooseParentUC = new ScriptChooseParent()
                                {
                                    ServiceClient = mScriptServiceClient,
                                    OpenItem = entOpen
                                };
                                // The dialog is shown asynchronously and this case returns null at
                                // once. The script learns the choice later through the callback,
                                // which receives the result, or null when it is empty.
                                winBaseShowModal.ShowDialogControlAsync(
                                    scrChooseParentUC,
                                    () =>
                                    {
                                        if (!string.IsNullOrEmpty(scrChooseParentUC.Result))
                                        {
                                            scriptChooseParentCallback?.Invoke(scrChooseParentUC.Result);
                                        }
                                        else
                                        {
                                            scriptChooseParentCallback?.Invoke(null);
                                        }
                                    },
                                    (ex) =>
                                    {
                                        winBaseShowModal.ShowUserMessage(ex, null, DialogWindowMode.OnlyExternal);
                                    }, DialogWindowMode.OnlyExternal);
                                command.Processed = true;
                                return null;
                            }
                        }
                        return null;
                    }

                #region Card

                case "Script_ReadScriptCardItems":
                    {
                        // Starts empty, so a failed read returns an empty list.
                        var resScriptCardItemList = new List<ScriptCardMenuItemEntity>();
                        var ewhReadScriptCardItemsAsync = new EventWaitHandle(false, EventResetMode.ManualReset);
                        mScriptServiceClient.ReadScriptCardItemsAsync(
                            (r) =>
                            {
                                resScriptCardItemList = r;
                                ewhReadScriptCardItemsAsync.Set();
                            },
                            (ex) =>
                            {
                                ShowUserMessage(ex, null, DialogWindowMode.OnlyExternal);
                                ewhReadScriptCardItemsAsync.Set();
                            }
                        );
                        ewhReadScriptCardItemsAsync.WaitOne();
                        command.Processed = true;
                        return resScriptCardItemList;
                    }

                case "Script_SaveScriptCardItem":
                    {
                        // A null entity skips the call. After a failed call the returned result
                        // carries a HasError entry set to true.
                        var scriptCardMenuItemEntity = (ScriptCardMenuItemEntity)((object[])command.Params)[0];
                        var scriptCardItemResult = new ResultEntity();

                        if (scriptCardMenuItemEntity != null)
                        {
                            EventWaitHandle ewhUpdateScriptCardItemsAsync = new EventWaitHandle(false, EventResetMode.ManualReset);

                            mScriptServiceClient.SaveScriptCardItemAsync(scriptCardMenuItemEntity,
                             (r) =>
                             {
                                 scriptCardItemResult = r;
                                 // When the server returns a serialized definition under
                                 // "ScriptEditorDefinition", it is deserialized from JSON and
                                 // stored on the client. A "RemoveScriptItemName" entry deletes
                                 // the named client copy. Both can happen in one response.
                                 if (r.Data.Contains("ScriptEditorDefinition"))
                                 {
                                     EstroAF.Core.ScriptEditorDefinition.SaveOnClient(JsonHelper.Deserialize<EstroAF.Core.ScriptEditorDefinition>(r.Data.Get<string>("ScriptEditorDefinition")));
                                 }
                                 if (r.Data.Contains("RemoveScriptItemName"))
                                 {
                                     EstroAF.Core.ScriptEditorDefinition.DeleteOnClient(r.Data.Get<string>("RemoveScriptItemName"));
                                 }
                                 ewhUpdateScriptCardItemsAsync.Set();
                             },
                             (ex) =>
                             {
                                 ShowUserMessage(ex, null, DialogWindowMode.OnlyExternal);
                                 scriptCardItemResult.Data.Add("HasError", true);
                                 ewhUpdateScriptCardItemsAsync.Set();
                             }
                            );
                            ewhUpdateScriptCardItemsAsync.WaitOne();
                        }
                        command.Processed = true;
                        return scriptCardItemResult;
                    }


                case "Script_ReadScriptReportItems":
                    {
                        var resScriptReportItemList = new List<ScriptReportMenuItemEntity>();
                        var ewhReadScriptReportItemsAsync = new EventWaitHandle(false, EventResetMode.ManualReset);
                        mScriptServiceClient.ReadScriptReportItemsAsync(
                            (r) =>
                            {
                                resScriptReportItemList = r;
                                ewhReadScriptReportItemsAsync.Set();
                            },
                            (ex) =>
                            {
                                ShowUserMessage(ex, null, DialogWindowMode.OnlyExternal);
                                ewhReadScriptReportItemsAsync.Set();
                            }
                        );
                        ewhReadScriptReportItemsAsync.WaitOne();
                        command.Processed = true;
                        return resScriptReportItemList;
                    }

                case "Script_SaveScriptReportItem":
                    {
                        // Same flow as the card item save, including the HasError marker on
                        // failure.
                        var scriptReportMenuItemEntity = (ScriptReportMenuItemEntity)((object[])command.Params)[0];
                        var scriptReportItemResult = new ResultEntity();

                        if (scriptReportMenuItemEntity != null)
                        {
                            EventWaitHandle ewhUpdateScriptReportItemsAsync = new EventWaitHandle(false, EventResetMode.ManualReset);

                            mScriptServiceClient.SaveScriptReportItemAsync(scriptReportMenuItemEntity,
                             (r) =>
                             {
                                 scriptReportItemResult = r;
                                 if (r.Data.Contains("ScriptEditorDefinition"))
                                 {
                                     EstroAF.Core.ScriptEditorDefinition serializedScript = JsonHelper.Deserialize<EstroAF.Core.ScriptEditorDefinition>(r.Data.Get<string>("ScriptEditorDefinition"));
                                     // Report definitions are passed to both SaveScriptOnClient
                                     // and SaveOnClient, while the card variant only calls
                                     // SaveOnClient.
                                     EstroAF.Core.ScriptEditorDefinition.SaveScriptOnClient(serializedScript);
                                     EstroAF.Core.ScriptEditorDefinition.SaveOnClient(serializedScript);
                                 }
                                 if (r.Data.Contains("RemoveScriptItemName"))
                                 {
                                     EstroAF.Core.ScriptEditorDefinition.DeleteOnClient(r.Data.Get<string>("RemoveScriptItemName"));
                                 }
                                 ewhUpdateScriptReportItemsAsync.Set();
                             },
                             (ex) =>
                             {
                                 ShowUserMessage(ex, null, DialogWindowMode.OnlyExternal);
                                 scriptReportItemResult.Data.Add("HasError", true);
                                 ewhUpdateScriptReportItemsAsync.Set();
                             }
                            );
                            ewhUpdateScriptReportItemsAsync.WaitOne();
                        }
                        command.Processed = true;
                        return scriptReportItemResult;
                    }

                case "Script_CheckScriptFieldParameters":
                    {
                        // Params[0] is the list of field parameters to check. On a failed call the
                        // result gets an error MessageItem, so the caller sees errors through
                        // MessageList.HasErrors even without a server answer.
                        var scriptFieldParams = (System.Collections.Generic.List<ScriptFieldParameter>)((object[])command.Params)[0];
                        ResultEntity resultScriptFieldParameter = new ResultEntity();
                        EventWaitHandle ewhScriptFieldParameter = new EventWaitHandle(false, EventResetMode.ManualReset);
                        mScriptServiceClient.CheckScriptFieldParametersAsync(scriptFieldParams,
                        (r) =>
                        {
                            resultScriptFieldParameter = r;
                            ewhScriptFieldParameter.Set();
                        },
                        (ex) =>
                        {
                            ShowUserMessage(ex, null, DialogWindowMode.OnlyExternal);
                            resultScriptFieldParameter.MessageList.Add(new MessageItem("Operazione fallita", -1, MessageType.Error));
                            ewhScriptFieldParameter.Set();
                        });
                        ewhScriptFieldParameter.WaitOne();
                        command.Processed = true;
                        return resultScriptFieldParameter;
                    }

                    #endregion

                    #endregion
            }

            // Reached only by keys with no case. Processed is left untouched, so callers can tell
            // the key was not handled.
            return null;
        }

        /// <summary>
        /// The int is converted to its decimal string and parsed back. Enum.TryParse accepts any
        /// numeric string, so a value with no named CardStatus member is still passed on as that
        /// number. Receivers that are not card windows are ignored.
        /// </summary>
        void SetCardStatus(int cardStatus)
        {
            var wincard = mReceiver as WindowCardBase;
            if (wincard != null && Enum.TryParse(cardStatus.ToString(), out CardStatus cs))
            {
                wincard.SetCardStatus(cs);
            }
        }

        /// <summary>
        /// Returned boxed as object. CardStatus.Invalid stands in when the receiver is not a
        /// WindowCardBase.
        /// </summary>
        object GetCardStatus()
        {
            var wincard = mReceiver as WindowCardBase;
            if (wincard != null)
            {
                return wincard.GetCardStatus();
            }
            return CardStatus.Invalid;
        }


        /// <summary>
        /// Runs only when the host has a ribbon and a UIManager with ScriptRibbonMenuInfo. It
        /// builds the command list on the calling thread, then creates the ribbon controls and
        /// registers the commands on the dispatcher.
        /// </summary>
        void ScriptOnInitRibbon()
        {
            var scriptEditorHost = mReceiver as IScriptEditorHost;

            if (scriptEditorHost?.MainRibbon != null &&
                scriptEditorHost.UIManager is { ScriptRibbonMenuInfo: not null })
            {
                var uiManager = scriptEditorHost.UIManager;
                List<CommandDescriptor> scriptCommand = new List<CommandDescriptor>();
                // The "Speciale" menu header goes in at index 0, and only when there is at least
                // one special entry. Each special entry then becomes a custom, non-top command
                // with its action as the key.
                if (uiManager.ScriptRibbonMenuInfo.Special.Count > 0)
                    scriptCommand.Insert(0, new CommandDescriptor("Speciale") { IsMenu = true, Title = "Speciale", Image = "Speciale" });
                foreach (var item in uiManager.ScriptRibbonMenuInfo.Special)
                {
                    scriptCommand.Add(new CommandDescriptor(item.Action) { CustomCommand = true, Menu = item.Action, Title = item.Description, IsMenu = false, IsToggle = false, IsTopCommand = false });
                }
                // Numbering continues after the top commands the host already has. The count is
                // taken before dispatch, so commands added concurrently by other code are not
                // counted.
                int topCounter = scriptEditorHost.Commands.Count(a => a.IsTopCommand);
                foreach (var item in uiManager.ScriptRibbonMenuInfo.Top)
                {
                    scriptCommand.Add(new CommandDescriptor(item.Action) { CustomCommand = true, Menu = item.Action, Title = item.Description, IsMenu = false, IsToggle = false, IsTopCommand = true, Image = $"TopCommand{++topCounter}", ImageAssemblyFile = "WpfEstro" });
                    // The check runs after the add, so the command that pushes the counter past 9
                    // is still included. Example: with 8 existing top commands, two are added,
                    // with images TopCommand9 and TopCommand10, and then the loop stops.
                    if (topCounter > 9)
                        break;
                }

                scriptEditorHost.Dispatcher.SafeInvoke(() =>
                {
                    // Control generation and the AddRange into Commands happen in one dispatched
                    // delegate, so the host's command list gets the new commands in the same step
                    // as the ribbon buttons.
                    RibbonHelper.GenerateControls(scriptEditorHost.MainRibbon, scriptEditorHost.CommandBindings, scriptCommand, scriptEditorHost.CommandExecuted, scriptEditorHost.CommandCanExecute);
                    scriptEditorHost.Commands.AddRange(scriptCommand);
                }, scriptEditorHost.CancellationToken);
            }
        }

        /// <summary>
        /// Messages with a message list are shown only by WindowBase receivers. For any other
        /// receiver they are dropped.
        /// </summary>
        void ShowUserMessage(TextItem message, IEnumerable<MessageItem> messageList)
        {
            (mReceiver as WindowBase)?.ShowUserMessage(message, messageList);
        }
        /// <summary>
        /// Falls back to INavigator.ShowMessage when the receiver is not a WindowBase. The callback
        /// and render mode are not passed on in that case. Every call in this class passes
        /// OnlyExternal explicitly.
        /// </summary>
        void ShowUserMessage(Exception exception, Action callback, DialogWindowMode renderMode = DialogWindowMode.OnlyNested)
        {
            var wb = mReceiver as WindowBase;
            if (wb != null)
            {
                wb.ShowUserMessage(exception, callback, renderMode);
            }
            else
            {
                var nav = mReceiver as INavigator;
                nav?.ShowMessage(exception);
            }
        }

        object OnScriptGetCardConfig()
        {
            ItemWindowBase itemWindow = mReceiver as ItemWindowBase;
            if (itemWindow != null)
            {
                // Card configuration comes from the item window itself. Any other receiver gets
                // null.
                return itemWindow.OnScriptGetCardConfig();
            }
            return null;
        }

        /// <summary>
        /// Works only on an ItemWindowBase whose bindings are initialised. Otherwise cd comes back
        /// unchanged. The visitor below runs over the window's element tree and then over each
        /// loaded dynamic container. The value returned is whatever the closure has assigned to
        /// cdToReturn by the time SafeInvoke returns.
        /// </summary>
        ControlDescriptor RecursiveSetScriptControlDescriptor(string prop, ControlDescriptor cd)
        {
            var cdToReturn = cd;
            ItemWindowBase itemWindow = mReceiver as ItemWindowBase;
            if (itemWindow != null && itemWindow.IsBindingInitialized)
            {
                Action<FrameworkElement, FrameworkElement, object> setControlDescriptor = (parent, elem, arrayParam) =>
                {
                    var field = elem as IControlBinding;
                    if (field != null)
                    {
                        // The path match ignores case, so "Customer.Name" and "customer.name" hit
                        // the same control. The reconciled descriptor is written back into the
                        // dependency property the control names, so the control uses it from then
                        // on.
                        if (field.PropertyPath.ToLower() == prop.ToLower())
                        {
                            ControlDescriptor c = (ControlDescriptor)elem.GetValue(field.ControlDescriptorPropertyName);
                            cdToReturn = WindowUtility.ReconciliateControlDescriptor(itemWindow.UIManager, prop, c, elem);
                            elem.SetValue(field.ControlDescriptorPropertyName, cdToReturn);
                        }
                    }
                    if (elem is IListBinding)
                    {
                        // A path without dots is reconciled against the list's own descriptor,
                        // read from the ListViewBase property for grids and list views or the
                        // ESListBox property for list boxes. Nothing is written back. Every list
                        // control visited overwrites cdToReturn, so with several lists the last
                        // one visited decides the result.
                        string[] propSegments = prop.Split('.');
                        if (propSegments.Length == 1)
                        {
                            ControlDescriptor cdl = null;
                            if (elem is ESGrid || elem is ESListView)
                                cdl = (ControlDescriptor)elem.GetValue(ListViewBase.ControlDescriptorProperty);
                            if (elem is ESListBox)
                                cdl = (ControlDescriptor)elem.GetValue(ESListBox.ControlDescriptorProperty);
                            cdToReturn = WindowUtility.ReconciliateControlDescriptor(itemWindow.UIManager, propSegments[0], cdl, elem);
                        }
                    }
                };

                // Background priority puts the tree walk behind pending higher-priority dispatcher
                // work. The mCancellationToken given to the constructor is passed with it.
                itemWindow.Dispatcher.SafeInvoke(() =>
                {
                    WindowUtility.RecursiveActionOnChildren(itemWindow, setControlDescriptor);
                    //Gestione Container
                    var uiManager = itemWindow.UIManager;
                    if (uiManager != null)
                    {
                        foreach (var dynContent in ((IUIManager)uiManager).DynamicContainers.Where(a => a.IsLoaded))
                        {
                            // Only dynamic containers marked IsLoaded are visited, each looked up
                            // by name in DynamicUserControls. A null entry is skipped.
                            var dynUC = itemWindow.DynamicUserControls[dynContent.Name];
                            if (dynUC != null)
                            {
                                WindowUtility.RecursiveActionOnChildren(dynUC, setControlDescriptor);
                            }
                        }
                    }
                }, DispatcherPriority.Background, mCancellationToken);
            }
            return cdToReturn;
        }

        /// <summary>
        /// Handles list controls only. "Orders.Qty" looks for column "Qty" and reconciles under the
        /// key "Orders.Qty". "Entity.Orders.Qty" (the "Entity" prefix matched ignoring case) looks
        /// for "Qty" and reconciles under the full path. Other shapes leave cd as given. The slave
        /// name does not pick which list is searched: each list visited runs the lookup.
        /// </summary>
        ControlDescriptor RecursiveSetScriptColumnDescriptor(string prop, ControlDescriptor cd)
        {
            var cdToReturn = cd;
            ItemWindowBase itemWindow = mReceiver as ItemWindowBase;
            if (itemWindow != null && itemWindow.IsBindingInitialized)
            {
                Action<FrameworkElement, FrameworkElement, object> setControlDescriptor = (parent, elem, arrayParam) =>
                {
                    if (elem is IListBinding list)
                    {
                        string[] propSegments = prop.Split('.');
                        var colDefs = list.GetCurrentColumnDefinitions();
                        AbstractDefinition colDef = null;
                        string slaveName = null;
                        string slaveProperty = null;
                        if (propSegments.Length == 2)
                        {
                            slaveName = propSegments[0];
                            slaveProperty = propSegments[1];
                            if (colDefs != null)
                            {
                                // Action and select columns are skipped. The property match
                                // ignores case, and the first match wins.
                                var cdf = colDefs.FirstOrDefault(a => a.Type != typeof(ActionDefinition) && a.Type != typeof(WPF.SelectDefinition) && a.Property.ToLower() == slaveProperty.ToLower());
                                if (cdf != null)
                                    colDef = cdf;
                            }

                            cdToReturn = WindowUtility.ReconciliateControlDescriptor(itemWindow.UIManager, slaveName + "." + slaveProperty, colDef);
                            // A column that already has a descriptor keeps it. Only an empty slot
                            // receives the reconciled one, which is returned either way.
                            if (colDef != null && colDef.ControlDescriptor == null)
                                colDef.ControlDescriptor = cdToReturn;
                            return;
                        }
                        else if (propSegments.Length == 3 && propSegments[0].ToLower() == "entity")
                        {
                            slaveName = propSegments[1];
                            slaveProperty = propSegments[2];
                            if (colDefs != null)
                            {
                                var cdf = colDefs.FirstOrDefault(a => a.Type != typeof(ActionDefinition) && a.Type != typeof(WPF.SelectDefinition) && a.Property.ToLower() == slaveProperty.ToLower());
                                if (cdf != null)
                                    colDef = cdf;
                            }

                            cdToReturn = WindowUtility.ReconciliateControlDescriptor(itemWindow.UIManager, prop, colDef);
                            if (colDef != null && colDef.ControlDescriptor == null)
                                colDef.ControlDescriptor = cdToReturn;
                            return;
                        }

                    }
                };

                itemWindow.Dispatcher.SafeInvoke(() =>
                {
                    WindowUtility.RecursiveActionOnChildren(itemWindow, setControlDescriptor);
                    //Gestione Container
                    var uiManager = itemWindow.UIManager;
                    if (uiManager != null)
                    {
                        foreach (var dynContent in ((IUIManager)uiManager).DynamicContainers.Where(a => a.IsLoaded))
                        {
                            var dynUC = itemWindow.DynamicUserControls[dynContent.Name];
                            if (dynUC != null)
                            {
                                WindowUtility.RecursiveActionOnChildren(dynUC, setControlDescriptor);
                            }
                        }
                    }
                }, DispatcherPriority.Background, mCancellationToken);
            }
            return cdToReturn;
        }

        /// <summary>
        /// Reorders the script columns that the user's own definitions do not list. The target
        /// control is found by trying "Entity.X", then "Entity.AutoSlaves1N[X]", then
        /// "AutoDT[X].Table". Work happens only when that entry is the given control. Example:
        /// definitions [A,B,C], user definitions without C, and script column C with Order 0 give
        /// [C,A,B].
        /// </summary>
        internal ColumnDefinitions OrderNewScriptColumnInfo(IListBinding control, List<UserColumnDefinitionInfo> userDefinitions, ColumnDefinitions definitions)
        {
            ItemWindowBase itemWindow = mReceiver as ItemWindowBase;
            if (itemWindow != null)
            {
                var uiManager = itemWindow.UIManager;
                if (uiManager != null
                    && itemWindow.ControlList != null
                    && ((IUIManager)uiManager).ScriptColumnsInfo != null
                    && ((IUIManager)uiManager).ScriptColumnsInfo.Count > 0)
                {//gestione ColumnDefinition
                    // ContainsKey here matches the key exactly. The action helpers below add a
                    // case-insensitive search after the same fallbacks.
                    var sciGroups = ((IUIManager)uiManager).ScriptColumnsInfo.GroupBy(a => a.SlaveName).ToList();
                    foreach (var sci in sciGroups)
                    {
                        var itemKey = "Entity." + sci.Key;
                        if (!itemWindow.ControlList.ContainsKey(itemKey))
                            itemKey = "Entity.AutoSlaves1N[" + sci.Key + "]";
                        if (!itemWindow.ControlList.ContainsKey(itemKey))
                            itemKey = "AutoDT[" + sci.Key + "].Table";

                        if (itemWindow.ControlList.ContainsKey(itemKey) && itemWindow.ControlList[itemKey] == control)
                        {
                            var scs = sci.ToList();

                            //colonne eliminate
                            var allScProp = scs.Select(a => a.Property.ToLower());
                            var allColProp = userDefinitions.Where(a => !string.IsNullOrEmpty(a.Property)).Select(a => a.Property.ToLower());
                            // Except also removes duplicates, so the Join yields each script
                            // column of this group at most once per property. Columns with a
                            // negative Order are left where they are.
                            var deletedProp = allScProp.Except(allColProp);

                            var orderedColumn = scs.Join(deletedProp, a => a.Property.ToLower(), b => b, (c, d) => c).Where(e => e.Order >= 0).OrderBy(f => f.Order);

                            foreach (var scriptCol in orderedColumn)
                            {
                                var colDef = definitions.FirstOrDefault(a => a.Property.ToLower() == scriptCol.Property.ToLower());
                                if (colDef != null)
                                {
                                    // Moves a column only when it is not already at its Order and
                                    // that Order is below the current count. Orders at or past the
                                    // end are ignored rather than clamped.
                                    if (definitions.IndexOf(colDef) != scriptCol.Order && scriptCol.Order < definitions.Count)
                                    {
                                        definitions.Remove(colDef);
                                        definitions.Insert(scriptCol.Order, colDef);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return definitions;
        }

        /// <summary>
        /// Applies the script column info first, then grid actions, then row actions. It returns
        /// true only when column definitions were replaced. A null control means every grid named
        /// in the script info. Nothing happens without an ItemWindowBase and its UIManager.
        /// </summary>
        internal bool RecursiveScriptOnInitGrid(IListBinding control = null)
        {
            bool updColDefs = false;
            ItemWindowBase itemWindow = mReceiver as ItemWindowBase;
            if (itemWindow != null)
            {
                var uiManager = itemWindow.UIManager;
                if (uiManager != null)
                {
                    //gestione control.ColumnDefinitions
                    updColDefs = AddScriptColumnInfo(control, itemWindow, uiManager);

                    //gestione GridActions
                    AddScriptGridActions(itemWindow, uiManager);

                    //gestione RowActions
                    AddScriptRowActions(itemWindow, uiManager);
                }
            }
            return updColDefs;
        }

        /// <summary>
        /// Groups the row actions by slave name and resolves each group's grid with the same three
        /// key fallbacks, then finds the key ignoring case. Actions are assigned only to a grid
        /// that has none, so existing row actions are not replaced and repeated calls do not add
        /// duplicates.
        /// </summary>
        private static void AddScriptRowActions(ItemWindowBase itemWindow, IUIManager uiManager)
        {
            if (uiManager.ScriptRowActions != null && uiManager.ScriptRowActions.Count > 0)
            {
                var sciGroups = uiManager.ScriptRowActions.GroupBy(a => a.SlaveName).ToList();
                foreach (var sci in sciGroups)
                {
                    var itemKey = "Entity." + sci.Key;
                    if (!itemWindow.ControlList.ContainsKey(itemKey))
                        itemKey = "Entity.AutoSlaves1N[" + sci.Key + "]";
                    if (!itemWindow.ControlList.ContainsKey(itemKey))
                        itemKey = "AutoDT[" + sci.Key + "].Table";
                    string itemKeyToFind = itemWindow.ControlList.Keys.FirstOrDefault(a => a.ToLower() == itemKey.ToLower());
                    if (itemKeyToFind != null)
                    {
                        // A direct cast: the ControlList entry under that key is expected to
                        // implement IListBinding.
                        var grid = (IListBinding)itemWindow.ControlList[itemKeyToFind];
                        if (grid.ScriptRowActions == null || grid.ScriptRowActions.Count == 0)
                        {
                            grid.ScriptRowActions = sci.ToList();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same resolution and fill-only-when-empty rule as AddScriptRowActions, applied to
        /// ScriptGridActions.
        /// </summary>
        private static void AddScriptGridActions(ItemWindowBase itemWindow, IUIManager uiManager)
        {
            if (uiManager.ScriptGridActions != null && uiManager.ScriptGridActions.Count > 0)
            {
                var sciGroups = uiManager.ScriptGridActions.GroupBy(a => a.SlaveName).ToList();
                foreach (var sci in sciGroups)
                {
                    var itemKey = "Entity." + sci.Key;
                    if (!itemWindow.ControlList.ContainsKey(itemKey))
                        itemKey = "Entity.AutoSlaves1N[" + sci.Key + "]";
                    if (!itemWindow.ControlList.ContainsKey(itemKey))
                        itemKey = "AutoDT[" + sci.Key + "].Table";
                    string itemKeyToFind = itemWindow.ControlList.Keys.FirstOrDefault(a => a.ToLower() == itemKey.ToLower());
                    if (itemKeyToFind != null)
                    {
                        var grid = (IListBinding)itemWindow.ControlList[itemKeyToFind];
                        if (grid.ScriptGridActions == null || grid.ScriptGridActions.Count == 0)
                        {
                            grid.ScriptGridActions = sci.ToList();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// For each slave group whose grid is found, it adds missing script columns and, for grids
        /// reached through a fallback key, swaps columns whose type changed. It then applies
        /// per-column settings and the requested order. When anything changed, it installs the
        /// result as OverrideColumnDefinitions. Returns true if any grid got new definitions.
        /// </summary>
        private bool AddScriptColumnInfo(IListBinding control, ItemWindowBase itemWindow, IUIManager uiManager)
        {
            bool updColDefs = false;
            if (uiManager.ScriptColumnsInfo != null && uiManager.ScriptColumnsInfo.Count > 0)
            {
                bool changeDefs = false;
                var sciGroups = uiManager.ScriptColumnsInfo.GroupBy(a => a.SlaveName).ToList();
                foreach (var sci in sciGroups)
                {
                    // Reset for each group. It becomes true whenever "Entity.X" is missing, which
                    // happens for grids reached through AutoSlaves1N or AutoDT. Only those grids
                    // have existing columns retyped.
                    changeDefs = false;
                    var itemKey = "Entity." + sci.Key;
                    if (!itemWindow.ControlList.ContainsKey(itemKey))
                    {
                        changeDefs = true;
                        itemKey = "Entity.AutoSlaves1N[" + sci.Key + "]";
                    }
                    if (!itemWindow.ControlList.ContainsKey(itemKey))
                    {
                        changeDefs = true;
                        itemKey = "AutoDT[" + sci.Key + "].Table";
                    }
                    if (itemWindow.ControlList.ContainsKey(itemKey))
                    {
                        var uiGrid = (IListBinding)itemWindow.ControlList[itemKey];

                        // A null control means every matched grid is updated. Otherwise only the
                        // grid that is the same object as control is updated.
                        if (control == null || uiGrid == control)
                        {
                            bool hasChange = false;
                            var definis = uiGrid.GetCurrentColumnDefinitions();

                            foreach (var scriptColumnInfoItem in sci.ToList())
                            {
                                // A script column with no matching property, compared ignoring
                                // case, is created and appended at the end. Its position is set
                                // later by the ordering pass.
                                var colDef = definis.FirstOrDefault(a => a.Property.ToLower() == scriptColumnInfoItem.Property.ToLower());
                                if (colDef == null)
                                {
                                    colDef = CreateDefinition(scriptColumnInfoItem);
                                    definis.Add(colDef);
                                    hasChange = true;
                                }
                                else if (changeDefs)
                                {
                                    var newCol = CreateDefinition(scriptColumnInfoItem);
                                    // The replacement keeps the old column's position,
                                    // Description, PixelWidth and CharNumber. Every other setting
                                    // comes from the freshly built definition.
                                    if (colDef.Type != newCol.Type)
                                    {
                                        //cambiare tipo della colonna						
                                        var idxColDef = definis.IndexOf(colDef);
                                        definis.Remove(colDef);
                                        definis.Insert(idxColDef, newCol);

                                        //ereditare i valori comuni dal colDef
                                        newCol.Description = colDef.Description;
                                        newCol.PixelWidth = colDef.PixelWidth;
                                        newCol.CharNumber = colDef.CharNumber;

                                        colDef = newCol;
                                        hasChange = true;
                                    }
                                }
                                //gestione parametri chiave-valore che possono variare la colonna 
                                //personalizzazioni specifiche
                                var iuri = SetScriptColumnInfoPropertyByColumnDefinition(colDef, scriptColumnInfoItem, definis);
                                // The call is made before the OR, so the per-column settings are
                                // always applied, even when hasChange is already true.
                                hasChange = hasChange || iuri;
                                // The descriptor name is prefixed with the slave name, for example
                                // "Orders.QtyDesc". This assignment does not count as a change.
                                if (!string.IsNullOrEmpty(scriptColumnInfoItem.ControlDescriptorName))
                                    colDef.ControlDescriptorName = sci.Key + "." + scriptColumnInfoItem.ControlDescriptorName;

                            }

                            //imposta Order
                            var orderedColumns = sci.Where(a => a.Order >= 0).OrderBy(a => a.Order);

                            // Script columns with a non-negative Order are moved in ascending
                            // Order. Example: [A,B,C,D] with D at Order 1 and B at Order 10 gives
                            // [A,D,B,C] and then [A,D,C,B]. Any moved column marks a change, even
                            // if its position ends up the same.
                            foreach (var orderedColumn in orderedColumns)
                            {
                                var colDef = definis.FirstOrDefault(a => a.Property.ToLower() == orderedColumn.Property.ToLower());
                                if (colDef != null)
                                {
                                    definis.Remove(colDef);
                                    // Min clamps an Order past the end to an append, because after
                                    // the Remove the list is one shorter.
                                    definis.Insert(Math.Min(orderedColumn.Order, definis.Count), colDef);
                                    hasChange = true;
                                }

                            }

                            if (hasChange)
                            {
                                updColDefs = true;
                                // A new ColumnDefinitions instance is built from the modified
                                // list, and FirstFocusableProperty is copied over because the
                                // array constructor does not receive it.
                                uiGrid.OverrideColumnDefinitions = new ColumnDefinitions(definis.ToArray()) { FirstFocusableProperty = definis.FirstFocusableProperty };
                            }
                        }
                    }
                }
            }
            return updColDefs;
        }

        /// <summary>
        /// Copies script column settings onto a definition and returns true only when the
        /// description, width or time input format was set. Type-specific settings (view, item,
        /// enum and format names, multiline) are applied only when the definition is of the
        /// matching class and the value is present, and they do not count as changes. Decimal and
        /// other data types skip straight to the common part.
        /// </summary>
        private bool SetScriptColumnInfoPropertyByColumnDefinition(AbstractDefinition colDef, ScriptColumnsInfo columnsInfo, ColumnDefinitions definitions)
        {
            bool itemChanged = false;
            switch (columnsInfo.DataType)
            {
                case DataType.Date:
                case DataType.Int:
                case DataType.Timestamp:
                case DataType.Time:
                    switch (columnsInfo.ControlType)
                    {
                        case ScriptControlDescriptorType.ESCode:
                            if (colDef is CodeDefinition definitionCode && !string.IsNullOrEmpty(columnsInfo.ViewName))
                                definitionCode.ViewName = columnsInfo.ViewName;
                            break;
                        case ScriptControlDescriptorType.ESModal:
                            if (colDef is ModalDefinition definitionModal && !string.IsNullOrEmpty(columnsInfo.ItemName))
                                definitionModal.ItemName = columnsInfo.ItemName;
                            break;
                        case ScriptControlDescriptorType.ESComboBox:
                            if (colDef is ComboDefinition definitionCombo && !string.IsNullOrEmpty(columnsInfo.EnumName))
                                definitionCombo.EnumName = columnsInfo.EnumName;
                            break;
                        case ScriptControlDescriptorType.ESTime:
                            // A negative TimeInputFormat leaves the definition's own format in
                            // place. Zero or more is cast to TimeInputFormat.
                            if (colDef is TimeDefinition definitionTime && columnsInfo.TimeInputFormat >= 0)
                                definitionTime.TimeInputFormat = (TimeInputFormat)columnsInfo.TimeInputFormat;
                            break;
                    }
                    // Applies to any numeric definition, whichever control type was chosen above.
                    if (colDef is AbstractNumericDefinition definitionNumeric && !string.IsNullOrEmpty(columnsInfo.FormatInfoName))
                    {
                        definitionNumeric.FormatInfoName = columnsInfo.FormatInfoName;
                        // When the format name changes, ignoring case, the cached FormatInfo is
                        // cleared through the ITrustedColumnDefinitionAccessor setter, so the
                        // definition no longer keeps the old format object.
                        if (definitionNumeric.FormatInfo != null
                            && definitionNumeric.FormatInfo.Name.ToLower() != columnsInfo.FormatInfoName.ToLower())
                        {
                            ((ITrustedColumnDefinitionAccessor)definitionNumeric).Set(nameof(AbstractNumericDefinition.FormatInfo), null);
                        }
                    }
                    break;
                case DataType.String:
                    switch (columnsInfo.ControlType)
                    {
                        case ScriptControlDescriptorType.ESCode:
                            if (colDef is CodeDefinition definitionCode && !string.IsNullOrEmpty(columnsInfo.ViewName))
                                definitionCode.ViewName = columnsInfo.ViewName;
                            break;
                        case ScriptControlDescriptorType.ESModal:
                            if (colDef is ModalDefinition definitionModal && !string.IsNullOrEmpty(columnsInfo.ItemName))
                                definitionModal.ItemName = columnsInfo.ItemName;
                            break;
                        default:
                            // Only turns multiline on. A script value of false leaves an existing
                            // multiline column unchanged.
                            if (colDef is TextDefinition definitionText && columnsInfo.IsMultiline)
                                definitionText.IsMultiline = true;
                            break;
                    }
                    break;
            }
            if (!string.IsNullOrEmpty(columnsInfo.Description))
            {
                colDef.Description = columnsInfo.Description;
                itemChanged = true;
            }
            // A width of zero or less means no width was given, and the column keeps its current
            // PixelWidth.
            if (columnsInfo.Width > 0)
            {
                colDef.PixelWidth = columnsInfo.Width;
                itemChanged = true;
            }
            // The time format is set again here even if the ESTime branch above already did it,
            // because only this path marks the definition as changed.
            if (colDef is TimeDefinition definition && columnsInfo.TimeInputFormat >= 0)
            {
                definition.TimeInputFormat = (TimeInputFormat)columnsInfo.TimeInputFormat;
                itemChanged = true;
            }
            return itemChanged;
        }

        /// <summary>
        /// Maps DataType and ControlType to a column type, then builds a single definition through
        /// ColumnDefinitionBuilder. Date and Timestamp map to dates, Decimal to decimals and Time
        /// to time. Int and String depend on the control, with integer or text as the fallback. Any
        /// other data type stays text.
        /// </summary>
        private AbstractDefinition CreateDefinition(ScriptColumnsInfo columnInfo)
        {

            var userDefinitions = new System.Collections.Generic.List<ColumnDefintionInfo>();
            ColumnType ct = ColumnType.TextDefinition;
            switch (columnInfo.DataType)
            {
                case DataType.Date:
                    ct = ColumnType.DateDefinition;
                    break;
                case DataType.Decimal:
                    ct = ColumnType.DecimalDefinition;
                    break;
                case DataType.Int:
                    switch (columnInfo.ControlType)
                    {
                        case ScriptControlDescriptorType.ESComboBox:
                            ct = ColumnType.ComboDefinition;
                            break;
                        case ScriptControlDescriptorType.ESCode:
                            ct = ColumnType.CodeDefinition;
                            break;
                        case ScriptControlDescriptorType.ESModal:
                            ct = ColumnType.ModalDefinition;
                            break;
                        case ScriptControlDescriptorType.ESTime:
                            ct = ColumnType.TimeDefinition;
                            break;
                        default:
                            ct = ColumnType.IntegerDefinition;
                            break;
                    }
                    break;
                case DataType.Timestamp:
                    ct = ColumnType.DateDefinition;
                    break;
                case DataType.Time:
                    ct = ColumnType.TimeDefinition;
                    break;
                case DataType.String:
                    switch (columnInfo.ControlType)
                    {
                        case ScriptControlDescriptorType.ESComboBox:
                            ct = ColumnType.ComboDefinition;
                            break;
                        case ScriptControlDescriptorType.ESCode:
                            ct = ColumnType.CodeDefinition;
                            break;
                        case ScriptControlDescriptorType.ESModal:
                            ct = ColumnType.ModalDefinition;
                            break;
                        default:
                            ct = ColumnType.TextDefinition;
                            break;
                    }
                    break;
            }
            // The description starts as the property name, and CharNumber is its length, so
            // "Quantity" gives 8 characters. The script's description and width are applied later
            // by SetScriptColumnInfoPropertyByColumnDefinition.
            userDefinitions.Add(new ColumnDefintionInfo()
            {
                ControlDescriptor = columnInfo.ControlDescriptorName,
                EditType = columnInfo.DataType,
                Property = columnInfo.Property,
                Type = ct,
                Description = columnInfo.Property,
                CharNumber = columnInfo.Property.Length,
                FormatInfoName = columnInfo.FormatInfoName,
                ViewName = columnInfo.ViewName,
                ItemName = columnInfo.ItemName,
                EnumName = columnInfo.EnumName
            });

            // CreateDefinitions receives exactly one entry, and First takes the definition built
            // for it.
            var holder = ColumnDefinitionBuilder.CreateDefinitions(userDefinitions).First();
            // Include makes the new column part of the definitions, and IsFromScript marks it as
            // added by the script.
            holder.Include = true;
            holder.IsFromScript = true;
            return holder;
        }

        /// <summary>
        /// Does nothing when the receiver is not a WindowBase. The data-table, update,
        /// stored-procedure and command cases pair it with UnsetBusyIndicator once the wait ends.
        /// </summary>
        private void SetBusyIndicator(double millisecond = -1)
        {
            mWindow?.CallSetBusyIndicator(millisecond);
        }
        /// <summary>
        /// Called after WaitOne returns and before any captured exception is rethrown, so the
        /// indicator is also cleared on failure.
        /// </summary>
        private void UnsetBusyIndicator()
        {
            mWindow?.CallUnsetBusyIndicator();
        }
    }
}
