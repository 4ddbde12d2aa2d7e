/*
 * Tab control that arranges its tab strip and content panel in a template grid according to
 * TabStripPlacement, and paints the content panel and the selected tab from two brushes. Template
 * parts are looked up in OnApplyTemplate, and then layout and colors are applied. Later changes to
 * TabStripPlacement rerun the layout. Changes to SelectedBackground or SelectedForeground repaint
 * the panel and ask each directly added TabItem to repaint itself, and those TabItems read the
 * brushes back from this control. Disabled state is shown by halving the opacity.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Markup;

namespace Pellarex.EstroAF.WPF.Core
{
    public class TabControl : System.Windows.Controls.TabControl, IDisposable
    {
        /// <summary>
        /// Brush for the content panel and the selected tab; null falls back to the theme
        /// application background.
        /// </summary>
        public static readonly DependencyProperty SelectedBackgroundProperty = DependencyProperty.Register("SelectedBackground", typeof(Brush), typeof(TabControl),
        new FrameworkPropertyMetadata(null, OnSelectedBackgroundPropertyChanged));
        /// <summary>
        /// Foreground for the selected tab's header content; null falls back to the theme font
        /// color.
        /// </summary>
        public static readonly DependencyProperty SelectedForegroundProperty = DependencyProperty.Register("SelectedForeground", typeof(Brush), typeof(TabControl),
        new FrameworkPropertyMetadata(null, OnSelectedForegroundPropertyChanged));

        private Grid mTemplateRoot = null;
        private TabPanel mTabPanel = null;
        private Border mContentPanel = null;

        static TabControl()
        {
            // Keeps the inherited default placement but adds a callback, so the grid is rearranged
            // whenever the placement changes.
            System.Windows.Controls.TabControl.TabStripPlacementProperty.OverrideMetadata(typeof(TabControl),
            new FrameworkPropertyMetadata(TabStripPlacementProperty.DefaultMetadata.DefaultValue, new PropertyChangedCallback(OnTabStripPlacementPropertyChanged)));
        }

        public TabControl()
        {
            this.DefaultStyleKey = typeof(TabControl);
        }

        public Brush SelectedBackground
        {
            get
            {
                return (Brush)GetValue(SelectedBackgroundProperty);
            }
            set
            {
                SetValue(SelectedBackgroundProperty, value);
            }
        }

        private static void OnSelectedBackgroundPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            TabControl uiTabControl = (TabControl)d;

            uiTabControl.EnsureVisualState();
            // Only items that are themselves TabItem instances are repainted; items supplied as
            // plain data are not TabItems and are skipped.
            foreach(object item in uiTabControl.Items)
            {
                TabItem uiTabItem = item as TabItem;
                if (uiTabItem != null)
                {
                    uiTabItem.ForceEnsureVisualState();
                }
            }
        }

        public Brush SelectedForeground
        {
            get
            {
                return (Brush)GetValue(SelectedForegroundProperty);
            }
            set
            {
                SetValue(SelectedForegroundProperty, value);
            }
        }

        private static void OnSelectedForegroundPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            TabControl uiTabControl = (TabControl)d;

            uiTabControl.EnsureVisualState();
            foreach (object item in uiTabControl.Items)
            {
                TabItem uiTabItem = item as TabItem;
                if (uiTabItem != null)
                {
                    uiTabItem.ForceEnsureVisualState();
                }
            }
        }

        private static void OnTabStripPlacementPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            TabControl uiTabControl = (TabControl)d;

            uiTabControl.EnsureTabStripPlacement();
        }

        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);

            this.InitResorces();

            // Subscribed outside design mode only, so the designer never runs this handler.
            if(!WpfUtility.IsDesignMode(this))
            {
                this.IsEnabledChanged += TabControl_IsEnabledChanged;
            }
        }

        private void TabControl_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            EnsureVisualState();
        }

        private void InitResorces()
        {
            WpfUtility.InitFontProperties(this);
        }

        public override void OnApplyTemplate()
        {
            // Missing parts leave these fields null. EnsureTabStripPlacement then does nothing,
            // and EnsureVisualState skips the content panel.
            mTemplateRoot = this.GetTemplateChild("templateRoot") as Grid;
            mTabPanel = this.GetTemplateChild("headerPanel") as TabPanel;
            mContentPanel = this.GetTemplateChild("contentPanel") as Border;

            base.OnApplyTemplate();

            // Runs after base so the template is in place; placement is applied first, then
            // colors.
            EnsureTabStripPlacement();
            EnsureVisualState();
        }

        private void EnsureVisualState()
        {
            if(mContentPanel != null)
            {
                mContentPanel.BorderBrush = ControlTheme.ThemedResources.ControlBorder;
                mContentPanel.Background = SelectedBackground == null ? ControlTheme.ThemedResources.ApplicationBackground : SelectedBackground;
            }

            // Enabled gives 1 and disabled gives 0.5.
            this.Opacity = this.IsEnabled ? 1d : 0.5d;
        }

        /// <summary>
        /// Rearranges the two-by-two template grid. The tab strip takes an Auto-sized track, the
        /// content takes the Star track, the unused track is set to zero, and the strip gets a
        /// 2-unit margin on one side.
        /// </summary>
        private void EnsureTabStripPlacement()
        {
            if (mTemplateRoot == null || mTabPanel == null || mContentPanel == null)
            {
                return;
            }

            // Left and Right index two columns and two rows without checking, so the template grid
            // needs both; Top and Bottom check the column count first and always index two rows.
            switch (this.TabStripPlacement)
            {
                // Example: Left puts the strip in column 0 (Auto) and the content in column 1
                // (Star), with row 1 set to zero height so both share row 0.
                case Dock.Left:
                    {
                        Grid.SetRow(mTabPanel, 0);
                        Grid.SetRow(mContentPanel, 0);
                        Grid.SetColumn(mTabPanel, 0);
                        Grid.SetColumn(mContentPanel, 1);

                        mTemplateRoot.ColumnDefinitions[0].Width = GridLength.Auto;
                        mTemplateRoot.ColumnDefinitions[1].Width = new GridLength(1, GridUnitType.Star);

                        mTemplateRoot.RowDefinitions[0].Height = new GridLength(1, GridUnitType.Star);
                        mTemplateRoot.RowDefinitions[1].Height = new GridLength(0, GridUnitType.Pixel);

                        mTabPanel.Margin = new Thickness(2, 0, 0, 0);

                        break;
                    }
                case Dock.Right:
                    {
                        Grid.SetRow(mTabPanel, 0);
                        Grid.SetRow(mContentPanel, 0);
                        Grid.SetColumn(mTabPanel, 1);
                        Grid.SetColumn(mContentPanel, 0);

                        mTemplateRoot.ColumnDefinitions[0].Width = new GridLength(1, GridUnitType.Star);
                        mTemplateRoot.ColumnDefinitions[1].Width = GridLength.Auto;

                        mTemplateRoot.RowDefinitions[0].Height = new GridLength(1, GridUnitType.Star);
                        mTemplateRoot.RowDefinitions[1].Height = new GridLength(0, GridUnitType.Pixel);

                        mTabPanel.Margin = new Thickness(0, 0, 2, 0);

                        break;
                    }
                case Dock.Bottom:
                    {
                        Grid.SetRow(mTabPanel, 1);
                        Grid.SetRow(mContentPanel, 0);
                        Grid.SetColumn(mTabPanel, 0);
                        Grid.SetColumn(mContentPanel, 0);

                        if (mTemplateRoot.ColumnDefinitions.Count > 1)
                        {
                            mTemplateRoot.ColumnDefinitions[0].Width = new GridLength(1, GridUnitType.Star);
                            mTemplateRoot.ColumnDefinitions[1].Width = new GridLength(0, GridUnitType.Pixel);
                        }

                        mTemplateRoot.RowDefinitions[0].Height = new GridLength(1, GridUnitType.Star);
                        mTemplateRoot.RowDefinitions[1].Height = GridLength.Auto;

                        mTabPanel.Margin = new Thickness(0, 0, 0, 2);

                        break;
                    }
                // Top and any other value end here: strip in row 0 sized Auto, content in row 1
                // filling the rest, and column 1 set to zero width when it exists.
                default:
                    {
                        Grid.SetRow(mTabPanel, 0);
                        Grid.SetRow(mContentPanel, 1);
                        Grid.SetColumn(mTabPanel, 0);
                        Grid.SetColumn(mContentPanel, 0);

                        if (mTemplateRoot.ColumnDefinitions.Count > 1)
                        {
                            mTemplateRoot.ColumnDefinitions[0].Width = new GridLength(1, GridUnitType.Star);
                            mTemplateRoot.ColumnDefinitions[1].Width = new GridLength(0, GridUnitType.Pixel);
                        }

                        mTemplateRoot.RowDefinitions[0].Height = GridLength.Auto;
                        mTemplateRoot.RowDefinitions[1].Height = new GridLength(1, GridUnitType.Star);

                        mTabPanel.Margin = new Thickness(0, 2, 0, 0);

                        break;
                    }
            }
        }

        public void Dispose()
        {
            // Removes the handler added in OnInitialized, then clears bindings and the items
            // source.
            this.IsEnabledChanged -= TabControl_IsEnabledChanged;

            BindingOperations.ClearAllBindings(this);
            WpfUtility.VisualTreeRemoveAllEventHandlers(this);
            this.ItemsSource = null;
        }
    }
}
