/*
 * Turns saved transformation criteria into a SQL fragment listing their fields. Each public method
 * builds a SELECT of field definitions from STDCriteriTrasformazioneTeste, its rows and
 * STDViewCampiTrasformazione for one or more IdParametri, then passes that text to
 * CriterioTrasformazione. That method wraps the text as a subquery, filters it by table name and,
 * for the default variant, by IsDefault, then removes duplicates with GROUP BY and runs it. Each
 * returned field is written as a select, group-by or insert column with a TS or TP prefix, joined
 * by commas.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using Pellarex.EstroAF;
using Pellarex.Enum;
using Pellarex.Common;

namespace Pellarex.Operativi
{
    public static class UtilityCriteriTrasformazione
    {
        #region Public Static Methods
        /// <summary>
        /// Estrae criterio default per documento
        /// </summary>
        /// <param name="criterioTrasformazione">Criterio da utilizzare</param>
        /// <param name="criterio">Criterio di read</param>
        /// <returns></returns>
        public static string GetCriterioTrasformazioneDefault(int criterioTrasformazione, TipoCriterio criterio, TipoTabellaCriterio tipoTabella)
        {
            // This is the same query as the single-id GetCriterioTrasformazione; only the
            // isDefault value of true passed on differs, which keeps just the fields flagged
            // IsDefault.
            StringBuilder sqlQueryUnion = new StringBuilder();
            sqlQueryUnion.Append("SELECT STDViewCampiTrasformazione.NomeCampo, STDViewCampiTrasformazione.TipoCampo, STDViewCampiTrasformazione.Famiglia, STDViewCampiTrasformazione.NomeTabella, STDViewCampiTrasformazione.IsDefault  ");
            sqlQueryUnion.Append("FROM STDCriteriTrasformazioneTeste ");
            sqlQueryUnion.Append("INNER JOIN STDCriteriTrasformazioneRighe ON STDCriteriTrasformazioneTeste.IdParametri = STDCriteriTrasformazioneRighe.IdParametri ");
            sqlQueryUnion.Append("INNER JOIN STDViewCampiTrasformazione ON STDCriteriTrasformazioneRighe.IdTrasformazione = STDViewCampiTrasformazione.IdTrasformazione ");

            // The id is an int, so formatting it into the text gives only a number.
            sqlQueryUnion.AppendFormat("WHERE STDCriteriTrasformazioneTeste.IdParametri = {0} ", criterioTrasformazione.ToString());
            return CriterioTrasformazione(true, criterio, tipoTabella, sqlQueryUnion.ToString());
        }

        /// <summary>
        /// Estrae criterio per documento
        /// </summary>
        /// <param name="criterioTrasformazione">Criterio da utilizzare</param>
        /// <param name="criterio">Criterio di read</param>
        /// <returns></returns>
        public static string GetCriterioTrasformazione(int criterioTrasformazione, TipoCriterio criterio, TipoTabellaCriterio tipoTabella)
        {
            StringBuilder sqlQueryUnion = new StringBuilder();
            sqlQueryUnion.Append("SELECT STDViewCampiTrasformazione.NomeCampo, STDViewCampiTrasformazione.TipoCampo, STDViewCampiTrasformazione.Famiglia, STDViewCampiTrasformazione.NomeTabella, STDViewCampiTrasformazione.IsDefault  ");
            sqlQueryUnion.Append("FROM STDCriteriTrasformazioneTeste ");
            sqlQueryUnion.Append("INNER JOIN STDCriteriTrasformazioneRighe ON STDCriteriTrasformazioneTeste.IdParametri = STDCriteriTrasformazioneRighe.IdParametri ");
            sqlQueryUnion.Append("INNER JOIN STDViewCampiTrasformazione ON STDCriteriTrasformazioneRighe.IdTrasformazione = STDViewCampiTrasformazione.IdTrasformazione ");

            sqlQueryUnion.AppendFormat("WHERE STDCriteriTrasformazioneTeste.IdParametri = {0} ", criterioTrasformazione.ToString());

            return CriterioTrasformazione(false, criterio, tipoTabella, sqlQueryUnion.ToString());
        }

        /// <summary>
        /// Estrae criterio per documento
        /// </summary>
        /// <param name="criterioTrasformazione">Criterio da utilizzare</param>
        /// <param name="criterio">Criterio di read</param>
        /// <returns></returns>
        public static string GetCriterioTrasformazione(List<CriterioTrasformazioneInfo> criteriTrasformazione, TipoCriterio criterio, TipoTabellaCriterio tipoTabella)
        {
            StringBuilder sqlQueryUnion = new StringBuilder();
            // Each criterion adds one SELECT, and every SELECT after the first is preceded by
            // UNION ALL. For example, criteria 5 and 7 give 'SELECT … IdParametri = 5 UNION ALL
            // SELECT … IdParametri = 7'.
            foreach (CriterioTrasformazioneInfo criterioTrasf in criteriTrasformazione)
            {
                if (sqlQueryUnion.Length > 0)
                    sqlQueryUnion.Append("UNION ALL ");

                sqlQueryUnion.Append("SELECT STDViewCampiTrasformazione.NomeCampo, STDViewCampiTrasformazione.TipoCampo, STDViewCampiTrasformazione.Famiglia, STDViewCampiTrasformazione.NomeTabella, STDViewCampiTrasformazione.IsDefault  ");
                sqlQueryUnion.Append("FROM STDCriteriTrasformazioneTeste ");
                sqlQueryUnion.Append("INNER JOIN STDCriteriTrasformazioneRighe ON STDCriteriTrasformazioneTeste.IdParametri = STDCriteriTrasformazioneRighe.IdParametri ");
                sqlQueryUnion.Append("INNER JOIN STDViewCampiTrasformazione ON STDCriteriTrasformazioneRighe.IdTrasformazione = STDViewCampiTrasformazione.IdTrasformazione ");

                sqlQueryUnion.AppendFormat("WHERE STDCriteriTrasformazioneTeste.IdParametri = {0} ", criterioTrasf.Criterio.ToString());
            }

            return CriterioTrasformazione(false, criterio, tipoTabella, sqlQueryUnion.ToString());
        }

        #endregion Public Static Methods

        #region Private Static Methods
        /// <summary>
        /// Esegue Query per estrarre criterio tracformazione
        /// </summary>
        /// <param name="isDefault">Estrae criteri di default</param>
        /// <param name="criterio">Criterio di read</param>
        /// <param name="tipoTabella">Tipo di tabella per criterio</param>
        /// <param name="sqlQueryUnion">Query sql da eseguire</param>
        /// <returns></returns>
        private static string CriterioTrasformazione(bool isDefault, TipoCriterio criterio, TipoTabellaCriterio tipoTabella, string sqlQueryUnion)
        {
            // query collects the output fragment; db and parameters serve the single read below.
            StringBuilder query = new StringBuilder();
            DataDB db = DataDBFactory.DBCreate();

            DataParameters parameters = new DataParameters();


            // Wrapping the text as a derived table lets one WHERE and one GROUP BY apply to all
            // the unioned parts.
            string sqlQueryFree = "SELECT NomeCampo, TipoCampo, Famiglia, NomeTabella, IsDefault FROM (" + sqlQueryUnion + " ) As Criteri ";
            StringBuilder sqlQueryBuilder = new StringBuilder();
            sqlQueryBuilder.Append(sqlQueryFree);

            // Tutte adds no table filter; Testa accepts three table names and every other value
            // two.
            if (tipoTabella != TipoTabellaCriterio.Tutte)
            {
                if (tipoTabella == TipoTabellaCriterio.Testa)
                {
                    sqlQueryBuilder.Append("WHERE (NomeTabella = @NomeTabellaATT OR NomeTabella = @NomeTabellaPAS OR NomeTabella = @NomeTabellaPRC) ");
                }
                else
                {
                    sqlQueryBuilder.Append("WHERE (NomeTabella = @NomeTabellaATT OR NomeTabella = @NomeTabellaPAS) ");
                }

                // Here IsDefault is ANDed onto the table filter; in the Tutte branch below it
                // starts its own WHERE, so the clause is valid either way.
                if (isDefault)
                {
                    sqlQueryBuilder.Append("AND IsDefault = @IsDefault ");
                }
            }
            else if (isDefault)
            {
                sqlQueryBuilder.Append(" WHERE IsDefault = @IsDefault ");
            }

            // Each parameter is added only when its name occurs in the text built above.
            if (isDefault) parameters.Add(new DataParameter("@IsDefault", DataType.Boolean, true));

            // The names bound here must match the WHERE built above, and Tutte binds none. CodaPA
            // gives both parameters ATTDocPA, so that filter accepts a single table.
            switch (tipoTabella)
            {
                case TipoTabellaCriterio.Testa:
                    parameters.Add(new DataParameter("@NomeTabellaATT", DataType.String, "ATTDocTeste"));
                    parameters.Add(new DataParameter("@NomeTabellaPAS", DataType.String, "PASDocTeste"));
                    parameters.Add(new DataParameter("@NomeTabellaPRC", DataType.String, "PRCDatiParcelle"));
                    break;
                case TipoTabellaCriterio.Coda:
                    parameters.Add(new DataParameter("@NomeTabellaATT", DataType.String, "ATTDocCoda"));
                    parameters.Add(new DataParameter("@NomeTabellaPAS", DataType.String, "PASDocCoda"));
                    break;
                case TipoTabellaCriterio.CodaPA:
                    parameters.Add(new DataParameter("@NomeTabellaATT", DataType.String, "ATTDocPA"));
                    parameters.Add(new DataParameter("@NomeTabellaPAS", DataType.String, "ATTDocPA"));
                    break;
            }

            // Grouping on all five columns drops duplicates, so a field present in several unioned
            // criteria appears only once.
            sqlQueryBuilder.Append("GROUP BY NomeCampo, TipoCampo, Famiglia, NomeTabella, IsDefault ");

            DataTable dtGeneric = new DataTable();
            db.ExecuteRead(dtGeneric, sqlQueryBuilder.ToString(), parameters);

            string prefissoQuery = string.Empty;

            // No rows leave the fragment empty, and an empty string is returned.
            if (dtGeneric.Rows.Count > 0)
            {
                foreach (DataRow dr in dtGeneric.Rows)
                {
                    // A comma goes before every field except the first.
                    if (query.Length > 0)
                        query.Append(", ");

                    // Famiglia 3 takes the TP alias and every other value takes TS; the query that
                    // uses the fragment must define these aliases.
                    if (DataTableHelper.GetField<int>(dr, "Famiglia") == 3)
                    {
                        prefissoQuery = "TP";
                    }
                    else
                    {
                        prefissoQuery = "TS";
                    }

                    // String fields, recognised by the .NET type name in TipoCampo, are wrapped in
                    // IsNull so that NULL becomes an empty string. Field CodArt with prefix TS
                    // gives 'IsNull(TS.CodArt, '') As CodArt ' for Select, 'IsNull(TS.CodArt, '')
                    // ' for GroupBy and 'CodArt ' for InsertInto.
                    if (DataTableHelper.GetField<string>(dr, "TipoCampo") == "System.String")
                    {
                        switch (criterio)
                        {
                            case TipoCriterio.Select:
                                // NomeCampo is concatenated into the format string itself; only
                                // the prefix is passed as {0}.
                                query.AppendFormat("IsNull({0}." + DataTableHelper.GetField<string>(dr, "NomeCampo") + ", '') As " + DataTableHelper.GetField<string>(dr, "NomeCampo") + " ", prefissoQuery);
                                break;

                            case TipoCriterio.GroupBy:
                                query.AppendFormat("IsNull({0}." + DataTableHelper.GetField<string>(dr, "NomeCampo") + ", '') ", prefissoQuery);
                                break;

                            case TipoCriterio.InsertInto:
                                query.Append(DataTableHelper.GetField<string>(dr, "NomeCampo") + " ");
                                break;
                        }
                        // continue skips the generic handling below for string fields.
                        continue;
                    }

                    // Other types get no IsNull and no alias, so 'TS.IdDoc ' serves as both the
                    // select and the group-by column; any other criterio gets the bare name.
                    if (criterio == TipoCriterio.Select || criterio == TipoCriterio.GroupBy)
                    {
                        query.AppendFormat("{0}." + DataTableHelper.GetField<string>(dr, "NomeCampo") + " ", prefissoQuery);
                    }
                    else
                    {
                        query.Append(DataTableHelper.GetField<string>(dr, "NomeCampo") + " ");
                    }
                }
            }

            // The fragment has no leading or trailing comma, e.g. 'TS.IdDoc , IsNull(TS.CodArt,
            // '') '.
            return query.ToString();
        }
        #endregion Private Static Methods
    }
}
