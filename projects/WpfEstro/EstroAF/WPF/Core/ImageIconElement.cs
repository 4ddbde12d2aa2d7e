/*
 * Declares the attached properties an icon element reads to pick its glyph, its fill brushes and
 * its typeface name. The Get and Set pairs are the static accessors that XAML needs for attached
 * properties. Only Icon is not inherited, so each element must set its own glyph, while colours
 * and font flow down from containers.
 */
using System.Windows;
using System.Windows.Media;

namespace Pellarex.EstroAF.WPF.Core
{
    /// <summary>
    /// Owner of the properties shared by the image icons (ImageIcon and the controls that add
    /// themselves as owners). The brushes and the typeface name are inherited, so setting them on
    /// a container colours every icon inside it.
    /// </summary>
    public static class ImageIconElement
    {
        /// <summary>
        /// Defaults to None. For that value IconImageHelper.CreateImageSource returns null instead
        /// of an image.
        /// </summary>
        public static readonly DependencyProperty IconProperty = DependencyProperty.RegisterAttached("Icon", typeof(IconImages), typeof(ImageIconElement),
            new FrameworkPropertyMetadata(IconImages.None));

        /// <summary>
        /// Null by default. When a null brush reaches IconImageHelper, it fills the glyph with
        /// black.
        /// </summary>
        public static readonly DependencyProperty IconBrushProperty = DependencyProperty.RegisterAttached("IconBrush", typeof(Brush), typeof(ImageIconElement),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.Inherits));

        /// <summary>
        /// Inherited like IconBrush. It is null until an element or an ancestor sets it.
        /// </summary>
        public static readonly DependencyProperty IsCheckedIconBrushProperty = DependencyProperty.RegisterAttached("IsCheckedIconBrush", typeof(Brush), typeof(ImageIconElement),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.Inherits));

        /// <summary>
        /// Holds the typeface as a name string rather than a Typeface object. It is inherited and
        /// null by default.
        /// </summary>
        public static readonly DependencyProperty TypeFaceNameProperty = DependencyProperty.RegisterAttached("TypeFaceName", typeof(string), typeof(ImageIconElement),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.Inherits));

        /// <summary>
        /// GetValue returns the local, inherited or default value, so an element that never set
        /// Icon reads None.
        /// </summary>
        public static IconImages GetIcon(DependencyObject obj)
        {
            return (IconImages)obj.GetValue(IconProperty);
        }

        public static void SetIcon(DependencyObject obj, IconImages value)
        {
            obj.SetValue(IconProperty, value);
        }

        public static Brush GetIconBrush(DependencyObject obj)
        {
            return (Brush)obj.GetValue(IconBrushProperty);
        }

        public static void SetIconBrush(DependencyObject obj, Brush value)
        {
            obj.SetValue(IconBrushProperty, value);
        }

        public static Brush GetIsCheckedIconBrush(DependencyObject obj)
        {
            return (Brush)obj.GetValue(IsCheckedIconBrushProperty);
        }

        public static void SetIsCheckedIconBrush(DependencyObject obj, Brush value)
        {
            obj.SetValue(IsCheckedIconBrushProperty, value);
        }

        public static string GetTypeFaceName(DependencyObject obj)
        {
            return (string)obj.GetValue(TypeFaceNameProperty);
        }

        public static void SetTypeFaceName(DependencyObject obj, string value)
        {
            obj.SetValue(TypeFaceNameProperty, value);
        }
    }
}
