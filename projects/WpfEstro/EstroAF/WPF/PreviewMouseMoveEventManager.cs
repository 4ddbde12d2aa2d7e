/*
 * Weak-event relay for PreviewMouseMove on FrameworkElements. CurrentManager returns the one
 * registered instance of this manager, creating and registering it on first access. AddListener
 * and RemoveListener go through it, the base class subscribes and unsubscribes the source through
 * StartListening and StopListening, and the handler passes each move to DeliverEvent for the
 * listeners still alive.
 */
using System;
using System.Windows;
using System.Windows.Input;

namespace Pellarex.EstroAF.WPF
{
    public class PreviewMouseMoveEventManager : WeakEventManager 
    {
        protected override void StartListening(object source)
        {
            ((FrameworkElement)source).PreviewMouseMove += new MouseEventHandler(PreviewMouseMoveEventManager_PreviewMouseMove);
        }

        /// <summary>
        /// Unsubscribing with a new delegate instance works because delegate equality compares
        /// target and method.
        /// </summary>
        protected override void StopListening(object source)
        {
            ((FrameworkElement)source).PreviewMouseMove -= new MouseEventHandler(PreviewMouseMoveEventManager_PreviewMouseMove);
        }

        /// <summary>
        /// Raised as a tunneling event for each mouse move over the source, so listeners receive
        /// events at a high rate.
        /// </summary>
        private void PreviewMouseMoveEventManager_PreviewMouseMove(object sender, MouseEventArgs e)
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

        static PreviewMouseMoveEventManager CurrentManager
        {
            get
            {
                Type managerType = typeof(PreviewMouseMoveEventManager);

                PreviewMouseMoveEventManager manager = (PreviewMouseMoveEventManager)WeakEventManager.GetCurrentManager(managerType);
                if (manager == null)
                {
                    manager = new PreviewMouseMoveEventManager();
                    WeakEventManager.SetCurrentManager(managerType, manager);
                }
                return manager;
            }
        }
    }
}
