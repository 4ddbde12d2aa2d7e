/*
 * Holds the inputs and outputs of a file export as a serializable entity whose backed setters
 * raise change notifications. It carries a date range, a save path, identifying codes, the last
 * export date and file number, and two lists of text lines, one for the export file and one for a
 * log. The setters skip notification when the value is unchanged. The validation override adds no
 * messages, so this entity reports no errors of its own.
 */
using Pellarex.EstroAF;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Pellarex.Servizi
{
    /// <summary>
    /// Uses the same DataContract namespace as FlussiAGOEntity. Every public property carries
    /// DataMember, including the two line lists.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class FlussiAnticipayEntity : AbstractActionViewEntity
    {
        #region Fields

        private bool mGeneraFileLog;
        private DateTime mDataInizio;
        private DateTime mDataFine;
        private string mFileScadenzeBase64;
        private string mPathSalvataggioFile;
        private string mPartitaIva;
        private string mCodiceFiscale;
        private DateTime mDataUltimaEsportazione;
        /// <summary>
        /// A short, so it holds at most 32767.
        /// </summary>
        private short mUltimoNrFile;

        #endregion Fields

        #region Constructors

        /// <summary>
        /// Leaves every field at its default and both line lists null until they are assigned;
        /// deserialization does not run it.
        /// </summary>
        public FlussiAnticipayEntity() : base()
        {
        }

        #endregion Constructors


        #region Properties

        /// <summary>
        /// Auto-properties: both start null, and replacing either list raises no change
        /// notification, unlike the backed properties below.
        /// </summary>
        [DataMember]
        public List<string> RigheFileEsportazione { get; set; }

        [DataMember]
        public List<string> RigheFileLog { get; set; }

        [DataMember]
        public bool GeneraFileLog
        {
            get { return this.mGeneraFileLog; }
            set
            {
                // Assigning the current value raises nothing. Otherwise the changing notification
                // fires before the write, so handlers see the old value, and the changed
                // notification fires after it.
                if (this.mGeneraFileLog != value)
                {
                    this.RaiseNotifyPropertyChanging("GeneraFileLog");
                    this.mGeneraFileLog = value;
                    this.RaiseNotifyPropertyChanged("GeneraFileLog");
                }
            }
        }

        [DataMember]
        public DateTime DataInizio
        {
            get { return this.mDataInizio; }
            set
            {
                // DateTime equality compares ticks only, so the same instant with a different Kind
                // counts as unchanged.
                if (this.mDataInizio != value)
                {
                    this.RaiseNotifyPropertyChanging("DataInizio");
                    this.mDataInizio = value;
                    this.RaiseNotifyPropertyChanged("DataInizio");
                }
            }
        }

        [DataMember]
        public DateTime DataFine
        {
            get { return this.mDataFine; }
            set
            {
                if (this.mDataFine != value)
                {
                    this.RaiseNotifyPropertyChanging("DataFine");
                    this.mDataFine = value;
                    this.RaiseNotifyPropertyChanged("DataFine");
                }
            }
        }

        [DataMember]
        public string FileScadenzeBase64
        {
            get { return this.mFileScadenzeBase64; }
            set
            {
                // String != compares by value, so an equal string raises nothing, while null and
                // the empty string count as different.
                if (this.mFileScadenzeBase64 != value)
                {
                    this.RaiseNotifyPropertyChanging("FileScadenzeBase64");
                    this.mFileScadenzeBase64 = value;
                    this.RaiseNotifyPropertyChanged("FileScadenzeBase64");
                }
            }
        }

        [DataMember]
        public string PathSalvataggioFile
        {
            get { return this.mPathSalvataggioFile; }
            set
            {
                if (this.mPathSalvataggioFile != value)
                {
                    this.RaiseNotifyPropertyChanging("PathSalvataggioFile");
                    this.mPathSalvataggioFile = value;
                    this.RaiseNotifyPropertyChanged("PathSalvataggioFile");
                }
            }
        }

        [DataMember]
        public string PartitaIva
        {
            get { return this.mPartitaIva; }
            set
            {
                if (this.mPartitaIva != value)
                {
                    this.RaiseNotifyPropertyChanging("PartitaIva");
                    this.mPartitaIva = value;
                    this.RaiseNotifyPropertyChanged("PartitaIva");
                }
            }
        }

        [DataMember]
        public string CodiceFiscale
        {
            get { return this.mCodiceFiscale; }
            set
            {
                if (this.mCodiceFiscale != value)
                {
                    this.RaiseNotifyPropertyChanging("CodiceFiscale");
                    this.mCodiceFiscale = value;
                    this.RaiseNotifyPropertyChanged("CodiceFiscale");
                }
            }
        }

        [DataMember]
        public DateTime DataUltimaEsportazione
        {
            get { return this.mDataUltimaEsportazione; }
            set
            {
                if (this.mDataUltimaEsportazione != value)
                {
                    this.RaiseNotifyPropertyChanging("DataUltimaEsportazione");
                    this.mDataUltimaEsportazione = value;
                    this.RaiseNotifyPropertyChanged("DataUltimaEsportazione");
                }
            }
        }

        [DataMember]
        public short UltimoNrFile
        {
            get { return this.mUltimoNrFile; }
            set
            {
                if (this.mUltimoNrFile != value)
                {
                    this.RaiseNotifyPropertyChanging("UltimoNrFile");
                    this.mUltimoNrFile = value;
                    this.RaiseNotifyPropertyChanged("UltimoNrFile");
                }
            }
        }
        #endregion Properties

        #region Methods

        /// <summary>
        /// Overridden with an empty body, so validating this entity adds nothing to messageList,
        /// whatever the dates, path or codes hold.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
        }

        #endregion Methods
    }
}
