/*
 * Enumerates price list kinds from 0 to 20 with no gaps.
 */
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

        AnagraficoFornitore = 4,
        /// <summary>
        /// Tutti = 5 and TuttiListini = 8 are distinct values, as are Cliente = 12 and
        /// AnagraficoCliente = 3, so an equality test on one never matches the other.
        /// </summary>
        Tutti = 5,
        Fittizio = 6,
        Ricavo = 7,
        TuttiListini = 8,
        /// <summary>
        /// The member named Default is 9, while default(TipoListino) is Nessuno = 0.
        /// </summary>
        Default = 9,
        Listino = 10,
        Vendita = 11,
        Cliente = 12,
        ListinoBase = 13,
        VenditaFatture = 14,
        Prezzi = 15,
        Acquisto = 16,
        Predefinito = 17,
        Fornitore = 18,
        Ufficiale = 19,
        Anagrafico = 20
    }
}
