/*
 * Defines a RigaRegistroIvaMargine row for a temp table. Each row is identified by register,
 * document and row ids, and holds an article code, three tax codes, amounts, a percentage, a
 * margin, dates, a document number and an operation type. The class is serializable under the
 * entity namespace, and each of its seventeen properties is both a DataMember and a named Column.
 * Setters share one pattern: skip when unchanged, otherwise raise changing, store the field and
 * raise changed. Amounts, the percentage and the margin are stored exactly as assigned, with no
 * computation or rounding in this class.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using Pellarex.Enum;
namespace Pellarex.Servizi
{
	/// <summary>
	/// The data contract namespace is part of the serialized form, so changing it breaks
	/// compatibility with peers that serialize this type under the current namespace.
	/// </summary>
	[DataContract(Namespace= "http://www.pellarex.it/entity")]
	
	public class RigaRegistroIvaMargine : AbstractTempTableItem
    {
        #region Members

        /// <summary>
        /// Integer ids default to 0, and nothing here rejects 0 or negative values, so an unset id
        /// looks the same as an explicit 0.
        /// </summary>
        private Int32 mIdRegistro;
        private String mCodArt;
        /// <summary>
        /// CodIvaArt, CodIvaRiga and CodIvaScorporo are independent strings, and setting one never
        /// updates the others.
        /// </summary>
        private String mCodIvaArt;
        private String mCodIvaRiga;
        private String mCodIvaScorporo;
        /// <summary>
        /// Amounts start at 0m and are not checked against each other, so ImportoVB need not equal
        /// ImponibileVB plus ImpostaVB in this class.
        /// </summary>
        private decimal mImportoVB;
        private decimal mImpostaVB;
        private decimal mImponibileVB;
        /// <summary>
        /// The enum field defaults to underlying value 0 until TipoOperazione is set.
        /// </summary>
        private TipoOperazioneMargine mTipoOperazione;
        private Int32 mIdDoc;
        private Int32 mIdRiga;
        private DateTime mDataDocumento;
        private DateTime mDataRegistrazione;
        private String mNumeroDocumento;
        /// <summary>
        /// PercIva is stored as given, and nothing here fixes whether a rate is expected as 22 or
        /// as 0.22.
        /// </summary>
        private decimal mPercIva;
        private decimal mMargineVB;
        /// <summary>
        /// TipoIva is a raw Int32, unlike TipoOperazione, which is typed by an enum.
        /// </summary>
        private Int32 mTipoIva;

        #endregion
        #region Properties

        /// <summary>
        /// Each DataMember is serialized under the class's contract namespace, and Column repeats
        /// the property name.
        /// </summary>
        [DataMember]
        [Column(Name="IdRegistro")]
        public Int32 IdRegistro
        {
            get { return this.mIdRegistro; }
            set
            {
                if (this.mIdRegistro != value)
                {
                    // Changing is raised before the field is written, so handlers of that notice
                    // still read the old IdRegistro, and changed follows the write.
                    this.RaiseNotifyPropertyChanging("IdRegistro");
                    this.mIdRegistro = value;
                    this.RaiseNotifyPropertyChanged("IdRegistro");
                }
            }
        }
        [DataMember]
        [Column(Name="CodArt")]
        public String CodArt
        {
            get { return this.mCodArt; }
            set
            {
                // Ordinal comparison means a change of letter case alone, such as A1 to a1, counts
                // as a change and raises both notifications.
                if (this.mCodArt != value)
                {
                    this.RaiseNotifyPropertyChanging("CodArt");
                    this.mCodArt = value;
                    this.RaiseNotifyPropertyChanged("CodArt");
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
        [Column(Name="CodIvaRiga")]
        public String CodIvaRiga
        {
            get { return this.mCodIvaRiga; }
            set
            {
                if (this.mCodIvaRiga != value)
                {
                    this.RaiseNotifyPropertyChanging("CodIvaRiga");
                    this.mCodIvaRiga = value;
                    this.RaiseNotifyPropertyChanged("CodIvaRiga");
                }
            }
        }
        [DataMember]
        [Column(Name="CodIvaScorporo")]
        public String CodIvaScorporo
        {
            get { return this.mCodIvaScorporo; }
            set
            {
                if (this.mCodIvaScorporo != value)
                {
                    this.RaiseNotifyPropertyChanging("CodIvaScorporo");
                    this.mCodIvaScorporo = value;
                    this.RaiseNotifyPropertyChanged("CodIvaScorporo");
                }
            }
        }
        [DataMember]
        [Column(Name="ImportoVB")]
        public decimal ImportoVB
        {
            get { return this.mImportoVB; }
            set
            {
                // Decimal values compare numerically, so replacing 100.0 with 100.00 is treated as
                // no change and the stored scale stays 100.0.
                if (this.mImportoVB != value)
                {
                    this.RaiseNotifyPropertyChanging("ImportoVB");
                    this.mImportoVB = value;
                    this.RaiseNotifyPropertyChanged("ImportoVB");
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
        [Column(Name="TipoOperazione")]
        public TipoOperazioneMargine TipoOperazione
        {
            get { return this.mTipoOperazione; }
            set
            {
                // Enum values compare by underlying number, so an undefined number cast to
                // TipoOperazioneMargine is still stored and notified like any other value.
                if (this.mTipoOperazione != value)
                {
                    this.RaiseNotifyPropertyChanging("TipoOperazione");
                    this.mTipoOperazione = value;
                    this.RaiseNotifyPropertyChanged("TipoOperazione");
                }
            }
        }
        [DataMember]
        [Column(Name="IdDoc")]
        public Int32 IdDoc
        {
            get { return this.mIdDoc; }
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
        [DataMember]
        [Column(Name="IdRiga")]
        public Int32 IdRiga
        {
            get { return this.mIdRiga; }
            set
            {
                if (this.mIdRiga != value)
                {
                    this.RaiseNotifyPropertyChanging("IdRiga");
                    this.mIdRiga = value;
                    this.RaiseNotifyPropertyChanged("IdRiga");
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
                // DateTime equality ignores Kind, so a value that differs only in being UTC or
                // local does not replace the stored one and raises nothing.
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
                if (this.mNumeroDocumento != value)
                {
                    this.RaiseNotifyPropertyChanging("NumeroDocumento");
                    this.mNumeroDocumento = value;
                    this.RaiseNotifyPropertyChanged("NumeroDocumento");
                }
            }
        }
        [DataMember]
        [Column(Name="PercIva")]
        public decimal PercIva
        {
            get { return this.mPercIva; }
            set
            {
                // Setting PercIva does not recompute ImpostaVB, ImponibileVB or MargineVB, so
                // callers must update related amounts themselves.
                if (this.mPercIva != value)
                {
                    this.RaiseNotifyPropertyChanging("PercIva");
                    this.mPercIva = value;
                    this.RaiseNotifyPropertyChanged("PercIva");
                }
            }
        }
        [DataMember]
        [Column(Name="MargineVB")]
        public decimal MargineVB
        {
            get { return this.mMargineVB; }
            set
            {
                if (this.mMargineVB != value)
                {
                    this.RaiseNotifyPropertyChanging("MargineVB");
                    this.mMargineVB = value;
                    this.RaiseNotifyPropertyChanged("MargineVB");
                }
            }
        }
        [DataMember]
        [Column(Name="TipoIva")]
        public Int32 TipoIva
        {
            get { return this.mTipoIva; }
            set
            {
                // Like every property here, TipoIva raises nothing when it is assigned its current
                // value, including the default 0 on a fresh row.
                if (this.mTipoIva != value)
                {
                    this.RaiseNotifyPropertyChanging("TipoIva");
                    this.mTipoIva = value;
                    this.RaiseNotifyPropertyChanged("TipoIva");
                }
            }
        }

        #endregion
    }
}
