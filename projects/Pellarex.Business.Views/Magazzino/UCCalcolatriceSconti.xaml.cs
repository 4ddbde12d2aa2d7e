/*
 * A discount keypad with the same click-to-event flow as the plain keypad, but with its own
 * event-argument type so subscribers can tell the two apart. Clicks from inner buttons reach one
 * handler. The btnInvio button raises InvioPressed, and any other button with string Content
 * raises TastoPressed with that text. The control dims to 0.8 opacity while disabled, and Dispose
 * removes that subscription.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Pellarex.Magazzino
{
    /// <summary>
    /// Interaction logic for UCCalcolatriceSconti.xaml
    /// </summary>
    public partial class UCCalcolatriceSconti : UserControl, IDisposable
    {
        public UCCalcolatriceSconti()
        {
            InitializeComponent();
            #region Handlers
            this.IsEnabledChanged += UCCalcolatrice_IsEnabledChanged;
            #endregion Handlers
        }

        private void UCCalcolatrice_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // A disabled keypad stays visible but faded, showing that its keys will not respond.
            this.Opacity = this.IsEnabled ? 1 : 0.8;
        }

        #region EventHandler
        private EventHandler<CalcolatriceScontiKeyPressedEventArg> mTastoPressed;
        public event EventHandler<CalcolatriceScontiKeyPressedEventArg> TastoPressed
        {
            add
            {
                this.mTastoPressed += value;
            }
            remove
            {
                this.mTastoPressed -= value;
            }
        }
        private EventHandler mInvioPressed;
        public event EventHandler InvioPressed
        {
            add
            {
                this.mInvioPressed += value;
            }
            remove
            {
                this.mInvioPressed -= value;
            }
        }
        #endregion EventHandler
        /// <summary>
        /// Reads OriginalSource rather than sender, so the button clicked anywhere inside the
        /// control is found.
        /// </summary>
        private void UserControl_Click(object sender, RoutedEventArgs e)
        {
             Button btn = e.OriginalSource as Button;
            if (btn != null)
            {
                // Matched by name, so the Enter button raises only InvioPressed, whatever its
                // caption.
                if (btn.Name == "btnInvio")
                {
                    OnInvioPressed();
                }
                else
                {
                    //Select the correct key
                    String key = btn.Content as String;
                    // A button whose Content is not a string raises no event.
                    if (key != null)
                    {

                        OnTastoPressed(key);
                        // Key clicks stop bubbling here, while the Enter click continues to
                        // bubble.
                        e.Handled = true;
                    }


                }
            }
        }
        #region OnEvents Method
        private void OnInvioPressed()
        {
            if (this.mInvioPressed != null)
            {
                this.mInvioPressed(this, new EventArgs() );
            }
        }
        private void OnTastoPressed(String key)
        {
            if (this.mTastoPressed != null)
            {
                // Key carries the button caption unchanged, for example "-" or ",".
                this.mTastoPressed(this, new CalcolatriceScontiKeyPressedEventArg() { Key = key });
            }
        }
        #endregion OnEvents Method

        public void Dispose()
        {
            // Removes only the handler added in the constructor.
            this.IsEnabledChanged -= UCCalcolatrice_IsEnabledChanged;
        }
    }
    public class CalcolatriceScontiKeyPressedEventArg: EventArgs
    {
        public String Key { get; set; }
    }
}
