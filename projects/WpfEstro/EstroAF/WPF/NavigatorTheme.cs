/*
 * Gives the UI one lazily created navigator theme manager and its resource set. NavigatorTheme
 * asks ThemeFactory for the manager on first use and caches it. A null from the factory is not
 * cached, so the next access asks again.
 */
using System.Runtime.CompilerServices;
using Pellarex.EstroAF.WPF;
using Pellarex.EstroAF.WPF.Core;

namespace Pellarex.EstroAF.WPF
{
    public class NavigatorThemeManager : AbstractThemeManager<NavigatorThemeResources>
    {
        public NavigatorThemeManager()
        {

        }

        public void ApplyUserSetting(Pellarex.EstroAF.Core.UIUserSettings settings)
        {
            // Control themes are applied before navigator themes, each keyed by its name.
            base.ApplyUserSetting<ControlThemeManager>("WpfControls", settings);
            base.ApplyUserSetting<NavigatorThemeManager>("WpfFluentNavigator", settings);
        }
    }

    public static class NavigatorTheme
    {
        private static NavigatorThemeManager mInstance = null;

        public static NavigatorThemeManager Instance
        {
            get
            {
                return GetNavigatorThemeManagerCore();
            }
        }

        public static NavigatorThemeResources ThemedResources
        {
            get
            {
                return GetThemedResourcesCore();
            }
        }

        /// <summary>
        /// assemblyName matters only until a manager is cached; after that every call returns the
        /// cached one whatever name it passes.
        /// </summary>
        private static NavigatorThemeManager GetNavigatorThemeManagerCore(string assemblyName = "WpfFluentNavigator")
        {
            if (mInstance == null)
            {
                mInstance = ThemeFactory.Get<NavigatorThemeManager>(assemblyName);
            }

            return mInstance;
        }

        private static NavigatorThemeResources GetThemedResourcesCore(string assemblyName = "WpfFluentNavigator")
        {
            var instance = GetNavigatorThemeManagerCore(assemblyName);
            // Null when no manager could be obtained; IconHelper reads brushes straight from this
            // value.
            if (instance != null)
            {
                return instance.GetResources();
            }
            return null;
        }
    }
}
