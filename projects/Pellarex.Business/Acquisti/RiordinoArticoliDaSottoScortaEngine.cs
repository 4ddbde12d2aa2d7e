/*
 * Drives a purchasing wizard that turns articles below stock into purchase orders, one per
 * supplier. In the Impostazioni state a stored procedure fills the ArticoliSottoScorta temp table,
 * and an empty movement-detail table is created next to it. In Selezione the user's choices are
 * checked, then simulated: the selected rows are grouped into per-supplier header and row temp
 * tables, and each row is priced through a scratch order entity. Esito builds real orders from the
 * selected rows and either only validates them (ListaControllo) or saves each one in its own
 * transaction, writing outcomes into positive and negative temp tables. mResult and the entity's
 * temp tables, DatiModificabili and flags carry state between steps, so Read or ReadFromTemplate
 * must run first, then EseguiRefresh, then Simulazione, then Esito.
 */
using System;
using System.Data;
using System.Linq;
using System.Collections.Generic;
using System.Text;
using System.Reflection;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;
using Pellarex.Common;
using Pellarex.Enum;
using AnagraficaOperativa = Pellarex.Common.AnagraficaOperativa;
using Pellarex.Operativi;
using PrezziScontiProdottoRigaDocumento = Pellarex.Common.PrezziScontiProdottoRigaDocumento;

namespace Pellarex.Acquisti
{
	/// <summary>
	/// Work engine: RiordinoArticoliDaSottoScortaEngine.
	/// </summary>
	public class RiordinoArticoliDaSottoScortaEngine : CategorieArticoliWizardEngine
	{
        /// <summary>
        /// Result of the transition being run. ToFirstState, ToLastState and ToNextState replace it
        /// on entry. EseguiRefresh, CheckPresenzaRighe and EseguiSimulazione then add tables and
        /// messages to whatever instance it holds at that moment, so a helper called outside a
        /// transition writes into the previous result.
        /// </summary>
        protected ResultEntity mResult;
        /// <summary>
        /// Typed handle on the wizard entity. Read, ReadFromTemplate and Simulazione assign it.
        /// Simulazione passes it on to ImpostaDatiTrasporto, which stores the per-supplier header
        /// data on it.
        /// </summary>
        private RiordinoArticoliDaSottoScortaEntity mRiordinoArticoliDaSottoScortaEntity;

        #region Constructors
        /// <summary>
        /// Crea un'istanza di RiordinoArticoliDaSottoScortaEngine.
        /// </summary>
        /// <param name="itemName">Chiave di registrazione per le voci di menu.</param>
        protected RiordinoArticoliDaSottoScortaEngine(String itemName)
            : base(itemName)
        {
        }
        #endregion

        #region Proprietà
        /// <summary>
        /// Restituisce l'entità gestita del wizard.
        /// </summary>
        public RiordinoArticoliDaSottoScortaEntity Entity { get { return (RiordinoArticoliDaSottoScortaEntity)mEntity; } }
        #endregion

        #region Protected methods
        /// <summary>
		/// Leggi la riga corrente a partire dai valori correnti.
		/// </summary>
        protected override AbstractWizardEntity Read()
        {
            // The base read is cast with `as`, so a base entity of any other type leaves this
            // field null and every assignment below would fail on it.
            mRiordinoArticoliDaSottoScortaEntity = base.Read() as RiordinoArticoliDaSottoScortaEntity;
            // The accounting, warehouse and general company parameter sets are fetched once and
            // reused for the flags below. Later methods pass these flags to CalcolaTotaliRiga, so
            // simulated and final row totals follow the same company settings.
            var parametriAziendaContabili = AlbeTorCommon.GetParametriAziendaContabili(this.AlbeTor);
            var parametriAziendaMagazzino = AlbeTorCommon.GetParametriAziendaMagazzino(this.AlbeTor);
            var parametriAzienda = AlbeTorCommon.GetParametriAzienda(this.AlbeTor);


            mRiordinoArticoliDaSottoScortaEntity.QuadraImpostaInValuta = parametriAziendaContabili.QuadraImpostaInValuta;
            mRiordinoArticoliDaSottoScortaEntity.AbilitaGestioneDateValidita = parametriAzienda.AbilitaGestioneDateValidita;

            mRiordinoArticoliDaSottoScortaEntity.TipoScontoListino = parametriAzienda.TipoScontoListino;
            mRiordinoArticoliDaSottoScortaEntity.ScontoAValoreUnitario = parametriAzienda.ScontoAValoreUnitario;
            mRiordinoArticoliDaSottoScortaEntity.AbilitaFattoreConversioneVariabile = parametriAziendaMagazzino.AbilitaFattoreConversioneVariabile;
            // Each read starts with an empty simulation message list, so messages from an earlier
            // run are not carried over.
            mRiordinoArticoliDaSottoScortaEntity.MessageListSimulazione = new List<MessageItem>();


            // Supply criterion defaults are set only on a plain read. ReadFromTemplate leaves them
            // alone, so a template keeps its own criterion.
            mRiordinoArticoliDaSottoScortaEntity.ConsideraCriterioApprovigionamentoArticolo = true;
            mRiordinoArticoliDaSottoScortaEntity.CriterioApprovigionamento = TipoApprovvigionamentoSottoscorta.DaOfferte;

            // The destination property code is fixed here. The purchase property lookup that
            // follows reads it back through Entity, so this assignment has to come first.
            mRiordinoArticoliDaSottoScortaEntity.ProprietaDestinazione = "PORD";
            // The purchase document property found for the destination code is kept on the entity.
            // Its TipoValoreUnitario later decides a flag passed to CalcolaTotaliRiga during both
            // simulation and document creation.
            mRiordinoArticoliDaSottoScortaEntity.ProprietaDocumentoAcquistoEDI = AlbeTorCommon.GetProprietaDocumentoAcquisto(this.AlbeTor, Entity.ProprietaDestinazione);
            Entity.SetProprietaDestinazione(mRiordinoArticoliDaSottoScortaEntity.ProprietaDocumentoAcquistoEDI);


            // Entity.AbilitaGestioneDateValidita is given the registry-parameter value here, after
            // the general-parameter value was assigned above. The registry-parameter value is the
            // one left once Read finishes.
            Entity.AbilitaGestioneDateValidita = AlbeTorCommon.GetParametriAziendaAnagrafiche(this.AlbeTor).AbilitaGestioneDateValidita;
            // With WarningBloccanti true, Esito sets WarningOff to false outside check-list mode,
            // and CompilaTestaDestinazione passes false as the matching flag to
            // GetControparteResult.
            mRiordinoArticoliDaSottoScortaEntity.WarningBloccanti = true;

            // These flags are set before paramEntity copies NumeraDocumento from the entity.
            // RegistraDocumento and StampaDocumento are copied with whatever values the entity
            // already holds.
            mRiordinoArticoliDaSottoScortaEntity.GeneraDocumento = true;
            mRiordinoArticoliDaSottoScortaEntity.NumeraDocumento = true;

            // The default document operations for the reorder document type are built from the
            // entity's numbering, registration and print flags and stored on the entity.
            OperazioniDocumentiParamEntity paramEntity = new OperazioniDocumentiParamEntity();
            paramEntity.NumeraDocumento = mRiordinoArticoliDaSottoScortaEntity.NumeraDocumento;
            paramEntity.RegistraDocumento = mRiordinoArticoliDaSottoScortaEntity.RegistraDocumento;
            paramEntity.StampaDocumento = mRiordinoArticoliDaSottoScortaEntity.StampaDocumento;
            paramEntity.TipoDocumento = TipologiaDocumento.DocRiordinoMateriali;

            OperazioniDocumenti operazioniDocumenti = new OperazioniDocumenti();
            operazioniDocumenti.SetDefaultOperazioni(paramEntity);

            mRiordinoArticoliDaSottoScortaEntity.OperazioniDocumenti = operazioniDocumenti;
            // The movement-detail table is cleared so that EseguiRefresh creates it again.
            // CompilaRigaDestinazione reads its TableName, so Esito cannot run until a refresh has
            // recreated it.
            mRiordinoArticoliDaSottoScortaEntity.TabellaDettagliMovimentazione = null;
            // The fiscal year is taken from the calculation date and set on the entity.
            var esercizio = AlbeTorCommon.GetEsercizio(this.AlbeTor, Entity.DataCalcolo);
            this.Entity.SetEsercizio(esercizio);
            // Abilita Gestione Dettagli
            Entity.ModificaQtaRigaQtaDettagli = AlbeTorCommon.GetParametriAzienda(this.AlbeTor).ModificaQtaRigaQtaDettagli;

            // Returns the typed field, which the base wizard treats as the managed entity.
            return mRiordinoArticoliDaSottoScortaEntity;
        }

        /// <summary>
        /// Leggi la riga corrente a partire dai valori del template.
        /// </summary>
        /// <param name="templateName">Nome del template.</param>
        protected override AbstractWizardEntity ReadFromTemplate(String templateName)
        {
            // Mirrors Read but starts from the template's values. The supply criterion,
            // destination property code, WarningBloccanti, GeneraDocumento, NumeraDocumento and
            // the movement-detail table therefore stay as the template set them.
            mRiordinoArticoliDaSottoScortaEntity = base.ReadFromTemplate(templateName) as RiordinoArticoliDaSottoScortaEntity;
            var parametriAziendaContabili = AlbeTorCommon.GetParametriAziendaContabili(this.AlbeTor);
            var parametriAziendaMagazzino = AlbeTorCommon.GetParametriAziendaMagazzino(this.AlbeTor);
            var parametriAzienda = AlbeTorCommon.GetParametriAzienda(this.AlbeTor);

            mRiordinoArticoliDaSottoScortaEntity.QuadraImpostaInValuta = parametriAziendaContabili.QuadraImpostaInValuta;
            mRiordinoArticoliDaSottoScortaEntity.AbilitaGestioneDateValidita = parametriAzienda.AbilitaGestioneDateValidita;

            mRiordinoArticoliDaSottoScortaEntity.TipoScontoListino = parametriAzienda.TipoScontoListino;
            mRiordinoArticoliDaSottoScortaEntity.ScontoAValoreUnitario = parametriAzienda.ScontoAValoreUnitario;
            mRiordinoArticoliDaSottoScortaEntity.AbilitaFattoreConversioneVariabile = parametriAziendaMagazzino.AbilitaFattoreConversioneVariabile;
            mRiordinoArticoliDaSottoScortaEntity.MessageListSimulazione = new List<MessageItem>();

            // The purchase property is looked up with the destination code the template supplied,
            // not with the fixed code that Read uses.
            mRiordinoArticoliDaSottoScortaEntity.ProprietaDocumentoAcquistoEDI = AlbeTorCommon.GetProprietaDocumentoAcquisto(this.AlbeTor, Entity.ProprietaDestinazione);
            Entity.SetProprietaDestinazione(mRiordinoArticoliDaSottoScortaEntity.ProprietaDocumentoAcquistoEDI);
            Entity.AbilitaGestioneDateValidita = AlbeTorCommon.GetParametriAziendaAnagrafiche(this.AlbeTor).AbilitaGestioneDateValidita;


            // Document operations are rebuilt from the template's numbering, registration and
            // print flags, always for the reorder document type.
            OperazioniDocumentiParamEntity paramEntity = new OperazioniDocumentiParamEntity();
            paramEntity.NumeraDocumento = mRiordinoArticoliDaSottoScortaEntity.NumeraDocumento;
            paramEntity.RegistraDocumento = mRiordinoArticoliDaSottoScortaEntity.RegistraDocumento;
            paramEntity.StampaDocumento = mRiordinoArticoliDaSottoScortaEntity.StampaDocumento;
            paramEntity.TipoDocumento = TipologiaDocumento.DocRiordinoMateriali;

            OperazioniDocumenti operazioniDocumenti = new OperazioniDocumenti();
            operazioniDocumenti.SetDefaultOperazioni(paramEntity);

            mRiordinoArticoliDaSottoScortaEntity.OperazioniDocumenti = operazioniDocumenti;

            var esercizio = AlbeTorCommon.GetEsercizio(this.AlbeTor, Entity.DataCalcolo);
            this.Entity.SetEsercizio(esercizio);
            // Abilita Gestione Dettagli
            Entity.ModificaQtaRigaQtaDettagli = AlbeTorCommon.GetParametriAzienda(this.AlbeTor).ModificaQtaRigaQtaDettagli;
            return mRiordinoArticoliDaSottoScortaEntity;
        }

		/// <summary>
		/// Validation runs only in the Selezione state, and only when moving forward with NextState
		/// or To. At most one message is added. Every other state or operation passes with no
		/// messages.
		/// </summary>
		protected override void CheckEntity(MessageList messageList, WizardOperation operation)
		{
            MessageItem message = null;

            switch (mEntity.CurrentState)
            {
                case RiordinoArticoliDaSottoScortaEntity.Stati.Selezione:
                    {
                        if (operation == WizardOperation.NextState || operation == WizardOperation.To)
                        {
                            message = CheckRigheSelezionate(Entity);
                            if (message != null)
                            {
                                messageList.Add(message);
                            }
                        }
                    }
                    break;
            }
        }
        /// <summary>
        /// Groups the selected rows by (QtaDaOrdinare, IdAnagraficaFornitore), so each result row
        /// is one distinct pair with its count. Example: selected rows (5, supplier 7), (5, 7) and
        /// (0, 7) give the groups (2, 5, 7) and (1, 0, 7). The quantity filter then matches one
        /// group, so the zero-quantity error is returned. The checks run in order: no rows, count,
        /// quantity, then supplier.
        /// </summary>
        private MessageItem CheckRigheSelezionate(AbstractWizardEntity entity)
        {
            DataDB db = DataDBFactory.DBCreate();
            DataTable dt = new DataTable();

            string commandText = @"SELECT CAST(COUNT(IsSelected) As int) As TotSelect 
                                                    , QtaDaOrdinare, IdAnagraficaFornitore ";
            // The table name comes from the entity's temp table and is put into the SQL text. Only
            // rows whose IsSelected is non-zero are counted.
            commandText += $"   FROM {Entity.ArticoliSottoScorta.TableName} WHERE IsSelected <> 0 ";
            commandText += @"  GROUP BY QtaDaOrdinare, IdAnagraficaFornitore ";

            db.ExecuteRead(dt, commandText);
            // No result rows means nothing is selected, which ends in the same "select at least
            // one row" message returned at the bottom.
            if (dt.Rows.Count > 0)
            {
                // The count is read from the first group only.
                int tot = dt.Rows[0].GetField<int>("TotSelect");
                if (tot <= 0)
                    return new MessageItem("Per proseguire occorre selezionare almeno una riga", -1, MessageType.Error);

                // DataTable.Select filters the in-memory result, so a group with a negative
                // quantity is rejected as well as one with zero.
                int qta = dt.Select("QtaDaOrdinare <= 0 ").Count();
                if (qta > 0)
                    return new MessageItem("Non è possibile procedere, sono presenti righe con Quantità Riordino uguale a zero.", -1, MessageType.Error);

                // A supplier id of zero counts as a row without a supplier.
                int fornitore = dt.Select("IdAnagraficaFornitore = 0").Count();
                if (fornitore > 0)
                    return new MessageItem("Non è possibile procedere, sono presenti righe senza Fornitore.", -1, MessageType.Error);

                return null;
            }

            return new MessageItem("Per proseguire occorre selezionare almeno una riga", -1, MessageType.Error);
        }

        /// <summary>
        /// Torna al primo stato del wizard.
        /// </summary>
        protected override ResultEntity ToFirstState ()
		{
            // Coming back from Esito clears every selection, refreshes the article table and sets
            // DaRicalcolare. The next ToNextState from Impostazioni then rebuilds the temp tables
            // through EseguiRefresh. From any other state the existing table is refreshed and
            // returned unchanged, if it exists.
            mResult = new ResultEntity();
            if (mEntity.CurrentState == RiordinoArticoliDaSottoScortaEntity.Stati.Esito)
            {
                UnselectAll(Entity.ArticoliSottoScorta);
                Refresh(Entity.ArticoliSottoScorta);
                mResult.Data.Add(Entity.ArticoliSottoScorta);
                // The movement-detail table reference is dropped together with the selection, and
                // EseguiRefresh recreates it on the next recalculation.
                Entity.TabellaDettagliMovimentazione = null;
                this.Entity.DaRicalcolare = true;
            }
            else if (Entity.ArticoliSottoScorta != null)
            {
                Refresh(Entity.ArticoliSottoScorta);

                mResult.Data.Add(Entity.ArticoliSottoScorta);
            }
            return mResult;
        }

        /// <summary>
        /// Conclude il wizard con il valori dello stato corrente.
        /// </summary>
        protected override ResultEntity ToLastState ()
		{
           
                // Finishing from Selezione runs the simulation and then Esito. Finishing from
                // Simulazione or ListaControllo goes straight to Esito. In each case
                // ListaControllo is false, so valid orders are saved. Any other state returns an
                // empty result.
                mResult = new ResultEntity();
                MessageItem message = null;

                switch (mEntity.CurrentState)
                {
                    case RiordinoArticoliDaSottoScortaEntity.Stati.Selezione:
                        {
                            // Simulazione fills Entity.Simulazione and Entity.DatiModificabili,
                            // which Esito needs. The result it leaves in mResult is then replaced
                            // by Esito's result.
                            EseguiToLastStateSimulazione(message);
                            Entity.ListaControllo = false;
                            mResult = Esito();
                        }
                        break;
                    case RiordinoArticoliDaSottoScortaEntity.Stati.Simulazione:
                        {
                            Entity.ListaControllo = false;
                            mResult = Esito();
                        }
                        break;
                    case RiordinoArticoliDaSottoScortaEntity.Stati.ListaControllo:
                        {
                            Entity.ListaControllo = false;
                            mResult = Esito();
                        }
                        break;

               
            }
            return mResult;
        }

        /// <summary>
        /// Prosegui con lo stato successivo del wizard.
        /// </summary>
        protected override ResultEntity ToNextState ()
		{
            // Forward moves: Impostazioni loads or checks the article rows, Selezione simulates,
            // Simulazione runs Esito in check-list mode, and ListaControllo runs Esito for real.
            mResult = new ResultEntity();
            switch (mEntity.CurrentState)
            {
                case RiordinoArticoliDaSottoScortaEntity.Stati.Impostazioni:
                    // When DaRicalcolare is set, the article and detail tables are rebuilt. The
                    // result carries DaRicalcolare false back to the caller, and this method does
                    // not change the entity flag itself.
                    if (Entity.DaRicalcolare)
                    {
                        mResult = EseguiRefresh(mEntity.CurrentState, Entity);
                        mResult.Data.Add("DaRicalcolare", false);
                    }
                    else
                    {
                        // Without recalculation, only the existing table is tested for at least
                        // one row. On an empty table CheckPresenzaRighe adds an error and a
                        // CurrentState of Impostazioni to mResult.
                        CheckPresenzaRighe(Entity.ArticoliSottoScorta.TableName);
                    }
                    break;
                case RiordinoArticoliDaSottoScortaEntity.Stati.Selezione:
                    // Simulazione reads the selected rows and returns mResult filled with the
                    // simulation tables and the serialized header data.
                    mResult = Simulazione(Entity);
                    break;
                case RiordinoArticoliDaSottoScortaEntity.Stati.Simulazione:
                    // Check-list mode: Esito builds and validates every order but saves none, and
                    // it lists the valid ones as positive outcomes.
                    Entity.ListaControllo = true;
                    mResult = Esito();
                    break;
                case RiordinoArticoliDaSottoScortaEntity.Stati.ListaControllo:
                    // With ListaControllo false, Esito saves each valid order in its own
                    // transaction.
                    Entity.ListaControllo = false;
                    mResult = Esito();
                    break;
            }

            return mResult;
        }

        /// <summary>
        /// Torna allo stato precedente del wizard.
        /// </summary>
        protected override ResultEntity ToPreviousState ()
		{
			// Going back does no state-specific work and returns an empty result.
			return new ResultEntity ();
		}

        #endregion

        #region Private Methods
        /// <summary>
        /// Builds the data for the Selezione step. It takes the entity's parameters for the current
        /// state, adds a normalized article range and the pricing flags, runs
        /// MAGRiordinoArticoliSottoScorta into the ArticoliSottoScorta temp table, and creates an
        /// empty movement-detail table. Both tables go into mResult.
        /// </summary>
        private ResultEntity EseguiRefresh(string currentState, AbstractWizardEntity entity)
        {
            var dataParameters = entity.GetDataParameters(currentState);

            var codiceDataLayer = CreateDataLayer<UtilityGestionaleDataLayer>("UtilityGestionaleDataLayer");
            // CodBetween turns ArticoloDa and ArticoloA into range bounds against CodArt in
            // MAGAnagraficaArticoli. Its length argument is the string length declared by the
            // ArticoloDa attribute.
            var articoloList = codiceDataLayer.CodBetween(Entity.ArticoloDa, Entity.ArticoloA, EntityHelper.GetStringLenFromAttribute(Entity, "ArticoloDa"), true, "MAGAnagraficaArticoli", "CodArt");

            // The bounds are added only when CodBetween returned something. In that case its first
            // two elements are used as lower and upper bound, so a non-empty list must hold at
            // least two entries.
            if (articoloList.Count > 0)
            {
                dataParameters.Add(new DataParameter("@ArticoloDa", DataType.String, articoloList[0]));
                dataParameters.Add(new DataParameter("@ArticoloA", DataType.String, articoloList[1]));
            }

            // The document date, not the calculation date, is passed as @DataCalcoloMinorPrezzo.
            // The validity-date flag here comes from the warehouse parameters.
            dataParameters.Add(new DataParameter("@DataCalcoloMinorPrezzo", DataType.Date, Entity.DataDocumento));
            dataParameters.Add(new DataParameter("@ConsideraDateValidita", DataType.Boolean, AlbeTorCommon.GetParametriAziendaMagazzino(this.AlbeTor).AbilitaGestioneDateValidita));
            dataParameters.Add(new DataParameter("@InternalCall", DataType.Boolean, false));
            dataParameters.Add(new DataParameter("@ValoreUnitarioIvato", DataType.Boolean, Entity.ValoreUnitarioIvato));




            // The procedure's rows become a temp table named ArticoliSottoScorta, read as
            // RigaArticoliSottoScorta rows. Every later step reads the selection, quantities and
            // suppliers from this table.
            var tempTable1 = CreateTempTableSP<RigaArticoliSottoScorta>("ArticoliSottoScorta", "MAGRiordinoArticoliSottoScorta", dataParameters);

            StringBuilder commandText = new StringBuilder();

            // SELECT * from PASDocDettaglioMovimentazione with WHERE 1=0 copies that table's
            // columns and no rows. Extra typed columns are added, set to zero, empty text or NULL,
            // so detail rows can later carry lot, serial, link and quality data.
            commandText.Append(@"SELECT *, CAST(0 As int) As DettaglioSostituzione, CAST('' As varchar(50)) As Lotto, CAST('' As varchar(50)) As Matricola, CAST('' As varchar(50)) As CodMatricolaEsterna, CAST(0 As Int) As Anno, CAST(0 As Bit) As DettaglioFittizioDaImportazione, CAST(0 As int) As TipoDocumentoCollegato, CAST(0 As Int) As IdRigaDocumentoCollegata, CAST(0 As Int) As IdDocumentoCollegato, ");
            commandText.Append (@"CAST('' As varchar(50)) As DescrizioneDettaglio, CAST(0 As Int) As IdAnagrafica, CAST(NULL As DATETIME) As DataProduzione, CAST(NULL As DATETIME) As DataCarico, CAST(NULL As DATETIME) As DataScadenza, CAST('' As varchar(100)) As Riferimento, CAST(0 As smallint) As StatoQualita ");

            // The attribute columns exist only when AbilitaGestioneAttributiDettagli is on.
            // CompilaRigaDestinazione selects the same DM.Att columns under the same flag, so both
            // column lists must stay in step.
            if (AlbeTorCommon.GetParametriAzienda(this.AlbeTor).AbilitaGestioneAttributiDettagli)
            {
                // The base column list ends without a comma, hence the leading comma. The last
                // attribute column has no trailing comma because the INTO clause follows.
                commandText.Append(@",");
                commandText.Append(@"CAST('' AS varchar(max)) As AttText1, ");
                commandText.Append(@"CAST('' AS varchar(max)) As AttText2, ");
                commandText.Append(@"CAST('' AS varchar(max)) As AttText3, ");
                commandText.Append(@"CAST('' AS varchar(max)) As AttText4, ");
                commandText.Append(@"CAST('' AS varchar(max)) As AttText5, ");
                commandText.Append(@"CAST('' AS varchar(max)) As AttText6, ");
                commandText.Append(@"CAST('' AS varchar(max)) As AttText7, ");
                commandText.Append(@"CAST('' AS varchar(max)) As AttText8, ");
                commandText.Append(@"CAST('' AS varchar(max)) As AttText9, ");
                commandText.Append(@"CAST('' AS varchar(max)) As AttText10, ");
                commandText.Append(@"CAST(0 AS decimal(19,8)) As AttNum1, ");
                commandText.Append(@"CAST(0 AS decimal(19,8)) As AttNum2, ");
                commandText.Append(@"CAST(0 AS decimal(19,8)) As AttNum3, ");
                commandText.Append(@"CAST(0 AS decimal(19,8)) As AttNum4, ");
                commandText.Append(@"CAST(0 AS decimal(19,8)) As AttNum5, ");
                commandText.Append(@"CAST(NULL AS datetime) As AttDate1, ");
                commandText.Append(@"CAST(NULL AS datetime) As AttDate2, ");
                commandText.Append(@"CAST(NULL AS datetime) As AttDate3, ");
                commandText.Append(@"CAST(NULL AS datetime) As AttDate4, ");
                commandText.Append(@"CAST(NULL AS datetime) As AttDate5, ");
                commandText.Append(@"CAST(0 AS bit) As AttBool1, ");
                commandText.Append(@"CAST(0 AS bit) As AttBool2, ");
                commandText.Append(@"CAST(0 AS bit) As AttBool3, ");
                commandText.Append(@"CAST(0 AS bit) As AttBool4, ");
                commandText.Append(@"CAST(0 AS bit) As AttBool5, ");
                commandText.Append(@"CAST(0 AS bit) As AttBool6, ");
                commandText.Append(@"CAST(0 AS bit) As AttBool7, ");
                commandText.Append(@"CAST(0 AS bit) As AttBool8, ");
                commandText.Append(@"CAST(0 AS bit) As AttBool9, ");
                commandText.Append(@"CAST(0 AS bit) As AttBool10 ");
            }

            // The SELECT ... INTO targets TempTablePlaceHolder, the token CreateTempTable receives
            // in the command text for the table it creates.
            commandText.AppendFormat("INTO {0} FROM PASDocDettaglioMovimentazione WHERE 1=0 ", TempTablePlaceHolder);

            var tempTable2 = CreateTempTable<TabellaDettagliMovimentazione>("TabellaDettagliMovimentazione", commandText.ToString());

            // Both tables are added to the result even when the procedure returned no rows.
            mResult.Data.Add(tempTable1);
            mResult.Data.Add(tempTable2);

            // With no matching articles, an error is added and CurrentState Impostazioni is put in
            // the result data, keeping the wizard on the settings page.
            if(tempTable1.IsEmpty)
            {
                mResult.MessageList.Add(new MessageItem("Non è stato trovato nessun articolo per i filtri di ricerca impostati", -1, MessageType.Error));
                mResult.Data.Add("CurrentState", RiordinoArticoliDaSottoScortaEntity.Stati.Impostazioni);
            }
            return mResult;
        }

        /// <summary>
        /// Runs when recalculation is not requested. SELECT TOP 1 is enough to tell whether the
        /// existing table has any row. An empty table gets the same error and CurrentState routing
        /// that EseguiRefresh uses.
        /// </summary>
        private void CheckPresenzaRighe(string tableName)
        {
            StringBuilder commandText = new StringBuilder();

            commandText.AppendFormat(@"SELECT TOP 1 * FROM {0}", tableName);

            DataDB db = DataDBFactory.DBCreate();
            DataTable dt = new DataTable();

            db.ExecuteRead(dt, commandText.ToString());
            if (dt.Rows.Count == 0)
            {
                mResult.MessageList.Add(new MessageItem("Non è stati trovati articoli sotto scorta per i filtri di ricerca impostati", -1, MessageType.Error));
                mResult.Data.Add("CurrentState", RiordinoArticoliDaSottoScortaEntity.Stati.Impostazioni);
            }
        }

        /// <summary>
        /// Stores the entity in the typed field, runs EseguiSimulazione into mResult, then fetches
        /// the 1:N table added there under the name it was created with. Its header table name is
        /// passed to ImpostaDatiTrasporto, which builds one editable header record per supplier.
        /// </summary>
        private ResultEntity Simulazione(AbstractWizardEntity entity)
        {
            mRiordinoArticoliDaSottoScortaEntity = entity as RiordinoArticoliDaSottoScortaEntity;
            EseguiSimulazione( mResult);
            TempTable1N tempTable1N = mResult.Data.Get<TempTable1N>("Simulazione");
            ImpostaDatiTrasporto(tempTable1N.Master.TableName, mResult, mRiordinoArticoliDaSottoScortaEntity);
            return mResult;
        }

        /// <summary>
        /// Crea i dati di trasporto per la generazione del documento di riordino
        /// </summary>
        private void ImpostaDatiTrasporto(string tempTable, ResultEntity resultEntity, RiordinoArticoliDaSottoScortaEntity riordinoArticoliDaSottoScortaEntity)
        {
            // Loads one record per simulated header row, that is one per supplier, ordered by
            // supplier name. It completes each record with the property, numbering class, VAT
            // section and dates. The list is added to the result serialized and is also stored on
            // the entity, where Esito matches records by IdDocRelationInfo.
            var datiModificabili = LeggiDatiModificabili<RiordinoDatiModificabili>(tempTable, riordinoArticoliDaSottoScortaEntity);
            // The operational property for the destination code supplies the default VAT section
            // and the numbering class given to every record.
            var proprietaDocumentoOperativo = AlbeTorCommon.GetProprietaDocumentoOperativo(AlbeTor, TipoFamigliaDocumento.Documento, riordinoArticoliDaSottoScortaEntity.ProprietaDestinazione);
            var sezionaleIva = proprietaDocumentoOperativo.SezionaleIva;

            foreach (var riordinoDatiModificabili in datiModificabili)
            {
                riordinoDatiModificabili.Proprieta = riordinoArticoliDaSottoScortaEntity.ProprietaDestinazione;

                // For a valid supplier with a non-blank VAT section of its own, that section
                // replaces the value held in sezionaleIva.
                var anagrafica = AlbeTorCommon.GetAnagraficaOperativa(AlbeTor, TipoAnagraficaOperativa.Fornitore, riordinoDatiModificabili.IdAnagrafica);
                if (anagrafica.IsValid)
                    sezionaleIva = (string.IsNullOrWhiteSpace(anagrafica.SezionaleIva)) ? sezionaleIva : anagrafica.SezionaleIva;

                // The numbering class is the property's ClasseOrdine. A null or blank class
                // becomes an empty string.
                riordinoDatiModificabili.ClasseNumerazione = (!string.IsNullOrWhiteSpace(proprietaDocumentoOperativo.ClasseOrdine))
                                                            ? proprietaDocumentoOperativo.ClasseOrdine
                                                            : string.Empty;
                // A VAT section already on the record is kept. Otherwise the record gets the value
                // currently held in sezionaleIva.
                riordinoDatiModificabili.SezionaleIva = (!string.IsNullOrWhiteSpace(riordinoDatiModificabili.SezionaleIva))
                                                            ? riordinoDatiModificabili.SezionaleIva
                                                            : sezionaleIva;
                // Document and registration dates and the requested delivery date come from the
                // wizard entity. The confirmed delivery date is reset to DBHelper.NullDateValue.
                riordinoDatiModificabili.DataDocumento = riordinoArticoliDaSottoScortaEntity.DataDocumento;
                riordinoDatiModificabili.DataRegistrazione = riordinoArticoliDaSottoScortaEntity.DataRegistrazione;
                riordinoDatiModificabili.DataPresuntaConsegnaRichiesta = riordinoArticoliDaSottoScortaEntity.DataPresuntaConsegnaRichiesta;
                riordinoDatiModificabili.DataPresuntaConsegnaConfermata = DBHelper.NullDateValue;
            }

            // The list is stored under DatiCreazioneDocumentoRiordino through DataContract
            // serialization, so a client can read and edit the header data.
            resultEntity.Data.Add("DatiCreazioneDocumentoRiordino", SerializeHelper.DataContractSerialize(datiModificabili));

            riordinoArticoliDaSottoScortaEntity.DatiModificabili = datiModificabili;
        }

        /// <summary>
        /// Legge i dati da cui prendere suggerimento le l'utente può modificare o meno in fase di creazione del doc di riordino.
        /// La struttura varia in base al doc da creare.
        /// </summary>
        private List<RiordinoDatiModificabili> LeggiDatiModificabili<RiordinoDatiModificabili>(string tempTable, RiordinoArticoliDaSottoScortaEntity entity)
        {
            // The type parameter has the same name as the header class, so inside this method the
            // name means the type argument. ImpostaDatiTrasporto passes the class itself. The
            // query maps IdAnagraficaInput to IdAnagrafica and ProprietaDestinazione to Proprieta,
            // and fills both delivery dates with one fixed datetime built by CONVERT style 112.
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat(
                $"SELECT IdDocRelationInfo, IdAnagraficaInput AS IdAnagrafica, ProprietaDestinazione AS Proprieta, ");
            sb.Append("convert(datetime,'19000101',112) AS DataPresuntaConsegnaRichiesta, ");
            sb.Append("convert(datetime,'19000101',112) AS DataPresuntaConsegnaConfermata ");
            sb.AppendFormat($"FROM {tempTable} TS ");
            // Ordering by supplier name follows the ROW_NUMBER order that numbered
            // IdDocRelationInfo in the simulation header, so the list follows that numbering
            // whenever the names are distinct.
            sb.Append("ORDER BY RagioneSocialeFornitore");

            var datiModificabili = DataDBFactory.DBCreate().ExecuteRead<List<RiordinoDatiModificabili>>(sb.ToString());

            return datiModificabili;
        }
        /// <summary>
        /// Builds a header/row temp-table pair from the selected articles and prices every row. For
        /// each header it reads a scratch order entity, attaches the supplier, and for each of its
        /// rows fetches price and discounts and computes totals. These values are written back to
        /// the row table. The pair ends up in mResult and in Entity.Simulazione.
        /// </summary>
        private void EseguiSimulazione(ResultEntity resultEntity)
        {
            mResult = resultEntity;
            DataDB db = DataDBFactory.DBCreate();

            StringBuilder masterCommandText = new StringBuilder();
            StringBuilder slaveCommandText = new StringBuilder();
            StringBuilder commandText = new StringBuilder();
            StringBuilder cmdSelect1 = new StringBuilder();

            // One header per supplier id and name among selected rows with a positive quantity.
            // IdDocRelationInfo is the row number in supplier-name order. Example: suppliers named
            // Beta (id 9) and Alfa (id 4) get IdDocRelationInfo 2 and 1.
            masterCommandText.Append(@"SELECT IdDocRelationInfo = CAST(ROW_NUMBER() OVER (ORDER BY RagioneSocialeFornitore) As Int), ");
            masterCommandText.Append(@"IdAnagraficaInput = IdAnagraficaFornitore, RagioneSocialeFornitore, ");
            masterCommandText.Append(@"CAST('' As varchar(10)) As ClasseNumerazione, CAST('01/01/1900' As datetime) As DataDocumentoInput, ");
            masterCommandText.Append(@"@ProprietaDestinazione As ProprietaDestinazione ");
            masterCommandText.AppendFormat("INTO {0} ", TempTablePlaceHolder);
            masterCommandText.AppendFormat("FROM {0} ", Entity.ArticoliSottoScorta.TableName);
            // The positive-quantity filter matches the rule CheckRigheSelezionate enforces, so
            // after a passed check every selected row reaches the simulation.
            masterCommandText.Append(@"WHERE IsSelected <> 0 AND QtaDaOrdinare > 0 ");
            masterCommandText.Append(@"GROUP BY IdAnagraficaFornitore, RagioneSocialeFornitore  ");
            masterCommandText.Append(@"ORDER BY RagioneSocialeFornitore ");

            cmdSelect1.Clear();
            // IdRiga and NrRiga restart at 1 for each supplier, ordered by supplier name and
            // article code. For articles B02 and A01 of one supplier, A01 gets 1 and B02 gets 2.
            // The source row id is kept as IdRigaElaborazione. Prices, discounts and totals start
            // at zero.
            cmdSelect1.Append(@"SELECT CAST(0 As Int) As IdDocRelationInfo, IdAnagraficaInput = ASS.IdAnagraficaFornitore, IdRiga = CAST(ROW_NUMBER() OVER (PARTITION BY ASS.IdAnagraficaFornitore ORDER BY ASS.RagioneSocialeFornitore, ASS.CodArt) As Int), ");
            cmdSelect1.Append(@"NrRiga = CAST(ROW_NUMBER() OVER (PARTITION BY ASS.IdAnagraficaFornitore ORDER BY ASS.RagioneSocialeFornitore, ASS.CodArt) As Int), ");
            cmdSelect1.Append(@"ASS.IdRiga AS IdRigaElaborazione, 1 AS TipoRiga, ASS.CodArt, ");
            cmdSelect1.Append(@"ASS.Descrizione, ASS.CodDep As Deposito, ASS.Causale1 AS CodCausale, ASS.CodUnMis, AA.CodUnMisBase, ");
            cmdSelect1.Append(@"ASS.FattoreConversioneVariabile, ASS.FattoreConversione, ASS.QtaDaOrdinare As Qta, ");
            cmdSelect1.Append(@"ASS.QtaDaOrdinareBase As QtaBase, ASS.CodIva, CAST(0 As Decimal(19,8)) As ValoreUnitario, ");
            cmdSelect1.Append(@"CAST(0 As Decimal(19,8)) As PercSconto1, CAST(0 As Decimal(19,8)) As PercSconto2, CAST(0 As Decimal(19,8)) As PercSconto3, CAST(0 As Decimal(19,8)) As PercSconto4, CAST(0 As Decimal(19,8)) As ScontoAValore, ");
            cmdSelect1.Append(@"CAST(0 As Decimal(19,8)) As Imponibile, CAST(0 As Decimal(19,8)) As Imposta, CAST(0 As Decimal(19,8)) As Totale ");
            cmdSelect1.AppendFormat("INTO {0} ", TempTablePlaceHolder);
            cmdSelect1.AppendFormat("FROM {0} ASS ", Entity.ArticoliSottoScorta.TableName);
            // The LEFT JOIN to the article master supplies CodUnMisBase. An article missing from
            // the master keeps its row, with a NULL base unit.
            cmdSelect1.Append(@"LEFT JOIN MAGAnagraficaArticoli AA ON ASS.CodArt = AA.CodArt ");
            cmdSelect1.Append(@"WHERE IsSelected <> 0 AND QtaDaOrdinare > 0 ");

            var dataParameters1 = new DataParameters();
            var masterParameters = new DataParameters();
            masterParameters.Add(new DataParameter("@ProprietaDestinazione", DataType.String, Entity.ProprietaDestinazione));

            // Creates the pair under the name Simulazione, linked on IdDocRelationInfo. The header
            // command binds @ProprietaDestinazione, and the row command needs no parameters.
            var tt = CreateTempTable1N<TestaSimulazioneDocumentoRiordino, RigaSimulazioneDocumentoRiordino>("Simulazione",
                        masterCommandText.ToString(),
                        masterParameters,
                        cmdSelect1.ToString(),
                        dataParameters1,
                        new PropertyRelation("IdDocRelationInfo", "IdDocRelationInfo", DataType.Int),
                        true);

            var temptable = tt.Slave;

            // Rows were created with IdDocRelationInfo 0 because their query cannot see the header
            // table. This update copies each header's number to its rows by matching the supplier
            // id.
            cmdSelect1.Clear();
            cmdSelect1.AppendFormat("UPDATE S ", temptable.TableName);
            cmdSelect1.Append(@"SET S.IdDocRelationInfo = M.IdDocRelationInfo ");
            cmdSelect1.AppendFormat("FROM {0} S ", temptable.TableName);
            cmdSelect1.AppendFormat("INNER JOIN {0} M ", tt.Master.TableName);
            cmdSelect1.Append(@"ON S.IdAnagraficaInput = M.IdAnagraficaInput ");

            db.ExecuteCommand(cmdSelect1.ToString());
            DataTable dtMaster = new DataTable();

            commandText.Clear();
            commandText.AppendFormat("SELECT * ");
            commandText.AppendFormat("FROM {0} S ", tt.Master.TableName);
            db.ExecuteRead(dtMaster, commandText.ToString());

            foreach (DataRow dr in dtMaster.Rows)
            {


                long SM999 = Logger.StartTime(null, mItemName);
                // A purchase-document engine is created for every supplier. Its entity serves only
                // to price the rows here and is never saved by this method.
                var documentoAcquistoEngine = this.CreateEngine<DocumentoAcquistoEngine>(ItemName.GetItemName(TipologiaDocumento.DocRiordinoMateriali));

                var ordineAFornitoreEntity = documentoAcquistoEngine.ExecuteRead<OrdineAFornitoreEntity>();
                ordineAFornitoreEntity.IdAnagrafica = dr.GetField<int>("IdAnagraficaInput");
                ordineAFornitoreEntity.DataDocumento = Entity.DataDocumento;
                // The supplier's counterpart data is applied, and its currency becomes the order
                // currency, before any price is requested.
                var res = AlbeTorOperativo.GetControparteResult(this.AlbeTor, ordineAFornitoreEntity, true);
                ordineAFornitoreEntity.SetControparte(res, true);
                ordineAFornitoreEntity.Divisa = res.Divisa;


                // The destination purchase property is applied with the same code used for the
                // simulation header.
                ordineAFornitoreEntity.SetProprieta(AlbeTorCommon.GetProprietaDocumentoAcquisto(this.AlbeTor, Entity.ProprietaDestinazione), true);


                var paramCmd1 = new DataParameters();
                paramCmd1.Add(new DataParameter("IdDocRelationInfo", DataType.Int, dr.GetField<int>("IdDocRelationInfo")));

                DataTable dtSlave = new DataTable();
                cmdSelect1.Clear();
                cmdSelect1.AppendFormat("SELECT * ");
                cmdSelect1.AppendFormat("FROM {0} S ", tt.Slave.TableName);
                cmdSelect1.Append(@"WHERE IdDocRelationInfo = @IdDocRelationInfo ");

                // Only the rows of the current header are read, selected by the IdDocRelationInfo
                // that the update above assigned.
                db.ExecuteRead(dtSlave, cmdSelect1.ToString(), paramCmd1);

                foreach (DataRow drSlave in dtSlave.Rows)
                {
                    long SM997 = Logger.StartTime("Articolo:   " + drSlave.GetField<string>("CodArt"), mItemName);                
                    var rigaDocumentoOperativo = new RigaDocumentoOperativo();

                    rigaDocumentoOperativo.TipoRiga = TipoRigaDocumento.Articolo;
                    rigaDocumentoOperativo.Articolo = drSlave.GetField<string>("CodArt");
                    rigaDocumentoOperativo.UnitaMisura = drSlave.GetField<string>("CodUnMis");
                    rigaDocumentoOperativo.UnitaMisuraBase = drSlave.GetField<string>("CodUnMisBase");
                    rigaDocumentoOperativo.Quantita = drSlave.GetField<decimal>("Qta");
                    rigaDocumentoOperativo.QuantitaBase = drSlave.GetField<decimal>("QtaBase");
                    rigaDocumentoOperativo.FattoreConversione = drSlave.GetField<decimal>("FattoreConversione");
                    rigaDocumentoOperativo.FattoreConversioneVariabile = drSlave.GetField<bool>("FattoreConversioneVariabile");

                    // The VAT code is chosen by GetCodiceIva from the company exempt code, the
                    // supplier's rate and the article's code, in that order.
                    rigaDocumentoOperativo.Iva =
                        GetCodiceIva(drSlave.GetField<string>("CodIva"), ordineAFornitoreEntity.IdAnagrafica);


                    long PPRD = Logger.StartTime("prezziScontiProdottoRigaDocumento", mItemName);
                    // Price and discounts are computed for the scratch row in the context of the
                    // supplier's order entity.
                    var prezziScontiProdottoRigaDocumento =
                        AlbeTorOperativo.GetPrezziScontiProdottoRigaDocumento(this.AlbeTor, ordineAFornitoreEntity, rigaDocumentoOperativo);
                    Logger.StopTime(PPRD);
    

                    rigaDocumentoOperativo.ValoreUnitario = prezziScontiProdottoRigaDocumento.ValoreUnitario;
                    rigaDocumentoOperativo.Sconto1 = prezziScontiProdottoRigaDocumento.Sconto1;
                    rigaDocumentoOperativo.Sconto2 = prezziScontiProdottoRigaDocumento.Sconto2;
                    rigaDocumentoOperativo.Sconto3 = prezziScontiProdottoRigaDocumento.Sconto3;
                    rigaDocumentoOperativo.Sconto4 = prezziScontiProdottoRigaDocumento.Sconto4;
                    rigaDocumentoOperativo.ScontoAValore = prezziScontiProdottoRigaDocumento.ScontoAValore;
                    // Computes Imponibile, Imposta and Totale on the scratch row, which are read
                    // right after. The rate comes from the order's VAT summary for the row's
                    // CodIva. CompilaRigaDestinazione makes a call of the same shape, so simulated
                    // and final totals are computed alike.
                    ordineAFornitoreEntity.CalcolaTotaliRiga(rigaDocumentoOperativo,
                                                             ordineAFornitoreEntity.CambioDocumentoEDI,
                                                             false,
                                                             TipologiaDocumento.DocRiordinoMateriali,
                                                             ordineAFornitoreEntity.CastellettoIvaEDI.LeggiAliquotaIva(drSlave.GetField<string>("CodIva")),
                                                             (uint)Entity.ProprietaDocumentoAcquistoEDI.TipoValoreUnitario != 0, Entity.QuadraImpostaInValuta,
                                                             null, Entity.TipoScontoListino, Entity.ScontoAValoreUnitario);

  
                                            // The priced values are written back to the row table.
                                            // The update is keyed on supplier and IdRiga together,
                                            // because IdRiga repeats across suppliers.
                                            var parameters4 = new DataParameters();
                        parameters4.Add(new DataParameter("@ValoreUnitario", DataType.Decimal, rigaDocumentoOperativo.ValoreUnitario));
                        parameters4.Add(new DataParameter("@ScontoAValore", DataType.Decimal, rigaDocumentoOperativo.ScontoAValore));
                        parameters4.Add(new DataParameter("@Sconto1", DataType.Decimal, rigaDocumentoOperativo.Sconto1));
                        parameters4.Add(new DataParameter("@Sconto2", DataType.Decimal, rigaDocumentoOperativo.Sconto2));
                        parameters4.Add(new DataParameter("@Sconto3", DataType.Decimal, rigaDocumentoOperativo.Sconto3));
                        parameters4.Add(new DataParameter("@Sconto4", DataType.Decimal, rigaDocumentoOperativo.Sconto4));

                        parameters4.Add(new DataParameter("@Imponibile", DataType.Decimal, rigaDocumentoOperativo.Imponibile));
                        parameters4.Add(new DataParameter("@Imposta", DataType.Decimal, rigaDocumentoOperativo.Imposta));
                        parameters4.Add(new DataParameter("@Totale", DataType.Decimal, rigaDocumentoOperativo.Totale));

                        parameters4.Add(new DataParameter("@IdAnagraficaInput", DataType.Int, drSlave.GetField<int>("IdAnagraficaInput")));
                        parameters4.Add(new DataParameter("@IdRiga", DataType.Int, drSlave.GetField<int>("IdRiga")));

                        cmdSelect1.Clear();
                        cmdSelect1.AppendFormat("UPDATE S ", tt.Slave.TableName);
                        cmdSelect1.Append(@"SET S.ValoreUnitario = @ValoreUnitario, ");
                        cmdSelect1.Append(@"S.ScontoAValore = @ScontoAValore, ");
                        cmdSelect1.Append(@"S.PercSconto1 = @Sconto1, ");
                        cmdSelect1.Append(@"S.PercSconto2 = @Sconto2, ");
                        cmdSelect1.Append(@"S.PercSconto3 = @Sconto3, ");
                        cmdSelect1.Append(@"S.PercSconto4 = @Sconto4, ");
                        cmdSelect1.Append(@"S.Imponibile = @Imponibile, ");
                        cmdSelect1.Append(@"S.Imposta = @Imposta, ");
                        cmdSelect1.Append(@"S.Totale = @Totale ");
                        cmdSelect1.AppendFormat("FROM {0} S ", tt.Slave.TableName);
                        cmdSelect1.Append(@"WHERE S.IdAnagraficaInput = @IdAnagraficaInput AND S.IdRiga = @IdRiga ");

                        db.ExecuteCommand(cmdSelect1.ToString(),
                                        parameters4);
                        Logger.StopTime(SM997);
                }
                Logger.StopTime(SM999);
            }

            // Refresh runs only after all row updates, so it sees the priced rows.
            Refresh(tt);

            // An empty header table means no selected row had a positive quantity. An error is
            // added and CurrentState Selezione returns the wizard to the selection page.
            if (tt.Master.IsEmpty)
            {
                mResult.MessageList.Add(new MessageItem("Non sono presenti righe da elaborare.", -1, MessageType.Error));
                mResult.Data.Add("CurrentState", RiordinoArticoliDaSottoScortaEntity.Stati.Selezione);
            }

            mResult.Data.Add(tt);
            // Esito reads its header rows from Entity.Simulazione, so the simulation must run
            // before any Esito call.
            Entity.Simulazione = tt;
        }

        /// <summary>
        /// The company exempt VAT code wins whenever it is set. If it is blank and a supplier id is
        /// given, a valid supplier's AliquotaIva is taken. If that is still blank, the article's
        /// own code is used. Example: with a blank exempt code and a valid supplier whose rate is
        /// blank, the article's CodIva is returned. If all three are blank, the result stays blank.
        /// </summary>
        private string GetCodiceIva(string codiceIva, int idAnagrafica)
        {
            var codice = string.Empty;
            codice = AlbeTorCommon.GetParametriAziendaConti(this.AlbeTor).IvaEsente;

            if (string.IsNullOrWhiteSpace(codice) && idAnagrafica != 0)
            {
                var anagraficaFornitore = AlbeTorCommon.GetAnagraficaFornitore(this.AlbeTor, idAnagrafica);
                if (anagraficaFornitore.IsValid)
                    codice = anagraficaFornitore.AliquotaIva;
            }

            if (string.IsNullOrWhiteSpace(codice) && !string.IsNullOrWhiteSpace(codiceIva))
            {
                codice = codiceIva;
            }

            return codice;
        }

        /// <summary>
        /// Wraps Simulazione in a timing entry. It replaces mResult with the simulation result.
        /// </summary>
        private void EseguiToLastStateSimulazione(MessageItem message)
        {
            long SM998 = Logger.StartTime($"Simulazione", mItemName);
                mResult = Simulazione(Entity);
            Logger.StopTime(SM998);
        }

        /// <summary>
        /// Calcola Esito e restituisce i dato.
        /// </summary>
        private ResultEntity Esito()
        {
            ResultEntity resultEntity = new ResultEntity();


            DataDB db = DataDBFactory.DBCreate();
            StringBuilder commandText = new StringBuilder();
            DataParameters dataParameters;

            // Whether the negative table exists decides what happens next. When it is null, both
            // outcome tables are created. Otherwise both are emptied, so each run lists only its
            // own outcomes.
            TempTable esitoPositivo = Entity.EsitoPositivo;
            TempTable1N esitoNegativo = Entity.EsitoNegativo;

            if (esitoNegativo == null)
            {
                esitoPositivo = CreaTabelleEsitoPositivo();
                esitoNegativo = CreaTabelleEsitoNegativo();
            }
            else
                SvuotaTabelleEsito(esitoPositivo, esitoNegativo);





            commandText.Clear();
            commandText.Append($"SELECT * ");
            commandText.Append($"FROM {Entity.Simulazione.Master.TableName} ");

            foreach (var rigaSimulazioneMaster in db.ExecuteRead<List<TestaSimulazioneDocumentoRiordino>>(commandText.ToString()))
            {
                long  SM999= Logger.StartTime("---- Creazione Documento - IdAnagrafica: " + rigaSimulazioneMaster.IdAnagrafica.ToString() + " ----", mItemName);


                // A fresh OrdiniFornitore engine per supplier keeps the orders apart. Each save
                // and each check acts on one supplier's document.
                DocumentoAcquistoEngine documentoAcquistoEngine = CreateEngine<DocumentoAcquistoEngine>("OrdiniFornitore");
                var ordineAFornitoreEntity = documentoAcquistoEngine.ExecuteRead<OrdineAFornitoreEntity>();



                // ImpostaDatiTrasporto builds DatiModificabili from the same header table, so
                // every header row is expected to find its record here. CompilaTestaDestinazione
                // reads the record's fields directly.
                var datiModificabile = Entity.DatiModificabili.FirstOrDefault(a => a.IdDocRelationInfo == rigaSimulazioneMaster.IdDocRelationInfo);
                CompilaTestaDestinazione(ordineAFornitoreEntity, datiModificabile, rigaSimulazioneMaster);

                // Order rows are rebuilt from the selected rows in ArticoliSottoScorta for this
                // supplier, not from the priced simulation rows. Prices and totals are computed
                // again while the rows are filled.
                commandText.Clear();
                commandText.Append($"SELECT * ");
                commandText.Append($"FROM {Entity.ArticoliSottoScorta.TableName} ");
                commandText.Append($"WHERE IdAnagraficaFornitore = @IdAnagrafica AND ISSelected <> 0 ");
                dataParameters = new DataParameters();
                dataParameters.Add(new DataParameter("@IdAnagrafica", DataType.Int, rigaSimulazioneMaster.IdAnagrafica));


                foreach (var rigaArticoliSottoScorta in db.ExecuteRead<List<RigaArticoliSottoScorta>>(commandText.ToString(), dataParameters))
                    CompilaRigaDestinazione(ordineAFornitoreEntity, rigaArticoliSottoScorta);




                long SM1000 = Logger.StartTime(" - - CalcolaTotali - - ", mItemName);
                // Document totals are computed only after every row has been added.
                ordineAFornitoreEntity.CalcolaTotali(false);

                Logger.StopTime(SM1000);




                long SM1002 = Logger.StartTime(" XXXX CONTROLLO XXXX", mItemName);


                // Check-list mode always reports warnings. Otherwise warnings are switched off
                // only when WarningBloccanti is false. With the Read default of true, WarningOff
                // is false in both modes.
                if (Entity.ListaControllo)
                {
                    ordineAFornitoreEntity.WarningOff = false;
                }
                else
                {
                    ordineAFornitoreEntity.WarningOff = !Entity.WarningBloccanti;
                }


                // The engine's check returns the messages that may end up in the negative table.
                // Whether to save is then decided by the order's IsValidated flag.
                var messageList = documentoAcquistoEngine.ExecuteCheckEntity();


                Logger.StopTime(SM1002);



                if (ordineAFornitoreEntity.IsValidated)
                {
                    // Each supplier's order is saved in its own transaction. A failure rolls back
                    // only that order, while orders saved for earlier suppliers stay committed.
                    if (!Entity.ListaControllo)
                    {
                        try
                        {
                            db.Open();
                            db.BeginTransaction();
                            documentoAcquistoEngine.ExecuteUpdate(db);
                            db.CommitTransaction();

                            // The positive outcome is recorded after the commit, inside the same
                            // try block.
                            RiempiTabellaEsitoPositivo(resultEntity, esitoPositivo, ordineAFornitoreEntity, rigaSimulazioneMaster.RagioneSocialeFornitore);
                        }
                        catch (Exception ex)
                        {
                            if (db.IsTranctionActive)
                                db.RollbackTransaction();
                            // The exception text goes into the order's message list as the single
                            // argument of a "{0}" error. The whole list is then written to the
                            // negative table.
                            var message = new MessageItem("{0}", -1, MessageType.Error, ex.Message.ToString());
                            messageList.Add(message);
                            RiempiTabelleEsitoNegativo(resultEntity, esitoNegativo, ordineAFornitoreEntity, rigaSimulazioneMaster.RagioneSocialeFornitore, messageList);
                        }
                        finally
                        {
                            db.Close();
                        }
                    }
                    else
                    {
                        // In check-list mode a valid order is listed as positive without being
                        // saved. Its id and number are whatever the unsaved entity holds.
                        RiempiTabellaEsitoPositivo(resultEntity, esitoPositivo, ordineAFornitoreEntity, rigaSimulazioneMaster.RagioneSocialeFornitore);
                    }
                }
                else
                {
                    RiempiTabelleEsitoNegativo(resultEntity, esitoNegativo, ordineAFornitoreEntity, rigaSimulazioneMaster.RagioneSocialeFornitore, messageList);
                }


                Logger.StopTime(SM999);
            }

            // Both outcome tables are refreshed and returned, even when they hold no rows.
            Refresh(esitoPositivo);
            Refresh(esitoNegativo);
            resultEntity.Data.Add(esitoPositivo);
            resultEntity.Data.Add(esitoNegativo);


            return resultEntity;
        }

        /// <summary>
        /// Fills an order header from the editable supplier record and the simulated header row. It
        /// sets the currency, options, property, class, dates, numbering, warehouse reason and
        /// counterpart, in that order. Each later step reads values that earlier steps put on the
        /// entity.
        /// </summary>
        private void CompilaTestaDestinazione(OrdineAFornitoreEntity ordineAFornitoreEntity, RiordinoDatiModificabili datiModificabile, TestaSimulazioneDocumentoRiordino rigaSimulazioneMaster)
        {
            // IdScadenza is set to -1 before anything else is filled in.
            ordineAFornitoreEntity.IdScadenza = -1;
            // A freshly read order has no currency until its counterpart is set. A blank currency
            // gets the exchange data from AlbeTorCommon.GetCambio.
            if (string.IsNullOrWhiteSpace(ordineAFornitoreEntity.Divisa))
            {
                var cambio = AlbeTorCommon.GetCambio(AlbeTor);
                ordineAFornitoreEntity.SetCambio(cambio, true);
            }

            ordineAFornitoreEntity.OpzioniDocumento.RegistraDocumento = Entity.RegistraDocumento;
            ordineAFornitoreEntity.OpzioniDocumento.NumeraDocumento = Entity.NumeraDocumento;
            ordineAFornitoreEntity.OpzioniDocumento.StampaDocumento = Entity.StampaDocumento;
            // Se il codice della proprietà è vuoto valorizzo il documento di acquisto con la proprietà di default
            ordineAFornitoreEntity.CodiceProprieta = datiModificabile.Proprieta;
            // A blank property code falls back to the entity's default property.
            if (string.IsNullOrWhiteSpace(ordineAFornitoreEntity.CodiceProprieta))
            {
                ordineAFornitoreEntity.CodiceProprieta = ordineAFornitoreEntity.ImpostaProprietaDefault();
            }
            // The property has to be applied before numbering, and before the warehouse reason is
            // read from ProprietaEDI below.
            ordineAFornitoreEntity.SetProprieta(AlbeTorCommon.GetProprietaDocumentoAcquisto(AlbeTor, ordineAFornitoreEntity.CodiceProprieta), true);
            ordineAFornitoreEntity.ClasseOrdine = datiModificabile.ClasseNumerazione;

            ordineAFornitoreEntity.DataDocumento = datiModificabile.DataDocumento;
            ordineAFornitoreEntity.DataRegistrazione = datiModificabile.DataRegistrazione;

            ordineAFornitoreEntity.DataPresConsRichiesta = datiModificabile.DataPresuntaConsegnaRichiesta;
            ordineAFornitoreEntity.DataPresConsConfermata = datiModificabile.DataPresuntaConsegnaConfermata;

            // funzione che mi imposta le date delle registrazioni
            DateTime dataRegistrazione = datiModificabile.DataRegistrazione;
            DateTime dataDocumento = datiModificabile.DataDocumento;
            DateTime dataCompetenza = DBHelper.NullDateValue;
            DateTime dataIvaEsigibilita = DBHelper.NullDateValue;
            // dataDocumento starts from the chosen document date; the other dates passed by ref
            // start as NullDateValue. DataDocumento is set to whatever SetDefaultDate leaves in dataDocumento.
            DateUtility.SetDefaultDate(ordineAFornitoreEntity.TipoDocumento, ordineAFornitoreEntity.TipoRegistro,
                                       dataRegistrazione, ref dataDocumento, ref dataCompetenza, ref dataIvaEsigibilita,
                                       ordineAFornitoreEntity.Impostazioni.CompetenzaDaDataDocumento, ordineAFornitoreEntity.Impostazioni.CompetenzaIvaDaDataDocumento);
            // dataRegistrazione is passed by value, so this writes back the registration date
            // already taken from the record. Only the three ref dates can change.
            ordineAFornitoreEntity.DataRegistrazione = dataRegistrazione;
            ordineAFornitoreEntity.DataDocumento = dataDocumento;
            ordineAFornitoreEntity.DataCompetenza = dataCompetenza;
            // The VAT date is set only when VAT chargeability is not deferred. A deferred order
            // keeps its existing DataIva.
            if (!ordineAFornitoreEntity.IvaEsigibilitaDifferita)
            {
                ordineAFornitoreEntity.DataIva = dataIvaEsigibilita;
            }

            // Numbering is requested after property, class and dates are on the entity it
            // receives. With numbering applied, SetNumerazioneDocumento is called with the flags
            // true and false.
            var numerazioneDocumento = CreateDataLayer<NumerazioneDocumentoDataLayer>("NumerazioneDocumentoDataLayer").GetNumerazioneDocumento(ordineAFornitoreEntity);
            ordineAFornitoreEntity.SetNumerazioneDocumento(numerazioneDocumento, true, false);

            // A warehouse reason is applied from the property only when the property names one.
            if (!string.IsNullOrWhiteSpace(ordineAFornitoreEntity.ProprietaEDI.CausaleMagazzino1))
            {
                var cm = AlbeTorCommon.GetCausaliMagazzino(AlbeTor, ordineAFornitoreEntity.ProprietaEDI.CausaleMagazzino1);
                ordineAFornitoreEntity.SetCausaleMagazzinoTesta(cm, true);
            }

            ordineAFornitoreEntity.AccontoInCassa = true;
            ordineAFornitoreEntity.StatoChiusura = StatoChiusuraDocumento.Aperto;
            ordineAFornitoreEntity.CodaDocumento.ImballaggioAutomatico = true;

            // The supplier is attached late, after numbering. GetControparteResult is told the
            // party is a supplier, and it gets the inverse of WarningBloccanti as its warning
            // flag.
            ordineAFornitoreEntity.IdAnagrafica = rigaSimulazioneMaster.IdAnagrafica;


            var result = AlbeTorOperativo.GetControparteResult(AlbeTor, true, ordineAFornitoreEntity, TipoAnagrafica.Fornitore, !Entity.WarningBloccanti, true);
            ordineAFornitoreEntity.SetControparte(result, true);

            // The header warehouse reason is applied again from whatever CausaleMagazzino holds
            // once the counterpart has been set.
            var cml = AlbeTorCommon.GetCausaliMagazzino(AlbeTor, ordineAFornitoreEntity.CausaleMagazzino);
            ordineAFornitoreEntity.SetCausaleMagazzinoTesta(cml, true);
        }

        /// <summary>
        /// Appends one order row for a selected article. It copies quantities and units, applies
        /// the article defaults from GetRigaDocumentoAcquistoResult, then sets the warehouse
        /// reason, deposit and totals. Finally it copies the article's movement details from
        /// TabellaDettagliMovimentazione, moving them onto the new row's IdRiga.
        /// </summary>
        private void CompilaRigaDestinazione(OrdineAFornitoreEntity ordineAFornitoreEntity, RigaArticoliSottoScorta rigaArticoliSottoScorta)
        {
            long SM999 = Logger.StartTime($"---- Creazione Riga Documento - CodArt: {rigaArticoliSottoScorta.Articolo}----", mItemName);


            var db = DataDBFactory.DBCreate();

            // Inserimento nuova riga
            long RD24 = Logger.StartTime("---- GetRigheDocumento ----", mItemName);
            // The row is created from the order's row collection and added to it before any field
            // is set, so later setters work on a row already in the document.
            var rigaDocumentoAcquisto = (RigaDocumentoAcquisto)ordineAFornitoreEntity.GetRigheDocumento<RigaDocumentoAcquisto>().CreateRow();
            ordineAFornitoreEntity.GetRigheDocumento<RigaDocumentoAcquisto>().Add(rigaDocumentoAcquisto);
            Logger.StopTime(RD24);

            long SRD24 = Logger.StartTime("---- SetRigaDocumento ----", mItemName);
            rigaDocumentoAcquisto.TipoRiga = TipoRigaDocumento.Articolo;
            rigaDocumentoAcquisto.Articolo = rigaArticoliSottoScorta.Articolo;
            rigaDocumentoAcquisto.UnitaMisura = rigaArticoliSottoScorta.UnitaMisura;
            rigaDocumentoAcquisto.UnitaMisuraBase = rigaArticoliSottoScorta.UnitaMisuraBase;
            rigaDocumentoAcquisto.Quantita = rigaArticoliSottoScorta.QuantitaDaOrdinare;
            rigaDocumentoAcquisto.QuantitaBase = rigaArticoliSottoScorta.QuantitaDaOrdinareBase;
            rigaDocumentoAcquisto.FattoreConversione = rigaArticoliSottoScorta.FattoreConversione;
            // The variable conversion factor flag comes from the company-level setting stored on
            // the entity, not from the article row.
            rigaDocumentoAcquisto.FattoreConversioneVariabile = Entity.AbilitaFattoreConversioneVariabile;

 
            long GRD10 = Logger.StartTime($"---- GetRigaDocumentoAcquistoResult  ----", mItemName);
            // The defaults for the article are computed from the partly filled row and the order.
            // SetRigaDocumento applies them, and its ref argument starts from the row's
            // NumeroRiga.
            var result = AlbeTorAcquisti.GetRigaDocumentoAcquistoResult(this.AlbeTor, rigaDocumentoAcquisto, ordineAFornitoreEntity, true);
            Logger.StopTime(GRD10);

            long GRD11 = Logger.StartTime($"---- SetRigaDocumento Effettiva  ----", mItemName);
            int length = rigaDocumentoAcquisto.NumeroRiga;

            ordineAFornitoreEntity.SetRigaDocumento(rigaDocumentoAcquisto, result, ref length);
            Logger.StopTime(GRD11);
            Logger.StopTime(SRD24);

            long SCM1 = Logger.StartTime($"---- SetCausale1Magazzino ----", mItemName);
            // The row's first reason starts as the header's reason. SetCausale1Magazzino then
            // resolves it against the header's EDI reason.
            rigaDocumentoAcquisto.Causale1 = ordineAFornitoreEntity.CausaleMagazzino;
            ordineAFornitoreEntity.SetCausale1Magazzino(rigaDocumentoAcquisto, ordineAFornitoreEntity.CausaleMagazzinoEDI);
            Logger.StopTime(SCM1);

            long SD1 = Logger.StartTime($"---- SetDeposito1 ----", mItemName);
            //Setto il Deposito da Rm
            rigaDocumentoAcquisto.Deposito1 = rigaArticoliSottoScorta.Deposito;
            // The deposit code copied from the source row is resolved, and the result is applied
            // through SetDeposito1.
            var dep = AlbeTorCommon.GetDeposito(this.AlbeTor, rigaDocumentoAcquisto.Deposito1);
            ordineAFornitoreEntity.SetDeposito1(rigaDocumentoAcquisto, dep);
            Logger.StopTime(SD1);

            long SCALC = Logger.StartTime($"---- CalcolaTotaliRiga ----", mItemName);


            // Same arguments as the simulation pricing call. The VAT rate comes from the source
            // row's CodIva, and the unit-value flag comes from TipoValoreUnitario of the stored
            // purchase property.
            ordineAFornitoreEntity.CalcolaTotaliRiga(rigaDocumentoAcquisto,
                                                     ordineAFornitoreEntity.CambioDocumentoEDI,
                                                     false,
                                                     TipologiaDocumento.DocRiordinoMateriali,
                                                     ordineAFornitoreEntity.CastellettoIvaEDI.LeggiAliquotaIva(rigaArticoliSottoScorta.CodIva),
                                                     (uint)Entity.ProprietaDocumentoAcquistoEDI.TipoValoreUnitario != 0, Entity.QuadraImpostaInValuta,
                                                     null, Entity.TipoScontoListino, Entity.ScontoAValoreUnitario);


            Logger.StopTime(SCALC);


            long CD = Logger.StartTime($"---- Creare i dettagli ----", mItemName);
            var parametriAzienda = AlbeTorCommon.GetParametriAzienda(this.AlbeTor);

            var commandText1 = new StringBuilder();
            commandText1.Clear();
            // DM.* returns every column of the detail temp table. The explicit attribute columns
            // and the lot and serial joins are added only when attribute management is enabled.
            commandText1.Append("SELECT DM.* ");
            if (parametriAzienda.AbilitaGestioneAttributiDettagli)
            {
                commandText1.Append(@",");
                commandText1.Append("DM.AttText1, ");
                commandText1.Append("DM.AttText2, ");
                commandText1.Append("DM.AttText3, ");
                commandText1.Append("DM.AttText4, ");
                commandText1.Append("DM.AttText5, ");
                commandText1.Append("DM.AttText6, ");
                commandText1.Append("DM.AttText7, ");
                commandText1.Append("DM.AttText8, ");
                commandText1.Append("DM.AttText9, ");
                commandText1.Append("DM.AttText10, ");

                commandText1.Append("DM.AttNum1, ");
                commandText1.Append("DM.AttNum2, ");
                commandText1.Append("DM.AttNum3, ");
                commandText1.Append("DM.AttNum4, ");
                commandText1.Append("DM.AttNum5, ");

                commandText1.Append("DM.AttDate1, ");
                commandText1.Append("DM.AttDate2, ");
                commandText1.Append("DM.AttDate3, ");
                commandText1.Append("DM.AttDate4, ");
                commandText1.Append("DM.AttDate5, ");

                commandText1.Append("DM.AttBool1, ");
                commandText1.Append("DM.AttBool2, ");
                commandText1.Append("DM.AttBool3, ");
                commandText1.Append("DM.AttBool4, ");
                commandText1.Append("DM.AttBool5, ");
                commandText1.Append("DM.AttBool6, ");
                commandText1.Append("DM.AttBool7, ");
                commandText1.Append("DM.AttBool8, ");
                commandText1.Append("DM.AttBool9, ");
                commandText1.Append("DM.AttBool10 ");
            }
            // TabellaDettagliMovimentazione must be non-null here. EseguiRefresh creates it, and
            // ToFirstState from Esito clears it until the next recalculation.
            commandText1.AppendFormat($"FROM {Entity.TabellaDettagliMovimentazione.TableName} DM ");
            if(parametriAzienda.AbilitaGestioneAttributiDettagli)
            {
                commandText1.Append(@"LEFT OUTER JOIN MAGAttributiLotto ATTL ON ATTL.IdLotto = DM.IdLotto ");
                commandText1.Append(@"LEFT OUTER JOIN MAGAttributiMatricola ATTM ON ATTM.IdMatricola = DM.IdMatricola ");
            }
            commandText1.Append(@"WHERE DM.IdRiga = @IdRiga ");

            DataParameters dataParameters = new DataParameters();
            // Details are matched by the source row's IdRiga from ArticoliSottoScorta. Each match
            // is then moved onto the new document row's IdRiga before being copied.
            dataParameters.Add(new DataParameter("@IdRiga", DataType.Int, rigaArticoliSottoScorta.IdRiga));

            foreach (var riga in db.ExecuteRead<List<RigaDettaglioMovimentazioneBase>>(commandText1.ToString(), dataParameters))
            {
                riga.IdRiga = rigaDocumentoAcquisto.IdRiga;
                CompilaRigaDettaglio(ordineAFornitoreEntity, rigaArticoliSottoScorta, riga);
            }


            Logger.StopTime(CD);

            Logger.StopTime(SM999);




        }

        /// <summary>
        /// Adds a movement detail to the order by copying identity, quantities, lot, serial,
        /// variants, job and attribute values from the source detail. It also adds an Added evasion
        /// detail linked to no source document, with nothing yet fulfilled.
        /// </summary>
        private void CompilaRigaDettaglio(OrdineAFornitoreEntity ordineAFornitoreEntity, RigaArticoliSottoScorta rigaArticoliSottoScorta, RigaDettaglioMovimentazioneBase rigaDettaglioMovimentazione)
        {
            var rigaDettaglioMovimentazioneReale = new RigaDettaglioMovimentazioneBase();
            ordineAFornitoreEntity.DettagliMovimentazione.Add(rigaDettaglioMovimentazioneReale);
            /*DETTAGLIO MOVIMENTAZIONE REALE*/
            rigaDettaglioMovimentazioneReale.IdDocumento = ordineAFornitoreEntity.IdDocumento;
            // IdRiga here is already the new document row's id, which CompilaRigaDestinazione set
            // before calling.
            rigaDettaglioMovimentazioneReale.IdRiga = rigaDettaglioMovimentazione.IdRiga;
            rigaDettaglioMovimentazioneReale.NrDettaglio = rigaDettaglioMovimentazione.NrDettaglio;
            rigaDettaglioMovimentazioneReale.NrDettaglioMovimentazione = rigaDettaglioMovimentazione.NrDettaglioMovimentazione;

            rigaDettaglioMovimentazioneReale.Articolo = rigaDettaglioMovimentazione.Articolo;
            rigaDettaglioMovimentazioneReale.QtaDettaglio = rigaDettaglioMovimentazione.QtaDettaglio;
            rigaDettaglioMovimentazioneReale.QtaDettaglioBase = rigaDettaglioMovimentazione.QtaDettaglioBase;
           
            rigaDettaglioMovimentazioneReale.IdLotto = rigaDettaglioMovimentazione.IdLotto;
            rigaDettaglioMovimentazioneReale.Lotto = rigaDettaglioMovimentazione.Lotto;

            rigaDettaglioMovimentazioneReale.IdMatricola = rigaDettaglioMovimentazione.IdMatricola;
            rigaDettaglioMovimentazioneReale.Matricola = rigaDettaglioMovimentazione.Matricola;



            rigaDettaglioMovimentazioneReale.IdVariante1 = rigaDettaglioMovimentazione.IdVariante1;
            rigaDettaglioMovimentazioneReale.Variante1 = rigaDettaglioMovimentazione.Variante1;

            rigaDettaglioMovimentazioneReale.IdVariante2 = rigaDettaglioMovimentazione.IdVariante2;
            rigaDettaglioMovimentazioneReale.Variante2 = rigaDettaglioMovimentazione.Variante2;

            rigaDettaglioMovimentazioneReale.IdVariante3 = rigaDettaglioMovimentazione.IdVariante3;
            rigaDettaglioMovimentazioneReale.Variante3 = rigaDettaglioMovimentazione.Variante3;

            rigaDettaglioMovimentazioneReale.IdVariante4 = rigaDettaglioMovimentazione.IdVariante4;
            rigaDettaglioMovimentazioneReale.Variante4 = rigaDettaglioMovimentazione.Variante4;

            rigaDettaglioMovimentazioneReale.IdVariante5 = rigaDettaglioMovimentazione.IdVariante5;
            rigaDettaglioMovimentazioneReale.Variante5 = rigaDettaglioMovimentazione.Variante5;

            rigaDettaglioMovimentazioneReale.Attributo = rigaDettaglioMovimentazione.Attributo;
            rigaDettaglioMovimentazioneReale.Commessa = rigaDettaglioMovimentazione.Commessa;
            rigaDettaglioMovimentazioneReale.SottoCommessa = rigaDettaglioMovimentazione.SottoCommessa;


            rigaDettaglioMovimentazioneReale.AttributoText1 = rigaDettaglioMovimentazione.AttributoText1;
            rigaDettaglioMovimentazioneReale.AttributoText2 = rigaDettaglioMovimentazione.AttributoText2;
            rigaDettaglioMovimentazioneReale.AttributoText3 = rigaDettaglioMovimentazione.AttributoText3;
            rigaDettaglioMovimentazioneReale.AttributoText4 = rigaDettaglioMovimentazione.AttributoText4;
            rigaDettaglioMovimentazioneReale.AttributoText5 = rigaDettaglioMovimentazione.AttributoText5;
            rigaDettaglioMovimentazioneReale.AttributoText6 = rigaDettaglioMovimentazione.AttributoText6;
            rigaDettaglioMovimentazioneReale.AttributoText7 = rigaDettaglioMovimentazione.AttributoText7;
            rigaDettaglioMovimentazioneReale.AttributoText8 = rigaDettaglioMovimentazione.AttributoText8;
            rigaDettaglioMovimentazioneReale.AttributoText9 = rigaDettaglioMovimentazione.AttributoText9;
            rigaDettaglioMovimentazioneReale.AttributoText10 = rigaDettaglioMovimentazione.AttributoText10;

            rigaDettaglioMovimentazioneReale.AttributoNum1 = rigaDettaglioMovimentazione.AttributoNum1;
            rigaDettaglioMovimentazioneReale.AttributoNum2 = rigaDettaglioMovimentazione.AttributoNum2;
            rigaDettaglioMovimentazioneReale.AttributoNum3 = rigaDettaglioMovimentazione.AttributoNum3;
            rigaDettaglioMovimentazioneReale.AttributoNum4 = rigaDettaglioMovimentazione.AttributoNum4;
            rigaDettaglioMovimentazioneReale.AttributoNum5 = rigaDettaglioMovimentazione.AttributoNum5;

            rigaDettaglioMovimentazioneReale.AttributoDate1 = rigaDettaglioMovimentazione.AttributoDate1;
            rigaDettaglioMovimentazioneReale.AttributoDate2 = rigaDettaglioMovimentazione.AttributoDate2;
            rigaDettaglioMovimentazioneReale.AttributoDate3 = rigaDettaglioMovimentazione.AttributoDate3;
            rigaDettaglioMovimentazioneReale.AttributoDate4 = rigaDettaglioMovimentazione.AttributoDate4;
            rigaDettaglioMovimentazioneReale.AttributoDate5 = rigaDettaglioMovimentazione.AttributoDate5;

            rigaDettaglioMovimentazioneReale.AttributoBool1 = rigaDettaglioMovimentazione.AttributoBool1;
            rigaDettaglioMovimentazioneReale.AttributoBool2 = rigaDettaglioMovimentazione.AttributoBool2;
            rigaDettaglioMovimentazioneReale.AttributoBool3 = rigaDettaglioMovimentazione.AttributoBool3;
            rigaDettaglioMovimentazioneReale.AttributoBool4 = rigaDettaglioMovimentazione.AttributoBool4;
            rigaDettaglioMovimentazioneReale.AttributoBool5 = rigaDettaglioMovimentazione.AttributoBool5;
            rigaDettaglioMovimentazioneReale.AttributoBool6 = rigaDettaglioMovimentazione.AttributoBool6;
            rigaDettaglioMovimentazioneReale.AttributoBool7 = rigaDettaglioMovimentazione.AttributoBool7;
            rigaDettaglioMovimentazioneReale.AttributoBool8 = rigaDettaglioMovimentazione.AttributoBool8;
            rigaDettaglioMovimentazioneReale.AttributoBool9 = rigaDettaglioMovimentazione.AttributoBool9;
            rigaDettaglioMovimentazioneReale.AttributoBool10 = rigaDettaglioMovimentazione.AttributoBool10;

            var dettaglioEvasione = new RigaDettaglioEvasioneCommon();
            ordineAFornitoreEntity.DettaglioEvasione.Add(dettaglioEvasione);
            // The evasion detail is marked Added explicitly. The movement detail above gets no
            // state in this method.
            dettaglioEvasione.State = EntityState.Added;
            /*DETTAGLIO EVASIONE*/
            dettaglioEvasione.IdDocumento = ordineAFornitoreEntity.IdDocumento;
            dettaglioEvasione.IdRiga = rigaDettaglioMovimentazione.IdRiga;
            dettaglioEvasione.NrDettaglio = rigaDettaglioMovimentazione.NrDettaglio;
            dettaglioEvasione.NrDettaglioMovimentazione = rigaDettaglioMovimentazione.NrDettaglioMovimentazione;
            // A single evasion detail is created per movement detail, so it is always number 1.
            dettaglioEvasione.NrDettaglioEvasione = 1;

            // The document type is Documento and every linked id and number is zero, which records
            // that no earlier document is linked.
            dettaglioEvasione.TipoDocumentoCollegato = TipologiaDocumento.Documento;
            dettaglioEvasione.IdDocumentoCollegato = 0;
            dettaglioEvasione.IdRigaDocumentoCollegato = 0;
            dettaglioEvasione.NrDettaglioDocumentoCollegato = 0;
            dettaglioEvasione.NrDettaglioMovimentazioneDocumentoCollegato = 0;
            dettaglioEvasione.NrDettaglioEvasioneDocumentoCollegato = 0;

            dettaglioEvasione.QtaDettaglio = rigaDettaglioMovimentazione.QtaDettaglio;
            dettaglioEvasione.QtaDettaglioBase = rigaDettaglioMovimentazione.QtaDettaglioBase;
            // Fulfilled and cross-area quantities start at zero and the detail is open, so the
            // whole quantity is still to be received.
            dettaglioEvasione.QtaEvasa = decimal.Zero;
            dettaglioEvasione.QtaEvasaBase = decimal.Zero;

            dettaglioEvasione.QtaCrossAreaEvasa = decimal.Zero;
            dettaglioEvasione.QtaCrossAreaEvasaBase = decimal.Zero;
            dettaglioEvasione.Chiusa = false;
        }

        /// <summary>
        /// WHERE 0 = 1 creates the positive outcome table with its columns and no rows. Each saved
        /// or check-listed order later adds one row.
        /// </summary>
        private TempTable CreaTabelleEsitoPositivo()
        {
            var commandText = new StringBuilder();
            commandText.Clear();
            commandText.Append($"SELECT CAST(0 AS Integer) AS IdDoc, CAST('' As Varchar(16)) AS NumeroDocumento, CAST('' As DateTime) As DataDocumento, CAST(0 As Decimal(19,8)) AS TotaleDocumento,  CAST('' As Varchar(80)) As RagioneSociale ");
            commandText.AppendFormat("INTO {0} WHERE 0 = 1 ", TempTablePlaceHolder);

            return CreateTempTable<RigaEsitoPositivo>("EsitoPositivo", commandText.ToString());
        }

        /// <summary>
        /// The negative outcome is a 1:N pair linked on IdDoc: one header per failed order and one
        /// row per message. Both are created empty through WHERE 0 = 1.
        /// </summary>
        private TempTable1N CreaTabelleEsitoNegativo()
        {
            var commandText = new StringBuilder();
            commandText.Clear();
            commandText.Append($"SELECT CAST(0 AS Integer) AS IdDoc, REPLICATE(80, '') AS RagioneSociale ");
            commandText.AppendFormat("INTO {0} WHERE 0 = 1 ", TempTablePlaceHolder);

            var commandText1 = new StringBuilder();
            commandText1.AppendFormat($@"SELECT CAST(0 As Integer) AS IdDoc, CAST(0 As Integer) AS IdErrore, REPLICATE(100, '') AS Errore, CAST(0 As Integer) AS TipoErrore ");
            commandText1.AppendFormat("INTO {0} WHERE 0 = 1 ", TempTablePlaceHolder);

            var dataRelation = new PropertyRelation("IdDoc", "IdDoc", DataType.Int);

            return CreateTempTable1N<TestaEsitoNegativo, RigaEsitoNegativo>("EsitoNegativo", commandText.ToString(), null, commandText1.ToString(), null, dataRelation, false);
        }

        /// <summary>
        /// Inserts one positive outcome row for the order: id, number, a date, total and the
        /// supplier name from the simulation header. The date parameter goes through CONVERT style
        /// 103.
        /// </summary>
        private void RiempiTabellaEsitoPositivo(ResultEntity ResultEntity, TempTable esitoPositivo, OrdineAFornitoreEntity OrdineAFornitoreEntity, string ragioneSocialeFornitore)
        {


            var commandText = new StringBuilder();
            var dataParameters = new DataParameters();
            var db = DataDBFactory.DBCreate();



            dataParameters.Add(new DataParameter("IdDoc", DataType.Int, OrdineAFornitoreEntity.IdDocumento));
            dataParameters.Add(new DataParameter("NumeroDocumento", DataType.String, OrdineAFornitoreEntity.NumeroDocumento));
            dataParameters.Add(new DataParameter("DataDocumento", DataType.Date, OrdineAFornitoreEntity.DataRegistrazione));
            dataParameters.Add(new DataParameter("TotaleDocumento", DataType.Decimal, OrdineAFornitoreEntity.TotaleDocumento));
            dataParameters.Add(new DataParameter("RagioneSociale", DataType.String, ragioneSocialeFornitore));

            commandText.Clear();
            commandText.AppendFormat($"INSERT INTO {esitoPositivo.TableName} ");
            commandText.Append(@"(IdDoc, NumeroDocumento, DataDocumento, TotaleDocumento, RagioneSociale) ");
            commandText.Append(@"VALUES (@IdDoc, @NumeroDocumento, CONVERT(DATETIME , @DataDocumento, 103), @TotaleDocumento, @RagioneSociale)");
            db.ExecuteCommand(commandText.ToString(), dataParameters);
        }

        /// <summary>
        /// Inserts one header for the failed order, then one row per message with IdErrore counting
        /// from 1. Three messages get IdErrore 1, 2 and 3. TipoErrore stores the message type
        /// converted to Int16.
        /// </summary>
        private void RiempiTabelleEsitoNegativo(ResultEntity ResultEntity, TempTable1N esitoNegativo, OrdineAFornitoreEntity OrdineAFornitoreEntity, string ragioneSocialeFornitore, MessageList messageList)
        {
            var commandText = new StringBuilder();
            var commandText1 = new StringBuilder();
            var insert1 = new StringBuilder();
            var insert2 = new StringBuilder();
            var db = DataDBFactory.DBCreate();

            commandText.Append(@"IdDoc, RagioneSociale ");
            commandText1.Append(@"@IdDoc, @RagioneSociale ");
            insert1.AppendFormat("INSERT INTO {0} ({1}) VALUES ({2})", esitoNegativo.Master.TableName, commandText, commandText1);

            var dataParameters = new DataParameters();
            dataParameters.Add(new DataParameter("@IdDoc", DataType.Int, OrdineAFornitoreEntity.IdDocumento));
            dataParameters.Add(new DataParameter("@RagioneSociale", DataType.String, ragioneSocialeFornitore));

            db.ExecuteCommand(insert1.ToString(), dataParameters);

            insert2.AppendFormat(@"INSERT INTO {0} (IdDoc, IdErrore, Errore, TipoErrore) VALUES (@IdDoc, @IdErrore, @Errore, @TipoErrore)", esitoNegativo.Slave.TableName);
            int count = 0;
            foreach (var item in messageList)
            {
                dataParameters = new DataParameters();
                dataParameters.Add(new DataParameter("@IdDoc", DataType.Int, OrdineAFornitoreEntity.IdDocumento));
                dataParameters.Add(new DataParameter("@IdErrore", DataType.Int, ++count));
                dataParameters.Add(new DataParameter("@Errore", DataType.String, item.Text));
                dataParameters.Add(new DataParameter("@TipoErrore", DataType.Int, Convert.ToInt16(item.Type)));

                db.ExecuteCommand(insert2.ToString(), dataParameters);
            }
        }

        /// <summary>
        /// Deletes all rows from each outcome table whose name is non-blank, and skips a null
        /// table. The negative pair's Master and Slave are read without a null check, so both must
        /// exist when the pair does.
        /// </summary>
        private void SvuotaTabelleEsito(TempTable esitoPositivo, TempTable1N esitoNegativo)
        {
            DataDB db = DataDBFactory.DBCreate();
            var commandText = new StringBuilder();
            if (esitoPositivo != null && !string.IsNullOrWhiteSpace(esitoPositivo.TableName))
            {
                commandText.Clear();
                commandText.AppendFormat("DELETE FROM {0} ", esitoPositivo.TableName);
                db.ExecuteCommand(commandText.ToString());
            }
            if (esitoNegativo != null)
            {
                if (!string.IsNullOrWhiteSpace(esitoNegativo.Master.TableName))
                {
                    commandText.Clear();
                    commandText.AppendFormat("DELETE FROM {0} ", esitoNegativo.Master.TableName);
                    db.ExecuteCommand(commandText.ToString());
                }
                if (!string.IsNullOrWhiteSpace(esitoNegativo.Slave.TableName))
                {
                    commandText.Clear();
                    commandText.AppendFormat("DELETE FROM {0} ", esitoNegativo.Slave.TableName);
                    db.ExecuteCommand(commandText.ToString());
                }
            }
        }
        # endregion
    }
}
