/*
 * Defines seven SDK window variants, one per framework window base, that all implement IAutoWindow
 * and build their body from the configured extension UI containers through WindowSDKHelper. Each
 * one sets manual sizing of 500 by 120 with an 800 height cap in OnInitialized, before the base
 * initializes. Six of them then raise MinHeight to 500 and remove the cap in OnApplyTemplate.
 * GetExtensionUIContainers hands a filtered, null-tolerant container list to the base.
 * WindowSDKModal instead reads mConfig, lets the window size itself outside its owner, and takes
 * its width and height from the root element of the main container's XAML.
 */
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.WPF.Core;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Xml.Linq;

namespace Pellarex.EstroAF.WPF
{
    #region  SDK
    /// <summary>
    /// SDK variant of the action-view window.
    /// </summary>
    public class WindowSDKActionView : WindowActionViewBase, IAutoWindow
    {
        public WindowSDKActionView()
            : base()
        {
        }

        protected override void OnInitialized(EventArgs e)
        {
            // Content is set before base.OnInitialized, and Config.Extension.UIContainers is
            // dereferenced directly, so the configuration must be present by the time the window
            // initializes.
            SizeToContent = System.Windows.SizeToContent.Manual;
            this.Height = 120;
            this.Width = 500;
            this.MaxHeight = 800;
            Content = WindowSDKHelper.ExtractMainContent(Config.Extension.UIContainers, 120);
            base.OnInitialized(e);
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // Runs after the template is applied. Because WPF lets MinHeight win over Height, the
            // initial 120 effectively becomes at least 500, and the 800 cap from OnInitialized is
            // removed.
            MinHeight = 500;
            MaxHeight = double.PositiveInfinity;
        }

        protected override List<UIContainer> GetExtensionUIContainers()
        {
            // The null-conditional chain passes null to the filter when Config or its Extension is
            // missing.
            return WindowSDKHelper.FilterUIContainerForContent(Config?.Extension?.UIContainers);
        }
    }

    /// <summary>
    /// Active-card variant, with sizing and content identical to WindowSDKActionView.
    /// </summary>
    public class WindowSDKActiveCard : WindowActiveCardBase, IAutoWindow
    {
        public WindowSDKActiveCard()
            : base()
        {
        }

        protected override void OnInitialized(EventArgs e)
        {
            SizeToContent = System.Windows.SizeToContent.Manual;
            this.Height = 120;
            this.Width = 500;
            this.MaxHeight = 800;
            Content = WindowSDKHelper.ExtractMainContent(Config.Extension.UIContainers, 120);
            base.OnInitialized(e);
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            MinHeight = 500;
            MaxHeight = double.PositiveInfinity;
        }

        protected override List<UIContainer> GetExtensionUIContainers()
        {
            return WindowSDKHelper.FilterUIContainerForContent(Config?.Extension?.UIContainers);
        }
    }

    /// <summary>
    /// Card variant, with the same initialization and container filtering as the other variants.
    /// </summary>
    public class WindowSDKCard : WindowCardBase, IAutoWindow
    {
        public WindowSDKCard()
            : base()
        {
        }

        protected override void OnInitialized(EventArgs e)
        {
            SizeToContent = System.Windows.SizeToContent.Manual;
            this.Height = 120;
            this.Width = 500;
            this.MaxHeight = 800;
            Content = WindowSDKHelper.ExtractMainContent(Config.Extension.UIContainers, 120);
            base.OnInitialized(e);
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            MinHeight = 500;
            MaxHeight = double.PositiveInfinity;
        }

        protected override List<UIContainer> GetExtensionUIContainers()
        {
            return WindowSDKHelper.FilterUIContainerForContent(Config?.Extension?.UIContainers);
        }
    }

    /// <summary>
    /// Data-view variant, with the same initialization and container filtering as the other
    /// variants.
    /// </summary>
    public class WindowSDKDataView : WindowDataViewBase, IAutoWindow
    {
        public WindowSDKDataView()
            : base()
        {
        }

        protected override void OnInitialized(EventArgs e)
        {
            SizeToContent = System.Windows.SizeToContent.Manual;
            this.Height = 120;
            this.Width = 500;
            this.MaxHeight = 800;
            Content = WindowSDKHelper.ExtractMainContent(Config.Extension.UIContainers, 120);
            base.OnInitialized(e);
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            MinHeight = 500;
            MaxHeight = double.PositiveInfinity;
        }

        protected override List<UIContainer> GetExtensionUIContainers()
        {
            return WindowSDKHelper.FilterUIContainerForContent(Config?.Extension?.UIContainers);
        }
    }

    /// <summary>
    /// Modal variant. It reads mConfig instead of Config and does not override OnApplyTemplate, so
    /// the window keeps the sizes set during initialization.
    /// </summary>
    public class WindowSDKModal : WindowModalBase, IAutoWindow
    {
        public WindowSDKModal()
            : base()
        {
        }

        protected override void OnInitialized(EventArgs e)
        {
            SizeToContent = System.Windows.SizeToContent.Manual;
            this.Height = 120;
            this.Width = 500;
            this.MaxHeight = 800;
            // Turns off containing the window's size within its owner window.
            mContainSizeInOwnerWindow = false;
            Content = WindowSDKHelper.ExtractMainContent(mConfig.Extension.UIContainers, 120);

            // Picks the first container whose Description is "Principale". FirstOrDefault returns
            // null when there is none, and SafeSetWindowDimension then catches the resulting
            // exception and keeps the default size.
            UIContainer mainContainer = mConfig.Extension.UIContainers.FirstOrDefault(delegate (UIContainer a) { return a.Description == "Principale"; });
            SafeSetWindowDimension(mainContainer);

            base.OnInitialized(e);
        }

        /// <summary>
        /// The whole XAML is lower-cased so that "Width" and "WIDTH" both match "width". Only
        /// positive integers are applied: Width="640" Height="480" gives 640 by 480, while "0" or
        /// "640.5" is skipped. A parse failure, a null container or a first node that is not an
        /// element leaves the current size unchanged.
        /// </summary>
        private void SafeSetWindowDimension(UIContainer mainContainer)
        {
            try
            {
                XElement el = XDocument.Parse(mainContainer.Xaml.ToLower()).FirstNode as XElement;
                XAttribute att = el.Attribute("width");
                int w;
                if (att != null && int.TryParse(att.Value, out w) && w > 0)
                {
                    Width = w;
                }
                att = el.Attribute("height");
                int h;
                if (att != null && int.TryParse(att.Value, out h) && h > 0)
                {
                    Height = h;
                }
            }
            catch (Exception)
            {
                // Ignoro su un errore devo usare il default
            }
        }

        protected override List<UIContainer> GetExtensionUIContainers()
        {
            return WindowSDKHelper.FilterUIContainerForContent(mConfig?.Extension?.UIContainers);
        }
    }

    /// <summary>
    /// Report variant, with the same initialization and container filtering as the other variants.
    /// </summary>
    public class WindowSDKReport : WindowReportBase, IAutoWindow
    {
        public WindowSDKReport()
            : base()
        {
        }

        protected override void OnInitialized(EventArgs e)
        {
            SizeToContent = System.Windows.SizeToContent.Manual;
            this.Height = 120;
            this.Width = 500;
            this.MaxHeight = 800;
            Content = WindowSDKHelper.ExtractMainContent(Config.Extension.UIContainers, 120);
            base.OnInitialized(e);
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            MinHeight = 500;
            MaxHeight = double.PositiveInfinity;
        }

        protected override List<UIContainer> GetExtensionUIContainers()
        {
            return WindowSDKHelper.FilterUIContainerForContent(Config?.Extension?.UIContainers);
        }
    }

    /// <summary>
    /// Wizard variant, with the same initialization and container filtering as the other variants.
    /// </summary>
    public class WindowSDKWizard : WindowWizardBase, IAutoWindow
    {
        public WindowSDKWizard()
            : base()
        {
        }

        protected override void OnInitialized(EventArgs e)
        {
            SizeToContent = System.Windows.SizeToContent.Manual;
            this.Height = 120;
            this.Width = 500;
            this.MaxHeight = 800;
            Content = WindowSDKHelper.ExtractMainContent(Config.Extension.UIContainers, 120);
            base.OnInitialized(e);
        }
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            MinHeight = 500;
            MaxHeight = double.PositiveInfinity;
        }

        protected override List<UIContainer> GetExtensionUIContainers()
        {
            return WindowSDKHelper.FilterUIContainerForContent(Config?.Extension?.UIContainers);
        }

    }
    #endregion
}
