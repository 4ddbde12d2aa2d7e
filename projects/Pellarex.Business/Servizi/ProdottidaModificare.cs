/*
 * Holds one row of editable product values as private fields, each exposed through a public
 * property marked [DataMember] for data-contract serialization and [Column] with a name string
 * equal to the property name. Every setter follows one sequence: compare the incoming value with
 * the stored one, and only when they differ call RaiseNotifyPropertyChanging with the property
 * name, write the field, then call RaiseNotifyPropertyChanged with the same name. No property
 * reads or writes another, so the values are independent and no call order among them is required.
 * The class declares no constructor or methods, so every field starts at its type default until a
 * setter runs.
 */
using System;
using Pellarex.EstroAF;
using System.Runtime.Serialization;
using Pellarex.Enum;

namespace Pellarex.Servizi
{
    /// <summary>
    /// Only members marked [DataMember] enter the data contract, so the private fields are not
    /// written directly. A DataContractSerializer builds the object without running a constructor
    /// and then calls these setters, so each incoming value that differs from the field default
    /// raises both notifications during deserialization. No member sets Order, so this class's
    /// members are written in alphabetical order after any inherited data members. Changing the
    /// Namespace changes the XML namespace of the contract, and peers still using the old one would
    /// no longer match it.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class ProdottidaModificare : AbstractTempTableItem
    {
        /// <summary>
        /// Backing store for the properties below. Within this class each field is touched only by
        /// its own property's getter and setter. String fields begin as null, so a getter on a new
        /// instance returns null rather than an empty string.
        /// </summary>
        private string mProdotto ;
        private string mDescrizione ;
        private string mIva ;
        private string mFamiglia ;
        private string mClasse ;
        private string mNatura ;
        private string mMarca ;
        private string mModello ;
        private string mCatMerc ;
        private string mCatStat ;
        private string mCatVal ;
        private string mCatProvv ;
        private string mCodCatServizi ;
        private string mReparto ;
        private string mCatScontoCliente ;
        private string mContropartitaVend ;
        /// <summary>
        /// Decimal fields start at zero. The setters compare them with decimal equality, which is
        /// numeric and ignores trailing zeros, so 1.0m and 1.00m count as equal.
        /// </summary>
        private decimal mPrezzoVendita ;
        private decimal mScontoAValoreVendite ;
        private decimal mScontoAValoreAcquisti ;
        private string mCatScontoFornitore ;
        private string mContropartitaAcq ;
        /// <summary>
        /// Starts at 0, so the first assignment of 0 to a new instance raises no notification.
        /// </summary>
        private int mIdFornitore ;
        private string mRagioneSocialeFornitore ;
        private decimal mPercentualeScontoVendite1 ;
        private decimal mPercentualeScontoVendite2 ;
        private decimal mPercentualeScontoVendite3 ;
        private decimal mPercentualeScontoVendite4 ;
        private decimal mPercentualeScontoAcquisti1 ;
        private decimal mPercentualeScontoAcquisti2 ;
        private decimal mPercentualeScontoAcquisti3 ;
        private decimal mPercentualeScontoAcquisti4 ;
        private string mCodContoAnaVenComDefault ;
        private string mCodContoANACdcVen ;
        private string mCodContoAnaAcqComDefault ;
        private string mCodContoANACdcAcq ;
        /// <summary>
        /// DateTime is a value type, so this starts at default(DateTime), the minimum DateTime
        /// value, never null.
        /// </summary>
        private DateTime mFineValidita ;
        private string mDepositoProvenienza ;
        private string mCodIvaAlMargineAcq ;
        private string mCodIvaAlMargineVen ;
        /// <summary>
        /// Boolean fields start false, and their setters raise notifications only when the value
        /// actually flips.
        /// </summary>
        private bool mSoggettoConai ;
        private string mMaterialeConai ;
        private string mCentroCostoAcquisti ;
        private string mSottocentroCostoAcquisti ;
        private string mCentroCostoVendite ;
        private string mSottocentroCostoVendite ;
        private bool mGestitoMatricole ;
        private string mUnitaMisuraAcquisto ;
        private string mUnitaMisuraVendite ;
        /// <summary>
        /// Enum fields start at underlying value 0, whether or not the enum names a member with
        /// that value.
        /// </summary>
        private TipoUnitaMisuraLeadTime mUnitaMisuraLeadTime ;
        /// <summary>
        /// short fields hold only -32768 to 32767, and assignments from int need an explicit cast.
        /// </summary>
        private short mLeadTimeProduzione ;
        private TipoUnitaMisuraLeadTime mUnitaMisuraFattoreCorrezioneLeadTime ;
        private short mCorrezioneLT ;
        private decimal mCostoAcquisto ;
        private decimal mCostoStandard ;
        private bool mIvaAlMargine ;
        private bool mMoltiplicaFabbisognoPerLeadTime ;
        private bool mEsplodiNoteInAutomatico ;
        private bool mNonStampareNoteEsplose ;
        private decimal mPercentualeScarto ;
        private decimal mPercentualeSfrido ;
        private decimal mPesoLordo ;
        private decimal mPesoNetto ;
        private bool mProdottoMovimentato ;
        private TipoArticoloProduzione mTipoArticoloProduzione ;
        private TipoProvenienza mProvenienza ;
        private decimal mQuantitaLottoStandardAcquisto ;
        private TipoFabbisogno mTipoFabbisognoAcquisto ;
        private decimal mQuantitaLottoStandardProduzione ;
        private TipoFabbisogno mTipoFabbisognoProduzione ;
        private decimal mQuantitaLottoStandardTerzista ;
        private TipoFabbisogno mTipoFabbisognoTerzista ;
        private bool mNonGenerareDatiIntrastat ;
        private decimal mRapportoPesoKGMassaNetta ;
        private string mCodNomenclatura ;
        private string mCodPaeseOrigine ;
        private string mCodUnMisSupp ;
        private string mProvOrigine ;
        /// <summary>
        /// Last backing field. A new value added here needs its own property below, with the same
        /// compare, notify, assign and notify pattern, to join the contract and the column mapping.
        /// </summary>
        private string mCodServizioCPA ;
        


        /// <summary>
        /// [DataMember] with no Name puts the property into the contract under its own name.
        /// [Column(Name=...)] carries a separate string that only happens to match, so renaming the
        /// property changes the serialized name but leaves this column name as written.
        /// </summary>
        [DataMember]
        [Column(Name="Prodotto")]
        public  string  Prodotto
        {
            // Returns the field as stored, with no default substituted, so it is null until a
            // value is assigned.
            get
            {
                return this.mProdotto;
            }
            set
            {
                // String != compares by value, ordinal and case-sensitive. Assigning "ABC" over
                // "abc" raises both notifications, while assigning an equal string held in a
                // different instance does nothing.
                if ((this.mProdotto != value))
                {
                    // Changing is raised before the write, so a handler reading Prodotto at this
                    // point still sees the old value. Swapping these three statements would blur
                    // the before and after states that handlers can observe.
                    this.RaiseNotifyPropertyChanging("Prodotto");
                    this.mProdotto = value;
                    // Raised only after the assignment, so a handler reading the property here
                    // sees the new value.
                    this.RaiseNotifyPropertyChanged("Prodotto");
                }
            }
        }
        
        [DataMember]
        [Column(Name="Descrizione")]
        public  string  Descrizione
        {
            get
            {
                return this.mDescrizione;
            }
            set
            {
                // null and "" differ here: going from null to "" raises both notifications, while
                // assigning null over null raises none.
                if ((this.mDescrizione != value))
                {
                    this.RaiseNotifyPropertyChanging("Descrizione");
                    this.mDescrizione = value;
                    this.RaiseNotifyPropertyChanged("Descrizione");
                }
            }
        }
        
        [DataMember]
        [Column(Name="Iva")]
        public  string  Iva
        {
            get
            {
                return this.mIva;
            }
            set
            {
                // Assigning the same code repeatedly is a no-op, so listeners are not flooded by
                // redundant writes.
                if ((this.mIva != value))
                {
                    this.RaiseNotifyPropertyChanging("Iva");
                    this.mIva = value;
                    this.RaiseNotifyPropertyChanged("Iva");
                }
            }
        }
        
        [DataMember]
        [Column(Name="Famiglia")]
        public  string  Famiglia
        {
            get
            {
                return this.mFamiglia;
            }
            set
            {
                // The comparison does not trim or normalise, so "A " and "A" are different values
                // and a change fires.
                if ((this.mFamiglia != value))
                {
                    // The names passed to both hooks are string literals. If the property is
                    // renamed without updating them, listeners receive a name that no longer
                    // matches any property.
                    this.RaiseNotifyPropertyChanging("Famiglia");
                    this.mFamiglia = value;
                    this.RaiseNotifyPropertyChanged("Famiglia");
                }
            }
        }
        
        [DataMember]
        [Column(Name="Classe")]
        public  string  Classe
        {
            get
            {
                return this.mClasse;
            }
            set
            {
                // Any string, including one of any length or null, is accepted and stored as
                // given. No format check happens in this setter.
                if ((this.mClasse != value))
                {
                    this.RaiseNotifyPropertyChanging("Classe");
                    this.mClasse = value;
                    this.RaiseNotifyPropertyChanged("Classe");
                }
            }
        }
        
        [DataMember]
        [Column(Name="Natura")]
        public  string  Natura
        {
            get
            {
                return this.mNatura;
            }
            set
            {
                // If a hook throws, the statements after it do not run. An exception from the
                // Changing call leaves the old value in place.
                if ((this.mNatura != value))
                {
                    this.RaiseNotifyPropertyChanging("Natura");
                    this.mNatura = value;
                    this.RaiseNotifyPropertyChanged("Natura");
                }
            }
        }
        
        [DataMember]
        [Column(Name="Marca")]
        public  string  Marca
        {
            get
            {
                return this.mMarca;
            }
            set
            {
                if ((this.mMarca != value))
                {
                    // An exception thrown by the Changed call arrives after the field already
                    // holds the new value, so the write is not rolled back.
                    this.RaiseNotifyPropertyChanging("Marca");
                    this.mMarca = value;
                    this.RaiseNotifyPropertyChanged("Marca");
                }
            }
        }
        
        [DataMember]
        [Column(Name="Modello")]
        public  string  Modello
        {
            get
            {
                return this.mModello;
            }
            set
            {
                // The getter has no side effects, so handlers may read Modello at either hook
                // point without triggering further notifications.
                if ((this.mModello != value))
                {
                    this.RaiseNotifyPropertyChanging("Modello");
                    this.mModello = value;
                    this.RaiseNotifyPropertyChanged("Modello");
                }
            }
        }
        
        [DataMember]
        [Column(Name="CatMerc")]
        public  string  CatMerc
        {
            get
            {
                return this.mCatMerc;
            }
            set
            {
                // CatMerc, CatStat, CatVal and CatProvv each have their own field. Setting one
                // never raises a notification for another.
                if ((this.mCatMerc != value))
                {
                    this.RaiseNotifyPropertyChanging("CatMerc");
                    this.mCatMerc = value;
                    this.RaiseNotifyPropertyChanged("CatMerc");
                }
            }
        }
        
        [DataMember]
        [Column(Name="CatStat")]
        public  string  CatStat
        {
            get
            {
                return this.mCatStat;
            }
            set
            {
                // Same compare, notify, assign, notify sequence as CatMerc, applied only to
                // mCatStat.
                if ((this.mCatStat != value))
                {
                    this.RaiseNotifyPropertyChanging("CatStat");
                    this.mCatStat = value;
                    this.RaiseNotifyPropertyChanged("CatStat");
                }
            }
        }
        
        [DataMember]
        [Column(Name="CatVal")]
        public  string  CatVal
        {
            get
            {
                return this.mCatVal;
            }
            set
            {
                // An unchanged CatVal, for example the same string assigned twice in a row,
                // produces no events the second time.
                if ((this.mCatVal != value))
                {
                    this.RaiseNotifyPropertyChanging("CatVal");
                    this.mCatVal = value;
                    this.RaiseNotifyPropertyChanged("CatVal");
                }
            }
        }
        
        [DataMember]
        [Column(Name="CatProvv")]
        public  string  CatProvv
        {
            get
            {
                return this.mCatProvv;
            }
            set
            {
                // Assigning null over a stored code counts as a change and raises both
                // notifications with the name "CatProvv".
                if ((this.mCatProvv != value))
                {
                    this.RaiseNotifyPropertyChanging("CatProvv");
                    this.mCatProvv = value;
                    this.RaiseNotifyPropertyChanged("CatProvv");
                }
            }
        }
        
        [DataMember]
        [Column(Name="CodCatServizi")]
        public  string  CodCatServizi
        {
            get
            {
                return this.mCodCatServizi;
            }
            set
            {
                // Stored without reference to the Cat* properties above; no lookup or validation
                // against them happens here.
                if ((this.mCodCatServizi != value))
                {
                    this.RaiseNotifyPropertyChanging("CodCatServizi");
                    this.mCodCatServizi = value;
                    this.RaiseNotifyPropertyChanged("CodCatServizi");
                }
            }
        }
        
        [DataMember]
        [Column(Name="Reparto")]
        public  string  Reparto
        {
            get
            {
                return this.mReparto;
            }
            set
            {
                // Case matters: "r1" over "R1" is a change and fires both notifications.
                if ((this.mReparto != value))
                {
                    this.RaiseNotifyPropertyChanging("Reparto");
                    this.mReparto = value;
                    this.RaiseNotifyPropertyChanged("Reparto");
                }
            }
        }
        
        [DataMember]
        [Column(Name="CatScontoCliente")]
        public  string  CatScontoCliente
        {
            get
            {
                return this.mCatScontoCliente;
            }
            set
            {
                // Kept separate from CatScontoFornitore; the two are never synchronised by this
                // class.
                if ((this.mCatScontoCliente != value))
                {
                    this.RaiseNotifyPropertyChanging("CatScontoCliente");
                    this.mCatScontoCliente = value;
                    this.RaiseNotifyPropertyChanged("CatScontoCliente");
                }
            }
        }
        
        [DataMember]
        [Column(Name="ContropartitaVend")]
        public  string  ContropartitaVend
        {
            get
            {
                return this.mContropartitaVend;
            }
            set
            {
                // Pairs by name with ContropartitaAcq, but each has its own field and setter and
                // neither updates the other.
                if ((this.mContropartitaVend != value))
                {
                    this.RaiseNotifyPropertyChanging("ContropartitaVend");
                    this.mContropartitaVend = value;
                    this.RaiseNotifyPropertyChanged("ContropartitaVend");
                }
            }
        }
        
        [DataMember]
        [Column(Name="PrezzoVendita")]
        public  decimal  PrezzoVendita
        {
            get
            {
                return this.mPrezzoVendita;
            }
            set
            {
                // Decimal equality is numeric. With 10.5m stored, assigning 10.50m compares equal,
                // so the field keeps 10.5m with its single decimal place and no notification
                // fires.
                if ((this.mPrezzoVendita != value))
                {
                    this.RaiseNotifyPropertyChanging("PrezzoVendita");
                    this.mPrezzoVendita = value;
                    this.RaiseNotifyPropertyChanged("PrezzoVendita");
                }
            }
        }
        
        [DataMember]
        [Column(Name="ScontoAValoreVendite")]
        public  decimal  ScontoAValoreVendite
        {
            get
            {
                return this.mScontoAValoreVendite;
            }
            set
            {
                // Any decimal, including a negative one or one larger than PrezzoVendita, is
                // accepted and stored. Nothing here relates it to the price.
                if ((this.mScontoAValoreVendite != value))
                {
                    this.RaiseNotifyPropertyChanging("ScontoAValoreVendite");
                    this.mScontoAValoreVendite = value;
                    this.RaiseNotifyPropertyChanged("ScontoAValoreVendite");
                }
            }
        }
        
        [DataMember]
        [Column(Name="ScontoAValoreAcquisti")]
        public  decimal  ScontoAValoreAcquisti
        {
            get
            {
                return this.mScontoAValoreAcquisti;
            }
            set
            {
                // Independent of ScontoAValoreVendite; changing one leaves the other and its
                // listeners untouched.
                if ((this.mScontoAValoreAcquisti != value))
                {
                    this.RaiseNotifyPropertyChanging("ScontoAValoreAcquisti");
                    this.mScontoAValoreAcquisti = value;
                    this.RaiseNotifyPropertyChanged("ScontoAValoreAcquisti");
                }
            }
        }
        
        [DataMember]
        [Column(Name="CatScontoFornitore")]
        public  string  CatScontoFornitore
        {
            get
            {
                return this.mCatScontoFornitore;
            }
            set
            {
                // Null-to-value and value-to-null transitions both count as changes and raise the
                // two notifications.
                if ((this.mCatScontoFornitore != value))
                {
                    this.RaiseNotifyPropertyChanging("CatScontoFornitore");
                    this.mCatScontoFornitore = value;
                    this.RaiseNotifyPropertyChanged("CatScontoFornitore");
                }
            }
        }
        
        [DataMember]
        [Column(Name="ContropartitaAcq")]
        public  string  ContropartitaAcq
        {
            get
            {
                return this.mContropartitaAcq;
            }
            set
            {
                // Stored as given; no cross-check against ContropartitaVend occurs.
                if ((this.mContropartitaAcq != value))
                {
                    this.RaiseNotifyPropertyChanging("ContropartitaAcq");
                    this.mContropartitaAcq = value;
                    this.RaiseNotifyPropertyChanged("ContropartitaAcq");
                }
            }
        }
        
        [DataMember]
        [Column(Name="IdFornitore")]
        public  int  IdFornitore
        {
            get
            {
                return this.mIdFornitore;
            }
            set
            {
                // Plain int comparison. 0 is the starting value, so assigning 0 to a new instance
                // is silent, while assigning 42 raises Changing, stores 42, then raises Changed.
                if ((this.mIdFornitore != value))
                {
                    this.RaiseNotifyPropertyChanging("IdFornitore");
                    this.mIdFornitore = value;
                    this.RaiseNotifyPropertyChanged("IdFornitore");
                }
            }
        }
        
        [DataMember]
        [Column(Name="RagioneSocialeFornitore")]
        public  string  RagioneSocialeFornitore
        {
            get
            {
                return this.mRagioneSocialeFornitore;
            }
            set
            {
                // Stored separately from IdFornitore: setting the id does not fill or clear this
                // text, and setting the text does not change the id.
                if ((this.mRagioneSocialeFornitore != value))
                {
                    this.RaiseNotifyPropertyChanging("RagioneSocialeFornitore");
                    this.mRagioneSocialeFornitore = value;
                    this.RaiseNotifyPropertyChanged("RagioneSocialeFornitore");
                }
            }
        }
        
        [DataMember]
        [Column(Name="PercentualeScontoVendite1")]
        public  decimal  PercentualeScontoVendite1
        {
            get
            {
                return this.mPercentualeScontoVendite1;
            }
            set
            {
                // The four PercentualeScontoVendite values are separate fields. This class never
                // combines, orders or sums them.
                if ((this.mPercentualeScontoVendite1 != value))
                {
                    this.RaiseNotifyPropertyChanging("PercentualeScontoVendite1");
                    this.mPercentualeScontoVendite1 = value;
                    this.RaiseNotifyPropertyChanged("PercentualeScontoVendite1");
                }
            }
        }
        
        [DataMember]
        [Column(Name="PercentualeScontoVendite2")]
        public  decimal  PercentualeScontoVendite2
        {
            get
            {
                return this.mPercentualeScontoVendite2;
            }
            set
            {
                // Setting percentage 2 leaves percentages 1, 3 and 4 and their notifications
                // untouched.
                if ((this.mPercentualeScontoVendite2 != value))
                {
                    this.RaiseNotifyPropertyChanging("PercentualeScontoVendite2");
                    this.mPercentualeScontoVendite2 = value;
                    this.RaiseNotifyPropertyChanged("PercentualeScontoVendite2");
                }
            }
        }
        
        [DataMember]
        [Column(Name="PercentualeScontoVendite3")]
        public  decimal  PercentualeScontoVendite3
        {
            get
            {
                return this.mPercentualeScontoVendite3;
            }
            set
            {
                // As with the other decimals, 5m and 5.00m compare equal, so switching between
                // them keeps the stored scale and raises nothing.
                if ((this.mPercentualeScontoVendite3 != value))
                {
                    this.RaiseNotifyPropertyChanging("PercentualeScontoVendite3");
                    this.mPercentualeScontoVendite3 = value;
                    this.RaiseNotifyPropertyChanged("PercentualeScontoVendite3");
                }
            }
        }
        
        [DataMember]
        [Column(Name="PercentualeScontoVendite4")]
        public  decimal  PercentualeScontoVendite4
        {
            get
            {
                return this.mPercentualeScontoVendite4;
            }
            set
            {
                // No range is enforced, so values below zero or above 100 are stored as given.
                if ((this.mPercentualeScontoVendite4 != value))
                {
                    this.RaiseNotifyPropertyChanging("PercentualeScontoVendite4");
                    this.mPercentualeScontoVendite4 = value;
                    this.RaiseNotifyPropertyChanged("PercentualeScontoVendite4");
                }
            }
        }
        
        [DataMember]
        [Column(Name="PercentualeScontoAcquisti1")]
        public  decimal  PercentualeScontoAcquisti1
        {
            get
            {
                return this.mPercentualeScontoAcquisti1;
            }
            set
            {
                // The four PercentualeScontoAcquisti values mirror the sales ones but use their
                // own fields. Changing a purchase percentage never touches a sales percentage.
                if ((this.mPercentualeScontoAcquisti1 != value))
                {
                    this.RaiseNotifyPropertyChanging("PercentualeScontoAcquisti1");
                    this.mPercentualeScontoAcquisti1 = value;
                    this.RaiseNotifyPropertyChanged("PercentualeScontoAcquisti1");
                }
            }
        }
        
        [DataMember]
        [Column(Name="PercentualeScontoAcquisti2")]
        public  decimal  PercentualeScontoAcquisti2
        {
            get
            {
                return this.mPercentualeScontoAcquisti2;
            }
            set
            {
                // Raises notifications under the name "PercentualeScontoAcquisti2" only, even
                // though its neighbours share the prefix.
                if ((this.mPercentualeScontoAcquisti2 != value))
                {
                    this.RaiseNotifyPropertyChanging("PercentualeScontoAcquisti2");
                    this.mPercentualeScontoAcquisti2 = value;
                    this.RaiseNotifyPropertyChanged("PercentualeScontoAcquisti2");
                }
            }
        }
        
        [DataMember]
        [Column(Name="PercentualeScontoAcquisti3")]
        public  decimal  PercentualeScontoAcquisti3
        {
            get
            {
                return this.mPercentualeScontoAcquisti3;
            }
            set
            {
                // Equal decimal values, whatever their trailing zeros, leave the field and
                // listeners untouched.
                if ((this.mPercentualeScontoAcquisti3 != value))
                {
                    this.RaiseNotifyPropertyChanging("PercentualeScontoAcquisti3");
                    this.mPercentualeScontoAcquisti3 = value;
                    this.RaiseNotifyPropertyChanged("PercentualeScontoAcquisti3");
                }
            }
        }
        
        [DataMember]
        [Column(Name="PercentualeScontoAcquisti4")]
        public  decimal  PercentualeScontoAcquisti4
        {
            get
            {
                return this.mPercentualeScontoAcquisti4;
            }
            set
            {
                // Last of the four purchase percentages; like the others it accepts any decimal
                // without a range check.
                if ((this.mPercentualeScontoAcquisti4 != value))
                {
                    this.RaiseNotifyPropertyChanging("PercentualeScontoAcquisti4");
                    this.mPercentualeScontoAcquisti4 = value;
                    this.RaiseNotifyPropertyChanged("PercentualeScontoAcquisti4");
                }
            }
        }
        
        [DataMember]
        [Column(Name="CodContoAnaVenComDefault")]
        public  string  CodContoAnaVenComDefault
        {
            get
            {
                return this.mCodContoAnaVenComDefault;
            }
            set
            {
                // Independent of CodContoANACdcVen; assigning one code never sets or clears the
                // other.
                if ((this.mCodContoAnaVenComDefault != value))
                {
                    this.RaiseNotifyPropertyChanging("CodContoAnaVenComDefault");
                    this.mCodContoAnaVenComDefault = value;
                    this.RaiseNotifyPropertyChanged("CodContoAnaVenComDefault");
                }
            }
        }
        
        [DataMember]
        [Column(Name="CodContoANACdcVen")]
        public  string  CodContoANACdcVen
        {
            get
            {
                return this.mCodContoANACdcVen;
            }
            set
            {
                // Case-sensitive ordinal comparison, so codes differing only in letter case count
                // as a change.
                if ((this.mCodContoANACdcVen != value))
                {
                    this.RaiseNotifyPropertyChanging("CodContoANACdcVen");
                    this.mCodContoANACdcVen = value;
                    this.RaiseNotifyPropertyChanged("CodContoANACdcVen");
                }
            }
        }
        
        [DataMember]
        [Column(Name="CodContoAnaAcqComDefault")]
        public  string  CodContoAnaAcqComDefault
        {
            get
            {
                return this.mCodContoAnaAcqComDefault;
            }
            set
            {
                // Purchase-side counterpart by name of CodContoAnaVenComDefault, stored and
                // notified on its own.
                if ((this.mCodContoAnaAcqComDefault != value))
                {
                    this.RaiseNotifyPropertyChanging("CodContoAnaAcqComDefault");
                    this.mCodContoAnaAcqComDefault = value;
                    this.RaiseNotifyPropertyChanged("CodContoAnaAcqComDefault");
                }
            }
        }
        
        [DataMember]
        [Column(Name="CodContoANACdcAcq")]
        public  string  CodContoANACdcAcq
        {
            get
            {
                return this.mCodContoANACdcAcq;
            }
            set
            {
                // null, "" and whitespace are three distinct values here, each transition raising
                // both notifications.
                if ((this.mCodContoANACdcAcq != value))
                {
                    this.RaiseNotifyPropertyChanging("CodContoANACdcAcq");
                    this.mCodContoANACdcAcq = value;
                    this.RaiseNotifyPropertyChanged("CodContoANACdcAcq");
                }
            }
        }
        
        [DataMember]
        [Column(Name="FineValidita")]
        public  DateTime  FineValidita
        {
            get
            {
                return this.mFineValidita;
            }
            set
            {
                // DateTime equality compares Ticks only and ignores Kind. A value with the same
                // Ticks but Kind Utc assigned over a Local one is treated as equal, so the old
                // value and its Kind stay and nothing fires.
                if ((this.mFineValidita != value))
                {
                    this.RaiseNotifyPropertyChanging("FineValidita");
                    this.mFineValidita = value;
                    this.RaiseNotifyPropertyChanged("FineValidita");
                }
            }
        }
        
        [DataMember]
        [Column(Name="DepositoProvenienza")]
        public  string  DepositoProvenienza
        {
            get
            {
                return this.mDepositoProvenienza;
            }
            set
            {
                // No lookup validates the code; whatever string arrives is stored.
                if ((this.mDepositoProvenienza != value))
                {
                    this.RaiseNotifyPropertyChanging("DepositoProvenienza");
                    this.mDepositoProvenienza = value;
                    this.RaiseNotifyPropertyChanged("DepositoProvenienza");
                }
            }
        }
        
        [DataMember]
        [Column(Name="CodIvaAlMargineAcq")]
        public  string  CodIvaAlMargineAcq
        {
            get
            {
                return this.mCodIvaAlMargineAcq;
            }
            set
            {
                // Stored independently of the IvaAlMargine flag. Setting a code does not turn the
                // flag on, and clearing the flag does not clear this code.
                if ((this.mCodIvaAlMargineAcq != value))
                {
                    this.RaiseNotifyPropertyChanging("CodIvaAlMargineAcq");
                    this.mCodIvaAlMargineAcq = value;
                    this.RaiseNotifyPropertyChanged("CodIvaAlMargineAcq");
                }
            }
        }
        
        [DataMember]
        [Column(Name="CodIvaAlMargineVen")]
        public  string  CodIvaAlMargineVen
        {
            get
            {
                return this.mCodIvaAlMargineVen;
            }
            set
            {
                // Sales-side code alongside CodIvaAlMargineAcq; the two have separate fields and
                // notifications.
                if ((this.mCodIvaAlMargineVen != value))
                {
                    this.RaiseNotifyPropertyChanging("CodIvaAlMargineVen");
                    this.mCodIvaAlMargineVen = value;
                    this.RaiseNotifyPropertyChanged("CodIvaAlMargineVen");
                }
            }
        }
        
        [DataMember]
        [Column(Name="SoggettoConai")]
        public  bool  SoggettoConai
        {
            get
            {
                return this.mSoggettoConai;
            }
            set
            {
                // Fires only when the flag flips. Setting false on a new instance, where it is
                // already false, is silent.
                if ((this.mSoggettoConai != value))
                {
                    this.RaiseNotifyPropertyChanging("SoggettoConai");
                    this.mSoggettoConai = value;
                    this.RaiseNotifyPropertyChanged("SoggettoConai");
                }
            }
        }
        
        [DataMember]
        [Column(Name="MaterialeConai")]
        public  string  MaterialeConai
        {
            get
            {
                return this.mMaterialeConai;
            }
            set
            {
                // Not cleared when SoggettoConai becomes false; the two values are kept
                // independently.
                if ((this.mMaterialeConai != value))
                {
                    this.RaiseNotifyPropertyChanging("MaterialeConai");
                    this.mMaterialeConai = value;
                    this.RaiseNotifyPropertyChanged("MaterialeConai");
                }
            }
        }
        
        [DataMember]
        [Column(Name="CentroCostoAcquisti")]
        public  string  CentroCostoAcquisti
        {
            get
            {
                return this.mCentroCostoAcquisti;
            }
            set
            {
                // No check links a CentroCostoAcquisti value to SottocentroCostoAcquisti; either
                // can be set without the other.
                if ((this.mCentroCostoAcquisti != value))
                {
                    this.RaiseNotifyPropertyChanging("CentroCostoAcquisti");
                    this.mCentroCostoAcquisti = value;
                    this.RaiseNotifyPropertyChanged("CentroCostoAcquisti");
                }
            }
        }
        
        [DataMember]
        [Column(Name="SottocentroCostoAcquisti")]
        public  string  SottocentroCostoAcquisti
        {
            get
            {
                return this.mSottocentroCostoAcquisti;
            }
            set
            {
                // Changing only the sub-centre raises notifications named
                // "SottocentroCostoAcquisti" and nothing for the centre.
                if ((this.mSottocentroCostoAcquisti != value))
                {
                    this.RaiseNotifyPropertyChanging("SottocentroCostoAcquisti");
                    this.mSottocentroCostoAcquisti = value;
                    this.RaiseNotifyPropertyChanged("SottocentroCostoAcquisti");
                }
            }
        }
        
        [DataMember]
        [Column(Name="CentroCostoVendite")]
        public  string  CentroCostoVendite
        {
            get
            {
                return this.mCentroCostoVendite;
            }
            set
            {
                // Sales cost centre, stored separately from the purchase one above.
                if ((this.mCentroCostoVendite != value))
                {
                    this.RaiseNotifyPropertyChanging("CentroCostoVendite");
                    this.mCentroCostoVendite = value;
                    this.RaiseNotifyPropertyChanged("CentroCostoVendite");
                }
            }
        }
        
        [DataMember]
        [Column(Name="SottocentroCostoVendite")]
        public  string  SottocentroCostoVendite
        {
            get
            {
                return this.mSottocentroCostoVendite;
            }
            set
            {
                // Like its purchase counterpart, this is never validated against
                // CentroCostoVendite.
                if ((this.mSottocentroCostoVendite != value))
                {
                    this.RaiseNotifyPropertyChanging("SottocentroCostoVendite");
                    this.mSottocentroCostoVendite = value;
                    this.RaiseNotifyPropertyChanged("SottocentroCostoVendite");
                }
            }
        }
        
        [DataMember]
        [Column(Name="GestitoMatricole")]
        public  bool  GestitoMatricole
        {
            get
            {
                return this.mGestitoMatricole;
            }
            set
            {
                // A boolean flip from false to true raises Changing, stores true, then raises
                // Changed. A second true is ignored.
                if ((this.mGestitoMatricole != value))
                {
                    this.RaiseNotifyPropertyChanging("GestitoMatricole");
                    this.mGestitoMatricole = value;
                    this.RaiseNotifyPropertyChanged("GestitoMatricole");
                }
            }
        }
        
        [DataMember]
        [Column(Name="UnitaMisuraAcquisto")]
        public  string  UnitaMisuraAcquisto
        {
            get
            {
                return this.mUnitaMisuraAcquisto;
            }
            set
            {
                // Units are plain strings compared ordinally, so "PZ" and "pz" are different units
                // as far as change detection goes.
                if ((this.mUnitaMisuraAcquisto != value))
                {
                    this.RaiseNotifyPropertyChanging("UnitaMisuraAcquisto");
                    this.mUnitaMisuraAcquisto = value;
                    this.RaiseNotifyPropertyChanged("UnitaMisuraAcquisto");
                }
            }
        }
        
        [DataMember]
        [Column(Name="UnitaMisuraVendite")]
        public  string  UnitaMisuraVendite
        {
            get
            {
                return this.mUnitaMisuraVendite;
            }
            set
            {
                // Independent of UnitaMisuraAcquisto; no conversion between the two happens here.
                if ((this.mUnitaMisuraVendite != value))
                {
                    this.RaiseNotifyPropertyChanging("UnitaMisuraVendite");
                    this.mUnitaMisuraVendite = value;
                    this.RaiseNotifyPropertyChanged("UnitaMisuraVendite");
                }
            }
        }
        
        [DataMember]
        [Column(Name="UnitaMisuraLeadTime")]
        public  TipoUnitaMisuraLeadTime  UnitaMisuraLeadTime
        {
            get
            {
                return this.mUnitaMisuraLeadTime;
            }
            set
            {
                // Enum comparison uses the underlying integer. A cast value with no named member,
                // such as (TipoUnitaMisuraLeadTime)99 when 99 is unnamed, is accepted, stored and
                // notified like any other.
                if ((this.mUnitaMisuraLeadTime != value))
                {
                    this.RaiseNotifyPropertyChanging("UnitaMisuraLeadTime");
                    this.mUnitaMisuraLeadTime = value;
                    this.RaiseNotifyPropertyChanged("UnitaMisuraLeadTime");
                }
            }
        }
        
        [DataMember]
        [Column(Name="LeadTimeProduzione")]
        public  short  LeadTimeProduzione
        {
            get
            {
                return this.mLeadTimeProduzione;
            }
            set
            {
                // A caller converting from int must cast. In an unchecked context (short)40000
                // wraps to -25536, and that wrapped value is what this setter compares and stores.
                if ((this.mLeadTimeProduzione != value))
                {
                    this.RaiseNotifyPropertyChanging("LeadTimeProduzione");
                    this.mLeadTimeProduzione = value;
                    this.RaiseNotifyPropertyChanged("LeadTimeProduzione");
                }
            }
        }
        
        [DataMember]
        [Column(Name="UnitaMisuraFattoreCorrezioneLeadTime")]
        public  TipoUnitaMisuraLeadTime  UnitaMisuraFattoreCorrezioneLeadTime
        {
            get
            {
                return this.mUnitaMisuraFattoreCorrezioneLeadTime;
            }
            set
            {
                // Same enum type as UnitaMisuraLeadTime but a separate field, so the two can hold
                // different values.
                if ((this.mUnitaMisuraFattoreCorrezioneLeadTime != value))
                {
                    this.RaiseNotifyPropertyChanging("UnitaMisuraFattoreCorrezioneLeadTime");
                    this.mUnitaMisuraFattoreCorrezioneLeadTime = value;
                    this.RaiseNotifyPropertyChanged("UnitaMisuraFattoreCorrezioneLeadTime");
                }
            }
        }
        
        [DataMember]
        [Column(Name="CorrezioneLT")]
        public  short  CorrezioneLT
        {
            get
            {
                return this.mCorrezioneLT;
            }
            set
            {
                // Signed short, so negative values up to -32768 are stored as given; no sign check
                // is made.
                if ((this.mCorrezioneLT != value))
                {
                    this.RaiseNotifyPropertyChanging("CorrezioneLT");
                    this.mCorrezioneLT = value;
                    this.RaiseNotifyPropertyChanged("CorrezioneLT");
                }
            }
        }
        
        [DataMember]
        [Column(Name="CostoAcquisto")]
        public  decimal  CostoAcquisto
        {
            get
            {
                return this.mCostoAcquisto;
            }
            set
            {
                // Stored independently of CostoStandard; setting one does not derive the other.
                if ((this.mCostoAcquisto != value))
                {
                    this.RaiseNotifyPropertyChanging("CostoAcquisto");
                    this.mCostoAcquisto = value;
                    this.RaiseNotifyPropertyChanged("CostoAcquisto");
                }
            }
        }
        
        [DataMember]
        [Column(Name="CostoStandard")]
        public  decimal  CostoStandard
        {
            get
            {
                return this.mCostoStandard;
            }
            set
            {
                // Decimal comparison again ignores trailing zeros, so 12m over 12.000m is no
                // change.
                if ((this.mCostoStandard != value))
                {
                    this.RaiseNotifyPropertyChanging("CostoStandard");
                    this.mCostoStandard = value;
                    this.RaiseNotifyPropertyChanged("CostoStandard");
                }
            }
        }
        
        [DataMember]
        [Column(Name="IvaAlMargine")]
        public  bool  IvaAlMargine
        {
            get
            {
                return this.mIvaAlMargine;
            }
            set
            {
                // Changing this flag does not touch CodIvaAlMargineAcq or CodIvaAlMargineVen.
                if ((this.mIvaAlMargine != value))
                {
                    this.RaiseNotifyPropertyChanging("IvaAlMargine");
                    this.mIvaAlMargine = value;
                    this.RaiseNotifyPropertyChanged("IvaAlMargine");
                }
            }
        }
        
        [DataMember]
        [Column(Name="MoltiplicaFabbisognoPerLeadTime")]
        public  bool  MoltiplicaFabbisognoPerLeadTime
        {
            get
            {
                return this.mMoltiplicaFabbisognoPerLeadTime;
            }
            set
            {
                // Only stored and notified here; the flag does not alter LeadTimeProduzione or any
                // quantity in this class.
                if ((this.mMoltiplicaFabbisognoPerLeadTime != value))
                {
                    this.RaiseNotifyPropertyChanging("MoltiplicaFabbisognoPerLeadTime");
                    this.mMoltiplicaFabbisognoPerLeadTime = value;
                    this.RaiseNotifyPropertyChanged("MoltiplicaFabbisognoPerLeadTime");
                }
            }
        }
        
        [DataMember]
        [Column(Name="EsplodiNoteInAutomatico")]
        public  bool  EsplodiNoteInAutomatico
        {
            get
            {
                return this.mEsplodiNoteInAutomatico;
            }
            set
            {
                // Independent of NonStampareNoteEsplose; neither setter checks or adjusts the
                // other flag.
                if ((this.mEsplodiNoteInAutomatico != value))
                {
                    this.RaiseNotifyPropertyChanging("EsplodiNoteInAutomatico");
                    this.mEsplodiNoteInAutomatico = value;
                    this.RaiseNotifyPropertyChanged("EsplodiNoteInAutomatico");
                }
            }
        }
        
        [DataMember]
        [Column(Name="NonStampareNoteEsplose")]
        public  bool  NonStampareNoteEsplose
        {
            get
            {
                return this.mNonStampareNoteEsplose;
            }
            set
            {
                // Can be true even when EsplodiNoteInAutomatico is false, since no combination
                // rule is applied here.
                if ((this.mNonStampareNoteEsplose != value))
                {
                    this.RaiseNotifyPropertyChanging("NonStampareNoteEsplose");
                    this.mNonStampareNoteEsplose = value;
                    this.RaiseNotifyPropertyChanged("NonStampareNoteEsplose");
                }
            }
        }
        
        [DataMember]
        [Column(Name="PercentualeScarto")]
        public  decimal  PercentualeScarto
        {
            get
            {
                return this.mPercentualeScarto;
            }
            set
            {
                // Any decimal is accepted; no 0 to 100 range is imposed.
                if ((this.mPercentualeScarto != value))
                {
                    this.RaiseNotifyPropertyChanging("PercentualeScarto");
                    this.mPercentualeScarto = value;
                    this.RaiseNotifyPropertyChanged("PercentualeScarto");
                }
            }
        }
        
        [DataMember]
        [Column(Name="PercentualeSfrido")]
        public  decimal  PercentualeSfrido
        {
            get
            {
                return this.mPercentualeSfrido;
            }
            set
            {
                // Separate from PercentualeScarto; the two are never summed or compared in this
                // class.
                if ((this.mPercentualeSfrido != value))
                {
                    this.RaiseNotifyPropertyChanging("PercentualeSfrido");
                    this.mPercentualeSfrido = value;
                    this.RaiseNotifyPropertyChanged("PercentualeSfrido");
                }
            }
        }
        
        [DataMember]
        [Column(Name="PesoLordo")]
        public  decimal  PesoLordo
        {
            get
            {
                return this.mPesoLordo;
            }
            set
            {
                // No rule keeps PesoLordo at or above PesoNetto; each is stored as assigned.
                if ((this.mPesoLordo != value))
                {
                    this.RaiseNotifyPropertyChanging("PesoLordo");
                    this.mPesoLordo = value;
                    this.RaiseNotifyPropertyChanged("PesoLordo");
                }
            }
        }
        
        [DataMember]
        [Column(Name="PesoNetto")]
        public  decimal  PesoNetto
        {
            get
            {
                return this.mPesoNetto;
            }
            set
            {
                // Setting the net weight raises notifications under "PesoNetto" only, leaving
                // PesoLordo listeners silent.
                if ((this.mPesoNetto != value))
                {
                    this.RaiseNotifyPropertyChanging("PesoNetto");
                    this.mPesoNetto = value;
                    this.RaiseNotifyPropertyChanged("PesoNetto");
                }
            }
        }
        
        [DataMember]
        [Column(Name="ProdottoMovimentato")]
        public  bool  ProdottoMovimentato
        {
            get
            {
                return this.mProdottoMovimentato;
            }
            set
            {
                // An ordinary settable flag here: the setter applies no restriction based on its
                // current value.
                if ((this.mProdottoMovimentato != value))
                {
                    this.RaiseNotifyPropertyChanging("ProdottoMovimentato");
                    this.mProdottoMovimentato = value;
                    this.RaiseNotifyPropertyChanged("ProdottoMovimentato");
                }
            }
        }

        /// <summary>
        /// The property shares its name with its enum type. C# resolves the name to the type or the
        /// member by context, the same-name type-and-member rule, so enum members stay reachable
        /// through it.
        /// </summary>
        [DataMember]
        [Column(Name = "TipoArticoloProduzione")]
        public TipoArticoloProduzione TipoArticoloProduzione
        {
            get
            {
                return this.mTipoArticoloProduzione;
            }
            set
            {
                // Compares underlying enum values, so two names declared with the same number
                // count as equal and raise nothing.
                if ((this.mTipoArticoloProduzione != value))
                {
                    this.RaiseNotifyPropertyChanging("TipoArticoloProduzione");
                    this.mTipoArticoloProduzione = value;
                    this.RaiseNotifyPropertyChanged("TipoArticoloProduzione");
                }
            }
        }

        [DataMember]
        [Column(Name = "Provenienza")]
        public TipoProvenienza Provenienza
        {
            get
            {
                return this.mProvenienza;
            }
            set
            {
                // Stored independently of DepositoProvenienza; setting one never updates the
                // other.
                if ((this.mProvenienza != value))
                {
                    this.RaiseNotifyPropertyChanging("Provenienza");
                    this.mProvenienza = value;
                    this.RaiseNotifyPropertyChanged("Provenienza");
                }
            }
        }

      
        [DataMember]
        [Column(Name="QuantitaLottoStandardAcquisto")]
        public  decimal  QuantitaLottoStandardAcquisto
        {
            get
            {
                return this.mQuantitaLottoStandardAcquisto;
            }
            set
            {
                // Paired by name with TipoFabbisognoAcquisto, but each has its own field and
                // notification.
                if ((this.mQuantitaLottoStandardAcquisto != value))
                {
                    this.RaiseNotifyPropertyChanging("QuantitaLottoStandardAcquisto");
                    this.mQuantitaLottoStandardAcquisto = value;
                    this.RaiseNotifyPropertyChanged("QuantitaLottoStandardAcquisto");
                }
            }
        }
        
        [DataMember]
        [Column(Name="TipoFabbisognoAcquisto")]
        public  TipoFabbisogno  TipoFabbisognoAcquisto
        {
            get
            {
                return this.mTipoFabbisognoAcquisto;
            }
            set
            {
                // Defaults to the enum's zero value, so assigning that value first raises no
                // notification.
                if ((this.mTipoFabbisognoAcquisto != value))
                {
                    this.RaiseNotifyPropertyChanging("TipoFabbisognoAcquisto");
                    this.mTipoFabbisognoAcquisto = value;
                    this.RaiseNotifyPropertyChanged("TipoFabbisognoAcquisto");
                }
            }
        }
        
        [DataMember]
        [Column(Name="QuantitaLottoStandardProduzione")]
        public  decimal  QuantitaLottoStandardProduzione
        {
            get
            {
                return this.mQuantitaLottoStandardProduzione;
            }
            set
            {
                // Production lot quantity, kept apart from the purchase and Terzista quantities.
                if ((this.mQuantitaLottoStandardProduzione != value))
                {
                    this.RaiseNotifyPropertyChanging("QuantitaLottoStandardProduzione");
                    this.mQuantitaLottoStandardProduzione = value;
                    this.RaiseNotifyPropertyChanged("QuantitaLottoStandardProduzione");
                }
            }
        }
        
        [DataMember]
        [Column(Name="TipoFabbisognoProduzione")]
        public  TipoFabbisogno  TipoFabbisognoProduzione
        {
            get
            {
                return this.mTipoFabbisognoProduzione;
            }
            set
            {
                // A change here does not affect TipoFabbisognoAcquisto or TipoFabbisognoTerzista.
                if ((this.mTipoFabbisognoProduzione != value))
                {
                    this.RaiseNotifyPropertyChanging("TipoFabbisognoProduzione");
                    this.mTipoFabbisognoProduzione = value;
                    this.RaiseNotifyPropertyChanged("TipoFabbisognoProduzione");
                }
            }
        }
        
        [DataMember]
        [Column(Name="QuantitaLottoStandardTerzista")]
        public  decimal  QuantitaLottoStandardTerzista
        {
            get
            {
                return this.mQuantitaLottoStandardTerzista;
            }
            set
            {
                // Any decimal, including zero or negative, is stored; no minimum lot is enforced.
                if ((this.mQuantitaLottoStandardTerzista != value))
                {
                    this.RaiseNotifyPropertyChanging("QuantitaLottoStandardTerzista");
                    this.mQuantitaLottoStandardTerzista = value;
                    this.RaiseNotifyPropertyChanged("QuantitaLottoStandardTerzista");
                }
            }
        }
        
        [DataMember]
        [Column(Name="TipoFabbisognoTerzista")]
        public  TipoFabbisogno  TipoFabbisognoTerzista
        {
            get
            {
                return this.mTipoFabbisognoTerzista;
            }
            set
            {
                // Last of the three TipoFabbisogno properties, each compared and notified on its
                // own.
                if ((this.mTipoFabbisognoTerzista != value))
                {
                    this.RaiseNotifyPropertyChanging("TipoFabbisognoTerzista");
                    this.mTipoFabbisognoTerzista = value;
                    this.RaiseNotifyPropertyChanged("TipoFabbisognoTerzista");
                }
            }
        }
        
        [DataMember]
        [Column(Name="NonGenerareDatiIntrastat")]
        public  bool  NonGenerareDatiIntrastat
        {
            get
            {
                return this.mNonGenerareDatiIntrastat;
            }
            set
            {
                // A flag flip is the only thing that raises notifications; it clears none of the
                // Cod* values below.
                if ((this.mNonGenerareDatiIntrastat != value))
                {
                    this.RaiseNotifyPropertyChanging("NonGenerareDatiIntrastat");
                    this.mNonGenerareDatiIntrastat = value;
                    this.RaiseNotifyPropertyChanged("NonGenerareDatiIntrastat");
                }
            }
        }

        [DataMember]
        [Column(Name="RapportoPesoKGMassaNetta")]
        public  decimal  RapportoPesoKGMassaNetta
        {
            get
            {
                return this.mRapportoPesoKGMassaNetta;
            }
            set
            {
                // Stored as given with no check against PesoNetto or any other weight.
                if ((this.mRapportoPesoKGMassaNetta != value))
                {
                    this.RaiseNotifyPropertyChanging("RapportoPesoKGMassaNetta");
                    this.mRapportoPesoKGMassaNetta = value;
                    this.RaiseNotifyPropertyChanged("RapportoPesoKGMassaNetta");
                }
            }
        }
        
        [DataMember]
        [Column(Name="CodNomenclatura")]
        public  string  CodNomenclatura
        {
            get
            {
                return this.mCodNomenclatura;
            }
            set
            {
                // Free string; no length or format rule is applied by the setter.
                if ((this.mCodNomenclatura != value))
                {
                    this.RaiseNotifyPropertyChanging("CodNomenclatura");
                    this.mCodNomenclatura = value;
                    this.RaiseNotifyPropertyChanged("CodNomenclatura");
                }
            }
        }
        
        [DataMember]
        [Column(Name="CodPaeseOrigine")]
        public  string  CodPaeseOrigine
        {
            get
            {
                return this.mCodPaeseOrigine;
            }
            set
            {
                // Case-sensitive comparison, so "it" and "IT" are treated as different codes.
                if ((this.mCodPaeseOrigine != value))
                {
                    this.RaiseNotifyPropertyChanging("CodPaeseOrigine");
                    this.mCodPaeseOrigine = value;
                    this.RaiseNotifyPropertyChanged("CodPaeseOrigine");
                }
            }
        }
        
        [DataMember]
        [Column(Name="CodUnMisSupp")]
        public  string  CodUnMisSupp
        {
            get
            {
                return this.mCodUnMisSupp;
            }
            set
            {
                // Independent of the unit-of-measure strings above; no conversion or lookup
                // happens.
                if ((this.mCodUnMisSupp != value))
                {
                    this.RaiseNotifyPropertyChanging("CodUnMisSupp");
                    this.mCodUnMisSupp = value;
                    this.RaiseNotifyPropertyChanged("CodUnMisSupp");
                }
            }
        }
        
        /// <summary>
        /// The three-character limit is declared only as an attribute. This setter does not check
        /// length, so a longer string still reaches the field and raises notifications.
        /// </summary>
        [StringLen(3)]
        [DataMember]
        [Column(Name="ProvOrigine")]
        public  string  ProvOrigine
        {
            get
            {
                return this.mProvOrigine;
            }
            set
            {
                // null, "" and a three-character code are all distinct here, and moving between
                // any two of them fires both hooks.
                if ((this.mProvOrigine != value))
                {
                    this.RaiseNotifyPropertyChanging("ProvOrigine");
                    this.mProvOrigine = value;
                    this.RaiseNotifyPropertyChanged("ProvOrigine");
                }
            }
        }
        
        [DataMember]
        [Column(Name="CodServizioCPA")]
        public  string  CodServizioCPA
        {
            get
            {
                return this.mCodServizioCPA;
            }
            set
            {
                // Last property in the contract and the column mapping, following the same
                // compare, notify, assign, notify sequence as all the others.
                if ((this.mCodServizioCPA != value))
                {
                    this.RaiseNotifyPropertyChanging("CodServizioCPA");
                    this.mCodServizioCPA = value;
                    this.RaiseNotifyPropertyChanged("CodServizioCPA");
                }
            }
        }
        
    }
}
