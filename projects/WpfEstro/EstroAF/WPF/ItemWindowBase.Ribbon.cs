using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Runtime.Remoting.Messaging;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.WPF.Core;
using Pellarex.EstroAF.WPF.UserControls;
using Ribbon = Pellarex.EstroAF.WPF.Core.Ribbon;

namespace Pellarex.EstroAF.WPF
{
	public abstract partial class ItemWindowBase : WindowBase, IWeakEventListener, IScriptEditorHost
	{
		public Dictionary<string, string> TooltipList { get; set; }

		#region Menu Applicativo
		/// <summary>
		/// Each menu entry is added only when its bit is set in mRibbonApplicationMenuItems, so
		/// several entries can be enabled at once by OR-ing flags. The list order follows the order
		/// of the checks below, and the templates entry is the only one created already selected.
		/// </summary>
		protected virtual void OnRibbonInitialized()
		{
			if (mMainRibbon is Ribbon ribbon)
			{
				if (ribbon.ApplicationMenu is RibbonApplicationMenu applicationMenu)
				{
					var menuItems = new List<ApplicationMenuItem>();

					if ((mRibbonApplicationMenuItems & RibbonApplicationMenuItems_Templates) == RibbonApplicationMenuItems_Templates)
					{
						menuItems.Add(new ApplicationMenuItem()
						{
							ID = RibbonApplicationMenuItems_Templates,
							Description = "Modelli",
							AssemblyQualifiedName = "Pellarex.EstroAF.WPF.Core.UCTemplates",
							IsSelected = true
						});
					}

					if ((mRibbonApplicationMenuItems & RibbonApplicationMenuItems_AlternativeReports) == RibbonApplicationMenuItems_AlternativeReports)
					{
						menuItems.Add(new ApplicationMenuItem()
						{
							ID = RibbonApplicationMenuItems_AlternativeReports,
							Description = "Report",
							AssemblyQualifiedName = "Pellarex.EstroAF.WPF.Core.UCAlternativeReports"
						});
					}

					if ((mRibbonApplicationMenuItems & RibbonApplicationMenuItems_Info) == RibbonApplicationMenuItems_Info)
					{
						menuItems.Add(new ApplicationMenuItem()
						{
							ID = RibbonApplicationMenuItems_Info,
							Description = "Info",
							AssemblyQualifiedName = "Pellarex.EstroAF.WPF.Core.UCConfig"
						});
					}

					if ((mRibbonApplicationMenuItems & RibbonApplicationMenuItems_Export) == RibbonApplicationMenuItems_Export)
					{
						menuItems.Add(new ApplicationMenuItem()
						{
							ID = RibbonApplicationMenuItems_Export,
							Description = "Esporta",
							AssemblyQualifiedName = "Pellarex.EstroAF.WPF.Core.UCExport"
						});
					}

					if ((mRibbonApplicationMenuItems & RibbonApplicationMenuItems_Share) == RibbonApplicationMenuItems_Share)
					{
						menuItems.Add(new ApplicationMenuItem()
						{
							ID = RibbonApplicationMenuItems_Share,
							Description = "Condividi",
							AssemblyQualifiedName = "Pellarex.EstroAF.WPF.Core.UCShare"
						});
					}

					if ((mRibbonApplicationMenuItems & RibbonApplicationMenuItems_Repository) == RibbonApplicationMenuItems_Repository)
					{
						menuItems.Add(new ApplicationMenuItem()
						{
							ID = RibbonApplicationMenuItems_Repository,
							Description = "Area personale",
							AssemblyQualifiedName = "Pellarex.EstroAF.WPF.Core.UCRepository"
						});
					}

					if ((mRibbonApplicationMenuItems & RibbonApplicationMenuItems_Recents) == RibbonApplicationMenuItems_Recents)
					{
						menuItems.Add(new ApplicationMenuItem()
						{
							ID = RibbonApplicationMenuItems_Recents,
							Description = "Recenti",
							AssemblyQualifiedName = "Pellarex.EstroAF.WPF.Core.UCRecent"
						});
					}


					if ((mRibbonApplicationMenuItems & RibbonApplicationMenuItems_Memo) == RibbonApplicationMenuItems_Memo)
					{
						menuItems.Add(new ApplicationMenuItem()
						{
							ID = RibbonApplicationMenuItems_Memo,
							Description = "Note",
							AssemblyQualifiedName = "Pellarex.EstroAF.WPF.Core.UCMemo"
						});
					}

					if ((mRibbonApplicationMenuItems & RibbonApplicationMenuItems_ReportScheduler) == RibbonApplicationMenuItems_ReportScheduler)
					{
						menuItems.Add(new ApplicationMenuItem()
						{
							ID = RibbonApplicationMenuItems_ReportScheduler,
							Description = "Schedulazione",
							AssemblyQualifiedName = "Pellarex.EstroAF.WPF.Core.UCReportScheduler",
							IsSelected = false
						});
					}

					// The card export entry needs its flag and also that the current user context
					// holds no "IsConfigurator" data; with that data present it is left out even
					// when the flag is set.
					if ((mRibbonApplicationMenuItems & RibbonApplicationMenuItems_CardXmlExport) == RibbonApplicationMenuItems_CardXmlExport && !UserContextCore.Current.ExistData("IsConfigurator"))
					{
						menuItems.Add(new ApplicationMenuItem()
						{
							ID = RibbonApplicationMenuItems_CardXmlExport,
							Description = "Esportazione",
							AssemblyQualifiedName = "Pellarex.EstroAF.WPF.Core.UCCardExport",
							IsSelected = false
						});
					}
					
					// ItemsSource is assigned before the handler is attached; the handler only
					// forwards the item's ID and UI instance to
					// OnInitializeRibbonApplicationMenuItem.
					applicationMenu.ItemsSource = menuItems;
					ribbon.InitializeApplicationMenuItem += estroRibbon_InitializeApplicationMenuItem;

					// Collects the action names exposed by each panel that actually made it into
					// the menu, so that panels that were not added declare no actions.
					var listaAzioni = new List<string>();

					foreach (var item in menuItems)
					{
						switch (item.ID)
						{
							case RibbonApplicationMenuItems_Repository:
								listaAzioni.AddRange(UCRepository.GetActions());
								break;
							// These cases match item.ID against plain numeric literals, while the
							// others use the named constants.
							case 2:
								listaAzioni.AddRange(UCTemplates.GetActions());
								break;
							case 4:
								listaAzioni.AddRange(UCAlternativeReports.GetActions());
								break;
							case 8:
								listaAzioni.AddRange(UCConfig.GetActions());
								break;
							case RibbonApplicationMenuItems_Recents:
								listaAzioni.AddRange(UCRecent.GetActions());
								break;
							case RibbonApplicationMenuItems_Export:
								listaAzioni.AddRange(UCExport.GetActions());
								break;
							case RibbonApplicationMenuItems_Share:
								listaAzioni.AddRange(UCShare.GetActions());
								break;
							case RibbonApplicationMenuItems_Memo:
								listaAzioni.AddRange(UCMemo.GetActions());
								break;
							case RibbonApplicationMenuItems_ReportScheduler:
								listaAzioni.AddRange(UCReportScheduler.GetActions());
								break;
							case RibbonApplicationMenuItems_CardXmlExport:
								listaAzioni.AddRange(UCCardExport.GetActions());
								break;
						}
					}
					// Every collected action name is declared once on the UI manager; an empty
					// list skips the call.
					if (listaAzioni.Count > 0)
					{
						listaAzioni.ForEach(a => mUIManager.DeclareAction(a));
					}
				}
				//L'applicationMenuPanel dell'estroRibbon istanziata da xaml non viene trovata nel template dopo l'applicazione dello stile.
				//posso applicare due workaround:
				//1) uso un findvisualchild registrato all'evento onapplytemplate(questa soluzione è lenta per la presenza di altri elementi dell'interfaccia
				//registrati allo stesso evento e nel momento in cui si registra questo altri elementi non sono stati ancora inizializzati)
				//2)uso un findname del figlio al momento dell'onrendered della finestra.
				ribbon.ApplicationMenuPanel = Template.FindName("PART_ApplicationMenuPanel", this) as Panel;
			}
		}

		private void estroRibbon_InitializeApplicationMenuItem(object sender, InizializeApplicationMenuItemArgs e)
		{
			OnInitializeRibbonApplicationMenuItem(e.UIItem.ID, e.UIItem.UIInstance);
		}

		/// <summary>
		/// Empty hook that derived windows override to configure a menu panel once the ribbon
		/// creates it; the ID tells which entry is being set up.
		/// </summary>
		protected virtual void OnInitializeRibbonApplicationMenuItem(int ribbonApplicationMenuItem, object uiControl)
		{

		}

		/// <summary>
		/// Finds the first menu entry whose ID matches and returns its UIInstance; returns null
		/// when there is no such entry or the application menu is not a RibbonApplicationMenu.
		/// </summary>
		protected virtual object GetRibbonApplicationUIItemControl(int ribbonApplicationMenuItem)
		{
			if (mMainRibbon.ApplicationMenu is RibbonApplicationMenu applicationMenu)
			{

				var item = applicationMenu.ItemsSource.OfType<ApplicationMenuItem>().FirstOrDefault(a => a.ID == ribbonApplicationMenuItem);
				return item?.UIInstance;
			}
			return null;
		}
		#endregion

		/// <summary>
		/// Refreshes the template list in the templates panel of the application menu.
		/// </summary>
		internal void InvalidateTemplatePanel()
		{
			//sto utilizzando l'applicationmenu dell'estroRibrbon
			if (mMainRibbon != null)
			{
				//recupero lo uicontrol pid 2 di templatepanel
				var uc = (UCTemplates)GetRibbonApplicationUIItemControl(RibbonApplicationMenuItems_Templates);
				// The lookup returns null when the menu has no templates entry, and then nothing
				// is refreshed.
				if (uc != null)
				{
					uc.UpdateTemplateList();
				}
			}
		}

		/// <summary>
		/// After the base handling, the swap action is also applied to the fixed and then the
		/// dynamic content, skipping either one when it is null.
		/// </summary>
		protected override void OnSwapWebBrowsersToOrFromScreenshots(Action<FrameworkElement> recursiveSwapAction)
		{
			base.OnSwapWebBrowsersToOrFromScreenshots(recursiveSwapAction);
			if (mFixedContent != null)
			{
				recursiveSwapAction(mFixedContent);
			}
			if (mDynamicContent != null)
			{
				recursiveSwapAction(mDynamicContent);
			}
		}

		protected override void OnThemeChanged()
		{
			base.OnThemeChanged();
			// Icons are refreshed after the base theme change so they are reloaded for the theme
			// that is now active.
			RibbonHelper.RefreshIcons(mMainRibbon);
		}

		/// <summary>
		/// Turns each named shortcut into a ShortcutDescriptor appended to shortcutList; shortcuts
		/// with an empty name are skipped.
		/// </summary>
		private void ReadShorcutFromXAML(List<ShortcutDescriptor> shortcutList)
		{
			if (Shortcuts.Count > 0)
			{
				foreach (var item in Shortcuts.Where(a => !string.IsNullOrEmpty(a.Name)))
				{
					// The path is split on dots. For "Entity.Righe.Quantita" the binding name is
					// "Quantita", DataSlave is "Righe" and PropertyPath is "Entity.Righe". For two
					// parts or fewer, such as "Entity.Codice", DataSlave stays empty and
					// PropertyPath is just "Codice".
					var properties = item.PropertyPath.Split('.');
					var bindingName = properties.Last();
					var dataSlave = string.Empty;
					var propertyPath = string.Empty;

					if (properties.Length > 2)
					{
						dataSlave = properties[1];
						propertyPath = string.Join(".", properties.Take(properties.Length - 1));
					}
					else
						propertyPath = bindingName;

					// A Modifiers value of 0 is stored as an empty string instead of the enum's
					// text.
					shortcutList.Add(new ShortcutDescriptor
					{
						Action = item.Name,
						Key = item.Key.ToString(),
						Modifiers = item.Modifiers != 0 ? item.Modifiers.ToString() : "",
						RealBindingName = bindingName,
						DataSlave = dataSlave,
						PropertyPath = propertyPath
					});
				}
			}
		}

		/// <summary>
		/// Copies each named container whose license check passes into the collection, casting its
		/// placement to DynamicContainerPlacement.
		/// </summary>
		private void ReadDynamicContainerFromXAML(EnumCollection<DynamicContentItem> collection)
		{
			if (DynamicContainers.Count > 0)
			{
				foreach (var item in DynamicContainers.Where(a => a.IsLicenseOk() && !string.IsNullOrEmpty(a.Name)))
				{
					collection.Add(new DynamicContentItem
					{
						Name = item.Name,
						Text = item.Title,
						Placement = (DynamicContainerPlacement)item.Placement,
						QualifiedAssemblyName = item.AssemblyQualifiedName
					});
				}
			}
		}

		/// <summary>
		/// Turns the declared ribbon actions into command descriptors. It first moves plain menus
		/// into a single "Azioni" menu to save ribbon space, then emits one descriptor per action
		/// and one per licensed sub-action of each menu.
		/// </summary>
		private void ReadRibbonFromXAML(List<CommandDescriptor> commands)
		{
			if (RibbonActions.Count > 0)
			{
				#region ottimizzo lo spazio nelle ribbonActionMenu
				// validList is a deferred query over RibbonActions and is run again each time it
				// is enumerated. Later reads therefore see the inserted "Azioni" menu, subject to
				// the same filter, and no longer see the items removed below.
				var validList = RibbonActions.Where(a => a.IsLicenseOk() && !string.IsNullOrEmpty(a.Name));

				// Matches menus other than the four named ones. Toggles and buttons are excluded
				// by exact runtime type, so a subclass of either would still be merged here.
				var list = validList.Where(a => a.Name != "Azioni" && 
												 a.Name != "Scadenze" && 
												 a.Name != "Importazioni" && 
												 a.Name != "Collegamenti" && 
												 a.GetType() != typeof(RibbonActionToggle) && 
												 a.GetType() != typeof(RibbonActionButton)).ToList();

				if (list.Count > 0)
				{
					var azioni = validList.FirstOrDefault(a => a.Name == "Azioni");
					if (azioni == null)
					{
						// With no licensed "Azioni" menu present, a new empty one is inserted at
						// the front of RibbonActions to receive the merged sub-actions.
						azioni = new RibbonActionMenu
						{
							Name = "Azioni", 
							Title = "Azioni", 
							RibbonActions = new List<RibbonAction>()
						};
						RibbonActions.Insert(0, azioni);
					}
					// This entry is found by Title, not by Name, and is renamed before the
					// truncation below, so "Importa" (7 characters) stays intact.
					var importazioni = validList.FirstOrDefault(a => a.Title == "Importazioni");
					if (importazioni != null)
					{
						importazioni.Title = "Importa";
					}
					// Titles longer than 8 characters are cut to 8 and given a trailing dot,
					// except for "Collegamenti". For example, "Stampe documenti" becomes "Stampe
					// d.".
					validList.Where(a => a.Name != "Collegamenti" && a.Title.Length > 8).ToList().ForEach(a => a.Title = a.Title.Substring(0, 8) + ".");

					// list was materialised with ToList, so removing its items from RibbonActions
					// inside this loop does not disturb the enumeration.
					foreach (var item in list)
					{
						if (item.RibbonActions != null && item.RibbonActions.Count > 0)
						{
							azioni.RibbonActions.AddRange(item.RibbonActions);
						}
						RibbonActions.Remove(item);
					}
				}
				#endregion

				// Toggles and buttons each give one descriptor. Anything else is treated as a
				// menu: it gets an IsMenu descriptor followed by one descriptor per licensed
				// sub-action, which also carries the close-modal and validation flags.
				foreach (var item in validList)
				{
					if (item is RibbonActionToggle toggle)
					{
						commands.Add(new CommandDescriptor(item.Name)
						{
							Name = toggle.Name, 
							Menu = toggle.Name, 
							CustomCommand = true, 
							IsToggle = true,
							Title = toggle.Title, 
							Image = item.Name, 
							TooltipTitle = toggle.TooltipTitle, 
							Tooltip = toggle.Tooltip, 
							ControlDescriptor = toggle.ControlDescriptor
						});
					}
					else if (item is RibbonActionButton action)
					{
						commands.Add(new CommandDescriptor(item.Name)
						{
							Name = action.Name,
							Menu = action.Name,
							CustomCommand = true,
							IsToggle = false,
							Image = item.Name,
							Title = action.Title,
							TooltipTitle = action.TooltipTitle,
							Tooltip = action.Tooltip
						});
					}
					else
					{
						commands.Add(new CommandDescriptor(item.Name)
						{
							Name = item.Name, 
							Menu = item.Name, 
							CustomCommand = true,
							IsMenu = true, 
							Image = item.Name, 
							Title = item.Title, 
							TooltipTitle = item.TooltipTitle, 
							Tooltip = item.Tooltip
						});

						foreach (var subItem in item.RibbonActions.Where(a => a.IsLicenseOk()))
						{
							commands.Add(new CommandDescriptor(subItem.Name)
							{
								Name = subItem.Name, 
								Menu = subItem.Name, 
								CustomCommand = true, 
								ModalCloseAction = subItem.CloseModal,
								RequireValidation = subItem.ValidateEditing, 
								Title = subItem.Title
							});
						}
					}
				}
			}
		}

		protected virtual List<CommandDescriptor> GetExtensionCommandDescriptor()
		{
			return new List<CommandDescriptor>();
		}
		protected virtual List<UIContainer> GetExtensionUIContainers()
		{
			return new List<UIContainer>();
		}
		protected virtual List<UIGridContainer> GetExtensionUIGridAutoContainers()
		{
			return new List<UIGridContainer>();
		}
		protected virtual List<UIExtensionDynamicContainer> GetXAMLContainers()
		{
			return new List<UIExtensionDynamicContainer>();
		}

		public virtual List<UIGridContainer> GetOverrideGridsAdvancedColumns()
		{
			return new List<UIGridContainer>();
		}

		/// <summary>
		/// Tab panels that are neither substitutes nor hidden are added as tab containers. A
		/// nonzero Position inserts a panel at that index; Position 0 appends it.
		/// </summary>
		protected virtual void AddWPFPanels(List<UIExtensionDynamicContainer> xamlExtensionContainers)
		{
			short splitIndex = 0;
			if (xamlExtensionContainers.Count > 0)
			{
				var tabPanels = xamlExtensionContainers.Where(a => !a.IsSubstitute && !a.Hide && a.Placement == PanelPlacementType.Tab);
				foreach (var tabPanel in tabPanels)
				{
					var dynamicContainer = new Container();
					dynamicContainer.AssemblyQualifiedName = tabPanel.AssemblyQualifiedName;
					dynamicContainer.Placement = ContainerPlacementEnum.Tab;
					dynamicContainer.Name = tabPanel.Description;
					dynamicContainer.Title = tabPanel.Description;
					if (tabPanel.Position != 0)
					{
						DynamicContainers.Insert(tabPanel.Position, dynamicContainer);
					}
					else
					{
						DynamicContainers.Add(dynamicContainer);
					}
					splitIndex++;
				}
				// Only the first visible, non-substitute header panel is used, and it is always
				// appended.
				var headerPanel = xamlExtensionContainers.Where(a => !a.IsSubstitute && !a.Hide && a.Placement == PanelPlacementType.Header).FirstOrDefault();
				if (headerPanel != null)
				{
					var dynamicContainer = new Container();
					dynamicContainer.AssemblyQualifiedName = headerPanel.AssemblyQualifiedName;
					dynamicContainer.Placement = ContainerPlacementEnum.Header;
					dynamicContainer.Name = headerPanel.Description;
					dynamicContainer.Title = headerPanel.Description;
					DynamicContainers.Add(dynamicContainer);
				}
			}
		}

		/// <summary>
		/// Wraps each extension UI container as a tab item after cleaning its XAML with
		/// RemoveXamlEditorDesignerMarginOnMainGrid. A nonzero Position inserts the item at that
		/// index; otherwise it is appended.
		/// </summary>
		protected virtual void LoadUIContainerExtension(EnumCollection<DynamicContentItem> collection)
		{
			var uiContainers = GetExtensionUIContainers();
			if (uiContainers != null)
			{
				foreach (var item in uiContainers)
				{
					item.Xaml = RemoveXamlEditorDesignerMarginOnMainGrid(item.Xaml);
					var dynamicContentItem = new DynamicContentItem(item.Description, item, DynamicContainerPlacement.Tab);
					if (item.Position != 0)
					{
						collection.Insert(item.Position, dynamicContentItem);
					}
					else
					{
						collection.Add(dynamicContentItem);
					}
				}
			}

		}
		/// <summary>
		/// Grid containers from the extension hook are always appended as tabs, in the order they
		/// are returned.
		/// </summary>
		protected virtual void LoadUIGridContainerExtension(EnumCollection<DynamicContentItem> collection)
		{
			var uiGridContainers = GetExtensionUIGridAutoContainers();
			if (uiGridContainers != null)
			{
				foreach (var item in uiGridContainers)
				{
					var dynamicContentItem = new DynamicContentItem(item.Description, item, DynamicContainerPlacement.Tab);
					collection.Add(dynamicContentItem);
				}
			}
		}

		/// <summary>
		/// Builds the widget panel from GetWidgetConfig. With a widget list but no configuration,
		/// the panel is collapsed and the title bar hides it. Without a widget list, the widget
		/// options are removed from the title bar.
		/// </summary>
		private void DefineWidgets()
		{
			var widgetConfigList = GetWidgetConfig();
			if (mWidgetList != null)
			{
				if (widgetConfigList == null || widgetConfigList.Count == 0)
				{
					mWidgetList.Visibility = Visibility.Collapsed;
					mTitleBar.IsWidgetPanelVisible = false;
					return;
				}
			}
			if (mWidgetList != null)
			{
				if (widgetConfigList.Count == 0 && HaveWidgetsAvailable())
				{
					//setto temporaneamente un widget ItemsSource vuoto in attesa del Dispatcher sotto
					mWidgetList.ItemsSource = new List<IWidget>();
				}
				
				if (widgetConfigList.Count > 0) 
				{
					var widgets = new List<WidgetBase>();

					// Widgets named in the saved CollapsedWidgets list are created with their
					// model view disabled; each widget gets a 16-unit right margin.
					foreach (var widgetConfig in widgetConfigList)
					{
						var w = CreateWidget(widgetConfig);
						if (mSettings != null && mSettings.CollapsedWidgets != null && mSettings.CollapsedWidgets.Contains(widgetConfig.Name))
						{
							w.ModelView.IsEnabled = false;
						}
                        w.Margin = new Thickness(0,0,16,0);
						widgets.Add(w);
					}

					// Widgets are registered with the UI manager right away, but shown only when
					// the dispatcher reaches Loaded priority, and only if the cancellation token
					// has not fired.
					mUIManager.RegisterWidget(widgets.Cast<IWidget>().ToList());

					if (mSettings != null)
					{
						this.mWidgetList.Visibility = mSettings.HideWidgetPanel ? Visibility.Collapsed : Visibility.Visible;
					}
					else
					{
						this.mWidgetList.Visibility = Visibility.Visible;
					}
					DispatcherExt.SafeBeginInvoke(Dispatcher, new Action(() =>
					{
						mWidgetList.ItemsSource = new List<IWidget>(widgets);
					}), DispatcherPriority.Loaded, CancellationToken);
				}
				// The title bar flag mirrors the panel's visibility, which comes from
				// HideWidgetPanel when settings exist and is visible otherwise.
				mTitleBar.IsWidgetPanelVisible = mWidgetList.Visibility == Visibility.Visible;
			}
			else
			{
				mTitleBar.RemoveWidgetsOptions();
			}
		}

		/// <summary>
		/// Resolves the type from UIQualifiedName, creates it, and sets the parent, title and name
		/// before calling Init. Any failure here, including a type that cannot be resolved or is
		/// not a WidgetBase, is rethrown wrapped in an exception with the original as inner
		/// exception.
		/// </summary>
		private WidgetBase CreateWidget(WidgetConfig widgetConfig)
		{
			WidgetBase widget = null;
			try 
			{
				widget = Activator.CreateInstance(Type.GetType(widgetConfig.UIQualifiedName)) as WidgetBase;
				widget.ParentWindow = this;
				widget.Title = widgetConfig.Description;
				widget.Name = widgetConfig.Name;
				widget.Init(widgetConfig, this);
			}
			catch (Exception ex)
			{
				throw new Exception("Creazione widget fallita", ex);
			}
			return widget;
		}

		/// <summary>
		/// Unregisters the widget from the UI manager first, then disposes it if it implements
		/// IDisposable.
		/// </summary>
		private void RemoveWidgetControl(IWidget widgetInfo)
		{
			mUIManager.RemoveWidget(widgetInfo);
			var disposableWidget = widgetInfo as IDisposable;
			disposableWidget?.Dispose();
		}

		internal bool HasWidgetsAvailable
		{
			get { return HaveWidgetsAvailable(); }
		}

		#region Gestione HotKeys Utente
		private void ShortCutCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
		{
			// The decision is delegated to WindowUtility, using this window's shortcut list and
			// the OnCanExecuteAction callback.
			e.CanExecute = WindowUtility.ShortCutCommandCanExecute(this, mWindowShortcutList, OnCanExecuteAction, e.Command as RoutedUICommand);
		}
		#endregion

		protected void FocusFirstElement(bool shiftPressed)
		{
			FocusFirstElement(shiftPressed, a => a.IsEnabled);
		}
		
		protected void FocusFirstElement(bool shiftPressed, bool editable)
		{
			FocusFirstElement(shiftPressed, a => WindowUtility.CheckFocusableUIElement(a, editable));
		}
		
		/// <summary>
		/// Looks for the first control that satisfies the condition in the main container, then the
		/// dynamic content, then the fixed content. Only visible areas are searched, the first hit
		/// wins, and nothing is focused once the window's token is cancelled.
		/// </summary>
		protected void FocusFirstElement(bool shiftPressed, Predicate<UIElement> condition)
		{
			if (mCTS.Token.IsCancellationRequested)
			{
				return;
			}
			UIElement elementToFocus = null;
			if (mMainContainer.IsVisible)
			{
				elementToFocus = WindowUtility.GetFirstAvailableControl(mMainContainer, condition);
			}
			if (elementToFocus == null && mDynamicContent != null && mDynamicContent.IsVisible)
			{
				elementToFocus = WindowUtility.GetFirstAvailableControl(mDynamicContent, condition);
			}
			if (elementToFocus == null && mFixedContent != null && mFixedContent.IsVisible)
			{
				elementToFocus = WindowUtility.GetFirstAvailableControl(mFixedContent, condition);
			}
			elementToFocus?.Focus();
		}

		/// <summary>
		/// Loads the entity from the default template asynchronously and passes it to callback, but
		/// only the first time and only when the default template is not named "Base". Every other
		/// case, including later calls once the flag is set, runs noTemplateCallback instead.
		/// </summary>
		internal void ReadEntityFromDefaulTemplateOrBaseTemplate(ITemplateConfig Config, Action noTemplateCallback, Action<AbstractBindableEntity> callback)
		{
			if (Config.HasTemplate)
			{
				var defaultTemplate = Config.Templates.FirstOrDefault(a => a.TemplateDefault);
				if (defaultTemplate != null && defaultTemplate.TemplateName != "Base" && !mReadFromTemplateOnFirstRender)
				{
					mReadFromTemplateOnFirstRender = true;
					this.ReadFromTemplateAsync<AbstractBindableEntity>(ajf, Config, defaultTemplate.TemplateName, (t) => 
                    { 
                        callback(t);
                    });
					return;
				}
			}
			noTemplateCallback?.Invoke();
		}

		/// <summary>
		/// Deferred through the dispatcher so ActualWidth and ActualHeight hold measured values. It
		/// warns only for a non-modal, non-maximized window without saved settings that is wider
		/// than 1420 or taller than 800; for example, 1500x700 triggers the warning because of its
		/// width.
		/// </summary>
		private void DeveloperCheckWindowSize()
		{
			if (!DebugSettings.IgnoreDebugAlert)
			{
				DispatcherExt.SafeBeginInvoke(Dispatcher, new Action(() =>
				{
					if (!IsModal)
					{
						const double maxWidthLimit = 1420;
						const double maxHeightLimit = 800;
						if (mSettings == null && WindowState != WindowState.Maximized
						                      && ((ActualWidth > maxWidthLimit || ActualHeight > maxHeightLimit)))
						{
							var userMessage = new UserMessageUC
							{
								Message = new TextItem( $"Attenzione la dimensione della finestra eccede la dimensione massima consigliata {maxWidthLimit.ToString()}"
										+ $"x{maxHeightLimit.ToString()}", -1), 
								MessageButtons = System.Windows.MessageBoxButton.OK, 
								MessageIcon = MessageBoxImage.Exclamation
							};
							ShowChildWindowAsync(userMessage, null, ServiceExceptionHandler, DialogWindowMode.NestedOrExternal);
						}
					}
				}), mCTS.Token);
			}
		}

		/// <summary>
		/// Empty hook that derived windows override to run code after the window has rendered.
		/// </summary>
		protected virtual void OnWindowRendered()
		{

		}
	}
}
