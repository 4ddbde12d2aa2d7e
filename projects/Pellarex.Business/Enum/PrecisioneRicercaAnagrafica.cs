namespace Pellarex.Enum
{
    /// <summary>
    /// How closely the imported or searched registry is matched (CRM parameters). _NessunaRicerca_
    /// (no search) is 0; the others follow the order first met.
    /// </summary>
    public enum PrecisioneRicercaAnagrafica
    {
        _NessunaRicerca_ = 0,

        Bassa = 1,

        Media = 2,

        Alta = 3,

        ChiavePrimaria = 4,

        RicercaFullText_TuttaFrase = 5,

        RicercaFullText_TutteLeParole = 6,

        _Parziale_ = 7,

        _Inizio_ = 8,
    }
}
