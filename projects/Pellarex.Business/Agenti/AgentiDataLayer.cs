/*
 * Computes an agent's commission percentage and manages the agent's report headers in ATTRapTeste
 * through SQL run on one DataDB created per instance. LeggiProvvigioniAgenti tries a first and
 * then a second commission source. A source is either the agent's standard percentage or a matrix
 * lookup. The matrix lookup chains EsistePercentualeProvvigioneMatrice, CategoriaProvvigione and
 * ReadCategorieProvvigioniSQL. It maps the agent's category, the customer's category and the
 * article's category to a commission category. It then reads a flat, discount-banded or
 * unit-value-banded percentage for that category. The report methods compute the next report
 * number, find an existing non-final report and mark reports final.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;

namespace Pellarex.Agenti
{
    public class AgentiDataLayer : DataLayerBase
    {
        /// <summary>
        /// Created once in the constructor and shared by every method of the instance, so all
        /// queries of one object run on the same DataDB.
        /// </summary>
        protected DataDB mDb;
        protected AgentiDataLayer(string itemName) : base(itemName)
        {
            mDb = DataDBFactory.DBCreate();
        }

        #region KitScegliCliente nell'anagrafica

        /// <summary>
        /// Returns a commission percentage from the sources chosen by tipoProvvigioneAgente1 and
        /// tipoProvvigioneAgente2, trying the second only when the first yields nothing. Example:
        /// the first source is AnagraficaAgenti with PercProvvStd 0 and the second is Matrice with
        /// a match of 3.5. The first is then not found and the result is 3.5.
        /// </summary>
        public virtual decimal LeggiProvvigioniAgenti(int idAnagrafica, TipoProvvigioneAgente tipoProvvigioneAgente1,
                                                      TipoProvvigioneAgente             tipoProvvigioneAgente2, int idAnagraficaCliente, bool isContatto,
                                                      string categoriaClienteContatto, string articolo,
                                                      decimal percentualeSconto, decimal valoreUnitarioNetto)
        {
            decimal percentualeProvvigione = 0;
            bool    isTrovato              = false;

            switch (tipoProvvigioneAgente1)
            {
                // Nessuno leaves isTrovato false, so control always goes on to the second source.
                case TipoProvvigioneAgente.Nessuno:
                    percentualeProvvigione = 0;

                    break;
                case TipoProvvigioneAgente.AnagraficaAgenti:
                    percentualeProvvigione = this.PercentualeProvvigioneAnagrafica(idAnagrafica);
                    // A stored standard percentage of zero counts as "not found" here, which lets
                    // the second source be tried.
                    if (percentualeProvvigione == decimal.Zero)
                    {
                        isTrovato = false;
                    }
                    else
                    {
                        isTrovato = true;
                    }

                    break;
                case TipoProvvigioneAgente.Matrice:
                    // On a miss the out value is 0, so percentualeProvvigione holds 0 when the
                    // second source is tried.
                    if (this.EsistePercentualeProvvigioneMatrice(idAnagrafica, idAnagraficaCliente, isContatto, categoriaClienteContatto, articolo, percentualeSconto, valoreUnitarioNetto, out percentualeProvvigione))
                    {
                        isTrovato = true;
                    }

                    break;
            }

            if (!isTrovato)
            {
                switch (tipoProvvigioneAgente2)
                {
                    // From here on every branch either returns directly or leaves a value set by
                    // the matrix lookup. A failed matrix lookup leaves 0.
                    case TipoProvvigioneAgente.Nessuno:
                        percentualeProvvigione = 0;
                        return percentualeProvvigione;
                    case TipoProvvigioneAgente.AnagraficaAgenti:
                        // Unlike the first switch, a zero standard percentage is returned as is,
                        // because there is no third source to try.
                        percentualeProvvigione = this.PercentualeProvvigioneAnagrafica(idAnagrafica);
                        if (percentualeProvvigione == decimal.Zero)
                        {
                            isTrovato = false;
                        }
                        else
                        {
                            isTrovato = true;
                        }

                        return percentualeProvvigione;
                    case TipoProvvigioneAgente.Matrice:
                        if (this.EsistePercentualeProvvigioneMatrice(idAnagrafica, idAnagraficaCliente, isContatto, categoriaClienteContatto, articolo, percentualeSconto, valoreUnitarioNetto, out percentualeProvvigione))
                        {
                            isTrovato = true;
                            return percentualeProvvigione;
                        }

                        break;
                }
            }

            // Reached when the first source was found, or when the second Matrice lookup failed
            // and left 0.
            return percentualeProvvigione;
        }

        #endregion KitScegliCliente nell'anagrafica

        #region Generazione Rapporti

        /// <summary>
        /// Returns the next report number for the agent, which is one more than the largest
        /// NrRapporto on record. Example: if the MAX is 7, the result is 8. The query always
        /// filters on a single IdAnagrafica.
        /// </summary>
        public virtual int LeggiNumeroRapporto(int idAnagrafica)
        {
            DataParameters dp = new DataParameters();
            dp.Add(new DataParameter("@idAnagrafica", DataType.Int, idAnagrafica));
            StringBuilder sql = new StringBuilder();
            sql.AppendFormat("SELECT MAX(NrRapporto) as MAX " +
                             "FROM ATTRapTeste " +
                             "WHERE IdAnagrafica = @idAnagrafica ");

            DataTable dtResult = new DataTable();
            mDb.ExecuteRead(dtResult, sql.ToString(), dp);

            // 1 is returned only when the query yields no row.
            if (dtResult.Rows.Count > 0)
                return DataTableHelper.GetField<int>(dtResult.Rows[0], "MAX") + 1;

            return 1;
        }

        /// <summary>
        /// Looks for a report of the agent with exactly this report date and reference date that is
        /// not yet final (Definitivo &lt;&gt; 1). Returns the IdRapporto of the first row found, or
        /// 0 when none exists, so 0 means "no open report".
        /// </summary>
        public virtual int CheckRapportoGiaPresente(int idAnagrafica, DateTime dataRapporto, DateTime dataRiferimento)
        {
            DataParameters dp = new DataParameters();

            dp.Add(new DataParameter("@IdAnagrafica", DataType.Int, idAnagrafica));
            dp.Add(new DataParameter("@DataRapporto", DataType.Date, dataRapporto));
            dp.Add(new DataParameter("@DataRiferimento", DataType.Date, dataRiferimento));

            StringBuilder sql = new StringBuilder();

            sql.Append("SELECT * FROM ATTRapTeste ");
            sql.Append("WHERE IdAnagrafica = @IdAnagrafica ");
            sql.Append("AND DataRapporto = @DataRapporto ");
            sql.Append("AND DataRiferimento = @DataRiferimento ");
            sql.Append("AND Definitivo <> 1 ");

            DataTable dtResult = new DataTable();
            mDb.ExecuteRead(dtResult, sql.ToString(), dp);

            if (dtResult.Rows.Count == 0)
                return 0;
            return DataTableHelper.GetField<int>(dtResult.Rows[0], "IdRapporto");
        }

        /// <summary>
        /// Sets Definitivo = 1 on ATTRapTeste rows that pass the database function
        /// FUNIsUtenteAgente for the current user and the row's IdAnagrafica, narrowed by the
        /// optional filters.
        /// </summary>
        public virtual void ImpostaFlagDefinitivoRapportiAgente(int idAnagrafica, DateTime dataRapportoDa, DateTime dataRapportoA,
                                                                DateTime dataRiferimentoDa, DateTime dataRiferimentoA)
        {
            DataParameters dp = new DataParameters();
            StringBuilder sql = new StringBuilder();
            sql.Append("UPDATE T ");
            sql.Append("SET T.Definitivo = 1 ");
            // The table and the user restriction apply with or without filters.
            dp.Add(new DataParameter("@UTENTE", DataType.String, UserContext.Current.User));
            sql.Append("FROM ATTRapTeste T ");
            sql.Append("WHERE DBO.FUNIsUtenteAgente(@UTENTE,IdAnagrafica) = 1 ");
            // If the agent id is 0 and all four dates are null dates, no further filter is added.
            // Every row passing the user function is then marked final.
            if (idAnagrafica != 0 ||
                !DBHelper.IsNullDate(dataRapportoDa) ||
                !DBHelper.IsNullDate(dataRapportoA) ||
                !DBHelper.IsNullDate(dataRiferimentoDa) ||
                !DBHelper.IsNullDate(dataRiferimentoA))
            {
                // Once any filter is present, both date ranges are applied together, so all four
                // dates are bound even if only one of them was given.
                dp.Add(new DataParameter("@dataRapportoDa", DataType.Date, dataRapportoDa));
                dp.Add(new DataParameter("@dataRapportoA", DataType.Date, dataRapportoA));
                dp.Add(new DataParameter("@dataRiferimentoDa", DataType.Date, dataRiferimentoDa));
                dp.Add(new DataParameter("@dataRiferimentoA", DataType.Date, dataRiferimentoA));

                // BETWEEN is inclusive at both ends, so reports dated exactly on a boundary are
                // included.
                sql.Append("AND DataRapporto BETWEEN @dataRapportoDa AND @dataRapportoA ");
                sql.Append("AND DataRiferimento BETWEEN @dataRiferimentoDa AND @dataRiferimentoA ");
                

                // The agent filter is added only for a non-zero id. The date ranges can therefore
                // be applied across all agents the user may act on.
                if (idAnagrafica != 0)
                {
                    dp.Add(new DataParameter("@IdAnagrafica", DataType.Int, idAnagrafica));
                    sql.Append("AND IdAnagrafica = @IdAnagrafica ");
                }
            }

            // The connection is opened explicitly for the update, and the finally block closes it
            // even when the command throws.
            mDb.Open();
            try
            {
                mDb.ExecuteCommand(sql.ToString(), dp);
            }
            catch
            {
                throw;
            }
            finally
            {
                mDb.Close();
            }
        }

        #endregion Generazione Rapporti

        #region KitScegliCliente nell'anagrafica

        /// <summary>
        /// Reads the agent's standard commission percentage PercProvvStd from STDAnagraficaAgenti.
        /// It returns 0 when the agent has no row, so a missing agent and a stored zero look the
        /// same to the caller.
        /// </summary>
        protected virtual decimal PercentualeProvvigioneAnagrafica(int idAnagrafica)
        {
            StringBuilder sql = new StringBuilder();
            DataParameter par = new DataParameter("@idAnagrafica", DataType.Int, idAnagrafica);
            sql.Append("SELECT PercProvvStd as Perc ");
            sql.Append("FROM STDAnagraficaAgenti ");
            sql.Append("WHERE IdAnagrafica = @idAnagrafica");
            DataTable dtResult = new DataTable();
            mDb.ExecuteRead(dtResult, sql.ToString(), par);

            if (dtResult.Rows.Count > 0)
                return DataTableHelper.GetField<decimal>(dtResult.Rows[0], "Perc");
            return 0;
        }

        /// <summary>
        /// Resolves a commission through the matrix and returns true only when a percentage was
        /// found. On every false path percentualeProvvigione is 0. Steps: read the agent's
        /// category, read the article's commission category, find the commission category for the
        /// category combination, then read the percentage according to that category's scale type.
        /// </summary>
        protected virtual bool EsistePercentualeProvvigioneMatrice(int idAnagrafica, int idAnagraficaClienteContatto, bool isContatto,
                                                                   string categoriaClienteContatto, string articolo, decimal percentualeSconto,
                                                                   decimal valoreUnitarioNetto, out decimal percentualeProvvigione)
        {
            bool esisteProvvigione = false;
            List<CategoriaProvvigione> categoriaProvvigione = new List<CategoriaProvvigione>();

            DataParameters par = new DataParameters();
            DataTable     dt   = new DataTable();
            StringBuilder sql  = new StringBuilder();

            sql.Append("SELECT CodCatAgente ");
            sql.Append("FROM STDAnagraficaAgenti ");
            par.Add(new DataParameter("@IdAnagrafica", DataType.Int, idAnagrafica));
            sql.Append("WHERE IdAnagrafica = @IdAnagrafica");
            mDb.ExecuteRead(dt, sql.ToString(), par);
            // An agent without a registry row cannot be placed in the matrix, so the lookup ends
            // with 0.
            if (dt.Rows.Count == 0)
            {
                percentualeProvvigione = 0;
                return false;
            }

            string codCatAgente = DataTableHelper.GetField<string>(dt.Rows[0], "CodCatAgente");

            sql = new StringBuilder();

            par = new DataParameters();

            dt = new DataTable();

            sql = new StringBuilder();
            par = new DataParameters();
            dt  = new DataTable();

            sql.Append("SELECT CodCatProvvArt ");
            sql.Append("FROM MAGAnagraficaArticoli ");
            par.Add(new DataParameter("@CodArt", DataType.String, articolo));
            sql.Append("WHERE CodArt = @CodArt");
            mDb.ExecuteRead(dt, sql.ToString(), par);
            // An unknown article code likewise ends the lookup with 0.
            if (dt.Rows.Count == 0)
            {
                percentualeProvvigione = 0;
                return false;
            }

            string codiceCategoriaProvvigioneArticolo = DataTableHelper.GetField<string>(dt.Rows[0], "CodCatProvvArt");

            // The same three parameters are reused for all four combination queries, including
            // those whose SQL does not reference every parameter.
            par = new DataParameters();
            par.Add(new DataParameter("@CodCatAgente", DataType.String, codCatAgente));
            par.Add(new DataParameter("@CodCatCliente", DataType.String, categoriaClienteContatto));
            par.Add(new DataParameter("@CodCatProvvArt", DataType.String, codiceCategoriaProvvigioneArticolo));
            int numeroCombinazione = 1;
            // Combinations are tried from most specific (1) to least specific (4), and the loop
            // stops at the first hit. CategoriaProvvigione appends exactly one entry per attempt,
            // so after a hit at combination n the matching entry is at index n-1. Example: a hit
            // at 2 leaves the list [empty, match], and index 1 is read.
            for (numeroCombinazione = 1; numeroCombinazione <= 4; numeroCombinazione++)
            {
                if (this.CategoriaProvvigione(numeroCombinazione, categoriaProvvigione, par))
                    break;
            }

            string codCategoriaProvvigione = string.Empty;
            // With no hit the loop leaves the counter at 5 while the list has four entries.
            // Clamping to 4 reads the last, empty entry, whose code is null, and the method
            // returns false.
            if (numeroCombinazione == 5)
            {
                numeroCombinazione = 4;
            }

            codCategoriaProvvigione = categoriaProvvigione[numeroCombinazione - 1].CodiceCategoriaProvvigione;

            percentualeProvvigione = 0;
            if (String.IsNullOrWhiteSpace(codCategoriaProvvigione)) return false;

            par = new DataParameters();

            sql = new StringBuilder();

            // The category's scale type decides which of the three reads below supplies the
            // percentage. Any other scale type leaves the result false with 0.
            var categorie = AlbeTorAgenti.GetCategorieProvvigioniAgenti(AlbeTor, codCategoriaProvvigione);
            
            par                          = new DataParameters();
            par.Add(new DataParameter("@CodCatProvv", DataType.String, codCategoriaProvvigione));
            dt                           = new DataTable();

            switch (categorie.TipoScalaProvvigione)
            {
                case TipoScalaProvvigione.Standard:
                    // Standard scale: the percentage stored on the category is used directly, and
                    // no band table is read.
                    percentualeProvvigione = categorie.PercentualeProvvigione;
                    esisteProvvigione      = true;
                    break;

                // Discount scale: picks the band whose PercScontoDa..PercScontoA range contains
                // the discount, with both ends inclusive. PercAgente1 is taken from the first
                // matching row. Example: bands 0–10 → 5 and 10.01–20 → 3 give 3 for a discount of
                // 12.
                case TipoScalaProvvigione.PercentualeSconto:
                    par.Add(new DataParameter("@PercSconto", DataType.Decimal, percentualeSconto));
                    sql.Append("SELECT STDCategorieProvvigioni.*, STDScalaProvvigioniAgenti.* ");
                    sql.Append("FROM STDCategorieProvvigioni INNER JOIN STDScalaProvvigioniAgenti ");
                    sql.Append("ON STDScalaProvvigioniAgenti.codCatProvv = STDCategorieProvvigioni.codCatProvv ");
                    sql.Append("WHERE ( STDCategorieProvvigioni.CodCatProvv = @CodCatProvv AND ");
                    sql.Append("PercScontoDa <= @PercSconto AND ");
                    sql.Append("PercScontoA >= @PercSconto ) OR ");
                    sql.Append("( STDCategorieProvvigioni.CodCatProvv = @CodCatProvv AND ");
                    sql.Append("PercScontoDa <= @PercSconto AND ");
                    sql.Append("PercScontoA >= @PercSconto )");
                    mDb.ExecuteRead(dt, sql.ToString(), par);
                    if (dt.Rows.Count != 0)
                    {
                        percentualeProvvigione = DataTableHelper.GetField<decimal>(dt.Rows[0], "PercAgente1");
                        esisteProvvigione = true;
                    }
                    else
                    {
                        percentualeProvvigione = 0;
                    }
                    break;
                // Unit-value scale: the same band lookup, made on ValUnitarioDa..ValUnitarioA
                // against the net unit value in STDScalaProvvigioniAgentiValore.
                case TipoScalaProvvigione.ValoreUnitario:
                    par.Add(new DataParameter("@ValUnitario", DataType.Decimal, valoreUnitarioNetto));
                    sql.Append("SELECT STDCategorieProvvigioni.*, STDScalaProvvigioniAgentiValore.* ");
                    sql.Append("FROM STDCategorieProvvigioni INNER JOIN STDScalaProvvigioniAgentiValore ");
                    sql.Append("ON STDScalaProvvigioniAgentiValore.codCatProvv = STDCategorieProvvigioni.codCatProvv ");
                    sql.Append("WHERE ( STDCategorieProvvigioni.CodCatProvv = @CodCatProvv AND ");
                    sql.Append("ValUnitarioDa <= @ValUnitario AND ");
                    sql.Append("ValUnitarioA >= @ValUnitario ) OR ");
                    sql.Append("( STDCategorieProvvigioni.CodCatProvv = @CodCatProvv AND ");
                    sql.Append("ValUnitarioDa <= @ValUnitario AND ");
                    sql.Append("ValUnitarioA >= @ValUnitario )");
                    mDb.ExecuteRead(dt, sql.ToString(), par);

                    if (dt.Rows.Count != 0)
                    {
                        percentualeProvvigione = DataTableHelper.GetField<decimal>(dt.Rows[0], "PercAgente1");
                        esisteProvvigione = true;
                    }
                    else
                    {
                        percentualeProvvigione = 0;
                    }
                    break;
            }

            return esisteProvvigione;
        }

        /// <summary>
        /// Runs the query for one combination number and always appends exactly one entry to
        /// categorieProvvigioni. On a miss the entry is an empty CategoriaProvvigione and the
        /// method returns false. On a hit the entry holds the first row's id, priority and code,
        /// and the method returns true. The caller relies on this one-entry-per-call rule to index
        /// the list.
        /// </summary>
        protected virtual bool CategoriaProvvigione(int numeroCombinazione, List<CategoriaProvvigione> categorieProvvigioni, DataParameters par)
        {
            var sql = ReadCategorieProvvigioniSQL(numeroCombinazione);
            var dt = new DataTable();

            mDb.ExecuteRead(dt, sql.ToString(), par);
            if (dt.Rows.Count == 0)
            {
                categorieProvvigioni.Add(new CategoriaProvvigione());
                return false;
            }

            categorieProvvigioni.Add(new CategoriaProvvigione(
                                         DataTableHelper.GetField<int>(dt.Rows[0], "IdProvvCat"),
                                         DataTableHelper.GetField<short>(dt.Rows[0], "Priorita"),
                                         DataTableHelper.GetField<string>(dt.Rows[0], "CodCatProvv")));
            return true;
        }

        /// <summary>
        /// Builds the STDProvvigioniPerCategorie query for a combination. 1 matches agent, customer
        /// and article categories. 2 matches agent and customer with an empty article category. 3
        /// matches agent and article with an empty customer category. 4 matches customer and
        /// article with an empty agent category. ISNULL(..., '') makes NULL columns compare as
        /// empty strings. Any other number returns an empty builder.
        /// </summary>
        protected virtual StringBuilder ReadCategorieProvvigioniSQL(int numeroCombinazione)
        {
            StringBuilder sql = new StringBuilder();
            switch (numeroCombinazione)
            {
                case 1:
                    sql.Append("SELECT * ");
                    sql.Append("FROM STDProvvigioniPerCategorie ");
                    sql.Append("WHERE ISNULL(CodCatAgente, '') = @CodCatAgente AND ");
                    sql.Append("ISNULL(CodCatCliente, '') = @CodCatCliente AND ");
                    sql.Append("ISNULL(CodCatProvvArt, '') = @CodCatProvvArt ");
                    return sql;

                case 2:
                    sql.Append("SELECT * ");
                    sql.Append("FROM STDProvvigioniPerCategorie ");
                    sql.Append("WHERE ISNULL(CodCatAgente, '') = @CodCatAgente AND ");
                    sql.Append("ISNULL(CodCatCliente, '') = @CodCatCliente AND ");
                    sql.Append("ISNULL(CodCatProvvArt, '')  = '' ");
                    return sql;

                case 3:
                    sql.Append("SELECT * ");
                    sql.Append("FROM STDProvvigioniPerCategorie ");
                    sql.Append("WHERE ISNULL(CodCatAgente, '') = @CodCatAgente AND ");
                    sql.Append("ISNULL(CodCatCliente, '')  = '' AND ");
                    sql.Append("ISNULL(CodCatProvvArt, '')  = @CodCatProvvArt ");
                    return sql;

                case 4:
                    sql.Append("SELECT * ");
                    sql.Append("FROM STDProvvigioniPerCategorie ");
                    sql.Append("WHERE ");
                    sql.Append("ISNULL(CodCatAgente, '')  = '' AND ");
                    sql.Append("ISNULL(CodCatCliente, '')  = @CodCatCliente AND ");
                    sql.Append("ISNULL(CodCatProvvArt, '') = @CodCatProvvArt ");
                    return sql;
            }

            return sql;
        }

        #endregion KitScegliCliente nell'anagrafica
    }

    #region Funzioni di supporto

    /// <summary>
    /// One matched row of STDProvvigioniPerCategorie. The parameterless constructor builds the "no
    /// match" entry, with Id -1 and a null code, which the matrix lookup treats as no commission
    /// category.
    /// </summary>
    public class CategoriaProvvigione
    {
        public int Id { get; private set; }
        public int Priorita { get; private set; }
        public string CodiceCategoriaProvvigione { get; private set; }

        public CategoriaProvvigione()
        {
            Id = -1;
            Priorita = 0;
            CodiceCategoriaProvvigione = null;
        }

        /// <summary>
        /// Priorita is read from the database as a short and widened to int here.
        /// </summary>
        public CategoriaProvvigione(int id, int priorita, string codiceCategoriaProvvigione)
        {
            Id = id;
            Priorita = priorita;
            CodiceCategoriaProvvigione = codiceCategoriaProvvigione;
        }
    }
    
    #endregion
}
