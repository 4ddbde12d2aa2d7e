/*
 * Report parameters for a range of inquadramento codes, from DalCodice to AlCodice. Both bounds
 * name IdInquadramento as their MapInputProperty source, and each setter raises changing and
 * changed notifications only when the value actually differs.
 */
using Pellarex.Common;
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.TimeSheet
{
    [DataContractAttribute(Namespace = "http://www.pellarex.it/entity")]
    public class InquadramentoOrarioReportEntity : InvioMailBaseReportEntity
    {
        /// <summary>
        /// An int code, unlike the string codes of the regime-orario report; 0 is the value before
        /// anything is assigned.
        /// </summary>
        int mDalCodice;
        [DataMember]
        [MapInputProperty(SourcePropertyName = "IdInquadramento")]
        public int DalCodice
        {
            get
            {
                return mDalCodice;
            }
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

        int mAlCodice;
        [DataMember]
        [MapInputProperty(SourcePropertyName = "IdInquadramento")]
        public int AlCodice
        {
            get
            {
                return mAlCodice;
            }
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
