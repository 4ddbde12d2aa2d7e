/*
 * Reads one TELTipoDocumentoCausale row. CreateEDI selects Codice, Descrizione and CodCausale for
 * the code in @codice. The other overrides report TELTipoDocumentoCausale as the entity type, with
 * no generic parameter.
 */
using Microsoft.VisualBasic;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using System;

namespace Pellarex.Common
{
    /// <summary>
    /// Reads one document type together with its linked causal code.
    /// </summary>
    public class TELTipoDocumentoCausaleDataInfoProvider : Pellarex.EstroAF.Engines.EntityDataInfoProviderBase
    {
        
        protected override System.Type GetEDIType(string EDIName)
        {
            return typeof(TELTipoDocumentoCausale);
        }
        
        protected override System.Type GetGenericParameterType(string ediName)
        {
            return null;
        }
        
        protected override Pellarex.EstroAF.EntityDataInfoBase CreateEDI(string entityName)
        {
            // Each call creates its own DataDB, and the provider keeps nothing between reads.
            Pellarex.EstroAF.DataDB dataDB = Pellarex.EstroAF.DataDBFactory.DBCreate();
            // Codice is matched exactly, so the result pairs a single document type code with the
            // CodCausale stored alongside it.
            string strSQL = ("SELECT Codice, Descrizione, CodCausale\r\n" + 
                            "                            FROM TELTipoDocumentoCausale\r\n" +
                            "                            WHERE Codice = @codice");
            
            // Parameters are passed as received, so the caller must supply @codice.
            return dataDB.ExecuteRead<TELTipoDocumentoCausale>(strSQL, this.Parameters);
        }
    }
}
