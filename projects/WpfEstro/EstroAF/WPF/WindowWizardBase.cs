/*
 * Runs a stepwise wizard window on top of ItemWindowBase, with one step per dynamic container, and
 * moves the bound entity between server-side states through WizardServiceClient. Init creates the
 * service client, and ShowItem loads the WizardConfig before the first Show. This order matters
 * because OnApplyTemplate then calls PrepareWizardMode, which builds the step strip from mConfig
 * and the manager's DynamicContainers. AllowAction gates the ribbon actions on rights, the current
 * step and IsLastState. ExecuteActionOnManagerAsync starts the asynchronous server calls, and
 * their callbacks reselect the step named by the entity's CurrentState. During next and last
 * transitions, two timers share a locked queue: one polls server feedback into it and the other
 * shows each message on the busy overlay.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Ribbon;
using System.Windows.Input;
using System.Windows.Media;
using System.Threading;
using System.Timers;

using Pellarex.EstroAF.CommandPattern;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.WPF.UserControls;
using Pellarex.EstroAF.WPF.Core;
using Pellarex.EstroAF.WPF;
using Pellarex.EstroAF.Builder;
using Pellarex.EstroAF;

namespace Pellarex.EstroAF.WPF
{
    /// <summary>
    /// Keeps per-window state: the step strip, the service client, the accordion, the loaded config
    /// and the feedback timers. Most members dereference mConfig or mServiceClient without a null
    /// check, so they assume Init and ShowItem have already run.
    /// </summary>
    public class WindowWizardBase : ItemWindowBase
    {
        public WindowWizardBase()
            : base()
        {
            // Selects the control template keyed to this type. OnApplyTemplate looks up
            // PART_DynamicWizardSteps and PART_DynamicWizardStepPanel in that template.
            this.DefaultStyleKey = typeof(WindowWizardBase);
        }

        /// <summary>
        /// Step strip taken from the template. Its Items are WizardDynaminContentItem entries, and
        /// its CurrentStep is 1-based, so it ranges from 1 to Items.Count in the navigation checks
        /// of AllowAction and CheckLastState.
        /// </summary>
        private Pellarex.EstroAF.WPF.Core.DynamicWizardSteps mDynamicWizardSteps;
        /// <summary>
        /// Panel behind the step strip; OnEnsureVisualState gives it the themed application
        /// background.
        /// </summary>
        private Panel mDynamicWizardStepPanel;
        /// <summary>
        /// Created in Init and disposed in Dispose; every server round trip of the wizard goes
        /// through it.
        /// </summary>
        private Pellarex.EstroAF.Core.WizardServiceClient mServiceClient;
        /// <summary>
        /// Accordion that hosts the main content next to extension panels. It is either found
        /// inside mMainContainer or built by GenerateExtensionAccordion, and it stays null when the
        /// config has no extension containers.
        /// </summary>
        private ESAccordion mAccordion;

        /// <summary>
        /// Stays null until the ReadConfigAsync callback in ShowItem assigns it.
        /// </summary>
        private Pellarex.EstroAF.Core.WizardConfig mConfig;

        public Pellarex.EstroAF.Core.WizardConfig Config
        {
            get
            {
                return mConfig;
            }
        }

        /// <summary>
        /// Saved state last opened through OpenState. While it is set, SaveState edits this same
        /// object instead of creating an Added one, and DeleteState clears it when a state with the
        /// same Id is deleted.
        /// </summary>
        private Pellarex.EstroAF.WizardState mCurrentWizardState;

        /// <summary>
        /// Created lazily with a 5000 ms interval; each tick asks the server for new feedback rows.
        /// </summary>
        private System.Timers.Timer mReadFeedbackTimer;
        /// <summary>
        /// Created lazily with a 200 ms interval; each tick moves at most one queued feedback
        /// message onto the busy overlay.
        /// </summary>
        private System.Timers.Timer mShowFeedbackTimer;

        /// <summary>
        /// Both timers raise Elapsed on thread-pool threads, so every access to mFeedbacks from the
        /// read callback and the show handler goes through this lock.
        /// </summary>
        private object mFeedbackLockObject = new object();

        /// <summary>
        /// Feedback not yet shown, oldest first. StartFeedbackTimer replaces it with an empty list
        /// at the start of each transition.
        /// </summary>
        private List<WizardFeedback> mFeedbacks;
        /// <summary>
        /// Value the server hands back in the progress callback of a next or last transition; each
        /// ReadFeedbackAsync call passes it back to the server.
        /// </summary>
        private string mLastPollingTable;
        /// <summary>
        /// Created once on first use and then reused as the busy-overlay content for every
        /// transition.
        /// </summary>
        private TextBlock mTblFeedback;
        /// <summary>
        /// Each Elapsed handler stops its own timer and restarts it only while this flag is true,
        /// so clearing the flag ends both polling loops after their current tick.
        /// </summary>
        private bool mFeedbackTimersRunning;

        /// <summary>
        /// Defaults to Standard. EnsureWizardType reads it once during OnApplyTemplate to show or
        /// hide the state ribbon group, and AllowAction reads it for every state action.
        /// </summary>
        public static readonly DependencyProperty WizardTypeProperty = DependencyProperty.Register("WizardType",
                         typeof(WizardType),
                         typeof(WindowWizardBase),
                         new UIPropertyMetadata(WizardType.Standard));

        public WizardType WizardType
        {
            get { return (WizardType)GetValue(WizardTypeProperty); }
            set { SetValue(WizardTypeProperty, value); }
        }

        #region Abstract methods implementation

        /// <summary>
        /// These overrides read and write widget, grid and format settings on the loaded
        /// WizardConfig and route the matching server calls through the wizard service client.
        /// </summary>
        protected override List<WidgetConfig> GetWidgetConfig()
        {
            return mConfig.Widgets;
        }

        protected override void SetWidgetConfig(List<WidgetConfig> list)
        {
            mConfig.Widgets = list;
        }

        protected override void GetWidgetCatalog(Action<List<WidgetConfig>> callback)
        {
            mServiceClient.GetWidgetCatalog(callback);
        }

        protected override void SaveWidgetSelections(List<string> selectedWidget, Action<bool> callback)
        {
            mServiceClient.SaveWidgetSelectionsAsync(selectedWidget, callback);
        }

        protected override bool HaveWidgetsAvailable()
        {
            return mConfig.HasAvailableWidgets;
        }

        protected override void GetWidgetConfig(string widgetName, Action<WidgetConfig> uiCallback)
        {
            mServiceClient.GetWidgetConfigAsync(widgetName, uiCallback);
        }

        internal override AbstractServiceClient GetAbstractServiceClient()
        {
            return mServiceClient;
        }

        /// <summary>
        /// Stores the grid definitions on the config object, where GetUserGridDefinitions reads
        /// them back and DiscardUserGridDefinitions sets them to null.
        /// </summary>
        internal override void UpdateConfig(UserGridDefinitions extensions)
        {
            mConfig.UserGridDefinitions = extensions;
        }

        internal override UserGridDefinitions GetUserGridDefinitions()
        {
            if (mConfig.UserGridDefinitions != null)
                return mConfig.UserGridDefinitions;

            return null;
        }

        internal override void DiscardUserGridDefinitions()
        {
            mConfig.UserGridDefinitions = null;
        }
        #endregion

        /// <summary>
        /// Only the select-template action string has any effect; any other value is ignored.
        /// </summary>
        public void LoadAction(string action)
        {
            if (action == UIManagerBase. Action_SelectTemplate)
                ReadFromTemplateAsync();
        }

        #region Action Template
        /// <summary>
        /// A template entity that comes back null leaves the current binding untouched. A non-null
        /// one is rebound to the window, and focus then moves to the first element.
        /// </summary>
        private void ReadFromTemplateAsync()
        {
            ReadFromTemplateAsyncCore<AbstractWizardEntity>(ent =>
            {
                if (ent != null)
                {
                    ReBind(ent);
                    FocusFirstElement(false, true);
                }
            });
        }

        /// <summary>
        /// After the template is saved, the step strip is realigned with the entity's CurrentState.
        /// </summary>
        private void SaveTemplateAsync()
        {
            SaveTemplateAsyncCore<AbstractWizardEntity>(saved =>
            {
                SelectWizardStepFromEntity();
            });
        }

        /// <summary>
        /// After a deletion, SetBaseTemplateAsDefaultIfNoOther runs against the current config.
        /// </summary>
        private void DeleteTemplateAsync()
        {
            DeleteTemplateAsyncCore(() =>
            {
                
                SetBaseTemplateAsDefaultIfNoOther(mConfig);
            });
        }

        /// <summary>
        /// The selected template name fills the {0} placeholder of the confirmation text. The
        /// optional callback runs after the base operation completes, and null is allowed because
        /// of the conditional invoke.
        /// </summary>
        private void MakeDefaultTemplateAsync(Action callback = null)
        {
            string tmpName = GetSelectedTemplateName();

            MakeDefaultTemplateAsyncCore(new TextItem("Sei sicuro di voler rendere il modello '{0}' come predefinito?", -1, tmpName), null, () =>
            {
                callback?.Invoke();
            });
        }

        /// <summary>
        /// The wizard config doubles as the template configuration the base class reads from.
        /// </summary>
        internal override  ITemplateConfig GetTemplateConfig()
        {
            return mConfig;
        }
        #endregion

        #region extensions property

        /// <summary>
        /// Accordion_AppendTo turns these into accordion items, skipping any entry marked
        /// IsSubstitute or Hide.
        /// </summary>
        protected override List<UIExtensionDynamicContainer> GetXAMLContainers()
        {
            return mConfig.Extension.UIXAMLContainers;
        }

        public override List<UIGridContainer> GetOverrideGridsAdvancedColumns()
        {
            return mConfig.Extension.UIOverrideGridContainers;
        }

        /// <summary>
        /// XAML extension containers reach the screen as accordion items appended by
        /// Accordion_AppendTo, and this override adds no panels of its own.
        /// </summary>
        protected override void AddWPFPanels(List<UIExtensionDynamicContainer> xamlExtensionContainers)
        {
          
        }

        #endregion

        #region read entity region

        /// <summary>
        /// Passes two delegates to the base helper. The first reads the entity from the server
        /// straight into the caller's callback. The second receives an entity, stores a clone of it
        /// as the input copy, hands it on, and then checks the step names against the entity's
        /// declared states.
        /// </summary>
        protected override void ReadEntityAsync(Action<AbstractBindableEntity> callback)
        {
            ReadEntityFromDefaulTemplateOrBaseTemplate(Config, () =>
            {
                mServiceClient.ReadAsync(callback);
            }, (e) =>
            {
                CloneEntityOnInput(e);
                callback(e);


                // Every step name that does not appear in EntityStates counts as a mismatch, and
                // the comparison includes the first step "Filtri". For example, steps Filtri, Dati
                // and Esito with states Filtri and Dati leave Esito, a count of 1, and an error.
                // Extra states that have no step are not reported, because Except runs one way
                // only.
                List<string> states = ((AbstractWizardEntity)e).EntityStates;
                MessageList msgList = new MessageList();
                // The check is queued on the dispatcher because it reads the step control's Items,
                // and it carries mCTS.Token so that a cancelled window drops it.
                Dispatcher.SafeBeginInvoke(() =>
                {
                    if (mDynamicWizardSteps.Items.OfType<WizardDynaminContentItem>().Select(a => a.ContentItem.Name).Except(states).Count() > 0)
                        msgList.Add(new MessageItem("Controllare il numero dei DynamicContainer definiti nella maschera e l'elenco degli stati definiti nell'entità", -1, MessageType.Error));

                    if (msgList.HasErrors)
                        ShowUserMessage(new TextItem("Attenzione"), msgList);
                }, mCTS.Token);
            });
            
        }

        /// <summary>
        /// A rebind failure first goes to RetryOnBaseTemplate, with the base OnReBindError as the
        /// handler it falls back to.
        /// </summary>
        internal override void OnReBindError(Exception ex)
        {
            RetryOnBaseTemplate(ex, base.OnReBindError);
        }

        #endregion

        protected override Type EntityType
        {
            // Resolved from the menu item's assembly-qualified entity name; Type.GetType returns
            // null when that name cannot be resolved.
            get { return Type.GetType(mMenuItemConfig?.EntityQualifiedName); }

        }

        /// <summary>
        /// Required-field checks cover the window's own children, then only the first selected
        /// dynamic container not placed at SideRight, then every fixed container. Steps that are
        /// not selected are left unchecked, so validation applies only to the step currently on
        /// screen.
        /// </summary>
        protected override void AddRequiredControlValidation(MessageList messageList)
        {
            this.RecursiveActionOnChildren(mRequiredActionDelegate, messageList);

            // Null entries are skipped before Definition is read, because the dictionary can hold
            // containers that were never created.
            DynamicContainerBase dynamicContainer = mDynamicUserControls.Values.FirstOrDefault(a => a != null && a.Definition.IsSelected && a.Definition.Placement != DynamicContainerPlacement.SideRight);

            if (dynamicContainer != null)
                dynamicContainer.RecursiveActionOnChildren(mRequiredActionDelegate, messageList);

            foreach (DynamicContainerBase dynContainer in mFixedUserControls.Values)
                dynContainer.RecursiveActionOnChildren(mRequiredActionDelegate, messageList);
        }

        #region Apply Template & Initialization

        public override void OnApplyTemplate()
        {
            // Runs base first so that the template is applied before its named parts are looked
            // up.
            base.OnApplyTemplate();

            // PrepareWizardMode sets ItemsSource on mDynamicWizardSteps without a null check, so
            // the template must provide PART_DynamicWizardSteps. The step panel is optional.
            mDynamicWizardSteps = Template.FindName("PART_DynamicWizardSteps", this) as Pellarex.EstroAF.WPF.Core.DynamicWizardSteps;
            mDynamicWizardStepPanel = Template.FindName("PART_DynamicWizardStepPanel", this) as Panel;

            // In the designer there is no loaded config or service client, so building the steps
            // and ribbon state is skipped.
            if (!WpfUtility.IsDesignMode(this))
            {
                PrepareWizardMode();
                EnsureWizardType();
                OnEnsureVisualState();
            }
        }

        protected override void OnEnsureVisualState()
        {
            base.OnEnsureVisualState();

            if (mDynamicWizardStepPanel != null)
                mDynamicWizardStepPanel.Background = ControlTheme.ThemedResources.ApplicationBackground;
        }

        /// <summary>
        /// Appends one item per UIContainer and then one per XAML container that is neither
        /// substitute nor hidden. Each item starts collapsed with null Content, so it is built only
        /// when selected. The counter c advances only for included containers: with three XAML
        /// containers where the second is hidden, they become DCF_0 and DCF_1.
        /// </summary>
        private void Accordion_AppendTo(List<ESAccordionItem> list)
        {
            List<UIContainer> uiContainers = mConfig.Extension.UIContainers;

            if (uiContainers != null && uiContainers.Count > 0)
            {
                foreach (UIContainer uicontainer in uiContainers)
                {
                    DynamicContentItem dci = new DynamicContentItem(uicontainer.Description,
                                                                     uicontainer,
                                                                     DynamicContainerPlacement.SideLeft);
                    ESAccordionItem item = new ESAccordionItem()
                    {
                        Content = null,
                        IsSelected = false,
                        DynamicInfo = dci
                    };
                    list.Add(item);
                }
            }

            List<UIExtensionDynamicContainer> xamlExtensionContainers = GetXAMLContainers();

            
            short c = 0;
            foreach (UIExtensionDynamicContainer xamlContainer in xamlExtensionContainers.Where(a => !a.IsSubstitute && !a.Hide))
            {
                DynamicContentItem dci = new DynamicContentItem()
                {
                    Name = string.Format("DCF_{0}", c.ToString() ),
                    Placement = DynamicContainerPlacement.SideLeft,
                    QualifiedAssemblyName = xamlContainer.AssemblyQualifiedName,
                    Text = xamlContainer.Description
                };

                ESAccordionItem item = new ESAccordionItem()
                {
                    Content = null,
                    IsSelected = false,
                    DynamicInfo = dci
                };

                list.Add(item);
                c++;
            }
        }
        private void EnsureWizardType()
        {
            // Standard hides the GroupState ribbon group and WithState shows it; any other value
            // leaves the group unchanged.
            switch (WizardType)
            {
                case WizardType.Standard:
                    SetStateModeToolbarVisibility(Visibility.Collapsed);
                    return;
                case WizardType.WithState:
                    SetStateModeToolbarVisibility(Visibility.Visible);
                    return;
            }
        }

        private void SetStateModeToolbarVisibility(Visibility stateVisibility)
        {
            // Without a ribbon, or without a group named GroupState, nothing changes.
            if (mMainRibbon == null) return;

            RibbonGroup group = RibbonHelper.GetGroup(mMainRibbon, "GroupState");

            if (group != null)
            {
                group.Visibility = stateVisibility;
            }
        }

        /// <summary>
        /// Moves the whole content of mMainContainer into a new Grid and wraps that Grid as the
        /// first accordion item. The accordion then becomes the child of mMainContainer, so the
        /// original layout appears as the item labelled with the text of TextItem("Generale"). Row
        /// definitions, column definitions and children are each removed before being added,
        /// because WPF lets a definition belong to only one Grid and an element have only one
        /// parent.
        /// </summary>
        private void GenerateExtensionAccordion()
        {
            List<ESAccordionItem> dcItemsSource = new List<ESAccordionItem>();

            mAccordion = new ESAccordion()
            {
                Margin = new Thickness(0, 0, 8, 8)
            };

            // The accordion takes the window's minimum size and stretches both ways, so the
            // wrapped content keeps at least the size it had before.
            mAccordion.MinHeight = MinHeight;
            mAccordion.MinWidth = MinWidth;
            mAccordion.HorizontalAlignment = HorizontalAlignment.Stretch;
            mAccordion.VerticalAlignment = VerticalAlignment.Stretch;

            Grid parentElement = new Grid();

            parentElement.Margin = mMainContainer.Margin;

            // Only Panel content is moved, and the final Children.Add also casts to Panel, so
            // mMainContainer is expected to be a Panel here.
            if (mMainContainer is Panel)
            {
                if (mMainContainer is Grid)
                {
                    // Iterates a ToList snapshot because the loop removes items from the
                    // collection it walks.
                    foreach (var rowdef in (mMainContainer as Grid).RowDefinitions.ToList())
                    {
                        (mMainContainer as Grid).RowDefinitions.Remove(rowdef);
                        parentElement.RowDefinitions.Add(rowdef);
                    }

                    foreach (var coldef in (mMainContainer as Grid).ColumnDefinitions.ToList())
                    {
                        (mMainContainer as Grid).ColumnDefinitions.Remove(coldef);
                        parentElement.ColumnDefinitions.Add(coldef);
                    }
                }

                foreach (var child in (mMainContainer as Panel).Children.OfType<UIElement>().ToList())
                {
                    // Each child's row, column and spans are read before the move and set again
                    // afterwards, so the child keeps the same cell in the new Grid.
                    int rowIndex = Grid.GetRow(child);
                    int rowSpan = Grid.GetRowSpan(child);
                    int colIndex = Grid.GetColumn(child);
                    int colSpan = Grid.GetColumnSpan(child);

                    (mMainContainer as Panel).Children.Remove(child);
                    parentElement.Children.Add(child);

                    Grid.SetRow(child, rowIndex);
                    Grid.SetRowSpan(child, rowSpan);
                    Grid.SetColumn(child, colIndex);
                    Grid.SetColumnSpan(child, colSpan);
                }
            }

            // The first item is selected and already marked loaded, because its content exists;
            // the items appended later start unloaded.
            ESAccordionItem a = new ESAccordionItem()
            {
                Content = new DynamicContainerBase()
                {
                    Content = parentElement
                },
                IsSelected = true,
                DynamicInfo = new DynamicContentItem("Filters", string.Empty, DynamicContainerPlacement.SideLeft)
                {
                    IsLoaded = true,
                    Text = new TextItem("Generale").Text,
                }
            };

            // Each window resource key is copied into a new dictionary on the item, so the item
            // holds every window resource.
            a.Resources = new ResourceDictionary();

            foreach (object key in Resources.Keys)
            {
                a.Resources.Add(key, Resources[key]);
            }

            dcItemsSource.Add(a);

            // Set as a List so that PrepareWizardMode can read ItemsSource back as
            // List<ESAccordionItem> and append the extension items directly.
            mAccordion.SetValue(ItemsControl.ItemsSourceProperty, dcItemsSource);
           
            (mMainContainer as Panel).Children.Add(mAccordion);

            // The generated item is also recorded in the base class's accordion item list.
            mAccordionItemList.Add(a);
        }

        /// <summary>
        /// Builds the wizard layout once. It puts the main content, possibly inside an accordion,
        /// into a DynamicContainerBase for step 1 named "Filtri", adds one step per manager dynamic
        /// container, selects step 1, and then adjusts the ribbon and the validated commands.
        /// </summary>
        private void PrepareWizardMode()
        {
            // The window content is cleared before mMainContainer is placed into the new
            // container, since a WPF element can have only one parent.
            this.Content = null;

            DynamicContainerBase container = new DynamicContainerBase();

            List<UIContainer> uiContainers = mConfig.Extension.UIContainers;
            List<UIExtensionDynamicContainer> xamlContainers = mConfig.Extension.UIXAMLContainers;

            // The accordion path is taken when either the UI container list or the XAML container
            // list has entries; otherwise the main container goes in unwrapped.
            if ((uiContainers != null && uiContainers.Count > 0) || (xamlContainers != null && xamlContainers.Count > 0))
            {
                // An accordion already in the visual tree of the main container is reused. Only a
                // generated accordion gets UIManager as its DataContext.
                mAccordion = WpfUtility.FindVisualChild<ESAccordion>(mMainContainer);
                if (mAccordion == null)
                {
                    GenerateExtensionAccordion();
                    mAccordion.DataContext = UIManager;
                }

                if (mAccordion != null)
                {
                    container.Content = mMainContainer;

                    // A generated accordion exposes a List, so items are appended at once. Any
                    // other ItemsSource gets the append delegate through SetAddExtensionItems.
                    List<ESAccordionItem> list = mAccordion.ItemsSource as List<ESAccordionItem>;
                    if (list != null) Accordion_AppendTo(list);
                    else mAccordion.SetAddExtensionItems(Accordion_AppendTo);
                }
            }
            else
                container.Content = mMainContainer;

            container.Resources = new ResourceDictionary();
            foreach (object key in Resources.Keys)
            {
                container.Resources.Add(key, Resources[key]);
            }

            // Height and Width are NaN when not set explicitly. An explicit window size becomes
            // the minimum size of the step-1 container.
            if (!double.IsNaN(Height)) container.MinHeight = Height;
            if (!double.IsNaN(Width)) container.MinWidth = Width;


            // Step 1 is marked loaded because its content is the already built main container.
            WizardDynaminContentItem firstContentItem = new WizardDynaminContentItem()
            {
                ContentItem = new DynamicContentItem("Filtri", string.Empty, DynamicContainerPlacement.SideLeft)
                {
                    IsLoaded = true,
                },

                StepNumber = 1
            };

            // The container is registered under the step name "Filtri" and linked to this window,
            // the manager and the step definition, so the dynamic-content helper can show it by
            // name.
            mDynamicUserControls.Add(firstContentItem.ContentItem.Name, container);
            container.SetParentWindow(this);
            container.SetManagerInstance((UIManagerBase)mUIManager);
            container.Definition = firstContentItem.ContentItem;

            // The content grid needs at least two rows: row 0 sizes to its content and row 1 takes
            // the remaining space.
            mContentGrid.RowDefinitions[0].Height = GridLength.Auto;
            mContentGrid.RowDefinitions[1].Height = new GridLength(1, GridUnitType.Star);

            List<WizardDynaminContentItem> steps = new List<WizardDynaminContentItem>();
            steps.Add(firstContentItem);

            // Dynamic containers follow in manager order, numbered from 2: containers A and B give
            // Filtri 1, A 2, B 3. Step 1 is appended to DynamicContainers only after this loop, so
            // it is not listed twice.
            int wizardStep = 1;
            foreach (DynamicContentItem cItem in mUIManager.DynamicContainers)
            {
                steps.Add(new WizardDynaminContentItem()
                {
                    ContentItem = cItem,
                    StepNumber = ++wizardStep
                });
            }

            

            ((ITrustedCollectionAccessor<DynamicContentItem>)mUIManager.DynamicContainers).Add(firstContentItem.ContentItem);

            // The strip receives an EnumCollection built from the list; the Clean action and
            // ConfirmIfStartFromFirstPhase cast ItemsSource back to that type.
            mDynamicWizardSteps.ItemsSource = Builder.EnumCollectionBuilder.ConvertList<WizardDynaminContentItem>(steps);
            firstContentItem.ContentItem.IsSelected = true;
            // The base container list is emptied so that the step strip is the only way to switch
            // content.
            if (mDynamicContainerList != null)
                mDynamicContainerList.ItemsSource = null;

            // Only the first step's wrapper gets this handler here.
            firstContentItem.PropertyChanged += wizardContentItem_PropertyChanged;

            // Step 1 content is shown as soon as the window opens.
            mDynamicContainerHelper.SelectDynamicContent("Filtri");

            // Without a ribbon the method returns here, which also skips registering the phase
            // actions in mValidationCommands below.
            if (mMainRibbon == null) return;

            // nascondo qualche gruppo nel ribbon menu:
            RibbonGroup mGroup = RibbonHelper.GetGroup(mMainRibbon, "GroupModify");

            if (mGroup != null)
            {
                mGroup.Visibility = Visibility.Collapsed;
            }

            mGroup = RibbonHelper.GetGroup(mMainRibbon, "GroupPhases");

            if (mGroup != null)
                mGroup.Visibility = Visibility.Visible;

            // The four phase actions are added to the base's validated command set.
            mValidationCommands.Add(UIManagerBase.Action_FirstPhase);
            mValidationCommands.Add(UIManagerBase.Action_NextPhase);
            mValidationCommands.Add(UIManagerBase.Action_PreviousPhase);
            mValidationCommands.Add(UIManagerBase.Action_LastPhase);

        }

        private void wizardContentItem_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            WizardDynaminContentItem wci = sender as WizardDynaminContentItem;
            // Reacts only when IsSelected becomes true; deselection events are ignored.
            if (e.PropertyName == "IsSelected" && wci.IsSelected == true)
            {
                mDynamicContainerHelper.SelectDynamicContent(wci.ContentItem.Name);
            }
        }

        #endregion

        #region IMPLEMENT ACTION
        /// <summary>
        /// False when there is no entity or the entity is not an AbstractWizardEntity.
        /// </summary>
        private bool IsLastState
        {
            get
            {
                AbstractWizardEntity entity = mUIManager.Entity as AbstractWizardEntity;
                return entity != null && entity.IsLastState;
            }
        }

        protected override bool AllowAction(string action)
        {
            switch (action)
            {
                // Templates can be chosen only on step 1, with insert rights and at least one
                // template in the config.
                case UIManagerBase.Action_SelectTemplate:
                    return UserContextCore.Current.GetSecurity(mMenuItemConfig.Area).ActionInsert &&
                           mConfig.HasTemplate &&
                           mDynamicWizardSteps.CurrentStep == 1;
                case UIManagerBase.Action_SaveTemplate:
                    return !UserContextCore.Current.UserSecurity.TemplateDeny && !IsLastState;

                case UIManagerBase.Action_DeleteTemplate:
                    string templateName = GetSelectedTemplateName();

                    // Deletion is refused only for a selected name exactly equal to "Base",
                    // case-sensitive. A null or empty name passes the check.
                    return !UserContextCore.Current.UserSecurity.TemplateDeny &&
                            mConfig.HasTemplate &&
                                 (string.IsNullOrEmpty(templateName) || templateName != "Base");
                case UIManagerBase.Action_MakeDefaultTemplate:
                    return !UserContextCore.Current.UserSecurity.TemplateDeny &&
                           mConfig.HasTemplate;

                case UIManagerBase.Action_Clean:
                    return true;

                case UIManagerBase.Action_PreviousPhase:
                    // Every phase action shares the first four conditions: the user is not
                    // read-only, has execute rights on the area, has execute permission on the
                    // menu, and the step strip exists.
                    return (!UserContextCore.Current.UserSecurity.ReadOnly) &&
                            UserContextCore.Current.GetSecurity(mMenuItemConfig.Area).ActionExecute &&
                            UserContextCore.Current.GetUserMenuSecurity(mMenuItemConfig.Name, UIManagerBase.Permission_Execute) &&
                            mDynamicWizardSteps != null &&
                            !IsLastState &&
                            mDynamicWizardSteps.CurrentStep > 1 &&
                            base.AllowAction(action);

                case UIManagerBase.Action_NextPhase:
                    // With three steps and CurrentStep 3, Next is disabled, because 3 < 3 fails.
                    // Last uses the same bound.
                    return (!UserContextCore.Current.UserSecurity.ReadOnly) &&
                            UserContextCore.Current.GetSecurity(mMenuItemConfig.Area).ActionExecute &&
                            UserContextCore.Current.GetUserMenuSecurity(mMenuItemConfig.Name, UIManagerBase.Permission_Execute) &&
                            mDynamicWizardSteps != null &&
                            !IsLastState &&
                            mDynamicWizardSteps.CurrentStep < mDynamicWizardSteps.Items.Count &&
                            base.AllowAction(action);

                case UIManagerBase.Action_FirstPhase:
                    // Unlike the other phase actions, First ignores IsLastState, so it is the only
                    // phase action still enabled after the wizard completes.
                    return (!UserContextCore.Current.UserSecurity.ReadOnly) &&
                            UserContextCore.Current.GetSecurity(mMenuItemConfig.Area).ActionExecute &&
                            UserContextCore.Current.GetUserMenuSecurity(mMenuItemConfig.Name, UIManagerBase.Permission_Execute) &&
                            mDynamicWizardSteps != null &&
                            mDynamicWizardSteps.CurrentStep != 1 &&
                            base.AllowAction(action);

                case UIManagerBase.Action_LastPhase:
                    return (!UserContextCore.Current.UserSecurity.ReadOnly) &&
                            UserContextCore.Current.GetSecurity(mMenuItemConfig.Area).ActionExecute &&
                            UserContextCore.Current.GetUserMenuSecurity(mMenuItemConfig.Name, UIManagerBase.Permission_Execute) &&
                            mDynamicWizardSteps != null &&
                            !IsLastState &&
                            mDynamicWizardSteps.CurrentStep < mDynamicWizardSteps.Items.Count &&
                            base.AllowAction(action);

                case UIManagerBase.Action_OpenState:
                case UIManagerBase.Action_DeleteState:
                    // Open and delete require a state-enabled wizard and a config that reports at
                    // least one saved state.
                    return (!UserContextCore.Current.UserSecurity.ReadOnly) &&
                            UserContextCore.Current.GetSecurity(mMenuItemConfig.Area).ActionExecute &&
                            UserContextCore.Current.GetUserMenuSecurity(mMenuItemConfig.Name, UIManagerBase.Permission_Execute) &&
                            WizardType == WizardType.WithState &&
                            mConfig.HasSavedState &&
                            base.AllowAction(action);

                case UIManagerBase.Action_SaveState:
                    // Saving a state requires a step beyond the first and a wizard that has not
                    // reached its last state.
                    return (!UserContextCore.Current.UserSecurity.ReadOnly) &&
                            UserContextCore.Current.GetSecurity(mMenuItemConfig.Area).ActionExecute &&
                            UserContextCore.Current.GetUserMenuSecurity(mMenuItemConfig.Name, UIManagerBase.Permission_Execute) &&
                            WizardType == WizardType.WithState &&
                            !IsLastState &&
                            mDynamicWizardSteps != null &&
                            mDynamicWizardSteps.CurrentStep > 1 &&
                            base.AllowAction(action);
                default: return base.AllowAction(action);
            }
        }

        /// <summary>
        /// Starts the asynchronous work for wizard-specific actions. Clean, the phase actions and
        /// the state actions pass callback on to their completion paths. The three template cases
        /// that use break start their operations without it, and save template returns without it.
        /// </summary>
        protected override void ExecuteActionOnManagerAsync(string action, Action callback)
        {
            ResultEntity result = null;

            switch (action)
            {
                case UIManagerBase.Action_Clean:
                    // After the reset, and if no error occurred, CurrentState goes back to the
                    // first step's SearchName and the strip follows it. The callback runs in both
                    // cases.
                    ResetEntityAsync(() =>
                    {
                        if (mDynamicWizardSteps != null && !mErrorOccured)
                        {
                            EnumCollection<WizardDynaminContentItem> list = mDynamicWizardSteps.ItemsSource as EnumCollection<WizardDynaminContentItem>;
                            if ((list != null) && list.Count() > 0)
                            {
                                GetEntity<AbstractWizardEntity>().CurrentState = list.First().SearchName;
                                SelectWizardStepFromEntity();
                            }
                        }
                        callback();
                    });
                    return;

                case UIManagerBase.Action_SelectTemplate:
                    ReadFromTemplateAsync();
                    break;

                case UIManagerBase.Action_SaveTemplate:
                    SaveTemplateAsync();
                    return;

                case UIManagerBase.Action_DeleteTemplate:
                    DeleteTemplateAsync();
                    break;

                case UIManagerBase.Action_MakeDefaultTemplate:
                    MakeDefaultTemplateAsync();
                    break;

                case UIManagerBase.Action_PreviousPhase:
                    GoToPreviousState(() =>
                    {
                        // The manager's changed-data flag is cleared only when the transition
                        // succeeded.
                        if (!mErrorOccured) ((AbstractUIManager)mUIManager).HasDataChanged = false;
                        callback();
                    });
                    break;

                case UIManagerBase.Action_NextPhase:
                    // Old control errors are cleared before validation. If ShowResultAndContinue
                    // reports not ok, GoToNextState is skipped and callback is not invoked.
                    ResetControlsErrorMessage();

                    result = ValidateEntity();

                    ShowResultAndContinue(result, (ok) =>
                    {
                        if (ok)
                        {
                            GoToNextState(() =>
                            {
                                if (!mErrorOccured)
                                {
                                    SetStepHasChangedOnWizardEntity(false);
                                    ((AbstractUIManager)mUIManager).HasDataChanged = false;
                                }

                                callback();
                            });
                        }
                    });
                    break;

                case UIManagerBase.Action_FirstPhase:
                    GoToFirstState(() =>
                        {
                            // StepDataChanged is cleared whether or not the transition failed.
                            SetStepHasChangedOnWizardEntity(false);
                            callback();
                        });
                    break;

                case UIManagerBase.Action_LastPhase:
                    ResetControlsErrorMessage();

                    // Starting from the first state asks for confirmation before jumping straight
                    // to the last step; otherwise validation and the jump run directly.
                    ConfirmIfStartFromFirstPhase(() =>
                    {
                        ActionLastPhaseCore(() =>
                        {
                            callback?.Invoke();
                        });
                    });
                    break;

                case UIManagerBase.Action_SaveState:
                    SaveState(() =>
                    {
                        callback();
                    });
                    break;

                case UIManagerBase.Action_OpenState:
                    OpenState(() =>
                    {
                        callback();
                    });
                    break;

                case UIManagerBase.Action_DeleteState:
                    DeleteState(() =>
                    {
                        callback();

                    });

                    break;

                default: base.ExecuteActionOnManagerAsync(action, callback); break;
            }
        }

        private void SetStepHasChangedOnWizardEntity(bool value)
        {
            // GetEntity must return the wizard entity here, because the flag is set on it without
            // a null check.
            GetEntity<AbstractWizardEntity>().StepDataChanged = value;
        }

        /// <summary>
        /// The prompt appears only when the entity's CurrentState equals the first step's
        /// SearchName. Yes continues, any other answer drops the action silently, and an exception
        /// from the dialog is shown to the user.
        /// </summary>
        private void ConfirmIfStartFromFirstPhase(Action callback)
        {
            EnumCollection<WizardDynaminContentItem> list = mDynamicWizardSteps.ItemsSource as EnumCollection<WizardDynaminContentItem>;

            if ((list != null && list.Count > 0) && GetEntity<AbstractWizardEntity>().CurrentState == list.First().SearchName)
            {
                ShowUserMessage(new TextItem("Procederai direttamente all'ultimo passo di esecuzione, confermi l'operazione?"), UserMessageButton.YesNo, (a) =>
                {
                    if (a == UserMessageResult.Yes)
                    {
                        callback?.Invoke();
                    }
                },
                (ex) =>
                {
                    ShowUserMessage(ex, null);
                });
            }
            else
            {
                callback?.Invoke();
            }
        }

        /// <summary>
        /// The validation result is returned at once, while GoToLastState runs later only if
        /// ShowResultAndContinue reports ok.
        /// </summary>
        private ResultEntity ActionLastPhaseCore(Action callback)
        {
            ResultEntity result = ValidateEntity();

            ShowResultAndContinue(result, (ok) =>
            {
                if (ok)
                {
                    GoToLastState(() =>
                    {
                        callback();
                    });
                }
            });

            return result;
        }

        protected override void OnAfterAction(string action)
        {
            // After a template is selected, the strip is realigned with the entity in place of the
            // base's after-action handling.
            if (action == UIManagerBase.Action_SelectTemplate)
            {
                SelectWizardStepFromEntity();
            }
            else
                base.OnAfterAction(action);
        }

        #endregion

        #region commandKey

        /// <summary>
        /// For the execute-action command, the caller's thread is held on a ManualReset handle
        /// until the server's success or error callback signals. Params must be an object array
        /// holding the action name and then the wizard entity. A server error is rethrown as
        /// StopCallingThreadException wrapping the original exception.
        /// </summary>
        protected override object OnUICommandExecute(IUICommand command)
        {
            ResultEntity result = null;
            Exception lastServerException = null;

            if (command.Key == UIManagerBase.Command_ExecuteAction)
            {
                CheckWCFCallConditionsFromManager();

                SetBusyIndicator();

                EventWaitHandle wh = new EventWaitHandle(false, EventResetMode.ManualReset);

                mServiceClient.ExecuteActionAsync((string)((object[])command.Params)[0], (AbstractWizardEntity)((object[])command.Params)[1], (r) =>
                {
                    UnsetBusyIndicator();
    
                    result = r;
                    wh.Set();
                },
                (ex) =>
                {
                    lastServerException = ex;
                    wh.Set();
                });

                // Blocks until one of the two callbacks calls Set, so result or
                // lastServerException is assigned before it is read below.
                wh.WaitOne();

                if (lastServerException != null)
                {
                    throw new StopCallingThreadException(lastServerException);
                }

                // Marked processed only after a successful server call, before the result goes
                // through error management.
                command.Processed = true;

                return ResultErrorManagement(result);
            }

            return base.OnUICommandExecute(command);
        }

        #endregion
        private void SelectWizardStepFromEntity()
        {
            AbstractWizardEntity entity = GetEntity<AbstractWizardEntity>();

            // Matches step names against CurrentState ignoring case. When no step matches, the
            // current selection stays.
            WizardDynaminContentItem wCItem = mDynamicWizardSteps.Items.OfType<WizardDynaminContentItem>().FirstOrDefault(a => a.ContentItem.Name.ToLower() == entity.CurrentState.ToLower());

            if (wCItem != null)
            {
                wCItem.ContentItem.IsSelected = true;
            }
        }

        #region Saved State

        /// <summary>
        /// Fetches the saved states, shows a picker in Open mode, and opens the chosen state on the
        /// server. It then rebinds to the returned entity, remembers the state for later saves,
        /// reports success, and realigns the strip. Cancelling the picker just runs the callback.
        /// </summary>
        private void OpenState(Action endOpenState)
        {
            SetBusyIndicator();

            mServiceClient.GetSavedStatesAsync((list) =>
            {
                UnsetBusyIndicator();

                WizardStateList wsList = new WizardStateList();
                wsList.Init(list, WizardStateOperation.Open);
                ShowChildWindowAsync(wsList, () =>
                {
                    SetBusyIndicator();

                    var userSelected = wsList.LastSelected;
                    if (userSelected != null && wsList.Operation == WizardStateOperation.Open)
                    {
                       
                        mServiceClient.OpenStateAsync(userSelected, (entity) =>
                        {
                            // Remembering the opened state makes a later SaveState update it in
                            // place of adding a new one.
                            mCurrentWizardState = userSelected;

                            ReBind(entity);

                            ResultEntity wizardResult = new ResultEntity();
                            wizardResult.MessageList.Add(new MessageItem("Stato caricato", -1, MessageType.Info));

                            ShowResultInfos(wizardResult);

                            endOpenState();

                            SelectWizardStepFromEntity();
                            FocusFirstElement(false);

                            UnsetBusyIndicator();
                        });
                    }
                    else
                    {
                        endOpenState();
                        UnsetBusyIndicator();
                    }
                }, ServiceExceptionHandler);
            });
        }

        /// <summary>
        /// Same picker flow as OpenState, in Delete mode. The server result goes through error
        /// management, and the success message is added only when the result arrived with no
        /// messages.
        /// </summary>
        private void DeleteState(Action callback)
        {
            mServiceClient.GetSavedStatesAsync((list) =>
            {
                UnsetBusyIndicator();

                WizardStateList wsList = new WizardStateList();
                wsList.Init(list, WizardStateOperation.Delete);
                ShowChildWindowAsync(wsList, () =>
                {
                    var userSelected = wsList.LastSelected;
                    if (userSelected != null && wsList.Operation == WizardStateOperation.Delete)
                    {
                        SetBusyIndicator();
                        mServiceClient.DeleteStateAsync(userSelected, (result) =>
                        {
                            UnsetBusyIndicator();

                            // Forgets the remembered state when it is the one deleted, so the next
                            // save creates a fresh state.
                            if (mCurrentWizardState != null && mCurrentWizardState.Id == userSelected.Id)
                            {
                                mCurrentWizardState = null;
                            }

                            ResultErrorManagement(result);

                            if (!result.HasMessages)
                            {
                                result.MessageList.Add(new MessageItem("Stato cancellato con successo", -1, MessageType.Info));

                                ShowResultInfos(result);
                            }

                            // The picker's own list decides whether any states remain; once it is
                            // empty, open and delete are disabled through HasSavedState.
                            if (!wsList.HasWizardStates)
                            {
                                mConfig.HasSavedState = false;
                            }

                            FocusFirstElement(false);

                            callback();
                        });
                    }
                    else
                    {
                        callback();
                    }
                }, ServiceExceptionHandler);
            });
        }

        /// <summary>
        /// Edits the remembered state, or a new Added state named after the current step, in a save
        /// dialog, then saves it together with the entity. The callback runs only on the path
        /// without errors.
        /// </summary>
        private void SaveState(Action endStateOperation)
        {
            WizardSaveState wzSaveState = new WizardSaveState();
            if (mCurrentWizardState != null)
            {
                wzSaveState.DataContext = mCurrentWizardState;
            }
            else
            {
                WizardState wizardstate = new WizardState()
                {
                    State = EntityState.Added,
                    ItemName = mConfig.ItemName,
                    StateName = GetEntity<AbstractWizardEntity>().CurrentState
                };

                wzSaveState.DataContext = wizardstate;
            }

            ShowChildWindowAsync(wzSaveState, () =>
            {
                if (wzSaveState.SaveState)
                {
                    WizardState wizardState = wzSaveState.DataContext as WizardState;

                    SetBusyIndicator();

                    mServiceClient.SaveStateAsync(wizardState, GetEntity<AbstractWizardEntity>(), (result) =>
                    {
                        UnsetBusyIndicator();

                        ResultErrorManagement(result);

                        // A result with no messages gets an info message here, so HasMessages
                        // becomes true and the next check treats it as a success.
                        if (!result.HasMessages)
                        {
                            result.MessageList.Add(new MessageItem("Operazione terminata correttamente", -1, MessageType.Info));
                            ShowResultInfos(result);
                        }

                        // On success the state is marked Unchanged, so a later save of the same
                        // object is not sent as Added. Saved states are then flagged as available.
                        if (result.HasMessages && !result.MessageList.HasErrors)
                        {
                            wizardState.State = EntityState.Unchanged;
                            mConfig.HasSavedState = true;
                            endStateOperation();

                            FocusFirstElement(false);
                        }

                        // On failure, the server may include HasSavedState in Data, and the config
                        // flag is refreshed from it when present.
                        if (result.MessageList.HasErrors)
                        {
                            if (result.Data.Contains("HasSavedState"))
                                mConfig.HasSavedState = result.Data.Get<bool>("HasSavedState");
                        }
                    });
                }
            }, ServiceExceptionHandler);
        }
        #endregion

        #region WizardMode action
        /// <summary>
        /// Sends the entity to the last state. The server's progress callback starts feedback
        /// polling with the returned name. Both completion and failure stop the timers and clear
        /// the busy indicator and content before anything else.
        /// </summary>
        private void GoToLastState(Action endStateOperation)
        {
            SetBusyIndicator();

            AbstractWizardEntity entity = GetEntity<AbstractWizardEntity>();

            mServiceClient.ToLastStateAsync(entity,
                (pollingTable) =>
                {
                    StartFeedbackTimer(pollingTable);
                },
                (result) =>
                {
                    StopFeedbackTimers();
                    UnsetBusyIndicator();
                    UnsetBusyContent();

                    // Runs before error management so that its added error message is handled
                    // along with the server's messages.
                    CheckLastState(result);

                    ResultErrorManagement(result);

                    endStateOperation();

                    if (mDynamicWizardSteps != null && !mErrorOccured)
                    {
                        // Realigns the strip only when the step control exists and the transition
                        // raised no error.
                        SelectWizardStepFromEntity();
                    }
                },
                (ex) =>
                {
                    StopFeedbackTimers();
                    UnsetBusyIndicator();
                    UnsetBusyContent();

                    ShowUserMessage(ex, null);
                });
        }

        /// <summary>
        /// When the messages carry an out-of-process server error, it is rebuilt as an exception
        /// and shown. The same result then still goes through base processing and is returned.
        /// </summary>
        protected override ResultEntity ResultErrorManagement(ResultEntity result)
        {
            if (OutOfProcessHelper.ContainsError(result.MessageList))
            {
                ServerException ex = OutOfProcessHelper.Get(result.MessageList);

                // il richiamante del metodo potrebbe non gestire il risultato,
                // demando la chiamata al mesaggio e la visualizzazione del risultato
                // al metodo ShowUserMessage senza fornirli il risultato
                // tale obbligo è demandato a chi eventualmente gestische
                // manualmente il risultato
                ShowUserMessage((Exception)ex, null);
            }

            return base.ResultErrorManagement(result);
        }

        /// <summary>
        /// Consistency check skipped when debug alerts are ignored. The callers run it before
        /// SelectWizardStepFromEntity, so CurrentStep is still the step shown before the
        /// transition. For example, with 3 items, CurrentStep 3 and IsLastState false, an error
        /// message is added to the result.
        /// </summary>
        private void CheckLastState(ResultEntity result)
        {
            if (!DebugSettings.IgnoreDebugAlert)
            {
                AbstractWizardEntity entity = GetEntity<AbstractWizardEntity>();
                if (mDynamicWizardSteps.CurrentStep == mDynamicWizardSteps.Items.Count && !entity.IsLastState)
                {
                    result.MessageList.Add(new MessageItem("La proprietà IsLastState dell'entità non è stata impostata nel modo corretto", -1, 
                                                                        MessageType.Error));
                }
            }
        }

        /// <summary>
        /// Moving back and to the first state are single calls with no feedback polling, unlike the
        /// next and last transitions.
        /// </summary>
        private void GoToPreviousState(Action endStateOperation)
        {
            SetBusyIndicator();

            AbstractWizardEntity entity = GetEntity<AbstractWizardEntity>();

            mServiceClient.ToPreviousStateAsync(entity, (result) =>
            {
                UnsetBusyIndicator();

                ResultErrorManagement(result);

                endStateOperation();
           
                if (mDynamicWizardSteps != null && !mErrorOccured)
                {
                    SelectWizardStepFromEntity();
                }
            });
        }

        /// <summary>
        /// Same flow as GoToLastState, calling the server's next-state operation instead.
        /// </summary>
        private void GoToNextState(Action endStateOperation)
        {
            SetBusyIndicator();

            AbstractWizardEntity entity = GetEntity<AbstractWizardEntity>();

            mServiceClient.ToNextStateAsync(entity, (pollingTable) =>
            {
                StartFeedbackTimer(pollingTable);
            },
                (result) =>
                {
                    StopFeedbackTimers();
                    UnsetBusyIndicator();
                    UnsetBusyContent();

                    CheckLastState(result);

                    ResultErrorManagement(result);

                    endStateOperation();

                    if (mDynamicWizardSteps != null && !mErrorOccured)
                    {
                        SelectWizardStepFromEntity();
                    }
                },
                (ex) =>
                {
                    StopFeedbackTimers();
                    UnsetBusyIndicator();
                    UnsetBusyContent();

                    ShowUserMessage(ex, null);
                });
        }

        private void GoToFirstState(Action endStateOperation)
        {
            SetBusyIndicator();

            AbstractWizardEntity entity = GetEntity<AbstractWizardEntity>();

            mServiceClient.ToFirstStateAsync(entity, (result) =>
            {
                UnsetBusyIndicator();

                ResultErrorManagement(result);

                endStateOperation();

                if (mDynamicWizardSteps != null && !mErrorOccured)
                {
                    SelectWizardStepFromEntity();
                }
            });
        }
        #endregion

        #region FEEDBACK Process

        /// <summary>
        /// Timers are created and their handlers attached only once per window and are reused on
        /// later transitions. Each start resets the queue and the polling name and shows the busy
        /// overlay. The running flag is set before the timers start, so their first ticks already
        /// see it.
        /// </summary>
        private void StartFeedbackTimer(string pollingTable)
        {
            if (mReadFeedbackTimer == null)
            {
                mReadFeedbackTimer = new System.Timers.Timer(5000);
                mReadFeedbackTimer.Elapsed += ReadFeedbackTimer_Elapsed;
            }

            if (mShowFeedbackTimer == null)
            {
                mShowFeedbackTimer = new System.Timers.Timer(200);
                mShowFeedbackTimer.Elapsed += ShowFeedbackTimer_Elapsed;
            }

            mFeedbacks = new List<WizardFeedback>();
            mLastPollingTable = pollingTable;

            SetBusyContentForFeedback();

            mFeedbackTimersRunning = true;
            mReadFeedbackTimer.Start();
            mShowFeedbackTimer.Start();
        }

        /// <summary>
        /// The flag is cleared first, so a handler already in progress does not restart its timer
        /// after this stop.
        /// </summary>
        private void StopFeedbackTimers()
        {
            mFeedbackTimersRunning = false;

            mReadFeedbackTimer?.Stop();
            mShowFeedbackTimer?.Stop();
        }

        private void SetBusyContentForFeedback()
        {
            if (mTblFeedback == null)
            {
                mTblFeedback = new TextBlock();
                // The overlay text uses the theme colour at the themed font size plus 8, for
                // example 20 when the theme size is 12.
                mTblFeedback.FontSize = ControlTheme.ThemedResources.FontSize + 8;
                mTblFeedback.Margin = new Thickness(20, 10, 20, 10);
                mTblFeedback.Foreground = ControlTheme.ThemedResources.FontColor;
            }

            mTblFeedback.Text = "Operazione in corso, attendere prego...";

            SetBusyContent(mTblFeedback, 500, 200);
        }

        private void ShowFeedbackTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // The timer is stopped on entry so that ticks never overlap, and it is restarted at
            // the end only while still running.
            mShowFeedbackTimer.Stop();

            WizardFeedback feedback = null;

            lock (mFeedbackLockObject)
            {
                // Dequeues the oldest message under the lock. At one message per 200 ms tick, five
                // messages take about a second to show.
                if (mFeedbacks.Count > 0)
                {
                    feedback = mFeedbacks.FirstOrDefault();

                    if (feedback != null)
                        mFeedbacks.Remove(feedback);
                }
            }

            if (feedback != null)
            {
                // Only Warning and Info feedback is shown; any other type is dequeued and dropped.
                switch (feedback.Type)
                {
                    case MessageType.Warning:
                    case MessageType.Info:
                        ShowFeedback(feedback.Message, feedback.Type);
                        break;
                }
            }

            if (mFeedbackTimersRunning)
                mShowFeedbackTimer.Start();
        }

        private void ShowFeedback(string message, MessageType type)
        {
            if (mTblFeedback != null)
            {
                // Elapsed runs off the UI thread, so the TextBlock is updated through the
                // dispatcher, which also receives the cancellation token.
                Dispatcher.SafeInvoke(() =>
                {
                    mTblFeedback.Text = message;

                }, CancellationToken);
            }
        }

        private void ReadFeedbackTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // Stopped on entry. Once cancellation has been requested, no read is made and the
            // timer is not restarted.
            mReadFeedbackTimer.Stop();

            if (!CancellationToken.IsCancellationRequested)
                mServiceClient.ReadFeedbackAsync(mLastPollingTable, (list) =>
                {
                    lock (mFeedbackLockObject)
                    {
                        if (list.Count > 0)
                        {
                            // New rows are appended under the lock, after any messages still
                            // waiting, so display order follows arrival order.
                            mFeedbacks.AddRange(list);
                        }
                    }

                    if (mFeedbackTimersRunning)
                        mReadFeedbackTimer.Start();

                }, (ex) =>
                {
                    // A read failure stops both timers and shows the error in NestedOrExternal
                    // dialog mode.
                    StopFeedbackTimers();
                    ShowUserMessage(ex, null, DialogWindowMode.NestedOrExternal);
                });
        }

        /// <summary>
        /// Detaches the handlers, disposes both timers and nulls them, so a later
        /// StartFeedbackTimer would build new ones.
        /// </summary>
        private void DisposeFeedbackTimer()
        {
            mFeedbackTimersRunning = false;

            if (mReadFeedbackTimer != null)
            {
                mReadFeedbackTimer.Stop();
                mReadFeedbackTimer.Elapsed -= ReadFeedbackTimer_Elapsed;

                mReadFeedbackTimer.Dispose();
            }

            mReadFeedbackTimer = null;

            if (mShowFeedbackTimer != null)
            {
                mShowFeedbackTimer.Stop();
                mShowFeedbackTimer.Elapsed -= ShowFeedbackTimer_Elapsed;

                mShowFeedbackTimer.Dispose();
            }

            mShowFeedbackTimer = null;
        }

        #endregion

        #region Dispose

        protected override void Dispose()
        {
            // Timers are torn down before the client is disposed and nulled, so no feedback tick
            // starts a read on a disposed client afterwards.
            DisposeFeedbackTimer();

            mDynamicWizardSteps = null;

            if (mServiceClient != null)
                mServiceClient.Dispose();

            mServiceClient = null;

            base.Dispose();
        }

        #endregion Dispose

        #region Insider functions

        /// <summary>
        /// Must run before ShowItem, which uses the client created here. The client gets the menu
        /// name, the window's cancellation token and the wizard error handler, and is registered
        /// with the base as its service manager.
        /// </summary>
        public override void Init(MenuItemConfig menuItemConfig)
        {
            base.Init(menuItemConfig);

            mServiceClient = new Pellarex.EstroAF.Core.WizardServiceClient(menuItemConfig.Name,
                                                              CancellationToken,
                                                              WizardServiceExceptionHandler);
            SetServiceManager(mServiceClient);
        }

        private void WizardServiceExceptionHandler(Exception ex)
        {
            // Service errors are first retried against the base template, with the default service
            // handler as the fallback.
            RetryOnBaseTemplate(ex, ServiceExceptionHandler);
        }

        protected override void OnSettingsLoad()
        {
            base.OnSettingsLoad();

            // Settings are stored per wizard item name, and a new object is created when none are
            // saved.
            mSettings = UserSettings.Current.Load<WizardSettings>(mConfig.ItemName);

            if (mSettings == null)
            {
                mSettings = new WizardSettings
                {
                    Name = mConfig.ItemName,
                };
            }

            if (mSettings != null)
            {
                // The selected container and pinned flag are reset on every load, so each session
                // opens on the first step and unpinned.
                mSettings.SelectedContainerName = string.Empty;
                mSettings.DynamicPinned = false;
            }
        }

        protected override void OnSettingsSave()
        {
            // The same two values are cleared before saving, so they are never persisted.
            if (mSettings != null)
            {
                mSettings.DynamicPinned = false;
                mSettings.SelectedContainerName = null;
            }

            base.OnSettingsSave();
        }

        /// <summary>
        /// Loads the config asynchronously. In the callback, a hidden window is shown, which
        /// triggers template application and PrepareWizardMode with the new config. A visible one
        /// is restored if minimized, receives ClientParam, and is activated. The catch sees only
        /// exceptions thrown synchronously by starting the read, and because purgeException is
        /// always true it rethrows them.
        /// </summary>
        public void ShowItem()
        {
            bool purgeException = true;

            try
            {
                mServiceClient.ReadConfigAsync((c) =>
                {
                    mConfig = c;

                    if (Visibility != System.Windows.Visibility.Visible)
                    {
                        Show();
                    }
                    else
                    {
                        if (WindowState == System.Windows.WindowState.Minimized)
                        {
                            WindowState = System.Windows.WindowState.Normal;
                        }

                        ((AbstractUIManager)UIManager).ClientParam = ClientParam;

                        this.Activate();
                    }

                    EstroApplication.Current.UnsetWaitCursor();
                });
            }
            catch (Exception ex)
            {
                if (!purgeException)
                {
                    ShowUserMessage(ex, () => { });
                }
                else
                {
                    throw;
                }
            }
        }

        /// <summary>
        /// Decides whether closing goes ahead: callback(false) lets the close continue and
        /// callback(true) holds the window, as the Yes/No mapping shows. While the prompt is open,
        /// mIsClosing answers repeated close requests with true without a second dialog.
        /// </summary>
        protected override void CheckEntityState(CancelEventArgs e, Action<bool> callback, Action<Exception> exceptionCallback)
        {
            if (mIsClosing)
            {
                callback(true);
                return;
            }

            if (!mIsBindingInitialized)
            {
                callback(false);
                return;
            }

            AbstractWizardEntity entity = mUIManager.Entity as AbstractWizardEntity;

            // Prompts only for an unfinished run, meaning not in the last state and with
            // CurrentState different, ignoring case, from the first declared state.
            if ((entity != null) && !IsLastState &&
                    (entity.CurrentState.ToLower() != entity.EntityStates.First().ToLower()))
            {
                mIsClosing = true;

                ShowUserMessage(new TextItem("L'operazione non è conclusa, vuoi uscire?"),
                                UserMessageButton.YesNo, result =>
                                {
                                    mIsClosing = false;

                                    if (result == UserMessageResult.Yes)
                                    {
                                        callback(false);
                                    }
                                    else
                                    {
                                        callback(true);
                                    }


                                }, exceptionCallback);
            }
            else callback(false);
        }
        #endregion

        protected override void OnRibbonInitialized()
        {
            // The templates menu item is chosen before the base builds the ribbon application
            // menu.
            mRibbonApplicationMenuItems = RibbonApplicationMenuItems_Templates;
         
            base.OnRibbonInitialized();
        }

        protected override void OnInitializeRibbonApplicationMenuItem(int ribbonApplicationMenuItem, object uiControl)
        {
            base.OnInitializeRibbonApplicationMenuItem(ribbonApplicationMenuItem, uiControl);

            switch (ribbonApplicationMenuItem)
            {
                case RibbonApplicationMenuItems_Templates:
                    UCTemplates uctTemplate = uiControl as UCTemplates;
                    if (uctTemplate != null)
                    {
                        // The templates control receives the config together with this window's
                        // command execute, can-execute and template-selection delegates.
                        uctTemplate.Init(mConfig, CommandExecuted, CommandCanExecute, SelectTemplateDelegate);
                    }
                    break;
               
            }
        }

        #region Grid Format Conditions
        /// <summary>
        /// Format conditions come from the config once it is loaded; before that, the base supplies
        /// them.
        /// </summary>
        internal override List<UserFormatCondition> GetUserFormatConditions()
        {
            if (mConfig != null)
            {
                return mConfig.FormatConditions;
            }

            return base.GetUserFormatConditions();
        }
        /// <summary>
        /// The conditions are kept on the config when it is loaded and are always passed on to the
        /// base as well.
        /// </summary>
        internal override void SetUserFormatConditions(List<UserFormatCondition> condition)
        {
            if (mConfig != null)
            {
                mConfig.FormatConditions = condition;
            }

            base.SetUserFormatConditions(condition);
        }
        #endregion

        /// <summary>
        /// Turns each ribbon command from the config's extension into a custom command descriptor,
        /// carrying over its title, validation requirement and top-button flag.
        /// </summary>
        protected override List<CommandDescriptor> GetExtensionCommandDescriptor()
        {
            List<CommandDescriptor> list = new List<CommandDescriptor>();

            foreach (UIRibbon tmpUIRibbon in mConfig.Extension.UICommands)
            {
                list.Add(new CommandDescriptor(tmpUIRibbon.Name)
                {
                    Title = tmpUIRibbon.Title,
                    RequireValidation = tmpUIRibbon.RequireValidation,
                    CustomCommand = true,
                    IsTopCommand = tmpUIRibbon.IsTopButton
                });
            }

            return list;
        }
    }
}
