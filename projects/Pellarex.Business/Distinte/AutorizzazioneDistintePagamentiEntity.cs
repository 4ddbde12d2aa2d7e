/*
 * Serializable view entity that carries the parameters of an authorization run over distinte. It
 * holds a distinta id, a date range, an authorization class, a bank, a class, the operation kind
 * and a TempTable1N holding the distinte to authorize. Each backed property raises a changing
 * notification, stores the value and raises a changed notification, but only when the new value
 * differs from the stored one. The six properties tagged with the Refresh DataParameter group form
 * one parameter set. EsercizioDistintaEDI can be set from outside only through
 * SetEsercizioDataDistinta.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.Common;

namespace Pellarex.Distinte
{
    /// <summary>
    /// The DataContract namespace is part of the serialized contract, so both ends must use the
    /// same one; changing it breaks exchange with peers that still use the old namespace.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.example/entity")]
    public class AutorizzazioneDistintePagamentiEntity : AbstractActionViewEntity
    {
        #region Membri Privati

        private int mIdDistinta;
        private DateTime mDaDataDistinta;
        private DateTime mADataDistinta;
        private string mClasseAutorizzazione;
        private int mBancaDitta;
        private string mClasse;
        private TipoOperazioneAutorizzazione mTipoOperazioneAutorizzazione;
        private TempTable1N mDistinteDaAutorizzare;

        #endregion

        #region implementazione Astratta

        /// <summary>
        /// Adds no messages to messageList, so no property value on this entity makes this method
        /// report an error.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        { }

        #endregion
        
        #region Proprietà Pubbliche

        [DataMember]
        [DataParameter(Group = "Refresh", Name = "IdDistinta")]
        public int IdDistinta
        {
            get { return mIdDistinta; }
            set 
            {
                // The guard skips both notifications when the value is unchanged, so reassigning
                // the current id raises no events.
                if (mIdDistinta != value)
                {
                    RaiseNotifyPropertyChanging("IdDistinta");
                    mIdDistinta = value;
                    RaiseNotifyPropertyChanged("IdDistinta");
                }
            }
        }

        /// <summary>
        /// DynamicDate names the first day of the year as the default here and the last day on
        /// ADataDistinta; neither setter compares the two dates, so a start after the end is stored
        /// as given.
        /// </summary>
        [DataMember]
        [DataParameter(Group = "Refresh", Name = "DaDataDistinta")]
        [DynamicDate(DefaultValue=DynamicDateValues.FirstDayOfYear)]
        public DateTime DaDataDistinta
        {
            get { return mDaDataDistinta; }
            set 
            {
                // DateTime inequality compares ticks only, so a value that differs just in Kind
                // counts as unchanged and is not stored.
                if (mDaDataDistinta != value)
                {
                    RaiseNotifyPropertyChanging("DaDataDistinta");
                    mDaDataDistinta = value;
                    RaiseNotifyPropertyChanged("DaDataDistinta");
                }
            }
        }

        [DataMember]
        [DynamicDate(DefaultValue = DynamicDateValues.LastDayOfYear)]
        [DataParameter(Group = "Refresh", Name = "ADataDistinta")]
        public DateTime ADataDistinta
        {
            get { return mADataDistinta; }
            set 
            {
                if (mADataDistinta != value)
                {
                    RaiseNotifyPropertyChanging("ADataDistinta");
                    mADataDistinta = value;
                    RaiseNotifyPropertyChanged("ADataDistinta");
                }
            }
        }

        [DataMember]
        [DataParameter(Group = "Refresh", Name = "ClasseAutorizzazione")]
        public string ClasseAutorizzazione
        {
            get { return mClasseAutorizzazione; }
            set
            {
                // String != compares contents ordinally, so a new instance with the same text
                // raises nothing, while a change in letter case does.
                if (mClasseAutorizzazione != value)
                {
                    RaiseNotifyPropertyChanging("ClasseAutorizzazione");
                    mClasseAutorizzazione = value;
                    RaiseNotifyPropertyChanged("ClasseAutorizzazione");
                }
            }
        }

        [DataMember]
        [DataParameter(Group = "Refresh", Name = "BancaDitta")]
        public int BancaDitta
        {
            get { return mBancaDitta; }
            set 
            {
                if (mBancaDitta != value)
                {
                    RaiseNotifyPropertyChanging("BancaDitta");
                    mBancaDitta = value;
                    RaiseNotifyPropertyChanged("BancaDitta");
                }
            }
        }

        [DataMember]
        [DataParameter(Group = "Refresh", Name = "Classe")]
        public string Classe
        {
            get { return mClasse; }
            set 
            {
                if (mClasse != value)
                {
                    RaiseNotifyPropertyChanging("Classe");
                    mClasse = value;
                    RaiseNotifyPropertyChanged("Classe");
                }
            }
        }

        /// <summary>
        /// Unlike the properties above, this one has no DataParameter attribute, so it is outside
        /// the Refresh group.
        /// </summary>
        [DataMember]
        public TipoOperazioneAutorizzazione TipoOperazioneAutorizzazione
        {
            get { return mTipoOperazioneAutorizzazione; }
            set 
            {
                if (mTipoOperazioneAutorizzazione != value)
                {
                    RaiseNotifyPropertyChanging("TipoOperazioneAutorizzazione");
                    mTipoOperazioneAutorizzazione = value;
                    RaiseNotifyPropertyChanged("TipoOperazioneAutorizzazione");
                }
            }
        }

        [DataMember]
        public TempTable1N DistinteDaAutorizzare
        {
            get { return mDistinteDaAutorizzare; }
            set 
            {
                // Only replacing the whole table raises the notifications; changes made inside the
                // existing table go through no setter here.
                if (mDistinteDaAutorizzare != value)
                {
                    RaiseNotifyPropertyChanging("DistinteDaAutorizzare");
                    mDistinteDaAutorizzare = value;
                    RaiseNotifyPropertyChanged("DistinteDaAutorizzare");
                }
            }
        }

        /// <summary>
        /// Operatore, UtenteLogin and RefreshSoloRateAutorizzate are auto-properties, so assigning
        /// them raises no change notification.
        /// </summary>
        [DataMember]
        public string Operatore
        {
            get;
            set;
        }

        [DataMember]
        public string UtenteLogin
        {
            get;
            set;
        }

        [DataMember]
        public Boolean RefreshSoloRateAutorizzate
        {
            get;
            set;
        }

        /// <summary>
        /// The protected setter leaves SetEsercizioDataDistinta as the only public way to assign
        /// this, and neither path raises a change notification.
        /// </summary>
        [DataMember]
        public Pellarex.Common.Esercizio EsercizioDistintaEDI
        {
            get;
            protected set;
        }

        #endregion Proprietà Pubbliche

        #region Metodi Pubblici

        /// <summary>
        /// Valorizzazione dell'EsercizioPiano Dell’EDI.
        /// </summary>
        public void SetEsercizioDataDistinta(Pellarex.Common.Esercizio esercizio)
        {
            // Stores the reference as passed, null included, with no check and no notification.
            EsercizioDistintaEDI = esercizio;
        }

        #endregion
    }
}
