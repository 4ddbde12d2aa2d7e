/*
 * Drives a masked date field by growing and shrinking a MaskedTextProvider across three masks: day
 * only, day plus month, and the full date with a year width taken from FormatInfo. ReactToKey
 * blanks a partial selection and sends the key to SetKeyStroke, clears a full selection, and
 * otherwise routes through ReactToEdit to the base class. SetKeyStroke and InputOnProvider move to
 * the next mask once the current one is full, while ResetMask steps back down after deletions.
 * mLastVisibilePosition limits how much of the provider's display string Text returns. ParseValue
 * turns typed text into a DateTime, expanding a two-digit year.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using Pellarex.EstroAF.Core;

namespace Pellarex.EstroAF.ControlBehaviours
{
    public class DateBehaviour : NumericBehaviour
    {
        /// <summary>
        /// Keys accepted as a separator; they advance to the next mask segment instead of being
        /// stored, because the masks hold the separator as a literal.
        /// </summary>
        private char[] mAcceptedSepChars = new char[] { '-', '.', '/', ' ' };
        /// <summary>
        /// Day-only mask, used while the value is the null date.
        /// </summary>
        private string mBaseMask = "00";
        /// <summary>
        /// Display lengths of the three masks: ParseValue treats a 10-character string as a full
        /// date, and TryInputText picks a mask from these bounds.
        /// </summary>
        private int mBaseMaskLength = 2;
        /// <summary>
        /// Initial short and long masks; BuildInputMask replaces all three from FormatInfo during
        /// Init.
        /// </summary>
        private string mShortMask = "00/00";
        private int mShortMaskLength = 5;
        private string mLongMask = "00/00/0000";
        private int mLongMaskLength = 10;
        /// <summary>
        /// Number of leading display characters Text returns; 0 makes Text empty even while the
        /// provider holds literals.
        /// </summary>
        private int mLastVisibilePosition = 0;

        /// <summary>
        /// Typed views over the base class's boxed bounds; a bound that is not a DateTime reads as
        /// DBHelper.NullDateValue.
        /// </summary>
        public new DateTime MinValue
        {
            get { return ToDateTime(base.MinValue); }
            set { base.MinValue = value; }
        }
        public new DateTime MaxValue
        {
            get { return ToDateTime(base.MaxValue); }
            set { base.MaxValue = value; }
        }
        /// <summary>
        /// Reading converts the base value, and writing goes through InternalSetDataValue, which
        /// also rewrites the provider text.
        /// </summary>
        public new DateTime DataValue
        {
            get { return ToDateTime(base.DataValue); }
            set { InternalSetDataValue(value); }
        }

        /// <summary>
        /// The cast throws for a non-DateTime value, and a date rejected by CheckBounds leaves the
        /// value, text and notifications untouched.
        /// </summary>
        protected override void InternalSetDataValue(ValueType value)
        {
            DateTime nextValue = (DateTime)value;
            TextItem errorMessage = null;
            if (CheckBounds(nextValue, out errorMessage))
            {
                if (mCheckWithTextProvider)
                {
                    mTextProvider.Clear();
                    // The null date shows as an empty field: the provider is rebuilt and refilled
                    // with ResetOnPrompt briefly on, and a visible length of 0 hides it all.
                    if (nextValue == DBHelper.NullDateValue)
                    {
                        mActualValue = DBHelper.NullDateValue;
                        this.RebuildProvider();
                        mTextProvider.ResetOnPrompt = true;
                        mTextProvider.Set(this.ValueToString(nextValue));
                        mTextProvider.ResetOnPrompt = false;
                        mLastVisibilePosition = 0;
                    }
                    else
                    {
                        // Any real date uses the long mask, so a shorter provider is replaced
                        // first, and the whole display string then becomes visible.
                        if (mTextProvider.Mask != mLongMask)
                            mTextProvider = new MaskedTextProvider(mLongMask, mCultureInfo,
                                AllowPromptAsInput, PromptChar, PasswordChar, RestrictToAscii);
                        mTextProvider.Set(this.ValueToString(nextValue));
                        mLastVisibilePosition = mTextProvider.ToDisplayString().Length;
                    }
                }
                mActualValue = nextValue;
                RaiseNotifiyPropertyChanged("DataValue");
            }
        }

        public override char PromptChar
        {
            get
            {
                return base.PromptChar;
            }
            set
            {
                // Assigning the current prompt does not reach the base setter.
                if (value != PromptChar)
                    base.PromptChar = value;
            }
        }

        /// <summary>
        /// Starts from an empty date with a blank prompt; the final DataValue assignment runs the
        /// bounds check and provider update on these defaults.
        /// </summary>
        public DateBehaviour()
        {
            DefaultErrorMessage = new TextItem("Data non valida", -1).Text;
            mMinValue = DBHelper.NullDateValue;
            mActualValue = DBHelper.NullDateValue;
            mMaxValue = DateTime.MaxValue;
            this.PromptChar = ' ';
            this.DataValue = DBHelper.NullDateValue;
        }

        protected override void Init()
        {
            // Default format used when none was supplied, since BuildInputMask throws without one.
            if (FormatInfo == null)
            {
                FormatInfo = new FormatInfo()
                {
                    DateSeparator = "/",
                    ShortDatePattern = "dd/MM/yyyy",
                    TimeSeparator = "-",
                    ShortTimePattern = "hh:mm:ss",
                };
            }
            // Masks are built from FormatInfo first; the culture's separators and patterns are
            // then overwritten from FormatInfo, so parsing follows the same format as the masks.
            this.BuildInputMask();
            this.UpdateCultureInfoFromFormatInfo();

            // sovrascrive valori da settings
            mCultureInfo.DateTimeFormat.DateSeparator = this.FormatInfo.DateSeparator;
            mCultureInfo.DateTimeFormat.TimeSeparator = this.FormatInfo.TimeSeparator;
            mCultureInfo.DateTimeFormat.ShortDatePattern = this.FormatInfo.ShortDatePattern;
            mCultureInfo.DateTimeFormat.ShortTimePattern = this.FormatInfo.ShortTimePattern;

            mPrompChar = ' ';
            // A fresh provider for the null date starts on the base mask, unless the mask is
            // locked.
            mTextProvider = BuildProvider(DBHelper.NullDateValue);

            mLastMask = mEditMask;
            // Reassigning DataValue applies the held value to the new provider; default values
            // become the null date.
            if (DBHelper.IsDefaultValues(this.mActualValue))
                this.DataValue = DBHelper.NullDateValue;
            else this.DataValue = (DateTime)this.mActualValue;
        }

        private void BuildInputMask()
        {
            if(FormatInfo == null)
                throw new Exception(new TextItem("Definire FormatInfo per creare una maschera di input valida per le date", -1).Text);
            mBaseMask = "00";
            // The backslash escapes the separator so the provider treats it as a literal; "/"
            // gives 00\/00.
            mShortMask = @"00\" + this.FormatInfo.DateSeparator + @"00";

            // aggiunge gli 0 per tanti quanti sono le y nel formatInfo puntando a un massimo di 4
            string yearTemplate = string.Empty.PadLeft(Math.Min(4, (FormatInfo.ShortDatePattern.ToCharArray().Count(a => a == 'y'))), '0');
            // With "/" and "dd/MM/yyyy" this gives 00\/00\/0000, and "dd/MM/yy" gives a two-digit
            // year segment.
            mLongMask = @"00\" + this.FormatInfo.DateSeparator + @"00\" + this.FormatInfo.DateSeparator + yearTemplate;
        }

        /// <summary>
        /// Full-length text is parsed as it is, and shorter text is read as day, separator, month
        /// and separator followed by a two-digit year.
        /// </summary>
        protected override bool ParseValue(string value, out ValueType outValue)
        {
            DateTime result = DBHelper.NullDateValue;
            bool parsed = true;
            try
            {
                if (value.Length == mLongMaskLength)
                    parsed = DateTime.TryParse(value, mCultureInfo.DateTimeFormat, DateTimeStyles.None, out result);
                else
                {
                    // se non arriva a 10 caratteri 
                    int century = int.MinValue;
                    // Two-digit years pivot at 50: "01/02/75" becomes 01/02/1975 and "01/02/49"
                    // becomes 01/02/2049. Text shorter than eight characters makes Substring
                    // throw, and the catch turns that into a failed parse.
                    string dateString = value.Substring(0, 6);
                    if (int.TryParse(value.Substring(6, 2), out century))
                    {
                        if (century >= 50)
                            dateString += System.Convert.ToString(century + 1900);
                        else
                            dateString += System.Convert.ToString(century + 2000);
                        parsed = DateTime.TryParse(dateString, mCultureInfo.DateTimeFormat, DateTimeStyles.None, out result);
                    }
                }
            }
            catch (Exception)
            {
                parsed = false;
            }
            outValue = DBHelper.NullDateValue;

            // A parsed date before DBHelper.MinValidDate is rejected, and on any failure outValue
            // stays the null date.
            if (parsed)
            {
                if (result >= DBHelper.MinValidDate)
                    outValue = result;
                else parsed = false;
            }
            return parsed;
        }

        protected MaskedTextProvider BuildProvider(DateTime testValue)
        {
            // The new provider keeps the current provider's ResetOnPrompt, or true when no
            // provider exists yet.
            bool resetOnPrompt = mTextProvider != null ? mTextProvider.ResetOnPrompt : true;
            return new MaskedTextProvider(GenerateMask(testValue), mCultureInfo, AllowPromptAsInput, PromptChar,
                            PasswordChar, RestrictToAscii) { ResetOnPrompt = resetOnPrompt };
        }

        protected override string GenerateMask(ValueType testValue)
        {
            // A locked mask is reused; otherwise the null date gets the base mask and any other
            // date the long mask, and non-dates fall back to the base class.
            if (testValue is DateTime)
            {
                if (MaskIsLocked)
                    return mLastMask;
                if ((DateTime)testValue == DBHelper.NullDateValue)
                    return mBaseMask;
                else
                    return mLongMask;
            }
            return base.GenerateMask(testValue);
        }

        public override bool IsEqual(ValueType v)
        {
            // Dates are compared with DataValue, and other types use the base comparison.
            if (v is DateTime)
                return (Convert.ToDateTime(v) == DataValue);
            else return base.IsEqual(v);
        }

        /// <summary>
        /// Text equal to DefaultText clears the value and always reports valid. Other text sets
        /// DataValue only when it parses, and the callback receives the parse result either way.
        /// </summary>
        public override void Validate(string value, Action<bool> callback)
        {
            if (value != DefaultText)
            {
                ValueType valueToCheck;
                bool isValid = this.ParseValue(value, out valueToCheck);
                if (isValid)
                {
                    this.DataValue = (DateTime)valueToCheck;
                }
                callback(isValid);
            }
            else
            {
                this.DataValue = DBHelper.NullDateValue;
                callback(true);
            }
        }

        protected override void ResetMask(int selectionStart, int selectionLenght, string actualText)
        {
            string nextMask = mShortMask;
            int caretPos = selectionStart;
            // A zero-length selection counts as one character, the single character being deleted.
            selectionLenght = (selectionLenght == 0 ? 1 : selectionLenght);
            FormatTextHandlerArgs ea = null;
            // se seleziono tutto il testo lo resetto
            if (selectionLenght == actualText.Length)
            {
                // Clearing the whole text returns to the empty base-mask state with the caret at
                // 0.
                mTextProvider = BuildProvider(DBHelper.NullDateValue);
                ForceValue(DBHelper.NullDateValue);
                this.mLastVisibilePosition = 0;
                ea = new FormatTextHandlerArgs(0, ' ', mBaseMask, true);
            }
            // se seleziono parzialmente rimuovo i caratteri dal masked text provider
            // e ottimizzo la maschera def/short/long e reimposto eventuali valori
            else if (selectionLenght != actualText.Length)
            {
                mTextProvider.ResetOnPrompt = true;
                // Edit positions are removed from the end of the selection backwards, so each
                // RemoveAt, which shifts later characters left, leaves the positions still to
                // remove in place; literal positions are skipped.
                for (int i = selectionStart + selectionLenght - 1; i >= selectionStart; i--)
                {
                    if(mTextProvider.IsEditPosition(i))
                        mTextProvider.RemoveAt(i);
                }
                mTextProvider.ResetOnPrompt = false;
                // LastAssignedPosition is -1 when nothing remains, which gives a visible length of
                // 0.
                mLastVisibilePosition = mTextProvider.LastAssignedPosition + 1;
                // swappo la maschera ottimizzando a: m -> m/short -> short -> short/def
                if (mTextProvider.Mask == mLongMask)
                {
                    // After a deletion the mask may shrink one step, long to short or short to
                    // base, when the remaining text fits.
                    caretPos = OptimizeInputMask(mLongMask, mShortMask, caretPos);
                }
                else if (mTextProvider.Mask == mShortMask)
                {
                    caretPos = OptimizeInputMask(mShortMask, mBaseMask, caretPos);
                }
                // The value is forced to the null date because the date is no longer complete, and
                // the format event carries the short mask in this branch.
                ForceValue(DBHelper.NullDateValue);
                RaiseNotifiyPropertyChanged("Text");
                ea = new FormatTextHandlerArgs(caretPos, ' ', nextMask, true);
            }
            OnFormatText(ea);
        }

        private int OptimizeInputMask(string fromMask, string toMask, int caretPos)
        {
            // Switches only away from fromMask, and only when the visible text fits within
            // toMask's length and verifies against it. The caret then moves at least to the first
            // unassigned edit position; otherwise the mask and caret stay as they were.
            if (mTextProvider.Mask == fromMask && mLastVisibilePosition <= toMask.Length)
            {
                MaskedTextProvider provider = new MaskedTextProvider(toMask,
                                          mCultureInfo, AllowPromptAsInput, PromptChar,
                                          PasswordChar, RestrictToAscii);
                if (provider.VerifyString(this.Text))
                {
                    provider.Set(this.Text);
                    mTextProvider = provider;
                    mEditMask = toMask;
                    return System.Math.Max(caretPos, mTextProvider.FindUnassignedEditPositionFrom(0, true));
                }
                else return caretPos;
            }
            else return caretPos;
        }

        /// <summary>
        /// Returns whether the key was accepted and raises a format event. The event's caret ends
        /// one past the handled position unless an error was flagged.
        /// </summary>
        protected override bool SetKeyStroke(char charCode, string actualValue, int caretPosition, int selectionLength)
        {
            bool isValid = false;
            FormatTextHandlerArgs fth = new FormatTextHandlerArgs(caretPosition, charCode, mTextProvider.Mask, true);
            string nextMask = mShortMask;
            // The provider's display string overrides whatever text the caller passed.
            if (actualValue != mTextProvider.ToDisplayString())
            {
                actualValue = mTextProvider.ToDisplayString();
            }
            // fa lo swap della maschera dalla short a quella completa quando ho inserito il valide check digit (se presente)
            // oppure salto alla posizione successiva, rammentare che la lunghezza è interna noi vediamo una maschera che finisce prima di y(mLastVisibilePosition)
            if (mAcceptedSepChars.Contains(charCode) && !char.IsDigit(charCode))
            {
                isValid = true;
                if (mTextProvider.LastAssignedPosition != MaskedTextProvider.InvalidIndex)
                {
                    // A full base or short mask grows one step; a full long mask drops the key. In
                    // an unfinished mask a separator on a literal position only reveals one more
                    // character, and on an edit position it is dropped.
                    if (mTextProvider.MaskCompleted)
                    {
                        // se no sono sull'ultima maschera, cambio maschera incrementando e riempendo
                        // la visibilità della prossima maschera
                        if (mEditMask != mLongMask)
                        {
                            // Typing 12 and then '/' turns the base mask into the short mask, and
                            // the visible length goes from 2 to 3, showing "12/".
                            nextMask = mEditMask == mBaseMask ? mShortMask : mLongMask;
                            MaskedTextProvider replacingPool = new MaskedTextProvider(nextMask,
                                                      mCultureInfo,
                                                      AllowPromptAsInput,
                                                      PromptChar,
                                                      PasswordChar,
                                                      RestrictToAscii);
                            replacingPool.ResetOnPrompt = false;
                            replacingPool.Set(actualValue);
                            mTextProvider = replacingPool;
                            mEditMask = nextMask;
                            mLastVisibilePosition++;
                        }
                        else
                        {
                            isValid = false;
                            IgnoreChar(isValid, fth);
                        }
                    }
                    // se la posizione di caratere attuale non è un carattere di input salto alla posizione successiva
                    // e riempio lo spazio visibile
                    else if (!mTextProvider.IsEditPosition(caretPosition))
                        mLastVisibilePosition++;
                    else
                    {
                        isValid = false;
                        IgnoreChar(isValid, fth);
                    }
                    RaiseNotifiyPropertyChanged("Text");
                }
            }
            else if (char.IsDigit(charCode))
            {
                // posso transitare da una maschera all'altra
                if (mTextProvider.Mask == mBaseMask)
                {
                    // Growth to the next mask happens inside InputOnProvider. While the mask is
                    // unfinished, the caret is set one before the first empty edit position so
                    // that the final increment lands on it.
                    isValid = InputOnProvider(mShortMask, charCode, caretPosition, actualValue);
                    if (isValid && !mTextProvider.MaskCompleted)
                        fth.CharPosition = (mTextProvider.FindUnassignedEditPositionFrom(0, true) - 1);
                }
                else if (mTextProvider.Mask == mShortMask)
                {
                    isValid = InputOnProvider(mLongMask, charCode, caretPosition, actualValue);
                    if (isValid && !mTextProvider.MaskCompleted)
                        fth.CharPosition = (mTextProvider.FindUnassignedEditPositionFrom(0, true) - 1);
                }
                else if (mTextProvider.Mask == mLongMask)
                {
                    if (!mTextProvider.MaskCompleted)
                    {
                        if (caretPosition <= mTextProvider.LastAssignedPosition)
                            mTextProvider.InsertAt(charCode, caretPosition);
                        else mTextProvider.Replace(charCode, caretPosition);
                        // slashPos is never before caretPosition, so the caret gains an extra step
                        // only when it sits on a separator: caret 2 in "12/03/" becomes 3, then 4
                        // after the final increment.
                        int slashPos = actualValue.IndexOf(this.FormatInfo.DateSeparator, caretPosition);
                        if (slashPos != -1 && fth.CharPosition >= (slashPos))
                            fth.CharPosition = fth.CharPosition + 1;
                        mLastVisibilePosition = mTextProvider.LastAssignedPosition + 1;
                        RaiseNotifiyPropertyChanged("Text");
                        isValid = true;
                    }
                    else
                    {
                        isValid = false;
                        IgnoreChar(isValid, fth);
                    }
                }
            }
            // se provo a inserire una lettera mi viene restituito un messaggio di errore
            else
            {
                // Characters outside the digits and accepted separators end here: letters,
                // punctuation and whitespace raise an error, and a character matching the
                // culture's date separator is ignored.
                isValid = false;
                // se è una lettera do un messaggio di errore
                if (char.IsLetter(charCode) || char.IsPunctuation(charCode) || char.IsWhiteSpace(charCode))
                {
                    fth.AcceptedValue = isValid;
                    fth.ErrorType = eErrorType.Error;
                    fth.Message = new TextItem("Carattere '{0}' non consentito", -1, Convert.ToString(charCode));
                }
                // se è il separatore ignoro il carattere
                else if (charCode.ToString() == mCultureInfo.DateTimeFormat.DateSeparator)
                    IgnoreChar(isValid, fth);
            }
            // Error events keep the caret where it was, and all others advance it by one.
            if (fth.ErrorType != eErrorType.Error)
                fth.CharPosition += 1;
            OnFormatText(fth);
            return isValid;
        }

        /// <summary>
        /// Marks the key as handled with no error or message, so the view drops it quietly.
        /// </summary>
        private static void IgnoreChar(bool acceptedValue, FormatTextHandlerArgs fth)
        {
            fth.AcceptedValue = acceptedValue;
            fth.ErrorType = eErrorType.None;
            fth.Message = null;
        }

        /// <summary>
        /// When the current mask is full, the text moves to newMask only if it verifies there. The
        /// same key is then replayed through SetKeyStroke with no selection, and the replay can
        /// grow again from short to long; false means the text does not fit.
        /// </summary>
        private bool InputOnProvider(string newMask, char charCode, int caretPosition, string actualValue)
        {
            if (mTextProvider.MaskCompleted)
            {
                MaskedTextProvider replacingPool = new MaskedTextProvider(newMask,
                                                      mCultureInfo,
                                                      AllowPromptAsInput,
                                                      PromptChar,
                                                      PasswordChar,
                                                      RestrictToAscii);
                if (replacingPool.VerifyString(actualValue))
                {
                    replacingPool.ResetOnPrompt = false;
                    replacingPool.Set(actualValue);
                    mTextProvider = replacingPool;
                    mEditMask = newMask;
                    mTextProvider.FindUnassignedEditPositionFrom(0, true);
                    return SetKeyStroke(charCode, actualValue, caretPosition, 0);
                }
                else return false;
            }
            // preferisco inserire rimpiazzando, poichè la maschera è fissa e questo 
            // consente anche l'eliminazione dei caratteri in eccedenza quando mi muovo tra i campi
            else
            {
                // Inserting at or before the last typed character shifts the rest right, and
                // beyond it the digit fills the position in place.
                if (caretPosition <= mTextProvider.LastAssignedPosition)
                    mTextProvider.InsertAt(charCode, caretPosition);
                else mTextProvider.Replace(charCode, caretPosition);
                mLastVisibilePosition = mTextProvider.LastAssignedPosition + 1;
                RaiseNotifiyPropertyChanged("Text");
                return true;
            }
        }

        /// <summary>
        /// Disabled behaviours ignore every key. Anything other than a digit or accepted separator
        /// raises an error event and leaves the text unchanged.
        /// </summary>
        public override void ReactToKey(char charCode, int selectionStart, int selectionLength, string actualValue)
        {
            if (!Enabled)
                return;
            if (char.IsDigit(charCode) || mAcceptedSepChars.Contains(charCode))
            {
                // The selected edit positions are reset to the prompt character, and the key then
                // goes straight to SetKeyStroke with the provider's text.
                if (selectionLength > 0 && selectionLength != actualValue.Length)
                {
                    for (int i = selectionStart; i < selectionStart + selectionLength; i++)
                    {
                        if (mTextProvider.IsEditPosition(i))
                            mTextProvider.Replace(this.PromptChar, i);
                    }
                    SetKeyStroke(charCode, mTextProvider.ToDisplayString(), selectionStart, selectionLength);
                    return;
                }
                string userInput = actualValue;
                // A full selection is first deleted as with the DEL key, then the key is handled
                // as the first character of empty text.
                if (selectionLength > 0 && selectionLength == userInput.Length)
                {
                    this.ReactToSpecialKey(SpecialKey.DEL, 0, selectionLength, actualValue);
                    userInput = string.Empty;
                    selectionLength = 0;
                    selectionStart = 0;
                    ReactToEdit(charCode, selectionStart, selectionLength, userInput);
                    return;
                }
                ReactToEdit(charCode, selectionStart, selectionLength, actualValue);
            }
            else
            {
                FormatTextHandlerArgs ea = new FormatTextHandlerArgs(selectionStart, charCode, mTextProvider.ToDisplayString(), false);
                ea.Message = new TextItem("Carattere '{0}' non valido", -1, Convert.ToString(charCode));
                ea.ErrorType = eErrorType.Error;
                OnFormatText(ea);
            }
        }

        private void ReactToEdit(char charCode, int selectionStart, int selectionLength, string actualValue)
        {
            // A partial selection is overwritten in place: the first selected character is looked
            // up in the provider's display text from selectionStart, and the typed character
            // replaces it there.
            if (selectionLength > 0 && selectionLength != actualValue.Length)
            {
                int charCountBeforeSelection = 0;
                for (int i = 0; i < actualValue.Length; i++)
                {
                    if (actualValue[i] == charCode && i < selectionStart)
                        charCountBeforeSelection++;
                }

                mTextProvider.IncludeLiterals = false;
                string newValue = mTextProvider.ToDisplayString();
                char input = actualValue[selectionStart];
                int nextPos = newValue.IndexOf(input, selectionStart);
                mTextProvider.Replace(charCode, nextPos);
                newValue = mTextProvider.ToString();
                mTextProvider.IncludeLiterals = true;

                // A longer selection fills the rest with '0' so the text can be parsed; a valid
                // result rebuilds the provider for that date and forces the value.
                if (selectionLength > 1)
                {
                    newValue = mTextProvider.ToDisplayString();
                    bool resetPrompt = mTextProvider.ResetOnPrompt;
                    mTextProvider.ResetOnPrompt = true;
                    for (int i = (nextPos + 1); i < nextPos + selectionLength; i++)
                        mTextProvider.Replace('0', i);
                    string parsed = mTextProvider.ToString();
                    mTextProvider.ResetOnPrompt = resetPrompt;
                    ValueType v = null;
                    if (ParseValue(parsed, out v))
                    {
                        mTextProvider = BuildProvider((DateTime)v);
                        mTextProvider.Set(parsed);
                        ForceValue(v);
                    }
                }
                newValue = mTextProvider.ToDisplayString();

                // The caret goes to the typed character: occurrences of it before the selection
                // are counted in the old text, as many are skipped in the new text, and the next
                // one is taken. With none before, the first occurrence is used.
                int nextCaret = 0;
                if (charCountBeforeSelection == 0)
                {
                    nextCaret = newValue.IndexOf(charCode, 0);
                }
                else
                {
                    int i = 0;
                    for (; i < newValue.Length; i++)
                    {
                        if (newValue[i] == charCode)
                            charCountBeforeSelection--;
                        if (charCountBeforeSelection == 0)
                            break;
                    }
                    nextCaret = newValue.IndexOf(charCode, i + 1);
                }

                var ea = new FormatTextHandlerArgs(nextCaret, ' ', newValue, true);
                OnFormatText(ea);
                return;
            }
            base.ReactToKey(charCode, selectionStart, selectionLength, actualValue);
        }

        public override void ReactToSpecialKey(SpecialKey key, int selectionStart, int selectionLenght, string actualText)
        {
            base.ReactToSpecialKey(key, selectionStart, selectionLenght, actualText);
            // After the base handling, Text listeners are notified only when the held value's text
            // differs from the provider's display.
            if (ValueToString(mActualValue) != mTextProvider.ToDisplayString())
                RaiseNotifiyPropertyChanged("Text");
        }

        public bool IsDateTime(ValueType value)
        {
            bool b = false;
            // Compares full type names, so only a boxed DateTime passes.
            if (value.GetType().ToString() == typeof(DateTime).ToString())
            {
                b = true;
            }
            return b;
        }

        public DateTime ToDateTime(ValueType value)
        {
            // Non-date values map to the null date, so IsZero, GreatThan and LessThan treat them
            // as empty.
            DateTime dateValue = DBHelper.NullDateValue;
            if (IsDateTime(value))
            {
                dateValue = Convert.ToDateTime(value);
            }
            return dateValue;
        }

        protected override bool IsZero(ValueType value)
        {
            return (ToDateTime(value) == DBHelper.NullDateValue);
        }

        protected override bool GreatThan(ValueType v1, ValueType v2)
        {
            return (ToDateTime(v1) > ToDateTime(v2));
        }

        protected override bool LessThan(ValueType v1, ValueType v2)
        {
            return (ToDateTime(v1) < ToDateTime(v2));
        }

        protected override bool CheckBounds(ValueType value, out TextItem errorMessage)
        {
            return base.CheckBounds(value, out errorMessage);
        }

        public override string Text
        {
            get
            {
                // Returns the display string cut to mLastVisibilePosition when something is typed
                // and the string is long enough, or an empty string when the visible length is 0;
                // otherwise it returns the trimmed base text. "12/03/    " with visible length 6
                // gives "12/03/".
                if ((mTextProvider.LastAssignedPosition > -1 &&
                    mTextProvider.ToDisplayString().Length >= mLastVisibilePosition) ||
                    mLastVisibilePosition == 0)
                    return mTextProvider.ToDisplayString().Substring(0, mLastVisibilePosition);
                else return base.Text.Trim();
            }
            set
            {
                base.Text = value;
            }
        }

        public bool TryInputText(string someText)
        {
            // Picks the mask by text length: up to 2 base, 3 to 5 short, 6 to 10 long, longer
            // falls back to base, so "12/03" gets the short mask. On success the provider is
            // replaced and all of the text becomes visible, but DataValue does not change.
            if (string.IsNullOrEmpty(someText))
                return false;
            string newMask = mBaseMask;
            if (someText.Length > mShortMaskLength
                && someText.Length <= mLongMaskLength)
                newMask = mLongMask;
            else if (someText.Length > mBaseMaskLength
                     && someText.Length <= mShortMaskLength)
                newMask = mShortMask;
            MaskedTextProvider testObj = new MaskedTextProvider(newMask, mCultureInfo,
                                                      AllowPromptAsInput,
                                                      PromptChar,
                                                      PasswordChar,
                                                      RestrictToAscii);
            if (testObj.VerifyString(someText) && testObj.Set(someText))
            {
                mTextProvider.ResetOnPrompt = false;
                mTextProvider = testObj;
                mLastVisibilePosition = someText.Length;
                RaiseNotifiyPropertyChanged("Text");
                return true;
            }
            else return false;
        }

        /// <summary>
        /// Shared by all instances, and Validate treats text equal to it as a cleared field.
        /// </summary>
        public static string DefaultText = string.Empty;
    }
}
