using System.Windows;

namespace Pellarex.EstroAF.WPF.Core
{
    public static partial class WindowUtility
    {
        /// <summary>
        /// Walks the visual tree under parent and returns the first element with the given name,
        /// or null when there is none.
        /// </summary>
        public static FrameworkElement GetElementFromName(DependencyObject parent, string name)
        {
            if (parent == null || string.IsNullOrEmpty(name))
                return null;
            return parent.FindVisualChild<FrameworkElement>(element => element.Name == name);
        }
    }
}
