namespace Pellarex.Enum
{
    /// <summary>
    /// Which quantity the availability check uses (stock, available, presumed available, saleable)
    /// and who asks for it. Nessuno (no check) is 0; the others follow the order first met.
    /// </summary>
    public enum TipoControlloDisponibilita
    {
        Nessuno = 0,

        Giacenza = 1,

        PresuntoDisponibile = 2,

        Vendibile = 3,

        DaArticoli = 4,

        Conferma = 5,

        Disponibile = 6,

        ConfermatoONonConfermato = 7,

        Operativi = 8,
    }
}
