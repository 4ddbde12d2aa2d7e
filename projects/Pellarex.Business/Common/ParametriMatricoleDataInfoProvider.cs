/*
 * Reads the ParametriMatricole for one class from MAGParametriMatricole, matching CodClasse
 * against the caller's Classe parameter.
 */
using System;
using System.Linq;
using System.Text;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF;

namespace Pellarex.Common
{
    public class ParametriMatricoleDataInfoProvider : EntityDataInfoProviderBase
    {
        #region Metodi protetti

        protected override Type GetEDIType(string EDIName)
        {
            return typeof(ParametriMatricole);
        }

        protected override Type GetGenericParameterType(string ediName)
        {
            return null;
        }

        protected override EntityDataInfoBase CreateEDI(string entityName)
        {
            StringBuilder sbSQL = new StringBuilder();
            // SELECT * maps every column onto ParametriMatricole, and the caller's Parameters must
            // supply @Classe for the single filter.
            sbSQL.Append("SELECT * FROM MAGParametriMatricole WHERE CodClasse = @Classe ");
            DataDB dataDB = DataDBFactory.DBCreate();
            return dataDB.ExecuteRead<ParametriMatricole>(sbSQL.ToString(), Parameters);
        }

        #endregion
    }
}
