/*
 * Declares the abstract base for a quantity row of a price list, stored as an item of a temporary
 * table. A row carries integer identifiers for the list, validity and row, its own row identifier
 * and number, list and article codes, a from and to quantity pair, a unit value, four discount
 * fields, a discount amount and an operation state. Each setter compares with the stored value
 * and, only on a change, raises a changing notification, assigns, then raises a changed
 * notification. Four sealed subclasses in ScalaQta.cs derive from it without adding members:
 * Aziendale and Anagrafico, each for Cliente and Fornitore.
 */
using System.Runtime.Serialization;

using Pellarex.EstroAF;

namespace Pellarex.Listini
{
    /// <summary>
    /// Being abstract, this class is instantiated through the sealed subclasses such as
    /// RigaQuantitaListinoAziendaleCliente. The namespace and the DataMember names QL1 to QL16 are
    /// what identify members in serialized data, so changing them breaks data already exchanged.
    /// </summary>
    [DataContract(Namespace = "http://www.vendor.example/entity")]
    public abstract class RigaQuantitaListino : AbstractTempTableItem
    {
        /// <summary>
        /// Backing fields for the properties below; assigning them directly bypasses the
        /// notifications the setters raise.
        /// </summary>
        int mIdListino;
        int mIdValidita;
        int mIdRiga;
        int mIdRigaQuantita;
        int mNrRigaQuantita;
        string mCodListino;
        decimal mQuantitaDa;
        decimal mQuantitaA;
        decimal mValoreUnitario;
        decimal mSconto1;
        decimal mSconto2;
        decimal mSconto3;
        decimal mSconto4;
        decimal mImportoSconto;
        string mCodArt;
        /// <summary>
        /// Holds the row's operation state. It is exposed through StatoOperazione and mapped to a
        /// column of the same name.
        /// </summary>
        TempTableColumnState mStatoOperazione;

        /// <summary>
        /// IdListino, IdValidita and IdRiga are plain integers with no checks in this class;
        /// ScalaQta carries the same IdValidita and IdRiga pair.
        /// </summary>
        [DataMember(Name = "QL1")]
        [Column(Name = nameof(IdListino))]
        public int IdListino
        {
            get { return mIdListino; }
            set
            {
                // Changing is raised while the old value is still stored, so a handler can still
                // read it; setting an equal value raises no events.
                if (mIdListino != value)
                {
                    RaiseNotifyPropertyChanging(nameof(IdListino));
                    mIdListino = value;
                    RaiseNotifyPropertyChanged(nameof(IdListino));
                }
            }
        }
        
        [DataMember(Name = "QL2")]
        [Column(Name = nameof(IdValidita))]
        public int IdValidita
        {
            get { return mIdValidita; }
            set
            {
                if (mIdValidita != value)
                {
                    RaiseNotifyPropertyChanging(nameof(IdValidita));
                    mIdValidita = value;
                    RaiseNotifyPropertyChanged(nameof(IdValidita));
                }
            }
        }

        [DataMember(Name = "QL3")]
        [Column(Name = nameof(IdRiga))]
        public int IdRiga
        {
            get { return mIdRiga; }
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

        /// <summary>
        /// The property is IdRigaQuantita but the column is IdRigaQta; NrRigaQuantita below
        /// likewise maps to NrRigaQta.
        /// </summary>
        [DataMember(Name = "QL4")]
        [Column(Name = "IdRigaQta")]
        public int IdRigaQuantita
        {
            get { return mIdRigaQuantita; }
            set
            {
                if (mIdRigaQuantita != value)
                {
                    RaiseNotifyPropertyChanging(nameof(IdRigaQuantita));
                    mIdRigaQuantita = value;
                    RaiseNotifyPropertyChanged(nameof(IdRigaQuantita));
                }
            }
        }

        [DataMember(Name = "QL5")]
        [Column(Name = "NrRigaQta")]
        public int NrRigaQuantita
        {
            get { return mNrRigaQuantita; }
            set
            {
                if (mNrRigaQuantita != value)
                {
                    RaiseNotifyPropertyChanging(nameof(NrRigaQuantita));
                    mNrRigaQuantita = value;
                    RaiseNotifyPropertyChanged(nameof(NrRigaQuantita));
                }
            }
        }

        /// <summary>
        /// StringLen caps the list code at 10 characters and CodArt at 50; neither property is
        /// marked Required.
        /// </summary>
        [DataMember(Name = "QL6")]
        [Column(Name = nameof(CodListino))]
        [StringLen(10)]
        public string CodListino
        {
            get { return mCodListino; }
            set
            {
                // String inequality compares contents, so reassigning an equal code raises no
                // notification.
                if (mCodListino != value)
                {
                    RaiseNotifyPropertyChanging(nameof(CodListino));
                    mCodListino = value;
                    RaiseNotifyPropertyChanged(nameof(CodListino));
                }
            }
        }

        /// <summary>
        /// QuantitaDa and QuantitaA map to columns QtaDa and QtaA. No code in this class relates
        /// them, so QuantitaDa 10 with QuantitaA 5 is stored as given.
        /// </summary>
        [DataMember(Name = "QL7")]
        [Column(Name = "QtaDa")]
        public decimal QuantitaDa
        {
            get { return mQuantitaDa; }
            set
            {
                if (mQuantitaDa != value)
                {
                    RaiseNotifyPropertyChanging(nameof(QuantitaDa));
                    mQuantitaDa = value;
                    RaiseNotifyPropertyChanged(nameof(QuantitaDa));
                }
            }
        }

        [DataMember(Name = "QL8")]
        [Column(Name = "QtaA")]
        public decimal QuantitaA
        {
            get { return mQuantitaA; }
            set
            {
                if (mQuantitaA != value)
                {
                    RaiseNotifyPropertyChanging(nameof(QuantitaA));
                    mQuantitaA = value;
                    RaiseNotifyPropertyChanged(nameof(QuantitaA));
                }
            }
        }

        /// <summary>
        /// Maps to a column named ValoreUnitario, the same name PromozioneEntity uses for its unit
        /// value.
        /// </summary>
        [DataMember(Name = "QL9")]
        [Column(Name = nameof(ValoreUnitario))]
        public decimal ValoreUnitario
        {
            get { return mValoreUnitario; }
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
        /// Sconto1 to Sconto4 map to columns PercentualeSconto1 to PercentualeSconto4, while the
        /// backing fields here drop the Percentuale prefix that PromozioneEntity's fields keep.
        /// </summary>
        [DataMember(Name = "QL10")]
        [Column(Name = "PercentualeSconto1")]
        public decimal Sconto1
        {
            get { return mSconto1; }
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

        [DataMember(Name="QL11")]
        [Column(Name = "PercentualeSconto2")]
        public decimal Sconto2
        {
            get { return mSconto2; }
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

        [DataMember(Name = "QL12")]
        [Column(Name = "PercentualeSconto3")]
        public decimal Sconto3
        {
            get { return mSconto3; }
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

        [DataMember(Name = "QL13")]
        [Column(Name = "PercentualeSconto4")]
        public decimal Sconto4
        {
            get { return mSconto4; }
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
        /// Serialized as QL14, after the four discounts. The explicit Name values, not the order of
        /// declaration, determine the serialized names.
        /// </summary>
        [DataMember(Name="QL14")]
        [Column(Name = nameof(ImportoSconto))]
        public decimal ImportoSconto
        {
            get { return mImportoSconto; }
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

        [DataMember(Name = "QL15")]
        [Column(Name = nameof(CodArt))]
        [StringLen(50)]
        public string CodArt
        {
            get { return mCodArt; }
            set
            {
                if (mCodArt != value)
                {
                    RaiseNotifyPropertyChanging(nameof(CodArt));
                    mCodArt = value;
                    RaiseNotifyPropertyChanged(nameof(CodArt));
                }
            }
        }

        /// <summary>
        /// A change of state raises the same changing and changed notifications as the data
        /// properties, so a listener tells them apart only by the property name passed.
        /// </summary>
        [DataMember(Name = "QL16")]
        [Column(Name = nameof(StatoOperazione))]
        public TempTableColumnState StatoOperazione
        {
            get { return mStatoOperazione; }
            set
            {
                if (mStatoOperazione != value)
                {
                    RaiseNotifyPropertyChanging(nameof(StatoOperazione));
                    mStatoOperazione = value;
                    RaiseNotifyPropertyChanged(nameof(StatoOperazione));
                }
            }
        }
    }
}
