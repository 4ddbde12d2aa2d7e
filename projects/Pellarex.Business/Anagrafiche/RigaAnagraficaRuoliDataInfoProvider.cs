/*
 * Reads the role-register data (name, type, address, phone, email, notes) stored in
 * STDRegistroRuoli for one IdAnagrafica and maps it onto RigaAnagraficaRuoliResult.
 */
using System;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using System.Text;
using System.Web;


namespace Pellarex.Anagrafiche
{
    public class RigaAnagraficaRuoliDataInfoProvider : EntityDataInfoProviderBase
    {
        protected override Type GetEDIType(string EDIName)
        {
            return typeof(RigaAnagraficaRuoliResult);
        }

        protected override Type GetGenericParameterType(string ediName)
        {
            return null;
        }

        protected override EntityDataInfoBase CreateEDI(string entityName)
        {
            DataParameters p = Parameters;
            DataDB db = DataDBFactory.DBCreate();

            StringBuilder query = new StringBuilder();

            // @IdAnagrafica must be supplied in Parameters; no other filter or ordering is
            // applied.
            query.Append(@"SELECT Denominazione, Tipologia, Indirizzo, Telefono, Email, Note
                         FROM STDRegistroRuoli 
                         WHERE IdAnagrafica = @IdAnagrafica");

            return db.ExecuteRead<RigaAnagraficaRuoliResult>(query.ToString(), p);
        }
    }
}
