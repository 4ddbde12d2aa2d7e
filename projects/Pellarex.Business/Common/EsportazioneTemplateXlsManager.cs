/*
 * Builds an empty Excel import template with EPPlus and saves it to the path the user picked.
 * OnInit sets the file dialog to save .xlsx files. On "Ok", EsportaTemplateXls builds a workbook
 * in memory: a "Testa" sheet, one sheet for each slave in Entity.ColonneDaEsportarePerTemplate,
 * and a last "Guida" sheet of rules. It writes the workbook to Entity.PercorsoNomeFile and returns
 * that path as Entity.Result. All header cells get the same bold white-on-dark-blue style, through
 * ScriviColonna.
 */
using Pellarex.EstroAF;
using OfficeOpenXml;
using OfficeOpenXml.Style;
using System.Drawing;
using System.IO;

namespace Pellarex.Common
{
    /// <summary>
    /// Clase di tipo Manager relativa all'entità <see cref="EsportazioneTemplateXlsEntity"/>.
    /// </summary>
    public class EsportazioneTemplateXlsManager : UIManagerBase
    {
        #region Proprietà

        /// <summary>
        /// Descrittore del controllo di selezione del file da importare.
        /// </summary>
        public SelectFileControlDescriptor PercorsoNomeFile { get; protected set; }

        /// <summary>
        /// Ottiene l'entità che ha standardizzato il manager.
        /// E' il punto di accesso ai dati del client.
        /// </summary>
        public EsportazioneTemplateXlsEntity Entity
        {
            // The "as" cast returns null if mEntity is of another type.
            get { return mEntity as EsportazioneTemplateXlsEntity; }
        }

        #endregion

        #region Metodi Manager Base

        public override void OnInit()
        {
            base.OnInit();
            PercorsoNomeFile.Filter = "File Excel (*.xlsx)|*.xlsx";
            // SaveFile makes the dialog ask for a destination to write to, not an existing file to
            // open.
            PercorsoNomeFile.DialogType = DialogType.SaveFile;
        }

        protected override void OnAction(string action)
        {
            base.OnAction(action);

            // Se l'azione è pari a 'Ok', esegue la creazione del template xls da esportare.
            if (action == "Ok")
            {
                EsportaTemplateXls();

                // This runs only after the save returns, so if the export throws, Result is not
                // set.
                Entity.Result = Entity.PercorsoNomeFile;
            }
        }
        #endregion

        #region Metodi Generali

        public void EsportaTemplateXls()
        {
            // Nothing reaches the disk until SaveAs. The using block disposes the in-memory
            // package afterwards.
            using (ExcelPackage excelPackage = new ExcelPackage())
            {
                var workbook = excelPackage.Workbook;
                // Sheets keep the order in which they are added: Testa first, then the slaves,
                // then Guida. The guide text requires the first sheet to be named Testa.
                this.CreateExcel(workbook);
                this.CreateSheetWithGuide(workbook);

                excelPackage.SaveAs(new FileInfo(Entity.PercorsoNomeFile));
            }
        }

        private void CreateExcel(ExcelWorkbook workbook)
        {
            // Scrittura del foglio della testa
            var worksheetHead = workbook.Worksheets.Add("Testa");
            // Column 1 is always Id. Head columns start at column 2.
            int col = 1;
            ScriviColonna(col, worksheetHead, "Id");
            // Only the Testa sheet gets a sample Id value of 1 in row 2. For example, ColonneTesta
            // ["Data","Cliente"] gives Id, Data and Cliente in columns A to C, with A2 = 1.
            worksheetHead.Cells[2, col].Value = 1;
            //Scrive le colonne di testa del worksheet relativo
            foreach(string colonnaTesta in Entity.ColonneDaEsportarePerTemplate.ColonneTesta)
            {
                col++;
                ScriviColonna(col, worksheetHead, colonnaTesta);
            }
            // Dimension is the used range, so every header column written above is auto-fitted.
            worksheetHead.Cells[worksheetHead.Dimension.Address].AutoFitColumns();

            //scrive gli altri worksheet di slave
            foreach (SlaveTemplateExcel slaveTemplate in Entity .ColonneDaEsportarePerTemplate.Slaves)
            {
                // The sheet takes the slave's Name, which the guide says must match the slave
                // property name.
                var worksheetSlave = workbook.Worksheets.Add(slaveTemplate.Name);

                //scrive il campo id di base
                col = 1;
                // Each slave sheet has fixed columns: Id in column 1 and SlaveOneToMany in column
                // 2. Its own columns start at column 3. For example, Colonne ["Articolo","Qta"]
                // gives Id, SlaveOneToMany, Articolo and Qta in columns A to D.
                ScriviColonna(col, worksheetSlave, "Id");

                //scrive il campo SlaveOneToMany di base
                col++;
                ScriviColonna(col, worksheetSlave, "SlaveOneToMany");

                //scrive i nomi delle colonne del worksheet dello slave
                foreach (string colonnaSlave in slaveTemplate.Colonne)
                {
                    col++;
                    ScriviColonna(col, worksheetSlave, colonnaSlave);
                }

                worksheetSlave.Cells[worksheetSlave.Dimension.Address].AutoFitColumns();
            }
        }

        /// <summary>
        /// Writes one header cell in row 1 of the given column. It is used for the Testa sheet as
        /// well as the slave sheets.
        /// </summary>
        private void ScriviColonna(int colIndex, ExcelWorksheet worksheetSlave, string valore)
        {
            worksheetSlave.Cells[1, colIndex].Value = valore;
            worksheetSlave.Cells[1, colIndex].Style.Font.Bold = true;
            worksheetSlave.Cells[1, colIndex].Style.Fill.PatternType = ExcelFillStyle.Solid;
            worksheetSlave.Cells[1, colIndex].Style.Fill.BackgroundColor.SetColor(Color.DarkBlue);
            worksheetSlave.Cells[1, colIndex].Style.Font.Color.SetColor(Color.White);
        }

        /// <summary>
        /// Virtual, so a derived manager can replace or extend the guide sheet.
        /// </summary>
        protected virtual void CreateSheetWithGuide(ExcelWorkbook workbook)
        {
            var worksheetResult = workbook.Worksheets.Add("Guida");

            // The title gets the same styling that ScriviColonna gives headers, but it is applied
            // directly to cell A1.
            worksheetResult.Cells[1,1].Value = "Regole per l'utilizzo del Template";
            worksheetResult.Cells[1, 1].Style.Font.Bold = true;
            worksheetResult.Cells[1, 1].Style.Fill.PatternType = ExcelFillStyle.Solid;
            worksheetResult.Cells[1, 1].Style.Fill.BackgroundColor.SetColor(Color.DarkBlue);
            worksheetResult.Cells[1, 1].Style.Font.Color.SetColor(Color.White);

            worksheetResult.Cells[2, 1].Value = "Il Campo Id deve essere sempre valorizzato. Questo campo si occupa di collegare la testa del documento con gli slave.";

            worksheetResult.Cells[3, 1].Value = "Tale Campo quindi, nel caso di un'importazione dati su un singolo documento, dovrà assumere lo stesso valore per ogni riga dello slave.";

            worksheetResult.Cells[4, 1].Value = "Il campo di ordinamento di uno slave (es. NrRiga, Sequenza, ecc.) se non è valorizzato o è valorizzato con 0, viene impostato automaticamente, in caso contrario viene portato il valore inserito sul file.";

            worksheetResult.Cells[5, 1].Value = "Ogni altra colonna deve avere il nome di una proprietà dell'entità del documento.";

            worksheetResult.Cells[6, 1].Value = "Per trovare la corrispondenza tra colonna Excel e controllo di testa o colonna di griglia, posizionarsi sul controllo e utilizzare la combinazione CTRL+ALT+SHIFT.";

            // Rows 7 and 12 are left blank to separate groups of rules.
            worksheetResult.Cells[8, 1].Value = "Il primo sheet deve chiamarsi sempre Testa.";

            worksheetResult.Cells[9, 1].Value = "I successivi sheet rappresentano gli slave 1-1 e 1-N e devono avere il nome della proprietà che rappresenta lo specifico slave.";

            worksheetResult.Cells[10, 1].Value = "Gli slave 1-1 devono avere la colonna SlaveOneToMany valorizzata a 0 (oppure è possibile non specificare la colonna).";

            worksheetResult.Cells[11, 1].Value = "Gli slave 1-N devono avere obbligatoriamente la colonna SlaveOneToMany valorizzata a 1.";

            worksheetResult.Cells[13, 1].Value = "Le date vanno specificate nel formato dd/mm/yyyy.";

            // Notes start at row 15, leaving row 14 blank after the date rule on row 13.
            int sequenza = 15;

            // The "NOTE:" label is written only if there are notes. With two notes, the label is
            // in row 15 and the notes are in rows 16 and 17.
            if(Entity.NoteCompilazioneExcel.Count > 0)
            {
                worksheetResult.Cells[sequenza++, 1].Value = "NOTE:";
            }

            foreach(string nota in Entity.NoteCompilazioneExcel)
            {
                worksheetResult.Cells[sequenza++, 1].Value = nota;
            }

            // Every text is in column A, so this widens column A to fit the longest line.
            worksheetResult.Cells[worksheetResult.Dimension.Address].AutoFitColumns();
        }

        #endregion
    }
}
