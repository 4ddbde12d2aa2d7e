/*
 * Builds the queries that load received-from-customer delivery notes into the importer's temporary
 * tables, as heads, as all rows, or as the rows of already chosen heads. Each method takes a
 * three-part query from ComponiSQLTeste or ComponiSQLRighe and appends extra AND filters to its
 * third part. It then adds ORDER BY and joins the three parts with spaces. Only the pair
 * PS_DDTLavoroWip to PS_FatturaDifferita adds filters on PASProprieta.ContoLavoro and, for rows,
 * removes raw-material rows.
 */
using Pellarex.Enum;
using Pellarex.EstroAF;
using System.Collections.Generic;
using System.Text;

namespace Pellarex.Importatore
{
	/// <summary>
	/// DataLayer per Ricevuti da Cliente
	/// </summary>
	public class ImportatoreDDTRicevutiDaCliente : ImportatoreDataLayerBase
	{
		protected ImportatoreDDTRicevutiDaCliente(string itemName) : base(itemName)
		{
		}

		/// <summary>
		/// Carica in una tabella temporanea le testate dei documenti di mio interesse
		/// </summary>
		/// <param name="tempTableRigheDocumento">Tabella temporanea delle righe del documento</param>
		public override ImportatoreTempTableParameter GetTmpTableTeste(TempTable tempTableRigheDocumento)
		{
			List<StringBuilder> sqlList = new List<StringBuilder>();
			DataParameters parameters = new DataParameters();

			// The parameters are passed by ref, so those added by ComponiSQLTeste and those added
			// below end up in the one collection bound to the final query.
			sqlList = ComponiSQLTeste(tempTableRigheDocumento, ref parameters);

			StringBuilder sqlWhere = sqlList[2];

			// Closed documents are always left out; the closed state goes in as a parameter, not
			// as a literal in the SQL text.
			parameters.Add(new DataParameter("@StatoChiusura", DataType.Int, StatoChiusuraDocumento.Chiuso));
			sqlWhere.Append("AND StatoChiusura <> @StatoChiusura ");

			//Se non si seleziona altro, allora seleziona tutti i documenti da qualsiasi bollettario
			if (!string.IsNullOrWhiteSpace(Entity.Numerazione))
			{
				parameters.Add(new DataParameter("@CodBollettario", DataType.String, Entity.Numerazione));
				sqlWhere.Append("AND T.CodBollettario = @CodBollettario ");
			}
			// The filter only applies to the WIP delivery note to deferred invoice pair. It names
			// PASProprieta, so the base query must expose a table or alias with that name, or the
			// SQL fails.
			if (Entity.Source == TipologiaDocumento.PS_DDTLavoroWip && Entity.Destination == TipologiaDocumento.PS_FatturaDifferita)
			{
				sqlWhere.Append("AND PASProprieta.ContoLavoro = 1 ");
			}

			// ORDER BY must be the last thing appended, since any AND added after it would make
			// the SQL invalid; the newest documents come first.
			sqlWhere.Append("ORDER BY T.DataDocumento DESC, T.NumeroDocumento DESC ");

			ImportatoreTempTableParameter importatoreTempTableParameter = new ImportatoreTempTableParameter();
			// The appended filters all start with AND, so the third part returned by
			// ComponiSQLTeste must already hold a WHERE clause for the joined text to parse.
			importatoreTempTableParameter.SqlQuery = sqlList[0].ToString() + " "
																						 + sqlList[1].ToString() + " "
																						 + sqlWhere.ToString();
			importatoreTempTableParameter.ParametriWhere = parameters;
			importatoreTempTableParameter.TempTableName = "Teste";

			return importatoreTempTableParameter;
		}

		/// <summary>
		/// Carica in una tabella temporanea le righe dei documenti di mio interesse
		/// </summary>
		/// <param name="tempTableRigheDocumento">Tabella temporanea delle righe del documento</param>
		public override TempTable GetTmpTableRighe(TempTable tempTableRigheDocumento, ref ImportatoreTempTableParameter paramSoloRighe)
		{
			List<StringBuilder> sqlList = new List<StringBuilder>();
			DataParameters parameters = new DataParameters();

			sqlList = ComponiSQLRighe(tempTableRigheDocumento, ref parameters);

			StringBuilder sqlWhere = sqlList[2];

			parameters.Add(new DataParameter("@StatoChiusura", DataType.Int, StatoChiusuraDocumento.Chiuso));
			sqlWhere.Append("AND StatoChiusura <> @StatoChiusura ");

			//Se non si seleziona altro, allora seleziona tutti i documenti da qualsiasi bollettario
			if (!string.IsNullOrWhiteSpace(Entity.Numerazione))
			{
				parameters.Add(new DataParameter("@CodBollettario", DataType.String, Entity.Numerazione));
				sqlWhere.Append("AND T.CodBollettario = @CodBollettario ");
			}
			// Same pair as in the heads query; rows are also held to ContoLavoro = 1, so the row
			// set matches the heads that query returns.
			if (Entity.Source == TipologiaDocumento.PS_DDTLavoroWip && Entity.Destination == TipologiaDocumento.PS_FatturaDifferita)
			{
				parameters.Add(new DataParameter("@TipoRigaMateriaPrima", DataType.Int, TipoRigaDocumento.MateriaPrima));
				sqlWhere.Append("AND R.TipoRiga <> @TipoRigaMateriaPrima ");
				sqlWhere.Append("AND PASProprieta.ContoLavoro = 1 ");
			}
			sqlWhere.Append("ORDER BY T.DataDocumento DESC, T.NumeroDocumento DESC, R.NrRiga ASC");


			//Parametri per la creazione della tabella temporanea relativa alle righe Complessive
			paramSoloRighe.SqlQuery = sqlList[0].ToString() + " "
																+ sqlList[1].ToString() + " "
																+ sqlWhere.ToString();
			// paramSoloRighe is always filled, so the caller can create the "SoloRighe" table
			// itself.
			paramSoloRighe.ParametriWhere = parameters;
			paramSoloRighe.TempTableName = "SoloRighe";

			TempTable tabellaRigheComplesive = null;
			// Only in structure-only mode is the table built here; otherwise the method returns
			// null and the caller relies on paramSoloRighe.
			if (mSoloStruttura)
			{
				tabellaRigheComplesive = CreateTempTable<TestaRigaImportatoreDDTRicevutiDaCliente>("SoloRighe", sqlList[0].ToString() + " "
																															 + sqlList[1].ToString() + " "
																															 + sqlWhere.ToString(),
																															 parameters);

			}
			return tabellaRigheComplesive;
		}

		#region Protected Methods

		protected override TempTable1N CreaTestaRigheImportatore(string sqlQueryTesta, DataParameters parametriWhereTesta, string sqlQueryRighe, DataParameters parametriWhereRighe, PropertyRelation propertyRelation)
		{
			return CreateTempTable1N<TestaImportatoreDDTRicevutiDaCliente, RigaImportatoreDDTRicevutiDaCliente>("TempTableTesteRighe", sqlQueryTesta, parametriWhereTesta, sqlQueryRighe, parametriWhereRighe, propertyRelation);
		}

		#endregion Protected Methods

		/// <summary>
		/// For rows of heads already loaded into tempTableTeste, neither closed state nor numbering
		/// is filtered again. Only raw-material rows are removed for the WIP to deferred invoice
		/// pair, and rows are ordered just by row number.
		/// </summary>
		public override ImportatoreTempTableParameter GetTmpTableRighe(TempTable tempTableTeste, TempTable tempTableRigheDocumento)
		{
			List<StringBuilder> sqlList = new List<StringBuilder>();
			DataParameters parameters = new DataParameters();

			sqlList = ComponiSQLRighe(tempTableTeste, tempTableRigheDocumento, ref parameters);

			StringBuilder sqlWhere = sqlList[2];

			if (Entity.Source == TipologiaDocumento.PS_DDTLavoroWip && Entity.Destination == TipologiaDocumento.PS_FatturaDifferita)
			{
				parameters.Add(new DataParameter("@TipoRigaMateriaPrima", DataType.Int, TipoRigaDocumento.MateriaPrima));
				sqlWhere.Append("AND R.TipoRiga <> @TipoRigaMateriaPrima ");
			}

			sqlWhere.Append("ORDER BY R.NrRiga ASC");

			ImportatoreTempTableParameter importatoreTempTableParameter = new ImportatoreTempTableParameter();
			importatoreTempTableParameter.SqlQuery = sqlList[0].ToString() + " "
																						 + sqlList[1].ToString() + " "
																						 + sqlWhere.ToString();
			importatoreTempTableParameter.ParametriWhere = parameters;
			importatoreTempTableParameter.TempTableName = "Righe";

			return importatoreTempTableParameter;
		}
	}
}
