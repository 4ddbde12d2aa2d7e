/*
 * Reads the Parcella linked to a scadenza. A subquery finds the IdParcella in COGPrimeNoteRCont
 * for @idScadenza, and the outer query loads that row from PRCDatiParcelle.
 */
using System;
using System.Linq;
using System.Text;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF;

namespace Pellarex.Common
{
    public class ParcellaDataInfoProvider : EntityDataInfoProviderBase
    {

        #region Metodi protetti
        protected override Type GetEDIType(string EDIName)
        {
            return typeof(Parcella);
        }

        protected override Type GetGenericParameterType(string ediName)
        {
            return null;
        }

        protected override EntityDataInfoBase CreateEDI(string entityName)
        {
            DataDB dataDb = DataDBFactory.DBCreate();
            StringBuilder query = new StringBuilder();

            query.Append("SELECT * FROM PRCDatiParcelle WHERE IdParcella = ");
            // With '=', the subquery may return at most one row, or SQL Server raises an error.
            // When no row matches, the comparison with NULL selects nothing.
            query.Append("(SELECT IdParcella FROM COGPrimeNoteRCont WHERE IdScadenza = @idScadenza) ");

            return dataDb.ExecuteRead<Parcella>(query.ToString(), Parameters);
        }
        #endregion
    }
}
