/*
 * Returns single stock quantities for one article in one deposit by calling a warehouse stored
 * procedure for each figure (MAGQtaImpegnatoProduzione, MAGQtaImpegnatoPressoTerzista,
 * MAGQtaImpegnatoPressoProduzione, MAGQtaOrdinatoFornitore, MAGQtaOrdinatoProduzione). The short
 * overloads fill in a calculation date, a document type of Nessuno, a document id of -1 and
 * DBHelper.NullDateValue, then forward to the six-argument overload of the same name. Each
 * six-argument overload here builds the same 21-entry parameter list and passes it to
 * CreateTempTableSP. It then runs the same procedure directly into a DataTable with those
 * parameters and reads one decimal column from the first row. The only other state read is the
 * company warehouse settings obtained through AlbeTor, fetched anew on every call.
 */
#region Using Directives

using System;
using System.Data;
using System.Text;
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;

#endregion Using Directives

// DECLARE AN ALIAS FOR THE CORE DATA LAYER

using QueryDataLayer = Pellarex.Magazzino.ArticoloMagazzinoDataLayer;

namespace Pellarex.Magazzino
{
    /// <summary>
    /// Data Layer that implements specific methods for the current component (ArticoloMagazzinoQuery).
    /// </summary>
    public partial class ArticoloMagazzinoDataLayer : DataLayerBase
    {
        #region Public Methods



        /// <summary>
        /// Metodo atomico che restituirà la Quantità Impegnata In Produzione.
        /// </summary>
        /// <param name="codArt"></param>  
        /// <param name="codDep"></param>  
        /// <param name="dataCalcolo"></param>  
        /// <param name="tipoDocumento"></param>  
        /// <param name="idDocumento"></param>  
        /// <param name="dataPresuntaConsegna"></param>  
        /// <returns></returns>
        public decimal GetImpegnatoProduzione(string codArt, string codDep, DateTime dataCalcolo, Enum.TipologiaDocumento tipoDocumento, int idDocumento, DateTime dataPresuntaConsegna)
        {
            // A fresh database object from the factory runs the direct stored-procedure call
            // below; the temp-table call goes through the base-class helper instead.
            DataDB db = DataDBFactory.DBCreate();
            TempTable tmpTable = null;
            System.Data.DataTable dataTable = new System.Data.DataTable();
            DataParameters parameters = new DataParameters();
            StringBuilder sb = new StringBuilder();

            // Setting both ends of the article range to codArt narrows the procedure to a single
            // article. For example, "A100" in both gives the range A100..A100.
            parameters.Add(new DataParameter("@ArticoloDa", DataType.String, codArt));
            parameters.Add(new DataParameter("@ArticoloA", DataType.String, codArt));
            // Every descriptive and classification filter from here to @CategoriaValorizzazione is
            // an empty string, and @TipoArticoloProduzione is 0, so the procedure is narrowed only
            // by article, deposit, dates and document.
            parameters.Add(new DataParameter("@Descrizione", DataType.String, ""));
            parameters.Add(new DataParameter("@TipoArticoloProduzione", DataType.Int, 0));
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
            // The calculation date reaches the procedure as @DataDisponibile. The short overloads
            // supply either the application date of the current user context or the date the
            // caller passes.
            parameters.Add(new DataParameter("@DataDisponibile", DataType.Date, dataCalcolo));
            // When a short overload is used, this is DBHelper.NullDateValue, so no expected
            // delivery date is passed.
            parameters.Add(new DataParameter("@DataPresuntaConsegna", DataType.Date, dataPresuntaConsegna));
            // Whether validity dates are considered comes from the company warehouse parameters,
            // looked up through AlbeTor on every call rather than passed in by the caller.
            parameters.Add(new DataParameter("@ConsideraDateValidita", DataType.Boolean, Pellarex.Common.AlbeTorCommon.GetParametriAziendaMagazzino(AlbeTor).AbilitaGestioneDateValidita));
            // The enum is cast to its integer value because the parameter is declared as Int.
            parameters.Add(new DataParameter("@TipoDocumento", DataType.Int, (int)tipoDocumento));
            // Together with @TipoDocumento this identifies a document. The short overloads pass
            // Nessuno and -1.
            parameters.Add(new DataParameter("@IdDocumento", DataType.Int, idDocumento));
            // @InternalCall is always 0 in this call.
            parameters.Add(new DataParameter("@InternalCall", DataType.Int, 0));
            // The temp table is built from the same parameters object that the direct call below
            // reuses, so the two calls receive identical inputs.
            tmpTable = this.CreateTempTableSP<RigaDisponibileTemporaneoDettaglio>("ImpegnatoProduzione", "MAGQtaImpegnatoProduzione", parameters, null);

            sb.AppendFormat("SELECT CodArt, CodDep, QtaImpegnatoProduzione = SUM(QtaImpegnatoTerzista) FROM {0} GROUP BY CodArt, CodDep", tmpTable.TableName);

            // The returned value comes from this direct run of the procedure, which writes its
            // result set into dataTable.
            db.ExecuteStoredProc(dataTable, "MAGQtaImpegnatoProduzione", parameters);

            // Only the first row is read, by the column name QtaImpegnatoProduzione, so one row
            // per article and deposit is expected.
            if (dataTable.Rows.Count > 0)
                return DataTableHelper.GetField<decimal>(dataTable.Rows[0], "QtaImpegnatoProduzione");

            // An empty result set yields 0 instead of an error. For example, an article with no
            // rows for the deposit returns 0.0M.
            return 0.0M;
        }



        /// <summary>
        /// Uses the application date of the current user context as the calculation date, with no
        /// document filter and no expected delivery date.
        /// </summary>
        public decimal GetImpegnatoPressoTerzista(string codArt, string codDep)
        {
            // UserContext.Current must be available here, because its DataApplicazione becomes the
            // calculation date.
            DateTime dataCalcolo = UserContext.Current.DataApplicazione;

            // Nessuno, -1 and DBHelper.NullDateValue are the same defaults used by every short
            // overload in this class.
            return this.GetImpegnatoPressoTerzista(codArt, codDep, dataCalcolo, Enum.TipologiaDocumento.Nessuno, -1, DBHelper.NullDateValue);
        }


        /// <summary>
        /// Same as the two-argument form, except that the caller supplies the calculation date.
        /// </summary>
        public decimal GetImpegnatoPressoTerzista(string codArt, string codDep, DateTime dataCalcolo)
        {
            // Only the date comes from the caller; the document type, the id and the delivery date
            // keep the default values.
            return this.GetImpegnatoPressoTerzista(codArt, codDep, dataCalcolo, Enum.TipologiaDocumento.Nessuno, -1, DBHelper.NullDateValue);
        }


        /// <summary>
        /// Metodo atomico che restituirà la Quantità Impegnata Presso Terzista.
        /// </summary>
        /// <param name="codArt"></param>  
        /// <param name="codDep"></param>  
        /// <param name="dataCalcolo"></param>  
        /// <param name="tipoDocumento"></param>  
        /// <param name="idDocumento"></param>  
        /// <param name="dataPresuntaConsegna"></param>  
        /// <returns></returns>
        public decimal GetImpegnatoPressoTerzista(string codArt, string codDep, DateTime dataCalcolo, Enum.TipologiaDocumento tipoDocumento, int idDocumento, DateTime dataPresuntaConsegna)
        {
            StringBuilder sb = new StringBuilder();
            TempTable tmpTable = null;
            DataDB db = DataDBFactory.DBCreate();
            System.Data.DataTable dataTable = new System.Data.DataTable();
            DataParameters parameters = new DataParameters();

            // The parameter list matches the other full overloads entry for entry. Only the
            // temp-table name and the procedure name differ.
            parameters.Add(new DataParameter("@ArticoloDa", DataType.String, codArt));
            parameters.Add(new DataParameter("@ArticoloA", DataType.String, codArt));
            parameters.Add(new DataParameter("@Descrizione", DataType.String, ""));
            parameters.Add(new DataParameter("@TipoArticoloProduzione", DataType.Int, 0));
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
            // The temp table is named ImpegnatoPressoTerzista and is filled through
            // MAGQtaImpegnatoPressoTerzista.
            tmpTable = this.CreateTempTableSP<RigaDisponibileTemporaneoDettaglio>("ImpegnatoPressoTerzista", "MAGQtaImpegnatoPressoTerzista", parameters, null);

            sb.AppendFormat("SELECT CodArt, CodDep, QtaImpegnatoCliente = SUM(QtaImpegnatoCliente) FROM {0} GROUP BY CodArt, CodDep", tmpTable.TableName);

            // The procedure runs a second time, directly into dataTable, with the same parameters.
            db.ExecuteStoredProc(dataTable, "MAGQtaImpegnatoPressoTerzista", parameters);

            // The result is read from the QtaImpegnatoPressoTerzista column of the first row only.
            if (dataTable.Rows.Count > 0)
                return DataTableHelper.GetField<decimal>(dataTable.Rows[0], "QtaImpegnatoPressoTerzista");

            // No rows from the procedure means 0.
            return 0.0M;
        }





        /// <summary>
        /// Two-argument entry point: the calculation date is taken from the user context, and the
        /// other filters are left at their defaults.
        /// </summary>
        public decimal GetImpegnatoPressoProduzione(string codArt, string codDep)
        {
            // The application date, not the system clock, sets the calculation date.
            DateTime dataCalcolo = UserContext.Current.DataApplicazione;

            // Forwards to the six-argument overload with document type Nessuno, id -1 and no
            // expected delivery date.
            return this.GetImpegnatoPressoProduzione(codArt, codDep, dataCalcolo, Enum.TipologiaDocumento.Nessuno, -1, DBHelper.NullDateValue);
        }


        /// <summary>
        /// The caller chooses the calculation date; everything else stays at the defaults.
        /// </summary>
        public decimal GetImpegnatoPressoProduzione(string codArt, string codDep, DateTime dataCalcolo)
        {
            return this.GetImpegnatoPressoProduzione(codArt, codDep, dataCalcolo, Enum.TipologiaDocumento.Nessuno, -1, DBHelper.NullDateValue);
        }


        /// <summary>
        /// Metodo atomico che restituirà la Quantità Impegnata Presso Produzione.
        /// </summary>
        /// <param name="codArt"></param>  
        /// <param name="codDep"></param>  
        /// <param name="dataCalcolo"></param>  
        /// <param name="tipoDocumento"></param>  
        /// <param name="idDocumento"></param>  
        /// <param name="dataPresuntaConsegna"></param>  
        /// <returns></returns>
        public decimal GetImpegnatoPressoProduzione(string codArt, string codDep, DateTime dataCalcolo, Enum.TipologiaDocumento tipoDocumento, int idDocumento, DateTime dataPresuntaConsegna)
        {
            // The steps match GetImpegnatoProduzione; only the procedure
            // MAGQtaImpegnatoPressoProduzione and the column read differ.
            DataDB db = DataDBFactory.DBCreate();
            TempTable tmpTable = null;
            System.Data.DataTable dataTable = new System.Data.DataTable();
            DataParameters parameters = new DataParameters();
            StringBuilder sb = new StringBuilder();

            // A single article, codArt, is selected through an identical From/To pair, and the
            // deposit is codDep.
            parameters.Add(new DataParameter("@ArticoloDa", DataType.String, codArt));
            parameters.Add(new DataParameter("@ArticoloA", DataType.String, codArt));
            parameters.Add(new DataParameter("@Descrizione", DataType.String, ""));
            parameters.Add(new DataParameter("@TipoArticoloProduzione", DataType.Int, 0));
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
            // The validity-date flag is read from the company warehouse parameters on each call.
            parameters.Add(new DataParameter("@ConsideraDateValidita", DataType.Boolean, Pellarex.Common.AlbeTorCommon.GetParametriAziendaMagazzino(AlbeTor).AbilitaGestioneDateValidita));
            parameters.Add(new DataParameter("@TipoDocumento", DataType.Int, (int)tipoDocumento));
            parameters.Add(new DataParameter("@IdDocumento", DataType.Int, idDocumento));
            parameters.Add(new DataParameter("@InternalCall", DataType.Int, 0));
            // The procedure MAGQtaImpegnatoPressoProduzione fills the temp table named
            // ImpegnatoPressoProduzione.
            tmpTable = this.CreateTempTableSP<RigaDisponibileTemporaneoDettaglio>("ImpegnatoPressoProduzione", "MAGQtaImpegnatoPressoProduzione", parameters, null);

            sb.AppendFormat("SELECT CodArt, CodDep, QtaImpegnatoPressoProduzione = SUM(QtaImpegnatoPressoProduzione) FROM {0} GROUP BY CodArt, CodDep", tmpTable.TableName);

            // The same procedure is run again, this time into dataTable.
            db.ExecuteStoredProc(dataTable, "MAGQtaImpegnatoPressoProduzione", parameters);

            // The value comes from the QtaImpegnatoPressoProduzione column of the first row.
            if (dataTable.Rows.Count > 0)
                return DataTableHelper.GetField<decimal>(dataTable.Rows[0], "QtaImpegnatoPressoProduzione");

            // 0 is returned when the procedure yields no rows.
            return 0.0M;
        }



        /// <summary>
        /// Uses the application date as the calculation date and leaves the document filters and
        /// the delivery date unset.
        /// </summary>
        public decimal GetOrdinatoFornitore(string codArt, string codDep)
        {
            // UserContext.Current supplies the calculation date.
            DateTime dataCalcolo = UserContext.Current.DataApplicazione;

            return this.GetOrdinatoFornitore(codArt, codDep, dataCalcolo, Enum.TipologiaDocumento.Nessuno, -1, DBHelper.NullDateValue);
        }


        /// <summary>
        /// The caller supplies the calculation date; the document type, the id and the delivery
        /// date are left at their defaults.
        /// </summary>
        public decimal GetOrdinatoFornitore(string codArt, string codDep, DateTime dataCalcolo)
        {
            return this.GetOrdinatoFornitore(codArt, codDep, dataCalcolo, Enum.TipologiaDocumento.Nessuno, -1, DBHelper.NullDateValue);
        }


        /// <summary>
        /// Metodo atomico che restituirà la Quantità Ordinata Fornitore.
        /// </summary>
        /// <param name="codArt"></param>  
        /// <param name="codDep"></param>  
        /// <param name="dataCalcolo"></param>  
        /// <param name="tipoDocumento"></param>  
        /// <param name="idDocumento"></param>  
        /// <param name="dataPresuntaConsegna"></param>  
        /// <returns></returns>
        public decimal GetOrdinatoFornitore(string codArt, string codDep, DateTime dataCalcolo, Enum.TipologiaDocumento tipoDocumento, int idDocumento, DateTime dataPresuntaConsegna)
        {
            // The steps match the other full overloads, using the procedure
            // MAGQtaOrdinatoFornitore.
            DataDB db = DataDBFactory.DBCreate();
            TempTable tmpTable = null;
            System.Data.DataTable dataTable = new System.Data.DataTable();
            DataParameters parameters = new DataParameters();
            StringBuilder sb = new StringBuilder();

            // The article range collapses to codArt alone, and the deposit filter is codDep.
            parameters.Add(new DataParameter("@ArticoloDa", DataType.String, codArt));
            parameters.Add(new DataParameter("@ArticoloA", DataType.String, codArt));
            parameters.Add(new DataParameter("@Descrizione", DataType.String, ""));
            parameters.Add(new DataParameter("@TipoArticoloProduzione", DataType.Int, 0));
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
            // Whether validity dates are considered depends on the company warehouse settings, not
            // on the caller.
            parameters.Add(new DataParameter("@ConsideraDateValidita", DataType.Boolean, Pellarex.Common.AlbeTorCommon.GetParametriAziendaMagazzino(AlbeTor).AbilitaGestioneDateValidita));
            parameters.Add(new DataParameter("@TipoDocumento", DataType.Int, (int)tipoDocumento));
            parameters.Add(new DataParameter("@IdDocumento", DataType.Int, idDocumento));
            parameters.Add(new DataParameter("@InternalCall", DataType.Int, 0));
            // The temp table OrdinatoFornitore is created through MAGQtaOrdinatoFornitore.
            tmpTable = this.CreateTempTableSP<RigaDisponibileTemporaneoDettaglio>("OrdinatoFornitore", "MAGQtaOrdinatoFornitore", parameters, null);

            sb.AppendFormat("SELECT CodArt, CodDep, QtaOrdinatoFornitore = SUM(QtaOrdinatoFornitore) FROM {0} GROUP BY CodArt, CodDep", tmpTable.TableName);

            // The direct execution fills dataTable with the result of the same procedure.
            db.ExecuteStoredProc(dataTable, "MAGQtaOrdinatoFornitore", parameters);

            // The QtaOrdinatoFornitore column of the first row is returned. For example, a first
            // row holding 12.5 returns 12.5M.
            if (dataTable.Rows.Count > 0)
                return DataTableHelper.GetField<decimal>(dataTable.Rows[0], "QtaOrdinatoFornitore");

            // With no rows, the quantity is 0.0M.
            return 0.0M;
        }



        /// <summary>
        /// Two-argument form: the application date becomes the calculation date before forwarding.
        /// </summary>
        public decimal GetOrdinatoProduzione(string codArt, string codDep)
        {
            // The current user context provides the calculation date.
            DateTime dataCalcolo = UserContext.Current.DataApplicazione;

            // Forwards with document type Nessuno, id -1 and DBHelper.NullDateValue.
            return this.GetOrdinatoProduzione(codArt, codDep, dataCalcolo, Enum.TipologiaDocumento.Nessuno, -1, DBHelper.NullDateValue);
        }


        /// <summary>
        /// The caller-supplied date replaces the application date; the other arguments stay at the
        /// defaults.
        /// </summary>
        public decimal GetOrdinatoProduzione(string codArt, string codDep, DateTime dataCalcolo)
        {
            return this.GetOrdinatoProduzione(codArt, codDep, dataCalcolo, Enum.TipologiaDocumento.Nessuno, -1, DBHelper.NullDateValue);
        }


        /// <summary>
        /// Metodo atomico che restituirà la Quantità Ordinata Produzione.
        /// </summary>
        /// <param name="codArt"></param>  
        /// <param name="codDep"></param>  
        /// <param name="dataCalcolo"></param>  
        /// <param name="tipoDocumento"></param>  
        /// <param name="idDocumento"></param>  
        /// <param name="dataPresuntaConsegna"></param>  
        /// <returns></returns>
        public decimal GetOrdinatoProduzione(string codArt, string codDep, DateTime dataCalcolo, Enum.TipologiaDocumento tipoDocumento, int idDocumento, DateTime dataPresuntaConsegna)
        {
            // The steps match the other full overloads, using the procedure
            // MAGQtaOrdinatoProduzione.
            DataDB db = DataDBFactory.DBCreate();
            TempTable tmpTable = null;
            System.Data.DataTable dataTable = new System.Data.DataTable();
            StringBuilder sb = new StringBuilder();
            DataParameters parameters = new DataParameters();

            // codArt fills both ends of the article range, and codDep fills the deposit filter.
            parameters.Add(new DataParameter("@ArticoloDa", DataType.String, codArt));
            parameters.Add(new DataParameter("@ArticoloA", DataType.String, codArt));
            parameters.Add(new DataParameter("@Descrizione", DataType.String, ""));
            parameters.Add(new DataParameter("@TipoArticoloProduzione", DataType.Int, 0));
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
            // The validity-date setting is fetched from the company warehouse parameters.
            parameters.Add(new DataParameter("@ConsideraDateValidita", DataType.Boolean, Pellarex.Common.AlbeTorCommon.GetParametriAziendaMagazzino(AlbeTor).AbilitaGestioneDateValidita));
            parameters.Add(new DataParameter("@TipoDocumento", DataType.Int, (int)tipoDocumento));
            parameters.Add(new DataParameter("@IdDocumento", DataType.Int, idDocumento));
            parameters.Add(new DataParameter("@InternalCall", DataType.Int, 0));
            // The temp table OrdinatoProduzione is built through MAGQtaOrdinatoProduzione with
            // these parameters.
            tmpTable = this.CreateTempTableSP<RigaDisponibileTemporaneoDettaglio>("OrdinatoProduzione", "MAGQtaOrdinatoProduzione", parameters, null);

            sb.AppendFormat("SELECT CodArt, CodDep, OrdinatoProduzione = SUM(OrdinatoProduzione) FROM {0} GROUP BY CodArt, CodDep", tmpTable.TableName);

            // The procedure then runs directly into dataTable with the same parameters.
            db.ExecuteStoredProc(dataTable, "MAGQtaOrdinatoProduzione", parameters);

            // The result is read from the QtaOrdinatoProduzione column of the first row of the
            // direct execution.
            if (dataTable.Rows.Count > 0)
                return DataTableHelper.GetField<decimal>(dataTable.Rows[0], "QtaOrdinatoProduzione");

            // An empty result returns 0.0M.
            return 0.0M;
        }





        /// <summary>
        /// Two-argument form for GetOrdinatoTerzista: the calculation date comes from the user
        /// context.
        /// </summary>
        public decimal GetOrdinatoTerzista(string codArt, string codDep)
        {
            // DataApplicazione of the current user context is the calculation date.
            DateTime dataCalcolo = UserContext.Current.DataApplicazione;

            // Forwards to the six-argument GetOrdinatoTerzista with document type Nessuno, id -1
            // and DBHelper.NullDateValue.
            return this.GetOrdinatoTerzista(codArt, codDep, dataCalcolo, Enum.TipologiaDocumento.Nessuno, -1, DBHelper.NullDateValue);
        }


        /// <summary>
        /// The caller passes the calculation date, and the other arguments keep their default
        /// values.
        /// </summary>
        public decimal GetOrdinatoTerzista(string codArt, string codDep, DateTime dataCalcolo)
        {
            // Uses the same defaults as the two-argument form; only the date differs.
            return this.GetOrdinatoTerzista(codArt, codDep, dataCalcolo, Enum.TipologiaDocumento.Nessuno, -1, DBHelper.NullDateValue);
        }


        #endregion Public Methods
    }
}
