using System;

namespace Pellarex.EstroAF
{
    /// <summary>
    /// Marks a text property holding one or more e-mail addresses separated by ';'. The entity
    /// check reports the first address that is not well formed.
    /// </summary>
    public class EMailFormatAttribute : Attribute
    {
        public EMailFormatAttribute()
        {
        }
    }
}
