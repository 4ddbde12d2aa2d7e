namespace Pellarex.EstroAF.Core
{
    /// <summary>
    /// Moduli di licenza del framework, per posizione nella stringa ModuleInfo letta da
    /// IUserContext.IsModuleActive.
    /// </summary>
    public enum EstroModules
    {
        /// <summary>
        /// Documentale aziendale (documenti della ditta, allegati DMS alle mail).
        /// </summary>
        Documentale = 92,
        /// <summary>
        /// Archiviazione DMS (ricerca documenti, documenti liberi).
        /// </summary>
        Archiviazione = 95,
        /// <summary>
        /// Sicurezza (gruppi e permessi degli utenti), la posizione che IUserContext.SecurityEnabled legge.
        /// </summary>
        Sicurezza = 99,
    }
}
