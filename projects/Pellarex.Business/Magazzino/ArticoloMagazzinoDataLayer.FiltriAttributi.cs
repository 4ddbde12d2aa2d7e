using System.Collections.Generic;
using System.Text;
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;

namespace Pellarex.Magazzino
{
    public partial class ArticoloMagazzinoDataLayer
    {
        /// <summary>
        /// Joins the lot and serial attribute tables (MAGAttributiLotto, MAGAttributiMatricola) to
        /// tabella on its IdLotto and IdMatricola, under the aliases given. An empty alias leaves
        /// that table out. Nothing is added without filters.
        /// </summary>
        public void AggiungiJoinFiltriAttributi(List<FiltroAttributiDettaglio> filtriAttributi, StringBuilder sql, string tabella, string aliasLotti, string aliasMatricole)
        {
            if (filtriAttributi == null || filtriAttributi.Count == 0)
                return;

            if (!string.IsNullOrWhiteSpace(aliasLotti))
                sql.Append(" LEFT JOIN MAGAttributiLotto " + aliasLotti + " ON " + tabella + ".IdLotto = " + aliasLotti + ".IdLotto ");
            if (!string.IsNullOrWhiteSpace(aliasMatricole))
                sql.Append(" LEFT JOIN MAGAttributiMatricola " + aliasMatricole + " ON " + tabella + ".IdMatricola = " + aliasMatricole + ".IdMatricola ");
        }

        /// <summary>
        /// One condition for each filter with a value, on the attribute column of its slot: the
        /// n-th filter of a data type reads the n-th column of that type (AttText, AttBool, AttNum,
        /// AttDate), as the managers number them. With both aliases the column is taken from the
        /// lot table for a row with a lot and from the serial table otherwise. The conditions are
        /// joined with AND; inserisciWhere opens them with WHERE instead.
        /// </summary>
        public void AggiungiWhereFiltriAttributi(List<FiltroAttributiDettaglio> filtriAttributi, StringBuilder sql, bool inserisciWhere, string tabella, string aliasLotti, string aliasMatricole)
        {
            bool primaCondizione = inserisciWhere;
            foreach (var filtro in GetSlotFiltriAttributi(filtriAttributi, ""))
            {
                string colonna;
                if (!string.IsNullOrWhiteSpace(aliasLotti) && !string.IsNullOrWhiteSpace(aliasMatricole))
                    colonna = "CASE WHEN " + tabella + ".IdLotto > 0 THEN " + aliasLotti + "." + filtro.Value + " ELSE " + aliasMatricole + "." + filtro.Value + " END";
                else
                    colonna = (string.IsNullOrWhiteSpace(aliasLotti) ? aliasMatricole : aliasLotti) + "." + filtro.Value;

                string parametro = "@" + filtro.Value;
                string condizione;
                switch (filtro.Key.TipoDato)
                {
                    case TipoDatoAttributo.String:
                        switch (filtro.Key.TipoOperatoreTesto)
                        {
                            case TipoOperatoreFiltroTesto.IniziaCon: condizione = colonna + " LIKE " + parametro + " + '%'"; break;
                            case TipoOperatoreFiltroTesto.NonIniziaCon: condizione = "ISNULL(" + colonna + ", '') NOT LIKE " + parametro + " + '%'"; break;
                            case TipoOperatoreFiltroTesto.Contiene: condizione = colonna + " LIKE '%' + " + parametro + " + '%'"; break;
                            case TipoOperatoreFiltroTesto.NonContiene: condizione = "ISNULL(" + colonna + ", '') NOT LIKE '%' + " + parametro + " + '%'"; break;
                            default: condizione = colonna + " = " + parametro; break;
                        }
                        break;
                    case TipoDatoAttributo.Boolean:
                        condizione = "ISNULL(" + colonna + ", 0) = " + parametro;
                        break;
                    default:
                        switch (filtro.Key.TipoOperatore)
                        {
                            case TipoOperatoreFiltro.NonUguale: condizione = "ISNULL(" + colonna + ", 0) <> " + parametro; break;
                            case TipoOperatoreFiltro.Maggiore: condizione = colonna + " > " + parametro; break;
                            case TipoOperatoreFiltro.Minore: condizione = colonna + " < " + parametro; break;
                            case TipoOperatoreFiltro.Compreso: condizione = colonna + " BETWEEN " + parametro + " AND " + parametro + "A"; break;
                            default: condizione = colonna + " = " + parametro; break;
                        }
                        break;
                }

                sql.Append(primaCondizione ? " WHERE " : " AND ");
                sql.Append(condizione + " ");
                primaCondizione = false;
            }
        }

        /// <summary>
        /// The values of the conditions AggiungiWhereFiltriAttributi writes, under the same names
        /// with prefisso in front (@AttText1, @AttNum2 and @AttNum2A for the upper bound of a
        /// range ...). A boolean filter passes true for True and false for Unchecked.
        /// </summary>
        public void AggiungiParametriFiltriAttributi(List<FiltroAttributiDettaglio> filtriAttributi, DataParameters parameters, string prefisso)
        {
            foreach (var filtro in GetSlotFiltriAttributi(filtriAttributi, prefisso))
            {
                string parametro = "@" + filtro.Value;
                switch (filtro.Key.TipoDato)
                {
                    case TipoDatoAttributo.String:
                        parameters.Add(new DataParameter(parametro, DataType.String, filtro.Key.Valore1));
                        break;
                    case TipoDatoAttributo.Boolean:
                        parameters.Add(new DataParameter(parametro, DataType.Boolean, (ThreeStateBoolValue)filtro.Key.Valore1 == ThreeStateBoolValue.True));
                        break;
                    case TipoDatoAttributo.Date:
                        parameters.Add(new DataParameter(parametro, DataType.Date, filtro.Key.Valore1));
                        if (filtro.Key.TipoOperatore == TipoOperatoreFiltro.Compreso)
                            parameters.Add(new DataParameter(parametro + "A", DataType.Date, filtro.Key.Valore2));
                        break;
                    default:
                        parameters.Add(new DataParameter(parametro, DataType.Decimal, filtro.Key.Valore1));
                        if (filtro.Key.TipoOperatore == TipoOperatoreFiltro.Compreso)
                            parameters.Add(new DataParameter(parametro + "A", DataType.Decimal, filtro.Key.Valore2));
                        break;
                }
            }
        }

        /// <summary>
        /// Each filter that carries a value, with the name of its column: text and boolean slots
        /// go up to 10, numeric and date slots up to 5; a filter past its type's last slot, with
        /// no value, or a boolean left at None sets no condition.
        /// </summary>
        private IEnumerable<KeyValuePair<FiltroAttributiDettaglio, string>> GetSlotFiltriAttributi(List<FiltroAttributiDettaglio> filtriAttributi, string prefisso)
        {
            if (filtriAttributi == null)
                yield break;

            int testo = 0, booleano = 0, numero = 0, data = 0;
            foreach (FiltroAttributiDettaglio filtro in filtriAttributi)
            {
                string colonna;
                switch (filtro.TipoDato)
                {
                    case TipoDatoAttributo.String: colonna = ++testo <= 10 ? "AttText" + testo : null; break;
                    case TipoDatoAttributo.Boolean: colonna = ++booleano <= 10 ? "AttBool" + booleano : null; break;
                    case TipoDatoAttributo.Date: colonna = ++data <= 5 ? "AttDate" + data : null; break;
                    case TipoDatoAttributo.Nessuno: colonna = null; break;
                    default: colonna = ++numero <= 5 ? "AttNum" + numero : null; break;
                }

                if (colonna == null || filtro.Valore1 == null || (filtro.Valore1 is string && string.IsNullOrWhiteSpace((string)filtro.Valore1)))
                    continue;
                if (filtro.TipoDato == TipoDatoAttributo.Boolean && (!(filtro.Valore1 is ThreeStateBoolValue) || (ThreeStateBoolValue)filtro.Valore1 == ThreeStateBoolValue.None))
                    continue;

                yield return new KeyValuePair<FiltroAttributiDettaglio, string>(filtro, prefisso + colonna);
            }
        }
    }
}
