/*
 * Registers everything the Web API pipeline needs on one HttpConfiguration: attribute routes,
 * convention routes for each REST controller, the OData endpoint and the JSON formatter. Most
 * convention routes fix their controller by a URL prefix such as apireport or apitemptable and
 * take the tenant and data source as the first two segments. Web API tries convention routes in
 * the order they are added, which decides between the three apidms templates. The formatter is
 * added last but placed at the front of the formatter list.
 */
using Pellarex.EstroAF.Core;
using System.Net.Http.Formatting;
using System.Web.Http;

namespace Pellarex.EstroAF
{
    public static class EstroWebApiConfig
    {
        public static void Register(HttpConfiguration config)
        {
            // Attribute routes are mapped before any convention route, so they are matched first.
            config.MapHttpAttributeRoutes();

            // Neither id nor id1 has a default, so a token URL must supply both segments.
            config.Routes.MapHttpRoute(
                name: "token",
                routeTemplate: "api/token/{id}/{id1}",
                defaults: new { controller = "RestToken" }
            );

            config.Routes.MapHttpRoute(
                name: "card",
                routeTemplate: "apicard/{idTenant}/{dbsource}/{item}/{pk}",
                defaults: new { controller = "RestCard", pk = RouteParameter.Optional }
            );

            config.Routes.MapHttpRoute(
                name: "cardcheck",
                routeTemplate: "apicardcheck/{idTenant}/{dbsource}/{item}/{entityState}/{pk}",
                defaults: new { controller = "RestCardCheck", pk = RouteParameter.Optional }
            );

            config.Routes.MapHttpRoute(
                name: "edi",
                routeTemplate: "apiedi/{idTenant}/{dbsource}/{entityName}",
                defaults: new { controller = "RestEdi" }
            );

            // This template needs itemName and pk, because only its last two segments are
            // optional. For example, apidms/1/db/42 has too few segments and falls to dms2,
            // reaching GetAttachment with idAttachment 42, while apidms/1/db reaches dms3.
            config.Routes.MapHttpRoute(
                name: "dms",
                routeTemplate: "apidms/{idTenant}/{dbsource}/{itemName}/{pk}/{isPrimary}/{FeAttachmentType}",
                defaults: new
                {
                    controller = "RestDMS",
                    isPrimary = RouteParameter.Optional,
                    FeAttachmentType = RouteParameter.Optional
                }
            );

            config.Routes.MapHttpRoute(
                name: "dms2",
                routeTemplate: "apidms/{idTenant}/{dbsource}/{idAttachment}",
                defaults: new
                {
                    controller = "RestDMS",
                    action = "GetAttachment"
                }
            );

            config.Routes.MapHttpRoute(
                name: "dms3",
                routeTemplate: "apidms/{idTenant}/{dbsource}",
                defaults: new { controller = "RestDMS" }
            );
            
            config.Routes.MapHttpRoute(
                name: "calculate",
                routeTemplate: "calculate/{idtenant}/{dbsource}/{item}",
                defaults: new { controller = "RestCardCalculate" }
            );

            // When the outputType segment is omitted, RestReport's POST action falls back to its
            // own default value.
            config.Routes.MapHttpRoute(
                name: "report",
                routeTemplate: "apireport/{idTenant}/{dbsource}/{item}/{outputType}",
                defaults: new
                {
                    controller = "RestReport",
                    outputType = RouteParameter.Optional
                }
            );

            config.Routes.MapHttpRoute(
                name: "wizard",
                routeTemplate: "apiwizard/{idTenant}/{dbsource}/{item}",
                defaults: new { controller = "RestWizard" }
            );

            config.Routes.MapHttpRoute(
                name: "actionview",
                routeTemplate: "apiactionview/{idTenant}/{dbsource}/{item}",
                defaults: new { controller = "RestActionView" }
            );

            config.Routes.MapHttpRoute(
                name: "dataview",
                routeTemplate: "apidataview/{idTenant}/{dbsource}/{item}",
                defaults: new { controller = "RestDataView" }
            );

            config.Routes.MapHttpRoute(
                name: "modal",
                routeTemplate: "apimodal/{idTenant}/{dbsource}/{item}",
                defaults: new { controller = "RestModal" }
            );

            // item is optional, so a POST to apitemptable/{idTenant}/{dbsource} still matches,
            // while DELETE supplies the item to drop.
            config.Routes.MapHttpRoute(
                name: "temptable",
                routeTemplate: "apitemptable/{idTenant}/{dbsource}/{item}",
                defaults: new { controller = "RestTempTable", item = RouteParameter.Optional }
            );
            
            // apirpc and api/WSService both lead to the same RestRpc controller.
            config.Routes.MapHttpRoute(
                name: "rpc",
                routeTemplate: "apirpc",
                defaults: new { controller = "RestRpc" }
            );

            config.Routes.MapHttpRoute(
                 name: "rpc2",
                 routeTemplate: "api/WSService",
                 defaults: new { controller = "RestRpc" }
            );

            CustomODataRouteHelper.CustomMapODataServiceRoute(config.Routes, "odata", "odata");

            // Inserting at index 0 puts JsonNetFormatter ahead of the built-in formatters, so it
            // is tried first for both request bodies and responses.
            config.Formatters.Insert(0, new JsonNetFormatter());
        }
    }
}
