/*
 * Defines the exception for failed logins and several parameterless exceptions for password and
 * release conditions. A LoginException can only be built through Create. Create pairs each
 * LoginExceptionTypeEnum reason with a fixed Italian message for the user and keeps the reason in
 * Reason, so callers can branch on Reason instead of parsing text. The release exceptions all
 * carry the same text, so only their type tells them apart.
 */
namespace Pellarex.EstroAF.Core
{
    using System;

    public class LoginException : Exception
    {
        public LoginExceptionTypeEnum Reason { get; private set; }

        /// <summary>
        /// Private, so every instance comes from Create and its Reason always matches its message.
        /// </summary>
        LoginException(string message, LoginExceptionTypeEnum reason) : base(message) { Reason = reason; }

        /// <summary>
        /// Returns the exception without throwing it, so the caller must throw it. A reason with no
        /// case here makes Create itself throw NotSupportedException, so each new enum member needs
        /// its own case.
        /// </summary>
        public static LoginException Create(LoginExceptionTypeEnum reason)
        {
            switch (reason)
            {
                case LoginExceptionTypeEnum.Auth: 
                    return new LoginException("Autenticazione fallita.\r\n\r\n- Controllare che l'utente e la azienda siano scritti correttamente.\r\n- Ridigitare la password prestando attenzione alle minuscole e maiuscole.", reason);
                case LoginExceptionTypeEnum.AuthConfigurator: 
                    return new LoginException("Autenticazione fallita.\r\n\r\n- Controllare che l'utente sia scritto correttamente.\r\n- Ridigitare la password prestando attenzione alle minuscole e maiuscole.", reason);
                case LoginExceptionTypeEnum.AuthNotPermitted:
                    return new LoginException("Autenticazione fallita.\r\n\r\n- Controllare che l'utente abbia i permessi per accedere al configuratore.", reason);
                case LoginExceptionTypeEnum.DBConfig: 
                    return new LoginException("Autenticazione non possibile causa problemi di\r\naccesso al database di configurazione", reason);
                case LoginExceptionTypeEnum.PDLExcedeed: return new LoginException("Numero dei posti di lavoro disponibili esaurito", reason);
                case LoginExceptionTypeEnum.DBSource: return new LoginException("Azienda non esistente", reason);
                case LoginExceptionTypeEnum.DemoLimit: return new LoginException("Limiti versione dimostrativa superati", reason);
                case LoginExceptionTypeEnum.NumberDbExcedeed: return new LoginException("Numero di database superato\r\nVerificare la licenza", reason);
                case LoginExceptionTypeEnum.SQLVersion: return new LoginException("La connessione a questa versione di SQL SERVER non è permessa\r\nVerificare la licenza", reason);
                case LoginExceptionTypeEnum.AlreadyLoggedIn: return new LoginException("L'utente è già collegato all'azienda richiesta", reason);
                // This text is read from EstroHelper.SDPNotEnabledMessage each time Create runs,
                // not fixed here.
                case LoginExceptionTypeEnum.SDPNotEnabled: return new LoginException(EstroHelper.SDPNotEnabledMessage.Text, reason);
                case LoginExceptionTypeEnum.ConnectorModuleMissing: return new LoginException("Modulo 'Connettore a Servizi' assente\r\nVerificare la licenza", reason);
                case LoginExceptionTypeEnum.TooManyAdvancedUser: return new LoginException(@"Il numero di utenti avanzati eccede il massimo consentito dalla licenza", reason);
                case LoginExceptionTypeEnum.DBUpdating: return new LoginException(@"Il database è in aggiornamento, riprovare più tardi", reason);
                case LoginExceptionTypeEnum.LicenseVersionApp: return new LoginException("La versione della licenza è diversa da quella del prodotto.\r\nPer proseguire è necessario inserire la licenza corretta.", reason);
                case LoginExceptionTypeEnum.LogToDbSourceNotAllowed: return new LoginException("Accesso all'azienda non permesso.\r\nContattare l'amministratore di sistema.", reason);
                // This text speaks of wrong credentials, so callers that must tell TenantExpired
                // apart from an authentication failure have to read Reason.
                case LoginExceptionTypeEnum.TenantExpired: return new LoginException("Accesso non consentito, credenziali errate.\r\nContattare l'amministratore di sistema.", reason);
                case LoginExceptionTypeEnum.AdministrativeBlock: return new LoginException(@"Siamo spiacenti la sottoscrizione è bloccata. Contattare il proprio rivenditore.", reason);
                case LoginExceptionTypeEnum.ApplicationAccessDenied: return new LoginException(@"L'utente non può accedere all'applicazione", reason);
                case LoginExceptionTypeEnum.SQLVersionLessThen2016: return new LoginException(@"Non è possibile utilizzare una versione di database inferiore a SQL Server 2016", reason);
                // Reached for reasons with no case; the caller then gets a NotSupportedException
                // with no message instead of a LoginException.
                default: throw new NotSupportedException();
            }
        }
    }

    public class EmptyPasswordException : Exception
    {
        /// <summary>
        /// Keeps the default Exception message, so the type alone conveys the condition.
        /// </summary>
        public EmptyPasswordException() { }
    }

    public class PasswordExpiredException : Exception
    {
        /// <summary>
        /// The constructor does not set this, so it holds the enum's default until a caller assigns
        /// it.
        /// </summary>
        public PasswordExpiredExceptionType ExceptionType { get; set; }
        public PasswordExpiredException() : base("Password Expired") { }
    }

    /// <summary>
    /// This exception and the three after it share the text "Release error", so handlers must
    /// distinguish them by type.
    /// </summary>
    public class DBSourceReleaseException : Exception
    {
        public DBSourceReleaseException() : base("Release error") {}
    }

    public class AppConfigReleaseException : Exception
    {
        public AppConfigReleaseException() : base("Release error") { }
    }

    public class DBSourceFixException : Exception
    {
        public DBSourceFixException() : base("Release error") { }
    }

    public class ExtensionReleaseException : Exception
    {
        public ExtensionReleaseException() : base("Release error") { }
    }
}
