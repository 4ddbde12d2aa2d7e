/*
 * Hosts the content panel of a separately loaded modal window inside this control, turning that
 * window into an embedded detail editor for one modal entity. Show creates and configures the
 * window, moves its panel into mainGrid and sets up the UI manager. The Loaded handler then
 * resolves the owning window and starts ReBind, which binds controls once the manager has the
 * entity. Execute routes commands either to the owner window, to the modal window, or handles grid
 * customization locally. Close and Cancel run the manager's "Ok" or "Cancel" action, and Dispose
 * tears the shared state down once.
 */
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.CommandPattern;
using Pellarex.EstroAF.Interfaces;
using Pellarex.EstroAF.WPF.Core;
using Pellarex.EstroAF.WPF.Core.ClassExtensions;
using Pellarex.EstroAF.WPF;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Threading;

namespace Pellarex.EstroAF.WPF.Core
{
	public partial class ModalDetailContainerUC : UserControl, IDetailContainer, IUICommandReceiver, IDisposable
	{
		/// <summary>
		/// Browsing flag that is pushed to child controls by the IsBrowsing setter or by the first
		/// binding pass in ReBind.
		/// </summary>
		private bool mIsBrowsing;

		/// <summary>
		/// Manager that is the panel's DataContext; it is created in UIManagerInit and set to null
		/// by Dispose.
		/// </summary>
		private IUIManager mUIManager;
		/// <summary>
		/// Host window, resolved only in the Loaded handler; until then CancellationToken falls
		/// back to None.
		/// </summary>
		private ItemWindowBase mOwner;
		private ModalSettings mSettings;
		/// <summary>
		/// Set after the first successful binding pass so that controls are bound only once,
		/// however many times ReBind runs.
		/// </summary>
		private bool mIsBindingInitialized;
		/// <summary>
		/// Code queue taken from the modal window; ReBind holds its queue while binding is pending
		/// and releases it afterwards.
		/// </summary>
		private ESCodeDecodeQueue mCodeQueueManager;
		/// <summary>
		/// Entity passed to Show; Close validates it and returns its Result.
		/// </summary>
		private AbstractModalEntity mEntity;
		/// <summary>
		/// Window whose content was moved here; Dispose closes it and grid customization reads its
		/// definitions.
		/// </summary>
		private WindowModalBase mModalWindow;

		public ModalDetailContainerUC()
		{
			InitializeComponent();
		}

		#region ##### Properties #####

		/// <summary>
		/// Set to the modal window in Show; Execute, Close and Cancel do nothing while it is null.
		/// </summary>
		public IUICommandReceiver CommandReceiver
		{
			get;
			set;
		}

		/// <summary>
		/// Used when Cancel completes with an error, and by Close when no errorCallback is passed.
		/// </summary>
		public Action<Exception> ExceptionCallback
		{
			get;
			set;
		}

		public Boolean IsBrowsing
		{
			get
			{
				return this.mIsBrowsing;
			}
			set
			{
				// The flag is pushed only on a real change, and EnsureIsBrowsing skips controls
				// that are not bound yet.
				if (this.mIsBrowsing != value)
				{
					this.mIsBrowsing = value;
					this.EnsureIsBrowsing();
				}
			}
		}

		/// <summary>
		/// Name passed to CreateModalAsync and used as the key for loading the ModalSettings.
		/// </summary>
		public string ItemName { get; internal set; }

		/// <summary>
		/// Filled lazily on the first ReBind dispatch and then reused.
		/// </summary>
		private Dictionary<String, String> TooltipList;

		/// <summary>
		/// Must be copied from the window before UIManagerInit runs, because UIManagerInit reads
		/// the manager type name from it.
		/// </summary>
		private MenuItemConfig mMenuItemConfig;

		/// <summary>
		/// Runs as a chain of asynchronous callbacks: create the modal item, load its window, load
		/// its config, then adopt the window's panel. The callback is invoked only at the end of
		/// the innermost step, and failures in creation go to ExceptionCallback.
		/// </summary>
		public void Show(object contextItem, object clientParam, Action callback)
		{
			AbstractModalEntity modalEntity = contextItem as AbstractModalEntity;

			EstroApplication.Current.CreateModalAsync(this.ItemName, (item) =>
			{
				item.SourceEntity = modalEntity;

				item.LoadWindowAsync(win =>
				{
					win.LoadConfig(() =>
					{
						this.CommandReceiver = win;
						EstroApplication.Current.UnsetWaitCursor();

						win.InputEntity = null;
						win.ServerParam = null;
						win.ClientParam = clientParam;
						win.ShowInTaskbar = false;
						mMenuItemConfig = win.MenuItemConfig;

						Panel mainPanel = win.Content as Panel;
						// Each container gets its own copy of the user's format list, and
						// UIManagerInit hands that copy to the manager.
						FormatInfoList = (FormatInfoList)UserContext.Current.FormatInfoList.Clone();
						this.UIManagerInit(mainPanel);
						((AbstractUIManager)mUIManager).ClientParam = clientParam;
						mainPanel.Margin = new Thickness(0);
						// Hides the caption area of every list inside the borrowed panel.
						WindowUtility.RecursiveActionOnChildren(mainPanel, PrepareListRecursiveAction);
						// A WPF element can have only one logical parent, so the panel must leave
						// the window before mainGrid can adopt it.
						win.Content = null;
						//Disable FilterBar
						foreach (var ctrl in WpfUtility.FindChildrenControls<ListViewBase>(mainPanel))
						{
							ctrl.EnabledFilterBar = false;
						}
						mainGrid.Children.Add(mainPanel);
						// A window with no explicit width (NaN) lets the panel stretch; a fixed
						// width keeps it left-aligned at that width.
						mainPanel.HorizontalAlignment = double.IsNaN(win.Width) ? HorizontalAlignment.Stretch : HorizontalAlignment.Left;
						mainPanel.Width = win.Width;
	
						mainGrid.Width = double.NaN;
						Height = win.Height;
						MinHeight = win.MinHeight;
						// Load current setting
						mSettings = UserSettings.Current.Load<ModalSettings>(this.ItemName);
						mCodeQueueManager = win.CodeQueueManager;
						win.SetUIManager(this.mUIManager);

						this.mModalWindow = win;
						this.mEntity = modalEntity;
						// Binding is deferred to Loaded because ReBind needs mOwner, which exists
						// only once the control is in a window.
						Loaded += ModalDetailContainerUC_Loaded;

						callback();
					});
				});
			}
			, ExceptionCallback);
		}

		/// <summary>
		/// Handler that unsubscribes itself, so it runs once even if the control is loaded again.
		/// </summary>
		void ModalDetailContainerUC_Loaded(object sender, RoutedEventArgs e)
		{
			Loaded -= ModalDetailContainerUC_Loaded;
			mOwner = Window.GetWindow(this) as ItemWindowBase;
			ReBind(this.mEntity);
		}

		protected FormatInfoList FormatInfoList { get; private set; }

		// Avvio UI Thread
		private void ReBind(AbstractModalEntity entity)
		{
			// Code triggers are held from here until binding has finished. The manager receives
			// the entity off the UI thread, and every continuation checks mDisposed or the
			// cancellation token so that it stops if the container was torn down meanwhile.
			this.mCodeQueueManager.Queuing = true;
			ThreadPoolHelper.QueueUserWorkItem((x) =>
			{
				if (this.mDisposed)
				{
					return;
				}
				this.mUIManager.SetEntityAsync(entity,
				() =>
				{
					if (CancellationToken.IsCancellationRequested || this.mDisposed)
						return;

					this.Dispatcher.SafeBeginInvoke(new Action(() =>
					{
						if (TooltipList == null)
						{
							TooltipList = WindowUtility.ReadTooltipList(mMenuItemConfig);
						}
						// Binding runs at Input priority and only when an entity exists.
						// mainGrid.Children[0] is the panel added in Show, and binding errors are
						// collected and shown in the owner.
						if (!mIsBindingInitialized && entity != null)
						{
							var binderList = new MessageList();
							WindowUtility.RecursiveActionOnChildren(this.mainGrid.Children[0] as FrameworkElement, WindowUtility.BindingActionRoutine, entity, binderList, mUIManager, mSettings, null, this.CommandReceiver);
							WindowUtility.RecursiveActionOnChildren(this.mainGrid.Children[0] as FrameworkElement, WindowUtility.IsBrowsingActionRouting, this.mIsBrowsing);
							mIsBindingInitialized = true;
							if (binderList.HasErrors)
							{
								this.mOwner.ShowUserMessage(new TextItem("Errore in binding", -1), binderList);
							}
							this.Focus();
						}
						// una volta eseguito il binding faccio partire il codetrigger
						this.Dispatcher.SafeBeginInvoke(new Action(() =>
						{
							// Queued at Background priority, which is lower than Input, so the
							// code queue is released only after the binding pass has run.
							if (this.mCodeQueueManager != null)
								this.mCodeQueueManager.Queuing = false;
						}), DispatcherPriority.Background, CancellationToken);
					}), DispatcherPriority.Input, CancellationToken);
					Log.TracePerformance(TracePerformanceType.Start, TracePerformanceCategory.Controlli, "ReBind");
				}); // end uiManager set entity
			}
			, CancellationToken);
		}

		/// <summary>
		/// Helper for RecursiveActionOnChildren that ignores every element that is not a
		/// ListViewBase.
		/// </summary>
		private void PrepareListRecursiveAction(FrameworkElement parent, FrameworkElement element, object param)
		{
			ListViewBase item = element as ListViewBase;
			if (item != null)
			{
				item.IsCaptionAreaVisible = false;
			}
		}

		#endregion ##### Properties #####

		/// <summary>
		/// Uses the manager type named in the menu config when there is one. Otherwise it falls
		/// back to the manager declared through the panel's DataContext binding. Init and
		/// CustomizeControlDescriptor are posted to the manager's own context, not called inline.
		/// </summary>
		protected void UIManagerInit(Panel mainPanel)
		{
			string qualifiedManagerName = null;
			if (mMenuItemConfig != null)
				qualifiedManagerName = mMenuItemConfig.ManagerQualifiedName;

			if (string.IsNullOrEmpty(qualifiedManagerName))
				mUIManager = this.GetUIManagerInstance(mainPanel);
			else
			{
				mUIManager = TypeHelper.Create(mMenuItemConfig.ManagerQualifiedName) as UIManagerBase;
				mUIManager.CommandReceiver = this;
				// Only managers created from the configured name are flagged as customized.
				mUIManager.IsCustomized = true; // provide to create a decorated columns UI
			}
			mUIManager.UIThreadId = EstroApplication.Current.UIThreadId;
			mUIManager.SetFormatInfoList(this.FormatInfoList);
			mUIManager.SafePost(x =>
			{
				var uim = (IUIManager)x;
				uim.Init();
				uim.CustomizeControlDescriptor();
			}, mUIManager, CancellationToken);
			// Set after the manager exists so that the panel's bindings resolve against it.
			mainPanel.DataContext = mUIManager;
		}

		// gestisco anche il caso di manager instanziati nell'xaml
		// in questo caso devo creare l'istanza al volo
		private UIManagerBase GetUIManagerInstance(Panel mainPanel)
		{
			// The XAML must leave DataContext unset and declare only a binding. A value that is
			// already present is rejected.
			if (mainPanel.DataContext != null)
			{
				throw new Exception("Istanza del manager non valida");
			}
			Binding managerBinding = BindingOperations.GetBinding(mainPanel, DataContextProperty);
			if (managerBinding != null && managerBinding.Source != null)
			{
				// The binding path names a property on the source, such as a manager locator. That
				// property must exist and still be null.
				PropertyInfo propInfo = ReflectionHelper.GetProperty(managerBinding.Source.GetType(), managerBinding.Path.Path);
				if (propInfo == null)
				{
					throw new Exception("Istanza del manager non valida");
				}
				var instance = propInfo.GetValue(managerBinding.Source);
				if (instance != null)
				{
					throw new Exception("Istanza del manager non valida");
				}
				// A new manager is created from the property's declared type, which therefore
				// needs a public parameterless constructor.
				var managerInstance = Activator.CreateInstance(propInfo.PropertyType) as UIManagerBase;
				((IUIManager)managerInstance).CommandReceiver = this;
				return managerInstance;
			}
			throw new Exception("Impostare sul DataContext della Grid il manager tramite manager locator");
		}

		/// <summary>
		/// Returns null when no CommandReceiver is set yet. Cases that end in break also return
		/// null after marking the command processed, and unknown keys fall through to the modal
		/// window.
		/// </summary>
		public object Execute(IUICommand command)
		{
			if (CommandReceiver != null)
			{
				switch (command.Key)
				{
					// Messages, focus, shortcuts, busy indicators and similar window-level
					// requests go to the host window rather than to the embedded one.
					case "CtrlShowUserMessage1":
					case "CtrlShowUserMessage6":
					case "CtrlShowUserMessage5":
					case "CtrlIsWindowShortcut":
					case "CtrlOpenBetweenFilterRequest":
					case "CtrlSetFocusOnFirstElement":
					case "Ctrl_Code_ShowBrowserAsync":
					case "CtrlIsWindowActive":
					case "CtrlCurrentChanged":
					case "CtrlRegisterAction":
					case "CtrlIsNestedModalOpened":
					case "CtrlRegisterContent":
					case "CtrlRunBindingActionRoutine":
					case "CtrlShowCardOrActiveCard":
					case "ShowUserMessage1":
					case "ShowUserMessage4":
					case "ShowUserMessage5":
					case "ShowUserMessage6":
					case "SaveFileDialog":
					case "SendMail":
					case "Ctrl_ShowBusyIndicator":
					case "Ctrl_HideBusyIndicator":
						return ((IUICommandReceiver)this.mOwner).Execute(command);
					case "ShowModal":
						// Params layout: [0] item name, [1] entity, [2] client param, [3] server
						// param, [4] a flag passed to ShowModalAsync.
						CustomOpenModalOptions cstOpenModalOptions = new CustomOpenModalOptions((AbstractModalEntity)((object[])command.Params)[1], ((object[])command.Params)[2], (GenericParamEntity)((object[])command.Params)[3]);
						Exception showModalLastServerException = null;
						object showModalOutput = null;
						// The inner callback blocks on this handle until ShowModalAsync reports
						// either a result or an exception, so the captured locals are filled
						// before they are read below.
						var ewh = new EventWaitHandle(false, EventResetMode.ManualReset);
						this.mUIManager.BeforeCustomizeOpenModal((string)((object[])command.Params)[0], cstOpenModalOptions, () => {
							AbstractModalEntity modalEntity = (AbstractModalEntity)((object[])command.Params)[1];
							object clientParam = ((object[])command.Params)[2];
							object sdkParam = cstOpenModalOptions.SDKParam;
							// A server param chosen in BeforeCustomizeOpenModal takes precedence
							// over the one in the command.
							GenericParamEntity serverParam = cstOpenModalOptions.ServerParam ?? (GenericParamEntity)((object[])command.Params)[3];
							
							((ItemWindowBase)mOwner).ShowModalAsync((string)((object[])command.Params)[0], modalEntity, clientParam, serverParam, sdkParam, (bool)((object[])command.Params)[4], (r) =>
							{
								showModalOutput = r;
								ewh.Set();
							},
							(ex) =>
							{
								showModalLastServerException = ex;
								ewh.Set();
							}, false);
							ewh.WaitOne();
						});
						// An error from the nested modal is rethrown to stop the calling thread
						// instead of returning an output.
						if (showModalLastServerException != null)
						{
							throw new StopCallingThreadException(showModalLastServerException);
						}
						command.Processed = true;
						return showModalOutput;
					case "CtrlGetFormatInfo":
						// Looks the key from Params[0] up in this container's cloned list, not the
						// user's shared one.
						FormatInfo formatInfo = this.FormatInfoList[((object[])command.Params)[0] as string];
						command.Processed = true;
						return formatInfo;
					case "CtrlGetContainerSettings":
						// The modal window builds the settings, and this container then
						// substitutes its own format list and manager.
						ContainerSettings settings = (ContainerSettings)this.CommandReceiver.Execute(command);
						settings.FormatInfoList = this.FormatInfoList;
						settings.Manager = this.mUIManager;
						return settings;
					case "CtrlDeclareActions":
						return this.CommandReceiver.Execute(command);
					case "CtrlPrepareWindowForGridDesigner":
						try
						{
						IListBinding uiControl = ((object[])command.Params)[0] as IListBinding;
						Action<GrigDesignerOpenParameters> future = ((object[])command.Params)[1] as Action<GrigDesignerOpenParameters>;
						// mi serve la configurazione corrente, potrebbe essere già stata registrata
						string listPropertyPathForLock = uiControl.GetPropertyPath();
						// Finds the stored grid definition whose PropertyPath matches the list
						// control. The future receives its owner and delete right, or null when
						// none is stored.
						GridDefinitionInfo gdInfo = this.mModalWindow.GetUserGridDefinitions().GridDefinitionInfoList.FirstOrDefault(a => a.PropertyPath == listPropertyPathForLock);
						if (gdInfo != null)
						{
							future(new GrigDesignerOpenParameters()
							{
								CustomizationOwner = gdInfo.Owner,
								CanDelete = gdInfo.CanDelete,
								CanChangeOpenDetailInModalWin = true
							});
						}
						else
						{
							future(null);
						}
						this.mOwner.SetIsGridDesignerVisibile(true);
						return null;
						}
						catch (Exception ex)
						{
							((WindowBase)Window.GetWindow(this)).ShowUserMessage(ex);
						}
						finally
						{	
							// Runs on both the success and the failure path, so the command is
							// always marked processed.
							command.Processed = true;
						}
						break;
					case "CtrlNotifyWindowGridDesignerClosed":
							this.mOwner.SetIsGridDesignerVisibile(false);
							command.Processed = true;
						break;
					case "CtrlOpenColumnSelector":
						try
						{
						IListBinding uiControl = ((object[])command.Params)[0] as IListBinding;
						Action<DataListViewCustomizationResult> openCSCallback = ((object[])command.Params)[1] as Action<DataListViewCustomizationResult>;
						IGridDesignerColumnSelector gridColumnSelector = GridDesignerColumnSelectorFactory.Create(this);
						IDialogControl cc = gridColumnSelector as IDialogControl;
						// The selector starts with an empty container list and sends its errors to
						// the host window.
						gridColumnSelector.Init(uiControl, new List<UIGridContainer>(), ShowExceptionInExternalWindow);

						this.mOwner.ShowDialogControlAsync(cc, () =>
						{

						try
						{
							// The caller's callback receives the selector's Result, or null when
							// there is none.
							if (gridColumnSelector.Result != null)
							{
								openCSCallback(gridColumnSelector.Result);
							}
							else
							{
								openCSCallback(null);
							}
						}
						catch (Exception ex)
						{
							mOwner.ShowUserMessage(ex);
							// An error while delivering the result still ends with a null
							// callback, so the caller is never left waiting.
							openCSCallback(null);
						}
						}, (ex) =>
						{
							mOwner.ShowUserMessage(ex);
						});
						}
						catch (Exception ex)
						{
							mOwner.ShowUserMessage(ex);
						}
						finally
						{	
							command.Processed = true;
						}
						break;
					case "CtrlSaveUserGridCustomDefinition":
						{
						try
						{
						IListBinding designUIControl = ((object[])command.Params)[0] as IListBinding;
						IListBinding binding = ((object[])command.Params)[1] as IListBinding;
						bool openDetailInModalWindow = (bool)((object[])command.Params)[2];
						List<String> userNameList = (List<String>)((object[])command.Params)[3];
						Action doAfterSave = (Action)((object[])command.Params)[4];
						Action<Exception> errorCallback = (Action<Exception>)((object[])command.Params)[5];
						this.SaveGridCustomDefinition(designUIControl, binding, openDetailInModalWindow, userNameList, doAfterSave, errorCallback);
						}
						catch (Exception ex)
						{
							mOwner.ShowUserMessage(ex);
						}
						finally
						{	
							command.Processed = true;
						}
						break;
						}
						
					case "CtrlRemoveUserGridCustomDefinition":
					IListBinding listBinding = ((object[])command.Params)[0] as IListBinding;
					string userName = ((object[])command.Params)[1] as string;
					Action<bool> callback = ((object[])command.Params)[2] as Action<bool>;
					TextItem msgTx = new TextItem("La personalizzazione delle colonne sarà rimossa, si vuole procedere con l'operazione?", -1);
					// The current user is compared without case. A different name switches to the
					// message that names the affected user.
					if (UserContext.Current != null && UserContext.Current.User.ToLower() != userName.ToLower())
					{
						msgTx = new TextItem("La personalizzazione delle colonne per l'utente {0} sarà rimossa, si vuole procedere con l'operazione?", -1, new string[] { userName });
					}
					this.mOwner.ShowUserMessage(msgTx, UserMessageButton.YesNo,
					(result) =>
					{
						// The busy indicator shown here is cleared on every path: by
						// RemoveGridCustomDefinition's callback or its error paths, or directly
						// when the user says No.
						this.mOwner.CallSetBusyIndicator(0);
						EstroApplication.Current.UnsetWaitCursor();
						if (result == UserMessageResult.Yes)
						{
							this.RemoveGridCustomDefinition(listBinding, userName, () =>
							{
								this.mOwner.CallUnsetBusyIndicator();
								callback(true);
							});
						}
						else
						{
							this.mOwner.CallUnsetBusyIndicator();
							callback(false);
						}
					},
					(ex) =>
					{
						mOwner.ShowUserMessage(ex);
						callback(false);
					});
					command.Processed = true;
					break;
					case "CtrlGetUserGridSettings":
					String item = ((object[])command.Params)[0] as string;
					Action<Dictionary<string, UserGridDefinitions>> gotAvailableGridDef = ((object[])command.Params)[1] as Action<Dictionary<string, UserGridDefinitions>>;
					Action<Exception> exCallback = ((object[])command.Params)[2] as Action<Exception>;
					// Reads the grid settings through the modal window's grid service client;
					// results and errors go straight to the caller's callbacks.
					mModalWindow.GetUserGridSettings(this.mModalWindow.GetAbstractServiceClient().Grid, item, gotAvailableGridDef, exCallback);
					command.Processed = true;
					break;
					case "CtrlApplyUserGridDefinitions":
					IListBinding uiControlInfo = ((object[])command.Params)[0] as IListBinding;
					var userGridDefinitions = (UserGridDefinitions)((object[])command.Params)[1];
					var messagelist = new MessageList();
					// Problems applying the definitions are collected rather than thrown and then
					// shown as one message.
					WindowUtility.ApplyUserGridDefinitions(userGridDefinitions, uiControlInfo, mModalWindow, messagelist, false);
					if (messagelist.HasErrors)
					{
						this.mOwner.ShowUserMessage(new TextItem("Personalizzazione utente", -1), messagelist);
					}
					command.Processed = true;
					break;
					case "CtrlShowConditionalFormattingEditor":
					IListBinding listControlInfo = ((object[])command.Params)[0] as IListBinding;
					var conditions = this.mModalWindow.GetUserFormatConditions();
					string sourceBindingPath = listControlInfo.PropertyPath;
					if (string.IsNullOrEmpty(listControlInfo.AutoProperty) == false)  // Strano bug automatcolumn se non c'è {this nel path. 
					{
							// Strips the binding markup from AutoProperty, for example "{Binding
							// Orders}" becomes "Orders}" and then "Orders".
							sourceBindingPath = listControlInfo.AutoProperty.Replace("{Binding ", "").Replace("}", "");
					}
					this.mOwner.ShowConditionalFormattingEditor(this.mModalWindow.GetAbstractServiceClient().Grid, sourceBindingPath, listControlInfo, conditions, (dbConditions) =>
					{
						// Conditions saved in the editor are stored back on the modal window.
						this.mModalWindow.SetUserFormatConditions(dbConditions);
					}, (ex) =>
					{
						ex.AddDebugData("Da Modale dei dettagli per item " + mModalWindow.MenuItemConfig.Name);
						mOwner.ShowUserMessage(ex, null, DialogWindowMode.OnlyNested);
					});
					command.Processed = true;
					break;
					case "CtrlAdvancedPasteOperation":
						string jsonToPaste = ((object[])command.Params)[0] as string;
						if (string.IsNullOrEmpty(jsonToPaste) == false)
						{
							// The manager is captured in a local so that the queued paste keeps
							// working even if Dispose clears mUIManager first.
							var currentManager = mUIManager;
							if (currentManager != null)
							{
								ThreadPoolHelper.QueueUserWorkItem(() =>
								{
									try
									{
										currentManager.Paste(jsonToPaste);
									}
									catch (Exception ex)
									{
										mOwner.ShowUserMessage(ex, null, DialogWindowMode.OnlyNested);
									}
								}, this.CancellationToken);
							}
						}
						// Empty or null text is ignored but the command still counts as processed.
						command.Processed = true;
						break;

					default:
						// Every key not listed above is handled by the embedded modal window.
						return this.CommandReceiver.Execute(command);
				}
			}
			return null;
		}

		private void ShowExceptionInExternalWindow(Exception ex)
		{
			this.mOwner.ShowUserMessage(ex);
		}

		/// <summary>
		/// Shared by every queued operation; this is the owner's token once Loaded has run and None
		/// before that.
		/// </summary>
		private CancellationToken CancellationToken
		{
			get
			{
				if (mOwner != null)
					return mOwner.CancellationToken;
				return CancellationToken.None;
			}
		}

		/// <summary>
		/// Checked by Dispose to run only once and by ReBind's callbacks to skip late work.
		/// </summary>
		Boolean mDisposed = false;
		// Implement IDisposable.
		public void Dispose()
		{
			if (mDisposed) return;
			mDisposed = true;

			// Unhooks Loaded first so that a control disposed before loading never starts ReBind.
			Loaded -= ModalDetailContainerUC_Loaded;
			BindingOperations.ClearAllBindings(this);
			this.VisualTreeRemoveAllEventHandlers();
			if (mCodeQueueManager != null)
			{
				((IDisposable)mCodeQueueManager).Dispose();
			}
			mCodeQueueManager = null;
			if (mUIManager != null)
			{
				// The manager is disposed on its own context. mOwner is cleared last so that this
				// call and later ones still receive the owner's token.
				mUIManager.SafePost(x => ((IDisposable)x).Dispose(), mUIManager, CancellationToken);
			}
			mUIManager = null;
			// CommandReceiver is the modal window set in Show; it is disposed when it supports
			// IDisposable and then closed through mModalWindow.
			IDisposable ido = CommandReceiver as IDisposable;
			if (ido != null)
				ido.Dispose();
			CommandReceiver = null;
			if (mModalWindow != null)
				mModalWindow.Close();
			mModalWindow = null;

			// Runs the dispose routine on every child, then drops the content and the owner
			// reference.
			WindowUtility.RecursiveActionOnChildren(this, WindowUtility.DisposeActionRoutine, null);
			this.Content = null;
			mOwner = null;
		}

		#region ###### IDetailContainer Implementation ############

		/// <summary>
		/// Does nothing when the container was never shown or is already disposed. Errors thrown
		/// while starting validation are shown in the owner.
		/// </summary>
		public void Close(Action<Boolean, Object> callback, Action<System.Exception> errorCallback = null)
		{
			if (CommandReceiver == null || mDisposed) // altrimenti dà errore in main context
				return;
			try
			{
				// Validation order: the focused control first, then pending data changes, then the
				// entity's own rules, and only then the manager's "Ok" action.
				WindowUtility.ValidateCurrentControl(this,
				(valid) =>
				{
					this.mUIManager.WaitForPendingDataChanged(() =>
					{
						if (valid)
						{
							// valido le formule dell'entità
							var entityValidation = this.ValidateEntity();
							// Entity errors are shown and the callback gets false, so the caller
							// keeps the editor open.
							if (entityValidation.MessageList.HasErrors)
							{
								this.mOwner.ShowResultErrors(entityValidation);
								if (callback != null)
									callback(false, null);
								return;
							}
							this.mUIManager.InvokeAfterDataChanged(() =>
							{
								this.Dispatcher.SafeInvoke(() =>
								{
									this.ExecuteActionOnManagerAsync("Ok",
									() =>
									{
										if (callback != null)
										{
											// Without a callback the container disposes itself
											// after a successful "Ok"; with one, disposing is left
											// to the caller.
											callback(true, mEntity.Result);
										}
										else
										{
											this.Dispose();
										}
									}, errorCallback ?? this.ExceptionCallback);
								}, this.CancellationToken);
							});
						}
						else
						{
							// An invalid current control reports false with no result.
							if (callback != null)
								callback(false, null);
						}
					});
				});
			}
			catch (Exception ex)
			{
				mOwner.ShowUserMessage(ex, () => { }, DialogWindowMode.OnlyNested);
			}
		}

		/// <summary>
		/// The entity must implement IValidationEntity, otherwise the cast throws; all messages are
		/// wrapped in a ResultEntity.
		/// </summary>
		private ResultEntity ValidateEntity()
		{
			var messages = new MessageList();
			((IValidationEntity)this.mEntity).CheckIsValid(messages);
			return new ResultEntity(messages);
		}

		// execute a manager action asynchronously
		private void ExecuteActionOnManagerAsync(string action, Action callback, Action<Exception> errorCallback = null)
		{
			// The action is started from the manager's context, and completion is posted back to
			// the application's UI async operation before the callback runs.
			this.mUIManager.SafePost(() =>
			{
				// non sul main thread.
				try
				{
					this.mUIManager.ActionAsync(action, () =>
					{
						ThreadPoolHelper.SafePost(EstroApplication.Current.UIAsyncOperation, (x) =>
						{
							try
							{
								callback();
							}
							catch (Exception ex)
							{
								// Errors, whether thrown by ActionAsync or by the callback, go to
								// errorCallback when given, otherwise to a nested message in the
								// owner.
								if (errorCallback == null)
								{
									this.mOwner.ShowUserMessage(ex, null, DialogWindowMode.OnlyNested);
								}
								else
								{
									errorCallback(ex);
								}
							}
						}, CancellationToken, null);
					});
				}
				catch (Exception ex)
				{
					if (errorCallback == null)
					{
						this.mOwner.ShowUserMessage(ex, null, DialogWindowMode.OnlyNested);
					}
					else
					{
						errorCallback(ex);
					}
				}
			}, CancellationToken);
		}

		/// <summary>
		/// Same wait chain as Close but with no validation. It runs the manager's "Cancel" action
		/// and does not dispose the container.
		/// </summary>
		public void Cancel(Action callback)
		{
			if (CommandReceiver == null || mDisposed) // altrimenti dà errore in main context
				return;
			try
			{
				this.mUIManager.WaitForPendingDataChanged(() =>
				{
					this.mUIManager.InvokeAfterDataChanged(() =>
					{
						this.Dispatcher.SafeInvoke(() =>
						{
							this.ExecuteActionOnManagerAsync("Cancel", () =>
							{
								if (callback != null)
									callback();
							}, ExceptionCallback);
						}, CancellationToken);
					});
				});
			}
			catch (Exception ex)
			{
				mOwner.ShowUserMessage(ex, () => { }, DialogWindowMode.OnlyNested);
			}
		}

		#endregion ###### IDetailContainer Implementation ############

		/// <summary>
		/// Before the first binding pass there is nothing to update, and ReBind applies the current
		/// flag itself.
		/// </summary>
		private void EnsureIsBrowsing()
		{
			if (this.mIsBindingInitialized)
			{
				WindowUtility.RecursiveActionOnChildren(this, WindowUtility.IsBrowsingActionRouting, this.mIsBrowsing);
			}
		}

		/// <summary>
		/// Saves the grid layout for the given users. UserName stays null here, unlike in
		/// RemoveGridCustomDefinition.
		/// </summary>
		private void SaveGridCustomDefinition(IListBinding designUIControl, IListBinding uiControl, bool openDetailInModalWindow, List<String> userNameList, Action saveCallback, Action<Exception> saveExceptionCallback)
		{
			try
			{
			    // The XAML column definitions include the window's overridden advanced columns,
			    // and the config update is delegated back to the modal window.
			    WindowBase.GridCustomDefinitionParameters pars = new WindowBase.GridCustomDefinitionParameters()
				{
					ItemName = mMenuItemConfig.Name,
					PropertyPath = uiControl.GetPropertyPath(),
					UserName = null,
					DesignUIControl = designUIControl,
					UIControl = uiControl,
					OpenDetailInModalWindow = openDetailInModalWindow,
					SaveCallback = saveCallback,
					SaveExceptionCallback = saveExceptionCallback,
					XamlColumnDefitions = uiControl.GetXamlColumnDefinitionWithAdvancedColumn(mModalWindow.GetOverrideGridsAdvancedColumns()),
					GridServiceClient = this.mModalWindow.GetAbstractServiceClient().Grid,
					userGridDefinitions = mModalWindow.GetUserGridDefinitions(),
					UpdateConfigDelegate = mModalWindow.UpdateConfig
				};
				this.mModalWindow.SaveGridCustomDefinition(userNameList, pars);
			}
			catch (Exception ex)
			{
				// Only errors thrown while building or starting the save land here; asynchronous
				// save errors go through SaveExceptionCallback.
				if (saveExceptionCallback != null)
				{
					saveExceptionCallback(ex);
				}
				else
				{
					mOwner.ShowUserMessage(ex);
				}
			}
		}

		/// <summary>
		/// Removes one user's layout. Both error paths clear the busy indicator that Execute set
		/// before calling this method.
		/// </summary>
		private void RemoveGridCustomDefinition(IListBinding uiControl, string userName, Action callback)
		{
			try
			{
			    WindowBase.GridCustomDefinitionParameters pars = new WindowBase.GridCustomDefinitionParameters()
				{
					ItemName = mMenuItemConfig.Name,
					PropertyPath = uiControl.GetPropertyPath(),
					UserName = userName,
					UIControl = uiControl,
					SaveCallback = callback,
					SaveExceptionCallback = (ex) =>
					{
						mOwner.CallUnsetBusyIndicator();
						mOwner.ShowUserMessage(ex);
					},
					GridServiceClient = this.mModalWindow.GetAbstractServiceClient().Grid,
					UpdateConfigDelegate = mModalWindow.UpdateConfig
				};
				this.mModalWindow.RemoveGridCustomDefinition(pars);
			}
			catch (Exception ex)
			{
				mOwner.CallUnsetBusyIndicator();
				mOwner.ShowUserMessage(ex);
			}
		}
	}
}
