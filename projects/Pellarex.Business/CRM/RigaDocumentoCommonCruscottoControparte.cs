/*
 * Holds one document line for the counterparty dashboard as a data-contract object derived from
 * AbstractTempTableItem. Each property keeps a private backing field. Its setter does nothing when
 * the new value equals the stored one; otherwise it raises the inherited changing notification,
 * stores the value and raises the changed notification. DataMember names set the element names the
 * data-contract serializer writes, and Column attributes carry a column name for most properties.
 * Nothing here computes or validates values: quantity, price, discounts and amounts are stored
 * exactly as assigned, so whoever fills the object must keep them consistent.
 */
using System.Runtime.Serialization;
using System.ServiceModel;
using Pellarex.EstroAF;

namespace Pellarex.CRM
{
    [DataContract(Namespace = EntityHelper.NAMESPACE)]
    public class RigaDocumentoCommonCruscottoControparte : AbstractTempTableItem
    {
        /// <summary>
        /// Backing field for IdDocumento. The property is virtual and has no Column attribute, so a
        /// derived class can override it with its own field and mapping.
        /// </summary>
        private int mIdDocumento;
        [DataMember(Name = "RO1")]
        public virtual int IdDocumento
        {
            get
            {
                return mIdDocumento;
            }
            set
            {
                // The equality guard suppresses both notifications when the value is unchanged, so
                // assigning the same number twice raises nothing. For int this is a plain value
                // comparison.
                if (mIdDocumento != value)
                {
                    // Changing is raised before the field is written, so its listeners still read
                    // the old value through the getter. Changed follows the write, so its
                    // listeners read the new one. Swapping these lines would hand both listeners
                    // the same value.
                    RaiseNotifyPropertyChanging(nameof(IdDocumento));
                    mIdDocumento = value;
                    RaiseNotifyPropertyChanged(nameof(IdDocumento));
                }
            }
        }
        /// <summary>
        /// The Column name (IdRiga here, then NrRiga, CodArt and so on below) often differs from
        /// the property name. Renaming a property therefore leaves the column link alone, while
        /// editing the Column text changes which column name the property is tied to.
        /// </summary>
        private int mIdRiga;
        [DataMember(Name = "RO2")]
        [Column(Name = "IdRiga")]
        public int IdRiga
        {
            get
            {
                return mIdRiga;
            }
            set
            {
                if (mIdRiga != value)
                {
                    RaiseNotifyPropertyChanging(nameof(IdRiga));
                    mIdRiga = value;
                    RaiseNotifyPropertyChanged(nameof(IdRiga));
                }
            }
        }
        private int mNumeroRiga;
        [DataMember(Name = "RO3")]
        [Column(Name = "NrRiga")]
        public int NumeroRiga
        {
            get
            {
                return mNumeroRiga;
            }
            set
            {
                if (mNumeroRiga != value)
                {
                    RaiseNotifyPropertyChanging(nameof(NumeroRiga));
                    mNumeroRiga = value;
                    RaiseNotifyPropertyChanged(nameof(NumeroRiga));
                }
            }
        }
        /// <summary>
        /// For strings the != operator compares content ordinally and case-sensitively. Changing
        /// "abc" to "ABC" raises notifications, and going from null to an empty string also counts
        /// as a change.
        /// </summary>
        private string mArticolo;
        [DataMember(Name = "RO4")]
        [Column(Name = "CodArt")]
        public string Articolo
        {
            get
            {
                return mArticolo;
            }
            set
            {
                if (mArticolo != value)
                {
                    RaiseNotifyPropertyChanging(nameof(Articolo));
                    mArticolo = value;
                    RaiseNotifyPropertyChanged(nameof(Articolo));
                }
            }
        }
        private string mDescrizione;
        [DataMember(Name = "RO5")]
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
                    RaiseNotifyPropertyChanging(nameof(Descrizione));
                    mDescrizione = value;
                    RaiseNotifyPropertyChanged(nameof(Descrizione));
                }
            }
        }
        private string mDeposito;
        [DataMember(Name = "RO6")]
        [Column(Name = "CodDep")]
        public string Deposito
        {
            get
            {
                return mDeposito;
            }
            set
            {
                if (mDeposito != value)
                {
                    RaiseNotifyPropertyChanging(nameof(Deposito));
                    mDeposito = value;
                    RaiseNotifyPropertyChanged(nameof(Deposito));
                }
            }
        }
        private string mCausale;
        [DataMember(Name = "RO7")]
        [Column(Name = "CodCausale")]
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
                    RaiseNotifyPropertyChanging(nameof(Causale));
                    mCausale = value;
                    RaiseNotifyPropertyChanged(nameof(Causale));
                }
            }
        }
        /// <summary>
        /// Deposito2 and Causale2 are a second code pair (CodDep2, CodCausale2) stored beside
        /// Deposito and Causale. No setter links the pairs, so either can change without touching
        /// the other.
        /// </summary>
        private string mDeposito2;
        [DataMember(Name = "RO8")]
        [Column(Name = "CodDep2")]
        public string Deposito2
        {
            get
            {
                return mDeposito2;
            }
            set
            {
                if (mDeposito2 != value)
                {
                    RaiseNotifyPropertyChanging(nameof(Deposito2));
                    mDeposito2 = value;
                    RaiseNotifyPropertyChanged(nameof(Deposito2));
                }
            }
        }
        private string mCausale2;
        [DataMember(Name = "RO9")]
        [Column(Name = "CodCausale2")]
        public string Causale2
        {
            get
            {
                return mCausale2;
            }
            set
            {
                if (mCausale2 != value)
                {
                    RaiseNotifyPropertyChanging(nameof(Causale2));
                    mCausale2 = value;
                    RaiseNotifyPropertyChanged(nameof(Causale2));
                }
            }
        }
        /// <summary>
        /// The DataMember name, not the property name, is what appears in serialized data, so it
        /// must stay stable for any peer reading this contract. From here on the names run R10 to
        /// R18, not RO10 onward, and they must stay unique within the class.
        /// </summary>
        private string mUnitaMisura;
        [DataMember(Name = "R10")]
        [Column(Name = "CodUnMis")]
        public string UnitaMisura
        {
            get
            {
                return mUnitaMisura;
            }
            set
            {
                if (mUnitaMisura != value)
                {
                    RaiseNotifyPropertyChanging(nameof(UnitaMisura));
                    mUnitaMisura = value;
                    RaiseNotifyPropertyChanged(nameof(UnitaMisura));
                }
            }
        }
        /// <summary>
        /// Decimal equality ignores scale. With 1.0m stored, assigning 1.00m compares equal, so no
        /// notification fires and the field keeps 1.0m, which formats with one decimal place rather
        /// than two.
        /// </summary>
        private decimal mQuantita;
        [DataMember(Name = "R11")]
        [Column(Name = "Qta")]
        public decimal Quantita
        {
            get
            {
                return mQuantita;
            }
            set
            {
                if (mQuantita != value)
                {
                    RaiseNotifyPropertyChanging(nameof(Quantita));
                    mQuantita = value;
                    RaiseNotifyPropertyChanged(nameof(Quantita));
                }
            }
        }
        /// <summary>
        /// ValoreUnitario and Imponibile are virtual and, unlike their neighbours, have no Column
        /// attribute, so a derived class can override them. The setter stores the value as given.
        /// </summary>
        private decimal mValoreUnitario;
        [DataMember(Name = "R12")]
        public virtual decimal ValoreUnitario
        {
            get
            {
                return mValoreUnitario;
            }
            set
            {
                if (mValoreUnitario != value)
                {
                    RaiseNotifyPropertyChanging(nameof(ValoreUnitario));
                    mValoreUnitario = value;
                    RaiseNotifyPropertyChanged(nameof(ValoreUnitario));
                }
            }
        }
        /// <summary>
        /// Imponibile is not derived from Quantita and ValoreUnitario here. With Quantita 3 and
        /// ValoreUnitario 10 it still reads whatever was last assigned, or 0 if it was never set.
        /// </summary>
        private decimal mImponibile;
        [DataMember(Name = "R13")]
        public virtual decimal Imponibile
        {
            get
            {
                return mImponibile;
            }
            set
            {
                if (mImponibile != value)
                {
                    RaiseNotifyPropertyChanging(nameof(Imponibile));
                    mImponibile = value;
                    RaiseNotifyPropertyChanged(nameof(Imponibile));
                }
            }
        }
        /// <summary>
        /// The four percentages are stored independently with no range check, so values such as -5
        /// or 150 are accepted. This class does not work out how they combine into a discount.
        /// </summary>
        private decimal mSconto1;
        [DataMember(Name = "R14")]
        [Column(Name = "PercSconto1")]
        public decimal Sconto1
        {
            get
            {
                return mSconto1;
            }
            set
            {
                if (mSconto1 != value)
                {
                    RaiseNotifyPropertyChanging(nameof(Sconto1));
                    mSconto1 = value;
                    RaiseNotifyPropertyChanged(nameof(Sconto1));
                }
            }
        }
        private decimal mSconto2;
        [DataMember(Name = "R15")]
        [Column(Name = "PercSconto2")]
        public decimal Sconto2
        {
            get
            {
                return mSconto2;
            }
            set
            {
                if (mSconto2 != value)
                {
                    RaiseNotifyPropertyChanging(nameof(Sconto2));
                    mSconto2 = value;
                    RaiseNotifyPropertyChanged(nameof(Sconto2));
                }
            }
        }
        private decimal mSconto3;
        [DataMember(Name = "R16")]
        [Column(Name = "PercSconto3")]
        public decimal Sconto3
        {
            get
            {
                return mSconto3;
            }
            set
            {
                if (mSconto3 != value)
                {
                    RaiseNotifyPropertyChanging(nameof(Sconto3));
                    mSconto3 = value;
                    RaiseNotifyPropertyChanged(nameof(Sconto3));
                }
            }
        }
        private decimal mSconto4;
        [DataMember(Name = "R17")]
        [Column(Name = "PercSconto4")]
        public decimal Sconto4
        {
            get
            {
                return mSconto4;
            }
            set
            {
                if (mSconto4 != value)
                {
                    RaiseNotifyPropertyChanging(nameof(Sconto4));
                    mSconto4 = value;
                    RaiseNotifyPropertyChanged(nameof(Sconto4));
                }
            }
        }
        /// <summary>
        /// ImportoSconto is a separate amount column. It is not recomputed when Sconto1 to Sconto4
        /// change, so updating a percentage leaves it as it was.
        /// </summary>
        private decimal mImportoSconto;
        [DataMember(Name = "R18")]
        [Column(Name = "ImportoSconto")]
        public decimal ImportoSconto
        {
            get
            {
                return mImportoSconto;
            }
            set
            {
                if (mImportoSconto != value)
                {
                    RaiseNotifyPropertyChanging(nameof(ImportoSconto));
                    mImportoSconto = value;
                    RaiseNotifyPropertyChanged(nameof(ImportoSconto));
                }
            }
        }
    }
}
