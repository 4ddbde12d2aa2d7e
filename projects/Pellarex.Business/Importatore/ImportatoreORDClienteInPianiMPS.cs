/*
 * Builds the SQL and parameters that select order headers and lines for MPS plans, and checks that
 * the selected documents share one currency. It also reads the evasion detail quantities of a
 * single MPS line. The query methods take three builders from the base ComponiSQLTeste or
 * ComponiSQLRighe, append conditions from Entity to the third, and join them into a query named
 * Teste, SoloRighe or Righe. Every query here keeps only articles with TipoArticoloProduzione
 * ConfigurazioneProduzione and provenance ProduzioneInterna or ProdottoDaTerzista. None of them
 * applies supplier, payment or line-type filters.
 */
using System.Data;
using System.Text;
using Pellarex.EstroAF;
using Pellarex.Enum;
using System.Collections.Generic;
using Pellarex.Importatore;

namespace Pellarex.Importatore
{
    /// <summary>
    /// Importatore specializzato per trasformare gli Ordini o le Bolle in Piani MPS.
    /// </summary>
    public class ImportatoreORDClienteInPianiMPS : ImportatoreDataLayerBase
    {
        #region Metodi Costruttori

        /// <summary>
        /// Costruttore della classe
        /// </summary>
        protected ImportatoreORDClienteInPianiMPS(string ItemName)
            : base(ItemName)
        {
        }

        #endregion
        #region Metodi override

        /// <summary>
        /// Controlli specifici per ogni implementazione di importatore, legata alla fonte.
        /// Ad esempio IMportatoreOCV2MPS e IMportatoreBolleVenditaToMps dovranno implementare il loro check per divisa
        /// nelle rispettive tabelle, ma il resto è uguale.
        /// </summary>
        /// <param name="righeSlave"></param>
        /// <param name="result"></param>
        /// <param name="dt"></param>
        protected override void CheckTeste(TempTable righeSlave, MessageList result, DataTable dt) {
            // Same currency check as the supplier-order importer. Distinct CodDivisa values of the
            // selected headers are compared with Entity.Divisa and then with each other.
            StringBuilder sql = new StringBuilder();
            DataDB db = DataDBFactory.DBCreate();


            string tablename = righeSlave.TableName;

            sql.Append("SELECT {0}.CodDivisa ");
            sql.Append("FROM {0} ");
            // The join matches headers to righeSlave rows by IdDoc and keeps those with IsSelected
            // non-zero. The temp table name goes directly into the text.
            sql.Append("INNER JOIN " + tablename + " As TempTable ON {0}.IdDoc = TempTable.IdDoc ");
            sql.Append("WHERE TempTable.IsSelected <> 0 ");
            sql.Append("GROUP BY {0}.CodDivisa ");

            // OrdineCliente reads ATTDocTeste; any other source family reads PASDocTeste.
            sql.Replace("{0}", Entity.TipoFamigliaSource == TipoFamigliaDocumento.OrdineCliente ? "ATTDocTeste" : "PASDocTeste");


            // Eseguiamo la query che trova le divise 
            db.ExecuteRead(dt, sql.ToString());
            // Se abbiamo dei record 
            if (dt.Rows.Count >= 1) {
                // Si itera la data Table selezionata per cercare le divise
                // diverse dall'Importatore.Divisa
                string srcDivisa = Entity.Divisa;
                // Each row is compared with the code before it, starting from Entity.Divisa.
                // Example: a blank Entity.Divisa with rows EUR, USD skips the first comparison and
                // flags USD. Entity.Divisa CHF with the same rows flags both, giving two messages.
                for (int i = 0; i < dt.Rows.Count; i++) {
                    if ((!string.IsNullOrWhiteSpace(srcDivisa)) && srcDivisa != DataTableHelper.GetField<string>(dt.Rows[i], "CodDivisa")) {
                        result.Add(new MessageItem("Divisa incongruente", -1));
                    }
                    srcDivisa = DataTableHelper.GetField<string>(dt.Rows[i], "CodDivisa");
                }
            }
        }

        /// <summary>
        /// Imposta la query per recuperare la temptable delle testate con le regole specifiche di questo tipo di importatore (piani MPS)
        /// </summary>
        /// <param name="tempTableRigheDocumento"></param>
        /// <returns></returns>
        public override ImportatoreTempTableParameter GetTmpTableTeste(TempTable tempTableRigheDocumento)
        {
            List<StringBuilder> resultSqlQuery;
            DataParameters parametriValoriWhere = new DataParameters();

            // Every condition appended to the third builder starts with AND, extending the
            // condition it already holds.
            resultSqlQuery = ComponiSQLTeste(tempTableRigheDocumento, ref parametriValoriWhere);
            StringBuilder rsqlWhere = resultSqlQuery[2];

            // Stato Chiusura
            parametriValoriWhere.Add(new DataParameter("@StatoChiusura", DataType.Int, StatoChiusuraDocumento.Chiuso));
            rsqlWhere.Append("AND StatoChiusura <> @StatoChiusura ");
            // Closed documents are dropped, and only headers flagged Emesso and Registrato are
            // kept.
            rsqlWhere.Append("AND Emesso = 1 AND Registrato = 1 ");

            // Priorità
            parametriValoriWhere.Add(new DataParameter("@Priorita", DataType.Int, Entity.Priorita));
            // A null priority counts as 0 against the minimum Entity.Priorita.
            rsqlWhere.Append("AND ISNULL(T.Priorita,0) >= @Priorita ");

            // Stato Ordine
            if (Entity.StatoOrdine != 0)
            {
                parametriValoriWhere.Add(new DataParameter("@StatoOrdine", DataType.Int, Entity.StatoOrdine));
                // Skipped when StatoOrdine is 0.
                rsqlWhere.Append("AND T.StatoOrdine = @StatoOrdine ");
            }

            // Numerazione / Classe Documento / etc.
            if (!string.IsNullOrWhiteSpace(Entity.Numerazione))
            {
                parametriValoriWhere.Add(new DataParameter("@CodClasseOrdine", DataType.String, Entity.Numerazione));
                // Skipped when Numerazione is blank or whitespace.
                rsqlWhere.Append("AND T.CodClasse = @CodClasseOrdine ");
            }

            parametriValoriWhere.Add(new DataParameter("@TipoArticoloProduzione", DataType.Int, TipoArticoloProduzione.ConfigurazioneProduzione));
            // Only articles whose TipoArticoloProduzione is ConfigurazioneProduzione qualify.
            rsqlWhere.Append("AND TipoArticoloProduzione = @TipoArticoloProduzione ");

            parametriValoriWhere.Add(new DataParameter("@ProduzioneInterna", DataType.Int, TipoProvenienza.ProduzioneInterna));
            parametriValoriWhere.Add(new DataParameter("@ProvenienzaTerzista", DataType.Int, TipoProvenienza.ProdottoDaTerzista));
            // At header level the provenance comes from PRDDistintaTesta, and each accepted value
            // is passed as its own parameter.
            rsqlWhere.Append("AND (PRDDistintaTesta.Provenienza = @ProduzioneInterna OR PRDDistintaTesta.Provenienza = @ProvenienzaTerzista) ");


            // Ordinamento
            rsqlWhere.Append("ORDER BY Priorita DESC, ");
            // Within each priority, the newest delivery and document dates come first, with
            // NumeroDocumento breaking ties.
            rsqlWhere.Append("DataEvasione DESC, DataDocumento DESC, ");
            rsqlWhere.Append("T.NumeroDocumento DESC ");

            ImportatoreTempTableParameter result = new ImportatoreTempTableParameter();
            // Joined with single spaces into the query registered as Teste.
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

            // Lines query for SoloRighe. Conditions use the header alias T and the line alias R.
            resultSqlQuery = ComponiSQLRighe(tempTableRigheDocumento, ref parametriValoriWhere);
            StringBuilder rsqlWhere = resultSqlQuery[2];

            rsqlWhere.Append("AND T.Emesso = 1 AND T.Registrato = 1 ");

            // Stato Ordine
            if (Entity.StatoOrdine != 0)
            {
                parametriValoriWhere.Add(new DataParameter("@StatoOrdine", DataType.Int, Entity.StatoOrdine));
                rsqlWhere.Append("AND T.StatoOrdine = @StatoOrdine ");
            }

            // Stato Chiusura
            parametriValoriWhere.Add(new DataParameter("@StatoChiusura", DataType.Int, StatoChiusuraDocumento.Chiuso));
            // Closed documents are excluded, as in the header query.
            rsqlWhere.Append("AND StatoChiusura <> @StatoChiusura ");

            // Data Evasione Documento in Testata
            if (!DBHelper.IsNullDate(Entity.DataPresuntaConsegna))
            {
                parametriValoriWhere.Add(new DataParameter("@DataEvasione", DataType.Date, Entity.DataPresuntaConsegna));
                // Keeps lines with neither DataPresConsegna nor DataPresConsegnaRichiesta, and
                // lines due on or before DataPresuntaConsegna. When both dates are set, the first
                // one is used. Example: DataPresConsegna on the 12th, request on the 8th and
                // filter on the 10th drops the line, because the 12th is compared.
                rsqlWhere.Append("AND (ISNULL(R.DataPresConsegna,R.DataPresConsegnaRichiesta) Is Null ");
                rsqlWhere.Append("OR ISNULL(R.DataPresConsegna,R.DataPresConsegnaRichiesta) <= @DataEvasione) ");
            }

            // Priorità
            parametriValoriWhere.Add(new DataParameter("@Priorita", DataType.Int, Entity.Priorita));
            rsqlWhere.Append("AND ISNULL(T.Priorita,0) >= @Priorita ");

            ///////// PARTE SPECIFICA IMPORTATORE CLIENTE IN MPS ///////
            parametriValoriWhere.Add(new DataParameter("@TipoArticoloProduzione", DataType.Int, TipoArticoloProduzione.ConfigurazioneProduzione));
            // Same production-type filter as the header query.
            rsqlWhere.Append("AND TipoArticoloProduzione = @TipoArticoloProduzione ");

            parametriValoriWhere.Add(new DataParameter("@ProvenienzaCliente", DataType.Int, TipoProvenienza.ProduzioneInterna));
            parametriValoriWhere.Add(new DataParameter("@ProvenienzaTerzista", DataType.Int, TipoProvenienza.ProdottoDaTerzista));
            // Here provenance is read from MAGArticoliProduzione rather than PRDDistintaTesta, and
            // @ProvenienzaCliente holds ProduzioneInterna.
            rsqlWhere.Append("AND (MAGArticoliProduzione.Provenienza = @ProvenienzaCliente OR MAGArticoliProduzione.Provenienza = @ProvenienzaTerzista) ");

            rsqlWhere.Append("ORDER BY Priorita DESC, ");
            // Priority, then the earliest delivery, then the newest document, then ascending
            // NrRiga.
            rsqlWhere.Append("DataPresConsegna ASC, DataDocumento DESC, ");
            rsqlWhere.Append("T.NumeroDocumento DESC, ");
            rsqlWhere.Append("R.NrRiga ASC ");

            // paramSoloRighe is filled on every call.
            paramSoloRighe.SqlQuery = resultSqlQuery[0].ToString() + " " + resultSqlQuery[1].ToString() + " " + rsqlWhere.ToString();
            paramSoloRighe.ParametriWhere = parametriValoriWhere;
            paramSoloRighe.TempTableName = "SoloRighe";

            TempTable tempRigheAppoggio = null;
            // Only with mSoloStruttura is the SoloRighe temp table built from the same text and
            // parameters; otherwise null is returned.
            if (mSoloStruttura) {

                tempRigheAppoggio = CreateTempTable<TestaRigaImportatoreORDClienteInPianiMPS>(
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

            // Typed with this importer's header and line classes. The two queries are linked
            // through propertyRelation into TempTableTesteRighe.
            return CreateTempTable1N<TestaImportatoreORDClienteInPianiMPS, RigaImportatoreORDClienteInPianiMPS>(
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
        public override ImportatoreTempTableParameter GetTmpTableRighe(TempTable tempTableTeste, TempTable tempTableRigheDocumento)
        {

            List<StringBuilder> resultSqlQuery;
            DataParameters parametriValoriWhere = new DataParameters();

            // Lines tied to the header temp table. Only the date, production-type and provenance
            // filters are added, with provenance taken from PRDDistintaTesta.
            resultSqlQuery = ComponiSQLRighe(tempTableTeste, tempTableRigheDocumento, ref parametriValoriWhere);
            StringBuilder rsqlWhere = resultSqlQuery[2];

            // Data Evasione Documento in Testata
            if (!DBHelper.IsNullDate(Entity.DataPresuntaConsegna))
            {
                parametriValoriWhere.Add(new DataParameter("@DataEvasione", DataType.Date, Entity.DataPresuntaConsegna));
                rsqlWhere.Append("AND (ISNULL(R.DataPresConsegna,R.DataPresConsegnaRichiesta) Is Null ");
                rsqlWhere.Append("OR ISNULL(R.DataPresConsegna,R.DataPresConsegnaRichiesta) <= @DataEvasione) ");
            }

            parametriValoriWhere.Add(new DataParameter("@TipoArticoloProduzione", DataType.Int, TipoArticoloProduzione.ConfigurazioneProduzione));
            rsqlWhere.Append("AND TipoArticoloProduzione = @TipoArticoloProduzione ");

            parametriValoriWhere.Add(new DataParameter("@ProduzioneInterna", DataType.Int, TipoProvenienza.ProduzioneInterna));
            parametriValoriWhere.Add(new DataParameter("@ProvenienzaTerzista", DataType.Int, TipoProvenienza.ProdottoDaTerzista));
            rsqlWhere.Append("AND (PRDDistintaTesta.Provenienza = @ProduzioneInterna OR PRDDistintaTesta.Provenienza = @ProvenienzaTerzista) ");

            // Ordered by NrRiga alone.
            rsqlWhere.Append("ORDER BY R.NrRiga ASC ");

            ImportatoreTempTableParameter result = new ImportatoreTempTableParameter();
            result.SqlQuery = resultSqlQuery[0].ToString() + " " + resultSqlQuery[1].ToString() + " " + rsqlWhere.ToString();
            result.ParametriWhere = parametriValoriWhere;
            // Registered as Righe, apart from the SoloRighe query of the other overload.
            result.TempTableName = "Righe";
            return result;
        }
        #endregion

        /// <summary>
        /// Reads the evasion detail rows of one MPS line picked out by five integer keys. It
        /// returns quantity and unit of measure, plus a Totale column that is always 0.
        /// </summary>
        protected override DataTable LeggiPregresso(int idDocumento, int idRiga, int nrDettaglio, int nrDettaglioMovimentazione, int nrDettaglioEvasione, TipoFamigliaDocumento famigliaDocumentoDestination) {

            DataDB db = DataDBFactory.DBCreate();
            DataTable dt = new DataTable();
            StringBuilder sql = new StringBuilder();

            // Each key is bound as an integer parameter, so the values never enter the SQL text.
            DataParameters parameters = new DataParameters();
            parameters.Add(new DataParameter("@IdDoc", DataType.Int, idDocumento));
            parameters.Add(new DataParameter("@IdRiga", DataType.Int, idRiga));
            parameters.Add(new DataParameter("@NrDettaglio", DataType.Int, nrDettaglio));
            parameters.Add(new DataParameter("@NrDettaglioMov", DataType.Int, nrDettaglioMovimentazione));
            parameters.Add(new DataParameter("@NrDettaglioEvasione", DataType.Int, nrDettaglioEvasione));

            sql.Clear();
            // Totale is a constant 0 cast to decimal(19,8), which gives the result a typed numeric
            // column.
            sql.Append("SELECT QtaDettaglio,CodUnMis, Totale = CAST(0 AS decimal(19,8)) ");
            sql.Append(" FROM PRDMPSRighe R ");
            // MPS lines are matched to their details by IdMPS against the detail's IdDoc, and by
            // IdRiga.
            sql.Append(" INNER JOIN PRDMPSDettaglioEvasione E ON R.IdMPS = E.IdDoc AND R.IdRiga = E.IdRiga ");
            sql.Append(" WHERE E.IdDoc = @IdDoc AND E.IdRiga = @IdRiga ");
            sql.Append(" AND NrDettaglio = @NrDettaglio AND NrDettaglioMov = @NrDettaglioMov ");
            sql.Append(" AND NrDettaglioEvasione = @NrDettaglioEvasione ");

            // dt is a new table created on each call and handed back to the caller.
            db.ExecuteRead(dt, sql.ToString(), parameters);

            return dt;
        }
    }
}
