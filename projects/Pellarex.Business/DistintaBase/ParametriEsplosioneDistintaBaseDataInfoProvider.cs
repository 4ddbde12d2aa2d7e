/*
 * Reads the bill-of-materials explosion settings from STDParametriEsplosioneDistinta for one
 * property code and family, and returns them as a ParametriEsplosioneDistintaBase.
 */
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using System;
using System.Text;

namespace Pellarex.DistintaBase
{
    public class ParametriEsplosioneDistintaBaseDataInfoProvider : EntityDataInfoProviderBase
    {
        protected override Type GetEDIType(string ediName)
        {
            return typeof(ParametriEsplosioneDistintaBase);
        }

        protected override Type GetGenericParameterType(string ediName)
        {
            return null;
        }

        protected override EntityDataInfoBase CreateEDI(string entityName)
        {
            DataParameters iParameters = Parameters;

            DataDB iDataDB = DataDBFactory.DBCreate();

            StringBuilder iStringBuilder = new StringBuilder();

            iStringBuilder.Append("SELECT * ");
            iStringBuilder.Append("FROM STDParametriEsplosioneDistinta ");
            // Parameters must supply CodProprieta and Famiglia, which are bound by name; the
            // selected columns are mapped by ExecuteRead onto the entity.
            iStringBuilder.Append("WHERE CodProprieta = @CodProprieta AND Famiglia = @Famiglia ");

            return iDataDB.ExecuteRead<ParametriEsplosioneDistintaBase>(iStringBuilder.ToString(), iParameters);
        }
    }
}
