/*
 * Enumerates three column counts whose underlying values are 5, 10 and 15.
 */
using Pellarex.EstroAF.Core;
using System.Data.Common;

namespace Pellarex.EstroAF.Builder
{
    public enum NumberOfColumns
    {
        cinque = 5,
        dieci = 10,
        quindici = 15
    }
}
