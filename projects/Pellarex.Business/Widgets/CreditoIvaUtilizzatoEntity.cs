using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.Widgets
{
    /// <summary>
    /// Entità che espone il credito Iva utilizzato in un periodo per un determinato Anno
    /// </summary>
    [DataContractAttribute(Namespace = EntityHelper.NAMESPACE)]
    public class CreditoIvaUtilizzatoEntity : AbstractWidgetEntity
    {
        #region Attributi
        /// <summary>
        /// Credito Anno Precedente
        /// </summary>
        private decimal mCreditoAnnoPrecedente;
        /// <summary>
        /// Credito Anno Precedente Utilizzato
        /// </summary>
        private decimal mCreditoUtilizzato;
        /// <summary>
        /// Credito Residuo
        /// </summary>
        private decimal mCreditoResiduo;
        /// <summary>
        /// Anno di Riferimento
        /// </summary>
        private short mAnno;
        /// <summary>
        /// Periodo (mese) del Credito
        /// </summary>
        private short mPeriodo;
        /// <summary>
        /// Credito Anno Precedente Utilizzato memorizzato in DB
        /// </summary>
        private decimal mCreditoAnnoPrecUtilizzatoSalvato;
        /// <summary>
        /// Credito Anno Precedente Utilizzato nel Report
        /// </summary>
        private decimal mCreditoAnnoPrecUtilizzatoCorrente;
        #endregion

        #region Properties

        /// <summary>
        /// Credito Anno Precedente
        /// </summary>
        [DataMember]
        public decimal CreditoAnnoPrecedente
        {
            get { return this.mCreditoAnnoPrecedente; }
            set
            {
                // Decimal equality ignores trailing zeros. Assigning 100.00 over 100 raises
                // nothing and leaves the stored scale.
                if (this.mCreditoAnnoPrecedente != value)
                {

                    this.RaiseNotifyPropertyChanging("CreditoAnnoPrecedente");
                    this.mCreditoAnnoPrecedente = value;
                    this.RaiseNotifyPropertyChanged("CreditoAnnoPrecedente");
                }
            }
        }

        /// <summary>
        /// Credito Anno Precedente Utilizzato
        /// </summary>
        [DataMember]
        public decimal CreditoUtilizzato
        {
            get { return this.mCreditoUtilizzato; }
            set
            {
                // Set independently of CreditoAnnoPrecedente, with no check that it stays within
                // that amount.
                if (this.mCreditoUtilizzato != value)
                {

                    this.RaiseNotifyPropertyChanging("CreditoUtilizzato");
                    this.mCreditoUtilizzato = value;
                    this.RaiseNotifyPropertyChanged("CreditoUtilizzato");
                }
            }
        }

        /// <summary>
        /// Credito Residuo
        /// </summary>
        [DataMember]
        public decimal CreditoResiduo
        {
            get { return this.mCreditoResiduo; }
            set
            {
                // Stored as given; this class never derives it from the other amounts, so any
                // relation among them is up to the caller.
                if (this.mCreditoResiduo != value)
                {

                    this.RaiseNotifyPropertyChanging("CreditoResiduo");
                    this.mCreditoResiduo = value;
                    this.RaiseNotifyPropertyChanged("CreditoResiduo");
                }
            }
        }

        /// <summary>
        /// Anno di Riferimento
        /// </summary>
        [DataMember]
        public short Anno
        {
            get { return this.mAnno; }
            set
            {
                // Anno is a short with no range check, so any value from -32768 to 32767 is
                // stored.
                if (this.mAnno != value)
                {

                    this.RaiseNotifyPropertyChanging("Anno");
                    this.mAnno = value;
                    this.RaiseNotifyPropertyChanged("Anno");
                }
            }
        }

        /// <summary>
        /// Periodo (mese) relativo all'Anno di Riferimento scelto
        /// </summary>
        [DataMember]
        public short Periodo
        {
            get { return this.mPeriodo; }
            set
            {
                // Periodo is a short with no check against 1 to 12, so zero or an out-of-range
                // month is stored as given.
                if (this.mPeriodo != value)
                {

                    this.RaiseNotifyPropertyChanging("Periodo");
                    this.mPeriodo = value;
                    this.RaiseNotifyPropertyChanged("Periodo");
                }
            }
        }

        /// <summary>
        /// Credito Anno Precedente Utilizzato memorizzato in DB
        /// </summary>
        [DataMember]
        public decimal CreditoAnnoPrecUtilizzatoSalvato
        {
            get { return this.mCreditoAnnoPrecUtilizzatoSalvato; }
            set
            {
                // The saved and current amounts are separate fields. Nothing here copies one into
                // the other, so they can differ until the caller aligns them.
                if (this.mCreditoAnnoPrecUtilizzatoSalvato != value)
                {

                    this.RaiseNotifyPropertyChanging("CreditoAnnoPrecUtilizzatoSalvato");
                    this.mCreditoAnnoPrecUtilizzatoSalvato = value;
                    this.RaiseNotifyPropertyChanged("CreditoAnnoPrecUtilizzatoSalvato");
                }
            }
        }

        /// <summary>
        /// Credito Anno Precedente Utilizzato nel Report
        /// </summary>
        [DataMember]
        public decimal CreditoAnnoPrecUtilizzatoCorrente
        {
            get { return this.mCreditoAnnoPrecUtilizzatoCorrente; }
            set
            {
                if (this.mCreditoAnnoPrecUtilizzatoCorrente != value)
                {

                    // Changing fires before assignment, so listeners comparing saved and current
                    // still read the previous current amount.
                    this.RaiseNotifyPropertyChanging("CreditoAnnoPrecUtilizzatoCorrente");
                    this.mCreditoAnnoPrecUtilizzatoCorrente = value;
                    this.RaiseNotifyPropertyChanged("CreditoAnnoPrecUtilizzatoCorrente");
                }
            }
        }

        /// <summary>
        /// Sequenza di importi per passare al widget l'importo del credito anno precedente utilizzato per ogni mese del periodo di riferimento
        /// </summary>
        [DataMember]
        public decimal[] CreditiAnnoPrecedenteUsatiPerMese { get; set; }

        #endregion
    }
}
