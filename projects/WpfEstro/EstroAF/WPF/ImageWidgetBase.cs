/*
 * Widget that shows a scaled product image for its entity's CodArt, fetched from the widget's
 * image service and animated with a themed storyboard when one exists. Loading can start from
 * SetEntity or from OnApplyTemplate. It is skipped while the controller is suspended and otherwise
 * queued to the thread pool, while every control change is marshalled to the dispatcher. A failed
 * fetch shows the not-available text instead, and empty image data shows a themed placeholder.
 * Clicking a real image opens a product gallery in a child window of the parent item window.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using Pellarex.EstroAF;
using Pellarex.EstroAF.CommandPattern;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.WPF.Core;
using Border = System.Windows.Controls.Border;
using Image = System.Windows.Controls.Image;

namespace Pellarex.EstroAF.WPF
{
    public class ImageWidgetBase : WidgetBase
    {
        #region Fields

        /// <summary>
        /// May stay null when the resource isn't found, in which case RunAnimation does nothing.
        /// </summary>
        private System.Windows.Media.Animation.Storyboard mImageAnimation;

        #endregion Fields

        #region Controls

        TextBlock tblNotAvailable;
        Image img;
        Border border;

        #endregion Controls

        ImageWidgetEntity mEntity;

        public ImageWidgetBase()
            : base()
        {
            this.DefaultStyleKey = typeof(ImageWidgetBase);
        }

        #region FrameworkElement Override

        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);
            mImageAnimation = this.SafeFindResource<System.Windows.Media.Animation.Storyboard>("ImageWidgetBase.Animation", false);
        }

        internal void SetEntity(ImageWidgetEntity entity)
        {
            mEntity = entity;

            // Before the template is applied img is null and GetScaledImage returns at once;
            // OnApplyTemplate repeats the load once the parts exist.
            if (string.IsNullOrEmpty(entity.CodArt) == false)
                LoadScaledImage(entity.CodArt);
        }

        private bool IsSuspended()
        {
            // Read on the UI thread because DataContext is a dependency property; a DataContext
            // that is not an IUIWidgetController counts as suspended.
            return this.Dispatcher.SafeInvoke(() =>
            {
                var controller = this.DataContext as IUIWidgetController;
                return controller == null || controller.IsSuspended;
            }, CancellationToken);
        }

        public void LoadScaledImage(string codArt)
        {
            if (IsSuspended() == true) return;

            ThreadPoolHelper.QueueUserWorkItem(new System.Action(() =>
            {
                GetScaledImage(codArt);
            }), CancellationToken);
        }

        #endregion FrameworkElement Override

        #region Control Override

        public override void OnApplyTemplate()
        {
            tblNotAvailable = this.Template.FindName("tblNotAvailable", this) as TextBlock;
            img = this.Template.FindName( "img", this) as Image;
            border = this.Template.FindName("border", this) as Border;

			base.OnApplyTemplate();

            // tblNotAvailable and border are used without a null check, so the template has to
            // provide them; img may be absent, which disables loading.
            tblNotAvailable.Visibility = Visibility.Hidden;
            tblNotAvailable.Foreground = ControlTheme.ThemedResources.FontColor;
            tblNotAvailable.FontSize = ControlTheme.ThemedResources.FontSize;
            border.BorderBrush = ControlTheme.ThemedResources.ControlBorder;

            if (mEntity != null && string.IsNullOrEmpty(mEntity.CodArt) == false)
                if (img != null)
                    LoadScaledImage(mEntity.CodArt);
        }

        #endregion Control Override

        #region ImageWidgetBase Methods

        private void Img_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            ShowImageCarousel();
        }

        private void ShowImageCarousel()
        {
            if (this.ParentWindow is ItemWindowBase)
            {
                var window = this.ParentWindow as ItemWindowBase;
                if (this.mModelView is ImageWidgetManager)
                {
                    var manager = this.mModelView as ImageWidgetManager;
                    // The gallery takes 90% of the window in each direction, e.g. 900 by 720 for a
                    // 1000 by 800 window.
                    WidgetProductGallery carouselControl = new WidgetProductGallery()
                    {
                        Width = window.ActualWidth * 0.9,
                        Height = window.ActualHeight * 0.9,
                        CancellationToken = this.CancellationToken,
                    };
                    carouselControl.Init(manager.Entity.CodArt, mWidgetItemServiceClient.Image, ServiceExceptionHandler);
                    window.ShowChildWindowAsync(carouselControl, new TextItem("Galleria immagini"), null, ServiceExceptionHandler);
                }
            }
        }

        #endregion ImageWidgetBase Methods

        #region UIWidget Overide Members

        protected override UIWidgetManagerBase GetUIWidgetManagerInstance()
        {
            ImageWidgetManager manager = new ImageWidgetManager(this);
            (manager as IUIManager).CommandReceiver = this;
            // The manager becomes the DataContext, which IsSuspended later reads as the
            // controller.
            this.DataContext = manager;
            return manager;
        }

        private void GetScaledImage(string codArt)
        {
            if (this.img == null)
                return;

            IsLoading = true;

            // The previous image is cleared and the element reset to opacity 0 before the request,
            // so the old picture is gone while the new one loads.
            this.Dispatcher.SafeInvoke(new System.Action(() =>
            {
                this.img.Opacity = 0;
                this.img.Source = null;
                this.img.Visibility = Visibility.Visible;
                this.tblNotAvailable.Visibility = Visibility.Hidden;
            }), CancellationToken);
            // Requests the image with a size argument of 150; both callbacks hop back to the
            // dispatcher before touching controls or IsLoading.
            mWidgetItemServiceClient.Image.GetScaledImageAsync(codArt, 150, bytes =>
            {
                this.Dispatcher.SafeInvoke(new System.Action(() =>
                {
                    SetImageContent(bytes);
                    // The fetched bytes, possibly empty, are kept on the entity.
                    mEntity.ImageBytes = bytes;
                    IsLoading = false;
                    RunAnimation();

                }), CancellationToken);
            }, ex =>
            {
                this.Dispatcher.SafeInvoke(new System.Action(() =>
                {
                    IsLoading = false;

                    // On failure the image is hidden in favour of the not-available text before
                    // the error goes to ServiceExceptionHandler.
                    this.img.Visibility = Visibility.Hidden;
                    this.tblNotAvailable.Visibility = Visibility.Visible;

                    ServiceExceptionHandler(ex);
                }), CancellationToken);
            });
        }

        internal void SetImageContent(byte[] imageData)
        {
            if (this.img == null)
                return;

            this.Dispatcher.SafeInvoke(new System.Action(() =>
            {
                Stream stream = null;

                // Detaching first keeps the click handler attached at most once, however many
                // times the image reloads.
                this.img.MouseLeftButtonUp -= Img_MouseLeftButtonUp;
                // Null or zero-length data loads the themed no_image.png resource and leaves the
                // image unclickable, so the gallery opens only for real images.
                if (imageData == null || imageData.Length == 0)
                {
                    stream = EmbeddedResourceHelper.GetResource($"Pellarex.EstroAF.WPF.Themes.{ControlTheme.Instance.ThemeName}.Images.no_image.png", typeof(ImageWidgetBase).Assembly);
                }
                else
                {
                    stream = new MemoryStream(imageData);
                    this.img.MouseLeftButtonUp += Img_MouseLeftButtonUp;
                }

                var bitmapImage = new BitmapImage();
                bitmapImage.BeginInit();
                bitmapImage.StreamSource = stream;
                bitmapImage.EndInit();

                this.img.Source = bitmapImage;
                // The element is sized to the bitmap's pixel dimensions rather than stretched.
                this.img.Width = bitmapImage.PixelWidth;
                this.img.Height = bitmapImage.PixelHeight;
            }), CancellationToken);
        }

        private void RunAnimation()
        {
            if (mImageAnimation != null)
                mImageAnimation.Begin(this.img);
        }

        #endregion UIWidget Overide Members

        /// <summary>
        /// Stops the animation and detaches the click handler before clearing references and
        /// handing over to the base disposal.
        /// </summary>
        protected override void OnDispose()
        {
            if (mImageAnimation != null) mImageAnimation.Stop();
            mImageAnimation = null;
            if (this.img != null) img.MouseLeftButtonUp -= Img_MouseLeftButtonUp;
            this.img = null;
            this.mEntity = null;
            base.OnDispose();
        }

        protected override void OnResume()
        {
            base.OnResume();
            // Resume and suspend only toggle the image's visibility; a pending load is not
            // restarted here.
            this.img.Visibility = Visibility.Visible;
        }

        protected override void OnSuspend()
        {
            base.OnSuspend();
            this.img.Visibility = Visibility.Hidden;
        }
    }
}
