/*
 * Backs the CRM activity dashboard. Read and the "Base" template fill the filter entity with
 * defaults: the fiscal-year date range, the "all" record type, an area chart and whether other
 * people's activities are shown, which depends on the current user's operator record. Other
 * templates only tidy a saved filter. The Refresh action fills a temp table of activity rows from
 * the CRMCruscottoCRMAttivita procedure. It then runs two grouped counts on that temp table, by
 * activity state and by calendar label, and returns them with the rows and an empty notes entry.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;
using Pellarex.Common;
using Pellarex.Enum;

namespace Pellarex.CRM
{
	public class CruscottoCRMAttivitaEngine : DataViewEngineBase
	{
		protected CruscottoCRMAttivitaEngine(string itemName) : base(itemName)
		{
		}

		/// <summary>
		/// The base class's mEntity cast to this view's entity type; if the base holds any other
		/// type, every access throws InvalidCastException.
		/// </summary>
		protected CruscottoCRMAttivitaEntity Entity => (CruscottoCRMAttivitaEntity) mEntity;

		protected override AbstractDataViewEntity Read(GenericParamEntity param)
		{
			// The defaults below are written after the base read, so they replace whatever it put
			// in these fields.
			base.Read(param);

			var esercizio = AlbeTorCommon.GetEsercizio(AlbeTor);
			Entity.DataInizio = esercizio.DataInizio;
			Entity.DataFine = esercizio.DataFine;
			Entity.TipoAnagrafica = TipoAnagraficaClienteFornitoreLeads.Tutti;
			Entity.TipoGrafico = ChartType.Area;
			// Starts true and is narrowed below only when the CRM parameters have
			// GestioneFiltriAttivita on.
			Entity.AttivitaPerAltri = true;

			var param_ = AlbeTorCommon.GetParametriCRM(AlbeTor);
			var operatore = AlbeTorCRM.GetOperatore(AlbeTor, UserContext.Current.User, true, true);

			// A positive ScheduleID means the user has an operator record, so its operator and
			// schedule are copied. If filter management is on, the operator's own AttivitaPerAltri
			// flag is copied too. With no operator and filter management on, others' activities
			// are hidden; with it off, the flag stays true.
			if (operatore.ScheduleID > 0)
			{
				if (param_.GestioneFiltriAttivita)
				{
					Entity.AttivitaPerAltri = operatore.AttivitaPerAltri;
				}

				Entity.Operatore = operatore.Operatore;
				Entity.ScheduleID = operatore.ScheduleID;
			}
			else
			{
				if (param_.GestioneFiltriAttivita)
				{
					Entity.AttivitaPerAltri = false;
				}
			}

			return Entity;
		}

		protected override AbstractDataViewEntity ReadFromTemplate(string templateName)
		{
			base.ReadFromTemplate(templateName);

			// "Base" repeats exactly the defaults set in Read, so the two blocks must be changed
			// together.
			if (templateName == "Base")
			{
				var esercizio = AlbeTorCommon.GetEsercizio(AlbeTor);
				Entity.DataInizio = esercizio.DataInizio;
				Entity.DataFine = esercizio.DataFine;
				Entity.TipoAnagrafica = TipoAnagraficaClienteFornitoreLeads.Tutti;
				Entity.TipoGrafico = ChartType.Area;
				Entity.AttivitaPerAltri = true;

				var param_ = AlbeTorCommon.GetParametriCRM(AlbeTor);
				var operatore = AlbeTorCRM.GetOperatore(AlbeTor, UserContext.Current.User, true, true);

				if (operatore.ScheduleID > 0)
				{
					if (param_.GestioneFiltriAttivita)
					{
						Entity.AttivitaPerAltri = operatore.AttivitaPerAltri;
					}

					Entity.Operatore = operatore.Operatore;
					Entity.ScheduleID = operatore.ScheduleID;
				}
				else
				{
					if (param_.GestioneFiltriAttivita)
					{
						Entity.AttivitaPerAltri = false;
					}
				}
			}
			else
			{
				// A saved filter with Nessuno is treated as Tutti; Refresh turns Tutti back into
				// Nessuno for the procedure.
				if (Entity.TipoAnagrafica == TipoAnagraficaClienteFornitoreLeads.Nessuno)
				{
					Entity.TipoAnagrafica = TipoAnagraficaClienteFornitoreLeads.Tutti;
				}

				// Rebuilds a missing CodiceUnivoco from a type prefix and the ID, e.g. Cliente
				// with IdAnagrafica 42 gives "C42", Fornitore 42 gives "F42". With Tutti no case
				// matches and the code stays empty.
				if (Entity.IdAnagrafica != 0 && string.IsNullOrWhiteSpace(Entity.CodiceUnivoco))
				{
					switch (Entity.TipoAnagrafica)
					{
						case TipoAnagraficaClienteFornitoreLeads.Cliente:
							Entity.CodiceUnivoco = $"C{Entity.IdAnagrafica}";
							break;
						case TipoAnagraficaClienteFornitoreLeads.Fornitore:
							Entity.CodiceUnivoco = $"F{Entity.IdAnagrafica}";
							break;
						case TipoAnagraficaClienteFornitoreLeads.Lead:
							Entity.CodiceUnivoco = $"L{Entity.IdAnagrafica}";
							break;
					}
				}
			}

			return Entity;
		}

		protected override void CheckEntity(MessageList messageList)
		{
			base.CheckEntity(messageList);
		}

		protected override ResultEntity Action(string actionName)
		{
			// Only "Refresh" does work; any other action name returns an empty ResultEntity.
			var db = DataDBFactory.DBCreate();
			ResultEntity risulta = new ResultEntity();
			DataParameters param;

			if (actionName == "Refresh")
			{
				param = Entity.GetDataParameters("Refresh");
				param.Add(new DataParameter("UtenteLogin", DataType.String, UserContext.Current.User));
				// Tutti is sent as Nessuno, so the procedure receives Nessuno for "all types"; any
				// other type is passed unchanged.
				param.Add(new DataParameter("TipoAnagrafica", DataType.Int, Entity.TipoAnagrafica == TipoAnagraficaClienteFornitoreLeads.Tutti ? TipoAnagraficaClienteFornitoreLeads.Nessuno : Entity.TipoAnagrafica));
				param.Add(new DataParameter("IsSOL", DataType.Boolean, false));
				param.Add(new DataParameter("IdAgente", DataType.Int, 0));
				// The rows are ordered newest StartDate first, ties by IdAttivita descending. The
				// two queries below read this temp table by its TableName, so they must run after
				// it is created.
				TempTable dataAttivita = CreateTempTableSP<RigaAttivitaCruscotto>("DettaglioAttivita", "CRMCruscottoCRMAttivita", param, "StartDate DESC, IdAttivita DESC");
				risulta.Data.Add(dataAttivita);
				risulta.Data.Add("NoteAttivita", string.Empty);

				StringBuilder query = new StringBuilder();
				query.Clear();
				// Starting from the state table with a LEFT JOIN lists every state, and COUNT on
				// A.IdAttivita counts only matched rows, so a state with no activities shows 0.
				query.Append("SELECT CRMStatoAttivita.Descrizione, COUNT(A.IdAttivita) AS Quantita ");
				query.Append("FROM CRMStatoAttivita ");
				query.Append($"LEFT JOIN {dataAttivita.TableName} A ON CRMStatoAttivita.IdStatoAttivita = A.IdStatoAttivita ");
				query.Append("GROUP BY CRMStatoAttivita.IdStatoAttivita, CRMStatoAttivita.Descrizione ");

				var rs = db.ExecuteRead<List<DatiGraficoCRM>>(query.ToString());

				risulta.Data.Add("GraficoAttivita", rs);

				query.Clear();
				// Same pattern per calendar label: every label is listed, with 0 where no activity
				// carries it.
				query.Append("SELECT CRMCalendarioEtichette.Descrizione, COUNT(A.LabelID) AS Quantita ");
				query.Append("FROM CRMCalendarioEtichette ");
				query.Append($"LEFT JOIN {dataAttivita.TableName} A ON CRMCalendarioEtichette.LabelID = A.LabelID ");
				query.Append("GROUP BY CRMCalendarioEtichette.LabelID, CRMCalendarioEtichette.Descrizione ");
				var rs2 = db.ExecuteRead<List<DatiGraficoCRM>>(query.ToString());

				risulta.Data.Add("GraficoAttivitaEtichetta", rs2);
			}

			return risulta;
		}
	}


}
