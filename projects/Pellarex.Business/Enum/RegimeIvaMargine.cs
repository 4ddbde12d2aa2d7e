namespace Pellarex.Enum
{
    /// <summary>
    /// Margin VAT scheme of the year's VAT parameters: No (0), Analitico, or the global scheme that
    /// also flags the VAT numberings.
    /// </summary>
    public enum RegimeIvaMargine
    {
        No = 0,

        Analitico = 1,

        Globale = 2,
    }
}
