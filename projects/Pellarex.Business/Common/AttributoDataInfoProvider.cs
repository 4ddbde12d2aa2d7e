/*
 * Loads an attribute category header from MAGAttributiTeste by @Codice. For tabulated attributes,
 * it also records whether any value rows exist in MAGAttributiRighe. Both queries share one DataDB
 * and the same parameter collection.
 */
using Microsoft.VisualBasic;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using System;

namespace Pellarex.Common
{
    public class AttributoDataInfoProvider : Pellarex.EstroAF.Engines.EntityDataInfoProviderBase
    {
        protected override  System.Type GetEDIType(string EDIName)
        {
            return typeof(Attributo);
        }
        protected override  System.Type GetGenericParameterType(string ediName)
        {
            return null;
        }
        protected override  Pellarex.EstroAF.EntityDataInfoBase CreateEDI(string entityName)
        {
            Pellarex.Common.Attributo edi = new Attributo();
            Pellarex.EstroAF.DataParameters dataParameters = this.Parameters;
            string strSQL = "SELECT CodCategoriaAttributo, Descrizione, TipoDato, ViewName FROM MAGAttributiTeste WHERE CodCategoriaAttributo = @Codice";
            Pellarex.EstroAF.DataDB dataDB = Pellarex.EstroAF.DataDBFactory.DBCreate();
            edi = dataDB.ExecuteRead<Attributo>(strSQL, dataParameters);

            // Tabellato is set only for this data type; for any other TipoDato it keeps its
            // default. For example, a count of 3 rows gives true and a count of 0 gives false.
            if ((int)edi.TipoDato == (int)Enum.TipoDatoAttributo.Tabellato) 
            {
                strSQL = "SELECT COUNT(*) FROM MAGAttributiRighe WHERE CodCategoriaAttributo = @Codice";
                edi.Tabellato = dataDB.ExecuteScalar<int>(strSQL, dataParameters) > 0;
            } 
            
            return edi;
        }
    }
}
