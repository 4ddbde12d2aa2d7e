/*
 * Holds a code range for a report, DalCodice and AlCodice, both filled from the Articolo input
 * property and limited to 10 characters. Setters raise the changing and changed notifications only
 * on a real change.
 */
using Pellarex.Common;
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.Anagrafiche
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class LinguaProdottiReportEntity : InvioMailBaseReportEntity
    {
        #region Members

        private string mDalCodice;
        private string mAlCodice;

        #endregion

        #region Properties

        [DataMember]
        [StringLen(10)]
        [MapInputProperty(SourcePropertyName = "Articolo")]
        public string DalCodice
        {
            get { return mDalCodice; }
            set
            {
                // Null and an empty string differ under string inequality, so changing a null
                // field to an empty string still raises both notifications.
                if (mDalCodice != value)
                {
                    RaiseNotifyPropertyChanging("DalCodice");
                    mDalCodice = value;
                    RaiseNotifyPropertyChanged("DalCodice");
                }
            }
        }

        [DataMember]
        [StringLen(10)]
        [MapInputProperty(SourcePropertyName = "Articolo")]
        public string AlCodice
        {
            get { return mAlCodice; }
            set
            {
                if (mAlCodice != value)
                {
                    RaiseNotifyPropertyChanging("AlCodice");
                    mAlCodice = value;
                    RaiseNotifyPropertyChanged("AlCodice");
                }
            }
        }

        #endregion

        /// <summary>
        /// Empty override: no messages are added and base.OnIsValid is not called, so neither bound
        /// nor their order is checked here.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {

        }
    }
}
