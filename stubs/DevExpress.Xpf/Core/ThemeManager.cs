// Stand-in for DevExpress WPF themes (assembly DevExpress.Xpf.Core, namespace
// DevExpress.Xpf.Core), which no package registry serves. Only the members the project calls
// are here, written from those calls.

using System.Windows;

namespace DevExpress.Xpf.Core
{
    /// <summary>
    /// Keeps the theme chosen for an element as an inherited attached value, so the element's
    /// children share it.
    /// </summary>
    public static class ThemeManager
    {
        public static readonly DependencyProperty ThemeProperty = DependencyProperty.RegisterAttached("Theme", typeof(Theme), typeof(ThemeManager), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.Inherits));

        /// <summary>
        /// Null when no theme was set on the element or its ancestors.
        /// </summary>
        public static Theme GetTheme(DependencyObject element)
        {
            return (Theme)element.GetValue(ThemeProperty);
        }

        public static void SetTheme(DependencyObject element, Theme theme)
        {
            element.SetValue(ThemeProperty, theme);
        }
    }
}
