/*
 * Turns a DataParameters collection into filter text in one of two forms.
 * ToDataTableFilterExpression writes each value into the text as a literal. ToDbWhereStatement
 * writes @Name placeholders and reshapes the collection so it holds exactly the parameters those
 * placeholders need. Both take the same path: drop the order-by entries and the entries with no
 * FieldName, take ForceWherePattern or else the parameter names joined by AND, find each name in
 * it as a whole word, build a replacement for each match, then splice the replacements in from the
 * last match back to the first.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using System.Globalization;
using System.Collections;
using System.Collections.Generic;

namespace Pellarex.EstroAF
{
     public class DataParametersConverter
    {
        public static string ToDataTableFilterExpression(DataParameters filters)
        {
            // Null or empty input gives an empty string here, while ToDbWhereStatement gives null.
            if (filters == null || filters.Count == 0) return String.Empty;
            
            string wherePattern = null;
            string appExpr;

            // The two order-by names travel in the same collection but are not filters. A
            // parameter without FieldName has no column to compare, so it never appears in the
            // output, even when its name is in the forced pattern. ToList fixes the set once,
            // since it is searched again for every match.
            IEnumerable<DataParameter> validFilters = filters.Cast<DataParameter>().Where(a => a.Name != "#USER_ORDERBY#" && a.Name != "#USER_ORDERBY_CRITERIA#" && !string.IsNullOrEmpty(a.FieldName)).ToList();

            if (!string.IsNullOrEmpty(filters.ForceWherePattern))
            {
                wherePattern = filters.ForceWherePattern;
            }
            else
            {
                // Without a forced pattern every valid filter is ANDed: names A and B give "A AND
                // B" before replacement.
                wherePattern = string.Join(" AND ", validFilters.Select(a => a.Name).ToArray()); 
            }

            // One alternation of \b-bounded names finds every occurrence in a single pass, and the
            // word boundaries keep a name such as Id from matching inside IdCliente. An empty
            // alternation would match at every position, so the matches are read only when there
            // is at least one valid filter.
            MatchCollection matches = Regex.Matches(wherePattern, string.Join("|", validFilters.Select(a => string.Format(@"\b{0}\b", a.Name)).ToArray()));
            Dictionary<Match, string> matchReplacement = new Dictionary<Match, string>();

            if (validFilters.Count() > 0)
            {
                foreach ( Match m in matches)
                {
                    // An occurrence right after a dot is part of a qualified name in the pattern,
                    // such as T.Code, and is left as written.
                    if (m.Index == 0 || (m.Index > 0 && wherePattern[m.Index - 1] != '.'))
                    {
                        // First cannot fail, because every match is the name of some valid filter.
                        // Matching is case-sensitive, so the names in a forced pattern must be
                        // spelled exactly as the parameters are.
                        DataParameter par = validFilters.First(a => a.Name == m.Value);

                        // A null or DBNull value becomes a null test on the field instead of a
                        // comparison: NotEqual gives IS NOT NULL and every other operator gives IS
                        // NULL.
                        if (par.Value == null || par.Value == DBNull.Value)
                        {
                            matchReplacement.Add(m, par.FieldName + (par.Operator == Operator.NotEqual ? " IS NOT NULL" : " IS NULL"));
                            continue;
                        }

                        appExpr = string.Empty;

                        string value = string.Empty;
                        switch (par.Type)
                        {
                            case DataType.String:
                                // Quotes are doubled so the literal stays closed: it's becomes
                                // 'it''s'.
                                if (par.Value.ToString().IndexOf("'") != -1)
                                {
                                    value = ((string)(par.Value)).Replace("'", "''");
                                }
                                else
                                {
                                    value = par.Value.ToString();
                                }
                                 value = "'" + value + "'";
                                break;
                            case DataType.Date:
                                // Dates are written month/day/year with the invariant culture, so
                                // the text does not depend on the thread's culture.
                                value = "'" + ((DateTime)par.Value).ToString("MM/dd/yyyy", CultureInfo.InvariantCulture) + "'";
                                break;
                            default:
                                value = par.Value.ToString();
                                break;
                        }

                        appExpr = par.FieldName + " ";
                        switch (par.Operator)
                        {
                            case Operator.Equal:
                                appExpr += " = " + value;
                                break;
                            case Operator.GreatEqual:
                                appExpr += " >= " + value;
                                break;
                            case Operator.Greater:
                                appExpr += " > " + value;
                                break;
                            case Operator.Less:
                                appExpr += " < " + value;
                                break;
                            case Operator.LessEqual:
                                appExpr += " <= " + value;
                                break;
                            case Operator.Like:
                                // Like drops the closing character of the literal and appends %'.
                                // The string value abc, written as 'abc', becomes like 'abc%' and
                                // matches fields that start with abc.
                                appExpr += " like " + value.Substring(0, value.Length - 1) + "%'";
                                break;
                            case Operator.NotEqual:
                                appExpr += " <> " + value;
                                break;
                            default:
                                // Any other operator is written as its enum name between the field
                                // and the value.
                                appExpr += " " + par.Operator.ToString() + " " + value;
                                break;
                        }
                        matchReplacement.Add(m, appExpr);
                    }
                }

                // Replacements run from the highest index down, so growing or shrinking the text
                // never shifts the positions of matches not yet replaced.
                foreach (KeyValuePair<Match, string> kvp in matchReplacement.OrderByDescending(a => a.Key.Index))
                {
                    wherePattern = wherePattern.Remove(kvp.Key.Index, kvp.Key.Length).Insert(kvp.Key.Index, kvp.Value);
                }
                return wherePattern;
            }
            // Reached when no parameter is left after the first filter step; the result is then
            // empty, even with a forced pattern.
            return "";  
        }

        public static string ToDbWhereStatement(DataParameters filters)
        {
            // Null or empty input gives null here, not an empty string.
            if (filters == null || filters.Count == 0) return null;

            string wherePattern = null;
            string appExpr;

            IEnumerable<DataParameter> validFilters = filters.Cast<DataParameter>().Where(a => a.Name != "#USER_ORDERBY#" && a.Name != "#USER_ORDERBY_CRITERIA#" && !string.IsNullOrEmpty(a.FieldName)).ToList();

            if (!string.IsNullOrEmpty(filters.ForceWherePattern))
            {
                wherePattern = filters.ForceWherePattern;
            }
            else
            {
                wherePattern = string.Join(" AND ", validFilters.Select(a => a.Name).ToArray());
            }

            List<DataParameter> parametersToAppend = new List<DataParameter>();
            List<DataParameter> parametersToRemove = new List<DataParameter>();
            MatchCollection matches = Regex.Matches(wherePattern, string.Join("|", validFilters.Select(a => string.Format(@"\b{0}\b", a.Name)).ToArray()));
            Dictionary<Match, string> matchReplacement = new Dictionary<Match, string>();

            if (validFilters.Count() > 0)
            {
                foreach (Match m in matches)
                {
                    if (m.Index == 0 || (m.Index > 0 && wherePattern[m.Index - 1] != '.'))
                    {
                        DataParameter par = validFilters.First(a => a.Name == m.Value);

                        // A dotted FieldName is split on the parameter object itself, and the
                        // change stays after the call. FieldName "T.Code" with a blank TableName
                        // becomes FieldName Code and TableName T; a TableName that is already set
                        // is kept instead of the prefix.
                        if (par.FieldName.Contains("."))
                        {
                            string[] nameAndSchema = par.FieldName.Split('.');
                            par.FieldName = nameAndSchema[1];
                            if (string.IsNullOrWhiteSpace(par.TableName)) {
                                par.TableName = nameAndSchema[0];                            
                            }
                        }

                        string fieldExpr;
                        // Names that already hold brackets are used as they are, and others are
                        // bracketed: Code becomes [Code], and with table T it becomes [T].[Code].
                        if (par.FieldName.Contains("["))
                        {
                            fieldExpr = par.FieldName;
                        } else {
                            fieldExpr = string.Format("[{0}]", par.FieldName);
                        }

                        if (!string.IsNullOrEmpty(par.TableName))
                        {
                            if (par.TableName.Trim().Contains("[")) {
                                fieldExpr = string.Format("{0}.{1}", par.TableName, fieldExpr);
                            } else {
                                fieldExpr = string.Format("[{0}].{1}", par.TableName, fieldExpr);
                            }
                        }

                        switch (par.Operator)
                        {

                            case Operator.Equal:

                                // In SQL a comparison with NULL is never true, so a null Equal
                                // becomes a null test, and for strings an empty text counts as
                                // null too. The parameter is then dropped because no placeholder
                                // refers to it.
                                if(par.Value == null || par.Value == DBNull.Value)
                                {
                                    if (par.Type == DataType.String) {
                                        fieldExpr = "(" + fieldExpr + " IS NULL OR " + fieldExpr + " = '')";
                                    } else {
                                        fieldExpr += " IS NULL";
                                    }
                                    parametersToRemove.Add(par);
                                }
                                else
                                {
                                    fieldExpr += " = @" + par.Name;
                                }
                                
                                break;
                            case Operator.GreatEqual:
                                fieldExpr += " >= @" + par.Name;
                                break;
                            case Operator.Greater:
                                fieldExpr += " > @" + par.Name ;
                                break;
                            case Operator.Less:
                                fieldExpr += " < @" + par.Name;
                                break;
                            case Operator.LessEqual:
                                fieldExpr += " <= @" + par.Name;
                                break;
                            case Operator.Like:
                                fieldExpr += " like @" + par.Name;
                                break;
                            case Operator.NotEqual:
                                // Mirror of the Equal case: the field must be not null, and for
                                // strings also not empty.
                                if (par.Value == null || par.Value == DBNull.Value)
                                {
                                    if (par.Type == DataType.String) {
                                        fieldExpr = "(" + fieldExpr + " IS NOT NULL AND " + fieldExpr + " <> '')";
                                    } else {
                                        fieldExpr += " IS NOT NULL";
                                    }
                                    parametersToRemove.Add(par);
                                }
                                else
                                {
                                    fieldExpr += " <> @" + par.Name;
                                }
                                break;
                            // In, NotIn and Between are replaced by the numbered parameters the
                            // helpers create, so the original is dropped. For example, Ids with
                            // values 4 and 7 gives [Ids] IN (@Ids1, @Ids2).
                            case Operator.In:
                                fieldExpr += DefineDbWhereInClause(parametersToAppend, par);
                                parametersToRemove.Add(par);
                                break;
                            case Operator.NotIn:
                                fieldExpr += " NOT" + DefineDbWhereInClause(parametersToAppend, par);
                                parametersToRemove.Add(par);
                                break;
                            case Operator.Between:
                                fieldExpr += DefineDbWhereBetweenClause(parametersToAppend, par);
                                parametersToRemove.Add(par);
                                break;
                            case Operator.NotLike:
                                fieldExpr += " not like @" + par.Name;
                                break;
                            default:
                                fieldExpr += " " + par.Operator.ToString() + " @" + par.Name;
                                break;
                        }
                        matchReplacement.Add(m, fieldExpr);
                    }
                }

                foreach (KeyValuePair<Match, string> kvp in matchReplacement.OrderByDescending(a => a.Key.Index))
                {
                    wherePattern = wherePattern.Remove(kvp.Key.Index, kvp.Key.Length).Insert(kvp.Key.Index, kvp.Value);
                }

                // Changes to filters wait until after the loop. Removals run before additions, and
                // Add throws if a generated name such as Ids1 is already in the collection.
                parametersToRemove.ForEach(a => filters.Remove(a));
                parametersToAppend.ForEach(a => filters.Add(a));
            }
            // With no valid filters this returns the forced pattern, or an empty string,
            // unchanged.
            return wherePattern;
        }
   

        private static string DefineDbWhereBetweenClause(List<DataParameter> parametersToAppend, DataParameter par)
        {
            IList bothValues = par.Value as IList;

            if (bothValues == null || (bothValues != null && bothValues.Count != 2))
            {
                throw new Exception("La proprietà Value di un DataParameter da utilizzare con operatore Between deve essere un array di 2 posizioni");
            }
            DataParameter par1 = new DataParameter(par.Name + "_1", par.FieldName, par.TableName, par.Type, Operator.Between, bothValues[0]);
            DataParameter par2 = new DataParameter(par.Name + "_2", par.FieldName, par.TableName, par.Type, Operator.Between, bothValues[1]);

            parametersToAppend.Add(par1);
            parametersToAppend.Add(par2);

            return string.Format(" between @{0} and @{1} ", par1.Name, par2.Name);
        }

        /// <summary>
        /// Value must be enumerable with at least one item. Each item becomes a parameter named
        /// Name plus its 1-based position, keeping field, table, type and operator; the
        /// DataParameter constructor stores an enum item as its int.
        /// </summary>
        private static string DefineDbWhereInClause(List<DataParameter> parametersToAppend, DataParameter par)
        {
            IEnumerable values = par.Value as IEnumerable;
            if (values == null || (values != null && values.Cast<object>().Count() == 0))
            {
                throw new Exception("La proprietà Value di un DataParameter da utilizzare con operatore In deve essere un array valido");
            }
            string expr = " IN (";
            DataParameter dpArr = null;
            object[] arrValues = values.Cast<object>().ToArray();

            for (int i = 0; i < arrValues.Length; i++)
            {
                dpArr = new DataParameter(par.Name + ((i + 1).ToString()), par.FieldName, par.TableName, par.Type, par.Operator, arrValues[i]);
                parametersToAppend.Add(dpArr);

                if (i > 0)
                {
                    expr += ", ";
                }
                expr += string.Format("@{0}", dpArr.Name); ;
            }
            expr += ")";
            return expr;
        }
    }
}
