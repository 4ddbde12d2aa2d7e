/*
 * Defines the serializable entities behind an email template: a header with the template's name,
 * subject, text, sender and recipient addresses and flags, plus three child collections of address
 * rows, attachment rows that carry file bytes, and attachment rows that point at a document by id.
 * Most properties keep the same setter pattern: compare with the stored value, raise the changing
 * notification, assign, then raise the changed notification. The exceptions are the IDDoc setter,
 * which has no comparison, and the auto-properties, which raise nothing. Validation lives only in
 * the header's OnIsValid. It runs header checks first, then row rules over RigheInvioMail, and
 * every failure is appended to the caller's MessageList.
 */
using System;
using System.Linq;
using System.Runtime.Serialization;
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;

namespace Pellarex.Anagrafiche
{
    /// <summary>
    /// Header entity of the template. The DataContract namespace is part of the serialized
    /// contract, so both ends of an exchange must use the same string or members will not bind on
    /// deserialization.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class ModelliInvioMailEntity : AbstractCardEntity
    {
        /// <summary>
        /// The template key. Child rows declare their own IdTemplate, and nothing in this class
        /// copies this value into them.
        /// </summary>
        private int mIdTemplate;

        [DataMember]
        [Column(Name = "IdTemplate")]
        public int IdTemplate
        {
            get
            {
                return mIdTemplate;
            }
            set
            {
                // This guard means assigning the value already held raises neither notification.
                // Changing fires before the field is written, so its listeners still read the old
                // value, and changed fires after.
                if (mIdTemplate != value)
                {
                    RaiseNotifyPropertyChanging("IdTemplate");
                    mIdTemplate = value;
                    RaiseNotifyPropertyChanged("IdTemplate");

                }
            }
        }
         private string mItemName;

        /// <summary>
        /// Required on the attribute. OnIsValid adds its own rule on top of this: an Added entity
        /// named exactly "Root" is rejected.
        /// </summary>
        [DataMember]
        [Required]
        [Column(Name = "ItemName")]
        public string ItemName
        {
            get
            {
                return mItemName;
            }
            set
            {
                if (mItemName != value)
                {
                    RaiseNotifyPropertyChanging("ItemName");
                    mItemName = value;
                    RaiseNotifyPropertyChanged("ItemName");

                }
            }
        }
         private string mTemplateName;

        /// <summary>
        /// Required like ItemName. OnIsValid applies no further check to it.
        /// </summary>
        [DataMember]
        [Required]
        [Column(Name = "TemplateName")]
        public string TemplateName
        {
            get
            {
                return mTemplateName;
            }
            set
            {
                if (mTemplateName != value)
                {
                    RaiseNotifyPropertyChanging("TemplateName");
                    mTemplateName = value;
                    RaiseNotifyPropertyChanged("TemplateName");

                }
            }
        }
         private string mOggetto;

        [DataMember]
        [Column(Name = "Oggetto")]
        public string Oggetto
        {
            get
            {
                return mOggetto;
            }
            set
            {
                if (mOggetto != value)
                {
                    RaiseNotifyPropertyChanging("Oggetto");
                    mOggetto = value;
                    RaiseNotifyPropertyChanged("Oggetto");

                }
            }
        }
         private string mTesto;

        [DataMember]
        [Column(Name = "Testo")]
        public string Testo
        {
            get
            {
                return mTesto;
            }
            set
            {
                if (mTesto != value)
                {
                    RaiseNotifyPropertyChanging("Testo");
                    mTesto = value;
                    RaiseNotifyPropertyChanged("Testo");

                }
            }
        }
         /// <summary>
         /// Checked by UtilityGestionale.CheckEmail in OnIsValid, as are IndirizzoCc, IndirizzoBcc
         /// and IndirizzoReplyTo.
         /// </summary>
         private string mIndirizzoTo;

        [DataMember]
        [Column(Name = "IndirizzoTo")]
        public string IndirizzoTo
        {
            get
            {
                return mIndirizzoTo;
            }
            set
            {
                if (mIndirizzoTo != value)
                {
                    RaiseNotifyPropertyChanging("IndirizzoTo");
                    mIndirizzoTo = value;
                    RaiseNotifyPropertyChanged("IndirizzoTo");

                }
            }
        }
         private string mIndirizzoCc;

        [DataMember]
        [Column(Name = "IndirizzoCc")]
        public string IndirizzoCc
        {
            get
            {
                return mIndirizzoCc;
            }
            set
            {
                if (mIndirizzoCc != value)
                {
                    RaiseNotifyPropertyChanging("IndirizzoCc");
                    mIndirizzoCc = value;
                    RaiseNotifyPropertyChanged("IndirizzoCc");

                }
            }
        }
         /// <summary>
         /// The backing field is named mIndirizzoBccn, but the property, its column and both
         /// notification strings use "IndirizzoBcc". Bindings therefore see only "IndirizzoBcc".
         /// </summary>
         private string mIndirizzoBccn;

        [DataMember]
        [Column(Name = "IndirizzoBcc")]
        public string IndirizzoBcc
        {
            get
            {
                return mIndirizzoBccn;
            }
            set
            {
                if (mIndirizzoBccn != value)
                {
                    RaiseNotifyPropertyChanging("IndirizzoBcc");
                    mIndirizzoBccn = value;
                    RaiseNotifyPropertyChanged("IndirizzoBcc");

                }
            }
        }
         /// <summary>
         /// IsDefault and Predefinito map to two separate columns. Nothing in this class keeps them
         /// in step.
         /// </summary>
         private bool mIsDefault;

        [DataMember]
        [Column(Name = "IsDefault")]
        public bool IsDefault
        {
            get
            {
                return mIsDefault;
            }
            set
            {
                if (mIsDefault != value)
                {
                    RaiseNotifyPropertyChanging("IsDefault");
                    mIsDefault = value;
                    RaiseNotifyPropertyChanged("IsDefault");

                }
            }
        }
         private string mIndirizzoReplyTo;

        [DataMember]
        [Column(Name = "IndirizzoReplyTo")]
        public string IndirizzoReplyTo
        {
            get
            {
                return mIndirizzoReplyTo;
            }
            set
            {
                if (mIndirizzoReplyTo != value)
                {
                    RaiseNotifyPropertyChanging("IndirizzoReplyTo");
                    mIndirizzoReplyTo = value;
                    RaiseNotifyPropertyChanged("IndirizzoReplyTo");

                }
            }
        }
         private string mDescrizioneMittente;

        [DataMember]
        [Column(Name = "DescrizioneMittente")]
        public string DescrizioneMittente
        {
            get
            {
                return mDescrizioneMittente;
            }
            set
            {
                if (mDescrizioneMittente != value)
                {
                    RaiseNotifyPropertyChanging("DescrizioneMittente");
                    mDescrizioneMittente = value;
                    RaiseNotifyPropertyChanged("DescrizioneMittente");

                }
            }
        }
         private MailType mTipoMail;

        [DataMember]
        [Column(Name = "TipoMail")]
        public MailType TipoMail
        {
            get
            {
                return mTipoMail;
            }
            set
            {
                if (mTipoMail != value)
                {
                    RaiseNotifyPropertyChanging("TipoMail");
                    mTipoMail = value;
                    RaiseNotifyPropertyChanged("TipoMail");

                }
            }
        }
        /// <summary>
        /// Stored flag with its own column. No code in this file reads it.
        /// </summary>
        private bool mUsaMailAnagrafica;

        [DataMember]
        [Column(Name = "UsaMailAnagrafica")]
        public bool UsaMailAnagrafica
        {
            get
            {
                return mUsaMailAnagrafica;
            }
            set
            {
                if (mUsaMailAnagrafica != value)
                {
                    RaiseNotifyPropertyChanging("UsaMailAnagrafica");
                    mUsaMailAnagrafica = value;
                    RaiseNotifyPropertyChanged("UsaMailAnagrafica");

                }
            }
        }
        private bool mPredefinito;

        [DataMember]
        [Column(Name = "Predefinito")]
        public bool Predefinito
        {
            get
            {
                return mPredefinito;
            }
            set
            {
                if (mPredefinito != value)
                {
                    RaiseNotifyPropertyChanging("Predefinito");
                    mPredefinito = value;
                    RaiseNotifyPropertyChanged("Predefinito");

                }
            }
        }
        private string mUtenteLogin;

        [DataMember]
        [Column(Name = "UtenteLogin")]
        public string UtenteLogin
        {
            get
            {
                return mUtenteLogin;
            }
            set
            {
                if (mUtenteLogin != value)
                {
                    RaiseNotifyPropertyChanging("UtenteLogin");
                    mUtenteLogin = value;
                    RaiseNotifyPropertyChanged("UtenteLogin");
                }
            }
        }
        #region Viste
		
		/// <summary>
		/// Auto-property with no Column attribute and marked NoTemplate. Unlike its neighbours,
		/// setting it raises no change notification.
		/// </summary>
		[DataMember]
        [NoTemplate]
        public bool ServizioMailAttivo { get; set; }

        /// <summary>
        /// Allegato1 to Allegato4 carry NoTemplate and no Column attribute, yet still keep the
        /// notifying setter pattern and are serialized as DataMembers.
        /// </summary>
        private string mAllegato1;

        [DataMember]
        [NoTemplate]
        public string Allegato1
        {
            get
            {
                return mAllegato1;
            }
            set
            {
                if (mAllegato1 != value)
                {
                    RaiseNotifyPropertyChanging("Allegato1");
                    mAllegato1 = value;
                    RaiseNotifyPropertyChanged("Allegato1");

                }
            }
        }
        private string mAllegato2;

        [DataMember]
        [NoTemplate]
        public string Allegato2
        {
            get
            {
                return mAllegato2;
            }
            set
            {
                if (mAllegato2 != value)
                {
                    RaiseNotifyPropertyChanging("Allegato2");
                    mAllegato2 = value;
                    RaiseNotifyPropertyChanged("Allegato2");

                }
            }
        }
        private string mAllegato3;

        [DataMember]
        [NoTemplate]
        public string Allegato3
        {
            get
            {
                return mAllegato3;
            }
            set
            {
                if (mAllegato3 != value)
                {
                    RaiseNotifyPropertyChanging("Allegato3");
                    mAllegato3 = value;
                    RaiseNotifyPropertyChanged("Allegato3");

                }
            }
        }
        private string mAllegato4;

        [DataMember]
        [NoTemplate]
        public string Allegato4
        {
            get
            {
                return mAllegato4;
            }
            set
            {
                if (mAllegato4 != value)
                {
                    RaiseNotifyPropertyChanging("Allegato4");
                    mAllegato4 = value;
                    RaiseNotifyPropertyChanged("Allegato4");

                }
            }
        }

        /// <summary>
        /// The != here uses whatever equality BinaryResultEntity defines, which is reference
        /// equality unless the type overloads the operator. Changing the inside of the same
        /// instance raises no notification.
        /// </summary>
        private BinaryResultEntity mBinaryAllegato1;

        [DataMember]
        [NoTemplate]
        public BinaryResultEntity BinaryAllegato1
        {
            get
            {
                return mBinaryAllegato1;
            }
            set
            {
                if (mBinaryAllegato1 != value)
                {
                    RaiseNotifyPropertyChanging("BinaryAllegato1");
                    mBinaryAllegato1 = value;
                    RaiseNotifyPropertyChanged("BinaryAllegato1");

                }
            }
        }

        private BinaryResultEntity mBinaryAllegato2;

        [DataMember]
        [NoTemplate]
        public BinaryResultEntity BinaryAllegato2
        {
            get
            {
                return mBinaryAllegato2;
            }
            set
            {
                if (mBinaryAllegato2 != value)
                {
                    RaiseNotifyPropertyChanging("BinaryAllegato2");
                    mBinaryAllegato2 = value;
                    RaiseNotifyPropertyChanged("BinaryAllegato2");

                }
            }
        }

        private BinaryResultEntity mBinaryAllegato3;

        [DataMember]
        [NoTemplate]
        public BinaryResultEntity BinaryAllegato3
        {
            get
            {
                return mBinaryAllegato3;
            }
            set
            {
                if (mBinaryAllegato3 != value)
                {
                    RaiseNotifyPropertyChanging("BinaryAllegato3");
                    mBinaryAllegato3 = value;
                    RaiseNotifyPropertyChanged("BinaryAllegato3");

                }
            }
        }

        private BinaryResultEntity mBinaryAllegato4;

        [DataMember]
        [NoTemplate]
        public BinaryResultEntity BinaryAllegato4
        {
            get
            {
                return mBinaryAllegato4;
            }
            set
            {
                if (mBinaryAllegato4 != value)
                {
                    RaiseNotifyPropertyChanging("BinaryAllegato4");
                    mBinaryAllegato4 = value;
                    RaiseNotifyPropertyChanged("BinaryAllegato4");

                }
            }
        }

        #endregion

        /// <summary>
        /// The three child collections have plain setters. A caller can replace a collection and no
        /// notification is raised. OnIsValid enumerates RigheInvioMail without a null check.
        /// </summary>
        [DataMember]
        public ObservableSlave1N<RigaInvioMail> RigheInvioMail { get; set; }

        [DataMember]
        public ObservableSlave1N<InvioMailTemplateAllegato> RigheAllegati { get; set; }

        [DataMember]
        public ObservableSlave1N<InvioMailTemplateAllegatoDMS> RigheAllegatiDMS { get; set; }

        /// <summary>
        /// RigheInvioMail, RigheAllegati and RigheAllegatiDMS start empty.
        /// DataContractSerializer does not run constructors, so after deserialization any
        /// collection is whatever the stream carried.
        /// </summary>
        public ModelliInvioMailEntity()
        {
            RigheInvioMail = new ObservableSlave1N<RigaInvioMail>();
            RigheAllegati = new ObservableSlave1N<InvioMailTemplateAllegato>();
            RigheAllegatiDMS = new ObservableSlave1N<InvioMailTemplateAllegatoDMS>();
        }

        /// <summary>
        /// Reports every problem instead of stopping at the first. Each check is independent, so a
        /// single call can add several messages, one per failing address field plus one per failing
        /// row rule.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
            // Applies only while the entity is in the Added state, so an existing "Root" item can
            // still be edited and saved. The comparison is exact and case-sensitive: "root"
            // passes.
            if (EntityState == CardEntityState.Added && ItemName == "Root")
            {
                messageList.Add(new MessageItem("Impossibile creare nuovi modelli generici", -1, "ItemName", MessageType.Error));
            }

            // How null or empty addresses are treated is left to CheckEmail.
            if (!UtilityGestionale.CheckEmail(IndirizzoReplyTo))
            {
                messageList.Add(new MessageItem("Indirizzo di risposta non corretto", -1, "IndirizzoReplyTo", MessageType.Error));
            }

            if (!UtilityGestionale.CheckEmail(IndirizzoTo))
            {
                messageList.Add(new MessageItem("Indirizzo di invio non corretto", -1, "IndirizzoTo", MessageType.Error));
            }

            // Cc and Bcc reuse the same message text as To. Only the field name passed to
            // MessageItem tells the three apart.
            if (!UtilityGestionale.CheckEmail(IndirizzoCc))
            {
                messageList.Add(new MessageItem("Indirizzo di invio non corretto", -1, "IndirizzoCc", MessageType.Error));
            }

            if (!UtilityGestionale.CheckEmail(IndirizzoBcc))
            {
                messageList.Add(new MessageItem("Indirizzo di invio non corretto", -1, "IndirizzoBcc", MessageType.Error));
            }

            // Zero main recipients is accepted; only a second row marked Principale is reported.
            // RigheInvioMail is created by the constructor, and this line enumerates it directly.
            if (RigheInvioMail.Where(a => a.TipoIndirizzo == TipoIndirizzoMail.IndirizzoPrincipale).Count() > 1)
            {
                // One message is added however many duplicates there are. For example, three
                // Principale rows still yield a single error. It is keyed to "TipoIndirizzo", a
                // row property, not a header one.
                messageList.Add(new MessageItem("Indirizzo Principale specificato più volte", -1, "TipoIndirizzo", MessageType.Error));
            }

            // Each RowValidation pairs a Predicate that matches a faulty row with a factory that
            // builds its message from the row and its position. The position is passed to
            // MessageItem alongside the "{0}" text.
            RowValidations rowValidations = new RowValidations();
            rowValidations.Add(new RowValidation<RigaInvioMail>()
            {
                Predicate = a => a.TipoIndirizzo == TipoIndirizzoMail.Nessuno,
                Message = (row, pos) => { return new MessageItem("Riga: {0} - Impostare il Tipo Indirizzo", -1, MessageType.Error, pos); }
            });

            // Applies only to rows of type Indirizzi, and whitespace-only text counts as missing.
            // A row of type Nessuno matches only the first rule, so no row can match both. For
            // example, a row with Indirizzi and TipoRiferimento "  " produces one error.
            rowValidations.Add(new RowValidation<RigaInvioMail>()
            {
                Predicate = a => a.TipoIndirizzo == TipoIndirizzoMail.Indirizzi && String.IsNullOrWhiteSpace(a.TipoRiferimento),
                Message = (row, pos) => { return new MessageItem("Riga: {0} - Impostare il Tipo Riferimento", -1, MessageType.Error, pos); }
            });

            // Hands both rules and the shared messageList to the collection, which evaluates them
            // against its rows. This runs last, so row messages follow the header messages in the
            // list.
            RigheInvioMail.CheckValidationRules(rowValidations, messageList);
        }
    }

    /// <summary>
    /// One recipient row of a template. TipoIndirizzo decides which row rules in the header's
    /// OnIsValid apply to it.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public sealed class RigaInvioMail : AbstractUpdatableEntity
    {
        private int mIdTemplate;
        private int mIdRiga;
        private TipoIndirizzoMail mTipoIndirizzo;
        private TipoInvioMail mTipoInvioMail;
        private string mTipoRiferimento;
        private string mDescrizioneRiferimento;

        [DataMember]
        [Column(Name = "IdTemplate")]
        public int IdTemplate
        {
            get
            {
                return mIdTemplate;
            }
            set
            {
                if (mIdTemplate != value)
                {
                    RaiseNotifyPropertyChanging("IdTemplate");
                    mIdTemplate = value;
                    RaiseNotifyPropertyChanged("IdTemplate");

                }
            }
        }
        [DataMember]
        [Column(Name = "IdRiga")]
        public int IdRiga
        {
            get
            {
                return mIdRiga;
            }
            set
            {
                if (mIdRiga != value)
                {
                    RaiseNotifyPropertyChanging("IdRiga");
                    mIdRiga = value;
                    RaiseNotifyPropertyChanged("IdRiga");

                }
            }
        }
        [DataMember]
        [Column(Name = "TipoIndirizzo")]
        public TipoIndirizzoMail TipoIndirizzo
        {
            get
            {
                return mTipoIndirizzo;
            }
            set
            {
                if (mTipoIndirizzo != value)
                {
                    RaiseNotifyPropertyChanging("TipoIndirizzo");
                    mTipoIndirizzo = value;
                    RaiseNotifyPropertyChanged("TipoIndirizzo");

                }
            }
        }
        [DataMember]
        [Column(Name = "TipoInvioMail")]
        public TipoInvioMail TipoInvioMail
        {
            get
            {
                return mTipoInvioMail;
            }
            set
            {
                if (mTipoInvioMail != value)
                {
                    RaiseNotifyPropertyChanging("TipoInvioMail");
                    mTipoInvioMail = value;
                    RaiseNotifyPropertyChanged("TipoInvioMail");

                }
            }
        }
        [DataMember]
        [Column(Name = "TipoRiferimento")]
        public string TipoRiferimento
        {
            get
            {
                return mTipoRiferimento;
            }
            set
            {
                if (mTipoRiferimento != value)
                {
                    RaiseNotifyPropertyChanging("TipoRiferimento");
                    mTipoRiferimento = value;
                    RaiseNotifyPropertyChanged("TipoRiferimento");

                }
            }
        }
        /// <summary>
        /// Maps to the column "Descrizione" while the property is named DescrizioneRiferimento.
        /// Renaming the property does not change the column, and the column name does not follow
        /// the property.
        /// </summary>
        [DataMember]
        [Column(Name = "Descrizione")]
        public string DescrizioneRiferimento
        {
            get
            {
                return mDescrizioneRiferimento;
            }
            set
            {
                if (mDescrizioneRiferimento != value)
                {
                    RaiseNotifyPropertyChanging("DescrizioneRiferimento");
                    mDescrizioneRiferimento = value;
                    RaiseNotifyPropertyChanged("DescrizioneRiferimento");
                }
            }
        }

    }

    /// <summary>
    /// Attachment row that carries its file bytes inline, together with a name and a size.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class InvioMailTemplateAllegato : AbstractUpdatableEntity
    {
        private int mIdTemplate;
        private int mIdRiga;

        [DataMember]
        [Column(Name = "IdTemplate")]
        public int IdTemplate
        {
            get
            {
                return mIdTemplate;
            }
            set
            {
                if (mIdTemplate != value)
                {
                    RaiseNotifyPropertyChanging("IdTemplate");
                    mIdTemplate = value;
                    RaiseNotifyPropertyChanged("IdTemplate");

                }
            }
        }
        [DataMember]
        [Column(Name = "IdRiga")]
        public int IdRiga
        {
            get
            {
                return mIdRiga;
            }
            set
            {
                if (mIdRiga != value)
                {
                    RaiseNotifyPropertyChanging("IdRiga");
                    mIdRiga = value;
                    RaiseNotifyPropertyChanged("IdRiga");

                }
            }
        }
		private string mFileName;

        /// <summary>
        /// Maps to the column "Name", not "FileName". NoTemplate is set on the property.
        /// </summary>
        [DataMember]
        [Column(Name = "Name")]
		[NoTemplate]
        public string FileName
        {
            get
            {
                return mFileName;
            }
            set
            {
                if (mFileName != value)
                {
                    RaiseNotifyPropertyChanging("FileName");
                    mFileName = value;
                    RaiseNotifyPropertyChanged("FileName");

                }
            }
        }

		private byte[] mFileContent;

        /// <summary>
        /// Arrays compare by reference here. Replacing bytes inside the same array raises no
        /// notification; only assigning a different array does.
        /// </summary>
        [DataMember]
        [Column(Name = "FileContent")]
		[NoTemplate]
        public byte[] FileContent
        {
            get
            {
                return mFileContent;
            }
            set
            {
                if (mFileContent != value)
                {
                    RaiseNotifyPropertyChanging("FileContent");
                    mFileContent = value;
                    RaiseNotifyPropertyChanged("FileContent");

                }
            }
        }
		/// <summary>
		/// A decimal with its own column. This class sets no unit, and nothing keeps it in step
		/// with FileContent's length.
		/// </summary>
		private decimal mSize;

        [DataMember]
        [Column(Name = "Size")]
        public decimal Size
        {
            get
            {
                return mSize;
            }
            set
            {
                if (mSize != value)
                {
                    RaiseNotifyPropertyChanging("Size");
                    mSize = value;
                    RaiseNotifyPropertyChanged("Size");

                }
            }
        }
    }
    /// <summary>
    /// Attachment row that refers to a document by IDDoc instead of holding bytes. It also carries
    /// Name, Size and a selection flag.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class InvioMailTemplateAllegatoDMS : AbstractUpdatableEntity
    {
        private int mIdTemplate;
        private int mIdRiga;
        private int mIDDoc;

        /// <summary>
        /// Computed text for display. It is excluded from serialization and never raises a change
        /// notification, so anything bound to it is not told when Name or Size change.
        /// </summary>
        [IgnoreDataMember]
        public string DisplayName
        {
            get
            {
                string size;

                // Only a positive Size is formatted. Zero and negative values both become "0 KB".
                // Size is printed as stored with " KB" appended, with no unit conversion done
                // here.
                if (Size > 0)
                {
                    // Formats Size with the "Numerico" entry of the current user's format list, so
                    // UserContext.Current must be set when this runs. For example, Name "a.pdf"
                    // with Size 12 gives "a.pdf (" plus 12 in that format plus " KB)".
                    size = Size.ToString(UserContext.Current.FormatInfoList["Numerico"]) + " KB";
                }
                else
                {
                    size = "0 KB";
                }

                // If Name is null, the concatenation treats it as empty and the result begins with
                // " (".
                return Name + " (" + size + ")";
            }
        }

        [DataMember]
        [Column(Name = "IdTemplate")]
        public int IdTemplate
        {
            get
            {
                return mIdTemplate;
            }
            set
            {
                if (mIdTemplate != value)
                {
                    RaiseNotifyPropertyChanging("IdTemplate");
                    mIdTemplate = value;
                    RaiseNotifyPropertyChanged("IdTemplate");

                }
            }
        }
        [DataMember]
        [Column(Name = "IdRiga")]
        public int IdRiga
        {
            get
            {
                return mIdRiga;
            }
            set
            {
                if (mIdRiga != value)
                {
                    RaiseNotifyPropertyChanging("IdRiga");
                    mIdRiga = value;
                    RaiseNotifyPropertyChanged("IdRiga");

                }
            }
        }
        [DataMember]
        [Column(Name = "IdDoc")]
        public int IDDoc
        {
            get
            {
                return mIDDoc;
            }
            // Unlike the other setters in this file, there is no equality guard. Every assignment
            // raises both notifications, even when the value does not change.
            set
            {
                RaiseNotifyPropertyChanging("IDDoc");
                mIDDoc = value;
                RaiseNotifyPropertyChanged("IDDoc");
            }
        }
        /// <summary>
        /// Name and Size are auto-properties that raise no notifications. They map to the columns
        /// "Nome" and "Dimensione".
        /// </summary>
        [DataMember]
        [Column(Name = "Nome")]
        public string Name { get; set; }

        [DataMember]
        [Column(Name = "Dimensione")]
        public decimal Size { get; set; }

        /// <summary>
        /// Serialized but given no Column attribute, unlike the other stored members of this class.
        /// </summary>
        [DataMember]
        public bool IsSelected { get; set; }
    }
}
