/*
 * Base class for the REST controllers. It adds a check that the tenant and database named in a
 * request match the caller's UserContext, so actions can refuse requests aimed at another tenant
 * or database.
 */
using System;
using System.Web.Http;

namespace Pellarex.EstroAF
{
    public class ApiControllerBase : ApiController
    {

        /// <summary>
        /// Verifica il corretto contesto di provenienza della richiesta confrontando
        /// quanto ottenuto dal UserContext con i valori trasmessi dalla chiamata.
        /// <br/>
        /// Il metodo consente al chiamante di definire se il UserContext ottenuto dal <br/>
        /// Token oauth deve coincidere completamente con il contesto di chiamata descritto <br/>
        /// dalla stessa
        /// </summary>
        /// <param name="ctx">Il contesto di esecuzione generato da Token oauth</param>
        /// <param name="idTenant">IdTenant proveniente dalla chiamata</param>
        /// <param name="dbSource">DbSource proveniente dalla chiamata</param>
        protected bool CheckCorrectContext(UserContext ctx, int idTenant, string dbSource)
        {
            //verifica che il chiamante abbia facciato la richiesta al tenant corretto (attraverso il BearerToken)
            if (Convert.ToInt32(ctx.GetData("IdTenant")) != idTenant)
            {
                // Tenant ids must be equal, and the stored value is converted with Convert.ToInt32
                // before the comparison.
                return false;
            }

            // verifica che la richiesta sia stata fatta per il database corretto(attraverso il BearerToken)
            if (string.IsNullOrEmpty(dbSource))
            {
                return false;
            }
            // This runs only after the empty check above, because ToLower on a null dbSource would
            // throw. The comparison ignores case: a token source "Prod" and a request "PROD" pass,
            // and a request for "configurator" passes whatever the token's source is.
            if (ctx.DatabaseInfo.DBSource.ToLower() != dbSource.ToLower() &&
                dbSource.ToLower() != "configurator")
            {
                return false;
            }

            return true;
        }

    }
}
