/*
 * Defines an inheritable attached IconBrush property, null by default, so a brush set on a ribbon
 * container reaches the icons inside it unless they set their own.
 */
using System.Windows;
using System.Windows.Media;

namespace Pellarex.EstroAF.WPF.Core
{
    public static class RibbonIconElement
    {
        public static readonly DependencyProperty IconBrushProperty =
            DependencyProperty.RegisterAttached("IconBrush", typeof(Brush), typeof(RibbonIconElement), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.Inherits));

        public static Brush GetIconBrush(DependencyObject obj)
        {
            return (Brush)obj.GetValue(IconBrushProperty);
        }

        public static void SetIconBrush(DependencyObject obj, Brush value)
        {
            obj.SetValue(IconBrushProperty, value);
        }
    }
}
