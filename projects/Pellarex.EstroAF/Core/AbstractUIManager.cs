using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace Pellarex.EstroAF.Core
{
    /// <summary>
    /// Base comune dei manager UI (UIManagerBase, UIWidgetManagerBase): tiene la lista dei
    /// notificatori che osservano l'entity, il contesto single-thread su cui girano le modifiche
    /// dei dati e i parametri passati dalla finestra.
    /// </summary>
    public abstract class AbstractUIManager : INotifyPropertyChanged
    {
        /// <summary>
        /// Notificatori attivi. Il primo è sempre quello dell'entity (radice); gli altri seguono le
        /// sue proprietà (slave).
        /// </summary>
        protected List<INotifyChangedToUIManager> mNotifierList = new List<INotifyChangedToUIManager>();

        /// <summary>
        /// Contesto single-thread su cui sono eseguite le notifiche di modifica dei dati. Lo crea
        /// la classe derivata (UIManagerBase nel costruttore, UIWidgetManagerBase in Init); Dispose
        /// lo ferma.
        /// </summary>
        protected SingleThreadSynchronizationContext mDataChangedSynchronizationContext;

        /// <summary>
        /// True se la finestra è personalizzata.
        /// </summary>
        public bool IsCustomized { get; set; }

        /// <summary>
        /// Parametro client passato dalla finestra che apre il manager.
        /// </summary>
        public object ClientParam { get; set; }

        /// <summary>
        /// Parametro SDK passato dalla finestra che apre il manager.
        /// </summary>
        public object SDKParam { get; set; }

        /// <summary>
        /// Lo stato di modifica dei dati del manager (IUIManager.HasDataChanged), per chi tiene il
        /// manager come AbstractUIManager.
        /// </summary>
        public bool HasDataChanged
        {
            get
            {
                IUIManager manager = this as IUIManager;
                return manager != null && manager.HasDataChanged;
            }
            set
            {
                IUIManager manager = this as IUIManager;
                if (manager != null)
                {
                    manager.HasDataChanged = value;
                }
            }
        }

        #region Notifiers

        protected abstract void AddNotifier(INotifyChangedToUIManager notifier);

        protected abstract void DestroyNotifiers();

        /// <summary>
        /// Crea il notificatore dell'entity e, per ogni proprietà che contiene dati osservabili
        /// (entity annidate, liste, dati paginati), un notificatore slave collegato al padre.
        /// </summary>
        protected void AnalizeAndCreateNotifier(IBindableEntity entity)
        {
            var rootNotifier = new BindableEntityChangedNotifier(entity, mDataChangedSynchronizationContext);
            AddNotifier(rootNotifier);
            CreateSlaveNotifiers(rootNotifier, entity, entity == null ? null : entity.GetType(), new List<Type>());
        }

        private void CreateSlaveNotifiers(INotifyChangedToUIManager parentNotifier, object source, Type sourceType, List<Type> visitedTypes)
        {
            if (sourceType == null || visitedTypes.Contains(sourceType))
            {
                return;
            }
            visitedTypes.Add(sourceType);

            PropertyDescriptorCollection properties = source != null ? TypeDescriptor.GetProperties(source) : TypeDescriptor.GetProperties(sourceType);
            foreach (PropertyDescriptor property in properties)
            {
                Type propertyType = property.PropertyType;
                object value = source != null ? property.GetValue(source) : null;
                INotifyChangedToUIManager notifier = null;

                if (typeof(IPagedData1N).IsAssignableFrom(propertyType))
                {
                    notifier = new PagedData1NChangedNotifier((IPagedData1N)value, property, parentNotifier, mDataChangedSynchronizationContext);
                }
                else if (typeof(IPagedData).IsAssignableFrom(propertyType))
                {
                    notifier = new PagedDataChangedNotifier((IPagedData)value, property, parentNotifier, mDataChangedSynchronizationContext);
                }
                else if (typeof(IObservableList).IsAssignableFrom(propertyType) && typeof(IListSource).IsAssignableFrom(propertyType)
                    && typeof(IBindableEntity).IsAssignableFrom(GetItemType(propertyType)))
                {
                    notifier = new ObservableCollectionChangedNotifier(value, property, parentNotifier, mDataChangedSynchronizationContext);
                }
                else if (typeof(IBindableEntity).IsAssignableFrom(propertyType))
                {
                    notifier = new BindableEntityChangedNotifier((IBindableEntity)value, property, parentNotifier, mDataChangedSynchronizationContext);
                    AddNotifier(notifier);
                    CreateSlaveNotifiers(notifier, value, value != null ? value.GetType() : propertyType, visitedTypes);
                    continue;
                }

                if (notifier != null)
                {
                    AddNotifier(notifier);
                }
            }
            visitedTypes.Remove(sourceType);
        }

        /// <summary>
        /// Tipo degli elementi di una lista generica (IEnumerable&lt;T&gt;), object se non è determinabile.
        /// </summary>
        private static Type GetItemType(Type listType)
        {
            Type enumerable = listType.IsGenericType && listType.GetGenericTypeDefinition() == typeof(IEnumerable<>)
                ? listType
                : listType.GetInterfaces().FirstOrDefault(a => a.IsGenericType && a.GetGenericTypeDefinition() == typeof(IEnumerable<>));
            return enumerable != null ? enumerable.GetGenericArguments()[0] : typeof(object);
        }

        /// <summary>
        /// Sostituisce la sorgente del notificatore radice; i notificatori slave si ricollegano
        /// da soli alla nuova entity.
        /// </summary>
        protected void UpdateNotifierSource(IBindableEntity entity)
        {
            var rootNotifier = mNotifierList.FirstOrDefault(a => a.SourceProperty == null);
            if (rootNotifier != null)
            {
                rootNotifier.UpdateSource(entity);
            }
        }

        /// <summary>
        /// Notificatore di un percorso di proprietà: "Entity" (o vuoto) è l'entity, "Entity.Righe"
        /// o "Righe" è lo slave Righe, "Entity.Testata.Righe" lo slave Testata.Righe.
        /// </summary>
        protected INotifyChangedToUIManager GetNotifierCore(string propertyPath)
        {
            if (mNotifierList == null)
            {
                return null;
            }
            string slaveName = propertyPath ?? string.Empty;
            if (slaveName == "Entity")
            {
                slaveName = string.Empty;
            }
            else if (slaveName.StartsWith("Entity."))
            {
                slaveName = slaveName.Substring("Entity.".Length);
            }
            if (slaveName.Length == 0)
            {
                return mNotifierList.FirstOrDefault(a => a.SourceProperty == null);
            }
            return mNotifierList.FirstOrDefault(a => a.SlaveName == slaveName);
        }

        #endregion

        #region Data changed

        /// <summary>
        /// Chiamato quando il contesto ha eseguito tutte le modifiche dei dati in coda.
        /// </summary>
        internal virtual void SyncContextDelegateCompleted()
        {
        }

        /// <summary>
        /// Se non ci sono modifiche dei dati in coda esegue subito il callback; altrimenti il
        /// callback è eseguito, sul contesto del chiamante, dopo le modifiche già in coda.
        /// </summary>
        public void WaitForPendingDataChanged(Action callback)
        {
            if (mDataChangedSynchronizationContext == null || mDataChangedSynchronizationContext.QueueIsEmpty)
            {
                callback();
                return;
            }
            var asyncOp = AsyncOperationManager.CreateOperation(null);
            mDataChangedSynchronizationContext.Post(x =>
            {
                asyncOp.PostOperationCompleted(o => callback(), null);
            }, null);
        }

        #endregion

        #region INotifyPropertyChanged

        public event PropertyChangedEventHandler PropertyChanged;

        protected void RaiseNotifyPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion

        /// <summary>
        /// Distrugge i notificatori rimasti e ferma il thread del contesto delle modifiche dei dati.
        /// </summary>
        public void Dispose()
        {
            if (mNotifierList != null)
            {
                DestroyNotifiers();
                mNotifierList = null;
            }
            if (mDataChangedSynchronizationContext != null)
            {
                mDataChangedSynchronizationContext.AllDelegateExecuted = null;
                mDataChangedSynchronizationContext.Dispose();
                mDataChangedSynchronizationContext = null;
            }
        }
    }
}
