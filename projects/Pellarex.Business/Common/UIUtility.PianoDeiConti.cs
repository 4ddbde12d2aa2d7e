namespace Pellarex.Common
{
    using System;
    using System.ComponentModel;

    using Pellarex.EstroAF;

    /// <summary>
    /// Utility per browser in UI
    /// </summary>
    public static partial class UIUtility
    {
        /// <summary>
        /// Eventualmente chiamata prima del browserstart del campo PiandeiConti per calcolare
        /// correttamente la maschera di input
        /// </summary>
        /// <param name="arg">
        /// Arg.
        /// </param>
        private static void BrowserStartPDC(BrowserStartArg arg, string mask)
        {
            var text = arg.CurrentText;
            // Blank text searches by account code (key 1).
            if (string.IsNullOrWhiteSpace(text))
            {
                arg.Key = 1;
                return;
            }

            // Sostituisco il punto con una 'p' perche il punto
            // non viene interpretato correttamente dal MaskedTextProvider in quanto
            // carattere di separazione decimale.
            mask = mask.Replace(".", "p");
            text = text.Replace(".", "p");

            // The mask is cut to the typed length so that a partly typed code still verifies. For
            // example, with mask 999.99 and text 12, the text is checked against 99. Text longer
            // than the mask fails and gets key 2.
            int lunghezzaEffettiva = text.Length <= mask.Length ? text.Length : mask.Length;

            var m4 = mask.Substring(0, lunghezzaEffettiva);
            var mp = new MaskedTextProvider(m4);
            if (mp.VerifyString(text))
            {
                arg.Key = 1; // Codice del conto
                return;
            }

            arg.Key = 2; // Descrizione del conto
        }

        public static void BrowserStartPDC(BrowserStartArg arg)
        {
            BrowserStartPDC(arg, CurrentUserContext.MaskConto(UserContext.Current));
        }

        /// <summary>
        /// Same rule, using the analytic-accounts mask.
        /// </summary>
        public static void BrowserStartPDCA(BrowserStartArg arg)
        {
            BrowserStartPDC(arg, CurrentUserContext.MaskContoAnalitica(UserContext.Current));
        }
    }
}
