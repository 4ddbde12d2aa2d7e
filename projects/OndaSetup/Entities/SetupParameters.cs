using Pellarex.EstroAF;
using Pellarex.EstroAF.Interfaces;
using System.Linq;
using OndaSetup.Properties;

namespace OndaSetup.Entities
{
    /// <summary>
    /// Entità da utilizzare per la verifica dei parametri da riga di comando
    /// </summary>
    public class SetupParameters: IValidationEntity
    {
        /// <summary>
        /// Tutti gli argomenti a linea di comando appena parsati
        /// </summary>
        public string[] RawArgs { get; set; }
        
        /// <summary>
        /// Determina se le operazioni vengono svolte in modalità non interattiva
        /// </summary>
        public bool QuietMode { get; set; }

        /// <summary>
        /// Determina se verrà richiesto al termine dell'operazione un riavvio della macchina
        /// </summary>
        public bool Restart { get; set; }

        /// <summary>
        /// Determina se il setup forzatamente su un pregresso installazione presente 
        /// </summary>
        public bool? Upgrade { get; set; }

        /// <summary>
        /// Determina se il setup viene avviato per procedere con una disinstallazione
        /// </summary>
        public bool Uninstall { get; set; }

        /// <summary>
        /// Nome della cartella dove andare ad installare l'applicazione
        /// </summary>
        public string SetupFolder { get; set; }

        /// <summary>
        /// Percorso della licenza
        /// </summary>
        public string LicensePath { get; set; }

        /// <summary>
        /// Nome dell'istanza a cui connettersi
        /// </summary>
        public string SqlServerServerName { get; set; }

        /// <summary>
        /// Userid dell'utenza SQL Server con cui va configurata l'applicazione
        /// </summary>
        public string SqlServerUserID { get; set; }

        /// <summary>
        /// Password crittata dell'utenza SQL Server
        /// </summary>
        public string SqlServerCryptedPassword { get; set; }

        /// <summary>
        /// Percorso del file di log
        /// </summary>
        public string LogFilePath { get; set; }

        /// <summary>
        /// Determina se ultima fix disponibile va installata
        /// </summary>
        public bool InstallLatestFix { get; set; }

        /// <summary>
        /// Determina se inviare telemetria durante l'esercizio dell'applicazione Onda tramite Configuratore.
        /// </summary>
        public bool SendTelemetryData { get; set; }

        /// <summary>
        /// Accetta condizioni di licenza
        /// </summary>
        public bool AcceptLicense { get; set; }
        
        /// <summary>
        /// Accetta Privacy Policy
        /// </summary>
        public bool AcceptPrivacyPolicy { get; set; }
        
        /// <summary>
        /// Forza la conferma di tutte le domande
        /// </summary>
        public bool YesToAllQuestions { get; set; }

        /// <summary>
        /// Porta http da impostare al sito web di Onda
        /// </summary>
        public int HttpPort { get; set; }
        
        /// <summary>
        /// Porta https da impostare al sito web di Onda
        /// </summary>
        public int HttpsPort { get; set; }

        /// <summary>
        /// Determina se verrà installata una nuova copia di Onda oppure un upgrade di un'installazione precedente
        /// </summary>
        public bool FreshInstall => !(Upgrade ?? false) && !Uninstall;

        /// <summary>
        /// Determina se la validazione ha avuto un riscontro positivo.
        /// </summary>
        bool IValidationEntity.IsValidated { get; set; }

        /// <summary>
        /// Controlla se i parametri impostati sono validi e se è possibile procedere
        /// </summary>
        /// <param name="messageList">Messaggi riscontrati durante la validazione</param>
        public bool CheckIsValid(MessageList messageList)
        {
            // Outside quiet mode only a forced Upgrade is reported; all the remaining checks apply
            // to unattended runs only.
            if (!QuietMode)
            {
                if (Upgrade != null)
                    messageList.Add(new MessageItem("La forzatura dell'aggiornamento non è supportata in modalità UI", -1, MessageType.Error));
                
                return true;
            }
            
            // An Upgrade of null counts as not upgrading, so the conflict needs Upgrade to be
            // explicitly true.
            if ((Upgrade ?? false) && Uninstall)
                messageList.Add(new MessageItem("Sono state specificate sia l'operazione di aggiornamento che quella di disinstallazione", -1, MessageType.Error));

            // FreshInstall is false for an upgrade or an uninstall, so those runs skip every
            // required-field check below. When both upgrade and uninstall are given, only the
            // conflict error above is reported.
            if (FreshInstall)
            {
                // Empty or blank values count as missing. The crypted password is never checked.
                if (string.IsNullOrWhiteSpace(SqlServerServerName))
                    messageList.Add(new MessageItem("Specificare il nome dell'istanza SQL Server tramite il parametro /sqlServer per poter proseguire", -1, MessageType.Error));

                if (string.IsNullOrWhiteSpace(SqlServerUserID))
                    messageList.Add(new MessageItem("Specificare il nome dell'utenza SQL Server tramite il parametro /sqlUser per poter proseguire", -1, MessageType.Error));
                
                if (string.IsNullOrWhiteSpace(SetupFolder))
                    messageList.Add(new MessageItem("Specificare la cartella di destinazione tramite il parametro /setupFolder per poter proseguire", -1, MessageType.Error));
                
                if (string.IsNullOrWhiteSpace(LicensePath))
                    messageList.Add(new MessageItem("Specificare il percorso del file di licenza tramite il parametro /licensePath per poter proseguire", -1, MessageType.Error));
                
                // The telemetry and latest-fix messages are warnings, so they are reported but
                // never make the result false.
                if (!InstallLatestFix)
                    messageList.Add(new MessageItem(Resources.InstallLatestFixWarning, -1, MessageType.Warning));
                
                if (!SendTelemetryData)
                    messageList.Add(new MessageItem(Resources.SendTelemetryDataWarning, -1, MessageType.Warning));
                
                if (!AcceptLicense)
                    messageList.Add(new MessageItem("Accettare la licenza tramite il parametro /acceptLicense per poter proseguire", -1, MessageType.Error));
                
                if (!AcceptPrivacyPolicy)
                    messageList.Add(new MessageItem("Accettare la privacy policy tramite il parametro /acceptPrivacyPolicy per poter proseguire", -1, MessageType.Error));
            }

            // The whole list is checked, including any messages already in it before the call, so
            // an Error added earlier by the caller also makes this false. A list with no messages
            // gives true.
            return messageList.All(m => m.Type != MessageType.Error);
        }

    }
}
