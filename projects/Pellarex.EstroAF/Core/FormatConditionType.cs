/*
 * Lists the kinds of format condition, numbered from 0 in declaration order.
 */
using Pellarex.EstroAF;

namespace Pellarex.EstroAF.Core
{
    public enum FormatConditionType
    {
        GraphicFormat,
        GraphicFormatWithCondition,
        DecimalFormatWithCondition,
        GraphicRange
    }
}
