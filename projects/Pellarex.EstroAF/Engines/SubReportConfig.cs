/*
 * Describes a subreport by name, with record-selection and formula parameters and a list of
 * locations. Each location names a report table and an Action that fills it; the SubReportInfo
 * constructor leaves nothing null.
 */
using System;
using System.Collections.Generic;

namespace Pellarex.EstroAF.Engines
{
	#region class Location
	public class Location
	{
		public Location()
		{
		}

		public string ReportTable { get; set; }
		/// <summary>
		/// Obsolete with error set to true makes any use of TempTable or Emulate fail to compile.
		/// </summary>
		[Obsolete("Definire la Action FillReportTable", true)]
		public TempTable TempTable { get; set; }
		[Obsolete("Definire la Action FillReportTable", true)]
		public bool Emulate { get; set; }
		public Action FillReportTable { get; set; }
	}
	#endregion class Location

	#region class SubReportInfo
	public class SubReportInfo
	{
		public DataParameters RecordSelections { get; set; }
		public DataParameters Formulas { get; set; }
		public List<Location> Locations { get; set; }
		public string Name { get; set; }

		public SubReportInfo()
		{
			RecordSelections = new DataParameters();
			Formulas = new DataParameters();
			Locations = new List<Location>();
			Name = string.Empty;
		}
	}
	#endregion class SubReportInfo
}
