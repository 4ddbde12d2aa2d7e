/*
 * Passes each ContextMenu.Closed event on to the listeners registered through AddListener, using
 * WeakEventManager's delivery. One manager instance per type is created on first use and reused
 * afterwards.
 */
using System.Windows;
using System.Windows.Controls;

namespace Pellarex.EstroAF.WPF
{
    /// <summary>
    /// Weak event manager for ContextMenu.Closed, so a context menu does not keep its listeners
    /// alive.
    /// </summary>
    public class ContextMenuClosedEventManager : WeakEventManager
    {
        /// <summary>
        /// WeakEventManager calls this when it starts watching a source. AddListener only takes a
        /// ContextMenu, so the cast finds one.
        /// </summary>
        protected override void StartListening(object source)
        {
            (source as ContextMenu).Closed += new RoutedEventHandler(OnClosed);
        }

        protected override void StopListening(object source)
        {
            (source as ContextMenu).Closed -= new RoutedEventHandler(OnClosed);
        }

        /// <summary>
        /// DeliverEvent hands the event to every listener still registered for the sender.
        /// </summary>
        void OnClosed(object sender, RoutedEventArgs e)
        {
            DeliverEvent(sender, e);
        }

        public static void AddListener(ContextMenu source, IWeakEventListener listener)
        {
            CurrentManager.ProtectedAddListener(source, listener);
        }

        /// <summary>
        /// GetCurrentManager gives null until SetCurrentManager has stored one, so the first read
        /// creates and registers the manager.
        /// </summary>
        private static ContextMenuClosedEventManager CurrentManager
        {
            get
            {
                var manager_type = typeof(ContextMenuClosedEventManager);
                var manager = GetCurrentManager(manager_type) as ContextMenuClosedEventManager;

                if (manager == null)
                {
                    manager = new ContextMenuClosedEventManager();
                    SetCurrentManager(manager_type, manager);
                }

                return manager;
            }
        }
    }
}
