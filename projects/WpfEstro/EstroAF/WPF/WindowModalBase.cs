/*
 * Hosts a configurable modal or modeless item window whose configuration, entity and actions come
 * from a modal service client. Init must run first because it creates that client, and ShowItem
 * then loads the configuration before showing the window. Until LoadConfig has filled mConfig, the
 * members that read it without a null check will throw. OnApplyTemplate uses the UIModalItem mode
 * to pick either the standard Ok/Cancel bar or the custom toolbar, and to build the command list.
 * Each action passes through AllowAction, then ExecuteActionOnManagerAsync, then
 * ExecuteAfterActionOnManagerAsync. Closing copies the entity's Result into Output unless the
 * window is read-only, an error occurred or it was cancelled, and OnClosed then runs the caller's
 * callback.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Resources;
using System.Windows.Shapes;
using System.Windows.Threading;
using Pellarex.EstroAF;
using Pellarex.EstroAF.CommandPattern;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.WPF.Core;

namespace Pellarex.EstroAF.WPF
{
	public class WindowModalBase : ItemWindowBase
	{
		ModalToolbar mPartStandardToolbar = null;
		Panel mPartStandardToolbarButtonPanel = null;
		ESButton mOkButton = null;
		ESButton mCancelButton = null;
		ModalToolbar mPartCustomToolbar = null;
		private Brush mControlBorder;
		private Brush mTitleBarBackground;
		private Brush mTitleForeground;
		private Shape mPartTitleBarBackground;
		ModalServiceClient mServiceClient;
		UIModalItem mUIModalItem;
		/// <summary>
		/// Replaced by LoadConfig and RefreshItemConfig; the extension and grid-definition members
		/// dereference it directly, so they need LoadConfig to have completed first.
		/// </summary>
		internal ModalConfig mConfig;
		/// <summary>
		/// Names of commands that close the window after they execute. It is rebuilt from mCommands
		/// in OnApplyTemplate, read by the default branch of ExecuteActionOnManagerAsync, and set
		/// to null by Dispose.
		/// </summary>
		private IList<string> mCustomClosingAction = new List<string>();
		/// <summary>
		/// Stored by ShowItem and invoked from OnClosed once the window has closed.
		/// </summary>
		Action mCloseCallback;
		/// <summary>
		/// Set only by the Cancel after-action, just before Close, so that OnClosing does not copy
		/// the entity result into Output.
		/// </summary>
		bool mCancelClosing;
		internal AbstractBindableEntity SourceEntity { get; set; }
		public object Output { get; set; }
		public UIModalItem UIModalItem
		{
			get { return mUIModalItem; }
			set 
			{
				// Only a changed value schedules EnsureUIModalItem, which is cancellable through
				// mCTS. That method does nothing while the template parts are missing, which is
				// why OnApplyTemplate calls it again at its end.
				if (mUIModalItem != value)
				{
					mUIModalItem = value;
					Dispatcher.SafeBeginInvoke(EnsureUIModalItem, mCTS.Token);
				}
			}
		}
		/// <summary>
		/// When true and the window has no explicit size, the SourceInitialized handler enlarges
		/// the window to about 90% of its owner.
		/// </summary>
		protected bool mContainSizeInOwnerWindow = true;
		bool mIsModless;
		public WindowModalBase()
		{
			DefaultStyleKey = typeof(WindowModalBase);
			// OnApplyTemplate passes this delegate to the dynamic container helper, so every
			// dynamically bound element goes through BindingAndReadonlyRoutine.
			mBindingActionDelegate = BindingAndReadonlyRoutine;
			ResizeMode = ResizeMode.NoResize;
		}
		private void BindingAndReadonlyRoutine(FrameworkElement parent, FrameworkElement element, object param)
		{
			WindowUtility.BindingActionRoutine(parent, element, param);
			// Normal binding runs first. Browsing mode is then switched on only for read-only
			// windows; when the window is editable, IsBrowsing is left as the control had it.
			if (IsReadonly)
			{
				IControlBinding cb = element as IControlBinding;
				if (cb != null) cb.IsBrowsing = IsReadonly;
				IListBinding lb = element as IListBinding;
				if (lb != null) lb.IsBrowsing = IsReadonly;
			}
		}
		public MenuItemConfig MenuItemConfig
		{
			get { return mMenuItemConfig; }
		}
		protected override List<UIContainer> GetExtensionUIContainers()
		{
			return mConfig.Extension.UIContainers;
		}
		protected override List<UIExtensionDynamicContainer> GetXAMLContainers()
		{
			return mConfig.Extension.UIXAMLContainers;
		}
		public override List<UIGridContainer> GetOverrideGridsAdvancedColumns()
		{
			return mConfig.Extension.UIOverrideGridContainers;
		}
		protected override void OnClosing(CancelEventArgs e)
		{
			base.OnClosing(e);
			var entity = GetEntity<AbstractModalEntity>();
			// Output takes the entity Result only for an editable window with no error that is not
			// closing through Cancel; the Cancel action has already set Output to null.
			if (!IsReadonly && entity != null && !mErrorOccured && !mCancelClosing) Output = entity.Result;
		}
		public override void OnApplyTemplate()
		{
			// Parts are looked up before base.OnApplyTemplate. Ok, Cancel and the title background
			// are null-checked later, but outside design mode both toolbars are expected to exist
			// in the template.
			mPartStandardToolbar = this.Template.FindName("PART_StandardToolbar", this) as ModalToolbar;
			mPartStandardToolbarButtonPanel = this.Template.FindName("PART_StandardToolbarButtonPanel", this) as Panel;
			mOkButton = this.Template.FindName("Ok", this) as ESButton;
			mCancelButton = this.Template.FindName("Cancel", this) as ESButton;
			mPartCustomToolbar = this.Template.FindName("PART_CustomToolbar", this) as ModalToolbar;
			mPartTitleBarBackground = this.Template.FindName("PART_TitleBarBackground", this) as Shape;
			base.OnApplyTemplate();
			mDynamicContainerHelper.BindingActionDelegate = mBindingActionDelegate;
			if (!WpfUtility.IsDesignMode(this))
			{
				mPartStandardToolbar.CancellationToken = CancellationToken;
				mPartCustomToolbar.CancellationToken = CancellationToken;
				var xamlModal = GetXAMLEntryForModal();
				// The custom toolbar wins when the XAML entry defines ribbon actions or the mode
				// is Toolbar or ToolbarWithRefresh. The content is then pushed down by the default
				// toolbar height so the toolbar does not cover it.
				var hasCustomToolbar = xamlModal.RibbonActions.Count > 0 ||
					UIModalItem == UIModalItem.Toolbar || UIModalItem == UIModalItem.ToolbarWithRefresh;
				ModalToolbar toolbar = null;
				if (hasCustomToolbar)
				{
					mPartCustomToolbar.Visibility = Visibility.Visible;
					mPartStandardToolbar.Visibility = Visibility.Collapsed;
					toolbar = mPartCustomToolbar;
					mPartBoxUserDefinedContent.Margin = new Thickness(0, ModalToolbar.DEFAULT_TOOLBAR_HEIGHT, 0, 0);
				}
				else
				{
					mPartCustomToolbar.Visibility = Visibility.Collapsed;
					mPartStandardToolbar.Visibility = Visibility.Visible;
					toolbar = mPartStandardToolbar;
				}
				if (mOkButton != null)
				{
					// The Ok button is wired only in Ok and OkClose modes; in every other mode it
					// is hidden.
					if (UIModalItem == UIModalItem.Ok || UIModalItem == UIModalItem.OkClose)
					{
						WindowUtility.AttachCommandHandler(GetType(), mOkButton, CommandExecuted, CommandCanExecute);
					}
					else
					{
						mOkButton.Visibility = Visibility.Collapsed;
					}
				}
				var esc = new KeyGesture(Key.Escape);
				// Escape is always mapped to "Cancel". In OkClose mode with a Cancel button,
				// Escape becomes that button's gesture. Without a Cancel button, a standalone
				// routed Cancel command carries Escape instead. If a Cancel button exists in
				// another mode it is only collapsed.
				mKeyGestures[esc] = "Cancel";
				if (mCancelButton != null)
				{
					if (UIModalItem == UIModalItem.OkClose)
					{
						WindowUtility.AttachCommandHandler(GetType(), mCancelButton, CommandExecuted, CancelCommandCanExecute, esc);
						this.CommandBindings.Add(new CommandBinding(mCancelButton.Command, CommandExecuted, CancelCommandCanExecute));
					}
					else
					{
						mCancelButton.Visibility = Visibility.Collapsed;
					}
				}
				else
				{
					var cancelCommand = new RoutedCommand("Cancel", GetType());
					cancelCommand.InputGestures.Add(esc);
					this.CommandBindings.Add(new CommandBinding(cancelCommand, CommandExecuted, CancelCommandCanExecute));
				}
				//Associazione test del pulsante di chiusura
				var closeCommand = new CommandBinding(new RoutedCommand("Cancel", GetType()), CommandExecuted, CancelCommandCanExecute);
				this.CommandBindings.Add(closeCommand);
				// The title bar's close button gets its own Cancel routed command, so clicking it
				// runs the same CommandExecuted path as Cancel, and CanExecute always allows it.
				mTitleBar.ReplaceCloseCommandBinding(closeCommand);

				mCommands = new List<CommandDescriptor>();
				// mCommands has just been emptied, so inserting at 0 simply fills it. For
				// ToolbarWithRefresh the order is Refresh, Clean, separator, Ok, Cancel; plain
				// Toolbar gets only Ok and Cancel.
				if (UIModalItem == UIModalItem.Toolbar || UIModalItem == UIModalItem.ToolbarWithRefresh)
				{
					List<CommandDescriptor> tempCommands = new List<CommandDescriptor>();
					if (UIModalItem == UIModalItem.ToolbarWithRefresh)
					{
						tempCommands.Add(new CommandDescriptor(EstroAppCommands.RefreshCommand) { ModalCloseAction = false, Title = new TextItem("Aggiorna", -1).Text,
							Tooltip = new TextItem("Chiudi ignorando le modifiche", -1).Text, RequireValidation = true });
						tempCommands.Add(new CommandDescriptor(EstroAppCommands.CleanCommand) { ModalCloseAction = false, Title = new TextItem("Svuota", -1).Text,
							Tooltip = new TextItem("Svuota i filtri impostati", -1).Text, RequireValidation = false });
						tempCommands.Add(new CommandDescriptor(string.Empty) { IsSeparator = true });
					}
					tempCommands.Add(new CommandDescriptor(EstroAppCommands.OkCommand) { ModalCloseAction = true, Title = new TextItem("Conferma", -1).Text, 
						Tooltip = new TextItem("Chiudi mantenendo le modifiche", -1).Text, RequireValidation = true });
					tempCommands.Add(new CommandDescriptor(EstroAppCommands.CancelCommand) { ModalCloseAction = true, Title = new TextItem("Abbandona", -1).Text, 
						Tooltip = new TextItem("Chiudi ignorando le modifiche", -1).Text, RequireValidation = false });
					mCommands.InsertRange(0, tempCommands);
				}
				// Ribbon actions go just before Ok and are followed by a separator. For example,
				// with ToolbarWithRefresh and actions A and B, Ok sits at index 3. A and B are
				// inserted at 3 and 4, the separator at 3+2=5, and Ok moves to 6. Without an Ok
				// command, the actions are appended.
				if (xamlModal.RibbonActions.Count > 0)
				{
					var okCommand = mCommands.FirstOrDefault(a => a.EstroCommand == EstroAppCommands.OkCommand);
					if (okCommand != null)
					{
						var index = mCommands.IndexOf(okCommand);
						mCommands.InsertRange(index, xamlModal.RibbonActions);
						mCommands.Insert(index + xamlModal.RibbonActions.Count, new CommandDescriptor(string.Empty) { IsSeparator = true });
					}
					else mCommands.AddRange(xamlModal.RibbonActions);
				}
				// Both lists are taken from the descriptors before the buttons are generated; the
				// switch below then adds the built-in validating names.
				mValidationCommands = WindowUtility.ListValidatingCommand(mCommands);
				mCustomClosingAction = WindowUtility.ListCustomClosingAction(mCommands);

				WindowUtility.GenerateToolbarButton(this, mUIManager, toolbar, mCommands, CommandExecuted, CommandCanExecute);
				switch (UIModalItem)
				{
					case UIModalItem.OkClose:
						mValidationCommands.Add("Ok");
						break;
					case UIModalItem.Ok:
						mValidationCommands.Add("Ok");
						break;
					case UIModalItem.ToolbarWithRefresh:
						mValidationCommands.Add("Refresh");
						mValidationCommands.Add("Ok");
						break;
					default:
						mValidationCommands.Add("Ok");
						break;
				}
				EnsureUIModalItem();
			}
		}
		protected void CancelCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
		{
			// Cancel stays executable whatever the read-only or manager state.
			e.CanExecute = true;
		}

		protected override void OnInitResources()
		{
			base.OnInitResources();
			mControlBorder = WpfUtility.SafeFindResource<Brush>(this, "Control.Border", false);
			mTitleBarBackground = WpfUtility.SafeFindResource<Brush>(this, "Panel.Background", false);
			mTitleForeground = WpfUtility.SafeFindResource<Brush>(this, "Panel.Foreground", false);
		}

		protected override void OnEnsureVisualState()
		{
			base.OnEnsureVisualState();
			if (mPartTitleBarBackground != null)
			{
				mPartTitleBarBackground.Fill = mTitleBarBackground;
			}
			if (mPartCustomToolbar != null)
			{
				mPartCustomToolbar.BorderBrush = ControlTheme.ThemedResources.PanelForeground;
            }
        }

		protected override void OnEnsureForeground()
		{
			base.OnEnsureForeground();
			if (mPartResizeGrip != null)
			{
				// Shapes inside the resize grip are stroked with the alternative panel background;
				// other child types are skipped.
				foreach (var item in mPartResizeGrip.Children)
				{
					if (item is Shape shape) shape.Stroke = mPanelBackgroundAlternative;
				}
			}
		}
		void EnsureUIModalItem()
		{
			// Acts only once all three template parts are found. OkClose empties both toolbars, Ok
			// centres the standard button panel and hides Cancel, and other modes change nothing.
			if (mPartStandardToolbar != null && mPartStandardToolbarButtonPanel != null && mPartCustomToolbar != null)
			{
				switch (UIModalItem)
				{
					case UIModalItem.OkClose:
						mPartStandardToolbar.Items.Clear();
						mPartCustomToolbar.Items.Clear();
						break;
					case UIModalItem.Ok:
						mPartStandardToolbarButtonPanel.HorizontalAlignment = HorizontalAlignment.Center;
						if (mCancelButton != null)
						{
							mCancelButton.Visibility = Visibility.Collapsed;
						}
						break;
					default:
						break;
				}
			}
		}
		protected override object OnUICommandExecute(IUICommand command)
		{
			Exception lastServerException = null;
			ResultEntity result = null;
			// Params must be an object array holding the action name at 0 and the entity at 1. The
			// calling thread blocks on a manual-reset handle until either callback fires. A server
			// error is rethrown wrapped in StopCallingThreadException, and the busy indicator is
			// cleared only on success.
			if (command.Key == "ExecuteAction")
			{
				CheckWCFCallConditionsFromManager();
				SetBusyIndicator();
				var wh = new EventWaitHandle(false, EventResetMode.ManualReset);
				mServiceClient.ExecuteActionAsync((string)((object[])command.Params)[0],
					(AbstractModalEntity)((object[])command.Params)[1], r =>
					{
						UnsetBusyIndicator();
						result = r;
						wh.Set();
					}, ex =>
					{
						lastServerException = ex;
						wh.Set();
					});
				wh.WaitOne();
				if (lastServerException != null) throw new StopCallingThreadException(lastServerException);
				command.Processed = true;
				return ResultErrorManagement(result);
			}
			return base.OnUICommandExecute(command);
		}
		protected override bool AllowAction(string action)
		{
			// In Toolbar, ToolbarWithRefresh and OkClose modes, Ok needs an editable window and
			// manager approval, while Clean and Cancel are always allowed. For example, a
			// read-only OkClose window gives Ok false and Cancel true, and an unlisted action
			// falls through to the last line.
			if (UIModalItem == UIModalItem.Toolbar || UIModalItem == UIModalItem.ToolbarWithRefresh || UIModalItem == UIModalItem.OkClose)
            {
				switch (action)
				{
					case "Ok":
						if (!IsReadonly) return mUIManager.AllowAction(action);
						return false;
					case "Clean":
					case "Cancel":
						return true;
					default:
						break;
				}
			}
			// Ok mode allows every action; other cases need an editable window plus approval from
			// both base and manager.
			if (UIModalItem == UIModalItem.Ok) return true;
			return !IsReadonly && base.AllowAction(action) && mUIManager.AllowAction(action);
		}
		protected override void ExecuteActionOnManagerAsync(string action, Action callback)
		{
			ResultEntity result = null;
			switch (action)
			{
				case "Ok":
					// The entity is validated locally, and the manager runs only if
					// ShowResultAndContinue reports true; otherwise the callback is never invoked.
					result = ValidateEntity();
					ShowResultAndContinue(result, b =>
					{
						if (b) base.ExecuteActionOnManagerAsync(action, () => callback());
					});
					break;
				case "Cancel":
					// Output is cleared before the manager runs, so a later close returns null.
					Output = null;
					base.ExecuteActionOnManagerAsync(action, () => callback());
					break;
				case "Clean":
					ResetEntityAsync(() =>
					{
						base.ExecuteActionOnManagerAsync(action, () => callback());
					});
					break;
				case "Refresh":
					// After the manager completes, Refresh schedules focus on the first element at
					// background priority in place of the passed callback.
					result = ValidateEntity();
					ShowResultAndContinue(result, b =>
					{
						if (b) base.ExecuteActionOnManagerAsync(action, () =>
						{
							Dispatcher.SafeBeginInvoke(() => FocusFirstElement(false), DispatcherPriority.Background, CancellationToken);
						});
					});
					break;
				default:
					base.ExecuteActionOnManagerAsync(action, () =>
					{
						// Commands listed as closing actions copy the entity Result into Output
						// and close, but only when no error occurred; the passed callback is not
						// invoked here.
						if (mCustomClosingAction.Contains(action) && !mErrorOccured)
						{
							Output = GetEntity<AbstractModalEntity>().Result;
							Close();
						}
					});
					break;
			}
		}
		protected override void ExecuteAfterActionOnManagerAsync(string action, Action callback)
		{
			switch (action)
			{
				case "Ok":
					base.ExecuteAfterActionOnManagerAsync(action, new Action(() =>
					{
						var entity = GetEntity<AbstractModalEntity>();
						Action closingAction = () =>
						{
							Dispatcher.SafeInvoke(() => 
							{
								if (!mErrorOccured)
								{
									Close();
									entity = null;
								}
							},
							CancellationToken);
						};
						// With NoClose set, the window stays open after a successful Ok.
						if (entity.NoClose) return;
						var allList = WpfUtility.FindChildrenControls<ESListView>(this, a => a.ControlDescriptor != null &&
							   a.ControlDescriptor is ListViewControlDescriptor && 
							   ((ListViewControlDescriptor)a.ControlDescriptor).UserSelect != null).ToList();
                        // List views that have a UserSelect descriptor must fire it before
                        // closing. With none, the window closes directly. With one, it closes in
                        // that list's callback. With several, a worker thread fires them one by
                        // one.
                        if (allList.Count == 0)
                        {
							closingAction();
						}
                        else if (allList.Count < 2)
                        {
							allList[0].FireUserSelect(x => closingAction());
						}
						else
						{
							ThreadPoolHelper.QueueUserWorkItem(() =>
							{
								EventWaitHandle ewh = new EventWaitHandle(false, EventResetMode.AutoReset);
								// Each FireUserSelect is awaited on the auto-reset handle. With
								// lists A, B and C, A fires and the list becomes B and C, then B,
								// then C; once the list is empty, closingAction runs.
								while (allList.Count > 0)
								{
									allList.First().FireUserSelect(x =>
									{
										allList = allList.Skip(1).ToList();
										ewh.Set();
									});
									ewh.WaitOne();
								}
								closingAction(); 
							}, CancellationToken);
						}
					}));
					break;
				case "Cancel":
					base.ExecuteAfterActionOnManagerAsync(action, new Action(() =>
					{
						// The flag must be set before Close, because OnClosing reads it.
						mCancelClosing = true;
						Close();
					}));
					break;
				default:
					base.ExecuteAfterActionOnManagerAsync(action, callback);
					break;
			}
		}
		protected override List<WidgetConfig> GetWidgetConfig()
		{
			// Modal windows expose no widgets. The getters return empty results, and the catalog
			// and save methods below never invoke their callbacks.
			return new List<WidgetConfig>();
		}
		protected override void SetWidgetConfig(List<WidgetConfig> list)
		{
			
		}
		protected override void ReadEntityAsync(Action<AbstractBindableEntity> callback)
		{
			mServiceClient.ReadAsync(ServerParam, e =>
			{
				// The server-read entity is cloned for input handling. When a SourceEntity was
				// supplied, its input parameters are copied in before the callback receives the
				// entity.
				CloneEntityOnInput(e);
				if (SourceEntity != null) InitInputParameter(SourceEntity, e);
				callback((AbstractBindableEntity)e);
			});
		}

		protected override Type EntityType
		{
			get
			{
				// Returns null when no menu config or type name is set. Type.GetType also returns
				// null when the name cannot be resolved.
				if (mMenuItemConfig == null || String.IsNullOrEmpty(mMenuItemConfig.EntityQualifiedName)) return null;
				return Type.GetType(mMenuItemConfig.EntityQualifiedName);
			}
		}

		protected override void GetWidgetCatalog(Action<List<WidgetConfig>> callback)
		{
		}

		protected override void SaveWidgetSelections(List<string> selectedWidget, Action<bool> callback)
		{
		}

		protected override bool HaveWidgetsAvailable()
		{
			return false;
		}


		internal override UserGridDefinitions GetUserGridDefinitions()
		{
			if (mConfig.UserGridDefinitions != null) return mConfig.UserGridDefinitions;
			return null;
		}

		internal override void DiscardUserGridDefinitions()
		{
			mConfig.UserGridDefinitions = null;
		}

		protected override void GetWidgetConfig(string widgetName, Action<WidgetConfig> uiCallback)
		{
			((AbstractServiceClient)mServiceClient).GetWidgetConfigAsync(widgetName, uiCallback);
		}

		internal override AbstractServiceClient GetAbstractServiceClient()
		{
			return mServiceClient;
		}

		internal override void UpdateConfig(UserGridDefinitions extensions)
		{
			mConfig.UserGridDefinitions = extensions;
		}
		protected override void Dispose()
		{
			// Both toolbars are disposed and released before base.Dispose. The closing-action
			// list, the service client and the source entity are released afterwards.
			if (mPartStandardToolbar != null)
			{
				mPartStandardToolbar.Dispose();
			}
			mPartStandardToolbar = null;
			if (mPartCustomToolbar != null)
			{
				mPartCustomToolbar.Dispose();
			}
			mPartCustomToolbar = null;
			base.Dispose();
			if (mCustomClosingAction != null) mCustomClosingAction.Clear();
			mCustomClosingAction = null;
			if (mServiceClient != null) mServiceClient.Dispose();
			mServiceClient = null;
			SourceEntity = null;
		}
		protected override void OnSettingsLoad()
		{
			// Settings are keyed by the config item name, and a new entry is created when none is
			// stored. Width and Height are zeroed on load and again before save, so
			// base.OnSettingsLoad and OnSettingsSave always see a zero size.
			mSettings = UserSettings.Current.Load<ModalSettings>(mConfig.ItemName);
			if (mSettings == null)
				mSettings = new ModalSettings { Name = mConfig.ItemName };
			else
			{
				mSettings.Width = 0;
				mSettings.Height = 0;
			}
			base.OnSettingsLoad();
		}
		protected override void OnSettingsSave()
		{
			if (mSettings != null)
            {
				mSettings.Width = 0;
				mSettings.Height = 0;
			}
			base.OnSettingsSave();
		}
		
		public override void Init(MenuItemConfig menuItemConfig)
		{
			base.Init(menuItemConfig);
			// The client is created after base.Init using the menu item name and the window's
			// cancellation token. ShowItem, LoadConfig and ReadEntityAsync all depend on it.
			mServiceClient = new ModalServiceClient(menuItemConfig.Name, CancellationToken, ServiceExceptionHandler);
			SetServiceManager(mServiceClient);
			Title = menuItemConfig.Description;
		}

		public bool IsReadonly { get; internal set; }

		internal DynamicContainerHelper InitDynamicContainerHeper(IUIManager uIManager, DynamicContainerList dynamicList, 
			Grid dynamicContent, StackPanel fixedContent)
		{
			// Creates a fresh accordion list alongside the helper; AccordionItemList exposes that
			// list.
			mDynamicContainerHelper = new DynamicContainerHelper(this, uIManager, dynamicList, dynamicContent, fixedContent, null);
			mAccordionItemList = new List<ESAccordionItem>();
			return mDynamicContainerHelper;
		}
		public List<ESAccordionItem> AccordionItemList { get { return mAccordionItemList; } }

		internal bool CallAllowAction(string action)
		{
			return AllowAction(action);
		}

		internal void SetSettings(ModalSettings modalSettings)
		{
			mSettings = modalSettings;
		}
		internal void LoadConfig(Action callback)
		{
			// mConfig is replaced before the callback runs, so code inside the callback sees the
			// new configuration.
			mServiceClient.ReadConfigAsync(config =>
			{
				mConfig = config;
				callback();
			});
		}
		public void ShowItem(Action callback, bool isModless = false)
		{
			mCloseCallback = callback;
			mIsModless = isModless;
			// Both modes use Show rather than ShowDialog. An owned non-modeless window is centred
			// on its owner, and when neither Width nor Height is set it also resizes itself at
			// SourceInitialized.
			LoadConfig(() =>
			{
				if (Visibility != Visibility.Visible)
				{
					if (isModless)
					{
						Show();
					}
					else
					{
						if (Owner != null)
						{
							WindowStartupLocation = WindowStartupLocation.CenterOwner;
							if (double.IsNaN(Width) && double.IsNaN(Height))
								SourceInitialized += WindowModalBase_SourceInitialized;
						}
						Show();
					}
				}
				else
				{
					// An already visible window is restored from minimized, receives the current
					// ClientParam and SDKParam on its manager, and is activated. The wait cursor
					// is cleared in both branches.
					if (WindowState == WindowState.Minimized) WindowState = WindowState.Normal;
					((AbstractUIManager)UIManager).ClientParam = ClientParam;
					((AbstractUIManager)UIManager).SDKParam = SDKParam;
					Activate();
				}
				EstroApplication.Current.UnsetWaitCursor();
			});
		}	

		// Recupero dimensione finestra da padre
		private void WindowModalBase_SourceInitialized(object sender, EventArgs e)
		{
			double w = 0.9;
			double h = 0.9;
			// The handler removes itself, so the sizing runs once.
			SourceInitialized -= WindowModalBase_SourceInitialized;
			if (mContainSizeInOwnerWindow)
			{
				// The window only grows, and only when the owner is larger. For example, with an
				// owner of 1000x800 and a window of 600x500, Height becomes max(720,500)=720 and
				// Top becomes Owner.Top+40. Width becomes 900 and Left becomes Owner.Left+50. A
				// maximized owner is treated as starting at 0.
				if (Owner.ActualHeight > ActualHeight)
				{
					MinHeight = Math.Max(Owner.ActualHeight * h, ActualHeight);
					Height = MinHeight;
					Top = (Owner.WindowState == WindowState.Maximized ? 0 : Owner.Top) + ((Owner.ActualHeight - Height) / 2);
				}
				if (Owner.ActualWidth > ActualWidth)
				{
					MinWidth = Math.Max(Owner.ActualWidth * w, ActualWidth);
					Width = MinWidth;
					Left = (Owner.WindowState == WindowState.Maximized ? 0 : Owner.Left) + ((Owner.ActualWidth - Width) / 2);
				}
			}
		}
		protected override void OnClosed(EventArgs e)
		{
			base.OnClosed(e);
			// The caller's callback runs after base cleanup on close.
			if (mCloseCallback != null) mCloseCallback();
		}
		internal void SetUIManager(IUIManager manager)
		{
			mUIManager = manager;
		}
		protected override bool OnReceiveWeakEvent(Type managerType, object sender, EventArgs e)
		{
			// An IsChecked change on a toggle descriptor is mirrored onto the custom-toolbar
			// button with the same command name, on the dispatcher. True is returned only when
			// such a button was updated; otherwise the base handler receives the event.
			if (managerType == typeof(PropertyChangedEventManager) && (e as PropertyChangedEventArgs).PropertyName == "IsChecked")
			{
				var descriptor = sender as ToggleButtonControlDescriptor;
				if (descriptor != null)
				{
					var cmdDescriptor = mCommands.FirstOrDefault(a => a.Name == descriptor.CommandName);
					if (mPartCustomToolbar != null && cmdDescriptor != null && Dispatcher.SafeInvoke(() =>
					{
						foreach (var item in mPartCustomToolbar.Items.OfType<ESButton>())
						{
							if (item != null && item.Name == cmdDescriptor.Name)
							{
								item.IsChecked = descriptor.IsChecked;
								return true;
							}
						}
						return false;
					}, CancellationToken)) return true;
				}
			}
			return base.OnReceiveWeakEvent(managerType, sender, e);
		}
		internal override List<UserFormatCondition> GetUserFormatConditions()
		{
			// Reads from the loaded config when available; the setter updates both the config and
			// base.
			if (mConfig != null)
				return mConfig.FormatConditions;
			return base.GetUserFormatConditions();
		}

		internal override void SetUserFormatConditions(List<UserFormatCondition> condition)
		{
			if (mConfig != null)
				mConfig.FormatConditions = condition;
			base.SetUserFormatConditions(condition);
		}

		internal override ITemplateConfig GetTemplateConfig()
		{
			return mConfig;
		}

		protected override ScriptServiceClient GetScriptServiceClient()
		{
			return mServiceClient.Script;
		}

		protected override void RefreshItemConfig(Action callback)
		{
			// mConfig is replaced by the refreshed config, and the callback is optional.
			mServiceClient.RefreshConfigAsync(c =>
			{
				mConfig = c;
				callback?.Invoke();
			});
		}

		protected override bool GetScriptEnabled()
		{
			// Scripts are enabled for every modal window.
			return true;
		}

	}
}
