/*
 * Loads registered documents into the importer's temporary tables using the query scheme of
 * ImportatoreFATRicevute. These overrides append the same filters as that class: Registrato = 1,
 * the optional SezionaleIva and the TIPORIGA/TIPORIGAPARCELLA row rule. They also keep the same
 * orderings. What changes is the record types: TestaRigaImportatoreNCRicevuteProvvisorie for the
 * SoloRighe table, and the NCRicevuteProvvisorie head and row types for the 1-N table.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Pellarex.EstroAF;
using Pellarex.Enum;

namespace Pellarex.Importatore
{

	public class ImportatoreNoteDiCreditoRicevuteProvvisorie : ImportatoreFATRicevute
	{
		protected ImportatoreNoteDiCreditoRicevuteProvvisorie(string itemName) : base(itemName)
		{
		}

		public override ImportatoreTempTableParameter GetTmpTableTeste(TempTable tempTableRigheDocumento)
		{
			List<StringBuilder> queries = new List<StringBuilder>();
			DataParameters parameters = new DataParameters();
			queries = ComponiSQLTeste(tempTableRigheDocumento, ref parameters);
			StringBuilder mainSqlStringBuilder = queries[2];
			// Registrato is unqualified here, while the section filter uses T., so that column
			// must be unambiguous across the tables joined in queries[2]. Each fragment starts
			// with AND and ends with a space so it chains onto the existing condition.
			mainSqlStringBuilder.Append("AND Registrato = 1 ");
			if(!string.IsNullOrWhiteSpace(Entity.Numerazione))
			{
				parameters.Add(new DataParameter("@SezionaleIva", DataType.String, Entity.Numerazione));
				mainSqlStringBuilder.Append("AND T.SezionaleIva = @SezionaleIva ");
			}
			mainSqlStringBuilder.Append("ORDER BY DataDocumento DESC, NumeroDocumento DESC");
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
			if(!string.IsNullOrWhiteSpace(Entity.Numerazione))
			{
				parameters.Add(new DataParameter("@SezionaleIva", DataType.String, Entity.Numerazione));
				sqlQuery.Append("AND T.SezionaleIva = @SezionaleIva ");
			}
			sqlQuery.Append("AND T.Registrato = 1 ");
			// Type-2 rows with TIPORIGAPARCELLA 4 or 5 are dropped. For example, TIPORIGA 2 with
			// parcel type 5 is excluded, while TIPORIGA 1 passes whatever its parcel type.
			sqlQuery.Append("AND ((R.TIPORIGA = 2 AND R.TIPORIGAPARCELLA  NOT IN (4,5)) OR R.TIPORIGA <> 2) ");
			sqlQuery.Append("ORDER BY T.DataDocumento DESC, T.NumeroDocumento DESC, ");
			sqlQuery.Append("R.NrRiga ASC ");
			paramSoloRighe.SqlQuery = queries[0].ToString() + " " + queries[1].ToString() + " " + sqlQuery.ToString();
			paramSoloRighe.ParametriWhere = parameters;
			paramSoloRighe.TempTableName = "SoloRighe";
			TempTable tmpTable = null;
			// A table is created only when mSoloStruttura is true, from the same SQL and
			// parameters stored in paramSoloRighe. Otherwise null is returned and the caller has
			// only the parameter.
			if(mSoloStruttura == true)
			{
				tmpTable = CreateTempTable<TestaRigaImportatoreNCRicevuteProvvisorie>("SoloRighe", queries[0].ToString() + " " + queries[1].ToString() + " " + sqlQuery.ToString(), parameters);
			}
			return tmpTable;		
		}

		protected override TempTable1N CreaTestaRigheImportatore(string sqlQueryTesta, DataParameters parametriWhereTesta, string sqlQueryRighe, DataParameters parametriWhereRighe, PropertyRelation propertyRelation)
		{
			return CreateTempTable1N<TestaImportatoreNCRicevuteProvvisorie,RigaImportatoreNCRicevuteProvvisorie>("TempTableTesteRighe", sqlQueryTesta, parametriWhereTesta, sqlQueryRighe, parametriWhereRighe, propertyRelation);
		}


		public override ImportatoreTempTableParameter GetTmpTableRighe(TempTable tempTableTeste, TempTable tempTableRigheDocumento)
		{
			List<StringBuilder> queries = new List<StringBuilder>();
			DataParameters parameters = new DataParameters();
			queries = ComponiSQLRighe(tempTableTeste, tempTableRigheDocumento, ref parameters);
			StringBuilder mainSqlStringBuilder = queries[2];
			// In this overload rows are ordered by NrRiga alone, and Registrato and SezionaleIva
			// are not re-applied.
			mainSqlStringBuilder.Append("AND ((R.TIPORIGA = 2 AND R.TIPORIGAPARCELLA  NOT IN (4,5)) OR R.TIPORIGA <> 2) ");
			mainSqlStringBuilder.Append("ORDER BY R.NrRiga ASC ");
			ImportatoreTempTableParameter item = new ImportatoreTempTableParameter();
			item.SqlQuery = queries[0].ToString() + " " + queries[1].ToString() + " " + mainSqlStringBuilder.ToString();
			item.ParametriWhere = parameters;
			item.TempTableName = "Righe";		
			return item;
		}
	}
}
