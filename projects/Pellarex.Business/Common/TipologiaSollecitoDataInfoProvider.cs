/*
 * Reads a reminder type from STDTipiSolleciti by its number. When the result is valid, it attaches
 * the block type referenced by the row's NumeroBlocco.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.Enum;
using System;
using System.Text;

namespace Pellarex.Common
{
    public class TipologiaSollecitoDataInfoProvider : EntityDataInfoProviderBase
    {
        protected override Type GetEDIType(String EDIName)
        {
            return typeof(TipologiaSollecito);
        }

        protected override Type GetGenericParameterType(String ediName)
        {
            return null;
        }

        protected override EntityDataInfoBase CreateEDI(String entityName)
        {

            DataDB db = DataDBFactory.DBCreate();
            var tipoAnag = (TipoControparte)Parameters["TipoAnagrafica"].Value;
            StringBuilder sql = new StringBuilder();
            sql.Append("SELECT * FROM STDTipiSolleciti S WHERE TipoSollecito =  @tipoSollecito");

            DataParameters parameters = new DataParameters();
            // TipoSollecito must be a boxed short. It is rebound as an integer parameter rather
            // than passing the caller's Parameters on.
            parameters.Add(new DataParameter("tipoSollecito", DataType.Int, (short)Parameters["TipoSollecito"].Value));

            TipologiaSollecito ret = db.ExecuteRead<TipologiaSollecito>(sql.ToString(), parameters);

            if (ret.IsValid)
            {
                // The block type is looked up through AlbeTorCommon with the customer counterpart
                // type and the number read from the reminder row.
                TipoBlocco tipoBlocco = AlbeTorCommon.GetTipoBlocco(AlbeTor, TipoAnagrafica.Cliente, ret.NumeroBlocco);
                ret.TipoBlocco = tipoBlocco;
            }

            return ret;
        }
    }
}
