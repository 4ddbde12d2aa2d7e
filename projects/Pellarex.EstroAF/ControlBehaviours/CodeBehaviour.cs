/*
 * Backs a code-lookup field that keeps three linked values in step against a configured view:
 * DataValue (the unique key), EditValue (the code the user types) and LabelValue (the
 * description). Setting ViewName loads a CodeConfig through the pager source and checks it. Values
 * assigned before or during that load are held back and replayed once it finishes. Decoding,
 * validation, browser display and autocomplete are queued on thread-pool work items, and their
 * results are posted back through an AsyncOperation captured in the constructor; each stage checks
 * the disposed flag or the cancellation token. Every outcome funnels into DecodeFields, which
 * fills the values, key values and link value and raises the browser delegates, while the text
 * members drive a MaskedTextProvider for keystroke-level input.
 */
using System;
using System.Data;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;

using Pellarex.EstroAF;
using Pellarex.EstroAF.ControlBehaviours.Core;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.CommandPattern;
using System.Threading;
using System.Runtime.CompilerServices;



namespace Pellarex.EstroAF.ControlBehaviours
{
    public class CodeBehaviour : TextBehaviour
    {
        /// <summary>
        /// Stays true until InitBehaviourFromCodeConfig runs; while it is true, CheckAndGetConfig
        /// loads the configuration on demand before any query is built.
        /// </summary>
        private bool mNeedToReadConfig = true;
        protected string mViewName;

        protected CodeConfig mConfig;
        protected Type mEditFieldType;
        protected Type mDataFieldType;
        /// <summary>
        /// Created lazily by the PagerSource property and released in Dispose; the same instance is
        /// re-initialised with a view and key number before each query.
        /// </summary>
        protected ICodePagerSource mPagerSource;
        /// <summary>
        /// Guards mLastAutocompleteResult, which the autocomplete completion writes and
        /// ValidateAsync reads from different worker threads.
        /// </summary>
        private object mLastAutocompleteResultLock = new object();

        /// <summary>
        /// Rows from the latest autocomplete. ValidateAsync checks them first so that a value
        /// picked from the suggestions is accepted without a second query.
        /// InitBehaviourFromCodeConfig sets this back to null.
        /// </summary>
        private DataTable mLastAutocompleteResult;
        /// <summary>
        /// Holds one entry per configured search field. InitKeyValues creates the entries with null
        /// values, and SetKeyValues fills them from each decoded row.
        /// </summary>
        private IDictionary<string, object> mKeyValues = new Dictionary<string, object>();
        /// <summary>
        /// Set by ForceDecodeLabelAsync so that DecodeLabelAsync queries even while
        /// DisableDecodeLabel is true; it is reset in that call's end callback.
        /// </summary>
        private bool mForceDecodeLabel;
        private bool mDisposed;
        /// <summary>
        /// When greater than zero, this takes priority over the caller's key in both
        /// BeforeBrowserStart and GetSearchKey. GetSearchKey sets it back to zero when it cannot be
        /// used.
        /// </summary>
        private short mUserRequestedKey = 0;
        private string mLabelValue;
        private object mEditValue;
        private object mDataValue;
        /// <summary>
        /// Cleared by edits, keystrokes, mask resets and a failed decode, and set to true only when
        /// DecodeFields applies a row; IsDataValueValid combines it with a type check.
        /// </summary>
        private bool mIsDataValueValid = true;
        private string mErrorMessage;
        public bool mDecodeAlways;
        private bool mDecodeInvalid;

        /// <summary>
        /// These delegates are called synchronously on the thread that runs the step. BrowserStart
        /// can change the key, BrowserFilter can extend the filters, and BrowserCancel and
        /// BrowserResult report the outcome of DecodeFields.
        /// </summary>
        public Action<BrowserResult> BrowserResult;
        public Action<BrowserStart> BrowserStart;
        public Action<BrowserFilter> BrowserFilter;
        public Action<BrowserCancel> BrowserCancel;

        /// <summary>
        /// Bound to the synchronization context of the thread that builds the behaviour; every
        /// ThreadPoolHelper.SafePost call in this class uses it to return to that thread.
        /// </summary>
        private AsyncOperation mUIAsyncOperation;
        /// <summary>
        /// True while the ViewName setter loads the configuration. In that window, and whenever
        /// mConfig is null, the DataValue and EditValue setters store their input in the two fields
        /// below for a later replay.
        /// </summary>
        private bool readingConfig;
        private object dataValueToDecode;
        private object editValueToDecode;

        protected bool NeedToReadConfig
        {
            get { return mNeedToReadConfig; }
        }


        /// <summary>
        /// The cast holds because CreateControlCommand, the factory for base.Command, always
        /// creates a CodeCommand.
        /// </summary>
        protected new CodeCommand Command
        {
            get
            {
                return (CodeCommand)base.Command;
            }
        }

        protected override ControlCommandBase CreateControlCommand()
        {
            return new CodeCommand(UICommandInvokerFactory.Create(this.CommandReceiver));
        }

        /// <summary>
        /// Crea un'istanza lazy di un oggetto del tipo specificato nella Configurazione
        /// </summary>
        private ICodePagerSource PagerSource
        {
            get
            {
                // The pager source is created on first use; it comes from the command, and its
                // PropertyChanged event is hooked so that errors raised inside it reach the user.
                if (mPagerSource == null)
                {
                    try
                    {
                        mPagerSource = Command.GetPagerSource();

                        /// Devo associare il gestore di errori provenienti dal pagerSource
                        (mPagerSource as INotifyPropertyChanged).PropertyChanged += new PropertyChangedEventHandler(mPagerSource_PropertyChanged); ;
                    }
                    catch (Exception ex)
                    {
                        // The exception is logged and then rethrown, leaving mPagerSource null, so
                        // the next access tries to create it again.
                        this.iDebug.Add(ex);
                        throw;
                    }
                }

                return mPagerSource;
            }
        }

        /// <summary>
        /// Gestore degli errori provenienti dal pagerSource
        /// Faccio in modo che i notificatori di errori di sottostante siano attaccati al behaviour associato al controllo in uso
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void mPagerSource_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Reacts only to a non-null LastException. The exception is posted to the UI thread
            // and shown there through Command.ShowMessage.
            if (e.PropertyName == "LastException" && (mPagerSource.LastException != null))
                ThreadPoolHelper.SafePost(mUIAsyncOperation, ex => Command.ShowMessage((Exception)ex), mCancellationToken, this.PagerSource.LastException);
        }


        protected override void Dispose()
        {
            // The flag is set first so that queued work items and pending decode callbacks, which
            // check mDisposed, return without touching the released state.
            mDisposed = true;
            base.Dispose();

            // The handler is detached before the pager source is disposed, so it can no longer
            // raise events into this behaviour.
            if (mPagerSource != null)
            {
                (mPagerSource as INotifyPropertyChanged).PropertyChanged -= new PropertyChangedEventHandler(mPagerSource_PropertyChanged);
                mPagerSource.Dispose();
                mPagerSource = null;
            }


            mConfig = null;

        }

        #region "Public methods and properties"

        /// <summary>
        /// Configurazione associata al campo
        /// </summary>
        public CodeConfig Config
        {
            get { return mConfig; }
        }

        public short UserRequestedKey
        {
            // Raises a notification only on a real change; GetSearchKey writes zero here when the
            // requested key is unusable.
            get { return mUserRequestedKey; }
            set
            {
                if (mUserRequestedKey != value)
                {
                    mUserRequestedKey = value;
                    RaiseNotifiyPropertyChanged("UserRequestedKey");
                }
            }
        }

        private CodeType CodeType
        {
            // Reads mConfig directly, so it throws before a configuration has been loaded.
            get { return (CodeType)mConfig.CodeType; }
        }

        /// <summary>
        /// Tipo del campo di ricerca da cui recuperare il campo dati
        /// </summary>
        public Type DataType
        {
            get { return mDataFieldType; }
        }

        /// <summary>
        /// Tipo del campo di ricerca da cui recuperare il campo testo
        /// </summary>
        public Type EditType
        {
            get { return mEditFieldType; }
        }

        /// <summary>
        /// Valore del campo descrittivo del dato associato al controllo
        /// </summary>
        public string LabelValue
        {
            get { return mLabelValue; }
            set
            {
                if (mLabelValue != value)
                {
                    mLabelValue = value;
                    RaiseNotifiyPropertyChanged("LabelValue");
                }
            }
        }

        /// <summary>
        /// Valore da editare
        /// </summary>
        public object EditValue
        {
            get { return mEditValue; }
            // Before a configuration exists, the value is only stored for the ViewName setter to
            // replay. After that, ConvertEditValue turns "0" into null for decimal edit fields
            // before the change check.
            set
            {
                if (readingConfig || mConfig == null)
                {
                    editValueToDecode = value;

                    return;
                }

                var newValue = ConvertEditValue(value);
                if (newValue != mEditValue)
                {
                    mEditValue = newValue;
                    RaiseNotifiyPropertyChanged("EditValue");
                }
            }
        }

        /// <summary>
        /// Valore del campo dati associato al controllo
        /// </summary>
        public object DataValue
        {
            get { return mDataValue; }
            // Holds the value while configuration loading is pending, clears the fields for null
            // or empty input, and starts decoding when the value differs from the current one.
            set
            {
                //Verify if is an editvalue for decode
                if (readingConfig || mConfig == null)
                {
                    dataValueToDecode = value;

                    // A null that arrives with decoding disabled also clears the pending edit
                    // value, because EditValue is still in its parking branch at this point.
                    if ((value == null) && this.DisableDecodeLabel)
                    {
                        EditValue = null;
                    }
                    return;
                }

                // Without a view nothing can be decoded, so the value is not stored and the
                // behaviour is marked invalid.
                if (String.IsNullOrEmpty(ViewName))
                {
                    mIsDataValueValid = false;
                    return;
                }

                // A null value or an empty string key stores the value, then clears the edit,
                // label and link values through DecodeFields; this raises BrowserCancel and
                // BrowserResult.
                if (value == null ||
                    (mDataFieldType == typeof(string) && String.IsNullOrEmpty((string)value)))
                {
                    if (mDataValue != value)
                    {
                        mDataValue = value;
                        RaiseNotifiyPropertyChanged("DataValue");
                        DecodeFields(null, true);
                    }
                    return;
                }

                /// Il valore è cambiato o il suo valore precedente era vuoto e adesso non lo è piu?
                if (!IsDataValueEqual(value) || DecodeAlways)
                {
                    mDataValue = value;
                    RaiseNotifiyPropertyChanged("DataValue");
                    ManageTextValues(value);

                    /// Facilita la ricerca del codice collegato dopo un evento di Validazione del codice!
                    LinkFieldValue = null;
                }
            }
        }

        /// <summary>
        /// VerifyConfig writes the reason for a rejected configuration here, and the ViewName
        /// setter clears it before it loads a new view.
        /// </summary>
        public string ErrorMessage
        {
            get { return mErrorMessage; }
            set
            {
                if (mErrorMessage != value)
                {
                    mErrorMessage = value;
                    RaiseNotifiyPropertyChanged("ErrorMessage");
                }
            }
        }

        /// <summary>
        /// Proprietà che indica che la decodifica non deve essere eseguita all'uscita dal controllo
        /// </summary>
        public bool DisableDecodeLabel { get; set; }
        /// <summary>
        /// Proprietà che indica che la decodifica non deve mostrare alert di errore
        /// </summary>
        public bool DisableErrorOnDecodeLabel { get; set; }

        /// <summary>
        /// True from the moment a browser is requested until its callback runs or DecodeFields
        /// completes.
        /// </summary>
        public bool IsShowBrowserRequired { get; private set; }

        /// <summary>
        /// When true, every assignment to DataValue starts a decode, even when the value has not
        /// changed.
        /// </summary>
        public bool DecodeAlways
        {
            get { return mDecodeAlways; }
            set
            {
                if (mDecodeAlways != value)
                {
                    mDecodeAlways = value;
                    RaiseNotifiyPropertyChanged("DecodeAlways");
                }
            }
        }

        private void ManageTextValues(object value)
        {
            // With decoding enabled, a non-default value is decoded asynchronously, and a default
            // value resets the edit, label and link values at once without a query.
            if (!DisableDecodeLabel)
            {
                if (!DBHelper.IsDefaultValues(value))
                {
                    DecodeLabelAsync(value);
                }
                else
                {
                    if (EditType != null)
                    { 
                        EditValue = DBHelper.GetDefaultValue(EditType);
                    } 
                    LabelValue = String.Empty;
                    LinkFieldValue = null;
                }
            }
            else
            {
                // When the edit field and the unique key are the same column, the edit text is the
                // key itself, so the value is copied as a string and no query runs.
                if (mConfig.UniqueKey.SearchField == mConfig.EditKey.SearchField)
                {
                    EditValue = System.Convert.ToString(value);
                }
                else
                {
                    if (!DBHelper.IsDefaultValues(value) && !DisableDecodeLabel)
                    {
                        DecodeLabelAsync(value);
                    }
                    else
                    {
                        EditValue = DBHelper.GetDefaultValue(EditType);
                        LabelValue = String.Empty;
                        LinkFieldValue = null;
                    }
                }
            }
        }

        /// <summary>
        /// Metodo che valida se il valore passato per parametro è diverso da quello attualmente impostato
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private bool IsDataValueEqual(object value)
        {
            // Returns false when there is no configuration or data type, so every value then
            // counts as changed. For Int16 and Int32 keys, a stored string never matches;
            // otherwise both sides go through Convert.ToInt32, so a stored null and an incoming 0
            // are equal. All other types are compared as strings.
            if (this.mConfig != null && this.DataType != null)
            {
                switch (this.DataType.Name.ToLower())
                {
                    case "int16":
                    case "int32":
                        if (this.mDataValue != null && this.mDataValue is string)
                            return false;

                        if (System.Convert.ToInt32(this.mDataValue) != System.Convert.ToInt32(value))
                            return false;
                        break;
                    case "string":
                    default:
                        if (System.Convert.ToString(this.mDataValue) != System.Convert.ToString(value))
                            return false;
                        break;
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Carta collegata al campo di ricerca, quando è impostata ai metodi ShowCardOrActiveCard vine aperta una nuova
        /// finestra CardWindow e inizializzata con la configurazione voluta
        /// Se questa propreità è vuota nessuna cartaschede o cartaschede attiva nuova verrà aperta
        /// </summary>
        public string LinkedCard
        {
            // Returns null until a configuration has been loaded.
            get
            {
                if (mConfig != null)
                {
                    return mConfig.LinkedCard;
                }
                return null;
            }

        }

        /// <summary>
        /// Dato da utilizzare per la les delle cartaschede o di quella attiva
        /// </summary>
        public object LinkFieldValue { get; set; }

        public bool IsLinkCardDefined
        {
            // True only when a configuration is loaded and both the linked card and its lookup
            // field are named.
            get { return mConfig != null && !String.IsNullOrEmpty(mConfig.LinkedCardField) && !String.IsNullOrEmpty(LinkedCard); }
        }

        /// <summary>
        /// Chiave esecuzione di ricerca dei dati del controllo associato
        /// </summary>
        public IDictionary<string, object> KeyValues
        {
            // Exposes the live dictionary, so callers see the values from the latest decoded row
            // as SetKeyValues writes them.
            get { return mKeyValues; }
        }

        public bool DecodeInvalid
        {
            get { return mDecodeInvalid; }
            set
            {
                if (mDecodeInvalid != value)
                {
                    mDecodeInvalid = value;
                    RaiseNotifiyPropertyChanged("DecodeInvalid");
                }
            }
        }

        public bool IsQuickInsertEnabled
        {
            get
            {
                // Quick insert is available only when the configuration names an
                // assembly-qualified type for it.
                return mConfig != null && !String.IsNullOrEmpty(mConfig.QuickInsertQualifiedAssemblyName);
            }
        }
        #endregion

        #region Public methods
        public CodeBehaviour()
        {
            // The operation captures the current synchronization context, so the behaviour has to
            // be constructed on the UI thread for posted callbacks to run there.
            mUIAsyncOperation = AsyncOperationManager.CreateOperation(System.Threading.Thread.CurrentThread.ManagedThreadId);
            this.UseMask = true;
        }
        public string ViewName
        {
            get { return mViewName; }
            // Rejects a null or empty name with ArgumentNullException and ignores a name equal to
            // the current one. The configuration is read with key 1 while readingConfig is set.
            set
            {
                if (mViewName != value)
                {
                    if (String.IsNullOrEmpty(value))
                    {
                        throw new ArgumentNullException();
                    }

                    ErrorMessage = String.Empty;
                    var previousViewName = mViewName;
                    mViewName = value;
                    readingConfig = true;
                    try
                    {
                        PagerSource.Init(mViewName, 1);
                        CodeConfig config = PagerSource.GetCodeConfig();
                        RaiseNotifiyPropertyChanged("ViewName");
                        this.InitBehaviourFromCodeConfig(config);
                    }
                    catch
                    {
                        // On failure the previous view name is restored and the flag is cleared
                        // before the exception is rethrown.
                        readingConfig = false;
                        mViewName = previousViewName;
                        throw;
                    }

                    readingConfig = false;
                    // Values held back during the load are replayed through the normal setters now
                    // that a configuration exists; DataValue goes first, and null values are never
                    // replayed.
                    if (dataValueToDecode != null)
                    {
                        DataValue = dataValueToDecode;
                        dataValueToDecode = null;
                    }

                    if (editValueToDecode != null)
                    {
                        EditValue = editValueToDecode;
                        editValueToDecode = null;
                    }

                }
            }
        }

        private void InitBehaviourFromCodeConfig(CodeConfig config)
        {

            // The flag is cleared before the configuration is checked, so CheckAndGetConfig does
            // not reload a configuration that VerifyConfig has rejected.
            mNeedToReadConfig = false;
            mLastAutocompleteResult = null;

            mConfig = config;

            // When the check fails, mConfig is still stored, but the field types remain as they
            // were and "Config" is not raised; ErrorMessage explains the reason.
            if (this.VerifyConfig(mViewName, mConfig))
            {
                // The type names are resolved with Type.GetType, which returns null for a name it
                // cannot resolve.
                mDataFieldType = Type.GetType(mConfig.UniqueKey.TypeName);
                mEditFieldType = Type.GetType(mConfig.EditKey.TypeName);

                // Defaults are filled only outside the ViewName load, that is, when
                // CheckAndGetConfig loads the configuration lazily.
                if (this.DataValue == null && !readingConfig)
                {
                    this.DataValue = DBHelper.GetDefaultValue(mDataFieldType);
                }

                if (this.EditValue == null && !readingConfig)
                {
                    this.EditValue = DBHelper.GetDefaultValue(mEditFieldType);
                }

                this.ShowInputMask = false;
                this.EnableInputMask = false;
                this.InitKeyValues();


                // For a non-string key, the link value starts at 0.
                if (mDataFieldType != typeof(string))
                {
                    this.LinkFieldValue = 0;
                }

                this.RaiseNotifiyPropertyChanged("Config");
            }
        }

        private object ConvertEditValue(object value)
        {
            // For a decimal edit field, "0" becomes null. For example, an EditValue of 0 is stored
            // as null, and IsEditFieldDefault then treats it as empty.
            var strValue = System.Convert.ToString(value);

            if (mConfig == null)
                return value;

            if (DBHelper.GetDbColumnType(mEditFieldType) == Pellarex.EstroAF.DataType.Decimal && strValue == "0")
                return null;

            return value;
        }

        private void InitKeyValues()
        {
            // Rebuilds the dictionary with one null entry per configured search field, so the keys
            // always follow the current configuration.
            mKeyValues.Clear();

            mConfig.SearchKeys.ToList().ForEach(a => mKeyValues[a.SearchField] = null);
        }

        /// <summary>
        /// Esegue la decodifica dei valori associati al controllo (Label e Edit) in modo asincrono
        /// eventualmente richiamando la callback se impostata
        /// </summary>
        /// <param name="value">valore da decodificare</param>
        /// <param name="callback">callback indicata</param>
        public void ForceDecodeLabelAsync(Object value, Action callback)
        {
            // Lets one decode run while DisableDecodeLabel is set. The flag is cleared in the end
            // callback, which runs on the UI thread after the query, or right away when there is
            // nothing to decode.
            mForceDecodeLabel = true;
            DecodeLabelAsync(value, () =>
            {
                mForceDecodeLabel = false;
                if (callback != null)
                {
                    callback();
                }
            });
        }

        /// <summary>
        /// Esegue la decodifcia dei valori del controllo asincrono
        /// eventualmente richiamando la callbackFunc impostata
        /// </summary>
        /// <param name="value">valore da decodificare</param>
        private void DecodeLabelAsync(object value, Action endCallback = null)
        {
            // The configuration check runs on the caller's thread, so the first call may query
            // synchronously; the row lookup itself runs on a work item.
            if (mDisposed) return;
            CheckAndGetConfig();
            ThreadPoolHelper.QueueUserWorkItem(() =>
            {
                if (mDisposed) return;

                if (value != null && !DBHelper.IsDefaultValues(value))
                {
                    if (!DisableDecodeLabel || mForceDecodeLabel)
                    {
                        SearchKeyInfo searchKey = mConfig.UniqueKey;

                        DataParameters filters = new DataParameters();
                        BeforeBrowserFilter(filters, searchKey.KeyNumber);
                        // Looks up exactly one row by the unique key with an equality filter.
                        DataParameter valueToSelect = new DataParameter("CODEPK" + searchKey.SearchField, searchKey.SearchField, searchKey.SearchTable, searchKey.DataType, Operator.Equal, value);
                        filters.Add(valueToSelect);
                        // When a BrowserFilter handler set a forced WHERE pattern, the key
                        // parameter is joined to it by name, as in "(pattern) AND name", so the
                        // lookup stays limited to the key.
                        if (!String.IsNullOrEmpty(filters.ForceWherePattern))
                        {
                            filters.ForceWherePattern = String.Format("({0}) AND {1}", filters.ForceWherePattern, valueToSelect.Name);
                        }


                        // The view name is captured here so that a result arriving after the view
                        // changed is ignored; the end callback still runs.
                        var requestingViewName = this.mViewName;

                        ThreadPoolHelper.SafePost(mUIAsyncOperation, x => Command.DecodeLabelAsync(mViewName, filters, dtResult =>
                        {
                            try
                            {
                                if (mDisposed || mCancellationToken.IsCancellationRequested) return;

                                if (mViewName == requestingViewName)
                                {
                                    DataRow dr = null;
                                    // The first row is applied without raising browser events. An
                                    // empty result, unless errors are suppressed, shows the
                                    // not-found text as the label, keeps the raw value as the edit
                                    // text and marks the value invalid.
                                    if (dtResult.Rows.Count > 0)
                                    {
                                        dr = dtResult.Rows[0];
                                        DecodeFields(dr, false);
                                        this.DecodeInvalid = false;
                                    }
                                    else
                                    {
                                        if (!DisableErrorOnDecodeLabel)
                                        {
                                            LabelValue = new TextItem("Dato assente", -1).Text;
                                            EditValue = Convert.ToString(value);
                                            this.DecodeInvalid = true;
                                            this.mIsDataValueValid = false;
                                        }
                                        else
                                        {
                                            LabelValue = String.Empty;
                                        }
                                    }

                                }

                                if (endCallback != null)
                                {
                                    endCallback();
                                }
                            }
                            catch (Exception ex)
                            {
                                // The end callback also runs on failure, so ForceDecodeLabelAsync
                                // still clears its flag before the exception is rethrown.
                                this.iDebug.Add(ex);
                                if (endCallback != null)
                                    endCallback();
                                throw;
                            }
                        }), mCancellationToken);
                    }
                    else if (endCallback != null)
                    {
                        ThreadPoolHelper.SafePost(mUIAsyncOperation, x => endCallback(), mCancellationToken);
                    }
                }
                else if (endCallback != null)
                {
                    ThreadPoolHelper.SafePost(mUIAsyncOperation, x => endCallback(), mCancellationToken);
                }
            }, mCancellationToken);

            // When the edit and unique key columns are the same, the edit text is set right away
            // on the caller's thread, without waiting for the query.
            if (this.mConfig.EditKey.SearchField == this.mConfig.UniqueKey.SearchField)
            {
                this.EditValue = value.ToString();
            }
        }

        public void ShowBrowserAsync(object value, short key, string title, Action<bool, bool> callback, bool canChangeKey, Action<Exception> exceptionCallback)
        {
            // A string that starts with % but does not end with it gets a trailing %, so it
            // becomes a contains pattern.
            value = SetContainsPatternIfStartWithPercent(value);
            ThreadPoolHelper.QueueUserWorkItem(() =>
            {
                CheckAndGetConfig();
                short queryKey = key;
                // The key can be replaced by BrowserStart or UserRequestedKey only when the caller
                // allows it; GetSearchKey may still change it to suit the value.
                if (canChangeKey)
                {
                    BeforeBrowserStart(value, ref queryKey);
                }
                SearchKeyInfo searchKey = GetSearchKey(value, queryKey);

                DataParameters filters = new DataParameters();
                BeforeBrowserFilter(filters, searchKey.KeyNumber);
                // A search filter is added only for a non-empty string value; otherwise the
                // browser opens over the unfiltered view, apart from any BrowserFilter conditions.
                if (!String.IsNullOrEmpty((string)value))
                {

                    DataParameter valueToSelect = new DataParameter("EDT" + searchKey.SearchField, searchKey.SearchField,
                        searchKey.SearchTable, searchKey.DataType, searchKey.Operator, value);
                    filters.Add(valueToSelect);
                    if (!String.IsNullOrEmpty(filters.ForceWherePattern))
                    {
                        filters.ForceWherePattern = String.Format("({0}) AND {1}", filters.ForceWherePattern, valueToSelect.Name);
                    }
                }
                PagerSource.Init(mViewName, searchKey.KeyNumber);
                PagerSource.Filters = filters;
                IsShowBrowserRequired = true;

                ThreadPoolHelper.SafePost(mUIAsyncOperation, x => Command.ShowBrowserAsync(mConfig, this.PagerSource, title, (selectedRow, escPressed) =>
                {
                    if (mCancellationToken.IsCancellationRequested)
                        return;
                    IsShowBrowserRequired = false;
                    // A closed browser counts as validated when a row was chosen or when the typed
                    // value was empty; in the empty case DecodeFields(null) clears the fields.
                    bool validated = selectedRow != null || IsEditFieldDefault(value);
                    if (validated)
                    {
                        DecodeFields(selectedRow, true);
                    }

                    // The caller's callback is posted again, so it runs after the field updates
                    // have been applied.
                    ThreadPoolHelper.SafePost(mUIAsyncOperation, s => callback(validated, escPressed), mCancellationToken);

                }, null, exceptionCallback), mCancellationToken);
            }, mCancellationToken);
        }

        private void CheckAndGetConfig()
        {
            // Loads the configuration with key 1 only when it has not been loaded yet. Because
            // readingConfig is false here, InitBehaviourFromCodeConfig also fills default values.
            if (NeedToReadConfig)
            {
                // preload della configurazione!!
                PagerSource.Init(mViewName, 1);
                CodeConfig config = PagerSource.GetCodeConfig();
                InitBehaviourFromCodeConfig(config);
            }
        }

        /// <summary>
        /// Esegue la validazione del valore passato per paramentro in modo asincrono in base alla configurazione
        /// impostata e richiama la metodo di callback indicato passandoli lo stato della validazione 
        /// </summary>
        /// <param name="value">valore da valutare</param>
        /// <param name="callback">metodo di callback che verrà richiamato per comunicare l'esito della validazione</param>
        /// <param name="key">Campo di ricerca di tipo numerico da utilizzare per espletare la pratica</param>
        /// <param name="description">Descrizione di esempio da utilizzare per la pratica (percdes)</param>
        public void ValidateAsync(object value, short key, string description, Action<bool, bool> callback, Action<Exception> exceptionCallback)
        {
            // An empty value, or "0" for a decimal edit field, is accepted at once on the caller's
            // thread, without a query and without changing the fields.
            if (IsEditFieldDefault(value))
            {
                callback(true, false);
            }
            else
            {
                value = SetContainsPatternIfStartWithPercent(value);
                ThreadPoolHelper.QueueUserWorkItem(() =>
                {
                    // A row from the last autocomplete whose unique key matches the value,
                    // ignoring case, is applied directly. For example, a cached "ab1" matches a
                    // typed "AB1".
                    if (mLastAutocompleteResult != null && value != null)
                    {
                        lock (mLastAutocompleteResultLock)
                        {
                            var autocompleteSearchKey = this.Config.UniqueKey;
                            var dr = mLastAutocompleteResult.Rows.OfType<DataRow>().FirstOrDefault(a =>
                                Convert.ToString(a[autocompleteSearchKey.SearchField]).ToLower() == Convert.ToString(value).ToLower());
                            if (dr != null)
                            {
                                DecodeFields(dr, true);
                                ThreadPoolHelper.SafePost(this.mUIAsyncOperation, s => callback(true, false), mCancellationToken);
                                return;
                            }
                        }
                    }


                    CheckAndGetConfig();
                    short queryKey = key;
                    // Unlike the browser methods, validation always lets UserRequestedKey or
                    // BrowserStart replace the key.
                    BeforeBrowserStart(value, ref queryKey);


                    SearchKeyInfo searchKey = GetSearchKey(value, queryKey);

                    var filters = new DataParameters();
                    BeforeBrowserFilter(filters, searchKey.KeyNumber);
                    DataParameter valueToSelect = null;

                    if (searchKey.DataType == Pellarex.EstroAF.DataType.Decimal && String.IsNullOrEmpty(Convert.ToString(value)))
                    {
                        valueToSelect = new DataParameter("EDT" + searchKey.SearchField, searchKey.SearchField, searchKey.SearchTable, searchKey.DataType, searchKey.Operator, 0);
                    }
                    else
                    {
                        valueToSelect = new DataParameter("EDT" + searchKey.SearchField, searchKey.SearchField, searchKey.SearchTable, searchKey.DataType, searchKey.Operator, value);

                    }
                    filters.Add(valueToSelect);
                    if (!String.IsNullOrEmpty(filters.ForceWherePattern))
                    {
                        filters.ForceWherePattern = String.Format("({0}) AND {1}", filters.ForceWherePattern, valueToSelect.Name);
                    }



                    PagerSource.Init(mViewName, searchKey.KeyNumber);
                    PagerSource.Filters = filters;

                    // Several rows lead to a search for an exact, case-insensitive match on the
                    // search field; a single row is accepted as it is; no rows clears the fields
                    // and reports failure.
                    PagerSource.GetFirstPageAsync(() =>
                    {
                        DataRow selectedRow = null;
                        if (PagerSource.PagedData.DataTable != null && PagerSource.PagedData.DataTable.Rows.Count > 1)
                        {
                            if (filters.Count > 0)
                            {
                                var dataFilers = filters.Cast<DataParameter>().Where(dataFiler => dataFiler.FieldName == searchKey.SearchField);
                                if (dataFilers.Count() > 0)
                                {
                                    dataFilers.First();
                                    selectedRow = PagerSource.PagedData.DataTable.Rows.OfType<DataRow>().FirstOrDefault(a => Convert.ToString(a[searchKey.SearchField]).ToLower() == Convert.ToString(value).ToLower());
                                }

                                if (selectedRow == null)
                                {
                                    // With several rows and no exact match, the browser opens over
                                    // the page already loaded; DoNotReadPage is set so the pager
                                    // source does not fetch that page again.
                                    IsShowBrowserRequired = true;

                                    PagerSource.DoNotReadPage = true;
                                    ThreadPoolHelper.SafePost(mUIAsyncOperation, x =>
                                        Command.ShowBrowserAsync(mConfig, this.PagerSource, description, (selectedRow2, escPressed) =>
                                        {
                                            if (mCancellationToken.IsCancellationRequested)
                                                return;
                                            IsShowBrowserRequired = false;
                                            // This uses the same rule as ShowBrowserAsync: a
                                            // chosen row, or an empty typed value, counts as
                                            // validated.
                                            bool validated2 = selectedRow2 != null || IsEditFieldDefault(value);
                                            if (validated2)
                                            {
                                                DecodeFields(selectedRow2, true);
                                            }
                                            ThreadPoolHelper.SafePost(mUIAsyncOperation, s => callback(validated2, escPressed), mCancellationToken);
                                        }, null, exceptionCallback), mCancellationToken);

                                }
                                else
                                {
                                    DecodeFields(selectedRow, true);
                                    ThreadPoolHelper.SafePost(this.mUIAsyncOperation, s => callback(true, false), mCancellationToken);
                                }

                                return;
                            }
                        }
                        else if (PagerSource.PagedData.DataTable != null && PagerSource.PagedData.DataTable.Rows.Count == 1)
                        {
                            // A single matching row is taken even when it differs from the typed
                            // text, such as a partial match under a LIKE operator.
                            selectedRow = PagerSource.PagedData.DataTable.Rows[0];
                            DecodeFields(selectedRow, true);
                            ThreadPoolHelper.SafePost(this.mUIAsyncOperation, s => callback(true, false), mCancellationToken);
                            return;
                        }

                        ThreadPoolHelper.SafePost(this.mUIAsyncOperation, s =>
                        {
                            // With no rows, the fields are cleared and the callback reports not
                            // validated with its second flag set.
                            DecodeFields(null, true);
                            callback(false, true);
                        }, mCancellationToken);
                    }, ex => exceptionCallback(ex));



                }, mCancellationToken);


            }
        }

        private static object SetContainsPatternIfStartWithPercent(object value)
        {
            // Examples: "%abc" becomes "%abc%"; "%abc%", "abc", "%" and non-string values are
            // returned unchanged.
            var svalue = value as string;
            if (svalue != null && !svalue.EndsWith("%") && svalue.StartsWith("%"))
            {
                value = svalue + "%";
            }
            return value;
        }

        private bool IsEditFieldDefault(object value)
        {
            // True for null, an empty string, or "0" on a decimal edit field, because
            // ConvertEditValue turns that into null.
            return string.IsNullOrEmpty(Convert.ToString(ConvertEditValue(value)));
        }

        /// <summary>
        /// Ricerca ed apre il browser in base alla configurazione impostata per i valori passati per parametro
        /// Se il campo di ricerca è vuoto apre il browser e basta
        /// Se il campo di ricerca è valorizzato esegue la ricerca e se il risultato corrisponde solo a un
        /// codice allora non viene aperto nulla altrimenti viene aperto il browser 
        /// 
        /// Il codice viene ricercato tramite key
        /// </summary>
        /// <param name="value">valore da ricercare</param>
        /// <param name="key">campo di ricerca (viene sostituito dall'eventuale ricerca parziale generata dall'utente)</param>
        /// <param name="title">titolo del finestra browser</param>
        public void FindAndShowBrowserAsync(Object value, short key, string title, Action<bool, bool> callback, bool canChangeKey, Action<Exception> exceptionCallback)
        {

            // Unlike ShowBrowserAsync, no search filter is added to the pager source. When the
            // value is not a default, a parameter on the unique key carrying the current DataValue
            // is passed to the command alongside the browser.
            ThreadPoolHelper.QueueUserWorkItem(() =>
            {

                CheckAndGetConfig();
                short queryKey = key;
                if (canChangeKey)
                {
                    BeforeBrowserStart(value, ref queryKey);
                }
                SearchKeyInfo searchKey = GetSearchKey(value, queryKey);

                DataParameters filters = new DataParameters();
                BeforeBrowserFilter(filters, searchKey.KeyNumber);
                DataParameter valueToSelect = null;
                if (!DBHelper.IsDefaultValues(value))
                {
                    valueToSelect = new DataParameter("EDT" + mConfig.UniqueKey.SearchField, mConfig.UniqueKey.SearchField, searchKey.SearchTable, searchKey.DataType, Operator.Equal, DataValue);
                }

                PagerSource.Init(mViewName, searchKey.KeyNumber);
                PagerSource.Filters = filters;
                IsShowBrowserRequired = true;

                ThreadPoolHelper.SafePost(mUIAsyncOperation, x => Command.ShowBrowserAsync(mConfig, this.PagerSource, title, (selectedRow, escPressed) =>
                {
                    if (mCancellationToken.IsCancellationRequested)
                        return;

                    IsShowBrowserRequired = false;
                    bool validated = selectedRow != null || IsEditFieldDefault(value);
                    if (validated)
                    {
                        DecodeFields(selectedRow, true);
                    }
                    // The callback is called directly inside the browser completion, not posted a
                    // second time.
                    callback(validated, escPressed);

                }, valueToSelect, exceptionCallback), mCancellationToken);
            }, mCancellationToken);

        }

        /// <summary>
        /// Restituisce il valore che indica se la chiave di ricerca passata per parametro è valorizzata
        /// </summary>
        /// <param name="key">Key da controllare</param>
        /// <returns>Ritorna TRUE se la chiave è valorizzata altrimenti FALSE</returns>
        public bool ExistsSearchKey(short key)
        {
            // True only when exactly one configured key has that number; this throws if no
            // configuration has been loaded.
            return mConfig.SearchKeys.Count(a => a.KeyNumber == key) == 1;
        }

        /// <summary>
        /// Visualizza la cartascheda contenuta dal campo LinkedCard oppure quella attiva in quel momento se il campo per
        /// il lookup è vuoto (WpfCardApp.dll porting)
        /// </summary>

        public void ShowCardOrActiveCard()
        {
            // Does nothing unless a configuration with a linked card is loaded.
            if (mConfig == null || String.IsNullOrEmpty(mConfig.LinkedCard))
                return;

            // With decoding disabled, the link value is known only after a lookup, so the current
            // DataValue is validated by the unique key first; DecodeFields then fills
            // LinkFieldValue before the card opens.
            if (DisableDecodeLabel && LinkFieldValue == null)
            {
                ValidateAsync(DataValue, mConfig.UniqueKey.KeyNumber, "", (validated, escPressed) =>
                {
                    if (validated)
                    {
                        Command.ShowCardOrActiveCard(LinkedCard, LinkFieldValue);
                    }

                },
                ex => ShowMessage(ex));
            }
            else
            {
                Command.ShowCardOrActiveCard(LinkedCard, LinkFieldValue);
            }







        }

        public void AutoCompleteAsync(string editValue, Action<DataTable> callback, Action<Exception> exceptionCallback)
        {
            // Empty text or a missing view returns without calling either callback.
            if (string.IsNullOrEmpty(editValue) || string.IsNullOrEmpty(mViewName))
            {
                return;
            }

            ThreadPoolHelper.QueueUserWorkItem(() =>
            {
                CheckAndGetConfig();

                // The key starts from the unique key, adjusted for the text by GetSearchKey, and
                // can then be replaced by BeforeBrowserStart. When the final number matches no
                // key, nothing is queried and no callback runs.
                SearchKeyInfo searchKey = GetSearchKey(editValue, mConfig.UniqueKey.KeyNumber);


                short queryKey = searchKey.KeyNumber;
                BeforeBrowserStart(editValue, ref queryKey);
                searchKey = mConfig.SearchKeys.Where(a => a.KeyNumber == queryKey).FirstOrDefault();

                if (searchKey != null)
                {
                    DataParameters filters = new DataParameters();
                    BeforeBrowserFilter(filters, searchKey.KeyNumber);
                    DataParameter valueToSelect = new DataParameter("AUTO" + searchKey.SearchField, searchKey.SearchField, searchKey.SearchTable, searchKey.DataType, searchKey.Operator, editValue);
                    filters.Add(valueToSelect);
                    if (!String.IsNullOrEmpty(filters.ForceWherePattern))
                    {
                        filters.ForceWherePattern = String.Format("({0}) AND {1}", filters.ForceWherePattern, valueToSelect.Name);
                    }

                    PagerSource.Init(mViewName, searchKey.KeyNumber);

                    PagerSource.AutoCompleteAsync(filters, t =>
                    {
                        // The result is cached under the lock before it is posted, so
                        // ValidateAsync can match a suggestion the user chooses afterwards.
                        lock (mLastAutocompleteResultLock)
                        {
                            mLastAutocompleteResult = t;
                        }
                        ThreadPoolHelper.SafePost(mUIAsyncOperation, s => callback(t), mCancellationToken);
                    }, exceptionCallback);
                }

            }, mCancellationToken);
        }

        /// <summary>
        /// Ritorna TRUE se il valore corrente del DataValue è coerente con il tipo di dato configurato (configurazione)
        /// Ritorna FALSE se non vi è nessuna configurazione caricata
        /// </summary>
        public bool IsDataValueValid
        {
            get
            {
                // Returns false until both field types have been resolved from a configuration.
                if (mDataFieldType != null && mEditFieldType != null)
                {
                    if (mDataFieldType.Name == "Int16" || mDataFieldType.Name == "Int32")
                    {
                        int tempValue = 0;
                        // An Int16 or Int32 key must parse to a non-zero integer, so a DataValue
                        // of 0 or "x" is invalid while "12" is valid, provided the validity flag
                        // is also set.
                        return mIsDataValueValid && DataValue != null && Int32.TryParse(DataValue.ToString(), out tempValue) && tempValue != 0;
                    }
                    else if (mDataFieldType.Name == "String")
                    {
                        return mIsDataValueValid && !String.IsNullOrEmpty(Convert.ToString(DataValue));
                    }
                    else
                    {
                        // For other key types only non-null is checked, and mIsDataValueValid is
                        // ignored.
                        return DataValue != null;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Proprietà che indica se viene utilizzato l'input della maschera
        /// </summary>
        public bool EnableInputMask { get; set; }
        /// <summary>
        /// Proprietà che indica se deve essere visualizza l'input mask nella stringa di input
        /// </summary>
        public bool ShowInputMask { get; set; }
        /// <summary>
        /// Proprietà che si indicano gli spazi nell'input mask vuoti ma anche il prompt char
        /// </summary>
        public string EmptyMaskedText
        {
            get
            {
                if (ShowInputMask)
                {
                    // A temporary provider with nothing assigned shows the mask's literals and
                    // prompt characters, which is how the text looks when the field is empty.
                    MaskedTextProvider textEmptyProvider = new MaskedTextProvider(EditMask, mCultureInfo, AllowPromptAsInput, PromptChar, PasswordChar, RestrictToAscii);
                    return textEmptyProvider.ToDisplayString();
                }
                else
                {
                    return String.Empty;
                }
            }
        }
        /// <summary>
        /// Restitusice o forza il testo del controllo associato al behaviour in base alle impostazioni di input mask
        /// cioè se è attivo il EnableinputMask ritorna il valore mascherato in base alla stessa mask.
        /// Se EnableinputMask è false ritorna il normalmente il testo forzato dall'applicazione
        /// </summary>
        public override string Text
        {
            get
            {
                // Without an input mask the text is DataText. With a mask it comes from the
                // provider, shown in full when ShowInputMask is set.
                if (!EnableInputMask)
                {
                    return DataText;
                }
                else
                {
                    if (ShowInputMask)
                    {
                        return mTextProvider.ToDisplayString();
                    }
                    else
                    {
                        // Cuts the display at the last assigned position. For example, mask "###"
                        // with "12" typed shows "12_", LastAssignedPosition is 1, and the result
                        // is "12"; with nothing assigned it returns "".
                        return mTextProvider.ToDisplayString().Substring(0, (mTextProvider.LastAssignedPosition + 1));
                    }
                }
            }
            set
            {
                //Dopo aver impostato la maschera non devo forzare nessun testo o effettuare nessun input 
                //se non quello da tastiera quando EnableInputMask = TRUE
                if (DataText != value)
                {
                    // Without a mask, the text is stored in DataText and a notification is raised.
                    if (!EnableInputMask)
                    {
                        DataText = value;
                        RaiseNotifiyPropertyChanged("Text");
                    }
                    else
                    {
                        //Controllo se il valore è cambiato rispetto al valore nella maschera
                        //inoltre poichè ad ogni carattere premuto faccio il refresh della visualizzazione del testo
                        //controllo anche che il l'ultimo carattere  premuto sia diverso e quindi il valore 
                        //può venir passato nuovamente come valore
                        string textToParse = String.Empty;
                        if (value != null)
                        {
                            textToParse = value;
                        }

                        //Controllo se permette l'impostazione di input a seguito della maschera
                        //Se rimpostiamo la maschera devono contalcare le varie posizioni scritte
                        if (mTextProvider.VerifyString(textToParse))
                        {
                            //Non modifico il valore del campo poichè viene effettuata al completamento della compilazione della maschera
                            if (mTextProvider.Set(textToParse))
                            {
                                RaiseNotifiyPropertyChanged("Text");
                            }
                        }
                    }
                }
            }
        }

        public override string EditMask
        {
            get
            {
                return base.EditMask;
            }
            set
            {
                // The mask is locked even when it has not changed. The provider is rebuilt only
                // for a different mask while input masking is on, and the current text is applied
                // again afterwards.
                string newMask = PrepareMask(value);
                this.mMaskLocked = true;

                if (base.EditMask != newMask && EnableInputMask)
                {
                    string currentText = Text;
                    base.EditMask = newMask;
                    RebuildProvider();
                    Text = currentText;
                }
            }
        }

        /// <summary>
        /// Le mask sono temporanee per la visualizzazione in input del dato.
        /// Quando si esce dal campo va sempre ricaricata la configurazione iniziale
        /// </summary>
        public void ResetMask()
        {
            // Goes back to the single-character "C" mask and unlocks it.
            base.EditMask = "C";
            this.mMaskLocked = false;

            var currentEditValue = this.EditValue;
            var currentDataValue = this.DataValue;
            var currentLabelValue = this.LabelValue;


            //This setter will validate that the value is valid for the provided type (object may throw)

            RebuildProvider();
            // The saved values go back through their setters after the rebuild. The label is
            // written last, so the saved label is the one that remains, and the behaviour is left
            // marked invalid until the next decode.
            this.DataValue = currentDataValue;
            this.EditValue = currentEditValue;
            this.LabelValue = currentLabelValue;
            this.mIsDataValueValid = false;
        }

        /// <summary>
        /// Gestisce la pressione di un tasto speciale
        /// </summary>
        /// <param name="key">Tasto premuto</param>
        /// <param name="selectionStart">Posizione di inserimento delle informazioni</param>
        /// <param name="selectionLenght">Lunghezza della selezione del testo
        /// collegato all'azione del tasto speciale
        /// </param>
        /// <param name="actualText">Testo corrente del controllo associato al 
        /// behaviour (non del provider)
        /// </param>
        /// 
        public override void ReactToSpecialKey(SpecialKey key, int selectionStart, int selectionLenght, string actualText)
        {
            // Acts only on a non-empty selection: BACKSPACE always, and DEL only when the
            // selection starts before the end of the text; all other keys are ignored.
            if (selectionLenght >= 1)
            {
                if (key == SpecialKey.BACKSPACE || (key == SpecialKey.DEL
                    && selectionStart < actualText.Length))
                {
                    base.ReactToSpecialKey(key, selectionStart, selectionLenght, actualText);
                    this.mIsDataValueValid = false;
                }
            }
        }


        protected override void ResetMask(int selectionStart, int selectionLenght, string actualText)
        {
            mIsDataValueValid = false;
            if (!this.EnableInputMask)
            {
                base.ResetMask(selectionStart, selectionLenght, actualText);
            }
            else
            {
                // A selection that covers the whole text empties the provider.
                if (selectionLenght == actualText.Length)
                {
                    this.mTextProvider.Clear();
                }
                else
                {
                    // A partial selection is blanked only when it starts on an edit position that
                    // already holds a character.
                    if (this.mTextProvider.IsEditPosition(selectionStart)
                        && !this.mTextProvider.IsAvailablePosition(selectionStart))
                    {
                        if (selectionLenght > 1)
                        {
                            var chars = this.mTextProvider.ToDisplayString().ToCharArray();

                            // For a multi-character selection, a clone is filled with prompt
                            // characters at each edit position in the range and then replaces the
                            // current provider.
                            var provider = ((MaskedTextProvider)this.mTextProvider.Clone());
                            for (var i = selectionStart; i < selectionStart + selectionLenght && i < chars.Length; i++)
                            {
                                if (provider.IsEditPosition(i))
                                {
                                    provider.Replace(this.PromptChar, i);
                                }
                            }
                            this.mTextProvider = provider;
                        }
                        else
                        {
                            this.mTextProvider.Replace(this.PromptChar, selectionStart);
                        }
                    }
                }
            }

            RaiseNotifiyPropertyChanged("Text");
            // When the field looks empty, whether as the blank mask or as an empty string, the
            // values are cleared. raiseEvents false stops only BrowserCancel; BrowserResult is
            // still raised for the empty row.
            if (this.ShowInputMask)
            {
                if (Text == EmptyMaskedText)
                {
                    DecodeFields(null, false);
                }
            }
            else if (Text == String.Empty)
            {
                DecodeFields(null, false);
            }
        }

        /// <summary>
        /// Gestione dell'evento FormatText per editare i valori in modalità quickinsert
        /// </summary>
        /// <param name="charCode">carattere in arrivo</param>
        /// <param name="actualValue">Testo che ha il controllo collegato per il testo</param>
        /// <param name="caretPosition">Posizione attuale del cursore da dove avviene il carattere</param>
        /// <returns></returns>
        protected override bool SetKeyStroke(char charCode, string actualValue, int caretPosition, int selectionLength)
        {
            string currentValue = (string)actualValue.Clone();

            int nextCaretPosition = 0;
            TextItem formatTextMessage = null;
            FormatTextHandlerArgs formatTextArgs = null;
            MaskedTextResultHint textResultHint = MaskedTextResultHint.NoEffect;
            bool returnValue = true;
            // Any keystroke marks the value as not yet validated, so a decode or validation has to
            // follow.
            mIsDataValueValid = false;
            // On a numeric mask, a letter or % typed first into an empty field is handled as free
            // text by the base class, and masked input is then switched off, so a search by
            // description can be typed.
            if (caretPosition == 0 && EditMask[0] == '#')
            {
                if (char.IsLetter(charCode) || charCode == '%')
                {
                    if (this.Text.Length == 0 && EnableInputMask)
                    {
                        mMaskLocked = false;
                        String originalValue = actualValue;
                        returnValue = base.SetKeyStroke(charCode, originalValue, caretPosition, selectionLength);
                        formatTextArgs = new FormatTextHandlerArgs(caretPosition + 1, charCode, mEditMask, returnValue);
                        formatTextArgs.ErrorType = eErrorType.None;
                        this.RaiseNotifiyPropertyChanged("Text");
                        OnFormatText(formatTextArgs);
                        EnableInputMask = false;
                        mIsDataValueValid = false;
                        return returnValue;
                    }
                }
            }
            // A digit typed first into an empty numeric mask switches masked input back on.
            if (caretPosition == 0 && EditMask[0] == '#' && Char.IsDigit(charCode) && mTextProvider.LastAssignedPosition == -1)
            {
                EnableInputMask = true;
            }
            if (!EnableInputMask)
            {
                //Imposto uno standard se il testo da inserire è solo numerico
                if (Char.IsWhiteSpace(charCode) && mTextProvider.Mask.Length == actualValue.Length)
                {
                    MaskedTextProvider tempMaskProvider = new MaskedTextProvider(mTextProvider.Mask + "C", mCultureInfo, AllowPromptAsInput, PromptChar, PasswordChar, RestrictToAscii);
                    tempMaskProvider.Set(actualValue);
                    MaskedTextResultHint tempResultHint = MaskedTextResultHint.NoEffect;
                    if (tempMaskProvider.VerifyChar(charCode, caretPosition, out tempResultHint))
                    {
                        tempMaskProvider.Replace(charCode, caretPosition);
                        mTextProvider = tempMaskProvider;
                        formatTextArgs = new FormatTextHandlerArgs(caretPosition + 1, charCode, mEditMask, returnValue);
                        formatTextArgs.ErrorType = eErrorType.None;
                        this.RaiseNotifiyPropertyChanged("Text");
                        OnFormatText(formatTextArgs);
                        mIsDataValueValid = false;
                        return true;
                    }
                }
                else
                {
                    // In every other unmasked case the base class handles the keystroke.
                    mMaskLocked = false;
                    mIsDataValueValid = false;
                    return base.SetKeyStroke(charCode, actualValue, caretPosition, selectionLength);
                }
            }

            if (Char.IsLetterOrDigit(charCode))
            {
                // Typing over a selection first blanks the selected edit positions, so the new
                // character replaces them.
                if (selectionLength > 0)
                {
                    for (int i = caretPosition; i < caretPosition + selectionLength && i < actualValue.Length; i++)
                    {
                        if (mTextProvider.IsEditPosition(i))
                        {
                            mTextProvider.Replace(this.PromptChar, i);
                        }
                    }

                    mIsDataValueValid = false;
                }

                if (mTextProvider.IsAvailablePosition(caretPosition))
                {
                    if (mTextProvider.VerifyChar(charCode, caretPosition, out textResultHint))
                    {
                        //Primo caso di carattere corretto oppure di default
                        if (mTextProvider.Replace(charCode, caretPosition))
                        {
                            returnValue = true;
                            // After an accepted character, the caret moves to the next edit
                            // position, or to the end when none is found.
                            nextCaretPosition = mTextProvider.FindEditPositionFrom(caretPosition + 1, true);
                            nextCaretPosition = nextCaretPosition > 0 ? nextCaretPosition : mTextProvider.Length;
                        }
                        else
                        {
                            //Errore in inseirmento o carattere mancante
                            returnValue = false;
                            nextCaretPosition = caretPosition;
                            formatTextMessage = new TextItem("Carattere non compatibile con la maschera di input", -1);
                        }
                    }
                    else
                    {
                        //Il carattere non è stato accettato
                        returnValue = false;
                        nextCaretPosition = caretPosition;
                        formatTextMessage = new TextItem("Carattere non compatibile con la maschera di input", -1);
                    }
                }
                else
                {
                    if (mTextProvider.IsEditPosition(caretPosition))
                    {
                        // An edit position that is already filled is overwritten, and the provider
                        // reports where the caret goes next. A rejected overwrite still returns
                        // true, keeps the caret in place and carries a message.
                        if (mTextProvider.Replace(charCode, caretPosition, out nextCaretPosition, out textResultHint))
                        {
                            returnValue = true;
                            formatTextMessage = null;
                        }
                        else
                        {
                            returnValue = true;
                            nextCaretPosition = caretPosition;
                            formatTextMessage = new TextItem("No message", -1);
                        }
                    }
                    else
                    {
                        if (!mTextProvider.MaskFull)
                        {
                            // On a literal position with edit positions still ahead, the keystroke
                            // is retried one position to the right. That inner call raises its own
                            // FormatText notice, and this one reports caret -1.
                            if (mTextProvider.Length > caretPosition + 1
                                && mTextProvider.FindEditPositionFrom(caretPosition, true) != MaskedTextProvider.InvalidIndex)
                            {
                                returnValue = SetKeyStroke(charCode, currentValue, caretPosition + 1, selectionLength);
                                nextCaretPosition = -1;
                            }
                            else
                            {
                                returnValue = true;
                                nextCaretPosition = caretPosition;
                                formatTextMessage = null;
                            }
                        }
                        else
                        {
                            returnValue = true;
                            nextCaretPosition = caretPosition;
                            formatTextMessage = null;
                        }
                    }
                }
            }
            else
            {
                // A non-alphanumeric character that matches the literal under the caret moves past
                // it. For example, with mask "##/##", typing "/" at position 2 leaves the caret at
                // 3.
                if ((!mTextProvider.IsEditPosition(caretPosition) &&
                      (caretPosition < mTextProvider.Length && mTextProvider.ToDisplayString()[caretPosition] == charCode)))
                {
                    mTextProvider.Replace(charCode, caretPosition);
                    returnValue = true;
                    nextCaretPosition = caretPosition + 1;
                }
                else
                {
                    returnValue = true;
                    nextCaretPosition = caretPosition;
                    formatTextMessage = null;
                }
            }

            // A message turns the notice into a warning; a null message means no error.
            formatTextArgs = new FormatTextHandlerArgs(nextCaretPosition, charCode, mEditMask, returnValue);
            formatTextArgs.Message = formatTextMessage;
            formatTextArgs.ErrorType = (formatTextMessage == null) ? eErrorType.None : eErrorType.Warning;


            // Text is raised only for an accepted keystroke, but the FormatText notice is raised
            // in both cases.
            if (returnValue)
            {
                this.RaiseNotifiyPropertyChanged("Text");
                mIsDataValueValid = false;
            }

            OnFormatText(formatTextArgs);



            return returnValue;
        }

        public string GetAssignedText()
        {
            // Example: a display of "12_" with LastAssignedPosition 1 gives "12"; an empty display
            // gives "".
            string rawValue = mTextProvider.ToDisplayString();
            if (rawValue.Length > 0)
            {
                return rawValue.Substring(0, mTextProvider.LastAssignedPosition + 1);
            }

            return String.Empty;
        }
        #endregion

        #region "Private routines"

        /// <summary>
        /// Verifica che vi sia un solo campo per ogni chiave di ricerca definita
        /// in caso contrario imposta il messaggio di errore visualizzabile per l'utente e ritorna false
        /// 
        /// Se la configurazione è corretta imposta LabelKeyInfo, EditKeyInfo, UniqueKeyInfo
        /// </summary>
        /// <param name="name">nome della configurazione da utilizzare per l'impostazione del messaggio
        /// di errore</param>
        /// <param name="config">Config da Validare</param>
        private bool VerifyConfig(string name, CodeConfig config)
        {
            // Search keys are grouped by list name and field, joined as "list|field", and any
            // group with more than one key is a duplicate. For example, two keys on list L and
            // field CODE make the group "L|CODE".
            var groups = from a in config.SearchKeys
                         group a by a.ListName + "|" + a.SearchField into keyGroup
                         where keyGroup.Count() > 1
                         select keyGroup;

            StringBuilder text = new StringBuilder();
            foreach (var group in groups)
            {
                text.Append(new TextItem("Configurazione non valida per ViewName '{0}', la chiave di ricerca '{1}' è stata definita più volte ", -1, new string[] { name, group.Key }).Text);
            }

            // All duplicates are reported together in one message, and the remaining checks are
            // skipped.
            if (!String.IsNullOrEmpty(text.ToString()))
            {
                ErrorMessage = text.ToString();
                return false;
            }

            // After the duplicate check, the configuration needs exactly one unique key, exactly
            // one edit key and exactly one label key. The first rule that fails sets ErrorMessage
            // and returns false.
            if (config.UniqueKey == null)
            {
                ErrorMessage = $"Configurazione browser '{config.ViewName}': una delle chiavi di ricerca deve essere definita come univoca. Assicurarsi che tale chiave sia univoca per poter effettuare correttamente le decodifiche";
                return false;
            }

            int count = config.SearchKeys.Count(a => a.IsUniqueKey);
            if (count > 1)
            {
                ErrorMessage = $"Configurazione browser '{config.ViewName}': troppe chiavi di ricerca definite come univoche. Solo una chiave di ricerca deve essere univoca.";
                return false;
            }

            count = config.SearchKeys.Count(a => a.IsEditKey);
            if (count == 0)
            {
                ErrorMessage = $"Configurazione  browser '{config.ViewName}': definire una chiave come EditField";
                return false;
            }

            if (count > 1)
            {
                ErrorMessage = $"Configurazione  browser '{config.ViewName}': definire al massimo una chiave come EditField";
                return false;
            }

            count = config.SearchKeys.Count(a => a.IsLabelKey);
            if (count == 0)
            {
                ErrorMessage = $"Configurazione  browser '{config.ViewName}': definire una chiave come LabelField";
                return false;
            }

            if (count > 1)
            {
                ErrorMessage = $"Configurazione  browser '{config.ViewName}': definire al massimo una chiave come LabelField";
                return false;
            }

            return true;
        }

        private void BeforeBrowserStart(Object value, ref short iSearchKey)
        {
            try
            {
                // A user-requested key always wins. Otherwise the BrowserStart handler receives
                // the value and the current key, and only a positive key it returns replaces the
                // current one.
                if (UserRequestedKey > 0)
                    {
                        iSearchKey = UserRequestedKey;
                    }
                    else if (BrowserStart != null)
                    {
                        var pb = new BrowserStart(value);
                        pb.Key = iSearchKey;
                        BrowserStart(pb);
                        if (pb.Key > 0)
                        {
                            iSearchKey = pb.Key;
                        }
                    }
            }
               
           catch (Exception ex)
            {
                // Handler failures are logged and rethrown to the work item that called this.
                this.iDebug.Add(ex);
                throw;

            }
        }

        private void BeforeBrowserFilter(DataParameters filters, short currentKey)
        {
            if (BrowserFilter != null)
            {
                try
                {

                    // The handler can add parameters or a forced WHERE pattern to the shared
                    // filters, and Validate runs after it.
                    var pb = new BrowserFilter(filters, currentKey);
                    BrowserFilter(pb);
                    pb.Validate();
                }
                catch (Exception ex)
                {
                    // The view name and forced pattern are attached to the exception before it is
                    // logged and rethrown, so a faulty filter can be traced to its view.
                    ex.AddInfo("ViewName", ViewName ?? "");
                    ex.AddInfo("Filters.ForceWherePattern", filters?.ForceWherePattern ?? "");
                    this.iDebug.Add(ex);

                    throw;

                }

            }
        }

        /// <summary>
        /// Esegue l'impostazione del valore passato per parametro a tutti i campi solo se il parametro non è
        /// null in questo caso vengono inseriti dei valori di default per il tipo di dato del campo
        /// </summary>
        /// <param name="row">Datarow dal quale prelevare i valori da associare ai singoli controlli (campi)</param>
        private void DecodeFields(DataRow row, bool raiseEvents = true)
        {
            // A null row resets the edit, label and key values to their type defaults through the
            // setters and clears the link value.
            if (row == null)
            {
                if (raiseEvents && this.BrowserCancel != null)
                    this.BrowserCancel(new BrowserCancel());

                EditValue = DBHelper.GetDefaultValue(mEditFieldType);
                LabelValue = String.Empty;
                DataValue = DBHelper.GetDefaultValue(mDataFieldType);
                this.DecodeInvalid = false;
                if (this.LinkFieldValue != null)
                {
                    this.LinkFieldValue = null;
                }

                if (this.BrowserResult != null)
                {
                    this.BrowserResult(new BrowserResult(row));
                }
            }
            else
            {
                //Controlla tipi di dato ricevuti dalla Datarow
                CheckDataTypes(row);

                LabelValue = row[mConfig.LabelKey.SearchField].ToString();
                EditValue = row[mConfig.EditKey.SearchField];

                // The key is assigned to the field rather than through DataValue, so no new decode
                // starts, and the notification is raised only when the key actually changes.
                if (mDataValue == null)
                {
                    mDataValue = row[mConfig.UniqueKey.SearchField];
                    RaiseNotifiyPropertyChanged("DataValue");
                }
                else if (!IsDataValueEqual(row[mConfig.UniqueKey.SearchField]))
                {
                    mDataValue = row[mConfig.UniqueKey.SearchField];
                    RaiseNotifiyPropertyChanged("DataValue");
                }

                mIsDataValueValid = true;

                // The link value is taken only when the configured linked-card column exists in
                // the row.
                if (!String.IsNullOrEmpty(mConfig.LinkedCardField) && row.Table.Columns.Contains(mConfig.LinkedCardField))
                {
                    LinkFieldValue = row[mConfig.LinkedCardField];
                }

                SetKeyValues(row);

                if (raiseEvents && this.BrowserResult != null)
                {
                    this.BrowserResult(new BrowserResult(row));
                }

            }

            // In both cases the text follows the edit value, and any pending browser request is
            // marked as finished.
            Text = Convert.ToString(EditValue);
            IsShowBrowserRequired = false;
        }

        private void CalculateTextValue()
        {
            // For Int16 and Int32 edit fields a zero shows as empty text. For example, an
            // EditValue of 0 gives "" and 42 gives "42"; other types are always converted to text.
            string name = mEditFieldType.Name;
            if (name == "Int16" || name == "Int32")
            {
                if (Convert.ToInt32(EditValue) == 0)
                {
                    Text = String.Empty;
                }
                else
                {
                    Text = Convert.ToString(EditValue);
                }
            }
            else
            {
                Text = Convert.ToString(EditValue);
            }
        }

        private void SetKeyValues(DataRow row)
        {
            // Every existing entry is set to null first, so values from an earlier row cannot
            // survive. Each column of the new row is then offered through SetKeyIfDefined.
            mKeyValues.ToList().ForEach(a => mKeyValues[a.Key] = null);

            row.Table.Columns.OfType<DataColumn>().Select(a => new {Key = a.ColumnName, Value = row[a.ColumnName]})
                .ToList().ForEach(a => mKeyValues.SetKeyIfDefined(a.Key, a.Value));
        }

        /// <summary>
        /// Effettua la verifica che i campi passati siano congruenti con la configurazione impostata in precedenza
        /// </summary>
        /// <param name="dr">DataRow gli unici campi verificati sono quelli utilizzati al controllo</param>
        private void CheckDataTypes(System.Data.DataRow dr)
        {
            // The label and edit columns must exist, the label column must hold strings, and the
            // edit column's database type must match the configured edit type. The unique key
            // column is not checked here.
            if (!dr.Table.Columns.Contains(mConfig.LabelKey.SearchField))
            {
                throw new Exception(new TextItem("Il campo descrittivo non è presente nel dato utilizzato per decodificare. Controllare la configurazione della vista {0}", -1, new[] { this.ViewName }).Text);
            }
            if (!dr.Table.Columns.Contains(mConfig.EditKey.SearchField))
            {
                throw new Exception(new TextItem("Il campo di editing non è presente nel dato utilizzato per decodificare. Controllare la configurazione della vista {0}", -1, new[] { this.ViewName }).Text);
            }
            if (dr.Table.Columns[mConfig.LabelKey.SearchField].DataType != typeof(string))
            {
                throw new Exception(new TextItem("Il campo descrittivo deve essere di tipo stringa. Controllare la configurazione della vista {0}", -1, new[] { this.ViewName }).Text);
            }
            if (DBHelper.GetDbColumnType(dr.Table.Columns[mConfig.EditKey.SearchField].DataType) != DBHelper.GetDbColumnType(mEditFieldType))
            {
                throw new Exception(new TextItem("Il tipo di dato del campo di editing non corrisponde alla definizione definita in configurazione, controllare la vista {0}", -1, new[] { this.ViewName }).Text);
            }
        }

        private SearchKeyInfo GetSearchKey(object value, short key)
        {
            SearchKeyInfo searchKey = null;
            // A user-requested key is used when it exists, unless it is a decimal key and the
            // value is a string that does not parse as an integer. In that case the request is
            // cleared and the caller's key is used.
            if (UserRequestedKey > 0)
            {
                searchKey = mConfig.SearchKeys.FirstOrDefault(a => a.KeyNumber == UserRequestedKey);
                if (searchKey != null)
                {
                    if (searchKey.DataType == Pellarex.EstroAF.DataType.Decimal && value is string)
                    {
                        int tempResult = Int32.MinValue;
                        if (Int32.TryParse((string)value, out tempResult))
                        {
                            return searchKey;
                        }
                        else
                        {
                            UserRequestedKey = 0;
                        }
                    }
                    else
                    {
                        return searchKey;
                    }
                }
                else
                {
                    // A user-requested key missing from the configuration is cleared, and the edit
                    // key is used in its place.
                    UserRequestedKey = 0;
                    key = mConfig.EditKey.KeyNumber;
                }
            }

            searchKey = mConfig.SearchKeys.FirstOrDefault(a => a.KeyNumber == key);

            //Se i dati sono numerici e accetto dati di tipo stringa
            if (DBHelper.GetDbColumnType(searchKey.TypeName) == Pellarex.EstroAF.DataType.Decimal)
            {
                if (String.IsNullOrEmpty(Convert.ToString(value)))
                {
                    return searchKey;
                }

                int auxRes;
                if (!Int32.TryParse(Convert.ToString(value), out auxRes))
                {
                    searchKey = mConfig.SearchKeys.FirstOrDefault(a => Type.GetType(a.TypeName) == typeof(string));
                }
            }

            return searchKey;
        }

        #endregion

        public void ShowWindowBusyIndicator()
        {
            // Delegates to the command.
            this.Command.ShowWindowBusyIndicator();
        }

        public void HideWindowBusyIndicator()
        {
            // Delegates to the command.
            this.Command.HideWindowBusyIndicator();
        }

        public void QuickInsertValueAsync(Action<QuickInsertResult> callback)
        {
            var qualifiedAssemlbyName = mConfig.QuickInsertQualifiedAssemblyName;

            this.Command.QuickInsertValueAsync(this.ViewName, qualifiedAssemlbyName, result =>
            {
                // A result counts only when its key is non-null, non-empty and not "0". The fields
                // are then written directly, so no decode, mask update or validity change happens,
                // and the label is copied only while decoding is enabled.
                if (result != null && result.PkValue != null && result.PkValue.ToString() != "0" && !String.IsNullOrEmpty(result.PkValue.ToString()))
                {
                    this.mDataValue = result.PkValue;
                    this.mEditValue = result.EditValue;
                    if (!this.DisableDecodeLabel)
                    {
                        this.mLabelValue = result.LabelValue;
                    }

                    // When the linked-card field is the unique key column, compared ignoring case,
                    // the new key also becomes the link value.
                    if (!String.IsNullOrEmpty(mConfig.LinkedCardField) && mConfig.UniqueKey.SearchField.ToLower() == mConfig.LinkedCardField.ToLower())
                    {
                        this.LinkFieldValue = result.PkValue;
                    }

                    // Notifications are raised only after all fields have been written, so
                    // listeners see a consistent set.
                    RaiseNotifiyPropertyChanged("DataValue");
                    RaiseNotifiyPropertyChanged("EditValue");
                    if (!this.DisableDecodeLabel)
                    {
                        RaiseNotifiyPropertyChanged("LabelValue");
                    }
                }
                // The callback runs for every result, including a null or rejected one.
                if (callback != null)
                    callback(result);

            });
        }
    }
}
