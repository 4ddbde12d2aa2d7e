namespace Pellarex.Enum
{
    /// <summary>
    /// Nature of an account; the SQL of the chart of accounts reads 1 as income statement and 2 as
    /// balance sheet.
    /// </summary>
    public enum NaturaConto
    {
        Economico = 1,

        Patrimoniale = 2,

        Violati = 3,

        OperativoAnalitico = 4,
    }
}
