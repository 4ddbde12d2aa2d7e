namespace Pellarex.Enum
{
    /// <summary>
    /// NonCompilare (0) defers to the category table, as UsaScaglioniCostoTrasporto.Nessuno does; Si
    /// and No are 1 and 2.
    /// </summary>
    public enum AddebitaSpeseTrasporto
    {
        NonCompilare = 0,

        Si = 1,

        No = 2,
    }
}
