/*
 * Provides weak-event subscription to the Click of a ToggleButton, so a button does not keep its
 * listeners alive. Listeners register through AddListener on the lazily created single manager.
 * The base class hooks the source on its first listener and unhooks it on its last, and btn_Click
 * forwards each click to every registered listener.
 */
using System.Windows;
using System.Windows.Controls.Primitives;

namespace Pellarex.EstroAF.WPF
{
    public class ClickEventManager : WeakEventManager
    {
        /// <summary>
        /// AddListener accepts any FrameworkElement, but only a ToggleButton source is hooked; for
        /// any other element the listener is stored yet never receives a click.
        /// </summary>
        protected override void StartListening(object source)
        {
            var btn = source as ToggleButton;
            if (btn != null)
            {
                btn.Click += new RoutedEventHandler(btn_Click);
            }
        }

        void btn_Click(object sender, RoutedEventArgs e)
        {
            DeliverEvent(sender, e);
        }

        protected override void StopListening(object source)
        {
            var btn = source as ToggleButton;
            if (btn != null)
            {
                btn.Click -= new RoutedEventHandler(btn_Click);
            }
        }

        public static void AddListener(FrameworkElement source, IWeakEventListener listener)
        {
            CurrentManager.ProtectedAddListener(source, listener);
        }

        public static void RemoveListener(FrameworkElement source, IWeakEventListener listener)
        {
            CurrentManager.ProtectedRemoveListener(source, listener);
        }

        private static ClickEventManager CurrentManager
        {
            get
            {
                var manager_type = typeof(ClickEventManager);
                var manager = GetCurrentManager(manager_type) as ClickEventManager;

                if (manager == null)
                {
                    manager = new ClickEventManager();
                    SetCurrentManager(manager_type, manager);
                }

                return manager;
            }
        }
    }
}
