/*
 * Exports and imports cost-centre budget rows as Excel workbooks from a modal dialog. Read copies
 * the operation type, budget code, description, periodicity and esercizio from the parameter
 * entity onto the modal entity. Action then routes the "Ok" action through EseguiOperazione to
 * either EsportaBudget or ImportaBudget. Export reads ANABudgetCdcRighe for the budget code,
 * writes one sheet to a temporary .xlsx file and returns it serialized in the result data. Import
 * picks a file schema by periodicity and hands the uploaded bytes to ImportaFileDataLayer,
 * returning the parsed rows and any messages.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Engines;

using OfficeOpenXml;

namespace Pellarex.Analitica
{
	public class SelezioneFileBudgetCdcEngine : ModalEngineBase
	{
		#region fields
		#endregion

		#region properties

		/// <summary>
		/// Casts the shared mEntity, so it is only usable after Read has assigned an entity of this
		/// type; an entity of any other type throws InvalidCastException.
		/// </summary>
		protected SelezioneFileBudgetCdcEntity Entity => (SelezioneFileBudgetCdcEntity)this.mEntity;

		#endregion

		protected SelezioneFileBudgetCdcEngine(string itemName) : base(itemName) { }

		protected override AbstractModalEntity Read(GenericParamEntity param)
		{
			// base.Read must run first because it builds the entity that the Entity cast reads. If
			// param is not the budget parameter type, the entity is returned without these five
			// fields.
			this.mEntity = base.Read(param);
			if (param is SelezioneFileBudgetCdcParamEntity paramEntity)
			{
				this.Entity.TipoOperazione = paramEntity.TipoOperazione;
				this.Entity.CodBudget = paramEntity.CodBudget;
				this.Entity.Descrizione = paramEntity.Descrizione;
				this.Entity.Periodicita = paramEntity.Periodicita;
				this.Entity.CodEsercizio = paramEntity.CodEsercizio;
			}
			return this.mEntity;
		}

		/// <summary>
		/// Only "Ok" does any work; any other action name returns null rather than an empty result.
		/// </summary>
		protected override ResultEntity Action(string actionName)
		{
			ResultEntity result = null;
			if (actionName == "Ok")
			{
				result = this.EseguiOperazione();
			}
			return result;
		}

		private ResultEntity EseguiOperazione()
		{
			var result = new ResultEntity();

			// Any value other than Esportazione, including an unset one, goes to import.
			if (this.Entity.TipoOperazione == TipoOperazioneBudgetCdc.Esportazione)
			{
				result = this.EsportaBudget();
			}
			else
			{
				result = this.ImportaBudget();
			}

			return result;
		}

		private ResultEntity EsportaBudget()
		{
			var result = new ResultEntity();

			DataDB dataDB = DataDBFactory.DBCreate();

			var query = String.Empty;

			// Annual budgets get one output row per table row, sorted by budget, centre,
			// sub-centre, account and period start.
			if (this.Entity.Periodicita == PeriodicitaBudgetCdc.Annuale)
			{
				query = @"SELECT CodBudget, CodCdc, DescrizioneCdc, CodSottoCentro, CodConto, DataInizioPeriodo, Descrizione, ImportoBudget, DescrizioneSottoCdc 
                       FROM ANABudgetCdcRighe 
                       WHERE CodBudget = @CodBudget
                       ORDER BY CodBudget, CodCdc, CodSottoCentro, CodConto, DataInizioPeriodo";
			}
			else
			{
				// Monthly budgets become one row per budget, centre, sub-centre, account and
				// description. The month of DataInizioPeriodo picks one of twelve pivot columns,
				// amounts in the same month are summed, and ISNULL turns months with no rows into
				// 0. For example, two rows of 100 and 50 that both start in March, with none in
				// April, give Mar = 150 and Apr = 0.
				query = @"SELECT CodBudget, CodCdc, DescrizioneCDC, CodConto, CodSottoCentro, DescrizioneSottoCdc, Descrizione, SUM(ImportoBudget) AS ImportoBudget,
			                       SUM(ISNULL([1], 0)) AS Gen, SUM(ISNULL([2], 0)) AS Feb, SUM(ISNULL([3], 0)) AS Mar, SUM(ISNULL([4], 0)) AS Apr, 
			                       SUM(ISNULL([5], 0)) AS Mag, SUM(ISNULL([6], 0)) AS Giu, SUM(ISNULL([7], 0)) AS Lug, SUM(ISNULL([8], 0)) AS Ago, 
			                       SUM(ISNULL([9], 0)) AS [Set], SUM(ISNULL([10], 0)) AS Ott, SUM(ISNULL([11], 0)) AS Nov, SUM(ISNULL([12], 0)) AS Dic
	                        FROM
	                        (
		                        SELECT CodBudget, CodCdc, DescrizioneCDC, CodConto, CodSottoCentro, DescrizioneSottoCdc, Descrizione, ImportoBudget,
				                        YEAR(r.DataInizioPeriodo) AS Anno, 
				                        DATEPART(MONTH, r.DataInizioPeriodo) Months,
				                        r.ImportoBudget AS TotaleMese
		                        FROM ANABudgetCdcRighe r
		                        where CodBudget = @CodBudget
	                        )

	                        AS Data PIVOT(SUM(TotaleMese) FOR 
	                        Months IN([1], [2], [3], [4], [5], [6], [7], [8], [9], [10], [11], [12])) AS pvt
	                        GROUP BY CodBudget, CodCdc, DescrizioneCDC, CodConto, CodSottoCentro, DescrizioneSottoCdc, Descrizione;";
			}

			// The budget code is passed as a query parameter and is not concatenated into either
			// query text.
			var lista = dataDB.ExecuteRead<List<RigaBudgetCdc>>(query,
					new DataParameter("@CodBudget", DataType.String, this.Entity.CodBudget));

			// The workbook is written to a temporary .xlsx path, and that same path is handed to
			// BinaryResultEntity after saving.
			var filePath = TempFileHelper.GetTempFileName(".xlsx");
			var file = new FileInfo(filePath);
			var xls = new ExcelPackage(file);
			// The sheet is named after the budget code and description joined by "-", adapted to
			// the characters and length Excel allows in sheet names.
			ExcelWorksheet ws = xls.Workbook.Worksheets.Add(ExcelWorksheetExt.NomeFoglio(this.Entity.CodBudget + "-" + this.Entity.Descrizione));

			var row = 1;

			// The header row must match the data layout below: nine columns, A to I, with the year
			// and amount for annual budgets, and nineteen columns, A to S, with one per month for
			// monthly ones. The bold range uses the same bounds.
			if (this.Entity.Periodicita == PeriodicitaBudgetCdc.Annuale)
			{
				ws.Cells[row, 1].Value = "Codice Budget";
				ws.Cells[row, 2].Value = "Centro di Costo";
				ws.Cells[row, 3].Value = "Descrizione Centro di Costo";
				ws.Cells[row, 4].Value = "SottoCentro di Costo";
				ws.Cells[row, 5].Value = "Descrizione Sotto Centro";
				ws.Cells[row, 6].Value = "Conto";
				ws.Cells[row, 7].Value = "Descrizione Conto";
				ws.Cells[row, 8].Value = "Periodo";
				ws.Cells[row, 9].Value = "Importo";

				ws.Cells["A1:I1"].Style.Font.Bold = true;
			}
			else
			{
				ws.Cells[row, 1].Value = "Codice Budget";
				ws.Cells[row, 2].Value = "Centro di Costo";
				ws.Cells[row, 3].Value = "Descrizione Centro di Costo";
				ws.Cells[row, 4].Value = "SottoCentro di Costo";
				ws.Cells[row, 5].Value = "Descrizione Sotto Centro";
				ws.Cells[row, 6].Value = "Conto";
				ws.Cells[row, 7].Value = "Descrizione Conto";
				ws.Cells[row, 8].Value = "Gennaio";
				ws.Cells[row, 9].Value = "Febbraio";
				ws.Cells[row, 10].Value = "Marzo";
				ws.Cells[row, 11].Value = "Aprile";
				ws.Cells[row, 12].Value = "Maggio";
				ws.Cells[row, 13].Value = "Giugno";
				ws.Cells[row, 14].Value = "Luglio";
				ws.Cells[row, 15].Value = "Agosto";
				ws.Cells[row, 16].Value = "Settembre";
				ws.Cells[row, 17].Value = "Ottobre";
				ws.Cells[row, 18].Value = "Novembre";
				ws.Cells[row, 19].Value = "Dicembre";

				ws.Cells["A1:S1"].Style.Font.Bold = true;
			}

			// Data starts on row 2, directly under the header.
			row += 1;

			// The currency symbol becomes a prefix in every amount's number format; a symbol
			// stored as "E" is shown as the euro sign.
			var valuta = AlbeTorCommon.GetValuta(this.AlbeTor).Simbolo;
			if (valuta == "E")
			{
				valuta = "€";
			}

			foreach (var riga in lista)
			{
				ws.Cells[row, 1].Value = riga.CodBudget;
				ws.Cells[row, 2].Value = riga.CodCdc;
				ws.Cells[row, 3].Value = riga.DescrizioneCdc;
				ws.Cells[row, 4].Value = riga.CodSottoCentro;
				ws.Cells[row, 5].Value = riga.DescrizioneSottoCdc;
				ws.Cells[row, 6].Value = riga.CodConto;
				ws.Cells[row, 7].Value = riga.Descrizione;

				if (this.Entity.Periodicita == PeriodicitaBudgetCdc.Annuale)
				{
					// Column 8 holds only the year of the period start, matching the "Periodo"
					// header.
					ws.Cells[row, 8].Value = riga.DataInizioPeriodo.Year;
					ws.Cells[row, 9].Value = riga.ImportoBudget;

					// With a "€" prefix, an amount of 1234.5 is shown with group separators and
					// two decimals, for example €1,234.50 under an English locale.
					ws.Cells[row, 9].Style.Numberformat.Format = valuta + "###,###,#0.00";
				}
				else
				{
					ws.Cells[row, 8].Value = riga.Gen;
					ws.Cells[row, 9].Value = riga.Feb;
					ws.Cells[row, 10].Value = riga.Mar;
					ws.Cells[row, 11].Value = riga.Apr;
					ws.Cells[row, 12].Value = riga.Mag;
					ws.Cells[row, 13].Value = riga.Giu;
					ws.Cells[row, 14].Value = riga.Lug;
					ws.Cells[row, 15].Value = riga.Ago;
					ws.Cells[row, 16].Value = riga.Set;
					ws.Cells[row, 17].Value = riga.Ott;
					ws.Cells[row, 18].Value = riga.Nov;
					ws.Cells[row, 19].Value = riga.Dic;

					// Each of the twelve month cells gets the same currency format as the annual
					// amount.
					ws.Cells[row, 8].Style.Numberformat.Format = valuta + "###,###,#0.00";
					ws.Cells[row, 9].Style.Numberformat.Format = valuta + "###,###,#0.00";
					ws.Cells[row, 10].Style.Numberformat.Format = valuta + "###,###,#0.00";
					ws.Cells[row, 11].Style.Numberformat.Format = valuta + "###,###,#0.00";
					ws.Cells[row, 12].Style.Numberformat.Format = valuta + "###,###,#0.00";
					ws.Cells[row, 13].Style.Numberformat.Format = valuta + "###,###,#0.00";
					ws.Cells[row, 14].Style.Numberformat.Format = valuta + "###,###,#0.00";
					ws.Cells[row, 15].Style.Numberformat.Format = valuta + "###,###,#0.00";
					ws.Cells[row, 16].Style.Numberformat.Format = valuta + "###,###,#0.00";
					ws.Cells[row, 17].Style.Numberformat.Format = valuta + "###,###,#0.00";
					ws.Cells[row, 18].Style.Numberformat.Format = valuta + "###,###,#0.00";
					ws.Cells[row, 19].Style.Numberformat.Format = valuta + "###,###,#0.00";
				}

				row += 1;
			}

			// The header written above guarantees that Dimension is not null, so auto-fit still
			// works when the query returns no rows.
			ws.Cells[ws.Dimension.Address].AutoFitColumns();
			xls.Save();

			// The saved file is wrapped and serialized into the result under "FileExcelExport" for
			// the caller to deliver.
			var binaryResultEntity = new BinaryResultEntity(filePath);
			result.Data.Add("FileExcelExport", SerializeHelper.DataContractSerialize(binaryResultEntity, false));

			return result;
		}

		private ResultEntity ImportaBudget()
		{
			var result = new ResultEntity();

			var tipoSchema = String.Empty;

			// The schema name follows Periodicita, so annual and monthly files are read with
			// separate import schemas.
			if (this.Entity.Periodicita == PeriodicitaBudgetCdc.Annuale)
			{
				tipoSchema = "BudgetCdc";
			}
			else
			{
				tipoSchema = "BudgetCdcMensile";
			}

			var schemaImportazione = AlbeTorCommon.GetSchemaImportazioneFile(this.AlbeTor, tipoSchema);

			// A missing or blank schema stops the import with a warning and leaves the result
			// without "RigheImportateXLS".
			if (String.IsNullOrWhiteSpace(schemaImportazione.SchemaImportazione))
			{
				result.MessageList.Add(new MessageItem("Manca lo schema importazione file per il budget centri di costo", -1, MessageType.Warning));
			}
			else
			{
				// The uploaded file bytes come from the entity, so BinaryResult must be set before
				// the Ok action runs.
				var memory = new MemoryStream(this.Entity.BinaryResult.Bytes);

				var importaFileDataLayer = base.CreateDataLayer<ImportaFileDataLayer>("ImportaFileDataLayer");
				importaFileDataLayer.Init(this.mItemName, memory, schemaImportazione);

				// The parsed rows are exposed as a list of the base row type
				// RigaBudgetCdcImportatoBase.
				var filed = importaFileDataLayer.FillFileBudgetCdc(2);

				result.Data.Add("RigheImportateXLS", filed.RigheImportate.Cast<RigaBudgetCdcImportatoBase>().ToList());

				// Parsing messages are passed on along with the rows, so an import that partly
				// fails still returns the rows that were read.
				if (filed.HasMessages)
				{
					result.MessageList.AddRange(filed.MessageList);
				}
			}

			return result;
		}

		/// <summary>
		/// Builds the period start for an imported row, using CodEsercizio as the year. Annual
		/// budgets get 1 January. Monthly ones get the first of the month named in Italian by
		/// Periodo, so esercizio N with "Marzo" gives 1 March of year N. A name that matches no
		/// case leaves DBHelper.NullDateValue. ParseExact throws FormatException if the esercizio
		/// text does not fit the yyyy pattern.
		/// </summary>
		private DateTime ImpostaDataInizioPeriodo(RigaBudgetCdcImportatoBase rigaLista)
		{
			var data = DBHelper.NullDateValue;

			if (this.Entity.Periodicita == PeriodicitaBudgetCdc.Annuale)
			{
				data = DateTime.ParseExact(this.Entity.CodEsercizio.ToString() + "-01-01", "yyyy-MM-dd", CultureInfo.InvariantCulture);
			}
			else
			{
				switch (rigaLista.Periodo)
				{
					case "Gennaio":
						data = DateTime.ParseExact(this.Entity.CodEsercizio.ToString() + "-01-01", "yyyy-MM-dd", CultureInfo.InvariantCulture);
						break;
					case "Febbraio":
						data = DateTime.ParseExact(this.Entity.CodEsercizio.ToString() + "-02-01", "yyyy-MM-dd", CultureInfo.InvariantCulture);
						break;
					case "Marzo":
						data = DateTime.ParseExact(this.Entity.CodEsercizio.ToString() + "-03-01", "yyyy-MM-dd", CultureInfo.InvariantCulture);
						break;
					case "Aprile":
						data = DateTime.ParseExact(this.Entity.CodEsercizio.ToString() + "-04-01", "yyyy-MM-dd", CultureInfo.InvariantCulture);
						break;
					case "Maggio":
						data = DateTime.ParseExact(this.Entity.CodEsercizio.ToString() + "-05-01", "yyyy-MM-dd", CultureInfo.InvariantCulture);
						break;
					case "Giugno":
						data = DateTime.ParseExact(this.Entity.CodEsercizio.ToString() + "-06-01", "yyyy-MM-dd", CultureInfo.InvariantCulture);
						break;
					case "Luglio":
						data = DateTime.ParseExact(this.Entity.CodEsercizio.ToString() + "-07-01", "yyyy-MM-dd", CultureInfo.InvariantCulture);
						break;
					case "Agosto":
						data = DateTime.ParseExact(this.Entity.CodEsercizio.ToString() + "-08-01", "yyyy-MM-dd", CultureInfo.InvariantCulture);
						break;
					case "Settembre":
						data = DateTime.ParseExact(this.Entity.CodEsercizio.ToString() + "-09-01", "yyyy-MM-dd", CultureInfo.InvariantCulture);
						break;
					case "Ottobre":
						data = DateTime.ParseExact(this.Entity.CodEsercizio.ToString() + "-10-01", "yyyy-MM-dd", CultureInfo.InvariantCulture);
						break;
					case "Novembre":
						data = DateTime.ParseExact(this.Entity.CodEsercizio.ToString() + "-11-01", "yyyy-MM-dd", CultureInfo.InvariantCulture);
						break;
					case "Dicembre":
						data = DateTime.ParseExact(this.Entity.CodEsercizio.ToString() + "-12-01", "yyyy-MM-dd", CultureInfo.InvariantCulture);
						break;
				}
			}

			return data;
		}
	}
}
