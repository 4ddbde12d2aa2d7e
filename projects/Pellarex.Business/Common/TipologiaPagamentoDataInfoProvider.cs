/*
 * Reads one payment type from STDTipologiePagamento by its id, with all columns mapped onto
 * TipologiaPagamento.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using System;
using System.Text;

namespace Pellarex.Common
{
    public class TipologiaPagamentoDataInfoProvider : EntityDataInfoProviderBase
    {
        protected override Type GetEDIType(String EDIName)
        {
            return typeof(TipologiaPagamento);
        }
        protected override Type GetGenericParameterType(String ediName)
        {
            return null;
        }

        protected override EntityDataInfoBase CreateEDI(String entityName)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("SELECT * FROM STDTipologiePagamento WHERE IdTipologiaPagamento = @IdTipologiaPagamento");

            DataDB db = DataDBFactory.DBCreate();
            // The caller's Parameters object is passed unchanged, so it must carry
            // @IdTipologiaPagamento.
            TipologiaPagamento ret = db.ExecuteRead<TipologiaPagamento>(sb.ToString(), Parameters);

            return ret;
        }
    }
}
