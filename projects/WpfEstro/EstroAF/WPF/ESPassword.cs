using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using System.Windows.Data;

using Pellarex.EstroAF.ControlBehaviours;
using Pellarex.EstroAF.WPF.Core.Designer;
using Pellarex.EstroAF.WPF.Core;

namespace Pellarex.EstroAF.WPF
{
    /// <summary>
    /// This control implements features to conceal text but still have a value assignable editing control for
    /// password entry boxes and others.
    /// </summary>
    public class ESPassword : ESText
    {

        /// <summary>
        /// The Password DependencyProperty property.
        /// </summary>
        public static readonly DependencyProperty PasswordProperty =
            DependencyProperty.Register("Password",
                                        typeof(string),
                                        typeof(ESPassword),
                                        new FrameworkPropertyMetadata(string.Empty,
                                                                      FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                                                                      new PropertyChangedCallback(OnPasswordPropertyChanged)));

        /// <summary>
        /// Raised when the password is changed.
        /// </summary>
        public static RoutedEvent PasswordChangedEvent;

        /// <summary>
        /// Standard constructor
        /// </summary>
        public ESPassword()
        {
            // Masking is on from construction, and Password rather than Text is the value property
            // for this control.
            UseMask = true;
            mPropertyName = PasswordProperty;
        }

        /// <summary>
        /// Text property to get and set.
        /// </summary>
        public string Password
        {
            get { return (string)GetValue(PasswordProperty); }
            set { SetValue(PasswordProperty, value); }
        }

        private static void OnPasswordPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ESPassword control = (ESPassword)d;
            string str = e.NewValue as string;
            // Skipped when equal, so a value that came from the behaviour is not pushed back into
            // it.
            if ((control.mBehaviour as PasswordBehaviour).DataText != str)
                (control.mBehaviour as PasswordBehaviour).DataText = str;
        }

        /// <summary>
        /// Gets and sets the character used to mask the protected text
        /// </summary>
        public new char PasswordChar
        {
            get
            {
                return base.PasswordChar;
            }
            set
            {
                base.PasswordChar = value;
            }
        }

        static ESPassword()
        {
            // Direct routing: only handlers attached to this control receive PasswordChanged.
            PasswordChangedEvent = EventManager.RegisterRoutedEvent("PasswordChanged", 
                                                                    RoutingStrategy.Direct, 
                                                                    typeof(EventHandler<RoutedEventArgs>),
                                                                    typeof(ESPassword));
            // Text changes are watched so that a Text set from outside, while masking is on,
            // becomes the real value.
            TextBox.TextProperty.OverrideMetadata(typeof(ESPassword), new FrameworkPropertyMetadata(string.Empty, OnTextPasswordChanged));
        }

        private static void OnTextPasswordChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ESPassword c = (ESPassword)d;

            // Typed input leaves Text equal to the behaviour's masked Text, so only other Text
            // values are copied into DataText. Every Text change clears ErrorMessage.
            if (Convert.ToString(e.NewValue) != c.mBehaviour.Text && c.UseMask)
                (c.mBehaviour as PasswordBehaviour).DataText = Convert.ToString(e.NewValue);

            c.ErrorMessage = string.Empty;
        }

        #region ESTextBox abstract implementations 

        /// <summary>
        /// Create a new password behaviour and hookup events.
        /// </summary>
        protected override void InitBehaviour()
        {
            mBehaviour = new PasswordBehaviour();
            // In the designer the behaviour exists but has no handlers, so Text and Password are
            // not kept in step.
            if (!WpfUtility.IsDesignMode(this))
            {
                (mBehaviour as PasswordBehaviour).FormatText += this.FormatText;
                (mBehaviour as PasswordBehaviour).PropertyChanged += this.PasswordBehaviour_PropertyChanged;
                (mBehaviour as PasswordBehaviour).Text = string.Empty;
            }
        }

        /// <summary>
        /// Handle the behaviour properties changed event.  Including update base control and dependency property text.
        /// </summary>
        /// <param name="sender">PasswordBehaviour</param>
        /// <param name="e">PropertyChangedEventArgs for Text or DataText</param>
        protected void PasswordBehaviour_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Text holds the masked display; DataText holds the real value, which is mirrored into
            // Password.
            if (e.PropertyName == "Text")
                SetValue(ESPassword.TextProperty, (mBehaviour as TextBehaviour).Text);

            if (e.PropertyName == "DataText")
            {
                SetValue(ESPassword.PasswordProperty, (mBehaviour as PasswordBehaviour).DataText);
                // Raised after Password is set, so handlers read the new value.
                this.RaiseEvent(new RoutedEventArgs() { RoutedEvent = ESPassword.PasswordChangedEvent, Source = this });
            }
        }

        /// <summary>
        /// Use the behaviour to determine how to react to key in a way that will replace the TextBox keydown methods.
        /// This method is synonymous with OnKeyPressed.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnTextInput(TextCompositionEventArgs e)
        {
            // Captured before the key is processed, so the comparison below can detect a change
            // the behaviour did not report.
            string oldPassword = Password;

            if (e.Handled == false)
            {
                // Only the first character of the input is passed on; read-only, disabled or empty
                // input skips the behaviour.
                if ((IsReadOnly == false) && (IsEnabled == true) && (e.Text.Length > 0))
                {
                    mBehaviour.ReactToKey(e.Text.ToCharArray()[0], SelectionStart, SelectionLength, oldPassword);
                    e.Handled = true;
                }
                base.OnTextInput(e);
            }

            // Behaviour may not have raised changed event
            if (oldPassword != Password)
                DataValueHasChanged = true;
        }

        /// <summary>
        /// Update the text and password properties.
        /// </summary>
        /// <param name="newValue">Password text</param>
        protected override void UpdateBehaviourDataText(string newValue)
        {
            // The real value goes to the behaviour first. The Text change below also runs
            // OnTextPasswordChanged, which clears ErrorMessage.
            if (newValue != (mBehaviour as PasswordBehaviour).DataText && UseMask)
                (mBehaviour as PasswordBehaviour).DataText = newValue;

            this.SetValue(TextBox.TextProperty, newValue);
        }

        /// <summary>
        /// Get the Password dependency property text.
        /// </summary>
        /// <returns></returns>
        protected override string GetTextValue()
        {
            // Returns the real value, never the masked Text.
            return Password;
        }

        /// <summary>
        /// Fires when the password is changed.
        /// </summary>
        public event EventHandler<RoutedEventArgs> PasswordChanged
        {
            // The CLR event only forwards to the routed PasswordChangedEvent.
            add { AddHandler(PasswordChangedEvent, value); }
            remove { RemoveHandler(PasswordChangedEvent, value); }
        }

        /// <summary>
        /// Override to clean up memory references
        /// </summary>
        protected override void Dispose()
        {
            base.Dispose();

            // Bindings are cleared and behaviour handlers removed after base cleanup, so the
            // behaviour no longer holds references to this control.
            BindingOperations.ClearAllBindings(this);
            if (mBehaviour != null)
            {
                (mBehaviour as PasswordBehaviour).PropertyChanged -= PasswordBehaviour_PropertyChanged;
                (mBehaviour as PasswordBehaviour).FormatText -= this.FormatText;
            }
            mBehaviour = null; 
        }

        #endregion
    }
}
