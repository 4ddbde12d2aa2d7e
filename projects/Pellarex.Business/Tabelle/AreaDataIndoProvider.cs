/*
 * Loads one area from STDAree by its code. It binds @CodArea from the provider's Parameters and
 * maps the CodArea and Descrizione columns onto an Area through DataDB.ExecuteRead.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;
using System;
using System.Linq;
using System.Text;

namespace Pellarex.Tabelle
{
    public class AreaDataIndoProvider : EntityDataInfoProviderBase
    {
        /// <summary>
        /// The name argument is ignored: every entity this provider builds is an Area.
        /// </summary>
        protected override Type GetEDIType(string EDIName)
        {
            return typeof(Area);
        }
        protected override Type GetGenericParameterType(string ediName)
        {
            return null;
        }

        protected override EntityDataInfoBase CreateEDI(string entityName)
        {
            DataParameters parameters = this.Parameters;
            DataDB dataDB = DataDBFactory.DBCreate();
            StringBuilder sbQuery = new StringBuilder();

            sbQuery.Append("SELECT CodArea, Descrizione FROM STDAree WHERE CodArea = @CodArea");

            return dataDB.ExecuteRead<Area>(sbQuery.ToString(), parameters);
        }
    }
}
