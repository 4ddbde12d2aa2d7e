/*
 * Builds the SQL and bound parameters that load issued documents (T.Emesso = 1) into the
 * importer's temporary tables. Each method extends the third fragment from ComponiSQLTeste or
 * ComponiSQLRighe with filters read from Entity, appends ORDER BY last and joins the three
 * fragments with spaces. When the destination is a supplier offer, a supplier order or a
 * provisional supplier order, the head and row queries also filter on the order type given by
 * Entity.TipoDocumentoPrepagati. The row queries can also exclude articles whose prepaid service
 * type is Abbonamento.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Pellarex.EstroAF;
using Pellarex.Enum;

namespace Pellarex.Importatore
{

	public class ImportatoreNoteDiCreditoEmesseProvvisorie : ImportatoreDataLayerBase
	{
		protected ImportatoreNoteDiCreditoEmesseProvvisorie(string itemName) : base(itemName)
		{
		}

		public override TempTable GetTmpTableRighe(TempTable tempTableRigheDocumento, ref ImportatoreTempTableParameter paramSoloRighe)
		{
			List<StringBuilder> queries = new List<StringBuilder>();
			DataParameters parameters = new DataParameters();
			queries = ComponiSQLRighe(tempTableRigheDocumento, ref parameters);
			StringBuilder sqlQuery = queries[2];
			sqlQuery.Append("AND T.Emesso = 1 ");
			// Order-type filtering applies only for these three destinations. Any other
			// destination leaves TipoOrdine unrestricted.
			if(Entity.Destination == TipologiaDocumento.OffertaFornitore || Entity.Destination == TipologiaDocumento.OrdineAFornitore || Entity.Destination == TipologiaDocumento.OrdineProvvisorioFornitore)
			{
				// PrimaRataSaldo is not matched literally. It widens the filter to headers whose
				// order type is Prepagato, Saldo or Accorpato, and it also drops Abbonamento
				// articles. ISNULL maps a NULL TipoOrdine to 0, so such headers pass only if one
				// of these values is 0.
				if(Entity.TipoDocumentoPrepagati == TipoOrdinePrepagati.PrimaRataSaldo)
				{
					parameters.Add(new DataParameter("@TipoOrdinePrepagato", DataType.Int, TipoOrdinePrepagati.Prepagato));
					parameters.Add(new DataParameter("@TipoOrdineSaldo", DataType.Int, TipoOrdinePrepagati.Saldo));
					parameters.Add(new DataParameter("@TipoOrdineAccorpato", DataType.Int, TipoOrdinePrepagati.Accorpato));
					sqlQuery.Append("AND (ISNULL(T.TipoOrdine,0) = @TipoOrdinePrepagato OR ISNULL(T.TipoOrdine,0) = @TipoOrdineSaldo OR ISNULL(T.TipoOrdine,0) = @TipoOrdineAccorpato) ");
					//escludo gli abbonamenti
					parameters.Add(new DataParameter("@TipoServizioPrepagato", DataType.Int, TipoServizioPrepagato.Abbonamento));
					// This condition references MAGAnagraficaArticoli, so the fragments from
					// ComponiSQLRighe must join that table. A NULL service type counts as 0.
					sqlQuery.Append("AND ISNULL(MAGAnagraficaArticoli.TipoServizioPrepagato,0) != @TipoServizioPrepagato ");
				}
				else
				{
					// For any other prepaid type, the header's order type must equal it exactly.
					// Saldo also excludes Abbonamento articles: it yields both that exclusion and
					// ISNULL(T.TipoOrdine,0) = Saldo.
					if(Entity.TipoDocumentoPrepagati == TipoOrdinePrepagati.Saldo)
					{
						//escludo gli abbonamenti
						parameters.Add(new DataParameter("@TipoServizioPrepagato", DataType.Int, TipoServizioPrepagato.Abbonamento));
						sqlQuery.Append("AND ISNULL(MAGAnagraficaArticoli.TipoServizioPrepagato,0) != @TipoServizioPrepagato ");
					}
					parameters.Add(new DataParameter("@TipoDocumentoPrepagati", DataType.Int, Entity.TipoDocumentoPrepagati));
					sqlQuery.Append("AND ISNULL(T.TipoOrdine,0) = @TipoDocumentoPrepagati ");
				}
			}
			if(!string.IsNullOrWhiteSpace(Entity.Numerazione))
			{
				parameters.Add(new DataParameter("@SezionaleIva", DataType.String, Entity.Numerazione));
				sqlQuery.Append("AND T.SezionaleIva = @SezionaleIva ");
			}
			sqlQuery.Append("ORDER BY T.DataDocumento DESC, T.NumeroDocumento DESC, R.NrRiga ASC ");
			// The caller's paramSoloRighe receives the query even when no table is built. A
			// TempTable is returned only when mSoloStruttura is true.
			paramSoloRighe.SqlQuery = queries[0].ToString() + " " + queries[1].ToString() + " " + sqlQuery.ToString();
			paramSoloRighe.ParametriWhere = parameters;
			paramSoloRighe.TempTableName = "SoloRighe";
			TempTable tmpTable = null;
			if(mSoloStruttura == true)
			{
				tmpTable = CreateTempTable<TestaRigaImportatoreNCEmesseProvvisorie>("SoloRighe", queries[0].ToString() + " " + queries[1].ToString() + " " + sqlQuery.ToString(), parameters);
			}
			return tmpTable;
		}

		protected override TempTable1N CreaTestaRigheImportatore(string sqlQueryTesta, DataParameters parametriWhereTesta, string sqlQueryRighe, DataParameters parametriWhereRighe, PropertyRelation propertyRelation)
		{
			return CreateTempTable1N<TestaImportatoreNCEmesseProvvisorie,RigaImportatoreNCEmesseProvvisorie>("TempTableTesteRighe", sqlQueryTesta, parametriWhereTesta, sqlQueryRighe, parametriWhereRighe, propertyRelation);
		}

		public override ImportatoreTempTableParameter GetTmpTableRighe(TempTable tempTableTeste, TempTable tempTableRigheDocumento)
		{
			List<StringBuilder> queries = new List<StringBuilder>();
			DataParameters parameters = new DataParameters();
			queries = ComponiSQLRighe(tempTableTeste, tempTableRigheDocumento, ref parameters);
			StringBuilder mainSqlStringBuilder = queries[2];
			// This overload checks only TipoDocumentoPrepagati, not Entity.Destination. As a
			// result, the Abbonamento exclusion applies for Saldo and PrimaRataSaldo whatever the
			// destination. No Emesso, order-type or section filter is added.
			if(Entity.TipoDocumentoPrepagati == TipoOrdinePrepagati.Saldo || Entity.TipoDocumentoPrepagati == TipoOrdinePrepagati.PrimaRataSaldo)
			{
				//escludo gli abbonamenti
				parameters.Add(new DataParameter("@TipoServizioPrepagato", DataType.Int, TipoServizioPrepagato.Abbonamento));
				mainSqlStringBuilder.Append("AND ISNULL(MAGAnagraficaArticoli.TipoServizioPrepagato,0) != @TipoServizioPrepagato ");
			}
			mainSqlStringBuilder.Append("ORDER BY R.NrRiga ASC ");
			ImportatoreTempTableParameter item = new ImportatoreTempTableParameter();
			item.SqlQuery = queries[0].ToString() + " " + queries[1].ToString() + " " + mainSqlStringBuilder.ToString();
			item.ParametriWhere = parameters;
			item.TempTableName = "Righe";
			return item;
		}

		public override ImportatoreTempTableParameter GetTmpTableTeste(TempTable tempTableRigheDocumento)
		{
			List<StringBuilder> queries = new List<StringBuilder>();
			DataParameters parameters = new DataParameters();
			queries = ComponiSQLTeste(tempTableRigheDocumento, ref parameters);
			StringBuilder mainSqlStringBuilder = queries[2];
			mainSqlStringBuilder.Append("AND T.Emesso = 1 ");
			if(!string.IsNullOrWhiteSpace(Entity.Numerazione))
			{
				parameters.Add(new DataParameter("@SezionaleIva", DataType.String, Entity.Numerazione));
				mainSqlStringBuilder.Append("AND T.SezionaleIva = @SezionaleIva ");
			}
			// The order-type rule here matches the SoloRighe query. The difference is that the
			// head query has no Abbonamento exclusion.
			if(Entity.Destination == TipologiaDocumento.OffertaFornitore || Entity.Destination == TipologiaDocumento.OrdineAFornitore || Entity.Destination == TipologiaDocumento.OrdineProvvisorioFornitore)
			{
				if(Entity.TipoDocumentoPrepagati == TipoOrdinePrepagati.PrimaRataSaldo)
				{
					parameters.Add(new DataParameter("@TipoOrdinePrepagato", DataType.Int, TipoOrdinePrepagati.Prepagato));
					parameters.Add(new DataParameter("@TipoOrdineSaldo", DataType.Int, TipoOrdinePrepagati.Saldo));
					parameters.Add(new DataParameter("@TipoOrdineAccorpato", DataType.Int, TipoOrdinePrepagati.Accorpato));
					mainSqlStringBuilder.Append("AND (ISNULL(T.TipoOrdine,0) = @TipoOrdinePrepagato OR ISNULL(T.TipoOrdine,0) = @TipoOrdineSaldo OR ISNULL(T.TipoOrdine,0) = @TipoOrdineAccorpato) ");
				}
				else
				{
					parameters.Add(new DataParameter("@TipoDocumentoPrepagati", DataType.Int, Entity.TipoDocumentoPrepagati));
					mainSqlStringBuilder.Append("AND ISNULL(T.TipoOrdine,0) = @TipoDocumentoPrepagati ");	
				}
			}
			mainSqlStringBuilder.Append("ORDER BY DataDocumento DESC, NumeroDocumento DESC");
			ImportatoreTempTableParameter item = new ImportatoreTempTableParameter();
			item.SqlQuery = queries[0].ToString() + " " + queries[1].ToString() + " " + mainSqlStringBuilder.ToString();
			item.ParametriWhere = parameters;
			item.TempTableName = "Teste";
			return item;
		}
	}
}
