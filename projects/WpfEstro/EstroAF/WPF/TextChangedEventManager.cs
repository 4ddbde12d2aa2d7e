/*
 * Gives weak-event access to text changes: listeners registered through AddListener receive the
 * TextChanged event of a TextboxBase source without the source keeping them alive. The base class
 * invokes StartListening on a source's first listener and StopListening after its last, and
 * control_TextChanged forwards each TextChangedEventArgs to every listener.
 */
using System.Windows;
using System.Windows.Controls;

namespace Pellarex.EstroAF.WPF
{
    public class TextChangedEventManager : WeakEventManager
    {
        /// <summary>
        /// AddListener accepts any FrameworkElement, yet this cast expects a TextboxBase; for
        /// another element the cast yields null and the subscription throws.
        /// </summary>
        protected override void StartListening(object source)
        {
            (source as TextboxBase).TextChanged += new TextChangedEventHandler(control_TextChanged);
        }
        protected override void StopListening(object source)
        {
            (source as TextboxBase).TextChanged -= new TextChangedEventHandler(control_TextChanged);
        }
        void control_TextChanged(object sender, TextChangedEventArgs e)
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
        private static TextChangedEventManager CurrentManager
        {
            get
            {
                var manager_type = typeof(TextChangedEventManager);
                var manager = GetCurrentManager(manager_type) as TextChangedEventManager;

                if (manager == null)
                {
                    manager = new TextChangedEventManager();
                    SetCurrentManager(manager_type, manager);
                }

                return manager;
            }
        }
    }
}
