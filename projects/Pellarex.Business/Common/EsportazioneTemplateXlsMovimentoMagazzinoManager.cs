/*
 * Builds the "Guida" worksheet of an Excel import template for warehouse movement documents, using
 * EPPlus to write fixed instruction rows into column A and then any notes from the entity. It
 * overrides the base template manager's guide-sheet step and reads NoteCompilazioneExcel through
 * the Entity property.
 */
using System.Drawing;
using OfficeOpenXml;
using OfficeOpenXml.Style;
using Pellarex.EstroAF;
using Pellarex.Common;
using Newtonsoft.Json;

namespace Pellarex.Common
{
    public class EsportazioneTemplateXlsMovimentoMagazzinoManager : EsportazioneTemplateXlsManager
    {
        /// <summary>
        /// Hides the base Entity with a typed view. The `as` cast returns null when mEntity is not
        /// an EsportazioneTemplateXlsEntity.
        /// </summary>
        public new EsportazioneTemplateXlsEntity Entity { get => mEntity as EsportazioneTemplateXlsEntity; }

        protected override void CreateSheetWithGuide(ExcelWorkbook workbook)
        {
            var worksheet = workbook.Worksheets.Add("Guida");
            worksheet.Cells[1, 1].Value = $"Regole per l'utilizzo del Template";
            worksheet.Cells[1, 1].Style.Font.Bold = true;
            worksheet.Cells[1, 1].Style.Fill.PatternType = ExcelFillStyle.Solid;
            worksheet.Cells[1, 1].Style.Fill.BackgroundColor.SetColor(Color.DarkBlue);
            worksheet.Cells[1, 1].Style.Font.Color.SetColor(Color.White);
            // The row indexes are written out of order: the Id rule goes to rows 2 and 4, and the
            // IdRiga rule to row 3. Rows 8 and 13 are left empty.
            worksheet.Cells[2, 1].Value = $"Il Campo Id deve essere sempre valorizzato. Questo campo si occupa di collegare la testa del documento con gli slave.";
            worksheet.Cells[4, 1].Value = $"Tale Campo quindi, nel caso di un'importazione dati su un singolo documento, dovrà assumere lo stesso valore per ogni riga dello slave.";
            worksheet.Cells[3, 1].Value = $"Il Campo IdRiga deve essere sempre valorizzato. Questo campo si occupa di collegare gli slave.";
            worksheet.Cells[5, 1].Value = $"Il campo di ordinamento di uno slave (es. NrRiga, Sequenza, ecc.) se non è valorizzato o è valorizzato con 0, viene impostato automaticamente, in caso contrario viene portato il valore inserito sul file.";
            worksheet.Cells[6, 1].Value = $"Ogni altra colonna deve avere il nome di una proprietà dell'entità del documento.";
            worksheet.Cells[7, 1].Value = $"Per trovare la corrispondenza tra colonna Excel e controllo di testa o colonna di griglia, posizionarsi sul controllo e utilizzare la combinazione CTRL+ALT+SHIFT.";
            worksheet.Cells[9, 1].Value = $"Il primo sheet deve chiamarsi sempre Testa.";
            worksheet.Cells[10, 1].Value = $"I successivi sheet rappresentano gli slave 1-1 e 1-N e devono avere il nome della proprietà che rappresenta lo specifico slave.";
            worksheet.Cells[11, 1].Value = $"Gli slave 1-1 devono avere la colonna SlaveOneToMany valorizzata a 0 (oppure è possibile non specificare la colonna).";
            worksheet.Cells[12, 1].Value = $"Gli slave 1-N devono avere obbligatoriamente la colonna SlaveOneToMany valorizzata a 1.";
            worksheet.Cells[14, 1].Value = $"Le date vanno specificate nel formato dd/mm/yyyy.";
            // Notes start right after the date rule on row 14. With two notes, "NOTE:" goes on row
            // 15 and the notes on rows 16 and 17.
            int row = 15;
            // The heading is written only when at least one note exists, so an empty list ends the
            // sheet at row 14.
            if (Entity.NoteCompilazioneExcel.Count > 0)
            {
                worksheet.Cells[row++, 1].Value = $"NOTE:";
            }
            foreach (var item in Entity.NoteCompilazioneExcel)
            {
                worksheet.Cells[row++, 1].Value = item;
            }
            // Dimension spans the used cells, so column A is sized to fit its longest line.
            worksheet.Cells[worksheet.Dimension.Address].AutoFitColumns();
        }
    }
}
