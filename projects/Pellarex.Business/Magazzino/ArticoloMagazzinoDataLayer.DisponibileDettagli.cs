/*
 * Reads detailed warehouse availability by sending parameter sets to stored procedures and reading
 * back what they produce. Single-article readers pass one code as both bounds of an article range,
 * plus a deposit, dates, the company's validity-date setting and a document to leave out. The
 * procedure output lands in a temp table from CreateTempTableSP, which is returned, summed or read
 * into a list. The list reader first copies the caller's rows into an empty temp table and passes
 * its name on. The stock-index readers clear their slice of the shared table _MAGIndiciMagazzino,
 * let MAGIndiciMagazzino refill it, then read and delete it or leave it for the caller.
 */
namespace Pellarex.Magazzino
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Text;
    using Pellarex.Common;
    using Pellarex.Enum;
    using Pellarex.EstroAF;
    using Pellarex.EstroAF.Engines;

    /// <summary>
    /// ARTICOLO DESCRIPTION
    /// </summary>
    public partial class ArticoloMagazzinoDataLayer : DataLayerBase
    {
        /// <summary>
        /// Metodo di lettura della disponibilità temporanea dettagliata.
        /// </summary>
        /// <param name="codArt">Codice dell'articolo.</param>
        /// <param name="codDep">Codice del deposito.</param>
        /// <param name="dataCalcolo">Data alla quale calcolare la disponibilità.</param>
        /// <param name="tipoDocumento">Tipologia del documento che deve utilizzare la disponibilità, permette di escludere dal calcolo il documento stesso.</param>
        /// <param name="idDocumento">Id del documento da escludere.</param>
        /// <returns>Tabella della disponibilità per il documento (temporanea). Mai null.</returns>
        public TempTable GetDisponibileDettagliTemporaneo(string codArt, string codDep, DateTime dataCalcolo, TipologiaDocumento tipoDocumento, int idDocumento)
        {
            // The parameter names must match what MAGQtaDisponibile expects, because the whole set
            // goes to that procedure through CreateTempTableSP. The same set, with small
            // differences, is rebuilt in each method below, so a new procedure parameter has to be
            // added in every copy that calls that procedure.
            DataParameters dataParameters = new DataParameters();

            // The same code is used as both bounds of the article range, which narrows the range
            // to one article; for example codArt "A100" gives ArticoloDa = ArticoloA = "A100".
            dataParameters.Add(new DataParameter("@ArticoloDa", DataType.String, codArt));
            dataParameters.Add(new DataParameter("@ArticoloA", DataType.String, codArt));
            // Only the article, deposit, dates and document vary from call to call; every
            // descriptive filter here is fixed to an empty string and the production type to
            // NoProduzione.
            dataParameters.Add(new DataParameter("@Descrizione", DataType.String, string.Empty));
            dataParameters.Add(new DataParameter("@TipoArticoloProduzione", DataType.Int, (int)TipoArticoloProduzione.NoProduzione));
            dataParameters.Add(new DataParameter("@Deposito", DataType.String, codDep));
            // Of the methods in this file, only this one sends @Magazzino; the presunto and index
            // calls below build their sets without it.
            dataParameters.Add(new DataParameter("@Magazzino", DataType.String, string.Empty));
            dataParameters.Add(new DataParameter("@CategoriaMerceologica", DataType.String, string.Empty));
            dataParameters.Add(new DataParameter("@CategoriaStatistica", DataType.String, string.Empty));
            dataParameters.Add(new DataParameter("@Famiglia", DataType.String, string.Empty));
            dataParameters.Add(new DataParameter("@Classe", DataType.String, string.Empty));
            dataParameters.Add(new DataParameter("@Natura", DataType.String, string.Empty));
            dataParameters.Add(new DataParameter("@Marca", DataType.String, string.Empty));
            dataParameters.Add(new DataParameter("@Modello", DataType.String, string.Empty));
            dataParameters.Add(new DataParameter("@CategoriaProvvigioni", DataType.String, string.Empty));
            dataParameters.Add(new DataParameter("@Reparto", DataType.String, string.Empty));
            dataParameters.Add(new DataParameter("@CategoriaValorizzazione", DataType.String, string.Empty));
            dataParameters.Add(new DataParameter("@DataDisponibile", DataType.Date, dataCalcolo));
            // The validity-date switch is read from the company warehouse parameters on every
            // call, so a change to AbilitaGestioneDateValidita takes effect on the next read
            // without restarting anything.
            dataParameters.Add(new DataParameter("@ConsideraDateValidita", DataType.Boolean, Pellarex.Common.AlbeTorCommon.GetParametriAziendaMagazzino(AlbeTor).AbilitaGestioneDateValidita));
            // Document type and id together name the document whose own movements are kept out of
            // the figure, so a document asking for availability is not counted against itself.
            dataParameters.Add(new DataParameter("@TipoDocumento", DataType.Int, tipoDocumento));
            dataParameters.Add(new DataParameter("@IdDocumento", DataType.Int, idDocumento));
            // Every call from this file flags itself as an external call, as an Int 0 here and in
            // the presunto methods and as a Boolean false in the index methods.
            dataParameters.Add(new DataParameter("@InternalCall", DataType.Int, 0));

            // The procedure's rows are kept in a temp table named after "Disponibile" and shaped
            // as RigaDisponibileTemporaneoDettaglio; the table object itself is returned, so the
            // caller queries it by name and it is never null.
            return CreateTempTableSP<RigaDisponibileTemporaneoDettaglio>("Disponibile", "MAGQtaDisponibile", dataParameters);
        }

        /// <summary>
        /// Metodo di lettura della disponibilità dettagliata.
        /// </summary>
        /// <param name="articoli">Articoli.</param>
        /// <param name="dataCalcolo">Data alla quale calcolare la disponibilità.</param>
        /// <returns>List con le disponibilità dettagliate.</returns>
        public List<RigaDisponibileDettaglio> GetDisponibileDettagli(List<RigaArticoloDeposito> articoli, DateTime dataCalcolo)
        {
            // A single DataDB instance both fills the input temp table and reads the final result.
            DataDB dataDB = DataDBFactory.DBCreate();

            StringBuilder sql = new StringBuilder();
            sql.Clear();
            // The columns are picked from the movement tables only to give the temp table the
            // caller's article/deposit layout with the database's own column types: CodArt,
            // CodDep, TipoDocumento, IdDoc and DataPresuntoDisponibile.
            sql.Append("SELECT MAGMovRighe.CodArt, MAGMovDettaglioRighe.CodDep, MAGMovTeste.TipoDocumento, MAGMovTeste.IdDoc, MAGMovTeste.DataReg As DataPresuntoDisponibile ");
            // The INTO target is the class's placeholder text, so the actual table name is not
            // known when the statement is built; it is given to CreateTempTable together with the
            // statement.
            sql.AppendFormat("INTO {0} ", this.TempTablePlaceHolder);
            sql.Append("FROM MAGMovTeste ");
            sql.Append("INNER JOIN MAGMovRighe ");
            sql.Append("ON MAGMovTeste.IdMovMag = MAGMovRighe.IdMovMag ");
            sql.Append("INNER JOIN MAGMovDettaglioRighe ");
            sql.Append("ON MAGMovRighe.IdMovMag = MAGMovDettaglioRighe.IdMovMag ");
            sql.Append("AND MAGMovRighe.IdRiga = MAGMovDettaglioRighe.IdRiga ");
            // WHERE 0 = 1 matches no row, so SELECT INTO creates the table with the selected
            // columns and no data; dropping this clause would copy real movement lines into the
            // input table.
            sql.Append("WHERE 0 = 1");

            // After this call tempArticoli.TableName holds the real name of the empty table, which
            // both the update and the procedure parameter below depend on.
            TempTable tempArticoli = CreateTempTable<RigaArticoloDeposito>("tempArticoli", sql.ToString());

            // The caller's RigaArticoloDeposito rows are written into the empty table through the
            // SELECT that addresses it; an empty list leaves the table empty, and the procedure
            // then reads no article.
            dataDB.ExecuteUpdate(articoli, "SELECT * FROM " + tempArticoli.TableName);

            DataParameters dataParameters = new DataParameters();

            dataParameters.Add(new DataParameter("@DataDisponibile", DataType.Date, dataCalcolo));
            dataParameters.Add(new DataParameter("@ConsideraDateValidita", DataType.Boolean, Pellarex.Common.AlbeTorCommon.GetParametriAziendaMagazzino(AlbeTor).AbilitaGestioneDateValidita));
            // Unlike the single-article readers, this call asks for both confirmed and unconfirmed
            // quantities and passes no document to leave out.
            dataParameters.Add(new DataParameter("@TipoDisponibile", DataType.Int, TipoControlloDisponibilita.ConfermatoONonConfermato));
            // The procedure gets the input table by name as a string, so the table must already
            // exist and be filled at this point; that is why the creation and update above come
            // first.
            dataParameters.Add(new DataParameter("@ArticoliInput", DataType.String, tempArticoli.TableName));

            // The procedure reads the input table and writes its result to a second temp table
            // named after "PresuntoDisponibileListaArticoli".
            TempTable tempDisponibile = CreateTempTableSP<RigaDisponibileTemporaneoDettaglio>("PresuntoDisponibileListaArticoli", "MAGQtaPresuntoDisponibileListaArticoli", dataParameters);

            // The result table is mapped column by column into RigaDisponibileDettaglio rows, one
            // list item per row the procedure produced.
            return dataDB.ExecuteRead<List<RigaDisponibileDettaglio>>("SELECT * FROM " + tempDisponibile.TableName);
        }

        /// <summary>
        /// Metodo di lettura della disponibilità presunta.
        /// </summary>
        /// <param name="codArt">Codice dell'articolo.</param>
        /// <param name="codDep">Codice del deposito.</param>
        /// <param name="dataCalcolo">Data alla quale calcolare la disponibilità.</param>
        /// <param name="tipoDocumento">Tipologia del documento che deve utilizzare la disponibilità, permette di escludere dal calcolo il documento stesso.</param>
        /// <param name="idDocumento">Id del documento da escludere.</param>
        /// <param name="dataPresuntoDisponibile">Data della disponibilità.</param>
        /// <returns>Presunto Disponibile. 0 se non trovato.</returns>
        public decimal GetPresuntoDisponibile(string codArt, string codDep, DateTime dataCalcolo, TipologiaDocumento tipoDocumento, int idDocumento, DateTime dataPresuntoDisponibile)
        {
            // The builder and DataTable are created up front and filled only after the procedure
            // has run, since the aggregate query needs the temp table's name.
            StringBuilder sqlStatement = new StringBuilder();

            DataDB dataDB = DataDBFactory.DBCreate();

            System.Data.DataTable table = new System.Data.DataTable();

            DataParameters dataParameters = new DataParameters();
            // Same parameter set as GetDisponibileDettagliTemporaneo without @Magazzino, plus
            // @DataPresuntaConsegna; here the document type is cast to int explicitly.
            dataParameters.Add(new DataParameter("@ArticoloDa", DataType.String, codArt));
            dataParameters.Add(new DataParameter("@ArticoloA", DataType.String, codArt));
            dataParameters.Add(new DataParameter("@Descrizione", DataType.String, string.Empty));
            dataParameters.Add(new DataParameter("@TipoArticoloProduzione", DataType.Int, (int)TipoArticoloProduzione.NoProduzione));
            dataParameters.Add(new DataParameter("@Deposito", DataType.String, codDep));
            dataParameters.Add(new DataParameter("@CategoriaMerceologica", DataType.String, string.Empty));
            dataParameters.Add(new DataParameter("@CategoriaStatistica", DataType.String, string.Empty));
            dataParameters.Add(new DataParameter("@Famiglia", DataType.String, string.Empty));
            dataParameters.Add(new DataParameter("@Classe", DataType.String, string.Empty));
            dataParameters.Add(new DataParameter("@Natura", DataType.String, string.Empty));
            dataParameters.Add(new DataParameter("@Marca", DataType.String, string.Empty));
            dataParameters.Add(new DataParameter("@Modello", DataType.String, string.Empty));
            dataParameters.Add(new DataParameter("@CategoriaProvvigioni", DataType.String, string.Empty));
            dataParameters.Add(new DataParameter("@Reparto", DataType.String, string.Empty));
            dataParameters.Add(new DataParameter("@CategoriaValorizzazione", DataType.String, string.Empty));
            dataParameters.Add(new DataParameter("@DataDisponibile", DataType.Date, dataCalcolo));
            // The presumed delivery date is sent alongside the calculation date, so the presunto
            // figure depends on both dates.
            dataParameters.Add(new DataParameter("@DataPresuntaConsegna", DataType.Date, dataPresuntoDisponibile));
            dataParameters.Add(new DataParameter("@ConsideraDateValidita", DataType.Boolean, Pellarex.Common.AlbeTorCommon.GetParametriAziendaMagazzino(AlbeTor).AbilitaGestioneDateValidita));
            dataParameters.Add(new DataParameter("@TipoDocumento", DataType.Int, (int)tipoDocumento));
            dataParameters.Add(new DataParameter("@IdDocumento", DataType.Int, idDocumento));
            dataParameters.Add(new DataParameter("@InternalCall", DataType.Int, 0));

            // Output of MAGQtaPresuntoDisponibile goes to a temp table named after
            // "PresuntoDisponibile", holding one or more detail rows per article and deposit.
            TempTable tempDisponibile = CreateTempTableSP<RigaDisponibileTemporaneoDettaglio>("PresuntoDisponibile", "MAGQtaPresuntoDisponibile", dataParameters);

            // Detail rows are collapsed to one total per article and deposit; for example rows of
            // 10, -3 and 5 for A100 in deposit 01 give a single row with QtaPresuntoDisponibile =
            // 12.
            sqlStatement.AppendFormat("SELECT CodArt, CodDep, QtaPresuntoDisponibile = SUM(QtaPresuntoDisponibile) FROM {0} GROUP BY CodArt, CodDep", tempDisponibile.TableName);

            // The aggregate is read into the plain DataTable rather than a typed list, since only
            // one field of one row is needed.
            dataDB.ExecuteRead(table, sqlStatement.ToString());

            // Only the first grouped row is used; if the procedure returned rows for several
            // deposits or articles, their totals are not added to the result.
            if (table.Rows.Count > 0)
            {
                // The sum is taken from the first row as a decimal through
                // DataTableHelper.GetField.
                return DataTableHelper.GetField<decimal>(table.Rows[0], "QtaPresuntoDisponibile");
            }

            // No rows means the procedure found nothing for this article and deposit, and that
            // case is reported as a quantity of 0 rather than null.
            return 0;
        }

        /// <summary>
        /// Metodo di lettura dei dettagli della disponibilità presunta.
        /// </summary>
        /// <param name="codArt">Codice dell'articolo.</param>
        /// <param name="codDep">Codice del deposito.</param>
        /// <param name="dataCalcolo">Data alla quale calcolare la disponibilità.</param>
        /// <param name="tipoDocumento">Tipologia del documento che deve utilizzare la disponibilità, permette di escludere dal calcolo il documento stesso.</param>
        /// <param name="idDocumento">Id del documento da escludere.</param>
        /// <param name="dataPresuntoDisponibile">Data della disponibilità.</param>
        /// <returns>Return the Disponibile.</returns>
        public List<RigaDisponibileDettaglio> GetPresuntoDisponibileDettagli(string codArt, string codDep, DateTime dataCalcolo, TipologiaDocumento tipoDocumento, int idDocumento, DateTime dataPresuntoDisponibile)
        {
            // The parameters match GetPresuntoDisponibile, so both methods describe the same
            // figure: this one returns the detail rows, and that one returns their sum.
            DataParameters dataParameters = new DataParameters();

            dataParameters.Add(new DataParameter("@ArticoloDa", DataType.String, codArt));
            dataParameters.Add(new DataParameter("@ArticoloA", DataType.String, codArt));
            dataParameters.Add(new DataParameter("@Descrizione", DataType.String, string.Empty));
            dataParameters.Add(new DataParameter("@TipoArticoloProduzione", DataType.Int, (int)TipoArticoloProduzione.NoProduzione));
            dataParameters.Add(new DataParameter("@Deposito", DataType.String, codDep));
            dataParameters.Add(new DataParameter("@CategoriaMerceologica", DataType.String, string.Empty));
            dataParameters.Add(new DataParameter("@CategoriaStatistica", DataType.String, string.Empty));
            dataParameters.Add(new DataParameter("@Famiglia", DataType.String, string.Empty));
            dataParameters.Add(new DataParameter("@Classe", DataType.String, string.Empty));
            dataParameters.Add(new DataParameter("@Natura", DataType.String, string.Empty));
            dataParameters.Add(new DataParameter("@Marca", DataType.String, string.Empty));
            dataParameters.Add(new DataParameter("@Modello", DataType.String, string.Empty));
            dataParameters.Add(new DataParameter("@CategoriaProvvigioni", DataType.String, string.Empty));
            dataParameters.Add(new DataParameter("@Reparto", DataType.String, string.Empty));
            dataParameters.Add(new DataParameter("@CategoriaValorizzazione", DataType.String, string.Empty));
            dataParameters.Add(new DataParameter("@DataDisponibile", DataType.Date, dataCalcolo));
            dataParameters.Add(new DataParameter("@DataPresuntaConsegna", DataType.Date, dataPresuntoDisponibile));
            dataParameters.Add(new DataParameter("@ConsideraDateValidita", DataType.Boolean, Pellarex.Common.AlbeTorCommon.GetParametriAziendaMagazzino(AlbeTor).AbilitaGestioneDateValidita));
            dataParameters.Add(new DataParameter("@TipoDocumento", DataType.Int, (int)tipoDocumento));
            dataParameters.Add(new DataParameter("@IdDocumento", DataType.Int, idDocumento));
            dataParameters.Add(new DataParameter("@InternalCall", DataType.Int, 0));

            // The same procedure and temp table name as GetPresuntoDisponibile are used, but the
            // rows are not grouped.
            TempTable tempDisponibile = CreateTempTableSP<RigaDisponibileTemporaneoDettaglio>("PresuntoDisponibile", "MAGQtaPresuntoDisponibile", dataParameters);

            // A fresh DataDB from the factory reads every row of the temp table into
            // RigaDisponibileDettaglio objects, one item per procedure row.
            return DataDBFactory.DBCreate().ExecuteRead<List<RigaDisponibileDettaglio>>("SELECT * FROM " + tempDisponibile.TableName);
        }

        /// <summary>
        /// Metodo di lettura della disponibilità dettagliata.
        /// </summary>
        /// <param name="articolo">Codice dell'articolo.</param>
        /// <param name="deposito">Codice del deposito.</param>
        /// <param name="dataCalcolo">Data alla quale calcolare la disponibilità.</param>
        /// <param name="tipoDocumento">Tipologia del documento che deve utilizzare la disponibilità, permette di escludere dal calcolo il documento stesso.</param>
        /// <param name="idDocumento">Id del documento da escludere.</param>
        /// <param name="dataPresuntaConsegna">Data presunta di consegna.</param>
        /// <param name="includiDisponibileQtaNonFatturata">Flag di calcolo quantità disponibile non fatturata.</param>
        /// <returns>Return the Disponibile.</returns>
        public List<RigaDisponibileDettaglio> GetIndiciMagazzinoDettagli(string articolo, string deposito, DateTime dataCalcolo, TipologiaDocumento tipoDocumento, int idDocumento, DateTime dataPresuntaConsegna, bool includiDisponibileQtaNonFatturata = false)
        {
            // Forwards with leggiAttributi fixed to false, so no lot or serial attributes are
            // read. A positional call with seven arguments whose last is a bool resolves to this
            // overload, because C# prefers the candidate that needs no default value; that bool is
            // therefore taken as includiDisponibileQtaNonFatturata, and leggiAttributi is
            // reachable only with eight arguments or by name.
            return this.GetIndiciMagazzinoDettagli(articolo, deposito, dataCalcolo, tipoDocumento, idDocumento, dataPresuntaConsegna, false, includiDisponibileQtaNonFatturata);
        }

        /// <summary>
        /// Metodo di lettura della disponibilità dettagliata.
        /// </summary>
        /// <param name="articolo">Codice dell'articolo.</param>
        /// <param name="deposito">Codice del deposito.</param>
        /// <param name="dataCalcolo">Data alla quale calcolare la disponibilità.</param>
        /// <param name="tipoDocumento">Tipologia del documento che deve utilizzare la disponibilità, permette di escludere dal calcolo il documento stesso.</param>
        /// <param name="idDocumento">Id del documento da escludere.</param>
        /// <param name="dataPresuntaConsegna">Data presunta di consegna.</param>
        /// <param name="leggiAttributi">Flag di lettura degli attributi di riga.</param>
        /// <param name="includiDisponibileQtaNonFatturata">Flag di calcolo quantità disponibile non fatturata.</param>
        /// <returns>Return the Disponibile.</returns>
        public List<RigaDisponibileDettaglio> GetIndiciMagazzinoDettagli(string articolo, string deposito, DateTime dataCalcolo, TipologiaDocumento tipoDocumento, int idDocumento, DateTime dataPresuntaConsegna, bool leggiAttributi, bool includiDisponibileQtaNonFatturata = false)
        {
            // Every statement below runs on this one DataDB and shares the single parameter set,
            // including @Utente and @TipoDocumento, which key the rows in _MAGIndiciMagazzino.
            var dataBase = DataDBFactory.DBCreate();

            var dataParameters = new DataParameters();
            var sqlStatement = new StringBuilder();

            // Same filter set as the presunto methods, with the current user and the non-invoiced
            // flag added for the procedure and the SQL below.
            dataParameters.Add(new DataParameter("@ArticoloDa", DataType.String, articolo));
            dataParameters.Add(new DataParameter("@ArticoloA", DataType.String, articolo));
            dataParameters.Add(new DataParameter("@Descrizione", DataType.String, string.Empty));
            dataParameters.Add(new DataParameter("@TipoArticoloProduzione", DataType.Int, (int)TipoArticoloProduzione.NoProduzione));
            dataParameters.Add(new DataParameter("@Deposito", DataType.String, deposito));
            dataParameters.Add(new DataParameter("@CategoriaMerceologica", DataType.String, string.Empty));
            dataParameters.Add(new DataParameter("@CategoriaStatistica", DataType.String, string.Empty));
            dataParameters.Add(new DataParameter("@Famiglia", DataType.String, string.Empty));
            dataParameters.Add(new DataParameter("@Classe", DataType.String, string.Empty));
            dataParameters.Add(new DataParameter("@Natura", DataType.String, string.Empty));
            dataParameters.Add(new DataParameter("@Marca", DataType.String, string.Empty));
            dataParameters.Add(new DataParameter("@Modello", DataType.String, string.Empty));
            dataParameters.Add(new DataParameter("@CategoriaProvvigioni", DataType.String, string.Empty));
            dataParameters.Add(new DataParameter("@Reparto", DataType.String, string.Empty));
            dataParameters.Add(new DataParameter("@CategoriaValorizzazione", DataType.String, string.Empty));
            dataParameters.Add(new DataParameter("@DataDisponibile", DataType.Date, dataCalcolo));
            dataParameters.Add(new DataParameter("@DataPresuntaConsegna", DataType.Date, dataPresuntaConsegna));
            dataParameters.Add(new DataParameter("@ConsideraDateValidita", DataType.Boolean, Pellarex.Common.AlbeTorCommon.GetParametriAziendaMagazzino(AlbeTor).AbilitaGestioneDateValidita));
            dataParameters.Add(new DataParameter("@TipoDocumento", DataType.Int, tipoDocumento));
            dataParameters.Add(new DataParameter("@IdDocumento", DataType.Int, idDocumento));
            // The user name is the key, together with the document type, that separates this
            // call's rows in the shared table from other users' rows.
            dataParameters.Add(new DataParameter("@Utente", DataType.String, UserContext.Current.User));
            // The flag goes to the procedure and also decides below whether
            // QtaDisponibileNonFatturata is selected, so both uses stay in step.
            dataParameters.Add(new DataParameter("@IncludiDisponibileQtaNonFatturata", DataType.Boolean, includiDisponibileQtaNonFatturata));
            dataParameters.Add(new DataParameter("@InternalCall", DataType.Boolean, false));

            sqlStatement.Clear();
            // Rows already there for this user and document type, for example left by a call that
            // stopped before its final delete, are removed so they do not mix with the new
            // results.
            sqlStatement.Append("DELETE _MAGIndiciMagazzino ");
            sqlStatement.AppendFormat("WHERE Utente = @Utente AND TipoDoc = @TipoDocumento ");
            // ExecuteCommand receives the full parameter set even though the DELETE uses only
            // @Utente and @TipoDocumento.
            dataBase.ExecuteCommand(sqlStatement.ToString(), dataParameters);
            // The procedure writes its results into _MAGIndiciMagazzino for this user and document
            // type; the SELECT below reads them from that table.
            dataBase.ExecuteStoredProc<List<RigaDisponibileDettaglio>>("MAGIndiciMagazzino", dataParameters);

            sqlStatement.Clear();
            // CodArt and CodDep are unqualified and exist only in _MAGIndiciMagazzino; IdLotto and
            // IdMatricola are qualified because the optional attribute joins also have columns
            // with those names.
            sqlStatement.Append("SELECT CodArt, CodDep, ");

            sqlStatement.Append("_MAGIndiciMagazzino.IdLotto, _MAGIndiciMagazzino.IdMatricola, IdCoordinataX, IdCoordinataY, IdCoordinataZ, IdCoordinataW, ");
            sqlStatement.Append("IdVariante1, IdVariante2, IdVariante3, IdVariante4, IdVariante5, ");
            sqlStatement.Append("Attributo, CodCommessa, CodSottoCommessa, ");
            sqlStatement.Append("QtaDisponibile, QtaGiacenza, ");
            sqlStatement.Append("QtaPresuntoDisponibile, QtaVendibile ");

            // The leading comma attaches this column to the list above, which ends without one.
            if (includiDisponibileQtaNonFatturata)
            {
                sqlStatement.Append(", QtaDisponibileNonFatturata ");
            }

            // The attribute block is added only on request, and it must stay in step with the
            // joins after FROM, because the ATTL and ATTM aliases exist only when those joins are
            // present.
            if (leggiAttributi)
            {
                // A separate comma links the first CASE to the column list, which ends without a
                // trailing comma in both the plain and the non-invoiced form.
                sqlStatement.Append(",");
                // Each attribute comes from the lot when IdLotto is positive, otherwise from the
                // serial when IdMatricola is positive, and is NULL when neither id is positive; a
                // row with both ids set takes the lot's value.
                sqlStatement.Append("CASE WHEN _MAGIndiciMagazzino.IdLotto > 0 THEN ATTL.AttText1 WHEN _MAGIndiciMagazzino.IdMatricola > 0 THEN ATTM.AttText1 END As AttText1, ");
                sqlStatement.Append("CASE WHEN _MAGIndiciMagazzino.IdLotto > 0 THEN ATTL.AttText2 WHEN _MAGIndiciMagazzino.IdMatricola > 0 THEN ATTM.AttText2 END As AttText2, ");
                sqlStatement.Append("CASE WHEN _MAGIndiciMagazzino.IdLotto > 0 THEN ATTL.AttText3 WHEN _MAGIndiciMagazzino.IdMatricola > 0 THEN ATTM.AttText3 END As AttText3, ");
                sqlStatement.Append("CASE WHEN _MAGIndiciMagazzino.IdLotto > 0 THEN ATTL.AttText4 WHEN _MAGIndiciMagazzino.IdMatricola > 0 THEN ATTM.AttText4 END As AttText4, ");
                sqlStatement.Append("CASE WHEN _MAGIndiciMagazzino.IdLotto > 0 THEN ATTL.AttText5 WHEN _MAGIndiciMagazzino.IdMatricola > 0 THEN ATTM.AttText5 END As AttText5, ");
                sqlStatement.Append("CASE WHEN _MAGIndiciMagazzino.IdLotto > 0 THEN ATTL.AttText6 WHEN _MAGIndiciMagazzino.IdMatricola > 0 THEN ATTM.AttText6 END As AttText6, ");
                sqlStatement.Append("CASE WHEN _MAGIndiciMagazzino.IdLotto > 0 THEN ATTL.AttText7 WHEN _MAGIndiciMagazzino.IdMatricola > 0 THEN ATTM.AttText7 END As AttText7, ");
                sqlStatement.Append("CASE WHEN _MAGIndiciMagazzino.IdLotto > 0 THEN ATTL.AttText8 WHEN _MAGIndiciMagazzino.IdMatricola > 0 THEN ATTM.AttText8 END As AttText8, ");
                sqlStatement.Append("CASE WHEN _MAGIndiciMagazzino.IdLotto > 0 THEN ATTL.AttText9 WHEN _MAGIndiciMagazzino.IdMatricola > 0 THEN ATTM.AttText9 END As AttText9, ");
                sqlStatement.Append("CASE WHEN _MAGIndiciMagazzino.IdLotto > 0 THEN ATTL.AttText10 WHEN _MAGIndiciMagazzino.IdMatricola > 0 THEN ATTM.AttText10 END As AttText10, ");
                sqlStatement.Append("CASE WHEN _MAGIndiciMagazzino.IdLotto > 0 THEN ATTL.AttNum1 WHEN _MAGIndiciMagazzino.IdMatricola > 0 THEN ATTM.AttNum1 END As AttNum1, ");
                sqlStatement.Append("CASE WHEN _MAGIndiciMagazzino.IdLotto > 0 THEN ATTL.AttNum2 WHEN _MAGIndiciMagazzino.IdMatricola > 0 THEN ATTM.AttNum2 END As AttNum2, ");
                sqlStatement.Append("CASE WHEN _MAGIndiciMagazzino.IdLotto > 0 THEN ATTL.AttNum3 WHEN _MAGIndiciMagazzino.IdMatricola > 0 THEN ATTM.AttNum3 END As AttNum3, ");
                sqlStatement.Append("CASE WHEN _MAGIndiciMagazzino.IdLotto > 0 THEN ATTL.AttNum4 WHEN _MAGIndiciMagazzino.IdMatricola > 0 THEN ATTM.AttNum4 END As AttNum4, ");
                sqlStatement.Append("CASE WHEN _MAGIndiciMagazzino.IdLotto > 0 THEN ATTL.AttNum5 WHEN _MAGIndiciMagazzino.IdMatricola > 0 THEN ATTM.AttNum5 END As AttNum5, ");
                sqlStatement.Append("CASE WHEN _MAGIndiciMagazzino.IdLotto > 0 THEN ATTL.AttDate1 WHEN _MAGIndiciMagazzino.IdMatricola > 0 THEN ATTM.AttDate1 END As AttDate1, ");
                sqlStatement.Append("CASE WHEN _MAGIndiciMagazzino.IdLotto > 0 THEN ATTL.AttDate2 WHEN _MAGIndiciMagazzino.IdMatricola > 0 THEN ATTM.AttDate2 END As AttDate2, ");
                sqlStatement.Append("CASE WHEN _MAGIndiciMagazzino.IdLotto > 0 THEN ATTL.AttDate3 WHEN _MAGIndiciMagazzino.IdMatricola > 0 THEN ATTM.AttDate3 END As AttDate3, ");
                sqlStatement.Append("CASE WHEN _MAGIndiciMagazzino.IdLotto > 0 THEN ATTL.AttDate4 WHEN _MAGIndiciMagazzino.IdMatricola > 0 THEN ATTM.AttDate4 END As AttDate4, ");
                sqlStatement.Append("CASE WHEN _MAGIndiciMagazzino.IdLotto > 0 THEN ATTL.AttDate5 WHEN _MAGIndiciMagazzino.IdMatricola > 0 THEN ATTM.AttDate5 END As AttDate5, ");
                sqlStatement.Append("CASE WHEN _MAGIndiciMagazzino.IdLotto > 0 THEN ATTL.AttBool1 WHEN _MAGIndiciMagazzino.IdMatricola > 0 THEN ATTM.AttBool1 END As AttBool1, ");
                sqlStatement.Append("CASE WHEN _MAGIndiciMagazzino.IdLotto > 0 THEN ATTL.AttBool2 WHEN _MAGIndiciMagazzino.IdMatricola > 0 THEN ATTM.AttBool2 END As AttBool2, ");
                sqlStatement.Append("CASE WHEN _MAGIndiciMagazzino.IdLotto > 0 THEN ATTL.AttBool3 WHEN _MAGIndiciMagazzino.IdMatricola > 0 THEN ATTM.AttBool3 END As AttBool3, ");
                sqlStatement.Append("CASE WHEN _MAGIndiciMagazzino.IdLotto > 0 THEN ATTL.AttBool4 WHEN _MAGIndiciMagazzino.IdMatricola > 0 THEN ATTM.AttBool4 END As AttBool4, ");
                sqlStatement.Append("CASE WHEN _MAGIndiciMagazzino.IdLotto > 0 THEN ATTL.AttBool5 WHEN _MAGIndiciMagazzino.IdMatricola > 0 THEN ATTM.AttBool5 END As AttBool5, ");
                sqlStatement.Append("CASE WHEN _MAGIndiciMagazzino.IdLotto > 0 THEN ATTL.AttBool6 WHEN _MAGIndiciMagazzino.IdMatricola > 0 THEN ATTM.AttBool6 END As AttBool6, ");
                sqlStatement.Append("CASE WHEN _MAGIndiciMagazzino.IdLotto > 0 THEN ATTL.AttBool7 WHEN _MAGIndiciMagazzino.IdMatricola > 0 THEN ATTM.AttBool7 END As AttBool7, ");
                sqlStatement.Append("CASE WHEN _MAGIndiciMagazzino.IdLotto > 0 THEN ATTL.AttBool8 WHEN _MAGIndiciMagazzino.IdMatricola > 0 THEN ATTM.AttBool8 END As AttBool8, ");
                sqlStatement.Append("CASE WHEN _MAGIndiciMagazzino.IdLotto > 0 THEN ATTL.AttBool9 WHEN _MAGIndiciMagazzino.IdMatricola > 0 THEN ATTM.AttBool9 END As AttBool9, ");
                // The last CASE has no trailing comma, so FROM follows the column list directly.
                sqlStatement.Append("CASE WHEN _MAGIndiciMagazzino.IdLotto > 0 THEN ATTL.AttBool10 WHEN _MAGIndiciMagazzino.IdMatricola > 0 THEN ATTM.AttBool10 END As AttBool10 ");
            }

            sqlStatement.Append("FROM _MAGIndiciMagazzino ");

            if (leggiAttributi)
            {
                // Both joins are LEFT OUTER, so a row with no lot or serial attribute record is
                // still returned, with NULL attributes.
                sqlStatement.Append("LEFT OUTER JOIN MAGAttributiLotto ATTL ON ATTL.IdLotto = _MAGIndiciMagazzino.IdLotto ");
                sqlStatement.Append("LEFT OUTER JOIN MAGAttributiMatricola ATTM ON ATTM.IdMatricola = _MAGIndiciMagazzino.IdMatricola ");
            }

            // The read is limited to this user and document type, the same key used to clear and
            // fill the table.
            sqlStatement.AppendFormat("WHERE Utente = @Utente AND TipoDoc = @TipoDocumento AND ");
            // Rows are kept only if at least one detail key is set; for example a row with every
            // id 0 and empty Attributo, CodCommessa and CodSottoCommessa is a bare article/deposit
            // row and is left out.
            sqlStatement.Append("(_MAGIndiciMagazzino.IdLotto <> 0 OR _MAGIndiciMagazzino.IdMatricola <> 0 OR IdCoordinataX <> 0 OR IdCoordinataY <> 0 OR IdCoordinataZ <> 0 OR IdCoordinataW <> 0 OR ");
            // ISNULL treats a NULL text key as empty, so NULL and '' are both read as unset.
            sqlStatement.Append("IdVariante1 <> 0 OR IdVariante2 <> 0 OR IdVariante3 <> 0 OR IdVariante4 <> 0 OR IdVariante5 <> 0 OR ISNULL(Attributo,'') <> '' OR ISNULL(CodCommessa,'') <> '' OR ISNULL(CodSottoCommessa,'') <> '') ");

            // The rows are read into the result list before the cleanup below, which removes them
            // from the table.
            var resultTable = dataBase.ExecuteRead<List<RigaDisponibileDettaglio>>(sqlStatement.ToString(), dataParameters);

            sqlStatement.Clear();
            // The slice is deleted again after reading, so a completed call leaves no rows for
            // this user and document type; the sequence assumes no other call with the same user
            // and type works on the table in between.
            sqlStatement.Append("DELETE _MAGIndiciMagazzino ");
            sqlStatement.AppendFormat("WHERE Utente = @Utente AND TipoDoc = @TipoDocumento ");
            dataBase.ExecuteCommand(sqlStatement.ToString(), dataParameters);

            // The list may be empty when the procedure produced only rows without detail keys.
            return resultTable;
        }

        /// <summary>
        /// Fills _MAGIndiciMagazzino with the detailed stock indices of an article for the current
        /// user and document type, as GetIndiciMagazzinoDettagli does, but leaves the rows there
        /// for the caller's own queries (DettagliMovimentazioneDataLayer reads and deletes them).
        /// </summary>
        /// <param name="articolo">Codice dell'articolo.</param>
        /// <param name="deposito">Codice del deposito.</param>
        /// <param name="dataCalcolo">Data alla quale calcolare la disponibilità.</param>
        /// <param name="tipoDocumento">Tipologia del documento che deve utilizzare la disponibilità.</param>
        /// <param name="idDocumento">Id del documento da escludere.</param>
        /// <param name="dataPresuntaConsegna">Data presunta di consegna.</param>
        /// <param name="calcolaPresunto">Flag di calcolo del presunto disponibile.</param>
        /// <param name="calcolaVendibile">Flag di calcolo del vendibile.</param>
        /// <param name="visualizzaArticoliAZero">Flag che tiene anche le righe a zero.</param>
        /// <param name="includiDisponibileQtaNonFatturata">Flag di calcolo quantità disponibile non fatturata.</param>
        public void GetIndiciMagazzinoDettagliTemporaneo(string articolo, string deposito, DateTime dataCalcolo, TipologiaDocumento tipoDocumento, int idDocumento, DateTime dataPresuntaConsegna,
            bool calcolaPresunto, bool calcolaVendibile, bool visualizzaArticoliAZero, bool includiDisponibileQtaNonFatturata)
        {
            // Works like GetIndiciMagazzinoDettagli up to the procedure call, with extra flags for
            // presunto, vendibile and zero rows, and then leaves the results in the table.
            var dataBase = DataDBFactory.DBCreate();

            var dataParameters = new DataParameters();
            var sqlStatement = new StringBuilder();

            dataParameters.Add(new DataParameter("@ArticoloDa", DataType.String, articolo));
            dataParameters.Add(new DataParameter("@ArticoloA", DataType.String, articolo));
            dataParameters.Add(new DataParameter("@Descrizione", DataType.String, string.Empty));
            dataParameters.Add(new DataParameter("@TipoArticoloProduzione", DataType.Int, (int)TipoArticoloProduzione.NoProduzione));
            dataParameters.Add(new DataParameter("@Deposito", DataType.String, deposito));
            dataParameters.Add(new DataParameter("@CategoriaMerceologica", DataType.String, string.Empty));
            dataParameters.Add(new DataParameter("@CategoriaStatistica", DataType.String, string.Empty));
            dataParameters.Add(new DataParameter("@Famiglia", DataType.String, string.Empty));
            dataParameters.Add(new DataParameter("@Classe", DataType.String, string.Empty));
            dataParameters.Add(new DataParameter("@Natura", DataType.String, string.Empty));
            dataParameters.Add(new DataParameter("@Marca", DataType.String, string.Empty));
            dataParameters.Add(new DataParameter("@Modello", DataType.String, string.Empty));
            dataParameters.Add(new DataParameter("@CategoriaProvvigioni", DataType.String, string.Empty));
            dataParameters.Add(new DataParameter("@Reparto", DataType.String, string.Empty));
            dataParameters.Add(new DataParameter("@CategoriaValorizzazione", DataType.String, string.Empty));
            dataParameters.Add(new DataParameter("@DataDisponibile", DataType.Date, dataCalcolo));
            // The presunto and vendibile calculations are switched by the caller here, while the
            // other overloads send no such flags.
            dataParameters.Add(new DataParameter("@CalcolaPresunto", DataType.Boolean, calcolaPresunto));
            dataParameters.Add(new DataParameter("@CalcolaVendibile", DataType.Boolean, calcolaVendibile));
            dataParameters.Add(new DataParameter("@DataPresuntaConsegna", DataType.Date, dataPresuntaConsegna));
            dataParameters.Add(new DataParameter("@ConsideraDateValidita", DataType.Boolean, Pellarex.Common.AlbeTorCommon.GetParametriAziendaMagazzino(AlbeTor).AbilitaGestioneDateValidita));
            dataParameters.Add(new DataParameter("@TipoDocumento", DataType.Int, tipoDocumento));
            dataParameters.Add(new DataParameter("@IdDocumento", DataType.Int, idDocumento));
            // Asks the procedure to keep rows with zero quantities; whether such rows appear
            // depends on this flag.
            dataParameters.Add(new DataParameter("@VisualizzaArticoliAZero", DataType.Boolean, visualizzaArticoliAZero));
            // The rows written by the procedure carry this user name, so the caller must query and
            // delete them using the same user and document type.
            dataParameters.Add(new DataParameter("@Utente", DataType.String, UserContext.Current.User));
            dataParameters.Add(new DataParameter("@IncludiDisponibileQtaNonFatturata", DataType.Boolean, includiDisponibileQtaNonFatturata));
            dataParameters.Add(new DataParameter("@InternalCall", DataType.Boolean, false));

            // Rows left for this user and document type are cleared before the procedure refills
            // the shared table, as in GetIndiciMagazzinoDettagli.
            sqlStatement.Append("DELETE _MAGIndiciMagazzino ");
            sqlStatement.Append("WHERE Utente = @Utente AND TipoDoc = @TipoDocumento ");
            dataBase.ExecuteCommand(sqlStatement.ToString(), dataParameters);

            // No read or cleanup follows, so the filled slice stays in _MAGIndiciMagazzino until
            // the caller deletes it or the next call for the same user and document type clears
            // it.
            dataBase.ExecuteStoredProc("MAGIndiciMagazzino", dataParameters);
        }
    }
}
