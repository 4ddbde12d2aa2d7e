namespace Pellarex.CRM
{
    /// <summary>
    /// Names of the actions the CRM screens ask their engines to run on the server
    /// (AttivitaCollegateEngine deletes the chosen activity on "CancellaAttivita").
    /// </summary>
    public static class ActionSlvNames
    {
        public const string CancellaAttivita = "CancellaAttivita";
    }
}
