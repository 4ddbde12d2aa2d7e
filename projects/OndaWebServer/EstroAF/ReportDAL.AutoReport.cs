using DevExpress.XtraReports.UI;
using Pellarex.EstroAF.Core;
using System;
using System.Data;
using System.Linq;

namespace Pellarex.EstroAF
{
	public static partial class ReportDAL
	{
		/// <summary>
		/// Report automatico: una colonna di tabella (intestazione e dettaglio) per ogni definizione inclusa
		/// la cui proprietà è fra le colonne della query.
		/// </summary>
		static void BuildWithColumnDefinitions(XtraReport report, DataTable dt, ColumnDefinitions columnDef)
		{
			var headerRow = new XRTableRow();
			var detailRow = new XRTableRow();
			foreach(var def in columnDef.Where(d => d.Include && dt.Columns.Contains(d.Property)))
			{
				headerRow.Cells.Add(CreateHeaderCellFromDefinition(def));
				detailRow.Cells.Add(CreateDetailCellFromDefinition(def));
			}

			var headerTable = new XRTable { Name = "tableHeader" };
			headerTable.Rows.Add(headerRow);
			report.Bands[BandKind.PageHeader].Controls.Add(headerTable);

			var detailTable = new XRTable { Name = "tableDetail" };
			detailTable.Rows.Add(detailRow);
			report.Bands[BandKind.Detail].Controls.Add(detailTable);
		}

		/// <summary>
		/// Senza definizioni di colonna, le definizioni si ricavano dalle colonne della query.
		/// </summary>
		static void BuildWithoutColumnDefinitions(XtraReport report, DataTable dt)
		{
			BuildWithColumnDefinitions(report, dt, Builder.ColumnDefinitionBuilder.CreateDefinitions(dt.Columns));
		}
	}
}
