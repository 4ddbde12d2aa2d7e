using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Pellarex.EstroAF;
using Pellarex.Enum;

namespace Pellarex.Importatore
{
    /// <summary>
    /// Importatore delle fatture ricevute provvisorie
    /// </summary>
    public class ImportatoreFATRicevuteProvvisorie : ImportatoreDataLayerBase
    {
        /// <summary>
        /// Metodo costruttore non visibile esternamente
        /// </summary>
        /// <param name="itemName">Nome dell'elemento in configurazione</param>
        protected ImportatoreFATRicevuteProvvisorie(string itemName) : base(itemName) { }

        /// <summary>
        /// Ottiene le SQL Query per le teste dei documenti
        /// </summary>
        /// <returns>Restituisce l'oggetto SQL Query popolato con i pezzi selezionati</returns>
        public override ImportatoreTempTableParameter GetTmpTableTeste(TempTable tempTableRigheDocumento)
        {
            //Prepara la SQL Query dei documenti
            List<StringBuilder> lSQL = new List<StringBuilder>();
            DataParameters parametri = new DataParameters();
            lSQL = ComponiSQLTeste(tempTableRigheDocumento, ref parametri);

            // The filters below are appended to the third builder, which is placed last in the
            // query. Each fragment starts with AND, so this builder must already end in a
            // condition. Each fragment also ends with a space so the next one can follow it.
            StringBuilder sqlQueryTestaWhereClause = lSQL[2];

            //Filtro solo elementi registrati
            sqlQueryTestaWhereClause.Append("AND Registrato = 1 ");

            // A blank or whitespace-only Numerazione adds no filter, so documents of every VAT
            // series are listed. For received invoices the series is matched on SezionaleIva.
            if (!string.IsNullOrWhiteSpace(Entity.Numerazione))
            {
                parametri.Add(new DataParameter("@SezionaleIva", DataType.String, Entity.Numerazione));
                sqlQueryTestaWhereClause.Append("AND T.SezionaleIva = @SezionaleIva ");
            }

            // ORDER BY must be the last thing appended, since any filter added after it would
            // produce invalid SQL. The newest documents come first.
            sqlQueryTestaWhereClause.Append("ORDER BY DataDocumento DESC, NumeroDocumento DESC");

            ImportatoreTempTableParameter testaParam = new ImportatoreTempTableParameter();
            // The three parts are joined with spaces in order 0, 1, 2. parametri must carry every
            // @name that appears in the resulting text.
            testaParam.SqlQuery = lSQL[0].ToString() + " " + lSQL[1].ToString() + " " + sqlQueryTestaWhereClause.ToString();
            testaParam.ParametriWhere = parametri;
            testaParam.TempTableName = "Teste";

            return testaParam;
        }

        /// <summary>
        /// Ottiene le SQL Query per le righe dei documenti solo righe
        /// </summary>
        /// <returns>Restituisce l'oggetto SQL Query popolato con i pezzi selezionati</returns>
        public override TempTable GetTmpTableRighe(TempTable tempTableRigheDocumento, ref ImportatoreTempTableParameter paramSoloRighe)
        {
            //Prepara la SQL Query dei documenti
            List<StringBuilder> lSQL = new List<StringBuilder>();
            DataParameters parametri = new DataParameters();
            lSQL = ComponiSQLRighe(tempTableRigheDocumento, ref parametri);

            StringBuilder sqlQueryRigheWhereClause = lSQL[2];

            if (!string.IsNullOrWhiteSpace(Entity.Numerazione))
            {
                parametri.Add(new DataParameter("@SezionaleIva", DataType.String, Entity.Numerazione));
                sqlQueryRigheWhereClause.Append("AND T.SezionaleIva = @SezionaleIva ");
            }

            //Filtro solo elementi registrati
            sqlQueryRigheWhereClause.Append("AND T.Registrato = 1 ");

            // Lines with TIPORIGA 2 are kept only when TIPORIGAPARCELLA is neither 4 nor 5, and
            // every other line type is kept. A TIPORIGA 2 line whose TIPORIGAPARCELLA is NULL
            // makes NOT IN unknown, so that line is dropped.
            sqlQueryRigheWhereClause.Append("AND ((R.TIPORIGA = 2 AND R.TIPORIGAPARCELLA  NOT IN (4,5)) OR R.TIPORIGA <> 2) ");

            // Lines are grouped by document with the newest first, then kept in line-number order
            // within each document.
            sqlQueryRigheWhereClause.Append("ORDER BY T.DataDocumento DESC, T.NumeroDocumento DESC, ");
            sqlQueryRigheWhereClause.Append("R.NrRiga ASC ");

            // paramSoloRighe is filled whether or not mSoloStruttura is set. The table itself is
            // built only when the flag is true; otherwise null is returned.
            paramSoloRighe.SqlQuery = lSQL[0].ToString() + " " + lSQL[1].ToString() + " " + sqlQueryRigheWhereClause.ToString();
            paramSoloRighe.ParametriWhere = parametri;
            paramSoloRighe.TempTableName = "SoloRighe";

            TempTable outSoloRighe = null;

            //Nello stesso metodo deve essere creata la tabella temporanea solo quando il flag a true
            if (mSoloStruttura)
            {
                // This uses the same SQL text and parameters stored in paramSoloRighe, so the
                // created table matches the query handed back to the caller.
                outSoloRighe = CreateTempTable<TestaRigaImportatoreFATRicevuteProvvisorie>("SoloRighe", lSQL[0].ToString() + " " + lSQL[1].ToString() + " " + sqlQueryRigheWhereClause.ToString(), parametri);
            }
            return outSoloRighe;
        }

        /// <summary>
        /// crea la temp table contenente il record testa e righe per ciascun record del dataset ottenuto tramite le query
        /// </summary>
        protected override TempTable1N CreaTestaRigheImportatore(string sqlQueryTesta, DataParameters parametriWhereTesta, string sqlQueryRighe, DataParameters parametriWhereRighe, PropertyRelation propertyRelation)
        {
            // Heads and lines are linked through propertyRelation into one head-to-many-lines temp
            // table.
            return CreateTempTable1N<TestaImportatoreFATRicevuteProvvisorie, RigaImportatoreFATRicevuteProvvisorie>("TempTableTesteRighe", sqlQueryTesta, parametriWhereTesta, sqlQueryRighe, parametriWhereRighe, propertyRelation);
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
            // This overload adds no Registrato or series filter of its own. Only the line-type
            // rule and the order are applied here.
            lSQL = ComponiSQLRighe(tempTableTeste, tempTableRigheDocumento, ref parametri);

            StringBuilder sqlQueryRigheWhereClause = lSQL[2];

            // This is the same line-type rule as in the lines-only query, so both selections
            // return the same kinds of lines.
            sqlQueryRigheWhereClause.Append("AND ((R.TIPORIGA = 2 AND R.TIPORIGAPARCELLA  NOT IN (4,5)) OR R.TIPORIGA <> 2) ");
            sqlQueryRigheWhereClause.Append("ORDER BY R.NrRiga ASC ");

            ImportatoreTempTableParameter righeParam = new ImportatoreTempTableParameter();
            righeParam.SqlQuery = lSQL[0].ToString() + " " + lSQL[1].ToString() + " " + sqlQueryRigheWhereClause.ToString();
            righeParam.ParametriWhere = parametri;
            righeParam.TempTableName = "Righe";

            return righeParam;
        }

    }
}
