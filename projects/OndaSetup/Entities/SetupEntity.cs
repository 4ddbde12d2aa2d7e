using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using System;
using System.Collections.Generic;

namespace OndaSetup.Entities
{
    /// <summary>
    /// Entità che rappresenta il setup durante l'installazione, l'aggiornamento e la disinstallazione di Onda.
    /// </summary>
    public class SetupEntity : AbstractBindableEntity
    {
        #region Private Fields

        private List<StepEntity<SetupStep>> mSteps;

        private List<RequirementEntity> mRequirements;

        private SetupStep mCurrentStep;

        private int mCurrentStepIndex;

        /// <summary>
        /// Held as an int, 1 for true and 0 for false, so it can be exposed by reference through
        /// StepIsChangingRef.
        /// </summary>
        private int mStepIsChanging;

        private bool mCanGoToPrevStep;

        private bool mCanGoToNextStep;

        private bool mCanCancel;

        private string mSetupFolder;

        private string mSqlServerServerName;
        
        private string mSqlServerUserID;

        private string mSqlServerPassword;

        private string mSubStepDescription;
        
        private string mWelcomeText;
        
        private string mEndingText;
        
        private byte[] mLicense;

        private string mLogFilePath;

        private string mLicensePath;

        private bool mInstallLatestFix;

        private bool mSendTelemetryData;

        private bool mAcceptLicense;

        private bool mAcceptPrivacyPolicy;

        private int mHttpPort;

        private int mHttpsPort;

        private bool mStartConfigurator;

        #endregion

        #region Public Properties

        /// <summary>
        /// Percorso del file di log
        /// </summary>
        public string LogFilePath
        {
            get { return mLogFilePath; }
            set
            {
                // Like every notifying property in this class, Changing and Changed are raised
                // only when the value actually differs, so assigning the current value notifies
                // nobody.
                if (mLogFilePath != value)
                {
                    RaiseNotifyPropertyChanging(nameof(LogFilePath));
                    mLogFilePath = value;
                    RaiseNotifyPropertyChanged(nameof(LogFilePath));
                }
            }
        }

        /// <summary>
        /// Percorso del file di licenza
        /// </summary>
        public string LicensePath
        {
            get { return mLicensePath; }
            set
            {
                if (mLicensePath != value)
                {
                    RaiseNotifyPropertyChanging(nameof(LicensePath));
                    mLicensePath = value;
                    RaiseNotifyPropertyChanged(nameof(LicensePath));
                }
            }
        }

        /// <summary>
        /// Lista degli step
        /// </summary>
        public List<StepEntity<SetupStep>> Steps
        {
            get { return mSteps; }
            set
            {
                // Compared by reference: adding or removing items in the same list raises no
                // notification, only assigning a different list does. Requirements works the same
                // way.
                if (mSteps != value)
                {
                    RaiseNotifyPropertyChanging(nameof(Steps));
                    mSteps = value;
                    RaiseNotifyPropertyChanged(nameof(Steps));
                }
            }
        }

        /// <summary>
        /// Lista dei prerequisiti
        /// </summary>
        public List<RequirementEntity> Requirements
        {
            get { return mRequirements; }
            set
            {
                if (mRequirements != value)
                {
                    RaiseNotifyPropertyChanging(nameof(Requirements));
                    mRequirements = value;
                    RaiseNotifyPropertyChanged(nameof(Requirements));
                }
            }
        }

        /// <summary>
        /// Tipo dello step corrente
        /// </summary>
        public SetupStep CurrentStep
        {
            get { return mCurrentStep; }
            set
            {
                // CurrentStep and CurrentStepIndex are set independently; nothing in this class
                // keeps them consistent with each other or with Steps.
                if (mCurrentStep != value)
                {
                    RaiseNotifyPropertyChanging(nameof(CurrentStep));
                    mCurrentStep = value;
                    RaiseNotifyPropertyChanged(nameof(CurrentStep));
                }
            }
        }

        /// <summary>
        /// Indice dello step corrente
        /// </summary>
        public int CurrentStepIndex
        {
            get { return mCurrentStepIndex; }
            set
            {
                if (mCurrentStepIndex != value)
                {
                    RaiseNotifyPropertyChanging(nameof(CurrentStepIndex));
                    mCurrentStepIndex = value;
                    RaiseNotifyPropertyChanged(nameof(CurrentStepIndex));
                }
            }
        }
        
        /// <summary>
        /// Determina se lo step corrente sta cambiando
        /// </summary>
        public bool StepIsChanging
        {
            // Only exactly 1 reads as true; any other number written through StepIsChangingRef
            // reads as false.
            get { return mStepIsChanging == 1; }
            set
            {
                // The bool is mapped back to 1 or 0 so the getter and the reference view agree.
                int newValue = value ? 1 : 0;
                if (mStepIsChanging != newValue)
                {
                    RaiseNotifyPropertyChanging(nameof(StepIsChanging));
                    mStepIsChanging = newValue;
                    RaiseNotifyPropertyChanged(nameof(StepIsChanging));
                }
            }
        }

        /// <summary>
        /// Riferimento al campo backing di <see cref="StepIsChanging"/>
        /// </summary>
        public ref int StepIsChangingRef
        {
            // Writes through this reference change the field directly and raise neither
            // PropertyChanging nor PropertyChanged, so bound views are not told about them.
            get { return ref mStepIsChanging; }
        }

        /// <summary>
        /// Determina se è possibile navigare all'indietro (step precedente)
        /// </summary>
        public bool CanGoToPrevStep
        {
            get { return mCanGoToPrevStep; }
            set
            {
                if (mCanGoToPrevStep != value)
                {
                    RaiseNotifyPropertyChanging(nameof(CanGoToPrevStep));
                    mCanGoToPrevStep = value;
                    RaiseNotifyPropertyChanged(nameof(CanGoToPrevStep));
                }
            }
        }

        /// <summary>
        /// Determina se è possibile navigare in avanti (step successivo)
        /// </summary>
        public bool CanGoToNextStep
        {
            get { return mCanGoToNextStep; }
            set
            {
                if (mCanGoToNextStep != value)
                {
                    RaiseNotifyPropertyChanging(nameof(CanGoToNextStep));
                    mCanGoToNextStep = value;
                    RaiseNotifyPropertyChanged(nameof(CanGoToNextStep));
                }
            }
        }

        /// <summary>
        /// Determina se si può cancellare lo step corrente
        /// </summary>
        public bool CanCancel
        {
            get { return mCanCancel; }
            set
            {
                if (mCanCancel != value)
                {
                    RaiseNotifyPropertyChanging(nameof(CanCancel));
                    mCanCancel = value;
                    RaiseNotifyPropertyChanged(nameof(CanCancel));
                }
            }
        }

        /// <summary>
        /// Cartella di installazione
        /// </summary>
        public string SetupFolder
        {
            get { return mSetupFolder; }
            set
            {
                if (mSetupFolder != value)
                {
                    RaiseNotifyPropertyChanging(nameof(SetupFolder));
                    mSetupFolder = value;
                    RaiseNotifyPropertyChanged(nameof(SetupFolder));
                }
            }
        }

        /// <summary>
        /// Nome del server SQL Server
        /// </summary>
        public string SqlServerServerName
        {
            get { return mSqlServerServerName; }
            set
            {
                if (mSqlServerServerName != value)
                {
                    RaiseNotifyPropertyChanging(nameof(SqlServerServerName));
                    mSqlServerServerName = value;
                    RaiseNotifyPropertyChanged(nameof(SqlServerServerName));
                }
            }
        }

        /// <summary>
        /// Nome utenza SQL Server da utilizzare per l'installazione, l'aggiornamento e il funzionamento del Configuratore
        /// </summary>
        public string SqlServerUserID
        {
            get { return mSqlServerUserID; }
            set
            {
                if (mSqlServerUserID != value)
                {
                    RaiseNotifyPropertyChanging(nameof(SqlServerUserID));
                    mSqlServerUserID = value;
                    RaiseNotifyPropertyChanged(nameof(SqlServerUserID));
                }
            }
        }

        /// <summary>
        /// Nome del database di configurazione applicativa (Onda AppConfig)
        /// </summary>
        public string SqlServerAppConfigDbName { get; set; } = "AppConfig";

        /// <summary>
        /// Password dell'utenza SQL Server da utilizzare per l'installazione, l'aggiornamento e il funzionamento del Configuratore (crittata)
        /// </summary>
        public string SqlServerCryptedPassword
        {
            get { return mSqlServerPassword; }
            set
            {
                // The backing field stores the value exactly as given; no encryption or decryption
                // happens in this class.
                if (mSqlServerPassword != value)
                {
                    RaiseNotifyPropertyChanging(nameof(SqlServerCryptedPassword));
                    mSqlServerPassword = value;
                    RaiseNotifyPropertyChanged(nameof(SqlServerCryptedPassword));
                }
            }
        }

        /// <summary>
        /// Descrizione del substep corrente
        /// </summary>
        public string SubStepDescription
        {
            get { return mSubStepDescription; }
            set
            {
                if (mSubStepDescription != value)
                {
                    RaiseNotifyPropertyChanging(nameof(SubStepDescription));
                    mSubStepDescription = value;
                    RaiseNotifyPropertyChanged(nameof(SubStepDescription));
                }
            }
        }

        /// <summary>
        /// Testo del messaggio di benvenuto
        /// </summary>
        public string WelcomeText
        {
            get { return mWelcomeText; }
            set
            {
                if (mWelcomeText != value)
                {
                    RaiseNotifyPropertyChanging(nameof(WelcomeText));
                    mWelcomeText = value;
                    RaiseNotifyPropertyChanged(nameof(WelcomeText));
                }
            }
        }

        /// <summary>
        /// Testo del messaggio di completamento installazione
        /// </summary>
        public string EndingText
        {
            get { return mEndingText; }
            set
            {
                if (mEndingText != value)
                {
                    RaiseNotifyPropertyChanging(nameof(EndingText));
                    mEndingText = value;
                    RaiseNotifyPropertyChanged(nameof(EndingText));
                }
            }
        }

        /// <summary>
        /// Licenza (formato codificato su stringa convertita in array di byte)
        /// </summary>
        public byte[] License
        {
            get { return mLicense; }
            set
            {
                // Compared by reference: a new array with the same bytes still notifies, while
                // changing bytes inside the current array does not.
                if (mLicense != value)
                {
                    RaiseNotifyPropertyChanging(nameof(License));
                    mLicense = value;
                    RaiseNotifyPropertyChanged(nameof(License));
                }
            }
        }

        /// <summary>
        /// Determina se ultima fix disponibile va installata
        /// </summary>
        public bool InstallLatestFix
        {
            get { return mInstallLatestFix; }
            set
            {
                if (mInstallLatestFix != value)
                {
                    RaiseNotifyPropertyChanging(nameof(InstallLatestFix));
                    mInstallLatestFix = value;
                    RaiseNotifyPropertyChanged(nameof(InstallLatestFix));
                }
            }
        }

        /// <summary>
        /// Determina se inviare telemetria durante l'esercizio dell'applicazione Onda tramite Configuratore.
        /// </summary>
        public bool SendTelemetryData
        {
            get { return mSendTelemetryData; }
            set
            {
                if (mSendTelemetryData != value)
                {
                    RaiseNotifyPropertyChanging(nameof(SendTelemetryData));
                    mSendTelemetryData = value;
                    RaiseNotifyPropertyChanged(nameof(SendTelemetryData));
                }
            }
        }

        /// <summary>
        /// Accetta condizioni di licenza
        /// </summary>
        public bool AcceptLicense
        {
            get { return mAcceptLicense; }
            set
            {
                if (mAcceptLicense != value)
                {
                    RaiseNotifyPropertyChanging(nameof(AcceptLicense));
                    mAcceptLicense = value;
                    RaiseNotifyPropertyChanged(nameof(AcceptLicense));
                }
            }
        }

        /// <summary>
        /// Accetta Privacy Policy
        /// </summary>
        public bool AcceptPrivacyPolicy
        {
            get { return mAcceptPrivacyPolicy; }
            set
            {
                if (mAcceptPrivacyPolicy != value)
                {
                    RaiseNotifyPropertyChanging(nameof(AcceptPrivacyPolicy));
                    mAcceptPrivacyPolicy = value;
                    RaiseNotifyPropertyChanged(nameof(AcceptPrivacyPolicy));
                }
            }
        }

        /// <summary>
        /// Porta http su cui configurare il sito Onda
        /// </summary>
        public int HttpPort
        {
            get { return mHttpPort; }
            set
            {
                // No range check is done here, so any int is accepted; until assigned the port is
                // 0. HttpsPort behaves the same.
                if (mHttpPort != value)
                {
                    RaiseNotifyPropertyChanging(nameof(HttpPort));
                    mHttpPort = value;
                    RaiseNotifyPropertyChanged(nameof(HttpPort));
                }
            }
        }
        
        /// <summary>
        /// Porta https su cui configurare il sito Onda
        /// </summary>
        public int HttpsPort
        {
            get { return mHttpsPort; }
            set
            {
                if (mHttpsPort != value)
                {
                    RaiseNotifyPropertyChanging(nameof(HttpsPort));
                    mHttpsPort = value;
                    RaiseNotifyPropertyChanged(nameof(HttpsPort));
                }
            }
        }

        /// <summary>
        /// Determina se è possibile avviare il configuratore dopo la fine dell'installazione (setup riuscito e non in disinstallazione).
        /// </summary>
        public bool CanStartConfigurator()
        {
            // A SetupSucceeded of null, meaning the setup has not finished, counts as failure. An
            // uninstall never allows the configurator, even when it succeeds.
            return !Uninstall && (SetupSucceeded ?? false);
        }

        /// <summary>
        /// Determina se avviare il configuratore dopo l'installazione
        /// </summary>
        public bool StartConfigurator
        {
            get => mStartConfigurator;
            set
            {
                if (mStartConfigurator != value)
                {
                    RaiseNotifyPropertyChanging(nameof(StartConfigurator));
                    mStartConfigurator = value;
                    RaiseNotifyPropertyChanged(nameof(StartConfigurator));
                }
            }
        }
        #endregion

        #region Pubic Nullable Properties

        /// <summary>
        /// Determina se il setup viene avviato per procedere con un upgrade
        /// </summary>
        public bool? Upgrade { get; set; }

        /// <summary>
        /// Determina se il setup viene avviato per procedere con una disinstallazione
        /// </summary>
        public bool Uninstall { get; set; }
        
        /// <summary>
        /// Determina se lo script si esegue in modalità non interattiva
        /// </summary>
        public bool YesToAllQuestions { get; set; }

        /// <summary>
        /// Determina se il setup è finito e l'installazione/aggiornamento/disinstallazione è riuscito.
        /// </summary>
        public bool? SetupSucceeded { get; set; }

        /// <summary>
        /// Installazione precedente (solo per installazione e aggiornamento)
        /// </summary>
        public PreviousSetupEntity PreviousSetup { get; set; }

        /// <summary>
        /// Licenza corrente
        /// </summary>
        public LicenseEntry LicenseEntry { get; set; }
        
        /// <summary>
        /// Versione di setup
        /// </summary>
        public string SetupVersion { get; set; }
        #endregion

        #region Public Methods

        /// <summary>
        /// Restituisce la stringa di connessione verso il database AppConfig sulla base degli attributi SqlServerServerName, SqlServerAppConfigDbName, SqlServerUserID, SqlServerCryptedPassword.
        /// </summary>
        public string GetAppConfigConnectionString()
        {
            // Values are inserted exactly as they stand, so a null part leaves an empty key such
            // as "Server=;". With server "SRV", user "onda" and the default database name, the
            // result starts "Server=SRV;Integrated Security=False;Database=AppConfig;". Integrated
            // Security=False means the user id and password are used, not the Windows account.
            return $"Server={SqlServerServerName};Integrated Security=False;Database={SqlServerAppConfigDbName};Persist Security Info=True;user id={SqlServerUserID};crypt_password={SqlServerCryptedPassword}";
        }

        #endregion

    }
}
