/*
 * Carries the CONAI figures for a document: exemption percentage, contribution and CONAI amounts,
 * quantity, editability flags, net weight, exchange and a weight ratio. The five decimal figures
 * raise change events and carry Column names; the rest are silent auto-properties. No calculation
 * happens in this class, and every amount is stored exactly as assigned.
 */
using Pellarex.Common;
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.Vendite
{
    [DataContract(Namespace = @"http://www.pellarex.it/entity")]
    public class DettaglioConaiEntity : AbstractModalEntity
    {
        private decimal mPercentualeEsenzioneConai;
        private decimal mImportoContributoConaiTONEURO;
        private decimal mImportoConai;
        private decimal mImportoConaiVB;
        private decimal mQuantitaConai;

        /// <summary>
        /// Serialized names are the codes C01 to C10 instead of property names, so renaming a
        /// property leaves the wire contract intact, while changing a code breaks exchange with the
        /// other side. The Column names percEsenzConai and QtaConai differ from their property
        /// names.
        /// </summary>
        [DataMember(Name = @"C01")]
        [Column(Name = @"percEsenzConai")]
        public decimal PercentualeEsenzioneConai
        {
            get { return mPercentualeEsenzioneConai; }
            set
            {
                // Decimal equality ignores trailing zeros: 1.0 and 1.00 compare equal, so
                // replacing one with the other raises no events.
                if (mPercentualeEsenzioneConai != value)
                {
                    // Each setter raises changing, writes, then raises changed, in that order, so
                    // handlers of the first event still read the old value.
                    this.RaiseNotifyPropertyChanging("PercentualeEsenzioneConai");
                    mPercentualeEsenzioneConai = value;
                    this.RaiseNotifyPropertyChanged("PercentualeEsenzioneConai");
                }
            }
        }


        [DataMember(Name = @"C02")]
        [Column(Name = @"ImportoContributoConaiTONEURO")]
        public decimal ImportoContributoConaiTONEURO
        {
            get { return mImportoContributoConaiTONEURO; }
            set
            {
                if (mImportoContributoConaiTONEURO != value)
                {
                    this.RaiseNotifyPropertyChanging("ImportoContributoConaiTONEURO");
                    mImportoContributoConaiTONEURO = value;
                    this.RaiseNotifyPropertyChanged("ImportoContributoConaiTONEURO");
                }
            }
        }


        [DataMember(Name = @"C03")]
        [Column(Name = @"ImportoConai")]
        public decimal ImportoConai
        {
            get { return mImportoConai; }
            set
            {
                if (mImportoConai != value)
                {
                    this.RaiseNotifyPropertyChanging("ImportoConai");
                    mImportoConai = value;
                    this.RaiseNotifyPropertyChanged("ImportoConai");
                }
            }
        }


        [DataMember(Name = @"C04")]
        [Column(Name = @"ImportoConaiVB")]
        public decimal ImportoConaiVB
        {
            get { return mImportoConaiVB; }
            set
            {
                if (mImportoConaiVB != value)
                {
                    this.RaiseNotifyPropertyChanging("ImportoConaiVB");
                    mImportoConaiVB = value;
                    this.RaiseNotifyPropertyChanged("ImportoConaiVB");
                }
            }
        }


        [DataMember(Name = @"C05")]
        [Column(Name = @"QtaConai")]
        public decimal QuantitaConai
        {
            get { return mQuantitaConai; }
            set
            {
                if (mQuantitaConai != value)
                {
                    this.RaiseNotifyPropertyChanging("QuantitaConai");
                    mQuantitaConai = value;
                    this.RaiseNotifyPropertyChanged("QuantitaConai");
                }
            }
        }

        /// <summary>
        /// The two Modificabile flags are plain auto-properties, so toggling them raises no change
        /// notification, unlike the five decimals above.
        /// </summary>
        [DataMember(Name = @"C06")]
        public bool PercentualeEsenzioneConaiModificabile { get; set; }

        [DataMember(Name = @"C07")]
        public bool ImportoConaiModificabile { get; set; }

        [DataMember(Name = @"C08")]
        public decimal PesoNetto { get; set; }

        [DataMember(Name = @"C09")]
        public Pellarex.Common.Cambio CambioDocumentoEDI { get; set; }

        [DataMember(Name = @"C10")]
        public decimal RapportoPesoKG { get; set; }

    }
}
