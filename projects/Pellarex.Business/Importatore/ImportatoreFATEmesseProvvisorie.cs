/*
 * Builds the parameterized SQL that selects issued documents for import as provisional issued
 * invoices: headers, rows on their own, and rows for chosen headers. Each method takes three
 * StringBuilder pieces from the base ComponiSQL helpers, appends filters and an ORDER BY to the
 * third piece, and joins all three with spaces. Filters cover the issued flag, the VAT register
 * taken from Entity.Numerazione, and prepaid order-type rules. The prepaid rules read
 * Entity.Destination and Entity.TipoDocumentoPrepagati. The row queries can also drop articles
 * marked as prepaid services. CreaTestaRigheImportatore joins a header query and a row query into
 * a one-to-many temp table of this importer's record types.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Pellarex.EstroAF;
using Pellarex.Enum;

namespace Pellarex.Importatore
{
    /// <summary>
    /// Importatore delle fatture emesse provvisorie
    /// </summary>
    public class ImportatoreFATEmesseProvvisorie : ImportatoreDataLayerBase
    {
        /// <summary>
        /// Metodo costruttore non visibile esternamente
        /// </summary>
        /// <param name="itemName">Nome dell'elemento in configurazione</param>
        protected ImportatoreFATEmesseProvvisorie(string itemName) : base(itemName) { }

        /// <summary>
        /// Ottiene le SQL Query per le righe dei documenti
        /// </summary>
        /// <returns>Restituisce l'oggetto SQL Query popolato con i pezzi selezionati</returns>
        public override TempTable GetTmpTableRighe(TempTable tempTableRigheDocumento, ref ImportatoreTempTableParameter paramSoloRighe)
        {
            //Prepara la SQL Query dei documenti
            List<StringBuilder> lSQL = new List<StringBuilder>();
            DataParameters parametri = new DataParameters();
            // The returned list replaces the one created above. Indices 0 to 2 are read, and the
            // third piece must already hold a WHERE condition, because every filter starts with
            // "AND".
            lSQL = ComponiSQLRighe(tempTableRigheDocumento, ref parametri);

            StringBuilder sqlQueryRigheWhereClause = lSQL[2];

            //Filtro solo elementi righe emesse
            sqlQueryRigheWhereClause.Append("AND T.Emesso = 1 ");


            // Order-type filters apply only to the three destinations named here. Any other
            // destination gets no TipoOrdine or article filter in this method.
            if(Entity.Destination == TipologiaDocumento.FatturaEmessa ||
                Entity.Destination == TipologiaDocumento.NotaDiCreditoEmessa ||
                Entity.Destination == TipologiaDocumento.NotaAccreditoGeometra)
            {
                // Accorpato accepts headers whose TipoOrdine is Prepagato, Saldo or Accorpato. A
                // NULL TipoOrdine is read as 0 through ISNULL before it is compared.
                if(Entity.TipoDocumentoPrepagati == TipoOrdinePrepagati.Accorpato)
                {
                    parametri.Add(new DataParameter("@TipoOrdinePrepagato", DataType.Int, TipoOrdinePrepagati.Prepagato));
                    parametri.Add(new DataParameter("@TipoOrdineSaldo", DataType.Int, TipoOrdinePrepagati.Saldo));
                    parametri.Add(new DataParameter("@TipoOrdineAccorpato", DataType.Int, TipoOrdinePrepagati.Accorpato));
                    sqlQueryRigheWhereClause.Append("AND (ISNULL(T.TipoOrdine,0) = @TipoOrdinePrepagato OR ISNULL(T.TipoOrdine,0) = @TipoOrdineSaldo OR ISNULL(T.TipoOrdine,0) = @TipoOrdineAccorpato) ");

                    // Rows whose article has TipoServizioPrepagato equal to Prepagato are
                    // excluded. An article with NULL in that column is read as 0.
                    parametri.Add(new DataParameter("@TipoServizioPrepagato", DataType.Int, TipoServizioPrepagato.Prepagato));
                    sqlQueryRigheWhereClause.Append("AND ISNULL(MAGAnagraficaArticoli.TipoServizioPrepagato,0) != @TipoServizioPrepagato ");
                }
                else
                {
                    // Saldo also excludes prepaid-service articles and then requires an exact
                    // TipoOrdine match. For example, Prepagato skips the article filter and adds
                    // only "ISNULL(T.TipoOrdine,0) = @TipoDocumentoPrepagati" with the Prepagato
                    // value.
                    if(Entity.TipoDocumentoPrepagati == TipoOrdinePrepagati.Saldo)
                    {
                        parametri.Add(new DataParameter("@TipoServizioPrepagato", DataType.Int, TipoServizioPrepagato.Prepagato));
                        sqlQueryRigheWhereClause.Append("AND ISNULL(MAGAnagraficaArticoli.TipoServizioPrepagato,0) != @TipoServizioPrepagato ");
                    }
                    // The enum value from Entity is sent as an Int parameter. The match is exact
                    // and unlike the Accorpato case is not widened to other order types.
                    parametri.Add(new DataParameter("@TipoDocumentoPrepagati", DataType.Int, Entity.TipoDocumentoPrepagati));
                    sqlQueryRigheWhereClause.Append("AND ISNULL(T.TipoOrdine,0) = @TipoDocumentoPrepagati ");
                }
            }

            // In this importer, Numerazione is matched against T.SezionaleIva. Null, empty or
            // whitespace adds no filter.
            if (!string.IsNullOrWhiteSpace(Entity.Numerazione))
            {
                parametri.Add(new DataParameter("@SezionaleIva", DataType.String, Entity.Numerazione));
                sqlQueryRigheWhereClause.Append("AND T.SezionaleIva = @SezionaleIva ");
            }

            // Rows come newest document first and stay grouped per document in ascending line
            // order.
            sqlQueryRigheWhereClause.Append("ORDER BY T.DataDocumento DESC, T.NumeroDocumento DESC, R.NrRiga ASC ");

            // paramSoloRighe must be non-null, because its properties are set and the caller reads
            // them back through ref.
            paramSoloRighe.SqlQuery = lSQL[0].ToString() + " " + lSQL[1].ToString() + " " + sqlQueryRigheWhereClause.ToString();
            paramSoloRighe.ParametriWhere = parametri;
            paramSoloRighe.TempTableName = "SoloRighe";

            // Without mSoloStruttura, the method returns null and the query reaches the caller
            // only through paramSoloRighe.
            TempTable outSoloRighe = null;

            //Nello stesso metodo deve essere creata la tabella temporanea solo quando il flag a true
            if (mSoloStruttura)
            {
                // The temp table is built from the same query text and parameters just stored in
                // paramSoloRighe.
                outSoloRighe = CreateTempTable<TestaRigaImportatoreFATEmesseProvvisorie>("SoloRighe", lSQL[0].ToString() + " " + lSQL[1].ToString() + " " + sqlQueryRigheWhereClause.ToString(), parametri);
            }
            return outSoloRighe;
        }

        /// <summary>
        /// crea la temp table contenente il record testa e righe per ciascun record del dataset ottenuto tramite le query
        /// </summary>
        protected override TempTable1N CreaTestaRigheImportatore(string sqlQueryTesta, DataParameters parametriWhereTesta, string sqlQueryRighe, DataParameters parametriWhereRighe, PropertyRelation propertyRelation)
        {
            // The two generic types decide the record classes that the header and row queries are
            // read into.
            return CreateTempTable1N<TestaImportatoreFATEmesseProvvisorie, RigaImportatoreFATEmesseProvvisorie>("TempTableTesteRighe", sqlQueryTesta, parametriWhereTesta, sqlQueryRighe, parametriWhereRighe, propertyRelation);
        }

        /// <summary>
        /// Ottiene le SQL Query per le righe dei documenti
        /// </summary>
        /// <returns>Restituisce l'oggetto SQL Query popolato con i pezzi selezionati</returns>
        public override ImportatoreTempTableParameter GetTmpTableRighe(TempTable tempTableTeste, TempTable tempTableRigheDocumento)
        {
            //Prepara la SQL Query dei documenti
            List<StringBuilder> lSQL = new List<StringBuilder>();
            DataParameters parametri = new DataParameters();
            // This overload also passes the headers temp table, so row selection depends on the
            // pieces ComponiSQLRighe builds from it.
            lSQL = ComponiSQLRighe(tempTableTeste, tempTableRigheDocumento, ref parametri);

            StringBuilder sqlQueryRigheWhereClause = lSQL[2];

            // The prepaid-service article filter is applied for Saldo or Accorpato whatever the
            // destination is. The rows-only method applies it only for the three invoice and
            // credit-note destinations.
            if (Entity.TipoDocumentoPrepagati == TipoOrdinePrepagati.Saldo ||
                Entity.TipoDocumentoPrepagati == TipoOrdinePrepagati.Accorpato)
            {
                parametri.Add(new DataParameter("@TipoServizioPrepagato", DataType.Int, TipoServizioPrepagato.Prepagato));
                sqlQueryRigheWhereClause.Append("AND ISNULL(MAGAnagraficaArticoli.TipoServizioPrepagato,0) != @TipoServizioPrepagato ");
            }

            // Only row order is added here. No issued or VAT register filter is appended in this
            // overload.
            sqlQueryRigheWhereClause.Append("ORDER BY R.NrRiga ASC ");

            // This overload returns a new parameter object and never creates a temp table.
            ImportatoreTempTableParameter righeParam = new ImportatoreTempTableParameter();
            righeParam.SqlQuery = lSQL[0].ToString() + " " + lSQL[1].ToString() + " " + sqlQueryRigheWhereClause.ToString();
            righeParam.ParametriWhere = parametri;
            righeParam.TempTableName = "Righe";

            return righeParam;
        }

        /// <summary>
        /// Ottiene le SQL Query per le teste dei documenti
        /// </summary>
        /// <returns>Restituisce l'oggetto SQL Query popolato con i pezzi selezionati</returns>
        public override ImportatoreTempTableParameter GetTmpTableTeste(TempTable tempTableRigheDocumento)
        {
            //Prepara la SQL Query dei documenti
            List<StringBuilder> lSQL = new List<StringBuilder>();
            DataParameters parametri = new DataParameters();
            // The header query uses its own parameter collection, so the same parameter names can
            // also appear in the row queries.
            lSQL = ComponiSQLTeste(tempTableRigheDocumento, ref parametri);

            StringBuilder sqlQueryTestaWhereClause = lSQL[2];

            //Filtro solo elementi righe emesse
            sqlQueryTestaWhereClause.Append("AND T.Emesso = 1 ");

            // The VAT register filter is the same as in the rows-only query, so headers and rows
            // select the same register.
            if (!string.IsNullOrWhiteSpace(Entity.Numerazione))
            {
                parametri.Add(new DataParameter("@SezionaleIva", DataType.String, Entity.Numerazione));
                sqlQueryTestaWhereClause.Append("AND T.SezionaleIva = @SezionaleIva ");
            }

            // The TipoOrdine rules match the rows-only query, but headers get no prepaid-service
            // article filter; that filter exists only in the row queries.
            if (Entity.Destination == TipologiaDocumento.FatturaEmessa ||
                Entity.Destination == TipologiaDocumento.NotaDiCreditoEmessa ||
                Entity.Destination == TipologiaDocumento.NotaAccreditoGeometra)
            {
                if (Entity.TipoDocumentoPrepagati == TipoOrdinePrepagati.Accorpato)
                {
                    parametri.Add(new DataParameter("@TipoOrdinePrepagato", DataType.Int, TipoOrdinePrepagati.Prepagato));
                    parametri.Add(new DataParameter("@TipoOrdineSaldo", DataType.Int, TipoOrdinePrepagati.Saldo));
                    parametri.Add(new DataParameter("@TipoOrdineAccorpato", DataType.Int, TipoOrdinePrepagati.Accorpato));
                    sqlQueryTestaWhereClause.Append("AND (ISNULL(T.TipoOrdine,0) = @TipoOrdinePrepagato OR ISNULL(T.TipoOrdine,0) = @TipoOrdineSaldo OR ISNULL(T.TipoOrdine,0) = @TipoOrdineAccorpato) ");
                }
                else
                {
                    parametri.Add(new DataParameter("@TipoDocumentoPrepagati", DataType.Int, Entity.TipoDocumentoPrepagati));
                    sqlQueryTestaWhereClause.Append("AND ISNULL(T.TipoOrdine,0) = @TipoDocumentoPrepagati ");
                }
            }

            // Headers are ordered by date and then number, both descending. There is no row
            // ordering at this level.
            sqlQueryTestaWhereClause.Append("ORDER BY DataDocumento DESC, NumeroDocumento DESC");

            ImportatoreTempTableParameter testaParam = new ImportatoreTempTableParameter();
            testaParam.SqlQuery = lSQL[0].ToString() + " " + lSQL[1].ToString() + " " + sqlQueryTestaWhereClause.ToString();
            testaParam.ParametriWhere = parametri;
            testaParam.TempTableName = "Teste";

            return testaParam;
        }
    }
}
