/*
 * Builds a DataParameters list from a parameter entity. An auto-bindable entity hands back its own
 * ready list. Any other entity is read by reflection, adding one DataParameter for each
 * DataParameterAttribute on its properties, filtered by group and, where asked, by default value.
 */
using System;
using System.Reflection;

using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;

namespace Pellarex.EstroAF.Engines
{
	public static class AbstractParamEntityExtension
	{
		public static DataParameters GetDataParameters(this AbstractParamEntity instance)
		{
			// An empty group turns off group filtering in Convert, so every attributed property is
			// included.
			return GetDataParameters(instance, "");
		}

		public static DataParameters GetDataParameters(this AbstractParamEntity instance, String group)
		{
			// Auto-bindable entities return EngineParameters as is, and the group argument is not
			// applied to them.
			if (instance is IAutoBindableEntity)
			{
				return ((IAutoBindableEntity)instance).EngineParameters;
			}

			return instance.Convert(group);
		}

		private static DataParameters Convert(this AbstractParamEntity entity, String group)
		{
			DataParameters dataParameters = new DataParameters();

			Type entityType = entity.GetType();

			DataType dataType = DataType.Int;

			PropertyInfo[] properties = entityType.GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);

			foreach (PropertyInfo property in properties)
			{
				Object[] attributes = property.GetCustomAttributes(typeof(DataParameterAttribute), true);

				if (attributes == null || attributes.Length == 0)
				{
					continue;
				}

				foreach (DataParameterAttribute attribute in attributes)
				{
					if (attribute.IgnoreIfDefault)
					{
						Object value = property.GetValue(entity, null);

						// Skips an enum equal to its zero member, or any value that
						// IsDefaultValues reports as default.
						if ((value != null && (value.GetType().IsEnum && value.Equals(Enum.ToObject(value.GetType(), 0)))) || value.IsDefaultValues())
						{
							continue;
						}
					}

					if (String.IsNullOrEmpty(attribute.Name))
					{
						// The fallback name is written back onto the attribute object itself.
						attribute.Name = property.Name;
					}

					Boolean condition = false;

					// Groups match by substring: group "Head" matches an attribute Group
					// "Head,Rows", while an attribute with no Group matches only when group is
					// empty.
					if ((!String.IsNullOrEmpty(attribute.Group) && attribute.Group.IndexOf(group) != -1) || String.IsNullOrEmpty(group))
					{
						condition = true;
					}

					if (condition)
					{
						if (property.PropertyType.IsEnum)
						{
							dataType = DataType.Int;
						}
						else
						{
							dataType = DBHelper.GetDbColumnType(property.PropertyType);
						}

						dataParameters.Add(new DataParameter(attribute.Name, attribute.FieldName, attribute.TableName, dataType, attribute.Operator, property.GetValue(entity, null)));
					}
				}
			}

			return dataParameters;
		}
	}
}
