/*
 * Backs the CRM opportunity dashboard. Read and the "Base" template set the fiscal-year dates, the
 * "all" record type and the chart types of the four charts. Other templates only tidy a saved
 * filter. Refresh builds two master-detail temp tables keyed by IdOpportunita: opportunities with
 * their activities, and opportunities with their documents. It then runs four aggregate queries on
 * the master table of the first: a count per state, expected versus actual revenue per opportunity
 * description, the same revenue per pipeline state, and a count per closing probability. Every
 * query reads that master table by name, so it must exist first.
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
	public class CruscottoCRMOpportunitaEngine : DataViewEngineBase
	{
		protected CruscottoCRMOpportunitaEngine(string itemName) : base(itemName)
		{
		}

		/// <summary>
		/// Cast of the base's mEntity; any other entity type makes every access throw
		/// InvalidCastException.
		/// </summary>
		protected CruscottoCRMOpportunitaEntity Entity => (CruscottoCRMOpportunitaEntity) mEntity;

		protected override AbstractDataViewEntity Read(GenericParamEntity param)
		{
			base.Read(param);

			var esercizio = AlbeTorCommon.GetEsercizio(AlbeTor);
			Entity.DataInizio = esercizio.DataInizio;
			Entity.DataFine = esercizio.DataFine;
			Entity.TipoAnagrafica = TipoAnagraficaClienteFornitoreLeads.Tutti;
			Entity.TipoGrafico = ChartType.Area;
			// Each of the four charts has its own type, and these defaults are repeated in the
			// "Base" template branch.
			Entity.TipoGraficoRicavo = ChartType.Bar;
			Entity.TipoGraficoOpportunitaPerProbabilitaChiusura = ChartType.Pie;
			Entity.TipoGraficoRicavoPerPipeline = ChartType.Bar;

			return Entity;
		}

		protected override AbstractDataViewEntity ReadFromTemplate(string templateName)
		{
			base.ReadFromTemplate(templateName);

			if (templateName == "Base")
			{
				var esercizio = AlbeTorCommon.GetEsercizio(AlbeTor);
				Entity.DataInizio = esercizio.DataInizio;
				Entity.DataFine = esercizio.DataFine;
				Entity.TipoAnagrafica = TipoAnagraficaClienteFornitoreLeads.Tutti;
				Entity.TipoGrafico = ChartType.Area;
				Entity.TipoGraficoRicavo = ChartType.Bar;
				Entity.TipoGraficoOpportunitaPerProbabilitaChiusura = ChartType.Pie;
				Entity.TipoGraficoRicavoPerPipeline = ChartType.Bar;
			}
			else
			{
				if (Entity.TipoAnagrafica == TipoAnagraficaClienteFornitoreLeads.Nessuno)
				{
					Entity.TipoAnagrafica = TipoAnagraficaClienteFornitoreLeads.Tutti;
				}

				// Only Cliente ("C" plus ID) and Lead ("L" plus ID) get a rebuilt code; a
				// Fornitore or Tutti filter leaves CodiceUnivoco empty.
				if (Entity.IdAnagrafica != 0 && string.IsNullOrWhiteSpace(Entity.CodiceUnivoco))
				{
					switch (Entity.TipoAnagrafica)
					{
						case TipoAnagraficaClienteFornitoreLeads.Cliente:
							Entity.CodiceUnivoco = $"C{Entity.IdAnagrafica}";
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

		/// <summary>
		/// Only "Refresh" does work; any other action name returns an empty ResultEntity.
		/// </summary>
		protected override ResultEntity Action(string actionName)
		{
			var db = DataDBFactory.DBCreate();
			ResultEntity risulta = new ResultEntity();
			DataParameters param;

			if (actionName == "Refresh")
			{
				param = Entity.GetDataParameters("Refresh");
				param.Add(new DataParameter("UtenteLogin", DataType.String, UserContext.Current.User));
				// Tutti is sent as Nessuno, so the procedure receives Nessuno for "all types".
				param.Add(new DataParameter("TipoAnagrafica", DataType.Int, Entity.TipoAnagrafica == TipoAnagraficaClienteFornitoreLeads.Tutti ? TipoAnagraficaClienteFornitoreLeads.Nessuno : Entity.TipoAnagrafica));
				param.Add(new DataParameter("IsSOL", DataType.Boolean, false));
				param.Add(new DataParameter("IdAgente", DataType.Int, 0));
				param.Add(new DataParameter("IdOperatore", DataType.Int, 0));
				// PropertyRelation links each detail activity to its master opportunity through
				// IdOpportunita. The two sort strings order the masters by IdOpportunita then
				// DataInizio, and the details by IdOpportunita then StartDate, all descending.
				TempTable1N dataOpportunita = CreateTempTable1NSP<RigaOpportunitaCruscotto, RigaAttivitaCruscotto>("DettaglioOpportunita", "CRMCruscottoCRMOpportunita", param, new PropertyRelation("IdOpportunita", "IdOpportunita", DataType.Int),"IdOpportunita DESC, DataInizio DESC", "IdOpportunita DESC, StartDate DESC");
				risulta.Data.Add(dataOpportunita);

				// A fresh parameter set for the document procedure: beyond the entity's own values
				// it gets only the type and the login, not IsSOL, IdAgente or IdOperatore.
				param = Entity.GetDataParameters("Refresh");
				param.Add(new DataParameter("TipoAnagrafica", DataType.Int, Entity.TipoAnagrafica == TipoAnagraficaClienteFornitoreLeads.Tutti ? TipoAnagraficaClienteFornitoreLeads.Nessuno : Entity.TipoAnagrafica));
				param.Add(new DataParameter("UtenteLogin", DataType.String, UserContext.Current.User));
				TempTable1N dataOpportunitaDocumento = CreateTempTable1NSP<RigaOpportunitaCruscotto, RigaDocumentoCruscotto>("DettaglioOpportunitaDocumenti", "CRMCruscottoCRMOpportunitaDocumenti", param, new PropertyRelation("IdOpportunita", "IdOpportunita", DataType.Int), "IdOpportunita DESC, DataInizio DESC", "IdOpportunita DESC, DataDocumento DESC");
				risulta.Data.Add(dataOpportunitaDocumento);
				
				risulta.Data.Add("NoteAttivita", string.Empty);

				StringBuilder query = new StringBuilder();
				query.Clear();
				query.Append("SELECT CRMStatoOpportunita.Descrizione, COUNT(O.IdOpportunita) AS Quantita ");
				query.Append("FROM CRMStatoOpportunita ");
				// The LEFT JOIN from the state table lists every opportunity state, with 0 where
				// no opportunity has it.
				query.Append($"LEFT JOIN {dataOpportunita.Master.TableName} O ON CRMStatoOpportunita.IdStatoOpportunita = O.IdStatoOpportunita ");
				query.Append("GROUP BY CRMStatoOpportunita.IdStatoOpportunita, CRMStatoOpportunita.Descrizione ");

				var rs = db.ExecuteRead<List<DatiGraficoCRM>>(query.ToString());

				risulta.Data.Add("GraficoOpportunita", rs);

				query.Clear();
				// UNION ALL stacks two series per description. For example, rows "A" with Ricavo
				// 100 and 50 and RicavoEffettivo 80 and 0 give ("A","Previsto",150) and
				// ("A","Effettivo",80).
				query.Append("SELECT O.Descrizione, Serie ='Previsto', SUM(O.Ricavo) AS Ricavo ");
				query.Append($"FROM {dataOpportunita.Master.TableName} O ");
				query.Append("GROUP BY O.Descrizione ");
				query.Append("UNION ALL ");
				query.Append("SELECT O.Descrizione, Serie ='Effettivo', SUM(O.RicavoEffettivo) AS Ricavo ");
				query.Append($"FROM {dataOpportunita.Master.TableName} O ");
				query.Append("GROUP BY O.Descrizione ");

				var rs2 = db.ExecuteRead<List<DatiGraficoRicavoCRM>>(query.ToString());

				risulta.Data.Add("GraficoRicavoOpportunita", rs2);

				query.Clear();
				query.Append("SELECT S.Descrizione, Serie ='Previsto', SUM(O.Ricavo) AS Ricavo ");
				query.Append($"FROM {dataOpportunita.Master.TableName} O ");
				// The LEFT JOIN keeps opportunities whose state has no match; they are grouped
				// under a null description.
				query.Append("LEFT JOIN CRMStatoOpportunita S ON O.IdStatoOpportunita = S.IdStatoOpportunita ");
				query.Append("GROUP BY S.Descrizione ");
				query.Append("UNION ALL ");
				query.Append("SELECT S.Descrizione, Serie ='Effettivo', SUM(O.RicavoEffettivo) AS Ricavo ");
				query.Append($"FROM {dataOpportunita.Master.TableName} O ");
				query.Append("LEFT JOIN CRMStatoOpportunita S ON O.IdStatoOpportunita = S.IdStatoOpportunita ");
				query.Append("GROUP BY S.Descrizione ");

				var rs3 = db.ExecuteRead<List<DatiGraficoRicavoCRM>>(query.ToString());

				risulta.Data.Add("GraficoRicavoOpportunitaPerPipeline", rs3);

				query.Clear();
				// The probability is rounded to a whole number and returned as text, e.g. 62.4
				// becomes "62", while grouping uses the stored value.
				query.Append("SELECT Count(IdOpportunita) AS NumeroOpportunita, CAST(CONVERT(INT,round(O.ProbabilitaChiusura,0)) AS VARCHAR(10)) AS ProbabilitaChiusura ");
				query.Append($"FROM {dataOpportunita.Master.TableName} O ");
				query.Append("GROUP BY O.ProbabilitaChiusura ");


				var rs4 = db.ExecuteRead<List<DatiGraficoOpportunitaPerProbabilitaCRM>>(query.ToString());

				risulta.Data.Add("GraficoOpportunitaPerProbabilitaChiusura", rs4);
			}

			return risulta;
		}
	}


}
