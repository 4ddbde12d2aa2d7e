/*
 * Passes an IThemeManager's ThemeChanged event to listeners that the manager holds only weakly, so
 * the source does not keep them alive. Listeners register via AddListener with the manager
 * instance created on first access. StartListening hooks Source_ThemeChanged when a source gets
 * its first listener, StopListening unhooks it after the last, and each change reaches every
 * listener with the original sender and EventArgs.
 */
using System;
using System.Windows;

namespace Pellarex.EstroAF.WPF
{
    public class ThemeChangedEventManager : WeakEventManager
    {
        protected override void StartListening(object source)
        {
            var i = source as IThemeManager;
            // A null or non-IThemeManager source is ignored rather than throwing.
            if (i != null)
            {
                i.ThemeChanged += new EventHandler(Source_ThemeChanged);
            }
        }

        protected override void StopListening(object source)
        {
            var i = source as IThemeManager;
            if (i != null)
            {
                i.ThemeChanged -= new EventHandler(Source_ThemeChanged);
            }
        }

        void Source_ThemeChanged(object sender, EventArgs e)
        {
            DeliverEvent(sender, e);
        }

        public static void AddListener(IThemeManager source, IWeakEventListener listener)
        {
            CurrentManager.ProtectedAddListener(source, listener);
        }

        public static void RemoveListener(IThemeManager source, IWeakEventListener listener)
        {
            CurrentManager.ProtectedRemoveListener(source, listener);
        }

        /// <summary>
        /// One instance per type, created and registered on first use.
        /// </summary>
        private static ThemeChangedEventManager CurrentManager
        {
            get
            {
                var manager_type = typeof(ThemeChangedEventManager);
                var manager = GetCurrentManager(manager_type) as ThemeChangedEventManager;

                if (manager == null)
                {
                    manager = new ThemeChangedEventManager();
                    SetCurrentManager(manager_type, manager);
                }

                return manager;
            }
        }
    }
}
