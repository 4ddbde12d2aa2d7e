using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Items;
using Pellarex.EstroAF.WPF.Core;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace Pellarex.EstroAF.WPF
{
  /// <summary>
  /// Helper to dynamic container builder (show/hide etc)
  /// </summary>
  public class DynamicContainerHelper : IDisposable
  {
    #region Private Field
    /// <summary>
    /// UI Manager reference
    /// </summary>
    private IUIManager mUIManager;
    /// <summary>
    /// Fixed dynamic bottom content
    /// </summary>
    private StackPanel mFixedContent;

    /// <summary>
    /// List of fixed dynamic containers
    /// </summary>
    private DynamicContainerList mDynamicList;

    /// <summary>
    /// Dynamic content grid
    /// </summary>
    private Grid mDynamicContent;
    /// <summary>
    /// Dynamic header content
    /// </summary>
    private Grid mHeaderContent;
    /// <summary>
    /// Window rootcontainer reference
    /// </summary>
    private ItemWindowBase mRootWindow;
    #endregion


    /// <summary>
    /// Used for hide/show dynamic content and layout's ManagerHelper 
    /// </summary>
    private System.Timers.Timer mHideContentTimer;

    #region C-TOR/D-TOR

    /// <summary>
    /// Standard internal c-tor
    /// </summary>
    /// <param name="rootWindow"></param>
    /// <param name="uiManager"></param>
    internal DynamicContainerHelper(ItemWindowBase rootWindow, IUIManager uiManager
                                    , DynamicContainerList dynamicList
                                    , Grid dynamicContent
                                    , StackPanel fixedContent
                                    , Grid headerContent)
    {
      mRootWindow = rootWindow;
      mUIManager = uiManager;
      mDynamicList = dynamicList;
      mDynamicContent = dynamicContent;
      mFixedContent = fixedContent;
      mHeaderContent = headerContent;

      // Delegate used to hook/unhook controls
      BindingActionDelegate = WindowUtility.BindingActionRoutine;

      // Dynamic content list items hide/show
      mHideContentTimer = new System.Timers.Timer(100);
      // The elapsed event runs on a thread-pool thread, so the handler stops the timer first and
      // then marshals its UI work to the window dispatcher.
      mHideContentTimer.Elapsed += HideContentTimer_Elapsed;
    }



    #endregion

    #region Internal Properties

    /// <summary>
    /// Binding helper delegate
    /// </summary>
    internal Action<FrameworkElement, FrameworkElement, object> BindingActionDelegate { get; set; }
    #endregion

    #region Private Properties

    /// <summary>
    /// Base UI model 
    /// </summary>
    private UIManagerBase ModelView
    {
      get
      {
        // This is null when the manager does not derive from UIManagerBase.
        return mUIManager as UIManagerBase;
      }
    }
    #endregion

    #region Private Method

    /// <summary>
    /// Cancel the editing mode on itemsControl 
    /// </summary>
    /// <param name="element"></param>
    /// <param name="pars"></param>
    private void CancelEditAndClearBindingOnList(FrameworkElement parent, FrameworkElement element, object pars)
    {
      if (element is ItemsControl itemsControl)
      {
        // Any pending add or edit is cancelled first, so the view is not left in an open
        // transaction when its bindings and source are cleared.
        if (itemsControl.Items is System.ComponentModel.IEditableCollectionViewAddNewItem editableCollectionView)
        {
          if (editableCollectionView.IsAddingNew)
            editableCollectionView.CancelNew();

          if (editableCollectionView.IsEditingItem)
            editableCollectionView.CancelEdit();
          BindingOperations.ClearAllBindings(itemsControl);
          itemsControl.ItemsSource = null;
        }
      }
    }
    #endregion

    #region Public Method

    /// <summary>
    /// Remove a collection of DynamicContaner from tab
    /// </summary>
    /// <param name="listOfDynamicToRemove">Container to remove</param>
    /// <param name="contentGrid">Dynamic grid container</param>
    public void RemoveDynamicContainerInTab(IEnumerable<DynamicContentItem> listOfDynamicToRemove, Grid contentGrid)
    {
      // Rimuove dalla lista dei container dinamici i dati forniti come parametro
      // la rimozione dalla lista dei container, comporta la rimozione dei controlli
      // dalla griglia contentGrid
      foreach (DynamicContentItem itemToRemove in listOfDynamicToRemove)
      {
        ((ITrustedCollectionAccessor<DynamicContentItem>)mUIManager.DynamicContainers).Remove(itemToRemove);
        if (mDynamicList != null)
          mDynamicList.Remove(itemToRemove);
        if (mRootWindow.DynamicUserControls.ContainsKey(itemToRemove.Name))
        {
          // A null entry was never created, so it has no bindings to clear.
          if (mRootWindow.DynamicUserControls[itemToRemove.Name] != null)
            WindowUtility.RecursiveActionOnChildren(mRootWindow.DynamicUserControls[itemToRemove.Name].Content as FrameworkElement, CancelEditAndClearBindingOnList, null);
          mRootWindow.DynamicUserControls.Remove(itemToRemove.Name);
        }

        ((INotifyPropertyChanged)itemToRemove).PropertyChanged -= newItem_PropertyChanged;
      }
      // If removal left nothing selected, the first remaining container is selected. When no
      // container remains, nothing is selected.
      if (mUIManager.DynamicContainers.Count > 0 && mUIManager.DynamicContainers.SelectedItem == null)
        SelectDynamicContent(mUIManager.DynamicContainers[0].Name);
    }
    /// <summary>
    /// Generate a list of Dynamic Container
    /// </summary>
    public void GenerateDynamicContainers(EnumCollection<DynamicContentItem> collection, Grid contentGrid)
    {
      if (collection != null)
      {
        foreach (DynamicContentItem container in collection)
        {
          switch (container.Placement)
          {
            case DynamicContainerPlacement.Tab:
              AddDynamicContainerInTab(container, contentGrid);
              break;
            case DynamicContainerPlacement.FixedBottom:
              AddDynamicContainerInFixedBottom(container, true);
              break;
            case DynamicContainerPlacement.Header:
              AddDynamicContainerInHeader(container);
              break;
            default:
              // An unknown placement throws. Containers placed earlier in the loop stay added.
              throw new NotSupportedException();
          }
        }
      }
      // If no container is selected after generation, the first container is selected.
      if (mUIManager.DynamicContainers.Count > 0 && mUIManager.DynamicContainers.SelectedItem == null)
        SelectDynamicContent(mUIManager.DynamicContainers[0].Name);
      // Detaching before attaching keeps a single handler when containers are generated more than
      // once.
      mUIManager.DynamicContainers.HiddenContainers.ListChanged -= HiddenContainers_ListChanged;
      mUIManager.DynamicContainers.HiddenContainers.ListChanged += HiddenContainers_ListChanged;
    }

    /// <summary>
    /// Create and add a container in tab
    /// </summary>
    /// <param name="containerInfo">Container to add</param>
    /// <param name="contentGrid">Dynamic Grid Container</param>
    internal void AddDynamicContainerInTab(DynamicContentItem containerInfo, Grid contentGrid)
    {
      // Se il dynamicContainer contiene gli elementi, espande l'applicazione verso il basso
      // ed espande il riquadro con i container a tutto lo schermo      
      if (mUIManager.DynamicContainers.Count == 0)
      {
        // This runs only when the first tab container is added. Row 0 sizes to its content and row
        // 1 takes all remaining height.
        contentGrid.RowDefinitions[0].Height = GridLength.Auto;
        contentGrid.RowDefinitions[1].Height = new GridLength(1, GridUnitType.Star);
      }
      ((ITrustedCollectionAccessor<DynamicContentItem>)mUIManager.DynamicContainers).Add(containerInfo);
      if (mDynamicList != null)
        mDynamicList.Add(containerInfo);

      // A null entry means the control has not been created. SelectDynamicContent builds it
      // through the factory on first selection and caches it.
      mRootWindow.DynamicUserControls.Add(containerInfo.Name, null);

      ((INotifyPropertyChanged)containerInfo).PropertyChanged += newItem_PropertyChanged;
    }


    /// <summary>
    /// Hook into container change to focus the selected container
    /// </summary>
    private void newItem_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      DynamicContentItem container = (DynamicContentItem)sender;
      // Only a change to selected is handled. Deselection needs no action here.
      if (e.PropertyName == "IsSelected" && container.IsSelected)
      {
        // The switch is deferred through the dispatcher and happens only if validation of the
        // current control succeeds. If validation fails, the shown content and mDynamicList stay
        // unchanged.
        mRootWindow.Dispatcher.SafeBeginInvoke(() =>
        {
          WindowUtility.ValidateCurrentControl(null, (bool valid) =>
          {
            if (valid)
            {
              SelectDynamicContent(container.Name);
              if (mDynamicList != null)
                mDynamicList.SelectedItem = container;
            }
          });
        }, System.Windows.Threading.DispatcherPriority.Normal, mRootWindow.CancellationToken);
      }
    }


    /// <summary>
    /// Add a dynamic container in fixed bottom mode
    /// </summary>
    /// <param name="containerInfo"></param>
    /// <param name="expandWindow"></param>
    private void AddDynamicContainerInFixedBottom(DynamicContentItem containerInfo, bool expandWindow)
    {
      DynamicContainerBase dynamicContainer = DynamicUserControlFactory(containerInfo);
      if (dynamicContainer != null)
      {
        // A manually sized window is switched to height sizing so it grows to include the fixed
        // panel.
        if (mRootWindow.SizeToContent == SizeToContent.Manual)
          mRootWindow.SizeToContent = SizeToContent.Height;
        mRootWindow.FixedUserControls.Add(containerInfo.Name, dynamicContainer);
        mFixedContent.Children.Add(dynamicContainer);
      }
    }


    /// <summary>
    /// Aggiunge al container header il contenuto 
    /// </summary>
    /// <param name="containerInfo"></param>
    private void AddDynamicContainerInHeader(DynamicContentItem containerInfo)
    {
      if (mHeaderContent != null)
      {
        DynamicContainerBase dynamicContainer = DynamicUserControlFactory(containerInfo);
        if (dynamicContainer != null)
        {
          mHeaderContent.Children.Add(dynamicContainer);
          // When there are several header containers, the last one added becomes
          // HeaderUserDynamicControl.
          mRootWindow.HeaderUserDynamicControl = dynamicContainer;
        }
      }
    }



    /// <summary>
    /// Display or load and display a dynamic content from/in tab
    /// </summary>
    /// <param name="name"></param>
    public void SelectDynamicContent(string name)
    {
      // A null control here means the container has never been shown. It is created now and cached
      // by DynamicUserControlFactory.
      DynamicContainerBase container = mRootWindow.DynamicUserControls[name];
      DynamicContentItem containerInfo = mUIManager.DynamicContainers[name];
      // Hidden containers, or a window without a tab content area, are never shown.
      if (!containerInfo.IsVisible || mDynamicContent == null)
        return;
      if (container == null)
        // Is the first time requested, load from factory info and cache it
        container = DynamicUserControlFactory(containerInfo);
      // Only Tab placement can be selected. Fixed-bottom and header containers make this method
      // throw.
      if (container.Definition.Placement == DynamicContainerPlacement.Tab)
      {
        // Se il top dynamic container (riquadro con TAB) non fosse visibile (qunado il primo elemento non è su un riquadro tab)
        // viene reso visibile (qunado il primo elemento non è su un riquadro tab)
        if (mDynamicContent.Visibility != Visibility.Visible)
          mDynamicContent.Visibility = Visibility.Visible;
        // Resize della finestra in base al layout dinamico
        if (mRootWindow.SizeToContent != SizeToContent.WidthAndHeight
            && mRootWindow.WindowState != WindowState.Maximized)
        {
          // If the content declares a MinHeight and the tab area is already at least that tall,
          // the window keeps its manual size. Otherwise the window grows to fit its content
          // height.
          if (!double.IsNaN(container.MinHeight)
              && mDynamicContent.ActualHeight >= container.MinHeight)
            // Se per il contenuto dinamico è previsto un MinHeight e la TAB ha una dimensione maggiore o uguale di esso
            // non espande la finestra principale
            mRootWindow.SizeToContent = SizeToContent.Manual;
          else
            // Altrimenti espande la finestra principale fino ad occupare tutto il contenuto
            mRootWindow.SizeToContent = SizeToContent.Height;
        }
        // Aggiunge la nuovo content alla TAB
        mDynamicContent.Children.Clear();
        mDynamicContent.Children.Add(container);
        // Se c'è MinHeight (che per morfologia corrisponde a una porzione della finestra master)
        // espande la finestra master se la dimensione della finestra è minore
        if (mRootWindow.MinHeight < mRootWindow.ActualHeight)
          mRootWindow.MinHeight = mRootWindow.ActualHeight;

        if (!mUIManager.DynamicContainers[name].IsSelected)
        {
          // The handler is detached while IsSelected is set so that newItem_PropertyChanged does
          // not queue a second SelectDynamicContent for the same container. It is reattached right
          // after.
          var container_ = mUIManager.DynamicContainers[name];
          ((INotifyPropertyChanged)container_).PropertyChanged -= newItem_PropertyChanged;
          mUIManager.DynamicContainers[name].IsSelected = true;
          ((INotifyPropertyChanged)container_).PropertyChanged += newItem_PropertyChanged;
        }
      }
      else
        throw new NotSupportedException("DC: " + container.Definition.Name + " Placement " + container.Definition.Placement.ToString());
    }
    /// <summary>
    /// Evento di gestione ciclo di vita del dynamic container
    /// deve essere gestito con questo modo perchè i dynamic controls devono essere caricati come user control
    /// e non inclusi direttamente nel contesto principale perchè devono avere un ambiente di bindings separato
    /// </summary>
    private void dynamicContainer_DynamicContentLoaded(object sender, EventArgs e)
    {
      // Binda il container dinamico
      try
      {
        DynamicContainerBase dynamicContainer = (DynamicContainerBase)sender;
        // The handler is detached so that binding and the loaded notification run only once per
        // container.
        dynamicContainer.DynamicContentLoaded -= dynamicContainer_DynamicContentLoaded;
        // Routine da eseguire quando il container stato caricato
        mRootWindow.OnLoadingBeforeBindDynamicContent(dynamicContainer);
        // The content is rebound only when the window's binding is already initialized. IsLoaded
        // is set either way.
        if (mRootWindow.IsBindingInitialized)
        {
          ReBindDynamicContent(dynamicContainer);
        }
        dynamicContainer.Definition.IsLoaded = true;
        // These undo the MaxWidth and MaxHeight pins set by the factory, so the container can
        // stretch after loading. MinWidth and MinHeight are kept.
        dynamicContainer.MaxWidth = Double.PositiveInfinity;
        dynamicContainer.MaxHeight = Double.PositiveInfinity;
        mRootWindow.RaiseDynamicContentLoaded(dynamicContainer.Definition);
      }
      catch (Exception ex)
      {
        // Any failure during loading or binding is shown to the user instead of escaping the event
        // handler.
        mRootWindow.ShowUserMessage(ex, () => { }, default(DialogWindowMode));
      }
    }


    /// <summary>
    /// Bind dynamic (data) container
    /// </summary>
    /// <param name="control">The dynamic container</param>
    private void ReBindDynamicContent(DynamicContainerBase control)
    {
      // Queuing stays on while bindings are attached and is turned off after the messages are
      // applied.
      mRootWindow.CodeQueueManager.Queuing = true;
      MessageList messages = new MessageList();
      // An entity is required before binding. Without one, this throws.
      if (ModelView.Entity == null)
        throw new Exception("non deve essere a null");
      ((Panel)control.Content).DataContext = mUIManager;

      // Associazione key presenti e binding valori
      WindowUtility.RecursiveActionOnChildren(control, BindingActionDelegate, new object[] { ModelView.Entity, messages, ModelView, mRootWindow.Settings, mRootWindow.TooltipList, mRootWindow });
      control.Definition.IsDataBindingInitialized = true;
      // Visualizza gli eventuali messaggi di errore
      WindowUtility.RecursiveActionOnChildren(control, WindowUtility.MessageActionRoutine, mRootWindow.LastMessages);
      mRootWindow.CodeQueueManager.Queuing = false;

      // Binding errors are collected across all children and shown once, at the end.
      if (messages.HasErrors)
        mRootWindow.ShowUserMessage(new TextItem("Errore in binding"), messages);
    }


    /// <summary>
    /// Crea un nuovo user control dal container informations
    /// </summary>
    /// <param name="info">Container</param>
    /// <returns>DynamicContainerBase</returns>
    internal DynamicContainerBase DynamicUserControlFactory(DynamicContentItem info)
    {
      DynamicContainerBase retUserControl = null;
      // Reperisce l'istanza di DynamicContainerBase da cui derivare il dynamic container
      // Prima verifica se il dynamic container deve ereditare da una classe speciale
      if (!string.IsNullOrEmpty(info.QualifiedAssemblyName))
      {
        // A qualified type name takes precedence, and any UI extension definitions are then
        // ignored. When neither kind of extension is set, the container has no content.
        retUserControl = (DynamicContainerBase)TypeHelper.Create(info.QualifiedAssemblyName);
      }
      else
      {
        retUserControl = new DynamicContainerBase();
        if (info.UIExtensionContainer != null)
        {
          if (info.UIExtensionContainer.IsXaml)
            retUserControl.Content = WindowUtility.LoadContentFromXaml(info.UIExtensionContainer.Xaml);
          else
            retUserControl.Content = WindowUtility.LoadUIExtension(info.UIExtensionContainer, mUIManager);
        }
        else if (info.UIExtensionGridContainer != null)
          retUserControl.Content = WindowUtility.LoadUIExtensionGridAuto(info.UIExtensionGridContainer, mUIManager);
      }
      // The new control replaces any cached entry for this name.
      mRootWindow.DynamicUserControls[info.Name] = retUserControl;

      // Imposta un riferimento nel container al suo model di informazioni
      retUserControl.Definition = info;
      // Impostazioni di allineamento e dimensione
      retUserControl.Margin = new Thickness(0);
      retUserControl.VerticalAlignment = VerticalAlignment.Stretch;
      retUserControl.HorizontalAlignment = HorizontalAlignment.Stretch;
      // Preventivamente al caricamento di userControl memorizza
      // in maxWidth/Minwidth/MaxHeight/MinHeight la dimensione assoluta caricata
      if (!double.IsNaN(retUserControl.Width))
      {
        // For example, a design Width of 300 gives MinWidth = MaxWidth = 300. Width then becomes
        // NaN, so the control stays 300 wide until the loaded handler lifts MaxWidth.
        retUserControl.MinWidth = retUserControl.Width;
        retUserControl.MaxWidth = retUserControl.Width;
      }
      if (!double.IsNaN(retUserControl.Height))
      {
        retUserControl.MinHeight = retUserControl.Height;
        retUserControl.MaxHeight = retUserControl.Height;
      }
      // Resetta la dimensione assoluta dell'usercontrol
      // in modo che si adegui dinamicamente alla dimensione del grid master
      retUserControl.Height = Double.NaN;
      // NaN means automatic size, so the control follows the size of its host grid.
      retUserControl.Width = Double.NaN;
      // Imposta il riferimento ai nodi a livello di user control
      // in modo da consentire l'accesso a questi da codice esterno
      retUserControl.SetParentWindow(mRootWindow);
      // Imposta un riferimento dal contenitore di binding al GridManager
      retUserControl.SetManagerInstance((UIManagerBase)mUIManager);
      // Imposta l'evento da utilizzare dopo la fine del caricamento del contenuto
      // Il bind tra il contenitore dinamico e la UI effettiva e l'appicamento
      // dei valori effettivi viene eseguito dopo il completamento dell'evento
      // in questo modo il precedente evento di manipolazione setting Width/Height MaxWidth/MinHeight non ha effetto sulla visualizzazione
      // perchè la visualizzazione viene aggiornata DOPO l'evento di Loaded
      retUserControl.DynamicContentLoaded += dynamicContainer_DynamicContentLoaded;
      return retUserControl;
    }

    #endregion

    private void HiddenContainers_ListChanged(object sender, ListChangedEventArg<string> e)
    {
      // Stop followed by Start restarts the 100 ms countdown. A burst of hide or show changes
      // therefore produces a single visibility check, 100 ms after the last change.
      mHideContentTimer.Stop();
      mHideContentTimer.Start();
      string id = e.Item;
      // The hidden-list entry is matched first against Text, ignoring case. Only if no Text
      // matches is it looked up by Name.
      DynamicContentItem itemCache = mUIManager.DynamicContainers.FirstOrDefault(x => x.Text.ToLower() == id.ToLower());
      if (itemCache == null)
        itemCache = mUIManager.DynamicContainers[id];
      if (itemCache != null)
      {
        switch (e.State)
        {
          // An id added to the hidden list makes its container invisible, and removing the id
          // makes the container visible again. Other states are ignored.
          case ItemState.Added:
            ((IEnumItem)itemCache).Set(nameof(itemCache.IsVisible), false);
            break;
          case ItemState.Deleted:
            ((IEnumItem)itemCache).Set(nameof(itemCache.IsVisible), true);
            break;
          default:
            break;
        }
      }
    }
    /// <summary>
    /// Check visibility DynamicContentItem status after a DynamicContentItem IsVisible attribute changed
    /// </summary>
    private void HideContentTimer_Elapsed(object sender, ElapsedEventArgs e)
    {
      mHideContentTimer.Stop();
      // Dispose stops the timer and nulls these fields, but an elapsed event already in flight can
      // still arrive, so each reference is checked before use.
      if (mRootWindow != null
          && mUIManager != null
          && mUIManager.DynamicContainers != null
          && mUIManager.DynamicContainers.SelectedItem != null)
        mRootWindow.Dispatcher.SafeInvoke(() =>
            {
              string selectedContentName = mUIManager.DynamicContainers.SelectedItem.Name;
              // Recupera la lista di tutti i DynamicContentItem visibili
              List<DynamicContentItem> list = mUIManager.DynamicContainers.Where(a => a.IsVisible).ToList();
              // Controlla se tra questi è presente l'attuale mRootWindow.SelectedItem
              if (list.FirstOrDefault(a => a.Name == selectedContentName) == null)
                // Altrimenti seleziona il primo DynamicContentItem visibile
                selectedContentName = list.FirstOrDefault()?.Name;
              // If no visible container remains, the content area is cleared only when the visible
              // list is empty. Any failure while clearing is swallowed.
              if (string.IsNullOrEmpty(selectedContentName))
                // Se non ci sono DynamicContentItem visibili, nasconde il container relativo ai Tab DynamicContainers
                try
                {
                  //  Se la collection di DynamicContainers è vuota e c'è un selecteditem, ripulisce il mDynamicContent
                  if (list.Count == 0
                      && !string.IsNullOrEmpty(mUIManager.DynamicContainers.SelectedItem.Name))
                    mDynamicContent.Children.Clear();
                }
                catch (Exception)
                {
                }
              else
              {
                DynamicContainerBase dynamicContainer = mRootWindow.DynamicUserControls[selectedContentName];
                //  Se la collection di dynamicContainers non è vuota, visualizza il selectedItem
                if (mDynamicContent.Children.Count == 0
                    || dynamicContainer == null
                    || mDynamicContent.Children[0] != dynamicContainer)
                  SelectDynamicContent(selectedContentName);
              }
            }, mRootWindow.CancellationToken);
    }

    #region Dispose

    /// <summary>
    /// DynamicContainerHelper dispose IDisposable inplementation
    /// </summary>
    public void Dispose()
    {
      if (mHideContentTimer != null)
      {
        mHideContentTimer.Stop();
        mHideContentTimer.Dispose();
      }
      mHideContentTimer = null;
      if (mUIManager.DynamicContainers != null && mUIManager.DynamicContainers.Count > 0)
      {
        foreach (var item in mUIManager.DynamicContainers)
        {
          if (item is INotifyPropertyChanged ntfItem)
            ntfItem.PropertyChanged -= newItem_PropertyChanged;
        }
      }
      if (mUIManager.DynamicContainers != null)
        mUIManager.DynamicContainers.HiddenContainers.ListChanged -= HiddenContainers_ListChanged;
      mUIManager = null;
      mFixedContent = null;
      if (mDynamicList != null)
      {
        // Clearing ItemsSource releases the list's hold on the containers.
        mDynamicList.ItemsSource = null;
        mDynamicList = null;
      }
      mDynamicContent = null;
      mRootWindow = null;
      BindingActionDelegate = null;
    }

    /// <summary>
    /// Dispose a Dynamic container with windowsutility disposeroutine.
    /// Call back the routine that hook all IDisposable Children and dispose it
    /// </summary>
    /// <param name="container">Dynamic container to dispose</param>
    public void DisposeDynamicContainer(DynamicContainerBase container)
    {
      container.Loaded -= dynamicContainer_DynamicContentLoaded;
      WindowUtility.RecursiveActionOnChildren(container, WindowUtility.DisposeActionRoutine, null);
      DynamicContentItem containerModel;
      if (mUIManager != null && mUIManager.DynamicContainers != null)
      {
        // The model is found by reference to the container's Definition.
        containerModel = mUIManager.DynamicContainers.FirstOrDefault(a => a == container.Definition);
        if (containerModel != null)
          if (containerModel is INotifyPropertyChanged ntfItem)
            ntfItem.PropertyChanged -= newItem_PropertyChanged;
      }
      if (container is IDisposable disposableDynamicContainer)
        disposableDynamicContainer.Dispose();
    }
    #endregion
  }
}
