namespace Pellarex.Enum
{
    /// <summary>
    /// Kind of party named on the transport sheet (client, carrier, owner of the goods).
    /// Nessuno (not set) is 0; the others follow the order first met.
    /// </summary>
    public enum TipoAnagraficaSchedaTrasporto
    {
        Nessuno = 0,

        Azienda = 1,

        Intestatario = 2,

        Cliente = 3,

        Fornitore = 4,

        Conto_Terzi = 5,

        Pers = 6,

        Altro = 7,

        AzzeraBlocco = 8,

        Tutti = 9,
    }
}
