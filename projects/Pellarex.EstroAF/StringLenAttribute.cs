using System;

namespace Pellarex.EstroAF
{
    /// <summary>
    /// Maximum number of characters a text property takes, as the column it maps to. Editors
    /// and the entity helpers read Len; 0 or less means no limit.
    /// </summary>
    public class StringLenAttribute : Attribute
    {
        public StringLenAttribute(int len)
        {
            Len = len;
        }

        public int Len { get; set; }
    }
}
