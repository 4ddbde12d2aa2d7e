/*
 * Holds one record as a card entity: three strings, two integers, four flags and a date. Each
 * public property wraps a private field. A setter acts only when the new value differs from the
 * stored one: it calls the base class's RaiseNotifyPropertyChanging, assigns the field, then calls
 * RaiseNotifyPropertyChanged, passing the property's name both times. The DataMember attributes
 * include every property in data-contract serialization. The validation override adds no rules of
 * its own.
 */
#region Using directives

using System;
using System.Runtime.Serialization;
using Pellarex.EstroAF;

#endregion

namespace Pellarex.Qualita
{
    /// <summary>
    /// DataContractSerializer writes instances under this XML namespace, so changing it changes the
    /// serialized form that clients of the contract see.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class QualificazioneFornitoriEntity : AbstractCardEntity
    {

        #region private fields

        /// <summary>
        /// Until a setter runs, the backing fields hold language defaults: null strings, zero
        /// integers, false flags and DateTime.MinValue for mFineValidita. An unset entity therefore
        /// differs from one whose strings were set to empty.
        /// </summary>
        private string mCodClasse;
        private string mDescrizione;
        private string mLivelloIspezione;
        private int mPunteggioMinimo;
        private int mMinimoForniture;
        private bool mQualificato;
        private bool mAmmetteRDO;
        private bool mAmmetteOrdini;
        private bool mNonRivalutare;
        private DateTime mFineValidita;

        #endregion

        #region public properties

        [DataMember]
        [Required]
        [Column(Name = "CodClasse")]
        public string CodClasse
        {
            get
            {
                return mCodClasse;
            }
            set
            {
                // The string comparison uses value equality, so assigning an equal string raises
                // no events. Null and an empty string count as different, so going from null to ""
                // does notify.
                if (mCodClasse != value)
                {
                    // Changing is raised before the field is assigned, so listeners can still read
                    // the old value. Changed follows once the new value is stored. The literal
                    // must be kept in step with the property name if the property is renamed.
                    RaiseNotifyPropertyChanging("CodClasse");
                    mCodClasse = value;
                    RaiseNotifyPropertyChanged("CodClasse");
                }
            }
        }

        [DataMember]
        [Required]
        [Column(Name = "Descrizione")]
        public string Descrizione
        {
            get
            {
                return mDescrizione;
            }
            set
            {
                if (mDescrizione != value)
                {
                    RaiseNotifyPropertyChanging("Descrizione");
                    mDescrizione = value;
                    RaiseNotifyPropertyChanged("Descrizione");
                }
            }
        }

        [DataMember]
        [Required]
        [Column(Name = "LivelloIspezione")]
        public string LivelloIspezione
        {
            get
            {
                return mLivelloIspezione;
            }
            set
            {
                if (mLivelloIspezione != value)
                {
                    RaiseNotifyPropertyChanging("LivelloIspezione");
                    mLivelloIspezione = value;
                    RaiseNotifyPropertyChanged("LivelloIspezione");
                }
            }
        }

        [DataMember]
        [Column(Name = "PunteggioMinimo")]
        public int PunteggioMinimo
        {
            get
            {
                return mPunteggioMinimo;
            }
            set
            {
                // Integers get no range check here, so a negative or zero threshold is stored and
                // notified like any other value.
                if (mPunteggioMinimo != value)
                {
                    RaiseNotifyPropertyChanging("PunteggioMinimo");
                    mPunteggioMinimo = value;
                    RaiseNotifyPropertyChanged("PunteggioMinimo");
                }
            }
        }

        [DataMember]
        [Column(Name = "MinimoForniture")]
        public int MinimoForniture
        {
            get
            {
                return mMinimoForniture;
            }
            set
            {
                if (mMinimoForniture != value)
                {
                    RaiseNotifyPropertyChanging("MinimoForniture");
                    mMinimoForniture = value;
                    RaiseNotifyPropertyChanged("MinimoForniture");
                }
            }
        }

        /// <summary>
        /// The flag setters follow the same compare-then-notify pattern. Toggling false to true and
        /// back produces two full Changing/Changed pairs.
        /// </summary>
        [DataMember]
        [Column(Name = "Qualificato")]
        public bool Qualificato
        {
            get
            {
                return mQualificato;
            }
            set
            {
                if (mQualificato != value)
                {
                    RaiseNotifyPropertyChanging("Qualificato");
                    mQualificato = value;
                    RaiseNotifyPropertyChanged("Qualificato");
                }
            }
        }

        [DataMember]
        [Column(Name = "AmmetteRDO")]
        public bool AmmetteRDO
        {
            get
            {
                return mAmmetteRDO;
            }
            set
            {
                if (mAmmetteRDO != value)
                {
                    RaiseNotifyPropertyChanging("AmmetteRDO");
                    mAmmetteRDO = value;
                    RaiseNotifyPropertyChanged("AmmetteRDO");
                }
            }
        }

        [DataMember]
        [Column(Name = "AmmetteOrdini")]
        public bool AmmetteOrdini
        {
            get
            {
                return mAmmetteOrdini;
            }
            set
            {
                if (mAmmetteOrdini != value)
                {
                    RaiseNotifyPropertyChanging("AmmetteOrdini");
                    mAmmetteOrdini = value;
                    RaiseNotifyPropertyChanged("AmmetteOrdini");
                }
            }
        }

        [DataMember]
        [Column(Name = "NonRivalutare")]
        public bool NonRivalutare
        {
            get
            {
                return mNonRivalutare;
            }
            set
            {
                if (mNonRivalutare != value)
                {
                    RaiseNotifyPropertyChanging("NonRivalutare");
                    mNonRivalutare = value;
                    RaiseNotifyPropertyChanged("NonRivalutare");
                }
            }
        }

        [DataMember]
        [Column(Name = "FineValidita")]
        public DateTime FineValidita
        {
            get
            {
                return mFineValidita;
            }
            set
            {
                // DateTime inequality compares ticks only and ignores Kind. A local value and a
                // UTC value with identical ticks count as equal, so the new one is neither stored
                // nor notified.
                if (mFineValidita != value)
                {
                    RaiseNotifyPropertyChanging("FineValidita");
                    mFineValidita = value;
                    RaiseNotifyPropertyChanged("FineValidita");
                }
            }
        }

        #endregion

        #region AbstractEntity implementation

        /// <summary>
        /// Leaves messageList untouched, so this override reports no validation messages for the
        /// entity.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
        }

        #endregion

    }
}
