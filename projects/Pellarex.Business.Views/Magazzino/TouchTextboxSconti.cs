/*
 * A numeric TextBox for discount entry. It accepts digits, comma, Delete, Backspace and optionally
 * Left and Right, and turns Enter into the InvioPressed event. The numeric-pad decimal key writes
 * a comma and the numeric-pad minus adds a leading sign, both through AppendKey. AppendKey is the
 * single editing routine for pushed strings: "C" clears, "<" backspaces, "-" prefixes one minus
 * sign, and any other string is inserted at the caret or over the selection. Focus and touch
 * select all, so the next key replaces the value.
 */
using System;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Documents;
using System.Windows;

namespace Pellarex.Magazzino
{
    public class TouchTextboxSconti : TextBox
    {
        public TouchTextboxSconti()
        {
            this.DefaultStyleKey = typeof(TouchTextboxSconti);
            // Arrows pass through by default; when false, Left and Right fall into the "everything
            // else" branch and are swallowed.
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
            if (e.Key == Key.Enter || e.Key == Key.Return)
            {
                // Swallowed before notifying, so Enter only raises the event and does not edit the
                // text.
                e.Handled = true;
                OnInvioPressed();
                base.OnPreviewKeyDown(e);
                return;
            }
            // The listed keys are left unhandled so the TextBox edits with them directly; the
            // number-row minus is not among them.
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
                // Example: "5" with the caret at the end becomes "5," through AppendKey's comma
                // conversion.
                this.AppendKey(".");
                base.OnPreviewKeyDown(e);
            }
            #region Gestione del segno davanti
            else if (e.Key == Key.Subtract) //Tasto Meno
            {
                e.Handled = true;
                // Only the numeric-pad Subtract key is routed here; AppendKey puts the sign in
                // front of the number wherever the caret is.
                this.AppendKey("-");
                base.OnPreviewKeyDown(e);
            }
            #endregion Gestione del segno davanti
            #endregion
            //tutto il resto lo rimuoviamo
            e.Handled = true;
            base.OnPreviewKeyDown(e);
        }
        #region Events Override
        protected override void OnGotFocus(RoutedEventArgs e)
        {
            base.OnGotFocus(e);
            // Whole-text selection lets the next key replace the current discount.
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
        /// Strings are compared upper-cased, so "c" also clears. Except for "&lt;" and a "-" on
        /// text already holding a minus, every branch sets Text and then the caret.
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
                    EditingCommands.Backspace.Execute(null, this);
                    break;
                case "-":
                    {
                        // A minus is never added twice: if Text already contains "-", the key is
                        // ignored.
                        if (this.Text.Contains("-")){}
                        else
                        if (this.SelectionLength > 0)
                        {
                            // A full selection is replaced by the lone "-", and the caret is
                            // placed after it.
                            if (this.SelectionLength == this.Text.Length)
                            {
                                Text = key;
                                CaretIndex = Text.Length;
                            }
                            else
	                        {
                                int newCaretIndex = this.SelectionStart + 1;
                                // With a partial selection, the selected characters are kept and
                                // the sign is prefixed. The caret goes to the old start plus one,
                                // the same character position shifted by the new sign. Example:
                                // "123" with "2" selected (start 1) gives "-123", caret 2.
                                this.Text = key + this.Text;
                                this.CaretIndex = newCaretIndex;
                            }
                        }
                        else //nessuna selezione del testo quindi aggiungiamo
	                    {
		                    // Example: "15" with the caret at 2 gives "-15", caret 3; the caret
		                    // moves by one to stay after the same digit.
		                    int ciCorrente = this.CaretIndex;
                            Text = key + Text;
                            this.CaretIndex = ciCorrente + 1;
                        }


                    }
                    break;
                default:
                    // With a selection, the key is inserted as given, without the dot-to-comma
                    // conversion or the duplicate-comma check.
                    if (this.SelectionLength > 0)
                    {
                        if (this.SelectionLength == this.Text.Length)
                        {
                            Text = key;
                            CaretIndex = Text.Length;
                        }
                        else
	                    {
                            int newCaretIndex = this.SelectionStart + 1;
                            // Example: "1234" with start 1, length 2 and key "9" gives "194",
                            // caret 2.
                            this.Text = this.Text.Substring(0, this.SelectionStart) + key + this.Text.Substring(this.SelectionStart + this.SelectionLength);
                            this.CaretIndex = newCaretIndex;
                        }
                    }
                    else if (this.Text.Length == 0) //se il testo e' vuoto
                    {
                        // On empty text, a "." is written as "," and any other key is appended as
                        // is.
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
                        // The caret is captured before Text is reassigned and is used to split the
                        // old text.
                        int ciCorrente = this.CaretIndex;
                        // A "," when the text already holds a comma leaves Text and caret
                        // unchanged.
                        if (!(key == "," && Text.Contains(",")))//evitiamo that ",," e che ci sia due volte la virgola
                        {
                            if (key == "." && !Text.Contains(","))
                            {
                                // Example: "-12" with caret 2 and key "." gives "-1,2", caret 3.
                                Text = Text.Substring(0, CaretIndex) + "," + Text.Substring(ciCorrente);
                            }
                            else
                            {
                                Text = Text.Substring(0, CaretIndex) + key + Text.Substring(ciCorrente);
                            }
                            // Keeps the caret just after the inserted character, capped at the
                            // text length.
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
