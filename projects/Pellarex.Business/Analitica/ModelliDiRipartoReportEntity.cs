/*
 * Holds the model-code range for a distribution-model report, on top of the inherited mail-sending
 * report options. Both bounds are limited to 10 characters and mapped from the same "CodRiparto"
 * input property.
 */
using Pellarex.Common;
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.Analitica
{
    [DataContract(Namespace = "http://www.vendor.example/entity")]
    public class ModelliDiRipartoReportEntity : InvioMailBaseReportEntity
    {
        private string mDalModello;
        [DataMember]
        [StringLen(10)]
        [MapInputProperty(SourcePropertyName ="CodRiparto")]
        public string DalModello
        {
            get { return mDalModello; }
            set { if (mDalModello != value) { RaiseNotifyPropertyChanging("DalModello"); mDalModello = value; RaiseNotifyPropertyChanged("DalModello"); } }
        }

        private string mAlModello;
        [DataMember]
        [StringLen(10)]
        [MapInputProperty(SourcePropertyName = "CodRiparto")]
        public string AlModello
        {
            get { return mAlModello; }
            set { if (mAlModello != value) { RaiseNotifyPropertyChanging("AlModello"); mAlModello = value; RaiseNotifyPropertyChanged("AlModello"); } }
        }


        /// <summary>
        /// Adds no messages and, with no base call, replaces whatever checks the inherited
        /// OnIsValid would run, so any range passes.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
            
        }

    }


}
