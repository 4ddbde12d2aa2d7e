/*
 * Builds the SQL and parameters that select order headers and lines for conversion into supplier
 * orders, and checks that the selected documents share one currency. Each query method takes three
 * builders from the base ComponiSQLTeste or ComponiSQLRighe and appends filters read from Entity
 * to the third. It then joins all three with spaces into a query named Teste, SoloRighe or Righe.
 * CheckTeste finds the selected documents through the IsSelected flag of the caller's temp table.
 * Each optional filter adds its parameter only when it also appends the matching condition, so the
 * SQL text and the parameter list stay in step.
 */
using System.Data;
using System.Text;
using Pellarex.Enum;
using Pellarex.EstroAF;
using System.Collections.Generic;

namespace Pellarex.Importatore
{
    /// <summary>
    /// Importatore specializzato per trasformare gli ORD Cliente In ORD Fornitore.
    /// </summary>
    public class ImportatoreORDClienteInORDFornitore : ImportatoreDataLayerBase
    {
        #region Metodi Costruttori

        /// <summary>
        /// Costruttore della classe
        /// </summary>
        protected ImportatoreORDClienteInORDFornitore(string ItemName)
            : base(ItemName)
        {
        }

        #endregion

        #region Metodi override
        /// <summary>
        /// Controlli di congruenza per impedire l'elaborazione di documenti di natura differente.
        /// </summary>
        /// <param name="righeSlave"></param>
        /// <param name="result"></param>
        /// <param name="dt"></param>
        protected override void CheckTeste(TempTable righeSlave, MessageList result, DataTable dt)
        {
            // Reads the distinct CodDivisa values of the header rows marked IsSelected in
            // righeSlave into the caller's dt. It adds a Divisa incongruente message to result for
            // each mismatch found.
            StringBuilder sql = new StringBuilder();
            DataDB db = DataDBFactory.DBCreate();


            // The temp table's name goes straight into the join text, so the query reads whatever
            // physical table righeSlave currently holds.
            string tablename = righeSlave.TableName;

            // {0} is a placeholder for the header table, filled in by Replace below. GROUP BY
            // makes each currency appear once in dt.
            sql.Append("SELECT {0}.CodDivisa ");
            sql.Append("FROM {0} ");
            sql.Append("INNER JOIN " + tablename + " As TempTable ON {0}.IdDoc = TempTable.IdDoc ");
            sql.Append("WHERE TempTable.IsSelected <> 0 ");
            sql.Append("GROUP BY {0}.CodDivisa ");

            // ATTDocTeste is used only when the source family is OrdineCliente; every other family
            // reads PASDocTeste.
            sql.Replace("{0}", Entity.TipoFamigliaSource == TipoFamigliaDocumento.OrdineCliente ? "ATTDocTeste" : "PASDocTeste");

            // Eseguiamo la query che trova le divise 
            db.ExecuteRead(dt, sql.ToString());
            // Se abbiamo dei record 
            if (dt.Rows.Count >= 1) {
                // Si itera la data Table selezionata per cercare le divise
                // diverse dall'Importatore.Divisa
                string srcDivisa = Entity.Divisa;
                // Each row is compared first with Entity.Divisa, then with the previous row's
                // code. Example: Entity.Divisa EUR and rows EUR, USD give no message on EUR and
                // one on USD. With a blank Entity.Divisa the first row is never compared. Grouped
                // rows are distinct, so any later row after a non-blank code still raises a
                // message.
                for (int i = 0; i < dt.Rows.Count; i++) {
                    if ((!string.IsNullOrWhiteSpace(srcDivisa)) && srcDivisa != DataTableHelper.GetField<string>(dt.Rows[i], "CodDivisa")) {
                        result.Add(new MessageItem("Divisa incongruente", -1));
                    }
                    srcDivisa = DataTableHelper.GetField<string>(dt.Rows[i], "CodDivisa");
                }

            }
        }
        /// <summary>
        /// Imposta la query per recuperare la temptable delle testate con le regole specifiche di questo tipo di importatore (ordini fornitore)
        /// </summary>
        /// <param name="tempTableRigheDocumento"></param>
        /// <returns></returns>
        public override ImportatoreTempTableParameter GetTmpTableTeste(TempTable tempTableRigheDocumento)
        {
            List<StringBuilder> resultSqlQuery;
            DataParameters parametriValoriWhere = new DataParameters();

            // The third builder is the condition part. Every condition appended below starts with
            // AND, so it extends whatever condition that builder already holds.
            resultSqlQuery = ComponiSQLTeste(tempTableRigheDocumento, ref parametriValoriWhere);
            StringBuilder rsqlWhere = resultSqlQuery[2];

            // Stato Chiusura
            parametriValoriWhere.Add(new DataParameter("@StatoChiusura", DataType.Int, StatoChiusuraDocumento.Chiuso));
            // Closed documents are excluded, and only headers flagged both Emesso and Registrato
            // are kept.
            rsqlWhere.Append("AND StatoChiusura <> @StatoChiusura ");
            rsqlWhere.Append("AND Emesso = 1 AND Registrato = 1 ");

            // Priorità
            parametriValoriWhere.Add(new DataParameter("@Priorita", DataType.Int, Entity.Priorita));
            // ISNULL treats a missing priority as 0. With Entity.Priorita 0, headers without a
            // priority pass; with Priorita 2 they are dropped.
            rsqlWhere.Append("AND ISNULL(T.Priorita,0) >= @Priorita ");

            // Stato Ordine
            if (Entity.StatoOrdine != 0) {
                // A StatoOrdine of 0 disables this filter, so no parameter is added.
                parametriValoriWhere.Add(new DataParameter("@StatoOrdine", DataType.Int, Entity.StatoOrdine));
                rsqlWhere.Append("AND T.StatoOrdine = @StatoOrdine ");
            }

            // Numerazione / Classe Documento / etc.
            if (!string.IsNullOrWhiteSpace(Entity.Numerazione)) {
                // A blank or whitespace Numerazione means no class filter; otherwise it must equal
                // T.CodClasse.
                parametriValoriWhere.Add(new DataParameter("@CodClasseOrdine", DataType.String, Entity.Numerazione));
                rsqlWhere.Append("AND T.CodClasse = @CodClasseOrdine ");
            }

            // Fornitore Preferenziale
            if (Entity.TipoFornitore != TipoFornitore.Nessuno) {
                // Preferenziale matches the article's IdFornitore. Any other kind except Nessuno
                // matches IdUltFornitore, using the same @FornitorePreferenziale value.
                parametriValoriWhere.Add(new DataParameter("@FornitorePreferenziale", DataType.Int, Entity.FornitorePreferenziale));
                if (Entity.TipoFornitore == TipoFornitore.Preferenziale)
                    rsqlWhere.Append("AND MagAnagraficaArticoli.IdFornitore = @FornitorePreferenziale ");
                else
                    rsqlWhere.Append("AND MagAnagraficaArticoli.IdUltFornitore = @FornitorePreferenziale ");
            }

            // Situazione Pagamento
            parametriValoriWhere.Add(new DataParameter("@SituazionePagamento", DataType.Int, TipoSituazionePagamentoOrdini.PagatoAnticipato));
            // Orders whose payment situation is PagatoAnticipato are always left out.
            rsqlWhere.Append("AND T.SituazionePagOrdine <> @SituazionePagamento ");

            if (Entity.ChiusuraAValore) {
                // With ChiusuraAValore only TipoRiga 2 and 3 remain.
                rsqlWhere.Append("AND R.TipoRiga IN (2,3) ");
            }
            rsqlWhere.Append("AND R.TipoRiga <> 8 ");

            // Ordinamento
            rsqlWhere.Append("ORDER BY Priorita DESC, ");
            // Highest priority first, then the most recent DataEvasione and DataDocumento, with
            // NumeroDocumento breaking ties.
            rsqlWhere.Append("DataEvasione DESC, DataDocumento DESC, ");
            rsqlWhere.Append("T.NumeroDocumento DESC ");

            ImportatoreTempTableParameter result = new ImportatoreTempTableParameter();
            // The parts are joined with single spaces, and the ORDER BY appended last keeps the
            // condition builder at the end of the text.
            result.SqlQuery = resultSqlQuery[0].ToString() + " " + resultSqlQuery[1].ToString() + " " + rsqlWhere.ToString();
            result.ParametriWhere = parametriValoriWhere;
            result.TempTableName = "Teste";
            return result;
        }

        /// <summary>
        /// Imposta la query per recuperare la temptable delle righe documenti in base agli eventuali filtri attivi
        /// </summary>
        /// <param name="tempTableRigheDocumento"></param>
        /// <param name="paramSoloRighe"></param>
        /// <returns></returns>
        public override TempTable GetTmpTableRighe(TempTable tempTableRigheDocumento, ref ImportatoreTempTableParameter paramSoloRighe)
        {
            List<StringBuilder> resultSqlQuery;
            DataParameters parametriValoriWhere = new DataParameters();

            // Lines query with filters on header (T) and line (R) columns. The result goes into
            // paramSoloRighe rather than the return value.
            resultSqlQuery = ComponiSQLRighe(tempTableRigheDocumento, ref parametriValoriWhere);
            StringBuilder rsqlWhere = resultSqlQuery[2];

            // Here the Emesso and Registrato flags are qualified with the header alias T.
            rsqlWhere.Append("AND T.Emesso = 1 AND T.Registrato = 1 ");

            // Stato Ordine
            if (Entity.StatoOrdine != 0) {
                parametriValoriWhere.Add(new DataParameter("@StatoOrdine", DataType.Int, Entity.StatoOrdine));
                rsqlWhere.Append("AND T.StatoOrdine = @StatoOrdine ");
            }

            // Stato Chiusura
            parametriValoriWhere.Add(new DataParameter("@StatoChiusura", DataType.Int, StatoChiusuraDocumento.Chiuso));
            rsqlWhere.Append("AND StatoChiusura <> @StatoChiusura ");

            // Data Evasione Documento in Testata
            if (!DBHelper.IsNullDate(Entity.DataPresuntaConsegna)) {
                // Lines are kept when their date is missing or not after DataPresuntaConsegna; the
                // date is DataPresConsegna, or DataPresConsegnaRichiesta when that is null.
                // Example: DataPresConsegna null, request on the 10th, filter on the 15th keeps
                // the line; a request on the 20th drops it.
                parametriValoriWhere.Add(new DataParameter("@DataEvasione", DataType.Date, Entity.DataPresuntaConsegna));
                rsqlWhere.Append("AND (ISNULL(R.DataPresConsegna,R.DataPresConsegnaRichiesta) Is Null ");
                rsqlWhere.Append("OR ISNULL(R.DataPresConsegna,R.DataPresConsegnaRichiesta) <= @DataEvasione) ");
            }

            // Priorità
            parametriValoriWhere.Add(new DataParameter("@Priorita", DataType.Int, Entity.Priorita));
            rsqlWhere.Append("AND ISNULL(T.Priorita,0) >= @Priorita ");

            // Fornitore Preferenziale
            if (Entity.TipoFornitore != TipoFornitore.Nessuno) {
                parametriValoriWhere.Add(new DataParameter("@FornitorePreferenziale", DataType.Int, Entity.FornitorePreferenziale));
                if (Entity.TipoFornitore == TipoFornitore.Preferenziale)
                    rsqlWhere.Append("AND MagAnagraficaArticoli.IdFornitore = @FornitorePreferenziale ");
                else
                    rsqlWhere.Append("AND MagAnagraficaArticoli.IdUltFornitore = @FornitorePreferenziale ");
            }

            // Situazione Pagamento
            parametriValoriWhere.Add(new DataParameter("@SituazionePagamento", DataType.Int, TipoSituazionePagamentoOrdini.PagatoAnticipato));
            rsqlWhere.Append("AND T.SituazionePagOrdine <> @SituazionePagamento ");

            if (Entity.ChiusuraAValore) {
                rsqlWhere.Append("AND R.TipoRiga IN (2,3) ");
            }
            rsqlWhere.Append("AND R.TipoRiga <> 8 ");

            // Ordinamento
            rsqlWhere.Append("ORDER BY Priorita DESC, ");
            // Priority first, then the earliest DataPresConsegna, then the newest document, then
            // ascending line number.
            rsqlWhere.Append("DataPresConsegna ASC, DataDocumento DESC, ");
            rsqlWhere.Append("T.NumeroDocumento DESC, ");
            rsqlWhere.Append("R.NrRiga ASC ");

            // paramSoloRighe is filled on every call, whether or not a table is built.
            paramSoloRighe.SqlQuery = resultSqlQuery[0].ToString() + " " + resultSqlQuery[1].ToString() + " " + rsqlWhere.ToString();
            paramSoloRighe.ParametriWhere = parametriValoriWhere;
            paramSoloRighe.TempTableName = "SoloRighe";

            TempTable tempRigheAppoggio = null;
            // The temp table is built only when mSoloStruttura is set. Otherwise the method
            // returns null, and the caller has only the query held in paramSoloRighe.
            if (mSoloStruttura) {
                tempRigheAppoggio = CreateTempTable<TestaRigaImportatoreORDClienteInORDFornitore>(
                    "SoloRighe",
                    resultSqlQuery[0].ToString() + " " + resultSqlQuery[1].ToString() + " " + rsqlWhere.ToString(),
                    parametriValoriWhere);
            }

            return tempRigheAppoggio;
        }

        /// <summary>
        /// Imposta i campi per il filtro nel dettaglio ordine
        /// </summary>
        protected override TempTable1N CreaTestaRigheImportatore(
            string sqlQueryTesta, DataParameters parametriWhereTesta,
            string sqlQueryRighe, DataParameters parametriWhereRighe,
            PropertyRelation propertyRelation) {
            // Pairs the header and line queries into one 1-N temp table named TempTableTesteRighe.
            // It is typed with this importer's header and line classes and linked by
            // propertyRelation.
            return CreateTempTable1N<TestaImportatoreORDClienteInORDFornitore, RigaImportatoreORDClienteInORDFornitore>(
                "TempTableTesteRighe",
                sqlQueryTesta, parametriWhereTesta,
                sqlQueryRighe, parametriWhereRighe,
                propertyRelation);
        }

        /// <summary>
        /// Imposta la query per recuperare la temptable delle righe documenti in base agli eventuali filtri attivi
        /// </summary>
        /// <param name="tempTableRigheDocumento"></param>
        /// <param name="tempTableTeste"></param>
        /// <returns></returns>
        public override ImportatoreTempTableParameter GetTmpTableRighe(TempTable tempTableTeste, TempTable tempTableRigheDocumento) {
            List<StringBuilder> resultSqlQuery;
            DataParameters parametriValoriWhere = new DataParameters();

            // This overload also takes the header temp table. It adds only the date, supplier and
            // line-type filters, with no status, priority or payment conditions.
            resultSqlQuery = ComponiSQLRighe(tempTableTeste, tempTableRigheDocumento, ref parametriValoriWhere);
            StringBuilder rsqlWhere = resultSqlQuery[2];

            // Data Evasione Documento in Testata
            if (!DBHelper.IsNullDate(Entity.DataPresuntaConsegna)) {
                parametriValoriWhere.Add(new DataParameter("@DataEvasione", DataType.Date, Entity.DataPresuntaConsegna));
                rsqlWhere.Append("AND (ISNULL(R.DataPresConsegna,R.DataPresConsegnaRichiesta) Is Null ");
                rsqlWhere.Append("OR ISNULL(R.DataPresConsegna,R.DataPresConsegnaRichiesta) <= @DataEvasione) ");
            }

            // Fornitore Preferenziale
            if (Entity.TipoFornitore != TipoFornitore.Nessuno) {
                parametriValoriWhere.Add(new DataParameter("@FornitorePreferenziale", DataType.Int, Entity.FornitorePreferenziale));
                if (Entity.TipoFornitore == TipoFornitore.Preferenziale)
                    rsqlWhere.Append("AND MagAnagraficaArticoli.IdFornitore = @FornitorePreferenziale ");
                else
                    rsqlWhere.Append("AND MagAnagraficaArticoli.IdUltFornitore = @FornitorePreferenziale ");
            }

            if (Entity.ChiusuraAValore) {
                rsqlWhere.Append("AND R.TipoRiga IN (2,3) ");
            }
            rsqlWhere.Append("AND R.TipoRiga <> 8 ");

            // Lines come back in NrRiga order only.
            rsqlWhere.Append("ORDER BY R.NrRiga ASC ");

            ImportatoreTempTableParameter result = new ImportatoreTempTableParameter();
            result.SqlQuery = resultSqlQuery[0].ToString() + " " + resultSqlQuery[1].ToString() + " " + rsqlWhere.ToString();
            result.ParametriWhere = parametriValoriWhere;
            // Named Righe, distinct from the SoloRighe query built by the other overload.
            result.TempTableName = "Righe";
            return result;
        }
        #endregion
    }
}
