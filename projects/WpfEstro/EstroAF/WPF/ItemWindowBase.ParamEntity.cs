/*
 * Reads a list window's parameter entity from the server, finds or creates the items descriptor of
 * list controls, hosts accordion content and keeps toggle state in step between descriptors and
 * ribbon buttons. It also manages the widget gallery, validates the bound entity and saves
 * templates. ReadParamEntity first asks the menu service whether the item may be created, then
 * calls ReadParamEntityByItemType, blocking the calling thread on wait handles until the
 * asynchronous callbacks fire, and finally resets row states in paged temp tables. Validation
 * gathers required-control checks, the entity's own rules, user override rules and extension
 * fields into one MessageList, while widget and template work runs through child dialogs that end
 * in optional callbacks.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Reflection;
using System.Windows.Controls.Ribbon;
using System.Windows.Data;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.WPF.Core;
using RibbonTab = System.Windows.Controls.Ribbon.RibbonTab;
using Pellarex.EstroAF.WPF.UserControls;
using Pellarex.EstroAF.Interfaces;
using Pellarex.EstroAF.WPF.Widget;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Builder;
using System.Windows.Controls.Primitives;

namespace Pellarex.EstroAF.WPF
{
	/// <summary>
	/// Contiene le funzioni utili per la gestione di una lista
	/// </summary>
	public abstract partial class ItemWindowBase : WindowBase, IWeakEventListener, IScriptEditorHost
	{
		#region Entity

		/// <summary>
		/// Blocks the calling thread until the permission check and the nested read have both
		/// finished, with the busy indicator shown for the whole wait. A refusal or any error from
		/// either stage is rethrown, wrapped in StopCallingThreadException, only after the
		/// indicator has been cleared.
		/// </summary>
		protected AbstractBindableEntity ReadParamEntity(string itemName, GenericParamEntity param)
		{
			// Both locals are captured by the callbacks below and read only after the wait handle
			// is released.
			var lastServerException = (Exception)null;
			var entity = (object)null;
			// Manual reset, so once any callback sets it WaitOne returns and the handle stays
			// released.
			var ewh = new EventWaitHandle(false, EventResetMode.ManualReset);

			this.SetBusyIndicator(-1);

			// The constructor's lambda is a client-level error handler; like the per-call handler
			// below, it records the exception and releases the wait.
			new MenuServiceClient(this.CancellationToken, ex =>
			{
				lastServerException = ex;
				ewh.Set();
			}).CanCreateAsync(itemName, (r, i) =>
			{
				try
				{
					// r is the permission answer and i carries the item's type, which selects the
					// service used for the read.
					if (r)
					{
						// This call blocks on its own wait handle, so the outer handle is set only
						// after the read has finished or failed.
						entity = ReadParamEntityByItemType(itemName, i.Type, param);
					}
					else
					{
						// A refusal becomes NotAuthorizedException, so it follows the same throw
						// path as a server error.
						lastServerException = new NotAuthorizedException(string.Format("Operazione '{0}' su oggetto '{1}' non autorizzata", typeof(GenericParamEntity).Name, itemName));
					}
				}
				catch (Exception ex)
				{
					lastServerException = ex;
				}
				// Set outside the try, so the waiting thread is released on success, refusal and
				// failure alike.
				ewh.Set();
			}, ex =>
			{
				lastServerException = ex;
				ewh.Set();
			});

			// There is no timeout; the wait ends only when one of the three callbacks runs.
			ewh.WaitOne();
			this.UnsetBusyIndicator();

			if (lastServerException != null)
			{
				throw new StopCallingThreadException(lastServerException);
			}

			// i dati paginati vengono lasciati da parte e faccio il re-set 
			// degli stati, altrimenti ESGrid non li carica secondo la paginazione ma
			// visualizza sempre tutto
			ResetEntityStateOnTempTables(param);

			// entity is held as object because the shared readDone callback takes object.
			return (AbstractBindableEntity)entity;
		}

		/// <summary>
		/// Reads the item's parameter entity through the service of the item's kind, blocking until
		/// it arrives. A widget is not read: an empty entity of the type named in its configuration
		/// is made. A failed read is thrown to the caller.
		/// </summary>
		private object ReadParamEntityByItemType(string itemName, ItemType itemType, GenericParamEntity param)
		{
			object entity = null;
			Exception readException = null;
			// Both callbacks below set this handle, storing their result or exception before Set
			// so it is visible once WaitOne returns.
			var readEwh = new EventWaitHandle(false, EventResetMode.ManualReset);
			Action<Exception> readFailed = ex =>
			{
				readException = ex;
				readEwh.Set();
			};
			Action<object> readDone = e =>
			{
				entity = e;
				readEwh.Set();
			};
			switch (itemType)
			{
				case ItemType.ActionView:
					new ActionViewServiceClient(itemName, this.CancellationToken, readFailed).ReadAsync(param, readDone);
					break;
				case ItemType.DataView:
					new DataViewServiceClient(itemName, this.CancellationToken, readFailed).ReadAsync(param, readDone);
					break;
				case ItemType.Report:
					new ReportServiceClient(itemName, this.CancellationToken, readFailed).ReadAsync(param, readDone);
					break;
				case ItemType.Modal:
					new ModalServiceClient(itemName, this.CancellationToken, readFailed).ReadAsync(param, readDone);
					break;
				case ItemType.Wizard:
					// The wizard read takes no parameter entity, so param is not used for this
					// kind.
					new WizardServiceClient(itemName, this.CancellationToken, readFailed).ReadAsync(readDone);
					break;
				case ItemType.Widget:
					// For a widget only the configuration is fetched; an empty instance of the
					// type named by EntityQualifiedName is created and passed on as the entity.
					new WidgetServiceClient(itemName, this.CancellationToken, readFailed).ReadConfigAsync(c => readDone(TypeHelper.Create(c.EntityQualifiedName) as AbstractWidgetEntity));
					break;
				default:
					// Thrown before any request starts, so nothing waits on readEwh; the caller's
					// catch records it.
					throw new NotSupportedException();
			}
			readEwh.WaitOne();
			if (readException != null)
				throw readException;
			return entity;
		}

		/// <summary>
		/// Only public properties typed IPagedData or IPagedData1N are inspected. Every row whose
		/// state is not Added, Unchanged or Deleted is set back to Unchanged, in a flat table, in
		/// the master and slave of a 1:N table and in each cached slave page; Added and Deleted
		/// rows keep their state.
		/// </summary>
		private static void ResetEntityStateOnTempTables(GenericParamEntity param)
		{
			if (param != null)
			{
				var properties = param.GetType().GetProperties().Where(a => typeof(IPagedData).IsAssignableFrom(a.PropertyType) || typeof(IPagedData1N).IsAssignableFrom(a.PropertyType));

				foreach (var p in properties)
				{
					// The property type matches the interface, but the value is acted on only when
					// it is actually a TempTable; both casts are tried independently on the same
					// value.
					var tt = p.GetValue(param, null) as TempTable;
					if (tt != null)
						(((IPagedData)tt).Data as System.Collections.IEnumerable).OfType<IUpdatableEntity>().Where(a => a.State != EntityState.Added && a.State != EntityState.Unchanged && a.State != EntityState.Deleted).ToList().ForEach(a => a.State = EntityState.Unchanged);

					var tt1n = p.GetValue(param, null) as TempTable1N;
					if (tt1n != null)
					{
						((IPagedData1N)tt1n).Master.Data.OfType<IUpdatableEntity>().Where(a => a.State != EntityState.Added && a.State != EntityState.Unchanged && a.State != EntityState.Deleted).ToList().ForEach(a => a.State = EntityState.Unchanged);
						((IPagedData1N)tt1n).Slave.Data.OfType<IUpdatableEntity>().Where(a => a.State != EntityState.Added && a.State != EntityState.Unchanged && a.State != EntityState.Deleted).ToList().ForEach(a => a.State = EntityState.Unchanged);
						((IPagedData1N)tt1n).SlaveCache.ForEach(x => x.Data.OfType<IUpdatableEntity>().Where(a => a.State != EntityState.Added && a.State != EntityState.Unchanged && a.State != EntityState.Deleted).ToList().ForEach(a => a.State = EntityState.Unchanged));
					}
				}
			}
		}

		/// <summary>
		/// Searches for the list control bound to propertyPath and returns its items descriptor,
		/// creating and attaching one when the control has none. Stages run in order and stop at
		/// the first that finds one: the window itself, the selected dynamic container, other
		/// loaded dynamic containers, accordion items, then fixed user controls. Within a stage the
		/// last matching control visited wins, because act overwrites item; null comes back if
		/// nothing matches.
		/// </summary>
		object GenerateIITemControlDescriptor(string propertyPath)
		{
			// ItemsControlDescriptor
			IItemsControlDescriptor item = null;

			Action<FrameworkElement, FrameworkElement, object> act = (parent, element, param) =>
			{
				var templement = element as IListBinding;
				if (templement != null && templement.PropertyPath == propertyPath)
				{
					// The descriptor lives in a dependency property whose identifier the control
					// itself supplies.
					var ic = element.GetValue(templement.ControlDescriptorPropertyName) as ControlDescriptor;
					if (ic == null)
					{
						var type = (Type)null;

						// ESListView gets a list-view descriptor and ESGrid a grid descriptor; the
						// chosen type goes to the factory.
						if (element is ESListView)
							type = typeof(ListViewControlDescriptor);

						if (element is ESGrid)
							type = typeof(GridControlDescriptor);

						ic = BuilderUtil.ControlDescriptorFactory(type);
						// Attaching the new descriptor lets later searches find it instead of
						// creating another.
						element.SetValue(templement.ControlDescriptorPropertyName, ic);
					}

					item = ic as IItemsControlDescriptor;
				}
			};

			// nel controllo attuale
			WindowUtility.RecursiveActionOnChildren(this, act);
			if (item != null)
				return item;

			// nel controllo attuale - se dynamic
			var container = mUIManager.DynamicContainers;
			// The selected container's name is the key into mDynamicUserControls.
			if (mDynamicUserControls.Count > 0 && container.SelectedItem != null)
			{
				var currentContainer = container.SelectedItem;
				var dynamicContent = mDynamicUserControls[currentContainer.Name];
				if (dynamicContent != null)
				{
					WindowUtility.RecursiveActionOnChildren(dynamicContent, act);
				}
			}
			if (item != null)
				return item;

			// negli elementi dinamici precedentemente caricati
			foreach (var ucContainer in mUIManager.DynamicContainers.Where(a => a.IsLoaded && (a != mUIManager.DynamicContainers.SelectedItem)))
			{
				var dynamicContent = mDynamicUserControls[ucContainer.Name];
				if (dynamicContent != null)
				{
					WindowUtility.RecursiveActionOnChildren(dynamicContent, act);
				}
			}
			if (item != null)
				return item;
			// in elementi Accordion
			if (mAccordionItemList.Count > 0)
			{
				foreach (var ucItem in mAccordionItemList)
				{
					// RegisterContent puts a DynamicContainerBase into each accordion item's
					// Content.
					var dynamicContent = ucItem.Content as DynamicContainerBase;
					WindowUtility.RecursiveActionOnChildren(dynamicContent, act);
				}
			}
			if (item != null)
				return item;

			if (mFixedUserControls.Count > 0)
			{
				foreach (var ucContainer in mFixedUserControls)
				{
					var dynamicContent = ucContainer.Value;
					WindowUtility.RecursiveActionOnChildren(dynamicContent, act);
				}
			}
			return item;

		}
		/// <summary>
		/// Builds the accordion item's content from its DynamicInfo, records the item once so the
		/// descriptor search can visit it, and defers the remaining setup to the content's first
		/// Loaded event.
		/// </summary>
		protected void RegisterContent(ESAccordionItem accordionItem)
		{
			var y = mDynamicContainerHelper.DynamicUserControlFactory(accordionItem.DynamicInfo);
			accordionItem.Content = y;

			if (!mAccordionItemList.Contains(accordionItem))
				mAccordionItemList.Add(accordionItem);

			y.Loaded += new RoutedEventHandler(dynamicContent_Loaded);
		}

		void dynamicContent_Loaded(object sender, RoutedEventArgs e)
		{
			var dynamicContent = sender as DynamicContainerBase;
			// Unsubscribed at once, so the setup runs only on the first load even if the content
			// is loaded again.
			dynamicContent.Loaded -= new RoutedEventHandler(dynamicContent_Loaded);
			this.OnDynamicContentLoaded(dynamicContent.Definition);

			var accordion = WpfUtility.GetVisualParent<ESAccordion>(dynamicContent);
			if (accordion != null)
			{
				// Only content inside an ESAccordion is sized: its width follows the accordion's
				// ActualWidth one way through WidthConverter, with 4 as the converter parameter.
				var binding = new Binding("ActualWidth")
				{
					Source = accordion,
					Mode = BindingMode.OneWay,
					Converter = new WidthConverter(),
					ConverterParameter = 4d
				};

				dynamicContent.SetBinding(FrameworkElement.WidthProperty, binding);
				dynamicContent.VerticalAlignment = VerticalAlignment.Stretch;
			}
		}
		
		protected bool IsAutoEntity
		{
			// False when UIManager is null.
			get { return ((UIManager != null && UIManager.Entity is IAutoBindableEntity)); }
		}

		bool IWeakEventListener.ReceiveWeakEvent(Type managerType, object sender, EventArgs e)
		{
			// Forwards to the virtual method so derived windows can change the handling.
			return this.OnReceiveWeakEvent(managerType, sender, e);
		}

		/// <summary>
		/// Handles two directions: a descriptor's IsChecked change is pushed to the ribbon toggle
		/// named like its command, and a ribbon toggle's Checked or Unchecked event is pushed back
		/// to the descriptor. Every path returns true, so the weak event manager treats each event
		/// as handled.
		/// </summary>
		protected virtual bool OnReceiveWeakEvent(Type managerType, object sender, EventArgs e)
		{
			if (managerType == typeof(PropertyChangedEventManager)
				&& (e as PropertyChangedEventArgs).PropertyName == "IsChecked")
			{
				// sincronizzo il toggle con il comando in ribbon
				var descriptor = sender as ToggleButtonControlDescriptor;
				if (descriptor != null)
				{
					// now find required element
					var cmd = mCommands.FirstOrDefault(a => a.Name == descriptor.CommandName);

					if (mMainRibbon != null)
					{
						// The ribbon walk runs on the window's dispatcher and looks only at direct
						// items of groups that sit directly in tabs, stopping at the first
						// matching ToggleButton.
						if (DispatcherExt.SafeInvoke(Dispatcher, () =>
						{
							foreach (RibbonTab tab in mMainRibbon.Items)
								foreach (RibbonGroup group in tab.Items)
								{
									foreach (var item in group.Items)
									{
										var ribbonItem = item as ToggleButton;
										if ((ribbonItem != null) && (ribbonItem.Name == cmd.Name))
										{
											ribbonItem.IsChecked = descriptor.IsChecked;
											return true;
										}
									}
								}
							return false;
						}, CancellationToken))
							return true; // continue to receive messages
					}
				}
			}

			if (managerType == typeof(CheckedEventManager) || managerType == typeof(UncheckedEventManager))
			{
				// sincronizzo il valore del ControlDescriptor per notificare le modifiche assegnata da utente attraverso
				// IScriptEditor (altrimenti non aggiorna valore sulla entity descriptor).
				var btn = sender as ToggleButton;
				if (btn != null)
				{
					// find command name
					var cmdDecriptor = mCommands.FirstOrDefault(a => a.Name == btn.Name);
					if (cmdDecriptor != null)
					{
						// The command's ControlDescriptor holds the name of a UIManager property,
						// read by reflection to reach the toggle descriptor.
						var prop = mUIManager.GetType().GetProperties().FirstOrDefault(a => a.Name == cmdDecriptor.ControlDescriptor);
						if (prop != null)
						{
							var desc = prop.GetValue(mUIManager, null) as ToggleButtonControlDescriptor;
							if (desc != null)
							{
								((ITrustedSetterDescriptor)desc).Set("IsChecked", btn.IsChecked.Value);
								return true;
							}

						}
					}
				}
			}


			return true; // continue to receive messages
		}




		protected virtual void OnError()
		{

		}
		#endregion
		#region Widget

		/// <summary>
		/// Loads the widget catalogue and shows the gallery as a child window. If the dialog ends
		/// without a true result the current widgets stay; otherwise every current widget is
		/// removed, one is created per selection, registered and synced with the UIManager, shown
		/// in mWidgetList, and the selected names are saved to the server. callback runs at the end
		/// of each path, including when showing the dialog fails.
		/// </summary>
		protected void ShowWidgetGallery(Action callback)
		{
			SetBusyIndicator(-1);
			var oldMaxWidth = MaxWidth;
			var oldMaxHeight = MaxHeight;
			GetWidgetCatalog((source) =>
			{
				var ucGallery = new WidgetGallery { Widgets = source };

				// The window is capped at its current size while the gallery is open; both limits
				// are restored on every exit path.
				MaxWidth = ActualWidth;
				MaxHeight = ActualHeight;
				UnsetBusyIndicator();
				ShowChildWindowAsync(ucGallery, () =>
				{
					MaxWidth = oldMaxWidth;
					MaxHeight = oldMaxHeight;

					// A null result counts as cancel, the same as false.
					if (!ucGallery.ParentContainer.ChildResult.HasValue || !ucGallery.ParentContainer.ChildResult.Value)
					{
						if (callback != null)
							callback();
						return;
					}

					// The items are copied first, so the removal loop does not enumerate
					// mWidgetList.Items directly.
					var widgetList = mWidgetList.Items.OfType<IWidget>().ToList();
					foreach (var widget in widgetList)
					{
						RemoveWidgetControl(widget);
					}
					widgetList = null;
					mWidgetList.ItemsSource = null;
					
					widgetList = new List<IWidget>();
					foreach (var widget in ucGallery.SelectedWidgets)
					{
						var instance = CreateWidget(widget);
						widgetList.Add(instance);
					}
					mUIManager.RegisterWidget(widgetList);
					
					// Height is pinned while the new containers are generated; the handler is
					// subscribed before ItemsSource is set so the status change is not missed, and
					// it clears the limit afterwards.
					mWidgetList.MaxHeight = mWidgetList.ActualHeight;

					mWidgetList.ItemContainerGenerator.StatusChanged += ItemContainerGenerator_StatusChanged;
					mWidgetList.ItemsSource = widgetList;
					mUIManager.SyncWidgetEntity(widgetList);

					// The widget configuration is stored only when the save succeeds; a failure
					// just shows a message.
					SaveWidgetSelections(ucGallery.SelectedWidgets.Select(a => a.Name).ToList(), success =>
					{
						if (!success)
						{
							ShowUserMessage(new TextItem("Salvataggio elenco Widget selezionati su server fallito.", -1), () =>
							{
							});
						}
						else
						{
							// mantengo state della configurazione per poter mantenere posizione  
							// all'interno di questa sessione
							SetWidgetConfig(widgetList.Select(a => a.ModelView.Config).ToList());
						}
					});


					if (callback != null)
						callback();
				}, ex =>
				{
					DispatcherExt.SafeInvoke(Dispatcher, () =>
					{
						// reset to normal windows
						MaxWidth = oldMaxWidth;
						MaxHeight = oldMaxHeight;
					}, CancellationToken);

					ServiceExceptionHandler(ex);
					if (callback != null)
						callback();
				}, DialogWindowMode.NestedOrExternal);
			});
		}

		/// <summary>
		/// Sends the config names in ItemsSource order, so the server keeps the order currently
		/// shown.
		/// </summary>
		private void SaveWidgetPosition()
		{
			var widgets = (mWidgetList.ItemsSource as ObservableCollection<IWidget>)
				.Select(a => a.ModelView.Config.Name).ToList();

			SaveWidgetSelections(widgets, success =>
			{
				if (!success)
				{
					ShowUserMessage(new TextItem("Salvataggio ordinamento Widget su server fallito.", -1), () =>
					{
					});
				}
			});
		}

		private void ItemContainerGenerator_StatusChanged(object sender, EventArgs e)
		{
			// One-shot: after containers are generated it unsubscribes and clears the temporary
			// local MaxHeight.
			if (mWidgetList != null && mWidgetList.ItemContainerGenerator.Status == System.Windows.Controls.Primitives.GeneratorStatus.ContainersGenerated)
			{
				mWidgetList.ItemContainerGenerator.StatusChanged -= ItemContainerGenerator_StatusChanged;
				mWidgetList.ClearValue(FrameworkElement.MaxHeightProperty);
			}
		}
		#endregion

		/// <summary>
		/// Clears earlier control errors, then validates in stages. Any message from
		/// required-control checks returns at once; otherwise CheckIsValid, user Required overrides
		/// and required extension fields add to the same list, and a ResultEntity wraps it whether
		/// or not it is empty.
		/// </summary>
		protected ResultEntity ValidateEntity()
		{
			ResetControlsErrorMessage();

			var messageList = new MessageList();
			AddRequiredControlValidation(messageList);
			if (!messageList.IsEmpty)
				return new ResultEntity(messageList);

			((IValidationEntity)UIManager.Entity).CheckIsValid(messageList);

			if (this.UIManager.OverrideControls != null)
			{
				// Only Required overrides that name a property path are considered.
				var userRequiredFields = this.UIManager.OverrideControls.Where(a => a.Action == ControlOverrideAction.Required && !string.IsNullOrEmpty(a.Property)).ToList();
				foreach (var userRequiredField in userRequiredFields)
				{
					// A path that does not resolve to a property is skipped without a message.
					var pi = ReflectionHelper.GetProperty(UIManager.Entity.GetType(), userRequiredField.Property);
					if (pi != null)
					{
						var piValue = ReflectionHelper.EvaluatePropertyPath<object>(UIManager.Entity, userRequiredField.Property);
						if (DBHelper.IsDefaultValues(piValue))
						{
							// Added only if no earlier message names the property, so each field
							// gets a single required error.
							var foundOne = messageList.FirstOrDefault(a => (a.Property ?? string.Empty) == userRequiredField.Property);
							if (foundOne == null)
							{
								messageList.Add(new MessageItem("{0} è un valore richiesto", -1, userRequiredField.Property, MessageType.Error, new string[] { userRequiredField.Property }));
							}
						}
					}
				}
			}
			this.AddRequiredExtensions(messageList);
			return new ResultEntity(messageList);
		}

		/// <summary>
		/// Checks each required control in the extension containers whose DataValue binds into
		/// Entity.Extensions, reducing the binding text to the key. For example "{Binding
		/// Entity.Extensions[Code]}" loses spaces, "{Binding" and "}" to become
		/// "Entity.Extensions[Code]", then the prefix and "]" to become "Code". A default value
		/// under that key adds an error on "Entity.Code" with the control's description as
		/// argument.
		/// </summary>
		protected void AddRequiredExtensions(MessageList messageList)
		{
			var ucList = GetExtensionUIContainers();
			if (ucList != null)
			{
				foreach (var uiContainer in ucList)
				{
					foreach(var uiCtrl in uiContainer.Controls)
					{
						if(uiCtrl.IsRequired)
						{
							var r = uiCtrl.DataValue;
                            r = r.Replace(" ", "");
                            r = r.Replace("{Binding", "");
                            r = r.Replace("}", "");
                            
							// Controls bound to anything other than extensions are ignored here.
							if (r.Contains("Entity.Extensions"))
							{
                                r = r.Replace("Entity.Extensions[", "");
                                r = r.Replace("]", "");
								if (DBHelper.IsDefaultValues(this.UIManager.Entity.Extensions[r]))
								{	
										var fieldName = "Entity." + r;
										messageList.Add(new MessageItem("{0} è un valore richiesto", -1, fieldName, MessageType.Error, new[] { uiCtrl.Description }));
								}
									
							}
						}

					}
				}
			}
		}

		/// <summary>
		/// Opens the template save dialog for the current entity of type T. On OK the dialog's
		/// dynamic date values are set on the entity, which is sent to UpdateTemplateAsync; once
		/// that completes, the local template list gains or updates the entry, the ribbon menu list
		/// and popup are refreshed and callback gets true. Any other dialog result gives callback
		/// false, and a dialog failure goes to ServiceExceptionHandler.
		/// </summary>
		protected void SaveTemplateAsyncCore<T>(Action<bool> callback = null) where T : AbstractBindableEntity
		{
			var entity = (AbstractBindableEntity)this.GetEntity<T>();
			var serviceClient = this.GetAbstractServiceClient();
			var templConfig = this.GetTemplateConfig();

			var tempSaveDialog = new TemplateSaveDialog();
			tempSaveDialog.Init(templConfig, this.mSelectedTemplateName, serviceClient);
			// The dialog starts from the entity's dynamic date attributes; its edited values are
			// written back on OK.
			tempSaveDialog.DynamicDateValues = DynamicValuesHelper.GetDynamicDateAttribute(entity);


			this.ShowChildWindowAsync(tempSaveDialog, () =>
			{
				var resultDlg = tempSaveDialog.Result;


				if (resultDlg.MessageResult == UserMessageResult.OK)
				{
					this.FocusFirstElement(false);
					((ITemplateEntity)entity).TemplateDynamicValues = tempSaveDialog.DynamicDateValues;

					serviceClient.Template.UpdateTemplateAsync(resultDlg.Name, resultDlg.Category, resultDlg.User, resultDlg.IsCompanyTemplate, entity, () =>
					{
						// estendo la lista di template
						var templateConfig = this.GetTemplateConfig();
						// An entry with the same item name and template name is updated in place
						// rather than added again.
						var found = templateConfig.Templates.Find(tE => tE.ItemName.Equals(templateConfig.ItemName) && tE.TemplateName.Equals(resultDlg.Name));
						if (found == null)
						{
							templateConfig.Templates.Add(new TemplateEntity
							{
								ItemName = templateConfig.ItemName,
								TemplateName = resultDlg.Name,
								Category = resultDlg.Category,
								User = resultDlg.User
							});
						}
						else
						{
							found.TemplateName = resultDlg.Name;
							found.Category = resultDlg.Category;
							found.User = resultDlg.User;
						}

						templateConfig.HasTemplate = true;

						// anche sul menu lato composite ribbon
						var customMenu = mMainRibbon.ApplicationMenu as Pellarex.EstroAF.WPF.Core.RibbonApplicationMenu;
						if (customMenu != null)
						{
							// The templates menu entry is found by its ID; its UCTemplates
							// instance reloads the list.
							var applMenu = customMenu.ItemsSource.OfType<ApplicationMenuItem>().FirstOrDefault(a => a.ID == RibbonApplicationMenuItems_Templates);
							if (applMenu != null)
							{
								((UCTemplates)applMenu.UIInstance).UpdateTemplateList();
							}
						}

						if (mTemplatePopup != null)
							mTemplatePopup.RefreshTemplates();

						if (callback != null)
							callback(true);

						// Forces commands to re-evaluate CanExecute now that the template list has
						// changed.
						CommandManager.InvalidateRequerySuggested();
					});
				}
				else
				{
					if (callback != null)
						callback(false);
				}
			}, ServiceExceptionHandler, DialogWindowMode.NestedOrExternal);
		}

	}
}
