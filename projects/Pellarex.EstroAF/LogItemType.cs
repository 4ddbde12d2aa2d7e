namespace Pellarex.EstroAF
{
    using System;

    /// <summary>
    /// Possibili tipi di log
    /// </summary>
    public enum LogItemType
    {
        /// <summary>
        /// no type
        /// </summary>
        None = 0,
        /// <summary>
        /// Eccezione generica
        /// </summary>
        Exception = 10,
        /// <summary>
        /// Errore nella risoluzione di un assembly a runtime
        /// </summary>
        AssemblyResolve = 30,

        /// <summary>
        /// Messaggio generico
        /// </summary>
        Message = 100,
        /// <summary>
        /// Messaggi di sicurezza
        /// </summary>
        Security = 200,
        /// <summary>
        /// Messaggi di licenza
        /// </summary>
        License = 300,

        /// <summary>
        /// Messaggio log di inizio attività WCF
        /// </summary>
        WCFActivityStart = 20,
        /// <summary>
        /// Messaggio log di parametri attività WCF
        /// </summary>
        WCFActivityParams = 21,
        /// <summary>
        /// Messaggio log di fine attività WCF
        /// </summary>
        WCFActivityEnd = 22,
        /// <summary>
        /// Messaggio di eccezione durante esecuzioninetr WCF
        /// </summary>
        WCFActivityFault = 23,
        /// <summary>
        /// Messaggio log di compressione attività WCF
        /// </summary>
        WCFActivityCompress = 24,

        /// <summary>
        /// creazione UserContext
        /// </summary>
        UserContextCreate = 400,
        /// <summary>
        /// Esecuzione in un UserContext
        /// </summary>
        UserContextCurrent = 401,

        /// <summary>
        /// messaggio log di inizio misurazione performance
        /// </summary>
        PerformanceStart = 500,
        /// <summary>
        /// messaggio log di fine misurazione performance
        /// </summary>
        PerformanceStop = 501,
    }
}
