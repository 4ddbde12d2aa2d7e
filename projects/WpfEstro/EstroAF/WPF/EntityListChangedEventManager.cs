/*
 * Forwards ListChanged notifications from a list to weakly held listeners, so the list does not
 * keep them alive. AddListener takes any object and registers it with the single lazily created
 * manager. The base class calls StartListening on a source's first listener and StopListening
 * after its last, and src_EntityListChanged passes each ListChangedEventArgs to every listener.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls.Primitives;

namespace Pellarex.EstroAF.WPF
{
    public class EntityListChangedEventManager : WeakEventManager
    {
        protected override void StartListening(object source)
        {
            // Sources that are not an IBindingList are accepted by AddListener but never hooked,
            // so their listeners receive no events.
            if(source is IBindingList)
            {
                (source as IBindingList).ListChanged += new ListChangedEventHandler(src_EntityListChanged);
            }
        }

        protected override void StopListening(object source)
        {
            if(source is IBindingList)
            {
                (source as IBindingList).ListChanged -= new ListChangedEventHandler(src_EntityListChanged);
            }
        }

        void src_EntityListChanged(object sender, ListChangedEventArgs e)
        {
            DeliverEvent(sender, e);
        }

        public static void AddListener(object source, IWeakEventListener listener)
        {
            CurrentManager.ProtectedAddListener(source, listener);
        }

        public static void RemoveListener(object source, IWeakEventListener listener)
        {
            CurrentManager.ProtectedRemoveListener(source, listener);
        }

        /// <summary>
        /// Created and registered on first access, then shared by every call.
        /// </summary>
        private static EntityListChangedEventManager CurrentManager
        {
            get
            {
                var manager_type = typeof(EntityListChangedEventManager);
                var manager = GetCurrentManager(manager_type) as EntityListChangedEventManager;

                if (manager == null)
                {
                    manager = new EntityListChangedEventManager();
                    SetCurrentManager(manager_type, manager);
                }

                return manager;
            }
        }
    }
}
