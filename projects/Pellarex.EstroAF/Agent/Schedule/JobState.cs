namespace Pellarex.Agent.Schedule
{
    /// <summary>
    /// Unknown is zero, so an uninitialised value reads as Unknown.
    /// </summary>
    public enum JobState
    {
        Unknown,
        /// <summary>
        /// Attesa della schedulazione
        /// </summary>
        Waiting,
        /// <summary>
        /// Schedulazione in esecuzione
        /// </summary>
        Running,
        /// <summary>
        /// Schedulazione disabilitata
        /// </summary>
        Disabled,
        /// <summary>
        /// Esecuzione forzata 
        /// (il job viene eseguito, poi riprende l'esecuzione automatica)
        /// </summary>
        ForceRunning,
        /// <summary>
        /// Esecuzione terminata con errore
        /// </summary>
        Failed

    }
}
