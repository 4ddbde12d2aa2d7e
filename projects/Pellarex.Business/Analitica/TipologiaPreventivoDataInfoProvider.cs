/*
 * Builds a TipologiaPreventivoResult for one quotation type: header data from
 * ANATipologiePreventivi and sixteen lists of template rows from ANATipologiePreventiviRighe. Each
 * row list is filtered by movement type and by cost or revenue split. CreateEDI drives everything.
 * It creates the result into mEntityInstance, resolves the type id into mTipologiaPreventivo from
 * the call parameters, then runs every loader in turn, and each loader reads both fields. The id
 * must be settled and the instance created before any loader runs, because the loaders only read
 * the shared fields. The result is flagged valid only when at least one row list has entries.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;

namespace Pellarex.Analitica
{
	/// <summary>
	/// Classe per la gestione della tipologia del preventivo
	/// </summary>
	public class TipologiaPreventivoDataInfoProvider : EntityDataInfoProviderBase
	{
		#region Field

		/// <summary>
		/// Result being filled by the current CreateEDI call. It is replaced at the start of each
		/// call, and every loader writes one property of it.
		/// </summary>
		private TipologiaPreventivoResult mEntityInstance;
		private int mTipologiaPreventivo;

		#endregion

		#region EntityDataInfoProviderBase

		/// <summary>
		/// Restituisce il tipo EDI
		/// </summary>
		/// <param name="EDIName"> Nome del ruolo considerato </param>
		/// <returns> La tipologia della classe EDI corrispondente </returns>
		protected override Type GetEDIType(string EDIName)
		{
			// The same result type is returned whatever role name is asked for.
			return typeof(TipologiaPreventivoResult);
		}

		/// <summary>
		/// Restituisce il tipo generico
		/// </summary>
		/// <param name="ediName"> Nome del ruolo considerato </param>
		/// <returns> Nessun tipo generico </returns>
		protected override Type GetGenericParameterType(string ediName)
		{
			// The result type is not generic, so there is no type argument to supply.
			return null;
		}

		/// <summary>
		/// Called once per CreateEDI, so each call fills a new object instead of adding to the
		/// lists of a previous result.
		/// </summary>
		protected TipologiaPreventivoResult CreateEntityInstance()
		{
			return new TipologiaPreventivoResult();
		}

		#endregion

		#region EntityDataInfoProvider

		/// <summary>
		/// Crea l'EDI e la compila con i dati della tipologia
		/// </summary>
		/// <param name="entityName"> Nome della classe EDI </param>
		/// <returns> L'EDI compilata </returns>
		protected override EntityDataInfoBase CreateEDI(string entityName)
		{
			// Must come first: the header reader and all sixteen loaders write into this instance.
			mEntityInstance = CreateEntityInstance();

			// Dati EDI
			if (Parameters.Contains("TipologiaPreventivo"))
			{
				// Unboxing cast: the parameter value must be a boxed int, otherwise an
				// InvalidCastException is thrown.
				mTipologiaPreventivo = (int)Parameters["TipologiaPreventivo"].Value;
			}

			// When both parameters are given, the code lookup runs second and its id overrides the
			// integer one. If the code matches no row, the integer value stays in use.
			if (Parameters.Contains("CodTipologiaPreventivo"))
			{
				GetIdTipologiaPreventivo(Parameters["CodTipologiaPreventivo"]);
			}

			// From here on every query uses the id resolved above. An unresolved id simply makes
			// the queries return no matching rows.
			GetInfoTestaTipologia();
			GetRighePreventivoGenericoCosto();
			GetRighePreventivoGenericoRicavo();
			GetRighePreventivoGenericoManodoperaEsterna();
			GetRighePreventivoGenericoManodoperaEsternaRicavo();
			GetRighePreventivoGenericoManodopera();
			GetRighePreventivoGenericoManodoperaRicavo();
			GetRighePreventivoGenericoMaterialiCosto();
			GetRighePreventivoGenericoMaterialiRicavo();
			GetRighePreventivoGenericoMaterialiRilevatiCosto();
			GetRighePreventivoGenericoMaterialiRilevatiRicavo();
			GetRighePreventivoGenericoServiziCosto();
            GetRighePreventivoGenericoServiziRicavo();
            GetRighePreventivoLavInternaCosto();
            GetRighePreventivoLavInternaRicavo();
            GetRighePreventivoLavEsternaCosto();
            GetRighePreventivoLavEsternaRicavo();

            // Only the row lists decide validity. A type whose header was found but which has no
            // rows of any kind stays not valid. For example, a type with one material cost row and
            // nothing else is valid.
            if (mEntityInstance.RighePreventivoGenericoCosto.Count > 0 ||
				mEntityInstance.RighePreventivoGenericoRicavo.Count > 0 ||
				mEntityInstance.RighePreventivoManodopera.Count > 0 ||
				mEntityInstance.RighePreventivoManodoperaRicavo.Count > 0 ||
				mEntityInstance.RighePreventivoManodoperaEsterna.Count > 0 ||
				mEntityInstance.RighePreventivoManodoperaEsternaRicavo.Count > 0 ||
				mEntityInstance.RighePreventivoMaterialiCosto.Count > 0 ||
				mEntityInstance.RighePreventivoMaterialiRicavo.Count > 0 ||
				mEntityInstance.RighePreventivoMaterialiRilevatiCosto.Count > 0 ||
				mEntityInstance.RighePreventivoMaterialiRilevatiRicavo.Count > 0 ||
				mEntityInstance.RighePreventivoServiziCosto.Count > 0 ||
				mEntityInstance.RighePreventivoServiziRicavo.Count > 0 ||
                mEntityInstance.RighePreventivoLavIntCosto.Count > 0 ||
                mEntityInstance.RighePreventivoLavIntRicavo.Count > 0 ||
                mEntityInstance.RighePreventivoLavEstCosto.Count > 0 ||
				mEntityInstance.RighePreventivoLavEstRicavo.Count > 0)
			{
				// IsValid is only ever set to true here, never explicitly to false. An empty
				// result keeps whatever default the new instance had.
				mEntityInstance.IsValid = true;
			}

			// Returned even when not valid, so callers must check IsValid rather than test for
			// null.
			return mEntityInstance;
		}

		/// <summary>
		/// Translates a quotation type code into its numeric id. The caller's parameter object is
		/// passed straight through as the query's only parameter.
		/// </summary>
		private void GetIdTipologiaPreventivo(DataParameter parCodTipologiaPreventivo)
		{
			//Dati del db
			DataDB db = DataDBFactory.DBCreate();
			// Unlike the row loaders, this lookup and the header read fill a DataTable and pick
			// fields by column name.
			DataTable dataTable = new DataTable();

			string sql = "SELECT IdTipologia FROM ANATipologiePreventivi WHERE CodTipologiaPreventivo = @CodTipologiaPreventivo";
			// The parameter must bind to the @CodTipologiaPreventivo placeholder in the SQL above.
			db.ExecuteRead(dataTable, sql, parCodTipologiaPreventivo);

			//Se ha dati imposta i valori
			if (dataTable.Rows.Count > 0)
			{
				// Only the first row is used. With no ORDER BY, which row comes first among
				// duplicate codes is up to the database. With no rows, the id is left unchanged.
				mTipologiaPreventivo = DataTableHelper.GetField<int>(dataTable.Rows[0], "IdTipologia");
			}
		}

		/// <summary>
		/// Copies the header fields of the quotation type onto the result. With no matching row,
		/// those properties keep the defaults of the new instance.
		/// </summary>
		private void GetInfoTestaTipologia()
		{
			DataDB db = DataDBFactory.DBCreate();
			StringBuilder sqlBuilder = new StringBuilder();
			DataTable dataTable = new DataTable();

			DataParameters parameters = new DataParameters();
			parameters.Add(new DataParameter("@idTipologia", DataType.Int, mTipologiaPreventivo));
			// The same fixed SELECT feeds the five assignments below, so any column added here
			// also needs its own GetField line.
			sqlBuilder.Append("SELECT Descrizione, CodCausaleCosto, CodCausaleRicavo, CodArt, GestioneDettagliataRicavi FROM ANATipologiePreventivi ");
			sqlBuilder.Append("WHERE IdTipologia = @idTipologia ");

			db.ExecuteRead(dataTable, sqlBuilder.ToString(), parameters);

			//Se ha dati imposta i valori
			if (dataTable.Rows.Count > 0)
			{
				mEntityInstance.DescrizioneTipologia = DataTableHelper.GetField<string>(dataTable.Rows[0], "Descrizione");
				mEntityInstance.CodCausaleCosto = DataTableHelper.GetField<string>(dataTable.Rows[0], "CodCausaleCosto");
				mEntityInstance.CodCausaleRicavo = DataTableHelper.GetField<string>(dataTable.Rows[0], "CodCausaleRicavo");
				// The article code of the type is exposed on the result as the finished product.
				mEntityInstance.ProdottoFinito = DataTableHelper.GetField<string>(dataTable.Rows[0], "CodArt");
				// Read as bool. How a NULL in this column is handled depends on DataTableHelper.
				mEntityInstance.GestioneDettagliataRicavi = DataTableHelper.GetField<bool>(dataTable.Rows[0], "GestioneDettagliataRicavi");
			}
		}

		/// <summary>
		/// Template shared by all the loaders below. Each creates its own DataDB and parameter set,
		/// filters the rows by type id, movement type and cost/revenue split, and maps the rows
		/// straight into a typed list that becomes one property of the result.
		/// </summary>
		private void GetRighePreventivoGenericoCosto()
		{
			DataDB db = DataDBFactory.DBCreate();
			StringBuilder sqlBuilder = new StringBuilder();

			DataParameters parameters = new DataParameters();
			parameters.Add(new DataParameter("@idTipologia", DataType.Int, mTipologiaPreventivo));
			// The movement type and the split together select one of the sixteen row groups. This
			// loader takes generic rows on the cost side.
			parameters.Add(new DataParameter("@tipoMovimento", DataType.Int, TipoMovimentoAnalitico.Generico));
			parameters.Add(new DataParameter("@tipoRipartizione", DataType.Int, TipoRipartoAnalitico.Costo));
			// Every column of the row table, plus the account description under its own alias so
			// the row class can receive it by that name.
			sqlBuilder.Append("SELECT ANATipologiePreventiviRighe.*, ANAPianoConti.Descrizione as DescrizioneContoAnalitico FROM ANATipologiePreventiviRighe ");
			// LEFT JOIN keeps rows whose account code has no match in the chart of accounts; their
			// description comes back NULL. If a CodConto appeared more than once in ANAPianoConti,
			// the row would be duplicated.
			sqlBuilder.Append("LEFT JOIN ANAPianoConti ON (ANATipologiePreventiviRighe.CodContoAnalitico = ANAPianoConti.CodConto) ");
			sqlBuilder.Append("WHERE IdTipologia = @idTipologia AND TipoMovimento = @tipoMovimento AND TipoRipartizione = @tipoRipartizione");

			// The list's element type decides which row class the records are mapped into. Each
			// group has its own class even where the queries are identical.
			mEntityInstance.RighePreventivoGenericoCosto = db.ExecuteRead<List<RigaMovimentoAnaliticoTipologiaPreventivoGenericoCosto>>(sqlBuilder.ToString(), parameters);
		}

		/// <summary>
		/// Mirror of the generic cost loader, with the split set to revenue. The SQL is the same;
		/// only the filter value and the target list differ.
		/// </summary>
		private void GetRighePreventivoGenericoRicavo()
		{
			DataDB db = DataDBFactory.DBCreate();
			StringBuilder sqlBuilder = new StringBuilder();

			DataParameters parameters = new DataParameters();
			parameters.Add(new DataParameter("@idTipologia", DataType.Int, mTipologiaPreventivo));
			parameters.Add(new DataParameter("@tipoMovimento", DataType.Int, TipoMovimentoAnalitico.Generico));
			parameters.Add(new DataParameter("@tipoRipartizione", DataType.Int, TipoRipartoAnalitico.Ricavo));
			sqlBuilder.Append("SELECT ANATipologiePreventiviRighe.*, ANAPianoConti.Descrizione as DescrizioneContoAnalitico FROM ANATipologiePreventiviRighe ");
			sqlBuilder.Append("LEFT JOIN ANAPianoConti ON (ANATipologiePreventiviRighe.CodContoAnalitico = ANAPianoConti.CodConto) ");
			sqlBuilder.Append("WHERE IdTipologia = @idTipologia AND TipoMovimento = @tipoMovimento AND TipoRipartizione = @tipoRipartizione");

			mEntityInstance.RighePreventivoGenericoRicavo = db.ExecuteRead<List<RigaMovimentoAnaliticoTipologiaPreventivoGenericoRicavo>>(sqlBuilder.ToString(), parameters);
		}

		/// <summary>
		/// Labour rows on the cost side. Besides the account description, it picks up the
		/// description of the processing article referenced by CodAnagLavorazioni.
		/// </summary>
		private void GetRighePreventivoGenericoManodopera()
		{
			DataDB db = DataDBFactory.DBCreate();
			StringBuilder sqlBuilder = new StringBuilder();

			DataParameters parameters = new DataParameters();
			parameters.Add(new DataParameter("@idTipologia", DataType.Int, mTipologiaPreventivo));
			parameters.Add(new DataParameter("@tipoMovimento", DataType.Int, TipoMovimentoAnalitico.Manodopera));
			parameters.Add(new DataParameter("@tipoRipartizione", DataType.Int, TipoRipartoAnalitico.Costo));
			// Both joined tables have a Descrizione column. The two aliases give them distinct
			// result names, DescrizioneContoAnalitico and DescrizioneMatServLav.
			sqlBuilder.Append("SELECT ANATipologiePreventiviRighe.*, ANAPianoConti.Descrizione as DescrizioneContoAnalitico, Lav.Descrizione as DescrizioneMatServLav FROM ANATipologiePreventiviRighe ");
			sqlBuilder.Append("LEFT JOIN ANAPianoConti ON (ANATipologiePreventiviRighe.CodContoAnalitico = ANAPianoConti.CodConto) ");
			// Joined on CodAnagLavorazioni rather than CodArt, unlike the material and service
			// loaders.
			sqlBuilder.Append("LEFT JOIN MAGAnagraficaArticoli Lav ON ANATipologiePreventiviRighe.CodAnagLavorazioni = Lav.CodArt ");
			sqlBuilder.Append("WHERE IdTipologia = @idTipologia AND TipoMovimento = @tipoMovimento AND TipoRipartizione = @tipoRipartizione");

			mEntityInstance.RighePreventivoManodopera = db.ExecuteRead<List<RigaMovimentoAnaliticoTipologiaPreventivoManodopera>>(sqlBuilder.ToString(), parameters);
		}

		/// <summary>
		/// Revenue side of labour. It uses the same joins as the cost side, and only the split
		/// value and the target list change.
		/// </summary>
		private void GetRighePreventivoGenericoManodoperaRicavo()
		{
			DataDB db = DataDBFactory.DBCreate();
			StringBuilder sqlBuilder = new StringBuilder();

			DataParameters parameters = new DataParameters();
			parameters.Add(new DataParameter("@idTipologia", DataType.Int, mTipologiaPreventivo));
			parameters.Add(new DataParameter("@tipoMovimento", DataType.Int, TipoMovimentoAnalitico.Manodopera));
			parameters.Add(new DataParameter("@tipoRipartizione", DataType.Int, TipoRipartoAnalitico.Ricavo));
			sqlBuilder.Append("SELECT ANATipologiePreventiviRighe.*, ANAPianoConti.Descrizione as DescrizioneContoAnalitico, Lav.Descrizione as DescrizioneMatServLav FROM ANATipologiePreventiviRighe ");
			sqlBuilder.Append("LEFT JOIN ANAPianoConti ON (ANATipologiePreventiviRighe.CodContoAnalitico = ANAPianoConti.CodConto) ");
			sqlBuilder.Append("LEFT JOIN MAGAnagraficaArticoli Lav ON ANATipologiePreventiviRighe.CodAnagLavorazioni = Lav.CodArt ");
			sqlBuilder.Append("WHERE IdTipologia = @idTipologia AND TipoMovimento = @tipoMovimento AND TipoRipartizione = @tipoRipartizione");

			mEntityInstance.RighePreventivoManodoperaRicavo = db.ExecuteRead<List<RigaMovimentoAnaliticoTipologiaPreventivoManodoperaRicavo>>(sqlBuilder.ToString(), parameters);
		}

		/// <summary>
		/// External labour, cost side. The query is the same as for internal labour rows; only the
		/// movement type differs. There is no supplier join here.
		/// </summary>
		private void GetRighePreventivoGenericoManodoperaEsterna()
		{
			DataDB db = DataDBFactory.DBCreate();
			StringBuilder sqlBuilder = new StringBuilder();

			DataParameters parameters = new DataParameters();
			parameters.Add(new DataParameter("@idTipologia", DataType.Int, mTipologiaPreventivo));
			parameters.Add(new DataParameter("@tipoMovimento", DataType.Int, TipoMovimentoAnalitico.ManodoperaEsterna));
			parameters.Add(new DataParameter("@tipoRipartizione", DataType.Int, TipoRipartoAnalitico.Costo));
			sqlBuilder.Append("SELECT ANATipologiePreventiviRighe.*, ANAPianoConti.Descrizione as DescrizioneContoAnalitico, Lav.Descrizione as DescrizioneMatServLav FROM ANATipologiePreventiviRighe ");
			sqlBuilder.Append("LEFT JOIN ANAPianoConti ON (ANATipologiePreventiviRighe.CodContoAnalitico = ANAPianoConti.CodConto) ");
			sqlBuilder.Append("LEFT JOIN MAGAnagraficaArticoli Lav ON ANATipologiePreventiviRighe.CodAnagLavorazioni = Lav.CodArt ");
			sqlBuilder.Append("WHERE IdTipologia = @idTipologia AND TipoMovimento = @tipoMovimento AND TipoRipartizione = @tipoRipartizione");

			mEntityInstance.RighePreventivoManodoperaEsterna = db.ExecuteRead<List<RigaMovimentoAnaliticoTipologiaPreventivoManodoperaEsterna>>(sqlBuilder.ToString(), parameters);
		}

		/// <summary>
		/// External labour, revenue side, with the same shape as the cost query above.
		/// </summary>
		private void GetRighePreventivoGenericoManodoperaEsternaRicavo()
		{
			DataDB db = DataDBFactory.DBCreate();
			StringBuilder sqlBuilder = new StringBuilder();

			DataParameters parameters = new DataParameters();
			parameters.Add(new DataParameter("@idTipologia", DataType.Int, mTipologiaPreventivo));
			parameters.Add(new DataParameter("@tipoMovimento", DataType.Int, TipoMovimentoAnalitico.ManodoperaEsterna));
			parameters.Add(new DataParameter("@tipoRipartizione", DataType.Int, TipoRipartoAnalitico.Ricavo));
			sqlBuilder.Append("SELECT ANATipologiePreventiviRighe.*, ANAPianoConti.Descrizione as DescrizioneContoAnalitico, Lav.Descrizione as DescrizioneMatServLav FROM ANATipologiePreventiviRighe ");
			sqlBuilder.Append("LEFT JOIN ANAPianoConti ON (ANATipologiePreventiviRighe.CodContoAnalitico = ANAPianoConti.CodConto) ");
			sqlBuilder.Append("LEFT JOIN MAGAnagraficaArticoli Lav ON ANATipologiePreventiviRighe.CodAnagLavorazioni = Lav.CodArt ");
			sqlBuilder.Append("WHERE IdTipologia = @idTipologia AND TipoMovimento = @tipoMovimento AND TipoRipartizione = @tipoRipartizione");

			mEntityInstance.RighePreventivoManodoperaEsternaRicavo = db.ExecuteRead<List<RigaMovimentoAnaliticoTipologiaPreventivoManodoperaEsternaRicavo>>(sqlBuilder.ToString(), parameters);
		}

		/// <summary>
		/// Material rows on the cost side. This is the first loader that also joins the registry
		/// table through IdFornitore to bring in the supplier name.
		/// </summary>
		private void GetRighePreventivoGenericoMaterialiCosto()
		{
			DataDB db = DataDBFactory.DBCreate();
			StringBuilder sqlBuilder = new StringBuilder();

			DataParameters parameters = new DataParameters();
			parameters.Add(new DataParameter("@idTipologia", DataType.Int, mTipologiaPreventivo));
			parameters.Add(new DataParameter("@tipoMovimento", DataType.Int, TipoMovimentoAnalitico.Materiale));
			parameters.Add(new DataParameter("@tipoRipartizione", DataType.Int, TipoRipartoAnalitico.Costo));
			// RagioneSociale = ... is the T-SQL alias form, equivalent to AS RagioneSociale. It
			// only appears in loaders that join STDAnagrafiche.
			sqlBuilder.Append("SELECT ANATipologiePreventiviRighe.*, ANAPianoConti.Descrizione as DescrizioneContoAnalitico, RagioneSociale = STDAnagrafiche.RagioneSociale, Art.Descrizione as DescrizioneMatServLav    FROM ANATipologiePreventiviRighe ");
			sqlBuilder.Append("LEFT JOIN ANAPianoConti ON (ANATipologiePreventiviRighe.CodContoAnalitico = ANAPianoConti.CodConto) ");
			// LEFT JOIN, so rows with no supplier, or an unknown one, are still returned with a
			// NULL name.
			sqlBuilder.Append("LEFT JOIN STDAnagrafiche ON (ANATipologiePreventiviRighe.IdFornitore = STDAnagrafiche.IdAnagrafica) ");
			// For materials, the article description is looked up through the row's own CodArt.
			sqlBuilder.Append("LEFT JOIN MAGAnagraficaArticoli Art ON ANATipologiePreventiviRighe.CodArt = Art.CodArt ");
			sqlBuilder.Append("WHERE IdTipologia = @idTipologia AND TipoMovimento = @tipoMovimento AND TipoRipartizione = @tipoRipartizione");

			mEntityInstance.RighePreventivoMaterialiCosto = db.ExecuteRead<List<RigaMovimentoAnaliticoTipologiaPreventivoMaterialiCosto>>(sqlBuilder.ToString(), parameters);
		}

		/// <summary>
		/// Revenue side of materials. It has no supplier join, so RagioneSociale is not among the
		/// returned columns.
		/// </summary>
		private void GetRighePreventivoGenericoMaterialiRicavo()
		{
			DataDB db = DataDBFactory.DBCreate();
			StringBuilder sqlBuilder = new StringBuilder();

			DataParameters parameters = new DataParameters();
			parameters.Add(new DataParameter("@idTipologia", DataType.Int, mTipologiaPreventivo));
			parameters.Add(new DataParameter("@tipoMovimento", DataType.Int, TipoMovimentoAnalitico.Materiale));
			parameters.Add(new DataParameter("@tipoRipartizione", DataType.Int, TipoRipartoAnalitico.Ricavo));
			sqlBuilder.Append("SELECT ANATipologiePreventiviRighe.*, ANAPianoConti.Descrizione as DescrizioneContoAnalitico, Art.Descrizione as DescrizioneMatServLav FROM ANATipologiePreventiviRighe ");
			sqlBuilder.Append("LEFT JOIN ANAPianoConti ON (ANATipologiePreventiviRighe.CodContoAnalitico = ANAPianoConti.CodConto) ");
			sqlBuilder.Append("LEFT JOIN MAGAnagraficaArticoli Art ON ANATipologiePreventiviRighe.CodArt = Art.CodArt ");
			sqlBuilder.Append("WHERE IdTipologia = @idTipologia AND TipoMovimento = @tipoMovimento AND TipoRipartizione = @tipoRipartizione");

			mEntityInstance.RighePreventivoMaterialiRicavo = db.ExecuteRead<List<RigaMovimentoAnaliticoTipologiaPreventivoMaterialiRicavo>>(sqlBuilder.ToString(), parameters);
		}

		/// <summary>
		/// Rows of the MaterialiRilevatiCommessa movement type, cost side. The joins match the
		/// material cost loader, including the supplier.
		/// </summary>
		private void GetRighePreventivoGenericoMaterialiRilevatiCosto()
		{
			DataDB db = DataDBFactory.DBCreate();
			StringBuilder sqlBuilder = new StringBuilder();

			DataParameters parameters = new DataParameters();
			parameters.Add(new DataParameter("@idTipologia", DataType.Int, mTipologiaPreventivo));
			parameters.Add(new DataParameter("@tipoMovimento", DataType.Int, TipoMovimentoAnalitico.MaterialiRilevatiCommessa));
			parameters.Add(new DataParameter("@tipoRipartizione", DataType.Int, TipoRipartoAnalitico.Costo));
			sqlBuilder.Append("SELECT ANATipologiePreventiviRighe.*, ANAPianoConti.Descrizione as DescrizioneContoAnalitico, RagioneSociale = STDAnagrafiche.RagioneSociale, Art.Descrizione as DescrizioneMatServLav FROM ANATipologiePreventiviRighe ");
			sqlBuilder.Append("LEFT JOIN ANAPianoConti ON (ANATipologiePreventiviRighe.CodContoAnalitico = ANAPianoConti.CodConto) ");
			sqlBuilder.Append("LEFT JOIN STDAnagrafiche ON (ANATipologiePreventiviRighe.IdFornitore = STDAnagrafiche.IdAnagrafica) ");
			sqlBuilder.Append("LEFT JOIN MAGAnagraficaArticoli Art ON ANATipologiePreventiviRighe.CodArt = Art.CodArt ");
			sqlBuilder.Append("WHERE IdTipologia = @idTipologia AND TipoMovimento = @tipoMovimento AND TipoRipartizione = @tipoRipartizione");

			mEntityInstance.RighePreventivoMaterialiRilevatiCosto = db.ExecuteRead<List<RigaMovimentoAnaliticoTipologiaPreventivoMaterialiRilevatiCosto>>(sqlBuilder.ToString(), parameters);
		}

		/// <summary>
		/// Revenue side of the same movement type. As with plain materials, the supplier join is
		/// left out.
		/// </summary>
		private void GetRighePreventivoGenericoMaterialiRilevatiRicavo()
		{
			DataDB db = DataDBFactory.DBCreate();
			StringBuilder sqlBuilder = new StringBuilder();

			DataParameters parameters = new DataParameters();
			parameters.Add(new DataParameter("@idTipologia", DataType.Int, mTipologiaPreventivo));
			parameters.Add(new DataParameter("@tipoMovimento", DataType.Int, TipoMovimentoAnalitico.MaterialiRilevatiCommessa));
			parameters.Add(new DataParameter("@tipoRipartizione", DataType.Int, TipoRipartoAnalitico.Ricavo));
			sqlBuilder.Append("SELECT ANATipologiePreventiviRighe.*, ANAPianoConti.Descrizione as DescrizioneContoAnalitico, Art.Descrizione as DescrizioneMatServLav FROM ANATipologiePreventiviRighe ");
			sqlBuilder.Append("LEFT JOIN ANAPianoConti ON (ANATipologiePreventiviRighe.CodContoAnalitico = ANAPianoConti.CodConto) ");
			sqlBuilder.Append("LEFT JOIN MAGAnagraficaArticoli Art ON ANATipologiePreventiviRighe.CodArt = Art.CodArt ");
			sqlBuilder.Append("WHERE IdTipologia = @idTipologia AND TipoMovimento = @tipoMovimento AND TipoRipartizione = @tipoRipartizione");

			mEntityInstance.RighePreventivoMaterialiRilevatiRicavo = db.ExecuteRead<List<RigaMovimentoAnaliticoTipologiaPreventivoMaterialiRilevatiRicavo>>(sqlBuilder.ToString(), parameters);
		}

		/// <summary>
		/// Service rows on the cost side, with supplier name and service article description. The
		/// service article is joined through CodArt under the alias Serv.
		/// </summary>
		private void GetRighePreventivoGenericoServiziCosto()
		{
			DataDB db = DataDBFactory.DBCreate();
			StringBuilder sqlBuilder = new StringBuilder();

			DataParameters parameters = new DataParameters();
			parameters.Add(new DataParameter("@idTipologia", DataType.Int, mTipologiaPreventivo));
			parameters.Add(new DataParameter("@tipoMovimento", DataType.Int, TipoMovimentoAnalitico.Servizio));
			parameters.Add(new DataParameter("@tipoRipartizione", DataType.Int, TipoRipartoAnalitico.Costo));
			sqlBuilder.Append("SELECT ANATipologiePreventiviRighe.*, ANAPianoConti.Descrizione as DescrizioneContoAnalitico, RagioneSociale = STDAnagrafiche.RagioneSociale, Serv.Descrizione as DescrizioneMatServLav FROM ANATipologiePreventiviRighe ");
			sqlBuilder.Append("LEFT JOIN ANAPianoConti ON (ANATipologiePreventiviRighe.CodContoAnalitico = ANAPianoConti.CodConto) ");
			sqlBuilder.Append("LEFT JOIN STDAnagrafiche ON (ANATipologiePreventiviRighe.IdFornitore = STDAnagrafiche.IdAnagrafica) ");
			sqlBuilder.Append("LEFT JOIN MAGAnagraficaArticoli Serv ON ANATipologiePreventiviRighe.CodArt = Serv.CodArt ");
			sqlBuilder.Append("WHERE IdTipologia = @idTipologia AND TipoMovimento = @tipoMovimento AND TipoRipartizione = @tipoRipartizione");

			mEntityInstance.RighePreventivoServiziCosto = db.ExecuteRead<List<RigaMovimentoAnaliticoTipologiaPreventivoServiziCosto>>(sqlBuilder.ToString(), parameters);
		}

		/// <summary>
		/// Revenue side of services, without the supplier join.
		/// </summary>
		private void GetRighePreventivoGenericoServiziRicavo()
		{
			DataDB db = DataDBFactory.DBCreate();
			StringBuilder sqlBuilder = new StringBuilder();

			DataParameters parameters = new DataParameters();
			parameters.Add(new DataParameter("@idTipologia", DataType.Int, mTipologiaPreventivo));
			parameters.Add(new DataParameter("@tipoMovimento", DataType.Int, TipoMovimentoAnalitico.Servizio));
			parameters.Add(new DataParameter("@tipoRipartizione", DataType.Int, TipoRipartoAnalitico.Ricavo));
			sqlBuilder.Append("SELECT ANATipologiePreventiviRighe.*, ANAPianoConti.Descrizione as DescrizioneContoAnalitico, Serv.Descrizione as DescrizioneMatServLav FROM ANATipologiePreventiviRighe ");
			sqlBuilder.Append("LEFT JOIN ANAPianoConti ON (ANATipologiePreventiviRighe.CodContoAnalitico = ANAPianoConti.CodConto) ");
			sqlBuilder.Append("LEFT JOIN MAGAnagraficaArticoli Serv ON ANATipologiePreventiviRighe.CodArt = Serv.CodArt ");
			sqlBuilder.Append("WHERE IdTipologia = @idTipologia AND TipoMovimento = @tipoMovimento AND TipoRipartizione = @tipoRipartizione");

			mEntityInstance.RighePreventivoServiziRicavo = db.ExecuteRead<List<RigaMovimentoAnaliticoTipologiaPreventivoServiziRicavo>>(sqlBuilder.ToString(), parameters);
		}

        /// <summary>
        /// Internal processing, cost side. It uses the labour-style join on CodAnagLavorazioni and
        /// no supplier.
        /// </summary>
        private void GetRighePreventivoLavInternaCosto()
        {
            DataDB db = DataDBFactory.DBCreate();
            StringBuilder sqlBuilder = new StringBuilder();

            DataParameters parameters = new DataParameters();
            parameters.Add(new DataParameter("@idTipologia", DataType.Int, mTipologiaPreventivo));
            parameters.Add(new DataParameter("@tipoMovimento", DataType.Int, TipoMovimentoAnalitico.LavorazioneInterna));
            parameters.Add(new DataParameter("@tipoRipartizione", DataType.Int, TipoRipartoAnalitico.Costo));
            sqlBuilder.Append("SELECT ANATipologiePreventiviRighe.*, ANAPianoConti.Descrizione as DescrizioneContoAnalitico, Lav.Descrizione as DescrizioneMatServLav FROM ANATipologiePreventiviRighe ");
            sqlBuilder.Append("LEFT JOIN ANAPianoConti ON (ANATipologiePreventiviRighe.CodContoAnalitico = ANAPianoConti.CodConto) ");
            sqlBuilder.Append("LEFT JOIN MAGAnagraficaArticoli Lav ON ANATipologiePreventiviRighe.CodAnagLavorazioni = Lav.CodArt ");
            sqlBuilder.Append("WHERE IdTipologia = @idTipologia AND TipoMovimento = @tipoMovimento AND TipoRipartizione = @tipoRipartizione");

            // Assigned to RighePreventivoLavIntCosto, which is among the lists checked by the
            // validity test in CreateEDI.
            mEntityInstance.RighePreventivoLavIntCosto = db.ExecuteRead<List<RigaMovimentoAnaliticoTipologiaPreventivoLavInterneCosto>>(sqlBuilder.ToString(), parameters);
        }

        /// <summary>
        /// Internal processing, revenue side, with the same query shape as the cost side.
        /// </summary>
        private void GetRighePreventivoLavInternaRicavo()
        {
            DataDB db = DataDBFactory.DBCreate();
            StringBuilder sqlBuilder = new StringBuilder();

            DataParameters parameters = new DataParameters();
            parameters.Add(new DataParameter("@idTipologia", DataType.Int, mTipologiaPreventivo));
            parameters.Add(new DataParameter("@tipoMovimento", DataType.Int, TipoMovimentoAnalitico.LavorazioneInterna));
            parameters.Add(new DataParameter("@tipoRipartizione", DataType.Int, TipoRipartoAnalitico.Ricavo));
            sqlBuilder.Append("SELECT ANATipologiePreventiviRighe.*, ANAPianoConti.Descrizione as DescrizioneContoAnalitico, Lav.Descrizione as DescrizioneMatServLav FROM ANATipologiePreventiviRighe ");
            sqlBuilder.Append("LEFT JOIN ANAPianoConti ON (ANATipologiePreventiviRighe.CodContoAnalitico = ANAPianoConti.CodConto) ");
            sqlBuilder.Append("LEFT JOIN MAGAnagraficaArticoli Lav ON ANATipologiePreventiviRighe.CodAnagLavorazioni = Lav.CodArt ");
            sqlBuilder.Append("WHERE IdTipologia = @idTipologia AND TipoMovimento = @tipoMovimento AND TipoRipartizione = @tipoRipartizione");

            mEntityInstance.RighePreventivoLavIntRicavo = db.ExecuteRead<List<RigaMovimentoAnaliticoTipologiaPreventivoLavInterneRicavo>>(sqlBuilder.ToString(), parameters);
        }

        /// <summary>
        /// External processing, cost side. Supplier and processing-article joins are combined here.
        /// </summary>
        private void GetRighePreventivoLavEsternaCosto()
        {
            DataDB db = DataDBFactory.DBCreate();
            StringBuilder sqlBuilder = new StringBuilder();

            DataParameters parameters = new DataParameters();
            parameters.Add(new DataParameter("@idTipologia", DataType.Int, mTipologiaPreventivo));
            parameters.Add(new DataParameter("@tipoMovimento", DataType.Int, TipoMovimentoAnalitico.LavorazioneEsterna));
            parameters.Add(new DataParameter("@tipoRipartizione", DataType.Int, TipoRipartoAnalitico.Costo));
            // The processing description comes from the CodAnagLavorazioni join, and the supplier
            // name from IdFornitore.
            sqlBuilder.Append("SELECT ANATipologiePreventiviRighe.*, ANAPianoConti.Descrizione as DescrizioneContoAnalitico, RagioneSociale = STDAnagrafiche.RagioneSociale, Lav.Descrizione as DescrizioneMatServLav FROM ANATipologiePreventiviRighe ");
            sqlBuilder.Append("LEFT JOIN ANAPianoConti ON (ANATipologiePreventiviRighe.CodContoAnalitico = ANAPianoConti.CodConto) ");
            sqlBuilder.Append("LEFT JOIN STDAnagrafiche ON (ANATipologiePreventiviRighe.IdFornitore = STDAnagrafiche.IdAnagrafica) ");
            sqlBuilder.Append("LEFT JOIN MAGAnagraficaArticoli Lav ON ANATipologiePreventiviRighe.CodAnagLavorazioni = Lav.CodArt ");
            sqlBuilder.Append("WHERE IdTipologia = @idTipologia AND TipoMovimento = @tipoMovimento AND TipoRipartizione = @tipoRipartizione");

            mEntityInstance.RighePreventivoLavEstCosto = db.ExecuteRead<List<RigaMovimentoAnaliticoTipologiaPreventivoLavEsterneCosto>>(sqlBuilder.ToString(), parameters);
        }

        /// <summary>
        /// External processing, revenue side. Unlike materials and services, the revenue query
        /// keeps the supplier join, so RagioneSociale is returned here too.
        /// </summary>
        private void GetRighePreventivoLavEsternaRicavo()
        {
            DataDB db = DataDBFactory.DBCreate();
            StringBuilder sqlBuilder = new StringBuilder();

            DataParameters parameters = new DataParameters();
            parameters.Add(new DataParameter("@idTipologia", DataType.Int, mTipologiaPreventivo));
            parameters.Add(new DataParameter("@tipoMovimento", DataType.Int, TipoMovimentoAnalitico.LavorazioneEsterna));
            parameters.Add(new DataParameter("@tipoRipartizione", DataType.Int, TipoRipartoAnalitico.Ricavo));
            sqlBuilder.Append("SELECT ANATipologiePreventiviRighe.*, ANAPianoConti.Descrizione as DescrizioneContoAnalitico, RagioneSociale = STDAnagrafiche.RagioneSociale, Lav.Descrizione as DescrizioneMatServLav FROM ANATipologiePreventiviRighe ");
            sqlBuilder.Append("LEFT JOIN ANAPianoConti ON (ANATipologiePreventiviRighe.CodContoAnalitico = ANAPianoConti.CodConto) ");
            sqlBuilder.Append("LEFT JOIN STDAnagrafiche ON (ANATipologiePreventiviRighe.IdFornitore = STDAnagrafiche.IdAnagrafica) ");
            sqlBuilder.Append("LEFT JOIN MAGAnagraficaArticoli Lav ON ANATipologiePreventiviRighe.CodAnagLavorazioni = Lav.CodArt ");
            sqlBuilder.Append("WHERE IdTipologia = @idTipologia AND TipoMovimento = @tipoMovimento AND TipoRipartizione = @tipoRipartizione");

            // This is the last list filled. Once this call has run, CreateEDI tests all sixteen
            // lists for validity.
            mEntityInstance.RighePreventivoLavEstRicavo = db.ExecuteRead<List<RigaMovimentoAnaliticoTipologiaPreventivoLavEsterneRicavo>>(sqlBuilder.ToString(), parameters);
        }

        #endregion
    }
}
