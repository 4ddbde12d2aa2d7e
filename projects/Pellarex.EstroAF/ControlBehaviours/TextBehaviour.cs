/*
 * Drives masked text input through a MaskedTextProvider, which is rebuilt whenever the edit mask,
 * prompt char, prompt-as-input flag or ASCII restriction changes. With no UserMask the edit mask
 * is a run of 'C' characters as long as the text, so ReactToKey, SetKeyStroke and ResetMask resize
 * it and rebuild the provider as characters come and go. With a UserMask the mask is fixed and
 * typed characters are placed into its edit positions. The view reports keys, special keys and
 * selections, and results go back through OnFormatText events carrying the caret position, mask
 * and optional error message. When UseMask is off, text is held in a plain string instead.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.ComponentModel;
using System.Globalization;

namespace Pellarex.EstroAF.ControlBehaviours
{
    public class TextBehaviour : BehaviourBase
    {
        /// <summary>
        /// RebuildProvider replaces this instance, passing the current mask, culture, prompt,
        /// password and ASCII settings; other settings made on it, such as IncludeLiterals, are not
        /// carried over.
        /// </summary>
        protected MaskedTextProvider mTextProvider;
        protected char mPrompChar = ' ';
        protected bool mAllowPromptAsInput = true;
        /// <summary>
        /// Passed to every rebuilt provider and also pushed into the live one by the PasswordChar
        /// setter.
        /// </summary>
        protected char mPasswordChar;
        protected bool mRestrictToAscii;
        /// <summary>
        /// Assigned by Init before the first RebuildProvider, because each provider is created with
        /// this culture.
        /// </summary>
        protected CultureInfo mCultureInfo;

        /// <summary>
        /// Ottiene o imposta il carattere segnaposto per un input non modificato.
        /// </summary>
        public virtual char PromptChar
        {
            get { return mPrompChar; }
            set
            {
                // A change rebuilds the provider with the new prompt; RebuildProvider does not
                // copy the current content into the new instance.
                if (mPrompChar != value)
                {
                    mPrompChar = value;
                    RebuildProvider();
                }
            }
        }

        public char PasswordChar
        {
            get
            {
                return mPasswordChar;
            }
            set
            {
                if (mPasswordChar != value)
                {
                    mPasswordChar = value;
                    // The provider is not rebuilt here; its password char is updated in place.
                    mTextProvider.PasswordChar = value;
                    // Only Text is notified, since Text is built from the display string, which
                    // uses the password char, while the stored characters stay the same.
                    RaiseNotifiyPropertyChanged("Text");
                }
            }
        }

        public bool AllowPromptAsInput
        {
            get { return mAllowPromptAsInput; }
            set
            {
                if (mAllowPromptAsInput != value)
                {
                    mAllowPromptAsInput = value;
                    RebuildProvider();
                }
            }
        }

        public bool RestrictToAscii
        {
            get { return mRestrictToAscii; }
            set
            {
                if (mRestrictToAscii != value)
                {
                    mRestrictToAscii = value;
                    RebuildProvider();
                }
            }
        }

        public bool Required { get; set; }

        public string DefaultErrorMessage { get; set; }

        /// <summary>
        /// Utilizzo pour la liason
        /// </summary>
        public string DataText
        {
            // With a mask, returns the display string once a position is assigned, the plain
            // ToString() when LastAssignedPosition is -1, and empty otherwise. Without a mask,
            // returns the plain text field.
            get
            {
                if (UseMask)
                {
                    if (mTextProvider.LastAssignedPosition >= 0)
                    {
                        return mTextProvider.ToDisplayString();
                    }
                    else if (mTextProvider.LastAssignedPosition == -1)
                    {
                        return mTextProvider.ToString();
                    }
                    else
                    {
                        return string.Empty;
                    }
                }
                else
                {
                    return mNoMaskText;
                }
            }
            set
            {
                // Equal values are ignored, so repeated assignments raise no events.
                if (value != DataText)
                {
                    if (UseMask)
                    {
                        // With a free-form, unlocked mask, the edit mask is resized to one 'C' per
                        // incoming character and the provider rebuilt so Set can hold it, e.g.
                        // 'abc' gives 'CCC'. An empty value leaves the mask unchanged.
                        if (!MaskIsLocked && string.IsNullOrEmpty(UserMask))
                        {
                            if (string.IsNullOrEmpty(value))
                            {
                                mIsEmpty = true;
                            }
                            else
                            {
                                mEditMask = string.Empty.PadLeft(value.Length, 'C');
                                RebuildProvider();
                            }
                        }

                        mIsEmpty = (value ?? string.Empty).Length == 0;
                        // If the provider rejects the value, an error format event is raised
                        // instead of the change notifications.
                        if (!mTextProvider.Set(value ?? string.Empty))
                        {
                            // Qualche carattere dovrebbe mancare..
                            OnFormatText(new FormatTextHandlerArgs(0, ' ', mEditMask, false)
                                             {
                                                 ErrorType = eErrorType.Error,
                                                 Message =
                                                     new TextItem("Dato non valido", -1)
                                             });
                        }
                        else
                        {
                            RaiseNotifiyPropertyChanged("Text");
                            RaiseNotifiyPropertyChanged("DataText");
                        }
                    }
                    else
                    {
                        // Without a mask the value goes through Text, which stores it in
                        // mNoMaskText.
                        Text = value;
                    }

                }
            }
        }

        public override string Text
        {
            get
            {
                if (mUseMask)
                {
                    // mIsEmpty lets an empty value read back as empty, whatever prompts or
                    // literals the provider still displays.
                    if (mIsEmpty)
                        return string.Empty;    // Zero character provided

                    // Get the masked text (without prompts)
                    return GetTextFromProvider();
                }

                // Return non masked text
                return mNoMaskText;
            }
            set
            {
                if (UseMask)
                {
                    // VerifyString checks the whole value against the current mask without
                    // changing content. On success the value is set; otherwise an error event
                    // quotes the rejected value. Without a mask the value is stored and no
                    // notification is raised.
                    if (mTextProvider.VerifyString(value))
                    {
                        mIsEmpty = value.Length == 0;

                        mTextProvider.Set(value);
                        RaiseNotifiyPropertyChanged("Text");
                    }
                    else
                    {
                        OnFormatText(new FormatTextHandlerArgs(0, ' ', null, false)
                                         {
                                             ErrorType = eErrorType.Error,
                                             Message =
                                                 new TextItem(string.Format("'{0}' non è un valore valido", value), -1)
                                         });
                    }
                }
                else
                {
                    mNoMaskText = value;
                }
            }
        }

        /// <summary>
        /// Free-form masks return the whole display string. A UserMask display string is cut after
        /// the last assigned position to drop trailing prompts: mask '00/00' with '12' typed
        /// displays '12/__', LastAssignedPosition is 1, and the result is '12'.
        /// </summary>
        private string GetTextFromProvider()
        {
            if (mTextProvider != null)
            {
                if (string.IsNullOrEmpty(UserMask))
                {
                    return mTextProvider.ToDisplayString();
                }
                else
                {
                    if (mTextProvider.LastAssignedPosition >= 0)
                    {
                        return mTextProvider.ToDisplayString().
                            Substring(0, mTextProvider.LastAssignedPosition + 1);
                    }
                    else
                    {
                        return string.Empty;
                    }
                }
            }
            return string.Empty;
        }

        private string mNoMaskText;
        private bool mUseMask;
        public bool UseMask
        {
            get { return mUseMask; }
            // Changing the flag only switches which storage Text and DataText use; the provider is
            // not rebuilt and existing text is not moved between the two.
            set
            {
                if (mUseMask != value)
                {
                    mUseMask = value;
                }
            }
        }

        private string mUserMask = string.Empty;
        public string UserMask
        {
            get { return mUserMask; }
            // Setting a mask forces UseMask on, escapes separators through PrepareMask, and picks
            // '_' as prompt for a fixed mask or ' ' for free-form input. The text read before the
            // change is reapplied through Text after the rebuild, so text that does not fit the
            // new mask raises an error event.
            set
            {
                if (mUserMask != value)
                {
                    var textBackuped = Text;
                    UseMask = true;
                    mUserMask = PrepareMask(value);
                    if (string.IsNullOrEmpty(mUserMask))
                    {
                        PromptChar = ' ';
                    }
                    else
                    {
                        PromptChar = '_';
                    }
                    // Free-form input keeps one 'C' per backed-up character, with at least one:
                    // 'ab' gives 'CC', and empty or null gives 'C'.
                    mEditMask = string.IsNullOrEmpty(mUserMask)
                        ? UpdateEditMask(Math.Max(1, (textBackuped ?? string.Empty).Length))
                        : mUserMask;
                    RebuildProvider();
                    // Set on this provider instance only; later rebuilds create providers without
                    // it.
                    mTextProvider.IncludeLiterals = true;
                    if (!string.IsNullOrEmpty(textBackuped))
                    {
                        Text = textBackuped;
                    }
                    else
                    {
                        RaiseNotifiyPropertyChanged("Text");
                    }
                }
            }
        }

        private bool mIsEmpty = true;

        /// <summary>
        /// Escapes every '.' and ',' with a backslash so the provider treats them as literals
        /// instead of the culture's decimal and thousands placeholders, e.g. '99.99' becomes
        /// '99\.99'.
        /// </summary>
        protected string PrepareMask(string value)
        {
            return Regex.Replace(
                Regex.Replace(value, @"[.]", @"\."), 
                @"[,]", 
                @"\,");
        }

        public TextBehaviour()
        {
            // Starts with a one-character free-form mask. Init must run before RebuildProvider so
            // the culture exists when the first provider is built.
            mEditMask = "C";
            mMaskLocked = false;
            Required = false;
            DefaultErrorMessage = "Dato non valido";
            Init();
            RebuildProvider();
            NotifyValueChanged = true;
        }

        /// <summary>
        /// Virtual hook called from the constructor before the first provider is built; the culture
        /// chosen here decides how placeholders in the mask are rendered.
        /// </summary>
        protected virtual void Init()
        {
            mCultureInfo = new CultureInfo("it-IT");
        }

        protected bool NotifyValueChanged
        {
            get;
            set;
        }

        protected virtual void RebuildProvider()
        {
            // The previous provider's ResetOnPrompt (true on the first build) is applied only with
            // a UserMask. Free-form masks always get false, so a typed space matching the ' '
            // prompt is kept as a character instead of clearing the position.
            var resetOnPrompt = mTextProvider != null ? mTextProvider.ResetOnPrompt : true;
            mTextProvider = new MaskedTextProvider(
                EditMask,
                mCultureInfo,
                AllowPromptAsInput, // permette l'accesso al caratterese corrispondente al carattere di maschera PromptChar
                PromptChar, // il carattere con cui viene riempito il buffer di maschera iniziale per i caaratteri di input non compatibili
                PasswordChar, // il carattere sostituto per i caratteri previsti nella maschera
                RestrictToAscii); // consente l'insereimento di alcuni caratteri dell'estesa
            if (string.IsNullOrEmpty(UserMask))
            {
                mTextProvider.ResetOnPrompt = false;
            }
            else
            {
                mTextProvider.ResetOnPrompt = resetOnPrompt;
            }
        }

        /// <summary>
        /// Only BACKSPACE and DEL are handled, and only while enabled and masked. Each case turns
        /// caret and selection into a range for ResetMask.
        /// </summary>
        public override void ReactToSpecialKey(SpecialKey key, int selectionStart, int selectionLenght, string actualText)
        {
            if (!Enabled || !UseMask)
                return;
            var text = actualText;
            var length = selectionLenght;
            var startIndex = selectionStart;
            switch (key)
            {
                case SpecialKey.BACKSPACE:
                    {
                        // Caret 1 with no selection is passed as (0, 1) so a one-character text
                        // can be deleted. ResetMask(1, 0, 'a') would return early, while (0, 1,
                        // 'a') matches the full length and clears everything. Other carets rely on
                        // ResetMask stepping back one, e.g. caret 3 removes index 2.
                        if (startIndex == 1 && selectionLenght == 0)
                        {
                            ResetMask(0, 1, text);
                        }
                        else
                        {
                            ResetMask(startIndex, length, text);
                        }
                        break;
                    }
                case SpecialKey.DEL:
                    {
                        // DEL removes the character at the caret. Caret 0 with text takes (0, 1);
                        // a caret before the end takes (caret, 1); at the end with no selection
                        // nothing happens; a selection is removed as given.
                        if (startIndex == 0 && selectionLenght == 0 && text.Length >= 1)
                        {
                            ResetMask(0, 1, text);
                            break;
                        }

                        if (selectionLenght == 0 && text.Length != startIndex)
                        {
                            ResetMask(startIndex, 1, text);
                            break;
                        }

                        if (text.Length == startIndex && length == 0)
                        {
                            break;
                        }
                        ResetMask(startIndex, length, text);
                        break;
                    }
            }
        }

        /// <summary>
        /// Resets the edit mask to a single 'C' for free-form input, or otherwise back to UserMask.
        /// The provider is not rebuilt here; ResetMask does that through hasChanged.
        /// </summary>
        private void ClearMask()
        {
            if (this.UseMask && string.IsNullOrEmpty(UserMask))
            {
                mEditMask = "C";
            }
            else
            {
                mEditMask = UserMask;
            }
        }

        /// <summary>
        /// Returns a run of 'C' of the given length for free-form input, UserMask for a fixed mask,
        /// and empty when masking is off, e.g. 4 gives 'CCCC'. A length of 0 also gives empty,
        /// which ResetMask ignores so the mask keeps its previous size.
        /// </summary>
        private string UpdateEditMask(int newTextLenght)
        {
            if (UseMask)
            {
                if (string.IsNullOrEmpty(UserMask))
                {
                    return string.Empty.PadRight(newTextLenght, 'C');
                }
                else
                {
                    return UserMask;
                }
            }
            return string.Empty;
        }
        
        /// <summary>
        /// Removes a range from actualText, adjusts the mask, reloads the provider and reports the
        /// new caret. Selecting the whole text clears both text and mask.
        /// </summary>
        protected override void ResetMask(int selectionStart, int selectionLenght, string actualText)
        {
            var text = string.Empty;
            var hasChanged = false;
            var position = selectionStart;
            if (selectionLenght == actualText.Length)
            {
                // selezionato tutto
                ClearMask();
                hasChanged = true;
                text = string.Empty;
                mIsEmpty = true;
            }
            else
            {
                // With no selection, the character before the caret is deleted. With the caret at
                // 0 or a single-character text, nothing changes and no event is raised.
                if (selectionLenght == 0)
                {
                    // non è stato selezionato alcun carattere
                    if (actualText.Length > 1 && position != 0)
                    {
                        position--;
                        if (position < 0)
                        {
                            position = 0;
                        }
                        selectionLenght = 1;
                    }
                    else
                    {
                        return;
                    }
                }

                // A start equal to the text length targets the last character, e.g. 'abc' with
                // start 3 uses index 2.
                if (selectionStart == actualText.Length)
                {
                    position = selectionStart - 1;
                }

                text = actualText;
                if (string.IsNullOrEmpty(mUserMask))
                {

                    // Free-form cut: 'abcd' at position 1 with length 2 gives 'ad'. The mask
                    // shrinks from 'CCCC' to 'CC' and is flagged for a rebuild.
                    text = actualText.Substring(0, position);
                    if (position + selectionLenght < actualText.Length)
                    {
                        text += actualText.Substring(position + selectionLenght);
                    }

                    string newEditMask = string.Empty;
                    newEditMask = UpdateEditMask(text.Length);
                    if (UseMask && mEditMask != newEditMask && !string.IsNullOrEmpty(newEditMask))
                    {
                        mEditMask = newEditMask;
                        hasChanged = true;
                    }
                }
                else
                {
                    // se la maschera è fissata devo svuotare il buffer
                    text = actualText.Substring(0, position);
                    if (position + selectionLenght < actualText.Length)
                    {
                        text += actualText.Substring(position + selectionLenght);
                    }
                    // A fixed mask is kept; the provider is emptied without rebuilding and
                    // receives the remaining text through the Set below.
                    mTextProvider.Clear();
                    hasChanged = false;
                }
            }

            mIsEmpty = text.Length == 0;

            if (hasChanged)
            {
                RebuildProvider();
            }
            mTextProvider.Set(text);

            RaiseNotifiyPropertyChanged("Text");
            // The event carries the adjusted position and current mask and marks the edit as
            // accepted.
            var formatArgs = new FormatTextHandlerArgs(position, ' ', mEditMask, true);
            OnFormatText(formatArgs);

        }


        /// <summary>
        /// Control characters and disabled or unmasked input are ignored. The text passed on to
        /// SetKeyStroke is the text as it will look after the keystroke.
        /// </summary>
        public override void ReactToKey(char charCode, int selectionStart, int selectionLength, string actualValue)
        {
            if (!Enabled || !UseMask)
                return;
            if (Char.IsControl(charCode))
                return;
            var text = string.Empty;
            if (selectionLength > 0)
            {
                // Removes the selection, e.g. 'abcd' with start 1 and length 2 becomes 'ad'.
                // Passing text.Length as the selection length sends ResetMask down its select-all
                // branch, which resets the mask and empties the provider before Set is tried with
                // the shortened text.
                text = actualValue.Remove(selectionStart, actualValue.Substring(selectionStart, selectionLength).Length);
                ResetMask(selectionStart, text.Length, text);
                mTextProvider.Set(text);
                text = text.Insert(selectionStart, charCode.ToString());
                SetKeyStroke(charCode, text, selectionStart, 0);
            }
            else
            {
                text = actualValue.Insert(selectionStart, charCode.ToString());
                SetKeyStroke(charCode, text, selectionStart, selectionLength);
            }
        }


        protected override bool SetKeyStroke(char charCode, string actualValue, int caretPosition, int selectionLength)
        {
            if (!UseMask)
                return false;
            var position = caretPosition;
            FormatTextHandlerArgs formatArgs = null;
            if (string.IsNullOrEmpty(UserMask))
            {
                if (selectionLength == 0)
                {
                    MaskedTextResultHint hint = MaskedTextResultHint.NoEffect;
                    // In free-form mode the key is taken when the provider accepts it at the caret
                    // or the mask is unlocked. Either way the mask is resized to the new text
                    // length and rebuilt. Only a locked mask that rejects the character raises an
                    // error.
                    if (mTextProvider.VerifyChar(charCode, caretPosition, out hint) || !mMaskLocked)
                    {
                        mEditMask = string.Empty.PadRight(actualValue.Length, 'C');
                        RebuildProvider();
                    }
                    else
                    {
                        position = caretPosition + 1;
                        formatArgs = new FormatTextHandlerArgs(position, charCode, this.mEditMask, true);
                        formatArgs.Message = new TextItem("Carattere rifuitato dalla maschera di input", -1);
                        formatArgs.ErrorType = eErrorType.Error;
                        OnFormatText(formatArgs);
                        return false;
                    }
                }
                else
                {
                    // Replacing the whole text restarts from a one-'C' mask and empty text.
                    // Otherwise the mask is sized to the text minus the selection plus the new
                    // character, e.g. 5 characters with 2 selected gives 'CCCC'.
                    if (selectionLength == actualValue.Length)
                    {
                        mEditMask = "C";
                        actualValue = string.Empty;
                    }
                    else
                    {
                        mEditMask = string.Empty.PadRight(actualValue.Length - selectionLength + 1, 'C');
                    }
                }

                var newValue = actualValue;
                // The Text setter verifies and loads the full value; the caret then moves one past
                // the insert.
                Text = newValue;
                position = caretPosition + 1;
                formatArgs = new FormatTextHandlerArgs(position, charCode, this.mEditMask, true);
                OnFormatText(formatArgs);

                mIsEmpty = false;
                return true;
            }

            var proceed = false;
            TextItem contentMessage = null;
            eErrorType messageType = eErrorType.None;
            formatArgs = new FormatTextHandlerArgs(position, charCode, this.mEditMask, true);

            // Symbols other than '+' and control characters skip all handling: the event still
            // fires, with proceed false and no message.
            if (!Char.IsSymbol(charCode) || charCode == '+')
            {
                if (!Char.IsControl(charCode))
                {
                    // quando la maschera non è vuota...
                    if (mTextProvider.IsEditPosition(caretPosition))
                    {
                        var position1 = caretPosition;
                        // On a free edit position, the character goes into the first unassigned
                        // edit position from the caret. The caret then moves to the next free
                        // position, or one forward once the mask is full.
                        if (mTextProvider.IsAvailablePosition(caretPosition))
                        {
                            position1 = mTextProvider.FindUnassignedEditPositionFrom(caretPosition, true);

                            MaskedTextResultHint hint = MaskedTextResultHint.Unknown;
                            if (mTextProvider.VerifyChar(charCode, position1, out hint))
                            {   // Il carattere richiesto è compatibile
                                mTextProvider.Replace(charCode, position1);
                                if (!mTextProvider.MaskFull)
                                {
                                    //...FIND FIRST FREE POSITION
                                    position = mTextProvider.FindUnassignedEditPositionFrom(caretPosition, true);
                                }
                                else
                                {
                                    position++;
                                }
                                proceed = true;
                                mIsEmpty = false;
                                RaiseNotifiyPropertyChanged("Text");
                            }
                            else
                            {
                                // carattere non compatibile con quello richiesto dal posto
                                messageType = eErrorType.Error;
                                contentMessage = new TextItem("Carattere '{0}' non consentito", -1, Convert.ToString(charCode));
                            }
                        }
                        else if (mTextProvider.IsEditPosition(caretPosition))
                        {
                            MaskedTextResultHint hint = MaskedTextResultHint.Unknown;
                            if (mTextProvider.VerifyChar(charCode, caretPosition, out hint))
                            {   // Il carattere richiesto è compaitible
                                // On an assigned edit position, the character is inserted,
                                // shifting what follows, and the caret moves to the next edit
                                // position. A space aimed at a '0' digit slot is refused with a
                                // request for a digit.
                                if (charCode == ' ' && mTextProvider.Mask[caretPosition] == '0')
                                {
                                    messageType = eErrorType.Error;
                                    contentMessage = new TextItem("Inserire un carattere numerico", -1);
                                }
                                else
                                {
                                    mTextProvider.InsertAt(charCode, caretPosition);
                                    proceed = true;
                                    // Avanzo sulla prossima posizione di editing
                                    position = mTextProvider.FindEditPositionFrom(caretPosition + 1, true);
                                    mIsEmpty = false;
                                    RaiseNotifiyPropertyChanged("Text");
                                }
                            }
                            else
                            {
                                // carattere non compatibile con quello richiesto dal posto
                                messageType = eErrorType.Error;
                                if (mTextProvider.MaskFull)
                                {
                                    contentMessage = new TextItem("Non è possibile inserire altri caratteri", -1);
                                }
                                else
                                {
                                    contentMessage = new TextItem("Carattere '{0}' non consentito", -1, Convert.ToString(charCode));
                                }
                            }
                        }
                        else
                        {
                            // non è possibile inserire altri caratteri
                            messageType = eErrorType.Error;
                            contentMessage = new TextItem("Carattere '{0}' non consentito", -1, Convert.ToString(charCode));
                        }
                    }
                    else if (!mTextProvider.IsAvailablePosition(caretPosition) && !mTextProvider.MaskFull)
                    {
                        // On a literal of a mask that is not full, typing that same literal just
                        // steps to the next edit position. Any other character is retried
                        // recursively at the next edit position, or refused when none follows.
                        if (mTextProvider[caretPosition] == charCode)   // il carattere da inserire uguale a quello fissato
                        {
                            proceed = true;
                            position = mTextProvider.FindEditPositionFrom(caretPosition, true);
                            mIsEmpty = false;
                            RaiseNotifiyPropertyChanged("Text");
                        }
                        else
                        {
                            position = mTextProvider.FindEditPositionFrom(caretPosition, true);
                            if (position != -1)
                            {
                                return SetKeyStroke(charCode, actualValue, position, selectionLength);
                            }
                            else
                            {
                                messageType = eErrorType.Error;
                                contentMessage = new TextItem("Carattere '{0}' non consentito", -1, Convert.ToString(charCode));
                            }
                        }
                    }
                    else
                    {
                        // Anything else reaching here, such as a literal when the mask is already
                        // full, is only warned about.
                        messageType = eErrorType.Warning;
                        contentMessage = new TextItem("Carattere ignorato", -1, Convert.ToString(charCode));
                    }
                }
            }

            formatArgs = new FormatTextHandlerArgs(position, charCode, this.mEditMask, proceed);
            formatArgs.Message = contentMessage;
            formatArgs.ErrorType = messageType;

            // mIsEmpty is cleared before the event whether or not the key was accepted.
            mIsEmpty = false;
            OnFormatText(formatArgs);
            return proceed;
        }

        /// <summary>
        /// After base validation the value is pushed into the provider if it differs. Required also
        /// needs a non-empty text.
        /// </summary>
        public override void Validate(string value, Action<bool> callback)
        {
            base.Validate(value, (valid) =>
                {
                    // The provider is refreshed from value only when masked and its DataText form
                    // differs. The Required check then reads the displayed Text.
                    if (DataText != value && UseMask)
                    {
                        Text = value;
                    }
                    if (Required)
                    {
                        callback(valid && !string.IsNullOrEmpty(Text));
                    }
                    else
                    {
                        callback(valid);
                    }
                });
        }

        public override int GetFirstEditingPosition()
        {
            // If no editable position is available returns 0
            return Math.Max(0, mTextProvider.FindEditPositionFrom(0, true));
        }

        /// <summary>
        /// Both helpers below forward directly to the behaviour's Command.
        /// </summary>
        public void OpenMailComposer(string mail)
        {
            this.Command.OpenMailComposer(mail);
        }

        public MessageList VerifySql(string sql)
        {
            return this.Command.VerifySql(sql);
        }
    }
}
