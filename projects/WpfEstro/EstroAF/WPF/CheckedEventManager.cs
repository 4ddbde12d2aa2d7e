/*
 * Lets code observe a ToggleButton's Checked event without the button keeping its listeners alive,
 * using WPF's WeakEventManager. AddListener and RemoveListener go through the one lazily created
 * manager. The base class calls StartListening when a source gets its first listener and
 * StopListening when its last one leaves, and OnChecked passes each event to the listeners'
 * ReceiveWeakEvent.
 */
using System.Windows;
using System.Windows.Controls.Primitives;

namespace Pellarex.EstroAF.WPF
{
    public class CheckedEventManager : WeakEventManager
    {
        /// <summary>
        /// Only ToggleButton sources arrive here, since AddListener is typed to ToggleButton.
        /// </summary>
        protected override void StartListening(object source)
        {
            (source as ToggleButton).Checked += new RoutedEventHandler(OnChecked);
        }

        protected override void StopListening(object source)
        {
            (source as ToggleButton).Checked -= new RoutedEventHandler(OnChecked);
        }

        void OnChecked(object sender, RoutedEventArgs e)
        {
            DeliverEvent(sender, e);
        }

        public static void AddListener(ToggleButton source, IWeakEventListener listener)
        {
            CurrentManager.ProtectedAddListener(source, listener);
        }

        public static void RemoveListener(ToggleButton source, IWeakEventListener listener)
        {
            CurrentManager.ProtectedRemoveListener(source, listener);
        }

        private static CheckedEventManager CurrentManager
        {
            get
            {
                var manager_type = typeof(CheckedEventManager);
                var manager = GetCurrentManager(manager_type) as CheckedEventManager;

                if (manager == null)
                {
                    manager = new CheckedEventManager();
                    SetCurrentManager(manager_type, manager);
                }

                return manager;
            }
        }
    }
}
