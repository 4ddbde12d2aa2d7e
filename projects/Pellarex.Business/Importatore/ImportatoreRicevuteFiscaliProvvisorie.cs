/*
 * Builds the SQL text and parameter lists the import base class uses to load provisional fiscal
 * receipts as header rows, as standalone line rows, and as lines tied to headers already chosen.
 * Each method gets a three-part query as a list of StringBuilders from the base class, appends AND
 * conditions and then an ORDER BY to part 2, and joins the three parts with single spaces. Every
 * @name appended must be added to the same DataParameters that is returned with the query. The
 * filters come from Entity: Numerazione selects SezionaleIva, and for the three prepaid
 * destinations TipoDocumentoPrepagati selects order types and, on line queries, drops articles of
 * the DEFINITO prepaid service type.
 */
namespace Pellarex.Importatore
{
	public class ImportatoreRicevuteFiscaliProvvisorie : ImportatoreDataLayerBase
	{
		#region costruttori
		/// <summary>
		/// Costruttore parametrico ImportatoreRicevuteFiscaliProvvisorie
		/// </summary>
		/// <param name="itemName">Nome da dare alla tabella temporanea</param>
		protected ImportatoreRicevuteFiscaliProvvisorie(string itemName)
			: base(itemName)
		{ }

		#endregion

		#region Metodi tabella temporanea Righe

		/// <summary>
		/// Standalone line query with no header table. It fills paramSoloRighe by reference with
		/// the query, its parameters and the name "SoloRighe". It returns a temp table only when
		/// mSoloStruttura is set and returns null otherwise, so callers must read paramSoloRighe
		/// rather than rely on the return value.
		/// </summary>
		public override EstroAF.TempTable GetTmpTableRighe(EstroAF.TempTable tempTableRigheDocumento, ref ImportatoreTempTableParameter paramSoloRighe)
		{
			System.Collections.Generic.List<System.Text.StringBuilder> buffWhere = new System.Collections.Generic.List<System.Text.StringBuilder>();
			EstroAF.DataParameters dataParameters = new EstroAF.DataParameters();

			// Parameters added below go into this same dataParameters, because each @name appended
			// to part 2 has to be bound when the joined query runs.
			buffWhere = this.ComponiSQLRighe(tempTableRigheDocumento, ref dataParameters);

			// aggiungo il filtro di emesso per bypassare la problematica unique index di Sql Server che genera 
			//l'errore: Cannot insert duplicate key row in object 'dbo.TMPT16...'

			buffWhere[2].Append("AND T.Emesso = 1 ");

			// The prepaid filters apply only when Destination is one of these three document
			// types; for any other destination TipoDocumentoPrepagati is ignored.
			if (this.Entity.Destination == Pellarex.Enum.TipologiaDocumento.ConsegnaBeniPrepagati || this.Entity.Destination == Pellarex.Enum.TipologiaDocumento.RicevutaFiscalePerPrepagati || this.Entity.Destination == Pellarex.Enum.TipologiaDocumento.FatturaPrepagati)
			{
				//Tutti gli ordini
				if (this.Entity.TipoDocumentoPrepagati == Pellarex.Enum.TipoOrdinePrepagati.TuttiGliOrdini)
				{
					// With TuttiGliOrdini a line passes when TipoOrdine is Prepagato, Saldo or
					// Accorpato. ISNULL turns a missing TipoOrdine into 0, so such a line passes
					// only if one of these three values is 0.
					dataParameters.Add(new EstroAF.DataParameter("@TipoOrdinePrepagato", EstroAF.DataType.Int, Pellarex.Enum.TipoOrdinePrepagati.Prepagato));
					dataParameters.Add(new EstroAF.DataParameter("@TipoOrdineSaldo", EstroAF.DataType.Int, Pellarex.Enum.TipoOrdinePrepagati.Saldo));
					dataParameters.Add(new EstroAF.DataParameter("@TipoOrdineAccorpato", EstroAF.DataType.Int, Pellarex.Enum.TipoOrdinePrepagati.Accorpato));
					buffWhere[2].Append("AND (ISNULL(T.TipoOrdine,0) = @TipoOrdinePrepagato OR ISNULL(T.TipoOrdine,0) = @TipoOrdineSaldo OR ISNULL(T.TipoOrdine,0) = @TipoOrdineAccorpato) ");

					// Articles whose TipoServizioPrepagato equals DEFINITO are dropped. A NULL
					// value becomes 0 and is kept unless DEFINITO itself is 0.
					dataParameters.Add(new EstroAF.DataParameter("@TipoServizioPrepagato", EstroAF.DataType.Int, Pellarex.Enum.TipoServizioPrepagato.DEFINITO));
					buffWhere[2].Append("AND ISNULL(MAGAnagraficaArticoli.TipoServizioPrepagato,0) != @TipoServizioPrepagato ");
				}
				else
				{
					// For Saldo the DEFINITO articles are excluded as well, and then TipoOrdine
					// must equal the chosen type. For any other chosen type only the TipoOrdine
					// match applies.
					if (this.Entity.TipoDocumentoPrepagati == Pellarex.Enum.TipoOrdinePrepagati.Saldo)
					{
						dataParameters.Add(new EstroAF.DataParameter("@TipoServizioPrepagato", EstroAF.DataType.Int, Pellarex.Enum.TipoServizioPrepagato.DEFINITO));
						buffWhere[2].Append("AND ISNULL(MAGAnagraficaArticoli.TipoServizioPrepagato,0) != @TipoServizioPrepagato ");
					}

					dataParameters.Add(new EstroAF.DataParameter("@TipoDocumentoPrepagati", EstroAF.DataType.Int, this.Entity.TipoDocumentoPrepagati));
					buffWhere[2].Append("AND ISNULL(T.TipoOrdine,0) = @TipoDocumentoPrepagati ");
				}
			}

			// A blank or whitespace-only Numerazione adds no filter, so receipts of every
			// SezionaleIva are read.
			if (!string.IsNullOrWhiteSpace(this.Entity.Numerazione))
			{
				dataParameters.Add(new EstroAF.DataParameter("@SezionaleIva", EstroAF.DataType.String, this.Entity.Numerazione));
				buffWhere[2].Append("AND T.SezionaleIva = @SezionaleIva ");
			}

			// The ORDER BY must be the last text appended to part 2, because an AND placed after
			// it would break the SQL. Newest documents come first, and lines keep their NrRiga
			// order inside each document.
			buffWhere[2].Append("ORDER BY T.DataDocumento DESC, T.NumeroDocumento DESC, R.NrRiga ASC ");


			paramSoloRighe.SqlQuery = buffWhere[0].ToString() + " " + buffWhere[1].ToString() + " " + buffWhere[2].ToString();
			paramSoloRighe.ParametriWhere = dataParameters;
			paramSoloRighe.TempTableName = "SoloRighe";

			EstroAF.TempTable tempTable = null;

			// Only in this mode is the query run into a temp table of
			// TestaRigaImportatoreRICFiscaliProvvisorie rows; in every other case null is
			// returned.
			if (this.mSoloStruttura)
				tempTable = this.CreateTempTable<TestaRigaImportatoreRICFiscaliProvvisorie>("SoloRighe", buffWhere[0].ToString() + " " + buffWhere[1].ToString() + " " + buffWhere[2].ToString(), dataParameters);

			return tempTable;
		}

		/// <summary>
		/// Combines a header query and a line query into one 1:N temp table named
		/// "TempTableTesteRighe". TestaImportatoreRICFiscaliProvvisorie is the header type and
		/// RigaImportatoreRICFiscaliProvvisorie the line type, linked through propertyRelation.
		/// </summary>
		protected override EstroAF.TempTable1N CreaTestaRigheImportatore(string sqlQueryTesta, EstroAF.DataParameters parametriWhereTesta, string sqlQueryRighe, EstroAF.DataParameters parametriWhereRighe, EstroAF.PropertyRelation propertyRelation)
		{
			return this.CreateTempTable1N<TestaImportatoreRICFiscaliProvvisorie, RigaImportatoreRICFiscaliProvvisorie>("TempTableTesteRighe", sqlQueryTesta, parametriWhereTesta, sqlQueryRighe, parametriWhereRighe, propertyRelation);
		}

		/// <summary>
		/// Line query for the lines of the headers in tempTableTeste. It returns the query, its
		/// parameters and the name "Righe" and creates no table itself.
		/// </summary>
		public override ImportatoreTempTableParameter GetTmpTableRighe(EstroAF.TempTable tempTableTeste, EstroAF.TempTable tempTableRigheDocumento)
		{
			System.Collections.Generic.List<System.Text.StringBuilder> buffWhere = new System.Collections.Generic.List<System.Text.StringBuilder>();

			EstroAF.DataParameters dataParameters = new EstroAF.DataParameters();

			buffWhere = this.ComponiSQLRighe(tempTableTeste, tempTableRigheDocumento, ref dataParameters);

			// Here the DEFINITO exclusion depends only on TipoDocumentoPrepagati being Saldo or
			// TuttiGliOrdini, not on Destination. No Emesso, SezionaleIva or TipoOrdine filter is
			// added in this method.
			if (this.Entity.TipoDocumentoPrepagati == Pellarex.Enum.TipoOrdinePrepagati.Saldo || this.Entity.TipoDocumentoPrepagati == Pellarex.Enum.TipoOrdinePrepagati.TuttiGliOrdini)
			{
				dataParameters.Add(new EstroAF.DataParameter("@TipoServizioPrepagato", EstroAF.DataType.Int, Pellarex.Enum.TipoServizioPrepagato.DEFINITO));
				buffWhere[2].Append("AND ISNULL(MAGAnagraficaArticoli.TipoServizioPrepagato,0) != @TipoServizioPrepagato ");
			}

			// Ordering is by NrRiga alone, with none of the document date or number keys used by
			// the other two queries.
			buffWhere[2].Append("ORDER BY R.NrRiga ASC ");

			ImportatoreTempTableParameter retVal = new ImportatoreTempTableParameter();
			retVal.SqlQuery = buffWhere[0].ToString() + " " + buffWhere[1].ToString() + " " + buffWhere[2].ToString();
			retVal.ParametriWhere = dataParameters;
			retVal.TempTableName = "Righe";

			return retVal;
		}

		#endregion

		#region Metodi temporanee Teste
		/// <summary>
		/// Header query named "Teste". It applies the same Emesso, SezionaleIva and prepaid
		/// TipoOrdine filters as the standalone line query, but without the DEFINITO article
		/// exclusion.
		/// </summary>
		public override ImportatoreTempTableParameter GetTmpTableTeste(EstroAF.TempTable tempTableRigheDocumento)
		{
			#region variabili di lavoro

			System.Collections.Generic.List<System.Text.StringBuilder> buffWhere = new System.Collections.Generic.List<System.Text.StringBuilder>();
			EstroAF.DataParameters dataParameters = new EstroAF.DataParameters();

			#endregion

			buffWhere = this.ComponiSQLTeste(tempTableRigheDocumento, ref dataParameters);

			// aggiungo il filtro di emesso per bypassare la problematica unique index di Sql Server che genera 
			//l'errore: Cannot insert duplicate key row in object 'dbo.TMPT16...'
			buffWhere[2].Append("AND T.Emesso = 1 ");

			if (!string.IsNullOrWhiteSpace(this.Entity.Numerazione))
			{
				dataParameters.Add(new EstroAF.DataParameter("@SezionaleIva", EstroAF.DataType.String, this.Entity.Numerazione));
				buffWhere[2].Append("AND T.SezionaleIva = @SezionaleIva ");
			}

			if (this.Entity.Destination == Pellarex.Enum.TipologiaDocumento.ConsegnaBeniPrepagati || this.Entity.Destination == Pellarex.Enum.TipologiaDocumento.RicevutaFiscalePerPrepagati || this.Entity.Destination == Pellarex.Enum.TipologiaDocumento.FatturaPrepagati)
			{
				//Tutti gli ordini
				if (this.Entity.TipoDocumentoPrepagati == Pellarex.Enum.TipoOrdinePrepagati.TuttiGliOrdini)
				{
					dataParameters.Add(new EstroAF.DataParameter("@TipoOrdinePrepagato", EstroAF.DataType.Int, Pellarex.Enum.TipoOrdinePrepagati.Prepagato));
					dataParameters.Add(new EstroAF.DataParameter("@TipoOrdineSaldo", EstroAF.DataType.Int, Pellarex.Enum.TipoOrdinePrepagati.Saldo));
					dataParameters.Add(new EstroAF.DataParameter("@TipoOrdineAccorpato", EstroAF.DataType.Int, Pellarex.Enum.TipoOrdinePrepagati.Accorpato));
					buffWhere[2].Append("AND (ISNULL(T.TipoOrdine,0) = @TipoOrdinePrepagato OR ISNULL(T.TipoOrdine,0) = @TipoOrdineSaldo OR ISNULL(T.TipoOrdine,0) = @TipoOrdineAccorpato) ");
				}
				else
				{
					dataParameters.Add(new EstroAF.DataParameter("@TipoDocumentoPrepagati", EstroAF.DataType.Int, this.Entity.TipoDocumentoPrepagati));
					buffWhere[2].Append("AND ISNULL(T.TipoOrdine,0) = @TipoDocumentoPrepagati ");
				}
			}

			// Column names here are unqualified, unlike the T.-prefixed ones in the line query. No
			// trailing space is needed because nothing is appended after this clause.
			buffWhere[2].Append("ORDER BY DataDocumento DESC, NumeroDocumento DESC");

			ImportatoreTempTableParameter retVal = new ImportatoreTempTableParameter();
			retVal.SqlQuery = buffWhere[0].ToString() + " " + buffWhere[1].ToString() + " " + buffWhere[2].ToString();
			retVal.ParametriWhere = dataParameters;
			retVal.TempTableName = "Teste";

			return retVal;
		}

		#endregion
	}
}
