/*
 * Holds the filter for an order-state report: a range of state codes from DalCodice to AlCodice,
 * plus an order type, on top of the mail-sending report base. Each setter changes its field only
 * when the value differs. It wraps the assignment in changing and changed notifications, so
 * listeners see the old value first and the new one after.
 */
using System;
using Pellarex.EstroAF;
using System.Runtime.Serialization;
using Pellarex.Common;


namespace Pellarex.Tabelle
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class StatoOrdineReportEntity : InvioMailBaseReportEntity
    {
        /// <summary>
        /// The backing fields hold 0 until they are set.
        /// </summary>
        private Int16 mDalCodice;
        private Int16 mAlCodice;
        private Int16 mTipoOrdine;

        /// <summary>
        /// Adds nothing to messageList, so any combination of codes passes this hook, including
        /// DalCodice above AlCodice.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
        }

        /// <summary>
        /// Both bounds name StatoOrdine as their source property, so each end of the range maps
        /// from the same input field.
        /// </summary>
        [MapInputProperty(SourcePropertyName = "StatoOrdine")]
        [DataMember]
        public Int16 DalCodice
        {
            get
            {
                return mDalCodice;
            }

            set
            {
                if (mDalCodice != value)
                {
                    this.RaiseNotifyPropertyChanging("DalCodice");
                    this.mDalCodice = value;
                    this.RaiseNotifyPropertyChanged("DalCodice");
                }
            }
        }

        [MapInputProperty(SourcePropertyName = "StatoOrdine")]
        [DataMember]
        public Int16 AlCodice
        {
            get
            {
                return mAlCodice;
            }

            set
            {
                if (mAlCodice != value)
                {
                    this.RaiseNotifyPropertyChanging("AlCodice");
                    this.mAlCodice = value;
                    this.RaiseNotifyPropertyChanged("AlCodice");
                }
            }
        }

        [MapInputProperty(SourcePropertyName = "TipoOrdine")]
        [DataMember]
        public Int16 TipoOrdine
        {
            get
            {
                return mTipoOrdine;
            }

            set
            {
                if (mTipoOrdine != value)
                {
                    this.RaiseNotifyPropertyChanging("TipoOrdine");
                    this.mTipoOrdine = value;
                    this.RaiseNotifyPropertyChanged("TipoOrdine");
                }
            }
        }
    }
}
