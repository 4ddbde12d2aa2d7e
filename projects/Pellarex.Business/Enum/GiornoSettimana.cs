namespace Pellarex.Enum
{
    /// <summary>
    /// Day of the week of the weekly extra-accounting entries; the days follow DayOfWeek (Domenica =
    /// 0), as the engine casts it; Nessuno is no day.
    /// </summary>
    public enum GiornoSettimana
    {
        Nessuno = -1,

        Domenica = 0,

        Lunedi = 1,

        Martedi = 2,

        Mercoledi = 3,

        Giovedi = 4,

        Venerdi = 5,

        Sabato = 6,
    }
}
