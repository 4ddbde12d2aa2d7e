/*
 * Lists bank payment records for one year and period. CreateEDIArray reads the optional anno and
 * periodo parameters, runs a join over the COGIvaVersamenti tables and turns each result row into
 * a VersamentiBanche entry.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines; 

namespace Pellarex.Contabilita
{
    public class VersamentiBancheDataInfoProvider : EntityDataInfoProviderBase
    {
        protected override Type GetEDIType(string EDIName)
        {
            return typeof(VersamentiBanche);
        }

        protected override Type GetGenericParameterType(string ediName)
        {
            return null;
        }
        
        protected override EntityDataInfoBase[] CreateEDIArray(string entityName)
        {
            // Both filters default to 0 when their parameter is absent, so the query then matches
            // only rows stored with Anno or Periodo equal to 0.
            short paramAnno = 0;
            short paramPeriodo = 0;

            if (Parameters.FindByName("anno") != null)
            {
                // The value is unboxed directly to short, so a parameter holding a boxed int or
                // any other type throws InvalidCastException.
                paramAnno = (short) Parameters["anno"].Value;
            }
            if (Parameters.FindByName("periodo") != null)
            {
                paramPeriodo = (short) Parameters["periodo"].Value;
            }

            DataDB db = DataDBFactory.DBCreate();
            StringBuilder sql = new StringBuilder();
            DataParameters param = new DataParameters();
            param.Add(new DataParameter("@anno", DataType.Int, paramAnno));
            param.Add(new DataParameter("@periodo", DataType.Int, paramPeriodo));

            sql.AppendFormat(@"SELECT COGIvaVersamentiRighe.CodiceTributo, COGIvaVersamentiRighe.AnnoRifVers, COGIvaVersamentiRighe.ImportoTributo, ");
            sql.AppendFormat(@"COGIvaVersamentiBanche.Descrizione, COGIvaVersamentiBanche.Agenzia, COGIvaVersamentiBanche.Provincia, ");
            sql.AppendFormat(@"COGIvaVersamentiBanche.IdBanca, COGIvaVersamentiTesta.IdVersamento ");
            sql.AppendFormat(@"FROM COGIvaVersamentiTesta COGIvaVersamentiTesta ");
            // The left outer joins keep every header row even without a matching bank, and every
            // bank row even without detail lines, with NULL in the missing columns. A detail line
            // must match its bank on IdVersamento, IdBanca and DataVersamento together.
            sql.AppendFormat(@"LEFT OUTER JOIN COGIvaVersamentiBanche COGIvaVersamentiBanche ON COGIvaVersamentiTesta.IdVersamento = COGIvaVersamentiBanche.IdVersamento ");
            sql.AppendFormat(@"LEFT OUTER JOIN COGIvaVersamentiRighe COGIvaVersamentiRighe ON COGIvaVersamentiBanche.IdVersamento = COGIvaVersamentiRighe.IdVersamento ");
            sql.AppendFormat(@"AND COGIvaVersamentiBanche.IdBanca = COGIvaVersamentiRighe.IdBanca ");
            sql.AppendFormat(@"AND COGIvaVersamentiBanche.DataVersamento = COGIvaVersamentiRighe.DataVersamento ");
            sql.AppendFormat(@"WHERE Anno = @anno AND Periodo = @periodo");
            // The list from ExecuteRead is converted to an array to fit the return type.
            EntityDataInfoBase[] VersamentiBacheEdi =
                db.ExecuteRead<List<VersamentiBanche>>(sql.ToString(), param).ToArray(); 
            return VersamentiBacheEdi;
        }
        
    }
}
