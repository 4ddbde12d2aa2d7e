/*
 * Holds a CodiceDa/CodiceA pair of Causale codes as a data-contract report entity derived from
 * InvioMailBaseReportEntity. Each setter compares with the stored field and, only on a difference,
 * raises the changing notification, stores the value and raises the changed notification.
 */
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using Pellarex.Common;

namespace Pellarex.Magazzino
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class CausaliMagazzinoReportEntity : InvioMailBaseReportEntity
    {
        #region VARIABLES
        private string mCodiceDa;
        private string mCodiceA;
        #endregion

        #region PROPERTIES
        /// <summary>
        /// Both bounds share the MapInputProperty source Causale and a 10-character StringLen;
        /// their relative order is not checked in this class.
        /// </summary>
        [DataMember]
        [StringLen(10)]
        [MapInputProperty(SourcePropertyName = "Causale")]
        public string CodiceDa
        {
            get { return mCodiceDa; }
            set
            {
                if (mCodiceDa != value)
                {
                    RaiseNotifyPropertyChanging("CodiceDa");
                    mCodiceDa = value;
                    RaiseNotifyPropertyChanged("CodiceDa");
                }
            }
        }
        [DataMember]
        [StringLen(10)]
        [MapInputProperty(SourcePropertyName = "Causale")]
        public string CodiceA
        {
            get { return mCodiceA; }
            set
            {
                if (mCodiceA != value)
                {
                    RaiseNotifyPropertyChanging("CodiceA");
                    mCodiceA = value;
                    RaiseNotifyPropertyChanged("CodiceA");
                }
            }
        }
        #endregion

        #region CONSTRUCTORS

        #endregion

        #region METHODS
        /// <summary>
        /// Empty override: no messages are added and the base OnIsValid is not invoked.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {

        }
        #endregion
    }
}
