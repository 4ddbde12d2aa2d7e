namespace Pellarex.EstroAF.Core
{
    /// <summary>
    /// Tipologia dell'anagrafica associata ai template di stampa inviati per mail.
    /// </summary>
    public enum TipologiaAnagrafica
    {
        /// <summary>
        /// L'intestatario del documento, cioè il cliente (TipoAnagrafica = 1 nelle tabelle).
        /// </summary>
        CONTRAENTE = 1,
    }
}
