namespace Pellarex.Enum
{
    /// <summary>
    /// Reminder of a CRM activity (minutes/hours/days before its start, as read from the calendar's
    /// reminder), how far an activity is postponed, and whether a reminder is to be considered.
    /// Nessuno (no reminder, no postponement) is 0; the others follow the order first met.
    /// </summary>
    public enum ReminderAttivita
    {
        Nessuno = 0,

        AllInizio = 1,

        Minuti01 = 2,

        Minuti05 = 3,

        Minuti10 = 4,

        Minuti15 = 5,

        Minuti30 = 6,

        Ore01 = 7,

        Ore02 = 8,

        Ore04 = 9,

        Ore08 = 10,

        Ore12 = 11,

        Giorni01 = 12,

        Giorni02 = 13,

        Giorni03 = 14,

        Giorni04 = 15,

        Settimane01 = 16,

        Settimane02 = 17,

        ItemConsiderare = 18,

        NonConsiderare = 19,

        OrarioAnticipato = 20,

        Domani = 21,

        TraDueGiorni = 22,

        TraTreGiorni = 23,

        TraQuattroGiorni = 24,

        TraSetteGiorni = 25,

        TraDueSettimane = 26,
    }
}
