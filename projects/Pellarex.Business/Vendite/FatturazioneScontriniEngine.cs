/*
 * Turns a set of selected cash-register receipts into one sales invoice through a multi-step
 * wizard. In the filter step, EseguiRefresh fills a temp table from a stored procedure. The user
 * then marks rows in the selection step. A check-list pass or a final pass runs EseguiEsito. That
 * method groups the selected receipt heads, builds a FatturaEmessaEntity through a
 * DocumentoVenditaEngine, copies receipt rows and movement details into it, and then validates it
 * and saves it or records why it failed. The Entity.ListaControllo flag picks a dry run or a real
 * save. Outcome temp tables held on Entity and the elencoIdDocGenerati field carry results between
 * these methods.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using Pellarex.Enum;
using Pellarex.Common;
using Pellarex.Operativi;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.Magazzino;
using System.Data;

namespace Pellarex.Vendite
{
	/// <summary>
	/// Engine utilizzata dal wizard di fatturazione degli scontrini.
	/// </summary>
	public class FatturazioneScontriniEngine : Pellarex.EstroAF.Engines.WizardEngineBase
	{
		/// <summary>
		/// Print list of invoices saved in this engine instance. It stays null until SalvaDocumento
		/// saves a document with StampaDocumento set. EseguiEsito serializes it into the result
		/// under "ElencoIdDocGenerati".
		/// </summary>
		private List<Pellarex.Common.ElencoDocumentiDaStampare> elencoIdDocGenerati;

        #region Constructors

        /// <summary>
        /// Constructor with Item Name
        /// </summary>
        /// <param name="itemName"></param>
        protected FatturazioneScontriniEngine(string itemName)
            : base(itemName)
        {
        }

        #endregion

        #region Properties

        /// <summary>
        /// Typed view of the wizard entity. The 'as' cast yields null when mEntity is not a
        /// FatturazioneScontriniEntity, so every method here assumes Read or ReadFromTemplate has
        /// already set mEntity.
        /// </summary>
        protected FatturazioneScontriniEntity Entity
        {
            get { return mEntity as FatturazioneScontriniEntity; }
        }

        #endregion

        #region Overrides

        /// <summary>
        /// Validates only forward moves (NextState or LastState). In "Filtri" it checks that the
        /// destination property is VAT-inclusive. In "Selezione" it requires at least one selected
        /// row. Other states and backward moves add no messages.
        /// </summary>
        protected override void CheckEntity(Pellarex.EstroAF.MessageList messageList, WizardOperation operation)
		{
			switch (Entity.CurrentState)
			{
				case "Filtri":
                    if (operation == WizardOperation.NextState || operation == WizardOperation.LastState)
					{
						MessageItem currentMessageItem = null;
						currentMessageItem = this.CheckCongruenzaProprietà(Entity.ProprietaDestinazione);
						if (currentMessageItem != null)
						{
							messageList.Add(currentMessageItem);
							// Leaving the switch here has the same effect as the break after the
							// if block; only one message can be added in this state.
							break;
						}
					}
					break;
				case "Selezione":
					if (operation == WizardOperation.NextState || operation == WizardOperation.LastState)
					{
						MessageItem currentMessageItem = null;
						currentMessageItem = this.CheckRigheSelezionate(Entity);
						if (currentMessageItem != null)
						{

							messageList.Add(currentMessageItem);
						}					
					}
					break;
			}
		}

		/// <summary>
		/// base.Read must run first because it assigns mEntity, and the Entity property reads that
		/// field. The defaults below then prepare a new wizard session.
		/// </summary>
		protected override AbstractWizardEntity Read()
		{
			mEntity = base.Read();

            Entity.GeneraDocumento = true;

            Entity.WarningBloccanti = true;
            // Range date documenti scontrini
            Entity.DataRegistrazioneDa = DateUtility.PrimoGiornoMese(UserContext.Current.DataApplicazione.Date);
            Entity.DataRegistrazioneA = UserContext.Current.DataApplicazione.Date;

            // The initial document operations do no numbering, registration or printing, and
            // TipoDocumento is Nessuno. ReadFromTemplate rebuilds them from the entity's own flags
            // instead.
            OperazioniDocumentiParamEntity currentOperazioniDocumentiParamEntity = new OperazioniDocumentiParamEntity();
            currentOperazioniDocumentiParamEntity.NumeraDocumento = false;
            currentOperazioniDocumentiParamEntity.RegistraDocumento = false;
            currentOperazioniDocumentiParamEntity.StampaDocumento = false;
            currentOperazioniDocumentiParamEntity.TipoDocumento = TipologiaDocumento.Nessuno;

            OperazioniDocumenti currentOperazioniDocumenti = new OperazioniDocumenti();
            currentOperazioniDocumenti.SetDefaultOperazioni(currentOperazioniDocumentiParamEntity);

            Entity.OperazioniDocumenti = currentOperazioniDocumenti;

			Entity.InserisciRigaNota = true;

            // Lettura parametri dalla tabella parametri
            ParametriScontrini currentParam = AlbeTorCommon.GetParametriScontrini(AlbeTor);

            // Default destination property comes from the receipt parameters. It is checked for
            // VAT inclusion in CheckEntity and applied to the invoice in CompilaTestaFattura.
            Entity.ProprietaDestinazione = currentParam.CodProprietaFatturaEmessa;

            // When the property code is blank or the lookup is not valid,
            // ClasseNumerazioneDestinazione is left as it was. CompilaTestaFattura then uses that
            // value as the invoice's SezionaleIva for numbering.
            if (!String.IsNullOrWhiteSpace(Entity.ProprietaDestinazione))
            {
                ProprietaDocumentoVendita currentProprietaDestinazione = AlbeTorCommon.GetProprietaDocumentoVendita(AlbeTor, Entity.ProprietaDestinazione);
                if (currentProprietaDestinazione.IsValid)
                {
                    Entity.ClasseNumerazioneDestinazione = currentProprietaDestinazione.SezionaleIva;
                }
            }
            
			return Entity;
		}

		/// <summary>
		/// The base loads the saved template values first. The document operations are then rebuilt
		/// from the entity's NumeraDocumento, RegistraDocumento and StampaDocumento flags, typed as
		/// an issued invoice.
		/// </summary>
		protected override AbstractWizardEntity ReadFromTemplate(string templateName)
		{
			base.ReadFromTemplate(templateName);

			OperazioniDocumentiParamEntity currentOperazioniDocumentiParamEntity = new OperazioniDocumentiParamEntity();
			currentOperazioniDocumentiParamEntity.NumeraDocumento = Entity.NumeraDocumento;
			currentOperazioniDocumentiParamEntity.RegistraDocumento = Entity.RegistraDocumento;
			currentOperazioniDocumentiParamEntity.StampaDocumento = Entity.StampaDocumento;
			currentOperazioniDocumentiParamEntity.TipoDocumento = TipologiaDocumento.FatturaEmessa;

			OperazioniDocumenti currentOperazioniDocumenti = new OperazioniDocumenti();
			currentOperazioniDocumenti.SetDefaultOperazioni(currentOperazioniDocumentiParamEntity);

			Entity.OperazioniDocumenti = currentOperazioniDocumenti;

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
		/// Jumps to the end and skips the check-list pass. From "Filtri" it reruns the search,
		/// selects every found row, then runs the final pass. From "Selezione" it runs the final
		/// pass on the user's own selection.
		/// </summary>
		protected override ResultEntity ToLastState()
		{

			ResultEntity resultEntity = new ResultEntity();

			switch (Entity.CurrentState)
			{
				case "Filtri":
					resultEntity = this.EseguiRefresh(Entity.CurrentState, Entity);
					// A refresh error, such as no receipts found, returns the refresh result as
					// is, and no invoice is attempted.
					if (resultEntity.MessageList.HasErrors)
						break;

					// Marks all rows so that the IsSelected filter in EseguiEsito includes every
					// receipt found by the refresh.
					this.SelezionaDocumenti();

					Entity.ListaControllo = false;
					resultEntity = this.EseguiEsito();
					break;
				case "Selezione":
					Entity.ListaControllo = false;
					resultEntity = this.EseguiEsito();
					break;
			}

			return resultEntity;
		}

		/// <summary>
		/// Going back does no work; the wizard keeps its temp tables and flags as they are.
		/// </summary>
		protected override ResultEntity ToPreviousState()
		{
			ResultEntity retValue = new ResultEntity();

			return retValue;
		}

		/// <summary>
		/// Forward steps: "Filtri" loads the receipts, "Selezione" runs a check-list pass that
		/// validates without saving, and "ListaControllo" runs the final pass that saves.
		/// </summary>
		protected override ResultEntity ToNextState()
		{

			ResultEntity resultEntity = new ResultEntity();

			switch (Entity.CurrentState)
			{
				case "Filtri":
					resultEntity = EseguiRefresh(Entity.CurrentState, Entity);
					break;
				case "Selezione":
					Entity.ListaControllo = true;
					// Resetting to null makes CreaTempTableDocNonCreati build a new table, so
					// errors from an earlier check-list pass are not shown again.
					Entity.ListaControlloNegativo = null;
					resultEntity = this.EseguiEsito();
					break;
				case "ListaControllo":
					Entity.ListaControllo = false;
					// Both outcome tables are cleared so that the final pass records only its own
					// saved and failed documents.
					Entity.EsitoPositivo = null;
					Entity.EsitoNegativo = null;
					resultEntity = this.EseguiEsito();
					break;
			}

			return resultEntity;
        }
        #endregion

        #region TempTables

        /// <summary>
        /// Attaches the outcome tables to the result after refreshing them. In check-list mode it
        /// adds only the failure list. In final mode it adds the saved list and the failure list.
        /// Tables still null, such as EsitoPositivo when nothing was saved, are skipped.
        /// </summary>
        private void GeneraEsito(ResultEntity resultEntity)
		{

			if (Entity.ListaControllo)
			{
				if (Entity.ListaControlloNegativo != null)
				{
					this.Refresh(Entity.ListaControlloNegativo);
					resultEntity.Data.Add(Entity.ListaControlloNegativo);
				}
			}
			else
			{
				if (Entity.EsitoPositivo != null)
				{
					this.Refresh(Entity.EsitoPositivo);
					resultEntity.Data.Add(Entity.EsitoPositivo);
				}

				if (Entity.EsitoNegativo != null)
				{
					this.Refresh(Entity.EsitoNegativo);
					resultEntity.Data.Add(Entity.EsitoNegativo);
				}
			}


		}

		/// <summary>
		/// Creates empty master/slave temp tables for failed documents. SELECT ... INTO with WHERE
		/// 0 = 1 copies only the column shape and no rows. Master and slave are joined on
		/// IdDocRelationInfo. A table is created only when its property is null, so repeated calls
		/// in one pass reuse it.
		/// </summary>
		private void CreaTempTableDocNonCreati()
		{
			string masterSql = "SELECT CAST(0 As Int) As IdDocRelationInfo, REPLICATE(80, '+') AS RagioneSociale, CAST(0 As Smallint) As TipoDocumento INTO " + this.TempTablePlaceHolder + " WHERE 0 = 1";
			string slaveSql = "SELECT CAST(0 As Int) As IdDocRelationInfo, REPLICATE(200, '+') AS Errore, CAST(0 As Int) As TipoErrore INTO " + this.TempTablePlaceHolder + " WHERE 0 = 1";

			if (Entity.ListaControllo)
			{
				if (Entity.ListaControlloNegativo == null)
					Entity.ListaControlloNegativo = this.CreateTempTable1N<TestaEsitoNegativoFatturazioneScontrini, RigaEsitoNegativoFatturazioneScontrini>("ListaControlloNegativo", masterSql, slaveSql, new PropertyRelation("IdDocRelationInfo", "IdDocRelationInfo", DataType.Int));
			}
			else
			{
				if (Entity.EsitoNegativo == null)
					Entity.EsitoNegativo = this.CreateTempTable1N<TestaEsitoNegativoFatturazioneScontrini, RigaEsitoNegativoFatturazioneScontrini>("EsitoNegativo", masterSql, slaveSql, new PropertyRelation("IdDocRelationInfo", "IdDocRelationInfo", DataType.Int));
			}
		}

		/// <summary>
		/// Writes one saved-invoice row into EsitoPositivo. CreaTempTableDocCreati must run first,
		/// or EsitoPositivo is null. Only the table name is concatenated into the SQL; all values
		/// go in as parameters.
		/// </summary>
		private void AddDocumentoCreato(int idDocRelationInfo, string ragioneSociale, FatturaEmessaEntity entityFattura)
		{

			DataParameters dataParameters = new DataParameters();
			dataParameters.Add(new DataParameter("@idDocRelationInfo", DataType.Int, idDocRelationInfo));
			dataParameters.Add(new DataParameter("@idDocumento", DataType.Int, entityFattura.IdDocumento));
			dataParameters.Add(new DataParameter("@ragioneSociale", DataType.String, ragioneSociale));
			dataParameters.Add(new DataParameter("@numeroDocumento", DataType.String, entityFattura.NumeroDocumento));
			dataParameters.Add(new DataParameter("@dataDocumento", DataType.Date, entityFattura.DataDocumento));
			dataParameters.Add(new DataParameter("@totaleDocumento", DataType.Decimal, entityFattura.TotaleDocumento));
            dataParameters.Add(new DataParameter("@tipoDocumento", DataType.Int, TipologiaDocumento.FatturaEmessa));

            DataDB db = DataDBFactory.DBCreate();
			string paramNames = "@idDocRelationInfo, @idDocumento, @ragioneSociale, @numeroDocumento, @dataDocumento, @totaleDocumento, @tipoDocumento";
			string sql = "INSERT INTO " + Entity.EsitoPositivo.TableName + " (IdDocRelationInfo, IdDocumento, RagioneSociale, NumeroDocumento, DataDocumento, TotaleDocumento, TipoDocumento) VALUES (" + paramNames + ")";

			db.ExecuteCommand(sql, dataParameters);


		}

		/// <summary>
		/// Records a failed document as one master row plus one slave row for each message. It
		/// targets the check-list tables or the final tables according to ListaControllo.
		/// CreaTempTableDocNonCreati must already have created them.
		/// </summary>
		private void AddDocumentoNonCreato(int idDocRelationInfo, string ragioneSociale, MessageList messageList)
		{
			DataDB db = DataDBFactory.DBCreate();
			DataParameters dataParameters = new DataParameters();
			dataParameters.Add(new DataParameter("@idDocRelationInfo", DataType.Int, idDocRelationInfo));
			dataParameters.Add(new DataParameter("@ragioneSociale", DataType.String, ragioneSociale));
            dataParameters.Add(new DataParameter("@tipoDocumento", DataType.Int, TipologiaDocumento.FatturaEmessa));

            string tableName;
			string tableNameSlave;
			string paramNames;
			string sql;

			tableName = string.Empty;
			tableNameSlave = string.Empty;

			// The table pair follows the same ListaControllo test used in
			// CreaTempTableDocNonCreati, so the table written here is the one that method created.
			if (Entity.ListaControllo)
			{
				tableName = Entity.ListaControlloNegativo.Master.TableName;
				tableNameSlave = Entity.ListaControlloNegativo.Slave.TableName;
			}
			else
			{
				tableName = Entity.EsitoNegativo.Master.TableName;
				tableNameSlave = Entity.EsitoNegativo.Slave.TableName;
			}

			paramNames = "@idDocRelationInfo, @ragioneSociale, @tipoDocumento";

			sql = "INSERT INTO " + tableName + " (IdDocRelationInfo, RagioneSociale, TipoDocumento) VALUES (" + paramNames + ")";

			db.ExecuteCommand(sql, dataParameters);


			// An empty message list still leaves the master row, with no error rows under it.
			foreach (var mpii in messageList)
			{
				dataParameters = new DataParameters();
				dataParameters.Add(new DataParameter("@idDocRelationInfo", DataType.Int, idDocRelationInfo));
				dataParameters.Add(new DataParameter("@errore", DataType.String, mpii.Text));
				// The message type is stored as its numeric value so the outcome grid can tell
				// errors from warnings.
				dataParameters.Add(new DataParameter("@tipoErrore", DataType.Int, System.Convert.ToInt16(mpii.Type)));

				paramNames = "@idDocRelationInfo, @errore, @tipoErrore";

				sql = "INSERT INTO " + tableNameSlave + " (IdDocRelationInfo, Errore, TipoErrore) VALUES (" + paramNames + ")";

				db.ExecuteCommand(sql, dataParameters);
			}

		}

		/// <summary>
		/// Builds the saved-invoice temp table once per pass. ToNextState and ToLastState reset
		/// EsitoPositivo to null to force a new one.
		/// </summary>
		private void CreaTempTableDocCreati()
		{
			if (Entity.EsitoPositivo == null)
			{
				string sql = "SELECT CAST(0 As Int) As IdDocRelationInfo, CAST(0 As Int) As IdDocumento, REPLICATE(40, '+') AS RagioneSociale, REPLICATE(16, '+') AS NumeroDocumento, CAST('' As DateTime) As DataDocumento, CAST('' As money) As TotaleDocumento, CAST(0 As Smallint) As TipoDocumento INTO " + this.TempTablePlaceHolder + " WHERE 0 = 1 ";
				Entity.EsitoPositivo = this.CreateTempTable<TestaEsitoPositivoFatturazioneScontrini>("EsitoPositivo", sql);
			}
		}

		#endregion

		#region Sezione Controlli
		/// <summary>
		/// Looks up the code among issued-invoice properties. It rejects a valid property whose
		/// unit values are not VAT-inclusive. An unknown or invalid code produces no message here.
		/// </summary>
		private MessageItem CheckCongruenzaProprietà(string proprietaDestinazione)
		{
			ProprietaDocumentoOperativo currentProprietaDocumentoOperativo = AlbeTorCommon.GetProprietaDocumentoOperativo(this.AlbeTor, UtilityGestionale.TipoFamiglia(TipologiaDocumento.FatturaEmessa), proprietaDestinazione);
			if (currentProprietaDocumentoOperativo.IsValid && currentProprietaDocumentoOperativo.TipoValoreUnitario != TipoValoreUnitario.Ivato)
			{
				return new MessageItem("La Proprietà di Destinazione {0} non è ivata ", -1, "ProprietaDestinazione", MessageType.Error, proprietaDestinazione);
			}

			return null;
		}

		/// <summary>
		/// Counts rows with a non-zero IsSelected in the selection table. Zero selected rows, or a
		/// read with no result row, gives the same "select at least one row" error.
		/// </summary>
		private MessageItem CheckRigheSelezionate(AbstractWizardEntity entity)
		{
			DataDB dataDB = DataDBFactory.DBCreate();
			DataTable dataTable = new DataTable();

			StringBuilder sqlSelect = new StringBuilder();
			sqlSelect.Append("SELECT CAST(COUNT(IsSelected) As int) As TotSelect ");
			sqlSelect.AppendFormat("FROM {0} WHERE IsSelected <> 0 ", Entity.TabellaSelezioni);

			dataDB.ExecuteRead(dataTable, sqlSelect.ToString());

			if (dataTable.Rows.Count > 0)
			{
				if (DataTableHelper.GetField<int>(dataTable.Rows[0], "TotSelect") <= 0)
				{
					return new MessageItem("Per proseguire occorre selezionare almeno una riga", -1, MessageType.Error);
				}
				else
				{
					return null;
				}
			}
			else
			{
				return new MessageItem("Per proseguire occorre selezionare almeno una riga", -1, MessageType.Error);
			}

		}
        #endregion

        #region Selezione Documenti
        /// <summary>
        /// The UPDATE has no WHERE clause, so it sets IsSelected to 1 on every row of the selection
        /// table.
        /// </summary>
        protected virtual void SelezionaDocumenti()
		{
			DataDB dataDB = DataDBFactory.DBCreate();

			StringBuilder sqlSelect = new StringBuilder();
			sqlSelect.AppendFormat("UPDATE {0} ", Entity.TabellaSelezioni);
			sqlSelect.AppendFormat("SET {0}.IsSelected = 1 ", Entity.TabellaSelezioni);

			dataDB.ExecuteCommand(sqlSelect.ToString());

		}
        #endregion

        #region Esito
        /// <summary>
        /// Builds one invoice from the selected receipts. It copies selected heads into a temp
        /// table, then groups them by customer, payment terms, automatic-closing flag and cash
        /// register. Only an outcome of exactly one group produces an invoice. Zero groups (nothing
        /// selected) or several groups add an error message instead.
        /// </summary>
        protected virtual ResultEntity EseguiEsito()
		{
			ResultEntity resultEntity = new ResultEntity();

			DataDB db = DataDBFactory.DBCreate();
			StringBuilder sqlSelect = new StringBuilder();
			DataParameters dbParam = new DataParameters();

			sqlSelect.Append("SELECT IdDoc, IdAnagrafica, RagioneSociale, NumeroDocumento, DataRegistrazione, TotDocumentoVB, TotDaPagareVB, AbbuonoVB, ");
			sqlSelect.Append("CodPagamento, ChiusuraAutomaticaScadenze, IdCassaCorrispettivo ");
			sqlSelect.AppendFormat("INTO {0} ", this.TempTablePlaceHolder);
			sqlSelect.AppendFormat("FROM {0} t ", Entity.TabellaSelezioni);
			sqlSelect.Append("WHERE IsSelected = @IsSelected ");
            // Only rows whose IsSelected equals the Selected value are copied.
            // LeggiRigheScontrini, LeggiDettagliMovimentazione and AggiornaTestaScontrini all join
            // on this temp table.
            dbParam.Add(new DataParameter("@IsSelected", DataType.Int, TempTableColumnIsSelected.Selected));
            TempTable currentDataTesteSelezionate = this.CreateTempTable<TesteDocumentoFatturazioneScontrini>("TesteSelezionate", sqlSelect.ToString(), dbParam);

			sqlSelect.Clear();
			// Group totals: RagioneSociale takes the greatest value in the group and AbbuonoVB is
			// summed. For example, three receipts for the same customer and cash register with
			// write-offs 1.00, 0.50 and 0 form one group with AbbuonoVB 1.50, which becomes the
			// invoice discount.
			sqlSelect.Append("SELECT IdAnagrafica, RagioneSociale = MAX(RagioneSociale), AbbuonoVB = SUM(AbbuonoVB), ");
			sqlSelect.Append("CodPagamento, ChiusuraAutomaticaScadenze, IdCassaCorrispettivo ");
			sqlSelect.AppendFormat("FROM {0} ", currentDataTesteSelezionate.TableName);
			sqlSelect.Append("GROUP BY IdAnagrafica, CodPagamento, ChiusuraAutomaticaScadenze, IdCassaCorrispettivo ");

			List<TesteDocumentoFatturazioneScontrini> currentDataAnagraficheSelezionate = db.ExecuteRead<List<TesteDocumentoFatturazioneScontrini>>(sqlSelect.ToString());


			if (currentDataAnagraficheSelezionate.Count == 1)
			{
				// Rows and movement details are read for all selected receipts at once, then
				// matched to each row inside the loop below.
				List<RigaDocumentoScontrino> currentDataRigheScontrini = this.LeggiRigheScontrini(currentDataTesteSelezionate);
				List<RigaDettaglioMovimentazioneBase> currentDataDettaglioMovimentazioneScontrini = this.LeggiDettagliMovimentazione(currentDataTesteSelezionate);

				// The sales document engine supplies a new invoice entity. The same engine later
				// checks and saves it in ElaboraDocumento, so both must stay paired.
				DocumentoVenditaEngine currentDocumentoVenditaEngine = this.CreateEngine<DocumentoVenditaEngine>("FattureEmesse");
				FatturaEmessaEntity currentFatturaEmessaEntity = currentDocumentoVenditaEngine.ExecuteRead<FatturaEmessaEntity>();

				this.CompilaTestaFattura(currentDataAnagraficheSelezionate, currentFatturaEmessaEntity);
				currentFatturaEmessaEntity.CodaDocumento.ImportoSconto = currentDataAnagraficheSelezionate[0].AbbuonoVB;

				// The note row is added before any receipt row, so it is the first row of the
				// invoice.
				if (Entity.InserisciRigaNota)
				{
					this.InserisciRigaNotaInDocumento(currentFatturaEmessaEntity, currentDataAnagraficheSelezionate[0].RagioneSociale);
				}

				foreach (RigaDocumentoScontrino riga in currentDataRigheScontrini)
				{
					// The row is added to the invoice before CompilaRigaFattura fills it through
					// the invoice's own methods.
					RigaDocumentoVendita nuovaRiga = (RigaDocumentoVendita)currentFatturaEmessaEntity.GetRigheDocumento<RigaDocumentoVendita>().CreateRow();
					currentFatturaEmessaEntity.GetRigheDocumento<RigaDocumentoVendita>().Add(nuovaRiga);

					CompilaRigaFattura(currentFatturaEmessaEntity, riga, nuovaRiga);

					//Righe Link
					var currentRigaDettaglioLink = new RigaDettaglioLinkScontrino();
					currentRigaDettaglioLink.IdDocumento = currentFatturaEmessaEntity.IdDocumento;
					currentRigaDettaglioLink.IdRiga = nuovaRiga.IdRiga;
					currentRigaDettaglioLink.IdDocumentoScontrino = riga.IdDocumento;
					currentRigaDettaglioLink.IdRigaScontrino = riga.IdRiga;
					currentFatturaEmessaEntity.DettaglioLinkRigheScontrini.Add(currentRigaDettaglioLink);


					RigaDettaglioMovimentazioneBase nuovaRigaMovimentazione = null;
					// Keeps the details for this receipt row: the same IdRiga, and an IdDocumento
					// equal to the receipt's or equal to 0.
					var currentDataDettaglioMovimentazioneScontriniPerRiga = currentDataDettaglioMovimentazioneScontrini
						.Where(a => (a.IdDocumento == 0 || a.IdDocumento == riga.IdDocumento) && a.IdRiga == riga.IdRiga)
						.ToList();

					// Numbers details within each NrDettaglio in the order they were read. The
					// counter grows while NrDettaglio repeats and restarts at 1 when it changes.
					// For example, the sequence 1,1,2,2,2 gets indexes 1,2,1,2,3. Seeding the
					// previous value with the first row's NrDettaglio makes that first row get 1.
					var dettaglioRigaPrecedente = 1;
					var dettaglioMovimentazioneIndex = 0;

					if (currentDataDettaglioMovimentazioneScontriniPerRiga.Count() > 0)
					{
						dettaglioRigaPrecedente = currentDataDettaglioMovimentazioneScontriniPerRiga[0].NrDettaglio;
					}

					foreach (var currentRow in currentDataDettaglioMovimentazioneScontriniPerRiga)
					{
						nuovaRigaMovimentazione = new RigaDettaglioMovimentazioneBase();

						if (dettaglioRigaPrecedente == currentRow.NrDettaglio)
						{
							dettaglioMovimentazioneIndex++;
						}
						else
						{
							dettaglioMovimentazioneIndex = 1;
						}

						dettaglioRigaPrecedente = currentRow.NrDettaglio;

						nuovaRigaMovimentazione.IdDocumento = currentFatturaEmessaEntity.IdDocumento;
						nuovaRigaMovimentazione.IdRiga = nuovaRiga.IdRiga;
						nuovaRigaMovimentazione.NrDettaglio = currentRow.NrDettaglio;
						nuovaRigaMovimentazione.NrDettaglioMovimentazione = dettaglioMovimentazioneIndex;
						// For deposit-to-deposit causals, the link index equals the row's own
						// index on detail 2 when Causale1 decreases availability, and on detail 1
						// when it increases it. All other details keep the default link.
						if (nuovaRiga.Causale1_MovimentoDaDepositoADeposito)
						{
							if (nuovaRiga.Causale1_FlagQtaDisponibile == Segno.Negativo)
							{
								if (currentRow.NrDettaglio == 2)
								{
									nuovaRigaMovimentazione.NrDettaglioMovimentazioneLink = dettaglioMovimentazioneIndex;
								}
							}
							if (nuovaRiga.Causale1_FlagQtaDisponibile == Segno.Positivo)
							{
								if (currentRow.NrDettaglio == 1)
								{
									nuovaRigaMovimentazione.NrDettaglioMovimentazioneLink = dettaglioMovimentazioneIndex;
								}
							}
						}

						// Details marked as fictitious are not flagged as prefilled.
						nuovaRigaMovimentazione.Precompilato = !(currentRow.IsDettaglioFittizio);
						nuovaRigaMovimentazione.NrRigaDettaglioFiltrato = currentRow.NrRigaDettaglioFiltrato;
						nuovaRigaMovimentazione.QtaDettaglio = currentRow.QtaDettaglio;
						nuovaRigaMovimentazione.QtaDettaglioBase = currentRow.QtaDettaglioBase;
						nuovaRigaMovimentazione.QtaGiacenza = currentRow.QtaGiacenza;
						nuovaRigaMovimentazione.QtaGiacenzaBase = currentRow.QtaGiacenzaBase;
						nuovaRigaMovimentazione.FattoreConversione = currentRow.FattoreConversione;
						nuovaRigaMovimentazione.IdLotto = currentRow.IdLotto;
						nuovaRigaMovimentazione.Lotto = currentRow.Lotto;
						nuovaRigaMovimentazione.IdMatricola = currentRow.IdMatricola;
						nuovaRigaMovimentazione.Matricola = currentRow.Matricola;
						nuovaRigaMovimentazione.MatricolaEsterna = currentRow.MatricolaEsterna;
						nuovaRigaMovimentazione.Anno = currentRow.Anno;
						nuovaRigaMovimentazione.IdCoordinataX = currentRow.IdCoordinataX;
						nuovaRigaMovimentazione.IdCoordinataY = currentRow.IdCoordinataY;
						nuovaRigaMovimentazione.IdCoordinataZ = currentRow.IdCoordinataZ;
						nuovaRigaMovimentazione.IdCoordinataW = currentRow.IdCoordinataW;
						nuovaRigaMovimentazione.CoordinataX = currentRow.CoordinataX;
						nuovaRigaMovimentazione.CoordinataY = currentRow.CoordinataY;
						nuovaRigaMovimentazione.CoordinataZ = currentRow.CoordinataZ;
						nuovaRigaMovimentazione.CoordinataW = currentRow.CoordinataW;
						nuovaRigaMovimentazione.IdVariante1 = currentRow.IdVariante1;
						nuovaRigaMovimentazione.IdVariante2 = currentRow.IdVariante2;
						nuovaRigaMovimentazione.IdVariante3 = currentRow.IdVariante3;
						nuovaRigaMovimentazione.IdVariante4 = currentRow.IdVariante4;
						nuovaRigaMovimentazione.IdVariante5 = currentRow.IdVariante5;
						nuovaRigaMovimentazione.Variante1 = currentRow.Variante1;
						nuovaRigaMovimentazione.Variante2 = currentRow.Variante2;
						nuovaRigaMovimentazione.Variante3 = currentRow.Variante3;
						nuovaRigaMovimentazione.Variante4 = currentRow.Variante4;
						nuovaRigaMovimentazione.Variante5 = currentRow.Variante5;
						nuovaRigaMovimentazione.Attributo = currentRow.Attributo;
						nuovaRigaMovimentazione.Commessa = currentRow.Commessa;
						nuovaRigaMovimentazione.SottoCommessa = currentRow.SottoCommessa;
						nuovaRigaMovimentazione.RigaSostituita = currentRow.RigaSostituita;
						nuovaRigaMovimentazione.FlagQtaDisponibile = currentRow.FlagQtaDisponibile;

						currentFatturaEmessaEntity.DettagliMovimentazione.Add(nuovaRigaMovimentazione);
					}

					// Runs after each receipt row over the whole list, so by the end every
					// movement detail on the invoice is in the Added state.
					currentFatturaEmessaEntity.DettagliMovimentazione.ForEach(a => { a.State = EntityState.Added; });
				}
				// Validates and saves the invoice, or records its errors. The outcome tables are
				// then attached to the result.
				this.ElaboraDocumento(currentDocumentoVenditaEngine, currentFatturaEmessaEntity, currentDataAnagraficheSelezionate[0].RagioneSociale, currentDataTesteSelezionate, resultEntity);
				this.GeneraEsito(resultEntity);

				resultEntity.Data.Add("ElencoIdDocGenerati", SerializeHelper.DataContractSerialize(this.elencoIdDocGenerati, false));
			}
			else
			{
				// Reached when the selection splits into several customer, payment or
				// cash-register groups, or selects nothing; no invoice is built.
				resultEntity.MessageList.Add(new MessageItem("Impossibile proseguire con la fatturazione. Gli scontrini selezionati sono stati emessi da cassa diverse con conti contabili diversi. Per emettere fattura è necessario trasformare i singoli scontrini in fattura dalla maschera degli scontrini", -1));

			}
			return resultEntity;
		}

		/// <summary>
		/// Fills the invoice header from the single grouped head, so the caller must pass a list
		/// with at least one element. The property is applied first because later steps read values
		/// it sets, such as TipoFamiglia for the VAT table.
		/// </summary>
		protected virtual void CompilaTestaFattura(List<TesteDocumentoFatturazioneScontrini> testaScontrino, FatturaEmessaEntity entityFattura)
		{
			entityFattura.CodiceProprieta = Entity.ProprietaDestinazione;
            entityFattura.SetProprieta(AlbeTorCommon.GetProprietaDocumentoOperativo(this.AlbeTor, TipoFamigliaDocumento.Fattura, Entity.ProprietaDestinazione), true);

            CastellettoIva currentCastellettoIva = this.CreateDataLayer<CastellettoIvaDataLayer>("CastellettoIvaDataLayer").Read(entityFattura.TipoFamiglia, entityFattura.CambioDocumentoEDI);
			entityFattura.SetCastellettoIva(currentCastellettoIva);

			entityFattura.TipologiaAnagrafica = TipoAnagrafica.Cliente;
			entityFattura.IdAnagrafica = testaScontrino[0].IdAnagrafica;
			entityFattura.SetControparte(AlbeTorVendite.GetControparteResult(this.AlbeTor, entityFattura), true);
			entityFattura.CondizionePagamento = testaScontrino[0].CodPagamento;
			CondizionePagamento currentCondizionePagamento = AlbeTorCommon.GetCondizionePagamento(this.AlbeTor, entityFattura.CondizionePagamento);
			entityFattura.SetDefaultPagamento(currentCondizionePagamento);

            entityFattura.IdCassaCorrispettivo = testaScontrino[0].IdCassaCorrispettivo;

            // This reads the invoice's own settings, not the grouped ChiusuraAutomaticaScadenze
            // column. When automatic closing is on, the deposit is cleared in both amount fields.
            if (entityFattura.Impostazioni.ChiusuraAutomaticaScadenze)
			{
				entityFattura.Acconto = decimal.Zero;
				entityFattura.AccontoVB = decimal.Zero;
			}

			entityFattura.ScadenzeModificate = false;

			// Unless customer charges are requested, shipping and collection charges are zeroed in
			// both amount fields.
			if (Entity.ApplicaSpeseCliente == false)
			{
				entityFattura.CodaDocumento.SpeseSpedizione = decimal.Zero;
				entityFattura.CodaDocumento.SpeseSpedizioneVB = decimal.Zero;
				entityFattura.CodaDocumento.SpeseIncasso = decimal.Zero;
				entityFattura.CodaDocumento.SpeseIncassoVB = decimal.Zero;
			}

			// The invoice uses the base currency, with the exchange rate looked up at the invoice
			// registration date.
			entityFattura.Divisa = Pellarex.Common.CurrentUserContext.DivisaBase(UserContext.Current);
			Cambio currentCambio = AlbeTorCommon.GetCambio(this.AlbeTor, entityFattura.Divisa, entityFattura.DataRegistrazione);
			entityFattura.SetCambio(currentCambio, true);

			// The VAT section comes from the destination property read in Read. The numbering
			// series is then looked up for issued sales invoices on that section and date.
			entityFattura.SezionaleIva = Entity.ClasseNumerazioneDestinazione ;
            NumerazioneDocumento currentNumerazioneDocumento = AlbeTorCommon.GetNumerazioneDocumento(this.AlbeTor, TipologiaDocumento.FatturaEmessa, entityFattura.DataRegistrazione, TipoFamigliaDocumento.Fattura, TipoRegistro.Vendite, entityFattura.SezionaleIva);
			entityFattura.SetNumerazioneDocumento(currentNumerazioneDocumento, true, false);

			entityFattura.OpzioniDocumento.NumeraDocumento = Entity.NumeraDocumento;
			entityFattura.OpzioniDocumento.RegistraDocumento = Entity.RegistraDocumento;
			entityFattura.OpzioniDocumento.StampaDocumento = Entity.StampaDocumento;

		}

		/// <summary>
		/// Copies a receipt row into an invoice row, then lets the invoice recompute prices through
		/// GetRigaDocumentoVenditaResult and SetRigaDocumento. Returns and reversals are entered
		/// with a negated unit value.
		/// </summary>
		protected virtual void CompilaRigaFattura(FatturaEmessaEntity entityFattura, RigaDocumentoScontrino riga, RigaDocumentoVendita rigaFattura)
		{

			rigaFattura.TipoRiga = riga.TipoRiga;
			rigaFattura.Articolo = riga.Articolo;
			rigaFattura.Descrizione = riga.Descrizione;
			rigaFattura.UnitaMisura = riga.UnitaMisura;
			rigaFattura.UnitaMisuraBase = riga.UnitaMisuraBase;
			rigaFattura.FattoreConversione = riga.FattoreConversione;

			rigaFattura.Quantita = riga.Quantita;
			rigaFattura.QuantitaBase = riga.QuantitaBase;

			rigaFattura.Causale1 = riga.Causale1;
			rigaFattura.Causale1_FlagQtaDisponibile = riga.Causale1_FlagQtaDisponibile;
			rigaFattura.Causale1_MovimentoDaDepositoADeposito = riga.Causale1_MovimentoDaDepositoADeposito;
			rigaFattura.Causale2 = riga.Causale2;
			rigaFattura.Causale2_FlagQtaDisponibile = riga.Causale2_FlagQtaDisponibile;
			rigaFattura.Causale2_MovimentoDaDepositoADeposito = riga.Causale2_MovimentoDaDepositoADeposito;

			rigaFattura.Deposito1 = riga.Deposito1;
			rigaFattura.Deposito1_GestisceUbicazioni = riga.Deposito1_GestisceUbicazioni;
			rigaFattura.Deposito1_NumeroCoordinate = riga.Deposito1_NumeroCoordinate;
			rigaFattura.Deposito1_UbicazioniFacoltative = riga.Deposito1_UbicazioniFacoltative;
			rigaFattura.Deposito2 = riga.Deposito2;
			rigaFattura.Deposito2_GestisceUbicazioni = riga.Deposito2_GestisceUbicazioni;
			rigaFattura.Deposito2_NumeroCoordinate = riga.Deposito2_NumeroCoordinate;
			rigaFattura.Deposito2_UbicazioniFacoltative = riga.Deposito2_UbicazioniFacoltative;

			// For example, a return row with ValoreUnitario 10 becomes -10. A reversal also keeps
			// its discounts, while a plain return does not copy them.
			if (riga.Reso || riga.Storno)
			{

				rigaFattura.ValoreUnitario = riga.ValoreUnitario * decimal.MinusOne;
				if (riga.Storno)
				{
					rigaFattura.Sconto1 = riga.Sconto1;
					rigaFattura.Sconto2 = riga.Sconto2;
					rigaFattura.Sconto3 = riga.Sconto3;
					rigaFattura.Sconto4 = riga.Sconto4;
					rigaFattura.ImportoSconto = riga.ImportoSconto;
					rigaFattura.ScontoAValore = riga.ScontoAValore;
				}

			}
			else
			{
				rigaFattura.ValoreUnitario = riga.ValoreUnitario;
				rigaFattura.Sconto1 = riga.Sconto1;
				rigaFattura.Sconto2 = riga.Sconto2;
				rigaFattura.Sconto3 = riga.Sconto3;
				rigaFattura.Sconto4 = riga.Sconto4;
				rigaFattura.ImportoSconto = riga.ImportoSconto;
				rigaFattura.ScontoAValore = riga.ScontoAValore;
			}
			rigaFattura.Iva = riga.Iva;
			rigaFattura.IdListino = riga.IdListino;
			rigaFattura.IdPromozione = riga.IdPromozione;

			RigaDocumentoVenditaResult currentRigaDocumentoVenditaResult = AlbeTorVendite.GetRigaDocumentoVenditaResult(this.AlbeTor, rigaFattura, entityFattura, true, true);
			// For returns, the discounts proposed by the price lookup are zeroed before
			// SetRigaDocumento, so the negated row carries no discount.
			if (riga.Reso)
			{
				currentRigaDocumentoVenditaResult.PrezziProdotto.Sconto1 = decimal.Zero;
				currentRigaDocumentoVenditaResult.PrezziProdotto.Sconto2 = decimal.Zero;
				currentRigaDocumentoVenditaResult.PrezziProdotto.Sconto3 = decimal.Zero;
				currentRigaDocumentoVenditaResult.PrezziProdotto.Sconto4 = decimal.Zero;
				currentRigaDocumentoVenditaResult.PrezziProdotto.ScontoAValore = decimal.Zero;
				currentRigaDocumentoVenditaResult.PrezziProdotto.ImportoSconto = decimal.Zero;
			}

			entityFattura.SetRigaDocumento(rigaFattura, currentRigaDocumentoVenditaResult);

			// Reversals have their first stock causal applied (when the lookup is valid), and
			// their row totals recalculated with the invoice's VAT rate and settings.
			if (riga.Storno)
			{
				CausaliMagazzino currentCausaleMagazzino = AlbeTorCommon.GetCausaliMagazzino(this.AlbeTor, riga.Causale1);
				if (currentCausaleMagazzino.IsValid)
				{
					entityFattura.SetCausale1Magazzino(rigaFattura, currentCausaleMagazzino);
				}
				entityFattura.CalcolaTotaliRiga(rigaFattura, entityFattura.CambioDocumentoEDI, entityFattura.Impostazioni.NoScontoSuOmaggio, entityFattura.TipoDocumento,
					entityFattura.CastellettoIvaEDI.LeggiAliquotaIva(riga.Iva), entityFattura.ValoreUnitarioIvato, entityFattura.QuadraImpostaInValuta, entityFattura.DettaglioAgentiEDI, entityFattura.Impostazioni.TipoScontoListino, entityFattura.Impostazioni.ScontoAValoreUnitario);

			}

			// A linked-row reference is shifted up by one; 0 means no link and stays 0. For
			// example, a receipt value of 3 becomes 4 on the invoice.
			if (riga.RigaCollegata != 0)
			{
				rigaFattura.RigaCollegata = riga.RigaCollegata + 1;
			}

		}
		#endregion

		#region Sezione Lettura Righe Documenti e Dettagli Movimentazione
		/// <summary>
		/// Reads the receipt rows of the selected heads together with their first and second
		/// detail, each with its causal and deposit attributes.
		/// </summary>
		protected virtual List<RigaDocumentoScontrino> LeggiRigheScontrini(Pellarex.EstroAF.TempTable tempTableTesteScontrini)
		{
			DataDB db = DataDBFactory.DBCreate();
			StringBuilder sqlSelect = new StringBuilder();

			sqlSelect.Append("SELECT MAGScontriniRighe.*, ");
			sqlSelect.Append("Dettaglio1.CodCausale AS CodCausale1, Dettaglio1.CodDep AS CodDep1, ");
			sqlSelect.Append("Causale1.MovDaDepADep AS Causale1_MovDaDepADep, ");
			sqlSelect.Append("Causale1.MovimentoAValore AS Causale1_MovimentoAValore, ");
			sqlSelect.Append("Causale1.FlagQtaDisponibile AS Causale1_FlagQtaDisponibile, ");
			sqlSelect.Append("Deposito1.GestisceUbicazioni AS Deposito1_GestisceUbicazioni, ");
			sqlSelect.Append("Deposito1.NumeroCoordinate AS Deposito1_NumeroCoordinate, ");
			sqlSelect.Append("Deposito1.UbicazioniFacoltative AS Deposito1_UbicazioniFacoltative, ");
			sqlSelect.Append("Dettaglio2.CodCausale AS CodCausale2, Dettaglio2.CodDep AS CodDep2, ");
			sqlSelect.Append("Causale2.MovDaDepADep AS Causale2_MovDaDepADep, ");
			sqlSelect.Append("Causale2.FlagQtaDisponibile AS Causale2_FlagQtaDisponibile, ");
			sqlSelect.Append("Deposito2.GestisceUbicazioni AS Deposito2_GestisceUbicazioni, ");
			sqlSelect.Append("Deposito2.NumeroCoordinate AS Deposito2_NumeroCoordinate, ");
			sqlSelect.Append("Deposito2.UbicazioniFacoltative AS Deposito2_UbicazioniFacoltative ");

			sqlSelect.Append("FROM MAGScontriniRighe ");
			sqlSelect.AppendFormat("INNER JOIN {0} TS ON MAGScontriniRighe.IdDoc = TS.IdDoc ", tempTableTesteScontrini.TableName);
			sqlSelect.Append("INNER JOIN MAGScontriniDettaglioRighe Dettaglio1 ");
			sqlSelect.Append("ON MAGScontriniRighe.IdDoc = Dettaglio1.IdDoc ");
			sqlSelect.Append("AND MAGScontriniRighe.IdRiga = Dettaglio1.IdRiga ");
			// The inner join on detail 1 drops any receipt row without a first detail. Detail 2
			// and all causal and deposit joins are outer joins, so their columns may be NULL.
			sqlSelect.Append("AND Dettaglio1.NrDettaglio = 1   ");
			sqlSelect.Append("LEFT OUTER JOIN MAGCausaliMagazzino Causale1 ");
			sqlSelect.Append("ON Dettaglio1.CodCausale = Causale1.CodCausale ");
			sqlSelect.Append("LEFT OUTER JOIN MAGDepositi  Deposito1 ");
			sqlSelect.Append("ON Dettaglio1.CodDep = Deposito1.CodDep ");
			sqlSelect.Append("LEFT JOIN MAGScontriniDettaglioRighe Dettaglio2 ");
			sqlSelect.Append("ON MAGScontriniRighe.IdDoc = Dettaglio2.IdDoc ");
			sqlSelect.Append("AND MAGScontriniRighe.IdRiga = Dettaglio2.IdRiga ");
			sqlSelect.Append("AND Dettaglio2.NrDettaglio = 2 ");
			sqlSelect.Append("LEFT OUTER JOIN MAGCausaliMagazzino Causale2 ");
			sqlSelect.Append("ON Dettaglio2.CodCausale = Causale2.CodCausale ");
			sqlSelect.Append("LEFT OUTER JOIN MAGDepositi  Deposito2 ");
			sqlSelect.Append("ON Dettaglio2.CodDep = Deposito2.CodDep ");

			return db.ExecuteRead<List<RigaDocumentoScontrino>>(sqlSelect.ToString());
		}

		/// <summary>
		/// Reads stock movement details for the selected receipts. Only details whose fulfilment
		/// record is not closed (Chiusa &lt;&gt; 1) are included.
		/// </summary>
		protected virtual List<RigaDettaglioMovimentazioneBase> LeggiDettagliMovimentazione(Pellarex.EstroAF.TempTable tempTableTesteScontrini)
		{
			DataDB db = DataDBFactory.DBCreate();
			StringBuilder sqlSelect = new StringBuilder();
			
			sqlSelect.Append("SELECT DM.IdDoc, DM.IdRiga, DM.NrDettaglio, DM.NrDettaglioMov, ");
			sqlSelect.Append("DM.QtaDettaglio, DM.QtaDettaglioBase, QtaGiacenzaBase = CONVERT(DECIMAL(19,8),0), ");
			sqlSelect.Append("DM.FattoreConversione, DM.IdMatricola, DM.IdLotto, DM.IdCoordinataX, DM.IdCoordinataY, DM.IdCoordinataZ, DM.IdCoordinataW, ");
			sqlSelect.Append("DM.IdVariante1, DM.IdVariante2, DM.IdVariante3, DM.IdVariante4, DM.IdVariante5, ");
			sqlSelect.Append("DM.Attributo, DM.CodCommessa, DM.CodSottoCommessa, ");
			sqlSelect.Append("DM.NrDettaglioMovLink, DM.NrRigaDettaglioFiltrato, ");
			sqlSelect.Append("R.CodArt AS Articolo, AL.CodLotto Lotto, AM.CodMatricola Matricola, AM.CodMatricolaEsterna, ");
			// Lot data is used when IdLotto is positive, otherwise serial-number data when
			// IdMatricola is positive, otherwise NULL.
			sqlSelect.Append("CASE WHEN DM.IdLotto > 0 THEN AL.Anno WHEN DM.IdMatricola > 0 THEN AM.Anno END As Anno, ");
			sqlSelect.Append("CASE WHEN DM.IdLotto > 0 THEN AL.Descrizione WHEN DM.IdMatricola > 0 THEN AM.Descrizione END As DescrizioneDettaglio, ");
			sqlSelect.Append("CASE WHEN DM.IdLotto > 0 THEN AL.IdAnagrafica WHEN DM.IdMatricola > 0 THEN AM.IdAnagrafica END As IdAnagrafica, ");
			sqlSelect.Append("CASE WHEN DM.IdLotto > 0 THEN AL.DataProduzione WHEN DM.IdMatricola > 0 THEN AM.DataProduzione END As DataProduzione, ");
			sqlSelect.Append("CASE WHEN DM.IdLotto > 0 THEN AL.DataCarico WHEN DM.IdMatricola > 0 THEN AM.DataCarico END As DataCarico, ");
			sqlSelect.Append("CASE WHEN DM.IdLotto > 0 THEN AL.DataScadenza WHEN DM.IdMatricola > 0 THEN AM.DataScadenza END As DataScadenza, ");
			sqlSelect.Append("CASE WHEN DM.IdLotto > 0 THEN AL.Riferimento WHEN DM.IdMatricola > 0 THEN AM.Riferimento END As Riferimento, ");
			sqlSelect.Append("CASE WHEN DM.IdLotto > 0 THEN AL.StatoQualita WHEN DM.IdMatricola > 0 THEN AM.StatoQualita END As StatoQualita, ");
			sqlSelect.Append("CX.Descrizione CoordinataX, CY.Descrizione CoordinataY, CZ.Descrizione CoordinataZ, CW.Descrizione CoordinataW, ");
			sqlSelect.Append("V1.Descrizione Variante1, V2.Descrizione Variante2, V3.Descrizione Variante3, V4.Descrizione Variante4, V5.Descrizione Variante5, ");
			// Availability, stock and linked-document columns are constant zero or NULL in this
			// query; they are not read from any table.
			sqlSelect.Append("C.FlagQtaDisponibile, QtaGiacenza = CONVERT(DECIMAL(19,8),0),  ");
			sqlSelect.Append("QtaPresuntoDisponibile = CONVERT(DECIMAL(19,8),0), QtaPresuntoDisponibileBase = CONVERT(DECIMAL(19,8),0), ");
			sqlSelect.Append("QtaVendibile = CONVERT(DECIMAL(19,8),0), QtaVendibileBase = CONVERT(DECIMAL(19,8),0), ");
			sqlSelect.Append("CriterioScarico = 0, DataCarico = CONVERT(Datetime,Null), DataScadenza = CONVERT(Datetime,Null), ");
			sqlSelect.Append("CAST(0 As int) As DettaglioSostituzione, CAST(0 As Bit) As DettaglioFittizioDaImportazione, DM.RigaSostituita, ");
			sqlSelect.Append("CAST(0 As int) As TipoDocumentoCollegato, CAST(0 As Int) As IdRigaDocumentoCollegata, CAST(0 As Int) As IdDocumentoCollegato ");
			sqlSelect.Append("FROM MAGScontriniDettaglioMovimentazione DM ");
			sqlSelect.Append("INNER JOIN MAGScontriniDettaglioRighe DR ON DM.IdDoc = DR.IdDoc AND DM.IdRiga = DR.IdRiga AND DM.NrDettaglio = DR.NrDettaglio ");
			sqlSelect.Append("INNER JOIN MAGScontriniRighe R ON DR.IdDoc = R.IdDoc AND DR.IdRiga = R.IdRiga ");
			sqlSelect.Append("INNER JOIN MAGScontriniDettaglioEvasione DE ON DM.IdDoc = DE.IdDoc AND DM.IdRiga = DE.IdRiga AND DM.NrDettaglio = DE.NrDettaglio ");
			sqlSelect.Append("AND DM.NrDettaglioMov = DE.NrDettaglioMov AND DE.Chiusa <> 1 ");
			sqlSelect.AppendFormat("INNER JOIN {0} AS TS ON R.IdDoc = TS.IdDoc ", tempTableTesteScontrini.TableName);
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

			return db.ExecuteRead<List<RigaDettaglioMovimentazioneBase>>(sqlSelect.ToString());
		}
		#endregion

		#region Elabora Documento, login TempTables
		/// <summary>
		/// Adds a note row with RigaCollegata -1, citing the customer and the filter date range in
		/// dd/MM/yyyy form. It is called before the receipt rows are added.
		/// </summary>
		protected virtual void InserisciRigaNotaInDocumento(FatturaEmessaEntity entityFattura, string ragioneSociale)
		{
			RigaDocumentoVendita nuovaRiga = (RigaDocumentoVendita)entityFattura.GetRigheDocumento<RigaDocumentoVendita>().CreateRow();
			entityFattura.GetRigheDocumento<RigaDocumentoVendita>().Add(nuovaRiga);
			nuovaRiga.State = EntityState.Added;

			nuovaRiga.TipoRiga = TipoRigaDocumento.Nota;
			nuovaRiga.RigaCollegata = -1;
			string testo = new TextItem("Rif. Scontrino Cliente " + ragioneSociale + " dal " + Entity.DataRegistrazioneDa.ToString("dd/MM/yyyy") + " al " + Entity.DataRegistrazioneA.ToString("dd/MM/yyyy"), -1).Text;
			nuovaRiga.Descrizione = testo;
		}

		/// <summary>
		/// Check-list mode computes totals and always shows warnings, but never saves. Final mode
		/// turns warnings off unless WarningBloccanti is set (Read sets it to true) and saves a
		/// valid document. In either mode an invalid document is recorded as not created.
		/// </summary>
		protected virtual void ElaboraDocumento(DocumentoVenditaEngine documentoVenditaEngine, FatturaEmessaEntity entityFattura, string ragioneSociale, TempTable tempTableTesteScontrini, ResultEntity resultEntity)
		{
			if (Entity.ListaControllo)
			{
				entityFattura.CalcolaTotali(false);
			}

			if (Entity.ListaControllo)
			{
				entityFattura.WarningOff = false;
			}
			else
			{
				entityFattura.WarningOff = !Entity.WarningBloccanti;
			}

			// The failure tables are created after the check whatever its result, so GeneraEsito
			// always has a failure table for this pass, even an empty one.
			MessageList currentMessageList = documentoVenditaEngine.ExecuteCheckEntity();

            this.CreaTempTableDocNonCreati();

			if (entityFattura.IsValidated && !currentMessageList.HasErrors)
			{
                // A valid invoice in check-list mode records nothing; only failures appear in the
                // check list.
                if (!Entity.ListaControllo)
                {
                    this.SalvaDocumento(documentoVenditaEngine, entityFattura, ragioneSociale, tempTableTesteScontrini);
                }
			}
			else
			{
				this.AddDocumentoNonCreato(entityFattura.IdDocumento, ragioneSociale, currentMessageList);
			}
		}

		/// <summary>
		/// Saves the invoice and flags the source receipts in one transaction, so both succeed or
		/// both roll back. Outcome rows and the print list are written only after a commit. On an
		/// exception, neither is written and the exception propagates.
		/// </summary>
		protected virtual void SalvaDocumento(DocumentoVenditaEngine documentoVenditaEngine, FatturaEmessaEntity entityFattura, string ragioneSociale, TempTable tempTableTesteScontrini)
		{
			DataDB db = DataDBFactory.DBCreate();
			try
			{
				db.Open();
				db.BeginTransaction();

				documentoVenditaEngine.ExecuteUpdate(db);
				this.AggiornaTestaScontrini(db, tempTableTesteScontrini);

				db.CommitTransaction();
			}
			catch (Exception error)
			{
				db.RollbackTransaction();
				throw error;
			}
			finally
			{
				db.Close();
			}

			this.CreaTempTableDocCreati();
			this.AddDocumentoCreato(entityFattura.IdDocumento, ragioneSociale, entityFattura);

			if (Entity.StampaDocumento)
			{
				if (elencoIdDocGenerati == null)
				{
					elencoIdDocGenerati = new List<Pellarex.Common.ElencoDocumentiDaStampare>();
				}

				elencoIdDocGenerati.Add(new Pellarex.Common.ElencoDocumentiDaStampare(entityFattura.IdDocumento, TipologiaDocumento.FatturaEmessa));
			}
		}

		/// <summary>
		/// Marks every selected receipt head as invoiced and as posted to accounting. It uses the
		/// caller's connection and transaction.
		/// </summary>
		protected virtual void AggiornaTestaScontrini(DataDB db, TempTable tempTableTesteScontrini)
		{
			StringBuilder sqlUpdate = new StringBuilder();

			sqlUpdate.Append("UPDATE S SET FatturaGenerata = 1, ContabilitaAggiornata = 1 ");
			sqlUpdate.Append("FROM MAGScontriniTeste S ");
			sqlUpdate.AppendFormat("INNER JOIN {0} TS ON S.IdDoc = TS.IdDoc", tempTableTesteScontrini.TableName);

			db.ExecuteCommand(sqlUpdate.ToString());

		}
		#endregion

		#region Sezione Refresh

		/// <summary>
		/// Runs the stored procedure ATTFatturazioneScontrini with the parameters the entity gives
		/// for the current state, sorted by date and number. The resulting table and its name are
		/// kept on Entity for selection, checks and EseguiEsito.
		/// </summary>
		protected virtual ResultEntity EseguiRefresh(string currentState, AbstractWizardEntity entity)
		{
			ResultEntity retValue = new ResultEntity();

			DataParameters currentDataParameters = entity.GetDataParameters(currentState);

			TempTable currentDataTessereSocio = this.CreateTempTableSP<TesteDocumentoFatturazioneScontrini>("TabellaScontrini", "ATTFatturazioneScontrini", currentDataParameters, "DataRegistrazione, NumeroDocumento");

			retValue.Data.Add(currentDataTessereSocio);
			retValue.Data.Add("TabellaSelezioni", currentDataTessereSocio.TableName);

			Entity.TabellaScontrini = currentDataTessereSocio;
			Entity.TabellaSelezioni = currentDataTessereSocio.TableName;

			// With no receipts found, an error is added and the wizard is sent back to the state
			// returned by RitornaFase. The empty table is still stored on Entity.
			if (currentDataTessereSocio.IsEmpty)
			{
				retValue.MessageList.Add(new MessageItem("Non è stato trovato nessun documento per i filtri di ricerca impostati", -1, MessageType.Error));

				retValue.Data.Add("CurrentState", this.RitornaFase());
			}

			return retValue;

		}

		/// <summary>
		/// State name used to send the wizard back when a search finds nothing; subclasses can
		/// override it.
		/// </summary>
		protected virtual string RitornaFase()
		{
			return "Filtri";
		}
		#endregion
	}
}
