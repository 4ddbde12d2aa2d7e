/*
 * Quantity-scale row for a price list, also an AbstractTempTableItem. It holds a quantity range
 * from QuantitaDa to QuantitaA with its own unit value, four percentage discounts and an amount
 * discount. The row is keyed by row id, scale-row id and number, list, validity and article.
 * Setters follow the same change-guarded pattern, raising PropertyChanging and PropertyChanged
 * only on a real change. The reset operations clear discounts through those setters.
 */
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.Listini
{
    /// <summary>
    /// Members serialize as QL1 to QL14, except CodListino, which has a bare DataMember and goes
    /// out under its property name.
    /// </summary>
    [DataContract(Namespace = "http://www.vendor.example/entity")]
    public class RigaSconti : AbstractTempTableItem
    {
        #region Private Field
        /// <summary>
        /// Field and column names do not always match the property names: mValUnitario backs
        /// ValoreUnitario, and the columns QtaDa, QtaA and CodArt back QuantitaDa, QuantitaA and
        /// Articolo.
        /// </summary>
        private int mIdRiga;
        private int mIdRigaQta;
        private int mNrRigaQta;
        private string mCodListino;
        private decimal mQuantitaDa;
        private decimal mQuantitaA;
        private decimal mValUnitario;
        private decimal mSconto1;
        private decimal mSconto2;
        private decimal mSconto3;
        private decimal mSconto4;
        private decimal mImportoSconto;
        private int mIdListino;
        private int mIdValidita;
        private string mArticolo;

        #endregion

        #region Public Property
        /// <summary>
        /// The column name is lowercase idRiga here, while RigaListino maps IdRiga.
        /// </summary>
        [ColumnAttribute(Name = "idRiga")]
        [DataMember(Name = "QL1")]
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

        /// <summary>
        /// IdRigaQta and NrRigaQta are two separate integers; this class sets no relation between
        /// them or to IdRiga.
        /// </summary>
        [ColumnAttribute(Name = "IdRigaQta")]
        [DataMember(Name = "QL2")]
        public int IdRigaQta
        {
            get { return mIdRigaQta; }
            set
            {
                if (mIdRigaQta != value) 
                {
                    RaiseNotifyPropertyChanging("IdRigaQta");
                    mIdRigaQta = value;
                    RaiseNotifyPropertyChanged("IdRigaQta");
                }
            }
        }

        [ColumnAttribute(Name = "NrRigaQta")]
        [DataMember(Name = "QL3")]
        public int NrRigaQta
        {
            get { return mNrRigaQta; }
            set
            {
                if (mNrRigaQta != value) 
                {
                    RaiseNotifyPropertyChanging("NrRigaQta");
                    mNrRigaQta = value;
                    RaiseNotifyPropertyChanged("NrRigaQta");
                }
            }
        }

        /// <summary>
        /// With a bare DataMember, the serialized name is CodListino itself, so renaming this
        /// property changes the wire name, unlike the QL-named members.
        /// </summary>
        [ColumnAttribute(Name = "CodListino")]
        [StringLen(10)]
        [DataMember]
        public string CodListino
        {
            get { return mCodListino; }
            set
            {
                if (mCodListino != value)
                {
                    RaiseNotifyPropertyChanging("CodListino");
                    mCodListino = value;
                    RaiseNotifyPropertyChanged("CodListino");
                }
            }
        }

        /// <summary>
        /// The bounds are stored as given: nothing here checks that QuantitaDa is not greater than
        /// QuantitaA, or decides whether either end is inclusive.
        /// </summary>
        [ColumnAttribute(Name = "QtaDa")]
        [DataMember(Name = "QL4")]
        public decimal QuantitaDa
        {
            get { return mQuantitaDa; }
            set
            {
                // Decimal comparison ignores trailing zeros: 1 and 1.000 are equal, so reassigning
                // one over the other raises no events.
                if (mQuantitaDa != value) 
                {
                    RaiseNotifyPropertyChanging("QuantitaDa");
                    mQuantitaDa = value;
                    RaiseNotifyPropertyChanged("QuantitaDa");
                }
            }
        }

        [ColumnAttribute(Name = "QtaA")]
        [DataMember(Name = "QL5")]
        public decimal QuantitaA
        {
            get { return mQuantitaA; }
            set
            {
                if (mQuantitaA != value) 
                {
                    RaiseNotifyPropertyChanging("QuantitaA");
                    mQuantitaA = value;
                    RaiseNotifyPropertyChanged("QuantitaA");
                }
            }
        }

        /// <summary>
        /// The property ValoreUnitario is backed by mValUnitario and maps to column ValoreUnitario,
        /// serialized as QL6.
        /// </summary>
        [ColumnAttribute(Name = "ValoreUnitario")]
        [DataMember(Name = "QL6")]
        public decimal ValoreUnitario
        {
            get { return mValUnitario; }
            set
            {
                if (mValUnitario != value) 
                {
                    RaiseNotifyPropertyChanging("ValoreUnitario");
                    mValUnitario = value;
                    RaiseNotifyPropertyChanged("ValoreUnitario");
                }
            }
        }

        /// <summary>
        /// The four discounts use the same PercentualeSconto1 to PercentualeSconto4 column names as
        /// RigaListino but serialize as QL7 to QL10.
        /// </summary>
        [ColumnAttribute(Name = "PercentualeSconto1")]
        [DataMember(Name = "QL7")]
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

        [ColumnAttribute(Name = "PercentualeSconto2")]
        [DataMember(Name = "QL8")]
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

        [ColumnAttribute(Name = "PercentualeSconto3")]
        [DataMember(Name = "QL9")]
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

        [ColumnAttribute(Name = "PercentualeSconto4")]
        [DataMember(Name = "QL10")]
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
        /// ImportoSconto is QL11 here and AL13 in RigaListino, although both map to column
        /// ImportoSconto.
        /// </summary>
        [ColumnAttribute(Name = "ImportoSconto")]
        [DataMember(Name = "QL11")]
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

        /// <summary>
        /// IdListino and IdValidita use the same column names as in RigaListino, serialized here as
        /// QL12 and QL13.
        /// </summary>
        [ColumnAttribute(Name = "IdListino")]
        [DataMember(Name = "QL12")]
        public int IdListino
        {
            get { return mIdListino; }
            set
            {
                if (mIdListino != value) 
                {
                    RaiseNotifyPropertyChanging("IdListino");
                    mIdListino = value;
                    RaiseNotifyPropertyChanged("IdListino");
                }
            }
        }

        [ColumnAttribute(Name = "IdValidita")]
        [DataMember(Name = "QL13")]
        public int IdValidita
        {
            get { return mIdValidita; }
            set
            {
                if (mIdValidita != value) 
                {
                    RaiseNotifyPropertyChanging("IdValidita");
                    mIdValidita = value;
                    RaiseNotifyPropertyChanged("IdValidita");
                }
            }
        }

        /// <summary>
        /// The article code is read from column CodArt and carries a length annotation of 50.
        /// </summary>
        [ColumnAttribute(Name = "CodArt")]
        [StringLen(50)]
        [DataMember(Name = "QL14")]
        public string Articolo
        {
            get { return mArticolo; }
            set
            {
                if (mArticolo != value) 
                {
                    RaiseNotifyPropertyChanging("Articolo");
                    mArticolo = value;
                    RaiseNotifyPropertyChanged("Articolo");
                }
            }
        }
        #endregion

        #region Operations
        /// <summary>
        /// Sets each discount to 0 through its setter. For example, with Sconto2 = 3 and Sconto4 =
        /// 1.5, two event pairs fire and the fields already at zero stay silent. ImportoSconto is
        /// untouched.
        /// </summary>
        public void ResettaSconti()
        {
            Sconto1 = 0;
            Sconto2 = 0;
            Sconto3 = 0;
            Sconto4 = 0;
        }

        /// <summary>
        /// Separate from ResettaSconti; a caller clearing every discount on the row needs both
        /// calls.
        /// </summary>
        public void ResettaImportoSconto()
        {
            ImportoSconto = 0;
        }
        #endregion
    }
}
