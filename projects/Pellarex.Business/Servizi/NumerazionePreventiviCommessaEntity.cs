/*
 * Represents one row of the NumerazionePreventiviCommessa table as a data-contract entity. It
 * holds a year, a class code and id, a description, a prefix and suffix, the last number and date,
 * and a usage flag. All properties except ClassePreventivoUtilizzata are bound to columns by their
 * Column attributes. Each setter updates its field only on a real change, raising the base class's
 * changing notification before the write and the changed notification after it. OnIsValid collects
 * error messages into the list it receives for a blank class, a non-positive year, a blank
 * description, and a prefix plus suffix longer than 6 characters.
 */
using System;
using System.Runtime.Serialization;

using Pellarex.EstroAF;

namespace Pellarex.Servizi
{
    /// <summary>
    /// Rappresenta la tabella NumerazionePreventiviCommessa
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class NumerazionePreventiviCommessaEntity : AbstractCardEntity
    {

        #region namespace & type

        #endregion

        #region Properties

        /// <summary>
        /// Left at its default of 0, the year fails validation.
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
                // Assigning the current value is a no-op, so no events fire.
                if (this.mAnno != value)
                {
                    // Changing fires before the field is updated and Changed after, so a listener
                    // reads the old year on the first event and the new one on the second.
                    this.RaiseNotifyPropertyChanging("Anno");
                    this.mAnno = value;
                    this.RaiseNotifyPropertyChanged("Anno");
                }
            }
        }

        /// <summary>
        /// The code is exposed as Classe and bound to the CodClasse column; column-based code must
        /// use CodClasse.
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
                // String != is an ordinal value comparison: "ab" to "AB" counts as a change, while
                // assigning an equal string instance does not.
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
        /// The numeric class id is independent of Classe, and this class does not check that they
        /// agree.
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
        /// The prefix is optional; only its length added to the suffix's is limited, in OnIsValid.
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
        /// The DateTime comparison uses ticks, so a change of Kind alone is not a change.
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
        /// Any Int32 is accepted for the last number.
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
        /// Has no Column attribute, so it is a DataMember but is not bound to a table column.
        /// </summary>
        private Boolean mClassePreventivoUtilizzata;
        [DataMember]
        public Boolean ClassePreventivoUtilizzata
        {
            get { return mClassePreventivoUtilizzata; }
            set
            {
                if (this.mClassePreventivoUtilizzata != value)
                {
                    this.RaiseNotifyPropertyChanging("ClassePreventivoUtilizzata");
                    this.mClassePreventivoUtilizzata = value;
                    this.RaiseNotifyPropertyChanged("ClassePreventivoUtilizzata");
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
            // Rejects a code that is null, empty or only whitespace, with the message tied to
            // Classe.
            if (string.IsNullOrWhiteSpace(this.Classe)) messageList.Add(new MessageItem("Inserire la Classe", -1, "Classe", MessageType.Error));
            // Covers both the unset 0 and negative years.
            if (this.Anno <= 0) messageList.Add(new MessageItem("Inserire l'Anno", -1, "Anno", MessageType.Error));
            // Only emptiness is checked; the description's length is not limited.
            if (string.IsNullOrWhiteSpace(this.Descrizione)) messageList.Add(new MessageItem("Impostare una Descrizione", -1, "Descrizione", MessageType.Error));
            // Each part counts as 0 when RemoveBraces of the untrimmed value is null, empty or
            // whitespace; otherwise it counts the length of RemoveBraces on the trimmed value. For
            // example, lengths 2 and 5 give 7, which exceeds 6 and adds one error, while 2 and 4
            // give 6 and pass. This message names no property, and the argument "6" fills {0}.
            if ((string.IsNullOrWhiteSpace(Pellarex.Common.UtilityGestionale.RemoveBraces(this.Prefisso)) ? 0 : Pellarex.Common.UtilityGestionale.RemoveBraces(this.Prefisso.Trim()).Length) + (string.IsNullOrWhiteSpace(Pellarex.Common.UtilityGestionale.RemoveBraces(this.Suffisso)) ? 0 : Pellarex.Common.UtilityGestionale.RemoveBraces(this.Suffisso.Trim()).Length) > 6) messageList.Add(new MessageItem("Impostare la lunghezza prefisso + suffisso non superiore a {0} caratteri", -1, MessageType.Error, 6.ToString()));
        }

        /// <summary>
        /// Costruttore
        /// </summary>
        public NumerazionePreventiviCommessaEntity()
            : base()
        {
        }

        #endregion

    }
}
