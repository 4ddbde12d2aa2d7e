/*
 * Runs a wizard that splits one exercise's extraordinary maintenance expenses into a deductible
 * and a nondeductible quota, then builds, validates and can save an asset record and a movement
 * record for the nondeductible part. From "Filtri" it sums the year's expenses, derives a plafond
 * from asset costs and time-weighted acquisitions and disposals, and caps the deductible quota at
 * a percentage of it. Later steps recreate two temp tables, check the amounts, fill the asset and
 * movement entities through their own engines and a data layer, and write outcome rows. Fields
 * carry the temp tables, the asset code and the two sub-engines between these calls.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.Common;
using System.Data;
using System.Data.SqlClient;
using System.Text;
using System.Linq;

namespace Pellarex.Cespiti
{
    /// <summary>
    /// Wizard engine whose state names ("Filtri", "Simulazione", "ListaControllo") pick which
    /// calculation or write step each transition runs.
    /// </summary>
    public class SpeseManStraordEngine : WizardEngineBase
	{
		/// <summary>
		/// Temp table of outcome rows that passed, one row per created asset or movement.
		/// </summary>
		private TempTable mDatiCreati = null;
		/// <summary>
		/// Master/detail temp table of failures; detail rows link to master rows by CodCespite.
		/// </summary>
		private TempTable1N mEsitoNegativo = null;
		/// <summary>
		/// Asset code built from the exercise in EseguiOperazioni and read by the lookups and the
		/// two Crea methods.
		/// </summary>
		private string mcodCespite = null;
		/// <summary>
		/// Sub-engines and entities for the asset and its movement, recreated on every
		/// EseguiOperazioni run.
		/// </summary>
		private CespitiInAmmortamentoEngine mCespiteInAmmEngine = null;
		private CespitiInAmmortamentoEntity mCespiteInAmmEntity = null;
		private MovimentiCespitiEngine mMovimentoCespiteEngine = null;
		private MovimentiCespitiEntity mMovimentoCespiteEntity = null;

		protected SpeseManStraordEngine(string itemName) : base(itemName) { }
		protected SpeseManStraordEntity Entity
		{
			get { return (SpeseManStraordEntity)mEntity; }
		}
		/// <summary>
		/// Loads the base entity, then sets defaults from the company asset parameters and the
		/// current exercise; blocking warnings start switched on.
		/// </summary>
		protected override AbstractWizardEntity Read()
		{
			mEntity  =base.Read();
			
			this.Entity.LimitePercSpeseManutenzioneStraordinaria = AlbeTorCommon.GetParametriAziendaCespiti(this.AlbeTor).LimitePercSpeseManutenzioneStraordinaria;
			this.Entity.WarningBloccanti = true;
			this.Entity.Esercizio = AlbeTorCommon.GetEsercizio(this.AlbeTor).CodiceEsercizio;
			this.Entity.ClasseCespite = AlbeTorCommon.GetParametriAziendaCespiti(this.AlbeTor).ClasseDefaultCespiti;

			return mEntity;
		}
		protected override void CheckEntity(MessageList messageList, WizardOperation operation)
		{
		}
		protected override ResultEntity ToFirstState()
		{
			return new ResultEntity();
		}
		/// <summary>
		/// Every branch here calls EseguiOperazioni with false, so a validated asset and movement
		/// are saved. From "Filtri" the figures are computed only if SpeseEsercizio is still 0.
		/// </summary>
		protected override ResultEntity ToLastState()
		{
			ResultEntity result = new ResultEntity();
			switch (this.Entity.CurrentState)
			{
				case "Filtri":
					Refresh(result);
					if (this.Entity.SpeseEsercizio == 0)
						RecuperaDatiPerSimulazione(result);
					EseguiOperazioni(result, false);
					Finalizza(result);
					break;
				case "Simulazione":
					EseguiOperazioni(result, false);
					Finalizza(result);
					break;
				case "ListaControllo":
					EseguiOperazioni(result, false);
					Finalizza(result);
					break;
				default:
					break;
			}
			return result;
		}
		/// <summary>
		/// "Filtri" only computes and returns the figures; "Simulazione" runs in control mode (no
		/// save); "ListaControllo" runs with saving enabled.
		/// </summary>
		protected override ResultEntity ToNextState()
		{
			ResultEntity result = new ResultEntity();
			switch (mEntity.CurrentState)
			{
				case "Filtri":
					Refresh(result); 
					RecuperaDatiPerSimulazione(result);
					break;
				case "Simulazione":
					EseguiOperazioni(result, true);
					Finalizza(result);
					break;
				case "ListaControllo":
					EseguiOperazioni(result, false);
					Finalizza(result);
					break;
			}
			return result;
		}
		protected override ResultEntity ToPreviousState()
		{
			return new ResultEntity();
		}

		/// <summary>
		/// Relies on EseguiOperazioni having created both temp tables. Storing them on the entity
		/// lets the next run's CancellaTblTemporanee drop them.
		/// </summary>
		private void Finalizza(ResultEntity result)
		{
			result.Data.Add(mDatiCreati);
			result.Data.Add(mEsitoNegativo);
			Entity.RigheDatiCreati = mDatiCreati;
			Entity.EsitoNegativo = mEsitoNegativo;
		}
		/// <summary>
		/// Writes a master and a detail row for each zero amount and returns true only if the
		/// failure master table is still empty. Example: expenses 3000 under a 4000 maximum give a
		/// nondeductible quota of 0, so nothing is created.
		/// </summary>
		private bool ControllaSimulazione()
		{
			if (this.Entity.SpeseEsercizio == 0)
			{
				AggiornaEsitoMaster(new TextItem("Spese", -1).ToString(), 0, new TextItem("Errore nell'importo", -1).ToString(), false);
				AggiornaEsitoSlave(new TextItem("Spese", -1).ToString(), new TextItem("Importo spese uguale a 0", -1).ToString(), (MessageType.Warning));
			}
			if (this.Entity.QuotaIndeducibile == 0)
			{
				AggiornaEsitoMaster(new TextItem("QuotaIndeducibile", -1).ToString(), 0, new TextItem("Errore nell'importo", -1).ToString(), false);
				AggiornaEsitoSlave(new TextItem("QuotaIndeducibile", -1).ToString(), new TextItem("Importo quota indeducibile uguale a 0", -1).ToString(), (MessageType.Warning));
			}

			Refresh(this.mEsitoNegativo);
			return this.mEsitoNegativo.Master.IsEmpty;
		}
		/// <summary>
		/// True when at least one asset row matches the code through LIKE.
		/// </summary>
		private bool VerificaPresenzaCespite()
		{
			DataDB database = DataDBFactory.DBCreate();
			var count=database.ExecuteScalar<int>("SELECT Count(CodCespite) FROM CSPCespitiInAmmortamento WHERE CodCespite Like @codCespite",
												   new DataParameter("@codCespite", DataType.String, mcodCespite));
			return count != 0;
		}
		/// <summary>
		/// Takes the first movement row for the code with causal 'SPND'; a NULL id reads as 0. With
		/// no rows the ref value stays as passed, so callers pass 0.
		/// </summary>
		private bool VerificaPresenzaMovimentoCespite(ref int idMovCespite)
		{
			DataDB database = DataDBFactory.DBCreate();
			DataTable dt = new DataTable();
			database.ExecuteRead(dt, "SELECT IsNull(IdMovCespite,0) as IdMovCespite FROM CSPCespitiMovRighe WHERE CodCespite Like @codCespite AND CodCausale = 'SPND'",
												   	 new DataParameter("@codCespite", DataType.String, mcodCespite));
			if(dt.Rows.Count != 0)
				idMovCespite = dt.Rows[0].GetField<int>("IdMovCespite");

			return idMovCespite != 0;
		}
		/// <summary>
		/// The order matters: old temp tables are dropped and new ones created before any outcome
		/// row is written, and the amount check runs before any entity is built.
		/// </summary>
		private void EseguiOperazioni(ResultEntity result, bool listaControllo)
		{
			CancellaTblTemporanee();
			CreaTblTemporanee();
			
			// On failure only the error rows are written, and Finalizza still publishes the
			// freshly created tables.
			if (!ControllaSimulazione())
				return;
			
			//Set della variabile
			mcodCespite = "SPND." + this.Entity.Esercizio.ToString().PadLeft(5,'0');
			
			// The code is "SPND." plus the exercise padded to five digits, e.g. 2023 becomes
			// "SPND.02023"; both Crea methods and the presence lookups use it.
			CreaCespite(listaControllo);
			CreaMovimentoCespite(listaControllo);
			
			// Control mode always shows warnings; otherwise they are suppressed when
			// WarningBloccanti is false.
			if(listaControllo)
			{
				this.mCespiteInAmmEntity.WarningOff = false;
				this.mMovimentoCespiteEntity.WarningOff = false;
			}
			else
			{
				this.mCespiteInAmmEntity.WarningOff = !this.Entity.WarningBloccanti;
				this.mMovimentoCespiteEntity.WarningOff = !this.Entity.WarningBloccanti;
			}

			var messCespite = mCespiteInAmmEngine.ExecuteCheckEntity();

			// True when the asset validated or its check returned no errors; an unvalidated asset
			// without errors still gets an error master row with its messages.
			if (this.mCespiteInAmmEntity.IsValidated || (!this.mCespiteInAmmEntity.IsValidated && !messCespite.HasErrors))
			{
				if(this.mCespiteInAmmEntity.IsValidated)
				{
					AggiornaEsitoMaster(this.mcodCespite, 0, new TextItem("La Manutenzione Straordinaria del Cespite non presenta errori.", -1).ToString(), true);
				}
				else
				{
					AggiornaEsitoMaster(this.mcodCespite, 0, new TextItem("Errore nel cespite da creare", -1).ToString(), false);
					for (int i = 0; i < messCespite.Count; i++)
						AggiornaEsitoSlave(this.mcodCespite, messCespite[i].Text,messCespite[i].Type);
				}
						


				// The movement is checked only after the asset passes this gate.
				var messMovCespite = mMovimentoCespiteEngine.ExecuteCheckEntity();
				if (this.mMovimentoCespiteEntity.IsValidated)
				{
					if(!listaControllo)
					{
						// Saving happens only outside control mode and only when the asset itself
						// is validated.
						if (this.mCespiteInAmmEntity.IsValidated)
						{
							DataDB database = DataDBFactory.DBCreate();
							database.Open();
							try
							{
								// Both updates share one transaction, so the asset and its
								// movement are written together or not at all; on any exception
								// the transaction is rolled back and the exception rethrown.
								database.BeginTransaction();
								mCespiteInAmmEngine.ExecuteUpdate(database);
								mMovimentoCespiteEngine.ExecuteUpdate(database);
								database.CommitTransaction();
							}
							catch
							{
								if (database.IsTranctionActive)
									database.RollbackTransaction();
								throw;
							}
							finally
							{
								database.Close();
							}
						}
				
					}
					// Success row for the movement carries an empty code and the movement id.
					AggiornaEsitoMaster(string.Empty, this.mMovimentoCespiteEntity.IdMovCespite, new TextItem("Movimento Cespite non presenta errori.", -1).ToString(), true);
				}
				else
				{
					// The movement id is used as the code text so its detail rows match this
					// master row.
					AggiornaEsitoMaster(this.mMovimentoCespiteEntity.IdMovCespite.ToString(), this.mMovimentoCespiteEntity.IdMovCespite, new TextItem("Errore nel movimento cespite da creare", -1).ToString(), false);
					for (int i = 0; i < messMovCespite.Count; i++)
						AggiornaEsitoSlave(this.mMovimentoCespiteEntity.IdMovCespite.ToString(), messMovCespite[i].Text, messMovCespite[i].Type);
				}
			}
			else
			{
				AggiornaEsitoMaster(this.mcodCespite, 0, new TextItem("Errore nel cespite da creare", -1).ToString(), false);
				for (int i = 0; i < messCespite.Count; i++)
					AggiornaEsitoSlave(this.mcodCespite,messCespite[i].Text, messCespite[i].Type);
			}
			Refresh(this.mDatiCreati);
			Refresh(this.mEsitoNegativo);
		}
		/// <summary>
		/// Regenerates the existing 'SPND' movement for the code if there is one, otherwise reads a
		/// new entity. The data layer then fills it with the exercise, code, nondeductible quota
		/// and asset class.
		/// </summary>
		private void CreaMovimentoCespite(bool listaControllo)
		{
			
			 this.mMovimentoCespiteEngine = CreateEngine<MovimentiCespitiEngine>("MovimentiCespiti");
			
			int idMovCespite = 0;
			if (VerificaPresenzaMovimentoCespite(ref idMovCespite))
			{
				mMovimentoCespiteEntity = mMovimentoCespiteEngine.ExecuteReadRegenerate<MovimentiCespitiEntity>(idMovCespite);
			}
			else
			{
				this.mMovimentoCespiteEntity = mMovimentoCespiteEngine.ExecuteRead<MovimentiCespitiEntity>();
			} 
			CespitiDataLayer cespitiDataLayer = CreateDataLayer<CespitiDataLayer>("CespitiDataLayer");
			cespitiDataLayer.CreaMovimentoCespiteManutenzioneStraordinaria(this.mMovimentoCespiteEntity, (int)this.Entity.Esercizio,this.mcodCespite, this.Entity.QuotaIndeducibile, this.Entity.ClasseCespite);

		}
		/// <summary>
		/// Same pattern for the asset: regenerate by code or read a new entity. The data layer
		/// returns the entity that replaces the field.
		/// </summary>
		private void CreaCespite(bool listaControllo)
		{
			this.mCespiteInAmmEngine = CreateEngine<CespitiInAmmortamentoEngine>("CespitiInAmm");

			if (VerificaPresenzaCespite())
			{
				mCespiteInAmmEntity = mCespiteInAmmEngine.ExecuteReadRegenerate<CespitiInAmmortamentoEntity>(mcodCespite);
			}
			else
			{
				this.mCespiteInAmmEntity = this.mCespiteInAmmEngine.ExecuteRead<CespitiInAmmortamentoEntity>();
			} 
			CespitiDataLayer cespitiDataLayer = CreateDataLayer<CespitiDataLayer>("CespitiDataLayer");
			this.mCespiteInAmmEntity = cespitiDataLayer.CreaCespiteInAmmortamentoManutenzioneStraordinaria(this.mCespiteInAmmEntity, this.Entity.Esercizio, this.mcodCespite);
		}
		/// <summary>
		/// Inserts one row into the success table when esito is true, else into the failure master.
		/// The table name is formatted into the SQL because it cannot be a parameter; the values
		/// stay parameterized.
		/// </summary>
		private void AggiornaEsitoMaster(string cespite,int idMovCespite, string descrizione, bool esito)
		{
			DataDB database = DataDBFactory.DBCreate();
			DataParameters parameters = new DataParameters();
			parameters.Add(new DataParameter("@CodCespite", DataType.String, cespite));
			parameters.Add(new DataParameter("@Messaggio", DataType.String, descrizione));
			parameters.Add(new DataParameter("@IdMovCespite", DataType.Int, idMovCespite));
			StringBuilder sb = new StringBuilder();
			sb.Clear();
			sb.AppendFormat("INSERT INTO {0} (CodCespite, Descrizione, IdMovCespite) ", GetTableName(esito));
			sb.Append("VALUES (@CodCespite, @Messaggio, @IdMovCespite) ");
			database.ExecuteCommand(sb.ToString(), parameters);
		}
		private object GetTableName(bool esito)
		{
			return esito ? this.mDatiCreati.TableName : this.mEsitoNegativo.Master.TableName;
		}
		/// <summary>
		/// Detail rows always go to the failure detail table, tied to their master by CodCespite.
		/// </summary>
		private void AggiornaEsitoSlave(string cespite, string errore, MessageType tipoMsg)
		{
			DataDB database = DataDBFactory.DBCreate();
			DataParameters parameters = new DataParameters();
			parameters.Add(new DataParameter("@CodCespite", DataType.String, cespite));
			parameters.Add(new DataParameter("@Messaggio", DataType.String, errore));
			parameters.Add(new DataParameter("@TipoErrore", DataType.Int, tipoMsg));
			StringBuilder sb = new StringBuilder();
			sb.Clear();
			sb.AppendFormat("INSERT INTO {0} (CodCespite, Descrizione, TipoErrore) ", mEsitoNegativo.Slave.TableName);
			sb.Append("VALUES (@CodCespite, @Messaggio, @TipoErrore) ");
			database.ExecuteCommand(sb.ToString(), parameters);
		}
		/// <summary>
		/// SELECT INTO with WHERE 0 = 1 copies the column layout without copying rows. The same
		/// master statement shapes both the success table and the failure master.
		/// </summary>
		private void CreaTblTemporanee()
		{
			StringBuilder sb = new StringBuilder();
			sb.Append("SELECT CodCespite,  REPLICATE(200, '') AS Descrizione, IdDocAcq as IdMovCespite ");
			sb.AppendFormat("INTO {0} ", TempTablePlaceHolder);
			sb.Append("FROM CSPCespitiInAmmortamento ");
			sb.Append("WHERE 0 = 1 ");
			StringBuilder sbSl = new StringBuilder();
			sbSl.Append("SELECT CodCespite,  REPLICATE(200, '') AS Descrizione, CAST(0 As INT) As TipoErrore ");
			sbSl.AppendFormat("INTO {0} ", TempTablePlaceHolder);
			sbSl.Append("FROM CSPCespitiInAmmortamento ");
			sbSl.Append("WHERE 0 = 1 ");
			PropertyRelation relation = new PropertyRelation("CodCespite", "CodCespite", DataType.String);
			mDatiCreati = CreateTempTable<EsitoMaster>("RigheDatiCreati", sb.ToString());
			mEsitoNegativo = CreateTempTable1N<EsitoMaster, EsitoSlave>("EsitoNegativo", sb.ToString(), sbSl.ToString(), relation);
		}
		/// <summary>
		/// Drops the tables kept from the previous run; both are null before the first run.
		/// </summary>
		private void CancellaTblTemporanee()
		{
			if (Entity.RigheDatiCreati != null)
				DropTempTable(Entity.RigheDatiCreati);
			if (Entity.EsitoNegativo != null)
			{
				DropTempTable(Entity.EsitoNegativo.Master);
				DropTempTable(Entity.EsitoNegativo.Slave);
			}
		}
		/// <summary>
		/// Example: with a maximum of 4000, expenses of 5000 give deductible 4000 and nondeductible
		/// 1000, while expenses of 3000 give 3000 and 0. All five figures are also returned to the
		/// caller.
		/// </summary>
		private void RecuperaDatiPerSimulazione(ResultEntity result)
		{
			this.Entity.SpeseEsercizio = RecuperaSpese();
			this.Entity.Plafond = RecuperaPlafond();
			Cambio cambio = AlbeTorCommon.GetCambio(this.AlbeTor);
			this.Entity.ImportoMassimoDeducibile = cambio.ValutaBase.CalcolaPercentuale(this.Entity.Plafond, this.Entity.LimitePercSpeseManutenzioneStraordinaria);
			if (this.Entity.SpeseEsercizio > this.Entity.ImportoMassimoDeducibile)
			{
				this.Entity.QuotaDeducibile = this.Entity.ImportoMassimoDeducibile;
				this.Entity.QuotaIndeducibile = this.Entity.SpeseEsercizio - this.Entity.ImportoMassimoDeducibile;
			}
			else
			{
				this.Entity.QuotaDeducibile = this.Entity.SpeseEsercizio;
				this.Entity.QuotaIndeducibile = 0;
			}
			result.Data.Add("SpeseEsercizio", this.Entity.SpeseEsercizio);
			result.Data.Add("Plafond", this.Entity.Plafond);
			result.Data.Add("ImportoMassimoDeducibile", this.Entity.ImportoMassimoDeducibile);
			result.Data.Add("QuotaDeducibile", this.Entity.QuotaDeducibile);
			result.Data.Add("QuotaIndeducibile", this.Entity.QuotaIndeducibile);
		}
		/// <summary>
		/// Plafond = gross tangible assets + acquisition quota − disposal quota, floored at 0.
		/// Example: 100000 + 20000 − 5000 = 115000.
		/// </summary>
		private decimal RecuperaPlafond()
		{
			decimal immMateraliLordo = 0;
			immMateraliLordo = RecuperaImmobilizzazioniMateriali();
			decimal totQuotaAcq = 0;
			decimal totQuotaVend = 0;
			RecuperaQuoteAcqVend(ref totQuotaAcq, ref totQuotaVend);
			decimal plafondDaCalcolare = (immMateraliLordo + totQuotaAcq) -totQuotaVend;
			if(plafondDaCalcolare >= 0)
				return plafondDaCalcolare;
			return 0;
		}
		/// <summary>
		/// Each movement in the exercise is weighted by the days from its registration to the
		/// exercise end over 365. Causal flags pick acquisitions or disposals. Example: 36500
		/// registered 100 days before the end counts 10000. The ref totals stay unchanged when no
		/// row is returned.
		/// </summary>
		private void RecuperaQuoteAcqVend(ref decimal acquisti, ref decimal vendite)
		{
			StringBuilder sb = new StringBuilder();
			sb.Append("SELECT SUM(CASE CSPCespitiCausali.QtaAcquisizione WHEN 1 THEN Valore * DATEDIFF(dd,DataReg,@DataFine)/365 ELSE 0 END) as TotQuotaAcq, ");
			sb.Append("SUM(CASE CSPCespitiCausali.OpeValoreDismesso  WHEN 1 THEN Valore * DATEDIFF(dd,DataReg,@DataFine)/365 ELSE 0 END) as TotQuotaVend ");
			sb.Append("FROM (CSPCespitiMovRighe ");
			sb.Append("INNER JOIN CSPCespitiMovTesta ON (CSPCespitiMovRighe.IdMovCespite = CSPCespitiMovTesta.IdMovCespite)) ");
			sb.Append("INNER JOIN CSPCespitiInAmmortamento ON (CSPCespitiMovRighe.CodCespite = CSPCespitiInAmmortamento.CodCespite) ");
			sb.Append("INNER JOIN CSPCespitiCausali ON CSPCespitiMovRighe.CodCausale = CSPCespitiCausali.CodCausale ");
			sb.Append("WHERE (DataReg BETWEEN @DataInizio AND @DataFine AND (CSPCespitiCausali.QtaAcquisizione = 1 OR  CSPCespitiCausali.OpeValoreDismesso = 1) ");
			sb.Append("AND ManutenzioneOrdinaria = 0) ");
			DataParameters parameters = new DataParameters();
			Esercizio esercizio = AlbeTorCommon.GetEsercizio(this.AlbeTor, this.Entity.Esercizio);
			parameters.Add(new DataParameter("@DataInizio", DataType.Date, esercizio.DataInizio));
			parameters.Add(new DataParameter("@DataFine", DataType.Date, esercizio.DataFine));
			DataTable dt = new DataTable();
			DataDBFactory.DBCreate().ExecuteRead(dt, sb.ToString(), parameters);
			if (dt.Rows.Count != 0)
			{
				acquisti = dt.Rows[0].GetField<decimal>("TotQuotaAcq");
				vendite = dt.Rows[0].GetField<decimal>("TotQuotaVend");
			}
		}
		/// <summary>
		/// Sums historical cost of tangible assets (TipoCespite 1) from quote rows of earlier
		/// exercises, excluding ordinary maintenance.
		/// </summary>
		private decimal RecuperaImmobilizzazioniMateriali()
		{
			StringBuilder sb = new StringBuilder();
			sb.Append("SELECT SUM(IsNull(CostoStorico,0)) As TotImmobilizzazioni ");
			sb.Append("FROM (CSPCespitiQuote ");
			sb.Append("INNER JOIN CSPCespitiInAmmortamento ON (CSPCespitiQuote.CodCespite = CSPCespitiInAmmortamento.CodCespite)) ");
			sb.Append("INNER JOIN CSPCategorieCespiti ON (CSPCespitiInAmmortamento.CodCategoria = CSPCategorieCespiti.CodCategoria) ");
			sb.Append("WHERE (Esercizio < @esercizio AND TipoCespite = 1 AND ManutenzioneOrdinaria = 0) ");
			DataParameter parameter = new DataParameter("@Esercizio", DataType.Int, this.Entity.Esercizio);
			DataTable dt = new DataTable();
			DataDBFactory.DBCreate().ExecuteRead(dt, sb.ToString(), parameter);
			if (dt.Rows.Count != 0)
				return dt.Rows[0].GetField<decimal>("TotImmobilizzazioni");
			return 0;
		}
		/// <summary>
		/// Only adds a warning when the exercise has no expenses; it does not stop the wizard.
		/// </summary>
		private void Refresh(ResultEntity result)
		{
			if (this.RecuperaSpese() == 0)
				result.MessageList.Add(new MessageItem("Non ci sono spese di manutenzione straordinaria per l'esercizio indicato", -1, MessageType.Warning));
		}
		/// <summary>
		/// SUM without GROUP BY returns one row, so the first row is read directly.
		/// </summary>
		private decimal RecuperaSpese()
		{
			StringBuilder sb = new StringBuilder();
			sb.Append("SELECT SUM(IsNull(ManutenzioneStraordinaria,0)) as TotSpeseEser ");
			sb.Append("FROM CSPCespitiQuote "); 
			sb.Append("WHERE Esercizio = @Esercizio");
			DataParameter parameter = new DataParameter("@Esercizio", DataType.Int, this.Entity.Esercizio);
			DataTable dt = new DataTable();
			DataDBFactory.DBCreate().ExecuteRead(dt, sb.ToString(), parameter);
			return dt.Rows[0].GetField<decimal>("TotSpeseEser");
		}
		
	}
}
