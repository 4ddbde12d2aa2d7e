/*
 * Declares a memberless attribute that marks code elements without carrying data.
 */
using System;

namespace Pellarex.Enum
{
    public class IgnorePropertyInXML : Attribute
    {
    }
}
