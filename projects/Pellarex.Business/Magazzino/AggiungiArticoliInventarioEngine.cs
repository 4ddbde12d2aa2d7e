/*
 * Adds the articles listed in the entity's RigheArticoliNuovi to a pair of temporary inventory
 * tables, a master and a slave, whose names come from the entity. When the "AggiungiArticoli"
 * action runs, rows still flagged Added are first removed from both tables. Each non-blank article
 * code not already in the master table is then inserted from the article registry with the next
 * IdRiga, and codes already present produce a warning. Finally the master rows are stamped with
 * the entity's Deposito, and the data layer's ValorizzaNuoviArticoli is called on both tables with
 * the deposit, the calculation date and the valuation type.
 */
using Pellarex.EstroAF;
using Pellarex.Magazzino;
using Pellarex.EstroAF.Engines;
using System;
using System.Data;
using System.Linq;
using System.Text;

namespace Pellarex.Magazzino {
	/// <summary>
	/// Modal engine with a single handled action; its constructor is protected, so only derived
	/// types can call it.
	/// </summary>
	public class AggiungiArticoliInventarioEngine : ModalEngineBase {

		#region Costruttori

		protected AggiungiArticoliInventarioEngine(string itemName)
			: base(itemName) {
		}

		#endregion

		#region Proprietà

		protected AggiungiArticoliInventarioEntity Entity {
			get {
				// Yields null if mEntity is not an AggiungiArticoliInventarioEntity, so every
				// member reading Entity relies on the base class having filled mEntity with that
				// type.
				return mEntity as AggiungiArticoliInventarioEntity;
			}
		}

		#endregion

		#region Metodi

		/// <summary>
		/// Adds no checks of its own beyond the base validation.
		/// </summary>
		protected override void CheckEntity(MessageList messageList) {
			base.CheckEntity(messageList);
		}

		/// <summary>
		/// Any other action name returns an empty ResultEntity without touching the database;
		/// warnings about articles already present travel back in result.MessageList.
		/// </summary>
		protected override ResultEntity Action(string actionName) {
			var result = new ResultEntity();
			if (actionName == "AggiungiArticoli") {
				this.FillRigaMovimentoResult(result);
			}
			return result;
		}

		/// <summary>
		/// One connection from DataDBFactory, one DataTable and one StringBuilder serve every
		/// statement below, and the StringBuilder is cleared before each query is built.
		/// </summary>
		private void FillRigaMovimentoResult(ResultEntity result) {
			var db = DataDBFactory.DBCreate();
			var dt = new DataTable();
			var sb = new StringBuilder();

			// With an empty list nothing runs at all: no cleanup, no deposit update and no
			// valuation.
			if(Entity.RigheArticoliNuovi.Count!=0){
				DataParameters dp = new DataParameters();
				// Table names are formatted into the SQL text while values go in as parameters;
				// ColumnState carries the Added state used by all three deletes.
				dp.Add(new DataParameter("ColumnState",DataType.Int,(Int32)Pellarex.EstroAF.TempTableColumnState.Added));

				sb.Clear();
				sb.AppendFormat("DELETE {0}  WHERE TempTableColumnState = @ColumnState", Entity.RigheArticoliTabella_Slave_TableName);
				db.ExecuteRead(dt, sb.ToString(), dp);

				sb.Clear();
				// This join needs the master's Added rows to still exist, so it must run before
				// the master delete below; it removes slave rows for those articles whatever the
				// slave rows' own state.
				sb.AppendFormat("DELETE TS FROM {0} TS INNER JOIN {1} TM ON TS.Articolo = TM.Articolo WHERE TM.TempTableColumnState = @ColumnState", Entity.RigheArticoliTabella_Slave_TableName, Entity.RigheArticoliTabella_Master_TableName);
				db.ExecuteRead(dt, sb.ToString(), dp);

				sb.Clear();
				sb.AppendFormat("DELETE {0} WHERE TempTableColumnState = @ColumnState", Entity.RigheArticoliTabella_Master_TableName);
				db.ExecuteRead(dt, sb.ToString(), dp);

				// Blank or whitespace-only codes are skipped without any message.
				foreach (var item in Entity.RigheArticoliNuovi.Where(a => !string.IsNullOrWhiteSpace(a.Articolo))) {
					dp = new DataParameters();
					dp.Add(new DataParameter("Articolo", DataType.String, item.Articolo));
					dp.Add(new DataParameter("ColumnState", DataType.Int, (Int32)Pellarex.EstroAF.TempTableColumnState.Added));
					
					sb.Clear();
					// Since Added rows were deleted above, a match here means the article already
					// sits in the master table with some other state.
					sb.AppendFormat("SELECT * FROM {0} WHERE Articolo = @Articolo AND TempTableColumnState <> @ColumnState", Entity.RigheArticoliTabella_Master_TableName);
					db.ExecuteRead(dt, sb.ToString(), dp);

					if (dt.Rows.Count == 0) {
						DataTable dtProgressivo = new DataTable();

						sb.Clear();
						// The maximum is read again for every inserted article, so IdRiga keeps
						// growing: with a current maximum of 7 the first new article gets 8 and
						// the next one 9.
						sb.Append("SELECT MAX(ISNULL(IdRiga, 0)) as MAXIdRiga ");
						sb.AppendFormat("FROM {0} ", Entity.RigheArticoliTabella_Master_TableName);
						db.ExecuteRead(dtProgressivo, sb.ToString());

						dp = new DataParameters();
						dp.Add(new DataParameter("Articolo", DataType.String, item.Articolo));
						dp.Add(new DataParameter("MAXIdRiga", DataType.Int, DataTableHelper.GetField<Int32>(dtProgressivo.Rows[0], "MAXIdRiga")));
						sb.Clear();
						sb.AppendFormat("INSERT INTO {0} ", Entity.RigheArticoliTabella_Master_TableName);
						sb.Append("(IsSelected, IdRiga, Articolo, Descrizione, Deposito, ValoreUnitario, UnitaMisura, Giacenza, ");
						sb.Append("GiacenzaFisica, QuantitaRettifica, ImportatoDaFile, AggiungiArticolo, AggiornaDescrizione, Precompilata, ");
						sb.Append("GestitoLotti, LottiAutomatici, GeneraCodiceLottoPreSalvataggio, CodClasseNumerazioneLotti, ");
						sb.Append("GestitoMatricole, MatricoleAutomatiche, GeneraCodiceMatricolaPreSalvataggio, CodClasseNumerazioneMatricole, LottiCaricoAutomatico, ");
						sb.Append("MatricoleCaricoAutomatico, LottiScaricoAutomatico, MatricoleScaricoAutomatico, GestitoVarianti, NrVarianti, ");
						sb.Append("CodCategoriaVariante1, CodCategoriaVariante2, CodCategoriaVariante3, CodCategoriaVariante4, CodCategoriaVariante5) ");
						sb.Append("SELECT IsSelected = 0, IdRiga = @MAXIdRiga + 1, ");
						sb.Append("    AA.CodArt AS Articolo, ");
						sb.Append("    Descrizione = AA.Descrizione, ");
						sb.Append("    NULL AS Deposito, ");
						// ValoreUnitario and GiacenzaFisica are written as -1 and Deposito as NULL
						// here; Deposito is filled by the update after the loop.
						sb.Append("    ValoreUnitario = -1, ");
						sb.Append("    AA.CodUnMisBase AS UnitaMisura, ");
						sb.Append("    Giacenza = CAST(0 AS Decimal(19,8)), ");
						sb.Append("    GiacenzaFisica = -1, ");
						sb.Append("    QuantitaRettifica = CAST(0 AS Decimal(19,8)), ");
						sb.Append("    ImportatoDaFile = 1, ");
						sb.Append("    AggiungiArticolo = CAST(0 AS BIT), ");
						sb.Append("    AggiornaDescrizione = CAST(0 AS BIT), ");
						sb.Append("    Precompilata = CAST(0 AS BIT), ");
						sb.Append("    ISNULL(AA.GestitoLotti, 0) AS GestitoLotti, ");
						sb.Append("    ISNULL(AA.LottiAutomatici, 0) AS LottiAutomatici, ");
						sb.Append("    ISNULL(AA.GeneraCodiceLottoPreSalvataggio, 0) AS GeneraCodiceLottoPreSalvataggio, ");
						sb.Append("    AA.CodClasseNumerazioneLotti, ");
						sb.Append("    ISNULL(AA.GestitoMatricole, 0) AS GestitoMatricole, ");
						sb.Append("    AA.MatricoleAutomatiche, ");
						sb.Append("    ISNULL(AA.GeneraCodiceMatricolaPreSalvataggio, 0) AS GeneraCodiceMatricolaPreSalvataggio, ");
						sb.Append("    AA.CodClasseNumerazioneMatricole, ");
						sb.Append("    ISNULL(PL.CaricoAutomatico, 0) As LottiCaricoAutomatico, ");
						sb.Append("    ISNULL(PM.CaricoAutomatico, 0) As MatricoleCaricoAutomatico, ");
						sb.Append("    ISNULL(PL.ScaricoAutomatico, 0) As LottiScaricoAutomatico, ");
						sb.Append("    ISNULL(PM.ScaricoAutomatico, 0) As MatricoleScaricoAutomatico, ");
						sb.Append("    ISNULL(AA.GestitoVarianti, 0) AS GestitoVarianti, ");
						sb.Append("    ISNULL(AA.NrVarianti, 0) AS NrVarianti, ");
						sb.Append("    CodCategoriaVariante1 = AV.CodCategoriaVariante1, ");
						sb.Append("    CodCategoriaVariante2 = AV.CodCategoriaVariante2, ");
						sb.Append("    CodCategoriaVariante3 = AV.CodCategoriaVariante3, ");
						sb.Append("    CodCategoriaVariante4 = AV.CodCategoriaVariante4, ");
						sb.Append("    CodCategoriaVariante5 = AV.CodCategoriaVariante5 ");
						// Because this is an INSERT from a SELECT, a code missing from
						// MAGAnagraficaArticoli inserts no row and adds no message.
						sb.Append("FROM MAGAnagraficaArticoli AA ");
						sb.Append("    LEFT OUTER JOIN MAGCategorieValorizzazione CV ON AA.CodCategoriaVal = CV.CodCategoria ");
						// The lot and serial-number flags fall back to 0 through ISNULL when the
						// article or its numbering class has no value.
						sb.Append("    LEFT OUTER JOIN MAGParametriLotti PL ON AA.CodClasseNumerazioneLotti = PL.CodClasse ");
						sb.Append("    LEFT OUTER JOIN MAGParametriMatricole PM ON AA.CodClasseNumerazioneMatricole = PM.CodClasse ");
						sb.Append("    LEFT OUTER JOIN MAGArticoliVarianti AV ON AA.CodArt = AV.CodArt ");
						sb.Append("WHERE AA.CodArt = @Articolo ");
						sb.Append("ORDER BY AA.CodArt ");
						db.ExecuteCommand(sb.ToString(), dp);
					}
					else {
						// The {0} placeholder is filled with the article code; being only a
						// warning, it does not stop the remaining articles from being processed.
						result.MessageList.Add(new MessageItem("L'articolo {0} è già presente nell'inventario", -1, MessageType.Warning, new string[] { item.Articolo }));
					}
				}

				dp = new DataParameters();
				dp.Add(new DataParameter("Deposito", DataType.String, Entity.Deposito));
				sb.Clear();
				// The update has no filter on the master table, so every row, old or new, gets the
				// chosen deposit and its location settings; if @Deposito matches no MAGDepositi
				// row, nothing is updated.
				sb.AppendFormat("UPDATE {0} ", Entity.RigheArticoliTabella_Master_TableName);
				sb.Append("SET Deposito = CodDep, Deposito_GestisceUbicazioni = ISNULL(D.GestisceUbicazioni, 0), ");
				sb.Append("    Deposito_NumeroCoordinate = ISNULL(D.NumeroCoordinate, 0), Deposito_UbicazioniFacoltative = ISNULL(D.UbicazioniFacoltative, 0) ");
				sb.Append("FROM MAGDepositi D ");
				sb.Append("WHERE CodDep = @Deposito ");
				db.ExecuteCommand(sb.ToString(), dp);

				dp = new DataParameters();
				dp.Add(new DataParameter("Deposito", DataType.String, Entity.Deposito));
				dp.Add(new DataParameter("DataCalcolo", DataType.Date, Entity.DataCalcolo));
				// Only the deposit, the date and the valuation type come from the entity; every
				// range and category filter is an empty string, ConsideraDateValidita is false and
				// TipoInventario is 0.
				dp.Add(new DataParameter("TipoVisualizzazioneGiacenza", DataType.Int, (Int32)Enum.TipoDisponibile.Tutti));
				dp.Add(new DataParameter("TipoValorizzazione", DataType.Int, Entity.TipoValorizzazione));
				dp.Add(new DataParameter("ArticoloDa", DataType.String, ""));
				dp.Add(new DataParameter("ArticoloA", DataType.String, ""));
				dp.Add(new DataParameter("Descrizione", DataType.String, ""));
				dp.Add(new DataParameter("CategoriaMerceologica", DataType.String, ""));
				dp.Add(new DataParameter("CategoriaStatistica", DataType.String, ""));
				dp.Add(new DataParameter("Famiglia", DataType.String, ""));
				dp.Add(new DataParameter("Classe", DataType.String, ""));
				dp.Add(new DataParameter("Natura", DataType.String, ""));
				dp.Add(new DataParameter("Marca", DataType.String, ""));
				dp.Add(new DataParameter("Modello", DataType.String, ""));
				dp.Add(new DataParameter("CategoriaProvvigioni", DataType.String, ""));
				dp.Add(new DataParameter("Reparto", DataType.String, ""));
				dp.Add(new DataParameter("CategoriaValorizzazione", DataType.String, ""));
				dp.Add(new DataParameter("ConsideraDateValidita", DataType.Boolean, false));
				dp.Add(new DataParameter("TipoInventario", DataType.Int, 0));

				// The data layer is created through the base engine and runs last, after the
				// inserts and the deposit update, receiving both table names and the parameters
				// built above.
				var dataLayer = base.CreateDataLayer<InventarioMagazzinoDataLayer>("InventarioMagazzinoDataLayer");
				dataLayer.ValorizzaNuoviArticoli(Entity.RigheArticoliTabella_Master_TableName, Entity.RigheArticoliTabella_Slave_TableName, dp);
			} 
		}

		#endregion
	}
}
