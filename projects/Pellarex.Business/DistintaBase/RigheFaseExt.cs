/*
 * Extension methods let code that holds phase rows as IEnumerable<RigaFaseDistintaBase> create,
 * add, remove and validate rows by casting the sequence to IList or IObservableSlave1N.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using Pellarex.EstroAF;

namespace Pellarex.DistintaBase
{
  public static class RigheFaseExt
  {
    public static object CreateRow(this IEnumerable<RigaFaseDistintaBase> instance) => ((IObservableSlave1N)instance).CreateRow();
    public static void Add(this IEnumerable<RigaFaseDistintaBase> instance, object row) => ((IList)instance).Add(row);
    /// <summary>
    /// A sequence beyond the current count appends at the end; otherwise the positional Add is
    /// used. With 3 rows, 4 appends and 2 inserts by position.
    /// </summary>
    public static void Add(this IEnumerable<RigaFaseDistintaBase> instance, object row, int sequenza)
    {
      if (sequenza > instance.Count())
        instance.Add(row);
      else
        ((IObservableSlave1N)instance).Add(row, sequenza);
    }
    public static void Remove(this IEnumerable<RigaFaseDistintaBase> instance, object row) => ((IList)instance).Remove(row);
    public static void CheckValidationRules(this IEnumerable<RigaFaseDistintaBase> instance, RowValidations rules, MessageList messageList) => ((IObservableSlave1N)instance).CheckValidationRules(rules, messageList);
  }
}
