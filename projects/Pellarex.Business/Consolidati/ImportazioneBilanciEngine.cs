/*
 * Drives a multi-step wizard that imports balance-sheet entries from uploaded spreadsheet files
 * into ledger entries, using SQL temporary tables. Moving on from "Filtri" reads every uploaded
 * file into a RigheExcel temp table and builds a file/sheet selection table from it. Moving on
 * from "Selezione" turns the unread rows of the selected sheets into negative outcomes.
 * "Simulazione" and "ListaControllo" build one entry per selected sheet through a
 * ScrittureBilanciEngine, check it, and record it in a positive or a negative outcome table;
 * simulation skips the database write but still records outcomes. The temp tables are kept on the
 * wizard entity between calls, so each step relies on the tables that earlier steps created.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;
using Pellarex.Common;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.IO;


namespace Pellarex.Consolidati

{
    public class ImportazioneBilanciEngine : WizardEngineBase
    {
        /// <summary>
        /// Casts the base mEntity with "as", so it yields null when the wizard holds another entity
        /// type; the methods below assume it is set.
        /// </summary>
        protected ImportazioneBilanciEntity Entity
        {
            get { return mEntity as ImportazioneBilanciEntity; }
        }

        protected ImportazioneBilanciEngine(string itemName) : base(itemName) { }

        /// <summary>
        /// Records a failed sheet as one master row per NomeFoglioFile plus one detail row per
        /// blocking message. The IF NOT EXISTS guard makes the master insert idempotent, so calling
        /// this once per unread row of the same sheet collects all the messages under a single
        /// master row.
        /// </summary>
        private void AddNegativo(MessageList messageList, RigaSelezioneFogli rigaSelezioneFogli, int idRigaScrittura)
        {
            DataParameters lDataParameters = new DataParameters();
            DataDB lDataDb = DataDBFactory.DBCreate();
            StringBuilder builder = new StringBuilder();
            lDataParameters.Add(new DataParameter("NomeFoglioFile", DataType.String, rigaSelezioneFogli.NomeFoglioFile));
            lDataParameters.Add(new DataParameter("NomeFile", DataType.String, rigaSelezioneFogli.NomeFile));
            lDataParameters.Add(new DataParameter("NomeFoglio", DataType.String, rigaSelezioneFogli.NomeFoglio));
            lDataParameters.Add(new DataParameter("CodAzienda", DataType.String, rigaSelezioneFogli.Azienda));
            lDataParameters.Add(new DataParameter("DescrizioneAzienda", DataType.String, rigaSelezioneFogli.DescrizioneAzienda));

            builder.AppendFormat("IF NOT EXISTS (Select * from {0} where NomeFoglioFile = @NomeFoglioFile) ", Entity.EsitoNegativo.Master.TableName);
            builder.Append("BEGIN ");
            builder.AppendFormat("insert into {0} ", Entity.EsitoNegativo.Master.TableName);
            builder.Append("(NomeFoglioFile, NomeFile,NomeFoglio,CodAzienda, DescrizioneAzienda) ");
            builder.Append("Values ");
            builder.Append("(@NomeFoglioFile, @NomeFile,@NomeFoglio,@CodAzienda, @DescrizioneAzienda) ");
            builder.Append("END");
            lDataDb.ExecuteCommand(builder.ToString(), lDataParameters);

            foreach (MessageItem messageItem in messageList)
            {
                // Errors are always written, but warnings only when Entity.WarningBloccanti is
                // set. A list holding only non-blocking warnings therefore leaves a master row
                // with no detail rows.
                if ((messageItem.Type == MessageType.Error) ||
                    (Entity.WarningBloccanti && messageItem.Type == MessageType.Warning))
                {

                    // Each message gets a fresh parameter set, because every insert binds its own
                    // Messaggio value.
                    DataParameters lDataParameters2 = new DataParameters();
                    lDataParameters2.Add(new DataParameter("NomeFoglioFile", DataType.String, rigaSelezioneFogli.NomeFoglioFile));
                    builder.Clear();
                    // With idRigaScrittura 12 and text "X" the stored message is "Riga 12: X";
                    // CreaScrittura passes 0, so entry-level messages get no prefix.
                    if (idRigaScrittura > 0)
                    {
                        builder.AppendFormat("Riga {0}: ", idRigaScrittura);
                    }
                    builder.Append(messageItem.Text);
                    lDataParameters2.Add(new DataParameter("Messaggio", DataType.String, builder.ToString()));
                    builder.Clear();
                    builder.AppendFormat("insert into {0} (NomeFoglioFile, Messaggio) Values (@NomeFoglioFile,@Messaggio)", Entity.EsitoNegativo.Slave.TableName);
                    lDataDb.ExecuteCommand(builder.ToString(), lDataParameters2);
                }
            }
        }

        /// <summary>
        /// Copies the entry's fields into a RigaEsitoGenerazioneScrittura and hands it, marked
        /// Added, to ExecuteUpdate with a select over the positive outcome table. This gives one
        /// row there per accepted entry, in simulation as well as in real runs.
        /// </summary>
        private void AddPositivo(ScrittureBilanciEntity scrittureBilanciEntity)
        {
            RigaEsitoGenerazioneScrittura rigaEsitoGenerazioneScrittura = new RigaEsitoGenerazioneScrittura();
            EntityMapper.Copy(scrittureBilanciEntity, rigaEsitoGenerazioneScrittura);
            DataDB lDataDb = DataDBFactory.DBCreate();
            rigaEsitoGenerazioneScrittura.State = EntityState.Added;
            lDataDb.ExecuteUpdate(rigaEsitoGenerazioneScrittura, string.Concat("Select * from ", Entity.EsitoPositivo.TableName));
        }

        /// <summary>
        /// Validation before a wizard move. Only NextState and LastState do anything, and the
        /// LastState branch also rebuilds the outcome tables as a side effect.
        /// </summary>
        protected override void CheckEntity(MessageList messageList, WizardOperation operation)
        {
            switch (operation)
            {
                case WizardOperation.NextState:

                    // Leaving "Selezione" requires at least one selected sheet.
                    if (Entity.CurrentState == "Selezione")
                    {
                        CheckFogliSelezionati(messageList);
                    }
                    else if ((Entity.CurrentState == "ListaControllo") && !Entity.EsitoNegativo.Master.IsEmpty && Entity.WarningBloccanti)
                    {
                        // Leaving "ListaControllo" is blocked while the negative master table has
                        // rows and warnings are blocking; with non-blocking warnings the user may
                        // go on despite rejected sheets.
                        messageList.Add(new MessageItem("Eliminare le incongruenze per continuare", -1));
                    }

                    break;
                case WizardOperation.LastState:

                    if (Entity.CurrentState == "Selezione")
                    {
                        CheckFogliSelezionati(messageList);
                        // DaSelezioneAControllo gets a throwaway ResultEntity, so its tables are
                        // stored on Entity but not returned from here. This runs even when the
                        // check above has just added a message.
                        DaSelezioneAControllo(new ResultEntity());
                    }
                    else if (Entity.CurrentState == "ListaControllo" || Entity.CurrentState == "Simulazione")
                    {
                        // These states also rebuild the outcome tables from the current selection
                        // before the last-state jump.
                        DaSelezioneAControllo(new ResultEntity());
                    }


                    break;
                case WizardOperation.PreviousState:

                    break;
                case WizardOperation.Update:

                    break;
                case WizardOperation.Insert:

                    break;
                case WizardOperation.Delete:

                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Adds an error when the selection detail table has no row with isSelected = 1.
        /// </summary>
        private void CheckFogliSelezionati(MessageList messageList)
        {
            DataDB lDataDB = DataDBFactory.DBCreate();

            List<RigaSelezioneFogli> fogliSelezionati = GetFogliSelezionati(lDataDB, false);

            if (fogliSelezionati.Count == 0)
            {
                messageList.Add(new MessageItem("Nessun Foglio Selezionato", -1));
            }
        }

        /// <summary>
        /// Builds, checks and stores one ledger entry for one selected sheet. The entry comes from
        /// scrittureBilanciEngine.ExecuteRead and gets its causale, period, company, currency,
        /// exchange rate and then the sheet's rows. The engine's own check appends to messageList,
        /// which the caller passes in empty for each sheet, so the outcome depends on this entry
        /// only.
        /// </summary>
        private void CreaScrittura(RigaSelezioneFogli testaScrittura, List<RigaTempImportazione> righeScritture, ScrittureBilanciEngine scrittureBilanciEngine, CausaliScritture causaliScrittureBilancio, CausaliScritture causaliScrittureBilancioNotaIntegrativa, List<PeriodiBilanci> periodi, MessageList messageList, bool isSimulazione)
        {
            ScrittureBilanciEntity scrittureBilanciEntity = scrittureBilanciEngine.ExecuteRead<ScrittureBilanciEntity>();
            InizializzaCausale(testaScrittura, causaliScrittureBilancio, causaliScrittureBilancioNotaIntegrativa, scrittureBilanciEntity);
            // Blocking warnings in the wizard turn off the entry's warning suppression, and
            // non-blocking ones turn it on.
            scrittureBilanciEntity.WarningOff = !Entity.WarningBloccanti;
            scrittureBilanciEntity.Periodo = testaScrittura.Periodo;
            // When the code is not found in periodi, SetPeriodoBilanci is skipped and only the
            // period code is set.
            PeriodiBilanci lPeriodiBilanci = periodi.Find(p => p.CodicePeriodo == testaScrittura.Periodo);
            if (lPeriodiBilanci != null)
                scrittureBilanciEntity.SetPeriodoBilanci(lPeriodiBilanci);
            scrittureBilanciEntity.Azienda = testaScrittura.Azienda;
            // An empty sheet currency keeps whatever currency the freshly read entity already had;
            // the exchange rate is then looked up for that currency and period.
            scrittureBilanciEntity.Divisa = (string.IsNullOrEmpty(testaScrittura.Divisa) ? scrittureBilanciEntity.Divisa : testaScrittura.Divisa);
            CambioConsolidati lCambioConsolidati = AlbeTorConsolidati.GetCambioConsolidati(AlbeTor, scrittureBilanciEntity.Divisa, scrittureBilanciEntity.Periodo);
            scrittureBilanciEntity.SetCambioConsolidati(lCambioConsolidati);
            List<ScrittureBilanciRiga> righeScrittureBilanci = new List<ScrittureBilanciRiga>();

            FillRigheScritture(righeScritture, righeScrittureBilanci);

            scrittureBilanciEntity.AddRigheImportate(righeScrittureBilanci, null, true);
            // ExecuteCheckEntity validates the entry just loaded into the engine, and its messages
            // join messageList.
            messageList.Add(scrittureBilanciEngine.ExecuteCheckEntity());
            bool fineEsito;
            // An empty message list passes. Otherwise the entry passes only when the list has
            // warnings but no errors and warnings are not blocking.
            if (messageList.IsEmpty)
            {
                fineEsito = true;
            }
            else
            {
                // With one warning, no errors and WarningBloccanti false the result is true. The
                // same warning with WarningBloccanti true gives false, and the sheet goes to
                // AddNegativo.
                if (messageList.HasWarnings && !messageList.HasErrors && !Entity.WarningBloccanti)
                {
                    fineEsito = true;
                }
                else
                {
                    fineEsito = false;
                }
            }

            if (!fineEsito)
            {
                // Row number 0 keeps these messages unprefixed in the detail table.
                AddNegativo(messageList, testaScrittura, 0);

            }
            else
            {
                // In simulation the entry is never saved, yet AddPositivo still lists it, so the
                // outcome shows which sheets would pass.
                if (!isSimulazione)
                {
                    scrittureBilanciEngine.ExecuteUpdate();
                }
                AddPositivo(scrittureBilanciEntity);
            }
        }

        /// <summary>
        /// Maps each imported row to an entry line, splitting the signed amount into debit or
        /// credit and copying companies, account and flags.
        /// </summary>
        private void FillRigheScritture(List<RigaTempImportazione> righeScritture, List<ScrittureBilanciRiga> righeScrittureBilanci)
        {
            foreach (RigaTempImportazione rigaExcel in righeScritture)
            {
                ScrittureBilanciRiga scritturaRiga = new ScrittureBilanciRiga()
                {
                    Azienda = rigaExcel.Azienda,
                    AziendaControparte = rigaExcel.AziendaControparte,
                    Conto = rigaExcel.Conto
                };

                // Negative amounts go to ImportoAvere as an absolute value; zero and positive
                // amounts go to ImportoDare. For example, -150.00 gives Avere 150.00, 80.00 gives
                // Dare 80.00, and 0 gives Dare 0.
                if (rigaExcel.Importo < 0)
                    scritturaRiga.ImportoAvere = Math.Abs(rigaExcel.Importo);
                else
                    scritturaRiga.ImportoDare = rigaExcel.Importo;

                scritturaRiga.Intercompany = rigaExcel.Intercompany;
                scritturaRiga.NotaIntegrativa = rigaExcel.NotaIntegrativa;


                righeScrittureBilanci.Add(scritturaRiga);
            }
        }

        /// <summary>
        /// Picks the causale by the sheet's NotaIntegrativa flag. The last parameter is the entry
        /// being filled, and both its causale code and the full causale object are set.
        /// </summary>
        private void InizializzaCausale(RigaSelezioneFogli testaScrittura, CausaliScritture causaliScrittureBilancio, CausaliScritture causaliScrittureBilancioNotaIntegrativa, ScrittureBilanciEntity codCausale)
        {
            if (testaScrittura.NotaIntegrativa == false)
            {
                codCausale.Causale = causaliScrittureBilancio.CodCausale;
                codCausale.SetCausaleScrittura(causaliScrittureBilancio);
            }
            else
            {
                codCausale.Causale = causaliScrittureBilancioNotaIntegrativa.CodCausale;
                codCausale.SetCausaleScrittura(causaliScrittureBilancioNotaIntegrativa);
            }
        }

        /// <summary>
        /// The full generation step creates fresh outcome tables and one entry per selected sheet,
        /// then refreshes both tables and adds them to result.
        /// </summary>
        private void CreaScritture(ResultEntity result, bool isSimulazione)
        {
            CreaTabelleEsito();
            GeneraScritture(result, isSimulazione);
            // Refresh runs after GeneraScritture so that it sees the rows inserted there.
            Refresh(Entity.EsitoPositivo);
            result.Data.Add(Entity.EsitoPositivo);
            Refresh(Entity.EsitoNegativo);
            result.Data.Add(Entity.EsitoNegativo);
        }

        /// <summary>
        /// The new tables are created before the old ones are dropped. PulisciTabelleEsito must run
        /// before the assignments below, because it drops whatever Entity still points to, and
        /// after the assignments that would be the new tables.
        /// </summary>
        private void CreaTabelleEsito()
        {
            TempTable lTempTableEsitoPositivo = CreaTabellaEsitoPositivo();
            TempTable1N lTempTableEsitoNegativo = CreaTabellaEsitoNegativo();
            PulisciTabelleEsito();
            Entity.EsitoPositivo = lTempTableEsitoPositivo;
            Entity.EsitoNegativo = lTempTableEsitoNegativo;
        }

        /// <summary>
        /// Stores the negative outcome as master/detail: master rows per sheet and detail rows
        /// holding messages, linked on NomeFoglioFile. The where 0 = 1 selects copy only the column
        /// definitions, so both temp tables start empty.
        /// </summary>
        private TempTable1N CreaTabellaEsitoNegativo()
        {
            StringBuilder sqlTemp = new StringBuilder();

            sqlTemp.AppendFormat(@"select 
                                                NomeFoglioFile =   REPLICATE(2000, ''),NomeFile =   REPLICATE(1000, ''),NomeFoglio =   REPLICATE(1000, ''),
                                                CodPeriodo =  REPLICATE(20, ''),  DescrizionePeriodo =   REPLICATE(40, ''),
                                                CodAzienda =  REPLICATE(20, ''),  DescrizioneAzienda =   REPLICATE(40, '')
                                                INTO {0} from CNSPartecipazioniTeste where 0 = 1 ", TempTablePlaceHolder);


            StringBuilder sqlTemp2 = new StringBuilder();
            sqlTemp2.Append("SELECT NomeFoglioFile = REPLICATE(2000, ''), REPLICATE(100, '') AS Messaggio ");
            sqlTemp2.AppendFormat("INTO {0} ", TempTablePlaceHolder);
            sqlTemp2.Append("from StdParametriAzienda where 0 = 1 ");

            var lPropertyRelationSlave = new PropertyRelation("NomeFoglioFile", "NomeFoglioFile", DataType.String);

            return CreateTempTable1N<RigaSelezioneFogli, RigaEsitoImportazioneBilanci>("EsitoNegativo", sqlTemp.ToString(), sqlTemp2.ToString(), lPropertyRelationSlave);
        }

        /// <summary>
        /// The positive outcome table takes every column of CNSScrittureTeste, plus TotaleDareVB
        /// and TotaleAvereVB as money set to 0, and starts with no rows.
        /// </summary>
        private TempTable CreaTabellaEsitoPositivo()
        {
            StringBuilder sqlTemp = new StringBuilder();
            sqlTemp.Append("select *, TotaleDareVB = Convert(money,0),TotaleAvereVB = Convert(money,0) ");
            sqlTemp.AppendFormat("INTO {0} ", TempTablePlaceHolder);
            sqlTemp.Append("from CNSScrittureTeste where 0 = 1 ");
            return CreateTempTable<RigaEsitoGenerazioneScrittura>("EsitoPositivo", sqlTemp.ToString());
        }

        /// <summary>
        /// Drops the outcome tables Entity still holds; each one is skipped when it is null, as on
        /// the first run.
        /// </summary>
        private void PulisciTabelleEsito()
        {
            if (Entity.EsitoPositivo != null)
                DropTempTable(Entity.EsitoPositivo);

            if (Entity.EsitoNegativo != null)
            {
                DropTempTable(Entity.EsitoNegativo.Master);
                DropTempTable(Entity.EsitoNegativo.Slave);
            }

        }

        /// <summary>
        /// Leaving "Filtri" creates the RigheExcel table, reads every uploaded file with it into
        /// ListaFiles, then builds the file/sheet selection from the rows. InizializzaRigheExcel
        /// has to come before the file reading, which receives Entity.RigheExcel, and the selection
        /// fill reads that table afterwards.
        /// </summary>
        private void DaImpostazioniASelezione(ResultEntity result)
        {
            DataDB lDataDb = DataDBFactory.DBCreate();
            TempTable1N lTempTablesMaster = CreaTabellaSelezione();

            InizializzaRigheExcel();

            var consolidatiDataLayer = CreateDataLayer<ConsolidatiDataLayer>("ConsolidatiDataLayer");

            List<FileDaImportareResultConsolidati> fileDaImportareResultConsolidatis = new List<FileDaImportareResultConsolidati>();

            RiempiListaFilesDaImportare(consolidatiDataLayer, fileDaImportareResultConsolidatis);

            RiempiTempTableSelezione(lDataDb, lTempTablesMaster);

            Refresh(lTempTablesMaster);
            Entity.SelezioneFiles = lTempTablesMaster;
            // The result carries the parsed file list under the key "ListaFiles", plus the
            // selection and row tables.
            result.Data.Add("ListaFiles", fileDaImportareResultConsolidatis);
            result.Data.Add(Entity.SelezioneFiles);
            result.Data.Add(Entity.RigheExcel);
        }

        private void RiempiListaFilesDaImportare(ConsolidatiDataLayer consolidatiDataLayer, List<FileDaImportareResultConsolidati> fileDaImportareResultConsolidatis)
        {
            foreach (var binaryResultEntity in Entity.BinaryResultList)
            {
                MemoryStream stream = new MemoryStream(binaryResultEntity.Bytes);
                // Each uploaded binary is wrapped in a MemoryStream and read with its "NomeFile"
                // value, the RigheExcel table and the period and currency filters. The results of
                // all files are concatenated and kept in Entity.ListaFiles for
                // DaSelezioneAControllo.
                fileDaImportareResultConsolidatis.AddRange(consolidatiDataLayer.GetFileDaImportare(stream, binaryResultEntity.Data.Get<string>("NomeFile"), Entity.RigheExcel, Entity.Periodo, string.Empty, Entity.Divisa, string.Empty));
            }
            Entity.ListaFiles = fileDaImportareResultConsolidatis;
        }

        /// <summary>
        /// Fills the selection master with one row per distinct NomeFile, then the detail with one
        /// row per file, sheet and NotaIntegrativa value, then removes detail rows outside the
        /// period and currency filters.
        /// </summary>
        private void RiempiTempTableSelezione(DataDB dataDB, TempTable1N tempTable1N)
        {
            //Fogli
            StringBuilder lSql = new StringBuilder();
            lSql.AppendFormat(@"insert into {0} (NomeFile) Select NomeFile from {1} group by NomeFile", tempTable1N.Master.TableName, Entity.RigheExcel.TableName);
            dataDB.ExecuteCommand(lSql.ToString());

            //Testate
            lSql.Clear();
            // NomeFoglioFile is NomeFile and NomeFoglio concatenated: "a.xlsx" and "Foglio1" give
            // "a.xlsxFoglio1". A sheet holding rows with both NotaIntegrativa values yields two
            // detail rows sharing that key. An empty currency falls back to CodDivisaBase of the
            // CNSParametri row with IdParametri = 1, and the inner join means nothing is inserted
            // when that row is absent.
            lSql.AppendFormat(@"insert into {0} (NomeFile,NomeFoglio,NomeFoglioFile,CodPeriodo,CodAzienda,CodDivisa, DescrizionePeriodo, DescrizioneAzienda, DescrizioneDivisa, NotaIntegrativa) 
 	            Select NomeFile, NomeFoglio, NomeFile+NomeFoglio,
 	            Max(Isnull(f.CodPeriodo,'')), Max(IsNull(f.CodAzienda,'')),Max(case when IsNull(f.CodDivisa,'') = '' then par.CodDivisaBase else f.CodDivisa end), 
 	            Max(IsNull(p.Descrizione,'Periodo non Codificato')), 
 	            Max(IsNull(c.Descrizione,'Azienda non Codificata')),
 	            Max(IsNull(d.Descrizione,'Divisa non Codificata')),
 	            NotaIntegrativa 
			            from {1} f 
							join CNSParametri par on par.IdParametri = 1
			            left join CNSPeriodi p on f.CodPeriodo = p.CodPeriodo 
			            left join CNSPerimetroConsolidamento c on f.CodAzienda = c.CodAzienda 
			            left join STDDivise d on case when IsNull(f.CodDivisa,'') = '' then par.CodDivisaBase else f.CodDivisa end = d.CodDivisa 
			            GROUP BY NomeFile, NomeFoglio, NotaIntegrativa", tempTable1N.Slave.TableName, Entity.RigheExcel.TableName);
            dataDB.ExecuteCommand(lSql.ToString());

            //Filtro
            if (!string.IsNullOrEmpty(Entity.Periodo))
            {
                // With a period filter set, every sheet of another period is removed, including
                // sheets whose missing period was stored as ''.
                lSql.Clear();
                lSql.AppendFormat(@"Delete  {0} where CodPeriodo <> @Periodo", tempTable1N.Slave.TableName);
                var parametroFiltro = new DataParameter("Periodo", DataType.String, Entity.Periodo);
                dataDB.ExecuteCommand(lSql.ToString(), parametroFiltro);
            }

            //Filtro
            if (!string.IsNullOrEmpty(Entity.Divisa))
            {
                // The same applies to currency; sheets with an empty currency were given the base
                // currency above, so they stay only when that currency equals the filter.
                lSql.Clear();
                lSql.AppendFormat(@"Delete {0} where CodDivisa <> @Divisa", tempTable1N.Slave.TableName);
                var parametroFiltro = new DataParameter("Divisa", DataType.String, Entity.Divisa);
                dataDB.ExecuteCommand(lSql.ToString(), parametroFiltro);
            }
        }

        /// <summary>
        /// Creates the empty RigheExcel temp table, with each column's type and length fixed by its
        /// Convert call and no rows because of where 0=1.
        /// </summary>
        private void InizializzaRigheExcel()
        {
            StringBuilder lSql = new StringBuilder();
            lSql.AppendFormat(@"Select NomeFile = Convert(varchar(1000),REPLICATE(1000, '')), 
            NomeFoglio = Convert(varchar(1000),REPLICATE(1000, '')), IdRigaScrittura = convert(int,0), 
            NomeFoglioFile = Convert(varchar(1000),REPLICATE(2000, '')),
            CodPeriodo = Convert(varchar(20),REPLICATE(20, '')), CodAzienda = Convert(varchar(20),REPLICATE(20, '')), 
            CodDivisa = Convert(varchar(20),REPLICATE(4, '')),
            CodConto = Convert(varchar(20),REPLICATE(20, '')), Importo=Convert(money,0), 
            Intercompany=Convert(bit,0), CodAziendaControparte = Convert(varchar(20),REPLICATE(20, '')), NotaIntegrativa =  Convert(bit,0) 
            INTO {0} where 0=1 ", TempTablePlaceHolder);

            Entity.RigheExcel = CreateTempTable<RigaTempImportazione>("RigheExcel", lSql.ToString());
        }

        /// <summary>
        /// Builds the selection as master/detail, with files as the master and sheets as the
        /// detail, linked on NomeFile.
        /// </summary>
        private TempTable1N CreaTabellaSelezione()
        {
            var lPropertyRelationMaster = new PropertyRelation("NomeFile", "NomeFile", DataType.String);
            StringBuilder sqlTemp = new StringBuilder();
            sqlTemp.AppendFormat("Select NomeFile = REPLICATE(1000, '') into {0} where 0=1 order by NomeFile", TempTablePlaceHolder);


            StringBuilder sqlTemp2 = new StringBuilder();

            sqlTemp2.AppendFormat(@"Select NomeFoglioFile = REPLICATE(2000, ''),
                                    NomeFile = REPLICATE(1000, ''),
                                    NomeFoglio = REPLICATE(000, ''),
                                    CodPeriodo = REPLICATE(20, ''),
                                    CodAzienda = REPLICATE(20, ''),
                                    CodDivisa = REPLICATE(4, ''),
                                    DescrizionePeriodo = REPLICATE(40, ''),
                                    DescrizioneAzienda = REPLICATE(40, ''),
                                    DescrizioneDivisa =  REPLICATE(40, ''),
                                    NotaIntegrativa =  Convert(bit,0)
                                    into {0} where 0=1 order by NomeFoglioFile", TempTablePlaceHolder);

            return CreateTempTable1N<RigaSelezioneFiles, RigaSelezioneFogli>("SelezioneFiles", sqlTemp.ToString(), sqlTemp2.ToString(), lPropertyRelationMaster);
        }

        /// <summary>
        /// Leaving "Selezione" rebuilds the outcome tables and, for every selected sheet, turns
        /// each row the file reader could not read into negative messages carrying its row number.
        /// Sheets are matched to ListaFiles by NomeFile and NomeFoglio, and a sheet not found there
        /// or with no unread rows adds nothing. The positive table stays empty in this step.
        /// </summary>
        private void DaSelezioneAControllo(ResultEntity result)
        {
            CreaTabelleEsito();

            var fogliSelezionatis = GetFogliSelezionati(DataDBFactory.DBCreate(), false);
            foreach (RigaSelezioneFogli fogliSelezionati in fogliSelezionatis)
            {
                var file = Entity.ListaFiles.Find(p => (p.NomeFile == fogliSelezionati.NomeFile && p.NomeFoglio == fogliSelezionati.NomeFoglio));
                if (file != null && file.RigheNonLette.Count > 0)
                {
                    foreach (RigaScritturaConsolidatiImportata rigaLettura in file.RigheNonLette.Cast<RigaScritturaConsolidatiImportata>())
                    {
                        AddNegativo(rigaLettura.MessageList, fogliSelezionati, rigaLettura.IdRigaScrittura);
                    }
                }
            }
            Refresh(Entity.EsitoNegativo);
            Refresh(Entity.EsitoPositivo);
            result.Data.Add(Entity.EsitoPositivo);
            result.Data.Add(Entity.EsitoNegativo);
        }

        /// <summary>
        /// Loads the periods and both causali once, reads the selected sheets and all their rows,
        /// then builds each entry through one shared ScrittureBilanciEngine with a fresh
        /// MessageList per sheet.
        /// </summary>
        private void GeneraScritture(ResultEntity result, bool isSimulazione)
        {
            List<RigaSelezioneFogli> fogliSelezionati = new List<RigaSelezioneFogli>();
            List<RigaTempImportazione> righeExcel = new List<RigaTempImportazione>();
            MessageList messageList = new MessageList();

            DataDB lDataDB = DataDBFactory.DBCreate();
            List<PeriodiBilanci> periodi = AlbeTorConsolidati.GetPeriodiBilancio(AlbeTor);

            fogliSelezionati = GetFogliSelezionati(lDataDB, true);

            righeExcel = GetRigheFogliSelezionati(lDataDB);

            ScrittureBilanciEngine scrittureBilanciEngine = CreateEngine<ScrittureBilanciEngine>("ScrittureBilanci");


            CausaliScritture causaliScrittureBilancio = AlbeTorConsolidati.GetCausaleScrittura(AlbeTor, Entity.CausaleBilancio);
            CausaliScritture causaliScrittureBilancioNotaIntegrativa = AlbeTorConsolidati.GetCausaleScrittura(AlbeTor, Entity.CausaleBilancioNotaIntegrativa);
            foreach (RigaSelezioneFogli testaScrittura in fogliSelezionati)
            {
                messageList = new MessageList();
                // Rows are matched on both NomeFoglioFile and NotaIntegrativa, so the two detail
                // rows of a mixed sheet become two separate entries, each with its own causale.
                List<RigaTempImportazione> righeScritture = righeExcel.Where(p => p.NomeFoglioFile == testaScrittura.NomeFoglioFile && p.NotaIntegrativa == testaScrittura.NotaIntegrativa).ToList();
                CreaScrittura(testaScrittura, righeScritture, scrittureBilanciEngine, causaliScrittureBilancio, causaliScrittureBilancioNotaIntegrativa, periodi, messageList, isSimulazione);
            }
        }

        /// <summary>
        /// Returns every selection detail row with isSelected = 1.
        /// </summary>
        private List<RigaSelezioneFogli> GetFogliSelezionati(DataDB db, bool suddividiPerTipo)
        {
            var builder = new StringBuilder();
            builder.AppendFormat("Select * from {0}", Entity.SelezioneFiles.Slave.TableName);
            builder.Append(" where isSelected = 1");

            return db.ExecuteRead<List<RigaSelezioneFogli>>(builder.ToString());
        }

        /// <summary>
        /// Returns the RigheExcel rows of the selected sheets, joined on NomeFoglioFile and
        /// NotaIntegrativa like the per-sheet filter in GeneraScritture.
        /// </summary>
        private List<RigaTempImportazione> GetRigheFogliSelezionati(DataDB db)
        {

            StringBuilder sqlRighe = new StringBuilder();



            sqlRighe.Clear();
            sqlRighe.AppendFormat(@"Select righe.* from {0} fogli
                            inner join {1} righe on fogli.NomeFoglioFile = righe.NomeFoglioFile and fogli.notaintegrativa = righe.notaintegrativa 
 where fogli.IsSelected = 1", Entity.SelezioneFiles.Slave.TableName, Entity.RigheExcel.TableName);
            return db.ExecuteRead<List<RigaTempImportazione>>(sqlRighe.ToString());
        }

        /// <summary>
        /// Marks every sheet in the selection detail as selected, since the UPDATE has no WHERE
        /// clause.
        /// </summary>
        private void SelezionaFogli()
        {
            DataDB lDataDb = DataDBFactory.DBCreate();
            StringBuilder lSql = new StringBuilder();
            lSql.AppendFormat("UPDATE {0} ", Entity.SelezioneFiles.Slave.TableName);
            lSql.AppendFormat("SET {0}.IsSelected = 1 ", Entity.SelezioneFiles.Slave.TableName);
            lDataDb.ExecuteCommand(lSql.ToString());
        }

        /// <summary>
        /// Loads the base state, then the company consolidation parameters, and copies the two
        /// default causali from them. PercorsoCartella is set to a fixed subfolder of the user's
        /// Personal folder.
        /// </summary>
        protected override AbstractWizardEntity Read()
        {
            base.Read();
            Entity.SetParametriConsolidati(AlbeTorCommon.GetParametriAziendaConsolidati(AlbeTor));

            Entity.CausaleBilancio = Entity.ParametriAziendaConsolidatiEDI.CausaleBilancio;
            Entity.CausaleBilancioNotaIntegrativa = Entity.ParametriAziendaConsolidatiEDI.CausaleBilancioNotaIntegrativa;
            Entity.PercorsoCartella = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "Onda iQ Vision");
            return Entity;
        }

        /// <summary>
        /// Moving to the first state does no work and returns an empty result.
        /// </summary>
        protected override ResultEntity ToFirstState()
        {
            return new ResultEntity();
        }

        /// <summary>
        /// From "Filtri" the jump to the last state runs every step in one go. It stops after the
        /// selection when file reading reported errors; otherwise it selects all sheets, builds the
        /// control list and writes the entries for real. The control-list ResultEntity is then
        /// replaced, so the caller gets only the outcomes of CreaScritture. Every other listed
        /// state writes entries directly, "Simulazione" included, and an unlisted state returns an
        /// empty result.
        /// </summary>
        protected override ResultEntity ToLastState()
        {
            ResultEntity lResult = new ResultEntity();
            switch (mEntity.CurrentState)
            {
                case "Filtri":
                    DaImpostazioniASelezione(lResult);
                    if (lResult.MessageList.HasErrors)
                        break;
                    SelezionaFogli();
                    DaSelezioneAControllo(lResult);
                    lResult = new ResultEntity();
                    CreaScritture(lResult, false);
                    break;
                case "Selezione":
                    CreaScritture(lResult, false);
                    break;
                case "Simulazione":
                    CreaScritture(lResult, false);
                    break;
                case "ListaControllo":
                    CreaScritture(lResult, false);
                    break;
            }
            return lResult;
        }

        /// <summary>
        /// A single step forward: "Simulazione" generates without saving, "ListaControllo" saves,
        /// and an unlisted state returns an empty result.
        /// </summary>
        protected override ResultEntity ToNextState()
        {
            ResultEntity lResult = new ResultEntity();

            switch (Entity.CurrentState)
            {
                case "Filtri":
                    DaImpostazioniASelezione(lResult);
                    break;
                case "Selezione":
                    DaSelezioneAControllo(lResult);
                    break;
                case "Simulazione":
                    CreaScritture(lResult, true);
                    break;
                case "ListaControllo":
                    CreaScritture(lResult, false);
                    break;
                default:
                    break;

            }

            return lResult;
        }

        /// <summary>
        /// Going back does no work, and the temp tables stay on Entity.
        /// </summary>
        protected override ResultEntity ToPreviousState()
        {
            return new ResultEntity();
        }
    }
}
