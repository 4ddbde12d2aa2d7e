/*
 * Holds one product row of a price list as an abstract base: the IdListino, IdValidita and IdRiga
 * keys, the product code and unit, a unit value, four percentage discounts beside an amount
 * discount, and the row's temp-table state. Each property other than Importato keeps its value in
 * a private field. Only when the new value differs does the setter call
 * RaiseNotifyPropertyChanging, store the value, then call RaiseNotifyPropertyChanged.
 * ListinoEntity's SetRiga methods fill the description, unit, end date and RAEE flag, and its two
 * discount methods fill the discount fields. RigaProdottoListinoCommon is the concrete type built
 * on this base.
 */
using Pellarex.EstroAF;
using System;
using System.Runtime.Serialization;

namespace Pellarex.Listini
{
    /// <summary>
    /// Base for one product row of a list. The short DataMember names AL1 to AL16 form the wire
    /// contract: renaming a property leaves them unchanged, but changing a Name breaks peers that
    /// use the old one.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public abstract class RigaProdottoListino : AbstractTempTableItem
    {
        /// <summary>
        /// Each backing field is written only by its own property setter, so a getter returns
        /// either the default or the last value that passed its setter's comparison. A new row
        /// starts at 0 for the numbers, null for the strings, false for the flags and
        /// DateTime.MinValue for the dates.
        /// </summary>
        private Int32 mIdListino;
        private Int32 mIdValidita;
        private Int32 mIdRiga;
        private Int32 mNrRiga;
        private Pellarex.Enum.TipoArticolo mTipoProdotto;
        private string mCodListino;
        private string mProdotto;
        private String mUnitaMisura;
        private Decimal mValoreUnitario;
        private Decimal mSconto1;
        private Decimal mSconto2;
        private Decimal mSconto3;
        private Decimal mSconto4;
        private Decimal mImportoSconto;
        private Boolean mUtilizzaScalaQta;
        private string mDescrizione;
        private DateTime mFineValidita;
        private bool mIsContributoRaee;
        private DateTime mUltimaModifica;
        private Pellarex.EstroAF.TempTableColumnState mStatoOperazione;
        /// <summary>
        /// The column name IdListino is shared with ListinoEntity and RigaValiditaListino, and
        /// IdValidita below matches the column of the same name on RigaValiditaListino.
        /// </summary>
        [DataMember(Name = "AL1")]
        [Column(Name = "IdListino")]
        public Int32 IdListino
        {
            get { return mIdListino; }
            set
            {
                // The comparison comes first, so assigning the value already held, such as 0 on a
                // new row, makes neither notify call. The changing call runs while the field still
                // holds the old value and the changed call runs after the store, so when 5 is
                // replaced by 7 a handler reading IdListino sees 5 and then 7.
                if (mIdListino != (Int32)value)
                {
                    RaiseNotifyPropertyChanging("IdListino");
                    // The cast to Int32 does nothing because value is already Int32; the same
                    // holds for the matching casts in the other setters.
                    mIdListino = (Int32)value;
                    RaiseNotifyPropertyChanged("IdListino");
                }
            }
        }

        [DataMember(Name = "AL2")]
        [Column(Name = "IdValidita")]
        public Int32 IdValidita
        {
            get { return mIdValidita; }
            set
            {
                if (mIdValidita != (Int32)value)
                {
                    RaiseNotifyPropertyChanging("IdValidita");
                    mIdValidita = (Int32)value;
                    RaiseNotifyPropertyChanged("IdValidita");
                }
            }
        }

        /// <summary>
        /// IdRiga and NrRiga are separate columns, each stored exactly as given; neither setter
        /// checks range, sign or uniqueness.
        /// </summary>
        [DataMember(Name = "AL3")]
        [Column(Name = "IdRiga")]
        public Int32 IdRiga
        {
            get { return mIdRiga; }
            set
            {
                if (mIdRiga != (Int32)value)
                {
                    RaiseNotifyPropertyChanging("IdRiga");
                    mIdRiga = (Int32)value;
                    RaiseNotifyPropertyChanged("IdRiga");
                }
            }
        }

        [DataMember(Name = "AL4")]
        [Column(Name = "NrRiga")]
        public Int32 NrRiga
        {
            get { return mNrRiga; }
            set
            {
                if (mNrRiga != (Int32)value)
                {
                    RaiseNotifyPropertyChanging("NrRiga");
                    mNrRiga = (Int32)value;
                    RaiseNotifyPropertyChanged("NrRiga");
                }
            }
        }

        /// <summary>
        /// The property name differs from its column, TipoArticolo, and the notify calls pass the
        /// property name TipoProdotto, not the column name.
        /// </summary>
        [DataMember(Name = "AL5")]
        [Column(Name = "TipoArticolo")]
        public Pellarex.Enum.TipoArticolo TipoProdotto
        {
            get { return mTipoProdotto; }
            set
            {
                if (mTipoProdotto != value)
                {
                    RaiseNotifyPropertyChanging("TipoProdotto");
                    mTipoProdotto = value;
                    RaiseNotifyPropertyChanged("TipoProdotto");
                }
            }
        }

        /// <summary>
        /// AL6 is not used by any member of this class.
        /// </summary>
        [DataMember(Name = "AL7")]
        [Column(Name = "CodListino")]
        [StringLen(10)]
        public String CodListino
        {
            get { return mCodListino; }
            set
            {
                if (!String.Equals(mCodListino, (String)value))
                {
                    RaiseNotifyPropertyChanging("CodListino");
                    mCodListino = (String)value;
                    RaiseNotifyPropertyChanged("CodListino");
                }
            }
        }

        /// <summary>
        /// This property is mapped to column CodArt and sent as AL8, while its change notifications
        /// carry the name Prodotto, so a listener keyed on the column name sees nothing.
        /// </summary>
        [DataMember(Name = "AL8")]
        [Column(Name = "CodArt")]
        [StringLen(50)]
        public string Prodotto
        {
            get { return mProdotto; }
            set
            {
                // Assigning null over null, or a string equal to the one held, makes no call;
                // replacing null with an empty string counts as a change and raises both calls.
                if (!String.Equals(mProdotto, (String)value))
                {
                    RaiseNotifyPropertyChanging("Prodotto");
                    mProdotto = (string)value;
                    RaiseNotifyPropertyChanged("Prodotto");
                }
            }
        }

        /// <summary>
        /// ListinoEntity.SetRigaArticolo fills this from the sales, purchase or base unit,
        /// depending on the list type.
        /// </summary>
        [DataMember(Name = "AL9")]
        [Column(Name = "CodUnMis")]
        [StringLen(10)]
        public String UnitaMisura
        {
            get { return mUnitaMisura; }
            set
            {
                // A null or blank unit is stored here as given; only ListinoEntity.SetRigaArticolo
                // applies the base-unit fallback.
                if (!String.Equals(mUnitaMisura, (String)value))
                {
                    RaiseNotifyPropertyChanging("UnitaMisura");
                    mUnitaMisura = (String)value;
                    RaiseNotifyPropertyChanged("UnitaMisura");
                }
            }
        }

        [DataMember(Name = "AL10")]
        [Column(Name = "ValoreUnitario")]
        public Decimal ValoreUnitario
        {
            get { return mValoreUnitario; }
            set
            {
                // Decimal equality ignores scale, so when 1.5 is held, assigning 1.50 compares
                // equal. The field keeps 1.5 and nothing is raised. The same applies to the
                // discount setters below.
                if (mValoreUnitario != (Decimal)value)
                {
                    RaiseNotifyPropertyChanging("ValoreUnitario");
                    mValoreUnitario = (Decimal)value;
                    RaiseNotifyPropertyChanged("ValoreUnitario");
                }
            }
        }

        /// <summary>
        /// Sconto1 to Sconto4 are percentages kept apart from the amount in ImportoSconto.
        /// ListinoEntity.SetScontiArticolo writes one value into all four.
        /// </summary>
        [DataMember(Name = "AL11")]
        [Column(Name = "PercentualeSconto1")]
        public Decimal Sconto1
        {
            get { return mSconto1; }
            set
            {
                if (mSconto1 != (Decimal)value)
                {
                    RaiseNotifyPropertyChanging("Sconto1");
                    mSconto1 = (Decimal)value;
                    RaiseNotifyPropertyChanged("Sconto1");
                }
            }
        }

        [DataMember(Name = "AL12")]
        [Column(Name = "PercentualeSconto2")]
        public Decimal Sconto2
        {
            get { return mSconto2; }
            set
            {
                if (mSconto2 != (Decimal)value)
                {
                    RaiseNotifyPropertyChanging("Sconto2");
                    mSconto2 = (Decimal)value;
                    RaiseNotifyPropertyChanged("Sconto2");
                }
            }
        }

        [DataMember(Name = "AL13")]
        [Column(Name = "PercentualeSconto3")]
        public Decimal Sconto3
        {
            get { return mSconto3; }
            set
            {
                if (mSconto3 != (Decimal)value)
                {
                    RaiseNotifyPropertyChanging("Sconto3");
                    mSconto3 = (Decimal)value;
                    RaiseNotifyPropertyChanged("Sconto3");
                }
            }
        }

        [DataMember(Name = "AL14")]
        [Column(Name = "PercentualeSconto4")]
        public Decimal Sconto4
        {
            get { return mSconto4; }
            set
            {
                if (mSconto4 != (Decimal)value)
                {
                    RaiseNotifyPropertyChanging("Sconto4");
                    mSconto4 = (Decimal)value;
                    RaiseNotifyPropertyChanged("Sconto4");
                }
            }
        }

        /// <summary>
        /// Amount discount, set on its own by ListinoEntity.SetImportoScontoArticolo; the
        /// percentage fields are left alone.
        /// </summary>
        [DataMember(Name = "AL15")]
        [Column(Name = "ImportoSconto")]
        public Decimal ImportoSconto
        {
            get { return mImportoSconto; }
            set
            {
                // No check ties this amount to ValoreUnitario: an amount above the unit value, or
                // a negative one, is stored as given.
                if (mImportoSconto != (Decimal)value)
                {
                    RaiseNotifyPropertyChanging("ImportoSconto");
                    mImportoSconto = (Decimal)value;
                    RaiseNotifyPropertyChanged("ImportoSconto");
                }
            }
        }

        [DataMember(Name = "AL16")]
        [Column(Name = "UtilizzaScalaQta")]
        public Boolean UtilizzaScalaQta
        {
            get { return mUtilizzaScalaQta; }
            set
            {
                if (mUtilizzaScalaQta != (Boolean)value)
                {
                    RaiseNotifyPropertyChanging("UtilizzaScalaQta");
                    mUtilizzaScalaQta = (Boolean)value;
                    RaiseNotifyPropertyChanged("UtilizzaScalaQta");
                }
            }
        }

        /// <summary>
        /// From here on the DataMember attributes set no Name, so the property name is the wire
        /// name. Renaming one of these properties changes the contract.
        /// </summary>
        [DataMember]
        [Column(Name = "Descrizione")]
        public string Descrizione
        {
            get
            {
                return mDescrizione;
            }
            set
            {
                // The string == operator compares by value and ordinally, like the String.Equals
                // used in the other string setters, so this setter behaves the same way.
                if (mDescrizione != value)
                {
                    RaiseNotifyPropertyChanging("Descrizione");
                    mDescrizione = value;
                    RaiseNotifyPropertyChanged("Descrizione");
                }
            }
        }

        /// <summary>
        /// Copied from the product only when the list has AbilitaGestioneDateValidita set.
        /// Otherwise a fresh row keeps default(DateTime).
        /// </summary>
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
                if (mFineValidita != value)
                {
                    RaiseNotifyPropertyChanging("FineValidita");
                    mFineValidita = value;
                    RaiseNotifyPropertyChanged("FineValidita");
                }
            }
        }
        /// <summary>
        /// Among the methods here, only ListinoEntity.SetRigaServizio sets this flag.
        /// </summary>
        [DataMember]
        [Column(Name = "IsContributoRaee")]
        public bool IsContributoRaee
        {
            get { return mIsContributoRaee; }
            set
            {
                if (mIsContributoRaee != value)
                {
                    RaiseNotifyPropertyChanging("IsContributoRaee");
                    mIsContributoRaee = value;
                    RaiseNotifyPropertyChanged("IsContributoRaee");
                }
            }
        }
        /// <summary>
        /// Nothing in ListinoEntity assigns this column; a new row keeps DateTime.MinValue until a
        /// caller sets it.
        /// </summary>
        [DataMember]
        [Column(Name = "UltimaModifica")]
        public DateTime UltimaModifica
        {
            get { return mUltimaModifica; }
            set
            {
                if (mUltimaModifica != (DateTime)value)
                {
                    RaiseNotifyPropertyChanging("UltimaModifica");
                    mUltimaModifica = (DateTime)value;
                    RaiseNotifyPropertyChanged("UltimaModifica");
                }
            }
        }
        /// <summary>
        /// Auto-property with no change notification, unlike the other mapped columns of this row.
        /// </summary>
        [DataMember]
        [Column(Name = "Importato")]
        public bool Importato { get; set; }
        [DataMember]
        [Column(Name = "StatoOperazione")]
        public Pellarex.EstroAF.TempTableColumnState StatoOperazione
        {
            get { return mStatoOperazione; }
            set
            {
                // The enum comparison uses the underlying values, so assigning the state already
                // held makes no notify call, the same as for TipoProdotto.
                if (mStatoOperazione != value)
                {
                    RaiseNotifyPropertyChanging("StatoOperazione");
                    mStatoOperazione = value;
                    RaiseNotifyPropertyChanged("StatoOperazione");
                }
            }
        }
    }
}
