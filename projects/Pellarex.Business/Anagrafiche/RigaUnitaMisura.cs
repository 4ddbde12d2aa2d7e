/*
 * Holds one unit-of-measure row for an article: the article code, a secondary unit code, a
 * conversion factor, a package type code and volume, quantities in base and secondary units, and a
 * base unit code. Every setter applies the same equality guard and Changing/Changed notification
 * pair. The class only stores these numbers and never derives one from another, so it does not
 * keep FattoreConversione consistent with the two quantities.
 */
namespace Pellarex.Anagrafiche
{
    #region Using Directives

    using Pellarex.EstroAF;
    using System.Runtime.Serialization;

    #endregion

    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public sealed class RigaUnitaMisura : AbstractUpdatableEntity
    {
        #region Fields

        string mArticolo;

        string mUnitaMisuraSecondaria;

        /// <summary>
        /// Decimal != compares numeric value, not scale. With 1.5 stored, assigning 1.50 counts as
        /// equal, so the stored value keeps its 1.5 scale and no notification fires.
        /// </summary>
        decimal mFattoreConversione;

        string mCodTipologiaConfezione;

        decimal mVolumeConfezione;
        
        /// <summary>
        /// Although it is named mQtaUnitaMisuraBase, this field backs the QuantitaUnitaMisuraBase
        /// property.
        /// </summary>
        decimal mQtaUnitaMisuraBase;

        decimal mQuantitaUnitaMisuraSecondaria;

        string mUnitaMisuraBase;

        #endregion

        #region Public Properties

        [DataMember()]
        [Column(Name = "CodArt")]
        public string Articolo
        {
            get
            {
                return this.mArticolo;
            }

            set
            {
                if ((this.mArticolo != value))
                {
                    this.RaiseNotifyPropertyChanging("Articolo");
                    this.mArticolo = value;
                    this.RaiseNotifyPropertyChanged("Articolo");
                }
            }
        }

        /// <summary>
        /// Property UnitaMisuraSecondaria maps to column "CodUnMis".
        /// </summary>
        [DataMember()]
        [Column(Name = "CodUnMis")]
        public string UnitaMisuraSecondaria
        {
            get
            {
                return this.mUnitaMisuraSecondaria;
            }

            set
            {
                if ((this.mUnitaMisuraSecondaria != value))
                {
                    this.RaiseNotifyPropertyChanging("UnitaMisuraSecondaria");
                    this.mUnitaMisuraSecondaria = value;
                    this.RaiseNotifyPropertyChanged("UnitaMisuraSecondaria");
                }
            }
        }

        [DataMember()]
        [Column(Name = "FattoreConversione")]
        public decimal FattoreConversione
        {
            get
            {
                return this.mFattoreConversione;
            }

            set
            {
                // FattoreConversione accepts any decimal, including 0 and negative values. A
                // caller that divides by it must handle 0 itself.
                if ((this.mFattoreConversione != value))
                {
                    this.RaiseNotifyPropertyChanging("FattoreConversione");
                    this.mFattoreConversione = value;
                    this.RaiseNotifyPropertyChanged("FattoreConversione");
                }
            }
        }

        [DataMember()]
        [Column(Name = "CodTipologiaConfezione")]
        public string CodTipologiaConfezione
        {
            get
            {
                return this.mCodTipologiaConfezione;
            }
            set
            {
                if (this.mCodTipologiaConfezione != value)
                {
                    this.RaiseNotifyPropertyChanging("CodTipologiaConfezione");
                    this.mCodTipologiaConfezione = value;
                    this.RaiseNotifyPropertyChanged("CodTipologiaConfezione");
                }
            }
        }

        [DataMember()]
        [Column(Name = "VolumeConfezione")]
        public decimal VolumeConfezione
        {
            get
            {
                return this.mVolumeConfezione;
            }
            set
            {
                // VolumeConfezione uses the same numeric-only decimal comparison, so 2 and 2.000
                // are treated as the same volume.
                if (this.mVolumeConfezione != value)
                {
                    this.RaiseNotifyPropertyChanging("VolumeConfezione");
                    this.mVolumeConfezione = value;
                    this.RaiseNotifyPropertyChanged("VolumeConfezione");
                }
            }
        }

        [DataMember()]
        [Column(Name = "QuantitaUnitaMisuraBase")]
        public decimal QuantitaUnitaMisuraBase
        {
            get
            {
                return this.mQtaUnitaMisuraBase;
            }

            set
            {
                // The notification strings use "QuantitaUnitaMisuraBase", the property name, not
                // the field name.
                if (this.mQtaUnitaMisuraBase != value)
                {
                    this.RaiseNotifyPropertyChanging("QuantitaUnitaMisuraBase");
                    this.mQtaUnitaMisuraBase = value;
                    this.RaiseNotifyPropertyChanged("QuantitaUnitaMisuraBase");
                }
            }
        }

        [DataMember()]
        [Column(Name = "QuantitaUnitaMisuraSecondaria")]
        public decimal QuantitaUnitaMisuraSecondaria
        {
            get
            {
                return this.mQuantitaUnitaMisuraSecondaria;
            }
            set
            {
                if (this.mQuantitaUnitaMisuraSecondaria != value)
                {
                    this.RaiseNotifyPropertyChanging("QuantitaUnitaMisuraSecondaria");
                    this.mQuantitaUnitaMisuraSecondaria = value;
                    this.RaiseNotifyPropertyChanged("QuantitaUnitaMisuraSecondaria");
                }
            }
        }

        /// <summary>
        /// UnitaMisuraBase has neither DataMember nor Column. DataContractSerializer therefore
        /// leaves it out of the serialized contract, and its value is lost in a round trip, even
        /// though the setter still notifies on every change.
        /// </summary>
        public string UnitaMisuraBase
        {
            get
            {
                return mUnitaMisuraBase;
            }

            set
            {
                if (this.mUnitaMisuraBase != value)
                {
                    this.RaiseNotifyPropertyChanging("UnitaMisuraBase");
                    this.mUnitaMisuraBase = value;
                    this.RaiseNotifyPropertyChanged("UnitaMisuraBase");
                }
            }
        }

		#endregion
	}
}
