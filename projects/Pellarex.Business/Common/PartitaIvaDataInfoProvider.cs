/*
 * Looks up the id of one registry record by VAT number, flagged as a customer or as a supplier
 * depending on TipoAnagrafica, and returns it inside a PartitaIvaResult. Both values come from
 * Parameters. The query fills a DataTable, and only its first row is read.
 */
using System;
using System.Data;
using System.Text;

using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;

namespace Pellarex.Common
{
    /// <summary>
    /// Classe che ottiene risultati dalla ricerca di partita iva
    /// </summary>
    public class PartitaIvaDataInfoProvider : EntityDataInfoProviderBase
    {
        protected override System.Type GetEDIType(String EDIName)
        {
            return typeof(PartitaIvaResult);
        }

        protected override Type GetGenericParameterType(string ediName)
        {
            return null;
        }

        protected override EntityDataInfoBase CreateEDI(string entityName)
        {
            PartitaIvaResult result = new PartitaIvaResult();
            DataDB db = DataDBFactory.DBCreate();
            DataTable dataTable = new DataTable();
            StringBuilder query = new StringBuilder();

            string strPartitaIva = (string)this.Parameters["PartitaIva"].Value;
            // TipoAnagrafica must hold a TipoAnagraficaOperativa value, since it is cast straight
            // to the enum.
            TipoAnagraficaOperativa tipoAnagrafica = (TipoAnagraficaOperativa)Parameters["TipoAnagrafica"].Value;

            query.Append("SELECT TOP 1 IdAnagrafica FROM STDAnagrafiche WHERE PartitaIva = @PartitaIva AND ");

            // The registry type supplies the role condition that completes the WHERE clause; for
            // example, Cliente yields "... PartitaIva = @PartitaIva AND Cliente = 1".
            if (tipoAnagrafica == TipoAnagraficaOperativa.Cliente)
                query.Append("Cliente = 1");

            if (tipoAnagrafica == TipoAnagraficaOperativa.Fornitore)
                query.Append("Fornitore = 1");

            db.ExecuteRead(dataTable, query.ToString(), Parameters);

            // With no matching row, IdAnagrafica is left unset on the returned result. With a
            // match, TOP 1 ensures only one id is taken.
            if(dataTable.Rows.Count > 0)
                result.IdAnagrafica = DataTableHelper.GetField<int>(dataTable.Rows[0], "IdAnagrafica"); 

            return result;
        }

    }
}
