namespace Pellarex.Enum
{
    /// <summary>
    /// State of the CRM activity linked to a ticket row, passed to SQL as an integer. No number is
    /// implied by the code, so the members follow the order first met.
    /// </summary>
    public enum StatoAttivitaCRMCollegata
    {
        DaSalvare = 0,

        Salvato = 1,

        Deleted = 2,

        Chiusa = 3,
    }
}
