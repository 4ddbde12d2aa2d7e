/*
 * Kinds of document tag: manual, lookup, master table or enum.
 */
namespace Pellarex.EstroAF.Core
{
    public enum DMSTagType
    {
        Manual,
        LookUp,
        MasterTable,
        Enum
    }
}
