/*
 * Shows server result messages (errors, warnings and infos) to the user, marks window controls
 * with those messages, collects required-field validation, and answers UI commands raised through
 * the command pattern. ShowResultAndContinue chains ShowResultErrors, ShowResultWarnings and
 * ShowResultInfos, and each message display goes through the ShowUserMessage override, which first
 * marks the controls. OnUICommandExecute passes a command through a series of handlers until one
 * sets Processed. Many command cases block the calling thread on an EventWaitHandle until an
 * asynchronous service callback fires. The parts share mLastMessages, mErrorOccured and the mCTS
 * cancellation token.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.WPF;
using Pellarex.EstroAF.WPF.Core;
using Pellarex.EstroAF.WPF.UserControls;
using System.Threading;
using System.Windows.Threading;
using System.Text;
using Pellarex.EstroAF.CommandPattern;
using System.Windows.Resources;

namespace Pellarex.EstroAF.WPF
{
	public abstract partial class ItemWindowBase : WindowBase, System.Windows.IWeakEventListener, IScriptEditorHost
	{
		/// <summary>
		/// Runs in two hops. The manager's AfterActionOnGridRowAsync is posted to mUIManager's
		/// context, and its completion is posted back to the application UI operation, where
		/// OnAfterAction runs before callback. Because both calls share one try, callback is
		/// skipped if OnAfterAction throws; the exception is shown as a message instead.
		/// </summary>
		protected virtual void ExecuteAfterActionOnGridRowOnManagerAsync(string action, object row, Action callback)
		{
			mUIManager.SafePost((x) =>
			{
				try
				{
					((IUIManager)x).AfterActionOnGridRowAsync(action, row, () =>
					{
						EstroApplication.Current.UIAsyncOperation.SafePost(new SendOrPostCallback((b) =>
						{
							try
							{
								this.OnAfterAction(action);
								callback();
							}
							catch(Exception ex)
							{
								this.ShowUserMessage(ex, () => { }, DialogWindowMode.NestedOrExternal);
							}
						}), this.CancellationToken);
					});
				}
				catch (Exception x2)
				{
					// Catches only exceptions thrown synchronously by AfterActionOnGridRowAsync;
					// in that case neither OnAfterAction nor callback runs.
					this.ShowUserMessage(x2, () => { }, DialogWindowMode.NestedOrExternal);
				}
			}, mUIManager, this.mCTS.Token);
		}

		/// <summary>
		/// Rebinding happens before callback, so the caller continues with the window already bound
		/// to the freshly read entity.
		/// </summary>
		protected void ResetEntityAsync(Action callback)
		{
			this.AnalizeInputAndReadEntityAsync(entity =>
			{
				this.ReBind(entity);
				callback();
			});
		}

		/// <summary>
		/// Base behaviour permits every action; overrides may veto one by returning false.
		/// </summary>
		protected virtual bool AllowAction(string action)
		{
			return true;
		}

		/// <summary>
		/// When errors exist, only errors are shown; infos appear only if ShowResultErrors
		/// displayed nothing, and warnings are never shown here. mErrorOccured is updated only when
		/// the result has messages, so a null or empty result leaves the previous flag. The same
		/// instance is returned for chaining.
		/// </summary>
		protected virtual ResultEntity ResultErrorManagement(ResultEntity result)
		{
			if (result != null && result.HasMessages)
			{
				if (!this.ShowResultErrors(result))
					ShowResultInfos(result);
				mErrorOccured = result.MessageList.HasErrors;
			}
			return result;
		}


		/// <summary>
		/// Replaces mLastMessages with this list, then applies the message routine to the main
		/// container, the fixed content, each loaded dynamic container, and each loaded accordion
		/// item. Unloaded containers are not visited.
		/// </summary>
		private void SetControlsErrorMessage(IEnumerable<MessageItem> list)
		{
			mLastMessages.Clear();
			mLastMessages.Add(list);
			WindowUtility.RecursiveActionOnChildren(mMainContainer, WindowUtility.MessageActionRoutine, list);
			if (mFixedContent != null)
				WindowUtility.RecursiveActionOnChildren(mFixedContent, WindowUtility.MessageActionRoutine, list);
			foreach (var cont in mUIManager.DynamicContainers.Where(a => a.IsLoaded))
			{
				DynamicContainerBase dcontainer = mDynamicUserControls[cont.Name];
				if (dcontainer != null)
					WindowUtility.RecursiveActionOnChildren(dcontainer, WindowUtility.MessageActionRoutine, list);
			}
			foreach (var cont in mAccordionItemList.Where(a => a.DynamicInfo.IsLoaded))
				WindowUtility.RecursiveActionOnChildren(cont.Content as DynamicContainerBase, WindowUtility.MessageActionRoutine, list);
		}

		/// <summary>
		/// Clears mLastMessages and walks the main container, header control, fixed content and
		/// dynamic content with the reset routine, which takes no argument.
		/// </summary>
		protected void ResetControlsErrorMessage()
		{
			mLastMessages.Clear();
			WindowUtility.RecursiveActionOnChildren(mMainContainer, WindowUtility.ResetMessageActionRoutine, null);
			if (HeaderUserDynamicControl != null)
				WindowUtility.RecursiveActionOnChildren(HeaderUserDynamicControl, WindowUtility.ResetMessageActionRoutine, null);
			if (mFixedContent != null)
				WindowUtility.RecursiveActionOnChildren(mFixedContent, WindowUtility.ResetMessageActionRoutine, null);
			if (mDynamicContent != null)
				WindowUtility.RecursiveActionOnChildren(mDynamicContent, WindowUtility.ResetMessageActionRoutine, null);
		}

		/// <summary>
		/// Walks the whole window plus the header and every dynamic and fixed user control, loaded
		/// or not, so mRequiredActionDelegate can add its messages to messageList.
		/// </summary>
		protected virtual void AddRequiredControlValidation(MessageList messageList)
		{
			WindowUtility.RecursiveActionOnChildren(this, mRequiredActionDelegate, messageList);
			if (HeaderUserDynamicControl != null)
				WindowUtility.RecursiveActionOnChildren(HeaderUserDynamicControl, mRequiredActionDelegate, messageList);
			foreach (DynamicContainerBase dynamicCont in mDynamicUserControls.Values)
				WindowUtility.RecursiveActionOnChildren(dynamicCont, mRequiredActionDelegate, messageList);
			foreach (DynamicContainerBase dynamicCont in mFixedUserControls.Values)
				WindowUtility.RecursiveActionOnChildren(dynamicCont, mRequiredActionDelegate, messageList);
		}

		/// <summary>
		/// Errors stop the flow with false. Warnings ask the user, and any answer but Yes gives
		/// false. Otherwise infos are shown and the result is true. Example: a result with one
		/// warning and one info, answered Yes, shows the info dialog and then calls callback(true).
		/// </summary>
		internal void ShowResultAndContinue(ResultEntity result, Action<bool> callback)
		{
			if (this.ShowResultErrors(result))
			{
				callback(false);
				return;
			}

			this.ShowResultWarnings(result, s =>
			{
				if (s != UserMessageResult.Yes)
				{
					callback(false);
					return;
				}

				this.ShowResultInfos(result);
				callback(true);
			});
		}

		internal bool ShowResultErrors(ResultEntity result)
		{
			return ShowResultErrors(result, new TextItem("Si sono verificati i seguenti errori:", -1));
		}

		/// <summary>
		/// Only Error-type items are shown. The method returns true and sets mErrorOccured when it
		/// showed something; a null result or one without errors returns false.
		/// </summary>
		internal bool ShowResultErrors(ResultEntity result, TextItem mainMessage)
		{
			if (result != null && result.MessageList.HasErrors)
			{
				IEnumerable<MessageItem> list = result.MessageList.Where(a => a.Type == MessageType.Error);
				ShowUserMessage(mainMessage, list);
				mErrorOccured = true;
				return true;
			}
			return false;
		}

		internal void ShowResultWarnings(ResultEntity result, Action<UserMessageResult> callback)
		{
			ShowResultWarnings(result, new TextItem("Si vuole ignorare gli avvertimenti e proseguire?", -1), callback, ServiceExceptionHandler);
		}

		/// <summary>
		/// Without warnings, or with a null result, callback receives Yes synchronously and no
		/// dialog appears. Otherwise the warning items and the question are shown in a
		/// WarningMessagesUC, and the user's answer is forwarded unchanged.
		/// </summary>
		internal void ShowResultWarnings(ResultEntity result, TextItem mainMessage, Action<UserMessageResult> callback, Action<Exception> exceptionCallback)
		{
			if (result != null && result.MessageList.HasWarnings)
			{
				IEnumerable<MessageItem> list = result.MessageList.Where(a => a.Type == MessageType.Warning);

				WarningMessagesUC warningUI = new WarningMessagesUC()
				{
					Messages = list,
					Question = mainMessage
				};

				ShowUserMessage(warningUI, uResult => callback(uResult), exceptionCallback, DialogWindowMode.NestedOrExternal);
			}
			else
				callback(UserMessageResult.Yes);
		}

		internal void ShowResultInfos(ResultEntity result)
		{
			if (result != null && result.MessageList.HasInfos)
			{
				IEnumerable<MessageItem> list = result.MessageList.Where(a => a.Type == MessageType.Info);
				ShowUserMessage(new TextItem("Informazioni aggiuntive:", -1), list);
			}
		}

		/// <summary>
		/// After binding is initialized, the controls are marked and the base dialog is shown,
		/// synchronously on the dispatcher. Before that, the call re-queues itself at Background
		/// priority and repeats until binding is ready or mCTS is cancelled.
		/// </summary>
		internal override void ShowUserMessage(TextItem message, IEnumerable<MessageItem> messageList)
		{
			if (mIsBindingInitialized)
				Dispatcher.SafeInvoke(
					() =>
					{
						this.SetControlsErrorMessage(messageList);
						base.ShowUserMessage(message, messageList);
					}, mCTS.Token);
			else
				Dispatcher.SafeBeginInvoke(() => this.ShowUserMessage(message, messageList), System.Windows.Threading.DispatcherPriority.Background, mCTS.Token);
		}

		/// <summary>
		/// Wraps a single MessageItem as the main text and passes an empty MessageList, so no
		/// per-control messages are supplied.
		/// </summary>
		protected void ShowUserMessage(MessageItem message)
		{
			this.ShowUserMessage((TextItem)message, new MessageList());
		}

		/// <summary>
		/// Each handler runs only while the command is still unprocessed, and res takes the return
		/// value of each handler that runs. Command parameters arrive as a positional object array.
		/// </summary>
		protected override object OnUICommandExecute(IUICommand command)
		{
			object res = base.OnUICommandExecute(command);
			if (!command.Processed)
				res = OnUIControlCommands(command);
			if (!command.Processed)
				res = OnUIShowCommands(command);
			if (!command.Processed)
				res = OnUIEDICommands(command);
			if (!command.Processed)
				res = OnUIPagedDataCommands(command);
			if (!command.Processed)
			{
				// The service client is fetched before the switch, and the UploadLargeFile case
				// captures it for its worker thread.
				var serviceClient = GetAbstractServiceClient();
				switch (command.Key)
				{
					case "SelectDynamicContainer":
						// Selection runs on the dispatcher, and its result is returned directly.
						return Dispatcher.SafeInvoke(() => mDynamicContainerHelper.SelectDynamicContent((string)((object[])command.Params)[0] as string), mCTS.Token);
					case "GetNotifier":
						string containerName = ((object[])command.Params)[0] as string;
						INotifyChangedToUIManager notifier = mUIManager.GetNotifier(containerName);
						command.Processed = true;
						return notifier;
					case "GetEntity":
						object type = ((object[])command.Params)[0] as string; // tipo chiave
						AbstractBindableEntity entity = ReadParamEntity(type as string, ((object[])command.Params)[1] as GenericParamEntity);
						command.Processed = true;
						return entity;
					case "CreateFile":
						string fileName = ((object[])command.Params)[0] as string;
						string fileExtension = ((object[])command.Params)[1] as string;
						Encoding encoding = (Encoding)((object[])command.Params)[2];
						// The manual-reset handle turns the callback-based WriteTextFile into a
						// synchronous boolean return value for the caller.
						EventWaitHandle ewh = new EventWaitHandle(false, EventResetMode.ManualReset);
						bool writeFileOk = false;
						WindowUtility.WriteTextFile(this, fileName, fileExtension, encoding, (v) =>
						{
							writeFileOk = v;
							ewh.Set();
						});
						ewh.WaitOne();
						command.Processed = true;
						return writeFileOk;
					case "GetClipboardText":
						string text = "";
						// Clipboard access is marshalled to the window's dispatcher. If that
						// invoke is cancelled, an empty string is returned.
						Dispatcher.SafeInvoke(() => text = Clipboard.GetText(), mCTS.Token);
						command.Processed = true;
						return text;
					case "WidgetGetUIManager":
						command.Processed = true;
						return mUIManager;
					case "GetProductScaledImage":
						string getProdImage = ((object[])command.Params)[0] as string;
						string getProdFileName = ((object[])command.Params)[1] as string;
						int getProdHeight = (int)((object[])command.Params)[2];
						byte[] getProdImageContent = null;
						EventWaitHandle ewhGetProdImage = new EventWaitHandle(false, EventResetMode.ManualReset);
						// The image is requested from a pool thread while the caller waits. On
						// failure the handle is set without assigning content, so the command
						// returns null.
						ThreadPoolHelper.QueueUserWorkItem(() =>
						{
							this.GetAbstractServiceClient().Image.GetScaledImageByNameAsync(getProdImage, getProdFileName, getProdHeight, (image) =>
							{
								getProdImageContent = image;
								ewhGetProdImage.Set();
							}, (exception) => ewhGetProdImage.Set());
						}, this.CancellationToken);
						ewhGetProdImage.WaitOne();
						command.Processed = true;
						return getProdImageContent;
					case "ShowModalAndScriptEditor":
						string userControlName = ((object[])command.Params)[0] as string;
						// Opens the named modal and returns null at once, without waiting for it
						// to close.
						this.ShowModalAsync(userControlName, null, null, null, null, false, null, null, true);
						command.Processed = true;
						return null;
					case "UploadLargeFile":
						string filePath = (string)((object[])command.Params)[0] as string;
						ResultEntity uplResult = null;
						Exception uplException = null;
						EventWaitHandle ewhUploadFile = new EventWaitHandle(false, EventResetMode.ManualReset);
						ThreadPoolHelper.QueueUserWorkItem(
							uf =>
							{
								serviceClient.UploadLargeFileAsync(filePath, (uploadResult) =>
								{
									uplResult = uploadResult;
									ewhUploadFile.Set();
								}, (exception) =>
								{
									uplException = exception;
									ewhUploadFile.Set();
								});
							},
							this.CancellationToken);
						// A service failure is rethrown on the waiting thread, wrapped in
						// StopCallingThreadException. On success, the "ServerFilePath" value from
						// the result's Data is returned.
						ewhUploadFile.WaitOne();
						if (uplException != null)
							throw new StopCallingThreadException(uplException);
						command.Processed = true;
						return uplResult.Data.Get<string>("ServerFilePath");
				}
			}
			return res;
		}

		internal virtual object OnScriptGetCardConfig()
		{
			return null;
		}

		/// <summary>
		/// Each case checks call conditions first, and the refresh cases set KeepControlState
		/// before refreshing. Refresh results are propagated into UIManager.Entity, and the
		/// select-all result is ignored. The method returns null in every case, so callers rely on
		/// Processed.
		/// </summary>
		private object OnUIPagedDataCommands(IUICommand command)
		{
			AbstractServiceClient serviceClient = GetAbstractServiceClient();
			switch (command.Key)
			{
				case "TempTableRefresh":
					CheckWCFCallConditionsFromManager();
					IPagedData pagedData = (IPagedData)((object[])command.Params)[0];
					pagedData.KeepControlState = true;
					serviceClient.Pager.PagedData.RefreshAsync(((object[])command.Params)[0] as IPagedData, r => UIManager.Entity.PropagateResultEntity(r));
					command.Processed = true;
					break;
				case "TempTable1NRefresh":
					CheckWCFCallConditionsFromManager();
					IPagedData1N pagedData1N = (IPagedData1N)((object[])command.Params)[0];
					pagedData1N.KeepControlState = true;
					serviceClient.Pager.PagedData1N.RefreshAsync(pagedData1N, r => UIManager.Entity.PropagateResultEntity(r));
					command.Processed = true;
					break;
				case "TempTableSelectAll":
					CheckWCFCallConditionsFromManager();
					TempTable tmpTable = ((object[])command.Params)[0] as TempTable;
					serviceClient.Pager.PagedData.SelectAllAsync((bool)((object[])command.Params)[1], MenuItemConfig.Name, UIManager.Entity, tmpTable.Name, null, (r) => { });
					command.Processed = true;
					break;
			}
			return null;
		}

		/// <summary>
		/// The four cases differ in single versus list reads and in whether Params[1] is a
		/// DataParameters or a GenericParamEntity. Each read runs inside the continuation given to
		/// BeforeCustomizeGetEntityDataInfo and waits there on the shared handle. Success or
		/// failure is recorded in captured locals.
		/// </summary>
		private object OnUIEDICommands(IUICommand command)
		{
			Exception lastServerExcetion = null;
			object resultObject = null;
			AbstractServiceClient serviceClient = GetAbstractServiceClient();
			EntityDataInfoBase entityInfoBase = null;
			EntityDataInfoBase[] entityList = null;
			EventWaitHandle ewh = new EventWaitHandle(false, EventResetMode.ManualReset);
			IsBusy();
			switch (command.Key)
			{
				case "GetEntityDataInfo":
					CheckWCFCallConditionsFromManager();
					SetBusyIndicator(1000);
					mUIManager.BeforeCustomizeGetEntityDataInfo((String)((object[])command.Params)[0], new CustomGetEdiOptions((DataParameters)((object[])command.Params)[1], null), () =>
					{
						serviceClient.EDI.ReadAsync(
							(String)((object[])command.Params)[0],
							((object[])command.Params)[1] as DataParameters,
							(edi) => { entityInfoBase = edi; ewh.Set(); },
							ex => { lastServerExcetion = ex; ewh.Set(); });
						ewh.WaitOne();
					});
					command.Processed = true;
					UnsetBusyIndicator();
					resultObject = entityInfoBase;
					break;
				case "GetEntityDataInfoArray":
					CheckWCFCallConditionsFromManager();
					SetBusyIndicator(1000);
					mUIManager.BeforeCustomizeGetEntityDataInfo((String)((object[])command.Params)[0], new CustomGetEdiOptions((DataParameters)((object[])command.Params)[1], null), () =>
					{
						serviceClient.EDI.ReadListAsync(
							(String)((object[])command.Params)[0],
							((object[])command.Params)[1] as DataParameters,
							(ediList) => { entityList = ediList; ewh.Set(); },
							ex => { lastServerExcetion = ex; ewh.Set(); });
						ewh.WaitOne();
					});
					command.Processed = true;
					UnsetBusyIndicator();
					resultObject = entityList;
					break;
				case "GetEntityDataInfo_Entity":
					CheckWCFCallConditionsFromManager();
					SetBusyIndicator(1000);
					mUIManager.BeforeCustomizeGetEntityDataInfo((String)((object[])command.Params)[0], new CustomGetEdiOptions(null, (GenericParamEntity)((object[])command.Params)[1]), () =>
					{
						serviceClient.EDI.ReadAsync(
							(String)((object[])command.Params)[0],
							(GenericParamEntity)((object[])command.Params)[1],//Tipo Entity!!!
							(edi) => { entityInfoBase = edi; ewh.Set(); },
							ex => { lastServerExcetion = ex; ewh.Set(); });
						ewh.WaitOne();
					});
					command.Processed = true;
					UnsetBusyIndicator();
					resultObject = entityInfoBase;
					break;
				case "GetEntityDataInfoArray_Entity":
					CheckWCFCallConditionsFromManager();
					SetBusyIndicator(1000);
					mUIManager.BeforeCustomizeGetEntityDataInfo((String)((object[])command.Params)[0], new CustomGetEdiOptions(null, (GenericParamEntity)((object[])command.Params)[1]), () =>
					{
						serviceClient.EDI.ReadListAsync(
							(String)((object[])command.Params)[0],
							(GenericParamEntity)((object[])command.Params)[1],//Tipo Entity!!!
							(ediList) => { entityList = ediList; ewh.Set(); },
							ex => { lastServerExcetion = ex; ewh.Set(); });
						ewh.WaitOne();
					});
					command.Processed = true;
					UnsetBusyIndicator();
					resultObject = entityList;
					break;
			}
			// Reached after UnsetBusyIndicator in each case, so the busy indicator is cleared
			// before a server error is rethrown to the caller.
			if (lastServerExcetion != null)
				throw new StopCallingThreadException(lastServerExcetion);
			return resultObject;
		}
	}
}
