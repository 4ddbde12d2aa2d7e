/*
 * Carries a set of filter values together with sixteen paged detail sets and five setting values,
 * exchanged as a serializable data contract. The filter values are the properties tagged with
 * DataParameter in group Refresh; the sixteen AbstractPagedData properties come in a Costo and a
 * Ricavo variant for each of eight categories. Every hand-written setter follows one sequence:
 * compare the incoming value with the stored one, then raise the changing notification, assign,
 * and raise the changed notification, and it does nothing when the values are equal. The five
 * trailing auto-properties skip that sequence entirely, and validation adds nothing beyond the
 * base class.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using Pellarex.Enum;

namespace Pellarex.Analitica //4.1.0.0
{
    /// <summary>
    /// The DataContract namespace becomes part of the serialized form, so changing it breaks any
    /// peer that still expects the current one. Every public property below is marked DataMember,
    /// so all of them travel when the object is serialized.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class CruscottoOperativoCommessaAvanzatoEntity : AbstractDataViewEntity
    {
        #region Ctor


        /// <summary>
        /// The empty constructor leaves every field at its default: strings and paged data null,
        /// Anagrafica 0, both dates DateTime.MinValue, the flags false and the enums at the value
        /// 0. A DataContractSerializer does not run constructors when it rebuilds an object, so
        /// logic placed here would not run on the receiving side.
        /// </summary>
        public CruscottoOperativoCommessaAvanzatoEntity()
        {

        }

        #endregion

        #region Private properties

        /// <summary>
        /// In this class each backing field is assigned only inside its own property setter, which
        /// keeps a notification pair attached to every real change; writing a field directly would
        /// change state silently.
        /// </summary>
        string mCommessa;
        string mSottocommessa;
        string mLineaProdotto;
        string mLineaBusiness;
        /// <summary>
        /// Backing value for Anagrafica; 0 is both the default and an ordinary int, so this class
        /// cannot tell an unset filter from an explicit 0.
        /// </summary>
        int mAnagrafica;
        /// <summary>
        /// Bounds of a registration date range. Nothing here requires Dal to be on or before Al,
        /// and a bound that was never set stays DateTime.MinValue.
        /// </summary>
        DateTime mDataRegistrazioneDal;
        DateTime mDataRegistrazioneAl;
        /// <summary>
        /// Three independent flags; no setter looks at the others, so any combination is accepted,
        /// including all three true or all three false.
        /// </summary>
        bool mAperti;
        bool mChiusi;
        bool mParziali;
        string mCausale;
        string mArticoloDal;
        string mArticoloAl;
        TipoControparte mTipoControparte;
        /// <summary>
        /// Sixteen detail slots, two per category (Costo, then Ricavo) across eight categories.
        /// None has a DataParameter, so they sit outside the Refresh group, and all start as null.
        /// </summary>
        AbstractPagedData mDettaglioMovimentiGenericiCosto;
        AbstractPagedData mDettaglioMovimentiGenericiRicavo;
        AbstractPagedData mDettaglioMovimentiManodoperaCosto;
        AbstractPagedData mDettaglioMovimentiManodoperaRicavo;
        AbstractPagedData mDettaglioMovimentiManodoperaEsternaCosto;
        AbstractPagedData mDettaglioMovimentiManodoperaEsternaRicavo;
        AbstractPagedData mDettaglioMovimentiMatAcquistatiCosto;
        AbstractPagedData mDettaglioMovimentiMatAcquistatiRicavo;
        AbstractPagedData mDettaglioMovimentiMatRilevatiCosto;
        AbstractPagedData mDettaglioMovimentiMatRilevatiRicavo;
        AbstractPagedData mDettaglioMovimentiServiziCosto;
        AbstractPagedData mDettaglioMovimentiServiziRicavo;
        AbstractPagedData mDettaglioMovimentiLavInterneCosto;
        AbstractPagedData mDettaglioMovimentiLavInterneRicavo;
        AbstractPagedData mDettaglioMovimentiLavEsterneCosto;
        AbstractPagedData mDettaglioMovimentiLavEsterneRicavo;

        #endregion

        #region Named Columns

        /// <summary>
        /// Commessa is the only property carrying Required. OnIsValid only defers to the base
        /// class, so any check of that attribute happens outside this class.
        /// </summary>
        [DataMember]
        [Required]
        [DataParameter(Group = "Refresh", Name = "Commessa")]
        public string Commessa
        {
            get
            {
                return mCommessa;
            }
            // Every hand-written setter in this class uses this pattern. The != test suppresses
            // both notifications when nothing changes. Changing fires before the assignment, so a
            // handler can still read the old value, and Changed fires after it. Example: assigning
            // the code Commessa already holds raises nothing, while going from null to a new code
            // raises each event once. Strings compare by content, so an equal string held in a
            // different instance also raises nothing.
            set
            {
                if (mCommessa != value)
                {
                    // The notification name is a string literal that must match the property name
                    // exactly; the compiler does not check it, so a rename must update both
                    // literals.
                    RaiseNotifyPropertyChanging("Commessa");
                    mCommessa = value;
                    RaiseNotifyPropertyChanged("Commessa");
                }
            }
        }

        [DataMember]
        [DataParameter(Group = "Refresh", Name = "Sottocommessa")]
        public string Sottocommessa
        {
            get
            {
                return mSottocommessa;
            }
            set
            {
                if (mSottocommessa != value)
                {
                    RaiseNotifyPropertyChanging("Sottocommessa");
                    mSottocommessa = value;
                    RaiseNotifyPropertyChanged("Sottocommessa");
                }
            }
        }

        [DataMember]
        [DataParameter(Group = "Refresh", Name = "LineaProdotto")]
        public string LineaProdotto
        {
            get
            {
                return mLineaProdotto;
            }
            set
            {
                if (mLineaProdotto != value)
                {
                    RaiseNotifyPropertyChanging("LineaProdotto");
                    mLineaProdotto = value;
                    RaiseNotifyPropertyChanged("LineaProdotto");
                }
            }
        }

        [DataMember]
        [DataParameter(Group = "Refresh", Name = "LineaBusiness")]
        public string LineaBusiness
        {
            get
            {
                return mLineaBusiness;
            }
            set
            {
                if (mLineaBusiness != value)
                {
                    RaiseNotifyPropertyChanging("LineaBusiness");
                    mLineaBusiness = value;
                    RaiseNotifyPropertyChanged("LineaBusiness");
                }
            }
        }

        /// <summary>
        /// The DataParameter name here is IdAnagrafica, while the property and its notification
        /// name are Anagrafica. The two are not derived from each other, so a rename of one leaves
        /// the other unchanged.
        /// </summary>
        [DataMember]
        [DataParameter(Group = "Refresh", Name = "IdAnagrafica")]
        public int Anagrafica
        {
            get
            {
                return mAnagrafica;
            }
            set
            {
                if (mAnagrafica != value)
                {
                    RaiseNotifyPropertyChanging("Anagrafica");
                    mAnagrafica = value;
                    RaiseNotifyPropertyChanged("Anagrafica");
                }
            }
        }

        [DataMember]
        [DataParameter(Group = "Refresh", Name = "DataRegistrazioneDal")]
        public DateTime DataRegistrazioneDal
        {
            get
            {
                return mDataRegistrazioneDal;
            }
            set
            {
                // DateTime != compares ticks only and ignores Kind. Assigning a value with the
                // same ticks but a different Kind, such as Local instead of Utc, counts as no
                // change: no event fires and the stored Kind stays as it was.
                if (mDataRegistrazioneDal != value)
                {
                    RaiseNotifyPropertyChanging("DataRegistrazioneDal");
                    mDataRegistrazioneDal = value;
                    RaiseNotifyPropertyChanged("DataRegistrazioneDal");
                }
            }
        }

        /// <summary>
        /// Upper bound of the range. Like Dal, it stays DateTime.MinValue until set, and setting
        /// one bound never adjusts or checks the other.
        /// </summary>
        [DataMember]
        [DataParameter(Group = "Refresh", Name = "DataRegistrazioneAl")]
        public DateTime DataRegistrazioneAl
        {
            get
            {
                return mDataRegistrazioneAl;
            }
            set
            {
                if (mDataRegistrazioneAl != value)
                {
                    RaiseNotifyPropertyChanging("DataRegistrazioneAl");
                    mDataRegistrazioneAl = value;
                    RaiseNotifyPropertyChanged("DataRegistrazioneAl");
                }
            }
        }

        /// <summary>
        /// Setting a flag to the value it already has raises nothing. Flipping it raises the pair
        /// once, whatever the other two flags hold.
        /// </summary>
        [DataMember]
        [DataParameter(Group = "Refresh", Name = "Aperti")]
        public bool Aperti
        {
            get
            {
                return mAperti;
            }
            set
            {
                if (mAperti != value)
                {
                    RaiseNotifyPropertyChanging("Aperti");
                    mAperti = value;
                    RaiseNotifyPropertyChanged("Aperti");
                }
            }
        }

        [DataMember]
        [DataParameter(Group = "Refresh", Name = "Chiusi")]
        public bool Chiusi
        {
            get
            {
                return mChiusi;
            }
            set
            {
                if (mChiusi != value)
                {
                    RaiseNotifyPropertyChanging("Chiusi");
                    mChiusi = value;
                    RaiseNotifyPropertyChanged("Chiusi");
                }
            }
        }

        [DataMember]
        [DataParameter(Group = "Refresh", Name = "Parziali")]
        public bool Parziali
        {
            get
            {
                return mParziali;
            }
            set
            {
                if (mParziali != value)
                {
                    RaiseNotifyPropertyChanging("Parziali");
                    mParziali = value;
                    RaiseNotifyPropertyChanged("Parziali");
                }
            }
        }

        [DataMember]
        [DataParameter(Group = "Refresh", Name = "Causale")]
        public string Causale
        {
            get
            {
                return mCausale;
            }
            set
            {
                if (mCausale != value)
                {
                    RaiseNotifyPropertyChanging("Causale");
                    mCausale = value;
                    RaiseNotifyPropertyChanged("Causale");
                }
            }
        }

        /// <summary>
        /// ArticoloDal and ArticoloAl form a string range. No ordering between them is checked
        /// here, and null is accepted for either bound.
        /// </summary>
        [DataMember]
        [DataParameter(Group = "Refresh", Name = "ArticoloDal")]
        public string ArticoloDal
        {
            get
            {
                return mArticoloDal;
            }
            set
            {
                if (mArticoloDal != value)
                {
                    RaiseNotifyPropertyChanging("ArticoloDal");
                    mArticoloDal = value;
                    RaiseNotifyPropertyChanged("ArticoloDal");
                }
            }
        }

        [DataMember]
        [DataParameter(Group = "Refresh", Name = "ArticoloAl")]
        public string ArticoloAl
        {
            get
            {
                return mArticoloAl;
            }
            set
            {
                if (mArticoloAl != value)
                {
                    RaiseNotifyPropertyChanging("ArticoloAl");
                    mArticoloAl = value;
                    RaiseNotifyPropertyChanged("ArticoloAl");
                }
            }
        }

        /// <summary>
        /// Enum comparison works on the underlying integer, so any integer cast to TipoControparte
        /// is stored and notified, whether or not it matches a named member.
        /// </summary>
        [DataMember]
        [DataParameter(Group = "Refresh", Name = "TipoControparte")]
        public TipoControparte TipoControparte
        {
            get
            {
                return mTipoControparte;
            }
            set
            {
                if (mTipoControparte != value)
                {
                    RaiseNotifyPropertyChanging("TipoControparte");
                    mTipoControparte = value;
                    RaiseNotifyPropertyChanged("TipoControparte");
                }
            }
        }

        /// <summary>
        /// First of the sixteen paged-data properties. They share the notify-on-change setter but
        /// carry no DataParameter, so they are not part of the Refresh group.
        /// </summary>
        [DataMember]
        public AbstractPagedData DettaglioMovimentiGenericiCosto
        {
            get
            {
                return mDettaglioMovimentiGenericiCosto;
            }
            set
            {
                // For this class type, != means whatever AbstractPagedData defines. Without an
                // operator overload it compares references, so assigning a different page object
                // with identical contents still raises both notifications.
                if (mDettaglioMovimentiGenericiCosto != value)
                {
                    RaiseNotifyPropertyChanging("DettaglioMovimentiGenericiCosto");
                    mDettaglioMovimentiGenericiCosto = value;
                    RaiseNotifyPropertyChanged("DettaglioMovimentiGenericiCosto");
                }
            }
        }

        /// <summary>
        /// Ricavo partner of the Costo property above. Each of the eight categories has such a
        /// pair, and the two names differ only in their suffix.
        /// </summary>
        [DataMember]
        public AbstractPagedData DettaglioMovimentiGenericiRicavo
        {
            get
            {
                return mDettaglioMovimentiGenericiRicavo;
            }
            set
            {
                if (mDettaglioMovimentiGenericiRicavo != value)
                {
                    RaiseNotifyPropertyChanging("DettaglioMovimentiGenericiRicavo");
                    mDettaglioMovimentiGenericiRicavo = value;
                    RaiseNotifyPropertyChanged("DettaglioMovimentiGenericiRicavo");
                }
            }
        }

        [DataMember]
        public AbstractPagedData DettaglioMovimentiManodoperaCosto
        {
            get
            {
                return mDettaglioMovimentiManodoperaCosto;
            }
            set
            {
                if (mDettaglioMovimentiManodoperaCosto != value)
                {
                    RaiseNotifyPropertyChanging("DettaglioMovimentiManodoperaCosto");
                    mDettaglioMovimentiManodoperaCosto = value;
                    RaiseNotifyPropertyChanged("DettaglioMovimentiManodoperaCosto");
                }
            }
        }

        [DataMember]
        public AbstractPagedData DettaglioMovimentiManodoperaRicavo
        {
            get
            {
                return mDettaglioMovimentiManodoperaRicavo;
            }
            set
            {
                if (mDettaglioMovimentiManodoperaRicavo != value)
                {
                    RaiseNotifyPropertyChanging("DettaglioMovimentiManodoperaRicavo");
                    mDettaglioMovimentiManodoperaRicavo = value;
                    RaiseNotifyPropertyChanged("DettaglioMovimentiManodoperaRicavo");
                }
            }
        }

        /// <summary>
        /// This pair shares the Manodopera prefix with the pair above, so each notification literal
        /// must carry the full name, including Esterna, to reach the right listeners.
        /// </summary>
        [DataMember]
        public AbstractPagedData DettaglioMovimentiManodoperaEsternaCosto
        {
            get
            {
                return mDettaglioMovimentiManodoperaEsternaCosto;
            }
            set
            {
                if (mDettaglioMovimentiManodoperaEsternaCosto != value)
                {
                    RaiseNotifyPropertyChanging("DettaglioMovimentiManodoperaEsternaCosto");
                    mDettaglioMovimentiManodoperaEsternaCosto = value;
                    RaiseNotifyPropertyChanged("DettaglioMovimentiManodoperaEsternaCosto");
                }
            }
        }

        [DataMember]
        public AbstractPagedData DettaglioMovimentiManodoperaEsternaRicavo
        {
            get
            {
                return mDettaglioMovimentiManodoperaEsternaRicavo;
            }
            set
            {
                if (mDettaglioMovimentiManodoperaEsternaRicavo != value)
                {
                    RaiseNotifyPropertyChanging("DettaglioMovimentiManodoperaEsternaRicavo");
                    mDettaglioMovimentiManodoperaEsternaRicavo = value;
                    RaiseNotifyPropertyChanged("DettaglioMovimentiManodoperaEsternaRicavo");
                }
            }
        }

        /// <summary>
        /// MatAcquistati and the MatRilevati pair below are separate slots with their own
        /// notifications; filling one never touches the other.
        /// </summary>
        [DataMember]
        public AbstractPagedData DettaglioMovimentiMatAcquistatiCosto
        {
            get
            {
                return mDettaglioMovimentiMatAcquistatiCosto;
            }
            set
            {
                if (mDettaglioMovimentiMatAcquistatiCosto != value)
                {
                    RaiseNotifyPropertyChanging("DettaglioMovimentiMatAcquistatiCosto");
                    mDettaglioMovimentiMatAcquistatiCosto = value;
                    RaiseNotifyPropertyChanged("DettaglioMovimentiMatAcquistatiCosto");
                }
            }
        }

        [DataMember]
        public AbstractPagedData DettaglioMovimentiMatAcquistatiRicavo
        {
            get
            {
                return mDettaglioMovimentiMatAcquistatiRicavo;
            }
            set
            {
                if (mDettaglioMovimentiMatAcquistatiRicavo != value)
                {
                    RaiseNotifyPropertyChanging("DettaglioMovimentiMatAcquistatiRicavo");
                    mDettaglioMovimentiMatAcquistatiRicavo = value;
                    RaiseNotifyPropertyChanged("DettaglioMovimentiMatAcquistatiRicavo");
                }
            }
        }

        [DataMember]
        public AbstractPagedData DettaglioMovimentiMatRilevatiCosto
        {
            get
            {
                return mDettaglioMovimentiMatRilevatiCosto;
            }
            set
            {
                if (mDettaglioMovimentiMatRilevatiCosto != value)
                {
                    RaiseNotifyPropertyChanging("DettaglioMovimentiMatRilevatiCosto");
                    mDettaglioMovimentiMatRilevatiCosto = value;
                    RaiseNotifyPropertyChanged("DettaglioMovimentiMatRilevatiCosto");
                }
            }
        }

        [DataMember]
        public AbstractPagedData DettaglioMovimentiMatRilevatiRicavo
        {
            get
            {
                return mDettaglioMovimentiMatRilevatiRicavo;
            }
            set
            {
                if (mDettaglioMovimentiMatRilevatiRicavo != value)
                {
                    RaiseNotifyPropertyChanging("DettaglioMovimentiMatRilevatiRicavo");
                    mDettaglioMovimentiMatRilevatiRicavo = value;
                    RaiseNotifyPropertyChanged("DettaglioMovimentiMatRilevatiRicavo");
                }
            }
        }

        /// <summary>
        /// The Servizi pair follows the same rule: null is accepted, and replacing a null page with
        /// a real one, or the reverse, raises both events.
        /// </summary>
        [DataMember]
        public AbstractPagedData DettaglioMovimentiServiziCosto
        {
            get
            {
                return mDettaglioMovimentiServiziCosto;
            }
            set
            {
                if (mDettaglioMovimentiServiziCosto != value)
                {
                    RaiseNotifyPropertyChanging("DettaglioMovimentiServiziCosto");
                    mDettaglioMovimentiServiziCosto = value;
                    RaiseNotifyPropertyChanged("DettaglioMovimentiServiziCosto");
                }
            }
        }

        [DataMember]
        public AbstractPagedData DettaglioMovimentiServiziRicavo
        {
            get
            {
                return mDettaglioMovimentiServiziRicavo;
            }
            set
            {
                if (mDettaglioMovimentiServiziRicavo != value)
                {
                    RaiseNotifyPropertyChanging("DettaglioMovimentiServiziRicavo");
                    mDettaglioMovimentiServiziRicavo = value;
                    RaiseNotifyPropertyChanged("DettaglioMovimentiServiziRicavo");
                }
            }
        }

        /// <summary>
        /// LavInterne and LavEsterne close the paged list. Clearing any page to null from a
        /// non-null value counts as a change and notifies.
        /// </summary>
        [DataMember]
        public AbstractPagedData DettaglioMovimentiLavInterneCosto
        {
            get
            {
                return mDettaglioMovimentiLavInterneCosto;
            }
            set
            {
                if (mDettaglioMovimentiLavInterneCosto != value)
                {
                    RaiseNotifyPropertyChanging("DettaglioMovimentiLavInterneCosto");
                    mDettaglioMovimentiLavInterneCosto = value;
                    RaiseNotifyPropertyChanged("DettaglioMovimentiLavInterneCosto");
                }
            }
        }

        [DataMember]
        public AbstractPagedData DettaglioMovimentiLavInterneRicavo
        {
            get
            {
                return mDettaglioMovimentiLavInterneRicavo;
            }
            set
            {
                if (mDettaglioMovimentiLavInterneRicavo != value)
                {
                    RaiseNotifyPropertyChanging("DettaglioMovimentiLavInterneRicavo");
                    mDettaglioMovimentiLavInterneRicavo = value;
                    RaiseNotifyPropertyChanged("DettaglioMovimentiLavInterneRicavo");
                }
            }
        }

        [DataMember]
        public AbstractPagedData DettaglioMovimentiLavEsterneCosto
        {
            get
            {
                return mDettaglioMovimentiLavEsterneCosto;
            }
            set
            {
                if (mDettaglioMovimentiLavEsterneCosto != value)
                {
                    RaiseNotifyPropertyChanging("DettaglioMovimentiLavEsterneCosto");
                    mDettaglioMovimentiLavEsterneCosto = value;
                    RaiseNotifyPropertyChanged("DettaglioMovimentiLavEsterneCosto");
                }
            }
        }

        [DataMember]
        public AbstractPagedData DettaglioMovimentiLavEsterneRicavo
        {
            get
            {
                return mDettaglioMovimentiLavEsterneRicavo;
            }
            set
            {
                if (mDettaglioMovimentiLavEsterneRicavo != value)
                {
                    RaiseNotifyPropertyChanging("DettaglioMovimentiLavEsterneRicavo");
                    mDettaglioMovimentiLavEsterneRicavo = value;
                    RaiseNotifyPropertyChanged("DettaglioMovimentiLavEsterneRicavo");
                }
            }
        }

        /// <summary>
        /// From here on the properties are auto-implemented. They serialize like the rest, but
        /// assigning them raises no change notification, so listeners that rely on those events
        /// never see these values change.
        /// </summary>
        [DataMember]
        public bool GestioneLineaProdotto
        {
            get;
            set;
        }

        [DataMember]
        public bool GestioneLineaBusiness
        {
            get;
            set;
        }

        /// <summary>
        /// TipoRipartoCausaleAnalitica and TipoRipartoCommessa are enum values with no
        /// DataParameter; after construction they hold the enum value 0.
        /// </summary>
        [DataMember]
        public TipoRipartoAnalitico TipoRipartoCausaleAnalitica
        {
            get;
            set;
        }

        [DataMember]
        public TipoRipartoCdcCom TipoRipartoCommessa
        {
            get;
            set;
        }

        /// <summary>
        /// VisualizzaProvvisorie defaults to false. Like the other auto-properties, it is neither a
        /// Refresh parameter nor notified on change.
        /// </summary>
        [DataMember]
        public bool VisualizzaProvvisorie
        {
            get;
            set;
        }

        #endregion

        #region AbstractDataView implementation

        /// <summary>
        /// Adds no check of its own: the same MessageList goes straight to the base, so every
        /// message it receives comes from the base implementation.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
            base.OnIsValid(messageList);
        }

        #endregion
    }
}
