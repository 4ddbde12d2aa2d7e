/*
 * Reads one model (code, description and its brand code) from MAGModelli by code. The provider's
 * Parameters are handed directly to the query, so they must supply @CodModello.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using System;
using System.Text;

namespace Pellarex.Magazzino
{
    public class ModelloArticoloDataInfoProvider : EntityDataInfoProviderBase
    {
        protected override Type GetEDIType(String EDIName)
        {
            return typeof(ModelloArticolo);
        }

        protected override Type GetGenericParameterType(string ediName)
        {
            return null;
        }

        protected override EntityDataInfoBase CreateEDI(String entityName)
        {
            DataParameters lParams = this.Parameters;

            StringBuilder lStrBldr = new StringBuilder();
            lStrBldr.Append("SELECT CodModello, Descrizione, CodMarca ");
            lStrBldr.Append("FROM MAGModelli ");
            lStrBldr.Append("WHERE CodModello = @CodModello ");

            // A fresh DataDB is created on each call, and ExecuteRead maps the three columns onto
            // ModelloArticolo.
            DataDB lDb = DataDBFactory.DBCreate();

            ModelloArticolo lInstance = lDb.ExecuteRead<ModelloArticolo>(lStrBldr.ToString(), lParams);

            return lInstance;
        }
    }
}
