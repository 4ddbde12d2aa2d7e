/*
 * Serves OData feeds whose entity types are generated at runtime from configured SQL. The route
 * helper builds the EDM model for each request. It first resolves the Basic credentials to a
 * logged-in user, logging in again only when the user, tenant or database source has changed. It
 * then registers one entity set per configured feed, using the type EFFactory generates for that
 * feed. The controller's Get finds the feed named in the OData path, maps its generated type to a
 * SQL name through an Entity Framework model built by reflection, and returns the DbSet as a
 * queryable so OData query options can act on it. The DbContext it creates is kept in a field and
 * disposed with the controller.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Web.Http;
using System.Web.OData;
using System.Web.OData.Extensions;
using Microsoft.OData.Edm;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core.Auth;
using System.Security.Claims;
using System.Web.ModelBinding;
using System.Web.OData.Routing.Conventions;
using System.Data.Entity;
using System.Web.OData.Builder;
using System.Net.Http;
using System.Web;
using System.Security.Principal;
using System.Web.OData.Routing;
using Microsoft.OData;

namespace Pellarex.EstroAF.Core
{
    [RestAuthentication]
    public class CustomODataController : ODataController
    {
        /// <summary>
        /// Created in Get and owned by the controller. It must stay open after the action returns,
        /// because the queryable handed to Ok is only enumerated later, when the query options are
        /// applied and the response is written.
        /// </summary>
        private EdiDbContext mDbContext = null;

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            // The context is released only on an explicit dispose, and only if Get has created
            // one.
            if (disposing && mDbContext != null)
            {
                mDbContext.Dispose();
            }
        }

        /// <summary>
        /// Applies OData query options such as filter, orderby and top to the returned IQueryable,
        /// so Entity Framework can turn them into the SQL query instead of loading the whole feed.
        /// </summary>
        [EnableQueryAttribute]
        public IHttpActionResult Get()
        {
            ODataPath path = Request.ODataProperties().Path;

            RestServiceProxy m_Proxy = new RestServiceProxy();

            UserContext userContext = null;
            var identity = this.RequestContext.Principal as ClaimsPrincipal;

           // When the principal carries User and Password claims and no user context is current
           // yet, a login is made with those claims, using the tenant and database source from the
           // request headers. Otherwise the principal itself must be a UserContext; if it is not,
           // the cast gives null and the request gets 401.
           if (identity is ClaimsPrincipal && this.RequestContext.Principal.Identity is ClaimsIdentity && UserContext.Current == null)
            {
                var claimsIdentity = (ClaimsIdentity)identity.Identity;
                var username = claimsIdentity.Claims.FirstOrDefault(a => a.Type == "User").Value;
                var password = claimsIdentity.Claims.FirstOrDefault(a => a.Type == "Password").Value;
                userContext = m_Proxy.Login(HeaderExtention.GetIDTenant(Request), username, Base64Helper.Encrypt(password), HeaderExtention.GetDBSource(Request));
            }else
            {
                userContext = this.RequestContext.Principal as UserContext;
            }

            if (userContext == null)
            {
                return StatusCode(HttpStatusCode.Unauthorized);
            }
            int idTenant = UserContextCore.Current.IdTenant;
            string connectionString = UserContext.Current.DatabaseInfo.DBSource;
            // The entity set named in the OData path is the feed name. It is matched against the
            // configured feeds without regard to case, and First throws when no feed matches.
            string feedName = ((IEdmNamedElement)path.NavigationSource).Name;

            DTOodataConfig odataConfig = m_Proxy.GetAllODataFeedConfig().First(a => (a.FeedName.ToLower()) == feedName.ToLower());
            // The string returned here is passed to ToTable below, so every query against the set
            // reads from it.
            string sql = m_Proxy.GetSqlView("ODATA", odataConfig.FeedName, odataConfig.Sql);

            // Generates the CLR entity type for this feed from its SQL, primary key column and
            // last-update setting, for the current tenant and connection.
            var type = EFFactory.CreateEntity(idTenant, connectionString, odataConfig.FeedName, odataConfig.Sql, odataConfig.PrimaryKeyColumn, odataConfig.LastUpdate);

            var builder = new DbModelBuilder(DbModelBuilderVersion.Latest);
            builder.RegisterEntityType(type);

            // DbModelBuilder.Entity<T>() has no overload that takes a runtime Type, so it is
            // closed over the generated type by reflection to get that type's configuration
            // object.
            var config = builder.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public).Where(a => a.Name == "Entity" && a.IsGenericMethod).First().GetGenericMethodDefinition().MakeGenericMethod(type).Invoke(builder, null);

            // Calls ToTable on the configuration with the single name argument, mapping the entity
            // to the string built above.
            config.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public).Where(a => a.Name == "ToTable").First().Invoke(config, new object[] { sql });

            //SERVICE PROXY INIT - valori letti da config in estro.dll
            RestServiceProxy restServiceProxy = new RestServiceProxy();

            // The SQL connection string comes from the proxy's own configuration, not from the
            // database source in the request.
            SqlConnection sqlConnection = new SqlConnection(restServiceProxy.GetConnectionString());

            mDbContext = new EdiDbContext(sqlConnection, builder);
            var db = mDbContext;

            // Calls DbContext.Set<T>() by reflection for the runtime type; the DbSet it returns
            // also implements IQueryable.
            var set = db.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public).Where(a => a.Name == "Set" && a.IsGenericMethod).First().GetGenericMethodDefinition().MakeGenericMethod(type).Invoke(db, null);
            var queryable = (IQueryable)set;
            // Ok<T> is protected on ApiController, hence the NonPublic lookup. Closing it over the
            // queryable's concrete type makes the result carry the set's own type rather than a
            // plain IQueryable.
            return (IHttpActionResult)GetType().GetMethods(BindingFlags.Instance | BindingFlags.NonPublic).Where(a => a.Name == "Ok" && a.IsGenericMethod).First().GetGenericMethodDefinition().MakeGenericMethod(queryable.GetType()).Invoke(this, new object[] { queryable });
        }
    }



    #region custom routing

    /// <summary>
    /// Registers an OData route whose model is resolved from each request instead of being fixed
    /// when the route is mapped.
    /// </summary>
    public static class CustomODataRouteHelper
    {
        public static ODataRoute CustomMapODataServiceRoute(HttpRouteCollection routes, string routeName, string routePrefix)
        {

            // add a routing convention in front of the standard conventions
            IList<IODataRoutingConvention> conventions = ODataRoutingConventions.CreateDefault();
            // Placing the custom convention at index 0 gives it first chance to pick the
            // controller and action, ahead of all the default conventions.
            conventions.Insert(0, new CustomODataRoutingConvention());

            #region Route Constraint
            // Removes only one trailing slash, so "odata/" becomes "odata" while "odata//" becomes
            // "odata/". A null or empty prefix is passed through unchanged.
            if (!string.IsNullOrEmpty(routePrefix))
            {
                int prefixLastIndex = routePrefix.Length - 1;

                if (routePrefix[prefixLastIndex] == '/')
                {
                    routePrefix = routePrefix.Substring(0, routePrefix.Length - 1);
                }
            }

            // The route constraint receives a function of the request rather than a fixed model,
            // so each caller is given the feeds for its own tenant and database source.
            CustomODataPathRouteConstraint odataPathRouteConstraint = new CustomODataPathRouteConstraint(new DefaultODataPathHandler(), GetModelFuncFromRequest(), routeName, conventions);
            #endregion

            CustomODataRoute route = new CustomODataRoute(routePrefix, odataPathRouteConstraint);
            routes.Add(routeName, route);
            return route;
        }

        private static Func<HttpRequestMessage, IEdmModel> GetModelFuncFromRequest()
        {
            // When no user can be resolved, the response is ended at once with 401 and a Basic
            // challenge naming the request host, and no model is returned.
            return (request =>
            {
                var user = GetUserCredential(request);
                if (String.IsNullOrEmpty(user))
                {
                    var host = request.RequestUri.DnsSafeHost;
                    HttpContext.Current.Response.StatusCode = 401;
                    HttpContext.Current.Response.Headers.Add("WWW-Authenticate", string.Format("Basic realm=\"{0}\"", host));
                    HttpContext.Current.Response.End();
                    return null;
                }

                return GetModel(request, user);
            });
        }

        /// <summary>
        /// Returns the logged-in user name, or null when the Authorization header is missing or
        /// empty, when the engine for its scheme gives no result, or when the login throws.
        /// </summary>
        private static string GetUserCredential(HttpRequestMessage request)
        {
            if (request.Headers.Contains("Authorization"))
            {
                RestServiceProxy restServiceProxy = new RestServiceProxy();
                var authorization = request.Headers.GetValues("Authorization").FirstOrDefault();
                if (!string.IsNullOrEmpty(authorization))
                {
                    //chiamare login solo se differisco user/tenant/dbsource da usercontext
                    var auth = request.Headers.Authorization;
                    var proxy = new RestServiceProxy();
                    var authenticationResult = proxy.CreateAuthenticationEngine(auth.Scheme).GetAuthenticationResult(request.Headers);
                    if (authenticationResult != null)
                    {
                        var idTenant = HeaderExtention.GetIDTenant(request);
                        var dbSource = HeaderExtention.GetDBSource(request);
                        UserContext userContext = UserContext.Current;
                        //le informazioni hanno senso solo se il database non è cambiato;
                        //i singoli utenti possono esistere su più dbsource/tenant.
                        if (userContext == null || userContext.User.ToLower() != authenticationResult.User.ToLower()
                            || userContext.DatabaseInfo.DBSource.ToLower() != dbSource.ToLower()
                            || ((IUserContext)userContext).IdTenant != idTenant)
                        {
                            try
                            {
                                userContext = restServiceProxy.Login(idTenant, authenticationResult.User,
                                                                   Base64Helper.Encrypt(authenticationResult.Password), dbSource);
                            }
                            catch (Exception ex)
                            {
                                // A failed login is logged and treated as not authenticated, so
                                // the caller gets the 401 challenge instead of an error.
                                restServiceProxy.SaveServerError("AppServer", "CustomODataRouteHelper.GetUserCredential", ex);

                                //utente non loggato
                                return null;
                            }
                        }
                        return userContext.User;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Builds a convention model with one entity set per configured feed, named after that
        /// feed. When the database source lookup returns null, the model has no entity sets at all.
        /// Any exception is logged and then rethrown.
        /// </summary>
        private static IEdmModel GetModel(HttpRequestMessage request, string user)
        {
            RestServiceProxy restServiceProxy = new RestServiceProxy();
            try
            {
                var builder = new ODataConventionModelBuilder();

                string dbSource = HeaderExtention.GetDBSource(request);
                var idTenant = HeaderExtention.GetIDTenant(request);
                
                Pellarex.EstroAF.DatabaseInfo info = restServiceProxy.GetDBSource(dbSource, idTenant);

                if(info != null)
                {
                    foreach (DTOodataConfig config in restServiceProxy.GetAllODataFeedConfig())
                    {
                        Type type = EFFactory.CreateEntity(idTenant, info.DBSource, config.FeedName, config.Sql, config.PrimaryKeyColumn, config.LastUpdate);

                        // Calls ODataConventionModelBuilder.EntitySet<T>(name) by reflection,
                        // because the entity type exists only at runtime.
                        builder.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public).Where(a => a.Name == "EntitySet" && a.IsGenericMethod).First().GetGenericMethodDefinition().MakeGenericMethod(type).Invoke(builder, new object[] { config.FeedName });
                    }
                }
                
                return builder.GetEdmModel();
            }catch(Exception ex)
            {

                //devo loggare un errore di accesso
               restServiceProxy.SaveServerError("AppServer", "GetModel", ex);
                throw;
            }
        }
    }
    #endregion custom routing


}
