namespace Pellarex.Enum
{
    /// <summary>
    /// Day, or group of days, of a monthly or yearly recurrence, in the order the scheduler's WeekDays
    /// are read.
    /// </summary>
    public enum RicorrenzaMensileGiornoSettimana
    {
        Lunedi = 0,

        Martedi = 1,

        Mercoledi = 2,

        Giovedi = 3,

        Venerdi = 4,

        Tutti = 5,

        GiornoSettimana = 6,

        GiornoLavorativo = 7,

        Sabato = 8,

        Domenica = 9,
    }
}
