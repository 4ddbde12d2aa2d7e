// Stand-in for CSProxy, the client of the outside substitute storage portal (conservazione
// sostitutiva) that ConservazioneSostitutivaDataLayer (part 122) calls; the portal's client library
// and the portal itself can't be had here. Only the members the project calls are declared. No call
// reaches any portal: each answers as a portal that refuses (HasErrors, no Data), so the data layer
// reports the credentials hint or records a negative outcome, as it does when the portal says no.
using Pellarex.Enum;

namespace Pellarex.Servizi
{
    public class CSProxy
    {
        private readonly string mUserName;

        public CSProxy(string userName, string password, bool isDebugMode)
        {
            mUserName = userName;
        }

        public SoapResult GetTicketGuidSingolo() { return Rifiuto(); }

        public SoapResult GetEsitoSpedizione(string codiceSpedizione) { return Rifiuto(); }

        public SoapResult SpedisciFileInFrammenti(string filePath, TipoMacroClasse tipoMacroClasse) { return Rifiuto(); }

        private SoapResult Rifiuto()
        {
            return new SoapResult { HasErrors = true, Result = "Portale di conservazione sostitutiva non raggiungibile (utente " + mUserName + ")" };
        }
    }
}
