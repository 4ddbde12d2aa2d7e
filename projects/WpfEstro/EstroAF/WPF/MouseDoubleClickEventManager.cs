/*
 * Raises a Control's MouseDoubleClick to listeners without the control holding strong references
 * to them, using WPF's WeakEventManager. Listeners register via AddListener with the manager
 * created on first use. StartListening attaches src_MouseDoubleClick when a control receives its
 * first listener, StopListening detaches it after the last, and each double-click arrives at every
 * listener with its MouseButtonEventArgs.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Pellarex.EstroAF.WPF
{
    public class MouseDoubleClickEventManager : WeakEventManager
    {
        protected override void StartListening(object source)
        {
            Control ctl = source as Control;
            // A null or non-Control source is skipped without error; AddListener's Control
            // parameter normally rules this out.
            if(ctl != null)
            {
                ctl.MouseDoubleClick += new MouseButtonEventHandler(src_MouseDoubleClick);
            }
        }

        private void src_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            this.DeliverEvent(sender, e);
        }

        protected override void StopListening(object source)
        {
            Control ctl = source as Control;
            if (ctl != null)
            {
                ctl.MouseDoubleClick -= new MouseButtonEventHandler(src_MouseDoubleClick);
            }
        }

        public static void AddListener(Control source, IWeakEventListener listener)
        {
            CurrentManager.ProtectedAddListener(source, listener);
        }

        public static void RemoveListener(Control source, IWeakEventListener listener)
        {
            CurrentManager.ProtectedRemoveListener(source, listener);
        }

        /// <summary>
        /// Every call returns the one instance registered for this type, created on first use.
        /// </summary>
        private static MouseDoubleClickEventManager CurrentManager
        {
            get
            {
                var manager_type = typeof(MouseDoubleClickEventManager);
                var manager = GetCurrentManager(manager_type) as MouseDoubleClickEventManager;

                if (manager == null)
                {
                    manager = new MouseDoubleClickEventManager();
                    SetCurrentManager(manager_type, manager);
                }

                return manager;
            }
        }
    }
}
