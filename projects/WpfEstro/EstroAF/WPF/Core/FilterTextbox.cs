/*
 * A numeric or time entry box that filters keystrokes and, after a pause, rewrites the typed text
 * into a masked form and publishes the parsed value through the DataValue dependency property.
 * OnPreviewKeyDown blocks most non-digit keys and restarts an 800 ms timer on each edit; when the
 * timer elapses, CheckInput runs on the dispatcher. CheckInput cleans the text with FixNumericText
 * or FixTimeText, builds a mask with GetMask and checks it with a MaskedTextProvider. It then
 * either commits the display text and the parsed value or restores the last valid text. Values set
 * from outside flow back into Text through OnDataValuePropertyChanged, and
 * mSkipDataValueValidation stops CheckInput's own writes from feeding back. Definition must be
 * assigned before the template is applied, because EnsureDefinition builds the parsing culture
 * from its FormatInfo.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using System.Text.RegularExpressions;
using System.Windows.Data;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.ControlBehaviours;

namespace Pellarex.EstroAF.WPF.Core
{
    public class FilterTextbox : TextBox, IControlBinding, IDisposable
    {
        /// <summary>
        /// Bound value of the control; its change callback rewrites Text, and CheckInput writes it
        /// back after parsing.
        /// </summary>
        public static readonly DependencyProperty DataValueProperty =
            DependencyProperty.Register("DataValue", typeof(object), typeof(FilterTextbox),
            new FrameworkPropertyMetadata(null, OnDataValuePropertyChanged));


        private Panel mPartMainContainer;
        private Border mPartBorder;
        private ScrollViewer mPartContentHost;

        /// <summary>
        /// Created in OnInitialized and handed to WpfUtility.InitCommandReceiver in
        /// OnApplyTemplate, so initialization has to come first.
        /// </summary>
        private NumericBehaviour mBehaviour;
        /// <summary>
        /// Debounce timer for CheckInput; it stays null in design mode and becomes null again after
        /// Dispose, and OnPreviewKeyDown swallows every key while it is null.
        /// </summary>
        private System.Timers.Timer mInputTimer;
        /// <summary>
        /// Turns a Key into its string name for the default branch of OnPreviewKeyDown.
        /// </summary>
        private System.Windows.Input.KeyConverter mKeyConverter = new KeyConverter();

        /// <summary>
        /// Text and caret of the last successful CheckInput, restored when a later check fails; the
        /// -1 caret is never used while the text is still empty, because CheckInput then falls back
        /// to 0.
        /// </summary>
        private string mLastValidText = string.Empty;
        private int mLastValidCaretIndex = -1;

        /// <summary>
        /// Culture used to parse numeric text, built by DefineCultureInfo; it stays null until
        /// EnsureDefinition finds a FormatInfo.
        /// </summary>
        private CultureInfo mCi;
        /// <summary>
        /// Raised only around CheckInput's own SetCurrentValue so that the change callback does not
        /// overwrite the text it has just formatted.
        /// </summary>
        private bool mSkipDataValueValidation;
        /// <summary>
        /// Once set by Dispose, the change callback, key handler and Ensure methods return early.
        /// </summary>
        private bool disposedValue;
        
        public FilterTextbox()
        {
            // Points style lookup at this type's default style, whose template supplies the PART_
            // elements read in OnApplyTemplate.
            DefaultStyleKey = typeof(FilterTextbox);
            TextAlignment = TextAlignment.Right;
            // With None, calls queued to the dispatcher are not cancelled unless the host assigns
            // its own token.
            CancellationToken = CancellationToken.None;
        }

        /// <summary>
        /// Chooses between the time path and the numeric path; key handling and CheckInput
        /// dereference it without a null check, so it must be set before the user types.
        /// </summary>
        public AbstractNumericDefinition Definition { get; set; }
        public CancellationToken CancellationToken { get; set; }

        public object DataValue
        {
            get { return GetValue(DataValueProperty); }
            set { SetValue(DataValueProperty, value); }
        }

        /// <summary>
        /// Compares the string forms of the old and new values, so a change that prints the same,
        /// such as 5 replaced by 5 of another numeric type, leaves Text untouched.
        /// </summary>
        private static void OnDataValuePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            FilterTextbox o = d as FilterTextbox;
            if (o.disposedValue == false && Convert.ToString(e.OldValue) != Convert.ToString(e.NewValue))
            {
                if (o.mSkipDataValueValidation == false)
                {
                    // Restarting the timer after Text is written schedules a CheckInput 800 ms
                    // later, which brings the externally supplied text into the masked form.
                    o.mInputTimer?.Stop();
                    if (e.NewValue != null && o.Definition is TimeDefinition def)
                    {
                        // Time definitions hold an int, which is rendered with the definition's
                        // TimeInputFormat rather than with a plain ToString.
                        string formattedTime = ConvertHelper.ToString((int)e.NewValue, def.TimeInputFormat);
                        o.Text = formattedTime;
                    }
                    else
                    {
                        o.Text = Convert.ToString(e.NewValue);
                    }
                    o.mInputTimer?.Start();
                }
            }
        }

        #region Im├▒Control Binding

        /// <summary>
        /// Gives the class a typed handle on its own explicit IControlBinding members.
        /// </summary>
        private IControlBinding iThis { get { return this; } }

        string IControlBinding.AutoProperty { get; set; }
        /// <summary>
        /// DataPropertyName
        /// <para>Specify the Binding DependencyProperty for the At runtime</para>
        /// </summary>
        DependencyProperty IControlBinding.DataPropertyName => DataValueProperty;

        IValueConverter IControlBinding.Converter { get; set; }
        object IControlBinding.ConverterParameter => null;
        bool IControlBinding.IsBrowsing { get; set; }
        bool IControlBinding.IsReadonly => false;
        UpdateSourceTrigger IControlBinding.UpdateSourceTrigger => UpdateSourceTrigger.Default;

        string IControlBinding.ErrorMessage { get; set; }
        bool IControlBinding.IsRequired { get; set; }

        string IControlBinding.Description { get; set; }

        string IControlBinding.RealBindingName { get; set; }

        DependencyProperty IControlBinding.ControlDescriptorPropertyName => DataValueProperty;

        string IControlBinding.ControlDescriptorName { get; set; }
        string IControlBinding.ToolTip { get; set; }

        string IControlBinding.PropertyPath { get ; set ; }

        bool IControlBinding.IsDataBindingInitialized { get ; set; }

        System.Collections.Generic.List<MessageItem> IControlBinding.Errors { get { return null; } }

        /// <summary>
        /// Reports success synchronously; the actual checking of the value happens in CheckInput.
        /// </summary>
        void IControlBinding.Validate(Action<bool> callback)
        {
            callback(true);
        }

        void IControlBinding.RejectChanges()
        {
            //do nothing
        }

        bool IControlBinding.IsInputKey(Key key)
        {
            return true;
        }

        bool IControlBinding.OverrideIsReadOnly { get; set; }
        bool IControlBinding.OverrideIsRequired { get; set; }
        #endregion

        /// <summary>
        /// The behaviour object must exist before OnApplyTemplate registers it as a command
        /// receiver.
        /// </summary>
        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);
            mBehaviour = new NumericBehaviour();
            InitResources();
        }
        public override void OnApplyTemplate()
        {
            // A template part that is missing or of another type leaves its field null;
            // EnsureVisualState tests mPartBorder for null before touching it.
            mPartMainContainer = this.Template.FindName("PART_MainContainer", this) as Panel;
            mPartBorder = this.Template.FindName("PART_Border", this) as Border;
            mPartContentHost = this.Template.FindName("PART_ContentHost", this) as ScrollViewer;


            base.OnApplyTemplate();
            // In design mode no timer is created, so the control accepts no keyboard input there.
            if (WpfUtility.IsDesignMode(this) == false)
            {
                WpfUtility.InitCommandReceiver(this, mBehaviour);
                // System.Timers.Timer raises Elapsed on a thread-pool thread, which is why the
                // handler marshals the check to the dispatcher.
                mInputTimer = new System.Timers.Timer(800);
                mInputTimer.Elapsed += InputTimer_Elapsed;
            }

            EnsureVisualState();
		    EnsureForeground();
            
            // Definition has to be assigned by this point, or no culture is built and numeric
            // parsing falls back to the current culture.
            EnsureDefinition();
        }

        private void InitResources()
        {
            WpfUtility.InitFontProperties(this);
        }

        /// <summary>
        /// Stops first, so that with AutoReset a slow check is not scheduled again, then runs
        /// CheckInput on the UI thread, where Text may be read and written.
        /// </summary>
        private void InputTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            mInputTimer.Stop();
            Dispatcher.SafeInvoke(CheckInput, CancellationToken);
        }


        /// <summary>
        /// Chooses focused or unfocused theme brushes for the border and the selection, and dims a
        /// disabled control to half opacity.
        /// </summary>
        private void EnsureVisualState()
        {
            if (disposedValue) return;
            //je dessine le border
            if (mPartBorder != null)
            {
                if (IsFocused || IsKeyboardFocusWithin || IsKeyboardFocused)
                {
                    mPartBorder.BorderBrush = ControlTheme.ThemedResources.ControlBorderFocused;
                    mPartBorder.Background = ControlTheme.ThemedResources.ControlBackgroundFocused;
                }
                else
                {
                    mPartBorder.BorderBrush = ControlTheme.ThemedResources.ControlBorder;
                    mPartBorder.Background = ControlTheme.ThemedResources.ControlBackground;
                }
            }

            //je calcul la couleur de la selection
            if (IsFocused || IsKeyboardFocusWithin || IsKeyboardFocused)
            {
                SelectionBrush = ControlTheme.ThemedResources.ControlSelectionReadonly;
            }
            else
            {
                SelectionBrush = ControlTheme.ThemedResources.ControlSelection;
            }

            //je calcul la transparence
            Opacity = IsEnabled == true ? 1 : 0.5;
        }

        private void EnsureForeground()
        {
            if (disposedValue) return;
            if (IsFocused || IsKeyboardFocusWithin || IsKeyboardFocused)
            {
                Foreground = ControlTheme.ThemedResources.FontColorFocused;
            }
            else
            {
                Foreground = ControlTheme.ThemedResources.FontColor;
            }
        }

        /// <summary>
        /// Rebuilds the culture from the current FormatInfo; removing the handler before adding it
        /// keeps exactly one subscription when this runs again from FormatInfo_PropertyChanged.
        /// </summary>
        private void EnsureDefinition()
        {
            if (disposedValue) return;
            if (Definition != null && Definition.FormatInfo != null)
            {
                mCi = DefineCultureInfo(Definition.FormatInfo);
                
                Definition.FormatInfo.PropertyChanged -= FormatInfo_PropertyChanged;
                Definition.FormatInfo.PropertyChanged += FormatInfo_PropertyChanged;
            }
        }

        /// <summary>
        /// Clones CurrentUICulture because the shared culture object cannot be modified, then takes
        /// the digit count and decimal separator from Definition.FormatInfo; with separator "," the
        /// text "12,5" then parses as 12.5.
        /// </summary>
        private CultureInfo DefineCultureInfo(FormatInfo fInfo)
        {
            CultureInfo ciClone = (CultureInfo)System.Globalization.CultureInfo.CurrentUICulture.Clone();
            ciClone.NumberFormat.NumberDecimalDigits = Definition.FormatInfo.DecimalNumber;
            ciClone.NumberFormat.NumberDecimalSeparator = Definition.FormatInfo.NumberDecimalSeparator;
            return ciClone;
        }

        /// <summary>
        /// Setting e.Handled stops the key from reaching the TextBox; keys left unhandled are
        /// inserted or processed normally, and base is still called at the end.
        /// </summary>
        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            if (disposedValue) return;
            if (mInputTimer != null)
            {
                switch (e.Key)
                {
                    // A minus sign is accepted only at the very start of the text.
                    case Key.Subtract:
                        if (CaretIndex != 0)
                        {
                            e.Handled = true;
                        }
                        break;

                    // Navigation and modifier keys pass through and do not restart the timer,
                    // because they do not change the text.
                    case Key.Cancel:
                    case Key.Home:
                    case Key.End:
                    case Key.Left:
                    case Key.Right:
                    case Key.LeftShift:
                    case Key.RightShift:
                    case Key.LeftCtrl:
                    case Key.RightCtrl:
                    case Key.Tab:
                    case Key.Enter:
                    case Key.Up:
                    case Key.Down:
                        break;

                    // Each deleting key pushes the pending check back by a full interval, so it
                    // runs 800 ms after the last edit.
                    case Key.Back:
                    case Key.Delete:
                        mInputTimer.Stop();
                        mInputTimer.Start();
                        break;

                    // Paste, cut and undo change the text only together with Ctrl; the plain
                    // letters are blocked.
                    case Key.V:
                    case Key.X:
                    case Key.Z:
                        if ((Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control)
                        {
                            mInputTimer.Stop();
                            mInputTimer.Start();
                        }
                        else
                        {
                            e.Handled = true;
                        }
                        break;

                    // Ctrl+C and Ctrl+A pass through without restarting the timer; the plain
                    // letters are blocked.
                    case Key.C:
                    case Key.A:
                        if ((Keyboard.Modifiers & ModifierKeys.Control) != ModifierKeys.Control)
                        {
                            e.Handled = true;
                        }
                        break;

                    // Ctrl+Insert restarts the timer, Shift+Insert passes through unchanged, and a
                    // bare Insert is blocked.
                    case Key.Insert:
                        if ((Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control)
                        {
                            mInputTimer.Stop();
                            mInputTimer.Start();
                        }
                        else if ((Keyboard.Modifiers & ModifierKeys.Shift) != ModifierKeys.Shift)
                        {
                            e.Handled = true;
                        }
                        break;


                    // Decimal keys never insert a character; they move the caret past the
                    // separator instead, reformatting first when the text has no fractional part
                    // yet.
                    case Key.Decimal:
                    case Key.OemPeriod:
                    case Key.OemComma:
                        if (!string.IsNullOrEmpty(Definition.FormatInfo.NumberDecimalSeparator) && Definition.FormatInfo.DecimalNumber > 0)
                        {
                            if (CaretIndex > Text.Length)
                            {
                                e.Handled = true;
                            }
                            else if (CaretIndex < Text.Length && Convert.ToString(Text[CaretIndex]) == Definition.FormatInfo.NumberDecimalSeparator)
                            {
                                mInputTimer.Stop();
                                // For "12,50" with the caret on the comma (index 2), the caret
                                // simply steps to 3; when the separator is the last character,
                                // CheckInput runs first so that the fraction digits exist.
                                if (CaretIndex + 1 < Text.Length)
                                {
                                    CaretIndex += 1;
                                    e.Handled = true;
                                }
                                else
                                {
                                    CheckInput();
                                    int index = Text.IndexOf(Definition.FormatInfo.NumberDecimalSeparator);
                                    CaretIndex = index + 1;
                                    e.Handled = true;
                                }
                                mInputTimer.Start();
                            }
                            else
                            {
                                // If the text still has no separator after CheckInput, IndexOf
                                // returns -1 and the caret lands at 0.
                                if (CaretIndex == Text.Length || Text.IndexOf(Definition.FormatInfo.NumberDecimalSeparator) == -1)
                                {
                                    CheckInput();
                                    int index = Text.IndexOf(Definition.FormatInfo.NumberDecimalSeparator);
                                    CaretIndex = index + 1;
                                }
                                e.Handled = true;
                            }

                        }
                        else
                        {
                            // Without a configured decimal part, time definitions use the decimal
                            // key to jump over a ':' under the caret, and every other definition
                            // ignores it.
                            if (Definition is TimeDefinition)
                            {
                                e.Handled = true;

                                // If the colon is the last character, CheckInput reformats first,
                                // and the caret then goes just past the next colon found from the
                                // caret onward.
                                if (CaretIndex < Text.Length && Text[CaretIndex] == ':')
                                {
                                    mInputTimer.Stop();
                                    if (CaretIndex + 1 < Text.Length)
                                    {
                                        CaretIndex += 1;
                                    }
                                    else
                                    {
                                        CheckInput();
                                        int index = Text.IndexOf(':', CaretIndex);
                                        CaretIndex = index + 1;
                                    }
                                    mInputTimer.Start();
                                }
                            }
                            else
                            {
                                e.Handled = true;
                            }


                        }
                        break;

                    // Any other key is accepted only when its name reduces to a single digit.
                    default:
                        string key = (string)mKeyConverter.ConvertTo(e.Key, typeof(string));
                        // Keypad digits are named with a NumPad prefix, for example NumPad5;
                        // removing the prefix leaves "5", so both kinds of digit key pass the
                        // length-1 test.
                        key = Regex.Replace(key, "^NumPad", "", RegexOptions.IgnoreCase);
                        if (key.Length == 1 && char.IsDigit(key[0]))
                        {
                            // Time text is overwritten in place rather than extended, so its group
                            // layout stays intact; typing with the caret at the end is refused.
                            if ((Definition is TimeDefinition))
                            {
                                if (Text.Contains(':') == true)
                                {
                                    if (CaretIndex == Text.Length)
                                    {
                                        e.Handled = true;
                                        return;
                                    }
                                    // Only text with one or two colons is handled here; with more,
                                    // the digit reaches the TextBox as a normal insertion.
                                    MatchCollection mc = Regex.Matches(Text, "\\:");
                                    if (mc.Count <= 2)
                                    {
                                        // For "12:34" with the caret at 0 and the key 9, position
                                        // 0 is overwritten to give "92:34" and the caret moves to
                                        // 1.
                                        if (CaretIndex < mc[0].Index || (mc.Count == 1 && CaretIndex != mc[0].Index || (mc.Count == 2 && CaretIndex != mc[0].Index && CaretIndex != mc[1].Index)))
                                        {
                                            //on remplace la valeur
                                            e.Handled = true;
                                            char[] ch = Text.ToCharArray();
                                            int tmp = CaretIndex;
                                            ch[tmp] = key[0];
                                            Text = new string(ch);
                                            CaretIndex = tmp + 1;
                                        }
                                        else if (CaretIndex == mc[0].Index || (mc.Count == 2 && CaretIndex == mc[1].Index))
                                        {
                                            // With the caret on a colon, the digit goes into the
                                            // position after it: "12:34", caret 2 and key 5 give
                                            // "12:54" with the caret at 4.
                                            e.Handled = true;
                                            char[] ch = Text.ToCharArray();
                                            int tmp = CaretIndex;
                                            ch[tmp + 1] = key[0];
                                            Text = new string(ch);
                                            CaretIndex = tmp + 2;
                                        }
                                    }
                                }
                            }
                            else if (!string.IsNullOrEmpty(Definition.FormatInfo.NumberDecimalSeparator))
                            {
                                // Digits after the separator overwrite fraction digits up to
                                // DecimalNumber places: "3,50" with precision 2, caret 2 and key 7
                                // give "3,70"; "3,5" with the caret at 3 appends to give "3,57"; a
                                // caret past index+precision swallows the key.
                                int index = Text.IndexOf(Definition.FormatInfo.NumberDecimalSeparator);
                                if (index > 0 && CaretIndex > index)
                                {
                                    e.Handled = true;



                                    if (CaretIndex <= index + Definition.FormatInfo.DecimalNumber)
                                    {
                                        char[] ch = Text.ToCharArray();
                                        int tmp = CaretIndex;
                                        // When the caret is at the end of a shorter fraction, the
                                        // digit is appended instead of indexing past the
                                        // array.
                                        if (CaretIndex == ch.Length)
                                        {
                                            ch = (Text + key[0]).ToCharArray();
                                        }
                                        else
                                        {
                                            ch[CaretIndex] = key[0];
                                        }
                                        Text = new string(ch);
                                        CaretIndex = tmp + 1;
                                    }
                                }
                            }
                            // Every accepted digit restarts the timer, whether the TextBox inserts
                            // it or the branches above have written it.
                            mInputTimer.Stop();
                            mInputTimer.Start();
                        }
                        else
                        {
                            e.Handled = true;
                        }
                        break;
                }
            }
            else
            {
                // No timer means design mode or a disposed control, where all keys are blocked.
                e.Handled = true;
            }

            base.OnPreviewKeyDown(e);
        }

        /// <summary>
        /// Queued asynchronously to the dispatcher; the culture is rebuilt first so that the text
        /// is checked against the new separator and precision.
        /// </summary>
        private void FormatInfo_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            Dispatcher.SafeBeginInvoke(() =>
            {
                EnsureDefinition();
                CheckInput();
            }, CancellationToken);
        }

        /// <summary>
        /// Runs the check immediately and cancels the one still pending on the timer.
        /// </summary>
        internal void ForceCheckInput()
        {
            if (disposedValue) return;
            mInputTimer.Stop();
            CheckInput();
        }

        /// <summary>
        /// Validates and normalizes Text, then either commits the value or rolls back; it touches
        /// UI state, so it must run on the dispatcher thread.
        /// </summary>
        private void CheckInput()
        {
            MaskedTextProvider mtpText = null;
            // Empty text clears the value and leaves the last valid state unchanged.
            if (string.IsNullOrEmpty(this.Text))
            {
                this.SetCurrentValue(FilterTextbox.DataValueProperty, null);
                return;
            }

            string formattedText = Text;
            int suggestedCaretIndex = CaretIndex;
            if (Definition.GetType() == typeof(TimeDefinition))
            {
                formattedText = FixTimeText(out suggestedCaretIndex);
            }
            else
            {
                formattedText = FixNumericText();
            }

            MaskedTextResultHint resultHint = MaskedTextResultHint.Unknown;
            int testPosition = 0;

            // A trailing comma is dropped, so "12," is checked as "12".
            if (formattedText.EndsWith(","))
            {
                formattedText = formattedText.Substring(0, formattedText.Length - 1);
            }

            // The mask is built while the separator is still ',', because GetNumericMask splits on
            // commas.
            string mask = GetMask(formattedText);
            if (Definition.FormatInfo != null && Definition.FormatInfo.NumberDecimalSeparator == ".")
            {
                // With '.' as the configured separator, the commas that FixNumericText introduced
                // are turned back, so "1.5" goes "1,5" for the mask and returns to "1.5" for
                // verification.
                formattedText = formattedText.Replace(',', '.');
            }
            // The second argument restricts input to ASCII; PromptChar '0' makes unfilled digit
            // positions appear as 0 in ToDisplayString, and that string is both parsed and shown.
            mtpText = new MaskedTextProvider(mask, true);
            mtpText.PromptChar = '0';

            object newDataValue = null;

            // VerifyString tests the text without altering the provider; Set is called only after
            // it succeeds.
            if (mtpText.VerifyString(formattedText, out testPosition, out resultHint))
            {
                mtpText.Set(formattedText);
                newDataValue = GetDataValueIfTextIsValid(mtpText.ToDisplayString());
            }

            // SetCurrentValue changes the value without replacing any binding on DataValue; the
            // skip flag keeps the change callback from rewriting the formatted text.
            if (newDataValue != null)
            {
                Text = mtpText.ToDisplayString();
                CaretIndex = suggestedCaretIndex;
                mSkipDataValueValidation = true;
                this.SetCurrentValue(FilterTextbox.DataValueProperty, newDataValue);
                mSkipDataValueValidation = false;

                mLastValidText = Text;
                mLastValidCaretIndex = CaretIndex;
            }
            else
            {
                // Failure clears the value, so bound data sees null while the box shows the last
                // valid text again.
                this.SetCurrentValue(FilterTextbox.DataValueProperty, null);
                Text = mLastValidText;
                CaretIndex = string.IsNullOrEmpty(mLastValidText) ? 0 : mLastValidCaretIndex;
            }
        }

        /// <summary>
        /// Brings the text to ',' as the decimal separator: with only '.' present it becomes ',';
        /// with both, '.' is treated as grouping and removed, so "1.234,5" becomes "1234,5".
        /// </summary>
        private string FixNumericText()
        {
            string text = Text;
            // if the decimal separator is '.' we have to replace it by ','
            int iPoint = text.IndexOf('.');
            int iComma = text.IndexOf(',');
            if (iPoint != -1 && iComma == -1)
            {
                text = text.Replace(".", ",");
            }
            else if (iPoint != -1 && iComma != -1)
            {
                text = text.Replace(".", string.Empty);
            }

            string symbol = string.Empty;
            
            if (Definition != null)
            {
                var fInfo = Definition.FormatInfo;
                if (fInfo != null)
                {
                    symbol = fInfo.Symbol;
                    // The symbol is removed case-insensitively, which also lowercases the
                    // remaining text, and spaces are stripped afterwards.
                    if (!string.IsNullOrEmpty(symbol) && text.ToLower().Contains(symbol.ToLower()))
                    {
                        text = text.ToLower().Replace(symbol.ToLower(), "");
                    }
                }
            }

            if (text.Contains(" "))
            {
                text = text.Replace(" ", "");
            }

            return text;
        }

        /// <summary>
        /// A time typed without colons and without a leading zero is left-padded to the width of
        /// the first mask group, and the caret is suggested past its end; with the ProcessingTime
        /// mask "5" becomes "05" and the caret 3.
        /// </summary>
        private string FixTimeText(out int suggestedCaretIndex)
        {
            string text = Text;
            suggestedCaretIndex = CaretIndex;
            if (!text.StartsWith("0") && text.IndexOf(':') == -1)
            {
                string[] ary = GetMask(text).Split(new string[] { ":", "\\" }, StringSplitOptions.RemoveEmptyEntries);
                text = text.PadLeft(ary[0].Length, '0');
                suggestedCaretIndex = text.Length + 1;
            }

            return text;  
        }

        /// <summary>
        /// Without a Definition the mask is empty.
        /// </summary>
        private string GetMask(string text)
        {
            if (Definition == null) return string.Empty;

            if (Definition is TimeDefinition)
            {
                return GetTimeMask();
            }
            else
            {
                return GetNumericMask(text);
            }
        }

        /// <summary>
        /// Copies the integer part of the text into the mask, then adds an escaped separator and
        /// one '0' per decimal place; for "-4,2" with precision 2 and separator "," the mask is
        /// "-4\,00".
        /// </summary>
        private string GetNumericMask(string text)
        {
            int precision = 0;
            if (Definition != null && Definition.FormatInfo != null)
            {
                precision = Definition.FormatInfo.DecimalNumber;
            }

            string mask = null;
            string[] ary = text.Split(new char[] { ',' });      // '.' have to be replaced to ',' before the call of this function
            if (ary.Length == 1)
            {
                if (precision > 0)
                {
                    mask = ary[0].PadLeft(ary.Length, '0') + "\\" + Definition.FormatInfo.NumberDecimalSeparator + "".PadRight(precision, '0');
                }
                else
                {
                    mask = ary[0].PadLeft(ary.Length, '0');
                }
            }
            else
            {
                // An empty integer part, as in ",5", is given a single 0.
                if (ary[0] == "")
                {
                    ary[0] = "0";
                }

                if (precision > 0)
                {
                    mask = ary[0].PadLeft(Math.Max(1, ary[0].Length), '0') + "\\" + Definition.FormatInfo.NumberDecimalSeparator + "".PadRight(precision, '0');
                }
                else
                {
                    mask = ary[0].PadLeft(Math.Max(1, ary[0].Length), '0');
                }
            }

            // Escapes a leading minus when the text starts with one and the mask does not.
            if (text.StartsWith("-") && !mask.StartsWith("-"))
            {
                mask = @"\-" + mask;
            }

            return mask;
        }

        /// <summary>
        /// Fixed masks per TimeInputFormat; in the HourMinuteSecond mask the first group has three
        /// digits, and any unlisted format falls back to the two-group mask.
        /// </summary>
        private string GetTimeMask()
        {
            var def = (TimeDefinition)Definition;
            string mask = null;

            switch (def.TimeInputFormat)
            {
                case TimeInputFormat.HourMinuteSecond:
                    mask = "000" + "\\" + ":" + "00" + "\\" + ":" + "00";  //"hh:mm:ss";
                    break;
                case TimeInputFormat.HourMinute:
                    mask = "00" + "\\" + ":" + "00" + "\\" + ":" + "00";  //"hh:mm:ss";
                    break;
                case TimeInputFormat.ProcessingTime:
                default:
                    mask = "00" + "\\" + ":" + "00";  // "mm:ss";
                    break;
            }
            return mask;
        }

        /// <summary>
        /// Returns null when no Definition is set, which makes CheckInput roll the text back.
        /// </summary>
        private object GetDataValueIfTextIsValid(string text)
        {
            if (Definition == null) return null;
            
            if (Definition is TimeDefinition)
            {
                return GetDataValueFromTimeText(text);
            }
            else
            {
                return GetDataValueFromNumericText(text);
            }
        }

        /// <summary>
        /// A failed parse returns null, so the -1 start value never reaches DataValue.
        /// </summary>
        private object GetDataValueFromTimeText(string text)
        {
            TimeDefinition def = (TimeDefinition)Definition;
            int dataValue = -1;
            if(ConvertHelper.TryParseValue(def.TimeInputFormat, text, out dataValue))
            {
                return dataValue;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Only the branch matching the definition type can assign a value, so a definition of any
        /// other kind yields null; with mCi null the parse uses the current culture.
        /// </summary>
        private object GetDataValueFromNumericText(string text)
        {
            object dataValue = null;
            decimal decimalValue;
            long longValue = new long();
            double doubleValue = new double();

            // The styles allow a sign and a decimal point but no grouping, so "1.234,5" would fail
            // here and is already normalized by FixNumericText.
            if (Definition is DecimalDefinition && decimal.TryParse(text, NumberStyles.AllowLeadingSign | NumberStyles.AllowDecimalPoint, mCi, out decimalValue))
            {
                dataValue = decimalValue;
            }

            if (Definition is IntegerDefinition && long.TryParse(text, NumberStyles.AllowLeadingSign, mCi, out longValue))
            {
                dataValue = longValue;
            }

            if (Definition is DoubleDefinition && double.TryParse(text, NumberStyles.AllowLeadingSign | NumberStyles.AllowDecimalPoint, mCi, out doubleValue))
            {
                dataValue = doubleValue;
            }
            return dataValue;
        }

		/// <summary>
		/// Releases the FormatInfo subscription and the timer, then marks the control disposed so
		/// that later callbacks and key presses do nothing.
		/// </summary>
		protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    if (Definition != null && Definition.FormatInfo != null)
                    {
                        Definition.FormatInfo.PropertyChanged -= FormatInfo_PropertyChanged;
                    }

                    if(mInputTimer!= null)
                    {
                        mInputTimer.Elapsed -= InputTimer_Elapsed;
                        mInputTimer.Dispose();
                        mInputTimer = null;
                    }

                    // Runs last, after the handlers this class added itself have been detached.
                    WpfUtility.VisualTreeRemoveAllEventHandlers(this);
                }
                disposedValue = true;
            }
        }

        #region IDispose
        /// <summary>
        /// Both the public and the explicit interface entry points end in Dispose(true).
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
        }

        void IDisposable.Dispose()
        {
            Dispose();
        }
        #endregion
    }
}
