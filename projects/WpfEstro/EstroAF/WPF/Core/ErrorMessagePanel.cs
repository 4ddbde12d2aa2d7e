/*
 * Templated popup panel that shows one error message with a pointing arrow, plus a plain settings
 * class. Properties set before the template is applied are kept in fields. OnApplyTemplate looks
 * up the named parts and replays every Ensure method so the parts pick those values up; later
 * setters update the parts directly. The panel counts as open once loaded, and a left-button
 * release while open marks it closed and runs CloseAction through the dispatcher, which is how the
 * owning adorner removes it.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Threading;
using System.Windows.Media.Animation;
using System.Windows.Data;
using Pellarex.EstroAF.Core;

namespace Pellarex.EstroAF.WPF.Core
{
    public class ErrorMessagePanel : Control, IDisposable
    {
        #region [	field(s)	]

        /// <summary>
        /// Template parts; they are null until OnApplyTemplate finds them, and every Ensure method
        /// checks for null.
        /// </summary>
        protected Panel mPartMessagePanel;
        protected Border mPartBorder;
        protected System.Windows.Shapes.Shape mArrowUpElement;
        protected System.Windows.Shapes.Shape mArrowDownElement;
        protected TextBlock mPartMessage;
        /// <summary>
        /// Set on Loaded and cleared by CloseMessage; only an open panel consumes clicks.
        /// </summary>
        private bool mIsOpened = false;
        /// <summary>
        /// True when the panel sits above its field, so the down arrow shows; false shows the up
        /// arrow.
        /// </summary>
        private bool mIsOnTop = false;
        private ArrowHorizontalAlignment mArrowHorizontalAlignment = ArrowHorizontalAlignment.Left;
        private string mErrorMessage = String.Empty;

        #endregion


        static ErrorMessagePanel()
        {
            Type ownerType = typeof(ErrorMessagePanel);
            // Links the control to its default style, which supplies the template with the named
            // parts looked up in OnApplyTemplate.
            DefaultStyleKeyProperty.OverrideMetadata(ownerType, new FrameworkPropertyMetadata(typeof(ErrorMessagePanel)));
            // MaxWidth gets a 250 default for this type and a callback that re-limits the message
            // text.
            MaxWidthProperty.AddOwner(ownerType, new FrameworkPropertyMetadata(250d, new PropertyChangedCallback(MaxWidthPropertyChanged), null));
        }

        public ErrorMessagePanel()
        {
            WpfUtility.InitFontProperties(this);
            // Not focusable, so the panel itself cannot take keyboard focus.
            Focusable = false;

            Loaded += ErrorMessagePanel_Loaded;
        }

        public string ErrorMessage
        {
            get
            {
                return mErrorMessage;
            }
            set
            {
                if (mErrorMessage != value)
                {
                    mErrorMessage = value;
                    EnsureErrorMessage();
                }
            }
        }

        public bool IsOnTop
        {
            get
            {
                return mIsOnTop;
            }
            set
            {
                if(mIsOnTop != value)
                {
                    mIsOnTop = value;
                    EnsureArrowElementVisibility();
                }
            }
        }

        public ArrowHorizontalAlignment ArrowHorizontalAlignment
        {
            get
            {
                return mArrowHorizontalAlignment;
            }
            set
            {
                if (mArrowHorizontalAlignment != value)
                {
                    mArrowHorizontalAlignment = value;
                    EnsureArrowHorizontalAlignment();
                }
            }
        }

        private void EnsureArrowHorizontalAlignment()
        {
            if (mArrowUpElement != null)
            {
                // Both arrows share one alignment, Left or Right, which the adorner sets together
                // with the horizontal offset it chose.
                mArrowUpElement.HorizontalAlignment = ArrowHorizontalAlignment == ArrowHorizontalAlignment.Left ? HorizontalAlignment.Left: HorizontalAlignment.Right;
            }

            if (mArrowDownElement != null)
            {
                mArrowDownElement.HorizontalAlignment = ArrowHorizontalAlignment == ArrowHorizontalAlignment.Left ? HorizontalAlignment.Left : HorizontalAlignment.Right;
            }
        }

        private void EnsureArrowElementVisibility()
        {
            if (mArrowUpElement != null)
            {
                // Only one arrow shows: up when the panel is below the field, down when it is
                // above.
                mArrowUpElement.Visibility = IsOnTop ? Visibility.Collapsed: Visibility.Visible;
            }

            if (mArrowDownElement != null)
            {
                mArrowDownElement.Visibility = IsOnTop ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        private void EnsureErrorMessage()
        {
            if (mPartMessage != null)
            {
                // A null message shows as empty text.
                mPartMessage.Text = mErrorMessage ?? String.Empty;
            }
        }

        private static void MaxWidthPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((ErrorMessagePanel)d).EnsureMaxWidth();
        }

        private void EnsureMaxWidth()
        {
            if (mPartMessage != null && mPartBorder != null)
            {
                // The text gets the panel's MaxWidth minus the border's horizontal padding,
                // floored at 0. For example, 250 with padding 6 and 6 gives 238. An unbounded
                // panel leaves the text unbounded.
                if(MaxWidth != double.PositiveInfinity)
                {
                    mPartMessage.MaxWidth = Math.Max(MaxWidth - mPartBorder.Padding.Left - mPartBorder.Padding.Right, 0);
                }
                else
                {
                    mPartMessage.MaxWidth = double.PositiveInfinity;
                }
            }
        }

        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);

            InitResources();
        }

        private void InitResources()
        {
        }

        #region [	message open closing stuff	]

        private void ErrorMessagePanel_Loaded(object sender, RoutedEventArgs e)
        {
            // Loading marks the panel open, which arms the click-to-close handling.
            OpenMessage();
        }

        private void Close()
        {
            // The close action goes through Dispatcher.SafeInvoke rather than being called inline.
            Dispatcher.SafeInvoke(OnCloseAction);
        }

        /// <summary>
        /// Set by the adorner to clear its visual collection; when null, closing only changes the
        /// open flag.
        /// </summary>
        internal Action CloseAction
        {
            get;
            set;
        }

        #endregion

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // Parts are optional: a missing or differently typed part gives null, and its settings
            // are skipped.
            mPartMessagePanel = Template.FindName("PART_MessagePanel", this) as Panel;
            mPartMessage = Template.FindName("PART_Message", this) as TextBlock;
            mPartBorder = Template.FindName("PART_Border", this) as Border;
            mArrowUpElement = Template.FindName("ArrowUpElement", this) as System.Windows.Shapes.Shape;
            mArrowDownElement = Template.FindName("ArrowDownElement", this) as System.Windows.Shapes.Shape;

            // Replays every stored setting, because setters that ran before the template could not
            // reach the parts.
            EnsureVisualState();
            EnsureErrorMessage();
            EnsureMaxWidth();
            EnsureArrowHorizontalAlignment();
            EnsureArrowElementVisibility();
        }

        private void EnsureVisualState()
        {
            if (mPartMessage != null)
            {
                // The text gets the themed opposite font colour as a local value, which overrides
                // the Foreground inherited from the control.
                mPartMessage.SetValue(TextElement.ForegroundProperty, ControlTheme.ThemedResources.FontColorOpposite);
            }

            if (mPartBorder != null)
            {
                mPartBorder.Background = ControlTheme.ThemedResources.ControlErrorBrush;
                mPartBorder.BorderBrush = ControlTheme.ThemedResources.ControlErrorBrush;
            }

            if (mArrowUpElement != null)
            {
                mArrowUpElement.Fill = ControlTheme.ThemedResources.ControlErrorBrush;
            }

            if (mArrowDownElement != null)
            {
                mArrowDownElement.Fill = ControlTheme.ThemedResources.ControlErrorBrush;
            }
        }

        private void closingStoryboard_Completed(object sender, EventArgs e)
        {
            // Runs the close action directly, without the dispatcher call used by Close.
            OnCloseAction();
        }

        private void OnCloseAction()
        {
            if (CloseAction != null)
            {
                CloseAction();
            }
        }

        private void OpenMessage()
        {
            //	let it open the message whatsoever.
            mIsOpened = true;
        }

        internal void CloseMessage()
        {
            //	let it close the message whatsoever 
            mIsOpened = false;
            // The open flag is cleared before the close action runs.
            Close();
        }

        #region [	mouse event handling	]

        protected override void OnPreviewMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            // Only an open panel swallows the release and closes; the base handler runs either
            // way.
            if (mIsOpened)
            {
                e.Handled = true;
                CloseMessage();
            }

            base.OnPreviewMouseLeftButtonUp(e);
        }

        #endregion

        public void Dispose()
        {
            //	clear bindings

            BindingOperations.ClearAllBindings(this);

            //	traverse all children, remove event

            WpfUtility.VisualTreeRemoveAllEventHandlers(this);

            // Clears bindings and handlers, then removes the template.
            Template = null;
        }
    }

    /// <summary>
    /// Plain holder of editor settings. The two delegates read and write a list of
    /// ScriptFieldParameter, and ShowNotificationDelegate receives a TextItem with a
    /// NotificationIcons value.
    /// </summary>
    public class DesignerEditorSettings
    {
        public string ResolveComponentKey
        {
            get;
            set;
        }

        public bool IsCard
        {
            get;
            set;
        }

        public bool IsReportAuto
        {
            get;
            set;
        }

        public bool IsFromScript
        {
            get;
            set;
        }

        public Type EntityType
        {
            get; set;
        }

        public Func<System.Collections.Generic.List<ScriptFieldParameter>> GetScriptFieldParameters
        {
            get;
            set;
        }

        public Action<System.Collections.Generic.List<ScriptFieldParameter>> SetScriptFieldParameters
        {
            get;
            set;
        }

        public Action<TextItem, NotificationIcons> ShowNotificationDelegate
        {
            get;
            set;
        }
    }
}
