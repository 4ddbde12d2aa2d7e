/*
 * Turns string-keyed UI commands into blocking calls, so the thread that sends a command gets a
 * result back as if the UI work ran on that thread. Most cases start an asynchronous dialog,
 * window or creation call whose success and error callbacks both set one manual-reset
 * EventWaitHandle. The case then waits on that handle and rethrows any captured error wrapped in
 * StopCallingThreadException. Results come back through locals that the callbacks capture, and
 * window work is marshalled with DispatcherExt.SafeInvoke. ShowCardOrActiveCardCore handles the
 * card-or-active-card case and takes the same handle, which it sets itself on success.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Pellarex;
using Pellarex.EstroAF.CommandPattern;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.WPF.Core;
using Pellarex.EstroAF.WPF.UserControls;
using Microsoft.Win32;

namespace Pellarex.EstroAF.WPF
{
    public abstract partial class ItemWindowBase : WindowBase, System.Windows.IWeakEventListener, IScriptEditorHost
    {
        /// <summary>
        /// Each case reads its inputs from command.Params as an object array by position. Cases
        /// that break out of the switch, and any unknown key, end at the final return null. The
        /// other cases return their own value, for example a UserMessageResult, a list or a
        /// ResultEntity.
        /// </summary>
        private object OnUIShowCommands(IUICommand command)
        {
            // Only the error callbacks assign this. After each wait, a non-null value is rethrown
            // as StopCallingThreadException, so the failure reaches the thread that sent the
            // command.
            Exception lastServerException = null;
            EventWaitHandle ewh = null;
            // Nothing here changes this value, so the Show* cases always return true after a
            // successful wait.
            bool? result = true;
            // A fresh handle is made for every call, so it is only signalled by this call's
            // callbacks. Because it is manual-reset, it stays signalled even if a callback runs
            // Set before WaitOne is reached.
            ewh = new EventWaitHandle(false, EventResetMode.ManualReset);

            switch (command.Key)
            {
                case "ShowUserMessage1":
                    // Marks the window as having reported an error before the exception is shown.
                    // ShowUserMessage7 does the same.
                    mErrorOccured = true;
                    ShowUserMessage(((object[])command.Params)[0] as Exception, () =>
                    {
                        ewh.Set();
                    });
                    // Only the completion callback sets the handle here, so the caller is blocked
                    // until the message is closed.
                    ewh.WaitOne();
                    command.Processed = true;
                    break;
                case "ShowUserMessage4":
                    ShowUserMessage(((object[])command.Params)[0] as TextItem, () =>
                    {
                        ewh.Set();
                    });
                    ewh.WaitOne();
                    command.Processed = true;
                    break;
                case "ShowUserMessage5":
                    // Cancel is only the starting value. The result callback overwrites it before
                    // setting the handle, and the error path throws instead of returning it.
                    UserMessageResult showUserMessage5Result = UserMessageResult.Cancel;
                    // Params: [0] message text, [1] which buttons to offer.
                    ShowUserMessage(((object[])command.Params)[0] as TextItem, (UserMessageButton)((object[])command.Params)[1],
                    (messageResult) =>
                    {
                        showUserMessage5Result = messageResult;
                        ewh.Set();
                    },
                    (exception) =>
                    {
                        lastServerException = exception;
                        ewh.Set();
                    });
                    ewh.WaitOne();
                    if (lastServerException != null)
                        throw new StopCallingThreadException(lastServerException);
                    command.Processed = true;
                    return showUserMessage5Result;
                case "ShowUserMessage6":
                    // There is no wait here, so the command counts as processed as soon as
                    // ShowUserMessage returns.
                    ShowUserMessage(((object[])command.Params)[0] as TextItem, (MessageList)((object[])command.Params)[1]);
                    command.Processed = true;
                    break;
                case "ShowUserMessage7":
                    mErrorOccured = true;
                    var vbex = ((object[])command.Params)[0] as Exception;
                    // Params[0] is used directly, so it must be an Exception. The VBScript info is
                    // attached before the message is built, so the displayed error carries it.
                    vbex.AddInfo("VBScript", true);
                    ShowUserMessage(vbex, () =>
                    {
                        ewh.Set();
                    });
                    ewh.WaitOne();
                    command.Processed = true;
                    break;
                case "ShowModal":
                    // Nothing assigns this, so the case returns null after a successful wait.
                    object showModalResult = null;
                    // I parametri sono 4:
                    // 0 - nomeItem
                    // 1 - entity
                    // 2 - viewContext
                    // 3 - param
                    CustomOpenModalOptions cstOpenModalOptions = new CustomOpenModalOptions((AbstractModalEntity)((object[])command.Params)[1], ((object[])command.Params)[2], (GenericParamEntity)((object[])command.Params)[3]);
                    // A synchronous throw from BeforeCustomizeOpenModal is routed the same way as
                    // an asynchronous error. The handle is still set, so the wait below cannot
                    // block forever, and the exception is rethrown after it.
                    try
                    {
                        mUIManager.BeforeCustomizeOpenModal((string)((object[])command.Params)[0], cstOpenModalOptions, () =>
                        {
                            ewh.Set();
                        });
                    }
                    catch (Exception ex)
                    {
                        lastServerException = ex;
                        ewh.Set();
                    }
                    ewh.WaitOne();
                    if (lastServerException != null)
                        throw new StopCallingThreadException(lastServerException);
                    command.Processed = true;
                    return showModalResult;
                case "ShowCardOrActiveCard":
                    // Before bindings are initialized, the command is answered with true without
                    // opening anything, and Processed is left unset.
                    if (!mIsBindingInitialized) return true;

                    // The helper sets ewh on success or when it refuses to reopen the current
                    // item. Failures arrive through this callback, which records them and releases
                    // the wait.
                    ShowCardOrActiveCardCore(command, ewh, (exception) =>
                    {
                        lastServerException = exception;
                        ewh.Set();
                    });
                    ewh.WaitOne();
                    if (lastServerException != null)
                        throw new StopCallingThreadException(lastServerException);
                    command.Processed = true;
                    break;
                case "ShowCard":
                    // Params: [0] item name, [1] primary key, [2] client parameter.
                    EstroApplication.Current.CreateCardAsync((string)((object[])command.Params)[0], (card) =>
                    {
                        // The creation callback may run off the window's thread, so Show is
                        // marshalled to the window's dispatcher under mCTS.Token. The handle is
                        // set only inside that delegate, after Show returns.
                        DispatcherExt.SafeInvoke(Dispatcher, () =>
                        {
                            card.Show(((object[])command.Params)[1], ((object[])command.Params)[2]);
                            ewh.Set();
                        }, mCTS.Token);
                    }, (exception) =>
                    {
                        lastServerException = exception;
                        ewh.Set();
                    });
                    // Released either after the card is shown or by the error callback.
                    ewh.WaitOne();
                    if (lastServerException != null)
                        throw new StopCallingThreadException(lastServerException);
                    command.Processed = true;
                    return result;
                case "ShowActiveCard":
                    // Params: [0] item name, [1] primary key, [2] client parameter.
                    EstroApplication.Current.CreateActiveCardAsync((string)((object[])command.Params)[0], (card) =>
                    {
                        // Same flow as ShowCard, but it creates an active card.
                        DispatcherExt.SafeInvoke(Dispatcher, () =>
                        {
                            card.Show(((object[])command.Params)[1], ((object[])command.Params)[2]);
                            ewh.Set();
                        }, mCTS.Token);
                    }, (exception) =>
                    {
                        lastServerException = exception;
                        ewh.Set();
                    });
                    ewh.WaitOne();
                    if (lastServerException != null)
                        throw new StopCallingThreadException(lastServerException);
                    command.Processed = true;
                    return result;
                case "ShowActionView":
                    // Params: [0] item name, [1] entity, [2] client parameter, [3] server parameter.
                    EstroApplication.Current.CreateActionViewAsync((string)((object[])command.Params)[0], (actionView) =>
                    {
                        DispatcherExt.SafeInvoke(Dispatcher, () =>
                        {
                            // The entity is cast to AbstractActionViewEntity and [3] to
                            // GenericParamEntity, so wrong types in Params throw
                            // InvalidCastException inside the dispatched delegate.
                            actionView.Show((AbstractActionViewEntity)((object[])command.Params)[1], ((object[])command.Params)[2], (GenericParamEntity)((object[])command.Params)[3]);
                            ewh.Set();
                        }, mCTS.Token);
                    }, (exception) =>
                    {
                        lastServerException = exception;
                        ewh.Set();
                    });
                    ewh.WaitOne();
                    if (lastServerException != null)
                        throw new StopCallingThreadException(lastServerException);
                    command.Processed = true;
                    return result;
                case "ShowReport":
                    // Params: [0] item name, [1] entity, [2] client parameter, [3] server parameter,
                    // [4] print action.
                    EstroApplication.Current.CreateReportAsync((string)((object[])command.Params)[0], (report) =>
                    {
                        DispatcherExt.SafeInvoke(Dispatcher, () =>
                        {
                            // Reports take a fifth parameter, the PrintAction at [4], in addition
                            // to the entity, the client parameter and the server parameter.
                            report.Show((AbstractReportEntity)((object[])command.Params)[1], ((object[])command.Params)[2], (GenericParamEntity)((object[])command.Params)[3], (PrintAction)((object[])command.Params)[4]);
                            ewh.Set();
                        }, mCTS.Token);
                    }, (exception) =>
                    {
                        lastServerException = exception;
                        ewh.Set();
                    });
                    ewh.WaitOne();
                    if (lastServerException != null)
                        throw new StopCallingThreadException(lastServerException);
                    command.Processed = true;
                    return result;
                case "ShowDataView":
                    // Params: [0] item name, [1] entity, [2] client parameter, [3] server parameter.
                    EstroApplication.Current.CreateDataViewAsync((string)((object[])command.Params)[0], (dataView) =>
                    {
                        DispatcherExt.SafeInvoke(Dispatcher, () =>
                        {
                            // Same pattern as the action view, with an AbstractDataViewEntity at
                            // [1].
                            dataView.Show((AbstractDataViewEntity)((object[])command.Params)[1], ((object[])command.Params)[2], (GenericParamEntity)((object[])command.Params)[3]);
                            ewh.Set();
                        }, mCTS.Token);
                    }, (exception) =>
                    {
                        lastServerException = exception;
                        ewh.Set();
                    });
                    ewh.WaitOne();
                    if (lastServerException != null)
                        throw new StopCallingThreadException(lastServerException);
                    command.Processed = true;
                    return result;
                case "ShowWizard":
                    // nameItem, entity, viewContext, param
                    EstroApplication.Current.CreateWizardAsync((string)((object[])command.Params)[0], (wizard) =>
                    {
                        DispatcherExt.SafeInvoke(Dispatcher, () =>
                        {
                            // Params follow the ShowModal layout, with an AbstractWizardEntity at
                            // [1] and a GenericParamEntity at [3].
                            wizard.Show((AbstractWizardEntity)((object[])command.Params)[1], ((object[])command.Params)[2], (GenericParamEntity)((object[])command.Params)[3]);
                            ewh.Set();
                        }, mCTS.Token);
                    }, (exception) =>
                    {
                        lastServerException = exception;
                        ewh.Set();
                    });
                    ewh.WaitOne();
                    if (lastServerException != null)
                        throw new StopCallingThreadException(lastServerException);
                    command.Processed = true;
                    return result;
                case "SaveFileDialog":
                    // Returns the dialog's string directly, with no wait handle and without
                    // setting Processed.
                    // Params: [0] the file filter.
                    return DispatcherExt.SafeInvoke<string>(Dispatcher, () => WindowUtility.SaveFileDialog(this, null, (String)((object[])command.Params)[0]), mCTS.Token);
                case "SendMail":
                    var mailMessage = ((object[])command.Params)[0] as string;
                    // The completion callback is empty and nothing waits, so the caller goes on
                    // while the mail is still being sent.
                    SendMail(mailMessage, () => { });
                    command.Processed = true;
                    break;
                case "StartProcess":
                    String fileName = ((object[])command.Params)[0] as String;
                    String Arguments = ((object[])command.Params)[1] as String;

                    try
                    {
                        // If starting the process throws, the error is shown to the user and not
                        // rethrown, and the command is still marked processed.
                        Process.Start(new ProcessStartInfo { FileName = fileName, Arguments = Arguments });
                    }
                    catch (Exception ex)
                    {
                        ShowUserMessage(ex, () => { });
                    }
                    command.Processed = true;
                    break;
                case "ShowComposeMail":
                    EMailEntity composeMailAttachments = ((object[])command.Params)[0] as EMailEntity;
                    // [1] and [2] use hard casts: a null [1] fails when unboxed to bool, and a
                    // wrong type in either throws InvalidCastException. [0] uses as, so a wrong
                    // type becomes null.
                    Boolean openItemComposeMailNow = (bool)((object[])command.Params)[1];
                    DmsReportAttachment attachment = (DmsReportAttachment)((object[])command.Params)[2];
                    // None stays only if the result callback never runs. The error path throws
                    // before this is returned.
                    UserMessageResult composeMailresult = UserMessageResult.None;
                    OpenComposeMail(composeMailAttachments, openItemComposeMailNow, attachment, (mailResult) =>
                    {
                        composeMailresult = mailResult;
                        ewh.Set();
                    }, (exception) =>
                    {
                        lastServerException = exception;
                        ewh.Set();
                    });
                    ewh.WaitOne();
                    if (lastServerException != null)
                        throw new StopCallingThreadException(lastServerException);
                    command.Processed = true;
                    return composeMailresult;
                case "ShowDMSDocumentPicker":
                    // Starts empty and is replaced by the picker's document list in the success
                    // callback. That list is returned after the wait.
                    var searchResult = new System.Collections.Generic.List<DMSDocInfo>();


                    ShowDMSDocumentPicker((documents) =>
                    {
                        // Operazioni lato client
                        searchResult = documents;
                        ewh.Set();
                    }, (exception) =>
                    {
                        // Operazioni lato client in caso di errore                
                        lastServerException = exception;
                        ewh.Set();
                    });
                    ewh.WaitOne();
                    if (lastServerException != null)
                        throw new StopCallingThreadException(lastServerException);
                    command.Processed = true;
                    return searchResult;
                case "ShowInputBox":

                    // A hard cast, so Params[0] must be a TextItem or null.
                    var inputBoxMessage = (TextItem)((object[])command.Params)[0];
                    Object resultValue = null;

                    // This case and ShowReportDesigner pass the CancellationToken property,
                    // whereas the other dispatched cases pass mCTS.Token.
                    DispatcherExt.SafeInvoke(Dispatcher, () =>
                    {
                        // The value stays null unless the user confirms with OK.
                        InputBoxUC inputBox = new InputBoxUC { Message = inputBoxMessage };
                        ShowChildWindowAsync(inputBox, () =>
                        {
                            if (inputBox.Result == UserMessageResult.OK)
                                resultValue = inputBox.InputValue;
                            ewh.Set();
                        }, (exception) =>
                        {
                            // An error from the child window is shown here and not rethrown, so
                            // the caller gets null, the same as a cancelled input box.
                            ShowUserMessage(exception, () => { });
                            ewh.Set();
                        });
                    }, CancellationToken);
                    // There is no error check after this wait, because errors were already shown
                    // inside the callback.
                    ewh.WaitOne();

                    command.Processed = true;
                    return resultValue;
                case "ShowReportDesigner":
                    var itemName = (String)((object[])command.Params)[0];
                    var reportFile = (String)((object[])command.Params)[1];
                    // Collects the designer's output file, its description and any error messages.
                    // It is returned whether or not anything was saved.
                    var resultEntity = new ResultEntity();
                    DispatcherExt.SafeInvoke(Dispatcher, () =>
                    {
                        // The outcome is whether the designer saved the report (it then reports the
                        // saved file and its description, which go back in the result's data).
                        Action<bool> designerClosed = outcome =>
                        {
                            // A message box appears only when outcome is true. Both a detected
                            // save and an error pass true.
                            if (outcome)
                            {
                                string messageText;
                                // For example, one error with text "X" gives the error heading,
                                // then a blank line, then "X". With no errors, the success text is
                                // shown instead.
                                if (resultEntity.MessageList.HasErrors)
                                    messageText = "Si sono verificati i seguenti errori durante il salvataggio" + ":\n\n" + string.Join("\n", resultEntity.MessageList.Select(m => m.Text));
                                else
                                    messageText = "Le modifiche sono state apportate con successo";
                                MessageBox.Show(messageText, "Avviso",
                                    MessageBoxButton.OK);
                            }
                            ewh.Set();
                        };
                        DEReportDesignerDialog designer = new DEReportDesignerDialog();
                        designer.Init(itemName, reportFile, ServiceExceptionHandler);
                        ShowChildWindowAsync(designer, () =>
                        {
                            // Values are copied into the result before Dispose, so they stay
                            // readable afterwards.
                            resultEntity.Data.Add("ReportFile", designer.ReportFile);
                            resultEntity.Data.Add("ReportDescription", designer.ReportDescription);
                            // Counts as saved when the file path changed or a description was set.
                            // With reportFile "a.rpt", an unchanged path and an empty description,
                            // saved is false and no message box appears. A description such as
                            // "Sales" makes it true.
                            bool saved = designer.ReportFile != reportFile || !string.IsNullOrEmpty(designer.ReportDescription);
                            designer.Dispose();
                            designerClosed(saved);
                        }, (exception) =>
                        {
                            resultEntity.MessageList.Add(new MessageItem(exception.Message));
                            // Passing true forces the message box. Because MessageList now has an
                            // error, it lists the exception message.
                            designerClosed(true);
                        });
                    }, CancellationToken);
                    ewh.WaitOne();
                    command.Processed = true;
                    return resultEntity;
            }
            // Reached by every case that uses break and by any unrecognized key.
            return null;
        }


        /// <summary>
        /// Opens a card or active card named in Params[0], showing it with Params[1] and Params[2].
        /// It sets ewh on success or on a same-window refusal and passes every failure to
        /// exceptionCallback, so exactly one of these releases the caller. The caller may pass a
        /// null ewh.
        /// </summary>
        private void ShowCardOrActiveCardCore(IUICommand command, EventWaitHandle ewh, Action<Exception> exceptionCallback)
        {
            var nameItem = ((object[])command.Params)[0] as string;
            if (!string.IsNullOrEmpty(nameItem))
            {
                // A card window is not allowed to open its own item again. The user gets an
                // informational message instead, and nothing is created.
                if ((this is WindowCardBase || this is WindowActiveCardBase) && nameItem == mMenuItemConfig.Name)
                {
                    DispatcherExt.SafeInvoke(Dispatcher, () =>
                    {
                        var messageItem = new MessageItem("La maschera che si sta cercando di aprire è la stessa di quella attualmente in uso", -1, MessageType.Info);
                        var messageItems = new MessageList()
                        {
                            messageItem
                        };

                        ShowUserMessage(new TextItem("Operazione non consentita", -1), messageItems);
                    }, mCTS.Token);

                    // Setting the handle without reporting an exception lets the caller mark the
                    // command processed even though nothing was opened.
                    if (ewh != null) ewh.Set();
                    return;
                }

                // The wait cursor is cleared in both the success and the error callbacks, so it is
                // not left on after either outcome.
                EstroApplication.Current.SetWaitCursor();
                EstroApplication.Current.CreateCardOrActiveCardAsync(nameItem, (iCardsBase) =>
                {
                    EstroApplication.Current.UnsetWaitCursor();

                    DispatcherExt.SafeInvoke(Dispatcher, () =>
                    {
                        iCardsBase.Show(((object[])command.Params)[1] /*teEntityDetail*/, ((object[])command.Params)[2] /*uibps*/);
                    }, mCTS.Token);

                    // The handle is set after SafeInvoke returns, on the thread that ran the
                    // creation callback.
                    if (ewh != null) ewh.Set();
                }, (ex) =>
                {
                    EstroApplication.Current.UnsetWaitCursor();
                    exceptionCallback(ex);
                });
            }
            else
            {
                // A null or empty item name is reported as an exception through the callback. In
                // OnUIShowCommands this rethrows as StopCallingThreadException.
                exceptionCallback(new Exception(new TextItem("Indicare item da aprire", -1).Text));
            }
        }
    }
}
