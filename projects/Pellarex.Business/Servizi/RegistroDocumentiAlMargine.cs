/*
 * Defines one row of a temp table describing a document: article code, description, document type,
 * totals, tax code, dates and number. Rows are plain data holders, and no property is derived from
 * another or checked against another. Every setter stores into its own private field only on an
 * actual change. It raises a changing notice before the store and a changed notice after, so
 * listeners on the first notice still read the old value. Each property is a DataMember and
 * carries a Column whose name repeats the property name.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.Servizi
{
	/// <summary>
	/// Values assigned here are stored exactly as given, with no rounding, trimming or range
	/// checks.
	/// </summary>
	public class RegistroDocumentiAlMargine : AbstractTempTableItem
    {
        #region Members

        /// <summary>
        /// String fields start as null, and the setters accept null without any check.
        /// </summary>
        private String mCodArt;
        private String mDescrizione;
        /// <summary>
        /// TipoDocumento is a raw Int32, and any value, including 0 or a negative number, is stored
        /// as is.
        /// </summary>
        private Int32 mTipoDocumento;
        /// <summary>
        /// Decimal amounts start at 0m and are not reconciled with each other, so TotDocumentoVB
        /// need not equal ImponibileVB plus ImpostaVB here.
        /// </summary>
        private decimal mTotDocumentoVB;
        private decimal mImpostaVB;
        private decimal mImponibileVB;
        private String mCodIvaArt;
        /// <summary>
        /// DateTime fields start at DateTime.MinValue because nothing in this class initializes
        /// them.
        /// </summary>
        private DateTime mDataDocumento;
        private DateTime mDataRegistrazione;
        private String mNumeroDocumento;
        #endregion
        #region Properties

        /// <summary>
        /// DataMember opts the property into data-contract serialization, and Column names the
        /// matching temp table column after the property.
        /// </summary>
        [DataMember]
        [Column(Name="CodArt")]
        public String CodArt
        {
            get { return this.mCodArt; }
            set
            {
                // String != compares contents ordinally and case-sensitively. Assigning an equal
                // but separate string instance raises nothing, while switching between null and an
                // empty string counts as a change.
                if (this.mCodArt != value)
                {
                    this.RaiseNotifyPropertyChanging("CodArt");
                    this.mCodArt = value;
                    this.RaiseNotifyPropertyChanged("CodArt");
                }
            }
        }
        [DataMember]
        [Column(Name="Descrizione")]
        public String Descrizione
        {
            get { return this.mDescrizione; }
            set
            {
                if (this.mDescrizione != value)
                {
                    this.RaiseNotifyPropertyChanging("Descrizione");
                    this.mDescrizione = value;
                    this.RaiseNotifyPropertyChanged("Descrizione");
                }
            }
        }
        [DataMember]
        [Column(Name="TipoDocumento")]
        public Int32 TipoDocumento
        {
            get { return this.mTipoDocumento; }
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
        [DataMember]
        [Column(Name="TotDocumentoVB")]
        public decimal TotDocumentoVB
        {
            get { return this.mTotDocumentoVB; }
            set
            {
                // Decimal comparison is by numeric value, so assigning 10.50 over a stored 10.5
                // keeps 10.5, with its scale, and raises no notifications.
                if (this.mTotDocumentoVB != value)
                {
                    this.RaiseNotifyPropertyChanging("TotDocumentoVB");
                    this.mTotDocumentoVB = value;
                    this.RaiseNotifyPropertyChanged("TotDocumentoVB");
                }
            }
        }
        [DataMember]
        [Column(Name="ImpostaVB")]
        public decimal ImpostaVB
        {
            get { return this.mImpostaVB; }
            set
            {
                if (this.mImpostaVB != value)
                {
                    this.RaiseNotifyPropertyChanging("ImpostaVB");
                    this.mImpostaVB = value;
                    this.RaiseNotifyPropertyChanged("ImpostaVB");
                }
            }
        }
        [DataMember]
        [Column(Name="ImponibileVB")]
        public decimal ImponibileVB
        {
            get { return this.mImponibileVB; }
            set
            {
                if (this.mImponibileVB != value)
                {
                    this.RaiseNotifyPropertyChanging("ImponibileVB");
                    this.mImponibileVB = value;
                    this.RaiseNotifyPropertyChanged("ImponibileVB");
                }
            }
        }
        [DataMember]
        [Column(Name="CodIvaArt")]
        public String CodIvaArt
        {
            get { return this.mCodIvaArt; }
            set
            {
                if (this.mCodIvaArt != value)
                {
                    this.RaiseNotifyPropertyChanging("CodIvaArt");
                    this.mCodIvaArt = value;
                    this.RaiseNotifyPropertyChanged("CodIvaArt");
                }
            }
        }
        [DataMember]
        [Column(Name="DataDocumento")]
        public DateTime DataDocumento
        {
            get { return this.mDataDocumento; }
            set
            {
                // Only ticks are compared, so a date that differs just in DateTimeKind is treated
                // as equal and the previous Kind stays stored.
                if (this.mDataDocumento != value)
                {
                    this.RaiseNotifyPropertyChanging("DataDocumento");
                    this.mDataDocumento = value;
                    this.RaiseNotifyPropertyChanged("DataDocumento");
                }
            }
        }
        [DataMember]
        [Column(Name="DataRegistrazione")]
        public DateTime DataRegistrazione
        {
            get { return this.mDataRegistrazione; }
            set
            {
                if (this.mDataRegistrazione != value)
                {
                    this.RaiseNotifyPropertyChanging("DataRegistrazione");
                    this.mDataRegistrazione = value;
                    this.RaiseNotifyPropertyChanged("DataRegistrazione");
                }
            }
        }
        [DataMember]
        [Column(Name="NumeroDocumento")]
        public String NumeroDocumento
        {
            get { return this.mNumeroDocumento; }
            set
            {
                // A document number is kept as a string, so values such as 007 and 7 are different
                // and setting one over the other raises both notices.
                if (this.mNumeroDocumento != value)
                {
                    this.RaiseNotifyPropertyChanging("NumeroDocumento");
                    this.mNumeroDocumento = value;
                    this.RaiseNotifyPropertyChanged("NumeroDocumento");
                }
            }
        }

        #endregion
    }
}
