/*
 * Reads one reportfiles row, matched on FileName, from the default database and returns it as a
 * ReportFileEDI marked valid.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Engines;
using System;
using System.Linq;
using System.Text;


namespace Configurator
{
	public class ReportFileEDIProvider : Pellarex.EstroAF.Engines.EntityDataInfoProviderBase
	{
		protected override Type GetEDIType(string ediName)
		{
			return typeof(ReportFileEDI);
		}

		protected override Type GetGenericParameterType(string ediName)
		{
			return null;
		}

		protected override EntityDataInfoBase CreateEDI(string ediName)
		{
			var result = this.Create<ReportFileEDI>();
			StringBuilder sb = new StringBuilder();
			sb.Append("select * from reportfiles where FileName = @FileName ");
			// The instance from Create is replaced by the row read from reportfiles. Parameters
			// must supply @FileName.
			result = DataDBFactory.DBCreate().ExecuteRead<ReportFileEDI>(sb.ToString(), this.Parameters);
			// IsValid is set on the object returned by ExecuteRead, so whatever the read produced
			// is reported as valid.
			result.IsValid = true;
			return result;
		}
	}
}
