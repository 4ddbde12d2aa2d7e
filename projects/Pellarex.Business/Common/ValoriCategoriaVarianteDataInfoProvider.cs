/*
 * Lists the values of one variant category as an array. CreateEDIArray reads MAGVariantiRighe for
 * the requested category code, ordered by IdVariante, and returns each row as a
 * ValoriCategoriaVariante.
 */
using Microsoft.VisualBasic;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Pellarex.Common
{
    public class ValoriCategoriaVarianteDataInfoProvider : Pellarex.EstroAF.Engines.EntityDataInfoProviderBase
    {
        protected override System.Type GetEDIType(string EDIName)
        {
            return typeof(ValoriCategoriaVariante);
        }

        protected override System.Type GetGenericParameterType(string ediName)
        {
            return null;
        }

        protected override Pellarex.EstroAF.EntityDataInfoBase[] CreateEDIArray(string entityName)
        {
            string codCategoriaVariante = "";
            // CategoriaVariante is optional. Without it, the code stays an empty string and the
            // query matches only rows whose CodCategoriaVariante equals that empty string.
            if ((this.Parameters.FindByName("CategoriaVariante") != null))
            {
                codCategoriaVariante = ((string)(this.Parameters["CategoriaVariante"].Value));
            }
            Pellarex.EstroAF.DataDB dataDB = Pellarex.EstroAF.DataDBFactory.DBCreate();
            string strSQL = "";
            Pellarex.EstroAF.DataParameters dataParameters = new Pellarex.EstroAF.DataParameters();
            // A fresh parameter collection carries only this value, so no other entry of the
            // provider's Parameters reaches the query. The name is given here with its @ prefix.
            dataParameters.Add(new Pellarex.EstroAF.DataParameter("@CategoriaVariante", DataType.String, (object)codCategoriaVariante));
            strSQL = ("SELECT CodCategoriaVariante, IdVariante, Descrizione " + ("" 
                        + " FROM MAGVariantiRighe WHERE CodCategoriaVariante = @CategoriaVariante ORDER BY IdVariante"));
            // ToArray turns the mapped list into the array form that CreateEDIArray returns,
            // keeping the IdVariante order.
            ValoriCategoriaVariante[] list = dataDB.ExecuteRead<System.Collections.Generic.List<ValoriCategoriaVariante>>(strSQL, dataParameters).ToArray();
            return list;
        }
    }
}
