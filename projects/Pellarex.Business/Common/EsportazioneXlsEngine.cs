/*
 * Base engine for modals that export a query result to an .xlsx workbook with EPPlus
 * (OfficeOpenXml). Subclasses supply the SELECT through GetSqlSelectDaTemporanea and may override
 * ControllaDati, the header and record writers, and ColonnaNumericaInt. On ScriviFileXls the query
 * result is read into a DataTable and written to one worksheet named NomeSchedaXls. That sheet has
 * a styled header row, with the data starting at row 2. The workbook is saved in a fresh temporary
 * directory, and its path feeds a BinaryResultEntity.
 */
using System;
using System.Data;
using System.Drawing;
using System.IO;

using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Engines;
using OfficeOpenXml.Style;
using OfficeOpenXml;


namespace Pellarex.Common
{
    public class EsportazioneXlsEngine : ModalEngineBase
    {
        protected EsportazioneXlsEngine(string itemName) : base(itemName) { }

        protected EsportazioneXlsEntity Entity { get { return (mEntity as EsportazioneXlsEntity); } }

        /// <summary>
        /// base.Action is not called here: an unknown action name returns an empty ResultEntity.
        /// </summary>
        protected override ResultEntity Action(string actionName)
        {
            ResultEntity resultEntity = new ResultEntity();
            switch (actionName)
            {
                case "ControllaDati":
                    ControllaDati(resultEntity.MessageList);
                    break;
                case "ScriviFileXls":

                        // Each export gets its own random folder under the temp path; the whole
                        // folder, file included, is deleted recursively after the
                        // BinaryResultEntity has been built from the file path.
                        string random = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

                        Directory.CreateDirectory(random);

                        string nomeFile = Path.Combine(random, TempFileHelper.GetTempFileName(".xlsx"));

                        GeneraFileExcel(nomeFile, CreaDataTableDaTemporanea(), Entity.NomeSchedaXls);

                        resultEntity = new BinaryResultEntity(nomeFile);

                        Directory.Delete(random, true);

                    break;
            }
            return resultEntity;
        }

        /// <summary>
        /// Hook for checks before export. Its messages go into the ResultEntity's MessageList, and
        /// the base adds none.
        /// </summary>
        protected virtual void ControllaDati(MessageList messageList)
        {
        }

        private DataTable CreaDataTableDaTemporanea()
        {
            DataDB db = DataDBFactory.DBCreate();
            DataTable dt = new DataTable();

            db.ExecuteRead(dt, GetSqlSelectDaTemporanea());

            return dt;
        }

        /// <summary>
        /// Subclasses return the SELECT whose columns and rows become the sheet's header and
        /// records.
        /// </summary>
        protected virtual string GetSqlSelectDaTemporanea()
        {
            return string.Empty;
        }

        private void GeneraFileExcel(string percorso, DataTable dt, string nomeScheda)
        {
            FileInfo fi = new FileInfo(percorso);
            using (ExcelPackage excelPackage = new ExcelPackage())
            {
                ExcelWorksheet worksheet = excelPackage.Workbook.Worksheets.Add(nomeScheda);
                SetHeaderRow(worksheet, dt);
                SetRecords(worksheet, dt);
                // Autofit works on the used range, so it runs after the header and records are
                // written.
                worksheet.Cells[worksheet.Dimension.Address].AutoFitColumns();
                excelPackage.SaveAs(fi);

            }
        }

        /// <summary>
        /// Fills column by column from sheet row 2, under the header: DataTable row r goes to sheet
        /// row r + 2 and column c to sheet column c + 1. Any value that decimal.TryParse accepts is
        /// stored as a number, and anything else as text (a DBNull becomes an empty string).
        /// </summary>
        protected virtual void SetRecords(ExcelWorksheet worksheet, DataTable dt)
        {
            int columnIndex = 1;
            foreach (DataColumn column in dt.Columns)
            {
                for (int rowIndex = 2; rowIndex < dt.Rows.Count + 2; rowIndex++)
                {
                    string value = dt.Rows[rowIndex - 2][columnIndex - 1].ToString();

                    decimal dkey;
                    
                    if(decimal.TryParse(value, out dkey))
                    {
                        worksheet.Cells[rowIndex, columnIndex].Value = dkey;
                        
                        // Since the base ColonnaNumericaInt returns true, numeric cells get the
                        // integer format "0". An override returning false for a column gives it
                        // two decimals with thousands separators.
                        if(!ColonnaNumericaInt(columnIndex))
                        {
                            worksheet.Cells[rowIndex, columnIndex].Style.Numberformat.Format = "#,##0.00";
                        }
                        else
                        {
                            worksheet.Cells[rowIndex, columnIndex].Style.Numberformat.Format = "0";
                        }                              
                    }
                    else
                    {
                        worksheet.Cells[rowIndex, columnIndex].Value = value;
                    }

                }
                columnIndex = columnIndex + 1;
            }
        }

        /// <summary>
        /// Turns a 1-based column index into letters, counting in base 26 without a zero digit. 28
        /// gives modulo 1 ('B'), then dividend 1 gives 'A', so "AB"; 26 gives "Z"; zero or less
        /// gives an empty string.
        /// </summary>
        protected string GetColumnName(int columnIndex)
        {
            int dividend = columnIndex;
            string columnName = String.Empty;
            int modulo;

            while (dividend > 0)
            {
                modulo = (dividend - 1) % 26;
                columnName = Convert.ToChar(65 + modulo).ToString() + columnName;
                dividend = ((dividend - modulo) / 26);
            }

            return columnName;
        }

        /// <summary>
        /// Writes the DataTable column names in row 1 as bold white text on steel blue.
        /// </summary>
        protected virtual void SetHeaderRow(ExcelWorksheet worksheet, DataTable dt)
        {
            for (int i = 1; i < dt.Columns.Count + 1; i++)
            {
                worksheet.Cells[1, i].Value = dt.Columns[i - 1].ColumnName;
                worksheet.Cells[1, i].Style.Font.Bold = true;
                worksheet.Cells[1, i].Style.Fill.PatternType = ExcelFillStyle.Solid;
                worksheet.Cells[1, i].Style.Fill.BackgroundColor.SetColor(Color.SteelBlue);
                worksheet.Cells[1, i].Style.Font.Color.SetColor(Color.White);

            }
        }

        protected virtual bool ColonnaNumericaInt(int indiceColonna)
        {
            return true;
        }
    }

}
