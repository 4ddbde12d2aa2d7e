using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using System;

namespace OndaSetup.Entities
{
    /// <summary>
    /// Entità che rappresenta l'installazione precedente di Onda.
    /// </summary>
    public class PreviousSetupEntity
    {
        /// <summary>
        /// Nome del prodotto installato
        /// </summary>
        public string ProductName { get; set; }

        /// <summary>
        /// Percorso di installazione
        /// </summary>
        public string SetupFolder { get; set; }

        /// <summary>
        /// Comando per avviare la disinstallazione
        /// </summary>
        public string UninstallCommand { get; set; }

        /// <summary>
        /// Versione dell'installazione precedente
        /// </summary>
        public string Version { get; set; }

        /// <summary>
        /// Impostazioni del web.config dell'installazione precedente
        /// </summary>
        public WebConfigSettings WebConfigSettings { get; set; }

        /// <summary>
        /// Licenza corrente
        /// </summary>
        public LicenseEntry LicenseEntry { get; set; }
    }
}
