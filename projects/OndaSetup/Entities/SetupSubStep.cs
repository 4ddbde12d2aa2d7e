namespace OndaSetup.Entities
{
    /// <summary>
    /// Lista degli step eseguiti dalla routine di setup
    /// </summary>
    public enum SetupSubStep
    {
        /// <summary>
        /// None comes first, with the value 0, so default(SetupSubStep) is None. The values follow
        /// declaration order: inserting a member renumbers every later one.
        /// </summary>
        None,

        /// <summary>
        /// Controlla se la versione di Windows nella macchina è supportata da Onda
        /// </summary>
        CheckWindowsVersion,

        /// <summary>
        /// Controlla se la versione .Net Framework soddisfi i requisiti minimi di Onda
        /// </summary>
        CheckNetFrameworkVersion,

        /// <summary>
        /// Controlla ed installa l'aggiornamento richiesto
        /// </summary>
        CheckUpgrade,

        /// <summary>
        /// Controlla i requisiti per la disinstallazione
        /// </summary>
        CheckUninstall,

        /// <summary>
        /// Controlla la connessione a SQL Server e le credenziali di accesso
        /// </summary>
        CheckSqlServerConnection,

        /// <summary>
        /// Controlla la cartella di installazione
        /// </summary>
        CheckSetupFolder,

        /// <summary>
        /// Controlla la licenza
        /// </summary>
        CheckLicensePath,

        /// <summary>
        /// Legge la licenza
        /// </summary>
        ReadLicense,

        /// <summary>
        /// Legge i requisiti
        /// </summary>
        ReadRequirements,

        /// <summary>
        /// Installa i requisiti su cui si basa Onda
        /// </summary>
        InstallRequirements,

        /// <summary>
        /// Esegue l'installazione di Onda
        /// </summary>
        Execution
    }
}
