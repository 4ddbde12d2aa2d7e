/*
 * A report filter for reference types, holding a range of string codes from DalCodice to AlCodice
 * on top of the mail-sending report base. Each code is limited by StringLen(10), and both map from
 * TipoRiferimento.
 */
using Pellarex.EstroAF;
using System.Runtime.Serialization;
using Pellarex.Common;


namespace Pellarex.Tabelle
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class TipiRiferimentiReportEntity : InvioMailBaseReportEntity
    {
        private string mDalCodice;
        private string mAlCodice;

        /// <summary>
        /// No check is made here, so empty, null or reversed bounds add no message.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
        }

        #region Proprietà

        /// <summary>
        /// DalCodice.
        /// </summary>
        [StringLen(10)]
        [MapInputProperty(SourcePropertyName = "TipoRiferimento")]
        [DataMember]
        public string DalCodice
        {
            get { return mDalCodice; }
            set
            {
                // String != compares content, so assigning an equal string raises nothing. Going
                // from null to any text, even an empty one, raises both notifications.
                if (mDalCodice != value)
                {
                    this.RaiseNotifyPropertyChanging("DalCodice");
                    this.mDalCodice = value;
                    this.RaiseNotifyPropertyChanged("DalCodice");
                }
            }
        }

        /// <summary>
        /// AlCodice.
        /// </summary>
        [StringLen(10)]
        [MapInputProperty(SourcePropertyName = "TipoRiferimento")]
        [DataMember]
        public string AlCodice
        {
            get { return mAlCodice; }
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

        #endregion
    }
}
