/*
 * Imports extra-accounting entries from an Excel file into a temporary table. Read either creates
 * an empty temporary table shaped like the stored entries or adopts the table named in the
 * parameter. The name it leaves in Entity.NomeTabella is concatenated into every later INSERT, so
 * Read must run before EseguiImportazione. EseguiImportazione parses the data rows of the first
 * worksheet by header name and inserts each parsed row with its own command. Rows that fail to
 * parse are reported in the result and skipped.
 */
using Pellarex.Common;
using Pellarex.EstroAF;
using OfficeOpenXml;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Pellarex.Contabilita
{
    public class ImportazioneXlsScrittureExtraContabiliEngine : ImportazioneXlsEngine
    {
        protected ImportazioneXlsScrittureExtraContabiliEngine(string itemName) : base (itemName)
        {

        }

        /// <summary>
        /// Casts with as, so it yields null when mEntity holds another type.
        /// </summary>
        protected ImportazioneXlsScrittureExtraContabiliEntity Entity
        {
            get
            {

                return mEntity as ImportazioneXlsScrittureExtraContabiliEntity;
            }
        }

        protected override AbstractModalEntity Read(GenericParamEntity param)
        {
            base.Read(param);

            if(param != null)
            {
                ImportaXlsScrittureExtraContabiliParamEntity entity = param as ImportaXlsScrittureExtraContabiliParamEntity;

                //Controlli preliminari
                if (string.IsNullOrEmpty(entity.NomeTabella))
                {
                    // No table is named yet, so a new empty one is built. A name passed in is
                    // reused instead, so the new rows go into that same table.
                    CreaTabella();
                }
                else
                {
                    Entity.NomeTabella = entity.NomeTabella;
                }
            }

            return Entity;
        }

        protected override void EseguiImportazione(ResultEntity resultEntity)
        {
            FileInfo fileInfo = new FileInfo(Entity.FullPathServerFile);
            ExcelPackage package = new ExcelPackage(fileInfo);

            //Ottengo ogni foglio dal file Excel
            ExcelWorkbook excelWorkbook = package.Workbook;

            DataDB dataDB = DataDBFactory.DBCreate();

            // Esegui le letture da Excel e l'inserimento su tabella Sql
            Entity.ScrittureExtraContabili = ImportaXlsSuRighe(resultEntity, excelWorkbook.Worksheets.FirstOrDefault());

            if (Entity.ScrittureExtraContabili != null)
            {
                foreach (RigheScrittureExtraContabili riga in Entity.ScrittureExtraContabili)
                {
                    DataParameters parameters = SetParameters(riga);
                    // The INSERT takes its values through an inner join on the type and bank
                    // tables. A row whose CodScritturaExtra or IdBancaDitta matches nothing
                    // therefore inserts zero rows and adds no message.
                    dataDB.ExecuteCommand(GetSqlInsertScritture(), parameters);
                }

                Entity.Result = resultEntity;
            }

        }

        /// <summary>
        /// Metodo che esegue la lettura dal file excel
        /// </summary>
        private List<RigheScrittureExtraContabili> ImportaXlsSuRighe(ResultEntity resultEntity, ExcelWorksheet worksheet)
        {
            List<RigheScrittureExtraContabili> righeImportate = new List<RigheScrittureExtraContabili>();
            List<string> nomiColonne = GetHeaderFromXls(worksheet);
            //worksheet.Dimension.Start.Row parte a 1
            int numeroRiga = 2;
            string nomeColonna = string.Empty;
            // The range covers only column 1, from the row after the header to the last row, so
            // the loop runs once per data row. The cell itself is not read: values come from
            // numeroRiga, which starts at 2 on the assumption that the header is row 1.
            foreach (var cell in worksheet.Cells[worksheet.Dimension.Start.Row + 1, worksheet.Dimension.Start.Column, worksheet.Dimension.End.Row, 1])
            {
                try
                {
                    RigheScrittureExtraContabili riga = new RigheScrittureExtraContabili();
                    // Each field is found by the index of its header name plus one, since sheet
                    // columns start at 1. With headers CodScritturaExtra, Descrizione,
                    // DataOperazione, Entrata, Uscita and IdBancaDitta in A to F, Entrata has
                    // index 3 and is read from column 4. A missing header gives index -1 and so
                    // column 0. Header matching is case-sensitive.
                    nomeColonna = "CodScritturaExtra";
                    riga.CodScritturaExtra = worksheet.Cells[numeroRiga, nomiColonne.FindIndex(a => a.Equals(nomeColonna)) + 1].Text;
                    nomeColonna = "Descrizione";
                    riga.Descrizione = worksheet.Cells[numeroRiga, nomiColonne.FindIndex(a => a.Equals(nomeColonna)) + 1].Text;
                    nomeColonna = "DataOperazione";
                    // DateTime.Parse uses the current culture, so the same text can give different
                    // dates under different settings. A blank cell fails the row.
                    riga.DataOperazione = DateTime.Parse(worksheet.Cells[numeroRiga, nomiColonne.FindIndex(a => a.Equals(nomeColonna)) + 1].Text);
                    nomeColonna = "Entrata";
                    // A blank Entrata or Uscita becomes 0. Any other text goes through
                    // decimal.Parse with the current culture's separators.
                    decimal importo = 0;
                    if (!string.IsNullOrEmpty(worksheet.Cells[numeroRiga, nomiColonne.FindIndex(a => a.Equals(nomeColonna)) + 1].Text))
                    {
                        importo = decimal.Parse(worksheet.Cells[numeroRiga, nomiColonne.FindIndex(a => a.Equals(nomeColonna)) + 1].Text);
                    }
                    riga.Entrata = importo;
                    nomeColonna = "Uscita";
                    importo = 0;
                    if (!string.IsNullOrEmpty(worksheet.Cells[numeroRiga, nomiColonne.FindIndex(a => a.Equals(nomeColonna)) + 1].Text))
                    {
                        importo = decimal.Parse(worksheet.Cells[numeroRiga, nomiColonne.FindIndex(a => a.Equals(nomeColonna)) + 1].Text);
                    }
                    riga.Uscita = importo;
                    nomeColonna = "IdBancaDitta";
                    // IdBancaDitta has no blank default, so an empty cell fails the row.
                    int idBancaDitta = int.Parse(worksheet.Cells[numeroRiga, nomiColonne.FindIndex(a => a.Equals(nomeColonna)) + 1].Text);
                    riga.IdBancaDitta = idBancaDitta;
                    // The row is added only after every field has parsed, so any failure discards
                    // the whole row.
                    righeImportate.Add(riga);
                }
                catch (Exception)
                {
                    // nomeColonna was set just before the read that failed, so the message names
                    // the column being read.
                    resultEntity.MessageList.Add(new MessageItem($"Non è stato possibile importare la riga {numeroRiga}, controllare che i dati siano corretti nella colonna {nomeColonna}.", -1));
                }

                // Runs after the catch too, so numbering stays aligned with the sheet rows after a
                // failed row.
                numeroRiga++;
            }
            return righeImportate;
        }

        private List<string> GetHeaderFromXls(ExcelWorksheet worksheet)
        {
            List<string> nomiColonne = new List<string>();
            // Reads the header row only. Blank header cells are dropped, which shifts later
            // indices: with A blank and B holding CodScritturaExtra, that name gets index 0 and
            // column A is read for it.
            foreach (var cella in worksheet.Cells[worksheet.Dimension.Start.Row, worksheet.Dimension.Start.Column, 1, worksheet.Dimension.End.Column])
            {
                if (!string.IsNullOrWhiteSpace(cella.Text))
                {
                    nomiColonne.Add(cella.Text);
                }

            }

            return nomiColonne;
        }

        private DataParameters SetParameters(RigheScrittureExtraContabili riga)
        {
            DataParameters parameters = new DataParameters();
            parameters.Add(new DataParameter("@IdBancaDitta", DataType.Int, riga.IdBancaDitta));
            parameters.Add(new DataParameter("@DataOperazione", DataType.Date, riga.DataOperazione));
            parameters.Add(new DataParameter("@Descrizione", DataType.String, riga.Descrizione));
            parameters.Add(new DataParameter("@CodScritturaExtra", DataType.String, riga.CodScritturaExtra));
            parameters.Add(new DataParameter("@Entrata", DataType.Decimal, riga.Entrata));
            parameters.Add(new DataParameter("@Uscita", DataType.Decimal, riga.Uscita));
            // Every imported row is marked Unchanged in the temporary table.
            parameters.Add(new DataParameter("@TempTableColumnState ", DataType.Int, TempTableColumnState.Unchanged));
            parameters.Add(new DataParameter("@UltimaModifica", DataType.Date, DateTime.Now));

            return parameters;
        }

        private string GetSqlInsertScritture()
        {
            // Only the table name is concatenated; every value travels as a parameter.
            // DescrizioneScrittura and DescrizioneBanca are copied from the type and bank tables
            // at insert time.
            string temp = @"INSERT INTO " + Entity.NomeTabella + @" (DescrizioneScrittura, CodScritturaExtra, Descrizione, Entrata, Uscita,  IdBancaDitta, DataOperazione, TempTableColumnState, DescrizioneBanca, UltimaModifica)
                                SELECT T.Descrizione as DescrizioneScrittura, @CodScritturaExtra, @Descrizione, @Entrata, @Uscita, @IdBancaDitta, @DataOperazione, @TempTableColumnState, STDBancheDitta.Descrizione AS DescrizioneBanca, @UltimaModifica
                                FROM CRDTipoScrittureExtra T
                                INNER JOIN STDBancheDitta ON STDBancheDitta.IdBanca = @IdBancaDitta
                                WHERE T.CodScritturaExtra = @CodScritturaExtra";
            return temp;
        }


        /// <summary>
        /// WHERE 0 = 1 returns no rows, so the SELECT INTO copies only the column layout of the
        /// joined tables. The name actually created is read back from tt.TableName.
        /// </summary>
        private void CreaTabella()
        {
            //Creo la Query di partenza
            string queryTable = @"SELECT T.Descrizione as DescrizioneScrittura, S.CodScritturaExtra, S.Descrizione, S.Entrata, S.Uscita, S.IdBancaDitta, B.Descrizione as DescrizioneBanca, 
                                    S.IdRiga, S.DataOperazione 
                                INTO " + TempTablePlaceHolder + @" 
                                FROM CRDScrittureExtra S
                                INNER JOIN CRDTipoScrittureExtra T ON S.CodScritturaExtra = T.CodScritturaExtra
                                INNER JOIN STDBancheDitta B ON S.IdBancaDitta = B.IdBanca WHERE 0 = 1";

            // creo la tabella temporanea
            TempTable tt = base.CreateTempTable<RigheScrittureExtraContabili>("Scritture", queryTable);

            Entity.NomeTabella = tt.TableName;
        }

    }
}
