/*
 * Parses a tag's lookup SQL with the T-SQL script parser. When the select list holds a single
 * scalar expression, it returns that expression's text together with the variables the query
 * references as parameters. Otherwise it adds an error message and returns null.
 */
using Microsoft.SqlServer.TransactSql.ScriptDom;
using System.Collections.Generic;
using System.IO;

namespace Pellarex.EstroAF.Core
{
    public  static class DMSTagHelper
    {
        public static LookupResult GetLookupParameters(string sql, string tagDescription, MessageList messages)
        {

            // The true flag turns on quoted identifiers, so double-quoted names parse as
            // identifiers rather than as strings.
            var parserB = new TSql120Parser(true);
            using (TextReader reader = new StringReader(sql))
            {
                IList<ParseError> errors = new List<ParseError>();
                TSqlFragment prova = parserB.Parse(reader, out errors);
                // Only the first parse error is reported, and a null result tells the caller that
                // no lookup could be built.
                if (errors.Count > 0)
                {
                    messages.Add(new MessageItem("Errore nella query di lookup del tag '{0}'.\nDettaglio:\n{1}", -1, MessageType.Error, tagDescription, errors[0].Message));
                    return null;
                }
                TagSqlLookUpVisitors tagSqlLookup = new TagSqlLookUpVisitors();
                prova.Accept(tagSqlLookup);
                if (tagSqlLookup.IsScalarExpression)
                {
                    return new LookupResult() { Parameters = tagSqlLookup.Parameters, ScalarExpression = tagSqlLookup.ScalarExpression };
                }
                else
                {
                    messages.Add(new MessageItem("Lo sql di lookup per tag '{0}' deve ritornare una espressione scalare", -1, MessageType.Error, tagDescription));

                }
            }

            return null;
        }
    }
    public class LookupResult
    {
        public DataParameters Parameters { get; set; }
        public string ScalarExpression { get; set; }
    }
}
