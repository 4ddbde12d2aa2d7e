/*
 * Drives a step-by-step wizard that picks distinte from COGDistinte, checks their company, bank
 * and beneficiary data, and records whether each one can get a transfer file; the simulation and
 * the file writing are left to subclasses through virtual hooks. The steps run Filtri, Selezione,
 * Simulazione and ListaControllo. The filter step fills the DaGenerareFile temp table, the
 * simulation hook fills a table whose name GetSimulazioneTableName supplies, and the control step
 * reads that table and sorts each distinta into the EsitoPositivo or EsitoNegativo temp tables.
 * The last step calls GeneraFile. All shared state lives on the GenerazioneFileBonificiEntity,
 * whose TipoDistintaContabilizzare selects either the BON/BONXML branch or the SepaB2B/ViaBanca
 * branch in every query and check.
 */
namespace Pellarex.Distinte
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Linq;
    using System.Text;

    using Pellarex.Common;
    using Pellarex.EstroAF;
    using Pellarex.EstroAF.Engines;
    using Pellarex.EstroAF.Factories;
    using Pellarex.Enum;

    public class GenerazioneFileBonificiEngine : WizardEngineBase
	{
		private string mNomeSupporto = string.Empty;

		/// <summary>
		/// The constructor is protected, so only a derived engine can create one; it passes the
		/// item name unchanged to WizardEngineBase.
		/// </summary>
		protected GenerazioneFileBonificiEngine(string itemName)
			: base(itemName)
		{
		}

		/// <summary>
		/// Typed view of the base mEntity. The "as" cast yields null if the wizard was built with
		/// another entity type, and every step below would then fail on its first member access.
		/// </summary>
		protected GenerazioneFileBonificiEntity Entity
		{
			get
			{
				return this.mEntity as GenerazioneFileBonificiEntity;
			}
		}

		/// <summary>
		/// Extends the base load with the company parameters the control checks read later
		/// (RagioneSocialeAzienda, CodiceFiscaleAzienda, split payment settings and so on). It also
		/// sets FileDaGenerare to true, which makes GetSqlDistinteDaGenerare add "FileGenerato =
		/// 0", so by default a distinta already marked by AggiornaInfoGenerazioneFile is not
		/// offered again.
		/// </summary>
		protected override AbstractWizardEntity Read()
		{
			base.Read();
			ParametriAzienda parametriAzienda = AlbeTorCommon.GetParametriAzienda(this.AlbeTor);
			this.Entity.SetParametriAzienda(parametriAzienda);
			ParametriAziendaContabili parAzContabili = AlbeTorCommon.GetParametriAziendaContabili(this.AlbeTor);
			this.Entity.SetParametriAziebndaContabili(parAzContabili);
			this.Entity.FileDaGenerare = true;
			return this.Entity;
		}

		/// <summary>
		/// Validation runs only while the wizard is in the Selezione state and only for Delete or
		/// Edit operations. It adds a warning when no row of DaGenerareFile is selected; any other
		/// state or operation adds nothing.
		/// </summary>
		protected override void CheckEntity(MessageList messageList, WizardOperation operation)
		{
			if (this.Entity.CurrentState == "Selezione")
			{
				if (operation == WizardOperation.Delete || operation == WizardOperation.Edit)
				{
					this.EseguiControlloSelezioni(messageList);
				}
			}
		}

		/// <summary>
		/// Moving back to the first state does no work here and returns an empty result.
		/// </summary>
		protected override ResultEntity ToFirstState()
		{
			return new ResultEntity();
		}

		/// <summary>
		/// Hook for ToLastState. With this base value of true, ToLastState always reruns the
		/// simulation and the control list, whatever the current state; a subclass can return false
		/// to reuse a simulation it already holds.
		/// </summary>
		protected virtual bool IsTempTableSimulazioneNull()
		{
			return true;
		}

		/// <summary>
		/// Runs every remaining step in one call and ends either in GeneraFile or in a result that
		/// carries the negative outcome table.
		/// </summary>
		protected override ResultEntity ToLastState()
		{
			ResultEntity result = new ResultEntity();
			// From Filtri the selection step is skipped, so after loading DaGenerareFile every row
			// is marked selected and every matching distinta is processed.
			if (Entity.CurrentState == "Filtri")
			{
				DataParameters parameters = this.mEntity.GetDataParameters(this.mEntity.CurrentState);
				this.EseguiRefresh(result, parameters);
				this.SelezionaTutto();
			}

			// The condition reduces to "state is Selezione, or the hook returns true". With the
			// base hook it is always true, so simulation and control run in every state, including
			// Filtri after the refresh above.
			if ((Entity.CurrentState == "Selezione" && this.IsTempTableSimulazioneNull() == false) || this.IsTempTableSimulazioneNull())
			{
				// Parameters are always taken for Selezione, because that step's parameters drive
				// the simulation, even when the current state is Filtri.
				DataParameters parameters = this.mEntity.GetDataParameters("Selezione");
				this.EseguiSimulazione(result, parameters, true);
				// These empty tables make sure Entity holds both outcome tables before
				// EffettuaListaControllo. That call is made with lastState true, so it replaces
				// both properties with its own freshly filled tables.
				this.Entity.EsitoPositivo = this.CreaTabellaEsitoPositivo();
				this.Entity.EsitoNegativo = this.CreaTabellaEsitoNegativo();
				this.EffettuaListaControllo(result, true);
			}

			// Covers the Simulazione state when the block above was skipped. If both run, this
			// second pass builds new tables and overwrites the entity's outcome tables again.
			if (Entity.CurrentState == "Simulazione")
			{
				this.EffettuaListaControllo(result, true);
			}

			// Any master row in the negative table blocks generation. This includes rows written
			// only for info messages or non-blocking warnings, not just hard errors.
			if (this.Entity.EsitoNegativo.Master.IsEmpty)
			{
				this.GeneraFile(result);
			}
			else
			{
				result.Data.Add(this.Entity.EsitoNegativo);
			}

			return result;
		}

		/// <summary>
		/// Advances by one step: the current state picks the single action to run, and its output
		/// goes into result.Data for the next page. An unlisted state returns an empty result.
		/// </summary>
		protected override ResultEntity ToNextState()
		{
			ResultEntity result = new ResultEntity();
			// Parameters are read for the state being left, so the filter values reach
			// EseguiRefresh and the selection values reach EseguiSimulazione.
			DataParameters parameters = this.mEntity.GetDataParameters(this.mEntity.CurrentState);
			switch (this.Entity.CurrentState)
			{
				case "Filtri":
					this.EseguiRefresh(result, parameters);
					break;

				case "Selezione":
					this.EseguiSimulazione(result, parameters, false);
					break;

				case "Simulazione":
					// lastState false means the two outcome tables are returned in result.Data
					// instead of being stored on the entity.
					this.EffettuaListaControllo(result, false);
					break;

				case "ListaControllo":
					this.GeneraFile(result);
					break;
			}

			return result;
		}

		/// <summary>
		/// Going back does no work here and returns an empty result.
		/// </summary>
		protected override ResultEntity ToPreviousState()
		{
			ResultEntity result = new ResultEntity();

			return result;
		}

		/// <summary>
		/// Marks every row of the DaGenerareFile temp table as selected (IsSelected = 1) with one
		/// UPDATE and no WHERE clause. DaGenerareFile must already exist, so this is called only
		/// after EseguiRefresh.
		/// </summary>
		private void SelezionaTutto()
		{
			DataDB dataDB = DataDBFactory.DBCreate();
			StringBuilder sql = new StringBuilder();
			sql.AppendFormat("UPDATE {0} ", this.Entity.DaGenerareFile.TableName);
			sql.AppendFormat("SET IsSelected = {0} ", (short)1);
			dataDB.ExecuteCommand(sql.ToString());
		}

		/// <summary>
		/// Rebuilds DaGenerareFile from the filters. It puts the table into result.Data and on the
		/// entity. An empty table adds a warning but is still stored, so the next step receives an
		/// empty selection, not null.
		/// </summary>
		protected ResultEntity EseguiRefresh(ResultEntity result, DataParameters parameters)
		{
			TempTable dati = this.LeggiDatiDistinte(parameters);

			if (dati.IsEmpty)
			{
				result.MessageList.Add(new MessageItem("Non ci sono documenti che corrispondono ai filtri di selezione impostati", -1, MessageType.Warning));
			}

			result.Data.Add(dati);
			this.Entity.DaGenerareFile = dati;

			return result;
		}

		/// <summary>
		/// Hook that a subclass fills in to build the simulation table. aggiornaEntita is true when
		/// it is called from ToLastState. The base version does nothing.
		/// </summary>
		protected virtual void EseguiSimulazione(ResultEntity result, DataParameters parameters, bool aggiornaEntita)
		{
		}

		/// <summary>
		/// EffettuaListaControllo concatenates this name into its FROM clause, so a subclass that
		/// reaches the control step must return a real table name.
		/// </summary>
		protected virtual string GetSimulazioneTableName()
		{
			return null;
		}

		/// <summary>
		/// Slave table joined on IdDistinta only in the BONXML branch of EffettuaListaControllo,
		/// where it adds the commission, payment-method, purpose and bank-reason columns.
		/// </summary>
		protected virtual string GetSimulazioneSlaveTableName()
		{
			return null;
		}

		/// <summary>
		/// Builds the control list: it reads one RigaTemporaneoDistinte per simulated distinta,
		/// runs company, bank and detail checks, and writes each distinta into the positive or
		/// negative outcome table. With lastState true the tables are stored on Entity; otherwise
		/// they are added to result.Data.
		/// </summary>
		private void EffettuaListaControllo(ResultEntity result, bool lastState)
		{
			DataDB dataDB = DataDBFactory.DBCreate();
			string query;

			// BONXML needs the extra slave columns, so it uses a LEFT JOIN, which still keeps
			// distinte that have no slave row. Every other type reads the master table alone.
			if (this.Entity.TipoDistintaContabilizzare == TipoFileGenerazioneAmmistrazione.BONXML)
			{
				query = "SELECT M.*, S.TipologiaCommissioni, S.CodMetodoPagamento, S.CodFinalita, S.CausaleBancaria FROM " + this.GetSimulazioneTableName() + " AS M " +
					    "LEFT JOIN " + this.GetSimulazioneSlaveTableName() + " AS S ON S.IdDistinta = M.IdDistinta ";
			}
			else
			{
				query = "SELECT * FROM " + this.GetSimulazioneTableName() + " ";
			}

			List<RigaTemporaneoDistinte> temporaneoDistinte = dataDB.ExecuteRead<List<RigaTemporaneoDistinte>>(query);
			TempTable esitoPositivo = this.CreaTabellaEsitoPositivo();
			TempTable1N esitoNegativo = this.CreaTabellaEsitoNegativo();

			MessageList messageList = new MessageList();
			// Company-level checks come first. Any message here stops all per-distinta checks,
			// because a missing company field would affect every file.
			this.ControllaParametriAzienda(messageList);

			if (messageList.IsEmpty == false)
			{
				// The company failure is recorded as one negative row with IdDistinta 0, an empty
				// number and the current application date, so it is not tied to any single
				// distinta.
				this.AddFileNonCreato(messageList, esitoNegativo, 0, string.Empty, UserContext.Current.DataApplicazione);
				
				this.Refresh(esitoPositivo);
				this.Refresh(esitoNegativo);
				
				if (lastState)
				{
					Entity.EsitoPositivo = esitoPositivo;
					Entity.EsitoNegativo = esitoNegativo;
				}
				else
				{
					result.Data.Add(esitoPositivo);
					result.Data.Add(esitoNegativo);
				}

				return;
			}

			// Each distinta gets a new MessageList, so messages never carry over from one distinta
			// to the next.
			foreach (RigaTemporaneoDistinte riga in temporaneoDistinte)
			{
				messageList = new MessageList();
				this.ControllaBancaDitta(riga.IdBancaDitta, messageList);
				this.ControllaDistintaSpecializzazioni(riga, messageList);
				List<RigaTemporaneoBonifici> listaBonifici;
				switch (this.Entity.TipoDistintaContabilizzare)
				{
					case TipoFileGenerazioneAmmistrazione.SepaB2B:
					case TipoFileGenerazioneAmmistrazione.ViaBanca:
						// Effetti detail rows are checked only when warnings are blocking or the
						// wizard is in Simulazione. Otherwise SepaB2B and ViaBanca distinte are
						// judged only on the Banca Ditta and specialization checks. The temp table
						// is dropped as soon as its rows are read.
						if (this.Entity.WarningBloccanti || this.Entity.CurrentState == "Simulazione")
						{
							var temporaneoEffetti = TemporaneoEffetti(riga.IdDistinta);
							List<RigaTemporaneoEffetti> listaEffetti = dataDB.ExecuteRead<List<RigaTemporaneoEffetti>>(string.Format("SELECT * FROM {0}", temporaneoEffetti.TableName));
							this.DropTempTable(temporaneoEffetti);

							foreach (var rigaEffetti in listaEffetti)
							{
								this.ControllaTemporaneo(rigaEffetti, messageList);
								ControllaDettagliSpecializzazioni(riga, rigaEffetti, messageList);
							}
						}

						break;

					case TipoFileGenerazioneAmmistrazione.BONXML:
					case TipoFileGenerazioneAmmistrazione.BON:
						// Bonifici are grouped per beneficiary and bank by GetListaBonifici; the
						// currency check runs over the whole list, then every grouped row is
						// checked on its own.
						listaBonifici = this.GetListaBonifici(riga.IdDistinta);
						this.ControllaDivisaRighe(listaBonifici, messageList);

						foreach (var rigaBonifici in listaBonifici)
						{
							this.ControllaTemporaneoBonifici(rigaBonifici, messageList);
						}

						break;
				}

				// Outcome per distinta: an error, or a warning while WarningBloccanti is set, puts
				// it only in the negative table. Otherwise it goes to the positive table with the
				// "Lista di Controllo" label as PercorsoFile. Non-blocking warnings alone leave no
				// negative row; info messages also add one.
				if (!messageList.HasErrors)
				{
					if (!messageList.HasWarnings || (messageList.HasWarnings && !Entity.WarningBloccanti))
					{
						this.AddFileCreato(riga.DataDistinta, riga.IdDistinta, riga.NumeroDistinta, new TextItem("Lista di Controllo", -1).ToString(), esitoPositivo);

						if (messageList.HasInfos)
						{
							this.AddFileNonCreato(messageList, esitoNegativo, riga.IdDistinta, riga.NumeroDistinta, riga.DataDistinta);
						}
					}
					else
					{
						this.AddFileNonCreato(messageList, esitoNegativo, riga.IdDistinta, riga.NumeroDistinta, riga.DataDistinta);
					}
				}
				else
				{
					this.AddFileNonCreato(messageList, esitoNegativo, riga.IdDistinta, riga.NumeroDistinta, riga.DataDistinta);
				}
			}

			// Refresh is called on both tables before they are handed out, on this path as on the
			// early-return path above.
			this.Refresh(esitoPositivo);
			this.Refresh(esitoNegativo);
			
			if (lastState)
			{
				Entity.EsitoPositivo = esitoPositivo;
				Entity.EsitoNegativo = esitoNegativo;
			}
			else
			{
				result.Data.Add(esitoPositivo);
				result.Data.Add(esitoNegativo);
			}				
		}

		/// <summary>
		/// Per-detail hook called for every effetti row in the SepaB2B and ViaBanca branch; a
		/// subclass adds its own messages here. The base version adds nothing.
		/// </summary>
		protected virtual void ControllaDettagliSpecializzazioni(RigaTemporaneoDistinte rigaDistinte, RigaTemporaneoEffetti rigaDettagli, MessageList msgList)
		{

		}

		/// <summary>
		/// Per-distinta hook called for every simulated distinta, whatever its type, before the
		/// type-specific checks run.
		/// </summary>
		protected virtual void ControllaDistintaSpecializzazioni(RigaTemporaneoDistinte rigaDistinte, MessageList msgList)
		{

		}

		/// <summary>
		/// Counts the distinct CodDivisa values among the bonifici. Example: rows with EUR, EUR,
		/// USD make two groups, so a warning is added; an empty list or a single currency adds
		/// nothing.
		/// </summary>
		private void ControllaDivisaRighe(List<RigaTemporaneoBonifici> listaBonifici, MessageList msg) 
		{
			if (listaBonifici.GroupBy(a => new { a.CodDivisa }).Select(b => new RigaTemporaneoDistinte { CodDivisa = b.First().CodDivisa }).ToList().Count() > 1) 
			{					
				var messageItem = new MessageItem("Tutte le righe della distinta devono avere la stessa divisa.", -1, MessageType.Warning);
				msg.Add(messageItem);
			}
		}


		/// <summary>
		/// Writes the actual file in a subclass. It is reached from ToNextState in ListaControllo,
		/// or from ToLastState when the negative table has no master rows.
		/// </summary>
		protected virtual void GeneraFile(ResultEntity result)
		{
		}

		/// <summary>
		/// Creates two linked empty temp tables: a master with one row per failed distinta, and a
		/// slave with one row per message. "WHERE 0=1" copies only the column shape from
		/// COGDistinte. The PropertyRelation ties slave rows to master rows by IdDistinta.
		/// </summary>
		protected TempTable1N CreaTabellaEsitoNegativo()
		{
			StringBuilder masterSql = new StringBuilder();
			masterSql.Clear();
			masterSql.Append("SELECT IdDistinta, DataDistinta, NumeroDistinta,  REPLICATE(100, '') AS Errore ");
			masterSql.Append("INTO " + this.TempTablePlaceHolder + " ");
			masterSql.Append("FROM COGDistinte ");
			masterSql.Append("WHERE 0=1");

			string slaveSql = "SELECT CAST(0 As Int) As IdDistinta, REPLICATE(100, '') AS MessaggioErrore, CAST(0 AS SMALLINT) AS TipoErrore INTO " + this.TempTablePlaceHolder + " WHERE 0 = 1 ";

			TempTable1N temp = this.CreateTempTable1N<RigaEsitoNegativo, RigaErrore>("EsitoNegativo", masterSql.ToString(), slaveSql, new PropertyRelation("IdDistinta", "IdDistinta", DataType.Int));
			return temp;
		}

		/// <summary>
		/// Creates an empty table shaped like the COGDistinte key columns plus a PercorsoFile text
		/// column. AddFileCreato appends one row per accepted distinta.
		/// </summary>
		protected TempTable CreaTabellaEsitoPositivo()
		{
			StringBuilder sql = new StringBuilder();
			sql.Append("SELECT IdDistinta, DataDistinta, NumeroDistinta,  REPLICATE(255, '') AS PercorsoFile ");
			sql.Append("INTO " + this.TempTablePlaceHolder + " ");
			sql.Append("FROM COGDistinte ");
			sql.Append("WHERE 0=1");

			return this.CreateTempTable<RigaEsitoPositivo>("EsitoPositivo", sql.ToString());
		}

		/// <summary>
		/// Builds DaGenerareFile from the filter parameters. It adds the values that
		/// GetSqlDistinteDaGenerare references and that depend on the distinta type or on entity
		/// fields.
		/// </summary>
		private TempTable LeggiDatiDistinte(DataParameters parameters)
		{
			// A previous DaGenerareFile is dropped first, so pressing refresh again replaces the
			// temp table rather than leaving the old one behind.
			if (this.Entity.DaGenerareFile != null)
			{
				this.DropTempTable(this.Entity.DaGenerareFile);
			}

			// BON/BONXML select bonifici documents and exclude one StatoDistinta value.
			// SepaB2B/ViaBanca select RibaAttiva documents and pass the Chiusa value that the
			// query's TipoPresentazione test uses.
			switch (this.Entity.TipoDistintaContabilizzare)
			{
				case TipoFileGenerazioneAmmistrazione.BONXML:
				case TipoFileGenerazioneAmmistrazione.BON:
					parameters.Add(new DataParameter("@TipoDocumento", DataType.Int, TipologiaDocumento.Bonifici));
					parameters.Add(new DataParameter("@StatoDistinta", DataType.Int, TipoStatoDistinteIncassiPagamenti.StampataEAccreditata));
					break;

				case TipoFileGenerazioneAmmistrazione.SepaB2B:
				case TipoFileGenerazioneAmmistrazione.ViaBanca:
					parameters.Add(new DataParameter("@TipoDocumento", DataType.Int, TipologiaDocumento.RibaAttiva));
					parameters.Add(new DataParameter("@DistintaChiusa", DataType.Int, TipologieDistinte.Chiusa));
					break;
			}

			// CodBetween returns a list read as [from, to] and is used to build the NumeroDistinta
			// range. When an entry is empty, the query's LEN test switches that side of the range
			// off.
			List<string> numeroDistinteValue = this.CreateDataLayer<UtilityGestionaleDataLayer>("UtilityGestionaleDataLayer").CodBetween(this.Entity.DalNumeroDistinta, this.Entity.AlNumeroDistinta, this.Entity.GetStringLenFromAttribute("AlNumeroDistinta"), true, "COGDistinte", "NumeroDistinta");
			parameters.Add(new DataParameter("@DalNumeroDistinta", DataType.String, numeroDistinteValue[0]));
			parameters.Add(new DataParameter("@AlNumeroDistinta", DataType.String, numeroDistinteValue[1]));
			parameters.Add(new DataParameter("@AlloSconto", DataType.Int, TipoAccreditoEffetti.Sconto));
			parameters.Add(new DataParameter("@TipoIncasso", DataType.Int, this.Entity.TipoIncasso));

			return this.CreateTempTable<RigaTemporaneoDistinte>("DaGenerareFile",this.GetSqlDistinteDaGenerare(false), parameters);
		}

		private void EseguiControlloSelezioni(MessageList messageList)
		{
			this.CheckRigheSelezionate(messageList);
		}

		/// <summary>
		/// Reads the rows of DaGenerareFile whose IsSelected is not 0. No such row, including when
		/// the table is empty, adds a warning. The same list passed in is returned.
		/// </summary>
		private MessageList CheckRigheSelezionate(MessageList messageList)
		{
			DataDB dataDB = DataDBFactory.DBCreate();
			DataTable dt = new DataTable();

			string query = string.Format("SELECT IsSelected FROM {0} WHERE IsSelected <> {1}", this.Entity.DaGenerareFile.TableName, (short)0);

			dataDB.ExecuteRead(dt, query);
			if (dt.Rows.Count == 0)
			{
				messageList.Add(new MessageItem("Non ci sono righe selezionate. Occorre selezionare almeno una riga.", -1, MessageType.Warning));
			}

			return messageList;
		}

		/// <summary>
		/// Sets Filegenerato = 1 on the distinta. While FileDaGenerare is true, the next
		/// LeggiDatiDistinte no longer returns it.
		/// </summary>
		protected void AggiornaInfoGenerazioneFile(int idDistinta)
		{
			DataDB dataDB = DataDBFactory.DBCreate();
			DataParameters parameters = new DataParameters();
			parameters.Add(new DataParameter("@IdDistinta", DataType.Int, idDistinta));
			string query = "UPDATE COGDistinte SET Filegenerato = 1 WHERE IdDistinta = @IdDistinta ";
			dataDB.ExecuteCommand(query, parameters);
		}
	
		/// <summary>
		/// Appends one accepted distinta to the given positive table, using parameters for every
		/// value; only the table name is concatenated into the INSERT.
		/// </summary>
		protected void AddFileCreato(DateTime dataDistinta, int idDistinta, string numeroDistinta, string nomeFile, TempTable esitoPositivo)
		{
			DataDB dataDB = DataDBFactory.DBCreate();
			DataParameters parameters = new DataParameters();
			parameters.Add(new DataParameter("@IdDistinta", DataType.Int, idDistinta));
			parameters.Add(new DataParameter("@DataDistinta", DataType.Date, dataDistinta));
			parameters.Add(new DataParameter("@NumeroDistinta", DataType.String, numeroDistinta));
			parameters.Add(new DataParameter("@PercorsoFile", DataType.String, nomeFile));

			string query = "INSERT INTO " + esitoPositivo.TableName + " (IdDistinta, DataDistinta, NumeroDistinta, PercorsoFile) VALUES (@IdDistinta, @DataDistinta, @NumeroDistinta, @PercorsoFile)";
			dataDB.ExecuteCommand(query, parameters);
		}

		/// <summary>
		/// Writes one master row to the negative table and one slave row per message, all with the
		/// same IdDistinta so the 1:N relation links them. Messages are stored whatever their type,
		/// each with its own TipoErrore.
		/// </summary>
		protected void AddFileNonCreato(MessageList msg, TempTable1N esitoNegativo, int idDistinta, string nrDistinta, DateTime dataDistinta)
		{
			DataDB dataDB = DataDBFactory.DBCreate();
			DataParameters parameters = new DataParameters();
			parameters.Add(new DataParameter("@IdDistinta", DataType.Int, idDistinta));
			parameters.Add(new DataParameter("@NumeroDistinta", DataType.String, nrDistinta));
			parameters.Add(new DataParameter("@DataDistinta", DataType.Date, dataDistinta));

			// The master text depends only on errors and the WarningBloccanti flag. Without errors
			// and with non-blocking warnings, it tells the user the file will still be generated;
			// in every other case it reports a generation error.
			if (!msg.HasErrors && !this.Entity.WarningBloccanti)
			{
				parameters.Add(new DataParameter("@Errore", DataType.String, "Sono presenti dei Warning. Poiché non sono stati impostati i Warning Bloccanti, il file verrà generato."));
			}
			else
			{
				parameters.Add(new DataParameter("@Errore", DataType.String, "Errore nella Generazione del File"));
			}

			StringBuilder masterQuery = new StringBuilder();
			masterQuery.Append("INSERT INTO " + esitoNegativo.Master.TableName + " ");
			masterQuery.Append("(IdDistinta, NumeroDistinta, DataDistinta, Errore) ");
			masterQuery.Append("VALUES (@IdDistinta, @NumeroDistinta, @DataDistinta, @Errore)");
			dataDB.ExecuteCommand(masterQuery.ToString(), parameters);

			foreach (MessageItem item in msg)
			{
				parameters = new DataParameters();
				parameters.Add(new DataParameter("@IdDistinta", DataType.Int, idDistinta));
				parameters.Add(new DataParameter("@Errore", DataType.String, item.Text));
				parameters.Add(new DataParameter("@TipoErrore", DataType.Int, item.Type));

				masterQuery = new StringBuilder();
				masterQuery.Append("INSERT INTO " + esitoNegativo.Slave.TableName + " ");
				masterQuery.Append("(IdDistinta, MessaggioErrore, TipoErrore) ");
				masterQuery.Append("VALUES (@IdDistinta, @Errore, @TipoErrore)");
				dataDB.ExecuteCommand(masterQuery.ToString(), parameters);
			}
		}

		/// <summary>
		/// Checks one effetti row for the SepaB2B and ViaBanca types and adds warnings only; it
		/// never adds errors, so the result depends on WarningBloccanti.
		/// </summary>
		private void ControllaTemporaneo(RigaTemporaneoEffetti riga, MessageList messages)
		{
			if (riga.IdBanca == 0)
			{
				messages.Add(new MessageItem("Banca Cliente {0} non presente", -1, MessageType.Warning, new string[] { riga.RagioneSociale }));
			}

			if (string.IsNullOrWhiteSpace(riga.PartitaIva) && string.IsNullOrWhiteSpace(riga.CodiceFiscale))
			{
				messages.Add(new MessageItem("Mancano sia il Codice fiscale che la Partita iva del cliente {0}", -1, MessageType.Warning, new string[] { riga.RagioneSociale }));
			}

			// The RID authorization is required only for SepaB2B with blocking warnings, and only
			// when the customer bank is Italian by either the IBAN country code or the first two
			// IBAN characters.
			if (this.Entity.TipoDistintaContabilizzare == TipoFileGenerazioneAmmistrazione.SepaB2B && this.Entity.WarningBloccanti)
			{
				if (!string.IsNullOrWhiteSpace(riga.CodicePaeseIBAN) && riga.CodicePaeseIBAN.ToUpper() == "IT" || !string.IsNullOrWhiteSpace(riga.Iban) && riga.Iban.Substring(0, 2) == "IT")
				{
					if (!riga.AutorizzaRID)
					{
						messages.Add(new MessageItem("Manca l'Autorizzazione RID per il cliente {0} ", -1, MessageType.Warning, new string[] { riga.RagioneSociale }));
					}
				}
			}

			// An Italian IBAN country code asks for the domestic codes: ABI and CAB for every
			// type, plus account number, IBAN parts and CIN for SepaB2B. Any other country needs
			// only the full IBAN, and ViaBanca skips even that.
			if (!string.IsNullOrWhiteSpace(riga.CodicePaeseIBAN) && riga.CodicePaeseIBAN.ToUpper() == "IT")
			{
				if (string.IsNullOrWhiteSpace(riga.Abi))
				{
					messages.Add(new MessageItem("Manca Codice ABI della Banca del cliente {0} ", -1, MessageType.Warning, new string[] { riga.RagioneSociale }));
				}

				if (string.IsNullOrWhiteSpace(riga.Cab))
				{
					messages.Add(new MessageItem("Manca Codice CAB della Banca del cliente {0} ", -1, MessageType.Warning, new string[] { riga.RagioneSociale }));
				}

				if (this.Entity.TipoDistintaContabilizzare == TipoFileGenerazioneAmmistrazione.SepaB2B)
				{
					if (string.IsNullOrWhiteSpace(riga.NumeroCC))
					{
						messages.Add(new MessageItem("Manca il Numero di C/C della Banca del cliente {0}", -1, MessageType.Warning, new string[] { riga.RagioneSociale }));
					}

					if (string.IsNullOrWhiteSpace(riga.CodicePaeseIBAN))
					{
						messages.Add(new MessageItem("Manca Codice Paese IBAN della Banca del cliente {0} ", -1, MessageType.Warning, new string[] { riga.RagioneSociale }));
					}

					if (string.IsNullOrWhiteSpace(riga.CheckDigitIBAN))
					{
						messages.Add(new MessageItem("Manca Check Digit IBAN della Banca del cliente {0} ", -1, MessageType.Warning, new string[] { riga.RagioneSociale }));
					}

					if (string.IsNullOrWhiteSpace(riga.CodiceCIN))
					{
						messages.Add(new MessageItem("Manca il Codice CIN della Banca del cliente {0}", -1, MessageType.Warning, new string[] { riga.RagioneSociale }));
					}
				}
			}
			else
			{
				if (this.Entity.TipoDistintaContabilizzare != TipoFileGenerazioneAmmistrazione.ViaBanca && string.IsNullOrWhiteSpace(riga.Iban))
				{
					messages.Add(new MessageItem("Manca l'Iban della Banca del cliente {0}", -1, MessageType.Warning, new string[] { riga.RagioneSociale }));
				}
			}
		}

		/// <summary>
		/// Hook that returns the effetti temp table for one distinta. EffettuaListaControllo reads
		/// its TableName and then drops it, so a subclass must return a real table.
		/// </summary>
		protected virtual TempTable TemporaneoEffetti(int idDistinta)
		{
			return null;
		}

		/// <summary>
		/// Checks the company's own data: a company name for every type, plus fiscal code or VAT
		/// number for BON only. Either one of the two is enough.
		/// </summary>
		private void ControllaParametriAzienda(MessageList messages)
		{
			if (string.IsNullOrWhiteSpace(this.Entity.RagioneSocialeAzienda))
			{
				messages.Add(new MessageItem("Manca la ragione sociale dell'azienda", -1, MessageType.Warning));
			}

			if (this.Entity.TipoDistintaContabilizzare == TipoFileGenerazioneAmmistrazione.BON)
			{
				if (string.IsNullOrWhiteSpace(this.Entity.CodiceFiscaleAzienda) && string.IsNullOrWhiteSpace(this.Entity.PartitaIvaAzienda))
				{
					messages.Add(new MessageItem("Mancano sia il Codice fiscale che la Partita iva dell'azienda", -1, MessageType.Warning));
				}
			}
		}

		/// <summary>
		/// Checks the company bank used by the distinta. An invalid lookup gives one warning with
		/// the numeric id and skips the field checks, because there is no description or code to
		/// test.
		/// </summary>
		private void ControllaBancaDitta(int idBanca, MessageList messages)
		{
			BancaDitta banca = AlbeTorCommon.GetBancheDitta(this.AlbeTor, idBanca);
			if (!banca.IsValid)
			{
				messages.Add(new MessageItem("Nessuna Banca Ditta {0}", -1, MessageType.Warning, new string[] { idBanca.ToString() }));
			}
			else
			{
				if (string.IsNullOrWhiteSpace(banca.CodiceABI))
				{
					messages.Add(new MessageItem("Manca il Codice ABI della Banca Ditta {0}", -1, MessageType.Warning, new string[] { banca.Descrizione }));
				}

				if (string.IsNullOrWhiteSpace(banca.CodiceCAB))
				{
					messages.Add(new MessageItem("Manca il Codice CAB della Banca Ditta {0}", -1, MessageType.Warning, new string[] { banca.Descrizione }));
				}

				// The SIA code is not asked for when the transfer is foreign (BonificoEstero).
				if (string.IsNullOrWhiteSpace(banca.CodiceSIA) && !this.Entity.BonificoEstero)
				{
					messages.Add(new MessageItem("Manca il Codice SIA della Banca Ditta {0}", -1, MessageType.Warning, new string[] { banca.Descrizione }));
				}

				// Account number, CIN and IBAN parts are required for BON and BONXML. CUC is
				// required for BONXML and SepaB2B, and the creditor identifier for SepaB2B alone.
				if (this.Entity.TipoDistintaContabilizzare == TipoFileGenerazioneAmmistrazione.BON || this.Entity.TipoDistintaContabilizzare == TipoFileGenerazioneAmmistrazione.BONXML)
				{
					if (string.IsNullOrWhiteSpace(banca.NumeroConto))
					{
						messages.Add(new MessageItem("Manca il Numero conto della Banca Ditta {0}", -1, MessageType.Warning, new string[] { banca.Descrizione }));
					}

					if (string.IsNullOrWhiteSpace(banca.CodiceCIN))
					{
						messages.Add(new MessageItem("Manca il Codice CIN della Banca Ditta {0}", -1, MessageType.Warning, new string[] { banca.Descrizione }));
					}

					if (string.IsNullOrWhiteSpace(banca.CheckDigitIBAN))
					{
						messages.Add(new MessageItem("Manca il Check Digit IBAN della Banca Ditta {0}", -1, MessageType.Warning, new string[] { banca.Descrizione }));
					}

					if (string.IsNullOrWhiteSpace(banca.CodicePaeseIBAN))
					{
						messages.Add(new MessageItem("Manca il Codice Paese IBAN della Banca Ditta {0}", -1, MessageType.Warning, new string[] { banca.Descrizione }));
					}
				}

				if (this.Entity.TipoDistintaContabilizzare == TipoFileGenerazioneAmmistrazione.BONXML || this.Entity.TipoDistintaContabilizzare == TipoFileGenerazioneAmmistrazione.SepaB2B)
				{
					if (string.IsNullOrWhiteSpace(banca.CodiceCUC))
					{
						messages.Add(new MessageItem("Manca il codice CUC della Banca Ditta {0}", -1, MessageType.Warning, new string[] { banca.Descrizione }));
					}

					if (this.Entity.TipoDistintaContabilizzare == TipoFileGenerazioneAmmistrazione.SepaB2B)
					{
						if (string.IsNullOrEmpty(banca.IdentificativoCreditore))
						{
							messages.Add(new MessageItem("Manca l'Identificativo Creditore della banca Ditta {0} ", -1, MessageType.Warning, new string[] { banca.Descrizione }));
						}
					}
				}
			}
		}

		/// <summary>
		/// Builds the SELECT ... INTO that fills DaGenerareFile. With soloStruttura true it returns
		/// the same columns with "WHERE 0 = 1", so the result is an empty table of the right shape.
		/// </summary>
		private string GetSqlDistinteDaGenerare(bool soloStruttura)
		{
			StringBuilder xSql = new StringBuilder();
			xSql.Append("SELECT D.IdDistinta, NumeroDistinta, D.IdBancaDitta, BD.Descrizione as DescrBancaDitta, DistintaAccorpata, ");
			xSql.Append("D.CodDivisa, DataDistinta, D.ArrotondamentoVB, CodClasse, D.DataValutaAzienda, D.DataValutaBeneficiario, ");
			switch (this.Entity.TipoDistintaContabilizzare)
			{
				case TipoFileGenerazioneAmmistrazione.BONXML:
				case TipoFileGenerazioneAmmistrazione.BON:

					// With the RelazioniBancarie module licensed, the totals are summed from the
					// COGDistinteDettaglio rows joined below. Without it, the stored Totale and
					// TotaleVB columns are read directly.
					if (LicenseHelper.IsEnabled(ModuliGestionali.RelazioniBancarie))
					{
						xSql.Append("Totale = SUM(DD.SaldoNetto), TotaleVB = SUM(DD.SaldoNettoVB) ");
					}
					else
					{
						xSql.Append("Totale, TotaleVB ");
					}

					break;

				case TipoFileGenerazioneAmmistrazione.SepaB2B:
				case TipoFileGenerazioneAmmistrazione.ViaBanca:
					// For SepaB2B and ViaBanca both totals are the amount minus recalled effetti.
					// Example: ImportoVB 1000 and ImportoEffettiRichiamatiVB 150 give Totale 850.
					xSql.Append("ImportoVB - D.ImportoEffettiRichiamatiVB as Totale, ImportoVB - D.ImportoEffettiRichiamatiVB as TotaleVB ");
					break;
			}
            		
			xSql.AppendFormat("INTO {0} ", this.TempTablePlaceHolder);
			xSql.Append("FROM COGDistinte D ");
			xSql.Append("LEFT JOIN STDBancheDitta BD on D.IdBancaDitta = BD.IdBanca ");
            
			if (LicenseHelper.IsEnabled(ModuliGestionali.RelazioniBancarie))
			{
				if (this.Entity.TipoDistintaContabilizzare == TipoFileGenerazioneAmmistrazione.BONXML || this.Entity.TipoDistintaContabilizzare == TipoFileGenerazioneAmmistrazione.BON)
				{
					xSql.Append("LEFT JOIN COGDistinteDettaglio DD on D.IdDistinta = DD.IdDistinta ");
				}
			}

			if (soloStruttura)
			{
				xSql.Append("WHERE 0 = 1");
			}
			else
			{
				xSql.Append("WHERE UsaContoCassa = 0 AND D.TipoDocumento = @TipoDocumento ");

				switch (this.Entity.TipoDistintaContabilizzare)
				{
					case TipoFileGenerazioneAmmistrazione.BONXML:
					case TipoFileGenerazioneAmmistrazione.BON:
						xSql.Append("AND StatoDistinta <> @StatoDistinta ");
						break;

					case TipoFileGenerazioneAmmistrazione.SepaB2B:
					case TipoFileGenerazioneAmmistrazione.ViaBanca:

						// A distinta presented "allo sconto" always passes; any other presentation
						// must not be in the closed state.
						xSql.Append("AND (TipoPresentazione = @AlloSconto OR (TipoPresentazione <> @AlloSconto ");
						xSql.Append("AND StatoDistinta <> @DistintaChiusa)) ");
						break;
				}

				// filtri data distinta
				if (!DBHelper.IsNullDate(this.Entity.DallaDataDistinta) || !DBHelper.IsNullDate(this.Entity.AllaDataDistinta))
				{
					if (!DBHelper.IsNullDate(this.Entity.DallaDataDistinta) && !DBHelper.IsNullDate(this.Entity.AllaDataDistinta))
					{
						xSql.Append("AND DataDistinta BETWEEN @DallaDataDistinta AND @AllaDataDistinta ");
					}
					else
					{
						if (DBHelper.IsNullDate(this.Entity.DallaDataDistinta))
						{
							xSql.Append("AND DataDistinta <= @AllaDataDistinta ");
						}
						else
						{
							xSql.Append("AND DataDistinta >= @DallaDataDistinta ");
						}
					}
				}

				if (this.Entity.FileDaGenerare)
				{
					xSql.Append("AND FileGenerato = 0 ");
				}

				// A 0 value switches the bank filter off. Otherwise only distinte of that Banca
				// Ditta are kept.
				xSql.Append("AND ((@BancaDitta)= 0 OR (@BancaDitta <> 0 AND D.IdBancaDitta = @BancaDitta)) ");

				// A null or empty bound has length 0 and leaves that side of the number range
				// open. Example: from "" and to "0050" keeps every number up to "0050", compared
				// as strings.
				xSql.Append("AND (IsNull(LEN(@DalNumeroDistinta),0)= 0 OR (IsNull(LEN(@DalNumeroDistinta),0) <> 0 AND NumeroDistinta >= @DalNumeroDistinta)) ");

				xSql.Append("AND (IsNull(LEN(@AlNumeroDistinta),0)= 0 OR (IsNull(LEN(@AlNumeroDistinta),0) <> 0 AND NumeroDistinta <= @AlNumeroDistinta)) ");

				// With a TipoIncasso filter set, distinte with TipoIncasso 0 are still kept next
				// to the matching ones.
				xSql.Append("AND (@TipoIncasso = 0 OR (@TipoIncasso <> 0 AND ( D.TipoIncasso = 0 OR D.TipoIncasso = @TipoIncasso))) ");

				if (LicenseHelper.IsEnabled(ModuliGestionali.RelazioniBancarie))
				{
					if (this.Entity.TipoDistintaContabilizzare == TipoFileGenerazioneAmmistrazione.BONXML || this.Entity.TipoDistintaContabilizzare == TipoFileGenerazioneAmmistrazione.BON)
					{
						// When licensed, the bonifici branch keeps detail rows with authorization
						// state 0 or 2, or with no detail row (ISNULL gives 0), and drops distinte
						// whose own authorization state is 1.
						xSql.Append("AND (ISNULL(DD.StatoAutorizzScad,0) = 0 OR ISNULL(DD.StatoAutorizzScad,0) = 2) ");
						xSql.Append("AND D.StatoAutorizzazione <> 1 ");
					}
				}
				// Both branches group by every non-aggregated column, so the SUM totals collapse
				// to one row per distinta and the output is ordered by date.
				if (this.Entity.TipoDistintaContabilizzare == TipoFileGenerazioneAmmistrazione.BONXML || this.Entity.TipoDistintaContabilizzare == TipoFileGenerazioneAmmistrazione.BON)
				{
					xSql.Append("GROUP BY D.IdDistinta, NumeroDistinta, D.IdBancaDitta, BD.Descrizione, DistintaAccorpata, D.CodDivisa, DataDistinta, D.ArrotondamentoVB, ");
					xSql.Append("CodClasse, D.DataValutaAzienda, D.DataValutaBeneficiario, Totale, TotaleVB ");
				}
				else
				{
					xSql.Append("GROUP BY D.IdDistinta, D.NumeroDistinta, D.IdBancaDitta, BD.Descrizione, D.DistintaAccorpata, D.CodDivisa, D.DataDistinta, D.ArrotondamentoVB, D.CodClasse, D.DataValutaAzienda, D.DataValutaBeneficiario, D.ImportoVB, D.ImportoEffettiRichiamatiVB  ");
				}

				xSql.Append("ORDER BY DataDistinta");
			}

			return xSql.ToString();
		}

		/// <summary>
		/// Builds a per-scadenza temp table for one distinta. It joins each scadenza to its opening
		/// scadenza, the supplier record and bank, the source prima nota and the currency. Bank
		/// fields are coalesced to '' so later string checks get empty strings instead of nulls.
		/// </summary>
		protected TempTable TemporaneoBonifici( int idDistinta)
		{
			DataParameters parameters = new DataParameters();
			parameters.Add(new DataParameter("@IdDistinta", DataType.Int, idDistinta));
			StringBuilder querySql = new StringBuilder();
			querySql.Append("SELECT COGDistinte.IdDistinta, COGDistinte.DataValutaAzienda AS DataValutaAzienda, COGDistinte.DataValutaBeneficiario, COGDistinte.DataDistinta, ");
			querySql.Append("COGDistinte.NumeroDistinta, COGScadenze.IdAnagrafica, STDDivise.CodDivisa, ");
			querySql.Append("COGScadenze.ImportoDareVB, COGScadenze.ImportoDare, COGScadenze.ImportoAvereVB, COGScadenze.ImportoAvere, COGPrimeNoteTeste.TotImpostaVB, COGPrimeNoteTeste.TotDocumentoVB, COGPrimeNoteTeste.DataDocumento, ");
			querySql.Append("COGScadenze.ArrotondamentoVB, COGScadenze.Arrotondamento, COGScadenze.ImportoIrpefVB, COGScadenze.ImportoIrpef, COGScadenze.EnasarcoPercVB, COGScadenze.EnasarcoPerc, dbo.STDArrotondaValore(2,STDDivise.PrecisioneCalcolo, COGScadenze.ImportoInpsVB) as ImportoInpsVB, dbo.STDArrotondaValore(2,STDDivise.PrecisioneCalcolo, COGScadenze.ImportoInps) as ImportoInps, dbo.STDArrotondaValore(2,STDDivise.PrecisioneCalcolo, COGScadenze.ImportoInailVB) AS ImportoInailVB, dbo.STDArrotondaValore(2,STDDivise.PrecisioneCalcolo, COGScadenze.ImportoInail) AS ImportoInail, ");
			// ImpostaChiusa gives the share of document tax, net of reverse charge, that falls on
			// this scadenza; a zero net total yields 0 instead of a division. Example: Avere 1220,
			// Dare 0, tax 220, total 1220, no reverse charge gives 1220 × 220 / 1220 = 220.
			querySql.Append("ImpostaChiusa = CASE (COGPrimeNoteTeste.TotDocumentoVB - ISNULL(dbo.COGCalcolaImpostaReverseCherge(COGPrimeNoteTeste.IdPrimaNota),0)) WHEN 0 THEN 0  ");
			querySql.Append("ELSE dbo.STDArrotondaValore(2,STDDivise.PrecisioneCalcolo, (((COGScadenze.ImportoAvereVB - COGScadenze.ImportoDareVB) * (COGPrimeNoteTeste.TotImpostaVB - ISNULL(dbo.COGCalcolaImpostaReverseCherge(COGPrimeNoteTeste.IdPrimaNota),0))) / (COGPrimeNoteTeste.TotDocumentoVB - ISNULL(dbo.COGCalcolaImpostaReverseCherge(COGPrimeNoteTeste.IdPrimaNota),0)))) END, ");
			querySql.Append("COGScadenze.IdBancaCliente, isnull(STDBancheFornitori.Abi,'') AS ABIBancaFornitore, isnull(STDBancheFornitori.Cab,'') AS CABBancaFornitore, ");
			querySql.Append("isnull(STDBancheFornitori.NumeroCc,'') AS NumeroCCBancaFornitore, isnull(STDBancheFornitori.CodiceCIN,'') AS CodiceCINFornitore, ");
			querySql.Append("isnull(STDBancheFornitori.CodicePaeseIBAN,'') AS CodicePaeseIBANFornitore, isnull(STDBancheFornitori.CheckDigitIBAN,'')  AS CheckDigitIBANFornitore, isnull(STDAnagrafiche.CodNazione,'') AS NazioneFornitore, isnull(STDBancheFornitori.Iban,'') AS Iban, ");
			querySql.Append("STDAnagrafiche.RagioneSociale AS RagioneSocialeFornitore, STDAnagrafiche.Indirizzo AS IndirizzoFornitore, STDAnagrafiche.Citta AS CittaFornitore, ");
			querySql.Append("ISNULL(STDAnagrafiche.Cap, '') AS CapFornitore, STDAnagrafiche.Provincia AS ProvinciaFornitore, ");
			// The transfer reason comes from a database function keyed by distinta, beneficiary,
			// bank and the CIG/CUP codes.
			querySql.Append("Causale =dbo.COGCausaleFileBonifici( COGDistinte.IdDistinta,  COGScadenze.IdAnagrafica, COGScadenze.IdBancaCliente, CodiceCig, CodiceCup), ");
			querySql.Append("STDNazioni.CodISO, STDAnagraficaFornitori.NoSoggettoSplitPayment, COGScadenzeApertura.StatoAutorizzScad, ");
			querySql.Append(" CodiceCig, CodiceCup, STDAnagraficaFornitori.CausaleSepaXML, ");
			querySql.Append("STDBancheFornitori.CodiceSWIFT , STDDivise.CodiceIso AS ISODivisa ");

			querySql.AppendFormat("INTO {0} ", this.TempTablePlaceHolder);
			querySql.Append("FROM ((((((COGDistinte ");
			querySql.Append("LEFT OUTER JOIN STDBancheDitta ON (COGDistinte.IdBancaDitta = STDBancheDitta.IdBanca)) ");
			querySql.Append("LEFT OUTER JOIN COGScadenze ON (COGDistinte.IdDistinta = COGScadenze.IdDistinta)) ");
			querySql.Append("LEFT OUTER JOIN COGScadenze COGScadenzeApertura ON (COGScadenze.LinkApertura = COGScadenzeApertura.IdScadenza ");
			querySql.Append("AND COGScadenze.RataApertura = COGScadenzeApertura.NrRata)) ");
			querySql.Append("LEFT OUTER JOIN STDAnagrafiche ON (COGScadenze.IdAnagrafica = STDAnagrafiche.IdAnagrafica)) ");
			querySql.Append("LEFT OUTER JOIN STDAnagraficaFornitori ON (STDAnagrafiche.IdAnagrafica = STDAnagraficaFornitori.IdAnagrafica)) ");
			querySql.Append("LEFT OUTER JOIN STDBancheFornitori ON (COGScadenze.IdAnagrafica = STDBancheFornitori.IdAnagrafica AND COGScadenze.IdBancaCliente = STDBancheFornitori.IdBanca)) ");
			querySql.Append("LEFT OUTER JOIN COGPrimeNoteTeste ON (COGScadenzeApertura.IdDoc = COGPrimeNoteTeste.IdPrimaNota) ");
			querySql.Append("LEFT JOIN STDDivise ON COGScadenzeApertura.CodDivisa = STDDivise.CodDivisa ");
			querySql.Append("LEFT OUTER JOIN STDNazioni ON STDAnagrafiche.CodNazione = STDNazioni.COdNazione ");
			querySql.Append("WHERE (COGDistinte.IdDistinta = @IdDistinta) ");
			querySql.Append("ORDER BY COGScadenze.IdAnagrafica, COGScadenze.IdBancaCliente");

			TempTable dati = this.CreateTempTable<RigaTemporaneoBonifici>("TemporaneoBonifici", querySql.ToString(), parameters);

			return dati;
		}
				
		/// <summary>
		/// Groups the scadenze of one distinta into one RigaTemporaneoBonifici per beneficiary,
		/// bank and remaining fields, with ImportoBonifico computed by SUM. The temp table from
		/// TemporaneoBonifici is read here and not dropped.
		/// </summary>
		protected List<RigaTemporaneoBonifici> GetListaBonifici(int idDistinta)
		{
			TempTable dati = TemporaneoBonifici(idDistinta);
			StringBuilder querySql = new StringBuilder();
			querySql.Append("SELECT IdDistinta, DataValutaAzienda, DataValutaBeneficiario, DataDistinta, ");
			querySql.Append("NumeroDistinta, IdAnagrafica, CodDivisa, ");
			// Four amount formulas: foreign transfers use the currency columns and domestic ones
			// the VB columns. With split payment active, beneficiaries subject to it
			// (NoSoggettoSplitPayment 0) also have the absolute summed ImpostaChiusa subtracted.
			if (this.Entity.AziendaSoggettaSplitPayment && this.Entity.GirocontoAutoSplitPayment)
			{
				if (this.Entity.BonificoEstero)
				{
					querySql.Append("ImportoBonifico = CASE NoSoggettoSplitPayment WHEN 0 THEN ");
					// Each row adds its net amount: when Dare ≥ Avere, withholdings are
					// subtracted; otherwise they are added back with the opposite sign. Example
					// without rounding, INPS or INAIL: Dare 1000, Avere 0, Irpef 200 and Enasarco
					// 50 give 1000 − 200 − 50 = 750.
					querySql.Append(" SUM(CASE WHEN ImportoDare >= ImportoAvere THEN ");
					querySql.Append(" ImportoDare - ImportoAvere - Arrotondamento - ImportoIrpef - ");
					querySql.Append("EnasarcoPerc - dbo.STDArrotondaValoreUnitario(ImportoInps /3, CodDivisa) - ");
					querySql.Append("dbo.STDArrotondaValoreUnitario(ImportoInail /3, CodDivisa) ");
					querySql.Append(" ELSE ImportoDare - ImportoAvere - Arrotondamento + ImportoIrpef + ");
					querySql.Append("EnasarcoPerc + dbo.STDArrotondaValoreUnitario(ImportoInps /3, CodDivisa) + ");
					querySql.Append("dbo.STDArrotondaValoreUnitario(ImportoInail /3, CodDivisa) END) - ABS(SUM(ImpostaChiusa)) ");
					querySql.Append("ELSE SUM(CASE WHEN ImportoDare >= ImportoAvere THEN ");
					querySql.Append(" ImportoDare - ImportoAvere - Arrotondamento - ImportoIrpef - ");
					querySql.Append("EnasarcoPerc - dbo.STDArrotondaValoreUnitario(ImportoInps /3, CodDivisa) - ");
					querySql.Append("dbo.STDArrotondaValoreUnitario(ImportoInail /3, CodDivisa) ");
					querySql.Append(" ELSE ImportoDare - ImportoAvere - Arrotondamento + ImportoIrpef + ");
					querySql.Append("EnasarcoPerc + dbo.STDArrotondaValoreUnitario(ImportoInps /3, CodDivisa) + ");
					querySql.Append("dbo.STDArrotondaValoreUnitario(ImportoInail /3, CodDivisa) END) ");
					querySql.Append(" END, ");
				}
				else
				{
					querySql.Append("ImportoBonifico = CASE NoSoggettoSplitPayment WHEN 0 THEN ");
					querySql.Append(" SUM(CASE WHEN ImportoDareVB >= ImportoAvereVB THEN ");
					querySql.Append(" ImportoDareVB - ImportoAvereVB - ArrotondamentoVB - ImportoIrpefVB - ");
					querySql.Append("EnasarcoPercVB - dbo.STDArrotondaValoreUnitario(ImportoInpsVB /3, CodDivisa) - ");
					querySql.Append("dbo.STDArrotondaValoreUnitario(ImportoInailVB /3, CodDivisa) ");
					querySql.Append(" ELSE ImportoDareVB - ImportoAvereVB - ArrotondamentoVB + ImportoIrpefVB ");
					querySql.Append(" + EnasarcoPercVB + dbo.STDArrotondaValoreUnitario(ImportoInpsVB /3, CodDivisa) ");
					querySql.Append(" + dbo.STDArrotondaValoreUnitario(ImportoInailVB /3, CodDivisa) END) - ABS(SUM(ImpostaChiusa)) ");
					querySql.Append("ELSE SUM(CASE WHEN ImportoDareVB >= ImportoAvereVB THEN ");
					querySql.Append("ImportoDareVB - ImportoAvereVB - ArrotondamentoVB - ImportoIrpefVB - ");
					querySql.Append("EnasarcoPercVB - dbo.STDArrotondaValoreUnitario(ImportoInpsVB /3, CodDivisa) - ");
					querySql.Append("dbo.STDArrotondaValoreUnitario(ImportoInailVB /3, CodDivisa) ");
					querySql.Append(" ELSE ImportoDareVB - ImportoAvereVB - ArrotondamentoVB + ImportoIrpefVB ");
					querySql.Append(" + EnasarcoPercVB + dbo.STDArrotondaValoreUnitario(ImportoInpsVB /3, CodDivisa) ");
					querySql.Append(" + dbo.STDArrotondaValoreUnitario(ImportoInailVB /3, CodDivisa) END) ");
					querySql.Append(" END, ");
				}
			}
			else
			{
				if (this.Entity.BonificoEstero)
				{
					querySql.Append("ImportoBonifico = SUM(CASE WHEN ImportoDare >= ImportoAvere THEN ");
					querySql.Append("ImportoDare - ImportoAvere - Arrotondamento - ImportoIrpef - ");
					querySql.Append("EnasarcoPerc - dbo.STDArrotondaValoreUnitario(ImportoInps /3, CodDivisa) ");
					querySql.Append("- dbo.STDArrotondaValoreUnitario(ImportoInail /3, CodDivisa) ");
					querySql.Append("ELSE ImportoDare - ImportoAvere - Arrotondamento + ImportoIrpef + ");
					querySql.Append("EnasarcoPerc + dbo.STDArrotondaValoreUnitario(ImportoInps /3, CodDivisa) ");
					querySql.Append("+ dbo.STDArrotondaValoreUnitario(ImportoInail /3, CodDivisa) ");
					querySql.Append("END),  ");
				}
				else
				{
					querySql.Append("ImportoBonifico = SUM(CASE WHEN ImportoDareVB >= ImportoAvereVB THEN ");
					querySql.Append("ImportoDareVB - ImportoAvereVB - ArrotondamentoVB - ImportoIrpefVB - ");
					querySql.Append("EnasarcoPercVB - dbo.STDArrotondaValoreUnitario(ImportoInpsVB /3, CodDivisa) ");
					querySql.Append("- dbo.STDArrotondaValoreUnitario(ImportoInailVB /3, CodDivisa) ");
					querySql.Append("ELSE ImportoDareVB - ImportoAvereVB - ArrotondamentoVB + ImportoIrpefVB + ");
					querySql.Append("EnasarcoPercVB + dbo.STDArrotondaValoreUnitario(ImportoInpsVB /3, CodDivisa) ");
					querySql.Append("+ dbo.STDArrotondaValoreUnitario(ImportoInailVB /3, CodDivisa) ");
					querySql.Append("END),  ");
				}
			}

			querySql.Append("IdBancaCliente, ABIBancaFornitore, CABBancaFornitore, ");
			querySql.Append("NumeroCCBancaFornitore, CodiceCINFornitore, ");
			querySql.Append("CodicePaeseIBANFornitore, CheckDigitIBANFornitore, NazioneFornitore, Iban, ");
			querySql.Append("RagioneSocialeFornitore, IndirizzoFornitore, CittaFornitore, ");
			querySql.Append("CapFornitore, ProvinciaFornitore, ");
			querySql.Append("Causale =dbo.COGCausaleFileBonifici( IdDistinta,  IdAnagrafica, IdBancaCliente, ISNULL(CodiceCig, ''), ISNULL(CodiceCup, '')), ");
			querySql.Append("CodISO, ISNULL(CodiceCig, '') as CodiceCig, ISNULL(CodiceCup, '') as CodiceCup , CodiceSWIFT, ISODivisa, CausaleSepaXML ");
			querySql.AppendFormat("FROM {0} ", dati.TableName);
			// With split payment active, a set start date keeps beneficiaries not subject to it,
			// plus subject documents dated on or after the start. The authorization filter is then
			// added with WHERE or AND, depending on whether that first clause was written.
			if (this.Entity.AziendaSoggettaSplitPayment && this.Entity.GirocontoAutoSplitPayment)
			{
				if (!DBHelper.IsNullDate(this.Entity.DataInizioSplitPayment))
				{
					querySql.AppendFormat("WHERE (NoSoggettoSplitPayment = 1 OR(NoSoggettoSplitPayment = 0 AND DataDocumento >= @DataDocumento)) ");
				}

				if (LicenseHelper.IsEnabled(ModuliGestionali.RelazioniBancarie))
				{
					querySql.Append(DBHelper.IsNullDate(this.Entity.DataInizioSplitPayment) ? "WHERE " : "AND ");
					querySql.Append("(StatoAutorizzScad = 0 OR StatoAutorizzScad = 2) ");
				}
			}
			else
			{
				if (LicenseHelper.IsEnabled(ModuliGestionali.RelazioniBancarie))
				{
					querySql.Append("WHERE (StatoAutorizzScad = 0 OR StatoAutorizzScad = 2) ");
				}
			}

			querySql.Append("GROUP BY IdDistinta, DataValutaAzienda, DataValutaBeneficiario, DataDistinta, NumeroDistinta, ");
			querySql.Append("IdAnagrafica, IdBancaCliente, ABIBancaFornitore, CABBancaFornitore, NumeroCCBancaFornitore, CodiceCINFornitore, ");
			querySql.Append("CodicePaeseIBANFornitore, CheckDigitIBANFornitore, NazioneFornitore, Iban, RagioneSocialeFornitore, IndirizzoFornitore, CittaFornitore, ");
			querySql.Append("CapFornitore, ProvinciaFornitore, CodDivisa, ");
			querySql.Append("CodISO, NoSoggettoSplitPayment, ISNULL(CodiceCig, ''), ISNULL(CodiceCup, ''), CodiceSWIFT, ISODivisa, CausaleSepaXML ");
			querySql.Append("ORDER BY IdAnagrafica, IdBancaCliente");
			
			// The only parameter supplied is the split payment start date, which the date clause
			// above uses.
			return DataDBFactory.DBCreate().ExecuteRead<List<RigaTemporaneoBonifici>>(querySql.ToString(), new DataParameter("DataDocumento", DataType.Date, this.Entity.DataInizioSplitPayment));
		}

		/// <summary>
		/// Checks one grouped bonifico and adds warnings only: value dates, beneficiary name,
		/// negative amount, CAP longer than 10 characters, then bank codes chosen by IBAN country,
		/// and SWIFT and country data for foreign transfers.
		/// </summary>
		private void ControllaTemporaneoBonifici(RigaTemporaneoBonifici rigaBonifico, MessageList messageList)
		{
			FormatInfo dataformat = CurrentUserContext.Data(UserContext.Current);
			// Only one of the two value dates is needed; the warning is added only when both are
			// empty.
			if (DBHelper.IsNullDate(rigaBonifico.DataValutaAzienda) && DBHelper.IsNullDate(rigaBonifico.DataValutaBeneficiario))
			{
				messageList.Add(new MessageItem("Specificare  una data tra Valuta Banca Beneficiario e Esecuzione Disposizione - Distinta nr {0} del {1}", -1, MessageType.Warning, new string[] { rigaBonifico.NumeroDistinta.ToString(), rigaBonifico.DataDistinta.ToString(dataformat) }));
			}

			if (string.IsNullOrWhiteSpace(rigaBonifico.RagioneSocialeFornitore))
			{
				messageList.Add(new MessageItem("Manca la Ragione Sociale del Beneficiario con IdAnagrafica {0} - Distinta nr {1} del {2}", -1, MessageType.Warning, new string[] { rigaBonifico.IdAnagrafica.ToString(), rigaBonifico.NumeroDistinta.ToString(), rigaBonifico.DataDistinta.ToString(dataformat) }));
			}

			if (rigaBonifico.ImportoBonifico < 0)
			{
				messageList.Add(new MessageItem("Si sta generando un bonifico negativo per il Beneficiario {0} - Distinta nr {1} del {2}", -1, MessageType.Warning, new string[] { rigaBonifico.RagioneSocialeFornitore, rigaBonifico.NumeroDistinta.ToString(), rigaBonifico.DataDistinta.ToString(dataformat) }));
			}

			if (rigaBonifico.CapFornitore.Length > 10)
			{
				messageList.Add(new MessageItem("Il CAP del Beneficiario {0} - Distinta nr {1} del {2} è superiore a 5 caratteri", -1, MessageType.Warning, new string[] { rigaBonifico.RagioneSocialeFornitore, rigaBonifico.NumeroDistinta.ToString(), rigaBonifico.DataDistinta.ToString(dataformat) }));
			}

			// TemporaneoBonifici coalesces the country code to '', so a missing value takes the
			// non-Italian branch and is reported as a missing IBAN when the IBAN is empty too.
			if (rigaBonifico.CodicePaeseIBANFornitore.ToUpper() == "IT")
			{
				if (string.IsNullOrWhiteSpace(rigaBonifico.NumeroCCBancaFornitore))
				{
					messageList.Add(new MessageItem("Manca il Numero di C/C della Banca del Beneficiario {0} - Distinta nr {1} del {2}", -1, MessageType.Warning, new string[] { rigaBonifico.RagioneSocialeFornitore, rigaBonifico.NumeroDistinta.ToString(), rigaBonifico.DataDistinta.ToString(dataformat) }));
				}

				if (string.IsNullOrWhiteSpace(rigaBonifico.ABIBancaFornitore))
				{
					messageList.Add(new MessageItem("Manca il codice ABI della Banca del Beneficiario {0} - Distinta nr {1} del {2}", -1, MessageType.Warning, new string[] { rigaBonifico.RagioneSocialeFornitore, rigaBonifico.NumeroDistinta.ToString(), rigaBonifico.DataDistinta.ToString(dataformat) }));
				}

				if (string.IsNullOrWhiteSpace(rigaBonifico.CABBancaFornitore))
				{
					messageList.Add(new MessageItem("Manca il codice CAB della Banca del Beneficiario {0} - Distinta nr {1} del {2}", -1, MessageType.Warning, new string[] { rigaBonifico.RagioneSocialeFornitore, rigaBonifico.NumeroDistinta.ToString(), rigaBonifico.DataDistinta.ToString(dataformat) }));
				}

				if (string.IsNullOrWhiteSpace(rigaBonifico.CodicePaeseIBANFornitore))
				{
					messageList.Add(new MessageItem("Manca il Codice Paese IBAN della Banca del Beneficiario {0} - Distinta nr {1} del {2}", -1, MessageType.Warning, new string[] { rigaBonifico.RagioneSocialeFornitore, rigaBonifico.NumeroDistinta.ToString(), rigaBonifico.DataDistinta.ToString(dataformat) }));
				}

				if (string.IsNullOrWhiteSpace(rigaBonifico.CheckDigitIBANFornitore))
				{
					messageList.Add(new MessageItem("Manca il Check Digit IBAN della Banca del Beneficiario {0} - Distinta nr {1} del {2}", -1, MessageType.Warning, new string[] { rigaBonifico.RagioneSocialeFornitore, rigaBonifico.NumeroDistinta.ToString(), rigaBonifico.DataDistinta.ToString(dataformat) }));
				}

				if (string.IsNullOrWhiteSpace(rigaBonifico.CodiceCINFornitore))
				{
					messageList.Add(new MessageItem("Manca il codice CIN del Beneficiario {0} - Distinta nr {1} del {2}", -1, MessageType.Warning, new string[] { rigaBonifico.RagioneSocialeFornitore, rigaBonifico.NumeroDistinta.ToString(), rigaBonifico.DataDistinta.ToString(dataformat) }));
				}
			}
			else
			{
				if (string.IsNullOrWhiteSpace(rigaBonifico.Iban))
				{
					messageList.Add(new MessageItem("Manca l'Iban della Banca del Beneficiario {0} - Distinta nr {1} del {2}", -1, MessageType.Warning, new string[] { rigaBonifico.RagioneSocialeFornitore, rigaBonifico.NumeroDistinta.ToString(), rigaBonifico.DataDistinta.ToString(dataformat) }));
				}
			}

			// For foreign transfers the ISO code is checked only when a country is present, so a
			// missing country gives one warning, not two.
			if (this.Entity.BonificoEstero)
			{
				if (string.IsNullOrEmpty(rigaBonifico.CodiceSWIFT))
				{
					messageList.Add(new MessageItem("Manca il Codice SWIFT della Banca del Beneficiario {0} - Distinta nr {1} del {2}", -1, MessageType.Warning, new string[] { rigaBonifico.RagioneSocialeFornitore, rigaBonifico.NumeroDistinta.ToString(), rigaBonifico.DataDistinta.ToString(dataformat) }));
				}

				if (string.IsNullOrEmpty(rigaBonifico.NazioneFornitore))
				{
					messageList.Add(new MessageItem("Manca la Nazione del Beneficiario {0} - Distinta nr {1} del {2}", -1, MessageType.Warning, new string[] { rigaBonifico.RagioneSocialeFornitore, rigaBonifico.NumeroDistinta.ToString(), rigaBonifico.DataDistinta.ToString(dataformat) }));
				}

				if (!string.IsNullOrEmpty(rigaBonifico.NazioneFornitore) && string.IsNullOrEmpty(rigaBonifico.CodiceISO))
				{
					messageList.Add(new MessageItem("Manca il Codice ISO sulla Nazione del Beneficiario {0} - Distinta nr {1} del {2}", -1, MessageType.Warning, new string[] { rigaBonifico.RagioneSocialeFornitore, rigaBonifico.NumeroDistinta.ToString(), rigaBonifico.DataDistinta.ToString(dataformat) }));
				}
			}
		}
	}
}
