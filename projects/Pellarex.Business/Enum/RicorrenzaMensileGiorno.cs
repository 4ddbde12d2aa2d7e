namespace Pellarex.Enum
{
    /// <summary>
    /// Week of the month of a monthly or yearly recurrence, numbered as the scheduler's WeekOfMonth it
    /// is read from (First = 1 ... Last = 5).
    /// </summary>
    public enum RicorrenzaMensileGiorno
    {
        Primo = 1,

        Secondo = 2,

        Terzo = 3,

        Quarto = 4,

        Ultimo = 5,
    }
}
