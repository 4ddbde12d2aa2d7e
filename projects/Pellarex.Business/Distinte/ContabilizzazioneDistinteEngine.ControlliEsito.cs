/*
 * Validates the rows selected in a distinte posting wizard, prepares the temporary tables the
 * posting step reads, and records what that posting produced. Refresh fills the
 * DistinteDaContabilizzare master/detail temp table from a stored procedure. EffettuaControlli
 * then checks banks and company account parameters against the selected rows of those tables.
 * PreparaContabilizzazione uses the same selection and the SQL from
 * GetSqlPrimeNoteDaContabilizzare to build the PrimeNoteDaContabilizzare temp table. After
 * posting, AggiornaStatoDistinta derives a distinta's state by comparing scadenza counts, and the
 * AggiornaEsito overloads append outcome rows to a result table named by the caller.
 */
using Pellarex.Common;
using Pellarex.Contabilita;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;
using Pellarex.Scadenziario;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;

namespace Pellarex.Distinte
{
	public partial class ContabilizzazioneDistinteEngine : WizardEngineBase
	{
		/// <summary>
		/// Reads the selected detail rows twice. Rows with a nonzero ArrotondamentoVB require both
		/// abbuoni accounts. Rows whose CodDivisa differs from the user's base currency require
		/// both exchange-difference accounts. Each check adds at most one error, however many rows
		/// match, and adds nothing when no selected row matches.
		/// </summary>
		private void ControllaPresenzaParametriAzienda(MessageList messages)
		{
			DataDB db = DataDBFactory.DBCreate();
			ParametriAziendaConti parametriAziendaConti = AlbeTorCommon.GetParametriAziendaConti(AlbeTor);
			DataTable dataTable = new DataTable();
			// A row counts as selected when IsSelected is anything other than 0, so any nonzero
			// marking passes this filter.
			string where = "SELECT * FROM " + Entity.DistinteDaContabilizzare.Slave.TableName + " WHERE ArrotondamentoVB <> 0 " +
						"And IsSelected <> @UnSelected ";
			db.ExecuteRead(dataTable, where, new DataParameters(new DataParameter("@UnSelected", DataType.Int, (short)0)));
			if (dataTable.Rows.Count != 0)
			{
				if (String.IsNullOrWhiteSpace(parametriAziendaConti.ContoAbbuoniAttivo) || String.IsNullOrWhiteSpace(parametriAziendaConti.ContoAbbuoniPassivo))
				{
					messages.Add(new MessageItem("Impostare nei parametri azienda i conti abbuoni attivi e passivi", -1, MessageType.Error));
				}
			}
			dataTable = new DataTable();
			DataParameters parameters = new DataParameters();
			parameters.Add(new DataParameter("@DivisaBase", DataType.String, CurrentUserContext.DivisaBase(UserContext.Current)));
			parameters.Add(new DataParameter("@UnSelected", DataType.Int, (short)0));
			where = "SELECT * FROM " + Entity.DistinteDaContabilizzare.Slave.TableName + " WHERE CodDivisa <> @DivisaBase And IsSelected <> @UnSelected";
			db.ExecuteRead(dataTable, where, parameters);
			if (dataTable.Rows.Count != 0)
			{
				if (String.IsNullOrWhiteSpace(parametriAziendaConti.ContoDifferenzaCambiAttiva) || String.IsNullOrWhiteSpace(parametriAziendaConti.ContoDifferenzaCambiPassiva))
				{
					messages.Add(new MessageItem("Impostare nei parametri azienda i conti differenza cambi attiva e passiva", -1, MessageType.Error));
				}
			}
		}

		/// <summary>
		/// Returns SELECT ... INTO text that yields one prime-note row per selected distinta, or
		/// per distinta and SoggettoInfragruppo when GestioneInfragruppo is on. Causale, sezionale
		/// and dates come from parameters that PreparaContabilizzazione supplies. The INTO target
		/// is TempTablePlaceHolder rather than a concrete table name.
		/// </summary>
		private string GetSqlPrimeNoteDaContabilizzare()
		{
			StringBuilder commandText = new StringBuilder();
			// SpeseBonifico is multiplied by a correlated subquery. The subquery groups the
			// distinta's selected detail rows by anagrafica and customer bank and numbers the
			// groups with ROW_NUMBER. TOP 1, in descending order, takes the highest number, which
			// is the count of groups. For example, spese of 2.00 with three selected payee groups
			// gives 6.00. The comment is the @Commento prefix plus NumeroDistinta, cut to 50
			// characters.
			commandText.Append("SELECT M.IdDistinta, IdBancaDitta, CONVERT(VARCHAR(10), @CausaleContabile) as CodCausale, CONVERT(VARCHAR(10), @SezionaleContabile) as CodSezionale, " +
								"@DataRegistrazione as DataRegistrazione, @DataPresentazione as DataPresentazione, @DataCompetenza as DataCompetenza, @DataDocumento as DataDocumento, " +
								"CONVERT(VARCHAR(50), @Commento + NumeroDistinta) as Commento, CodContoSpese, P.GeneraMovCdc, P.GeneraMovCom, P.SezioneBilancio, P.CodRipartoAna, " +
								"SpeseBonifico = SpeseBonifico * (SELECT TOP 1 ROW_NUMBER() OVER(ORDER BY D.IdAnagrafica) " +
								"FROM COGDistinteDettaglio D ");
			commandText.AppendFormat("LEFT OUTER JOIN {0} Slave ", Entity.DistinteDaContabilizzare.Slave.TableName);
			commandText.AppendFormat("ON D.IdDistinta = Slave.IdDistinta AND D.IdAnagrafica = Slave.IdAnagrafica ");
			// Detail rows whose slave row is missing have a NULL ISSelected, so this filter drops
			// them along with unselected ones.
			commandText.Append("WHERE D.IdDistinta = M.IdDistinta AND Slave.ISSelected <> @StatoRiga ");
			if (Entity.GestioneInfragruppo())
			{
				// With infragruppo handling, each output row counts only the payee groups that
				// share its SoggettoInfragruppo. Each infragruppo row is therefore charged spese
				// only for its own groups.
				commandText.Append("AND Slave.SoggettoInfragruppo = S.SoggettoInfragruppo ");
			}
			commandText.Append("GROUP BY TipoAnagrafica, D.IdAnagrafica, D.RagioneSociale, D.IdDistinta, IdBancaCliente  " +
								"ORDER BY ROW_NUMBER() OVER(ORDER BY D.IdAnagrafica) DESC), " +
								"CommentoSpese = CASE IdBancaDitta WHEN 0 THEN '' ELSE CONVERT(VARCHAR(50), @commentoSpese) END, DescrBancaDitta, CodContoCassa, ");
			if (Entity.GestioneInfragruppo())
			{
				commandText.Append("S.SoggettoInfragruppo as Infragruppo, ");
			}
			else
			{
				// Without infragruppo handling the column is the constant 0, so the temp table
				// keeps the same columns in both modes.
				commandText.Append("0 as Infragruppo, ");
			}
			commandText.Append("M.CodDivisa ");
			commandText.AppendFormat("INTO {0} ", TempTablePlaceHolder);
			commandText.AppendFormat("FROM {0} M ", Entity.DistinteDaContabilizzare.Master.TableName);
			commandText.Append("LEFT JOIN STDBancheDitta ON M.IdBancaDitta = STDBancheDitta.IdBanca ");
			commandText.AppendFormat("LEFT JOIN STDPianoDeiConti P on CodContoSpese = P.CodConto ");
			if (Entity.GestioneInfragruppo())
			{
				// Joining the detail table repeats each master row once per detail row. The GROUP
				// BY added below collapses these back to one row per distinta and
				// SoggettoInfragruppo. Without infragruppo there is no join and no GROUP BY, so
				// each selected master row gives one row.
				commandText.AppendFormat("LEFT JOIN {0} S ON M.IdDistinta = S.IdDistinta ", Entity.DistinteDaContabilizzare.Slave.TableName);
			}
			commandText.Append("WHERE M.IsSelected <> @StatoRiga ");
			if (Entity.GestioneInfragruppo())
			{
				commandText.Append("AND S.IsSelected <> @StatoRiga ");
				commandText.Append("GROUP BY M.IdDistinta, IdBancaDitta, NumeroDistinta, CodContoSpese, P.GeneraMovCdc, P.GeneraMovCom, P.SezioneBilancio, P.CodRipartoAna, SpeseBonifico, DescrBancaDitta, " +
									"CodContoCassa, M.CodDivisa, S.SoggettoInfragruppo");
			}
			return commandText.ToString();
		}

		/// <summary>
		/// Rebuilds the DistinteDaContabilizzare master/detail temp table from the
		/// COGContabilizzazioneDistinteIncPag procedure using the wizard filters. It drops the
		/// previous tables first. An empty result adds an error, but the empty table is still
		/// stored on Entity and added to result.Data.
		/// </summary>
		private void Refresh(ResultEntity result)
		{
			if (Entity.DistinteDaContabilizzare != null)
			{
				DropTempTable(Entity.DistinteDaContabilizzare.Master);
				DropTempTable(Entity.DistinteDaContabilizzare.Slave);
			}
			DataParameters parameters = new DataParameters();
			// CodBetween returns a two-element range of distinta numbers. numero[0] and numero[1]
			// become the from and to parameters below.
			var numero = CreateDataLayer<UtilityGestionaleDataLayer>("UtilityGestionaleDataLayer").CodBetween(Entity.DalNumeroDistinta, Entity.AlNumeroDistinta, EntityHelper.GetStringLenFromAttribute(Entity, "AlNumeroDistinta"), true, "COGDistinte", "NumeroDistinta");
			parameters.Add(new DataParameter("@TipoDistintaContabilizzare", DataType.Int, Entity.TipoDistintaContabilizzare));
			parameters.Add(new DataParameter("@DallaDataDistinta", DataType.Date, Entity.DallaDataDistinta));
			parameters.Add(new DataParameter("@AllaDataDistinta", DataType.Date, Entity.AllaDataDistinta));
			parameters.Add(new DataParameter("@BancaDitta", DataType.Int, Entity.BancaDitta));
			parameters.Add(new DataParameter("@ContoCassa", DataType.String, Entity.ContoCassa));
			parameters.Add(new DataParameter("@SoloDistintePerCassa", DataType.Boolean, Entity.SoloDistintePerCassa));
			parameters.Add(new DataParameter("@DalNumeroDistinta", DataType.String, numero[0]));
			parameters.Add(new DataParameter("@AlNumeroDistinta", DataType.String, numero[1]));
			parameters.Add(new DataParameter("@Divisa", DataType.String, Entity.Divisa));
			parameters.Add(new DataParameter("@IdAnagrafica", DataType.Int, Entity.IdAnagrafica));
			// SoloAutorizzate is true exactly when the AutorizzazioneScadenze module is licensed.
			if (LicenseHelper.IsEnabled(ModuliGestionali.AutorizzazioneScadenze))
			{
				parameters.Add(new DataParameter("SoloAutorizzate", DataType.Boolean, true));

			}
			else
			{
				parameters.Add(new DataParameter("SoloAutorizzate", DataType.Boolean, false));
			}
			TempTable1N entityFilter = CreateTempTable1NSP<RigaTemporaneoDistinteDaContabilizzare, RigaScadenzaDistinteRaggruppata>("DistinteDaContabilizzare", "COGContabilizzazioneDistinteIncPag", parameters, new PropertyRelation("IdDistinta", "IdDistinta", DataType.Int), "DataDistinta", "RagioneSociale");
			if (entityFilter.Master.IsEmpty)
			{
				result.MessageList.Add(new MessageItem("Non ci sono documenti che corrispondono ai filtri di selezione impostati", -1, MessageType.Error));
			}
			// This calls the Refresh overload that takes the temp table, not this method, before
			// the table is stored on Entity.
			Refresh(entityFilter);
			Entity.DistinteDaContabilizzare = entityFilter;
			result.Data.Add(entityFilter);
		}

		/// <summary>
		/// Both checks append to the same list. The parameter check still runs when the selection
		/// check has already reported that no rows are selected.
		/// </summary>
		private void EffettuaControlli(MessageList messages)
		{
			ControllaSelezionati(messages);
			ControllaPresenzaParametriAzienda(messages);
		}
		/// <summary>
		/// Works on selected master rows only. Having no selection is an error. For each selected
		/// row it warns when FixingManuale is set but the row's CodProprieta has DivisaSuRighe.
		/// When IdBancaDitta is nonzero, the bank must exist and must have a CodiceContoContabile;
		/// a zero IdBancaDitta skips the bank check.
		/// </summary>
		private void ControllaSelezionati(MessageList messages)
		{
			DataDB db = DataDBFactory.DBCreate();
			StringBuilder commandText = new StringBuilder();
			commandText.Append("SELECT IdBancaDitta, CodProprieta, NumeroDistinta FROM " + Entity.DistinteDaContabilizzare.Master.TableName + " WHERE IsSelected <> @unSelected");
			DataTable dataTable = new DataTable();
			db.ExecuteRead(dataTable, commandText.ToString(), new DataParameter("@unSelected", DataType.Int, TempTableColumnIsSelected.Unselected));
			if (dataTable.Rows.Count == 0)
			{
				messages.Add(new MessageItem("Non ci sono righe selezionate. Occorre selezionare almeno una riga.", -1, MessageType.Error));
			}
			else
			{
				foreach (DataRow row in dataTable.Rows)
				{
					// The warning names the distinta by its NumeroDistinta and does not stop
					// processing.
					if (AlbeTorCommon.GetProprietaDocumentoContabile(AlbeTor, row.GetField<string>("CodProprieta")).DivisaSuRighe && Entity.FixingManuale)
					{
						messages.Add(new MessageItem("Non verrà utilizzato il fixing manuale per la distinta {0} in quanto presenta una proprietà con divisa sulle righe.", -1, MessageType.Warning, new string[] { row.GetField<string>("NumeroDistinta") }));
					}
					if (row.GetField<int>("IdBancaDitta") != 0)
					{
						BancaDitta bancaDitta = AlbeTorCommon.GetBancheDitta(AlbeTor, row.GetField<int>("IdBancaDitta"));
						if (bancaDitta.IsValid)
						{
							if (String.IsNullOrWhiteSpace(bancaDitta.CodiceContoContabile))
							{
								messages.Add(new MessageItem("La banca {0} non ha il codice conto contabile", -1, MessageType.Error, new string[] { bancaDitta.Descrizione }));
							}
						}
						else
						{
							messages.Add(new MessageItem("La banca con ID {0} non è presente nella tabella Banche Ditta", -1, MessageType.Error, new string[] { row.GetField<int>("IdBancaDitta").ToString() }));
						}
					}
				}
			}
		}
		/// <summary>
		/// Drops the previous PrimeNoteDaContabilizzare table, then creates a new one from
		/// GetSqlPrimeNoteDaContabilizzare with the wizard's causale, sezionale, dates and comment
		/// texts. When aggiornaEntita is true, the new table replaces the entity's reference.
		/// Otherwise it is only added to result.Data, and Entity.PrimeNoteDaContabilizzare is not
		/// reassigned.
		/// </summary>
		private void PreparaContabilizzazione(ResultEntity result, bool aggiornaEntita)
		{
			if (Entity.PrimeNoteDaContabilizzare != null)
			{
				DropTempTable(Entity.PrimeNoteDaContabilizzare);
			}
			DataParameters parameters = new DataParameters();
			parameters.Add(new DataParameter("@CausaleContabile", DataType.String, Entity.CausaleContabile));
			parameters.Add(new DataParameter("@SezionaleContabile", DataType.String, Entity.SezionaleContabile));
			parameters.Add(new DataParameter("@DataRegistrazione", DataType.Date, Entity.DataRegistrazione));
			parameters.Add(new DataParameter("@DataPresentazione", DataType.Date, Entity.DataPresentazione));
			parameters.Add(new DataParameter("@DataCompetenza", DataType.Date, Entity.DataCompetenza));
			parameters.Add(new DataParameter("@DataDocumento", DataType.Date, Entity.DataDocumento));
			// @StatoRiga carries the unselected marker used by every IsSelected filter in the
			// generated SQL.
			parameters.Add(new DataParameter("@StatoRiga", DataType.Int, TempTableColumnIsSelected.Unselected));
			// For incassi the spese comment is a single space. Only payments get the "Spese per
			// bonifico " prefix. The SQL blanks it entirely when IdBancaDitta is 0.
			if (Entity.TipoDistintaContabilizzare == TipoDistintaDaContabilizzare.DistintaIncassi)
			{
				parameters.Add(new DataParameter("@Commento", DataType.String, new TextItem("Incasso distinta ", -1).ToString()));
				parameters.Add(new DataParameter("@CommentoSpese", DataType.String, (new TextItem(" ", -1).ToString())));
			} else
            {
				parameters.Add(new DataParameter("@Commento", DataType.String, new TextItem("Pagamento distinta ", -1).ToString()));
				parameters.Add(new DataParameter("@CommentoSpese", DataType.String, (new TextItem("Spese per bonifico ", -1).ToString())));
			}
			var entityFilter = CreateTempTable<RigaTemporaneoPrimeNoteDaContabilizzare>("PrimeNoteDaContabilizzare", GetSqlPrimeNoteDaContabilizzare(), parameters);
			Refresh(entityFilter);
			AddFeedback("Preparazione Prime Note da Contabilizzare ");
			AddFeedback("Calcolo Spese contabilizzazione ");
			if (aggiornaEntita)
			{
				Entity.PrimeNoteDaContabilizzare = entityFilter;
			}
			else
			{
				result.Data.Add(entityFilter);
			}
		}

		/// <summary>
		/// Checks one prime-note row. A payment distinta with nonzero SpeseBonifico must have a
		/// CodContoSpese. A row in a non-base currency needs both exchange-difference accounts.
		/// Each error names numeroDistinta, so one row can add up to two errors.
		/// </summary>
		private void ControllaSpese(MessageList messageList, RigaTemporaneoPrimeNoteDaContabilizzare row, string numeroDistinta)
		{
			if (Entity.TipoDistintaContabilizzare == TipoDistintaDaContabilizzare.DistintaPagamenti &&
				row.SpeseBonifico != 0 && String.IsNullOrWhiteSpace(row.CodContoSpese))
			{
				AddFeedback("Controllo esistenza conto spese bonifico");
				messageList.Add(new MessageItem("La distinta numero {0} ha delle spese bonifico ma non ha il codice conto spese", -1, MessageType.Error, new string[] { numeroDistinta }));
			}
			//sono su divisa estera, controlli conti differenze cambi
			if (row.CodDivisa != CurrentUserContext.DivisaBase(UserContext.Current))
			{
				ParametriAziendaConti parametriAziendaConti = AlbeTorCommon.GetParametriAziendaConti(AlbeTor);
				if (String.IsNullOrWhiteSpace(parametriAziendaConti.ContoDifferenzaCambiAttiva) || String.IsNullOrWhiteSpace(parametriAziendaConti.ContoDifferenzaCambiPassiva))
				{
					AddFeedback("Controllo esistenza conto differenza cambi");
					messageList.Add(new MessageItem("La distinta numero {0} è in divisa ma nei parametri azienda non sono stati codificati i conti per le differenze cambi", -1, MessageType.Error, new string[] { numeroDistinta }));
				}
			}
		}

		/// <summary>
		/// Sets distinta.StatoDistinta from three counts. The first is the total scadenze of the
		/// distinta. The second, righe, is the number of selected detail rows that match scadenze
		/// already present in COGPRIMENOTERCONT with the same CodConto. The third is the number of
		/// scadenzeContabilizzate. The db argument is used only for the count query.
		/// </summary>
		private void AggiornaStatoDistinta(DistinteIncassiPagamentiEntity distinta, TipologiaDocumento tipoDocumento, ScadenzeDataLayer scadenzeDistinta, List<RigaPrimeNoteContabilizzate> scadenzeContabilizzate, DataDB db)
		{
			int countRigheScadenzaDistinta = scadenzeDistinta.ReadScadenzeDistinta(distinta.IdDistinta).Count;
			DataParameters parameters = new DataParameters(new DataParameter("@IdDistinta", DataType.Int, distinta.IdDistinta));
			parameters.Add(new DataParameter("@UnSelected", DataType.Int, (int)TempTableColumnIsSelected.Unselected));
			StringBuilder query = new StringBuilder();
			query.Append("SELECT COUNT(*) ");
			query.AppendFormat("FROM {0} R ", Entity.DistinteDaContabilizzare.Slave.TableName);
			// The inner join keeps only scadenze whose opening is linked from COGPRIMENOTERCONT.
			// The CodConto condition also requires the temp row and the accounting row to use the
			// same account.
			query.Append("LEFT JOIN COGScadenze S ON R.IdDistinta = S.IdDistinta AND R.IdAnagrafica = S.IdAnagrafica " +
						"INNER JOIN COGPRIMENOTERCONT  ON  s.linkApertura = COGPRIMENOTERCONT.IdScadenza " +
						"WHERE R.IdDistinta = @IdDistinta AND IsSelected <> @UnSelected and R.CodConto = COGPrimeNoteRCont.CodConto ");
			// TipoDocumento 24 is used for payment distinte and 23 otherwise. For payments with
			// AutorizzazioneScadenze licensed, the authorization state must also match.
			if (Entity.TipoDistintaContabilizzare == TipoDistintaDaContabilizzare.DistintaPagamenti)
			{
				query.Append("AND TipoDocumento = 24 ");
				if (LicenseHelper.IsEnabled(ModuliGestionali.AutorizzazioneScadenze))
				{
					query.Append("AND R.StatoAutorizzScad = S.StatoAutorizzScad ");
				}
			}
			else
			{
				query.Append("AND TipoDocumento = 23 ");
			}
			if (LicenseHelper.IsEnabled(ModuliGestionali.AutorizzazioneScadenze) && (Entity.TipoDistintaContabilizzare == TipoDistintaDaContabilizzare.DistintaPagamenti))
			{
				query.Append("AND R.StatoAutorizzScad = S.StatoAutorizzScad ");
				query.Append("AND TipoDocumento = 24 ");
			}
			int righe = db.ExecuteScalar<int>(query.ToString(), parameters: parameters);
			// With no posted scadenze, every scadenza must be matched. For example, 5 scadenze and
			// righe 5 gives ContabilizzataDefinitiva for ContoCorrente or
			// ContabilizzataProvvisoria otherwise. Righe 4 gives ContabilizzataParziale.
			if (scadenzeContabilizzate.Count == 0)
			{
				if (countRigheScadenzaDistinta == righe)
				{
					distinta.StatoDistinta = Entity.TipoPrimaNota == TipoPrimaNota.ContoCorrente ? TipoStatoDistinteIncassiPagamenti.ContabilizzataDefinitiva : TipoStatoDistinteIncassiPagamenti.ContabilizzataProvvisoria;
				}
				else
				{
					distinta.StatoDistinta = TipoStatoDistinteIncassiPagamenti.ContabilizzataParziale;
				}
			}
			else
			{
				// Matched rows plus posted scadenze must cover all scadenze; for example, 5
				// scadenze with righe 3 and 2 posted qualifies. The state then depends on the
				// TipoDocumento of the posted items. All AperturaPartitaAvere gives Definitiva for
				// ContoCorrente, else TotaleMista. All AperturaPartitaDare gives Provvisoria for
				// Sospeso, else TotaleMista. Any Fattura or Nota gives Parziale, and anything else
				// gives TotaleMista.
				if (countRigheScadenzaDistinta == righe + scadenzeContabilizzate.Count)
				{
					if (scadenzeContabilizzate.All(s => s.TipoDocumento == TipologiaDocumento.AperturaPartitaAvere))
					{
						distinta.StatoDistinta = Entity.TipoPrimaNota == TipoPrimaNota.ContoCorrente ? TipoStatoDistinteIncassiPagamenti.ContabilizzataDefinitiva : TipoStatoDistinteIncassiPagamenti.ContabilizzataTotaleMista;
					}
					else if (scadenzeContabilizzate.All(s => s.TipoDocumento == TipologiaDocumento.AperturaPartitaDare))
					{
						distinta.StatoDistinta = Entity.TipoPrimaNota == TipoPrimaNota.Sospeso ? TipoStatoDistinteIncassiPagamenti.ContabilizzataProvvisoria : TipoStatoDistinteIncassiPagamenti.ContabilizzataTotaleMista;
					}
					else if(scadenzeContabilizzate.Any(s => s.TipoDocumento == TipologiaDocumento.Fattura || s.TipoDocumento == TipologiaDocumento.Nota))
					{
						distinta.StatoDistinta = TipoStatoDistinteIncassiPagamenti.ContabilizzataParziale;
					}
					else
					{
						distinta.StatoDistinta = TipoStatoDistinteIncassiPagamenti.ContabilizzataTotaleMista;
					}
				}
				else
				{
					distinta.StatoDistinta = TipoStatoDistinteIncassiPagamenti.ContabilizzataParziale;
				}
			}
		}

		/// <summary>
		/// Appends one outcome row for a posted prima nota, copying header fields from entity into
		/// tabellaEsito. The id is a separate argument; the two-argument overload passes
		/// entity.IdPrimaNota. The insert uses a new DataDB from DataDBFactory, not a connection
		/// supplied by the caller.
		/// </summary>
		private void AggiornaEsito(string tabellaEsito, PrimaNotaContabileEntity entity, int idPrimaNota)
		{
			StringBuilder query = new StringBuilder();
			query.AppendFormat("INSERT INTO {0} ", tabellaEsito);
			query.Append("(CodCausale, SezionaleIva, DataRegistrazione, DataDocumento, Commento, Riferimento, NumeroDocumento, Protocollo, Partita, IdPrimaNota, Infragruppo) ");
			query.Append("VALUES (@codCausale, @codSezionale, @dataRegistrazione, @dataDocumento, @commento, @riferimento, @numeroDocumento, @protocollo, @partita, @idPrimaNota, @infragruppo) ");
			DataParameters parameters = new DataParameters();
			parameters.Add(new DataParameter("@codCausale", DataType.String, entity.CausaleContabile));
			parameters.Add(new DataParameter("@codSezionale", DataType.String, entity.SezionaleIva));
			parameters.Add(new DataParameter("@dataRegistrazione", DataType.Date, entity.DataRegistrazione));
			parameters.Add(new DataParameter("@dataDocumento", DataType.Date, entity.DataDocumento));
			parameters.Add(new DataParameter("@commento", DataType.String, entity.Commento));
			parameters.Add(new DataParameter("@riferimento", DataType.String, entity.Riferimento));
			parameters.Add(new DataParameter("@numeroDocumento", DataType.String, entity.NumeroDocumento));
			parameters.Add(new DataParameter("@protocollo", DataType.Int, entity.Protocollo));
			parameters.Add(new DataParameter("@partita", DataType.String, entity.Partita));
			parameters.Add(new DataParameter("@idPrimaNota", DataType.String, idPrimaNota));
			parameters.Add(new DataParameter("@infragruppo", DataType.Boolean, entity.Infragruppo));
			DataDBFactory.DBCreate().ExecuteCommand(query.ToString(), parameters);
		}

		/// <summary>
		/// Writes a reduced outcome row for a distinta. It uses DataDistinta as the registration
		/// date and the fixed comment "Distinta". IdDistinta goes into the IdPrimaNota column.
		/// </summary>
		private void AggiornaEsito(string tabellaEsito, DistinteIncassiPagamentiEntity entity)
		{
			StringBuilder query = new StringBuilder();
			query.AppendFormat("INSERT INTO {0} ", tabellaEsito);
			query.Append("(DataRegistrazione, Commento, NumeroDocumento, IdPrimaNota) ");
			query.Append("VALUES (@dataRegistrazione, @commento, @numeroDocumento, @idPrimaNota) ");
			DataParameters parameters = new DataParameters();
			parameters.Add(new DataParameter("@dataRegistrazione", DataType.Date, entity.DataDistinta));
			parameters.Add(new DataParameter("@commento", DataType.String, "Distinta"));
			parameters.Add(new DataParameter("@numeroDocumento", DataType.String, entity.NumeroDistinta));
			parameters.Add(new DataParameter("@idPrimaNota", DataType.String, entity.IdDistinta));
			DataDBFactory.DBCreate().ExecuteCommand(query.ToString(), parameters);
		}

		private void AggiornaEsito(string tabellaEsito, PrimaNotaContabileEntity entity)
		{
			AggiornaEsito(tabellaEsito, entity, entity.IdPrimaNota);
		}

		/// <summary>
		/// Appends one message row linked to idPrimaNota, storing the MessageType as its integer
		/// value in TipoErrore. Repeated calls for the same id add separate rows.
		/// </summary>
		private void AggiornaEsitoNegativoSlave(string tabellaEsitoNegativoSlave, int idPrimaNota, string messaggio, MessageType tipoMessaggio)
		{
			StringBuilder query = new StringBuilder();
			query.Clear();
			query.AppendFormat("INSERT INTO {0} (idPrimaNota, Messaggio, TipoErrore) ", tabellaEsitoNegativoSlave);
			query.Append("VALUES (@idPrimaNota, @messaggio, @tipoErrore) ");
			DataParameters parameters = new DataParameters();
			parameters.Add(new DataParameter("@messaggio", DataType.String, messaggio));
			parameters.Add(new DataParameter("@idPrimaNota", DataType.Int, idPrimaNota));
			parameters.Add(new DataParameter("@tipoErrore", DataType.Int, tipoMessaggio));
			DataDBFactory.DBCreate().ExecuteCommand(query.ToString(), parameters);
		}
	}
}
