/*
 * Frequencies whose numeric values equal the hour count in each name, e.g. H8 = 8.
 */
namespace Pellarex.EstroAF.Core
{
    #region Enums

    public enum SqlCommandFrequency
    {
        H1 = 1,
        H2 = 2,
        H4 = 4,
        H8 = 8,
        H12 = 12,
        H24 = 24,
    }
    #endregion
}
