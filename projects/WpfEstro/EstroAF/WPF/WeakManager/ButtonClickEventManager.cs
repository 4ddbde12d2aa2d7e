/*
 * Lets listeners receive a Button's Click through WPF's weak event pattern, so the button does not
 * keep listeners alive. The static AddListener and RemoveListener calls go to one manager for this
 * type, created on first use. WPF then calls StartListening and StopListening to hook the real
 * Click event for each source, and each click is passed to the registered listeners through
 * DeliverEvent.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace Pellarex.EstroAF.WPF.WeakManager
{
    public class ButtonClickEventManager : WeakEventManager
    {
        /// <summary>
        /// Private, so the only instance is the one that CurrentManager creates and registers.
        /// </summary>
        private ButtonClickEventManager() { }

        /// <summary>
        /// Precondition: the source must be a Button, because the as cast yields null for any other
        /// type.
        /// </summary>
        protected override void StartListening(object source)
        {
            (source as Button).Click += new RoutedEventHandler(src_Click);
        }

        /// <summary>
        /// Unhooking works with a new delegate because delegates with the same target and method
        /// compare equal.
        /// </summary>
        protected override void StopListening(object source)
        {
            (source as Button).Click -= new RoutedEventHandler(src_Click);
        }

        private void src_Click(object sender, RoutedEventArgs e)
        {
            base.DeliverEvent(sender, e);
        }

        public static void AddListener(object source, IWeakEventListener listener)
        {
            CurrentManager.ProtectedAddListener(source, listener);
        }

        public static void RemoveListener(object source, IWeakEventListener listener)
        {
            CurrentManager.ProtectedRemoveListener(source, listener);
        }

        private static ButtonClickEventManager CurrentManager
        {
            get
            {
                Type managerType = typeof(ButtonClickEventManager);

                // Returns null until a manager has been set for this type, which the first access
                // does just below.
                ButtonClickEventManager manager = WeakEventManager.GetCurrentManager(managerType) as ButtonClickEventManager;

                if (manager == null)
                {
                    manager = new ButtonClickEventManager();
                    WeakEventManager.SetCurrentManager(managerType, manager);
                }

                return manager;
            }
        }
    }
}
