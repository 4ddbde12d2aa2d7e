/*
 * Passes each ContextMenu.Opened event on to the listeners registered through AddListener, using
 * WeakEventManager's delivery. A single instance per type is created lazily and then reused.
 */
using System.Windows;
using System.Windows.Controls;

namespace Pellarex.EstroAF.WPF
{
    /// <summary>
    /// Weak event manager for ContextMenu.Opened, so a context menu does not keep its listeners
    /// alive.
    /// </summary>
    public class ContextMenuOpenedEventManager : WeakEventManager
    {
        /// <summary>
        /// Called by WeakEventManager when it starts watching a source. The cast relies on
        /// AddListener accepting only ContextMenu sources.
        /// </summary>
        protected override void StartListening(object source)
        {
            (source as ContextMenu).Opened += new RoutedEventHandler(OnOpened);
        }

        protected override void StopListening(object source)
        {
            (source as ContextMenu).Opened -= new RoutedEventHandler(OnOpened);
        }

        /// <summary>
        /// DeliverEvent forwards the event to each listener registered for the sender.
        /// </summary>
        void OnOpened(object sender, RoutedEventArgs e)
        {
            DeliverEvent(sender, e);
        }

        public static void AddListener(ContextMenu source, IWeakEventListener listener)
        {
            CurrentManager.ProtectedAddListener(source, listener);
        }

        /// <summary>
        /// The first read finds no stored manager, so it creates one and registers it with
        /// SetCurrentManager. Later reads return that one.
        /// </summary>
        private static ContextMenuOpenedEventManager CurrentManager
        {
            get
            {
                var manager_type = typeof(ContextMenuOpenedEventManager);
                var manager = GetCurrentManager(manager_type) as ContextMenuOpenedEventManager;

                if (manager == null)
                {
                    manager = new ContextMenuOpenedEventManager();
                    SetCurrentManager(manager_type, manager);
                }

                return manager;
            }
        }
    }
}
