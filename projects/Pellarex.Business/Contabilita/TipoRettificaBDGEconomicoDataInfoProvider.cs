/*
 * Loads the row of BDGTipoRettificaBudgetEconomico whose CodTipoRettifica matches the parameter of
 * that name, and returns it as a TipoRettificaBDGEconomico.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using System;
using System.Text;

namespace Pellarex.Contabilita
{
    public class TipoRettificaBDGEconomicoDataInfoProvider : EntityDataInfoProviderBase
    {
        protected override Type GetEDIType(string EDIName)
        {
            // The EDI name is ignored, so every request gets TipoRettificaBDGEconomico.
            return typeof(TipoRettificaBDGEconomico);
        }

        protected override Type GetGenericParameterType(string ediName)
        {
            return null;
        }

        protected override EntityDataInfoBase CreateEDI(string entityName)
        {
            #region Query SQL
            StringBuilder strSQL = new StringBuilder();
            DataDB dB = DataDBFactory.DBCreate();
            strSQL.Append(@"Select * from BDGTipoRettificaBudgetEconomico where CodTipoRettifica = @CodTipoRettifica");
            #endregion

            // Parameters must supply @CodTipoRettifica, and the read result is returned as the
            // entity without further changes.
            return dB.ExecuteRead<TipoRettificaBDGEconomico>(strSQL.ToString(), Parameters);
        }
    }
}
