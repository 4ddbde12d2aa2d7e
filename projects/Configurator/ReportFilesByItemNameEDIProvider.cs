/*
 * Returns every reportfiles row for a given item as ReportFileEDI entries, read through the
 * factory's default connection.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Engines;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;


namespace Configurator
{
	public class ReportFilesByItemNameEDIProvider : Pellarex.EstroAF.Engines.EntityDataInfoProviderBase
	{
		protected override Type GetEDIType(string ediName)
		{
			return typeof(ReportFileEDI);
		}

		protected override Type GetGenericParameterType(string ediName)
		{
			return null;
		}

		protected override EntityDataInfoBase[] CreateEDIArray(string ediName)
		{
			StringBuilder sb = new StringBuilder();
			sb.Append("select * from reportfiles where Item = @ItemName ");
			// The provider's own Parameters go straight to the query, so they must supply
			// @ItemName.
			var result = DataDBFactory.DBCreate().ExecuteRead<List<ReportFileEDI>>(sb.ToString(), this.Parameters);
			return result.ToArray();
		}
	}
}
