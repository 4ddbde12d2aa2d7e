/*
 * Reads the attribute rows of either a lot or a serial number. CreateEDI picks the table and key
 * column from the TipoDettaglio parameter, then maps SELECT * from that table, filtered by
 * @IdDettaglio, onto AttributiDettaglioResult.
 */
using Microsoft.VisualBasic;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using System;
using Pellarex.Common;

namespace Pellarex.Common
{
    public class AttributiDettaglioResultDataInfoProvider : Pellarex.EstroAF.Engines.EntityDataInfoProviderBase
    {
        
        protected override System.Type GetEDIType(string EDIName)
        {
            return typeof(AttributiDettaglioResult);
        }
        
        protected override System.Type GetGenericParameterType(string ediName)
        {
            return null;
        }
        
        protected override Pellarex.EstroAF.EntityDataInfoBase CreateEDI(string entityName)
        {
            AttributiDettaglioResult elemento = new AttributiDettaglioResult();
            Pellarex.EstroAF.DataParameters parameters = this.Parameters;
            
            // The value is unboxed straight to int, so TipoDettaglio must be present and must hold
            // an int. Lotti selects MAGAttributiLotto with IdLotto, and any other value selects
            // MAGAttributiMatricola with IdMatricola.
            int tipoDettaglio = (int)(Parameters.FindByName("TipoDettaglio").Value);
            string tabellaAttributi = (tipoDettaglio==(int)Pellarex.Enum.TipoDettaglio.Lotti ? "MAGAttributiLotto" : "MAGAttributiMatricola");
            string campoId = (tipoDettaglio==(int)Pellarex.Enum.TipoDettaglio.Lotti ? "IdLotto" : "IdMatricola");
            // Only the table and column names are concatenated, and each comes from one of the two
            // fixed literals above. The id stays a bound parameter.
            string strSQL = "SELECT * FROM " + tabellaAttributi + " WHERE " + campoId + " = @IdDettaglio";

            return Pellarex.EstroAF.DataDBFactory.DBCreate().ExecuteRead<AttributiDettaglioResult>(strSQL, parameters);
        }
    }
}
