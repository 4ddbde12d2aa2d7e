/*
 * Extension methods let callers treat a sequence of prima nota rows as a mutable row collection by
 * casting it to IList or IObservableSlave1N. The runtime collection must therefore implement both
 * interfaces, or the casts throw InvalidCastException.
 */
namespace Pellarex.Contabilita
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using Pellarex.Common;
    using Pellarex.Contabilita;
    using Pellarex.Enum;
    using Pellarex.EstroAF;

    public static class RigheContabiliExt
    {
        public static object CreateRow(this IEnumerable<PrimaNotaRigaContabileBase> istance)
        {
            return ((IObservableSlave1N)istance).CreateRow();
        }

        public static void Add(this IEnumerable<PrimaNotaRigaContabileBase> istance, object row)
        {
            ((IList)istance).Add(row);
        }

        public static void Add(this IEnumerable<PrimaNotaRigaContabileBase> istance, object row, int numeroRiga)
        {
            // A position past the end appends instead: with 3 rows, numeroRiga 5 calls the plain
            // Add, while numeroRiga 3 or less goes to the positional Add.
            if (numeroRiga > istance.Count())
            {
                istance.Add(row);
                return;
            }

            ((IObservableSlave1N)istance).Add(row, numeroRiga);
        }

        public static void Remove(this IEnumerable<PrimaNotaRigaContabileBase> istance, object row)
        {
            ((IList)istance).Remove(row);
        }

        public static void CheckValidationRules(this IEnumerable<PrimaNotaRigaContabileBase> istance, RowValidations rules, MessageList messageList)
        {
            ((IObservableSlave1N)istance).CheckValidationRules(rules, messageList);
        }
    }
}
