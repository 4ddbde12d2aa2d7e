/*
 * Reads a block type (its number, description and whether it blocks) for a customer or supplier.
 * The source table is chosen from the counterpart type, and the rows are filtered on the block
 * number.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.Enum;
using System;
using System.Text;

namespace Pellarex.Common
{
    public class TipoBloccoDataInfoProvider : EntityDataInfoProviderBase
    {
        protected override Type GetEDIType(String EDIName)
        {
            return typeof(TipoBlocco);
        }

        protected override Type GetGenericParameterType(String ediName)
        {
            return null;
        }

        protected override EntityDataInfoBase CreateEDI(String entityName)
        {
            // Both parameters are unboxed directly, so TipoAnagrafica must hold a TipoControparte
            // and NumeroBlocco a boxed short, or the casts throw InvalidCastException.
            TipoControparte tipoAnag = (TipoControparte)Parameters["TipoAnagrafica"].Value;
            short num = (short)Parameters["NumeroBlocco"].Value;
            StringBuilder sql = new StringBuilder(@"");
            // The table name is inserted as text because a table cannot be a query parameter. It
            // comes only from the fixed names in TabellaAnagrafica.
            sql.AppendFormat("SELECT NumeroBlocco, Descrizione, Bloccante FROM {0} WHERE NumeroBlocco = @numeroBlocco ",TabellaAnagrafica(tipoAnag));

            DataDB db = DataDBFactory.DBCreate();
            DataParameters parameters = new DataParameters();
            parameters.Add(new DataParameter("numeroBlocco", DataType.Int, num));

            TipoBlocco ret = db.ExecuteRead<TipoBlocco>(sql.ToString(), parameters);

            return ret;
        }

        private string TabellaAnagrafica(TipoControparte tipoAnagrafica)
        {
            switch (tipoAnagrafica)
            {
                case TipoControparte.Cliente:
                    return "STDTipologieBloccoClienti";
                case TipoControparte.Fornitore:
                    return "STDTipologieBloccoFornitori";
                default:
                    return string.Empty;
            }
        }

    }
}
