namespace Pellarex.Enum
{
    /// <summary>
    /// Working-day calendar of the factory; Nessuno (0) has none.
    /// </summary>
    public enum TipoCalendarioProduzione
    {
        Nessuno = 0,

        LunameMerdi = 1,

        Sabato = 2,

        Domenica = 3,

        Settimanale = 4,

        CalendarioRisorsa = 5,
    }
}
