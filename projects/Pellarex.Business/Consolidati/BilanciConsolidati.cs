/*
 * Defines a serializable record that derives from AbstractTempTableItem and adds no methods of its
 * own. Each value lives in a private backing field and is exposed through a property marked as a
 * data-contract member and tagged with a Column name. Every setter follows the same pattern:
 * compare the incoming value with the stored one, and only on a difference call
 * RaiseNotifyPropertyChanging, assign the field, then call RaiseNotifyPropertyChanged with the
 * same name string. The backing fields are the only state, and reading a property never triggers
 * anything.
 */
using System.Runtime.Serialization;
using Pellarex.EstroAF;
    

namespace Pellarex.Consolidati
{
    /// <summary>
    /// The Namespace string becomes the XML namespace of the serialized contract, so changing it
    /// stops previously serialized data and peers built against the old value from matching. No
    /// DataMember below sets Order, so DataContractSerializer writes base-class members first and
    /// then these ones in ordinal alphabetical order, not in declaration order.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.example/entity")]
    public class BilanciConsolidati : AbstractTempTableItem
    {
        /// <summary>
        /// As an int this field starts at 0, so assigning 0 to a fresh instance fails the
        /// inequality check and raises no change calls.
        /// </summary>
        private int mIdScrittura;
        /// <summary>
        /// Only members marked DataMember are part of the data contract. Because the marker sits on
        /// the property, DataContractSerializer reads through the getter and writes through the
        /// setter, so deserializing any non-default value runs the change calls as well.
        /// </summary>
        [DataMember]
        [Column(Name="IdScrittura")]
        public int IdScrittura
        {
            get { return mIdScrittura; }
            set 
            {
                // The guard keeps each pair of change calls tied to a real change: assigning 7
                // twice produces one changing/changed pair, not two.
                if (mIdScrittura != value)
                {
                    // This call runs while the field still holds the old value, and the changed
                    // call below runs after the new value is stored. Moving the assignment before
                    // this line would make both calls see the new value.
                    RaiseNotifyPropertyChanging( "IdScrittura");
                    mIdScrittura = value; 
                    RaiseNotifyPropertyChanged( "IdScrittura");
                }
            }
        }
        
        private int mIdRiga;
        [DataMember]
        [Column(Name="IdRiga")]
        public int IdRiga
        {
            get { return mIdRiga; }
            set 
            {
                // Same guard and call order as IdScrittura. The name string passed to both calls
                // must stay identical to the property name here, because nothing ties the literal
                // to the identifier.
                if (mIdRiga != value)
                {
                    RaiseNotifyPropertyChanging( "IdRiga");
                    mIdRiga = value; 
                    RaiseNotifyPropertyChanged( "IdRiga");
                }
            }
        }

        /// <summary>
        /// Decimal equality compares numeric value, not scale. With 1.0m stored, assigning 1.00m
        /// makes the check false, so no call is raised and the field keeps 1.0m, whose ToString
        /// gives "1.0", not "1.00".
        /// </summary>
        private decimal mDare;
        [DataMember]
        [Column(Name="Dare")]
        public decimal Dare
        {
            get { return mDare; }
            set 
            {
                if (mDare != value)
                {
                    RaiseNotifyPropertyChanging( "Dare");
                    mDare = value; 
                    RaiseNotifyPropertyChanged( "Dare");
                }
            }
        }

        /// <summary>
        /// Dare and Avere are independent fields: setting one neither changes nor notifies the
        /// other.
        /// </summary>
        private decimal mAvere;
        [DataMember]
        [Column(Name="Avere")]
        public decimal Avere
        {
            get { return mAvere; }
            set 
            {
                if (mAvere != value)
                {
                    RaiseNotifyPropertyChanging( "Avere");
                    mAvere = value; 
                    RaiseNotifyPropertyChanged( "Avere");
                }
            }
        }

        /// <summary>
        /// Saldo is stored exactly as assigned. Nothing in this class derives it from Dare and
        /// Avere, so keeping the three consistent is up to the code that sets them.
        /// </summary>
        private decimal mSaldo;
        [DataMember]
        [Column(Name="Saldo")]
        public decimal Saldo
        {
            get { return mSaldo; }
            set 
            {
                if (mSaldo != value)
                {
                    RaiseNotifyPropertyChanging( "Saldo");
                    mSaldo = value; 
                    RaiseNotifyPropertyChanged( "Saldo");
                }
            }
        }

        /// <summary>
        /// The VB-suffixed decimals repeat the Dare/Avere/Saldo pattern in separate fields. Setting
        /// Dare leaves DareVB untouched, and the reverse holds too.
        /// </summary>
        private decimal mDareVB;
        [DataMember]
        [Column(Name="DareVB")]
        public decimal DareVB
        {
            get { return mDareVB; }
            set 
            {
                if (mDareVB != value)
                {
                    RaiseNotifyPropertyChanging( "DareVB");
                    mDareVB = value; 
                    RaiseNotifyPropertyChanged( "DareVB");
                }
            }
        }

        private decimal mAvereVB;
        [DataMember]
        [Column(Name="AvereVB")]
        public decimal AvereVB
        {
            get { return mAvereVB; }
            set 
            {
                if (mAvereVB != value)
                {
                    RaiseNotifyPropertyChanging( "AvereVB");
                    mAvereVB = value; 
                    RaiseNotifyPropertyChanged( "AvereVB");
                }
            }
        }

        /// <summary>
        /// Like Saldo, SaldoVB is not computed here from DareVB and AvereVB. It holds whatever
        /// value was last assigned.
        /// </summary>
        private decimal mSaldoVB;
        [DataMember]
        [Column(Name="SaldoVB")]
        public decimal SaldoVB
        {
            get { return mSaldoVB; }
            set 
            {
                if (mSaldoVB != value)
                {
                    RaiseNotifyPropertyChanging( "SaldoVB");
                    mSaldoVB = value; 
                    RaiseNotifyPropertyChanged( "SaldoVB");
                }
            }
        }

        /// <summary>
        /// For strings, the != operator compares content ordinally and case-sensitively. Replacing
        /// "AB" with a separate instance holding "AB" raises nothing, while changing "AB" to "ab"
        /// raises both calls.
        /// </summary>
        private string mCodCausale;
        [DataMember]
        [Column(Name="CodCausale")]
        public string CodCausale
        {
            get { return mCodCausale; }
            set 
            {
                // The operator handles null without throwing. Null to null raises nothing, while
                // null to an empty string counts as a change because the two are not equal.
                if (mCodCausale != value)
                {
                    RaiseNotifyPropertyChanging( "CodCausale");
                    mCodCausale = value; 
                    RaiseNotifyPropertyChanged( "CodCausale");
                }
            }
        }

        private string mCodAzienda;
        [DataMember]
        [Column(Name="CodAzienda")]
        public string CodAzienda
        {
            get { return mCodAzienda; }
            set 
            {
                if (mCodAzienda != value)
                {
                    RaiseNotifyPropertyChanging( "CodAzienda");
                    mCodAzienda = value; 
                    RaiseNotifyPropertyChanged( "CodAzienda");
                }
            }
        }

        /// <summary>
        /// Conto and CodConto below are separate fields with their own columns. Nothing here copies
        /// or checks one against the other.
        /// </summary>
        private string mConto;
        [DataMember]
        [Column(Name="Conto")]
        public string Conto
        {
            get { return mConto; }
            set 
            {
                if (mConto != value)
                {
                    RaiseNotifyPropertyChanging( "Conto");
                    mConto = value; 
                    RaiseNotifyPropertyChanged( "Conto");
                }
            }
        }

        private string mCommento;
        [DataMember]
        [Column(Name="Commento")]
        public string Commento
        {
            get { return mCommento; }
            set 
            {
                if (mCommento != value)
                {
                    RaiseNotifyPropertyChanging( "Commento");
                    mCommento = value; 
                    RaiseNotifyPropertyChanged( "Commento");
                }
            }
        }

        /// <summary>
        /// CodPeriodo and Periodo are unrelated in this class. Each setter notifies only under its
        /// own name.
        /// </summary>
        private string mCodPeriodo;
        [DataMember]
        [Column(Name="CodPeriodo")]
        public string CodPeriodo
        {
            get { return mCodPeriodo; }
            set 
            {
                if (mCodPeriodo != value)
                {
                    RaiseNotifyPropertyChanging( "CodPeriodo");
                    mCodPeriodo = value; 
                    RaiseNotifyPropertyChanged( "CodPeriodo");
                }
            }
        }

        private string mPeriodo;
        [DataMember]
        [Column(Name="Periodo")]
        public string Periodo
        {
            get { return mPeriodo; }
            set 
            {
                if (mPeriodo != value)
                {
                    RaiseNotifyPropertyChanging( "Periodo");
                    mPeriodo = value; 
                    RaiseNotifyPropertyChanged( "Periodo");
                }
            }
        }

        private string mCodDivisa;
        [DataMember]
        [Column(Name="CodDivisa")]
        public string CodDivisa
        {
            get { return mCodDivisa; }
            set 
            {
                if (mCodDivisa != value)
                {
                    RaiseNotifyPropertyChanging( "CodDivisa");
                    mCodDivisa = value; 
                    RaiseNotifyPropertyChanged( "CodDivisa");
                }
            }
        }

        /// <summary>
        /// G6 through G10 are declared before CodConto, and G1 through G5 after it. Serialization
        /// order ignores this: under ordinal sorting the members are written G1, G10, G2, G3 and so
        /// on, so G10 follows G1 directly.
        /// </summary>
        private string mG6;
        [DataMember]
        [Column(Name="G6")]
        public string G6
        {
            get { return mG6; }
            set 
            {
                if (mG6 != value)
                {
                    RaiseNotifyPropertyChanging( "G6");
                    mG6 = value; 
                    RaiseNotifyPropertyChanged( "G6");
                }
            }
        }

        private string mG7;
        [DataMember]
        [Column(Name="G7")]
        public string G7
        {
            get { return mG7; }
            set 
            {
                if (mG7 != value)
                {
                    RaiseNotifyPropertyChanging( "G7");
                    mG7 = value; 
                    RaiseNotifyPropertyChanged( "G7");
                }
            }
        }

        private string mG8;
        [DataMember]
        [Column(Name="G8")]
        public string G8
        {
            get { return mG8; }
            set 
            {
                if (mG8 != value)
                {
                    RaiseNotifyPropertyChanging( "G8");
                    mG8 = value; 
                    RaiseNotifyPropertyChanged( "G8");
                }
            }
        }

        private string mG9;
        [DataMember]
        [Column(Name="G9")]
        public string G9
        {
            get { return mG9; }
            set 
            {
                if (mG9 != value)
                {
                    RaiseNotifyPropertyChanging( "G9");
                    mG9 = value; 
                    RaiseNotifyPropertyChanged( "G9");
                }
            }
        }

        /// <summary>
        /// Because of the ordinal sort described for G6, G10 is serialized between G1 and G2, not
        /// after G9.
        /// </summary>
        private string mG10;
        [DataMember]
        [Column(Name="G10")]
        public string G10
        {
            get { return mG10; }
            set 
            {
                if (mG10 != value)
                {
                    RaiseNotifyPropertyChanging( "G10");
                    mG10 = value; 
                    RaiseNotifyPropertyChanged( "G10");
                }
            }
        }

        /// <summary>
        /// Same compare-notify-assign-notify pattern as the other string properties. Assigning an
        /// equal string here is a no-op.
        /// </summary>
        private string mCodConto;
        [DataMember]
        [Column(Name="CodConto")]
        public string CodConto
        {
            get { return mCodConto; }
            set 
            {
                if (mCodConto != value)
                {
                    RaiseNotifyPropertyChanging( "CodConto");
                    mCodConto = value; 
                    RaiseNotifyPropertyChanged( "CodConto");
                }
            }
        }

        /// <summary>
        /// The Column name and the string passed to both change calls contain a space, "Azienda
        /// Controparte". The property identifier has none, and so does the serialized member name,
        /// since DataMember sets no Name. Code matching notifications against property names must
        /// use the spaced string for this property.
        /// </summary>
        private string mAziendaControparte;
        [DataMember]
        [Column(Name="Azienda Controparte")]
        public string AziendaControparte
        {
            get { return mAziendaControparte; }
            set 
            {
                if (mAziendaControparte != value)
                {
                    // The spaced name here matches the Column attribute above, not the property
                    // identifier.
                    RaiseNotifyPropertyChanging( "Azienda Controparte");
                    mAziendaControparte = value; 
                    RaiseNotifyPropertyChanged( "Azienda Controparte");
                }
            }
        }

        private string mG1;
        [DataMember]
        [Column(Name="G1")]
        public string G1
        {
            get { return mG1; }
            set 
            {
                if (mG1 != value)
                {
                    RaiseNotifyPropertyChanging( "G1");
                    mG1 = value; 
                    RaiseNotifyPropertyChanged( "G1");
                }
            }
        }

        private string mG2;
        [DataMember]
        [Column(Name="G2")]
        public string G2
        {
            get { return mG2; }
            set 
            {
                if (mG2 != value)
                {
                    RaiseNotifyPropertyChanging( "G2");
                    mG2 = value; 
                    RaiseNotifyPropertyChanged( "G2");
                }
            }
        }

        private string mG3;
        [DataMember]
        [Column(Name="G3")]
        public string G3
        {
            get { return mG3; }
            set 
            {
                if (mG3 != value)
                {
                    RaiseNotifyPropertyChanging( "G3");
                    mG3 = value; 
                    RaiseNotifyPropertyChanged( "G3");
                }
            }
        }

        private string mG4;
        [DataMember]
        [Column(Name="G4")]
        public string G4
        {
            get { return mG4; }
            set 
            {
                if (mG4 != value)
                {
                    RaiseNotifyPropertyChanging( "G4");
                    mG4 = value; 
                    RaiseNotifyPropertyChanged( "G4");
                }
            }
        }

        private string mG5;
        [DataMember]
        [Column(Name="G5")]
        public string G5
        {
            get { return mG5; }
            set 
            {
                if (mG5 != value)
                {
                    RaiseNotifyPropertyChanging( "G5");
                    mG5 = value; 
                    RaiseNotifyPropertyChanged( "G5");
                }
            }
        }

        /// <summary>
        /// Causale and CodCausale are independent fields. Setting one does not change or notify the
        /// other.
        /// </summary>
        private string mCausale;
        [DataMember]
        [Column(Name="Causale")]
        public string Causale
        {
            get { return mCausale; }
            set 
            {
                if (mCausale != value)
                {
                    RaiseNotifyPropertyChanging( "Causale");
                    mCausale = value; 
                    RaiseNotifyPropertyChanged( "Causale");
                }
            }
        }

        /// <summary>
        /// CodTipoScrittura and TipoScrittura below are stored separately, with no lookup or
        /// consistency check between them.
        /// </summary>
        private string mCodTipoScrittura;
        [DataMember]
        [Column(Name="CodTipoScrittura")]
        public string CodTipoScrittura
        {
            get { return mCodTipoScrittura; }
            set 
            {
                if (mCodTipoScrittura != value)
                {
                    RaiseNotifyPropertyChanging( "CodTipoScrittura");
                    mCodTipoScrittura = value; 
                    RaiseNotifyPropertyChanged( "CodTipoScrittura");
                }
            }
        }

        private string mTipoScrittura;
        [DataMember]
        [Column(Name="TipoScrittura")]
        public string TipoScrittura
        {
            get { return mTipoScrittura; }
            set 
            {
                if (mTipoScrittura != value)
                {
                    RaiseNotifyPropertyChanging( "TipoScrittura");
                    mTipoScrittura = value; 
                    RaiseNotifyPropertyChanged( "TipoScrittura");
                }
            }
        }

        /// <summary>
        /// TipoAzienda is a plain string. Its setter does no validation, so any value, including
        /// null or empty, is accepted and stored.
        /// </summary>
        private string mTipoAzienda;
        [DataMember]
        [Column(Name="TipoAzienda")]
        public string TipoAzienda
        {
            get { return mTipoAzienda; }
            set 
            {
                if (mTipoAzienda != value)
                {
                    RaiseNotifyPropertyChanging( "TipoAzienda");
                    mTipoAzienda = value; 
                    RaiseNotifyPropertyChanged( "TipoAzienda");
                }
            }
        }

        /// <summary>
        /// Azienda and CodAzienda are separate columns. Assigning one leaves the other and its
        /// notifications untouched.
        /// </summary>
        private string mAzienda;
        [DataMember]
        [Column(Name="Azienda")]
        public string Azienda
        {
            get { return mAzienda; }
            set 
            {
                if (mAzienda != value)
                {
                    RaiseNotifyPropertyChanging( "Azienda");
                    mAzienda = value; 
                    RaiseNotifyPropertyChanged( "Azienda");
                }
            }
        }

        /// <summary>
        /// This property uses the unspaced identifier for both its Column name and its change
        /// calls, unlike AziendaControparte, so the two counterpart properties notify under
        /// different naming styles.
        /// </summary>
        private string mCodAziendaControparte;
        [DataMember]
        [Column(Name="CodAziendaControparte")]
        public string CodAziendaControparte
        {
            get { return mCodAziendaControparte; }
            set 
            {
                // If RaiseNotifyPropertyChanging throws, the assignment below never runs and the
                // field keeps its old value. If RaiseNotifyPropertyChanged throws, the new value
                // is already stored. This holds for every setter in the class.
                if (mCodAziendaControparte != value)
                {
                    RaiseNotifyPropertyChanging( "CodAziendaControparte");
                    mCodAziendaControparte = value; 
                    RaiseNotifyPropertyChanged( "CodAziendaControparte");
                }
            }
        }

    } 
}
