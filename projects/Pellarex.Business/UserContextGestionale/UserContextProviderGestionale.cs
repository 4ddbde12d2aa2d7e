/*
 * Builds the per-user context at login for the management application. OnInitApplicationData first
 * reads company parameters into context data and named FormatInfo entries. It then makes sure a
 * fiscal year covers the login date, creating the year and its document numbering inside one
 * transaction when none exists. Depending on the licensed modules, it loads the analytic and
 * consolidation account masks and rewrites three per-user tables (agents, consolidation, time
 * sheet) from the entries currently in UserContext.Current. The three table methods follow one
 * pattern: find the header by login, delete its rows, create or update the header on the first
 * matching key, append rows, and delete the header when no key matches.
 */
using System;
using System.Text;
using System.Data;

using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Factories;

using Pellarex.Common;
using Pellarex.Servizi;

namespace UserContextGestionale
{
	public class UserContextProviderGestionale : ContextProviderServer
	{
		/// <summary>
		/// Only the date part of DataApplicazione is kept, so the fiscal-year lookup and any year
		/// creation ignore the time of day. Company parameters load before the fiscal year, so
		/// invalid parameters end the login before any year is created. Module steps run only when
		/// licensed. The analytic step runs when either cost centres or revenue centres are
		/// enabled.
		/// </summary>
		protected override void OnInitApplicationData(UserContext context)
		{
			DateTime dataIniziale = context.DataApplicazione.Date;
			
			InitDaParametriAzienda(context);
			InitDaEsercizio(context, dataIniziale);
			
			if (LicenseHelper.IsEnabled(ModuliGestionali.Agenti))
			{
				InitAgenti(context);
			}

			if (LicenseHelper.IsEnabled(ModuliGestionali.CentriDiCosto) || LicenseHelper.IsEnabled(ModuliGestionali.CentriRicavo))
			{
				InitDaParametriAziendaAnalitica(context);
			}

			if (LicenseHelper.IsEnabled(ModuliGestionali.MultiAzienda))
			{
				InitDaParametriAziendaConsolidati(context);
				InitSicurezzaConsolidati(context);
			}
			if (LicenseHelper.IsEnabled(ModuliGestionali.TimeSheet))
			{
				InitSicurezzaTimeSheet(context);
			}
		}

		/// <summary>
		/// Copies company-level settings into context data and registers the named number formats
		/// used to display values. Both the parameter set and its base currency must be valid.
		/// Otherwise an ApplicationLoginException stops the login before any format is added.
		/// </summary>
		private void InitDaParametriAzienda(UserContext context)
		{
			ParametriAziendaMagazzino parametriAzienda = AlbeTorCommon.GetParametriAziendaMagazzino(AlbeTor);
			ParametriAziendaDistintaBase paraDb = AlbeTorCommon.GetParametriAziendaDistintaBase(AlbeTor);

			if (parametriAzienda.IsValid)
			{
				context.RagioneSociale = parametriAzienda.RagioneSociale;
                context.SetData("CodDivisaBase", parametriAzienda.DivisaBase);
                context.SetData("MaskConto", parametriAzienda.MaskConto);
                context.SetData("TipoRicerca", parametriAzienda.TipoRicerca);
                context.SetData("TipoDecodifica", parametriAzienda.TipoDecodifica);
                context.SetData("TipoDecodificaPianoDeiConti", parametriAzienda.TipoDecodificaPianoDeiConti);
                context.SetData("TipoRicercaPianoDeiConti", parametriAzienda.TipoRicercaPianoDeiConti);

				if (parametriAzienda.ValutaBase.IsValid)
				{
					// Valuta is set through the indexer, so an entry already present is
					// overwritten. Every key below goes through Add instead.
					context.FormatInfoList["Valuta"] = parametriAzienda.ValutaBase.FormatInfoValuta;
					context.FormatInfoList.Add("ValutaBase", parametriAzienda.ValutaBase.FormatInfoValuta);
					context.FormatInfoList.Add("ValoreUnitario", parametriAzienda.ValutaBase.FormatInfoValoreUnitario);

					// Uses the base currency symbol but the warehouse value precision instead of
					// the currency's own decimals. For example, PrecisioneValoriMagazzino 4 gives
					// four decimals with the same symbol.
					context.FormatInfoList.Add("ValoreMagazzino", new Pellarex.EstroAF.FormatInfo() { DecimalNumber = parametriAzienda.PrecisioneValoriMagazzino, Symbol = parametriAzienda.ValutaBase.FormatInfoValuta.Symbol });
					context.FormatInfoList.Add("ValoreProduzione", parametriAzienda.ValutaBase.FormatInfoValuta);
					context.FormatInfoList.Add("ValoreUnitarioProduzione", new Pellarex.EstroAF.FormatInfo() { DecimalNumber = parametriAzienda.PrecisioneValoriProduzione, Symbol = parametriAzienda.ValutaBase.FormatInfoValuta.Symbol });

					context.FormatInfoList.Add("ImportoSconto", parametriAzienda.ValutaBase.FormatInfoValuta);
					context.FormatInfoList.Add("PercentualeSconto", new FormatInfo() { DecimalNumber = parametriAzienda.PercentualeSconto, Symbol = "%" });
					// These precisions are fixed in code rather than read from the company
					// parameters: 2 here, 5 for production quantity and analytic percentage, and 2
					// for the quality coefficient.
					context.FormatInfoList.Add("PercentualeProduzione", new FormatInfo() { DecimalNumber = 2, Symbol = "%" });

					// Quantities have an empty symbol, so they carry no unit mark. Each precision
					// comes from its own company parameter.
					context.FormatInfoList.Add("Quantita", new FormatInfo() { DecimalNumber = parametriAzienda.PrecisioneQuantita, Symbol = "" });
                    context.FormatInfoList.Add("QuantitaMagazzino", new FormatInfo() { DecimalNumber = parametriAzienda.PrecisioneQuantitaMagazzino, Symbol = "" });
                    context.FormatInfoList.Add("QuantitaProduzione", new FormatInfo() { DecimalNumber = 5, Symbol = "" });
					context.FormatInfoList.Add("FattoreConversione", new FormatInfo() { DecimalNumber = parametriAzienda.PrecisioneFattoreConversione, Symbol = "" });
					context.FormatInfoList.Add("QuantitaUnitaMisura", new FormatInfo() { DecimalNumber = parametriAzienda.PrecisioneQtaUnitaMisura, Symbol = "" });

					context.FormatInfoList.Add("Fixing", new FormatInfo() { DecimalNumber = parametriAzienda.PrecisioneCambio, Symbol = "" });
					
					// The C# literal yields the pattern hh\:mm\:ss, with each colon escaped by a
					// backslash.
					context.FormatInfoList.Add("Time", new FormatInfo() { ShortTimePattern = "hh\\:mm\\:ss", TimeSeparator = ":" });
					
					context.FormatInfoList.Add("PercentualeAnalitica", new FormatInfo() { DecimalNumber = 5, Symbol = "%" });

					// Value discounts take the unit-value format when discounts apply per unit,
					// and the plain currency format otherwise.
					if (parametriAzienda.ScontoAValoreUnitario)
					{
						context.FormatInfoList.Add("ScontoAValore", parametriAzienda.ValutaBase.FormatInfoValoreUnitario);
					}
					else
					{
						context.FormatInfoList.Add("ScontoAValore", parametriAzienda.ValutaBase.FormatInfoValuta);
					}

					context.FormatInfoList.Add("Peso", new FormatInfo() { DecimalNumber = parametriAzienda.PrecisionePeso, Symbol = "" });
					context.FormatInfoList.Add("CoefficienteQualita", new FormatInfo() { DecimalNumber = 2, Symbol = "" });
                }
                else
                {
					throw new ApplicationLoginException("Divisa base non definita o assente");
				}
			}
			else
			{
				throw new ApplicationLoginException("Parametri non definiti");
			}
		}


		/// <summary>
		/// Stores only the analytic account mask. Invalid analytic parameters abort the login.
		/// </summary>
		private void InitDaParametriAziendaAnalitica(UserContext context)
		{
			ParametriAziendaAnalitica parametriAzienda = AlbeTorCommon.GetParametriAziendaAnalitica(AlbeTor);

			if (parametriAzienda.IsValid)
			{
				context.SetData("MaskContoAnalitica", parametriAzienda.MaskContoAnalitica);
			}
			else
			{
				throw new ApplicationLoginException("Parametri Analitica non definiti");
			}
		}



		/// <summary>
		/// Looks up the fiscal year that contains the date. When none is found, it creates the year
		/// and its numbering on a fresh connection between BeginTransaction and CommitTransaction.
		/// The year's start and end dates are then published into the context.
		/// </summary>
		private void InitDaEsercizio(UserContext context, DateTime dataApplicazione)
		{
			Esercizio esercizio = AlbeTorCommon.GetEsercizio(AlbeTor, dataApplicazione);

			if (!esercizio.IsValid)
			{
				DataDB db = DataDBFactory.DBCreate();
				try
				{
					db.Open();
					db.BeginTransaction();
					// The year is created before its numbering, and both use the same login date.
					esercizio = CreaEsercizio(db, dataApplicazione);
					CreaNumerazioni(db, dataApplicazione);
					db.CommitTransaction();
				}
				catch
				{
					// The IsConnectionOpened check covers a failure inside Open itself, where no
					// transaction exists to roll back. The exception is rethrown either way, so
					// the login fails, and the connection is closed in every case.
					if (db.IsConnectionOpened)
						db.RollbackTransaction();
					throw;
				}
				finally
				{
					db.Close();
				}
			}

			// At this point esercizio is either the year found by the first lookup or the reloaded
			// year returned by CreaEsercizio.
			context.SetData("DataInizioEsercizio", esercizio.DataInizio);
			context.SetData("DataFineEsercizio", esercizio.DataFine);
		}


		/// <summary>
		/// Creates the data layer by name and passes it the open connection, so the numbering is
		/// written through the caller's connection and transaction.
		/// </summary>
		private void CreaNumerazioni(DataDB db, DateTime dataApplicazione)
		{
			NumerazioneDocumentoDataLayer ndLayer = CreateDataLayer<NumerazioneDocumentoDataLayer>("NumerazioneDocumentoDataLayer");
			ndLayer.CreaNumerazione(db, dataApplicazione);
		}


		/// <summary>
		/// Reads a new entity from the engine and sets its start and end dates. It then runs the
		/// entity check and saves only when the entity is validated. Finally it re-reads the year
		/// through AlbeTorCommon, so the caller gets it in the same form as a normal lookup.
		/// </summary>
		private Esercizio CreaEsercizio(DataDB db, DateTime dataApplicazione)
		{
			EserciziEngine eserciziEngine = CreateEngine<EserciziEngine>("Esercizi");
			EserciziEntity entity = eserciziEngine.ExecuteRead<EserciziEntity>();

			// Looks up the fiscal year that contains the login date one year earlier. If one
			// exists, the new year copies its span shifted by one year, so a year running July to
			// June stays July to June. AddYears turns 29 February into 28 February.
			Esercizio eserciziocurr = AlbeTorCommon.GetEsercizio(AlbeTor, dataApplicazione.AddYears(-1));
			// Example: login on 10 Oct 2024, and the year found for 10 Oct 2023 runs 1 Jul 2023 to
			// 30 Jun 2024. The new year is then 1 Jul 2024 to 30 Jun 2025, which contains the
			// login date.
			if (eserciziocurr.IsValid)
			{
				entity.DataInizio = eserciziocurr.DataInizio.AddYears(1);
				entity.DataFine = eserciziocurr.DataFine.AddYears(1);
				// Only years derived from a previous one are flagged as temporary and as needing a
				// warehouse update. The calendar-year branch leaves both flags at the entity's
				// defaults.
				entity.MagazzinoDaAggiornare = true;
				entity.EsercizioTemporaneo = true;
			}
			else
			{
				// With no previous year, the new year is the calendar year of the login. For
				// example, a login on 15 Mar 2024 gives 1 Jan 2024 to 31 Dec 2024.
				entity.DataInizio = new DateTime(dataApplicazione.Year, 1, 1);
				entity.DataFine = new DateTime(dataApplicazione.Year, 12, 31);
			}

			eserciziEngine.ExecuteCheckEntity();
			// When the check fails, the login is refused. The message quotes the dates of the
			// previous-year lookup, not those of the rejected year.
			if (entity.IsValidated)
			{
				eserciziEngine.ExecuteUpdate();
			}
			else
			{
				throw new ApplicationLoginException(string.Format("Non è stato possibile creare l'esercizio {0} in quanto già definito per il periodo {1} - {2}. Accedere in un periodo valido e controllare la definizione degli esercizi", dataApplicazione.Year, eserciziocurr.DataInizio.ToString("dd/MM/yyyy"), eserciziocurr.DataFine.ToString("dd/MM/yyyy")));
			}

			return AlbeTorCommon.GetEsercizio(AlbeTor, dataApplicazione);
		}


		/// <summary>
		/// Rebuilds the agent list stored for the logged-in user in ATTUtentiAgentiTesta and
		/// ATTUtentiAgentiRighe. The list comes from context entries whose key contains "agente".
		/// Each such entry becomes one row, with its value as IdAgente and IdRiga numbered from 1.
		/// </summary>
		private void InitAgenti(UserContext context)
		{
			StringBuilder sqlInsertTesta = new StringBuilder();
			StringBuilder sqlInsertRighe = new StringBuilder();
			StringBuilder sqlUpdateTesta = new StringBuilder();

			DataDB db = DataDBFactory.DBCreate();
			DataParameters paramTesta = new DataParameters();

			DataTable tmp = new DataTable();
			int idUtenteAgente = 0;
			bool add = false;
			int idRiga = 0;

			sqlInsertRighe.Append("INSERT INTO ATTUtentiAgentiRighe (IdUtenteAgente, IdRiga, IdAgente) ");
			sqlInsertRighe.Append("VALUES (@IdUtenteAgente, @IdRiga, @IdAgente) ");

			sqlInsertTesta.Append("INSERT INTO ATTUtentiAgentiTesta (IdUtenteAgente, UtenteLogin, UtenteInserimento, Utente, UltimaModifica, DataInserimento) ");
			sqlInsertTesta.Append("VALUES (@IdUtenteAgente, @UtenteLogin, @UtenteInserimento, @Utente, @UltimaModifica, @DataInserimento) ");

			sqlUpdateTesta.Append("UPDATE ATTUtentiAgentiTesta SET Utente = @Utente, UltimaModifica = @UltimaModifica ");
			sqlUpdateTesta.Append("WHERE IdUtenteAgente = @IdUtenteAgente ");

			// An existing header is found by login name, and its rows are deleted so they can be
			// rebuilt from the current context.
			db.ExecuteRead(tmp, "SELECT IdUtenteAgente FROM ATTUtentiAgentiTesta WHERE UtenteLogin = @Utente", new DataParameter("@Utente", DataType.String, context.User));

			if (tmp.Rows.Count != 0)
			{
				idUtenteAgente = DataTableHelper.GetField<int>(tmp.Rows[0], "IdUtenteAgente");
				db.ExecuteCommand("DELETE FROM ATTUtentiAgentiRighe WHERE IdUtenteAgente = @IdUtenteAgente", new DataParameter("@IdUtenteAgente", DataType.Int, idUtenteAgente));
			}

			tmp = new DataTable();
			// WHERE 1 = 0 returns no rows, only the table's columns, so NewRow below produces rows
			// with the right schema.
			db.ExecuteRead(tmp, "SELECT * FROM ATTUtentiAgentiRighe WHERE 1 = 0");

			foreach (StoreContextValue item in UserContext.Current)
			{
				if (item.Key.Contains("agente"))
				{
					// The add flag makes the header insert or update happen exactly once, on the
					// first matching key, and only if some key matches.
					if (!add)
					{
						if (idUtenteAgente == 0)
						{
							// The new id is the current maximum plus one, or 1 on an empty table
							// thanks to ISNULL. For example, a maximum of 7 gives 8. A new header
							// gets a null Utente and the null-date value for UltimaModifica.
							idUtenteAgente = (int)db.ExecuteScalar("SELECT ISNULL(MAX(IdUtenteAgente),0) + 1 FROM ATTUtentiAgentiTesta ", (DataParameters)null);
							paramTesta.Add(new DataParameter("@IdUtenteAgente", DataType.Int, idUtenteAgente));
							paramTesta.Add(new DataParameter("@UtenteLogin", DataType.String, UserContext.Current.User));
							paramTesta.Add(new DataParameter("@UtenteInserimento", DataType.String, UserContext.Current.User));
							paramTesta.Add(new DataParameter("@DataInserimento", DataType.Date, DateTime.Now));
							paramTesta.Add(new DataParameter("@Utente", DataType.String, null));
							paramTesta.Add(new DataParameter("@UltimaModifica", DataType.Date, DBHelper.NullDateValue));

							db.ExecuteCommand(sqlInsertTesta.ToString(), paramTesta);
						}
						else
						{
							// An existing header keeps its insertion data. Only Utente and
							// UltimaModifica are set, to the current user and the current time.
							paramTesta.Add(new DataParameter("@IdUtenteAgente", DataType.Int, idUtenteAgente));
							paramTesta.Add(new DataParameter("@Utente", DataType.String, UserContext.Current.User));
							paramTesta.Add(new DataParameter("@UltimaModifica", DataType.Date, DateTime.Now));

							db.ExecuteCommand(sqlUpdateTesta.ToString(), paramTesta);
						}
						add = true;
					}

					idRiga++;

					DataRow row = tmp.NewRow();
					row["IdUtenteAgente"] = idUtenteAgente;
					row["IdRiga"] = idRiga;
					row["IdAgente"] = item.value;
					tmp.Rows.Add(row);
				}
			}

			// When no key matched but a header existed, the header is deleted (its rows are
			// already gone) and nothing else is written. When neither exists, nothing is written
			// at all.
			if (!add && idUtenteAgente != 0)
			{
				db.ExecuteCommand("DELETE FROM ATTUtentiAgentiTesta WHERE IdUtenteAgente = @IdUtenteAgente", new DataParameter("@IdUtenteAgente", DataType.Int, idUtenteAgente));
				return;
			}

			// All new rows are saved in one batch through ExecuteUpdate, after the header has been
			// written.
			if(tmp.Rows.Count != 0)
				db.ExecuteUpdate(tmp, "SELECT * FROM ATTUtentiAgentiRighe");

		}

		/// <summary>
		/// Stores only the consolidation account mask. Invalid consolidation parameters abort the
		/// login.
		/// </summary>
		private void InitDaParametriAziendaConsolidati(UserContext context)
		{
			ParametriAziendaConsolidati p = AlbeTorCommon.GetParametriAziendaConsolidati(AlbeTor);
			if (p.IsValid)
			{
				context.SetData("MaskContoConsolidato", p.MaskContoConsolidato);
			}
			else
			{
				throw new ApplicationLoginException("Parametri Bilanci Consolidati non definiti");
			}
		}

		/// <summary>
		/// Applies the agent-table pattern to CNSUtentiTesta and CNSUtentiRighe, using keys that
		/// contain consolidaticausali or consolidatiaziende. Each value is split on commas into one
		/// row per piece. IdRiga keeps counting across all matching keys, so row numbers stay
		/// unique for the user.
		/// </summary>
		private void InitSicurezzaConsolidati(UserContext context)
		{
			StringBuilder sqlInsertRighe = new StringBuilder();
			StringBuilder sqlInsertTesta = new StringBuilder();
			StringBuilder sqlUpdateTesta = new StringBuilder();

			DataDB db = DataDBFactory.DBCreate();
			DataParameters paramTesta = new DataParameters();

			DataTable tmp = new DataTable();
			int idUtente = 0;
			bool add = false;
			int idRiga = 0;

			sqlInsertRighe.Append("INSERT INTO CNSUtentiRighe (IdUtente, IdRiga, Tipo, Valore) ");
			sqlInsertRighe.Append("VALUES (@IdUtente, @IdRiga, @Tipo, @Valore) ");

			sqlInsertTesta.Append("INSERT INTO CNSUtentiTesta (IdUtente, UtenteLogin, UtenteInserimento, Utente, UltimaModifica, DataInserimento) ");
			sqlInsertTesta.Append("VALUES (@IdUtente, @UtenteLogin, @UtenteInserimento, @Utente, @UltimaModifica, @DataInserimento) ");

			sqlUpdateTesta.Append("UPDATE CNSUtentiTesta SET Utente = @Utente, UltimaModifica = @UltimaModifica ");
			sqlUpdateTesta.Append("WHERE IdUtente = @IdUtente ");

			db.ExecuteRead(tmp, "SELECT IdUtente FROM CNSUtentiTesta WHERE UtenteLogin = @Utente", new DataParameter("@Utente", DataType.String, context.User));

			if (tmp.Rows.Count != 0)
			{
				idUtente = DataTableHelper.GetField<int>(tmp.Rows[0], "IdUtente");
				db.ExecuteCommand("DELETE FROM CNSUtentiRighe WHERE IdUtente = @IdUtente", new DataParameter("@IdUtente", DataType.Int, idUtente));
			}

			tmp = new DataTable();
			db.ExecuteRead(tmp, "SELECT * FROM CNSUtentiRighe WHERE 1 = 0");

			foreach (StoreContextValue item in UserContext.Current)
			{
				if (item.Key.Contains("consolidaticausali") || item.Key.Contains("consolidatiaziende"))
				{
					if (!add)
					{
						if (idUtente == 0)
						{
							idUtente = (int)db.ExecuteScalar("SELECT ISNULL(MAX(IdUtente),0) + 1 FROM CNSUtentiTesta ", (DataParameters)null);
							paramTesta.Add(new DataParameter("@IdUtente", DataType.Int, idUtente));
							paramTesta.Add(new DataParameter("@UtenteLogin", DataType.String, UserContext.Current.User));
							paramTesta.Add(new DataParameter("@UtenteInserimento", DataType.String, UserContext.Current.User));
							paramTesta.Add(new DataParameter("@DataInserimento", DataType.Date, DateTime.Now));
							paramTesta.Add(new DataParameter("@Utente", DataType.String, null));
							paramTesta.Add(new DataParameter("@UltimaModifica", DataType.Date, DBHelper.NullDateValue));

							db.ExecuteCommand(sqlInsertTesta.ToString(), paramTesta);
						}
						else
						{
							paramTesta.Add(new DataParameter("@IdUtente", DataType.Int, idUtente));
							paramTesta.Add(new DataParameter("@Utente", DataType.String, UserContext.Current.User));
							paramTesta.Add(new DataParameter("@UltimaModifica", DataType.Date, DateTime.Now));

							db.ExecuteCommand(sqlUpdateTesta.ToString(), paramTesta);
						}
						add = true;
					}

					char sep = ',';
					// Example: "A,B" under an aziende key gives rows 1 and 2 with Tipo 1, and a
					// following causali key "X" gives row 3 with Tipo 2. String.Split keeps empty
					// pieces, so "A,,B" yields three rows, one of them empty.
					string[] valori = item.value.ToString().Split(sep);

					foreach (string v in valori)
					{
						idRiga++;

						DataRow row = tmp.NewRow();
						row["IdUtente"] = idUtente;
						row["IdRiga"] = idRiga;
						// Companies get Tipo 1 and causali get Tipo 2. A key containing both
						// substrings gets Tipo 1, because the aziende test comes first.
						if (item.Key.Contains("consolidatiaziende"))
						{
							row["Tipo"] = 1;
						}
						else
						{
							row["Tipo"] = 2;
						}
						row["Valore"] = v;
						tmp.Rows.Add(row);

					}
				}
			}

			// As with agents, a header left without any matching key is deleted and the method
			// returns.
			if (!add && idUtente != 0)
			{
				db.ExecuteCommand("DELETE FROM CNSUtentiTesta WHERE IdUtente = @IdUtente", new DataParameter("@IdUtente", DataType.Int, idUtente));
				return;
			}

			if(tmp.Rows.Count != 0)
				db.ExecuteUpdate(tmp, "SELECT * FROM CNSUtentiRighe");
		}

		/// <summary>
		/// Applies the same pattern to TSHUtentiTesta and TSHUtentiRighe, using keys that contain
		/// "timesheet". Comma-separated values become one row each, with IdRiga counting across all
		/// keys. These rows get no Tipo value in this method.
		/// </summary>
		private void InitSicurezzaTimeSheet(UserContext context)
		{
			StringBuilder sqlInsertRighe = new StringBuilder();
			StringBuilder sqlInsertTesta = new StringBuilder();
			StringBuilder sqlUpdateTesta = new StringBuilder();

			DataDB db = DataDBFactory.DBCreate();
			DataParameters paramTesta = new DataParameters();

			DataTable tmp = new DataTable();
			int idUtente = 0;
			bool add = false;
			int idRiga = 0;

			sqlInsertRighe.Append("INSERT INTO TSHUtentiRighe (IdUtente, IdRiga, Tipo, Valore) ");
			sqlInsertRighe.Append("VALUES (@IdUtente, @IdRiga, @Tipo, @Valore) ");

			sqlInsertTesta.Append("INSERT INTO TSHUtentiTesta (IdUtente, UtenteLogin, UtenteInserimento, Utente, UltimaModifica, DataInserimento) ");
			sqlInsertTesta.Append("VALUES (@IdUtente, @UtenteLogin, @UtenteInserimento, @Utente, @UltimaModifica, @DataInserimento) ");

			sqlUpdateTesta.Append("UPDATE TSHUtentiTesta SET Utente = @Utente, UltimaModifica = @UltimaModifica ");
			sqlUpdateTesta.Append("WHERE IdUtente = @IdUtente ");

			db.ExecuteRead(tmp, "SELECT IdUtente FROM TSHUtentiTesta WHERE UtenteLogin = @Utente", new DataParameter("@Utente", DataType.String, context.User));

			if (tmp.Rows.Count != 0)
			{
				idUtente = DataTableHelper.GetField<int>(tmp.Rows[0], "IdUtente");
				db.ExecuteCommand("DELETE FROM TSHUtentiRighe WHERE IdUtente = @IdUtente", new DataParameter("@IdUtente", DataType.Int, idUtente));
			}

			tmp = new DataTable();
			db.ExecuteRead(tmp, "SELECT * FROM TSHUtentiRighe WHERE 1 = 0");

			foreach (StoreContextValue item in UserContext.Current)
			{
				if (item.Key.Contains("timesheet"))
				{
					if (!add)
					{
						if (idUtente == 0)
						{
							idUtente = (int)db.ExecuteScalar("SELECT ISNULL(MAX(IdUtente),0) + 1 FROM TSHUtentiTesta ", (DataParameters)null);
							paramTesta.Add(new DataParameter("@IdUtente", DataType.Int, idUtente));
							paramTesta.Add(new DataParameter("@UtenteLogin", DataType.String, UserContext.Current.User));
							paramTesta.Add(new DataParameter("@UtenteInserimento", DataType.String, UserContext.Current.User));
							paramTesta.Add(new DataParameter("@DataInserimento", DataType.Date, DateTime.Now));
							paramTesta.Add(new DataParameter("@Utente", DataType.String, null));
							paramTesta.Add(new DataParameter("@UltimaModifica", DataType.Date, DBHelper.NullDateValue));

							db.ExecuteCommand(sqlInsertTesta.ToString(), paramTesta);
						}
						else
						{
							paramTesta.Add(new DataParameter("@IdUtente", DataType.Int, idUtente));
							paramTesta.Add(new DataParameter("@Utente", DataType.String, UserContext.Current.User));
							paramTesta.Add(new DataParameter("@UltimaModifica", DataType.Date, DateTime.Now));

							db.ExecuteCommand(sqlUpdateTesta.ToString(), paramTesta);
						}
						add = true;
					}

					char sep = ',';
					string[] valori = item.value.ToString().Split(sep);

					foreach (string v in valori)
					{
						idRiga++;

						DataRow row = tmp.NewRow();
						row["IdUtente"] = idUtente;
						row["IdRiga"] = idRiga;
						row["Valore"] = v;
						tmp.Rows.Add(row);

					}
				}
			}

			// A header with no remaining timesheet keys is removed. Its rows were already deleted
			// after the lookup.
			if (!add && idUtente != 0)
			{
				db.ExecuteCommand("DELETE FROM TSHUtentiTesta WHERE IdUtente = @IdUtente", new DataParameter("@IdUtente", DataType.Int, idUtente));
				return;
			}

			// The new rows are saved in one batch, and only when at least one value was collected.
			if (tmp.Rows.Count != 0)
				db.ExecuteUpdate(tmp, "SELECT * FROM TSHUtentiRighe");
		}
	}
}
