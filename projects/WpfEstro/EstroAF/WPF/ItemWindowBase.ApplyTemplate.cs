/*
 * Creates the item window's UI manager and builds the window from its template. OnApplyTemplate
 * looks up the named template parts and calls UIManagerInit, which picks a manager and posts its
 * slow initialisation through SafePost. It then binds that manager as the main container's
 * DataContext and builds, in order, the ribbon commands, window shortcuts, dynamic containers,
 * selection and widgets. The shared fields mUIManager, mSettings, mCommands and the template-part
 * fields carry state between these steps and later callbacks. OnSettingsSave runs the other way:
 * it walks the built visual trees to copy grid and code-view settings into mSettings before the
 * base save.
 */
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.CommandPattern;
using Pellarex.EstroAF.WPF;
using Pellarex.EstroAF.WPF.Core;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;

namespace Pellarex.EstroAF.WPF
{
    public abstract partial class ItemWindowBase : WindowBase, Core.IScriptEditorHost
    {
        /// <summary>
        /// Picks the manager in three steps. The first is the qualified name in the menu config.
        /// Failing that, it tries a manager derived from an SDK wrapper entity, and after that
        /// GetUIManagerInstance. It then copies parameters and thread id onto the chosen manager
        /// and posts the rest of the setup, so the method returns before that setup has run.
        /// </summary>
        protected void UIManagerInit()
        {
            // When mMenuItemConfig is null the name stays null, so the first branch runs and
            // GetManagerSDK receives null and returns null.
            string uiManagerName = null;
            if (mMenuItemConfig != null)
            {
                uiManagerName = mMenuItemConfig.ManagerQualifiedName;
            }

            if (string.IsNullOrEmpty(uiManagerName))
            {
                //in questo caso l'iuimanager potrebbe arrivare dalla voce di menù, nel caso di un wrapper utenti
                mUIManager = GetManagerSDK(mMenuItemConfig);
                // Reached when the menu item is not an SDK wrapper or the derived manager could
                // not be created, since GetManagerSDK returns null in both cases.
                if (mUIManager == null)
                {
                    mUIManager = GetUIManagerInstance();
                }
            }
            else // per i casi U o C definiti nel menù
            {
                // The type named in the menu is created and cast with as to UIManagerBase; the
                // lines below assume the cast succeeded.
                mUIManager = TypeHelper.Create(mMenuItemConfig.ManagerQualifiedName) as UIManagerBase;

                // Il command receiver è necessario mentre la window ha ancora il controllo per le notifiche
                mUIManager.CommandReceiver = this;

                // IsCustomized = true implica una gestione delle notifiche per avere l'accesso diretto alla sua form
                mUIManager.IsCustomized = true;
            }

            // cerco di trovare o creare il manager che sarà associato a questa window come contesto (datacontext)
            ((AbstractUIManager)mUIManager).ClientParam = ClientParam;
            ((AbstractUIManager)mUIManager).SDKParam = SDKParam;
            // The UI thread id is taken from the application before the posted work runs, so the
            // manager knows which thread owns the window.
            mUIManager.UIThreadId = EstroApplication.Current.UIThreadId;
            mUIManager.ScriptEnabled = GetScriptEnabled();
            // Format info and the script flag are set here, before Init runs inside the posted
            // callback, so Init can already see them.
            mUIManager.SetFormatInfoList(FormatInfoList);

            // wiring dell'UIManager si può eseguire direttamente dal thread UI e impostarlo come contesto (datacontext)
            // dei repliche mentre l'inizializzazione richiede troppo tempo e viene eseguita in un thread senza blocare
            mUIManager.SafePost(x =>
            {

                // The callback receives mUIManager as x, the state argument passed to SafePost
                // together with the window's CancellationToken. The steps run in a fixed order:
                // Init, control descriptor customisation, card overrides, then the callback and
                // handler wiring. The wait handle is set only after all of them, so code waiting
                // on mInitCompletedWaitHanlde sees a manager that is fully wired.
                Trace.WriteLine("init " + DateTime.Now.ToString("o"));
                var ctx = (IUIManager)x;
                ctx.Init();


                ctx.CustomizeControlDescriptor();

                //Se la Card ha nuove overrride UI rimpiazzo quelle automatiche della base class, sono quelle che arrivano dalla card
                var card = GetTemplateConfig() as CardConfig;
                // Card overrides apply only when the template config is a CardConfig; any other
                // config, or null, skips them and keeps the automatic controls.
                if (card != null)
                {
                    ctx.CustomizeOverrideControls(card.Extension.UIOverrideControls);
                }

                // The manager may raise this callback from any thread. Dispatcher.SafeInvoke with
                // mCTS.Token moves the work onto the window's dispatcher.
                // InvalidateRequerySuggested then makes WPF re-evaluate CanExecute, so command
                // buttons refresh their enabled state once the forced action has completed.
                ctx.ForceAllowActionCompleted = () =>
                {
                    Trace.WriteLine("mUIManager.ForceAllowActionCompleted " + DateTime.Now.ToString("HH:mm:ss:fff"));
                    Dispatcher.SafeInvoke(() =>
                    {
                        OnForceAllowActionCompleted();

                        CommandManager.InvalidateRequerySuggested();
                    }, mCTS.Token);
                };


                ((UIManagerBase)x).PropertyChanged += UIManager_PropertyChanged;

                // Setting the handle last keeps waiters blocked until the PropertyChanged
                // subscription and the callback above are in place.
                mInitCompletedWaitHanlde.Set();
            }, mUIManager, CancellationToken);
        }

        /// <summary>
        /// In alcuni casi legati al LicenceManager viene fatta richiesta di forzatura exitCommand
        /// </summary>
        protected virtual void OnForceAllowActionCompleted()
        {

        }

        /// <summary>
        /// Check into the entity to find out if is a wrapper SDK
        /// </summary>
        private IUIManager GetManagerSDK(Pellarex.EstroAF.Core.MenuItemConfig mMenuItemConfig)
        {
            // A manager is produced only for SDK wrapper windows, meaning UIQualifiedName starts
            // with the WindowSDK prefix and an entity name is present. The manager name comes from
            // swapping "Entity" for "Manager" in both the type token and the assembly token. For
            // example, "Ns.OrderEntity, Lib.Entity" becomes "Ns.OrderManager, Lib.Manager".
            // Replace changes every occurrence in each token, not only the suffix.
            try
            {
                if (mMenuItemConfig != null && !string.IsNullOrEmpty(mMenuItemConfig.UIQualifiedName) && mMenuItemConfig.UIQualifiedName.StartsWith("Pellarex.EstroAF.WPF.WindowSDK")
                        && !string.IsNullOrEmpty(mMenuItemConfig.EntityQualifiedName))
                {
                    string[] entityTokens = mMenuItemConfig.EntityQualifiedName.Split(',');
                    // An entity name without a comma has no entityTokens[1], so the next line
                    // throws IndexOutOfRangeException. The catch turns that into null.
                    if (entityTokens[0].EndsWith("Entity"))
                    {
                        // If the created type is not a UIManagerBase, mngr is null and the next
                        // line throws. The catch below turns this, like any other failure, into a
                        // null result so the caller falls back to the default manager.
                        UIManagerBase mngr = TypeHelper.Create(entityTokens[0].Replace("Entity", "Manager") + ", " + entityTokens[1].Replace("Entity", "Manager")) as UIManagerBase;
                        ((IUIManager)mngr).CommandReceiver = this;
                        ((IUIManager)mngr).IsCustomized = true;
                        return mngr;
                    }
                }


                return null;
            }
            catch (Exception)
            {
                return null;
            }

        }

        /// <summary>
        /// Handles changes to the manager's IsRunningWithoutNotification. The busy indicator is set
        /// when the flag turns true and unset when it turns false; every other property name is
        /// ignored.
        /// </summary>
        private void UIManager_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (UIManager == null)
                return;



            if (e.PropertyName == "IsRunningWithoutNotification")
            {
                if (mUIManager.IsRunningWithoutNotification)
                {
                    SetBusyIndicator(-1);
                }
                else
                {
                    UnsetBusyIndicator();
                }
            }
        }


        /// <summary>
        /// Collects per-window layout settings into mSettings and then calls the base save. It
        /// returns without saving when there are no settings or no manager. debugStep records the
        /// last stage reached, so an unexpected exception carries the stage where it failed.
        /// IOException is swallowed and the save is skipped; every other exception gets debug data
        /// attached and is rethrown.
        /// </summary>
        protected override void OnSettingsSave()
        {
            if (mSettings == null)
                return;
            if (mUIManager == null)
                return;

            var debugStep = 0;
            try
            {
                // Run for every element of each tree walked below. It reads the code view name and
                // the grid settings from the element into the parameter, which is the mSettings
                // instance passed in parameters.
                Action<FrameworkElement, FrameworkElement, object> actionToExecute = (parent, element, parameter) =>
                {

                    WindowUtility.ReadCodeViewNameSetting(parent, element, parameter);
                    WindowUtility.ReadGridSettings(parent, element, parameter);
                };

                //salvo solo i container che possono essere collassati (lasciando il primo visibile)
                if (mUIManager != null && mUIManager.DynamicContainers != null && mUIManager.DynamicContainers.Count > 0 && mUIManager.DynamicContainers.SelectedItem != null && mDynamicContainerList != null)
                {
                    // The pinned state is stored only when a dynamic container is selected;
                    // otherwise the earlier value in mSettings is kept.
                    mSettings.DynamicPinned = mDynamicContainerList.IsExpanded;
                }

                debugStep = 1;

                //salvo se la widget panel è visibile o meno
                mSettings.HideWidgetPanel = false;
                // HideWidgetPanel becomes true for both Collapsed and Hidden. When there is no
                // widget list at all it stays false from the reset above.
                if (mWidgetList != null && mWidgetList.Visibility != Visibility.Visible)
                {
                    mSettings.HideWidgetPanel = true;
                }

                debugStep = 2;
                //salvo lo stato espanso dei widget
                if (mWidgetList != null && mWidgetList.Items.Count > 0)
                {
                    var itemSource = mWidgetList.ItemsSource as IList<IWidget>;

                    if (itemSource != null)
                    {
                        // Collapsed widgets are stored by their config name. If ItemsSource is not
                        // an IList<IWidget>, the previous CollapsedWidgets value is left
                        // unchanged.
                        mSettings.CollapsedWidgets = itemSource.Where(x => x.IsExpanded == false).Select(x => x.ModelView.Config.Name).ToList();
                    }
                }

                debugStep = 3;
                object[] parameters = { mSettings };

                // The walk starts at the window itself. The selected dynamic control, the
                // accordion contents and the fixed controls are then walked separately, each with
                // the same action and the same mSettings.
                WindowUtility.RecursiveActionOnChildren(this, actionToExecute, parameters);

                debugStep = 4;

                ITrustedCollectionAccessor<DynamicContentItem> collection = mUIManager.DynamicContainers;
                //for extracting grids from DynamicContainer
                if (mDynamicUserControls.Count > 0 && collection != null && collection.SelectedItem != null)
                {
                    DynamicContentItem dynamicContent = collection.SelectedItem;
                    // Only the currently selected dynamic container's control is walked; controls
                    // of unselected containers add nothing to the settings.
                    var dynamicControl = mDynamicUserControls[dynamicContent.Name];

                    if (dynamicControl != null)
                    {
                        WindowUtility.RecursiveActionOnChildren(dynamicControl, actionToExecute, parameters);
                    }
                }

                debugStep = 5;
                //for extracting grids from ShortCuts
                if (mAccordionItemList != null && mAccordionItemList.Count > 0)
                {
                    foreach (ESAccordionItem accordionItem in mAccordionItemList)
                    {
                        DynamicContainerBase content = accordionItem.Content as DynamicContainerBase;
                        if (content != null)
                        {
                            WindowUtility.RecursiveActionOnChildren(content, actionToExecute, parameters);
                        }
                    }
                }

                debugStep = 6;
                if (mFixedUserControls != null && mFixedUserControls.Count > 0)
                {
                    foreach (KeyValuePair<string, DynamicContainerBase> keyvalue in mFixedUserControls)
                    {
                        WindowUtility.RecursiveActionOnChildren(keyvalue.Value, actionToExecute, parameters);
                    }
                }
                debugStep = 7;
                // The base save runs last, after every reader has filled mSettings, so it persists
                // the collected values.
                base.OnSettingsSave();

                debugStep = 8;
            }
            catch (System.IO.IOException)
            {
                //file bloccato: skippiamo silenziosamente le impostazioni
            }
            catch (Exception ex)
            {
                // A nested try keeps a failure while building debug info from replacing the
                // original exception; that failure is attached as extra info instead. The bare
                // throw then rethrows ex with its stack trace.
                try
                {
                    var debugInfo = new StringBuilder();
                    debugInfo.AppendLine("debugStep: " + debugStep);
                    debugInfo.AppendLine(string.Format("CancellationRequested {0}", this.mCTS.IsCancellationRequested));
                    debugInfo.AppendLine(string.Format("Manager {0}", this.mUIManager == null ? "nullo" : "ok"));
                    debugInfo.AppendLine(string.Format("Settings {0}", this.mSettings == null ? "nullo" : "ok"));
                    ex.AddDebugData(debugInfo.ToString());
                }
                catch (Exception exDebug)
                {
                    ex.AddInfo("ExceptionDebug", ExceptionHelper.ToString(exDebug));
                }
                throw;
            }
        }

        /// <summary>
        /// Lifts the size limits that OnApplyTemplate sets, namely MaxWidth equal to the initial
        /// Width and a list MaxHeight of 500. The window is therefore held to its initial size only
        /// until it is first activated.
        /// </summary>
        protected override void OnWindowActivated()
        {
            base.OnWindowActivated();
            if (mMainContainer != null)
                mMainContainer.MaxWidth = double.PositiveInfinity;

            if (mDynamicContainerList != null)
                mDynamicContainerList.MaxHeight = double.PositiveInfinity;
        }

        /// <summary>
        /// Heart of the menu system, where all menu are loaded
        /// </summary>
        public override void OnApplyTemplate()
        {
            // FindName with as leaves a field null when the template lacks that part or the part
            // has another type. Most later uses check for null.
            mPartBoxUserDefinedContent = Template.FindName("PART_BoxUserDefinedContent", this) as Core.BoxDecorator;
            mPartBoxDynamicContent = Template.FindName("PART_BoxDynamicContent", this) as Core.BoxDecorator;
            mPartBoxFixedContent = Template.FindName("PART_BoxUserFixedContent", this) as Core.BoxDecorator;
            mFixedContent = Template.FindName("PART_FixedContent", this) as StackPanel;
            mDynamicContent = Template.FindName("PART_DynamicContent", this) as Grid;
            mHeaderContent = Template.FindName("PART_HeaderContent", this) as Grid;
            mDynamicContainerList = Template.FindName("DynamicContainerList", this) as Core.DynamicContainerList;
            mWidgetList = Template.FindName("WidgetList", this) as Core.WidgetList;
            mPartDMSPanelHost = Template.FindName("PART_DMSPanelHost", this) as Panel;
            mTemplatePopup = Template.FindName("TemplatePopup", this) as Core.TemplatePopup;

            base.OnApplyTemplate();        //maps the toolbar in the Toolbar.XAML

            // None of the manager, ribbon, container or widget setup runs in the designer.
            if (!WpfUtility.IsDesignMode(this))
            {
                //busy indicator (barra di stato della window per dare un feedback responsive)
                SetBusyIndicator(-1);

                if (mPartBoxUserDefinedContent != null)
                {
                    // The user-defined content box is shown only when the window has Content.
                    mPartBoxUserDefinedContent.Visibility = Content == null ? Visibility.Collapsed : Visibility.Visible;
                }

                // creazione dell'UIManager e impostazione per il binding su DataContext
                UIManagerInit();

                // The DataContext is set as soon as UIManagerInit returns, while the work posted
                // through SafePost reports its completion separately through
                // mInitCompletedWaitHanlde.
                mMainContainer.DataContext = mUIManager;

                // A borderless window is turned into a single-border window; the design-mode check
                // repeats the outer one.
                if (WindowStyle == WindowStyle.None && !WpfUtility.IsDesignMode(this))
                    WindowStyle = WindowStyle.SingleBorderWindow;


                // The minimum client size is the window size minus the frame. For example, Height
                // 600 with caption 23 and border 4 gives MinHeight 600 - (23 + 4 * 2) = 569.
                // Math.Max keeps the value from going negative, and modal windows get no
                // MinHeight.
                double borderFrameHeight = SystemParameters.ResizeFrameHorizontalBorderHeight;
                double borderFrameWidth = SystemParameters.ResizeFrameVerticalBorderWidth;
                double captionHeight = SystemParameters.CaptionHeight;


                if (!IsModal)
                {
                    mMainContainer.MinHeight = Math.Max(0, this.Height - (captionHeight + borderFrameHeight * 2));
                }
                mMainContainer.MinWidth = Math.Max(0, this.Width - (borderFrameWidth * 2));

                mMainContainer.MaxWidth = Width;


                // The ribbon is built in a fixed order: the hook, delegates for the XML commands,
                // the toolbar and XAML commands, extension commands, validation commands, the
                // Collegamenti move, then control generation.
                if (mMainRibbon != null)
                {
                    BeforeInitRibbon();
                    RibbonHelper.AttachCommandDelegate(mMainRibbon, CommandBindings, CommandExecuted, CommandCanExecute);  //per il main ribbon gestisce tutti i comandi xml 
                    
                    mCommands = WindowUtility.ConvertXmlToCommandList(this, "Toolbar");
                    ReadRibbonFromXAML(mCommands);

                    var extensionCommands = GetExtensionCommandDescriptor();
                    
                    // Non-top extension commands are preceded by a "Speciale" menu entry only when
                    // there is at least one of them. For example, three such commands add four
                    // entries to mCommands.
                    var nonTopExtensionCommands = extensionCommands.Where(a => !a.IsTopCommand).ToList();
                    if (nonTopExtensionCommands.Count > 0)
                    {
                        nonTopExtensionCommands.Insert(0, new CommandDescriptor("Speciale") { IsMenu = true, Title = "Speciale", Image="Speciale" }); //stringa non ufficiale
                    }

                    mCommands.AddRange(nonTopExtensionCommands);

                    var topExtensionCommands = extensionCommands.Where(a => a.IsTopCommand).ToList();
                    // Top commands get images numbered from 1 in list order, "TopCommand1",
                    // "TopCommand2" and so on, and are forced to plain, non-toggle, top-level
                    // commands.
                    int k = 1;
                    foreach (var command in topExtensionCommands)
                    {
                        command.Name = command.Name;
                        command.Image = string.Format("TopCommand{0}",k);
                        command.IsMenu = false;
                        command.IsToggle = false;
                        command.IsTopCommand = true;

                        k++;
                    }

                    mCommands.AddRange(topExtensionCommands);

                    // The validating list is taken from the full command list before
                    // MoveMenuCollegamentiToItemLinks removes the Collegamenti entries, so it can
                    // still include them.
                    mValidationCommands = WindowUtility.ListValidatingCommand(mCommands);

                    // This must run before GenerateControls, so that the removed Collegamenti
                    // entries do not become ribbon controls.
                    MoveMenuCollegamentiToItemLinks();

                    RibbonHelper.GenerateControls(mMainRibbon, CommandBindings, mCommands, CommandExecuted, CommandCanExecute);

                    OnRibbonInitialized();
                }

                mWindowShortcutList = WindowUtility.ConvertXmlToShortcutList(this, "WindowShortcuts");
                ReadShorcutFromXAML(mWindowShortcutList);

                WindowUtility.DefineWindowShortcuts(this, mWindowShortcutList, CommandExecuted, ShortCutCommandCanExecute, mKeyGestures);

                // The action of each window shortcut is declared to the manager, but only when at
                // least one shortcut exists and the manager is present.
                if (mWindowShortcutList.Count > 0)
                {
                    IUIManager ctx = UIManager;
                    if (ctx != null)
                    {
                        foreach (var wsl in mWindowShortcutList)
                        {
                            ctx.DeclareAction(wsl.Action);
                        }
                    }
                }

                List<UIExtensionDynamicContainer> xamlContainers = GetXAMLContainers();

                AddWPFPanels(xamlContainers);

                {
                    // Each non-hidden substitute XAML container replaces the dynamic container
                    // whose Name equals its Substitute. It is inserted at that index and the old
                    // one is then removed, so it keeps the old position. The counter rises only on
                    // successful substitutions, giving names SUBDC0, SUBDC1 and so on. A
                    // Substitute with no matching name is skipped.
                    Int16 i = 0;
                    foreach (var substituteXaml in xamlContainers.Where(a => a.IsSubstitute && !a.Hide))
                    {
                        var xamlToHide = this.DynamicContainers.Where(a => a.Name == substituteXaml.Substitute).FirstOrDefault();

                        if (xamlToHide != null)
                        {
                            Container container = new Container();
                            container.AssemblyQualifiedName = substituteXaml.AssemblyQualifiedName;
                            container.Placement = ContainerPlacementEnum.Tab;
                            container.Name = string.Format("SUBDC{0}", i.ToString());
                            container.Title = substituteXaml.Description;
                            this.DynamicContainers.Insert(this.DynamicContainers.IndexOf(xamlToHide), container);
                            this.DynamicContainers.Remove(xamlToHide);

                            i++;
                        }
                    }
                }

                if (mDynamicContainerList != null)
                {
                    // This cap stays until OnWindowActivated resets it to infinity.
                    mDynamicContainerList.MaxHeight = 500;
                }

                // The dynamic list is filled in this order: XML (the flag is true outside the
                // designer), XAML declarations, grid extensions, container extensions, then script
                // panels. Only after that is everything generated into mContentGrid.
                mDynamicContainerHelper = new DynamicContainerHelper(this, mUIManager, mDynamicContainerList, mDynamicContent, mFixedContent, mHeaderContent);
                EnumCollection<Pellarex.EstroAF.Core.DynamicContentItem> dynamicList = WindowUtility.ConvertXmlToDynamicList(this, !WpfUtility.IsDesignMode(this));
                ReadDynamicContainerFromXAML(dynamicList);
                LoadUIGridContainerExtension(dynamicList);
                LoadUIContainerExtension(dynamicList);
                LoadVBScriptDynamicContainers(dynamicList);

                mDynamicContainerHelper.GenerateDynamicContainers(dynamicList, mContentGrid);

                // Runs after generation, so the item and child counts it checks reflect the
                // generated containers.
                InitDynamicContainerHostPanels();

                // Without user settings, or without a saved name, each container flagged
                // IsSelected is selected. Otherwise only the saved container is selected, and only
                // if a container with that name still exists. A stale saved name therefore selects
                // nothing here.
                if (!IsUserSettingsEnabled || string.IsNullOrEmpty(mSettings.SelectedContainerName))
                {
                    foreach (DynamicContentItem dynamicContainer in mUIManager.DynamicContainers)
                    {
                        if (dynamicContainer.IsSelected)
                        {
                            mDynamicContainerHelper.SelectDynamicContent(dynamicContainer.Name);
                        }
                    }
                }
                else
                {
                    if (mUIManager.DynamicContainers.FirstOrDefault(a => a.Name == mSettings.SelectedContainerName) != null)
                    {
                        mUIManager.DynamicContainers[mSettings.SelectedContainerName].IsSelected = true;
                        mDynamicContainerHelper.SelectDynamicContent(mSettings.SelectedContainerName);
                    }
                }

                DefineWidgets();

                // The widget panel toggle is wired only when both the widget list and the title
                // bar exist, because the handler uses both.
                if (mWidgetList != null && mTitleBar != null)
                {
                    this.AddHandler(WindowTitleBar.WidgetPanelVisibilityChangedEvent, new RoutedEventHandler(Window_WidgetPanelVisibilityChanged));
                }

                if (mTemplatePopup != null)
                {
                    mTemplatePopup.SelectTemplateDelegate = this.SelectTemplateDelegate;
                }
            }
        }

        /// <summary>
        /// Moves the children of the "Collegamenti" ribbon action into the title bar's item links.
        /// A command binding is added for every child, but only licensed children become visible
        /// links. The matching menu block is then removed from mCommands, from the "Collegamenti"
        /// menu up to, but not including, the next menu or top command. For example, [A,
        /// Collegamenti, c1, c2, B] becomes [A, B]. With no later menu, everything from
        /// Collegamenti to the end is removed.
        /// </summary>
        private void MoveMenuCollegamentiToItemLinks()
        {
            if (mTitleBar != null)
            {
                var mollegamenti = RibbonActions.FirstOrDefault(x => x.Name == "Collegamenti");
                if (mollegamenti != null && mollegamenti.RibbonActions.Count > 0)
                {
                    var itemLinks = new List<ItemLink>();

                    foreach (var collegamento in mollegamenti.RibbonActions)
                    {
                        var comm = new RoutedCommand(collegamento.Name, typeof(System.Windows.Controls.Ribbon.RibbonButton));
                        var itemLink = new ItemLink { ItemName = collegamento.Name, Description = collegamento.Title };
                        itemLink.Command = comm;

                        var linkBinding = new CommandBinding(itemLink.Command, ItemLinkCommandExecuted, CommandCanExecute);
                        this.CommandBindings.Add(linkBinding);

                        if (collegamento.IsLicenseOk())
                        {
                            itemLinks.Add(itemLink);
                        }
                    }

                    mTitleBar.ItemLinks = itemLinks;

                    var commmando = mCommands.FirstOrDefault(a => a.Title == "Collegamenti" && a.IsMenu);

                    if (commmando != null)
                    {
                        var indice = mCommands.IndexOf(commmando);
                        var lastRealItem = mCommands.Skip(indice + 1).FirstOrDefault(a => a.IsMenu || a.IsTopCommand);

                        // ToList makes a snapshot, so removing from mCommands does not disturb the
                        // loop.
                        foreach (var remove in mCommands.Skip(indice).ToList())
                        {
                            if (lastRealItem == remove)
                            {
                                break;
                            }

                            mCommands.Remove(remove);
                        }
                    }

                    RibbonActions.Remove(mollegamenti);
                }
            }
        }

        /// <summary>
        /// Closes the title bar's link popup before running the normal command dispatch.
        /// </summary>
        protected void ItemLinkCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            if (mTitleBar != null)
            {
                mTitleBar.ClosePopupIfOpened();
            }

            CommandExecuted(sender, e);
        }

        /// <summary>
        /// On the first visibility event for a window that is not maximised, the width grows once
        /// by ListWidth, whichever way the panel toggles. The flag stops any further growth.
        /// Visibility then follows the title bar's IsWidgetPanelVisible.
        /// </summary>
        private void Window_WidgetPanelVisibilityChanged(object sender, RoutedEventArgs arg)
        {
            if (!mWidgetPanelGrownUp && this.WindowState != WindowState.Maximized)
            {
                this.Width = this.ActualWidth + mWidgetList.ListWidth;
                mWidgetPanelGrownUp = true;
            }
            mWidgetList.Visibility = mTitleBar.IsWidgetPanelVisible ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// Stores the chosen template name, then runs CommandExecuted with null arguments; a null
        /// entity is ignored.
        /// </summary>
        internal virtual void SelectTemplateDelegate(TemplateEntity entity)
        {
            if (entity != null)
            {
                mSelectTemplateName = entity.TemplateName;
                CommandExecuted(this, null);
            }
        }

        /// <summary>
        /// Adjusts the host panels to what was generated. The container list is collapsed when it
        /// has one item or none. The separator is dropped when there is no fixed content. When
        /// there are no dynamic containers, row 0 takes the remaining space and row 1 sizes to its
        /// content. The header is shown when any container uses Header placement.
        /// </summary>
        internal void InitDynamicContainerHostPanels()
        {
            if (mDynamicContainerList != null)
            {
                if (mDynamicContainerList.Items.Count <= 1)
                {
                    mDynamicContainerList.Visibility = Visibility.Collapsed;
                }
                else
                {
                    mDynamicContainerList.Visibility = Visibility.Visible;
                }

                if (IsUserSettingsEnabled && mSettings != null)
                {
                    mDynamicContainerList.IsExpanded = mSettings.DynamicPinned;
                }
            }
            if (mDynamicContent != null)
            {
                if (mFixedContent == null || mFixedContent.Children.Count == 0)
                {
                    if (mPartBoxDynamicContent != null)
                    {
                        mPartBoxDynamicContent.ShowSeparator = false;
                    }
                }
            }

            if (mUIManager.DynamicContainers.Count == 0)
            {
                mContentGrid.RowDefinitions[0].Height = new GridLength(1, GridUnitType.Star);
                mContentGrid.RowDefinitions[1].Height = GridLength.Auto;
                if (mPartBoxUserDefinedContent != null)
                {
                    mPartBoxUserDefinedContent.ShowSeparator = false;
                }
            }

            if (mHeaderContent != null)
            {
                if (DynamicContainers.FirstOrDefault(a => a.Placement == ContainerPlacementEnum.Header) != null)
                {
                    mHeaderContent.Visibility = Visibility.Visible;
                }
            }

            //alla fine valutiamo la visibilità delle controparti dei tre contenitori
            if (mPartBoxDynamicContent != null)
                mPartBoxDynamicContent.Visibility = mDynamicContent.Children.Count > 0 ? Visibility.Visible : Visibility.Collapsed;

            if (mPartBoxFixedContent != null)
                mPartBoxFixedContent.Visibility = mFixedContent.Children.Count > 0 ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// Documentazione in Estro.chm cercando VB.NET window script
        /// </summary>
        private void LoadVBScriptDynamicContainers(EnumCollection<DynamicContentItem> collection)
        {
            // Runs only when the user context reports module 98 active and a menu item config
            // exists; the panels are added only if the script definition is enabled. Panels are
            // added as Tab containers in ascending Order.
            if (UserContextCore.Current.IsModuleActive(98) && this.MenuItemConfig != null)
            {
                var scriptDefinition = mUIManager.GetScriptEditorDefinition(this.MenuItemConfig.Name);

                if (scriptDefinition.Config.Enabled)
                {
                    foreach (var xamlUserPanel in scriptDefinition.XamlUserPanels.OrderBy(a => a.Order))
                    {
                        //per i caii E, L, fatti per script, dove il panel è uno soltanto possiamo omettare di specificarlo nello script
                        //in questo caso salta il primo panel
                        if (((MenuItemConfig.Type == ItemType.EditWizard) || MenuItemConfig.Type == ItemType.ListWizard) && this.MenuItemConfig.IsFromScript && this.MenuItemConfig.IsAuto && xamlUserPanel.Order == 0)
                        {
                            continue;
                        }

                        // The margin is stripped before the XAML is stored in the UIContainer, so
                        // the generated tab uses the cleaned markup.
                        xamlUserPanel.Xaml = RemoveXamlEditorDesignerMarginOnMainGrid(xamlUserPanel.Xaml);

                        collection.Add(new DynamicContentItem(xamlUserPanel.Title, new UIContainer()
                        {
                            Description = xamlUserPanel.Title,
                            Xaml = xamlUserPanel.Xaml,
                            IsFromScript = true
                        }, DynamicContainerPlacement.Tab));
                    }
                }
            }
        }

        /// <summary>
        /// Rimuove il margine del designer dalla griglia principale
        /// </summary>
        private string RemoveXamlEditorDesignerMarginOnMainGrid(string xaml)
        {
            // Removes the margin only when the XAML starts with "<Grid" and the margin literal
            // appears before the first ">", that is, in the root Grid's opening tag. The 20 is the
            // length of Margin="50,50,50,50". For example, <Grid Margin="50,50,50,50" x:Name="g">
            // becomes <Grid  x:Name="g">. Null or empty input is returned unchanged.
            if (!string.IsNullOrEmpty(xaml))
            {
                if (xaml.StartsWith("<Grid"))
                {
                    var indexOfMargin = xaml.IndexOf("Margin=\"50,50,50,50\"");
                    var indexOfClosingTag = xaml.IndexOf(">");

                    if (indexOfMargin > -1 && indexOfClosingTag > -1 && indexOfClosingTag > indexOfMargin)
                    {
                        xaml = xaml.Substring(0, indexOfMargin) + xaml.Substring(indexOfMargin + 20);
                    }
                }
            }

            return xaml;
        }

        protected override void OnEnsureVisualState()
        {
            base.OnEnsureVisualState();

            if (mPartDMSPanelHost != null)
            {
                // The DMS panel host uses mXamlBackground when one is set, otherwise the themed
                // application background.
                mPartDMSPanelHost.Background = this.mXamlBackground ?? ControlTheme.ThemedResources.ApplicationBackground;
            }
        }

        /// <summary>
        /// Hook that runs before the ribbon delegates are attached and its commands generated. It
        /// is called only when a main ribbon exists and the window is not in design mode.
        /// </summary>
        protected virtual void BeforeInitRibbon()
        {

        }

    }
}
