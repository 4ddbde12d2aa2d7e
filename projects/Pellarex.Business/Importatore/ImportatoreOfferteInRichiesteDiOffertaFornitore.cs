/*
 * Builds the queries for importing documents whose headers are not closed, and checks that the
 * selected headers share one currency. CheckTeste reads the distinct currency codes of the headers
 * selected in a temporary table, from the active-cycle or passive-cycle header table depending on
 * the source family. The head and row queries extend the base fragments with filters read from
 * Entity: closing state, minimum priority, order state, offer class, preferred or last supplier,
 * lead or customer registry type and, for rows, a delivery-date cutoff. Each method joins the
 * three fragments with spaces and appends ORDER BY last.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Pellarex.EstroAF;
using Pellarex.Enum;
using System.Data;

namespace Pellarex.Importatore
{

	public class ImportatoreOfferteInRichiesteDiOffertaFornitore : ImportatoreDataLayerBase
	{
		protected ImportatoreOfferteInRichiesteDiOffertaFornitore(string ItemName) : base(ItemName)
		{
		}

		protected override void CheckTeste(TempTable righeSlave, MessageList result, DataTable dt)
		{
			StringBuilder strSql = new StringBuilder();
			DataDB dbPacker = DataDBFactory.DBCreate();
			string tableNameSlave = righeSlave.TableName;
			// {0} is a placeholder that is replaced below with the header table name, so the same
			// text serves both cycles. GROUP BY makes each currency code appear once.
			strSql.Append("SELECT {0}.CodDivisa ");
			strSql.Append("FROM {0} ");
			strSql.Append("INNER JOIN " + tableNameSlave + " As TempTable ON {0}.IdDoc = TempTable.IdDoc ");
			strSql.Append("WHERE TempTable.IsSelected <> 0 ");
			strSql.Append("GROUP BY {0}.CodDivisa ");
			// CicloAttivo reads ATTDocTeste; every other family reads PASDocTeste.
			strSql.Replace("{0}", (Entity.TipoFamigliaSource == TipoFamigliaDocumento.CicloAttivo ? "ATTDocTeste" : "PASDocTeste"));
			dbPacker.ExecuteRead(dt, strSql.ToString());
			// Each currency is compared with the previous one, starting from Entity.Divisa, and
			// every mismatch adds a Divisa incongruente message. For example, Divisa EUR with rows
			// EUR and USD gives one message. A blank Divisa with rows EUR and USD also gives one,
			// since the first row only seeds the comparison. An empty or whitespace value in
			// divisa skips that row's check.
			if(dt.Rows.Count >= 1)
			{
				string divisa = Entity.Divisa;
				for (int i = 0; i < dt.Rows.Count; i++)
				{
				   if (!string.IsNullOrWhiteSpace(divisa) && divisa != DataTableHelper.GetField<string>(dt.Rows[i], "CodDivisa"))
				   {
					   result.Add(new MessageItem("Divisa incongruente", -1));
				   }
				   divisa = DataTableHelper.GetField<string>(dt.Rows[i], "CodDivisa");
				}
			}
		}

		public override ImportatoreTempTableParameter GetTmpTableTeste(TempTable tempTableRigheDocumento)
		{
			List<StringBuilder> queries = new List<StringBuilder>();
			DataParameters parameters = new DataParameters();
			queries = ComponiSQLTeste(tempTableRigheDocumento, ref parameters);
			StringBuilder mainSqlStringBuilder = queries[2];
			// Headers already in the Chiuso closing state are always excluded.
			parameters.Add(new DataParameter("@StatoChiusura", DataType.Int, StatoChiusuraDocumento.Chiuso));
			mainSqlStringBuilder.Append("AND StatoChiusura <> @StatoChiusura ");
			parameters.Add(new DataParameter("@Priorita", DataType.Int, Entity.Priorita));
			// A NULL priority counts as 0. With Entity.Priorita 2, a header of priority 3 is kept,
			// while one with NULL or 1 is dropped.
			mainSqlStringBuilder.Append("AND ISNULL(T.Priorita,0) >= @Priorita ");
			// A StatoOrdine of 0 means no order-state filter is applied.
			if(Entity.StatoOrdine != 0)
			{
				parameters.Add(new DataParameter("@StatoOrdine", DataType.Int, Entity.StatoOrdine));
				mainSqlStringBuilder.Append("AND T.StatoOrdine = @StatoOrdine ");
			}
			// Here Numerazione filters the offer class, not the VAT section used by the other
			// importers.
			if(!string.IsNullOrWhiteSpace(Entity.Numerazione))
			{
				parameters.Add(new DataParameter("@CodClasseOfferta", DataType.String, Entity.Numerazione));
				mainSqlStringBuilder.Append("AND T.CodClasseOfferta = @CodClasseOfferta ");
			}

			// Nessuno applies no supplier filter. Preferenziale compares the article's IdFornitore
			// with Entity.FornitorePreferenziale, and every other value compares IdUltFornitore.
			// MagAnagraficaArticoli must be joined in the base fragments for this to parse.
			if(Entity.TipoFornitore != TipoFornitore.Nessuno)
			{
				parameters.Add(new DataParameter("@FornitorePreferenziale", DataType.Int, Entity.FornitorePreferenziale));
				if(Entity.TipoFornitore == TipoFornitore.Preferenziale)
				{
					mainSqlStringBuilder.Append("AND MagAnagraficaArticoli.IdFornitore = @FornitorePreferenziale ");
				}
				else
				{
					mainSqlStringBuilder.Append("AND MagAnagraficaArticoli.IdUltFornitore = @FornitorePreferenziale ");
				}     
			}

			// This filter is always applied: Leads selects lead registry entries, otherwise
			// customers.
			parameters.Add(new DataParameter("@TipoAnagrafica", DataType.Int, Entity.Leads ? TipoAnagrafica.Lead : TipoAnagrafica.Cliente));
			mainSqlStringBuilder.Append("AND T.TipoAnagrafica =  @TipoAnagrafica ");

			mainSqlStringBuilder.Append("ORDER BY Priorita DESC, ");
			mainSqlStringBuilder.Append("DataEvasione DESC, DataDocumento DESC, ");
			mainSqlStringBuilder.Append("T.NumeroDocumento DESC ");
			ImportatoreTempTableParameter item = new ImportatoreTempTableParameter();
			item.SqlQuery = queries[0].ToString() + " " + queries[1].ToString() + " " + mainSqlStringBuilder.ToString();
			item.ParametriWhere = parameters;
			item.TempTableName = "Teste";
			return item;
		}
		
		public override TempTable GetTmpTableRighe(TempTable tempTableRigheDocumento, ref ImportatoreTempTableParameter paramSoloRighe)
		{
			List<StringBuilder> queries = new List<StringBuilder>();
			DataParameters parameters = new DataParameters();
			queries = ComponiSQLRighe(tempTableRigheDocumento, ref parameters);
			StringBuilder sqlQuery = queries[2];
			if(Entity.StatoOrdine != 0)
			{
				parameters.Add(new DataParameter("@StatoOrdine", DataType.Int, Entity.StatoOrdine));
				sqlQuery.Append("AND T.StatoOrdine = @StatoOrdine ");
			}
			parameters.Add(new DataParameter("@StatoChiusura", DataType.Int, StatoChiusuraDocumento.Chiuso));
			sqlQuery.Append("AND StatoChiusura <> @StatoChiusura ");
			// With a delivery date set, a row passes when its effective date (DataPresConsegna, or
			// else DataPresConsegnaRichiesta) is missing or not later than that date. For example,
			// a cutoff on the 10th keeps rows due on the 8th or with no date, and drops the 12th.
			if(!DBHelper.IsNullDate(Entity.DataPresuntaConsegna))
			{
				parameters.Add(new DataParameter("@DataEvasione", DataType.Date, Entity.DataPresuntaConsegna));
				sqlQuery.Append("AND (ISNULL(R.DataPresConsegna,R.DataPresConsegnaRichiesta) Is Null ");
				sqlQuery.Append("OR ISNULL(R.DataPresConsegna,R.DataPresConsegnaRichiesta) <= @DataEvasione) ");
			}
			parameters.Add(new DataParameter("@Priorita", DataType.Int, Entity.Priorita));
			sqlQuery.Append("AND ISNULL(T.Priorita,0) >= @Priorita ");

			if(Entity.TipoFornitore != TipoFornitore.Nessuno)
			{
				parameters.Add(new DataParameter("@FornitorePreferenziale", DataType.Int, Entity.FornitorePreferenziale));
				if(Entity.TipoFornitore == TipoFornitore.Preferenziale)
				{
					sqlQuery.Append("AND MagAnagraficaArticoli.IdFornitore = @FornitorePreferenziale ");
				}
				else
				{
					sqlQuery.Append("AND MagAnagraficaArticoli.IdUltFornitore = @FornitorePreferenziale ");
				}     
			}

			parameters.Add(new DataParameter("@TipoAnagrafica", DataType.Int, Entity.Leads ? TipoAnagrafica.Lead : TipoAnagrafica.Cliente));
			sqlQuery.Append("AND T.TipoAnagrafica =  @TipoAnagrafica ");

			// Rows are ordered by priority, then earliest DataPresConsegna, then newest document,
			// then row number. Heads, by contrast, sort by DataEvasione descending.
			sqlQuery.Append("ORDER BY Priorita DESC, ");
			sqlQuery.Append("DataPresConsegna ASC, DataDocumento DESC, ");
			sqlQuery.Append("T.NumeroDocumento DESC, ");
			sqlQuery.Append("R.NrRiga ASC ");
			paramSoloRighe.SqlQuery = queries[0].ToString() + " " + queries[1].ToString() + " " + sqlQuery.ToString();
			paramSoloRighe.ParametriWhere = parameters;
			paramSoloRighe.TempTableName = "SoloRighe";
			TempTable tmpTable = null;
			if(mSoloStruttura == true)
			{
				tmpTable = CreateTempTable<TestaRigaImportatoreOfferteInRichOfferta>("SoloRighe", queries[0].ToString() + " " + queries[1].ToString() + " " + sqlQuery.ToString(), parameters);
			}
			return tmpTable;		
		}

		protected override TempTable1N CreaTestaRigheImportatore(string sqlQueryTesta, DataParameters parametriWhereTesta, string sqlQueryRighe, DataParameters parametriWhereRighe, PropertyRelation propertyRelation)
		{
			return CreateTempTable1N<TestaImportatoreOfferteInRichOfferta,RigaImportatoreOfferteInRichOfferta>("TempTableTesteRighe", sqlQueryTesta, parametriWhereTesta, sqlQueryRighe, parametriWhereRighe, propertyRelation);
		}


		public override ImportatoreTempTableParameter GetTmpTableRighe(TempTable tempTableTeste, TempTable tempTableRigheDocumento)
		{
			List<StringBuilder> queries = new List<StringBuilder>();
			DataParameters parameters = new DataParameters();
			queries = ComponiSQLRighe(tempTableTeste, tempTableRigheDocumento, ref parameters);
			StringBuilder mainSqlStringBuilder = queries[2];
			// This overload repeats only the delivery-date and supplier filters. Closing state,
			// priority, order state and registry type are not re-applied.
			if(!DBHelper.IsNullDate(Entity.DataPresuntaConsegna))
			{
				parameters.Add(new DataParameter("@DataEvasione", DataType.Date, Entity.DataPresuntaConsegna));
				mainSqlStringBuilder.Append("AND (ISNULL(R.DataPresConsegna,R.DataPresConsegnaRichiesta) Is Null ");
				mainSqlStringBuilder.Append("OR ISNULL(R.DataPresConsegna,R.DataPresConsegnaRichiesta) <= @DataEvasione) ");
			}
			if(Entity.TipoFornitore != TipoFornitore.Nessuno)
			{
				parameters.Add(new DataParameter("@FornitorePreferenziale", DataType.Int, Entity.FornitorePreferenziale));
				if(Entity.TipoFornitore == TipoFornitore.Preferenziale)
				{
					mainSqlStringBuilder.Append("AND MagAnagraficaArticoli.IdFornitore = @FornitorePreferenziale ");
				}
				else
				{
					mainSqlStringBuilder.Append("AND MagAnagraficaArticoli.IdUltFornitore = @FornitorePreferenziale ");
				}     
			}
			mainSqlStringBuilder.Append("ORDER BY R.NrRiga ASC ");
			ImportatoreTempTableParameter item = new ImportatoreTempTableParameter();
			item.SqlQuery = queries[0].ToString() + " " + queries[1].ToString() + " " + mainSqlStringBuilder.ToString();
			item.ParametriWhere = parameters;
			item.TempTableName = "Righe";		
			return item;
		}
	}
}
