namespace Pellarex.Enum
{
    /// <summary>
    /// DaProcessare is 0, so a status left unassigned reads as DaProcessare, never as InErrore.
    /// </summary>
    public enum TipoDynamicSignBook
    {
        /// <summary>
        /// Documento in attesa di elaborazione
        /// </summary>
        DaProcessare = 0,
        /// <summary>
        /// Documento in elaborazione
        /// </summary>
        InEsecuzione = 1,
        /// <summary>
        /// Documento elaborato e pronto per la firma
        /// </summary>
        Completata = 2,
        /// <summary>
        /// Documento trovato in errore durante l'elaborazione
        /// </summary>
        InErrore = 3
    }
}
