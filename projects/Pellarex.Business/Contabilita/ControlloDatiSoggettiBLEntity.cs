/*
 * Holds filter parameters and a result table: a registration date range, the counterparty kind and
 * id, a PartitaIvaCodFiscale text filter and a document type. The constructor sets defaults of a
 * generic invoice, customer counterparties, empty filter text and counterparty 0. Each setter
 * raises changing and changed notifications only when the value differs, and Risultato keeps
 * whatever table is assigned to it.
 */
using System;
using Pellarex.EstroAF;
using System.Runtime.Serialization;
using Pellarex.Enum;


namespace Pellarex.Contabilita
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class ControlloDatiSoggettiBLEntity : AbstractDataViewEntity
    {
        #region private member
        /// <summary>
        /// Registration date bounds, exposed as the parameters DataRegDal and DataRegAl of the
        /// Refresh group. This class does not check their order.
        /// </summary>
        private DateTime mDaDataRegistrazione;
        private DateTime mADataRegistrazione;
        private TipoControparte mTipoConto;
        /// <summary>
        /// Counterparty id; the constructor starts it at 0.
        /// </summary>
        private Int32 mControparte;
        /// <summary>
        /// Limited to 16 characters by the StringLen attribute on its property. It starts as an
        /// empty string rather than null.
        /// </summary>
        private string mPartitaIvaCodFiscale;
        /// <summary>
        /// Document type; its parameter group is empty, while the other filters use Refresh.
        /// </summary>
        private TipoPrimaNota mTipoDocumento;
        private TempTable1N mRisultato;
        #endregion
        #region constructor
        /// <summary>
        /// The defaults go through the property setters. Any default equal to the field's initial
        /// value raises no notification.
        /// </summary>
        public ControlloDatiSoggettiBLEntity() : base()
        {
            TipoDocumento = TipoPrimaNota.FatturaGenerica;
            TipoConto = TipoControparte.Cliente;
            PartitaIvaCodFiscale = String.Empty;
            Controparte = 0;
        }
#endregion
        #region public properties
        [DataMember]
        [DataParameter(Group = "Refresh", Name = "DataRegDal")]
        public DateTime DaDataRegistrazione
        {
            get { return mDaDataRegistrazione; }
            set
            {
                if (mDaDataRegistrazione != value)
                {
                    RaiseNotifyPropertyChanging("DaDataRegistrazione");
                    mDaDataRegistrazione = value;
                    RaiseNotifyPropertyChanged("DaDataRegistrazione");
                }
            }
        }
        [DataMember]
        [DataParameter(Group = "Refresh", Name = "DataRegAl")]
        public DateTime ADataRegistrazione
        {
            get { return mADataRegistrazione; }
            set
            {
                if (mADataRegistrazione != value)
                {
                    RaiseNotifyPropertyChanging("ADataRegistrazione");
                    mADataRegistrazione = value; 
                    RaiseNotifyPropertyChanged("ADataRegistrazione");

                }
            }
        }
        [DataMember]
        [DataParameter(Group = "Refresh")]
        public TipoControparte TipoConto
        {
            get { return mTipoConto; }
            set
            {
                if (mTipoConto != value)
                {
                    RaiseNotifyPropertyChanging("TipoConto");
                    mTipoConto = value;
                    RaiseNotifyPropertyChanged("TipoConto");
                }
            }
        }
        [DataMember]
        [DataParameter(Group = "Refresh")]
        public Int32 Controparte
        {
            get { return mControparte; }
            set
            {
                if (mControparte != value)
                {
                    RaiseNotifyPropertyChanging("Controparte");
                    mControparte = value;
                    RaiseNotifyPropertyChanged("Controparte");
                }
            }
        }
        [DataMember]
        [DataParameter(Group = "Refresh")]
        [Pellarex.EstroAF.StringLen(16)]
        public string PartitaIvaCodFiscale
        {
            get { return mPartitaIvaCodFiscale; }
            set
            {
                if (mPartitaIvaCodFiscale != value)
                {
                    RaiseNotifyPropertyChanging("PartitaIvaCodFiscale");
                    mPartitaIvaCodFiscale = value;
                    RaiseNotifyPropertyChanged("PartitaIvaCodFiscale");
                }
            }
        }
        [DataMember]
        [DataParameter(Group = "")]
        public TipoPrimaNota TipoDocumento
        {
            get { return mTipoDocumento; }
            set
            {
                if (mTipoDocumento != value)
                {
                    RaiseNotifyPropertyChanging("TipoDocumento");
                    mTipoDocumento = value;
                    RaiseNotifyPropertyChanged("TipoDocumento");
                }
            }

        }

        /// <summary>
        /// The result table; it is replaced and notified only when the new value differs from the
        /// current one.
        /// </summary>
        [DataMember]
        public TempTable1N Risultato
        {
            get
            {
                return this.mRisultato;
            }            
            set
            {
                if (this.mRisultato != value)
                {
                    RaiseNotifyPropertyChanging("Risultato");
                    this.mRisultato = value;
                    RaiseNotifyPropertyChanged("Risultato");
                }
            }
        }
        #endregion
    }
}
