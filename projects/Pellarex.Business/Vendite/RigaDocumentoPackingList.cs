/*
 * Represents one packing-list row on RigaDocumentoBase. It overrides the document id, row number
 * and row type, and adds weights, volume, RagioneSociale, IdAnagrafica, the goods address, the
 * source document's number and date, and packaging flags. Each DataMember is serialized under a
 * short code from RPL01 to RPL13, while Column gives a separate storage name. IdDocumento and
 * TipoRiga have no DataMember, so the data-contract serializer leaves them out. Every setter
 * raises changing, stores the value and raises changed only when the value differs.
 */
using System;
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.Vendite
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class RigaDocumentoPackingList : RigaDocumentoBase
    {
        private int mIdDocumento;
        /// <summary>
        /// Has no DataMember, so the document id is not part of the data contract; it is stored
        /// under column IdDoc, not under the property name.
        /// </summary>
        [NoTemplate]
        [Column(Name = "IdDoc")]
        public override int IdDocumento
        {
            get => mIdDocumento;
            set
            {
                if (mIdDocumento != value)
                {
                    this.RaiseNotifyPropertyChanging("IdDocumento");
                    mIdDocumento = value;
                    this.RaiseNotifyPropertyChanged("IdDocumento");
                }
            }
        }

        private int mNumeroRiga;
        /// <summary>
        /// The DataMember Name is the serialized element name: renaming the property keeps RPL01 on
        /// the wire, but changing Name no longer matches data written with the old one.
        /// </summary>
        [DataMember(Name = "RPL01")]
        [Column(Name = "NrRiga")]
        public override int NumeroRiga
        {
            get => mNumeroRiga;
            set
            {
                if (mNumeroRiga != value)
                {
                    this.RaiseNotifyPropertyChanging("NumeroRiga");
                    mNumeroRiga = value;
                    this.RaiseNotifyPropertyChanged("NumeroRiga");
                }
            }
        }

        /// <summary>
        /// Without DataMember the row type is left out of the data contract, and only its Column
        /// mapping carries it.
        /// </summary>
        private TipoRigaDocumento mTipoRiga;
        [Column(Name = "TipoRiga")]
        public override TipoRigaDocumento TipoRiga
        {
            get => mTipoRiga;
            set
            {
                if (mTipoRiga != value)
                {
                    this.RaiseNotifyPropertyChanging("TipoRiga");
                    mTipoRiga = value;
                    this.RaiseNotifyPropertyChanged("TipoRiga");
                }
            }
        }

        /// <summary>
        /// Decimal equality ignores scale, so with 1.0 stored, setting 1.00 counts as equal, raises
        /// nothing and keeps 1.0. There is no range check, so negative weights are accepted.
        /// </summary>
        private decimal mPesoLordo;
        [DataMember(Name = "RPL02")]
        [Column(Name = "PesoLordo")]
        public decimal PesoLordo
        {
            get => mPesoLordo;
            set
            {
                if (mPesoLordo != value)
                {
                    this.RaiseNotifyPropertyChanging("PesoLordo");
                    mPesoLordo = value;
                    this.RaiseNotifyPropertyChanged("PesoLordo");
                }
            }
        }

        /// <summary>
        /// Not checked against PesoLordo, so a net weight above the gross weight is stored as
        /// given.
        /// </summary>
        private decimal mPesoNetto;
        [DataMember(Name = "RPL03")]
        [Column(Name = "PesoNetto")]
        public decimal PesoNetto
        {
            get => mPesoNetto;
            set
            {
                if (mPesoNetto != value)
                {
                    this.RaiseNotifyPropertyChanging("PesoNetto");
                    mPesoNetto = value;
                    this.RaiseNotifyPropertyChanged("PesoNetto");
                }
            }
        }

        /// <summary>
        /// Volume follows the same rules as the weights: no unit or range is enforced here, and
        /// scale-only changes are ignored.
        /// </summary>
        private decimal mVolume;
        [DataMember(Name = "RPL04")]
        [Column(Name = "Volume")]
        public decimal Volume
        {
            get => mVolume;
            set
            {
                if (mVolume != value)
                {
                    this.RaiseNotifyPropertyChanging("Volume");
                    mVolume = value;
                    this.RaiseNotifyPropertyChanged("Volume");
                }
            }
        }

        /// <summary>
        /// RagioneSociale and IdAnagrafica are stored separately, and setting one does not update
        /// the other.
        /// </summary>
        private string mRagioneSociale;
        [DataMember(Name = "RPL05")]
        [Column(Name = "RagioneSociale")]
        public string RagioneSociale
        {
            get => mRagioneSociale;
            set
            {
                if (mRagioneSociale != value)
                {
                    this.RaiseNotifyPropertyChanging("RagioneSociale");
                    mRagioneSociale = value;
                    this.RaiseNotifyPropertyChanged("RagioneSociale");
                }
            }
        }

        private int mIdAnagrafica;
        [DataMember(Name = "RPL06")]
        [Column(Name = "IdAnagrafica")]
        public int IdAnagrafica
        {
            get => mIdAnagrafica;
            set
            {
                if (mIdAnagrafica != value)
                {
                    this.RaiseNotifyPropertyChanging("IdAnagrafica");
                    mIdAnagrafica = value;
                    this.RaiseNotifyPropertyChanged("IdAnagrafica");
                }
            }

        }

        /// <summary>
        /// The property name differs from its column IdIndirizzoMerce, and the value is a short, so
        /// it cannot hold a value above 32767.
        /// </summary>
        private short mIndirizzoMerce;
        [DataMember(Name = "RPL07")]
        [Column(Name = "IdIndirizzoMerce")]
        public short IndirizzoMerce
        {
            get => mIndirizzoMerce;
            set
            {
                if (mIndirizzoMerce != value)
                {
                    this.RaiseNotifyPropertyChanging("IndirizzoMerce");
                    mIndirizzoMerce = value;
                    this.RaiseNotifyPropertyChanged("IndirizzoMerce");
                }
            }
        }

        /// <summary>
        /// Held as a string rather than a number, and kept apart from DataDocumento with no check
        /// that the two belong together.
        /// </summary>
        private string mNumeroDocumento;
        [DataMember(Name = "RPL08")]
        [Column(Name = "NumeroDocumento")]
        public string NumeroDocumento
        {
            get => mNumeroDocumento;
            set
            {
                if (mNumeroDocumento != value)
                {
                    this.RaiseNotifyPropertyChanging("NumeroDocumento");
                    mNumeroDocumento = value;
                    this.RaiseNotifyPropertyChanged("NumeroDocumento");
                }
            }
        }

        /// <summary>
        /// DateTime inequality compares ticks and ignores Kind, so assigning the same instant with
        /// a different Kind raises nothing and keeps the old Kind; an unassigned date is
        /// DateTime.MinValue.
        /// </summary>
        private DateTime mDataDocumento;
        [DataMember(Name = "RPL09")]
        [Column(Name = "DataDocumento")]
        public DateTime DataDocumento
        {
            get => mDataDocumento;
            set
            {
                if (mDataDocumento != value)
                {
                    this.RaiseNotifyPropertyChanging("DataDocumento");
                    mDataDocumento = value;
                    this.RaiseNotifyPropertyChanged("DataDocumento");
                }
            }
        }

        private string mLabelIndirizzo;
        [DataMember(Name = "RPL10")]
        [Column(Name = "LabelIndirizzo")]
        public string LabelIndirizzo
        {
            get => mLabelIndirizzo;
            set
            {
                if (mLabelIndirizzo != value)
                {
                    this.RaiseNotifyPropertyChanging("LabelIndirizzo");
                    mLabelIndirizzo = value;
                    this.RaiseNotifyPropertyChanged("LabelIndirizzo");
                }
            }
        }

        /// <summary>
        /// ArticoloCollo and AddebitaArticolo are independent flags, and nothing here ties one to
        /// the other.
        /// </summary>
        private bool mArticoloCollo;
        [DataMember(Name = "RPL11")]
        [Column(Name = "ArticoloCollo")]
        public bool ArticoloCollo
        {
            get => mArticoloCollo;
            set
            {
                if (mArticoloCollo != value)
                {
                    this.RaiseNotifyPropertyChanging("ArticoloCollo");
                    mArticoloCollo = value;
                    this.RaiseNotifyPropertyChanged("ArticoloCollo");
                }
            }
        }

        private bool mAddebitaArticolo;
        [DataMember(Name = "RPL12")]
        [Column(Name = "AddebitaArticolo")]
        public bool AddebitaArticolo
        {
            get => mAddebitaArticolo;
            set
            {
                if (mAddebitaArticolo != value)
                {
                    this.RaiseNotifyPropertyChanging("AddebitaArticolo");
                    mAddebitaArticolo = value;
                    this.RaiseNotifyPropertyChanged("AddebitaArticolo");
                }
            }
        }

        /// <summary>
        /// A free string code with no lookup or validation in this class.
        /// </summary>
        private string mCodTipologiaConfezione;
        [DataMember(Name = "RPL13")]
        [Column(Name = "CodTipologiaConfezione")]
        public string CodTipologiaConfezione
        {
            get => mCodTipologiaConfezione;
            set
            {
                if (mCodTipologiaConfezione != value)
                {
                    this.RaiseNotifyPropertyChanging("CodTipologiaConfezione");
                    mCodTipologiaConfezione = value;
                    this.RaiseNotifyPropertyChanged("CodTipologiaConfezione");
                }
            }
        }
    }
}
