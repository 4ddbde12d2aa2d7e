/*
 * Attribute with no usage limits carrying one settable Value.
 */
using System;

namespace Pellarex.EstroAF
{
    public class NoTemplateAttribute : Attribute
    {
        public NoTemplateAttribute()
        {
        }

        public object Value { get; set; }
    }
}
