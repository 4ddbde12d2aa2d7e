/*
 * Routes multi-tenant OData requests. The route's OData path must begin with a numeric tenant id
 * and a database source name, which are stored on the request and cut off before parsing. The rest
 * is parsed against an EDM model obtained for each request from EdmModelProvider, with the service
 * root found by trimming that path off the request URI in RemoveODataPath. On success the parsed
 * path, model and routing settings go into the request's OData properties, and a controller name
 * is chosen if the route values lack one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Web.Http;
using System.Web.Http.Routing;
using System.Web.OData.Extensions;
using System.Web.OData.Routing;
using System.Web.OData.Routing.Conventions;
using Microsoft.OData;

namespace Pellarex.EstroAF.Core
{
    public class CustomODataPathRouteConstraint : ODataPathRouteConstraint
    {
        private const string CUSTOMODATAPATH = "CustomODataPath";

        /// <summary>
        /// Uri.HexEscape('/') is "%2F", three characters long, which is why a trailing escaped
        /// slash is cut with Length - 3 below.
        /// </summary>
        private static readonly string _escapedSlash = Uri.HexEscape('/');
        public Func<HttpRequestMessage, Microsoft.OData.Edm.IEdmModel> EdmModelProvider { get; set; }

        /// <summary>
        /// The base constraint receives an empty EdmModel; the model actually used for parsing
        /// comes from modelProvider on each call to Match.
        /// </summary>
        public CustomODataPathRouteConstraint(
            IODataPathHandler pathHandler,
            Func<HttpRequestMessage, Microsoft.OData.Edm.IEdmModel> modelProvider,
            string routeName,
            IEnumerable<IODataRoutingConvention> routingConventions
        ) : base(pathHandler, new Microsoft.OData.Edm.EdmModel(), routeName, routingConventions)
        {
            EdmModelProvider = modelProvider;
        }

        public override bool Match(
            HttpRequestMessage request,
            IHttpRoute route,
            string parameterName,
            IDictionary<string, object> values,
            HttpRouteDirection routeDirection
        )
        {
            if (request == null)
            {
                throw new ArgumentNullException("request");
            }

            if (values == null)
            {
                throw new ArgumentNullException("values");
            }

            // Only incoming URI matching is checked; during URL generation the constraint always
            // passes.
            if (routeDirection != HttpRouteDirection.UriResolution)
            {
                return true;
            }

            object oDataPathValue;
            if (!values.TryGetValue(ODataRouteConstants.ODataPath, out oDataPathValue))
            {
                return false;
            }

            string oDataPathString = oDataPathValue as string;
            ODataPath oDataPath;
            Microsoft.OData.Edm.IEdmModel model;

            // parse idtenant and dbsource from OdataPath
            if (!String.IsNullOrEmpty(oDataPathString))
            {

                int idtenant = -1;

                // The path must have the form tenant/dbsource/rest: "12/main/Customers(1)" sets
                // tenant 12 and source "main" and leaves "Customers(1)", while "12/main" leaves an
                // empty path. A path with no slash or with a non-numeric first segment answers
                // 401, and an empty path answers 404.
                if (oDataPathString.Contains(@"/"))
                {
                    string[] oDataPathValues = oDataPathString.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);

                    if (int.TryParse(oDataPathValues[0], out idtenant))
                    {
                        request.SetIDTenant(idtenant);
                        request.SetDBSource(oDataPathValues[1]);

                        if (oDataPathValues.Length > 2)
                        {
                            oDataPathString = String.Join("/", oDataPathValues, 2, oDataPathValues.Length - 2);
                        }
                        else
                        {
                            oDataPathString = String.Empty;
                        }
                    }
                    else
                    {
                        throw new HttpResponseException(HttpStatusCode.Unauthorized);
                    }
                }
                else
                {
                    throw new HttpResponseException(HttpStatusCode.Unauthorized);
                }
            }
            else
            {
                throw new HttpResponseException(HttpStatusCode.NotFound);
            }

            try
            {
                // we preserve the raw ODataPath from route values since it will be overwritten by ParsePath.
                request.Properties[CUSTOMODATAPATH] = oDataPathString;

                // We need to reset the model if multi-tenancy by dynamic edm model is enabled
                model = EdmModelProvider(request); 
                // A null model from the provider makes this route not match instead of raising an
                // error.
                if (model == null)
                {
                    return false;
                }

                // The path is read back from request properties after the provider has run, so
                // whatever value is stored there at this point is what gets parsed.
                oDataPathString = (string)request.Properties[CUSTOMODATAPATH];
                string uriString = request.RequestUri.GetLeftPart(UriPartial.Path);
                string serviceRoot = uriString;

                if (!String.IsNullOrEmpty(oDataPathString))
                {
                    // Continuing the example, a URI path ending in /odata/12/main/Customers(1)
                    // gives a root running through "12/main/". The stripped tenant and source
                    // segments therefore stay inside the service root, and pathAndQuery is
                    // "Customers(1)" plus any query string.
                    serviceRoot = RemoveODataPath(serviceRoot, oDataPathString);
                }

                string pathAndQuery = uriString.Substring(serviceRoot.Length);
                if (!String.IsNullOrEmpty(request.RequestUri.Query))
                {
                    pathAndQuery += request.RequestUri.Query;
                }

                // A root ending in "%2F" comes from RemoveODataPath stopping on an escaped slash;
                // those three characters are dropped before parsing.
                if (serviceRoot.EndsWith(_escapedSlash, StringComparison.OrdinalIgnoreCase))
                {
                    serviceRoot = serviceRoot.Substring(0, serviceRoot.Length - 3);
                }

                oDataPath = PathHandler.Parse(model, serviceRoot, pathAndQuery);
            }
            catch (ODataException)
            {
                // The exception thrown by OData library is opaque to users, so here we convert it into
                // an HttpResponseException with a status of NotFound (404).
                throw new HttpResponseException(HttpStatusCode.NotFound);
            }

            if (oDataPath == null)
            {
                return false;
            }

            // The per-request model is stored here, not the empty one given to the base, together
            // with the parsed path and route settings.
            var properties = request.ODataProperties();
            properties.Model = model;
            properties.PathHandler = PathHandler;
            properties.Path = oDataPath;
            properties.RouteName = RouteName;
            properties.RoutingConventions = RoutingConventions;

            // Skip the candidate controller selection if controller is already set in the route values.
            if (values.ContainsKey(ODataRouteConstants.Controller))
            {
                return true;
            }

            // A null selection leaves the route values without a controller, but the route still
            // matches.
            string controller = SelectControllerName(oDataPath, request);
            if (controller != null)
            {
                values[ODataRouteConstants.Controller] = controller;
            }

            return true;
        }

        /// <summary>
        /// Returns the part of uriString in front of oDataPathString, keeping the separator. It
        /// first tries an exact suffix of the same length; failing that, it walks back one '/' or
        /// '%2F' at a time and compares the unescaped remainder. For a URI ending in
        /// /main/Customers('a%20b') and the path Customers('a b'), the raw suffix differs, but the
        /// walk stops at the slash before Customers and the unescaped remainder matches.
        /// </summary>
        private static string RemoveODataPath(string uriString, string oDataPathString)
        {
            // end is the index of the separator expected before the path; zero or less means the
            // URI cannot hold the path plus a separator.
            int end = uriString.Length - oDataPathString.Length - 1;
            if (end <= 0)
            {
                throw new InvalidOperationException(
                    string.Format(
                        "Request Uri Is Too Short For ODataPath. the Uri is {0}, and the OData path is {1}.",
                        uriString,
                        oDataPathString));
            }

            string candidate = uriString.Substring(0, end + 1);
            if (String.Equals(uriString.Substring(end + 1), oDataPathString, StringComparison.Ordinal))
            {
                return candidate;
            }

            do
            {
                int lastSlash = candidate.LastIndexOf('/', end - 1);
                int lastEscapedSlash = candidate.LastIndexOf(_escapedSlash, end - 1, StringComparison.OrdinalIgnoreCase);
                // The separator nearer the end wins. On an escaped slash, end lands on its final
                // character so the candidate root keeps all of "%2F".
                if (lastSlash > lastEscapedSlash)
                {
                    // escapedSlash is not found, or the found one is behind
                    end = lastSlash;
                }
                else if (lastEscapedSlash >= 0)
                {
                    // The '%2F' (escaped '/') is found, this is part of the navigation property key
                    end = lastEscapedSlash + 2;
                }
                else
                {
                    throw new InvalidOperationException(
                        string.Format(
                            "The OData path is not found. The Uri is {0}, and the OData path is {1}.",
                            uriString,
                            oDataPathString));
                }

                candidate = uriString.Substring(0, end + 1);
                if (String.Equals(Uri.UnescapeDataString(uriString.Substring(end + 1)), oDataPathString,
                    StringComparison.Ordinal))
                {
                    // The dynamic model also decodes the ODataPath in matching, so we need decode the ODataPath first
                    return candidate;
                }
            } while (end != 0);

            // Reached when the walk gets to index 0 without any unescaped remainder matching the
            // path.
            throw new InvalidOperationException(
                string.Format(
                    "The OData path is not found. The Uri is {0}, and the OData path is {1}.",
                    uriString,
                    oDataPathString));
        }
    }
}
