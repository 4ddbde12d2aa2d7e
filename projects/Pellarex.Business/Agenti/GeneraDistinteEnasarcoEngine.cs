/*
 * Runs a wizard that builds Enasarco distinte for agents. Read sets a default year, quarterly
 * periodicity and quarter, then deletes ungenerated staging rows. Forward moves load candidate
 * agents from Filtri, build the rows and quotas to generate from Selezione, and pass the selected
 * rows to a DistinteEnasarcoEngine from Simulazione or ListaControllo, either as a dry run or with
 * an update. Steps share state only through the wizard entity, whose temp tables are dropped and
 * replaced whenever a step rebuilds them. CheckEntity validates selections before forward moves,
 * and each generation writes its outcome to positive or negative result tables.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;

using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;

namespace Pellarex.Agenti
{
    public class GeneraDistinteEnasarcoEngine : WizardEngineBase
    {
        /// <summary>
        /// Protected, so instances come only from a subclass or from the framework's own creation
        /// path, with itemName passed through to the wizard base.
        /// </summary>
        protected GeneraDistinteEnasarcoEngine(string itemName) : base(itemName)
        {
        }

        /// <summary>
        /// Typed view over the base mEntity; the getter uses an as-cast, so it yields null rather
        /// than throwing when mEntity holds some other entity type.
        /// </summary>
        protected GeneraDistinteEnasarcoEntity Entity
        {
            get
            {
                return mEntity as GeneraDistinteEnasarcoEntity;
            }
            set
            {
                mEntity = value;
            }
        }

        /// <summary>
        /// Starts from the base entity and overwrites its year, periodicity and quarter, all taken
        /// from the application date in UserContext rather than from any stored value.
        /// </summary>
        protected override AbstractWizardEntity Read()
        {
            mEntity = base.Read();

            Entity.Anno = UserContext.Current.DataApplicazione.Year;
            Entity.Periodicita = TipoPeriodicitaBlackList.Trimestrale;
            // Maps the quarter number onto the decoding enum; a value outside 1 to 4 matches no
            // case and leaves Periodo as base.Read produced it.
            switch (DateUtility.PeriodoTrimestre(UserContext.Current.DataApplicazione.Month))
            {
                case 1:
                    Entity.Periodo = TipoDecodificaPeriodo.PrimoTrimestre;
                    break;

                case 2:
                    Entity.Periodo = TipoDecodificaPeriodo.SecondoTrimestre;
                    break;

                case 3:
                    Entity.Periodo = TipoDecodificaPeriodo.TerzoTrimestre;
                    break;

                case 4:
                    Entity.Periodo = TipoDecodificaPeriodo.QuartoTrimestre;
                    break;
            }
            // Called after Anno and Periodo are set, so the competence date range it sets on the
            // entity can use them.
            Entity.SetDataCompetenza();
            // Cleanup runs on every Read, taking its @Anno and @Trimestre values from the Filtri
            // parameters.
            CancellaDistinteNonGenerate();
            return Entity;
        }

        /// <summary>
        /// Validates only on NextState and LastState; moving back or to the first state adds no
        /// messages.
        /// </summary>
        protected override void CheckEntity(MessageList messageList, WizardOperation operation)
        {
            if (operation == WizardOperation.NextState || operation == WizardOperation.LastState)
            {
                switch (Entity.CurrentState)
                {
                    case "Selezione":
                        {
                            // This error is added but checking continues, so the
                            // duplicate-distinta check below still runs in the same pass.
                            if (!CheckAgentiSelezionati())
                                messageList.Add(new MessageItem("Nessun Agente selezionato"));

                            // A non-empty result is the RagioneSociale of the first selected agent
                            // that already has a distinta for this year and quarter; the warning
                            // names it, and the return skips any further checks.
                            if (!string.IsNullOrEmpty(CheckDistinteCreateAgente()))
                            {
                                messageList.Add(new MessageItem("Esiste già una distinta per questo periodo e per l'agente selezionato {0}", -1, MessageType.Warning, CheckDistinteCreateAgente()));
                                return;
                            }

                            break;
                        }
                    case "Simulazione":
                        {
                            if (!CheckDistinteSelezionate())
                                messageList.Add(new MessageItem("Nessuna Distinta selezionata"));

                            break;
                        }
                }
            }
        }

        /// <summary>
        /// No state does any work here, so the result is always an empty ResultEntity.
        /// </summary>
        protected override ResultEntity ToFirstState()
        {
            ResultEntity result = new ResultEntity();

            switch (Entity.CurrentState)
            {
                case "Selezione":
                case "Simulazione":
                case "Esito":
                    break;
            }

            return result;
        }

        protected override ResultEntity ToLastState()
        {
            ResultEntity result = new ResultEntity();

            switch (Entity.CurrentState)
            {
                // From Selezione or Simulazione the wizard rebuilds the data to generate and then
                // writes the distinta for real (isSimulazione false) in one call, skipping the
                // dry-run step.
                case "Selezione":
                case "Simulazione":
                    DaSelezioneASimulazione(result);
                    CreaDocumenti(result, false);
                    break;
            }

            return result;
        }

        protected override ResultEntity ToNextState()
        {
            ResultEntity result = new ResultEntity();

            switch (Entity.CurrentState)
            {
                // Filtri loads agents, Selezione builds the candidate rows, Simulazione runs
                // generation without ExecuteUpdate, and ListaControllo runs it with the update;
                // any other state returns an empty result.
                case "Filtri":
                    DaImpostazioniASelezione(result);
                    break;
                case "Selezione":
                    DaSelezioneASimulazione(result);
                    break;
                case "Simulazione":
                    CreaDocumenti(result, true);
                    break;
                case "ListaControllo":
                    CreaDocumenti(result, false);
                    break;
            }

            return result;
        }

        protected override ResultEntity ToPreviousState()
        {
            return new ResultEntity();
        }

        /// <summary>
        /// Replaces any earlier agent selection with a fresh temp table filled by the
        /// ATTGetAgentiDaSelezionare stored procedure, filtered by category, agent, competence
        /// range and periodicity.
        /// </summary>
        void DaImpostazioniASelezione(ResultEntity result)
        {
            if (Entity.SelezioneAgenti != null)
                DropTempTable(Entity.SelezioneAgenti);

            DataDBFactory.DBCreate();
            var ParamsList = new DataParameters();
            ParamsList.Add(new DataParameter("CategoriaAgente", DataType.String, Entity.CategoriaAgente));
            ParamsList.Add(new DataParameter("IdAgente", DataType.Int, Entity.IdAgente));
            ParamsList.Add(new DataParameter("Dal", DataType.Date, Entity.DataCompetenzaDal));
            ParamsList.Add(new DataParameter("Al", DataType.Date, Entity.DataCompetenzaAl));
            // Periodicita is passed as its integer enum value because the parameter is typed
            // DataType.Int.
            ParamsList.Add(new DataParameter("Periodicita", DataType.Int, (int)Entity.Periodicita));

            // The new table reaches the caller only through result.Data; this method does not
            // assign it to Entity.SelezioneAgenti.
            TempTable tempTable = CreateTempTableSP<RigaSelezioneDistintaEnasarcoRighe>("SelezioneAgenti", "ATTGetAgentiDaSelezionare", ParamsList, "RagioneSociale");
            result.Data.Add(tempTable);
        }

        /// <summary>
        /// Builds the rows and quotas to be generated for the selected agents. It keeps them as a
        /// master/detail temp table plus two side tables, and all three are cached on the entity
        /// for CreaDocumenti.
        /// </summary>
        void DaSelezioneASimulazione(ResultEntity result)
        {
            DataParameters parameters = Entity.GetDataParameters("Filtri");
            // Each default is added only when the Filtri parameters lack that name, so a value
            // already set by the filters wins over these defaults.
            if (!parameters.Contains("DistintaTrimestrale"))
                parameters.Add(new DataParameter("DistintaTrimestrale", DataType.Boolean, true));

            if (!parameters.Contains("TabellaSelezione"))
                parameters.Add(new DataParameter("TabellaSelezione", DataType.String, Entity.SelezioneAgenti.TableName));

            if (!parameters.Contains("FromGeneraProforma"))
                parameters.Add(new DataParameter("FromGeneraProforma", DataType.Boolean, false));

            // The returned array is used by position: 0 is the document header table, 1 and 2 are
            // the row and quota tables, and 3 is the rapporti table.
            TempTable[] tempTables = CreateDataLayer<DistinteEnasarcoDataLayer>("DistinteEnasarcoDataLayer").GetDistinteDaGenerare(parameters);

            PropertyRelation propertyRelation = new PropertyRelation("IdRiga", "IdRiga", DataType.Int);
            // Joins tables 1 and 2 on IdRiga into a single master/detail temp table, with quotas
            // as the detail of each row.
            TempTable1N tempTable1N = CreateDataLayer<Common.UtilityGestionaleDataLayer>("UtilityGestionaleDataLayer").GetTempTable1NFromTempTable<RigaSelezioneDistintaEnasarcoRighe, RigaSelezioneDistintaEnasarcoRigheQuote>("SelezioneDistinteEnasarco", tempTables[1], tempTables[2], propertyRelation, string.Empty, string.Empty);

            // Earlier results are dropped before the new ones are stored, so a repeated step does
            // not leave old temp tables behind.
            if (Entity.SelezioneDistinteEnasarco != null)
                DropTempTable(Entity.SelezioneDistinteEnasarco);
            if (Entity.SelezioneDistinteEnasarcoDocumenti != null)
                DropTempTable(Entity.SelezioneDistinteEnasarcoDocumenti);
            if (Entity.SelezioneDistinteEnasarcoRapporti != null)
                DropTempTable(Entity.SelezioneDistinteEnasarcoRapporti);

            // Only a non-empty master lets the wizard go on. With zero rows, a warning is added
            // and "Filtri" is placed under CurrentState in the result data.
            if (tempTable1N.Master.Records > 0)
            {
                Refresh(tempTable1N);
                Refresh(tempTables[0]);
                Refresh(tempTables[3]);

                Entity.SelezioneDistinteEnasarco = tempTable1N;
                Entity.SelezioneDistinteEnasarcoDocumenti = tempTables[0];
                Entity.SelezioneDistinteEnasarcoRapporti = tempTables[3];

                result.Data.Add(tempTable1N);
                result.Data.Add(tempTables[0]);
                result.Data.Add(tempTables[3]);
            }
            else
            {
                result.MessageList.Add(new MessageItem("Non ci sono distinte da Elaborare", MessageType.Warning));
                result.Data.Add("CurrentState", "Filtri");
            }
        }

        /// <summary>
        /// Turns the selected rows into a single DistinteEnasarco entity, checks it and, unless
        /// isSimulazione is true, saves it. The outcome is recorded in the EsitoPositivo or
        /// EsitoNegativo tables, and all of this runs inside one transaction on DB.
        /// </summary>
        void CreaDocumenti(ResultEntity result, bool isSimulazione)
        {
            MessageList checkMessageList = new MessageList();
            DistinteEnasarcoEntity distintaEnasarcoEntity = null;

            DataDB DB = DataDBFactory.DBCreate();
            DB.Open();
            try
            {
                DB.BeginTransaction();

                StringBuilder SbQuery = new StringBuilder();
                // SELECT INTO with "where 0 = 1" copies no rows, so it only creates an empty temp
                // table with the int and datetime column shapes. The literal dates just fix each
                // column's type.
                SbQuery.Append("select IdDoc = Convert(int,0), DataDistinta = Convert(datetime,'20160101'), DataCompetenzaDal = Convert(datetime,'20160101'), DataCompetenzaAl = Convert(datetime,'20160101') ");
                SbQuery.AppendFormat("INTO {0} ", TempTablePlaceHolder);
                SbQuery.Append("from StdParametriAzienda where 0 = 1 ");

                StringBuilder sbQuerySlave = new StringBuilder();
                sbQuerySlave.Append("select IdDoc = Convert(int,0), DataDistinta = Convert(datetime,'20160101'), DataCompetenzaDal = Convert(datetime,'20160101'), DataCompetenzaAl = Convert(datetime,'20160101') ");
                sbQuerySlave.AppendFormat("INTO {0} ", TempTablePlaceHolder);
                sbQuerySlave.Append("from StdParametriAzienda where 0 = 1 ");

                StringBuilder SbQuerySlave_1N = new StringBuilder();
                // Shapes the message detail table for negative outcomes, keyed by IdDoc like its
                // master.
                SbQuerySlave_1N.Append("SELECT IdDoc = Convert(int,0), REPLICATE(100, '') AS Messaggio ");
                SbQuerySlave_1N.AppendFormat("INTO {0} ", TempTablePlaceHolder);
                SbQuerySlave_1N.Append("from StdParametriAzienda where 0 = 1 ");

                // Links negative-outcome messages to their master row through IdDoc.
                var TempRelation = new PropertyRelation("IdDoc", "IdDoc", DataType.Int);

                TempTable tempTableEsitoPositivo = CreateTempTable<RigaEsitoPositivoEnasarco>("EsitoPositivo", SbQuery.ToString());
                TempTable1N tempTableEsitoNegativo = CreateTempTable1N<RigaEsitoNegativoEnasarcoMaster, RigaEsitoNegativoEnasarcoSlave>("EsitoNegativo", sbQuerySlave.ToString(), SbQuerySlave_1N.ToString(), TempRelation);

                // The old outcome tables are dropped and replaced before generation starts, so
                // each run reports only its own result.
                if (Entity.EsitoPositivo != null)
                    DropTempTable(Entity.EsitoPositivo);

                if (Entity.EsitoNegativo != null)
                {
                    DropTempTable(Entity.EsitoNegativo.Master);
                    DropTempTable(Entity.EsitoNegativo.Slave);
                }

                Entity.EsitoPositivo = tempTableEsitoPositivo;
                Entity.EsitoNegativo = tempTableEsitoNegativo;

                //SELEZIONE DEI DATI
                StringBuilder SbSelect = new StringBuilder();
                // Only rows ticked in Simulazione (IsSelected = 1) become distinta rows.
                SbSelect.AppendFormat("Select * from {0} master where master.IsSelected = 1", Entity.SelezioneDistinteEnasarco.Master.TableName);
                List<RigaSelezioneDistintaEnasarcoRighe> Master = DB.ExecuteRead<List<RigaSelezioneDistintaEnasarcoRighe>>(SbSelect.ToString());

                SbSelect.Clear();
                SbSelect.AppendFormat("select * from {0} slave ", Entity.SelezioneDistinteEnasarco.Slave.TableName);
                // Quotas are joined to their selected master on both IdRiga and IdDoc, so quotas
                // of unticked rows are left out.
                SbSelect.AppendFormat("inner join {0} master on slave.IdRiga = master.IdRiga and master.IdDoc = slave.IdDoc ", Entity.SelezioneDistinteEnasarco.Master.TableName);
                SbSelect.Append("where master.IsSelected = 1");
                List<RigaSelezioneDistintaEnasarcoRigheQuote> Slave = DB.ExecuteRead<List<RigaSelezioneDistintaEnasarcoRigheQuote>>(SbSelect.ToString());

                SbSelect.Clear();
                SbSelect.AppendFormat("Select * from {0}", Entity.SelezioneDistinteEnasarcoDocumenti.TableName);
                // The documents table is read into a single object whose header values are copied
                // onto the distinta below.
                RigaSelezioneDistintaEnasarco Documenti = DB.ExecuteRead<RigaSelezioneDistintaEnasarco>(SbSelect.ToString());

                //CREAZIONE DISTINTE
                DistinteEnasarcoEngine distintaEnasarcoEngine = CreateEngine<DistinteEnasarcoEngine>("DistinteEnasarco");
                // A fresh entity from the DistinteEnasarco engine receives every selected row, so
                // one run produces one distinta document.
                distintaEnasarcoEntity = distintaEnasarcoEngine.ExecuteRead<DistinteEnasarcoEntity>();

                //CARICAMENTO DATI
                distintaEnasarcoEntity.Anno = Documenti.Anno;
                distintaEnasarcoEntity.DataCompetenzaDal = Documenti.DataCompetenzaDal;
                distintaEnasarcoEntity.DataCompetenzaAl = Documenti.DataCompetenzaAl;
                distintaEnasarcoEntity.DataDistinta = Documenti.DataDistinta;
                distintaEnasarcoEntity.Definitivo = Documenti.Definitivo;
                distintaEnasarcoEntity.Periodicita = Documenti.Periodicita;
                distintaEnasarcoEntity.Trimestre = Documenti.Periodo;

                // Each selected row becomes one new distinta row, added to ATTEnasarcoRighe before
                // its fields are filled.
                foreach (RigaSelezioneDistintaEnasarcoRighe item in Master)
                {
                    DistinteEnasarcoRiga distintaEnasarcoRiga = distintaEnasarcoEntity.ATTEnasarcoRighe.CreateRow();
                    distintaEnasarcoEntity.ATTEnasarcoRighe.Add(distintaEnasarcoRiga);

                    distintaEnasarcoRiga.AltreCompetenze = item.AltreCompetenze;
                    distintaEnasarcoRiga.BaseDiCalcolo = item.BaseDiCalcolo;
                    distintaEnasarcoRiga.Contributo = item.Contributo;
                    distintaEnasarcoRiga.ContributoAgente = item.ContributoAgente;
                    distintaEnasarcoRiga.ContributoIntegrazione = item.ContributoIntegrazione;
                    distintaEnasarcoRiga.ContributoIntegrazioneUtilizzato = item.ContributoIntegrazioneUtilizzato;
                    distintaEnasarcoRiga.ContributoMandante = item.ContributoMandante;
                    distintaEnasarcoRiga.IdAnagrafica = item.IdAnagrafica;
                    distintaEnasarcoRiga.MassimaleRaggiunto = item.MassimaleRaggiunto;
                    distintaEnasarcoRiga.Provvigione = item.Provvigione;
                    distintaEnasarcoRiga.TipoAgente = item.TipoAgente;
                    distintaEnasarcoRiga.TipoMandato = item.TipoMandato;

                    // This matches on item.IdRiga, the selected row the quotas belong to.
                    foreach (RigaSelezioneDistintaEnasarcoRigheQuote itemSlave in Slave.Where(p => { return p.IdRiga == item.IdRiga; }))
                    {
                        DistinteEnasarcoRigaQuota distintaEnasarcoRigaQuota = new DistinteEnasarcoRigaQuota();
                        // A one-item list is built per quota because AggiornaDettagli takes a
                        // list.
                        List<DistinteEnasarcoRigaQuota> ListaEnasarcoRigheQuote = new List<DistinteEnasarcoRigaQuota>();

                        distintaEnasarcoRigaQuota.Contributo = itemSlave.Contributo;
                        distintaEnasarcoRigaQuota.ContributoAgente = itemSlave.ContributoAgente;
                        distintaEnasarcoRigaQuota.ContributoMandante = itemSlave.ContributoMandante;
                        distintaEnasarcoRigaQuota.IdAnagrafica = itemSlave.IdAnagrafica;
                        distintaEnasarcoRigaQuota.PercQuota = itemSlave.PercQuota;
                        // The quota is tied to the IdRiga of the newly created distinta row, not
                        // to the IdRiga of the selection row.
                        distintaEnasarcoRigaQuota.IdRiga = distintaEnasarcoRiga.IdRiga;

                        //Principalmente early bound intanto la distinta è sempre calcolata come single per agente
                        if (distintaEnasarcoRigaQuota.IdRigaQuota == 0 && distintaEnasarcoEntity.ATTEnasarcoRigheQuote.Where(p => { return p.IdRiga == distintaEnasarcoRigaQuota.IdRiga; }).ToList().Count > 0)
                            distintaEnasarcoRigaQuota.IdRigaQuota = distintaEnasarcoEntity.ATTEnasarcoRigheQuote.Max(a => { return a.IdRigaQuota; }) + 1;
                        else
                            distintaEnasarcoRigaQuota.IdRigaQuota = 1;

                        ListaEnasarcoRigheQuote.Add(distintaEnasarcoRigaQuota);
                        distintaEnasarcoEntity.AggiornaDettagli(ListaEnasarcoRigheQuote);
                    }
                }
                // Validation runs on the filled entity in both modes, so a simulation reports the
                // same errors a real run would.
                checkMessageList = distintaEnasarcoEngine.ExecuteCheckEntity();

                if (!checkMessageList.HasErrors)
                {
                    // Only a non-simulated run writes the distinta, using the open transactional
                    // DB.
                    if (!isSimulazione)
                        distintaEnasarcoEngine.ExecuteUpdate(DB);

                    //Aggiorno i messaggi di esito in linea
                    RigaEsitoPositivoEnasarco rigaEsitoPositivo = new RigaEsitoPositivoEnasarco();
                    rigaEsitoPositivo.IdDoc = distintaEnasarcoEntity.IdDoc;
                    rigaEsitoPositivo.DataDistinta = distintaEnasarcoEntity.DataDistinta;
                    rigaEsitoPositivo.DataCompetenzaDal = distintaEnasarcoEntity.DataCompetenzaDal;
                    rigaEsitoPositivo.DataCompetenzaAl = distintaEnasarcoEntity.DataCompetenzaAl;

                    AddPositivo(rigaEsitoPositivo);
                }
                else
                {
                    //Aggiorno i messaggi di esito in linea
                    AddNegativo(checkMessageList, distintaEnasarcoEntity);
                }

                // Both outcome tables are refreshed and returned whichever branch ran, so the
                // Esito step can show them together.
                Refresh(tempTableEsitoPositivo);
                result.Data.Add(tempTableEsitoPositivo);

                Refresh(tempTableEsitoNegativo);
                result.Data.Add(tempTableEsitoNegativo);

                DB.CommitTransaction();
            }
            catch
            {
                // Rolls back only while the connection is still open, then records a negative
                // outcome with the messages gathered so far and rethrows the original exception.
                if (DB.IsConnectionOpened)
                    DB.RollbackTransaction();

                AddNegativo(checkMessageList, distintaEnasarcoEntity);
                throw;
            }
            finally
            {
                DB.Close();
            }
        }

        /// <summary>
        /// Adds one row per generated distinta to the positive outcome table, with dates passed as
        /// typed parameters.
        /// </summary>
        void AddPositivo(RigaEsitoPositivoEnasarco rigaEsitoPositivo)
        {
            DataDB DB = DataDBFactory.DBCreate();
            StringBuilder SbQuery = new StringBuilder();
            DataParameters ParamsList = new DataParameters();

            ParamsList.Add(new DataParameter("IdDoc", DataType.Int, rigaEsitoPositivo.IdDoc));
            ParamsList.Add(new DataParameter("DataDistinta", DataType.Date, rigaEsitoPositivo.DataDistinta));
            ParamsList.Add(new DataParameter("DataCompetenzaDal", DataType.Date, rigaEsitoPositivo.DataCompetenzaDal));
            ParamsList.Add(new DataParameter("DataCompetenzaAl", DataType.Date, rigaEsitoPositivo.DataCompetenzaAl));

            SbQuery.AppendFormat("insert into {0} ", Entity.EsitoPositivo.TableName);
            SbQuery.Append("(IdDoc,DataDistinta, DataCompetenzaDal,DataCompetenzaAl) ");
            SbQuery.Append("Values ");
            SbQuery.Append("(@IdDoc, @DataDistinta, @DataCompetenzaDal,@DataCompetenzaAl)");

            DB.ExecuteCommand(SbQuery.ToString(), ParamsList);
        }

        /// <summary>
        /// Records a failed distinta. The master row is written at most once per IdDoc (IF NOT
        /// EXISTS), so a repeated call for the same document adds only its messages.
        /// </summary>
        void AddNegativo(MessageList messageList, DistinteEnasarcoEntity distintaEnasarcoEntity)
        {
            DataDB DB = DataDBFactory.DBCreate();
            StringBuilder SbQuery = new StringBuilder();
            DataParameters ParamsList = new DataParameters();

            ParamsList.Add(new DataParameter("IdDoc", DataType.Int, distintaEnasarcoEntity.IdDoc));
            ParamsList.Add(new DataParameter("DataDistinta", DataType.Date, distintaEnasarcoEntity.DataDistinta));
            ParamsList.Add(new DataParameter("DataCompetenzaDal", DataType.Date, distintaEnasarcoEntity.DataCompetenzaDal));
            ParamsList.Add(new DataParameter("DataCompetenzaAl", DataType.Date, distintaEnasarcoEntity.DataCompetenzaAl));

            SbQuery.AppendFormat("IF NOT EXISTS (Select * from {0} where IdDoc = @IdDoc) ", Entity.EsitoNegativo.Master.TableName);
            SbQuery.Append("BEGIN ");
            SbQuery.AppendFormat("insert into {0} ", Entity.EsitoNegativo.Master.TableName);
            SbQuery.Append("(IdDoc,DataDistinta, DataCompetenzaDal, DataCompetenzaAl) ");
            SbQuery.Append("Values ");
            SbQuery.Append("(@IdDoc, @DataDistinta, @DataCompetenzaDal, @DataCompetenzaAl) ");
            SbQuery.Append("END");

            DB.ExecuteCommand(SbQuery.ToString(), ParamsList);

            foreach (MessageItem item in messageList)
            {
                // Only warnings and errors are stored as detail messages; other message types are
                // skipped.
                if (item.Type == MessageType.Warning || item.Type == MessageType.Error)
                {
                    DataParameters pars = new DataParameters();
                    pars.Add(new DataParameter("Id", DataType.Int, distintaEnasarcoEntity.IdDoc));
                    pars.Add(new DataParameter("Messaggio", DataType.String, item.Text));

                    SbQuery.Clear();
                    SbQuery.AppendFormat("insert into {0} (IdDoc, Messaggio) Values (@Id,@Messaggio)", Entity.EsitoNegativo.Slave.TableName);

                    DB.ExecuteCommand(SbQuery.ToString(), pars);
                }
            }
        }

        /// <summary>
        /// Drops the selected distinte table and still adds the dropped reference to the result
        /// data.
        /// </summary>
        void AzzeraTemporanei(ResultEntity result)
        {
            if (Entity.SelezioneDistinteEnasarco != null)
            {
                DropTempTable(Entity.SelezioneDistinteEnasarco);
                result.Data.Add(Entity.SelezioneDistinteEnasarco);
            }
        }

        /// <summary>
        /// True only when an agent selection table exists and at least one of its rows is marked
        /// IsSelected = 1.
        /// </summary>
        bool CheckAgentiSelezionati()
        {
            if (Entity.SelezioneAgenti != null)
            {
                DataDBFactory.DBCreate();
                StringBuilder SbQuery = new StringBuilder();
                SbQuery.AppendFormat("Select Count(*) from {0} where IsSelected = 1", Entity.SelezioneAgenti.TableName);

                return DataDBFactory.DBCreate().ExecuteScalar<int>(SbQuery.ToString()) > 0;
            }

            return false;
        }

        /// <summary>
        /// Checks each selected agent against saved distinte for the entity's Anno and quarter. It
        /// returns the RagioneSociale of the first agent already present, or null if none is found.
        /// </summary>
        string CheckDistinteCreateAgente()
        {
            DataDB DB = DataDBFactory.DBCreate();
            StringBuilder cmd = new StringBuilder();
            DataTable SelezioneAgenti = new DataTable();

            cmd.Clear();
            cmd.AppendFormat("SELECT * FROM {0} WHERE IsSelected = 1 ", Entity.SelezioneAgenti.TableName);
            DB.ExecuteRead(SelezioneAgenti, cmd.ToString());

            foreach (DataRow row in SelezioneAgenti.Rows)
            {
                cmd.Clear();
                DataParameters paramters = new DataParameters();
                DataTable dataTable = new DataTable();

                paramters.Add(new DataParameter("Anno", DataType.Int, Entity.Anno));
                // Entity.Periodo is bound as an Int parameter to match the Trimestre column.
                paramters.Add(new DataParameter("Trimestre", DataType.Int, Entity.Periodo));
                paramters.Add(new DataParameter("Agente", DataType.Int, row.GetField<int>("IdAnagrafica")));

                cmd.Append("SELECT T.Iddoc FROM ATTEnasarcoTeste T ");
                cmd.Append("INNER JOIN ATTEnasarcoRighe R ON T.IdDoc = R.IdDoc ");
                cmd.Append("WHERE Anno = @Anno AND Trimestre = @Trimestre ");
                // ISNULL maps a null IdAnagrafica to 0, so rows with no agent match an agent id of
                // 0.
                cmd.Append("AND ISNULL(IdAnagrafica,0) = @Agente");

                DB.ExecuteRead(dataTable, cmd.ToString(), paramters);

                if (dataTable.Rows.Count > 0)
                    return row.GetField<string>("RagioneSociale");
            }

            return null;
        }

        /// <summary>
        /// True only when the distinte table exists and at least one master row is marked
        /// IsSelected = 1.
        /// </summary>
        bool CheckDistinteSelezionate()
        {
            if (Entity.SelezioneDistinteEnasarco != null)
            {
                DataDBFactory.DBCreate();
                StringBuilder SbQuery = new StringBuilder();
                SbQuery.AppendFormat("Select Count(*) from {0} where IsSelected = 1", Entity.SelezioneDistinteEnasarco.Master.TableName);

                return DataDBFactory.DBCreate().ExecuteScalar<int>(SbQuery.ToString()) > 0;
            }

            return false;
        }

        /// <summary>
        /// Deletes master staging rows for the filter's year and quarter with IdDocumentoGenerato =
        /// 0, then removes header rows that no master row refers to any more; protected virtual, so
        /// subclasses can replace it.
        /// </summary>
        protected virtual void CancellaDistinteNonGenerate()
        {
            DataParameters parameters = Entity.GetDataParameters("Filtri");
            DataDB DB = DataDBFactory.DBCreate();
            StringBuilder SbQuery = new StringBuilder();
            SbQuery.Append("Delete _TMPDistintaEnasarcoMaster from _TMPDistintaEnasarcoMaster\r\n" +
                            "                            inner join _TMPDistintaEnasarco on _TMPDistintaEnasarco.IdDoc = _TMPDistintaEnasarcoMaster.idDoc\r\n" +
                            "                            where Anno = @Anno and Trimestre=@Trimestre and IdDocumentoGenerato = 0;");
            DB.ExecuteCommand(SbQuery.ToString(), parameters);

            SbQuery.ToString();
            // Clears _TMPDistintaEnasarco rows that have no master in _TMPDistintaEnasarcoMaster
            // after the delete above.
            SbQuery.Append("Delete _TMPDistintaEnasarco from _TMPDistintaEnasarco d" +
                            "                         \r\n" +
                            "                            where not exists (select * from _TMPDistintaEnasarcoMaster m where d.IdDoc = m.IdDoc)");
            DB.ExecuteCommand(SbQuery.ToString(), parameters);
        }
    }
}
