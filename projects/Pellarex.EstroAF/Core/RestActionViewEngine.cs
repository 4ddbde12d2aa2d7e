/*
 * Connects action views to the REST parameter engine base, whose overrides here create the engine,
 * read its entity and run its actions. Each override gets an ActionViewEngineBase from
 * EngineFactory.CreateActionView or by a cast, and throws NotSupportedException for any other
 * engine type. Execute reads an optional "Action" field from the request JSON and runs the
 * comma-separated actions it names, with Save used when the field is missing or blank.
 */
using System;
using Newtonsoft.Json.Linq;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Engines.Factory;

namespace Pellarex.EstroAF.Core
{
    /// <summary>
    /// engine per le chiamate REST sulle viste di azione
    /// </summary>
    public class RestActionViewEngine : RestParamEngineBase
    {
        public RestActionViewEngine(int idTenant, string dbSource, string user, string password, ILogHelper log = null)
            : base(idTenant, dbSource, user, password)
        {

        }

        public RestActionViewEngine(UserContext context, ILogHelper log = null)
            : base(context)
        {
        }

        /// <summary>
        /// Controlla la sicurezza rest su item note
        /// </summary>
        /// <param name="itemName"></param>
        /// <returns></returns>
        protected override bool CheckRESTSecurityOnItemCore(string itemName)
        {
            // Returns true for every item name, so no item is refused at this step.
            return true;
        }

        protected override AbstractParamEntity ReadCore(string itemName, GenericParamEntity paramEntity)
        {
            // Builds a fresh action view engine for the item and reads it with the given
            // parameters.
            return EngineFactory.CreateActionView(itemName, null).ExecuteRead(paramEntity);
        }

        protected override CommonBusinessBase CreateEngine(string itemName)
        {
            return EngineFactory.CreateActionView(itemName, null);
        }

        protected override AbstractParamEntity ExecuteRead(CommonBusinessBase engine)
        {
            // A failed cast leaves bEngine null, which leads to NotSupportedException.
            var bEngine = engine as ActionViewEngineBase;
            if (bEngine != null)
            {
                return bEngine.ExecuteRead(null);
            }

            throw new NotSupportedException();
        }

        protected override ResultEntity Execute(CommonBusinessBase engine, AbstractParamEntity entity, string json)
        {
            var bEngine = engine as ActionViewEngineBase;
            if (bEngine != null)
            {
                // Both the engine and the entity must be of action view types; otherwise
                // NotSupportedException is thrown.
                var obj = entity as AbstractActionViewEntity;
                if (obj != null)
                {
                    // The JSON is parsed here only to read the "Action" field.
                    var request = Newtonsoft.Json.Linq.JObject.Parse(json);
                    ResultEntity result = new ResultEntity();
                    if (request.ContainsKey("Action"))
                    {
                        var p = request["Action"].Value<string>();
                        if (!string.IsNullOrEmpty(p.Trim()))
                        {
                            // The value is trimmed as a whole and then split on commas. For
                            // example, "Save, Close" gives "Save" and " Close", so spaces after
                            // commas are kept.
                            result = this.CallActions(p.Trim().Split(','), obj, bEngine);
                        }
                        else
                        {
                            result = this.CallActions("Save".Split(','), obj, bEngine);
                        }
                    }
                    else
                    {
                        result = this.CallActions("Save".Split(','), obj, bEngine);
                    }

                    return result;
                }
            }

            throw new NotSupportedException();
        }

        protected override ResultEntity ExecuteActionCore(string action, CommonBusinessBase engine)
        {
            var bEngine = engine as ActionViewEngineBase;
            if (bEngine != null)
            {
                return bEngine.ExecuteAction(action);
            }

            throw new NotSupportedException();
        }
    }
}
