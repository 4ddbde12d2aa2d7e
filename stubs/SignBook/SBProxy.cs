// Stand-in for SBProxy, the client of the outside SignBook portal (digital signature of documents)
// that SignBookDataLayer (part 124) calls; the portal's client library and the portal itself can't
// be had here. Only the members the project calls are declared. No call reaches any portal: each
// answers as a portal that refuses, with HasErrors set and a message saying so, so the data layer
// takes its error path (credentials hint, negative outcome) as it does when the portal says no.
using Pellarex.Common;
using Pellarex.EstroAF;

namespace Pellarex.Servizi
{
    public class SBProxy
    {
        private readonly string mCodiceAzienda;
        private readonly string mUserName;

        public SBProxy(string codiceAzienda, string userName, string password, bool isDebugMode)
        {
            mCodiceAzienda = codiceAzienda;
            mUserName = userName;
        }

        public SignBookServiceResult CheckConnection() { return Rifiuto(); }

        public SignBookServiceResult CreaPratica(SignBookCreaPraticaParams pars) { return Rifiuto(); }

        public SignBookServiceResult GetUrlPratica(string codiceFiscaleFirmatario, string idPratica, bool primoFirmatario) { return Rifiuto(); }

        public SignBookServiceResult GetStatoPratica(string idPratica) { return Rifiuto(); }

        public SignBookServiceResult GetListaDocumentiPratica(string idPratica) { return Rifiuto(); }

        public SignBookServiceResult GetDocumentoPratica(string idPratica, string idFile) { return Rifiuto(); }

        public SignBookServiceResult CancellaPratica(string idPratica, string codiceFiscaleOperatore) { return Rifiuto(); }

        private SignBookServiceResult Rifiuto()
        {
            SignBookServiceResult result = new SignBookServiceResult();
            result.HasErrors = true;
            result.Result = "Portale SignBook non raggiungibile (azienda " + mCodiceAzienda + ", utente " + mUserName + ")";
            result.MsgList.Add(new MessageItem(result.Result, -1, MessageType.Error));
            return result;
        }
    }
}
