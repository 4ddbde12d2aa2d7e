/*
 * Holds the data describing one document as a data-contract entity. Most property setters compare
 * the new value with the stored one and, only when they differ, raise a changing notification,
 * store the value and raise a changed notification, so reassigning an equal value is silent.
 * SizeDescription is formatted from Size on every read and ignores writes. CreationTimeInSeconds
 * and LastChangeTimeInSeconds have private setters and are recomputed from the time of day
 * whenever CreationTime or LastChangeTime changes. ClientFilePath and FileLink are plain
 * auto-properties that raise no notifications.
 */
using System;
using System.Runtime.Serialization;

namespace Pellarex.EstroAF.Core
{
    /// <summary>
    /// Rappresenta un documento
    /// </summary>
    [DataContract()]
    public class DMSDocInfo : AbstractTempTableItem
    {
        /// <summary>
        /// Backing fields for the notifying properties. They are private and assigned only inside
        /// the property setters below, so code that wrote a field directly would skip the changing
        /// and changed notifications.
        /// </summary>
        private int mIDDoc;
        private string mName;
        private string mFileExtension;
        private string mDescription;
        /// <summary>
        /// Read by SizeDescription, which treats the number as kilobytes and switches to megabytes
        /// above 1024.
        /// </summary>
        private decimal mSize;
        private int mIDClass;
        private string mClassName;
        private bool mClasseLibera;
        private string mIDLink;
        private DMSDocInfoState mDocInfoState;
        private string mFreeTags;
        private DateTime mCreationTime;
        /// <summary>
        /// Whole seconds since midnight of mCreationTime. Its only writer is the private setter,
        /// which only the CreationTime setter calls, so it always follows the stored creation time.
        /// </summary>
        private int mCreationTimeInSeconds;
        private DateTime mLastChangeTime;
        private int mLastChangeTimeInSeconds;
        private string mCreatedBy;
        private string mModifiedBy;
        private string mItemName;
        private bool mIsPrimary;
        private DateTime mLastMetadataChange;
        private FeAttachmentType mFeAttachmentType;
        private DMSStatoConservazioneEnum mStatoConservazione;
        private string mNomeFilePortale;
        private string mCodicePraticaFirmaSignBook;
        private DMSStatoPraticaSignBook mStatoFirmaSignBook;
        private bool mAttachToEmailByDefault;

        /// <summary>
        /// ID Documento
        /// </summary>
        [DataMember()]
        [Column(Name = "IDDoc")]
        public int IDDoc
        {
            get => mIDDoc;
            set
            {
                if (mIDDoc != value)
                {
                    // The changing notification is raised while the old value is still stored, so
                    // a handler that reads IDDoc at that moment sees the value being replaced.
                    RaiseNotifyPropertyChanging("IDDoc");
                    mIDDoc = value;
                    // The changed notification follows the assignment, so handlers that read IDDoc
                    // now see the new value.
                    RaiseNotifyPropertyChanged("IDDoc");
                }
            }
        }

        /// <summary>
        /// Nome del documento
        /// </summary>
        [DataMember()]
        [Column(Name = "Nome")]
        public string Name
        {
            // Null until a name is assigned; no default text is supplied.
            get => mName;
            set
            {
                // String != compares contents, so assigning an equal string held in another
                // instance is ignored. Switching between null and an empty string still counts as
                // a change.
                if (mName != value)
                {
                    RaiseNotifyPropertyChanging("Name");
                    mName = value;
                    RaiseNotifyPropertyChanged("Name");
                }
            }
        }

        /// <summary>
        /// Estensione del documento
        /// </summary>
        [DataMember()]
        [Column(Name = "Estensione")]
        public string FileExtension
        {
            get => mFileExtension;
            set
            {
                if (mFileExtension != value)
                {
                    RaiseNotifyPropertyChanging("FileExtension");
                    mFileExtension = value;
                    RaiseNotifyPropertyChanged("FileExtension");
                }
            }
        }

        /// <summary>
        /// Descrizione del documento
        /// </summary>
        [DataMember()]
        [Column(Name = "Descrizione")]
        public string Description
        {
            get => mDescription;
            set
            {
                if (mDescription != value)
                {
                    RaiseNotifyPropertyChanging("Description");
                    mDescription = value;
                    RaiseNotifyPropertyChanged("Description");
                }
            }
        }

        /// <summary>
        /// Dimensione in KByte
        /// </summary>
        [DataMember()]
        [Column(Name = "Dimensione")]
        public decimal Size
        {
            get => mSize;
            set
            {
                // Decimal equality ignores trailing zeros, so changing 1.0 to 1.00 raises no
                // notification even though the stored scale would differ.
                if (mSize != value)
                {
                    RaiseNotifyPropertyChanging("Size");
                    mSize = value;
                    RaiseNotifyPropertyChanged("Size");
                    // SizeDescription has no field of its own, so listeners bound to it are told
                    // here that its formatted text may now differ.
                    RaiseNotifyPropertyChanged("SizeDescription");
                }
            }
        }

        /// <summary>
        /// Descrizione del formato della dimensione
        /// </summary>
        public string SizeDescription
        {
            get
            {
                // Any zero, including 0.00, gives exactly 0 KB. Without this branch, a zero stored
                // with two decimal places would print as 0.00 KB.
                if (mSize == 0)
                    return "0 KB";
                else if (mSize > 1024)
                    return Math.Round(mSize / 1024, 2).ToString() + " MB";
                // Reached for values up to and including 1024 and for negatives: 1024 gives 1024
                // KB, while 2048 takes the branch above and gives 2 MB. ToString uses the current
                // culture, so the decimal separator depends on it.
                return Math.Round(mSize, 2).ToString() + " KB";
            }
            // Assignments are discarded; the text always comes from Size.
            set
            {
                //Non faccio nulla
            }
        }

        /// <summary>
        /// ID Classe di appartenenza del documento
        /// </summary>
        [DataMember()]
        [Column(Name = "IDClasse")]
        public int IDClass
        {
            get => mIDClass;
            set
            {
                if (mIDClass != value)
                {
                    RaiseNotifyPropertyChanging("IDClass");
                    mIDClass = value;
                    RaiseNotifyPropertyChanged("IDClass");
                }
            }
        }

        /// <summary>
        /// Nome della classe a cui appartiene il documento
        /// </summary>
        [DataMember()]
        [Column(Name = "classe")]
        public string ClassName
        {
            get => mClassName;
            set
            {
                if (mClassName != value)
                {
                    RaiseNotifyPropertyChanging("ClassName");
                    mClassName = value;
                    RaiseNotifyPropertyChanged("ClassName");
                }
            }
        }

        /// <summary>
        /// True se la classe del documento è libera
        /// </summary>
        [DataMember()]
        [Column(Name = "ClasseLibera")]
        public bool ClasseLibera
        {
            get => mClasseLibera;
            set
            {
                if (mClasseLibera != value)
                {
                    RaiseNotifyPropertyChanging("ClasseLibera");
                    mClasseLibera = value;
                    RaiseNotifyPropertyChanged("ClasseLibera");
                }
            }
        }

        /// <summary>
        /// Percorso del file da cui è stato importato il documento
        /// </summary>
        [DataMember()]
        public string ClientFilePath { get; set; }

        /// <summary>
        /// Id del documento esterno collegato
        /// </summary>
        [DataMember()]
        [Column(Name = "IDLink")]
        public string IDLink
        {
            get => mIDLink;
            set
            {
                if (mIDLink != value)
                {
                    RaiseNotifyPropertyChanging("IDLink");
                    mIDLink = value;
                    RaiseNotifyPropertyChanged("IDLink");
                }
            }
        }

        /// <summary>
        /// Stato del documento
        /// </summary>
        [DataMember()]
        [Column(Name = "Stato")]
        public DMSDocInfoState DocInfoState
        {
            get => mDocInfoState;
            set
            {
                // Enum values compare by their underlying number, so assigning a different name
                // with the same numeric value is not treated as a change.
                if (mDocInfoState != value)
                {
                    RaiseNotifyPropertyChanging("DocInfoState");
                    mDocInfoState = value;
                    RaiseNotifyPropertyChanged("DocInfoState");
                }
            }
        }

        /// <summary>
        /// Holds a DMSDocInfoFileContent reference. Neither a new assignment nor changes made
        /// inside that object are reported through this class.
        /// </summary>
        [DataMember()]
        public DMSDocInfoFileContent FileLink { get; set; }

        /// <summary>
        /// Informazioni aggiuntive al metadato libero
        /// </summary>
        [DataMember()]
        [Column(Name = "RicercaLibera")]
        public string FreeTags
        {
            get => mFreeTags;
            set
            {
                if (mFreeTags != value)
                {
                    RaiseNotifyPropertyChanging("FreeTags");
                    mFreeTags = value;
                    RaiseNotifyPropertyChanged("FreeTags");
                }
            }
        }

        /// <summary>
        /// Data di inserimento
        /// </summary>
        [DataMember()]
        [Column(Name = "DataInserimento")]
        public DateTime CreationTime
        {
            get => mCreationTime;
            set
            {
                // DateTime != compares ticks only. A value that differs only in Kind (local or
                // UTC) is therefore not a change, and the seconds value is not recomputed.
                if (mCreationTime != value)
                {
                    RaiseNotifyPropertyChanging("CreationTime");
                    mCreationTime = value;
                    RaiseNotifyPropertyChanged("CreationTime");
                    // Listeners of CreationTimeInSeconds are told here, before the recomputation
                    // on the next line. The private setter then raises its own pair of
                    // notifications only if the seconds value actually differs.
                    RaiseNotifyPropertyChanged("CreationTimeInSeconds");
                    // Only the time of day is kept, rounded to the nearest whole second: 14:30:15
                    // gives 52215. A new date with the same clock time leaves the value unchanged.
                    CreationTimeInSeconds = Convert.ToInt32(mCreationTime.TimeOfDay.TotalSeconds);
                }
            }
        }

        /// <summary>
        /// Data di inserimento in secondi
        /// </summary>
        public int CreationTimeInSeconds
        {
            get => mCreationTimeInSeconds;
            // Private, so CreationTime is the only source of this value and the two cannot drift
            // apart.
            private set
            {
                if (mCreationTimeInSeconds != value)
                {
                    RaiseNotifyPropertyChanging("CreationTimeInSeconds");
                    mCreationTimeInSeconds = value;
                    RaiseNotifyPropertyChanged("CreationTimeInSeconds");
                }
            }
        }

        /// <summary>
        /// Data di ultima modifica
        /// </summary>
        [DataMember()]
        [Column(Name = "UltimaModifica")]
        public DateTime LastChangeTime
        {
            get => mLastChangeTime;
            set
            {
                // Same tick-only comparison as CreationTime: a change of Kind alone is ignored.
                if (mLastChangeTime != value)
                {
                    RaiseNotifyPropertyChanging("LastChangeTime");
                    mLastChangeTime = value;
                    RaiseNotifyPropertyChanged("LastChangeTime");
                    // Here, unlike CreationTime, no changed notification for the seconds property
                    // is raised beforehand; the private setter reports one only when the value
                    // differs. For example, 23:59:59 gives 86399.
                    LastChangeTimeInSeconds = Convert.ToInt32(mLastChangeTime.TimeOfDay.TotalSeconds);
                }
            }
        }

        /// <summary>
        /// Ultima modifica in secondi
        /// </summary>
        public int LastChangeTimeInSeconds
        {
            get => mLastChangeTimeInSeconds;
            // Private for the same reason as CreationTimeInSeconds: LastChangeTime is its only
            // source.
            private set
            {
                if (mLastChangeTimeInSeconds != value)
                {
                    RaiseNotifyPropertyChanging("LastChangeTimeInSeconds");
                    mLastChangeTimeInSeconds = value;
                    RaiseNotifyPropertyChanged("LastChangeTimeInSeconds");
                }
            }
        }


        /// <summary>
        /// Utente che ha inserito il documento
        /// </summary>
        [DataMember()]
        [Column(Name = "UtenteInserimento")]
        public string CreatedBy
        {
            get => mCreatedBy;
            set
            {
                if (mCreatedBy != value)
                {
                    RaiseNotifyPropertyChanging("CreatedBy");
                    mCreatedBy = value;
                    RaiseNotifyPropertyChanged("CreatedBy");
                }
            }
        }

        /// <summary>
        /// Utente che ha modificato l'ultima volta il documento
        /// </summary>
        [DataMember()]
        [Column(Name = "Utente")]
        public string ModifiedBy
        {
            get => mModifiedBy;
            set
            {
                if (mModifiedBy != value)
                {
                    RaiseNotifyPropertyChanging("ModifiedBy");
                    mModifiedBy = value;
                    RaiseNotifyPropertyChanged("ModifiedBy");
                }
            }
        }

        /// <summary>
        /// Nome dell'oggetto protetto nel recordset
        /// </summary>
        [DataMember()]
        [Column(Name = "ItemName")]
        public string ItemName
        {
            get => mItemName;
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

        /// <summary>
        /// Informa se il documento è principale
        /// </summary>
        [DataMember()]
        [Column(Name = "DocumentoPrimario")]
        public bool IsPrimary
        {
            get => mIsPrimary;
            set
            {
                if (mIsPrimary != value)
                {
                    RaiseNotifyPropertyChanging("IsPrimary");
                    mIsPrimary = value;
                    RaiseNotifyPropertyChanged("IsPrimary");
                }
            }
        }

        /// <summary>
        /// E' la data dell'ultima modifica dei metadati del documento
        /// </summary>
        [DataMember()]
        [Column(Name = "UltimaModificaMetadata")]
        public DateTime LastMetadataChange
        {
            get => mLastMetadataChange;
            set
            {
                // Unlike the two time properties above, no seconds value is derived from this
                // date.
                if (mLastMetadataChange != value)
                {
                    RaiseNotifyPropertyChanging("LastMetadataChange");
                    mLastMetadataChange = value;
                    RaiseNotifyPropertyChanged("LastMetadataChange");
                }
            }
        }

        /// <summary>
        /// Tipo allegato della fattura elettronica
        /// </summary>
        [DataMember()]
        [Column(Name = "TipoAllegatoFatturazioneElettronica")]
        public FeAttachmentType FeAttachmentType
        {
            get => mFeAttachmentType;
            set
            {
                if (mFeAttachmentType != value)
                {
                    RaiseNotifyPropertyChanging("FeAttachmentType");
                    mFeAttachmentType = value;
                    RaiseNotifyPropertyChanged("FeAttachmentType");
                }
            }
        }

        /// <summary>
        /// Stato conservazione
        /// </summary>
        [DataMember()]
        [Column(Name = "StatoConservazione")]
        public DMSStatoConservazioneEnum StatoConservazione
        {
            get => mStatoConservazione;
            set
            {
                if (mStatoConservazione != value)
                {
                    RaiseNotifyPropertyChanging("StatoConservazione");
                    mStatoConservazione = value;
                    RaiseNotifyPropertyChanged("StatoConservazione");
                }
            }
        }

        /// <summary>
        /// Nome del file in Portale PA
        /// </summary>
        [DataMember()]
        [Column(Name = "NomeFilePortale")]
        public string NomeFilePortale
        {
            get => mNomeFilePortale;
            set
            {
                if (mNomeFilePortale != value)
                {
                    RaiseNotifyPropertyChanging("NomeFilePortale");
                    mNomeFilePortale = value;
                    RaiseNotifyPropertyChanged("NomeFilePortale");
                }
            }
        }

        /// <summary>
        /// Codice di riferimento della pratica su SignBook
        /// </summary>
        [DataMember()]
        [Column(Name = "CodicePraticaFirmaSignBook")]
        public string CodicePraticaFirmaSignBook
        {
            get => mCodicePraticaFirmaSignBook;
            set
            {
                if (mCodicePraticaFirmaSignBook != value)
                {
                    RaiseNotifyPropertyChanging("CodicePraticaFirmaSignBook");
                    mCodicePraticaFirmaSignBook = value;
                    RaiseNotifyPropertyChanged("CodicePraticaFirmaSignBook");
                }
            }
        }

        /// <summary>
        /// Stato firma in SignBook
        /// </summary>
        [DataMember()]
        [Column(Name = "StatoFirmaSignBook")]
        public DMSStatoPraticaSignBook StatoFirmaSignBook
        {
            get => mStatoFirmaSignBook;
            set
            {
                if (mStatoFirmaSignBook != value)
                {
                    RaiseNotifyPropertyChanging("StatoFirmaSignBook");
                    mStatoFirmaSignBook = value;
                    RaiseNotifyPropertyChanged("StatoFirmaSignBook");
                }
            }
        }

        [DataMember()]
        [Column(Name = "ProponiComeAllegatoEmail")]
        public bool AttachToEmailByDefault
        {
            get => mAttachToEmailByDefault;
            set
            {
                // The field starts as false, so an instance reports false until this is set to
                // true.
                if (mAttachToEmailByDefault != value)
                {
                    RaiseNotifyPropertyChanging("AttachToEmailByDefault");
                    mAttachToEmailByDefault = value;
                    RaiseNotifyPropertyChanged("AttachToEmailByDefault");
                }
            }
        }
    }
}
