/*
 * An on-screen keypad that turns button clicks into events. Clicks bubbling up from its buttons
 * are inspected in one handler. The button named btnInvio raises InvioPressed, and any other
 * button whose Content is a string raises TastoPressed carrying that string. The control dims to
 * 0.8 opacity while disabled, and Dispose removes that enabled-state subscription.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Pellarex.Magazzino
{
    /// <summary>
    /// Interaction logic for UCCalcolatrice.xaml
    /// </summary>
    public partial class UCCalcolatrice : UserControl, IDisposable
    {
        public UCCalcolatrice()
        {
            InitializeComponent();
            #region Handlers
            this.IsEnabledChanged += UCCalcolatrice_IsEnabledChanged;
            #endregion Handlers
        }

        private void UCCalcolatrice_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Fades rather than hides the keypad, giving visual feedback that presses are ignored
            // while disabled.
            this.Opacity = this.IsEnabled ? 1 : 0.8;
        }

        #region EventHandler
        private EventHandler<CalcolatriceKeyPressedEventArg> mTastoPressed;
        public event EventHandler<CalcolatriceKeyPressedEventArg> TastoPressed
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
        /// OriginalSource is the button actually clicked, so one handler serves every key.
        /// </summary>
        private void UserControl_Click(object sender, RoutedEventArgs e)
        {
             Button btn = e.OriginalSource as Button;
            if (btn != null)
            {
                // The Enter button is recognized by name, so its content is never forwarded as a
                // key.
                if (btn.Name == "btnInvio")
                {
                    OnInvioPressed();
                }
                else
                {
                    //Select the correct key
                    String key = btn.Content as String;
                    // Buttons whose Content is not a string, such as image content, raise nothing.
                    if (key != null)
                    {

                        OnTastoPressed(key);
                        // Only key clicks are marked handled, so an Enter click keeps bubbling
                        // past this control.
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
                // The key is the button's text exactly as shown, e.g. "7", "C" or "<".
                this.mTastoPressed(this, new CalcolatriceKeyPressedEventArg() { Key = key });
            }
        }
        #endregion OnEvents Method

        public void Dispose()
        {
            // Detaches the handler added in the constructor; TastoPressed and InvioPressed
            // subscribers are not cleared here.
            this.IsEnabledChanged -= UCCalcolatrice_IsEnabledChanged;
        }
    }
    public class CalcolatriceKeyPressedEventArg: EventArgs
    {
        public String Key { get; set; }
    }
}
