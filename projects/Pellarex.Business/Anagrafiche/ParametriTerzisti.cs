/*
 * Holds one set of parameter values as a serializable entity, with one private field behind each
 * public property and each property tagged as a data member with a column name. Every setter runs
 * the same sequence: it compares the incoming value with the field and, only when they differ,
 * raises the inherited changing notification, writes the field and raises the changed
 * notification, naming the property by a string literal. The properties do not depend on each
 * other and no setter validates its input, so null strings, zero ids and any enum value are stored
 * as given.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using Pellarex.Enum;

namespace Pellarex.Anagrafiche
{
    /// <summary>
    /// Uses the same contract namespace as the other parameter entity, so both types serialize
    /// under one namespace and are told apart by their contract names, which default to the class
    /// names.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class ParametriTerzisti : AbstractUpdatableEntity
    {
        /// <summary>
        /// Backs IdParametri, whose name differs both from this field and from its column
        /// IdParametriTerzista.
        /// </summary>
        private int mIdParametriTerzisti;
        private string mCausaleUscitaMateriePrime;
        private string mCausaleScaricoMateriePrime;
        private string mCausaleEntrataMateriePrime;
        private string mCausaleCaricoProdottoFinito;
        private string mCausaleCaricoMateriePrimeDaReso;
        private string mCausaleScaricoMateriePrimeDaReso;
        private string mDepositoCaricoMateriePrimeDaReso;
        private TipoValorizzazioneProdottoFinitoSemilavorati mTipoValorizzazioneProdottoFinito;
        private TipoValorizzazioneMateriePrime mTipoValorizzazioneMateriePrime;
        private bool mValorizzazioneConsuntivoProdottoFinito;
        private bool mPredefinito;
        private bool mGeneraAnaliticaComTerz;
        private bool mConsideraDepositoTerzistaIndirizziSpedizioneMerce;
        private string mCausaleUtilizzoMaterialiPrelievo;
        private string mCausaleScaricoChiusuraSaldo;
        private string mCausaleCaricoProdottiFinitiContoLavoro;
        private string mCausaleScaricoMaterialiContoLavoro;
        /// <summary>
        /// These four ints start at 0 when not assigned; the class gives 0 no special meaning and
        /// does not check that an id refers to anything.
        /// </summary>
        private int mIdCoordinataXTerzista;
        private int mIdCoordinataYTerzista;
        private int mIdCoordinataZTerzista;
        private int mIdCoordinataWTerzista;
        /// <summary>
        /// Backs the property whose column is named TipoGenerazioneAnalitica, so searching the
        /// columns by the property name will not find it.
        /// </summary>
        private TipoGenerazioneMovimentoAna mTipoGenerazioneMovimentoAna;

        #region Properties
        /// <summary>
        /// IdParametri maps to column IdParametriTerzista, while both notification strings carry
        /// the property name; the setter passes that name as text, so a rename of the property must
        /// update the literals too.
        /// </summary>
        [DataMember]
        [Column(Name = "IdParametriTerzista")]
        public Int32 IdParametri
        {
            get { return mIdParametriTerzisti; }
            set
            {
                // Equal values skip both notifications: setting 5 on a field already holding 5
                // does nothing observable.
                if (mIdParametriTerzisti != value)
                {
                    // The changing notification runs before the write, so a handler still reads
                    // the old value; the changed notification runs after it.
                    RaiseNotifyPropertyChanging("IdParametri");
                    mIdParametriTerzisti = value;
                    RaiseNotifyPropertyChanged("IdParametri");
                }
            }
        }
        /// <summary>
        /// String inequality compares content: assigning a new string with the same characters is
        /// ignored, while null to empty string, or "ab" to "AB", counts as a change and raises both
        /// notifications.
        /// </summary>
        [DataMember]
        [Column(Name = "CodCauUmatPrima")]
        public string CausaleUscitaMateriePrime
        {
            get { return mCausaleUscitaMateriePrime; }
            set
            {
                if (mCausaleUscitaMateriePrime != value)
                {
                    RaiseNotifyPropertyChanging("CausaleUscitaMateriePrime");
                    mCausaleUscitaMateriePrime = value;
                    RaiseNotifyPropertyChanged("CausaleUscitaMateriePrime");
                }
            }
        }

        [DataMember]
        [Column(Name = "CodCauSMatPrima")]
        public string CausaleScaricoMateriePrime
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
        [Column(Name = "CodCauEMatPrima")]
        public string CausaleEntrataMateriePrime
        {
            get { return mCausaleEntrataMateriePrime; }
            set
            {
                if (mCausaleEntrataMateriePrime != value)
                {
                    RaiseNotifyPropertyChanging("CausaleEntrataMateriePrime");
                    mCausaleEntrataMateriePrime = value;
                    RaiseNotifyPropertyChanged("CausaleEntrataMateriePrime");
                }
            }
        }

        [DataMember]
        [Column(Name = "CodCauProdFinito")]
        public string CausaleCaricoProdottoFinito
        {
            get { return mCausaleCaricoProdottoFinito; }
            set
            {
                if (mCausaleCaricoProdottoFinito != value)
                {
                    RaiseNotifyPropertyChanging("CausaleCaricoProdottoFinito");
                    mCausaleCaricoProdottoFinito = value;
                    RaiseNotifyPropertyChanged("CausaleCaricoProdottoFinito");
                }
            }
        }

        /// <summary>
        /// The column for this carico causale is marked with an E and the one for the scarico
        /// causale below with a U, while the properties say Carico and Scarico; keep each attribute
        /// with its own property when reordering.
        /// </summary>
        [DataMember]
        [Column(Name = "CodCauEMPReso")]
        public string CausaleCaricoMateriePrimeDaReso
        {
            get { return mCausaleCaricoMateriePrimeDaReso; }
            set
            {
                if (mCausaleCaricoMateriePrimeDaReso != value)
                {
                    RaiseNotifyPropertyChanging("CausaleCaricoMateriePrimeDaReso");
                    mCausaleCaricoMateriePrimeDaReso = value;
                    RaiseNotifyPropertyChanged("CausaleCaricoMateriePrimeDaReso");
                }
            }
        }

        [DataMember]
        [Column(Name = "CodCauUMPReso")]
        public string CausaleScaricoMateriePrimeDaReso
        {
            get { return mCausaleScaricoMateriePrimeDaReso; }
            set
            {
                if (mCausaleScaricoMateriePrimeDaReso != value)
                {
                    RaiseNotifyPropertyChanging("CausaleScaricoMateriePrimeDaReso");
                    mCausaleScaricoMateriePrimeDaReso = value;
                    RaiseNotifyPropertyChanged("CausaleScaricoMateriePrimeDaReso");
                }
            }
        }

        /// <summary>
        /// This is the only deposit member in the class; none of the other causali has a deposit
        /// stored alongside it here.
        /// </summary>
        [DataMember]
        [Column(Name = "CodDepEMPReso")]
        public string DepositoCaricoMateriePrimeDaReso
        {
            get { return mDepositoCaricoMateriePrimeDaReso; }
            set
            {
                if (mDepositoCaricoMateriePrimeDaReso != value)
                {
                    RaiseNotifyPropertyChanging("DepositoCaricoMateriePrimeDaReso");
                    mDepositoCaricoMateriePrimeDaReso = value;
                    RaiseNotifyPropertyChanged("DepositoCaricoMateriePrimeDaReso");
                }
            }
        }

        /// <summary>
        /// The column names TipoValCostoPF and TipoValCostoMPSL, like Predefinito, also appear on
        /// the other parameter entity; they are separate classes with separate instances, so
        /// setting one never changes the other.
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

        /// <summary>
        /// Stored only: the class never reads this flag itself, so any effect it has comes from
        /// code that reads the property.
        /// </summary>
        [DataMember]
        [Column(Name = "ValorizConsuntivo")]
        public bool ValorizzazioneConsuntivoProdottoFinito
        {
            get { return mValorizzazioneConsuntivoProdottoFinito; }
            set
            {
                if (mValorizzazioneConsuntivoProdottoFinito != value)
                {
                    RaiseNotifyPropertyChanging("ValorizzazioneConsuntivoProdottoFinito");
                    mValorizzazioneConsuntivoProdottoFinito = value;
                    RaiseNotifyPropertyChanged("ValorizzazioneConsuntivoProdottoFinito");
                }
            }
        }

        /// <summary>
        /// Each instance holds its own flag, and the setter does not look at other instances, so
        /// nothing here keeps only one parameter set marked Predefinito.
        /// </summary>
        [DataMember]
        [Column(Name = "Predefinito")]
        public bool Predefinito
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
        [Column(Name = "GeneraAnaliticaComTerz")]
        public bool GeneraAnaliticaComTerz
        {
            get { return mGeneraAnaliticaComTerz; }
            set
            {
                if (mGeneraAnaliticaComTerz != value)
                {
                    RaiseNotifyPropertyChanging("GeneraAnaliticaComTerz");
                    mGeneraAnaliticaComTerz = value;
                    RaiseNotifyPropertyChanged("GeneraAnaliticaComTerz");
                }
            }
        }

        /// <summary>
        /// The column name is a shortened form of the property name, while the notification strings
        /// use the full property name.
        /// </summary>
        [DataMember]
        [Column(Name = "ConsideraDepTerzistaIndSpedMerce")]
        public bool ConsideraDepositoTerzistaIndirizziSpedizioneMerce
        {
            get { return mConsideraDepositoTerzistaIndirizziSpedizioneMerce; }
            set
            {
                if (mConsideraDepositoTerzistaIndirizziSpedizioneMerce != value)
                {
                    RaiseNotifyPropertyChanging("ConsideraDepositoTerzistaIndirizziSpedizioneMerce");
                    mConsideraDepositoTerzistaIndirizziSpedizioneMerce = value;
                    RaiseNotifyPropertyChanged("ConsideraDepositoTerzistaIndirizziSpedizioneMerce");
                }
            }
        }

        /// <summary>
        /// As with the other causale strings, the value is stored with no trimming, length limit or
        /// null check.
        /// </summary>
        [DataMember]
        [Column(Name = "CodCausaleUtilizzoMaterialiPrel")]
        public string CausaleUtilizzoMaterialiPrelievo
        {
            get { return mCausaleUtilizzoMaterialiPrelievo; }
            set
            {
                if (mCausaleUtilizzoMaterialiPrelievo != value)
                {
                    RaiseNotifyPropertyChanging("CausaleUtilizzoMaterialiPrelievo");
                    mCausaleUtilizzoMaterialiPrelievo = value;
                    RaiseNotifyPropertyChanged("CausaleUtilizzoMaterialiPrelievo");
                }
            }
        }

        [DataMember]
        [Column(Name = "CodCausaleScaricoChiusuraSaldo")]
        public string CausaleScaricoChiusuraSaldo
        {
            get { return mCausaleScaricoChiusuraSaldo; }
            set
            {
                if (mCausaleScaricoChiusuraSaldo != value)
                {
                    RaiseNotifyPropertyChanging("CausaleScaricoChiusuraSaldo");
                    mCausaleScaricoChiusuraSaldo = value;
                    RaiseNotifyPropertyChanged("CausaleScaricoChiusuraSaldo");
                }
            }
        }

        [DataMember]
        [Column(Name = "CodCausaleCaricoPFContoLavoro")]
        public string CausaleCaricoProdottiFinitiContoLavoro
        {
            get { return mCausaleCaricoProdottiFinitiContoLavoro; }
            set
            {
                if (mCausaleCaricoProdottiFinitiContoLavoro != value)
                {
                    RaiseNotifyPropertyChanging("CausaleCaricoProdottiFinitiContoLavoro");
                    mCausaleCaricoProdottiFinitiContoLavoro = value;
                    RaiseNotifyPropertyChanged("CausaleCaricoProdottiFinitiContoLavoro");
                }
            }
        }

        [DataMember]
        [Column(Name = "CodCausaleScaricoMaterialiContoLavoro")]
        public string CausaleScaricoMaterialiContoLavoro
        {
            get { return mCausaleScaricoMaterialiContoLavoro; }
            set
            {
                if (mCausaleScaricoMaterialiContoLavoro != value)
                {
                    RaiseNotifyPropertyChanging("CausaleScaricoMaterialiContoLavoro");
                    mCausaleScaricoMaterialiContoLavoro = value;
                    RaiseNotifyPropertyChanged("CausaleScaricoMaterialiContoLavoro");
                }
            }
        }

        /// <summary>
        /// The four coordinate id setters are identical except for their names, and each raises
        /// notifications only for its own property.
        /// </summary>
        [DataMember]
        [Column(Name = "IdCoordinataXTerzista")]
        public int IdCoordinataXTerzista
        {
            get { return mIdCoordinataXTerzista; }
            set
            {
                if (mIdCoordinataXTerzista != value)
                {
                    RaiseNotifyPropertyChanging("IdCoordinataXTerzista");
                    mIdCoordinataXTerzista = value;
                    RaiseNotifyPropertyChanged("IdCoordinataXTerzista");
                }
            }
        }
        [DataMember]
        [Column(Name = "IdCoordinataYTerzista")]
        public int IdCoordinataYTerzista
        {
            get { return mIdCoordinataYTerzista; }
            set
            {
                if (mIdCoordinataYTerzista != value)
                {
                    RaiseNotifyPropertyChanging("IdCoordinataYTerzista");
                    mIdCoordinataYTerzista = value;
                    RaiseNotifyPropertyChanged("IdCoordinataYTerzista");
                }
            }
        }
        [DataMember]
        [Column(Name = "IdCoordinataZTerzista")]
        public int IdCoordinataZTerzista
        {
            get { return mIdCoordinataZTerzista; }
            set
            {
                if (mIdCoordinataZTerzista != value)
                {
                    RaiseNotifyPropertyChanging("IdCoordinataZTerzista");
                    mIdCoordinataZTerzista = value;
                    RaiseNotifyPropertyChanged("IdCoordinataZTerzista");
                }
            }
        }
        [DataMember]
        [Column(Name = "IdCoordinataWTerzista")]
        public int IdCoordinataWTerzista
        {
            get { return mIdCoordinataWTerzista; }
            set
            {
                if (mIdCoordinataWTerzista != value)
                {
                    RaiseNotifyPropertyChanging("IdCoordinataWTerzista");
                    mIdCoordinataWTerzista = value;
                    RaiseNotifyPropertyChanged("IdCoordinataWTerzista");
                }
            }
        }

        /// <summary>
        /// The enum comparison works on the underlying number, so a value cast from an integer
        /// outside the declared members is accepted and stored; a field never set holds the member
        /// whose value is zero.
        /// </summary>
        [DataMember]
        [Column(Name = "TipoGenerazioneAnalitica")]
        public TipoGenerazioneMovimentoAna TipoGenerazioneMovimentoAna
        {
            get { return mTipoGenerazioneMovimentoAna; }
            set
            {
                // Adding a setting means repeating this shape: a field, a property with both
                // attributes, and a setter whose two notification strings equal the property name.
                if (mTipoGenerazioneMovimentoAna != value)
                {
                    RaiseNotifyPropertyChanging("TipoGenerazioneMovimentoAna");
                    mTipoGenerazioneMovimentoAna = value;
                    RaiseNotifyPropertyChanged("TipoGenerazioneMovimentoAna");
                }
            }
        }

        #endregion


    }
}
