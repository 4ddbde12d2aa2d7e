namespace Pellarex.Enum
{
    /// <summary>
    /// IndirizzoPrincipalePEC = 4 is a separate value from IndirizzoPrincipale = 1.
    /// </summary>
    public enum TipoIndirizzoMail
    {
        /// <summary>
        /// estrae l'email di default dall'anagrafica
        /// </summary>
        Nessuno = 0,

        IndirizzoPrincipale = 1,

        Indirizzi = 2,

        Riferimenti = 3,

        IndirizzoPrincipalePEC = 4,
        ClienteFatturazione = 5,
        ClienteSpedizione = 6,
    }
}
