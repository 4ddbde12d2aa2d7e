/*
 * Weak event manager that relays ItemClicked from NavigatorContextMenu to IWeakEventListener
 * objects, so a menu does not keep its listeners alive. One shared instance is created lazily and
 * registered with WeakEventManager, and AddListener and RemoveListener route through it. The base
 * class calls StartListening when the first listener on a source arrives and StopListening when
 * the last one leaves.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace Pellarex.EstroAF.WPF
{
    public class ItemClickedEventManager : WeakEventManager
    {
        protected override void StartListening(object source)
        {
            // Sources that are not a NavigatorContextMenu are accepted but never subscribed, so
            // their listeners receive nothing.
            if (source is NavigatorContextMenu ctxItem)
            {
                ctxItem.ItemClicked += CtxItem_ItemClicked;
            }
        }

        private void CtxItem_ItemClicked(object sender, RoutedItemClickedArg e)
        {
            this.DeliverEvent(sender, e);
        }

        protected override void StopListening(object source)
        {
            if (source is NavigatorContextMenu ctxItem)
            {
                ctxItem.ItemClicked -= CtxItem_ItemClicked;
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

        private static ItemClickedEventManager CurrentManager
        {
            get
            {
                Type managerType = typeof(ItemClickedEventManager);
                ItemClickedEventManager manager = (ItemClickedEventManager)WeakEventManager.GetCurrentManager(managerType);

                if (manager == null)
                {
                    manager = new ItemClickedEventManager();
                    WeakEventManager.SetCurrentManager(managerType, manager);
                }
                return manager;
            }
        }
    }
}
