/*
 * Builds the SQL text and parameters that select offers to bring into customer orders, in three
 * shapes: a flat head-plus-row query, a heads query, and a rows query for heads already chosen.
 * The flat and heads queries share the same filters. These are Emesso = 1, T.TipoAnagrafica = 1,
 * not closed, and an authorization-state filter when that module is licensed, plus optional offer
 * class and validity date. Each method appends its fragments to the third builder from the base
 * composers and ends that builder with ORDER BY before joining all three.
 */
using Pellarex.Importatore;
using Pellarex.Enum;
using Pellarex.EstroAF;
using System;
using System.Collections.Generic;
using System.Text;
using Pellarex.Magazzino;

namespace Pellarex.Importatore
{
    public class ImportatoreOfferteInORDClienti : ImportatoreDataLayerBase
    {
        /// <summary>
        /// Only a derived type can construct it; itemName goes unchanged to the base.
        /// </summary>
        protected ImportatoreOfferteInORDClienti(string itemName) : base(itemName)
        {

        }

        /// <summary>
        /// Writes the flat query into paramSoloRighe under the name SoloRighe. A temp table is
        /// created and returned only when mSoloStruttura is set; otherwise the method returns null.
        /// </summary>
        public override TempTable GetTmpTableRighe(TempTable tempTableRigheDocumento, ref ImportatoreTempTableParameter paramSoloRighe)
        {
            List<StringBuilder> sqlComposto = new List<StringBuilder>();
            DataParameters parametriWhere = new DataParameters();

            sqlComposto = ComponiSQLRighe(tempTableRigheDocumento, ref parametriWhere);

            StringBuilder where = sqlComposto[2];
            where.Append("AND Emesso = 1 ");

            where.Append("AND T.TipoAnagrafica = 1 ");

            // When GestioneAutorizzazioni is licensed, only offers in Bozza, Autorizzato or
            // DaAutorizzare state pass. The enum values are cast to short and written as literals.
            // The parenthesis opened in the first fragment closes in the third, keeping the OR
            // group inside a single AND. Without the license, no authorization filter is added.
            if (LicenseHelper.IsEnabled(ModuliGestionali.GestioneAutorizzazioni))
            {
                where.Append($"AND (StatoAutorizzazione = {(short)StatoAutorizzazione.Bozza} ");
                where.Append($"OR StatoAutorizzazione = {(short)StatoAutorizzazione.Autorizzato} ");
                where.Append($"OR StatoAutorizzazione = {(short)StatoAutorizzazione.DaAutorizzare}) ");
            }

            // Closed offers are always excluded, whatever the other options.
            parametriWhere.Add(new DataParameter("@StatoChiusura", DataType.Int, StatoChiusuraDocumento.Chiuso));
            where.Append("AND StatoChiusura <> @StatoChiusura ");

            // A non-blank Numerazione restricts offers to that offer class. SoloOfferteValide
            // keeps offers whose end date is not before today; a missing end date counts as
            // 2100-01-01.
            if (!String.IsNullOrWhiteSpace(Entity.Numerazione))
            {
                parametriWhere.Add(new DataParameter("@CodClasseOfferta", DataType.String, Entity.Numerazione));
                where.Append("AND T.CodClasseOfferta = @CodClasseOfferta ");
            }
            if(Entity.SoloOfferteValide)
            {
                parametriWhere.Add(new DataParameter("@DataValidita", DataType.Date, DateTime.Now));
                where.Append("AND ISNULL(O.DataFineVal,'2100-01-01') >= @DataValidita ");
            }

            where.Append("ORDER BY T.DataDocumento DESC, T.NumeroDocumento DESC, R.NrRiga ASC ");

            paramSoloRighe.SqlQuery = sqlComposto[0].ToString() + " " + sqlComposto[1].ToString() + " " + where.ToString();
            paramSoloRighe.ParametriWhere = parametriWhere;
            paramSoloRighe.TempTableName = "SoloRighe";

            TempTable tmpTable = null;
            if (mSoloStruttura) tmpTable = this.CreateTempTable<TestaRigaImportatoreOfferteInORDCliente>("SoloRighe", sqlComposto[0].ToString() + " " + sqlComposto[1].ToString() + " " + where.ToString(), parametriWhere);

            return tmpTable;
        }

        /// <summary>
        /// Creates TempTableTesteRighe, typed with the offer-to-order head and row classes and
        /// linked by propertyRelation.
        /// </summary>
        protected override TempTable1N CreaTestaRigheImportatore(string sqlQueryTesta, DataParameters parametriWhereTesta,
            string sqlQueryRighe, DataParameters parametriWhereRighe, PropertyRelation propertyRelation)
        {
            return this.CreateTempTable1N<TestaImportatoreOfferteInORDCliente, RigaImportatoreOfferteInORDCliente>("TempTableTesteRighe",
                sqlQueryTesta, parametriWhereTesta,
                sqlQueryRighe, parametriWhereRighe, propertyRelation);
        }

        /// <summary>
        /// The rows query filters on CTE.TipoAnagrafica rather than T, so the alias CTE must be
        /// defined in the text returned by ComponiSQLRighe. It adds no state, license, class or
        /// validity filters, only the ordering by line number and the name Righe.
        /// </summary>
        public override ImportatoreTempTableParameter GetTmpTableRighe(TempTable tempTableTeste, TempTable tempTableRigheDocumento)
        {
            List<StringBuilder> sqlComposto = new List<StringBuilder>();
            DataParameters parametriWhere = new DataParameters();

            sqlComposto = ComponiSQLRighe(tempTableTeste, tempTableRigheDocumento, ref parametriWhere);

            StringBuilder where = sqlComposto[2];
            
            where.Append("AND CTE.TipoAnagrafica = 1 ");

            where.Append($"ORDER BY R.NrRiga ASC ");

            ImportatoreTempTableParameter newParam = new ImportatoreTempTableParameter();
            newParam.SqlQuery = sqlComposto[0].ToString() + " " + sqlComposto[1].ToString() + " " + where.ToString();
            newParam.ParametriWhere = parametriWhere;
            newParam.TempTableName = "Righe";

            return newParam;
        }

        /// <summary>
        /// Heads query named Teste with the same filters as the flat query, in the same order. It
        /// is ordered by the unqualified DataDocumento and NumeroDocumento columns, newest first.
        /// </summary>
        public override ImportatoreTempTableParameter GetTmpTableTeste(TempTable tempTableRigheDocumento)
        {
            List<StringBuilder> sqlComposto = new List<StringBuilder>();
            DataParameters parametriWhere = new DataParameters();

            sqlComposto = ComponiSQLTeste(tempTableRigheDocumento, ref parametriWhere);

            StringBuilder where = sqlComposto[2];
            where.Append("AND Emesso = 1 ");

            where.Append("AND T.TipoAnagrafica = 1 ");

            if (LicenseHelper.IsEnabled(ModuliGestionali.GestioneAutorizzazioni))
            {
                where.Append($"AND (StatoAutorizzazione = {(short)StatoAutorizzazione.Bozza} ");
                where.Append($"OR StatoAutorizzazione = {(short)StatoAutorizzazione.Autorizzato} ");
                where.Append($"OR StatoAutorizzazione = {(short)StatoAutorizzazione.DaAutorizzare}) ");
            }

            parametriWhere.Add(new DataParameter("@StatoChiusura", DataType.Int, StatoChiusuraDocumento.Chiuso));
            where.Append("AND StatoChiusura <> @StatoChiusura ");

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

            where.Append($"ORDER BY DataDocumento DESC, NumeroDocumento DESC ");

            ImportatoreTempTableParameter newParam = new ImportatoreTempTableParameter();

            newParam.SqlQuery = sqlComposto[0].ToString() + " " + sqlComposto[1].ToString() + " " + where.ToString();
            newParam.ParametriWhere = parametriWhere;
            newParam.TempTableName = "Teste";

            return newParam;
        }
    }
}
