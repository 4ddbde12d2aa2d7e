using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;

namespace Pellarex.EstroAF.Core
{
	/// <summary>
	/// Crea espressioni lambda da usare in funzioni LINQ Where e Any
	/// </summary>
	public static class LinqHelper
	{
		/// <summary>
		/// Crea la lambda-espressione da usare nella funzioneWhere o Any
		/// </summary>
		/// <remarks>es. status.Where(a => a.UserID == "890E4B62-7913-E011-91DC-0019B973CE8A" && a.SourceSystemID == "8BC3BEF0-7417-E011-91DC-0019B973CE8A")</remarks>
		/// <param name="conditions">Collection of condition to be applied to AbstractBindableEntity data model</param>
		public static Delegate CreatePredicate(Type entityType, List<LinqCondition> conditions)
		{
			// Builds a delegate taking one entityType argument and returning bool; every condition
			// is joined with AND. An empty conditions list leaves no body, and Expression.Lambda
			// throws.
			var param = Expression.Parameter(entityType, "a");
			var props = entityType.GetProperties();
			PropertyInfo prop = null;
			Type propType = null;
			Expression exp1 = null;
			Expression exp2 = null;
			Expression compare = null;
			Expression totalExpression = null;

			foreach (LinqCondition condition in conditions)
			{
				//l'oggetto contiene davvermente la proprieta di ordinamento ?
				prop = props.FirstOrDefault(a => a.Name.ToLower() == condition.Property.ToLower());
				// Property names match ignoring case. When no property matches, an
				// IEntityExtensions entity reads the value through the Extensions indexer, keyed
				// by the condition name as given.
				if (prop != null)
				{
					exp1 = Expression.Property(param, prop.Name);
					propType = prop.PropertyType;
				}
				else if (typeof(IEntityExtensions).IsAssignableFrom(entityType))
				{
					//verifico se il tipo implementa l'interfaccia IEntityExtensions
					// per il supporto agli attributi personalizzati
					prop = props.FirstOrDefault(a => a.Name == "Extensions");
					if (prop != null)
					{
						exp1 = Expression.Property(param, prop.Name);
						MethodInfo mi = typeof(ExtensionsStorage).GetMethod("get_Item", new Type[] { typeof(string) });
						exp1 = Expression.Call(exp1, mi, Expression.Constant(condition.Property));
						// The indexer returns object, so the column type is unknown until run
						// time.
						propType = typeof(object);
					}
				}
				else
				{
					throw new Exception("Condizione non applicabile");
				}

				exp2 = CreateRightSideExpression(propType, condition);
				// An object value is cast with Convert.To plus the runtime type name of Value, so
				// both sides compare as one type. For example, an Int32 value calls
				// Convert.ToInt32(object). Like and NotLike skip this because they compare
				// strings.
				if (propType == typeof(object) && condition.Operator != Operator.Like && condition.Operator != Operator.NotLike)
				{
					//se la colonna è un object potrebbe contenere un valore che non e non ha lo stesso tipo della condizione
					//Porto il valore di exp 1 al tipo giusto
					Type valueType = condition.Value != null ? condition.Value.GetType() : null;
					MethodInfo miConvert = valueType != null ? typeof(Convert).GetMethod("To" + valueType.Name, new Type[] { propType }) : null;
					if (miConvert != null)
					{
						exp1 = Expression.Call(miConvert, exp1);
					}
					else if (valueType != null)
					{
						// Types without a Convert.To method are cast directly, nullable for value types.
						Type targetType = valueType.IsValueType ? typeof(Nullable<>).MakeGenericType(valueType) : valueType;
						exp1 = Expression.Convert(exp1, targetType);
						exp2 = Expression.Constant(condition.Value, targetType);
					}
				}
				compare = CreateOperatorExpression(propType, exp1, exp2, condition);

				if (totalExpression == null)
				{
					totalExpression = compare;
				}
				else
				{
					// Expression.And on two bools is a logical AND that does not short-circuit, so
					// every condition is evaluated.
					totalExpression = Expression.And(totalExpression, compare);
				}
			}

			// Returns an untyped Delegate, so callers must cast it to the matching Func or use
			// DynamicInvoke.
			return Expression.Lambda(totalExpression, param).Compile();
		}

		private static Expression CreateRightSideExpression(Type propType, LinqCondition condition)
		{
			Expression exp2;
			// Like on a non-string column compares text, so the value becomes a string.
			if (condition.DataType == DataType.String && propType != typeof(string)
				&& (condition.Operator == Operator.Like || condition.Operator == Operator.NotLike))
			{
				//caso sotituzione di caratteri 
				exp2 = Expression.Constant(ConvertHelper.ToType(condition.Value, typeof(string)));
			}
			else if (condition.DataType == DataType.Boolean && propType == typeof(TempTableColumnIsSelected))
			{
				// This column type is built from 1 or 0 rather than from the bool itself.
				if (Convert.ToBoolean(condition.Value))
				{
					exp2 = Expression.Constant(ConvertHelper.ToType(1, propType));
				}
				else
				{
					exp2 = Expression.Constant(ConvertHelper.ToType(0, propType));
				}
			}
			else
			{
				// The value is converted to the column type because the comparison expressions
				// need operands of matching types.
				exp2 = Expression.Constant(ConvertHelper.ToType(condition.Value, propType));
			}

			return exp2;
		}

		private static Expression CreateOperatorExpression(Type propType, Expression exp1, Expression exp2, LinqCondition condition)
		{
			Expression compare;
			switch (condition.Operator)
			{
				case Operator.NotEqual:
					compare = Expression.NotEqual(exp1, exp2);
					break;
				case Operator.Greater:
					compare = Expression.GreaterThan(exp1, exp2);
					break;
				case Operator.GreatEqual:
					compare = Expression.GreaterThanOrEqual(exp1, exp2);
					break;
				case Operator.Less:
					compare = Expression.LessThan(exp1, exp2);
					break;
				case Operator.LessEqual:
					compare = Expression.LessThanOrEqual(exp1, exp2);
					break;
				case Operator.Like:
				case Operator.NotLike:
					//Simula un %like% di sql
					exp2 = Expression.Constant(Convert.ToString(condition.Value).ToLower());
					// Both sides are lowercased. Only the pattern "%{0}%" gives Contains; any
					// other pattern, null included, gives StartsWith.
					MethodInfo miLike = null;
					if (condition.LikePattern == "%{0}%")
					{
						miLike = typeof(string).GetMethod("Contains", new Type[] { typeof(string) }, null);
					}
					else
					{
						miLike = typeof(string).GetMethod("StartsWith", new Type[] { typeof(string) }, null);
					}
					compare = Expression.Call(Expression.Call(Expression.Call(typeof(Convert).GetMethod("ToString", new Type[] { propType }), exp1), typeof(string).GetMethod("ToLower", Type.EmptyTypes)), miLike, exp2);
					if (condition.Operator == Operator.NotLike)
					{
						compare = Expression.Not(compare);
					}


					// Condition evaluates only the chosen branch, so ToLower never runs on a null
					// string. A null or empty value yields false for both Like and NotLike.
					if (propType == typeof(string))
					{
						//se è una stringa ritorno false se il dato è nullo o vuoto
						compare = Expression.Condition(Expression.Call(typeof(string).GetMethod("IsNullOrEmpty", new Type[] { typeof(string) }, null), exp1), Expression.Constant(false), compare);
					}
					break;
				case Operator.In:
					throw new Exception("Operatore 'in' non supportato");
				case Operator.Between:
					// Both bounds are inclusive. OtherValue is used as given, not converted, so it
					// must already have the column type, or LessThanOrEqual throws.
					if (condition.OtherValue != null)
					{
						compare = Expression.GreaterThanOrEqual(exp1, exp2);
						exp2 = Expression.Constant(condition.OtherValue);
						compare = Expression.And(compare, Expression.LessThanOrEqual(exp1, exp2));
					}
					else
					{
						throw new Exception("Operatore 'between' richiede due valori");
					}
					break;
				case Operator.Equal:
					// Only Equal treats an empty string as also matching null; NotEqual compares
					// as is.
					if (propType == typeof(string))
					{
						//il confronto con una stringa vuota vale anche per il dato nullo
						ConstantExpression constant = exp2 as ConstantExpression;
						if (constant != null && Convert.ToString(constant.Value) == "")
						{
							compare = Expression.Call(typeof(string).GetMethod("IsNullOrEmpty", new Type[] { typeof(string) }, null), exp1);
							break;
						}
					}
					compare = Expression.Equal(exp1, exp2);
					break;
				// Any operator not listed falls back to equality.
				default:
					compare = Expression.Equal(exp1, exp2);
					break;
			}

			return compare;
		}

		/// <summary>
		/// Crea la lambda-espressione da usare nella funzioneWhere o Any
		/// </summary>
		/// <remarks>es. status.Where(a => a.UserID == "890E4B62-7913-E011-91DC-0019B973CE8A" && a.SourceSystemID == "8BC3BEF0-7417-E011-91DC-0019B973CE8A")</remarks>
		/// <param name="view" type="DataView">DataView di tabelle convenzionali</param>
		/// <param name="conditions">Collection of condition to be applied to DataView</param>
		public static Delegate CreatePredicate(DataView view, List<LinqCondition> conditions)
		{
			Expression exp1 = null;
			Expression exp2 = null;
			Expression compare = null;
			Expression totalExpression = null;
			ParameterExpression param = Expression.Parameter(typeof(DataRowView), "a");
			Type propType = null;
			// GetField is made generic per column, so the read value carries the column's
			// DataType.
			MethodInfo miGetfield = typeof(DataTableHelper).GetMethod("GetField", new Type[] { typeof(DataRowView), typeof(string) });

			foreach (LinqCondition condition in conditions)
			{
				// A column name missing from the table fails here.
				propType = view.Table.Columns[condition.Property].DataType;
				exp1 = Expression.Call(miGetfield.MakeGenericMethod(new Type[] { propType }), param, Expression.Constant(condition.Property, typeof(string)));
				exp2 = CreateRightSideExpression(propType, condition);
				compare = CreateOperatorExpression(propType, exp1, exp2, condition);

				if (totalExpression == null)
				{
					totalExpression = compare;
				}
				else
				{
					totalExpression = Expression.And(totalExpression, compare);
				}

			}

			return Expression.Lambda(totalExpression, param).Compile();
		}

	}
}
