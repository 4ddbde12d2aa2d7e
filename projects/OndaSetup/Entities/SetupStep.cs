namespace OndaSetup.Entities
{
    /// <summary>
    /// Lista degli step da svolgere
    /// </summary>
    public enum SetupStep
    {
        /// <summary>
        /// Schermata di benvenuto
        /// </summary>
        Welcome,
        
        /// <summary>
        /// Schermata dei prerequisiti
        /// </summary>
        Requirements,
        
        /// <summary>
        /// Schermata per informazioni su SQL Server
        /// </summary>
        SqlServerInfo,
        
        /// <summary>
        /// Schermata informazioni di installazione
        /// </summary>
        InstallInfo,
        
        /// <summary>
        /// Schermata per la licenza
        /// </summary>
        License,

        /// <summary>
        /// Schermata di conferma
        /// </summary>
        Confirmation,
        
        /// <summary>
        /// Schermata di "lavori in corso"
        /// </summary>
        Execution,
        
        /// <summary>
        /// Schermata di completamento
        /// </summary>
        Ending
    }
}
