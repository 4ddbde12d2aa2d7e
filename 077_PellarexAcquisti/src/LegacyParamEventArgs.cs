using System;

namespace Pellarex.Acquisti
{
    /// <summary>
    /// A condition written as field, operator and value text, handed to the subscribers of a
    /// report's query events.
    /// </summary>
    public class LegacyParamEventArgs : EventArgs
    {
        public LegacyParamEventArgs(string fieldName, string operatorText, string value)
        {
            FieldName = fieldName;
            Operator = operatorText;
            Value = value;
        }

        public string FieldName { get; private set; }

        public string Operator { get; private set; }

        public string Value { get; private set; }
    }
}
