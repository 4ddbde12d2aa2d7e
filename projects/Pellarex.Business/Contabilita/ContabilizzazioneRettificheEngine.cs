/*
 * Drives the wizard that posts accrual and deferral adjustments. Leaving Filtri runs the
 * subclass's stored procedure into a temp table of simulation rows. Leaving Simulazione does a dry
 * run that builds every note pair and records check messages, and leaving ListaControllo saves the
 * pairs. Rows are split by intra-group flag, type, analytic causale, cost-centre detail flag and,
 * for detailed postings, chunks of NrRigheDettagli, each group becoming one note pair. Outcomes go
 * to positive and negative temp tables. mNecessariaRottura, set while chunking, decides which
 * table the contabilizzati insert reads.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using Pellarex.Analitica;
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;
using Pellarex.Enum;
using System.Linq;

namespace Pellarex.Contabilita
{
    public abstract partial class ContabilizzazioneRettificheEngine : WizardEngineBase
    {
		/// <summary>
		/// Subclass hooks: the processing label used in messages, the two account captions used by
		/// CheckConti, and the stored procedure that yields the simulation rows.
		/// </summary>
		protected abstract string GetTipoElaborazione();
		protected abstract string GetRiscontiAnticipiCaption();
		protected abstract string GetRateiPosticipiCaption();

		protected abstract string GetSPName();

		protected ContabilizzazioneRettificheEntity Entity
		{
			get { return (ContabilizzazioneRettificheEntity)mEntity; }
		}

		/// <summary>
		/// Temp tables for the current step. The simulation and break tables are also stored on
		/// Entity, where later steps look them up.
		/// </summary>
		private TempTable mRigheRateiRiscontiSimulazione = null;
		private TempTable mEsitoPositivo = null;
		private TempTable1N mEsitoNegativo = null;

		//Usato per valutare gli errori. un variabile da instanziare a max smallint 
		//per evitare problemi di casting esplicito che mi spacca tutto
		private const int MAXVALUE_SMALLINT = Int16.MaxValue;
		/// <summary>
		/// Tiene conto se entrare sulla copia delle righe intere o del risultato della stored
		/// </summary>
		private bool mNecessariaRottura = false;

		protected ContabilizzazioneRettificheEngine(String itemName)
			: base(itemName)
		{
		}

		/// <summary>
		/// In the Impostazioni state, updating an intra-year run warns that existing adjustment
		/// notes will be deleted. In Simulazione, an update rejects remaining-day counts at the
		/// smallint limit.
		/// </summary>
		protected override void CheckEntity(Pellarex.EstroAF.MessageList messageList, WizardOperation operation)
		{
			//Se sono in modalità infrannuale devo controllare sparisch di quelle da rigenerare
			if (mEntity.CurrentState == MmStatiWizard.Impostazioni)
			{
				if (operation == WizardOperation.Update &&
					Entity.Infrannuali)
						CheckPrimaNotaRettifica(messageList);
					//Allora stiamo controllo solo se confermando si andrà a cancellare delle cose che erano state fatte
			}

			if (mEntity.CurrentState == MmStatiWizard.Simulazione)
			{
				if (operation == WizardOperation.Update)
					CheckNrGiorniRestanti(messageList);
			}
		}

		/// <summary>
		/// Loads the current exercise and the company's accounting and analytic parameters onto the
		/// entity.
		/// </summary>
		protected override AbstractWizardEntity Read()
		{
			mEntity = base.Read();

			Entity.SetEsercizi(AlbeTorCommon.GetEsercizio(AlbeTor));
			Entity.SetParametriAziendaContabili(AlbeTorCommon.GetParametriAziendaContabili(AlbeTor));
			Entity.SetParametriAziendaAnalitica(AlbeTorCommon.GetParametriAziendaAnalitica(AlbeTor));

			return mEntity;
		}


		/// <summary>
		/// Same loading, but the exercise comes from the template's closing exercise code.
		/// </summary>
		protected override AbstractWizardEntity ReadFromTemplate(string templateName)
		{
			base.ReadFromTemplate(templateName);
			Entity.SetEsercizi(AlbeTorCommon.GetEsercizio(AlbeTor, Entity.CodEsercizioChiusura));
			Entity.SetParametriAziendaContabili(AlbeTorCommon.GetParametriAziendaContabili(AlbeTor));
			Entity.SetParametriAziendaAnalitica(AlbeTorCommon.GetParametriAziendaAnalitica(AlbeTor));

			return Entity;
		}

		/// <summary>
		/// Going back to the first state only drops the result tables.
		/// </summary>
		protected override ResultEntity ToFirstState()
		{
			return ToPreviousState();
		}

		/// <summary>
		/// From Filtri the simulation is built first, and only if it reports no messages are the
		/// notes posted, with the success line suppressed. From any other state it posts directly.
		/// This path never runs CheckConti.
		/// </summary>
		protected override ResultEntity ToLastState()
		{
			ResultEntity resultEntity = new ResultEntity();

			switch (Entity.CurrentState)
			{
				case MmStatiWizard.Filtri:
					resultEntity = GeneraRigheRateiRiscontiSimulazione();
					break;
			}

			if (!resultEntity.HasMessages)
				resultEntity = GeneraPrimeNote(true);

			return resultEntity;
		}

        /// <summary>
        /// A step back drops only the result tables; the simulation table is kept.
        /// </summary>
        protected override ResultEntity ToPreviousState()
		{
			CancellaTabelleTemporaneeEsiti();
			return new ResultEntity();
		}

		/// <summary>
		/// Filtri builds the simulation, Simulazione runs the dry-run check list, and
		/// ListaControllo posts and saves.
		/// </summary>
		protected override ResultEntity ToNextState()
		{
			ResultEntity resultEntity = new ResultEntity();

			switch (Entity.CurrentState)
			{
				case MmStatiWizard.Filtri:
					resultEntity = GeneraRigheRateiRiscontiSimulazione();
					break;
				case MmStatiWizard.Simulazione:
					resultEntity = GeneraListaControllo(false);
					break;
				case MmStatiWizard.ListaControllo:
					resultEntity = GeneraPrimeNote();
					break;
			}

			return resultEntity;
		}

		/// <summary>
		/// Stored procedure parameters: closing exercise, account range and intra-group mode.
		/// Virtual so a subclass can change them.
		/// </summary>
		protected virtual DataParameters GetSPDataParameters()
		{
			DataParameters dataParameters = new DataParameters();

			dataParameters.Add(new DataParameter("@EsercizioChiusura", DataType.Int, Entity.CodEsercizioChiusura));
			dataParameters.Add(new DataParameter("@CodContoDa", DataType.String, Entity.CodContoDa));
			dataParameters.Add(new DataParameter("@CodContoA", DataType.String, Entity.CodContoA));
			dataParameters.Add(new DataParameter("@TipoRegistrazioniInfragruppo", DataType.Int, Entity.TipoRegistrazioniInfragruppo));

			return dataParameters;
		}

		#region Contabilizza
		/// <summary>
		/// Records the posted rows inside the save transaction. Ids continue from the current
		/// maximum: with a maximum of 40 and three rows they get 41, 42 and 43, in IdRateoRisconto
		/// order. With chunking only the chunk copied into RigheRottura is read; otherwise the
		/// whole simulation table is filtered. Filter values come from the pair's first row. That
		/// works because Contabilizza splits rows so a pair shares type, analytic causale, detail
		/// flag and intra-group flag.
		/// </summary>
		protected virtual void UpdateCOGRateiRiscontiContabilizzati(DataDB db, AbstractCoppiaPrimeNoteRettifica coppiaPrimeNoteRettifica)
		{
			int maxRow = db.ExecuteScalar<int>("SELECT IsNull(MAX(IdRRContab),0) FROM COGRateiRiscontiContabilizzati", (DataParameters)null);
			RigaRateoRiscontoContabilizzazione primaRigaDaRottura = coppiaPrimeNoteRettifica.mRigheDaContabilizzare.FirstOrDefault();

			StringBuilder sqlCommand = new StringBuilder();
			sqlCommand.Append("INSERT INTO COGRateiRiscontiContabilizzati (IdRRContab, IdRateoRisconto, CodEsercizio, TipoRateoRisconto, QuotaEsercizio, NrGiorniEsercizio, QuotaRestante, NrGiorniRestanti, ");
			sqlCommand.Append("IdPrimaNota, RigaManuale) ");
			sqlCommand.Append("SELECT @maxRow + ROW_NUMBER() OVER(ORDER BY IdRateoRisconto) as IdRRContab, IdRateoRisconto, @codEsercizio, tipoRateoRisconto, QuotaEsercizio, NrGiorniEsercizio, QuotaRestante, NrGiorniRestanti, ");
			sqlCommand.Append("@idPrimaNota, RigaManuale ");

			if (mNecessariaRottura)
				sqlCommand.AppendFormat("FROM {0} T ", Entity.RigheRottura.TableName);
			else
				sqlCommand.AppendFormat("FROM {0} T ", Entity.RigheRateiRiscontiSimulazione.TableName);

			sqlCommand.Append("WHERE TipoRateoRisconto = @tipoRateoRisconto ");

			if (Entity.GeneraAnalitica)
				sqlCommand.Append("AND IsNull(ANADettaglio,0) = @anaDettaglio AND IsNull(CausaleAnaCommessaCollegata,'') = @causaleAnaCommessaCollegata ");

			if (SpezzaInfragruppo())
				sqlCommand.Append("AND Infragruppo = @infragruppo ");

			DataParameters dataParameters = new DataParameters();
			dataParameters.Add(new DataParameter("@maxRow", DataType.Int, maxRow));
			dataParameters.Add(new DataParameter("@codEsercizio", DataType.Int, coppiaPrimeNoteRettifica.mEntityChiusura.EsercizioContabileEDI.CodiceEsercizio));
			dataParameters.Add(new DataParameter("@idPrimaNota", DataType.Int, coppiaPrimeNoteRettifica.mEntityChiusura.IdPrimaNota));
			dataParameters.Add(new DataParameter("@infragruppo", DataType.Boolean, primaRigaDaRottura.Infragruppo));
			dataParameters.Add(new DataParameter("@anaDettaglio", DataType.Boolean, primaRigaDaRottura.DettagliCdc));
			dataParameters.Add(new DataParameter("@causaleAnaCommessaCollegata", DataType.String, primaRigaDaRottura.CausaleANACommessaCollegata));
			dataParameters.Add(new DataParameter("@tipoRateoRisconto", DataType.Int, primaRigaDaRottura.TipoRateoRisconto));

			db.ExecuteCommand(sqlCommand.ToString(), dataParameters);
		}

		/// <summary>
		/// Writes one positive result row per saved note: only the closing note in intra-year runs,
		/// both notes otherwise.
		/// </summary>
		protected virtual void AggiornaEsitoContabilizzate(DataDB db, AbstractCoppiaPrimeNoteRettifica coppiaPrimeNoteRettifica)
		{
			StringBuilder sqlCommand = new StringBuilder();
			sqlCommand.AppendFormat("INSERT INTO {0} (IdPrimaNota, CodCausale, DataRegistrazione, DataCompetenza, Riferimento, TotDocumentoVB, DataDocumento, Protocollo) ", mEsitoPositivo.TableName);
			sqlCommand.Append("VALUES (@IdPrimaNota, @CodCausale, @DataRegistrazione, @DataCompetenza, @Riferimento, @TotDocumentoVB, @DataDocumento, @Protocollo) ");

			PrimaNotaEntity[] primeNote;

			if (Entity.Infrannuali)
			{
				primeNote = new PrimaNotaEntity[] { coppiaPrimeNoteRettifica.mEntityChiusura };
				AddFeedback(String.Format("Creazione Prima Nota Chiusura con Id: {0} ", primeNote[0].IdPrimaNota));
			}
			else
				primeNote = new PrimaNotaEntity[] { coppiaPrimeNoteRettifica.mEntityChiusura, coppiaPrimeNoteRettifica.mEntityApertura };

			foreach (PrimaNotaEntity primaNota in primeNote)
			{
				DataParameters dataParameters = new DataParameters();
				dataParameters.Add(new DataParameter("@IdPrimaNota", DataType.Int, primaNota.IdPrimaNota));
				dataParameters.Add(new DataParameter("@CodCausale", DataType.String, primaNota.CausaleContabile));
				dataParameters.Add(new DataParameter("@DataRegistrazione", DataType.Date, primaNota.DataRegistrazione));
				dataParameters.Add(new DataParameter("@DataCompetenza", DataType.Date, primaNota.DataCompetenzaContabile));
				dataParameters.Add(new DataParameter("@Riferimento", DataType.String, primaNota.Riferimento));
				dataParameters.Add(new DataParameter("@TotDocumentoVB", DataType.Complex, primaNota.TotaleDocumentoVB));
				dataParameters.Add(new DataParameter("@DataDocumento", DataType.Date, primaNota.DataDocumento));
				dataParameters.Add(new DataParameter("@Protocollo", DataType.Int, primaNota.Protocollo));

				// The feedback label depends on whether the note's comment contains "Chiusura".
				if (primaNota.Commento.Contains("Chiusura"))
					AddFeedback(String.Format("Creazione Prima Nota Chiusura con Id: {0} ", primaNota.IdPrimaNota));
				else
					AddFeedback(String.Format("Creazione Prima Nota Apertura con Id: {0} ", primaNota.IdPrimaNota));

				db.ExecuteCommand(sqlCommand.ToString(), dataParameters);
			}
		}
		#endregion Contabilizza

		#region Crea Tabelle temporanee

		/// <summary>
		/// Drops the simulation and break tables from an earlier run before a new simulation.
		/// </summary>
		private void CancellaTabellaTemporaneaSimulazione()
		{
			if (Entity.RigheRateiRiscontiSimulazione != null)
				DropTempTable(Entity.RigheRateiRiscontiSimulazione);
			if (Entity.RigheRottura != null)
				DropTempTable(Entity.RigheRottura);
		}
		/// <summary>
		/// Drops the result tables; the negative result is a master table plus a slave table.
		/// </summary>
		private void CancellaTabelleTemporaneeEsiti()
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
		/// Creates empty master and slave tables linked on IdErrore; WHERE 0 = 1 copies the shape
		/// without any rows.
		/// </summary>
		private void CreaTabelleTemporanee_EsitoNegativo()
		{
			StringBuilder sqlCommand = new StringBuilder();
			StringBuilder sqlCommandSlave = new StringBuilder();

			sqlCommand.AppendFormat("SELECT CAST(0 AS SMALLINT) AS IdErrore, REPLICATE(200, '') AS Messaggio INTO {0} WHERE 0 = 1 ", TempTablePlaceHolder);
			sqlCommandSlave.AppendFormat("SELECT CAST(0 AS SMALLINT) AS IdErrore, REPLICATE(200, '') AS Messaggio, CAST(0 As INT) As TipoErrore INTO {0} WHERE 0 = 1 ", TempTablePlaceHolder);

			mEsitoNegativo = CreateTempTable1N<RigaEsitoNegativo, RigaEsitoNegativoSlave>("EsitoNegativo", sqlCommand.ToString(), sqlCommandSlave.ToString(),
					new PropertyRelation("IdErrore", "IdErrore", DataType.Int)
					);
		}

		/// <summary>
		/// Empty positive table shaped like the note header columns, plus a message column.
		/// </summary>
		private void CreaTabellaTemporanea_EsitoPositivo()
		{
			StringBuilder sqlCommand = new StringBuilder();

			sqlCommand.AppendFormat("SELECT IdPrimaNota, CodCausale, DataRegistrazione, DataCompetenza, Riferimento, TotDocumentoVB, DataDocumento, Protocollo, REPLICATE(200, '') AS Messaggio INTO {0} FROM COGPrimeNoteTeste WHERE 0 = 1 ", TempTablePlaceHolder);

			mEsitoPositivo = CreateTempTable<RigaEsitoPositivo>("EsitoPositivo", sqlCommand.ToString());
		}

		private void CreaTabelleTemporanee()
		{
			CreaTabellaTemporanea_EsitoPositivo();
			CreaTabelleTemporanee_EsitoNegativo();
		}
		#endregion Crea Tabelle temporanee

		#region Aggiorna Esito

		private void AggiornaEsitoListaControllo()
		{
			AggiornaEsitoListaControllo(false);
		}

		/// <summary>
		/// If the slave table holds messages, one header row with IdErrore 1 is added to the
		/// master. Otherwise a success line is written, except on the direct jump to the last
		/// state.
		/// </summary>
		private void AggiornaEsitoListaControllo(bool toLastState)
		{
			base.Refresh(mEsitoNegativo.Slave);

			if (!mEsitoNegativo.Slave.IsEmpty)
			{
				DataDBFactory.DBCreate().ExecuteCommand(
						String.Format("INSERT INTO {0} (IdErrore, Messaggio) VALUES(1, 'Si sono verificati i seguenti errori') ", mEsitoNegativo.Master.TableName)
					);
                
                base.Refresh(mEsitoNegativo.Master);
			}
			else if (!toLastState)
			{
                DataDBFactory.DBCreate().ExecuteCommand(
                        String.Format("INSERT INTO {0} (Messaggio) VALUES('Simulazione eseguita con successo') ", mEsitoPositivo.TableName)
                    );
			}

		}

		/// <summary>
		/// Every message, whatever its type, goes under IdErrore 1 with its type, all on one
		/// connection.
		/// </summary>
		private void AggiornaEsitoNegativoSlaveListaControllo(MessageList messageList)
		{
			DataDB db = DataDBFactory.DBCreate();
			StringBuilder sqlCommand = new StringBuilder();

			sqlCommand.AppendFormat("INSERT INTO {0} (IdErrore, Messaggio, TipoErrore) VALUES (1, @Text, @TipoErrore) ",
				mEsitoNegativo.Slave.TableName);

			foreach (MessageItem item in messageList)
			{
				DataParameters dataParameters = new DataParameters();
				dataParameters.Add(new DataParameter("@Text", DataType.String, item.Text));
				dataParameters.Add(new DataParameter("@TipoErrore", DataType.Int, item.Type));

				db.ExecuteCommand(sqlCommand.ToString(), dataParameters);
			}
		}

		/// <summary>
		/// Called after a failed save. It adds a master row keyed by the type value once per type,
		/// then one slave row per failed pair.
		/// </summary>
		private void AggiornaEsitoNegativoContabilizzate(DataDB db, AbstractCoppiaPrimeNoteRettifica coppiaPrimeNoteRettifica)
		{
			CurrentUserContext.Data(UserContext.Current);
			DataParameters dataParameters = new DataParameters();
			dataParameters.Add(new DataParameter("@tipoRateoRisconto", DataType.Int, coppiaPrimeNoteRettifica.mTipoRateoRisconto));
			dataParameters.Add(new DataParameter("@descrizioneTipoRateoRisconto", DataType.String, coppiaPrimeNoteRettifica.mDescrizioneTipoRateoRisconto));

			StringBuilder sqlCommand = new StringBuilder();
			sqlCommand.AppendFormat("IF NOT EXISTS (SELECT IdErrore FROM {0} WHERE IdErrore = @tipoRateoRisconto) ",
				mEsitoNegativo.Master.TableName);
			sqlCommand.AppendFormat("INSERT INTO {0} (IdErrore, Messaggio) VALUES (@tipoRateoRisconto, 'Righe di ' + @descrizioneTipoRateoRisconto + ' non contabilizzate') ",
							mEsitoNegativo.Master.TableName);
			db.ExecuteCommand(sqlCommand.ToString(), dataParameters);

            StringBuilder sqlCommandSlave = new StringBuilder();
			sqlCommandSlave.AppendFormat("INSERT INTO {0} (IdErrore, Messaggio) ",
				mEsitoNegativo.Slave.TableName);
            sqlCommandSlave.Append("VALUES (@tipoRateoRisconto, 'Errore nella contabilizzazione')");
			db.ExecuteCommand(sqlCommandSlave.ToString(), dataParameters);
		}
		#endregion Aggiorna Esito

		/// <summary>
		/// Runs the stored procedure into a temp table indexed on RR and counterpart accounts. It
		/// also creates an empty break table with the same columns for chunked postings. An empty
		/// result is reported as an error, but both tables are still returned and stored on Entity.
		/// </summary>
		private ResultEntity GeneraRigheRateiRiscontiSimulazione()
		{
			ResultEntity resultEntity = new ResultEntity();

			CancellaTabellaTemporaneaSimulazione();

			String indexColumns = "CodContoRR, CodContoContropartita";
			mRigheRateiRiscontiSimulazione = CreateTempTableSP<RigaRateoRiscontoContabilizzazione>("RigheRateiRiscontiSimulazione", GetSPName(), GetSPDataParameters(), indexColumns);

			//Preparo le rotture se ci sono quei famosi campi yeee
			StringBuilder sqlCommand = new StringBuilder();
			sqlCommand.AppendFormat("SELECT * INTO {0} FROM {1} WHERE 0 = 1 ", TempTablePlaceHolder, mRigheRateiRiscontiSimulazione.TableName);
			TempTable mRigheRottura = CreateTempTable<RigaRateoRiscontoContabilizzazione>("RigheRottura", sqlCommand.ToString());

			if (mRigheRateiRiscontiSimulazione.IsEmpty)
			{
				resultEntity.MessageList.Add(
					new MessageItem("Non esistono {0} da contabilizzare nell'esercizio {1}",
						-1,
						MessageType.Error,
						GetTipoElaborazione(),
						Entity.CodEsercizioChiusura.ToString()));
			}

			resultEntity.Data.Add(mRigheRateiRiscontiSimulazione);
			resultEntity.Data.Add(mRigheRottura);
			Entity.RigheRateiRiscontiSimulazione = mRigheRateiRiscontiSimulazione;
			Entity.RigheRottura = mRigheRottura;

			return resultEntity;
		}

		/// <summary>
		/// Dry run: rebuilds the result tables and checks accounts. Only when CheckConti found
		/// nothing are the pairs built with listaControllo set, which records messages without
		/// saving.
		/// </summary>
		private ResultEntity GeneraListaControllo(bool aggiornaEntita)
		{
			ResultEntity resultEntity = new ResultEntity();

			PreparaListaControllo();

			if (mEsitoNegativo.Master.IsEmpty)
			{
				long startTime = Logger.StartTime("Lettura tbl temp");
				IEnumerable<RigaRateoRiscontoContabilizzazione> righeSimulazione = GetRigheSimulazione();
				Logger.StopTime(startTime);

				Contabilizza(righeSimulazione, true);
				AggiornaEsitoListaControllo();
			}

			// On request, the positive table is rebuilt empty and both result tables are stored on
			// Entity.
			if (aggiornaEntita)
			{
				//la tabella di esito positivo viene bruciata se viene fatto modifica simulazione,
				//ricreo la tabella di esito positivo vuota cosi poi se si sta salvando non si impallano
				CreaTabellaTemporanea_EsitoPositivo();
				Entity.EsitoNegativo = mEsitoNegativo;
				Entity.EsitoPositivo = mEsitoPositivo;
			}
			RefreshEsito(resultEntity);

			return resultEntity;
		}

		private void PreparaListaControllo()
		{
			CancellaTabelleTemporaneeEsiti();
			CreaTabelleTemporanee();

			CheckConti();
		}

		private ResultEntity GeneraPrimeNote()
		{
			return GeneraPrimeNote(false);
		}

		/// <summary>
		/// Real posting: rebuilds the result tables, then checks and saves every pair and records
		/// the outcome.
		/// </summary>
		private ResultEntity GeneraPrimeNote(bool toLastState)
		{
			ResultEntity resultEntity = new ResultEntity();

			CancellaTabelleTemporaneeEsiti();
			CreaTabelleTemporanee();

			IEnumerable<RigaRateoRiscontoContabilizzazione> righeSimulazione = GetRigheSimulazione();
			Contabilizza(righeSimulazione, false);
			AggiornaEsitoListaControllo(toLastState);

			RefreshEsito(resultEntity);

			return resultEntity;
		}

		#region Contabilizza
		/// <summary>
		/// Intra-year runs delete earlier automatic adjustment notes before a real posting, never
		/// in the dry run. In the Separate intra-group mode, intra-group rows and the rest are
		/// posted in two passes, so no pair mixes them.
		/// </summary>
		private void Contabilizza(IEnumerable<RigaRateoRiscontoContabilizzazione> righeSimulazione, bool listaControllo)
		{
			// Prima elimino quelle esistenti in caso di infrannuali
			if(Entity.Infrannuali && ! listaControllo)
				EliminaRettifiche();

			if (SpezzaInfragruppo())
			{
				IEnumerable<RigaRateoRiscontoContabilizzazione> righeInfragruppo = righeSimulazione.Where(a => a.Infragruppo == true);
				EffettuaContabilizzazione( righeInfragruppo, listaControllo);

				IEnumerable<RigaRateoRiscontoContabilizzazione> righeNoInfragruppo = righeSimulazione.Where(a => a.Infragruppo == false);
				EffettuaContabilizzazione(righeNoInfragruppo, listaControllo);
			}
			else
				EffettuaContabilizzazione(righeSimulazione, listaControllo);
		}

		/// <summary>
		/// True only when the MultiAzienda module is licensed, intra-group notes are managed and
		/// the Separate mode is chosen.
		/// </summary>
		private bool SpezzaInfragruppo()
		{
			return LicenseHelper.IsEnabled(ModuliGestionali.MultiAzienda) &&
						Entity.GestisciPrimeNoteInfragruppo &&
						Entity.TipoRegistrazioniInfragruppo == TipoRegistrazioniInfragruppo.Separate;
		}

		/// <summary>
		/// Posts the four types in a fixed order. The break flag is reset before each, so chunking
		/// is decided per type; once set, it stays on for that type's remaining groups.
		/// </summary>
		private void EffettuaContabilizzazione(IEnumerable<RigaRateoRiscontoContabilizzazione> righeSimulazione, bool listaControllo)
		{
			long startTime = Logger.StartTime();

			AddFeedback("Contabilizzazione Ratei Attivi");
			mNecessariaRottura = false;
			Contabilizza(TipoRateoRisconto.RateiAttivi, righeSimulazione, listaControllo);
			AddFeedback("Contabilizzazione Ratei Passivi");
			mNecessariaRottura = false;
			Contabilizza(TipoRateoRisconto.RateiPassivi, righeSimulazione, listaControllo);
			AddFeedback("Contabilizzazione Risconti Attivi");
			mNecessariaRottura = false;
			Contabilizza(TipoRateoRisconto.RiscontiAttivi, righeSimulazione, listaControllo);
			AddFeedback("Contabilizzazione Risconti Passivi");
			mNecessariaRottura = false;
			Contabilizza(TipoRateoRisconto.RiscontiPassivi, righeSimulazione, listaControllo);

			Logger.StopTime(startTime);
		}

		#endregion

		private void RefreshEsito(ResultEntity result)
		{
			base.Refresh(mEsitoPositivo);
			base.Refresh(mEsitoNegativo);

			result.Data.Add(mEsitoPositivo);
			result.Data.Add(mEsitoNegativo);
		}

		/// <summary>
		/// Recuper le righe di simulazione con ratei e risconti da elaborare
		/// </summary>
		/// <returns></returns>
		private List<RigaRateoRiscontoContabilizzazione> GetRigheSimulazione()
		{
			// Reads all simulation rows with no ORDER BY, so row order is whatever the database
			// returns.
			string sqlCommand = String.Format("SELECT * FROM {0} ", Entity.RigheRateiRiscontiSimulazione.TableName);
			return DataDBFactory.DBCreate().ExecuteRead<List<RigaRateoRiscontoContabilizzazione>>(sqlCommand);
		}

		/// <summary>
		/// Prima fase di controllo sui conti
		/// </summary>
		private void CheckConti()
		{
			// Adds an error for each distinct counterpart account whose rows have no RR account,
			// using the subclass caption for deferral or accrual types. If any error exists, a
			// header row goes to the master. GeneraListaControllo skips the dry run when the
			// master is not empty.
			DataParameters parms = new DataParameters();
			parms.Add(new DataParameter("@RiscontoAttivoAnticipiCosti", DataType.Int, TipoRateoRisconto.RiscontiAttivi));
			parms.Add(new DataParameter("@RiscontoPassivoAnticipiRicavi", DataType.Int, TipoRateoRisconto.RiscontiPassivi));
			parms.Add(new DataParameter("@RateoAttivoPosticipiRicavi", DataType.Int, TipoRateoRisconto.RateiAttivi));
			parms.Add(new DataParameter("@RateoPassivoPosticipiCosti", DataType.Int, TipoRateoRisconto.RateiPassivi));
			parms.Add(new DataParameter("@Errore", DataType.Int, MessageType.Error));

			StringBuilder sqlCommand = new StringBuilder();

			sqlCommand.AppendFormat("INSERT INTO {0} (IdErrore, Messaggio, TipoErrore) ",
				mEsitoNegativo.Slave.TableName);
			sqlCommand.AppendFormat("SELECT DISTINCT 1, 'Codice Conto ' + TT.CodContoContropartita + ': Conto ' + (CASE WHEN TT.TipoRateoRisconto IN (@RiscontoAttivoAnticipiCosti,@RiscontoPassivoAnticipiRicavi) THEN '{0}' ELSE '{1}' END) + ' assente', @Errore ",
				GetRiscontiAnticipiCaption(), GetRateiPosticipiCaption());
			sqlCommand.AppendFormat("FROM {0} TT ", Entity.RigheRateiRiscontiSimulazione.TableName);
			sqlCommand.Append("WHERE IsNull(TT.CodContoRR, '') = '' OR TT.CodContoRR = ''  ");

			DataDBFactory.DBCreate().ExecuteCommand(sqlCommand.ToString(), parms);

			base.Refresh(mEsitoNegativo.Slave);

			if (!mEsitoNegativo.Slave.IsEmpty)
			{
				DataDBFactory.DBCreate().ExecuteCommand(
						String.Format("INSERT INTO {0} (IdErrore, Messaggio) VALUES(1, 'Si sono verificati i seguenti errori') ", mEsitoNegativo.Master.TableName)
					);
				base.Refresh(mEsitoNegativo.Master);
			}
		}

		/// <summary>
		/// Counts simulation rows whose NrGiorniRestanti is at or above 32767 and reports an error
		/// if there are any.
		/// </summary>
		private void CheckNrGiorniRestanti(MessageList messageList)
		{
			StringBuilder sqlCommand = new StringBuilder();
			DataTable dt = new DataTable();

			DataParameters dbParam = new DataParameters();
			dbParam.Add(new DataParameter("@MaxValue", DataType.Int, MAXVALUE_SMALLINT));

			sqlCommand.AppendFormat("SELECT COUNT(*) AS NrValoriMax FROM {0} WHERE NRGiorniRestanti >= @MaxValue", Entity.RigheRateiRiscontiSimulazione.TableName);

			DataDBFactory.DBCreate().ExecuteRead(dt, sqlCommand.ToString(), dbParam);

			if (dt.Rows.Count > 0)
			{
				if (dt.Rows[0].GetField<int>("NrValoriMax") > 0)
				{
					messageList.Add(new MessageItem("Attenzione. esistono dei Valori per il campo NrGiorniRestanti, che eccedono il valore massimo consentito", -1, MessageType.Error));
				}
			}
		}

		/// <summary>
		/// Finds automatic adjustment notes with the same competence date and closing causale. With
		/// intra-group management, SoloInfragruppo and NoInfragruppo keep only matching notes;
		/// other modes keep all of them. Any match gives a warning that the notes will be replaced.
		/// </summary>
		private void CheckPrimaNotaRettifica(MessageList messageList)
		{
			StringBuilder sqlCommand = new StringBuilder();
			DataTable dataTable = new DataTable();

			DataParameters dataParameters = new DataParameters();
			dataParameters.Add(new DataParameter("@DataCompetenza", DataType.Date, Entity.DataCompetenzaChiusura));
			dataParameters.Add(new DataParameter("@Causale", DataType.String, Entity.CausaleChiusura));

			sqlCommand.Append("SELECT IdPrimaNota FROM COGPrimeNoteTeste ");
			sqlCommand.Append("WHERE DataCompetenza = @DataCompetenza ");
			sqlCommand.Append("AND Automatica = 1 AND Rettifica = 1 AND CodCausale = @Causale ");

			if (LicenseHelper.IsEnabled(ModuliGestionali.MultiAzienda))
			{
				if (Entity.GestisciPrimeNoteInfragruppo)
				{
					switch (Entity.TipoRegistrazioniInfragruppo)
					{
						case TipoRegistrazioniInfragruppo.SoloInfragruppo:
							sqlCommand.Append("AND Infragruppo = 1 ");
							break;
						case TipoRegistrazioniInfragruppo.NoInfragruppo:
							sqlCommand.Append("AND Infragruppo = 0 ");
							break;
					}
				}
			}

			DataDBFactory.DBCreate().ExecuteRead(dataTable, sqlCommand.ToString(), dataParameters);

			if (dataTable.Rows.Count > 0)
			{
				messageList.Add(new MessageItem("Esitono già delle registrazioni di prima nota per questo periodo di elaborazione. Continuando verranno eliminate e ricreate.", -1, MessageType.Warning));
			}
		}

		/// <summary>
		/// Elimina tutte le prime note creatre nel caso di situazione infrannale
		/// </summary>
		private void EliminaRettifiche()
		{
			AddFeedback("Eliminazione Prime Note di Rettifica esistenti");

			// Same selection as CheckPrimaNotaRettifica. Each note is read, marked deleted and
			// saved in its own transaction. A failure rolls back that note and rethrows, while
			// notes already deleted stay deleted.
			DataDB db = DataDBFactory.DBCreate();
			StringBuilder sqlCommand = new StringBuilder();
			DataParameters dataParameters = new DataParameters();
			dataParameters.Add(new DataParameter("@DataCompetenza", DataType.Date, Entity.DataCompetenzaChiusura));
			dataParameters.Add(new DataParameter("@Causale", DataType.String, Entity.CausaleChiusura));

			sqlCommand.Clear();
			sqlCommand.Append("SELECT IdPrimaNota, TipoDocumentoPrimaNota ");
			sqlCommand.Append("FROM COGPrimeNoteTeste ");
			sqlCommand.Append("WHERE Automatica = 1 AND Rettifica = 1 AND DataCompetenza = @DataCompetenza AND COGPrimeNoteTeste.CodCausale = @Causale ");

			if (LicenseHelper.IsEnabled(ModuliGestionali.MultiAzienda))
			{
				if (Entity.GestisciPrimeNoteInfragruppo)
				{
					switch (Entity.TipoRegistrazioniInfragruppo)
					{
						case TipoRegistrazioniInfragruppo.SoloInfragruppo:
							sqlCommand.Append("AND Infragruppo = 1 ");
							break;
						case TipoRegistrazioniInfragruppo.NoInfragruppo:
							sqlCommand.Append("AND Infragruppo = 0 ");
							break;
					}
				}
			}

			DataTable dataTable = new DataTable();
			db.ExecuteRead(dataTable, sqlCommand.ToString(), dataParameters);

			foreach (DataRow dataRow in dataTable.Rows)
			{
				PrimaNotaEngine primaNotaEngine = CreateEngine<PrimaNotaEngine>("PrimeNoteContabiliRett");
				PrimaNotaEntity primaNota = primaNotaEngine.ExecuteRead<PrimaNotaEntity>(dataRow.GetField<int>("IdPrimaNota"), false);
				primaNota.WarningOff = true;
				primaNota.IgnoraWarningAnno = true;

				primaNota.EntityState = CardEntityState.Deleted;
				primaNotaEngine.ExecuteCheckEntity();
				try
				{
					db.Open();
					db.BeginTransaction();

					primaNotaEngine.ExecuteUpdate(db);

					db.CommitTransaction();
				}
				catch (Exception)
				{
					if (db.IsTranctionActive)
						db.RollbackTransaction();
					throw;
				}
				finally
				{
					db.Close();
				}
			}
		}

		#region Private Methods

		/// <summary>
		/// Splitta le righe da contabilizzare in gruppi di NrRigheDettagli righe
		/// </summary>
		/// <param name="righeDaContabilizzare"></param>
		/// <returns></returns>
		private IEnumerable<IEnumerable<T>> SplitRigheDaContabilizzare<T>(IEnumerable<T> righeDaContabilizzare)
		{
			// NrRigheDettagli 0 means a single chunk. With 250 rows and 100 per chunk the method
			// yields 100, 100 and 50 rows and sets the break flag. The iterator body runs on the
			// first MoveNext, so the flag is set before the first pair is built.
			int nrRigheDettaglio = Entity.NrRigheDettagli == 0 ? righeDaContabilizzare.Count() : Entity.NrRigheDettagli;
			//Aggiorno la rottura e calcolo la prima volta che lo schiavo viene eseguito
			if (!mNecessariaRottura && nrRigheDettaglio < righeDaContabilizzare.Count())
			{
				mNecessariaRottura = true;
			}

			int pos = 0;
			while (righeDaContabilizzare.Skip(pos).Any())
			{
				yield return righeDaContabilizzare.Skip(pos).Take(nrRigheDettaglio);
				pos += nrRigheDettaglio;
			}
		}

		private IEnumerable<IEnumerable<RigaRateoRiscontoContabilizzazione>> SplitRigheSimulazionePerDettagliCDC(IEnumerable<RigaRateoRiscontoContabilizzazione> righeSimulazione)
		{
			// Yields one lazily filtered group per distinct detail flag; the timer stops only when
			// enumeration finishes.
			var token = Logger.StartTime("SplitRigheSimulazionePerDettagliCDC");

			foreach (bool anaDettagliCdc in righeSimulazione.Select(r => r.DettagliCdc).Distinct())
			{
				yield return righeSimulazione.Where(r => r.DettagliCdc == anaDettagliCdc);
			}

			Logger.StopTime(token);
		}

		private IEnumerable<IEnumerable<RigaRateoRiscontoContabilizzazione>> SplitRigheSimulazionePerCausaleAnalitica(IEnumerable<RigaRateoRiscontoContabilizzazione> righeSimulazione)
		{
			// Yields one lazily filtered group per distinct analytic causale, so each pair carries
			// a single causale.
			var token = Logger.StartTime("SplitRigheSimulazionePerCausaleAnalitica");

			foreach (string causaleANACommessaCollegata in righeSimulazione.Select(r => r.CausaleANACommessaCollegata).Distinct())
			{
				yield return righeSimulazione.Where(r => r.CausaleANACommessaCollegata == causaleANACommessaCollegata);
			}
			Logger.StopTime(token);
		}

		private void Contabilizza(TipoRateoRisconto tipoRateoRisconto, IEnumerable<RigaRateoRiscontoContabilizzazione> righeSimulazione, bool listaControllo)
		{
			long startTime = Logger.StartTime("righeSimulazione.Where(r => r.TipoRateoRisconto == tipoRateoRisconto).ToList();");
			// ToList fixes the rows of this type, so the later count and splits don't run the
			// filter again.
			righeSimulazione = righeSimulazione.Where(r => r.TipoRateoRisconto == tipoRateoRisconto).ToList();
			Logger.StopTime(startTime);

			if (righeSimulazione.Count() == 0)
			{
				AddFeedback(String.Format("Non ci sono {0} da contabilizzare ", tipoRateoRisconto));
				return;
			}

			/*
			 * Splitto tutte le righe in base alla causale analitica e ai dettagli del cdc,
			 * cosi poi al loop seguente effettuo la contabilizzazione
			 */
			if (Entity.GeneraAnalitica)
			{
				// With analytic posting, rows are split by causale and then by detail flag.
				// Detailed mode then chunks each group and builds a pair per chunk; grouped mode
				// builds one pair per group.
				foreach (IEnumerable<RigaRateoRiscontoContabilizzazione> righeSimulazioneAna in SplitRigheSimulazionePerCausaleAnalitica(righeSimulazione))
				{
					foreach (IEnumerable<RigaRateoRiscontoContabilizzazione> righeSimulazioneAnaDatTime in SplitRigheSimulazionePerDettagliCDC(righeSimulazioneAna))
					{
						if (Entity.RegistrazioniDettagliate)
							ContabilizzaConDettaglio(tipoRateoRisconto, righeSimulazioneAnaDatTime, listaControllo);
						else
							ContabilizzaAccorpando(tipoRateoRisconto, righeSimulazioneAnaDatTime, listaControllo);
					}
				}
			}
			else
			{
				if (Entity.RegistrazioniDettagliate)
					ContabilizzaConDettaglio(tipoRateoRisconto, righeSimulazione, listaControllo);
				else
					ContabilizzaAccorpando(tipoRateoRisconto, righeSimulazione, listaControllo);
			}
		}

		private void ContabilizzaConDettaglio(TipoRateoRisconto tipoRateoRisconto, IEnumerable<RigaRateoRiscontoContabilizzazione> righeDaContabilizzare, bool listaControllo)
		{
			foreach (IEnumerable<RigaRateoRiscontoContabilizzazione> splittedRighe in this.SplitRigheDaContabilizzare<RigaRateoRiscontoContabilizzazione>(righeDaContabilizzare))
			{

				// The break table is emptied before each chunk so it holds only that chunk's rows.
				// The detailed pair inserts them when mNecessariaRottura is passed in as hoRotto.
				String sqlCommand = "Delete " + Entity.RigheRottura.TableName;
				DataDBFactory.DBCreate().ExecuteCommand(sqlCommand);


				// Each pair gets fresh data layers and two separate engines, one per note.
				MovimentiAnaliticiCDCDataLayer movimentiAnaliticiCDCDataLayer = CreateDataLayer<MovimentiAnaliticiCDCDataLayer>("MovimentiAnaliticiCDCDataLayer");
				MovimentiAnaliticiCDCDettagliDataLayer movimentiAnaliticiCDCDettagliDataLayer = CreateDataLayer<MovimentiAnaliticiCDCDettagliDataLayer>("MovimentiAnaliticiCDCDettagliDataLayer");
				MovimentiAnaliticiComDataLayer movimentiAnaliticiComDataLayer = CreateDataLayer<MovimentiAnaliticiComDataLayer>("MovimentiAnaliticiComDataLayer");

				//Crea la coppia di prime note di rettifica
				CoppiaPrimeNoteRettificaDettagliate coppiaPrimeNoteRettifica = new CoppiaPrimeNoteRettificaDettagliate(CreateEngine<PrimaNotaEngine>("PrimeNoteContabili"),
					CreateEngine<PrimaNotaEngine>("PrimeNoteContabili"),
					mItemName, AlbeTorCommon.GetCambio(base.AlbeTor), this.Entity, UserContext.Current, base.AlbeTor, tipoRateoRisconto, splittedRighe,
					movimentiAnaliticiCDCDataLayer, movimentiAnaliticiCDCDettagliDataLayer, movimentiAnaliticiComDataLayer, mNecessariaRottura);

				coppiaPrimeNoteRettifica.CreaCoppiaPrimeNote();
				Contabilizza(coppiaPrimeNoteRettifica, listaControllo);
			}
		}

		private void ContabilizzaAccorpando(TipoRateoRisconto tipoRateoRisconto, IEnumerable<RigaRateoRiscontoContabilizzazione> righeDaContabilizzare, bool listaControllo)
		{
			long startTime = Logger.StartTime("Creazione Coppia");

			MovimentiAnaliticiCDCDataLayer movimentiAnaliticiCDCDataLayer = CreateDataLayer<MovimentiAnaliticiCDCDataLayer>("MovimentiAnaliticiCDCDataLayer");
			MovimentiAnaliticiCDCDettagliDataLayer movimentiAnaliticiCDCDettagliDataLayer = CreateDataLayer<MovimentiAnaliticiCDCDettagliDataLayer>("MovimentiAnaliticiCDCDettagliDataLayer");
			MovimentiAnaliticiComDataLayer movimentiAnaliticiComDataLayer = CreateDataLayer<MovimentiAnaliticiComDataLayer>("MovimentiAnaliticiComDataLayer");

			// Builds one grouped pair covering all the given rows.
			CoppiaPrimeNoteRettificaAccorpate coppiaPrimeNoteRettifica = new CoppiaPrimeNoteRettificaAccorpate(CreateEngine<PrimaNotaEngine>("PrimeNoteContabili"),
					CreateEngine<PrimaNotaEngine>("PrimeNoteContabili"),
					mItemName, AlbeTorCommon.GetCambio(base.AlbeTor), this.Entity, UserContext.Current, base.AlbeTor, tipoRateoRisconto, righeDaContabilizzare,
					movimentiAnaliticiCDCDataLayer, movimentiAnaliticiCDCDettagliDataLayer, movimentiAnaliticiComDataLayer);

			coppiaPrimeNoteRettifica.CreaCoppiaPrimeNote();

			Logger.StopTime(startTime);

			startTime = Logger.StartTime("Contabilizza");
			Contabilizza(coppiaPrimeNoteRettifica, listaControllo);
			Logger.StopTime(startTime);
		}

		private void Contabilizza(AbstractCoppiaPrimeNoteRettifica coppiaPrimeNoteRettifica, bool listaControllo)
		{
			// Checks intra-group lines, totals and messages. In the dry run all messages are
			// recorded and nothing is saved. Otherwise errors, or warnings when they are blocking,
			// are recorded and the pair is skipped; a clean pair is saved.
			VerificaInfragruppo(coppiaPrimeNoteRettifica);

			coppiaPrimeNoteRettifica.CalcolaTotali();
			MessageList messageList = new MessageList();
			messageList.Add(coppiaPrimeNoteRettifica.ExecuteCheckEntity());

			if (listaControllo)
			{
				AggiornaEsitoNegativoSlaveListaControllo(messageList);
				return;
			}


			if (messageList.HasErrors || (messageList.HasWarnings && Entity.WarningBloccanti))
			{
				AggiornaEsitoNegativoSlaveListaControllo(messageList);
			}
			else
			{
				SalvaPrimeNote(coppiaPrimeNoteRettifica);
			}
		}

		private void VerificaInfragruppo(AbstractCoppiaPrimeNoteRettifica coppiaPrimeNoteRettifica)
		{
			// With MultiAzienda licensed and intra-group notes managed, both notes check for
			// intra-group lines.
			if (LicenseHelper.IsEnabled(ModuliGestionali.MultiAzienda))
			{
				if (Entity.GestisciPrimeNoteInfragruppo)
				{
					coppiaPrimeNoteRettifica.mEntityChiusura.VerificaPresenzaRigheInfragruppo();

					if (coppiaPrimeNoteRettifica.mEntityApertura != null)
						coppiaPrimeNoteRettifica.mEntityApertura.VerificaPresenzaRigheInfragruppo();
				}
			}
		}

		private void SalvaPrimeNote(AbstractCoppiaPrimeNoteRettifica coppiaPrimeNoteRettifica)
		{
			// Saves the notes, the contabilizzati records (skipped for intra-year runs) and the
			// positive result in one transaction. On failure it rolls back, records a negative
			// result on the same still-open connection and returns, so later pairs still run.
			DataDB db = DataDBFactory.DBCreate();
			try
			{
				db.Open();
				db.BeginTransaction();
				if (Entity.Infrannuali)
				{
					coppiaPrimeNoteRettifica.ExecuteUpdate(db);
					AggiornaEsitoContabilizzate(db, coppiaPrimeNoteRettifica);
				}
				else
				{
					coppiaPrimeNoteRettifica.ExecuteUpdate(db);
					UpdateCOGRateiRiscontiContabilizzati(db, coppiaPrimeNoteRettifica);
					AggiornaEsitoContabilizzate(db, coppiaPrimeNoteRettifica);
				}
				db.CommitTransaction();
			}
			catch (Exception)
			{
				db.RollbackTransaction();
				AggiornaEsitoNegativoContabilizzate(db, coppiaPrimeNoteRettifica);
				return;
			}
			finally
			{
				db.Close();
			}
		}
		#endregion
	}
}
