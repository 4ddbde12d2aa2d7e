using System;

namespace Pellarex.EstroAF
{
    /// <summary>
    /// Marks the property of a modal's result row that the modal hands back as its value. Only
    /// one property of a row type should carry it.
    /// </summary>
    public class ESModaBoundValueAttribute : Attribute
    {
        public ESModaBoundValueAttribute()
        {
        }
    }
}
