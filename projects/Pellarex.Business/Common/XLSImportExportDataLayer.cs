/*
 * Converts between records stored as JSON object strings and an Excel workbook through EPPlus, in
 * both directions. ToXls puts each record's scalar fields into one row of a main worksheet, and
 * each nested object into a row on a satellite worksheet named after that object. FromXls reads
 * the workbook back, types each cell by its number format, and attaches the satellite rows whose
 * first column matches the main row's key. The first name in the ordering list that a subclass
 * fills is the key column linking the sheets, and both sheet layouts depend on it. JsonCardEntity
 * carries one record between the JSON side and the sheet side.
 */
using Pellarex.EstroAF;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using OfficeOpenXml;
using OfficeOpenXml.Style;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace Pellarex.Common
{
    public abstract class XLSImportExportDataLayer : IExcelImportExportDAL
    {
        /// <summary>
        /// Column order for the main sheet. Its first entry is also the key column that every sheet
        /// must start with on import, so subclasses must fill it because reading calls First() on
        /// it.
        /// </summary>
        protected List<string> mOrdinamentoProprietaTeste { get; }
        /// <summary>
        /// For each nested-object name, the order of that object's fields on its satellite sheet;
        /// fields not listed keep their JSON order.
        /// </summary>
        protected Dictionary<string, List<string>> mOrdinamentoSlaves11 { get; set; }
        /// <summary>
        /// Name given to the main worksheet on export.
        /// </summary>
        string mItemName;

        /// <summary>
        /// Chooses whether key values are compared as integers or as strings when satellite rows
        /// are matched to main rows.
        /// </summary>
        protected bool mIsNumericPk;

        public XLSImportExportDataLayer(string itemName)
        {
            mItemName = itemName;
            mOrdinamentoProprietaTeste = new List<string>();
            mOrdinamentoSlaves11 = new Dictionary<string, List<string>>();
        }

        /// <summary>
        /// Each record comes out as an indented JSON string: head fields at the top level, and each
        /// non-empty satellite list as a nested object named after its sheet. Empty satellite lists
        /// are dropped, so a row with no satellite match gets no nested object.
        /// </summary>
        public List<string> FromXls(string xlsFile)
        {
            var retVal = new List<string>();
            var cardEntities = LeggiXls(xlsFile);
            foreach (var cardEntity in cardEntities)
            {
                var cardJson = new JObject();

                // A WarningOff flag of 1 is placed first whenever the sheet did not supply one; a
                // value read from the sheet is kept as read.
                if (cardEntity.CardProperties.Where(a => a.Name == "WarningOff").Count() == 0)
                {
                    cardJson.Add("WarningOff", 1);
                }

                foreach (var cardProp in cardEntity.CardProperties)
                {
                    cardJson.Add(cardProp);
                }
                foreach (var cardSlave in cardEntity.CardSlaves11.Where(a => a.Value.Count() > 0))
                {
                    var slaveJson = new JObject();
                    foreach (var prop in cardSlave.Value)
                    {
                        // JObject.Add throws on a repeated name, and every matching satellite row
                        // feeds the same list, so a satellite sheet must hold at most one row per
                        // key.
                        slaveJson.Add(prop);
                    }
                    cardJson[cardSlave.Key] = slaveJson;
                }

                // Dates are written in ISO form, and DateTimeZoneHandling.Local treats them as
                // local time.
                var settings = new JsonSerializerSettings()
                {
                    Formatting = Formatting.Indented,
                    DateFormatHandling = DateFormatHandling.IsoDateFormat,
                    DateTimeZoneHandling = DateTimeZoneHandling.Local
                };

                var cardString = JsonConvert.SerializeObject(cardJson, settings);
                retVal.Add(cardString);
            }

            return retVal;
        }


        /// <summary>
        /// Each JSON string must be an object. Top-level scalar and array values become head
        /// fields; object values become satellite entries keyed by the property's path, which for a
        /// top-level property is its name unless the name needs quoting.
        /// </summary>
        public void ToXls(List<string> listOfJsonEntity, string xlsDestinationFile)
        {
            var cardEntities = new List<JsonCardEntity>();
            foreach (var jsonEntity in listOfJsonEntity)
            {
                var jsonObj = JObject.Parse(jsonEntity);
                var cardEntity = new JsonCardEntity();

                // Listed names sort by their position in the list. Unlisted names get 1000, so
                // they follow the listed ones in their original JSON order because OrderBy is
                // stable. Example: with the list Conto, Descrizione and JSON fields X,
                // Descrizione, Conto, the order is Conto, Descrizione, X.
                var objProps = jsonObj.Properties().OrderBy(a => mOrdinamentoProprietaTeste.IndexOf(a.Name) == -1 ? 1000 : mOrdinamentoProprietaTeste.IndexOf(a.Name));

                foreach (var prop in objProps)
                {
                    if (prop.Value.Type == JTokenType.Object)
                    {
                        var propList = new List<JProperty>();
                        var slaveName = prop.Name;

                        var slaveProps = new List<JProperty>();

                        if (mOrdinamentoSlaves11.ContainsKey(slaveName))
                        {
                            // Same ranking as the head fields, using the list registered for this
                            // nested object.
                            slaveProps = prop.Value.Children<JProperty>().OrderBy(a => mOrdinamentoSlaves11[slaveName].IndexOf(a.Name) == -1 ? 1000 : mOrdinamentoSlaves11[slaveName].IndexOf(a.Name)).ToList();
                        }
                        else
                        {
                            slaveProps = prop.Value.Children<JProperty>().ToList();
                        }


                        if (slaveProps.Count > 0)
                        {
                            // When the nested object lacks the first top-level field, the card's
                            // first head field is put in front so the satellite row starts with
                            // the key. This relies on the first ordered field being a scalar
                            // already added to CardProperties; otherwise First() on the empty list
                            // throws.
                            if (slaveProps.Where(a => a.Name == objProps.First().Name).Count() == 0)
                            {
                                propList.Add(cardEntity.CardProperties.First());
                            }
                        }
                        propList.AddRange(slaveProps);

                        // An empty nested object produces no satellite entry and so no satellite
                        // row.
                        if (propList.Count > 0)
                        {
                            cardEntity.CardSlaves11.Add(prop.Path, propList);
                        }
                    }
                    else
                    {
                        cardEntity.CardProperties.Add(prop);
                    }
                }

                cardEntities.Add(cardEntity);
            }

            // All cards go into one workbook; an empty input list leaves any existing file
            // untouched.
            CreaFileExcel(xlsDestinationFile, cardEntities);
        }

        private void CreaFileExcel(string xlsDestinationFile, List<JsonCardEntity> entities)
        {
            if (entities.Count == 0)
                return;
            var fileInfo = new System.IO.FileInfo(xlsDestinationFile);

            // An existing file is deleted so the package starts from an empty workbook. A fresh
            // FileInfo is taken because the old instance keeps its cached existence state.
            if (fileInfo.Exists)
            {
                fileInfo.Delete();
                fileInfo = new System.IO.FileInfo(xlsDestinationFile);
            }
            using (var excelPackage = new OfficeOpenXml.ExcelPackage(fileInfo))
            {
                CreaWorksheet(excelPackage, entities);
                excelPackage.Save();
            }
        }

        private void CreaWorksheet(ExcelPackage package, List<JsonCardEntity> entities)
        {
            // The header comes from the first card only, and values are placed by position. Every
            // card must therefore list the same head fields in the same order for the columns to
            // line up.
            var worksheet = package.Workbook.Worksheets.Add(mItemName);

            int colIndex = 1;
            foreach (var prop in entities[0].CardProperties)
            {
                worksheet.Cells[1, colIndex++].Value = prop.Name;
            }

            int rowIndex = 2;
            foreach (var entity in entities)
            {
                colIndex = 1;
                foreach (var prop in entity.CardProperties)
                {
                    ImpostaValoreCella(worksheet, rowIndex, colIndex++, prop);
                }
                rowIndex++;
            }

            // The main sheet is styled over its full used range before any satellite sheet is
            // added.
            ImpostaStyleFoglio(worksheet);

            foreach (var entity in entities)
            {
                foreach (var slave in entity.CardSlaves11)
                {
                    ExcelWorksheet slaveSheet = null;
                    // A satellite sheet is created by the first card that has that nested object
                    // and takes its header from that card's field names. Later cards append a row
                    // below the last used row and are not checked against that header.
                    if (package.Workbook.Worksheets.Where(a => a.Name == slave.Key).Count() == 0)
                    {
                        slaveSheet = package.Workbook.Worksheets.Add(slave.Key);
                        colIndex = 1;
                        foreach (var prop in slave.Value)
                        {
                            slaveSheet.Cells[1, colIndex++].Value = prop.Name;
                        }
                        rowIndex = 2;
                        colIndex = 1;
                        foreach (var prop in slave.Value)
                        {
                            ImpostaValoreCella(slaveSheet, rowIndex, colIndex++, prop);
                        }
                        // Styling, including the autofilter and column widths, is applied once
                        // when the sheet is created, so the widths fit only the header and the
                        // first data row.
                        ImpostaStyleFoglio(slaveSheet);
                    }
                    else
                    {
                        slaveSheet = package.Workbook.Worksheets[slave.Key];
                        rowIndex = slaveSheet.Dimension.End.Row + 1;
                        colIndex = 1;
                        foreach (var prop in slave.Value)
                        {
                            ImpostaValoreCella(slaveSheet, rowIndex, colIndex++, prop);
                        }
                        rowIndex++;
                    }
                }
            }
        }

        /// <summary>
        /// Makes the header row bold white on dark blue, adds an autofilter and auto-fits the
        /// columns over the used range, and prints the sheet name in the page header through the
        /// &amp;A code. Needs at least one used cell, since Dimension is read directly.
        /// </summary>
        private void ImpostaStyleFoglio(ExcelWorksheet worksheet)
        {
            using (var header = worksheet.Cells[1, 1, 1, worksheet.Dimension.Columns])
            {
                header.Style.Font.Bold = true;
                header.Style.Fill.PatternType = ExcelFillStyle.Solid;
                header.Style.Fill.BackgroundColor.SetColor(Color.DarkBlue);
                header.Style.Font.Color.SetColor(Color.White);
            }

            worksheet.Cells[1, 1, worksheet.Dimension.Rows, worksheet.Dimension.Columns].AutoFilter = true;
            worksheet.Cells[1, 1, worksheet.Dimension.Rows, worksheet.Dimension.Columns].AutoFitColumns(0);
            worksheet.HeaderFooter.OddHeader.CenteredText = "&A";
        }

        /// <summary>
        /// The number formats set here are the markers GetJsonCardEntities reads to rebuild types:
        /// "0" for integers, "0.00" for decimals and "dd/mm/yyyy" for dates. Strings and booleans
        /// get no format, so on import they return as text. Tokens of any other type, such as null
        /// or arrays, leave the cell empty but still take up their column.
        /// </summary>
        private void ImpostaValoreCella(ExcelWorksheet worksheet, int rowIndex, int colIndex, JProperty prop)
        {
            switch (prop.Value.Type)
            {
                case JTokenType.Integer:
                    worksheet.Cells[rowIndex, colIndex].Value = prop.Value.Value<int>();
                    worksheet.Cells[rowIndex, colIndex].Style.Numberformat.Format = "0";
                    break;
                case JTokenType.Float:
                    // The format only displays two decimals; the stored cell value keeps the
                    // decimal as converted.
                    worksheet.Cells[rowIndex, colIndex].Value = prop.Value.Value<decimal>();
                    worksheet.Cells[rowIndex, colIndex].Style.Numberformat.Format = "0.00";
                    break;
                case JTokenType.String:
                    worksheet.Cells[rowIndex, colIndex].Value = prop.Value.Value<string>();
                    break;
                case JTokenType.Boolean:
                    worksheet.Cells[rowIndex, colIndex].Value = prop.Value.Value<bool>();
                    break;
                case JTokenType.Date:
                    worksheet.Cells[rowIndex, colIndex].Value = prop.Value.Value<DateTime>();
                    worksheet.Cells[rowIndex, colIndex].Style.Numberformat.Format = "dd/mm/yyyy";
                    break;
            }
        }

        private List<JsonCardEntity> LeggiXls(string xlsSourceFile)
        {
            // A blank path gives null instead of a list.
            if (!string.IsNullOrWhiteSpace(xlsSourceFile))
            {
                var fileInfo = new System.IO.FileInfo(xlsSourceFile);
                try
                {
                    // Only the workbook is kept; the reading itself happens in
                    // GetJsonCardEntities.
                    var workbook = new OfficeOpenXml.ExcelPackage(fileInfo).Workbook;
                    if (workbook != null)
                    {
                        return GetJsonCardEntities(workbook);
                    }
                    return null;
                }
                catch (Exception e)
                {
                    // Only an exception whose type is exactly IOException, not a subclass, becomes
                    // the in-use message; every other exception is rethrown.
                    if (e.GetType() == typeof(System.IO.IOException))
                    {
                        throw new Exception("Impossibile accedere al file { 0 } perché è in uso da un altro processo");
                    }
                    else
                    {
                        throw e;
                    }
                }


            }
            return null;
        }

        /// <summary>
        /// Header names must sit in row 1, where the range ends. Blank header cells are skipped, so
        /// the count limits how many columns are read.
        /// </summary>
        private List<string> GetHeaderColumns(ExcelWorksheet sheet)
        {
            var columns = new List<string>();
            foreach (var cell in sheet.Cells[sheet.Dimension.Start.Row, sheet.Dimension.Start.Column, 1, sheet.Dimension.End.Column])
            {
                if (!string.IsNullOrWhiteSpace(cell.Text))
                {
                    columns.Add(cell.Text);
                }
            }
            return columns;
        }

        /// <summary>
        /// Only the first worksheet holds main records, one per row from row 2. Every other sheet
        /// is a satellite keyed by the main sheet's first column, and each main row rescans every
        /// satellite sheet in full, so the work grows with main rows times satellite rows.
        /// </summary>
        private List<JsonCardEntity> GetJsonCardEntities(ExcelWorkbook workBook)
        {
            var worksheet = workBook.Worksheets.First();
            var columns = GetHeaderColumns(worksheet);

            var listaRigheCard = new List<JsonCardEntity>();
            //Elaboro il foglio principale
            for (int i = 2; i <= worksheet.Dimension.End.Row; i++)
            {
                JsonCardEntity cardEntity = new JsonCardEntity();

                foreach (var cell in worksheet.Cells[i, 1, i, columns.Count])
                {
                    if (!string.IsNullOrWhiteSpace(cell.Text))
                    {
                        object t;

                        // Mirrors the formats that ImpostaValoreCella writes; any other format,
                        // including none, keeps the cell's displayed text as a string.
                        switch (cell.Style.Numberformat.Format)
                        {
                            //numero intero
                            case "0":
                                t = Convert.ToInt32(cell.Text);
                                break;
                            //numero decimale
                            case "0.00":
                                t = Convert.ToDecimal(cell.Text);
                                break;
                            //data
                            case "dd/mm/yyyy":
                                t = Convert.ToDateTime(cell.Text);
                                break;
                            default:
                                t = cell.Text;
                                break;
                        }

                        // The property name is read from row 1 of the same column.
                        var prop = new JProperty(worksheet.Cells[1, cell.Start.Column].Text, t);
                        cardEntity.CardProperties.Add(prop);
                    }
                }
                // Needs at least one name in mOrdinamentoProprietaTeste and at least one filled
                // cell in the row, or the index throws. The check ignores case, so conto matches
                // Conto.
                var primaCellaMainWorksheet = mOrdinamentoProprietaTeste.First();
                var primaProp = cardEntity.CardProperties[0];
                if (primaProp == null || primaProp.Name.ToUpper() != primaCellaMainWorksheet.ToUpper())
                {
                    throw new Exception("Il primo campo del worksheet principale deve essere " + primaCellaMainWorksheet);
                }

                //Elaboro i WS satellite
                foreach (var subSheet in workBook.Worksheets)
                {
                    if (subSheet != worksheet)
                    {
                        // The row's key, converted according to mIsNumericPk, selects this row's
                        // entries on each satellite sheet.
                        object PIID = null;
                        if (mIsNumericPk)
                        {
                            PIID = primaProp.Value.Value<int>();
                        }
                        else
                        {
                            PIID = primaProp.Value.Value<string>();
                        }

                        var columnsSheetSlave = GetHeaderColumns(subSheet);
                        // A satellite sheet whose first header is not the key name stops the whole
                        // import with an exception.
                        if (columnsSheetSlave[0] != null && columnsSheetSlave[0].ToUpper() == primaCellaMainWorksheet.ToUpper())
                        {
                            var listaSatellite = new List<JProperty>();
                            object t2 = null;
                            // Walks every filled cell of the data rows, including the key column,
                            // so the key becomes part of the satellite entry.
                            foreach (var cell in subSheet.Cells[2, 1, subSheet.Dimension.End.Row, columnsSheetSlave.Count])
                            {
                                if (!string.IsNullOrWhiteSpace(cell.Text))
                                {
                                    if (mIsNumericPk)
                                    {
                                        // The key of the satellite row that holds this cell, read
                                        // from column 1 of that row.
                                        t2 = Convert.ToInt32(subSheet.Cells[subSheet.Cells[cell.Address].First().Start.Row, 1].Value);
                                    }
                                    else
                                    {
                                        t2 = Convert.ToString(subSheet.Cells[subSheet.Cells[cell.Address].First().Start.Row, 1].Value);
                                    }
                                    object t;
                                    switch (cell.Style.Numberformat.Format)
                                    {
                                        //numero intero
                                        case "0":
                                            t = Convert.ToInt32(cell.Text);
                                            break;
                                        //numero decimale
                                        case "0.00":
                                            t = Convert.ToDecimal(cell.Text);
                                            break;
                                        //data
                                        case "dd/mm/yyyy":
                                            t = Convert.ToDateTime(cell.Text);
                                            break;
                                        default:
                                            t = cell.Text;
                                            break;
                                    }

                                    var prop = new JProperty(subSheet.Cells[1, cell.Start.Column].Text, t);
                                    // Numeric keys are compared as unsigned 32-bit values and
                                    // string keys by exact text. A cell whose row key differs is
                                    // converted but dropped. All matching rows feed one list, so
                                    // two rows with key 5 give a list holding each field twice.
                                    if (mIsNumericPk && Convert.ToUInt32(PIID) == Convert.ToUInt32(t2))
                                    {
                                        listaSatellite.Add(prop);
                                    }
                                    else if (!mIsNumericPk && Convert.ToString(PIID) == Convert.ToString(t2))
                                    {
                                        listaSatellite.Add(prop);
                                    }


                                }
                            }
                            // An entry is added even when nothing matched; FromXls later skips
                            // empty ones.
                            cardEntity.CardSlaves11.Add(subSheet.Name, listaSatellite);
                        }
                        else
                        {
                            throw new Exception("Il primo campo del worksheet " + subSheet.Name + " deve essere " + primaCellaMainWorksheet);
                        }

                    }
                }


                listaRigheCard.Add(cardEntity);
            }

            return listaRigheCard;
        }

    }

    /// <summary>
    /// Holds one record between its sheet form and its JSON form: head fields in column order, and
    /// satellite field lists keyed by sheet or nested-object name.
    /// </summary>
    public class JsonCardEntity
    {
        public JsonCardEntity()
        {
            CardProperties = new List<JProperty>();
            CardSlaves11 = new Dictionary<string, List<JProperty>>();
        }

        public List<JProperty> CardProperties { get; set; }
        public Dictionary<string, List<JProperty>> CardSlaves11 { get; set; }
    }

    /// <summary>
    /// Uses a string key with Conto as the key column and fixes the column order of the main sheet;
    /// no nested-object orderings are registered.
    /// </summary>
    public class XLSImportExportPianoDeiContiDataLayer : XLSImportExportDataLayer
    {
        public XLSImportExportPianoDeiContiDataLayer(string itemName) : base(itemName)
        {
            // Keys are matched as text.
            mIsNumericPk = false;
            mOrdinamentoProprietaTeste.Add("Conto");
            mOrdinamentoProprietaTeste.Add("Descrizione");
            mOrdinamentoProprietaTeste.Add("TipoConto");
            mOrdinamentoProprietaTeste.Add("Natura");
            mOrdinamentoProprietaTeste.Add("SezioneBilancio");
            mOrdinamentoProprietaTeste.Add("TipoAnagrafica");
            mOrdinamentoProprietaTeste.Add("FineValidita");
            mOrdinamentoProprietaTeste.Add("CaratteristicheConto");
            mOrdinamentoProprietaTeste.Add("CategoriaCespite");
            mOrdinamentoProprietaTeste.Add("GeneraScadenze");
            mOrdinamentoProprietaTeste.Add("Infragruppo");
            mOrdinamentoProprietaTeste.Add("CodDivisa");
        }
    }
}
