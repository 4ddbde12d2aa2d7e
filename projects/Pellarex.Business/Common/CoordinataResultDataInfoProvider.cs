/*
 * Looks up a coordinate in MAGCoordinate by exact description and coordinate type, and maps
 * IdCoordinata and Descrizione onto CoordinataResult. Both @Descrizione and @TipoCoordinata must
 * be supplied in the provider parameters.
 */
using Microsoft.VisualBasic;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using System;

namespace Pellarex.Common
{ 
    public class CoordinataResultDataInfoProvider : Pellarex.EstroAF.Engines.EntityDataInfoProviderBase
    {
        protected override  System.Type GetEDIType(string EDIName)
        {
            return typeof(CoordinataResult);
        }
        protected override  System.Type GetGenericParameterType(string ediName)
        {
            return null;
        }

        protected override  Pellarex.EstroAF.EntityDataInfoBase CreateEDI(string entityName)
        {
            // The description together with the type forms the lookup key. Two coordinates of
            // different types can share a description without clashing here.
            string strSQL = (
                "SELECT IdCoordinata, Descrizione \r\n" +
                "                            FROM MAGCoordinate\r\n" +
                "                            WHERE Descrizione = @Descrizione AND TipoCoordinata = @TipoCoordinata");
            Pellarex.EstroAF.DataDB dataDB = Pellarex.EstroAF.DataDBFactory.DBCreate();

            return dataDB.ExecuteRead<CoordinataResult>(strSQL.ToString(), this.Parameters);
        }
    }
}
