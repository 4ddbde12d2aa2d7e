/*
 * Applies the weak-event pattern to the DataSlaveChanged event of an INotifyChangedToUIManager, so
 * the source does not keep its listeners alive. Listeners added through AddListener are held
 * weakly by the shared manager, which is created on first access. StartListening subscribes
 * OnDataSlaveChanged when a source gets its first listener, StopListening removes it after the
 * last, and each raised event reaches every listener with its DataSlaveChangedEventArgs.
 */
using System;
using System.Windows;
using System.Windows.Controls.Primitives;
using Pellarex.EstroAF.Core;

namespace Pellarex.EstroAF.WPF
{
    public class DataSlaveChangedEventManager : WeakEventManager
    {
        /// <summary>
        /// Sources always implement INotifyChangedToUIManager here, because AddListener is typed to
        /// that interface, so the cast yields a value.
        /// </summary>
        protected override void StartListening(object source)
        {
            (source as INotifyChangedToUIManager).DataSlaveChanged += new EventHandler<DataSlaveChangedEventArgs>(OnDataSlaveChanged);
        }

        protected override void StopListening(object source)
        {
            (source as INotifyChangedToUIManager).DataSlaveChanged -= new EventHandler<DataSlaveChangedEventArgs>(OnDataSlaveChanged);
        }

        private void OnDataSlaveChanged(object sender, DataSlaveChangedEventArgs e)
        {
            DeliverEvent(sender, e);
        }

        public static void AddListener(INotifyChangedToUIManager source, IWeakEventListener listener)
        {
            CurrentManager.ProtectedAddListener(source, listener);
        }

        public static void RemoveListener(INotifyChangedToUIManager source, IWeakEventListener listener)
        {
            CurrentManager.ProtectedRemoveListener(source, listener);
        }

        private static DataSlaveChangedEventManager CurrentManager
        {
            get
            {
                var manager_type = typeof(DataSlaveChangedEventManager);
                var manager = GetCurrentManager(manager_type) as DataSlaveChangedEventManager;

                if (manager == null)
                {
                    manager = new DataSlaveChangedEventManager();
                    SetCurrentManager(manager_type, manager);
                }

                return manager;
            }
        }
    }
}
