/*
 * Decides whether a module is licensed for the current user by asking UserContextCore about its
 * numeric module code. A module whose text parses as a short is checked directly. Otherwise its
 * text is read as one or more comma-separated enum member names, which are mapped to codes through
 * a name-to-value dictionary built once from a fixed enum type.
 */
namespace Pellarex.EstroAF
{
  using System;
  using System.Collections.Generic;
  using System.Linq;
  using Pellarex.EstroAF.Core;

  public static class LicenseHelper
  {
    #region Fields
    private static object mSyncObject = new object();

    private static Dictionary<string, int> mMap = null;
    #endregion

    public static bool IsEnabled(object module)
    {
      string qualifiedName = LicenseEnumQualifiedName;

      // Cerco nella mappa
      var map = CreateMap(qualifiedName);
      short enabledModuleCode;
      if (short.TryParse(module.ToString(), out enabledModuleCode))
      {
        return UserContextCore.Current.IsModuleActive(enabledModuleCode);
      }
      else
      {
        // A flags enum value prints as "A, B"; each trimmed name is looked up, the first active
        // one returns true, and a name missing from the map throws KeyNotFoundException.
        string[] moduleEnumValues = module.ToString().Split(',').Select(a => a.Trim()).ToList().ToArray();
        foreach (string moduleEnumString in moduleEnumValues)
        {
          if (UserContextCore.Current.IsModuleActive(map[moduleEnumString]))
          {
            return true;
          }
        }
      }

      return false;
    }

    /// <summary>
    /// Built once under the lock from the enum's member names and integer values. The type must
    /// load, or TypeHelper.GetType throws.
    /// </summary>
    private static Dictionary<string, int> CreateMap(string licenseEnumQualifiedName)
    {
      lock (mSyncObject)
      {
        // Checked inside the lock so concurrent first calls build the map only once; every reader
        // also goes through this lock.
        if (mMap == null)
        {
          Type type = TypeHelper.GetType(licenseEnumQualifiedName);
          mMap = new Dictionary<string, int>();
          var values = Enum.GetValues(type);
          for (int i = 0; i < values.Length; i++)
          {
            var item = values.GetValue(i);
            mMap.Add(item.ToString(), (int)item);
          }
        }
      }

      return mMap;
    }

    private static string LicenseEnumQualifiedName
    {
      get
      {
        return "Pellarex.Enum.ModuliGestionali, UtilityGestionale";
      }
    }
  }
}
