/*
 * Represents one row of the NumerazioneMovimentiAnalitici table as a data-contract entity, keyed
 * by a class code and a fiscal period held in Esercizio, with a description and the last
 * registration number and date. Apart from the IdNumerazione auto-property, each setter raises the
 * base class's changing and changed notifications around the write, and only when the value
 * differs. Its OnIsValid override is empty, so it adds no messages, and the Required attributes
 * are the only constraints declared.
 */
using System;
using System.Runtime.Serialization;

using Pellarex.EstroAF;

namespace Pellarex.Servizi
{
    /// <summary>
    /// Rappresenta la tabella NumerazioneMovimentiAnalitici
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class NumerazioneMovimentiAnaliticiEntity : AbstractCardEntity
    {

        #region namespace & type

        #endregion

        #region Properties

        /// <summary>
        /// As an auto-property, setting IdNumerazione raises no change notifications, unlike every
        /// other property here.
        /// </summary>
        [DataMember]
        [Column(Name = "IdNumerazione")]
        public Int32 IdNumerazione { get; set; }

        private string mClasse;
        [DataMember]
        [Required]
        [Column(Name = "CodClasse")]
        public string Classe
        {
            get { return mClasse; }
            set
            {
                if (this.mClasse != value)
                {
                    this.RaiseNotifyPropertyChanging("Classe");
                    this.mClasse = value;
                    this.RaiseNotifyPropertyChanged("Classe");
                }
            }
        }

        private string mDescrizione;
        /// <summary>
        /// Required with no Title, unlike the Descrizione of the other numbering entities.
        /// </summary>
        [DataMember]
        [Required]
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
        /// The property is named Esercizio but is bound to the CodEsercizio column.
        /// </summary>
        private Int16 mEsercizio;
        [DataMember]
        [Column(Name = "CodEsercizio")]
        [Required]
        public Int16 Esercizio
        {
            get { return mEsercizio; }
            set
            {
                // Only an actual change is written and announced.
                if (this.mEsercizio != value)
                {
                    this.RaiseNotifyPropertyChanging("Esercizio");
                    this.mEsercizio = value;
                    this.RaiseNotifyPropertyChanged("Esercizio");
                }
            }
        }

        /// <summary>
        /// Bound to the column UltimoNrReg rather than a column with the property's name, and
        /// marked NoTemplate, as is UltimaData.
        /// </summary>
        private Int32 mUltimoNumero;
        [DataMember]
        [Column(Name = "UltimoNrReg")]
        [NoTemplate]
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
        /// DateTime comparison in the setter looks at ticks only, so a change of Kind alone is
        /// ignored.
        /// </summary>
        private DateTime mUltimaData;
        [DataMember]
        [Column(Name = "UltimaData")]
        [NoTemplate]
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
        #endregion

        #region Methods

        /// <summary>
        /// convalida
        /// </summary>
        /// <param name="messageList"></param>
        protected override void OnIsValid(MessageList messageList)
        {
        }


        /// <summary>
        /// Costruttore
        /// </summary>
        public NumerazioneMovimentiAnaliticiEntity()
            : base()
        {
        }

        #endregion
    }
}
