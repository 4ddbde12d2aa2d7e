/*
 * Relays the Drop event of FrameworkElements to listeners through WPF's weak event pattern, so a
 * source does not keep its listeners alive. AddListener and RemoveListener use one manager per
 * type that CurrentManager creates on first use; the base class calls StartListening and
 * StopListening to hook and unhook Drop, and the handler passes each event to DeliverEvent.
 */
using System;
using System.Windows;

namespace Pellarex.EstroAF.WPF
{
    public class DropEventManager : WeakEventManager
    {
        protected override void StartListening(object source)
        {
            ((FrameworkElement)source).Drop += new DragEventHandler(DropEventManager_Drop);
        }

        /// <summary>
        /// Removing a freshly created delegate works because delegates compare equal by target and
        /// method.
        /// </summary>
        protected override void StopListening(object source)
        {
            ((FrameworkElement)source).Drop -= new DragEventHandler(DropEventManager_Drop);
        }

        private void DropEventManager_Drop(object sender, DragEventArgs e)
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

        static DropEventManager CurrentManager
        {
            get
            {
                Type managerType = typeof(DropEventManager);

                var manager = (DropEventManager)WeakEventManager.GetCurrentManager(managerType);
                if (manager == null)
                {
                    manager = new DropEventManager();
                    WeakEventManager.SetCurrentManager(managerType, manager);
                }
                return manager;
            }
        }
    }
}
