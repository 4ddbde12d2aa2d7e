namespace Pellarex.Enum
{
    /// <summary>
    /// Vuoto is 0, so an unset budget operation reads as Vuoto, not Variazione.
    /// </summary>
    public enum TipoOperazioneBudget
    {
        Vuoto = 0,

        Variazione = 1,

        Consuntivo = 2,

        /// <summary>
        /// Su richiesta del cliente tale funzionalità è stata dismessa.
        /// Non è stata rimossa completamente per non invalidare il file della documentazione funzionale, ma la sua generazione è stata disabilitata in fase di esportazione mediante prefisso visMagDAB
        /// </summary>
        DaBudgetEsistente = 3,
        Stampa = 4,
        Confronta = 5,
        Cancella = 6
    }
}
