namespace Pellarex.Enum
{
    /// <summary>
    /// Which accounts a balance takes. Generale (all, economic and patrimonial) is 0; the others
    /// follow the order first met.
    /// </summary>
    public enum TipoBilancioConto
    {
        Generale = 0,

        Economico = 1,

        Patrimoniale = 2,

        ContoGestionale = 3,

        PianoContiCompleto = 4,

        ContiChiusura = 5,

        ContiRiclassificati = 6,

        CostiRicaviMargine = 7,
    }
}
