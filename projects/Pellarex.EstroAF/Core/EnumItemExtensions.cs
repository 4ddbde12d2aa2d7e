using System;

namespace Pellarex.EstroAF.Core
{
    /// <summary>
    /// Accesso tipizzato alle proprietà comuni delle voci di una EnumCollection, lette e scritte
    /// attraverso IEnumItem.Get e IEnumItem.Set.
    /// </summary>
    public static class EnumItemExtensions
    {
        /// <summary>
        /// False quando la voce non ha lo stato di selezione.
        /// </summary>
        public static bool GetIsSelected(this IEnumItem item)
        {
            return Convert.ToBoolean(item.Get("IsSelected"));
        }

        public static void SetIsSelected(this IEnumItem item, bool isSelected)
        {
            item.Set("IsSelected", isSelected);
        }

        /// <summary>
        /// Valore intero della voce; 0 quando la voce non ha valore.
        /// </summary>
        public static int GetValue(this IEnumItem item)
        {
            return Convert.ToInt32(item.Get("Value"));
        }

        public static string GetText(this IEnumItem item)
        {
            return Convert.ToString(item.Get("Text"));
        }
    }
}
