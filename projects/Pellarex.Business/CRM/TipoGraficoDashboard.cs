namespace Pellarex.CRM
{
    /// <summary>
    /// Charts of the CRM dashboards that CruscottoCRMOpportunitaManager hides (tickets and
    /// contracts); values in the order the code first names them.
    /// </summary>
    public enum TipoGraficoDashboard
    {
        Ticket_Aperti_Impegnati = 0,
        Ticket_Per_Categoria = 1,
        Ticket_Chiusi = 2,
        Contratti_In_Scadenza = 3,
    }
}
