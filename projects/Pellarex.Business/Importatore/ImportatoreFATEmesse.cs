/*
 * Builds the SQL text and parameters that select issued invoices for import, in three shapes: a
 * flat head-plus-row query, a heads query, and a rows query for heads already chosen. Each method
 * starts from the three builders returned by the base composers. It appends AND filters and a
 * closing ORDER BY to the third builder, then joins all three with single spaces. Filters depend
 * on Entity: Destination, TipoDocumentoPrepagati and Numerazione. The typed 1-N temp table that
 * pairs heads with rows is created through the base, using this importer's head and row classes.
 */
using Pellarex.EstroAF;
using Pellarex.Magazzino;
using Pellarex.Enum;
using System;
using System.Collections.Generic;
using System.Text;
using Pellarex.Importatore;

namespace Pellarex.Importatore
{
    public class ImportatoreFATEmesse : ImportatoreDataLayerBase
    {
        /// <summary>
        /// Only a derived type can construct it; itemName is passed unchanged to the base.
        /// </summary>
        protected ImportatoreFATEmesse(string itemName) : base(itemName) { }

        #region Metodi
        /// <summary>
        /// Builds the flat query, where each row also carries its head columns. The query text, its
        /// parameters and the name SoloRighe are always written into paramSoloRighe. A temp table
        /// is created and returned only when mSoloStruttura is set; otherwise the method returns
        /// null.
        /// </summary>
        public override TempTable GetTmpTableRighe(TempTable tempTableRigheDocumento, ref ImportatoreTempTableParameter paramSoloRighe)
        {
            List<StringBuilder> sqlComposto = new List<StringBuilder>();
            DataParameters parametriWhere = new DataParameters();

            sqlComposto = ComponiSQLRighe(tempTableRigheDocumento, ref parametriWhere);

            // The third builder holds the filter part. Every fragment below starts with AND and
            // ends with a space so fragments chain together, and the ORDER BY must stay the last
            // thing appended.
            StringBuilder where = sqlComposto[2];
            //appendo solo fatture emesse
            where.Append("AND T.Emesso = 1 ");

            // Prepaid-order filters apply only when the target is an issued invoice, an issued
            // credit note or an accompanying invoice. For any other destination, rows of every
            // TipoOrdine pass.
            if (Entity.Destination == TipologiaDocumento.FatturaEmessa || Entity.Destination == TipologiaDocumento.NotaDiCreditoEmessa || Entity.Destination == TipologiaDocumento.FatturaAccompagnatoria)
            {
                switch (Entity.TipoDocumentoPrepagati)
                {
                    // Accorpato widens the match to heads whose TipoOrdine is Prepagato, Saldo or
                    // Accorpato. It also drops articles marked ServiziAPiè. ISNULL turns a missing
                    // TipoOrdine or service type into 0 before comparing.
                    case TipoOrdinePrepagati.Accorpato:
                        parametriWhere.Add(new DataParameter("@TipoOrdinePrepagato", DataType.Int, TipoOrdinePrepagati.Prepagato));

                        parametriWhere.Add(new DataParameter("@TipoOrdineSaldo", DataType.Int, TipoOrdinePrepagati.Saldo));

                        parametriWhere.Add(new DataParameter("@TipoOrdineAccorpato", DataType.Int, TipoOrdinePrepagati.Accorpato));

                        where.Append("AND (ISNULL(T.TipoOrdine,0) = @TipoOrdinePrepagato OR ISNULL(T.TipoOrdine,0) = @TipoOrdineSaldo OR ISNULL(T.TipoOrdine,0) = @TipoOrdineAccorpato) ");

                        parametriWhere.Add(new DataParameter("@TipoServizioPrepagato", DataType.Int, TipoServizioPrepagato.ServiziAPiè));

                        where.Append("AND ISNULL(MAGAnagraficaArticoli.TipoServizioPrepagato,0) != @TipoServizioPrepagato ");
                        break;
                    default:
                        // Saldo excludes ServiziAPiè articles, as Accorpato does; every other
                        // value only adds the exact TipoOrdine match below. Example: Saldo yields
                        // both the service-type exclusion and ISNULL(T.TipoOrdine,0) =
                        // @TipoDocumentoPrepagati bound to Saldo.
                        if (Entity.TipoDocumentoPrepagati == TipoOrdinePrepagati.Saldo)
                        {
                            parametriWhere.Add(new DataParameter("@TipoServizioPrepagato", DataType.Int, TipoServizioPrepagato.ServiziAPiè));

                            where.Append("AND ISNULL(MAGAnagraficaArticoli.TipoServizioPrepagato,0) != @TipoServizioPrepagato ");
                        }

                        parametriWhere.Add(new DataParameter("@TipoDocumentoPrepagati", DataType.Int, Entity.TipoDocumentoPrepagati));

                        where.Append("AND ISNULL(T.TipoOrdine,0) = @TipoDocumentoPrepagati ");
                        break;
                }

            }

            // A non-blank Numerazione restricts rows to that VAT register section; null, empty or
            // whitespace adds no filter.
            if (!String.IsNullOrWhiteSpace(Entity.Numerazione))
            {
                parametriWhere.Add(new DataParameter("@SezionaleIva", DataType.String, Entity.Numerazione));

                where.Append("AND T.SezionaleIva = @SezionaleIva ");
            }
            where.Append("ORDER BY T.DataDocumento DESC, T.NumeroDocumento DESC, R.NrRiga ASC ");

            // The same concatenated text is stored in the parameter object and, when
            // mSoloStruttura is set, used to create the temp table. The two must stay identical.
            paramSoloRighe.SqlQuery = sqlComposto[0].ToString() + " " + sqlComposto[1].ToString() + " " + where.ToString();
            paramSoloRighe.ParametriWhere = parametriWhere;
            paramSoloRighe.TempTableName = "SoloRighe";

            TempTable tmpTable = null;
            if (mSoloStruttura) tmpTable = this.CreateTempTable<TestaRigaImportatoreFATEmesse>("SoloRighe", sqlComposto[0].ToString() + " " + sqlComposto[1].ToString() + " " + where.ToString(), parametriWhere);

            return tmpTable;
        }

        /// <summary>
        /// Creates the 1-N temp table named TempTableTesteRighe from the heads and rows queries. It
        /// is typed with this importer's head and row classes and linked by propertyRelation.
        /// </summary>
        protected override TempTable1N CreaTestaRigheImportatore(string sqlQueryTesta, DataParameters parametriWhereTesta,
            string sqlQueryRighe, DataParameters parametriWhereRighe, PropertyRelation propertyRelation)
        {
            return this.CreateTempTable1N<TestaImportatoreFATEmesse, RigaImportatoreFATEmesse>("TempTableTesteRighe",
                sqlQueryTesta, parametriWhereTesta,
                sqlQueryRighe, parametriWhereRighe, propertyRelation);
        }

        /// <summary>
        /// Builds the rows query for heads already held in tempTableTeste. It returns the query
        /// under the name Righe without creating a table, with rows ordered by line number.
        /// </summary>
        public override ImportatoreTempTableParameter GetTmpTableRighe(TempTable tempTableTeste, TempTable tempTableRigheDocumento)
        {
            List<StringBuilder> sqlComposto = new List<StringBuilder>();
            DataParameters parametriWhere = new DataParameters();

            sqlComposto = ComponiSQLRighe(tempTableTeste, tempTableRigheDocumento, ref parametriWhere);

            StringBuilder where = sqlComposto[2];

            // ServiziAPiè articles are excluded for Saldo and Accorpato whatever the Destination,
            // because no Destination check wraps this block. Unlike the flat query, no TipoOrdine
            // filter is added here.
            if (Entity.TipoDocumentoPrepagati == TipoOrdinePrepagati.Saldo || Entity.TipoDocumentoPrepagati == TipoOrdinePrepagati.Accorpato)
            {
                parametriWhere.Add(new DataParameter("@TipoServizioPrepagato", DataType.Int, TipoServizioPrepagato.ServiziAPiè));

                where.Append("AND ISNULL(MAGAnagraficaArticoli.TipoServizioPrepagato,0) != @TipoServizioPrepagato ");
            }
            
            where.Append($"ORDER BY R.NrRiga ASC ");

            ImportatoreTempTableParameter newParam = new ImportatoreTempTableParameter();
            newParam.SqlQuery = sqlComposto[0].ToString() + " " + sqlComposto[1].ToString() + " " + where.ToString();
            newParam.ParametriWhere = parametriWhere;
            newParam.TempTableName = "Righe";

            return newParam;
        }

        /// <summary>
        /// Builds the heads query named Teste: issued documents only, an optional register section,
        /// and the same TipoOrdine match as the flat query but without the article service-type
        /// exclusion. Results are ordered newest date and number first.
        /// </summary>
        public override ImportatoreTempTableParameter GetTmpTableTeste(TempTable tempTableRigheDocumento)
        {
            List<StringBuilder> sqlComposto = new List<StringBuilder>();
            DataParameters parametriWhere = new DataParameters();

            sqlComposto = ComponiSQLTeste(tempTableRigheDocumento, ref parametriWhere);

            StringBuilder where = sqlComposto[2];
            where.Append("AND T.Emesso = 1 ");

            if (!String.IsNullOrWhiteSpace(Entity.Numerazione))
            {
                parametriWhere.Add(new DataParameter("@SezionaleIva", DataType.String, Entity.Numerazione));

                where.Append("AND T.SezionaleIva = @SezionaleIva ");
            }
            if (Entity.Destination == TipologiaDocumento.FatturaEmessa || Entity.Destination == TipologiaDocumento.NotaDiCreditoEmessa || Entity.Destination == TipologiaDocumento.FatturaAccompagnatoria)
            {
                switch (Entity.TipoDocumentoPrepagati)
                {
                    case TipoOrdinePrepagati.Accorpato:
                        parametriWhere.Add(new DataParameter("@TipoOrdinePrepagato", DataType.Int, TipoOrdinePrepagati.Prepagato));

                        parametriWhere.Add(new DataParameter("@TipoOrdineSaldo", DataType.Int, TipoOrdinePrepagati.Saldo));

                        parametriWhere.Add(new DataParameter("@TipoOrdineAccorpato", DataType.Int, TipoOrdinePrepagati.Accorpato));

                        where.Append("AND (ISNULL(T.TipoOrdine,0) = @TipoOrdinePrepagato OR ISNULL(T.TipoOrdine,0) = @TipoOrdineSaldo OR ISNULL(T.TipoOrdine,0) = @TipoOrdineAccorpato) ");
                        break;
                    default:
                        parametriWhere.Add(new DataParameter("@TipoDocumentoPrepagati", DataType.Int, Entity.TipoDocumentoPrepagati));

                        where.Append("AND ISNULL(T.TipoOrdine,0) = @TipoDocumentoPrepagati ");
                        break;
                }
            }

            where.Append($"ORDER BY DataDocumento DESC, NumeroDocumento DESC");

            ImportatoreTempTableParameter newParam = new ImportatoreTempTableParameter();

            newParam.SqlQuery = sqlComposto[0].ToString() + " " + sqlComposto[1].ToString() + " " + where.ToString();
            newParam.ParametriWhere = parametriWhere;
            newParam.TempTableName = "Teste";

            return newParam;
        }
        #endregion
    }
}
