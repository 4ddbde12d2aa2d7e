/*
 * Lets a list box collapse to a narrow width and expand again, driven by one IsExpanded value. The
 * toggle button from the template and IsExpanded keep each other in step: a property change sets
 * the button's IsChecked, and the button's Checked and Unchecked events set IsExpanded back. Each
 * change also resizes the template's list panel through EnsureListWith and raises
 * IsExpandedChanged. Ctrl+Space flips the button from the keyboard. Items are shown in
 * CollapsibleGenericListBoxItem containers, and each one gets the CollapsedItemTemplate.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace Pellarex.EstroAF.WPF.Core
{
    public class CollapsibleGenericListBox : GenericListBox
    {
        #region Static Fields

        /// <summary>
        /// Shares CollapsibleElement's IsExpanded property but defaults to true here, so the list
        /// starts expanded. Every change runs EnsureIsExpanded through OnIsExpandedPropertyChanged.
        /// </summary>
        public static readonly DependencyProperty IsExpandedProperty = CollapsibleElement.IsExpandedProperty.AddOwner(typeof(CollapsibleGenericListBox),
            new FrameworkPropertyMetadata(true, OnIsExpandedPropertyChanged));

        /// <summary>
        /// Read in GetContainerForItemOverride each time a container is created, so a container
        /// gets the template value current at that moment.
        /// </summary>
        public static readonly DependencyProperty CollapsedItemTemplateProperty = CollapsibleElement.CollapsedItemTemplateProperty.AddOwner(typeof(CollapsibleGenericListBox));

        /// <summary>
        /// Default 142 is both the fixed width of the expanded list panel and the cap on its width
        /// when collapsed.
        /// </summary>
        public static readonly DependencyProperty ListWidthProperty = DependencyProperty.Register("ListWidth", typeof(double), typeof(CollapsibleGenericListBox),
            new PropertyMetadata(142.0));

        #endregion Static Fields

        #region Fields

        protected Border mPartBounds;
        protected ToggleButton mPartBtnToggleState;

        /// <summary>
        /// Backing delegate for IsExpandedChanged, invoked by OnIsExpandedChanged.
        /// </summary>
        private EventHandler mIsExpandedChanged;

        #endregion Fields

        #region Constructors

        public CollapsibleGenericListBox() : base()
        {
            this.DefaultStyleKey = typeof(CollapsibleGenericListBox);
        }

        #endregion Constructors

        #region Public Properties

        public bool IsExpanded
        {
            get { return (bool)GetValue(IsExpandedProperty); }
            set { SetValue(IsExpandedProperty, value); }
        }

        #endregion Public Properties

        #region Static Private Methods

        private static void OnIsExpandedPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            CollapsibleGenericListBox ctrl = (CollapsibleGenericListBox)d;
            ctrl.EnsureIsExpanded();
        }

        #endregion Static Private Methods

        #region Public Properties

        public DataTemplate CollapsedItemTemplate
        {
            get { return (DataTemplate)GetValue(CollapsedItemTemplateProperty); }
            set { SetValue(CollapsedItemTemplateProperty, value); }
        }

        #endregion Public Properties
        #region Public Events

        public event EventHandler IsExpandedChanged
        {
            add { mIsExpandedChanged += value; }
            remove { mIsExpandedChanged -= value; }
        }

        #endregion Public Events

        #region Static Private Methods

        private static void OnIsPinButtonFocusablePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            CollapsibleGenericListBox ctrl = (CollapsibleGenericListBox)d;
            ctrl.EnsureFocusable();
        }

        #endregion Static Private Methods

        #region Public Properties

        public double ListWidth
        {
            get { return (double)GetValue(ListWidthProperty); }
            set { SetValue(ListWidthProperty, value); }
        }

        #endregion Public Properties

        #region Public Methods

        /// <summary>
        /// Flips IsExpanded. The property callback then moves the toggle button and the panel width
        /// to match.
        /// </summary>
        public void ToggleIsPinned()
        {
            IsExpanded = !IsExpanded;
        }

        #endregion Public Methods

        #region Private Methods

        public override void OnApplyTemplate()
        {
            // These parts are looked up before base.OnApplyTemplate because the base call runs
            // EnsureVisualState, which reaches OnEnsureVisualState below and needs mPartBounds.
            // The base call also fills mPartListPanel, which EnsureListWith uses afterwards.
            mPartBtnToggleState = Template.FindName("PART_BtnToggleState", this) as ToggleButton;
            mPartBounds = Template.FindName("PART_Bounds", this) as Border;

            base.OnApplyTemplate();

            // Outside design mode the handlers are attached without a null test, so the template
            // must contain PART_BtnToggleState. In design mode the button never drives IsExpanded.
            if (!WpfUtility.IsDesignMode(this))
            {
                mPartBtnToggleState.Checked += new RoutedEventHandler(mPartBtnToggleStateChanged);
                mPartBtnToggleState.Unchecked += new RoutedEventHandler(mPartBtnToggleStateChanged);
            }

            OnEnsureVisualState();
            // Raises IsExpandedChanged once on template load even though IsExpanded has not
            // changed, so listeners see the initial state.
            EnsureIsExpanded();
            EnsureListWith();
        }

        protected override DependencyObject GetContainerForItemOverride()
        {
            // Owner lets the container reach the list's selection handling, the same as for plain
            // GenericListBoxItem containers.
            return new CollapsibleGenericListBoxItem()
            {
                Owner = this,
                CollapsedItemTemplate = CollapsedItemTemplate,
            };
        }

        protected override void OnEnsureVisualState()
        {
            base.OnEnsureVisualState();
            if (!IsInitialized)
                return;

            if (mPartBounds != null)
            {
                // A background set in XAML takes precedence over the theme panel background.
                // mBorderBrush comes from InitResources as transparent.
                mPartBounds.Background = mXamlBackground ?? mBackground;
                mPartBounds.BorderBrush = mBorderBrush;
            }
        }

        /// <summary>
        /// Setting IsChecked to the value it already has raises no Checked or Unchecked event, and
        /// ToggleIsExpanded then writes back the same IsExpanded value, which fires no callback.
        /// This keeps the button and the property from looping.
        /// </summary>
        private void EnsureIsExpanded()
        {
            if (mPartBtnToggleState != null)
            {
                mPartBtnToggleState.IsChecked = IsExpanded;
            }
            OnIsExpandedChanged();
            EnsureListWith();
        }

        /// <summary>
        /// Collapsed uses a NaN width (auto size) under the MaxWidth cap. With ListWidth 142,
        /// collapsed content 40 wide gives a 40-wide panel, and content 300 wide is clipped to 142.
        /// Expanded always gives 142.
        /// </summary>
        private void EnsureListWith()
        {
            if (mPartListPanel != null)
            {
                mPartListPanel.MaxWidth = ListWidth;

                if (IsExpanded)
                {
                    mPartListPanel.Width = ListWidth;
                }
                else
                {
                    mPartListPanel.Width = double.NaN;
                }
            }
        }

        private void mPartBtnToggleStateChanged(object sender, RoutedEventArgs e)
        {
            // Focusability of the scroll buttons and items is refreshed before IsExpanded follows
            // the button.
            EnsureFocusable();
            ToggleIsExpanded();
        }

        /// <summary>
        /// A null IsChecked (indeterminate state) is treated the same as unchecked, so the list
        /// collapses.
        /// </summary>
        private void ToggleIsExpanded()
        {
            if (mPartBtnToggleState.IsChecked.HasValue)
            {
                if (mPartBtnToggleState.IsChecked.Value)
                {
                    IsExpanded = true;
                }
                else
                {
                    IsExpanded = false;
                }
            }
            else
            {
                IsExpanded = false;
            }
        }

        protected virtual void OnIsExpandedChanged()
        {
            if (mIsExpandedChanged != null)
            {
                mIsExpandedChanged(this, new EventArgs());
            }
        }

        /// <summary>
        /// Called from GenericListBox.Dispose while the toggle button reference is still held. It
        /// detaches the handlers so the button no longer drives this control.
        /// </summary>
        protected override void OnDispose()
        {
            if (mPartBtnToggleState != null)
            {
                mPartBtnToggleState.Checked -= new RoutedEventHandler(mPartBtnToggleStateChanged);
                mPartBtnToggleState.Unchecked -= new RoutedEventHandler(mPartBtnToggleStateChanged);
                IDisposable btnTemp = mPartBtnToggleState as IDisposable;
                if (btnTemp != null)
                    btnTemp.Dispose();
            }
            mPartBtnToggleState = null;
        }

        #endregion Private Methods

        #region Protected Methods

        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            // Works in the preview phase, before the items' own key handling. Flipping IsChecked
            // raises Checked or Unchecked, which updates IsExpanded through ToggleIsExpanded.
            // Marking the event handled stops Ctrl+Space from travelling further.
            if (e.Key == Key.Space && (Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control)
            {
                mPartBtnToggleState.IsChecked = !mPartBtnToggleState.IsChecked.Value;
                e.Handled = true;
            }
            base.OnPreviewKeyDown(e);
        }

        #endregion Protected Methods
    }
}
