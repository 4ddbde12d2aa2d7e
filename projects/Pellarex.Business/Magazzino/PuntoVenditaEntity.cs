/*
 * Declares the data-contract entities for a point-of-sale window. PuntoVenditaEntity holds the
 * window state, and three row types fill its lists Categorie, RigheArticoli and RigheScontrino.
 * Many properties share one setter pattern: compare with the stored field, and only when the value
 * differs call RaiseNotifyPropertyChanging, store the value, then call RaiseNotifyPropertyChanged.
 * The remaining properties are auto-properties that store without either call. Every public
 * property carries DataMember, so each belongs to the serialized contract. The file computes
 * nothing: totals, change, counts and formatted texts are only stored as given.
 */
using Pellarex.EstroAF;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Pellarex.Common;
using Pellarex.Enum;

namespace Pellarex.Magazzino
{
    /// <summary>
    /// The explicit Namespace fixes the contract namespace regardless of the CLR namespace, unlike
    /// the three row classes below. Members here carry no Name except TS45 to TS51, so each element
    /// name is the property name and renaming a property changes the serialized form.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class PuntoVenditaEntity : AbstractCodeWindowEntity
    {
        /// <summary>
        /// Backing fields for the notifying properties. The shown code reads and writes each one
        /// only through its property, the constructor included. Writing a field directly would skip
        /// both raise calls.
        /// </summary>
        private string mOperatore;
        private string mCategoriaSelezionata;
        /// <summary>
        /// Starts false. Assigning false to a new instance therefore raises nothing in
        /// IsArticoloCategoriaSelezionata's setter.
        /// </summary>
        private bool mIsArticoloCategoriaSelezionata;
        private List<CategoriaArticoloPV> mCategorie;
        private List<RigaArticoloPV> mRigheArticoli;
        private List<RigaScontrinoPV> mRigheScontrino;
        private List<string> mOperatori;
        private string mSaldoScontrino;
        private string mResto;
        private string mNumeroArticoli;
        /// <summary>
        /// Abbuono, PercentualeAbbuono and AbbuonoFormattato are three independent fields. Nothing
        /// in this class keeps them in step, so changing one leaves the other two as they were.
        /// </summary>
        private decimal mAbbuono;
        private decimal mPercentualeAbbuono;
        private string mAbbuonoFormattato;
        private string mCodiceSelezionato;
        private decimal mQtaSelezionata;
        private int mIdAnagrafica;
        private string mRagioneSociale;
        private string mDescrizioneArticolo;
        private string mQuantitaVerifica;
        private string mPrezzoFinaleVerifica;
        private string mPrezzoVerifica;
        private string mScontoVerifica;
        private string mMessaggioCassa;

        /// <summary>
        /// Assigns through the properties rather than the fields. For each of the four lists the
        /// setter sees null != new list, so both raise calls fire while the object is still being
        /// built. RigaScontrinoDettagli, RigaScontrinoModificata and Cassa stay null.
        /// DataContractSerializer does not run constructors when it deserializes, so after
        /// deserialization a list whose element was absent from the data stays null.
        /// </summary>
        public PuntoVenditaEntity()
        {
            Categorie = new List<CategoriaArticoloPV>();
            RigheArticoli = new List<RigaArticoloPV>();
            RigheScontrino = new List<RigaScontrinoPV>();
            Operatori = new List<string>();
        }

        /// <summary>
        /// A plain string. Nothing in this class parses it or fills it from the other members.
        /// </summary>
        [DataMember]
        public string ScontrinoEntityString { get; set; }

        #region NOTE
        [DataMember]
        public string DescrizioneNota { get; set; }
        #endregion
        #region SCONTRINO
        /// <summary>
        /// Auto-property: a write stores the value and makes neither raise call, unlike Operatore
        /// below. The class does not derive it from RigheScontrino.
        /// </summary>
        [DataMember]
        public Decimal TotaleDaPagare { get; set; }

        /// <summary>
        /// string != compares by value, so assigning an equal but separate string instance raises
        /// nothing. Going from null to an empty string counts as a change and raises both calls.
        /// </summary>
        [DataMember]
        public String Operatore
        {
            get { return mOperatore; }
            set
            {
                if (mOperatore != value)
                {
                    this.RaiseNotifyPropertyChanging("Operatore");
                    mOperatore = value;
                    this.RaiseNotifyPropertyChanged("Operatore");
                }
            }
        }
        /// <summary>
        /// Kept as a decimal, while Resto is kept as text. Neither is computed from the other or
        /// from TotaleDaPagare here.
        /// </summary>
        [DataMember]
        public Decimal ContanteVersato { get; set; }
        /// <summary>
        /// IsReso and IsStorno belong to the whole entity and are separate from the Reso and Storno
        /// flags on each RigaScontrinoPV. Setting them does not touch the rows.
        /// </summary>
        [DataMember]
        public bool IsReso { get; set; }
        [DataMember]
        public bool IsStorno { get; set; }
        /// <summary>
        /// Two payment slots, each paired with its own amount (ImportoTipoPagamento,
        /// ImportoTipoPagamento2). The class does not check that the amounts add up to
        /// TotaleDaPagare. Each property has the same name as its enum type, which C# allows.
        /// </summary>
        [DataMember]
        public TipoPagamento TipoPagamento { get; set; }
        [DataMember]
        public TipoPagamento TipoPagamento2 { get; set; }
        [DataMember]
        public Decimal ImportoTipoPagamento { get; set; }
        [DataMember]
        public Decimal ImportoTipoPagamento2 { get; set; }
        /// <summary>
        /// Stored with no format or length check.
        /// </summary>
        [DataMember]
        public String CodiceLotteria { get; set; }
        #endregion
        #region CATEGORIE / ARTICOLI
        /// <summary>
        /// These flags and the selection fields down to RigaScontrinoModificata are
        /// auto-properties, so none of them make raise calls.
        /// </summary>
        [DataMember]
        public bool VisualizzaCategorieInPuntoVendita { get; set; }
        [DataMember]
        public bool FromBarCode { get; set; }
        /// <summary>
        /// Shares its name with the row member GestitoDettagliManuali (R21), but it is a separate
        /// value on this entity.
        /// </summary>
        [DataMember]
        public bool GestitoDettagliManuali { get; set; }
        [DataMember]
        public string Articolo { get; set; }
        [DataMember]
        public Int32 IdRigaDettagli { get; set; }
        /// <summary>
        /// RigaScontrinoDettagli and RigaScontrinoModificata hold row objects, not indexes. Both
        /// start null, and nothing here ties them to entries in RigheScontrino or to
        /// IdRigaDettagli.
        /// </summary>
        [DataMember]
        public RigaScontrinoPV RigaScontrinoDettagli { get; set; }
        [DataMember]
        public RigaScontrinoPV RigaScontrinoModificata { get; set; }
        [DataMember]
        public string CategoriaSelezionata
        {
            get { return mCategoriaSelezionata; }
            set
            {
                if (mCategoriaSelezionata != value)
                {
                    this.RaiseNotifyPropertyChanging("CategoriaSelezionata");
                    mCategoriaSelezionata = value;
                    this.RaiseNotifyPropertyChanged("CategoriaSelezionata");
                }
            }
        }
        [DataMember]
        public bool IsArticoloCategoriaSelezionata
        {
            get { return mIsArticoloCategoriaSelezionata; }
            set
            {
                if (mIsArticoloCategoriaSelezionata != value)
                {
                    this.RaiseNotifyPropertyChanging("IsArticoloCategoriaSelezionata");
                    mIsArticoloCategoriaSelezionata = value;
                    this.RaiseNotifyPropertyChanged("IsArticoloCategoriaSelezionata");
                }
            }
        }
        /// <summary>
        /// For a List the != compares references. Replacing the list with a new one that holds the
        /// same items still raises both calls. Add, Remove or Clear on the current list never pass
        /// through this setter, so they raise nothing.
        /// </summary>
        [DataMember]
        public List<CategoriaArticoloPV> Categorie
        {
            get { return mCategorie; }
            set
            {
                if (mCategorie != value)
                {
                    this.RaiseNotifyPropertyChanging("Categorie");
                    mCategorie = value;
                    this.RaiseNotifyPropertyChanged("Categorie");
                }
            }
        }
        /// <summary>
        /// Same reference comparison as Categorie. Assigning null is accepted and raises both calls
        /// when a list was set.
        /// </summary>
        [DataMember]
        public List<RigaArticoloPV> RigheArticoli
        {
            get { return mRigheArticoli; }
            set
            {
                if (mRigheArticoli != value)
                {
                    this.RaiseNotifyPropertyChanging("RigheArticoli");
                    mRigheArticoli = value;
                    this.RaiseNotifyPropertyChanged("RigheArticoli");
                }
            }
        }

        /// <summary>
        /// Each item is a RigaScontrinoPV whose own setters make their own raise calls. A change
        /// inside a row does not go through this setter.
        /// </summary>
        [DataMember]
        public List<RigaScontrinoPV> RigheScontrino
        {
            get { return mRigheScontrino; }
            set
            {
                if (mRigheScontrino != value)
                {
                    this.RaiseNotifyPropertyChanging("RigheScontrino");
                    mRigheScontrino = value;
                    this.RaiseNotifyPropertyChanged("RigheScontrino");
                }
            }
        }

        /// <summary>
        /// Same reference rule as the other lists. Duplicate operator names are accepted as stored.
        /// </summary>
        [DataMember]
        public List<String> Operatori
        {
            get { return mOperatori; }
            set
            {
                if (mOperatori != value)
                {
                    this.RaiseNotifyPropertyChanging("Operatori");
                    mOperatori = value;
                    this.RaiseNotifyPropertyChanged("Operatori");
                }
            }
        }

        /// <summary>
        /// Kept as text, so the setter compares strings. Going from "5" to "5.00" counts as a
        /// change even though the amounts are equal.
        /// </summary>
        [DataMember]
        public String SaldoScontrino
        {
            get { return mSaldoScontrino; }
            set
            {
                if (mSaldoScontrino != value)
                {
                    this.RaiseNotifyPropertyChanging("SaldoScontrino");
                    mSaldoScontrino = value;
                    this.RaiseNotifyPropertyChanged("SaldoScontrino");
                }
            }
        }

        /// <summary>
        /// A string with no numeric check. It is not computed from ContanteVersato and
        /// TotaleDaPagare here.
        /// </summary>
        [DataMember]
        public String Resto
        {
            get { return mResto; }
            set
            {
                if (mResto != value)
                {
                    this.RaiseNotifyPropertyChanging("Resto");
                    mResto = value;
                    this.RaiseNotifyPropertyChanged("Resto");
                }
            }
        }

        /// <summary>
        /// A count kept as text, not derived from RigheScontrino.Count. Adding rows leaves it
        /// unchanged until it is assigned.
        /// </summary>
        [DataMember]
        public String NumeroArticoli
        {
            get { return mNumeroArticoli; }
            set
            {
                if (mNumeroArticoli != value)
                {
                    this.RaiseNotifyPropertyChanging("NumeroArticoli");
                    mNumeroArticoli = value;
                    this.RaiseNotifyPropertyChanged("NumeroArticoli");
                }
            }
        }

        /// <summary>
        /// decimal equality ignores scale. With 1.0 stored, assigning 1.00 compares equal, so the
        /// field keeps 1.0 and no calls are made. ToString then still gives "1.0", not "1.00".
        /// </summary>
        [DataMember]
        public Decimal Abbuono
        {
            get { return mAbbuono; }
            set
            {
                if (mAbbuono != value)
                {
                    this.RaiseNotifyPropertyChanging("Abbuono");
                    mAbbuono = value;
                    this.RaiseNotifyPropertyChanged("Abbuono");
                }
            }
        }

        [DataMember]
        public Decimal PercentualeAbbuono
        {
            get { return mPercentualeAbbuono; }
            set
            {
                if (mPercentualeAbbuono != value)
                {
                    this.RaiseNotifyPropertyChanging("PercentualeAbbuono");
                    mPercentualeAbbuono = value;
                    this.RaiseNotifyPropertyChanged("PercentualeAbbuono");
                }
            }
        }

        /// <summary>
        /// A separate string, not computed from Abbuono. Setting Abbuono leaves this text
        /// unchanged.
        /// </summary>
        [DataMember]
        public String AbbuonoFormattato
        {
            get { return mAbbuonoFormattato; }
            set
            {
                if (mAbbuonoFormattato != value)
                {
                    this.RaiseNotifyPropertyChanging("AbbuonoFormattato");
                    mAbbuonoFormattato = value;
                    this.RaiseNotifyPropertyChanged("AbbuonoFormattato");
                }
            }
        }

        [DataMember]
        public String CodiceSelezionato
        {
            get { return mCodiceSelezionato; }
            set
            {
                if (mCodiceSelezionato != value)
                {
                    this.RaiseNotifyPropertyChanging("CodiceSelezionato");
                    mCodiceSelezionato = value;
                    this.RaiseNotifyPropertyChanged("CodiceSelezionato");
                }
            }
        }

        /// <summary>
        /// Starts at 0 on a new instance. The setter applies no range, so negative or fractional
        /// values are stored as given.
        /// </summary>
        [DataMember]
        public Decimal QtaSelezionata
        {
            get { return mQtaSelezionata; }
            set
            {
                if (mQtaSelezionata != value)
                {
                    this.RaiseNotifyPropertyChanging("QtaSelezionata");
                    mQtaSelezionata = value;
                    this.RaiseNotifyPropertyChanged("QtaSelezionata");
                }
            }
        }

        /// <summary>
        /// A new instance holds 0, so assigning 0 first raises nothing. RagioneSociale below is
        /// stored independently and is not looked up from this id.
        /// </summary>
        [DataMember]
        public int IdAnagrafica
        {
            get { return mIdAnagrafica; }
            set
            {
                if (mIdAnagrafica != value)
                {
                    this.RaiseNotifyPropertyChanging("IdAnagrafica");
                    mIdAnagrafica = value;
                    this.RaiseNotifyPropertyChanged("IdAnagrafica");
                }
            }
        }
        [DataMember]
        public String RagioneSociale
        {
            get { return mRagioneSociale; }
            set
            {
                if (mRagioneSociale != value)
                {
                    this.RaiseNotifyPropertyChanging("RagioneSociale");
                    mRagioneSociale = value;
                    this.RaiseNotifyPropertyChanged("RagioneSociale");
                }
            }
        }

        /// <summary>
        /// Auto-properties sit here between notifying ones. They store without raise calls.
        /// </summary>
        [DataMember]
        public int IdRigaUnitaMisura { get; set; }
        [DataMember]
        public string UnitaMisuraSelezionata { get; set; }
        [DataMember]
        public string UnitaMisuraModificata { get; set; }
        [DataMember]
        public bool CreaDDTEmesso { get; set; }
        [DataMember]
        public bool IsScontoMerce { get; set; }
        [DataMember]
        public Boolean ScontrinoDiCortesia { get; set; }

        /// <summary>
        /// Same notifying pattern. Null and empty string count as different values.
        /// </summary>
        [DataMember]
        public String DescrizioneArticolo
        {
            get { return mDescrizioneArticolo; }
            set
            {
                if (mDescrizioneArticolo != value)
                {
                    this.RaiseNotifyPropertyChanging("DescrizioneArticolo");
                    mDescrizioneArticolo = value;
                    this.RaiseNotifyPropertyChanged("DescrizioneArticolo");
                }
            }
        }

        /// <summary>
        /// QuantitaVerifica, PrezzoFinaleVerifica, PrezzoVerifica and ScontoVerifica are strings,
        /// not decimals. They compare by text and keep whatever formatting the caller supplied.
        /// </summary>
        [DataMember]
        public String QuantitaVerifica
        {
            get { return mQuantitaVerifica; }
            set
            {
                if (mQuantitaVerifica != value)
                {
                    this.RaiseNotifyPropertyChanging("QuantitaVerifica");
                    mQuantitaVerifica = value;
                    this.RaiseNotifyPropertyChanged("QuantitaVerifica");
                }
            }
        }

        [DataMember]
        public String PrezzoFinaleVerifica
        {
            get { return mPrezzoFinaleVerifica; }
            set
            {
                if (mPrezzoFinaleVerifica != value)
                {
                    this.RaiseNotifyPropertyChanging("PrezzoFinaleVerifica");
                    mPrezzoFinaleVerifica = value;
                    this.RaiseNotifyPropertyChanged("PrezzoFinaleVerifica");
                }
            }
        }

        [DataMember]
        public String PrezzoVerifica
        {
            get { return mPrezzoVerifica; }
            set
            {
                if (mPrezzoVerifica != value)
                {
                    this.RaiseNotifyPropertyChanging("PrezzoVerifica");
                    mPrezzoVerifica = value;
                    this.RaiseNotifyPropertyChanged("PrezzoVerifica");
                }
            }
        }

        [DataMember]
        public String ScontoVerifica
        {
            get { return mScontoVerifica; }
            set
            {
                if (mScontoVerifica != value)
                {
                    this.RaiseNotifyPropertyChanging("ScontoVerifica");
                    mScontoVerifica = value;
                    this.RaiseNotifyPropertyChanged("ScontoVerifica");
                }
            }
        }

        #endregion
        #region ALTRO

        /// <summary>
        /// Same notifying pattern as the other strings. Assigning the text already held raises
        /// nothing.
        /// </summary>
        [DataMember]
        public String MessaggioCassa
        {
            get { return mMessaggioCassa; }
            set
            {
                if (mMessaggioCassa != value)
                {
                    this.RaiseNotifyPropertyChanging("MessaggioCassa");
                    mMessaggioCassa = value;
                    this.RaiseNotifyPropertyChanged("MessaggioCassa");
                }
            }
        }

        /// <summary>
        /// Name TS45 sets the element name in the contract, so the serialized form shows TS45
        /// rather than IdCassaContantiRegistratore. Changing any of TS45 to TS51 changes the
        /// element name that the other side must expect. The Column name matches the property name
        /// on each of these seven members.
        /// </summary>
        [DataMember(Name = "TS45")]
        [Column(Name = "IdCassaContantiRegistratore")]
        public int IdCassaContantiRegistratore { get; set; }
        [DataMember(Name = "TS46")]
        [Column(Name = "IdCassaAssegnoRegistratore")]
        public int IdCassaAssegnoRegistratore { get; set; }
        [DataMember(Name = "TS47")]
        [Column(Name = "IdCassaCartaCreditoRegistratore")]
        public int IdCassaCartaCreditoRegistratore { get; set; }
        [DataMember(Name = "TS48")]
        [Column(Name = "IdCassaPOSRegistratore")]
        public int IdCassaPOSRegistratore { get; set; }
        [DataMember(Name = "TS49")]
        [Column(Name = "IdCassaBuonoPastoRegistratore")]
        public int IdCassaBuonoPastoRegistratore { get; set; }
        [DataMember(Name = "TS50")]
        [Column(Name = "IdCassaFattureRegistratore")]
        public int IdCassaFattureRegistratore { get; set; }
        [DataMember(Name = "TS51")]
        [Column(Name = "IdCassaNonRiscossoRegistratore")]
        public int IdCassaNonRiscossoRegistratore { get; set; }

        /// <summary>
        /// Cassa is a property named like its type. It starts null and is not set by the
        /// constructor.
        /// </summary>
        [DataMember]
        public Cassa Cassa { get; set; }
        [DataMember]
        public int IdDocScontrino { get; set; }
        [DataMember]
        public bool PermettiModificaPrezzoSconto { get; set; }
        /// <summary>
        /// On a new instance this holds DateTime.MinValue until it is assigned, because that is
        /// default(DateTime).
        /// </summary>
        [DataMember]
        public DateTime DataScontrino { get; set; }
        /// <summary>
        /// Kept as text, so any leading zeros are preserved as given.
        /// </summary>
        [DataMember]
        public String ProgressivoScontrino { get; set; }
        [DataMember]
        public String MatricolaRegistratore { get; set; }

        [DataMember]
        public bool AbilitaGestioneDateValidita { get; set; }

        [DataMember]
        public bool SegueFattura { get; set; }

        [DataMember]
        public bool ConsentiMultilineaInCassaTouch { get; set; }
        #endregion
    }

    /// <summary>
    /// With no Namespace given, the contract namespace comes from the CLR namespace
    /// Pellarex.Magazzino. Moving this class, or the two below, to another namespace changes the
    /// wire contract.
    /// </summary>
    [DataContract]
    public class CategoriaArticoloPV : AbstractBindableEntity
    {
        /// <summary>
        /// Plain auto-properties with no raise calls, even though the base is
        /// AbstractBindableEntity. Each element name is the property name, and each Column name
        /// matches it.
        /// </summary>
        [DataMember]
        [Column(Name = "Categoria")]
        public string Categoria { get; set; }
        [DataMember]
        [Column(Name = "Descrizione")]
        public string Descrizione { get; set; }
        /// <summary>
        /// A per-entry flag. PuntoVenditaEntity.IsArticoloCategoriaSelezionata is a separate value
        /// and is not derived from it here.
        /// </summary>
        [DataMember]
        [Column(Name = "IsArticolo")]
        public bool IsArticolo { get; set; }
    }

    [DataContract]
    public class RigaArticoloPV : AbstractBindableEntity
    {
        /// <summary>
        /// The Column name is CodArt while the contract element is Codice. The two are independent:
        /// renaming the property changes the element name but not the Column name.
        /// </summary>
        [DataMember]
        [Column(Name = "CodArt")]
        public string Codice { get; set; }
        [DataMember]
        [Column(Name = "Descrizione")]
        public string Descrizione { get; set; }
    }

    /// <summary>
    /// Its members use short element names R1 to R43 instead of property names, so renaming a
    /// property leaves the contract unchanged, while changing an R name does not. With no Order
    /// set, DataContractSerializer writes members in ordinal order of those names. R1 is therefore
    /// followed by R10 to R19, and only then by R2 and R20.
    /// </summary>
    [DataContract]
    public class RigaScontrinoPV : AbstractBindableEntity
    {
        private int mIdRiga;
        [DataMember(Name = "R1")]
        public int IdRiga
        {
            get { return mIdRiga; }
            set
            {
                if (mIdRiga != value)
                {
                    RaiseNotifyPropertyChanging("IdRiga");
                    mIdRiga = value;
                    RaiseNotifyPropertyChanged("IdRiga");
                }
            }
        }

        private String mCodice;
        [DataMember(Name = "R2")]
        public String Codice
        {
            get { return mCodice; }
            set
            {
                if (mCodice != value)
                {
                    RaiseNotifyPropertyChanging("Codice");
                    mCodice = value;
                    RaiseNotifyPropertyChanged("Codice");
                }
            }
        }

        private String mDescrizione;
        [DataMember(Name = "R3")]
        public String Descrizione
        {
            get { return mDescrizione; }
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
        /// <summary>
        /// A decimal, so fractional quantities such as 0.5 are stored exactly. The setter applies
        /// no range and accepts zero or negative values.
        /// </summary>
        private decimal mQuantita;
        [DataMember(Name = "R4")]
        public decimal Quantita
        {
            get { return mQuantita; }
            set
            {
                if (mQuantita != value)
                {
                    RaiseNotifyPropertyChanging("Quantita");
                    mQuantita = value;
                    RaiseNotifyPropertyChanged("Quantita");
                }
            }
        }
        private decimal mValoreUnitario;
        [DataMember(Name = "R5")]
        public decimal ValoreUnitario
        {
            get { return mValoreUnitario; }
            set
            {
                if (mValoreUnitario != value)
                {
                    RaiseNotifyPropertyChanging("ValoreUnitario");
                    mValoreUnitario = value;
                    RaiseNotifyPropertyChanged("ValoreUnitario");
                }
            }
        }
        /// <summary>
        /// Sconto1 to Sconto4 are four separate fields. The class neither combines nor bounds them,
        /// so any decimal is stored, negative ones included.
        /// </summary>
        private decimal mSconto1;
        [DataMember(Name = "R6")]
        public decimal Sconto1
        {
            get { return mSconto1; }
            set
            {
                if (mSconto1 != value)
                {
                    RaiseNotifyPropertyChanging("Sconto1");
                    mSconto1 = value;
                    RaiseNotifyPropertyChanged("Sconto1");
                }
            }
        }
        private decimal mSconto2;
        [DataMember(Name = "R7")]
        public decimal Sconto2
        {
            get { return mSconto2; }
            set
            {
                if (mSconto2 != value)
                {
                    RaiseNotifyPropertyChanging("Sconto2");
                    mSconto2 = value;
                    RaiseNotifyPropertyChanged("Sconto2");
                }
            }
        }
        private decimal mSconto3;
        [DataMember(Name = "R8")]
        public decimal Sconto3
        {
            get { return mSconto3; }
            set
            {
                if (mSconto3 != value)
                {
                    RaiseNotifyPropertyChanging("Sconto3");
                    mSconto3 = value;
                    RaiseNotifyPropertyChanged("Sconto3");
                }
            }
        }
        private decimal mSconto4;
        [DataMember(Name = "R9")]
        public decimal Sconto4
        {
            get { return mSconto4; }
            set
            {
                if (mSconto4 != value)
                {
                    RaiseNotifyPropertyChanging("Sconto4");
                    mSconto4 = value;
                    RaiseNotifyPropertyChanged("Sconto4");
                }
            }
        }
        /// <summary>
        /// ImportoSconto and ScontoAValore are stored independently of the four percentage fields.
        /// Neither one is recalculated when a Sconto changes.
        /// </summary>
        private decimal mImportoSconto;
        [DataMember(Name = "R10")]
        public decimal ImportoSconto
        {
            get { return mImportoSconto; }
            set
            {
                if (mImportoSconto != value)
                {
                    RaiseNotifyPropertyChanging("ImportoSconto");
                    mImportoSconto = value;
                    RaiseNotifyPropertyChanged("ImportoSconto");
                }
            }
        }

        private decimal mScontoAValore;
        [DataMember(Name = "R11")]
        public decimal ScontoAValore
        {
            get { return mScontoAValore; }
            set
            {
                if (mScontoAValore != value)
                {
                    RaiseNotifyPropertyChanging("ScontoAValore");
                    mScontoAValore = value;
                    RaiseNotifyPropertyChanged("ScontoAValore");
                }
            }
        }
        /// <summary>
        /// Stored, not computed. Changing ValoreUnitario, Quantita or any discount leaves
        /// PrezzoFinale as it was, and PrezzoFinaleFormattato below is yet another separate value.
        /// </summary>
        private decimal mPrezzoFinale;
        [DataMember(Name = "R12")]
        public decimal PrezzoFinale
        {
            get { return mPrezzoFinale; }
            set
            {
                if (mPrezzoFinale != value)
                {
                    RaiseNotifyPropertyChanging("PrezzoFinale");
                    mPrezzoFinale = value;
                    RaiseNotifyPropertyChanged("PrezzoFinale");
                }
            }
        }

        private String mPrezzoFinaleFormattato;
        [DataMember(Name = "R13")]
        public String PrezzoFinaleFormattato
        {
            get { return mPrezzoFinaleFormattato; }
            set
            {
                if (mPrezzoFinaleFormattato != value)
                {
                    RaiseNotifyPropertyChanging("PrezzoFinaleFormattato");
                    mPrezzoFinaleFormattato = value;
                    RaiseNotifyPropertyChanged("PrezzoFinaleFormattato");
                }
            }
        }

        /// <summary>
        /// Enum comparison. A new row holds the enum's zero value, whichever member that is.
        /// </summary>
        private TipoRigaDocumento mTipoRiga;
        [DataMember(Name = "R14")]
        public TipoRigaDocumento TipoRiga
        {
            get { return mTipoRiga; }
            set
            {
                if (mTipoRiga != value)
                {
                    RaiseNotifyPropertyChanging("TipoRiga");
                    mTipoRiga = value;
                    RaiseNotifyPropertyChanged("TipoRiga");
                }
            }
        }
        /// <summary>
        /// An int with no check that it matches the IdRiga of another row. 0 is its value on a new
        /// row.
        /// </summary>
        private int mRigaCollegata;
        [DataMember(Name = "R15")]
        public Int32 RigaCollegata
        {
            get { return mRigaCollegata; }
            set
            {
                if (mRigaCollegata != value)
                {
                    RaiseNotifyPropertyChanging("RigaCollegata");
                    mRigaCollegata = value;
                    RaiseNotifyPropertyChanged("RigaCollegata");
                }
            }
        }
        private int mIdPromozione;
        [DataMember(Name = "R16")]
        public Int32 IdPromozione
        {
            get { return mIdPromozione; }
            set
            {
                if (mIdPromozione != value)
                {
                    RaiseNotifyPropertyChanging("IdPromozione");
                    mIdPromozione = value;
                    RaiseNotifyPropertyChanged("IdPromozione");
                }
            }
        }
        /// <summary>
        /// Stored exactly as given. The class enforces no scale, such as a percentage rather than a
        /// fraction.
        /// </summary>
        private decimal mAliquotaIva;
        [DataMember(Name = "R17")]
        public Decimal AliquotaIva
        {
            get { return mAliquotaIva; }
            set
            {
                if (mAliquotaIva != value)
                {
                    RaiseNotifyPropertyChanging("AliquotaIva");
                    mAliquotaIva = value;
                    RaiseNotifyPropertyChanged("AliquotaIva");
                }
            }
        }

        private string mReparto;
        [DataMember(Name = "R18")]
        public string Reparto
        {
            get { return mReparto; }
            set
            {
                if (mReparto != value)
                {
                    RaiseNotifyPropertyChanging("Reparto");
                    mReparto = value;
                    RaiseNotifyPropertyChanged("Reparto");
                }
            }
        }
        /// <summary>
        /// The explicit false equals the default. If a deserializer skips constructors and field
        /// initializers, the field is still false.
        /// </summary>
        private bool mReso = false;
        [DataMember(Name = "R19")]
        public bool Reso
        {
            get { return mReso; }
            set
            {
                if (mReso != value)
                {
                    RaiseNotifyPropertyChanging("Reso");
                    mReso = value;
                    RaiseNotifyPropertyChanged("Reso");
                }
            }
        }

        /// <summary>
        /// Reso and Storno are independent flags. Nothing here stops both being true at once.
        /// </summary>
        private bool mStorno = false;
        [DataMember(Name = "R20")]
        public bool Storno
        {
            get { return mStorno; }
            set
            {
                if (mStorno != value)
                {
                    RaiseNotifyPropertyChanging("Storno");
                    mStorno = value;
                    RaiseNotifyPropertyChanged("Storno");
                }
            }
        }
        /// <summary>
        /// From R21 to R40 the members are auto-properties. Their writes make no raise calls,
        /// unlike the notifying rows above and below.
        /// </summary>
        [DataMember(Name = "R21")]
        public bool GestitoDettagliManuali { get; set; }
        [DataMember(Name = "R22")]
        public bool GestitoLotti { get; set; }
        [DataMember(Name = "R23")]
        public bool GestitoMatricole { get; set; }
        [DataMember(Name = "R24")]
        public Int32 IdLotto { get; set; }
        [DataMember(Name = "R25")]
        public Int32 IdMatricola { get; set; }
        [DataMember(Name = "R26")]
        public String Lotto { get; set; }
        [DataMember(Name = "R27")]
        public String Matricola { get; set; }
        /// <summary>
        /// Five IdVarianteN and five VarianteN slots stand in parallel. NumeroVarianti is a short
        /// that is not checked against how many slots are filled, so values above 5 are stored too.
        /// </summary>
        [DataMember(Name = "R28")]
        public Int32 IdVariante1 { get; set; }
        [DataMember(Name = "R29")]
        public Int32 IdVariante2 { get; set; }
        [DataMember(Name = "R30")]
        public Int32 IdVariante3 { get; set; }
        [DataMember(Name = "R31")]
        public Int32 IdVariante4 { get; set; }
        [DataMember(Name = "R32")]
        public Int32 IdVariante5 { get; set; }
        [DataMember(Name = "R33")]
        public String Variante1 { get; set; }
        [DataMember(Name = "R34")]
        public String Variante2 { get; set; }
        [DataMember(Name = "R35")]
        public String Variante3 { get; set; }
        [DataMember(Name = "R36")]
        public String Variante4 { get; set; }
        [DataMember(Name = "R37")]
        public String Variante5 { get; set; }
        [DataMember(Name = "R38")]
        public bool GestitoVarianti { get; set; }
        [DataMember(Name = "R39")]
        public short NumeroVarianti { get; set; }
        [DataMember(Name = "R40")]
        public bool GestitoneBarCodeVarianti { get; set; }
        /// <summary>
        /// Notifying again. Its Column name CodUnMis differs both from the property name and from
        /// the element name R41.
        /// </summary>
        private string mUnitaMisura;
        [DataMember(Name = "R41")]
        [Column(Name = "CodUnMis")]
        public string UnitaMisura
        {
            get { return mUnitaMisura; }
            set
            {
                if (mUnitaMisura != value)
                {
                    RaiseNotifyPropertyChanging("UnitaMisura");
                    mUnitaMisura = value;
                    RaiseNotifyPropertyChanged("UnitaMisura");
                }
            }
        }
        /// <summary>
        /// QuantitaBase and FattoreConversione are stored independently. The class does not compute
        /// one from Quantita and the other, so zero is accepted for FattoreConversione, and no code
        /// here divides by it.
        /// </summary>
        private decimal mQuantitaBase;
        [DataMember(Name = "R42")]
        [Column(Name = "QtaBase")]
        public decimal QuantitaBase
        {
            get { return mQuantitaBase; }
            set
            {
                if (mQuantitaBase != value)
                {
                    RaiseNotifyPropertyChanging("QuantitaBase");
                    mQuantitaBase = value;
                    RaiseNotifyPropertyChanged("QuantitaBase");
                }
            }
        }
        private decimal mFattoreConversione;
        [DataMember(Name = "R43")]
        [Column(Name = "FattoreConversione")]
        public decimal FattoreConversione
        {
            get { return mFattoreConversione; }
            set
            {
                if (mFattoreConversione != value)
                {
                    RaiseNotifyPropertyChanging("FattoreConversione");
                    mFattoreConversione = value;
                    RaiseNotifyPropertyChanged("FattoreConversione");
                }
            }
        }
    }
}
