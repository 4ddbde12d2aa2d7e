/*
 * Exports lists to Excel and reads the result back with EPPlus. The first test goes through
 * CoreService.GridExcelExport with a data-contract serialised list, an XML column definition and
 * enum texts, then inspects the sheet named after the grid. The second calls ExcelExportEngine
 * directly with a DataTable in ONLY_DATA mode and reads the file it wrote. Row flattens a sheet
 * row so numbers compare as doubles whatever type EPPlus returns.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using OfficeOpenXml;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Services;
using Xunit;

namespace Pellarex.Tests.Core
{
    /// <summary>A grid's list exported to Excel as the client asks the server for it (CoreService.GridExcelExport), read back with EPPlus.</summary>
    public class ExcelExportTests
    {
        [DataContract]
        public class RigaArticolo
        {
            [DataMember] public string Codice { get; set; }
            /// <summary>
            /// Note has no column definition, so its value never reaches the sheet.
            /// </summary>
            [DataMember] public string Note { get; set; }
            [DataMember] public decimal Prezzo { get; set; }
            [DataMember] public int Stato { get; set; }
            [DataMember] public bool Attivo { get; set; }
        }

        /// <summary>
        /// The columns appear in this order: Codice, Stato, Prezzo, Attivo. Apri is an
        /// ActionDefinition and gets no column, so the sheet is four columns wide.
        /// </summary>
        private const string Columns =
            "<Columns>" +
            "<TextDefinition Property=\"Codice\" Description=\"Codice articolo\" />" +
            "<ComboDefinition Property=\"Stato\" Description=\"Stato\" EnumName=\"StatoArticolo\" />" +
            "<DecimalDefinition Property=\"Prezzo\" Description=\"Prezzo di listino\" />" +
            "<BooleanDefinition Property=\"Attivo\" Description=\"Attivo\" />" +
            "<ActionDefinition Property=\"Apri\" Description=\"Apri\" />" +
            "</Columns>";

        [Fact]
        public void A_small_list_becomes_a_titled_sheet_with_the_defined_columns_in_their_order_and_the_row_limit_is_reported()
        {
            var list = new List<RigaArticolo>
            {
                new RigaArticolo { Codice = "VITE-M6", Note = "non esportata", Prezzo = 0.12m, Stato = 1, Attivo = true },
                new RigaArticolo { Codice = "DADO-M6", Prezzo = 0.05m, Stato = 2, Attivo = false },
                new RigaArticolo { Codice = "RONDELLA", Prezzo = 0.01m, Stato = 1, Attivo = true }
            };
            // Enum texts keyed by EnumName; the Stato combo shows In vendita for 1 and Bloccato
            // for 2.
            var enums = new Dictionary<string, List<EnumEntry>>
            {
                { "StatoArticolo", new List<EnumEntry> { new EnumEntry { Value = 1, Text = "In vendita" }, new EnumEntry { Value = 2, Text = "Bloccato" } } }
            };

            // A row limit of 2 against 3 rows writes only the first two and leaves a warning in
            // MessageList.
            BinaryResultEntity result = new CoreService().GridExcelExport("Articoli", SerializeHelper.DataContractSerialize(list), Columns, enums, 2,
                ExcelExportEngine.STANDARD_TEMPLATE, null);

            using (var package = new ExcelPackage(new MemoryStream(result.Bytes)))
            {
                ExcelWorksheet sheet = package.Workbook.Worksheets["Articoli"];
                // A1 holds the title, row 2 the headers taken from Description, and the data
                // starts at row 3.
                Assert.Equal("Articoli", sheet.Cells["A1"].Value);
                Assert.Equal(new object[] { "Codice articolo", "Stato", "Prezzo di listino", "Attivo" }, Row(sheet, 2));
                // Attivo true reads back as the number 1 and Prezzo 0.12 as a double.
                Assert.Equal(new object[] { "VITE-M6", "In vendita", 0.12, 1.0 }, Row(sheet, 3));
                Assert.Equal(new object[] { "DADO-M6", "Bloccato", 0.05, 0.0 }, Row(sheet, 4));
                Assert.Null(sheet.Cells["A5"].Value);
                // In a three-section number format (positive;negative;zero), this shows Si for 1
                // and No for 0.
                Assert.Equal("\"Si\";;\"No\"", sheet.Cells["D3"].Style.Numberformat.Format);
                Assert.Equal("€ #,##0.00", sheet.Cells["C3"].Style.Numberformat.Format);
                Assert.Equal("TableResult", sheet.Tables[0].Name);
            }
            Assert.True(result.MessageList.HasWarnings);
        }

        [Fact]
        public void A_data_query_exported_as_data_only_starts_at_A1_with_its_first_value()
        {
            var dt = new System.Data.DataTable("ExcelDataTable");
            dt.Columns.Add("Codice", typeof(string));
            dt.Columns.Add("Prezzo", typeof(decimal));
            dt.Rows.Add("VITE-M6", 0.12m);
            dt.Rows.Add("DADO-M6", 0.05m);

            // As ExcelDataQueryService.GetExportedFile asks for it, with no enums and no row limit.
            ExcelExportResult result = new ExcelExportEngine().CreatePackageExcelDataQuery("ExportExcel", dt,
                "<Columns><TextDefinition Property=\"Codice\" Description=\"Codice\" /><DecimalDefinition Property=\"Prezzo\" Description=\"Prezzo\" /></Columns>",
                null, 0, ExcelExportEngine.ONLY_DATA);

            // This result is a file on disk, opened by path and deleted after the checks.
            using (var package = new ExcelPackage(new FileInfo(result.FileName)))
            {
                ExcelWorksheet sheet = package.Workbook.Worksheets.First();
                Assert.Equal(new object[] { "VITE-M6", 0.12 }, Row(sheet, 1));
                Assert.Equal(new object[] { "DADO-M6", 0.05 }, Row(sheet, 2));
            }
            File.Delete(result.FileName);
        }

        private static object[] Row(ExcelWorksheet sheet, int row)
        {
            // The width comes from the sheet's used range, so each row yields one entry per used
            // column, including empty cells.
            var values = new object[sheet.Dimension.End.Column];
            for (int column = 1; column <= values.Length; column++)
            {
                object value = sheet.Cells[row, column].Value;
                // Strings and empty cells pass through unchanged; any other value becomes a
                // double, so decimals and numeric flags compare alike.
                values[column - 1] = value is string || value == null ? value : (object)System.Convert.ToDouble(value);
            }
            return values;
        }
    }
}
