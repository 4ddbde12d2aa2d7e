/*
 * Declares one conversion from an XDocument to another XDocument.
 */
using System;
using System.Xml.Linq;

namespace Pellarex.EstroAF
{
    public interface IXMLDAL
    {
        XDocument Convert(XDocument xmlDoc);
    }
}
