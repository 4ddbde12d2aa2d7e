/*
 * Widget-level UI manager that serves as both the widget controller and a minimal IUIManager over
 * one AbstractWidgetEntity. Init creates a single-thread synchronization context on a pool thread,
 * and posted work and simulated data changes run through that context. Notifiers registered
 * through AddNotifier send their DataChanged events through RaiseDataChanged and DataChanged to
 * the OnDataChanged override. SetEntity swaps the entity, creates or re-targets the notifiers, and
 * raises a data-loaded pass that may post one simulated change. EnableWCF is switched on or off
 * around each override hook and is delegated to HostUIManager when one is set. Many IUIManager
 * members are empty or return fixed defaults.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.ComponentModel;
using System.Reflection;
using System.Xml.Linq;
using System.Globalization;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.CommandPattern;
using Pellarex.EstroAF.Factories;

namespace Pellarex.EstroAF
{
    public class UIWidgetManagerBase : AbstractUIManager, IUIWidgetController, IUIManager
    {
        #region Attributi

        /// <summary>
        /// Built lazily in CreateCommand from the CommandReceiver current at that moment and shared
        /// by every command created afterwards, so a receiver assigned later does not reach
        /// existing commands; cleared on Dispose.
        /// </summary>
        private UICommandInvoker mCommandInvoker = null;
        /// <summary>
        /// Cached by the ClientCommand getter so only one WidgetClientCommand exists per manager.
        /// </summary>
        private WidgetClientCommand mClientCommand = null;

        private FormatInfoList mFormatInfoList = null;

        private bool mIsDisposed = false;

        #endregion

        #region Proprieta'
        public AutoControlDescriptorStorage AutoControlDescriptors
        {
            get;
            set;
        }

        /// <summary>
        /// Created on first access through CreateCommand, which also builds the invoker, so
        /// CommandReceiver should be assigned before this is first read.
        /// </summary>
        public WidgetClientCommand ClientCommand
        {
            get
            {
                if (mClientCommand == null)
                    mClientCommand = CreateCommand<WidgetClientCommand>();
                return mClientCommand;
            }
        }

        public string Item
        {
            get
            {
                if (Config != null)
                    return Config.Name;
                return null;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never)] 
        public WidgetConfig Config { get; set; }

        public FormatInfoList FormatInfoList
        {
            get { return mFormatInfoList; }
        }
        #endregion

        #region Oggetti parametrizzati

        public AbstractWidgetEntity Entity
        {
            get { return mEntity; }
        }
        protected AbstractWidgetEntity mEntity;
        #endregion

        /// <summary>
        /// Reflects over the public properties of the runtime type, so subclasses get their
        /// descriptor properties filled: each property whose type implements IControlDescriptor
        /// receives a new instance built with non-public constructors allowed. Such properties need
        /// a setter, otherwise SetValue throws.
        /// </summary>
        public UIWidgetManagerBase()
        {
            PropertyInfo[] properties = GetType().GetProperties();
            foreach (var l_propeInfo in properties)
            {
                if (typeof(IControlDescriptor).IsAssignableFrom(l_propeInfo.PropertyType))
                {
                    var l_instance = Activator.CreateInstance(l_propeInfo.PropertyType, true);
                    l_propeInfo.SetValue(this, l_instance, null);
                }
            }
        }


        private bool mIsLoading = false;
        /// <summary>
        /// Raises the change notification only when the value actually changes; it is true while
        /// OnDataLoaded or OnAction runs.
        /// </summary>
        public bool IsLoading
        {
            get
            {
                return mIsLoading;
            }
            private set
            {
                if (mIsLoading != value)
                {
                    mIsLoading = value;
                    RaiseNotifyPropertyChanged("IsLoading");
                }
            }
        }

        /// <summary>
        /// Reads as suspended when no entity is set; the setter writes through to the entity, so an
        /// entity must be present before assigning.
        /// </summary>
        bool IUIWidgetController.IsSuspended
        {
            get
            {
                return Entity == null || Entity.IsSuspended;
            }
            set
            {
                if (Entity.IsSuspended != value)
                {
                    Entity.IsSuspended = value;
                    RaiseNotifyPropertyChanged("IsSuspended");
                }
            }
        }

        /// <summary>
        /// When false, Action does nothing and AllowAction returns false;
        /// IUIManager.EnableNotification reads and writes this same field.
        /// </summary>
        private bool mIsEnabled = true;
        bool IUIWidgetController.IsEnabled
        {
            get
            {
                return mIsEnabled;
            }
            set
            {
                if (mIsEnabled != value)
                {
                    mIsEnabled = value;
                    RaiseNotifyPropertyChanged("IsEnabled");
                }
            }
        }

        bool mIsRequestingData = false;
        public bool IsRequestingData
        {
            get { return mIsRequestingData; }
            set
            {
                if (mIsRequestingData != value)
                {
                    mIsRequestingData = value;
                    RaiseNotifyPropertyChanged("IsRequestingData");
                }
            }
        }

        int IUIWidgetController.UIThreadId { get; set; }


        #region Parametri per WCF

        /// <summary>
        /// Local fallback, used only while HostUIManager is null.
        /// </summary>
        private bool mEnableWCF = false;
        /// <summary>
        /// With a host manager the flag lives on the host, so every toggle in this class changes
        /// the host's state too.
        /// </summary>
        bool IUIWidgetController.EnableWCF
        {
            get
            {
                if (iThis.HostUIManager != null)
                    return iThis.HostUIManager.EnableWCF;
                return mEnableWCF;
            }
            set
            {
                if (iThis.HostUIManager == null)
                    mEnableWCF = value;
                else
                    iThis.HostUIManager.EnableWCF = value;
            }
        }

        /// <summary>
        /// Self-cast that gives the class access to its own explicit IUIWidgetController members.
        /// </summary>
        IUIWidgetController iThis
        {
            get { return this; }
        }

        IUIManager mHostUIManager = null;
        public IUIManager HostUIManager
        {
            get { return mHostUIManager; }
            set { mHostUIManager = value; }
        }

        bool IUIManager.SetEntityCriticalPath { get { return false; } }

        /// <summary>
        /// T must have a non-public instance constructor whose only parameter accepts the invoker;
        /// otherwise Activator throws.
        /// </summary>
        protected T CreateCommand<T>()
        {
            if (mCommandInvoker == null)
                mCommandInvoker = UICommandInvokerFactory.Create(((IUIWidgetController)this).CommandReceiver);

            return (T)Activator.CreateInstance(typeof(T), BindingFlags.NonPublic | BindingFlags.Instance, null,
                                                    new object[] { mCommandInvoker }, CultureInfo.CurrentCulture);
        }
        #endregion

        protected virtual void OnInit()
        {
        }



        #region Dati
        /// <summary>
        /// Order matters: IsLoading goes true, EnableWCF is switched off so OnDataLoaded runs
        /// without it, the entity is marked loaded only after the hook, then IsLoading returns to
        /// false.
        /// </summary>
        protected void DataLoaded()
        {
            IsLoading = true;

            iThis.EnableWCF = false;
            this.OnDataLoaded();

            Entity.IsLoaded = true;

            IsLoading = false;
        }

        protected virtual void OnDataLoaded()
        {
        }


        public virtual void OnCustomizeOverrideControls(List<OverrideControl> overrideControls)
        {
        }

        public virtual void OnCustomizeControlDescriptor(List<string> propertyPaths)
        {
        }

        /// <summary>
        /// Runs OnDataChanged with EnableWCF on and always switches it off in the finally block;
        /// any exception, including a failed IFieldAccessor cast, is shown to the user and not
        /// rethrown.
        /// </summary>
        private void DataChanged(DataChangedEventArgs e)
        {
            try
            {
                var l_entity = (IFieldAccessor)Entity;
                // For string properties a move between null and empty is not a real change; for
                // example old null and new "" returns early, so OnDataChanged is not called.
                if (ReflectionHelper.GetProperty(Entity.GetType(), e.Property).PropertyType == typeof(string))
                {
                    string l_oldValue = (string)e.OldValue;
                    string l_newValue = l_entity.Property<string>(e.Property);
                    if (string.IsNullOrEmpty(l_oldValue) && string.IsNullOrEmpty(l_newValue))
                        return;
                }

                iThis.EnableWCF = true;
                this.OnDataChanged(e);
            }
            catch (Exception ex)
            {
                ClientCommand.ShowUserMessage(ex);
            }
            finally
            {
                iThis.EnableWCF = false;
            }
        }

        protected virtual void OnDataChanged(DataChangedEventArgs e) { }

        /// <summary>
        /// Tears down in order: drops the pending after-data-changed callback, destroys notifiers,
        /// detaches handlers from this and the entity, and disposes the client command, creating
        /// one first if none was ever built. It then releases references and calls the base. It
        /// does not set mIsDisposed; only IDisposable.Dispose does.
        /// </summary>
        public virtual void Dispose()
        {
            iUIManager.AllDataChangedCompeted = null;
            DestroyNotifiers();
            this.RemoveAllEventHandlers();
            mEntity.RemoveAllEventHandlers();
            ((IDisposable)this.ClientCommand).Dispose();

            mCommandInvoker = null;
            mCommandReceiver = null;
            mHostUIManager = null;

            base.Dispose();
        }
        #endregion

        #region IUIWigdetController

        private IUICommandReceiver mCommandReceiver = null;
        
        IUICommandReceiver IUIWidgetController.CommandReceiver
        {
            get { return mCommandReceiver; }
            set { mCommandReceiver = value; }
        }

        void IUIWidgetController.SetFormatInfoList(FormatInfoList list)
        {
            mFormatInfoList = list;
        }

        /// <summary>
        /// Blocks until the pool thread has assigned the synchronization context, so the field is
        /// set when Init returns. Init must run before SafePost, SimulateDataChangedOnWidget or
        /// IsDataChangedCompleted, all of which use that context.
        /// </summary>
        void IUIWidgetController.Init()
        {
            using (var l_contextCreated = new ManualResetEvent(false))
            {
                ThreadPoolHelper.QueueUserWorkItem((o) =>
                {
                    mDataChangedSynchronizationContext = new SingleThreadSynchronizationContext();
                    l_contextCreated.Set();
                }, null);
                l_contextCreated.WaitOne();
            }
            iThis.EnableWCF = false;
            this.OnInit();
        }

        /// <summary>
        /// Once mIsDisposed is set, notifier events are dropped here.
        /// </summary>
        void IUIWidgetController.RaiseDataChanged(DataChangedEventArgs e)
        {
            if (mIsDisposed)
                return;

            DataChanged(e);
        }

        /// <summary>
        /// A data-change simulation follows only when the entity is present and not suspended,
        /// since IsSuspended reads true without an entity.
        /// </summary>
        void IUIWidgetController.RaiseDataLoaded()
        {
            if (mIsDisposed)
                return;

            DataLoaded();
            if (iThis.IsSuspended == false)
            {
                iThis.SimulateDataChangedOnWidget();
            }

        }

        /// <summary>
        /// Posts a synthetic change only when every mandatory property link holds a non-default
        /// value, and even then only for the first such link.
        /// </summary>
        void IUIWidgetController.SimulateDataChangedOnWidget()
        {
            if (Config == null || mIsDisposed)
                return;

            var l_requireLinks = Config.PropertyLinks.Where(a => a.IsMandatory).ToList();
            if (l_requireLinks.Count > 0)
            {
                // Each value is evaluated by property path on this controller, and its
                // PropertyInfo is looked up on the controller's runtime type, not on the entity.
                var l_linkDefinitions = l_requireLinks.Select(a => new { Definition = a, Value = ReflectionHelper.EvaluatePropertyPath<object>(iThis, a.WidgetProperty), PropertyInfo = ReflectionHelper.GetProperty(GetType(), a.WidgetProperty) }).ToList();

                // Enums are value types already, so the IsEnum test adds nothing beyond
                // IsValueType.
                Func<Type, bool> isValueTypeOrString = (type) => type.IsValueType || type.IsEnum || type == typeof(string);

                // Value types and strings count as set when their string form differs from the
                // default's, so an int 0 matches "0" and is unset while 5 is set; a null or empty
                // string gives "" both ways and is unset. Reference types count as set when
                // non-null.
                if (l_linkDefinitions.Where(a => isValueTypeOrString(a.PropertyInfo.PropertyType) ?
                                                    Convert.ToString(a.Value) != Convert.ToString(DBHelper.GetDefaultValue(a.PropertyInfo.PropertyType)) :
                                                    a.Value != null).Count() == l_requireLinks.Count)
                {
                    var linkDefinition = l_linkDefinitions.First();
                    // Queued on the data-changed context, so it runs after any changes already
                    // waiting there.
                    ThreadPoolHelper.SafePost(mDataChangedSynchronizationContext, x =>
                    {
                        object l_data = null;
                        // For value-type properties OldValue becomes the type's default, for
                        // example 0 for an int. For class types, string included, OldValue stays
                        // null, because the type of a Type object is never string.
                        if (linkDefinition.PropertyInfo.PropertyType.IsClass == false ||
                            linkDefinition.PropertyInfo.PropertyType.GetType() == typeof(string))
                        {
                            l_data = DBHelper.GetDefaultValue(linkDefinition.PropertyInfo.PropertyType);
                        }
                        // Every "Entity." occurrence is removed so the name is relative to the
                        // entity; for example "Entity.Code" becomes "Code", which DataChanged then
                        // resolves on the entity type.
                        iThis.RaiseDataChanged(new DataChangedEventArgs
                        {
                            Property = linkDefinition.Definition.WidgetProperty.Replace("Entity.", ""),
                            OldValue = l_data
                        });
                    }, null);
                }
            }
        }

        /// <summary>
        /// Runs only when enabled and the entity is not suspended. IsLoading and EnableWCF stay on
        /// for the length of OnAction and are reset in the finally block. Exceptions get the action
        /// name attached and are rethrown to the caller.
        /// </summary>
        private void Action(string action)
        {
            if (mIsEnabled == true && Entity.IsSuspended == false)
            {
                try
                {
                    IsLoading = true;
                    iThis.EnableWCF = true;
                    OnAction(action);
                }
                catch (Exception ex)
                {
                    ex.AddInfo("action", action);
                    throw;
                }
                finally
                {
                    iThis.EnableWCF = false;
                    IsLoading = false;
                }
            }
        }

        protected virtual void OnAction(string action)
        {
        }

        /// <summary>
        /// OnAllowAction always runs with EnableWCF switched off, and the flag is not restored
        /// afterwards; a disabled or suspended manager answers false without calling the hook.
        /// </summary>
        private bool AllowAction(string action)
        {
            if (mIsEnabled == true && Entity.IsSuspended == false)
            {
                iThis.EnableWCF = false;
                return this.OnAllowAction(action);
            }
            return false;
        }

        /// <summary>
        /// The work is queued on HostUIManager's SafePost, not this manager's own context, so a
        /// host must be set. The token can cancel it before it runs, and failures are shown to the
        /// user.
        /// </summary>
        void IUIWidgetController.RaiseAction(string action, CancellationToken token)
        {
            HostUIManager.SafePost(() =>
            {
                try
                {
                    iThis.EnableWCF = true;
                    Action(action);
                }
                catch (Exception ex)
                {
                    ClientCommand.ShowUserMessage(ex);
                }
                finally
                {
                    iThis.EnableWCF = false;
                }
            }, token);
        }

        bool IUIWidgetController.RaiseAllowAction(string action)
        {
            if (mIsDisposed)
                return false;

            return AllowAction(action);
        }

        WidgetRow IUIWidgetController.CurrentRow { get; set; }

        protected virtual bool OnAllowAction(string action)
        {
            return true;
        }



        WidgetConfig IUIWidgetController.Config
        {
            get
            {
                return Config;
            }
            set
            {
                Config = value;
            }
        }

        AbstractWidgetEntity IUIWidgetController.Entity
        {
            get { return mEntity; }
        }
        void IUIWidgetController.SetEntity(AbstractWidgetEntity entity)
        {
            this.SetEntity(entity);
        }

        /// <summary>
        /// CanPause lowercases the queried name, so entries must be stored lowercase to match; for
        /// example "Code" matches only an entry "code".
        /// </summary>
        public List<String> mPausingProperties = new List<string>();
        bool IUIWidgetController.CanPause(string propertyName)
        {
            return mPausingProperties.Contains(propertyName.ToLower());
        }

        /// <summary>
        /// Does nothing when the same instance is passed. When the widget type is not None,
        /// notifiers are created for the first entity or re-targeted for later ones, and the
        /// data-loaded pass follows. Entity and IsSuspended change notifications are raised in
        /// every case that swaps the entity.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected virtual void SetEntity(AbstractWidgetEntity entity)
        {
            if (Entity != entity)
            {
                AbstractBindableEntity oldEntity = mEntity;
                mEntity.RemoveAllEventHandlers();
                mEntity = entity;

                if (Config.WidgetType != WidgetType.None)
                {
                    if (oldEntity == null)
                    {
                        AnalizeAndCreateNotifier(entity);
                    }
                    else
                    {
                        UpdateNotifierSource(entity);
                    }

                    ((IUIWidgetController)this).RaiseDataLoaded();
                }
                RaiseNotifyPropertyChanged("Entity");
                RaiseNotifyPropertyChanged("IsSuspended");
            }
        }



        private void notifier_DataChanged(object sender, DataChangedEventArgs e)
        {
            ((IUIWidgetController)this).RaiseDataChanged(e);
        }

        # region IDisposable Members

        /// <summary>
        /// Sets the flag before running Dispose, so guarded entry points stop at once and a second
        /// call returns early.
        /// </summary>
        void IDisposable.Dispose()
        {
            if (mIsDisposed)
                return;

            mIsDisposed = true;
            Dispose();
        }

        #endregion

        INotifyChangedToUIManager IUIWidgetController.GetNotifier(string propertyPath)
        {
            return GetNotifierCore(propertyPath);
        }

        /// <summary>
        /// Subscribes before enabling notifications, under a lock on the list, so no change can
        /// fire before this manager listens.
        /// </summary>
        protected override void AddNotifier(INotifyChangedToUIManager notifier)
        {
            lock (mNotifierList)
            {
                mNotifierList.Add(notifier);
                notifier.DataChanged += new EventHandler<DataChangedEventArgs>(notifier_DataChanged);
                notifier.EnableChangeNotification = true;
            }
        }

        /// <summary>
        /// Iterates a snapshot copy because each notifier is removed from the list inside the loop.
        /// Notifications are disabled before unsubscribing, clearing handlers and disposing each
        /// notifier.
        /// </summary>
        protected override void DestroyNotifiers()
        {
            foreach (var notifier in mNotifierList.ToList())
            {
                mNotifierList.Remove(notifier);
                notifier.EnableChangeNotification = false;
                notifier.DataChanged -= new EventHandler<DataChangedEventArgs>(notifier_DataChanged);
                notifier.RemoveAllEventHandlers();
                notifier.Dispose();
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public IItemsControlDescriptor ListControlDescriptor
        {
            get;
            set;
        }
        #endregion

        #region IUIManager members

        IUICommandReceiver IUIManager.CommandReceiver { get { return iThis.CommandReceiver; } set { iThis.CommandReceiver = value; } }

        void IUIManager.BeforeActionAsync(string action, Action<MessageList> callback)
        {
        }

        void IUIManager.BeforeActionOnGridRowAsync(string action, object row, Action<MessageList> callback)
        {
        }

        void IUIManager.BeforeCustomizeOpenModal(string modalName, CustomOpenModalOptions options, Action callback)
        {
        }

        void IUIManager.BeforeCustomizeGetEntityDataInfo(string entityName, CustomGetEdiOptions options, Action callback)
        {
        }

        /// <summary>
        /// Forwards to RaiseAction with no cancellation, so the action is queued on the host
        /// manager.
        /// </summary>
        void IUIManager.ActionAsync(string action, Action callback)
        {
            if (mIsDisposed)
                return;

            iThis.RaiseAction(action, CancellationToken.None);
        }

        void IUIManager.AfterActionAsync(string action, Action callback)
        {
            if (mIsDisposed)
                return;
        }

        void IUIManager.AfterActionOnGridRowAsync(string action, object row, Action callback)
        {
            if (mIsDisposed)
                return;
        }

        bool IUIManager.AllowAction(string action)
        {
            if (mIsDisposed)
                return false;
            return iThis.RaiseAllowAction(action);
        }

        void IUIManager.QueryAllowAction()
        {
        }

        void IUIManager.DeclareAction(string action)
        {
            if (mIsDisposed)
                return;
        }

        void IUIManager.SelectDynamicContainer(string id)
        {
        }

        void IUIManager.SetFormatInfoList(FormatInfoList formatInfoList)
        {
            iThis.SetFormatInfoList(formatInfoList);
        }

        void IUIManager.Init()
        {
            iThis.Init();
        }

        EnumDyamicContainerCollection IUIManager.DynamicContainers
        {
            get { return null; }
        }

        bool IUIManager.HasDataChanged { get; set; }


        INotifyChangedToUIManager IUIManager.GetNotifier(string propertyPath)
        {
            return iThis.GetNotifier(propertyPath);
        }

        /// <summary>
        /// Resolves against the entity's runtime type, so an entity must be set.
        /// </summary>
        PropertyInfo IUIManager.GetPropertyInfo(string property)
        {
            return ReflectionHelper.GetProperty(iThis.Entity.GetType(), property);
        }

        void IUIManager.RegisterWidget(List<IWidget> list)
        {
        }

        void IUIManager.RemoveWidget(IWidget widget)
        {
        }

        void IUIManager.SyncSlaveValueOnWidget(IWidgetUsableEntity entity, string dataSlave)
        {
        }

        void IUIManager.SyncWidgetEntity(List<IWidget> widgets)
        {
        }

        /// <summary>
        /// Shares mIsEnabled with IUIWidgetController.IsEnabled but skips its change notification.
        /// </summary>
        bool IUIManager.EnableNotification
        {
            get { return mIsEnabled; }
            set { mIsEnabled = value; }
        }

        AbstractBindableEntity IUIManager.Entity
        {
            get { return iThis.Entity as AbstractBindableEntity; }
        }

        /// <summary>
        /// Runs synchronously; an entity that is not an AbstractWidgetEntity arrives as null
        /// through the as cast.
        /// </summary>
        void IUIManager.SetEntityAsync(AbstractBindableEntity entity, Action callback)
        {
            iThis.SetEntity(entity as AbstractWidgetEntity);
        }

        bool IUIManager.IsCustomized { get; set; }

        int IUIManager.UIThreadId { get { return iThis.UIThreadId; } set { iThis.UIThreadId = value; } }

        bool IUIManager.EnableWCF { get { return iThis.EnableWCF; } set { iThis.EnableWCF = value; } }

        /// <summary>
        /// Runs the delegate with EnableWCF off.
        /// </summary>
        void IUIManager.CallControlDescriptorDelegate(Action methodDelegate, CancellationToken token)
        {
            ((IUIManager)this).CallControlDescriptorDelegate(methodDelegate, false, token);
        }

        /// <summary>
        /// Skips the delegate when the token is cancelled or the manager is disposed. Otherwise it
        /// saves EnableWCF, applies the requested value, runs the delegate and restores the saved
        /// value; for example a saved true with enableWCF false runs the delegate with false and
        /// then sets true again. With a host set, this saves and restores the host's flag.
        /// </summary>
        void IUIManager.CallControlDescriptorDelegate(Action methodDelegate, bool enableWCF, CancellationToken token)
        {
            if (token.IsCancellationRequested)
                return;
            if (mIsDisposed)
                return;

            bool l_isWCFEnabled = ((IUIManager)this).EnableWCF;
            ((IUIManager)this).EnableWCF = enableWCF;

            methodDelegate();

            ((IUIManager)this).EnableWCF = l_isWCFEnabled;
        }

        /// <summary>
        /// Captures state in a closure so the same save, toggle and restore path applies.
        /// </summary>
        void IUIManager.CallControlDescriptorDelegate(Action<object> methodDelegate, object state, bool enableWCF, CancellationToken token)
        {
            ((IUIManager)this).CallControlDescriptorDelegate(() =>
            {
                methodDelegate(state);
            }, enableWCF, token);
        }

        void IUIManager.SyncWidgetControlDescriptor(string propertyPath, IItemsControlDescriptor itemsControlDescriptor)
        {

        }

        bool IUIManager.IsRunningWithoutNotification { get; set; }

        /// <summary>
        /// Reports whether the data-changed context has no queued work; this reads the context Init
        /// creates.
        /// </summary>
        bool IUIManager.IsDataChangedCompleted
        {
            get { return mDataChangedSynchronizationContext.QueueIsEmpty; }
        }

        Action IUIManager.AllDataChangedCompeted { get; set; }

        /// <summary>
        /// While queued work remains, the callback is stored in AllDataChangedCompeted instead of
        /// running, replacing any callback stored earlier; with an empty queue it runs at once on
        /// the calling thread.
        /// </summary>
        void IUIManager.InvokeAfterDataChanged(Action callback)
        {
            if (mIsDisposed)
                return;
            if (iUIManager.IsDataChangedCompleted == false)
            {
                iUIManager.AllDataChangedCompeted = () =>
                {
                    callback();
                };
            }
            else
            {
                callback();
            }
        }

        void IUIManager.CustomizeOverrideControls(List<OverrideControl> overrideControls)
        {
        }

        void IUIManager.CustomizeControlDescriptor()
        {
        }


        private IUIManager iUIManager
        {
            get { return this; }
        }

        Action IUIManager.ForceAllowActionCompleted { get; set; }

        IDataChangedInspector IUIManager.DataChangedInspector { get; set; }

        void IUIManager.Paste(String json)
        {
        }


        /// <summary>
        /// Adapts a parameterless action to the state-taking overload.
        /// </summary>
        void IUIManager.SafePost(Action action, CancellationToken token)
        {
            ((IUIManager)this).SafePost((x) =>
            {
                action();
            }, null, token);
        }

        /// <summary>
        /// Disposal and cancellation are checked when the item runs, not when it is queued, so
        /// cancelling after posting still prevents execution. Exceptions are shown to the user
        /// instead of escaping onto the context thread.
        /// </summary>
        void IUIManager.SafePost(Action<object> action, object state, CancellationToken token)
        {
            mDataChangedSynchronizationContext.SafePost(new DelegateExecutionArguments()
            {
                DelegateAction = x =>
                {
                    try
                    {
                        if (mIsDisposed == false && token.IsCancellationRequested == false)
                            action(state);
                    }
                    catch (Exception ex)
                    {
                        ClientCommand.ShowUserMessage(ex);
                    }
                }
            });
        }

        #region IUIManager executeScript
        ScriptEditorDefinition IUIManager.GetScriptEditorDefinition(string itemName)
        {
            return null;
        }

        void IUIManager.UpdateScriptEntityExtensions(ScriptEditorDefinition userDefinition)
        {
        }

        void IUIManager.SaveScriptAndRefresh(ScriptEditorDefinition userDefinition)
        {
        }

        /// <summary>
        /// Returns a result holding one error message with code -1 instead of checking the script.
        /// </summary>
        ScriptCheckResult IUIManager.CheckScriptEditorResult(ScriptEditorDefinition userDefinition)
        {
            ScriptCheckResult result = new ScriptCheckResult();
            result.Messages = new MessageList(new[] { new MessageItem("Non implementato", -1, MessageType.Error) });
            return result;
        }

        void IUIManager.CallScriptCodeBrowserFilter(String vbFunctionName, BrowserFilterArg arg, object rowItem)
        {
        }

        void IUIManager.CallScriptCodeBrowserStart(string vbFunctionName, BrowserStartArg arg, object rowItem)
        {
        }

        void IUIManager.CallScriptModalBeforeOpen(string vbFunctionName, BeforeOpenArg arg)
        {
        }

        void IUIManager.CallScriptBeforeDataEdit(string vbFunctionName, BeforeDataEditArg arg)
        {
        }

        void IUIManager.CallScriptCurrentPositionChanged(string vbFunctionName, CurrentPositionArg arg)
        {
        }

        void IUIManager.CallScriptBeforeDelete(string vbFunctionName, BeforeDeleteArg arg)
        {
        }

        List<ScriptColumnsInfo> IUIManager.ScriptColumnsInfo { get; set; }

        List<ScriptAction> IUIManager.ScriptGridActions { get; set; }

        List<ScriptAction> IUIManager.ScriptRowActions { get; set; }

        bool IUIManager.ScriptEnabled { get; set; }

        RibbonMenuInfo IUIManager.ScriptRibbonMenuInfo { get; set; }
        #endregion
        #region Auto DT

        void IUIManager.CreateAutoDT(string controlDescriptor)
        {
        }
        #endregion
        void IUIManager.InvokeDataSlaveChanged(string slave, string property, object value, CancellationToken token)
        {
        }

        void IUIManager.CallVBScriptFetchReportFeatures()
        {
        }
        void IUIManager.CallVBScriptFetchReportName()
        {
        }

        /// <summary>
        /// Returns a width of 0 for every item name.
        /// </summary>
        int IUIManager.GetVBScriptWindowWidth(string itemName)
        {
            return 0;
        }

        /// <summary>
        /// Returns no factory.
        /// </summary>
        ObreRaFactory IUIManager.getAlbeTor()
        {
            return null;
        }
        #endregion
    }
}
