namespace OndaSetup.Entities
{
    /// <summary>
    /// Codici da restituire al termine dell'esecuzione
    /// </summary>
    public enum ExitCodes
    {
        /// <summary>
        /// Processo completato con successo
        /// </summary>
        Success = 0,

        /// <summary>
        /// Processo terminato a causa di un errore
        /// </summary>
        Failure = 1,

        /// <summary>
        /// Processo annullato
        /// </summary>
        Cancelled = 2,
        
        /// <summary>
        /// Setup bloccato in attesa di una risposta dall'utente. Impossibile proseguire
        /// </summary>
        Stuck = -1,

        /// <summary>
        /// Argomenti inseriti non validi
        /// </summary>
        InvalidArguments = -2,
        
        /// <summary>
        /// Eccezione non gestita durante il processo
        /// </summary>
        UnhandledException = -3,

    }
}
