namespace Pellarex.Common
{
    using System;
    using System.ComponentModel;
    using Pellarex.Enum;
    using Pellarex.EstroAF;

    /// <summary>
    /// Utility per browser in UI
    /// </summary>
    public static partial class UIUtility
    {
        /// <summary>
        /// Always searches by key 2, whatever was typed.
        /// </summary>
        public static void BrowserStartStatoOfferte(BrowserStartArg arg)
        {
            arg.Key = 2;
        }

        public static void BrowserStartProdottiClientiFornitori(string valDigitato,TipoControparte tipoClienteFornitore, ref short chiave)
        {
            // Blank input sets key 1, but the switch below still replaces it for Fornitore (3) and
            // Varia (4). Cliente keeps 1.
            if (string.IsNullOrWhiteSpace(valDigitato))
            {
                chiave = 1;   // Codice articolo/servizio libero
            }

            switch (tipoClienteFornitore)
            {
                case TipoControparte.Cliente:
                    // For Cliente only keys 1 and 2 are kept, and any higher key becomes 1.
                    if (chiave >2) // Nessuna chiave o protocollo
                    {
                        chiave = 1;
                    }
                    break;

                case TipoControparte.Fornitore:
                    chiave = 3;
                    break;

                case TipoControparte.Varia:
                    chiave = 4;
                    break;
            }
        }

        /// <summary>
        /// Modifica chiave di ricerca browser in base al valore del campo
        /// </summary>
        /// <param name="arg">Argomenti di input per il browserStart</param>
        public static void BrowserStartFamiglia(BrowserStartArg arg)
        {
        }

        /// <summary>
        /// Modifica chiave di ricerca browser in base al valore del campo
        /// </summary>
        /// <param name="arg">Argomenti di input per il browserStart</param>
        public static void BrowserStartClasse(BrowserStartArg arg)
        {
        }

        /// <summary>
        /// Modifica chiave di ricerca browser in base al valore del campo
        /// </summary>
        /// <param name="arg">Argomenti di input per il browserStart</param>
        public static void BrowserStartNatura(BrowserStartArg arg)
        {
        }

        /// <summary>
        /// Modifica chiave di ricerca browser in base al valore del campo
        /// </summary>
        /// <param name="arg">Argomenti di input per il browserStart</param>
        public static void BrowserStartMarca(BrowserStartArg arg)
        {
        }
        
        /// <summary>
        /// Modifica chiave di ricerca browser in base al valore del campo
        /// </summary>
        /// <param name="arg">Argomenti di input per il browserStart</param>
        public static void BrowserStartModello(BrowserStartArg arg)
        {
        }

        /// <summary>
        /// Modifica chiave di ricerca browser in base al valore del campo
        /// </summary>
        /// <param name="arg">Argomenti di input per il browserStart</param>
        public static void BrowserStartDistintaBase(BrowserStartArg arg)
        {
            // Always searches by key 2, whatever was typed.
            arg.Key = 2;
        }

        public static void BrowserStartPDCAggregato(BrowserStartArg arg)
        {
            // Uses the consolidated-account mask instead of the one used by BrowserStartPDC.
            BrowserStartPDCAggregato(arg, CurrentUserContext.MaskContoConsolidato(UserContext.Current));
        }

        private static void BrowserStartPDCAggregato(BrowserStartArg arg, string mask)
        {
            // Without a mask there is nothing to verify against, so the code key 1 is chosen
            // before the text is even read.
            if (string.IsNullOrEmpty(mask))
            {
                arg.Key = 1;
                return;
            }

            var text = arg.CurrentText;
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

            // Same prefix check as BrowserStartPDC. With mask 99.999 and typed 12.3, the text 12p3
            // is compared against 99p9 and matches, which gives key 1.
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
    }
}
