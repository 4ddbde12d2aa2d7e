using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Threading;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.WPF.Core;
using Pellarex.EstroAF.WPF.Windows;
using System.Diagnostics;

namespace Pellarex.EstroAF.WPF
{
    /// <summary>
    /// Base class for any Window in the WPF app
    /// </summary>
    public abstract partial class ItemWindowBase : WindowBase, IWeakEventListener, IScriptEditorHost
    {
        /// <summary>
        /// Performs databinding on each element beloging to the window, including the window itself
        /// </summary>
        /// <param name="entity">The entity instance representing the data for the binding</param>
        protected virtual void ReBind(AbstractBindableEntity entity)
        {
            Log.TracePerformance(TracePerformanceType.Start, TracePerformanceCategory.Window, "ReBind");

            // A null entity returns before queuing is turned on, so the code queue is left as it
            // was.
            if (entity == null)
                return;

            // When CanRemoveErrorMessage is false, the current messages survive this single rebind
            // and the flag is set back to true, so the next rebind clears them again.
            if(CanRemoveErrorMessage)
            {
                ResetControlsErrorMessage(); // clean any object with OnError definition
                ClearUserMessages();
            }
            else
            {
                CanRemoveErrorMessage = true;
            }

            //begin a single data update
            mCodeQueueManager.Queuing = true;
            
            // Queuing stays on from here until the Background dispatch below runs, so every data
            // change made while the entity is being set and bound waits in the queue.
            ThreadPoolHelper.QueueUserWorkItem(delegate(object x)
            {
                try
                {
                    Trace.WriteLine("rebind " + DateTime.Now.ToString("o"));
                    mUIManager.SetEntityAsync(entity, delegate ()
                    {
                        // Once the window is disposed, no UI work is scheduled for this rebind,
                        // and the End trace is not written.
                        if (mCTS.Token.IsCancellationRequested)
                            return;

                        DispatcherExt.SafeBeginInvoke(Dispatcher, new Action(delegate ()
                        {
                            try
                            {
                                // ReadTooltip
                                if (TooltipList == null)
                                    TooltipList = WindowUtility.ReadTooltipList(mMenuItemConfig);

                                /// Binding sul contenitore
                                /// Solo la prima volta
                                if (!mIsBindingInitialized && entity != null)
                                {
                                    var messageList = new MessageList();
                                    // The manager becomes the main container's DataContext only
                                    // for auto entities, and only if no DataContext has been set
                                    // yet.
                                    if (IsAutoEntity && mMainContainer.DataContext == null)
                                        mMainContainer.DataContext = mUIManager; //alternativa a settare DataContext in XAML?
                                    //perform binding on this window first time only
                                    WindowUtility.RecursiveActionOnChildren(this, mBindingActionDelegate, new object[] { entity, messageList, UIManager, mSettings, TooltipList, this });

                                    // bind on UserControl Defined for the Window
                                    var dynContainer = mUIManager.DynamicContainers;
                                    if (mDynamicUserControls.Count > 0 && dynContainer.SelectedItem != null)
                                    {
                                        var selectedDyn = dynContainer.SelectedItem;
                                        var dynControl = mDynamicUserControls[selectedDyn.Name];
                                        if (dynControl != null)
                                        {
                                            ((Panel)dynControl.Content).DataContext = mUIManager;
                                            WindowUtility.RecursiveActionOnChildren(dynControl, mBindingActionDelegate, new object[] { entity, messageList, UIManager, mSettings, TooltipList, this });
                                            // Only the selected container is marked as loaded
                                            // here. The others in the next loop are already loaded
                                            // and only get their binding flag set.
                                            selectedDyn.IsLoaded = true;
                                            selectedDyn.IsDataBindingInitialized = true;
                                            OnDynamicContentLoaded(selectedDyn);
                                        }
                                    }

                                    // solo se è stata già caricata e non è quella selezionata
                                    foreach (DynamicContentItem dyn in mUIManager.DynamicContainers.Where(a => a.IsLoaded && a != mUIManager.DynamicContainers.SelectedItem))
                                    {
                                        var dynControl = mDynamicUserControls[dyn.Name];
                                        if (dynControl != null)
                                        {
                                            ((Panel)dynControl.Content).DataContext = mUIManager;
                                            WindowUtility.RecursiveActionOnChildren(dynControl, mBindingActionDelegate, new object[] { entity, messageList, UIManager, mSettings, TooltipList, this });
                                            dyn.IsDataBindingInitialized = true;
                                        }
                                    }

                                    // ACCORDIONS
                                    if (mAccordionItemList.Count > 0)
                                    {
                                        foreach (ESAccordionItem accordionItem in mAccordionItemList)
                                        {
                                            var dynControl = ((ContentControl)accordionItem).Content as DynamicContainerBase;

                                            ((Panel)dynControl.Content).DataContext = mUIManager;
                                            WindowUtility.RecursiveActionOnChildren(dynControl, mBindingActionDelegate, new object[] { entity, messageList, UIManager, mSettings, TooltipList, this });
                                            accordionItem.DynamicInfo.IsLoaded = true;
                                            OnDynamicContentLoaded(accordionItem.DynamicInfo);
                                        }
                                    }

                                    // Bind on User Control embedded using a mouse command
                                    if (mFixedUserControls.Count > 0)
                                    {
                                        foreach (KeyValuePair<string, DynamicContainerBase> kvp in mFixedUserControls)
                                        {
                                            DynamicContainerBase dynControl = kvp.Value;
                                            ((Panel)dynControl.Content).DataContext = mUIManager;
                                            WindowUtility.RecursiveActionOnChildren(dynControl, mBindingActionDelegate, new object[] { entity, messageList, UIManager, mSettings, TooltipList, this });
                                            OnDynamicContentLoaded(dynControl.Definition as DynamicContentItem);
                                        }
                                    }

                                    // The DataContext is set on the header user control's panel,
                                    // but the binding walk runs over the whole header content.
                                    if (mHeaderContent != null && HeaderUserDynamicControl != null)
                                    {
                                        var dynControl = (DynamicContainerBase)HeaderUserDynamicControl;
                                        ((Panel)dynControl.Content).DataContext = mUIManager;
                                        WindowUtility.RecursiveActionOnChildren(mHeaderContent, mBindingActionDelegate, new object[] { entity, messageList, UIManager, mSettings, TooltipList, this });
                                    }

                                    // Bind Widgets
                                    if (mWidgetList != null && mWidgetList.Items.Count > 0)
                                        WindowUtility.CheckWidgetDefinitions(mWidgetList.Items.OfType<IWidget>(), UIManager, messageList);

                                    // The flag is set before errors are reported, so a binding
                                    // error is shown once and the first-time binding is not
                                    // attempted again on later rebinds.
                                    mIsBindingInitialized = true;

                                    if (messageList.HasErrors)
                                        ShowUserMessage(new TextItem("Errore in binding", -1), messageList);
                                }

                                // Focus is reset on every rebind, not only on the first one.
                                FocusFirstElement(false, IsEditable());

                                // The queue is released at Background priority, which runs after
                                // the Input and data-binding work already queued, so postbacks
                                // raised by this rebind's bindings are still queued rather than
                                // executed.
                                DispatcherExt.SafeBeginInvoke(Dispatcher, new Action(delegate ()
                                {
                                    // sblocco la coda dopo il rebind. altrimenti poi incolonna le postback della rebind
                                    if (mCodeQueueManager != null)
                                        mCodeQueueManager.Queuing = false;
                                })
                                , DispatcherPriority.Background, mCTS.Token);

                                // This clears mReadFromTemplateOnFirstRender, so any later error
                                // goes straight to the exception display instead of offering a
                                // retry on the base template.
                                OnReBindCompleted();

                            }
                            catch (Exception ex)
                            {
                                // Errors raised on the UI thread are shown in an external window,
                                // while errors from setting the entity go through OnReBindError.
                                if (mCodeQueueManager != null)
                                    mCodeQueueManager.Queuing = false;
                                ShowExceptionInExternalWindow(ex);
                            }
                        })
                        , DispatcherPriority.Input, mCTS.Token);

                        // The End trace is written once the UI work has been posted, not after it
                        // has run.
                        Log.TracePerformance(TracePerformanceType.Stop, TracePerformanceCategory.Window, "ReBind");
                    });
                }
                catch (Exception ex)
                {
                    // Records whether the rebind failed before the window template was applied,
                    // for example when the window grid does not exist yet.
                    ex.AddInfo("BeforeApplyTemplate", mWindowGrid == null ? "y" : "n");
                    if (mCodeQueueManager != null)
                        mCodeQueueManager.Queuing = false;
                    OnReBindError(ex);
                }
            }, mCTS.Token, null);
        }
        
        internal virtual void OnReBindCompleted()
        {
            mReadFromTemplateOnFirstRender = false;
        }

        internal virtual void OnReBindError(Exception ex)
        {
            ShowUserMessage(ex);
        }

        /// <summary>
        /// A retry on the base template is offered only while the first render still reads from the
        /// template. Otherwise the exception is passed straight to the delegate.
        /// </summary>
        internal void RetryOnBaseTemplate(Exception ex, Action<Exception> showExceptionDelegate)
        {
            DispatcherExt.SafeInvoke(Dispatcher, delegate ()
            {
                if (mReadFromTemplateOnFirstRender) //first exception is readfromTemplate
                {
                    ShowUserMessage(new TextItem("Il modello di default ha generato un errore, si consiglia di proseguire usando il modello Base.\r\nVuoi procedere?", -1),
                        UserMessageButton.YesNo,
                        delegate (UserMessageResult r)
                        {
                            if (r == UserMessageResult.Yes)
                            {
                                ReadEntityAsync(delegate (AbstractBindableEntity entity)
                                {
                                    mReadFromTemplateOnFirstRender = false;

                                    // A rebind happens only when the re-read entity differs from
                                    // the current one. The ribbon is re-enabled either way.
                                    if (mUIManager != null && entity != mUIManager.Entity)
                                        ReBind(entity);

                                    DispatcherExt.SafeInvoke(Dispatcher, delegate ()
                                    {
                                        if (mMainRibbon != null)
                                            mMainRibbon.IsEnabled = true;
                                    }
                                    , CancellationToken);
                                });
                            }
                            else
                            {
                                // Every answer clears the flag, so the retry prompt is shown at
                                // most once for each first render.
                                mReadFromTemplateOnFirstRender = false;
                                showExceptionDelegate(ex);
                            }
                        }, delegate (Exception ex1)
                        {
                            mReadFromTemplateOnFirstRender = false;
                            showExceptionDelegate(ex1);
                        });
                }
                else
                {
                    showExceptionDelegate(ex);
                }
            }
            , CancellationToken);
        }

        /// <summary>
        /// Passed to FocusFirstElement after each rebind; overrides return false for read-only
        /// windows.
        /// </summary>
        protected virtual bool IsEditable()
        {
            return true;
        }

        protected virtual void OnDynamicContentLoaded(DynamicContentItem dyn)
        {

        }

        internal void RaiseDynamicContentLoaded(DynamicContentItem dyn)
        {
            OnDynamicContentLoaded(dyn);
        }

        internal virtual void OnLoadingBeforeBindDynamicContent(DynamicContainerBase dynamicControl)
        {

        }

        /// <summary>
        /// Dispose any relevant resource allocated in order to reduce memory leak and other issues
        /// </summary>
        protected override void Dispose()
        {
            // Cancel first, so any pending rebind, action or dispatcher callback sees the
            // cancelled token and stops before it can touch the fields nulled below.
            mCTS.Cancel();

            //if the following code is not run it will cause a memory leak
            this.RemoveHandler(WindowTitleBar.WidgetPanelVisibilityChangedEvent, new RoutedEventHandler(Window_WidgetPanelVisibilityChanged));

            // in chiusura forzata di finestre aperte ( es.Estro12 errore 102 )
            if (IsChildWindowVisible)
            {
                // A modal child left open under the mask would otherwise stay alive after the
                // window closes.
                ForceCloseModal();
            }

            if (mUIManager != null)
            {
                // Notifications are turned off before the handlers are detached, so no change
                // events fire during teardown.
                mUIManager.EnableNotification = false;
                UIManager.ClientParam = null;

                UIManager.PropertyChanged -= UIManager_PropertyChanged;
                EventHelper.RemoveAllEventHandlers(UIManager.Entity);
            }

            // clear reference to service client ( to avoid problems in exceptions in service client )
            ajf = null;

            //remove command events
            foreach (CommandBinding commmandBinding in CommandBindings)
            {
                // All three handlers are removed from every binding before the collection is
                // cleared, so no binding keeps this window reachable.
                commmandBinding.Executed -= CommandExecuted;
                commmandBinding.CanExecute -= CommandCanExecute;
                commmandBinding.CanExecute -= ShortCutCommandCanExecute;
            }

            CommandBindings.Clear();

            if(mCodeQueueManager != null)
                ((IDisposable)mCodeQueueManager).Dispose();

            mCodeQueueManager = null;

            //-- remove main events
            Initialized -= WindowBase_Initialized;
            Closing -= WindowBase_Closing;
            ContentRendered -= WindowBase_ContentRendered;
            mFilterCommandTimer.Elapsed -= mFilterCommandTimer_Elapsed;

            if (mHelpWindow != null)
            {
                mHelpWindow.Closing -= mHelpWindow_Closing;
                mHelpWindow.Close();
                ((IDisposable)mHelpWindow).Dispose();
                mHelpWindow = null;
            }

            // general control disposal loop
            WindowUtility.RecursiveActionOnChildren(this, WindowUtility.DisposeActionRoutine);

            // disposing of the dynamic containers
            if (mDynamicUserControls?.Count > 0)
            {
                // mUIManager is still set here because it is only nulled further down; this
                // disposal must stay above that point. Dynamic containers are disposed only when
                // the manager has a selected container.
                var dynContainer = mUIManager.DynamicContainers;
                if (dynContainer != null && dynContainer.SelectedItem != null)
                {
                    foreach (var dynControl in mDynamicUserControls.Values)
                    {
                        if (dynControl != null)
                            mDynamicContainerHelper.DisposeDynamicContainer(dynControl);
                    }
                }
            }

            // and for fixed containers
            if (mFixedUserControls?.Count > 0 && mDynamicContainerHelper != null)
            {
                foreach (var dynControl in mFixedUserControls.Values)
                {
                    if (dynControl != null)
                        mDynamicContainerHelper.DisposeDynamicContainer(dynControl);
                }
            }

            // disposing of header dynamic container
            if (HeaderUserDynamicControl != null)
                mDynamicContainerHelper.DisposeDynamicContainer(HeaderUserDynamicControl);
            // The header container is disposed through the helper, so this must stay before the
            // helper itself is disposed and nulled.
            HeaderUserDynamicControl = null;

            if (mDynamicContainerHelper != null)
                mDynamicContainerHelper.Dispose();
            mDynamicContainerHelper = null;

            if (mAccordionItemList?.Count > 0)
            {
                // disposing of all items of all accordions
                foreach (var accordionItem in mAccordionItemList)
                {
                    var userControl = ((ContentControl)accordionItem).Content as DynamicContainerBase;
                    // i contenitori dinamici sono già stati distrutti (solo quando viene fatto Choice?), 
                    // inoltre il loro contenuto include gli item degli accordion e viene ciclato due volte e può dare un null Refrence errore
                    if (!mDynamicUserControls.Values.Contains(userControl))
                    {
                        WindowUtility.RecursiveActionOnChildren(userControl, WindowUtility.DisposeActionRoutine);
                    }
                }

                // lista degli accordion da eliminare
                List<ESAccordion> accordionList = mAccordionItemList.Select(x => x.Accordion).Distinct().ToList();
                if (accordionList.Count() > 0)
                { 
                    // disposing of all accordions
                    foreach (var ac in accordionList)
                    {
                        if (ac != null)
                            ac.Dispose();
                    }
                }
            }

            // ScriptConsole ( ambigua con altre dichiarazioni di Dispose di altre variabili. fortunatamente è usata da una sola parte )
            mScriptConsole?.Dispose();
            mScriptConsole = null;

            // other general cleanup
            mDynamicUserControls?.Clear();
            mDynamicUserControls = null;
            mAccordionItemList?.Clear();
            mAccordionItemList = null;
            mFixedUserControls?.Clear();
            mFixedUserControls = null;

            if (this.FormatInfoList != null)
                this.FormatInfoList.Clear();
            FormatInfoList = null;

            if (mWindowShortcutList != null)
            {
                mWindowShortcutList.Clear();
                mWindowShortcutList = null;
            }
            
            if (mDynamicContainerList != null)
                mDynamicContainerList.Dispose();
            mDynamicContainerList = null;

            if (mWidgetList != null)
            {
                foreach (IWidget w in mWidgetList.Items.OfType<IWidget>())
                { 
                    w.Dispose();
                }
                mWidgetList.Dispose();
                mWidgetList.ItemsSource = null;
                mWidgetList = null;
            }

            // Clear UIManager asynchronously
            if (mUIManager != null)
            {
                // Detach the completion hook before the manager is disposed on another thread, so
                // it cannot call back into this closing window.
                mUIManager.ForceAllowActionCompleted = null;
                // The manager is passed as the work item state because the field is nulled right
                // after queuing, before the worker runs.
                ThreadPoolHelper.QueueUserWorkItem(delegate (object x)
                {
                    ((IDisposable)x).Dispose();
                }, mUIManager);
            }

            mUIManager = null;
            
            Resources.Clear();
            Resources = null;
            if (mDynamicContent != null)
                mDynamicContent.Children.Clear();

            if (mContentGrid != null)
                mContentGrid.Children.Clear();

            if (mTemplatePopup != null)
            {
                mTemplatePopup.Dispose();
            }
            mTemplatePopup = null;

            Ribbon estroRibbon = mMainRibbon as Ribbon;
            if (estroRibbon != null)
            {
                estroRibbon.InitializeApplicationMenuItem -= estroRibbon_InitializeApplicationMenuItem;
                estroRibbon.ApplicationMenuPanel = null;
            }

            DisposeRowDetailInfo();

            // The base class is disposed last, after everything this class owns has been released.
            base.Dispose();
        }


        protected void DisposeRowDetailInfo()
        {
            if (mRowDetailInfo != null)
            {
                if (mRowDetailInfo.DetailUserControl != null)
                {
                    // The Loaded and Unloaded handlers are removed before the row detail is
                    // disposed. The field is nulled even when it was already null.
                    mRowDetailInfo.DetailUserControl.Loaded -= DetailContainer_Loaded;
                    mRowDetailInfo.DetailUserControl.Unloaded -= DetailContainer_Unloaded;
                }
                mRowDetailInfo.Dispose();
            }
            mRowDetailInfo = null;
        }

        // Chiude una finestra modale sotterrata nel gird dall'effetto di mask
        void ForceCloseModal()
        {
            Grid window = GetWindowMainGrid();
            if (window != null)
            {
                // The modal is found by searching the main grid's visual tree. If no container is
                // found, nothing happens.
                ChildWindowContainer childWindowContainer =
                WpfUtility.FindVisualChild<ChildWindowContainer>(window);
                if (childWindowContainer != null)
                    childWindowContainer.Abort();
            }
        }
        /// <summary>
        /// Handle window resize
        /// </summary>
        /// <param name="sizeInfo">Information about the resize event</param>
        protected override void OnRenderSizeChanged(SizeChangedInfo sizeInfo)
        {
            base.OnRenderSizeChanged(sizeInfo);
        }

        /// <summary>
        /// Return a casted entity
        /// </summary>
        /// <typeparam name="T">AbstractBindabaleEntity-derived type</typeparam>
        /// <returns>Casted entity</returns>
        public T GetEntity<T>() where T : AbstractBindableEntity
        {
            // The hard cast throws if the entity is not a T. A null entity is returned as null.
            if (UIManager != null)
                return (T)UIManager.Entity;

            return null;
        }

        /// <summary>
        /// A virtual property to return the Entity type that this window have to manage
        /// </summary>
        protected virtual Type EntityType { get { return typeof(AbstractBindableEntity); } }


        /// <summary>
        /// When overridden, allows you to handle actions before the command is executed 
        /// (insert, edit, save, delete, copy, etc)
        /// </summary>
        /// <param name="action">The string representing the action.</param>
        /// <returns>A messageList object, containing, if there are some, warnings and errors.</returns>
        protected virtual MessageList OnBeforeAction(string action)
        {
            // An empty list means there are no objections, so the action goes ahead.
            return new MessageList();
        }

        /// <summary>
        /// When overriden, allows you to handle actions after the command has been fully executed.
        /// (insert, edit, save, delete, copy, etc)
        /// </summary>
        /// <param name="action">The string representing the action.</param>
        protected virtual void OnAction(string action)
        {
        }

        protected virtual void OnAfterAction(string action)
        {
        }

        /// <summary>
        /// A wrapper for the ActionAsync method, declared in the UIManager object. You can use this method
        /// to perform any action over a WPF Window ( insert, edit, save, delete, copy, etc) and also
        /// if you need to do something after the action has been performed.
        /// </summary>
        /// <param name="action">A string representing the action</param>
        /// <param name="callback">A delegate which will invoked after action has been performed</param>
        public void ExecuteActionAsync(string action, Action callback)
        {
            // The matching End trace is written only when the action completes without errors and
            // the window is still open.
            Log.TracePerformance(TracePerformanceType.Start, TracePerformanceCategory.Window, action);

            // Validation commands run only when the current control validates. If it does not,
            // nothing is executed and the callback is never invoked.
            if (mValidationCommands.Contains(action))
            {
                ResetControlsErrorMessage();
                ClearUserMessages();
                // Wait for databinding while pressing buttons with key (binding doesn't wait)
                try
                {
                    WindowUtility.ValidateCurrentControl(this, delegate (bool valid)
                                                            {
                                                                // Salva solo se è valido altrimenti il focus andrà sull'elemento
                                                                if (valid)
                                                                {
                                                                    // IUIManager interface has a method that permits to wait while a data changed event is fired
                                                                    // this method simply checks a counter which is incremented when a data changed event is fired 
                                                                    // and return from this method in that case, else returns immediately.
                                                                    // AbstractUIManager.WaitForPendingDataChanged() has a delegate as last parameter which will be executed
                                                                    // when no post back is executed. This will permit to execute ExecuteActionAync after Action cmd was not committed.
                                                                    mUIManager.WaitForPendingDataChanged(delegate ()
                                                                    {
                                                                        // The callback is wrapped so that a null callback is
                                                                        // tolerated on this path as well.
                                                                        ExecuteActionAsyncCore(action, delegate ()
                                                                        {
                                                                            callback?.Invoke();
                                                                        });
                                                                    });
                                                                }
                                                            });
                }
                catch (Exception ex)
                {
                    ShowUserMessage(ex, delegate () { });
                }
            }
            else
            {
                // Cancel and Clean discard the pending edit on the focused control before the
                // action runs, so that edit is not pushed into the entity.
                if (action == "Cancel" || action == "Clean")
                    WindowUtility.RejectChangesOnCurrentControl();

                ExecuteActionAsyncCore(action, callback);
            }
        }


        /// <summary>
        /// A wrapper for the ActionOnGridRowAsync method, declared in the UIManager object. You can use this method
        /// to perform any action over a WPF Window ( insert, edit, save, delete, copy, etc) and also
        /// if you need to do something after the action has been performed.
        /// </summary>
        /// <param name="action">A string representing the action</param>
        /// <param name="rowItem">A grid row to apply the action</param>
        /// <param name="callback">A delegate which will invoked after action has been performed</param>
        public void ExecuteActionOnGridRowAsync(string action, object rowItem, Action callback)
        {
            Log.TracePerformance(TracePerformanceType.Start, TracePerformanceCategory.Window, action);

            // Same flow as ExecuteActionAsync, but the before and after steps receive the grid
            // row.
            if(mValidationCommands.Contains(action))
            {
                ResetControlsErrorMessage();
                ClearUserMessages();
                // Wait for databinding while pressing buttons with key (binding doesn't wait)
                try
                {
                    WindowUtility.ValidateCurrentControl(this, delegate (bool valid)
                                                            {
                                                                // Salva solo se è valido altrimenti il focus andrà sull'elemento
                                                                if (valid)
                                                                {
                                                                    // IUIManager interface has a method that permits to wait while a data changed event is fired
                                                                    // this method simply checks a counter which is incremented when a data changed event is fired 
                                                                    // and return from this method in that case, else returns immediately.
                                                                    // AbstractUIManager.WaitForPendingDataChanged() has a delegate as last parameter which will be executed
                                                                    // when no post back is executed. This will permit to execute ExecuteActionAync after Action cmd was not committed.
                                                                    mUIManager.WaitForPendingDataChanged(delegate ()
                                                                    {
                                                                        ExecuteActionOnGridRowAsyncCore(action, rowItem, callback);
                                                                    });
                                                                }
                                                            });
                }
                catch (Exception ex)
                {
                    ShowUserMessage(ex, delegate () { });
                }
            }
            else
            {
                if(action == "Cancel" || action == "Clean")
                    WindowUtility.RejectChangesOnCurrentControl();

                ExecuteActionOnGridRowAsyncCore(action, rowItem, callback);
            }
        }


        private void ExecuteActionAsyncCore(string action, Action callback)
        {
            ExecuteBeforeActionOnManagerAsync(action, delegate (MessageList messageList)
            {
                //validation
                // I MessageItem così aggiunti saranno mostrati e la chiamata all'azione della UIManager non avverrà
                if (messageList.IsEmpty == false)
                {
                    ShowUserMessage(new TextItem("Non è possibile continuare", 9), messageList); 
                    return;
                }
                // Reset before each action, so only an error recorded during this action
                // suppresses the after-action step and the callback.
                mErrorOccured = false; // qualunque sia l'esito genero questa variabile di stato per verificare se si è stato un errore sull'esecuzione del comando

                try
                {
                    ExecuteActionOnManagerAsync(action, delegate ()
                    {
                        if(!mErrorOccured)  // se c'è stato un errore non rispondo. saldo andare in busy e di ritornare il windowbase
                        {
                            if(!mCTS.Token.IsCancellationRequested)
                            { 
                                ExecuteAfterActionOnManagerAsync(action, delegate ()
                                {
                                    Log.TracePerformance(TracePerformanceType.Stop, TracePerformanceCategory.Window, action);
                                    
                                    if (callback != null)
                                        callback();
                                });
                            }
                        }
                    });
                }
                catch (Exception ex)
                {
                    ShowUserMessage(ex, delegate () { });
                }
            });
        }


        private void ExecuteActionOnGridRowAsyncCore(string action, object rowItem, Action callback)
        {
            ExecuteBeforeActionOnGridRowOnManagerAsync(action, rowItem, delegate (MessageList messageList)
            {
                //validation
                if (!messageList.IsEmpty)
                {
                    ShowUserMessage(new TextItem("Non è possibile continuare", 9), messageList);
                    return;
                }

                mErrorOccured = false;

                try
                {
                    // The main step is the same as for a window action; only the before and after
                    // steps are specific to the grid row.
                    ExecuteActionOnManagerAsync(action, delegate ()
                    {
                        if (!mErrorOccured)
                        {
                            if (!mCTS.Token.IsCancellationRequested)
                            {
                                ExecuteAfterActionOnGridRowOnManagerAsync(action, rowItem, delegate ()
                                {
                                    Log.TracePerformance(TracePerformanceType.Stop, TracePerformanceCategory.Window, action);

                                    if (callback != null)
                                        callback();
                                });
                            }
                        }
                    });
                }
                catch (Exception ex)
                {
                    ShowUserMessage(ex, delegate () { });
                }
            });
        }
        
        // Handle UI Commands
        // Only the Command executed events and command can execute event are handled globally
        // According with MVC pattern we have to move the logic present in the event into the controller ( IUIManager )
        // and simple call IMVCRefreshable.Refresh to notify the view (this class) that we want the view to be updated
        // So we need to define, on our framework, a callback that must be executed after Refreshable method has been checked out 
        // on IUIManager to permit to rebind
        protected void CommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            string action = null;
            // A null event args means the call comes from code rather than a command, and is
            // treated as SelectTemplate.
            if (e == null)
                action = "SelectTemplate";
            else
                action = RibbonHelper.GetActionFromCommand(e.Command);

            // The action is resolved first, but while mFilterCommand is set every further command
            // is dropped. The flag and its timer are set only by a command that gets through.
            if (mFilterCommand)
            return;

            mFilterCommandTimer.Start();
            mFilterCommand = true;
                
            ExecuteActionAsync(action, delegate () { });
        }

        /// <summary>
        /// Handle CommandCanExecute event on WPF Commands
        /// With this method we can control the state of a command
        /// There is an "Action" variable for all commands (WPF Commands)
        /// where we can assign an action, defined in the IUIManager object
        /// </summary>
        /// <param name="sender">The object that raised the event</param>
        /// <param name="e">CanExecute event args</param>
        protected void CommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            try
            {
                //actions related controls
                if (mUIManager == null || mCTS.IsCancellationRequested)
                {
                    e.CanExecute = false;
                    return;
                }

                string action = RibbonHelper.GetActionFromCommand(e.Command);

                //Workaraound to avoid spurius action on SelectionChanged
                e.CanExecute =  mActionToSkip != action && 
                                !IsChildWindowVisible &&
                                (mRowDetailInfo == null || !mRowDetailInfo.IsRowDetailOpened) && // se ho aperto il row detail allora non posso fare nulla
                                AllowAction(action) && 
                                mUIManager.AllowAction(action);
                // mActionToSkip is cleared after any CanExecute query, so it suppresses only the
                // very next evaluation, whichever action that query is about.
                mActionToSkip = null;
            }
            catch (Exception ex)
            {
                //disconnect from the application, also if it's in a loop
                foreach (var cb in CommandBindings)
                    (cb as CommandBinding).CanExecute -= CommandCanExecute;

                ShowUserMessage(ex, delegate () { });

                e.CanExecute = false;
            }
        }
        
        internal bool OnCanExecuteAction(string action)
        {
            // Only the window and manager permissions are checked here. The skip, child-window and
            // row-detail checks in CommandCanExecute are left out, and mUIManager is assumed to be
            // set.
            return AllowAction(action) && mUIManager.AllowAction(action);
        }

        // ---------------------------------------------------
        // ExecuteAction
        // ---------------------------------------------------
        // These methods control the insert, edit, delete, etc commands
        // on the main object ( IUIManager )
        // They simple declare a callback ( it is needed by the MVC design pattern )
        // then call the method Refresh ( declared in IMVCRefresable ), then we handle 
        // the binding operation on the callback

        protected virtual void ExecuteActionOnManagerAsync(string action, Action callback)
        {
            // The busy indicator is cleared when the manager reports completion, before the
            // OnAction hook and the callback run on the UI thread.
            SetBusyIndicator(-1);

			mUIManager.SafePost(
				delegate (object x)
				{
					try
					{
					((IUIManager)x).ActionAsync(action, delegate ()
					{
						UnsetBusyIndicator();
						EstroApplication.Current.UIAsyncOperation.SafePost(delegate (object b)
						{
							try
							{
								// OnAction runs before the callback, so overrides see the state as
								// it is after the action and before any follow-up from the caller.
								OnAction(action);
								callback();
							}
							catch (Exception ex1)
							{
								ShowUserMessage(ex1, delegate () { });
							}
						}, CancellationToken);
					});
					}
					catch (Exception ex)
					{
					    UnsetBusyIndicator();
					    ShowUserMessage(ex, delegate () { });
					}
				}, mUIManager, mCTS.Token);

        }

        private void ExecuteBeforeActionOnManagerAsync(string action, Action<MessageList> callback)
        {
            SetBusyIndicator(-1);

            //perform binding of the data entities in the window
            mUIManager.SafePost(
                delegate (object x)
                {
                    try
                    {
                    ((IUIManager)x).BeforeActionAsync(action, delegate (MessageList messageList)
                    {
                        UnsetBusyIndicator();
                        EstroApplication.Current.UIAsyncOperation.SafePost(
                            delegate (object b)
                            {
                                try
                                {
                                    // Messages from the window's own OnBeforeAction are merged
                                    // with the manager's, and together they decide whether the
                                    // action continues.
                                    messageList.AddRange(OnBeforeAction(action));
                                    callback(messageList);
                                }
                                catch (Exception ex1)
                                {
                                    ShowUserMessage(ex1, delegate () { });
                                }
                            }, CancellationToken);
                    });
                    }
                    catch (Exception ex)
                    {
                        UnsetBusyIndicator();
                        ShowUserMessage(ex, delegate () { });
                    }
                }, mUIManager, CancellationToken);
        }

        private void ExecuteBeforeActionOnGridRowOnManagerAsync(string action, object row, Action<MessageList> callback)
        {
            SetBusyIndicator(-1);

            //perform binding of the data entities in the window
            mUIManager.SafePost(
                delegate (object x)
                {
                    try
                    {
                    ((IUIManager)x).BeforeActionOnGridRowAsync(action, row, delegate (MessageList messageList)
                    {
                        UnsetBusyIndicator();
                        EstroApplication.Current.UIAsyncOperation.SafePost(
                            delegate (object b)
                            {
                                try
                                {
                                    messageList.AddRange(OnBeforeAction(action));
                                    callback(messageList);
                                }
                                catch (Exception ex1)
                                {
                                    ShowUserMessage(ex1, delegate () { });
                                }
                            }, CancellationToken);
                    });
                    }
                    catch (Exception ex)
                    {
                        UnsetBusyIndicator();
                        ShowUserMessage(ex, delegate () { });
                    }
                }, mUIManager, CancellationToken);
        }

        /// <summary>
        /// Unlike the before and main steps, the after step does not show the busy indicator.
        /// </summary>
        protected virtual void ExecuteAfterActionOnManagerAsync(string action, Action callback)
        {
            //perform binding of the data close to UI in the window
            mUIManager.SafePost(
                delegate (object x)
                {
                    try
                    {
                    ((IUIManager)x).AfterActionAsync(action, delegate ()
                    {
                        EstroApplication.Current.UIAsyncOperation.SafePost(
                            delegate (object b)
                            {
                                try
                                {
                                    OnAfterAction(action);
                                    callback();
                                }
                                catch (Exception ex1)
                                {
                                    ShowUserMessage(ex1, delegate () { });
                                }
                            }, CancellationToken);
                    });
                    }
                    catch (Exception ex)
                    {
                        ShowUserMessage(ex, delegate () { });
                    }
                }, mUIManager, mCTS.Token);
        }
    }
}
