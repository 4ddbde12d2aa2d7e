namespace Pellarex.EstroAF
{
    /// <summary>
    /// Chiave con cui parte il browser di un codice (BrowserStartArg.Key): 1 = codice, 2 = chiave
    /// successiva (descrizione), come in UIUtility.BrowserStartPDC / BrowserStartAnagrafiche.
    /// </summary>
    public enum BrowserStartKeyEnum : short
    {
        /// <summary>Ricerca per codice (valore numerico).</summary>
        BSKActualKey = 1,

        /// <summary>Chiave successiva al codice (descrizione).</summary>
        BSKNextKey = 2,

        /// <summary>Ricerca per codice con caratteri jolly (testo conforme alla maschera del conto).</summary>
        BSKKeyWithWildCards = 1
    }
}
