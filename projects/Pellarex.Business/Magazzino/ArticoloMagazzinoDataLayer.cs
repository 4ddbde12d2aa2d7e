/*
 * Reads warehouse figures for articles from the database: purchase, standard, last and average
 * costs, stock on hand, available quantity, the owning warehouse of a depot, and per-depot index
 * rows. Every method builds its own DataDB from DataDBFactory and a fresh parameter set. Single
 * values come from the first row a stored procedure returns, or zero when it returns none. Stock
 * and availability queries call MAGQtaDisponibile with all category filters blank. The index
 * methods share the scratch table _MAGIndiciMagazzino, keyed by the current user and TipoDoc, so
 * each run must delete those rows, fill them with MAGIndiciMagazzino, and only then aggregate
 * them.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.Common;
using Pellarex.Enum;

namespace Pellarex.Magazzino
{
	/// <summary>
	/// Classe di accesso ai dati per l'entità <see cref="ArticoloMagazzino"/>.
	/// </summary>
	public partial class ArticoloMagazzinoDataLayer : DataLayerBase
	{
		#region Constructors
		/// <summary>
		/// The constructor is protected, so instances can't be built with new from outside the
		/// class hierarchy; itemName goes unchanged to DataLayerBase.
		/// </summary>
		protected ArticoloMagazzinoDataLayer(string itemName) : base(itemName)
		{
		}
		#endregion

		/// <summary>
		/// Runs MAGCostoAcquisto for one article code and returns the CostoAcquisto column of the
		/// first row; when the procedure returns no rows the result is 0, so a missing cost and a
		/// zero cost look the same to the caller.
		/// </summary>
		public decimal CostoAcquisto(string codArt)
		{ 
			// A new DataDB is created on every call, so no connection or transaction is kept on
			// the instance between methods.
			DataDB objDB = DataDBFactory.DBCreate();
			// The DataTable starts empty and is filled only by the stored procedure call below.
			DataTable dt = new DataTable();

			DataParameters objDBParameters = new DataParameters();
			objDBParameters.Add(new DataParameter("@Articolo", DataType.String, codArt));
			// ExecuteStoredProc writes its result set into dt, which the row check below then
			// reads.
			objDB.ExecuteStoredProc(dt, "MAGCostoAcquisto", objDBParameters);
            
			// Only the first row is used; any further rows the procedure returns are ignored.
			if (dt.Rows.Count > 0)
				return DataTableHelper.GetField<decimal>(dt.Rows[0], "CostoAcquisto");
			else
				return Convert.ToDecimal(0);
		}

		/// <summary>
		/// Same pattern as CostoAcquisto, but calls MAGCostoStandard and reads the column named
		/// Costo rather than CostoStandard.
		/// </summary>
		public decimal CostoStandard(string codArt)
		{ 
			DataDB objDB = DataDBFactory.DBCreate();
			DataTable dt = new DataTable();

			DataParameters objDBParameters = new DataParameters();
			objDBParameters.Add(new DataParameter("@Articolo", DataType.String, codArt));
			objDB.ExecuteStoredProc(dt, "MAGCostoStandard", objDBParameters);
            
			if (dt.Rows.Count > 0)
				return DataTableHelper.GetField<decimal>(dt.Rows[0], "Costo");
			else
				return Convert.ToDecimal(0);
		}

		/// <summary>
		/// Adds the warehouse and a calculation date to the article code, so MAGUltimoCosto can
		/// answer for one warehouse as of one day; the result is 0 when no row comes back.
		/// </summary>
		public decimal UltimoCosto(string codArt, string magazzino, DateTime dataCalcolo)
		{ 
			DataDB objDB = DataDBFactory.DBCreate();
			DataTable dt = new DataTable();

			DataParameters objDBParameters = new DataParameters();
			objDBParameters.Add(new DataParameter("@Articolo", DataType.String, codArt));
			objDBParameters.Add(new DataParameter("@Magazzino", DataType.String, magazzino));			
			// The calculation date is sent typed as Date, so any time-of-day part of dataCalcolo
			// is not part of the intent of this parameter.
			objDBParameters.Add(new DataParameter("@DataCalcolo", DataType.Date, dataCalcolo));
			objDB.ExecuteStoredProc(dt, "MAGUltimoCosto", objDBParameters);
            
			if (dt.Rows.Count > 0)
				return DataTableHelper.GetField<decimal>(dt.Rows[0], "UltimoCosto");
			else
				return Convert.ToDecimal(0);
		}

		/// <summary>
		/// Takes exactly the same three parameters as UltimoCosto and differs only in the procedure
		/// called, MAGCostoMedio, and the column read, CostoMedio.
		/// </summary>
		public decimal CostoMedio(string codArt, string magazzino, DateTime dataCalcolo)
		{ 
			DataDB objDB = DataDBFactory.DBCreate();
			DataTable dt = new DataTable();

			DataParameters objDBParameters = new DataParameters();
			objDBParameters.Add(new DataParameter("@Articolo", DataType.String, codArt));
			objDBParameters.Add(new DataParameter("@Magazzino", DataType.String, magazzino));			
			objDBParameters.Add(new DataParameter("@DataCalcolo", DataType.Date, dataCalcolo));
			objDB.ExecuteStoredProc(dt, "MAGCostoMedio", objDBParameters);
            
			if (dt.Rows.Count > 0)
				return DataTableHelper.GetField<decimal>(dt.Rows[0], "CostoMedio");
			else
				return Convert.ToDecimal(0);
		}
		
		/// <summary>
		/// Ritorna la giacenga alla data corrente senza filtri per deposito
		/// </summary>
		/// <param name="codArt"></param>
		/// <returns></returns>
		public decimal GetGiacenza(String codArt)
		{
			// Only the date part of the application date is kept, so a value such as 14:30 on a
			// day becomes midnight of that day before it reaches the procedure.
			DateTime dataCalcolo = UserContext.Current.DataApplicazione.Date;
			// An empty depot, TipologiaDocumento.Nessuno and -1 as document id are how the
			// overloads ask for stock across all depots and outside any document.
			return GetGiacenza(codArt, "", dataCalcolo, TipologiaDocumento.Nessuno, -1);
		}

		/// <summary>
		/// Ritorna la giacenga alla data corrente filtrando per deposito
		/// </summary>
		/// <param name="codArt"></param>
		/// <param name="codDep"></param>
		/// <returns></returns>
		public decimal GetGiacenza(String codArt, string codDep)
		{
			// Here the application date is passed with its time part, unlike the overload without
			// a depot.
			DateTime dataCalcolo = UserContext.Current.DataApplicazione; 
			return GetGiacenza(codArt, codDep, dataCalcolo, TipologiaDocumento.Nessuno, -1);
		}

		/// <summary>
		/// Ritorna la giacenga articolo considerando o meno la data di validità (filtrando per deposito se passato)
		/// </summary>
		/// <param name="codArt"></param>
		/// <param name="codDep"></param>
		/// <param name="dataCalcolo"></param>
		/// <returns></returns>
		public decimal GetGiacenza(String codArt, string codDep, DateTime dataCalcolo, TipologiaDocumento tipoDocumento, int idDocumento)
		{
			// Stock on hand comes from MAGQtaDisponibile, the same procedure that computes
			// availability; only the QtaGiacenza column of its first row is returned.
			DataDB objDB = DataDBFactory.DBCreate();
			DataTable dt = new DataTable();
			
			DataParameters objDBParameters = new DataParameters();
			// ArticoloDa and ArticoloA both get codArt, which turns the procedure's article range
			// into a range of one article.
			objDBParameters.Add(new DataParameter("@ArticoloDa", DataType.String,codArt));
			objDBParameters.Add(new DataParameter("@ArticoloA", DataType.String,codArt));
			// Description, production type, warehouse and every category filter are sent empty or
			// 0 so none of them narrows the result; only the article and optionally the depot do.
			objDBParameters.Add(new DataParameter("@Descrizione", DataType.String,""));
			objDBParameters.Add(new DataParameter("@TipoArticoloProduzione", DataType.Int,0));
			// An empty codDep leaves the depot filter open, as the no-depot overload relies on.
			objDBParameters.Add(new DataParameter("@Deposito", DataType.String, codDep));
			objDBParameters.Add(new DataParameter("@Magazzino", DataType.String, ""));
			objDBParameters.Add(new DataParameter("@CategoriaMerceologica", DataType.String, ""));
			objDBParameters.Add(new DataParameter("@CategoriaStatistica", DataType.String, ""));
			objDBParameters.Add(new DataParameter("@Famiglia", DataType.String, ""));
			objDBParameters.Add(new DataParameter("@Classe", DataType.String, ""));
			objDBParameters.Add(new DataParameter("@Natura", DataType.String, ""));
			objDBParameters.Add(new DataParameter("@Marca", DataType.String, ""));
			objDBParameters.Add(new DataParameter("@Modello", DataType.String, ""));
			objDBParameters.Add(new DataParameter("@CategoriaProvvigioni", DataType.String, ""));				
			objDBParameters.Add(new DataParameter("@Reparto", DataType.String, ""));
			objDBParameters.Add(new DataParameter("@CategoriaValorizzazione", DataType.String, ""));
			// The calculation date is passed as DataDisponibile, the name the procedure uses for
			// its reference date.
			objDBParameters.Add(new DataParameter("@DataDisponibile", DataType.Date, dataCalcolo));
			// The enum is cast to int because the parameter is declared as DataType.Int.
			objDBParameters.Add(new DataParameter("@TipoDocumento", DataType.Int, (int)tipoDocumento));
			objDBParameters.Add(new DataParameter("@IdDocumento", DataType.Int, idDocumento));
			// Whether validity dates are considered is read from the company warehouse settings
			// for AlbeTor on every call, so a change to that setting applies to the next query.
			objDBParameters.Add(new DataParameter("@ConsideraDateValidita", DataType.Boolean, Pellarex.Common.AlbeTorCommon.GetParametriAziendaMagazzino(this.AlbeTor).AbilitaGestioneDateValidita));
			objDBParameters.Add(new DataParameter("@InternalCall", DataType.Int,0));
			// TTDisponibile is sent as an empty string.
			objDBParameters.Add(new DataParameter("@TTDisponibile", DataType.String, string.Empty));
            objDB.ExecuteStoredProc(dt, "MAGQtaDisponibile", objDBParameters);
            
			// Returns decimal.Zero when the procedure returns no row, for example when the article
			// has no movements matching the filters.
			if (dt.Rows.Count > 0)
				return DataTableHelper.GetField<decimal>(dt.Rows[0], "QtaGiacenza");
			else
				return decimal.Zero;
        }

		/// <summary>
		/// Ritorna il codice magazzino che contiene il deposito passato
		/// </summary>
		/// <param name="deposito"></param>
		/// <returns></returns>
		public string GetMagazzino(string deposito)
		{
			// Starts as an empty string, which is what callers get when the depot code is not
			// found.
			string retVal = "";

			DataDB objDB = DataDBFactory.DBCreate();

            DataParameter param = new DataParameter("@Deposito", DataType.String, deposito);

			DataTable dt = new DataTable();
            // The depot code is bound as a parameter, not concatenated into the SQL text.
            objDB.ExecuteRead(dt, "SELECT CodMag FROM MAGDepositi WHERE CodDep = @Deposito", param);

			// If more than one row matched, only the first CodMag is returned.
			if (dt.Rows.Count > 0)
            {
                // The value is read as string from the CodMag column of the first row.
                retVal = DataTableHelper.GetField<string>(dt.Rows[0], "CodMag");                
            }
			return retVal;
		}

		/// <summary>
		/// Ritorna la lista delle quantità che definiscono un articolo
		/// Parametro calcola presunto, se true significa che: se la quantità disponibile è minore di 0 allora la stessa viene posta a 0 e la sua valenza verrà
		/// spostata su quantità presunto disponibile indicando che in data x quella quantità risulterà disponibile. 
		/// Ciò vale soltanto per il parametro magazzino "Abilita calcolo articoli presunto disponibile" attivo.
		/// Devono restituire la stessa lista di GetIndiciMagazzinoArticoliPerDeposito ma senza filtro per depositi.
		/// Modifica il valore di presunto solo se i margini sono esauriti
		/// </summary>
		/// <returns></returns>
		public List<RigaIndiciMagazzinoArticolo> GetIndiciMagazzinoArticoli(string articoloDa, string articoloA, string deposito, DateTime dataCalcolo, bool calcolaPresunto)
		{
			// The shorter overload passes calcolaPresunto for both the presunto and the vendibile
			// flag, a null date as expected delivery, empty strings for every category filter and
			// the description, and false so articles at zero are not shown.
			return GetIndiciMagazzinoArticoli(articoloDa, articoloA, deposito, dataCalcolo, calcolaPresunto, calcolaPresunto, Pellarex.EstroAF.DBHelper.NullDateValue, "", "", "", "", "", "", "", "", "", "", "", false);
		}

        /// <summary>
        /// Works in three steps on the per-user scratch table: delete the user's rows for TipoDoc
        /// 0, run MAGIndiciMagazzino to refill them, then read them back summed per article and
        /// depot. Skipping the delete would add the new rows to old ones and double the sums.
        /// </summary>
        public List<RigaIndiciMagazzinoArticolo> GetIndiciMagazzinoArticoli(string articoloDa, string articoloA, string deposito, DateTime dataCalcolo, bool calcolaPresunto, bool calcolaVendibile, DateTime dataPresuntaConsegna, 
                                                                            string categoriaMerceologica, string categoriaStatistica, string famiglia, string classe, string natura, string marca, string modello, string categoriaProvvigioni, string reparto, string categoriaValorizzazione, 
                                                                            string descrizione, Boolean visualizzaArticoliAZero) 
		{
			// One DataDB object serves the delete, the procedure and the final read.
			DataDB objDB = DataDBFactory.DBCreate();

			DataTable dt = new DataTable();

			// The same parameter set is sent to all three statements, so it has to hold every name
			// any of them uses, including @Utente and @TipoDocumento for the delete and the read.
			DataParameters objDBParameters = new DataParameters();
			objDBParameters.Add(new DataParameter("@ArticoloDa", DataType.String, articoloDa));
			objDBParameters.Add(new DataParameter("@ArticoloA", DataType.String, articoloA));
			objDBParameters.Add(new DataParameter("@Deposito", DataType.String, deposito));
			// The calculation date becomes the procedure's DataDisponibile reference date.
			objDBParameters.Add(new DataParameter("@DataDisponibile", DataType.Date,dataCalcolo));
			objDBParameters.Add(new DataParameter("@CalcolaPresunto", DataType.Boolean, calcolaPresunto));
			objDBParameters.Add(new DataParameter("@CalcolaVendibile", DataType.Boolean, calcolaVendibile));
			// The expected delivery date is sent as the framework's null date value.
			objDBParameters.Add(new DataParameter("@DataPresuntaConsegna", DataType.Date, Pellarex.EstroAF.DBHelper.NullDateValue));
			objDBParameters.Add(new DataParameter("@CategoriaMerceologica", DataType.String, categoriaMerceologica));
			objDBParameters.Add(new DataParameter("@CategoriaStatistica", DataType.String, categoriaStatistica));
			objDBParameters.Add(new DataParameter("@Famiglia", DataType.String, famiglia));
			objDBParameters.Add(new DataParameter("@Classe", DataType.String, classe));
			objDBParameters.Add(new DataParameter("@Natura", DataType.String, natura));
			objDBParameters.Add(new DataParameter("@Marca", DataType.String, marca));
			objDBParameters.Add(new DataParameter("@Modello", DataType.String, modello));
			objDBParameters.Add(new DataParameter("@CategoriaProvvigioni", DataType.String, categoriaProvvigioni));
			objDBParameters.Add(new DataParameter("@Reparto", DataType.String, reparto));
			objDBParameters.Add(new DataParameter("@CategoriaValorizzazione", DataType.String, categoriaValorizzazione));

			// As in the stock methods, the validity-date flag comes from the company warehouse
			// settings for AlbeTor.
			objDBParameters.Add(new DataParameter("@ConsideraDateValidita", DataType.Boolean, Pellarex.Common.AlbeTorCommon.GetParametriAziendaMagazzino(this.AlbeTor).AbilitaGestioneDateValidita));
			objDBParameters.Add(new DataParameter("@Descrizione", DataType.String, descrizione));
			objDBParameters.Add(new DataParameter("@TipoArticoloProduzione", DataType.Int, 0));
			objDBParameters.Add(new DataParameter("@TipoDocumento",	DataType.Int, 0)); // Per compatibilità con il disponibile del documento, se lo zero lo considera come Nessuno.
			// -1 as IdDocumento means the quantities are not computed for a specific document.
			objDBParameters.Add(new DataParameter("@IdDocumento", DataType.Int, -1));
			objDBParameters.Add(new DataParameter("@VisualizzaArticoliAZero", DataType.Boolean,visualizzaArticoliAZero));
			// The current user name is the key that keeps one user's scratch rows apart from
			// another's in _MAGIndiciMagazzino.
			objDBParameters.Add(new DataParameter("@Utente", DataType.String, UserContext.Current.User));
			objDBParameters.Add(new DataParameter("@InternalCall", DataType.Boolean,false));

			// Azzero prima la tabellina
			StringBuilder strQRY = new StringBuilder();
			// The builder is reused for a second query below, so it is cleared between the two
			// statements.
			strQRY.Clear();
			// Deletes only this user's rows for TipoDoc 0; rows of other users or other document
			// types are untouched.
			strQRY.Append("DELETE _MAGIndiciMagazzino ");
			strQRY.AppendFormat("WHERE Utente = @Utente AND TipoDoc = @TipoDocumento ");
			objDB.ExecuteCommand(strQRY.ToString(),objDBParameters);			
	
			// Poi chiamo la procedura
			objDB.ExecuteStoredProc("MAGIndiciMagazzino",objDBParameters);

			// Clearing here is needed, otherwise the SELECT text would be appended to the DELETE
			// text already in the builder.
			strQRY.Clear();

			strQRY.Append("SELECT i.CodArt, i.CodDep, a.Descrizione, ");			
			// Minimum stock prefers the per-depot value and falls back to the production article
			// value only when the per-depot sum is zero; for example a depot value of 3 gives 3,
			// while no depot row and a production value of 5 gives 5.
			strQRY.Append("ScortaMin = CASE WHEN SUM(ISNULL(ad.ScortaMin, 0)) <> 0 THEN SUM(ISNULL(ad.ScortaMin, 0)) "); 
			strQRY.Append("ELSE SUM(IsNull(ap.ScortaMinSottoScorta, 0)) END, ");			
			// Each quantity is summed over the scratch rows of the same article and depot, with
			// NULL read as 0, so a missing figure never makes the total NULL.
			strQRY.Append("SUM(IsNull(QtaDisponibile, 0)) As QtaDisponibile, ");
			strQRY.Append("SUM(IsNull(QtaGiacenza, 0)) As QtaGiacenza, ");
			strQRY.Append("SUM(IsNull(QtaImpegnatoCliente, 0)) As QtaImpegnatoCliente, ");
			strQRY.Append("SUM(IsNull(QtaImpegnatoTerzista, 0)) As QtaImpegnatoTerzista, ");
			strQRY.Append("SUM(IsNull(QtaImpegnatoProduzione, 0)) As QtaImpegnatoProduzione, ");
			strQRY.Append("SUM(IsNull(QtaImpegnatoPressoTerzista, 0)) As QtaImpegnatoPressoTerzista, ");
			strQRY.Append("SUM(IsNull(QtaImpegnatoPressoProduzione, 0)) As QtaImpegnatoPressoProduzione, ");
			strQRY.Append("SUM(IsNull(QtaOrdinatoFornitore, 0)) As QtaOrdinatoFornitore, ");
			strQRY.Append("SUM(IsNull(QtaOrdinatoProduzione, 0)) As QtaOrdinatoProduzione, ");
			strQRY.Append("SUM(IsNull(QtaOrdinatoTerzista, 0)) As QtaOrdinatoTerzista, ");
            strQRY.Append("SUM(IsNull(QtaImpegnato, 0)) As QtaImpegnato, ");
            strQRY.Append("SUM(IsNull(QtaOrdinato, 0)) As QtaOrdinato, ");
			strQRY.Append("SUM(IsNull(QtaPresuntoDisponibile, 0)) As QtaPresuntoDisponibile, ");
			strQRY.Append("SUM(IsNull(QtaVendibile, 0)) As QtaVendibile, ");
			// These article and lot columns appear in the GROUP BY, so they are carried per
			// article and depot without being aggregated.
			strQRY.Append("a.GestitoLotti, a.GestitoMatricole, a.GestitoVarianti, a.NrVarianti, d.NumeroCoordinate, p.NumerazionePerAnno ");
			// Scratch rows are the base of the query, so only articles the procedure wrote for
			// this user can appear in the result.
			strQRY.Append("FROM _MAGIndiciMagazzino i ");
			// The inner joins drop any scratch row whose article has no record in
			// MAGAnagraficaArticoli or MAGArticoliProduzione.
			strQRY.Append("INNER JOIN MAGAnagraficaArticoli a ON i.CodArt = a.CodArt ");
			strQRY.Append("INNER JOIN MAGArticoliProduzione ap ON i.CodArt = ap.CodArt ");

			// The left joins keep rows with no depot record, per-depot data or lot numbering
			// class; their columns then come back NULL, and ScortaMin falls back as shown above.
			strQRY.Append("LEFT JOIN MAGDepositi d ON i.CodDep = d.CodDep ");
			strQRY.Append("LEFT JOIN MAGDatiArticoloPerDeposito ad ON i.CodArt = ad.CodArt AND i.CodDep = ad.CodDep ");
			strQRY.Append("LEFT JOIN MAGParametriLotti p ON a.CodClasseNumerazioneLotti = p.CodClasse ");

			// Filters on the same user and TipoDoc as the delete, so the read sees exactly the
			// rows the procedure just wrote.
			strQRY.Append("WHERE i.Utente = @Utente AND TipoDoc = @TipoDocumento ");
			
			// Grouping is by article and depot; the other columns are listed only so they may
			// appear in the select list.
			strQRY.Append("GROUP BY i.CodArt, a.Descrizione, i.CodDep, a.GestitoLotti, a.GestitoMatricole, a.GestitoVarianti, a.NrVarianti, d.NumeroCoordinate, p.NumerazionePerAnno ");
			// Rows come out ordered by article code and then depot, which is the order of the
			// returned list.
			strQRY.Append("ORDER BY i.CodArt, i.CodDep ");
            // ExecuteRead maps the grouped result set to a list of RigaIndiciMagazzinoArticolo.
            return objDB.ExecuteRead<List<RigaIndiciMagazzinoArticolo>>(strQRY.ToString(),objDBParameters);
		}

		/// <summary>
		/// Ritorna in una tabella temporanea le quantità degli articoli da articoloDa ad articoloA, una riga per articolo e deposito,
		/// sommando i dettagli (lotti, matricole, ubicazioni, varianti) calcolati dalla procedura MAGIndiciMagazzino.
		/// Con i filtri attributi si sommano solo i dettagli i cui lotti o matricole li soddisfano; se è indicata la famiglia
		/// attributi codiceFamigliaAttributi si leggono solo i suoi articoli.
		/// </summary>
		public TempTable GetIndiciMagazzinoDettagliRaggruppati(string articoloDa, string articoloA, string deposito, DateTime dataCalcolo, bool calcolaPresunto, bool calcolaVendibile, DateTime dataPresuntaConsegna,
																string categoriaMerceologica, string categoriaStatistica, string famiglia, string classe, string natura, string marca, string modello, string categoriaProvvigioni, string reparto, string categoriaValorizzazione,
																bool visualizzaArticoliAZero, List<FiltroAttributiDettaglio> filtriAttributi = null, string codiceFamigliaAttributi = null)
		{
			// Follows the same delete, procedure and aggregate steps as
			// GetIndiciMagazzinoArticoli, but writes the grouped rows into a temporary table
			// instead of returning a list, and can also filter by attribute family and by lot or
			// serial attributes.
			DataDB objDB = DataDBFactory.DBCreate();

			DataParameters objDBParameters = new DataParameters();
			objDBParameters.Add(new DataParameter("@ArticoloDa", DataType.String, articoloDa));
			objDBParameters.Add(new DataParameter("@ArticoloA", DataType.String, articoloA));
			objDBParameters.Add(new DataParameter("@Deposito", DataType.String, deposito));
			objDBParameters.Add(new DataParameter("@DataDisponibile", DataType.Date, dataCalcolo));
			objDBParameters.Add(new DataParameter("@CalcolaPresunto", DataType.Boolean, calcolaPresunto));
			objDBParameters.Add(new DataParameter("@CalcolaVendibile", DataType.Boolean, calcolaVendibile));
			// Here the caller's expected delivery date is passed on to the procedure.
			objDBParameters.Add(new DataParameter("@DataPresuntaConsegna", DataType.Date, dataPresuntaConsegna));
			objDBParameters.Add(new DataParameter("@CategoriaMerceologica", DataType.String, categoriaMerceologica));
			objDBParameters.Add(new DataParameter("@CategoriaStatistica", DataType.String, categoriaStatistica));
			objDBParameters.Add(new DataParameter("@Famiglia", DataType.String, famiglia));
			objDBParameters.Add(new DataParameter("@Classe", DataType.String, classe));
			objDBParameters.Add(new DataParameter("@Natura", DataType.String, natura));
			objDBParameters.Add(new DataParameter("@Marca", DataType.String, marca));
			objDBParameters.Add(new DataParameter("@Modello", DataType.String, modello));
			objDBParameters.Add(new DataParameter("@CategoriaProvvigioni", DataType.String, categoriaProvvigioni));
			objDBParameters.Add(new DataParameter("@Reparto", DataType.String, reparto));
			objDBParameters.Add(new DataParameter("@CategoriaValorizzazione", DataType.String, categoriaValorizzazione));
			objDBParameters.Add(new DataParameter("@ConsideraDateValidita", DataType.Boolean, Pellarex.Common.AlbeTorCommon.GetParametriAziendaMagazzino(this.AlbeTor).AbilitaGestioneDateValidita));
			// Description is fixed to empty, so this method does not filter on it.
			objDBParameters.Add(new DataParameter("@Descrizione", DataType.String, ""));
			objDBParameters.Add(new DataParameter("@TipoArticoloProduzione", DataType.Int, 0));
			// TipoDoc 0 is both a procedure input and the key the delete and the final read use.
			objDBParameters.Add(new DataParameter("@TipoDocumento", DataType.Int, 0)); // Come in GetIndiciMagazzinoArticoli: zero vale Nessuno.
			objDBParameters.Add(new DataParameter("@IdDocumento", DataType.Int, -1));
			objDBParameters.Add(new DataParameter("@VisualizzaArticoliAZero", DataType.Boolean, visualizzaArticoliAZero));
			// The user name again scopes the scratch rows; two calls by the same user share those
			// rows and must not run at the same time.
			objDBParameters.Add(new DataParameter("@Utente", DataType.String, UserContext.Current.User));
			objDBParameters.Add(new DataParameter("@InternalCall", DataType.Boolean, false));

			// Azzero prima la tabellina dell'utente, poi chiamo la procedura che la riempie.
			StringBuilder strQRY = new StringBuilder();
			// Clears the user's rows before the procedure refills them, so the sums below include
			// only this run.
			strQRY.Append("DELETE _MAGIndiciMagazzino ");
			strQRY.Append("WHERE Utente = @Utente AND TipoDoc = @TipoDocumento ");
			objDB.ExecuteCommand(strQRY.ToString(), objDBParameters);

			// The procedure writes its rows into _MAGIndiciMagazzino for this user; the INTO query
			// below reads them back.
			objDB.ExecuteStoredProc("MAGIndiciMagazzino", objDBParameters);

			// The builder still holds the DELETE text and must be emptied before the SELECT is
			// built.
			strQRY.Clear();
			strQRY.Append("SELECT i.CodArt, i.CodDep, a.Descrizione, ");
			strQRY.Append("ScortaMin = CASE WHEN SUM(ISNULL(ad.ScortaMin, 0)) <> 0 THEN SUM(ISNULL(ad.ScortaMin, 0)) ");
			strQRY.Append("ELSE SUM(IsNull(ap.ScortaMinSottoScorta, 0)) END, ");
			strQRY.Append("SUM(IsNull(QtaDisponibile, 0)) As QtaDisponibile, ");
			strQRY.Append("SUM(IsNull(QtaGiacenza, 0)) As QtaGiacenza, ");
			strQRY.Append("SUM(IsNull(QtaImpegnatoCliente, 0)) As QtaImpegnatoCliente, ");
			strQRY.Append("SUM(IsNull(QtaImpegnatoTerzista, 0)) As QtaImpegnatoTerzista, ");
			strQRY.Append("SUM(IsNull(QtaImpegnatoProduzione, 0)) As QtaImpegnatoProduzione, ");
			strQRY.Append("SUM(IsNull(QtaImpegnatoPressoTerzista, 0)) As QtaImpegnatoPressoTerzista, ");
			strQRY.Append("SUM(IsNull(QtaImpegnatoPressoProduzione, 0)) As QtaImpegnatoPressoProduzione, ");
			strQRY.Append("SUM(IsNull(QtaOrdinatoFornitore, 0)) As QtaOrdinatoFornitore, ");
			strQRY.Append("SUM(IsNull(QtaOrdinatoProduzione, 0)) As QtaOrdinatoProduzione, ");
			strQRY.Append("SUM(IsNull(QtaOrdinatoTerzista, 0)) As QtaOrdinatoTerzista, ");
			strQRY.Append("SUM(IsNull(QtaImpegnato, 0)) As QtaImpegnato, ");
			strQRY.Append("SUM(IsNull(QtaOrdinato, 0)) As QtaOrdinato, ");
			strQRY.Append("SUM(IsNull(QtaPresuntoDisponibile, 0)) As QtaPresuntoDisponibile, ");
			strQRY.Append("SUM(IsNull(QtaVendibile, 0)) As QtaVendibile, ");
			// Besides the lot and serial flags, the select carries MatricolaEsterna and
			// NrVarianti.
			strQRY.Append("a.GestitoLotti, a.GestitoMatricole, a.MatricolaEsterna, a.NrVarianti, d.NumeroCoordinate, p.NumerazionePerAnno, ");
			// The flag is written into every row of the temporary table, so anything reading that
			// table later still knows whether zero-quantity articles were requested.
			strQRY.Append("VisualizzaArticoliAZero = @VisualizzaArticoliAZero ");
			// The SELECT INTO targets TempTablePlaceHolder; CreateTempTable receives the query
			// with this placeholder as its target.
			strQRY.AppendFormat("INTO {0} ", TempTablePlaceHolder);
			strQRY.Append("FROM _MAGIndiciMagazzino i ");
			strQRY.Append("INNER JOIN MAGAnagraficaArticoli a ON i.CodArt = a.CodArt ");
			strQRY.Append("INNER JOIN MAGArticoliProduzione ap ON i.CodArt = ap.CodArt ");
			strQRY.Append("LEFT JOIN MAGDepositi d ON i.CodDep = d.CodDep ");
			strQRY.Append("LEFT JOIN MAGDatiArticoloPerDeposito ad ON i.CodArt = ad.CodArt AND i.CodDep = ad.CodDep ");
			strQRY.Append("LEFT JOIN MAGParametriLotti p ON a.CodClasseNumerazioneLotti = p.CodClasse ");
			// Attribute joins are added after the fixed joins and before the WHERE, using i for
			// the scratch table and ATTL and ATTM as aliases for the joined attribute tables.
			AggiungiJoinFiltriAttributi(filtriAttributi, strQRY, "i", "ATTL", "ATTM");

			// The condition is written with the i alias, and it must stay first so the conditions
			// added below extend it with AND.
			strQRY.Append("WHERE i.Utente = @Utente AND i.TipoDoc = @TipoDocumento ");
			// The family condition and its parameter are added together and only for a non-blank
			// code, so a null, empty or blank value leaves the family filter out of both the SQL
			// and the parameter set.
			if (!string.IsNullOrWhiteSpace(codiceFamigliaAttributi))
			{
				strQRY.Append("AND a.CodFamigliaAttributo = @CodFamigliaAttributo ");
				objDBParameters.Add(new DataParameter("@CodFamigliaAttributo", DataType.String, codiceFamigliaAttributi));
			}
			// Attribute conditions go after the family condition and before the GROUP BY, so they
			// narrow which detail rows are summed.
			AggiungiWhereFiltriAttributi(filtriAttributi, strQRY, false, "i", "ATTL", "ATTM");
			// The values for the attribute conditions go into the same parameter set that
			// CreateTempTable receives with the query.
			AggiungiParametriFiltriAttributi(filtriAttributi, objDBParameters, "");

			// Grouping is by article and depot, so each pair gives one row in the temporary table.
			strQRY.Append("GROUP BY i.CodArt, a.Descrizione, i.CodDep, a.GestitoLotti, a.GestitoMatricole, a.MatricolaEsterna, a.NrVarianti, d.NumeroCoordinate, p.NumerazionePerAnno ");

			// CreateTempTable runs the query with these parameters and returns a TempTable named
			// DisponibilitaArticoli whose rows have the shape of
			// RigaDisponibileDettaglioRaggruppato.
			return CreateTempTable<RigaDisponibileDettaglioRaggruppato>("DisponibilitaArticoli", strQRY.ToString(), objDBParameters);
		}

		/// <summary>
		/// Ritorna la quantità disponibile usando la data applicazione
		/// </summary>
		/// <param name="codArt"></param>
		public decimal GetDisponibile(string codArt)
		{
			//Recupero la data di sistema
			DateTime dataCalcolo = UserContext.Current.DataApplicazione;
			//Lancio la query passando i parametri al DB (no deposito)
			return GetDisponibile(codArt, "", dataCalcolo, TipologiaDocumento.Nessuno, -1);
		}


		/// <summary>
		/// Ritorna la quantità disponibile filtrando per deposito e usando la data applicazione
		/// </summary>
		/// <param name="codArt"></param>
		/// <param name="codDep"></param>
		public decimal GetDisponibile(string codArt, string codDep)
		{
			//Recupero la data di sistema
			DateTime dataCalcolo = UserContext.Current.DataApplicazione;
			//Lancio la query passando i parametri al DB
			return GetDisponibile(codArt, codDep, dataCalcolo, TipologiaDocumento.Nessuno, -1);
		}
		

		/// <summary>
		/// Ritorna la quantità disponibile considerando o meno la data di validità (filtrando per deposito se passato)
		/// </summary>
		/// <param name="codArt"></param>
		/// <param name="codDep"></param>
		/// <param name="dataCalcolo"></param>
		/// <returns></returns>
		public decimal GetDisponibile(string codArt, string codDep, DateTime dataCalcolo)
		{
			//Lancio la query passando i parametri al DB
			return GetDisponibile(codArt, codDep, dataCalcolo, TipologiaDocumento.Nessuno, -1);
		}

		/// <summary>
		/// Ritorna la quantità disponibile considerando o meno la data di validità (filtrando per deposito se passato).
		/// </summary>
		/// <param name="codArt"></param>
		/// <param name="codDep"></param>
		/// <param name="dataCalcolo"></param>
		/// <returns></returns>
		public decimal GetDisponibile(string codArt, string codDep, DateTime dataCalcolo, TipologiaDocumento tipoDocumento, int idDocumento)
		{
			// Fills a temporary table with the detail rows of MAGQtaDisponibile for one article,
			// then sums QtaDisponibile per article and depot and returns the first group's total,
			// or zero when there is none.
			DataDB objDB = DataDBFactory.DBCreate();

			DataTable dt = new DataTable();

			StringBuilder CmdSql = new StringBuilder();
			DataParameters objDBParameters = new DataParameters();
			// Both ends of the article range get codArt, so the procedure works on one article.
			objDBParameters.Add(new DataParameter("@ArticoloDa", DataType.String, codArt));
			objDBParameters.Add(new DataParameter("@ArticoloA", DataType.String, codArt));
			// Every descriptive and category filter is blank or 0, leaving only article, depot,
			// date and document to narrow the result.
			objDBParameters.Add(new DataParameter("@Descrizione", DataType.String, ""));
			objDBParameters.Add(new DataParameter("@TipoArticoloProduzione", DataType.Int, 0));
			objDBParameters.Add(new DataParameter("@Deposito", DataType.String, codDep));
			objDBParameters.Add(new DataParameter("@Magazzino", DataType.String, ""));
			objDBParameters.Add(new DataParameter("@CategoriaMerceologica", DataType.String, ""));
			objDBParameters.Add(new DataParameter("@CategoriaStatistica", DataType.String, ""));
			objDBParameters.Add(new DataParameter("@Famiglia", DataType.String, ""));
			objDBParameters.Add(new DataParameter("@Classe", DataType.String, ""));
			objDBParameters.Add(new DataParameter("@Natura", DataType.String, ""));
			objDBParameters.Add(new DataParameter("@Marca", DataType.String, ""));
			objDBParameters.Add(new DataParameter("@Modello", DataType.String, ""));
			objDBParameters.Add(new DataParameter("@CategoriaProvvigioni", DataType.String, ""));
			objDBParameters.Add(new DataParameter("@Reparto", DataType.String, ""));
			objDBParameters.Add(new DataParameter("@CategoriaValorizzazione", DataType.String, ""));
			objDBParameters.Add(new DataParameter("@DataDisponibile", DataType.Date, dataCalcolo));
			objDBParameters.Add(new DataParameter("@ConsideraDateValidita", DataType.Boolean, Pellarex.Common.AlbeTorCommon.GetParametriAziendaMagazzino(this.AlbeTor).AbilitaGestioneDateValidita));
			// The enum is cast to int because the parameter is typed Int.
			objDBParameters.Add(new DataParameter("@TipoDocumento",	DataType.Int, (int)tipoDocumento));
			objDBParameters.Add(new DataParameter("@IdDocumento",	DataType.Int, idDocumento));
			// InternalCall is sent as the integer 0.
			objDBParameters.Add(new DataParameter("@InternalCall",	DataType.Int, 0));
			
			// Uso il metodo TempTalbe inserito in AbstractDataLayerBase
			TempTable tmpDispo = this.CreateTempTableSP<RigaDisponibileTemporaneoDettaglio>("Disponibile", "MAGQtaDisponibile", objDBParameters);

			// The temporary table name comes from the TempTable returned above and goes straight
			// into the SQL text; detail rows are added up per article and depot.
			CmdSql.AppendFormat("SELECT CodArt, CodDep, QtaDisponibile = SUM(QtaDisponibile) FROM {0} GROUP BY CodArt, CodDep", tmpDispo.TableName);
			// This read has no parameters, because all its inputs are already in the temporary
			// table.
			objDB.ExecuteRead(dt, CmdSql.ToString());

			// With no rows, for example an article with no stock movements, the method returns
			// decimal.Zero.
			if (dt.Rows.Count > 0)
				return DataTableHelper.GetField<decimal>(dt.Rows[0], "QtaDisponibile");
			else
				return decimal.Zero;
		}

		/// <summary>
		/// Ritorna la quantità disponibile considerando o meno la data di validità (filtrando per deposito se passato).
		/// Questo metodo passa il parametro TipoDocumento per restituire la quantita disponibile coerentemente ai parametri di magazzino.
		/// </summary>
		/// <param name="codArt"></param>
		/// <param name="codDep"></param>
		/// <param name="dataCalcolo"></param>
		/// <returns></returns>
		public List<RigaDisponibileDettaglio> GetDisponibileDettagli(string codArt, string codDep, DateTime dataCalcolo, TipologiaDocumento tipoDocumento, int idDocumento, bool includiDisponibileQtaNonFatturata = false)
		{
			// Sends the same parameters as GetDisponibile plus the flag for quantities not yet
			// invoiced. It returns every detail row of the procedure without summing, so callers
			// get one entry per row MAGQtaDisponibile produced.
			DataParameters objDBParameters = new DataParameters();
			objDBParameters.Add(new DataParameter("@ArticoloDa", DataType.String, codArt));
			objDBParameters.Add(new DataParameter("@ArticoloA", DataType.String, codArt));
			objDBParameters.Add(new DataParameter("@Descrizione", DataType.String, ""));
			objDBParameters.Add(new DataParameter("@TipoArticoloProduzione", DataType.Int, 0));
			objDBParameters.Add(new DataParameter("@Deposito", DataType.String, codDep));
			objDBParameters.Add(new DataParameter("@Magazzino", DataType.String, ""));
			objDBParameters.Add(new DataParameter("@CategoriaMerceologica", DataType.String, ""));
			objDBParameters.Add(new DataParameter("@CategoriaStatistica", DataType.String, ""));
			objDBParameters.Add(new DataParameter("@Famiglia", DataType.String, ""));
			objDBParameters.Add(new DataParameter("@Classe", DataType.String, ""));
			objDBParameters.Add(new DataParameter("@Natura", DataType.String, ""));
			objDBParameters.Add(new DataParameter("@Marca", DataType.String, ""));
			objDBParameters.Add(new DataParameter("@Modello", DataType.String, ""));
			objDBParameters.Add(new DataParameter("@CategoriaProvvigioni", DataType.String, ""));
			objDBParameters.Add(new DataParameter("@Reparto", DataType.String, ""));
			objDBParameters.Add(new DataParameter("@CategoriaValorizzazione", DataType.String, ""));
			objDBParameters.Add(new DataParameter("@DataDisponibile", DataType.Date, dataCalcolo));
			objDBParameters.Add(new DataParameter("@ConsideraDateValidita", DataType.Boolean, Pellarex.Common.AlbeTorCommon.GetParametriAziendaMagazzino(this.AlbeTor).AbilitaGestioneDateValidita));
			// The document type is bound as an Int parameter and lets the procedure apply the
			// warehouse settings for that type.
			objDBParameters.Add(new DataParameter("@TipoDocumento",	DataType.Int, tipoDocumento));
			objDBParameters.Add(new DataParameter("@IdDocumento",	DataType.Int, idDocumento));
			objDBParameters.Add(new DataParameter("@InternalCall",	DataType.Int, 0));
			// When the flag is true, the procedure is asked to count quantities not yet invoiced
			// as available; it defaults to false.
			objDBParameters.Add(new DataParameter("@IncludiDisponibileQtaNonFatturata", DataType.Boolean, includiDisponibileQtaNonFatturata));
			// Uso il metodo TempTalbe inserito in AbstractDataLayerBase
			TempTable tmpDispo = this.CreateTempTableSP<RigaDisponibileTemporaneoDettaglio>("Disponibile", "MAGQtaDisponibile", objDBParameters);

			// A separate DataDB reads the whole temporary table, and ExecuteRead maps its rows to
			// RigaDisponibileDettaglio objects.
			return DataDBFactory.DBCreate().ExecuteRead<List<RigaDisponibileDettaglio>>("SELECT * FROM " + tmpDispo.TableName);
		}
	}
}
