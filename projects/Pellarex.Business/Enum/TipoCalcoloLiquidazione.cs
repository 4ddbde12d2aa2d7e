namespace Pellarex.Enum
{
    /// <summary>
    /// How a VAT settlement is read or recomputed; the read procedure takes it as its effettuaCalcoli
    /// flag, 0 to only load and 1 to compute.
    /// </summary>
    public enum TipoCalcoloLiquidazione
    {
        SoloCaricamento = 0,

        EseguiCalcoli = 1,

        Automatico = 2,

        SoloAutomatici = 3,

        Totale = 4,

        CalcolaParametriIva = 5,

        ManualeMensile = 6,

        ManualeTrimestrale = 7,

        DaLiquidare = 8,

        Analitica = 9,

        Dati = 10,

        Dinamico = 11,

        Rapido = 12,

        ScritturaControllo = 13,
    }
}
