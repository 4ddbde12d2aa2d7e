/*
 * Adds template handling to ItemWindowBase through the templates entry of the ribbon application
 * menu, along with script-editor host plumbing, service-client setup, a debug check on WCF calls,
 * and report, modal, mail, row-detail and JSON-export helpers. The template actions read the
 * selected name from the UCTemplates control and confirm with ShowUserMessage. They then call
 * manager.Template asynchronously and, on completion, update the cached ITemplateConfig and
 * refresh the template list. Most asynchronous work is marshalled back through
 * Dispatcher.SafeInvoke, SafeBeginInvoke or SafePost with the window's cancellation token. Callers
 * pass an optional callback that the paths shown invoke once the dialog or service call finishes.
 */
#region Using directives

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.WPF.Core;
using System.Threading;
using System.Windows.Input;
using System.Windows.Controls.Ribbon;
using RibbonApplicationMenu = Pellarex.EstroAF.WPF.Core.RibbonApplicationMenu;

#endregion

namespace Pellarex.EstroAF.WPF
{
	#region ItemWindowBase class implementation

	public abstract partial class ItemWindowBase : WindowBase, IWeakEventListener, IScriptEditorHost
	{
		/// <summary>
		/// Deletes the template selected in the ribbon's templates control. The protected "Base"
		/// template and an empty selection only show a message. Any other name asks for
		/// confirmation before calling the service. On "No" or after a message-only path, the
		/// callback is still invoked so the caller can continue.
		/// </summary>
		protected void DeleteTemplateAsyncCore(Action callback = null)
		{
			AbstractServiceClient manager = GetAbstractServiceClient();
			var config = GetTemplateConfig();
			var ribbonMenu = mMainRibbon.ApplicationMenu as RibbonApplicationMenu;
			if(ribbonMenu != null)
			{
				var item = ribbonMenu.ItemsSource.OfType<ApplicationMenuItem>().First(a => a.ID == RibbonApplicationMenuItems_Templates);
				if(item != null)
				{
					string templateName = (item.UIInstance as UCTemplates).SelectedTemplateName;
					// ToLower makes the check case-insensitive, so "BASE" or "Base" is refused. A
					// null name yields null and falls through to the empty-name branch.
					if(templateName?.ToLower() == "base")
					{
						ShowUserMessage(new TextItem("Non è possibile cancellare il Template Base"), UserMessageButton.OK, result =>
						{
							callback?.Invoke();
						}, ServiceExceptionHandler);
						return;
					}
					if(!string.IsNullOrEmpty(templateName))
					{
						ShowUserMessage(new TextItem("Sei sicuro di voler cancellare il template '{0}'?", -1, templateName),
							UserMessageButton.YesNo, result =>
						{
							if(result == UserMessageResult.Yes)
							{
								// Clears the cached selection when it names the template being
								// deleted, so later reads do not target a template that no longer
								// exists.
								if(mSelectedTemplateName != null && mSelectedTemplateName.Equals(templateName))
								{
									mSelectedTemplateName = null;
								}
								manager.Template.DeleteTemplateAsync(templateName, () =>
								{
									// Re-reads the config inside the completion instead of reusing
									// the one read earlier, so the removal applies to the config
									// current at that moment.
									ITemplateConfig templateConfig = GetTemplateConfig();
									// The match needs both the config's ItemName and the template
									// name. When nothing matches, Find returns null and the Remove
									// call removes nothing.
									TemplateEntity entity = templateConfig.Templates
										.Find(tE => tE.ItemName.Equals(templateConfig.ItemName) && tE.TemplateName.Equals(templateName));

									templateConfig.Templates.Remove(entity);
									// Removing the last entry also clears HasTemplate, keeping the
									// flag consistent with an empty list.
									if(templateConfig.Templates.Count == 0)
										templateConfig.HasTemplate = false;

									((UCTemplates)item.UIInstance).UpdateTemplateList();
									mTemplatePopup?.RefreshTemplates();
									callback?.Invoke();
									// Makes WPF re-query CanExecute so commands that depend on the
									// template list update without user input.
									CommandManager.InvalidateRequerySuggested();
								});
							}
							else
							{
								callback?.Invoke();
							}
						}, ServiceExceptionHandler);
						return;
					}

					else
					{
						ShowUserMessage(new TextItem("Selezionare un template da cancellare"), UserMessageButton.OK, r =>
						{
							callback?.Invoke();
						}, ServiceExceptionHandler);
						return;
					}
				}
			}
			callback?.Invoke();
		}

		/// <summary>
		/// Makes a template the default. A non-blank templateName argument overrides the ribbon
		/// selection. A null message skips the Yes/No confirmation and goes straight to
		/// MakeDefaultTemplateInternal.
		/// </summary>
		protected void MakeDefaultTemplateAsyncCore(TextItem message, string templateName = null, Action callback = null)
		{
			var manager = GetAbstractServiceClient();
			var config = GetTemplateConfig();

			var ribbonMenu = mMainRibbon.ApplicationMenu as RibbonApplicationMenu;
			if(ribbonMenu != null)
			{
				var item = ribbonMenu.ItemsSource.OfType<ApplicationMenuItem>().First(a => a.ID == RibbonApplicationMenuItems_Templates);
				if(item != null)
				{
					string internalTemplateName = (item.UIInstance as UCTemplates).SelectedTemplateName;
					// For example, templateName "  " is blank, so the ribbon selection is kept.
					// "Orders" replaces it.
					if(!string.IsNullOrWhiteSpace(templateName))
						internalTemplateName = templateName;

					if(!string.IsNullOrEmpty(internalTemplateName))
					{
						if(message != null)
							ShowUserMessage(message, UserMessageButton.YesNo, result =>
							{
								if(result == UserMessageResult.Yes)
								{
									MakeDefaultTemplateInternal(item, config, internalTemplateName, manager, callback);
								}
								else
								{
									callback?.Invoke();
								}
							}, ServiceExceptionHandler);
						else
							MakeDefaultTemplateInternal(item, config, internalTemplateName, manager, callback);
						return;
					}

					else
					{
						ShowUserMessage(new TextItem("Selezionare un template da rendere di default"), UserMessageButton.OK, r =>
						{
							callback?.Invoke();
						}, ServiceExceptionHandler);
						return;
					}
				}
			}
			callback?.Invoke();
		}

		/// <summary>
		/// Clears every local default flag before the service call and sets the matching entry in
		/// the completion. Until the service answers, no local entry is marked default.
		/// </summary>
		private void MakeDefaultTemplateInternal(ApplicationMenuItem item, ITemplateConfig config, string templateName, 
			AbstractServiceClient manager, Action callback = null)
		{
			config.Templates.ForEach(a => a.TemplateDefault = false);

			manager.Template.MakeDefaultTemplateAsync(templateName, () =>
			{
				ITemplateConfig templateConfig = GetTemplateConfig();
				TemplateEntity entity = templateConfig.Templates
					.Find(tE => tE.ItemName.Equals(templateConfig.ItemName) && tE.TemplateName.Equals(templateName));
				if(entity != null)
				{
					entity.TemplateDefault = true;
				}

				((UCTemplates)item.UIInstance).UpdateTemplateList();
				callback?.Invoke();
				CommandManager.InvalidateRequerySuggested();
			});
		}

		/// <summary>
		/// Marks the template named exactly "Base" as default, but only when no entry is already
		/// default. This comparison is case-sensitive, unlike the check in the delete path.
		/// </summary>
		internal void SetBaseTemplateAsDefaultIfNoOther(ITemplateConfig config)
		{
			if(config.Templates.FirstOrDefault(a => a.TemplateDefault) == null)
			{
				TemplateEntity baseTemplate = config.Templates.FirstOrDefault(a => a.TemplateName == "Base");
				if(baseTemplate != null)
					baseTemplate.TemplateDefault = true;
			}
		}

		/// <summary>
		/// Stores the name in mSelectedTemplateName before the read, so the delete path can compare
		/// against it later. Subclasses may override this to change how the entity is read.
		/// </summary>
		protected virtual void ReadFromTemplateAsync<T>(AbstractServiceClient manager, ITemplateConfig config, string templateName, Action<T> callback) where T : AbstractBindableEntity
		{
			mSelectedTemplateName = templateName;
			manager.Template.ReadTemplateAsync<T>(mSelectedTemplateName, e =>
			{
				callback?.Invoke(e);
			});
		}

		/// <summary>
		/// Loads the template named by mSelectTemplateName into an entity of type T. The busy
		/// indicator is set before the read and cleared in its completion. The ribbon menu is
		/// closed once more on the dispatcher after the callback. With no name, the user is told to
		/// pick one and the callback receives null, so callers must handle a null entity.
		/// </summary>
		protected void ReadFromTemplateAsyncCore<T>(Action<T> callback) where T : AbstractBindableEntity
		{
			var manager = GetAbstractServiceClient();
			var config = GetTemplateConfig();
			var templateName = mSelectTemplateName;

			if (!string.IsNullOrEmpty(templateName))
			{
				CloseApplicationMenu();
				SetBusyIndicator();
				ReadFromTemplateAsync<T>(manager, config, templateName, e =>
				{
					UnsetBusyIndicator();
					callback?.Invoke(e);
					Dispatcher.SafeInvoke(() =>
					{
						if (mMainRibbon != null)
							(mMainRibbon.ApplicationMenu as RibbonApplicationMenu)?.CloseApplicationMenu();
					}, CancellationToken);
				});
			}
			else
			{
				ShowUserMessage(new TextItem("Selezionare un template da utilizzare"), UserMessageButton.OK, r =>
				{
					callback?.Invoke(null);
				}, ServiceExceptionHandler);
			}
		}

		/// <summary>
		/// Asks the UCTemplates control for its selection through GetSelectedTemplateName. Returns
		/// null when the ribbon's application menu is not a RibbonApplicationMenu.
		/// </summary>
		protected string GetSelectedTemplateName()
		{
			var ribbonMenu = mMainRibbon.ApplicationMenu as RibbonApplicationMenu;
			if(ribbonMenu != null)
			{
				var item = ribbonMenu.ItemsSource.OfType<ApplicationMenuItem>().First(a => a.ID == RibbonApplicationMenuItems_Templates);
				if(item != null)
				{
					return (item.UIInstance as UCTemplates).GetSelectedTemplateName();
				}
			}
			return null;
		}

		/// <summary>
		/// Detaches WindowBase_Closing before Close, so closing this way skips that handler.
		/// </summary>
		public void Abort()
		{
			Closing -= WindowBase_Closing;
			Close();
		}

		/// <summary>
		/// Builds a new XAMLEntryForModal and fills its dynamic containers, ribbon actions and
		/// shortcuts from this window's XAML.
		/// </summary>
		internal XAMLEntryForModal GetXAMLEntryForModal()
		{
			var xaml = new XAMLEntryForModal();
			ReadDynamicContainerFromXAML(xaml.DynamicContainers);
			ReadRibbonFromXAML(xaml.RibbonActions);
			ReadShorcutFromXAML(xaml.Shortcuts);
			return xaml;
		}

		public List<RibbonActionMenu> RibbonActions { get; set; }
		public List<Container> DynamicContainers { get; set; }
		public List<Shortcut> Shortcuts { get; set; }


		#region IScriptEditorHost implementation
		/// <summary>
		/// Explicit interface members expose the window's ribbon, command handlers, dispatcher,
		/// token, UI manager and command list to the script editor. The handler properties create a
		/// new delegate on each access.
		/// </summary>
		Core.Ribbon IScriptEditorHost.MainRibbon { get { return mMainRibbon as Core.Ribbon; } }
		ExecutedRoutedEventHandler IScriptEditorHost.CommandExecuted { get { return new ExecutedRoutedEventHandler(CommandExecuted); } }
		CanExecuteRoutedEventHandler IScriptEditorHost.CommandCanExecute { get { return new CanExecuteRoutedEventHandler(CommandCanExecute); } }
		Dispatcher IScriptEditorHost.Dispatcher { get { return Dispatcher; } }
		CancellationToken IScriptEditorHost.CancellationToken { get { return CancellationToken; } }
		IUIManager IScriptEditorHost.UIManager { get { return mUIManager; } }
		CommandBindingCollection IScriptEditorHost.CommandBindings { get { return CommandBindings; } }
		List<CommandDescriptor> IScriptEditorHost.Commands { get { return mCommands; } }
		IScriptConsole IScriptEditorHost.GetScriptConsole()
		{
			// Looks up the console by name in the window's control template. The result is null if
			// the part is absent or is not a ScriptConsoleControl.
			return Template.FindName("ScriptConsoleControl", this) as ScriptConsoleControl;
		}
		#endregion

		/// <summary>
		/// Replaces the service client in ajf and builds a fresh ESCode decode queue bound to it.
		/// Call this before members that use ajf, such as SendMail.
		/// </summary>
		protected void SetServiceManager(AbstractServiceClient serviceManager)
		{
			ajf = serviceManager;
			mCodeQueueManager = new ESCodeDecodeQueue(serviceManager.Pager.ESCode, CancellationToken);
		}

		/// <summary>
		/// Debug guard: unless IgnoreDebugAlert is set, builds a message with the calling stack.
		/// When mUIManager.EnableWCF is false, it shows a Yes/No box, and answering No shuts the
		/// application down.
		/// </summary>
		protected void CheckWCFCallConditionsFromManager()
		{
			if(!DebugSettings.IgnoreDebugAlert)
			{
				var stack = new StackTrace(true);
				var frames = stack.GetFrames();
				// The cap is taken from the full frame count, and Skip(1) drops this method's own
				// frame. For example, 20 frames print 9 entries, while 5 frames print 4.
				var linesCount = Math.Min(9, frames.Length);
				var sb = new StringBuilder();

				sb.AppendLine("Chiamate WCF non consentite in questo istante.");
				sb.AppendLine("Al fine di preservare e ottimizzare le performance dell'applicativo le chiamate WCF vengono consentite solamente in determinati istanti:\nmetodo OnAction, in alcune callback dei ControlDescritor (UserSelect, CurrentItemChanged) e nei metodi di gestione datachanged.");
				sb.AppendLine();

				foreach(var frame in frames.Skip(1).Take(linesCount))
				{
					var fileName = frame.GetFileName();
					int lastIndex = -1;
					if(!string.IsNullOrEmpty(fileName))
					{
						lastIndex = fileName.LastIndexOf(Path.DirectorySeparatorChar);
					}
					// Keeps only the file name after the last directory separator. Without symbol
					// information, GetFileName returns null and lastIndex stays -1.
					fileName = lastIndex == -1 ? fileName : fileName.Substring(lastIndex + 1);

					sb.AppendFormat("in {0} (Ln {1})\nmetodo: {2}", fileName, frame.GetFileLineNumber(), frame.GetMethod().Name);
					sb.AppendLine();
					sb.AppendLine();
				}
				sb.AppendLine("Si vuole continuare?");

				if(!mUIManager.EnableWCF)
				{
					Dispatcher.SafeInvoke(() =>
					{
						if(MessageBox.Show(this, sb.ToString(), "Debug assert", MessageBoxButton.YesNo,
							MessageBoxImage.Hand, MessageBoxResult.Yes) == MessageBoxResult.No)
						{
							Application.Current.Shutdown();
						}
					}, mCTS.Token);
				}
			}
		}

		/// <summary>
		/// Runs on a pool thread: reads the parameter entity for itemName, copies input values from
		/// UIManager.Entity, then creates the report and shows it on the dispatcher. The cast goes
		/// through object, so an entity that is not an AbstractReportEntity throws. On a creation
		/// error, only a message is shown and callback is not invoked.
		/// </summary>
		protected void CreateAndShowReportAsync(string itemName, PrintAction action, Action callback)
		{
			ThreadPoolHelper.QueueUserWorkItem(x =>
			{
				var reportEntity = (AbstractReportEntity)(object)ReadParamEntity(itemName, null);
				InitInputParameter(UIManager.Entity, reportEntity);

				EstroApplication.Current.CreateReportAsync(itemName, r =>
				{
					Dispatcher.SafeInvoke(() =>
					{
						r.Show(reportEntity, null, null, action);
						callback.Invoke();
					}, mCTS.Token);
				}, e =>
				{
					ShowUserMessage(e, () =>
					{
					});
				});
			}, mCTS.Token);
		}

		/// <summary>
		/// Marks a child window as visible, then on the dispatcher creates and loads the modal item
		/// with a wait cursor. The modal is shown with its parameters over an overlay. When it
		/// closes, the overlay is hidden, win.Output is passed to callback and then cleared, and
		/// focus returns to the control focused before. On a creation error, the flags and cursors
		/// are reset and exceptionCallback is called, so it must not be null.
		/// </summary>
		internal void ShowModalAsync(string itemName, AbstractModalEntity inputEntity, object clientParam,
			GenericParamEntity serverParam, object sdkParam, bool isReadonly, Action<object> callback,
			Action<Exception> exceptionCallback, bool openScriptEditor = false)
		{
			IsChildWindowVisible = true;
			Dispatcher.SafeInvoke(() =>
			{
				Control lastFocusedControl = Keyboard.FocusedElement as Control;

				EstroApplication.Current.SetWaitCursor();
				EstroApplication.Current.CreateModalAsync(itemName, item =>
				{
					// The flag is only set when requested, so a default false never overwrites a
					// value the item already has.
					if(openScriptEditor)
						item.OpenScriptEditor = openScriptEditor;

					item.SourceEntity = mUIManager.Entity;
					item.LoadWindowAsync(win =>
					{
						EstroApplication.Current.UnsetWaitCursor();
						SwapWebBrowsersToScreenshots();
						ShowModalOverlayArea();

						win.InputEntity = inputEntity;
						win.ServerParam = serverParam;
						win.ClientParam = clientParam;
						win.SDKParam = sdkParam;
						win.IsReadonly = isReadonly;
						win.ShowInTaskbar = false;

						// The owner is set only when this window is visible, because WPF refuses
						// an owner that has not been shown.
						if(IsVisible)
							win.Owner = this;

						win.ShowItem(() =>
						{
							IsChildWindowVisible = false;
							HideModalOverlayArea();
							if(callback != null)
								callback(win.Output);
							win.Output = null;

							HideNotificationMessages();
							Activate();
							RestoreFocusOnControl(lastFocusedControl);
						}, false);
					});
				}, e =>
				{
					IsChildWindowVisible = false;
					UnsetBusyIndicator();
					EstroApplication.Current.UnsetWaitCursor();
					exceptionCallback(e);
				});
			}, mCTS.Token);
		}

		/// <summary>
		/// When the window itself held focus, this focuses the first element and refreshes command
		/// states instead of restoring focus to the window.
		/// </summary>
		protected override void RestoreFocusOnControl(Control lastFocusedControl)
		{
			if(lastFocusedControl == this)
			{
				FocusFirstElement(false, true);
				CommandManager.InvalidateRequerySuggested();
			}
			else
			{
				base.RestoreFocusOnControl(lastFocusedControl);
			}
		}

		/// <summary>
		/// A null source leaves destination untouched. After copying, an updatable destination is
		/// reset to Unchanged, so the copied inputs do not count as user edits.
		/// </summary>
		internal void InitInputParameter(AbstractBindableEntity source, AbstractBindableEntity destination)
		{
			if(source != null)
			{
				WindowUtility.InitializeInputParameter(source, destination);
				var updatableEntity = destination as IUpdatableEntity;
				if(updatableEntity != null)
				{
					updatableEntity.State = EntityState.Unchanged;
				}
			}
		}

		/// <summary>
		/// Normalises a blank address to empty and sends mail for the current menu item with no
		/// entity. The file-path step answers null, and the same address goes to both the base
		/// dialog and the mail entity.
		/// </summary>
		private void SendMail(string eMailAddress, Action callback)
		{
			if(string.IsNullOrWhiteSpace(eMailAddress)) eMailAddress = string.Empty;
			SendMail(mMenuItemConfig.Name, null,
					act => { act(null); },
					() => new WPF.UserControls.SendBaseMailDialogParameters { To = eMailAddress },
					emailEntity => { emailEntity.To = eMailAddress; },
					callback
				);
		}

		/// <summary>
		/// Forwards to WindowUtility.SendMail with the DMS, mail and EDI services from ajf and this
		/// window's busy, validation, dialog and message helpers. A null exceptionCallback falls
		/// back to ServiceExceptionHandler.
		/// </summary>
		public void SendMail(string itemName, AbstractBindableEntity entity, Action<Action<string>> getFilePath,
			Func<WPF.UserControls.SendBaseMailDialogParameters> baseMailComposition, Action<EMailEntity> mailComposition,
			Action callback, Action<Exception> exceptionCallback = null)
		{
			Action<Exception> serviceExceptionCallback = exceptionCallback ?? ServiceExceptionHandler;

			WindowUtility.SendMail(itemName, entity, getFilePath, baseMailComposition, mailComposition, callback,
				serviceExceptionCallback, ajf.DMS, ajf.Mail, ajf.EDI, Dispatcher, CancellationToken,
				() => SetBusyIndicator(),
				() => UnsetBusyIndicator(),
				() => ValidateEntity(),
				r => ResultErrorManagement(r),
				(ctrl, title, c, ec) => ShowChildWindowAsync(ctrl, title, c, ec, DialogWindowMode.OnlyExternal),
				(msg, c, ec) => ShowUserMessage(msg, UserMessageButton.OK, _ => c(), ec),
				ComposeEntityBasicMail
				);
		}

		/// <summary>
		/// On a pool thread, resolves the standard-mail compiler by its assembly-qualified name. If
		/// that type cannot be loaded, it returns an empty CompileBaseMailResult. Otherwise the
		/// compile runs on the UI manager's context with EnableWCF temporarily forced on.
		/// </summary>
		private void ComposeEntityBasicMail(string itemName, AbstractBindableEntity entity,
			Action<CompileBaseMailResult> callback, Action<Exception> exceptionCallback)
		{
			ThreadPoolHelper.QueueUserWorkItem(() =>
			{
				try
				{
					if(Type.GetType("Pellarex.Anagrafiche.CompileStandardMail, AnagraficheManager") != null)
					{
						object obj = TypeHelper.Create("Pellarex.Anagrafiche.CompileStandardMail, AnagraficheManager");
						var compileStandardMail = obj as ICompileStandardMail;
						if(compileStandardMail != null)
						{
							mUIManager.SafePost(() =>
							{
								//Consento le chiamate WCF solo per questa chiamata
								var enableWCF = mUIManager.EnableWCF;
								mUIManager.EnableWCF = true;
								var compileBaseMailInput = new CompileBaseMailInput
								{
									ItemName = itemName,
									ItemEntity = entity,
									AlbeTor = mUIManager.getAlbeTor()
								};

								//Inoltre questa chiamata deve obbligatoriamente essere sincrona.
								CompileBaseMailResult compileBaseMailResult;
								try
								{
									compileBaseMailResult = compileStandardMail.CompileBaseMail(compileBaseMailInput);
								}
								catch(Exception compileEx)
								{
									// Restores the previous EnableWCF value before reporting the
									// error, so the temporary permission does not leak past this
									// call.
									mUIManager.EnableWCF = enableWCF;
									exceptionCallback(compileEx);
									return;
								}
								mUIManager.EnableWCF = enableWCF;
								callback(compileBaseMailResult);
							}, CancellationToken);
						}
					}
					else
					{
						callback(new CompileBaseMailResult());
					}
				}
				catch(Exception ex)
				{
					exceptionCallback(ex);
				}
			});
		}

		/// <summary>
		/// Creates the e-mail dialog on the dispatcher and shows it only as an external child
		/// window. The dialog's Result is passed back when it closes.
		/// </summary>
		private void OpenComposeMail(EMailEntity emailEntity, bool isReadonly, DmsReportAttachment dmsReportAttachment,
			Action<UserMessageResult> callback, Action<Exception> exceptionCallback = null)
		{
			Action<Exception> serviceExceptionCallback = exceptionCallback ?? ServiceExceptionHandler;

			Dispatcher.SafeBeginInvoke(() =>
			{
				var dialog = new UserControls.EditEMailDialog();
				dialog.Init(ajf, emailEntity, isReadonly, dmsReportAttachment, serviceExceptionCallback);

				ShowChildWindowAsync(dialog, dialog.Caption, () =>
				{
					callback(dialog.Result);
				}, serviceExceptionCallback, DialogWindowMode.OnlyExternal);
			}, CancellationToken);
		}

		/// <summary>
		/// Shows the DMS document chooser, allowing either a nested or an external window. The
		/// selected documents are passed back when it closes.
		/// </summary>
		private void ShowDMSDocumentPicker(Action<List<DMSDocInfo>> callback, Action<Exception> exceptionCallback = null)
		{
			Action<Exception> serviceExceptionCallback = exceptionCallback ?? ServiceExceptionHandler;

			Dispatcher.SafeBeginInvoke(() =>
			{
				var dialog = new UserControls.EditEMailDialog_ChooseDMSDocumentDialog();
				dialog.Init(ajf.DMS, serviceExceptionCallback);

				ShowChildWindowAsync(dialog, dialog.Caption, () =>
				{
					callback(dialog.ResultDocuments);
				}, serviceExceptionCallback, DialogWindowMode.NestedOrExternal);
			}, CancellationToken);
		}

		#region RowDetail Events
		/// <summary>
		/// One-shot handler: it detaches itself from the detail control and then calls WrapUpExcept
		/// on the row's host element.
		/// </summary>
		private void DetailContainer_Loaded(object sender, RoutedEventArgs e)
		{
			if(mRowDetailInfo != null)
			{
				mRowDetailInfo.DetailUserControl.Loaded -= DetailContainer_Loaded;
				WrapUpExcept(mRowDetailInfo.HostElement);
			}
		}

		/// <summary>
		/// Also one-shot: it detaches itself, unwraps the item and then disposes mRowDetailInfo.
		/// Unwrapping first still has the row detail info available.
		/// </summary>
		private void DetailContainer_Unloaded(object sender, RoutedEventArgs e)
		{
			if(mRowDetailInfo != null)
			{
				mRowDetailInfo.DetailUserControl.Unloaded -= DetailContainer_Unloaded;

				UnwrapItem();
				DisposeRowDetailInfo();
			}
		}

		#endregion
		#region Esportazioni

		/// <summary>
		/// The chord Ctrl+Alt with J and S held copies the current entity as JSON to the clipboard.
		/// Card entities are refused with a message pointing to the export button. e.Handled is
		/// set, but base processing still runs afterwards.
		/// </summary>
		protected override void OnPreviewKeyDown(KeyEventArgs e)
		{
			if(Keyboard.IsKeyDown(Key.J) && Keyboard.IsKeyDown(Key.S)
				&& (Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control && (Keyboard.Modifiers & ModifierKeys.Alt) == ModifierKeys.Alt)
			{
				AbstractBindableEntity entity = GetEntity<AbstractBindableEntity>();
				if(entity is AbstractCardEntity)
				{
					MessageBox.Show("Utilizzare il tasto \"Esporta in Json\" nella sezione \"Esportazione\" ");
				}
				else
				{
					Clipboard.SetText(JsonHelper.Serialize(entity));
					MessageBox.Show("Entità serializzata in formato json disponibile in clipboard");
				}

				e.Handled = true;
			}

			base.OnPreviewKeyDown(e);
		}

		#endregion
	}

	#endregion
}
