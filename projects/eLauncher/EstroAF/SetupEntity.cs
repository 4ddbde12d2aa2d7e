/*
 * Bindable state for one launcher run: product, install folder, server URL, connection mode, cloud
 * id and progress values. Program.GetEntity fills it at start-up through SetupManager.Entity, and
 * UpgradeInfoHelper may attach upgrade flags for updates. Most properties raise PropertyChanged
 * only when the new value differs from the stored one. ProductToLaunch, InputArgs,
 * ConnectionModeEnabled and UpgradeInfo are plain auto-properties that raise nothing.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using System;
using System.ComponentModel;
using System.IO;

namespace Pellarex.EstroAF
{
    public class SetupEntity : INotifyPropertyChanged
    {
        #region Fields

        private string mProdotto;
        private string mInstallDir;
        private int mPercentage;
        private string mMessage;
        private bool mIs64BitOperatingSystem;
        private string mWebSiteUrl;
        private LauncherActionEnum mAction;
        private bool mProdottoEnabled;
        private int mTimeout;
        private int mTotalParts;
        private ConnectionMode mConnectionMode;
        /// <summary>
        /// Starts at 1 and changes only when a page title or an "/I" argument gives a parsable
        /// integer.
        /// </summary>
        private int mIDCloud = 1;
        private bool mPercentageIndeterminate;

        #endregion

        #region Constructors

        /// <summary>
        /// Prodotto is assigned before InstallDir because the install folder is derived from it.
        /// The assignments go through the setters, but nothing can be subscribed yet, and
        /// Percentage = 0 equals the field default, so it raises no event.
        /// </summary>
        public SetupEntity()
        {
            // Default values
            Is64BitOperatingSystem = SystemHelper.Is64BitOperatingSystem;
            // Placeholder values that GetEntity overwrites when an install page title is found;
            // otherwise they are what the user starts from.
            WebSiteUrl = "<Nome Server>";
            Prodotto = "Onda iQ Vision";
            InstallDir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles), "Pellarex", Prodotto);
            Percentage = 0;
            // Default limits that no code shown here changes.
            Timeout = 900;
            TotalParts = 1000;
            ConnectionMode = ConnectionMode.WGZipHttps;
            // GetEntity sets this to false when the page title fixes the protocol.
            ConnectionModeEnabled = true;
        }
        #endregion

        #region Events

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion

        #region Private Methods

        /// <summary>
        /// Skipped when no handler is attached. The names passed by the setters are string
        /// literals, so each one must match its property name exactly or bindings will not refresh.
        /// </summary>
        protected virtual void RaiseNotifyPropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null) {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion

        #region Properties

        /// <summary>
        /// Copied from the command-line executable path; it may be empty or null.
        /// </summary>
        public string ProductToLaunch { get; set; }

        /// <summary>
        /// Command-line arguments without the executable path.
        /// </summary>
        public string[] InputArgs { get; set; }

        /// <summary>
        /// Raises no change notification, so a later change would not reach a binding.
        /// </summary>
        public bool ConnectionModeEnabled { get; set; }

        /// <summary>
        /// Changing the product does not update InstallDir; GetEntity sets both together.
        /// </summary>
        public string Prodotto
        {
            get
            {
                return mProdotto;
            }
            set
            {
                if (mProdotto != value)
                {
                    mProdotto = value;
                    RaiseNotifyPropertyChanged("Prodotto");
                }
            }
        }

        public string InstallDir
        {
            get
            {
                return mInstallDir;
            }
            set
            {
                if (mInstallDir != value)
                {
                    mInstallDir = value;
                    RaiseNotifyPropertyChanged("InstallDir");
                }
            }
        }

        /// <summary>
        /// No range is enforced here; any int is stored as given.
        /// </summary>
        public int Percentage
        {
            get
            {
                return mPercentage;
            }
            set
            {
                if (mPercentage != value)
                {
                    mPercentage = value;
                    RaiseNotifyPropertyChanged("Percentage");
                }
            }
        }

        public string Message
        {
            get
            {
                return mMessage;
            }
            set
            {
                if (mMessage != value)
                {
                    mMessage = value;
                    RaiseNotifyPropertyChanged("Message");
                }
            }
        }

        public bool Is64BitOperatingSystem
        {
            get
            {
                return mIs64BitOperatingSystem;
            }
            set
            {
                if (mIs64BitOperatingSystem != value)
                {
                    mIs64BitOperatingSystem = value;
                    RaiseNotifyPropertyChanged("Is64BitOperatingSystem");
                }
            }
        }

        public string WebSiteUrl
        {
            get
            {
                return mWebSiteUrl;
            }
            set
            {
                if (mWebSiteUrl != value)
                {
                    mWebSiteUrl = value;
                    RaiseNotifyPropertyChanged("WebSiteUrl");
                }
            }
        }

        public LauncherActionEnum Action
        {
            get
            {
                return mAction;
            }
            set
            {
                if (mAction != value)
                {
                    mAction = value;
                    RaiseNotifyPropertyChanged("Action");
                }
            }
        }

        /// <summary>
        /// GetEntity sets this to true and switches it off when the product name comes from the
        /// page title.
        /// </summary>
        public bool ProdottoEnabled
        {
            get
            {
                return mProdottoEnabled;
            }
            set
            {
                if (mProdottoEnabled != value)
                {
                    mProdottoEnabled = value;
                    RaiseNotifyPropertyChanged("ProdottoEnabled");
                }
            }
        }

        public int Timeout
        {
            get
            {
                return mTimeout;
            }
            set
            {
                if (mTimeout != value)
                {
                    mTimeout = value;
                    RaiseNotifyPropertyChanged("Timeout");
                }
            }
        }

        public int TotalParts
        {
            get
            {
                return mTotalParts;
            }
            set
            {
                if (mTotalParts != value)
                {
                    mTotalParts = value;
                    RaiseNotifyPropertyChanged("TotalParts");
                }
            }
        }

        public ConnectionMode ConnectionMode
        {
            get
            {
                return mConnectionMode;
            }
            set
            {
                if (mConnectionMode != value)
                {
                    mConnectionMode = value;
                    RaiseNotifyPropertyChanged("ConnectionMode");
                }
            }
        }

        public int IDCloud
        {
            get
            {
                return mIDCloud;
            }
            set
            {
                if (mIDCloud != value)
                {
                    mIDCloud = value;
                    RaiseNotifyPropertyChanged("IDCloud");
                }
            }
        }

        public bool PercentageIndeterminate
        {
            get
            {
                return mPercentageIndeterminate;
            }
            set
            {
                if (mPercentageIndeterminate != value)
                {
                    mPercentageIndeterminate = value;
                    RaiseNotifyPropertyChanged("PercentageIndeterminate");
                }
            }
        }

        /// <summary>
        /// Assigned only by UpgradeInfoHelper.PrepareEntityIfNeeded during updates; null for every
        /// other action.
        /// </summary>
        public UpgradeInfo UpgradeInfo { get; set; }
        #endregion

    }
}
