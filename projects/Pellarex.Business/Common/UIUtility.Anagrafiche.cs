namespace Pellarex.Common
{
    using System;
    using System.Text.RegularExpressions;

    using Pellarex.Enum;
    using Pellarex.EstroAF;

    /// <summary>
    /// Classe per callback di navigazione per le anagrafiche
    /// </summary>
    public static partial class UIUtility
    {
        /// <summary>
        /// Modifica chiave di ricerca browser in base al valore del campo
        /// </summary>
        /// <param name="arg">Argomenti di input per il browserStart</param>
        public static void BrowserStartAnagrafiche(BrowserStartArg arg)
        {
            var value = arg.CurrentText;
            // Blank text leaves Key unchanged, so the browser keeps its current search key.
            if (string.IsNullOrWhiteSpace(value))
            {
                return;
            }

            if (value.Length == 11 && new Regex(@"^(\d){11}$").IsMatch(value.ToUpper()))
            {
                arg.Key = 3; // Partita IVA
                return;
            }

            // Upper-casing first lets a tax code typed in lower case still match.
            if (value.Length == 16 && new Regex(@"^[A-Z]{6}\d{2}[A-Z]\d{2}[A-Z]\d{3}[A-Z]$").IsMatch(value.ToUpper()))
            {
                arg.Key = 4; // Codice fiscale
                return;
            }

            int i;
            // Numbers outside the int range, such as 3000000000, fail parsing and fall through to
            // key 2.
            if (int.TryParse(value, out i))
            {
                arg.Key = 1;
                return;
            }

            arg.Key = 2;
        }
    }
}
