/*
 * Card states with fixed numeric values, from None (0) to SelectTemplate (4).
 */
namespace Pellarex.EstroAF.WPF
{
    public enum CardStatus
    {
        None = 0,

        Insert = 1,

        Modify = 2,

        Invalid = 3,

        SelectTemplate = 4
    }
}
