/*
 * Defines a serializable entity made of boolean flags and one decimal amount, Versato, with no
 * Column attributes. Each property except IsFattura uses the compare-then-notify setter: it skips
 * equal values and otherwise calls RaiseNotifyPropertyChanging, stores, and calls
 * RaiseNotifyPropertyChanged. IsFattura is a plain auto-property, so its changes pass through none
 * of those calls. The flags are independent of one another and of Versato, so any combination can
 * be true at the same time.
 */
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.Magazzino
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class PuntoVenditaPagamentoEntity : AbstractCodeWindowEntity
    {
        /// <summary>
        /// Setting this flag true leaves Bancomat, CartaCredito, Assegno and the others as they
        /// were. A caller that wants a single choice has to clear the rest itself.
        /// </summary>
        private bool mContanti;
        [DataMember]
        public bool Contanti
        {
            get
            {
                return mContanti;
            }
            set
            {
                if (mContanti != value)
                {
                    this.RaiseNotifyPropertyChanging("Contanti");
                    mContanti = value;
                    this.RaiseNotifyPropertyChanged("Contanti");
                }
            }
        }

        private bool mBancomat;
        [DataMember]
        public bool Bancomat
        {
            get
            {
                return mBancomat;
            }
            set
            {
                if (mBancomat != value)
                {
                    this.RaiseNotifyPropertyChanging("Bancomat");
                    mBancomat = value;
                    this.RaiseNotifyPropertyChanged("Bancomat");
                }
            }
        }

        private bool mCartaCredito;
        [DataMember]
        public bool CartaCredito
        {
            get
            {
                return mCartaCredito;
            }
            set
            {
                if (mCartaCredito != value)
                {
                    this.RaiseNotifyPropertyChanging("CartaCredito");
                    mCartaCredito = value;
                    this.RaiseNotifyPropertyChanged("CartaCredito");
                }
            }
        }

        private bool mAssegno;
        [DataMember]
        public bool Assegno
        {
            get
            {
                return mAssegno;
            }
            set
            {
                if (mAssegno != value)
                {
                    this.RaiseNotifyPropertyChanging("Assegno");
                    mAssegno = value;
                    this.RaiseNotifyPropertyChanged("Assegno");
                }
            }
        }

        /// <summary>
        /// ScontrinoDiCortesia and BuonoPasto are plain flags like those above; no setter reads or
        /// changes another property.
        /// </summary>
        private bool mScontrinoDiCortesia;
        [DataMember]
        public bool ScontrinoDiCortesia
        {
            get
            {
                return mScontrinoDiCortesia;
            }
            set
            {
                if (mScontrinoDiCortesia != value)
                {
                    this.RaiseNotifyPropertyChanging("ScontrinoDiCortesia");
                    mScontrinoDiCortesia = value;
                    this.RaiseNotifyPropertyChanged("ScontrinoDiCortesia");
                }
            }
        }

        private bool mBuonoPasto;
        [DataMember]
        public bool BuonoPasto
        {
            get
            {
                return mBuonoPasto;
            }
            set
            {
                if (mBuonoPasto != value)
                {
                    this.RaiseNotifyPropertyChanging("BuonoPasto");
                    mBuonoPasto = value;
                    this.RaiseNotifyPropertyChanged("BuonoPasto");
                }
            }
        }

        /// <summary>
        /// No check ties Versato to any total: zero, a negative value or any other decimal is
        /// stored. Assigning 10.0m over 10m counts as no change because decimal equality ignores
        /// scale.
        /// </summary>
        private decimal mVersato;
        [DataMember]
        public decimal Versato
        {
            get
            {
                return mVersato;
            }
            set
            {
                if (mVersato != value)
                {
                    this.RaiseNotifyPropertyChanging("Versato");
                    mVersato = value;
                    this.RaiseNotifyPropertyChanged("Versato");
                }
            }
        }

        /// <summary>
        /// NonRiscosso and SegueFattura are not linked to the other flags or to Versato in this
        /// class.
        /// </summary>
        private bool mNonRiscosso;
        [DataMember]
        public bool NonRiscosso
        {
            get
            {
                return mNonRiscosso;
            }
            set
            {
                if (mNonRiscosso != value)
                {
                    this.RaiseNotifyPropertyChanging("NonRiscosso");
                    mNonRiscosso = value;
                    this.RaiseNotifyPropertyChanged("NonRiscosso");
                }
            }
        }

        private bool mSegueFattura;
        [DataMember]
        public bool SegueFattura
        {
            get
            {
                return mSegueFattura;
            }
            set
            {
                if (mSegueFattura != value)
                {
                    this.RaiseNotifyPropertyChanging("SegueFattura");
                    mSegueFattura = value;
                    this.RaiseNotifyPropertyChanged("SegueFattura");
                }
            }
        }

        /// <summary>
        /// Unlike every other property here, assigning it calls neither RaiseNotifyPropertyChanging
        /// nor RaiseNotifyPropertyChanged, so anything that depends on those calls will not see its
        /// changes. It is still a DataMember and is serialized.
        /// </summary>
        [DataMember]
        public bool IsFattura { get; set; }
    }
}
