/*
 * Turns an uploaded Excel workbook into one JSON document. The first worksheet holds a single head
 * record, and its cells become top-level properties. Any other worksheet, except one named
 * "Guida", joins in as child rows when its first header matches the head's column A header; only
 * rows whose column A value equals the head's are taken. The "LeggiFileXls" action runs
 * EseguiImportazione: headers are read, FillJsonEntities builds a JSONEntity, and
 * PreparaJSONCardGenerico shapes it into a JObject. A message added at any step stops
 * serialization; otherwise the JSON goes to RiempiCardEntity and into the result Data, and the
 * file is deleted afterwards.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using OfficeOpenXml;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace Pellarex.Common
{

    /// <summary>
    /// The constructor is protected, so the engine is only used through a derived class, which can
    /// override RiempiCardEntity to consume the JSON and EseguiImportazione to change the import.
    /// </summary>
    public class ImportazioneXlsEngine : ModalEngineBase
    {
        /// <summary>
        /// Header names for each worksheet, keyed by sheet name, with the head sheet also stored
        /// under "Testa". Every add checks ContainsKey first, so the first registration of a key
        /// wins for the life of this engine instance.
        /// </summary>
        protected Dictionary<string, List<string>> mProprietaValorizzateExcel = new Dictionary<string, List<string>>();
        protected ImportazioneXlsEngine(string itemName)
            : base(itemName)
        {
        }

        /// <summary>
        /// The as cast yields null when the current entity is not an ImportazioneXlsEntity.
        /// </summary>
        protected ImportazioneXlsEntity Entity
        {
            get
            {
                return mEntity as ImportazioneXlsEntity;
            }
        }



        /// <summary>
        /// Only "LeggiFileXls" is dispatched; any other action name returns an empty ResultEntity.
        /// </summary>
        protected override ResultEntity Action(string actionName)
        {
            ResultEntity result = new ResultEntity();

            switch (actionName)
            {
                case "LeggiFileXls":
                    LeggiFileXls(result);
                    break;
            }
            return result;
        }
        /// <summary>
        /// Receives the serialized JSON of each entity that passed validation; the base
        /// implementation does nothing with it.
        /// </summary>
        protected virtual void RiempiCardEntity(string json, ResultEntity resultEntity)
        {

        }
        private void LeggiFileXls(ResultEntity resultEntity)
        {
            EseguiImportazione(resultEntity);
            // Runs after the import returns, including when it stopped on a validation message; an
            // exception from the import skips it.
            File.Delete(Entity.FullPathServerFile);
        }
        /// <summary>
        /// Headers of the head sheet come from workBookTeste, the first of the two packages opened
        /// on the same file.
        /// </summary>
        void ReadWorkSheetHeaders(ExcelWorkbook workBookTeste, ExcelWorkbook workBook, out List<String> headerTeste, out ExcelWorksheet excelWorksheetTeste)
        {
            headerTeste = new List<string>();
            excelWorksheetTeste = workBookTeste.Worksheets.FirstOrDefault();
            headerTeste = GetHeaderColumns(excelWorksheetTeste);

            if (!mProprietaValorizzateExcel.ContainsKey("Testa"))
            {
                mProprietaValorizzateExcel.Add("Testa", headerTeste);
            }

            // When workBook has more than one sheet, the sheet at index 2 of workBookTeste is read
            // only so that its headers get registered; the returned list is discarded.
            if (workBook.Worksheets.Count > 1)
            {
                var excelWorksheet = workBookTeste.Worksheets[2];
                GetHeaderColumns(excelWorksheet);
            }

        }

        /// <summary>
        /// The range runs from the used area's start row to row 1 across all used columns, so a
        /// sheet whose data begins at row 1 yields its first row. Blank cells are skipped, so list
        /// positions match column numbers only when the headers fill columns without gaps from A.
        /// </summary>
        private List<string> GetHeaderColumns(ExcelWorksheet sheet)
        {
            var toReturn = new List<string>();
            foreach (var cell in sheet.Cells[sheet.Dimension.Start.Row, sheet.Dimension.Start.Column, 1, sheet.Dimension.End.Column])
            {
                if (!string.IsNullOrWhiteSpace(cell.Text))
                {
                    toReturn.Add(cell.Text);
                }
            }
            if (!mProprietaValorizzateExcel.ContainsKey(sheet.Name))
            {
                mProprietaValorizzateExcel.Add(sheet.Name, toReturn);
            }
            return toReturn;
        }

        void FillJsonEntities(ExcelWorkbook workBook, List<String> headerTeste, ExcelWorksheet excelWorksheetTeste, List<JSONEntity> entities)
        {
            // Reading stops at the first row that is blank across the head columns.
            // EseguiImportazione rejects heads with more than one data row, so this yields at most
            // one entity.
            for (int iRow = 2; iRow <= excelWorksheetTeste.Dimension.End.Row; iRow++)
            {
                var finito = true;
                JSONEntity entity = new JSONEntity();
                foreach (var cellTeste in excelWorksheetTeste.Cells[iRow, 1, iRow, headerTeste.Count])
                {
                    if (cellTeste.Value != null && cellTeste.Value.ToString() != string.Empty)
                    {
                        finito = false;
                    }
                }

                if (finito)
                    break;

                // Only non-blank cells are added as properties, so blank head columns are absent
                // from the JSON rather than empty.
                foreach (var cellTeste in excelWorksheetTeste.Cells[iRow, 1, iRow, headerTeste.Count])
                {
                    ReadCellContent(excelWorksheetTeste, entity, cellTeste);
                }

                // idTeste is the column A header, idPropertyTeste is the first property read (the
                // row's first non-blank cell), and valore is the column A text used as the key
                // linking child rows.
                var idTeste = excelWorksheetTeste.Cells[1, 1].Text;
                var idPropertyTeste = entity.JProperties[0];
                var valore = excelWorksheetTeste.Cells[iRow, 1].Text;

                foreach (var excelWorksheet in workBook.Worksheets)
                {
                    int iRowValue = 2;

                    if (excelWorksheet.Name == excelWorksheetTeste.Name || excelWorksheet.Name == "Guida")
                        continue;
                    
                    var value = idPropertyTeste.Value.Value<string>();
                    var header = GetHeaderColumns(excelWorksheet);
                    // A sheet counts as a child only when its first header equals the head's
                    // column A header, ignoring case.
                    if (header[0] != null && header[0].ToUpper() == idTeste.ToUpper())
                    {
                        List<JProperty> lstProperities = new List<JProperty>();
                        // The leading "Count" entry holds the number of columns so that
                        // PreparaJSONCardGenerico can cut the flat property list back into rows of
                        // that size.
                        lstProperities.Add(new JProperty("Count", header.Count));
                        for (iRowValue = 2; iRowValue <= excelWorksheet.Dimension.End.Row; iRowValue++)
                        {
                            finito = true;
                            foreach (var cell in excelWorksheet.Cells[iRowValue, 1, iRowValue, header.Count])
                            {
                                if (cell.Value != null && cell.Value.ToString() != string.Empty)
                                {
                                    finito = false;
                                }
                            }

                            if (finito)
                                break;


                            for (int i = 1; i <= header.Count; i++)
                            {
                                var cell = excelWorksheet.Cells[iRowValue, i];
                                // A row whose converted column A value, as a string, differs from
                                // the head's column A text is skipped whole; later rows are still
                                // checked until a blank row ends the scan.
                                if (i == 1 && ReadCellContent(cell).ToString() != valore)
                                    break;
                                // Each child property is named after the row-1 header in the same
                                // column. Unlike head cells, blank child cells are kept (as empty
                                // string, 0 or the null date, by format).
                                var name = excelWorksheet.Cells[1, cell.Start.Column].Text;
                                var valoreCella = ReadCellContent(cell);

                                JProperty jProperty = new JProperty(name, valoreCella);
                                lstProperities.Add(jProperty);
                            }



                        }
                        // The list always holds the Count entry, so more than one entry means at
                        // least one matching row was found.
                        if (lstProperities.Count > 1)
                        {
                            entity.JPropertySlaves1.Add(excelWorksheet.Name, lstProperities);
                        }
                    }

                }

                entities.Add(entity);
            }


        }
        /// <summary>
        /// Picks the value type from the cell's number format. "0" gives Int32, the four decimal
        /// formats give decimal, and the two date formats give DateTime; in each case a blank cell
        /// yields 0, 0M or DBHelper.NullDateValue. Other formats give text, or string.Empty when
        /// blank.
        /// </summary>
        static object ReadCellContent(ExcelRangeBase cell)
        {
            object valoreCella = " ";
            switch (cell.Style.Numberformat.Format)
            {
                case "0":
                    valoreCella = !string.IsNullOrWhiteSpace(cell.Text) ? Convert.ToInt32(cell.Value) : 0;
                    break;
                case "0.0":
                case "0.00":
                case "#,##0.0":
                case "#,##0.00":
                    valoreCella = !string.IsNullOrWhiteSpace(cell.Text) ? Convert.ToDecimal(cell.Value) : 0M;
                    break;
                case "mm-dd-yy":
                case "dd/mm/yyyy":
                    // A double value is an OLE Automation date serial, as Excel stores dates, so
                    // it is converted with FromOADate; any other value goes through
                    // Convert.ToDateTime.
                    valoreCella = !string.IsNullOrWhiteSpace(cell.Text) ? (cell.Value is double ? DateTime.FromOADate((double)cell.Value) : Convert.ToDateTime(cell.Value)) : DBHelper.NullDateValue;
                    break;
                default:
                    if (!string.IsNullOrWhiteSpace(cell.Text))
                    {
                        // Text such as "12,5" (digits, one comma, digits) is tried as a number
                        // under the current culture; "12.5" or "1.234,5" do not match and stay
                        // text.
                        if (Regex.IsMatch(cell.Text, "^\\d+,\\d+$"))
                        {
                            decimal num;
                            if (decimal.TryParse(cell.Text, out num))
                            {
                                valoreCella = Convert.ToDecimal(cell.Value);
                            }
                            else
                                valoreCella = cell.Text;
                        }
                        else
                        {
                            valoreCella = cell.Text;
                        }
                    }
                    else
                    {
                        valoreCella = string.Empty;
                    }

                    break;
            }

            return valoreCella;

        }


        /// <summary>
        /// Same conversion as the overload above, but applied only to non-blank cells, each
        /// appended to the entity under its row-1 header name.
        /// </summary>
        static void ReadCellContent(ExcelWorksheet excelWorksheetTeste, JSONEntity entity, ExcelRangeBase cell)
        {
            if (!string.IsNullOrWhiteSpace(cell.Text))
            {
                object valoreCella = " ";
                switch (cell.Style.Numberformat.Format)
                {
                    case "0":
                        valoreCella = !string.IsNullOrWhiteSpace(cell.Text) ? Convert.ToInt32(cell.Value) : 0;
                        break;
                    case "0.0":
                    case "0.00":
                    case "#,##0.0":
                    case "#,##0.00":
                        valoreCella = !string.IsNullOrWhiteSpace(cell.Text) ? Convert.ToDecimal(cell.Value) : 0M;
                        break;
                    case "mm-dd-yy":
                    case "dd/mm/yyyy":
                        valoreCella = !string.IsNullOrWhiteSpace(cell.Text) ? (cell.Value is double ? DateTime.FromOADate((double)cell.Value) : Convert.ToDateTime(cell.Value)) : DBHelper.NullDateValue;
                        break;
                    default:
                        if (!string.IsNullOrWhiteSpace(cell.Text))
                        {
                            if (Regex.IsMatch(cell.Text, "^\\d+,\\d+$"))
                            {
                                decimal num;
                                if (decimal.TryParse(cell.Text, out num))
                                {
                                    valoreCella = Convert.ToDecimal(cell.Value);
                                }
                                else
                                    valoreCella = cell.Text;
                            }
                            else
                            {
                                valoreCella = cell.Text;
                            }
                        }
                        else
                        {
                            valoreCella = string.Empty;
                        }

                        break;
                }

                if (valoreCella == null)
                    valoreCella = " ";

                JProperty jProperty = new JProperty(excelWorksheetTeste.Cells[1, cell.Start.Column].Text, valoreCella);
                entity.JProperties.Add(jProperty);
            }
        }



        /// <summary>
        /// Builds the output JObject from the head properties, then nests each child sheet under
        /// its sheet name. On a validation failure it adds a message and returns early, with
        /// settings left at their defaults.
        /// </summary>
        private void PreparaJSONCardGenerico(JSONEntity entity, out JObject jObject, out JsonSerializerSettings settings, ResultEntity resultEntity)
        {
            jObject = new JObject(entity.JProperties.Cast<object>().ToArray());
            // WarningOff is added as 1 only when no head column of that name exists
            // (case-insensitive); a supplied value is kept.
            if (entity.JProperties.Where(a => a.Name.ToUpper() == ("WarningOff".ToUpper())).Count() == 0)
            {
                jObject.Add("WarningOff", 1);
            }

            // The head needs a non-blank Id column, matched case-insensitively; without it no
            // child sheet is processed.
            if (!entity.JProperties.Any(a => a.Name.ToUpper() == ("Id".ToUpper())) || string.IsNullOrWhiteSpace(entity.JProperties.First(a => a.Name.ToUpper() == ("Id".ToUpper())).Value.Value<string>()))
            {
                resultEntity.MessageList.Add(new MessageItem("Colonna Id mancante o non valorizzata sulla testa", -1));
                settings = new JsonSerializerSettings();
                return;
            }

            foreach (KeyValuePair<string, List<JProperty>> keyValuePair in entity.JPropertySlaves1.Where(a => a.Value.Count() > 0))
            {
                JObject source = new JObject();
                // The first entry is the Count pair added in FillJsonEntities.
                int num = (int)keyValuePair.Value[0].Value;
                int index = 0;
                JArray jarray = null;
                bool flag = false;
                // SlaveOneToMany is looked up in the flattened list, so the first row's value
                // decides. A value of 1 nests the rows as an array; any other value gives a single
                // object.
                var jProperty = keyValuePair.Value.FirstOrDefault(a => a.Name.ToUpper() == "SlaveOneToMany".ToUpper());
                if (jProperty != null && !string.IsNullOrWhiteSpace(jProperty.Value.Value<string>()))
                {
                    flag = jProperty.Value.Value<int>() == 1;
                }
                else
                {
                    resultEntity.MessageList.Add(new MessageItem("Colonna SlaveOneToMany mancante o non valorizzata sullo slave " + keyValuePair.Key, -1));
                    settings = new JsonSerializerSettings();
                    return;
                }

                if (flag)
                {
                    jarray = new JArray();
                }

                // The list holds 1 + rows × num entries, so integer division gives the row count.
                // With num = 3 and two rows, 7 / 3 = 2: row 0 reads entries 1–3 and row 1 reads
                // entries 4–6, stepping past Count.
                for (int j = 0; j < keyValuePair.Value.Count / num; ++j)
                {

                    if (j > 0)
                        index += num;

                    source = new JObject();
                    for (int i = 1; i <= num; ++i)
                        source.Add(keyValuePair.Value[i + index]);
                    if (flag)
                    {
                        jarray.Add(source);
                    }

                }
                if (flag)
                {
                    jObject[keyValuePair.Key] = jarray;
                }
                else
                {
                    // Without an array, source is replaced on each pass, so only the last matching
                    // row's object ends up in the JSON.
                    jObject[keyValuePair.Key] = source;
                }

            }
            // Dates are serialized as ISO in local time. Afterwards every property in the whole
            // tree whose value is an empty string is removed, which drops blank child cells of
            // text format.
            settings = new JsonSerializerSettings()
            {
                Formatting = Formatting.Indented,
                DateFormatHandling = DateFormatHandling.IsoDateFormat,
                DateTimeZoneHandling = DateTimeZoneHandling.Local
            };
            (from p in jObject.Descendants().OfType<JProperty>()
             where p.Value.Type == JTokenType.String && p.Value.ToString() == ""
             select p).ToList().ForEach(p => p.Remove());
        }

        /// <summary>
        /// The same file is opened as two separate packages: workBookTeste supplies the head sheet
        /// and workBook supplies the sheets scanned for children.
        /// </summary>
        protected virtual void EseguiImportazione(ResultEntity resultEntity)
        {
            ExcelWorkbook workBookTeste = new ExcelPackage(new FileInfo(Entity.FullPathServerFile)).Workbook;
            ExcelWorkbook workBook = new ExcelPackage(new FileInfo(Entity.FullPathServerFile)).Workbook;

            // Dimension.End.Row above 2 means more than one data row under the header row, which
            // is rejected before anything is read.
            if (workBookTeste.Worksheets.FirstOrDefault().Dimension.End.Row > 2)
            {
                resultEntity.MessageList.Add(new MessageItem("Il file contiene più righe di Testa, inserire solo una riga", -1, MessageType.Error));
                return;
            }
            if (workBook != null)
            {
                List<string> headerTeste;
                ExcelWorksheet excelWorksheetTeste;

                ReadWorkSheetHeaders(workBookTeste, workBook, out headerTeste, out excelWorksheetTeste);
                List<JSONEntity> entities = new List<JSONEntity>();
                FillJsonEntities(workBook, headerTeste, excelWorksheetTeste, entities);

                foreach (var entity in entities)
                {
                    JObject jObject;
                    JsonSerializerSettings settings;

                    PreparaJSONCardGenerico(entity, out jObject, out settings, resultEntity);
                    // MessageList is shared across entities, so a message from any earlier step
                    // blocks serialization.
                    if (resultEntity.MessageList.IsEmpty)
                    {
                        string oJson = JsonConvert.SerializeObject(jObject, settings);
                        RiempiCardEntity(oJson, resultEntity);
                        // Both the accumulated header map and the JSON are stored with
                        // Base64Helper.Encrypt applied.
                        resultEntity.Data.Add("ProprietaValorizzateExcel", Base64Helper.Encrypt(JsonHelper.Serialize(this.mProprietaValorizzateExcel)));
                        resultEntity.Data.Add("OriginalJSON", Base64Helper.Encrypt(oJson));
                    }
                }
            }

        }
    }


    /// <summary>
    /// Carries one head record and its child rows while the workbook is being read.
    /// </summary>
    public class JSONEntity
    {
        public JSONEntity()
        {
            JProperties = new List<JProperty>();
            JPropertySlaves1 = new Dictionary<string, List<JProperty>>();
        }

        public string ErrorString { get; set; }

        public List<JProperty> JProperties { get; set; }

        /// <summary>
        /// Keyed by child sheet name; each list starts with the Count pair, followed by that many
        /// properties per matching row.
        /// </summary>
        public Dictionary<string, List<JProperty>> JPropertySlaves1 { get; set; }


        /// <summary>
        /// Returns the same list instance as JProperties, so changes made through it affect the
        /// entity.
        /// </summary>
        public List<JProperty> GetJProperties()
        {
            return JProperties;
        }
    }
}
