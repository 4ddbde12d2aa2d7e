namespace OndaSetup.Properties
{
    /// <summary>
    /// Testi del setup mostrati all'utente (benvenuto, avvisi e conclusione della procedura)
    /// </summary>
    internal static class Resources
    {
        /// <summary>
        /// Testo di benvenuto dell'installazione o dell'aggiornamento
        /// </summary>
        internal static string InstallWelcomeText
        {
            get { return "Benvenuti nell'installazione di Onda Vision. La procedura installerà o aggiornerà Onda Vision su questo computer. Premere Avanti per proseguire."; }
        }

        /// <summary>
        /// Testo di benvenuto della disinstallazione
        /// </summary>
        internal static string UninstallWelcomeText
        {
            get { return "Benvenuti nella disinstallazione di Onda Vision. La procedura rimuoverà Onda Vision da questo computer. Premere Avanti per proseguire."; }
        }

        /// <summary>
        /// Avviso quando si sceglie di non installare l'ultima fix (il chiamante aggiunge la punteggiatura)
        /// </summary>
        internal static string InstallLatestFixWarning
        {
            get { return "Non verrà installata l'ultima fix disponibile di Onda Vision"; }
        }

        /// <summary>
        /// Avviso quando si sceglie di non inviare i dati di telemetria (il chiamante aggiunge la punteggiatura)
        /// </summary>
        internal static string SendTelemetryDataWarning
        {
            get { return "Non verranno inviati i dati di telemetria, utili a migliorare il prodotto e l'assistenza"; }
        }

        /// <summary>
        /// Invito a consultare il log, accodato ai messaggi di errore
        /// </summary>
        internal static string CheckLogMessage
        {
            get { return "Consultare il file di log per maggiori dettagli."; }
        }

        /// <summary>
        /// Testo conclusivo di un'installazione riuscita
        /// </summary>
        internal static string InstallSuccessEndingText
        {
            get { return "Installazione di Onda Vision completata con successo."; }
        }

        /// <summary>
        /// Testo conclusivo di una disinstallazione riuscita
        /// </summary>
        internal static string UninstallSuccessEndingText
        {
            get { return "Disinstallazione di Onda Vision completata con successo."; }
        }

        /// <summary>
        /// Testo conclusivo di una procedura non riuscita
        /// </summary>
        internal static string FailureEndingText
        {
            get { return "La procedura non è stata completata a causa di errori. Consultare il file di log per maggiori dettagli."; }
        }
    }
}
