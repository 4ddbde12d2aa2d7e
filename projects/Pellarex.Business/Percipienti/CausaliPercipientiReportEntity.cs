/*
 * Carries a DalCodice and AlCodice pair of bounds for a report entity based on
 * InvioMailBaseReportEntity. Both properties declare Causale as their MapInputProperty source and
 * StringLen(10). Setters raise changing and changed notifications only when the value differs.
 * OnIsValid adds no messages, so nothing here checks that DalCodice comes before AlCodice.
 */
using Pellarex.EstroAF;
using System.Runtime.Serialization;
using Pellarex.Common;

namespace Pellarex.Percipienti
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class CausaliPercipientiReportEntity : InvioMailBaseReportEntity
    {
        private string mDalCodice;
        private string mAlCodice;

        protected override void OnIsValid(MessageList messageList)
        {
        }

        /// <summary>
        /// Both bounds name the same source property, Causale, and either may stay null, as no rule
        /// here requires a value.
        /// </summary>
        [DataMember]
        [MapInputProperty(SourcePropertyName = "Causale")]
        [StringLen(10)]
        public string DalCodice
        {
            get { return mDalCodice; }
            set
            {
                if (mDalCodice != value)
                {
                    RaiseNotifyPropertyChanging("DalCodice");
                    mDalCodice = value;
                    RaiseNotifyPropertyChanged("DalCodice");
                }
            }
        }


        [DataMember]
        [MapInputProperty(SourcePropertyName = "Causale")]
        [StringLen(10)]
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
    }
}
