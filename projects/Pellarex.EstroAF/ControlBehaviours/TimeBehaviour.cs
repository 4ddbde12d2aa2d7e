/*
 * Handles time entry as a locked, fixed-mask numeric field. The mask is hh:mm, hh:mm:ss or
 * hhh:mm:ss depending on TimeInputFormat, and ConvertHelper converts between that text and the
 * integer DataValue. Keys edit the provider in place, separators are skipped rather than stored,
 * and each accepted edit is parsed and written to DataValue before an OnFormatText event moves the
 * caret. Deleting writes zeros back and shifts the hour part one digit to the right. The upper
 * bound is computed once for all instances from 999:59:59.
 */
using System;
using System.Linq;
using Pellarex.EstroAF.Core;
using System.ComponentModel;

namespace Pellarex.EstroAF.ControlBehaviours
{
    public class TimeBehaviour : NumericBehaviour
    {
        private int mMaxTimeValueAllowed;
        private TimeInputFormat mTimeInputFormat = TimeInputFormat.HourMinute;
        /// <summary>
        /// Shared by every instance; set once by the static constructor.
        /// </summary>
        private static int mAbsoluteMaxValue;


        public TimeBehaviour()
            : base()
        {
            // A locked mask keeps the generated time mask from being resized the way TextBehaviour
            // does for free-form input.
            mMaskLocked = true;
            mMaxTimeValueAllowed = AbsoluteMaxValue;
            mMaxValue = mMaxTimeValueAllowed;
            mMinValue = 0;
        }

        public int MaxTimeValueAllowed
        {
            get { return mMaxTimeValueAllowed; }
        }

        /// <summary> 
        /// Garantisce il corretto limite supeiore del timer 
        /// </summary> 
        public int MaxValue
        {
            // These properties hide the base members and expose them as int through
            // Convert.ToInt32.
            get { return Convert.ToInt32(base.MaxValue); }
            set { base.MaxValue = value; }
        }

        /// <summary> 
        /// Garantisca il corretto limite inferiore del timer 
        /// </summary> 
        public int MinValue
        {
            get { return Convert.ToInt32(base.MinValue); }
            set { base.MinValue = value; }
        }

        /// <summary> 
        /// Recupera il valore 
        /// </summary> 
        public int DataValue
        {
            get { return Convert.ToInt32(base.DataValue); }
            set { base.DataValue = value; }
        }

        /// <summary> 
        /// Recupera o imposta il formato di visualizzazione del controllo 
        /// </summary> 
        public TimeInputFormat TimeInputFormat
        {
            get { return mTimeInputFormat; }
            set
            {
                // Rebuilds the provider for the new format and reloads the current DataValue only
                // if its text fits the new mask. It then resets the upper bound to the absolute
                // maximum.
                if (mTimeInputFormat != value)
                {
                    mTimeInputFormat = value;
                    RebuildProvider();
                    var oldValue = ValueToString(DataValue);
                    if (mTextProvider.VerifyString(oldValue))
                        mTextProvider.Set(oldValue);
                    RaiseNotifiyPropertyChanged("Text");

                    mMaxTimeValueAllowed = TimeBehaviour.AbsoluteMaxValue;
                    mMaxValue = mMaxTimeValueAllowed;
                }
            }
        }


        /// <summary> 
        /// Recupera il valore massimo che può assumere la variabile di timer 
        /// </summary> 
        public static int AbsoluteMaxValue
        {
            get { return mAbsoluteMaxValue; }
        }

        /// <summary>
        /// 999 h + 59 min + 59 s from DBHelper.NullDateValue gives 999·3600 + 59·60 + 59 =
        /// 3,599,999 seconds.
        /// </summary>
        static TimeBehaviour()
        {
            var max = DBHelper.NullDateValue;
            max = max.AddHours(999);
            max = max.AddMinutes(59);
            mAbsoluteMaxValue =
                Convert.ToInt32((max.AddSeconds(59) - DBHelper.NullDateValue).TotalSeconds);
        }

        /// <summary>
        /// Escaped colons are literals and each '0' slot requires a digit, so ProcessingTime allows
        /// three hour digits.
        /// </summary>
        protected override string GenerateMask(ValueType testValue)
        {
            switch (TimeInputFormat)
            {
                case TimeInputFormat.ProcessingTime:
                    return @"000\:00\:00";
                case TimeInputFormat.HourMinuteSecond:
                    return @"00\:00\:00";
                default:
                    return @"00\:00";
            }
        }

        protected override bool ParseValue(string value, out ValueType outValue)
        {
            int time;
            // Parsing is delegated to ConvertHelper for the current format; on failure outValue
            // still receives whatever time it produced.
            bool success = ConvertHelper.TryParseValue(TimeInputFormat, value, out time);
            outValue = time;
            return success;
        }

        protected override string ValueToString(ValueType value)
        {
            decimal sub = Convert.ToDecimal(value);
            // Values outside 0 to mMaxTimeValueAllowed are shown as the zero time; e.g. -5 or
            // 3,600,000 both render as zero.
            if (sub >= 0 && sub <= mMaxTimeValueAllowed)
            {
                return ConvertHelper.ToString(Convert.ToInt32(value), TimeInputFormat);
            }
            else
            {
                return ConvertHelper.ToString(0, TimeInputFormat);
            }
        }

        public override void ReactToSpecialKey(SpecialKey key, int selectionStart, int selectionLength, string actualText)
        {
            switch (key)
            {
                // BACKSPACE and DEL share one path; neither removes characters, they write zeros
                // instead.
                case SpecialKey.BACKSPACE:
                case SpecialKey.DEL:
                    {
                        var hint = MaskedTextResultHint.NoEffect;
                        var position = selectionStart;
                        // Eliminando il carattere corrente rimetto uno zero all'interno del provider?
                        if (selectionLength != 0)
                        {
                            ResetTextProviderContent(selectionStart, selectionLength);
                        }
                        else
                        {
                            mTextProvider.Replace("0", selectionStart);
                        }

                        // The index of the first literal is the width of the hour part: 2 for hh
                        // formats, 3 for ProcessingTime.
                        var totalLength = mTextProvider.FindNonEditPositionFrom(0, true);
                        // Inside the hour part of a non-blank time, the hours are shifted right by
                        // one digit. Caret 1 on '12:30' first gives '10:30'; 10 / 10 = 1, padded
                        // to 'x1', so position 0 becomes '0' and the text becomes '01:30'.
                        if (selectionStart < totalLength && !(mTextProvider.ToString().Replace(":", "").Trim().Length == 0))
                        {
                            var result = (int.Parse(mTextProvider.ToDisplayString().Split(':')[0]) / 10);
                            var fixedLenght = this.TimeInputFormat == TimeInputFormat.ProcessingTime ? 3 : 2;
                            var resultText = result.ToString().PadLeft(fixedLenght, 'x');
                            for (var i = 0; i < resultText.Length; i++)
                            {
                                if (resultText[i] == 'x')
                                {
                                    mTextProvider.ResetOnPrompt = true;
                                    mTextProvider.Replace('0', i);
                                    mTextProvider.ResetOnPrompt = false;
                                }
                                else
                                {
                                    if (mTextProvider.VerifyChar(resultText[i], i, out hint))
                                    {
                                        mTextProvider.Replace(resultText[i], i);
                                        position = i + 1;
                                    }
                                    else
                                    {
                                        // A digit the mask refuses stops the shift and reports
                                        // failure without touching DataValue.
                                        FormatTextHandlerArgs formatMessage =
                                            new FormatTextHandlerArgs(position, ' ', mTextProvider.ToDisplayString(), false);
                                        OnFormatText(formatMessage);
                                        return;
                                    }
                                }
                            }

                        }
                        // DataValue changes only when the resulting display text parses, but the
                        // format event is sent either way.
                        ValueType sub = 0;
                        if (ParseValue(mTextProvider.ToDisplayString(), out sub))
                        {
                            DataValue = Convert.ToInt32(sub);
                        }
                        FormatTextHandlerArgs calculatedResult =
                            new FormatTextHandlerArgs(position, ' ', mTextProvider.ToDisplayString(), true);
                        OnFormatText(calculatedResult);
                    }
                    break;
            }
        }

        public override void ReactToKey(char charCode, int selectionStart, int selectionLength, string actualValue)
        {
            // Only digits and the separators ':', '.' and ' ' are handled; anything else raises an
            // error event quoting the character.
            if (Char.IsDigit(charCode) || charCode == ':' || charCode == '.' || charCode == ' ')
            {
                MaskedTextResultHint hint = MaskedTextResultHint.NoEffect;
                var position = selectionStart;
                // With the caret at or past the end there is nothing to overwrite, so only an
                // accepted event is sent.
                if (selectionStart >= mTextProvider.ToDisplayString().Length)
                {
                    var formatMessage =
                        new FormatTextHandlerArgs(selectionStart, charCode, mTextProvider.ToDisplayString(), true);
                    OnFormatText(formatMessage);
                    return;
                }

                // On a literal position the caret jumps to the next edit position. On an edit
                // position a separator is dropped without any event.
                if (charCode == ':' || charCode == '.' || charCode == ' ')
                {
                    // per i separatori di orario in timebehaviour faccio in modo che non vengano mai inseriti
                    if (!mTextProvider.IsEditPosition(selectionStart))
                    {
                        // forzo a saltare tutti i caratteri di separazione
                        position = mTextProvider.FindEditPositionFrom(selectionStart + 1, true);
                        var formatMessage =
                            new FormatTextHandlerArgs(position, charCode, mTextProvider.ToDisplayString(), true);
                        OnFormatText(formatMessage);
                    }
                    return;
                }

                if (selectionLength > 0)
                {
                    ResetTextProviderContent(selectionStart, selectionLength);
                }

                var totalLength = mTextProvider.FindNonEditPositionFrom(0, true);
                // appendHour marks when the caret should advance after a successful write: caret
                // on the last hour digit, caret past the first literal, or caret 0 when the first
                // hour digit is '0' and the second is not.
                bool appendHour =
                    (selectionStart == totalLength - 1 ||
                    selectionStart > totalLength ||
                    (selectionStart == 0 && mTextProvider.ToDisplayString()[0] == '0'
                    && !(mTextProvider.ToDisplayString()[1] == '0')));
                if (selectionStart <= totalLength || selectionLength == actualValue.Length)
                {
                    // A leading '0' typed at caret 0 only moves the caret to 1. When the hours
                    // read all zeros, the write target comes from a backward search for an
                    // unassigned edit position starting at the first literal, and the caret goes
                    // to that literal.
                    if (charCode == '0' && selectionStart == 0
                        && selectionLength == 0)
                    {
                        position = 1;
                    }
                    else
                    {
                        var val = mTextProvider.ToDisplayString();
                        if (val.StartsWith("00:") || val.StartsWith("000:"))
                        {
                            selectionStart = mTextProvider.FindUnassignedEditPositionFrom(totalLength, false);
                            position = totalLength;
                        }
                    }
                }
                // A target on a colon moves one place right when the first hour digit is not '0';
                // all three formats do the same.
                if (mTextProvider[selectionStart] == ':' && selectionStart <= totalLength)
                {
                    switch (this.TimeInputFormat)
                    {
                        case TimeInputFormat.HourMinuteSecond:
                            if (mTextProvider[0] != '0')
                            {
                                selectionStart = Math.Min(selectionStart + 1, mTextProvider.ToDisplayString().Length);
                                position = selectionStart + 1;
                            }
                            break;
                        case TimeInputFormat.ProcessingTime:
                            if (mTextProvider[0] != '0')
                            {
                                selectionStart = Math.Min(selectionStart + 1, mTextProvider.ToDisplayString().Length);
                                position = selectionStart + 1;
                            }
                            break;
                        case TimeInputFormat.HourMinute:
                            if (mTextProvider[0] != '0')
                            {
                                selectionStart = Math.Min(selectionStart + 1, mTextProvider.ToDisplayString().Length);
                                position = selectionStart + 1;
                            }
                            break;
                    }
                }
                hint = MaskedTextResultHint.Unknown;
                // A copy of the display text with the character in place is parsed first. Only a
                // time that parses is written to the provider and DataValue; otherwise the
                // provider stays untouched and failure is reported at the first literal.
                if (mTextProvider.VerifyChar(charCode, selectionStart, out hint))
                {
                    var result = mTextProvider.ToDisplayString().ToCharArray();
                    result[selectionStart] = charCode;

                    ValueType sub = 0;
                    if (ParseValue(new string(result), out sub))
                    {
                        mTextProvider.Replace(charCode, selectionStart);
                        DataValue = Convert.ToInt32(sub);
                        if (appendHour) position++;
                    }
                    else
                    {
                        var formatMessage =
                            new FormatTextHandlerArgs(totalLength, charCode, mTextProvider.Mask, false);
                        OnFormatText(formatMessage);
                        return;
                    }
                }
                else if (hint == MaskedTextResultHint.NonEditPosition)
                {
                    // On a literal, a segment before the caret with a leading zero is shifted left
                    // and takes the new digit. HourMinuteSecond '02:05:00' with '7' at 5: the
                    // segment '05' becomes '57', giving '02:57:00'.
                    var result = mTextProvider.ToDisplayString();
                    var part = result.Substring(0, selectionStart);
                    var lastPart = part.Split(':').OfType<string>().Last();
                    if (lastPart.StartsWith("0"))
                    {
                        lastPart = lastPart.Substring(1) + charCode;
                        result = result.Substring(0, selectionStart - lastPart.Length) + lastPart + result.Substring(selectionStart);
                    }
                    else if (TimeInputFormat != TimeInputFormat.HourMinute && selectionStart <= mTextProvider.ToDisplayString().LastIndexOf(":"))
                    {
                        // Outside HourMinute and before the last colon, the character instead
                        // overwrites the position just after the literal.
                        selectionStart += 1;
                        result = result.Substring(0, selectionStart) + charCode + result.Substring(selectionStart + 1);
                    }
                    else
                    {
                        // Il caattere da digitare deve essere inserito successvamente
                        var formatMessage =
                            new FormatTextHandlerArgs(totalLength, charCode, mTextProvider.Mask, false);
                        OnFormatText(formatMessage);
                        return;
                    }

                    hint = MaskedTextResultHint.Unknown;
                    // The rebuilt text must pass the mask and parse before it replaces the
                    // provider content and DataValue.
                    if (mTextProvider.VerifyString(result))
                    {
                        ValueType sub = 0;
                        if (ParseValue(result, out sub))
                        {
                            mTextProvider.Set(result);
                            DataValue = Convert.ToInt32(sub);
                            if (appendHour) position = selectionStart + 1;
                        }
                        else
                        {
                            var formatMessage =
                                new FormatTextHandlerArgs(totalLength, charCode, mTextProvider.Mask, false);
                            OnFormatText(formatMessage);
                            return;
                        }
                    }
                }
                // The closing event reports the computed caret with the raw mask and marks the
                // edit as accepted.
                var positionArgs = new FormatTextHandlerArgs(position, charCode, mTextProvider.Mask, true);
                OnFormatText(positionArgs);
            }
            else
            {
                var args = new FormatTextHandlerArgs(selectionStart, charCode, actualValue, false);
                args.Message = new TextItem("Carattere '{0}' non accettato", -1, Convert.ToString(charCode));
                args.ErrorType = eErrorType.Error;
                OnFormatText(args);
            }
        }

        /// <summary>
        /// Writes '0' into each edit position of the range, skipping literals, with ResetOnPrompt
        /// on during the writes and off afterwards.
        /// </summary>
        private void ResetTextProviderContent(int selectionStart, int selectionLength)
        {
            mTextProvider.ResetOnPrompt = true;
            for (int i = 0; i < selectionLength; i++)
            {
                if (mTextProvider.IsEditPosition(i + selectionStart))
                {
                    mTextProvider.Replace("0", i + selectionStart);
                }
            }
            mTextProvider.ResetOnPrompt = false;
        }
    }
}
