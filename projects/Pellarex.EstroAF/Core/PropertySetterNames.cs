/*
 * Enumerates Background, Foreground and Font as setter names, numbered 0 to 2 in declaration
 * order.
 */
using System.Windows;
using System.Xml.XPath;
using System.Xml.Serialization;
using Pellarex.EstroAF.Core;
using System.Windows.Markup;

namespace Pellarex.EstroAF.Core
{
    #region Enums

    public enum PropertySetterNames
    {
        Background,
        Foreground,
        Font,
    }
    #endregion
}
