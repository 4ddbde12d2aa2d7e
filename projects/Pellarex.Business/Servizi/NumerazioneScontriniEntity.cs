/*
 * Represents one row of the NumerazioneScontrini table as a data-contract entity: a year, a class
 * id and code, the last number and date, and a usage flag, with no description, prefix or suffix.
 * All properties except ClasseScontrinoUtilizzata are bound to columns. Each setter writes its
 * field only when the value changes, raising the base class's changing and changed notifications
 * around the write. OnIsValid reports only a missing year.
 */
using System;
using System.Runtime.Serialization;

using Pellarex.EstroAF;

namespace Pellarex.Servizi
{
    /// <summary>
    /// Rappresenta la tabella NumerazioneScontrini
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class NumerazioneScontriniEntity : AbstractCardEntity
    {

        #region Properties

        /// <summary>
        /// The default 0 is treated as an unset year by OnIsValid.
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
                // Equal assignments are ignored, so no notifications fire for them.
                if (this.mAnno != value)
                {
                    this.RaiseNotifyPropertyChanging("Anno");
                    this.mAnno = value;
                    this.RaiseNotifyPropertyChanged("Anno");
                }
            }
        }

        /// <summary>
        /// The class id is stored apart from CodClasse, and nothing here keeps the two consistent.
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
        /// Required is declared, but OnIsValid adds no message when the code is blank.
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
        /// No range check applies to the last number.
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
        /// Has no Column attribute, so it is serialized as a DataMember but is not bound to a table
        /// column.
        /// </summary>
        private Boolean mClasseScontrinoUtilizzata;
        [DataMember]
        public Boolean ClasseScontrinoUtilizzata
        {
            get { return mClasseScontrinoUtilizzata; }
            set
            {
                if (this.mClasseScontrinoUtilizzata != value)
                {
                    this.RaiseNotifyPropertyChanging("ClasseScontrinoUtilizzata");
                    this.mClasseScontrinoUtilizzata = value;
                    this.RaiseNotifyPropertyChanged("ClasseScontrinoUtilizzata");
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
            // The only validation here: a year of 0 or less adds one error tied to Anno, and no
            // other field is checked.
            if (this.Anno <= 0) messageList.Add(new MessageItem("Inserire l'Anno", -1, "Anno", MessageType.Error));
        }


        /// <summary>
        /// Costruttore
        /// </summary>
        public NumerazioneScontriniEntity()
            : base()
        {
        }

        #endregion

    }
}
