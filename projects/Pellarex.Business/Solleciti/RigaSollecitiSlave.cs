/*
 * Holds one row of a temporary table of reminder detail lines. Each row carries Relation,
 * IdAnagrafica, DataScadenza, GiorniScaduto, TipoSollecito, DataSollecito, Partita and NrRata. It
 * also carries DivisaApertura, the Dare, Avere and Saldo amounts each with a VB counterpart,
 * Annotazioni, Sollecitato, a payment type id and description, and the document date and number.
 * Properties pair a DataMember mark with a Column mapping and share the guarded setter sequence of
 * the other row types. Two properties map to columns whose names differ from the property names,
 * while their notices use the property names.
 */
using System;
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.Solleciti {
    /// <summary>
    /// Serialization covers only the DataMember properties, so a new column needs both marks on its
    /// property to be mapped and also written and read.
    /// </summary>
    [DataContract (Namespace="http://www.vendor.example/entity")]
    public class RigaSollecitiSlave : AbstractTempTableItem {
        #region Properties
        /// <summary>
        /// Relation and IdAnagrafica use the same column names as in RigaSollecitiMasterRC; their
        /// values are stored as given, with no validation.
        /// </summary>
        private String mRelation;
        [DataMember]
        [Column(Name="Relation")]
        public String Relation {
            get { return this.mRelation; }
            set { 
                if (this.mRelation != value) {
                    this.RaiseNotifyPropertyChanging("Relation");
                    this.mRelation = value;
                    this.RaiseNotifyPropertyChanged("Relation");
                }
            }
        }

        private Int32 mIdAnagrafica;
        [DataMember]
        [Column(Name="IdAnagrafica")]
        public Int32 IdAnagrafica {
            get { return this.mIdAnagrafica; }
            set { 
                if (this.mIdAnagrafica != value) {
                    this.RaiseNotifyPropertyChanging("IdAnagrafica");
                    this.mIdAnagrafica = value;
                    this.RaiseNotifyPropertyChanged("IdAnagrafica");
                }
            }
        }

        /// <summary>
        /// DateTime is a value type defaulting to DateTime.MinValue, so an unset date reads as that
        /// value rather than null.
        /// </summary>
        private DateTime mDataScadenza;
        [DataMember]
        [Column(Name="DataScadenza")]
        public DateTime DataScadenza {
            get { return this.mDataScadenza; }
            set { 
                // DateTime != compares ticks only and ignores Kind. A value with the same ticks
                // but a different Kind compares equal, so the stored Kind stays as it was and no
                // notice fires.
                if (this.mDataScadenza != value) {
                    this.RaiseNotifyPropertyChanging("DataScadenza");
                    this.mDataScadenza = value;
                    this.RaiseNotifyPropertyChanged("DataScadenza");
                }
            }
        }

        /// <summary>
        /// GiorniScaduto is stored as given; nothing here derives it from DataScadenza or any other
        /// date, and negative values are accepted.
        /// </summary>
        private Int32 mGiorniScaduto;
        [DataMember]
        [Column(Name="GiorniScaduto")]
        public Int32 GiorniScaduto {
            get { return this.mGiorniScaduto; }
            set { 
                if (this.mGiorniScaduto != value) {
                    this.RaiseNotifyPropertyChanging("GiorniScaduto");
                    this.mGiorniScaduto = value;
                    this.RaiseNotifyPropertyChanged("GiorniScaduto");
                }
            }
        }

        /// <summary>
        /// Int32 here, while RigaSollecitiImpostazioniSalvataggio stores TipoSollecito as Int16.
        /// Copying from that type into this one widens implicitly; the other direction needs a
        /// cast.
        /// </summary>
        private Int32 mTipoSollecito;
        [DataMember]
        [Column(Name="TipoSollecito")]
        public Int32 TipoSollecito {
            get { return this.mTipoSollecito; }
            set { 
                if (this.mTipoSollecito != value) {
                    this.RaiseNotifyPropertyChanging("TipoSollecito");
                    this.mTipoSollecito = value;
                    this.RaiseNotifyPropertyChanged("TipoSollecito");
                }
            }
        }

        /// <summary>
        /// DataSollecito is independent of DataScadenza; nothing here orders or compares the two
        /// dates.
        /// </summary>
        private DateTime mDataSollecito;
        [DataMember]
        [Column(Name="DataSollecito")]
        public DateTime DataSollecito {
            get { return this.mDataSollecito; }
            set { 
                if (this.mDataSollecito != value) {
                    this.RaiseNotifyPropertyChanging("DataSollecito");
                    this.mDataSollecito = value;
                    this.RaiseNotifyPropertyChanged("DataSollecito");
                }
            }
        }

        /// <summary>
        /// Partita is a string stored as given, with no format check.
        /// </summary>
        private String mPartita;
        [DataMember]
        [Column(Name="Partita")]
        public String Partita {
            get { return this.mPartita; }
            set { 
                if (this.mPartita != value) {
                    this.RaiseNotifyPropertyChanging("Partita");
                    this.mPartita = value;
                    this.RaiseNotifyPropertyChanged("Partita");
                }
            }
        }

        /// <summary>
        /// NrRata is Int16, limited to -32768 to 32767.
        /// </summary>
        private Int16 mNrRata;
        [DataMember]
        [Column(Name="NrRata")]
        public Int16 NrRata {
            get { return this.mNrRata; }
            set { 
                if (this.mNrRata != value) {
                    this.RaiseNotifyPropertyChanging("NrRata");
                    this.mNrRata = value;
                    this.RaiseNotifyPropertyChanged("NrRata");
                }
            }
        }

        private String mDivisaApertura;
        [DataMember]
        [Column(Name="DivisaApertura")]
        public String DivisaApertura {
            get { return this.mDivisaApertura; }
            set { 
                if (this.mDivisaApertura != value) {
                    this.RaiseNotifyPropertyChanging("DivisaApertura");
                    this.mDivisaApertura = value;
                    this.RaiseNotifyPropertyChanged("DivisaApertura");
                }
            }
        }

        /// <summary>
        /// Dare and the other Decimal amounts default to 0, and the guard means assigning 0 to a
        /// fresh row raises no notices.
        /// </summary>
        private Decimal mDare;
        [DataMember]
        [Column(Name="Dare")]
        public Decimal Dare {
            get { return this.mDare; }
            set { 
                if (this.mDare != value) {
                    this.RaiseNotifyPropertyChanging("Dare");
                    this.mDare = value;
                    this.RaiseNotifyPropertyChanged("Dare");
                }
            }
        }

        private Decimal mAvere;
        [DataMember]
        [Column(Name="Avere")]
        public Decimal Avere {
            get { return this.mAvere; }
            set { 
                if (this.mAvere != value) {
                    this.RaiseNotifyPropertyChanging("Avere");
                    this.mAvere = value;
                    this.RaiseNotifyPropertyChanged("Avere");
                }
            }
        }

        /// <summary>
        /// No setter in this class touches Saldo when Dare or Avere change, so keeping the three
        /// consistent falls to whoever fills the row. The same holds for DareVB, AvereVB and
        /// SaldoVB.
        /// </summary>
        private Decimal mSaldo;
        [DataMember]
        [Column(Name="Saldo")]
        public Decimal Saldo {
            get { return this.mSaldo; }
            set { 
                // As with every Decimal setter here, a value equal in number but different in
                // scale, such as 5.00 over 5.0, is ignored and the stored scale stays.
                if (this.mSaldo != value) {
                    this.RaiseNotifyPropertyChanging("Saldo");
                    this.mSaldo = value;
                    this.RaiseNotifyPropertyChanged("Saldo");
                }
            }
        }

        private Decimal mDareVB;
        [DataMember]
        [Column(Name="DareVB")]
        public Decimal DareVB {
            get { return this.mDareVB; }
            set { 
                if (this.mDareVB != value) {
                    this.RaiseNotifyPropertyChanging("DareVB");
                    this.mDareVB = value;
                    this.RaiseNotifyPropertyChanged("DareVB");
                }
            }
        }

        private Decimal mAvereVB;
        [DataMember]
        [Column(Name="AvereVB")]
        public Decimal AvereVB {
            get { return this.mAvereVB; }
            set { 
                if (this.mAvereVB != value) {
                    this.RaiseNotifyPropertyChanging("AvereVB");
                    this.mAvereVB = value;
                    this.RaiseNotifyPropertyChanged("AvereVB");
                }
            }
        }

        private Decimal mSaldoVB;
        [DataMember]
        [Column(Name="SaldoVB")]
        public Decimal SaldoVB {
            get { return this.mSaldoVB; }
            set { 
                if (this.mSaldoVB != value) {
                    this.RaiseNotifyPropertyChanging("SaldoVB");
                    this.mSaldoVB = value;
                    this.RaiseNotifyPropertyChanged("SaldoVB");
                }
            }
        }

        /// <summary>
        /// Annotazioni accepts null and any length; the setter compares by content.
        /// </summary>
        private String mAnnotazioni;
        [DataMember]
        [Column(Name="Annotazioni")]
        public String Annotazioni {
            get { return this.mAnnotazioni; }
            set { 
                if (this.mAnnotazioni != value) {
                    this.RaiseNotifyPropertyChanging("Annotazioni");
                    this.mAnnotazioni = value;
                    this.RaiseNotifyPropertyChanged("Annotazioni");
                }
            }
        }

        /// <summary>
        /// Sollecitato has the same name and column as in RigaSollecitiMasterRC but is held
        /// separately on each detail row.
        /// </summary>
        private Boolean mSollecitato;
        [DataMember]
        [Column(Name="Sollecitato")]
        public Boolean Sollecitato {
            get { return this.mSollecitato; }
            set { 
                if (this.mSollecitato != value) {
                    this.RaiseNotifyPropertyChanging("Sollecitato");
                    this.mSollecitato = value;
                    this.RaiseNotifyPropertyChanged("Sollecitato");
                }
            }
        }

        /// <summary>
        /// IdTipologiaPagamento and DescrizionePagamento are independent fields; setting one does
        /// not look up or change the other.
        /// </summary>
        private Int32 mIdTipologiaPagamento;
        [DataMember]
        [Column(Name="IdTipologiaPagamento")]
        public Int32 IdTipologiaPagamento {
            get { return this.mIdTipologiaPagamento; }
            set { 
                if (this.mIdTipologiaPagamento != value) {
                    this.RaiseNotifyPropertyChanging("IdTipologiaPagamento");
                    this.mIdTipologiaPagamento = value;
                    this.RaiseNotifyPropertyChanged("IdTipologiaPagamento");
                }
            }
        }

        /// <summary>
        /// The Column attribute maps this property to a column named Descrizione, not
        /// DescrizionePagamento, while both notices use the property name. Code that matches
        /// notices against column names has to translate between the two.
        /// </summary>
        private String mDescrizionePagamento;
        [DataMember]
        [Column(Name="Descrizione")]
        public String DescrizionePagamento {
            get { return this.mDescrizionePagamento; }
            set { 
                if (this.mDescrizionePagamento != value) {
                    this.RaiseNotifyPropertyChanging("DescrizionePagamento");
                    this.mDescrizionePagamento = value;
                    this.RaiseNotifyPropertyChanged("DescrizionePagamento");
                }
            }
        }

        /// <summary>
        /// Mapped to the column DataDoc rather than DataDocumento; the notices still carry the
        /// property name.
        /// </summary>
        private DateTime mDataDocumento;
        [DataMember]
        [Column(Name="DataDoc")]
        public DateTime DataDocumento {
            get { return this.mDataDocumento; }
            set { 
                if (this.mDataDocumento != value) {
                    this.RaiseNotifyPropertyChanging("DataDocumento");
                    this.mDataDocumento = value;
                    this.RaiseNotifyPropertyChanged("DataDocumento");
                }
            }
        }

        /// <summary>
        /// NumeroDocumento is a string, so values keep leading zeros and letters, and the setter
        /// compares them by content.
        /// </summary>
        private String mNumeroDocumento;
        [DataMember]
        [Column(Name="NumeroDocumento")]
        public String NumeroDocumento {
            get { return this.mNumeroDocumento; }
            set { 
                if (this.mNumeroDocumento != value) {
                    this.RaiseNotifyPropertyChanging("NumeroDocumento");
                    this.mNumeroDocumento = value;
                    this.RaiseNotifyPropertyChanged("NumeroDocumento");
                }
            }
        }
        #endregion
    }
}
