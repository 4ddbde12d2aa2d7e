using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Engines.Factory;

namespace Pellarex.EstroAF.Services
{
    /// <summary>
    /// Every call builds a new service engine for serviceName with the given timeout.
    /// </summary>
    public class WSService
    {




        ///<summary>
        /// Richiama un WSDL esterno
        /// </summary>
        /// <param name="serviceName">Nome del servizio</param>
        /// <param name="parameters">Clausola di filtro</param>
        /// <param name="timeOut">lo definiamo dall'esterno altrimenti le proprietà del Binding all'interno del file di configurazione di WCF setta 0 come default, quindi alla prima chiamata andiamo in TimeOut e non ritentiamo!. Si pensi che sia un bug della console, comunque sia lo tratto così/</param>
        /// <returns>Stringa di return di ritorno</returns>
        public WSResult CallService(string serviceName, DataParameters parameters, int timeOut)
        {
            // The timeout is passed to the factory on every call instead of being read from
            // configuration.
            var engine = EngineFactory.CreateWSService(serviceName, timeOut);

            return engine.ExecuteAction(parameters);

        }



    }
}
