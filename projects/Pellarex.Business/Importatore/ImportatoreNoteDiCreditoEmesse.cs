/*
 * Builds the parameterized SQL that selects issued documents (T.Emesso = 1) for the importer in
 * three shapes: headers ("Teste"), rows of already chosen headers ("Righe"), and a flat
 * header-plus-row list ("SoloRighe"). Each method takes the three StringBuilders produced by the
 * base composers, appends AND conditions and an ORDER BY to the third, and joins all three into
 * the query text. Filters come from this.Entity: Numerazione maps to SezionaleIva, and for the
 * three prepaid destinations the order type and the article's prepaid service type narrow the
 * selection. CreaTestaRigheImportatore merges the header and row queries into one table typed by
 * the NC header and row classes.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Pellarex.EstroAF;
using Pellarex.Enum;


namespace Pellarex.Importatore
{
    public class ImportatoreNoteDiCreditoEmesse : ImportatoreDataLayerBase
    {
        /// <summary>
        /// The constructor is protected, so instances come only from derived types or this type's
        /// own code; itemName goes straight to ImportatoreDataLayerBase.
        /// </summary>
        protected ImportatoreNoteDiCreditoEmesse(string itemName)
            : base(itemName)
        { }
        
        #region IImportatoreDataLayer Members
        /// <summary>
        /// metodo che crea la TempTable delle Righe fatturabili
        /// </summary>
        /// <param name="tempTableRigheDocumento"></param>
        /// <param name="paramSoloRighe"></param>
        /// <returns></returns>
        public override TempTable GetTmpTableRighe(TempTable tempTableRigheDocumento, ref ImportatoreTempTableParameter paramSoloRighe)
        {
            // The empty list is replaced by the composer's result: builders 0 and 1 are joined
            // unchanged and builder 2 is the clause this method extends, so the result needs at
            // least three builders.
            List<StringBuilder> listaQuery = new List<StringBuilder>();
            DataParameters parametriWhere = new DataParameters();

            // parametriWhere is passed by ref and every later Add extends the same collection, so
            // the final query and its parameters stay in step.
            listaQuery = ComponiSQLRighe(tempTableRigheDocumento, ref parametriWhere);

            StringBuilder whereClause = listaQuery[2];
            // Every appended fragment starts with AND and ends with a space so fragments chain
            // cleanly; the ORDER BY must be the last append.
            whereClause.Append("AND T.Emesso = 1 ");

            // Only these three destinations filter on order type; for any other Destination no
            // TipoOrdine or TipoServizioPrepagato condition is added.
            if (this.Entity.Destination == TipologiaDocumento.NotaDiCreditoPerPrepagati ||
                this.Entity.Destination == TipologiaDocumento.FatturaPrepagati ||
                this.Entity.Destination == TipologiaDocumento.FatturaAccompagnataPrepagata)
            {
                // TuttiGliOrdini accepts any of Prepagato, Saldo and Accorpato; ISNULL makes a
                // null TipoOrdine compare as 0, so such rows pass only if one of those values is
                // 0.
                if (this.Entity.TipoDocumentoPrepagati == TipoOrdinePrepagati.TuttiGliOrdini)
                {
                    parametriWhere.Add(new DataParameter("@TipoOrdinePrepagato", DataType.Int, TipoOrdinePrepagati.Prepagato));
                    parametriWhere.Add(new DataParameter("@TipoOrdineSaldo", DataType.Int, TipoOrdinePrepagati.Saldo));
                    parametriWhere.Add(new DataParameter("@TipoOrdineAccorpato", DataType.Int, TipoOrdinePrepagati.Accorpato));
                    whereClause.Append("AND (ISNULL(T.TipoOrdine,0) = @TipoOrdinePrepagato OR ISNULL(T.TipoOrdine,0) = @TipoOrdineSaldo OR ISNULL(T.TipoOrdine,0) = @TipoOrdineAccorpato) ");

                    // Drops rows whose article has the Saldo prepaid service type; a null service
                    // type counts as 0 and is kept unless Saldo is 0.
                    parametriWhere.Add(new DataParameter("@TipoServizioPrepagato", DataType.Int, TipoServizioPrepagato.Saldo));
                    whereClause.Append("AND ISNULL(MAGAnagraficaArticoli.TipoServizioPrepagato,0) != @TipoServizioPrepagato ");
                }
                else
                {
                    // For a single order type, Saldo also excludes Saldo-type service articles
                    // before the equality test. Example: TipoDocumentoPrepagati = Prepagato adds
                    // one condition, Saldo adds two.
                    if (this.Entity.TipoDocumentoPrepagati == TipoOrdinePrepagati.Saldo)
                    {
                        parametriWhere.Add(new DataParameter("@TipoServizioPrepagato", DataType.Int, TipoServizioPrepagato.Saldo));
                        whereClause.Append("AND ISNULL(MAGAnagraficaArticoli.TipoServizioPrepagato,0) != @TipoServizioPrepagato ");
                    }

                    parametriWhere.Add(new DataParameter("@TipoDocumentoPrepagati", DataType.Int, this.Entity.TipoDocumentoPrepagati));
                    whereClause.Append("AND ISNULL(T.TipoOrdine,0) = @TipoDocumentoPrepagati ");
                }
            }

            // A null, empty or whitespace Numerazione means no SezionaleIva filter.
            if (!string.IsNullOrWhiteSpace(this.Entity.Numerazione))
            {
                parametriWhere.Add(new DataParameter("@SezionaleIva", DataType.String, this.Entity.Numerazione));

                whereClause.Append("AND T.SezionaleIva = @SezionaleIva ");
            }

            // Newest documents first and, within one document, rows in NrRiga order.
            whereClause.Append("ORDER BY T.DataDocumento DESC, T.NumeroDocumento DESC, R.NrRiga ASC ");

            // paramSoloRighe is filled whether or not a table is built here, so the caller always
            // gets the query and its parameters.
            paramSoloRighe.SqlQuery = listaQuery[0].ToString() + " " + listaQuery[1].ToString() + " " + whereClause.ToString();
            paramSoloRighe.ParametriWhere = parametriWhere;
            paramSoloRighe.TempTableName = "SoloRighe";

            TempTable tempTable = null;

            // The temp table is created only when mSoloStruttura is set; otherwise the method
            // returns null and the caller has only paramSoloRighe.
            if (this.mSoloStruttura)
            {
                // compongo la query
                string selectClause = listaQuery[0].ToString() + " " + listaQuery[1].ToString() + " " + whereClause.ToString();

                // The same SQL as paramSoloRighe.SqlQuery is loaded into a table typed by
                // TestaRigaImportatoreNCEmesse.
                tempTable = CreateTempTable<TestaRigaImportatoreNCEmesse>("SoloRighe", selectClause, parametriWhere);
            }

            return tempTable;
        }

        /// <summary>
        /// metodo che crea la TempTable Testa e Righe utilizzata dai gestionali con struttura Testa - Righe
        /// </summary>
        /// <param name="sqlQueryTesta"></param>
        /// <param name="parametriWhereTesta"></param>
        /// <param name="sqlQueryRighe"></param>
        /// <param name="parametriWhereRighe"></param>
        /// <param name="propertyRelation"></param>
        /// <returns></returns>
        protected override TempTable1N CreaTestaRigheImportatore(string sqlQueryTesta, DataParameters parametriWhereTesta, string sqlQueryRighe, DataParameters parametriWhereRighe, PropertyRelation propertyRelation)
        {
            // Header and row queries, with their own parameter sets, are combined with
            // propertyRelation into one table named TempTableTesteRighe.
            return base.CreateTempTable1N<TestaImportatoreNCEmesse, RigaImportatoreNCEmesse>("TempTableTesteRighe", sqlQueryTesta, parametriWhereTesta, sqlQueryRighe, parametriWhereRighe, propertyRelation);
        }

        /// <summary>
        /// metodo che crea la TablePattern della Righe
        /// </summary>
        /// <param name="tempTableTeste"></param>
        /// <param name="tempTableRigheDocumento"></param>
        /// <returns></returns>
        public override ImportatoreTempTableParameter GetTmpTableRighe(TempTable tempTableTeste, TempTable tempTableRigheDocumento)
        {
            List<StringBuilder> listaQuery = new List<StringBuilder>();
            DataParameters parametriWhere = new DataParameters();

            // This row query starts from the chosen header table; Emesso, SezionaleIva and
            // TipoOrdine are not added again here, only the service-type exclusion.
            listaQuery = ComponiSQLRighe(tempTableTeste, tempTableRigheDocumento, ref parametriWhere);

            StringBuilder whereClause = listaQuery[2];

            // Unlike the flat row query, this exclusion depends only on TipoDocumentoPrepagati
            // being TuttiGliOrdini or Saldo, whatever the Destination.
            if (this.Entity.TipoDocumentoPrepagati == TipoOrdinePrepagati.TuttiGliOrdini ||
                this.Entity.TipoDocumentoPrepagati == TipoOrdinePrepagati.Saldo)
            {
                parametriWhere.Add(new DataParameter("@TipoServizioPrepagato", DataType.Int, TipoServizioPrepagato.Saldo));
                whereClause.Append("AND ISNULL(MAGAnagraficaArticoli.TipoServizioPrepagato,0) != @TipoServizioPrepagato ");
            }

            whereClause.Append("ORDER BY R.NrRiga ASC ");


            ImportatoreTempTableParameter tempTableParameter = new ImportatoreTempTableParameter();
            tempTableParameter.SqlQuery = listaQuery[0].ToString() + " " + listaQuery[1].ToString() + " " + whereClause.ToString();
            tempTableParameter.ParametriWhere = parametriWhere;
            tempTableParameter.TempTableName = "Righe";

            return tempTableParameter;
        }

        public  override ImportatoreTempTableParameter GetTmpTableTeste(TempTable tempTableRigheDocumento)
        {
            List<StringBuilder> listaQuery = new List<StringBuilder>();
            DataParameters parametriWhere = new DataParameters();

            // Headers get the issued and SezionaleIva conditions of the flat row query but no
            // filter on the article's service type.
            listaQuery = ComponiSQLTeste(tempTableRigheDocumento, ref parametriWhere);

            StringBuilder whereClause = listaQuery[2];

            whereClause.Append("AND T.Emesso = 1 ");

            if (!string.IsNullOrWhiteSpace(this.Entity.Numerazione))
            {
                parametriWhere.Add(new DataParameter("@SezionaleIva", DataType.String, this.Entity.Numerazione));

                whereClause.Append("AND T.SezionaleIva = @SezionaleIva ");
            }

            if (this.Entity.Destination == TipologiaDocumento.NotaDiCreditoPerPrepagati ||
                this.Entity.Destination == TipologiaDocumento.FatturaPrepagati ||
                this.Entity.Destination == TipologiaDocumento.FatturaAccompagnataPrepagata)
            {
                // Same order-type rule as the flat row query: three accepted types for
                // TuttiGliOrdini, otherwise an exact match, with null TipoOrdine read as 0.
                if (this.Entity.TipoDocumentoPrepagati == TipoOrdinePrepagati.TuttiGliOrdini)
                {
                    parametriWhere.Add(new DataParameter("@TipoOrdinePrepagato", DataType.Int, TipoOrdinePrepagati.Prepagato));
                    parametriWhere.Add(new DataParameter("@TipoOrdineSaldo", DataType.Int, TipoOrdinePrepagati.Saldo));
                    parametriWhere.Add(new DataParameter("@TipoOrdineAccorpato", DataType.Int, TipoOrdinePrepagati.Accorpato));
                    whereClause.Append("AND (ISNULL(T.TipoOrdine,0) = @TipoOrdinePrepagato OR ISNULL(T.TipoOrdine,0) = @TipoOrdineSaldo OR ISNULL(T.TipoOrdine,0) = @TipoOrdineAccorpato) ");
                }
                else
                {
                    parametriWhere.Add(new DataParameter("@TipoDocumentoPrepagati", DataType.Int, this.Entity.TipoDocumentoPrepagati));
                    whereClause.Append("AND ISNULL(T.TipoOrdine,0) = @TipoDocumentoPrepagati ");
                }
            }

            // Most recent documents first, numbers descending within the same date.
            whereClause.Append("ORDER BY DataDocumento DESC, NumeroDocumento DESC");

            ImportatoreTempTableParameter tempTableParameter = new ImportatoreTempTableParameter();
            // The three builders are joined with single spaces; "Teste" names the table the caller
            // creates from this parameter.
            tempTableParameter.SqlQuery = listaQuery[0].ToString() + " " + listaQuery[1].ToString() + " " + whereClause.ToString();
            tempTableParameter.ParametriWhere = parametriWhere;
            tempTableParameter.TempTableName = "Teste";

            return tempTableParameter;
        }

         #endregion IImportatoreDataLayer Members
    }
}
