/*
 * Parses a T-SQL SELECT with the ScriptDom parser, lets callers edit its clauses as strings, and
 * rebuilds the statement text. The constructor calls Analize. Analize swaps $NAME tokens for
 * @ENVVAR_NAME so the parser accepts them, parses the text, runs a SqlManagerVisitor over the tree
 * and stores that visitor in a process-wide cache keyed by the original SQL. ReadStructFromVisitor
 * then copies the clause texts into properties and the visitor's alias and column collections into
 * fields. ToString reassembles the clauses, and the lookup helpers answer alias and column
 * questions from the copied collections, while the filter and remove methods go back to the cached
 * visitor.
 */
using Microsoft.SqlServer.TransactSql.ScriptDom;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;

namespace Pellarex.EstroAF.Core
{
    public class SqlSelectHelper : ICloneable
    {
        /// <summary>
        /// Alias lookups lowercase the name before searching, so matches depend on keys being
        /// stored in lowercase.
        /// </summary>
        private Dictionary<string, string> mAliases;
        private Dictionary<string, SelectElement> mSelectColumnExpression;
        private string mOriginalSql;
        private List<string> mJoinedTableList;
        private List<string> mResultColumnNames;
        private List<string> mTableWithStar;
        /// <summary>
        /// Static and shared by all instances; it maps original SQL text to its visitor, and the
        /// shown code never removes entries, so repeated SQL skips parsing.
        /// </summary>
        private static Hashtable mCache = new Hashtable();
        private Dictionary<string, string> mResultColumnNameWithTable;


        /// <summary>
        /// A null or empty string is rejected here; parse errors surface from Analize as
        /// exceptions.
        /// </summary>
        public SqlSelectHelper(string sql)
        {
            if (sql == null || sql == "")
            {
                throw new ArgumentNullException("sql");
            }
            mOriginalSql = sql;
            Analize();
        }

        /// <summary>
        /// Used by Clone to build a copy without parsing again.
        /// </summary>
        private SqlSelectHelper() { }

        public string Where
        {
            get;
            set;
        }

        public string Select
        {
            get;
            set;
        }

        public string Top
        {
            get;
            set;
        }

        public string From
        {
            get;
            set;
        }

        public string Into
        {
            get;
            set;
        }

        public string GroupBy
        {
            get;
            set;
        }

        public string Having
        {
            get;
            set;
        }

        public string OrderBy
        {
            get;
            set;
        }

        public bool Distinct
        {
            get;
            set;
        }

        /// <summary>
        /// Rebuilt on every read from the current clause properties, so edits to them show up here.
        /// </summary>
        public string Sql
        {
            get
            {
                return ToString();
            }
        }

        /// <summary>
        /// Stays unchanged when clause properties are edited, and it is the key into the cache.
        /// </summary>
        public string OriginalSql
        {
            get
            {
                return mOriginalSql;
            }
        }

        protected void Analize()
        {
            SqlManagerVisitor visitor;
            // A cache hit reuses the stored visitor, so its collections end up shared by every
            // helper built from the same text.
            if (mCache.ContainsKey(mOriginalSql))
            {
                visitor = (SqlManagerVisitor)mCache[mOriginalSql];
                ReadStructFromVisitor(visitor);
                return;
            }

            // The parser would reject $ tokens, so for example $USER1 becomes @ENVVAR_USER1, which
            // parses as a variable; the match ignores case.
            string q = Regex.Replace(mOriginalSql, @"\$[0-9A-Z]+", delegate (Match m)
            {
                return "@ENVVAR_" + m.Value.Substring(1);
            }, RegexOptions.IgnoreCase);
            // The true argument turns on quoted identifiers.
            TSql120Parser p = new TSql120Parser(true);
            using (TextReader tr = new StringReader(q))
            {
                IList<ParseError> errori = new List<ParseError>();
                TSqlFragment treeSql = p.Parse(tr, out errori);
                // Only the first parse error is reported, and nothing is cached on failure, so
                // invalid SQL is parsed again on every attempt.
                if (errori.Count != 0)
                {
                    throw new Exception(new TextItem("Sql non valido, errore: {0}\nLinea {1}, Colonna {2}\n{3}", -1, errori[0].Message, errori[0].Line.ToString(), errori[0].Column.ToString(), mOriginalSql).Text);
                }

                visitor = new SqlManagerVisitor();
                treeSql.Accept(visitor);
                mCache[mOriginalSql] = visitor;
                ReadStructFromVisitor(visitor);
            }

        }

        private void ReadStructFromVisitor(SqlManagerVisitor visitor)
        {
            Top = visitor.Top;
            Distinct = (visitor.RowFilter == "DISTINCT");

            // Only Select, From and Where get @ENVVAR_ turned back into $, with a case-sensitive
            // match; Into, Top, GroupBy, Having and OrderBy keep the parser's form.
            Select = Regex.Replace(visitor.Select, @"@ENVVAR_", delegate (Match m)
            {
                return "$";
            });

            Into = visitor.Into;

            From = Regex.Replace(visitor.From, @"@ENVVAR_", delegate (Match m)
            {
                return "$";
            });

            Where = Regex.Replace(visitor.Where, @"@ENVVAR_", delegate (Match m)
            {
                return "$";
            });

            GroupBy = visitor.GroupBy;
            OrderBy = visitor.OrderBy;
            Having = visitor.Having;

            // These are the visitor's own collections, not copies, so a change made through one
            // helper is seen by every helper sharing that cached visitor.
            mAliases = visitor.Aliases;
            mSelectColumnExpression = visitor.SelectColumnExpression;
            mJoinedTableList = visitor.TableList;
            mResultColumnNames = visitor.ResultColumnNames;
            mResultColumnNameWithTable = visitor.ResultColumnNameWithTable;
            mTableWithStar = visitor.TableSelectedWithStar;
        }

        #region Public function for sql creation
        /// <summary>
        /// Get sql String of SqlSelectHelper
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // Clauses are appended in SQL order, each ending in a line break; with Top 10, Select
            // a, From T the result is SELECT TOP 10, then a, then FROM T on separate lines.
            StringBuilder sb = new StringBuilder("SELECT ");
            if (Distinct)
            {
                sb.AppendLine("DISTINCT");
            }

            if (!string.IsNullOrEmpty(Top))
            {
                sb.AppendLine(string.Format("TOP {0}", Top));
            }

            if (!string.IsNullOrEmpty(Select))
            {
                sb.AppendLine(Select);
            }

            if (!string.IsNullOrEmpty(Into))
            {
                sb.AppendLine(string.Format("INTO {0}", Into));
            }

            if (!string.IsNullOrEmpty(From))
            {
                sb.AppendLine(string.Format("FROM {0}", From));
            }

            if (!string.IsNullOrEmpty(Where))
            {
                sb.AppendLine(string.Format("WHERE {0}", Where));
            }

            if (!string.IsNullOrEmpty(GroupBy))
            {
                sb.AppendLine(string.Format("GROUP BY {0}", GroupBy));
            }

            if (!string.IsNullOrEmpty(Having))
            {
                sb.AppendLine(string.Format("HAVING {0}", Having));
            }

            if (!string.IsNullOrEmpty(OrderBy))
            {
                sb.AppendLine(string.Format("ORDER BY {0}", OrderBy));
            }
            return sb.ToString();
        }
        #endregion

        public object Clone()
        {
            // Clause strings and flags are copied, but the lookup collections are the same
            // references as in the source object.
            SqlSelectHelper obj = new SqlSelectHelper();
            obj.mAliases = mAliases;
            obj.mSelectColumnExpression = mSelectColumnExpression;
            obj.mOriginalSql = mOriginalSql;
            obj.mJoinedTableList = mJoinedTableList;
            obj.mResultColumnNames = mResultColumnNames;
            obj.mResultColumnNameWithTable = mResultColumnNameWithTable;
            obj.mTableWithStar = mTableWithStar;
            obj.Top = Top;
            obj.Distinct = Distinct;
            obj.Select = Select;
            obj.Into = Into;
            obj.From = From;
            obj.Where = Where;
            obj.GroupBy = GroupBy;
            obj.Having = Having;
            obj.OrderBy = OrderBy;
            return obj;
        }

        public string CreateSqlCount()
        {
            // OrderBy is cleared since SQL Server rejects ORDER BY inside a common table
            // expression unless TOP is also given; for SELECT a FROM T this yields WITH
            // CountValues AS (SELECT a FROM T) SELECT Count(*) as TotCount FROM CountValues.
            SqlSelectHelper h = this.Clone() as SqlSelectHelper;
            h.OrderBy = null;
            return "WITH CountValues" + " AS (" + h + ") SELECT Count(*) as TotCount FROM CountValues";
        }

        /// <summary>
        /// Return the Element name from alias
        /// </summary>
        /// <param name="fieldName"></param>
        /// <returns></returns>
        public string GetFieldNameFromAlias(string fieldName)
        {
            // Null or empty input is returned as is, and a name with no alias entry comes back
            // unchanged in its original case.
            if (string.IsNullOrEmpty(fieldName))
            {
                return fieldName;
            }

            string key = fieldName.ToLower();
            if (mAliases.ContainsKey(key))
            {
                return mAliases[key];
            }
            return fieldName;
        }

        public List<string> GetTableList()
        {
            return mJoinedTableList;
        }

        /// <summary>
        /// Return True if name is a column alias
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public bool IsAliasOnColumn(string name)
        {
            // name must not be null, since it is lowercased before the lookup.
            return mAliases.ContainsKey(name.ToLower());
        }

        /// <summary>
        /// Return the column name associated to the name (that could be a table column name or an alias)
        /// if column name is null or it's not a column name of query return null
        /// </summary>
        /// <param name="columnName"></param>
        /// <returns></returns>
        public string GetResultColumn(string columnName)
        {
            // Only the first two dot-separated parts are used, so a.b.c is read as table a and
            // column b.
            string realColumnName = columnName.ToLower().Trim();
            string colNameOnly = realColumnName;
            string tableName = null;
            if (colNameOnly.Contains('.'))
            {
                var parts = colNameOnly.Split('.');
                tableName = parts[0];
                colNameOnly = parts[1];
            }

            // The name counts as a result column when its bare column name is listed, or whenever
            // any table was selected with star.
            if ((mResultColumnNames.Contains(colNameOnly)) || ((!string.IsNullOrEmpty(tableName) && mTableWithStar.Contains(tableName)) || mTableWithStar.Count > 0))
            {
                // If an alias points at the lowercased full name, the alias is returned; for
                // example, with cust mapped to c.name, the input C.Name yields cust. Otherwise the
                // input comes back in its original form.
                if (mAliases.ContainsValue(realColumnName))
                {
                    return mAliases.First(a => a.Value == realColumnName).Key;
                }
                return columnName;
            }

            // A name that is itself an alias is returned lowercased; anything else gives null.
            if (mAliases.ContainsKey(realColumnName))
            {
                return realColumnName;
            }
            return null;
        }

        public static void CheckStatement(string sqlInstruction, MessageList messageList)
        {
            // Applies the same $ substitution as Analize, so both accept the same text; errors are
            // added to messageList instead of being thrown, and the message shows the substituted
            // SQL.
            string q = Regex.Replace(sqlInstruction, @"\$[0-9A-Z]+", delegate (Match m)
            {
                return "@ENVVAR_" + m.Value.Substring(1);
            }, RegexOptions.IgnoreCase);
            TSql120Parser p = new TSql120Parser(true);
            using (TextReader tr = new StringReader(q))
            {
                IList<ParseError> errori = new List<ParseError>();
                p.Parse(tr, out errori);
                if (errori.Count != 0)
                {
                    messageList.Add(new MessageItem(String.Format("Sql non valido, errore: {0}\nLinea {1}, Colonna {2}\n{3}", errori[0].Message, errori[0].Line.ToString(), errori[0].Column.ToString(), q), -1, MessageType.Error));
                }
            }
        }

        public static MessageList ValidateSql(string sql, string property = "")
        {
            MessageList messageList = new MessageList();
            CheckStatement(sql, messageList);
            if (!String.IsNullOrEmpty(property) && messageList.HasErrors)
            {
                // When a property name is given and an error exists, reflection writes it into the
                // private mBindingName field of every item in the list.
                FieldInfo bindingNameInfo = typeof(MessageItem).GetField("mBindingName", BindingFlags.NonPublic | BindingFlags.Instance);
                foreach (MessageItem item in messageList)
                {
                    bindingNameInfo.SetValue(item, property);
                }
            }
            return messageList;
        }

        public string GetResultNameWithTable(string resultColumn)
        {
            // A linear, case-insensitive search over the keys; it gives null when no key matches.
            string klessed = mResultColumnNameWithTable.Keys.FirstOrDefault(a => a.ToLower() == resultColumn.ToLower());
            if (klessed != null)
            {
                return mResultColumnNameWithTable[klessed];
            }

            return null;
        }

        /// <summary>
        /// Return True if column is contained in Select statement
        /// </summary>
        /// <param name="column">Name of the column</param>
        /// <returns></returns>
        public bool IsOutputColumn(string column)
        {
            // A star argument, or a star in the select list, makes every column count as output;
            // any other name is looked up lowercased.
            return mSelectColumnExpression.ContainsKey(column.ToLower()) || column == "*" || mSelectColumnExpression.ContainsKey("*");
        }

        public List<string> GetOrderByParts(bool keepTableName = false)
        {
            string sortColumnName = OrderBy;
            // OrderBy must not be null. For T.a ASC, dbo.T.b desc the steps give T.a,T.b after the
            // direction words, dbo prefixes, trailing comma and spaces are removed.
            sortColumnName = Regex.Replace(sortColumnName, @"\s(asc|desc)\b[,\s]*", ",", RegexOptions.IgnoreCase);
            sortColumnName = Regex.Replace(sortColumnName, @"dbo\.", "", RegexOptions.IgnoreCase);
            sortColumnName = Regex.Replace(sortColumnName, @"\[dbo\]\.", "", RegexOptions.IgnoreCase);
            sortColumnName = sortColumnName.Trim().TrimEnd(',');
            sortColumnName = sortColumnName.Replace(" ", "");

            // Prefixes are stripped for each joined table in plain and bracketed form, so with
            // table T the example becomes a,b; table names are placed into the pattern unescaped.
            if (!keepTableName)
            {
                var tabs = GetTableList();
                foreach (var tab in tabs)
                {
                    sortColumnName = Regex.Replace(sortColumnName, tab + @"\.", "", RegexOptions.IgnoreCase);
                    sortColumnName = Regex.Replace(sortColumnName, @"\[" + tab + @"\]\.", "", RegexOptions.IgnoreCase);
                }
            }

            // Returns one entry per comma-separated sort item.
            return sortColumnName.Split(',').ToList();
        }

        public SelectStatementInfo FilterSelectStament(List<string> outputColumns)
        {
            // Relies on the cache entry stored by Analize, so the result reflects the original SQL
            // rather than edited clause properties, and clones reach the same visitor.
            SqlManagerVisitor helper = (SqlManagerVisitor)mCache[mOriginalSql];
            return helper.FilterSelectStament(outputColumns);
        }

        public string RemoveFromSelectStament(List<string> acceptedColumns)
        {
            // Uses the same cached visitor lookup as FilterSelectStament.
            SqlManagerVisitor helper = (SqlManagerVisitor)mCache[mOriginalSql];
            return helper.RemoveFromSelectStament(acceptedColumns);
        }
    }
}
