/*
 * Gathers the TempTable and TempTable1N objects held in an entity's properties, picking properties
 * typed as IPagedData or IPagedData1N. Bindable entities are read through their type descriptor;
 * parameter entities through plain reflection.
 */
namespace Pellarex.EstroAF.Core
{
  using System.Collections.Generic;
  using System.ComponentModel;
  using System.Linq;
  using System.Reflection;

  public static class TempTableUtility
  {
    public static IEnumerable<TempTable> GetTempTableList(AbstractBindableEntity entity)
    {
      // The query is deferred, so properties are read each time the result is enumerated, and each
      // matching getter runs twice.
      return ((ICustomTypeDescriptor)entity)
        .GetProperties()
        .Cast<PropertyDescriptor>()
        .Where(a => typeof(IPagedData).IsAssignableFrom(a.PropertyType))
        .Where(a => a.GetValue(entity) is TempTable)
        .Select(a => a.GetValue(entity) as TempTable);
    }

    public static IEnumerable<TempTable1N> GetTempMasterSlaveList(AbstractBindableEntity entity)
    {
      return ((ICustomTypeDescriptor)entity)
        .GetProperties()
        .Cast<PropertyDescriptor>()
        .Where(a => typeof(IPagedData1N).IsAssignableFrom(a.PropertyType))
        .Where(a => a.GetValue(entity) is TempTable1N)
        .Select(a => (TempTable1N)a.GetValue(entity));
    }

    public static IEnumerable<TempTable> GetTempTableList(GenericParamEntity paramEntity)
    {
      if (paramEntity != null)
      {
        // ToList reads the values at once, and a property holding another IPagedData
        // implementation is dropped by the as-cast.
        return (from a in paramEntity.GetType().GetProperties() where typeof(IPagedData).IsAssignableFrom(a.PropertyType) select a.GetValue(paramEntity, null) as TempTable into b where b != null select b).ToList();
      }

      // A null entity yields an empty list.
      return new List<TempTable>();
    }

    public static IEnumerable<TempTable1N> GetTempMasterSlaveList(GenericParamEntity paramEntity)
    {
      if (paramEntity != null)
      {
        return (from a in paramEntity.GetType().GetProperties() where typeof(IPagedData1N).IsAssignableFrom(a.PropertyType) select a.GetValue(paramEntity, null) as TempTable1N into b where b != null select b).ToList();
      }

      return new List<TempTable1N>();
    }
  }
}
