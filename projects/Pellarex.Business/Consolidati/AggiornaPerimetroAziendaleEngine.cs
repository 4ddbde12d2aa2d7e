/*
 * Imports an Excel sheet of company perimeter rows and saves them as the new content of
 * CNSPerimetroConsolidamento. On "Refresh", the sheet's first row is read as column headers, and
 * each later row becomes an entity whose properties are filled by matching lowercase property
 * names to headers. The imported rows are then compared with the perimeter already stored. The
 * engine flags whether any company code dropped from the sheet still has rows in the note,
 * customer or supplier tables. On "Save", the stored table is emptied and refilled from
 * Entity.RighePerimetroDaImportare inside one transaction.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;
using OfficeOpenXml;

namespace Pellarex.Consolidati
{
    public class AggiornaPerimetroAziendaleEngine : ActionViewEngineBase
    {
        protected AggiornaPerimetroAziendaleEngine(string itemName) : base(itemName)
        {
        }

        /// <summary>
        /// Uses an "as" cast, so it is null when mEntity holds some other entity type.
        /// </summary>
        protected AggiornaPerimetroAziendaleEntity Entity => mEntity as AggiornaPerimetroAziendaleEntity;

        protected override AbstractActionViewEntity Read(GenericParamEntity param)
        {
            AggiornaPerimetroAziendaleEntity result =
                base.Read(param) as AggiornaPerimetroAziendaleEntity;
            // Each read starts with an empty list of existing rows; the stored perimeter is only
            // sent back later, under a result.Data key, by the Refresh action.
            result.RighePerimetroEsistenti = new List<PerimetroConsolidamento>();
            return result;
        }

        protected override ResultEntity Action(string actionName)
        {
            // The base action may return null, so a fresh ResultEntity is used to give both cases
            // a MessageList and Data to fill.
            ResultEntity result = base.Action(actionName) ?? new ResultEntity();
            // Any other action name returns the base result without further work.
            switch (actionName)
            {
                case "Refresh":
                    ImportaFile(result.MessageList, result);
                    break;
                case "Save":
                    SalvaCNSPerimetroConsolidamento(result.MessageList);
                    break;
            }

            return result;
        }

        private void ImportaFile(MessageList messageList, ResultEntity result)
        {
            Entity.FileName = Path.GetFileNameWithoutExtension(Entity.PercorsoNomeFile);
            // The workbook is opened from a temporary copy, so the package never works on the
            // user's file directly.
            string file = TempFileHelper.GetTempFileName(".xlsx");
            File.Copy(Entity.PercorsoNomeFile, file);
            using (ExcelPackage excel = new ExcelPackage(new FileInfo(file)))
            {
                ExcelWorkbook workBook = excel.Workbook;
                ExcelWorksheet firstSheet = excel.Workbook.Worksheets.First();
                // Must run before GetAll, because ConvertiCellaExcel looks up every property's
                // column in mColumnMap.
                mColumnMap = CreateColumnMap(firstSheet);
                excel.Workbook.CalcMode = ExcelCalcMode.Automatic;
                List<RigaPerimetroImportatoBase> righePerimetro =
                    GetAll<RigaPerimetroImportatoBase>(firstSheet);
                var righeDaStoricizzare = AlbeTorConsolidati.GetPerimetroConsolidamentoArray(AlbeTor); 
                var codaziendeDaStoricizzare = righeDaStoricizzare.Select(r => r.CodiceAzienda).ToList();
                // Keeps the stored codes that are missing from the sheet: stored A, B, C against
                // sheet A, C gives just B.
                var codAziendeNuove = codaziendeDaStoricizzare.Except(righePerimetro.Select(r=>r.CodAzienda)).ToList();
                bool aziendaMovimentata = false;
                foreach (var IdAzienda in codAziendeNuove)
                {
                    // The call comes before the "||" so every dropped code is still queried after
                    // one has already returned true.
                    aziendaMovimentata = ControlloCodAzienda(IdAzienda) || aziendaMovimentata;       
                }

                // The caller gets three entries: the movement flag, the rows read from the sheet,
                // and the rows currently stored.
                result.Data.Add("AziendaMovimentata", aziendaMovimentata);
                result.Data.Add("RighePerimetroDaImportare", righePerimetro);
                result.Data.Add("RighePerimetroEsistenti", righeDaStoricizzare);
            }
        }

        /// <summary>
        /// Maps each lowercase header text to its 1-based column number; it is rebuilt on every
        /// import.
        /// </summary>
        private Dictionary<string, int> mColumnMap;

        public T Get<T>(int row, ExcelWorksheet worksheet) where T : AbstractBindableEntity, new()
        {
            // Row 0 is sheet row 2, because row 1 holds the headers. Rows past the sheet's last
            // used row yield null.
            row = row + 2;
            if (row > worksheet.Dimension.End.Row)
            {
                return null;
            }

            T entity = new T();

            foreach (PropertyDescriptor pd in ((ICustomTypeDescriptor)entity).GetProperties())
            {
                var columnName = pd.Name.ToLower();
                // The insertion date and user always come from the current user context, even when
                // the sheet has a column with that name.
                switch (columnName)
                {
                    case "datainserimento":
                        pd.SetValue(entity,UserContext.Current.DataApplicazione);
                        continue;
                    case "utenteinserimento":
                        pd.SetValue(entity,UserContext.Current.User);
                        continue;

                }
                // A null result means the property has no column in the sheet, so the property
                // keeps its default value.
                object obj = ConvertiCellaExcel<T>(row, worksheet, pd, columnName);
                if (obj != null)
                {
                    pd.SetValue(entity, obj);
                }
            }

            return entity;
        }

        private object ConvertiCellaExcel<T>(int row, ExcelWorksheet worksheet, PropertyDescriptor pd, string columnName) where T : AbstractBindableEntity, new()
        {
            if (mColumnMap.ContainsKey(columnName))
            {
                object value = worksheet.Cells[row, mColumnMap[columnName]].Value;
                // Convert turns an empty cell into an empty string or zero. Property types not
                // listed here receive the raw cell value.
                switch (pd.PropertyType.Name)
                {
                    case "String":
                        value = Convert.ToString(value);
                        break;
                    case "Decimal":
                        value = Convert.ToDecimal(value);
                        break;
                    case "Int32":
                        value = Convert.ToInt32(value);
                        break;
                    case "Int16":
                        value = Convert.ToInt16(value);
                        break;
                    case "DateTime":
                        if (!string.IsNullOrEmpty(
                                worksheet.Cells[row, mColumnMap[columnName]]?.Formula))
                        {
                            // Takes the text after the first "(", removes ")" and splits on
                            // commas: a formula "DATE(1,2,3)" gives year 1, month 2, day 3.
                            var formula = worksheet.Cells[row, mColumnMap[columnName]].Formula
                                .Split('(')[1].Replace(")", "").Split(',');
                            value = new DateTime(Convert.ToInt32(formula[0]), Convert.ToInt32(formula[1]),
                                Convert.ToInt32(formula[2]));
                        }
                        else if (string.IsNullOrEmpty(Convert.ToString(value)))
                        {
                            // Empty date cells become the database's null-date value rather than
                            // DateTime.MinValue or null.
                            value = DBHelper.NullDateValue;
                        }
                        else
                        {
                            value = Convert.ToDateTime(value);
                        }

                        break;
                }

                return value;
            }

            return null;
        }

        public List<T> GetAll<T>(ExcelWorksheet worksheet) where T : AbstractBindableEntity, new()
        {
            List<T> list = new List<T>();
            // Excludes the header row: if the last used row is 5, four entities are read, from
            // sheet rows 2 to 5.
            int rowCount = worksheet.Dimension.End.Row - 1;
            if (rowCount > 0)
            {

                for (int row = 0; row < rowCount; row++)
                {
                    list.Add(Get<T>(row, worksheet));
                }
            }

            return list;

        }

        private Dictionary<string, int> CreateColumnMap(ExcelWorksheet worksheet)
        {
            Dictionary<string, int> map = new Dictionary<string, int>();
            // Scans header row 1 from column 1 rightwards and stops at the first empty cell.
            int i = 1, c = 1;
            bool found = false;
            while (!found)
            {
                // The cast only works on text cells; any other value type in the header row makes
                // it throw.
                string columnName = (string)worksheet.Cells[i, c].Value;
                if (!string.IsNullOrEmpty(columnName))
                {
                    // Repeating a header name, even with different letter case, throws from
                    // Dictionary.Add.
                    map.Add(columnName.ToLower(), c++);
                }
                else
                {
                    found = true;
                }
            }

            return map;
        }

        private void AggiornaCNSPerimetroConsolidamento(DataDB db)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(
                "INSERT INTO CNSPerimetroConsolidamento (codAzienda, descrizione, fineValidita, utenteInserimento, dataInserimento)");
            sb.Append(
                "VALUES (@codAzienda, @descrizione, @fineValidita, @utenteInserimento, @dataInserimento)");
            // Runs one parameterized insert per imported row, all using the same SQL text.
            foreach (RigaPerimetroImportatoBase riga in Entity.RighePerimetroDaImportare)
            {
                var param = new DataParameters();
                param.Add(new DataParameter("@codAzienda", DataType.String, riga.CodAzienda));
                param.Add(new DataParameter("@descrizione", DataType.String, riga.Descrizione));
                param.Add(new DataParameter("@fineValidita", DataType.Date, riga.FineValidita));
                param.Add(new DataParameter("@utenteInserimento", DataType.String,
                    riga.UtenteInserimento));
                param.Add(new DataParameter("@dataInserimento", DataType.Date,
                    riga.DataInserimento));
                db.ExecuteScalar(sb.ToString(), param);
            }
        }

        private void PulisciCNSPerimetroConsolidamento(DataDB db)
        {
            // Removes every row, so saving replaces the whole perimeter rather than merging into
            // it.
            db.ExecuteCommand("DELETE FROM CNSPerimetroConsolidamento");
        }

        private void AggiornaSysCounters(DataDB db, int idCounter)
        {
            var sysCounParam = new DataParameters();
            sysCounParam.Add(new DataParameter("@idCounter", DataType.Int, idCounter));
            sysCounParam.Add(new DataParameter("@tableName", DataType.String,
                "CNSPerimetroConsolidamento"));
            db.ExecuteCommand("UPDATE SysCounters SET IDCounter = @idCounter WHERE TableName = @tableName", sysCounParam);
        }

        private bool ControlloCodAzienda(string codAzienda)
        {
            DataDB db = DataDBFactory.DBCreate();
            StringBuilder sb = new StringBuilder();
            sb.Clear();
            sb.AppendFormat("SELECT * FROM(SELECT CodAzienda FROM COGPrimeNoteRCont ");
            sb.AppendFormat(" UNION SELECT CodAzienda FROM STDAnagraficaClienti  ");
            sb.AppendFormat(" UNION  SELECT CodAzienda FROM STDAnagraficaFornitori ) ");
            // Single quotes are doubled before the code is placed inside the SQL string literal.
            sb.AppendFormat(" As CodiceAzienda WHERE CodAzienda = '{0}' ", codAzienda?.Replace("'", "''"));
            DataTable tabellaAziende = new DataTable();
            db.ExecuteRead(tabellaAziende, sb.ToString());
            // True when at least one of the three tables has a row for the code.
            return tabellaAziende.Rows.Count > 0;
        }
        private void SalvaCNSPerimetroConsolidamento(MessageList mListImportazione)
        {
            DataDB db = DataDBFactory.DBCreate();
            int idCounter = 0;
            try
            {
                db.Open();
                db.BeginTransaction();
                // The delete and the inserts share one transaction, so a failure in any insert
                // also restores the deleted rows.
                PulisciCNSPerimetroConsolidamento(db);
                AggiornaCNSPerimetroConsolidamento(db);
                db.CommitTransaction();

                // Runs after the commit, writing the value of idCounter, which is 0 here, for this
                // table's SysCounters row.
                AggiornaSysCounters(db, idCounter);
            }
            catch (Exception)
            {
                // Any exception rolls back and reports one generic error; the exception's own
                // details are not passed on.
                db.RollbackTransaction();
                mListImportazione.Add(new MessageItem("Importazione File di Aggiornamento fallita",
                    -1, MessageType.Error));
            }
            finally
            {
                db.Close();
            }
            
        }

    }
}
