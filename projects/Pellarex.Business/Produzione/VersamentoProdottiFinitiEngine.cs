/*
 * Turns selected production orders into stock movements through a multi-state wizard: Filtri and
 * Impostazioni collect filters, Selezione lets the user pick orders and edit quantities,
 * ListaControllo runs a dry validation, and Esito shows what was posted. EseguiRefresh builds the
 * temporary tables the later steps read: the order heads and their materials (OrdiniProduzione)
 * and two empty tables for edited movement details. Esito then builds one movement per selected
 * order, filling its rows and details with CompilaRighe, CompilaDettaglioMovimentazione and
 * CompilaDettaglioEvasione. It either only validates the movement or saves it in a transaction,
 * writing each result to the positive or negative outcome tables. The transition methods reset
 * mResultEntity, and the helpers add to it or replace it, so the helpers must run after their
 * caller has set it.
 */
using System;
using System.Linq;
using System.Text;
using System.Data;
using System.Collections.Generic;

using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Data;
using Pellarex.EstroAF.Engines;

using Pellarex.Common;
using UG = Pellarex.Common.UtilityGestionale;
using Pellarex.Magazzino;
using Pellarex.Tabelle;

namespace Pellarex.Produzione
{
    /// <summary>
    /// A wizard engine whose states are the VersamentoProdottiFinitiStates values. It keeps all
    /// working data in temporary tables named on the entity, so each state transition reads and
    /// writes the database rather than in-memory lists. The constructor is protected, so instances
    /// come only from subclasses or a factory that can call it.
    /// </summary>
    public class VersamentoProdottiFinitiEngine : CategorieArticoliWizardEngine
    {
        #region Dichiarazioni

        /// <summary>
        /// Shared result of the current transition. ToFirstState, ToLastState, ToNextState and
        /// Action-free paths assign a new instance before calling helpers. EseguiRefresh and
        /// CheckPresenzaRighe write into whatever instance is stored here, so calling them before
        /// it is assigned would throw.
        /// </summary>
        protected ResultEntity mResultEntity;

        /// <summary>
        /// Filter parameters for the order query. EseguiRefresh replaces them with the entity's
        /// parameters for the current state, then SetParametriRefresh appends date and range values
        /// before the temp table is created.
        /// </summary>
        protected DataParameters mParameters;
        #endregion

        #region Proprietà

        /// <summary>
        /// Typed view of the base entity. The as-cast yields null if mEntity is another entity
        /// type, and every Entity.X access in this class would then throw NullReferenceException.
        /// </summary>
        protected VersamentoProdottiFinitiEntity Entity
        {
            get
            {
                return mEntity as VersamentoProdottiFinitiEntity;
            }
        }

        #endregion

        #region Costruttore

        protected VersamentoProdottiFinitiEngine(string itemName) : base(itemName)
        {
        }

        #endregion

        #region Metodi

        /// <summary>
        /// base.Read must run first because it populates mEntity, which the Entity property casts.
        /// After that the method resets per-session state, loads company parameters and ties the
        /// fiscal year to the registration date. Filtering by production orders is forced on and
        /// analytic allocation is forced to none for a fresh wizard.
        /// </summary>
        protected override AbstractWizardEntity Read()
        {
            base.Read();

            // Action reads the edited document id and the old and new quantities from this object,
            // so it must exist before any quantity-change action arrives.
            Entity.RigaMasterModificata = new ProprietaRigaMasterModificata();
            Entity.TipoRipartoCausaleAnalitica = TipoRipartoAnalitico.Nessuno;

            Entity.OrdiniProduzioneFiltro = true;
            LeggiParametri();

            // The fiscal year follows DataRegistrazione as it is at read time. Changing the date
            // afterwards does not re-run this lookup in this class.
            Esercizio esercizio = AlbeTorCommon.GetEsercizio(AlbeTor, Entity.DataRegistrazione);

            Entity.SetEsercizio(esercizio);
            return Entity;
        }

        /// <summary>
        /// Same set-up as Read, except that TipoRipartoCausaleAnalitica and OrdiniProduzioneFiltro
        /// keep whatever values the template stored instead of being reset.
        /// </summary>
        protected override AbstractWizardEntity ReadFromTemplate(string templateName)
        {
            base.ReadFromTemplate(templateName);

            Entity.RigaMasterModificata = new ProprietaRigaMasterModificata();
            LeggiParametri();

            Esercizio esercizio = AlbeTorCommon.GetEsercizio(AlbeTor, Entity.DataRegistrazione);

            Entity.SetEsercizio(esercizio);              
            return Entity;
        }

        /// <summary>
        /// Validation runs only when the wizard sits in Selezione and the operation moves forward
        /// or simulates. Any other state or operation adds no messages, so leaving Filtri with no
        /// selection is checked elsewhere (CheckPresenzaRighe).
        /// </summary>
        protected override void CheckEntity(MessageList messageList, WizardOperation operation)
        {
            if (mEntity.CurrentState == VersamentoProdottiFinitiStates.Selezione)
            {
                if (operation == WizardOperation.NextState || operation == WizardOperation.Simulate)
                {
                    CheckVersamento(messageList);
                }
            }
        }

        /// <summary>
        /// Returns the wizard to its first state. Coming back from Esito, the three working temp
        /// tables are dropped and still passed in the result data. From any other state the order
        /// table is only re-read. In both paths DaRicalcolare becomes true, which makes the next
        /// ToNextState from Filtri rebuild everything through EseguiRefresh.
        /// </summary>
        protected override ResultEntity ToFirstState()
        {
            mResultEntity = new ResultEntity();

            if (mEntity.CurrentState == VersamentoProdottiFinitiStates.Esito)
            {
                if (Entity.OrdiniProduzione != null)
                {
                    DropTempTable(Entity.OrdiniProduzione);
                    mResultEntity.Data.Add(Entity.OrdiniProduzione);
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
            }
            else
            {
                if (Entity.OrdiniProduzione != null)
                {
                    Refresh(Entity.OrdiniProduzione);

                    mResultEntity.Data.Add(Entity.OrdiniProduzione);
                }              
            }

            // Without this flag the Filtri step would reuse the old order table and only check
            // that it has rows, even though filters may have changed or the tables were dropped.
            Entity.DaRicalcolare = true;
            mResultEntity.Data.Add("DaRicalcolare", Entity.DaRicalcolare);

            return mResultEntity;
        }

        /// <summary>
        /// Jumps straight to the outcome. From Filtri or Impostazioni it rebuilds the data, selects
        /// every row and posts. From Selezione or ListaControllo it posts what is already selected.
        /// In the Esito state neither case matches and an empty result is returned.
        /// </summary>
        protected override ResultEntity ToLastState()
        {
            mResultEntity = new ResultEntity();

            switch (Entity.CurrentState)
            {
                case VersamentoProdottiFinitiStates.Filtri:
                case VersamentoProdottiFinitiStates.Impostazioni:
                    // The detail tables are cleared so EseguiRefresh creates new empty ones. Lines
                    // below read them back from the result data by the same keys EseguiRefresh
                    // used.
                    Entity.DettagliMovimentazioneTeste = null;
                    Entity.DettagliMovimentazioneRighe = null;
                    mResultEntity = EseguiRefresh(Entity.CurrentState, Entity);
                    // Adding false here, then reading it back, marks the freshly built data as
                    // current so a later ToNextState from Filtri does not rebuild it again.
                    mResultEntity.Data.Add("DaRicalcolare", false);
                    Entity.DettagliMovimentazioneTeste = mResultEntity.Data.Get<TempTable>("DettagliMovimentazioneTeste");
                    Entity.DettagliMovimentazioneRighe = mResultEntity.Data.Get<TempTable>("DettagliMovimentazioneRighe");
                    Entity.DaRicalcolare = mResultEntity.Data.Get<bool>("DaRicalcolare");

                    // EseguiRefresh reports an error when no order matches the filters. Stopping
                    // here avoids selecting and posting on an empty table and leaves the error and
                    // the Filtri state hint in the result.
                    if (mResultEntity.MessageList.HasErrors)
                    {
                        break;
                    }

                    // In the direct jump the user never passed through Selezione, so every order
                    // and material row is marked selected before posting.
                    SelezionaFasiDaAvanzare();      
                    // Replaces mResultEntity with the Esito result when there are no errors, so
                    // the refresh data in the current result is not what the caller receives in
                    // that case.
                    EseguiToLastStateSimulazione();
                    break;
                case VersamentoProdottiFinitiStates.Selezione:
                case VersamentoProdottiFinitiStates.ListaControllo:
                    // ListaControllo false makes Esito save the movements instead of only
                    // validating them.
                    Entity.ListaControllo = false;
                    mResultEntity = Esito();
                    break;
            }

            return mResultEntity;
        }

        /// <summary>
        /// Forward step. Filtri either rebuilds the data or checks that the existing order table
        /// has rows. Selezione runs Esito as a control list that validates without saving.
        /// ListaControllo runs Esito for real. Other states return an empty result.
        /// </summary>
        protected override ResultEntity ToNextState()
        {
            mResultEntity = new ResultEntity();

            switch (Entity.CurrentState)
            {
                case VersamentoProdottiFinitiStates.Filtri:
                    // DaRicalcolare is true after Read-time defaults set elsewhere, after
                    // ToFirstState, or whenever filters are to be re-applied. When false, the
                    // existing OrdiniProduzione table is kept and only its emptiness is checked.
                    if (Entity.DaRicalcolare)
                    {                        
                        Entity.DettagliMovimentazioneTeste = null;
                        Entity.DettagliMovimentazioneRighe = null;
                        mResultEntity = EseguiRefresh(Entity.CurrentState, Entity);
                        mResultEntity.Data.Add("DaRicalcolare", false);
                    }
                    else
                    {
                        CheckPresenzaRighe(mResultEntity, Entity.OrdiniProduzione.Master.TableName);
                    }
                    break;
                case VersamentoProdottiFinitiStates.Selezione:
                    // Control-list mode: every movement is checked with warnings on and valid ones
                    // are listed as positive outcomes, but nothing is written to the database.
                    Entity.ListaControllo = true;
                    mResultEntity = Esito();
                    break;
                case VersamentoProdottiFinitiStates.ListaControllo:
                    // Second pass after the control list: the same selection is now posted, with
                    // warnings switched off unless WarningBloccanti is set.
                    Entity.ListaControllo = false;
                    mResultEntity = Esito();
                    break;
            }

            return mResultEntity;
        }

        /// <summary>
        /// Going back performs no cleanup or re-read, so temp tables and selections remain as they
        /// were.
        /// </summary>
        protected override ResultEntity ToPreviousState()
        {
            return new ResultEntity();
        }

        /// <summary>
        /// Handles one client action, raised when the quantity to deposit on an order head is
        /// edited. It rescales that order's material quantities in the slave temp table, updates
        /// the head's unbilled quantity and selection, then reloads the order table. Any other
        /// action name returns an empty result.
        /// </summary>
        protected override ResultEntity Action(string actionName)
        {
            DataDB dataDB = DataDBFactory.DBCreate();
            DataParameters prms = new DataParameters();
            StringBuilder sbselect = new StringBuilder();
            ResultEntity rslt = new ResultEntity();

            if (actionName == "OnDataSlaveChanged_Master_QuantitaDaVersare")
            {
                // Number of decimals used for warehouse quantities. It rounds QtaNonFatturata in
                // .NET and is passed to the SQL ROUND calls, so both sides round to the same
                // scale.
                int pqm = CurrentUserContext.QuantitaMagazzino(UserContext.Current).DecimalNumber;

                prms.Add(new DataParameter("@IdDoc", Pellarex.EstroAF.DataType.Int, Entity.RigaMasterModificata.IdDocumento));
                prms.Add(new DataParameter("@RapportoNewQtaOldQta", Pellarex.EstroAF.DataType.Decimal, Entity.RigaMasterModificata.RapportoNewQtaOldQta));
                prms.Add(new DataParameter("@QuantitaNew", Pellarex.EstroAF.DataType.Decimal, Entity.RigaMasterModificata.QuantitaNew));
                prms.Add(new DataParameter("@QuantitaOld", Pellarex.EstroAF.DataType.Decimal, Entity.RigaMasterModificata.QuantitaOld));
                // Decimal.Round uses banker's rounding, so with 3 decimals 2.0005 becomes 2.000
                // and 2.0015 becomes 2.002.
                prms.Add(new DataParameter("@QtaNonFatturata", Pellarex.EstroAF.DataType.Decimal, Decimal.Round(Entity.RigaMasterModificata.QtaNonFatturata, pqm)));

                prms.Add(new DataParameter("@PrecisioneQuantitaMagazzino", Pellarex.EstroAF.DataType.Decimal, pqm));
                // A ratio of zero leaves every material row of the order unselected, while any
                // non-zero ratio selects them.
                prms.Add(new DataParameter("@IsSelected", Pellarex.EstroAF.DataType.Boolean, Entity.RigaMasterModificata.RapportoNewQtaOldQta != 0));

                sbselect.Clear();
                sbselect.Append("UPDATE TS ");
                sbselect.Append("SET IsSelected = @IsSelected, ");

                // When the old quantity is zero the ratio cannot be computed, so materials are
                // multiplied by the new quantity itself. Otherwise they are scaled by new/old:
                // with old 10, new 15 and QtaDaScaricare 4, the factor is 1.5 and the result is 6,
                // rounded to pqm decimals. QtaRichiesta is only cast to DECIMAL(19,8) and not
                // rounded.
                if (Entity.RigaMasterModificata.QuantitaOld == 0)
                {
                    sbselect.Append("QtaRichiesta = CAST((QtaRichiesta * @QuantitaNew) AS DECIMAL(19,8)), ");
                    sbselect.Append("QtaRichiestaBase = CAST(ROUND((QtaRichiestaBase * @QuantitaNew), @PrecisioneQuantitaMagazzino) AS DECIMAL(19,8)), ");
                    sbselect.Append("QtaDaScaricare = CAST(ROUND((QtaDaScaricare * @QuantitaNew), @PrecisioneQuantitaMagazzino) AS DECIMAL(19,8)), ");
                    sbselect.Append("QtaDaScaricareBase = CAST(ROUND((QtaDaScaricareBase * @QuantitaNew), @PrecisioneQuantitaMagazzino) AS DECIMAL(19,8)) ");
                }
                else
                {
                    sbselect.Append("QtaRichiesta = CAST((QtaRichiesta * (@QuantitaNew / @QuantitaOld)) AS DECIMAL(19,8)), ");
                    sbselect.Append("QtaRichiestaBase = CAST(ROUND((QtaRichiestaBase * (@QuantitaNew / @QuantitaOld)), @PrecisioneQuantitaMagazzino) AS DECIMAL(19,8)), ");
                    sbselect.Append("QtaDaScaricare = CAST(ROUND((QtaDaScaricare * (@QuantitaNew / @QuantitaOld)), @PrecisioneQuantitaMagazzino) AS DECIMAL(19,8)), ");
                    sbselect.Append("QtaDaScaricareBase = CAST(ROUND((QtaDaScaricareBase * (@QuantitaNew / @QuantitaOld)), @PrecisioneQuantitaMagazzino) AS DECIMAL(19,8)) ");
                }

                // The slave table holds the materials of all loaded orders, and the WHERE clause
                // limits the update to the edited order.
                sbselect.AppendFormat("FROM {0} TS ", Entity.OrdiniProduzione.Slave.TableName);
                sbselect.Append("WHERE IdDoc = @IdDoc ");

                dataDB.ExecuteCommand(sbselect.ToString(), prms);

                sbselect.Clear();
                sbselect.Append("UPDATE T ");
                sbselect.Append("SET QtaNonFatturata = @QtaNonFatturata ");

                // A zero new quantity leaves the head's IsSelected unchanged, while any other
                // value forces it on.
                if (Entity.RigaMasterModificata.QuantitaNew != 0)
                {
                    sbselect.Append(", IsSelected = 1 ");
                }

                sbselect.AppendFormat("FROM {0} T ", Entity.OrdiniProduzione.Master.TableName);
                sbselect.Append("WHERE IdDoc = @IdDoc ");

                // The same parameter set is reused, and parameters this statement does not
                // reference are passed along with it.
                dataDB.ExecuteCommand(sbselect.ToString(), prms);

                Refresh(Entity.OrdiniProduzione, true);
                rslt.Data.Add(Entity.OrdiniProduzione);
            }
            return rslt;
        }

        /// <summary>
        /// Rebuilds the working tables for the current filters. It creates the OrdiniProduzione
        /// head/material temp table from the PRDVersamentoProdottiFiniti source, sorted by IdDoc
        /// and IdRiga. It also creates two empty detail tables for head and material movements. The
        /// method writes into mResultEntity, which the caller must have just assigned, and returns
        /// that same instance.
        /// </summary>
        protected virtual ResultEntity EseguiRefresh(string currentState, AbstractWizardEntity entity)
        {
            mParameters = entity.GetDataParameters(currentState);
            SetParametriRefresh();

            // Links each head row to its material rows through IdDoc, which is how Master and
            // Slave of OrdiniProduzione relate in every later query.
            PropertyRelation rel = new PropertyRelation("IdDoc", "IdDoc", DataType.Int);

            Entity.OrdiniProduzione = CreateTempTable1NSP<TestaDocumentoSelezioniVersamentoProdottiFiniti, RigaDocumentoSelezioniVersamentoProdottiFiniti>("OrdiniProduzione", "PRDVersamentoProdottiFiniti", mParameters, 
                                                                                                                                                           
                    rel, null, "IdDoc, IdRiga", false);


            // AbilitaGestioneAttributiDettagli decides whether thirty attribute columns exist in
            // the detail temp tables. CompilaDettaglioMovimentazione tests the same flag and reads
            // those columns back through UNION ALL, so both places must agree.
            ParametriAzienda parametriAzienda = AlbeTorCommon.GetParametriAzienda(AlbeTor);

            StringBuilder sql = new StringBuilder();

            // DM.* plus typed constant columns shapes the table, and WHERE 1=0 returns no rows, so
            // the table starts empty with the columns and types of this select. The head version
            // carries QtaNonFatturata and QtaNonFatturataBase, which the head branch of
            // CompilaDettaglioMovimentazione later reads from it.
            sql.Append("SELECT DM.*, CAST(0 As int) As DettaglioSostituzione, CAST('' As varchar(50)) As Lotto, CAST('' As varchar(50)) As Matricola, CAST('' As varchar(50)) As CodMatricolaEsterna, CAST(0 As Int) As Anno, CAST(0 As Bit) As DettaglioFittizioDaImportazione, CAST(0 As int) As TipoDocumentoCollegato, CAST(0 As Int) As IdRigaDocumentoCollegata, CAST(0 As Int) As IdDocumentoCollegato, ");
            sql.Append("CAST('' As varchar(50)) As DescrizioneDettaglio, CAST(0 As Int) As IdAnagrafica, CAST(NULL As DATETIME) As DataProduzione, CAST(NULL As DATETIME) As DataCarico, CAST(NULL As DATETIME) As DataScadenza, CAST('' As varchar(100)) As Riferimento, CAST(0 As smallint) As StatoQualita, CAST(0 As decimal(19,8)) As QtaNonFatturata, CAST(0 As decimal(19,8)) As QtaNonFatturataBase ");

            if (parametriAzienda.AbilitaGestioneAttributiDettagli)
            {
                // The base column list ends without a comma, so one is added before the
                // attributes. The last attribute has none, so that INTO follows directly.
                sql.Append(",");
                sql.Append("CAST('' AS varchar(max)) As AttText1, ");
                sql.Append("CAST('' AS varchar(max)) As AttText2, ");
                sql.Append("CAST('' AS varchar(max)) As AttText3, ");
                sql.Append("CAST('' AS varchar(max)) As AttText4, ");
                sql.Append("CAST('' AS varchar(max)) As AttText5, ");
                sql.Append("CAST('' AS varchar(max)) As AttText6, ");
                sql.Append("CAST('' AS varchar(max)) As AttText7, ");
                sql.Append("CAST('' AS varchar(max)) As AttText8, ");
                sql.Append("CAST('' AS varchar(max)) As AttText9, ");
                sql.Append("CAST('' AS varchar(max)) As AttText10, ");
                sql.Append("CAST(0 AS decimal(19,8)) As AttNum1, ");
                sql.Append("CAST(0 AS decimal(19,8)) As AttNum2, ");
                sql.Append("CAST(0 AS decimal(19,8)) As AttNum3, ");
                sql.Append("CAST(0 AS decimal(19,8)) As AttNum4, ");
                sql.Append("CAST(0 AS decimal(19,8)) As AttNum5, ");
                sql.Append("CAST(NULL AS datetime) As AttDate1, ");
                sql.Append("CAST(NULL AS datetime) As AttDate2, ");
                sql.Append("CAST(NULL AS datetime) As AttDate3, ");
                sql.Append("CAST(NULL AS datetime) As AttDate4, ");
                sql.Append("CAST(NULL AS datetime) As AttDate5, ");
                sql.Append("CAST(0 AS bit) As AttBool1, ");
                sql.Append("CAST(0 AS bit) As AttBool2, ");
                sql.Append("CAST(0 AS bit) As AttBool3, ");
                sql.Append("CAST(0 AS bit) As AttBool4, ");
                sql.Append("CAST(0 AS bit) As AttBool5, ");
                sql.Append("CAST(0 AS bit) As AttBool6, ");
                sql.Append("CAST(0 AS bit) As AttBool7, ");
                sql.Append("CAST(0 AS bit) As AttBool8, ");
                sql.Append("CAST(0 AS bit) As AttBool9, ");
                sql.Append("CAST(0 AS bit) As AttBool10 ");
            }

            sql.AppendFormat("INTO {0} FROM PRDDocTesteDettaglioMovimentazione DM WHERE 1=0 ", TempTablePlaceHolder);

            // The key DettagliMovimentazioneTeste is the one ToLastState uses to read this table
            // back from the result data.
            TempTable dm = CreateTempTable<Pellarex.Common.RigaDettaglioMovimentazioneTempTable>("DettagliMovimentazioneTeste", sql.ToString());

            mResultEntity.Data.Add(dm);

            sql.Clear();
            // Same shape as the head detail table but built from PRDDocDettaglioMovimentazione and
            // without the two unbilled-quantity columns. The material branch of
            // CompilaDettaglioMovimentazione does not select them from this table.
            sql.Append("SELECT DM.*, CAST(0 As int) As DettaglioSostituzione, CAST('' As varchar(50)) As Lotto, CAST('' As varchar(50)) As Matricola, CAST('' As varchar(50)) As CodMatricolaEsterna, CAST(0 As Int) As Anno, CAST(0 As Bit) As DettaglioFittizioDaImportazione, CAST(0 As int) As TipoDocumentoCollegato, CAST(0 As Int) As IdRigaDocumentoCollegata, CAST(0 As Int) As IdDocumentoCollegato, ");
            sql.Append("CAST('' As varchar(50)) As DescrizioneDettaglio, CAST(0 As Int) As IdAnagrafica, CAST(NULL As DATETIME) As DataProduzione, CAST(NULL As DATETIME) As DataCarico, CAST(NULL As DATETIME) As DataScadenza, CAST('' As varchar(100)) As Riferimento, CAST(0 As smallint) As StatoQualita ");

            if (parametriAzienda.AbilitaGestioneAttributiDettagli)
            {
                sql.Append(",");
                sql.Append("CAST('' AS varchar(max)) As AttText1, ");
                sql.Append("CAST('' AS varchar(max)) As AttText2, ");
                sql.Append("CAST('' AS varchar(max)) As AttText3, ");
                sql.Append("CAST('' AS varchar(max)) As AttText4, ");
                sql.Append("CAST('' AS varchar(max)) As AttText5, ");
                sql.Append("CAST('' AS varchar(max)) As AttText6, ");
                sql.Append("CAST('' AS varchar(max)) As AttText7, ");
                sql.Append("CAST('' AS varchar(max)) As AttText8, ");
                sql.Append("CAST('' AS varchar(max)) As AttText9, ");
                sql.Append("CAST('' AS varchar(max)) As AttText10, ");
                sql.Append("CAST(0 AS decimal(19,8)) As AttNum1, ");
                sql.Append("CAST(0 AS decimal(19,8)) As AttNum2, ");
                sql.Append("CAST(0 AS decimal(19,8)) As AttNum3, ");
                sql.Append("CAST(0 AS decimal(19,8)) As AttNum4, ");
                sql.Append("CAST(0 AS decimal(19,8)) As AttNum5, ");
                sql.Append("CAST(NULL AS datetime) As AttDate1, ");
                sql.Append("CAST(NULL AS datetime) As AttDate2, ");
                sql.Append("CAST(NULL AS datetime) As AttDate3, ");
                sql.Append("CAST(NULL AS datetime) As AttDate4, ");
                sql.Append("CAST(NULL AS datetime) As AttDate5, ");
                sql.Append("CAST(0 AS bit) As AttBool1, ");
                sql.Append("CAST(0 AS bit) As AttBool2, ");
                sql.Append("CAST(0 AS bit) As AttBool3, ");
                sql.Append("CAST(0 AS bit) As AttBool4, ");
                sql.Append("CAST(0 AS bit) As AttBool5, ");
                sql.Append("CAST(0 AS bit) As AttBool6, ");
                sql.Append("CAST(0 AS bit) As AttBool7, ");
                sql.Append("CAST(0 AS bit) As AttBool8, ");
                sql.Append("CAST(0 AS bit) As AttBool9, ");
                sql.Append("CAST(0 AS bit) As AttBool10 ");
            }

            sql.AppendFormat("INTO {0} FROM PRDDocDettaglioMovimentazione DM WHERE 1=0 ", TempTablePlaceHolder);

            TempTable dmr = CreateTempTable<Pellarex.Common.RigaDettaglioMovimentazioneTempTable>("DettagliMovimentazioneRighe", sql.ToString());

            mResultEntity.Data.Add(dmr);

            //Contollo che sia stata popolata la tabella master nel caso in cui la selezione filtri sia vuota.
            if (Entity.OrdiniProduzione.Master.IsEmpty)
            {
                // The error makes MessageList.HasErrors true, which stops ToLastState before
                // selection and posting. The CurrentState entry asks the client to go back to
                // Filtri.
                mResultEntity.MessageList.Add(new MessageItem("Non è stato trovato nessun documento per i filtri di ricerca impostati", -1, MessageType.Error));
                mResultEntity.Data.Add("CurrentState", "Filtri");
            }

            // The order table is reloaded and returned even when it is empty, alongside the error.
            Refresh(Entity.OrdiniProduzione);
            mResultEntity.Data.Add(Entity.OrdiniProduzione);
            return mResultEntity;
        }

        /// <summary>
        /// Marks every head and every material row as selected, with no filter, so that a direct
        /// jump to the last state posts everything the filters loaded.
        /// </summary>
        protected virtual void SelezionaFasiDaAvanzare()
        {
            DataDB dataDB = DataDBFactory.DBCreate();
            StringBuilder sb = new StringBuilder();
        
            sb.Append("UPDATE T ");
            sb.Append("SET IsSelected = 1 ");
            sb.AppendFormat("FROM {0} T ", Entity.OrdiniProduzione.Master.TableName);
            dataDB.ExecuteCommand(sb.ToString());

            sb.Append("UPDATE R ");
            sb.Append("SET IsSelected = 1 ");
            sb.AppendFormat("FROM {0} R ", Entity.OrdiniProduzione.Slave.TableName);
            dataDB.ExecuteCommand(sb.ToString());
        }

        /// <summary>
        /// Runs the real posting after a direct jump, timing it in the log under the engine's item
        /// name. The Simulazione entry is opened and closed at once, while the Esito entry spans
        /// the whole posting. Esito runs only if no error is already in mResultEntity, and its
        /// result then replaces mResultEntity.
        /// </summary>
        protected virtual void EseguiToLastStateSimulazione()
        {
            Pellarex.Common.Logger.StopTime(Pellarex.Common.Logger.StartTime("Simulazione", mItemName));

            if (!mResultEntity.MessageList.HasErrors)
            {
                long idTrace = Pellarex.Common.Logger.StartTime("Esito", mItemName);

                Entity.ListaControllo = false;

                mResultEntity = Esito();

                Pellarex.Common.Logger.StopTime(idTrace);
            }
        }

        /// <summary>
        /// Builds and processes one warehouse movement per selected order. For each order it fills
        /// rows and details from the temp tables, fills a fresh movement entity, and checks it. A
        /// valid movement is either listed (control list) or saved in a transaction, with optional
        /// forced closing of the order. Invalid movements and save failures go to the negative
        /// outcome table with their messages. The refreshed outcome tables are returned, and the
        /// database is written only when ListaControllo is false.
        /// </summary>
        protected virtual ResultEntity Esito()
        {
            DataDB dataDB = DataDBFactory.DBCreate();

            ResultEntity resultEntity = new ResultEntity();
            StringBuilder sb = new StringBuilder();
      
            MovimentiMagazzinoEngine movimentiMagazzinoEngine;
            MovimentiMagazzinoEntity movimentiMagazzinoEntity;

            TempTable esitoPositivo = Entity.EsitoPositivo;
            TempTable1N esitoNegativo = Entity.EsitoNegativo;

            // The negative table alone decides whether both outcome tables must be created. If it
            // exists, the positive table is expected to exist as well and both are only emptied,
            // so results from a previous run never mix with this one.
            if (esitoNegativo == null)
            {
                esitoPositivo = CreaTabelleEsitoPositivo();
                esitoNegativo = CreaTabelleEsitoNegativo();
            }
            else
            {
                SvuotaTabelleEsito(esitoPositivo, esitoNegativo);
            }

            sb.Clear();
            // Selected heads grouped by IdDoc together with their settings columns give one row
            // per distinct combination, and each row becomes one movement. TipoAvanzamento is
            // injected as a constant column from the parameter below so the mapped object carries
            // it.
            sb.Append("SELECT TipoAvanzamento = @TipoAvanzamento, IdDoc, Causale = CodCausaleCaricoPF, Deposito = CodDepCaricoPF, NumeroDocumento, ValorizConsuntivo, ValorizConsuntivoFasi, CodCausaleAnaCom, CodCommessa, CodSottoCommessa, Prelievo = PrelievoWIP, GeneraAnaliticaComPrelVers, ");
            sb.Append("CodDepSfrido As DepositoSfrido, CodDepSfrido_GestisceUbicazioni As DepositoSfrido_GestisceUbicazioni, CodDepSfrido_NumeroCoordinate As DepositoSfrido_NumeroCoordinate, CodDepSfrido_UbicazioniFacoltative As DepositoSfrido_UbicazioniFacoltative, ");
            sb.Append("CodCausaleSfrido As CausaleSfrido, CodCausaleSfrido_FlagQtaDisponibile As CausaleSfrido_FlagQtaDisponibile, CodCausaleSfrido_MovDaDepADep As CausaleSfrido_MovDaDepADep, TipoValorizzazioneAnalitica, MovimentoAnaliticoDettagliato, ForzaChiusura ");
            sb.AppendFormat("FROM {0} ", Entity.OrdiniProduzione.Master.TableName);
            sb.Append("WHERE IsSelected <> 0 GROUP BY IdDoc, CodCausaleCaricoPF, CodDepCaricoPF, NumeroDocumento, ValorizConsuntivo, ValorizConsuntivoFasi, CodCausaleAnaCom, CodCommessa, CodSottoCommessa, PrelievoWIP, GeneraAnaliticaComPrelVers, ");
            sb.Append("CodDepSfrido, CodDepSfrido_GestisceUbicazioni, CodDepSfrido_NumeroCoordinate, CodDepSfrido_UbicazioniFacoltative, CodCausaleSfrido, CodCausaleSfrido_FlagQtaDisponibile, CodCausaleSfrido_MovDaDepADep, TipoValorizzazioneAnalitica, MovimentoAnaliticoDettagliato, ForzaChiusura ");

            // Every movement produced here is marked as an advance by order.
            DataParameter parTipoAvanzamento = new DataParameter("TipoAvanzamento", DataType.Int, TipoAvanzamento.Ordine);

            foreach (MovimentoMagazzinoAvanzamentoOrdineProduzione movimentoMagazzinoAvanzamentoOrdineProduzione in dataDB.ExecuteRead<List<MovimentoMagazzinoAvanzamentoOrdineProduzione>>(sb.ToString(), parTipoAvanzamento))
            {
                // The wizard's registration date overrides whatever the head carried, so all
                // movements of one run share the same date.
                movimentoMagazzinoAvanzamentoOrdineProduzione.DataRegistrazione = Entity.DataRegistrazione;

                // The three fill steps must run in this order on the same object: rows first, then
                // movement details (lots, serials, locations), then fulfilment links. They all
                // read only selected rows of this IdDoc from the temp tables.
                CompilaRighe(movimentoMagazzinoAvanzamentoOrdineProduzione);
                CompilaDettaglioMovimentazione(movimentoMagazzinoAvanzamentoOrdineProduzione);
                CompilaDettaglioEvasione(movimentoMagazzinoAvanzamentoOrdineProduzione);

                // Passes the head detail temp table name so the movement layer can find details
                // the user edited for the finished product.
                movimentoMagazzinoAvanzamentoOrdineProduzione.DettagliMovimentazioneTestaTableName = Entity.DettagliMovimentazioneTeste.TableName;

                // A new engine per order keeps each movement's entity and validation state
                // separate from the previous one.
                movimentiMagazzinoEngine = CreateEngine<MovimentiMagazzinoEngine>("MovimentiMagazzino");

                // Nell'ExecuteRead viene configurata l'entity mentre l'update passa al layer direttamente l'entity senza coinvolgere il processo di configurazione.
                movimentiMagazzinoEngine.LinkedEngineName = "Movimento di Magazzino generato dal Versamento Prodotti Finiti";
                // The read yields a movement entity that FillMovimentoMagazzinoEntity then
                // populates from the order data collected above.
                movimentiMagazzinoEntity = movimentiMagazzinoEngine.ExecuteRead<MovimentiMagazzinoEntity>();

                MovimentoMagazzinoPrepare movimentoMagazzinoPrepare = CreateDataLayer<MovimentoMagazzinoPrepare>("MovimentoMagazzinoPrepare");
                movimentoMagazzinoPrepare.FillMovimentoMagazzinoEntity(movimentoMagazzinoAvanzamentoOrdineProduzione, movimentiMagazzinoEntity);

                // Extension point for subclasses. It runs after the entity is filled and before
                // validation, so custom values are checked together with the rest.
                CompilaCampiPersonalizzati(movimentiMagazzinoEntity, movimentoMagazzinoAvanzamentoOrdineProduzione.IdDocumento);

                // In the control list warnings always stay on so the user sees them. When posting,
                // warnings are suppressed unless WarningBloccanti is set; for example,
                // WarningBloccanti false gives WarningOff true and warnings no longer stop the
                // save.
                if (Entity.ListaControllo)
                {
                    movimentiMagazzinoEntity.WarningOff = false;
                }
                else
                {
                    movimentiMagazzinoEntity.WarningOff = !Entity.WarningBloccanti;
                }

                // These messages feed the negative outcome if validation fails. On a save
                // exception the exception text is appended to them.
                MessageList messageList = movimentiMagazzinoEngine.ExecuteCheckEntity();

                if (movimentiMagazzinoEntity.IsValidated)
                {
                    if (!Entity.ListaControllo)
                    {
                        try
                        {
                            // The movement save and the optional order closing share this
                            // connection and transaction, so either both are committed or both are
                            // rolled back.
                            dataDB.Open();
                            dataDB.BeginTransaction();

                            movimentiMagazzinoEngine.ExecuteUpdate(dataDB);

                            //  Verifico se devo forzare la chiusura dell'OP 
                            if (movimentoMagazzinoAvanzamentoOrdineProduzione.ForzaChiusura)
                            {
                                // Forced closing re-reads the production order, marks it modified
                                // and sets ForzaStatoChiuso with warnings off. If its own check
                                // fails, the closing is skipped and the movement is still
                                // committed.
                                OrdineProduzioneEngine ordineProduzioneEngine = CreateEngine<OrdineProduzioneEngine>("OrdineProduzione");
                                OrdineProduzioneEntity ordineProduzioneEntity = ordineProduzioneEngine.ExecuteRead<OrdineProduzioneEntity>(movimentoMagazzinoAvanzamentoOrdineProduzione.IdDocumento);

                                ordineProduzioneEntity.EntityState = CardEntityState.Modified;
                                ordineProduzioneEntity.OpzioniDocumento.ForzaStatoChiuso = movimentoMagazzinoAvanzamentoOrdineProduzione.ForzaChiusura;
                                ordineProduzioneEntity.WarningOff = true;

                                ordineProduzioneEngine.ExecuteCheckEntity();
                                
                                if (ordineProduzioneEntity.IsValidated)
                                {
                                    ordineProduzioneEngine.ExecuteUpdate(dataDB);
                                }
                            }

                            dataDB.CommitTransaction();

                            // The positive row is written only after commit, so a listed
                            // registration number refers to a saved movement.
                            RiempiTabellaEsitoPositivo(resultEntity, esitoPositivo, movimentiMagazzinoEntity);
                        }
                        catch (System.Exception ex)
                        {
                            // The exception can arise before BeginTransaction, for example in
                            // Open, so rollback is attempted only when a transaction is active.
                            if (dataDB.IsTranctionActive)
                            {
                                dataDB.RollbackTransaction();
                            }

                            // The exception text is passed as the argument of the "{0}" format
                            // rather than as the format itself, so braces inside the message are
                            // not interpreted.
                            MessageItem messageItem = new MessageItem("{0}", -1, MessageType.Error, ex.Message.ToString());
                            messageList.Add(messageItem);
                            RiempiTabelleEsitoNegativo(resultEntity, esitoNegativo, movimentiMagazzinoEntity, messageList);
                        }
                        finally
                        {
                            // The connection is closed after each order. The foreach enumerates a
                            // list already fully read, so closing does not affect the loop.
                            dataDB.Close();
                        }
                    }
                    else
                    {
                        // Control-list path: the validated but unsaved movement is listed as
                        // positive with whatever identifiers and numbers the entity holds at this
                        // point.
                        RiempiTabellaEsitoPositivo(resultEntity, esitoPositivo, movimentiMagazzinoEntity);
                    }
                }
                else
                {
                    RiempiTabelleEsitoNegativo(resultEntity, esitoNegativo, movimentiMagazzinoEntity, messageList);
                }
            }

            // Both tables are reloaded after all orders so the client sees every row inserted
            // during the loop.
            Refresh(esitoPositivo);
            Refresh(esitoNegativo);

            resultEntity.Data.Add(esitoPositivo);
            resultEntity.Data.Add(esitoNegativo);

            return resultEntity;
        }

        /// <summary>
        /// Copies company-level settings onto the entity from the warehouse, bill-of-materials,
        /// production and general parameter groups. GestioneSovraProduzione drives the
        /// over-production check in CheckVersamento.
        /// </summary>
        private void LeggiParametri()
        {
            ParametriAziendaMagazzino parametriAziendaMagazzino = AlbeTorCommon.GetParametriAziendaMagazzino(AlbeTor);
            Entity.AbilitaGestioneDateValidita = parametriAziendaMagazzino.AbilitaGestioneDateValidita;
            Entity.AbilitaFattoreConversioneVariabile = parametriAziendaMagazzino.AbilitaFattoreConversioneVariabile;

            ParametriAziendaDistintaBase parametriAziendaDistintaBase = AlbeTorCommon.GetParametriAziendaDistintaBase(AlbeTor);
            Entity.GestioneRevisioni = parametriAziendaDistintaBase.GestioneRevisioni;

            ParametriAziendaProduzione parametriAziendaProduzione = AlbeTorCommon.GetParametriAziendaProduzione(AlbeTor);
            Entity.GestioneSovraProduzione = parametriAziendaProduzione.SovraProduzione;

            Entity.ModificaQtaRigaQtaDettagli = AlbeTorCommon.GetParametriAzienda(AlbeTor).ModificaQtaRigaQtaDettagli;
        }

        /// <summary>
        /// Adds the calculation date, an availability flag that is always true, and six code ranges
        /// to mParameters. The ranges cover articles and document numbers, each for plain orders,
        /// the _IC set (ATTDocTeste) and the _MPS set (PRDMPSTeste). CodBetween is given the
        /// entity's From/To values, the field length from the From attribute, and the table and
        /// column to resolve against. A non-empty result is read at indexes 0 and 1 as lower and
        /// upper bound, so it must then hold at least two items. An empty result leaves that
        /// parameter pair out entirely.
        /// </summary>
        private void SetParametriRefresh()
        {
            // The registration date is the reference date for the calculations done by the order
            // query.
            mParameters.Add(new DataParameter("@DataCalcolo", DataType.Date, Entity.DataRegistrazione));
            mParameters.Add(new DataParameter("@CalcolaDisponibile", DataType.Boolean, true));

            // Articolo per range
            UtilityGestionaleDataLayer utilityGestionaleDataLayer = CreateDataLayer<UtilityGestionaleDataLayer>("UtilityGestionaleDataLayer");
            List<string> listCodArt = utilityGestionaleDataLayer.CodBetween(Entity.ArticoloDa, Entity.ArticoloA, Entity.GetStringLenFromAttribute("ArticoloDa"), true, "MAGAnagraficaArticoli", "CodArt");

            if (listCodArt.Count > 0)
            {
                mParameters.Add(new DataParameter("@ArticoloDa", DataType.String, listCodArt[0]));
                mParameters.Add(new DataParameter("@ArticoloA", DataType.String, listCodArt[1]));
            }

            // NumeroDocumento per range
            List<string> listNrDoc = utilityGestionaleDataLayer.CodBetween(Entity.NumeroDocumentoDa, Entity.NumeroDocumentoA, Entity.GetStringLenFromAttribute("NumeroDocumentoDa"), true, "PRDDocTeste", "NumeroDocumento");

            if (listNrDoc.Count > 0)
            {
                mParameters.Add(new DataParameter("@NumeroDocumentoDa", DataType.String, listNrDoc[0]));
                mParameters.Add(new DataParameter("@NumeroDocumentoA", DataType.String, listNrDoc[1]));
            }

            // Articolo per range
            List<string> listCodArtIC = utilityGestionaleDataLayer.CodBetween(Entity.ArticoloDa_IC, Entity.ArticoloA_IC, Entity.GetStringLenFromAttribute("ArticoloDa_IC"), true, "MAGAnagraficaArticoli", "CodArt");

            if (listCodArtIC.Count > 0)
            {
                mParameters.Add(new DataParameter("@ArticoloDa_IC", DataType.String, listCodArtIC[0]));
                mParameters.Add(new DataParameter("@ArticoloA_IC", DataType.String, listCodArtIC[1]));
            }

            // NumeroDocumento per range
            List<string> listNrDocIC = utilityGestionaleDataLayer.CodBetween(Entity.NumeroDocumentoDa_IC, Entity.NumeroDocumentoA_IC, Entity.GetStringLenFromAttribute("NumeroDocumentoDa_IC"), true, "ATTDocTeste", "NumeroDocumento");

            if (listNrDocIC.Count > 0)
            {
                mParameters.Add(new DataParameter("@NumeroDocumentoDa_IC", DataType.String, listNrDocIC[0]));
                mParameters.Add(new DataParameter("@NumeroDocumentoA_IC", DataType.String, listNrDocIC[1]));
            }

            // Articolo per range
            List<string> listCodArtMPS = utilityGestionaleDataLayer.CodBetween(Entity.ArticoloDa_MPS, Entity.ArticoloA_MPS, Entity.GetStringLenFromAttribute("ArticoloDa_MPS"), true, "MAGAnagraficaArticoli", "CodArt");

            if (listCodArtMPS.Count > 0)
            {
                mParameters.Add(new DataParameter("@ArticoloDa_MPS", DataType.String, listCodArtMPS[0]));
                mParameters.Add(new DataParameter("@ArticoloA_MPS", DataType.String, listCodArtMPS[1]));
            }

            // NumeroDocumento per range
            List<string> listNrDocMPS = utilityGestionaleDataLayer.CodBetween(Entity.NumeroDocumentoDa_MPS, Entity.NumeroDocumentoA_MPS, Entity.GetStringLenFromAttribute("NumeroDocumentoDa_MPS"), true, "PRDMPSTeste", "NumeroMPS");

            if (listNrDocMPS.Count > 0)
            {
                mParameters.Add(new DataParameter("@NumeroDocumentoDa_MPS", DataType.String, listNrDocMPS[0]));
                mParameters.Add(new DataParameter("@NumeroDocumentoA_MPS", DataType.String, listNrDocMPS[1]));
            }
        }

        /// <summary>
        /// Builds the movement rows for one order. The first query yields the finished-product load
        /// row from the head, with IdRiga 1, TipoRiga 0, the load deposit and cause, Qta from
        /// QtaDaVersare, conversion factor 1 and unit value 0. The second appends the material
        /// unload rows from the slave table with their own deposit, cause, quantity and conversion
        /// data. IdDoc is exposed as IdMovMag so rows and movement share the order's id.
        /// </summary>
        private void CompilaRighe(MovimentoMagazzinoAvanzamentoOrdineProduzione movimentoMagazzinoAvanzamentoOrdineProduzione)
        {
            StringBuilder sqlSelect = new StringBuilder();
            DataDB db = DataDBFactory.DBCreate();

            sqlSelect.Clear();
            sqlSelect.Append("SELECT  IdDoc As IdMovMag, 1 AS IdRiga, 0 AS TipoRiga, CodArt, Descrizione, CodUnMis, CodUnMis As CodUnMisBase, ");
            sqlSelect.Append("CodDepCaricoPF As CodDep1, CodDepCaricoPF_GestisceUbicazioni As Deposito1_GestisceUbicazioni, CodDepCaricoPF_NumeroCoordinate As Deposito1_NumeroCoordinate, CodDepCaricoPF_UbicazioniFacoltative As Deposito1_UbicazioniFacoltative, ");
            sqlSelect.Append("CodCausaleCaricoPF As CodCausale1, CodCausaleCaricoPF_FlagQtaDisponibile As Causale1_FlagQtaDisponibile, CodCausaleCaricoPF_MovDaDepADep As Causale1_MovDaDepADep, ");
            sqlSelect.Append("QtaDaVersare As Qta, QtaDaVersare AS QtaBase,  QtaNonFatturata, CAST(1 AS Decimal(19,8)) As FattoreConversione, CAST(0 AS bit) As FattoreConversioneVariabile, CAST(0 AS Decimal(19,8)) As ValUnit, TipoValCostoPF AS TipoValorizzazione, ");
            // The automatic flag is true when either the load or the unload automatic setting is
            // non-zero; for example, load 0 and unload 1 gives 1. The same rule is applied to
            // serial numbers on the next line.
            sqlSelect.Append("GestitoLotti, LottiAutomatici = CASE WHEN (LottiCaricoAutomatico <> 0 OR LottiScaricoAutomatico <> 0 ) THEN CAST(1 AS bit) ELSE CAST(0 AS bit) END, GeneraCodiceLottoPreSalvataggio, LottiCaricoAutomatico, LottiScaricoAutomatico, CodClasseNumerazioneLotti, ");
            sqlSelect.Append("GestitoMatricole, MatricoleAutomatiche = CASE WHEN (MatricoleCaricoAutomatico <> 0 OR MatricoleScaricoAutomatico <> 0 ) THEN CAST(1 AS bit) ELSE CAST(0 AS bit) END, GeneraCodiceMatricolaPreSalvataggio, MatricoleCaricoAutomatico, MatricoleScaricoAutomatico, CodClasseNumerazioneMatricole, ");
            sqlSelect.Append("GestitoVarianti, NrVarianti, CodCommessa, CodSottoCommessa ");
            sqlSelect.AppendFormat("FROM {0} ", Entity.OrdiniProduzione.Master.TableName);
            // A head with QtaDaVersare of zero yields no finished-product row. CheckVersamento
            // rejects such selections before this point.
            sqlSelect.Append("WHERE IsSelected <> 0 AND IdDoc = @IdDoc AND QtaDaVersare > 0 ");
            movimentoMagazzinoAvanzamentoOrdineProduzione.Righe = db.ExecuteRead<List<RigaDocumentoAvanzamento>>(sqlSelect.ToString(), new DataParameter("IdDoc", DataType.Int, movimentoMagazzinoAvanzamentoOrdineProduzione.IdDocumento));


            sqlSelect.Clear();
            sqlSelect.Append("SELECT DISTINCT IdDoc As IdMovMag, IdRiga, TipoRiga, CodArt, Descrizione, CodUnMis, CodUnMisBase, ");
            sqlSelect.Append("CodDepScarico As CodDep1, CodDepScarico_GestisceUbicazioni As Deposito1_GestisceUbicazioni, CodDepScarico_NumeroCoordinate As Deposito1_NumeroCoordinate, CodDepScarico_UbicazioniFacoltative As Deposito1_UbicazioniFacoltative, ");
            sqlSelect.Append("CodCausaleScarico As CodCausale1, CodCausaleScarico_FlagQtaDisponibile As Causale1_FlagQtaDisponibile, CodCausaleScarico_MovDaDepADep As Causale1_MovDaDepADep, ");
            sqlSelect.Append("QtaDaScaricare As Qta, QtaDaScaricareBase As QtaBase, FattoreConversione, FattoreConversioneVariabile, PercSfrido, ");
            sqlSelect.Append("ValUnit, TipoValCostoMP AS TipoValorizzazione, ");
            sqlSelect.Append("GestitoLotti, LottiAutomatici = CASE WHEN (LottiCaricoAutomatico <> 0 OR LottiScaricoAutomatico <> 0 ) THEN CAST(1 AS bit) ELSE CAST(0 AS bit) END, GeneraCodiceLottoPreSalvataggio, LottiCaricoAutomatico, LottiScaricoAutomatico, CodClasseNumerazioneLotti, ");
            sqlSelect.Append("GestitoMatricole, MatricoleAutomatiche = CASE WHEN (MatricoleCaricoAutomatico <> 0 OR MatricoleScaricoAutomatico <> 0 ) THEN CAST(1 AS bit) ELSE CAST(0 AS bit) END, GeneraCodiceMatricolaPreSalvataggio, MatricoleCaricoAutomatico, MatricoleScaricoAutomatico, CodClasseNumerazioneMatricole, ");
            sqlSelect.Append("GestitoVarianti, NrVarianti, CodCommessa, CodSottoCommessa, Provenienza ");
            sqlSelect.AppendFormat("FROM {0} ", Entity.OrdiniProduzione.Slave.TableName);
            // Material rows with TempTableColumnState 3 or with nothing to unload are skipped. The
            // ORDER BY keeps materials in row order after the finished-product row.
            sqlSelect.Append("WHERE IsSelected <> 0 AND IdDoc = @IdDoc  AND QtaDaScaricare > 0 AND TempTableColumnState <> 3 ");
            sqlSelect.Append("ORDER BY IdDoc, IdRiga");
            movimentoMagazzinoAvanzamentoOrdineProduzione.Righe.AddRange(db.ExecuteRead<List<RigaDocumentoAvanzamento>>(sqlSelect.ToString(), new DataParameter("IdDoc", DataType.Int, movimentoMagazzinoAvanzamentoOrdineProduzione.IdDocumento)));
        }

        /// <summary>
        /// Collects lot, serial, location and variant details for one order, first for the finished
        /// product and then for the materials. Each part subtracts quantities already fulfilled,
        /// taken from the fulfilment tables, from the stored detail quantities. When a detail temp
        /// table exists, stored details of documents or rows that have edited entries are excluded
        /// and the edited entries are appended with UNION ALL. The resulting list is appended to,
        /// never replaced, between the two parts.
        /// </summary>
        private void CompilaDettaglioMovimentazione(MovimentoMagazzinoAvanzamentoOrdineProduzione movimentoMagazzinoAvanzamentoOrdineProduzione)
        {
            StringBuilder sqlSelect = new StringBuilder();

            DataDB db = DataDBFactory.DBCreate();
            ParametriAzienda parametriAzienda = AlbeTorCommon.GetParametriAzienda(AlbeTor);

            sqlSelect.Clear();
            // A CTE must start its own statement in T-SQL, so the leading semicolon protects it if
            // the text is ever preceded by another statement. The CTE sums fulfilled quantities
            // per detail key (IdDoc, IdRiga, NrDettaglio, NrDettaglioMov) for documents present in
            // the order table.
            sqlSelect.Append(";WITH CTE_PRDDocTesteDettaglioEvasione AS( ");
            sqlSelect.Append("    SELECT DISTINCT DE.IdDoc, DE.IdRiga, DE.NrDettaglio, DE.NrDettaglioMov, ");
            sqlSelect.Append("        QtaDettaglio = SUM(DE.QtaDettaglio), QtaDettaglioBase = SUM(DE.QtaDettaglioBase), ");
            sqlSelect.Append("        Qta = SUM(DE.Qta), QtaBase = SUM(DE.QtaBase) ");
            sqlSelect.Append("    FROM PRDDocTesteDettaglioEvasione DE ");
            sqlSelect.AppendFormat("INNER JOIN {0} AS Simulazione ON DE.IdDoc = Simulazione.IdDoc ", Entity.OrdiniProduzione.Master.TableName);
            sqlSelect.Append("    GROUP BY DE.IdDoc, DE.IdRiga, DE.NrDettaglio, DE.NrDettaglioMov    ) ");
            sqlSelect.Append("SELECT DISTINCT ");
            sqlSelect.Append("Dettagli.IdDoc, Dettagli.IdRiga, Dettagli.NrDettaglio,  ");
            sqlSelect.Append("Dettagli.NrDettaglioMov, ");
            sqlSelect.Append("Dettagli.QtaDettaglio, Dettagli.QtaDettaglioBase, Dettagli.QtaNonFatturata, Dettagli.QtaNonFatturataBase, Dettagli.FattoreConversione, Dettagli.IdMatricola, Dettagli.IdLotto, Dettagli.IdCoordinataX,  ");
            sqlSelect.Append("Dettagli.IdCoordinataY, Dettagli.IdCoordinataZ, Dettagli.IdCoordinataW, Dettagli.IdVariante1, Dettagli.IdVariante2, Dettagli.IdVariante3, Dettagli.IdVariante4, Dettagli.IdVariante5, Dettagli.Attributo, Dettagli.CodCommessa, Dettagli.CodSottoCommessa, Dettagli.NrDettaglioMovLink,  ");
            sqlSelect.Append("Dettagli.NrRigaDettaglioFiltrato, Dettagli.Articolo, Dettagli.Lotto, Dettagli.Matricola, Dettagli.CoordinataX, Dettagli.CoordinataY,  ");
            sqlSelect.Append("Dettagli.CoordinataZ, Dettagli.CoordinataW, Dettagli.Variante1, Dettagli.Variante2, Dettagli.Variante3, Dettagli.Variante4, Dettagli.Variante5,  ");
            sqlSelect.Append("Dettagli.DescrizioneDettaglio, Dettagli.IdAnagrafica, Dettagli.DataProduzione, Dettagli.DataCarico, Dettagli.DataScadenza, Dettagli.Riferimento, Dettagli.StatoQualita, Dettagli.FlagQtaDisponibile, Dettagli.QtaGiacenza, Dettagli.QtaGiacenzaBase,  ");
            sqlSelect.Append("Dettagli.CriterioScarico, Dettagli.DettaglioSostituzione, Dettagli.DettaglioFittizioDaImportazione, Dettagli.RigaSostituita,  ");
            sqlSelect.Append("Dettagli.TipoDocumentoCollegato, Dettagli.IdRigaDocumentoCollegata, Dettagli.IdDocumentoCollegato ");

            // The outer select lists attributes only when the feature is on, matching the columns
            // both inner branches produce under the same flag.
            if (parametriAzienda.AbilitaGestioneAttributiDettagli)
            {
                sqlSelect.Append(", Dettagli.AttText1, Dettagli.AttText2, Dettagli.AttText3, Dettagli.AttText4, Dettagli.AttText5, Dettagli.AttText6, Dettagli.AttText7, Dettagli.AttText8, Dettagli.AttText9, Dettagli.AttText10, ");
                sqlSelect.Append("Dettagli.AttNum1, Dettagli.AttNum2, Dettagli.AttNum3, Dettagli.AttNum4, Dettagli.AttNum5, Dettagli.AttDate1, Dettagli.AttDate2, Dettagli.AttDate3, Dettagli.AttDate4, Dettagli.AttDate5, Dettagli.AttBool1, Dettagli.AttBool2, Dettagli.AttBool3, Dettagli.AttBool4, Dettagli.AttBool5, Dettagli.AttBool6,  ");
                sqlSelect.Append("Dettagli.AttBool7, Dettagli.AttBool8, Dettagli.AttBool9, Dettagli.AttBool10 ");
            }

            sqlSelect.Append("FROM( ");
            sqlSelect.Append("SELECT DISTINCT DM.IdDoc, DM.IdRiga, DM.NrDettaglio, ");
            // Residual quantity is the stored detail quantity minus what was already fulfilled;
            // for example, 10 stored and 4 fulfilled gives 6. Unbilled quantities are reset to 0
            // for details read from the database.
            sqlSelect.Append("DM.NrDettaglioMov, QtaDettaglio = DM.QtaDettaglio - DE.Qta, QtaDettaglioBase = DM.QtaDettaglioBase - DE.QtaBase, CAST(0 As decimal(19,8)) As QtaNonFatturata, CAST(0 As decimal(19,8)) As QtaNonFatturataBase, DM.FattoreConversione, ");
            sqlSelect.Append("DM.IdMatricola, DM.IdLotto, DM.IdCoordinataX, DM.IdCoordinataY, DM.IdCoordinataZ, DM.IdCoordinataW, ");
            sqlSelect.Append("DM.IdVariante1, DM.IdVariante2, DM.IdVariante3, DM.IdVariante4, DM.IdVariante5, DM.Attributo, DM.CodCommessa, DM.CodSottoCommessa, ");
            sqlSelect.Append("DM.NrDettaglioMovLink, DM.NrRigaDettaglioFiltrato, ");
            sqlSelect.Append("T.CodArt AS Articolo, AL.CodLotto Lotto, AM.CodMatricola Matricola, ");
            sqlSelect.Append("CX.Descrizione CoordinataX, CY.Descrizione CoordinataY, CZ.Descrizione CoordinataZ, CW.Descrizione CoordinataW, ");
            sqlSelect.Append("V1.Descrizione Variante1, V2.Descrizione Variante2, V3.Descrizione Variante3, V4.Descrizione Variante4, V5.Descrizione Variante5, ");
            // The lot wins when both ids are positive. A detail with neither a lot nor a serial
            // gets NULL in each of these columns.
            sqlSelect.Append("CASE WHEN DM.IdLotto > 0 THEN AL.Descrizione WHEN DM.IdMatricola > 0 THEN AM.Descrizione END As DescrizioneDettaglio, ");
            sqlSelect.Append("CASE WHEN DM.IdLotto > 0 THEN AL.IdAnagrafica WHEN DM.IdMatricola > 0 THEN AM.IdAnagrafica END As IdAnagrafica, ");
            sqlSelect.Append("CASE WHEN DM.IdLotto > 0 THEN AL.DataProduzione WHEN DM.IdMatricola > 0 THEN AM.DataProduzione END As DataProduzione, ");
            sqlSelect.Append("CASE WHEN DM.IdLotto > 0 THEN AL.DataCarico WHEN DM.IdMatricola > 0 THEN AM.DataCarico END As DataCarico, ");
            sqlSelect.Append("CASE WHEN DM.IdLotto > 0 THEN AL.DataScadenza WHEN DM.IdMatricola > 0 THEN AM.DataScadenza END As DataScadenza, ");
            sqlSelect.Append("CASE WHEN DM.IdLotto > 0 THEN AL.Riferimento WHEN DM.IdMatricola > 0 THEN AM.Riferimento END As Riferimento, ");
            sqlSelect.Append("CASE WHEN DM.IdLotto > 0 THEN AL.StatoQualita WHEN DM.IdMatricola > 0 THEN AM.StatoQualita END As StatoQualita, ");
            sqlSelect.Append("C.FlagQtaDisponibile, QtaGiacenza = CONVERT(DECIMAL(19,8),0), QtaGiacenzaBase = CONVERT(DECIMAL(19,8),0), ");
            sqlSelect.Append("CriterioScarico = 0, ");
            sqlSelect.Append("CAST(0 As int) As DettaglioSostituzione, CAST(0 As Bit) As DettaglioFittizioDaImportazione, DM.RigaSostituita, ");
            sqlSelect.Append("CAST(0 As int) As TipoDocumentoCollegato, CAST(0 As Int) As IdRigaDocumentoCollegata, CAST(0 As Int) As IdDocumentoCollegato ");

            if (parametriAzienda.AbilitaGestioneAttributiDettagli)
            {
                sqlSelect.Append(",");
                sqlSelect.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttText1 WHEN DM.IdMatricola > 0 THEN ATTM.AttText1 END As AttText1, ");
                sqlSelect.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttText2 WHEN DM.IdMatricola > 0 THEN ATTM.AttText2 END As AttText2, ");
                sqlSelect.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttText3 WHEN DM.IdMatricola > 0 THEN ATTM.AttText3 END As AttText3, ");
                sqlSelect.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttText4 WHEN DM.IdMatricola > 0 THEN ATTM.AttText4 END As AttText4, ");
                sqlSelect.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttText5 WHEN DM.IdMatricola > 0 THEN ATTM.AttText5 END As AttText5, ");
                sqlSelect.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttText6 WHEN DM.IdMatricola > 0 THEN ATTM.AttText6 END As AttText6, ");
                sqlSelect.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttText7 WHEN DM.IdMatricola > 0 THEN ATTM.AttText7 END As AttText7, ");
                sqlSelect.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttText8 WHEN DM.IdMatricola > 0 THEN ATTM.AttText8 END As AttText8, ");
                sqlSelect.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttText9 WHEN DM.IdMatricola > 0 THEN ATTM.AttText9 END As AttText9, ");
                sqlSelect.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttText10 WHEN DM.IdMatricola > 0 THEN ATTM.AttText10 END As AttText10, ");
                sqlSelect.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttNum1 WHEN DM.IdMatricola > 0 THEN ATTM.AttNum1 END As AttNum1, ");
                sqlSelect.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttNum2 WHEN DM.IdMatricola > 0 THEN ATTM.AttNum2 END As AttNum2, ");
                sqlSelect.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttNum3 WHEN DM.IdMatricola > 0 THEN ATTM.AttNum3 END As AttNum3, ");
                sqlSelect.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttNum4 WHEN DM.IdMatricola > 0 THEN ATTM.AttNum4 END As AttNum4, ");
                sqlSelect.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttNum5 WHEN DM.IdMatricola > 0 THEN ATTM.AttNum5 END As AttNum5, ");
                sqlSelect.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttDate1 WHEN DM.IdMatricola > 0 THEN ATTM.AttDate1 END As AttDate1, ");
                sqlSelect.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttDate2 WHEN DM.IdMatricola > 0 THEN ATTM.AttDate2 END As AttDate2, ");
                sqlSelect.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttDate3 WHEN DM.IdMatricola > 0 THEN ATTM.AttDate3 END As AttDate3, ");
                sqlSelect.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttDate4 WHEN DM.IdMatricola > 0 THEN ATTM.AttDate4 END As AttDate4, ");
                sqlSelect.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttDate5 WHEN DM.IdMatricola > 0 THEN ATTM.AttDate5 END As AttDate5, ");
                sqlSelect.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttBool1 WHEN DM.IdMatricola > 0 THEN ATTM.AttBool1 END As AttBool1, ");
                sqlSelect.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttBool2 WHEN DM.IdMatricola > 0 THEN ATTM.AttBool2 END As AttBool2, ");
                sqlSelect.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttBool3 WHEN DM.IdMatricola > 0 THEN ATTM.AttBool3 END As AttBool3, ");
                sqlSelect.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttBool4 WHEN DM.IdMatricola > 0 THEN ATTM.AttBool4 END As AttBool4, ");
                sqlSelect.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttBool5 WHEN DM.IdMatricola > 0 THEN ATTM.AttBool5 END As AttBool5, ");
                sqlSelect.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttBool6 WHEN DM.IdMatricola > 0 THEN ATTM.AttBool6 END As AttBool6, ");
                sqlSelect.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttBool7 WHEN DM.IdMatricola > 0 THEN ATTM.AttBool7 END As AttBool7, ");
                sqlSelect.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttBool8 WHEN DM.IdMatricola > 0 THEN ATTM.AttBool8 END As AttBool8, ");
                sqlSelect.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttBool9 WHEN DM.IdMatricola > 0 THEN ATTM.AttBool9 END As AttBool9, ");
                sqlSelect.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttBool10 WHEN DM.IdMatricola > 0 THEN ATTM.AttBool10 END As AttBool10 ");
            }

            sqlSelect.Append("FROM PRDDocTesteDettaglioMovimentazione DM ");
            sqlSelect.Append("INNER JOIN PRDDocTesteDettaglio DR ON DM.IdDoc = DR.IdDoc AND DM.IdRiga = DR.IdRiga AND DM.NrDettaglio = DR.NrDettaglio ");
            sqlSelect.Append("INNER JOIN PRDDocTeste T ON DR.IdDoc = T.IdDoc ");
            sqlSelect.Append("INNER JOIN CTE_PRDDocTesteDettaglioEvasione DE ON DM.IdDoc = DE.IdDoc AND DM.IdRiga = DE.IdRiga AND DM.NrDettaglio = DE.NrDettaglio ");
            sqlSelect.Append("AND DM.NrDettaglioMov = DE.NrDettaglioMov ");
            sqlSelect.AppendFormat("INNER JOIN {0} AS Simulazione ON T.IdDoc = Simulazione.IdDoc ", Entity.OrdiniProduzione.Master.TableName);
            // When the head detail temp table has a name, the LEFT JOIN on IdRiga 1 (the row
            // number the finished-product row uses) marks documents whose details were edited. The
            // filter added later drops their stored details in favour of the edited ones.
            if (!string.IsNullOrWhiteSpace(Entity.DettagliMovimentazioneTeste.TableName))
            {
                sqlSelect.AppendFormat("LEFT JOIN {0} AS TempDettagliMovimentazione ON T.IdDoc = TempDettagliMovimentazione.IdDoc AND 1 = TempDettagliMovimentazione.IdRiga ", Entity.DettagliMovimentazioneTeste.TableName);
            }
            sqlSelect.Append("LEFT OUTER JOIN MAGAnagraficaLotti AL ON DM.IdLotto = AL.IdLotto ");
            sqlSelect.Append("LEFT OUTER JOIN MAGAnagraficaMatricole AM ON DM.IdMatricola = AM.IdMatricola ");
            sqlSelect.Append("LEFT OUTER JOIN MAGCoordinate CX ON DM.IdCoordinataX = CX.IdCoordinata ");
            sqlSelect.Append("LEFT OUTER JOIN MAGCoordinate CY ON DM.IdCoordinataY = CY.IdCoordinata ");
            sqlSelect.Append("LEFT OUTER JOIN MAGCoordinate CZ ON DM.IdCoordinataZ = CZ.IdCoordinata ");
            sqlSelect.Append("LEFT OUTER JOIN MAGCoordinate CW ON DM.IdCoordinataW = CW.IdCoordinata ");
            sqlSelect.Append("LEFT OUTER JOIN MAGVariantiRighe V1 ON DM.IdVariante1 = V1.IdVariante ");
            sqlSelect.Append("LEFT OUTER JOIN MAGVariantiRighe V2 ON DM.IdVariante2 = V2.IdVariante ");
            sqlSelect.Append("LEFT OUTER JOIN MAGVariantiRighe V3 ON DM.IdVariante3 = V3.IdVariante ");
            sqlSelect.Append("LEFT OUTER JOIN MAGVariantiRighe V4 ON DM.IdVariante4 = V4.IdVariante ");
            sqlSelect.Append("LEFT OUTER JOIN MAGVariantiRighe V5 ON DM.IdVariante5 = V5.IdVariante ");
            sqlSelect.Append("LEFT OUTER JOIN MAGCausaliMagazzino C ON DR.Codcausale = C.Codcausale ");

            if (parametriAzienda.AbilitaGestioneAttributiDettagli)
            {
                sqlSelect.Append("LEFT OUTER JOIN MAGAttributiLotto ATTL ON ATTL.IdLotto = AL.IdLotto ");
                sqlSelect.Append("LEFT OUTER JOIN MAGAttributiMatricola ATTM ON ATTM.IdMatricola = AM.IdMatricola ");
            }

            // Only selected orders with a positive quantity to deposit and a load cause whose
            // FlagQtaDisponibile equals 1 contribute details.
            sqlSelect.Append("WHERE Simulazione.IsSelected <> 0 AND DM.IdDoc = @IdDoc AND Simulazione.QtaDaVersare > 0 AND Simulazione.CodCausaleCaricoPF_FlagQtaDisponibile = 1 ");
            // Compares the summed fulfilment totals from the CTE, so a detail with 10 of 10
            // already fulfilled is left out while 7 of 10 stays.
            sqlSelect.Append("AND de.Qta < de.QtaDettaglio ");
            if (!string.IsNullOrWhiteSpace(Entity.DettagliMovimentazioneTeste.TableName))
            {
                sqlSelect.Append("AND TempDettagliMovimentazione.IdDoc is null ");
                sqlSelect.Append("UNION ALL ");
                sqlSelect.Append("SELECT DISTINCT DM.IdDoc, DM.IdRiga, DM.NrDettaglio, DM.NrDettaglioMov, DM.QtaDettaglio, DM.QtaDettaglioBase, DM.QtaNonFatturata, DM.QtaNonFatturataBase, DM.FattoreConversione, ");
                sqlSelect.Append("DM.IdMatricola, DM.IdLotto, DM.IdCoordinataX, DM.IdCoordinataY, DM.IdCoordinataZ, DM.IdCoordinataW, ");
                sqlSelect.Append("DM.IdVariante1, DM.IdVariante2, DM.IdVariante3, DM.IdVariante4, DM.IdVariante5, DM.Attributo, DM.CodCommessa, DM.CodSottoCommessa, ");
                sqlSelect.Append("DM.NrDettaglioMovLink, DM.NrRigaDettaglioFiltrato, ");
                // If the lot or serial id finds no registry entry, the code typed into the temp
                // table is kept instead of NULL.
                sqlSelect.Append("T.CodArt AS Articolo, IsNull(AL.CodLotto, DM.Lotto) As Lotto, IsNull(AM.CodMatricola, DM.Matricola) As Matricola, ");
                sqlSelect.Append("CX.Descrizione CoordinataX, CY.Descrizione CoordinataY, CZ.Descrizione CoordinataZ, CW.Descrizione CoordinataW, ");
                sqlSelect.Append("V1.Descrizione Variante1, V2.Descrizione Variante2, V3.Descrizione Variante3, V4.Descrizione Variante4, V5.Descrizione Variante5, ");
                sqlSelect.Append("DM.DescrizioneDettaglio, DM.IdAnagrafica, DM.DataProduzione, DM.DataCarico, DM.DataScadenza, DM.Riferimento, ");
                sqlSelect.Append("CASE WHEN DM.IdLotto > 0 THEN AL.StatoQualita WHEN DM.IdMatricola > 0 THEN AM.StatoQualita END As StatoQualita, ");
                sqlSelect.Append("C.FlagQtaDisponibile, QtaGiacenza = CONVERT(DECIMAL(19,8),0), QtaGiacenzaBase = CONVERT(DECIMAL(19,8),0), ");
                sqlSelect.Append("CriterioScarico = 0, ");
                sqlSelect.Append("DM.DettaglioSostituzione, DM.DettaglioFittizioDaImportazione, RigaSostituita, ");
                sqlSelect.Append("TipoDocumentoCollegato, IdRigaDocumentoCollegata, IdDocumentoCollegato ");

                if (parametriAzienda.AbilitaGestioneAttributiDettagli)
                {
                    sqlSelect.Append(",");
                    sqlSelect.Append("DM.AttText1, ");
                    sqlSelect.Append("DM.AttText2, ");
                    sqlSelect.Append("DM.AttText3, ");
                    sqlSelect.Append("DM.AttText4, ");
                    sqlSelect.Append("DM.AttText5, ");
                    sqlSelect.Append("DM.AttText6, ");
                    sqlSelect.Append("DM.AttText7, ");
                    sqlSelect.Append("DM.AttText8, ");
                    sqlSelect.Append("DM.AttText9, ");
                    sqlSelect.Append("DM.AttText10, ");
                    sqlSelect.Append("DM.AttNum1, ");
                    sqlSelect.Append("DM.AttNum2, ");
                    sqlSelect.Append("DM.AttNum3, ");
                    sqlSelect.Append("DM.AttNum4, ");
                    sqlSelect.Append("DM.AttNum5, ");
                    sqlSelect.Append("DM.AttDate1, ");
                    sqlSelect.Append("DM.AttDate2, ");
                    sqlSelect.Append("DM.AttDate3, ");
                    sqlSelect.Append("DM.AttDate4, ");
                    sqlSelect.Append("DM.AttDate5, ");
                    sqlSelect.Append("DM.AttBool1, ");
                    sqlSelect.Append("DM.AttBool2, ");
                    sqlSelect.Append("DM.AttBool3, ");
                    sqlSelect.Append("DM.AttBool4, ");
                    sqlSelect.Append("DM.AttBool5, ");
                    sqlSelect.Append("DM.AttBool6, ");
                    sqlSelect.Append("DM.AttBool7, ");
                    sqlSelect.Append("DM.AttBool8, ");
                    sqlSelect.Append("DM.AttBool9, ");
                    sqlSelect.Append("DM.AttBool10 ");
                }

                sqlSelect.AppendFormat("FROM {0} DM ", Entity.DettagliMovimentazioneTeste.TableName);
                sqlSelect.Append("INNER JOIN PRDDocTesteDettaglio DR ON DM.IdDoc = DR.IdDoc AND DM.IdRiga = DR.IdRiga AND DM.NrDettaglio = DR.NrDettaglio ");
                sqlSelect.Append("INNER JOIN PRDDocTeste T ON DR.IdDoc = T.IdDoc ");
                // LEFT JOIN keeps edited details that have no fulfilment history. Their quantities
                // are taken as edited, without subtracting anything.
                sqlSelect.Append("LEFT JOIN CTE_PRDDocTesteDettaglioEvasione DE ON DM.IdDoc = DE.IdDoc AND DM.IdRiga = DE.IdRiga AND DM.NrDettaglio = DE.NrDettaglio ");
                sqlSelect.Append("AND DM.NrDettaglioMov = DE.NrDettaglioMov ");
                sqlSelect.AppendFormat("INNER JOIN {0} AS Simulazione ON T.IdDoc = Simulazione.IdDoc ", Entity.OrdiniProduzione.Master.TableName);
                sqlSelect.Append("LEFT OUTER JOIN MAGAnagraficaLotti AL ON DM.IdLotto = AL.IdLotto ");
                sqlSelect.Append("LEFT OUTER JOIN MAGAnagraficaMatricole AM ON DM.IdMatricola = AM.IdMatricola ");
                sqlSelect.Append("LEFT OUTER JOIN MAGCoordinate CX ON DM.IdCoordinataX = CX.IdCoordinata ");
                sqlSelect.Append("LEFT OUTER JOIN MAGCoordinate CY ON DM.IdCoordinataY = CY.IdCoordinata ");
                sqlSelect.Append("LEFT OUTER JOIN MAGCoordinate CZ ON DM.IdCoordinataZ = CZ.IdCoordinata ");
                sqlSelect.Append("LEFT OUTER JOIN MAGCoordinate CW ON DM.IdCoordinataW = CW.IdCoordinata ");
                sqlSelect.Append("LEFT OUTER JOIN MAGVariantiRighe V1 ON DM.IdVariante1 = V1.IdVariante ");
                sqlSelect.Append("LEFT OUTER JOIN MAGVariantiRighe V2 ON DM.IdVariante2 = V2.IdVariante ");
                sqlSelect.Append("LEFT OUTER JOIN MAGVariantiRighe V3 ON DM.IdVariante3 = V3.IdVariante ");
                sqlSelect.Append("LEFT OUTER JOIN MAGVariantiRighe V4 ON DM.IdVariante4 = V4.IdVariante ");
                sqlSelect.Append("LEFT OUTER JOIN MAGVariantiRighe V5 ON DM.IdVariante5 = V5.IdVariante ");
                sqlSelect.Append("LEFT OUTER JOIN MAGCausaliMagazzino C ON DR.Codcausale = C.Codcausale ");

                if (parametriAzienda.AbilitaGestioneAttributiDettagli)
                {
                    sqlSelect.Append("LEFT OUTER JOIN MAGAttributiLotto ATTL ON ATTL.IdLotto = AL.IdLotto ");
                    sqlSelect.Append("LEFT OUTER JOIN MAGAttributiMatricola ATTM ON ATTM.IdMatricola = AM.IdMatricola ");
                }

                sqlSelect.Append("WHERE Simulazione.IsSelected <> 0 AND DM.IdDoc = @IdDoc AND Simulazione.QtaDaVersare > 0 AND Simulazione.CodCausaleCaricoPF_FlagQtaDisponibile = 1 ");
            }

            // Both branches are wrapped as a derived table so the outer DISTINCT and the outer
            // column list apply to their union.
            sqlSelect.Append(") AS Dettagli ");
            movimentoMagazzinoAvanzamentoOrdineProduzione.DettagliMovimentazione = db.ExecuteRead<List<RigaDettaglioMovimentazioneBase>>(sqlSelect.ToString(), new DataParameter("IdDoc", DataType.Int, movimentoMagazzinoAvanzamentoOrdineProduzione.IdDocumento));


            sqlSelect.Clear();
            // The material CTE ignores closed fulfilments, with a NULL Chiusa counted as open. It
            // joins on both IdDoc and IdRiga because materials are identified per row.
            sqlSelect.Append(";WITH CTE_PRDDocDettaglioEvasione AS( ");
            sqlSelect.Append("    SELECT DISTINCT DE.IdDoc, DE.IdRiga, DE.NrDettaglio, DE.NrDettaglioMov, ");
            sqlSelect.Append("        QtaDettaglio = SUM(DE.QtaDettaglio), QtaDettaglioBase = SUM(DE.QtaDettaglioBase), ");
            sqlSelect.Append("        Qta = SUM(DE.Qta), QtaBase = SUM(DE.QtaBase) ");
            sqlSelect.Append("    FROM PRDDocDettaglioEvasione DE ");
            sqlSelect.AppendFormat("INNER JOIN {0} AS Simulazione ON DE.IdDoc = Simulazione.IdDoc  AND DE.IdRiga = Simulazione.IdRiga ", Entity.OrdiniProduzione.Slave.TableName);
            sqlSelect.Append("    WHERE ISNULL(DE.Chiusa, 0) = 0 ");
            sqlSelect.Append("    GROUP BY DE.IdDoc, DE.IdRiga, DE.NrDettaglio, DE.NrDettaglioMov ) ");
            sqlSelect.Append("SELECT DM.IdDoc, DM.IdRiga, DM.NrDettaglio, DM.NrDettaglioMov, ");
            sqlSelect.Append("QtaDettaglio = DM.QtaDettaglio - DE.Qta, QtaDettaglioBase = DM.QtaDettaglioBase - DE.QtaBase, DM.FattoreConversione, ");
            sqlSelect.Append("DM.IdMatricola, DM.IdLotto, DM.IdCoordinataX, DM.IdCoordinataY, DM.IdCoordinataZ, DM.IdCoordinataW, ");
            sqlSelect.Append("DM.IdVariante1, DM.IdVariante2, DM.IdVariante3, DM.IdVariante4, DM.IdVariante5, DM.Attributo, DM.CodCommessa, DM.CodSottoCommessa, ");
            sqlSelect.Append("DM.NrDettaglioMovLink, DM.NrRigaDettaglioFiltrato, ");
            sqlSelect.Append("R.CodArt AS Articolo, AL.CodLotto Lotto, AM.CodMatricola Matricola, ");
            sqlSelect.Append("CX.Descrizione CoordinataX, CY.Descrizione CoordinataY, CZ.Descrizione CoordinataZ, CW.Descrizione CoordinataW, ");
            sqlSelect.Append("V1.Descrizione Variante1, V2.Descrizione Variante2, V3.Descrizione Variante3, V4.Descrizione Variante4, V5.Descrizione Variante5, ");
            sqlSelect.Append("CASE WHEN DM.IdLotto > 0 THEN AL.Descrizione WHEN DM.IdMatricola > 0 THEN AM.Descrizione END As DescrizioneDettaglio, ");
            sqlSelect.Append("CASE WHEN DM.IdLotto > 0 THEN AL.IdAnagrafica WHEN DM.IdMatricola > 0 THEN AM.IdAnagrafica END As IdAnagrafica, ");
            sqlSelect.Append("CASE WHEN DM.IdLotto > 0 THEN AL.DataProduzione WHEN DM.IdMatricola > 0 THEN AM.DataProduzione END As DataProduzione, ");
            sqlSelect.Append("CASE WHEN DM.IdLotto > 0 THEN AL.DataCarico WHEN DM.IdMatricola > 0 THEN AM.DataCarico END As DataCarico, ");
            sqlSelect.Append("CASE WHEN DM.IdLotto > 0 THEN AL.DataScadenza WHEN DM.IdMatricola > 0 THEN AM.DataScadenza END As DataScadenza, ");
            sqlSelect.Append("CASE WHEN DM.IdLotto > 0 THEN AL.Riferimento WHEN DM.IdMatricola > 0 THEN AM.Riferimento END As Riferimento, ");
            sqlSelect.Append("CASE WHEN DM.idlotto > 0 THEN AL.StatoQualita WHEN DM.IdMatricola > 0 THEN AM.StatoQualita END As StatoQualita, ");
            sqlSelect.Append("C.FlagQtaDisponibile, QtaGiacenza = CONVERT(DECIMAL(19,8),0), QtaGiacenzaBase = CONVERT(DECIMAL(19,8),0), ");
            sqlSelect.Append("CriterioScarico = 0, DataCarico = CONVERT(Datetime,Null), DataScadenza = CONVERT(Datetime,Null), ");
            sqlSelect.Append("CAST(0 As int) As DettaglioSostituzione, CAST(0 As Bit) As DettaglioFittizioDaImportazione, DM.RigaSostituita, ");
            sqlSelect.Append("CAST(0 As int) As TipoDocumentoCollegato, CAST(0 As Int) As IdRigaDocumentoCollegata, CAST(0 As Int) As IdDocumentoCollegato ");

            if (parametriAzienda.AbilitaGestioneAttributiDettagli)
            {
                sqlSelect.Append(",");
                sqlSelect.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttText1 WHEN DM.IdMatricola > 0 THEN ATTM.AttText1 END As AttText1, ");
                sqlSelect.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttText2 WHEN DM.IdMatricola > 0 THEN ATTM.AttText2 END As AttText2, ");
                sqlSelect.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttText3 WHEN DM.IdMatricola > 0 THEN ATTM.AttText3 END As AttText3, ");
                sqlSelect.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttText4 WHEN DM.IdMatricola > 0 THEN ATTM.AttText4 END As AttText4, ");
                sqlSelect.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttText5 WHEN DM.IdMatricola > 0 THEN ATTM.AttText5 END As AttText5, ");
                sqlSelect.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttText6 WHEN DM.IdMatricola > 0 THEN ATTM.AttText6 END As AttText6, ");
                sqlSelect.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttText7 WHEN DM.IdMatricola > 0 THEN ATTM.AttText7 END As AttText7, ");
                sqlSelect.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttText8 WHEN DM.IdMatricola > 0 THEN ATTM.AttText8 END As AttText8, ");
                sqlSelect.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttText9 WHEN DM.IdMatricola > 0 THEN ATTM.AttText9 END As AttText9, ");
                sqlSelect.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttText10 WHEN DM.IdMatricola > 0 THEN ATTM.AttText10 END As AttText10, ");
                sqlSelect.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttNum1 WHEN DM.IdMatricola > 0 THEN ATTM.AttNum1 END As AttNum1, ");
                sqlSelect.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttNum2 WHEN DM.IdMatricola > 0 THEN ATTM.AttNum2 END As AttNum2, ");
                sqlSelect.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttNum3 WHEN DM.IdMatricola > 0 THEN ATTM.AttNum3 END As AttNum3, ");
                sqlSelect.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttNum4 WHEN DM.IdMatricola > 0 THEN ATTM.AttNum4 END As AttNum4, ");
                sqlSelect.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttNum5 WHEN DM.IdMatricola > 0 THEN ATTM.AttNum5 END As AttNum5, ");
                sqlSelect.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttDate1 WHEN DM.IdMatricola > 0 THEN ATTM.AttDate1 END As AttDate1, ");
                sqlSelect.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttDate2 WHEN DM.IdMatricola > 0 THEN ATTM.AttDate2 END As AttDate2, ");
                sqlSelect.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttDate3 WHEN DM.IdMatricola > 0 THEN ATTM.AttDate3 END As AttDate3, ");
                sqlSelect.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttDate4 WHEN DM.IdMatricola > 0 THEN ATTM.AttDate4 END As AttDate4, ");
                sqlSelect.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttDate5 WHEN DM.IdMatricola > 0 THEN ATTM.AttDate5 END As AttDate5, ");
                sqlSelect.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttBool1 WHEN DM.IdMatricola > 0 THEN ATTM.AttBool1 END As AttBool1, ");
                sqlSelect.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttBool2 WHEN DM.IdMatricola > 0 THEN ATTM.AttBool2 END As AttBool2, ");
                sqlSelect.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttBool3 WHEN DM.IdMatricola > 0 THEN ATTM.AttBool3 END As AttBool3, ");
                sqlSelect.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttBool4 WHEN DM.IdMatricola > 0 THEN ATTM.AttBool4 END As AttBool4, ");
                sqlSelect.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttBool5 WHEN DM.IdMatricola > 0 THEN ATTM.AttBool5 END As AttBool5, ");
                sqlSelect.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttBool6 WHEN DM.IdMatricola > 0 THEN ATTM.AttBool6 END As AttBool6, ");
                sqlSelect.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttBool7 WHEN DM.IdMatricola > 0 THEN ATTM.AttBool7 END As AttBool7, ");
                sqlSelect.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttBool8 WHEN DM.IdMatricola > 0 THEN ATTM.AttBool8 END As AttBool8, ");
                sqlSelect.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttBool9 WHEN DM.IdMatricola > 0 THEN ATTM.AttBool9 END As AttBool9, ");
                sqlSelect.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttBool10 WHEN DM.IdMatricola > 0 THEN ATTM.AttBool10 END As AttBool10 ");
            }

            sqlSelect.Append("FROM PRDDocDettaglioMovimentazione DM ");
            sqlSelect.Append("INNER JOIN PRDDocDettaglioRighe DR ON DM.IdDoc = DR.IdDoc AND DM.IdRiga = DR.IdRiga AND DM.NrDettaglio = DR.NrDettaglio ");
            sqlSelect.Append("INNER JOIN PRDDocRighe R ON DR.IdDoc = R.IdDoc AND DR.IdRiga = R.IdRiga ");
            sqlSelect.Append("INNER JOIN CTE_PRDDocDettaglioEvasione DE ON DM.IdDoc = DE.IdDoc AND DM.IdRiga = DE.IdRiga AND DM.NrDettaglio = DE.NrDettaglio ");
            sqlSelect.Append("AND DM.NrDettaglioMov = DE.NrDettaglioMov ");
            sqlSelect.AppendFormat("INNER JOIN {0} AS Simulazione ON R.IdDoc = Simulazione.IdDoc AND R.IdRiga = Simulazione.IdRiga ", Entity.OrdiniProduzione.Slave.TableName);
            // Edited material details are matched per document and row, so only rows the user
            // touched drop their stored details.
            if (!string.IsNullOrWhiteSpace(Entity.DettagliMovimentazioneRighe.TableName))
            {
                sqlSelect.AppendFormat("LEFT JOIN {0} AS TempDettagliMovimentazione ON R.IdDoc = TempDettagliMovimentazione.IdDoc AND R.IdRiga = TempDettagliMovimentazione.IdRiga ", Entity.DettagliMovimentazioneRighe.TableName);
            }
            sqlSelect.Append("LEFT OUTER JOIN MAGAnagraficaLotti AL ON DM.IdLotto = AL.IdLotto ");
            sqlSelect.Append("LEFT OUTER JOIN MAGAnagraficaMatricole AM ON DM.IdMatricola = AM.IdMatricola ");
            sqlSelect.Append("LEFT OUTER JOIN MAGCoordinate CX ON DM.IdCoordinataX = CX.IdCoordinata ");
            sqlSelect.Append("LEFT OUTER JOIN MAGCoordinate CY ON DM.IdCoordinataY = CY.IdCoordinata ");
            sqlSelect.Append("LEFT OUTER JOIN MAGCoordinate CZ ON DM.IdCoordinataZ = CZ.IdCoordinata ");
            sqlSelect.Append("LEFT OUTER JOIN MAGCoordinate CW ON DM.IdCoordinataW = CW.IdCoordinata ");
            sqlSelect.Append("LEFT OUTER JOIN MAGVariantiRighe V1 ON DM.IdVariante1 = V1.IdVariante ");
            sqlSelect.Append("LEFT OUTER JOIN MAGVariantiRighe V2 ON DM.IdVariante2 = V2.IdVariante ");
            sqlSelect.Append("LEFT OUTER JOIN MAGVariantiRighe V3 ON DM.IdVariante3 = V3.IdVariante ");
            sqlSelect.Append("LEFT OUTER JOIN MAGVariantiRighe V4 ON DM.IdVariante4 = V4.IdVariante ");
            sqlSelect.Append("LEFT OUTER JOIN MAGVariantiRighe V5 ON DM.IdVariante5 = V5.IdVariante ");
            sqlSelect.Append("LEFT OUTER JOIN MAGCausaliMagazzino C ON R.Codcausale = C.Codcausale ");

            if (parametriAzienda.AbilitaGestioneAttributiDettagli)
            {
                sqlSelect.Append("LEFT OUTER JOIN MAGAttributiLotto ATTL ON ATTL.IdLotto = AL.IdLotto ");
                sqlSelect.Append("LEFT OUTER JOIN MAGAttributiMatricola ATTM ON ATTM.IdMatricola = AM.IdMatricola ");
            }

            // Only the first detail of each material row, for selected rows with something to
            // unload and an unload cause flagged -1, is read from the database.
            sqlSelect.Append("WHERE Simulazione.IsSelected <> 0 AND Simulazione.TempTableColumnState <> 3 AND DM.IdDoc = @IdDoc AND DR.NrDettaglio = 1 AND Simulazione.QtaDaScaricare > 0 AND Simulazione.CodCausaleScarico_FlagQtaDisponibile = -1 ");

            if (!string.IsNullOrWhiteSpace(Entity.DettagliMovimentazioneRighe.TableName))
            {
                sqlSelect.Append("AND TempDettagliMovimentazione.IdDoc is null ");
                sqlSelect.Append("UNION ALL ");
                sqlSelect.Append("SELECT DISTINCT DM.IdDoc, DM.IdRiga, DM.NrDettaglio, DM.NrDettaglioMov, DM.QtaDettaglio, DM.QtaDettaglioBase, DM.FattoreConversione, ");
                sqlSelect.Append("DM.IdMatricola, DM.IdLotto, DM.IdCoordinataX, DM.IdCoordinataY, DM.IdCoordinataZ, DM.IdCoordinataW, ");
                sqlSelect.Append("DM.IdVariante1, DM.IdVariante2, DM.IdVariante3, DM.IdVariante4, DM.IdVariante5, DM.Attributo, DM.CodCommessa, DM.CodSottoCommessa, ");
                sqlSelect.Append("DM.NrDettaglioMovLink, DM.NrRigaDettaglioFiltrato, ");
                // In this branch the article comes from the material temp row and
                // FlagQtaDisponibile from the row's unload cause flag, since the causes table is
                // not joined here.
                sqlSelect.Append("Simulazione.CodArt AS Articolo, AL.CodLotto Lotto, AM.CodMatricola Matricola, ");
                sqlSelect.Append("CX.Descrizione CoordinataX, CY.Descrizione CoordinataY, CZ.Descrizione CoordinataZ, CW.Descrizione CoordinataW, ");
                sqlSelect.Append("V1.Descrizione Variante1, V2.Descrizione Variante2, V3.Descrizione Variante3, V4.Descrizione Variante4, V5.Descrizione Variante5, ");
                sqlSelect.Append("DM.DescrizioneDettaglio, DM.IdAnagrafica, DM.DataProduzione, DM.DataCarico, DM.DataScadenza, DM.Riferimento, ");
                sqlSelect.Append("CASE WHEN DM.IdLotto > 0 THEN AL.StatoQualita WHEN DM.IdMatricola > 0 THEN AM.StatoQualita END As StatoQualita, ");
                sqlSelect.Append("Simulazione.CodCausaleScarico_FlagQtaDisponibile AS FlagQtaDisponibile, QtaGiacenza = CONVERT(DECIMAL(19,8),0), QtaGiacenzaBase = CONVERT(DECIMAL(19,8),0), ");
                sqlSelect.Append("CriterioScarico = 0, DataCarico = CONVERT(Datetime,Null), DataScadenza = CONVERT(Datetime,Null) ,");
                sqlSelect.Append("DM.DettaglioSostituzione, DM.DettaglioFittizioDaImportazione, RigaSostituita, ");
                sqlSelect.Append("TipoDocumentoCollegato, IdRigaDocumentoCollegata, IdDocumentoCollegato ");

                if (parametriAzienda.AbilitaGestioneAttributiDettagli)
                {
                    sqlSelect.Append(",");
                    sqlSelect.Append("DM.AttText1, ");
                    sqlSelect.Append("DM.AttText2, ");
                    sqlSelect.Append("DM.AttText3, ");
                    sqlSelect.Append("DM.AttText4, ");
                    sqlSelect.Append("DM.AttText5, ");
                    sqlSelect.Append("DM.AttText6, ");
                    sqlSelect.Append("DM.AttText7, ");
                    sqlSelect.Append("DM.AttText8, ");
                    sqlSelect.Append("DM.AttText9, ");
                    sqlSelect.Append("DM.AttText10, ");
                    sqlSelect.Append("DM.AttNum1, ");
                    sqlSelect.Append("DM.AttNum2, ");
                    sqlSelect.Append("DM.AttNum3, ");
                    sqlSelect.Append("DM.AttNum4, ");
                    sqlSelect.Append("DM.AttNum5, ");
                    sqlSelect.Append("DM.AttDate1, ");
                    sqlSelect.Append("DM.AttDate2, ");
                    sqlSelect.Append("DM.AttDate3, ");
                    sqlSelect.Append("DM.AttDate4, ");
                    sqlSelect.Append("DM.AttDate5, ");
                    sqlSelect.Append("DM.AttBool1, ");
                    sqlSelect.Append("DM.AttBool2, ");
                    sqlSelect.Append("DM.AttBool3, ");
                    sqlSelect.Append("DM.AttBool4, ");
                    sqlSelect.Append("DM.AttBool5, ");
                    sqlSelect.Append("DM.AttBool6, ");
                    sqlSelect.Append("DM.AttBool7, ");
                    sqlSelect.Append("DM.AttBool8, ");
                    sqlSelect.Append("DM.AttBool9, ");
                    sqlSelect.Append("DM.AttBool10 ");
                }

                sqlSelect.AppendFormat("FROM {0} DM ", Entity.DettagliMovimentazioneRighe.TableName);
                sqlSelect.Append("LEFT JOIN CTE_PRDDocDettaglioEvasione DE ON DM.IdDoc = DE.IdDoc AND DM.IdRiga = DE.IdRiga AND DM.NrDettaglio = DE.NrDettaglio ");
                sqlSelect.Append("AND DM.NrDettaglioMov = DE.NrDettaglioMov ");
                sqlSelect.AppendFormat("INNER JOIN {0} AS Simulazione ON DM.IdDoc = Simulazione.IdDoc AND DM.IdRiga = Simulazione.IdRiga ", Entity.OrdiniProduzione.Slave.TableName);
                sqlSelect.Append("LEFT OUTER JOIN MAGAnagraficaLotti AL ON DM.IdLotto = AL.IdLotto ");
                sqlSelect.Append("LEFT OUTER JOIN MAGAnagraficaMatricole AM ON DM.IdMatricola = AM.IdMatricola ");
                sqlSelect.Append("LEFT OUTER JOIN MAGCoordinate CX ON DM.IdCoordinataX = CX.IdCoordinata ");
                sqlSelect.Append("LEFT OUTER JOIN MAGCoordinate CY ON DM.IdCoordinataY = CY.IdCoordinata ");
                sqlSelect.Append("LEFT OUTER JOIN MAGCoordinate CZ ON DM.IdCoordinataZ = CZ.IdCoordinata ");
                sqlSelect.Append("LEFT OUTER JOIN MAGCoordinate CW ON DM.IdCoordinataW = CW.IdCoordinata ");
                sqlSelect.Append("LEFT OUTER JOIN MAGVariantiRighe V1 ON DM.IdVariante1 = V1.IdVariante ");
                sqlSelect.Append("LEFT OUTER JOIN MAGVariantiRighe V2 ON DM.IdVariante2 = V2.IdVariante ");
                sqlSelect.Append("LEFT OUTER JOIN MAGVariantiRighe V3 ON DM.IdVariante3 = V3.IdVariante ");
                sqlSelect.Append("LEFT OUTER JOIN MAGVariantiRighe V4 ON DM.IdVariante4 = V4.IdVariante ");
                sqlSelect.Append("LEFT OUTER JOIN MAGVariantiRighe V5 ON DM.IdVariante5 = V5.IdVariante ");

                if (parametriAzienda.AbilitaGestioneAttributiDettagli)
                {
                    sqlSelect.Append("LEFT OUTER JOIN MAGAttributiLotto ATTL ON ATTL.IdLotto = AL.IdLotto ");
                    sqlSelect.Append("LEFT OUTER JOIN MAGAttributiMatricola ATTM ON ATTM.IdMatricola = AM.IdMatricola ");
                }

                sqlSelect.Append("WHERE Simulazione.IsSelected <> 0 AND Simulazione.TempTableColumnState <> 3 AND DM.IdDoc = @IdDoc AND DM.NrDettaglio = 1 AND Simulazione.QtaDaScaricare > 0 AND Simulazione.CodCausaleScarico_FlagQtaDisponibile = -1 ");
            }

            // Material details are appended after the finished-product details already stored by
            // the first query.
            movimentoMagazzinoAvanzamentoOrdineProduzione.DettagliMovimentazione.AddRange(db.ExecuteRead<List<RigaDettaglioMovimentazioneBase>>(sqlSelect.ToString(), new DataParameter("IdDoc", DataType.Int, movimentoMagazzinoAvanzamentoOrdineProduzione.IdDocumento)));
        }

        /// <summary>
        /// Loads the fulfilment links the movement layer needs, covering first detail only. Head
        /// fulfilments come for a selected order with a positive quantity to deposit. Material
        /// fulfilments that are not closed come for selected, non-state-3 rows with a positive
        /// quantity to unload. Each row also carries the article code from the matching temp row.
        /// </summary>
        private void CompilaDettaglioEvasione(MovimentoMagazzinoAvanzamentoOrdineProduzione movimentoMagazzinoAvanzamentoOrdineProduzione)
        {
            
            StringBuilder sqlSelect = new StringBuilder();
            DataDB db = DataDBFactory.DBCreate();

            sqlSelect.Clear();
            sqlSelect.Append("SELECT D.IdDoc, D.IdRiga, D.NrDettaglio, ");
            sqlSelect.Append("D.NrDettaglioMov, ");
            sqlSelect.Append("D.NrDettaglioEvasione, D.TipoDocumentoLink, D.IdDocumentoLink, D.IdRigaLink, D.NrDettaglioLink, D.NrDettaglioMovLink, D.NrDettaglioEvasioneLink, ");
            sqlSelect.Append("D.QtaDettaglio, D.QtaDettaglioBase, D.Qta, D.QtaBase, D.Chiusa, Simulazione.CodArt ");
            sqlSelect.Append("FROM PRDDocTesteDettaglioEvasione D ");
            sqlSelect.AppendFormat("INNER JOIN {0} AS Simulazione ON D.IdDoc = Simulazione.IdDoc ", Entity.OrdiniProduzione.Master.TableName);
            sqlSelect.Append("WHERE Simulazione.IsSelected <> 0 AND D.IdDoc = @IdDoc AND Simulazione.QtaDaVersare > 0 AND D.NrDettaglio = 1");
            movimentoMagazzinoAvanzamentoOrdineProduzione.DettagliEvasione = db.ExecuteRead<List<RigaDettaglioEvasioneAvanzamento>>(sqlSelect.ToString(), new DataParameter("IdDoc", DataType.Int, movimentoMagazzinoAvanzamentoOrdineProduzione.IdDocumento));

            sqlSelect.Clear();
            sqlSelect.Append("SELECT D.*, Simulazione.CodArt ");
            sqlSelect.Append("FROM PRDDocDettaglioEvasione D ");
            sqlSelect.AppendFormat("INNER JOIN {0} AS Simulazione ON D.IdDoc = Simulazione.IdDoc AND D.IdRiga = Simulazione.IdRiga ", Entity.OrdiniProduzione.Slave.TableName);
            sqlSelect.Append("WHERE Simulazione.IsSelected <> 0 AND Simulazione.TempTableColumnState <> 3 AND D.NrDettaglio = 1 AND D.IdDoc = @IdDoc AND Simulazione.QtaDaScaricare > 0 ");
            // Equality with 0 does not match a NULL Chiusa, so here only fulfilments explicitly
            // marked open are taken.
            sqlSelect.Append("AND D.Chiusa = 0");
            movimentoMagazzinoAvanzamentoOrdineProduzione.DettagliEvasione.AddRange(db.ExecuteRead<List<RigaDettaglioEvasioneAvanzamento>>(sqlSelect.ToString(), new DataParameter("IdDoc", DataType.Int, movimentoMagazzinoAvanzamentoOrdineProduzione.IdDocumento)));
        }

        /// <summary>
        /// Permette di compilare campi personalizzabili dal cliente.
        /// </summary>
        /// <param name="movimentoMagazzinoEntity"></param>
        /// <param name="idDocOP"></param>
        protected virtual void CompilaCampiPersonalizzati(MovimentiMagazzinoEntity movimentoMagazzinoEntity, int idDocOP)
        {

        }

        /// <summary>
        /// Reads at most one row from the given table to test for emptiness. Messages are written
        /// to mResultEntity, not to the result argument; ToNextState passes mResultEntity itself,
        /// so both are the same object there.
        /// </summary>
        protected void CheckPresenzaRighe(ResultEntity result, string tableName)
        {            
            StringBuilder sqlselect = new StringBuilder();
            sqlselect.AppendFormat("SELECT TOP 1 * FROM {0}", tableName);

            DataDB db = DataDBFactory.DBCreate();           
            DataTable dt = new DataTable();
            db.ExecuteRead(dt, sqlselect.ToString());

            //Contollo che sia stata popolata la tabella master nel caso in cui la selezione filtri sia vuota.
            if (dt.Rows.Count == 0)
            {
                mResultEntity.MessageList.Add(new MessageItem("Non è stato trovato nessun documento per i filtri di ricerca impostati", -1, MessageType.Error));
                // Unlike EseguiRefresh, the state hint here uses the Filtri constant rather than a
                // literal string.
                mResultEntity.Data.Add("CurrentState", VersamentoProdottiFinitiStates.Filtri);
            }
        }

        /// <summary>
        /// Validates the selection before leaving Selezione. With no selected heads it reports one
        /// error. A selected head with nothing to deposit gives a single error. Without
        /// over-production, each head depositing more than the remaining quantity gets its own
        /// error; for example, 100 to produce, 80 produced and 25 to deposit exceeds 20 and is
        /// rejected. Materials are checked only when the list is still empty, including any message
        /// the caller placed in it beforehand.
        /// </summary>
        protected void CheckVersamento(MessageList messages)
        {
            DataDB db = DataDBFactory.DBCreate();
            DataTable dt = new DataTable();
            
            StringBuilder sqlselect = new StringBuilder();
            sqlselect.Clear();
            sqlselect.Append("SELECT * ");
            sqlselect.AppendFormat("FROM {0} WHERE IsSelected <> 0 ", Entity.OrdiniProduzione.Master.TableName);
            List<TestaDocumentoSelezioniVersamentoProdottiFiniti> orders = db.ExecuteRead<List<TestaDocumentoSelezioniVersamentoProdottiFiniti>>(sqlselect.ToString());

            #region Testate
            if (orders.Count > 0)
            {               
                //Verifico se tutte le righe selezionate hanno la quantita a zero
                if (orders.Where(a => a.QuantitaDaVersare <= 0).Count() > 0)
                {
                    messages.Add(new MessageItem("Non è possibile procedere, sono presenti righe di Prodotti Finti con Quantità da Produrre uguale a zero.", -1, MessageType.Error));
                }

                //Verifico la sovra produzione
                if (! Entity.GestioneSovraProduzione)
                {
                    foreach (TestaDocumentoSelezioniVersamentoProdottiFiniti ordine in orders.Where(a => a.QuantitaDaVersare > (a.QuantitaDaProdurre - a.QuantitaProdotta)))
                    {
                        // The document date is formatted with the current user's date format so
                        // the message matches what the user sees.
                        messages.Add(new MessageItem("Non è possibile procedere, Prodotti Finti {0} per il documento {1} del {2} non può essere sovraprodotto.", -1, MessageType.Error, ordine.Articolo, ordine.NumeroDocumento, 
                                                                                                                                                       ordine.DataRegistrazione.ToString(CurrentUserContext.Data(UserContext.Current))));
                    }
                }               
                
            }
            else
            {
                messages.Add(new MessageItem("Per proseguire occorre selezionare almeno una riga di Prodotti Finiti", -1, MessageType.Error));
            }
            #endregion

            if (messages.Count == 0)
            {
                sqlselect.Clear();
                sqlselect.Append("SELECT * ");
                sqlselect.AppendFormat("FROM {0} WHERE IsSelected <> 0 AND TempTableColumnState <> 3 ", Entity.OrdiniProduzione.Slave.TableName);
                List<RigaDocumentoSelezioniVersamentoProdottiFiniti> slave = db.ExecuteRead<List<RigaDocumentoSelezioniVersamentoProdottiFiniti>>(sqlselect.ToString());

                // An empty material selection is accepted, while a selected material with nothing
                // to unload produces one error.
                if (slave.Count > 0)
                {
                    #region Righe
                    //Verifico se tutte le righe selezionate hanno la quantita a zero
                    if (slave.Where(a => a.QuantitaDaScaricare <= 0).Count() > 0)
                    {
                        messages.Add(new MessageItem("Non è possibile procedere, sono presenti righe di Materiali con Quantità da Scaricare uguale a zero.", -1, MessageType.Error));
                    }

                    #endregion
                }
            }
        }

        /// <summary>
        /// Creates the empty positive-outcome table, with one row per movement carrying its id,
        /// registration number, date, deposit and comment. WHERE 0 = 1 keeps the table empty and
        /// defines only its columns.
        /// </summary>
        private TempTable CreaTabelleEsitoPositivo()
        {
            StringBuilder sql = new StringBuilder();            

            sql.Clear();                      
            sql.Append("SELECT CAST(0 AS Integer) AS IdMovMag, CAST(0 As Integer) AS NumeroRegistrazione, CAST('' As DateTime) As DataRegistrazione, REPLICATE(10, '') AS Deposito,  CAST('' As Varchar(50)) As Commento ");
            sql.AppendFormat("INTO {0} WHERE 0 = 1 ", TempTablePlaceHolder);
            return CreateTempTable<RigaEsitoPositivo>("EsitoPositivo", sql.ToString(), null, true);
        }

        /// <summary>
        /// Creates the empty negative-outcome pair: a head per failed movement and its error lines,
        /// related through IdMovMag so the client can show errors under their movement.
        /// </summary>
        private TempTable1N CreaTabelleEsitoNegativo()
        {
            StringBuilder sqlMaster = new StringBuilder();
            StringBuilder sqlSlave = new StringBuilder();

            sqlMaster.Clear();
            sqlMaster.Append("SELECT CAST(0 AS Integer) AS IdMovMag, REPLICATE(30, '') AS Descrizione ");
            sqlMaster.AppendFormat("INTO {0} WHERE 0 = 1 ", TempTablePlaceHolder);

            sqlSlave.Clear();
            sqlSlave.AppendFormat("SELECT CAST(0 As Integer) AS IdMovMag, CAST(0 As Integer) AS IdErrore, REPLICATE(100, '') AS Errore, CAST(0 As Integer) AS TipoErrore ");
            sqlSlave.AppendFormat("INTO {0} WHERE 0 = 1 ", TempTablePlaceHolder);

            PropertyRelation rel = new PropertyRelation("IdMovMag", "IdMovMag", DataType.Int);

            return CreateTempTable1N<Pellarex.Magazzino.TestaEsitoNegativo, RigaEsitoNegativo>("EsitoNegativo", sqlMaster.ToString(), null, sqlSlave.ToString(), null, rel, false);
        }

        /// <summary>
        /// Inserts one positive-outcome row for the given movement using its id, registration
        /// number, date, deposit and comment.
        /// </summary>
        private void RiempiTabellaEsitoPositivo(ResultEntity ResultEntity, TempTable esitoPositivo, MovimentiMagazzinoEntity movimentiMagazzinoEntity)
        {
            StringBuilder sqlSelect = new StringBuilder();
            DataParameters prms = new DataParameters();
            DataDB dataDb = DataDBFactory.DBCreate();


            #region Registrazioni

            prms.Add(new DataParameter("IdMovMag", DataType.Int, movimentiMagazzinoEntity.IdDocumento));
            prms.Add(new DataParameter("NumeroRegistrazione", DataType.Int, movimentiMagazzinoEntity.NumeroRegistrazione));
            prms.Add(new DataParameter("DataRegistrazione", DataType.Date, movimentiMagazzinoEntity.DataRegistrazione));
            prms.Add(new DataParameter("Deposito", DataType.String, movimentiMagazzinoEntity.Deposito));
            prms.Add(new DataParameter("Commento", DataType.String, movimentiMagazzinoEntity.Commento));


            sqlSelect.Clear();
            sqlSelect.AppendFormat("INSERT INTO {0} ", esitoPositivo.TableName);
            sqlSelect.Append("(IdMovMag, NumeroRegistrazione, DataRegistrazione, Deposito, Commento) ");
            // Style 103 of CONVERT is the dd/mm/yyyy format, which applies when the date reaches
            // the server as text.
            sqlSelect.Append("VALUES (@IdMovMag, @NumeroRegistrazione, CONVERT(DATETIME , @DataRegistrazione, 103), @Deposito, @Commento)");

            dataDb.ExecuteCommand(sqlSelect.ToString(), prms);

            #endregion
        }

        /// <summary>
        /// Writes one failure head keyed by the movement's IdDocumentoCollegato with a fixed
        /// description, then one error line per message, numbered from 1. With three messages the
        /// lines get IdErrore 1, 2 and 3 under the same key. Each message must be a TextItem, since
        /// its Text is read through an as-cast.
        /// </summary>
        private void RiempiTabelleEsitoNegativo(ResultEntity ResultEntity, TempTable1N esitoNegativo, MovimentiMagazzinoEntity movimentiMagazzinoEntity, MessageList messageList)
        {
            StringBuilder sqlselectMaster = new StringBuilder();
            StringBuilder sqlvalueMaster = new StringBuilder();
            StringBuilder sqlcommandMaster = new StringBuilder();
            StringBuilder sqlcommandSlave = new StringBuilder();

            DataDB dataDb = DataDBFactory.DBCreate();

            sqlselectMaster.Append("IdMovMag, Descrizione ");
            sqlvalueMaster.Append("@IdMovMag, @Descrizione ");
            sqlcommandMaster.AppendFormat("INSERT INTO {0} ({1}) VALUES ({2})", esitoNegativo.Master.TableName, sqlselectMaster, sqlvalueMaster);

            DataParameters prms = new DataParameters();
            prms.Add(new DataParameter("@IdMovMag", DataType.Int, movimentiMagazzinoEntity.IdDocumentoCollegato));
            prms.Add(new DataParameter("@Descrizione", DataType.String, "Errore nella generazione."));

            dataDb.ExecuteCommand(sqlcommandMaster.ToString(), prms);

            sqlcommandSlave.AppendFormat("INSERT INTO {0} (IdMovMag, IdErrore, Errore, TipoErrore) VALUES (@IdMovMag, @IdErrore, @Errore, @TipoErrore)", esitoNegativo.Slave.TableName);

            int IdErrore = 0;
            foreach (Pellarex.EstroAF.MessageItem messageItem in messageList)
            {
                prms = new DataParameters();
                prms.Add(new DataParameter("@IdMovMag", DataType.Int, movimentiMagazzinoEntity.IdDocumentoCollegato));
                // The assignment expression increments the counter before its value is used, so
                // numbering starts at 1 rather than 0.
                prms.Add(new DataParameter("@IdErrore", DataType.Int, IdErrore = IdErrore + 1));
                prms.Add(new DataParameter("@Errore", DataType.String, (messageItem as Pellarex.EstroAF.TextItem).Text));
                prms.Add(new DataParameter("@TipoErrore", DataType.Int, (int)messageItem.Type));

                dataDb.ExecuteCommand(sqlcommandSlave.ToString(), prms);
            }
        }

        /// <summary>
        /// Empties the outcome tables so they can be reused by the next Esito run. Null tables and
        /// blank table names are skipped rather than producing an invalid DELETE.
        /// </summary>
        private void SvuotaTabelleEsito(TempTable esitoPositivo, TempTable1N esitoNegativo)
        {
            DataDB dataDb = DataDBFactory.DBCreate();
            StringBuilder sqlDelete = new StringBuilder();
            if (esitoPositivo != null && !string.IsNullOrWhiteSpace(esitoPositivo.TableName))
            {                
                sqlDelete.Clear();
                sqlDelete.AppendFormat("DELETE FROM {0} ", esitoPositivo.TableName);
                dataDb.ExecuteCommand(sqlDelete.ToString());
            }

            if (esitoNegativo != null)
            {
                if (!string.IsNullOrWhiteSpace(esitoNegativo.Master.TableName))
                {
                    sqlDelete.Clear();
                    sqlDelete.AppendFormat("DELETE FROM {0} ", esitoNegativo.Master.TableName);
                    dataDb.ExecuteCommand(sqlDelete.ToString());
                }

                if (!string.IsNullOrWhiteSpace(esitoNegativo.Slave.TableName))
                {
                    sqlDelete.Clear();
                    sqlDelete.AppendFormat("DELETE FROM {0} ", esitoNegativo.Slave.TableName);
                    dataDb.ExecuteCommand(sqlDelete.ToString());
                }
            }
        }
        #endregion
    }
}
