using System.Linq;
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.Widgets
{
    /// <summary>
    /// Entità che espone i saldi aggregati per il widget Saldo Conti
    /// </summary>
    [DataContractAttribute(Namespace = EntityHelper.NAMESPACE)]
    public class SaldoContiAggregatiEntity : AbstractWidgetEntity
    {
        #region Attributi
        /// <summary>
        /// Codice conto
        /// </summary>
        private string mCodiceConto;
        /// <summary>
        /// Periodo
        /// </summary>
        private string mPeriodo;
        /// <summary>
        /// Azienda
        /// </summary>
        private string mAzienda;
        /// <summary>
        /// Nome dell'item di Dizionario TipiSaldoContiDisp
        /// </summary>
        private string mItemName;
        /// <summary>
        /// Informazioni sullo stato dell'entity nella cache-view
        /// </summary>
        private CardEntityState mCardEntityState;
        /// <summary>
        /// Id Scrittura sulla quale calcolare il saldo
        /// </summary>        
        private int mIdScrittura;
        /// <summary>
        /// Saldo
        /// </summary>        
        private decimal mSaldoConto;

        #endregion

        /// <summary>
        /// Costruttore
        /// </summary>
        public SaldoContiAggregatiEntity() : base()
        {

        }

        #region Properties
        /// <summary>
        /// Stringa di Lookup rappresentante il codice conto selezionato per visualizzare la descrizione del conto 
        /// </summary>
        [DataMember]
        public string CodiceConto
        {
            get { return this.mCodiceConto; }
            set
            {
                // Content comparison on the lookup code: reassigning the same code raises nothing,
                // while null and empty count as different.
                if (this.mCodiceConto != value)
                {
                    // Raised before assignment, so handlers can still read the previous code.
                    this.RaiseNotifyPropertyChanging("CodiceConto");
                    this.mCodiceConto = value;
                    this.RaiseNotifyPropertyChanged("CodiceConto");
                }
            }
        }

        /// <summary>
        /// Stringa che rappresenta il periodo
        /// </summary>
        [DataMember]
        public string Periodo
        {
            get { return this.mPeriodo; }
            set
            {
                // Periodo is free text here. No format is checked, so any string is stored.
                if (this.mPeriodo != value)
                {
                    this.RaiseNotifyPropertyChanging("Periodo");
                    this.mPeriodo = value;
                    this.RaiseNotifyPropertyChanged("Periodo");
                }
            }
        }

        /// <summary>
        /// Stringa che rappresenta l'azienda
        /// </summary>
        [DataMember]
        public string Azienda
        {
            get { return this.mAzienda; }
            set
            {
                // No format check is done on the company code. Null and empty string are different
                // values and notify.
                if (this.mAzienda != value)
                {
                    this.RaiseNotifyPropertyChanging("Azienda");
                    this.mAzienda = value;
                    this.RaiseNotifyPropertyChanged("Azienda");
                }
            }
        }

        /// <summary>
        /// Nome dell'item di Dizionario TipiSaldoContiDisp
        /// </summary>
        [DataMember]
        public string ItemName
        {
            get { return this.mItemName; }
            set
            {
                // ItemName is stored as given and is not checked against the TipiSaldoContiDisp
                // dictionary.
                if (this.mItemName != value)
                {
                    this.RaiseNotifyPropertyChanging("ItemName");
                    this.mItemName = value;
                    this.RaiseNotifyPropertyChanged("ItemName");
                }
            }
        }

        /// <summary>
        /// Stato dell'Entity in cache
        /// </summary>
        [DataMember]
        public CardEntityState CardEntityState
        {
            get { return this.mCardEntityState; }
            set
            {
                // Enum compared by value, so reassigning the current cache state raises nothing.
                if (this.mCardEntityState != value)
                {
                    this.RaiseNotifyPropertyChanging("CardEntityState");
                    this.mCardEntityState = value;
                    this.RaiseNotifyPropertyChanged("CardEntityState");
                }
            }
        }
        /// <summary>
        /// Identificativo univoco della registrazione
        /// </summary>
        [DataMember]
        public int IdScrittura
        {
            get { return this.mIdScrittura; }
            set
            {
                // Zero is the default on a new instance, so assigning zero first raises nothing.
                if (this.mIdScrittura != value)
                {
                    this.RaiseNotifyPropertyChanging("IdScrittura");
                    this.mIdScrittura = value;
                    this.RaiseNotifyPropertyChanged("IdScrittura");
                }
            }
        }
        /// <summary>
        /// Saldo
        /// </summary>
        [DataMember]
        public decimal SaldoConto
        {
            get { return this.mSaldoConto; }
            set
            {
                // Decimal equality ignores scale. A balance of 5.00 over 5.0 raises nothing, and
                // the stored 5.0 is kept.
                if (this.mSaldoConto != value)
                {
                    // Changing comes before the assignment, so listeners still read the previous
                    // balance.
                    this.RaiseNotifyPropertyChanging("SaldoConto");
                    this.mSaldoConto = value;
                    this.RaiseNotifyPropertyChanged("SaldoConto");
                }
            }
        }
        #endregion
    }
}
