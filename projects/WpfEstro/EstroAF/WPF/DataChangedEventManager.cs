/*
 * Delivers the DataChanged event of an INotifyChangedToUIManager to listeners held weakly, so the
 * data source does not keep UI listeners alive. AddListener registers on the manager instance
 * created on first use. The base class attaches OnDataChanged when a source gets its first
 * listener and detaches it after the last, and OnDataChanged hands sender and DataChangedEventArgs
 * unchanged to every listener.
 */
using System;
using System.Windows;
using System.Windows.Controls.Primitives;
using Pellarex.EstroAF.Core;

namespace Pellarex.EstroAF.WPF
{
    public class DataChangedEventManager : WeakEventManager
    {
        protected override void StartListening(object source)
        {
            (source as INotifyChangedToUIManager).DataChanged += new EventHandler<DataChangedEventArgs>(OnDataChanged);
        }

        protected override void StopListening(object source)
        {
            (source as INotifyChangedToUIManager).DataChanged -= new EventHandler<DataChangedEventArgs>(OnDataChanged);
        }

        private void OnDataChanged(object sender, DataChangedEventArgs e)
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

        /// <summary>
        /// Returns the instance registered for this type, creating and registering it on first
        /// access so every call shares one manager.
        /// </summary>
        private static DataChangedEventManager CurrentManager
        {
            get
            {
                var manager_type = typeof(DataChangedEventManager);
                var manager = GetCurrentManager(manager_type) as DataChangedEventManager;

                if (manager == null)
                {
                    manager = new DataChangedEventManager();
                    SetCurrentManager(manager_type, manager);
                }

                return manager;
            }
        }
    }
}
