/*
 * Imports balance-sheet rows from each worksheet of an Excel workbook, using an import schema
 * chosen by code or the default consolidation schema. For each sheet, the schema's column headers
 * are matched against the first row, and every later row is parsed into typed fields. Each row is
 * then checked against the company, period and currency, either passed in or taken from the first
 * data row, and for mandatory fields. Rejected rows go to per-sheet master/detail temporary tables
 * created by CreaTabelleAppoggio. Accepted rows are written to the caller's temp table and read
 * back joined to the chart of accounts. Rows whose account is not found there are moved to the
 * rejected list. The private fields are shared scratch targets for the TryParse calls, so they
 * hold whatever the last parse left.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using System.Data;
using System.Linq;
using System.Text;
using System.Globalization;
using OfficeOpenXml;
using Pellarex.Common;
using Pellarex.Enum;

namespace Pellarex.Consolidati
{
    public class ConsolidatiDataLayer : DataLayerBase
    {
        /// <summary>
        /// Out targets for TryParse in ImpostaCampiPerImportazione; they are instance state, so a
        /// failed parse leaves the default the parser wrote (0, false, MinValue), which the
        /// TipoArticolo case relies on.
        /// </summary>
        bool mValoreBool = default(bool);
        decimal mValoreDecimal = default(decimal);
        int mValoreInt = default(int);
        DateTime mValoreDateTime = default(DateTime);

        protected ConsolidatiDataLayer(string itemName) : base(itemName) { }

        /// <summary>
        /// Starts from saltaRigaCorrente, so a row already failing stays failed. It then flags
        /// every schema field marked Obbligatorio whose parsed value is the type's empty value.
        /// Boolean and other types are never checked here.
        /// </summary>
        bool CheckRigaFileBilanciXLS<T>(T rigaScrittura, bool saltaRigaCorrente, SchemaImportazioneFile schemaImportazioneEDI) where T : RigaImportataBase, new()
        {
            bool hasErrors = saltaRigaCorrente;
            foreach(SchemaImportazioneFileRighe schemaImportazioneEDI_ in schemaImportazioneEDI.Righe)
            {
                // Implementati tutti i controlli per l'importazione dei bilanci
                switch(schemaImportazioneEDI_.DataType)
                {
                    case "System.String":
                        if(string.IsNullOrWhiteSpace(rigaScrittura.Field<string>(schemaImportazioneEDI_.Codice)) && schemaImportazioneEDI_.Obbligatorio)
                        {
                            rigaScrittura.MessageList.Add(new MessageItem("Il campo {0} è un valore obbligatorio", -1, schemaImportazioneEDI_.Codice));
                            hasErrors = true;
                        }
                        break;
                    case "System.Decimal":
                        // An empty decimal cell is stored as zero by ImpostaCampiPerImportazione,
                        // so a mandatory amount of 0 is rejected the same as a blank cell; the
                        // Int32 case below behaves alike.
                        if((decimal)rigaScrittura.Field<decimal>(schemaImportazioneEDI_.Codice) == decimal.Zero && schemaImportazioneEDI_.Obbligatorio)
                        {
                            rigaScrittura.MessageList.Add(new MessageItem("Il campo {0} è un valore obbligatorio", -1, schemaImportazioneEDI_.Codice));
                            hasErrors = true;
                        }
                        break;
                    case "System.Int32":
                        if((int)rigaScrittura.Field<int>(schemaImportazioneEDI_.Codice) == 0 && schemaImportazioneEDI_.Obbligatorio)
                        {
                            rigaScrittura.MessageList.Add(new MessageItem("Il campo {0} è un valore obbligatorio", -1, schemaImportazioneEDI_.Codice));
                            hasErrors = true;
                        }
                        break;
                    case "System.DateTime":
                        // A mandatory date is rejected when DBHelper.IsNullDate reports the parsed
                        // value as null.
                        if(DBHelper.IsNullDate(rigaScrittura.Field<DateTime>(schemaImportazioneEDI_.Codice)) && schemaImportazioneEDI_.Obbligatorio)
                        {
                            rigaScrittura.MessageList.Add(new MessageItem("Il campo {0} è un valore obbligatorio", -1, schemaImportazioneEDI_.Codice));
                            hasErrors = true;
                        }
                        break;
                    default: break;
                }
            }
            return hasErrors;
        }

        /// <summary>
        /// Builds SELECT INTO templates giving the column shapes of a master table (IdRiga, Testo)
        /// and a detail table (IdRiga, TipoErrore, Descrizione), related on IdRiga. It must run
        /// before any row is rejected, because rejections insert into Scarti.Master and
        /// Scarti.Slave.
        /// </summary>
        private void CreaTabelleAppoggio(FileDaImportareResultConsolidati fileDaImportare)
        {
            PropertyRelation prRel = new PropertyRelation("IdRiga", "IdRiga", DataType.Int);
            StringBuilder sbAppoggio = new StringBuilder();
            StringBuilder sbAppoggioErrore = new StringBuilder();

            sbAppoggio.Append("SELECT CAST(0 As INT) As IdRiga, CAST('' As Text) As Testo ");
            sbAppoggio.AppendFormat("INTO {0} ", TempTablePlaceHolder);

            sbAppoggioErrore.Append("SELECT CAST(0 As INT) As IdRiga, CAST(0 As INT) As TipoErrore, CAST('' As Text) As Descrizione ");
            sbAppoggioErrore.AppendFormat("INTO {0} ", TempTablePlaceHolder);

            fileDaImportare.Scarti = CreateTempTable1N<Scarto, ErroreScarto>("Scarti", sbAppoggio.ToString(), sbAppoggioErrore.ToString(), prRel);
        }

        /// <summary>
        /// Passes empty company, currency and schema code, so company and currency come from the
        /// first data row and the default consolidation schema is used.
        /// </summary>
        public List<FileDaImportareResultConsolidati> GetFileDaImportare(MemoryStream stream, string nomeFile, TempTable righeExcel, string codPeriodo)
        {
            return GetFileDaImportare(stream, nomeFile, righeExcel, codPeriodo, string.Empty, string.Empty, string.Empty);
        }

        /// <summary>
        /// Returns one result per readable worksheet. An invalid schema, a missing workbook or an
        /// empty sheet yields a result carrying only an error message.
        /// </summary>
        public List<FileDaImportareResultConsolidati> GetFileDaImportare(MemoryStream stream, string nomeFile, TempTable righeExcel, string codPeriodo, string codAzienda, string codDivisa, string schemaImportazione)
        {
            List<FileDaImportareResultConsolidati> filesDaImportare = new List<FileDaImportareResultConsolidati>();
            string codAziendaSchema = codAzienda;
            string codPeriodoSchema = codPeriodo;
            string codDivisaSchema = codDivisa;

            SchemaImportazioneFile schemaImportazioneEDI = null;
            FileDaImportareResultConsolidati fileDaImportare = new FileDaImportareResultConsolidati();

            // A non-empty schemaImportazione selects that schema by code; otherwise the
            // consolidation schema is loaded.
            schemaImportazioneEDI = !string.IsNullOrEmpty(schemaImportazione) ? AlbeTorCommon.GetSchemaImportazioneFile(AlbeTor, schemaImportazione) : AlbeTorConsolidati.GetSchemaImportazioneConsolidati(AlbeTor);
            if(schemaImportazioneEDI.IsValid)
            {
                ExcelPackage package = new ExcelPackage(stream);
                ExcelWorkbook workBook = package.Workbook; //leggo file Excel
                if(workBook == null)
                {
                    fileDaImportare.MessageList.Add(new MessageItem("Il File Excel non contiente nessun Foglio di Lavoro", -1, MessageType.Error));
                    filesDaImportare.Add(fileDaImportare);
                    return filesDaImportare;
                }

                // An empty or null worksheet stops the whole loop and returns at once, so later
                // sheets are not read while results for earlier sheets are kept.
                foreach(var workSheet in workBook.Worksheets) //leggo fogli del file Excel in import
                {
                    fileDaImportare = new FileDaImportareResultConsolidati();
                    if(workSheet == null || workSheet.Dimension == null)
                    {
                        fileDaImportare.MessageList.Add(new MessageItem("Il File Excel non contiente nessun Foglio di Lavoro", -1, MessageType.Error));
                        filesDaImportare.Add(fileDaImportare);
                        return filesDaImportare;
                    }
                    else
                    {
                        // The result is added to the list before it is filled, so it is returned
                        // even when its headers do not match.
                        filesDaImportare.Add(fileDaImportare);
                        fileDaImportare.NomeFile = nomeFile;
                        fileDaImportare.NomeFoglio = workSheet.Name;

                        CreaTabelleAppoggio(fileDaImportare);

                        #region Leggo File Xls Bilanci Consolidati
                        //Leggo Intestazione
                        List<string> nomiColonneExcel = new List<string>();
                        List<string> colonneExcel = new List<string>();

                        bool hasErrorsOrWarnings = false;

                        foreach(SchemaImportazioneFileRighe riga in schemaImportazioneEDI.Righe)
                        {
                            // The header text expected in the sheet is DescrizioneXls, falling
                            // back to Descrizione when that is empty.
                            nomiColonneExcel.Add(string.IsNullOrEmpty(riga.DescrizioneXls) ? riga.Descrizione : riga.DescrizioneXls);
                        }

                        var lastRow = workSheet.Dimension.End.Row; //leggo le ultime righe del foglio
                        var rowHeader = workSheet.Cells[1, 1, 1, workSheet.Dimension.End.Column]; //leggo prima riga

                        //controllo se tutte le colonne prese dalla configurazione del datadict sono presenti nel foglio del file
                        if(nomiColonneExcel.All(h => rowHeader.Any(r => r.Value != null && r.Value.Equals(h.ToString()))))
                        {

                            // colonneExcel ends up with one column letter per schema row, in
                            // schema order; GetRigaImportataScritture reads it by that same index.
                            foreach(string col in nomiColonneExcel)
                            {
                                // With duplicate headers the first one wins. The letters of the
                                // address are kept, so a header in C1 gives "C" and in AA1 "AA".
                                var item = rowHeader.First(r => r.Value != null && r.Value.Equals(col))
                                                    .Address;

                                colonneExcel.Add(new string(item.TakeWhile(c => char.IsLetter(c)).ToArray()));
                            }

                            // The header row is kept as tab-joined text by LeggiRigaXLS.
                            fileDaImportare.HeaderFileXlsLeads = LeggiRigaXLS(workSheet.Cells[1, 1, 1, workSheet.Dimension.End.Column]);

                            // Row 1 is the header, so data starts at row 2.
                            var rowStart = 2;

                            for(var row = rowStart; row <= lastRow; row++)
                            {
                                RigaScritturaConsolidatiImportata finalCounterItem = null;

                                finalCounterItem = GetRigaImportataScritture<RigaScritturaConsolidatiImportata>(colonneExcel, workSheet.Cells, row, schemaImportazioneEDI);

                                // When the caller gave no company, the first data row's value
                                // becomes the reference even if it is empty. Then any later row
                                // with a company fails the comparison below.
                                if(row == rowStart && string.IsNullOrEmpty(codAzienda))
                                {
                                    codAziendaSchema = finalCounterItem.Azienda;
                                }

                                if(row == rowStart && string.IsNullOrEmpty(codPeriodo))
                                {
                                    codPeriodoSchema = finalCounterItem.Periodo;
                                }
                                if(row == rowStart && string.IsNullOrEmpty(codDivisa))
                                {
                                    codDivisaSchema = finalCounterItem.Divisa;
                                    // A currency equal to the base currency is cleared; an empty
                                    // reference then stands for the base currency.
                                    if(codDivisaSchema.Trim().ToLower() == CurrentUserContext.DivisaBase(UserContext.Current))
                                    {
                                        codDivisaSchema = string.Empty;
                                    }
                                }

                                //confronto codice azienda
                                if(!string.IsNullOrEmpty(finalCounterItem.Azienda) &&    //Se il codice azienda è presente nel file excel
                                                    finalCounterItem.Azienda.ToLower() != codAziendaSchema.ToLower())
                                {
                                    finalCounterItem.MessageList.Add(new MessageItem("Azienda diversa da quella impostata", -1, MessageType.Error));
                                }

                                //confronto periodo
                                if(!string.IsNullOrEmpty(finalCounterItem.Periodo) && //Se il periodo è presente nel file excel
                                                        finalCounterItem.Periodo.ToLower() != codPeriodoSchema.ToLower())
                                {
                                    finalCounterItem.MessageList.Add(new MessageItem("Periodo diverso da quello impostato", -1, MessageType.Error));
                                }

                                //confronto divisa
                                if(!string.IsNullOrEmpty(finalCounterItem.Divisa) ?  //Se la divisa è presente dal file excel
                                                    finalCounterItem.Divisa.ToLower() != (string.IsNullOrEmpty(codDivisaSchema) ? CurrentUserContext.DivisaBase(UserContext.Current) : codDivisaSchema).ToLower() : false)
                                {
                                    finalCounterItem.MessageList.Add(new MessageItem("Divisa diversa da quella impostata", -1, MessageType.Error));
                                }

                                // The placeholder row built in PrepareRigheScrittureBilanci is
                                // given this same state, so every row handed to ExecuteUpdate
                                // carries Modified.
                                finalCounterItem.State = EntityState.Modified;

                                // The worksheet row number is the row key: it becomes IdRiga in
                                // the reject tables and is used to match rows back after the SQL
                                // read in PrepareRigheScrittureBilanci.
                                finalCounterItem.IdRigaScrittura = row;
                                finalCounterItem.RigaExcel = LeggiRigaXLS(workSheet.Cells[row, 1, row, workSheet.Dimension.End.Column]);

                                // Parse and comparison problems seed the mandatory-field check,
                                // and warnings reject a row as errors do. For example, a row with
                                // only a currency mismatch goes to RigheNonLette even if all
                                // mandatory fields are filled.
                                hasErrorsOrWarnings = finalCounterItem.MessageList.HasErrors || finalCounterItem.MessageList.HasWarnings;
                                hasErrorsOrWarnings = CheckRigaFileBilanciXLS(finalCounterItem, hasErrorsOrWarnings, schemaImportazioneEDI);

                                if(hasErrorsOrWarnings)
                                {
                                    fileDaImportare.RigheNonLette.Add(finalCounterItem);
                                    // The raw row text goes to the master table and every message
                                    // of the row, whatever its type, to the detail table, both
                                    // keyed by the row number.
                                    InsertInTabellaMaster(LeggiRigaXLS(workSheet.Cells[row, 1, row, workSheet.Dimension.End.Column]), fileDaImportare.Scarti.Master.TableName, row);
                                    InsertErroriDaCheckRigaSlave(finalCounterItem.MessageList, fileDaImportare.Scarti.Slave.TableName, row);
                                }
                                else
                                {
                                    fileDaImportare.RigheImportate.Add(finalCounterItem);
                                    hasErrorsOrWarnings = false;
                                }
                            }

                            //salvo le righe importate nella temporanea ritornandogli la table name ,che verrà usata per salvare nel datadb
                            PrepareRigheScrittureBilanci(fileDaImportare, righeExcel);
                        }
                        else
                        {
                            // With a header missing, no rows are read.
                            // PrepareRigheScrittureBilanci then finds nothing imported and writes
                            // only the placeholder row for this sheet.
                            fileDaImportare.MessageList.Add(new MessageItem("Alcune colonne impostate nello schema non sono presenti nel file Excel", -1));
                            //salvo le righe importate nella temporanea ritornandogli la table name ,che verrà usata per salvare nel datadb
                            PrepareRigheScrittureBilanci(fileDaImportare, righeExcel);
                        }
                        #endregion
                    }
                }
            }
            else
            {
                fileDaImportare.MessageList.Add(new MessageItem("Non si sono trovati schemi di importazione file con il codice {0}.", -1, "CONS"));
                filesDaImportare.Add(fileDaImportare);
            }
            return filesDaImportare;
        }

        /// <summary>
        /// For each schema row, the address is built from its column letter and the row number, for
        /// example "C" and 5 give "C5". A null cell is passed as an empty string, which the parsers
        /// turn into 0, false or an error depending on the type.
        /// </summary>
        T GetRigaImportataScritture<T>(List<string> campi, ExcelRange cellsExcel, int riga, SchemaImportazioneFile schemaImportazioneEDI) where T : RigaImportataBase, new()
        {
            T finalCounterItem = new T();
            int index = 0;

            foreach(SchemaImportazioneFileRighe indRiga in schemaImportazioneEDI.Righe)
            {
                ImpostaCampiPerImportazione(indRiga.Codice, cellsExcel[campi[index] + riga].Value != null ? cellsExcel[campi[index] + riga].Value.ToString() : string.Empty, finalCounterItem, indRiga.DataType);
                index++;
            }
            return finalCounterItem;
        }
        /// <summary>
        /// Writes the parsed value into riga.Fields under codice. On a parse error only a message
        /// is added, and the field is left unset.
        /// </summary>
        void ImpostaCampiPerImportazione<T>(string codice, string valoreDaParsare, T riga, string dataType) where T : RigaImportataBase, new()
        {
            switch(dataType)
            {
                case "System.String":
                    // The maximum length comes from the row type's attribute for that field; an
                    // over-long value is not truncated but rejected.
                    if (valoreDaParsare.Length <= riga.GetStringLenFromAttributeByFieldName(codice))
                        riga.Fields[codice] = valoreDaParsare;
                    else 
                        riga.MessageList.Add(new MessageItem("Tipo dato errato nel campo {0}, il dato presenta un numero troppo elevato di caratteri.", -1, MessageType.Error, codice));
                    break;
                case "System.Decimal":
                    // Separators are normalised to the current culture before parsing. For
                    // example, with comma as decimal and dot as group separator, "12.5" becomes
                    // "12,5" and parses as 12.5.
                    NumberFormatInfo nfi = CultureInfo.CurrentCulture.NumberFormat;
                    if (nfi.CurrencyDecimalSeparator == "," && nfi.CurrencyGroupSeparator == "." && valoreDaParsare.Contains("."))
                    {
                        valoreDaParsare = valoreDaParsare.Replace(".", ",");
                    }
                    if (nfi.CurrencyDecimalSeparator == "." && nfi.CurrencyGroupSeparator == "," && valoreDaParsare.Contains(","))
                    {
                        valoreDaParsare = valoreDaParsare.Replace(",", ".");
                    }
                    // NumberStyles.Number allows sign, surrounding spaces, group and decimal
                    // separators. An empty string falls back to zero, and any other failure is an
                    // error.
                    if(decimal.TryParse(valoreDaParsare, System.Globalization.NumberStyles.Number, nfi, out mValoreDecimal))
                        riga.Fields[codice] = mValoreDecimal;
                    else
                    {
                        if(valoreDaParsare.ToString() == "")
                        {
                            riga.Fields[codice] = decimal.Zero;
                        }
                        else
                            riga.MessageList.Add(new MessageItem("Tipo dato errato nel campo {0}, il dato corretto è un decimale.", -1, MessageType.Error, codice));
                    }
                    break;
                case "System.Int32":
                    // For TipoArticolo any text is accepted: a failed TryParse leaves mValoreInt
                    // at 0, so "ABC" is stored as 0 with no message.
                    if(int.TryParse(valoreDaParsare, out mValoreInt) || codice == "TipoArticolo")
                        riga.Fields[codice] = mValoreInt;
                    else
                    {
                        if(valoreDaParsare.ToString() == "")
                        {
                            riga.Fields[codice] = 0;
                        }
                        else
                            riga.MessageList.Add(new MessageItem("Tipo dato errato nel campo {0}, il dato corretto è un intero.", -1, MessageType.Error, codice));
                    }
                    break;
                case "System.Boolean":
                    // bool.TryParse accepts only "true" or "false", case-insensitively, so values
                    // such as "1" or "SI" are errors, while empty becomes false.
                    if(bool.TryParse(valoreDaParsare, out mValoreBool))
                        riga.Fields[codice] = mValoreBool;
                    else
                    {
                        if(valoreDaParsare.ToString() == "")
                        {
                            riga.Fields[codice] = false;
                        }
                        else
                            riga.MessageList.Add(new MessageItem("Tipo dato errato nel campo {0}, il dato corretto è un booleano.", -1, MessageType.Error, codice));
                    }
                    break;
                case "System.DateTime":
                    // Parsed with the current culture and limited to the range 1900-01-01 to
                    // 9999-12-31. Unlike the other types, an empty date gets no fallback and is
                    // always an error.
                    if (DateTime.TryParse(valoreDaParsare, out mValoreDateTime) && mValoreDateTime >= new DateTime(1900, 1, 1) && mValoreDateTime <= new DateTime(9999, 12, 31))
                        riga.Fields[codice] = mValoreDateTime;
                    else
                    {
                        riga.MessageList.Add(new MessageItem("Tipo dato errato nel campo {0}, il dato corretto è una data.", -1, MessageType.Error, codice));
                    }
                    break;
                default: break;
            }
        }

        /// <summary>
        /// Issues one parameterised INSERT per message, each through a new DataDB from DBCreate,
        /// storing the message type as an integer.
        /// </summary>
        void InsertErroriDaCheckRigaSlave(MessageList rigaMessageList, string nomeTempTable, int numeroRigaProcessata)
        {
            StringBuilder sbCommand = new StringBuilder();
            DataParameters DPList;
            foreach(MessageItem riga in rigaMessageList)
            {
                DPList = new DataParameters();

                DPList.Add(new DataParameter("@NumeroRigaProcessata", DataType.Int, numeroRigaProcessata));
                DPList.Add(new DataParameter("@TipoErrore", DataType.Int, riga.Type));
                DPList.Add(new DataParameter("@Messaggio", DataType.String, riga.Text));

                sbCommand.Clear();
                sbCommand.AppendFormat("INSERT INTO {0} ", nomeTempTable);
                sbCommand.AppendFormat("(IdRiga, TipoErrore, Descrizione) VALUES ");
                sbCommand.Append("(@NumeroRigaProcessata,@TipoErrore, @Messaggio ) ");

                DataDBFactory.DBCreate().ExecuteCommand(sbCommand.ToString(), DPList);
            }
        }

        /// <summary>
        /// The row number is an int formatted straight into the SQL, while the text travels as a
        /// parameter.
        /// </summary>
        void InsertInTabellaMaster(string testo, string nomeTempTable, int numeroRigaProcessata)
        {
            StringBuilder sbCommand = new StringBuilder();

                DataParameters DPList = new DataParameters();
                DPList.Add(new DataParameter("@Testo", DataType.String, testo));
                sbCommand.Clear();
                sbCommand.AppendFormat("INSERT INTO {0} ", nomeTempTable);
                sbCommand.AppendFormat("(IdRiga, Testo) ");
                sbCommand.AppendFormat("VALUES ({0}, @Testo)", numeroRigaProcessata);

                //Per evitare il problema dei caratteri speciali da passare nei parametri della query che compongono la stringa del testo (ingestibile per la formattazione = {0})
                // Viene passata solo la stringa del testo come parametro
                DataDBFactory.DBCreate().ExecuteCommand(sbCommand.ToString(), DPList);
        }

        /// <summary>
        /// Appends a tab after every cell, including the last, so cells "a" and "b" give "a\tb\t".
        /// An empty cell adds only its tab.
        /// </summary>
        string LeggiRigaXLS(ExcelRangeBase riga)
        {
            StringBuilder txt = new StringBuilder();

            foreach(var cell in riga)
            {
                txt.Append(cell.GetValue<string>());
                txt.Append("\t");
            }
            return txt.ToString();
        }

        /// <summary>
        /// Copies accepted rows into RigaTempImportazione, tagged with file and sheet, and saves
        /// them to righeExcel. It then reads them back with account, company and counterparty
        /// descriptions and demotes rows whose account is unknown. Must run after RigheImportate is
        /// complete for the sheet.
        /// </summary>
        void PrepareRigheScrittureBilanci(FileDaImportareResultConsolidati mFileDaImportare, TempTable righeExcel)
        {
            DataDB db = DataDBFactory.DBCreate();
            StringBuilder sb = new StringBuilder();

            var righeScrittureWithMergeDataBilanci = new List<RigaTempImportazione>(); //riga merge tra fogli excel e i datatable di tutte le scrittureBilanci

            //merge tra gli importati (fogli excel) e il datatable ScrittureBilanci
            mFileDaImportare.RigheImportate.ForEach(p =>
            {
                var RigheScrittureMergeData = new RigaTempImportazione();
                EntityMapper.Copy(p, RigheScrittureMergeData);
                RigheScrittureMergeData.NomeFile = mFileDaImportare.NomeFile;
                RigheScrittureMergeData.NomeFoglio = mFileDaImportare.NomeFoglio;


                 // File and sheet names are trimmed and joined with no separator between them.
                 RigheScrittureMergeData.NomeFoglioFile = mFileDaImportare.NomeFile.Trim() + mFileDaImportare.NomeFoglio.Trim();
                RigheScrittureMergeData.NotaIntegrativa = AlbeTorConsolidati.GetPianoDeiContiAggregato(AlbeTor, RigheScrittureMergeData.Conto).Natura == NaturaContoAggregato.NotaIntegrativa;

                righeScrittureWithMergeDataBilanci.Add(RigheScrittureMergeData);
            });
            // With no accepted rows, a single row carrying only file and sheet names is saved in
            // their place.
            if (righeScrittureWithMergeDataBilanci.Count == 0) {
                righeScrittureWithMergeDataBilanci.Add(new RigaTempImportazione { NomeFile = mFileDaImportare.NomeFile, NomeFoglio = mFileDaImportare.NomeFoglio, State = EntityState.Modified });
            }

            // The save goes through the SELECT on righeExcel, so the rows land in the caller's
            // temp table, shared across sheets and told apart by NomeFile and NomeFoglio.
            db.ExecuteUpdate(righeScrittureWithMergeDataBilanci, $@"Select * from {righeExcel.TableName}"); //salvo le scritture del file excel su temporana del datadb 

            Refresh(righeExcel);

            sb.Clear();
            // The sign of Importo chooses the side: positive goes to Dare, negative to Avere as
            // its absolute value. For example, -150 gives ImportoDare 0 and ImportoAvere 150, and
            // 0 gives both 0. Counterparty fields are filled only when Intercompany is 1, and the
            // WHERE clause keeps only this file and sheet.
            sb
            .Append("select tmp.IdRigaScrittura, CNSPianoDeiConti.CodConto, DescrizioneConto = CNSPianoDeiConti.Descrizione , ")
            .Append("NaturaConto = CNSPianoDeiConti.Natura, TipoConto = CNSPianoDeiConti.TipoConto, ")
            .Append("ImportoDare = case when tmp.Importo > 0 then tmp.Importo  else 0 end, ")
            .Append("ImportoDareVB = case when tmp.Importo > 0 then tmp.Importo  else 0 end, ")
            .Append("ImportoAvere = case when tmp.Importo < 0 then ABS(tmp.Importo)  else 0 end, ")
            .Append("ImportoAvereVB = case when tmp.Importo < 0 then ABS(tmp.Importo)  else 0 end, ")
            .Append("tmp.CodAzienda, tmp.Intercompany, ")
            .Append("CodAziendaControparte = case when tmp.Intercompany = 1 then tmp.CodAziendaControparte else null end, ")
            .Append("DescrizioneAzienda = CNSPerimetroConsolidamento.Descrizione, ")
            .Append("DescrizioneAziendaControparte = case when tmp.Intercompany = 1 then CNSPerimetroConsolidamento2.Descrizione else null end, ")
            .Append("NotaIntegrativa = case when CNSPianoDeiConti.Natura = 4 then 1 else 0 end ")
            .AppendFormat("from {0} tmp ", righeExcel.TableName)
            .Append("left join CNSPianoDeiConti on tmp.CodConto = CNSPianoDeiConti.CodConto ")
            .Append("left join CNSPerimetroConsolidamento on CNSPerimetroConsolidamento.CodAzienda = tmp.CodAzienda ")
            .Append("left join CNSPerimetroConsolidamento CNSPerimetroConsolidamento2 on CNSPerimetroConsolidamento2.CodAzienda = tmp.CodAziendaControparte ")
            .Append("where tmp.NomeFile = @NomeFile AND tmp.NomeFoglio = @NomeFoglio");

            var DPList_ = new DataParameters();
            DPList_.Add(new DataParameter("NomeFoglio", DataType.String, mFileDaImportare.NomeFoglio));
            DPList_.Add(new DataParameter("NomeFile", DataType.String, mFileDaImportare.NomeFile));

            //leggo tutte le scritture caricate nella temporanea del datadb che mi occorrono poi da passare al frontend x la maschera di masterizzazione raggruppate x numero riga
            var righeDaSalvareScritture = db.ExecuteRead<List<ScrittureBilanciRiga>>(sb.ToString(), DPList_);

            righeDaSalvareScritture.ForEach(p =>
            {
                if (string.IsNullOrEmpty(p.Conto))
                {
                    // Each read-back row with an empty Conto moves its matching imported rows to
                    // RigheNonLette. The message is added to the last element, which is the row
                    // just moved when a match exists.
                    mFileDaImportare.RigheNonLette.AddRange(mFileDaImportare.RigheImportate.Cast<RigaScritturaConsolidatiImportata>().Where(rigaScritturaConsolidatiImportatum => rigaScritturaConsolidatiImportatum.IdRigaScrittura == p.IdRigaScrittura).ToList());
                    if (mFileDaImportare.RigheNonLette.Count > 0)
                    {
                        mFileDaImportare.RigheNonLette[mFileDaImportare.RigheNonLette.Count - 1].MessageList.Add(new MessageItem("Codice Conto non censito", -1));
                    }
                    mFileDaImportare.RigheImportate.Remove(mFileDaImportare.RigheImportate.Cast<RigaScritturaConsolidatiImportata>().ToList().Find(z => z.IdRigaScrittura == p.IdRigaScrittura));
                }
            });

            // Only rows with a known account remain, and they are exposed to the caller under the
            // "ScrittureBilanci" key.
            righeDaSalvareScritture.RemoveAll(p => string.IsNullOrEmpty(p.Conto));
            mFileDaImportare.Data.Add("ScrittureBilanci", righeDaSalvareScritture as IList);
        }
    }
}
