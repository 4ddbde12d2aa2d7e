namespace Pellarex.Enum
{
    /// <summary>
    /// Closing state of a CRM activity or opportunity. Aperta is 0, so a new one reads as open.
    /// </summary>
    public enum StatoChiusuraAttivitaOpportunita
    {
        Aperta = 0,

        Chiusa = 1,

        InCorso = 2,
    }
}
