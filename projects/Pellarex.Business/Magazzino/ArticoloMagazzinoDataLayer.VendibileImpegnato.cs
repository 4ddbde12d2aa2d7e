/*
 * Computes warehouse quantities per article and deposit: sellable, presumed available, committed
 * to customers, to subcontractors and to production, plus minimum stock. Most methods fill a
 * parameter set, run a stored procedure whose rows land in a temporary table, then read that table
 * back. Single-article methods either sum those rows into one decimal or return them as detail
 * rows. List methods first load the requested article–deposit pairs into an empty temporary table
 * and pass its name to the procedure. Short overloads default the calculation date to the user's
 * application date and pass no document.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Security.Principal;
using System.Data;
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;

namespace Pellarex.Magazzino
	{
	public partial class ArticoloMagazzinoDataLayer : DataLayerBase
		{
		#region Disponibilitа da utilizzo a data

		/// <summary>
		/// Returns presumed-available detail rows for many article–deposit pairs in one procedure
		/// call, rather than one call per article. The same steps serve GetVendibileDettagli(List,
		/// DateTime); only the availability type code differs.
		/// </summary>
		public List<RigaDisponibileDettaglio> GetPresuntoDisponibileDettagli(List<RigaArticoloDeposito> articoli, DateTime dataCalcolo)
			{
			DataDB db = DataDBFactory.DBCreate();
			StringBuilder sb = new StringBuilder();
			sb.Clear();
			// Takes its column layout (article, deposit, document type, document id, date) from
			// the movement tables. WHERE 0 = 1 matches no row, so SELECT INTO creates only the
			// columns and leaves the table empty, ready for the input pairs.
			sb.Append("SELECT MAGMovRighe.CodArt, MAGMovDettaglioRighe.CodDep, MAGMovTeste.TipoDocumento, MAGMovTeste.IdDoc, MAGMovTeste.DataReg As DataPresuntoDisponibile ");
			// The INTO target is TempTablePlaceHolder rather than a fixed name, and the finished
			// statement goes to CreateTempTable together with the logical name "tempArticoli".
			sb.AppendFormat("INTO {0} ", TempTablePlaceHolder);
			sb.Append("FROM MAGMovTeste ");
			sb.Append("INNER JOIN MAGMovRighe ");
			sb.Append("ON MAGMovTeste.IdMovMag = MAGMovRighe.IdMovMag ");
			sb.Append("INNER JOIN MAGMovDettaglioRighe ");
			sb.Append("ON MAGMovRighe.IdMovMag = MAGMovDettaglioRighe.IdMovMag ");
			sb.Append("AND MAGMovRighe.IdRiga = MAGMovDettaglioRighe.IdRiga ");
			sb.Append("WHERE 0 = 1");
			TempTable righeTemp = CreateTempTable<RigaArticoloDeposito>("tempArticoli", sb.ToString());
			// Hands the caller's list to ExecuteUpdate together with a SELECT over the new
			// temporary table, so the pairs are in that table before the stored procedure reads
			// it.
			db.ExecuteUpdate(articoli, String.Format("SELECT * FROM {0}", righeTemp.TableName));
			DataParameters parameters = new DataParameters();
			parameters.Add(new DataParameter("@DataDisponibile", DataType.Date, dataCalcolo));
			// Whether validity dates count is read from the company's warehouse parameters on
			// every call, so a change to that setting applies from the next query.
			parameters.Add(new DataParameter("@ConsideraDateValidita", DataType.Boolean, Pellarex.Common.AlbeTorCommon.GetParametriAziendaMagazzino(AlbeTor).AbilitaGestioneDateValidita));
			parameters.Add(new DataParameter("@TipoDisponibile", DataType.Int, TipoControlloDisponibilita.PresuntoDisponibile));
			// The procedure receives the input table by name as a string, not its rows, so the
			// table filled above must still exist when the procedure runs.
			parameters.Add(new DataParameter("@ArticoliInput", DataType.String, righeTemp.TableName));
			TempTable righeDisponibilita = CreateTempTableSP<RigaDisponibileTemporaneoDettaglio>("PresuntoDisponibileListaArticoli", "MAGQtaPresuntoDisponibileListaArticoli", parameters);
			// Reads every row of the procedure's result table unchanged, so there is one detail
			// row per row the procedure wrote and nothing is summed here.
			return db.ExecuteRead<List<RigaDisponibileDettaglio>>(String.Format("SELECT * FROM {0}", righeDisponibilita.TableName));
			}

		/// <summary>
		/// Returns the sellable quantity of one article in one deposit as a single total. If the
		/// procedure writes no rows, the result is 0.
		/// </summary>
		public decimal GetVendibile(string codArt, string codDep, DateTime dataCalcolo, TipologiaDocumento tipoDocumento, int idDocumento, DateTime dataPresuntoDisponibile)
			{
			StringBuilder sb = new StringBuilder();
			DataDB db = DataDBFactory.DBCreate();
			DataTable result = new DataTable();
			DataParameters parameters = new DataParameters();

			// The same code is both ends of the article range, so the range covers a single
			// article.
			parameters.Add(new DataParameter("@ArticoloDa", DataType.String, codArt));
			parameters.Add(new DataParameter("@ArticoloA", DataType.String, codArt));
			// Every descriptive and classification filter is an empty string and the production
			// type is NoProduzione. The only filters are article, deposit, dates and the optional
			// document.
			parameters.Add(new DataParameter("@Descrizione", DataType.String, ""));
			parameters.Add(new DataParameter("@TipoArticoloProduzione", DataType.Int, (int)TipoArticoloProduzione.NoProduzione));
			parameters.Add(new DataParameter("@Deposito", DataType.String, codDep));
			parameters.Add(new DataParameter("@CategoriaMerceologica", DataType.String, ""));
			parameters.Add(new DataParameter("@CategoriaStatistica", DataType.String, ""));
			parameters.Add(new DataParameter("@Famiglia", DataType.String, ""));
			parameters.Add(new DataParameter("@Classe", DataType.String, ""));
			parameters.Add(new DataParameter("@Natura", DataType.String, ""));
			parameters.Add(new DataParameter("@Marca", DataType.String, ""));
			parameters.Add(new DataParameter("@Modello", DataType.String, ""));
			parameters.Add(new DataParameter("@CategoriaProvvigioni", DataType.String, ""));
			parameters.Add(new DataParameter("@Reparto", DataType.String, ""));
			parameters.Add(new DataParameter("@CategoriaValorizzazione", DataType.String, ""));
			parameters.Add(new DataParameter("@DataDisponibile", DataType.Date, dataCalcolo));
			// Both the calculation date and the presumed delivery date are forwarded. The short
			// Impegnato overloads pass DBHelper.NullDateValue here when no document is given.
			parameters.Add(new DataParameter("@DataPresuntaConsegna", DataType.Date, dataPresuntoDisponibile));
			parameters.Add(new DataParameter("@ConsideraDateValidita", DataType.Boolean, Pellarex.Common.AlbeTorCommon.GetParametriAziendaMagazzino(AlbeTor).AbilitaGestioneDateValidita));
			parameters.Add(new DataParameter("@TipoDocumento", DataType.Int, (int)tipoDocumento));
			parameters.Add(new DataParameter("@IdDocumento", DataType.Int, idDocumento));
            // InternalCall is always 0 from this layer.
            parameters.Add(new DataParameter("@InternalCall", DataType.Int, 0));

			TempTable righeVendibile = CreateTempTableSP<RigaDisponibileTemporaneoDettaglio>("Vendibile", "MAGQtaVendibile", parameters);
			// Collapses the detail rows to one total per article and deposit. For example, rows of
			// 5 and -2 for the same CodArt and CodDep give one row with QtaVendibile 3.
			sb.AppendFormat("SELECT CodArt, CodDep, QtaVendibile = SUM(QtaVendibile) FROM {0} GROUP BY CodArt, CodDep", righeVendibile.TableName);

			db.ExecuteRead(result, sb.ToString());
			// Only the first grouped row is read. An empty result returns 0 instead of failing on
			// Rows[0].
			if (result.Rows.Count > 0)
				return DataTableHelper.GetField<decimal>(result.Rows[0], "QtaVendibile");
			else
				return 0;
			}

		/// <summary>
		/// Same parameters and procedure as GetVendibile, but returns the raw detail rows without
		/// grouping, so the caller sees each contribution that makes up the total.
		/// </summary>
		public List<RigaDisponibileDettaglio> GetVendibileDettagli(string codArt, string codDep, DateTime dataCalcolo, TipologiaDocumento tipoDocumento, int idDocumento, DateTime dataPresuntoDisponibile)
			{
			DataParameters parameters = new DataParameters();
			parameters.Add(new DataParameter("@ArticoloDa", DataType.String, codArt));
			parameters.Add(new DataParameter("@ArticoloA", DataType.String, codArt));
			parameters.Add(new DataParameter("@Descrizione", DataType.String, ""));
			parameters.Add(new DataParameter("@TipoArticoloProduzione", DataType.Int, (int)TipoArticoloProduzione.NoProduzione));
			parameters.Add(new DataParameter("@Deposito", DataType.String, codDep));
			parameters.Add(new DataParameter("@CategoriaMerceologica", DataType.String, ""));
			parameters.Add(new DataParameter("@CategoriaStatistica", DataType.String, ""));
			parameters.Add(new DataParameter("@Famiglia", DataType.String, ""));
			parameters.Add(new DataParameter("@Classe", DataType.String, ""));
			parameters.Add(new DataParameter("@Natura", DataType.String, ""));
			parameters.Add(new DataParameter("@Marca", DataType.String, ""));
			parameters.Add(new DataParameter("@Modello", DataType.String, ""));
			parameters.Add(new DataParameter("@CategoriaProvvigioni", DataType.String, ""));
			parameters.Add(new DataParameter("@Reparto", DataType.String, ""));
			parameters.Add(new DataParameter("@CategoriaValorizzazione", DataType.String, ""));
			parameters.Add(new DataParameter("@DataDisponibile", DataType.Date, dataCalcolo));
			parameters.Add(new DataParameter("@DataPresuntaConsegna", DataType.Date, dataPresuntoDisponibile));
			parameters.Add(new DataParameter("@ConsideraDateValidita", DataType.Boolean, Pellarex.Common.AlbeTorCommon.GetParametriAziendaMagazzino(AlbeTor).AbilitaGestioneDateValidita));
			parameters.Add(new DataParameter("@TipoDocumento", DataType.Int, (int)tipoDocumento));
			parameters.Add(new DataParameter("@IdDocumento", DataType.Int, idDocumento));
            parameters.Add(new DataParameter("@InternalCall", DataType.Int, 0));

			TempTable righeVendibile = CreateTempTableSP<RigaDisponibileTemporaneoDettaglio>("Vendibile", "MAGQtaVendibile", parameters);
			return DataDBFactory.DBCreate().ExecuteRead<List<RigaDisponibileDettaglio>>(String.Format("SELECT * FROM {0}", righeVendibile.TableName));
			}

		/// <summary>
		/// List version of the sellable detail query. It is built exactly like
		/// GetPresuntoDisponibileDettagli and reuses the same procedure and result table name.
		/// </summary>
		public List<RigaDisponibileDettaglio> GetVendibileDettagli(List<RigaArticoloDeposito> articoli, DateTime dataCalcolo)
			{
			DataDB db = DataDBFactory.DBCreate();
			StringBuilder sb = new StringBuilder();
			sb.Clear();
			sb.Append("SELECT MAGMovRighe.CodArt, MAGMovDettaglioRighe.CodDep, MAGMovTeste.TipoDocumento, MAGMovTeste.IdDoc, MAGMovTeste.DataReg As DataPresuntoDisponibile ");
			sb.AppendFormat("INTO {0} ", TempTablePlaceHolder);
			sb.Append("FROM MAGMovTeste ");
			sb.Append("INNER JOIN MAGMovRighe ");
			sb.Append("ON MAGMovTeste.IdMovMag = MAGMovRighe.IdMovMag ");
			sb.Append("INNER JOIN MAGMovDettaglioRighe ");
			sb.Append("ON MAGMovRighe.IdMovMag = MAGMovDettaglioRighe.IdMovMag ");
			sb.Append("AND MAGMovRighe.IdRiga = MAGMovDettaglioRighe.IdRiga ");
			sb.Append("WHERE 0 = 1");
			TempTable righeTemp = CreateTempTable<RigaArticoloDeposito>("tempArticoli", sb.ToString());
			db.ExecuteUpdate(articoli, String.Format("SELECT * FROM {0}", righeTemp.TableName));
			DataParameters parameters = new DataParameters();
			parameters.Add(new DataParameter("@DataDisponibile", DataType.Date, dataCalcolo));
			parameters.Add(new DataParameter("@ConsideraDateValidita", DataType.Boolean, Pellarex.Common.AlbeTorCommon.GetParametriAziendaMagazzino(AlbeTor).AbilitaGestioneDateValidita));
            // This type code is the only thing that makes the shared list procedure compute
            // sellable instead of presumed available.
            parameters.Add(new DataParameter("@TipoDisponibile", DataType.Int, TipoControlloDisponibilita.Vendibile));
			parameters.Add(new DataParameter("@ArticoliInput", DataType.String, righeTemp.TableName));
			TempTable righeDisponibilita = CreateTempTableSP<RigaDisponibileTemporaneoDettaglio>("PresuntoDisponibileListaArticoli", "MAGQtaPresuntoDisponibileListaArticoli", parameters);
			return db.ExecuteRead<List<RigaDisponibileDettaglio>>(String.Format("SELECT * FROM {0}", righeDisponibilita.TableName));
			}

		/// <summary>
		/// Reads the minimum stock set for an article in a deposit. It returns true with the value
		/// when one exists; otherwise it returns false and sets the out value to 0.
		/// </summary>
		public bool GetScortaMinima(string articolo, string deposito, out decimal ScortaMinima)
			{
			StringBuilder sqlScorta = new StringBuilder();
			DataDB db = DataDBFactory.DBCreate();
			DataParameters parameters = new DataParameters();
			parameters.Add(new DataParameter("@CodArt", DataType.String, articolo));
			parameters.Add(new DataParameter("@CodDep", DataType.String, deposito));
			sqlScorta.Append("SELECT ScortaMin ");
			sqlScorta.Append("FROM MAGDatiArticoloPerDeposito ");
			sqlScorta.Append("WHERE CodArt = @CodArt AND ");
			sqlScorta.Append("CodDep = @CodDep AND ");
			// Only positive values are selected, so a stored 0, a negative value or a NULL all
			// behave like a missing row. This also keeps Field<decimal> from ever seeing NULL.
			sqlScorta.Append("ScortaMin > 0 ");
			DataTable dt = new DataTable();
			db.ExecuteRead(dt, sqlScorta.ToString(), parameters);
			// If several rows matched, only the first is used.
			if (dt.Rows.Count > 0)
				{
				ScortaMinima = dt.Rows[0].Field<decimal>("ScortaMin");
				return true;
				}
			else
				{
				ScortaMinima = 0;
				return false;
				}
			}

		public decimal GetImpegnatoCliente(string codArt, string codDep)
			{
			// The calculation date comes from the current user context, not the system clock.
			DateTime dataCalcolo = UserContext.Current.DataApplicazione;
			// Passes no document: TipologiaDocumento.Nessuno, id -1 and the null date value.
			return GetImpegnatoCliente(codArt, codDep, dataCalcolo, TipologiaDocumento.Nessuno, -1, DBHelper.NullDateValue);
			}

		/// <summary>
		/// Same as the two-argument overload, but the caller chooses the calculation date. No
		/// document is passed.
		/// </summary>
		public decimal GetImpegnatoCliente(string codArt, string codDep, DateTime dataCalcolo)
			{
			return GetImpegnatoCliente(codArt, codDep, dataCalcolo, TipologiaDocumento.Nessuno, -1, DBHelper.NullDateValue);
			}

		/// <summary>
		/// Returns the quantity committed to customers for one article and deposit, summed over the
		/// rows of MAGQtaImpegnatoCliente. Filters and the 0 fallback match GetVendibile.
		/// </summary>
		public decimal GetImpegnatoCliente(string codArt, string codDep, DateTime dataCalcolo, TipologiaDocumento tipoDocumento, int idDocumento, DateTime dataPresuntaConsegna)
			{
			StringBuilder sb = new StringBuilder();
			DataDB db = DataDBFactory.DBCreate();
			DataTable result = new DataTable();
			DataParameters parameters = new DataParameters();

			parameters.Add(new DataParameter("@ArticoloDa", DataType.String, codArt));
			parameters.Add(new DataParameter("@ArticoloA", DataType.String, codArt));
			parameters.Add(new DataParameter("@Descrizione", DataType.String, ""));
			parameters.Add(new DataParameter("@TipoArticoloProduzione", DataType.Int, (int)TipoArticoloProduzione.NoProduzione));
			parameters.Add(new DataParameter("@Deposito", DataType.String, codDep));
			parameters.Add(new DataParameter("@CategoriaMerceologica", DataType.String, ""));
			parameters.Add(new DataParameter("@CategoriaStatistica", DataType.String, ""));
			parameters.Add(new DataParameter("@Famiglia", DataType.String, ""));
			parameters.Add(new DataParameter("@Classe", DataType.String, ""));
			parameters.Add(new DataParameter("@Natura", DataType.String, ""));
			parameters.Add(new DataParameter("@Marca", DataType.String, ""));
			parameters.Add(new DataParameter("@Modello", DataType.String, ""));
			parameters.Add(new DataParameter("@CategoriaProvvigioni", DataType.String, ""));
			parameters.Add(new DataParameter("@Reparto", DataType.String, ""));
			parameters.Add(new DataParameter("@CategoriaValorizzazione", DataType.String, ""));
			parameters.Add(new DataParameter("@DataDisponibile", DataType.Date, dataCalcolo));
			parameters.Add(new DataParameter("@DataPresuntaConsegna", DataType.Date, dataPresuntaConsegna));
			parameters.Add(new DataParameter("@ConsideraDateValidita", DataType.Boolean, Pellarex.Common.AlbeTorCommon.GetParametriAziendaMagazzino(AlbeTor).AbilitaGestioneDateValidita));
			parameters.Add(new DataParameter("@TipoDocumento", DataType.Int, (int)tipoDocumento));
			parameters.Add(new DataParameter("@IdDocumento", DataType.Int, idDocumento));
            parameters.Add(new DataParameter("@InternalCall", DataType.Int, 0));

			TempTable righeImpegnato = CreateTempTableSP<RigaDisponibileTemporaneoDettaglio>("ImpegnatoCliente", "MAGQtaImpegnatoCliente", parameters);
			// Sums QtaImpegnatoCliente per article and deposit, and the first group is returned.
			// For example, rows of 10 and 4 give 14.
			sb.AppendFormat("SELECT CodArt, CodDep, QtaImpegnatoCliente = SUM(QtaImpegnatoCliente) FROM {0} GROUP BY CodArt, CodDep", righeImpegnato.TableName);

			db.ExecuteRead(result, sb.ToString());
			if (result.Rows.Count > 0)
				return DataTableHelper.GetField<decimal>(result.Rows[0], "QtaImpegnatoCliente");
			else
				return 0;
			}

		/// <summary>
		/// Uses the user's application date and passes no document (Nessuno, id -1, null date),
		/// like the customer overload.
		/// </summary>
		public decimal GetImpegnatoTerzista(string codArt, string codDep)
			{
			DateTime dataCalcolo = UserContext.Current.DataApplicazione;
			return GetImpegnatoTerzista(codArt, codDep, dataCalcolo, TipologiaDocumento.Nessuno, -1, DBHelper.NullDateValue);
			}

		/// <summary>
		/// Caller-chosen date, no document.
		/// </summary>
		public decimal GetImpegnatoTerzista(string codArt, string codDep, DateTime dataCalcolo)
			{
			return GetImpegnatoTerzista(codArt, codDep, dataCalcolo, TipologiaDocumento.Nessuno, -1, DBHelper.NullDateValue);
			}

		/// <summary>
		/// Returns the quantity committed to subcontractors for one article and deposit. It uses
		/// the same parameters as the customer version and differs only in the procedure and column
		/// name.
		/// </summary>
		public decimal GetImpegnatoTerzista(string codArt, string codDep, DateTime dataCalcolo, TipologiaDocumento tipoDocumento, int idDocumento, DateTime dataPresuntaConsegna)
			{
			DataDB db = DataDBFactory.DBCreate();
			DataTable result = new DataTable();
			DataParameters parameters = new DataParameters();
			StringBuilder sb = new StringBuilder();

			parameters.Add(new DataParameter("@ArticoloDa", DataType.String, codArt));
			parameters.Add(new DataParameter("@ArticoloA", DataType.String, codArt));
			parameters.Add(new DataParameter("@Descrizione", DataType.String, ""));
			parameters.Add(new DataParameter("@TipoArticoloProduzione", DataType.Int, (int)TipoArticoloProduzione.NoProduzione));
			parameters.Add(new DataParameter("@Deposito", DataType.String, codDep));
			parameters.Add(new DataParameter("@CategoriaMerceologica", DataType.String, ""));
			parameters.Add(new DataParameter("@CategoriaStatistica", DataType.String, ""));
			parameters.Add(new DataParameter("@Famiglia", DataType.String, ""));
			parameters.Add(new DataParameter("@Classe", DataType.String, ""));
			parameters.Add(new DataParameter("@Natura", DataType.String, ""));
			parameters.Add(new DataParameter("@Marca", DataType.String, ""));
			parameters.Add(new DataParameter("@Modello", DataType.String, ""));
			parameters.Add(new DataParameter("@CategoriaProvvigioni", DataType.String, ""));
			parameters.Add(new DataParameter("@Reparto", DataType.String, ""));
			parameters.Add(new DataParameter("@CategoriaValorizzazione", DataType.String, ""));
			parameters.Add(new DataParameter("@DataDisponibile", DataType.Date, dataCalcolo));
			parameters.Add(new DataParameter("@DataPresuntaConsegna", DataType.Date, dataPresuntaConsegna));
			parameters.Add(new DataParameter("@ConsideraDateValidita", DataType.Boolean, Pellarex.Common.AlbeTorCommon.GetParametriAziendaMagazzino(AlbeTor).AbilitaGestioneDateValidita));
			parameters.Add(new DataParameter("@TipoDocumento", DataType.Int, (int)tipoDocumento));
			parameters.Add(new DataParameter("@IdDocumento", DataType.Int, idDocumento));
            parameters.Add(new DataParameter("@InternalCall", DataType.Int, 0));

			TempTable righeImpegnato = CreateTempTableSP<RigaDisponibileTemporaneoDettaglio>("ImpegnatoTerzista", "MAGQtaImpegnatoTerzista", parameters);
			// Sums QtaImpegnatoTerzista per article and deposit. An empty procedure result makes
			// the method return 0.
			sb.AppendFormat("SELECT CodArt, CodDep, QtaImpegnatoTerzista = SUM(QtaImpegnatoTerzista) FROM {0} GROUP BY CodArt, CodDep", righeImpegnato.TableName);
			db.ExecuteRead(result, sb.ToString());
			if (result.Rows.Count > 0)
				return DataTableHelper.GetField<decimal>(result.Rows[0], "QtaImpegnatoTerzista");
			else
				return 0;
			}

		/// <summary>
		/// Production commitment at the user's application date, with no document. It delegates to
		/// the six-argument overload.
		/// </summary>
		public decimal GetImpegnatoProduzione(string codArt, string codDep)
			{
			DateTime dataCalcolo = UserContext.Current.DataApplicazione;
			return GetImpegnatoProduzione(codArt, codDep, dataCalcolo, TipologiaDocumento.Nessuno, -1, DBHelper.NullDateValue);
			}

		/// <summary>
		/// Production commitment at a caller-chosen date, with the same no-document defaults as the
		/// other short overloads.
		/// </summary>
		public decimal GetImpegnatoProduzione(string codArt, string codDep, DateTime dataCalcolo)
			{
			return GetImpegnatoProduzione(codArt, codDep, dataCalcolo, TipologiaDocumento.Nessuno, -1, DBHelper.NullDateValue);
			}


		#endregion


		}
	}
