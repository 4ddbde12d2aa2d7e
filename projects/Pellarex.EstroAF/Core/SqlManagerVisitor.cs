/*
 * Breaks a parsed SELECT into clause texts and column maps so that callers can rebuild or trim its
 * select list. Visiting a SelectStatement stores its token stream and then cuts each clause out of
 * it by token index. The filter methods read from that same stream, so they give meaningful text
 * only after a visit. Select items are recorded in maps keyed by lowercase output name, and table
 * references met during the walk fill TableList.
 */
using Microsoft.SqlServer.TransactSql.ScriptDom;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace Pellarex.EstroAF.Core
{
    public class SqlManagerVisitor : TSqlFragmentVisitor
    {
        /// <summary>
        /// Token stream of the last visited statement; every clause text and every filtered select
        /// list is cut from it by token index.
        /// </summary>
        IList<TSqlParserToken> mTokens;
        public List<string> ResultColumnNames { get; set; }
        /// <summary>
        /// Maps each output name to the column text it came from, for example Total to o.Amount; an
        /// aliased computed item maps to null.
        /// </summary>
        public Dictionary<string, string> ResultColumnNameWithTable { get; set; }
        /// <summary>
        /// Lowercase qualifiers of t.* items, plus a single "*" entry for an unqualified star.
        /// </summary>
        public List<string> TableSelectedWithStar { get; set; }
        public string RowFilter { get; set; }
        public string Top { get; set; }
        public string Into { get; set; }
        public string Select { get; set; }
        public string From { get; set; }
        public string Where { get; set; }
        public string GroupBy { get; set; }
        public string OrderBy { get; set; }
        public string Having { get; set; }
        public Dictionary<string, string> Aliases { get; set; }
        public List<string> TableList { get; set; }
        /// <summary>
        /// Select items keyed by lowercase output name; every star item shares the key "*".
        /// </summary>
        public Dictionary<string, SelectElement> SelectColumnExpression { get; set; }
        public SqlManagerVisitor()
        {
            Aliases = new Dictionary<string, string>();
            ResultColumnNames = new List<string>();
            ResultColumnNameWithTable = new Dictionary<string, string>();
            TableSelectedWithStar = new List<string>();
            SelectColumnExpression = new Dictionary<string, SelectElement>();
            TableList = new List<string>();

        }

        public override void ExplicitVisit(SelectStatement node)
        {
            mTokens = node.ScriptTokenStream;
            if (node.QueryExpression is QuerySpecification query)
            {
                // UniqueRowFilter.NotSpecified leaves RowFilter unchanged, which is null on a
                // fresh visitor.
                switch (query.UniqueRowFilter)
                {
                    case UniqueRowFilter.All:
                        this.RowFilter = "ALL";
                        break;
                    case UniqueRowFilter.Distinct:
                        RowFilter = "DISTINCT";
                        break;
                }
                if (query.TopRowFilter != null)
                {
                    // Only a literal count is captured, so TOP (@n) or any other expression leaves
                    // Top null; TOP 10 PERCENT gives "10 PERCENT".
                    if (query.TopRowFilter.Expression is IntegerLiteral integer)
                    {
                        Top = integer.Value;
                        if (query.TopRowFilter.Percent)
                            Top += " PERCENT";
                        if (query.TopRowFilter.WithTies)
                            Top += " WITH TIES";
                    }
                }
                if (node.Into != null)
                {
                    Into = Read(node.Into.FirstTokenIndex, node.Into.LastTokenIndex);
                }
                else
                {
                    Into = String.Empty;
                }
                // The span runs from the first item's first token to the last item's last token,
                // so the commas and spacing between items are kept.
                if (query.SelectElements.Count > 0)
                {
                    Select = Read(query.SelectElements[0].FirstTokenIndex, query.SelectElements[query.SelectElements.Count - 1].LastTokenIndex);
                    ReadAliasAndColumnNames(query.SelectElements);

                }
                if (query.FromClause != null)
                {
                    // Skipping one token drops the FROM keyword, but the whitespace token after it
                    // is kept, so From usually starts with a space; Where and Having are cut the
                    // same way.
                    From = Read(query.FromClause.FirstTokenIndex + 1, query.FromClause.LastTokenIndex);
                }
                else
                {
                    From = String.Empty;
                }
                if (query.WhereClause != null)
                {
                    Where = Read(query.WhereClause.FirstTokenIndex + 1, query.WhereClause.LastTokenIndex);
                }
                else
                {
                    Where = string.Empty;
                }
                if (query.OrderByClause != null)
                {
                    // Skipping four tokens drops ORDER, the whitespace, BY and the following
                    // whitespace when single whitespace runs separate them; GROUP BY below is cut
                    // the same way.
                    OrderBy = Read(query.OrderByClause.FirstTokenIndex + 4, query.OrderByClause.LastTokenIndex);
                }
                else
                {
                    OrderBy = string.Empty;
                }
                if (query.GroupByClause != null)
                {
                    GroupBy = Read(query.GroupByClause.FirstTokenIndex + 4, query.GroupByClause.LastTokenIndex);
                }
                else
                {
                    GroupBy = string.Empty;
                }
                if (query.HavingClause != null)
                {
                    Having = Read(query.HavingClause.FirstTokenIndex + 1, query.HavingClause.LastTokenIndex);
                }
                else
                {
                    Having = string.Empty;
                }
            }

            // The base call continues the walk into child nodes, which is how
            // Visit(TableReferenceWithAlias) sees the tables.
            base.ExplicitVisit(node);
        }

        /// <summary>
        /// Records each select item's output name, alias mapping and node, so that later filtering
        /// can find items by name. For example, o.Amount AS Total adds "amount" to
        /// ResultColumnNames, Total→o.Amount to ResultColumnNameWithTable, total→o.amount to
        /// Aliases and total→item to SelectColumnExpression.
        /// </summary>
        private void ReadAliasAndColumnNames(IList<SelectElement> list)
        {
            foreach (var item in list)
            {
                if (item is SelectScalarExpression selectScalar)
                {
                    string expression = null;
                    string alias = null;
                    ColumnReferenceExpression columnReferenceExpression = selectScalar.Expression as ColumnReferenceExpression;
                    if (columnReferenceExpression != null)
                    {
                        // A single part is the bare column, and with two parts the table prefix is
                        // kept in expression. With more parts the second and third are kept. The
                        // result name is the last part kept.
                        if (columnReferenceExpression.MultiPartIdentifier.Count == 1)
                        {
                            expression = columnReferenceExpression.MultiPartIdentifier[0].Value;
                            ResultColumnNames.Add(expression.ToLower());
                        }
                        else if (columnReferenceExpression.MultiPartIdentifier.Count == 2)
                        {
                            expression = columnReferenceExpression.MultiPartIdentifier[0].Value + "." + columnReferenceExpression.MultiPartIdentifier[1].Value;
                            ResultColumnNames.Add(columnReferenceExpression.MultiPartIdentifier[1].Value.ToLower());
                        }
                        else
                        { //count==3
                            expression = columnReferenceExpression.MultiPartIdentifier[1].Value + "." + columnReferenceExpression.MultiPartIdentifier[2].Value;
                            ResultColumnNames.Add(columnReferenceExpression.MultiPartIdentifier[2].Value.ToLower());
                        }
                    }
                    else if (selectScalar.ColumnName != null)
                    {
                        // A computed item reaches here only when it is aliased; an unaliased
                        // computed item adds no result name.
                        if (selectScalar.ColumnName.Identifier == null)
                            ResultColumnNames.Add(selectScalar.ColumnName.Value.ToLower());
                        else
                            ResultColumnNames.Add(selectScalar.ColumnName.Identifier.Value.ToLower());
                    }

                    alias = expression;
                    if (selectScalar.ColumnName != null)
                    {
                        if (selectScalar.ColumnName.Identifier == null)
                            alias = selectScalar.ColumnName.Value;
                        else
                            alias = selectScalar.ColumnName.Identifier.Value;
                        // Dictionary.Add throws ArgumentException on a key already present, so two
                        // items with the same output name end the visit. Keys here keep the
                        // alias's original case, while keys added below are lowercase.
                        ResultColumnNameWithTable.Add(alias, expression);
                    }
                    else if (columnReferenceExpression != null)
                    {
                        string colName;
                        if (columnReferenceExpression.MultiPartIdentifier.Count == 1)
                            colName = columnReferenceExpression.MultiPartIdentifier[0].Value.ToLower();
                        else if (columnReferenceExpression.MultiPartIdentifier.Count == 2)
                            colName = columnReferenceExpression.MultiPartIdentifier[1].Value.ToLower();
                        else
                            colName = columnReferenceExpression.MultiPartIdentifier[2].Value.ToLower();
                        ResultColumnNameWithTable.Add(colName, expression);

                    }
                    // An entry is made only when an alias renames something. For an aliased
                    // computed item expression is null, so the alias maps to itself.
                    if (alias != expression)
                    {
                        Aliases.Add(alias.ToLower(), String.IsNullOrEmpty(expression) ? alias.ToLower() : expression.ToLower());
                    }
                    if (!string.IsNullOrEmpty(alias))
                    {
                        // A dotted alias is cut to the part after its first dot, so t.Col is
                        // stored as "col". When whitespace follows a dot, the whole text is kept
                        // as the key.
                        if (alias.Contains(".")
                            && !alias.EndsWith("."))
                        {
                            if (Regex.IsMatch(alias, @"(\s)*\.(\s)+", RegexOptions.IgnoreCase))
                            {
                                SelectColumnExpression.Add(alias.ToLower(), item);
                            }
                            else
                            {
                                SelectColumnExpression.Add(alias.Split('.')[1].ToLower(), item);
                            }
                        }
                        else
                        {
                            SelectColumnExpression.Add(alias.ToLower(), item);
                        }
                    }
                }
                // A qualified star adds its lowercase qualifier each time, while an unqualified
                // star adds "*" once.
                if (item is SelectStarExpression selectStar)
                {
                    if (selectStar.Qualifier != null)
                    { TableSelectedWithStar.Add(selectStar.Qualifier.Identifiers[0].Value.ToLower()); }
                    else if (!TableSelectedWithStar.Contains("*"))
                        TableSelectedWithStar.Add("*");
                    // Every star item uses the key "*", so a second star in the list makes Add
                    // throw.
                    SelectColumnExpression.Add("*", item);
                }
            }
        }

        /// <summary>
        /// Concatenates the token texts from index from through index to, both inclusive; for
        /// example, Read(3, 5) joins tokens 3, 4 and 5.
        /// </summary>
        private string Read(int from, int to)
        {
            return String.Concat(mTokens.Take(to + 1).Skip(from).Select(_ => _.Text));

        }

        /// <summary>
        /// Aliases are stored uppercase with no repeats. When the alias is absent or already
        /// listed, a named table adds its uppercase base name, and repeats are allowed there. Other
        /// references without an alias add nothing.
        /// </summary>
        public override void Visit(TableReferenceWithAlias node)
        {
            if (node.Alias != null && !TableList.Contains(node.Alias.Value.ToUpper()))
                TableList.Add(node.Alias.Value.ToUpper());
            else if (node is NamedTableReference tableSchema)
            {
                TableList.Add(tableSchema.SchemaObject.BaseIdentifier.Value.ToUpper());
            }
            base.Visit(node);
        }

        /// <summary>
        /// Rebuilds the select list from the items whose key matches a requested column in
        /// lowercase, in the order of SelectColumnExpression; a column requested twice repeats its
        /// item. With no match and no star, SelectStatement is empty.
        /// </summary>
        internal SelectStatementInfo FilterSelectStament(List<string> outputColumns)
        {
            SelectStatementInfo s = new SelectStatementInfo();
            string[] filteredSelectStament = SelectColumnExpression.Join(outputColumns, a => a.Key, b => b.ToLower(), (c, d) => c).Select(a => Read(a.Value.FirstTokenIndex, a.Value.LastTokenIndex)).ToArray();
            if (filteredSelectStament.Length == 0)
            {
                // The exact type is compared, so only star items count. In that case every item is
                // returned, and TablesInStar lists each star's qualifier or "*".
                if (SelectColumnExpression.Any(a => a.Value.GetType() == typeof(SelectStarExpression)))
                {
                    filteredSelectStament = SelectColumnExpression.Select(a => Read(a.Value.FirstTokenIndex, a.Value.LastTokenIndex)).ToArray();
                    s.TablesInStar = SelectColumnExpression.Where(a => a.Value.GetType() == typeof(SelectStarExpression)).Select(a =>
                    {
                        var stars = (SelectStarExpression)a.Value;
                        if (stars.Qualifier == null)
                        {
                            return "*";
                        }
                        else
                        {
                            return stars.Qualifier.Identifiers[0].Value.ToLower();
                        }
                    }).ToList();
                }
            }
            s.SelectStatement = String.Join(", ", filteredSelectStament);
            return s;


        }

        /// <summary>
        /// Keeps every star item plus each item whose key is in acceptedColumns, compared in
        /// lowercase, and joins their original text with commas. For example, keys b and * with
        /// accepted [B] yield the text of b, then *.
        /// </summary>
        internal string RemoveFromSelectStament(List<string> acceptedColumns)
        {
            List<string> wantedColumns = acceptedColumns.Select(a => a.ToLower()).ToList();
            string[] filteredSelectStament = SelectColumnExpression.Where(a => typeof(SelectStarExpression).IsAssignableFrom(a.Value.GetType()) || wantedColumns.Any(b => b == a.Key.ToLower())).Select(a => Read(a.Value.FirstTokenIndex, a.Value.LastTokenIndex)).ToArray();
            return String.Join(", ", filteredSelectStament);
        }

      
    }
}
