/*
 * A report filter holding a string range of tax codes from CodiceTributoDa to CodiceTributoA, on
 * top of the mail-sending report base. Each code is limited to 10 characters, and both map from
 * CodiceTributo. Each setter notifies around the assignment only when the text differs.
 */
using Pellarex.Common;
using Pellarex.EstroAF;
using System.Runtime.Serialization;


namespace Pellarex.Tabelle
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class TributiIvaReportEntity : InvioMailBaseReportEntity
    {
        /// <summary>
        /// Both fields hold null until they are assigned, so an unset bound reaches consumers as
        /// null.
        /// </summary>
        private string mCodiceTributoDa;
        private string mCodiceTributoA;

        #region Proprietà

        /// <summary>
        /// CodiceTributoDa.
        /// </summary>
        [StringLen(10)]
        [MapInputProperty(SourcePropertyName = "CodiceTributo")]
        [DataMember]
        public string CodiceTributoDa
        {
            get { return mCodiceTributoDa; }
            set
            {
                if (mCodiceTributoDa != value)
                {
                    this.RaiseNotifyPropertyChanging("CodiceTributoDa");
                    this.mCodiceTributoDa = value;
                    this.RaiseNotifyPropertyChanged("CodiceTributoDa");
                }
            }
        }

        /// <summary>
        /// CodiceTributoA.
        /// </summary>
        [StringLen(10)]
        [MapInputProperty(SourcePropertyName = "CodiceTributo")]
        [DataMember]
        public string CodiceTributoA
        {
            get { return mCodiceTributoA; }
            set
            {
                if (mCodiceTributoA != value)
                {
                    this.RaiseNotifyPropertyChanging("CodiceTributoA");
                    this.mCodiceTributoA = value;
                    this.RaiseNotifyPropertyChanged("CodiceTributoA");
                }
            }
        }

        /// <summary>
        /// No validation is done here, so null, empty or reversed bounds add no message to
        /// messageList.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
            
        }

        #endregion
    }
}
