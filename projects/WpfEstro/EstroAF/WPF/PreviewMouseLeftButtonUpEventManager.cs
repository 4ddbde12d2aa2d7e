/*
 * Weakly delivers a FrameworkElement's PreviewMouseLeftButtonUp, the tunneling event raised before
 * the bubbling MouseLeftButtonUp, to registered listeners. The manager is internal to its assembly
 * and is created on first use. The base class calls StartListening when a source gets its first
 * listener and StopListening after its last, and every event reaches all listeners with its
 * MouseButtonEventArgs.
 */
using System.Windows;
using System.Windows.Input;

namespace Pellarex.EstroAF.WPF
{
    internal class PreviewMouseLeftButtonUpEventManager : WeakEventManager
    {
        /// <summary>
        /// The direct cast throws InvalidCastException for a non-FrameworkElement source;
        /// AddListener's parameter type keeps sources to FrameworkElement.
        /// </summary>
        protected override void StartListening(object source)
        {
            ((FrameworkElement)source).PreviewMouseLeftButtonUp += new MouseButtonEventHandler(PreviewMouseLeftButtonUpEventManager_PreviewMouseLeftButtonUp);
        }

        protected override void StopListening(object source)
        {
            ((FrameworkElement)source).PreviewMouseLeftButtonUp -= new MouseButtonEventHandler(PreviewMouseLeftButtonUpEventManager_PreviewMouseLeftButtonUp);
        }

        private void PreviewMouseLeftButtonUpEventManager_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            DeliverEvent(sender, e);
        }

        public static void AddListener(FrameworkElement source, IWeakEventListener listener)
        {
            CurrentManager.ProtectedAddListener(source, listener);
        }

        public static void RemoveListener(FrameworkElement source, IWeakEventListener listener)
        {
            CurrentManager.ProtectedRemoveListener(source, listener);
        }

        /// <summary>
        /// Lazily creates and registers the single instance, so repeated calls share it.
        /// </summary>
        private static PreviewMouseLeftButtonUpEventManager CurrentManager
        {
            get
            {
                var manager_type = typeof(PreviewMouseLeftButtonUpEventManager);
                var manager = GetCurrentManager(manager_type) as PreviewMouseLeftButtonUpEventManager;

                if (manager == null)
                {
                    manager = new PreviewMouseLeftButtonUpEventManager();
                    SetCurrentManager(manager_type, manager);
                }

                return manager;
            }
        }
    }
}
