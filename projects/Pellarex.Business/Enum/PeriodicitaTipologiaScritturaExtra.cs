namespace Pellarex.Enum
{
    /// <summary>
    /// Kind of periodicity of the extra-accounting entries: not recurring, or taken from the
    /// parameter. No number is implied by the code, so the members follow the order first met.
    /// </summary>
    public enum PeriodicitaTipologiaScritturaExtra
    {
        NonRicorrente = 0,

        DalParametro = 1,
    }
}
