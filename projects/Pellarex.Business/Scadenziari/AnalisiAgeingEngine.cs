/*
 * Builds an Excel ageing report of counterparts' scadenze, split into the overdue and upcoming
 * buckets named in the SELECT aliases, around a chosen month. Read fills the filter entity with
 * defaults taken from the application date, module licences and company settings. The Execute
 * action turns that entity into stored-procedure parameters, fills a temporary table, reads it
 * back sorted and writes it to a single worksheet. Order matters: SetParametri feeds
 * CreateTempTableSP, and the resulting table must be stored on the entity before GetSqlRead reads
 * its name.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using Pellarex.Common;
using Pellarex.Contabilita;
using Pellarex.Entity;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;
using Pellarex.Enum;
using OfficeOpenXml;
using OfficeOpenXml.Style;
using Pellarex.Scadenziario;

namespace Pellarex.Scadenziari
{
	public class AnalisiAgeingEngine : ActionViewEngineBase
	{
		
		#region = Constructor =
		protected AnalisiAgeingEngine(string itemName) : base(itemName)
		{	
		}   
		#endregion					
		
		#region = Property =
		/// <summary>
		/// Casts the base entity on every access, so a different entity type in mEntity makes every
		/// use throw InvalidCastException.
		/// </summary>
		protected AnalisiAgeingEntity Entity { get { return (AnalisiAgeingEntity)mEntity; } }
        #endregion
        #region = Constants =
        /// <summary>
        /// These are 1-based worksheet column indexes that must match the column order of
        /// GetSqlRead: Id Anagrafica, Ragione Sociale and Effetto, with Codice Conto in column 3.
        /// If the SELECT is reordered without updating them, the totals-row blanks, the integer
        /// format and the hidden column land on the wrong columns.
        /// </summary>
        private const int COLONNA_IDANAGRAFICA = 1;
        private const int COLONNA_RAGIONESOCIALE = 2;
        private const int COLONNA_EFFETTO = 4;
        #endregion
        #region = OverRide Methods =		
        protected override AbstractActionViewEntity Read(GenericParamEntity param)
        {
            
            // The base read runs first, so the defaults assigned below win over anything it set on
            // these fields.
            base.Read(param);
            
            Entity.TipoAnalisi = TipologiaAnalisi.TuttiCrediti;
            Entity.Anno = (short)UserContext.Current.DataApplicazione.Year;
            Entity.Mese = (short)UserContext.Current.DataApplicazione.Month;
            Entity.TipoAnagrafica = TipoAnagraficaOperativa.Cliente;            
            // With the Effetti module licensed, good and unpaid bills are included and risk is
            // valued at the last day of the selected month. Without it, bills are never considered
            // and risk valuation is off with a null date, which matches the StatoEffetto fallback
            // in SetParametri.
            if (LicenseHelper.IsEnabled(ModuliGestionali.Effetti))
            {
                Entity.ConsideraEffetti = ConsideraEffetti.BuoniEInsoluti;                
                Entity.ValutaRischio = true;
                Entity.DataRischio = DateUtility.UltimoGiornoMese(Entity.Mese, Entity.Anno);
            }
            else
            {
                Entity.ConsideraEffetti = ConsideraEffetti.Mai;
                Entity.ValutaRischio = false;
                Entity.DataRischio = DBHelper.NullDateValue;
            }
            // ToNulls makes SetParametri send Definitive as true and, when licensed, Provvisorie
            // as true as well. So the company's ConsideraProvvisorie flag selects both kinds of
            // entries; otherwise only definitive ones are selected.
            if (AlbeTorCommon.GetParametriAzienda(this.AlbeTor).ConsideraProvvisorie)
            {
                Entity.TipoPrimeNote = TipoPrimaNota.ToNulls;
            }
            else
            {
                Entity.TipoPrimeNote = TipoPrimaNota.Definitiva;
            }
                        
            // The list is loaded here so that SetParametri can later serialise it into the
            // ListaTipologiePagamento parameter.
            PreparaListeTipologiePagamento();
            return Entity;
        }

        protected override AbstractActionViewEntity ReadFromTemplate(string templateName)
        {
            // Richiamo metodo su classe base che gestisce il templateName
            base.ReadFromTemplate(templateName);
            // The period is reset after the template is applied, so a saved template restores the
            // filters but always reports on the current application month.
            Entity.Anno = (short)UserContext.Current.DataApplicazione.Year;
            Entity.Mese = (short)UserContext.Current.DataApplicazione.Month;
            return Entity;
        }

        protected override ResultEntity Action(string actionName)
        {
            ResultEntity ritorno = new ResultEntity();
            // Only "Execute" produces output; any other action name returns the empty ResultEntity
            // created above.
            if (actionName == "Execute")
            {
                // A random subfolder of the temp path keeps each run's workbook separate. Delete
                // with recursive true later removes that folder together with the file.
                string tempFolder = System.IO.Path.Combine(System.IO.Path.GetTempPath(), System.IO.Path.GetRandomFileName());
                System.IO.Directory.CreateDirectory(tempFolder);
                string percorso = System.IO.Path.Combine(tempFolder, TempFileHelper.GetTempFileName(".xlsx"));
                                
                // The temporary table is filled and read before the workbook is written, and
                // "Scheda Ageing" becomes the worksheet name.
                GeneraFileExcel(percorso, CreaDataTableDaTemporanea(), "Scheda Ageing");
                                
                BinaryResultEntity listino = new BinaryResultEntity(percorso);
                ritorno = new BinaryResultEntity(percorso);
                System.IO.Directory.Delete(tempFolder, true);
            }
            return ritorno;
        }

        private DataTable CreaDataTableDaTemporanea()
        {
            DataDB database = DataDBFactory.DBCreate();
            DataTable dt = new DataTable();
            DataParameters parametri = SetParametri();
            // Runs the stored procedure into a temporary table typed by RigaAgeingScadenze. It is
            // assigned to the entity on the next line because GetSqlRead takes its TableName from
            // there, so both steps must precede ExecuteRead.
            TempTable tempTable = CreateTempTableSP<RigaAgeingScadenze>("ScadenzeAgeing", "COGScadenzeAgeing",
            parametri, "RagioneSociale");

            Entity.RigheAgeingScadenze = tempTable;
           
            database.ExecuteRead(dt, GetSqlRead());
            return dt;
        }

        private void GeneraFileExcel(string percorso, DataTable dt, string nomeScheda)
        {
            System.IO.FileInfo excelFile = new System.IO.FileInfo(percorso);
            // The workbook is built in memory and written once by SaveAs. AutoFitColumns uses
            // worksheet.Dimension, which exists only after cells have been written, so it must
            // follow SetHeaderRow and SetRecords.
            using (OfficeOpenXml.ExcelPackage package = new OfficeOpenXml.ExcelPackage())
            {
                ExcelWorksheet worksheet = package.Workbook.Worksheets.Add(nomeScheda);

                SetHeaderRow(worksheet, dt);
                SetRecords(worksheet, dt);
                worksheet.Cells[worksheet.Dimension.Address].AutoFitColumns();
                // For SoloEffetti analyses the Effetto column is hidden rather than removed, so
                // the column indexes used elsewhere stay valid.
                if(Entity.TipoAnalisi == TipologiaAnalisi.SoloEffetti)
				{
					worksheet.Column(COLONNA_EFFETTO).Hidden = true;
				}
                 
                package.SaveAs(excelFile);
            }
        }

        private string GetSqlRead()
        {
            // The aliases become the Excel header texts, and their order fixes the COLONNA_
            // constants; Effetto is rendered as the text 'No' or 'Si'. This sort decides which row
            // comes last, and SetRecords renders that row as the totals row.
            string sqlRead = $@"SELECT IdAnagrafica AS 'Id Anagrafica', RagioneSociale AS 'Ragione Sociale', CodContoScadenzario as 'Codice Conto',
                                CASE Effetto WHEN 0 THEN 'No' ELSE 'Si' END AS Effetto, Scaduto AS 'Totale Scadenze', 
                                MesePrecOltre AS 'Scaduto Oltre 120 gg', MesePrec4 AS 'Scaduto 120 gg', MesePrec3 AS 'Scaduto 90 gg', 
                                MesePrec2 AS 'Scaduto 60 gg', MesePrec AS 'Scaduto 30 gg', ScadenzeNelMese AS 'Scadenze Mese Corrente', 
                                MeseSucc AS 'In Scadenza 30 gg', MeseSucc2 AS 'In Scadenza 60 gg', 
                                MeseSucc3 AS 'In Scadenza 90 gg', MeseSucc4 AS 'In Scadenza 120 gg', MeseSuccOltre AS 'In Scadenza Oltre 120 gg' 
                                FROM {Entity.RigheAgeingScadenze.TableName} 
                                ORDER BY RagioneSociale, IdAnagrafica, CodContoScadenzario, Effetto ";
            return sqlRead;
        }

        private DataParameters SetParametri()
        {
            DataParameters parametri = new DataParameters();
            // Definitive is true for Definitiva and for ToNulls. Provvisorie is true for ToNulls
            // or Provvisoria, but is forced to false without the provisional-entries licence. For
            // example, ToNulls sends true/true with the licence and true/false without it.
            parametri.Add(new DataParameter("Definitive", DataType.Boolean, (Entity.TipoPrimeNote == TipoPrimaNota.Definitiva
            || Entity.TipoPrimeNote == TipoPrimaNota.ToNulls)));
            if (LicenseHelper.IsEnabled(ModuliGestionali.PrimeNoteProvvisorie))
            {
                parametri.Add(new DataParameter("Provvisorie", DataType.Boolean, (Entity.TipoPrimeNote == TipoPrimaNota.ToNulls 
                    || Entity.TipoPrimeNote == TipoPrimaNota.Provvisoria)));
            }
            else
            {
                parametri.Add(new DataParameter("Provvisorie", DataType.Boolean, false));
            }
            parametri.Add(new DataParameter("Sintetica", DataType.Boolean, true));
            parametri.Add(new DataParameter("DataDal", DataType.Date, DBHelper.NullDateValue));
            // DataAl is the last day of the selected month, the same cut-off that Read uses for
            // DataRischio, while DataDal is sent as DBHelper.NullDateValue.
            parametri.Add(new DataParameter("DataAl", DataType.Date, DateUtility.UltimoGiornoMese(Entity.Mese, Entity.Anno)));
            parametri.Add(new DataParameter("IdAnagrafica", DataType.Int, Entity.IdAnagrafica));
            parametri.Add(new DataParameter("TipoAnagrafica", DataType.Int, Entity.TipoAnagrafica));
            parametri.Add(new DataParameter("EscludiPareggiate", DataType.Boolean, true));
            parametri.Add(new DataParameter("ConsideraEffetti", DataType.Int, Entity.ConsideraEffetti));
            parametri.Add(new DataParameter("DataChiusuraAl", DataType.Date, DBHelper.NullDateValue));
            parametri.Add(new DataParameter("DataDocFinoAl", DataType.Date, Entity.DocumentiFinoAl));
            // The whole payment-type list loaded by PreparaListeTipologiePagamento is sent as a
            // single string built by UtilityContabilita.
            parametri.Add(new DataParameter("ListaTipologiePagamento", DataType.String, 
                UtilityContabilita.GeneraStringListaTipologiePagamento(Entity.TipologiePagamentoElenco)));
            parametri.Add(new DataParameter("Partita", DataType.String, string.Empty));
            parametri.Add(new DataParameter("CodDivisa", DataType.String, string.Empty));
            parametri.Add(new DataParameter("DataValutazioneImporti", DataType.Date, DBHelper.NullDateValue));
            // StatoEffetto comes from GetStatoEffetto only when Effetti is licensed; otherwise the
            // ConsideraEffetti.Mai enum value itself is sent.
            int statoEffetto = GetStatoEffetto();
            
            if (LicenseHelper.IsEnabled(ModuliGestionali.Effetti))
            {
                parametri.Add(new DataParameter("StatoEffetto", DataType.Int, statoEffetto));
            }
            else
            {
                parametri.Add(new DataParameter("StatoEffetto", DataType.Int, ConsideraEffetti.Mai));
            }
            parametri.Add(new DataParameter("ValutaRischio", DataType.Boolean, Entity.ValutaRischio));
            parametri.Add(new DataParameter("DataValutazioneRischio", DataType.Date, Entity.DataRischio));
            parametri.Add(new DataParameter("InternalCall", DataType.Boolean, false));
            parametri.Add(new DataParameter("Distinta", DataType.Boolean, false));
            parametri.Add(new DataParameter("Categoriasoggetto", DataType.String, Entity.CategoriaSoggetto));
            // AnalisiAttiva is true only for TuttiCrediti; SoloEffetti and any other analysis type
            // send false.
            parametri.Add(new DataParameter("AnalisiAttiva", DataType.Boolean, Entity.TipoAnalisi == TipologiaAnalisi.TuttiCrediti));
            parametri.Add(new DataParameter("CodContoAnagrafico", DataType.String, string.Empty));
            parametri.Add(new DataParameter("IdBancaDitta", DataType.Int, Entity.BancaDitta));
            parametri.Add(new DataParameter("UserName", DataType.String, UserContext.Current.User));
            parametri.Add(new DataParameter("ItemName", DataType.String,"AnalisiAgeing"));
            parametri.Add(new DataParameter("CodDivisaFiltro", DataType.String, string.Empty));

            return parametri;

        }

        /// <summary>
        /// Maps ConsideraEffetti to a numeric state: Salvi gives 1 and Insoluti gives 2, while Mai,
        /// BuoniEInsoluti or any unlisted value give 0.
        /// </summary>
        private short GetStatoEffetto()
        {
            switch(Entity.ConsideraEffetti)
            {
                case ConsideraEffetti.Mai:
                case ConsideraEffetti.BuoniEInsoluti:
                default:                    
                    return 0;
                case ConsideraEffetti.Salvi:
                    return 1;
                case ConsideraEffetti.Insoluti:
                    return 2;
            }
        }

        /// <summary>
        /// Writes the data column by column below the header, so DataTable row r goes to sheet row
        /// r+2. The last sheet row (dt.Rows.Count + 1) is styled as totals: it shows the last
        /// DataTable row's own values, leaves columns 1 and 4 blank and puts TOTALI in column 2.
        /// For example, with 3 rows, sheet rows 2 and 3 are plain and row 4 shows dt.Rows[2] as
        /// totals. An empty table writes nothing.
        /// </summary>
        private void SetRecords(ExcelWorksheet worksheet, DataTable dt)
        {
            int col = 1;
            foreach (DataColumn column in dt.Columns)
            {
                for (int row = 2; row < dt.Rows.Count + 2; row++)
                {
                    string value = string.Empty;
                    if (row == dt.Rows.Count + 1)
                    {
                        worksheet.Cells[row, col].Style.Font.Bold = true;
                        worksheet.Cells[row, col].Style.Fill.PatternType = ExcelFillStyle.Solid;
                        worksheet.Cells[row, col].Style.Fill.BackgroundColor.SetColor(Color.AntiqueWhite);
                        switch(col)
                        {
                            case COLONNA_IDANAGRAFICA:
                            case COLONNA_EFFETTO:
                                break;
                            default:
                                value = dt.Rows[row - 2][col - 1].ToString();
                                break;
                        }
                        if(col == COLONNA_RAGIONESOCIALE)
                        {
                            value = "TOTALI";
                        }
                    }
                    else
                    {
                        value = dt.Rows[row - 2][col - 1].ToString();
                    }

                    // Any text that parses as decimal under the current culture becomes a numeric
                    // cell, in whatever column it sits. Column 1 gets the format "0" and the other
                    // columns get two decimals with thousands separators. Blanks and non-numeric
                    // text stay strings.
                    if (decimal.TryParse(value, out decimal numberValue))
                    {
                        worksheet.Cells[row, col].Value = numberValue;
                        if(col != COLONNA_IDANAGRAFICA)
                        {
                            worksheet.Cells[row, col].Style.Numberformat.Format = "#,##0.00";
                        }
                        else
                        {
                            worksheet.Cells[row, col].Style.Numberformat.Format = "0";
                        }
                    }
                    else
                    {
                        worksheet.Cells[row, col].Value = value;
                    }
                }
                col++;
            }
        }

        /// <summary>
        /// Row 1 receives the DataTable column names, which are the SQL aliases, in bold white on
        /// steel blue.
        /// </summary>
        private void SetHeaderRow(ExcelWorksheet worksheet, DataTable dt)
        {
            for (int col = 1; col < dt.Columns.Count + 1; col++)
            {
                // Setting Header and Style
                worksheet.Cells[1, col].Value = dt.Columns[col - 1].ColumnName;
                worksheet.Cells[1, col].Style.Font.Bold = true;
                worksheet.Cells[1, col].Style.Fill.PatternType = ExcelFillStyle.Solid;
                worksheet.Cells[1, col].Style.Fill.BackgroundColor.SetColor(Color.SteelBlue);
                worksheet.Cells[1, col].Style.Font.Color.SetColor(Color.White);

            }
        }

        /// <summary>
        /// Builds a totals row at sheet row dt.Rows.Count + 2. For each column after the fourth it
        /// sums every value that parses as decimal and skips cells that don't parse. Column 2 gets
        /// "Totali". For example, with 3 data rows the totals go to sheet row 5.
        /// </summary>
        private void SetRowTotali(ExcelWorksheet worksheet, DataTable dt)
        {
            int row = dt.Rows.Count + 2;
            int cols = dt.Columns.Count;
            for (int col = 1; col <= dt.Columns.Count; col++)
            {
                 // Setting Style
                worksheet.Cells[row, col].Style.Font.Bold = true;
                worksheet.Cells[row, col].Style.Fill.PatternType = ExcelFillStyle.Solid;
                worksheet.Cells[row, col].Style.Fill.BackgroundColor.SetColor(Color.AntiqueWhite);
                // Setting Value
                if (col > 4)
                {
                    decimal totale = 0;
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        if(decimal.TryParse(dt.Rows[i][col - 1].ToString(), out decimal numberValue))
                        {
                            totale += numberValue;
                        }
                        
                    }
                    worksheet.Cells[row, col].Style.Numberformat.Format = "#,##0.00";
                    worksheet.Cells[row, col].Value = totale;
               }
                // Set Text Totali
                if (col == 2)
                {
                    worksheet.Cells[row, col].Value = "Totali";
                }
            }
        }

        /// <summary>
        /// Loads every row of STDTipologiePagamento, with no filter, into the entity list that
        /// SetParametri later converts into the ListaTipologiePagamento string.
        /// </summary>
        private void PreparaListeTipologiePagamento()
        {
            List<RigaTipologiaPagamento> filtroModalitaPagamento = DataDBFactory.DBCreate().ExecuteRead<List<RigaTipologiaPagamento>>(
                String.Format("SELECT IdTipologiaPagamento, Descrizione FROM STDTipologiePagamento"));
            Entity.TipologiePagamentoElenco = new ObservableList<RigaTipologiaPagamento>(filtroModalitaPagamento);
        }
        #endregion
    }
}
