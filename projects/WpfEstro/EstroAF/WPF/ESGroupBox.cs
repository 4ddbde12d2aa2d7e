/*
 * A group box whose header comes from a Description string: setting it copies the text into Header
 * on the dispatcher and hides the header presenter and its background when the text is empty.
 * OnApplyTemplate finds the PART_Header and PART_HeaderBackground parts, then refreshes the
 * description and applies header styling. At run time the styling uses theme resources; in design
 * mode it uses fixed values. Dispose clears visual-tree event handlers and drops the template.
 */
using Pellarex.EstroAF.WPF.Core.Designer;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Threading;
using ControlTheme = Pellarex.EstroAF.WPF.Core.ControlTheme;

namespace Pellarex.EstroAF.WPF
{
    public class ESGroupBox : GroupBox, IDisposable, IControlDesign
    {
        protected CancellationToken mCancellationToken = CancellationToken.None;

        private string mDescription = string.Empty;

        protected System.Windows.Controls.ContentPresenter mPartHeader;

        protected Shape mPartHeaderBackground;

        static ESGroupBox()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ESGroupBox), new FrameworkPropertyMetadata(typeof(ESGroupBox)));
        }

        /// <summary>
        /// Updates are queued only when the value actually changes. For example, assigning "Orders"
        /// twice queues a single header refresh.
        /// </summary>
        public string Description
        {
            get
            {
                return mDescription;
            }
            set
            {
                if (mDescription != value)
                {
                    mDescription = value;
                    EnsureDescription();
                }
            }
        }

        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);
            InitResources();
        }

        public override void OnApplyTemplate()
        {
            // Parts are resolved before the description and styling run, so both can reach them.
            // Missing parts stay null and are skipped.
            mPartHeader = this.Template.FindName("PART_Header", this) as System.Windows.Controls.ContentPresenter;
            mPartHeaderBackground = this.Template.FindName("PART_HeaderBackground", this) as Shape;

            base.OnApplyTemplate();

            WpfUtility.IsDesignMode(this);

            EnsureDescription();
            EnsureVisualState();
        }

        private void InitResources()
        {
            WpfUtility.InitFontProperties(this);
        }

        /// <summary>
        /// Runs later through SafeBeginInvoke and reads Description when it runs, so several queued
        /// updates all apply the latest value. Padding is only written for an empty description; a
        /// non-empty one keeps whatever Padding is current.
        /// </summary>
        private void EnsureDescription()
        {
            DispatcherExt.SafeBeginInvoke(this.Dispatcher, () =>
            {
                Header = Description;

                if (mPartHeader != null)
                {
                    mPartHeader.Visibility = string.IsNullOrEmpty(Description) ? Visibility.Collapsed : Visibility.Visible;
                }

                if (mPartHeaderBackground != null)
                {
                    mPartHeaderBackground.Visibility = string.IsNullOrEmpty(Description) ? Visibility.Collapsed : Visibility.Visible;
                }

                if (string.IsNullOrEmpty(Description))
                {
                    Padding = new Thickness(0);
                }
            });
        }

        /// <summary>
        /// At run time the header gets the control's font family with theme colors and header size.
        /// In design mode it gets a fixed background brush, white text and size 18.
        /// </summary>
        private void EnsureVisualState()
        {
            if (!WpfUtility.IsDesignMode(this))
            {
                if (mPartHeaderBackground != null)
                {
                    mPartHeaderBackground.Fill = ControlTheme.ThemedResources.IconColorControlButton;
                }
                if (mPartHeader != null)
                {
                    TextElement.SetFontFamily(mPartHeader, this.FontFamily);
                    TextElement.SetForeground(mPartHeader, ControlTheme.ThemedResources.FontColorOpposite);
                    TextElement.SetFontSize(mPartHeader, ControlTheme.ThemedResources.HeaderFontSize);
                }
            }
            else
            {
                if (mPartHeaderBackground != null)
                {
                    mPartHeaderBackground.Fill = new SolidColorBrush(Color.FromRgb(Convert.ToByte(53), Convert.ToByte(89), Convert.ToByte(126)));
                }
                if (mPartHeader != null)
                {
                    TextElement.SetFontFamily(mPartHeader, this.FontFamily);
                    TextElement.SetForeground(mPartHeader, Brushes.White);
                    TextElement.SetFontSize(mPartHeader, 18);
                }
            }
        }

        /// <summary>
        /// Only detaches visual-tree handlers and removes the template, which releases the
        /// references held through its parts.
        /// </summary>
        public void Dispose()
        {
            WpfUtility.VisualTreeRemoveAllEventHandlers(this);
            this.Template = null;
        }

        /// <summary>
        /// Hidden from editor IntelliSense.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public IsExtensionDesignEnum IsExtension { get; set; }

        /// <summary>
        /// Property names offered to the designer for this control.
        /// </summary>
        List<string> IControlDesign.GetDesignProperties()
        {
            return new List<string>
            {
                "Description",
                "Margin",
                "HorizontalAlignment",
                "VerticalAlignment"
            };
        }
    }
}
