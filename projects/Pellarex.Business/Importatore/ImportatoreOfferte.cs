/*
 * Builds the SQL text and parameters that select offers for import, in three shapes: a flat
 * head-plus-row query, a heads query, and a rows query for heads already chosen. Each method
 * appends AND filters and a closing ORDER BY to the third builder returned by the base composers,
 * then joins the three builders with spaces. The flat and heads queries share the same filters:
 * validity date, exclusion of the current IdDocumento, offer class from Numerazione, and lead or
 * customer registry type. The rows query adds only its ordering.
 */
using Pellarex.EstroAF;
using Pellarex.DistintaBase;
using Pellarex.Enum;
using Pellarex.Magazzino;
using Pellarex.Terzisti;
using Pellarex.Vendite;
using System;
using System.Collections.Generic;
using System.Text;
using Pellarex.Importatore;
using System.Linq;

namespace Pellarex.Importatore
{
    public class ImportatoreOfferte : ImportatoreDataLayerBase
    {
        
        /// <summary>
        /// Only a derived type can construct it; ItemName goes straight to the base.
        /// </summary>
        protected ImportatoreOfferte(string ItemName): base(ItemName) { }

        #region Metodi

        /// <summary>
        /// Fills paramSoloRighe with the flat query under the name SoloRighe. The typed temp table
        /// is created only when mSoloStruttura is set; otherwise the method returns null.
        /// </summary>
        public override TempTable GetTmpTableRighe(TempTable tempTableRigheDocumento, ref ImportatoreTempTableParameter paramSoloRighe)
        {
            List<StringBuilder> sqlComposto = new List<StringBuilder>();
            DataParameters parametriWhere = new DataParameters();

            sqlComposto = ComponiSQLRighe(tempTableRigheDocumento, ref parametriWhere);

            StringBuilder where = sqlComposto[2];
            // With SoloOfferteValide set, an offer passes when its end-of-validity date is today
            // or later. A missing end date is replaced by 2100-01-01, so offers without one pass.
            // DateTime.Now is sent as a Date parameter.
            if ( Entity.SoloOfferteValide)
            {
                parametriWhere.Add(new DataParameter("@DataValidita", DataType.Date, DateTime.Now));
                where.Append("AND ISNULL(O.DataFineVal,'2100-01-01') >= @DataValidita ");
            }

            // A positive IdDocumento excludes that document, and the id is written into the text
            // as a literal. Zero or a negative id adds no condition.
            if (Entity.IdDocumento > 0)
            {
                where.Append($"AND T.IdDoc <> {Entity.IdDocumento.ToString()} ");
            }
            if (!String.IsNullOrWhiteSpace(Entity.Numerazione))
            {
                parametriWhere.Add(new DataParameter("@CodClasseOfferta", DataType.String, Entity.Numerazione));
                where.Append("AND T.CodClasseOfferta = @CodClasseOfferta ");
            }
            // A registry-type filter is always added: Lead when Entity.Leads is true, Cliente
            // otherwise.
            parametriWhere.Add(new DataParameter("@TipoAnagrafica", DataType.Int, Entity.Leads ? TipoAnagrafica.Lead : TipoAnagrafica.Cliente));
            where.Append("AND T.TipoAnagrafica =  @TipoAnagrafica ");

            where.Append("ORDER BY T.DataDocumento DESC, T.NumeroDocumento DESC, R.NrRiga ASC ");

            paramSoloRighe.SqlQuery = sqlComposto[0].ToString() + " " + sqlComposto[1].ToString() + " " + where.ToString();
            paramSoloRighe.ParametriWhere = parametriWhere;
            paramSoloRighe.TempTableName = "SoloRighe";

            TempTable tmpTable = null;
            if (mSoloStruttura) tmpTable = this.CreateTempTable<TestaRigaImportatoreOfferte>("SoloRighe", sqlComposto[0].ToString() + " " + sqlComposto[1].ToString() + " " + where.ToString(), parametriWhere);

            return tmpTable;
        }

        /// <summary>
        /// Creates the TempTableTesteRighe 1-N table, typed with the offer head and row classes and
        /// linked by propertyRelation.
        /// </summary>
        protected override TempTable1N CreaTestaRigheImportatore(string sqlQueryTesta, DataParameters parametriWhereTesta,
            string sqlQueryRighe, DataParameters parametriWhereRighe, PropertyRelation propertyRelation)
        {
            return this.CreateTempTable1N<TestaImportatoreOfferte, RigaImportatoreOfferte>("TempTableTesteRighe", 
                sqlQueryTesta, parametriWhereTesta,
                sqlQueryRighe, parametriWhereRighe, propertyRelation);
        }

        /// <summary>
        /// Rows for the selected heads get no extra filter here, only ordering by line number and
        /// the name Righe.
        /// </summary>
        public override ImportatoreTempTableParameter GetTmpTableRighe(TempTable tempTableTeste, TempTable tempTableRigheDocumento)
        {
            List<StringBuilder> sqlComposto = new List<StringBuilder>();
            DataParameters parametriWhere = new DataParameters();

            sqlComposto = ComponiSQLRighe(tempTableTeste, tempTableRigheDocumento, ref parametriWhere);

            StringBuilder where = sqlComposto[2];

            where.Append("ORDER BY R.NrRiga ASC ");

            ImportatoreTempTableParameter newParam = new ImportatoreTempTableParameter();
            newParam.SqlQuery = sqlComposto[0].ToString() + " " + sqlComposto[1].ToString() + " " + where.ToString();
            newParam.ParametriWhere = parametriWhere;
            newParam.TempTableName = "Righe";

            return newParam;
        }

        public override ImportatoreTempTableParameter GetTmpTableTeste(TempTable tempTableRigheDocumento)
        {
            List<StringBuilder> sqlComposto = new List<StringBuilder>();
            DataParameters parametriWhere = new DataParameters();

            sqlComposto = ComponiSQLTeste(tempTableRigheDocumento, ref parametriWhere);

            StringBuilder where = sqlComposto[2];

            // Applies the same filters as the flat query in a different order, which does not
            // change the result. The ordering uses the unqualified DataDocumento and
            // NumeroDocumento columns.
            if (Entity.IdDocumento > 0)
            {
                where.Append($"AND T.IdDoc <> {Entity.IdDocumento.ToString()} ");
            }
            if (!String.IsNullOrWhiteSpace(Entity.Numerazione))
            {
                parametriWhere.Add(new DataParameter("@CodClasseOfferta", DataType.String, Entity.Numerazione));
                where.Append("AND T.CodClasseOfferta = @CodClasseOfferta ");
            }
            if (Entity.SoloOfferteValide)
            {
                parametriWhere.Add(new DataParameter("@DataValidita", DataType.Date, DateTime.Now));
                where.Append("AND ISNULL(O.DataFineVal,'2100-01-01') >= @DataValidita ");
            }
            parametriWhere.Add(new DataParameter("@TipoAnagrafica", DataType.Int, Entity.Leads ? TipoAnagrafica.Lead : TipoAnagrafica.Cliente));
            where.Append("AND T.TipoAnagrafica =  @TipoAnagrafica ");

            where.Append("ORDER BY DataDocumento DESC, NumeroDocumento DESC");

            ImportatoreTempTableParameter newParam = new ImportatoreTempTableParameter();

            newParam.SqlQuery = sqlComposto[0].ToString() + " " + sqlComposto[1].ToString() + " " + where.ToString();
            newParam.ParametriWhere = parametriWhere;
            newParam.TempTableName = "Teste";

            return newParam;
        }
        #endregion
    }
}
