/*
 * Lists an item's XML report files. Each report returned by XmlDeploymentDAL for the "Item"
 * parameter is copied into an XmlReportFileEDI.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Engines;
using System;
using System.Linq;


// compilation of generated files may generate warnings because of newer language
#pragma warning disable 1591, 0219
#pragma warning restore 1591, 0219

namespace Configurator
{
	/// <summary>XmlReportFileEDI Entity data info provider</summary>
	public class XmlReportFilesEDIProvider : Pellarex.EstroAF.Engines.EntityDataInfoProviderBase
	{
		protected override System.Type GetEDIType(string ediName)
		{
			return typeof(XmlReportFileEDI);
		}

		protected override System.Type GetGenericParameterType(string ediName)
		{
			return null;
		}

		protected override EntityDataInfoBase[] CreateEDIArray(string ediName)
		{
			// The "Item" value is cast to string, so a value of any other type throws an
			// InvalidCastException.
			var reports = XmlDeploymentDAL.GetReports((string)base.Parameters.FindByName("Item").Value);
            // Only Item and Name are carried over from each report.
            return reports.Select(f => new XmlReportFileEDI() { Item = f.Item, Name = f.Name }).ToArray();
		}
    }
}
