/*
 * Forwards PreviewMouseLeftButtonDown from FrameworkElements to weak listeners, so registration
 * does not keep listeners alive through the source element. The static AddListener and
 * RemoveListener delegate to the single instance returned by CurrentManager. WeakEventManager then
 * calls StartListening when a source gains its first listener and StopListening when it loses the
 * last, and DeliverEvent passes on each tunneling event.
 */
using System;
using System.Windows;
using System.Windows.Input;

namespace Pellarex.EstroAF.WPF
{
    public class PreviewMouseLeftButtonDownEventManager : WeakEventManager
    {
        protected override void StartListening(object source)
        {
            ((FrameworkElement)source).PreviewMouseLeftButtonDown += new MouseButtonEventHandler(PreviewMouseDownEventManager_PreviewMouseLeftButtonDown);
        }

        protected override void StopListening(object source)
        {
            ((FrameworkElement)source).PreviewMouseLeftButtonDown -= new MouseButtonEventHandler(PreviewMouseDownEventManager_PreviewMouseLeftButtonDown);
        }

        private void PreviewMouseDownEventManager_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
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
        /// Looks up the manager registered for this type and, on first use, creates and registers
        /// one, so all callers share it.
        /// </summary>
        static PreviewMouseLeftButtonDownEventManager CurrentManager
        {
            get
            {
                Type managerType = typeof(PreviewMouseLeftButtonDownEventManager);

                var manager = (PreviewMouseLeftButtonDownEventManager)WeakEventManager.GetCurrentManager(managerType);
                if (manager == null)
                {
                    manager = new PreviewMouseLeftButtonDownEventManager();
                    WeakEventManager.SetCurrentManager(managerType, manager);
                }
                return manager;
            }
        }
    }
}
