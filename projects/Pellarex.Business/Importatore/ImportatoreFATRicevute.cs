/*
 * Builds the SQL text and bound parameters that load registered documents (Registrato = 1) into
 * the importer's temporary tables. Each method takes the three fragments from ComponiSQLTeste or
 * ComponiSQLRighe, appends its own filters and ordering to the third, and joins all three with
 * spaces. The results go out as ImportatoreTempTableParameter values named Teste, SoloRighe or
 * Righe. CreaTestaRigheImportatore binds the head and row record types for the 1-N table.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Pellarex.EstroAF;
using Pellarex.Enum;

namespace Pellarex.Importatore
{

	public class ImportatoreFATRicevute : ImportatoreDataLayerBase
	{
		protected ImportatoreFATRicevute(string itemName) : base(itemName)
		{
		}

		public override ImportatoreTempTableParameter GetTmpTableTeste(TempTable tempTableRigheDocumento)
		{
			List<StringBuilder> queries = new List<StringBuilder>();
			DataParameters parameters = new DataParameters();
			queries = ComponiSQLTeste(tempTableRigheDocumento, ref parameters);
			StringBuilder mainSqlStringBuilder = queries[2];
			// Every appended fragment begins with AND and ends with a space, so it extends the
			// condition already in queries[2]. Because of this, ORDER BY must be appended last.
			mainSqlStringBuilder.Append("AND Registrato = 1 ");
			// A blank or whitespace Numerazione adds no section filter. Otherwise the value is
			// bound as @SezionaleIva rather than written into the SQL text.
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
			// Rows of TIPORIGA 2 survive only when TIPORIGAPARCELLA is not 4 or 5, and every other
			// type passes. For example, type 2 with parcel type 4 is dropped and with 3 is kept.
			// Under SQL NULL rules, a NULL TIPORIGAPARCELLA on a type-2 row, or a NULL TIPORIGA,
			// makes the test unknown and drops the row.
			sqlQuery.Append("AND ((R.TIPORIGA = 2 AND R.TIPORIGAPARCELLA  NOT IN (4,5)) OR R.TIPORIGA <> 2) ");
			sqlQuery.Append("ORDER BY T.DataDocumento DESC, T.NumeroDocumento DESC, ");
			sqlQuery.Append("R.NrRiga ASC ");
			// paramSoloRighe must be a non-null instance, since its fields are assigned here. A
			// table is built only when mSoloStruttura is true; otherwise null is returned.
			paramSoloRighe.SqlQuery = queries[0].ToString() + " " + queries[1].ToString() + " " + sqlQuery.ToString();
			paramSoloRighe.ParametriWhere = parameters;
			paramSoloRighe.TempTableName = "SoloRighe";
			TempTable tmpTable = null;
			if(mSoloStruttura == true)
			{
				tmpTable = CreateTempTable<TestaRigaImportatoreFATRicevute>("SoloRighe", queries[0].ToString() + " " + queries[1].ToString() + " " + sqlQuery.ToString(), parameters);
			}
			return tmpTable;		
		}

		protected override TempTable1N CreaTestaRigheImportatore(string sqlQueryTesta, DataParameters parametriWhereTesta, string sqlQueryRighe, DataParameters parametriWhereRighe, PropertyRelation propertyRelation)
		{
			return CreateTempTable1N<TestaImportatoreFATRicevute,RigaImportatoreFATRicevute>("TempTableTesteRighe", sqlQueryTesta, parametriWhereTesta, sqlQueryRighe, parametriWhereRighe, propertyRelation);
		}


		public override ImportatoreTempTableParameter GetTmpTableRighe(TempTable tempTableTeste, TempTable tempTableRigheDocumento)
		{
			List<StringBuilder> queries = new List<StringBuilder>();
			DataParameters parameters = new DataParameters();
			queries = ComponiSQLRighe(tempTableTeste, tempTableRigheDocumento, ref parameters);
			StringBuilder mainSqlStringBuilder = queries[2];
			// Unlike the other overload, only the row-type rule is added here. No Registrato or
			// SezionaleIva condition is appended.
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
