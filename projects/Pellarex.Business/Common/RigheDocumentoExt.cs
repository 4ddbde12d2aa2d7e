using Pellarex.EstroAF;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Pellarex.Common
{
    /// <summary>
    /// Extension di un IEnumerable di RigaDocumentoBase
    /// per poter utilizzare i metodi utili alla gestione delle righe
    /// di un documento stesso.
    /// </summary>
    public static class RigheDocumentoExt
    {
        /// <summary>
        /// Metodo di CreateRow.
        /// </summary>
        public static Object CreateRow(this IEnumerable<RigaDocumentoBase> istance)
        {
            // The sequence must be the collection object itself implementing IObservableSlave1N,
            // otherwise this cast throws InvalidCastException; the same holds for the IList casts
            // below.
            return ((IObservableSlave1N)istance).CreateRow();
        }

        /// <summary>
        /// Metodo di aggiunta in coda.
        /// </summary>
        public static void Add(this IEnumerable<RigaDocumentoBase> istance, Object row)
        {
            ((System.Collections.IList)istance).Add(row);
        }

        /// <summary>
        /// Metodo di aggiunta che preveda l'indicazione del numero di riga.
        /// </summary>
        public static void Add(this IEnumerable<RigaDocumentoBase> istance, Object row, Int32 numeroRiga)
        {
            // A position past the current count is appended at the end instead of being passed on
            // as an index; a position equal to the count still goes through the indexed add.
            if (numeroRiga > istance.Count())
                istance.Add(row);
            else
                ((IObservableSlave1N)istance).Add(row, numeroRiga);
        }

        /// <summary>
        /// Metodo di eliminazione di una riga.
        /// </summary>
        public static void Remove(this IEnumerable<RigaDocumentoBase> istance, Object row)
        {
            ((System.Collections.IList)istance).Remove(row);
        }

        /// <summary>
        /// Metodo di controllo delle regole di validazione
        /// di un documento e delle righe a questo correlate.
        /// </summary>
        public static void CheckValidationRules(this IEnumerable<RigaDocumentoBase> istance, RowValidations rules, MessageList messageList)
        {
            ((IObservableSlave1N)istance).CheckValidationRules(rules, messageList);
        }

    }
}
