/*
 * Declares an inheritable attached bool property, GenerateColumnsOnLoaded, defaulting to false,
 * with the usual static get and set accessors.
 */
using System.Windows;

namespace Pellarex.EstroAF.WPF
{
    public class ListViewElement
    {
        public static bool GetGenerateColumnsOnLoaded(DependencyObject obj)
        {
            return (bool)obj.GetValue(GenerateColumnsOnLoadedProperty);
        }

        public static void SetGenerateColumnsOnLoaded(DependencyObject obj, bool value)
        {
            obj.SetValue(GenerateColumnsOnLoadedProperty, value);
        }

        /// <summary>
        /// Inherits lets a value set on an ancestor reach every descendant that does not set its
        /// own.
        /// </summary>
        public static readonly DependencyProperty GenerateColumnsOnLoadedProperty =
            DependencyProperty.RegisterAttached("GenerateColumnsOnLoaded", typeof(bool), typeof(ListViewElement), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.Inherits));
    }
}
