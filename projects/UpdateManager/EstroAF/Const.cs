namespace Pellarex.EstroAF {
    public class Const {
        public const string APP_RESTART = "/RESTART";                   //Usato alla fine dell'applicazione per poter rilanciare l'applicazione
        public const string APP_UPDATE = "/UPDATE";                     //Specifica in fase di lancio dell'applicazione che viene eseguito un aggiornamento
        public const string APP_QUIETMODE = "/QUIET";                   //Usato per avviare l'applicazione in modalità silente
        public const string APP_SKIPDB = "/SKIPDB";                     //Usato per ignorare la fase di aggiornamento del database
        public const string APP_DOWNLOAD_LAST_FIX = "/INSTALLLASTFIX";  //Usato in fase di lancio per forzare l'installazione dell'ultima patch disponibile
        public const string APP_FROM_CLOUD = "/FROMCLOUD";              //Usato per chiarire che l'aggiorno arriva dal cloud
        /// <summary>
        /// Ends with '=' so the folder follows in the same argument, e.g. /LOGPATH=C:\Logs; match
        /// by prefix, not equality.
        /// </summary>
        public const string LOG_PATH = "/LOGPATH=";                     //Usato per scrivere l'esito dell'aggiornamento su una specifica cartella
        public const string APP_INSTALLPACKAGE = "/INSTALLPACKAGE";     //Usato per avviare una cartella zip/rar contente un aggiornamento
        /// <summary>
        /// Same form as LOG_PATH: the package location follows the '=' in one argument.
        /// </summary>
        public const string PACKAGE_PATH = "/PACKAGE=";                 //Usato per specificare il percorso da cui recuperare il pacchetto da installare
    }
}
