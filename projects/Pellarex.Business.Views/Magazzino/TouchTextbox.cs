/*
 * A numeric TextBox for touch entry. Physical keys are filtered to digits, comma, Delete,
 * Backspace and, optionally, Left and Right. Enter becomes the InvioPressed event. The numeric-pad
 * decimal key is routed through AppendKey, which writes a comma. AppendKey also accepts strings
 * pushed by other code in the assembly: "C" clears, "<" backspaces, and any other string is
 * inserted at the caret or over the selection. Gaining focus or being touched selects the whole
 * text, so the next key replaces the value.
 */
using System;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Documents;
using System.Windows;

namespace Pellarex.Magazzino
{
    public class TouchTextbox:TextBox
    {
        public TouchTextbox()
        {
            this.DefaultStyleKey = typeof(TouchTextbox);
            // Left and Right pass through by default; setting this false makes them fall into the
            // "everything else" branch and get swallowed.
            this.AllowArrowKey = true;
        }
        public bool AllowArrowKey { get; set; }
        #region EventHandler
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
        private void OnInvioPressed()
        {
            if (this.mInvioPressed != null)
            {
                this.mInvioPressed(this, new EventArgs() );
            }
        }
        #endregion EventHandler
        /// <summary>
        /// Allowed keys stay unhandled so the base TextBox edits the text normally. Enter, the
        /// decimal key and every other key are marked handled before the base sees them.
        /// </summary>
        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            #region Controlli su tasti e caret
            if (e.Key == Key.Enter || e.Key == Key.Return)
            {
                // Marked handled before raising, so the Enter is not also processed by the TextBox
                // itself.
                e.Handled = true;
                OnInvioPressed();
                base.OnPreviewKeyDown(e);
                return;
            }
            // Accepts only digit keys from both the number row and the numeric pad, plus the
            // editing keys and the comma; arrows are accepted only when AllowArrowKey is true.
            if (e.Key >= Key.NumPad0 && e.Key <= Key.NumPad9
                || e.Key >= Key.D0 && e.Key <= Key.D9
                || e.Key == Key.Delete
                || e.Key == Key.Back
                || e.Key == Key.OemComma
                || this.AllowArrowKey && (e.Key == Key.Left || e.Key == Key.Right))
            {
                base.OnPreviewKeyDown(e);
                return;
            }
            else if (e.Key == Key.Decimal)
            {
                e.Handled = true;
                // Written through AppendKey so the numeric-pad decimal becomes a comma. For
                // example, "12" with the caret after "1" becomes "1,2".
                this.AppendKey(".");
                base.OnPreviewKeyDown(e);
            }
            #endregion
            //tutto il resto lo rimuoviamo
            e.Handled = true;
            base.OnPreviewKeyDown(e);
        }
        #region Events Override
        protected override void OnGotFocus(RoutedEventArgs e)
        {
            base.OnGotFocus(e);
            // Selecting everything makes the next AppendKey call go through the full-selection
            // branch and replace the whole value.
            this.SelectAll();
        }
        protected override void OnTouchDown(System.Windows.Input.TouchEventArgs e)
        {
            base.OnTouchDown(e);
            this.SelectAll();
        }
        protected override void OnTouchEnter(System.Windows.Input.TouchEventArgs e)
        {
            base.OnTouchEnter(e);
            this.SelectAll();
        }


        #endregion

        #region Methods
        /// <summary>
        /// Keys are compared upper-cased, so "c" clears as well as "C". Every branch except "&lt;"
        /// assigns Text directly and then sets the caret explicitly.
        /// </summary>
        internal void AppendKey(string key)
        {
            String keyAscii;
            keyAscii = key.ToUpper();
            switch (keyAscii)
            {
                case "C":
                    Text = "";
                    break;
                case "<":
                    // Uses the editing command so backspace behaves exactly as the key would,
                    // including deleting a selection.
                    EditingCommands.Backspace.Execute(null, this);
                    break;
                default:
                    // With a selection, the key is inserted as given, without the dot-to-comma
                    // conversion or the duplicate-comma check applied below.
                    if (this.SelectionLength > 0)
                    {
                        if (this.SelectionLength == this.Text.Length)
                        {
                            Text = key;
                            CaretIndex = Text.Length;
                        }
                        else
	                    {
                            // Example: "1234" with "23" selected (start 1, length 2) and key "9"
                            // gives "1"+"9"+"4" = "194", with the caret at 2, just after the
                            // inserted key.
                            int newCaretIndex = this.SelectionStart + 1;
                            this.Text = this.Text.Substring(0, this.SelectionStart) + key + this.Text.Substring(this.SelectionStart + this.SelectionLength);
                            this.CaretIndex = newCaretIndex;
                        }
                    }
                    else if (this.Text.Length == 0) //se il testo e' vuoto
                    {
                        if (!(key == "," && Text.Contains(",")))//evitiamo that ",," e che ci sia due volte la virgola
                            if (key == "." && !Text.Contains(","))
                            {
                                Text += ",";
                            }
                            else
                            {
                                Text += key;
                            }
                        if (Text.Length > 0) //se la lunghezza del testo è maggiore di 0 allora imposta il CaretIndex
                            this.CaretIndex = this.Text.Length;
                    }
                    else
                    {
                        // The caret is captured before Text is reassigned and is used for the
                        // right-hand half of the split.
                        int ciCorrente = this.CaretIndex;
                        // A "," when a comma is already present leaves both Text and caret
                        // unchanged.
                        if (!(key == "," && Text.Contains(",")))//evitiamo that ",," e che ci sia due volte la virgola
                        {
                            if (key == "." && !Text.Contains(","))
                            {
                                // A dot becomes a comma only while no comma exists; once one does,
                                // a "." falls to the else branch and is inserted literally.
                                // Example: "12", caret 2, key "." gives "12,", caret 3.
                                Text = Text.Substring(0, CaretIndex) + "," + Text.Substring(ciCorrente);
                            }
                            else
                            {
                                Text = Text.Substring(0, CaretIndex) + key + Text.Substring(ciCorrente);
                            }
                            // Moves the caret one past the inserted character, capped at the text
                            // length.
                            if (ciCorrente + 1 <= this.Text.Length)
                                this.CaretIndex = ciCorrente + 1;
                            else
                                this.CaretIndex = this.Text.Length;
                        }
                    }
                    break;
            }
        }
        #endregion
    }
}
