namespace Pellarex.Enum
{
    /// <summary>
    /// Charts of the CRM dashboards; the opportunity dashboard hides the ticket and contract ones
    /// (values in the order the code first names them: no stored number found).
    /// </summary>
    public enum TipoGraficoDashboard
    {
        Ticket_Aperti_Impegnati = 0,
        Ticket_Per_Categoria = 1,
        Ticket_Chiusi = 2,
        Contratti_In_Scadenza = 3,
    }
}
