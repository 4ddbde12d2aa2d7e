/*
 * Reads rows of STDAnagRiferimenti for one master-data record. CreateEDI returns the single row
 * matched by IdAnagrafica and IdRiferimento. CreateEDIArray returns every row for the
 * IdAnagrafica.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Pellarex.Common
{
	public class AnagraficaRiferimentoDataInfoProvider : EntityDataInfoProviderBase
	{
		protected override Type GetEDIType(string EDIName)
		{
			return typeof(AnagraficaRiferimento);
		}

		protected override Type GetGenericParameterType(string ediName)
		{
			return null;
		}

		protected override EntityDataInfoBase CreateEDI(string entityName)
		{
			StringBuilder sb = new StringBuilder();
			sb.Append("SELECT * FROM STDAnagRiferimenti ");
			sb.Append("WHERE IdAnagrafica = @IdAnagrafica AND IdRiferimento = @IdRiferimento");
			return DataDBFactory.DBCreate().ExecuteRead<AnagraficaRiferimento>(sb.ToString(), this.Parameters);
		}

        protected override EntityDataInfoBase[] CreateEDIArray(string entityName)
        {
            return DataDBFactory.DBCreate().ExecuteRead<List<AnagraficaRiferimento>>("SELECT * FROM STDAnagRiferimenti WHERE IdAnagrafica = @IdAnagrafica", this.Parameters).ToArray();
        }
    }
}
