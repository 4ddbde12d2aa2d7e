/*
 * Copies public properties from one object to another by emitting a dynamic method that calls each
 * matching getter and setter. One such method is built per source type, target type and
 * ignored-name list, and is cached in CacheManager. Properties match when names and types are
 * identical, the source is readable, the target is writable, neither is indexed, and the type is a
 * value type or string. The cached delegate then copies extension values whose names both objects
 * define.
 */
namespace Pellarex.EstroAF
{
  using System;
  using System.Collections;
  using System.Collections.Generic;
  using System.Linq;
  using System.Reflection;
  using System.Reflection.Emit;
  using Pellarex.EstroAF.Core;

  internal class PropertyMap
  {
    public PropertyInfo SourceProperty { get; set; }
    public PropertyInfo TargetProperty { get; set; }
  }

  public static class EntityMapper
  {
    private delegate void CopyPublicPropertiesDelegate(object source, object target);

    private static CopyPublicPropertiesDelegate MapTypes(Type sourceType, Type targetType, List<string> propertiesIgnored)
    {
      // The key is "Source>Target>hash", with the hash taken from the ignored names joined by "|",
      // so a null list and an empty list share a key while ["A","B"] and ["B","A"] do not.
      var key = MakeKey(sourceType, targetType, propertiesIgnored);
      if (CacheManager.ContainsKey(typeof(EntityMapper), key))
      {
        return CacheManager.Get<CopyPublicPropertiesDelegate>(typeof(EntityMapper), key);
      }

      IList<PropertyMap> maps = GetMatchingProperties(sourceType, targetType);
      var copyProperties = MapTypes(maps, sourceType, targetType, propertiesIgnored);
      // Extended properties are copied on each call after the emitted ones; they live in the
      // instances' Extensions, not in the types' properties.
      CopyPublicPropertiesDelegate copyWithExtensions = (x, y) =>
      {
        copyProperties(x, y);

        // Copia proprietà estese
        CopyExtendedProperties(x, y);
      };

      CacheManager.Add(typeof(EntityMapper), key, copyWithExtensions);

      return copyWithExtensions;
    }

    private static string MakeKey(Type sourceType, Type targetType, List<string> propertiesIgnored)
    {
      var ignored = string.Join("|", (propertiesIgnored ?? new List<string>()).ToArray());
      return string.Format("{0}>{1}>{2}", sourceType.ToString(), targetType.ToString(), ignored.GetHashCode());
    }

    public static void Copy(object source, object target)
    {
      MapTypes(source.GetType(), target.GetType(), new List<string>()).Invoke(source, target);
    }

    public static void Copy(object source, object target, List<string> propertiesIgnored)
    {
      MapTypes(source.GetType(), target.GetType(), propertiesIgnored).Invoke(source, target);
    }

    private static CopyPublicPropertiesDelegate MapTypes(IList<PropertyMap> maps, Type sourceType, Type targetType, List<string> propertiesIgnored)
    {
      Type[] method_type_parameters = { typeof(object), typeof(object) };
      Module module_to_contain_method = typeof(EntityMapper).Module;
      DynamicMethod dynamicMethod = new DynamicMethod("DynamicCopy", null, method_type_parameters, module_to_contain_method);
      ILGenerator il = dynamicMethod.GetILGenerator();
      // j counts processed maps so that a failure while emitting names the property it occurred
      // on.
      int j = 0;
      try
      {
        foreach (PropertyMap map in maps)
        {
          MethodInfo targetSetMethod = map.TargetProperty.GetSetMethod();
          if (targetSetMethod != null)
          {
            // Ignored names match the target property case-insensitively; a target with no public
            // setter is left out as well, even if CanWrite was true.
            if (propertiesIgnored == null || !propertiesIgnored.Exists(s => s.ToLower() == map.TargetProperty.Name.ToLower()))
            {
              // The stack holds the target and then the source getter's result, so the setter is
              // called on the target with that value.
              il.Emit(OpCodes.Ldarg_1);
              il.Emit(OpCodes.Ldarg_0);
              il.EmitCall(OpCodes.Callvirt, map.SourceProperty.GetGetMethod(), null);
              il.EmitCall(OpCodes.Callvirt, targetSetMethod, null);
            }
          }

          j++;
        }
      }
      catch (Exception ex)
      {
        PropertyMap mapError = maps[j];
        throw new Exception(string.Format("EntityMapper: problemi su property {0}", mapError.SourceProperty.Name), ex);
      }

      // With no matching properties the method is only this return, and the delegate does nothing
      // but the extension copy.
      il.Emit(OpCodes.Ret);

      return (CopyPublicPropertiesDelegate)dynamicMethod.CreateDelegate(typeof(CopyPublicPropertiesDelegate));
    }

    private static IList<PropertyMap> GetMatchingProperties(Type sourceType, Type targetType)
    {
      PropertyInfo[] sourceProperties = sourceType.GetProperties();
      PropertyInfo[] targetProperties = targetType.GetProperties();

      // Every source-target pair is compared, so an int Id on both types is mapped, while an int
      // Id going to a long Id, or a List property, is not.
      var properties = (from s in sourceProperties
                        from t in targetProperties
                        where
                                                                s.Name == t.Name && s.CanRead && t.CanWrite && s.PropertyType == t.PropertyType &&
                                                                s.GetIndexParameters().Length == 0 && t.GetIndexParameters().Length == 0 &&
                                                                                                       ((s.PropertyType.IsValueType && t.PropertyType.IsValueType) || (s.PropertyType == typeof(string) && t.PropertyType == typeof(string)))
                        select new PropertyMap { SourceProperty = s, TargetProperty = t });

      return properties.ToList();
    }

    public static void CopyExtendedProperties(object source, object target)
    {
      var s = source as IEntityExtensions;
      var t = target as IEntityExtensions;
      if (s != null && t != null)
      {
        // Both sides must be extended and have definitions; the loop follows the source
        // definitions and skips names the target's Extensions lack.
        if (s.IsExtended && s.Definitions != null && t.IsExtended && t.Definitions != null)
        {
          foreach (var d in s.Definitions)
          {
            if (t.Extensions.Contains(d.Name))
            {
              t.Extensions[d.Name] = s.Extensions[d.Name];
            }
          }
        }
      }
    }
  }
}
