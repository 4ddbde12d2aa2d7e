/*
 * Shows a hierarchy entity, fetched through a service client, as a tree inside a tool window, and
 * lets the user select nodes, go back to earlier keys and search the tree from a popup.
 * Show(pkValue) queues a service call on the thread pool. Its success callback stores the entity,
 * pushes the previous key onto a history stack and calls CompleteShow, which moves to the
 * dispatcher to build or refresh the tree, update visibility and button states, and clear the busy
 * indicator. Node selection and the back button load nothing themselves: they raise
 * SelectionChanged with a key, and the subscriber is expected to call Show again. Position and
 * size come from HierarchicalWindowSettings in ApplySettings and are written back on close, after
 * which the window disposes itself.
 */
using Pellarex.EstroAF.CommandPattern;
using Pellarex.EstroAF.Core;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Shapes;

namespace Pellarex.EstroAF.WPF.Core
{
    /// <summary>
    /// Window that acts as a command receiver only by forwarding commands to its Owner; it disposes
    /// itself when closed.
    /// </summary>
    public class WindowHierarchicalItem : Window, IUICommandReceiver, IDisposable
    {
        #region Field

        /// <summary>
        /// Found by the name "BusyIndicator" in the template; when the template lacks it,
        /// SetBusyIndicator and UnsetBusyIndicator do nothing.
        /// </summary>
        private WPF.BusyIndicator mBusyIndicator;

        /// <summary>
        /// Bordo della finestra
        /// </summary>
        protected Border mPartWindowBorder;
        /// <summary>
        /// Controllo per il go back
        /// </summary>
        protected ToggleButton mPartBackButton;
        /// <summary>
        /// Controllo di ricerca nel contenuto
        /// </summary>
        protected ToggleButton mPartSearchButton;
        /// <summary>
        /// Pannello per la ricerca
        /// </summary>
        protected Popup mPopupSearch;
        /// <summary>
        /// Caselle di testo per la ricerca
        /// </summary>
        private ESText mPopupSearchText;
        /// <summary>
        /// Controllo di ricerca nel popup
        /// </summary>
        private ToggleButton mPopupSearchButton;
        /// <summary>
        /// Button per chiudere la ricerca
        /// </summary>
        private Button mPopupCloseButton;
        /// <summary>
        /// Griglia principale della finestra
        /// </summary>
        protected Grid mPartMainWindowGrid;
        /// <summary>
        /// Pannello del resizegrip
        /// </summary>
        protected Panel mPartResizeGrip;
        /// <summary>
        /// TextBlock di testo nulla
        /// </summary>
        protected TextBlock mPartNoData;
        /// <summary>
        /// Struttura gerarchica 
        /// </summary>
        private ESTreeView mTree;
        /// <summary>
        /// Impostazioni della finestra
        /// </summary>
        private HierarchicalWindowSettings mSettings;
        /// <summary>
        /// Chiave attuale
        /// </summary>
        private object mCurrentPkValue;
        /// <summary>
        /// Struttura dati
        /// </summary>
        private HierarchyEntity mEntity = null;
        /// <summary>
        /// Elenco chiavi caricate (per il backUserButton)
        /// </summary>
        private Stack<object> mLoadedPk = new Stack<object>();
        /// <summary>
        /// Indica che l'oggetto è disposto
        /// </summary>
        private bool disposedValue = false;
        /// <summary>
        /// Indica che l'oggetto è in teardown delle risorse
        /// </summary>
        private bool isDisposing;
        /// <summary>
        /// Conta le volte in cui è stato premuto il tasto cerca per effettuare lo spostamento della ricerca
        /// </summary>
        private int mSearchCounter;

        #endregion

        #region Properties

        /// <summary>
        /// Holds the object assigned in ApplySettings (or created by SaveSettings); the visibility
        /// handler and SaveSettings write into it.
        /// </summary>
        internal HierarchicalWindowSettings Settings
        {
            get { return mSettings; }
        }
        
        /// <summary>
        /// Service Client per leggere i dati e notificare la risposta
        /// </summary>
        public CardServiceClient ServiceClient
        { get; set; }

        /// <summary>
        /// Oggetto nel caso di errore lato servizio
        /// </summary>
        public Action<Exception> ServiceExceptionHandler
        { get; set; }

        /// <summary>
        /// Reads Owner on the dispatcher thread because this getter is also evaluated from
        /// callbacks that may run off the UI thread; when the owner is not a WindowBase, queued
        /// work gets CancellationToken.None and cannot be cancelled.
        /// </summary>
        private CancellationToken CancellationToken
        {
            get
            {
                return Dispatcher.SafeInvoke(() =>
                    Owner is WindowBase ? ((WindowBase)Owner).CancellationToken : CancellationToken.None
                );
            }
        }

        #endregion

        #region Constructor

        /// <summary>
        /// Setting DefaultStyleKey makes WPF look up the style for this type, whose template
        /// supplies the PART_ parts; the initial size equals the 150x300 minimum until
        /// ApplySettings replaces it.
        /// </summary>
        public WindowHierarchicalItem() : base()
        {
            DefaultStyleKey = typeof(WindowHierarchicalItem);
            MinWidth = 150;
            MinHeight = 300;
            Width = MinWidth;
            Height = MinHeight;
        }

        #endregion

        #region Events

        /// <summary>
        /// Evento scatenato nel caso in cui sia stata selezionata una voce
        /// </summary>
        public event System.EventHandler<HierarchicalItemSelectedArg> SelectionChanged
        {
            // The public event only forwards to the private backing event, which the class invokes
            // directly after checking it for null.
            add { mSelectionChanged += value; }
            remove { mSelectionChanged -= value; }
        }
        private event System.EventHandler<HierarchicalItemSelectedArg> mSelectionChanged;

        
        #endregion

        #region Override

        /// <summary>
        /// Event Raised. Inizializzazione
        /// </summary>
        /// <param name="e">Argomenti dell'evento</param>
        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);
            // impostazioni di default per la visibilità del controllo
            if (!WpfUtility.IsDesignMode(this))
            {
                // Handlers are attached only at run time, so the designer neither records
                // visibility nor disposes the window.
                IsVisibleChanged += WindowHierarchicalItem_IsVisibleChanged;
                Closed += WindowHierarchicalItem_Closed;
            }
        }

        /// <summary>
        /// Chiamata quando cambia la visibilità (salvataggio dati)
        /// </summary>
        /// <param name="sender">Oggetto invocante</param>
        /// <param name="e">Argomenti dell'evento</param>
        void WindowHierarchicalItem_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // mSettings stays null until ApplySettings or SaveSettings runs, so earlier visibility
            // changes are not recorded.
            if (mSettings != null)
            {
                mSettings.IsVisible = IsVisible;
            }
        }

        /// <summary>
        /// Chiamato alla chiusura
        /// </summary>
        /// <param name="sender">Oggetto invocante</param>
        /// <param name="e">Argomenti dell'evento</param>
        void WindowHierarchicalItem_Closed(object sender, EventArgs e)
        {
            // Settings are saved first so that Left, Top, Height and Width are captured before
            // Dispose clears bindings and handlers.
            SaveSettings();
            Dispose();
        }

        /// <summary>
        /// Inizializzazione del template
        /// </summary>
        public override void OnApplyTemplate()
        {
            // FindName returns null for a missing part, and the as cast gives null for a part of
            // another type, so every later use of these fields checks for null.
            mBusyIndicator = Template.FindName("BusyIndicator", this) as WPF.BusyIndicator;
            mPartWindowBorder = Template.FindName("PART_WindowBorder", this) as Border;
            mPartMainWindowGrid = Template.FindName("PART_WindowGrid", this) as Grid;
            mPartBackButton = Template.FindName("PART_BackButton", this) as ToggleButton;
            mPartSearchButton = Template.FindName("PART_SearchButton", this) as ToggleButton;
            mPartResizeGrip = Template.FindName("PART_ResizeGrip", this) as Panel;
            mPartNoData = Template.FindName("PART_NoData", this) as TextBlock;
            base.OnApplyTemplate();
            if (!WpfUtility.IsDesignMode(this))
            {
                if(mPartBackButton != null)
                {
                    mPartBackButton.ToolTip = new TextItem("Indietro", -1).Text;
                    // Both buttons start disabled; EnsureEnableOnButtons enables them once
                    // CompleteShow has data.
                    mPartBackButton.IsEnabled = false;
                    mPartBackButton.Click += PartBackButton_Click;
                }
                if(mPartSearchButton != null)
                {
                    mPartSearchButton.ToolTip = new TextItem("Cerca", -1).Text;
                    mPartSearchButton.IsEnabled = false;
                    mPartSearchButton.Click += PartSearchButton_Click;
                }
                // The tree is built here only when Show already delivered a non-empty hierarchy
                // before the template was applied; otherwise CompleteShow builds it later.
                GenerateTree();
                UpdateTree();
                EnsureContentVisibility();
            }
            // Theme colors are applied in design mode too, unlike the data and event setup above.
            EnsureVisualState();
            EnsureForeground();
        }

        /// <summary>
        /// Definisce l'aspetto grafico degli oggetti in base al tema corrente
        /// </summary>
        private void EnsureVisualState()
        {
            // Skipped after disposal, when the parts may already have been cleared.
            if (!disposedValue)
            {
                if (mPartMainWindowGrid != null)
                {
                    mPartMainWindowGrid.Background = ControlTheme.ThemedResources.ApplicationBackground;
                }
                if (mPartWindowBorder != null)
                {
                    mPartWindowBorder.BorderBrush = ControlTheme.ThemedResources.ApplicationBorder;
                }
                // Only icon toggle buttons take an icon brush; a plain ToggleButton in the
                // template keeps its own colors.
                ImageIconToggleButton imgButton = mPartBackButton as ImageIconToggleButton;
                if (imgButton != null)
                {
                    imgButton.IconBrush = ControlTheme.ThemedResources.IconColorWhite;
                }
                imgButton = mPartSearchButton as ImageIconToggleButton;
                if (imgButton != null)
                {
                    imgButton.IconBrush = ControlTheme.ThemedResources.IconColorWhite;
                }
            }
        }

        /// <summary>
        /// Definisce i colori dei componenti al cambio di tema grafico
        /// </summary>
        private void EnsureForeground()
        {
            if (!disposedValue)
            {
                if (mPartMainWindowGrid != null)
                {
                    TextElement.SetForeground(mPartMainWindowGrid, ControlTheme.ThemedResources.FontColor);
                }
                if (mPartResizeGrip != null)
                {
                    // Only Shape children of the resize grip are recolored; other elements are
                    // left untouched.
                    foreach (object child in mPartResizeGrip.Children)
                    {
                        if (child is Shape)
                        {
                            ((Shape)child).Stroke = ControlTheme.ThemedResources.FontColorAlternative;
                        }
                    }
                }
                if (mPartNoData != null)
                {
                    mPartNoData.Foreground = ControlTheme.ThemedResources.FontColor;
                }
            }
        }

        /// <summary>
        /// Assicura che i controlli del content siano visibili se i dati esistono
        /// </summary>
        private void EnsureContentVisibility()
        {
            if (!disposedValue)
            {
                if (mPartNoData != null)
                {
                    // A null entity shows the no-data text and hides the tree and both toolbar
                    // buttons; a non-null entity does the reverse.
                    mPartNoData.Visibility = (mEntity == null ? Visibility.Visible : Visibility.Collapsed);
                }
                if (mTree != null)
                {
                    mTree.Visibility = (mEntity != null ? Visibility.Visible : Visibility.Collapsed);
                }
                if (mPartBackButton != null)
                {
                    mPartBackButton.Visibility = (mEntity != null ? Visibility.Visible : Visibility.Collapsed);
                }
                if (mPartSearchButton != null)
                {
                    mPartSearchButton.Visibility = (mEntity != null ? Visibility.Visible : Visibility.Collapsed);
                }
            }
        }

        #endregion

        #region Method

        /// <summary>
        /// Genera l'albero gerarchico per una sola gerarchia
        /// </summary>
        private void GenerateTree()
        {
            // The tree is created only for a non-empty hierarchy, and it replaces the window
            // Content. It reads each row's parent key, display text, level, value and description
            // through these property paths, and it forbids adding or removing nodes.
            if (!disposedValue && mEntity != null && mEntity.Hierarchy != null && mEntity.Hierarchy.Count > 0)
            {
                mTree = new ESTreeView()
                {
                    HierarchyParentMemberPath = "ParentKey",
                    NodeDisplayMemberPath = "Child",
                    HierarchyLevelMemberPath = "Level",
                    NodeValueMemberPath = "ChildKey",
                    AllowAddNew = false,
                    AllowRemove = false,
                    Margin = new Thickness(8),
                    Description = "Struttura",
                    NodeDescriptionMemberPath = "ChildDescription"
                };
                Content = mTree;
            }
        }

        /// <summary>
        /// Chiamato quando un elemento dell'albero viene selezionato
        /// </summary>
        /// <param name="sender">Oggetto invocante</param>
        /// <param name="arg">Argomenti dell'evento</param>
        void Tree_UserSelect(object sender, UserSelectArg arg)
        {
            // Ignores items that are not HierarchyItem and does nothing when SelectionChanged has
            // no subscribers.
            HierarchyItem hi = arg.CurrentItem as HierarchyItem;
            if (hi != null && mSelectionChanged != null)
            {
                // When the entity does not allow loading leaves, clicks on leaf nodes raise
                // nothing.
                if(!mEntity.CanLoadLeaf && mTree.IsLeaf(hi))
                {
                    return;
                }
                // A level 0 node reports its ParentValue; deeper nodes report their ChildValue.
                // For example, clicking the root raises the parent key, and clicking one of its
                // children raises that child's key.
                if(hi.Level == 0)
                {
                    mSelectionChanged(this, new HierarchicalItemSelectedArg(){Value = hi.ParentValue});
                }
                else
                {
                    mSelectionChanged(this, new HierarchicalItemSelectedArg(){Value = hi.ChildValue});
                }
            }
        }

        /// <summary>
        /// Aggiorna l'albero con i dati (reset e aggiorna le condizioni dei controlli)
        /// </summary>
        private void UpdateTree()
        {
            // UserSelect is detached before ItemList is replaced, and
            // ItemContainerGenerator_StatusChanged reattaches it once the containers exist.
            // Removing StatusChanged before adding it keeps a single subscription when this runs
            // more than once.
            if (!disposedValue && mTree != null)
            {
                mTree.ItemContainerGenerator.StatusChanged -= ItemContainerGenerator_StatusChanged;
                mTree.UserSelect -= Tree_UserSelect;
                mTree.ItemContainerGenerator.StatusChanged += ItemContainerGenerator_StatusChanged;
                // A null entity clears the tree's items.
                mTree.ItemList = (mEntity == null ? null : mEntity.Hierarchy);
            }
        }

        /// <summary>
        /// Alla fine del caricamento dell'albero, riaggancia l'evento
        /// </summary>
        /// <param name="sender">Oggetto invocante</param>
        /// <param name="e">Argomenti dell'evento</param>
        private void ItemContainerGenerator_StatusChanged(object sender, EventArgs e)
        {
            // Acts only on the ContainersGenerated status. It detaches itself, so it runs once per
            // UpdateTree, and the remove-then-add keeps exactly one UserSelect subscription.
            if (mTree.ItemContainerGenerator.Status == System.Windows.Controls.Primitives.GeneratorStatus.ContainersGenerated)
            {
                mTree.ItemContainerGenerator.StatusChanged -= ItemContainerGenerator_StatusChanged;
                mTree.UserSelect -= Tree_UserSelect;
                mTree.UserSelect += Tree_UserSelect;
            }
        }

        /// <summary>
        /// Distrugge le risorse
        /// </summary>
        /// <param name="disposing">indica che è in dispose</param>
        protected virtual void Dispose(bool disposing)
        {
            // Runs its body only once, guarded by disposedValue. isDisposing is set first so that
            // CompleteShow callbacks already queued on the dispatcher return without touching the
            // controls torn down here.
            if (!disposedValue)
            {
                if (disposing)
                {
                    isDisposing = true;
                    ServiceClient = null;
                    ServiceExceptionHandler = null;
                    CommandBindings.Clear();
                    IsVisibleChanged -= WindowHierarchicalItem_IsVisibleChanged;
                    Closed -= WindowHierarchicalItem_Closed;
                    if (mPartBackButton != null)
                    {
                        mPartBackButton.Click -= PartBackButton_Click;
                        mPartBackButton.DisposeIfPossible();
                    }
                    mPartBackButton = null;
                    if(mPartSearchButton != null)
                    {
                        mPartSearchButton.Click -= PartSearchButton_Click;
                        mPartSearchButton.DisposeIfPossible();
                    }
                    mPartSearchButton = null;
                    if (mTree != null)
                    {
                        mTree.UserSelect -= Tree_UserSelect;
                        ((IDisposable)mTree).Dispose();
                    }
                    if (mPopupSearchText != null)
                    {
                        mPopupSearchText.PreviewKeyDown -= PopupSearchText_PreviewKeyDown;
                        ((IDisposable)mPopupSearchText).Dispose();
                    }
                    mPopupSearchText = null;
                    if (mPopupSearchButton != null)
                    {
                        mPopupSearchButton.Click -= SearchBtn_Click;
                        mPopupSearchButton.DisposeIfPossible();
                    }
                    mPopupSearchButton = null;
                    if (mPopupSearch != null)
                    {
                        mPopupSearch.Opened -= Popup_Opened;
                        // The popup is closed before its Child is detached, so no open popup is
                        // left showing an emptied grid.
                        mPopupSearch.IsOpen = false;
                        mPopupSearch.Child = null;
                    }
                    mPopupSearch = null;
                    // Clears every binding on the window and then removes event handlers across
                    // its visual tree, after the handlers above have been detached one by one.
                    System.Windows.Data.BindingOperations.ClearAllBindings(this);
                    WpfUtility.VisualTreeRemoveAllEventHandlers(this);
                }
                // The entity is dropped on both the disposing and the non-disposing paths.
                mEntity = null;
                disposedValue = true;
            }
        }

        /// <summary>
        /// Distrugge le risorse
        /// </summary>
        public void Dispose()
        {
            // Also called from the Closed handler; repeated calls do nothing because of the
            // disposedValue guard.
            Dispose(true);
        }

        /// <summary>
        /// Reindirizza la richiesta al parent il quale deve restituire questo stesso oggetto
        /// </summary>
        public object Execute(IUICommand command)
        {
            // Commands are answered by the owner; a null owner, or one that is not a receiver,
            // leads to NotSupportedException.
            IUICommandReceiver receiver = Owner as IUICommandReceiver;
            if (receiver != null)
            {
                return receiver.Execute(command);
            }
            throw new NotSupportedException();
        }

        /// <summary>
        /// Applica le impostazioni sulla finestra
        /// </summary>
        /// <param name="settings">Impostazioni</param>
        public void ApplySettings(HierarchicalWindowSettings settings)
        {
            // Owner must be set before this is called, because its size and position are read
            // directly.
            Window owner = Owner;
            // primo valore default
            double height = 0;
            double width = 0;
            double left = 0;
            double top = 0;
            // Default layout: height is the larger of MinHeight and half the owner height, width
            // the smaller of MinWidth and half the owner width, and the window sits 8 px left of
            // the owner, centred vertically. Example: an owner 1000x800 at (300,100) with minimums
            // 150x300 gives height 400, width 150, left 142 and top 300.
            height = Math.Max(MinHeight, owner.ActualHeight / 2);
            width = Math.Min(MinWidth, owner.ActualWidth / 2);
            left = owner.Left - width - 8;
            top = owner.Top + (owner.ActualHeight - height) / 2;
            if (settings != null)
            {
                // A NaN coordinate in the settings means "not stored", so the default placement is
                // recomputed from MinWidth and MinHeight.
                if (Double.IsNaN(settings.Left))
                {
                    left = owner.Left - MinWidth - 8;
                }
                else
                {
                    left = settings.Left;
                }
                if (Double.IsNaN(settings.Top))
                {
                    top = owner.Top + (owner.ActualHeight - MinHeight) / 2;
                }
                else
                {
                    top = settings.Top;
                }
                // The given settings are kept as the window's settings, and SaveSettings later
                // writes into them; with null, a new settings object is used instead.
                mSettings = settings;
            }
            else
            {
                mSettings = new HierarchicalWindowSettings();
            }
            // When the computed rectangle falls outside the primary work area, the window is
            // placed 8 px inside the owner's top-left corner. Example: an owner at Left 100 gives
            // left 100-150-8 = -58, so the window moves to 108.
            if(left < 0 || left + width > SystemParameters.WorkArea.Width || top < 0 || top + height > SystemParameters.WorkArea.Height)
            {
                left = owner.Left + 8;
                top = owner.Top + 8;
            }
            // The computed size becomes the new minimum, and a NaN stored size falls back to that
            // minimum.
            MinHeight = height;
            MinWidth = width;
            Height = double.IsNaN(mSettings.Height) ? MinHeight : mSettings.Height;
            Width = double.IsNaN(mSettings.Width) ? MinWidth : mSettings.Width;
            Left = left;
            Top = top;
        }

        /// <summary>
        /// Salva le impostazioni della finestra
        /// </summary>
        private void SaveSettings()
        {
            // Creates settings when ApplySettings never ran, so closing always has somewhere to
            // store the geometry.
            if (mSettings == null)
            {
                mSettings = new HierarchicalWindowSettings();
            }
            mSettings.Left = Left;
            mSettings.Top = Top;
            mSettings.Height = Height;
            mSettings.Width = Width;
            // ws
            mSettings.WindowState = (int)WindowState;
        }

        /// <summary>
        /// Mostra la struttura gerarchica (Legge dal servizio)
        /// </summary>
        public void Show(object pkValue)
        {
            // A null key clears the entity, the back history and the current key, then refreshes
            // through CompleteShow, which shows the no-data text.
            if (pkValue == null)
            {
                // clear data
                mEntity = null;
                mLoadedPk.Clear();
                mCurrentPkValue = null;
                CompleteShow();
            }
            else
            {
                // The busy indicator is set before the call is queued and cleared by CompleteShow
                // or by the error callback.
                SetBusyIndicator();
                ThreadPoolHelper.QueueUserWorkItem(() =>
                {
                    // ServiceClient must be assigned before a non-null key is shown; the request
                    // starts from a thread-pool work item bound to the owner's cancellation token.
                    ServiceClient.GetHierarchyEntityAsync(pkValue,
                        ent =>
                        {
                            mEntity = ent;
                            // The key being left is pushed before the new one becomes current.
                            // Example: Show(A) then Show(B) leaves the stack [A] with B current.
                            // Back pops A and clears the current key, so the following Show(A)
                            // pushes nothing and leaves an empty stack with A current.
                            if (mCurrentPkValue != null)
                            {
                                mLoadedPk.Push(mCurrentPkValue);
                                mCurrentPkValue = null;
                            }
                            mCurrentPkValue = pkValue;
                            CompleteShow();
                        },
                        ex =>
                        {
                            // On failure the busy indicator is cleared and the key is attached to
                            // the exception. The handler is copied to a local first, so Dispose
                            // nulling the property between the check and the call cannot cause a
                            // null invocation.
                            UnsetBusyIndicator();
                            ex.AddInfo("pkValue", Convert.ToString(pkValue));
                            Action<Exception> handler = ServiceExceptionHandler;
                            if (handler != null)
                            {
                                handler(ex);
                            }
                        }
                    );
                }, CancellationToken);
            }
        }

        private void CompleteShow()
        {
            // Runs on the UI thread, since service callbacks may arrive on another thread. A
            // response that arrives after Dispose has started is dropped.
            Dispatcher.SafeInvoke(() =>
            {
                if(isDisposing)
                {
                    return;
                }
                if (mTree == null)
                {
                    // The tree is created lazily, on the first data that contains hierarchy rows.
                    GenerateTree();
                }
                UpdateTree();
                EnsureContentVisibility();
                // Calls the parameterless Window.Show, so each completed load makes the window
                // visible again.
                Show();
                EnsureEnableOnButtons();
                UnsetBusyIndicator();
            }, CancellationToken);
        }

        /// <summary>
        /// Chiamato quando deve cercare un elemento nel tree view
        /// </summary>
        /// <param name="sender">Oggetto invocante</param>
        /// <param name="e">Argomenti dell'evento</param>
        private void PartSearchButton_Click(object sender, RoutedEventArgs e)
        {
            // The popup opens only when the tree exists and has items.
            if (mTree != null && mTree.Items.Count > 0)
            {
                ShowSearchItemPopup();
            }
        }

        /// <summary>
        /// Messaggio di cerca elemento
        /// </summary>
        /// <param name="text">Testo da cercare</param>
        private void SearchItem(string text)
        {
            // mSearchCounter is passed to FindItem and replaced by its result, so repeated
            // searches carry that value forward; opening the popup resets it to 0.
            mSearchCounter = mTree.FindItem(text, mSearchCounter);
        }

        /// <summary>
        /// Evento di avvenuta selezione su bottone back. Ritorna alla pagina precedente
        /// </summary>
        /// <param name="sender">Oggetto invocante</param>
        /// <param name="e">Argomenti dell'evento</param>
        private void PartBackButton_Click(object sender, RoutedEventArgs e)
        {
            // Pops the key shown before the current one.
            if (mLoadedPk != null && mLoadedPk.Count > 0)
            {
                object first = mLoadedPk.Pop();
                if (mSelectionChanged != null)
                {
                    // The current key is cleared so that the Show call made by the subscriber does
                    // not push the key being left back onto the history.
                    mCurrentPkValue = null;
                    mSelectionChanged(this, new HierarchicalItemSelectedArg(){Value = first, IsBackButton = true});
                }
            }
        }

        /// <summary>
        /// Abilita e disabilita i bottoni in base se ci sono record da visualizzare
        /// </summary>
        private void EnsureEnableOnButtons()
        {
            // Back is enabled only while the history holds keys, and search only while the tree
            // has items.
            if (mLoadedPk != null && mPartBackButton != null)
            {
                mPartBackButton.IsEnabled = (mLoadedPk.Count > 0);
            }
            if (mTree != null && mPartSearchButton != null)
            {
                mPartSearchButton.IsEnabled = (mTree.Items.Count > 0);
            }
        }

        /// <summary>
        /// Attiva il busy indicator
        /// </summary>
        public void SetBusyIndicator()
        {
            // Dispatched because Show calls this from the caller's thread, which need not be the
            // UI thread.
            if (mBusyIndicator != null)
            {
                Dispatcher.SafeInvoke(() =>
                {
                    mBusyIndicator.IsBusy = true;
                }, CancellationToken);
            }
        }

        /// <summary>
        /// Disattiva il busy indicator
        /// </summary>
        public void UnsetBusyIndicator()
        {
            if (mBusyIndicator != null)
            {
                Dispatcher.SafeInvoke(() =>
                {
                    mBusyIndicator.IsBusy = false;
                }, CancellationToken);
            }
        }

        /// <summary>
        /// Mostra il popup di ricerca
        /// </summary>
        public void ShowSearchItemPopup()
        {
            // The popup is built on first use and reused afterwards; each opening restarts the
            // search counter.
            if (mPopupSearch == null)
            {
                CreateSearchPopup();
            }
            mSearchCounter = 0;
            mPopupSearch.IsOpen = true;
        }

        /// <summary>
        /// Crea il popup della ricerca
        /// </summary>
        private void CreateSearchPopup()
        {
            // Two-row, two-column layout: a themed rectangle covers every cell, the text box and
            // search button share the first row, and the close button spans the second row.
            Grid popupGrid = new Grid();
            popupGrid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(1, GridUnitType.Star) });
            popupGrid.RowDefinitions.Add(new RowDefinition() { Height = GridLength.Auto });
            popupGrid.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) });
            popupGrid.ColumnDefinitions.Add(new ColumnDefinition() { Width = GridLength.Auto });
            Rectangle backRectangle = new Rectangle() 
            { 
                StrokeThickness = 1, 
                Stroke = ControlTheme.ThemedResources.ControlBorder, 
                Fill = ControlTheme.ThemedResources.ApplicationBackground 
            };
            Grid.SetColumnSpan(backRectangle, 2);
            Grid.SetRowSpan(backRectangle, 2);
            popupGrid.Children.Add(backRectangle);
            mPopupSearchText = new ESText()
            {
                Description = "Cerca",
                Margin = new Thickness(8, 8, 0, 0)
            };
            mPopupSearchText.PreviewKeyDown += new System.Windows.Input.KeyEventHandler(PopupSearchText_PreviewKeyDown);
            popupGrid.Children.Add(mPopupSearchText);
            // ClickMode.Press runs the search as soon as the button is pressed, not when it is
            // released.
            mPopupSearchButton = new ImageIconToggleButton()
            {
                Margin = new Thickness(8, 8, 8, -2),
                VerticalAlignment = VerticalAlignment.Bottom,
                HorizontalAlignment = HorizontalAlignment.Stretch,
                Icon = WPF.IconImages.Search,
                IconBrush = ControlTheme.ThemedResources.IconColorDarkBlue,
                ClickMode = ClickMode.Press,
                IconHeight = 14
            };
            mPopupSearchButton.Click += SearchBtn_Click;
            Grid.SetColumn(mPopupSearchButton, 1);
            popupGrid.Children.Add(mPopupSearchButton);
            mPopupCloseButton = new Button()
            {
                Content = "Chiudi",
                HorizontalAlignment = HorizontalAlignment.Center,
                VerticalAlignment = VerticalAlignment.Center,
                Padding = new Thickness(8, 4, 8, 4),
                Margin = new Thickness(8, 4, 8, 4)
            };
            mPopupCloseButton.Click += PopupCloseButton_Click;
            Grid.SetRow(mPopupCloseButton, 1);
            Grid.SetColumnSpan(mPopupCloseButton, 2);
            popupGrid.Children.Add(mPopupCloseButton);
            // Anchored below the search button; StaysOpen = false closes it on a click outside,
            // and the counter is reset on the next open.
            mPopupSearch = new Popup()
            {
                Child = popupGrid,
                Width = 250,
                Height = 80,
                PlacementTarget = mPartSearchButton,
                Placement = PlacementMode.Bottom,
                StaysOpen = false,
                AllowsTransparency = true
            };
            // Each opening clears the text box and focuses it, so typing can start at once.
            mPopupSearch.Opened += new EventHandler(this.Popup_Opened);
        }

        /// <summary>
        /// Chiude il popup di ricerca
        /// </summary>
        /// <param name="sender">Oggetto invocante</param>
        /// <param name="e">Argomenti dell'evento</param>
        private void PopupCloseButton_Click(object sender, RoutedEventArgs e)
        {
            // Only closes the popup; the counter and text are reset on the next open.
            mPopupSearch.IsOpen = false;
        }

        /// <summary>
        /// Va il focus sulla casella di testo
        /// </summary>
        /// <param name="sender">Oggetto invocante</param>
        /// <param name="e">Argomenti dell'evento</param>
        private void Popup_Opened(object sender, EventArgs e)
        {
            mPopupSearchText.Text = string.Empty;
            mPopupSearchText.Focus();
        }

        /// <summary>
        /// Gestisce la casella di testo sul tasto di esecuzione
        /// </summary>
        /// <param name="sender">Oggetto invocante</param>
        /// <param name="e">Argomenti dell'evento</param>
        private void PopupSearchText_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Only plain Enter searches; Enter with any modifier reaches the text box unchanged.
            // Marking it handled keeps the text box from also processing the key.
            if (e.Key == System.Windows.Input.Key.Return && System.Windows.Input.Keyboard.Modifiers == System.Windows.Input.ModifierKeys.None)
            {
                e.Handled = true;
                SearchItem(mPopupSearchText.Text);
            }
        }

        /// <summary>
        /// Cerca gli item nel tree view
        /// </summary>
        /// <param name="sender">Oggetto invocante</param>
        /// <param name="e">Argomenti dell'evento</param>
        private void SearchBtn_Click(object sender, RoutedEventArgs e)
        {
            // Runs the same search as pressing Enter in the text box.
            SearchItem(mPopupSearchText.Text);
        }

        #endregion
    }

    /// <summary>
    /// Argomenti dell'evento di selezione sulla struttura
    /// </summary>
    public class HierarchicalItemSelectedArg : EventArgs
    {
        /// <summary>
        /// Chiave invocata
        /// </summary>
        public object Value
        { get; set; }

        /// <summary>
        /// Indica che l'evento è derivato dal premere sul tasto back
        /// </summary>
        public bool IsBackButton
        { get; set; }
    }
}
