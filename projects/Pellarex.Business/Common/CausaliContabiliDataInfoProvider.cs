/*
 * Loads accounting causals from COGCausaliContabili. CreateEDI fetches one causal by its code, and
 * CreateEDIArray fetches every causal of a movement type. Both build their own parameter list from
 * the caller's Parameters and map the rows through DataDB.ExecuteRead.
 */
using System;
using Pellarex.EstroAF;
using Pellarex.Enum;
using Pellarex.EstroAF.Engines;

namespace Pellarex.Common
{
    public class CausaliContabiliDataInfoProvider: EntityDataInfoProviderBase	
	{
        protected override Type GetEDIType(String EDIName)
        {
            return typeof(CausaliContabili);
        }
        protected override Type GetGenericParameterType(String ediName)
        {
            return null;
        }

        protected override EntityDataInfoBase CreateEDI(String entityName)
        {
            DataDB db = DataDBFactory.DBCreate();

            // The caller must supply a parameter named codCausale, whose value is bound as a
            // string to @codCausale.
            DataParameters parameters = new DataParameters
            (
                new DataParameter("@codCausale", DataType.String, Parameters.FindByName("codCausale").Value)
            );
            
            string sql = "SELECT * FROM COGCausaliContabili WHERE CodCausale = @codCausale";

            CausaliContabili ret = db.ExecuteRead<CausaliContabili>(sql, parameters);

            return ret;
        }
        protected override EntityDataInfoBase[] CreateEDIArray(String entityName)
        {
            DataDB db = DataDBFactory.DBCreate();

            // The tipoMovimento value is unboxed as TipoMovimentoContabile and bound as an
            // integer, so it is compared with IdTipoMovimento by its numeric enum value.
            DataParameters parameters = new DataParameters
            (
                new DataParameter("@tipoMovimento", DataType.Int, (TipoMovimentoContabile)Parameters.FindByName("tipoMovimento").Value)
            );

            string sql = "SELECT * FROM COGCausaliContabili WHERE IdTipoMovimento = @tipoMovimento";

            EntityDataInfoBase[] ret =
                db.ExecuteRead<System.Collections.Generic.List<CausaliContabili>>(sql, parameters).ToArray();

            return ret;
        }
    }
}
