/*
 * Renders an icon glyph from a font as the Image source, using Icon, brushes and typeface
 * properties shared with ImageIconElement through AddOwner. On Loaded, which is handled once, it
 * resolves the typeface, then the brushes, then builds the source with IconImageHelper. After
 * load, a change to IconBrush, IsCheckedIconBrush or IsChecked rebuilds the source. Resolved
 * brushes are cached in mIconBrush and mIsCheckedIconBrush and cleared when the matching property
 * changes, and IsChecked chooses which of the two brushes is drawn.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Pellarex.EstroAF.WPF.Core
{
    public class ImageIcon : Image
    {
        /// <summary>
        /// AddOwner shares the property with ImageIconElement, so both types use the same property
        /// identity and default metadata.
        /// </summary>
        public static readonly DependencyProperty IconProperty = ImageIconElement.IconProperty.AddOwner(typeof(ImageIcon));

        /// <summary>
        /// Captures the IconBrush value at initialization and on each change; EnsureForeground
        /// prefers it over the theme color.
        /// </summary>
        private Brush mXamlIconBrush;
        public static readonly DependencyProperty IconBrushProperty = ImageIconElement.IconBrushProperty.AddOwner(
           typeof(ImageIcon), new FrameworkPropertyMetadata(null, OnIconBrushChanged));
        
        /// <summary>
        /// Read through GetTypeFaceName; "REGULAR", in any letter case, selects the regular icon
        /// font and any other value selects the solid one.
        /// </summary>
        private static readonly DependencyProperty TypeFaceNameProperty = ImageIconElement.TypeFaceNameProperty.AddOwner(typeof(ImageIcon));

        private Brush mXamlIsCheckedIconBrush;
        public static readonly DependencyProperty IsCheckedIconBrushProperty = ImageIconElement.IsCheckedIconBrushProperty.AddOwner(
        typeof(ImageIcon), new FrameworkPropertyMetadata(null , OnIsCheckedIconBrushChanged));

        /// <summary>
        /// Filled by EnsureTypeface at load only when it is still null.
        /// </summary>
        public static readonly DependencyProperty TypefaceProperty = DependencyProperty.Register("Typeface", typeof(Typeface), typeof(ImageIcon), new FrameworkPropertyMetadata(null));

        public static readonly DependencyProperty IsCheckedProperty = DependencyProperty.Register("IsChecked" , typeof(bool) , typeof(ImageIcon) , new FrameworkPropertyMetadata(false , OnIsCheckedChanged));
        
        public IconImages Icon
        {
            get
            {
                return (IconImages)GetValue(IconProperty);
            }
            set
            {
                SetValue(IconProperty, value);
            }
        }
        
        public Brush IconBrush
        {
            get
            {
                return (Brush)GetValue(IconBrushProperty);
            }
            set
            {
                SetValue(IconBrushProperty, value);
            }
        }
        
        /// <summary>
        /// Resolved brush handed to CreateImageSource; null marks it for resolution on the next
        /// EnsureForeground.
        /// </summary>
        private Brush mIconBrush;
        /// <summary>
        /// Before Loaded only the captured brush is updated, because the Loaded handler resolves
        /// brushes and builds the source anyway.
        /// </summary>
        private static void OnIconBrushChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var imageIcon = (ImageIcon)d;
            imageIcon.mXamlIconBrush = imageIcon.IconBrush;
            if (imageIcon.IsLoaded == true)
            {
                imageIcon.mIconBrush = null;
                imageIcon.EnsureForeground();
                imageIcon.EnsureSource();
            }
        }

        public static string GetTypeFaceName(DependencyObject obj)
        {
            return (string)obj.GetValue(TypeFaceNameProperty);
        }

        public static void SetTypeFaceName(DependencyObject obj, string value)
        {
            obj.SetValue(TypeFaceNameProperty, value);
        }
        
        public Brush IsCheckedIconBrush
        {
            get
            {
                return (Brush)GetValue(IsCheckedIconBrushProperty);
            }
            set
            {
                SetValue(IsCheckedIconBrushProperty, value);
            }
        }
        
        private Brush mIsCheckedIconBrush;
        private static void OnIsCheckedIconBrushChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var imageIcon = (ImageIcon)d;
            imageIcon.mXamlIsCheckedIconBrush = imageIcon.IsCheckedIconBrush;
            if (imageIcon.IsLoaded == true)
            {
                imageIcon.mIsCheckedIconBrush = null;
                imageIcon.EnsureForeground();
                imageIcon.EnsureSource();
            }
        }

        public Typeface Typeface
        {
            get
            {
                return (Typeface)GetValue(TypefaceProperty);
            }
            set
            {
                SetValue(TypefaceProperty, value);
            }
        }

        public bool IsChecked
        {
            get { return (bool)GetValue(IsCheckedProperty); }
            set { SetValue(IsCheckedProperty, value); }
        }

        /// <summary>
        /// Switching IsChecked only changes which cached brush is used, so the brushes are not
        /// resolved again.
        /// </summary>
        private static void OnIsCheckedChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var imageIcon = (ImageIcon)d;
            if (imageIcon.IsLoaded == true)
            {
                imageIcon.EnsureSource();
            }
        }

        public ImageIcon()
        {
            this.SnapsToDevicePixels = true;
        }

        /// <summary>
        /// Captures brushes set in XAML before Loaded and asks for high-quality scaling of the
        /// generated image.
        /// </summary>
        protected override void OnInitialized(System.EventArgs e)
        {
            base.OnInitialized(e);

            //on recupere les brush
            mXamlIconBrush = IconBrush;
            mXamlIsCheckedIconBrush = IsCheckedIconBrush;

            RenderOptions.SetBitmapScalingMode(this, BitmapScalingMode.HighQuality);

            this.Loaded += ImageIcon_Loaded;
        }

        /// <summary>
        /// The handler removes itself, so the one-time setup does not run again on a later Loaded;
        /// the source comes last because it needs both the typeface and the brushes.
        /// </summary>
        private void ImageIcon_Loaded(object sender , RoutedEventArgs e)
        {
            this.Loaded -= ImageIcon_Loaded;
            
            EnsureTypeface();
            EnsureForeground();
            EnsureSource();
            WpfUtility.IsDesignMode(this);
        }

        /// <summary>
        /// IconImages.None clears the image instead of rendering an empty glyph.
        /// </summary>
        private void EnsureSource()
        {
            if (Icon != IconImages.None)
            {
                Source = IconImageHelper.CreateImageSource(Icon, IsChecked == true ? mIsCheckedIconBrush : mIconBrush, Typeface, 100);
            }
            else
            {
                Source = null;
            }
        }

        /// <summary>
        /// In design mode the typeface is always replaced by a font loaded from the assembly's
        /// resources; at run time it is filled only when unset, from the TypeFaceName attached
        /// value.
        /// </summary>
        private void EnsureTypeface()
        {
            if (WpfUtility.IsDesignMode(this))
            {
                var familly = new FontFamily(new System.Uri("pack://application:,,,/WpfEstro;component/"), "./Resources/#Font Awesome 5 Free Solid");
                Typeface = new Typeface(familly, FontStyles.Normal, FontWeights.Normal, FontStretches.Normal);
            }
            else
            {
                if (Typeface == null)
                {
                    string typeFaceName = GetTypeFaceName(this);
                    if (string.IsNullOrEmpty(typeFaceName))
                    {
                        Typeface = ControlTheme.ThemedResources.IconFontSolidTypeface;
                    }
                    else
                    {
                        if (typeFaceName.ToUpper() == "REGULAR")
                        {
                            Typeface = ControlTheme.ThemedResources.IconFontRegularTypeface;
                        }
                        else
                        {
                            Typeface = ControlTheme.ThemedResources.IconFontSolidTypeface;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// In design mode both brushes get the same fixed color; at run time each cached brush is
        /// resolved only when it is null.
        /// </summary>
        private void EnsureForeground()
        {
            if (WpfUtility.IsDesignMode(this))
            {
                mIconBrush = new SolidColorBrush(Color.FromRgb(53, 89, 126));
                mIsCheckedIconBrush = new SolidColorBrush(Color.FromRgb(53, 89, 126));
            }
            else
            {
                // Precedence is the cached brush, then the brush captured from XAML, then the
                // current property value, then the theme color.
                if (mIconBrush == null)
                {
                    if (mXamlIconBrush == null)
                    {
                        mIconBrush = IconBrush ?? ControlTheme.ThemedResources.IconColor;
                    }
                    else
                    {
                        mIconBrush = mXamlIconBrush;
                    }
                }

                if (mIsCheckedIconBrush == null)
                {
                    if (mXamlIsCheckedIconBrush == null)
                    {
                        mIsCheckedIconBrush = IsCheckedIconBrush ?? ControlTheme.ThemedResources.SelectedIconColor;
                    }
                    else
                    {
                        mIsCheckedIconBrush = mXamlIsCheckedIconBrush;
                    }
                }
            }
        }
    }
}
