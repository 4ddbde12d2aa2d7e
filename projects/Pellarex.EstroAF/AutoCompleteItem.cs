/*
 * Serializable row holding five values, two strings and three objects, plus a display flag; it has
 * no logic, and the class and the flag are hidden from IntelliSense.
 */
using System.ComponentModel;
using System.Runtime.Serialization;

namespace Pellarex.EstroAF
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    [DataContract]
    public class AutoCompleteItem
    {
        [DataMember]
        public string FirstValue { get; set; }

        [DataMember]
        public string SecondValue { get; set; }

        [DataMember]
        public object ThirdValue { get; set; }

        [DataMember]
        public object FourthValue { get; set; }

        [DataMember]
        public object FifthValue { get; set; }

        [DataMember]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool ShowAdditionalText { get;set; }
    }
}
