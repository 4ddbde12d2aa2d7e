/*
 * Describes one row of a temporary table of grouped effetti due dates, derived from
 * AbstractTempTableItem. Each property wraps a private field and raises
 * RaiseNotifyPropertyChanging, then RaiseNotifyPropertyChanged, only when a different value is
 * assigned. Column attributes give the column each property maps to, and DataMember puts it in
 * data-contract serialization.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using Pellarex.Enum;

namespace Pellarex.Distinte
{
    /// <summary>
    /// Adds no validation and no behavior beyond the inherited members and the properties below.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.example/entity")]
    public class RigaScadenzaEffettiRaggruppata : AbstractTempTableItem
    {
        /// <summary>
        /// DateTime inequality compares ticks only, so the same instant with a different Kind
        /// raises no events and keeps the stored Kind.
        /// </summary>
        private DateTime mDataScadenza;
        [DataMember]
        [Column(Name = "DataScadenza")]
        public DateTime DataScadenza
        {
            get { return this.mDataScadenza; }
            set
            {
                if (this.mDataScadenza != value)
                {
                    this.RaiseNotifyPropertyChanging("DataScadenza");
                    this.mDataScadenza = value;
                    this.RaiseNotifyPropertyChanged("DataScadenza");
                }
            }
        }

        /// <summary>
        /// Stays 0 until assigned, and the setter accepts any int.
        /// </summary>
        private int mIdAnagrafica;
        [DataMember]
        [Column(Name = "IdAnagrafica")]
        public int IdAnagrafica
        {
            get { return this.mIdAnagrafica; }
            set
            {
                if (this.mIdAnagrafica != value)
                {
                    this.RaiseNotifyPropertyChanging("IdAnagrafica");
                    this.mIdAnagrafica = value;
                    this.RaiseNotifyPropertyChanged("IdAnagrafica");
                }
            }
        }

        /// <summary>
        /// String comparison is by content, so null and an empty string count as different values
        /// and assigning one over the other raises events.
        /// </summary>
        private string mRagioneSociale;
        [DataMember]
        [Column(Name = "RagioneSociale")]
        public string RagioneSociale
        {
            get { return this.mRagioneSociale; }
            set
            {
                if (this.mRagioneSociale != value)
                {
                    this.RaiseNotifyPropertyChanging("RagioneSociale");
                    this.mRagioneSociale = value;
                    this.RaiseNotifyPropertyChanged("RagioneSociale");
                }
            }
        }

        /// <summary>
        /// Any StatoEffetto value is accepted, since the setter checks only for a change.
        /// </summary>
        private StatoEffetto mStatoEffetto;
        [DataMember]
        [Column(Name = "StatoEffetto")]
        public StatoEffetto StatoEffetto
        {
            get { return this.mStatoEffetto; }
            set
            {
                if (this.mStatoEffetto != value)
                {
                    this.RaiseNotifyPropertyChanging("StatoEffetto");
                    this.mStatoEffetto = value;
                    this.RaiseNotifyPropertyChanged("StatoEffetto");
                }
            }
        }

        private string mDescrizioneBancaCliente;
        [DataMember]
        [Column(Name = "DescrizioneBancaCliente")]
        public string DescrizioneBancaCliente
        {
            get { return this.mDescrizioneBancaCliente; }
            set
            {
                if (this.mDescrizioneBancaCliente != value)
                {
                    this.RaiseNotifyPropertyChanging("DescrizioneBancaCliente");
                    this.mDescrizioneBancaCliente = value;
                    this.RaiseNotifyPropertyChanged("DescrizioneBancaCliente");
                }
            }
        }

        /// <summary>
        /// Kept as text and stored exactly as given: no length or digit check is made here.
        /// </summary>
        private string mAbi;
        [DataMember]
        [Column(Name = "Abi")]
        public string Abi
        {
            get { return this.mAbi; }
            set
            {
                if (this.mAbi != value)
                {
                    this.RaiseNotifyPropertyChanging("Abi");
                    this.mAbi = value;
                    this.RaiseNotifyPropertyChanged("Abi");
                }
            }
        }

        /// <summary>
        /// Like Abi, stored as a string with no format check.
        /// </summary>
        private string mCab;
        [DataMember]
        [Column(Name = "Cab")]
        public string Cab
        {
            get { return this.mCab; }
            set
            {
                if (this.mCab != value)
                {
                    this.RaiseNotifyPropertyChanging("Cab");
                    this.mCab = value;
                    this.RaiseNotifyPropertyChanged("Cab");
                }
            }
        }

        /// <summary>
        /// Maps to the column SaldoVB, not Saldo. Decimal equality ignores scale: with 5.00 stored,
        /// assigning 5.0 raises nothing and keeps 5.00.
        /// </summary>
        private decimal mSaldo;
        [DataMember]
        [Column(Name = "SaldoVB")]
        public decimal Saldo
        {
            get { return this.mSaldo; }
            set
            {
                if (this.mSaldo != value)
                {
                    this.RaiseNotifyPropertyChanging("Saldo");
                    this.mSaldo = value;
                    this.RaiseNotifyPropertyChanged("Saldo");
                }
            }
        }

        /// <summary>
        /// Compared and stored as a string, so any ordering built on it follows text order, not
        /// numeric order.
        /// </summary>
        private string mOrdinamento;
        [DataMember]
        [Column(Name = "Ordinamento")]
        public string Ordinamento
        {
            get { return this.mOrdinamento; }
            set
            {
                if (this.mOrdinamento != value)
                {
                    this.RaiseNotifyPropertyChanging("Ordinamento");
                    this.mOrdinamento = value;
                    this.RaiseNotifyPropertyChanged("Ordinamento");
                }
            }
        }

        /// <summary>
        /// Maps to the column CodConto, not to the property name.
        /// </summary>
        private string mCodiceConto;
        [DataMember]
        [Column(Name = "CodConto")]
        public string CodiceConto
        {
            get { return this.mCodiceConto; }
            set
            {
                if (this.mCodiceConto != value)
                {
                    this.RaiseNotifyPropertyChanging("CodiceConto");
                    this.mCodiceConto = value;
                    this.RaiseNotifyPropertyChanged("CodiceConto");
                }
            }
        }

        private bool mSoggettoInfragruppo;
        [DataMember]
        [Column(Name = "SoggettoInfragruppo")]
        public bool SoggettoInfragruppo
        {
            get { return this.mSoggettoInfragruppo; }
            set
            {
                if (this.mSoggettoInfragruppo != value)
                {
                    this.RaiseNotifyPropertyChanging("SoggettoInfragruppo");
                    this.mSoggettoInfragruppo = value;
                    this.RaiseNotifyPropertyChanged("SoggettoInfragruppo");
                }
            }
        }

        /// <summary>
        /// Sets nothing: strings start null, numbers 0, flags false and DataScadenza
        /// DateTime.MinValue until assigned.
        /// </summary>
        public RigaScadenzaEffettiRaggruppata()
        {
        }
    }
}
