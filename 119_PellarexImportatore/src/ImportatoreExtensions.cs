using System.Collections.Generic;

namespace Pellarex.Importatore
{
    /// <summary>
    /// Estensioni usate dall'importatore per comporre le liste delle proprietà escluse.
    /// </summary>
    public static class ImportatoreExtensions
    {
        /// <summary>
        /// Restituisce una sequenza di un solo elemento, item.
        /// </summary>
        public static IEnumerable<T> ToEnumerable<T>(this T item)
        {
            yield return item;
        }
    }
}
