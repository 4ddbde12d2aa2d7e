/*
 * Serves entity data info requests over REST. After login and an optional per-entity security
 * check, it looks up the entity's EDI configuration, creates the configured provider from its
 * qualified type name, builds the entity data info from the JSON parameters and returns it
 * serialized. The provider decides, through a non-public GetGenericParameterType method reached by
 * reflection, whether the parameters are read as a list of typed name/value pairs or deserialized
 * into a generic parameter entity type. The overridden resolver hook supplies an
 * EdiPropertyResolver.
 */
using Pellarex.EstroAF.Engines;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;
using System;
using System.Linq;
using System.Reflection;

namespace Pellarex.EstroAF.Core
{

    public class RestEdiEngine : RestEngineBase
    {

        public RestEdiEngine(int idTenant, string dbSource, string user, string password) :
            base(idTenant, dbSource, user, password, null)
        { }
        public RestEdiEngine(UserContext context) :
            base(context, null)
        { }

        #region GetEntityDataInfo
        /// <summary>
        /// oParam is used only as a JContainer, and anything else becomes null here. Login runs
        /// before the security check, which reads the current user context's database source.
        /// </summary>
        public string GetEntityDataInfo(string entityName, object oParam)
        {
            JContainer param = oParam as JContainer;
            Login();
            CheckRESTSecurityOnItem(entityName);
            var config = AppConfig.GetEDIConfig(entityName);
            EntityDataInfoProviderBase provider = CreateProvider(config.ProviderQualifiedName);
            return JsonHelper.Serialize(CreateEDI(config, param, provider));
        }

        private void CheckRESTSecurityOnItem(string entityName)
        {
            // The per-entity check applies only while REST security is enabled; then the entity
            // must be enabled for REST on the current DBSource, or a RestServiceSecurityException
            // is thrown.
            if (IsRestSecurityEnabled())
            {
                bool exposedViaRESTAPI = AppConfig.IsRestEDIServiceEnable(UserContext.Current.DatabaseInfo.DBSource, entityName);
                if (!exposedViaRESTAPI)
                    throw new RestServiceSecurityException("Chiamata REST non abilitata. (E' possibile abilitarla da configuratore)");
            }
        }

        /// <summary>
        /// Creates the provider from its qualified name with TypeHelper and rejects any object that
        /// is not an EntityDataInfoProviderBase.
        /// </summary>
        private EntityDataInfoProviderBase CreateProvider(string providerQAN)
        {
            var oProvider = TypeHelper.Create(providerQAN);
            var provider = oProvider as EntityDataInfoProviderBase;

            // Se il tipo del provider non è valido ed è null, solleviamo l'eccezione.
            if (provider == null)
                throw new Exception("EntityDataInfo Provider non valido.");

            return provider;
        }

        private EntityDataInfoBase CreateEDI(EDIConfig config, JContainer param, EntityDataInfoProviderBase provider)
        {
            var type = GetGenericParameterType(config.EntityName, provider);
            // The list path is taken when the provider reports no type, reports DataParameters
            // itself, or the JSON is an array; otherwise the JSON is deserialized into the
            // reported type and passed as the generic parameter.
            if (type == null || type == typeof(DataParameters) || param is JArray)
            {
                var parameters = param as JArray;
                string name = null;
                DataType t = DataType.Int;
                object value = null;

                var dataParams = new DataParameters();
                foreach (JToken v in parameters)
                {
                    var parameter = v as JObject;
                    // Defaults are reset for each element (name null, type Int, value null), so a
                    // field missing from one object does not carry over from the previous one.
                    name = null;
                    t = DataType.Int;
                    value = null;
                    foreach (var p in parameter.Properties())
                    {
                        // Property names match case-insensitively and unknown properties are
                        // ignored. For example, {"Name":"Id","Type":"Int","Value":5} yields a
                        // parameter named Id of type Int.
                        switch (p.Name.ToLower())
                        {
                            case "name":
                                name = p.Value.ToString();
                                continue;
                            case "type":
                                t = p.Value.ToObject<DataType>();
                                continue;
                            case "value":
                                value = p.Value.ToObject<object>();
                                continue;
                        }
                    }
                    // The raw JSON value is converted to the system type that ConvertHelper maps
                    // the declared DataType to before the parameter is added.
                    value = ConvertHelper.ToType(value, ConvertHelper.ToSystemType(t));
                    dataParams.Add(new DataParameter(name, t, value));
                }

                return provider.CreateEDI(config, dataParams, null);
            }
            else
            {
                var genericParameter = GetGenericParameter(type, param);
                return provider.CreateEDI(config, null, genericParameter);
            }
        }

        /// <summary>
        /// Invokes the provider's non-public instance method named GetGenericParameterType with the
        /// entity name; a result that is not a Type becomes null.
        /// </summary>
        private Type GetGenericParameterType(string entityName, EntityDataInfoProviderBase provider)
        {
            return provider.GetType()
                           .GetMethods(BindingFlags.NonPublic | BindingFlags.Instance)
                           .Where(a => a.Name == "GetGenericParameterType")
                           .FirstOrDefault()
                           .Invoke(provider, new object[] { entityName }) as Type;
        }
        /// <summary>
        /// Picks the generic JsonConvert.DeserializeObject overload that takes one string, closes
        /// it over the requested type and feeds it the parameter JSON text; a result that is not a
        /// GenericParamEntity becomes null.
        /// </summary>
        private GenericParamEntity GetGenericParameter(Type genericParamEntityType, JContainer param)
        {
            var jsonConvertType = typeof(JsonConvert);
            var method = jsonConvertType
                         .GetMethods(BindingFlags.Public | BindingFlags.Static)
                         .FirstOrDefault(a => a.Name == "DeserializeObject" && a.IsGenericMethod && a.GetParameters().Length == 1 && a.GetParameters()[0].ParameterType == typeof(string))
                         .MakeGenericMethod(genericParamEntityType);
            return method.Invoke(null, new object[] { param.ToString() }) as GenericParamEntity;
        }

        protected override DefaultContractResolver GetJSONPropertiesResolver()
        {
            return new EdiPropertyResolver();
        }
        #endregion

    }


}
