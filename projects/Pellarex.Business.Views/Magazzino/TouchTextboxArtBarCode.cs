/*
 * A TextBox that lets every key through to normal editing and only intercepts Enter, which it
 * swallows and turns into the InvioPressed event. It uses the default style registered for
 * TouchTextbox. It offers the same AppendKey editing as that class: "C" clears, "<" backspaces,
 * and other strings are inserted at the caret or over the selection. A "." becomes a comma when no
 * comma is present, and a second comma is refused. Focus and touch select the whole text, so the
 * next input replaces it.
 */
using System;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Documents;
using System.Windows;

namespace Pellarex.Magazzino
{
    public class TouchTextboxArtBarCode : TextBox
    {
        public TouchTextboxArtBarCode()
        {
            // Looks up the default style under the TouchTextbox key, so both controls share one
            // template.
            this.DefaultStyleKey = typeof(TouchTextbox);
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
        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            #region Controlli su tasti e caret
            // Enter is the only key examined; it is marked handled so the TextBox does not also
            // process it, and subscribers are notified.
            if (e.Key == Key.Enter || e.Key == Key.Return)
            {
                e.Handled = true;
                OnInvioPressed();
                base.OnPreviewKeyDown(e);
                return;
            }
            #endregion
            // Every other key reaches the base unchanged, so letters, symbols and digits are all
            // typed normally.
            base.OnPreviewKeyDown(e);
        }
        #region Events Override
        protected override void OnGotFocus(RoutedEventArgs e)
        {
            base.OnGotFocus(e);
            // Selecting everything means a scanned or typed value replaces the previous one
            // instead of being appended.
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
        /// Upper-casing makes "c" clear the text as well as "C". Apart from "&lt;", each branch
        /// assigns Text and then places the caret.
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
                    // Runs the standard backspace command against this box, removing the selection
                    // or the character before the caret.
                    EditingCommands.Backspace.Execute(null, this);
                    break;
                default:
                    if (this.SelectionLength > 0)
                    {
                        // When the whole text is selected, the key becomes the entire value and
                        // the caret goes to its end.
                        if (this.SelectionLength == this.Text.Length)
                        {
                            Text = key;
                            CaretIndex = Text.Length;
                        }
                        else
	                    {
                            int newCaretIndex = this.SelectionStart + 1;
                            // Example: "ABCD" with "BC" selected (start 1, length 2) and key "X"
                            // gives "AXD", caret 2.
                            this.Text = this.Text.Substring(0, this.SelectionStart) + key + this.Text.Substring(this.SelectionStart + this.SelectionLength);
                            this.CaretIndex = newCaretIndex;
                        }
                    }
                    else if (this.Text.Length == 0) //se il testo e' vuoto
                    {
                        // The text is empty here, so Contains(",") is false and the key is
                        // appended, with "." written as ",".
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
                        // The caret is read once, before Text is reassigned, and used to split the
                        // old text.
                        int ciCorrente = this.CaretIndex;
                        if (!(key == "," && Text.Contains(",")))//evitiamo that ",," e che ci sia due volte la virgola
                        {
                            // Example: "12" with caret 1 and key "." gives "1,2"; with a comma
                            // already present, a "." is inserted literally.
                            if (key == "." && !Text.Contains(","))
                            {
                                Text = Text.Substring(0, CaretIndex) + "," + Text.Substring(ciCorrente);
                            }
                            else
                            {
                                Text = Text.Substring(0, CaretIndex) + key + Text.Substring(ciCorrente);
                            }
                            // Places the caret after the inserted character, never beyond the end
                            // of the text.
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
