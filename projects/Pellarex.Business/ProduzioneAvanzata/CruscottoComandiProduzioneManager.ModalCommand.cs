using Pellarex.EstroAF;
using Pellarex.Magazzino;
using Pellarex.Produzione;
using Pellarex.ProduzioneAvanzata.Core;
using Pellarex.Utility;

namespace Pellarex.ProduzioneAvanzata
{
    /// <summary>
    /// Classe che estende UIManagerBase per la gestione della UI (User Interface) del
    /// Cruscotto Comandi di Produzione
    /// </summary>

    public class CruscottoComandiProduzioneManager : UIManagerBase
    {
        protected ModalCommand mServerCommand;

        /// <summary>
        /// Takes no setup of its own. All behaviour comes from UIManagerBase, because this class
        /// adds no overrides.
        /// </summary>
        public CruscottoComandiProduzioneManager()
        {
        }
    }
}
