namespace Pellarex.Enum
{
    /// <summary>
    /// Format of a row of a reclassified balance sheet; Normale (0) is the plain row.
    /// </summary>
    public enum TipoBilancioRiclassificatoFormatoRiga
    {
        Normale = 0,

        Titolo = 1,

        TitoloInRiga = 2,

        Totale = 3,

        TotaliIncrementaliGruppo = 4,

        DettaglioConto = 5,

        Conti = 6,

        ContiStatici = 7,

        Calcolo = 8,

        CalcoloRicorsivo = 9,

        Formula = 10,

        Riga = 11,

        RigaSenzaValori = 12,

        SaldoZero = 13,

        Caratteri = 14,
    }
}
