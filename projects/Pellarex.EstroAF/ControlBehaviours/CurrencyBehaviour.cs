/*
 * Parses amounts with the currency number style and keeps each keystroke from landing before the
 * first editable position of the mask.
 */
using System.Globalization;

namespace Pellarex.EstroAF.ControlBehaviours
{
    public class CurrencyBehaviour : DecimalBehaviour
    {
        public CurrencyBehaviour() { }

        protected override void SetNumberStyle()
        {
            mStyle = NumberStyles.Currency;
        }

        protected override bool SetKeyStroke(char charCode, string actualValue, int caretPosition, int selectionLength)
        {
            int minPos = mTextProvider.FindEditPositionFrom(0, true);
            if (caretPosition < minPos)
                caretPosition = minPos;
            // A full selection restarts at that position and shrinks by it: with text length 8 and
            // first position 2, the base class gets caret 2 and selection 6.
            if (selectionLength == actualValue.Length)
                return base.SetKeyStroke(charCode, actualValue, minPos, selectionLength - minPos);
            else return base.SetKeyStroke(charCode, actualValue, caretPosition, selectionLength);
        }
    }
}
