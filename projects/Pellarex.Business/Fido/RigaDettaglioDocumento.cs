/*
 * One row of a temporary table that describes a document: its id, type, number, date, total,
 * ValoreImputatoFido amount and register type. Each property is mapped to a column through the
 * Column attribute and serialized through DataMember. Each setter raises the changing and changed
 * notifications only when the new value really differs from the stored one.
 */
using System;
using Pellarex.EstroAF;
using System.Runtime.Serialization;
using Pellarex.Enum;
namespace Pellarex.Fido
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class RigaDettaglioDocumento : AbstractTempTableItem
    {
        /// <summary>
        /// The id is 0 until set, so a new row has IdDoc 0, and assigning 0 to it raises nothing.
        /// </summary>
        private int mIdDoc;
        [DataMember]
        [Column(Name = "IdDoc")]
        public int IdDoc
        {
            get
            {
                return this.mIdDoc;
            }
            set
            {
                if (this.mIdDoc != value)
                {
                    this.RaiseNotifyPropertyChanging("IdDoc");
                    this.mIdDoc = value;
                    this.RaiseNotifyPropertyChanged("IdDoc");
                }
            }
        }

        /// <summary>
        /// Enum values compare by their underlying number, so two TipologiaDocumento members with
        /// the same numeric value count as unchanged.
        /// </summary>
        private TipologiaDocumento mTipoDocumento;
        [DataMember]
        [Column(Name = "TipoDocumento")]
        public TipologiaDocumento TipoDocumento
        {
            get
            {
                return this.mTipoDocumento;
            }
            set
            {
                if (this.mTipoDocumento != value)
                {
                    this.RaiseNotifyPropertyChanging("TipoDocumento");
                    this.mTipoDocumento = value;
                    this.RaiseNotifyPropertyChanged("TipoDocumento");
                }
            }
        }

        /// <summary>
        /// Strings are compared by value, so the same number passed as a new string instance raises
        /// no notification.
        /// </summary>
        private string mNumeroDocumento;
        [DataMember]
        [Column(Name = "NumeroDocumento")]
        public string NumeroDocumento
        {
            get
            {
                return this.mNumeroDocumento;
            }
            set
            {
                if (this.mNumeroDocumento != value)
                {
                    this.RaiseNotifyPropertyChanging("NumeroDocumento");
                    this.mNumeroDocumento = value;
                    this.RaiseNotifyPropertyChanged("NumeroDocumento");
                }
            }
        }

        /// <summary>
        /// DateTime equality compares ticks only, so a value that differs only in Kind counts as
        /// unchanged and is not stored.
        /// </summary>
        private DateTime mDataDocumento;
        [DataMember]
        [Column(Name = "DataDocumento")]
        public DateTime DataDocumento
        {
            get
            {
                return this.mDataDocumento;
            }
            set
            {
                if (this.mDataDocumento != value)
                {
                    this.RaiseNotifyPropertyChanging("DataDocumento");
                    this.mDataDocumento = value;
                    this.RaiseNotifyPropertyChanged("DataDocumento");
                }
            }
        }

        /// <summary>
        /// The property name differs from its column: it maps to column TotDocumentoVB. Renaming
        /// the property keeps the mapping, while editing the Name string changes which column is
        /// used.
        /// </summary>
        private decimal mTotaleDocumento;
        [DataMember]
        [Column(Name = "TotDocumentoVB")]
        public decimal TotaleDocumento
        {
            get
            {
                return this.mTotaleDocumento;
            }
            set
            {
                if (this.mTotaleDocumento != value)
                {
                    this.RaiseNotifyPropertyChanging("TotaleDocumento");
                    this.mTotaleDocumento = value;
                    this.RaiseNotifyPropertyChanged("TotaleDocumento");
                }
            }
        }

        /// <summary>
        /// Decimal equality ignores scale: after 10.0 is stored, an assignment of 10.00 counts as
        /// unchanged, so the field keeps 10.0 and no notification fires.
        /// </summary>
        private decimal mValoreImputatoFido;
        [DataMember]
        [Column(Name = "ValoreImputatoFido")]
        public decimal ValoreImputatoFido
        {
            get
            {
                return this.mValoreImputatoFido;
            }
            set
            {
                if (this.mValoreImputatoFido != value)
                {
                    this.RaiseNotifyPropertyChanging("ValoreImputatoFido");
                    this.mValoreImputatoFido = value;
                    this.RaiseNotifyPropertyChanged("ValoreImputatoFido");
                }
            }
        }

        /// <summary>
        /// Mapped to column TipoRegistro. The property has the same name as its enum type, which C#
        /// allows.
        /// </summary>
        private TipoRegistro mTipoRegistro;
        [DataMember]
        [Column(Name = "TipoRegistro")]
        public TipoRegistro TipoRegistro
        {
            get
            {
                return this.mTipoRegistro;
            }
            set
            {
                if (this.mTipoRegistro != value)
                {
                    this.RaiseNotifyPropertyChanging("TipoRegistro");
                    this.mTipoRegistro = value;
                    this.RaiseNotifyPropertyChanged("TipoRegistro");
                }
            }
        }
    }
}
