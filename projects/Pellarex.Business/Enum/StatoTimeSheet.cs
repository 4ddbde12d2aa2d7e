namespace Pellarex.Enum
{
    /// <summary>
    /// State of a time sheet: being filled in, or completed.
    /// </summary>
    public enum StatoTimeSheet
    {
        Compilazione = 0,

        Completato = 1,
    }
}
