using System;

namespace Pellarex.Enum
{
    /// <summary>
    /// An unset value selects AnagraficheAttivita, the full list rather than the timeline alone.
    /// </summary>
    public enum TipoVisualizzazione
    {
        /// <summary>
        /// Visualizzazione di tutte le prestazioni e attività
        /// codificate all'interno di MB
        /// </summary>
        AnagraficheAttivita = 0,

        /// <summary>
        /// visualizzazione della sola timeline delle attività
        /// codificate all'interno de avantaggio
        /// </summary>
        Attivita = 1,
        MasterSlave = 2,
        PER_ANAGRAFICA = 3
    }
}
