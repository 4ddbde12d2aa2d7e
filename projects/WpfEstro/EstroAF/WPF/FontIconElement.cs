using System.Windows;
using System.Windows.Media;

namespace Pellarex.EstroAF.WPF
{
    /// <summary>
    /// Owner of the properties shared by the font icons (FontIcon and the controls that add
    /// themselves as owners). The brushes and the typeface name are inherited, so setting them on
    /// a container colours every icon inside it.
    /// </summary>
    public static class FontIconElement
    {
        public static readonly DependencyProperty IconProperty = DependencyProperty.RegisterAttached("Icon", typeof(IconImages), typeof(FontIconElement),
            new FrameworkPropertyMetadata(IconImages.None));

        public static readonly DependencyProperty IconBrushProperty = DependencyProperty.RegisterAttached("IconBrush", typeof(Brush), typeof(FontIconElement),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.Inherits));

        public static readonly DependencyProperty IsCheckedIconBrushProperty = DependencyProperty.RegisterAttached("IsCheckedIconBrush", typeof(Brush), typeof(FontIconElement),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.Inherits));

        public static readonly DependencyProperty TypeFaceNameProperty = DependencyProperty.RegisterAttached("TypeFaceName", typeof(string), typeof(FontIconElement),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.Inherits));

        public static void SetIconBrush(DependencyObject obj, Brush value)
        {
            obj.SetValue(IconBrushProperty, value);
        }
    }
}
