using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.Widgets
{
    /// <summary>
    /// Entità che espone i totali ed i saldi per il widget Tabellino Conti
    /// </summary>
    [DataContractAttribute]
    public class TotaliSchedaContabileEntity : AbstractWidgetEntity
    {
        #region Attributi

        /// <summary>
        /// Refresh Widget frontend tabellino conti
        /// </summary>       
        private bool mRefreshWidget;
        /// <summary>
        /// Conto dal
        /// </summary>
        private string mContoDal;
        /// <summary>
        /// Dare Precedente
        /// </summary>
        private decimal mDarePrecedente;
        /// <summary>
        /// Avere Precedente
        /// </summary>
        private decimal mAverePrecedente;
        /// <summary>
        /// Saldo Precedente
        /// </summary>
        private decimal mSaldoPrecedente;
        /// <summary>
        /// Dare Periodo
        /// </summary>
        private decimal mDarePeriodo;
        /// <summary>
        /// Avere Periodo
        /// </summary>
        private decimal mAverePeriodo;
        /// <summary>
        /// Saldo Periodo
        /// </summary>
        private decimal mSaldoPeriodo;
        /// <summary>
        /// Dare Scheda
        /// </summary>
        private decimal mDareScheda;
        /// <summary>
        /// Avere Scheda
        /// </summary>
        private decimal mAvereScheda;
        /// <summary>
        /// Saldo Scheda
        /// </summary>
        private decimal mSaldoScheda;
        #endregion


        /// <summary>
        /// Controllo sull'attributo.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
            // Adds no checks of its own; validity is decided entirely by the base implementation.
            // If checks are added, keep this call so the base rules still run.
            base.OnIsValid(messageList);
        }

        /// <summary>
        /// Refresh del widget da frontend tabellino conti
        /// </summary>
        public bool RefreshWidget
        {
            // RefreshWidget has no DataMember, so the data contract serializer neither sends nor
            // receives it; it exists only on the local instance.
            get { return this.mRefreshWidget; }
            set
            {
                // Setting true twice raises only one notification. A repeated refresh request
                // while the flag is already true goes unnoticed until the flag is reset to false.
                if (this.mRefreshWidget != value)
                {
                    this.RaiseNotifyPropertyChanging("RefreshWidget");
                    this.mRefreshWidget = value;
                    this.RaiseNotifyPropertyChanged("RefreshWidget");
                }
            }
        }
        /// <summary>
        /// Conto dal
        /// </summary>
        [DataMember]
        public string ContoDal
        {
            // The class attribute sets no Namespace, so this contract uses the default namespace
            // built from Pellarex.Widgets, not EntityHelper.NAMESPACE. Changing that
            // changes the wire contract on both ends.
            get { return this.mContoDal; }
            set
            {
                // Content comparison: null and empty string differ and notify.
                if (this.mContoDal != value)
                {
                    this.RaiseNotifyPropertyChanging("ContoDal");
                    this.mContoDal = value;
                    this.RaiseNotifyPropertyChanged("ContoDal");
                }
            }
        }
        /// <summary>
        /// Dare Precedente
        /// </summary>
        [DataMember]
        public decimal DarePrecedente
        {
            get { return this.mDarePrecedente; }
            set
            {
                if (this.mDarePrecedente != value)
                {
                    // Decimal equality ignores scale, so 100.00 over 100 raises nothing and keeps
                    // the stored scale.
                    this.RaiseNotifyPropertyChanging("DarePrecedente");
                    this.mDarePrecedente = value;
                    this.RaiseNotifyPropertyChanged("DarePrecedente");
                }
            }
        }

        /// <summary>
        /// Avere Precedente
        /// </summary>
        [DataMember]
        public decimal AverePrecedente
        {
            get { return this.mAverePrecedente; }
            set
            {
                if (this.mAverePrecedente != value)
                {
                    this.RaiseNotifyPropertyChanging("AverePrecedente");
                    this.mAverePrecedente = value;
                    this.RaiseNotifyPropertyChanged("AverePrecedente");
                }
            }
        }

        /// <summary>
        /// Saldo Precedente
        /// </summary>
        [DataMember]
        public decimal SaldoPrecedente
        {
            get { return this.mSaldoPrecedente; }
            set
            {
                // SaldoPrecedente is not computed here from DarePrecedente and AverePrecedente.
                // The caller sets all three, so any relation among them is up to the caller.
                if (this.mSaldoPrecedente != value)
                {
                    this.RaiseNotifyPropertyChanging("SaldoPrecedente");
                    this.mSaldoPrecedente = value;
                    this.RaiseNotifyPropertyChanged("SaldoPrecedente");
                }
            }
        }
        /// <summary>
        /// Dare Periodo
        /// </summary>
        [DataMember]
        public decimal DarePeriodo
        {
            get { return this.mDarePeriodo; }
            set
            {
                if (this.mDarePeriodo != value)
                {
                    this.RaiseNotifyPropertyChanging("DarePeriodo");
                    this.mDarePeriodo = value;
                    this.RaiseNotifyPropertyChanged("DarePeriodo");
                }
            }
        }

        /// <summary>
        /// Avere Periodo
        /// </summary>
        [DataMember]
        public decimal AverePeriodo
        {
            get { return this.mAverePeriodo; }
            set
            {
                if (this.mAverePeriodo != value)
                {
                    this.RaiseNotifyPropertyChanging("AverePeriodo");
                    this.mAverePeriodo = value;
                    this.RaiseNotifyPropertyChanged("AverePeriodo");
                }
            }
        }

        /// <summary>
        /// Saldo Periodo
        /// </summary>
        [DataMember]
        public decimal SaldoPeriodo
        {
            get { return this.mSaldoPeriodo; }
            set
            {
                // The period totals work the same way: SaldoPeriodo is set apart from DarePeriodo
                // and AverePeriodo.
                if (this.mSaldoPeriodo != value)
                {
                    this.RaiseNotifyPropertyChanging("SaldoPeriodo");
                    this.mSaldoPeriodo = value;
                    this.RaiseNotifyPropertyChanged("SaldoPeriodo");
                }
            }
        }

        /// <summary>
        /// Dare Scheda
        /// </summary>
		[DataMember]
        public decimal DareScheda
        {
            get { return this.mDareScheda; }
            set
            {
                if (this.mDareScheda != value)
                {
                    this.RaiseNotifyPropertyChanging("DareScheda");
                    this.mDareScheda = value;
                    this.RaiseNotifyPropertyChanged("DareScheda");
                }
            }
        }

        /// <summary>
        /// Avere Scheda
        /// </summary>
		[DataMember]
        public decimal AvereScheda
        {
            get { return this.mAvereScheda; }
            set
            {
                if (this.mAvereScheda != value)
                {
                    this.RaiseNotifyPropertyChanging("AvereScheda");
                    this.mAvereScheda = value;
                    this.RaiseNotifyPropertyChanged("AvereScheda");
                }
            }
        }

        /// <summary>
        /// Saldo Scheda
        /// </summary>
		[DataMember]
        public decimal SaldoScheda
        {
            get { return this.mSaldoScheda; }
            set
            {
                // Likewise, SaldoScheda is stored as given, independent of DareScheda and
                // AvereScheda.
                if (this.mSaldoScheda != value)
                {
                    this.RaiseNotifyPropertyChanging("SaldoScheda");
                    this.mSaldoScheda = value;
                    this.RaiseNotifyPropertyChanged("SaldoScheda");
                }
            }
        }
        /// <summary>
        /// Escludi verificate
        /// </summary>
        [DataMember]
        public bool EscludiVerificate { get; set; }
    }
}
