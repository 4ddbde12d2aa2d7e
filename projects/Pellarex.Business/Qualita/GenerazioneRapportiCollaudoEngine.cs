/*
 * Runs a multi-step wizard that creates inspection reports from selected warehouse movement lines.
 * Read loads company quality defaults into the wizard entity. ToFirstState, ToNextState and
 * ToLastState act on the current step name: they rebuild the selection temp table, check the
 * selection, or run Esito. EseguiRefresh fills the selection table through a stored procedure and
 * creates an empty details table. Esito builds, checks and, unless only a check list is wanted,
 * saves one report per selected row, and writes each outcome into the positive or negative result
 * temp tables. The helper methods add messages to the shared mResultEntity field, so the step
 * method must assign it before calling them.
 */
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;

namespace Pellarex.Qualita
{
    /// <summary>
    /// Wizard engine for report generation. Its constructor is protected, so only derived types can
    /// call it directly, and several steps are virtual hooks that derived engines can replace.
    /// </summary>
    public class GenerazioneRapportiCollaudoEngine : CategorieArticoliWizardEngine
    {

        /// <summary>
        /// Result of the step now running. Each step method replaces it on entry, and
        /// EseguiRefresh, CheckPresenzaRighe and CheckRigheSelezionate add messages and data to it
        /// rather than to a result of their own.
        /// </summary>
        protected ResultEntity mResultEntity;
        /// <summary>
        /// The base entity cast with `as`, so it is null if the wizard entity is of another type;
        /// every method here dereferences it without a check.
        /// </summary>
        protected GenerazioneRapportiCollaudoEntity Entity { get { return mEntity as GenerazioneRapportiCollaudoEntity; } }
        /// <summary>
        /// Filled by EseguiRefresh from the entity's parameters for the current state, then
        /// extended by SetParametriRefresh before it is passed to the stored procedure.
        /// </summary>
        protected DataParameters mParameters;

        protected GenerazioneRapportiCollaudoEngine(string itemName)
            : base(itemName)
        {
        }

        /// <summary>
        /// base.Read runs first so that mEntity is loaded before the Entity cast is used. The
        /// anagraphic type is then fixed to customer, and the company quality parameters are copied
        /// in as the starting values for the fields the user can edit.
        /// </summary>
        protected override AbstractWizardEntity Read()
        {
            base.Read();
            Entity.TipoAnagrafica = TipoAnagraficaClienteFornitoreLeads.Cliente;

            // These codes become the deposits, causes, class, operator and department that Esito
            // later copies into every report it generates.
            ParametriAziendaQualita parametriAzienda = AlbeTorCommon.GetParametriAziendaQualita(AlbeTor);

            Entity.CausaleScaricoDepositoQualita = parametriAzienda.CodCausaleScaricoDepQualita;
            Entity.CausaleCaricoDepositoOperativo = parametriAzienda.CodCausaleCaricoDepOperativo;
            Entity.DepositoOperativo = parametriAzienda.CodDepOperativo;
            Entity.CausaleCaricoDepositoDifettosita = parametriAzienda.CodCausaleCaricoDepDifettosita;
            Entity.DepositoRicondizionamento = parametriAzienda.CodDepRicondizionamento;
            Entity.CausaleCaricoDepositoRicondizionamento = parametriAzienda.CodCausaleCaricoDepRicondizionamento;
            Entity.DepositoDifettosita = parametriAzienda.CodDepDifettosita;
            Entity.CodClasse = parametriAzienda.ClasseRapportoCollaudo;
            Entity.Operatore = parametriAzienda.OperatoreDefaultQualita;
            Entity.CodReparto = parametriAzienda.RepartoDefaultQualita;

            return Entity;
        }

        // Logica degli stati: comandi che mi aspetto il front end lanci al variare di esito e stato: a fronte del comando il back end restituisce i risultati
        protected override ResultEntity ToFirstState()
        {
            // Entering the first step marks the search as stale, so the next advance from "Filtri"
            // rebuilds the selection table instead of reusing it.
            mResultEntity = new ResultEntity();

            Entity.DaRicalcolare = true;

            // The flag is also sent back in the result data so the front end knows a recalculation
            // is pending.
            mResultEntity.Data.Add("DaRicalcolare", Entity.DaRicalcolare);

            return mResultEntity;
        }

        protected override ResultEntity ToNextState()
        {

            mResultEntity = new ResultEntity();

            // A state not listed below falls through and returns an empty result with no messages.
            switch (Entity.CurrentState)
            {
                case "Filtri":
                    // When the flag is set, the search runs again. When it is clear, the existing
                    // selection table is reused and only checked for at least one row.
                    if (Entity.DaRicalcolare)
                    {

                        // Cleared first, so EseguiRefresh skips dropping the details table and
                        // creates a new one. The new table is returned only in the result data and
                        // is not stored back on the entity in this step.
                        Entity.DettagliMovimentazione = null;

                        // EseguiRefresh returns the same object held in mResultEntity, so this
                        // assignment keeps the result created above.
                        mResultEntity = EseguiRefresh(Entity.CurrentState, Entity);
                        mResultEntity.Data.Add("DaRicalcolare", false);
                    }
                    else
                    {
                        CheckPresenzaRighe(mResultEntity, Entity.RigheSelezioneGenerazioneRapportiCollaudo.TableName);
                    }
                    break;
                case "Selezione":

                    // Adds one message for each selected row that has no operating deposit; any
                    // such message stops the step here, before reports are built.
                    CheckRigheSelezionate(mResultEntity, Entity.RigheSelezioneGenerazioneRapportiCollaudo.TableName);
                    if (mResultEntity.HasMessages)
                        break;

                    // Check-list mode: Esito validates every report and fills the result tables
                    // but saves nothing.
                    Entity.ListaControllo = true;
                    mResultEntity = Esito();
                    break;

                case "ListaControllo":
                    // Leaving the check list turns the mode off, so this call to Esito saves the
                    // valid reports.
                    Entity.ListaControllo = false;
                    mResultEntity = Esito();
                    break;
            }

            return mResultEntity;
        }

        protected override ResultEntity ToLastState()
        {

            mResultEntity = new ResultEntity();

            // Jumping to the end from the filter or settings step only rebuilds the data. From the
            // selection or check-list step it generates and saves the reports.
            switch (Entity.CurrentState)
            {
                case "Filtri":
                case "Impostazioni":

                    Entity.DettagliMovimentazione = null;

                    // Same refresh as in ToNextState. Here the details table and the flag are then
                    // read back from the result data and stored on the entity.
                    mResultEntity = EseguiRefresh(Entity.CurrentState, Entity);
                    mResultEntity.Data.Add("DaRicalcolare", false);

                    // Read back by key from the data that EseguiRefresh and the line above added
                    // to the result.
                    Entity.DettagliMovimentazione = mResultEntity.Data.Get<TempTable>("DettagliMovimentazione");
                    Entity.DaRicalcolare = mResultEntity.Data.Get<Boolean>("DaRicalcolare");

                    break;

                case "Selezione":
                case "ListaControllo":
                    Entity.ListaControllo = false;
                    // ListaControllo is forced off, so even from the check-list step the last
                    // state saves the reports.
                    mResultEntity = Esito();
                    break;
            }
            return mResultEntity;
        }

        /// <summary>
        /// Rebuilds the search output. It reads the parameters for the given state, adds the date
        /// and range filters, drops any earlier temp tables, and recreates the selection table from
        /// the stored procedure. It then creates an empty details table and adds both tables to
        /// mResultEntity.
        /// </summary>
        protected ResultEntity EseguiRefresh(string currentState, AbstractWizardEntity entity)
        {

            mParameters = entity.GetDataParameters(currentState);
            SetParametriRefresh();

            // Dropping before recreating keeps earlier temp tables from piling up across repeated
            // searches.
            if (Entity.RigheSelezioneGenerazioneRapportiCollaudo != null)
                DropTempTable(Entity.RigheSelezioneGenerazioneRapportiCollaudo);

            if (Entity.DettagliMovimentazione != null)
                DropTempTable(Entity.DettagliMovimentazione);

            // The selection rows come from the stored procedure QLTGenerazioneRapportiCollaudo,
            // run with the parameters built above.
            Entity.RigheSelezioneGenerazioneRapportiCollaudo = CreateTempTableSP<RigaSelezioneGenerazioneRapportiCollaudo>("RigheSelezioneGenerazioneRapportiCollaudo", "QLTGenerazioneRapportiCollaudo", mParameters, null);

            // An empty search adds an info message and asks the front end to return to "Filtri".
            // The method still goes on and returns both tables.
            if (Entity.RigheSelezioneGenerazioneRapportiCollaudo.IsEmpty)
            {
                mResultEntity.MessageList.Add(new MessageItem("Non è stato trovato nessun documento per i filtri di ricerca impostati", -1, MessageType.Info));
                mResultEntity.Data.Add("CurrentState", "Filtri");

            }

            StringBuilder sqlDettagli = new StringBuilder();

            // SELECT INTO with WHERE 1=0 creates a table that has all the columns of
            // MAGMOvDettaglioMovimentazione plus the extra typed columns listed here, and holds no
            // rows.
            sqlDettagli.AppendFormat("SELECT *, " +
                                    "CAST(0 AS BIT) AS EseguiCollaudo, CAST(0 AS DECIMAL(19,8)) AS NumeroCampioni, Cast(0 AS INT) AS TipoDocumento, CAST(0 As int) As DettaglioSostituzione, CAST('' As varchar(50)) As Lotto, CAST('' As varchar(50)) As Matricola, CAST('' As varchar(50)) As CodMatricolaEsterna, CAST(0 As Int) As Anno, CAST(0 As Bit) As DettaglioFittizioDaImportazione, " +
                                         "CAST(0 As int) As TipoDocumentoCollegato, CAST(0 As Int) As IdRigaDocumentoCollegata, CAST(0 As Int) As IdDocumentoCollegato" +
                                    " INTO {0} FROM MAGMOvDettaglioMovimentazione WHERE 1=0 ",
                TempTablePlaceHolder);

            // The placeholder set in the INTO clause is passed with the SQL to CreateTempTable,
            // which names the table "DettagliMovimentazione".
            TempTable dettagliMovimentazione = CreateTempTable<RigaDettaglioMovimentazioneGenerazioneRapportoCollaudo>("DettagliMovimentazione", sqlDettagli.ToString());

            mResultEntity.Data.Add(dettagliMovimentazione);
            // The selection table is refreshed before it is added, so the result carries its
            // current content.
            Refresh(Entity.RigheSelezioneGenerazioneRapportiCollaudo);
            mResultEntity.Data.Add(Entity.RigheSelezioneGenerazioneRapportiCollaudo);

            return mResultEntity;
        }

        /// <summary>
        /// Adds the calculation date and, when they can be resolved, the article and document
        /// number ranges to mParameters.
        /// </summary>
        private void SetParametriRefresh()
        {
            mParameters.Add(new DataParameter("@DataCalcolo", DataType.Date, Entity.DataRegistrazione));

            UtilityGestionaleDataLayer lUtilityGestionaleDataLayer = CreateDataLayer<UtilityGestionaleDataLayer>("UtilityGestionaleDataLayer");

            // CodBetween is given the from and to values, the field length taken from the
            // "ArticoloDa" attribute, and the table and column to search. The parameters are added
            // only when the list is non-empty, and then items 0 and 1 are read as the lower and
            // upper bound.
            List<string> lContoBetweenArticolo = lUtilityGestionaleDataLayer.CodBetween(Entity.ArticoloDa, Entity.ArticoloA, Entity.GetStringLenFromAttribute("ArticoloDa"), true, "MAGAnagraficaArticoli", "CodArt");
            if (lContoBetweenArticolo.Count > 0)
            {
                mParameters.Add(new DataParameter("@ArticoloDa", DataType.String, lContoBetweenArticolo[0]));
                mParameters.Add(new DataParameter("@ArticoloA", DataType.String, lContoBetweenArticolo[1]));
            }

            // Same pattern for document numbers, looked up in PRDDocTeste.NumeroDocumento; when
            // the list is empty no range parameters are sent.
            List<string> lNumeroConBetweenDocumento = lUtilityGestionaleDataLayer.CodBetween(Entity.NumeroDocumentoDa, Entity.NumeroDocumentoA, Entity.GetStringLenFromAttribute("NumeroDocumentoDa"), true, "PRDDocTeste", "NumeroDocumento");
            if (lNumeroConBetweenDocumento.Count > 0)
            {
                mParameters.Add(new DataParameter("@NumeroDocumentoDa", DataType.String, lNumeroConBetweenDocumento[0]));
                mParameters.Add(new DataParameter("@NumeroDocumentoA", DataType.String, lNumeroConBetweenDocumento[1]));
            }
        }

        /// <summary>
        /// Tests whether the table has any row by reading at most one (TOP 1). When it is empty, it
        /// adds the same message and state change that EseguiRefresh uses, writing them to
        /// mResultEntity.
        /// </summary>
        protected void CheckPresenzaRighe(ResultEntity result, string tableName)
        {

            StringBuilder sql = new StringBuilder();

            // The table name is formatted straight into the SQL, so it must be a temp table name
            // produced by this engine.
            sql.AppendFormat("SELECT TOP 1 * FROM {0}", tableName);

            DataDB db = DataDBFactory.DBCreate();

            DataTable dataTable = new DataTable();

            db.ExecuteRead(dataTable, sql.ToString());

            if (dataTable.Rows.Count == 0)
            {
                mResultEntity.MessageList.Add(new MessageItem("Non è stato trovato nessun documento per i filtri di ricerca impostati", -1, MessageType.Info));
                mResultEntity.Data.Add("CurrentState", "Filtri");
            }

        }

        /// <summary>
        /// Lists the selected rows whose CodDepOperativo is null or empty. ISNULL maps null to '',
        /// so both cases match. Each such row adds a message naming its NrRiga and sets the state
        /// back to "Filtri".
        /// </summary>
        protected void CheckRigheSelezionate(ResultEntity result, string tableName)
        {

            StringBuilder sql = new StringBuilder();

            DataDB db = DataDBFactory.DBCreate();

            DataParameters dataParameters = new DataParameters();

            // Selection is compared with the TempTableColumnIsSelected.Selected value passed as
            // @TipoSelected.
            dataParameters.Add(new DataParameter("TipoSelected", DataType.Int, TempTableColumnIsSelected.Selected));

            sql.Clear();

            sql.AppendFormat("SELECT * FROM {0} ", tableName);
            sql.Append("WHERE IsSelected = @TipoSelected AND ISNULL(CodDepOperativo,'') = '' ");


            foreach (RigaSelezioneGenerazioneRapportiCollaudo riga in db.ExecuteRead<List<RigaSelezioneGenerazioneRapportiCollaudo>>(sql.ToString(), dataParameters))
            {

                mResultEntity.MessageList.Add(new MessageItem("Riga: {0} - Impostare il Deposito Operativo", -1, MessageType.Info, riga.NrRiga.ToString()));
                mResultEntity.Data.Add("CurrentState", "Filtri");

            }
        }

        /// <summary>
        /// Builds one report per selected row and sorts the outcomes into the positive and negative
        /// result tables, which are returned in a new ResultEntity. ListaControllo decides whether
        /// valid reports are only listed or also saved. Virtual, so derived engines can replace the
        /// whole generation.
        /// </summary>
        protected virtual ResultEntity Esito()
        {

            DataDB db = DataDBFactory.DBCreate();

            ResultEntity resultEntity = new ResultEntity();

            StringBuilder sql = new StringBuilder();

            TempTable esitoPositivo = Entity.EsitoPositivo;
            TempTable1N esitoNegativo = Entity.EsitoNegativo;

            // The negative table being null is taken as the sign of a first run: both result
            // tables are created. Otherwise the existing ones are emptied so that outcomes from an
            // earlier run do not mix with this one.
            if (esitoNegativo == null)
            {
                esitoPositivo = CreaTabelleEsitoPositivo();
                esitoNegativo = CreaTabelleEsitoNegativo();
            }
            else
            {
                SvuotaTabelleEsito(esitoPositivo, esitoNegativo);
            }

            sql.Clear();
            sql.Append("SELECT * ");
            sql.AppendFormat("FROM {0} ", Entity.RigheSelezioneGenerazioneRapportiCollaudo.TableName);
            // Any non-zero IsSelected value counts as selected here, unlike the equality test in
            // CheckRigheSelezionate.
            sql.Append("WHERE IsSelected <> 0 ");


            DataParameter dataParameter = new DataParameter("TipoAvanzamento", DataType.Int, TipoAvanzamento.Totale);

            List<RigaSelezioneGenerazioneRapportiCollaudo> lMovimentiSelezionati = db.ExecuteRead<List<RigaSelezioneGenerazioneRapportiCollaudo>>(sql.ToString(), dataParameter);

            // With nothing selected, only an info message is added; the result tables are still
            // refreshed and returned, empty.
            if (lMovimentiSelezionati.Count == 0)
            {
                resultEntity.MessageList.Add(new MessageItem("Non è stato selezionato alcun elemento", -1, MessageType.Info));
                // In queste caso non genero il report
            }
            else
            {

                // Rows are handled one at a time, and each gets its own report engine, entity and,
                // when saving, its own transaction.
                foreach (RigaSelezioneGenerazioneRapportiCollaudo movimentoSelezionato in lMovimentiSelezionati)
                {
                    RapportoCollaudoGenerazione lRapportoCollaudoGenerazione = new RapportoCollaudoGenerazione();

                    // Causes and deposits come from the wizard entity, except the quality and
                    // operating deposits, which come from the row itself.
                    lRapportoCollaudoGenerazione.DataRegistrazione = Entity.DataRegistrazione;
                    lRapportoCollaudoGenerazione.CodClasse = Entity.CodClasse;
                    lRapportoCollaudoGenerazione.CausaleScaricoDepositoQualita = Entity.CausaleScaricoDepositoQualita;
                    lRapportoCollaudoGenerazione.CausaleCaricoDepositoOperativo = Entity.CausaleCaricoDepositoOperativo;
                    lRapportoCollaudoGenerazione.DepositoQualita = movimentoSelezionato.Deposito;
                    lRapportoCollaudoGenerazione.DepositoOperativo = movimentoSelezionato.DepositoOperativo;
                    lRapportoCollaudoGenerazione.CausaleCaricoDepositoDifettosita = Entity.CausaleCaricoDepositoDifettosita;
                    lRapportoCollaudoGenerazione.DepositoRicondizionamento = Entity.DepositoRicondizionamento;
                    lRapportoCollaudoGenerazione.CausaleCaricoDepositoRicondizionamento = Entity.CausaleCaricoDepositoRicondizionamento;
                    lRapportoCollaudoGenerazione.DepositoDifettosita = Entity.DepositoDifettosita;
                    lRapportoCollaudoGenerazione.Riga = movimentoSelezionato;

                    // Fills the detail lines, lots or serials, that the report will cover for this
                    // movement row.
                    CompilaDettagli(lRapportoCollaudoGenerazione, movimentoSelezionato);

                    // A new engine is created for each row; ExecuteRead on it returns a fresh
                    // report entity for FillRapportoCollaudoEntity to fill.
                    RapportoCollaudoEngine rapportoCollaudoEngine = CreateEngine<RapportoCollaudoEngine>("RapportoCollaudo");
                    rapportoCollaudoEngine.LinkedEngineName = "Movimento di Magazzino";
                    RapportoCollaudoEntity rapportoCollaudoEntity = rapportoCollaudoEngine.ExecuteRead<RapportoCollaudoEntity>();

                    CreateDataLayer<RapportoCollaudoPrepare>("RapportoCollaudoPrepare").FillRapportoCollaudoEntity(rapportoCollaudoEntity, lRapportoCollaudoGenerazione);

                    // Hook for derived engines, called after the entity is filled and before it is
                    // checked, so custom values take part in validation.
                    CompilaCampiPersonalizzati(rapportoCollaudoEntity, movimentoSelezionato.IdMovMag, movimentoSelezionato.IdRiga);

                    // When warnings are not blocking, they are switched off on the report so that
                    // only errors can fail validation.
                    rapportoCollaudoEntity.WarningOff = !Entity.WarningBloccanti;

                    // The returned messages are kept so they can be written to the negative table
                    // if validation or saving fails.
                    MessageList lMessageList = rapportoCollaudoEngine.ExecuteCheckEntity();
                    if (rapportoCollaudoEntity.IsValidated)
                    {
                        // Each report is saved in its own transaction. If one fails, only that
                        // report is rolled back; reports committed for earlier rows stay saved.
                        if (!Entity.ListaControllo)
                        {
                            try
                            {
                                db.Open();
                                db.BeginTransaction();
                                rapportoCollaudoEngine.ExecuteUpdate(db);
                                db.CommitTransaction();

                                // Written only after the commit succeeds, so the positive table
                                // lists only reports that were saved.
                                RiempiTabellaEsitoPositivo(resultEntity, esitoPositivo, rapportoCollaudoEntity);
                            }
                            catch (Exception e)
                            {
                                // Rollback only when a transaction is active; for example, Open
                                // can throw before BeginTransaction is reached.
                                if (db.IsTranctionActive)
                                    db.RollbackTransaction();

                                // The exception text is added to the check messages, so the
                                // negative table shows it together with any earlier warnings.
                                MessageItem messageItem = new MessageItem("{0}", -1, MessageType.Info, e.Message.ToString());

                                lMessageList.Add(messageItem);

                                RiempiTabelleEsitoNegativo(resultEntity, esitoNegativo, rapportoCollaudoEntity, lMessageList);
                            }
                            finally
                            {
                                // Closes the connection whether the save succeeded or failed.
                                db.Close();
                            }
                        }
                        else
                        {
                            // Check-list mode: a valid report is listed as positive without being
                            // saved.
                            RiempiTabellaEsitoPositivo(resultEntity, esitoPositivo, rapportoCollaudoEntity);
                        }
                    }
                    else
                    {
                        // Invalid reports are never saved; their check messages go to the negative
                        // tables.
                        RiempiTabelleEsitoNegativo(resultEntity, esitoNegativo, rapportoCollaudoEntity, lMessageList);
                    }
                }
            }

            // Both tables are refreshed after all rows are handled, then returned to the front
            // end.
            Refresh(esitoPositivo);
            Refresh(esitoNegativo);

            resultEntity.Data.Add(esitoPositivo);
            resultEntity.Data.Add(esitoNegativo);

            return resultEntity;
        }

        /// <summary>
        /// Details are taken first from the wizard's details temp table for this movement and row.
        /// Only when that yields nothing are they loaded from the stored warehouse movements, and
        /// then the sampling rules are applied using the row's quantity, base quantity, inspection
        /// level, sampling type, sampling percentage and sample count.
        /// </summary>
        protected virtual void CompilaDettagli(RapportoCollaudoGenerazione rapportoCollaudoGenerazione, RigaSelezioneGenerazioneRapportiCollaudo movimentoSelezionato)
        {
            rapportoCollaudoGenerazione.DettagliMovimentazione.AddRange(DeterminaDettagliMovimentazioneFromTempTable(movimentoSelezionato.IdMovMag, movimentoSelezionato.IdRiga));

            if (rapportoCollaudoGenerazione.DettagliMovimentazione.Count == 0)
            {

                QualitaDataLayer lQualitaDataLayer = CreateDataLayer<QualitaDataLayer>("QualitaDataLayer");
                rapportoCollaudoGenerazione.DettagliMovimentazione.AddRange(lQualitaDataLayer.DeterminaDettagliMovimentazioneFromMovimentiMagazzino(movimentoSelezionato.IdMovMag, movimentoSelezionato.IdRiga));

                lQualitaDataLayer.ApplicaRegoleLivelloIntervento(rapportoCollaudoGenerazione.DettagliMovimentazione, movimentoSelezionato.Quantita, movimentoSelezionato.QuantitaBase, movimentoSelezionato.LivelloIspezione, movimentoSelezionato.TipoCampionamento, movimentoSelezionato.PercCampionamento, movimentoSelezionato.NumeroCampioni);

            }
        }

        /// <summary>
        /// Reads the rows of the wizard's details temp table for one movement line and resolves
        /// their lot or serial data, coordinates, variants and cause flag.
        /// </summary>
        protected virtual List<RigaDettaglioMovimentazioneBase> DeterminaDettagliMovimentazioneFromTempTable(int idMovMag, int idRiga)
        {

            StringBuilder lSql = new StringBuilder();

            DataDB lDb = DataDBFactory.DBCreate();
            DataParameters lParams = new DataParameters();

            // One company flag decides whether the attribute columns are selected and whether
            // their tables are joined. Both blocks test the same flag, so the SELECT list and the
            // joins stay in step.
            ParametriAzienda lParametriAzienda = AlbeTorCommon.GetParametriAzienda(this.AlbeTor);

            lParams.Add(new DataParameter("IdDocumento", DataType.Int, idMovMag));
            lParams.Add(new DataParameter("IdRiga", DataType.Int, idRiga));

            lSql.Append("SELECT DM.*, R.CodArt AS Articolo, AL.CodLotto Lotto, AM.CodMatricola Matricola, AM.CodMatricolaEsterna, ");
            // Lot data wins when both ids are set; when neither is above zero the value is null.
            // For example, IdLotto 5 and IdMatricola 0 gives AL.Anno; IdLotto 0 and IdMatricola 7
            // gives AM.Anno.
            lSql.Append("CASE WHEN DM.IdLotto > 0 THEN AL.Anno WHEN DM.IdMatricola > 0 THEN AM.Anno END As Anno, ");
            lSql.Append("CX.Descrizione CoordinataX, CY.Descrizione CoordinataY, CZ.Descrizione CoordinataZ, CW.Descrizione CoordinataW, ");
            lSql.Append("V1.Descrizione Variante1, V2.Descrizione Variante2, V3.Descrizione Variante3, V4.Descrizione Variante4, V5.Descrizione Variante5, ");
            lSql.Append("CASE WHEN DM.IdLotto > 0 THEN AL.Descrizione WHEN DM.IdMatricola > 0 THEN AM.Descrizione END As DescrizioneDettaglio, ");
            lSql.Append("CASE WHEN DM.IdLotto > 0 THEN AL.IdAnagrafica WHEN DM.IdMatricola > 0 THEN AM.IdAnagrafica END As IdAnagrafica, ");
            lSql.Append("CASE WHEN DM.IdLotto > 0 THEN AL.DataProduzione WHEN DM.IdMatricola > 0 THEN AM.DataProduzione END As DataProduzione, ");
            lSql.Append("CASE WHEN DM.IdLotto > 0 THEN AL.DataCarico WHEN DM.IdMatricola > 0 THEN AM.DataCarico END As DataCarico, ");
            lSql.Append("CASE WHEN DM.IdLotto > 0 THEN AL.DataScadenza WHEN DM.IdMatricola > 0 THEN AM.DataScadenza END As DataScadenza, ");
            lSql.Append("CASE WHEN DM.IdLotto > 0 THEN AL.Riferimento WHEN DM.IdMatricola > 0 THEN AM.Riferimento END As Riferimento, ");
            lSql.Append("CASE WHEN DM.IdLotto > 0 THEN AL.StatoQualita WHEN DM.IdMatricola > 0 THEN AM.StatoQualita END As StatoQualita, ");
            lSql.Append("C.FlagQtaDisponibile ");
            if (lParametriAzienda.AbilitaGestioneAttributiDettagli)
            {
                // The comma is added here because the column list above ends without one.
                lSql.Append(",");
                lSql.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttText1 WHEN DM.IdMatricola > 0 THEN ATTM.AttText1 END As AttText1, ");
                lSql.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttText2 WHEN DM.IdMatricola > 0 THEN ATTM.AttText2 END As AttText2, ");
                lSql.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttText3 WHEN DM.IdMatricola > 0 THEN ATTM.AttText3 END As AttText3, ");
                lSql.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttText4 WHEN DM.IdMatricola > 0 THEN ATTM.AttText4 END As AttText4, ");
                lSql.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttText5 WHEN DM.IdMatricola > 0 THEN ATTM.AttText5 END As AttText5, ");
                lSql.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttText6 WHEN DM.IdMatricola > 0 THEN ATTM.AttText6 END As AttText6, ");
                lSql.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttText7 WHEN DM.IdMatricola > 0 THEN ATTM.AttText7 END As AttText7, ");
                lSql.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttText8 WHEN DM.IdMatricola > 0 THEN ATTM.AttText8 END As AttText8, ");
                lSql.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttText9 WHEN DM.IdMatricola > 0 THEN ATTM.AttText9 END As AttText9, ");
                lSql.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttText10 WHEN DM.IdMatricola > 0 THEN ATTM.AttText10 END As AttText10, ");
                lSql.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttNum1 WHEN DM.IdMatricola > 0 THEN ATTM.AttNum1 END As AttNum1, ");
                lSql.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttNum2 WHEN DM.IdMatricola > 0 THEN ATTM.AttNum2 END As AttNum2, ");
                lSql.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttNum3 WHEN DM.IdMatricola > 0 THEN ATTM.AttNum3 END As AttNum3, ");
                lSql.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttNum4 WHEN DM.IdMatricola > 0 THEN ATTM.AttNum4 END As AttNum4, ");
                lSql.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttNum5 WHEN DM.IdMatricola > 0 THEN ATTM.AttNum5 END As AttNum5, ");
                lSql.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttDate1 WHEN DM.IdMatricola > 0 THEN ATTM.AttDate1 END As AttDate1, ");
                lSql.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttDate2 WHEN DM.IdMatricola > 0 THEN ATTM.AttDate2 END As AttDate2, ");
                lSql.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttDate3 WHEN DM.IdMatricola > 0 THEN ATTM.AttDate3 END As AttDate3, ");
                lSql.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttDate4 WHEN DM.IdMatricola > 0 THEN ATTM.AttDate4 END As AttDate4, ");
                lSql.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttDate5 WHEN DM.IdMatricola > 0 THEN ATTM.AttDate5 END As AttDate5, ");
                lSql.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttBool1 WHEN DM.IdMatricola > 0 THEN ATTM.AttBool1 END As AttBool1, ");
                lSql.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttBool2 WHEN DM.IdMatricola > 0 THEN ATTM.AttBool2 END As AttBool2, ");
                lSql.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttBool3 WHEN DM.IdMatricola > 0 THEN ATTM.AttBool3 END As AttBool3, ");
                lSql.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttBool4 WHEN DM.IdMatricola > 0 THEN ATTM.AttBool4 END As AttBool4, ");
                lSql.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttBool5 WHEN DM.IdMatricola > 0 THEN ATTM.AttBool5 END As AttBool5, ");
                lSql.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttBool6 WHEN DM.IdMatricola > 0 THEN ATTM.AttBool6 END As AttBool6, ");
                lSql.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttBool7 WHEN DM.IdMatricola > 0 THEN ATTM.AttBool7 END As AttBool7, ");
                lSql.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttBool8 WHEN DM.IdMatricola > 0 THEN ATTM.AttBool8 END As AttBool8, ");
                lSql.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttBool9 WHEN DM.IdMatricola > 0 THEN ATTM.AttBool9 END As AttBool9, ");
                lSql.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttBool10 WHEN DM.IdMatricola > 0 THEN ATTM.AttBool10 END As AttBool10 ");
            }
            // The inner joins keep only temp rows that match an existing movement detail row and
            // movement row; lots, serials, coordinates, variants and causes are optional.
            lSql.AppendFormat("FROM {0} DM ", Entity.DettagliMovimentazione.TableName);
            lSql.Append("INNER JOIN MAGMovDettaglioRighe DR ON DM.IdDoc = DR.IdMovMag AND DM.IdRiga = DR.IdRiga AND DM.NrDettaglio = DR.NrDettaglio ");
            lSql.Append("INNER JOIN MAGMovRighe R ON DR.IdMovMag = R.IdMovMag AND DR.IdRiga = R.IdRiga ");
            lSql.Append("LEFT OUTER JOIN MAGAnagraficaLotti AL ON DM.IdLotto = AL.IdLotto ");
            lSql.Append("LEFT OUTER JOIN MAGAnagraficaMatricole AM ON DM.IdMatricola = AM.IdMatricola ");
            lSql.Append("LEFT OUTER JOIN MAGCoordinate CX ON DM.IdCoordinataX = CX.IdCoordinata ");
            lSql.Append("LEFT OUTER JOIN MAGCoordinate CY ON DM.IdCoordinataY = CY.IdCoordinata ");
            lSql.Append("LEFT OUTER JOIN MAGCoordinate CZ ON DM.IdCoordinataZ = CZ.IdCoordinata ");
            lSql.Append("LEFT OUTER JOIN MAGCoordinate CW ON DM.IdCoordinataW = CW.IdCoordinata ");
            lSql.Append("LEFT OUTER JOIN MAGVariantiRighe V1 ON DM.IdVariante1 = V1.IdVariante ");
            lSql.Append("LEFT OUTER JOIN MAGVariantiRighe V2 ON DM.IdVariante2 = V2.IdVariante ");
            lSql.Append("LEFT OUTER JOIN MAGVariantiRighe V3 ON DM.IdVariante3 = V3.IdVariante ");
            lSql.Append("LEFT OUTER JOIN MAGVariantiRighe V4 ON DM.IdVariante4 = V4.IdVariante ");
            lSql.Append("LEFT OUTER JOIN MAGVariantiRighe V5 ON DM.IdVariante5 = V5.IdVariante ");
            lSql.Append("LEFT OUTER JOIN MAGCausaliMagazzino C ON DR.Codcausale = C.Codcausale ");
            if (lParametriAzienda.AbilitaGestioneAttributiDettagli)
            {
                lSql.Append("LEFT OUTER JOIN MAGAttributiLotto ATTL ON ATTL.IdLotto = AL.IdLotto ");
                lSql.Append("LEFT OUTER JOIN MAGAttributiMatricola ATTM ON ATTM.IdMatricola = AM.IdMatricola ");
            }
            lSql.Append("WHERE DM.IdDoc = @IdDocumento AND DM.IdRiga = @IdRiga ");
            // ISNULL puts a long run of Z in place of null, so rows lacking a value sort after
            // rows whose value is lower than that string, key by key.
            lSql.Append("ORDER BY ISNULL(R.CodArt,'ZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZ'), ISNULL(AL.CodLotto,'ZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZ'), ISNULL(AM.CodMatricola,'ZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZ'), ISNULL(AM.CodMatricolaEsterna,'ZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZ'), ");
            lSql.Append("ISNULL(V1.Descrizione,'ZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZ'), ISNULL(V2.Descrizione,'ZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZ'), ISNULL(V3.Descrizione,'ZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZ'), ISNULL(V4.Descrizione,'ZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZ'), ISNULL(V5.Descrizione,'ZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZ'),");
            lSql.Append("ISNULL(CX.Descrizione,'ZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZ'), ISNULL(CY.Descrizione,'ZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZ'), ISNULL(CZ.Descrizione,'ZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZ'), ISNULL(CW.Descrizione,'ZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZ'), ");
            lSql.Append("ISNULL(DM.Attributo,'ZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZ'), ISNULL(DM.CodCommessa,'ZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZ'), ISNULL(DM.CodSottoCommessa,'ZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZ') ");

            return lDb.ExecuteRead<List<RigaDettaglioMovimentazioneBase>>(lSql.ToString(), lParams);
        }

        /// <summary>
        /// Empty on purpose: derived engines override it to set custom fields on the report from
        /// the movement id and row id.
        /// </summary>
        protected virtual void CompilaCampiPersonalizzati(RapportoCollaudoEntity rapportoCollaudoEntity, int idMovMag, int idRiga)
        {

        }

        private TempTable CreaTabelleEsitoPositivo()
        {

            StringBuilder sqlEsitoPositivo = new StringBuilder();

            sqlEsitoPositivo.Clear();
            // WHERE 0 = 1 makes the SELECT INTO create the column layout with no rows.
            sqlEsitoPositivo.Append("SELECT CAST(0 AS Integer) AS IdRapporto, CAST('' AS VARCHAR(20)) AS NumeroRapporto, CAST('' As DateTime) As DataRapporto, CAST('' As VARCHAR(MAX)) As Articolo ");
            sqlEsitoPositivo.AppendFormat("INTO {0} WHERE 0 = 1 ", TempTablePlaceHolder);

            return CreateTempTable<RigaEsitoPositivoGenerazioneRapportoCollaudo>("EsitoPositivo", sqlEsitoPositivo.ToString(), null, true);
        }

        /// <summary>
        /// Builds the negative outcome as a master table with one row per failed report and a slave
        /// table with one row per message, linked on IdRapporto.
        /// </summary>
        private TempTable1N CreaTabelleEsitoNegativo()
        {

            StringBuilder sqlEsitoNegativoMaster = new StringBuilder();

            sqlEsitoNegativoMaster.Clear();
            sqlEsitoNegativoMaster.Append("SELECT CAST(0 AS Integer) AS IdRapporto, REPLICATE(30, '') AS Descrizione ");
            sqlEsitoNegativoMaster.AppendFormat("INTO {0} WHERE 0 = 1 ", TempTablePlaceHolder);

            StringBuilder sqlEsitoNegativoSlave = new StringBuilder();

            sqlEsitoNegativoSlave.AppendFormat("SELECT CAST(0 As Integer) AS IdRapporto, CAST(0 As Integer) AS IdErrore, REPLICATE(100, '') AS Errore, CAST(0 As Integer) AS TipoErrore ");
            sqlEsitoNegativoSlave.AppendFormat("INTO {0} WHERE 0 = 1 ", TempTablePlaceHolder);

            PropertyRelation propertyRelation = new PropertyRelation("IdRapporto", "IdRapporto", DataType.Int);

            return CreateTempTable1N<TestaEsitoNegativo, RigaEsitoNegativo>("EsitoNegativo", sqlEsitoNegativoMaster.ToString(), null, sqlEsitoNegativoSlave.ToString(), null, propertyRelation, false);
        }

        /// <summary>
        /// Adds one row for a report that was saved or passed the check. Style 103 in CONVERT reads
        /// the date as day/month/year.
        /// </summary>
        private void RiempiTabellaEsitoPositivo(ResultEntity ResultEntity, TempTable esitoPositivo, RapportoCollaudoEntity rapportoCollaudoEntity)
        {
            StringBuilder sqlAppend = new StringBuilder();
            DataParameters dataParam = new DataParameters();

            DataDB db = DataDBFactory.DBCreate();

            dataParam.Add(new DataParameter("IdRapporto", DataType.Int, rapportoCollaudoEntity.IdRapporto));
            dataParam.Add(new DataParameter("NumeroRapporto", DataType.String, rapportoCollaudoEntity.NumeroRapporto));
            dataParam.Add(new DataParameter("DataRapporto", DataType.Date, rapportoCollaudoEntity.DataRapporto));
            dataParam.Add(new DataParameter("Articolo", DataType.String, rapportoCollaudoEntity.Articolo));

            sqlAppend.Clear();
            sqlAppend.AppendFormat("INSERT INTO {0} ", esitoPositivo.TableName);
            sqlAppend.Append("(IdRapporto, NumeroRapporto, DataRapporto, Articolo) ");
            sqlAppend.Append("VALUES (@IdRapporto, @NumeroRapporto, CONVERT(DATETIME , @DataRapporto, 103), @Articolo)");

            db.ExecuteCommand(sqlAppend.ToString(), dataParam);
        }

        /// <summary>
        /// Writes a master row with a fixed description, then one slave row per message with
        /// IdErrore counting up from 1. For example, three messages give IdErrore 1, 2 and 3 under
        /// the same IdRapporto.
        /// </summary>
        private void RiempiTabelleEsitoNegativo(ResultEntity ResultEntity, TempTable1N esitoNegativo, RapportoCollaudoEntity rapportoCollaudoEntity, MessageList messageList)
        {
            StringBuilder sqlValori = new StringBuilder();
            StringBuilder sqlParametri = new StringBuilder();
            StringBuilder sqlCommandEsitoNegativoMaster = new StringBuilder();
            StringBuilder sqlCommandEsitoNegativoSlave = new StringBuilder();

            DataDB db = DataDBFactory.DBCreate();

            sqlValori.Append("IdRapporto, Descrizione ");
            sqlParametri.Append("@IdRapporto, @Descrizione ");
            sqlCommandEsitoNegativoMaster.AppendFormat("INSERT INTO {0} ({1}) VALUES ({2})", esitoNegativo.Master.TableName, sqlValori, sqlParametri);

            DataParameters dataParamerMaster = new DataParameters();
            dataParamerMaster.Add(new DataParameter("@IdRapporto", DataType.Int, rapportoCollaudoEntity.IdRapporto));
            dataParamerMaster.Add(new DataParameter("@Descrizione", DataType.String, "Errore nella generazione."));

            db.ExecuteCommand(sqlCommandEsitoNegativoMaster.ToString(), dataParamerMaster);

            sqlCommandEsitoNegativoSlave.AppendFormat("INSERT INTO {0} (IdRapporto, IdErrore, Errore, TipoErrore) VALUES (@IdRapporto, @IdErrore, @Errore, @TipoErrore)", esitoNegativo.Slave.TableName);

            int lIdErrore = 0;

            foreach (MessageItem messageItem in messageList)
            {

                dataParamerMaster = new DataParameters();
                dataParamerMaster.Add(new DataParameter("@IdRapporto", DataType.Int, rapportoCollaudoEntity.IdRapporto));
                dataParamerMaster.Add(new DataParameter("@IdErrore", DataType.Int, ++lIdErrore));
                dataParamerMaster.Add(new DataParameter("@Errore", DataType.String, messageItem.Text));
                // The message type is stored as its numeric value.
                dataParamerMaster.Add(new DataParameter("@TipoErrore", DataType.Int, Convert.ToInt16(messageItem.Type)));

                db.ExecuteCommand(sqlCommandEsitoNegativoSlave.ToString(), dataParamerMaster);

            }
        }

        /// <summary>
        /// Deletes all rows but keeps the tables, so Esito can reuse them. A null table or a blank
        /// table name is skipped; for the negative table, Master and Slave are accessed without a
        /// null check.
        /// </summary>
        private void SvuotaTabelleEsito(TempTable esitoPositivo, TempTable1N esitoNegativo)
        {
            DataDB db = DataDBFactory.DBCreate();

            StringBuilder sqlCommand = new StringBuilder();

            if (esitoPositivo != null && !string.IsNullOrWhiteSpace(esitoPositivo.TableName))
            {
                sqlCommand.Clear();
                sqlCommand.AppendFormat("DELETE FROM {0} ", esitoPositivo.TableName);

                db.ExecuteCommand(sqlCommand.ToString());
            }

            if (esitoNegativo != null)
            {
                if (!string.IsNullOrWhiteSpace(esitoNegativo.Master.TableName))
                {
                    sqlCommand.Clear();
                    sqlCommand.AppendFormat("DELETE FROM {0} ", esitoNegativo.Master.TableName);

                    db.ExecuteCommand(sqlCommand.ToString());
                }

                if (!string.IsNullOrWhiteSpace(esitoNegativo.Slave.TableName))
                {
                    sqlCommand.Clear();
                    sqlCommand.AppendFormat("DELETE FROM {0} ", esitoNegativo.Slave.TableName);

                    db.ExecuteCommand(sqlCommand.ToString());
                }
            }
        }
    }
}
