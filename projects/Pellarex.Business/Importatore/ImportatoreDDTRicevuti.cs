using Pellarex.Enum;
using Pellarex.EstroAF;
using System.Collections.Generic;
using System.Text;

namespace Pellarex.Importatore
{
	/// <summary>
	/// Classe di classe DataLayer per DDT Ricevuti
	/// </summary>
	public class ImportatoreDDTRicevuti : ImportatoreDataLayerBase
	{
		protected ImportatoreDDTRicevuti(string itemName) : base(itemName)
		{
		}

		/// <summary>
		/// Carica in una tabella temporanea le testate dei documenti di mio interesse
		/// </summary>
		/// <param name="tempTableRigheDocumento">Tabella temporanea delle righe del documento</param>
		public override ImportatoreTempTableParameter GetTmpTableTeste(TempTable tempTableRigheDocumento)
		{
			// The query comes in three parts from ComponiSQLTeste, and the third holds the WHERE
			// clause.
			List<StringBuilder> sqlList = new List<StringBuilder>();
			DataParameters parameters = new DataParameters();

			sqlList = ComponiSQLTeste(tempTableRigheDocumento, ref parameters);

			StringBuilder sqlWhere = sqlList[2];

			parameters.Add(new DataParameter("@StatoChiusura", DataType.Int, StatoChiusuraDocumento.Chiuso));
			// Every condition appended here starts with AND, so the WHERE clause from
			// ComponiSQLTeste must already hold a condition.
			sqlWhere.Append("AND StatoChiusura <> @StatoChiusura ");
			//se il ddt si fattura       non deve esistere  la scheda (dove non si fattura però deve esistere)
			//se il ddt non si fattura   deve          esistere la scheda (dove non si fattura non  deve esistere)
			if (!Entity.DDTProvenienteTerzista)
			{
				// With DDTProvenienteTerzista set, only notes with SegueFattura = 0 are listed;
				// otherwise only the others.
				sqlWhere.Append("AND SegueFattura <> 0 ");
			}
			else
			{
				sqlWhere.Append("AND SegueFattura = 0 ");
			}
			//Con Registrato = 0 filtro tutti quelli che durante l'inserimento della registrazione sono stati inseriti ma ancora non non hanno concluso questa fase non registrando il documento
			sqlWhere.Append("AND T.Registrato = 1 ");

			//Se non si seleziona altro, allora seleziona tutti i documenti da qualsiasi bollettario
			if (!string.IsNullOrWhiteSpace(this.Entity.Numerazione))
			{
				parameters.Add(new DataParameter("@CodBollettario", DataType.String, this.Entity.Numerazione));
				sqlWhere.Append("AND T.CodBollettario = @CodBollettario ");
			}

			// ORDER BY must stay the last clause; nothing can be appended to sqlWhere after it.
			sqlWhere.Append("ORDER BY DataDocumento DESC, NumeroDocumento DESC ");

			ImportatoreTempTableParameter importatoreTempTableParameter = new ImportatoreTempTableParameter();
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
			// Repeats the header filters of GetTmpTableTeste, so lines come only from headers that
			// can be listed.
			List<StringBuilder> sqlList = new List<StringBuilder>();
			DataParameters parameters = new DataParameters();

			sqlList = ComponiSQLRighe(tempTableRigheDocumento, ref parameters);

			StringBuilder sqlWhere = sqlList[2];

			parameters.Add(new DataParameter("@StatoChiusura", DataType.Int, StatoChiusuraDocumento.Chiuso));
			sqlWhere.Append("AND StatoChiusura <> @StatoChiusura ");
			if (!Entity.DDTProvenienteTerzista)
			{
				// This row filter depends on DDTProvenienteTerzista and matches the one in the
				// other GetTmpTableRighe overload.
				sqlWhere.Append("AND ((R.TIPORIGA = 2 AND R.TIPORIGAPARCELLA  NOT IN (4,5)) OR R.TIPORIGA <> 2) ");
			}
			else
			{
				sqlWhere.Append("AND R.LinkCodArtPadre = 0 AND R.TIPORIGA NOT IN (3) ");
			}

			//Se non si seleziona altro, allora seleziona tutti i documenti da qualsiasi bollettario
			if (!string.IsNullOrWhiteSpace(this.Entity.Numerazione))
			{
				parameters.Add(new DataParameter("@CodBollettario", DataType.String, this.Entity.Numerazione));
				sqlWhere.Append("AND T.CodBollettario = @CodBollettario ");
			}
			sqlWhere.Append("AND T.Registrato = 1 ");
			if (!Entity.DDTProvenienteTerzista)
			{
				sqlWhere.Append("AND T.SegueFattura <> 0 ");
			}
			else
			{
				sqlWhere.Append("AND T.SegueFattura = 0 ");
			}
			sqlWhere.Append("ORDER BY T.DataDocumento DESC, T.NumeroDocumento DESC, R.NrRiga ASC ");

			//Parametri per la creazione della tabella temporanea relativa alle righe Complessive
			paramSoloRighe.SqlQuery = sqlList[0].ToString() + " "
																+ sqlList[1].ToString() + " "
																+ sqlWhere.ToString();
			// The same parameters object serves both paramSoloRighe and the temp table built
			// below.
			paramSoloRighe.ParametriWhere = parameters;
			paramSoloRighe.TempTableName = "SoloRighe";

			TempTable tabellaRigheComplesive = null;
			// The query is always stored in paramSoloRighe, but the table is built only when
			// mSoloStruttura is set. Otherwise null is returned.
			if (mSoloStruttura)
			{
				tabellaRigheComplesive = CreateTempTable<TestaRigaImportatoreDDTRicevuti>("SoloRighe", sqlList[0].ToString() + " "
																															 + sqlList[1].ToString() + " "
																															 + sqlWhere.ToString(),
																															 parameters);
			}
			return tabellaRigheComplesive;
		}

		#region Protected Methods

		protected override TempTable1N CreaTestaRigheImportatore(string sqlQueryTesta, DataParameters parametriWhereTesta, string sqlQueryRighe, DataParameters parametriWhereRighe, PropertyRelation propertyRelation)
		{
			return CreateTempTable1N<TestaImportatoreDDTRicevuti, RigaImportatoreDDTRicevuti>("TempTableTesteRighe", sqlQueryTesta, parametriWhereTesta, sqlQueryRighe, parametriWhereRighe, propertyRelation);
		}

		#endregion Protected Methods

		/// <summary>
		/// Reads lines of headers already loaded in tempTableTeste, so only the row filters are
		/// applied, not the header ones.
		/// </summary>
		public override ImportatoreTempTableParameter GetTmpTableRighe(TempTable tempTableTeste, TempTable tempTableRigheDocumento)
		{
			List<StringBuilder> sqlList = new List<StringBuilder>();
			DataParameters parameters = new DataParameters();

			sqlList = ComponiSQLRighe(tempTableTeste, tempTableRigheDocumento, ref parameters);

			StringBuilder sqlWhere = sqlList[2];

			if (!Entity.DDTProvenienteTerzista)
			{
				sqlWhere.Append("AND ((R.TIPORIGA = 2 AND R.TIPORIGAPARCELLA  NOT IN (4,5)) OR R.TIPORIGA <> 2) ");
			}
			else
			{
				sqlWhere.Append("AND R.LinkCodArtPadre = 0 AND R.TIPORIGA NOT IN (3)");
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
