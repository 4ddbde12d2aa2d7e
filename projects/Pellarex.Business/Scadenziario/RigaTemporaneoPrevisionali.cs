/*
 * A DataContract row type derived from AbstractTempTableItem: plain properties, each mapped by a
 * Column attribute to a column name and exposed as a DataMember. Every setter follows one pattern.
 * It compares the incoming value with the backing field and returns without doing anything when
 * they are equal. Otherwise it raises the changing notification, stores the value and raises the
 * changed notification, and both calls carry the property name, not the column name. Value types
 * are compared with Equals and strings with !=. There is no other logic, validation or derived
 * value.
 */
using System;
using System.Runtime.CompilerServices;
using Pellarex.Enum;
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.Scadenziario
{
    /// <summary>
    /// Every property carries DataMember, so all of them take part in data-contract serialization
    /// under this namespace.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.example/entity")]
    public class RigaTemporaneoPrevisionali : AbstractTempTableItem
    {
        #region PropertyMapping

        private TipologiaDocumento mTipoDocumento;

        [Column(Name = "TipoDocumento")]
        [DataMember()]
        public TipologiaDocumento TipoDocumento
        {
            get
            {
                return mTipoDocumento;
            }
            set
            {
                // Because of this equality guard, assigning the value already stored raises no
                // notification at all. For example, setting TipoDocumento twice to the same value
                // notifies only on the first assignment.
                if (!value.Equals(mTipoDocumento))
                {
                    // Changing is raised before the field is assigned, so a handler reading the
                    // property at that moment still sees the old value. Changed is raised after
                    // the assignment, so its handlers see the new one.
                    RaiseNotifyPropertyChanging("TipoDocumento");
                    this.mTipoDocumento = value;

                    RaiseNotifyPropertyChanged("TipoDocumento");
                }
            }
        }

        private Int32 mIdDocumento;

        /// <summary>
        /// Column name "IdDoc" differs from the property name; notifications still carry
        /// "IdDocumento".
        /// </summary>
        [Column(Name = "IdDoc")]
        [DataMember()]
        public Int32 IdDocumento
        {
            get
            {
                return mIdDocumento;
            }
            set
            {
                if (!value.Equals(mIdDocumento))
                {
                    RaiseNotifyPropertyChanging("IdDocumento");
                    this.mIdDocumento = value;

                    RaiseNotifyPropertyChanged("IdDocumento");
                }
            }
        }

        private TipoAnagraficaOperativa mTipoAnagrafica;

        [Column(Name = "TipoAnagrafica")]
        [DataMember()]
        public TipoAnagraficaOperativa TipoAnagrafica
        {
            get
            {
                return mTipoAnagrafica;
            }
            set
            {
                if (!value.Equals(mTipoAnagrafica))
                {
                    RaiseNotifyPropertyChanging("TipoAnagrafica");
                    this.mTipoAnagrafica = value;

                    RaiseNotifyPropertyChanged("TipoAnagrafica");
                }
            }
        }

        private Int32 mIdAnagrafica;

        [Column(Name = "IdAnagrafica")]
        [DataMember()]
        public Int32 IdAnagrafica
        {
            get
            {
                return mIdAnagrafica;
            }
            set
            {
                // Int32 equality: a new instance holds 0, so assigning 0 first raises nothing.
                if (!value.Equals(mIdAnagrafica))
                {
                    RaiseNotifyPropertyChanging("IdAnagrafica");
                    this.mIdAnagrafica = value;

                    RaiseNotifyPropertyChanged("IdAnagrafica");
                }
            }
        }

        private DateTime mDataDocumento;

        [Column(Name = "DataDocumento")]
        [DataMember()]
        public DateTime DataDocumento
        {
            get
            {
                return mDataDocumento;
            }
            set
            {
                // DateTime.Equals compares only ticks, so a value differing only in Kind counts as
                // unchanged and is not stored.
                if (!value.Equals(mDataDocumento))
                {
                    RaiseNotifyPropertyChanging("DataDocumento");
                    this.mDataDocumento = value;

                    RaiseNotifyPropertyChanged("DataDocumento");
                }
            }
        }

        private DateTime mDataRegistrazione;

        [Column(Name = "DataRegistrazione")]
        [DataMember()]
        public DateTime DataRegistrazione
        {
            get
            {
                return mDataRegistrazione;
            }
            set
            {
                if (!value.Equals(mDataRegistrazione))
                {
                    RaiseNotifyPropertyChanging("DataRegistrazione");
                    this.mDataRegistrazione = value;

                    RaiseNotifyPropertyChanged("DataRegistrazione");
                }
            }
        }

        private String mNumeroDocumento;

        [Column(Name = "NumeroDocumento")]
        [DataMember()]
        public String NumeroDocumento
        {
            get
            {
                return mNumeroDocumento;
            }
            set
            {
                // String != compares by ordinal value. "abc" replacing "ABC" therefore counts as a
                // change, and so does "" replacing null, both raising notifications.
                if (mNumeroDocumento != value)
                {
                    RaiseNotifyPropertyChanging("NumeroDocumento");
                    this.mNumeroDocumento = value;

                    RaiseNotifyPropertyChanged("NumeroDocumento");
                }
            }
        }

        private String mCodicePagamento;

        /// <summary>
        /// Mapped to column "CodPagamento"; notifications use "CodicePagamento".
        /// </summary>
        [Column(Name = "CodPagamento")]
        [DataMember()]
        public String CodicePagamento
        {
            get
            {
                return mCodicePagamento;
            }
            set
            {
                if (mCodicePagamento != value)
                {
                    RaiseNotifyPropertyChanging("CodicePagamento");
                    this.mCodicePagamento = value;

                    RaiseNotifyPropertyChanged("CodicePagamento");
                }
            }
        }

        private String mDivisa;

        /// <summary>
        /// Mapped to column "CodDivisa"; notifications use "Divisa".
        /// </summary>
        [Column(Name = "CodDivisa")]
        [DataMember()]
        public String Divisa
        {
            get
            {
                return mDivisa;
            }
            set
            {
                if (mDivisa != value)
                {
                    RaiseNotifyPropertyChanging("Divisa");
                    this.mDivisa = value;

                    RaiseNotifyPropertyChanged("Divisa");
                }
            }
        }

        private Decimal mFixing;

        [Column(Name = "Fixing")]
        [DataMember()]
        public Decimal Fixing
        {
            get
            {
                return mFixing;
            }
            set
            {
                // Decimal.Equals ignores scale: with 1.0m stored, assigning 1.00m compares equal,
                // so nothing is raised and the stored value keeps scale 1.
                if (!value.Equals(mFixing))
                {
                    RaiseNotifyPropertyChanging("Fixing");
                    this.mFixing = value;

                    RaiseNotifyPropertyChanged("Fixing");
                }
            }
        }

        private Int32 mBanca;

        /// <summary>
        /// Mapped to column "IdBanca" while the property is named Banca.
        /// </summary>
        [Column(Name = "IdBanca")]
        [DataMember()]
        public Int32 Banca
        {
            get
            {
                return mBanca;
            }
            set
            {
                if (!value.Equals(mBanca))
                {
                    RaiseNotifyPropertyChanging("Banca");
                    this.mBanca = value;

                    RaiseNotifyPropertyChanged("Banca");
                }
            }
        }

        private Int32 mBancaDitta;

        /// <summary>
        /// Mapped to column "IdBancaDitta" while the property is named BancaDitta.
        /// </summary>
        [Column(Name = "IdBancaDitta")]
        [DataMember()]
        public Int32 BancaDitta
        {
            get
            {
                return mBancaDitta;
            }
            set
            {
                if (!value.Equals(mBancaDitta))
                {
                    RaiseNotifyPropertyChanging("BancaDitta");
                    this.mBancaDitta = value;

                    RaiseNotifyPropertyChanged("BancaDitta");
                }
            }
        }

        private DateTime mDataConsegna;

        [Column(Name = "DataConsegna")]
        [DataMember()]
        public DateTime DataConsegna
        {
            get
            {
                return mDataConsegna;
            }
            set
            {
                // A new instance holds DateTime.MinValue, so assigning MinValue raises no
                // notification.
                if (!value.Equals(mDataConsegna))
                {
                    RaiseNotifyPropertyChanging("DataConsegna");
                    this.mDataConsegna = value;

                    RaiseNotifyPropertyChanged("DataConsegna");
                }
            }
        }

        private Decimal mImportoResiduo;

        [Column(Name = "ImportoResiduo")]
        [DataMember()]
        public Decimal ImportoResiduo
        {
            get
            {
                return mImportoResiduo;
            }
            set
            {
                // Same Decimal rule as Fixing: values equal apart from scale are treated as
                // unchanged.
                if (!value.Equals(mImportoResiduo))
                {
                    RaiseNotifyPropertyChanging("ImportoResiduo");
                    this.mImportoResiduo = value;

                    RaiseNotifyPropertyChanged("ImportoResiduo");
                }
            }
        }

        private Decimal mImpostaResidua;

        [Column(Name = "ImpostaResidua")]
        [DataMember()]
        public Decimal ImpostaResidua
        {
            get
            {
                return mImpostaResidua;
            }
            set
            {
                if (!value.Equals(mImpostaResidua))
                {
                    RaiseNotifyPropertyChanging("ImpostaResidua");
                    this.mImpostaResidua = value;

                    RaiseNotifyPropertyChanged("ImpostaResidua");
                }
            }
        }

        private Decimal mImportoResiduoVB;

        [Column(Name = "ImportoResiduoVB")]
        [DataMember()]
        public Decimal ImportoResiduoVB
        {
            get
            {
                return mImportoResiduoVB;
            }
            set
            {
                // Each VB property has its own field and notification, so setting ImportoResiduo
                // leaves ImportoResiduoVB as it was and the reverse.
                if (!value.Equals(mImportoResiduoVB))
                {
                    RaiseNotifyPropertyChanging("ImportoResiduoVB");
                    this.mImportoResiduoVB = value;

                    RaiseNotifyPropertyChanged("ImportoResiduoVB");
                }
            }
        }

        private Decimal mImpostaResiduaVB;

        [Column(Name = "ImpostaResiduaVB")]
        [DataMember()]
        public Decimal ImpostaResiduaVB
        {
            get
            {
                return mImpostaResiduaVB;
            }
            set
            {
                if (!value.Equals(mImpostaResiduaVB))
                {
                    RaiseNotifyPropertyChanging("ImpostaResiduaVB");
                    this.mImpostaResiduaVB = value;

                    RaiseNotifyPropertyChanged("ImpostaResiduaVB");
                }
            }
        }

        private Decimal mTotaleDocumento;

        /// <summary>
        /// Mapped to column "TotDocumento"; notifications use "TotaleDocumento".
        /// </summary>
        [Column(Name = "TotDocumento")]
        [DataMember()]
        public Decimal TotaleDocumento
        {
            get
            {
                return mTotaleDocumento;
            }
            set
            {
                if (!value.Equals(mTotaleDocumento))
                {
                    RaiseNotifyPropertyChanging("TotaleDocumento");
                    this.mTotaleDocumento = value;

                    RaiseNotifyPropertyChanged("TotaleDocumento");
                }
            }
        }

        private Decimal mTotaleDocumentoVB;

        /// <summary>
        /// Mapped to column "TotDocumentoVB"; like the other VB pairs, it is set independently of
        /// TotaleDocumento.
        /// </summary>
        [Column(Name = "TotDocumentoVB")]
        [DataMember()]
        public Decimal TotaleDocumentoVB
        {
            get
            {
                return mTotaleDocumentoVB;
            }
            set
            {
                if (!value.Equals(mTotaleDocumentoVB))
                {
                    RaiseNotifyPropertyChanging("TotaleDocumentoVB");
                    this.mTotaleDocumentoVB = value;

                    RaiseNotifyPropertyChanged("TotaleDocumentoVB");
                }
            }
        }

        private TipoFamigliaDocumento mFamiglia;

        [Column(Name = "Famiglia")]
        [DataMember()]
        public TipoFamigliaDocumento Famiglia
        {
            get
            {
                return mFamiglia;
            }
            set
            {
                // Enum Equals compares the underlying value within the same enum type, so only a
                // different member counts as a change.
                if (!value.Equals(mFamiglia))
                {
                    RaiseNotifyPropertyChanging("Famiglia");
                    this.mFamiglia = value;

                    RaiseNotifyPropertyChanged("Famiglia");
                }
            }
        }

        private DateTime mDataManualeCalcoloScadenze;
        [Column(Name = "DataManualeCalcoloScadenze")]
        [DataMember()]
        public DateTime DataManualeCalcoloScadenze
        {
            get
            {
                return mDataManualeCalcoloScadenze;
            }
            set
            {
                // Same DateTime rule as the other dates: only a change in ticks is stored and
                // notified.
                if (!value.Equals(mDataManualeCalcoloScadenze))
                {
                    RaiseNotifyPropertyChanging("DataManualeCalcoloScadenze");
                    this.mDataManualeCalcoloScadenze = value;

                    RaiseNotifyPropertyChanged("DataManualeCalcoloScadenze");
                }
            }
        }

        private Boolean mSezionaleSplitPayment;
        [Column(Name = "SezionaleSplitPayment")]
        [DataMember()]
        public Boolean SezionaleSplitPayment
        {
            get
            {
                return mSezionaleSplitPayment;
            }
            set
            {
                // A new instance holds false, so assigning false first raises nothing; only a real
                // toggle notifies.
                if (!value.Equals(mSezionaleSplitPayment))
                {
                    RaiseNotifyPropertyChanging("SezionaleSplitPayment");
                    this.mSezionaleSplitPayment = value;

                    RaiseNotifyPropertyChanged("SezionaleSplitPayment");
                }
            }
        }

        #endregion PropertyMapping
    }
}
