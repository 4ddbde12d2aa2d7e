/*
 * Runs a production-deposit wizard whose states are Filtri, Impostazioni, Selezione,
 * ListaControllo and Esito, and turns selected production order rows into warehouse movements.
 * EseguiRefresh loads product rows and their materials into a linked master/slave pair of
 * temporary tables under OrdiniCliente, and creates two empty detail tables with the same layout.
 * The user adjusts quantities through Action and selects rows, and CheckVersamento validates the
 * selection. Esito then reads the selected rows back, fills one movement per grouped master row
 * with CompilaRighe, CompilaDettaglioMovimentazione and CompilaDettaglioEvasione, and validates it
 * through a child MovimentiMagazzinoEngine. It either commits each movement in its own transaction
 * or, in check-list mode, only records it, writing every outcome to positive or negative temporary
 * tables. The wizard entity and the shared mResultEntity field carry state between steps, so the
 * temporary tables must exist before Esito or the checks run.
 */
using Pellarex.Analitica;
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;
using Pellarex.Magazzino;
using Pellarex.Produzione;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;

namespace Pellarex.Produzione
{
    /// <summary>
    /// Wizard engine for the production deposit. The base class drives the transitions and calls
    /// Read, CheckEntity, the four To*State methods and Action. This class answers each call by
    /// building SQL over the wizard's temporary tables and running it through fresh DataDB
    /// instances. Derived classes can change how phases are selected, how the simulation is run and
    /// how the outcome is built, because SelezionaFasiDaAvanzare, EseguiToLastStateSimulazione,
    /// Esito and CompilaCampiPersonalizzati are virtual.
    /// </summary>
    public class VersamentoLavoratoEngine : CategorieArticoliWizardEngine
    {
        /// <summary>
        /// Result being built by the current transition. ToFirstState, ToLastState and ToNextState
        /// assign a new instance before doing any work. EseguiRefresh, CheckPresenzaRighe and
        /// EseguiToLastStateSimulazione add to it or replace it without creating their own, so they
        /// must only run after one of those transitions has set it.
        /// </summary>
        protected ResultEntity mResultEntity;
        /// <summary>
        /// Query parameters for the OrdiniCliente load. EseguiRefresh fills this from the entity's
        /// values for the current state, and SetParametriRefresh then adds the date and code-range
        /// bounds. It is kept as a field so SetParametriRefresh can extend the same collection.
        /// </summary>
        protected DataParameters mParameters;

        /// <summary>
        /// Typed view of the base entity. It is null if mEntity is not a VersamentoLavoratoEntity,
        /// and nearly every method here dereferences it.
        /// </summary>
        protected VersamentoLavoratoEntity Entity => mEntity as VersamentoLavoratoEntity;

        /// <summary>
        /// Protected, so only a derived engine can build one. The item name is passed straight to
        /// the base wizard engine.
        /// </summary>
        protected VersamentoLavoratoEngine(string itemName) : base(itemName) {}
        
        /// <summary>
        /// Lets the base class read the entity first. It then sets the defaults this wizard needs:
        /// a fresh holder for edits to a master row (which Action reads), no analytic split for the
        /// causal, and customer commitments enabled. It also copies company parameters onto the
        /// entity before returning it.
        /// </summary>
        protected override AbstractWizardEntity Read()
        {
            base.Read();
            Entity.RigaMasterModificata = new ProprietaRigaMasterModificataLavorato();
            Entity.TipoRipartoCausaleAnalitica = Enum.TipoRipartoAnalitico.Nessuno;            
            Entity.ImpegniCliente = true;
            // Must run after base.Read, because it writes into the entity that base.Read has just
            // populated.
            LeggiParametri();
            return Entity;
        }

        /// <summary>
        /// Validates only on the Selezione page, and only when the operation is a change request
        /// combined with Insert or Update. Every other state and operation passes without messages.
        /// </summary>
        protected override void CheckEntity(MessageList messageList, WizardOperation operation)
        {
            switch (mEntity.CurrentState)
            {
                case "Selezione":
                    // The operation is compared against the exact OR of two flags. An operation
                    // that carries additional flags beyond those two does not match, and no check
                    // runs.
                    if (operation == (WizardOperation.RequestChange | WizardOperation.Insert) ||
                        operation == (WizardOperation.RequestChange | WizardOperation.Update)
                    )
                    {
                        CheckVersamento(messageList);
                    }
                    break;
            }
        }

        /// <summary>
        /// Returns the wizard to its first page. Coming back from Esito discards the OrdiniCliente
        /// and detail temporary tables and flags the data for recalculation. From any other state
        /// it refreshes OrdiniCliente, if it exists, so the first page shows current rows.
        /// </summary>
        protected override ResultEntity ToFirstState()
        {
            mResultEntity = new ResultEntity();

            // Only the Esito path drops tables. Each dropped table is still added to the result,
            // so the caller receives the table objects even after their database tables are gone.
            if (mEntity.CurrentState == "Esito")
            {
                if (Entity.OrdiniCliente != null)
                {
                    DropTempTable(Entity.OrdiniCliente);
                    mResultEntity.Data.Add(Entity.OrdiniCliente);
                }

                if (Entity.DettagliMovimentazioneTeste != null)
                {
                    DropTempTable(Entity.DettagliMovimentazioneTeste);
                    mResultEntity.Data.Add(Entity.DettagliMovimentazioneTeste);
                }

                if (Entity.DettagliMovimentazioneRighe != null)
                {
                    DropTempTable(Entity.DettagliMovimentazioneRighe);
                    mResultEntity.Data.Add(Entity.DettagliMovimentazioneRighe);
                }

                // Setting DaRicalcolare true makes the next ToNextState from Filtri rebuild
                // OrdiniCliente through EseguiRefresh instead of reusing the dropped tables. The
                // value is also placed in the result under the property's name.
                Entity.DaRicalcolare = true;
                mResultEntity.Data.Add(nameof(Entity.DaRicalcolare), Entity.DaRicalcolare);
            }
            else if (Entity.OrdiniCliente != null)
            {
                // No recalculation flag is set here, so leaving an earlier state keeps the
                // existing selection and quantities.
                Refresh(Entity.OrdiniCliente);
                mResultEntity.Data.Add(Entity.OrdiniCliente);
            }

            return mResultEntity;
        }

        /// <summary>
        /// Jumps straight to the outcome. From Filtri or Impostazioni it reloads the data, selects
        /// everything and runs Esito in commit mode. From Selezione or ListaControllo it commits
        /// the rows that are already selected. Any other state returns an empty result.
        /// </summary>
        protected override ResultEntity ToLastState()
        {
            mResultEntity = new ResultEntity();

            switch (Entity.CurrentState)
            {
                case "Filtri":
                case "Impostazioni":
                    // The detail tables are cleared before reloading so that no details configured
                    // for an earlier load are combined with the freshly built OrdiniCliente rows.
                    Entity.DettagliMovimentazioneTeste = null;
                    Entity.DettagliMovimentazioneRighe = null;

                    // EseguiRefresh writes into mResultEntity, which was set just above, and
                    // returns that same object. The reassignment therefore leaves the instance
                    // unchanged.
                    mResultEntity = EseguiRefresh(Entity.CurrentState, Entity);
                    // DaRicalcolare is forced to false in the result and then read back onto the
                    // entity. After a full reload there is nothing left to recalculate.
                    mResultEntity.Data.Add(nameof(Entity.DaRicalcolare), false);
                    // The new detail tables are retrieved from the result data under the names
                    // EseguiRefresh gave them. This wires them onto the entity before Esito reads
                    // their table names.
                    Entity.DettagliMovimentazioneTeste = mResultEntity.Data.Get<TempTable>(nameof(Entity.DettagliMovimentazioneTeste));
                    Entity.DettagliMovimentazioneRighe = mResultEntity.Data.Get<TempTable>(nameof(Entity.DettagliMovimentazioneRighe));
                    Entity.DaRicalcolare = mResultEntity.Data.Get<bool>(nameof(Entity.DaRicalcolare));

                    // Loading stops here when the result carries errors. An empty OrdiniCliente
                    // only adds the message built in EseguiRefresh and redirects to Filtri, so
                    // whether Esito still runs depends on that message's type.
                    if (!mResultEntity.MessageList.HasErrors)
                    {
                        // Marks every master and slave row as selected, because the shortcut path
                        // gives the user no selection page. EseguiToLastStateSimulazione then
                        // commits the movements.
                        SelezionaFasiDaAvanzare();
                        EseguiToLastStateSimulazione();
                    }

                    break;
                case "Selezione":
                case "ListaControllo":
                    // ListaControllo false puts Esito in commit mode, so reaching the last page
                    // from Selezione or ListaControllo writes the movements.
                    Entity.ListaControllo = false;
                    
                    mResultEntity = Esito();
                    break;
            }

            return mResultEntity;
        }

        /// <summary>
        /// Advances one page. Filtri either rebuilds the data or confirms that rows exist.
        /// Selezione runs Esito in check-list mode, validating without saving. ListaControllo runs
        /// Esito again in commit mode. Validation of Selezione itself happens earlier, in
        /// CheckEntity.
        /// </summary>
        protected override ResultEntity ToNextState()
        {
            mResultEntity = new ResultEntity();

            switch (Entity.CurrentState)
            {
                case "Filtri":
                    // A rebuild happens only when DaRicalcolare is set, for example after
                    // returning from Esito. Otherwise the OrdiniCliente tables from the previous
                    // load are reused as they are.
                    if (Entity.DaRicalcolare)
                    {
                        Entity.DettagliMovimentazioneTeste = null;
                        Entity.DettagliMovimentazioneRighe = null;

                        mResultEntity = EseguiRefresh(Entity.CurrentState, Entity);
                        mResultEntity.Data.Add(nameof(Entity.DaRicalcolare), false);
                    }
                    else
                    {
                        // Reuses the existing master table, so only its emptiness is checked. An
                        // empty table produces the same message and redirect to Filtri as an empty
                        // reload.
                        CheckPresenzaRighe(mResultEntity, Entity.OrdiniCliente.Master.TableName);
                    }
                    break;
                case "Selezione":
                    // With ListaControllo true, Esito validates every movement and records the
                    // valid ones as positive, but calls no ExecuteUpdate. The user gets a preview
                    // before anything is written.
                    Entity.ListaControllo = true;
                    mResultEntity = Esito();
                    break;
                case "ListaControllo":
                    // Second pass after the preview: the same selection is processed again, and
                    // this time each valid movement is saved.
                    Entity.ListaControllo = false;                    
                    mResultEntity = Esito();
                    break;
            }

            return mResultEntity;
        }

        /// <summary>
        /// Going back needs no work here: it returns an empty result and changes no tables.
        /// </summary>
        protected override ResultEntity ToPreviousState()
        {
            return new ResultEntity();
        }

        /// <summary>
        /// Handles grid events raised by the client. Only the event for a change of quantity to
        /// deposit on a master row is handled; any other action name returns an empty result. The
        /// handler rescales the linked material quantities, stores the master's uninvoiced quantity
        /// and sends back the refreshed OrdiniCliente tables.
        /// </summary>
        protected override ResultEntity Action(string actionName)
        {
            var dataDB = DataDBFactory.DBCreate();
            var parameters = new DataParameters();
            var stringBuilder = new StringBuilder();
            var resultEntity = new ResultEntity();

            if (actionName == "OnDataSlaveChanged_Master_QuantitaDaVersare")
            {
                // Both UPDATE statements below share this parameter collection. Each statement
                // uses only the parameters it names, so the extra ones are simply not referenced.
                parameters.Add(new DataParameter("@IdInterno", DataType.Int, Entity.RigaMasterModificata.IdInterno));
                parameters.Add(new DataParameter("@RapportoNewQtaOldQta", DataType.Decimal, Entity.RigaMasterModificata.RapportoNewQtaOldQta));
                parameters.Add(new DataParameter("@QtaNonFatturata", DataType.Decimal, Entity.RigaMasterModificata.QtaNonFatturata));
                // A zero ratio deselects the master row's materials, and any non-zero ratio
                // selects them. Setting a product's quantity to zero therefore also drops its
                // materials from the movement.
                parameters.Add(new DataParameter("@IsSelected", DataType.Boolean, Entity.RigaMasterModificata.RapportoNewQtaOldQta != 0));

                stringBuilder.Clear();
                stringBuilder.Append("UPDATE TS ");
                // Each material quantity is multiplied by the same ratio and cast back to
                // DECIMAL(19,8). For example, a ratio of 1.5 turns a QtaRichiesta of 4 into
                // 6.00000000, and a ratio of 0 zeroes all four quantities. Only slave rows whose
                // IdInterno matches the edited master row change.
                stringBuilder.Append("SET IsSelected = @IsSelected, QtaRichiesta = CAST((QtaRichiesta * @RapportoNewQtaOldQta) AS DECIMAL(19,8)), ");
                stringBuilder.Append("QtaRichiestaBase = CAST((QtaRichiestaBase * @RapportoNewQtaOldQta) AS DECIMAL(19,8)), ");
                stringBuilder.Append("QtaDaScaricare = CAST((QtaDaScaricare * @RapportoNewQtaOldQta) AS DECIMAL(19,8)), ");
                stringBuilder.Append("QtaDaScaricareBase = CAST((QtaDaScaricareBase * @RapportoNewQtaOldQta) AS DECIMAL(19,8)) ");                
                stringBuilder.AppendFormat("FROM {0} TS ", Entity.OrdiniCliente.Slave.TableName); 
                stringBuilder.Append("WHERE IdInterno = @IdInterno ");
                dataDB.ExecuteCommand(stringBuilder.ToString(), parameters);
                
                stringBuilder.Clear();
                stringBuilder.Append("UPDATE T ");
                stringBuilder.Append("SET QtaNonFatturata = @QtaNonFatturata ");
                // QtaNonFatturata is written as given, not scaled. The master's own quantity to
                // deposit is not touched by this action.
                stringBuilder.AppendFormat("FROM {0} T ", Entity.OrdiniCliente.Master.TableName);
                stringBuilder.Append("WHERE IdInterno = @IdInterno ");
                dataDB.ExecuteCommand(stringBuilder.ToString(), parameters);

                // The second argument is passed to the base class's Refresh, and the refreshed
                // OrdiniCliente is returned so the client grid reflects both updates.
                Refresh(Entity.OrdiniCliente, true);
                resultEntity.Data.Add(Entity.OrdiniCliente);
            }

            return resultEntity;
        }

        /// <summary>
        /// Rebuilds the wizard's working data for the given state. It loads OrdiniCliente through
        /// PRDVersamentoLavorato, creates empty head and row detail tables, and adds all three to
        /// mResultEntity. When the master table comes back empty, it adds a message and redirects
        /// to Filtri. It returns mResultEntity, so callers must have set that field first.
        /// </summary>
        protected ResultEntity EseguiRefresh(string currentState, AbstractWizardEntity entity)
        {
            // The entity supplies the base parameters for the current state. SetParametriRefresh
            // must follow, because it appends to this very collection before the load uses it.
            mParameters = entity.GetDataParameters(currentState);
            SetParametriRefresh();

            // Master and slave rows are linked on IdInterno: each product row in the master owns
            // the material rows in the slave that share its IdInterno. Action, CompilaRighe and
            // CheckVersamento all rely on that link.
            var propertyRelation = new PropertyRelation("IdInterno", "IdInterno", DataType.Int);
            Entity.OrdiniCliente =
                CreateTempTable1NSP<RigaProdottoFinitoSelezioniVersamentoLavorato, RigaMaterialeSelezioniVersamentoLavorato>(
                    "OrdiniCliente",
                    "PRDVersamentoLavorato",
                    mParameters,
                    propertyRelation, null, null);

            // The same company flag must decide the attribute columns here and in
            // CompilaDettaglioMovimentazione, so the temporary tables and the later UNION ALL
            // queries stay column-compatible.
            var parametriAziendaCommon = AlbeTorCommon.GetParametriAzienda(AlbeTor);
            var stringBuilder = new StringBuilder();

            // Builds an empty table with the layout of ATTDocDettaglioMovimentazione plus typed
            // extra columns for lot, serial, linked document and quality data. The CASTs fix each
            // column's type, because no row exists from which to infer it.
            stringBuilder.Append("SELECT DM.*, CAST(0 As int) As DettaglioSostituzione, CAST('' As varchar(50)) As Lotto, CAST('' As varchar(50)) As Matricola, CAST('' As varchar(50)) As CodMatricolaEsterna, CAST(0 As Int) As Anno, CAST(0 As Bit) As DettaglioFittizioDaImportazione, CAST(0 As int) As TipoDocumentoCollegato, CAST(0 As Int) As IdRigaDocumentoCollegata, CAST(0 As Int) As IdDocumentoCollegato, ");
            stringBuilder.Append("CAST('' As varchar(50)) As DescrizioneDettaglio, CAST(0 As Int) As IdAnagrafica, CAST(NULL As DATETIME) As DataProduzione, CAST(NULL As DATETIME) As DataCarico, CAST(NULL As DATETIME) As DataScadenza, CAST('' As varchar(100)) As Riferimento, CAST(0 As smallint) As StatoQualita ");

            if (parametriAziendaCommon.AbilitaGestioneAttributiDettagli)
            {
                // The leading comma continues the select list after StatoQualita, which ends
                // without a comma. The last attribute column also ends without one, just before
                // INTO.
                stringBuilder.Append(",");
                stringBuilder.Append("CAST('' AS varchar(max)) As AttText1, ");
                stringBuilder.Append("CAST('' AS varchar(max)) As AttText2, ");
                stringBuilder.Append("CAST('' AS varchar(max)) As AttText3, ");
                stringBuilder.Append("CAST('' AS varchar(max)) As AttText4, ");
                stringBuilder.Append("CAST('' AS varchar(max)) As AttText5, ");
                stringBuilder.Append("CAST('' AS varchar(max)) As AttText6, ");
                stringBuilder.Append("CAST('' AS varchar(max)) As AttText7, ");
                stringBuilder.Append("CAST('' AS varchar(max)) As AttText8, ");
                stringBuilder.Append("CAST('' AS varchar(max)) As AttText9, ");
                stringBuilder.Append("CAST('' AS varchar(max)) As AttText10, ");
                stringBuilder.Append("CAST(0 AS decimal(19,8)) As AttNum1, ");
                stringBuilder.Append("CAST(0 AS decimal(19,8)) As AttNum2, ");
                stringBuilder.Append("CAST(0 AS decimal(19,8)) As AttNum3, ");
                stringBuilder.Append("CAST(0 AS decimal(19,8)) As AttNum4, ");
                stringBuilder.Append("CAST(0 AS decimal(19,8)) As AttNum5, ");
                stringBuilder.Append("CAST(NULL AS datetime) As AttDate1, ");
                stringBuilder.Append("CAST(NULL AS datetime) As AttDate2, ");
                stringBuilder.Append("CAST(NULL AS datetime) As AttDate3, ");
                stringBuilder.Append("CAST(NULL AS datetime) As AttDate4, ");
                stringBuilder.Append("CAST(NULL AS datetime) As AttDate5, ");
                stringBuilder.Append("CAST(0 AS bit) As AttBool1, ");
                stringBuilder.Append("CAST(0 AS bit) As AttBool2, ");
                stringBuilder.Append("CAST(0 AS bit) As AttBool3, ");
                stringBuilder.Append("CAST(0 AS bit) As AttBool4, ");
                stringBuilder.Append("CAST(0 AS bit) As AttBool5, ");
                stringBuilder.Append("CAST(0 AS bit) As AttBool6, ");
                stringBuilder.Append("CAST(0 AS bit) As AttBool7, ");
                stringBuilder.Append("CAST(0 AS bit) As AttBool8, ");
                stringBuilder.Append("CAST(0 AS bit) As AttBool9, ");
                stringBuilder.Append("CAST(0 AS bit) As AttBool10 ");
            }

            // WHERE 1=0 makes the SELECT INTO copy only the column layout, so the new table starts
            // with no rows. Details are added to it later, on screen.
            stringBuilder.AppendFormat("INTO {0} FROM ATTDocDettaglioMovimentazione DM WHERE 1=0 ", TempTablePlaceHolder);

            // This table holds details configured on screen for product rows.
            // CompilaDettaglioMovimentazione reads it by name when it builds the product section.
            var dettaglioMovimentazioneTeste = 
                CreateTempTable<Pellarex.Common.RigaDettaglioMovimentazioneTempTable>(
                    "DettagliMovimentazioneTeste",
                    stringBuilder.ToString());

            mResultEntity.Data.Add(dettaglioMovimentazioneTeste);

            // Builds a second table with the same extra columns as the heads table. It holds
            // details configured on screen for material rows.
            stringBuilder.Clear();
            stringBuilder.Append("SELECT DM.*, CAST(0 As int) As DettaglioSostituzione, CAST('' As varchar(50)) As Lotto, CAST('' As varchar(50)) As Matricola, CAST('' As varchar(50)) As CodMatricolaEsterna, CAST(0 As Int) As Anno, CAST(0 As Bit) As DettaglioFittizioDaImportazione, CAST(0 As int) As TipoDocumentoCollegato, CAST(0 As Int) As IdRigaDocumentoCollegata, CAST(0 As Int) As IdDocumentoCollegato, ");
            stringBuilder.Append("CAST('' As varchar(50)) As DescrizioneDettaglio, CAST(0 As Int) As IdAnagrafica, CAST(NULL As DATETIME) As DataProduzione, CAST(NULL As DATETIME) As DataCarico, CAST(NULL As DATETIME) As DataScadenza, CAST('' As varchar(100)) As Riferimento, CAST(0 As smallint) As StatoQualita ");

            if (parametriAziendaCommon.AbilitaGestioneAttributiDettagli)
            {
                stringBuilder.Append(",");
                stringBuilder.Append("CAST('' AS varchar(max)) As AttText1, ");
                stringBuilder.Append("CAST('' AS varchar(max)) As AttText2, ");
                stringBuilder.Append("CAST('' AS varchar(max)) As AttText3, ");
                stringBuilder.Append("CAST('' AS varchar(max)) As AttText4, ");
                stringBuilder.Append("CAST('' AS varchar(max)) As AttText5, ");
                stringBuilder.Append("CAST('' AS varchar(max)) As AttText6, ");
                stringBuilder.Append("CAST('' AS varchar(max)) As AttText7, ");
                stringBuilder.Append("CAST('' AS varchar(max)) As AttText8, ");
                stringBuilder.Append("CAST('' AS varchar(max)) As AttText9, ");
                stringBuilder.Append("CAST('' AS varchar(max)) As AttText10, ");
                stringBuilder.Append("CAST(0 AS decimal(19,8)) As AttNum1, ");
                stringBuilder.Append("CAST(0 AS decimal(19,8)) As AttNum2, ");
                stringBuilder.Append("CAST(0 AS decimal(19,8)) As AttNum3, ");
                stringBuilder.Append("CAST(0 AS decimal(19,8)) As AttNum4, ");
                stringBuilder.Append("CAST(0 AS decimal(19,8)) As AttNum5, ");
                stringBuilder.Append("CAST(NULL AS datetime) As AttDate2, ");
                stringBuilder.Append("CAST(NULL AS datetime) As AttDate1, ");
                stringBuilder.Append("CAST(NULL AS datetime) As AttDate3, ");
                stringBuilder.Append("CAST(NULL AS datetime) As AttDate4, ");
                stringBuilder.Append("CAST(NULL AS datetime) As AttDate5, ");
                stringBuilder.Append("CAST(0 AS bit) As AttBool1, ");
                stringBuilder.Append("CAST(0 AS bit) As AttBool2, ");
                stringBuilder.Append("CAST(0 AS bit) As AttBool3, ");
                stringBuilder.Append("CAST(0 AS bit) As AttBool4, ");
                stringBuilder.Append("CAST(0 AS bit) As AttBool5, ");
                stringBuilder.Append("CAST(0 AS bit) As AttBool6, ");
                stringBuilder.Append("CAST(0 AS bit) As AttBool7, ");
                stringBuilder.Append("CAST(0 AS bit) As AttBool8, ");
                stringBuilder.Append("CAST(0 AS bit) As AttBool9, ");
                stringBuilder.Append("CAST(0 AS bit) As AttBool10 ");
            }

            stringBuilder.AppendFormat("INTO {0} FROM ATTDocDettaglioMovimentazione DM WHERE 1=0 ", TempTablePlaceHolder);

            // The rows table is read by the Materiali Ciclo and Materiali Fase queries in
            // CompilaDettaglioMovimentazione.
            var dettaglioMovimentazioneRighe = 
                CreateTempTable<Pellarex.Common.RigaDettaglioMovimentazioneTempTable>(
                    "DettagliMovimentazioneRighe", 
                    stringBuilder.ToString());

            mResultEntity.Data.Add(dettaglioMovimentazioneRighe);

            // An empty load does not abort the method. The message and the CurrentState entry are
            // added, the tables are still refreshed and returned, and the wizard is sent back to
            // Filtri.
            if (Entity.OrdiniCliente.Master.IsEmpty)
            {
                mResultEntity.MessageList.Add(new MessageItem("Non è stato trovato nessun documento per i filtri di ricerca impostati"));
                mResultEntity.Data.Add("CurrentState", "Filtri");
            }

            // Refresh runs after the detail tables have been created, so the returned
            // OrdiniCliente reflects the loaded rows.
            Refresh(Entity.OrdiniCliente);
            mResultEntity.Data.Add(Entity.OrdiniCliente);

            return mResultEntity;
        }

        /// <summary>
        /// Marks every row of both OrdiniCliente tables as selected, without filtering. Esito,
        /// CompilaRighe and the detail queries consider only rows with IsSelected not zero, so
        /// without this step the shortcut path in ToLastState would find nothing to process.
        /// </summary>
        protected virtual void SelezionaFasiDaAvanzare()
        {
            var dataDB = DataDBFactory.DBCreate();
            var stringBuilder = new StringBuilder();

            // Selezione le testate
            stringBuilder.Append("UPDATE T ");
            stringBuilder.Append("SET IsSelected = 1 ");
            stringBuilder.AppendFormat("FROM {0} T ", Entity.OrdiniCliente.Master.TableName);
            dataDB.ExecuteCommand(stringBuilder.ToString());

            // Selezione le righe
            stringBuilder.Append("UPDATE R ");
            stringBuilder.Append("SET IsSelected = 1 ");
            stringBuilder.AppendFormat("FROM {0} R ", Entity.OrdiniCliente.Slave.TableName);
            dataDB.ExecuteCommand(stringBuilder.ToString());
        }

        /// <summary>
        /// Logs a timing entry named Simulazione. If mResultEntity has no errors, it switches to
        /// commit mode and runs Esito under an Esito timing entry. Esito's result replaces
        /// mResultEntity, so the caller receives the outcome tables instead of the refresh data.
        /// </summary>
        protected virtual void EseguiToLastStateSimulazione()
        {
            Logger.StopTime(Logger.StartTime("Simulazione", mItemName));

            if (!mResultEntity.MessageList.HasErrors)
            {
                var watchId = Logger.StartTime("Esito", mItemName);
                Entity.ListaControllo = false;
                mResultEntity = Esito();
                Logger.StopTime(watchId);
            }
        }

        /// <summary>
        /// Produces the outcome of the wizard. It reads the selected master rows grouped into
        /// movements and builds a MovimentiMagazzinoEntity for each through a child engine. It
        /// validates each one and, unless in check-list mode, saves it in a separate transaction,
        /// so one failure does not undo the movements already committed. Every movement ends up as
        /// one positive row or as one negative master row with its messages. Both outcome tables
        /// are returned.
        /// </summary>
        protected virtual ResultEntity Esito()
        {
            var dataDB = DataDBFactory.DBCreate();
            var resultEntity = new ResultEntity();
            var stringBuilder = new StringBuilder();
            MovimentiMagazzinoEngine movimentoMagazzinoVersamentoLavoratoEngine;
            MovimentiMagazzinoEntity movimentoMagazzinoVersamentoLavoratoEntity;
            MovimentoMagazzinoPrepare movimentoMagazzinoVersamentoLavoratoPrepare;
            
            // Whether the outcome tables already exist is decided by EsitoNegativo alone. When it
            // is null, both tables are created from scratch. Otherwise both are emptied, so a
            // second run replaces the previous outcome instead of appending to it.
            TempTable esitoPositivo = Entity.EsitoPositivo;
            TempTable1N esitoNegativo = Entity.EsitoNegativo;
            
            if (esitoNegativo == null)
            {
                esitoPositivo = CreaTabelleEsitoPositivo();
                esitoNegativo = CreaTabelleEsitoNegativo();
            }
            else
            {
                SvuotaTabelleEsito(esitoPositivo, esitoNegativo);
            }

            #region Recupero informazioni testata

            stringBuilder.Clear();
            // Reads one row for each distinct combination of these columns among the selected
            // master rows. Each row becomes one warehouse movement, with its causal and deposit
            // taken from the product-load columns, and the scrap deposit and causal flags renamed
            // to the names MovimentoMagazzinoVersamentoLavorato expects.
            stringBuilder.Append("SELECT IdInterno, IdDoc, IdRiga, Causale = CodCausaleCaricoPF, Deposito = CodDepCaricoPF, NumeroDocumento, ValorizConsuntivo, CodCausaleAnaCom, CodCommessa, CodSottoCommessa, Prelievo = PrelievoWIP, GeneraAnaliticaComPrelVers, ");
            stringBuilder.Append("CodDepSfrido As DepositoSfrido, CodDepSfrido_GestisceUbicazioni As DepositoSfrido_GestisceUbicazioni, CodDepSfrido_NumeroCoordinate As DepositoSfrido_NumeroCoordinate, CodDepSfrido_UbicazioniFacoltative As DepositoSfrido_UbicazioniFacoltative, ");
            stringBuilder.Append("CodCausaleSfrido As CausaleSfrido, CodCausaleSfrido_FlagQtaDisponibile As CausaleSfrido_FlagQtaDisponibile, CodCausaleSfrido_MovDaDepADep As CausaleSfrido_MovDaDepADep ");
            stringBuilder.AppendFormat("FROM {0} ", Entity.OrdiniCliente.Master.TableName);
            stringBuilder.Append("WHERE IsSelected <> 0 ");
            stringBuilder.Append("GROUP BY IdInterno, IdDoc, IdRiga, CodCausaleCaricoPF, CodDepCaricoPF, NumeroDocumento, ValorizConsuntivo, CodCausaleAnaCom, CodCommessa, CodSottoCommessa, PrelievoWIP, GeneraAnaliticaComPrelVers, ");
            stringBuilder.Append("CodDepSfrido, CodDepSfrido_GestisceUbicazioni, CodDepSfrido_NumeroCoordinate, CodDepSfrido_UbicazioniFacoltative, CodCausaleSfrido, CodCausaleSfrido_FlagQtaDisponibile, CodCausaleSfrido_MovDaDepADep ");

            // If no master row is selected, the list is empty, the loop does nothing, and the
            // method returns the empty outcome tables.
            var movimentiMagazzino = dataDB.ExecuteRead<List<MovimentoMagazzinoVersamentoLavorato>>(stringBuilder.ToString());

            foreach (var movimentoMagazzino in movimentiMagazzino)
            {
                #endregion
                
                // Every movement takes the wizard's registration date instead of any date from the
                // order.
                movimentoMagazzino.DataRegistrazione = Entity.DataRegistrazione;

                // The three Compila steps fill lines, movement details and fulfilment details from
                // the temporary tables, keyed on the movement's IdInterno, IdDocumento and IdRiga.
                // They must run before FillMovimentoMagazzinoEntity copies the movement into the
                // child entity.
                CompilaRighe(movimentoMagazzino);
                CompilaDettaglioMovimentazione(movimentoMagazzino);
                CompilaDettaglioEvasione(movimentoMagazzino);

                // Only the heads detail table name is handed on. Material details have already
                // been copied into the movement by CompilaDettaglioMovimentazione.
                movimentoMagazzino.DettagliMovimentazioneTestaTableName = Entity.DettagliMovimentazioneTeste.TableName;

                // A new child engine is created for each movement, so state left by one movement's
                // check or update does not carry into the next.
                movimentoMagazzinoVersamentoLavoratoEngine =
                    CreateEngine<MovimentiMagazzinoEngine>("MovimentiMagazzino");

                #region Compilazione
               
                movimentoMagazzinoVersamentoLavoratoEngine.LinkedEngineName =
                    "Movimento di Magazzino generato dal Versamento Lavorato";


                // ExecuteRead gives the child engine its own entity, which the prepare data layer
                // then fills from the movement built above.
                movimentoMagazzinoVersamentoLavoratoEntity = 
                    movimentoMagazzinoVersamentoLavoratoEngine.ExecuteRead<MovimentiMagazzinoEntity>();

                movimentoMagazzinoVersamentoLavoratoPrepare = CreateDataLayer<MovimentoMagazzinoPrepare>("MovimentoMagazzinoPrepare");

                movimentoMagazzinoVersamentoLavoratoPrepare.FillMovimentoMagazzinoEntity(
                    movimentoMagazzino, movimentoMagazzinoVersamentoLavoratoEntity);
                
                // The hook runs after the entity is filled and before the check, so fields an
                // override sets are both validated and saved.
                CompilaCampiPersonalizzati(movimentoMagazzinoVersamentoLavoratoEntity, movimentoMagazzino.IdDocumento);

                // The flag must be set before ExecuteCheckEntity, because the check reads it. It
                // is the negation of WarningBloccanti, so WarningBloccanti true leaves warnings
                // switched on in the child.
                movimentoMagazzinoVersamentoLavoratoEntity.WarningOff = !Entity.WarningBloccanti;
                
                // The message list returned by the check is kept. A failed save appends its
                // exception message to it, and the negative outcome stores all of its entries.
                var messageList = movimentoMagazzinoVersamentoLavoratoEngine.ExecuteCheckEntity();

                if (movimentoMagazzinoVersamentoLavoratoEntity.IsValidated)
                {
                    // ListaControllo is read once per movement. It is true only on the preview
                    // pass started from Selezione, where valid movements are listed as positive
                    // but not saved.
                    if (Entity.ListaControllo == false)
                    {
                        #region Update

                        // The transaction covers only the child engine's update. The positive
                        // outcome row is inserted through its own DataDB instance after the
                        // commit.
                        try
                        {
                            dataDB.Open();
                            dataDB.BeginTransaction();

                            movimentoMagazzinoVersamentoLavoratoEngine.ExecuteUpdate(dataDB);

                            dataDB.CommitTransaction();

                            RiempiTabellaEsitoPositivo(resultEntity, esitoPositivo, movimentoMagazzinoVersamentoLavoratoEntity);
                        }
                        catch (System.Exception ex)
                        {
                            // The transaction is rolled back only when it is still active. The
                            // exception text is then appended as an Error message, and the
                            // movement goes to the negative outcome instead of stopping the loop.
                            if (dataDB.IsTranctionActive)
                            {
                                dataDB.RollbackTransaction();
                            }

                            var messageItem = new MessageItem(
                                "{0}",
                                MessageType.Error,
                                ex.Message.ToString());

                            messageList.Add(messageItem);

                            RiempiTabelleEsitoNegativo(resultEntity, esitoNegativo, movimentoMagazzinoVersamentoLavoratoEntity, messageList);
                        }
                        finally
                        {
                            // The connection is closed on every path, so the next movement opens
                            // and begins afresh.
                            dataDB.Close();
                        }

                        #endregion
                    }
                    else
                    {
                        // In preview mode a valid movement is reported as positive, using whatever
                        // identifiers the unsaved entity holds.
                        RiempiTabellaEsitoPositivo(resultEntity, esitoPositivo, movimentoMagazzinoVersamentoLavoratoEntity);
                    }
                }
                else
                {
                    // An invalid movement is neither saved nor previewed. Its check messages
                    // become the negative outcome's detail rows.
                    RiempiTabelleEsitoNegativo(resultEntity, esitoNegativo, movimentoMagazzinoVersamentoLavoratoEntity, messageList);
                }

                #endregion 
            }
            
            // Both outcome tables are refreshed after the loop, so the returned objects include
            // every row inserted for every movement.
            Refresh(esitoPositivo);
            Refresh(esitoNegativo);

            resultEntity.Data.Add(esitoPositivo);
            resultEntity.Data.Add(esitoNegativo);

            return resultEntity;
        }

        /// <summary>
        /// Copies company parameters for warehouse, bill of materials and production onto the
        /// entity. GestioneSovraProduzione is later read by CheckVersamento to allow or forbid
        /// depositing more than remains to produce.
        /// </summary>
        private void LeggiParametri()
        {
            var parametriMagazzino = AlbeTorCommon.GetParametriAziendaMagazzino(AlbeTor);
            Entity.AbilitaGestioneDateValidita = parametriMagazzino.AbilitaGestioneDateValidita;
            Entity.AbilitaFattoreConversioneVariabile = parametriMagazzino.AbilitaFattoreConversioneVariabile;
            var parametriDistintaBase = AlbeTorCommon.GetParametriAziendaDistintaBase(AlbeTor);
            Entity.GestioneRevisioni = parametriDistintaBase.GestioneRevisioni;
            var parametriProduzione = AlbeTorCommon.GetParametriAziendaProduzione(AlbeTor);
            Entity.GestioneSovraProduzione = parametriProduzione.SovraProduzione;
            Entity.ModificaQtaRigaQtaDettagli = AlbeTorCommon.GetParametriAzienda(AlbeTor).ModificaQtaRigaQtaDettagli;
        }
        
        /// <summary>
        /// Adds the calculation date and the optional code ranges to mParameters. When the lookup
        /// returns any entries, the code reads its first two as lower and upper bounds, so the
        /// lookup must return both whenever it returns any. An empty list leaves that pair of
        /// parameters out entirely.
        /// </summary>
        private void SetParametriRefresh()
        {
            // The registration date chosen in the wizard is the date the load is calculated at.
            mParameters.Add(new DataParameter("@DataCalcolo", DataType.Date, Entity.DataRegistrazione));

            var utilityGestionaleDataLayer = CreateDataLayer<UtilityGestionaleDataLayer>("UtilityGestionaleDataLayer");

            // The article range is resolved against CodArt in MAGAnagraficaArticoli. The field
            // length comes from the attribute on ArticoloDa_IC, so the same length applies to both
            // ends of the range.
            var codArticoli = utilityGestionaleDataLayer.CodBetween(Entity.ArticoloDa_IC, Entity.ArticoloA_IC, Entity.GetStringLenFromAttribute("ArticoloDa_IC"), true, "MAGAnagraficaArticoli", "CodArt");

            if (codArticoli.Count > 0)
            {
                mParameters.Add(new DataParameter("@ArticoloDa_IC", DataType.String, codArticoli[0]));
                mParameters.Add(new DataParameter("@ArticoloA_IC", DataType.String, codArticoli[1]));
            }

            // The document number range is resolved the same way, against NumeroDocumento in
            // ATTDocTeste.
            var NumeroDocumenti = utilityGestionaleDataLayer.CodBetween(Entity.NumeroDocumentoDa_IC, Entity.NumeroDocumentoA_IC, Entity.GetStringLenFromAttribute("NumeroDocumentoDa_IC"), true, "ATTDocTeste", "NumeroDocumento");

            if (NumeroDocumenti.Count > 0)
            {
                mParameters.Add(new DataParameter("@NumeroDocumentoDa_IC", DataType.String, NumeroDocumenti[0]));
                mParameters.Add(new DataParameter("@NumeroDocumentoA_IC", DataType.String, NumeroDocumenti[1]));
            }
        }

        /// <summary>
        /// Fills a movement's lines from the temporary tables. Product lines come first, from the
        /// master table, followed by material lines from the slave table. Both are restricted to
        /// selected rows of the same IdInterno with a positive quantity, so a row with zero
        /// quantity produces no line even when it is selected.
        /// </summary>
        private void CompilaRighe(MovimentoMagazzinoVersamentoLavorato movimentoMagazzinoVersamentoLavorato)
        {
            var stringBuilder = new StringBuilder();
            var dataDB = DataDBFactory.DBCreate();

            #region Produzioni

            stringBuilder.Clear();
            // Product lines are built as type 0 in their own unit, so the base unit is the same
            // unit, the conversion factor is 1, and Qta and QtaBase both equal QtaDaVersare. For
            // example, depositing 12 gives Qta 12 and QtaBase 12. ValUnit starts at 0, and the
            // valuation type comes from TipoValCostoPF.
            stringBuilder.Append("SELECT IdInterno, TipoDocumento, IdDoc As IdMovMag, IdRiga, 0 AS TipoRiga, CodArt, Descrizione, CodUnMis, CodUnMis As CodUnMisBase, ");
            stringBuilder.Append("CodDepCaricoPF As CodDep1, CodDepCaricoPF_GestisceUbicazioni As Deposito1_GestisceUbicazioni, CodDepCaricoPF_NumeroCoordinate As Deposito1_NumeroCoordinate, CodDepCaricoPF_UbicazioniFacoltative As Deposito1_UbicazioniFacoltative, ");
            stringBuilder.Append("CodCausaleCaricoPF As CodCausale1, CodCausaleCaricoPF_FlagQtaDisponibile As Causale1_FlagQtaDisponibile, CodCausaleCaricoPF_MovDaDepADep As Causale1_MovDaDepADep, ");
            stringBuilder.Append("QtaDaVersare As Qta, QtaDaVersare AS QtaBase,  QtaNonFatturata, CAST(1 AS Decimal(19,8)) As FattoreConversione, CAST(0 AS bit) As FattoreConversioneVariabile, CAST(0 AS Decimal(19,8)) As ValUnit, TipoValCostoPF AS TipoValorizzazione, ");
            // LottiAutomatici is true when either automatic lot flag, for load or for unload, is
            // non-zero. MatricoleAutomatiche is derived the same way from the automatic serial
            // flags.
            stringBuilder.Append("GestitoLotti, LottiAutomatici = CASE WHEN (LottiCaricoAutomatico <> 0 OR LottiScaricoAutomatico <> 0 ) THEN CAST(1 AS bit) ELSE CAST(0 AS bit) END, GeneraCodiceLottoPreSalvataggio, LottiCaricoAutomatico, LottiScaricoAutomatico, CodClasseNumerazioneLotti, ");
            stringBuilder.Append("GestitoMatricole, MatricoleAutomatiche = CASE WHEN (MatricoleCaricoAutomatico <> 0 OR MatricoleScaricoAutomatico <> 0 ) THEN CAST(1 AS bit) ELSE CAST(0 AS bit) END, GeneraCodiceMatricolaPreSalvataggio, MatricoleCaricoAutomatico, MatricoleScaricoAutomatico, CodClasseNumerazioneMatricole, ");
            stringBuilder.Append("GestitoVarianti, NrVarianti, CodCommessa, CodSottoCommessa ");
            stringBuilder.AppendFormat("FROM {0} ", Entity.OrdiniCliente.Master.TableName);
            // The IdInterno parameter binds the query to this movement's group of rows, so each
            // movement receives only its own product lines.
            stringBuilder.Append("WHERE IsSelected <> 0 AND IdInterno = @IdInterno AND QtaDaVersare > 0 ");

            movimentoMagazzinoVersamentoLavorato.Righe =
                dataDB.ExecuteRead<List<RigaDocumentoVersamentoLavorato>>(
                    stringBuilder.ToString(), 
                    new DataParameter("IdInterno", DataType.Int, movimentoMagazzinoVersamentoLavorato.IdInterno));

            #endregion
            #region Materiali

            stringBuilder.Clear();
            // Material lines keep their real unit, base unit and conversion factor, and they carry
            // the scrap percentage. Their quantity is QtaDaScaricare, and their deposit and causal
            // are the unload ones.
            stringBuilder.Append("SELECT IdInterno, TipoDocumento, IdDoc As IdMovMag, IdRiga, TipoRiga, CodArt, Descrizione, CodUnMis, CodUnMisBase, ");
            stringBuilder.Append("CodDepScarico As CodDep1, CodDepScarico_GestisceUbicazioni As Deposito1_GestisceUbicazioni, CodDepScarico_NumeroCoordinate As Deposito1_NumeroCoordinate, CodDepScarico_UbicazioniFacoltative As Deposito1_UbicazioniFacoltative, ");
            stringBuilder.Append("CodCausaleScarico As CodCausale1, CodCausaleScarico_FlagQtaDisponibile As Causale1_FlagQtaDisponibile, CodCausaleScarico_MovDaDepADep As Causale1_MovDaDepADep, ");
            stringBuilder.Append("QtaDaScaricare As Qta, QtaDaScaricareBase As QtaBase, FattoreConversione, FattoreConversioneVariabile, PercSfrido, ");
            stringBuilder.Append("ValUnit, TipoValCostoMP AS TipoValorizzazione, ");
            stringBuilder.Append("GestitoLotti, LottiAutomatici = CASE WHEN (LottiCaricoAutomatico <> 0 OR LottiScaricoAutomatico <> 0 ) THEN CAST(1 AS bit) ELSE CAST(0 AS bit) END, GeneraCodiceLottoPreSalvataggio, LottiCaricoAutomatico, LottiScaricoAutomatico, CodClasseNumerazioneLotti, ");
            stringBuilder.Append("GestitoMatricole, MatricoleAutomatiche = CASE WHEN (MatricoleCaricoAutomatico <> 0 OR MatricoleScaricoAutomatico <> 0 ) THEN CAST(1 AS bit) ELSE CAST(0 AS bit) END, GeneraCodiceMatricolaPreSalvataggio, MatricoleCaricoAutomatico, MatricoleScaricoAutomatico, CodClasseNumerazioneMatricole, ");
            stringBuilder.Append("GestitoVarianti, NrVarianti, CodCommessa, CodSottoCommessa ");
            stringBuilder.AppendFormat("FROM {0} ", Entity.OrdiniCliente.Slave.TableName);
            stringBuilder.Append("WHERE IsSelected <> 0 AND IdInterno = @IdInterno AND QtaDaScaricare > 0 ");

            // The lines are appended to the list set above, so it must already hold the product
            // lines. Reversing the two sections would leave the list unset when AddRange runs.
            movimentoMagazzinoVersamentoLavorato.Righe.AddRange(
                dataDB.ExecuteRead<List<RigaDocumentoVersamentoLavorato>>(
                    stringBuilder.ToString(), 
                    new DataParameter("IdInterno", DataType.Int, movimentoMagazzinoVersamentoLavorato.IdInterno)));

            #endregion
        }

        /// <summary>
        /// Collects the stock details for a movement. Product details come from ATT order details
        /// that are not yet fully produced. Material details come from ATT cycle documents (type 2)
        /// and PAS phase documents (type 15) whose fulfilment is still open. Wherever the on-screen
        /// detail tables have a name, details stored for a document row are replaced by the
        /// on-screen ones for that row, through a LEFT JOIN anti-join and a UNION ALL. Both halves
        /// of each union must produce the same columns in the same order.
        /// </summary>
        private void CompilaDettaglioMovimentazione(MovimentoMagazzinoVersamentoLavorato movimentoMagazzinoVersamentoLavorato)
        {
            var stringBuilder = new StringBuilder();
            var dataDB = DataDBFactory.DBCreate();
            var parametriAzienda = AlbeTorCommon.GetParametriAzienda(AlbeTor);

            // The parameter names carry no @ prefix, while the SQL below refers to @IdInterno,
            // @IdDoc and @IdRiga.
            var parameters = new DataParameters
            {
                new DataParameter("IdInterno", DataType.Int, movimentoMagazzinoVersamentoLavorato.IdInterno),
                new DataParameter("IdDoc", DataType.Int, movimentoMagazzinoVersamentoLavorato.IdDocumento),
                new DataParameter("IdRiga", DataType.Int, movimentoMagazzinoVersamentoLavorato.IdRiga)
            };

            #region ProdottiFiniti

            #region Teste Ordine Prodotti Finiti

            stringBuilder.Clear();
            stringBuilder.Append("SELECT DISTINCT ");
            stringBuilder.Append("Dettagli.IdInterno, Dettagli.TipoDocumento, Dettagli.IdDoc, Dettagli.IdRiga, Dettagli.NrDettaglio,  ");
            // Details are renumbered within each document, row and detail number, in the order of
            // their original movement numbers. For example, original NrDettaglioMov values 3 and 7
            // for the same detail become 1 and 2. ISNULL maps missing keys to 0, so rows with null
            // keys are numbered together.
            stringBuilder.Append("NrDettaglioMov = CAST(ROW_NUMBER() OVER(PARTITION BY ISNULL(Dettagli.IdDoc, 0), ISNULL(Dettagli.IdRiga, 0), ISNULL(Dettagli.NrDettaglio, 0) ORDER BY ISNULL(Dettagli.IdDoc, 0), ISNULL(Dettagli.IdRiga, 0), ISNULL(Dettagli.NrDettaglio, 0), ISNULL(Dettagli.NrDettaglioMov, 0)) AS INT),  ");
            stringBuilder.Append("Dettagli.QtaDettaglio, Dettagli.QtaDettaglioBase, Dettagli.QtaNonFatturata, Dettagli.QtaNonFatturataBase, Dettagli.FattoreConversione, Dettagli.IdMatricola, Dettagli.IdLotto, Dettagli.IdCoordinataX,  ");
            stringBuilder.Append("Dettagli.IdCoordinataY, Dettagli.IdCoordinataZ, Dettagli.IdCoordinataW, Dettagli.IdVariante1, Dettagli.IdVariante2, Dettagli.IdVariante3, Dettagli.IdVariante4, Dettagli.IdVariante5, Dettagli.Attributo, Dettagli.CodCommessa, Dettagli.CodSottoCommessa, Dettagli.NrDettaglioMovLink,  ");
            stringBuilder.Append("Dettagli.NrRigaDettaglioFiltrato, Dettagli.Articolo, Dettagli.Lotto, Dettagli.Matricola, Dettagli.CoordinataX, Dettagli.CoordinataY,  ");
            stringBuilder.Append("Dettagli.CoordinataZ, Dettagli.CoordinataW, Dettagli.Variante1, Dettagli.Variante2, Dettagli.Variante3, Dettagli.Variante4, Dettagli.Variante5,  ");
            stringBuilder.Append("Dettagli.DescrizioneDettaglio, Dettagli.IdAnagrafica, Dettagli.DataProduzione, Dettagli.DataCarico, Dettagli.DataScadenza, Dettagli.Riferimento, Dettagli.StatoQualita, Dettagli.FlagQtaDisponibile, Dettagli.QtaGiacenza, Dettagli.QtaGiacenzaBase,  ");
            stringBuilder.Append("Dettagli.CriterioScarico, Dettagli.DettaglioSostituzione, Dettagli.DettaglioFittizioDaImportazione, Dettagli.RigaSostituita,  ");
            stringBuilder.Append("Dettagli.TipoDocumentoCollegato, Dettagli.IdRigaDocumentoCollegata, Dettagli.IdDocumentoCollegato ");


            // The outer list repeats the attribute columns under the same company flag as the
            // inner selects, so the column count matches the derived table.
            if (parametriAzienda.AbilitaGestioneAttributiDettagli)
            {
                stringBuilder.Append(", Dettagli.AttText1, Dettagli.AttText2, Dettagli.AttText3, Dettagli.AttText4, Dettagli.AttText5, Dettagli.AttText6, Dettagli.AttText7, Dettagli.AttText8, Dettagli.AttText9, Dettagli.AttText10, ");
                stringBuilder.Append("Dettagli.AttNum1, Dettagli.AttNum2, Dettagli.AttNum3, Dettagli.AttNum4, Dettagli.AttNum5, Dettagli.AttDate1, Dettagli.AttDate2, Dettagli.AttDate3, Dettagli.AttDate4, Dettagli.AttDate5, Dettagli.AttBool1, Dettagli.AttBool2, Dettagli.AttBool3, Dettagli.AttBool4, Dettagli.AttBool5, Dettagli.AttBool6,  ");
                stringBuilder.Append("Dettagli.AttBool7, Dettagli.AttBool8, Dettagli.AttBool9, Dettagli.AttBool10 ");
            }

            stringBuilder.Append("FROM( ");

            // Stored product details are read with QtaNonFatturata and its base value forced to 0.
            // Only the on-screen branch below keeps the uninvoiced quantities it holds.
            stringBuilder.Append("SELECT DISTINCT Simulazione.IdInterno, Simulazione.TipoDocumento, DM.IdDoc, DM.IdRiga, DM.NrDettaglio, DM.NrDettaglioMov, DM.QtaDettaglio, DM.QtaDettaglioBase, CAST(0 As decimal(19,8)) As QtaNonFatturata, CAST(0 As decimal(19,8)) As QtaNonFatturataBase, DM.FattoreConversione, ");
            stringBuilder.Append("DM.IdMatricola, DM.IdLotto, DM.IdCoordinataX, DM.IdCoordinataY, DM.IdCoordinataZ, DM.IdCoordinataW, ");
            stringBuilder.Append("DM.IdVariante1, DM.IdVariante2, DM.IdVariante3, DM.IdVariante4, DM.IdVariante5, DM.Attributo, DM.CodCommessa, DM.CodSottoCommessa, ");
            stringBuilder.Append("DM.NrDettaglioMovLink, DM.NrRigaDettaglioFiltrato, ");
            stringBuilder.Append("R.CodArt AS Articolo, AL.CodLotto Lotto, AM.CodMatricola Matricola, ");
            stringBuilder.Append("CX.Descrizione CoordinataX, CY.Descrizione CoordinataY, CZ.Descrizione CoordinataZ, CW.Descrizione CoordinataW, ");
            stringBuilder.Append("V1.Descrizione Variante1, V2.Descrizione Variante2, V3.Descrizione Variante3, V4.Descrizione Variante4, V5.Descrizione Variante5, ");
            // Each lot or serial field is taken from the lot when IdLotto is positive, otherwise
            // from the serial when IdMatricola is positive, and is NULL when neither applies. A
            // detail with both IDs set takes the lot's values.
            stringBuilder.Append("CASE WHEN DM.IdLotto > 0 THEN AL.Descrizione WHEN DM.IdMatricola > 0 THEN AM.Descrizione END As DescrizioneDettaglio, ");
            stringBuilder.Append("CASE WHEN DM.IdLotto > 0 THEN AL.IdAnagrafica WHEN DM.IdMatricola > 0 THEN AM.IdAnagrafica END As IdAnagrafica, ");
            stringBuilder.Append("CASE WHEN DM.IdLotto > 0 THEN AL.DataProduzione WHEN DM.IdMatricola > 0 THEN AM.DataProduzione END As DataProduzione, ");
            stringBuilder.Append("CASE WHEN DM.IdLotto > 0 THEN AL.DataCarico WHEN DM.IdMatricola > 0 THEN AM.DataCarico END As DataCarico, ");
            stringBuilder.Append("CASE WHEN DM.IdLotto > 0 THEN AL.DataScadenza WHEN DM.IdMatricola > 0 THEN AM.DataScadenza END As DataScadenza, ");
            stringBuilder.Append("CASE WHEN DM.IdLotto > 0 THEN AL.Riferimento WHEN DM.IdMatricola > 0 THEN AM.Riferimento END As Riferimento, ");
            stringBuilder.Append("CASE WHEN DM.IdLotto > 0 THEN AL.StatoQualita WHEN DM.IdMatricola > 0 THEN AM.StatoQualita END As StatoQualita, ");
            // Stock quantities start at 0 and the unload criterion at 0 in every branch. The
            // movement engine receives these columns without a value from the document.
            stringBuilder.Append("C.FlagQtaDisponibile, QtaGiacenza = CONVERT(DECIMAL(19,8),0), QtaGiacenzaBase = CONVERT(DECIMAL(19,8),0), ");
            stringBuilder.Append("CriterioScarico = 0, ");
            stringBuilder.Append("CAST(0 As int) As DettaglioSostituzione, CAST(0 As Bit) As DettaglioFittizioDaImportazione, DM.RigaSostituita, ");
            stringBuilder.Append("CAST(0 As int) As TipoDocumentoCollegato, CAST(0 As Int) As IdRigaDocumentoCollegata, CAST(0 As Int) As IdDocumentoCollegato ");

            // Attribute values follow the same lot-before-serial rule, taken from
            // MAGAttributiLotto or MAGAttributiMatricola. Those are joined only when this flag is
            // on.
            if (parametriAzienda.AbilitaGestioneAttributiDettagli)
            {
                stringBuilder.Append(",");
                stringBuilder.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttText1 WHEN DM.IdMatricola > 0 THEN ATTM.AttText1 END As AttText1, ");
                stringBuilder.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttText2 WHEN DM.IdMatricola > 0 THEN ATTM.AttText2 END As AttText2, ");
                stringBuilder.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttText3 WHEN DM.IdMatricola > 0 THEN ATTM.AttText3 END As AttText3, ");
                stringBuilder.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttText4 WHEN DM.IdMatricola > 0 THEN ATTM.AttText4 END As AttText4, ");
                stringBuilder.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttText5 WHEN DM.IdMatricola > 0 THEN ATTM.AttText5 END As AttText5, ");
                stringBuilder.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttText6 WHEN DM.IdMatricola > 0 THEN ATTM.AttText6 END As AttText6, ");
                stringBuilder.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttText7 WHEN DM.IdMatricola > 0 THEN ATTM.AttText7 END As AttText7, ");
                stringBuilder.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttText8 WHEN DM.IdMatricola > 0 THEN ATTM.AttText8 END As AttText8, ");
                stringBuilder.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttText9 WHEN DM.IdMatricola > 0 THEN ATTM.AttText9 END As AttText9, ");
                stringBuilder.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttText10 WHEN DM.IdMatricola > 0 THEN ATTM.AttText10 END As AttText10, ");
                stringBuilder.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttNum1 WHEN DM.IdMatricola > 0 THEN ATTM.AttNum1 END As AttNum1, ");
                stringBuilder.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttNum2 WHEN DM.IdMatricola > 0 THEN ATTM.AttNum2 END As AttNum2, ");
                stringBuilder.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttNum3 WHEN DM.IdMatricola > 0 THEN ATTM.AttNum3 END As AttNum3, ");
                stringBuilder.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttNum4 WHEN DM.IdMatricola > 0 THEN ATTM.AttNum4 END As AttNum4, ");
                stringBuilder.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttNum5 WHEN DM.IdMatricola > 0 THEN ATTM.AttNum5 END As AttNum5, ");
                stringBuilder.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttDate1 WHEN DM.IdMatricola > 0 THEN ATTM.AttDate1 END As AttDate1, ");
                stringBuilder.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttDate2 WHEN DM.IdMatricola > 0 THEN ATTM.AttDate2 END As AttDate2, ");
                stringBuilder.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttDate3 WHEN DM.IdMatricola > 0 THEN ATTM.AttDate3 END As AttDate3, ");
                stringBuilder.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttDate4 WHEN DM.IdMatricola > 0 THEN ATTM.AttDate4 END As AttDate4, ");
                stringBuilder.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttDate5 WHEN DM.IdMatricola > 0 THEN ATTM.AttDate5 END As AttDate5, ");
                stringBuilder.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttBool1 WHEN DM.IdMatricola > 0 THEN ATTM.AttBool1 END As AttBool1, ");
                stringBuilder.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttBool2 WHEN DM.IdMatricola > 0 THEN ATTM.AttBool2 END As AttBool2, ");
                stringBuilder.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttBool3 WHEN DM.IdMatricola > 0 THEN ATTM.AttBool3 END As AttBool3, ");
                stringBuilder.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttBool4 WHEN DM.IdMatricola > 0 THEN ATTM.AttBool4 END As AttBool4, ");
                stringBuilder.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttBool5 WHEN DM.IdMatricola > 0 THEN ATTM.AttBool5 END As AttBool5, ");
                stringBuilder.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttBool6 WHEN DM.IdMatricola > 0 THEN ATTM.AttBool6 END As AttBool6, ");
                stringBuilder.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttBool7 WHEN DM.IdMatricola > 0 THEN ATTM.AttBool7 END As AttBool7, ");
                stringBuilder.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttBool8 WHEN DM.IdMatricola > 0 THEN ATTM.AttBool8 END As AttBool8, ");
                stringBuilder.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttBool9 WHEN DM.IdMatricola > 0 THEN ATTM.AttBool9 END As AttBool9, ");
                stringBuilder.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttBool10 WHEN DM.IdMatricola > 0 THEN ATTM.AttBool10 END As AttBool10 ");
            }

            stringBuilder.Append("FROM ATTDocDettaglioMovimentazione DM ");
            // The inner joins require a detail row, a fulfilment row, a document row and a head
            // for every stored movement detail. A movement detail missing any of them is not read.
            stringBuilder.Append("INNER JOIN ATTDocDettaglioRighe DR ON DM.IdDoc = DR.IdDoc AND DM.IdRiga = DR.IdRiga AND DM.NrDettaglio = DR.NrDettaglio ");
            stringBuilder.Append("INNER JOIN ATTDocDettaglioEvasione DE ON DM.IdDoc = DE.IdDoc AND DM.IdRiga = DE.IdRiga AND DM.NrDettaglio = DE.NrDettaglio AND DM.NrDettaglioMov = DE.NrDettaglioMov ");
            stringBuilder.Append("INNER JOIN ATTDocRighe R ON DR.IdDoc = R.IdDoc AND DR.IdRiga = R.IdRiga ");
            stringBuilder.Append("INNER JOIN ATTDocTeste T ON R.IdDoc = T.IdDoc ");
            // Joining the master temporary table restricts the details to order rows that were
            // loaded into the wizard, matching on document type, document and row.
            stringBuilder.AppendFormat("INNER JOIN {0} AS Simulazione ON T.TipoDocumento = Simulazione.TipoDocumento AND T.IdDoc = Simulazione.IdDoc AND R.IdRiga = Simulazione.IdRiga ", Entity.OrdiniCliente.Master.TableName);

            // The LEFT JOIN is added only when the heads detail table has a name. It is paired
            // with the IS NULL filter below, which drops stored details for any document row that
            // has details configured on screen.
            if (!string.IsNullOrWhiteSpace(Entity.DettagliMovimentazioneTeste.TableName))
            {
                stringBuilder.AppendFormat("LEFT JOIN {0} AS TempDettagliMovimentazione ON R.IdDoc = TempDettagliMovimentazione.IdDoc AND R.IdRiga = TempDettagliMovimentazione.IdRiga ", Entity.DettagliMovimentazioneTeste.TableName);
            }

            stringBuilder.Append("LEFT OUTER JOIN MAGAnagraficaLotti AL ON DM.IdLotto = AL.IdLotto ");
            stringBuilder.Append("LEFT OUTER JOIN MAGAnagraficaMatricole AM ON DM.IdMatricola = AM.IdMatricola ");
            stringBuilder.Append("LEFT OUTER JOIN MAGCoordinate CX ON DM.IdCoordinataX = CX.IdCoordinata ");
            stringBuilder.Append("LEFT OUTER JOIN MAGCoordinate CY ON DM.IdCoordinataY = CY.IdCoordinata ");
            stringBuilder.Append("LEFT OUTER JOIN MAGCoordinate CZ ON DM.IdCoordinataZ = CZ.IdCoordinata ");
            stringBuilder.Append("LEFT OUTER JOIN MAGCoordinate CW ON DM.IdCoordinataW = CW.IdCoordinata ");
            stringBuilder.Append("LEFT OUTER JOIN MAGVariantiRighe V1 ON DM.IdVariante1 = V1.IdVariante ");
            stringBuilder.Append("LEFT OUTER JOIN MAGVariantiRighe V2 ON DM.IdVariante2 = V2.IdVariante ");
            stringBuilder.Append("LEFT OUTER JOIN MAGVariantiRighe V3 ON DM.IdVariante3 = V3.IdVariante ");
            stringBuilder.Append("LEFT OUTER JOIN MAGVariantiRighe V4 ON DM.IdVariante4 = V4.IdVariante ");
            stringBuilder.Append("LEFT OUTER JOIN MAGVariantiRighe V5 ON DM.IdVariante5 = V5.IdVariante ");
            stringBuilder.Append("LEFT OUTER JOIN MAGCausaliMagazzino C ON DR.Codcausale = C.Codcausale ");

            if (parametriAzienda.AbilitaGestioneAttributiDettagli)
            {
                stringBuilder.Append("LEFT OUTER JOIN MAGAttributiLotto ATTL ON ATTL.IdLotto = AL.IdLotto ");
                stringBuilder.Append("LEFT OUTER JOIN MAGAttributiMatricola ATTM ON ATTM.IdMatricola = AM.IdMatricola ");
            }

            // Product details are read only for the current movement's document and row, for
            // selected rows with a positive quantity to deposit, and only when the product-load
            // causal has FlagQtaDisponibile equal to 1.
            stringBuilder.Append("WHERE Simulazione.IsSelected <> 0 AND Simulazione.IdInterno = @IdInterno AND Simulazione.IdDoc = @IdDoc AND Simulazione.IdRiga = @IdRiga AND Simulazione.QtaDaVersare > 0 AND Simulazione.CodCausaleCaricoPF_FlagQtaDisponibile = 1 ");
            // A detail is kept only while its produced quantity is below its detail quantity. For
            // example, 10 planned and 10 produced drops it, while 10 planned and 6 produced keeps
            // it.
            stringBuilder.Append("AND DE.QtaProdotta < DE.QtaDettaglio ");

            if (!string.IsNullOrWhiteSpace(Entity.DettagliMovimentazioneTeste.TableName))
            {
                // I dettagli configurati a video non sono chiusi, ma solo aggiornati di quantità
                stringBuilder.Append("AND TempDettagliMovimentazione.IdDoc is null ");

                // This second branch reads the details configured on screen from the heads table.
                // They take the place of the stored details excluded above, so a row with
                // on-screen details is represented only by those.
                stringBuilder.Append("UNION ALL ");
                stringBuilder.Append("SELECT DISTINCT Simulazione.IdInterno, Simulazione.TipoDocumento, DM.IdDoc, DM.IdRiga, DM.NrDettaglio, DM.NrDettaglioMov, DM.QtaDettaglio, DM.QtaDettaglioBase, DM.QtaNonFatturata, DM.QtaNonFatturataBase, DM.FattoreConversione, ");
                stringBuilder.Append("DM.IdMatricola, DM.IdLotto, DM.IdCoordinataX, DM.IdCoordinataY, DM.IdCoordinataZ, DM.IdCoordinataW, ");
                stringBuilder.Append("DM.IdVariante1, DM.IdVariante2, DM.IdVariante3, DM.IdVariante4, DM.IdVariante5, DM.Attributo, DM.CodCommessa, DM.CodSottoCommessa, ");
                stringBuilder.Append("DM.NrDettaglioMovLink, DM.NrRigaDettaglioFiltrato, ");
                // Lot and serial codes fall back to the text held in the on-screen detail when no
                // master record matches its IDs. Descriptive fields and dates come straight from
                // that detail.
                stringBuilder.Append("R.CodArt AS Articolo, IsNull(AL.CodLotto, DM.Lotto) As Lotto, IsNull(AM.CodMatricola, DM.Matricola) As Matricola, ");
                stringBuilder.Append("CX.Descrizione CoordinataX, CY.Descrizione CoordinataY, CZ.Descrizione CoordinataZ, CW.Descrizione CoordinataW, ");
                stringBuilder.Append("V1.Descrizione Variante1, V2.Descrizione Variante2, V3.Descrizione Variante3, V4.Descrizione Variante4, V5.Descrizione Variante5, ");
                stringBuilder.Append("DM.DescrizioneDettaglio, DM.IdAnagrafica, DM.DataProduzione, DM.DataCarico, DM.DataScadenza, DM.Riferimento, ");
                stringBuilder.Append("CASE WHEN DM.IdLotto > 0 THEN AL.StatoQualita WHEN DM.IdMatricola > 0 THEN AM.StatoQualita END As StatoQualita, ");
                stringBuilder.Append("C.FlagQtaDisponibile, QtaGiacenza = CONVERT(DECIMAL(19,8),0), QtaGiacenzaBase = CONVERT(DECIMAL(19,8),0), ");
                stringBuilder.Append("CriterioScarico = 0, ");
                stringBuilder.Append("DM.DettaglioSostituzione, DM.DettaglioFittizioDaImportazione, RigaSostituita, ");
                stringBuilder.Append("TipoDocumentoCollegato, IdRigaDocumentoCollegata, IdDocumentoCollegato ");
                
                // The on-screen detail table already holds the attribute columns, because
                // EseguiRefresh created them under the same flag. Here they are read directly, not
                // through the lot and serial joins.
                if (parametriAzienda.AbilitaGestioneAttributiDettagli)
                {
                    stringBuilder.Append(",");
                    stringBuilder.Append("DM.AttText1, ");
                    stringBuilder.Append("DM.AttText2, ");
                    stringBuilder.Append("DM.AttText3, ");
                    stringBuilder.Append("DM.AttText4, ");
                    stringBuilder.Append("DM.AttText5, ");
                    stringBuilder.Append("DM.AttText6, ");
                    stringBuilder.Append("DM.AttText7, ");
                    stringBuilder.Append("DM.AttText8, ");
                    stringBuilder.Append("DM.AttText9, ");
                    stringBuilder.Append("DM.AttText10, ");
                    stringBuilder.Append("DM.AttNum1, ");
                    stringBuilder.Append("DM.AttNum2, ");
                    stringBuilder.Append("DM.AttNum3, ");
                    stringBuilder.Append("DM.AttNum4, ");
                    stringBuilder.Append("DM.AttNum5, ");
                    stringBuilder.Append("DM.AttDate1, ");
                    stringBuilder.Append("DM.AttDate2, ");
                    stringBuilder.Append("DM.AttDate3, ");
                    stringBuilder.Append("DM.AttDate4, ");
                    stringBuilder.Append("DM.AttDate5, ");
                    stringBuilder.Append("DM.AttBool1, ");
                    stringBuilder.Append("DM.AttBool2, ");
                    stringBuilder.Append("DM.AttBool3, ");
                    stringBuilder.Append("DM.AttBool4, ");
                    stringBuilder.Append("DM.AttBool5, ");
                    stringBuilder.Append("DM.AttBool6, ");
                    stringBuilder.Append("DM.AttBool7, ");
                    stringBuilder.Append("DM.AttBool8, ");
                    stringBuilder.Append("DM.AttBool9, ");
                    stringBuilder.Append("DM.AttBool10 ");
                }

                // Unlike the first branch, this one reads from the wizard's own table, but it
                // still inner-joins the document tables. An on-screen detail whose document keys
                // do not match a stored document detail is not read.
                stringBuilder.AppendFormat("FROM {0} DM ", Entity.DettagliMovimentazioneTeste.TableName);
                stringBuilder.Append("INNER JOIN ATTDocDettaglioRighe DR ON DM.IdDoc = DR.IdDoc AND DM.IdRiga = DR.IdRiga AND DM.NrDettaglio = DR.NrDettaglio ");
                stringBuilder.Append("INNER JOIN ATTDocDettaglioEvasione DE ON DM.IdDoc = DE.IdDoc AND DM.IdRiga = DE.IdRiga AND DM.NrDettaglio = DE.NrDettaglio AND DM.NrDettaglioMov = DE.NrDettaglioMov ");
                stringBuilder.Append("INNER JOIN ATTDocRighe R ON DR.IdDoc = R.IdDoc AND DR.IdRiga = R.IdRiga ");
                stringBuilder.Append("INNER JOIN ATTDocTeste T ON R.IdDoc = T.IdDoc ");
                stringBuilder.AppendFormat("INNER JOIN {0} AS Simulazione ON T.TipoDocumento = Simulazione.TipoDocumento AND T.IdDoc = Simulazione.IdDoc AND R.IdRiga = Simulazione.IdRiga ", Entity.OrdiniCliente.Master.TableName);
                stringBuilder.Append("LEFT OUTER JOIN MAGAnagraficaLotti AL ON DM.IdLotto = AL.IdLotto ");
                stringBuilder.Append("LEFT OUTER JOIN MAGAnagraficaMatricole AM ON DM.IdMatricola = AM.IdMatricola ");
                stringBuilder.Append("LEFT OUTER JOIN MAGCoordinate CX ON DM.IdCoordinataX = CX.IdCoordinata ");
                stringBuilder.Append("LEFT OUTER JOIN MAGCoordinate CY ON DM.IdCoordinataY = CY.IdCoordinata ");
                stringBuilder.Append("LEFT OUTER JOIN MAGCoordinate CZ ON DM.IdCoordinataZ = CZ.IdCoordinata ");
                stringBuilder.Append("LEFT OUTER JOIN MAGCoordinate CW ON DM.IdCoordinataW = CW.IdCoordinata ");
                stringBuilder.Append("LEFT OUTER JOIN MAGVariantiRighe V1 ON DM.IdVariante1 = V1.IdVariante ");
                stringBuilder.Append("LEFT OUTER JOIN MAGVariantiRighe V2 ON DM.IdVariante2 = V2.IdVariante ");
                stringBuilder.Append("LEFT OUTER JOIN MAGVariantiRighe V3 ON DM.IdVariante3 = V3.IdVariante ");
                stringBuilder.Append("LEFT OUTER JOIN MAGVariantiRighe V4 ON DM.IdVariante4 = V4.IdVariante ");
                stringBuilder.Append("LEFT OUTER JOIN MAGVariantiRighe V5 ON DM.IdVariante5 = V5.IdVariante ");
                stringBuilder.Append("LEFT OUTER JOIN MAGCausaliMagazzino C ON DR.Codcausale = C.Codcausale ");

                if (parametriAzienda.AbilitaGestioneAttributiDettagli)
                {
                    stringBuilder.Append("LEFT OUTER JOIN MAGAttributiLotto ATTL ON ATTL.IdLotto = AL.IdLotto ");
                    stringBuilder.Append("LEFT OUTER JOIN MAGAttributiMatricola ATTM ON ATTM.IdMatricola = AM.IdMatricola ");
                }

                // This branch also requires document type 2, which the stored-detail branch above
                // does not require.
                stringBuilder.Append("WHERE Simulazione.IsSelected <> 0 AND Simulazione.IdInterno = @IdInterno AND Simulazione.TipoDocumento = 2 AND Simulazione.IdDoc = @IdDoc AND Simulazione.IdRiga = @IdRiga AND Simulazione.QtaDaVersare > 0 AND Simulazione.CodCausaleCaricoPF_FlagQtaDisponibile = 1 ");
            }

            // The derived table is aliased Dettagli, which is the alias the outer select list
            // reads every column from.
            stringBuilder.Append(") AS Dettagli ");

            #endregion

            // Product details are assigned first. The material sections below append to this list.
            movimentoMagazzinoVersamentoLavorato.DettagliMovimentazione =
                dataDB.ExecuteRead<List<RigaDettaglioMovimentazioneMovimentoMagazzinoVersamentoLavorato>>(stringBuilder.ToString(), parameters);

            #endregion
            #region Materiali

            #region Materiali Ciclo

            stringBuilder.Clear();
            // Cycle materials are read without DISTINCT and without renumbering, so each stored
            // movement detail yields one row with its original NrDettaglioMov.
            stringBuilder.Append("SELECT Simulazione.IdInterno, Simulazione.TipoDocumento, DM.IdDoc, DM.IdRiga, DM.NrDettaglio, DM.NrDettaglioMov, DM.QtaDettaglio, DM.QtaDettaglioBase, DM.FattoreConversione, ");
            stringBuilder.Append("DM.IdMatricola, DM.IdLotto, DM.IdCoordinataX, DM.IdCoordinataY, DM.IdCoordinataZ, DM.IdCoordinataW, ");
            stringBuilder.Append("DM.IdVariante1, DM.IdVariante2, DM.IdVariante3, DM.IdVariante4, DM.IdVariante5, DM.Attributo, DM.CodCommessa, DM.CodSottoCommessa, ");
            stringBuilder.Append("DM.NrDettaglioMovLink, DM.NrRigaDettaglioFiltrato, ");
            stringBuilder.Append("R.CodArt AS Articolo, AL.CodLotto Lotto, AM.CodMatricola Matricola, ");
            stringBuilder.Append("CX.Descrizione CoordinataX, CY.Descrizione CoordinataY, CZ.Descrizione CoordinataZ, CW.Descrizione CoordinataW, ");
            stringBuilder.Append("V1.Descrizione Variante1, V2.Descrizione Variante2, V3.Descrizione Variante3, V4.Descrizione Variante4, V5.Descrizione Variante5, ");
            stringBuilder.Append("CASE WHEN DM.IdLotto > 0 THEN AL.Descrizione WHEN DM.IdMatricola > 0 THEN AM.Descrizione END As DescrizioneDettaglio, ");
            stringBuilder.Append("CASE WHEN DM.IdLotto > 0 THEN AL.IdAnagrafica WHEN DM.IdMatricola > 0 THEN AM.IdAnagrafica END As IdAnagrafica, ");
            stringBuilder.Append("CASE WHEN DM.IdLotto > 0 THEN AL.DataProduzione WHEN DM.IdMatricola > 0 THEN AM.DataProduzione END As DataProduzione, ");
            stringBuilder.Append("CASE WHEN DM.IdLotto > 0 THEN AL.DataCarico WHEN DM.IdMatricola > 0 THEN AM.DataCarico END As DataCarico, ");
            stringBuilder.Append("CASE WHEN DM.IdLotto > 0 THEN AL.DataScadenza WHEN DM.IdMatricola > 0 THEN AM.DataScadenza END As DataScadenza, ");
            stringBuilder.Append("CASE WHEN DM.IdLotto > 0 THEN AL.Riferimento WHEN DM.IdMatricola > 0 THEN AM.Riferimento END As Riferimento, ");
            stringBuilder.Append("CASE WHEN DM.IdLotto > 0 THEN AL.StatoQualita WHEN DM.IdMatricola > 0 THEN AM.StatoQualita END As StatoQualita, ");
            stringBuilder.Append("C.FlagQtaDisponibile, QtaGiacenza = CONVERT(DECIMAL(19,8),0), QtaGiacenzaBase = CONVERT(DECIMAL(19,8),0), ");
            stringBuilder.Append("CriterioScarico = 0, DataCarico = CONVERT(Datetime,Null), DataScadenza = CONVERT(Datetime,Null), ");
            stringBuilder.Append("CAST(0 As int) As DettaglioSostituzione, CAST(0 As Bit) As DettaglioFittizioDaImportazione, DM.RigaSostituita, ");
            stringBuilder.Append("CAST(0 As int) As TipoDocumentoCollegato, CAST(0 As Int) As IdRigaDocumentoCollegata, CAST(0 As Int) As IdDocumentoCollegato ");

            if (parametriAzienda.AbilitaGestioneAttributiDettagli)
            {
                stringBuilder.Append(",");
                stringBuilder.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttText1 WHEN DM.IdMatricola > 0 THEN ATTM.AttText1 END As AttText1, ");
                stringBuilder.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttText2 WHEN DM.IdMatricola > 0 THEN ATTM.AttText2 END As AttText2, ");
                stringBuilder.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttText3 WHEN DM.IdMatricola > 0 THEN ATTM.AttText3 END As AttText3, ");
                stringBuilder.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttText4 WHEN DM.IdMatricola > 0 THEN ATTM.AttText4 END As AttText4, ");
                stringBuilder.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttText5 WHEN DM.IdMatricola > 0 THEN ATTM.AttText5 END As AttText5, ");
                stringBuilder.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttText6 WHEN DM.IdMatricola > 0 THEN ATTM.AttText6 END As AttText6, ");
                stringBuilder.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttText7 WHEN DM.IdMatricola > 0 THEN ATTM.AttText7 END As AttText7, ");
                stringBuilder.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttText8 WHEN DM.IdMatricola > 0 THEN ATTM.AttText8 END As AttText8, ");
                stringBuilder.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttText9 WHEN DM.IdMatricola > 0 THEN ATTM.AttText9 END As AttText9, ");
                stringBuilder.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttText10 WHEN DM.IdMatricola > 0 THEN ATTM.AttText10 END As AttText10, ");
                stringBuilder.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttNum1 WHEN DM.IdMatricola > 0 THEN ATTM.AttNum1 END As AttNum1, ");
                stringBuilder.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttNum2 WHEN DM.IdMatricola > 0 THEN ATTM.AttNum2 END As AttNum2, ");
                stringBuilder.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttNum3 WHEN DM.IdMatricola > 0 THEN ATTM.AttNum3 END As AttNum3, ");
                stringBuilder.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttNum4 WHEN DM.IdMatricola > 0 THEN ATTM.AttNum4 END As AttNum4, ");
                stringBuilder.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttNum5 WHEN DM.IdMatricola > 0 THEN ATTM.AttNum5 END As AttNum5, ");
                stringBuilder.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttDate1 WHEN DM.IdMatricola > 0 THEN ATTM.AttDate1 END As AttDate1, ");
                stringBuilder.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttDate2 WHEN DM.IdMatricola > 0 THEN ATTM.AttDate2 END As AttDate2, ");
                stringBuilder.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttDate3 WHEN DM.IdMatricola > 0 THEN ATTM.AttDate3 END As AttDate3, ");
                stringBuilder.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttDate4 WHEN DM.IdMatricola > 0 THEN ATTM.AttDate4 END As AttDate4, ");
                stringBuilder.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttDate5 WHEN DM.IdMatricola > 0 THEN ATTM.AttDate5 END As AttDate5, ");
                stringBuilder.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttBool1 WHEN DM.IdMatricola > 0 THEN ATTM.AttBool1 END As AttBool1, ");
                stringBuilder.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttBool2 WHEN DM.IdMatricola > 0 THEN ATTM.AttBool2 END As AttBool2, ");
                stringBuilder.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttBool3 WHEN DM.IdMatricola > 0 THEN ATTM.AttBool3 END As AttBool3, ");
                stringBuilder.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttBool4 WHEN DM.IdMatricola > 0 THEN ATTM.AttBool4 END As AttBool4, ");
                stringBuilder.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttBool5 WHEN DM.IdMatricola > 0 THEN ATTM.AttBool5 END As AttBool5, ");
                stringBuilder.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttBool6 WHEN DM.IdMatricola > 0 THEN ATTM.AttBool6 END As AttBool6, ");
                stringBuilder.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttBool7 WHEN DM.IdMatricola > 0 THEN ATTM.AttBool7 END As AttBool7, ");
                stringBuilder.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttBool8 WHEN DM.IdMatricola > 0 THEN ATTM.AttBool8 END As AttBool8, ");
                stringBuilder.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttBool9 WHEN DM.IdMatricola > 0 THEN ATTM.AttBool9 END As AttBool9, ");
                stringBuilder.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttBool10 WHEN DM.IdMatricola > 0 THEN ATTM.AttBool10 END As AttBool10 ");
            }

            stringBuilder.Append("FROM ATTDocDettaglioMovimentazione DM ");
            stringBuilder.Append("INNER JOIN ATTDocDettaglioRighe DR ON DM.IdDoc = DR.IdDoc AND DM.IdRiga = DR.IdRiga AND DM.NrDettaglio = DR.NrDettaglio ");
            stringBuilder.Append("INNER JOIN ATTDocDettaglioEvasione DE ON DM.IdDoc = DE.IdDoc AND DM.IdRiga = DE.IdRiga AND DM.NrDettaglio = DE.NrDettaglio AND DM.NrDettaglioMov = DE.NrDettaglioMov ");
            stringBuilder.Append("INNER JOIN ATTDocRighe R ON DR.IdDoc = R.IdDoc AND DR.IdRiga = R.IdRiga ");
            // The slave temporary table restricts cycle materials to the material rows loaded into
            // the wizard.
            stringBuilder.AppendFormat("INNER JOIN {0} AS Simulazione ON R.IdDoc = Simulazione.IdDoc AND R.IdRiga = Simulazione.IdRiga ", Entity.OrdiniCliente.Slave.TableName);

            if (!string.IsNullOrWhiteSpace(Entity.DettagliMovimentazioneRighe.TableName))
            {
                stringBuilder.AppendFormat("LEFT JOIN {0} AS TempDettagliMovimentazione ON R.IdDoc = TempDettagliMovimentazione.IdDoc AND R.IdRiga = TempDettagliMovimentazione.IdRiga ", Entity.DettagliMovimentazioneRighe.TableName);
            }

            stringBuilder.Append("LEFT OUTER JOIN MAGAnagraficaLotti AL ON DM.IdLotto = AL.IdLotto ");
            stringBuilder.Append("LEFT OUTER JOIN MAGAnagraficaMatricole AM ON DM.IdMatricola = AM.IdMatricola ");
            stringBuilder.Append("LEFT OUTER JOIN MAGCoordinate CX ON DM.IdCoordinataX = CX.IdCoordinata ");
            stringBuilder.Append("LEFT OUTER JOIN MAGCoordinate CY ON DM.IdCoordinataY = CY.IdCoordinata ");
            stringBuilder.Append("LEFT OUTER JOIN MAGCoordinate CZ ON DM.IdCoordinataZ = CZ.IdCoordinata ");
            stringBuilder.Append("LEFT OUTER JOIN MAGCoordinate CW ON DM.IdCoordinataW = CW.IdCoordinata ");
            stringBuilder.Append("LEFT OUTER JOIN MAGVariantiRighe V1 ON DM.IdVariante1 = V1.IdVariante ");
            stringBuilder.Append("LEFT OUTER JOIN MAGVariantiRighe V2 ON DM.IdVariante2 = V2.IdVariante ");
            stringBuilder.Append("LEFT OUTER JOIN MAGVariantiRighe V3 ON DM.IdVariante3 = V3.IdVariante ");
            stringBuilder.Append("LEFT OUTER JOIN MAGVariantiRighe V4 ON DM.IdVariante4 = V4.IdVariante ");
            stringBuilder.Append("LEFT OUTER JOIN MAGVariantiRighe V5 ON DM.IdVariante5 = V5.IdVariante ");
            stringBuilder.Append("LEFT OUTER JOIN MAGCausaliMagazzino C ON DR.Codcausale = C.Codcausale ");

            if (parametriAzienda.AbilitaGestioneAttributiDettagli)
            {
                stringBuilder.Append("LEFT OUTER JOIN MAGAttributiLotto ATTL ON ATTL.IdLotto = AL.IdLotto ");
                stringBuilder.Append("LEFT OUTER JOIN MAGAttributiMatricola ATTM ON ATTM.IdMatricola = AM.IdMatricola ");
            }

            // Cycle materials are the type 2 rows of the same document whose LinkCodArtPadre
            // equals the movement's IdRiga, that is, the materials linked to this product row.
            // Only detail number 1 is read, with a positive quantity to unload, an unload causal
            // whose flag is -1 and fulfilment not closed.
            stringBuilder.Append("WHERE Simulazione.IsSelected <> 0 AND Simulazione.IdInterno = @IdInterno AND Simulazione.TipoDocumento = 2 AND DM.IdDoc = @IdDoc AND DR.NrDettaglio = 1 AND R.LinkCodArtPadre = @IdRiga AND Simulazione.QtaDaScaricare > 0 AND Simulazione.CodCausaleScarico_FlagQtaDisponibile = -1 ");
            stringBuilder.Append("AND DE.Chiusa = 0");

            if (!string.IsNullOrWhiteSpace(Entity.DettagliMovimentazioneRighe.TableName))
            {
                // I dettagli configurati a video non sono chiusi, ma solo aggiornati di quantità
                stringBuilder.Append("AND TempDettagliMovimentazione.IdDoc is null ");

                // On-screen material details replace stored ones row by row, as they do for
                // products.
                stringBuilder.Append("UNION ALL ");
                stringBuilder.Append("SELECT Simulazione.IdInterno, Simulazione.TipoDocumento, DM.IdDoc, DM.IdRiga, DM.NrDettaglio, DM.NrDettaglioMov, DM.QtaDettaglio, DM.QtaDettaglioBase, DM.FattoreConversione, ");
                stringBuilder.Append("DM.IdMatricola, DM.IdLotto, DM.IdCoordinataX, DM.IdCoordinataY, DM.IdCoordinataZ, DM.IdCoordinataW, ");
                stringBuilder.Append("DM.IdVariante1, DM.IdVariante2, DM.IdVariante3, DM.IdVariante4, DM.IdVariante5, DM.Attributo, DM.CodCommessa, DM.CodSottoCommessa, ");
                stringBuilder.Append("DM.NrDettaglioMovLink, DM.NrRigaDettaglioFiltrato, ");
                stringBuilder.Append("R.CodArt AS Articolo, AL.CodLotto Lotto, AM.CodMatricola Matricola, ");
                stringBuilder.Append("CX.Descrizione CoordinataX, CY.Descrizione CoordinataY, CZ.Descrizione CoordinataZ, CW.Descrizione CoordinataW, ");
                stringBuilder.Append("V1.Descrizione Variante1, V2.Descrizione Variante2, V3.Descrizione Variante3, V4.Descrizione Variante4, V5.Descrizione Variante5, ");
                stringBuilder.Append("DM.DescrizioneDettaglio, DM.IdAnagrafica, DM.DataProduzione, DM.DataCarico, DM.DataScadenza, DM.Riferimento, ");
                stringBuilder.Append("CASE WHEN DM.IdLotto > 0 THEN AL.StatoQualita WHEN DM.IdMatricola > 0 THEN AM.StatoQualita END As StatoQualita, ");
                stringBuilder.Append("C.FlagQtaDisponibile, QtaGiacenza = CONVERT(DECIMAL(19,8),0), QtaGiacenzaBase = CONVERT(DECIMAL(19,8),0), ");
                stringBuilder.Append("CriterioScarico = 0, DataCarico = CONVERT(Datetime,Null), DataScadenza = CONVERT(Datetime,Null) ,");
                stringBuilder.Append("DM.DettaglioSostituzione, DM.DettaglioFittizioDaImportazione, RigaSostituita, ");
                stringBuilder.Append("TipoDocumentoCollegato, IdRigaDocumentoCollegata, IdDocumentoCollegato ");

                if (parametriAzienda.AbilitaGestioneAttributiDettagli)
                {
                    stringBuilder.Append(",");
                    stringBuilder.Append("DM.AttText1, ");
                    stringBuilder.Append("DM.AttText2, ");
                    stringBuilder.Append("DM.AttText3, ");
                    stringBuilder.Append("DM.AttText4, ");
                    stringBuilder.Append("DM.AttText5, ");
                    stringBuilder.Append("DM.AttText6, ");
                    stringBuilder.Append("DM.AttText7, ");
                    stringBuilder.Append("DM.AttText8, ");
                    stringBuilder.Append("DM.AttText9, ");
                    stringBuilder.Append("DM.AttText10, ");
                    stringBuilder.Append("DM.AttNum1, ");
                    stringBuilder.Append("DM.AttNum2, ");
                    stringBuilder.Append("DM.AttNum3, ");
                    stringBuilder.Append("DM.AttNum4, ");
                    stringBuilder.Append("DM.AttNum5, ");
                    stringBuilder.Append("DM.AttDate1, ");
                    stringBuilder.Append("DM.AttDate2, ");
                    stringBuilder.Append("DM.AttDate3, ");
                    stringBuilder.Append("DM.AttDate4, ");
                    stringBuilder.Append("DM.AttDate5, ");
                    stringBuilder.Append("DM.AttBool1, ");
                    stringBuilder.Append("DM.AttBool2, ");
                    stringBuilder.Append("DM.AttBool3, ");
                    stringBuilder.Append("DM.AttBool4, ");
                    stringBuilder.Append("DM.AttBool5, ");
                    stringBuilder.Append("DM.AttBool6, ");
                    stringBuilder.Append("DM.AttBool7, ");
                    stringBuilder.Append("DM.AttBool8, ");
                    stringBuilder.Append("DM.AttBool9, ");
                    stringBuilder.Append("DM.AttBool10 ");
                }

                stringBuilder.AppendFormat("FROM {0} DM ", Entity.DettagliMovimentazioneRighe.TableName);
                stringBuilder.Append("INNER JOIN ATTDocDettaglioRighe DR ON DM.IdDoc = DR.IdDoc AND DM.IdRiga = DR.IdRiga AND DM.NrDettaglio = DR.NrDettaglio ");
                stringBuilder.Append("INNER JOIN ATTDocRighe R ON DR.IdDoc = R.IdDoc AND DR.IdRiga = R.IdRiga ");
                // Fulfilment is LEFT-joined in this branch and tested with ISNULL(DE.Chiusa, 0) =
                // 0. On-screen details with no fulfilment row are kept, where the stored branch
                // would need one.
                stringBuilder.Append("LEFT JOIN ATTDocDettaglioEvasione DE ON DM.IdDoc = DE.IdDoc AND DM.IdRiga = DE.IdRiga AND DM.NrDettaglio = DE.NrDettaglio AND DM.NrDettaglioMov = DE.NrDettaglioMov ");
                stringBuilder.AppendFormat("INNER JOIN {0} AS Simulazione ON R.IdDoc = Simulazione.IdDoc AND R.IdRiga = Simulazione.IdRiga ", Entity.OrdiniCliente.Slave.TableName);
                stringBuilder.Append("LEFT OUTER JOIN MAGAnagraficaLotti AL ON DM.IdLotto = AL.IdLotto ");
                stringBuilder.Append("LEFT OUTER JOIN MAGAnagraficaMatricole AM ON DM.IdMatricola = AM.IdMatricola ");
                stringBuilder.Append("LEFT OUTER JOIN MAGCoordinate CX ON DM.IdCoordinataX = CX.IdCoordinata ");
                stringBuilder.Append("LEFT OUTER JOIN MAGCoordinate CY ON DM.IdCoordinataY = CY.IdCoordinata ");
                stringBuilder.Append("LEFT OUTER JOIN MAGCoordinate CZ ON DM.IdCoordinataZ = CZ.IdCoordinata ");
                stringBuilder.Append("LEFT OUTER JOIN MAGCoordinate CW ON DM.IdCoordinataW = CW.IdCoordinata ");
                stringBuilder.Append("LEFT OUTER JOIN MAGVariantiRighe V1 ON DM.IdVariante1 = V1.IdVariante ");
                stringBuilder.Append("LEFT OUTER JOIN MAGVariantiRighe V2 ON DM.IdVariante2 = V2.IdVariante ");
                stringBuilder.Append("LEFT OUTER JOIN MAGVariantiRighe V3 ON DM.IdVariante3 = V3.IdVariante ");
                stringBuilder.Append("LEFT OUTER JOIN MAGVariantiRighe V4 ON DM.IdVariante4 = V4.IdVariante ");
                stringBuilder.Append("LEFT OUTER JOIN MAGVariantiRighe V5 ON DM.IdVariante5 = V5.IdVariante ");
                stringBuilder.Append("LEFT OUTER JOIN MAGCausaliMagazzino C ON DR.Codcausale = C.Codcausale ");

                if (parametriAzienda.AbilitaGestioneAttributiDettagli)
                {
                    stringBuilder.Append("LEFT OUTER JOIN MAGAttributiLotto ATTL ON ATTL.IdLotto = AL.IdLotto ");
                    stringBuilder.Append("LEFT OUTER JOIN MAGAttributiMatricola ATTM ON ATTM.IdMatricola = AM.IdMatricola ");
                }

                stringBuilder.Append("WHERE Simulazione.IsSelected <> 0 AND Simulazione.IdInterno = @IdInterno AND Simulazione.TipoDocumento = 2 AND DM.IdDoc = @IdDoc AND R.LinkCodArtPadre = @IdRiga AND DR.NrDettaglio = 1 AND Simulazione.QtaDaScaricare > 0 AND Simulazione.CodCausaleScarico_FlagQtaDisponibile = -1 ");
                stringBuilder.Append("AND ISNULL(DE.Chiusa, 0) = 0");
            }

            // Cycle material details are appended after the product details.
            movimentoMagazzinoVersamentoLavorato.DettagliMovimentazione.AddRange(
                dataDB.ExecuteRead<List<RigaDettaglioMovimentazioneMovimentoMagazzinoVersamentoLavorato>>(stringBuilder.ToString(), parameters));

            #endregion
            #region Materiali Fase

            stringBuilder.Clear();
            // Phase materials use the same columns as cycle materials, but they are read from the
            // PAS document tables.
            stringBuilder.Append("SELECT Simulazione.IdInterno, Simulazione.TipoDocumento, DM.IdDoc, DM.IdRiga, DM.NrDettaglio, DM.NrDettaglioMov, DM.QtaDettaglio, DM.QtaDettaglioBase, DM.FattoreConversione, ");
            stringBuilder.Append("DM.IdMatricola, DM.IdLotto, DM.IdCoordinataX, DM.IdCoordinataY, DM.IdCoordinataZ, DM.IdCoordinataW, ");
            stringBuilder.Append("DM.IdVariante1, DM.IdVariante2, DM.IdVariante3, DM.IdVariante4, DM.IdVariante5, DM.Attributo, DM.CodCommessa, DM.CodSottoCommessa, ");
            stringBuilder.Append("DM.NrDettaglioMovLink, DM.NrRigaDettaglioFiltrato, ");
            stringBuilder.Append("R.CodArt AS Articolo, AL.CodLotto Lotto, AM.CodMatricola Matricola, ");
            stringBuilder.Append("CX.Descrizione CoordinataX, CY.Descrizione CoordinataY, CZ.Descrizione CoordinataZ, CW.Descrizione CoordinataW, ");
            stringBuilder.Append("V1.Descrizione Variante1, V2.Descrizione Variante2, V3.Descrizione Variante3, V4.Descrizione Variante4, V5.Descrizione Variante5, ");
            stringBuilder.Append("CASE WHEN DM.IdLotto > 0 THEN AL.Descrizione WHEN DM.IdMatricola > 0 THEN AM.Descrizione END As DescrizioneDettaglio, ");
            stringBuilder.Append("CASE WHEN DM.IdLotto > 0 THEN AL.IdAnagrafica WHEN DM.IdMatricola > 0 THEN AM.IdAnagrafica END As IdAnagrafica, ");
            stringBuilder.Append("CASE WHEN DM.IdLotto > 0 THEN AL.DataProduzione WHEN DM.IdMatricola > 0 THEN AM.DataProduzione END As DataProduzione, ");
            stringBuilder.Append("CASE WHEN DM.IdLotto > 0 THEN AL.DataCarico WHEN DM.IdMatricola > 0 THEN AM.DataCarico END As DataCarico, ");
            stringBuilder.Append("CASE WHEN DM.IdLotto > 0 THEN AL.DataScadenza WHEN DM.IdMatricola > 0 THEN AM.DataScadenza END As DataScadenza, ");
            stringBuilder.Append("CASE WHEN DM.IdLotto > 0 THEN AL.Riferimento WHEN DM.IdMatricola > 0 THEN AM.Riferimento END As Riferimento, ");
            stringBuilder.Append("CASE WHEN DM.IdLotto > 0 THEN AL.StatoQualita WHEN DM.IdMatricola > 0 THEN AM.StatoQualita END As StatoQualita, ");
            stringBuilder.Append("C.FlagQtaDisponibile, QtaGiacenza = CONVERT(DECIMAL(19,8),0), QtaGiacenzaBase = CONVERT(DECIMAL(19,8),0), ");
            stringBuilder.Append("CriterioScarico = 0, DataCarico = CONVERT(Datetime,Null), DataScadenza = CONVERT(Datetime,Null), ");
            stringBuilder.Append("CAST(0 As int) As DettaglioSostituzione, CAST(0 As Bit) As DettaglioFittizioDaImportazione, DM.RigaSostituita, ");
            stringBuilder.Append("CAST(0 As int) As TipoDocumentoCollegato, CAST(0 As Int) As IdRigaDocumentoCollegata, CAST(0 As Int) As IdDocumentoCollegato ");

            if (parametriAzienda.AbilitaGestioneAttributiDettagli)
            {
                stringBuilder.Append(",");
                stringBuilder.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttText1 WHEN DM.IdMatricola > 0 THEN ATTM.AttText1 END As AttText1, ");
                stringBuilder.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttText2 WHEN DM.IdMatricola > 0 THEN ATTM.AttText2 END As AttText2, ");
                stringBuilder.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttText3 WHEN DM.IdMatricola > 0 THEN ATTM.AttText3 END As AttText3, ");
                stringBuilder.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttText4 WHEN DM.IdMatricola > 0 THEN ATTM.AttText4 END As AttText4, ");
                stringBuilder.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttText5 WHEN DM.IdMatricola > 0 THEN ATTM.AttText5 END As AttText5, ");
                stringBuilder.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttText6 WHEN DM.IdMatricola > 0 THEN ATTM.AttText6 END As AttText6, ");
                stringBuilder.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttText7 WHEN DM.IdMatricola > 0 THEN ATTM.AttText7 END As AttText7, ");
                stringBuilder.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttText8 WHEN DM.IdMatricola > 0 THEN ATTM.AttText8 END As AttText8, ");
                stringBuilder.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttText9 WHEN DM.IdMatricola > 0 THEN ATTM.AttText9 END As AttText9, ");
                stringBuilder.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttText10 WHEN DM.IdMatricola > 0 THEN ATTM.AttText10 END As AttText10, ");
                stringBuilder.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttNum1 WHEN DM.IdMatricola > 0 THEN ATTM.AttNum1 END As AttNum1, ");
                stringBuilder.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttNum2 WHEN DM.IdMatricola > 0 THEN ATTM.AttNum2 END As AttNum2, ");
                stringBuilder.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttNum3 WHEN DM.IdMatricola > 0 THEN ATTM.AttNum3 END As AttNum3, ");
                stringBuilder.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttNum4 WHEN DM.IdMatricola > 0 THEN ATTM.AttNum4 END As AttNum4, ");
                stringBuilder.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttNum5 WHEN DM.IdMatricola > 0 THEN ATTM.AttNum5 END As AttNum5, ");
                stringBuilder.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttDate1 WHEN DM.IdMatricola > 0 THEN ATTM.AttDate1 END As AttDate1, ");
                stringBuilder.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttDate2 WHEN DM.IdMatricola > 0 THEN ATTM.AttDate2 END As AttDate2, ");
                stringBuilder.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttDate3 WHEN DM.IdMatricola > 0 THEN ATTM.AttDate3 END As AttDate3, ");
                stringBuilder.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttDate4 WHEN DM.IdMatricola > 0 THEN ATTM.AttDate4 END As AttDate4, ");
                stringBuilder.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttDate5 WHEN DM.IdMatricola > 0 THEN ATTM.AttDate5 END As AttDate5, ");
                stringBuilder.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttBool1 WHEN DM.IdMatricola > 0 THEN ATTM.AttBool1 END As AttBool1, ");
                stringBuilder.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttBool2 WHEN DM.IdMatricola > 0 THEN ATTM.AttBool2 END As AttBool2, ");
                stringBuilder.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttBool3 WHEN DM.IdMatricola > 0 THEN ATTM.AttBool3 END As AttBool3, ");
                stringBuilder.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttBool4 WHEN DM.IdMatricola > 0 THEN ATTM.AttBool4 END As AttBool4, ");
                stringBuilder.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttBool5 WHEN DM.IdMatricola > 0 THEN ATTM.AttBool5 END As AttBool5, ");
                stringBuilder.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttBool6 WHEN DM.IdMatricola > 0 THEN ATTM.AttBool6 END As AttBool6, ");
                stringBuilder.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttBool7 WHEN DM.IdMatricola > 0 THEN ATTM.AttBool7 END As AttBool7, ");
                stringBuilder.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttBool8 WHEN DM.IdMatricola > 0 THEN ATTM.AttBool8 END As AttBool8, ");
                stringBuilder.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttBool9 WHEN DM.IdMatricola > 0 THEN ATTM.AttBool9 END As AttBool9, ");
                stringBuilder.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttBool10 WHEN DM.IdMatricola > 0 THEN ATTM.AttBool10 END As AttBool10 ");
            }

            // Phase details come from PAS movement, detail, fulfilment and row tables instead of
            // the ATT ones. The same lot, serial, coordinate and variant lookups apply.
            stringBuilder.Append("FROM PASDocDettaglioMovimentazione DM ");
            stringBuilder.Append("INNER JOIN PASDocDettaglioRighe DR ON DM.IdDoc = DR.IdDoc AND DM.IdRiga = DR.IdRiga AND DM.NrDettaglio = DR.NrDettaglio ");
            stringBuilder.Append("INNER JOIN PASDocDettaglioEvasione DE ON DM.IdDoc = DE.IdDoc AND DM.IdRiga = DE.IdRiga AND DM.NrDettaglio = DE.NrDettaglio AND DM.NrDettaglioMov = DE.NrDettaglioMov ");
            stringBuilder.Append("INNER JOIN PASDocRighe R ON DR.IdDoc = R.IdDoc AND DR.IdRiga = R.IdRiga ");
            stringBuilder.AppendFormat("INNER JOIN {0} AS Simulazione ON R.IdDoc = Simulazione.IdDoc AND R.IdRiga = Simulazione.IdRiga ", Entity.OrdiniCliente.Slave.TableName);

            if (!string.IsNullOrWhiteSpace(Entity.DettagliMovimentazioneRighe.TableName))
            {
                stringBuilder.AppendFormat("LEFT JOIN {0} AS TempDettagliMovimentazione ON R.IdDoc = TempDettagliMovimentazione.IdDoc AND R.IdRiga = TempDettagliMovimentazione.IdRiga ", Entity.DettagliMovimentazioneRighe.TableName);
            }

            stringBuilder.Append("LEFT OUTER JOIN MAGAnagraficaLotti AL ON DM.IdLotto = AL.IdLotto ");
            stringBuilder.Append("LEFT OUTER JOIN MAGAnagraficaMatricole AM ON DM.IdMatricola = AM.IdMatricola ");
            stringBuilder.Append("LEFT OUTER JOIN MAGCoordinate CX ON DM.IdCoordinataX = CX.IdCoordinata ");
            stringBuilder.Append("LEFT OUTER JOIN MAGCoordinate CY ON DM.IdCoordinataY = CY.IdCoordinata ");
            stringBuilder.Append("LEFT OUTER JOIN MAGCoordinate CZ ON DM.IdCoordinataZ = CZ.IdCoordinata ");
            stringBuilder.Append("LEFT OUTER JOIN MAGCoordinate CW ON DM.IdCoordinataW = CW.IdCoordinata ");
            stringBuilder.Append("LEFT OUTER JOIN MAGVariantiRighe V1 ON DM.IdVariante1 = V1.IdVariante ");
            stringBuilder.Append("LEFT OUTER JOIN MAGVariantiRighe V2 ON DM.IdVariante2 = V2.IdVariante ");
            stringBuilder.Append("LEFT OUTER JOIN MAGVariantiRighe V3 ON DM.IdVariante3 = V3.IdVariante ");
            stringBuilder.Append("LEFT OUTER JOIN MAGVariantiRighe V4 ON DM.IdVariante4 = V4.IdVariante ");
            stringBuilder.Append("LEFT OUTER JOIN MAGVariantiRighe V5 ON DM.IdVariante5 = V5.IdVariante ");
            stringBuilder.Append("LEFT OUTER JOIN MAGCausaliMagazzino C ON DR.Codcausale = C.Codcausale ");

            if (parametriAzienda.AbilitaGestioneAttributiDettagli)
            {
                stringBuilder.Append("LEFT OUTER JOIN MAGAttributiLotto ATTL ON ATTL.IdLotto = AL.IdLotto ");
                stringBuilder.Append("LEFT OUTER JOIN MAGAttributiMatricola ATTM ON ATTM.IdMatricola = AM.IdMatricola ");
            }

            // Phase materials are filtered by the movement's IdInterno, document type 15, detail
            // number 1, a positive quantity to unload, an unload flag of -1 and fulfilment not
            // closed. No document or parent-row condition is applied.
            stringBuilder.Append("WHERE Simulazione.IsSelected <> 0 AND Simulazione.IdInterno = @IdInterno AND Simulazione.TipoDocumento = 15 AND DR.NrDettaglio = 1 AND Simulazione.QtaDaScaricare > 0 AND Simulazione.CodCausaleScarico_FlagQtaDisponibile = -1 ");
            stringBuilder.Append("AND DE.Chiusa = 0");

            if (!string.IsNullOrWhiteSpace(Entity.DettagliMovimentazioneRighe.TableName))
            {
                // I dettagli configurati a video non sono chiusi, ma solo aggiornati di quantità
                stringBuilder.Append("AND TempDettagliMovimentazione.IdDoc is null ");

                stringBuilder.Append("UNION ALL ");
                stringBuilder.Append("SELECT Simulazione.IdInterno, Simulazione.TipoDocumento, DM.IdDoc, DM.IdRiga, DM.NrDettaglio, DM.NrDettaglioMov, DM.QtaDettaglio, DM.QtaDettaglioBase, DM.FattoreConversione, ");
                stringBuilder.Append("DM.IdMatricola, DM.IdLotto, DM.IdCoordinataX, DM.IdCoordinataY, DM.IdCoordinataZ, DM.IdCoordinataW, ");
                stringBuilder.Append("DM.IdVariante1, DM.IdVariante2, DM.IdVariante3, DM.IdVariante4, DM.IdVariante5, DM.Attributo, DM.CodCommessa, DM.CodSottoCommessa, ");
                stringBuilder.Append("DM.NrDettaglioMovLink, DM.NrRigaDettaglioFiltrato, ");
                stringBuilder.Append("R.CodArt AS Articolo, AL.CodLotto Lotto, AM.CodMatricola Matricola, ");
                stringBuilder.Append("CX.Descrizione CoordinataX, CY.Descrizione CoordinataY, CZ.Descrizione CoordinataZ, CW.Descrizione CoordinataW, ");
                stringBuilder.Append("V1.Descrizione Variante1, V2.Descrizione Variante2, V3.Descrizione Variante3, V4.Descrizione Variante4, V5.Descrizione Variante5, ");
                stringBuilder.Append("DM.DescrizioneDettaglio, DM.IdAnagrafica, DM.DataProduzione, DM.DataCarico, DM.DataScadenza, DM.Riferimento, ");
                stringBuilder.Append("CASE WHEN DM.IdLotto > 0 THEN AL.StatoQualita WHEN DM.IdMatricola > 0 THEN AM.StatoQualita END As StatoQualita, ");
                stringBuilder.Append("C.FlagQtaDisponibile, QtaGiacenza = CONVERT(DECIMAL(19,8),0), QtaGiacenzaBase = CONVERT(DECIMAL(19,8),0), ");
                stringBuilder.Append("CriterioScarico = 0, DataCarico = CONVERT(Datetime,Null), DataScadenza = CONVERT(Datetime,Null) ,");
                stringBuilder.Append("DM.DettaglioSostituzione, DM.DettaglioFittizioDaImportazione, RigaSostituita, ");
                stringBuilder.Append("TipoDocumentoCollegato, IdRigaDocumentoCollegata, IdDocumentoCollegato ");

                if (parametriAzienda.AbilitaGestioneAttributiDettagli)
                {
                    stringBuilder.Append(",");
                    stringBuilder.Append("DM.AttText1, ");
                    stringBuilder.Append("DM.AttText2, ");
                    stringBuilder.Append("DM.AttText3, ");
                    stringBuilder.Append("DM.AttText4, ");
                    stringBuilder.Append("DM.AttText5, ");
                    stringBuilder.Append("DM.AttText6, ");
                    stringBuilder.Append("DM.AttText7, ");
                    stringBuilder.Append("DM.AttText8, ");
                    stringBuilder.Append("DM.AttText9, ");
                    stringBuilder.Append("DM.AttText10, ");
                    stringBuilder.Append("DM.AttNum1, ");
                    stringBuilder.Append("DM.AttNum2, ");
                    stringBuilder.Append("DM.AttNum3, ");
                    stringBuilder.Append("DM.AttNum4, ");
                    stringBuilder.Append("DM.AttNum5, ");
                    stringBuilder.Append("DM.AttDate1, ");
                    stringBuilder.Append("DM.AttDate2, ");
                    stringBuilder.Append("DM.AttDate3, ");
                    stringBuilder.Append("DM.AttDate4, ");
                    stringBuilder.Append("DM.AttDate5, ");
                    stringBuilder.Append("DM.AttBool1, ");
                    stringBuilder.Append("DM.AttBool2, ");
                    stringBuilder.Append("DM.AttBool3, ");
                    stringBuilder.Append("DM.AttBool4, ");
                    stringBuilder.Append("DM.AttBool5, ");
                    stringBuilder.Append("DM.AttBool6, ");
                    stringBuilder.Append("DM.AttBool7, ");
                    stringBuilder.Append("DM.AttBool8, ");
                    stringBuilder.Append("DM.AttBool9, ");
                    stringBuilder.Append("DM.AttBool10 ");
                }

                stringBuilder.AppendFormat("FROM {0} DM ", Entity.DettagliMovimentazioneRighe.TableName);
                stringBuilder.Append("INNER JOIN PASDocDettaglioRighe DR ON DM.IdDoc = DR.IdDoc AND DM.IdRiga = DR.IdRiga AND DM.NrDettaglio = DR.NrDettaglio ");
                stringBuilder.Append("INNER JOIN PASDocRighe R ON DR.IdDoc = R.IdDoc AND DR.IdRiga = R.IdRiga ");
                // As in the cycle branch, a LEFT JOIN to fulfilment lets on-screen phase details
                // without a fulfilment row through.
                stringBuilder.Append("LEFT JOIN PASDocDettaglioEvasione DE ON DM.IdDoc = DE.IdDoc AND DM.IdRiga = DE.IdRiga AND DM.NrDettaglio = DE.NrDettaglio AND DM.NrDettaglioMov = DE.NrDettaglioMov ");
                stringBuilder.AppendFormat("INNER JOIN {0} AS Simulazione ON R.IdDoc = Simulazione.IdDoc AND R.IdRiga = Simulazione.IdRiga ", Entity.OrdiniCliente.Slave.TableName);
                stringBuilder.Append("LEFT OUTER JOIN MAGAnagraficaLotti AL ON DM.IdLotto = AL.IdLotto ");
                stringBuilder.Append("LEFT OUTER JOIN MAGAnagraficaMatricole AM ON DM.IdMatricola = AM.IdMatricola ");
                stringBuilder.Append("LEFT OUTER JOIN MAGCoordinate CX ON DM.IdCoordinataX = CX.IdCoordinata ");
                stringBuilder.Append("LEFT OUTER JOIN MAGCoordinate CY ON DM.IdCoordinataY = CY.IdCoordinata ");
                stringBuilder.Append("LEFT OUTER JOIN MAGCoordinate CZ ON DM.IdCoordinataZ = CZ.IdCoordinata ");
                stringBuilder.Append("LEFT OUTER JOIN MAGCoordinate CW ON DM.IdCoordinataW = CW.IdCoordinata ");
                stringBuilder.Append("LEFT OUTER JOIN MAGVariantiRighe V1 ON DM.IdVariante1 = V1.IdVariante ");
                stringBuilder.Append("LEFT OUTER JOIN MAGVariantiRighe V2 ON DM.IdVariante2 = V2.IdVariante ");
                stringBuilder.Append("LEFT OUTER JOIN MAGVariantiRighe V3 ON DM.IdVariante3 = V3.IdVariante ");
                stringBuilder.Append("LEFT OUTER JOIN MAGVariantiRighe V4 ON DM.IdVariante4 = V4.IdVariante ");
                stringBuilder.Append("LEFT OUTER JOIN MAGVariantiRighe V5 ON DM.IdVariante5 = V5.IdVariante ");
                stringBuilder.Append("LEFT OUTER JOIN MAGCausaliMagazzino C ON DR.Codcausale = C.Codcausale ");

                if (parametriAzienda.AbilitaGestioneAttributiDettagli)
                {
                    stringBuilder.Append("LEFT OUTER JOIN MAGAttributiLotto ATTL ON ATTL.IdLotto = AL.IdLotto ");
                    stringBuilder.Append("LEFT OUTER JOIN MAGAttributiMatricola ATTM ON ATTM.IdMatricola = AM.IdMatricola ");
                }

                stringBuilder.Append("WHERE Simulazione.IsSelected <> 0 AND Simulazione.IdInterno = @IdInterno AND Simulazione.TipoDocumento = 15 AND DR.NrDettaglio = 1 AND Simulazione.QtaDaScaricare > 0 AND Simulazione.CodCausaleScarico_FlagQtaDisponibile = -1 ");
                stringBuilder.Append("AND ISNULL(DE.Chiusa, 0) = 0");
            }

            // Phase material details are appended last, so the list is ordered products, then
            // cycle materials, then phase materials.
            movimentoMagazzinoVersamentoLavorato.DettagliMovimentazione.AddRange(
                dataDB.ExecuteRead<List<RigaDettaglioMovimentazioneMovimentoMagazzinoVersamentoLavorato>>(stringBuilder.ToString(), parameters));

            #endregion

            #endregion
        }

        /// <summary>
        /// Collects the fulfilment rows the movement will update. These are the product fulfilment
        /// for the current order row, the open cycle material fulfilments linked to that row
        /// through LinkCodArtPadre, and the open phase material fulfilments for the same IdInterno.
        /// Each row carries IdInterno, document type and article from the temporary tables
        /// alongside every fulfilment column.
        /// </summary>
        private void CompilaDettaglioEvasione(MovimentoMagazzinoVersamentoLavorato movimentoMagazzinoVersamentoLavorato)
        {
            var stringBuilder = new StringBuilder();
            var dataDB = DataDBFactory.DBCreate();

            var parameters = new DataParameters
            {
                new DataParameter("IdInterno", DataType.Int, movimentoMagazzinoVersamentoLavorato.IdInterno),
                new DataParameter("IdDoc", DataType.Int, movimentoMagazzinoVersamentoLavorato.IdDocumento),
                new DataParameter("IdRiga", DataType.Int, movimentoMagazzinoVersamentoLavorato.IdRiga)
            };

            #region Produzioni

            stringBuilder.Clear();
            // DE.* passes through every fulfilment column, so the result type must map whatever
            // columns ATTDocDettaglioEvasione and PASDocDettaglioEvasione have.
            stringBuilder.Append("SELECT Simulazione.IdInterno, Simulazione.TipoDocumento, DE.*, Simulazione.CodArt ");
            stringBuilder.Append("FROM ATTDocDettaglioEvasione DE ");
            stringBuilder.AppendFormat("INNER JOIN {0} AS Simulazione ON DE.IdDoc = Simulazione.IdDoc AND DE.IdRiga= Simulazione.IdRiga ", Entity.OrdiniCliente.Master.TableName);
            // Product fulfilments are not filtered on Chiusa or on produced quantity, unlike the
            // product details. Every fulfilment of the order row with a positive quantity to
            // deposit is returned.
            stringBuilder.Append("WHERE Simulazione.IsSelected <> 0 AND Simulazione.IdInterno = @IdInterno AND Simulazione.TipoDocumento = 2 AND Simulazione.IdDoc = @IdDoc AND Simulazione.IdRiga = @IdRiga AND Simulazione.QtaDaVersare > 0 ");

            movimentoMagazzinoVersamentoLavorato.DettagliEvasione =
                dataDB.ExecuteRead<List<RigaDettaglioEvasioneMovimentoMagazzinoVersamentoLavorato>>(stringBuilder.ToString(), parameters);

            #endregion
            #region Materiali

            #region Materiali Ciclo

            stringBuilder.Clear();
            // Cycle fulfilments are reached through movement detail, detail row and document row.
            // This lets the parent link on R.LinkCodArtPadre select only materials belonging to
            // the current product row.
            stringBuilder.Append("SELECT Simulazione.IdInterno, Simulazione.TipoDocumento, DE.*, Simulazione.CodArt ");
            stringBuilder.Append("FROM ATTDocDettaglioEvasione DE ");
            stringBuilder.AppendFormat("INNER JOIN ATTDocDettaglioMovimentazione DM ON DE.IdDoc = DM.IdDoc AND DE.IdRiga = DM.IdRiga AND DE.NrDettaglio = DM.NrDettaglio AND DE.NrDettaglioMov = DM.NrDettaglioMov ", "");
            stringBuilder.AppendFormat("INNER JOIN ATTDocDettaglioRighe DR ON DM.IdDoc = DR.IdDoc AND DM.IdRiga = DR.IdRiga AND DM.NrDettaglio = DR.NrDettaglio ", "");     
            stringBuilder.AppendFormat("INNER JOIN ATTDocRighe R ON DR.IdDoc = R.IdDoc AND DR.IdRiga = R.IdRiga ", "");
            stringBuilder.AppendFormat("INNER JOIN {0} AS Simulazione ON R.IdDoc = Simulazione.IdDoc AND R.IdRiga = Simulazione.IdRiga ", Entity.OrdiniCliente.Slave.TableName);
            stringBuilder.Append("WHERE Simulazione.IsSelected <> 0 AND Simulazione.IdInterno = @IdInterno AND Simulazione.TipoDocumento = 2 AND Simulazione.IdDoc = @IdDoc AND R.LinkCodArtPadre = @IdRiga AND ");
            stringBuilder.Append("Simulazione.QtaDaScaricare > 0 AND Simulazione.CodCausaleScarico_FlagQtaDisponibile = -1 AND ISNULL(DE.Chiusa, 0) = 0");

            movimentoMagazzinoVersamentoLavorato.DettagliEvasione.AddRange(
                dataDB.ExecuteRead<List<RigaDettaglioEvasioneMovimentoMagazzinoVersamentoLavorato>>(stringBuilder.ToString(), parameters));

            #endregion
            #region Materiali Fase

            stringBuilder.Clear();
            // Phase fulfilments follow the same join path through the PAS tables, restricted to
            // type 15 rows and open fulfilments.
            stringBuilder.Append("SELECT Simulazione.IdInterno, Simulazione.TipoDocumento, DE.*, Simulazione.CodArt ");
            stringBuilder.Append("FROM PASDocDettaglioEvasione DE ");
            stringBuilder.AppendFormat("INNER JOIN PASDocDettaglioMovimentazione DM ON DE.IdDoc = DM.IdDoc AND DE.IdRiga = DM.IdRiga AND DE.NrDettaglio = DM.NrDettaglio AND DE.NrDettaglioMov = DM.NrDettaglioMov ", "");
            stringBuilder.AppendFormat("INNER JOIN PASDocDettaglioRighe DR ON DM.IdDoc = DR.IdDoc AND DM.IdRiga = DR.IdRiga AND DM.NrDettaglio = DR.NrDettaglio ", "");
            stringBuilder.AppendFormat("INNER JOIN PASDocRighe R ON DR.IdDoc = R.IdDoc AND DR.IdRiga = R.IdRiga ", "");
            stringBuilder.AppendFormat("INNER JOIN {0} AS Simulazione ON R.IdDoc = Simulazione.IdDoc AND R.IdRiga = Simulazione.IdRiga ", Entity.OrdiniCliente.Slave.TableName);
            stringBuilder.Append("WHERE Simulazione.IsSelected <> 0 AND Simulazione.IdInterno = @IdInterno AND Simulazione.TipoDocumento = 15 AND Simulazione.QtaDaScaricare > 0 AND ");
            stringBuilder.Append("Simulazione.CodCausaleScarico_FlagQtaDisponibile = -1 AND ISNULL(DE.Chiusa, 0) = 0");

            movimentoMagazzinoVersamentoLavorato.DettagliEvasione.AddRange(
                dataDB.ExecuteRead<List<RigaDettaglioEvasioneMovimentoMagazzinoVersamentoLavorato>>(stringBuilder.ToString(), parameters));

            #endregion

            #endregion
        }

        /// <summary>
        /// An empty virtual hook. Esito calls it for each movement with the filled child entity and
        /// the movement's IdDocumento, so a derived engine can set custom fields before validation
        /// and saving.
        /// </summary>
        protected virtual void CompilaCampiPersonalizzati(MovimentiMagazzinoEntity movimentoMagazzinoEntity, int idDocOP)
        {
        }

        /// <summary>
        /// Reads at most one row to test whether the table has any rows. When it is empty, the
        /// message and the Filtri redirect go into the mResultEntity field. In ToNextState that
        /// field and the argument are the same object.
        /// </summary>
        protected void CheckPresenzaRighe(ResultEntity result, string tableName)
        {
            var stringBuilder = new StringBuilder();
            // The table name is inserted directly into the SQL, so it must be a name produced by
            // the temporary table machinery.
            stringBuilder.AppendFormat("SELECT TOP 1 * FROM {0}", tableName);

            var dataDB = DataDBFactory.DBCreate();
            var dataTable = new DataTable();

            dataDB.ExecuteRead(dataTable, stringBuilder.ToString());

            // A missing table row sends the user back to Filtri with the same message
            // EseguiRefresh uses for an empty load.
            if (dataTable.Rows.Count == 0)
            {
                mResultEntity.MessageList.Add(new MessageItem("Non è stato trovato nessun documento per i filtri di ricerca impostati"));
                mResultEntity.Data.Add("CurrentState", "Filtri");
            }
        }

        /// <summary>
        /// Validates the Selezione page. Selected products must exist and each must have a positive
        /// quantity to deposit. Unless overproduction is allowed, none may exceed what remains to
        /// produce. Selected materials are checked for a positive quantity to unload only if no
        /// message has been added so far.
        /// </summary>
        protected void CheckVersamento(MessageList messages)
        {
            var dataDB = DataDBFactory.DBCreate();
            var dataTable = new DataTable();
            var stringBuilder = new StringBuilder();

            #region Check Prodotti Finti

            stringBuilder.Clear();
            stringBuilder.Append("SELECT * ");
            // Only selected master rows are loaded and checked. Unselected rows may hold any
            // quantity.
            stringBuilder.AppendFormat("FROM {0} WHERE IsSelected <> 0 ", Entity.OrdiniCliente.Master.TableName);

            var prodotti = dataDB.ExecuteRead<List<RigaProdottoFinitoSelezioniVersamentoLavorato>>(stringBuilder.ToString());

            if (prodotti.Count > 0)
            {
                // A single selected product with zero or negative quantity adds one message,
                // however many such rows there are.
                if (prodotti.Where(a => a.QuantitaDaVersare <= 0).Count() > 0)
                {
                    messages.Add(new MessageItem("Non è possibile procedere, sono presenti righe di Prodotti Finti con Quantità da Produrre uguale a zero."));
                }

                // GestioneSovraProduzione comes from the production parameters copied in
                // LeggiParametri.
                if (!Entity.GestioneSovraProduzione)
                {
                    // What remains to produce is QuantitaDaProdurre minus QuantitaProdotta. With
                    // 100 to produce and 80 produced, a deposit of 30 exceeds the remaining 20 and
                    // is rejected, while 20 passes. Each offending product adds its own message.
                    foreach (var prodotto in prodotti.Where(a => a.QuantitaDaVersare > a.QuantitaDaProdurre - a.QuantitaProdotta))
                    {
                        // The message names the article, the document number and the registration
                        // date, formatted for the current user's context.
                        messages.Add(new MessageItem("Non è possibile procedere, Prodotti Finti {0} per il documento {1} del {2} non può essere sovraprodotto.", MessageType.Error, prodotto.Articolo, prodotto.NumeroDocumento, TypeExtensions.ToString(prodotto.DataRegistrazione, CurrentUserContext.Data(UserContext.Current))));
                    }
                }
            }
            else
            {
                // Selecting no products blocks the wizard. This message also stops the materials
                // check below.
                messages.Add(new MessageItem("Per proseguire occorre selezionare almeno una riga di Prodotti Finiti"));
            }

            #endregion

            // The count includes any messages that were already in the list before this method
            // ran, so any earlier message suppresses the materials check.
            if (messages.Count == 0)
            {
                #region Check Materiali

                stringBuilder.Clear();
                stringBuilder.Append("SELECT * ");
                stringBuilder.AppendFormat("FROM {0} WHERE IsSelected <> 0 ", Entity.OrdiniCliente.Slave.TableName);

                var materiali = dataDB.ExecuteRead<List<RigaMaterialeSelezioniVersamentoLavorato>>(stringBuilder.ToString());

                // No selected materials is accepted. Only a selected material with zero or
                // negative quantity to unload adds a message, once.
                if (materiali.Count > 0)
                {
                    if (materiali.Where(a => a.QuantitaDaScaricare <= 0).Count() > 0)
                    {
                        messages.Add(new MessageItem("Non è possibile procedere, sono presenti righe di Materiali con Quantità da Produrre uguale a zero."));
                    }
                }
                
                #endregion
            }
        }

        /// <summary>
        /// Creates the empty positive outcome table. It has one row per movement that passes,
        /// holding its ID, registration number and date, deposit and comment. SELECT INTO with
        /// WHERE 0 = 1 copies only the column layout.
        /// </summary>
        private TempTable CreaTabelleEsitoPositivo()
        {
            var stringBuilder = new StringBuilder();

            stringBuilder.Clear();
            stringBuilder.Append("SELECT CAST(0 AS Integer) AS IdMovMag, CAST(0 As Integer) AS NumeroRegistrazione, CAST('' As DateTime) As DataRegistrazione, REPLICATE(10, '') AS Deposito,  CAST('' As Varchar(50)) As Commento ");

            stringBuilder.AppendFormat("INTO {0} WHERE 0 = 1 ", TempTablePlaceHolder);

            return CreateTempTable<RigaEsitoPositivo>("EsitoPositivo", stringBuilder.ToString(), null, true);
        }

        /// <summary>
        /// Creates the empty negative outcome pair. The master holds one row per failed movement
        /// with a description, and the slave holds one row per message with a sequence number, text
        /// and type. The two are linked on IdMovMag.
        /// </summary>
        private TempTable1N CreaTabelleEsitoNegativo()
        {
            var stringBuilder = new StringBuilder();
            stringBuilder.Clear();

            stringBuilder.Append("SELECT CAST(0 AS Integer) AS IdMovMag, REPLICATE(30, '') AS Descrizione ");

            stringBuilder.AppendFormat("INTO {0} WHERE 0 = 1 ", TempTablePlaceHolder);

            var stringBuilderSlave = new StringBuilder();
            stringBuilderSlave.AppendFormat("SELECT CAST(0 As Integer) AS IdMovMag, CAST(0 As Integer) AS IdErrore, REPLICATE(100, '') AS Errore, CAST(0 As Integer) AS TipoErrore ");
            stringBuilderSlave.AppendFormat("INTO {0} WHERE 0 = 1 ", TempTablePlaceHolder);

            // Negative master and slave rows are linked through IdMovMag, which
            // RiempiTabelleEsitoNegativo fills with the same value for both.
            var propertyRelation = new PropertyRelation("IdMovMag", "IdMovMag", DataType.Int);

            return CreateTempTable1N<Pellarex.Magazzino.TestaEsitoNegativo, RigaEsitoNegativo>("EsitoNegativo", stringBuilder.ToString(), null, stringBuilderSlave.ToString(), null, propertyRelation, false);
        }

        /// <summary>
        /// Inserts one positive outcome row for a movement. The values are read from the child
        /// entity, so in commit mode they reflect whatever the update has assigned to it. Nothing
        /// is written to the ResultEntity argument.
        /// </summary>
        private void RiempiTabellaEsitoPositivo(ResultEntity ResultEntity, TempTable esitoPositivo, MovimentiMagazzinoEntity movimentiMagazzinoEntity)
        {
            var stringBuilder = new StringBuilder();
            var parameters = new DataParameters();
            var dataDB = DataDBFactory.DBCreate();

            parameters.Add(new DataParameter("IdMovMag", DataType.Int, movimentiMagazzinoEntity.IdDocumento));
            parameters.Add(new DataParameter("NumeroRegistrazione", DataType.Int, movimentiMagazzinoEntity.NumeroRegistrazione));
            parameters.Add(new DataParameter("DataRegistrazione", DataType.Date, movimentiMagazzinoEntity.DataRegistrazione));
            parameters.Add(new DataParameter("Deposito", DataType.String, movimentiMagazzinoEntity.Deposito));
            parameters.Add(new DataParameter("Commento", DataType.String, movimentiMagazzinoEntity.Commento));

            stringBuilder.Clear();
            stringBuilder.AppendFormat("INSERT INTO {0} ", esitoPositivo.TableName);
            stringBuilder.Append("(IdMovMag, NumeroRegistrazione, DataRegistrazione, Deposito, Commento) ");
            // The date is converted inside the INSERT with CONVERT style 103, the day/month/year
            // format.
            stringBuilder.Append("VALUES (@IdMovMag, @NumeroRegistrazione, CONVERT(DATETIME , @DataRegistrazione, 103), @Deposito, @Commento)");

            dataDB.ExecuteCommand(stringBuilder.ToString(), parameters);
        }

        /// <summary>
        /// Inserts one negative master row with a fixed description, then one slave row per message
        /// in the list, all keyed by the entity's IdDocumentoCollegato. An empty message list still
        /// leaves the master row.
        /// </summary>
        private void RiempiTabelleEsitoNegativo(ResultEntity ResultEntity, TempTable1N esitoNegativo, MovimentiMagazzinoEntity movimentiMagazzinoEntity, MessageList messageList)
        {
            var stringBuilderMaster = new StringBuilder();
            var stringBuilderMasterValues = new StringBuilder();
            var stringBuilderMasterSelect = new StringBuilder();
            var stringBuilderSlave = new StringBuilder();
            var dataDB = DataDBFactory.DBCreate();

            stringBuilderMaster.Append("IdMovMag, Descrizione ");
            stringBuilderMasterValues.Append("@IdMovMag, @Descrizione ");

            stringBuilderMasterSelect.AppendFormat("INSERT INTO {0} ({1}) VALUES ({2})", esitoNegativo.Master.TableName, stringBuilderMaster.ToString(), stringBuilderMasterValues.ToString());

            var parameters = new DataParameters();
            // Both master and slave rows use IdDocumentoCollegato as IdMovMag, so they stay linked
            // through the PropertyRelation set in CreaTabelleEsitoNegativo.
            parameters.Add(new DataParameter("@IdMovMag", DataType.Int, movimentiMagazzinoEntity.IdDocumentoCollegato));
            parameters.Add(new DataParameter("@Descrizione", DataType.String, "Errore nella generazione."));

            dataDB.ExecuteCommand(stringBuilderMasterSelect.ToString(), parameters);

            stringBuilderSlave.AppendFormat("INSERT INTO {0} (IdMovMag, IdErrore, Errore, TipoErrore) VALUES (@IdMovMag, @IdErrore, @Errore, @TipoErrore)", esitoNegativo.Slave.TableName);
            
            // Error numbers start at 1 for each movement. For example, two messages produce
            // IdErrore 1 and 2, because the pre-increment runs before each insert.
            var i = 0;
            foreach (var messageItem in messageList)
            {
                parameters = new DataParameters();
                parameters.Add(new DataParameter("@IdMovMag", DataType.Int, movimentiMagazzinoEntity.IdDocumentoCollegato));
                parameters.Add(new DataParameter("@IdErrore", DataType.Int, ++i));
                parameters.Add(new DataParameter("@Errore", DataType.String, messageItem.Text));
                // The message type is stored as its numeric value, converted to a 16-bit integer.
                parameters.Add(new DataParameter("@TipoErrore", DataType.Int, System.Convert.ToInt16(messageItem.Type)));

                dataDB.ExecuteCommand(stringBuilderSlave.ToString(), parameters);
            }
        }

        /// <summary>
        /// Empties the outcome tables so Esito can reuse them. Each table is deleted from only when
        /// its object is present and its name is not blank, and the tables themselves are kept.
        /// </summary>
        private void SvuotaTabelleEsito(TempTable esitoPositivo, TempTable1N esitoNegativo)
        {
            var dataDB = DataDBFactory.DBCreate();
            var stringBuilder = new StringBuilder();

            if (esitoPositivo != null && !string.IsNullOrWhiteSpace(esitoPositivo.TableName))
            {
                stringBuilder.Clear();
                stringBuilder.AppendFormat("DELETE FROM {0} ", esitoPositivo.TableName);
                dataDB.ExecuteCommand(stringBuilder.ToString());
            }

            // The negative master and slave are emptied separately, each guarded by its own name
            // check.
            if (esitoNegativo != null)
            {
                if (!string.IsNullOrWhiteSpace(esitoNegativo.Master.TableName))
                {
                    stringBuilder.Clear();
                    stringBuilder.AppendFormat("DELETE FROM {0} ", esitoNegativo.Master.TableName);
                    dataDB.ExecuteCommand(stringBuilder.ToString());
                }

                if (!string.IsNullOrWhiteSpace(esitoNegativo.Slave.TableName))
                {
                    stringBuilder.Clear();
                    stringBuilder.AppendFormat("DELETE FROM {0} ", esitoNegativo.Slave.TableName);
                    dataDB.ExecuteCommand(stringBuilder.ToString());
                }
            }
        }
    }
}
