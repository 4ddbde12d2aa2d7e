namespace Pellarex.Enum
{
    /// <summary>
    /// Nessuno is 0; Aziendale kinds are 1 and 2, Anagrafico kinds 3 and 4.
    /// </summary>
    public enum TipoListino
    {
        Nessuno = 0,

        AziendaleCliente = 1,

        AziendaleFornitore = 2,

        AnagraficoCliente = 3,

        AnagraficoFornitore = 4
    }
}
