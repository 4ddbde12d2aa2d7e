namespace Pellarex.Enum
{
    /// <summary>
    /// When a row of a reclassified balance is shown (always, when not zero, when positive, when
    /// negative, or as a formula). Tutti is 0; the others follow the order of the code's switch.
    /// </summary>
    public enum TipoBilancioRiclassificatoVisualizza
    {
        Tutti = 0,

        Diversi = 1,

        Positivi = 2,

        Negativi = 3,

        VisualizzaFormulaMatematica = 4,
    }
}
