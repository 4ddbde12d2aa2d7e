/*
 * Resolves methods, properties and attributes by name through reflection. Names are matched
 * case-insensitively, and members that share a name collapse to the first one reflection returns.
 * Property paths are dotted strings such as "Customer.Address.City", walked one segment at a time,
 * with each segment looked up on the type reached by the previous one. The optional levelUp drops
 * that many trailing segments, and -1 keeps the whole path. EvaluatePropertyPath uses the
 * type-based GetProperty on each segment to read the value at the end of a path.
 */
namespace Pellarex.EstroAF.Core
{
    using System;
    using System.Collections.Generic;
    using System.Reflection;
    using System.Linq;

    public static class ReflectionHelper
    {
        public static List<MethodInfo> GetMethods(Type type)
        {
            // Returns public instance methods, inherited ones included. Grouping by name keeps one
            // overload per name, the first in reflection's unspecified order, so a lookup by name
            // cannot choose a specific overload.
            return type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.FlattenHierarchy).GroupBy(a => a.Name).Select(b => b.First()).ToList();
        }

        public static MethodInfo GetMethod(Type type, string methodName)
        {
            // Both sides are lowercased before comparing. Returns null when no method matches, and
            // a null methodName throws.
            return GetMethods(type).Where(a => a.Name.ToLower() == methodName.ToLower()).FirstOrDefault();
        }

        public static PropertyInfo GetProperty(Type type, string propertyPath, int levelUp = -1)
        {
            var properties = propertyPath.Split('.');
            // levelUp 1 turns "A.B.C" into "A.B", so property B is returned. A levelUp larger than
            // the segment count leaves no segments, and the method returns null.
            if (levelUp != -1)
            {
                properties = properties.Take(properties.Length - levelUp).ToArray();
            }
            var currentType = type;
            PropertyInfo accessor = null;
            for (int i = 0; i < properties.Length; i++)
            {
                var currentProperty = properties[i];
                // Empty segments, as in "A..B" or with a leading dot, are skipped rather than
                // rejected.
                if (!string.IsNullOrEmpty(currentProperty))
                {
                    currentProperty = currentProperty.ToLower();
                    // Non-public properties are searched too. An unknown segment leaves accessor
                    // null: if it is the last segment the method returns null, otherwise the next
                    // line throws NullReferenceException.
                    accessor = GetProperties(currentType).FirstOrDefault(a => a.Name.ToLower() == currentProperty);
                    // The type advances only between segments, so the accessor of the last segment
                    // is the one returned.
                    if (i < properties.Length - 1)
                    {
                        currentType = accessor.PropertyType;
                    }
                }
            }

            return accessor;
        }

        /// <summary>
        /// Walks the path on an instance, reading each value alongside the type. With byValue the
        /// walk continues from the runtime type of each value, so properties declared only on a
        /// derived type are found. Once a value is null, the walk continues through declared types
        /// only. Unlike the type overload, an unknown segment throws here even when it is the last
        /// one.
        /// </summary>
        public static PropertyInfo GetProperty(object entity, string propertyPath, int levelUp = -1, bool byValue = false)
        {
            var properties = propertyPath.Split('.');
            if (levelUp != -1)
            {
                properties = properties.Take(properties.Length - levelUp).ToArray();
            }

            var currentEntity = entity;
            var currentType = entity.GetType();
            PropertyInfo accessor = null;
            for (int i = 0; i < properties.Length; i++)
            {
                var currentProperty = properties[i];
                if (!string.IsNullOrEmpty(currentProperty))
                {
                    currentProperty = currentProperty.ToLower();
                    accessor = GetProperties(currentType).FirstOrDefault(a => a.Name.ToLower() == currentProperty);
                    currentType = accessor.PropertyType;
                    if (currentEntity != null)
                    {
                        currentEntity = accessor.GetValue(currentEntity, null);
                        if (byValue && currentEntity != null)
                        {
                            currentType = currentEntity.GetType();
                        }
                    }
                }
            }

            return accessor;
        }

        /// <summary>
        /// Returns the value at the end of the path, or default(T) as soon as an intermediate value
        /// is null. Each segment is resolved with the case-insensitive type-based GetProperty, and
        /// an unknown segment throws. An empty path returns the entity itself when it fits T.
        /// </summary>
        public static T EvaluatePropertyPath<T>(object entity, string propertyPath, int levelUp = -1, bool byValue = false)
        {
            var properties = propertyPath.Split('.');
            if (levelUp != -1)
            {
                properties = properties.Take(properties.Length - levelUp).ToArray();
            }

            var currentEntity = entity;
            var currentType = entity.GetType();
            for (int i = 0; i < properties.Length; i++)
            {
                var currentProperty = properties[i];
                if (!string.IsNullOrEmpty(currentProperty))
                {
                    if (currentEntity == null)
                    {
                        return default(T);
                    }

                    var accessor = ReflectionHelper.GetProperty(currentType, currentProperty);
                    currentType = accessor.PropertyType;
                    currentEntity = accessor.GetValue(currentEntity, null);
                    if (byValue && currentEntity != null)
                    {
                        currentType = currentEntity.GetType();
                    }
                }
            }

            // The check uses the tracked type, which is the declared property type unless byValue
            // replaced it with the runtime type. Example: a property declared as object that holds
            // a string, read with T = string, yields null without byValue and the string with it.
            if (typeof(T).IsAssignableFrom(currentType))
            {
                return (T)currentEntity;
            }

            return default(T);
        }

        public static List<PropertyInfo> GetProperties(Type type)
        {
            // Includes non-public instance properties. A property redeclared with new in a derived
            // class appears more than once, and grouping by name keeps only the first one
            // returned.
            return type.GetProperties(BindingFlags.Public | BindingFlags.Instance | BindingFlags.NonPublic).GroupBy(a => a.Name).Select(b => b.First()).ToList();
        }

        public static List<PropertyInfo> GetPropertiesByAttribute<T>(Type type)
            where T : Attribute
        {
            // Keeps only the properties that carry T, searching with inherit set to true.
            return GetProperties(type).Select(a => new { PropertyInfo = a, Attribute = GetAttribute<T>(a) }).Where(b => b.Attribute != null).Select(a => a.PropertyInfo).ToList();
        }

        public static T GetAttribute<T>(PropertyInfo propertyInfo) where T : class
        {
            // Returns the first matching attribute, or null when there is none.
            return propertyInfo.GetCustomAttributes(typeof(T), true).FirstOrDefault() as T;
        }

        public static T GetAttribute<T>(FieldInfo fieldInfo) where T : class
        {
            return fieldInfo.GetCustomAttributes(typeof(T), true).FirstOrDefault() as T;
        }

        public static T GetAttributeByProperty<T>(Type type, string propertyName) where T : Attribute
        {
            // propertyName may be a dotted path. An unknown last segment gives null here, while an
            // unknown earlier segment throws inside GetProperty.
            var prop = GetProperty(type, propertyName);
            if (prop == null)
            {
                return null;
            }

            return GetAttribute<T>(prop);
        }

        /// <summary>
        /// Collects the T declared directly on the property's type and on each of its base types,
        /// stopping before object, and adds null for each type that lacks it. Example: a property
        /// of type Derived, where Derived inherits Base, yields two entries, one per class. Callers
        /// must skip the nulls, and an entry's index is its depth in the hierarchy.
        /// </summary>
        public static List<T> GetAttributes<T>(PropertyInfo propertyInfo) where T : Attribute
        {
            var currentType = propertyInfo.PropertyType;
            var typeAttributes = new List<T>();

            while (currentType != null && currentType != typeof(object))
            {
                var typeAttr = System.Reflection.CustomAttributeExtensions.GetCustomAttribute<T>(currentType, false);
                typeAttributes.Add(typeAttr);
                currentType = currentType.BaseType;
            }

            return typeAttributes;
        }
    }
}
