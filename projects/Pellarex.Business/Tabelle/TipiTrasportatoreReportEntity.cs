/*
 * A report filter for carriers, holding a range of string codes from DalCodice to AlCodice on top
 * of the mail-sending report base. Each code is limited to 10 by StringLen, and both map from the
 * Trasportatore input property. The setters notify only on a real change.
 */
using Pellarex.Common;
using Pellarex.EstroAF;
using System.Runtime.Serialization;


namespace Pellarex.Tabelle
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class TipiTrasportatoreReportEntity : InvioMailBaseReportEntity
    {
        private string mDalCodice;
        private string mAlCodice;

        #region Proprietà

        /// <summary>
        /// DalCodice.
        /// </summary>
        [StringLen(10)]
        [MapInputProperty(SourcePropertyName = "Trasportatore")]
        [DataMember]
        public string DalCodice
        {
            get { return mDalCodice; }
            set
            {
                // Changing fires while the field still holds the old code and Changed fires after
                // the assignment, so listeners can compare both.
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
        [MapInputProperty(SourcePropertyName = "Trasportatore")]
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

        /// <summary>
        /// This empty override adds no messages for these bounds.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
            
        }

        #endregion
    }
}
