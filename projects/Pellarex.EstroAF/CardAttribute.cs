/*
 * Says what may be done to a card: nothing, modify only, or modify and delete.
 */
namespace Pellarex.EstroAF
{
    public enum CardAttribute
    {
        None = 0,
        OnlyModify = 1,
        ModifyDelete = 2,
    }
}
