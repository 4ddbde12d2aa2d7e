/*
 * Holds a CodiceDa/CodiceA pair of Famiglia codes as a data-contract report entity derived from
 * InvioMailBaseReportEntity. Each setter acts only when the value differs from the stored field,
 * raising the changing notification before the store and the changed notification after.
 */
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using Pellarex.Common;

namespace Pellarex.Magazzino
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class FamiglieReportEntity : InvioMailBaseReportEntity
    {
        #region VARIABLES
        private string mCodiceDa;
        private string mCodiceA;
        #endregion

        #region PROPERTIES
        /// <summary>
        /// Both bounds share the MapInputProperty source Famiglia and a 10-character StringLen;
        /// their order is not checked in this class.
        /// </summary>
        [DataMember]
        [StringLen(10)]
        [MapInputProperty(SourcePropertyName = "Famiglia")]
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
        [MapInputProperty(SourcePropertyName = "Famiglia")]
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
