/*
 * Stores one simulated reorder row on top of what RigaDocumentoOrigine holds: a supplier name and
 * numeric id, a provenance value, two code strings, a destination document type, and decimal
 * list-price and last-purchase values. Values enter only through the property setters. Each setter
 * compares the new value with its private field. Only when they differ does it call
 * RaiseNotifyPropertyChanging, store the value, and then call RaiseNotifyPropertyChanged. No
 * property reads or changes another, so callers must keep related prices and discounts consistent
 * themselves.
 */
namespace Pellarex.Acquisti
{
    using Pellarex.Common;
    using Pellarex.EstroAF;
    using System;
    using System.CodeDom.Compiler;
    using System.Runtime.Serialization;

    /// <summary>
    /// Only the DataMember properties are part of the data contract, so serialization goes through
    /// these getters and setters, not through the private fields. Changing the contract namespace
    /// or any member name breaks exchange with peers built against the current contract.
    /// </summary>
    [DataContract(Namespace="http://www.pellarex.it/entity")]
    public class RigaDocumentoRiordinoArticoliDaRDASimulazione : RigaDocumentoOrigine
    {
        /// <summary>
        /// The backing fields are written only by the setters below. Until a setter runs they hold
        /// the type defaults: null for strings, 0 for the int and decimals, and the zero value for
        /// the enums.
        /// </summary>
        private string mRagioneSocialeFornitore;
        private int mIdAnagraficaFornitore;
        private Pellarex.Enum.TipoProvenienza mProvenienza;
        private string mCommessa;
        private string mSottocommessa;
        private Pellarex.Enum.TipologiaDocumento mTipoDocumentoDestinazione;
        /// <summary>
        /// The decimal fields are stored exactly as given. None of them is computed from the others
        /// or rounded here.
        /// </summary>
        private decimal mValoreUnitarioListino;
        private decimal mSconto1Listino;
        private decimal mSconto2Listino;
        private decimal mSconto3Listino;
        private decimal mSconto4Listino;
        private decimal mImportoScontoListino;
        private decimal mImportoUltimoAcquisto;
        private decimal mUltimoSconto1;
        private decimal mUltimoSconto2;
        private decimal mUltimoSconto3;
        private decimal mUltimoSconto4;
        private decimal mUltimoSconto;
        private decimal mUltimoScontoAValore;

        /// <summary>
        /// Every property in the class follows the same pattern: compare with the field, then
        /// Changing, assign, Changed. A new property should copy it exactly, including the name
        /// string.
        /// </summary>
        [DataMember, Column(Name="RagioneSocialeFornitore")]
        public string RagioneSocialeFornitore
        {
            get => 
                this.mRagioneSocialeFornitore;
            set
            {
                // For strings, != compares contents, so assigning an equal but different string
                // instance does nothing. Null and the empty string count as different, so either
                // change raises both notifications.
                if (this.mRagioneSocialeFornitore != value)
                {
                    // The Changing call is made while the field still holds the old value, and the
                    // Changed call only after the new value is stored. Swapping these lines would
                    // reverse that.
                    base.RaiseNotifyPropertyChanging("RagioneSocialeFornitore");
                    this.mRagioneSocialeFornitore = value;
                    base.RaiseNotifyPropertyChanged("RagioneSocialeFornitore");
                }
            }
        }

        [Column(Name="IdAnagraficaFornitore"), DataMember]
        public int IdAnagraficaFornitore
        {
            get => 
                this.mIdAnagraficaFornitore;
            set
            {
                // On a new instance the field is already 0, so assigning 0 raises no notification;
                // assigning 5 raises Changing and Changed once, and assigning 5 again raises
                // nothing.
                if (this.mIdAnagraficaFornitore != value)
                {
                    base.RaiseNotifyPropertyChanging("IdAnagraficaFornitore");
                    this.mIdAnagraficaFornitore = value;
                    base.RaiseNotifyPropertyChanged("IdAnagraficaFornitore");
                }
            }
        }

        [Column(Name="Provenienza"), DataMember]
        public Pellarex.Enum.TipoProvenienza Provenienza
        {
            get => 
                this.mProvenienza;
            set
            {
                if (this.mProvenienza != value)
                {
                    base.RaiseNotifyPropertyChanging("Provenienza");
                    this.mProvenienza = value;
                    base.RaiseNotifyPropertyChanged("Provenienza");
                }
            }
        }

        /// <summary>
        /// The Column name here is CodCommessa while the property and the notification use
        /// Commessa, so renaming one of them does not rename the other.
        /// </summary>
        [DataMember, Column(Name="CodCommessa")]
        public string Commessa
        {
            get => 
                this.mCommessa;
            set
            {
                if (this.mCommessa != value)
                {
                    base.RaiseNotifyPropertyChanging("Commessa");
                    this.mCommessa = value;
                    base.RaiseNotifyPropertyChanged("Commessa");
                }
            }
        }

        /// <summary>
        /// As with Commessa, the Column name CodSottocommessa differs from the property name used
        /// in the notifications.
        /// </summary>
        [DataMember, Column(Name="CodSottocommessa")]
        public string Sottocommessa
        {
            get => 
                this.mSottocommessa;
            set
            {
                if (this.mSottocommessa != value)
                {
                    base.RaiseNotifyPropertyChanging("Sottocommessa");
                    this.mSottocommessa = value;
                    base.RaiseNotifyPropertyChanged("Sottocommessa");
                }
            }
        }

        [DataMember, Column(Name="TipoDocumentoDestinazione")]
        public Pellarex.Enum.TipologiaDocumento TipoDocumentoDestinazione
        {
            get => 
                this.mTipoDocumentoDestinazione;
            set
            {
                if (this.mTipoDocumentoDestinazione != value)
                {
                    base.RaiseNotifyPropertyChanging("TipoDocumentoDestinazione");
                    this.mTipoDocumentoDestinazione = value;
                    base.RaiseNotifyPropertyChanged("TipoDocumentoDestinazione");
                }
            }
        }

        [Column(Name="ValoreUnitarioListino"), DataMember]
        public decimal ValoreUnitarioListino
        {
            get => 
                this.mValoreUnitarioListino;
            set
            {
                // Decimal equality ignores scale. If the field holds 10.5 and 10.50 is assigned,
                // the values compare equal, nothing is raised, and the field keeps 10.5 with its
                // original scale.
                if (this.mValoreUnitarioListino != value)
                {
                    base.RaiseNotifyPropertyChanging("ValoreUnitarioListino");
                    this.mValoreUnitarioListino = value;
                    base.RaiseNotifyPropertyChanged("ValoreUnitarioListino");
                }
            }
        }

        [DataMember, Column(Name="Sconto1Listino")]
        public decimal Sconto1Listino
        {
            get => 
                this.mSconto1Listino;
            set
            {
                if (this.mSconto1Listino != value)
                {
                    base.RaiseNotifyPropertyChanging("Sconto1Listino");
                    this.mSconto1Listino = value;
                    base.RaiseNotifyPropertyChanged("Sconto1Listino");
                }
            }
        }

        [DataMember, Column(Name="Sconto2Listino")]
        public decimal Sconto2Listino
        {
            get => 
                this.mSconto2Listino;
            set
            {
                if (this.mSconto2Listino != value)
                {
                    base.RaiseNotifyPropertyChanging("Sconto2Listino");
                    this.mSconto2Listino = value;
                    base.RaiseNotifyPropertyChanged("Sconto2Listino");
                }
            }
        }

        [DataMember, Column(Name="Sconto3Listino")]
        public decimal Sconto3Listino
        {
            get => 
                this.mSconto3Listino;
            set
            {
                if (this.mSconto3Listino != value)
                {
                    base.RaiseNotifyPropertyChanging("Sconto3Listino");
                    this.mSconto3Listino = value;
                    base.RaiseNotifyPropertyChanged("Sconto3Listino");
                }
            }
        }

        [Column(Name="Sconto4Listino"), DataMember]
        public decimal Sconto4Listino
        {
            get => 
                this.mSconto4Listino;
            set
            {
                if (this.mSconto4Listino != value)
                {
                    base.RaiseNotifyPropertyChanging("Sconto4Listino");
                    this.mSconto4Listino = value;
                    base.RaiseNotifyPropertyChanged("Sconto4Listino");
                }
            }
        }

        /// <summary>
        /// Setting the four Sconto*Listino values does not update this amount, and setting this
        /// amount does not change them; each is stored as assigned.
        /// </summary>
        [Column(Name="ImportoScontoListino"), DataMember]
        public decimal ImportoScontoListino
        {
            get => 
                this.mImportoScontoListino;
            set
            {
                if (this.mImportoScontoListino != value)
                {
                    base.RaiseNotifyPropertyChanging("ImportoScontoListino");
                    this.mImportoScontoListino = value;
                    base.RaiseNotifyPropertyChanged("ImportoScontoListino");
                }
            }
        }

        [Column(Name="ImportoUltimoAcquisto"), DataMember]
        public decimal ImportoUltimoAcquisto
        {
            get => 
                this.mImportoUltimoAcquisto;
            set
            {
                if (this.mImportoUltimoAcquisto != value)
                {
                    base.RaiseNotifyPropertyChanging("ImportoUltimoAcquisto");
                    this.mImportoUltimoAcquisto = value;
                    base.RaiseNotifyPropertyChanged("ImportoUltimoAcquisto");
                }
            }
        }

        [Column(Name="UltimoSconto1"), DataMember]
        public decimal UltimoSconto1
        {
            get => 
                this.mUltimoSconto1;
            set
            {
                if (this.mUltimoSconto1 != value)
                {
                    base.RaiseNotifyPropertyChanging("UltimoSconto1");
                    this.mUltimoSconto1 = value;
                    base.RaiseNotifyPropertyChanged("UltimoSconto1");
                }
            }
        }

        [Column(Name="UltimoSconto2"), DataMember]
        public decimal UltimoSconto2
        {
            get => 
                this.mUltimoSconto2;
            set
            {
                if (this.mUltimoSconto2 != value)
                {
                    base.RaiseNotifyPropertyChanging("UltimoSconto2");
                    this.mUltimoSconto2 = value;
                    base.RaiseNotifyPropertyChanged("UltimoSconto2");
                }
            }
        }

        [DataMember, Column(Name="UltimoSconto3")]
        public decimal UltimoSconto3
        {
            get => 
                this.mUltimoSconto3;
            set
            {
                if (this.mUltimoSconto3 != value)
                {
                    base.RaiseNotifyPropertyChanging("UltimoSconto3");
                    this.mUltimoSconto3 = value;
                    base.RaiseNotifyPropertyChanged("UltimoSconto3");
                }
            }
        }

        [Column(Name="UltimoSconto4"), DataMember]
        public decimal UltimoSconto4
        {
            get => 
                this.mUltimoSconto4;
            set
            {
                if (this.mUltimoSconto4 != value)
                {
                    base.RaiseNotifyPropertyChanging("UltimoSconto4");
                    this.mUltimoSconto4 = value;
                    base.RaiseNotifyPropertyChanged("UltimoSconto4");
                }
            }
        }

        /// <summary>
        /// UltimoSconto and UltimoScontoAValore are stored independently of UltimoSconto1 to
        /// UltimoSconto4; no setter derives one from the others.
        /// </summary>
        [Column(Name="UltimoSconto"), DataMember]
        public decimal UltimoSconto
        {
            get => 
                this.mUltimoSconto;
            set
            {
                if (this.mUltimoSconto != value)
                {
                    base.RaiseNotifyPropertyChanging("UltimoSconto");
                    this.mUltimoSconto = value;
                    base.RaiseNotifyPropertyChanged("UltimoSconto");
                }
            }
        }

        [Column(Name="UltimoScontoAValore"), DataMember]
        public decimal UltimoScontoAValore
        {
            get => 
                this.mUltimoScontoAValore;
            set
            {
                if (this.mUltimoScontoAValore != value)
                {
                    // The name passed to both calls must match the property name exactly. The
                    // compiler does not check the string literal, so a rename that skips it leaves
                    // notifications carrying the old name.
                    base.RaiseNotifyPropertyChanging("UltimoScontoAValore");
                    this.mUltimoScontoAValore = value;
                    base.RaiseNotifyPropertyChanged("UltimoScontoAValore");
                }
            }
        }
    }
}
