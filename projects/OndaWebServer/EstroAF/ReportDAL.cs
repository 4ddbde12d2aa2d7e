/*
 * Loads, runs, exports and saves DevExpress report layouts kept as .rpt files in two roots: a
 * shared standard folder and a per-tenant extensions folder. A report URL's first segment names
 * its root, and every file path is checked to stay inside that root. Execute turns on a strict
 * mode that is stored per request or per thread, and registers the caller's subreport parameters
 * so that parameterless Read calls for the same tenant, database and user can pick them up until
 * Execute returns. Update writes the layout bytes and then records the report either in a Peldero
 * text list or in the tenant's XML catalog, which is validated before it is saved. Static caches
 * hold database schemas, subreport parameters and per-run custom function values.
 */
using DevExpress.DataAccess.ConnectionParameters;
using DevExpress.DataAccess.Sql;
using DevExpress.XtraPrinting;
using DevExpress.XtraReports;
using DevExpress.XtraReports.Parameters;
using DevExpress.XtraReports.UI;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.WPF;
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using System.Xml.Linq;
using System.Xml.XPath;

namespace Pellarex.EstroAF
{
	public static partial class ReportDAL
	{
		/// <summary>
		/// Root names used as the first segment of a report URL, for example
		/// "xRptUser\Sales\Orders.rpt"; the auto root has no folder and marks generated reports
		/// that cannot be updated.
		/// </summary>
		const string StandardReportSource = "xRpt";
		const string ExtensionsReportSource = "xRptUser";
		const string AutoReportSource = "xRptAuto";

		/// <summary>
		/// The standard report root is the ServerFilesPath app setting joined with "xRpt", read
		/// once for the process.
		/// </summary>
		static readonly string mServerFilesReports = Path.Combine(ConfigurationManager.AppSettings["ServerFilesPath"], StandardReportSource);
		/// <summary>
		/// Cached DB schemas keyed "tenant#DBSource" by CreateDBSchemaKey; an entry is added once
		/// and never replaced here.
		/// </summary>
		static readonly ConcurrentDictionary<string, DBSchema> mDBSchemas = new ConcurrentDictionary<string, DBSchema>();
		/// <summary>
		/// Subreport parameters keyed "tenant#DBSource#user#name"; entries exist only while an
		/// Execute that supplied them is running.
		/// </summary>
		static readonly ConcurrentDictionary<string, SubReportInfo> mSubReportInfo = new ConcurrentDictionary<string, SubReportInfo>();
		/// <summary>
		/// Two-level store: custom function name, then run id (RID), then the cached value;
		/// CleanupStaleCustomFunctionStorage removes entries older than an hour.
		/// </summary>
		static readonly ConcurrentDictionary<string, ConcurrentDictionary<string, object>> mCustomFunctionStorage = new ConcurrentDictionary<string, ConcurrentDictionary<string, object>>();

		// hack necessario per diversificare il funzionamento di Read (permissivo) da Execute (strict)
		const string mExecutingKey = "ReportDAL.Executing";
		/// <summary>
		/// Per-thread backing value for Executing, used only when there is no HttpContext.
		/// </summary>
		[ThreadStatic] static bool mExecutingFallback = false;
		/// <summary>
		/// True while Execute is running; it is kept in HttpContext.Items for web requests so each
		/// request has its own flag, otherwise in the thread-static field. Read uses it to decide
		/// whether load errors are swallowed, and InitializeReport uses it to decide whether record
		/// selections are applied.
		/// </summary>
		static bool Executing
		{
			get
			{
				if(HttpContext.Current == null)
				{
					return mExecutingFallback;
				}
				IDictionary hcItems = HttpContext.Current.Items;

				// A missing key reads as false, so a request that never called Execute is
				// permissive.
				return hcItems.Contains(mExecutingKey) && Convert.ToBoolean(hcItems[mExecutingKey]);
			}
			set
			{
				if(HttpContext.Current == null)
				{
					mExecutingFallback = value;
				}
				else
				{
					HttpContext.Current.Items[mExecutingKey] = value;
				}
			}
		}

		/// <summary>
		/// Extension reports are listed before standard ones, so a file present in both roots
		/// appears twice, extension URL first.
		/// </summary>
		public static List<string> ReadUrls(bool hideSubreports)
		{
			var results = new List<string>();
			ReadUrlsCore(GetExtensionsReports(), results, ExtensionsReportSource, hideSubreports);
			ReadUrlsCore(mServerFilesReports, results, StandardReportSource, hideSubreports);
			return results;
		}
		/// <summary>
		/// Missing folders add nothing rather than throwing; only .rpt files match, compared
		/// without regard to case.
		/// </summary>
		static void ReadUrlsCore(string folder, List<string> results, string reportSource, bool hideSubreports)
		{
			if(!Directory.Exists(folder))
			{
				return;
			}
			var entries = SetupHelper.GetFileEntries(folder);
			foreach(var entry in entries)
			{
				if(String.Equals(Path.GetExtension(entry.Name), ".rpt", StringComparison.OrdinalIgnoreCase))
				{
					// Relative names are normalised to backslashes, because URLs are later split
					// on '\' to find the root.
					var reportFile = entry.RelativeFileName.Replace("/", "\\");
					if(!hideSubreports || !IsSubReport(reportFile))
					{
						var reportUrl = ToReportUrl(reportFile, reportSource);
						results.Add(reportUrl);
					}
				}
			}
		}
		/// <summary>
		/// A subreport is any file whose name starts with "Sub_" in any case, for example
		/// "sub_Detail.rpt".
		/// </summary>
		static bool IsSubReport(string reportFile)
		{
			return Path.GetFileName(reportFile).StartsWith("Sub_", StringComparison.OrdinalIgnoreCase);
		}

		/// <summary>
		/// A null pars means the call did not come from Execute, for example the designer, and
		/// parameters are then looked up from the subreport registry. Load errors become an empty
		/// report only in that case and only outside Execute; during Execute they propagate.
		/// </summary>
		public static XtraReport Read(string reportFile, DEReportParams pars = null)
		{
			bool fromDesigner = pars == null;
			if(fromDesigner)
			{
				pars = CreateSubReportParams(reportFile);
			}
			try
			{
				return InitializeReport(reportFile, pars);
			}
			catch(Exception) when(fromDesigner && !Executing)
			{
				// in lettura dal designer un report non caricabile viene sostituito da uno vuoto
				return new XtraReport();
			}
		}
		/// <summary>
		/// Copies Locations, RecordSelections and Formulas from the registry entry that matches
		/// this file name for the current tenant, DB and user. This only finds an entry while
		/// Execute for the same key is in progress.
		/// </summary>
		static DEReportParams CreateSubReportParams(string reportFile)
		{
			var subReportInfoKey = CreateSubReportInfoKey(reportFile);
			var pars = new DEReportParams();

			if(mSubReportInfo.TryGetValue(subReportInfoKey, out var info))
			{
				pars.Locations = info.Locations;
				pars.RecordSelections = info.RecordSelections;
				pars.Formulas = info.Formulas;
			}
			else
			{
				// se mancanti, vengono creati vuoti
				pars.Locations = new List<Location>();
				pars.RecordSelections = new DataParameters();
				pars.Formulas = new DataParameters();
			}
			return pars;
		}
		/// <summary>
		/// Order matters: the layout is loaded and its connection replaced first, then default
		/// formulas are added before parameters are copied, so the defaults reach the report's
		/// parameters. Record selection runs last and only while executing.
		/// </summary>
		static XtraReport InitializeReport(string reportFile, DEReportParams pars)
		{
			var xReport = CreateReport(reportFile, pars);
			AddEstroFormulas(pars);
			SetParameters(pars.Formulas, xReport);
			if(Executing)
			{
				// in read non settiamo le recordselection
				var sqlds = (SqlDataSource)xReport.DataSource;
				SetRecordSelection(pars.RecordSelections, sqlds);
			}
			return xReport;
		}
		/// <summary>
		/// Splits a URL such as "xRpt\Sales\Orders.rpt" into the root "xRpt" and the path
		/// "Sales\Orders.rpt". The extensions root wins even when pars.IsAuto is set, and auto is
		/// chosen before the standard root, whatever prefix an auto URL carries.
		/// </summary>
		static XtraReport CreateReport(string reportFile, DEReportParams pars)
		{
			var result = reportFile.Split('\\');
			reportFile = String.Join("\\", result.Skip(1));

			if(string.Equals(result[0], ExtensionsReportSource, StringComparison.OrdinalIgnoreCase))
			{
				var reportPath = CombineInsideFolder(GetExtensionsReports(), reportFile);
				return CreateReport(reportFile, reportPath, ExtensionsReportSource, pars);
			}
			else if(pars.IsAuto)
			{
				return CreateAutoReport(reportFile, pars);
			}
			else if(String.Equals(result[0], StandardReportSource, StringComparison.OrdinalIgnoreCase))
			{
				var reportPath = CombineInsideFolder(mServerFilesReports, reportFile);
				return CreateReport(reportFile, reportPath, StandardReportSource, pars);
			}
			else
			{
				throw new InvalidOperationException("File di report con un percorso non valido: " + reportFile);
			}
		}
		/// <summary>
		/// The name is the bare file name, while DisplayName rebuilds the full URL.
		/// RequestParameters is off so values come only from SetParameters, and the connection
		/// stored in the file is always replaced.
		/// </summary>
		static XtraReport CreateReport(string reportFile, string reportPath, string reportSource, DEReportParams pars)
		{
			var report = new XtraReport();
			using(var fs = File.OpenRead(reportPath))
			{
				report.LoadLayout(fs);
			}
			report.Name = Path.GetFileName(reportFile);
			report.DisplayName = ToReportUrl(reportFile, reportSource);
			report.RequestParameters = false;

			SetDataSourceCnn(report);

			return report;
		}
		static void SetDataSourceCnn(XtraReport xReport)
		{
			// 26.10.2017: la DS è bindata nel file RPT per usarla col designer
			// al momento del caricamento viene sostituita con quella calcolata
			var dbParams = GetMsSqlConnectionParameters();
			// The second argument also collects data sources nested in the report; every one gets
			// the current user's database connection and is renamed after that database.
			var sqldss = DataSourceManager.GetDataSources<SqlDataSource>(xReport, true);
			foreach(var sqlds in sqldss)
			{
				sqlds.Name = dbParams.DatabaseName;
				sqlds.ConnectionParameters = dbParams;
			}
		}

		/// <summary>
		/// Auto reports are never updatable, and standard reports only when
		/// CanDesignStandardReports is on; any other first segment, including extensions, returns
		/// true.
		/// </summary>
		public static bool CanUpdate(string reportUrl)
		{
			var extensionName = reportUrl.Split('\\')[0];
			if(String.Equals(extensionName, AutoReportSource, StringComparison.OrdinalIgnoreCase))
			{
				return false;
			}

			if(!CanDesignStandardReports() && String.Equals(extensionName, StandardReportSource, StringComparison.OrdinalIgnoreCase))
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Checks run before anything is written: permission, a non-blank description, and a
		/// non-blank file name. A new report whose file already exists returns an error message
		/// instead of throwing. Only after the bytes are written is the catalog updated. Catalog
		/// errors are added to the returned result or thrown; the written file is not rolled back.
		/// </summary>
		public static ResultEntity Update(string reportUrl, byte[] reportBytes, ReportUpdateContext updateContext)
		{
			if(!CanUpdate(reportUrl))
			{
				throw new InvalidOperationException("Non è possibile aggiornare il report " + reportUrl);
			}
			if(String.IsNullOrWhiteSpace(updateContext.ReportDescription))
			{
				throw new ArgumentException("Inserire una Descrizione per il report");
			}

			var splitted = reportUrl.Split('\\');
			string rootReportDirectory;
			var reportFile = String.Join("\\", splitted.Skip(1));
			// "xRptUser\Sales\.rpt" gives the file name "" without extension and is rejected.
			if(String.IsNullOrWhiteSpace(Path.GetFileNameWithoutExtension(reportFile)))
			{
				throw new ArgumentException("Inserire un Nome per il file di report");
			}
			var skipSDPUpdate = false;
			// Standard reports live in the shared folder and are never recorded in a tenant
			// catalog.
			if(String.Equals(splitted[0], StandardReportSource, StringComparison.OrdinalIgnoreCase))
			{
				rootReportDirectory = mServerFilesReports;
				skipSDPUpdate = true;
			}
			else
			{
				rootReportDirectory = GetExtensionsReports();
			}
			var destPath = CombineInsideFolder(rootReportDirectory, reportFile);
			// Creates any missing subfolders of the target path; an existing folder is left as it
			// is.
			SetupHelper.FolderCreate(Path.GetDirectoryName(destPath), FolderCreateEnum.SkipIfExists);

			var result = new ResultEntity();
			if(updateContext.ReportState == EntityState.Added && File.Exists(destPath))
			{
				result.MessageList.Add(new MessageItem("Esiste già un file di report con lo stesso nome " + reportUrl, -1, MessageType.Error));
				return result;
			}

			File.WriteAllBytes(destPath, reportBytes);

			// Subreports and saves from the SDK or a script only write the file; the others are
			// recorded in the Peldero list, the auto catalog node or the override catalog node,
			// depending on path and context.
			if(!skipSDPUpdate && !IsSubReport(reportFile) && !updateContext.IsFromSDK && !updateContext.IsFromScript)
			{
				if(reportFile.StartsWith(@"Peldero\", StringComparison.OrdinalIgnoreCase))
				{
					SaveTXTReportOverride(rootReportDirectory, reportFile, updateContext, result);
				}
				else if(updateContext.IsAutoReport)
				{
					SaveSDPReportAuto(updateContext, result);
				}
				else
				{
					SaveSDPReportOverride(reportFile, updateContext, result);
				}
			}
			return result;
		}

		/// <summary>
		/// The finally block removes the registered subreports and clears the flag even when
		/// loading fails, so later Read calls are permissive again and the shared registry does not
		/// keep this run's entries.
		/// </summary>
		public static XtraReport Execute(string reportFile, DEReportParams pars)
		{
			try
			{
				Executing = true;
				InitializeSubReportInfo(pars);
				return InitializeReport(reportFile, pars);
			}
			finally
			{
				CleanupSubReportInfo(pars);
				Executing = false;
			}
		}

		/// <summary>
		/// Exports into memory. A FileType not in the switch gives an empty stream, and Position is
		/// reset so the caller reads from the start.
		/// </summary>
		public static Stream Export(string reportFile, DEReportParams pars)
		{
			var report = Execute(reportFile, pars);

			var stream = new MemoryStream();

			switch(pars.FileType)
			{
				case ReportOuputType.PdfFormat:
					report.ExportToPdf(stream);
					break;

				case ReportOuputType.MsExcel:
					// RawDataMode exports cell values without the report's visual layout.
					report.ExportToXlsx(stream, new XlsxExportOptions { RawDataMode = true });
					break;

				case ReportOuputType.MsWord:
					report.ExportToDocx(stream);
					break;

				case ReportOuputType.Html:
					report.ExportToHtml(stream);
					break;

				case ReportOuputType.NativeReport:
					report.SaveLayoutToXml(stream);
					break;
			}
			stream.Position = 0;

			return stream;
		}

		static void InitializeSubReportInfo(DEReportParams pars)
		{
			// Registers each subreport under its user-scoped key, replacing any entry that has the
			// same key.
			pars.SubReports.ForEach(x => mSubReportInfo[CreateSubReportInfoKey(x.Name)] = x);
		}
		static void CleanupSubReportInfo(DEReportParams pars)
		{
			pars.SubReports.ForEach(x => mSubReportInfo.TryRemove(CreateSubReportInfoKey(x.Name), out _));
		}
		/// <summary>
		/// Key example: "xRpt\Sales\Sub_Detail.rpt" becomes "Sub_Detail.rpt", then "Detail.rpt",
		/// then "Detail", giving "tenant#source#user#Detail". Every "Sub_" in the name is removed,
		/// so a subreport and its "Sub_" file share one key.
		/// </summary>
		static string CreateSubReportInfoKey(string reportFile)
		{
			var uc = UserContextCore.Current;
			var subReportName = Path.GetFileNameWithoutExtension(Regex.Replace(Path.GetFileName(reportFile), "Sub_", String.Empty, RegexOptions.IgnoreCase));
			return String.Format("{0}#{1}#{2}#{3}", uc.IdTenant, uc.DatabaseInfo.DBSource, UserContextCore.Current.User, subReportName);
		}

		/// <summary>
		/// Builds a report from a Portrait or Landscape template plus the caller's SQL; any other
		/// template value throws before a file is opened.
		/// </summary>
		static XtraReport CreateAutoReport(string reportFile, DEReportParams pars)
		{
			string reportFileTemplate;
			switch(pars.TemplateAuto)
			{
				case DEReportTemplate.Portrait:
					reportFileTemplate = "Portrait.rpt";
					break;

				case DEReportTemplate.Landscape:
					reportFileTemplate = "Landscape.rpt";
					break;

				default:
					throw new InvalidOperationException(String.Format("Template report automatico non valido: {0}", pars.TemplateAuto));
			}

			var report = new XtraReport();
			using(var fs = File.OpenRead(Path.Combine(mServerFilesReports, "Template", reportFileTemplate)))
			{
				report.LoadLayout(fs);
			}
			report.Name = Path.GetFileName(reportFile);
			report.DisplayName = ToReportUrl(reportFile, AutoReportSource);
			report.RequestParameters = false;

			// The template's own data source is kept; only its connection is replaced, then the
			// query "selectQuery" is added, filled and made the report's data member.
			var ds = (SqlDataSource)report.DataSource;

			SetDataSourceCnn(report);

			var sql = pars.SqlAuto;
			var query = new CustomSqlQuery { Name = "selectQuery", Sql = sql };
			ds.Queries.Add(query);
			ds.Fill();
			report.DataMember = "selectQuery";

			var dbInfo = GetDatabaseInfo();
			var dataDB = DataDBFactory.DBCreate(dbInfo);
			var dt = new DataTable();
			// Appending " where 0=1" returns no rows, so dt gets only the column names and types
			// used to lay out the columns.
			dataDB.ExecuteRead(dt, sql + " where 0=1");

			ColumnDefinitions columnDef = null;
			// Column definitions are optional XML. When they are blank, the layout is built from
			// dt's columns alone.
			if(!String.IsNullOrWhiteSpace(pars.ColumnDefinitionsAuto))
			{
				var xDoc = new System.Xml.XmlDocument();
				xDoc.LoadXml(pars.ColumnDefinitionsAuto);
				columnDef = Builder.ColumnDefinitionBuilder.ConvertToColumnDefinition(xDoc.DocumentElement, true);
			}
			if(columnDef != null)
			{
				BuildWithColumnDefinitions(report, dt, columnDef);
			}
			else
			{
				BuildWithoutColumnDefinitions(report, dt);
			}

			return report;
		}
		/// <summary>
		/// Width in report units is taken directly from the character count, for example 12
		/// characters give a width of 12.
		/// </summary>
		static float GetCellWidthF(AbstractDefinition columnDef)
		{
			return columnDef.CharNumber;
		}
		static XRTableCell CreateHeaderCellFromDefinition(AbstractDefinition columnDef)
		{
			var cell = new XRTableCell();
			cell.WidthF = GetCellWidthF(columnDef);
			cell.Text = columnDef.Description;
			return cell;
		}
		/// <summary>
		/// Dates go through FormatDate. Numbers with a named format go through FormatNumber with
		/// that format's decimals, for example "FormatNumber([Qty], 2)". Anything else binds the
		/// raw column value.
		/// </summary>
		static XRTableCell CreateDetailCellFromDefinition(AbstractDefinition columnDef)
		{
			var cell = new XRTableCell() { WidthF = GetCellWidthF(columnDef) };
			if(columnDef is DateDefinition)
			{
				cell.ExpressionBindings.Add(new ExpressionBinding("BeforePrint", "Text", "FormatDate([" + columnDef.Property + "])"));
			}
			else if(columnDef is AbstractNumericDefinition numDef && !String.IsNullOrWhiteSpace(numDef.FormatInfoName))
			{
				var fi = UserContext.Current.FormatInfoList[numDef.FormatInfoName];
				cell.ExpressionBindings.Add(new ExpressionBinding("BeforePrint", "Text", string.Format("FormatNumber([{0}], {1})", columnDef.Property, fi.DecimalNumber)));
			}
			else
			{
				// una colonna numerica potrebbe contenere valori alfa
				// per evitare errori ricorriamo alla formula di default ([Col]) e non usiamo nessun formato per la cella
				cell.ExpressionBindings.Add(new ExpressionBinding("BeforePrint", "Text", "[" + columnDef.Property + "]"));
			}
			return cell;
		}

		/// <summary>
		/// Matches report parameters to formulas by name without regard to case; unmatched
		/// parameters keep their layout value. On failure, the name of the parameter being
		/// processed is attached to the exception before it is rethrown.
		/// </summary>
		static void SetParameters(DataParameters formulas, XtraReport xReport)
		{
			var lastParameter = "";
			try
			{
				foreach(DevExpress.XtraReports.Parameters.Parameter entry in xReport.Parameters)
				{
					lastParameter = entry.Name;
					var par = formulas.OfType<DataParameter>().FirstOrDefault(a => a.Name.ToLower() == entry.Name.ToLower());
					if(par != null)
					{
						entry.Value = par.Value;
					}
				}
			}
			catch(Exception ex)
			{
				ex.AddInfo("last parameter", lastParameter);
				throw;
			}
		}
		/// <summary>
		/// Rewrites the first query's SQL to add the record selection as a WHERE condition with
		/// matching query parameters. Nothing happens when there is no data source or no query.
		/// </summary>
		static void SetRecordSelection(DataParameters recordSelection, SqlDataSource ds)
		{
			if(ds == null || ds.Queries.Count == 0)
			{
				return;
			}

			// con %
			foreach(DataParameter item in recordSelection)
			{
				// String LIKE filters get a trailing wildcard only when they have none: "ABC"
				// becomes "ABC%", while "A%C" is kept as it is.
				if(item.Type == DataType.String && item.Operator == Operator.Like)
				{
					string valorePar = item.Value.ToString();
					if(!valorePar.Contains("%"))
					{
						item.Value = valorePar + "%";
					}
				}
			}

			// usiamo la sql di default, la prima di tutte le query
			// sfruttiamo il meccanismo automatico di DX
			string sql;
			// A designer-built SelectQuery is turned into SQL text using the cached schema, then
			// replaced at index 0 by a CustomSqlQuery with the same name and parameters, so its
			// text can be edited below. The connection must be open for the schema to be read.
			if(ds.Queries[0] is SelectQuery dxQuery)
			{
				// connection dev'essere aperta
				ds.Connection.Open();
				EnsureDBSchemaCore(ds.Connection);
				
				// una volta calcolata la si fissa in una query personalizzata
				sql = dxQuery.GetSql(mDBSchemas[CreateDBSchemaKey()]);
				ds.Queries.Remove(dxQuery);

				// si infila la nostra al primo posto
				var customQuery = new CustomSqlQuery { Name = dxQuery.Name, Sql = sql };
				dxQuery.Parameters.ForEach(a => customQuery.Parameters.Add(a));
				ds.Queries.Insert(0, customQuery);

				ds.Connection.Close();
			}
			// mettiamola a mano per la personalizzazione                    
			var query = (CustomSqlQuery)ds.Queries[0];
			sql = query.Sql;

			string strappendOrderBy = "";

			// Example: "SELECT * FROM T WHERE a=1 ORDER BY b" becomes "SELECT * FROM T WHERE ( a=1
			// ) AND <selection> ORDER BY b". The ORDER BY is cut and put back at the end, and the
			// old condition is wrapped in brackets so that OR inside it cannot escape the AND.
			if(recordSelection.Count > 0)
			{
				// ellimino le eventuali order by e le rimetto a fine istruzione
				if(sql.ToLower().Contains("order by"))
				{
					int index = sql.IndexOf("order by", StringComparison.OrdinalIgnoreCase);
					strappendOrderBy = sql.Substring(index);
					sql = sql.Substring(0, index);
				}

				// aggiungo la condizione di record selection
				if(!sql.ToLower().Contains("where"))
				{
					sql += " WHERE ";
				}
				else
				{
					int whereIndex = sql.IndexOf("where", StringComparison.OrdinalIgnoreCase) + 5;
					sql = sql.Substring(0, whereIndex) + " (" + sql.Substring(whereIndex) + ") AND ";
				}
				query.Sql = sql + " " + DataParametersConverter.ToDbWhereStatement(recordSelection) + " " + strappendOrderBy;

				// Each selection value becomes a query parameter named after it, with the value's
				// runtime type, so a null Value would throw here.
				recordSelection.Cast<DataParameter>().ToList().ForEach(delegate (DataParameter a) {
					query.Parameters.Add(new QueryParameter(a.Name, a.Value.GetType(), a.Value));
				});
			}
			// Refreshes the data source's result schema after its queries changed.
			ds.RebuildResultSchema();
		}

		/// <summary>
		/// Warms the schema cache for the current tenant and DB source, using the same connection
		/// parameters the reports get.
		/// </summary>
		public static void EnsureDBSchema()
		{
			// utilizziamo la connessione opportunamente bindata
			var dbParams = GetMsSqlConnectionParameters();
			using(var connection = new SqlDataConnection(UserContextCore.Current.DatabaseInfo.DBSource, dbParams))
			{
				connection.Open();
				EnsureDBSchemaCore(connection);
			}
		}
		/// <summary>
		/// The schema is read only when the key is missing. Two threads can both read it, and the
		/// last write wins.
		/// </summary>
		static void EnsureDBSchemaCore(SqlDataConnection cnn)
		{
			var dbKey = CreateDBSchemaKey();
			if(!mDBSchemas.ContainsKey(dbKey))
			{
				mDBSchemas[dbKey] = cnn.GetDBSchema();
			}
		}
		static string CreateDBSchemaKey()
		{
			var uc = UserContextCore.Current;
			return String.Format("{0}#{1}", uc.IdTenant, uc.DatabaseInfo.DBSource);
		}

		/// <summary>
		/// Adds default formulas only when the caller did not supply them, so caller values always
		/// win. DivisaBase is added only when the user context has CodDivisaBase; the rest come
		/// from the user context, format settings and pars. _RID is a fresh run id for each call.
		/// </summary>
		static void AddEstroFormulas(DEReportParams pars)
		{
			if(UserContext.Current.GetData("CodDivisaBase") != null && !pars.Formulas.Contains("DivisaBase"))
			{
				pars.Formulas.Add(new DataParameter("DivisaBase", DataType.String, UserContext.Current.GetData("CodDivisaBase").ToString()));

			}
			if(!pars.Formulas.Contains("DivisaBaseSimbolo"))
			{
				pars.Formulas.Add(new DataParameter("DivisaBaseSimbolo", DataType.String, UserContext.Current.FormatInfoList["ValutaBase"].Symbol));
			}
			if(!pars.Formulas.Contains("DivisaBaseDecimali"))
			{
				pars.Formulas.Add(new DataParameter("DivisaBaseDecimali", DataType.Int, UserContext.Current.FormatInfoList["ValutaBase"].DecimalNumber));
			}
			if(!pars.Formulas.Contains("DivisaBaseDecimaliMag"))
			{
				pars.Formulas.Add(new DataParameter("DivisaBaseDecimaliMag", DataType.Int, UserContext.Current.FormatInfoList["ValoreMagazzino"].DecimalNumber));
			}
			if(!pars.Formulas.Contains("DivisaBaseDecimaliValUnit"))
			{
				pars.Formulas.Add(new DataParameter("DivisaBaseDecimaliValUnit", DataType.Int, UserContext.Current.FormatInfoList["ValoreUnitario"].DecimalNumber));
			}
			if(!pars.Formulas.Contains("QuantitaDecimali"))
			{
				pars.Formulas.Add(new DataParameter("QuantitaDecimali", DataType.Int, UserContext.Current.FormatInfoList["Quantita"].DecimalNumber));
			}
			if(!pars.Formulas.Contains("QuantitaMagDecimali"))
			{
				pars.Formulas.Add(new DataParameter("QuantitaMagDecimali", DataType.Int, UserContext.Current.FormatInfoList["QuantitaMagazzino"].DecimalNumber));
			}
			if(!pars.Formulas.Contains("_H1C"))
			{
				pars.Formulas.Add(new DataParameter("_H1C", DataType.String, pars.Header));
			}
			if(!pars.Formulas.Contains("_H1L"))
			{
				pars.Formulas.Add(new DataParameter("_H1L", DataType.String, UserContext.Current.User));
			}
			if(!pars.Formulas.Contains("_H1R"))
			{
				pars.Formulas.Add(new DataParameter("_H1R", DataType.String, UserContext.Current.RagioneSociale));
			}
			if(!pars.Formulas.Contains("_H2C"))
			{
				pars.Formulas.Add(new DataParameter("_H2C", DataType.String, pars.HeaderSelection));
			}
			if(!pars.Formulas.Contains("_RID"))
			{
				pars.Formulas.Add(new DataParameter("_RID", DataType.String, CreateRID()));
			}
			if(!pars.Formulas.Contains("UserName"))
			{
				pars.Formulas.Add(new DataParameter("UserName", DataType.String, UserContext.Current.User));
			}
			if(!pars.Formulas.Contains("ItemName"))
			{
				pars.Formulas.Add(new DataParameter("ItemName", DataType.String, pars.ItemName));
			}
		}
		/// <summary>
		/// RID example: 255 ticks give "00000000000000FF#&lt;guid&gt;". The fixed-width, 16-digit
		/// hex prefix makes newer ids sort after older ones when compared as strings.
		/// </summary>
		static string CreateRID()
		{
			var timestamp = DateTime.UtcNow.Ticks;
			var guid = Guid.NewGuid();
			return CreateRIDCore(timestamp, guid);
		}
		static string CreateRIDCore(long timestamp, Guid guid)
		{
			return String.Format("{0:X16}#{1}", timestamp, guid);
		}

		/// <summary>
		/// Requires a user context. Builds SQL Server authentication parameters from the user's
		/// database info, with the password passed through Base64Helper.Decrypt.
		/// </summary>
		static MsSqlConnectionParameters GetMsSqlConnectionParameters()
		{
			if(UserContext.Current == null)
			{
				throw new InvalidOperationException();
			}

			var dbInfo = GetDatabaseInfo();
			return new MsSqlConnectionParameters
			{
				ServerName = dbInfo.Server,
				DatabaseName = dbInfo.DatabaseName,
				UserName = dbInfo.User,
				Password = Base64Helper.Decrypt(dbInfo.Password),
				AuthorizationType = MsSqlAuthorizationType.SqlServer
			};
		}
		static DatabaseInfo GetDatabaseInfo()
		{
			return UserContext.Current.DatabaseInfo;
		}

		/// <summary>
		/// Extension reports are kept per tenant under that tenant's extension path.
		/// </summary>
		static string GetExtensionsReports()
		{
			return Path.Combine(ExtensionPathHelper.GetPath(UserContextCore.Current.IdTenant), ExtensionsReportSource);
		}
		static string ToReportUrl(string reportFile, string reportSource)
		{
			return Path.Combine(reportSource, reportFile);
		}
		/// <summary>
		/// Resolves the path and rejects any result outside the base folder, for example
		/// "..\x.rpt". The trailing separator on basePath stops "C:\Reports2\x" from passing as
		/// inside "C:\Reports".
		/// </summary>
		static string CombineInsideFolder(string baseFolder, string relativePath)
		{
			var basePath = Path.GetFullPath(baseFolder).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
			var fullPath = Path.GetFullPath(Path.Combine(baseFolder, relativePath));
			if(!fullPath.StartsWith(basePath, StringComparison.OrdinalIgnoreCase))
			{
				throw new InvalidOperationException("File di report con un percorso non valido: " + relativePath);
			}
			return fullPath;
		}
		/// <summary>
		/// A missing or unparsable setting counts as false.
		/// </summary>
		public static bool CanDesignStandardReports()
		{
			bool result;
			return Boolean.TryParse(ConfigurationManager.AppSettings["CanDesignStandardReports"], out result) && result;
		}

		public static void CleanupStaleCustomFunctionStorage()
		{
			foreach(var customFunction in mCustomFunctionStorage.Keys)
			{
				CleanupStaleCustomFunctionStorageCore(customFunction);
			}
		}
		/// <summary>
		/// The threshold RID uses the time one hour ago and an all-zero guid; stored RIDs whose
		/// string sorts before it are removed. This relies on keys being in CreateRID's format.
		/// </summary>
		static void CleanupStaleCustomFunctionStorageCore(string customFunction)
		{
			var thresholdTimestamp = DateTime.UtcNow.Subtract(TimeSpan.FromHours(1)).Ticks;
			var thresholdRID = CreateRIDCore(thresholdTimestamp, Guid.Empty);
			if(mCustomFunctionStorage.TryGetValue(customFunction, out var customFunctionStorage))
			{
				foreach(var rid in customFunctionStorage.Keys.Where(k => k.CompareTo(thresholdRID) == -1))
				{
					customFunctionStorage.TryRemove(rid, out _);
				}
			}
		}
		/// <summary>
		/// Creates the function's store on first use, then computes the value for an unknown rid
		/// with valueFactory. The cast to T throws if the stored value has a different type.
		/// </summary>
		public static T GetOrAddCustomFunctionStoredValue<T>(string customFunction, string rid, Func<string, T> valueFactory)
		{
			if(!mCustomFunctionStorage.TryGetValue(customFunction, out var customFunctionStorage))
			{
				customFunctionStorage = new ConcurrentDictionary<string, object>();
				mCustomFunctionStorage.TryAdd(customFunction, customFunctionStorage);
			}
			if(!customFunctionStorage.TryGetValue(rid, out var rawValue))
			{
				rawValue = valueFactory(rid);
				customFunctionStorage.TryAdd(rid, rawValue);
			}
			return (T)rawValue;
		}

		/// <summary>
		/// Keeps one line per report in Peldero\&lt;source name&gt;.txt, formatted as
		/// "file;description;default-or-empty;;itemName;"; for example
		/// "Rep.rpt;Sales;default;;Orders;".
		/// </summary>
		static void SaveTXTReportOverride(string reportFolder, string reportFile, ReportUpdateContext updateContext, ResultEntity result)
		{
			// override dei report Peldero.rpt nei file di report
			var nomeFileRPT = Path.GetFileName(reportFile);
			var reportName = updateContext.ReportDescription;
			var reportIsDefault = updateContext.ReportIsDefault ? "default" : String.Empty; // passare da 1/0 a default/nulla
			var reportContab = String.Empty;
			var reportDatiAggiuntivi = String.Empty;
			var detailLine = nomeFileRPT + ";"
						+ reportName + ";"
						+ reportIsDefault + ";"
						+ reportContab + ";"
						+ updateContext.ItemName + ";"
						+ reportDatiAggiuntivi;

			var fileName = Path.GetFileNameWithoutExtension(updateContext.ReportSourceName);
			var customFile = Path.Combine(reportFolder, "Peldero", fileName + ".txt");
			var lines = File.Exists(customFile) ? File.ReadAllLines(customFile) : new string[0];

			// When this report becomes the default under a new file name, the previous file's line
			// for the same item loses its default flag, ";default;" becoming ";;". SingleOrDefault
			// throws if more than one line matches.
			if(updateContext.ReportIsDefault && !String.IsNullOrWhiteSpace(updateContext.ReportPreviousName) && updateContext.ReportPreviousName != nomeFileRPT)
			{
				var prevDefaultLine = lines.SingleOrDefault(l => l.StartsWith(updateContext.ReportPreviousName + ";") && l.Contains(";" + updateContext.ItemName + ";"));
				if(prevDefaultLine != null)
				{
					var idx = Array.IndexOf(lines, prevDefaultLine);
					lines[idx] = prevDefaultLine.Replace(";default;", ";;");
				}
			}

			switch(updateContext.ReportState)
			{
				case EntityState.Modified:
					// A modified report must have exactly one line for this file and item; Single
					// throws when there are none or several.
					var currentLine = lines.Single(l => l.StartsWith(nomeFileRPT + ";") && l.Contains(";" + updateContext.ItemName + ";"));
					var currentDx = Array.IndexOf(lines, currentLine);
					lines[currentDx] = detailLine.TrimEnd();
					break;

				case EntityState.Added:
					lines = lines.Concat(new[] { detailLine }).ToArray();
					break;
			}

			File.WriteAllLines(customFile, lines);
		}

		/// <summary>
		/// Updates only the Description of the catalog's ReportAuto node for the item. A missing
		/// node or one not marked SDP gives an error message instead.
		/// </summary>
		static void SaveSDPReportAuto(ReportUpdateContext updateContext, ResultEntity result)
		{
			var xdoc = GetSDPConfigXML();
			// GetRootChild also creates MenuItems when it is missing, but the node is searched for
			// in the whole document.
			var currenNodeToMod = GetRootChild("MenuItems", xdoc)
											.Document.Descendants("ReportAuto").FirstOrDefault(e => (string)e.Attribute("ItemName") == updateContext.ItemName);

			if(currenNodeToMod == null)
			{
				result.MessageList.Add(new MessageItem("Personalizzazione mancante", -1, MessageType.Error));
				return;
			}
			if(!IsSDPNode(currenNodeToMod))
			{
				result.MessageList.Add(new MessageItem("Personalizzazione gestita via SDK", -1, MessageType.Error));
				return;
			}

			currenNodeToMod.SafeSetAttrValue("Description", updateContext.ReportDescription, false);

			SaveSDPConfig(xdoc);
		}

		/// <summary>
		/// Ensures the chain ReportOverride[ItemName, SDP=true] &gt; FileExtensions &gt;
		/// Extend[File=source report] &gt; AddFile[RptUserFile], creating each missing level. A
		/// node created here is marked SDP, and an existing node without SDP is refused.
		/// </summary>
		static void SaveSDPReportOverride(string reportFile, ReportUpdateContext updateContext, ResultEntity result)
		{
			var xdoc = GetSDPConfigXML();
			var menuitemList = GetRootChild("MenuItems", xdoc);
			var currenNodeToMod = xdoc.Descendants("ReportOverride").FirstOrDefault(e => (string)e.Attribute("ItemName") == updateContext.ItemName);

			if(currenNodeToMod == null)
			{
				currenNodeToMod = menuitemList.AddNodeWithIndent(new XElement("ReportOverride", new XAttribute("ItemName", updateContext.ItemName), new XAttribute("SDP", true)));
			}
			else
			{
				if(!IsSDPNode(currenNodeToMod))
				{
					result.MessageList.Add(new MessageItem("Personalizzazione gestita via SDK", -1, MessageType.Error));
					return;
				}
			}

			var tableExtensions = currenNodeToMod.Elements().SingleOrDefault(e => e.Name == "FileExtensions");
			if(tableExtensions == null)
			{
				tableExtensions = currenNodeToMod.AddNodeWithIndent(new XElement("FileExtensions"));
			}

			var mainReportName = updateContext.ReportSourceName;
			var extendNode = tableExtensions.Descendants("Extend").FirstOrDefault(e => (string)e.Attribute("File") == mainReportName);
			if(extendNode == null)
			{
				extendNode = tableExtensions.AddNodeWithIndent(new XElement("Extend"));
				extendNode.Add(new XAttribute("File", mainReportName));
			}

			var rptUserFile = reportFile;
			var addFileNode = extendNode.Descendants("AddFile").FirstOrDefault(e => (string)e.Attribute("RptUserFile") == rptUserFile);
			if(addFileNode == null)
			{
				addFileNode = extendNode.AddNodeWithIndent(new XElement("AddFile"));
				addFileNode.Add(new XAttribute("RptUserFile", rptUserFile));
				addFileNode.Add(new XAttribute("Description", updateContext.ReportDescription));
				addFileNode.Add(new XAttribute("IsDefault", updateContext.ReportIsDefault));
			}
			else
			{
				// An existing AddFile entry is updated only when the report is being modified;
				// adding one again is reported as a duplicate.
				if(updateContext.ReportState == EntityState.Modified)
				{
					addFileNode.SafeSetAttrValue("Description", updateContext.ReportDescription, false);
					addFileNode.SafeSetAttrValue("IsDefault", updateContext.ReportIsDefault, false);
				}
				else
				{
					result.MessageList.Add(new MessageItem("Esiste già un file di report con lo stesso nome " + rptUserFile, -1, MessageType.Error));
					return;
				}
			}

			// Only one AddFile per Extend may be default, so the others are set to false.
			if(updateContext.ReportIsDefault)
			{
				// Rimetto a false il Default per tutte le combinazioni (rptUserFile !=) di mainReportName, altrimenti ne avrei 2
				foreach(var addFileElement in extendNode.Descendants("AddFile").Where(e => (string)e.Attribute("RptUserFile") != rptUserFile && (string)e.Attribute("IsDefault") == "true").ToList())
				{
					addFileElement.SafeSetAttrValue("IsDefault", false, false);
				}
			}

			// Empty EntityExtensions and UIExtensions children are added if they are missing.
			if(!currenNodeToMod.Elements().Any(e => e.Name == "EntityExtensions"))
			{
				currenNodeToMod.AddNodeWithIndent(new XElement("EntityExtensions"));
			}
			if(!currenNodeToMod.Elements().Any(e => e.Name == "UIExtensions"))
			{
				currenNodeToMod.AddNodeWithIndent(new XElement("UIExtensions"));
			}

			SaveSDPConfig(xdoc);
		}

		/// <summary>
		/// A tenant with no catalog yet starts from the template; an existing one keeps its
		/// whitespace so the saved file changes only where nodes were edited.
		/// </summary>
		static XDocument GetSDPConfigXML()
		{
			var tenantSDPCatalog = ExtensionPathHelper.GetSDPCatalogFile(UserContextCore.Current.IdTenant);
			if(!File.Exists(tenantSDPCatalog))
			{
				return ExtensionPathHelper.GetTemplateCatalogFile();
			}
			else
			{
				return XDocument.Load(tenantSDPCatalog, LoadOptions.PreserveWhitespace);
			}
		}

		/// <summary>
		/// Returns /Root/&lt;name&gt;, adding it under /Root when it is absent; a document without
		/// /Root makes this throw.
		/// </summary>
		static XElement GetRootChild(string name, XDocument xDoc)
		{
			var root = xDoc.XPathSelectElement("/Root/" + name);
			if(root == null)
			{
				root = new XElement(name);
				xDoc.XPathSelectElement("/Root").AddNodeWithIndent(root);
			}
			return root;
		}

		/// <summary>
		/// A null node counts as SDP; a node without the SDP attribute counts as not SDP.
		/// </summary>
		static bool IsSDPNode(XElement nodeToCheck)
		{
			return nodeToCheck == null || nodeToCheck.GetOptionalAttributeValue("SDP", false);
		}

		/// <summary>
		/// Validates the document in memory first and throws the joined messages if there are any.
		/// Otherwise the wait handle is registered before the catalog is written, so the watcher's
		/// signal cannot be missed. The SDK catalog is then created from the template or touched,
		/// and the call blocks with no timeout until the handle is set.
		/// </summary>
		static void SaveSDPConfig(XDocument xDoc)
		{
			var ms = new MemoryStream();
			xDoc.Save(ms);
			var messages = ExtensionWatcher.Current.Validate(ms);
			if(messages.Count == 0)
			{
				var ewh = new System.Threading.EventWaitHandle(false, System.Threading.EventResetMode.ManualReset);
				ExtensionWatcher.Current.RegisterEventWaitHandler(ewh);
				xDoc.Save(ExtensionPathHelper.GetSDPCatalogFile(UserContextCore.Current.IdTenant));

				var tenantSDKCatalog = ExtensionPathHelper.GetSDKCatalogFile(UserContextCore.Current.IdTenant);
				if(!File.Exists(tenantSDKCatalog))
				{
					ExtensionPathHelper.GetTemplateCatalogFile().Save(tenantSDKCatalog);
				}
				else
				{
					File.SetLastWriteTimeUtc(tenantSDKCatalog, DateTime.UtcNow);
				}

				ewh.WaitOne();
				ewh.Dispose();
			}
			else
			{
				var sb = new StringBuilder();
				foreach(var message in messages)
				{
					sb.AppendLine(message.Text);
				}
				throw new Exception(sb.ToString());
			}
		}
	}
}
