/*
 * Reads bill-of-materials data and values items through it. The two paged getters hand a query
 * name and a row type to the base class's CreatePagedData. IsDistintaBase looks up the bill header
 * that applies to an article. For valuation, GetValoreSemilavorato uses CriterioComplesso to
 * choose a path. Types that need a roll-up call the PRDDistintaBaseValorePF stored procedure. All
 * other types go to GetValoreMateriaPrima, which asks ArticoloMagazzinoDataLayer for a single
 * article's cost. Each query opens its own DataDB from DataDBFactory, and no state is shared
 * between calls.
 */
using System;
using System.Data;

using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.Magazzino;

namespace Pellarex.DistintaBase
{
	public class DistintaBaseDataLayer : DataLayerBase
	{
		/// <summary>
		/// The constructor is protected, so code outside this class and its subclasses cannot
		/// create an instance with new. The item name goes unchanged to DataLayerBase.
		/// </summary>
		protected DistintaBaseDataLayer(string itemName) : base(itemName)
		{
		}

		/// <summary>
		/// Restituisce i dati dei legami della distinta base in formato paginato, migliora le performance.
		/// </summary>
		/// <param name="parameters">I parametri della query.</param>
		/// <returns>Il pageddata con i dati dei legami.</returns>
		public AbstractPagedData GetLegamiDistintaBase(DataParameters parameters)
		{
			// Paging and parameter handling are left to CreatePagedData. This method only pairs
			// the query name with the row type used to map results.
			return CreatePagedData<RigaLegameDistintaBase>(@"LegamiDistintaBase", parameters);
		}

		/// <summary>
		/// Restituisce i dati delle fasi della distinta base in formato paginato, migliora le performance.
		/// </summary>
		/// <param name="parameters">I parametri della query.</param>
		/// <returns>Il pageddata con i dati delle fasi.</returns>
		public AbstractPagedData GetFasiDistintaBase(DataParameters parameters)
		{
			return CreatePagedData<RigaFaseDistintaBase>(@"FasiDistintaBase", parameters);
		}

		/// <summary>
		/// Both ref outputs are assigned on every path. The join matches a bill header whose
		/// CodDistinta equals either the article's own code or its CodArtBaseVariante. An article
		/// that has no bill of its own can therefore still match through its base variant. The
		/// query has no ORDER BY, so when several headers match, the row that supplies TipoDistinta
		/// is not fixed. If nothing matches, the type falls back to DistintaBase, so callers should
		/// check isDistinta before trusting the type.
		/// </summary>
		public void IsDistintaBase(string articolo, ref bool isDistinta, ref TipoDistintaBase tipoDistinta)
		{
			System.Text.StringBuilder sql = new System.Text.StringBuilder();

			DataDB database = DataDBFactory.DBCreate();
			DataParameters paramsQryDettaglioBase = new DataParameters();
			paramsQryDettaglioBase.Add(new DataParameter(@"@Articolo", DataType.String, articolo));

			sql.Clear();
			sql.Append(@"SELECT DT.CodDistinta, DT.TipoDistinta ");
			sql.Append(@"FROM PRDDistintaTesta DT ");
			sql.Append(@"INNER JOIN MAGArticoliDefinizioneVariante ADV ON DT.CodDistinta = ADV.CodArtBaseVariante OR DT.CodDistinta = ADV.CodArt ");
			sql.Append(@"INNER JOIN MAGAnagraficaArticoli AA ON ADV.CodArt = AA.CodArt ");
			sql.Append(@"WHERE AA.CodArt = @Articolo ");

			DataTable dettaglioBase = new DataTable();
			database.ExecuteRead(dettaglioBase, sql.ToString(), paramsQryDettaglioBase);

			if (dettaglioBase.Rows.Count > 0)
			{
				isDistinta = true;
				tipoDistinta = DataTableHelper.GetField<TipoDistintaBase>(dettaglioBase.Rows[0], @"TipoDistinta");
			}
			else
			{
				isDistinta = false;
				tipoDistinta = TipoDistintaBase.DistintaBase;
			}
		}

		/// <summary>
		/// Returns true for eight standard-cost valuation types, including their configuration
		/// variants, which GetValoreSemilavorato sends to the stored procedure. Any other value,
		/// including one added to the enum later, is valued as a raw material unless it is listed
		/// here.
		/// </summary>
		public bool CriterioComplesso(TipoValorizzazioneProdottoFinitoSemilavorati tipoValorizzazione)
		{
			return (tipoValorizzazione == TipoValorizzazioneProdottoFinitoSemilavorati.CostoSemilavoratoStandard ||
				tipoValorizzazione == TipoValorizzazioneProdottoFinitoSemilavorati.CostoSemilavoratoStandardConfigurazione ||
				tipoValorizzazione == TipoValorizzazioneProdottoFinitoSemilavorati.CostoProdottoFinitoStandard ||
				tipoValorizzazione == TipoValorizzazioneProdottoFinitoSemilavorati.CostoProdottoFinitoStandardConfigurazione ||
				tipoValorizzazione == TipoValorizzazioneProdottoFinitoSemilavorati.StandardMM_StandardCL_StandardLav_StandardSpecifici ||
				tipoValorizzazione == TipoValorizzazioneProdottoFinitoSemilavorati.StandardMM_StandardCL_StandardLav_StandardSpecificiConfigurazione ||
				tipoValorizzazione == TipoValorizzazioneProdottoFinitoSemilavorati.StandardMM_StandardSpecifici ||
				tipoValorizzazione == TipoValorizzazioneProdottoFinitoSemilavorati.StandardMM_StandardSpecificiConfigurazione);
		}

		/// <summary>
		/// Returns 0 for Nessuno and for any type without a case, including the eight complex types
		/// if this method is called with them directly. Only average cost and last cost need a
		/// warehouse and a date. For those two, the deposit is first turned into a warehouse code.
		/// </summary>
		public decimal GetValoreMateriaPrima(string prodotto, String deposito, DateTime dataRegistrazione, TipoValorizzazioneProdottoFinitoSemilavorati tipoValorizzazione)
		{
			decimal valore = 0;
			// The article data layer is obtained from the base class by name instead of being
			// created with new.
			var articoloData = CreateDataLayer<ArticoloMagazzinoDataLayer>(@"ArticoloMagazzinoDataLayer");

			switch (tipoValorizzazione)
			{
				case TipoValorizzazioneProdottoFinitoSemilavorati.CostoStandard:
					valore = articoloData.CostoStandard(prodotto);
					break;
				case TipoValorizzazioneProdottoFinitoSemilavorati.CostoMedio:
					valore = articoloData.CostoMedio(prodotto, GetMagazzino(deposito), dataRegistrazione);
					break;
				case TipoValorizzazioneProdottoFinitoSemilavorati.CostoAcquisto:
					valore = articoloData.CostoAcquisto(prodotto);
					break;
				case TipoValorizzazioneProdottoFinitoSemilavorati.UltimoCosto:
					valore = articoloData.UltimoCosto(prodotto, GetMagazzino(deposito), dataRegistrazione);
					break;
				case TipoValorizzazioneProdottoFinitoSemilavorati.Nessuno:
					break;
				default:
					break;
			}

			return valore;
		}

		/// <summary>
		/// Calls the procedure with IdConfigurazione fixed at 0. For example, CostoStandard is not
		/// a complex type, so the result is the article's standard cost.
		/// CostoProdottoFinitoStandard is complex, so the result comes from the procedure. In that
		/// case the deposit is ignored.
		/// </summary>
		public decimal GetValoreSemilavorato(string prodotto, Int32 idRevisione, DateTime dataRegistrazione, TipoValorizzazioneProdottoFinitoSemilavorati tipoValorizzazione, bool consideraDateValidita, bool consideraPercentualiDiScarto, String deposito)
		{
			decimal valore = 0;

			if (CriterioComplesso(tipoValorizzazione) == true)
			{
				DataDB database = DataDBFactory.DBCreate();
				DataTable results = new DataTable();
				DataParameters parameters = new DataParameters();
				parameters.Add(new DataParameter("Distinta", DataType.String, prodotto));
				parameters.Add(new DataParameter("IdRevisione", DataType.Int, idRevisione));
				parameters.Add(new DataParameter("IdConfigurazione", DataType.Int, 0));
				// QtaDistinta is fixed at 1, so ValoreLegame in the first result row is the value
				// of one unit. When the procedure returns no rows, the result stays 0.
				parameters.Add(new DataParameter("QtaDistinta", DataType.Decimal, 1));
				parameters.Add(new DataParameter("DataCalcolo", DataType.Date, dataRegistrazione));
				parameters.Add(new DataParameter("ConsideraDateValidita", DataType.Boolean, consideraDateValidita));
				parameters.Add(new DataParameter("ConsideraPercentualiDiScarto", DataType.Boolean, consideraPercentualiDiScarto));
				parameters.Add(new DataParameter("TipoValorizzazioneProdottoFinito", DataType.Int, tipoValorizzazione));

				database.ExecuteStoredProc(results, @"PRDDistintaBaseValorePF", parameters);

				if (results.Rows.Count > 0)
				{
					valore = DataTableHelper.GetField<decimal>(results.Rows[0], @"ValoreLegame");
				}
			}
			else
			{
				valore = GetValoreMateriaPrima(prodotto, deposito, dataRegistrazione, tipoValorizzazione);
			}

			return valore;
		}

		/// <summary>
		/// Identical to the overload above except that the caller supplies the configuration id.
		/// Any change to the parameter list should be made in both methods.
		/// </summary>
		public decimal GetValoreSemilavorato(string prodotto, Int32 idRevisione, Int32 idConfigurazione, DateTime dataRegistrazione, TipoValorizzazioneProdottoFinitoSemilavorati tipoValorizzazione, bool consideraDateValidita, bool consideraPercentualiDiScarto, String deposito)
		{
			decimal valore = 0;

			if (CriterioComplesso(tipoValorizzazione) == true)
			{
				DataDB database = DataDBFactory.DBCreate();
				DataTable results = new DataTable();
				DataParameters parameters = new DataParameters();
				parameters.Add(new DataParameter("Distinta", DataType.String, prodotto));
				parameters.Add(new DataParameter("IdRevisione", DataType.Int, idRevisione));
				parameters.Add(new DataParameter("IdConfigurazione", DataType.Int, idConfigurazione));
				parameters.Add(new DataParameter("QtaDistinta", DataType.Decimal, 1));
				parameters.Add(new DataParameter("DataCalcolo", DataType.Date, dataRegistrazione));
				parameters.Add(new DataParameter("ConsideraDateValidita", DataType.Boolean, consideraDateValidita));
				parameters.Add(new DataParameter("ConsideraPercentualiDiScarto", DataType.Boolean, consideraPercentualiDiScarto));
				parameters.Add(new DataParameter("TipoValorizzazioneProdottoFinito", DataType.Int, tipoValorizzazione));

				database.ExecuteStoredProc(results, @"PRDDistintaBaseValorePF", parameters);

				if (results.Rows.Count > 0)
				{
					valore = DataTableHelper.GetField<decimal>(results.Rows[0], @"ValoreLegame");
				}
			}
			else
			{
				valore = GetValoreMateriaPrima(prodotto, deposito, dataRegistrazione, tipoValorizzazione);
			}

			return valore;
		}

		/// <summary>
		/// Looks up the deposit's warehouse code in MAGDepositi and reads only the first row. An
		/// unknown deposit yields an empty string, which is then passed on to CostoMedio or
		/// UltimoCosto.
		/// </summary>
		private string GetMagazzino(string deposito)
		{
			string magazzino = "";

			DataDB database = DataDBFactory.DBCreate();
			DataParameter paramsForDeposito = new DataParameter(@"@Deposito", DataType.String, deposito);
			DataTable datiDeposito = new DataTable();
			database.ExecuteRead(datiDeposito, "SELECT CodMag FROM MAGDepositi WHERE CodDep = @Deposito", paramsForDeposito);

			if (datiDeposito.Rows.Count > 0)
			{
				magazzino = DataTableHelper.GetField<string>(datiDeposito.Rows[0], @"CodMag");
			}

			return magazzino;
		}
	}
}
