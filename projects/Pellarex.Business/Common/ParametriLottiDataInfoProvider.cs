/*
 * Reads the ParametriLotti for one class from MAGParametriLotti, matching CodClasse against the
 * caller's Classe parameter.
 */
using System;
using System.Linq;
using System.Text;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF;

namespace Pellarex.Common
{
    public class ParametriLottiDataInfoProvider : EntityDataInfoProviderBase
    {
        #region Metodi protetti

        protected override Type GetEDIType(string EDIName)
        {
            return typeof(ParametriLotti);
        }

        protected override Type GetGenericParameterType(string ediName)
        {
            return null;
        }

        protected override EntityDataInfoBase CreateEDI(string entityName)
        {
            StringBuilder sbSQL = new StringBuilder();
            // SELECT * maps every column onto ParametriLotti, and the caller's Parameters must
            // supply @Classe for the single filter.
            sbSQL.Append("SELECT * FROM MAGParametriLotti WHERE CodClasse = @Classe ");
            DataDB dataDB = DataDBFactory.DBCreate();
            return dataDB.ExecuteRead<ParametriLotti>(sbSQL.ToString(), Parameters);
        }

        #endregion
    }
}
