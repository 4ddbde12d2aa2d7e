/*
 * Kinds of EDI definition: plain, override or SQL-based.
 */
namespace Pellarex.EstroAF.Core
{
    public enum EDIType
    {
        EDI,
        EDIOverride,
        EDISql
    }
}
