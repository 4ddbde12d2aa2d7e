/*
 * Update frequency choices, numbered 0 to 4 on an explicit int base.
 */
namespace Pellarex.EstroAF
{
    public enum FrequencyUpdateType : int
    {
        Giornaliero = 0,
        Settimanale = 1,
        Bisettimanale = 2,
        Mensile = 3,
        Trimestrale = 4
    }
}
