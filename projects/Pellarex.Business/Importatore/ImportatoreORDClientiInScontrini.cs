/*
 * Builds the parameterized SQL that selects open customer order headers and rows for import into
 * receipts. Each method takes three StringBuilder pieces from ComponiSQLTeste or ComponiSQLRighe,
 * appends conditions and an ORDER BY to the third piece while adding matching DataParameters, and
 * joins the pieces with spaces. GetTmpTableTeste returns a Teste query and the two-argument
 * GetTmpTableRighe a Righe query. The ref overload writes a SoloRighe query into its argument and
 * creates a table only when mSoloStruttura is set. Only article and service rows are accepted, and
 * ConsideraNote is never read.
 */
namespace Pellarex.Importatore
{
    using System.Collections.Generic;
    using System.Text;
    using EstroAF;
    using Enum;

    public class ImportatoreORDClientiInScontrini : ImportatoreDataLayerBase
    {
        #region Constructor

        /// <summary>
        /// The constructor is protected, so only code inside this class or a derived type can
        /// create an instance.
        /// </summary>
        protected ImportatoreORDClientiInScontrini(string ItemName) : base(ItemName)
        { }

        #endregion

        #region Public Method

        /// <summary>
        /// Componi la tempTable con la lista dei documenti prendendo gli ordini aperti
        /// </summary>
        /// <returns>TempTable con la lista dei documenti</returns>
        public override TempTable GetTmpTableRighe(TempTable tempTableRigheDocumento, ref ImportatoreTempTableParameter paramSoloRighe)
        {
            #region Query

            List<StringBuilder> list = new List<StringBuilder>();
            DataParameters parametriWhere = new DataParameters();

            // The returned list replaces the empty one created above and needs at least three
            // builders. The first two are used unchanged, and the third receives every filter.
            list = ComponiSQLRighe(tempTableRigheDocumento, ref parametriWhere);

            // Each appended clause opens with AND, so list[2] must already end with a condition.
            // ORDER BY is added last to this builder, so every filter must be appended before it.
            StringBuilder sqlWhere = list[2];

            // Documents whose closure state is closed are excluded.
            parametriWhere.Add(new DataParameter("@StatoChiusura", DataType.Int, StatoChiusuraDocumento.Chiuso));

            sqlWhere.Append("AND StatoChiusura <> @StatoChiusura ");

            sqlWhere.Append("AND T.Emesso = 1 AND T.Registrato = 1 ");

            // With a cutoff set, a row is kept when its planned delivery date is on or before the
            // cutoff, falling back to the requested date when the planned date is null, or when
            // both dates are null. Example: a planned date one day before the cutoff keeps the row
            // even if the requested date is later.
            if (!(DBHelper.IsNullDate(Entity.DataPresuntaConsegna)))
            {
                parametriWhere.Add(new DataParameter("@DataEvasione", DataType.Date, Entity.DataPresuntaConsegna));
                sqlWhere.Append("AND (ISNULL(R.DataPresConsegna,R.DataPresConsegnaRichiesta) Is Null ");
                sqlWhere.Append("OR ISNULL(R.DataPresConsegna,R.DataPresConsegnaRichiesta) <= @DataEvasione) ");
            }

            // A StatoOrdine of 0 leaves the order state unfiltered.
            if (Entity.StatoOrdine != 0)
            {
                parametriWhere.Add(new DataParameter("@StatoOrdine", DataType.Int, Entity.StatoOrdine));
                sqlWhere.Append("AND T.StatoOrdine = @StatoOrdine ");
            }

            // A null header priority is read as 0. With Priorita 1, an order with priority 0 or
            // null is dropped and an order with priority 1 is kept.
            parametriWhere.Add(new DataParameter("@Priorita", DataType.Int, Entity.Priorita));
            sqlWhere.Append("AND ISNULL(T.Priorita,0) >= @Priorita ");

            parametriWhere.Add(new DataParameter("@TipoOrdineOrdinario", DataType.Int, TipoOrdinePrepagati.Ordinario));
            sqlWhere.Append("AND ISNULL(T.TipoOrdine,0) = @TipoOrdineOrdinario ");

            // A blank Numerazione or TipologieFatturazione adds no clause and no parameter.
            if (!string.IsNullOrWhiteSpace(Entity.Numerazione))
            {
                parametriWhere.Add(new DataParameter("@CodClasseOrdine", DataType.String, Entity.Numerazione));
                sqlWhere.Append("AND T.CodClasse = @CodClasseOrdine ");
            }

            if (!string.IsNullOrWhiteSpace(Entity.TipologieFatturazione))
            {
                parametriWhere.Add(new DataParameter("@TipologieFatturazione", DataType.String, Entity.TipologieFatturazione));
                sqlWhere.Append("AND T.CodTipologiaFat = @TipologieFatturazione ");
            }

            // Orders with a blocked payment situation are never selected.
            parametriWhere.Add(new DataParameter("@SituazionePagamento", DataType.Int, TipoSituazionePagamentoOrdini.Bloccato));
            sqlWhere.Append("AND T.SituazionePagOrdine <> @SituazionePagamento ");

            // A picking-list destination keeps only rows with null link ids in TmpTableLink.
            if (Entity.Destination == TipologiaDocumento.DistintaDiPrelievo)
            {
                sqlWhere.Append("AND TmpTableLink.IdDocumentoLink Is Null AND TmpTableLink.IdRigaLink Is Null ");
            }

            // Only article and service rows pass. Gift and note rows are never selected by this
            // class.
            parametriWhere.Add(new DataParameter("@TipoRigaArticolo", DataType.Int, TipoRigaDocumento.Articolo));
            parametriWhere.Add(new DataParameter("@TipoRigaServizio", DataType.Int, TipoRigaDocumento.Servizio));
            sqlWhere.Append("AND (TipoRiga = @TipoRigaArticolo OR TipoRiga = @TipoRigaServizio) ");

            // OrdinaPerDocumento puts the newest document before priority. Otherwise priority and
            // delivery date come first. Line number is always the final key.
            sqlWhere.Append("ORDER BY ");
            if (Entity.OrdinaPerDocumento)
            {
                sqlWhere.Append("T.DataDocumento DESC, T.NumeroDocumento DESC, Priorita DESC, ");
                sqlWhere.Append("DataPresConsegna ASC, ");
            }
            else
            {
                sqlWhere.Append("Priorita DESC, ");
                sqlWhere.Append("DataPresConsegna ASC, T.DataDocumento DESC, ");
                sqlWhere.Append("T.NumeroDocumento DESC, ");
            }
            sqlWhere.Append("R.NrRiga ASC ");

            // The caller's object is filled in place and must not be null. Its query is the same
            // text used for the optional table below.
            paramSoloRighe.SqlQuery = list[0].ToString() + " " + list[1].ToString() + " " + sqlWhere.ToString();
            paramSoloRighe.ParametriWhere = parametriWhere;
            paramSoloRighe.TempTableName = "SoloRighe";

            #endregion

            TempTable resultTableTemp = null;
            // The table is created only when mSoloStruttura is set. Otherwise null is returned and
            // the caller relies on paramSoloRighe.
            if (mSoloStruttura)
                resultTableTemp = CreateTempTable<TestaRigaImportatoreORDClienteInScontrini>
                    (paramSoloRighe.TempTableName, list[0].ToString() + " " + list[1].ToString() + " " + sqlWhere.ToString(), parametriWhere);

            return resultTableTemp;
        }

        #endregion

        #region Overriden Methods

        /// <summary>
        /// Crea TempTableTesteRighe
        /// </summary>
        protected override TempTable1N CreaTestaRigheImportatore(string sqlQueryTesta, DataParameters parametriWhereTesta, string sqlQueryRighe, DataParameters parametriWhereRighe, PropertyRelation propertyRelation)
        {
            // Combines the header and row queries with their parameters into one one-to-many
            // table, linked through propertyRelation.
            return CreateTempTable1N<TestaImportatoreORDClienteInScontrini, RigaImportatoreORDClienteInScontrini>
                ("TempTableTesteRighe", sqlQueryTesta, parametriWhereTesta, sqlQueryRighe, parametriWhereRighe, propertyRelation);
        }

        #endregion

        public override ImportatoreTempTableParameter GetTmpTableRighe(TempTable tempTableTeste,  TempTable tempTableRigheDocumento)
        {
            #region Query

            List<StringBuilder> list = new List<StringBuilder>();
            DataParameters parametriWhere = new DataParameters();

            // Receives the header table as well. Only the delivery-date and row-type conditions
            // are added here.
            list = ComponiSQLRighe(tempTableTeste, tempTableRigheDocumento, ref parametriWhere);

            StringBuilder sqlWhere = list[2];

            if (!(DBHelper.IsNullDate(Entity.DataPresuntaConsegna)))
            {
                parametriWhere.Add(new DataParameter("@DataEvasione", DataType.Date, Entity.DataPresuntaConsegna));
                sqlWhere.Append("AND (ISNULL(R.DataPresConsegna,R.DataPresConsegnaRichiesta) Is Null ");
                sqlWhere.Append("OR ISNULL(R.DataPresConsegna,R.DataPresConsegnaRichiesta) <= @DataEvasione) ");
            }

            parametriWhere.Add(new DataParameter("@TipoRigaArticolo", DataType.Int, TipoRigaDocumento.Articolo));
            parametriWhere.Add(new DataParameter("@TipoRigaServizio", DataType.Int, TipoRigaDocumento.Servizio));
            sqlWhere.Append("AND (TipoRiga = @TipoRigaArticolo OR TipoRiga = @TipoRigaServizio) ");

            // Rows are ordered only by line number.
            sqlWhere.Append("ORDER BY R.NrRiga ASC ");

            #endregion

            ImportatoreTempTableParameter result = new ImportatoreTempTableParameter();
            result.SqlQuery = list[0].ToString() + " " + list[1].ToString() + " " + sqlWhere.ToString();
            result.ParametriWhere = parametriWhere;
            result.TempTableName = "Righe";
            return result;
        }

        public override ImportatoreTempTableParameter GetTmpTableTeste(TempTable tempTableRigheDocumento)
        {
            #region Query

            List<StringBuilder> list = new List<StringBuilder>();
            DataParameters parametriWhere = new DataParameters();

            // The header query is built the same way, with filters appended to the third builder.
            list = ComponiSQLTeste(tempTableRigheDocumento, ref parametriWhere);

            StringBuilder sqlWhere = list[2];

            parametriWhere.Add(new DataParameter("@StatoChiusura", DataType.Int, StatoChiusuraDocumento.Chiuso));

            sqlWhere.Append("AND StatoChiusura <> @StatoChiusura ");

            sqlWhere.Append("AND Emesso = 1 AND Registrato = 1 ");

            // The link exclusion is skipped when SoloRigheDaEvadere is true, even for a picking
            // list. The SoloRighe query applies it without checking that flag.
            if (!Entity.SoloRigheDaEvadere)
            {
                if (Entity.Destination == TipologiaDocumento.DistintaDiPrelievo)
                {
                    sqlWhere.Append("AND TmpTableLink.IdDocumentoLink Is Null AND TmpTableLink.IdRigaLink Is Null ");
                }
            }

            if (Entity.StatoOrdine != 0)
            {
                parametriWhere.Add(new DataParameter("@StatoOrdine", DataType.Int, Entity.StatoOrdine));
                sqlWhere.Append("AND T.StatoOrdine = @StatoOrdine ");
            }

            parametriWhere.Add(new DataParameter("@TipoOrdineOrdinario", DataType.Int, TipoOrdinePrepagati.Ordinario));
            sqlWhere.Append("AND ISNULL(T.TipoOrdine,0) = @TipoOrdineOrdinario ");

            parametriWhere.Add(new DataParameter("@Priorita", DataType.Int, Entity.Priorita));
            sqlWhere.Append("AND ISNULL(T.Priorita,0) >= @Priorita ");

            if (!string.IsNullOrWhiteSpace(Entity.Numerazione))
            {
                parametriWhere.Add(new DataParameter("@CodClasseOrdine", DataType.String, Entity.Numerazione));
                sqlWhere.Append("AND T.CodClasse = @CodClasseOrdine ");
            }

            if (!string.IsNullOrWhiteSpace(Entity.TipologieFatturazione))
            {
                parametriWhere.Add(new DataParameter("@TipologieFatturazione", DataType.String, Entity.TipologieFatturazione));
                sqlWhere.Append("AND T.CodTipologiaFat = @TipologieFatturazione ");
            }

            parametriWhere.Add(new DataParameter("@SituazionePagamento", DataType.Int, TipoSituazionePagamentoOrdini.Bloccato));
            sqlWhere.Append("AND T.SituazionePagOrdine <> @SituazionePagamento ");

            // Headers are also filtered on article and service row types, with the same parameter
            // names as the row queries.
            parametriWhere.Add(new DataParameter("@TipoRigaArticolo", DataType.Int, TipoRigaDocumento.Articolo));
            parametriWhere.Add(new DataParameter("@TipoRigaServizio", DataType.Int, TipoRigaDocumento.Servizio));
            sqlWhere.Append("AND (TipoRiga = @TipoRigaArticolo OR TipoRiga = @TipoRigaServizio) ");

            // Headers are sorted by highest priority, then earliest DataEvasione, then newest
            // document date and number, with no OrdinaPerDocumento switch.
            sqlWhere.Append("ORDER BY Priorita DESC, ");
            sqlWhere.Append("DataEvasione ASC, DataDocumento DESC, ");
            sqlWhere.Append("NumeroDocumento DESC");

            #endregion

            ImportatoreTempTableParameter result = new ImportatoreTempTableParameter();
            result.SqlQuery = list[0].ToString() + " " + list[1].ToString() + " " + sqlWhere.ToString();
            result.ParametriWhere = parametriWhere;
            result.TempTableName = "Teste";
            return result;
        }
    }
}
