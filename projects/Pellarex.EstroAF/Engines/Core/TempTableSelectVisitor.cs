/*
 * Takes one parsed T-SQL SELECT, keeps each clause's original text from the token stream, and
 * rebuilds new query strings from those pieces. The visitor must walk a parsed fragment first, so
 * that ExplicitVisit fills the clause fields and the list of named tables in FROM. GetSelectTop0
 * and GetQueryForAzure then read that shared state. Both build their column list through
 * GetSelectionList, which drops excluded columns. When it is given a database handle, it also
 * expands star selections into column names that ReadTableDefinition reads from
 * INFORMATION_SCHEMA.COLUMNS.
 */
using Microsoft.SqlServer.TransactSql.ScriptDom;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace Pellarex.EstroAF.Engines.Core
{
    class TempTableSelectVisitor : TSqlFragmentVisitor
    {
        /// <summary>
        /// Holds "ALL", "DISTINCT" or null when the query names neither.
        /// </summary>
        private string mDistinctPart;
        private string mTopPart;
        /// <summary>
        /// Select elements are kept as syntax nodes rather than text, so they can be filtered by
        /// name and star elements expanded later.
        /// </summary>
        private List<SelectElement> mSelectionParts;
        private string mIntoPart;
        private string mFromPart;
        /// <summary>
        /// Lowercased table names and aliases in the order they appear in FROM; star expansion
        /// reads them in this order.
        /// </summary>
        private List<TableRef> mTableRefs;
        private List<TableDefinition> mTableDefinitions;
        private string mWherePart;
        private string mOrderByPart;
        private string mGroupByPart;
        private string mHavingPart;

        public TempTableSelectVisitor()
        {
            mTableRefs = new List<TableRef>();
            mTableDefinitions = new List<TableDefinition>();
        }

        /// <summary>
        /// Only a QuerySpecification body is captured, so a query expression of another kind leaves
        /// every field unset. Clause text includes its keyword and original spacing, e.g.
        /// mWherePart = "WHERE a = 1". If several SELECT statements are visited, the clause fields
        /// end up holding the last one, while mTableRefs keeps adding entries.
        /// </summary>
        public override void ExplicitVisit(SelectStatement node)
        {
            if (node.QueryExpression is QuerySpecification query)
            {
                // Any other filter value leaves mDistinctPart null, and then no keyword is
                // emitted.
                switch (query.UniqueRowFilter)
                {
                    case UniqueRowFilter.All:
                        mDistinctPart = "ALL";
                        break;

                    case UniqueRowFilter.Distinct:
                        mDistinctPart = "DISTINCT";
                        break;
                }

                if (query.TopRowFilter != null)
                {
                    mTopPart = Read(query.ScriptTokenStream, query.TopRowFilter.FirstTokenIndex, query.TopRowFilter.LastTokenIndex);
                }

                if (node.Into != null)
                {
                    mIntoPart = Read(node.ScriptTokenStream, node.Into.FirstTokenIndex, node.Into.LastTokenIndex);
                }

                if (query.SelectElements.Count > 0)
                {
                    mSelectionParts = query.SelectElements.ToList();
                }

                if (query.FromClause != null)
                {
                    mFromPart = Read(query.ScriptTokenStream, query.FromClause.FirstTokenIndex, query.FromClause.LastTokenIndex);

                    // Each top-level reference is walked so that tables nested inside joins are
                    // recorded too.
                    foreach (var tableRef in query.FromClause.TableReferences)
                    {
                        AnalizeTableReference(tableRef);
                    }
                }

                if (query.WhereClause != null)
                {
                    mWherePart = Read(query.ScriptTokenStream, query.WhereClause.FirstTokenIndex, query.WhereClause.LastTokenIndex);
                }

                if (query.OrderByClause != null)
                {
                    mOrderByPart = Read(query.ScriptTokenStream, query.OrderByClause.FirstTokenIndex, query.OrderByClause.LastTokenIndex);
                }

                if (query.GroupByClause != null)
                {
                    mGroupByPart = Read(query.ScriptTokenStream, query.GroupByClause.FirstTokenIndex, query.GroupByClause.LastTokenIndex);
                }

                if (query.HavingClause != null)
                {
                    mHavingPart = Read(query.ScriptTokenStream, query.HavingClause.FirstTokenIndex, query.HavingClause.LastTokenIndex);
                }
            }

            // Lets the base visitor go on into the node's children.
            base.ExplicitVisit(node);
        }

        /// <summary>
        /// The recursion flattens join trees from left to right, e.g. "a JOIN (b JOIN c) ON ..."
        /// records a, b, c. Only named tables are recorded, and only their base identifier, so
        /// "dbo.Orders o" gives TableName "orders" and Alias "o".
        /// </summary>
        private void AnalizeTableReference(TableReference tableRef)
        {
            if (tableRef is JoinParenthesisTableReference std)
            {
                AnalizeTableReference(std.Join);
            }
            else if (tableRef is JoinTableReference jtable)
            {
                AnalizeTableReference(jtable.FirstTableReference);
                AnalizeTableReference(jtable.SecondTableReference);
            }
            else if (tableRef is TableReferenceWithAlias alias)
            {
                if (alias is NamedTableReference ntable)
                {
                    mTableRefs.Add(new TableRef
                    {
                        TableName = ntable.SchemaObject.BaseIdentifier.Value.ToLower(),
                        Alias = ntable.Alias != null ? ntable.Alias.Value.ToLower() : null
                    });
                }
            }
        }

        /// <summary>
        /// Token indexes are inclusive: Take(to + 1).Skip(from) keeps tokens from through to. For
        /// example, from = 3 and to = 5 joins tokens 3, 4 and 5 without separators, and whitespace
        /// tokens keep the original layout.
        /// </summary>
        private string Read(IList<TSqlParserToken> tokens, int from, int to)
        {
            return string.Concat(tokens.Take(to + 1).Skip(from).Select(a => a.Text));
        }

        /// <summary>
        /// Produces a query with the original column shape that returns no rows. DISTINCT, TOP and
        /// WHERE are dropped and replaced by TOP 0 and WHERE 1=0, while GROUP BY, HAVING and ORDER
        /// BY are kept. Passing no database means star selections are copied as written.
        /// </summary>
        public string GetSelectTop0(List<string> excludeFromSelect = null)
        {
            StringBuilder sb = new StringBuilder("SELECT TOP 0 ");
            sb.Append(GetSelectionList(null, excludeFromSelect));
            sb.Append(" ");
            if (!string.IsNullOrEmpty(mFromPart))
            {
                sb.AppendLine(mFromPart);
                sb.Append(" ");
            }

            // Added whether or not there is a FROM clause.
            sb.Append(" WHERE 1=0 ");

            if (!string.IsNullOrEmpty(mGroupByPart))
            {
                sb.Append(mGroupByPart);
                sb.Append(" ");
            }

            if (!string.IsNullOrEmpty(mHavingPart))
            {
                sb.Append(mHavingPart);
                sb.Append(" ");
            }

            if (!string.IsNullOrEmpty(mOrderByPart))
            {
                sb.Append(mOrderByPart);
                sb.Append(" ");
            }

            return sb.ToString();
        }

        /// <summary>
        /// Reassembles the captured clauses in standard SELECT order, expanding star selections
        /// through db.
        /// </summary>
        public string GetQueryForAzure(DataDB db, List<string> excludeFromSelect = null)
        {
            StringBuilder sb = new StringBuilder("SELECT ");
            if (!string.IsNullOrEmpty(mDistinctPart))
            {
                sb.Append(mDistinctPart);
                sb.Append(" ");
            }

            if (!string.IsNullOrEmpty(mTopPart))
            {
                sb.Append(mTopPart);
                sb.Append(" ");
            }

            sb.Append(GetSelectionList(db, excludeFromSelect));
            sb.Append(" ");
            if (!string.IsNullOrEmpty(mFromPart))
            {
                sb.AppendLine(mFromPart);
                sb.Append(" ");
            }

            if (!string.IsNullOrEmpty(mWherePart))
            {
                sb.Append(mWherePart);
                sb.Append(" ");
            }

            if (!string.IsNullOrEmpty(mGroupByPart))
            {
                sb.Append(mGroupByPart);
                sb.Append(" ");
            }

            if (!string.IsNullOrEmpty(mHavingPart))
            {
                sb.Append(mHavingPart);
                sb.Append(" ");
            }

            if (!string.IsNullOrEmpty(mOrderByPart))
            {
                sb.Append(mOrderByPart);
                sb.Append(" ");
            }

            return sb.ToString();
        }

        /// <summary>
        /// Works on a copy, so exclusions never change mSelectionParts. Each element is written on
        /// its own line, followed by ", " except after the last one.
        /// </summary>
        private string GetSelectionList(DataDB db, List<string> excludeFromSelect = null)
        {
            var selST = mSelectionParts.ToList();
            if (excludeFromSelect != null && excludeFromSelect.Count > 0)
            {
                // Only scalar expressions are removed here. They are matched by their alias if
                // they have one, otherwise by the last part of the column name, so "o.Total AS
                // Amount" is removed by "amount" but not by "total". Star elements are filtered
                // column by column further down.
                var removes = selST.FindAll(delegate (SelectElement a)
                {
                    if (a is SelectScalarExpression scalarExp)
                    {
                        if (scalarExp.ColumnName != null)
                        {
                            if (excludeFromSelect.FirstOrDefault(delegate (string b)
                            {
                                // The exclusion entry is the input and the column name builds an
                                // anchored, case-insensitive pattern, so the whole entry must
                                // match.
                                return Regex.IsMatch(b, "^" + scalarExp.ColumnName.Value + "$", RegexOptions.IgnoreCase);
                            }) != null)
                            {
                                return true;
                            }
                        }
                        else if (scalarExp.Expression is ColumnReferenceExpression colExp)
                        {
                            if (excludeFromSelect.FirstOrDefault(delegate (string b)
                            {
                                return Regex.IsMatch(b, "^" + colExp.MultiPartIdentifier.Identifiers.Last().Value + "$", RegexOptions.IgnoreCase);
                            }) != null)
                            {
                                return true;
                            }
                        }
                    }

                    return false;
                });
                selST = selST.Except(removes).ToList();
            }

            var sb = new StringBuilder();
            foreach (var selpart in selST)
            {
                // Star elements are expanded only when a database handle is given; otherwise they
                // fall to the verbatim branch below.
                if (selpart is SelectStarExpression starPart && db != null)
                {
                    if (starPart.Qualifier == null)
                    {
                        // An unqualified star expands to the columns of every recorded table, in
                        // FROM order, without table prefixes.
                        foreach (var tRef in mTableRefs)
                        {
                            var columns = ReadTableDefinition(db, tRef);

                            if (excludeFromSelect != null && excludeFromSelect.Count > 0)
                            {
                                columns.RemoveAll(delegate (TableDefinition a)
                                {
                                    return excludeFromSelect.Exists(delegate (string b)
                                    {
                                        // Entries are lowercased before comparing, which works
                                        // because ReadTableDefinition returns lowercased column
                                        // names.
                                        return b.ToLower() == a.ColumnName;
                                    });
                                });
                            }

                            // Puts a separator before every table after the first.
                            if (mTableRefs.IndexOf(tRef) > 0)
                            {
                                sb.Append(", ");
                            }

                            sb.AppendLine(string.Join(", ", columns.Select(a => a.ColumnName)));
                        }
                    }
                    else
                    {
                        // One- or two-part qualifiers use the first identifier, and three or more
                        // use the second. For example, "o.*" gives "o".
                        var tableName = starPart.Qualifier.Identifiers.First().Value.ToLower();
                        if (starPart.Qualifier.Identifiers.Count > 2)
                        {
                            tableName = starPart.Qualifier.Identifiers[1].Value.ToLower();
                        }

                        // The qualifier may name either a recorded table or its alias, and the
                        // first match wins.
                        var tRef = mTableRefs.FirstOrDefault(delegate (TableRef a)
                        {
                            return a.TableName == tableName ||
                            (!string.IsNullOrEmpty(a.Alias) && a.Alias == tableName);
                        });

                        if (tRef != null)
                        {
                            var columns = ReadTableDefinition(db, tRef);

                            if (excludeFromSelect != null && excludeFromSelect.Count > 0)
                            {
                                columns.RemoveAll(delegate (TableDefinition a)
                                {
                                    return excludeFromSelect.Exists(delegate (string b)
                                    {
                                        return b.ToLower() == a.ColumnName;
                                    });
                                });
                            }

                            // Each column is prefixed with the lowercased qualifier, e.g. "o.id,
                            // o.total".
                            sb.AppendLine(string.Join(", ", columns.Select(delegate (TableDefinition a) { return tableName + "." + a.ColumnName; })));
                        }
                        else
                        {
                            // A qualifier that matches no recorded table is copied as written.
                            sb.AppendLine(string.Concat(selpart.ScriptTokenStream.Take(selpart.LastTokenIndex + 1).Skip(selpart.FirstTokenIndex).Select(a => a.Text)));
                        }
                    }

                    if (selST.IndexOf(selpart) != selST.Count - 1)
                    {
                        sb.Append(", ");
                    }
                }
                else
                {
                    sb.AppendLine(string.Concat(selpart.ScriptTokenStream.Take(selpart.LastTokenIndex + 1).Skip(selpart.FirstTokenIndex).Select(a => a.Text)));
                    if (selST.IndexOf(selpart) != selST.Count - 1)
                    {
                        sb.Append(", ");
                    }
                }
            }


            return sb.ToString();
        }

        /// <summary>
        /// Returns the table's columns in ordinal order with lowercased names. Names starting with
        /// "_0" are queried through tempdb's sp_executesql, with the name embedded as a literal and
        /// its single quotes doubled. Other names use a parameterized query against the current
        /// database.
        /// </summary>
        private static List<TableDefinition> ReadTableDefinition(DataDB db, TableRef tRef)
        {
            List<TableDefinition> columns = null;
            if (tRef.TableName.StartsWith("_0"))
            {
                var ps = new DataParameters();
                ps.Add(new DataParameter("statement", DataType.String, "SELECT Table_Schema, Table_Name, lower(Column_Name) as Column_Name from INFORMATION_SCHEMA.COLUMNS where TABLE_NAME = '" + tRef.TableName.Replace("'", "''") + "' ORDER BY Ordinal_Position"));
                columns = db.ExecuteStoredProc<List<TableDefinition>>("[tempdb]..[sp_executesql]", ps);
            }
            else
            {
                columns =  db.ExecuteRead<List<TableDefinition>>("SELECT Table_Schema, Table_Name, lower(Column_Name) as Column_Name from INFORMATION_SCHEMA.COLUMNS where TABLE_NAME = @Table ORDER BY Ordinal_Position",
                    new DataParameter("Table", DataType.String, tRef.TableName));
            }

            return columns;
        }
    }

    /// <summary>
    /// One row of column metadata, with each property tagged with the INFORMATION_SCHEMA.COLUMNS
    /// column the query returns.
    /// </summary>
    class TableDefinition
    {
        [Column("TABLE_SCHEMA")]
        public string Schema { get; set; }
        [Column("TABLE_NAME")]
        public string TableName { get; set; }
        [Column("COLUMN_NAME")]
        public string ColumnName { get; set; }
    }

    /// <summary>
    /// A lowercased base table name plus its lowercased alias, or null when there is no alias.
    /// </summary>
    class TableRef
    {
        public string TableName { get; set; }
        public string Alias { get; set; }
    }
}
