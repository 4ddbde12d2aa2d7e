/*
 * Holds the parameters and results for generating a production order from a DistintaBase: the
 * finished product and its revision and configuration, unit and quantity, explosion options,
 * target document data, option flags with the _OP suffix, and a list of RigaErrore rows. Every
 * backing-field property uses the same setter pattern: it raises the changing notification,
 * assigns, then raises the changed notification, and does nothing when the value is equal.
 * AssegnaParametriEsplosione and AggiornaParametriEsplosione copy the same two options, Note and
 * ConsideraDateValidita, in opposite directions between the entity and a
 * ParametriEsplosioneDistintaBase. SetProdottoFinito fills the product fields from a
 * DistintaBaseInfo, but only when that info reports IsValid.
 */
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.DistintaBase;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Pellarex.Produzione
{
    /// <summary>
    /// Serialized under the entity data-contract namespace, so only members marked DataMember
    /// travel with it. Members carrying a Column attribute are mapped by name, while IdDistinta,
    /// the _OP flags, DataPresuntaConsegna, Commessa, SottoCommessa and RigheErrore have no Column
    /// attribute.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class GeneraOrdineProduzioneEntity : Pellarex.EstroAF.AbstractModalEntity
    {
        /// <summary>
        /// Initializes nothing, so each member starts at its language default. Quantita is 0, the
        /// DateTime members are DateTime.MinValue, every bool is false, and the lists, RigheErrore
        /// and the strings are null until a caller assigns them.
        /// </summary>
        public GeneraOrdineProduzioneEntity()
        {
        }

        #region properties
        /// <summary>
        /// Mapped to the TipoDistintaBase column. Unlike the other members here, no method in this
        /// class reads or writes it, so its value comes only from callers or deserialization.
        /// </summary>
        private TipoDistintaBase mTipoDistintaBase;
        [DataMember]
        [Column(Name = "TipoDistintaBase")]
        [StringLen(50)]
        public TipoDistintaBase TipoDistintaBase
        {
            get { return this.mTipoDistintaBase; }
            set
            {
                // Shared setter pattern: the equality check means re-assigning the current value
                // raises no events. Raising the changing notification before the assignment lets a
                // listener still read the old value at that point.
                if (this.mTipoDistintaBase != value)
                {
                    this.RaiseNotifyPropertyChanging("TipoDistintaBase");
                    this.mTipoDistintaBase = value;
                    this.RaiseNotifyPropertyChanged("TipoDistintaBase");
                }
            }
        }

        /// <summary>
        /// Has no Column attribute, so it is serialized but not mapped by name. SetProdottoFinito
        /// copies it from DistintaBaseInfo.IdDistinta.
        /// </summary>
        private int mIdDistinta;
        [DataMember]
        public int IdDistinta
        {
            get { return this.mIdDistinta; }
            set
            {
                if (this.mIdDistinta != value)
                {
                    this.RaiseNotifyPropertyChanging("IdDistinta");
                    this.mIdDistinta = value;
                    this.RaiseNotifyPropertyChanged("IdDistinta");
                }
            }
        }

        /// <summary>
        /// Marked Required, but SetProdottoFinito never writes it. That method fills
        /// ProdottoFinitoNeutra instead, so this value has to be assigned separately before the
        /// Required check can pass.
        /// </summary>
        private string mProdottoFinito;
        [DataMember]
        [Column(Name = "ProdottoFinito")]
        [StringLen(50)]
        [Required(Title = "Prodotto Finito")]
        public string ProdottoFinito
        {
            get { return this.mProdottoFinito; }
            set
            {
                // String inequality compares content, not references, so assigning an equal string
                // from another source raises nothing. Null and the empty string still count as
                // different values and do notify.
                if (this.mProdottoFinito != value)
                {
                    this.RaiseNotifyPropertyChanging("ProdottoFinito");
                    this.mProdottoFinito = value;
                    this.RaiseNotifyPropertyChanged("ProdottoFinito");
                }
            }
        }

        /// <summary>
        /// Filled by SetProdottoFinito from DistintaBaseInfo.DistintaNeutra, kept alongside
        /// ProdottoFinito and limited to 50 characters by its StringLen attribute.
        /// </summary>
        private string mProdottoFinitoNeutra;
        [DataMember]
        [Column(Name = "ProdottoFinitoNeutra")]
        [StringLen(50)]
        public string ProdottoFinitoNeutra
        {
            get { return this.mProdottoFinitoNeutra; }
            set
            {
                if (this.mProdottoFinitoNeutra != value)
                {
                    this.RaiseNotifyPropertyChanging("ProdottoFinitoNeutra");
                    this.mProdottoFinitoNeutra = value;
                    this.RaiseNotifyPropertyChanged("ProdottoFinitoNeutra");
                }
            }
        }

        /// <summary>
        /// Copied from the DistintaBaseInfo in SetProdottoFinito, so choosing another valid product
        /// replaces the revision together with the product.
        /// </summary>
        private int mIdRevisione;
        [DataMember]
        [Column(Name = "IdRevisione")]
        public int IdRevisione
        {
            get { return this.mIdRevisione; }
            set
            {
                if (this.mIdRevisione != value)
                {
                    this.RaiseNotifyPropertyChanging("IdRevisione");
                    this.mIdRevisione = value;
                    this.RaiseNotifyPropertyChanged("IdRevisione");
                }
            }
        }

        /// <summary>
        /// Not touched by SetProdottoFinito, so after a new product is chosen it keeps whatever
        /// configuration was set before.
        /// </summary>
        private int mIdConfigurazione;
        [DataMember]
        [Column(Name = "IdConfigurazione")]
        public int IdConfigurazione
        {
            get { return this.mIdConfigurazione; }
            set
            {
                if (this.mIdConfigurazione != value)
                {
                    this.RaiseNotifyPropertyChanging("IdConfigurazione");
                    this.mIdConfigurazione = value;
                    this.RaiseNotifyPropertyChanged("IdConfigurazione");
                }
            }
        }

        /// <summary>
        /// Typed with the TipoValorizzazioneProdottoFinitoSemilavorati enum and copied as-is from
        /// DistintaBaseInfo in SetProdottoFinito.
        /// </summary>
        private TipoValorizzazioneProdottoFinitoSemilavorati mTipoValorizzazioneProdottoFinito;
        [DataMember]
        [Column(Name = "TipoValorizzazioneProdottoFinito")]
        public TipoValorizzazioneProdottoFinitoSemilavorati TipoValorizzazioneProdottoFinito
        {
            get { return this.mTipoValorizzazioneProdottoFinito; }
            set
            {
                if (this.mTipoValorizzazioneProdottoFinito != value)
                {
                    this.RaiseNotifyPropertyChanging("TipoValorizzazioneProdottoFinito");
                    this.mTipoValorizzazioneProdottoFinito = value;
                    this.RaiseNotifyPropertyChanged("TipoValorizzazioneProdottoFinito");
                }
            }
        }

        /// <summary>
        /// Required, and overwritten by SetProdottoFinito with the unit from the DistintaBaseInfo
        /// each time a valid one is applied.
        /// </summary>
        private string mUnitaMisura;
        [DataMember]
        [Column(Name = "UnitaMisura")]
        [Required(Title = "Unità di Misura")]
        public string UnitaMisura
        {
            get { return this.mUnitaMisura; }
            set
            {
                if (this.mUnitaMisura != value)
                {
                    this.RaiseNotifyPropertyChanging("UnitaMisura");
                    this.mUnitaMisura = value;
                    this.RaiseNotifyPropertyChanged("UnitaMisura");
                }
            }
        }

        /// <summary>
        /// Required, and reset to 1 by SetProdottoFinito on every valid call. For example, a
        /// quantity of 25 becomes 1 when a valid product is chosen, but stays 25 when the
        /// DistintaBaseInfo is invalid.
        /// </summary>
        private decimal mQuantita;
        [DataMember]
        [Column(Name = "Quantita")]
        [Required(Title = "Quantità")]
        public decimal Quantita
        {
            get { return this.mQuantita; }
            set
            {
                // Decimal inequality is numeric, so 1.0m and 1.00m are equal. Assigning 1.00m over
                // a stored 1.0m therefore raises nothing and keeps the old scale.
                if (this.mQuantita != value)
                {
                    this.RaiseNotifyPropertyChanging("Quantita");
                    this.mQuantita = value;
                    this.RaiseNotifyPropertyChanged("Quantita");
                }
            }
        }

        /// <summary>
        /// One of only two options exchanged with ParametriEsplosioneDistintaBase by
        /// AssegnaParametriEsplosione and AggiornaParametriEsplosione.
        /// </summary>
        private bool mConsideraDateValidita;
        [DataMember]
        [Column(Name = "ConsideraDateValidita")]
        public bool ConsideraDateValidita
        {
            get { return this.mConsideraDateValidita; }
            set
            {
                if (this.mConsideraDateValidita != value)
                {
                    this.RaiseNotifyPropertyChanging("ConsideraDateValidita");
                    this.mConsideraDateValidita = value;
                    this.RaiseNotifyPropertyChanged("ConsideraDateValidita");
                }
            }
        }

        private DateTime mDataElaborazione;
        [DataMember]
        [Column(Name = "DataElaborazione")]
        public DateTime DataElaborazione
        {
            get { return this.mDataElaborazione; }
            set
            {
                // DateTime inequality compares ticks and ignores Kind. Assigning the same instant
                // with a different Kind is treated as no change, and the stored Kind stays.
                if (this.mDataElaborazione != value)
                {
                    this.RaiseNotifyPropertyChanging("DataElaborazione");
                    this.mDataElaborazione = value;
                    this.RaiseNotifyPropertyChanged("DataElaborazione");
                }
            }
        }

        private int mIdRiga;
        [DataMember]
        [Column(Name = "IdRiga")]
        public int IdRiga
        {
            get { return this.mIdRiga; }
            set
            {
                if (this.mIdRiga != value)
                {
                    this.RaiseNotifyPropertyChanging("IdRiga");
                    this.mIdRiga = value;
                    this.RaiseNotifyPropertyChanged("IdRiga");
                }
            }
        }

        private TipoFamigliaDocumento mTipoFamigliaDocumento;
        [DataMember]
        [Column(Name = "TipoFamigliaDocumento")]
        public TipoFamigliaDocumento TipoFamigliaDocumento
        {
            get { return this.mTipoFamigliaDocumento; }
            set
            {
                if (this.mTipoFamigliaDocumento != value)
                {
                    this.RaiseNotifyPropertyChanging("TipoFamigliaDocumento");
                    this.mTipoFamigliaDocumento = value;
                    this.RaiseNotifyPropertyChanged("TipoFamigliaDocumento");
                }
            }
        }

        private TipologiaDocumento mTipoDocumento;
        [DataMember]
        [Column(Name = "TipoDocumento")]
        public TipologiaDocumento TipoDocumento
        {
            get { return this.mTipoDocumento; }
            set
            {
                if (this.mTipoDocumento != value)
                {
                    this.RaiseNotifyPropertyChanging("TipoDocumento");
                    this.mTipoDocumento = value;
                    this.RaiseNotifyPropertyChanged("TipoDocumento");
                }
            }
        }

        private int mIdDocumento;
        [DataMember]
        [Column(Name = "IdDocumento")]
        public int IdDocumento
        {
            get { return this.mIdDocumento; }
            set
            {
                if (this.mIdDocumento != value)
                {
                    this.RaiseNotifyPropertyChanging("IdDocumento");
                    this.mIdDocumento = value;
                    this.RaiseNotifyPropertyChanged("IdDocumento");
                }
            }
        }

        /// <summary>
        /// Nothing in this class reads this flag. It is stored, mapped to a column and serialized
        /// like the other options.
        /// </summary>
        private bool mValorizzaProdottoFinito;
        [DataMember]
        [Column(Name = "ValorizzaProdottoFinito")]
        public bool ValorizzaProdottoFinito
        {
            get { return this.mValorizzaProdottoFinito; }
            set
            {
                if (this.mValorizzaProdottoFinito != value)
                {
                    this.RaiseNotifyPropertyChanging("ValorizzaProdottoFinito");
                    this.mValorizzaProdottoFinito = value;
                    this.RaiseNotifyPropertyChanged("ValorizzaProdottoFinito");
                }
            }
        }

        private bool mNonStampa;
        [DataMember]
        [Column(Name = "NonStampa")]
        public bool NonStampa
        {
            get { return this.mNonStampa; }
            set
            {
                if (this.mNonStampa != value)
                {
                    this.RaiseNotifyPropertyChanging("NonStampa");
                    this.mNonStampa = value;
                    this.RaiseNotifyPropertyChanged("NonStampa");
                }
            }
        }

        private bool mConsideraPercentualiDiScarto;
        [DataMember]
        [Column(Name = "ConsideraPercentualiDiScarto")]
        public bool ConsideraPercentualiDiScarto
        {
            get { return this.mConsideraPercentualiDiScarto; }
            set
            {
                if (this.mConsideraPercentualiDiScarto != value)
                {
                    this.RaiseNotifyPropertyChanging("ConsideraPercentualiDiScarto");
                    this.mConsideraPercentualiDiScarto = value;
                    this.RaiseNotifyPropertyChanged("ConsideraPercentualiDiScarto");
                }
            }
        }

        private bool mSemilavorati;
        [DataMember]
        [Column(Name = "Semilavorati")]
        public bool Semilavorati
        {
            get { return this.mSemilavorati; }
            set
            {
                if (this.mSemilavorati != value)
                {
                    this.RaiseNotifyPropertyChanging("Semilavorati");
                    this.mSemilavorati = value;
                    this.RaiseNotifyPropertyChanged("Semilavorati");
                }
            }
        }

        private bool mMateriePrime;
        [DataMember]
        [Column(Name = "MateriePrime")]
        public bool MateriePrime
        {
            get { return this.mMateriePrime; }
            set
            {
                if (this.mMateriePrime != value)
                {
                    this.RaiseNotifyPropertyChanging("MateriePrime");
                    this.mMateriePrime = value;
                    this.RaiseNotifyPropertyChanged("MateriePrime");
                }
            }
        }

        private bool mCosti;
        [DataMember]
        [Column(Name = "Costi")]
        public bool Costi
        {
            get { return this.mCosti; }
            set
            {
                if (this.mCosti != value)
                {
                    this.RaiseNotifyPropertyChanging("Costi");
                    this.mCosti = value;
                    this.RaiseNotifyPropertyChanged("Costi");
                }
            }
        }

        /// <summary>
        /// A bool despite the name, and the other option besides ConsideraDateValidita that the two
        /// explosion-parameter methods copy. The remaining explosion flags, such as Semilavorati,
        /// MateriePrime, Costi and Fasi, are never exchanged with ParametriEsplosioneDistintaBase
        /// here.
        /// </summary>
        private bool mNote;
        [DataMember]
        [Column(Name = "Note")]
        public bool Note
        {
            get { return this.mNote; }
            set
            {
                if (this.mNote != value)
                {
                    this.RaiseNotifyPropertyChanging("Note");
                    this.mNote = value;
                    this.RaiseNotifyPropertyChanged("Note");
                }
            }
        }

        private bool mFasi;
        [DataMember]
        [Column(Name = "Fasi")]
        public bool Fasi
        {
            get { return this.mFasi; }
            set
            {
                if (this.mFasi != value)
                {
                    this.RaiseNotifyPropertyChanging("Fasi");
                    this.mFasi = value;
                    this.RaiseNotifyPropertyChanged("Fasi");
                }
            }
        }

        private bool mConsideraLivelli;
        [DataMember]
        [Column(Name = "ConsideraLivelli")]
        public bool ConsideraLivelli
        {
            get { return this.mConsideraLivelli; }
            set
            {
                if (this.mConsideraLivelli != value)
                {
                    this.RaiseNotifyPropertyChanging("ConsideraLivelli");
                    this.mConsideraLivelli = value;
                    this.RaiseNotifyPropertyChanged("ConsideraLivelli");
                }
            }
        }

        /// <summary>
        /// Any int is accepted, including zero and negative values. No range check or link to
        /// ConsideraLivelli or StopEsplosione is enforced in this class.
        /// </summary>
        private int mLivelloDiEsplosione;
        [DataMember]
        [Column(Name = "LivelloDiEsplosione")]
        public int LivelloDiEsplosione
        {
            get { return this.mLivelloDiEsplosione; }
            set
            {
                if (this.mLivelloDiEsplosione != value)
                {
                    this.RaiseNotifyPropertyChanging("LivelloDiEsplosione");
                    this.mLivelloDiEsplosione = value;
                    this.RaiseNotifyPropertyChanged("LivelloDiEsplosione");
                }
            }
        }

        private bool mTrasformaArticoloInNota;
        [DataMember]
        [Column(Name = "TrasformaArticoloInNota")]
        public bool TrasformaArticoloInNota
        {
            get { return this.mTrasformaArticoloInNota; }
            set
            {
                if (this.mTrasformaArticoloInNota != value)
                {
                    this.RaiseNotifyPropertyChanging("TrasformaArticoloInNota");
                    this.mTrasformaArticoloInNota = value;
                    this.RaiseNotifyPropertyChanged("TrasformaArticoloInNota");
                }
            }
        }

        private bool mEsplodiSemilavoratiComeNote;
        [DataMember]
        [Column(Name = "EsplodiSemilavoratiComeNote")]
        public bool EsplodiSemilavoratiComeNote
        {
            get { return this.mEsplodiSemilavoratiComeNote; }
            set
            {
                if (this.mEsplodiSemilavoratiComeNote != value)
                {
                    this.RaiseNotifyPropertyChanging("EsplodiSemilavoratiComeNote");
                    this.mEsplodiSemilavoratiComeNote = value;
                    this.RaiseNotifyPropertyChanged("EsplodiSemilavoratiComeNote");
                }
            }
        }

        private bool mEsplodiMateriePrimeComeNote;
        [DataMember]
        [Column(Name = "EsplodiMateriePrimeComeNote")]
        public bool EsplodiMateriePrimeComeNote
        {
            get { return this.mEsplodiMateriePrimeComeNote; }
            set
            {
                if (this.mEsplodiMateriePrimeComeNote != value)
                {
                    this.RaiseNotifyPropertyChanging("EsplodiMateriePrimeComeNote");
                    this.mEsplodiMateriePrimeComeNote = value;
                    this.RaiseNotifyPropertyChanged("EsplodiMateriePrimeComeNote");
                }
            }
        }

        private bool mStopEsplosione;
        [DataMember]
        [Column(Name = "StopEsplosione")]
        public bool StopEsplosione
        {
            get { return this.mStopEsplosione; }
            set
            {
                if (this.mStopEsplosione != value)
                {
                    this.RaiseNotifyPropertyChanging("StopEsplosione");
                    this.mStopEsplosione = value;
                    this.RaiseNotifyPropertyChanged("StopEsplosione");
                }
            }
        }

        /// <summary>
        /// An auto-property, so changing it raises no notifications. It has no Column attribute, so
        /// it is serialized but not mapped.
        /// </summary>
        [DataMember]
        public bool GestioneRevisioni { get; set; }
        #endregion

        #region Variabili
        /// <summary>
        /// Auto-properties that stay null until assigned and raise no notifications. Replacing the
        /// list or changing its items goes unreported to listeners.
        /// </summary>
        [DataMember]
        public List<Common.RigaDettaglioMovimentazioneBase> RigheDettaglioMovimentazione { get; set; }
        [DataMember]
        public List<Common.RigaDettaglioEvasioneCommon> RigheDettaglioEvasione { get; set; }

        /// <summary>
        /// The _OP flags use the notifying setter but have no Column attribute, so they are
        /// serialized without a column mapping. No method in this class reads them.
        /// </summary>
        private bool mNumeraDocumento_OP;
        [DataMember]
        public bool NumeraDocumento_OP
        {
            get { return this.mNumeraDocumento_OP; }
            set
            {
                if (this.mNumeraDocumento_OP != value)
                {
                    this.RaiseNotifyPropertyChanging("NumeraDocumento_OP");
                    this.mNumeraDocumento_OP = value;
                    this.RaiseNotifyPropertyChanged("NumeraDocumento_OP");
                }
            }
        }

        private bool mRegistraDocumento_OP;
        [DataMember]
        public bool RegistraDocumento_OP
        {
            get { return this.mRegistraDocumento_OP; }
            set
            {
                if (this.mRegistraDocumento_OP != value)
                {
                    this.RaiseNotifyPropertyChanging("RegistraDocumento_OP");
                    this.mRegistraDocumento_OP = value;
                    this.RaiseNotifyPropertyChanged("RegistraDocumento_OP");
                }
            }
        }

        private bool mPrelievoWIP_OP;
        [DataMember]
        public bool PrelievoWIP_OP
        {
            get { return this.mPrelievoWIP_OP; }
            set
            {
                if (this.mPrelievoWIP_OP != value)
                {
                    this.RaiseNotifyPropertyChanging("PrelievoWIP_OP");
                    this.mPrelievoWIP_OP = value;
                    this.RaiseNotifyPropertyChanged("PrelievoWIP_OP");
                }
            }
        }

        private bool mValorizzaConsuntivoMP_OP;
        [DataMember]
        public bool ValorizzaConsuntivoMP_OP
        {
            get { return this.mValorizzaConsuntivoMP_OP; }
            set
            {
                if (this.mValorizzaConsuntivoMP_OP != value)
                {
                    this.RaiseNotifyPropertyChanging("ValorizzaConsuntivoMP_OP");
                    this.mValorizzaConsuntivoMP_OP = value;
                    this.RaiseNotifyPropertyChanged("ValorizzaConsuntivoMP_OP");
                }
            }
        }

        private bool mValorizzaConsuntivoFasi_OP;
        [DataMember]
        public bool ValorizzaConsuntivoFasi_OP
        {
            get { return this.mValorizzaConsuntivoFasi_OP; }
            set
            {
                if (this.mValorizzaConsuntivoFasi_OP != value)
                {
                    this.RaiseNotifyPropertyChanging("ValorizzaConsuntivoFasi_OP");
                    this.mValorizzaConsuntivoFasi_OP = value;
                    this.RaiseNotifyPropertyChanged("ValorizzaConsuntivoFasi_OP");
                }
            }
        }

        private DateTime mDataPresuntaConsegna;
        [DataMember]
        public DateTime DataPresuntaConsegna
        {
            get { return this.mDataPresuntaConsegna; }
            set
            {
                if (this.mDataPresuntaConsegna != value)
                {
                    this.RaiseNotifyPropertyChanging("DataPresuntaConsegna");
                    this.mDataPresuntaConsegna = value;
                    this.RaiseNotifyPropertyChanged("DataPresuntaConsegna");
                }
            }
        }

        private string mCommessa;
        [DataMember]
        public string Commessa
        {
            get { return this.mCommessa; }
            set
            {
                if (this.mCommessa != value)
                {
                    this.RaiseNotifyPropertyChanging("Commessa");
                    this.mCommessa = value;
                    this.RaiseNotifyPropertyChanged("Commessa");
                }
            }
        }

        private string mSottoCommessa;
        [DataMember]
        public string SottoCommessa
        {
            get { return this.mSottoCommessa; }
            set
            {
                if (this.mSottoCommessa != value)
                {
                    this.RaiseNotifyPropertyChanging("SottoCommessa");
                    this.mSottoCommessa = value;
                    this.RaiseNotifyPropertyChanged("SottoCommessa");
                }
            }
        }

        /// <summary>
        /// The field is named mRigaErrore, but the notifications use the property name RigheErrore.
        /// The setter fires only when the list itself is replaced. Items added to or removed from
        /// the current list never pass through this setter.
        /// </summary>
        private ObservableList<RigaErrore> mRigaErrore;
        [DataMember]
        public ObservableList<RigaErrore> RigheErrore
        {
            get { return this.mRigaErrore; }
            set
            {
                if (this.mRigaErrore != value)
                {
                    this.RaiseNotifyPropertyChanging("RigheErrore");
                    this.mRigaErrore = value;
                    this.RaiseNotifyPropertyChanged("RigheErrore");
                }
            }
        }
        #endregion
        #region methods
        /// <summary>
        /// Copies Note and ConsideraDateValidita from the parameters into this entity through the
        /// property setters, so each raises notifications only if its value actually changes. A
        /// null argument throws NullReferenceException on the first read. It is virtual, so
        /// subclasses can copy further options.
        /// </summary>
        public virtual void AssegnaParametriEsplosione(Common.ParametriEsplosioneDistintaBase parametriEsplosioneDistintaBase)
        {
            Note = parametriEsplosioneDistintaBase.Note;
            ConsideraDateValidita = parametriEsplosioneDistintaBase.ConsideraDateValidita;
        }

        /// <summary>
        /// The reverse of AssegnaParametriEsplosione: it writes the same two values back into the
        /// passed object and leaves this entity unchanged. If nothing changed in between, calling
        /// Assegna and then Aggiorna on the same object restores its original values.
        /// </summary>
        public virtual void AggiornaParametriEsplosione(Common.ParametriEsplosioneDistintaBase parametriEsplosioneDistintaBase)
        {
            parametriEsplosioneDistintaBase.Note = Note;
            parametriEsplosioneDistintaBase.ConsideraDateValidita = ConsideraDateValidita;
        }
        /// <summary>
        /// Virtual, so a subclass can apply additional fields. A null argument throws
        /// NullReferenceException when IsValid is read.
        /// </summary>
        public virtual void SetProdottoFinito(DistintaBaseInfo distintaBaseInfo)
        {
            // When the info is not valid, the method returns without changing anything and without
            // adding a RigaErrore, so every earlier value, quantity included, stays as it was.
            if (distintaBaseInfo.IsValid)
            {
                IdDistinta = distintaBaseInfo.IdDistinta;
                ProdottoFinitoNeutra = distintaBaseInfo.DistintaNeutra;
                UnitaMisura = distintaBaseInfo.UnitaMisura;
                // Quantity is forced to 1 rather than taken from the info, discarding any quantity
                // entered earlier.
                Quantita = 1;
                IdRevisione = distintaBaseInfo.IdRevisione;
                TipoValorizzazioneProdottoFinito = distintaBaseInfo.TipoValorizzazioneProdottoFinito;
            }
        }
        #endregion
    }
    /// <summary>
    /// One error or message row, kept in GeneraOrdineProduzioneEntity.RigheErrore, pairing a
    /// MessageType with its text. Both properties use the same equality-guarded notifying setter.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class RigaErrore : Pellarex.EstroAF.AbstractTempTableItem
    {

        #region Properties
        /// <summary>
        /// Uses EstroAF.MessageType, so it is the same kind of value the message lists elsewhere in
        /// EstroAF work with.
        /// </summary>
        private EstroAF.MessageType mTipoErrore;
        [DataMember]
        public EstroAF.MessageType TipoErrore
        {
            get { return this.mTipoErrore; }
            set
            {
                if (this.mTipoErrore != value)
                {
                    this.RaiseNotifyPropertyChanging("TipoErrore");
                    this.mTipoErrore = value;
                    this.RaiseNotifyPropertyChanged("TipoErrore");
                }
            }
        }

        private string mMessaggio;
        [DataMember]
        public string Messaggio
        {
            get { return this.mMessaggio; }
            set
            {
                if (this.mMessaggio != value)
                {
                    this.RaiseNotifyPropertyChanging("Messaggio");
                    this.mMessaggio = value;
                    this.RaiseNotifyPropertyChanged("Messaggio");
                }
            }
        }
        #endregion
    }
}
