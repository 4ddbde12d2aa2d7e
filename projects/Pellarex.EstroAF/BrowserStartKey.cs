namespace Pellarex.EstroAF
{
    /// <summary>
    /// Valori di BrowserStartArg.Key scelti dal manager prima di aprire il browser di un codice
    /// (key 1 = codice, key 2 = descrizione, come in UIUtility.BrowserStartPDC; 0 = nessuna chiave).
    /// </summary>
    public static class BrowserStartKey
    {
        /// <summary>Nessuna chiave: il browser non parte.</summary>
        public const short AbortBrowserStart = 0;

        /// <summary>Ricerca per codice (solo cifre).</summary>
        public const short InsertOnlyDigit = 1;

        /// <summary>Ricerca per descrizione (qualsiasi carattere).</summary>
        public const short InsertAnyChar = 2;
    }
}
