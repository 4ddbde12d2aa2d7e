/*
 * Authenticates MVC requests from an encrypted cookie. The attribute rejects requests that lack
 * it, and the helper decrypts it into a UserContext, makes that context both the thread principal
 * and the HttpContext user, and fills its DatabaseInfo from a per-process cache or, on a miss,
 * from a RestServiceProxy lookup.
 */
using Pellarex.EstroAF;
using System;
using System.Net.Http;
using System.Security.Principal;
using System.Threading;
using System.Web;
using System.Web.Mvc;

namespace Pellarex.EstroAF.Core.Auth
{
    public class MvcAuthenticationAttribute : AuthorizeAttribute
    {
        public override void OnAuthorization(AuthorizationContext filterContext)
        {
            string cryptedUserContext = MvcAuthenticationHelper.GetCryptedUserContextCookie();

            // A missing cookie goes to the base class's unauthorized handling, which sets a 401
            // result, and the principal is left untouched.
            if (cryptedUserContext == null)
            {
                this.HandleUnauthorizedRequest(filterContext);
                return;
            }

            UserContext uc = MvcAuthenticationHelper.RestoreUserContext(cryptedUserContext);

            filterContext.HttpContext.User = uc;
        }
    }

    public static class MvcAuthenticationHelper
    {
        public static string GetCryptedUserContextCookie()
        {
            return HttpContext.Current.Request.Cookies[".CryptedUserContext"]?.Value;
        }

        public static UserContext RestoreUserContext(string cryptedUserContext)
        {
            UserContext uc = UserContextCore.DeserializeForWCF(Base64Helper.Decrypt(cryptedUserContext));

            System.Threading.Thread.CurrentPrincipal = uc;
            // The key is built from the DBSource in the decrypted context, before DatabaseInfo is
            // replaced, and has no separator between user and source: tenant 5, user "u1" and
            // source "db1" give "5@u1db1".
            string key = $"{((IUserContext)uc).IdTenant}@{uc.User}{uc.DatabaseInfo.DBSource}";

            if (CacheManager.ContainsKey(typeof(MvcAuthenticationHelper), key))
            {
                // On a hit the cached entry is cloned before it is assigned, while on a miss the
                // fetched instance is both cached and assigned to the context.
                DatabaseInfo di = CacheManager.Get<DatabaseInfo>(typeof(MvcAuthenticationHelper), key);
                uc.DatabaseInfo = (di as ICloneable).Clone() as DatabaseInfo;
            }
            else
            {
                RestServiceProxy rsp = new RestServiceProxy();
                uc.DatabaseInfo = rsp.GetDBSource(uc.DatabaseInfo.DBSource, ((IUserContext)uc).IdTenant);

                CacheManager.Add(typeof(MvcAuthenticationHelper), key, uc.DatabaseInfo);
            }

            return uc;
        }
    }
}
