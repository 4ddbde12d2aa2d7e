/*
 * Masks input for password entry. The constructor turns the mask on with '*' as the password
 * character. Text returns only a run of that character as long as the underlying text, while
 * DataText exposes the characters actually held by the inherited MaskedTextProvider. Key handling
 * and mask resets come from TextBehaviour; the overrides here only add a DataText change
 * notification after each one.
 */
using System;

namespace Pellarex.EstroAF.ControlBehaviours
{
    public class PasswordBehaviour : TextBehaviour
    {
        public PasswordBehaviour()
        {
            UseMask = true;
            PasswordChar = '*';
        }

        /// <summary>
        /// Hides the inherited DataText. The getter returns the provider's ToString(), not
        /// ToDisplayString(), once any position has been assigned, and an empty string otherwise.
        /// The setter forwards to the base property only when the value differs.
        /// </summary>
        public string DataText
        {
            get
            {
                if (mTextProvider.LastAssignedPosition >= 0)
                {
                    return mTextProvider.ToString();
                }
                else if (mTextProvider.LastAssignedPosition == -1)
                {
                    return string.Empty;
                }
                else 
                {
                    return string.Empty;
                }
            }
            set
            {
                if (base.DataText != value)
                {
                    base.DataText = value;
                }
            }
        }

        public override string Text
        {
            get
            {
                string formattedText = base.Text;
                // Only the length of the base text is kept, so 'abc' with '*' reads back as '***'.
                return string.Empty.PadRight(formattedText.Length, this.mPasswordChar);
            }

            set
            {
                base.Text = value;
            }
        }

        public override void Validate(string value, Action<bool> callback)
        {
            string toValidate = mTextProvider.ToString();
            // Validates the provider's content rather than the passed value. Once validation
            // answers, Text is reassigned from value only if DataText no longer matches what was
            // validated.
            base.Validate(toValidate, (valid) =>
                {
                    if (DataText != toValidate)
                    {
                        Text = value;
                    }
                    callback(valid);
                });
        }


        protected override void ResetMask(int selectionStart, int selectionLenght, string actualText)
        {
            base.ResetMask(selectionStart, selectionLenght, actualText);
            // Deleting or resetting changes the real characters, so DataText is notified in
            // addition to the Text notification raised by the base.
            RaiseNotifiyPropertyChanged("DataText");
        }

        public override void ReactToKey(char charCode, int selectionStart, int selectionLength, string actualValue)
        {
            base.ReactToKey(charCode, selectionStart, selectionLength, actualValue);
            RaiseNotifiyPropertyChanged("DataText");
        }
    }
}
