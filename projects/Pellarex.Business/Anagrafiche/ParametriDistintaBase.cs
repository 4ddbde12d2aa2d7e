/*
 * Holds one set of parameter values as a serializable entity, with one private field behind each
 * public property, and each property tagged both as a data member and with a column name. Every
 * setter follows the same path: it compares the incoming value with the field and, only when they
 * differ, raises the inherited changing notification, writes the field, then raises the changed
 * notification, passing the property name as a string each time. No property reads or checks
 * another, so any mix of values is stored as given, including null strings and enum zero values.
 * There is no constructor, so every field starts at its type default until assigned.
 */
using System;
using Pellarex.EstroAF;
using Pellarex.Enum;
using System.Runtime.Serialization;

namespace Pellarex.Anagrafiche
{
    /// <summary>
    /// This namespace goes into every serialized element of this type, so both sides of an exchange
    /// must use the same value; changing it makes previously serialized data and existing clients
    /// no longer match the contract.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class ParametriDistintaBase : AbstractUpdatableEntity
    {
        
        /// <summary>
        /// Backs IdParametri; the field and the property have different names, so a search for one
        /// will not find the other.
        /// </summary>
        private int mIdParametriDistinta;
        private Boolean mIncrementoSeqAutomatico;
        /// <summary>
        /// A short, so IncrementoSequenza can only hold -32768 to 32767; an int wider than that
        /// needs an explicit cast to be assigned, and the cast would wrap the value.
        /// </summary>
        private short mIncrementoSequenza;
        private string mCausaleCaricoSemilavorati;
        private Boolean mCausaleCaricoSemilavorati_MovimentoDepADep;
        private string mDepositoCaricoSemilavorati;
        private string mCausaleScaricoSemilavorati;
        private Boolean mCausaleScaricoSemilavorati_MovimentoDepADep;
        private string mDepositoScaricoSemilavorati;
        private string mCausaleScaricoMateriePrime;
        private string mDepositoScaricoMateriePrime;
        /// <summary>
        /// Enum fields start at the member whose value is zero until a setter writes them.
        /// </summary>
        private TipoMovimentazioneSemilavorati mTipoMovimentazioneSemilavorati;
        private TipoMovimentazioneMateriePrime mTipoMovimentazioneMateriePrime;
        private TipoValorizzazioneProdottoFinitoSemilavorati mTipoValorizzazioneProdottoFinito;
        private TipoValorizzazioneProdottoFinitoSemilavorati mTipoValorizzazioneSemilavorati;
        private TipoValorizzazioneMateriePrime mTipoValorizzazioneMateriePrime;
        private TipoQuantitaDistinta mTipoQuantitaDistinta;
        private bool mControlloDuplicazioneFiglio;
        /// <summary>
        /// Starts at 0m until assigned; nothing in this class supplies another starting
        /// coefficient.
        /// </summary>
        private decimal mCoefficienteDefault;
        private bool mGestioneRevisioni;
        private bool mPredefinito;
        //NOTA: ModificaDescrizioneLegami per default è false
        private bool mModificaDescrizioneLegami; 
        private bool mModificaCostiFasi;

        /// <summary>
        /// The column name and the notification strings all read IdParametri while the field uses
        /// another name; the setter passes the name as text, so renaming the property alone would
        /// leave the notifications carrying the old name.
        /// </summary>
        [DataMember]
        [Column(Name = "IdParametri")]
        public int IdParametri
        {
            get { return mIdParametriDistinta; }
            set
            {
                // Because of this guard, assigning the value already held raises no notification:
                // a field still at 0 that is set to 0 stays silent, so listeners see only real
                // changes.
                if (mIdParametriDistinta != value)
                {
                    // The changing notification comes before the write, so a handler that reads
                    // the property still gets the old value; the changed notification comes after,
                    // when the new value is in place.
                    RaiseNotifyPropertyChanging("IdParametri");
                    mIdParametriDistinta = value;
                    RaiseNotifyPropertyChanged("IdParametri");
                }
            }
        }

        [DataMember]
        [Column(Name = "IncrementoSeqAutomatico")]
        public Boolean IncrementoSeqAutomatico
        {
            get { return mIncrementoSeqAutomatico; }
            set
            {
                if (mIncrementoSeqAutomatico != value)
                {
                    RaiseNotifyPropertyChanging("IncrementoSeqAutomatico");
                    mIncrementoSeqAutomatico = value;
                    RaiseNotifyPropertyChanged("IncrementoSeqAutomatico");
                }
            }
        }

        [DataMember]
        [Column(Name = "IncrementoSequenza")]
        public System.Int16 IncrementoSequenza
        {
            get { return mIncrementoSequenza; }
            set
            {
                if (mIncrementoSequenza != value)
                {
                    RaiseNotifyPropertyChanging("IncrementoSequenza");
                    // Stored as given; zero and negative increments are accepted, since the setter
                    // checks nothing but the change.
                    mIncrementoSequenza = value;
                    RaiseNotifyPropertyChanged("IncrementoSequenza");
                }
            }
        }


        /// <summary>
        /// Strings are compared by content with !=, so assigning a distinct string with the same
        /// characters is ignored, while going from null to an empty string, or changing letter
        /// case, counts as a change and raises both notifications.
        /// </summary>
        [DataMember]
        [Column(Name = "CodCauCaricoSL")]
        public System.String CausaleCaricoSemilavorati
        {
            get { return mCausaleCaricoSemilavorati; }
            set
            {
                if (mCausaleCaricoSemilavorati != value)
                {
                    RaiseNotifyPropertyChanging("CausaleCaricoSemilavorati");
                    mCausaleCaricoSemilavorati = value;
                    RaiseNotifyPropertyChanged("CausaleCaricoSemilavorati");
                }
            }
        }
        /// <summary>
        /// This flag has its own field and column, separate from CausaleCaricoSemilavorati; the
        /// setter does not tie the two, so either can be set without the other.
        /// </summary>
        [DataMember]
        [Column(Name = "CodCauCaricoSL_MovDepADep")]
        public Boolean CausaleCaricoSemilavorati_MovimentoDepADep
        {
            get { return mCausaleCaricoSemilavorati_MovimentoDepADep; }
            set
            {
                if (mCausaleCaricoSemilavorati_MovimentoDepADep != value)
                {
                    RaiseNotifyPropertyChanging("CausaleCaricoSemilavorati_MovimentoDepADep");
                    mCausaleCaricoSemilavorati_MovimentoDepADep = value;
                    RaiseNotifyPropertyChanged("CausaleCaricoSemilavorati_MovimentoDepADep");
                }
            }
        }
        /// <summary>
        /// As with the other string members, no trimming, length or null check is applied; whatever
        /// is assigned is what is stored and serialized.
        /// </summary>
        [DataMember]
        [Column(Name = "CodDepCaricoSL")]
        public System.String DepositoCaricoSemilavorati
        {
            get { return mDepositoCaricoSemilavorati; }
            set
            {
                if (mDepositoCaricoSemilavorati != value)
                {
                    RaiseNotifyPropertyChanging("DepositoCaricoSemilavorati");
                    mDepositoCaricoSemilavorati = value;
                    RaiseNotifyPropertyChanged("DepositoCaricoSemilavorati");
                }
            }
        }


        [DataMember]
        [Column(Name = "CodCauScaricoSL")]
        public System.String CausaleScaricoSemilavorati
        {
            get { return mCausaleScaricoSemilavorati; }
            set
            {
                if (mCausaleScaricoSemilavorati != value)
                {
                    RaiseNotifyPropertyChanging("CausaleScaricoSemilavorati");
                    mCausaleScaricoSemilavorati = value;
                    RaiseNotifyPropertyChanged("CausaleScaricoSemilavorati");
                }
            }
        }
        /// <summary>
        /// Mirrors the carico flag above for the scarico causale, and is just as independent of the
        /// causale string it sits next to.
        /// </summary>
        [DataMember]
        [Column(Name = "CodCauScaricoSL_MovDepADep")]
        public Boolean CausaleScaricoSemilavorati_MovimentoDepADep
        {
            get { return mCausaleScaricoSemilavorati_MovimentoDepADep; }
            set
            {
                if (mCausaleScaricoSemilavorati_MovimentoDepADep != value)
                {
                    RaiseNotifyPropertyChanging("CausaleScaricoSemilavorati_MovimentoDepADep");
                    mCausaleScaricoSemilavorati_MovimentoDepADep = value;
                    RaiseNotifyPropertyChanged("CausaleScaricoSemilavorati_MovimentoDepADep");
                }
            }
        }
        [DataMember]
        [Column(Name = "CodDepScaricoSL")]
        public System.String DepositoScaricoSemilavorati
        {
            get { return mDepositoScaricoSemilavorati; }
            set
            {
                if (mDepositoScaricoSemilavorati != value)
                {
                    RaiseNotifyPropertyChanging("DepositoScaricoSemilavorati");
                    mDepositoScaricoSemilavorati = value;
                    RaiseNotifyPropertyChanged("DepositoScaricoSemilavorati");
                }
            }
        }

        [DataMember]
        [Column(Name = "CodCauScaricoMP")]
        public System.String CausaleScaricoMateriePrime
        {
            get { return mCausaleScaricoMateriePrime; }
            set
            {
                if (mCausaleScaricoMateriePrime != value)
                {
                    RaiseNotifyPropertyChanging("CausaleScaricoMateriePrime");
                    mCausaleScaricoMateriePrime = value;
                    RaiseNotifyPropertyChanged("CausaleScaricoMateriePrime");
                }
            }
        }
        [DataMember]
        [Column(Name = "CodDepScaricoMP")]
        public System.String DepositoScaricoMateriePrime
        {
            get { return mDepositoScaricoMateriePrime; }
            set
            {
                if (mDepositoScaricoMateriePrime != value)
                {
                    RaiseNotifyPropertyChanging("DepositoScaricoMateriePrime");
                    mDepositoScaricoMateriePrime = value;
                    RaiseNotifyPropertyChanged("DepositoScaricoMateriePrime");
                }
            }
        }

        /// <summary>
        /// The inequality compares the underlying numbers, so an integer cast to this enum type is
        /// stored even when it matches no declared member.
        /// </summary>
        [DataMember]
        [Column(Name = "TipoMovSL")]
        public TipoMovimentazioneSemilavorati TipoMovimentazioneSemilavorati
        {
            get { return mTipoMovimentazioneSemilavorati; }
            set
            {
                if (mTipoMovimentazioneSemilavorati != value)
                {
                    RaiseNotifyPropertyChanging("TipoMovimentazioneSemilavorati");
                    mTipoMovimentazioneSemilavorati = value;
                    RaiseNotifyPropertyChanged("TipoMovimentazioneSemilavorati");
                }
            }
        }

        [DataMember]
        [Column(Name = "TipoMovMP")]
        public TipoMovimentazioneMateriePrime TipoMovimentazioneMateriePrime
        {
            get { return mTipoMovimentazioneMateriePrime; }
            set
            {
                if (mTipoMovimentazioneMateriePrime != value)
                {
                    RaiseNotifyPropertyChanging("TipoMovimentazioneMateriePrime");
                    mTipoMovimentazioneMateriePrime = value;
                    RaiseNotifyPropertyChanged("TipoMovimentazioneMateriePrime");
                }
            }
        }

        /// <summary>
        /// This property and TipoValorizzazioneSemilavorati share one enum type but keep their own
        /// fields, columns and notification names, so assigning one leaves the other untouched.
        /// </summary>
        [DataMember]
        [Column(Name = "TipoValCostoPF")]
        public TipoValorizzazioneProdottoFinitoSemilavorati TipoValorizzazioneProdottoFinito
        {
            get { return mTipoValorizzazioneProdottoFinito; }
            set
            {
                if (mTipoValorizzazioneProdottoFinito != value)
                {
                    RaiseNotifyPropertyChanging("TipoValorizzazioneProdottoFinito");
                    mTipoValorizzazioneProdottoFinito = value;
                    RaiseNotifyPropertyChanged("TipoValorizzazioneProdottoFinito");
                }
            }
        }

        [DataMember]
        [Column(Name = "TipoValCostoSL")]
        public TipoValorizzazioneProdottoFinitoSemilavorati TipoValorizzazioneSemilavorati
        {
            get { return mTipoValorizzazioneSemilavorati; }
            set
            {
                if (mTipoValorizzazioneSemilavorati != value)
                {
                    RaiseNotifyPropertyChanging("TipoValorizzazioneSemilavorati");
                    mTipoValorizzazioneSemilavorati = value;
                    RaiseNotifyPropertyChanged("TipoValorizzazioneSemilavorati");
                }
            }
        }

        /// <summary>
        /// The column name given here differs in form from the property name; keep the attribute
        /// value as written when renaming the property.
        /// </summary>
        [DataMember]
        [Column(Name = "TipoValCostoMPSL")]
        public TipoValorizzazioneMateriePrime TipoValorizzazioneMateriePrime
        {
            get { return mTipoValorizzazioneMateriePrime; }
            set
            {
                if (mTipoValorizzazioneMateriePrime != value)
                {
                    RaiseNotifyPropertyChanging("TipoValorizzazioneMateriePrime");
                    mTipoValorizzazioneMateriePrime = value;
                    RaiseNotifyPropertyChanged("TipoValorizzazioneMateriePrime");
                }
            }
        }

        [DataMember]
        [Column(Name = "TipoQta")]
        public TipoQuantitaDistinta TipoQuantitaDistinta
        {
            get { return mTipoQuantitaDistinta; }
            set
            {
                if (mTipoQuantitaDistinta != value)
                {
                    RaiseNotifyPropertyChanging("TipoQuantitaDistinta");
                    mTipoQuantitaDistinta = value;
                    RaiseNotifyPropertyChanged("TipoQuantitaDistinta");
                }
            }
        }


        /// <summary>
        /// The class itself never reads this flag; whatever checking it stands for happens outside
        /// these setters.
        /// </summary>
        [DataMember]
        [Column(Name = "ControlloDuplicazioneFiglio")]
        public Boolean ControlloDuplicazioneFiglio
        {
            get { return mControlloDuplicazioneFiglio; }
            set
            {
                if (mControlloDuplicazioneFiglio != value)
                {
                    RaiseNotifyPropertyChanging("ControlloDuplicazioneFiglio");
                    mControlloDuplicazioneFiglio = value;
                    RaiseNotifyPropertyChanged("ControlloDuplicazioneFiglio");
                }
            }
        }


        /// <summary>
        /// The column name is spelled differently from the property name; renaming the property
        /// leaves the attribute value, and so the column it names, unchanged.
        /// </summary>
        [DataMember]
        [Column(Name = "CoefficenteDefault")]
        public System.Decimal CoefficienteDefault
        {
            get { return mCoefficienteDefault; }
            set
            {
                // Decimals compare by numeric value, not scale: with 1.0m held, assigning 1.00m
                // counts as equal, so no notification fires and the stored value keeps its single
                // decimal place.
                if (mCoefficienteDefault != value)
                {
                    RaiseNotifyPropertyChanging("CoefficienteDefault");
                    mCoefficienteDefault = value;
                    RaiseNotifyPropertyChanged("CoefficienteDefault");
                }
            }
        }


        [DataMember]
        [Column(Name = "GestioneRevisioni")]
        public Boolean GestioneRevisioni
        {
            get { return mGestioneRevisioni; }
            set
            {
                if (mGestioneRevisioni != value)
                {
                    RaiseNotifyPropertyChanging("GestioneRevisioni");
                    mGestioneRevisioni = value;
                    RaiseNotifyPropertyChanged("GestioneRevisioni");
                }
            }
        }


        /// <summary>
        /// A plain flag on this one instance; the setter does not look at other instances, so
        /// nothing here keeps several parameter sets from being marked Predefinito at once.
        /// </summary>
        [DataMember]
        [Column(Name = "Predefinito")]
        public Boolean Predefinito
        {
            get { return mPredefinito; }
            set
            {
                if (mPredefinito != value)
                {
                    RaiseNotifyPropertyChanging("Predefinito");
                    mPredefinito = value;
                    RaiseNotifyPropertyChanged("Predefinito");
                }
            }
        }


        [DataMember]
        [Column(Name = "ModificaDescrizioneLegami")]
        public Boolean ModificaDescrizioneLegami
        {
            get { return mModificaDescrizioneLegami; }
            set
            {
                if (mModificaDescrizioneLegami != value)
                {
                    RaiseNotifyPropertyChanging("ModificaDescrizioneLegami");
                    mModificaDescrizioneLegami = value;
                    RaiseNotifyPropertyChanged("ModificaDescrizioneLegami");
                }
            }
        }


        /// <summary>
        /// Adding a setting means repeating this shape: a field, a property carrying both
        /// attributes, and a setter whose two notification strings equal the property name.
        /// </summary>
        [DataMember]
        [Column(Name = "ModificaCostiFasi")]
        public Boolean ModificaCostiFasi
        {
            get { return mModificaCostiFasi; }
            set
            {
                if (mModificaCostiFasi != value)
                {
                    RaiseNotifyPropertyChanging("ModificaCostiFasi");
                    mModificaCostiFasi = value;
                    RaiseNotifyPropertyChanged("ModificaCostiFasi");
                }
            }
        }
    

    }

}
