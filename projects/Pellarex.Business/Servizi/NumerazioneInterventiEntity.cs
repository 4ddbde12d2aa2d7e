/*
 * Represents one row of the NumerazioneInterventi table as a data-contract entity. It holds a
 * year, a class code and id, a description, a prefix and suffix, the last number and date, and a
 * usage flag. All properties except ClasseInterventoUtilizzata are bound to columns by their
 * Column attributes. Each setter changes its backing field only when the value differs, with the
 * base class's changing notification raised before the write and the changed notification after
 * it. OnIsValid adds error messages to the supplied list for a missing class, year or description
 * and for an overlong prefix plus suffix; it does not throw.
 */
using System;
using System.Runtime.Serialization;

using Pellarex.EstroAF;

namespace Pellarex.Servizi
{
    /// <summary>
    /// Rappresenta la tabella NumerazioneInterventi
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class NumerazioneInterventiEntity : AbstractCardEntity
    {

        #region namespace & type

        #endregion

        #region Properties

        /// <summary>
        /// The default value 0 fails the year check in OnIsValid, so a year must be assigned before
        /// the entity validates.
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
                // An equal value leaves both the field and the notifications untouched.
                if (this.mAnno != value)
                {
                    // The old year is still in place when Changing fires and the new one when
                    // Changed fires, which lets listeners compare the two.
                    this.RaiseNotifyPropertyChanging("Anno");
                    this.mAnno = value;
                    this.RaiseNotifyPropertyChanged("Anno");
                }
            }
        }

        /// <summary>
        /// The code is exposed as Classe but read from and written to the CodClasse column.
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
                // Ordinal string comparison: a change in letter case alone counts as a change, and
                // so does a change from null to an empty string.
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
        /// The numeric id sits alongside the Classe code, and this class never checks that the two
        /// match.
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
        /// The prefix is optional on its own; only its length combined with the suffix is limited,
        /// in OnIsValid.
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
        /// DateTime inequality compares ticks, ignoring Kind.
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
        /// No validation applies to the last number.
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
        /// The backing field mClasseInterventotilizzata serves ClasseInterventoUtilizzata; the
        /// notifications use the property name, not the field name. The property has no Column
        /// attribute, so it is a DataMember only.
        /// </summary>
        private Boolean mClasseInterventotilizzata;
        [DataMember]
        public Boolean ClasseInterventoUtilizzata
        {
            get { return mClasseInterventotilizzata; }
            set
            {
                if (this.mClasseInterventotilizzata != value)
                {
                    this.RaiseNotifyPropertyChanging("ClasseInterventoUtilizzata");
                    this.mClasseInterventotilizzata = value;
                    this.RaiseNotifyPropertyChanged("ClasseInterventoUtilizzata");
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
            // Null, empty and whitespace-only codes all produce the same error, tied to the Classe
            // property.
            if (string.IsNullOrWhiteSpace(this.Classe)) messageList.Add(new MessageItem("Inserire la Classe", -1, "Classe", MessageType.Error));
            // Negative years fail as well as the unset 0.
            if (this.Anno <= 0) messageList.Add(new MessageItem("Inserire l'Anno", -1, "Anno", MessageType.Error));
            // Only a blank description is an error; its length is not limited.
            if (string.IsNullOrWhiteSpace(this.Descrizione)) messageList.Add(new MessageItem("Impostare una Descrizione", -1, "Descrizione", MessageType.Error));
            // Combined length limit: a part contributes 0 when RemoveBraces of the raw value is
            // null, empty or whitespace, and otherwise the length of RemoveBraces of the trimmed
            // value. Lengths of 5 and 2 add up to 7 and produce one error; 6 and 0 add up to 6 and
            // pass. The string "6" passed as the last argument fills {0} in the message.
            if ((string.IsNullOrWhiteSpace(Pellarex.Common.UtilityGestionale.RemoveBraces(this.Prefisso)) ? 0 : Pellarex.Common.UtilityGestionale.RemoveBraces(this.Prefisso.Trim()).Length) + (string.IsNullOrWhiteSpace(Pellarex.Common.UtilityGestionale.RemoveBraces(this.Suffisso)) ? 0 : Pellarex.Common.UtilityGestionale.RemoveBraces(this.Suffisso.Trim()).Length) > 6) messageList.Add(new MessageItem("Impostare la lunghezza prefisso + suffisso non superiore a {0} caratteri", -1, MessageType.Error, 6.ToString()));
        }

        /// <summary>
        /// Costruttore
        /// </summary>
        public NumerazioneInterventiEntity()
            : base()
        {
        }

        #endregion
    }
}
