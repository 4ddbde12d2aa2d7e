/*
 * Walks a parsed lookup query and records whether its select list is one scalar expression, along
 * with that expression's source text, and adds a string parameter for each variable reference it
 * meets.
 */
using Microsoft.SqlServer.TransactSql.ScriptDom;
using System;
using System.Linq;

namespace Pellarex.EstroAF.Core
{
    public class TagSqlLookUpVisitors : TSqlFragmentVisitor
    {
        public TagSqlLookUpVisitors()
        {
            this.Parameters = new DataParameters();
        }
        public DataParameters Parameters { get; private set; }
        public bool IsScalarExpression { get; private set; }
        public string ScalarExpression { get; private set; }

        public override void ExplicitVisit(SelectStatement node)
        {
            if (node.QueryExpression is QuerySpecification query)
            {
                var l = query.SelectElements.OfType<SelectScalarExpression>();
                // True only when the list has exactly one item and that item is scalar, so a lone
                // star or a second column gives false.
                IsScalarExpression = l.Count() == 1 && query.SelectElements.Count == 1;
                if (IsScalarExpression)
                {
                    var expr = l.First();
                    ScalarExpression = String.Concat(query.ScriptTokenStream.Take(expr.LastTokenIndex + 1).Skip(expr.FirstTokenIndex).Select(a => a.Text));
                }
            }
            base.ExplicitVisit(node);
        }

        public override void ExplicitVisit(VariableReference node)
        {

            // Each visited reference adds a string-typed parameter, named as in the SQL, with a
            // null value.
            this.Parameters.Add(new DataParameter(node.Name, DataType.String, null));

            base.ExplicitVisit(node);
        }
    }
}
