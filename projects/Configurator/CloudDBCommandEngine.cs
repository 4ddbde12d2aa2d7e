/*
 * Runs one SQL instruction from the entity against the database chosen by its DBSource for the
 * current tenant, and reports the outcome as text under ResultText. Any exception is caught and
 * its text stored under the same key, so the caller sees either the success sentence or the error.
 * Action names other than Execute return an empty result.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Engines;
using System;
using System.Data;

namespace Configurator
{
    public class CloudDBCommandEngine : ActionViewEngineBase
    {
        #region Constructor

        private CloudDBCommandEngine(string itemName)
            : base(itemName)
        {
        }

        #endregion

        #region Properties

        private CloudDBCommandEntity Entity
        {
            get { return (CloudDBCommandEntity)mEntity; }
        }

        #endregion

        #region Methods

        protected override AbstractActionViewEntity Read(GenericParamEntity param)
        {
            // The base call fills mEntity, and the typed Entity view of it is returned instead of
            // the base return value.
            base.Read(param);
            return Entity;
        }

        protected override ResultEntity Action(string actionName)
        {
            var result = new ResultEntity();
            switch (actionName)
            {
                case "Execute":
                    var db = DataDBFactory.DBCreate(AppConfig.GetDBSource(Entity.DBSource, UserContextCore.Current.IdTenant));
                    try
                    {
                        var scalarResult = db.ExecuteScalar(Entity.SqlInstruction);
                        // The success text is added only when the scalar is null; an instruction
                        // that returns a value leaves ResultText unset.
                        if (scalarResult == null)
                        {
                            result.Data.Add("ResultText", new TextItem("Comando eseguito correttamente senza errori", -1).Text);
                        }
                    }
                    catch (Exception ex)
                    {
                        result.Data.Add("ResultText", ExceptionHelper.ToString(ex));
                    }

                    break;
            }

            return result;
        }


        #endregion

    }
}
