/*
 * Carries the server, database source, credentials, timeout, tenant and cloud identifiers. Each
 * client constructor receives an instance of this class and passes it to its base class.
 */
namespace RestClientExecutables
{
    public class LoginInfo
    {
        public string Server
        {
            get;
            set;
        }
        public string DBSource
        {
            get;
            set;
        }
        public string User
        {
            get;
            set;
        }
        public string Password
        {
            get;
            set;
        }
        public int Timeout
        {
            get;
            set;
        }
        /// <summary>
        /// Indica in quale tenant è relativo il dato (Dove il dato non è tradotto, come l'amministrazione da' per assodato che il dato è di quel determinato tenant)
        /// </summary>
        public int IdTenant
        {
            get;
            set;
        }

        public int IDCloud
        {
            get;
            set;
        }
    }
}
