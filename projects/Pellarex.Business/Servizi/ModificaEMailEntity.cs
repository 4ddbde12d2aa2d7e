/*
 * Holds one e-mail record for a modal view or edit: its key, addressing, subject, timestamps,
 * state, error text and HTML body. Each property is serialized and tied by a Column attribute to a
 * storage column. Each setter raises a changing and a changed notification around the assignment,
 * and only when the value differs. OnIsValid adds no messages, so any combination of values passes
 * validation.
 */
using System;
using Pellarex.EstroAF;
using System.Runtime.Serialization;
using Pellarex.Enum;

namespace Pellarex.Servizi
{
    /// <summary>
    /// Entità per Visualizzazione
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class ModificaEMailEntity : AbstractModalEntity
    {
        #region Member Variables
        /// <summary>
        /// Key of the e-mail record, kept in the EMailKey column; it is null until set.
        /// </summary>
        private String mEMailKey;

        /// <summary>
        /// Email da destinatario/i, formato "nome<email>"
        /// </summary>
        private String mTo;

        /// <summary>
        /// Stringa della ReplyTo
        /// </summary>
        private String mReplyTo;

        /// <summary>
        /// Email CC
        /// </summary>
        private String mCc;

        /// <summary>
        /// Email BCC
        /// </summary>
        private String mBcc;

        /// <summary>
        /// Oggetto dell'Email
        /// </summary>
        private String mSubject;

        /// <summary>
        /// Data di inserimento del record
        /// </summary>
        private DateTime mInsertDate;

        /// <summary>
        /// Data dell'invio
        /// </summary>
        private DateTime mSentDate;

        /// <summary>
        /// Stato Email
        /// </summary>
        private EMailState mStatoEMail;

        /// <summary>
        /// Descrizione dell'errore
        /// </summary>
        private String mError;

        /// <summary>
        /// Html
        /// </summary>
        private String mHtml;

        #endregion

        #region Protected Methods

        /// <summary>
        /// Convalida della entità
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// The key is serialized and mapped to the EMailKey column, and this class checks it for
        /// neither null nor duplicates.
        /// </summary>
        [DataMember]
        [Column(Name = "EMailKey")]
        public String EMailKey 
        { 
            get
            {
                return mEMailKey;
            }
            set
            {
                // Equal values skip the block, so setting the same key twice raises no events;
                // string != compares content, not references.
                if (mEMailKey != value)
                {
                   // Changing is raised while the field still holds the old value, so a handler
                   // reading EMailKey at this point sees the value about to be replaced.
                   RaiseNotifyPropertyChanging("EMailKey");
                   mEMailKey = value;
                   // Changed follows the assignment, so a handler reading EMailKey now gets the
                   // new value.
                   RaiseNotifyPropertyChanged("EMailKey");
                }
            }
        }

        /// <summary>
        /// Email da destinatario/i, formato "nome<email>"
        /// </summary>
        [DataMember]
        [Column(Name = "Destinatario")]
        public String To
        {
            // The value is stored in the Destinatario column, not one named To. It is kept as
            // given, and nothing here parses or checks the nome<email> format.
            get
            {
                return mTo;
            }

            set
            {
                if (mTo != value)
                {
                    RaiseNotifyPropertyChanging("To");
                    mTo = value;
                    RaiseNotifyPropertyChanged("To");
                }
            }
        }

        /// <summary>
        /// Stringa della ReplyTo
        /// </summary>
        [DataMember]
        [Column(Name = "ReplyTo")]
        public String ReplyTo
        {
            // The value is kept as a single string in the ReplyTo column, and no address format is
            // checked here.
            get
            {
                return mReplyTo;
            }

            set
            {
                if (mReplyTo != value)
                {
                    RaiseNotifyPropertyChanging("ReplyTo");
                    mReplyTo = value;
                    RaiseNotifyPropertyChanged("ReplyTo");
                }
            }
        }

        /// <summary>
        /// Email CC
        /// </summary>
        [DataMember]
        [Column(Name = "Cc")]
        public String Cc
        {
            // Cc and Bcc are free strings with the same guarded notification as the other
            // properties; a null and an empty string count as different values.
            get
            {
                return mCc;
            }

            set
            {
                if (mCc != value)
                {
                    RaiseNotifyPropertyChanging("Cc");
                    mCc = value;
                    RaiseNotifyPropertyChanged("Cc");
                }
            }
        }

        /// <summary>
        /// Email BCC
        /// </summary>
        [DataMember]
        [Column(Name = "Bcc")]
        public String Bcc
        {
            get
            {
                return mBcc;
            }

            set
            {
                if (mBcc != value)
                {
                    RaiseNotifyPropertyChanging("Bcc");
                    mBcc = value;
                    RaiseNotifyPropertyChanged("Bcc");
                }
            }
        }

        /// <summary>
        /// Oggetto dell'Email
        /// </summary>
        [DataMember]
        [Column(Name = "Titolo")]
        public String Subject
        {
            // Subject is stored in the Titolo column, so the column name differs from the property
            // name.
            get
            {
                return mSubject;
            }

            set
            {
                if (mSubject != value)
                {
                    RaiseNotifyPropertyChanging("Subject");
                    mSubject = value;
                    RaiseNotifyPropertyChanged("Subject");
                }
            }
        }

        /// <summary>
        /// Data di inserimento del record
        /// </summary>
        [DataMember]
        [Column(Name = "InsertDate")]
        public DateTime InsertDate
        {
            // An unset InsertDate stays at DateTime.MinValue, the DateTime default, since nothing
            // in this class assigns it.
            get
            {
                return mInsertDate;
            }

            set
            {
                if (mInsertDate != value)
                {
                    RaiseNotifyPropertyChanging("InsertDate");
                    mInsertDate = value;
                    RaiseNotifyPropertyChanged("InsertDate");
                }
            }
        }

        /// <summary>
        /// Data dell'invio
        /// </summary>
        [DataMember]
        [Column(Name = "SentDate")]
        public DateTime SentDate
        {
            // SentDate likewise stays DateTime.MinValue until assigned, and this class does not
            // tie it to StatoEMail.
            get
            {
                return mSentDate;
            }

            set
            {
                if (mSentDate != value)
                {
                    RaiseNotifyPropertyChanging("SentDate");
                    mSentDate = value;
                    RaiseNotifyPropertyChanged("SentDate");
                }
            }
        }

        /// <summary>
        /// Stato Email
        /// </summary>
        [DataMember]
        [Column(Name = "StatoEMail")]
        public EMailState StatoEMail
        {
            // The state starts at the EMailState value zero, the enum default, until it is set.
            get
            {
                return mStatoEMail;
            }
            set
            {
                if (mStatoEMail != value)
                {
                    RaiseNotifyPropertyChanging("StatoEMail");
                    mStatoEMail = value;
                    RaiseNotifyPropertyChanged("StatoEMail");
                }
            }
        }

        /// <summary>
        /// Descrizione dell'errore
        /// </summary>
        [DataMember]
        [Column(Name = "Error")]
        public String Error
        {
            // The error text is independent of StatoEMail here; setting one does not change the
            // other.
            get
            {
                return mError;
            }
            set
            {
                if (mError != value)
                {
                    RaiseNotifyPropertyChanging("Error");
                    mError = value;
                    RaiseNotifyPropertyChanged("Error");
                }
            }
        }

        /// <summary>
        /// Html
        /// </summary>
        [DataMember]
        [Column(Name = "Html")]
        public String Html
        {
            // The HTML body is held as one string, and this class applies no size limit or
            // encoding to it.
            get
            {
                return mHtml;
            }
            set
            {
                // Each assignment compares the whole old and new body with != before deciding
                // whether to notify.
                if (mHtml != value)
                {
                    RaiseNotifyPropertyChanging("Html");
                    mHtml = value;
                    RaiseNotifyPropertyChanged("Html");
                }
            }
        }

        #endregion
    }
}
