using System;
using System.ComponentModel;
using Pellarex.EstroAF.Core;

namespace Pellarex.EstroAF
{
    /// <summary>
    /// Descrittore del CodeControl
    /// </summary>
    public class CodeControlDescriptor : ControlDescriptor, ITrustedSetterDescriptor
    {
        /// <summary>
        /// Mask and ViewName default to empty strings rather than null.
        /// </summary>
        private string mMask = string.Empty;
        private string mViewName = string.Empty;
        private Action<BrowserStartArg> mBrowserStart;
        private Action<BrowserFilterArg> mBrowserFilter;
        private LastBrowserResult mLastBrowserResult;

        internal CodeControlDescriptor()
        {
        }

        /// <summary>
        /// Maschera da apllicare al campo
        /// </summary>
        public string Mask
        {
            get { return this.mMask; }
            set
            {
                // Unchanged values are neither recorded as script changes nor announced.
                if (this.mMask != value)
                {
                    this.mMask = value;
                    mScriptChangedProperties["Mask"] = value;
                    RaiseNotifyPropertyChanged("Mask");
                }
            }
        }

        /// <summary>
        /// Imposta il nome della View per il controllo
        /// Default è vuota
        /// </summary>
        public string ViewName
        {
            get { return this.mViewName; }
            set
            {
                if (this.mViewName != value)
                {
                    this.mViewName = value;
                    mScriptChangedProperties["ViewName"] = value;
                    RaiseNotifyPropertyChanged("ViewName");
                }
            }
        }

        /// <summary>
        /// Evento scatenato all'avvio della selezione del descittore del campo locale
        /// </summary>
        public Action<BrowserStartArg> BrowserStart
        {
            get { return mBrowserStart; }
            set
            {
                // Non-null values are appended to the chain, and null removes every handler.
                // BrowserFilter below follows the same rule.
                if (value != null)
                {
                    //concateno i delegati già presenti
                    Action<BrowserStartArg> currentDelegate = null;
                    if (mBrowserStart == null)
                    {
                        mBrowserStart = value;
                    }
                    else
                    {
                        currentDelegate = mBrowserStart;
                        // The earlier chain runs before the new handler with the same argument. If
                        // it throws, the new handler does not run.
                        mBrowserStart = delegate(BrowserStartArg a)
                                 {
                                     currentDelegate(a);
                                     value(a);
                                 };

                    }
                }
                else
                    mBrowserStart = null;

            }
        }

        /// <summary>
        /// Evento scatenato per il filtraggio dei dati visualizzati nella browser
        /// </summary>
        public Action<BrowserFilterArg> BrowserFilter
        {
            get { return mBrowserFilter; }
            set
            {
                if (value != null)
                {
                    //concateno i delegati già presenti
                    Action<BrowserFilterArg> currentDelegate = null;
                    if (mBrowserFilter == null)
                    {
                        mBrowserFilter = value;
                    }
                    else
                    {
                        currentDelegate = mBrowserFilter;
                        // Filter handlers share one argument, so later handlers see whatever
                        // Filters the earlier ones set.
                        mBrowserFilter = delegate(BrowserFilterArg a)
                        {
                            currentDelegate(a);
                            value(a);
                        };

                    }
                }
                else
                    mBrowserFilter = null;
            }
        }

        /// <summary>
        /// Informazioni sul risultato della selezione del codice con la Browser
        /// </summary>
        public LastBrowserResult LastBrowserResult
        {
            // Read-only to scripts; it is filled only through the trusted "LastBrowserResult" key.
            get { return mLastBrowserResult; }
        }

        #region ITrustedSetterDescriptor Membri di

        internal override object SetTrustedProperty(string key, object par)
        {
            if (key == "LastBrowserResult")
            {
                // The "as" cast turns a value of any other type into null instead of throwing, so
                // such a value clears the last result.
                mLastBrowserResult = par as LastBrowserResult;
            }
            else
                return base.SetTrustedProperty(key, par);
            // The handled key returns null; other keys return whatever the base returns.
            return null;
        }

        #endregion

        [EditorBrowsable(EditorBrowsableState.Never)]
        protected override void Dispose()
        {
            //rimuove i riferimenti ai membri
            base.Dispose();
            this.mLastBrowserResult = null;
            //rimuove tutti gli eventi
            this.BrowserStart = null;
            // Like BrowserStart above, the null goes through the setter, which drops the whole
            // chain at once.
            this.BrowserFilter = null;
        }
    }

    /// <summary>
    /// Argomenti comuni per le informazioni sull'operazione di selezione del valore di un campo di tipo codice
    /// </summary>
    public class BrowserBaseArg
    {
        /// <summary>
        /// Property della entity da cui proviene l'evento
        /// </summary>
        public string Property { get; internal set; }

        /// <summary>
        /// Shared by the subclasses. BrowserResultArg unboxes it, BrowserStartArg shows it as text,
        /// and BrowserFilterArg and BrowserCancelArg leave it null.
        /// </summary>
        protected object mPkValue;

        internal BrowserBaseArg(string property, object pkValue)
        {
            this.Property = property;
            this.mPkValue = pkValue;
        }
    }

    /// <summary>
    /// Argomento dell'evento BrowserStart del CodeControl
    /// </summary>
    public class BrowserResultArg : BrowserBaseArg
    {
        private string mDataSlave;
        private string mDescription;

        [EditorBrowsable(EditorBrowsableState.Never)]
        public BrowserResultArg(string property, object pkValue, string description)
            : base(property, pkValue)
        {
            // This overload leaves DataSlave null.
            this.mDescription = description;
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public BrowserResultArg(string property, string dataSlave, object pkValue, string description)
            : base(property, pkValue)
        {
            this.mDescription = description;
            this.mDataSlave = dataSlave;
        }

        /// <summary>
        /// Primary key letta dalla browser fornita dal evento se il codice cambia o false se il codice non cambia
        /// </summary>
        /// <typeparam name="T"> L'unboxed value del primary key letto dalla browser.</typeparam>
        /// <returns>Il tipo passato col generic se la primary key effettiva è stata selezionata altrimenti null</returns>
        public T GetPkValue<T>()
        {
            // An unboxing cast, so T must match the stored type exactly. A boxed int read as long
            // throws InvalidCastException, and a null value read as a non-nullable value type
            // throws NullReferenceException.
            return (T)mPkValue;
        }

        /// <summary>
        /// Nome della property delle datamaster da impostare nel caso in cui la Browser sia stata associata ad un campo di una dataslave.
        /// </summary>
        public string DataSlave { get { return this.mDataSlave; } }

        /// <summary>
        /// Nome della property che è stata selezionata dentro la browser.
        /// </summary>
        public string Description { get { return this.mDescription; } }
    }

    /// <summary>
    /// Argomento dell'evento BrowserFilter del CodeControl
    /// </summary>
    public class BrowserFilterArg : BrowserBaseArg
    {
        [EditorBrowsable(EditorBrowsableState.Never)]
        public BrowserFilterArg(string property, short currentKey)
            : base(property, null)
        {
            // The base receives a null primary key, so filter handlers see only Property and
            // CurrentKey.
            this.CurrentKey = currentKey;
        }

        /// <summary>
        /// Filtro
        /// </summary>
        public DataParameters Filters { get; set; }

        /// <summary>
        /// Indice della chiave
        /// </summary>
        public short CurrentKey { get; private set; }
    }

    /// <summary>
    /// Argomento dell'evento CancelBrowserStart e DettailBrowserStart del CodeControl
    /// </summary>
    public class BrowserStartArg : BrowserBaseArg
    {
        [EditorBrowsable(EditorBrowsableState.Never)]
        public BrowserStartArg(string property, object pkValue)
            : base(property, pkValue)
        {
        }

        /// <summary>
        /// Valore attuale del campo
        /// </summary>
        public string CurrentText
        {
            // A null value gives an empty string; otherwise the value's ToString is used, so a key
            // of 42 shows as "42".
            get { return this.mPkValue == null ? string.Empty : this.mPkValue.ToString(); }
        }

        /// <summary>
        /// Indice della chiave
        /// </summary>
        public short Key { get; set; }
    }

    /// <summary>
    /// Argomento dell'evento BrowserCancel del CodeControl
    /// </summary>
    public class BrowserCancelArg : BrowserBaseArg
    {
        /// <summary>
        /// Carries no data: Property is empty and the primary key is null.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public BrowserCancelArg()
            : base("", null)
        {
        }
    }

    /// <summary>
    /// Informazioni sul risultato dell'ultima selezione del codice con la Browser
    /// </summary>
    public class LastBrowserResult
    {
        [EditorBrowsable(EditorBrowsableState.Never)]
        public LastBrowserResult(object value, object edit, string description, System.Collections.Generic.IDictionary<string, object> keyValues)
        {
            this.Value = value;
            this.Edit = edit;
            this.Description = description;
            // The dictionary reference is kept as given, and the indexer reads it on every call.
            this.mKeyValues = keyValues;
        }

        /// <summary>
        /// Permette di ottenere il valore di un parametro in chiaro restituito dalla browser.
        /// </summary>
        /// <param name="key">Nome parametro</param>
        /// <returns>Ritorna il valore del parametro oppure un'eccezione se non è stata trovata una value.</returns>
        public virtual object this[string key] { get { return this.mKeyValues[key]; } }

        /// <summary>
        /// Read directly by the indexer. A missing name throws KeyNotFoundException under the
        /// IDictionary contract, and a null dictionary makes every lookup throw
        /// NullReferenceException.
        /// </summary>
        protected System.Collections.Generic.IDictionary<string, object> mKeyValues;

        /// <summary>
        /// Progressivo dell'elemento scelto dalla maschera di browser
        /// </summary>
        public object Value { get; private set; }

        /// <summary>
        /// Valore scelto dalla browser
        /// </summary>
        public object Edit { get; private set; }

        /// <summary>
        /// Descrizione dell'elemento scelto dalla browser
        /// </summary>
        public string Description { get; private set; }
    }
}
