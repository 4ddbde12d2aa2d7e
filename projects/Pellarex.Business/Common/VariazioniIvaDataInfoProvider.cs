/*
 * Reads rows of COGIvaTipologieVariazioni whose CodVariazione matches the request and returns them
 * as a VariazioniIva entity, with GetEDIType naming the same type that CreateEDI maps to.
 */
using System;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;
using Pellarex.Magazzino;
using System.Text;

namespace Pellarex.Common
{
    public class VariazioniIvaDataInfoProvider : EntityDataInfoProviderBase
    {
        #region Override

        protected override Type GetEDIType(string EDIName)
        {
            return typeof(VariazioniIva);
        }

        protected override Type GetGenericParameterType(string ediName)
        {
            return null;
        }

        protected override EntityDataInfoBase CreateEDI(string entityName)
        {
            StringBuilder lStr = new StringBuilder();

            lStr.Append("SELECT * FROM COGIvaTipologieVariazioni ");
            lStr.Append("WHERE CodVariazione = @CodVariazione ");

            // Parameters passes through unchanged, so it must hold a CodVariazione entry for the
            // @CodVariazione placeholder; the value is bound as a parameter and is not joined into
            // the SQL text.
            return DataDBFactory.DBCreate().ExecuteRead<VariazioniIva>(lStr.ToString(), Parameters);
        }

        #endregion
    }
}
