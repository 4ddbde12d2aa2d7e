/*
 * Represents one row of the NumerazionePackingList table as a data-contract entity: a year, a
 * class id and code, a description, the last number and date, a prefix and suffix, and a usage
 * flag. Every property except ClassePackingListUtilizzata is bound to a column by its Column
 * attribute. Setters change their backing field only when the value differs and raise the base
 * class's changing and changed notifications around the write. OnIsValid checks only the year; the
 * other Required attributes are the only constraints on the remaining fields.
 */
using System;
using System.Runtime.Serialization;

using Pellarex.EstroAF;

namespace Pellarex.Servizi
{
    /// <summary>
    /// Rappresenta la tabella NumerazionePackingList
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class NumerazionePackingListEntity : AbstractCardEntity
    {

        #region namespace & type

        #endregion

        #region Properties

        /// <summary>
        /// Int16 starts at 0, which is the value OnIsValid reports as a missing year.
        /// </summary>
        private Int16 mAnno;
        [DataMember]
        [Required]
        [Column(Name = "Anno")]
        public Int16 Anno
        {
            get { return mAnno; }
            set
            {
                // Equal values are skipped, so reassigning the same year raises no events.
                if (this.mAnno != value)
                {
                    this.RaiseNotifyPropertyChanging("Anno");
                    this.mAnno = value;
                    this.RaiseNotifyPropertyChanged("Anno");
                }
            }
        }

        /// <summary>
        /// The class id is kept separately from CodClasse, and nothing here ties the two together.
        /// </summary>
        private Int32 mIdClasse;
        [DataMember]
        [Column(Name = "IdClasse")]
        public Int32 IdClasse
        {
            get { return mIdClasse; }
            set
            {
                if (this.mIdClasse != value)
                {
                    this.RaiseNotifyPropertyChanging("IdClasse");
                    this.mIdClasse = value;
                    this.RaiseNotifyPropertyChanged("IdClasse");
                }
            }
        }

        /// <summary>
        /// Here the property name matches the CodClasse column directly; other numbering entities
        /// call the same column Classe.
        /// </summary>
        private String mCodClasse;
        [DataMember]
        [Required]
        [Column(Name = "CodClasse")]
        public String CodClasse
        {
            get { return mCodClasse; }
            set
            {
                if (this.mCodClasse != value)
                {
                    this.RaiseNotifyPropertyChanging("CodClasse");
                    this.mCodClasse = value;
                    this.RaiseNotifyPropertyChanged("CodClasse");
                }
            }
        }

        /// <summary>
        /// Required is declared, but OnIsValid adds no message for a blank description.
        /// </summary>
        private String mDescrizione;
        [DataMember]
        [Required]
        [Column(Name = "Descrizione")]
        public String Descrizione
        {
            get { return mDescrizione; }
            set
            {
                if (this.mDescrizione != value)
                {
                    this.RaiseNotifyPropertyChanging("Descrizione");
                    this.mDescrizione = value;
                    this.RaiseNotifyPropertyChanged("Descrizione");
                }
            }
        }

        /// <summary>
        /// DateTime != compares ticks, so two values differing only in Kind count as equal.
        /// </summary>
        private DateTime mUltimaData;
        [DataMember]
        [Column(Name = "UltimaData")]
        public DateTime UltimaData
        {
            get { return mUltimaData; }
            set
            {
                if (this.mUltimaData != value)
                {
                    this.RaiseNotifyPropertyChanging("UltimaData");
                    this.mUltimaData = value;
                    this.RaiseNotifyPropertyChanged("UltimaData");
                }
            }
        }

        /// <summary>
        /// Accepted as given; no range check applies.
        /// </summary>
        private Int32 mUltimoNumero;
        [DataMember]
        [Column(Name = "UltimoNumero")]
        public Int32 UltimoNumero
        {
            get { return mUltimoNumero; }
            set
            {
                if (this.mUltimoNumero != value)
                {
                    this.RaiseNotifyPropertyChanging("UltimoNumero");
                    this.mUltimoNumero = value;
                    this.RaiseNotifyPropertyChanged("UltimoNumero");
                }
            }
        }

        /// <summary>
        /// Prefisso and Suffisso carry no Required attribute, and this entity's OnIsValid places no
        /// length limit on them.
        /// </summary>
        private String mPrefisso;
        [DataMember]
        [Column(Name = "Prefisso")]
        public String Prefisso
        {
            get { return mPrefisso; }
            set
            {
                if (this.mPrefisso != value)
                {
                    this.RaiseNotifyPropertyChanging("Prefisso");
                    this.mPrefisso = value;
                    this.RaiseNotifyPropertyChanged("Prefisso");
                }
            }
        }

        private String mSuffisso;
        [DataMember]
        [Column(Name = "Suffisso")]
        public String Suffisso
        {
            get { return mSuffisso; }
            set
            {
                // Ordinal comparison, so even a change in letter case raises both notifications.
                if (this.mSuffisso != value)
                {
                    this.RaiseNotifyPropertyChanging("Suffisso");
                    this.mSuffisso = value;
                    this.RaiseNotifyPropertyChanged("Suffisso");
                }
            }
        }

        /// <summary>
        /// Has no Column attribute, so it is serialized as a DataMember but names no table column.
        /// </summary>
        private Boolean mClassePackingListUtilizzata;
        [DataMember]
        public Boolean ClassePackingListUtilizzata
        {
            get { return mClassePackingListUtilizzata; }
            set
            {
                if (this.mClassePackingListUtilizzata != value)
                {
                    this.RaiseNotifyPropertyChanging("ClassePackingListUtilizzata");
                    this.mClassePackingListUtilizzata = value;
                    this.RaiseNotifyPropertyChanged("ClassePackingListUtilizzata");
                }
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// convalida
        /// </summary>
        /// <param name="messageList"></param>
        protected override void OnIsValid(MessageList messageList)
        {
            // The only check: a year of 0 or less adds one error tied to Anno; missing codes,
            // descriptions or long prefixes produce no message here.
            if (this.Anno <= 0) messageList.Add(new MessageItem("Inserire l'Anno", -1, "Anno", MessageType.Error));
        }

        /// <summary>
        /// Costruttore
        /// </summary>
        public NumerazionePackingListEntity()
            : base()
        {
        }

        #endregion

    }
}
