/*
 * Keeps a MaskedTextProvider in step with a boxed numeric value while the user types, deletes or
 * toggles the sign. ReactToKey sends digits to ManageDecimalInput or ManageIntegerInput depending
 * on whether the displayed text holds a decimal separator. Each path builds a candidate number
 * string, parses it with ParseValue and assigns DataValue. That setter derives a mask from the
 * formatted value, swaps in a matching provider, and the outcome is reported through OnFormatText.
 * Separators, currency symbol and parsing culture come from FormatInfo, so Init must run before
 * masks and parsing agree, and it runs again on each FormatInfo change. ForceValue assigns a value
 * without verifying it against the provider.
 */
using Pellarex.EstroAF.Core;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Text;

namespace Pellarex.EstroAF.ControlBehaviours
{
    /// <summary>
    /// Text cannot be assigned directly, because the Text setter throws; values enter through
    /// DataValue, keystrokes or Validate. The parsing, formatting and comparison members are
    /// virtual and take boxed ValueType, so the value's runtime type is not fixed to decimal.
    /// </summary>
    public class NumericBehaviour : TextBehaviour
    {
        protected const string DEF_DECIMAL_SEP = ",";
        protected const string DEF_THOUSAND_SEP = ".";
        /// <summary>
        /// NegativeSimbol returns this value, so the minus sign is fixed at "-" regardless of
        /// FormatInfo. UpdateCultureInfoFromFormatInfo hands the same sign to the parsing culture.
        /// </summary>
        protected const string DEF_NEGATIVE_SIMBOL = "-";
        protected const int DEF_NUMBER_OF_DIGITS = 3;
        protected const int DEF_NUMBER_DECIMAL_DIGITS = 2;
        protected const string DEF_CURRENCY_SIMBOL = "€";
        /// <summary>
        /// These hold the texts used for the bounds in error messages. The constructor fills them
        /// from ValueToString, and CheckBounds overwrites them on every call through
        /// SetMinValueString and SetMaxValueString, which may put a phrase in place of a type's
        /// extreme.
        /// </summary>
        protected string minValueString;
        protected string maxValueString;
        protected ValueType mMinValue = decimal.MinValue;
        protected ValueType mMaxValue = decimal.MaxValue;
        /// <summary>
        /// InternalSetDataValue compares this with the incoming value by reference. Any freshly
        /// boxed value therefore counts as a change even when it is numerically equal, while
        /// passing this same object back raises no notification.
        /// </summary>
        protected ValueType mActualValue = 0.0M;
        /// <summary>
        /// SetNumberStyle builds this, and every parse uses it, including the reflective Parse
        /// fallback in ResetMask.
        /// </summary>
        protected NumberStyles mStyle;
        private int mNumberOfDigits;
        /// <summary>
        /// GenerateMask returns this mask while MaskIsLocked is true. It is captured when the lock
        /// is turned on, and GetEditMask overwrites it with the provider's mask whenever the two
        /// differ.
        /// </summary>
        protected string mLastMask;
        /// <summary>
        /// This is true in normal use. ForceValue clears it for one assignment, so
        /// InternalSetDataValue skips mask generation, verification and provider replacement and
        /// only stores the value.
        /// </summary>
        protected bool mCheckWithTextProvider = true;
        /// <summary>
        /// Lazily filled cache behind ReservedMaskChar, shared by all instances.
        /// </summary>
        private static IList<char> mReservedMaskChar = null;

        /// <summary>
        /// PromptChar is set to '0' so unfilled digit positions display as zeros. Its setter
        /// already turns ResetOnPrompt off for '0', and the next line does so again explicitly;
        /// both steps dereference mTextProvider, so it must already exist here. The bounds are
        /// written straight to the fields, so no bound check or SetNumberOfDigit runs.
        /// </summary>
        public NumericBehaviour()
        {
            UseMask = true;
            PromptChar = '0';
            mTextProvider.ResetOnPrompt = false;
            mMinValue = decimal.MinValue;
            mMaxValue = decimal.MaxValue;
            minValueString = ValueToString(mMinValue);
            maxValueString = ValueToString(mMaxValue);
        }

        /// <summary>
        /// The separators are read from FormatInfo on every access. Masks therefore see a
        /// FormatInfo change at once, while parsing only follows once Init has rebuilt
        /// mCultureInfo.
        /// </summary>
        protected string DecimalSeparator
        {
            get
            {
                return FormatInfo.NumberDecimalSeparator;
            }
        }

        /// <summary>
        /// FormatInfo.DecimalNumber drives the decimal truncation in FormatValue, the fraction
        /// padding in ManageDecimalInput and the decimal-digit counts of the parsing culture.
        /// </summary>
        protected int NumberOfDecimalDigits
        {
            get
            {
                return FormatInfo.DecimalNumber;
            }
        }

        protected string ThousandSeparator
        {
            get
            {
                return FormatInfo.NumberGroupSeparator;
            }
        }

        protected string NegativeSimbol
        {
            get
            {
                return DEF_NEGATIVE_SIMBOL;
            }
        }

        protected string CurrencySimbol
        {
            get
            {
                // A null Symbol becomes an empty string, so the Length checks in GenerateMask and
                // GetDigits see zero rather than null.
                return FormatInfo.Symbol ?? "";
            }
        }

        public override string EditMask
        {
            get
            {
                // Each read regenerates the mask and caches it in mEditMask, and through
                // GetEditMask it may also overwrite mLastMask, so reading EditMask has side
                // effects.
                mEditMask = GetEditMask();
                return mEditMask;
            }
        }

        public override bool MaskIsLocked
        {
            get { return mMaskLocked; }
            set
            {
                // The snapshot is taken before mMaskLocked changes. GenerateMask returns mLastMask
                // while locked, so a snapshot taken afterwards would return the old mask instead
                // of one built from the current value. Locking again while already locked
                // therefore keeps the existing snapshot, and unlocking leaves mLastMask as it is.
                if(value)
                {
                    mLastMask = GetEditMask();
                }
                mMaskLocked = value;
            }
        }

        public ValueType MinValue
        {
            
            get { return mMinValue; }
            set 
            {
                // The order check only runs when MaxValue is non-zero, so while MaxValue is zero
                // any MinValue is accepted, even a positive one. With MaxValue 10, a MinValue of
                // 11 throws. The comparison goes through doubles via GreatThan, and neither the
                // mask nor the provider is rebuilt here.
                if (!IsZero(this.MaxValue))
                {
                    if (GreatThan(value, this.MaxValue))
                    {
                        throw new ArgumentException("Il MinValue deve essere più piccolo di MaxValue");
                    }
                }
                mMinValue = value;

                //Se viene modificato il valore minimo vengono eliminate le cifre inutilizzabili aggiornando la mNumberOfDigits
                SetNumberOfDigit();
            }
        }

        /// <summary>
        /// Builds the text that stands for a bound in error messages. When the bound equals the
        /// extreme of the behaviour's own type, it returns a phrase instead of the formatted
        /// number; otherwise it returns the formatted value.
        /// </summary>
        private string SetMinValueString(ValueType value)
        {
            Type type = GetType();
            
            // Types are matched by simple name only. For the decimal and currency types only a
            // boxed decimal bound is compared with the decimal extreme.
            if (type.Name == typeof(DecimalBehaviour).Name || type.Name == typeof(CurrencyBehaviour).Name)
            {
                if (value is decimal && (decimal)value == decimal.MinValue)
                {
                    return "il minimo valore decimale possibile";
                }
            }

            // For the integer and double behaviours the bound is converted first, so a boxed long
            // or a boxed decimal holding the extreme both match. Because of &&, the conversion
            // only runs when the type name matches.
            if(type.Name == typeof(IntegerBehaviour).Name && Convert.ToInt64(value) == Int64.MinValue)
            {
                return "il minimo valore intero possibile";
            }
            
            if(type.Name == typeof(DoubleBehaviour).Name && Convert.ToDouble(value) == Double.MinValue)
            {
                return "il minimo valore double possibile";
            }
            return ValueToString(value);
        }
        public ValueType MaxValue
        {
            get { return mMaxValue; }
            set
            {
                // This mirrors MinValue: the check is skipped while MinValue is zero, so a
                // MaxValue of -5 is accepted in that state. SetNumberOfDigit is re-run afterwards.
                if (!IsZero(this.MinValue))
                {
                    if (LessThan(value, this.MinValue))
                    {
                        throw new ArgumentException("Il MaxValue deve essere più grande di MinValue");
                    }
                }
                mMaxValue = value;
                //Se viene modificato il valore massimo vengono eliminate le cifre inutilizzabili aggiornando la mNumberOfDigits
                SetNumberOfDigit();
            }
        }

        /// <summary>
        /// Same name matching as SetMinValueString, compared against each type's maximum.
        /// </summary>
        private string SetMaxValueString(ValueType value)
        {
            Type type = GetType();
            
            if (type.Name == typeof(DecimalBehaviour).Name || type.Name == typeof(CurrencyBehaviour).Name)
            {
                if (value is decimal && (decimal)value == decimal.MaxValue)
                {
                    return "il massimo valore decimale possibile";
                }
            }

            if(type.Name == typeof(IntegerBehaviour).Name && Convert.ToInt64(value) == Int64.MaxValue)
            {
                return "il massimo valore intero possibile";
            }

            if(type.Name == typeof(DoubleBehaviour).Name && Convert.ToDouble(value) == Double.MaxValue)
            {
                return "il massimo valore double possibile";
            }

            return ValueToString(value);
        }

        /// <summary>
        /// Virtual so a subclass can intercept assignment. Every internal path, ForceValue
        /// included, assigns through this property rather than calling InternalSetDataValue
        /// directly.
        /// </summary>
        public virtual ValueType DataValue
        {
            get { return mActualValue; }
            set
            {
                InternalSetDataValue(value);
            }
        }

        protected virtual void InternalSetDataValue(ValueType value)
        {
            ValueType oldValue = mActualValue;

            if(mCheckWithTextProvider)
            {
                // With checking on, the mask the new value needs is generated first. While locked,
                // GenerateMask returns mLastMask, so the current provider is reused only if its
                // mask equals that snapshot. In every other case, and always when unlocked, a
                // fresh provider is built for the value.
                string mask = GenerateMask(value);
                MaskedTextProvider newProvider = null;
                string stringValue = ValueToString(value);
                if(mMaskLocked)
                {
                    //Verfico se va bene il provider corrente
                    if(mTextProvider.Mask == mask)
                    {
                        newProvider = mTextProvider;
                    }
                    else
                    {
                        newProvider = BuildProvider(value);
                    }

                }
                else
                {
                    newProvider = BuildProvider(value);
                }
                // ResetOnPrompt is forced on for the Set so that '0' characters in the value
                // string, which equal the default prompt character, reset their position instead
                // of being processed as typed input. Depending on AllowPromptAsInput, such input
                // could otherwise be rejected. The previous setting is restored afterwards.
                bool prompResetOld = newProvider.ResetOnPrompt;
                newProvider.ResetOnPrompt = true;
                // A string that fails VerifyString throws and leaves both mTextProvider and
                // mActualValue unchanged. If it verifies but Set still fails, the old provider
                // stays in place while the value below is stored anyway.
                if (newProvider.VerifyString(stringValue))
                {
                    if (newProvider.Set(stringValue))
                    {
                        mTextProvider = newProvider;
                    }
                }
                else
                {
                    //Non impostare valori se non validi
                    throw new Exception(new TextItem("Valore fornito a DataValue non valido", -1).Text);
                }
                newProvider.ResetOnPrompt = prompResetOld;
            }
            // This is a reference comparison on boxes. Init passes mActualValue itself and so
            // raises no notification. Callers that pass a freshly parsed or converted box trigger
            // a notification even when the number is unchanged.
            if (!ReferenceEquals(mActualValue, value))
            {
                mActualValue = value;
                if (NotifyValueChanged)
                {
                    RaiseNotifiyPropertyChanged("DataValue");
                }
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
                // ResetOnPrompt is off only for the '0' prompt, so a typed '0' counts as a digit;
                // any other prompt character makes a typed prompt clear its position. Only the
                // current provider is changed here, and BuildProvider copies the setting to later
                // providers.
                mTextProvider.ResetOnPrompt = !(value == '0');
                base.PromptChar = value;
            }
        }

        /// <summary>
        /// Il testo può essere impostato attraverso la prop DataValue
        /// </summary>
        public override string Text
        {
            get
            {
                return mTextProvider.ToDisplayString();
            }
            set
            {
                throw new InvalidOperationException("Utilizzare le proprietà numeriche per impostare il valore");
            }
        }

        public static IList<char> ReservedMaskChar
        {
            get
            {
                // Built on first read, then reused.
                if (mReservedMaskChar == null)
                {
                    mReservedMaskChar = CreateReservedMaskCharArray();
                }
                return mReservedMaskChar;
            }
        }

        /// <summary>
        /// These are characters that MaskedTextProvider treats as mask elements. GenerateMask
        /// escapes any of them, and '$', that appear in a multi-character currency symbol, so they
        /// display literally.
        /// </summary>
        private static IList<char> CreateReservedMaskCharArray()
        {
            return new char[]
            {
                '0','9','#','L','?','&','C','A','a','.',',',':','/','<','>','|','\\',
            }.ToList();
        }

        /// <summary>
        /// Returns the mask the current value needs. When the live provider's mask differs,
        /// mLastMask takes the provider's mask, so a locked GenerateMask afterwards returns the
        /// layout the provider is showing.
        /// </summary>
        protected string GetEditMask()
        {
            string mask = GenerateMask();
            if (mTextProvider != null && mTextProvider.Mask != mask)
            {
                mLastMask = mTextProvider.Mask;
            }
            return mask;
        }

        protected string GenerateMask()
        {
            // Mask for the current value.
            return GenerateMask(mActualValue);
        }

        protected virtual string GenerateMask(ValueType testValue)
        {
            // While locked, the value is ignored and the snapshot is returned, so the layout stays
            // fixed even if the number's formatted width changes.
            if(MaskIsLocked)
            {
                return mLastMask;
            }
            // The mask is the formatted value itself with each character turned into a mask
            // element, so its width and separator positions follow the number. If the formatted
            // text were '-1.234,50' with the default separators, the result would be '#0,000.00'.
            // '#' lets the sign position take a digit, space or sign. The provider renders '.',
            // ',' and '$' through mCultureInfo, which Init fills with the same separators and
            // symbol, and characters that match nothing stay literal.
            char[] editMask = ValueToString(testValue).ToCharArray();

            for (int i = 0; i < editMask.Length; i++)
            {
                // Esempi Mask
                // > : Per convertire tutti i caratteri in maiuscolo
                // < : Per convertire tutti i caratteri in minuscolo
                // | : Disabilita conversione Case
                // \ : Evita che il carattere sia interpretato come maskSymbol

                if (Char.IsDigit(editMask[i]))
                {
                    editMask[i] = '0';
                }
                else if (NegativeSimbol.Length > 0 && editMask[i].ToString() == NegativeSimbol) //.-.NET non voleva accettare il confronto tra caratteri
                {
                    editMask[i] = '#';
                }
                else if (DecimalSeparator.Length > 0 && editMask[i].ToString() == DecimalSeparator)
                {
                    editMask[i] = '.';
                }
                else if (ThousandSeparator.Length > 0 && editMask[i].ToString() == ThousandSeparator)
                {
                    editMask[i] = ',';
                }
                else if (CurrencySimbol.Length > 0 && editMask[i].ToString() == CurrencySimbol)
                {
                    editMask[i] = '$';
                }
            }
            string mask = new string(editMask);

            // The provider renders a '$' placeholder with the culture's symbol, so when the symbol
            // itself is '$' it is escaped to stay literal. For any other single-character symbol,
            // such as '€', the placeholder remains and the provider shows mCultureInfo's symbol in
            // its place.
            if (CurrencySimbol == "$")
            {
                mask = mask.Replace("$", @"\$");
            }

            //Se il simbolo della valuta viene riportato in piu caratteri fare in modo che la sequenza sia quella effettiva
            if (CurrencySimbol.Length > 1)
            {
                // The symbol survives unmodified in the mask only where the loop above left its
                // characters alone. Each reserved character or '$' in it is escaped with a
                // backslash, so 'CHF' becomes '\CHF' because 'C' is a mask element. If any
                // character of the symbol was remapped earlier, the Replace finds nothing.
                List<char> ar = CurrencySimbol.ToCharArray().ToList();
                StringBuilder sb = new StringBuilder();

                Action<char> ac = (char a) =>
                {
                    if (ReservedMaskChar.Contains(a) || a == '$')
                    {
                        sb.AppendFormat(@"\{0}", a);
                    }
                    else
                    {
                        sb.Append(a);
                    }
                };

                ar.ForEach(ac);

                mask = mask.Replace(CurrencySimbol, sb.ToString());
                sb.Remove(0, sb.Length);
            }
                
            // Leading whitespace in the formatted text is dropped, so the mask never starts with
            // literal spaces.
            return mask.TrimStart();
        }

        protected virtual bool SetValueFromText(char[] arActualValue, out ValueType newValue, out eErrorType errorForUser, out TextItem messageForUser)
        {
            bool result = false;

            // The characters are parsed as one string. On failure, newValue holds whatever
            // ParseValue left, which is decimal.MinValue in the default ParseValue, and the
            // message quotes the text.
            string stringValue = new string(arActualValue);

            if (ParseValue(stringValue, out newValue))
            {
                result = true;
                errorForUser = eErrorType.None;
                messageForUser = null;
            }
            else
            {
                result = false;
                errorForUser = eErrorType.Error;
                messageForUser = new TextItem("<{0}> non è un valore consentito", -1, new string[] { stringValue });
                return result;
            }

            return result;
        }

        /// <summary>
        /// Stores a value whose text the caller has already placed in mTextProvider, or does not
        /// want verified. The flag makes InternalSetDataValue skip mask generation and
        /// VerifyString, leaving the provider exactly as it is, but the notification still happens.
        /// ResetMask swaps in its provider before forcing, which is the order this needs.
        /// </summary>
        protected void ForceValue(ValueType value)
        {
            mCheckWithTextProvider = false;
            DataValue = value;
            mCheckWithTextProvider = true;
        }

        /// <summary>
        /// Handles deletion. Selecting the whole text, or deleting the only character from position
        /// 0, resets the value to zero; any other selection removes the selected digits and
        /// re-parses what is left. Both branches end in the same single OnFormatText call.
        /// </summary>
        protected override void ResetMask(int selectionStart, int selectionLenght, string actualText)
        {
            // !!! Occorre sempre ricalcolare il valore numerico !!!
            int cursorPosition = selectionStart;
            int nthousandsep = actualText.Count(a => a.ToString() == ThousandSeparator);
            string resultString = string.Empty;
            // Controllo che verifichi la conformita del dato inserito con la Mask NON verificando le posizioni del '.' e del '-' (in pratica serve solo per le posizioni dei numeri)
            bool resetMaskIsCorrect = true;
            ValueType value = 0.0M;
            
            if ((selectionLenght == actualText.Length) || ((actualText.Length == 1) && (selectionStart == 0)))
            {
                // The mask lock is lifted while zero is assigned, so InternalSetDataValue builds a
                // provider shaped for zero instead of keeping the old layout. The previous lock
                // state is restored afterwards.
                bool maskIsLocked = this.mMaskLocked;
                this.mMaskLocked = false;
                ValueType parseValue = null;
                if (ParseValue("0", out parseValue))
                {
                    DataValue = parseValue;
                    mEditMask = mTextProvider.Mask;
                }
                else
                {
                    //Se non è un decimal, vedere se funziona con numeric
                    try
                    {

                        // This fallback runs when ParseValue rejects "0". The runtime type of
                        // DataValue is asked by reflection for a static Parse(string,
                        // NumberStyles), which is called with mStyle; the instance argument is
                        // ignored for a static method. If the method is missing, GetMethod returns
                        // null and the call fails, and if it fails or throws, the catch assigns
                        // decimal zero.
                        ValueType newValue = (ValueType)DataValue.GetType().GetMethod("Parse",
                                        new Type[] { typeof(string), typeof(NumberStyles) })
                                        .Invoke(DataValue, new object[] { "0", mStyle });
                        DataValue = newValue;
                    }
                    catch(Exception)
                    {
                        DataValue = decimal.Zero;
                    }
                }
                this.mMaskLocked = maskIsLocked;
            }
            // Cancellazione parziale di un dato del numero (Il selectionLenght modifica quando si sceglie menu contrass.-->Taglia)
            else
            {                
                if (selectionLenght == 0)
                {
                    // An empty selection means a single-character delete at the cursor, so one
                    // position is processed.
                    selectionLenght = 1;
                }
                // Characters to drop are marked with '/', which is stripped afterwards. Only edit
                // positions are marked, so literal separators survive the loop.
                char[] arActualValue = this.mTextProvider.ToDisplayString().ToCharArray();
                int edpDecimal = this.mTextProvider.ToDisplayString().IndexOf(DecimalSeparator);
                    
                // Replace con '/' per evitare cancellazioni di DecimalSeparator , NegativeSimbol, ThousandSeparator
                for (int i = cursorPosition; i < (cursorPosition + selectionLenght); i++)
                {
                    if (this.mTextProvider.IsEditPosition(i))
                    {
                        //Esempio 10,231- -->  selezione ... 02,23--

                        if (NumberOfDecimalDigits > 0)
                        {
                            // Se valore a sinistra di "," (es. grafia positiva "0,..")  (selezioni "0231--")
                            if (cursorPosition < edpDecimal)
                            {
                                // Se il valore è - (es. grafia negativa "-0,..") (selezioni "-0,2---")
                                if (arActualValue[0].ToString() == NegativeSimbol)
                                {
                                    // In the '-0,xx' shape (cursor 1, separator at 2), deleting
                                    // the lone integer zero writes '0' back instead of '/', so the
                                    // integer part never becomes empty. The shape test looks at
                                    // the starting cursor position, not at i.
                                    arActualValue[i] = cursorPosition == 1 && edpDecimal == 2 ? '0' : '/';
                                }
                                else
                                {
                                    // The same rule applies to the positive '0,xx' shape, with the
                                    // cursor at 0 and the separator at 1.
                                    arActualValue[i] = cursorPosition == 0 && edpDecimal == 1 ? '0' : '/';
                                }
                            }
                            else
                            {
                                arActualValue[i] = '/';
                            }
                        }
                        else
                        {
                            arActualValue[i] = '/';
                        }
                    }
                }

                // Refresh Values
                string resultValue = new string(arActualValue);
                // Example with the default separators: display '1.234,50', cursor 0, nothing
                // selected. Position 0 becomes '/', giving '/.234,50', which becomes '.234,50'
                // once the marker goes. After the thousand separators are removed, '234,50' parses
                // to 234.50.
                resultValue = resultValue.Replace("/", string.Empty);
                
                //Togliere dal risultato le thousandSeparator
                if (!string.IsNullOrEmpty(ThousandSeparator))
                {
                    if (resultValue.Contains(ThousandSeparator))
                    {
                        resultValue = resultValue.Replace(ThousandSeparator,"");
                    }
                }

                // If the remaining text does not parse, nothing changes and the event below still
                // reports success.
                if (this.ParseValue(resultValue, out value))
                {
                    ValueType actualValue = mActualValue;
                    MaskedTextProvider newProvider = this.BuildProvider(value);
                    
                    // Per agevolare l'implementazione della mask si suppone il '0' come valore locale.
                    // In questo caso è necessario verificare se nel value sia rimasto solo un '0' per fare il reset di tutta la mask.
                    // La mask viene resettata nel caso in cui rimanga solo un digit '0' (perchè in altri casi la control mask da errore)
                    if (!IsZero(value))
                    {
                        // A non-zero result is reduced to digits and sign with GetDigits and
                        // verified against a provider shaped for the new value. Continuing the
                        // example, '234,50' becomes '23450', which fits a mask such as '000.00'.
                        // When it does not fit, the provider and value stay unchanged and the
                        // event reports failure. The provider is swapped before ForceValue so the
                        // stored value matches what is displayed.
                        resultValue = GetDigits(resultValue, true);
                        if (newProvider.VerifyString(resultValue))
                        {
                            newProvider.Set(resultValue);
                            this.mTextProvider = newProvider;
                            ForceValue(value);
                        }
                        else
                        {
                            resetMaskIsCorrect = false;
                        }
                    }
                    else
                    {
                        // Altrimenti tutta la maschera viene cancellata per ricominciare l'inserimento
                        this.mTextProvider = newProvider;
                        ForceValue(value);
                    }                       
                }
            }
            //.-- Serve solo per cambiare il valore cancellato non viene modificata la Mask digitata
            FormatTextHandlerArgs e = new FormatTextHandlerArgs(cursorPosition, ' ', resultString, resetMaskIsCorrect);
            // The event always carries the starting cursor position, a blank character and an
            // empty text; only the success flag varies.
            this.OnFormatText(e);
        }

        /// <summary>
        /// Handles digit entry when the display holds a decimal separator. When the cursor is at or
        /// past the end of actualValue, or the text is a single character, nothing happens at all,
        /// not even an event. Otherwise any selection is cleared first. The digit is then either
        /// inserted into the integer part, when the cursor is at or before the separator, or
        /// written into the fraction, and the result goes out through OnFormatText.
        /// </summary>
        private void ManageDecimalInput(char charCode, int decimalSeparetorPosition, int selectionStart, int selectionLength, string actualValue)
        {
            // !!!! Non posso usare DatavValue perchè non sarebbe mai più modificato. Meglio usare mTextProvider.ToDisplayString(); perchè segue le modifiche del Provider !!!!
            string numericValue = this.mTextProvider.ToDisplayString();

            //Ci sono numeri dopo la virgola???
            if ((decimalSeparetorPosition != -1) && (selectionStart < actualValue.Length) && (actualValue.Length > 1))
            {
                // Prima di spostarsi nella parte intera del testo, occorre evidenziare il numero intero per non far affiancare dati 
                // tra parte intera e parte decimale (In quanto la mask è una ed unica altrimenti occorrerebbe creare una mask per ogni posizione del cursore)
                if (selectionLength > 0)
                {
                    // Gli '0' potrebbero essere messi giusti specialmente in selezioni multipli... restano cmq errori
                    // Si lascia cosi per velocizzare il controllo di eventuali errori
                    if (selectionLength == actualValue.Length)
                    {
                        numericValue = ValueToString((ValueType)DBHelper.GetDefaultValue(DataValue.GetType()));
                        ValueType value = null;
                        // When everything is selected, the typed digit alone becomes the value, so
                        // '7' gives 7. The cursor goes just past the first assigned edit position,
                        // or past the first edit position if none is assigned.
                        if (ParseValue(charCode.ToString(), out value ))
                        {
                            DataValue = value;
                            this.mEditMask = this.mTextProvider.Mask;
                            int calcCursorPosition1 = this.mTextProvider.FindAssignedEditPositionFrom(0, true);
                            if (calcCursorPosition1 == -1)
                            {
                                calcCursorPosition1 = this.mTextProvider.FindEditPositionFrom(0, true);
                            }

                            var e1 = new FormatTextHandlerArgs(calcCursorPosition1 + 1, charCode, this.mTextProvider.ToDisplayString(), true);
                            this.OnFormatText(e1);

                            return;
                        }
                        else
                        {
                            var e1 = new FormatTextHandlerArgs(0, charCode, actualValue, false);
                            e1.Message = new TextItem("Carattere '{0}' non valido", -1, new string[] { charCode.ToString() });
                            e1.ErrorType = eErrorType.Error;
                            this.OnFormatText(e1);
                            return;
                        }
                    }

                    bool negativeFind = false;
                    // For a partial selection, each selected edit position is reset to the prompt
                    // character, while a minus is left in place but remembered. If a minus was
                    // selected, every minus is then removed from the text before parsing, so the
                    // value turns positive.
                    for (int i = selectionStart; i < selectionStart + selectionLength; i++)
                    {
                        if (this.mTextProvider.IsEditPosition(i))
                        {
                            char readValue = this.mTextProvider[i];
                            if (readValue.ToString() != NegativeSimbol)
                            {
                                this.mTextProvider.Replace(this.PromptChar, i);
                            }
                            else
                            {
                                negativeFind = true;
                            }
                        }
                    }

                    string resultValue = this.mTextProvider.ToDisplayString();

                    if (negativeFind)
                    {
                        resultValue = resultValue.Replace(NegativeSimbol, string.Empty);
                    }

                    ValueType parseValue = null;
                    // Only a successful parse commits the cleared digits and refreshes
                    // numericValue and the separator index. On failure, the split below uses the
                    // display text read at the start, while mTextProvider already holds the
                    // cleared positions.
                    if (ParseValue(resultValue, out parseValue))
                    {
                        DataValue = parseValue;
                        numericValue = this.mTextProvider.ToDisplayString();
                        decimalSeparetorPosition = numericValue.IndexOf(DecimalSeparator);
                    }
                }
                // Both parts are cut from the display text at the separator, so selectionStart
                // indexes the display and intPartString alike.
                string intPartString = numericValue.Substring(0, decimalSeparetorPosition);
                string fraPartString = numericValue.Substring(decimalSeparetorPosition + 1);

                // Arrivati al punto di cellarre i numeri compresi tra il cursore e il primo .
                if (selectionStart <= decimalSeparetorPosition)
                {
                    // Inseirmento attraverso il puntino se il valore è 0 (sara aggiunto uno 0 e verificato il valore.
                    // Il '.' sarà inserito automaticamente mentre il carattere sarà accettato immediatamente )
                    if ((IsZero(DataValue)) || ((LessThan(DataValue, 1)) && (GreatThan(DataValue, -1))))
                    {
                        // For a value between -1 and 1, with the cursor on the separator or just
                        // before it, the digit is written in place rather than inserted. On the
                        // separator it goes to position 0; one place before, it goes to the first
                        // '0' in the display. With the display '0,50' and '3' typed at position 1,
                        // position 0 becomes '3', giving 3,50.
                        if ((selectionStart == decimalSeparetorPosition) || (selectionStart == (decimalSeparetorPosition - 1)) )
                        {
                            ValueType parsedValue;
                            MaskedTextResultHint hint = MaskedTextResultHint.NoEffect;
                            int editPosition = 0;
                            // Se eseguo modifiche dopo il punto decimale è giusto!
                            // altrimenti verifico la prima cifra prima del punto decimale.
                            if (selectionStart != decimalSeparetorPosition)
                            {
                                editPosition = mTextProvider.ToDisplayString().IndexOf("0");
                            }

                            if (this.mTextProvider.VerifyChar(charCode, editPosition, out hint))
                            {
                                this.mTextProvider.Replace(charCode, editPosition);

                                parsedValue = null;
                                ParseValue(mTextProvider.ToDisplayString(), out parsedValue);

                                // Potrebbe capitare che l'utente inserisca uno 0 all'inizio che non sarebbe poi cancellato!
                                if (charCode != '0' || !IsZero(DataValue) || !IsZero(parsedValue))
                                {
                                    // A '0' typed onto a zero value is written into the provider
                                    // but not committed to DataValue, so the value stays zero. Any
                                    // other digit is committed, as is any keystroke where the old
                                    // or new value is non-zero.
                                    DataValue = parsedValue;
                                }

                                decimalSeparetorPosition = mTextProvider.ToDisplayString().IndexOf(DecimalSeparator);
                                // The cursor is placed at the separator's new index, just in front
                                // of it.
                                var e = new FormatTextHandlerArgs(decimalSeparetorPosition, charCode, actualValue, true);
                                this.OnFormatText(e);
                            }
                            else
                            {
                                var e = new FormatTextHandlerArgs(selectionStart, charCode, actualValue, false);
                                e.Message = new TextItem("Carattere '{0}' non valido, cancellare e reinserire il valore", -1, new string[] { charCode.ToString() });
                                e.ErrorType = eErrorType.Error;
                                this.OnFormatText(e);

                            }
                            return;
                        }
                    }

                    if (IsZero(DataValue))
                    {
                        // A zero value with the cursor elsewhere in the integer part restarts the
                        // keystroke through ReactToKey. It uses the first edit position and the
                        // formatted value as the text, and lands in the branch above whenever that
                        // position is the one just before the separator.
                        selectionStart = mTextProvider.FindEditPositionFrom(0,true);
                        numericValue = ValueToString(DataValue);
                        ReactToKey(charCode, selectionStart, selectionLength, numericValue);
                        return;
                    }

                    if (!mTextProvider.IsEditPosition(selectionStart))
                    {
                        // A cursor sitting on a literal is moved to an edit position first. For
                        // values between -1 and 1 it goes to the first edit position, after the
                        // sign for negatives. Otherwise it moves to the next edit position, but
                        // only when it is before the separator and before the first edit position
                        // from index 1.
                        if ((LessThan(DataValue, decimal.One)) && (GreatThan(DataValue, decimal.MinusOne)))//Se è tra 1 e -1 (quindi numero negativo o positivo inferiore all unità)
                        {
                            //Cerco di andare avanti nella parte intera il primo non diverso da '0' o '_'
                            selectionStart = mTextProvider.FindEditPositionFrom(IsNegative(DataValue) ? 1 : 0, true);
                        }
                        else
                        {
                            // Non devo scavalcare il "DecimalSeparator" (caso particolare se il DecimalSeparator è attaccato alla parte intera (selection...---0,ddd--)
                            // Non devo scavalcare il carattere di minimo(caso particolare se il DecimalSeparator è attaccato alla parte intera (selection...---023,ddd--)
                            if ((selectionStart < decimalSeparetorPosition) && (selectionStart < mTextProvider.FindEditPositionFrom(1, true)))
                            {
                                // Primo carattere utile nella parte intera del numero
                                selectionStart = mTextProvider.FindEditPositionFrom(selectionStart + 1, true);
                            }
                        }
                    }
                    else
                    {
                        // Se il primo carattere è meno, si incremnta
                        if (actualValue.Length > 0)
                        {
                            char checkFirstChar = actualValue[0];
                            // When the text starts with the minus and the cursor is before the
                            // first edit position from index 1, it moves to the next edit position
                            // so the digit goes behind the sign.
                            if (checkFirstChar.ToString() == NegativeSimbol)
                            {
                                // Primo carattere utile nella parte intera del numero
                                if (selectionStart < mTextProvider.FindEditPositionFrom(1, true))
                                {
                                    selectionStart = mTextProvider.FindEditPositionFrom(selectionStart + 1, true);
                                }
                            }
                        }
                    }

                    // Calcola il numero rimodellato
                    numericValue = intPartString.Substring(0, selectionStart) + charCode.ToString() +
                                    intPartString.Substring(selectionStart) + DecimalSeparator + fraPartString;
                    ValueType value = null;
                    // The digit is inserted at the cursor and the whole number is re-parsed, so
                    // typing '1' at index 0 of '999,00' gives '1999,00'. Thousand separators are
                    // counted before and after the assignment, so the cursor also steps over any
                    // that appear. If the new display were '1.999,00', one separator was added and
                    // the cursor moves from 0 to 2.
                    if (ParseValue(numericValue, out value))
                    {
                        int countThousandSep = this.mTextProvider.ToDisplayString().Count(a => a.ToString() == ThousandSeparator);
                        DataValue = value;
                        countThousandSep = this.mTextProvider.ToDisplayString().Count(a => a.ToString() == ThousandSeparator) - countThousandSep;
                        selectionStart = selectionStart + 1 + Math.Max(countThousandSep, 0);

                        // Caso speciale per restituire lo 0 
                        // (se si seleziona tutto viene messo lo '0' ma il cursore è su '_' mentre dovrebbe essere sullo zero per evitare di far eliminare tale valore in seguito)
                        if (selectionLength == actualValue.Length)
                        {
                            // After a full-selection replace, the cursor goes to the first
                            // unassigned edit position from index 1 instead.
                            selectionStart = mTextProvider.FindUnassignedEditPositionFrom(1, true);
                        }

                        var e = new FormatTextHandlerArgs(selectionStart, charCode, actualValue, true);
                        this.OnFormatText(e);
                    }
                    else
                    {
                        var e = new FormatTextHandlerArgs(selectionStart, charCode, actualValue, false);
                        e.Message = new TextItem("Carattere '{0}' non valido", -1, new string[] { charCode.ToString() });
                        e.ErrorType = eErrorType.Error;
                        this.OnFormatText(e);
                    }
                    return;
                }

                //Arrivati al punto di inserire la decimal part
                // Ricalcola il numero rimodellato
                numericValue = intPartString + DecimalSeparator
                    + fraPartString.Substring(0, (selectionStart - 1 - intPartString.Length))
                    + charCode.ToString();

                // Se non siamo arrivati alla posizione corrente con la precedente stringa 
                if ((selectionStart - 1 - intPartString.Length) < (fraPartString.Length - 1))
                {
                    // Aggiunge la parte restante lella stringa
                    numericValue += fraPartString.Substring(selectionStart - 1 - intPartString.Length);

                    // Ricalcola il decimalSeparator
                    decimalSeparetorPosition = numericValue.IndexOf(DecimalSeparator);
                    // Re-joining the rest of the fraction shifts later digits right, so the
                    // fraction is cut back to NumberOfDecimalDigits, or padded with '0' when
                    // shorter. For '12,34' with '5' typed at index 3, the fraction index is 0, the
                    // text becomes '12,534' and then '12,53'.
                    string stringFD = numericValue.Substring(decimalSeparetorPosition + 1);
                    // Rimodellamento decimalpart
                    if (stringFD.Length >= NumberOfDecimalDigits)
                    {
                        stringFD = stringFD.Substring(0, NumberOfDecimalDigits);
                    }
                    else
                    {
                        stringFD = stringFD.PadRight(NumberOfDecimalDigits, '0'); //pad sul lato destro
                    }
                    numericValue = numericValue.Substring(0, decimalSeparetorPosition) + DecimalSeparator + stringFD;
                }
                // When the cursor is on the last fraction digit, nothing is appended and the typed
                // digit replaces that digit, so '5' at index 4 of '12,34' gives '12,35'. The
                // result is verified against the current provider, which is not rebuilt, so it
                // must fit the existing mask.
                int testPosition = -1;
                MaskedTextResultHint resultHint = MaskedTextResultHint.NoEffect;

                if (this.mTextProvider.VerifyString(numericValue, out testPosition, out resultHint))
                {
                    // Eseguire la final parse
                    ValueType value = null;
                    ParseValue(numericValue, out value);
                    if (IsZero(value)  && mTextProvider.Mask.StartsWith(NegativeSimbol))
                    {
                        ForceValue(value); //Forzo la mask in modo da mettere il '-' davanti agli 0
                    }
                    else
                    {
                        DataValue = value;
                    }
                    var e = new FormatTextHandlerArgs(selectionStart + 1, charCode, actualValue, true);
                    this.OnFormatText(e);
                    return;
                }
                else
                {
                    var e = new FormatTextHandlerArgs(selectionStart, charCode, actualValue, false);
                    e.Message = new TextItem("Carattere '{0}' non valido", -1, new string[] { charCode.ToString() });
                    e.ErrorType = eErrorType.Error;
                    this.OnFormatText(e);
                    return;
                }
            }
        }

        /// <summary>
        /// Handles digit entry when the display has no decimal separator. A selection is first
        /// removed from the display text; a full selection instead empties it and sets DataValue to
        /// a boxed int 0. The digit is then inserted at the cursor, or becomes the whole text when
        /// the value is zero, and the result is parsed and assigned.
        /// </summary>
        private void ManageIntegerInput(char charCode, int selectionStart, int selectionLength, string actualValue)
        {
            //.Occorre usare la stringa mostrata dal text provider oppure ToStringFormat o con ToStringBase;
            //.I metodi ToString potrebbero dare problemi poiché il separatore delle migliala nel base non viene utilizzato e poi bisogna formattarlo sicuramente. la seconda non mi fa riformattare il testo in text box ma restituisce quello che vuoi tu.

            string result = mTextProvider.ToDisplayString();
            int tempSelectionStart = selectionStart;

            //Se ho selezionato tutto
            if (selectionLength > 0)
            {
                if (selectionLength == actualValue.Length)
                {
                    result = string.Empty;
                    DataValue = 0;
                }
                else
                {
                    result = result.Remove(selectionStart, selectionLength);
                }
            }
            // Thousand separators are counted before the change so the cursor can step over any
            // that the new formatting adds.
            int nthousandsep = 0;
            if (!string.IsNullOrEmpty(ThousandSeparator))
            {
                nthousandsep = result.Count(a => a.ToString() == ThousandSeparator);
            }
            if (IsZero(DataValue))
            {
                // A zero value is replaced rather than extended, so typing '5' on '0' gives '5'
                // with the cursor at 1. A minus shown in front, coming from a '-' prefixed mask,
                // is kept unless everything was selected.
                result = charCode.ToString();
                tempSelectionStart = 1;
                //Se il risultato inizia con '-' metterlo in testa
                if (actualValue.StartsWith(NegativeSimbol))
                {
                    if (selectionLength != actualValue.Length)
                    {
                        result = NegativeSimbol + result;
                    }
                }
            }
            else
            {
                //Caso del valore negativo e attivato ad un '-', si Incrementa la posizione della selezione
                //es. -----|-123.00 --> -----0.00
                if (selectionStart == actualValue.IndexOf(NegativeSimbol) && IsNegative(DataValue))
                {
                    // With the cursor on the sign of a negative value, the digit goes after the
                    // sign, so '5' at index 0 of '-12' gives '-512'.
                    selectionStart++;
                }
                string left = result.Substring(0, selectionStart);
                string right = result.Substring(selectionStart);
                result = left + charCode.ToString() + right;
                tempSelectionStart = selectionStart + 1;
            }

            ValueType value = null;
            if (ParseValue(result, out value))
            {
                DataValue = value;
                // Example for this path: '1.234' with '5' typed at index 5 becomes '1.2345', which
                // parses to 12345. If it displays as '12.345', the separator count is unchanged
                // and the cursor stays at 6, the end.
                if (nthousandsep > 0)
                {
                    nthousandsep = this.mTextProvider.ToDisplayString().Count(a => a.ToString() == ThousandSeparator) - nthousandsep;
                    tempSelectionStart += Math.Max(nthousandsep, 0);
                }
                else // Vedere se è un caso dove viene inserito il valore dopo una rimozione di una sezione
                {
                    // Caso di selezione e cancellazione totale rimane solo parte intera
                    if (selectionLength == actualValue.Length)
                    {
                        // Without earlier separators, the cursor goes to the end after a full
                        // selection. Otherwise it goes to the next edit position after the
                        // inserted digit, or to the end if there is none, and then moves right by
                        // every separator now shown. For example, '999' with '1' at index 3 gives
                        // 9991; if that displays as '9.991', the edit position from 4 is 4 and one
                        // separator makes the cursor 5.
                        tempSelectionStart = mTextProvider.ToDisplayString().Length;
                    }
                    else
                    {
                        tempSelectionStart = this.mTextProvider.FindEditPositionFrom(selectionStart + 1, true);
                    }
                    if (tempSelectionStart == -1)
                    {
                        tempSelectionStart = mTextProvider.ToDisplayString().Length;
                    }

                    nthousandsep = this.mTextProvider.ToDisplayString().Count(a => a.ToString() == ThousandSeparator);
                    if (nthousandsep > 0)
                    {
                        tempSelectionStart += nthousandsep;
                    }
                }
                var e = new FormatTextHandlerArgs(tempSelectionStart, charCode, actualValue, true);
                this.OnFormatText(e);
            }
            else
            {
                var e = new FormatTextHandlerArgs(selectionStart, charCode, actualValue, false);
                e.Message = new TextItem("Carattere '{0}' non accettato", -1, new string[] { Convert.ToString(charCode) });
                e.ErrorType = eErrorType.Error;
                this.OnFormatText(e);
            }
        }

        /// <summary>
        /// Entry point for a keystroke. A DateTime value goes to the base behaviour, and digits,
        /// the minus and both separators are handled here. Any other character is reported as
        /// invalid.
        /// </summary>
        public override void ReactToKey(char charCode, int selectionStart, int selectionLength, string actualValue)
        {
            if (this.DataValue is DateTime)
            {
                base.ReactToKey(charCode, selectionStart, selectionLength, actualValue);
                return;
            }
            // Inserito char numerico o -, !!! Inserito anche separatori, ma la mask negli char separator non viene cambiata ( Tanto i char separetor non vengono accettati!!!)
            if (Char.IsDigit(charCode) || charCode.ToString() == NegativeSimbol || charCode.ToString() == ThousandSeparator || charCode.ToString() == DecimalSeparator)
            {

                // Se è un numero
                if (Char.IsDigit(charCode))
                {
                    // se ci sono cifre decimali, allora ci sarà il decimal separator
                    int decimalSeparetorPosition = this.mTextProvider.ToDisplayString().IndexOf(DecimalSeparator);
                    // The decimal path is chosen from the live display, not from
                    // NumberOfDecimalDigits, so a mask without a separator is always treated as
                    // integer input.
                    if (decimalSeparetorPosition != -1)
                    {
                        ManageDecimalInput(charCode, decimalSeparetorPosition,selectionStart,selectionLength, actualValue);
                        return;
                    }
                    else
                    {
                        ManageIntegerInput(charCode, selectionStart, selectionLength, actualValue);
                        return;
                    }
                }
                // Se il simbolo di negativeValue --> non è un decimalSeparetor
                else if (charCode.ToString() == NegativeSimbol)
                {
                    // Se ho selezionato tutto - -->  "0" (se si effettua una cancellazione parziale orrebbe restare vuoto)
                    if (selectionLength == actualValue.Length)
                    {
                        // A minus over a full selection resets the value to decimal zero first, so
                        // the sign is applied to an empty number.
                        DataValue = (ValueType)(decimal)0.0;
                    }
                    // Zero carries no sign numerically, so the sign lives in the mask. If the
                    // shown text starts with the minus, assigning the negated zero replaces the
                    // hand-built provider with one generated for the value, unless the mask is
                    // locked. Otherwise a provider is created whose mask is the current mask with
                    // a literal '-' in front, and it is filled with the zero.
                    if (IsZero(DataValue))
                    {
                        // Controlla se c'è un segno negativo
                        if (this.Text.StartsWith(NegativeSimbol))
                        {
                            this.DataValue = Negate(this.DataValue);
                            RaiseNotifiyPropertyChanged("Text");
                            // The cursor moves back one place to make up for the removed sign,
                            // staying at 0 when it is already there.
                            var e = new FormatTextHandlerArgs((selectionStart == 0) ? 0 : (selectionStart - 1), charCode, mTextProvider.ToDisplayString(), true);
                            this.OnFormatText(e);
                        }
                        else
                        {
                            // Si rende il numero negativo
                            MaskedTextProvider newTP = new MaskedTextProvider($"-{GetEditMask()}", mCultureInfo, AllowPromptAsInput, PromptChar, PasswordChar, RestrictToAscii);
                            newTP.ResetOnPrompt = mTextProvider.ResetOnPrompt;
                            newTP.Set(ValueToString(DataValue));
                            mTextProvider = newTP;
                            RaiseNotifiyPropertyChanged("Text");
                            var e = new FormatTextHandlerArgs(selectionStart + 1, charCode, mTextProvider.ToDisplayString(), true);
                            OnFormatText(e);
                        }
                    }
                    else
                    {
                        // A non-zero value is negated through DataValue, and the cursor follows
                        // the sign change. Inside the number it moves right when a sign appears
                        // and left when one vanishes, so '12,50' with the cursor at 2 becomes
                        // '-12,50' with the cursor at 3, still before the separator. At either end
                        // it only moves right, and only when the value became negative.
                        this.DataValue = Negate(this.DataValue);
                        RaiseNotifiyPropertyChanged("Text");
                        // Posizione necessaria in caso di "-0,123" se attivato su 0 si otterrà "-0,123" piuttosto che "0,123" (mentre va bene per i numeri compresi tra 9.9 e -9.9 
                        // Per tali valori compresi si fa la indexoffier dalla mask (-102,001, 102,001, 102 001, 102001)
                        if (selectionStart != 0 && selectionStart != actualValue.Length)
                        {
                            if (IsNegative(this.DataValue))
                            {
                                // se interno del numero si incrementa la posizione.
                                selectionStart++;
                            }
                            else
                            {
                                selectionStart--;
                            }
                        }
                        // Se inizia con il segno negativo
                        else if (IsNegative(DataValue))
                        {
                            selectionStart++;
                        }
                        var e = new FormatTextHandlerArgs(selectionStart, charCode, this.mTextProvider.ToDisplayString(), true);
                        this.OnFormatText(e);
                    }
                    return;
                }
                // Simbolo separatore decimal (solo se Numberofdecimaldigits > 0) oppure thousandSeparator
                else if (charCode.ToString() == ThousandSeparator || charCode.ToString() == DecimalSeparator)
                {
                    // Se Numberofdecimaldigit =0 allora non c'è ne virgola ne punto
                    // Messaggio di campo non modificabile
                    if (this.NumberOfDecimalDigits == 0)
                    {
                        var e = new FormatTextHandlerArgs(selectionStart, charCode, actualValue, false);
                        e.Message = new TextItem("Carattere '{0}' non consentito", -1, new string[] { charCode.ToString() });
                        e.ErrorType = eErrorType.Error;
                        this.OnFormatText(e);
                    }
                    else if (selectionStart < Text.Length)
                    {
                        // A separator typed at or past the end of Text produces no event. One
                        // typed onto either separator simply steps over it.
                        if ((Text[selectionStart].ToString() == ThousandSeparator) || (Text[selectionStart].ToString() == DecimalSeparator))
                        {
                            var e = new FormatTextHandlerArgs(selectionStart + 1, charCode, actualValue, true);
                            this.OnFormatText(e);
                        }
                        else
                        {
                            // Se è tra 1 e -1 (quindi numero negativo o positivo inferiore all unità)
                            if ((LessThan(DataValue, decimal.One)) && (GreatThan(DataValue, decimal.MinusOne)))
                            {
                                // Se viene inserito il decimalSeparator saltare sempre alla posizioni decimale
                                // Se viene inserito thousandSeparator (non necessario) il cursore viene spostato sempre alla posizioni decimale oppure dopo il valore minimo
                                if ((charCode.ToString() == ThousandSeparator) || (charCode.ToString() == DecimalSeparator))
                                {
                                    // For a value between -1 and 1, a separator typed over the
                                    // whole selection, or at or before the first edit position,
                                    // jumps to the first fraction position. Every other case is
                                    // rejected.
                                    if ((selectionLength == actualValue.Length)
                                        || (selectionStart <= mTextProvider.FindEditPositionFrom(0, true)))
                                    {
                                        selectionStart = mTextProvider.ToDisplayString().IndexOf(DecimalSeparator) + 1;
                                        var e1 = new FormatTextHandlerArgs(selectionStart, charCode, actualValue, true);
                                        this.OnFormatText(e1);
                                        return;
                                    }
                                }
                            }
                            var e = new FormatTextHandlerArgs(selectionStart, charCode, actualValue, false);
                            e.Message = new TextItem("Carattere '{0}' non valido", -1, new string[] { charCode.ToString() });
                            e.ErrorType = eErrorType.Error;
                            this.OnFormatText(e);
                        }
                    }
                }
            }
            else
            {
                var e = new FormatTextHandlerArgs(selectionStart, charCode, actualValue, false);
                e.Message = new TextItem("Carattere '{0}' non valido", -1, new string[] { charCode.ToString() });
                e.ErrorType = eErrorType.Error;
                this.OnFormatText(e);
            }
        }

        public override void Validate(string value, Action<bool> callback)
        {
            // Null or empty text fails without any event or change. Otherwise CheckValue parses
            // and bound-checks, raising the error event itself on failure. The value is assigned
            // only when IsEqual finds it different, which avoids a provider rebuild and a
            // notification. The callback runs synchronously before returning.
            if (value == null)
            {
                callback(false);
                return;
            }
            if (value.Length == 0)
            {
                callback(false);
                return;
            }

            ValueType checkValue;
            bool result = CheckValue(value, out checkValue);
            if (result && !IsEqual(checkValue))
            {
                DataValue = checkValue;
            }
            callback(result);
        }

        protected override string FormatValue(string value)
        {
            // Parses the text, then formats it with ValueToString when a culture is set, or with
            // plain ToString otherwise. Any fraction longer than NumberOfDecimalDigits is cut, not
            // rounded: '12,3456' with two digits gives '12,34'. Null or empty text gives an empty
            // string.
            if ((value != null) && (value != string.Empty))
            {
                //Vedere se si crea un problema quando ParseValue fallisce, in quanto, non mi modifica il dataValue, potrei ritornare un dato diverso !!!
                ValueType valueToParse;
                ParseValue(value, out valueToParse);
                string actualString = string.Empty;
                //Aggiunta gestione culture
                if (base.mCultureInfo != null)
                {
                    actualString = ValueToString(valueToParse);
                }
                else
                {
                    actualString = valueToParse.ToString();
                }
                //Gestione del numero di decimali
                if (actualString.IndexOf(DecimalSeparator) != -1)
                {
                    // Convert.ToChar needs a one-character separator and throws for a longer one.
                    string[] DecFromInt = actualString.Split(Convert.ToChar(DecimalSeparator));
                    if (DecFromInt[1].Length > this.NumberOfDecimalDigits)
                    {
                        actualString = DecFromInt[0] + DecimalSeparator + DecFromInt[1].Substring(0, this.NumberOfDecimalDigits);
                    }
                }
                return actualString;
            }
            else
            {
                return string.Empty;
            }
        }
        /// <summary>
        /// The default parse reads a decimal with mStyle and mCultureInfo, which allow a leading
        /// sign, thousand separators and a decimal point, but no whitespace, trailing sign or
        /// currency symbol. With the default separators, '-1.234,50' yields -1234.50, while '5-'
        /// and '€ 5' fail. A failure still outputs a boxed decimal.MinValue, so callers must go by
        /// the returned flag.
        /// </summary>
        protected virtual bool ParseValue(string value, out ValueType outValue)
        {
            decimal newValue = decimal.MinValue;
            if (decimal.TryParse(value, mStyle, mCultureInfo, out newValue))
            {
                outValue = newValue;
                return true;
            }
            else
            {
                outValue = (ValueType)decimal.MinValue;
                return false;
            }
        }

        public virtual bool CheckValue(string value, out ValueType outValue)
        {
            ValueType parseValue = null;
            bool result = false;

            TextItem errorMess = null;
            // Parses, then checks bounds; outValue is null on any failure. A failure raises an
            // error event at position 0 whose text is EditMask, and reading it regenerates the
            // mask. The message is the bounds message when CheckBounds gave one, or else a generic
            // one quoting the input.
            if (ParseValue(value, out parseValue))
            {
                result = CheckBounds(parseValue, out errorMess);
                if (result)
                {
                    outValue = parseValue;
                }
                else
                {
                    outValue = null;
                }
            }
            else
            {
                result = false;
                outValue = null;
            }

            //Caso in cui il check avviene solo quando si perde il focus o si esce, cioè è il caso ce il check va eseguito SOLO sul testo
            if (!result)
            {
                var e = new FormatTextHandlerArgs(0, ' ', EditMask, false);
                e.ErrorType = eErrorType.Error;
                if (errorMess == null)
                {
                    e.Message = new TextItem("<{0}> non è un valore consentito", -1, new string[] { value });
                }
                else
                {
                    e.Message = errorMess;
                }
                OnFormatText(e);
            }
            return result;
        }

        protected MaskedTextProvider BuildProvider(ValueType testValue)
        {
            // New providers inherit ResetOnPrompt from the current one, defaulting to true when
            // none exists yet. Their mask comes from GenerateMask, so while locked they use
            // mLastMask whatever testValue is.
            bool resetOnPrompt = false;
            if (mTextProvider != null)
            {
                resetOnPrompt = mTextProvider.ResetOnPrompt;
            }
            else
            {
                resetOnPrompt = true;
            }

            return new MaskedTextProvider(GenerateMask(testValue), mCultureInfo, AllowPromptAsInput, PromptChar, PasswordChar, RestrictToAscii)
            {
                ResetOnPrompt = resetOnPrompt
            };
        }

        protected override void Init()
        {
            // Aggiunge format info di default
            if (this.FormatInfo == null)
            {
                this.FormatInfo = new FormatInfo { DecimalNumber = 2, NumberDecimalSeparator = ",",
                                NumberGroupSeparator = ".", Symbol = "€"};
            }
            UpdateCultureInfoFromFormatInfo();

            SetNumberStyle();

            SetNumberOfDigit();

            GenerateMask();

            RebuildProvider();

            // This passes the same boxed object, so the provider is verified and rebuilt for the
            // current value without a change notification.
            DataValue = mActualValue;
        }

        protected void UpdateCultureInfoFromFormatInfo()
        {

            // Starts from the it-IT culture and overwrites its number settings from FormatInfo, so
            // anything not set here, such as the percent symbol or the number negative pattern,
            // keeps its it-IT value. A CultureInfo created with the constructor is writable, which
            // these assignments need. The currency patterns must lie in the ranges
            // NumberFormatInfo accepts, or the setter throws ArgumentOutOfRangeException.
            CultureInfo customCultureInfo = new CultureInfo("it-IT");
            customCultureInfo.NumberFormat.NumberDecimalSeparator = DecimalSeparator;
            customCultureInfo.NumberFormat.NumberGroupSeparator = ThousandSeparator;
            customCultureInfo.NumberFormat.NegativeSign = NegativeSimbol;
            customCultureInfo.NumberFormat.NumberDecimalDigits = NumberOfDecimalDigits;
            customCultureInfo.NumberFormat.CurrencyDecimalDigits = NumberOfDecimalDigits;
            customCultureInfo.NumberFormat.CurrencyDecimalSeparator = DecimalSeparator;
            customCultureInfo.NumberFormat.CurrencyGroupSeparator = ThousandSeparator;
            customCultureInfo.NumberFormat.CurrencySymbol = CurrencySimbol; 
            customCultureInfo.NumberFormat.CurrencyNegativePattern = (int)this.FormatInfo.NegativePattern;
            customCultureInfo.NumberFormat.CurrencyPositivePattern = (int)this.FormatInfo.PositivePattern;
            customCultureInfo.NumberFormat.PercentDecimalDigits = NumberOfDecimalDigits;
            customCultureInfo.NumberFormat.PercentDecimalSeparator = DecimalSeparator;
            customCultureInfo.NumberFormat.PercentGroupSeparator = ThousandSeparator;
            mCultureInfo = customCultureInfo;
        }

        protected virtual void SetNumberStyle()
        {
            // The first flag is assigned and the others are OR-ed in. With a decimal separator the
            // style is rebuilt from scratch; with an empty one, the flags already in mStyle remain
            // and the others are added. Because NegativeSimbol is fixed at '-', AllowLeadingSign
            // is always added.
            if (this.DecimalSeparator.Length > 0)
            {
                mStyle = NumberStyles.AllowDecimalPoint;
            }
            if (this.ThousandSeparator.Length > 0)
            {
                mStyle |= NumberStyles.AllowThousands;
            }
            if (this.NegativeSimbol.Length > 0)
            {
                mStyle |= NumberStyles.AllowLeadingSign;
            }
        }

        private void SetNumberOfDigit()
        {
            // Counts the digits of the wider bound, ignoring sign, separators and a currency
            // symbol followed by a space. If the bounds formatted as '100,00' and '9.999,99', the
            // counts would be 5 and 6, giving 6. These locals shadow the fields of the same name,
            // so the message strings are left alone.
            string minValueString = ValueToString(Abs(mMinValue));
            string maxValueString = ValueToString(Abs(mMaxValue));

            //Togliere le cifre separetor
            minValueString = GetDigits(minValueString, false);
            maxValueString = GetDigits(maxValueString, false);

            //La massima cifra della mask sarà quella con piu cifre tra il minValue e il maxValue
            mNumberOfDigits = minValueString.Length > maxValueString.Length ? minValueString.Length : maxValueString.Length;
        }

        private string GetDigits(string value, bool ignoreNegativeSimbol)
        {
            // Removes the decimal separator, optionally the minus, the thousand separators and the
            // currency symbol when followed by a space, then trims. So '-1.234,50' becomes
            // '-123450' with ignoreNegativeSimbol true and '123450' with it false.
            string result = value;
            //Togliere le cifre separetor
            if (DecimalSeparator.Length > 0)
            {
                result = result.Replace(DecimalSeparator, string.Empty);
            }
            if (!ignoreNegativeSimbol && NegativeSimbol.Length > 0)
            {
                result = result.Replace(NegativeSimbol, string.Empty);
            }
            if (ThousandSeparator.Length > 0)
            {
                result = result.Replace(ThousandSeparator, string.Empty);
            }
            if(CurrencySimbol.Length > 0)
            {
                result = result.Replace($"{CurrencySimbol} ", string.Empty);
            }
            return result.Trim();
        }

        private bool IsNegative(ValueType value)
        {
            bool isNegative = false;
            switch (value.GetType().ToString())
            {
                case "System.Boolean":
                case "System.Decimal":
                case "System.Byte":
                case "System.SByte":
                case "System.Int16":
                case "System.Int32":
                case "System.Int64":
                case "System.UInt16":
                case "System.UInt32":
                case "System.UInt64":
                    isNegative = (Convert.ToDecimal(value) < decimal.Zero) ? true : false;
                    break;
                case "System.Double":
                case "System.Single":
                    isNegative = (Convert.ToDouble(value) < 0) ? true : false;
                    break;
                default:
                    isNegative = false;
                    break;
            }
            return isNegative;
        }

        private ValueType Negate(ValueType value)
        {
            // Returns the value with its sign flipped and its boxed type kept. Bool is toggled,
            // unsigned types come back unchanged, and unlisted types are returned as is. For sbyte
            // and short, the product is computed as int and converted back, so negating their
            // MinValue throws OverflowException. Int and long multiply unchecked by default, so
            // their MinValue comes back unchanged.
            ValueType convertedValue = value;
            switch (value.GetType().ToString())
            {
                case "System.Boolean":
                    convertedValue = !(bool) value;
                    break;
                case "System.UInt16":
                case "System.UInt32":
                case "System.UInt64":
                case "System.Byte":
                    convertedValue = value;
                    break;
                case "System.SByte":
                    convertedValue = Convert.ToSByte((sbyte) value*-1);
                    break;
                case "System.Int16":
                    convertedValue = Convert.ToInt16((short) value*-1);
                    break;
                case "System.Int32":
                    convertedValue = (int) value*-1;
                    break;
                case "System.Int64":
                    convertedValue = Convert.ToInt64((long) value*-1);
                    break;
                case "System.Decimal":
                    convertedValue = Decimal.Negate(Convert.ToDecimal(value));
                    break;
                case "System.Single":
                    convertedValue = (float)Convert.ToSingle(Convert.ToSingle(value) * -1);
                    break;
                case "System.Double":
                    convertedValue = Convert.ToDouble(Convert.ToDouble(value)*-1);
                    break;
            }
            return convertedValue;
        }


        private ValueType Abs(ValueType value)
        {
            // Integral, bool and decimal inputs come back as a boxed decimal, and float or double
            // as a boxed double, so the result's type can differ from the input's: an int 5
            // returns decimal 5. Other types are returned unchanged.
            ValueType result = value;
            switch (value.GetType().ToString())
            {
                case "System.Boolean":
                case "System.Decimal":
                case "System.Byte":
                case "System.SByte":
                case "System.Int16":
                case "System.Int32":
                case "System.Int64":
                case "System.UInt16":
                case "System.UInt32":
                case "System.UInt64":
                    result = Math.Abs(Convert.ToDecimal(value));
                    break;
                case "System.Double":
                case "System.Single":
                    result = Math.Abs(Convert.ToDouble(value));
                    break;
            }
            return result;
        }


        protected virtual bool GreatThan(ValueType v1, ValueType v2)
        {
            // Both operands are converted to double, so decimals that differ beyond double
            // precision may compare equal. A type without a double conversion, such as DateTime,
            // throws InvalidCastException.
            double n2 = 0;
            double n1 = Convert.ToDouble(v1);
            n2 = Convert.ToDouble(v2);
            return n1 > n2;
        }

        protected virtual bool LessThan(ValueType v1, ValueType v2)
        {
            // Same double conversion as GreatThan.
            double n2 = 0;
            double n1 = Convert.ToDouble(v1);
            n2 = Convert.ToDouble(v2);
            return n1 < n2;
        }

        protected bool IsDecimal(ValueType value)
        {
            // True for the types that Convert.ToDecimal takes exactly here, with bool counting as
            // 0 or 1. Float and double give false, so IsZero compares them as doubles.
            bool isCastableToDecimal = false;
            switch (value.GetType().ToString())
            {
                case "System.Boolean":
                case "System.Decimal":
                case "System.Byte":
                case "System.SByte":
                case "System.Int16":
                case "System.Int32":
                case "System.Int64":
                case "System.UInt16":
                case "System.UInt32":
                case "System.UInt64":
                    isCastableToDecimal = true;
                    break;
                default:
                    isCastableToDecimal = false;
                    break;
            }
            return isCastableToDecimal;
        }


        protected virtual bool IsZero(ValueType value)
        {
            // The comparison is chosen by IsDecimal; negative zero counts as zero in both paths.
            if (IsDecimal(value))
            {
                return Convert.ToDecimal(value) == 0.0M;
            }
            else
            {
                return Convert.ToDouble(value) == 0.0;
            }
        }

        protected virtual string ValueToString(ValueType value)
        {
            // Masks, bound texts and digit counts all come from this method, so overriding it
            // changes all of them together.
            return value.ToFormattedString(this.FormatInfo);
        }

        protected virtual bool CheckBounds(ValueType value, out TextItem errorMessage)
        {
            errorMessage = null;
            // The message texts are refreshed on every call so they follow the current bounds and
            // type. Bounds are inclusive. A non-zero value out of range gets one message naming
            // both bounds, for example 20 with bounds 1 and 10. Zero gets a message naming only
            // the bound it breaks, so 0 with bounds 1 and 10 is reported as below the minimum.
            minValueString = SetMinValueString(mMinValue);
            maxValueString = SetMaxValueString(mMaxValue);
            if (!IsZero(value))
            {
                if (LessThan(value, MinValue) || GreatThan(value, MaxValue))
                {
                    errorMessage = new TextItem("{0} non è un valore consentito, i valori accettati sono tra {1} e {2}", -1, new string[] { ValueToString(value), minValueString, maxValueString });
                    return false;
                }
            }
            else
            {
                if (LessThan(value, MinValue))
                {
                    errorMessage = new TextItem("{0} è minore del minimo valore consentito ({1})", -1,
                        new string[] { ValueToString(value), minValueString });
                    return false;
                }
                if (GreatThan(value, MaxValue))
                {
                    errorMessage = new TextItem("{0} è maggiore del massimo valore consentito ({1})", -1,
                        new string[] { ValueToString(value), maxValueString });
                    return false;
                }
            }
            //Viene eseguito il check tra minValue e MaxValue
            return true;
        }

        public virtual bool IsEqual(ValueType v)
        {
            bool result = false;
            // Compares with DataValue by v's runtime type name. Only short, int, long, decimal,
            // float and double are handled; any other type, such as byte or uint, always counts as
            // unequal. The integer case converts DataValue with Convert.ToInt64, which rounds, so
            // an int 2 equals a DataValue of decimal 2.4.
            switch (v.GetType().Name.ToLower())
            {
                case "int16":
                case "int32":
                case "int64":
                    result = (Convert.ToInt64(v) == Convert.ToInt64(DataValue));
                    break;
                case "decimal":
                    result = (Convert.ToDecimal(v) == Convert.ToDecimal(DataValue));
                    break;
                case "single":
                case "double":
                    result = (Convert.ToDouble(v) == Convert.ToDouble(DataValue));
                    break;
            }
            return result;
        }

        public bool IsEqual(ValueType v1, ValueType v2)
        {
            bool result = false;
            // Same dispatch, on v1's type, with v2 in place of DataValue.
            switch (v1.GetType().Name.ToLower())
            {
                case "int16":
                case "int32":
                case "int64":
                    result = (Convert.ToInt64(v1) == Convert.ToInt64(v2));
                    break;
                case "decimal":
                    result = (Convert.ToDecimal(v1) == Convert.ToDecimal(v2));
                    break;
                case "single":
                case "double":
                    result = (Convert.ToDouble(v1) == Convert.ToDouble(v2));
                    break;
            }
            return result;
        }

        #region Property

        /// <summary>
        /// Assigned by SetFormatInfo, which also subscribes to it, or by Init with a default when
        /// it is null.
        /// </summary>
        public FormatInfo FormatInfo { get; protected set; }

        #endregion

        #region Format Info Handling

        public void SetFormatInfo(FormatInfo format)
        {
            // Toglie l'event sul vecchio format info
            if (FormatInfo != null)
            {
                // The PropertyChanged subscription moves from the old FormatInfo to the new one
                // before Init re-derives everything, so only the current object can trigger
                // re-initialisation. Passing null leaves no subscription, and Init then installs
                // an unsubscribed default.
                FormatInfo.PropertyChanged -= mFormatInfo_PropertyChanged;
            }

            FormatInfo = format;

            //Si registra all'evento del PropertyChanged
            if (format != null)
            {
                FormatInfo.PropertyChanged += mFormatInfo_PropertyChanged;
            }

            Init();
            RaiseNotifiyPropertyChanged("Text");
        }

        private void mFormatInfo_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Any property change on the FormatInfo re-runs the whole Init and raises a Text
            // change notification.
            Init();
            RaiseNotifiyPropertyChanged("Text");
        }

        #endregion

        protected override void Dispose()
        {
            base.Dispose();
            // After the base disposal, the handler is detached, so the FormatInfo no longer holds
            // a reference to this behaviour through it.
            if (FormatInfo != null)
            {
                FormatInfo.PropertyChanged -= mFormatInfo_PropertyChanged;
            }
            FormatInfo = null;
        }
    }
}
