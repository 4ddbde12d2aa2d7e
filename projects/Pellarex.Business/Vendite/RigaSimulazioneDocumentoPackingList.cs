/*
 * Holds one row of a packing-list simulation kept in a temporary table. Each property pairs a
 * private field with a DataMember for serialization and a Column mapping. Several properties map
 * to columns whose names differ from the property name, such as Quantita to Qta and Articolo to
 * CodArt. Every setter compares the new value with the stored one. Only when they differ does it
 * raise changing with the property name, store the value, then raise changed. The row carries the
 * same IdDocRelationInfo column as TestaSimulazioneDocumentoPackingList.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using Pellarex.Enum;

namespace Pellarex.Vendite
{
    /// <summary>
    /// The DataContract namespace is part of the serialized form, so anything reading these rows
    /// must use the same namespace string.
    /// </summary>
    [DataContract(Namespace = "http://www.entities.example/entity")]
    public class RigaSimulazioneDocumentoPackingList : AbstractTempTableItem
    {
        private int mIdDocRelationInfo;
        [DataMember]
        [Column(Name = "IdDocRelationInfo")]
        public int IdDocRelationInfo
        {
            get
            {
                return mIdDocRelationInfo;

            }
            set
            {
                // Notification is raised only on an actual change. Setting the current value, or 0
                // on a new instance, is a no-op.
                if (mIdDocRelationInfo != value)
                {
                    // This order lets a changing handler still read the old value through the
                    // getter, because the field is written only between the two calls.
                    RaiseNotifyPropertyChanging("IdDocRelationInfo");
                    mIdDocRelationInfo = value;
                    RaiseNotifyPropertyChanged("IdDocRelationInfo");
                }
            }
        }

        /// <summary>
        /// Like the other int ids, it starts at 0 on a new row, and the setter reserves or rejects
        /// no value.
        /// </summary>
        private int mIdRigaElaborazione;
        [DataMember]
        [Column(Name = "IdRigaElaborazione")]
        public int IdRigaElaborazione
        {
            get
            {
                return mIdRigaElaborazione;

            }
            set
            {
                if (mIdRigaElaborazione != value)
                {
                    RaiseNotifyPropertyChanging("IdRigaElaborazione");
                    mIdRigaElaborazione = value;
                    RaiseNotifyPropertyChanged("IdRigaElaborazione");
                }
            }
        }

        /// <summary>
        /// The Column attribute carries IdRigaLinkDoc, while the notifications below carry
        /// IdRigaCollegata, so code matching on one name will not find the other.
        /// </summary>
        private int mIdRigaCollegata;
        [DataMember]
        [Column(Name = "IdRigaLinkDoc")]
        public int IdRigaCollegata
        {
            get
            {
                return mIdRigaCollegata;

            }
            set
            {
                if (mIdRigaCollegata != value)
                {
                    RaiseNotifyPropertyChanging("IdRigaCollegata");
                    mIdRigaCollegata = value;
                    RaiseNotifyPropertyChanged("IdRigaCollegata");
                }
            }
        }

        /// <summary>
        /// Mapped to the column IdDoc, while the notifications use the name IdDocumento.
        /// </summary>
        private int mIdDocumento;
        [DataMember]
        [Column(Name = "IdDoc")]
        public int IdDocumento
        {
            get
            {
                return mIdDocumento;

            }
            set
            {
                if (mIdDocumento != value)
                {
                    RaiseNotifyPropertyChanging("IdDocumento");
                    mIdDocumento = value;
                    RaiseNotifyPropertyChanged("IdDocumento");
                }
            }
        }

        private int mIdRiga;
        [DataMember]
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
                    RaiseNotifyPropertyChanging("IdRiga");
                    mIdRiga = value;
                    RaiseNotifyPropertyChanged("IdRiga");
                }
            }
        }

        /// <summary>
        /// NumeroRiga maps to NrRiga and is kept apart from IdRiga. The setter does not check that
        /// the number is positive or unique across rows.
        /// </summary>
        private int mNumeroRiga;
        [DataMember]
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
                    RaiseNotifyPropertyChanging("NumeroRiga");
                    mNumeroRiga = value;
                    RaiseNotifyPropertyChanged("NumeroRiga");
                }
            }
        }

        private TipoRigaDocumento mTipoRiga;
        [DataMember]
        [Column(Name = "TipoRiga")]
        public TipoRigaDocumento TipoRiga
        {
            get
            {
                return mTipoRiga;
            }
            set
            {
                // The enum is stored as given, with no check that the value is a defined
                // TipoRigaDocumento member.
                if (mTipoRiga != value)
                {
                    RaiseNotifyPropertyChanging("TipoRiga");
                    mTipoRiga = value;
                    RaiseNotifyPropertyChanged("TipoRiga");
                }
            }
        }

        /// <summary>
        /// Mapped to CodArt. The setter stores a string of any length, so the StringLen(50)
        /// attribute is the only place the limit appears in this class.
        /// </summary>
        private string mArticolo;
        [DataMember]
        [Column(Name = "CodArt")]
        [StringLen(50)]
        public string Articolo
        {
            get
            {
                return mArticolo;
            }
            set
            {
                // String != is an ordinal value comparison, so null and an empty string differ.
                // Setting "" on a fresh row, where mArticolo is null, raises both notifications.
                if (mArticolo != value)
                {
                    RaiseNotifyPropertyChanging("Articolo");
                    mArticolo = value;
                    RaiseNotifyPropertyChanged("Articolo");
                }
            }
        }

        private string mDescrizione;
        [DataMember]
        [Column(Name = "Descrizione")]
        [StringLen(1024)]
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
                    RaiseNotifyPropertyChanging("Descrizione");
                    mDescrizione = value;
                    RaiseNotifyPropertyChanged("Descrizione");
                }
            }
        }

        /// <summary>
        /// Deposito, Causale and UnitaMisura all carry StringLen(10) and map to the columns
        /// Deposito, CodCausale and CodUnMis.
        /// </summary>
        private string mDeposito;
        [DataMember]
        [Column(Name = "Deposito")]
        [StringLen(10)]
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
                    RaiseNotifyPropertyChanging("Deposito");
                    mDeposito = value;
                    RaiseNotifyPropertyChanged("Deposito");
                }
            }
        }

        private string mCausale;
        [DataMember]
        [Column(Name = "CodCausale")]
        [StringLen(10)]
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
                    RaiseNotifyPropertyChanging("Causale");
                    mCausale = value;
                    RaiseNotifyPropertyChanged("Causale");
                }
            }
        }

        private string mUnitaMisura;
        [DataMember]
        [Column(Name = "CodUnMis")]
        [StringLen(10)]
        public string UnitaMisura
        {
            get
            {
                return mUnitaMisura;
            }
            set
            {
                // The comparison is case-sensitive, so changing "pz" to "PZ" counts as a change,
                // stores the new text and fires both notifications.
                if (mUnitaMisura != value)
                {
                    RaiseNotifyPropertyChanging("UnitaMisura");
                    mUnitaMisura = value;
                    RaiseNotifyPropertyChanged("UnitaMisura");
                }
            }
        }

        /// <summary>
        /// Maps to Qta. A new row starts at 0m, so assigning zero at any scale raises nothing.
        /// </summary>
        private decimal mQuantita;
        [DataMember]
        [Column(Name = "Qta")]
        public decimal Quantita
        {
            get
            {
                return mQuantita;
            }
            set
            {
                // Decimal != compares by value and ignores scale. Setting 2.00 over a stored 2.0
                // counts as no change: 2.0 is kept and no notification fires.
                if (mQuantita != value)
                {
                    RaiseNotifyPropertyChanging("Quantita");
                    mQuantita = value;
                    RaiseNotifyPropertyChanged("Quantita");
                }
            }
        }

        private decimal mVolume;
        /// <summary>
        /// Volume and the two weights are stored as given, with no sign or range check. Zero and
        /// negative values are accepted.
        /// </summary>
        [DataMember]
        [Column(Name = "Volume")]
        public decimal Volume
        {
            get
            {
                return mVolume;
            }
            set
            {
                if (mVolume != value)
                {
                    RaiseNotifyPropertyChanging("Volume");
                    mVolume = value;
                    RaiseNotifyPropertyChanged("Volume");
                }
            }
        }

        /// <summary>
        /// The value is stored with whatever scale the caller passes. Once it differs from the
        /// stored amount, 10.500 stays 10.500 and is not rounded.
        /// </summary>
        private decimal mPesoLordo;
        [DataMember]
        [Column(Name = "PesoLordo")]
        public decimal PesoLordo
        {
            get
            {
                return mPesoLordo;
            }
            set
            {
                if (mPesoLordo != value)
                {
                    RaiseNotifyPropertyChanging("PesoLordo");
                    mPesoLordo = value;
                    RaiseNotifyPropertyChanged("PesoLordo");
                }
            }
        }

        private decimal mPesoNetto;
        [DataMember]
        [Column(Name = "PesoNetto")]
        public decimal PesoNetto
        {
            get
            {
                return mPesoNetto;
            }
            set
            {
                // PesoNetto is not checked against PesoLordo. A net weight of 12 with a gross
                // weight of 10 is stored unchanged.
                if (mPesoNetto != value)
                {
                    RaiseNotifyPropertyChanging("PesoNetto");
                    mPesoNetto = value;
                    RaiseNotifyPropertyChanged("PesoNetto");
                }
            }
        }

        /// <summary>
        /// NumeroDocumento is the only string property of the row with no StringLen attribute. It
        /// holds the number as text, so "007" and "7" are different values.
        /// </summary>
        private string mNumeroDocumento;
        [DataMember]
        [Column(Name = "NumeroDocumento")]
        public string NumeroDocumento
        {
            get
            {
                return mNumeroDocumento;

            }
            set
            {
                if (mNumeroDocumento != value)
                {
                    RaiseNotifyPropertyChanging("NumeroDocumento");
                    mNumeroDocumento = value;
                    RaiseNotifyPropertyChanged("NumeroDocumento");
                }
            }
        }

        /// <summary>
        /// A new row holds DateTime.MinValue here, so assigning default(DateTime) changes nothing
        /// and raises nothing.
        /// </summary>
        private DateTime mDataDocumento;
        /// <summary>
        /// Here DataDocumento is bound to the column DataDocumento. On the header row the same
        /// property name is bound to DataDocumentoInput.
        /// </summary>
        [DataMember]
        [Column(Name = "DataDocumento")]
        public DateTime DataDocumento
        {
            get
            {
                return mDataDocumento;

            }
            set
            {
                // DateTime != compares ticks only. The same instant with a different Kind counts
                // as equal and raises nothing.
                if (mDataDocumento != value)
                {
                    RaiseNotifyPropertyChanging("DataDocumento");
                    mDataDocumento = value;
                    RaiseNotifyPropertyChanged("DataDocumento");
                }
            }
        }

        /// <summary>
        /// Maps to a column of the same name and carries StringLen(10), the same limit as Deposito.
        /// </summary>
        private string mTipologiaConfezione;
        [DataMember]
        [Column(Name = "TipologiaConfezione")]
        [StringLen(10)]
        public string TipologiaConfezione
        {
            get
            {
                return mTipologiaConfezione;

            }
            set
            {
                if (mTipologiaConfezione != value)
                {
                    RaiseNotifyPropertyChanging("TipologiaConfezione");
                    mTipologiaConfezione = value;
                    RaiseNotifyPropertyChanged("TipologiaConfezione");
                }
            }
        }
    }
}
