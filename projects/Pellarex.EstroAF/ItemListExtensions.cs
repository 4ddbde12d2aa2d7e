using Pellarex.EstroAF.Items;

namespace Pellarex.EstroAF
{
    /// <summary>
    /// Valori nascosti e in sola lettura dei combo sugli enum (HiddenValues, ReadonlyValues): gli
    /// item di un enum hanno come Id il valore numerico scritto come testo, quindi un valore
    /// passato come numero vale quanto il suo testo ("3" per 3).
    /// </summary>
    public static class ItemListExtensions
    {
        public static void Add(this ItemList<string> list, int value)
        {
            list.Add(value.ToString());
        }

        public static void Remove(this ItemList<string> list, int value)
        {
            list.Remove(value.ToString());
        }

        public static void Add(this ItemList<string> list, System.Enum value)
        {
            list.Add(System.Convert.ToInt64(value).ToString());
        }

        public static void Remove(this ItemList<string> list, System.Enum value)
        {
            list.Remove(System.Convert.ToInt64(value).ToString());
        }

        public static bool Contains(this ItemList<string> list, int value)
        {
            return list.Contains(value.ToString());
        }
    }
}
