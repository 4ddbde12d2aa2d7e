using System.Security.Principal;

namespace Pellarex.EstroAF.Core
{
    /// <summary>
    /// Definisce l'identity di Estro.
    /// </summary>
    public class EstroUserIdentity : IIdentity
    {
        /// <summary>
        /// Recupera il nome del tipo di autenticazione.
        /// </summary>
        /// <value>Il nome del tipo di autenticazione.</value>
        public string AuthenticationType => "EstroAF";

        /// <summary>
        /// Recupera un valore che indica se l'utente è stato autenticato.
        /// </summary>
        /// <value>Vero se esiste un context corrente, di conseguenza nel context è disponibile la propietà <see cref="UserContext.User"/>. 
        /// Falso se non esiste un context corrente.</value>
        public bool IsAuthenticated => UserContext.Current != null;

        /// <summary>
        /// Recupera il nome dell'utente.
        /// </summary>
        /// <value>Il nome dell'utente sul quale è basata l'identità.</value>
        public string Name => UserContext.Current != null ? UserContext.Current.User : "";
    }
}
