/*
 * Base for editable card entities that track their database state, validate their primary key and
 * required fields, and stamp audit fields. A caller first runs Init to record which field holds
 * the primary key, because both validation paths look the key up in Fields by that name. The
 * explicit IValidationEntity.CheckIsValid is stricter than the public one: it also rejects keys
 * containing characters from PkNotAllowChars and checks e-mail formats. Both paths then call
 * VerifyRequired and the subclass's OnIsValid. They report success only when the shared
 * MessageList ends up empty.
 */
using System;
using System.Linq;
using System.Runtime.Serialization;
using System.ComponentModel;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Interfaces;

namespace Pellarex.EstroAF
{
    /// <summary>
    /// Indica se la entity è di tipo Navigable controller master o slave.
    /// </summary>
    [DataContract(Namespace = "http://www.framework.example/entity")]
    public abstract class AbstractActiveCardEntity : AbstractUpdatableEntity, IValidationEntity
    {
        /// <summary>
        /// These names serve both as column names on the audit properties below and as keys into
        /// Fields in SetUpdateUserInfo, so renaming one side alone stops the stamping.
        /// </summary>
        private const string FIELDNAME_UTENTE = "Utente";
        private const string FIELDNAME_DATAMODIFICA = "UltimaModifica";
        private const string FIELDNAME_CREATOR = "UtenteInserimento";
        private const string FIELDNAME_CREATIONDATE = "DataInserimento";
        [DataMember]
        private string mPkFieldName;
        [DataMember]
        private CardEntityState mEntityState;

        [DataMember]
        bool mWarningOff;

        /// <summary>
        /// This flag is not a DataMember, so it is not carried across data contract serialization;
        /// it is written only through IValidationEntity.IsValidated.
        /// </summary>
        private bool mIsValidated;

        /// <summary>
        /// Restituisce il nome del campo chiave definito per l'entità corrente.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public string PrimaryFieldName
        {
            get { return mPkFieldName; }
        }

        /// <summary>
        /// Recupera o imposta lo stato corrente dell'entità rispetto al database.
        /// </summary>
        public CardEntityState EntityState
        {
            get { return mEntityState; }
            // Notifications fire only on an actual change, so assigning the same state twice
            // raises nothing.
            set
            {
                if (mEntityState != value)
                {
                    RaiseNotifyPropertyChanging("EntityState");
                    mEntityState = value;
                    RaiseNotifyPropertyChanged("EntityState");
                }
            }
        }

        /// <summary>
        /// Serialized with the entity but, unlike EntityState, changed without raising property
        /// notifications.
        /// </summary>
        public bool WarningOff
        {
            get
            {
                return mWarningOff;
            }
            set
            {
                mWarningOff = value;
            }
        }

        /// <summary>
        /// Inizializza una entità scheda attiva.
        /// </summary>
        /// <param name="entityName">Il nome dell'entità.</param>
        /// <param name="primaryKeyName">Il nome del campo chiave.</param>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void Init(string entityName, string primaryKeyName)
        {
            // Only the key field name is kept; both CheckIsValid paths read it back to find the
            // key value, so it must be set before validation.
            mPkFieldName = primaryKeyName;
        }

        /// <summary>
        /// Verifica se l'entità è soddisfatta rispetto all'insieme di condizioni impostate.
        /// </summary>
        /// <param name="messageList">La lista da popolare in caso di fallimento.</param>
        /// <returns>
        /// True se l'entità è soddisfatta, false altrimenti.
        /// </returns>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool CheckIsValid(MessageList messageList)
        {
            object lVal = Fields[mPkFieldName];
            // Only null or string keys are tested for emptiness; a key of any other type, such as
            // an int, goes straight to the required-field check.
            if (lVal == null || lVal != null && lVal.GetType() == Type.GetType("System.String"))
            {
                if (string.IsNullOrEmpty((string)lVal))
                {
                    messageList.Add(new MessageItem("Chiave primaria non impostata", -1, mPkFieldName));
                    // Returning here skips VerifyRequired and OnIsValid, so the list receives only
                    // the key message.
                    return false;
                }
            }
            VerifyRequired(messageList);
            OnIsValid(messageList);
            // The result reflects the whole list, so a list that already held messages on entry
            // yields false even if this entity added none.
            return messageList.IsEmpty;
        }

        /// <summary>
        /// Propaga i valori contenuti nel risultato passato all'entità corrente.
        /// </summary>
        /// <param name="resultArg">Il risultato di cui propagare i valori.</param>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void PropagateResultArg(ResultEntity resultArg)
        {
            // A null result leaves the entity unchanged; otherwise only keys that match an
            // existing field are copied, and the rest of the bag is ignored.
            if (resultArg == null)
                return;
            DataBag bag = resultArg.Data;
            foreach (string key in bag.Keys)
            {
                if (ExistField(key))
                {
                    Fields[key] = bag[key];
                }
            }
        }

        /// <summary>
        /// Provvede ad impostare nel campo "Utente" l'utenza fornita e
        /// nel campo "UltimaMOdifica" la data fornita.
        /// </summary>
        /// <param name="userName">Il nome dell'utente.</param>
        /// <param name="updateDateTime">La data/ora.</param>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void SetUpdateUserInfo(string userName, DateTime updateDateTime)
        {
            // The user name is written only when the modification-date field exists, since both
            // are set under the same check.
            if (ExistField(FIELDNAME_DATAMODIFICA))
            {
                Fields[FIELDNAME_DATAMODIFICA] = updateDateTime;
                Fields[FIELDNAME_UTENTE] = userName;
            }
            // Creator and creation date are stamped only while the entity is in the Added state,
            // so later updates leave them as first written.
            if (ExistField(FIELDNAME_CREATOR) && EntityState == Pellarex.EstroAF.CardEntityState.Added)
            {
                Fields[FIELDNAME_CREATOR] = userName;
            }
            if (ExistField(FIELDNAME_CREATIONDATE) && EntityState == Pellarex.EstroAF.CardEntityState.Added)
            {
                Fields[FIELDNAME_CREATIONDATE] = DateTime.Now;
            }
        }

        #region IValidationEntity Members

        bool IValidationEntity.CheckIsValid(MessageList messageList)
        {
            object lVal = Fields[mPkFieldName];
            if (lVal == null || lVal != null && lVal.GetType() == Type.GetType("System.String"))
            {
                // The as-cast yields null for a null key, so IsNullOrEmpty below covers both the
                // missing and the blank case.
                string lValString = lVal as string;
                if (string.IsNullOrEmpty(lValString))
                {
                    messageList.Add(new MessageItem("Chiave primaria non impostata", -1, mPkFieldName));
                    return false;
                }

                // Finds the first key character that appears in PkNotAllowChars; a non-zero result
                // means one was found, e.g. "AB 01" fails on its space.
                if (lValString.FirstOrDefault(a => PkNotAllowChars.Contains(a)) != '\0')
                {
                    messageList.Add(new MessageItem("Chiave primaria contiene caratteri non validi !", -1, mPkFieldName));
                    return false;
                }

            }
            VerifyRequired(messageList);

            // This format check runs only on the interface path, not in the public CheckIsValid.
            VerifyEMailFormat(messageList);

            OnIsValid(messageList);
            return messageList.IsEmpty;
        }

        /// <summary>
        /// Backs the same field that the public read-only IsValidated returns, so setting it
        /// through the interface is the only way to change that value.
        /// </summary>
        bool IValidationEntity.IsValidated
        {
            get
            {
                return mIsValidated;
            }
            set
            {
                mIsValidated = value;
            }
        }
        
        #endregion

        /// <summary>
        /// Abstract method execute after CheckIsValid Method.
        /// </summary>
        /// <param name="messageList"></param>
        protected abstract void OnIsValid(MessageList messageList);


        public bool IsValidated
        {
            get
            {
                return mIsValidated;
            }
        }

        /// <summary>
        /// The audit properties raise changing and changed notifications under their column name,
        /// and only when the value actually changes.
        /// </summary>
        [DataMember]
        [Column(Name = FIELDNAME_UTENTE)]
        public string Utente
        {
            get
            {
                return mUtente;
            }
            set
            {
                if (mUtente != value)
                {
                    RaiseNotifyPropertyChanging(FIELDNAME_UTENTE);
                    mUtente = value;
                    RaiseNotifyPropertyChanged(FIELDNAME_UTENTE);
                }
            }
        }
        string mUtente;
        /// <summary>
        /// Characters refused in a string primary key by IValidationEntity.CheckIsValid; the public
        /// CheckIsValid does not consult this array.
        /// </summary>
        static char[] PkNotAllowChars = new char[] { '%', '?', '_', '\'', '"', '*', '&', ' ', '[', ']', '(', ')', '{', '}' };
        [DataMember]
        [Column(Name = FIELDNAME_DATAMODIFICA)]
        public DateTime UltimaModifica
        {
            get
            {
                return mUltimaModifica;
            }
            set
            {
                if (mUltimaModifica != value)
                {
                    RaiseNotifyPropertyChanging(FIELDNAME_DATAMODIFICA);
                    mUltimaModifica = value;
                    RaiseNotifyPropertyChanged(FIELDNAME_DATAMODIFICA);
                }
            }
        }
        DateTime mUltimaModifica;

        [DataMember]
        [Column(Name = "IdMemoNote")]
        public int IdMemoNote
        {
            get
            {
                return mIdMemoNote;
            }
            set
            {
                if (mIdMemoNote != value)
                {
                    RaiseNotifyPropertyChanging("IdMemoNote");
                    mIdMemoNote = value;
                    RaiseNotifyPropertyChanged("IdMemoNote");
                }
            }
        }
        int mIdMemoNote;

        [DataMember]
        [Column(Name = FIELDNAME_CREATOR)]
        public string UtenteInserimento
        {
            get
            {
                return mUtenteInserimento;
            }
            set
            {
                if (mUtenteInserimento != value)
                {
                    RaiseNotifyPropertyChanging(FIELDNAME_CREATOR);
                    mUtenteInserimento = value;
                    RaiseNotifyPropertyChanged(FIELDNAME_CREATOR);
                }
            }
        }
        string mUtenteInserimento;

        [DataMember]
        [Column(Name = FIELDNAME_CREATIONDATE)]
        public DateTime DataInserimento
        {
            get
            {
                return mDataInserimento;
            }
            set
            {
                if (mDataInserimento != value)
                {
                    RaiseNotifyPropertyChanging(FIELDNAME_CREATIONDATE);
                    mDataInserimento = value;
                    RaiseNotifyPropertyChanged(FIELDNAME_CREATIONDATE);
                }
            }
        }
        DateTime mDataInserimento;

        #region Costruttori

        /// <summary>
        /// Costruisce una nuova istanza di questo tipo di oggetto.
        /// </summary>
        protected AbstractActiveCardEntity()
        {
        }


    }
    #endregion
}
