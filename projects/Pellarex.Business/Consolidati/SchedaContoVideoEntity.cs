/*
 * Holds the parameters and result figures of a data view entity: account, period and company codes
 * carrying Refresh-group data parameter metadata, a currency flag, a Causale string, a print
 * layout, a TempTable1N of rows, and debit, credit and balance totals. Every property follows one
 * pattern: compare against the backing field and, only on a real change, raise the changing
 * notification, store the value and raise the changed notification.
 */
using Pellarex.EstroAF;
using Pellarex.Enum;
using System.Runtime.Serialization;

namespace Pellarex.Consolidati
{
    /// <summary>
    /// Only members marked DataMember are serialized under this contract, so DareScheda,
    /// AvereScheda and SaldoScheda do not travel with the entity.
    /// </summary>
    [DataContract(Namespace = @"http://www.pellarex.it/entity")]
    public class SchedaContoVideoEntity : AbstractDataViewEntity
    {


        /// <summary>
        /// The default layout goes through the TipoStampa setter, so notifications fire during
        /// construction whenever Dettagliata differs from the enum's zero value that the field
        /// starts with.
        /// </summary>
        public SchedaContoVideoEntity() : base()
        {
            this.TipoStampa = TipoStampaSinteticaDettagliata.Dettagliata; 
        }

        private string mCausale;
        [DataMember]
        public string Causale
        {
            // String inequality is ordinal and case-sensitive, so changing "a" to "A" raises both
            // notifications, reassigning the same text raises neither, and null and an empty
            // string count as different.
            get => this.mCausale; set
            {
                if (this.mCausale != value)
                {
                    this.RaiseNotifyPropertyChanging("Causale");
                    this.mCausale = value;
                    this.RaiseNotifyPropertyChanged("Causale");
                }
            }
        }

        private string mConto;
        /// <summary>
        /// Conto is the only Required property here, and its parameter maps to CodConto in the same
        /// Refresh group as Periodo and Azienda.
        /// </summary>
        [DataMember, Required]
        [DataParameter(Group = @"Refresh", Name = @"Conto", FieldName = @"CodConto", Distinct = false)]
        public string Conto
        {
            get => this.mConto; set
            {
                if (this.mConto != value)
                {
                    this.RaiseNotifyPropertyChanging("Conto");
                    this.mConto = value;
                    this.RaiseNotifyPropertyChanged("Conto");
                }
            }
        }

        private bool mInValuta;
        /// <summary>
        /// This parameter has an empty group and no FieldName, so it stands outside the Refresh
        /// parameters.
        /// </summary>
        [DataMember, DataParameter(Group = @"", Name = @"inValuta", Distinct = false)]
        public bool InValuta
        {
            get => this.mInValuta; set
            {
                if (this.mInValuta != value)
                {
                    this.RaiseNotifyPropertyChanging("InValuta");
                    this.mInValuta = value;
                    this.RaiseNotifyPropertyChanged("InValuta");
                }
            }
        }

        private decimal mDareScheda;
        /// <summary>
        /// These three totals are plain decimals; nothing here derives SaldoScheda from the other
        /// two, so they agree only if the code that sets them keeps them so.
        /// </summary>
        public decimal DareScheda
        {
            // Decimal comparison ignores scale, so assigning 10.00 when the field holds 10.0 is no
            // change: nothing fires and the old scale is kept.
            get => this.mDareScheda; set
            {
                if (this.mDareScheda != value)
                {
                    this.RaiseNotifyPropertyChanging("DareScheda");
                    this.mDareScheda = value;
                    this.RaiseNotifyPropertyChanged("DareScheda");
                }
            }
        }

        private decimal mAvereScheda;
        public decimal AvereScheda
        {
            get => this.mAvereScheda; set
            {
                if (this.mAvereScheda != value)
                {
                    this.RaiseNotifyPropertyChanging("AvereScheda");
                    this.mAvereScheda = value;
                    this.RaiseNotifyPropertyChanged("AvereScheda");
                }
            }
        }

        private decimal mSaldoScheda;
        public decimal SaldoScheda
        {
            get => this.mSaldoScheda; set
            {
                if (this.mSaldoScheda != value)
                {
                    this.RaiseNotifyPropertyChanging("SaldoScheda");
                    this.mSaldoScheda = value;
                    this.RaiseNotifyPropertyChanged("SaldoScheda");
                }
            }
        }

        private string mPeriodo;
        [DataMember]
        [DataParameter(Group = @"Refresh", Name = @"Periodo", FieldName = @"CodPeriodo", Distinct = false)]
        public string Periodo
        {
            get => this.mPeriodo; set
            {
                if (this.mPeriodo != value)
                {
                    this.RaiseNotifyPropertyChanging("Periodo");
                    this.mPeriodo = value;
                    this.RaiseNotifyPropertyChanged("Periodo");
                }
            }
        }

        private string mAzienda;
        [DataMember, DataParameter(Group = @"Refresh", Name = @"Azienda", FieldName = @"CodAzienda", Distinct = false)]
        public string Azienda
        {
            get => this.mAzienda; set
            {
                if (this.mAzienda != value)
                {
                    this.RaiseNotifyPropertyChanging("Azienda");
                    this.mAzienda = value;
                    this.RaiseNotifyPropertyChanged("Azienda");
                }
            }
        }

        private TipoStampaSinteticaDettagliata mTipoStampa;
        [DataMember]
        public TipoStampaSinteticaDettagliata TipoStampa
        {
            get => this.mTipoStampa; set
            {
                if (this.mTipoStampa != value)
                {
                    this.RaiseNotifyPropertyChanging("TipoStampa");
                    this.mTipoStampa = value;
                    this.RaiseNotifyPropertyChanged("TipoStampa");
                }
            }
        }

        private TempTable1N mScrittureeContropartite;
        [DataMember]
        public TempTable1N ScrittureeContropartite
        {
            get => this.mScrittureeContropartite; set
            {
                // Unless TempTable1N overloads !=, this compares references, so a different
                // instance always notifies while changes inside the current one raise nothing
                // here.
                if (this.mScrittureeContropartite!= value)
                {
                    this.RaiseNotifyPropertyChanging("ScrittureeContropartite");
                    this.mScrittureeContropartite = value;
                    this.RaiseNotifyPropertyChanged("ScrittureeContropartite");
                }
            }
        }




        /// <summary>
        /// Adds no checks of its own; any messages come from the base implementation.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
            base.OnIsValid(messageList);
        }


    }
}
