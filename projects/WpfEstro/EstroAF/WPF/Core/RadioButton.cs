/*
 * Themed radio button that mirrors a RadioItem data context and paints templated ellipse and text
 * parts. Text, selection, visibility and read-only state flow from the item through
 * PropertyChanged into EnsureRadioItem, and checking or unchecking writes IsSelected back to the
 * item. When placed inside an ESRadioButtonList, it takes the list's group name, read-only state
 * and cancellation token in OnApplyTemplate. EnsureVisualState picks brushes from read-only, focus
 * and enabled state, falling back from XAML brushes to theme resources, while EnsureCheckMark
 * shows the inner dot only when checked.
 */
using Pellarex.EstroAF.Core;
using System;
using System.ComponentModel;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;

namespace Pellarex.EstroAF.WPF.Core
{
    public class RadioButton : global::System.Windows.Controls.RadioButton, IDisposable
    {
        private Ellipse mPartCheckBorder;
        private Ellipse mPartCheckMark;
        private TextBlock mPartText;        

        /// <summary>
        /// Token passed to Dispatcher.SafeInvoke. It stays CancellationToken.None unless an
        /// enclosing ESRadioButtonList provides one.
        /// </summary>
        private global::System.Threading.CancellationToken mToken = System.Threading.CancellationToken.None;

        private System.Windows.Media.Brush mXamlForeground;
        private System.Windows.Media.Brush mXamlBackground;
        private System.Windows.Media.Brush mXamlBorderBrush;
        static RadioButton()
        {
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(RadioButton), new FrameworkPropertyMetadata(typeof(RadioButton)));
        }

        public RadioButton()
        {
            // Local nulls hide style brushes, so theme resources apply unless XAML sets a brush,
            // which OnInitialized then captures.
            this.Background = null;
            this.BorderBrush = null;
            this.Foreground = null;
            // Enabled changes are handled by an event here rather than by a metadata override.
            this.IsEnabledChanged += (s, e) => EnsureVisualState();
        }

        private bool mIsReadOnly;
        /// <summary>
        /// Within this class, read-only only changes colours. Assigning the same value again does
        /// not re-render.
        /// </summary>
        public bool IsReadOnly
        {
            get
            {
                return mIsReadOnly;
            }
            set
            {
                if (mIsReadOnly != value)
                {
                    mIsReadOnly = value;
                    EnsureVisualState();
                }
            }
        }

        private System.Threading.CancellationToken CancellationToken
        {
            get
            {
                return mToken;
            }
        }

        protected override void OnInitialized(EventArgs e)
        {
            mXamlBackground = this.Background;
            mXamlBorderBrush = this.BorderBrush;
            mXamlForeground = this.Foreground;
            base.OnInitialized(e);
            InitResources();

            // Data context tracking is skipped on design surfaces.
            if (!WpfUtility.IsDesignMode(this))
            {
                this.DataContextChanged += RadioButton_DataContextChanged;
            }               
        }

        private void RadioButton_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Moves the PropertyChanged subscription from the old context to the new one, so
            // changes on a replaced item no longer reach this button. Only a new context that
            // raises PropertyChanged triggers an immediate copy.
            INotifyPropertyChanged lOld = e.OldValue as INotifyPropertyChanged;
            if (lOld != null)
            {
                lOld.PropertyChanged -= RadioItem_PropertyChanged;
            }
            INotifyPropertyChanged lNew = e.NewValue as INotifyPropertyChanged;
            if (lNew != null)
            {
                lNew.PropertyChanged += RadioItem_PropertyChanged;
                EnsureRadioItem();
            }            
        }

        private void EnsureRadioItem()
        {
            // The copy runs through Dispatcher.SafeInvoke with the list's token. Setting IsChecked
            // here raises OnChecked or OnUnchecked, which writes the same value back to the item's
            // IsSelected.
            this.Dispatcher.SafeInvoke(() =>
            {
                RadioItem lItem = this.DataContext as RadioItem;
                if (lItem != null)
                {
                    this.IsReadOnly = lItem.IsReadOnly;
                    this.IsChecked = lItem.IsSelected;
                    // Hidden items are collapsed, so they take no layout space.
                    this.Visibility = lItem.IsVisible ? Visibility.Visible : Visibility.Collapsed;
                    this.Content = lItem.Text;
                }
            }, this.CancellationToken);
        }

        private void RadioItem_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only the four mirrored properties trigger a refresh; any other property name is
            // ignored.
            switch(e.PropertyName)
            {
                case nameof(RadioItem.IsReadOnly):
                case nameof(RadioItem.IsSelected):
                case nameof(RadioItem.IsVisible):
                case nameof(RadioItem.Text):
                    EnsureRadioItem();
                    break;
            }            
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            mPartCheckBorder = this.Template.FindName("PART_CheckBorder", this) as Ellipse;
            mPartCheckMark = this.Template.FindName("PART_CheckMark", this) as Ellipse;
            mPartText = this.Template.FindName("PART_Text", this) as TextBlock;   
            bool lIsDesignMode = WpfUtility.IsDesignMode(this);

            if (!lIsDesignMode)
            {
                // Group settings come from the nearest ESRadioButtonList ancestor. All its buttons
                // share its GroupName, so WPF keeps only one of them checked. Read-only applies
                // only while the list is not browsing: IsReadOnly true with IsBrowsing true gives
                // false.
                ESRadioButtonList lRadioList = WpfUtility.GetVisualParent<ESRadioButtonList>(this);
                if (lRadioList != null)
                {
                    mToken = lRadioList.CancellationToken;
                    GroupName = lRadioList.GroupName;
                    IsReadOnly = lRadioList.IsReadOnly && !lRadioList.IsBrowsing;
                }
                INotifyPropertyChanged lNotifyPropertyChanged = this.DataContext as INotifyPropertyChanged;
                if (lNotifyPropertyChanged != null)
                {
                    lNotifyPropertyChanged.PropertyChanged += RadioItem_PropertyChanged;
                }
            }

            // Item values are copied first, so that the colours and check mark below see the
            // item's state.
            EnsureRadioItem();
            EnsureVisualState();
            EnsureCheckMark();
        }

        protected override void OnGotFocus(RoutedEventArgs e)
        {
            base.OnGotFocus(e);
            EnsureVisualState();
        }

        protected override void OnLostFocus(RoutedEventArgs e)
        {
            base.OnLostFocus(e);
            EnsureVisualState();
        }

        /// <summary>
        /// Checking one button makes WPF uncheck the others in the same group, so their OnUnchecked
        /// writes false to their items while this one writes true.
        /// </summary>
        protected override void OnChecked(RoutedEventArgs e)
        {
            base.OnChecked(e);
            EnsureIsSelectedOnDataContext();
            EnsureCheckMark();                                    
        }

        private void EnsureIsSelectedOnDataContext()
        {
            RadioItem lItem = this.DataContext as RadioItem;
            if (lItem != null)
            {                
                // IsChecked.Value throws on null. It is only called from OnChecked and
                // OnUnchecked, where the value is true or false.
                lItem.IsSelected = this.IsChecked.Value;
            }
        }

        protected override void OnUnchecked(RoutedEventArgs e)
        {
            base.OnUnchecked(e);
            EnsureIsSelectedOnDataContext();
            EnsureCheckMark();
        }

        private void EnsureVisualState()
        {
            // Waits for initialization and for all three template parts.
            if (!this.IsInitialized || mPartText == null || mPartCheckBorder == null || mPartCheckMark == null)
                return;

            // Design surfaces get fixed black, white and gray colours instead of theme resources,
            // and the method returns after the subclass hook.
            if (WpfUtility.IsDesignMode(this))
            {
                mPartText.Foreground = System.Windows.Media.Brushes.Black;
                mPartCheckBorder.Fill = System.Windows.Media.Brushes.White;
                mPartCheckBorder.Stroke = System.Windows.Media.Brushes.Gray;
                mPartCheckMark.Fill = System.Windows.Media.Brushes.Black;
                OnEnsureVisualState();
                return;
            }      
            
            if (this.IsEnabled)
            {
                this.Opacity = 1;
                mPartText.Opacity = 1;
                mPartCheckBorder.Opacity = 1;
                mPartText.Foreground = mXamlForeground ?? ControlTheme.ThemedResources.FontColor;
                // Read-only dims only the text, to half opacity. When focused, the circle uses a
                // separate read-only focused background.
                if (this.IsReadOnly)
                {
                    mPartText.Foreground = mXamlForeground ?? ControlTheme.ThemedResources.FontColor;
                    mPartText.Opacity = 0.5;
                    // Focus counts when the button is focused, keyboard focused, or holds keyboard
                    // focus anywhere inside it.
                    if (this.IsFocused || this.IsKeyboardFocusWithin || this.IsKeyboardFocused)
                    {
                        mPartCheckBorder.Fill = ControlTheme.ThemedResources.ControlBackgroundFocusedReadonly;
                        mPartCheckBorder.Stroke = ControlTheme.ThemedResources.ControlBorderFocused;
                        mPartCheckMark.Fill = mXamlForeground ?? ControlTheme.ThemedResources.FontColor;
                    }
                    else
                    {
                        mPartCheckBorder.Fill = mXamlBackground ?? ControlTheme.ThemedResources.ControlBackground;
                        mPartCheckBorder.Stroke = mXamlBorderBrush ?? ControlTheme.ThemedResources.ControlBorder;
                        mPartCheckMark.Fill = mXamlForeground ?? ControlTheme.ThemedResources.FontColor;
                    }
                }
                else if (this.IsFocused || this.IsKeyboardFocusWithin || this.IsKeyboardFocused)
                {
                    mPartCheckBorder.Fill = ControlTheme.ThemedResources.ControlBackgroundFocused;
                    mPartCheckBorder.Stroke = ControlTheme.ThemedResources.ControlBorderFocused;
                    mPartCheckMark.Fill = mXamlForeground ?? ControlTheme.ThemedResources.FontColor;
                }
                else
                {
                    mPartCheckBorder.Fill = mXamlBackground ?? ControlTheme.ThemedResources.ControlBackground;
                    mPartCheckBorder.Stroke = mXamlBorderBrush ?? ControlTheme.ThemedResources.ControlBorder;
                    mPartCheckMark.Fill = mXamlForeground ?? ControlTheme.ThemedResources.FontColor;
                }
            }
            else
            {
                // When disabled, the whole control is drawn at half opacity. The circle's fill
                // keeps whatever it had last, and the text and border opacities are not reset.
                mPartText.Foreground = mXamlForeground ?? ControlTheme.ThemedResources.FontColor;
                mPartCheckMark.Fill = mXamlForeground ?? ControlTheme.ThemedResources.FontColor;
                mPartCheckBorder.Stroke = mXamlBorderBrush ?? ControlTheme.ThemedResources.ControlBorder;
                this.Opacity = 0.5;
            }
            OnEnsureVisualState();
        }

        protected virtual void OnEnsureVisualState() { }

        private void EnsureCheckMark()
        {
            if (mPartCheckMark != null)
            {
                // A null IsChecked hides the dot, the same as false.
                mPartCheckMark.Visibility = this.IsChecked.HasValue && this.IsChecked.Value == true ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        private void InitResources()
        {
            WpfUtility.InitFontProperties(this);
        }

        public void Dispose()
        {
            // Removes the data context handlers, for the current context only, then clears
            // bindings and handlers and drops the template.
            this.DataContextChanged -= RadioButton_DataContextChanged;
            INotifyPropertyChanged lNew = this.DataContext as INotifyPropertyChanged;
            if (lNew != null)
            {
                lNew.PropertyChanged -= RadioItem_PropertyChanged;
            }

            System.Windows.Data.BindingOperations.ClearAllBindings(this);
            WpfUtility.VisualTreeRemoveAllEventHandlers(this);
            this.Template = null;
        }
    }
}
