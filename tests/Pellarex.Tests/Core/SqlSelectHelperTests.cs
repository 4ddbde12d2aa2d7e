/*
 * Exercises SqlSelectHelper on one SELECT that has DISTINCT, TOP, aliases, a join, a $ placeholder
 * in WHERE and a two-column ORDER BY. The tests cover splitting the query into clause properties,
 * rebuilding Sql after Where changes, and building a count query. They also cover resolving
 * aliases and output columns, filtering the select list, and validating text. From and Where are
 * compared after Trim, because the split can keep surrounding spaces.
 */
using System;
using System.Collections.Generic;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Xunit;

namespace Pellarex.Tests.Core
{
    public class SqlSelectHelperTests
    {
        /// <summary>
        /// $Grp1 is not T-SQL syntax, yet both the split and ValidateSql must accept a query that
        /// contains it.
        /// </summary>
        private const string Query = "SELECT DISTINCT TOP 10 a.Codice AS Cod, a.Descrizione, b.Prezzo FROM dbo.Articoli a INNER JOIN Listini b ON b.Codice = a.Codice WHERE a.Gruppo = $Grp1 AND b.Prezzo > 0 ORDER BY a.Codice DESC, b.Prezzo";

        [Fact]
        public void A_select_is_split_into_clauses_keeping_placeholders_and_rebuilt_and_counted_as_valid_sql()
        {
            var helper = new SqlSelectHelper(Query);

            Assert.True(helper.Distinct);
            Assert.Equal("10", helper.Top);
            Assert.Equal("a.Codice AS Cod, a.Descrizione, b.Prezzo", helper.Select);
            Assert.Equal("dbo.Articoli a INNER JOIN Listini b ON b.Codice = a.Codice", helper.From.Trim());
            Assert.Equal("a.Gruppo = $Grp1 AND b.Prezzo > 0", helper.Where.Trim());
            Assert.Equal("a.Codice DESC, b.Prezzo", helper.OrderBy);
            // The table list holds the aliases in upper case, A and B, not the table names.
            Assert.Equal(new List<string> { "A", "B" }, helper.GetTableList());

            // Editing Where and parsing Sql again shows that Sql is rebuilt from the clause
            // properties.
            helper.Where += " AND b.Listino = 1";
            var rebuilt = new SqlSelectHelper(helper.Sql);
            Assert.Equal("a.Gruppo = $Grp1 AND b.Prezzo > 0 AND b.Listino = 1", rebuilt.Where.Trim());
            Assert.Equal(helper.Select, rebuilt.Select);
            Assert.Equal(helper.OrderBy, rebuilt.OrderBy);

            // The count wraps the select in a CTE named CountValues, keeps DISTINCT and drops
            // ORDER BY. ValidateSql returns no messages for it, which is what IsEmpty means.
            string count = helper.CreateSqlCount();
            Assert.StartsWith("WITH CountValues AS (SELECT DISTINCT", count);
            Assert.DoesNotContain("ORDER BY", count);
            Assert.True(SqlSelectHelper.ValidateSql(count).IsEmpty);
        }

        [Fact]
        public void Aliases_result_columns_and_sort_parts_resolve_to_the_select_list()
        {
            var helper = new SqlSelectHelper(Query);

            // COD matches the alias Cod regardless of case and gives the expression behind it in
            // lower case. A name that is not an alias comes back unchanged.
            Assert.Equal("a.codice", helper.GetFieldNameFromAlias("COD"));
            Assert.Equal("Prezzo", helper.GetFieldNameFromAlias("Prezzo"));
            Assert.True(helper.IsAliasOnColumn("Cod"));
            // Prezzo appears in the list as the plain column b.Prezzo, not as an alias.
            Assert.False(helper.IsAliasOnColumn("Prezzo"));
            // Without an argument the sort parts lose their table prefix and DESC. With true they
            // keep the prefix.
            Assert.Equal(new List<string> { "Codice", "Prezzo" }, helper.GetOrderByParts());
            Assert.Equal(new List<string> { "a.Codice", "b.Prezzo" }, helper.GetOrderByParts(true));
            Assert.Equal("Prezzo", helper.GetResultColumn("Prezzo"));
            // A matched alias comes back lower-cased as "cod"; a name not in the select list gives
            // null.
            Assert.Equal("cod", helper.GetResultColumn("COD"));
            Assert.Null(helper.GetResultColumn("Sconto"));
            Assert.True(helper.IsOutputColumn("descrizione"));
            Assert.False(helper.IsOutputColumn("Sconto"));
            // Filtering keeps select-list order, so Descrizione comes before Prezzo whatever the
            // order and case requested. The aliased Cod is dropped.
            Assert.Equal("a.Descrizione, b.Prezzo", helper.FilterSelectStament(new List<string> { "prezzo", "Descrizione" }).SelectStatement);

            // With t.* in the list any name counts as output. Filtering keeps the star and the
            // aliased column, and TablesInStar lists the star's alias t.
            var star = new SqlSelectHelper("SELECT t.*, x.Nome AS NomeCliente FROM Clienti t JOIN Extra x ON x.Id = t.Id");
            Assert.True(star.IsOutputColumn("Qualsiasi"));
            SelectStatementInfo all = star.FilterSelectStament(new List<string> { "Qualsiasi" });
            Assert.Equal("t.*, x.Nome AS NomeCliente", all.SelectStatement);
            Assert.Equal(new List<string> { "t" }, all.TablesInStar);
        }

        [Fact]
        public void Invalid_or_empty_sql_is_refused_and_validation_binds_the_error_to_the_property()
        {
            // Empty text throws ArgumentNullException. A FROM with no table throws an exception
            // whose message starts with "Sql non valido".
            Assert.Throws<ArgumentNullException>(() => new SqlSelectHelper(""));
            Assert.StartsWith("Sql non valido", Assert.ThrowsAny<Exception>(() => new SqlSelectHelper("SELECT a FROM WHERE")).Message);

            // The misspelled SELEC yields error messages whose Property is the name passed in, so
            // a form can attach the error to that field. The placeholder query validates with no
            // messages.
            MessageList messages = SqlSelectHelper.ValidateSql("SELEC * FROM Articoli", "Sql");
            Assert.True(messages.HasErrors);
            Assert.Equal("Sql", messages[0].Property);
            Assert.True(SqlSelectHelper.ValidateSql("SELECT * FROM Articoli WHERE Codice = $Cod", "Sql").IsEmpty);
        }
    }
}
