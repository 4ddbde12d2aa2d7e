/*
 * Relays the UserSelect event of ESListView controls to weak listeners with the same lazily
 * created single-manager pattern. AddListener and RemoveListener go through CurrentManager, the
 * base class hooks the source in StartListening and unhooks it in StopListening, and each event is
 * forwarded with DeliverEvent.
 */
using System;
using System.Windows;

namespace Pellarex.EstroAF.WPF
{
    public class UserSelectEventManager : WeakEventManager
    {
        /// <summary>
        /// Sources must be ESListView instances; for any other FrameworkElement that AddListener
        /// accepts, the as-cast yields null and subscribing throws NullReferenceException.
        /// </summary>
        protected override void StartListening(Object source)
        {
            (source as ESListView).UserSelect += new EventHandler(control_UserSelect);
        }

        protected override void StopListening(Object source)
        {
            (source as ESListView).UserSelect -= new EventHandler(control_UserSelect);
        }

        private void control_UserSelect(Object sender, EventArgs e)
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

        static UserSelectEventManager CurrentManager
        {
            get
            {
                Type managerType = typeof(UserSelectEventManager);

                var manager = (UserSelectEventManager)WeakEventManager.GetCurrentManager(managerType);
                if (manager == null)
                {
                    manager = new UserSelectEventManager();
                    WeakEventManager.SetCurrentManager(managerType, manager);
                }
                return manager;
            }
        }
    }
}
