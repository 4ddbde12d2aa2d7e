namespace Pellarex.EstroAF.WPF.Core
{
    /// <summary>
    /// Access point to the controls' theme manager and its resources, loaded by ThemeFactory under
    /// the name "WpfControls".
    /// </summary>
    public static class ControlTheme
    {
        /// <summary>
        /// Created lazily on first access. A null from the factory is not cached, so the next
        /// access tries again.
        /// </summary>
        private static ControlThemeManager mInstance = null;

        public static ControlThemeManager Instance
        {
            get
            {
                if (mInstance == null)
                {
                    mInstance = ThemeFactory.Get<ControlThemeManager>("WpfControls");
                }

                return mInstance;
            }
        }

        /// <summary>
        /// Returns null when no theme manager could be obtained.
        /// </summary>
        public static ControlThemeResources ThemedResources
        {
            get
            {
                return Instance?.GetResources();
            }
        }
    }
}
