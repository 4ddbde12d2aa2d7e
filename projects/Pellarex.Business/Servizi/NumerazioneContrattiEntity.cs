/*
 * Represents one row of the NumerazioneContratti table as a data-contract entity: a year, a class
 * code and id, a description, a prefix and suffix, the last number and date, and a usage flag.
 * Every property except ClasseContrattoUtilizzata is bound to a column through its Column
 * attribute, and all of them are DataMember fields. Each setter writes its backing field only when
 * the value actually changes, and wraps that write between the base class's changing and changed
 * notifications. OnIsValid overrides the base validation hook and appends error messages to the
 * list it is given, so a single pass can report several problems at once.
 */
using System;
using System.Runtime.Serialization;

using Pellarex.EstroAF;


namespace Pellarex.Servizi
{
    /// <summary>
    /// Rappresenta la tabella NumerazioneContratti
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class NumerazioneContrattiEntity : AbstractCardEntity
    {

        #region namespace & type

        #endregion

        #region Properties

        /// <summary>
        /// Int16 defaults to 0, which OnIsValid rejects, so a freshly constructed entity stays
        /// invalid until a year is assigned.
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
                // Assigning the value already stored does nothing, so repeated assignments raise
                // no notifications.
                if (this.mAnno != value)
                {
                    // Changing is raised while the old year is still stored and Changed after the
                    // write, so a listener reading Anno sees the old value on the first event and
                    // the new value on the second.
                    this.RaiseNotifyPropertyChanging("Anno");
                    this.mAnno = value;
                    this.RaiseNotifyPropertyChanged("Anno");
                }
            }
        }

        /// <summary>
        /// The property is called Classe, but its Column attribute binds it to CodClasse, so
        /// anything that works by column name must use CodClasse.
        /// </summary>
        private string mClasse;
        [DataMember]
        [Required]
        [Column(Name = "CodClasse")]
        public string Classe
        {
            get { return mClasse; }
            set
            {
                // String != compares by ordinal value, so a change in letter case alone, such as
                // "a" to "A", still counts as a change and raises both events.
                if (this.mClasse != value)
                {
                    this.RaiseNotifyPropertyChanging("Classe");
                    this.mClasse = value;
                    this.RaiseNotifyPropertyChanged("Classe");
                }
            }
        }

        private string mDescrizione;
        [DataMember]
        [Required(Title = "Descrizione")]
        [Column(Name = "Descrizione")]
        public string Descrizione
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
        /// The numeric class id is held separately from the Classe code, and nothing in this class
        /// keeps the two consistent.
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
        /// The prefix carries no Required attribute; OnIsValid checks only the combined length of
        /// prefix and suffix.
        /// </summary>
        private string mPrefisso;
        [DataMember]
        [Column(Name = "Prefisso")]
        public string Prefisso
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

        private string mSuffisso;
        [DataMember]
        [Column(Name = "Suffisso")]
        public string Suffisso
        {
            get { return mSuffisso; }
            set
            {
                if (this.mSuffisso != value)
                {
                    this.RaiseNotifyPropertyChanging("Suffisso");
                    this.mSuffisso = value;
                    this.RaiseNotifyPropertyChanged("Suffisso");
                }
            }
        }

        /// <summary>
        /// DateTime != compares ticks only, so a value that differs only in Kind is not treated as
        /// a change.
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
        /// The last number is not validated here; any Int32 value, including 0 or a negative one,
        /// is accepted.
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
        /// Unlike the other properties, this flag has no Column attribute, so it is serialized as a
        /// DataMember but names no table column.
        /// </summary>
        private Boolean mClasseContrattoUtilizzata;
        [DataMember]
        public Boolean ClasseContrattoUtilizzata
        {
            get { return mClasseContrattoUtilizzata; }
            set
            {
                if (this.mClasseContrattoUtilizzata != value)
                {
                    this.RaiseNotifyPropertyChanging("ClasseContrattoUtilizzata");
                    this.mClasseContrattoUtilizzata = value;
                    this.RaiseNotifyPropertyChanged("ClasseContrattoUtilizzata");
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
            // A class code that is null, empty or only whitespace is rejected; the third argument
            // ties the message to the Classe property.
            if (string.IsNullOrWhiteSpace(this.Classe)) messageList.Add(new MessageItem("Inserire la Classe", -1, "Classe", MessageType.Error));
            // The check <= 0 catches both the default 0 and any negative year.
            if (this.Anno <= 0) messageList.Add(new MessageItem("Inserire l'Anno", -1, "Anno", MessageType.Error));
            // Only whitespace is tested; a description of any length passes.
            if (string.IsNullOrWhiteSpace(this.Descrizione)) messageList.Add(new MessageItem("Impostare una Descrizione", -1, "Descrizione", MessageType.Error));
            // Each part counts as 0 when RemoveBraces of the untrimmed value is null, empty or
            // whitespace; otherwise it counts the length of RemoveBraces applied to the trimmed
            // value. For example, results of length 4 and 3 give 7, which is over 6, so one error
            // is added, while 3 and 3 give 6 and pass. This overload has no property name, and its
            // last argument "6" fills the {0} placeholder.
            if ((string.IsNullOrWhiteSpace(Pellarex.Common.UtilityGestionale.RemoveBraces(this.Prefisso)) ? 0 : Pellarex.Common.UtilityGestionale.RemoveBraces(this.Prefisso.Trim()).Length) + (string.IsNullOrWhiteSpace(Pellarex.Common.UtilityGestionale.RemoveBraces(this.Suffisso)) ? 0 : Pellarex.Common.UtilityGestionale.RemoveBraces(this.Suffisso.Trim()).Length) > 6) messageList.Add(new MessageItem("Impostare la lunghezza prefisso + suffisso non superiore a {0} caratteri", -1, MessageType.Error, 6.ToString()));
        }

        /// <summary>
        /// Costruttore
        /// </summary>
        public NumerazioneContrattiEntity()
            : base()
        {
        }

        #endregion

    }
}
