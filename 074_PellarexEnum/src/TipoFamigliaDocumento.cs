namespace Pellarex.Enum
{
    /// <summary>
    /// Values skip 5 and 8, and DistintaBase = 9 is declared before Produzione = 6.
    /// </summary>
    public enum TipoFamigliaDocumento
    {
        Nessuno = 0,

        CicloAttivo = 1,

        CicloPassivo = 2,

        Contabile = 3,

        Magazzino = 4,

        DistintaBase = 9,

        Produzione = 6,

        TimeSheet = 7,

        CRM = 10,

        Offerta = 11
    }
}
