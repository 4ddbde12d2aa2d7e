/*
 * Drives a report window made of a parameter tab, which hosts an accordion of filter containers,
 * and ribbon tabs that each hold one report viewer. Each viewer is either a server-rendered
 * DEReportViewer in viewer or designer mode (the DE path) or a local ReportViewer fed with a
 * rendered file (the CR path). Ribbon actions arrive in AllowAction and
 * ExecuteActionOnManagerAsync. These branch on mConfig.ViewerType to the DE- or CR-prefixed
 * helpers for preview, export, mail, conservation upload and sign-book. Ribbon tab i+1 holds
 * mViewers[i], and mCurrentViewer follows the selected tab. Init creates the service client that
 * ShowItem uses to load mConfig, and ShowItem stores that config before calling Show.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Controls.Ribbon;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Shapes;
using System.Windows.Threading;
using Pellarex.EstroAF.Builder;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.WPF;
using Pellarex.EstroAF.WPF.Core;
using Pellarex.EstroAF.WPF.UserControls;
using Path = System.IO.Path;
using Ribbon = System.Windows.Controls.Ribbon.Ribbon;
using RibbonTab = System.Windows.Controls.Ribbon.RibbonTab;

namespace Pellarex.EstroAF.WPF
{
    /// <summary>
    /// Report window built on ItemWindowBase. Several methods share the same state: mViewers (one
    /// entry per preview or designer tab), mCurrentViewer (the viewer shown in mPreviewPanel),
    /// mConfig (loaded in ShowItem), and the flags mReportViewerWorking and
    /// mCreatingDEReportViewerRequest, which gate closing and action permissions.
    /// </summary>
    public class WindowReportBase : ItemWindowBase
    {
        #region Constructors

        /// <summary>
        /// Sets the style key so the template for this type is picked up, and replaces the binding
        /// routine with ReportBindingRoutine. The activation and closing handlers are attached only
        /// outside design mode, and Dispose detaches both again.
        /// </summary>
        public WindowReportBase()
        {
            DefaultStyleKey = typeof(WindowReportBase);
            mBindingActionDelegate = ReportBindingRoutine;

            if (!WpfUtility.IsDesignMode(this))
            {
                this.Activated += new EventHandler(WindowReportBase_Activated);
                this.Closing += new CancelEventHandler(WindowReportBase_Closing);
            }
        }

        #endregion

        #region Properties

        private const string ViewerTabHeader = "Anteprima";
        private const string DesignerTabHeader = "Designer";

        /// <summary>
        /// Set by the caller before the window renders. OnWindowRenderedCore reads it once to fire
        /// Print, Preview or Export automatically. A value not matched by that switch leaves the
        /// window on the parameter tab.
        /// </summary>
        public PrintAction PrintMode { get; set; }
        private ReportServiceClient mServiceClient;
        private IReportViewer mCurrentViewer;
        private Grid mPreviewPanel;
        private ESComboBox mReportCombo;
        /// <summary>
        /// Last IControlBinding element that had keyboard focus when the ribbon selection changed
        /// while the window was active. It is focused again when the parameter tab becomes
        /// selected.
        /// </summary>
        private IInputElement mLastFocusedElement;
        private ChildWindowContainer mPartContentAsChildWindow;
        private Popup mPopupSearch;
        private TextBox mTbxSearch;
        private Rectangle mPopupSearchRectangle;
        private InnerToggleButton mBtnSearch;
        private TextBlock mReportTile;
        /// <summary>
        /// Files collection whose PropertyChanged currently reaches Files_PropertyChanged.
        /// FillReportFilesCombo keeps it so it can detach from the old collection when the selected
        /// source changes, and Dispose detaches from it at the end.
        /// </summary>
        private ReportFiles mLastReportFiles;
        /// <summary>
        /// Set only after the user confirms closing despite unsaved designer changes. The Close
        /// call made from that confirmation then passes the dirty check instead of prompting again.
        /// </summary>
        private bool mIgnoreDirtyViewers;
        /// <summary>
        /// Accordion hosting the parameter containers. Its ItemsSource is the
        /// List&lt;ESAccordionItem&gt; built in OnApplyAccordion, which script updates, HideTab,
        /// SelectDynamicContainer and Dispose later read or edit in place.
        /// </summary>
        protected ESAccordion mAccordion;
        /// <summary>
        /// Report configuration read by ShowItem, null until that read completes. OnApplyTemplate,
        /// AllowAction, the closing handler and the settings code dereference it directly.
        /// </summary>
        private ReportConfig mConfig;
        public ReportConfig Config { get { return mConfig; } }

        /// <summary>
        /// True only when the current viewer is a DEReportViewer in designer mode; a CR viewer or
        /// no viewer gives false. Print, Export, EmailAttach and Find use it in AllowAction to stay
        /// off while a designer tab is showing.
        /// </summary>
        private bool CurrentViewerIsDesigner
        {
            get
            {
                DEReportViewer viewer = mCurrentViewer as DEReportViewer;
                return viewer != null && viewer.ReportMode == DEReportMode.Designer;
            }
        }

        /// <summary>
        /// Viewers in tab order: mViewers[i] sits in ribbon tab i+1, and tab 0 is the parameter
        /// tab. Preview and DEPreviewAsync without newTab reuse slot 0 and tab 1, while PreviewNew
        /// and the designer append. The close paths remove the entry and tab index+1 together so
        /// the pairing holds.
        /// </summary>
        private List<IReportViewer> mViewers = new List<IReportViewer>();

        #endregion

        #region Public methods

        /// <summary>
        /// Rebinds the window to an entity from a schedule template. ReBind then also queues a
        /// refresh of the report-files combo for the new entity.
        /// </summary>
        public void ApplyScheduleTemplateEntity(AbstractReportEntity entity)
        {
            ReBind(entity);
        }

        public void EnableDisableApplicationMenuLayer(bool enable)
        {
            (mMainRibbon as Core.Ribbon).EnableDisableApplicationMenulayer(enable);
        }

        #endregion

        #region Protected methods

        /// <summary>
        /// In DE mode, Escape is marked handled whenever any viewer is in designer mode, before the
        /// event goes on to the base class. The Cast call expects every entry in mViewers to be a
        /// DEReportViewer.
        /// </summary>
        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            if (mConfig.ViewerType == ReportViewerType.DE)
            {
                if (e.Key == Key.Escape && (Keyboard.Modifiers & ModifierKeys.None) == ModifierKeys.None)
                {
                    if (mViewers.Cast<DEReportViewer>().Any(v => v.ReportMode == DEReportMode.Designer))
                    {
                        e.Handled = true;
                    }
                }
            }
            base.OnPreviewKeyDown(e);
        }

        /// <summary>
        /// Cancels closing while mReportViewerWorking is set by WaitForReportOperationCompleted. In
        /// DE mode, unsaved designer changes also cancel the close and ask for confirmation, and
        /// mIsClosing is raised while the question is open. A Yes sets mIgnoreDirtyViewers and
        /// calls Close again, which then passes this check. A No leaves the window open.
        /// </summary>
        private void WindowReportBase_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (mReportViewerWorking)
            {
                e.Cancel = true;
            }

            if (mConfig.ViewerType == ReportViewerType.DE)
            {
                if (!mIgnoreDirtyViewers && DEDesignersAreDirty())
                {
                    e.Cancel = true;
                    TextItem DirtyMessage = new TextItem("Sono presenti modifiche non salvate nella progettazione delle stampe. Vuoi proseguire?", -1);

                    mIsClosing = true;
                    ShowUserMessage(DirtyMessage, UserMessageButton.YesNo,
                         result =>
                         {
                             mIsClosing = false;
                             if (result == UserMessageResult.Yes) {
                                 mIgnoreDirtyViewers = true;
                                 Close();
                             }
                         }, exception => { ServiceExceptionHandler(exception);});
                }
            }
        }

        private void WindowReportBase_Activated(object sender, System.EventArgs e)
        {
            //Stato della finestra (fullsceen), solo alla prima attivazione.
            this.Activated -= new EventHandler(WindowReportBase_Activated);
            this.WindowState = System.Windows.WindowState.Maximized;
        }

        /// <summary>
        /// Both delegates end the same way: they look up the ReportItem for mConfig.ItemName, let
        /// InitInputParameter take values from its SourceEntity when one exists, then pass the
        /// entity to callback. The first delegate receives nothing and reads the entity through
        /// mServiceClient with ServerParam. The second receives an entity and runs
        /// CloneEntityOnInput on it first. ReadEntityFromDefaulTemplateOrBaseTemplate decides which
        /// one runs.
        /// </summary>
        protected override void ReadEntityAsync(Action<AbstractBindableEntity> callback)
        {
            ReadEntityFromDefaulTemplateOrBaseTemplate(Config,
                () =>
                {
                    mServiceClient.ReadAsync(ServerParam, (e) =>
                    {
                        // Indexer lookup by this window's ItemName; the item is expected to be
                        // registered in the application's report list.
                        ReportItem item = EstroApplication.Current.Reports[mConfig.ItemName];

                        if (item.SourceEntity != null)
                        {
                            InitInputParameter(item.SourceEntity, e);
                        }

                        callback(e);
                    });
                },
                (e) =>
                {
                    CloneEntityOnInput(e);

                    ReportItem item = EstroApplication.Current.Reports[mConfig.ItemName];

                    if (item.SourceEntity != null)
                    {
                        InitInputParameter(item.SourceEntity, e);
                    }

                    callback(e);
                });
        }

        /// <summary>
        /// Rebind failures go through RetryOnBaseTemplate, with the base class's error handling
        /// passed as the fallback.
        /// </summary>
        internal override void OnReBindError(Exception ex)
        {
            RetryOnBaseTemplate(ex, base.OnReBindError);
        }

        public Type GetEntityType()
        {
            return this.EntityType;
        }

        /// <summary>
        /// Resolved on every call from the menu item's assembly-qualified name. Type.GetType with
        /// this overload returns null when the type cannot be loaded.
        /// </summary>
        protected override Type EntityType
        {
            get { return Type.GetType(mMenuItemConfig.EntityQualifiedName); }
        }

        /// <summary>
        /// OnWindowRenderedCore is queued on the thread pool rather than run inline, so this
        /// override returns right after the base call.
        /// </summary>
        protected override void OnWindowRendered()
        {
            base.OnWindowRendered();

            ThreadPoolHelper.QueueUserWorkItem(OnWindowRenderedCore);
        }

        #pragma warning disable CS0612 // Type or member is obsolete

        /// <summary>
        /// Waits until an entity is bound. While UIManager has no entity or is inside
        /// SetEntityCriticalPath, the method posts itself again at Background priority. If
        /// mErrorOccured is set, it stops waiting and falls through. It then posts the action named
        /// by PrintMode at Input priority, skipped when the window token is cancelled. The first
        /// call runs on the thread pool; reposted calls run on the dispatcher.
        /// </summary>
        private void OnWindowRenderedCore()
        {
            // E' necessario che ReBind sia chiamato con un valore impostato di Entity 
            if (mUIManager.Entity == null || mUIManager.SetEntityCriticalPath)
            {
                if (mErrorOccured == false)
                {
                    DispatcherExt.SafeBeginInvoke(this.Dispatcher, OnWindowRenderedCore, DispatcherPriority.Background, mCTS.Token);
                    return;
                }
            }

            DispatcherExt.SafeBeginInvoke(
                this.Dispatcher,
                () =>
                {
                    if (mCTS.Token.IsCancellationRequested == false)
                        switch (this.PrintMode)
                        {
                            case PrintAction.Print:
                                ExecuteActionOnManagerAsync("Print", () => { });
                                break;
                            case PrintAction.Preview:
                                ExecuteActionOnManagerAsync("Preview", () => { });
                                break;
                            case PrintAction.Export:
                                ExecuteActionOnManagerAsync("Export", () => { });
                                break;
                        }

                }, DispatcherPriority.Input, mCTS.Token);
        }

        /// <summary>
        /// Adds the preview panel to the web-browser and screenshot swap, so viewers hosted there
        /// are swapped like the rest of the window content.
        /// </summary>
        protected override void OnSwapWebBrowsersToOrFromScreenshots(Action<FrameworkElement> recursiveSwapAction)
        {
            base.OnSwapWebBrowsersToOrFromScreenshots(recursiveSwapAction);
            if (mPreviewPanel != null)
            {
                recursiveSwapAction(mPreviewPanel);
            }
        }

        /// <summary>
        /// Runs the shared binding routine, then turns off column configuration on list controls in
        /// the parameter area. Only elements that implement IListBinding and are ESGrid or
        /// ESListView are changed.
        /// </summary>
        private static void ReportBindingRoutine(FrameworkElement parent, FrameworkElement element, object param)
        {
            WindowUtility.BindingActionRoutine(parent, element, param);
            if (element is IListBinding)
            {
                ESGrid g = element as ESGrid;
                if (g != null)
                {
                    g.EnabledColumnConfiguration = false;
                }
                ESListView lv = element as ESListView;
                if (lv != null)
                {
                    lv.EnabledColumnConfiguration = false;
                }
            }
        }

        /// <summary>
        /// After the base rebind, the combo refresh is posted at Background priority on the window
        /// token. It therefore runs after the dispatcher has handled higher-priority work queued by
        /// the rebind.
        /// </summary>
        protected override void ReBind(AbstractBindableEntity entity)
        {
            base.ReBind(entity);

            DispatcherExt.SafeBeginInvoke(this.Dispatcher,
              () =>
              {
                  FillReportFilesCombo();
              },
              DispatcherPriority.Background,
              this.CancellationToken);
        }

        /// <summary>
        /// Rebuilds the report-file combo from the entity's selected ReportSource and rewires
        /// change tracking. Nothing happens unless the entity, its ReportSources and a selected
        /// source all exist. The ReportSources handler is removed before it is added, so repeated
        /// calls leave one subscription. The Files handler moves from mLastReportFiles to the
        /// current collection. Items get Value 0..n-1 in list order, with the file Description as
        /// Text.
        /// </summary>
        private void FillReportFilesCombo()
        {
            DispatcherExt.SafeInvoke(this.Dispatcher,
                () =>
                {
                    AbstractReportEntity entity = UIManager.Entity as AbstractReportEntity;
                    if (entity != null && entity.ReportSources != null && entity.ReportSources.SelectedItem != null)                    
                    {
                        entity.ReportSources.PropertyChanged -= new PropertyChangedEventHandler(reportSources_PropertyChanged);
                        entity.ReportSources.PropertyChanged += new PropertyChangedEventHandler(reportSources_PropertyChanged);

                        if (mLastReportFiles != null)
                        {
                            mLastReportFiles.PropertyChanged -= new PropertyChangedEventHandler(Files_PropertyChanged);
                        }
                        entity.ReportSources.SelectedItem.Files.PropertyChanged += new PropertyChangedEventHandler(Files_PropertyChanged);
                        mLastReportFiles = entity.ReportSources.SelectedItem.Files;

                        int index = 0;
                        var ec = new EnumCollection<ComboItem>();

                        // Example: files A, B and C give combo items with values 0, 1 and 2. If B
                        // is the selected file, the item with Text B is selected below.
                        entity.ReportSources.SelectedItem.Files.ToList().ForEach(a => ec.Add(new ComboItem { Text = a.Description, Value = index++ }));

                       
                        ReportFile originalSelectedItem = null;
                        if (entity.ReportSources.SelectedItem.Files != null && entity.ReportSources.SelectedItem.Files.SelectedItem != null)
                        {
                            originalSelectedItem = entity.ReportSources.SelectedItem.Files.SelectedItem;
                        }

                        // DataValue is reset before ItemsSource is swapped, and the matching item
                        // is selected afterwards. If two files share a Description, FirstOrDefault
                        // picks the first one.
                        mReportCombo.DataValue = 0;
                        mReportCombo.ItemsSource = ec;

                        if (originalSelectedItem != null)
                        {
                            mReportCombo.SelectedItem = ec.FirstOrDefault(a => a.Text == originalSelectedItem.Description);
                        }
                        else
                        {
                            mReportCombo.SelectedItem = ec.FirstOrDefault(a => a.Text == entity.ReportSources.SelectedItem.Files.SelectedItem?.Description);
                        }
                    } 
                }, 
                this.CancellationToken);
        }

        /// <summary>
        /// Selecting another report source rebuilds the combo. The rebuild also moves the Files
        /// subscription to the new source's collection.
        /// </summary>
        private void reportSources_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "SelectedItem")
            {
                FillReportFilesCombo();
            }
        }

        /// <summary>
        /// Mirrors the file selection from the entity to the combo by index. The indexes line up
        /// because FillReportFilesCombo adds items in Files order. The cast expects the bound
        /// entity to be an AbstractReportEntity with a selected source.
        /// </summary>
        private void Files_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "SelectedItem")
            {
                int selectedIndex = ((AbstractReportEntity)UIManager.Entity).ReportSources.SelectedItem.Files.SelectedIndex;
                DispatcherExt.SafeInvoke(this.Dispatcher, x => mReportCombo.SelectedIndex = x, selectedIndex, CancellationToken);
            }
        }

        /// <summary>
        /// Looks up template parts before base.OnApplyTemplate runs, then wires handlers and
        /// layout, but only outside design mode. mReportCombo, mMainRibbon, mBtnSearch and
        /// mTbxSearch are dereferenced without null checks, so the template must supply them.
        /// ReportTitle is optional.
        /// </summary>
        public override void OnApplyTemplate()
        {
            mPreviewPanel = Template.FindName("PanelAnteprima", this) as Grid;
            mReportCombo = Template.FindName("ReportFiles", this) as ESComboBox;
            mPartContentAsChildWindow = Template.FindName("PART_ContentAsChildWindow", this) as ChildWindowContainer;
            mAccordion = Template.FindName("PART_Accordion", this) as ESAccordion;

            mPopupSearch = Template.FindName("PopupSearch", this) as Popup;
            mTbxSearch = Template.FindName("TbxSearch", this) as TextBox;
            mPopupSearchRectangle = Template.FindName("PopupSearchRectangle", this) as Rectangle;
            mBtnSearch = Template.FindName("BtnSearch", this) as InnerToggleButton;
            mReportTile = Template.FindName("ReportTitle", this) as TextBlock;

            base.OnApplyTemplate();

            if (!WpfUtility.IsDesignMode(this))
            {
                mReportCombo.SelectionChanged += mReportCombo_SelectionChanged;
                mMainRibbon.SelectionChanged += new SelectionChangedEventHandler(mRibbon_SelectedTabChanged);

                this.mMainRibbon.IsMinimized = false;
                this.mMainRibbon.IsCollapsed = false;

                // Row 0 sizes to its content and row 1 takes the remaining height.
                this.mContentGrid.RowDefinitions[0].Height = GridLength.Auto;
                this.mContentGrid.RowDefinitions[1].Height = new GridLength(1, GridUnitType.Star);

                // OnApplyAccordion dereferences mAccordion and mPartContentAsChildWindow, which
                // were found above.
                OnApplyAccordion();

                // Preview and PreviewNew are added to the commands that need validation before
                // they run.
                mValidationCommands.Add(PrintAction.Preview.ToString());
                mValidationCommands.Add("PreviewNew");

                this.PreviewKeyDown += WindowReportBase_PreviewKeyDown;

                mBtnSearch.Click += BtnSearch_Click;
                mTbxSearch.PreviewKeyDown += TbxSearch_PreviewKeyDown;

                if (mReportTile != null)
                {
                    mReportTile.Text = MenuItemConfig?.Description;
                }

                // The designer button is only made visible in DE mode; AllowAction then decides
                // whether it is enabled.
                if (mConfig.ViewerType == ReportViewerType.DE)
                {
                    RibbonButton showReportDesigner = Template.FindName("ShowReportDesigner", this) as RibbonButton;
                    showReportDesigner.Visibility = Visibility.Visible;
                }
            }
        }

        /// <summary>
        /// Relocates the child-window container after the window is minimized, maximized or
        /// restored.
        /// </summary>
        protected override void OnStateChanged(EventArgs e)
        {
            base.OnStateChanged(e);

            if (mPartContentAsChildWindow != null)
            {
                this.mPartContentAsChildWindow.Relocate();
            }
        }

        /// <summary>
        /// On resize the child-window container is relocated and an open search popup is
        /// re-anchored to the new width.
        /// </summary>
        protected override void OnRenderSizeChanged(SizeChangedInfo sizeInfo)
        {
            base.OnRenderSizeChanged(sizeInfo);

            if (mPartContentAsChildWindow != null)
            {
                mPartContentAsChildWindow.Relocate();
            }
            CRSetSearchPopupOffset();
        }

        protected override void OnRibbonInitialized()
        {
            // Combines the templates, export, share, repository and report scheduler flags before
            // the base initialization runs.
            mRibbonApplicationMenuItems = RibbonApplicationMenuItems_Templates | RibbonApplicationMenuItems_Export | RibbonApplicationMenuItems_Share | RibbonApplicationMenuItems_Repository | RibbonApplicationMenuItems_ReportScheduler;
            base.OnRibbonInitialized();
        }

        /// <summary>
        /// Initializes each application-menu control with this window's command handlers. Each case
        /// casts uiControl to the control type it expects and skips initialization when the cast
        /// fails. Export and share also receive the viewer type, and the scheduler receives the
        /// report service client as well.
        /// </summary>
        protected override void OnInitializeRibbonApplicationMenuItem(int ribbonApplicationMenuItem, object uiControl)
        {
            switch (ribbonApplicationMenuItem)
            {
                case 2:
                    UCTemplates ucTemplates = uiControl as UCTemplates;
                    if (ucTemplates != null)
                    {
                        ucTemplates.Init(mConfig, this.CommandExecuted, this.CommandCanExecute, SelectTemplateDelegate);
                    }
                    break;
                case 32:
                    UCExport ucExport = uiControl as UCExport;
                    if (ucExport != null)
                    {
                        ucExport.Init(this.CommandExecuted, this.CommandCanExecute, mConfig.ViewerType);
                    }
                    break;
                case 64:
                    UCShare ucShare = uiControl as UCShare;
                    if (ucShare != null)
                    {
                        ucShare.Init(this.CommandExecuted, this.CommandCanExecute, mConfig.ViewerType);
                    }
                    break;
                case 128:
                    UCRepository ucRepository = uiControl as UCRepository;
                    if (ucRepository != null)
                    {
                        ucRepository.Init("Report", this.CommandExecuted, this.CommandCanExecute);
                    }
                    break;
                case 512:
                    UCReportScheduler ucScheduler = uiControl as UCReportScheduler;
                    if (ucScheduler != null)
                    {
                        ucScheduler.SetServiceClient(this.GetAbstractServiceClient() as ReportServiceClient);
                        ucScheduler.Init(this, mConfig, this.CommandExecuted, this.CommandCanExecute);
                    }
                    break;
            }
        }

        /// <summary>
        /// Applies themed foregrounds to the combo description and the report title; either part is
        /// skipped when the template lacks it.
        /// </summary>
        protected override void OnEnsureForeground()
        {
            base.OnEnsureForeground();

            if (mReportCombo != null)
            {
                mReportCombo.DescriptionForeground = ControlTheme.ThemedResources.FontColorAlternative;
            }

            if (mReportTile != null)
            {
                mReportTile.Foreground = ControlTheme.ThemedResources.ReportTitleForeground;
            }
        }

        /// <summary>
        /// Applies themed brushes to the content grid, the child-window overlay and the search
        /// popup frame; each part is skipped when the template lacks it.
        /// </summary>
        protected override void OnEnsureVisualState()
        {
            base.OnEnsureVisualState();

            if (mContentGrid != null)
            {
                mContentGrid.Background = ControlTheme.ThemedResources.ReportBackground;
            }

            if (mPartContentAsChildWindow != null)
            {
                mPartContentAsChildWindow.OverlayBackground = ControlTheme.ThemedResources.ReportBackground;
            }

            if (mPopupSearchRectangle != null)
            {
                mPopupSearchRectangle.Stroke = ControlTheme.ThemedResources.ApplicationBorder;
                mPopupSearchRectangle.Fill = ControlTheme.ThemedResources.ApplicationBackground;
            }
        }

        /// <summary>
        /// Handles three commands itself and passes all others to the base. Cases that break out of
        /// the switch fall through to the final lines, which mark the command processed and return
        /// null.
        /// </summary>
        protected override object OnUICommandExecute(Pellarex.EstroAF.CommandPattern.IUICommand command)
        {
            switch (command.Key)
            {
                // Exports the viewer behind the selected tab and returns the file bytes. The tab
                // index is read on the dispatcher and reduced by one to a viewer index, with tab 0
                // kept at 0: tab 2 gives mViewers[1]. The calling thread then blocks on a
                // manual-reset handle until the export callback hands over a path. A null path or
                // a missing file falls through to return null.
                case "GetCurrentReportPreview":
                    {
                        // Params is an object array whose first element is the ExportFormatType.
                        ExportFormatType exportFormat = (ExportFormatType)((object[])command.Params)[0];
                        int idx = 0;
                        DispatcherExt.SafeInvoke(this.Dispatcher,
                            () =>
                            {
                                var tab = mMainRibbon.GetCurrentTab();
                                idx = mMainRibbon.Items.IndexOf(tab);
                            }, this.CancellationToken);

                        if (idx > 0)
                        {
                            idx--;
                        }

                        if (mViewers != null && mViewers.Count > 0)
                        {
                            mCurrentViewer = mViewers[idx];

                            string tmpFileName = null;

                            EventWaitHandle ewh = new EventWaitHandle(false, EventResetMode.ManualReset);
                            {
                                if (mConfig.ViewerType == ReportViewerType.DE)
                                {
                                    DEExportCurrentViewerAsync(exportFormat,
                                        (x) =>
                                        {
                                            tmpFileName = x;
                                            ewh.Set();
                                        });
                                }
                                else
                                {
                                    CRExportCurrentViewerAsync(exportFormat,
                                        (x) =>
                                        {
                                            tmpFileName = x;
                                            ewh.Set();
                                        });
                                }

                                ewh.WaitOne();
                                if (File.Exists(tmpFileName))
                                {
                                    command.Processed = true;
                                    return File.ReadAllBytes(tmpFileName);
                                }
                            }
                        }
                    }
                    break;
                // Selects the accordion item whose DynamicInfo.Name equals the first parameter. An
                // unknown name leaves the selection unchanged but still marks the command
                // processed.
                case "SelectDynamicContainer":
                    return DispatcherExt.SafeInvoke(this.Dispatcher, () =>
                    {
                        var items = mAccordion.ItemsSource as List<ESAccordionItem>;

                        if (items != null && items.Count > 0)
                        {
                            //Seleziona il tab con il nome come parametro
                            var item = items.FirstOrDefault(a => a.DynamicInfo != null && a.DynamicInfo.Name == (string)((object[])command.Params)[0]);
                            if (item != null)
                            {
                                item.IsSelected = true;
                            }
                        }

                        command.Processed = true;
                    }, mCTS.Token);
                // Reports whether a designer tab already edits the given report file; the test is
                // an exact string match on ReportRequest.ReportFile.
                case "CtrlIsDesignerWithSameReportFileOpen":
                    string reportFile = (string)((object[])command.Params)[0];
                    bool retValBool = DEIsDesignerWithSameReportFileOpen(reportFile);
                    command.Processed = true;
                    return retValBool;
                
                default:
                    return base.OnUICommandExecute(command);
            }

            command.Processed = true;
            return null;
        }

        /// <summary>
        /// Pushes the current allowed actions into every DE viewer. With no viewers, or none of DE
        /// type, it returns before computing them.
        /// </summary>
        protected override void OnForceAllowActionCompleted()
        {
            if (mViewers.Count == 0 || !mViewers.Any(v => v is DEReportViewer))
            {
                return;
            }

            string[] allowedActions = DEGetAllowedActions();
            foreach (var viewer in mViewers)
            {
                DEReportViewer deViewer = viewer as DEReportViewer;
                if (deViewer != null)
                {
                    deViewer.ForceAllowAction(allowedActions);
                }
            }
        }

        /// <summary>
        /// Permission checks per action that combine user security, menu security and viewer state.
        /// mCreatingDEReportViewerRequest is true only inside DECreateReportViewerRequest. That
        /// lets Print, Export, EmailAttach and Find count as allowed while a DE request is built,
        /// before its viewer exists. Unlisted actions go to the base.
        /// </summary>
        protected override bool AllowAction(string action)
        {
            switch (action)
            {
                case "Preview":
                    // Preview needs print rights and the menu's Print permission, but no existing
                    // viewer.
                    return !UserContextCore.Current.UserSecurity.PrintDeny && UserContextCore.Current.GetSecurity(mMenuItemConfig.Area).ActionPrint && UserContextCore.Current.GetUserMenuSecurity(mMenuItemConfig.Name, "Print");
                case "Print":
                    // && binds tighter than ||, so the viewer clause reads as: a non-designer
                    // viewer exists, or a DE request is being built. That clause is the last
                    // operand of the && chain with the security checks, but the || inside it means
                    // an active request alone passes the whole expression.
                    return !UserContextCore.Current.UserSecurity.PrintDeny && UserContextCore.Current.GetSecurity(mMenuItemConfig.Area).ActionPrint && UserContextCore.Current.GetUserMenuSecurity(mMenuItemConfig.Name, action) && (mCurrentViewer != null && CurrentViewerIsDesigner == false || mCreatingDEReportViewerRequest == true);
                case "ShowModel":
                    return mConfig.HasTemplate;
                case "SavePreview":
                    return !UserContextCore.Current.UserSecurity.ReadOnly && mCurrentViewer != null;
                case "Export":
                case "EmailAttach":
                    // Export and mail pass with a non-designer viewer, while a DE request is being
                    // built, or in DE mode with the application menu visible and no designer
                    // showing. ExportDeny blocks all three.
                    return !UserContextCore.Current.UserSecurity.ExportDeny &&
                           ((mCurrentViewer != null && !this.CurrentViewerIsDesigner) || (mCreatingDEReportViewerRequest == true ||
                                                       (mConfig.ViewerType == ReportViewerType.DE &&
                                                       IsApplicationMenuVisible &&
                                                       !this.CurrentViewerIsDesigner)));
                // Paging needs more than one page. Example: with 5 pages and page 1 showing,
                // FirstPage and PreviousPage are off while NextPage and LastPage are on.
                case "FirstPage":
                case "PreviousPage":
                    return mCurrentViewer != null && mCurrentViewer.GetLastPageNumber() > 1 && mCurrentViewer.GetCurrentPageNumber() != 1;
                case "NextPage":
                case "LastPage":
                    return mCurrentViewer != null && mCurrentViewer.GetLastPageNumber() > 1 && mCurrentViewer.GetCurrentPageNumber() != mCurrentViewer.GetLastPageNumber();
                case "PreviewNew":
                    // PreviewNew needs at least one existing viewer.
                    return (mViewers != null && mViewers.Count > 0);
                case "SelectTemplate":
                    return UserContextCore.Current.GetSecurity(mMenuItemConfig.Area).ActionInsert && UserContextCore.Current.GetUserMenuSecurity(mMenuItemConfig.Name, "Insert") && mConfig.HasTemplate;
                case "SaveTemplate":
                    return !UserContextCore.Current.UserSecurity.TemplateDeny;
                case "DeleteTemplate":
                    return !UserContextCore.Current.UserSecurity.TemplateDeny && mConfig.HasTemplate;
                case "MakeDefaultTemplate":
                    return !UserContextCore.Current.UserSecurity.TemplateDeny && mConfig.HasTemplate;
                case "Find":
                    // Same precedence as in Print: the || lets an active DE request alone pass.
                    return mCurrentViewer != null && CurrentViewerIsDesigner == false || mCreatingDEReportViewerRequest == true;
                case "ShowReportDesigner":
                    // The "Peldero" source allows the designer even without SDPEnabled, but the
                    // user still needs AllowDEReportDesigner. mConfig.ReportSources.SelectedItem
                    // must be set when this runs.
                    bool isPeldero = string.Equals(mConfig.ReportSources.SelectedItem.RelativePath, "Peldero");
                    return mConfig.ViewerType == ReportViewerType.DE && (UserContextCore.Current.SDPEnabled || isPeldero) && UserContextCore.Current.UserSecurity.AllowDEReportDesigner;
                case "ShowReportViewer":
                    return true;
                default:
                    return base.AllowAction(action);
            }
        }

        /// <summary>
        /// Dispatches ribbon actions to their DE or CR implementation according to
        /// mConfig.ViewerType. While mReportViewerWorking is set, every action is dropped at once
        /// and its callback is not invoked. GroupTree, page navigation and CR search call
        /// mCurrentViewer directly.
        /// </summary>
        protected override void ExecuteActionOnManagerAsync(string action, Action callback)
        {
            if (mReportViewerWorking) return;

            ResultEntity mResult = null;
            switch (action)
            {
                case "Preview":
                    {
                        // The validation result is shown first. Only a true answer from
                        // ShowResultAndContinue builds the preview, and WarningOff is set on the
                        // entity before that.
                        mResult = ValidateEntity();
                        ShowResultAndContinue(mResult,
                            (b) =>
                            {
                                if (b == true)
                                {
                                    ((AbstractReportEntity)this.UIManager.Entity).WarningOff = true;
                                    
                                    if (mConfig.ViewerType == ReportViewerType.DE)
                                    {
                                        DEPreviewAsync(callback, ex => ServiceExceptionHandler(ex));
                                    }
                                    else
                                    {
                                        CRPreviewAsync(callback);
                                    }
                                }
                                else
                                {
                                    callback();
                                }
                            });
                    }
                    break;
                case "PreviewNew":
                    {
                        // Same flow as Preview, but it always opens a new tab: DE passes newTab as
                        // true and CR goes through PreviewNew.
                        mResult = ValidateEntity();
                        ShowResultAndContinue(mResult,
                            (b) =>
                            {
                                if (b == true)
                                {
                                    ((AbstractReportEntity)this.UIManager.Entity).WarningOff = true;

                                    if (mConfig.ViewerType == ReportViewerType.DE)
                                    {
                                        DEPreviewAsync(callback, ex => ServiceExceptionHandler(ex), true);
                                    }
                                    else
                                    {
                                        CRPreviewNewAsync(callback);
                                    }
                                }
                            });
                    }
                    break;
                // Callback runs as soon as Print returns, while WaitForReportOperationCompleted
                // keeps polling on the thread pool.
                case "Print":
                    Print();
                    callback();
                    break;
                case "Close":
                    if (mConfig.ViewerType == ReportViewerType.DE)
                    {
                        DEClosePreview(callback);
                    }
                    else
                    {
                        CRClosePreview(callback);
                    }
                    break;
                case "SavePreview":
                    if (mConfig.ViewerType == ReportViewerType.DE)
                    {
                        DESavePreview(callback);
                    }
                    else {
                        CRSavePreview(callback);
                    }
                    break;
                case "SelectTemplate":
                    ReadFromTemplateAsync(callback);
                    break;
                case "SaveTemplate":
                    SaveTemplateAsync(callback);
                    break;
                case "DeleteTemplate":
                    DeleteTemplateAsync(callback);
                    break;
                case "MakeDefaultTemplate":
                    MakeDefaultTemplateAsync();
                    break;
                // Clears the selected template name before resetting the entity; the base Clean
                // action runs only after the reset completes.
                case "Clean":
                    mSelectedTemplateName = String.Empty;
                    ResetEntityAsync(() => { base.ExecuteActionOnManagerAsync(action, callback); });
                    break;
                case "GroupTree":
                    mCurrentViewer.ToogleGroupTree();
                    callback();
                    break;
                case "Export":
                    if(mConfig.ViewerType == ReportViewerType.DE)
                    {
                        DEExportAsync(callback);
                    }
                    else
                    {
                        CRExportAsync(callback);
                    }
                    break;
                case "EmailAttach":
                    if (mConfig.ViewerType == ReportViewerType.DE)
                    {
                        DEEmailAttachAsync(callback);
                    }
                    else
                    {
                        CREmailAttachAsync(callback);
                    }
                    break;
                case "FirstPage":
                    mCurrentViewer.ShowFirstPage();
                    callback();
                    break;
                case "PreviousPage":
                    mCurrentViewer.ShowPreviousPage();
                    callback();
                    break;
                case "NextPage":
                    mCurrentViewer.ShowNextPage();
                    callback();
                    break;
                case "LastPage":
                    mCurrentViewer.ShowLastPage();
                    callback();
                    break;
                // A DE viewer toggles its own search. Otherwise the ribbon Find toggle drives the
                // CR popup. When Ctrl+F is held the toggle is forced on, so the shortcut opens the
                // popup instead of flipping it closed.
                case "Find":
                    DEReportViewer dEViewer = mCurrentViewer as DEReportViewer;

                    if (dEViewer != null)
                    {
                        dEViewer.ToggleSearch();
                        callback();
                        break;
                    }

                    RibbonToggleButton t = (RibbonToggleButton)this.mMainRibbon.GetItem("Find");
                    if (Keyboard.IsKeyDown(Key.F) && (Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control)
                    {
                        if (!t.IsChecked.Value)
                        {
                            t.IsChecked = true;
                        }
                    }
                    CRToggleSearchPopup(t.IsChecked.Value);
                    callback();
                    break;
                case "Conservation":
                    if (mConfig.ViewerType == ReportViewerType.DE)
                    {
                        DEExportWithoutDialogAsync(callback);
                    }
                    else
                    {
                        CRExportWithoutDialogAsync(callback);
                    }
                    break;
                case "ScriptEditor":
                    OpenScriptEditor();
                    callback();
                    break;
                case "SignBookAttachment":
                    if (mConfig.ViewerType == ReportViewerType.DE)
                    {
                        DESignBookShowModalAsync(callback);
                    }
                    else
                    {
                        CRSignBookShowModalAsync(callback);
                    }
                    break;
                // Opens a designer tab in DE mode; in any other mode the action just completes.
                case "ShowReportDesigner":
                    if (mConfig.ViewerType == ReportViewerType.DE)
                    {
                        DEDesignerAsync(callback, ex => ServiceExceptionHandler(ex));
                    }
                    else
                    {
                        callback();
                    }
                    break;
                default:
                    base.ExecuteActionOnManagerAsync(action, callback);
                    break;
            }
        }

        #endregion

        #region Accordion Management

        protected override List<CommandDescriptor> GetExtensionCommandDescriptor()
        {
            //Sono sempre estensioni!
            List<CommandDescriptor> commandsList = new List<CommandDescriptor>();
            // Only extension commands positioned in Parameters go here. BuildPreviewTab uses the
            // Preview-positioned ones through GetPreviewExtensionCommandDescriptor.
            foreach (UIReportRibbonCommand uiCommand in mConfig.Extension.UICommands.Where(a => a.CommandPosition == ReportRibbonPosition.Parameters))
            {
                 commandsList.Add(new CommandDescriptor(uiCommand.Name) { Title = uiCommand.Title, RequireValidation = uiCommand.RequireValidation, CustomCommand = true, IsTopCommand = uiCommand.IsTopButton });
            }

            return commandsList;
        }

        /// <summary>
        /// Preno i comandi per le finestre di page viewer
        /// </summary>
        /// <returns></returns>
        protected List<CommandDescriptor> GetPreviewExtensionCommandDescriptor()
        {
            //Sono sempre estensioni!
            List<CommandDescriptor> commandsList = new List<CommandDescriptor>();
            // Same mapping as GetExtensionCommandDescriptor, filtered to the Preview position.
            // Every descriptor is flagged as custom and keeps its top-button flag, which
            // BuildPreviewTab uses to split buttons from menu items.
            foreach (UIReportRibbonCommand uiCommand in mConfig.Extension.UICommands.Where(a => a.CommandPosition == ReportRibbonPosition.Preview))
            {
                commandsList.Add(new CommandDescriptor(uiCommand.Name) { Title = uiCommand.Title, RequireValidation = uiCommand.RequireValidation, CustomCommand = true, IsTopCommand = uiCommand.IsTopButton });
            }

            return commandsList;
        }

        protected override List<UIContainer> GetExtensionUIContainers()
        {
            return mConfig.Extension.UIContainers;
        }

        protected override List<UIExtensionDynamicContainer> GetXAMLContainers()
        {
            return mConfig.Extension.UIXAMLContainers;
        }

        /// <summary>
        /// One-shot handler: it detaches itself on the first Loaded of the general container and
        /// does nothing else.
        /// </summary>
        private void mainAccordion_Loaded(object sender, RoutedEventArgs e)
        {
            ((DynamicContainerBase)sender).Loaded -= new RoutedEventHandler(mainAccordion_Loaded);
        }

        #endregion

        #region Events

        /// <summary>
        /// Keeps the search popup anchored when the viewer's content panel resizes.
        /// CRToggleSearchPopup attaches it only while the popup is open.
        /// </summary>
        private void ContentGrid_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            CRSetSearchPopupOffset();
        }

        private void BtnSearch_Click(object sender, RoutedEventArgs e)
        {
            CRExecuteSearch();
        }

        /// <summary>
        /// Enter runs the search and is marked handled so it does not reach other handlers.
        /// </summary>
        private void TbxSearch_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                e.Handled = true;
                CRExecuteSearch();
            }
        }

        /// <summary>
        /// Switches between the parameter area and the preview panel when the tab selection
        /// changes. Tab 0 shows mContentGrid. A tab n greater than 0 makes mViewers[n-1] current
        /// and shows it as the only child of mPreviewPanel: tab 2 shows mViewers[1]. Focus is saved
        /// from an IControlBinding element and restored when tab 0 is reselected, both only while
        /// the window is active.
        /// </summary>
        private void mRibbon_SelectedTabChanged(object sender, SelectionChangedEventArgs e)
        {
            if (Keyboard.FocusedElement is IControlBinding && IsActive)
            {
                mLastFocusedElement = Keyboard.FocusedElement;
            }

            var tab = mMainRibbon.GetCurrentTab();
            int index = mMainRibbon.Items.IndexOf(tab);

            if (index > 0) //Se seleziono uno dei tab di preview
            {
                if (index >= 1 && mViewers != null && mViewers.Count > 0)
                {
                    mCurrentViewer = mViewers[index - 1];
                }

                mContentGrid.Visibility = Visibility.Hidden;
                mPreviewPanel.Visibility = Visibility.Visible;

                if (mCurrentViewer != null)
                {
                    mPreviewPanel.Children.Clear();
                    mPreviewPanel.Children.Add((UIElement)mCurrentViewer);
                }
            }
            else
            {
                mContentGrid.Visibility = Visibility.Visible;
                mPreviewPanel.Visibility = Visibility.Hidden;

                if (mPartContentAsChildWindow != null)
                {
                    this.mPartContentAsChildWindow.Relocate();
                }
            }

            if (e.AddedItems.Count > 0 && e.AddedItems[0] == mMainRibbon.Items[0])
            {
                if (mLastFocusedElement != null && IsActive)
                {
                    mLastFocusedElement.Focus();
                }
            }
        }

        #region ReportFiles

        /// <summary>
        /// Maps the combo choice back onto the entity by matching the file Description against the
        /// item Text. FirstOrDefault gives null when nothing matches, which clears the entity's
        /// file selection.
        /// </summary>
        private void mReportCombo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var GridComboItem = this.GetEntity<AbstractReportEntity>();
            ComboItem item = mReportCombo.SelectedItem as ComboItem;
            if (item != null)
            {
                GridComboItem.ReportSources.SelectedItem.Files.SelectedItem = (GridComboItem.ReportSources.SelectedItem.Files.FirstOrDefault(a => a.Description == item.Text));
            }
        }
        #endregion

        #endregion

        #region Private methods
        
        /// <summary>
        /// Builds the accordion's item list: XAML-declared containers, then the general container
        /// inserted at index 0, then configured extension containers, then script containers. The
        /// general item starts selected and is registered so it receives a DynamicContainerBase.
        /// That container takes mMainContainer, the window's minimum size and a copy of every
        /// window resource. Finally ItemsSource is reset and the child-window container is shown
        /// with a one-shot relocation.
        /// </summary>
        private void OnApplyAccordion()
        {
            List<ESAccordionItem> localStorageAccordion = new List<ESAccordionItem>();

            XmlDataProvider xmlDataProvider = WpfUtility.SafeFindResource<XmlDataProvider>(this, "DynamicContainers", false);

            if (xmlDataProvider != null)
            {
                mAccordion.ItemsSource = xmlDataProvider.Document.SelectNodes(xmlDataProvider.XPath);
                // The provider's result is kept only if it is already a List<ESAccordionItem>;
                // otherwise the fresh list from above is used.
                localStorageAccordion = mAccordion.ItemsSource as List<ESAccordionItem> ?? localStorageAccordion;
            }

            ReadAccordionFromXAML(localStorageAccordion);

            ESAccordionItem accordion0 = new ESAccordionItem()
            {
                Content = null,
                IsSelected = true,
                DynamicInfo = new DynamicContentItem("Filters", string.Empty, DynamicContainerPlacement.SideLeft) { IsLoaded = true, Text = new TextItem("Generale", -1).Text }
            };
            // The window's own Content is cleared before mMainContainer is placed inside the
            // general container below.
            Content = null;

            // RegisterContent fills accordion0.Content; the cast below expects it to be a
            // DynamicContainerBase.
            RegisterContent(accordion0);

            var c = accordion0.Content as DynamicContainerBase;

            c.MinHeight = MinHeight;
            c.MinWidth = MinWidth;

            c.Content = mMainContainer;
            c.Resources = new ResourceDictionary();
            
            // Each window resource key is copied into the container's new dictionary; Add throws
            // if a key were already present there.
            foreach (object key in Resources.Keys)
            {
                c.Resources.Add(key, Resources[key]);
            }

            // Inserted at index 0 so the general container precedes the XAML containers added
            // earlier.
            localStorageAccordion.Insert(0, accordion0);

            c.Loaded += new RoutedEventHandler(mainAccordion_Loaded);

            IEnumerable<UIContainer> extensionContainers = GetExtensionUIContainers();
            if (extensionContainers != null)
            {
                // Each configured extension container becomes an unselected item whose name and
                // text are the container's description.
                foreach (UIContainer uiContainer in extensionContainers)
                {
                    DynamicContentItem dynamicContainer = new DynamicContentItem(uiContainer.Description, uiContainer, DynamicContainerPlacement.SideLeft) { Text = uiContainer.Description };
                    ESAccordionItem ar = new ESAccordionItem()
                    {
                        Content = null,
                        IsSelected = false,
                        DynamicInfo = dynamicContainer
                    };
                    localStorageAccordion.Add(ar);
                }
            }

            // Only UI manager containers whose extension comes from script are taken. Each gets a
            // new DynamicContentItem with the same name, container and text, placed SideLeft.
            foreach (DynamicContentItem uiContainer in mUIManager.DynamicContainers.Where(a => a.UIExtensionContainer != null && a.UIExtensionContainer.IsFromScript))
            {
                //Questi devono finire dopo quelli di estensione.
                DynamicContentItem dynamicContainer1 = new DynamicContentItem(uiContainer.Name, uiContainer.UIExtensionContainer, DynamicContainerPlacement.SideLeft) { Text = uiContainer.Text };
                ESAccordionItem ar = new ESAccordionItem()
                {
                    Content = null,
                    IsSelected = false,
                    DynamicInfo = dynamicContainer1
                };
                localStorageAccordion.Add(ar);
            }

            // On primary screens at most 768 pixels high, the accordion height is capped at 365.
            if ((SystemParameters.FullPrimaryScreenHeight <= 768 && mAccordion.MaxHeight > 365))
            {
                mAccordion.MaxHeight = 365;
            }

            // Minimum height and width follow the window's size at this point.
            mAccordion.MinHeight = this.Height;
            mAccordion.Width = this.Width;

            // When scripting returns a positive width, MaxWidth and Width become that width plus
            // the margin: 400 gives 416. Zero or a negative value keeps the window width.
            if (mUIManager != null && mUIManager.ScriptEnabled)
            {
                int windowWidth = mUIManager.GetVBScriptWindowWidth(MenuItemConfig.Name);

                if (windowWidth > 0)
                {
                    mAccordion.MaxWidth = windowWidth + 16; //16 larghezza scrollbar
                    mAccordion.Width = mAccordion.MaxWidth;
                }
            }

            // ClearValue before SetValue makes the property change even when the same list
            // instance was already the source, so the control reloads its items.
            mAccordion.ClearValue(ItemsControl.ItemsSourceProperty);
            mAccordion.SetValue(ItemsControl.ItemsSourceProperty, localStorageAccordion);

            this.mPartContentAsChildWindow.IsVisibleChanged += new DependencyPropertyChangedEventHandler(mPartContentAsChildWindow_IsVisibleChanged);
            this.mPartContentAsChildWindow.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Runs once: it detaches itself and posts a relocation, so the container is positioned
        /// after it has become visible.
        /// </summary>
        private void mPartContentAsChildWindow_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            this.mPartContentAsChildWindow.IsVisibleChanged -= new DependencyPropertyChangedEventHandler(mPartContentAsChildWindow_IsVisibleChanged);

            DispatcherExt.SafeBeginInvoke(this.Dispatcher,
                () =>
                {
                    this.mPartContentAsChildWindow.Relocate();
                }, CancellationToken);
        }
        
        /// <summary>
        /// Adds one item per declared container that passes its licence check and has a non-empty
        /// name. The item name is the container name with spaces removed, so Main Filters becomes
        /// MainFilters.
        /// </summary>
        private void ReadAccordionFromXAML(List<ESAccordionItem> collection)
        {
            if (DynamicContainers.Count > 0)
            {
                foreach (Container c in DynamicContainers.Where(a => a.IsLicenseOk() && !String.IsNullOrEmpty(a.Name)))
                {
                    collection.Add(new ESAccordionItem()
                    {
                        DynamicInfo = new DynamicContentItem()
                        {
                            Name = c.Name,
                            Text = c.Title,
                            Placement = (DynamicContainerPlacement)c.Placement,
                            QualifiedAssemblyName = c.AssemblyQualifiedName
                        },
                        Name = c.Name.Replace(" ", ""),
                        Accordion = mAccordion
                    });
                }
            }
        }

        /// <summary>
        /// Report windows keep no extension containers of this kind, no widgets and no user grid
        /// definitions. These overrides do nothing or return empty values, and HaveWidgetsAvailable
        /// returns false.
        /// </summary>
        protected override void LoadUIContainerExtension(EnumCollection<DynamicContentItem> collection)
        {
        }

        protected override List<WidgetConfig> GetWidgetConfig()
        {
            return new List<WidgetConfig>();
        }

        protected override void SetWidgetConfig(List<WidgetConfig> list)
        {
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
        
        /// <summary>
        /// Returns the client created in Init: null before Init and after Dispose.
        /// </summary>
        internal override AbstractServiceClient GetAbstractServiceClient()
        {
            return mServiceClient;
        }

        internal override void UpdateConfig(UserGridDefinitions extensions)
        {
        }

        internal override UserGridDefinitions GetUserGridDefinitions()
        {
            return null;
        }

        internal override void DiscardUserGridDefinitions()
        {
        }

        protected override void GetWidgetConfig(string widgetName, Action<WidgetConfig> uiCallback)
        {
        }

        #endregion

        #region Tab navigation

        /// <summary>
        /// Ctrl+Tab selects the next ribbon tab and Ctrl+Shift+Tab the previous one, wrapping at
        /// both ends. Masking with Control|Shift means other modifiers such as Alt do not change
        /// the match. With three tabs, Ctrl+Tab from index 2 goes to 0, and Ctrl+Shift+Tab from 0
        /// goes to 2.
        /// </summary>
        private void WindowReportBase_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Tab && ((int)Keyboard.Modifiers & ((int)ModifierKeys.Control | (int)ModifierKeys.Shift)) == (int)ModifierKeys.Control)
            {
                int idx = mMainRibbon.Items.IndexOf(mMainRibbon.GetCurrentTab());
                if (idx == mMainRibbon.Items.Count - 1)
                {
                    mMainRibbon.SelectedIndex = 0;
                }
                else
                {
                    mMainRibbon.SelectedIndex = idx + 1;
                }
            }
            else if (e.Key == Key.Tab && ((int)Keyboard.Modifiers & ((int)ModifierKeys.Control | (int)ModifierKeys.Shift)) == ((int)ModifierKeys.Shift | (int)ModifierKeys.Control))
            {
                int idx = mMainRibbon.Items.IndexOf(mMainRibbon.GetCurrentTab());
                if (idx == 0)
                {
                    mMainRibbon.SelectedIndex = mMainRibbon.Items.Count - 1;
                }
                else
                {
                    mMainRibbon.SelectedIndex = idx - 1;
                }
            }
        }
        #endregion

        #region Dispose

        /// <summary>
        /// Detaches the window, entity and template handlers, then disposes the parts this window
        /// created before calling the base dispose. Each accordion container's children go through
        /// the dispose routine before the container is disposed; then the accordion, every viewer,
        /// the service client and the combo are disposed. The fields are nulled afterwards.
        /// mPopupSearch, mBtnSearch and mTbxSearch are used without null checks.
        /// </summary>
        protected override void Dispose()
        {
            PreviewKeyDown -= new KeyEventHandler(WindowReportBase_PreviewKeyDown);

            Closing -= new CancelEventHandler(WindowReportBase_Closing);
            Activated -= new EventHandler(WindowReportBase_Activated);
            AbstractReportEntity entity = this.GetEntity<AbstractReportEntity>();
            if (entity != null && entity.ReportSources != null)
            {
                entity.ReportSources.PropertyChanged -= new PropertyChangedEventHandler(reportSources_PropertyChanged);
            }
            if (mLastReportFiles != null)
            {
                mLastReportFiles.PropertyChanged -= new PropertyChangedEventHandler(Files_PropertyChanged);
            }

            if (mAccordion != null)
            {
                var accItems = mAccordion.ItemsSource as List<ESAccordionItem>;
                if (accItems != null && accItems.Count > 0 )
                {
                    foreach (ESAccordionItem accordionItem in accItems)
                    {
                        DynamicContainerBase dynamicContainerBase = accordionItem.Content as DynamicContainerBase;
                        if (dynamicContainerBase != null)
                        {
                            WindowUtility.RecursiveActionOnChildren(dynamicContainerBase, WindowUtility.DisposeActionRoutine, null);
                            ((IDisposable)dynamicContainerBase).Dispose();
                        }
                    }
                }
                mAccordion.Dispose();
            }
            mAccordion = null;

            if (mViewers != null)
            {
                foreach (IReportViewer viewer in mViewers)
                {
                    ((IDisposable)viewer).Dispose();
                }
                mViewers.Clear();
            }
            mViewers = null;
            mCurrentViewer = null;

            if (mServiceClient != null)
            {
                mServiceClient.Dispose();
            }
            mServiceClient = null;

            if (mReportCombo != null)
            {
                ((IDisposable)mReportCombo).Dispose();

            }
            mReportCombo = null;

            //Evento su SizeChanged dell'area di ricerca nel report
            if (mPopupSearch.PlacementTarget is Panel)
            {
                ((Panel)mPopupSearch.PlacementTarget).SizeChanged -= ContentGrid_SizeChanged;
            }
            mPopupSearch.IsOpen = false;

            mBtnSearch.Click -= BtnSearch_Click;
            mTbxSearch.PreviewKeyDown -= TbxSearch_PreviewKeyDown;

            base.Dispose();
        }

        #endregion

        #region Visibility

        /// <summary>
        /// Reads the configuration asynchronously and only then shows or activates the window, so
        /// mConfig is assigned before Show runs. A window that is already visible is restored from
        /// minimized, given the current ClientParam and activated. The wait cursor is cleared in
        /// both branches. Exceptions thrown while starting the read are rethrown to the caller.
        /// </summary>
        public void ShowItem()
        {
            bool excepted = true;
            try
            {
                mServiceClient.ReadConfigAsync((c) =>
                {
                    this.mConfig = c;

                    if (this.Visibility != Visibility.Visible)
                    {
                        this.Show();
                    }
                    else
                    {
                        if (this.WindowState == WindowState.Minimized)
                        {
                            this.WindowState = WindowState.Normal;
                        }

                        this.UIManager.ClientParam = ClientParam;
                        this.Activate();
                    }

                    EstroApplication.Current.UnsetWaitCursor();
                });
            }
            catch (Exception ex)
            {
                if (excepted == false)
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
        /// Creates the report service client bound to the menu item name and the window's
        /// cancellation token, and registers it as the service manager. ShowItem and all server
        /// calls below use this client.
        /// </summary>
        public override void Init(MenuItemConfig menuItemConfig)
        {
            base.Init(menuItemConfig);
            mServiceClient = new ReportServiceClient(menuItemConfig.Name, CancellationToken, ReportServiceExceptionHandler);
            this.SetServiceManager(mServiceClient);
        }

        /// <summary>
        /// Service errors first go through RetryOnBaseTemplate, with ServiceExceptionHandler as the
        /// fallback.
        /// </summary>
        private void ReportServiceExceptionHandler(Exception ex)
        {
            RetryOnBaseTemplate(ex, ServiceExceptionHandler);
        }

        /// <summary>
        /// Loads per-report settings by ItemName. When none are stored, the defaults are a
        /// maximized window and zoom 0.
        /// </summary>
        protected override void OnSettingsLoad()
        {
            mSettings = UserSettings.Current.Load<ReportSettings>(mConfig.ItemName);
            if (mSettings == null)
            {
                mSettings = new ReportSettings
                {
                    Name = mConfig.ItemName,
                    WindowState = (int)WindowState.Maximized,
                    ViewZoom = 0
                };
            }
            base.OnSettingsLoad();
        }

        /// <summary>
        /// Stores the current viewer's actual zoom, so the next preview built from these settings
        /// opens at that zoom.
        /// </summary>
        protected override void OnSettingsSave()
        {
            if (mCurrentViewer != null)
            {
                ((ReportSettings)mSettings).ViewZoom = mCurrentViewer.ActualViewZoom;
            }
            base.OnSettingsSave();
        }

        /// <summary>
        /// Format conditions come from the report config once it is loaded; before that the base
        /// list is used.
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
        /// Moving the window with a viewer present unchecks the Find toggle and closes the CR
        /// search popup.
        /// </summary>
        protected override void OnLocationChanged(EventArgs e)
        {
            base.OnLocationChanged(e);

            if (mCurrentViewer != null)
            {
                RibbonToggleButton t = (RibbonToggleButton)this.mMainRibbon.GetItem("Find");
                if (t != null)
                {
                    if (t.IsChecked.Value)
                    {
                        t.IsChecked = false;
                        CRToggleSearchPopup(false);
                    }
                }
            }
        }

        /// <summary>
        /// Without VBScript rights the ScriptEditor button is removed, and the Azioni group is
        /// removed too once it is empty.
        /// </summary>
        protected override void BeforeInitRibbon()
        {
            base.BeforeInitRibbon();

            //Rimuovi l'amministrazione script
            if (!UserContextCore.Current.UserSecurity.AllowVBScript)
            {
                var group = mMainRibbon.GetGroup("Azioni");
                if (group != null)
                {
                    group.RemoveItem("ScriptEditor");
                    if (group.Items.Count == 0)
                    {
                        mMainRibbon.RemoveGroup("Azioni");
                    }
                }
            }
        }
        #endregion

        #region DEReportViewer

        /// <summary>
        /// Builds a DE viewer for the current entity. Unsaved designers are confirmed first, then
        /// script report features are fetched under the busy indicator before the viewer request is
        /// created. Without newTab, the first preview adds tab 1 and later previews reuse it,
        /// disposing the previous viewer in mViewers[0]. With newTab a tab is always appended.
        /// Selecting the tab also runs mRibbon_SelectedTabChanged.
        /// </summary>
        private void DEPreviewAsync(Action callback, Action<Exception> errorCallback, bool newTab = false)
        {
            DECheckDirtyDesigners(
                () =>
                {
                    SetBusyIndicator();
                    CallAsyncHelper(() => { mUIManager.CallVBScriptFetchReportFeatures(); },
                        () =>
                        {
                            UnsetBusyIndicator();

                            // The request holds the serialized entity, report path and allowed
                            // actions as of this moment. Later parameter edits reach it only when
                            // the request is serialized again, as DEReportViewer_ReportFileChanged
                            // does.
                            DEReportRequest rptRequest = DECreateReportViewerRequest();

                            mPreviewPanel.Children.Clear();
                            DEReportViewer viewer = new DEReportViewer
                            {
                                BusyIndicatorVisible = true,
                                ReportRequest = rptRequest,
                                ReportMode = DEReportMode.Viewer,
                                ReportTitle = this.Title
                            };
                            mPreviewPanel.Children.Add(viewer);

                            mCurrentViewer = viewer;

                            RibbonTab rTab = null;
                            //Primo show dell'anteprima; THEN creo la TAB e uno uno.
                            if (mMainRibbon.Items.Count == 1 | newTab)
                            {
                                // The copied ribbon groups are cleared, so a DE preview tab
                                // carries only its header and close command.
                                rTab = BuildPreviewTab();
                                rTab.Items.Clear();
                                mViewers.Add(mCurrentViewer);

                                mMainRibbon.Items.Add(rTab);
                            }
                            else
                            {
                                // Reuse keeps tab 1 paired with mViewers[0]. The header goes back
                                // to the preview label because that tab may have been showing a
                                // designer.
                                rTab = (RibbonTab)mMainRibbon.Items[1];
                                rTab.Header = "Anteprima";
                                ((IDisposable)mViewers[0]).Dispose();
                                mViewers[0] = mCurrentViewer;
                            }

                            // The captured request is the one passed to
                            // DEReportViewer_ReportFileChanged, so saved files are compared with
                            // the file this viewer was opened with.
                            viewer.ReportFileChanged += (rptFile, rptDescription) => DEReportViewer_ReportFileChanged(rptFile, rptDescription, rptRequest);
                            // The tab header follows the viewer's mode, switching between the
                            // preview and designer labels.
                            viewer.ReportModeChanged += (rptMode) =>
                                    {
                                        rTab.Header = rptMode == DEReportMode.Viewer ? "Anteprima" : "Designer";
                                    };
                            mMainRibbon.SelectedItem = rTab;

                            mContentGrid.Visibility = Visibility.Hidden;
                            mPreviewPanel.Visibility = Visibility.Visible;

                            callback();
                        },
                        errorCallback,
                        CancellationToken);
                },
                errorCallback);
        }

        /// <summary>
        /// Opens a designer tab for the selected report file, always appending a new tab and a new
        /// mViewers entry. If a designer for the same file path is already open, a message is shown
        /// and callback runs after it, without a new tab. The designer request carries an empty
        /// list of allowed actions.
        /// </summary>
        private void DEDesignerAsync(Action callback, Action<Exception> errorCallback, bool newTab = false)
        {
            SetBusyIndicator();
            CallAsyncHelper(() => { mUIManager.CallVBScriptFetchReportFeatures(); },
                () =>
                {
                    UnsetBusyIndicator();

                    DEReportRequest rptRequest = DECreateReportDesignerRequest();
                    if (DEIsDesignerWithSameReportFileOpen(rptRequest.ReportFile))
                    {
                        this.ShowUserMessage(new TextItem("Il file di stampa è già aperto in un designer.", -1),
                            callback);
                        return;
                    }

                    mPreviewPanel.Children.Clear();
                    DEReportViewer viewer = new DEReportViewer
                    {
                        BusyIndicatorVisible = true,
                        ReportRequest = rptRequest,
                        ReportMode = DEReportMode.Designer,
                        ReportTitle = this.Title
                    };
                    mPreviewPanel.Children.Add(viewer);

                    mCurrentViewer = viewer;
                    viewer.ReportFileChanged += (rptFile, rptDescription) => DEReportViewer_ReportFileChanged(rptFile, rptDescription, rptRequest);

                    RibbonTab rTab = null;
                    rTab = BuildPreviewTab();
                    rTab.Header = "Designer";
                    rTab.Items.Clear();
                    mMainRibbon.Items.Add(rTab);
                    mViewers.Add(mCurrentViewer);
                    mMainRibbon.SelectedItem = rTab;

                    mContentGrid.Visibility = Visibility.Hidden;
                    mPreviewPanel.Visibility = Visibility.Visible;

                    callback();
                },
                errorCallback,
                CancellationToken);
        }

        /// <summary>
        /// Updates the entity after a viewer saves a report file. If the saved path equals the
        /// request's original file, the description of the file with that name is updated. Single
        /// throws if no file, or more than one, has that name, and the catch reports it. Any other
        /// path is added to the selected source as a custom file and selected. The entity is then
        /// serialized into the current viewer's request again and the combo is rebuilt.
        /// </summary>
        private void DEReportViewer_ReportFileChanged(string reportFile, string reportDescription, DEReportRequest sourceReportRequest)
        {
            try
            {
                AbstractReportEntity reportEntity = this.UIManager.Entity as AbstractReportEntity;

                string reportFileName = Path.GetFileName(reportFile);

                if (reportFile == sourceReportRequest.ReportFile)
                {
                    //E' il file;
                    reportEntity.ReportSources.SelectMany(s => s.Files).Single(f => f.Name == reportFileName).Description = reportDescription;
                }
                else
                {
                    ReportFile newReportFile = new ReportFile()
                    {
                        Name = reportFileName,
                        Description = reportDescription,
                        IsCustom = true
                    };

                    reportEntity.ReportSources.SelectedItem.Files.Add(newReportFile);
                    reportEntity.ReportSources.SelectedItem.Files.SelectedItem = newReportFile;
                }

                ((DEReportViewer)mCurrentViewer).ReportRequest.SerializedEntity = SerializeHelper.DataContractSerialize(this.mUIManager.Entity);
                FillReportFilesCombo();
            }
            catch (Exception ex)
            {
                ex.AddInfo("ReportFile", reportFile);
                ex.AddInfo("ReportDescription", reportDescription);
                this.ServiceExceptionHandler(ex);
            }
        }

        /// <summary>
        /// True from the start of WaitForReportOperationCompleted until its polling loop ends.
        /// While it is true, Closing is cancelled and ExecuteActionOnManagerAsync ignores every
        /// action.
        /// </summary>
        private bool mReportViewerWorking = false;

        /// <summary>
        /// True only inside DECreateReportViewerRequest; AllowAction reads it to grant
        /// viewer-dependent actions before a viewer exists.
        /// </summary>
        private bool mCreatingDEReportViewerRequest = false;

        /// <summary>
        /// The flag is raised before DEGetAllowedActions runs, so the list includes Print, Export,
        /// EmailAttach and Find for a viewer that does not exist yet. The finally block clears it
        /// even when serialization throws. The zoom comes from settings only when user settings are
        /// enabled and loaded.
        /// </summary>
        private DEReportRequest DECreateReportViewerRequest()
        {
            try
            {
                mCreatingDEReportViewerRequest = true;

                string[] allowedActions = DEGetAllowedActions();

                DEReportRequest reportRequest = new DEReportRequest()
                {
                    ItemName = mMenuItemConfig.Name,
                    ReportFile = this.DEGetReportFile(),
                    SerializedEntity = SerializeHelper.DataContractSerialize(this.mUIManager.Entity),
                    AllowedActions = JsonHelper.Serialize(allowedActions),
                };

                if (this.IsUserSettingsEnabled && mSettings != null)
                {
                    reportRequest.ViewZoom = ((ReportSettings)mSettings).ViewZoom;
                }

                return reportRequest;

            }
            finally
            {
                mCreatingDEReportViewerRequest = false;
            }
        }

        /// <summary>
        /// Designer requests carry no allowed actions, serialized as an empty JSON array.
        /// </summary>
        private DEReportRequest DECreateReportDesignerRequest()
        {
            return new DEReportRequest()
            {
                ItemName = mMenuItemConfig.Name,
                ReportFile = this.DEGetReportFile(),
                SerializedEntity = SerializeHelper.DataContractSerialize(this.mUIManager.Entity),
                AllowedActions = JsonHelper.Serialize(new string[] { }),
            };
        }

        /// <summary>
        /// Builds a relative path from the selected source and file: custom files sit under
        /// xRptUser, others under xRpt. Example: source path Sales and non-custom file A.rpt give
        /// xRpt\Sales\A.rpt on Windows.
        /// </summary>
        private string DEGetReportFile()
        {
            AbstractReportEntity entity = (AbstractReportEntity)mUIManager.Entity;

            string relativePath = entity.ReportSources.SelectedItem.RelativePath;
            ReportFile file = entity.ReportSources.SelectedItem.Files.SelectedItem;

            return Path.Combine(
                    file.IsCustom ? "xRptUser" : "xRpt",
                    relativePath,
                    file.Name);
        }

        /// <summary>
        /// Starts from a fixed list of actions a DE viewer can expose and keeps those allowed by
        /// both this window and the UI manager.
        /// </summary>
        private string[] DEGetAllowedActions()
        {
            string[] actions = new string[]
                                        {
                                            "Print",
                                            "Export",
                                            "Find",
                                            "EmailAttach",
                                            "Conservation",
                                            "SignBookAttachment",
                                            "ShowReportDesigner",
                                            "ShowReportViewer",
                                        };

            return actions.Where(a => AllowAction(a) && mUIManager.AllowAction(a)).ToArray();
        }

        /// <summary>
        /// True when any viewer in mViewers is a DEReportViewer that reports IsDirty.
        /// </summary>
        private bool DEDesignersAreDirty()
        {
            return mViewers.Any(v =>
                    {
                        DEReportViewer viewer = v as DEReportViewer;
                        return viewer != null && viewer.IsDirty;
                    });
        }

        /// <summary>
        /// Runs callback at once when no designer is dirty; otherwise it asks for confirmation and
        /// runs callback only on Yes. A No ends the flow without calling callback or errorCallback.
        /// Exceptions raised while checking go to errorCallback.
        /// </summary>
        private void DECheckDirtyDesigners(Action callback, Action<Exception> errorCallback)
        {
            try
            {
                if (this.DEDesignersAreDirty())
                {
                    TextItem DirtyMessage = new TextItem("Sono presenti modifiche non salvate nella progettazione delle stampe. Vuoi proseguire?", -1);
                    this.ShowUserMessage(DirtyMessage, UserMessageButton.YesNo,
                        result =>
                        {
                            if(result == UserMessageResult.Yes)
                            {
                                callback();
                            }
                        }, errorCallback);
                }
                else
                {
                    callback();
                }
            }
            catch (Exception ex)
            {
                errorCallback(ex);
            }
        }

        /// <summary>
        /// Lets the DE viewer finish its own closing first, then removes it. A viewer missing from
        /// mViewers just completes. Otherwise the zoom is saved, and the viewer is removed from the
        /// list and the panel and disposed. Selection moves to tab 0, the tab's key gestures are
        /// removed while the tab still exists, and the tab is removed with SelectionChanged
        /// detached, so the removal does not run mRibbon_SelectedTabChanged.
        /// </summary>
        private void DEClosePreview(Action callback)
        {
            ((DEReportViewer)mCurrentViewer).WindowClosingAsync(
                () =>
                {
                    var index = mViewers.IndexOf(mCurrentViewer);
                    if (index < 0)
                    {
                        callback();
                        return;
                    }

                    if (this.IsUserSettingsEnabled && mSettings != null)
                    {
                        ((ReportSettings)mSettings).ViewZoom = mCurrentViewer.ActualViewZoom;
                    }

                    mViewers.Remove(mCurrentViewer);
                    mPreviewPanel.Children.Remove((UIElement)mCurrentViewer);

                    ((IDisposable)mCurrentViewer).Dispose();
                    mCurrentViewer = null;

                    mMainRibbon.SelectedIndex = 0;

                    // The tab index is the viewer index plus one: closing mViewers[1] removes tab
                    // 2. Setting SelectedIndex to that index afterwards selects the tab that
                    // followed the closed one.
                    RemoveKeyGestureFromTabPreview(this.mMainRibbon, index + 1);

                    mMainRibbon.SelectionChanged -= mRibbon_SelectedTabChanged;
                    mMainRibbon.RemoveTab(index + 1);
                    mMainRibbon.SelectionChanged += mRibbon_SelectedTabChanged;

                    mMainRibbon.SelectedIndex = index + 1;
                    callback();
                }, ex => ServiceExceptionHandler(ex));
        }

        /// <summary>
        /// Saves the current DE report to a user-chosen file, starting in the repository folder.
        /// The entity comes from the viewer's serialized request, so the output matches what the
        /// viewer was built from; without a DE viewer the live entity is used. The dialog opens
        /// only when the application menu is visible and a repository format is selected. The
        /// server renders that format, and the result replaces any existing file at the chosen
        /// path.
        /// </summary>
        private void DESavePreview(Action callback)
        {
            try
            {
                AbstractReportEntity entity;
                DEReportViewer viewer = mCurrentViewer as DEReportViewer;
                entity = viewer != null
                    ? (AbstractReportEntity)SerializeHelper.DataContractDeserialize(viewer.ReportRequest.SerializedEntity)
                    : (AbstractReportEntity)mUIManager.Entity;

                var dlgSave = new Microsoft.Win32.SaveFileDialog();
                dlgSave.InitialDirectory = EstroHelper.GetRepositoryReportPath();

                string fileName = null;
                if (IsApplicationMenuVisible)
                {
                    var ucRepository = (UCRepository)this.GetRibbonApplicationUIItemControl(RibbonApplicationMenuItems_Repository);

                    if (ucRepository.SelectedExportFormat != null)
                    {
                        fileName = GetExportFileName("." + ucRepository.SelectedExportFormat.Extension);

                        dlgSave.DefaultExt = ucRepository.SelectedExportFormat.Extension;
                        dlgSave.Filter = string.Format("{0}|*.{1}", ucRepository.SelectedExportFormat.Description, ucRepository.SelectedExportFormat.Extension);
                        dlgSave.FileName = fileName;

                        bool? dialogResult = dlgSave.ShowDialog();

                        if (dialogResult == true)
                        {
                            var outFormatType = MapExportFormatToReportOutput(ucRepository.SelectedExportFormat.FormatType);
                            SetBusyIndicator();
                            mServiceClient.ExecuteReportAsync(entity, outFormatType,
                               (ResultEntity result, string reportFilePath) =>
                               {
                                   UnsetBusyIndicator();

                                   if (string.IsNullOrEmpty(reportFilePath))
                                   {
                                       ResultErrorManagement(result);
                                       DispatcherExt.SafeInvoke(this.Dispatcher, callback, this.CancellationToken);
                                   }
                                   else
                                   {
                                       DispatcherExt.SafeInvoke(this.Dispatcher, () =>
                                       {
                                           if (File.Exists(dlgSave.FileName))
                                           {
                                               File.Delete(dlgSave.FileName);
                                           }

                                           File.Copy(reportFilePath, dlgSave.FileName);
                                           callback();
                                       }, this.CancellationToken);
                                   }
                               });
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ShowUserMessage(ex, null);
            }
        }

        /// <summary>
        /// Renders the report on the server first, then asks where to save it. PDF is the default,
        /// and a last export type picked in the application menu overrides the format, filter and
        /// file name. On confirmation the rendered file replaces any existing destination. A file
        /// in use shows a message; other errors get context added and are rethrown. After a
        /// confirmed or cancelled dialog, the temp file is deleted and callback runs.
        /// </summary>
        private void DEExportAsync(Action callback)
        {
            try
            {
                AbstractReportEntity entity;
                DEReportViewer viewer = mCurrentViewer as DEReportViewer;
                entity = viewer != null 
                    ? (AbstractReportEntity)SerializeHelper.DataContractDeserialize(viewer.ReportRequest.SerializedEntity)
                    : (AbstractReportEntity)mUIManager.Entity;

                var saveDialog = new Microsoft.Win32.SaveFileDialog();

                ExportFormatType exportFormatType = ExportFormatType.Pdf;
                saveDialog.Filter = "PDF File|*.pdf";
                saveDialog.FileName = this.GetExportFileName(".pdf");
            
                if (IsApplicationMenuVisible)
                {
                    var ucExport = (UCExport)this.GetRibbonApplicationUIItemControl(RibbonApplicationMenuItems_Export);
                    if (ucExport.LastExportType != null)
                    {
                        exportFormatType = ucExport.LastExportType.FormatType;
                        saveDialog.Filter = string.Format("{0}|*.{1}", ucExport.LastExportType.Description, ucExport.LastExportType.Extension);
                        saveDialog.FileName = this.GetExportFileName("." + ucExport.LastExportType.Extension);
                    }
                }

                ReportOuputType outputFormat = MapExportFormatToReportOutput(exportFormatType);
                string exportedFile = null;

                SetBusyIndicator();
                mServiceClient.ExecuteReportAsync(entity, outputFormat, 
                    (ResultEntity result, string reportFilePath) =>
                   {
                       UnsetBusyIndicator();

                       if (string.IsNullOrEmpty(reportFilePath))
                       {
                           ResultErrorManagement(result);
                           DispatcherExt.SafeInvoke(this.Dispatcher, callback, this.CancellationToken);
                       }
                       else
                       {
                           exportedFile = reportFilePath;

                           DispatcherExt.SafeInvoke(this.Dispatcher,
                               () =>
                               {
                                   saveDialog.InitialDirectory = EstroHelper.GetRepositoryReportPath();
                                   bool? saveDialogRet = saveDialog.ShowDialog();

                                   if (saveDialogRet.HasValue && saveDialogRet.Value)
                                   {
                                       try
                                       {
                                           if (File.Exists(saveDialog.FileName))
                                           {
                                               File.Delete(saveDialog.FileName);
                                           }
                                           // Move rather than copy: after a successful move the
                                           // temp path is gone, and the later delete has nothing
                                           // to remove.
                                           File.Move(exportedFile, saveDialog.FileName);
                                       }
                                       catch (UnauthorizedAccessException)
                                       {
                                           ShowUserMessage(new TextItem("Non è possibile utilizzare il file \"{0}\" perchè è utilizzato da un'altra applicazione", -1, Path.GetFileName(saveDialog.FileName)),
                                               UserMessageButton.OK, x => { }, e => { });

                                       }
                                       catch (IOException)
                                       {
                                           ShowUserMessage(new TextItem("Non è possibile utilizzare il file \"{0}\" perchè è utilizzato da un'altra applicazione", -1, Path.GetFileName(saveDialog.FileName)),
                                               UserMessageButton.OK, x => { }, e => { });
                                       }
                                       catch (Exception ex)
                                       {
                                           ex.AddInfo("Cancellazione fallita su destinazione:", saveDialog.FileName);
                                           ex.AddInfo("File presente", File.Exists(saveDialog.FileName));
                                           ex.AddInfo("File esportato", exportedFile);
                                           throw;
                                       }
                                   }
                                   DESafeDeleteExportTmpFile(exportedFile);
                                   callback();
                               }, this.CancellationToken);
                       }
                   });
            }
            catch (Exception ex)
            {
                ShowUserMessage(ex, callback);
            }
        }

        /// <summary>
        /// Failures to delete the temp file are ignored.
        /// </summary>
        private void DESafeDeleteExportTmpFile(string tmpFilePath)
        {
            try
            {
                SetupHelper.FileDelete(tmpFilePath);
            }
            catch
            {
                return;
            }
        }

        /// <summary>
        /// Renders the report as PDF, or in the share menu's last format, then starts the mail flow
        /// with that file attached. SendMail receives delegates that supply the attachment, the
        /// dialog parameters and the mail defaults. Subject and HTML body are filled only when
        /// empty, using the PDF-specific text for .pdf. Both the completion and the error delegates
        /// delete the rendered file and its named copy, and completion also swaps the viewer back
        /// from screenshot to browser.
        /// </summary>
        private void DEEmailAttachAsync(Action callback)
        {
            string exportedFile;
            string fileExtension;

            try
            {
                DEReportViewer viewer = mCurrentViewer as DEReportViewer;
                AbstractReportEntity entity = viewer != null
                    ? (AbstractReportEntity)SerializeHelper.DataContractDeserialize(viewer.ReportRequest.SerializedEntity)
                    : (AbstractReportEntity)mUIManager.Entity;

                ExportFormatType exportFormatType = ExportFormatType.Pdf;
                fileExtension = ".pdf";
                if (IsApplicationMenuVisible)
                {
                    var ucShare = (UCShare)this.GetRibbonApplicationUIItemControl(RibbonApplicationMenuItems_Share);
                    if (ucShare.LastExportType != null)
                    {
                        exportFormatType = ucShare.LastExportType.FormatType;
                        fileExtension = "." + ucShare.LastExportType.Extension;
                    }
                }

                ReportOuputType outputFormat = MapExportFormatToReportOutput(exportFormatType);
                exportedFile = null;

                SetBusyIndicator();
                mServiceClient.ExecuteReportAsync(entity, outputFormat,
                    (ResultEntity result, string reportFilePath) =>
                    {
                        UnsetBusyIndicator();

                        if (string.IsNullOrEmpty(reportFilePath))
                        {
                            ResultErrorManagement(result);
                            DispatcherExt.SafeInvoke(this.Dispatcher, callback, this.CancellationToken);
                        }
                        else
                        {
                            exportedFile = reportFilePath;

                            DispatcherExt.SafeInvoke(this.Dispatcher,
                                () =>
                                {
                                    // The attachment name comes from GetExportFileName with the
                                    // chosen extension.
                                    string fileName = this.GetExportFileName(fileExtension);

                                    TextItem messageGeneric = new TextItem("In allegato il file \"{0}\". " +
                                        "\r\nAssicurarsi di avere installato un programma per visualizzare l'allegato! " +
                                        "\r\n\r\n\r\nEmail automatica si prega di non rispondere!", -1, fileName);

                                    TextItem message4Pdf = new TextItem("In allegato il file \"{0}\". " +
                                        "\r\nAssicurarsi di avere un Viewer PDF (Portable Document Format) installato! " +
                                        "\r\n\r\n\r\nEmail automatica si prega di non rispondere!", -1, fileName);

                                    SendMail(
                                        mConfig.ItemName,
                                        this.GetEntity<AbstractReportEntity>(),
                                        mailEntity =>
                                        {
                                            mailEntity(exportedFile);
                                        },
                                        () =>
                                        {
                                            return new SendBaseMailDialogParameters()
                                            {
                                                Title = new TextItem("Invio Report \"{0}\" ", -1, this.GetExportFileName(String.Empty)).Text,
                                                SubTitle = new TextItem("Report file con estensione \"{0}\" in allegato.", -1, fileExtension).Text,
                                                BodyText = fileExtension == ".pdf" ? message4Pdf.Text : messageGeneric.Text,
                                                AttachmentFilePath = exportedFile,
                                                AttachmentFileName = fileName,
                                            };
                                        },
                                        mailEntity =>
                                        {
                                            mailEntity.AddAttachment(fileName, exportedFile);

                                            if (String.IsNullOrEmpty(mailEntity.Subject))
                                            {
                                                mailEntity.Subject = new TextItem("Invio Report \"{0}\" ", -1, this.GetExportFileName(String.Empty)).Text;
                                            }

                                            if (String.IsNullOrEmpty(mailEntity.Html))
                                            {
                                                if (fileExtension == ".pdf")
                                                {
                                                    mailEntity.Html = message4Pdf.Text;
                                                }
                                                else mailEntity.Html = messageGeneric.Text;
                                            }
                                            //Client sulla tempdir non toccare gli allegati
                                        },
                                        () =>
                                        {
                                            SafeDeleteAttachmentTmpFile(exportedFile, fileName);
                                            DESafeDeleteExportTmpFile(exportedFile);

                                            ((WebBrowserBase)viewer)?.SwapScreenshotToWebBrowser();

                                            callback();
                                        },
                                        ex =>
                                        {
                                            SafeDeleteAttachmentTmpFile(exportedFile, fileName);
                                            DESafeDeleteExportTmpFile(exportedFile);
                                            ServiceExceptionHandler(ex);
                                        });
                                }, this.CancellationToken);
                        }
                    });
            }
            catch (Exception ex)
            {
                ShowUserMessage(ex, callback);
            }
        }

        /// <summary>
        /// Renders a PDF from the viewer's request entity and uploads it with UploadLargeFileAsync.
        /// The ServerFilePath entry of the upload result then goes to UploadConservationFileAsync
        /// together with the live entity. The busy indicator is cleared at every end of this chain,
        /// and callback runs after success, a service failure or an exception. Failures get the
        /// local file path attached.
        /// </summary>
        private void DEExportWithoutDialogAsync(Action callback)
        {
            try
            {
                AbstractReportEntity entity = (AbstractReportEntity)SerializeHelper.DataContractDeserialize(((DEReportViewer)mCurrentViewer).ReportRequest.SerializedEntity);
                string exportedFile = null;
                SetBusyIndicator();
                mServiceClient.ExecuteReportAsync(entity, ReportOuputType.PdfFormat,
                   (ResultEntity executeResult, string reportFilePath) =>
                   {
                       if (string.IsNullOrEmpty(reportFilePath))
                       {
                           UnsetBusyIndicator();
                           ResultErrorManagement(executeResult);
                           DispatcherExt.SafeInvoke(this.Dispatcher, callback, this.CancellationToken);
                       }
                       else
                       {
                           exportedFile = reportFilePath;
                           mServiceClient.UploadLargeFileAsync(
                               exportedFile,
                               uploadResult =>
                               {
                                   string serverExportedFile = uploadResult.Data["ServerFilePath"].ToString();

                                   mServiceClient.UploadConservationFileAsync(
                                       serverExportedFile,
                                       (AbstractReportEntity)this.UIManager.Entity,
                                       conservationResult =>
                                       {
                                           UnsetBusyIndicator();
                                           ResultErrorManagement(conservationResult);

                                           DispatcherExt.SafeInvoke(this.Dispatcher, callback, this.CancellationToken);
                                       },
                                       ex =>
                                       {
                                           ex.AddInfo("UploadConservationFileAsync", exportedFile ?? "n.a.");

                                           UnsetBusyIndicator();
                                           ShowUserMessage(ex, callback);
                                       });
                               },
                               ex =>
                               {
                                   ex.AddInfo("UploadLargeFileAsync", exportedFile ?? "n.a.");

                                   UnsetBusyIndicator();
                                   ShowUserMessage(ex, callback);
                               });
                       }
                   });

            }
            catch (Exception ex)
            {
                ShowUserMessage(ex, callback);
            }
        }

        /// <summary>
        /// Renders a PDF from the viewer's request entity and opens the CreazionePraticaSignBook
        /// modal with the file bytes, the live entity and the item name as a server parameter. When
        /// the modal returns, the viewer is swapped back from screenshot to browser and callback
        /// runs.
        /// </summary>
        private void DESignBookShowModalAsync(Action callback)
        {
            try
            {
                AbstractReportEntity entity = (AbstractReportEntity)SerializeHelper.DataContractDeserialize(((DEReportViewer)mCurrentViewer).ReportRequest.SerializedEntity);
                string exportedFile = null;
                SetBusyIndicator();
                mServiceClient.ExecuteReportAsync(entity, ReportOuputType.PdfFormat,
                   (ResultEntity executeResult, string reportFilePath) =>
                   {
                       if (string.IsNullOrEmpty(reportFilePath))
                       {
                           UnsetBusyIndicator();
                           ResultErrorManagement(executeResult);
                           DispatcherExt.SafeInvoke(this.Dispatcher, callback, this.CancellationToken);
                       }
                       else
                       {
                           exportedFile = reportFilePath;
                           DMSSignBookClientParam clientParam = new DMSSignBookClientParam()
                           {
                               FileContent = File.ReadAllBytes(exportedFile),
                               ReportEntity = (AbstractReportEntity)this.UIManager.Entity
                           };

                           GenericParamEntity serverParam = new GenericParamEntity();
                           serverParam.Parameters.Add(new DataParameter("ItemName", DataType.String, clientParam.ReportEntity.ItemName));

                           this.ShowModalAsync("CreazionePraticaSignBook", null, clientParam, serverParam, null, false,
                               r =>
                               {
                                   UnsetBusyIndicator();

                                   ((WebBrowserBase)(mCurrentViewer as DEReportViewer))?.SwapScreenshotToWebBrowser();

                                   DispatcherExt.SafeInvoke(this.Dispatcher, callback, this.CancellationToken);
                               },
                               ex =>
                               {
                                   UnsetBusyIndicator();
                                   ShowUserMessage(ex, callback);
                               }, false);
                       }
                   });

            }
            catch (Exception ex)
            {
                ShowUserMessage(ex, callback);
            }
        }

        /// <summary>
        /// Renders the viewer's request entity in the given format and passes back the local path.
        /// When the server returned no file, it shows the errors and passes null.
        /// GetCurrentReportPreview waits on this callback.
        /// </summary>
        private void DEExportCurrentViewerAsync(ExportFormatType formatType, Action<string> callback)
        {
            AbstractReportEntity entity = (AbstractReportEntity)SerializeHelper.DataContractDeserialize(((DEReportViewer)mCurrentViewer).ReportRequest.SerializedEntity);

            ReportOuputType outputFormat = MapExportFormatToReportOutput(formatType);

            SetBusyIndicator();
            mServiceClient.ExecuteReportAsync(entity, outputFormat,
                (ResultEntity executeResult, string reportFilePath) =>
               {
                   UnsetBusyIndicator();

                   if (string.IsNullOrEmpty(reportFilePath))
                   {
                       ResultErrorManagement(executeResult);
                       callback(null);
                   }
                   else
                   {
                       callback(reportFilePath);
                   }
               });
        }

        /// <summary>
        /// True when any designer-mode DE viewer was opened for exactly this file path.
        /// </summary>
        private bool DEIsDesignerWithSameReportFileOpen(string reportFile)
        {
            return mViewers.Any(
                    v =>
                    {
                        DEReportViewer dEReportViewer = v as DEReportViewer;
                        return dEReportViewer != null
                            && dEReportViewer.ReportMode == DEReportMode.Designer
                            && dEReportViewer.ReportRequest.ReportFile == reportFile;
                    });
        }

        #endregion

        #region CrystalViewer

        #region CrystalViewer & UIManagerUIExtension

        /// <summary>
        /// Runs on the thread pool. It fetches script report features, refreshes the combo on the
        /// dispatcher, then asks the server for a native report file. The response is handled on
        /// the dispatcher: a file path is opened through Preview, with infos shown first, and
        /// callback runs; an empty path shows the errors. An exception while starting clears the
        /// busy indicator at Render priority and shows a message.
        /// </summary>
        private void CRPreviewAsync(Action callback)
        {
            SetBusyIndicator();
            ThreadPoolHelper.QueueUserWorkItem(() =>
            {
                try
                {
                    mUIManager.CallVBScriptFetchReportFeatures();
                    DispatcherExt.SafeInvoke(this.Dispatcher, FillReportFilesCombo, this.CancellationToken);

                    mServiceClient.ExecuteReportAsync((AbstractReportEntity)this.UIManager.Entity, ReportOuputType.NativeReport, (r, f) =>
                    {
                        DispatcherExt.SafeInvoke(this.Dispatcher, () =>
                        {
                            UnsetBusyIndicator();

                            if (!string.IsNullOrEmpty(f))
                            {
                                if (r.MessageList.HasInfos)
                                {
                                    this.ShowResultInfos(r);
                                }
                                this.Preview(f);
                                callback();
                            }
                            else
                            {
                                this.ResultErrorManagement(r);
                            }
                        }, this.CancellationToken);
                    });
                }
                catch (Exception ex)
                {
                    DispatcherExt.SafeBeginInvoke(this.Dispatcher, UnsetBusyIndicator, DispatcherPriority.Render, mCTS.Token);

                    ShowUserMessage(ex, () => { });
                }
            }, CancellationToken);
        }

        /// <summary>
        /// Same flow as CRPreviewAsync without the combo refresh. It ends in PreviewNew, so the
        /// file opens in an additional tab.
        /// </summary>
        private void CRPreviewNewAsync(Action callback)
        {
            SetBusyIndicator();
            ThreadPoolHelper.QueueUserWorkItem(() =>
            {
                try
                {
                    mUIManager.CallVBScriptFetchReportFeatures();
                    mServiceClient.ExecuteReportAsync((AbstractReportEntity)this.UIManager.Entity, ReportOuputType.NativeReport, (r, f) =>
                    {
                        DispatcherExt.SafeInvoke(this.Dispatcher, () =>
                        {
                            UnsetBusyIndicator();

                            if (!string.IsNullOrEmpty(f))
                            {
                                if (r.MessageList.HasInfos)
                                {
                                    this.ShowResultInfos(r);
                                }
                                this.PreviewNew(f);
                                callback();
                            }
                            else
                            {
                                ResultErrorManagement(r);
                            }
                        }, this.CancellationToken);
                    });
                }
                catch (Exception ex)
                {
                    DispatcherExt.SafeBeginInvoke(this.Dispatcher, UnsetBusyIndicator, DispatcherPriority.Render, mCTS.Token);

                    ShowUserMessage(ex, () => { });
                }
            }, CancellationToken);
        }

        /// <summary>
        /// Synchronous counterpart of DEClosePreview with the same index handling: tab index+1 is
        /// removed and the tab after it selected. The search popup is closed first. A current
        /// viewer missing from mViewers returns without calling callback.
        /// </summary>
        private void CRClosePreview(Action callback)
        {
            var index = mViewers.IndexOf(mCurrentViewer);
            if (index < 0)
            {
                return;
            }

            if (this.IsUserSettingsEnabled && mSettings != null)
            {
                ((ReportSettings)mSettings).ViewZoom = mCurrentViewer.ActualViewZoom;
            }

            CRToggleSearchPopup(false);

            mViewers.Remove(mCurrentViewer);
            mPreviewPanel.Children.Remove((UIElement)mCurrentViewer);

            ((IDisposable)mCurrentViewer).Dispose();
            mCurrentViewer = null;

            mMainRibbon.SelectedIndex = 0;

            RemoveKeyGestureFromTabPreview(this.mMainRibbon, index + 1);

            mMainRibbon.SelectionChanged -= mRibbon_SelectedTabChanged;
            mMainRibbon.RemoveTab(index + 1);
            mMainRibbon.SelectionChanged += mRibbon_SelectedTabChanged;

            mMainRibbon.SelectedIndex = index + 1;
            callback();
        }

        /// <summary>
        /// With the application menu visible, the viewer exports in the repository format chosen
        /// there and the export is copied over the chosen file. Without the menu, the dialog offers
        /// .rpt and the viewer's ReportSource path is copied instead. Callback runs after both
        /// branches, including a cancelled dialog, but not after an exception.
        /// </summary>
        private void CRSavePreview(Action callback)
        {
            try
            {
                var dlgSave = new Microsoft.Win32.SaveFileDialog();
                dlgSave.InitialDirectory = EstroHelper.GetRepositoryReportPath();

                string fileName = null;
                if (IsApplicationMenuVisible)
                {
                    var ucRepository = (UCRepository)this.GetRibbonApplicationUIItemControl(RibbonApplicationMenuItems_Repository);

                    if (ucRepository.SelectedExportFormat != null)
                    {
                        fileName = GetExportFileName("." + ucRepository.SelectedExportFormat.Extension);

                        dlgSave.DefaultExt = ucRepository.SelectedExportFormat.Extension;
                        dlgSave.Filter = string.Format("{0}|*.{1}", ucRepository.SelectedExportFormat.Description, ucRepository.SelectedExportFormat.Extension);
                        dlgSave.FileName = fileName;

                        bool? result = dlgSave.ShowDialog();

                        if (result == true)
                        {
                            string reportFilePath = mCurrentViewer.ExportTo(ucRepository.SelectedExportFormat.FormatType, ucRepository.SelectedExportFormat.Extension);
                            if (File.Exists(dlgSave.FileName))
                            {
                                File.Delete(dlgSave.FileName);
                            }

                            File.Copy(reportFilePath, dlgSave.FileName);
                        }
                    }
                }
                else
                {
                    fileName = GetExportFileName(".rpt");

                    dlgSave.DefaultExt = "rpt";
                    dlgSave.Filter = "Report File|*.rpt";
                    dlgSave.FileName = fileName;

                    bool? result = dlgSave.ShowDialog();

                    if (result == true)
                    {
                        string reportFilePath = mCurrentViewer.ReportSource.ToString();
                        if (File.Exists(dlgSave.FileName))
                        {
                            File.Delete(dlgSave.FileName);
                        }

                        File.Copy(reportFilePath, dlgSave.FileName);

                    }
                }
                callback();
            }
            catch (Exception ex)
            {
                ShowUserMessage(ex, null);
            }
        }

        /// <summary>
        /// IsOpen visualizzazione aria per rigane di ricerca.
        /// Bindo il attributo IsOpen per la area
        /// </summary>
        /// <param name="IsOpen"></param>
        public void CRToggleSearchPopup(bool IsOpen)
        {
            mPopupSearch.IsOpen = IsOpen;

            // The popup is anchored to the viewer's content panel. SizeChanged is always detached
            // first and reattached only when opening, so repeated toggles keep at most one
            // subscription. Mouse clicks on the viewer are turned off here and turned back on only
            // when the popup opens.
            if (mCurrentViewer != null)
            {
                mCurrentViewer.AllowMouseClick = false;

                Panel consoleContentGrid = mCurrentViewer.Content as Panel;
                mPopupSearch.PlacementTarget = consoleContentGrid;
                //Evento su SizeChanged dell'area di ricerca nel report
                consoleContentGrid.SizeChanged -= ContentGrid_SizeChanged;

                if (IsOpen)
                {
                    consoleContentGrid.SizeChanged += ContentGrid_SizeChanged;
                    CRSetSearchPopupOffset();
                    mTbxSearch.Focus();
                    mCurrentViewer.AllowMouseClick = true;
                }
            }
        }

        /// <summary>
        /// Right-aligns the popup in its target: HorizontalOffset is the target width minus 300
        /// minus 24, so a panel 1000 wide gives 676. A zero width or height leaves that offset
        /// unchanged.
        /// </summary>
        private void CRSetSearchPopupOffset()
        {
            if (mPopupSearch != null && mPopupSearch.IsOpen == true)
            {
                Panel consoleContentGrid = mPopupSearch.PlacementTarget as Panel;
                if (consoleContentGrid.ActualWidth > 0)
                {
                    mPopupSearch.HorizontalOffset = consoleContentGrid.ActualWidth - 300 - 24;
                }
                if (consoleContentGrid.ActualHeight > 0)
                {
                    mPopupSearch.VerticalOffset = 5;
                }
            }
        }

        /// <summary>
        /// The viewer exports locally before the dialog appears. With the application menu visible
        /// and a last export type set, that type is used; Image instead hands off to the viewer's
        /// own Export and returns at once. Without the menu, PDF is used. A confirmed dialog moves
        /// the export over the chosen file with the same in-use handling as DEExportAsync, then
        /// callback runs. A thrown error shows a message that receives callback.
        /// </summary>
        private void CRExportAsync(Action callback)
        {
            try
            {
                string exportedFile = null;
                var saveDialog = new Microsoft.Win32.SaveFileDialog();
                bool? result = null;
                if (this.IsApplicationMenuVisible)
                {
                    var ucExport = (UCExport)this.GetRibbonApplicationUIItemControl(RibbonApplicationMenuItems_Export);
                    if (ucExport.LastExportType != null)
                    {
                        if (ucExport.LastExportType.FormatType == ExportFormatType.Image)
                        {
                            mCurrentViewer.Export();
                            return;
                        }
                        exportedFile = mCurrentViewer.ExportTo(ucExport.LastExportType.FormatType, ucExport.LastExportType.Extension);
                        saveDialog.Filter = string.Format("{0}|*.{1}", ucExport.LastExportType.Description, ucExport.LastExportType.Extension);
                        saveDialog.FileName = this.GetExportFileName("." + ucExport.LastExportType.Extension);
                    }
                }
                else
                {
                    exportedFile = mCurrentViewer.ExportToPdf();
                    saveDialog.Filter = "PDF File|*.pdf";
                    saveDialog.FileName = this.GetExportFileName(".pdf");
                }

                saveDialog.InitialDirectory = EstroHelper.GetRepositoryReportPath();
                result = saveDialog.ShowDialog();

                if (result.HasValue && result.Value && exportedFile != null)
                {
                    try
                    {
                        if (File.Exists(saveDialog.FileName))
                        {
                            File.Delete(saveDialog.FileName);
                        }
                        File.Move(exportedFile, saveDialog.FileName);
                    }
                    catch (UnauthorizedAccessException)
                    {
                        ShowUserMessage(new TextItem("Non è possibile utilizzare il file \"{0}\" perchè è utilizzato da un'altra applicazione", -1, Path.GetFileName(saveDialog.FileName)),
                            UserMessageButton.OK, x => { }, e => { });
                    }
                    catch (IOException)
                    {
                        ShowUserMessage(new TextItem("Non è possibile utilizzare il file \"{0}\" perchè è utilizzato da un'altra applicazione", -1, Path.GetFileName(saveDialog.FileName)),
                            UserMessageButton.OK, x => { }, e => { });
                    }
                    catch (Exception ex)
                    {
                        ex.AddInfo("Cancellazione fallita su destinazione:", saveDialog.FileName);
                        ex.AddInfo("File presente", File.Exists(saveDialog.FileName));
                        ex.AddInfo("File esportato", exportedFile);
                        throw;
                    }
                }
                callback();
            }
            catch (Exception ex)
            {
                ShowUserMessage(ex, callback);
            }
        }

        /// <summary>
        /// Exports locally in the share menu's format, or PDF without the menu, and runs the same
        /// SendMail flow as DEEmailAttachAsync. Completion and error both delete the exported file
        /// and its named copy.
        /// </summary>
        private void CREmailAttachAsync(Action callback)
        {
            string exportedFile = null;
            string fileExtension = null;
            try
            {
                if (this.IsApplicationMenuVisible)
                {
                    var ucShare = (UCShare)this.GetRibbonApplicationUIItemControl(RibbonApplicationMenuItems_Share);
                    if (ucShare.LastExportType != null)
                    {
                        exportedFile = mCurrentViewer.ExportTo(ucShare.LastExportType.FormatType, ucShare.LastExportType.Extension);
                        fileExtension = "." + ucShare.LastExportType.Extension;
                    }
                }
                else
                {
                    exportedFile = mCurrentViewer.ExportToPdf();
                    fileExtension = ".pdf";
                }

                string fileName = this.GetExportFileName(fileExtension);

                TextItem messageGeneric = new TextItem("In allegato il file \"{0}\". " +
                    "\r\nAssicurarsi di avere installato un programma per visualizzare l'allegato! " +
                    "\r\n\r\n\r\nEmail automatica si prega di non rispondere!", -1, fileName);

                TextItem message4Pdf = new TextItem("In allegato il file \"{0}\". " +
                    "\r\nAssicurarsi di avere un Viewer PDF (Portable Document Format) installato! " +
                    "\r\n\r\n\r\nEmail automatica si prega di non rispondere!", -1, fileName);

                SendMail(
                    mConfig.ItemName,
                    this.GetEntity<AbstractReportEntity>(),
                    mailEntity =>
                    {
                        mailEntity(exportedFile);
                    },
                    () =>
                    {
                        return new SendBaseMailDialogParameters()
                        {
                            Title = new TextItem("Invio Report \"{0}\" ", -1, this.GetExportFileName(String.Empty)).Text,
                            SubTitle = new TextItem("Report file con estensione \"{0}\" in allegato.", -1, fileExtension).Text,
                            BodyText = fileExtension == ".pdf" ? message4Pdf.Text : messageGeneric.Text,
                            AttachmentFilePath = exportedFile,
                            AttachmentFileName = fileName,
                        };
                    },
                    mailEntity =>
                    {
                        mailEntity.AddAttachment(fileName, exportedFile);

                        if (String.IsNullOrEmpty(mailEntity.Subject))
                        {
                            mailEntity.Subject = new TextItem("Invio Report \"{0}\" ", -1, this.GetExportFileName(String.Empty)).Text;
                        }

                        if (String.IsNullOrEmpty(mailEntity.Html))
                        {
                            if (fileExtension == ".pdf")
                            {
                                mailEntity.Html = message4Pdf.Text;
                            }
                            else mailEntity.Html = messageGeneric.Text;
                        }
                        //Client sulla tempdir non toccare gli allegati
                    },
                    () =>
                    {
                        SafeDeleteAttachmentTmpFile(exportedFile, fileName);
                        callback();
                    },
                    ex =>
                    {
                        SafeDeleteAttachmentTmpFile(exportedFile, fileName);
                        ServiceExceptionHandler(ex);
                    });
            }
            catch (Exception ex)
            {
                ShowUserMessage(ex, callback);
            }
        }

        //Report viewer esegui ricerca in: (mTbxSearch.Text)
        private void CRExecuteSearch()
        {
            // The button and text box stay locked while SearchForText runs on this thread. An
            // empty search string only locks and unlocks them.
            SetBusyIndicator();
            mBtnSearch.IsEnabled = false;
            mTbxSearch.IsReadOnly = true;
            string searchString = mTbxSearch.Text;
            if (!String.IsNullOrEmpty(searchString))
            {
                mCurrentViewer.SearchForText(searchString);
            }
            mBtnSearch.IsEnabled = true;
            mTbxSearch.IsReadOnly = false;
            UnsetBusyIndicator();
        }

        /// <summary>
        /// Exports a PDF locally, queues the upload chain on the thread pool, and blocks this
        /// thread on a manual-reset handle. The handle is set when the conservation upload
        /// completes or either upload fails. The finally block calls callback whether the flow
        /// succeeded or threw.
        /// </summary>
        private void CRExportWithoutDialogAsync(Action callback)
        {
            try
            {
                SetBusyIndicator();
                string exportedFile = mCurrentViewer.ExportToPdf();
                ResultEntity uplResult = null;

                EventWaitHandle ewhUploadFile = new EventWaitHandle(false, EventResetMode.ManualReset);
                ThreadPoolHelper.QueueUserWorkItem(() =>
                {
                    mServiceClient.UploadLargeFileAsync(
                        exportedFile,
                        (r) =>
                        {
                            uplResult = r;
                            string serverExportedFile = uplResult.Data["ServerFilePath"].ToString();

                            mServiceClient.UploadConservationFileAsync(
                                serverExportedFile,
                                (AbstractReportEntity)this.UIManager.Entity,
                                (conservationResult) =>
                                {
                                    uplResult = conservationResult;
                                    ewhUploadFile.Set();
                                    ResultErrorManagement(uplResult);
                                },
                                (ex) =>
                                {
                                    ex.AddInfo("UploadConservationFileAsync", exportedFile ?? "n.a.");

                                    ShowUserMessage(ex, null);
                                    ewhUploadFile.Set();
                                    UnsetBusyIndicator();
                                });
                        },
                        (ex) =>
                        {
                            ex.AddInfo("UploadLargeFileAsync", exportedFile ?? "n.a.");

                            ShowUserMessage(ex, null);
                            ewhUploadFile.Set();
                            UnsetBusyIndicator();
                        });
                }, CancellationToken);
                ewhUploadFile.WaitOne();

                UnsetBusyIndicator();
            }
            catch (Exception ex)
            {
                ShowUserMessage(ex, callback);
            }
            finally
            {
                if (callback != null) callback();
            }
        }

        /// <summary>
        /// Exports a PDF locally and opens the sign-book modal with its bytes and the live entity.
        /// Callback runs only on success; errors go to ServiceExceptionHandler.
        /// </summary>
        private void CRSignBookShowModalAsync(Action callback)
        {
            try
            {
                SetBusyIndicator();
                string exportedFile = null;
                exportedFile = mCurrentViewer.ExportToPdf();
                DMSSignBookClientParam clientParam = new DMSSignBookClientParam()
                {
                    FileContent = File.ReadAllBytes(exportedFile),
                    ReportEntity = (AbstractReportEntity)this.UIManager.Entity
                };

                GenericParamEntity serverParam = new GenericParamEntity();
                serverParam.Parameters.Add(new DataParameter("ItemName", DataType.String, clientParam.ReportEntity.ItemName));

                this.ShowModalAsync("CreazionePraticaSignBook", null, clientParam, serverParam, null, false,
                    r =>
                    {
                        UnsetBusyIndicator();
                        callback();
                    },
                    ex =>
                    {
                        UnsetBusyIndicator();
                        ServiceExceptionHandler(ex);
                    }, false);

            }
            catch (Exception ex)
            {
                ServiceExceptionHandler(ex);
            }
        }

        /// <summary>
        /// Chooses the extension passed to the viewer's ExportTo: Excel gives xls; Word, Image and
        /// RTF give doc; anything else gives pdf. The resulting path is handed back synchronously
        /// through callback.
        /// </summary>
        private void CRExportCurrentViewerAsync(ExportFormatType fileFormat, Action<string> callback)
        {
            string ext = "pdf";

            switch (fileFormat)
            {
                case ExportFormatType.Excel:
                    ext = "xls";
                    break;
                case ExportFormatType.Word:
                    ext = "doc";
                    break;
                case ExportFormatType.Image:
                case ExportFormatType.RTF: //Non è in ReportConfigEntity le estensioni dei formati ma solo i branchmark
                    ext = "doc";
                    break;
                default: //tutto il resto
                    break;
            }

            string tmpFileName = mCurrentViewer.ExportTo(fileFormat, ext);

            callback(tmpFileName);
        }

        #endregion

        /// <summary>
        /// Stampa la preview con la stampante predefinita
        /// </summary>
        private void Print()
        {
            // NumberOfPages is stored on the entity, and the navigator window is owner while Print
            // is called. WaitForReportOperationCompleted only queues the polling and returns, so
            // the owner is cleared right away, not when printing ends.
            this.Owner = EstroApplication.Current.NavigatorWindow;
            this.GetEntity<AbstractReportEntity>().NumberOfPages = mCurrentViewer.GetLastPageNumber();
            mCurrentViewer.Print();
            WaitForReportOperationCompleted();
            this.Owner = null;
        }

        /// <summary>
        /// Sets mReportViewerWorking, then polls on the thread pool once per second, up to 30
        /// times. Polling stops when the current viewer reports loading complete or an error, or
        /// when there is no viewer. Each check runs on the dispatcher, and a successful check
        /// sleeps one more second there. The flag is cleared when polling stops, so the gate lasts
        /// about 30 seconds plus those dispatcher waits at most.
        /// </summary>
        private void WaitForReportOperationCompleted()
        {
            mReportViewerWorking = true;
            //L'apertura della preview è fatta in istanti differenti, 
            //Prima viene calcolato il report, poi l'apertura della preview
            ThreadPoolHelper.QueueUserWorkItem(() =>
            {
                int maxWait = 30; // 30 secondi
                bool operationCompleted = false;
                while (!operationCompleted && maxWait > 0)
                {
                    System.Threading.Thread.Sleep(1000);
                    if (mCurrentViewer != null)
                    {
                        DispatcherExt.SafeInvoke(this.Dispatcher,
                        () =>
                        {
                            operationCompleted = mCurrentViewer!=null && (mCurrentViewer.IsLoadingComplete || mCurrentViewer.HasError);
                            if (operationCompleted)
                            {
                                System.Threading.Thread.Sleep(1000);
                            }
                        }, CancellationToken);
                    }
                    else
                    {
                        operationCompleted = true;
                    }
                    maxWait--;
                }

                mReportViewerWorking = false;
            }, CancellationToken);
        }

        /// <summary>
        /// Restituisce il nome di default per l'export del file di stampa corrente
        /// </summary>
        /// <param name="extensionName">estensione del file con il ".", esempio '.pdf', mettere string.empty per ottenere il suo valore.</param>
        /// <returns></returns>
        private string GetExportFileName(string extensionName)
        {
            // Without DefaultExportFileName, the viewer title (or the window title) is used with
            // its '(user - source)' part removed, ignoring case, and trimmed. User and source are
            // regex-escaped so they match literally: with user u1 and source db1, 'Sales (u1 -
            // db1)' gives 'Sales.pdf'. With DefaultExportFileName set, forbidden characters are
            // removed when the name is invalid and the extension is replaced: 'report.final.xlsx'
            // with '.pdf' gives 'report.final.pdf'.
            var reportEntity = this.GetEntity<AbstractReportEntity>();

            if (string.IsNullOrEmpty(reportEntity.DefaultExportFileName))
            {
                string userPattern = Regex.Escape(Convert.ToString(UserContext.Current.User) ?? string.Empty);
                string dbSourcePattern = Regex.Escape(Convert.ToString(UserContext.Current.DatabaseInfo.DBSource) ?? string.Empty);
                return Regex.Replace(mCurrentViewer?.ReportTitle ?? this.Title, $@"\({userPattern}\s\-\s{dbSourcePattern}\)", "", RegexOptions.IgnoreCase).Trim() + extensionName;
            }

            string nameFile = reportEntity.DefaultExportFileName;
            if (!FileHelper.IsValidName(nameFile)) nameFile = FileHelper.RemoveForbiddenCharacters(nameFile);
            nameFile = Path.GetFileNameWithoutExtension(nameFile);
            return nameFile + extensionName;
        }

        /// <summary>
        /// Cancella i file dell'allegato delle mail. Questo file viene creato nel browser per la preview.
        /// </summary>
        /// <param name="exportedFile"></param>
        /// <param name="fileName"></param>
        private void SafeDeleteAttachmentTmpFile(string exportedFile, string fileName)
        {
            // Deletes the exported file and any file named fileName in the same folder. Every
            // error is swallowed, including one caused by a null exportedFile.
            try
            {
                var directoryTmpFile = Path.GetDirectoryName(exportedFile);
                var tmpFileToDelete = Path.Combine(directoryTmpFile, fileName);

                if (File.Exists(exportedFile))
                {
                    File.Delete(exportedFile);
                }

                if (File.Exists(tmpFileToDelete))
                {
                    File.Delete(tmpFileToDelete);
                }
            }
            catch (Exception)
            {
                return;
            }
        }

        private ReportOuputType MapExportFormatToReportOutput(ExportFormatType format)
        {
            // Formats not listed in the switch fall back to PdfFormat.
            ReportOuputType outType = ReportOuputType.PdfFormat;
            switch (format)
            {
                case ExportFormatType.Pdf: outType = ReportOuputType.PdfFormat; break;
                case ExportFormatType.Excel: outType = ReportOuputType.MsExcel; break;
                case ExportFormatType.Word: outType = ReportOuputType.MsWord; break;
                case ExportFormatType.RTF: outType = ReportOuputType.RTF; break;
                case ExportFormatType.Image: outType = ReportOuputType.TIF; break;
            }
            return outType;
        }

        private void ReadFromTemplateAsync(Action callback)
        {
            // A null template entity skips the rebind and focus but still runs callback.
            base.ReadFromTemplateAsyncCore<AbstractReportEntity>(ent =>
              {
                  if (ent != null)
                  {
                      this.ReBind(ent);
                      this.FocusFirstElement(false, true);
                  }

                  callback();
              });
        }

        private void SaveTemplateAsync(Action callback)
        {
            base.SaveTemplateAsyncCore<AbstractReportEntity>(null);
        }

        private void DeleteTemplateAsync(Action callback)
        {
            // After the delete, SetBaseTemplateAsDefaultIfNoOther runs with the report config,
            // then callback runs if one was given.
            this.DeleteTemplateAsyncCore(() =>
            {
                this.SetBaseTemplateAsDefaultIfNoOther(mConfig);

                callback?.Invoke();
            });
        }

        private void MakeDefaultTemplateAsync(Action callback = null)
        {
            string templateName = this.GetSelectedTemplateName();
            this.MakeDefaultTemplateAsyncCore(
                new TextItem("Sei sicuro di voler rendere il modello '{0}' come predefinito?", -1, templateName),
                null,
                () =>
                {
                    callback?.Invoke();
                });
        }

        internal override ITemplateConfig GetTemplateConfig()
        {
            return mConfig;
        }

        /// <summary>
        /// Opens a local file in a CR viewer at the saved zoom. If the current viewer is the first
        /// one, it is disposed and the search popup closed. The first preview appends tab 1 and
        /// mViewers[0]; later previews reuse tab 1 and replace mViewers[0]. The header comes from
        /// PreviewLabel, the tab is selected, and polling starts so actions wait until loading
        /// ends.
        /// </summary>
        internal void Preview(string fileName)
        {
            int zoom = 0;
            if (this.IsUserSettingsEnabled && mSettings != null)
            {
                zoom = ((ReportSettings)mSettings).ViewZoom;
            }

            if (mCurrentViewer != null && mViewers.IndexOf(mCurrentViewer) == 0)
            {
                ((IDisposable)mCurrentViewer).Dispose();
                this.CRToggleSearchPopup(false);
                mCurrentViewer = null;
            }

            mCurrentViewer = new ReportViewer();

            mCurrentViewer.ReportTitle = this.Title;
            mCurrentViewer.PreviewFile(fileName, zoom);
            RibbonTab rTab = null;

            if (mMainRibbon.Items.Count == 1)
            {
                rTab = BuildPreviewTab();

                mViewers.Add(mCurrentViewer);

                mMainRibbon.Items.Add(rTab);
            }
            else
            {
                rTab = (RibbonTab)mMainRibbon.Items[1];
                mViewers[0] = mCurrentViewer;
            }

            rTab.Header = PreviewLabel(fileName);
            mMainRibbon.SelectedItem = rTab;

            WaitForReportOperationCompleted();
        }

        /// <summary>
        /// Like Preview, but it always appends a new viewer and tab, so earlier previews stay open.
        /// </summary>
        internal void PreviewNew(string fileName)
        {
            int zoom = 0;
            if (this.IsUserSettingsEnabled && mSettings != null)
            {
                zoom = ((ReportSettings)mSettings).ViewZoom;
            }

            CRToggleSearchPopup(false);
            mCurrentViewer = new ReportViewer();

            mCurrentViewer.ReportTitle = this.Title;
            mCurrentViewer.PreviewFile(fileName, zoom);
            mViewers.Add(mCurrentViewer);

            var rTab = BuildPreviewTab();
            rTab.Header = PreviewLabel(fileName);
            mMainRibbon.Items.Add(rTab);
            mMainRibbon.SelectedItem = rTab;

            WaitForReportOperationCompleted();
        }

        /// <summary>
        /// Files whose name without extension parses as a GUID get the generic preview header; any
        /// other file shows its own name, such as Sales.rpt.
        /// </summary>
        private string PreviewLabel(string fileName)
        {
            Guid guid;
            if (Guid.TryParse(Path.GetFileNameWithoutExtension(fileName), out guid))
            {
                return "Anteprima";
            }

            return Path.GetFileName(fileName);
        }

        /// <summary>
        /// When Close comes from a tab header's button, that tab is selected first.
        /// mRibbon_SelectedTabChanged then makes its viewer current, so the close paths act on the
        /// clicked tab rather than the one that was showing.
        /// </summary>
        private void PreviewTabCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            if (e.Command.GetActionFromCommand() == "Close")
            {
                Core.RibbonTabHeader header = (e.OriginalSource as DependencyObject).GetVisualParent<Core.RibbonTabHeader>();
                if (header != null)
                {
                    mMainRibbon.SelectedItem = header.TabOwner;
                }
            }

            CommandExecuted(sender, e);
        }

        /// <summary>
        /// Creates a preview tab from the PreviewTemplate resource and binds its commands to this
        /// window. The close command and every button command go to PreviewTabCommandExecuted, with
        /// CommandCanExecute as the can-execute check. A command's first key gesture is added to
        /// mKeyGestures only if it is not already there, so a shortcut keeps its first binding.
        /// Preview-positioned extension commands go into a Speciale group: top commands as buttons,
        /// the rest as items of one menu button.
        /// </summary>
        private RibbonTab BuildPreviewTab()
        {
            Core.RibbonTab tabPreview = CopyRibbonTab(
                WpfUtility.SafeFindResource<Core.RibbonTab>(this, "WindowReportBase.RibbonTab.PreviewTemplate", false));
            tabPreview.Name = "Anteprima";

            this.CommandBindings.Add(new CommandBinding(tabPreview.CloseCommand, this.PreviewTabCommandExecuted, this.CommandCanExecute));

            InputGestureCollection icc = ((RoutedCommand)tabPreview.CloseCommand).InputGestures;
            KeyGesture closeKeyGesture = icc.Count > 0 ? icc[0] as KeyGesture : null;
            if (icc != null && closeKeyGesture != null && !mKeyGestures.ContainsKey(closeKeyGesture))
            {
                mKeyGestures.Add(closeKeyGesture, "Close");
            }

            foreach (var g in tabPreview.Items.OfType<RibbonGroup>())
            {
                foreach (object item in g.Items)
                {
                    RibbonButton ribBtn = item as RibbonButton;
                    if (ribBtn != null)
                    {
                        ribBtn.SmallImageSource = RibbonHelper.GetImageSource(ribBtn.Name);
                        ribBtn.LargeImageSource = RibbonHelper.GetImageSource(ribBtn.Name); //Immagini ribbon small vs large
                        CommandBinding cb = new CommandBinding(ribBtn.Command, this.PreviewTabCommandExecuted, this.CommandCanExecute);
                        this.CommandBindings.Add(cb);

                        InputGestureCollection ig = ((RoutedCommand)ribBtn.Command).InputGestures;
                        KeyGesture igk = ig.Count > 0 ? ig[0] as KeyGesture : null;
                        if (ig != null && igk != null && !mKeyGestures.ContainsKey(igk))
                        {
                            mKeyGestures.Add(igk, ribBtn.Name);
                        }

                    }
                    RibbonToggleButton ribTglBtn = item as RibbonToggleButton;
                    if (ribTglBtn != null)
                    {
                        ribTglBtn.SmallImageSource = RibbonHelper.GetImageSource(ribTglBtn.Name);
                        ribTglBtn.LargeImageSource = RibbonHelper.GetImageSource(ribTglBtn.Name); //Immagini ribbon small vs large
                        CommandBinding cb = new CommandBinding(ribTglBtn.Command, this.PreviewTabCommandExecuted, this.CommandCanExecute);
                        this.CommandBindings.Add(cb);

                        InputGestureCollection ig = ((RoutedCommand)ribTglBtn.Command).InputGestures;
                        KeyGesture igk = ig.Count > 0 ? ig[0] as KeyGesture : null;
                        if (ig != null && igk != null && !mKeyGestures.ContainsKey(igk))
                        {
                            mKeyGestures.Add(igk, ribTglBtn.Name);
                        }
                    }
                }
            }

            //Pannello lato destro
            List<CommandDescriptor> viewerAction = this.GetPreviewExtensionCommandDescriptor();
            // Top commands get the images TopCommand1, TopCommand2 and so on, in list order.
            List<CommandDescriptor> lstCmdsItems = viewerAction.Where(a => a.IsTopCommand == false).ToList();
            List<CommandDescriptor> lstCmdsItemsTop = viewerAction.Where(a => a.IsTopCommand == true).ToList();

            if (viewerAction.Count > 0)
            {
                CommandDescriptor cmdMenu = new CommandDescriptor("Speciale") { IsMenu = true, Title = "Speciale", Image = "Speciale" };

                RibbonGroup formatGroup = RibbonHelper.CreateGroup("Speciale", "Speciale");

                RibbonMenuButton genericMenuGroup = new RibbonMenuButton();
                genericMenuGroup.Label = cmdMenu.Title;
                genericMenuGroup.ToolTipDescription = cmdMenu.Tooltip;
                genericMenuGroup.ToolTipTitle = cmdMenu.TooltipTitle;
                genericMenuGroup.Tag = cmdMenu;
                genericMenuGroup.SetIconOnRibbonMenuButton(cmdMenu);

                tabPreview.Items.Add(formatGroup);
                formatGroup.Items.Add(genericMenuGroup);
                int i = 1;
                foreach (CommandDescriptor cmd in lstCmdsItemsTop)
                {
                    var button = new RibbonButton()
                    {
                        Name = cmd.Name,
                        Command = new RoutedCommand(cmd.Name, typeof(RibbonButton)),
                        Label = cmd.Title,
                        ToolTipDescription = cmd.Tooltip,
                        ToolTipTitle = cmd.TooltipTitle,
                        VerticalAlignment = VerticalAlignment.Top,
                        SmallImageSource = RibbonHelper.GetImageSource(string.Format("TopCommand{0}", i), null),
                        LargeImageSource = RibbonHelper.GetImageSource(string.Format("TopCommand{0}", i), null)
                    };
                    CommandBinding cb2 = new CommandBinding(button.Command, this.PreviewTabCommandExecuted, this.CommandCanExecute);
                    this.CommandBindings.Add(cb2);
                    formatGroup.Items.Add(button);
                    i++;
                }

                foreach (CommandDescriptor cmd in lstCmdsItems)
                {
                    RibbonMenuItem mi = new RibbonMenuItem()
                    {
                        Name = cmd.Name,
                        Header = cmd.Title,
                        ToolTipDescription = cmd.Tooltip,
                        ToolTipTitle = cmd.TooltipTitle,
                        Command = new RoutedCommand(cmd.Name, typeof(RibbonButton))
                    };

                    CommandBinding cb2 = new CommandBinding(mi.Command, this.PreviewTabCommandExecuted, this.CommandCanExecute);
                    this.CommandBindings.Add(cb2);

                    genericMenuGroup.IsEnabled = true;
                    genericMenuGroup.CommandBindings.Add(cb2);
                    genericMenuGroup.Items.Add(mi);
                }
            }
            return tabPreview;
        }

        /// <summary>
        /// Builds a fresh tab from the template so each preview tab has its own controls. The close
        /// command is a new RoutedUICommand with the template's name, owner and gestures, so every
        /// tab gets a separate close command instance. Buttons and toggle buttons are recreated but
        /// keep the template's Command objects, and the group size definitions are shared. Items of
        /// any other type are not copied.
        /// </summary>
        private Core.RibbonTab CopyRibbonTab(Core.RibbonTab ribbonTab)
        {
            Core.RibbonTab tmpRibbonTab = new Core.RibbonTab();

            tmpRibbonTab.Style = WpfUtility.SafeFindResource<Style>(this, typeof(RibbonTab), false);

            RoutedCommand routCmd = (RoutedCommand)ribbonTab.CloseCommand;
            tmpRibbonTab.CloseCommand = new RoutedUICommand(routCmd.Name, routCmd.Name, routCmd.OwnerType, routCmd.InputGestures);

            tmpRibbonTab.Header = ribbonTab.Header;

            foreach (RibbonGroup group in ribbonTab.Items)
            {
                RibbonGroup tmpGroup = new RibbonGroup();
                tmpGroup.Header = group.Header;
                tmpGroup.GroupSizeDefinitions = group.GroupSizeDefinitions;
                foreach (object tabTitem in group.Items)
                {
                    RibbonButton tabBtn = tabTitem as RibbonButton;
                    if (tabBtn != null)
                    {
                        tmpGroup.Items.Add(new RibbonButton()
                        {
                            Name = tabBtn.Name,
                            Command = tabBtn.Command,
                            Label = tabBtn.Label,
                            ToolTipTitle = tabBtn.ToolTipTitle,
                            ToolTipDescription = tabBtn.ToolTipDescription
                        });
                    }
                    RibbonToggleButton tabTglBtn = tabTitem as RibbonToggleButton;
                    if (tabTglBtn != null)
                    {
                        tmpGroup.Items.Add(new RibbonToggleButton()
                        {
                            Name = tabTglBtn.Name,
                            Command = tabTglBtn.Command,
                            Label = tabTglBtn.Label,
                            ToolTipTitle = tabTglBtn.ToolTipTitle,
                            ToolTipDescription = tabTglBtn.ToolTipDescription
                        });
                    }
                }
                tmpRibbonTab.Items.Add(tmpGroup);
            }

            return tmpRibbonTab;
        }

        /// <summary>
        /// Removes from mKeyGestures the key gesture of each button on the given tab that has
        /// exactly one gesture. Buttons with none or several are skipped, and toggle buttons are
        /// not examined.
        /// </summary>
        private void RemoveKeyGestureFromTabPreview(Ribbon ribbon, int tabIndex)
        {
            if (ribbon == null || ribbon.Items.Count < tabIndex)
            {
                return;
            }

            RibbonTab ribbonTab = ribbon.Items[tabIndex] as RibbonTab;
            if (ribbonTab == null || ribbonTab.Items.Count == 0)
            {
                return;
            }
            foreach (RibbonGroup group in ribbonTab.Items.OfType<RibbonGroup>())
            {
                if (group != null)
                {
                    foreach (RoutedCommand rtCommand in group.Items.OfType<RibbonButton>()
                                                             .Select(a => a.Command as RoutedCommand)
                                                             .Where(a => a != null && a.InputGestures.Count == 1))
                    {
                        KeyGesture k = rtCommand.InputGestures[0] as KeyGesture;
                        if (k != null && mKeyGestures.ContainsKey(k))
                        {
                            mKeyGestures.Remove(k);
                        }
                    }
                }
            }
        }

        #endregion

        /// <summary>
        /// Script calls go through the report client's script service; GetScriptEnabled below
        /// always returns true for this window.
        /// </summary>
        protected override ScriptServiceClient GetScriptServiceClient()
        {
            return mServiceClient.Script;
        }

        protected override bool GetScriptEnabled()
        {
            return true;
        }

        /// <summary>
        /// Rebuilds the script-defined panels after the script editor returns. The name of the
        /// selected item is remembered first. The new panels are ordered by Order and marked
        /// IsFromScript; old script tabs are removed from the content grid and the new ones
        /// generated. In the accordion list, script items are replaced and the selection is
        /// restored by name. ItemsSource is then cleared and set again so the control reloads.
        /// </summary>
        protected override void UpdateDynamicContainerWithScriptUIExtensions(ScriptEditorDefinition result)
        {
            //Quale è selezionato prima di applicare le op di script editor?
            string selectedContainerName = null;
            var items = mAccordion.ItemsSource as List<ESAccordionItem>;

            if (items != null)
            {
                selectedContainerName = items.FirstOrDefault(a => a.IsSelected)?.DynamicInfo?.Name;
            }

            var result_uipanels = result.XamlUserPanels.OrderBy(a => a.Order).Select((item) => new DynamicContentItem(item.Title, new UIContainer()
            {
                Description = item.Title,
                Xaml = item.Xaml,
                IsFromScript = true
            },
            DynamicContainerPlacement.Tab)).ToList();

            mDynamicContainerHelper.RemoveDynamicContainerInTab(
                mUIManager.DynamicContainers.Where(a => a.UIExtensionContainer != null && a.UIExtensionContainer.IsFromScript).ToList(),
                mContentGrid);

            mDynamicContainerHelper.GenerateDynamicContainers(
                EnumCollectionBuilder.ConvertList<DynamicContentItem>(result_uipanels),
                mContentGrid);

            var localStorageAccordion = mAccordion.ItemsSource as List<ESAccordionItem>;
            localStorageAccordion.RemoveAll(a => a.DynamicInfo.UIExtensionContainer != null && a.DynamicInfo.UIExtensionContainer.IsFromScript);

            foreach (var _uc in result_uipanels)
            {
                ESAccordionItem ar = new ESAccordionItem()
                {
                    Content = null,
                    IsSelected = _uc.Name == selectedContainerName,
                    DynamicInfo = _uc
                };
                localStorageAccordion.Add(ar);
            }

            mAccordion.ClearValue(ItemsControl.ItemsSourceProperty);
            mAccordion.SetValue(ItemsControl.ItemsSourceProperty, localStorageAccordion);
        }

        /// <summary>
        /// Rebuilds the report-files combo through the dispatcher, so it can be called from other
        /// threads.
        /// </summary>
        internal void RefreshReportSourceList()
        {
            DispatcherExt.SafeInvoke(this.Dispatcher, this.FillReportFilesCombo, this.CancellationToken);
        }

        /// <summary>
        /// Sets IsVisible on the accordion item whose container name equals containerName, ignoring
        /// case; a name with no match changes nothing.
        /// </summary>
        internal void HideTab(string containerName, bool isVisible)
        {
            DispatcherExt.SafeInvoke(this.Dispatcher,
            () =>
            {
                var items = mAccordion.ItemsSource as List<ESAccordionItem>;
                if (items != null)
                {
                    var item = items.FirstOrDefault(a => a.DynamicInfo.Name.ToLower() == containerName.ToLower());
                    if (item != null)
                    {
                        ((IEnumItem)item.DynamicInfo).Set("IsVisible", isVisible);
                    }
                }

            }, this.CancellationToken);
        }

    }

}
