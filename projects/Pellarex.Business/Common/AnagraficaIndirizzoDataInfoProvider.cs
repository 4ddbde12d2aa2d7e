/*
 * Reads one row of STDAnagIndirizzi, identified by the pair IdAnagrafica and IdIndirizzo, and
 * returns it as an AnagraficaIndirizzo.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using System;
using System.Linq;
using System.Text;

namespace Pellarex.Common
{
	public class AnagraficaIndirizzoDataInfoProvider : EntityDataInfoProviderBase
	{
		protected override Type GetEDIType(string EDIName)
		{
			return typeof(AnagraficaIndirizzo);
		}

		protected override Type GetGenericParameterType(string ediName)
		{
			return null;
		}

		protected override EntityDataInfoBase CreateEDI(string entityName)
		{
			StringBuilder sb = new StringBuilder();
			sb.Append("SELECT * FROM STDAnagIndirizzi ");
			// Both @IdAnagrafica and @IdIndirizzo must be present in Parameters, because the WHERE
			// clause references both.
			sb.Append("WHERE IdAnagrafica = @IdAnagrafica AND IdIndirizzo = @IdIndirizzo");
			return DataDBFactory.DBCreate().ExecuteRead<AnagraficaIndirizzo>(sb.ToString(), this.Parameters);
		}
	}
}
