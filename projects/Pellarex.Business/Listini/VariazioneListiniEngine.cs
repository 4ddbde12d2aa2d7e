/*
 * Drives a multi-step wizard that recalculates price-list rows for articles, services and
 * processing items and saves the results to a target price list. Read seeds the shared entity with
 * defaults. CheckEntity validates the current step before it is saved, and ToNextState moves
 * forward through the steps in this order: Impostazioni runs the selection, Selezione runs the
 * simulation, Simulazione builds the control lists, and ListaControllo saves. Each step drops and
 * rebuilds temp tables that it keeps on the entity, and later steps read the tables built by
 * earlier ones. ToLastState runs all the remaining steps in one go.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;

using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.Enum;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;



namespace Pellarex.Listini
{
	/// <summary>
	/// Wizard engine whose state lives in the entity held by the base class; every step below reads
	/// and writes that entity.
	/// </summary>
	public class VariazioneListiniEngine : WizardEngineBase
	{
		protected VariazioneListiniEngine(string itemName) : base(itemName) { }

		#region Properties

		/// <summary>
		/// Typed view of the base entity; the as cast yields null if mEntity holds any other type,
		/// so every member access below assumes Read has stored a VariazioneListiniEntity.
		/// </summary>
		protected VariazioneListiniEntity Entity
		{
			get { return mEntity as VariazioneListiniEntity; }
		}

		#endregion

		#region Template Methods

		/// <summary>
		/// Builds the base entity and overwrites it with the wizard defaults before the first step
		/// is shown: all three product groups are included, each uses the same operation and
		/// rounding type, and the currency comes from the user context.
		/// </summary>
		protected override AbstractWizardEntity Read()
		{
			mEntity = base.Read();

			Entity.IncludiArticoli = true;
			Entity.IncludiServizi = true;
			Entity.IncludiLavorazioni = true;
			Entity.ArticoloImportoTipoOperazione = VariazioneListiniEntity.TipoOperazione.SostituisciPositivoCondito;
			Entity.ServizioImportoTipoOperazione = VariazioneListiniEntity.TipoOperazione.SostituisciPositivoCondito;
			Entity.LavorazioneImportoTipoOperazione = VariazioneListiniEntity.TipoOperazione.SostituisciPositivoCondito;
			Entity.ArticoloTipoArrotondamento = Pellarex.Enum.TipoArrotondamento.AverageCurrency;
			Entity.ServizioTipoArrotondamento = Pellarex.Enum.TipoArrotondamento.AverageCurrency;
			Entity.LavorazioneTipoArrotondamento = Pellarex.Enum.TipoArrotondamento.AverageCurrency;
			Entity.ArrotondamentoFisso = true;
			Entity.Divisa = CurrentUserContext.DivisaBase(UserContext.Current);
			FormatInfo formatValoreUnitario = CurrentUserContext.ValoreUnitario(UserContext.Current);
			// All eight decimal settings get the negated number of decimals of the unit value
			// format, so a format with 2 decimals stores -2.
			Entity.NumeroDecimaliArrotondamentoFisso = -formatValoreUnitario.DecimalNumber;
			Entity.NumeroDecimali1 = -formatValoreUnitario.DecimalNumber;
			Entity.NumeroDecimali2 = -formatValoreUnitario.DecimalNumber;
			Entity.NumeroDecimali3 = -formatValoreUnitario.DecimalNumber;
			Entity.NumeroDecimali4 = -formatValoreUnitario.DecimalNumber;
			Entity.NumeroDecimali5 = -formatValoreUnitario.DecimalNumber;
			Entity.NumeroDecimali6 = -formatValoreUnitario.DecimalNumber;
			Entity.NumeroDecimali7 = -formatValoreUnitario.DecimalNumber;

			// The description of each decimal setting is refreshed by property name after its
			// value is set; the strings must match the property names above.
			Entity.AggiornaDescrizioneDecimali("NumeroDecimaliArrotondamentoFisso");
			Entity.AggiornaDescrizioneDecimali("NumeroDecimali1");
			Entity.AggiornaDescrizioneDecimali("NumeroDecimali2");
			Entity.AggiornaDescrizioneDecimali("NumeroDecimali3");
			Entity.AggiornaDescrizioneDecimali("NumeroDecimali4");
			Entity.AggiornaDescrizioneDecimali("NumeroDecimali5");
			Entity.AggiornaDescrizioneDecimali("NumeroDecimali6");
			Entity.AggiornaDescrizioneDecimali("NumeroDecimali7");

			// The number of discounts for purchases and for sales comes from the company
			// parameters, so the entity reflects the current configuration each time it is read.
			Entity.NumeroScontiAcquisto = AlbeTorCommon.GetParametriAziendaAcquisti(AlbeTor).NumeroScontiAcquisto;
			Entity.NumeroScontiVendita = AlbeTorCommon.GetParametriAziendaVendite(AlbeTor).NumeroScontiVendita;

			return Entity;
		}

		/// <summary>
		/// Validates only on a SaveState operation. Every problem found is added to messageList as
		/// an error rather than stopping at the first one, so the user sees all missing fields of
		/// the step together.
		/// </summary>
		protected override void CheckEntity(MessageList messageList, WizardOperation operation)
		{
			switch (Entity.CurrentState)
			{
				case VariazioneListiniEntity.StateMethod.Filtri:
					if (operation == WizardOperation.SaveState)
					{
						// A selection list and its validity are needed only when a selection list
						// type is chosen; with Nessuno both are ignored.
						if (Entity.TipoSelezioneDati != TipoListino.Nessuno)
						{
							if (Entity.ListinoSelezione == 0)
							{
								messageList.Add(new MessageItem("Inserire un Listino di Selezione valido", -1, "ListinoSelezione", MessageType.Error));
							}
							if (Entity.ValiditaSelezione == 0)
							{
								messageList.Add(new MessageItem("Inserire una Validità del Listino valida", -1, "ValiditaSelezione", MessageType.Error));
							}
						}


						if (Entity.TipoListinoImportoBase == VariazioneListiniEntity.TipoImportoBase.Nessuno)
						{
							messageList.Add(new MessageItem("Impostare un Importo Base", -1, "TipoListinoImportoBase", MessageType.Error));
						}
						else if (Entity.TipoListinoImportoBase == VariazioneListiniEntity.TipoImportoBase.ValoreListino)
						{
							// The outer test only groups the two field checks, so a missing list
							// and a missing validity each report their own error.
							if ((0 == Entity.DescrizioneListinoImportoBase) || (0 == Entity.ValiditaImportoBase))
							{
								if (0 == Entity.DescrizioneListinoImportoBase)
								{
									messageList.Add(new MessageItem("Impostare un Listino valido per il reperimento dell'Importo Base", -1, "DescrizioneListinoImportoBase", MessageType.Error));
								}
								if (0 == Entity.ValiditaImportoBase)
								{
									messageList.Add(new MessageItem("Impostare una Validità per il reperimento dell'importo Base", -1, "ValiditaImportoBase", MessageType.Error));
								}
							}
						}
						// Stock-based base amounts, whether from loading or unloading, need a
						// warehouse. This is tested separately from the chain above, so it runs
						// for any base amount type.
						if (((Entity.TipoListinoImportoBase == VariazioneListiniEntity.TipoImportoBase.GiacenzaCarico) || (Entity.TipoListinoImportoBase == VariazioneListiniEntity.TipoImportoBase.GiacenzaScarico))
							&& (String.IsNullOrWhiteSpace(Entity.Magazzino)))
						{
							messageList.Add(new MessageItem("Impostare un Magazzino per il calcolo dell'Importo Base", -1, "Magazzino", MessageType.Error));
						}
					}
					break;
				case VariazioneListiniEntity.StateMethod.Impostazioni:
					if (operation == WizardOperation.SaveState)
					{
						if (Entity.TipoListinoSalvataggio == TipoListino.Nessuno)
						{
							messageList.Add(new MessageItem("Impostare Tipo di Listino per il salvataggio", -1, "TipoListinoSalvataggio", MessageType.Error));
						}
						if (0 == Entity.DescrizioneListinoSalvataggio)
						{
							messageList.Add(new MessageItem("Impostare un Listino per il salvataggio", -1, "DescrizioneListinoSalvataggio", MessageType.Error));
						}
						if (0 == Entity.ValiditaListinoSalvataggio)
						{
							messageList.Add(new MessageItem("Impostare una validità per il Listino per il salvataggio", -1, "ValiditaListinoSalvataggio", MessageType.Error));
						}
						// For a markup list, articles and services must both use Sostituisci with
						// a value of exactly 0; processing items are not checked. Otherwise the
						// rounding type No is refused for articles and services.
						if (Entity.ListinoARicarico)
						{
							if ((Entity.ArticoloImportoTipoOperazione != VariazioneListiniEntity.TipoOperazione.Sostituisci) || (Entity.ArticoloImportoValore != 0.0M))
							{
								messageList.Add(new MessageItem("Nel caso di Listino a Ricarico specificare una operazione per gli articoli di tipo Sostituisci e un Importo Valore Zero", -1, MessageType.Error));
							}
							if ((Entity.ServizioImportoTipoOperazione != VariazioneListiniEntity.TipoOperazione.Sostituisci) || (Entity.ServizioImportoValore != 0.0M))
							{
								messageList.Add(new MessageItem("Nel caso di Listino a Ricarico specificare una operazione per i servizi di tipo Sostituisci e un Importo Valore Zero", -1, MessageType.Error));
							}
						}
						else
						{
							if (Entity.ArticoloTipoArrotondamento == TipoArrotondamento.No)
							{
								messageList.Add(new MessageItem("Il Tipo Arrotondamento per gli Articoli non è una selezione valida", -1, "ArticoloTipoArrotondamento", MessageType.Error));
							}
							if (Entity.ServizioTipoArrotondamento == TipoArrotondamento.No)
							{
								messageList.Add(new MessageItem("Il Tipo Arrotondamento per i Servizi non è una selezione valida", -1, "ServizioTipoArrotondamento", MessageType.Error));
							}
						}
					}
					break;
				case VariazioneListiniEntity.StateMethod.Selezione:
					if (operation == WizardOperation.SaveState)
					{
						// Counts the rows in the selection master temp table whose IsSelected flag
						// differs from the unselected value; an empty result means no product row
						// is selected and the step is refused.
						StringBuilder sql = new StringBuilder();
						sql.Append("SELECT IsSelected ");
						sql.AppendFormat("FROM {0} ", Entity.Selezione.Master.TableName);
						sql.Append("WHERE IsSelected <> @IsSelectedUnSelected ");
						DataParameters dpSelezione = new DataParameters();
						dpSelezione.Add(new DataParameter("IsSelectedUnSelected", DataType.Int, TempTableColumnIsSelected.Unselected));
						List<RigaSelezioneProdottoListino> selezioneErrata = DataDBFactory.DBCreate().ExecuteRead<List<RigaSelezioneProdottoListino>>(sql.ToString(), dpSelezione);
						if (selezioneErrata.Count == 0)
						{
							messageList.Add(new MessageItem("Selezionare almeno una riga Prodotto.", -1, MessageType.Error));
						}
					}
					break;
				case VariazioneListiniEntity.StateMethod.ListaControllo:
					if (operation == WizardOperation.SaveState)
					{
						// Repeats the target list, validity and type checks from Impostazioni and
						// also requires a currency, since the save step that follows uses these
						// values.
						if (Entity.DescrizioneListinoSalvataggio == 0)
						{
							messageList.Add(new MessageItem("Inserire il Listino che si intende aggiornare", -1, "Listino", MessageType.Error));
						}

						if (Entity.ValiditaListinoSalvataggio == 0)
						{
							messageList.Add(new MessageItem("Inserire la data di validità del listino", -1, "Descrizione", MessageType.Error));
						}

						if (Entity.TipoListinoSalvataggio == TipoListino.Nessuno)
						{
							messageList.Add(new MessageItem("Inserire il tipo del listino", -1, "TipoListino", MessageType.Error));
						}

						if (String.IsNullOrWhiteSpace(Entity.Divisa))
						{
							messageList.Add(new MessageItem("Inserire la divisa del listino", -1, "Divisa", MessageType.Error));
						}
					}
					break;
			}
		}

		/// <summary>
		/// Each state runs the work that produces the next step's data: Impostazioni builds the
		/// selection, Selezione the simulation, Simulazione the control lists, and ListaControllo
		/// saves. Filtri and any other state return an empty result.
		/// </summary>
		protected override ResultEntity ToNextState()
		{
			switch (Entity.CurrentState)
			{
				case VariazioneListiniEntity.StateMethod.Filtri:
					return new ResultEntity();
				case VariazioneListiniEntity.StateMethod.Impostazioni:
					return EseguiSelezione();
				case VariazioneListiniEntity.StateMethod.Selezione:
					return EseguiSimulazione();
				case VariazioneListiniEntity.StateMethod.Simulazione:
					return EseguiListaControllo();
				case VariazioneListiniEntity.StateMethod.ListaControllo:
					return EseguiSalvataggio();
				default:
					return new ResultEntity();
			}
		}

		/// <summary>
		/// Going back or to the first step rebuilds nothing; the temp tables of later steps stay on
		/// the entity until they are next rebuilt.
		/// </summary>
		protected override ResultEntity ToPreviousState()
		{
			return new ResultEntity();
		}

		protected override ResultEntity ToFirstState()
		{
			return new ResultEntity();
		}

		/// <summary>
		/// Jumps to the end by running every remaining step in order; only the result of the save
		/// is returned, and the results of the intermediate steps are discarded.
		/// </summary>
		protected override ResultEntity ToLastState()
		{
			if ((Entity.CurrentState == VariazioneListiniEntity.StateMethod.Selezione)
				|| (Entity.CurrentState == VariazioneListiniEntity.StateMethod.Simulazione) 
				|| (Entity.CurrentState == VariazioneListiniEntity.StateMethod.ListaControllo))
			{
				switch (Entity.CurrentState)
				{
					case VariazioneListiniEntity.StateMethod.Selezione:
						{
							// From Selezione every master and slave row is marked as selected
							// first, so the simulation covers all the selected products without
							// the user picking rows.
							DataDB db = DataDBFactory.DBCreate();
							StringBuilder sql = new StringBuilder();
							sql.AppendFormat("UPDATE {0} SET IsSelected = 1 ", Entity.Selezione.Master.TableName);
							db.ExecuteCommand(sql.ToString());
							sql.Clear();
							sql.AppendFormat("UPDATE {0} SET IsSelected = 1 ", Entity.Selezione.Slave.TableName);
							db.ExecuteCommand(sql.ToString());

							EseguiSimulazione();
							EseguiListaControllo();
							return EseguiSalvataggio();
						}
					case VariazioneListiniEntity.StateMethod.Simulazione:
						{
							EseguiListaControllo();
							return EseguiSalvataggio();
						}
					case VariazioneListiniEntity.StateMethod.ListaControllo:
						{
							return EseguiSalvataggio();
						}
				}
			}
			return new ResultEntity();
		}

		#endregion

		#region Metodi Privati

		/// <summary>
		/// Rebuilds the simulation from the current selection. The selection table names are passed
		/// as parameters to the stored procedure, which fills a master table of product rows and a
		/// slave table of quantity-scale rows, linked by IdRiga.
		/// </summary>
		private ResultEntity EseguiSimulazione()
		{
			ResultEntity resultData = new ResultEntity();
			DataParameters dataParameters = Entity.GetDataParameters("EseguiSimulazione");
			dataParameters.Add(new DataParameter("SelezioneMaster", DataType.String, Entity.Selezione.Master.TableName));
			dataParameters.Add(new DataParameter("SelezioneSlave", DataType.String, Entity.Selezione.Slave.TableName));

			// An earlier simulation is dropped first, slave before master, so repeating the step
			// does not leave orphan temp tables behind.
			if (Entity.Simulazione != null)
			{
				DropTempTable(Entity.Simulazione.Slave);
				DropTempTable(Entity.Simulazione.Master);
				Entity.Simulazione = null;
			}

			PropertyRelation relationSideMasterSlave = new PropertyRelation("IdRiga", "IdRiga", DataType.Int);
			// The last two arguments are sort orders: masters by CodArt, and slaves by CodArt and
			// then NrRigaQta.
			Entity.Simulazione = CreateTempTable1NSP<RigaSelezioneProdottoListino, RigaScalaSconti>("Simulazione", "STDListini_VariazioneSimulazione", dataParameters, relationSideMasterSlave, "CodArt", "CodArt, NrRigaQta");

			// The selection is refreshed and returned with the simulation, so the caller sees both
			// tables together.
			Refresh(Entity.Selezione);
			resultData.Data.Add(Entity.Selezione);
			resultData.Data.Add(Entity.Simulazione);

			return resultData;
		}

		/// <summary>
		/// Rebuilds the product selection. The user's from/to code ranges are first turned into
		/// limits by the utility data layer, and a stored procedure then fills the master/slave
		/// temp tables.
		/// </summary>
		private ResultEntity EseguiSelezione()
		{
			ResultEntity result = new ResultEntity();
			DataParameters dataParameters = Entity.GetDataParameters("EseguiSelezione");

			UtilityGestionaleDataLayer utilityDL = CreateDataLayer<UtilityGestionaleDataLayer>("UtilityGestionaleDataLayer");
			// All three ranges are resolved against the CodArt column of MAGAnagraficaArticoli,
			// and each call uses the string length declared on its own Da property. The returned
			// list must hold at least two items, the lower and the upper limit.
			List<String> codArtLimits = utilityDL.CodBetween(Entity.ArticoloDa, Entity.ArticoloA, Entity.GetStringLenFromAttribute("ArticoloDa"), true, "MAGAnagraficaArticoli", "CodArt");
			List<String> codSerLimits = utilityDL.CodBetween(Entity.ServizioDa, Entity.ServizioA, Entity.GetStringLenFromAttribute("ServizioDa"), true, "MAGAnagraficaArticoli", "CodArt");
			List<String> codLavLimits = utilityDL.CodBetween(Entity.LavorazioneDa, Entity.LavorazioneA, Entity.GetStringLenFromAttribute("LavorazioneDa"), true, "MAGAnagraficaArticoli", "CodArt");


			// The previous selection tables are dropped before new ones are created; slave goes
			// before master, as in EseguiSimulazione.
			if (Entity.Selezione != null)
			{
				DropTempTable(Entity.Selezione.Slave);
				DropTempTable(Entity.Selezione.Master);
				Entity.Selezione = null;
			}

			dataParameters.Add(new DataParameter("ArticoloDa", DataType.String, codArtLimits[0]));
			dataParameters.Add(new DataParameter("ArticoloA", DataType.String, codArtLimits[1]));
			dataParameters.Add(new DataParameter("ServizioDa", DataType.String, codSerLimits[0]));
			dataParameters.Add(new DataParameter("ServizioA", DataType.String, codSerLimits[1]));
			dataParameters.Add(new DataParameter("LavorazioneDa", DataType.String, codLavLimits[0]));
			dataParameters.Add(new DataParameter("LavorazioneA", DataType.String, codLavLimits[1]));


			PropertyRelation relationSideMasterSlave = new PropertyRelation("IdRiga", "IdRiga", DataType.Int);
			Entity.Selezione = CreateTempTable1NSP<RigaSelezioneProdottoListino, RigaScalaSconti>("Selezione", "STDListini_VariazioneSelezione", dataParameters, relationSideMasterSlave, "CodArt", "CodArt, NrRigaQta");

			result.Data.Add(Entity.Selezione);
			return result;
		}

		/// <summary>
		/// Splits the simulated rows into a negative control list of rows with errors, held with
		/// their error messages, and a positive list of rows that can be saved. It needs
		/// Entity.Simulazione to exist already.
		/// </summary>
		private ResultEntity EseguiListaControllo()
		{
			DataDB db = DataDBFactory.DBCreate();
			ResultEntity resultData = new ResultEntity();
			ListinoDataLayer utilityDL = CreateDataLayer<ListinoDataLayer>("ListinoDataLayer");

			PropertyRelation relationSideMasterSlave = new PropertyRelation("IdRiga", "IdRiga", DataType.Int);

			#region Selezione Righe corrette e Aggiornamento Pagine

			// SELECT INTO with WHERE 0 = 1 copies only the column layout of the joined price-list
			// tables, so the temp tables start empty with matching columns.
			StringBuilder outputSelect = new StringBuilder();
			outputSelect.Append("SELECT ");
			outputSelect.Append("STDListinoTesta.IdListino, ");
			outputSelect.Append("STDListinoRighe.IdValidita, ");
			outputSelect.Append("STDListinoRighe.CodArt, ");
			outputSelect.Append("CONVERT(DECIMAL(18,6),STDListinoRighe.ValoreUnitario) AS ValoreUnitario,");
			outputSelect.Append("STDListinoRighe.PercentualeSconto1, ");
			outputSelect.Append("STDListinoRighe.PercentualeSconto2, ");
			outputSelect.Append("STDListinoRighe.PercentualeSconto3,");
			outputSelect.Append("STDListinoRighe.PercentualeSconto4, ");
			outputSelect.Append("STDListinoRighe.ImportoSconto, ");
			outputSelect.Append("STDListinoRighe.UtilizzaScalaQta, ");
			outputSelect.Append("STDListinoRighe.CodUnMis, ");
			outputSelect.Append("MAGAnagraficaArticoli.TipoArticolo, ");
			outputSelect.Append("MAGAnagraficaArticoli.Descrizione, ");
			outputSelect.Append("STDListinoRighe.IdRiga, ");
			outputSelect.Append("STDListinoRighe.NrRiga ");
			outputSelect.AppendFormat("INTO {0} ", TempTablePlaceHolder);
			outputSelect.Append("FROM  STDListinoTesta INNER JOIN STDListinoValidita ON STDListinoTesta.IdListino = STDListinoValidita.IdListino ");
			outputSelect.Append("INNER JOIN STDListinoRighe ON STDListinoRighe.IdValidita = STDListinoValidita.IdValidita ");
			outputSelect.Append("JOIN MAGAnagraficaArticoli ON STDListinoRighe.CodArt = MAGAnagraficaArticoli.CodArt ");
			outputSelect.Append("WHERE 0 = 1 ");

			outputSelect.Append("ORDER BY STDListinoRighe.IdRiga ");

			#endregion


			// Same pattern for the error rows: an empty table with an integer IdRiga, an integer
			// TipoErrore and a text Descrizione.
			StringBuilder outputError = new StringBuilder();
			outputError.Append("SELECT CAST(0 AS INT) IdRiga, ");
			outputError.Append("CAST(0 AS INT) TipoErrore, ");
			outputError.Append("CAST('' AS TEXT) Descrizione ");
			outputError.AppendFormat("INTO {0} ", TempTablePlaceHolder);
			outputError.Append("FROM  STDAree ");
			outputError.Append("WHERE 0 = 1 ");

			// The negative list is a master/slave pair whose slave holds the errors linked by
			// IdRiga; the positive list is a single table with the same product columns.
			Entity.ListaControlloNegativo = CreateTempTable1N<RigaSelezioneProdottoListino, RigaErroreVariazione>("ListaControlloNegativo", outputSelect.ToString(), outputError.ToString(), relationSideMasterSlave);
			Entity.ListaControlloPositivo = CreateTempTable<RigaSelezioneProdottoListino>("ListaControlloPositivo", outputSelect.ToString());
		


			List<Int32> idRigaListinoErrati = new List<Int32>();
			List<String> errori = new List<String>();
			MessageList messageList = new MessageList();

			// CheckProdotti checks the simulation master table and fills messageList,
			// idRigaListinoErrati and errori; the markup flag is passed on, so the checks can
			// depend on the list type.
			utilityDL.CheckProdotti(messageList, Entity.Simulazione.Master.TableName, string.Empty, false, Entity.ListinoARicarico, idRigaListinoErrati,true, errori);
			List<RigaErroreVariazione> righeErrori = new List<RigaErroreVariazione>();
			// When any row is reported wrong, the simulation rows whose IdRiga appears in the
			// subquery are copied into the negative master, together with their selection and
			// state columns.
			if (idRigaListinoErrati.Count > 0)
			{
				String idRigaErrati = "SELECT idRiga FROM " + Entity.Simulazione.Master.TableName;
				#region Copia delle righe correte negativamente nella lista di controllo negativi
				StringBuilder sqlSelect = new StringBuilder();
				sqlSelect.AppendFormat("INSERT INTO {0} ", Entity.ListaControlloNegativo.Master.TableName);
				sqlSelect.Append("SELECT ");
				sqlSelect.Append("IdListino, ");
				sqlSelect.Append("IdValidita,");
				sqlSelect.Append("CodArt, ");
				sqlSelect.Append("ValoreUnitario,");
				sqlSelect.Append("PercentualeSconto1, ");
				sqlSelect.Append("PercentualeSconto2, ");
				sqlSelect.Append("PercentualeSconto3, ");
				sqlSelect.Append("PercentualeSconto4, ");
				sqlSelect.Append("ImportoSconto, ");
				sqlSelect.Append("UtilizzaScalaQta, ");
				sqlSelect.Append("CodUnMis, ");
				sqlSelect.Append("TipoArticolo, ");
				sqlSelect.Append("Descrizione, ");
				sqlSelect.Append("IdRiga, ");
				sqlSelect.Append("NrRiga, ");
				sqlSelect.Append("IsSelected, ");
				sqlSelect.Append("TempTableColumnState ");
				sqlSelect.AppendFormat("FROM {0} ", Entity.Simulazione.Master.TableName);
				sqlSelect.AppendFormat("WHERE IdRiga IN ({0})", idRigaErrati);
				db.ExecuteCommand(sqlSelect.ToString());

				#endregion
			}
			// One error row is built for each message. Message i is paired with the i-th wrong
			// IdRiga; with 3 messages and 2 ids, the third error row keeps the IdRiga that a new
			// RigaErroreVariazione starts with.
			for (int i = 0; i < messageList.Count; i++)
			{
				RigaErroreVariazione rigaErrore = new RigaErroreVariazione();
				if (i < idRigaListinoErrati.Count)
				{
					rigaErrore.IdRiga = idRigaListinoErrati[i];
				}
				rigaErrore.TipoErrore = messageList[i].Type;
				rigaErrore.Descrizione = messageList[i].Text;
				rigaErrore.State = Pellarex.EstroAF.EntityState.Added;
				righeErrori.Add(rigaErrore);
			}
			Refresh(Entity.Simulazione);
			// The error rows are marked Added, so this update inserts them into the negative slave
			// table.
			db.ExecuteUpdate(righeErrori, "SELECT * FROM " + Entity.ListaControlloNegativo.Slave.TableName);

			StringBuilder sqlDelete = new StringBuilder();
			// Any negative master row with no error row under the same IdRiga is deleted, so the
			// negative list holds only rows that have at least one error.
			sqlDelete.AppendFormat("DELETE M FROM {0} M LEFT JOIN {1} S ON M.IdRiga = S.IdRiga WHERE S.IdRiga IS NULL", Entity.ListaControlloNegativo.Master.TableName, Entity.ListaControlloNegativo.Slave.TableName);
			db.ExecuteCommand(sqlDelete.ToString());
			#region Copia delle righe corrette
			// The positive list takes the simulation rows whose CodArt is absent from the negative
			// master. Exclusion goes by article code, so one wrong row keeps every row of that
			// code out; when the negative list is empty, every simulation row is copied.
			StringBuilder sqlPositivo = new StringBuilder();
			sqlPositivo.AppendFormat("INSERT INTO {0} ", Entity.ListaControlloPositivo.TableName);
			sqlPositivo.Append("SELECT ");
			sqlPositivo.Append("IdListino, ");
			sqlPositivo.Append("IdValidita,");
			sqlPositivo.Append("CodArt, ");
			sqlPositivo.Append("ValoreUnitario,");
			sqlPositivo.Append("PercentualeSconto1, ");
			sqlPositivo.Append("PercentualeSconto2, ");
			sqlPositivo.Append("PercentualeSconto3, ");
			sqlPositivo.Append("PercentualeSconto4, ");
			sqlPositivo.Append("ImportoSconto, ");
			sqlPositivo.Append("UtilizzaScalaQta, ");
			sqlPositivo.Append("CodUnMis, ");
			sqlPositivo.Append("TipoArticolo, ");
			sqlPositivo.Append("Descrizione, ");
			sqlPositivo.Append("IdRiga, ");
			sqlPositivo.Append("NrRiga, ");
			sqlPositivo.Append("IsSelected, ");
			sqlPositivo.Append("TempTableColumnState ");
			sqlPositivo.AppendFormat("FROM {0} ", Entity.Simulazione.Master.TableName);
			sqlPositivo.Append("WHERE CodArt NOT IN ( ");
			sqlPositivo.AppendFormat("SELECT CodArt FROM {0} ", Entity.ListaControlloNegativo.Master.TableName);
			sqlPositivo.Append(") ");
			db.ExecuteCommand(sqlPositivo.ToString());
			#endregion
			// Both control lists are refreshed after the direct SQL writes and returned together
			// with the simulation.
			Refresh(Entity.ListaControlloNegativo);
			Refresh(Entity.ListaControlloPositivo);
			resultData.Data.Add(Entity.Simulazione);
			resultData.Data.Add(Entity.ListaControlloNegativo);
			resultData.Data.Add(Entity.ListaControlloPositivo);


			return resultData;
		}

		/// <summary>
		/// Applies the positive control list to the target price list. The stored procedure and the
		/// article timestamp update share one transaction, so both are committed together or rolled
		/// back together.
		/// </summary>
		protected virtual ResultEntity EseguiSalvataggio()
		{
			DataDB db = DataDBFactory.DBCreate();
			ResultEntity resultData = new ResultEntity();
			try
			{
				DataParameters dataParameters = Entity.GetDataParameters("EseguiAggiornamento");
				// Temp table names are passed to the procedure as string parameters: the positive
				// list for the product rows and the simulation slave for the quantity-scale rows.
				dataParameters.Add(new DataParameter("@VariazioneListiniMaster", DataType.String, Entity.ListaControlloPositivo.TableName));
				dataParameters.Add(new DataParameter("@VariazioneListiniSlave", DataType.String, Entity.Simulazione.Slave.TableName));

				db.Open();
				db.BeginTransaction();


				db.ExecuteStoredProc("STDListini_VariazioneSave", dataParameters);

				AggiornaUltimaModificaArticoliListinoTilby(db, Entity.DescrizioneListinoSalvataggio);

				db.CommitTransaction();
			}
			catch
			{

				// The rollback is attempted only while a transaction is still active; the
				// exception is then rethrown to the caller after the message is added.
				if (db.IsTranctionActive)
				{
					db.RollbackTransaction();
				}
				resultData.MessageList.Add(new MessageItem("Si è verificato un errore in fase di aggiornamento", -1, MessageType.Error));
				throw;
			}
			finally
			{
				// The connection is closed whether the save succeeds or fails.
				if (db.IsConnectionOpened)
				{
					db.Close();
				}
			}

			resultData.Data.Add(Entity.ListaControlloNegativo);
			resultData.Data.Add(Entity.ListaControlloPositivo);
			return resultData;
		}

		/// <summary>
		/// Sets UltimaModifica to the current local time on every article that appears in the rows
		/// of the company's configured IdListinoTilby list, limited to validities covering the
		/// application date. Nothing changes when idListino differs from that configured list.
		/// </summary>
		protected virtual void AggiornaUltimaModificaArticoliListinoTilby(DataDB db, Int32 idListino)
		{
			StringBuilder sql = new StringBuilder();
			DataParameters parameters = new DataParameters();

			parameters.Add(new DataParameter("IdListino", DataType.Int, idListino));
			parameters.Add(new DataParameter("DataApplicazione", DataType.Date, UserContext.Current.DataApplicazione));
			parameters.Add(new DataParameter("LastExecution", DataType.Date, DateTime.Now));

			sql.Clear();
			sql.Append("UPDATE AA ");
			sql.Append("SET UltimaModifica = @LastExecution ");
			sql.Append("FROM STDParametriAziendaExt PAE ");
			sql.Append("INNER JOIN STDListinoTesta LT ON PAE.IdListinoTilby = LT.IdListino ");
			// A validity matches only when DataApplicazione falls between its start and end dates,
			// both inclusive.
			sql.Append("INNER JOIN STDListinoValidita LV ON LT.IdListino = LV.IdListino AND LV.DataInizioValidita <= @DataApplicazione AND LV.DataFineValidita >= @DataApplicazione ");
			// Rows are joined on both IdListino and IdValidita, so only the rows of the matching
			// validities count.
			sql.Append("INNER JOIN STDListinoRighe LR ON LV.IdListino = LR.IdListino AND LV.IdValidita = LR.IdValidita ");
			sql.Append("INNER JOIN MAGAnagraficaArticoli AA ON LR.CodArt = AA.CodArt ");
			sql.Append("WHERE PAE.IdListinoTilby = @IdListino ");
			db.ExecuteCommand(sql.ToString(), parameters);
		}
		#endregion
	}
}
