using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Pellarex.EstroAF.WPF.Core
{
    /// <summary>
    /// This control is an extend Image control that is designed to provide better control over presentation of image.
    /// It supports automatic numerical resize and dims the image when disabled.
    /// </summary>
    public class Image : System.Windows.Controls.Image
    {
        #region fields

        string mImageUri;

        /// <summary>
        /// Dependency property of DesiredWidth
        /// </summary>
        public static readonly DependencyProperty DesiredWidthProperty = DependencyProperty.Register(nameof(DesiredWidth), typeof(double), typeof(Image), new FrameworkPropertyMetadata(double.NaN, OnUserDesireSizeChanged, null));

        /// <summary>
        /// Dependency property of DesiredHeight
        /// </summary>
        public static readonly DependencyProperty DesizedHeightProperty = DependencyProperty.Register(nameof(DesizedHeight), typeof(double), typeof(Image), new FrameworkPropertyMetadata(double.NaN, OnUserDesireSizeChanged, null));
        #endregion

        #region constructor
        static Image()
        {
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(Image), new FrameworkPropertyMetadata(typeof(Image)));
            // Default stays true; the callback dims the control to half opacity when disabled.
            UIElement.IsEnabledProperty.OverrideMetadata(typeof(Image), new FrameworkPropertyMetadata(true, OnIsEnabledChanged, null));
            

            System.Windows.Controls.Image.SourceProperty.AddOwner(typeof(Image), new FrameworkPropertyMetadata(null, null, OnSourceCoerced));
        }
        #endregion

        #region properties
        public double DesiredWidth
        {
            get { return (double)GetValue(DesiredWidthProperty); }
            set { SetValue(DesiredWidthProperty, value); }
        }

        public double DesizedHeight
        {
            get { return (double)GetValue(DesizedHeightProperty); }
            set { SetValue(DesizedHeightProperty, value); }
        }

        #endregion
        #region functions

        //static function responding to property changes
        static void OnUserDesireSizeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as Image).EnsureImageSize();
        }

        //when enabled state changed, it should change the visual state of the control to represent disabled status
        void EnsureVisualState()
        {
            Opacity = IsEnabled ? 1.0 :0.5;
        }

        //ensures the image size combination of image original pixel size and user input value
        void EnsureImageSize()
        {
            BitmapSource ImageBitMap = this.Source as BitmapSource;
            if (ImageBitMap != null)
            {
                // Pixel size is applied first so that a positive desired value can override each
                // axis on its own. A 200x100 bitmap with DesiredWidth 50 ends at 50x100, with no
                // aspect scaling.
                Width = ImageBitMap.PixelWidth;
                Height = ImageBitMap.PixelHeight;
            }
            // Zero, negative and NaN leave the pixel size in place.
            if (!double.IsNaN(DesiredWidth) && DesiredWidth > 0)
            {
                Width = DesiredWidth;
            }

            if (!double.IsNaN(DesizedHeight) && DesizedHeight > 0)
            {
                Height = DesizedHeight;
            }

            // Hides only when both are exactly zero. The NaN default never equals zero, so an
            // unset control stays visible. Hidden still reserves layout space, and the sizes set
            // above remain.
            if (DesiredWidth == 0 && DesizedHeight == 0)
            {
                this.Visibility = Visibility.Hidden;
                return;
            }

            this.Visibility = Visibility.Visible;

        }

        /// <summary>
        /// responds to the IsEnabled property change - when the value IsEnabled is changed, we should change the visual state of the control
        /// </summary>
        static void OnIsEnabledChanged(DependencyObject dep, DependencyPropertyChangedEventArgs e)
        { 
            (dep as Image).EnsureVisualState();
        }
        

        /// <summary>
        /// retrieve image when uri provided in the property
        /// </summary>
        static object OnSourceCoerced(DependencyObject dep, object value)
        {
            Image imgCtrl = (dep as Image);
            // A Uri value is recorded only while no uri is stored; later Uri values pass
            // through without replacing it.
            if (string.IsNullOrEmpty(imgCtrl.mImageUri))
            {
                if (value != null && value is Uri)
                {
                    imgCtrl.mImageUri = value.ToString();
                }
            }

            if (value is string)
            {
                // A string value is stored as the uri and replaced by a bitmap loaded from it as
                // an absolute uri.
                imgCtrl.mImageUri = (string)value;
                return WpfUtility.LoadResource<System.Windows.Media.Imaging.BitmapSource>(new Uri(imgCtrl.mImageUri, UriKind.Absolute));
            }

            return value;
        }

        /// <summary>
        /// convert image to gray
        /// </summary>
        static ImageSource ConvertToGray(ImageSource value)
        {
            if (value == null)
            {
                return null;
            }
            BitmapSource bmp = (BitmapSource)value;
            if (bmp.Format == PixelFormats.Bgra32)
            {
                // Four bytes per pixel, so a 10x5 image needs 200 bytes and a row stride of 40.
                byte[] pixels = new byte[bmp.PixelHeight * bmp.PixelWidth * 4];
                byte[] newPixels = new byte[pixels.Length];

                bmp.CopyPixels(pixels, bmp.PixelWidth * 4, 0);

                // i starts at 3, the alpha byte of each BGRA quad; i-3, i-2 and i-1 are blue,
                // green and red.
                for (int i = 3; i < pixels.Length; i += 4)
                {
                    // Gray is the plain average: B=30, G=60, R=90 gives 180/3 = 60.
                    int b = pixels[i - 3] + pixels[i - 2] + pixels[i - 1];

                    if (b != 0)
                    {
                        b = b / 3;
                    }

                    // Alpha is copied unchanged so transparency is kept.
                    newPixels[i] = pixels[i];

                    newPixels[i - 3] = (byte)b;
                    newPixels[i - 2] = (byte)b;
                    newPixels[i - 1] = (byte)b;
                }

                // The result is always 96 DPI, whatever the source DPI was.
                return BitmapSource.Create(bmp.PixelWidth,
                    bmp.PixelHeight,
                    96.0,
                    96.0,
                    PixelFormats.Bgra32,
                    null,
                    newPixels,
                    bmp.PixelWidth * 4);
            }
            else
            {
                // Formats other than Bgra32 come back unchanged.
                return value;
            }
        }
        #endregion

        #region licensing
        string mLicenseGroup;
        public string LicenseGroup
        {
            get
            {
                return mLicenseGroup;
            }
            set
            {
                // The licence check runs only on a real change to a non-empty group, and never in
                // the designer.
                if (mLicenseGroup != value)
                {
                    mLicenseGroup = value;
                    if (!string.IsNullOrEmpty(value) && !WpfUtility.IsDesignMode(this))
                    {
                        Pellarex.EstroAF.WPF.WpfUtility.CheckLicenseGroup(this, value);
                    }
                }
            }
        }
        #endregion
    }
}
